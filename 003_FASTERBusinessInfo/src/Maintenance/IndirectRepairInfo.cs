/*
 * Represents one indirect repair as a read-only object whose values come from a stored procedure
 * row. The static GetInfo overloads go through the data portal, either by repair ID or by a
 * Criteria of reason, component action, schedule and billable filters. The matching
 * DataPortal_Fetch reads only the first returned row. The shared Fetch method copies that row into
 * registered properties and also builds two combined description strings from it.
 * IndirectRepairInfoList reuses the internal reader constructor to build one object per row of its
 * own query.
 */
using System;
using System.Text;
using System.Data;
using FASTER.Application.Common;
using Csla;
using System.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class IndirectRepairInfo : ReadOnlyBase<IndirectRepairInfo>
    {
        #region Info Properties

        /// <summary>
        /// Each property is registered once per type with a friendly name and exposed through a
        /// get-only accessor. Values are set only by Fetch, through LoadProperty.
        /// </summary>
        private static readonly PropertyInfo<int> IndirectRepairIDProperty = RegisterProperty<int>(typeof(IndirectRepairInfo), new PropertyInfo<int>("IndirectRepairID", "Indirect Repair ID"));
        public int IndirectRepairID
        {
            get { return GetProperty(IndirectRepairIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(typeof(IndirectRepairInfo), new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(typeof(IndirectRepairInfo), new PropertyInfo<int>("RepairScheduleID", "Repair Schedule ID"));
        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(typeof(IndirectRepairInfo), new PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component ID"));
        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(typeof(IndirectRepairInfo), new PropertyInfo<bool>("IsBillable", "Is Billable"));
        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(IndirectRepairInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            // Converted with Function.ToLocalTime on every read. The stored value stays exactly as
            // the reader returned it.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(IndirectRepairInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(IndirectRepairInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(IndirectRepairInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(typeof(IndirectRepairInfo), new PropertyInfo<string>("ComponentDesc", "Component Description"));
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        private static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(typeof(IndirectRepairInfo), new PropertyInfo<string>("ActionDesc", "Action Description"));
        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }

        private static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(typeof(IndirectRepairInfo), new PropertyInfo<string>("GroupDesc", "Group Description"));
        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }

        /// <summary>
        /// Filled in Fetch as ComponentDesc, then a newline, then ActionDesc, so it renders on two
        /// lines.
        /// </summary>
        private static readonly PropertyInfo<string> ComponentActionDescProperty = RegisterProperty<string>(typeof(IndirectRepairInfo), new PropertyInfo<string>("ComponentActionDesc", "Component and Action Description"));
        public string ComponentActionDesc
        {
            get { return GetProperty(ComponentActionDescProperty); }
        }

        /// <summary>
        /// Filled in Fetch as GroupDesc/ComponentDesc/ActionDesc. For example, group G, component C
        /// and action A give G/C/A.
        /// </summary>
        private static readonly PropertyInfo<string> IndirectRepairDescProperty = RegisterProperty<string>(typeof(IndirectRepairInfo), new PropertyInfo<string>("IndirectRepairDesc", "Indirect Repair Description"));
        public string IndirectRepairDesc
        {
            get { return GetProperty(IndirectRepairDescProperty); }
        }

        #endregion Info Properties

        #region Constructors

        /// <summary>
        /// Private, so instances come only from the data portal or from the internal reader
        /// constructor.
        /// </summary>
        private IndirectRepairInfo()
        {
        }

        /// <summary>
        /// Builds the object from the reader's current row. The caller must already have called
        /// Read, and this constructor does not advance the reader.
        /// </summary>
        internal IndirectRepairInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion Constructors

        #region Helper Methods

        /// <summary>
        /// Returns true unconditionally; the GetInfo overloads throw SecurityException only when it
        /// returns false.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static IndirectRepairInfo GetInfo(int indirectRepairID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectRepairInfo"));
            }
            // The int itself serves as the criteria, so the data portal calls
            // DataPortal_Fetch(int).
            return DataPortal.Fetch<IndirectRepairInfo>(indirectRepairID);
        }

        /// <summary>
        /// isLegacy is never sent to the database. It only decides what happens when no row
        /// matches: with true, the default, the fetch throws; with false, the object comes back at
        /// its default values.
        /// </summary>
        public static IndirectRepairInfo GetInfo(int? repairReasonID, int? repairGroupComponentActionID, int? repairScheduleID, bool? isBillable, bool isLegacy = true)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectRepairInfo"));
            }
            return DataPortal.Fetch<IndirectRepairInfo>(new Criteria(repairReasonID, repairGroupComponentActionID, repairScheduleID, isBillable, isLegacy));
        }

        /// <summary>
        /// All five properties have private setters, so the constructor fixes every value. The data
        /// portal picks DataPortal_Fetch(Criteria) by this type.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {

            public static readonly PropertyInfo<int?> RepairReasonIDProperty = RegisterProperty<int?>(c => c.RepairReasonID);
            public int? RepairReasonID
            {
                get { return ReadProperty<int?>(RepairReasonIDProperty); }
                private set { LoadProperty<int?>(RepairReasonIDProperty, value); }
            }

            public static readonly PropertyInfo<int?> RepairGroupComponentActionIDProperty = RegisterProperty<int?>(c => c.RepairGroupComponentActionID);
            public int? RepairGroupComponentActionID
            {
                get { return ReadProperty<int?>(RepairGroupComponentActionIDProperty); }
                private set { LoadProperty<int?>(RepairGroupComponentActionIDProperty, value); }
            }

            public static readonly PropertyInfo<int?> RepairScheduleIDProperty = RegisterProperty<int?>(c => c.RepairScheduleID);
            public int? RepairScheduleID
            {
                get { return ReadProperty<int?>(RepairScheduleIDProperty); }
                private set { LoadProperty<int?>(RepairScheduleIDProperty, value); }
            }
            public static readonly PropertyInfo<bool?> IsBillableProperty = RegisterProperty<bool?>(c => c.IsBillable);
            public bool? IsBillable
            {
                get { return ReadProperty<bool?>(IsBillableProperty); }
                private set { LoadProperty<bool?>(IsBillableProperty, value); }
            }
            public static readonly PropertyInfo<bool> IsLegacyProperty = RegisterProperty<bool>(c => c.IsLegacy);
            public bool IsLegacy
            {
                get { return ReadProperty<bool>(IsLegacyProperty); }
                private set { LoadProperty<bool>(IsLegacyProperty, value); }
            }

            public Criteria(int? repairReasonID, int? repairGroupComponentActionID, int? repairScheduleID, bool? isBillable, bool isLegacy)
            {
                RepairReasonID = repairReasonID;
                RepairGroupComponentActionID = repairGroupComponentActionID;
                RepairScheduleID = repairScheduleID;
                IsBillable = isBillable;
                IsLegacy = isLegacy;
            }
        }

        #endregion Helper Methods

        #region Data Access - Retrieve

        // ----- DATA ACCESS -----
        private void DataPortal_Fetch(int criteria)
        {
            // Runs the procedure with only the ID parameter and reads at most the first row.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IndirectRepairID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An ID with no row is treated as a failure, so DataPortalException is
                        // thrown instead of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IndirectRepairInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairGet"))
                {
                    // The four filters go to the same procedure as the ID lookup, and their
                    // nullable values are handed to CreateParameter unchanged.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairReasonID", criteria.RepairReasonID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentActionID", criteria.RepairGroupComponentActionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairScheduleID", criteria.RepairScheduleID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsBillable", criteria.IsBillable));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, even when the filters match several rows.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // With IsLegacy false, a missing row is not an error. The object comes
                            // back with every property at its type default, such as 0 for IDs,
                            // false for IsBillable and null for the descriptions.
                            if (criteria.IsLegacy)
                            {
                                throw new DataPortalException(ExceptionResources.IndirectRepairInfoGet, this);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the reader's current row into the registered properties. The column names here
        /// must match the result sets of every procedure whose rows reach this method, including
        /// Maint.IndirectRepairNotDefaultGet through IndirectRepairInfoList.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(IndirectRepairIDProperty, rdr.GetInt32("IndirectRepairID"));
            LoadProperty<int>(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty<int>(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty<int>(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty<bool>(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            LoadProperty<string>(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty<string>(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty<string>(GroupDescProperty, rdr.GetString("GroupDesc"));
            // The description columns are read again from the reader rather than from the
            // properties just loaded. Either way, the combined strings hold the same text as the
            // separate properties.
            LoadProperty<string>(ComponentActionDescProperty, String.Format("{0}\n{1}", rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc")));
            LoadProperty<string>(IndirectRepairDescProperty, String.Format("{0}/{1}/{2}", rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc")));
            // Dates are loaded as read; conversion to local time happens only in the property
            // getters.
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
        }

        #endregion Data Access - Retrieve
    }
}
