/*
 * Holds one pending-repair record as a read-only CSLA object: its shop, priority, repair
 * group/component/action, schedule, labor figures, technician, asset and audit fields. Callers
 * obtain an instance through the static GetInfo overloads. The data portal routes each request to
 * the DataPortal_Fetch overload that matches the criteria type, and that overload runs the
 * Maint.PendingRepairGet stored procedure. Fetch then copies the first result row into the
 * registered properties, and it is shared with the internal reader constructor so rows from other
 * queries map the same way. Every public property is a getter only, and several display strings
 * are composed once at load time rather than on each read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Read-only business object, so values are set only through LoadProperty inside Fetch and no
    /// setter or save path exists; the Serializable attribute lets the data portal move the object
    /// between tiers.
    /// </summary>
    [Serializable()]
    public class PendingRepairInfo : Csla.ReadOnlyBase<PendingRepairInfo>
    {
        /// <summary>
        /// Each registration pairs a backing slot with a property name and a friendly display name;
        /// GetProperty and LoadProperty below address the value only through these static fields,
        /// so a public property without a matching registration has nowhere to store its value.
        /// </summary>
        private static readonly Csla.PropertyInfo<int> PendingRepairIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("PendingRepairID", "Pending Repair ID"));

        private static readonly Csla.PropertyInfo<int?> TechnicianIDProperty =
            RegisterProperty<int?>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int?>("TechnicianID", "Technician ID"));

        private static readonly Csla.PropertyInfo<int> MaintShopIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("MaintShopID", "Maintenance Shop ID"));

        private static readonly Csla.PropertyInfo<string> MaintShopProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("MaintShop", "Maintenance Shop"));

        private static readonly Csla.PropertyInfo<string> MaintShopDescProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("MaintShopDesc", "Maintenance Shop Description"));

        private static readonly Csla.PropertyInfo<int?> PriorityIDProperty =
            RegisterProperty<int?>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int?>("PriorityID", "Priority ID"));

        private static readonly Csla.PropertyInfo<string> PriorityDescProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("PriorityDesc", "Priority Description"));

        private static readonly Csla.PropertyInfo<int> RepairReasonIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));

        private static readonly Csla.PropertyInfo<int> GroupIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("GroupID", "Group ID"));

        private static readonly Csla.PropertyInfo<string> GroupDescProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("GroupDesc", "Group Description"));

        private static readonly Csla.PropertyInfo<int> ComponentIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("ComponentID", "Component ID"));

        private static readonly Csla.PropertyInfo<string> ComponentDescProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("ComponentDesc", "Component Description"));

        private static readonly Csla.PropertyInfo<int> ActionIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("ActionID", "Action ID"));

        private static readonly Csla.PropertyInfo<string> ActionDescProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("ActionDesc", "Action Description"));

        private static readonly Csla.PropertyInfo<int> RepairGroupComponentActionIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component Action ID"));

        private static readonly Csla.PropertyInfo<int> RepairScheduleIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("RepairScheduleID", "Repair Schedule ID"));

        private static readonly Csla.PropertyInfo<bool> IsBillableProperty =
            RegisterProperty<bool>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<bool>("IsBillable", "Is Billable"));

        private static readonly Csla.PropertyInfo<int?> LaborStandardIDProperty =
            RegisterProperty<int?>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int?>("LaborStandardID", "Labor Standard ID"));

        private static readonly Csla.PropertyInfo<decimal?> LaborStandardHoursProperty =
            RegisterProperty<decimal?>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<decimal?>("LaborStandardHours", "Labor Standard Hours"));

        private static readonly Csla.PropertyInfo<decimal?> EstimatedHoursProperty =
            RegisterProperty<decimal?>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<decimal?>("EstimatedHours", "Estimated Hours"));

        /// <summary>
        /// Stored exactly as read from the reader; the public CreatedDate getter passes it through
        /// Function.ToLocalTime on every read instead of converting once at load.
        /// </summary>
        private static readonly Csla.PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        private static readonly Csla.PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        private static readonly Csla.PropertyInfo<int?> ShiftIDProperty =
            RegisterProperty<int?>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int?>("ShiftID", "Shift ID"));

        /// <summary>
        /// Filled from the nullable LaborShiftDesc column, so unlike MaintShop or GroupDesc it may
        /// be empty when the row has no shift.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> LaborShiftDescProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("LaborShiftDesc", "Labor Shift Description"));
        
        private static readonly Csla.PropertyInfo<string> RecallNumberProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("RecallNumber", "Recall Number"));

        private static readonly Csla.PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("CreatedUserID", "Created User ID"));

        private static readonly Csla.PropertyInfo<string> UserNameProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("UserName", "User Name"));

        private static readonly Csla.PropertyInfo<int?> PersonIDProperty =
            RegisterProperty<int?>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int?>("PersonID", "Person ID"));

        private static readonly Csla.PropertyInfo<string> PersonFirstNameProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("PersonFirstName", "Person First Name"));

        private static readonly Csla.PropertyInfo<string> PersonLastNameProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("PersonLastName", "Person Last Name"));

        private static readonly Csla.PropertyInfo<string> TechnicianDescProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("TechnicianDesc", "Technician Description"));

        private static readonly Csla.PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        private static readonly Csla.PropertyInfo<string> ReasonProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("Reason", "Reason"));

        private static readonly Csla.PropertyInfo<string> ScheduleProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("Schedule", "Schedule"));

        /// <summary>
        /// Registered and exposed, but Fetch never loads it, so Billable returns the slot's default
        /// while IsBillable carries the flag read from the row.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> BillableProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("Billable", "Billable"));

        private static readonly Csla.PropertyInfo<string> GroupComponentActionProperty =
            RegisterProperty<string>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<string>("GroupComponentAction", "Group Component Action"));

        /// <summary>
        /// Nullable because a pending repair may not yet be tied to a repair record; Fetch reads it
        /// with GetNullableInt32.
        /// </summary>
        private static readonly Csla.PropertyInfo<int?> RepairIDProperty =
            RegisterProperty<int?>(typeof(PendingRepairInfo),
                new Csla.PropertyInfo<int?>("RepairID", "Repair ID"));

        /// <summary>
        /// From here on the registrations use the lambda form, which takes the property name from
        /// the referenced member instead of a literal string; renaming the public property keeps
        /// these in step, unlike the string-named ones above.
        /// </summary>
        private static readonly Csla.PropertyInfo<DateTime?> EstimatedStartDateProperty =
            RegisterProperty<DateTime?>(c => c.EstimatedStartDate);

        private static readonly Csla.PropertyInfo<string> AssetNumberProperty =
            RegisterProperty<string>(c => c.AssetNumber);

        private static readonly Csla.PropertyInfo<string> OrganizationExProperty =
            RegisterProperty<string>(c => c.OrganizationEx);

        private static readonly Csla.PropertyInfo<int?> DocumentIDProperty =
            RegisterProperty<int?>(c => c.DocumentID);

        private static readonly Csla.PropertyInfo<int?> AssetIDProperty =
            RegisterProperty<int?>(c => c.AssetID);

        private static readonly Csla.PropertyInfo<bool?> IsCompletedProperty =
            RegisterProperty<bool?>(c => c.IsCompleted);

        private static readonly Csla.PropertyInfo<string> MaintShopWithDescProperty =
            RegisterProperty<string>(c => c.MaintShopWithDesc);

        private static readonly Csla.PropertyInfo<string> AssetDepartmentProperty =
            RegisterProperty<string>(c => c.AssetDepartment);

        private static readonly Csla.PropertyInfo<string> SerialNumberProperty =
           RegisterProperty<string>(c => c.SerialNumber);

        private static readonly Csla.PropertyInfo<string> LicenseProperty =
           RegisterProperty<string>(c => c.License);

        /// <summary>
        /// Plain pass-through getters: each returns whatever Fetch loaded into the matching
        /// registered slot, with no computation on read except the date getters.
        /// </summary>
        public int PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
        }

        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        public int? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
        }

        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
        }

        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
        }

        public int GroupID
        {
            get { return GetProperty(GroupIDProperty); }
        }

        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }

        public int ComponentID
        {
            get { return GetProperty(ComponentIDProperty); }
        }

        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        public int ActionID
        {
            get { return GetProperty(ActionIDProperty); }
        }

        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }

        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
        }

        public int? LaborStandardID
        {
            get { return GetProperty(LaborStandardIDProperty); }
        }

        public decimal? LaborStandardHours
        {
            get { return GetProperty(LaborStandardHoursProperty); }
        }

        public decimal? EstimatedHours
        {
            get { return GetProperty(EstimatedHoursProperty); }
        }

        public DateTime CreatedDate
        {
            // Conversion happens on each read, so the stored value stays as the database returned
            // it and only callers see the converted time.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int? ShiftID
        {
            get { return GetProperty(ShiftIDProperty); }
        }

        public string LaborShiftDesc
        {
            get { return GetProperty(LaborShiftDescProperty); }
        }

        public string RecallNumber
        {
            get { return GetProperty(RecallNumberProperty); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// The property is named UsertName but reads UserNameProperty, which Fetch loads from the
        /// UserName column; code binding by property name must use UsertName.
        /// </summary>
        public string UsertName
        {
            get { return GetProperty(UserNameProperty); }
        }

        public int? PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        public string PersonFirstName
        {
            get { return GetProperty(PersonFirstNameProperty); }
        }

        public string PersonLastName
        {
            get { return GetProperty(PersonLastNameProperty); }
        }

        /// <summary>
        /// Composed at load from the FirstName and LastName columns, the same columns behind
        /// PersonFirstName and PersonLastName.
        /// </summary>
        public string TechnicianDesc
        {
            get { return GetProperty(TechnicianDescProperty); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
        }

        public string Schedule
        {
            get { return GetProperty(ScheduleProperty); }
        }

        public string Billable
        {
            get { return GetProperty(BillableProperty); }
        }

        public string GroupComponentAction
        {
            get { return GetProperty(GroupComponentActionProperty); }
        }

        public int? RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        /// <summary>
        /// Nullable variant of the date conversion; the value passed to Function.ToLocalTime may
        /// itself be null when the row has no estimated start.
        /// </summary>
        public DateTime? EstimatedStartDate
        {
            get { return Function.ToLocalTime(GetProperty(EstimatedStartDateProperty)); }
        }

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// Composite display value built in Fetch from the organization description and code, not a
        /// direct column.
        /// </summary>
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }

        public int? DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public bool? IsCompleted
        {
            get { return GetProperty(IsCompletedProperty); }
        }

        /// <summary>
        /// Composed in Fetch from the shop description and code using
        /// StringResources.DisplayNameCodeFormat.
        /// </summary>
        public string MaintShopWithDesc
        {
            get { return GetProperty(MaintShopWithDescProperty); }
        }

        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
        }

        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
        }

        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        #region Construct

        /// <summary>
        /// Non-public parameterless constructor for the data portal, which creates the instance and
        /// then calls the matching DataPortal_Fetch on it.
        /// </summary>
        private PendingRepairInfo()
        {
        }

        /// <summary>
        /// Builds an instance from a reader already positioned on a row; this constructor does not
        /// call Read, so the caller must advance the reader first or the column reads in Fetch have
        /// no current row.
        /// </summary>
        internal PendingRepairInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        /// <summary>
        /// Permission hook consulted by both GetInfo overloads before any database work; returning
        /// false makes them throw a SecurityException instead of fetching.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #region GetPendingRepairInfo

        /// <summary>
        /// Fetches by pending-repair ID alone; the int criteria makes the data portal pick
        /// DataPortal_Fetch(int).
        /// </summary>
        public static PendingRepairInfo GetInfo(int pendingRepairID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairInfo"));
            }

            // The criteria array wraps the bare int, and the data portal passes it on to the int
            // overload below.
            return Csla.DataPortal.Fetch<PendingRepairInfo>(
                            new object[] { pendingRepairID });
        }

        /// <summary>
        /// Fetches by pending-repair ID plus asset ID; both values are wrapped in the private
        /// Criteria class so the data portal can route them to DataPortal_Fetch(Criteria).
        /// </summary>
        public static PendingRepairInfo GetInfo(int pendingRepairID, int assetID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairInfo"));
            }

            return Csla.DataPortal.Fetch<PendingRepairInfo>(
                            new object[] { new Criteria(pendingRepairID, assetID) });
        }

        /// <summary>
        /// Runs Maint.PendingRepairGet with only the pending-repair ID; the connection manager,
        /// command and reader are all disposed by their using blocks even when the not-found
        /// exception is thrown.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // A null argument is passed to GetMultiTennantManager here and in the Criteria
            // overload alike, so both fetch paths get their connection the same way.
            using (var zennotiaMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaMgr.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    // The parameter name must match the stored procedure's declaration exactly;
                    // both fetch overloads use the same @p_PendingRepairID name.
                    command.Parameters.Add(zennotiaMgr.CreateParameter("@p_PendingRepairID", criteria));

                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is mapped; any further rows returned by the procedure
                        // are ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // An empty result is reported as a DataPortalException carrying the
                            // PendingRepairGet message and this partly built object, rather than
                            // returning an object with default values.
                            throw new Csla.DataPortalException(ExceptionResources.PendingRepairGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same procedure and same single-row rule as the int overload, with the asset ID sent as a
        /// second parameter.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var zennotiaMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaMgr.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    command.Parameters.Add(zennotiaMgr.CreateParameter("@p_PendingRepairID", criteria.PendingRepairID));
                    // The extra parameter is the only difference from the int overload; the same
                    // Fetch mapping runs on the result.
                    command.Parameters.Add(zennotiaMgr.CreateParameter("@p_AssetID", criteria.AssetID));

                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new Csla.DataPortalException(ExceptionResources.PendingRepairGet, this);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Maps one reader row into every loaded property. Columns read with GetInt32, GetString,
        /// GetBoolean or GetDateTime are ones the mapping expects to carry a value; those read
        /// through the GetNullable variants are allowed to be empty. The column names do not always
        /// match the property names, so the procedure's result set must keep these exact names.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
            LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(MaintShopProperty, rdr.GetString("MaintShop"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(PriorityDescProperty, rdr.GetNullableString("PriorityDesc"));
            LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(LaborStandardIDProperty, rdr.GetNullableInt32("LaborStandardID"));
            LoadProperty(LaborStandardHoursProperty, rdr.GetNullableDecimal("LaborStandardHours"));
            LoadProperty(EstimatedHoursProperty, rdr.GetNullableDecimal("EstimatedHours"));
            LoadProperty(ShiftIDProperty, rdr.GetNullableInt32("ShiftID"));
            LoadProperty(LaborShiftDescProperty, rdr.GetNullableString("LaborShiftDesc"));
            LoadProperty(RecallNumberProperty, rdr.GetNullableString("RecallNumber"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // The UserName column feeds UserNameProperty, exposed publicly as UsertName.
            LoadProperty(UserNameProperty, rdr.GetString("UserName"));
            LoadProperty(PersonIDProperty, rdr.GetNullableInt32("PersonID"));
            // The person name properties come from the FirstName and LastName columns, not from
            // columns named like the properties.
            LoadProperty(PersonFirstNameProperty, rdr.GetNullableString("FirstName"));
            LoadProperty(PersonLastNameProperty, rdr.GetNullableString("LastName"));
            // string.Format turns a null argument into an empty string, so this value is never
            // null and always contains the separating space; for first name "X" and last name "Y"
            // it becomes "X Y", and with both missing it is a single space.
            LoadProperty(TechnicianDescProperty, string.Format("{0} {1}", rdr.GetNullableString("FirstName"), rdr.GetNullableString("LastName")));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // The group, action and component IDs come from columns prefixed with Repair
            // (RepairGroupID, RepairActionID, RepairComponentID), while their descriptions use
            // unprefixed names.
            LoadProperty(GroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(ActionIDProperty, rdr.GetInt32("RepairActionID"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty(ComponentIDProperty, rdr.GetInt32("RepairComponentID"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(EstimatedStartDateProperty, rdr.GetNullableDateTime("EstimatedStartDate"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            // Formats description then code in brackets: description "Fleet" and code "F1" give
            // "Fleet [F1]"; with both missing the result is still " []", never null.
            LoadProperty(OrganizationExProperty, string.Format(
                                                "{0} [{1}]",
                                                rdr.GetNullableString("OrganizationDesc"),
                                                rdr.GetNullableString("Organization")));
            LoadProperty(DocumentIDProperty, rdr.GetNullableInt32("DocumentID"));
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(IsCompletedProperty, rdr.GetNullableBoolean("IsCompleted"));
            // Reads the three description columns from the reader a second time instead of from
            // the properties loaded above, and joins them with
            // StringResources.DisplayGroupComponentActionFormat.
            LoadProperty(GroupComponentActionProperty, string.Format(StringResources.DisplayGroupComponentActionFormat, rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc")));
            LoadProperty(ReasonProperty, rdr.GetString("Reason"));
            LoadProperty(ScheduleProperty, rdr.GetString("Schedule"));
            LoadProperty(RepairIDProperty, rdr.GetNullableInt32("RepairID"));
            // Uses ReadProperty on values loaded earlier in this method, so it depends on
            // MaintShopDesc and MaintShop being loaded first; moving this line above those loads
            // would format the slots' default values instead.
            LoadProperty(MaintShopWithDescProperty, string.Format(StringResources.DisplayNameCodeFormat, this.ReadProperty(MaintShopDescProperty), this.ReadProperty(MaintShopProperty)));
            LoadProperty(AssetDepartmentProperty, rdr.GetNullableString("AssetDepartment"));
            LoadProperty(SerialNumberProperty, rdr.GetNullableString("SerialNumber"));
            LoadProperty(LicenseProperty, rdr.GetNullableString("License"));
        }

        #region Criteria class
        /// <summary>
        /// Carries the two-part key for the asset-scoped fetch; it is private, so only GetInfo(int,
        /// int) can build one, and Serializable lets the data portal transfer it with the request.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _pendingRepairID;
            private readonly int _assetID;

            public int PendingRepairID
            {
                get
                {
                    return _pendingRepairID;
                }
            }

            public int AssetID
            {
                get
                {
                    return _assetID;
                }
            }

            /// <summary>
            /// Both values are fixed at construction and readable only through the getters, so a
            /// criteria instance cannot change between the call and the fetch.
            /// </summary>
            public Criteria(int pendingRepairID, int assetID)
            {
                _pendingRepairID = pendingRepairID;
                _assetID = assetID;
            }
        }
        #endregion
    }
}
