/*
 * Represents one pairing of a repair group with a component as a read-only CSLA object. It is
 * loaded either by its group component ID or by the pair of group and component IDs. Both factory
 * paths reach a DataPortal_Fetch that reads a single row and passes it to the shared Fetch method.
 * The internal constructors let callers that hold a reader on a row build an instance directly.
 * Fetch fills a different set of columns for search-page rows, adding only the group obsolete flag
 * to the IDs and descriptions every row supplies.
 */
using System;
using System.Data;
using Csla;

using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLRepairGroupComponentInfo (read only object).
    /// </summary>
    /// <remarks>
    /// This class is a root object.
    /// </remarks>
    [Serializable]
    public class TLRepairGroupComponentInfo : ReadOnlyBase<TLRepairGroupComponentInfo>
    {
        #region Properties

        /// <summary>
        /// Registered with a default of 0, so an instance filled from a search-page row reports 0
        /// here.
        /// </summary>
        private static readonly PropertyInfo<int> RepairGroupComponentIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentID, @"Repair Group Component ID", 0);
        /// <summary>
        /// Repair group component id.
        /// </summary>
        /// <value>The RepairGroupComponentID.</value>
        public int RepairGroupComponentID
        {
            get { return GetProperty(RepairGroupComponentIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(c => c.RepairGroupID, @"Group ID", 0);
        /// <summary>
        /// Gets the Group ID.
        /// </summary>
        /// <value>The Group ID.</value>
        public int RepairGroupID
        {
            get { return GetProperty(RepairGroupIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairComponentIDProperty = RegisterProperty<int>(c => c.RepairComponentID, @"Component ID", 0);
        /// <summary>
        /// Gets the Component ID.
        /// </summary>
        /// <value>The Component ID.</value>
        public int RepairComponentID
        {
            get { return GetProperty(RepairComponentIDProperty); }
        }

        /// <summary>
        /// Nullable, because the fetch uses GetNullableInt32, so a null column leaves this null
        /// instead of turning it into 0.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetWarrantyTypeIDProperty = RegisterProperty<int?>(c => c.AssetWarrantyTypeID, @"Asset Warranty Type ID");
        /// <summary>
        /// Gets the Asset Warranty Type ID.
        /// </summary>
        /// <value>The Asset Warranty Type ID.</value>
        public int? AssetWarrantyTypeID
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
        }

        public static readonly PropertyInfo<string> GroupProperty = RegisterProperty<string>(c => c.Group, @"Group");
        public static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(c => c.GroupDesc, @"Group Description");
        public static readonly PropertyInfo<string> ComponentProperty = RegisterProperty<string>(c => c.Component, @"Component");
        public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc, @"Component Description");
        public static readonly PropertyInfo<string> AssetWarrantyTypeProperty = RegisterProperty<string>(c => c.AssetWarrantyType, @"Asset Warranty Type");

        /// <summary>
        /// Gets the Group.
        /// </summary>
        public string Group
        {
            get { return GetProperty(GroupProperty); }
        }

        /// <summary>
        /// Gets the Group Description.
        /// </summary>
        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }

        /// <summary>
        /// Gets the Component.
        /// </summary>
        public string Component
        {
            get { return GetProperty(ComponentProperty); }
        }

        /// <summary>
        /// Gets the Component Description.
        /// </summary>
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        /// <summary>
        /// Gets the Asset Warranty Type.
        /// </summary>
        public string AssetWarrantyType
        {
            get { return GetProperty(AssetWarrantyTypeProperty); }
        }

        /// <summary>
        /// Loaded only from non-search rows; a search-page row leaves it false.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets the IsObsolete
        /// </summary>
        /// <value>The IsObsolete</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Filled in the same branch as IsObsolete, so it is false for search-page instances.
        /// </summary>
        public static readonly PropertyInfo<bool> IsComponentObsoleteProperty =
                    RegisterProperty<bool>(c => c.IsComponentObsolete);
        /// <summary>
        /// Gets the IsComponentObsolete
        /// </summary>
        /// <value>The IsComponentObsolete</value>
        public bool IsComponentObsolete
        {
            get { return GetProperty(IsComponentObsoleteProperty); }
        }

        /// <summary>
        /// Loaded only from search-page rows; every other path leaves it false.
        /// </summary>
        private static readonly PropertyInfo<bool> IsGroupObsoleteProperty =
            RegisterProperty<bool>(c => c.IsGroupObsolete);
        /// <summary>
        /// Gets the IsGroupObsolete
        /// </summary>
        /// <value>The IsGroupObsolete</value>
        public bool IsGroupObsolete
        {
            get { return GetProperty(IsGroupObsoleteProperty); }
        }

        #endregion // Properties

        /// <summary>
        /// Pairs a group ID with a component ID for the procedure that finds their group component
        /// row.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _repairGroupID;
            private readonly int _repairComponentID;

            /// <summary>
            /// Repair group ID from search page.
            /// </summary>
            public int RepairGroupID
            {
                get { return _repairGroupID; }
            }

            /// <summary>
            /// component ID from search page.
            /// </summary>
            public int RepairComponentID
            {
                get { return _repairComponentID; }
            }

            public Criteria(int repairGroupID, int repairComponentID)
            {
                _repairGroupID = repairGroupID;
                _repairComponentID = repairComponentID;
            }
        }

        // Private constructor ensures use of factory methods.
        private TLRepairGroupComponentInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Uses the full column set, so the reader's current row must carry every column the
        /// non-search branch reads.
        /// </summary>
        internal TLRepairGroupComponentInfo(NullableDataReader dr)
        {
            //Needed to set Component data for Edit page, Not from the Search page
            Fetch(dr, false);
        }

        /// <summary>
        /// Passing true reads the smaller search-page column set instead.
        /// </summary>
        internal TLRepairGroupComponentInfo(NullableDataReader dr, bool isFromSearchPage)
        {
            Fetch(dr, isFromSearchPage);
        }

        /// <summary>
        /// Returns true unconditionally, so the checks in both GetInfo overloads pass for every
        /// caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLRepairGroupComponentInfo GetInfo(int repairGroupComponentID)
        {
            if (CanGetObject() == false)
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupComponentInfo"));
            // An int argument routes to the int overload of DataPortal_Fetch.
            return DataPortal.Fetch<TLRepairGroupComponentInfo>(repairGroupComponentID);
        }

        public static TLRepairGroupComponentInfo GetInfo(int repairGroupID, int repairComponentID)
        {
            if (CanGetObject() == false)
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupComponentInfo"));
            // The Criteria wrapper routes to the group-and-component overload rather than the int
            // one.
            return DataPortal.Fetch<TLRepairGroupComponentInfo>(new Criteria(repairGroupID, repairComponentID));            
        }
        #region Data Access

        // Loads a <see cref="TLRepairGroupComponentInfo"/> object from the database, based on given criteria.
        private void DataPortal_Fetch(int criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentID", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read, and an empty result throws
                        // TLRepairGroupComponentInfoGet instead of returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr, false);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLRepairGroupComponentInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Data port fetch for group and component IDs.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGetByRepairGroupComponent"))
                {
                    // Both IDs are always sent, with no zero check of the kind the list fetches
                    // use.
                    command.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", criteria.RepairGroupID));
                    command.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", criteria.RepairComponentID));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            //Needed to set Component data for Edit page, Not from the Search page
                            Fetch(dr, false);
                        }
                        else
                        {
                            // As in the single-ID fetch, no matching row is reported by an
                            // exception rather than a default object.
                            throw new DataPortalException(ExceptionResources.TLRepairGroupComponentInfoGet, this);
                        }
                    }
                }
            }
        }

        // Loads a <see cref="TLRepairGroupComponentInfo" /> object from the given NullableDataReader.
        private void Fetch(NullableDataReader rdr, bool isFromSearchPage)
        {
            // For example, a search-page row fills RepairGroupID, GroupDesc, ComponentDesc and
            // IsGroupObsolete, and leaves the group component and component IDs at 0 and the other
            // values at their registered defaults; a full row fills everything except
            // IsGroupObsolete.
            if (!isFromSearchPage)
            {
                LoadProperty(RepairGroupComponentIDProperty, rdr.GetInt32("RepairGroupComponentID"));
                LoadProperty(RepairComponentIDProperty, rdr.GetInt32("RepairComponentID"));
                // The nullable getters are used for the warranty columns, which may be null, while
                // the other reads expect a value.
                LoadProperty(AssetWarrantyTypeIDProperty, rdr.GetNullableInt32("AssetWarrantyTypeID"));
                LoadProperty(GroupProperty, rdr.GetString("Group"));
                LoadProperty(ComponentProperty, rdr.GetString("Component"));
                LoadProperty(AssetWarrantyTypeProperty, rdr.GetNullableString("AssetWarrantyType"));
                LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
                LoadProperty(IsComponentObsoleteProperty, rdr.GetBoolean("IsComponentObsolete"));
            }
            else
            {
                LoadProperty(IsGroupObsoleteProperty, rdr.GetBoolean("IsGroupObsolete"));
            }

            // These three columns are read in both branches, so every row passed in must include
            // them.
            LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));

        }
        #endregion // Data Access

        protected override object GetIdValue()
        {
            // The identity value comes from RepairGroupID alone, so instances for two components
            // of the same group return the same value.
            return RepairGroupID;
        }
    }
}
