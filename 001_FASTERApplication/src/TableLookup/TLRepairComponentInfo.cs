/*
 * Holds one read-only repair component row: ID, code, description, obsolete and default flags and
 * an optional SaID. Callers use either GetInfo overload, which goes through DataPortal.Fetch. CSLA
 * then runs the private DataPortal_Fetch whose parameter type matches the criteria, and that runs
 * faster.TLRepairComponentGet and hands the first row to Fetch. The list class builds items
 * through the internal reader constructor, which also calls Fetch. So every load path fills the
 * properties through LoadProperty in Fetch.
 */
using System;
using FASTER.Application.Common;
using Csla;
using System.Security;


namespace FASTER.Application.TableLookup
{
    
	[Serializable()]
	public class TLRepairComponentInfo : ReadOnlyBase<TLRepairComponentInfo>
	{
		#region Business Methods

        public static readonly PropertyInfo<int> RepairComponentIDProperty
            = RegisterProperty<int>(typeof(TLRepairComponentInfo), new PropertyInfo<int>("RepairComponentID", "ID"));
        public int RepairComponentID
        {
            get
            {
                return GetProperty(RepairComponentIDProperty);
            }
        }

		public static readonly PropertyInfo<string> ComponentProperty = RegisterProperty<string>(typeof(TLRepairComponentInfo), new PropertyInfo<string>("Component", "Component"));
		public string Component
		{
			get{return GetProperty(ComponentProperty);} 
        }

        public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(typeof(TLRepairComponentInfo), new PropertyInfo<string>("ComponentDesc", "Component Description"));
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLRepairComponentInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }


        /// <summary>
        /// Registered through a lambda, so the name comes from IsDefault itself; the earlier
        /// properties pass the name as a string that must match the getter's name.
        /// </summary>
        public static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(p => p.IsDefault);
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
        }

        /// <summary>
        /// Gives RepairComponentID to CSLA as the identity value it asks for through this override.
        /// </summary>
        protected override object GetIdValue()
		{
            return RepairComponentID;
		}
		

        public static readonly PropertyInfo<int?> SaIDProperty = RegisterProperty<int?>(p => p.SaID);
        public int? SaID
        {
            get { return GetProperty(SaIDProperty); }
            private set { LoadProperty(SaIDProperty, value);}
        }

		#endregion //Business Methods

        /// <summary>
        /// Returns true with no check, so the SecurityException branches in both GetInfo overloads
        /// are not reached as the code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }


        #region Factory Methods

		/// <summary>
		/// Private, so instances come only from the factory methods, the data portal or the
		/// internal reader constructor.
		/// </summary>
		private TLRepairComponentInfo()
		{}

        /// <summary>
        /// Lets the list build an item from a reader already on a row; it does not call Read, so
        /// the caller must advance the reader first.
        /// </summary>
        internal TLRepairComponentInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static TLRepairComponentInfo GetInfo(int? repairComponentID, int? saID = null)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairComponentInfo"));

            return DataPortal.Fetch<TLRepairComponentInfo>(new DoubleCriteria<int?, int?>(repairComponentID, saID));

        }

        public static TLRepairComponentInfo GetInfo(string repairComponentCode)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairComponentInfo"));

            return DataPortal.Fetch<TLRepairComponentInfo>(repairComponentCode);
        }


        private void DataPortal_Fetch(DoubleCriteria<int?, int?> criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", criteria.Value1));
                    cmd.Parameters.Add(cm.CreateParameter("@p_SaID", criteria.Value2));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {

                        // Only the first row is used. No row raises DataPortalException with this
                        // object attached, so an unknown ID fails instead of returning an empty
                        // object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLRepairComponentInfoGet, this);


                    }
                }
            }
        }

        private void DataPortal_Fetch(string repairComponentCode)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Component", repairComponentCode));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsExactMatch", true));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {

                        // If the procedure returns no row, Fetch is skipped and the object comes
                        // back with default values (ID 0, null strings, false flags, null SaID)
                        // instead of throwing as the ID overload does.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Maps columns by name onto the properties. SaID is read with GetNullableInt32, so a
        /// database null becomes a null int?, while the other columns are read as non-nullable
        /// types.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairComponentIDProperty, rdr.GetInt32("RepairComponentID"));
            LoadProperty(ComponentProperty, rdr.GetString("Component"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
            LoadProperty(SaIDProperty, rdr.GetNullableInt32("SaID"));
        }

        #endregion //Factory Methods

    }
}
