using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLRepairGroupInfo (read only object).<br/>
	/// This is a generated <see cref="TLRepairGroupInfo"/> business object.
	/// </summary>
	[Serializable()]
	public class TLRepairGroupInfo : Csla.ReadOnlyBase<TLRepairGroupInfo>
	{
        #region " Business Method "

        /// <summary>
        /// Maintains metadata about <see cref="RepairGroupID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(typeof(TLRepairGroupInfo), new PropertyInfo<int>("RepairGroupID", "ID"));
        /// <summary>
        /// Gets the ID value.
        /// </summary>
        /// <value>The ID value.</value>
        public int RepairGroupID
        {
            get
            {
                return GetProperty(RepairGroupIDProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Group"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> GroupProperty = RegisterProperty<string>(typeof(TLRepairGroupInfo), new PropertyInfo<string>("Group", "Group"));
        /// <summary>
        /// Gets the GroupName.
        /// </summary>
        /// <value>The GroupName.</value>
        public string Group
        {
            get
            {
                return GetProperty(GroupProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="GroupDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(typeof(TLRepairGroupInfo), new PropertyInfo<string>("GroupDesc", "Group Description"));
        /// <summary>
        /// Gets the GroupDesc.
        /// </summary>
        /// <value>The GroupDesc.</value>
        public string GroupDesc
        {
            get
            {
                return GetProperty(GroupDescProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLRepairGroupInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete value.
        /// </summary>
        /// <value>The IsObsolete</value>
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }
        /// <summary>
        /// RepairCategoryID, Category and IsDefault are loaded from the same row as the group
        /// fields.
        /// </summary>
        public static readonly PropertyInfo<int> RepairCategoryIDProperty = RegisterProperty<int>(typeof(TLRepairGroupInfo), new PropertyInfo<int>("RepairCategoryID", "Category ID"));
        public int RepairCategoryID
        {
            get { return GetProperty(RepairCategoryIDProperty); }
        }
        public static readonly PropertyInfo<string> CategoryProperty = RegisterProperty<string>(typeof(TLRepairGroupInfo), new PropertyInfo<string>("Category", "Category"));
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
        }
       
        public static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
        }
        /// <summary>
        /// The loader shown never fills this property, so it holds whatever GetProperty gives for
        /// an unloaded value.
        /// </summary>
        private static readonly PropertyInfo<TLRepairGroupComponentInfoList> TLRepairGroupComponentInfoListProperty = RegisterProperty<TLRepairGroupComponentInfoList>(typeof(TLRepairGroupInfo), new PropertyInfo<TLRepairGroupComponentInfoList>("TLRepairGroupComponentInfoList", "TLRepairGroupComponentInfo List"));
        public TLRepairGroupComponentInfoList TLRepairGroupComponentInfoList
        {
            get
            {
                return GetProperty(TLRepairGroupComponentInfoListProperty);
            }
        }
        /// <summary>
        /// Returns the ID value of this object.
        /// </summary>
        /// <returns>The RepairGroupID value.</returns>
        protected override object GetIdValue()
        {
            // CSLA uses this ID for equality and identity of the read-only object.
            return RepairGroupID;
        }
        #endregion

        #region " Constructors "

        /// <summary>
        /// Creates a new TLRepairGroupInfo object.
        /// </summary>
        private TLRepairGroupInfo()
		{
            //intentionally left empty
		}

        /// <summary>
        /// Lets a list load one group per reader row without going back to the database.
        /// </summary>
        internal TLRepairGroupInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region " Structures "

        /// <summary>
        /// Used for obtaining SELECT statment parameters
        ///  </summary>
        [Serializable()]
        public class RepairGroupDescCriteria
        {
            /// <summary>
            /// Used by the lookup that requires an exact match on group name and description.
            /// </summary>
            private readonly string _repairGroup;
            private readonly string _repairGroupDesc;

            public string RepairGroup
            {
                get { return _repairGroup; }
            }

            public string RepairGroupDesc
            {
                get { return _repairGroupDesc; }
            }

            public RepairGroupDescCriteria(string repairGroup, string repairGroupDesc)
            {
                _repairGroup = repairGroup;
                _repairGroupDesc = repairGroupDesc;
            }
        }
        #endregion

        #region " Public Authorizations "

        /// <summary>
        /// Determines whether the current user can get an existing object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Every user may read a group, so the checks in GetInfo never throw.
            return true;
        }
        #endregion

        #region " Factory Methods "

        /// <summary>
        /// Returns a <see cref="TLRepairGroupInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="repairGroupID">The Repair Group ID of the Repair Group.</param>
        /// <returns>A reference to the fetched <see cref="TLRepairGroupInfo"/> object.</returns>
        public static TLRepairGroupInfo GetInfo(int repairGroupID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupInfo"));

            return DataPortal.Fetch<TLRepairGroupInfo>(repairGroupID);
        }

        /// <summary>
        /// The exception text names TLRepairGroupInfoList, not this class.
        /// </summary>
        public static TLRepairGroupInfo GetInfo(string repairGroup, string repairGroupDesc)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupInfoList"));

            return DataPortal.Fetch<TLRepairGroupInfo>(new RepairGroupDescCriteria(repairGroup, repairGroupDesc));
        }


        #endregion

        #region " Data Access "

        /// <summary>
        /// Loads a <see cref="TLRepairGroupInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Repair Group ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // A missing group raises a DataPortalException instead of returning an empty object.
            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupGet"))
                {
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_RepairGroupID", criteria));
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dataReader.Read())
                            Fetch(dataReader);
                        else
                            throw new DataPortalException(ExceptionResources.TLRepairGroupInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(RepairGroupDescCriteria criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupGet"))
                {
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_Group", criteria.RepairGroup));
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_GroupDesc", criteria.RepairGroupDesc));
                    // Forces an exact match, so only a group whose name and description both equal
                    // the inputs is returned.
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_IsExactMatch", true));
                    
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read; if there are more, they are ignored.
                        if (dataReader.Read())
                            Fetch(dataReader);
                        else
                            throw new DataPortalException(ExceptionResources.TLRepairGroupInfoGet, this);
                    }
                }
            }
        }


        /// <summary>
        /// Loads <see cref="TLRepairGroupInfo"/> object properties the from given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Reads columns by name, so the procedure's result set must include all seven columns
            // or the load fails.
            LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(GroupProperty, rdr.GetString("Group"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
            
            LoadProperty(RepairCategoryIDProperty, rdr.GetInt32("RepairCategoryID"));
            LoadProperty(CategoryProperty, rdr.GetString("Category"));

        }

        #endregion
    }
}
