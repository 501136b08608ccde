using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TL Repair Action Info Class (Read Only).
    /// </summary>
    [Serializable]
	public class TLRepairActionInfo : ReadOnlyBase<TLRepairActionInfo>
	{
		#region " Properties "

		/// <summary>
		/// Gets the Repair Action ID.
		/// </summary>
		/// <value>The Repair Action ID.</value>
		public int RepairActionID
		{
			get { return GetProperty(RepairActionIDProperty); }
		}

		/// <summary>
		/// The <see cref="TLRepairActionInfo"/> <see cref="PropertyInfo{T}"/>.
		/// </summary>
        private static readonly PropertyInfo<int> RepairActionIDProperty = RegisterProperty<int>(typeof(TLRepairActionInfo), new PropertyInfo<int>("RepairActionID", "ID"));

		/// <summary>
		/// Gets the Action.
		/// </summary>
		/// <value>The Action.</value>
		public string Action
		{
			get { return GetProperty(ActionProperty); }
		}

		/// <summary>
		/// The <see cref="TLRepairActionInfo"/> <see cref="PropertyInfo{T}"/>.
		/// </summary>
        public static readonly PropertyInfo<string> ActionProperty = RegisterProperty<string>(typeof(TLRepairActionInfo), new PropertyInfo<string>("Action", "Action"));

		/// <summary>
		/// Gets the Action Description.
		/// </summary>
		/// <value>The Action Description.</value>
		public string ActionDesc
		{
			get { return GetProperty(ActionDescProperty); }
		}

		/// <summary>
		/// The <see cref="TLRepairActionInfo"/> <see cref="PropertyInfo{T}"/>.
		/// </summary>
        public static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(typeof(TLRepairActionInfo), new PropertyInfo<string>("ActionDesc", "Action Description"));

		/// <summary>
		/// Gets the Is Obsolete.
		/// </summary>
		/// <value>The Is Obsolete.</value>
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		/// <summary>
		/// The <see cref="TLRepairActionInfo"/> <see cref="PropertyInfo{T}"/>.
		/// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLRepairActionInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Gets the Is Default.
        /// </summary>
        /// <value>The Is Default.</value>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
        }

        /// <summary>
        /// The <see cref="TLRepairActionInfo"/> <see cref="PropertyInfo{T}"/>.
        /// </summary>
        public static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);

		#endregion

		#region " Overrides "
        
        #region custom code

        #region custom csla magic methods
        /// <summary>
        /// Identity is the database ID, the same as in the editable class.
        /// </summary>
        protected override object GetIdValue()
        {
            return RepairActionID;
        }
        #endregion

        #endregion

        #endregion

        #region " Csla Magic "

        private TLRepairActionInfo()
        { }

        /// <summary>
        /// Builds an item straight from a reader positioned on a row. Nothing is marked old, since
        /// a read-only object is never saved.
        /// </summary>
        internal TLRepairActionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Factory methods.
        /// </summary>
        #region Factory Methods

        /// <summary>
        /// Returns a value indicating whether the current user is
        /// authorized to retrieve <see cref="TLRepairActionInfo"/> objects.
        /// </summary>
        /// <returns><c>true</c> if allowed; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a <see cref="TLRepairActionInfo"/> object.
        /// </summary>
        /// <param name="repairActionID">The Repair Action ID parameter of the TLRepairActionInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLRepairActionInfo"/> object.</returns>
        public static TLRepairActionInfo GetInfo(int repairActionID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairActionInfo"));

            return DataPortal.Fetch<TLRepairActionInfo>(repairActionID);
        }
        
        /// <summary>
        /// Looks up by code text, not by ID. Passing a string selects the string-criteria fetch
        /// below.
        /// </summary>
        public static TLRepairActionInfo GetInfo(string repairActionCode)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairActionInfo"));

            return DataPortal.Fetch<TLRepairActionInfo>(repairActionCode);
        }

        #endregion

        #region " Data Access "

        #region " Fetch "
        /// <summary>
        /// Called by CSLA.NET when returning a <see cref="TLRepairActionInfo"/> object.
        /// </summary>
        /// <param name="criteria">The Repair Action ID to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        {
            
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairActionGet"))
            {   
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairActionID", criteria));
                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        // The ID lookup throws when the row is missing, unlike the lookup by code.
                        throw new Csla.DataPortalException(
                            ExceptionResources.TLRepairActionInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Exact-match lookup on the code alone. Only the first row read is loaded.
        /// </summary>
        private void DataPortal_Fetch(string repairActionCode)
        {
            
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairActionGet"))
            {   
                cmd.Parameters.Add(ctx.CreateParameter("@p_Action", repairActionCode));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", true));

                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // With no matching row nothing is loaded and no error is raised, so the
                    // properties keep their defaults: ID zero and code null.
                    if (dr.Read())
                        Fetch(dr);
                }
            }
        }

        /// <summary>
        /// Reads the same columns as the editable class, minus the original values and the
        /// checksum.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairActionIDProperty, rdr.GetInt32("RepairActionID"));
            LoadProperty(ActionProperty, rdr.GetString("Action"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));

        }
        #endregion
        #endregion

        #endregion
    }
}
