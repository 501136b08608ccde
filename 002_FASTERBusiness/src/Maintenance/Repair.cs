/*
 * Loads, creates, saves and deletes one repair of a work-order document as a CSLA editable
 * business object, and offers static lookups about repairs run as data-portal commands. Fetch
 * fills the managed fields from a Maint.RepairGet row and ends with a checksum over all fields;
 * update and delete fetch the stored row again and compare checksums before writing anything.
 * Insert and update reset the Original* fields and the checksum to the saved state. Update uses
 * the Original* values to decide on duplicate checks, task-list rebuilds, PM calls and
 * asset-history rewrites. A transactional command turns an asset's unconverted pending repairs
 * into new repairs, each with copied notes and a fresh task list.
 */
using Csla;
using Csla.Data;
using System;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using System.Runtime.Serialization;
using FASTER.Application.TableLookup;
using FASTER.Application.TableLookup.M;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Maintenance;
using System.Data;
using System.Collections.Generic;
using FASTER.Business.Asset;
using FASTER.Business.Helper;
using FASTER.Business.Parts;
using FASTER.BusinessInfo.Helper;
using System.Linq;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Repair (editable root object).<br/>
    /// This is a <see cref="Repair"/> business object.
    /// </summary>
    /// <remarks>
    /// This class contains one or more maintainable child collections.<br/>
    /// This class can also be used as an editable child object.<br/>
    /// </remarks>
    [Serializable]
    public class Repair
      : DeadlockRetryBusinessBase<Repair>
    {
        #region Loading

        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        private static int _forceInit = 0;

        /// <summary>
        /// Private so that new instances come only through the data portal (NewRepair, GetRepair)
        /// or through the reader constructors below.
        /// </summary>
        private Repair()
        {
            // prevent direct creation
            _forceInit = 0;
        }
        /// <summary>
        /// Builds an already saved repair straight from a reader row. MarkOld comes before Fetch so
        /// the object counts as existing rather than new. CheckConcurrency uses this constructor to
        /// get the stored row's checksum.
        /// </summary>
        internal Repair(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Same as the reader constructor, but with isChild true the object is also marked as a
        /// child, so it is saved through its parent via Child_Update instead of on its own.
        /// </summary>
        internal Repair(NullableDataReader rdr, Boolean isChild)
        {
            MarkOld();
            if (isChild.Equals(true))
            {
                this.MarkAsChild();
            }
            Fetch(rdr);
        }

        #endregion //Loading
        #region Authorization

        /// <summary>
        /// Every Can* method returns true, so the security checks in NewRepair, GetRepair and Save
        /// never throw as the code stands.
        /// </summary>
        public static Boolean CanAddObject()
        {
            return true;
        }

        public static Boolean CanGetObject()
        {
            return true;
        }

        public static Boolean CanDeleteObject()
        {
            return true;
        }

        public static Boolean CanEditObject()
        {
            return true;
        }

        #endregion //Authorization

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create, which records the creating user and gives the
        /// repair an empty task list.
        /// </summary>
        public static Repair NewRepair()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Repair"));
            }
            return DataPortal.Create<Repair>();
        }

        /// <summary>
        /// DataPortal.Fetch with an int criteria lands in DataPortal_Fetch(int), which throws a
        /// DataPortalException if no row matches repairID.
        /// </summary>
        public static Repair GetRepair(int repairID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Repair"));
            }
            return DataPortal.Fetch<Repair>(repairID);
        }

        /// <summary>
        /// Checks delete permission for a deleted object, add permission for a new one and edit
        /// permission on every save, in that order, before the base Save picks the insert, update
        /// or delete path.
        /// </summary>
        public Repair Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Repair"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Repair"));
            }
            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Repair"));
            }

            return base.Save();
        }

        #endregion //Factory Methods

        #region Properties

        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        /// <summary>
        /// IsCurrentTechnician and IsClosedByTechnician are not loaded by Fetch; callers set them.
        /// In DataPortal_Update they decide whether the working-technician check runs and which PM
        /// update mode is used on closing.
        /// </summary>
        public bool IsCurrentTechnician
        {
            get { return GetProperty(IsCurrentTechnicianProperty); }
            set { SetProperty(IsCurrentTechnicianProperty, value); }
        }

        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        public int RepairStatusID
        {
            get { return GetProperty(RepairStatusIDProperty); }
            set { SetProperty(RepairStatusIDProperty, value); }
        }

        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        public int? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
            set { SetProperty(PriorityIDProperty, value); }
        }

        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
            set { SetProperty(RepairReasonIDProperty, value); }
        }

        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
            set { SetProperty(RepairGroupComponentActionIDProperty, value); }
        }

        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
            set { SetProperty(RepairScheduleIDProperty, value); }
        }

        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
            set { SetProperty(IsBillableProperty, value); }
        }

        public int? LaborStandardID
        {
            get { return GetProperty(LaborStandardIDProperty); }
            set { SetProperty(LaborStandardIDProperty, value); }
        }

        /// <summary>
        /// Stored in UTC and shown in local time: the setter converts to UTC and the getter
        /// converts back. Fetch and the insert load the raw database value without conversion.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
            set { SetProperty(CreatedDateProperty, Function.ToUtc(value)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }

        }

        /// <summary>
        /// SetParameters overwrites this with the current user's ID on every insert and update;
        /// Fetch loads it from the row.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }

        }

        public bool IsClosedByTechnician
        {
            get { return GetProperty(IsClosedByTechnicianProperty); }
            set { SetProperty(IsClosedByTechnicianProperty, value); }
        }

        public int? WarrantyClaimID
        {
            get { return GetProperty(WarrantyClaimIDProperty); }
            set
            {
                SetProperty(WarrantyClaimIDProperty, value);
            }
        }

        public string AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
        }
        public int? AssetWarrantyTypeID
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
        }

        /// <summary>
        /// Checksum over the managed fields, taken at the end of Fetch, insert and update.
        /// CheckConcurrency compares it with the checksum of a freshly fetched copy of the same
        /// repair.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        public string Status
        {
            get { return GetProperty(StatusProperty); }

        }

        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
        }

        public string Schedule
        {
            get { return GetProperty(ScheduleProperty); }
        }

        /// <summary>
        /// Write-only text form of IsBillable: Fetch sets it to "Billable" or "Non_Billable", and
        /// nothing in this class reads it back.
        /// </summary>
        public string Billable
        {
            set { SetProperty(BillableProperty, value); }
        }

        /// <summary>
        /// Text of the form group/component/action, built in Fetch from the three description
        /// columns.
        /// </summary>
        public string GroupComponentAction
        {
            get { return GetProperty(GroupComponentActionProperty); }
        }

        /// <summary>
        /// The Original* values hold the reason, group-component-action and status as last loaded
        /// or saved. Update compares them with the current values to choose its steps, then resets
        /// them to what it saved.
        /// </summary>
        public int OriginalRepairReasonID
        {
            get { return GetProperty(OriginalRepairReasonIDProperty); }
        }

        public int OriginalRepairGroupComponentActionID
        {
            get { return GetProperty(OriginalRepairGroupComponentActionIDProperty); }
        }

        /// <summary>
        /// Child list of repair tasks. It is replaced wholesale on insert and when the
        /// group-component-action changes, and it is saved through UpdateChildren.
        /// </summary>
        public RepairTaskList RepairTaskList
        {
            get { return GetProperty(RepairTaskListProperty); }
        }

        public int OriginalRepairStatusID
        {
            get { return GetProperty(OriginalRepairStatusIDProperty); }
        }

        /// <summary>
        /// Null when the repair has no asset; the pending-repair link handling and the
        /// asset-history rewrite are skipped then.
        /// </summary>
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// The repair's ID serves as this object's identity value for CSLA.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(RepairIDProperty);
        }

        /// <summary>
        /// PendingRepairID is neither loaded by Fetch nor sent by SetParameters.
        /// </summary>
        public int? PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
            set { SetProperty(PendingRepairIDProperty, value); }
        }

        /// <summary>
        /// Same rule as CreatedDate: stored in UTC, shown in local time. Fetch leaves it at its
        /// default when the InDate column is null.
        /// </summary>
        public DateTime WorkOrderInDate
        {
            get { return Function.ToLocalTime(GetProperty(WorkOrderInDateProperty)); }
            set { SetProperty(WorkOrderInDateProperty, Function.ToUtc(value)); }
        }

        public string RepairGroup
        {
            get { return GetProperty(RepairGroupProperty); }
        }

        public bool IsUseValidMeterReading
        {
            get { return GetProperty(IsUseValidMeterReadingProperty); }
            set { SetProperty(IsUseValidMeterReadingProperty, value); }
        }

        /// <summary>
        /// Unlike CreatedDate, this value is held in local time: Fetch converts the column to local
        /// time before setting it, and SetParameters converts it back to UTC when saving.
        /// </summary>
        public DateTime? EstimatedStartDate
        {
            get { return GetProperty(EstimatedStartDateProperty); }
            set { SetProperty(EstimatedStartDateProperty, value); }
        }

        public decimal? EstimatedHours
        {
            get { return GetProperty(EstimatedHoursProperty); }
            set { SetProperty(EstimatedHoursProperty, value); }
        }

        public int? ShiftID
        {
            get { return GetProperty(ShiftIDProperty); }
            set { SetProperty(ShiftIDProperty, value); }
        }

        /// <summary>
        /// TimeStandardID and TimeStandardHours are loaded and saved as given. Only the
        /// pending-repair conversion derives them, either from a labor standard or from average
        /// labor time.
        /// </summary>
        public int? TimeStandardID
        {
            get { return GetProperty(TimeStandardIDProperty); }
            set { SetProperty(TimeStandardIDProperty, value); }
        }

        public decimal? TimeStandardHours
        {
            get { return GetProperty(TimeStandardHoursProperty); }
            set { SetProperty(TimeStandardHoursProperty, value); }
        }

        #endregion //Properties

        #region Property Info

        /// <summary>
        /// RepairID property definition
        /// </summary>
        public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);

        /// <summary>
        /// IsCurrentTechnician property definition
        /// </summary>
        public static readonly PropertyInfo<bool> IsCurrentTechnicianProperty = RegisterProperty<bool>(c => c.IsCurrentTechnician);

        /// <summary>
        /// DocumentID property definition
        /// </summary>
        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);

        /// <summary>
        /// RepairStatusID property definition
        /// </summary>
        public static readonly PropertyInfo<int> RepairStatusIDProperty = RegisterProperty<int>(c => c.RepairStatusID);

        /// <summary>
        /// TechnicianID property definition
        /// </summary>
        public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);

        /// <summary>
        /// MaintShopID property definition
        /// </summary>
        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);

        /// <summary>
        /// PriorityID property definition
        /// </summary>
        public static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(c => c.PriorityID);

        /// <summary>
        /// RepairReasonID property definition
        /// </summary>
        public static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(c => c.RepairReasonID);

        /// <summary>
        /// RepairGroupComponentActionID property definition
        /// </summary>
        public static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);

        /// <summary>
        /// RepairScheduleID property definition
        /// </summary>
        public static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(c => c.RepairScheduleID);

        /// <summary>
        /// IsBillable property definition
        /// </summary>
        public static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(c => c.IsBillable);

        /// <summary>
        /// LaborStandardID property definition
        /// </summary>
        public static readonly PropertyInfo<int?> LaborStandardIDProperty = RegisterProperty<int?>(c => c.LaborStandardID);

        /// <summary>
        /// CreatedDate property definition
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// CreatedUserID property definition
        /// </summary>
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        /// ModifiedDate property definition
        /// </summary>
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// ModifiedUserID property definition
        /// </summary>
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        /// <summary>
        /// IsClosedByTechnician property definition
        /// </summary>
        public static readonly PropertyInfo<bool> IsClosedByTechnicianProperty = RegisterProperty<bool>(c => c.IsClosedByTechnician);

        /// <summary>
        /// WarrantyClaimID property definition
        /// </summary>
        public static readonly PropertyInfo<int?> WarrantyClaimIDProperty = RegisterProperty<int?>(c => c.WarrantyClaimID);

        /// <summary>
        /// AssetStatus property definition
        /// </summary>
        public static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(c => c.AssetStatus);

        /// <summary>
        /// AssetWarrantyTypeID property definition
        /// </summary>
        public static readonly PropertyInfo<int?> AssetWarrantyTypeIDProperty = RegisterProperty<int?>(c => c.AssetWarrantyTypeID);

        /// <summary>
        /// Crc32 property definition
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        /// <summary>
        /// Status property definition
        /// </summary>
        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);

        /// <summary>
        /// Reason property definition
        /// </summary>
        public static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(c => c.Reason);

        /// <summary>
        /// Schedule property definition
        /// </summary>
        public static readonly PropertyInfo<string> ScheduleProperty = RegisterProperty<string>(c => c.Schedule);

        /// <summary>
        /// Billable property definition
        /// </summary>
        public static readonly PropertyInfo<string> BillableProperty = RegisterProperty<string>(new PropertyInfo<string>("Billable", "Billable"));

        /// <summary>
        /// GroupComponentAction property definition
        /// </summary>
        public static readonly PropertyInfo<string> GroupComponentActionProperty = RegisterProperty<string>(c => c.GroupComponentAction);

        /// <summary>
        /// OriginalRepairReasonID property definition
        /// </summary>
        public static readonly PropertyInfo<int> OriginalRepairReasonIDProperty = RegisterProperty<int>(c => c.OriginalRepairReasonID);

        /// <summary>
        /// OriginalRepairGroupComponentActionID property definition
        /// </summary>
        public static readonly PropertyInfo<int> OriginalRepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.OriginalRepairGroupComponentActionID);

        /// <summary>
        /// RepairTaskList property definition
        /// </summary>
        public static readonly PropertyInfo<RepairTaskList> RepairTaskListProperty = RegisterProperty<RepairTaskList>(c => c.RepairTaskList);

        /// <summary>
        /// OriginalRepairStatusID property definition
        /// </summary>
        public static readonly PropertyInfo<int> OriginalRepairStatusIDProperty = RegisterProperty<int>(c => c.OriginalRepairStatusID);

        /// <summary>
        /// AssetID property definition
        /// </summary>
        public static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);

        /// <summary>
        /// AssetNumber property definition
        /// </summary>
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);

        /// <summary> 
        /// PendingRepairID Property info
        /// </summary>
        public static readonly PropertyInfo<int?> PendingRepairIDProperty = RegisterProperty<int?>(C => C.PendingRepairID);

        /// <summary>
        /// WorkOrderInDate property definition
        /// </summary>
        public static readonly PropertyInfo<DateTime> WorkOrderInDateProperty = RegisterProperty<DateTime>(c => c.WorkOrderInDate);

        /// <summary>
        /// repair group property definition
        /// </summary>
        public static readonly PropertyInfo<string> RepairGroupProperty = RegisterProperty<string>(c => c.RepairGroup);

        /// <summary>
        /// IsUseValidMeterReading property definition
        /// </summary>
        public static readonly PropertyInfo<bool> IsUseValidMeterReadingProperty = RegisterProperty<bool>(c => c.IsUseValidMeterReading);

        /// <summary>
        /// EstimatedStartDate property definition
        /// </summary>
        public static readonly PropertyInfo<DateTime?> EstimatedStartDateProperty = RegisterProperty<DateTime?>(c => c.EstimatedStartDate);

        /// <summary>
        /// EstimatedHours property definition
        /// </summary>
        public static readonly PropertyInfo<decimal?> EstimatedHoursProperty = RegisterProperty<decimal?>(c => c.EstimatedHours);

        /// <summary>
        /// ShiftID property definition
        /// </summary>
        public static readonly PropertyInfo<int?> ShiftIDProperty = RegisterProperty<int?>(c => c.ShiftID);

        /// <summary>
        /// TimeStandardID property definition
        /// </summary>
        public static readonly PropertyInfo<int?> TimeStandardIDProperty = RegisterProperty<int?>(c => c.TimeStandardID);

        /// <summary>
        /// TimeStandardHours property definition
        /// </summary>
        public static readonly PropertyInfo<decimal?> TimeStandardHoursProperty = RegisterProperty<decimal?>(c => c.TimeStandardHours);

        #endregion //Property Info

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads the properties with default values. 
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The identity must be a ZENNOTIAIdentity, or this cast throws. The creator is fixed
            // when the object is created.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            // The task list starts empty. DataPortal_Insert swaps it for GetNewRepairTaskList with
            // the new repair ID once the row exists.
            LoadProperty(RepairTaskListProperty, RepairTaskList.NewRepairTaskList());
            base.DataPortal_Create();
        }

        /// <summary>
        /// Reads Maint.RepairGet by repair ID and uses the first row only. With no row it throws a
        /// DataPortalException carrying the RepairGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            this.Fetch(dr);
                        else
                        {
                            throw new DataPortalException(ExceptionResources.RepairGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps one Maint.RepairGet row into the managed fields with LoadProperty, which sets
        /// values without running rules or authorization. Nullable columns go through the
        /// GetNullable* readers.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            this.LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            this.LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            this.LoadProperty(RepairStatusIDProperty, rdr.GetInt32("RepairStatusID"));
            // Must come after RepairStatusID is loaded: it records the status as fetched, so that
            // DataPortal_Update can detect a status change.
            this.LoadProperty(OriginalRepairStatusIDProperty, this.ReadProperty(RepairStatusIDProperty));
            this.LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            this.LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            this.LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            this.LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            this.LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            this.LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            this.LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            this.LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            this.LoadProperty(LaborStandardIDProperty, rdr.GetNullableInt32("LaborStandardID"));
            // These two copies read the values loaded just above, so they must stay after the
            // loads of RepairReasonID and RepairGroupComponentActionID.
            this.LoadProperty(OriginalRepairReasonIDProperty, this.RepairReasonID);
            this.LoadProperty(OriginalRepairGroupComponentActionIDProperty, this.RepairGroupComponentActionID);

            // Goes through the public setter, since Billable has no getter; true gives "Billable"
            // and false gives "Non_Billable".
            this.Billable = (this.IsBillable) ? "Billable" : "Non_Billable";
            // For example, GroupDesc A, ComponentDesc B and ActionDesc C give "A/B/C".
            this.LoadProperty(GroupComponentActionProperty, string.Format("{0}/{1}/{2}", rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc")));

            this.LoadProperty(StatusProperty, rdr.GetString("Status"));
            this.LoadProperty(ReasonProperty, rdr.GetString("Reason"));
            this.LoadProperty(ScheduleProperty, rdr.GetString("Schedule"));
            this.LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            this.LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            // Fetching a repair also fetches its task list, keyed by the RepairID loaded at the
            // top. That is a second database call per repair, including each repair built by
            // CheckConcurrency.
            this.LoadProperty(RepairTaskListProperty, RepairTaskList.GetRepairTaskList(this.ReadProperty(RepairIDProperty)));
            this.LoadProperty(WarrantyClaimIDProperty, rdr.GetNullableInt32("WarrantyClaimID"));
            this.LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            this.LoadProperty(AssetStatusProperty, rdr.GetNullableString("AssetStatus"));
            this.LoadProperty(AssetWarrantyTypeIDProperty, rdr.GetNullableInt32("AssetWarrantyTypeID"));
            // The DBNull test means a null InDate column leaves WorkOrderInDate at its default.
            if (rdr["InDate"] != DBNull.Value)
                this.LoadProperty(WorkOrderInDateProperty, rdr.GetDateTime("InDate"));
            this.LoadProperty(RepairGroupProperty, rdr.GetString("Group"));

            // These fields are set through their public properties, so property checks are
            // bypassed to keep authorization and rules from running during the load.
            using (BypassPropertyChecks)
            {
                this.EstimatedStartDate = Function.ToLocalTime(rdr.GetNullableDateTime("EstimatedStartDate"));
                this.EstimatedHours = rdr.GetNullableDecimal("EstimatedHours");
                this.ShiftID = rdr.GetNullableInt32("ShiftID");
                this.TimeStandardID = rdr.GetNullableInt32("TimeStandardID");
                this.TimeStandardHours = rdr.GetNullableDecimal("TimeStandardHours");
            }
            // The checksum is taken last, over every loaded field, as the checksum taken after a
            // save is. CheckConcurrency compares against this value.
            this.LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Factory method. Inserts a new <see cref="Repair"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Insert()
        {
            // Receives the PM component code from IsPmRepair through its ref parameter.
            var repairGroupComponentAction = string.Empty;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //WorkOrder
                if (IsPmRepair(ReadProperty(RepairGroupComponentActionIDProperty), ref repairGroupComponentAction) && Convert.ToBoolean(ApplicationSettingsInfo.GetInfo(ApplicationSetting.AllowHierarchicalPMRepair).Value))
                {
                    // Reached only for a PM repair when the AllowHierarchicalPMRepair setting is
                    // true. IsPmRepair runs first, and the setting value must be text that
                    // Convert.ToBoolean accepts.
                    var pmHierarchyHighestType = ApplicationSettingsInfo.GetInfo(ApplicationSetting.PmHierarchyHighestType).Value;
                    // A component whose code GetAsciiValue maps into the digit range skips the
                    // hierarchy check entirely.
                    if (!IsNumericPM(repairGroupComponentAction))
                    {
                        // Plain string comparison against the configured highest type. With a
                        // setting of "C", component "B" gives a positive result and the check
                        // runs, while "D" gives a negative one and the insert goes ahead.
                        if (pmHierarchyHighestType.CompareTo(repairGroupComponentAction) >= 0)
                        {
                            // If the document already holds a PM repair whose component equals the
                            // configured highest type, the new repair is refused with
                            // PMRepairNotAllow.
                            if (HierarchicalPmRepairExist(this.ReadProperty(DocumentIDProperty), pmHierarchyHighestType))
                                throw new DataPortalException(StringResources.PMRepairNotAllow, this);
                        }
                    }
                }

                // Rejects a second repair on the same document with the same reason and
                // group-component-action before anything is written.
                this.CheckInsert(this.DocumentID, this.RepairReasonID, this.RepairGroupComponentActionID);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairInsert"))
                {
                    // SetParameters also stamps ModifiedUserID with the current user and adds the
                    // @p_ModifiedDate output parameter that is read back below.
                    this.SetParameters(ctx, cmd);
                    // A repair inserted here has no alert; only the pending-repair conversion
                    // passes an AlertID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", DBNull.Value));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", this.ReadProperty(DocumentIDProperty)));
                    // The output parameters return the new ID and the creation date set by the
                    // database, and these replace the values held on the object.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", this.ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));                  
                    using (this.BypassPropertyChecks)
                    {
                        // The deadlock-retry flag from the base class is passed to the command.
                        // The affected-row count is then checked, with the RepairNew message on
                        // failure.
                        int result = cmd.ExecuteNonQuery(this.EnableDeadlockRetry);
                        FASTER.Application.Common.Function.CheckRowsAffected(result, true, ExceptionResources.RepairNew, this);
                    }

                    // The procedure must fill all three output parameters, because each one is
                    // cast straight to int or DateTime.
                    LoadProperty(RepairIDProperty, (int)cmd.Parameters["@p_RepairID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The task list is rebuilt for the new repair ID and then saved by
                    // UpdateChildren, so task rows are written only after the repair row exists.
                    LoadProperty(RepairTaskListProperty, RepairTaskList.GetNewRepairTaskList(this.ReadProperty(RepairIDProperty)));

                    this.UpdateChildren();
                    // Resetting the Original* values to what was just saved gives the next update
                    // the right baseline. The checksum is then recomputed over the saved fields
                    // for CheckConcurrency.
                    this.LoadProperty(OriginalRepairStatusIDProperty, this.ReadProperty(RepairStatusIDProperty));
                    this.LoadProperty(OriginalRepairReasonIDProperty, this.RepairReasonID);
                    this.LoadProperty(OriginalRepairGroupComponentActionIDProperty, this.RepairGroupComponentActionID);
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }



        /// <summary>
        /// Returns true when GetAsciiValue of the code falls between the character codes of '0' and
        /// '9', 48 to 57. For instance, a result of 53 gives true and 65 gives false.
        /// </summary>
        private bool IsNumericPM(string pmType)
        {
            int uperBound = '9'; //57
            int lowerBound = '0'; //48
            int pmAscii = FASTER.Application.Common.Function.GetAsciiValue(pmType);

            if (pmAscii >= lowerBound && pmAscii <= uperBound)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the task list as a child of this repair through the data portal, so its added,
        /// changed and removed tasks are written.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Info("Repair UpdateChildren");
            DataPortal.UpdateChild(this.ReadProperty(RepairTaskListProperty), this);
        }

        /// <summary>
        /// Called by CSLA when this repair is saved as a child; it runs the same update logic as a
        /// root save.
        /// </summary>
        void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// Factory method. Updates a <see cref="Repair"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Update()
        {
            // Order matters here. The concurrency check must see the stored row before it changes,
            // and all checks run before the update command, so a failing check writes nothing.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Repair
                this.CheckConcurrency(this.ReadProperty(RepairIDProperty));
                // Runs the duplicate check only when the reason or the group-component-action
                // differs from the last saved values.
                this.CheckUpdate(this.DocumentID, this.RepairReasonID, this.RepairGroupComponentActionID);
                // The working-technician check is skipped when the repair is closed by a
                // technician or is flagged for the current technician.
                if (!this.ReadProperty(IsClosedByTechnicianProperty) && !this.ReadProperty(IsCurrentTechnicianProperty))
                {
                    // Passing true limits the check to a status change into Closed.
                    this.CheckIsTechnicianWorkingOnCurrentRepair(this.ReadProperty(RepairIDProperty), this.ReadProperty(RepairStatusIDProperty), true);
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairUpdate"))
                {
                    this.SetParameters(ctx, cmd);

                    // @p_CreatedDate sends the stored creation value unchanged; the update does
                    // not read it back.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", this.ReadProperty(RepairIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedDate", this.ReadProperty(CreatedDateProperty)));
                    using (this.BypassPropertyChecks)
                    {
                        int result = cmd.ExecuteNonQuery(this.EnableDeadlockRetry);                        
                        FASTER.Application.Common.Function.CheckRowsAffected(result, true, ExceptionResources.RepairUpdate, this);
                    }
                    // The modification time set by the database comes back through the output
                    // parameter added by SetParameters.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // For a repair with an asset, the pending-repair link found by repair and
                    // asset gets IsCompleted set to whether the status is now Closed. Closing sets
                    // it true, and any other status sets it false.
                    if (this.ReadProperty(AssetIDProperty) != null)
                        UpdatePendingRepairAsset(null, this.ReadProperty(RepairIDProperty), this.ReadProperty(AssetIDProperty).Value, this.ReadProperty(RepairStatusIDProperty).Equals((int)RepairStatus.Closed), EnableDeadlockRetry);

                    
                    // A changed group-component-action on a repair that is not Closed replaces the
                    // task list. Existing tasks are removed and deleted first, then a new list for
                    // this repair ID is loaded, and the later UpdateChildren saves it.
                    if (!this.ReadProperty(OriginalRepairGroupComponentActionIDProperty).Equals(this.ReadProperty(RepairGroupComponentActionIDProperty)))
                    {
                        if (this.ReadProperty(RepairStatusIDProperty) != (int)RepairStatus.Closed)
                        {
                            //Call RepairTaskList update with delete option.
                            if (this.ReadProperty(RepairTaskListProperty) != null && this.ReadProperty(RepairTaskListProperty).Count > 0)
                            {
                                // The removed tasks are saved right away, before the list object
                                // is replaced below, so their deletions are written.
                                RemoveRepairTaskList();
                                UpdateChildren();
                            }

                            //Insert the repair task
                            LoadProperty(RepairTaskListProperty, RepairTaskList.GetNewRepairTaskList(this.ReadProperty(RepairIDProperty)));
                        }
                    }

                    // PM handling runs only when the status differs from the status at load or
                    // last save.
                    if (!this.ReadProperty(OriginalRepairStatusIDProperty).Equals(this.ReadProperty(RepairStatusIDProperty)))
                    {
                        // Closing calls PmHandler.UpdatePm with mode "T" when closed by a
                        // technician and "W" otherwise, passing IsUseValidMeterReading along.
                        // Moving to Scheduled calls BacktrackPm instead. Any other new status does
                        // nothing here.
                        if (this.ReadProperty(RepairStatusIDProperty) == (int)RepairStatus.Closed)
                        {

                            // If closed by technician 
                            if (this.ReadProperty(IsClosedByTechnicianProperty))
                            {
                                PmHandler.UpdatePm(this.ReadProperty(RepairIDProperty), "T", this.ReadProperty(IsUseValidMeterReadingProperty), this.EnableDeadlockRetry);
                            }
                            else
                            {
                                PmHandler.UpdatePm(this.ReadProperty(RepairIDProperty), "W", this.ReadProperty(IsUseValidMeterReadingProperty), this.EnableDeadlockRetry);
                            }
                        }
                        else if (this.ReadProperty(RepairStatusIDProperty) == (int)RepairStatus.Scheduled)
                        {
                            PmHandler.BacktrackPm(this.ReadProperty(RepairIDProperty), EnableDeadlockRetry);
                        }
                    }

                    // Saves the task list; after a group-component-action change this is the newly
                    // loaded list.
                    this.UpdateChildren();
                    // Runs on every update, whatever changed.
                    UpdateAssetAcquireCapitalizedCost();

                    // Update maintenance, capitalization, warranty, accident history
                    HandleAssetHistory();                    
                    // HandleAssetHistory must run before this reset, because it compares
                    // OriginalRepairReasonID with the current reason.
                    this.LoadProperty(OriginalRepairStatusIDProperty, this.ReadProperty(RepairStatusIDProperty));
                    this.LoadProperty(OriginalRepairReasonIDProperty, this.RepairReasonID);
                    this.LoadProperty(OriginalRepairGroupComponentActionIDProperty, this.RepairGroupComponentActionID);
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Deleting a loaded repair routes to DataPortal_Delete with the repair's own ID as the
        /// criteria.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(this.ReadProperty(RepairIDProperty));
        }

        /// <summary>
        /// Collects the task IDs into a separate list first, so the loop does not enumerate the
        /// list it removes from. Each task is found by ID and removed by index. A removed CSLA
        /// child is kept for deletion, so the next UpdateChildren deletes its row.
        /// </summary>
        private void RemoveRepairTaskList()
        {
            foreach (var repairTaskId in this.ReadProperty(RepairTaskListProperty).Select(repairTask => repairTask.RepairTaskID).ToList())
            {
                // SingleOrDefault throws if two tasks in the list share the same RepairTaskID.
                this.ReadProperty(RepairTaskListProperty).RemoveAt(this.ReadProperty(RepairTaskListProperty).IndexOf(this.ReadProperty(RepairTaskListProperty).SingleOrDefault(repairTask => repairTask.RepairTaskID == repairTaskId)));
            }
        }

        /// <summary>
        /// Clears PreviousRepairID and PreviousDocumentID on every technician entry returned for
        /// this repair, then saves the list. When there are no entries, nothing is saved.
        /// </summary>
        private void UpdateTechnician()
        {
            var technicianList = TLTechnicianList.GetList(this.ReadProperty(RepairIDProperty));
            if (technicianList != null && technicianList.Count > 0)
            {
                foreach (var technician in technicianList)
                {
                    technician.PreviousRepairID = null;
                    technician.PreviousDocumentID = null;
                }

                technicianList.Save();
            }
        }

        /// <summary>
        /// Steps run in this order: the technician check and concurrency check first, then
        /// technician cleanup, task deletion and part requests, then the repair row itself, and
        /// last the pending-repair link.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // With isUpdate false the check always queries, so a repair that a technician is
                // working on cannot be deleted.
                this.CheckIsTechnicianWorkingOnCurrentRepair(this.ReadProperty(RepairIDProperty), this.ReadProperty(RepairStatusIDProperty), false);
                this.CheckConcurrency(criteria);
                UpdateTechnician();
                if (this.ReadProperty(RepairTaskListProperty) != null && this.ReadProperty(RepairTaskListProperty).Count > 0)
                {
                    RemoveRepairTaskList();
                    UpdateChildren();
                }

                // Part requests, along with their fills and messages, are removed before the
                // repair row.
                this.DeletePartRequestAndItsReference(criteria);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    using (this.BypassPropertyChecks)
                    {
                        int result = cmd.ExecuteNonQuery(this.EnableDeadlockRetry);
                        FASTER.Application.Common.Function.CheckRowsAffected(result, false, ExceptionResources.RepairDelete, this);
                    }
                }

                // The pending-repair link is handled after the repair row is gone. Repairs
                // without an asset have no link to handle.
                DeletePendingRepairAsset();
            }
        }

        #endregion //Factory Methods

        #region Methods

        /// <summary>
        /// Adds the parameters shared by Maint.RepairInsert and Maint.RepairUpdate. ModifiedUserID
        /// is set to the current user's ID first, so that value is both sent and kept on the
        /// object. The identity cast needs the same identity type as DataPortal_Create.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairStatusID", this.ReadProperty(RepairStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", this.ReadProperty(TechnicianIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", this.ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", this.ReadProperty(PriorityIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", this.ReadProperty(RepairReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", this.ReadProperty(RepairScheduleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", this.ReadProperty(RepairGroupComponentActionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", this.ReadProperty(IsBillableProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardID", this.ReadProperty(LaborStandardIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", this.ReadProperty(ModifiedUserIDProperty)));
            // Output parameter; both callers read it back into ModifiedDate after the command
            // runs.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", this.ReadProperty(WarrantyClaimIDProperty)));

            // These values are read through public getters, which are wrapped in
            // BypassPropertyChecks so that authorization checks do not apply.
            using (this.BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_EstimatedStartDate", Function.ToUtc(this.EstimatedStartDate)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EstimatedHours", this.EstimatedHours));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ShiftID", this.ShiftID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TimeStandardID", this.TimeStandardID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TimeStandardHours", this.TimeStandardHours));
            }
        }

        /// <summary>
        /// Loads all part requests of the repair; an empty result does nothing. Clearing an
        /// editable list marks its children for deletion, and Save then deletes them. Each list
        /// carries this repair's deadlock-retry setting.
        /// </summary>
        private void DeletePartRequestAndItsReference(int repairID)
        {
            var partRequestList = PartRequestList.GetPartRequestListByRepairID(repairID);
            if (partRequestList.Count > 0)
            {
                //First delete the PartFillList and then MessageList
                //Reason : DB has referential integrity like part_fill has message foreign key
                foreach (var partRequest in partRequestList)
                {
                    var partFillList = PartFillList.GetPartFillList(null, partRequest.PartRequestID);
                    partFillList.Clear();
                    partFillList.EnableDeadlockRetry = EnableDeadlockRetry;
                    partFillList.Save();

                    var messageList = MessageList.GetMessageList(partRequest.PartRequestID);
                    messageList.Clear();
                    messageList.EnableDeadlockRetry = EnableDeadlockRetry;
                    messageList.Save();
                }

                // Requests are deleted last, after the fills and messages that belong to each of
                // them.
                partRequestList.Clear();
                partRequestList.EnableDeadlockRetry = EnableDeadlockRetry;
                partRequestList.Save();
            }
        }

        /// <summary>
        /// Detects a change made since this object was loaded or last saved. The stored row is
        /// fetched again into a fresh Repair, whose Fetch computes its checksum the same way, and
        /// the two checksums are compared. A missing row throws EntityNotExist and a mismatch
        /// throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int repairID)
        {
            Repair repairFetched = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", repairID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Building a Repair from the reader runs Fetch, which also loads that
                        // repair's task list.
                        if (dr.Read())
                            repairFetched = new Repair(dr);
                    }
                }
            }

            if (object.Equals(repairFetched, null))
            {
                string exceptionMessage = string.Format(StringResources.EntityNotExist, "Repair");
                throw new DataPortalException(exceptionMessage, this);
            }

            // Equals(false) here means the stored checksum and this object's checksum differ.
            if (this.ReadProperty(Crc32Property).Equals(repairFetched.Crc32).Equals(false))
            {
                string exceptionMessage = string.Format(StringResources.ConcurrencyException, "Repair");
                throw new DataPortalException(exceptionMessage, this);
            }
        }

        /// <summary>
        /// work order insert means new work order should not have same repair group component action code
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="repairReasonID"></param>
        /// <param name="repairGroupComponentActionID"></param>
        private void CheckInsert(int documentID, int repairReasonID, int repairGroupComponentActionID)
        {
            // Calls Maint.RepairGet with document, reason and group-component-action instead of a
            // repair ID. Any non-null first value from ExecuteScalar counts as an existing match
            // and throws EntityExist.
            bool repairExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", documentID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", repairReasonID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
                    repairExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (repairExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Skips the duplicate check when both the reason and the group-component-action equal the
        /// last saved values. For example, changing only the reason from 3 to 4 still runs
        /// CheckInsert.
        /// </summary>
        private void CheckUpdate(int documentID, int repairReasonID, int repairGroupComponentActionID)
        {
            if (this.ReadProperty(OriginalRepairReasonIDProperty).Equals(repairReasonID))
            {
                if (this.ReadProperty(OriginalRepairGroupComponentActionIDProperty).Equals(repairGroupComponentActionID))
                    return;
            }
            this.CheckInsert(documentID, repairReasonID, repairGroupComponentActionID);
        }


        /// <summary>
        /// For an update, this returns early unless GetChangeState reports a status change and the
        /// new status is Closed; for a delete it always queries. Any non-null result from
        /// Maint.TechnicianDirectGet for the repair throws RepairInWorkingMode.
        /// </summary>
        private void CheckIsTechnicianWorkingOnCurrentRepair(int repairID, int repairStatusID, bool isUpdate)
        {
            bool isTechnicianWorking = false;

            if (isUpdate)
            {
                if (Function.GetChangeState(this.ReadProperty(OriginalRepairStatusIDProperty), repairStatusID).Equals(ChangeState.None))
                    return;
                if (repairStatusID != (int)RepairStatus.Closed)
                    return;
            }

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", repairID));
                    isTechnicianWorking = (!object.Equals(cmd.ExecuteScalar(), null));
                }
            }
            if (isTechnicianWorking)
            {
                throw new DataPortalException(StringResources.RepairInWorkingMode, this);
            }
        }

        /// <summary>
        /// RepairID is read through its public getter, hence the bypass of property checks.
        /// </summary>
        private void UpdateAssetAcquireCapitalizedCost()
        {
            using (BypassPropertyChecks)
            {
                AssetAcquire.AssetAcquireCapitalizedCostUpdate(RepairID, false);
            }
        }


        #endregion //Methods

        #region Static Methods

        /// <summary>
        /// DataPortal.Execute returns the executed command, and the result is read from that
        /// returned instance, since the data portal may hand back a different copy than the one
        /// passed in.
        /// </summary>
        public static bool IsTechnicianWorkingOnCurrentRepair(int repairID)
        {
            var command = DataPortal.Execute(new IsTechnicianWorkingOnCurrentRepairCommand(repairID));
            return command.IsTechnicianWorking;
        }

        /// <summary>
        /// Looks up the group-component-action and passes its component code out through
        /// repairComponent. The result is true only when the group is exactly "PM". With no
        /// matching row it returns false and repairComponent becomes null.
        /// </summary>
        public static bool IsPmRepair(int repairGroupComponentActionID, ref string repairComponent)
        {
            var command = DataPortal.Execute(new IsPmRepairCommand(repairGroupComponentActionID));
            repairComponent = command.RepairComponent;
            return command.IsPmRepair;
        }

        /// <summary>
        /// Returns an empty string when no row matches.
        /// </summary>
        public static string GetRepairGroup(int repairGroupComponentActionID)
        {
            var command = DataPortal.Execute(new GetRepairGroupCommand(repairGroupComponentActionID));
            return command.RepairGroup;
        }

        /// <summary>
        /// True when Maint.RepairGet finds any repair on the document with group "PM" and the given
        /// component.
        /// </summary>
        public static bool HierarchicalPmRepairExist(int documentID, string pmHierarchyHighestType)
        {
            var command = DataPortal.Execute(new HierarchicalPmRepairExistCommand(documentID, pmHierarchyHighestType));
            return command.Exist;
        }

        /// <summary>
        /// Fills the ref values from the repair row and returns its group. With no row, the strings
        /// come back empty, the IDs as 0 and saID as 0 rather than null; saID is null only when the
        /// row holds null.
        /// </summary>
        public static string GetRepair(int repairID, ref string repairComponent, ref int assetID, ref int documentID, ref int maintShopID, ref int? saID)
        {
            var command = DataPortal.Execute(new GetRepairCommand(repairID));
            repairComponent = command.RepairComponent;
            assetID = command.AssetID;
            documentID = command.DocumentID;
            maintShopID = command.MaintShopID;
            saID = command.SaID;
            return command.RepairGroup;
        }

        /// <summary>
        /// Works like GetRepair but returns the group-component-action ID instead of the shop ID.
        /// It uses the same defaults when no row is found.
        /// </summary>
        public static string GetRepairGroupComponentAction(int repairID, ref string repairComponent, ref int repairGroupComponentActionID, ref int assetID, ref int documentID, ref int? saID)
        {
            var command = DataPortal.Execute(new GetRepairGroupComponentActionCommand(repairID));
            repairComponent = command.RepairComponent;
            repairGroupComponentActionID = command.RepairGroupComponentActionID;
            assetID = command.AssetID;
            documentID = command.DocumentID;
            saID = command.SaID;
            return command.RepairGroup;
        }

        /// <summary>
        /// True when labor exists for the repair, or failing that when a sublet return exists. The
        /// second query runs only if the first finds nothing.
        /// </summary>
        public static bool LaborSubletReturnTransactionExist(int repairID)
        {
            var command = DataPortal.Execute(new LaborSubletReturnTransactionExistCommand(repairID));
            return command.Exist;
        }

        /// <summary>
        /// Checks labor, then sublet, then parts issue, stopping at the first one that exists.
        /// </summary>
        public static bool TransactionExist(int repairID)
        {
            var command = DataPortal.Execute(new TransactionExistCommand(repairID));
            return command.Exist;
        }

        /// <summary>
        /// Checks labor only. For example, a repair with sublets but no labor gives false here and
        /// true from TransactionExist.
        /// </summary>
        public static bool LaborTransactionExist(int repairID)
        {
            var command = DataPortal.Execute(new TransactionExistCommand(repairID, true));
            return command.Exist;
        }

        /// <summary>
        /// Only part requests that are not canceled count.
        /// </summary>
        public static bool RepairPartRequestIsExists(int repairID)
        {
            var command = DataPortal.Execute(new RepairPartRequestIsExistsCommand(repairID));
            return command.IsExists;
        }

        /// <summary>
        /// Carries the repair ID in and the working flag out. The flag uses the same test as
        /// CheckIsTechnicianWorkingOnCurrentRepair, but nothing is thrown.
        /// </summary>
        [Serializable()]
        private class IsTechnicianWorkingOnCurrentRepairCommand : CommandBase<IsTechnicianWorkingOnCurrentRepairCommand>
        {
            private bool _isTechnicianWorking;
            private readonly int _repairID;

            public bool IsTechnicianWorking
            {
                get { return _isTechnicianWorking; }
            }

            public int RepairID
            {
                get { return _repairID; }
            }

            public IsTechnicianWorkingOnCurrentRepairCommand(int repairID)
            {
                _repairID = repairID;
            }

            /// <summary>
            /// A non-null first value from Maint.TechnicianDirectGet means a technician is working
            /// on the repair.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        if (cmd.ExecuteScalar() != null)
                        {
                            _isTechnicianWorking = true;
                        }
                        else
                        {
                            _isTechnicianWorking = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// _repairComponent starts as null and stays null when no row is found; _isPmRepair starts
        /// false.
        /// </summary>
        [Serializable()]
        private class IsPmRepairCommand : CommandBase<IsPmRepairCommand>
        {
            private readonly int _repairGroupComponentActionID;
            private bool _isPmRepair;
            private string _repairComponent;

            public bool IsPmRepair
            {
                get { return _isPmRepair; }
            }


            public string RepairComponent
            {
                get { return _repairComponent; }
            }

            /// <summary>
            /// Check RepairGroupComponentAction ID is PM or not
            /// </summary>
            /// <param name="repairGroupComponentActionID"></param>
            public IsPmRepairCommand(int repairGroupComponentActionID)
            {
                _isPmRepair = false;
                _repairGroupComponentActionID = repairGroupComponentActionID;
            }

            /// <summary>
            /// Reads the group and component of the group-component-action from the first row of
            /// the lookup procedure.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                var repairGroup = string.Empty;
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", _repairGroupComponentActionID));

                        using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                            {
                                repairGroup = dr.GetString("Group");
                                _repairComponent = dr.GetString("Component");
                                // An exact, case-sensitive comparison, so a group of "pm" does not
                                // count.
                                if (repairGroup.Equals("PM"))
                                {
                                    _isPmRepair = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        [Serializable()]
        private class GetRepairGroupCommand : CommandBase<GetRepairGroupCommand>
        {
            private readonly int _repairGroupComponentActionID;
            private string _repairGroup;

            public string RepairGroup
            {
                get { return _repairGroup; }
            }

            /// <summary>
            /// Get the repair group of a RepairGroupComponentAction ID
            /// </summary>
            /// <param name="repairGroupComponentActionID"></param>
            public GetRepairGroupCommand(int repairGroupComponentActionID)
            {
                _repairGroup = string.Empty;
                _repairGroupComponentActionID = repairGroupComponentActionID;
            }

            /// <summary>
            /// Leaves the group as an empty string when the lookup returns no row.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", _repairGroupComponentActionID));
                        using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                            {
                                _repairGroup = dr.GetString("Group");
                            }
                        }
                    }
                }
            }
        }

        [Serializable()]
        private class HierarchicalPmRepairExistCommand : CommandBase<HierarchicalPmRepairExistCommand>
        {
            private readonly int _documentID;
            private readonly string _pmHierarchyHighestType;
            private bool _exist;

            public bool Exist
            {
                get { return _exist; }
            }

            /// <summary>
            /// Check HierarchicalPMRepairExist or not
            /// </summary>
            /// <param name="documentID"></param>
            /// <param name="pmHierarchyHighestType"></param>
            public HierarchicalPmRepairExistCommand(int documentID, string pmHierarchyHighestType)
            {
                _exist = false;
                _documentID = documentID;
                _pmHierarchyHighestType = pmHierarchyHighestType;
            }

            /// <summary>
            /// Only whether a row exists matters; no column is read.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroup", "PM"));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponent", _pmHierarchyHighestType));
                        using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                            {
                                _exist = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The defaults set in the constructor remain when no row is found, and these are what the
        /// static GetRepair hands back.
        /// </summary>
        [Serializable()]
        private class GetRepairCommand : CommandBase<GetRepairCommand>
        {
            private readonly int _repairID;
            private string _repairGroup;
            private string _repairComponent;
            private int _assetID;
            private int _documentID;
            private int _maintShopID;
            private int? _saID;

            public string RepairGroup
            {
                get { return _repairGroup; }
            }

            public string RepairComponent
            {
                get { return _repairComponent; }
            }

            public int AssetID
            {
                get { return _assetID; }
            }

            public int DocumentID
            {
                get { return _documentID; }
            }

            public int MaintShopID
            {
                get { return _maintShopID; }
            }

            public int? SaID
            {
                get { return _saID; }
            }
            /// <summary>
            /// Initialize the GetRepairCommand
            /// </summary>
            /// <param name="repairID"></param>
            public GetRepairCommand(int repairID)
            {
                _repairGroup = string.Empty;
                _repairComponent = string.Empty;
                _assetID = 0;
                _documentID = 0;
                _maintShopID = 0;
                _repairID = repairID;
                // _saID starts at 0, not null, so a missing row and a row with a null SaID give
                // different results.
                _saID = 0;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                            {
                                _repairGroup = dr.GetString("Group");
                                _repairComponent = dr.GetString("Component");
                                // AssetID is read here as a non-nullable int, unlike the nullable
                                // AssetID that Fetch reads.
                                _assetID = dr.GetInt32("AssetID");
                                _documentID = dr.GetInt32("DocumentID");
                                _maintShopID = dr.GetInt32("MaintShopID");
                                this._saID = dr.GetNullableInt32("SaID");
                            }
                        }
                    }
                }
            }
        }

        [Serializable()]
        private class GetRepairGroupComponentActionCommand : CommandBase<GetRepairGroupComponentActionCommand>
        {
            private readonly int _repairID;
            private string _repairGroup;
            private string _repairComponent;
            private int _repairGroupComponentActionID;
            private int _assetID;
            private int _documentID;
            private int? _saID;

            public string RepairGroup
            {
                get { return _repairGroup; }
            }

            public string RepairComponent
            {
                get { return _repairComponent; }
            }

            public int RepairGroupComponentActionID
            {
                get { return _repairGroupComponentActionID; }
            }

            public int AssetID
            {
                get { return _assetID; }
            }

            public int DocumentID
            {
                get { return _documentID; }
            }

            public int? SaID
            {
                get { return _saID; }
            }

            /// <summary>
            /// RepairGroupComponentActionCommand initialization
            /// </summary>
            /// <param name="repairID"></param>
            public GetRepairGroupComponentActionCommand(int repairID)
            {
                _repairGroup = string.Empty;
                _repairComponent = string.Empty;
                _repairGroupComponentActionID = 0;
                _assetID = 0;
                _documentID = 0;
                _repairID = repairID;
                _saID = 0;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                            {
                                _repairGroup = dr.GetString("Group");
                                _repairComponent = dr.GetString("Component");
                                _repairGroupComponentActionID = dr.GetInt32("RepairGroupComponentActionID");
                                _assetID = dr.GetInt32("AssetID");
                                _documentID = dr.GetInt32("DocumentID");
                                _saID = dr.GetNullableInt32("SaID");
                            }
                        }
                    }
                }
            }
        }

        [Serializable()]
        private class LaborSubletReturnTransactionExistCommand : CommandBase<LaborSubletReturnTransactionExistCommand>
        {
            private readonly int _repairID;
            private bool _exist;

            public bool Exist
            {
                get { return _exist; }
            }

            /// <summary>
            /// Check LaborSubletReturnTransaction exist or not
            /// </summary>
            /// <param name="repairID"></param>
            public LaborSubletReturnTransactionExistCommand(int repairID)
            {
                _exist = false;
                _repairID = repairID;
            }

            /// <summary>
            /// Stops after the labor query when it finds a row; otherwise the sublet-return query
            /// decides the result.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        _exist = (!object.Equals(cmd.ExecuteScalar(), null));

                        if (_exist)
                            return;
                    }
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletReturnIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        _exist = (!object.Equals(cmd.ExecuteScalar(), null));
                        if (_exist)
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// With the one-argument constructor _checkOnlyLabor is false, so all three sources are
        /// checked. The two-argument form leaves _exist at its default of false.
        /// </summary>
        [Serializable()]
        private class TransactionExistCommand : CommandBase<TransactionExistCommand>
        {
            private readonly int _repairID;
            private bool _exist;
            private readonly bool _checkOnlyLabor;

            public bool Exist
            {
                get { return _exist; }
            }

            public TransactionExistCommand(int repairID)
            {
                _exist = false;
                _repairID = repairID;
            }

            public TransactionExistCommand(int repairID, bool checkOnlyLabor)
            {
                _checkOnlyLabor = checkOnlyLabor;
                _repairID = repairID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        _exist = (!object.Equals(cmd.ExecuteScalar(), null));

                        if (_exist)
                            return;
                    }

                    // In labor-only mode the command stops here once no labor is found.
                    if (_checkOnlyLabor)
                        return;

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        _exist = (!object.Equals(cmd.ExecuteScalar(), null));

                        if (_exist)
                            return;
                    }

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        _exist = (!object.Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }
        }

        [Serializable()]
        private class RepairPartRequestIsExistsCommand : CommandBase<RepairPartRequestIsExistsCommand>
        {
            private readonly int _repairID;
            private bool _isExists;

            public bool IsExists
            {
                get { return _isExists; }
            }

            /// <summary>
            /// Check repair part request exist or not
            /// </summary>
            /// <param name="repairID"></param>
            public RepairPartRequestIsExistsCommand(int repairID)
            {
                _repairID = repairID;
            }

            /// <summary>
            /// ExecuteScalar returns the first column of the first row, so any non-canceled request
            /// makes the result true.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsNonCanceledRequests", true));

                        _isExists = (!object.Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }
        }

        /// <summary>
        /// Turns each not-yet-converted pending repair of an asset into a new Scheduled repair on
        /// the given document. DataPortal_Execute sets _pendingRepairID for each row before calling
        /// RepairInsert, which reads it and sets _newRepairID. The new task list is held in a
        /// managed property so it can be loaded and then saved.
        /// </summary>
        [Serializable()]
        private class LoadPendingRepairCommand : CommandBase<LoadPendingRepairCommand>
        {
            private readonly int _assetID;
            private readonly int _documentID;
            private int _pendingRepairID;
            private int _newRepairID;
            private bool _enableDeadlockRetry;
            private static readonly PropertyInfo<RepairTaskList> PendingRepairTaskListProperty = RegisterProperty<RepairTaskList>(c => c.PendingRepairTaskList);
            public RepairTaskList PendingRepairTaskList
            {
                get { return ReadProperty(PendingRepairTaskListProperty); }
            }

            /// <summary>
            /// Initialize LoadPendingRepairCommand
            /// </summary>
            /// <param name="assetID"></param>
            /// <param name="documentID"></param>
            /// <param name="enableDeadlockRetry"></param>
            public LoadPendingRepairCommand(int assetID, int documentID, bool enableDeadlockRetry)
            {
                _assetID = assetID;
                _documentID = documentID;
                _enableDeadlockRetry = enableDeadlockRetry;
            }

            /// <summary>
            /// Inserts one repair from a Maint.PendingRepairGet row. The status is always Scheduled
            /// and the warranty claim is null; the alert, shop, reason, schedule and other fields
            /// come from the pending row.
            /// </summary>
            private void RepairInsert(NullableDataReader dr)
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairInsert"))
                    {
                        var isStandardLaborFound = false;

                        cmd.Parameters.Add((ctx.CreateParameter("@p_DocumentID", _documentID)));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_RepairStatusID", (int)RepairStatus.Scheduled)));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_TechnicianID", dr.GetNullableInt32("TechnicianID"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_MaintShopID", dr.GetInt32("MaintShopID"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_PriorityID", dr.GetNullableInt32("PriorityID"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_RepairReasonID", dr.GetInt32("RepairReasonID"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_RepairScheduleID", dr.GetInt32("RepairScheduleID"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_RepairGroupComponentActionID", dr.GetInt32("RepairGroupComponentActionID"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_IsBillable", dr.GetBoolean("IsBillable"))));
                        // The labor standard lookup also reports through isStandardLaborFound
                        // whether one was found, and that decides the time-standard parameters
                        // below.
                        cmd.Parameters.Add((ctx.CreateParameter("@p_LaborStandardID", GetLaborStandard(dr, ref isStandardLaborFound))));
                        if (isStandardLaborFound)
                        {
                            // With a labor standard only TimeStandardID is sent; no
                            // @p_TimeStandardHours parameter is added on this branch.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_TimeStandardID", (int)TimeStandardType.LaborStandard));
                        }
                        else
                        {
                            // Falls back to average labor time for the asset and
                            // group-component-action. Item1 says whether an hour was found, Item3
                            // is the count and Item4 the hours. Found with count 4 sends Item4,
                            // found with count 0 sends null hours, and not found sends null for
                            // both.
                            var averageHour = BussinessInfoHelper.CalculateAverageLaborTime(_assetID, dr.GetInt32("RepairGroupComponentActionID"));
                            var isHourFound = averageHour.Item1;
                            var count = averageHour.Item3;
                            if (isHourFound)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_TimeStandardID", (int)TimeStandardType.AverageLaborTime));
                                if (count > 0)
                                    cmd.Parameters.Add(ctx.CreateParameter("@p_TimeStandardHours", averageHour.Item4));
                                else
                                    cmd.Parameters.Add(ctx.CreateParameter("@p_TimeStandardHours", DBNull.Value));
                            }
                            else
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_TimeStandardID", DBNull.Value));
                                cmd.Parameters.Add(ctx.CreateParameter("@p_TimeStandardHours", DBNull.Value));
                            }
                        }
                        // The modifying and creating users are copied from the pending row, not
                        // taken from the current user.
                        cmd.Parameters.Add((ctx.CreateParameter("@p_ModifiedUserID", dr.GetInt32("ModifiedUserID"))));
                        cmd.Parameters.Add((ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime)));

                        cmd.Parameters.Add((ctx.CreateParameter("@p_CreatedUserID", dr.GetInt32("CreatedUserID"))));
                        cmd.Parameters.Add((ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime)));

                        cmd.Parameters.Add((ctx.CreateParameter("@p_EstimatedStartDate", dr.GetNullableDateTime("EstimatedStartDate"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_EstimatedHours", dr.GetNullableDecimal("EstimatedHours"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_ShiftID", dr.GetNullableInt32("ShiftID"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_WarrantyClaimID", null)));

                        cmd.Parameters.Add((ctx.CreateParameter("@p_AlertID", dr.GetNullableInt32("AlertID"))));
                        cmd.Parameters.Add((ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name)));

                        cmd.Parameters.Add((ctx.CreateOutParameter("@p_RepairID", DbType.Int32)));

                        // Follow-up work runs only when a row was inserted and a positive new ID
                        // came back.
                        if (cmd.ExecuteNonQuery(_enableDeadlockRetry) > 0)
                        {
                            _newRepairID = (int)cmd.Parameters["@p_RepairID"].Value;

                            if (_newRepairID > 0)
                            {
                                // First the notes are copied. Then the pending-repair asset entry
                                // is linked to the new repair with IsCompleted false. Last, a task
                                // list is created for the new repair and saved.
                                CopyPendingRepairNoteToRepair(_pendingRepairID, _newRepairID, _enableDeadlockRetry);
                                Repair.UpdatePendingRepairAsset(_pendingRepairID, _newRepairID, _assetID, false, _enableDeadlockRetry);

                                LoadProperty(PendingRepairTaskListProperty, RepairTaskList.GetNewRepairTaskList(_newRepairID));

                                if (PendingRepairTaskListProperty != null)
                                    DataPortal.UpdateChild(PendingRepairTaskList, _newRepairID, _enableDeadlockRetry);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Copies the subject and text of each pending note into a new non-pending note on the
            /// new repair, and saves them all in one list save.
            /// </summary>
            private void CopyPendingRepairNoteToRepair(int pendingRepairID, int repairID, bool enableDeadlockRetry)
            {
                var repairNoteList = RepairNoteList.GetPendingRepairNoteList(pendingRepairID);
                var newRepairNoteList = RepairNoteList.NewRepairNoteList();
                foreach (var repairNote in repairNoteList)
                {
                    var newRepairNote = RepairNote.NewChildRepairNote();
                    newRepairNote.RepairID = repairID;
                    newRepairNote.IsPending = false;
                    newRepairNote.RepairNoteSubject = repairNote.RepairNoteSubject;
                    newRepairNote.RepairNoteText = repairNote.RepairNoteText;
                    newRepairNote.EnableDeadlockRetry = enableDeadlockRetry;
                    newRepairNoteList.Add(newRepairNote);
                }

                newRepairNoteList.Save();
            }

            /// <summary>
            /// Null group, component or action columns are passed as 0 to the unique labor standard
            /// lookup, which sets isLaborStandardFound through the ref parameter.
            /// </summary>
            private int? GetLaborStandard(NullableDataReader dr, ref bool isLaborStandardFound)
            {
                var repairGroupID = 0;
                var repairComponentID = 0;
                var repairActionID = 0;

                if (!dr.IsDBNull("RepairGroupID"))
                {
                    repairGroupID = dr.GetInt32("RepairGroupID");
                }
                if (!dr.IsDBNull("RepairComponentID"))
                {
                    repairComponentID = dr.GetInt32("RepairComponentID");
                }
                if (!dr.IsDBNull("RepairActionID"))
                {
                    repairActionID = dr.GetInt32("RepairActionID");
                }

                return BusinessHelper.GetUniqueLaborStandard(_assetID, repairGroupID, repairComponentID, repairActionID, ref isLaborStandardFound);
            }

            /// <summary>
            /// The conversion of every pending repair of the asset runs in one transaction scope.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT)]
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                        using (NullableDataReader repairAssetdr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            // Only rows with a null RepairID are converted; rows already linked to
                            // a repair are skipped.
                            while (repairAssetdr.Read())
                            {
                                var repaidID = repairAssetdr.GetNullableInt32("RepairID");
                                if (repaidID == null)
                                {
                                    _pendingRepairID = repairAssetdr.GetInt32("PendingRepairID");
                                    // The pending repair is read again for this asset, and only
                                    // its first row becomes a repair.
                                    using (CommandWrapper cmdGet = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                                    {
                                        cmdGet.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", _pendingRepairID));
                                        cmdGet.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                                        using (var dr = new NullableDataReader(cmdGet.ExecuteReader()))
                                        {
                                            if (dr.Read())
                                            {
                                                RepairInsert(dr);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        #endregion //Static Methods

        #region Methods
        /// <summary>
        /// Runs only for a repair with an asset whose reason changed since load or last save. If
        /// either the old or the new reason is in the accident, maintenance, capitalization or
        /// warranty history lookups, each labor, sublet and parts issue cost of this repair has its
        /// history row deleted and recreated under the new reason.
        /// </summary>
        private void HandleAssetHistory()
        {
            if (this.AssetID.HasValue)
            {
                var originalIssueReasonId = this.ReadProperty(OriginalRepairReasonIDProperty);
                var currentIssueReasonId = this.ReadProperty(RepairReasonIDProperty);
                var currentRepairId = this.ReadProperty(RepairIDProperty);
                var currentDocumentId = this.ReadProperty(DocumentIDProperty);
                if (!originalIssueReasonId.Equals(currentIssueReasonId))//Reason changed
                {
                    // Each lookup list is reduced to its RepairReasonID values, and the four are
                    // merged into one list. Duplicates do no harm, since the list is only searched
                    // with Contains.
                    var accidentReasonIdList = TLAccidentHistoryInfoList.GetInfoList().Select(accidentHistoryInfo => accidentHistoryInfo.RepairReasonID).ToList();
                    var maintenanceReasonIdList = TLMaintenanceHistoryInfoList.GetInfoList().Select(maintenanceHistoryInfo => maintenanceHistoryInfo.RepairReasonID).ToList();
                    var capitalizationReasonIdList = TLCapitalizationHistoryInfoList.GetInfoList().Select(capitalizationHistoryInfo => capitalizationHistoryInfo.RepairReasonID).ToList();
                    var warrantyReasonIdList = TLWarrantyHistoryInfoList.GetInfoList().Select(warrantyHistoryInfo => warrantyHistoryInfo.RepairReasonID).ToList();
                    var assetHistoryReasonId = new List<int>();
                    assetHistoryReasonId.AddRange(accidentReasonIdList);
                    assetHistoryReasonId.AddRange(maintenanceReasonIdList);
                    assetHistoryReasonId.AddRange(capitalizationReasonIdList);
                    assetHistoryReasonId.AddRange(warrantyReasonIdList);

                    // Either reason qualifies, so moving from a reason in the lookups to one
                    // outside them still rewrites the rows.
                    if (assetHistoryReasonId.Contains(originalIssueReasonId) || assetHistoryReasonId.Contains(currentIssueReasonId))//Reason is any of the asset reason
                    {
                        //get issue
                        var laborList = LaborInfoList.GetInfoList(currentDocumentId, currentRepairId);
                        // Labor, parts issues and sublets are each fetched by document and repair.
                        var partIssueList = PartsIssueInfoList.GetInfoList(currentDocumentId, currentRepairId);
                        var sbuletList = SubletInfoList.GetInfoList(currentDocumentId, currentRepairId);

                        //export Labor
                        foreach (LaborInfo laborInfo in laborList)//delete record from History table
                        {
                            // Labor cost is recalculated from the labor ID and recorded with zero
                            // markup.
                            AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Labor, laborInfo.LaborID, this.EnableDeadlockRetry);
                            AssetHistory.CreateWorkOrderHistory(this.AssetID.Value, laborInfo.TransactionDate, currentIssueReasonId,
                                BussinessInfoHelper.CalculateLaborCost(laborInfo.LaborID), AssetHistoryCostType.Labor,
                                laborInfo.LaborID, false, Decimal.Zero, this.EnableDeadlockRetry);
                        }

                        //export Sublet
                        foreach (SubletInfo subletInfo in sbuletList)//delete record from History table
                        {
                            AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Sublet, subletInfo.SubletID, this.EnableDeadlockRetry);
                            // Sublet cost is subtotal plus tax, so 100 plus 8 gives 108, recorded
                            // with the sublet's markup.
                            AssetHistory.CreateWorkOrderHistory(this.AssetID.Value, subletInfo.DeliveredDate, currentIssueReasonId,
                                subletInfo.SubTotalCost + subletInfo.TaxCost, AssetHistoryCostType.Sublet,
                                subletInfo.SubletID, false, subletInfo.Markup, this.EnableDeadlockRetry);
                        }
                        //export part issue
                        foreach (PartsIssueInfo partIssueInfo in partIssueList)//delete record from History table
                        {
                            // A parts issue is rewritten only if some quantity is still out. With
                            // Qty 5, 2 returned to inventory and 1 to vendor, 5 > 3, so it is
                            // rewritten; with all 5 returned, its history row is left as it is.
                            if (partIssueInfo.Qty > partIssueInfo.ReturnToInventoryQty + partIssueInfo.ReturnToVendorQty)
                            {
                                AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Parts, partIssueInfo.PartsIssueID, this.EnableDeadlockRetry);
                                AssetHistory.CreateWorkOrderHistory(this.AssetID.Value, partIssueInfo.TransactionDate, currentIssueReasonId,
                                    BussinessInfoHelper.CalculatePartIssueCost(partIssueInfo.PartsIssueID), AssetHistoryCostType.Parts,
                                    partIssueInfo.PartsIssueID, false, partIssueInfo.Markup, this.EnableDeadlockRetry);
                            }
                        }

                    }
                }
            }
        }

        #endregion

        #region Child Factory Methods
        /// <summary>
        /// update the result for the repair task.
        /// </summary>
        /// <param name="repairID"></param>
        /// <param name="repairTaskID"></param>
        /// <param name="resultID"></param>
        public void UpdateRepairTaskResult(int repairID, int repairTaskID, int resultID)
        {
            // Works on the task list already loaded on this object, so the repair must be fetched
            // or created first.
            this.ReadProperty(RepairTaskListProperty).Update(repairID, repairTaskID, resultID);
        }

        #endregion

        #region PendingRepair Convert to WorkOrder

        /// <summary>
        /// Load PendingRepair when work order is closed
        /// </summary>
        /// <param name="assetID"></param>
        /// <param name="documentID"></param>
        /// <param name="enableDeadlockRetry"></param>
        public static void LoadPendingRepair(int assetID, int documentID, bool enableDeadlockRetry = true)
        {
            // Runs the conversion command through the data portal; deadlock retry is on unless the
            // caller passes false.
            var pendingRepairCommand = new LoadPendingRepairCommand(assetID, documentID, enableDeadlockRetry);
            DataPortal.Execute(pendingRepairCommand);
        }

        /// <summary>
        /// when pendingrepair delete or completeflag is completed we need to change peendingrepairassetstatus is true.
        /// </summary>
        /// <param name="pendingRepairID"></param>
        /// <param name="repairID"></param>
        /// <param name="assetID"></param>
        /// <param name="isCompleted"></param>
        /// <param name="enableDeadlockRetry"></param>
        private static void UpdatePendingRepairAsset(int? pendingRepairID, int repairID, int assetID, bool isCompleted, bool enableDeadlockRetry)
        {
            // With no pendingRepairID, the link is found by repair and asset, as on a repair
            // update. With one, it is found by pending ID and asset and given the new repair ID,
            // as on conversion. IsCompleted and the retry setting are then set and the link is
            // saved.
            PendingRepairAsset pendingRepairAsset = null;

            if (object.Equals(pendingRepairID, null))
                pendingRepairAsset = PendingRepairAsset.Get(null, repairID, assetID);
            else
            {
                pendingRepairAsset = PendingRepairAsset.Get(pendingRepairID, null, assetID);
                pendingRepairAsset.RepairID = repairID;
            }
            pendingRepairAsset.IsCompleted = isCompleted;
            pendingRepairAsset.EnableDeadlockRetry = enableDeadlockRetry;
            pendingRepairAsset.Save();
        }

        #endregion

        #region WorkOrder Delete - Handling PendingRepairAsset Entry

        /// <summary>
        /// Returns at once for a repair without an asset. Otherwise, only a link that came from a
        /// pending repair is deleted: Delete marks it and Save writes the deletion.
        /// </summary>
        private void DeletePendingRepairAsset()
        {
            if (this.ReadProperty(AssetIDProperty) == null)
                return;
            var pendingRepairasset = PendingRepairAsset.Get(null, this.ReadProperty(RepairIDProperty), this.ReadProperty(AssetIDProperty).Value);
            if (pendingRepairasset != null)
            {
                if (pendingRepairasset.PendingRepairID > 0) // entry created from a pending repair can be deleted
                {
                    // The deletion carries this repair's deadlock-retry setting.
                    pendingRepairasset.EnableDeadlockRetry = this.EnableDeadlockRetry;
                    pendingRepairasset.Delete();
                    pendingRepairasset.Save();
                }
            }
        }


        #endregion


    }
}
