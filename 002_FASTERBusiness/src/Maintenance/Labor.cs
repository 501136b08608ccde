/*
 * Business object for a single labor entry recorded against a repair. It is built on a CSLA
 * editable base class with deadlock retry, and all database work goes through Maint stored
 * procedures on a multi-tenant connection. Factory methods and Save send the object through the
 * data portal to Create, Fetch, Insert, Update and DeleteSelf. Before each write, it compares a
 * checksum taken at load time with a fresh read, rejects duplicate or overlapping entries, and
 * recomputes shift fields, hours, rates and flat-rate terms from repair, shift, asset bill and
 * rate lookups. After each write, it refreshes its Original* snapshot and checksum, then updates
 * asset work-order history, capitalized cost and work-order other cost.
 */
namespace FASTER.Business.Maintenance {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Linq.Expressions;
    using Csla;
    using Csla.Rules;
    using CommonRules = Csla.Rules.CommonRules;

    using FASTER.Application.Common;
    using FASTER.Application.Security;
    using FASTER.Application.TableLookup;
    using FASTER.Application.FieldConfiguration;

    using BusinessInfo;
    using BusinessInfo.Asset;
    using BusinessInfo.Helper;
    using BusinessInfo.Maintenance;
    using Helper;
    using Asset;

    /// <summary>
    /// Editable root for one labor row. Every time-valued property keeps UTC in its field and
    /// converts to local time in its getter. The Original* properties and Crc32 form the baseline
    /// that the next update or delete is checked against.
    /// </summary>
    [Serializable]
    public class Labor : DeadlockRetryBusinessBase<Labor> {

        private static int _forceInit = 0;

        private static readonly PropertyInfo<int> LaborIDProperty =
            RegisterProperty<int>(c => c.LaborID);

        public int LaborID {
            get { return GetProperty(LaborIDProperty); }
        }

        /// <summary>
        /// Parent repair. The MinValue rule requires at least 1, so the default 0 leaves a new
        /// object invalid until it is set. During save, it drives the repair, rate, flat-rate,
        /// history and cost lookups.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty =
            RegisterProperty<int>(c => c.RepairID);

        public int RepairID {
            get { return GetProperty(RepairIDProperty); }
            set {
                SetProperty(RepairIDProperty, value);
            }
        }

        /// <summary>
        /// Start of the labor period. The setter stores UTC through ToUtc and the getter converts
        /// back with ToLocalTime. ReadProperty, used for stored procedure parameters, therefore
        /// yields the UTC value, while the public getter yields local time.
        /// </summary>
        private static readonly PropertyInfo<DateTime> TransactionDateProperty =
            RegisterProperty<DateTime>(c => c.TransactionDate);

        public DateTime TransactionDate {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set {
                SetProperty(TransactionDateProperty, value.ToUtc());
            }
        }

        /// <summary>
        /// Technician on the entry; a rule requires at least 1. Together with RepairID and
        /// TransactionDate, it is the key that CheckUpdate watches to decide whether the duplicate
        /// check must run again.
        /// </summary>
        private static readonly PropertyInfo<int> TechnicianIDProperty =
            RegisterProperty<int>(c => c.TechnicianID);

        public int TechnicianID {
            get { return GetProperty(TechnicianIDProperty); }
            set {
                SetProperty(TechnicianIDProperty, value);
            }
        }
        
        /// <summary>
        /// Shift used by SetLaborValues. The shift lookup by this ID supplies the shift start, end
        /// and bit mask, and decides whether overtime is split by shift. A rule requires at least
        /// 1.
        /// </summary>
        private static readonly PropertyInfo<int> LaborShiftIDProperty =
            RegisterProperty<int>(c => c.LaborShiftID);

        public int LaborShiftID {
            get { return GetProperty(LaborShiftIDProperty); }
            set {
                SetProperty(LaborShiftIDProperty, value);
            }
        }
        
        /// <summary>
        /// Stored in UTC like TransactionDate. SetLaborValues overwrites it from the shift lookup
        /// on every insert and update, so a value set directly by a caller is replaced before it
        /// reaches the database.
        /// </summary>
        private static readonly PropertyInfo<DateTime> LaborShiftStartTimeProperty =
            RegisterProperty<DateTime>(c => c.LaborShiftStartTime);

        public DateTime LaborShiftStartTime {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
            set {
                SetProperty(LaborShiftStartTimeProperty, value.ToUtc());
            }
        }
        
        /// <summary>
        /// Shift end, stored in UTC. Like the start time, SetLaborValues reloads it from the shift
        /// record on each save.
        /// </summary>
        private static readonly PropertyInfo<DateTime> LaborShiftEndTimeProperty =
            RegisterProperty<DateTime>(c => c.LaborShiftEndTime);

        public DateTime LaborShiftEndTime {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
            set {
                SetProperty(LaborShiftEndTimeProperty, value.ToUtc());
            }
        }
        
        /// <summary>
        /// Derived value: SetLaborValues replaces it on each save with the result of
        /// CalculateLaborShiftBitMask for the current shift.
        /// </summary>
        private static readonly PropertyInfo<int> LaborShiftBitMaskProperty =
            RegisterProperty<int>(c => c.LaborShiftBitMask);

        public int LaborShiftBitMask {
            get { return GetProperty(LaborShiftBitMaskProperty); }
            set {
                SetProperty(LaborShiftBitMaskProperty, value);
            }
        }

        /// <summary>
        /// Shop on the entry. A rule requires at least 1, and the value is passed straight through
        /// to insert and update.
        /// </summary>
        private static readonly PropertyInfo<int> MaintShopIDProperty =
            RegisterProperty<int>(c => c.MaintShopID);

        public int MaintShopID {
            get { return GetProperty(MaintShopIDProperty); }
            set {
                SetProperty(MaintShopIDProperty, value);
            }
        }

        /// <summary>
        /// Regular hours, kept by rules between 0 and 9999999.9999. Unless IsExternalHours is true,
        /// SetLaborValues recomputes it on save from TransactionDate and LaborEndDateTime according
        /// to ChargeOvertime.
        /// </summary>
        private static readonly PropertyInfo<decimal> HoursProperty =
            RegisterProperty<decimal>(c => c.Hours);

        public decimal Hours {
            get { return GetProperty(HoursProperty); }
            set {
                SetProperty(HoursProperty, value);
            }
        }

        /// <summary>
        /// Overtime hours, computed together with Hours in SetLaborValues. No range rule applies to
        /// it.
        /// </summary>
        private static readonly PropertyInfo<decimal> OvertimeHoursProperty =
            RegisterProperty<decimal>(c => c.OvertimeHours);

        public decimal OvertimeHours {
            get { return GetProperty(OvertimeHoursProperty); }
            set {
                SetProperty(OvertimeHoursProperty, value);
            }
        }

        /// <summary>
        /// Rate type written to the database. On save, SetLaborValues sets it to the Standard Rate
        /// or Override Labor Rate type. It is then forced to the flat-rate type when a flat rate
        /// applies on insert, or when the entry was already flat rate on update.
        /// </summary>
        private static readonly PropertyInfo<int> RateTypeIDProperty =
            RegisterProperty<int>(c => c.RateTypeID);

        public int RateTypeID {
            get { return GetProperty(RateTypeIDProperty); }
            set {
                SetProperty(RateTypeIDProperty, value);
            }
        }

        /// <summary>
        /// Read-only copy of RateTypeID, taken at fetch and after each insert or update.
        /// DataPortal_Update uses it to keep an entry on the flat-rate type after SetLaborValues
        /// has changed RateTypeID.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalRateTypeIDProperty =
            RegisterProperty<int>(c => c.OriginalRateTypeID);

        public int OriginalRateTypeID {
            get { return GetProperty(OriginalRateTypeIDProperty); }
        }
        
        /// <summary>
        /// Filled by SetLaborValues from either the labor rate or the asset's rate override. It
        /// takes the indirect rate when the repair's reason matches the configured indirect-labor
        /// reason, and the standard rate otherwise.
        /// </summary>
        private static readonly PropertyInfo<decimal> HourlyRateProperty =
            RegisterProperty<decimal>(c => c.HourlyRate);

        public decimal HourlyRate {
            get { return GetProperty(HourlyRateProperty); }
            set {
                SetProperty(HourlyRateProperty, value);
            }
        }

        /// <summary>
        /// Overtime multiplier copied from the same labor rate or rate override record that
        /// supplies HourlyRate.
        /// </summary>
        private static readonly PropertyInfo<decimal> OvertimeMultiplierProperty =
            RegisterProperty<decimal>(c => c.OvertimeMultiplier);

        public decimal OvertimeMultiplier {
            get { return GetProperty(OvertimeMultiplierProperty); }
            set {
                SetProperty(OvertimeMultiplierProperty, value);
            }
        }

        /// <summary>
        /// Holds a ChargeOvertimeOptions value as an int. SetLaborValues compares it with
        /// BasedOnShift, AllHoursAsOvertime and NoHoursAsOvertime. Any other value leaves Hours and
        /// OvertimeHours as they were.
        /// </summary>
        private static readonly PropertyInfo<int> ChargeOvertimeProperty =
            RegisterProperty<int>(c => c.ChargeOvertime);

        public int ChargeOvertime {
            get { return GetProperty(ChargeOvertimeProperty); }
            set {
                SetProperty(ChargeOvertimeProperty, value);
            }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);

        public DateTime CreatedDate {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        
        /// <summary>
        /// Set from the current identity's UserId in DataPortal_Create and passed only to the
        /// insert procedure.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(c => c.CreatedUserID);

        public int CreatedUserID {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        
        /// <summary>
        /// Reloaded from the current identity by SetParameters just before every insert or update,
        /// so it always names the user performing the latest save.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(c => c.ModifiedUserID);

        public int ModifiedUserID {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// With OriginalTechnicianID and OriginalTransactionDate, this is a snapshot of the
        /// duplicate-check key. It is copied at fetch and after each save. CheckUpdate compares the
        /// current values against it to decide whether a changed entry needs the duplicate check.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalRepairIDProperty =
            RegisterProperty<int>(c => c.OriginalRepairID);

        public int OriginalRepairID {
            get { return GetProperty(OriginalRepairIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> OriginalTransactionDateProperty =
            RegisterProperty<DateTime>(c => c.OriginalTransactionDate);

        public DateTime OriginalTransactionDate {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(OriginalTransactionDateProperty)); }
        }
        
        private static readonly PropertyInfo<int> OriginalTechnicianIDProperty =
            RegisterProperty<int>(c => c.OriginalTechnicianID);

        public int OriginalTechnicianID {
            get { return GetProperty(OriginalTechnicianIDProperty); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(c => c.IsObsolete);

        public bool IsObsolete {
            get { return GetProperty(IsObsoleteProperty); }
            set {
                SetProperty(IsObsoleteProperty, value);
            }
        }

        /// <summary>
        /// End of the labor period, stored in UTC. It is passed to the duplicate and overlap checks
        /// and used to compute hours. Fetch does not load it from the reader, so a fetched object
        /// holds the default value until it is set.
        /// </summary>
        private static readonly PropertyInfo<DateTime> LaborEndDateTimeProperty =
            RegisterProperty<DateTime>(c => c.LaborEndDateTime);

        public DateTime LaborEndDateTime {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborEndDateTimeProperty)); }
            set {
                SetProperty(LaborEndDateTimeProperty, value.ToUtc());
            }
        }

        /// <summary>
        /// ID of the labor rate record that SetLaborValues reads. When it is 0 or less, the
        /// standard-rate path sets only RateTypeID and leaves HourlyRate, OvertimeMultiplier and
        /// LaborRateID unchanged. Fetch does not load it.
        /// </summary>
        private static readonly PropertyInfo<int> LaborRateTypeProperty =
            RegisterProperty<int>(c => c.LaborRateType);

        public int LaborRateType {
            get { return GetProperty(LaborRateTypeProperty); }
            set {
                SetProperty(LaborRateTypeProperty, value);
            }
        }

        /// <summary>
        /// Asset whose bill SetLaborValues reads to find a rate override. Fetch does not load it,
        /// so it must be set before saving for the override lookup to see the right asset.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(c => c.AssetID);

        public int AssetID {
            get { return GetProperty(AssetIDProperty); }
            set {
                SetProperty(AssetIDProperty, value);
            }
        }

        /// <summary>
        /// When true, SetLaborValues keeps the Hours and OvertimeHours supplied by the caller
        /// instead of recomputing them from the time span.
        /// </summary>
        private static readonly PropertyInfo<bool> IsExternalHoursProperty =
            RegisterProperty<bool>(c => c.IsExternalHours);

        public bool IsExternalHours {
            get { return GetProperty(IsExternalHoursProperty); }
            set { SetProperty(IsExternalHoursProperty, value); }
        }

        /// <summary>
        /// When true, SetLaborValues skips the rate lookup and keeps the RateTypeID, HourlyRate,
        /// OvertimeMultiplier and LaborRateID already on the object. The flat-rate override in
        /// insert and update still applies afterwards.
        /// </summary>
        private static readonly PropertyInfo<bool> IsExternalValuesProperty =
            RegisterProperty<bool>(c => c.IsExternalValues);

        public bool IsExternalValues {
            get { return GetProperty(IsExternalValuesProperty); }
            set { SetProperty(IsExternalValuesProperty, value); }
        }
        
        private static readonly PropertyInfo<LaborFlatRate> LaborFlatRateProperty =
            RegisterProperty<LaborFlatRate>(c => c.LaborFlatRate, RelationshipTypes.Child);

        /// <summary>
        /// Child object loaded lazily. The first read after a fetch loads it by LaborID, because
        /// Fetch does not load it. New objects get an empty child from DataPortal_Create, so the
        /// lazy load is skipped for them. The flat-rate methods fill this child in place.
        /// </summary>
        public LaborFlatRate LaborFlatRate {
            get {
                Logger.Comment("Child Object LaborFlatRate Called");
                if(!FieldManager.FieldExists(LaborFlatRateProperty)) {
                    Logger.Info("LaborFlatRate Child Loaded");
                    LoadProperty(LaborFlatRateProperty, LaborFlatRate.GetLaborFlatRate(ReadProperty(LaborIDProperty)));
                }
                return GetProperty(LaborFlatRateProperty);
            }
        }

        /// <summary>
        /// Checksum of the field manager, taken at the end of Fetch and again after each insert or
        /// update. CheckConcurrency compares it with the checksum of a freshly read row, so it
        /// reflects the state last read or written, not unsaved edits.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(c => c.Crc32);

        public uint Crc32 {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// When true at delete time, DataPortal_Delete loads the parent repair and sets its status
        /// back to Requested.
        /// </summary>
        private static readonly PropertyInfo<bool> RevertPmProperty =
            RegisterProperty<bool>(c => c.RevertPm);

        public bool RevertPm {
            get { return GetProperty(RevertPmProperty); }
            set { SetProperty(RevertPmProperty, value); }
        }

        /// <summary>
        /// When true, insert and update call CheckAnyTechnicianRecordExist. That call throws if the
        /// technician already has an indirect labor record overlapping this period.
        /// </summary>
        public static readonly PropertyInfo<bool> CheckWarningProperty =
            RegisterProperty<bool>(c => c.CheckWarning);

        public bool CheckWarning {
            get { return GetProperty(CheckWarningProperty); }
            set { SetProperty(CheckWarningProperty, value); }
        }

        /// <summary>
        /// Nullable ID of the labor rate or rate override chosen by SetLaborValues. Fetch loads it
        /// as null when the column is null. Every write to it goes through the public setter inside
        /// BypassPropertyChecks.
        /// </summary>
        public static readonly PropertyInfo<int?> LaborRateIDProperty =
                RegisterProperty<int?>(c => c.LaborRateID);

        public int? LaborRateID {
            get { return GetProperty(LaborRateIDProperty); }
            set { SetProperty(LaborRateIDProperty, value); }
        }

        /// <summary>
        /// Rules: each of the four IDs must be at least 1, and Hours must lie between 0 and
        /// 9999999.9999. For example, a new entry with RepairID 0 is invalid, Hours of 0 is valid,
        /// and Hours of -0.5 is not.
        /// </summary>
        protected override void AddBusinessRules() {
            base.AddBusinessRules();
            BusinessRules.AddRule(new CommonRules.MinValue<int>(RepairIDProperty, 1));
            BusinessRules.AddRule(new CommonRules.MinValue<int>(TechnicianIDProperty, 1));
            BusinessRules.AddRule(new CommonRules.MinValue<int>(MaintShopIDProperty, 1));
            BusinessRules.AddRule(new CommonRules.MinValue<int>(LaborShiftIDProperty, 1));
            BusinessRules.AddRule(new CommonRules.MinValue<decimal>(HoursProperty, 0.00M));
            BusinessRules.AddRule(new CommonRules.MaxValue<decimal>(HoursProperty, 9999999.9999M));
        }

        /// <summary>
        /// Runs after the object is rebuilt from serialized data. It resets the static field in the
        /// same way as the private constructor.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context) {
            _forceInit = 0;
        }

        /// <summary>
        /// Private, so instances come only from the data portal through the factory methods or from
        /// the reader-based constructor.
        /// </summary>
        private Labor() {
            _forceInit = 0;            
        }

        /// <summary>
        /// Builds an existing object from a reader already positioned on a row. MarkOld flags it as
        /// saved, not new, and Fetch loads the fields and computes its checksum. CheckConcurrency
        /// uses this constructor to get a checksum of the stored row.
        /// </summary>
        internal Labor(NullableDataReader rdr){
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Determines whether the current user can create a new Labor object.
        /// </summary>
        /// <returns>True if the user can add; otherwise, false.</returns>
        public static bool CanAddObject() {
            // Like the other three Can* methods, this returns true for every caller. As a result,
            // the SecurityException checks in the factories and in Save do not throw.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested Labor object.
        /// </summary>
        /// <returns>True if the user can get; otherwise, false.</returns>
        public static bool CanGetObject() {
            return true;
        }

        /// <summary>
        /// Determine whether the current user can delete the requested Labor object.
        /// </summary>
        /// <returns>True if the user can delete; otherwise, false.</returns>
        public static bool CanDeleteObject() {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the requested Labor object.
        /// </summary>
        /// <returns>True if the user can edit; otherwise, false.</returns>
        public static bool CanEditObject() {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new Labor object.
        /// </summary>
        /// <returns>A reference to the created Labor object.</returns>
        /// The object's data portal Create method is called as part of this method call.See the Create methods of the object, its base classes, and the data access object.
        public static Labor NewLabor() {
            // The data portal runs DataPortal_Create, which is marked RunLocal, so the new object
            // is built in the calling process.
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Labor"));
            return DataPortal.Create<Labor>();
        }

        /// <summary>
        /// Factory method. Fetches a single Labor object.
        /// </summary>
        /// <param name="laborID"></param>
        /// <returns>A reference to the requested Labor object.</returns>
        /// The data portal Fetch method of the object, its base classes, and the data access object is called as part of this method call.
        public static Labor GetLabor(int laborID) {
            if (!CanGetObject()) {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Labor"));
            }

            // The int criterion routes to DataPortal_Fetch(int). If the procedure returns no row,
            // that method throws a DataPortalException.
            return DataPortal.Fetch<Labor>(laborID);
        }

        /// <summary>
        /// Factory method. Deletes the specified Labor.
        /// </summary>
        /// <param name="laborID">The delete criteria.</param>
        /// The data portal Delete methods of the object, its base classes, and the data access object are called as part of this method call.
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteLabor(int laborID) {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Labor"));
            // The Obsolete attribute with error set to true turns any call to this method into a
            // compile error. Deletion goes through marking the object deleted and calling Save,
            // which reaches DataPortal_DeleteSelf.
            DataPortal.Delete<Labor>(new SingleCriteria<Labor, int>(laborID));
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>A refreshed Labor object, containing the new Type ID.</returns>
        public new Labor Save() {
            // The checks form an else-if chain. A deleted object must pass CanDeleteObject, a new
            // one must pass CanAddObject, and then every object that has not already thrown must
            // also pass CanEditObject.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Labor"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Labor"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Labor"));
            
            // The data portal returns the saved object, which callers should use in place of this
            // instance.
            return base.Save();
        }

        #region Data Access

        /// <summary>
        /// Initializes a new Labor object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create() {
            // Records the creator by casting the current principal's identity to the application
            // identity type. The cast throws InvalidCastException if the identity is of any other
            // type.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Gives a new entry an empty flat-rate child. The flat-rate methods can then fill it
            // without a database load, since there is no LaborID yet to load by.
            LoadProperty(LaborFlatRateProperty, LaborFlatRate.NewLaborFlatRate());
            // Runs the rules at once, so a freshly created object with zero IDs already reports
            // itself as invalid.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a Labor object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Labor ID.</param>
        private void DataPortal_Fetch(int criteria) {
            // Reads one row through Maint.LaborGet. When no row comes back, it throws the LaborGet
            // exception message rather than returning an empty object.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGet")) {                    
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader())) {
                        if (rdr.Read()) {
                            Fetch(rdr);
                        } else {
                            throw new DataPortalException(ExceptionResources.LaborGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads a Labor object from the database.
        /// </summary>
        /// <param name="rdr">The data reader to load from.</param>
        private void Fetch(NullableDataReader rdr) {
            // Loads every stored column into its field without triggering rules. It is shared by
            // DataPortal_Fetch and the reader-based constructor, so both produce the same fields
            // and checksum for the same row.
            LoadProperty(LaborIDProperty, rdr.GetInt32("LaborID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(HoursProperty, rdr.GetDecimal("Hours"));
            LoadProperty(OvertimeHoursProperty, rdr.GetDecimal("OvertimeHours"));
            LoadProperty(RateTypeIDProperty, rdr.GetInt32("RateTypeID"));
            // Takes the rate-type snapshot right after RateTypeID is loaded, so the two start out
            // equal.
            LoadProperty(OriginalRateTypeIDProperty, ReadProperty(RateTypeIDProperty));
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            LoadProperty(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
            LoadProperty(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
            LoadProperty(LaborShiftBitMaskProperty, rdr.GetInt32("LaborShiftBitMask"));
            LoadProperty(HourlyRateProperty, rdr.GetDecimal("HourlyRate"));
            LoadProperty(OvertimeMultiplierProperty, rdr.GetDecimal("OvertimeMultiplier"));
            LoadProperty(ChargeOvertimeProperty, rdr.GetInt32("ChargeOvertime"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Copies the duplicate-check key into the Original* snapshot, which CheckUpdate
            // compares against on the next save.
            LoadProperty(OriginalRepairIDProperty, ReadProperty(RepairIDProperty));
            LoadProperty(OriginalTransactionDateProperty, ReadProperty(TransactionDateProperty));
            LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));
            // LaborRateID is nullable, so it is read with GetNullableInt32 and assigned through
            // its public setter. Property checks are bypassed during the assignment.
            using (BypassPropertyChecks) {
                LaborRateID = rdr.GetNullableInt32("LaborRateID");
            }

            #region Fetch Children
            // Only writes a log line. The flat-rate child is loaded later, on first access through
            // the LaborFlatRate getter.
            Logger.Comment("#17195  Loading Commented: LaborFlatRateProperty ");
            #endregion
            // Computed after all the fields above are loaded, so the checksum covers them. Insert,
            // update and delete rely on this value to detect changes made by others.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #region Insert, Update & Delete
        /// <summary>
        /// Inserts a new Labor object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert() {
            // Runs as one TransactionScope, so a throw at any step rolls back the whole insert.
            // Order: duplicate check, optional overlap check, recompute hours and rates, flat-rate
            // override, insert, child save, snapshot refresh, then history and cost updates.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                // Passes the stored UTC values. Any existing row that the Maint.LaborCheck
                // procedure reports for this repair, technician and period stops the insert with
                // EntityExist.
                CheckInsert(ReadProperty(RepairIDProperty), ReadProperty(TechnicianIDProperty), ReadProperty(TransactionDateProperty), ReadProperty(LaborEndDateTimeProperty));

                if (CheckWarning) {
                    CheckAnyTechnicianRecordExist();
                }
                // Recomputes shift, hours and rates before the flat-rate decision. The flat-rate
                // type set just below therefore overwrites the RateTypeID chosen here, not the
                // other way round.
                SetLaborValues();

                // Returns true when an earlier flat rate on the same repair, or a matching
                // flat-rate rule, was copied into the child. In that case, the entry is saved with
                // the flat-rate type.
                if (CheckExistingLaborForRepair()) {
                    LoadProperty(RateTypeIDProperty, (int)RateType.FlatRate);
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborInsert")) {         
                    // The new key and creation date come back as output parameters. SetParameters
                    // adds the @p_ModifiedDate output that is read below.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_LaborID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    SetParameters(ctx, cmd);                    
                    using (BypassPropertyChecks) {
                        // CheckRowsAffected receives the procedure's row count. It is given the
                        // LaborNew message to raise when the insert does not affect rows as
                        // expected.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.LaborNew, this);
                    }
                    // The output values are loaded only after the procedure has run. Anything that
                    // needs LaborID, such as the child save and history, has to come after this
                    // point.
                    LoadProperty(LaborIDProperty, (Int32)cmd.Parameters["@p_LaborID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // update child object(s)
                    if (LaborFlatRate != null && LaborFlatRate.LaborFlatRateTypeID > 0) {
                        // The child is saved only when a flat-rate path gave it a type ID above 0.
                        // The data portal passes this object as the child's parent.
                        UpdateChild();
                    }
                    // Resets the Original* snapshot to the values just written. A later update
                    // then compares against the saved state.
                    LoadProperty(OriginalRateTypeIDProperty, ReadProperty(RateTypeIDProperty));
                    LoadProperty(OriginalRepairIDProperty, ReadProperty(RepairIDProperty));
                    LoadProperty(OriginalTransactionDateProperty, ReadProperty(TransactionDateProperty));
                    LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));
                    // A new checksum taken after the insert, which becomes the baseline for the
                    // next CheckConcurrency.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    // Writes the asset work-order history entry with the new LaborID, then
                    // recalculates capitalized cost and the work order's labor-related other cost
                    // for the returned document ID.
                    int docID = CreateOrEditHistoryTransaction(false);
                    UpdateAssetAcquireCapitalizedCost();
                    BusinessHelper.CalculateAndUpdateOtherCost(docID, OtherCostCategory.Labor);
                }
            }
        }

        /// <summary>
        /// Saves the flat-rate child through the data portal's child update, passing this object as
        /// its parent.
        /// </summary>
        private void UpdateChild() { DataPortal.UpdateChild(LaborFlatRate, this); }
        /// <summary>
        /// Reads the child through the lazy getter, marks it deleted, and saves it so that the
        /// deletion reaches the database. If the child is null, nothing happens.
        /// </summary>
        private void DeleteChild() {
            LaborFlatRate laborFlatRate = LaborFlatRate;
            if (laborFlatRate != null) {
                laborFlatRate.DeleteChild();
                UpdateChild();
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd) {
            // Stamps the current user as modifier before the parameter list is built, so the value
            // sent is the one loaded here.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty(RepairIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", ReadProperty(TechnicianIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Hours", ReadProperty(HoursProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OvertimeHours", ReadProperty(OvertimeHoursProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RateTypeID", ReadProperty(RateTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", ReadProperty(LaborShiftIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftStartTime", ReadProperty(LaborShiftStartTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftEndTime", ReadProperty(LaborShiftEndTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftBitMask", ReadProperty(LaborShiftBitMaskProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_HourlyRate", ReadProperty(HourlyRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OvertimeMultiplier", ReadProperty(OvertimeMultiplierProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeOvertime", ReadProperty(ChargeOvertimeProperty)));            
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // LaborRateID is read through its getter inside BypassPropertyChecks and sent as it
            // is, including when it is null.
            using(BypassPropertyChecks)
                cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", LaborRateID));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            // Passes the current identity's name to the procedure as context information.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// Updates in the database all changes made to the Labor object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update() {
            // Runs as one TransactionScope. It checks the checksum first, then repeats the
            // duplicate and overlap checks and the recompute from insert. Unlike insert, it does
            // not run the flat-rate matching again.
            Logger.Info("Labor DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {                
                // Concurrency is checked before anything is recomputed. If another save has
                // changed the stored row since this object's checksum was taken, the update stops
                // with a ConcurrencyException.
                CheckConcurrency(ReadProperty(LaborIDProperty));
                // The duplicate check is skipped when RepairID, TechnicianID and TransactionDate
                // all match their Original* values.
                CheckUpdate(ReadProperty(RepairIDProperty), ReadProperty(TechnicianIDProperty), ReadProperty(TransactionDateProperty), ReadProperty(LaborEndDateTimeProperty));
                
                if (CheckWarning) {
                    CheckAnyTechnicianRecordExist();
                }
                SetLaborValues();

                // An entry that was already flat rate stays flat rate, even though SetLaborValues
                // has just set a standard or override rate type.
                if (OriginalRateTypeID.Equals((int)RateType.FlatRate)) {
                    LoadProperty(RateTypeIDProperty, (int)RateType.FlatRate);
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborUpdate")) {
                    // Besides the key, update sends IsObsolete, which the insert path never sends.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborID", ReadProperty(LaborIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
                    SetParameters(ctx, cmd);                    
                    using (BypassPropertyChecks) {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.LaborUpdate, this);
                    }
                    // Reads back the server-set modification date, then refreshes the snapshot and
                    // checksum as insert does.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalRateTypeIDProperty, ReadProperty(RateTypeIDProperty));
                    LoadProperty(OriginalRepairIDProperty, ReadProperty(RepairIDProperty));
                    LoadProperty(OriginalTransactionDateProperty, ReadProperty(TransactionDateProperty));
                    LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    // Passes isEdit as true so the existing history entry for this labor is edited
                    // rather than created, then refreshes asset and work-order costs.
                    int docID = CreateOrEditHistoryTransaction(true);
                    UpdateAssetAcquireCapitalizedCost();
                    BusinessHelper.CalculateAndUpdateOtherCost(docID, OtherCostCategory.Labor);
                }
            }
        }

        /// <summary>
        /// Self deletes the Labor object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf() {
            // Called when a deleted object is saved. It delegates with the current LaborID so that
            // both delete paths share one implementation.
            Logger.Info("Labor DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(LaborIDProperty));
        }

        /// <summary>
        /// Deletes the Labor object from database.
        /// </summary>
        /// <param name="criteria">The delete criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria) {
            // Runs as one TransactionScope. Because of this, a failure at the foreign-key check or
            // in the procedure also rolls back the flat-rate child deletion done before it.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {         
                CheckConcurrency(criteria);
                // delete children
                if (LaborFlatRate != null && LaborFlatRate.LaborFlatRateTypeID > 0) {
                    // The child is deleted only when it holds a flat-rate type. Reading
                    // LaborFlatRate may first load it from the database.
                    DeleteChild();
                }

                // Aborts when any other record still refers to this LaborID, before the row itself
                // is removed.
                if (ForeignKeyInfoList.GetForeignKeyCount("LaborID", criteria) > 0) {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborDelete")) {                   
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    using (BypassPropertyChecks) {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.LaborDelete, this);
                    }
                    // When RevertPm is set, the parent repair is set back to Requested status
                    // after the labor row is gone.
                    if (ReadProperty(RevertPmProperty).Equals(true)) {
                        UpdateRepair(ReadProperty(RepairIDProperty));
                    }
                    // Removes this labor's history entry, then recalculates capitalized cost and
                    // other cost for the repair's work order, reading the document ID again from
                    // the repair.
                    DeleteHistoryTransaction();
                    UpdateAssetAcquireCapitalizedCost();
                    BusinessHelper.CalculateAndUpdateOtherCost(RepairInfo.GetInfo(ReadProperty(RepairIDProperty)).DocumentID, OtherCostCategory.Labor);
                }
            }
        }
        #endregion

        /// <summary>
        /// Loads the repair, sets its status to Requested, carries this object's deadlock-retry
        /// setting over, and saves it within the same transaction.
        /// </summary>
        private void UpdateRepair(int repairID) {
            Repair repair = Repair.GetRepair(repairID);
            repair.RepairStatusID = (int)RepairStatus.Requested;
            repair.EnableDeadlockRetry = EnableDeadlockRetry;
            repair.Save();
        }

        /// <summary>
        /// Reloads the stored row through the reader-based constructor, which computes its checksum
        /// the same way Fetch does. A missing row throws EntityNotExist, and a checksum different
        /// from this object's Crc32 throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int laborID) {
            Labor laborInDb = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGet")) {                    
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborID", laborID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader())) {
                        if (rdr.Read()) {
                            laborInDb = new Labor(rdr);
                        }
                    }
                }
            }
            if (object.Equals(laborInDb, null)) {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Labor"), this);
            }
            // Equals(false) here means the two checksums differ.
            if (ReadProperty(Crc32Property).Equals(laborInDb.Crc32).Equals(false)) {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Labor"), this);
            }
        }

        /// <summary>
        /// Asks Maint.LaborCheck whether a labor record already exists for the repair, technician
        /// and time span. Any non-null scalar counts as a clash. For example, a returned ID of 42
        /// throws EntityExist, while no result lets the save continue.
        /// </summary>
        private void CheckInsert(int repairID, int technicianID, DateTime transactionDate, DateTime laborEndDateTime) {
            bool labor = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborCheck")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", repairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", transactionDate));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborEndDateTime", laborEndDateTime));
                    labor = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (labor) {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Passes the current technician, the local-time start and end from the public getters, and
        /// this LaborID to the indirect-labor lookup. Any returned record throws the time-conflict
        /// warning.
        /// </summary>
        private void CheckAnyTechnicianRecordExist() {
            if(IndirectLaborInfo.IndirectLaborIsExists(new List<int>() { TechnicianID }, null, TransactionDate, LaborEndDateTime, LaborID).Count > 0) {
                throw new DataPortalException(StringResources.TransactionTimeConflictsWarning,this);
            }            
        }

        /// <summary>
        /// Runs CheckInsert only when the repair, or the technician or transaction date, differs
        /// from the Original* snapshot. For example, a change to Hours alone skips it, while moving
        /// the entry from technician 5 to 7 triggers it. A change to LaborEndDateTime alone does
        /// not trigger it.
        /// </summary>
        private void CheckUpdate(int repairID, int technicianID, DateTime transactionDate, DateTime laborEndDateTime) {
            ChangeState CS_RewORepairPaired = Function.GetChangeState(ReadProperty(OriginalRepairIDProperty), repairID);
            ChangeState CS_RegTechDate = Function.GetChangeState(ReadProperty(OriginalTechnicianIDProperty), technicianID, ReadProperty(OriginalTransactionDateProperty), transactionDate);
            if (CS_RewORepairPaired.Equals(ChangeState.NoChange) && CS_RegTechDate.Equals(ChangeState.NoChange)) {
                return;
            }
            CheckInsert(repairID, technicianID, transactionDate, laborEndDateTime);
        }
        #endregion

        /// <summary>
        /// Gets the object's last transaction status.
        /// </summary>
        /// <returns></returns>
        public static bool IsLastTransaction(int repairID, int laborID) {
            // Executes a command through the data portal and returns its flag. That flag is true
            // when Maint.LaborSubletIsExists returns no value for the given repair and labor.
            return DataPortal.Execute(new IsLastTransactionCommand(repairID, laborID)).IsLastTransaction;
        }

        /// <summary>
        /// Command object that carries the two IDs to the data portal and brings back the single
        /// boolean result.
        /// </summary>
        [Serializable]
        private class IsLastTransactionCommand : CommandBase<IsLastTransactionCommand> {
            private readonly int _repairID;
            private readonly int _laborID;
            private bool _isLastTransaction;

            public bool IsLastTransaction { get { return _isLastTransaction; } }

            public IsLastTransactionCommand(int repairID, int laborID) {
                _repairID = repairID;
                _laborID = laborID;
            }

            protected override void DataPortal_Execute() {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborSubletIsExists")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_LaborID", _laborID));
                        // A null scalar becomes true. For example, if the procedure yields any row
                        // value, the result is false.
                        _isLastTransaction = object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the object's end date time.
        /// </summary>
        /// <param name="laborID"></param>
        /// <returns></returns>
        public static DateTime GetEndDate(int laborID) {
            // Returns the stored TransactionDate of the given labor in local time. If no row is
            // found, it returns the default set in the command's constructor, passed through the
            // same conversion.
            return DataPortal.Execute(new GetEndDateCommand(laborID)).EndDate;
        }

        /// <summary>
        /// Command that reads one labor row and keeps only its date. Its EndDate getter applies
        /// ToLocalTime to whatever value it holds.
        /// </summary>
        [Serializable]
        private class GetEndDateCommand : CommandBase<GetEndDateCommand> {
            private readonly int _laborID;
            private DateTime _endDate;
            public DateTime EndDate { get { return Function.ToLocalTime(_endDate); } }

            public GetEndDateCommand(int laborID) {
                // Default used when Maint.LaborGet returns no row.
                _endDate = Function.GetCurrentLocalDate();
                _laborID = laborID;
            }

            protected override void DataPortal_Execute() {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGet")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_LaborID", _laborID));
                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader())) {
                            if (rdr.Read()) {
                                // Replaces the default with the row's TransactionDate column, the
                                // same column Fetch loads into TransactionDate.
                                _endDate = rdr.GetDateTime("TransactionDate");
                            }
                        }
                    }
                }
            }
        }

        #region History
        /// <summary>
        /// Computes this labor's cost from the database by LaborID, so it must run after the insert
        /// or update. It then writes a Labor-type work-order history entry for the repair's asset
        /// and reason, and returns the repair's document ID for the other-cost recalculation.
        /// </summary>
        private int CreateOrEditHistoryTransaction(bool isEdit) {
            RepairInfo repairInfo = RepairInfo.GetInfo(ReadProperty(RepairIDProperty));
            decimal laborCost = BussinessInfoHelper.CalculateLaborCost(LaborID);
            AssetHistory.CreateWorkOrderHistory(repairInfo.AssetID, ReadProperty(TransactionDateProperty), repairInfo.RepairReasonID, laborCost, AssetHistoryCostType.Labor, ReadProperty(LaborIDProperty), isEdit, 0.00m, EnableDeadlockRetry);
            return repairInfo.DocumentID;
        }

        /// <summary>
        /// Removes the Labor-type work-order history entry keyed by this LaborID, using the same
        /// deadlock-retry setting.
        /// </summary>
        private void DeleteHistoryTransaction() {
            AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Labor, ReadProperty(LaborIDProperty), EnableDeadlockRetry);
        }
        
        /// <summary>
        /// Asks the asset acquisition logic to update capitalized cost for this repair. It runs
        /// after each insert, update and delete so the cost includes the change.
        /// </summary>
        private void UpdateAssetAcquireCapitalizedCost() {
            using (BypassPropertyChecks) {
                AssetAcquire.AssetAcquireCapitalizedCostUpdate(RepairID, false);
            }
        }
        #endregion

        /// <summary>
        /// Public, and called by insert and update before the write. It refreshes the shift fields
        /// from the shift record and, unless told to keep external values, recomputes hours and
        /// then hourly rate, overtime multiplier, rate type and LaborRateID from the asset bill or
        /// labor rate.
        /// </summary>
        public void SetLaborValues() {            
            
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {

                RepairInfo repairInfo = RepairInfo.GetInfo(ReadProperty(RepairIDProperty));
                ApplicationSettingsInfo appSettingRepairReasonId = ApplicationSettingsInfo.GetInfo(ApplicationSetting.IndirectLaborRepairReasonID);
                TLLaborShiftInfo laborShift = TLLaborShiftInfo.GetInfo(ReadProperty(LaborShiftIDProperty));
                // True when the repair's reason equals the indirect-labor reason ID stored in
                // application settings. Convert.ToInt32 throws if that setting is not numeric. The
                // flag selects indirect rather than standard rates below.
                bool IndirectLaborRateTypeVariable = repairInfo.RepairReasonID == Convert.ToInt32(appSettingRepairReasonId.Value);

                LoadProperty(LaborShiftStartTimeProperty, laborShift.LaborShiftStartTime);
                LoadProperty(LaborShiftEndTimeProperty, laborShift.LaborShiftEndTime);
                LoadProperty(LaborShiftBitMaskProperty, (BussinessInfoHelper.CalculateLaborShiftBitMask(laborShift)));

                // Hours are recomputed only when they were not supplied from outside. The split
                // depends on ChargeOvertime and, for BasedOnShift, on whether the shift charges
                // overtime.
                if (IsExternalHours == false) {
                    if (ChargeOvertime == (Int32)ChargeOvertimeOptions.BasedOnShift) {
                        if (!laborShift.IsLaborShiftChargeOverTime) {                            
                            LoadProperty(HoursProperty, BussinessInfoHelper.CalculateHours(TransactionDate, LaborEndDateTime));
                            LoadProperty(OvertimeHoursProperty, Convert.ToDecimal(0));
                        }
                        else{
                            double standardHours = 0;
                            // Shift-based split. For example, a span of 10 hours in which
                            // CalcLaborHours finds 8 standard hours gives Hours 8 and
                            // OvertimeHours 10 - 8 = 2.
                            standardHours = BussinessInfoHelper.CalcLaborHours(laborShift, TransactionDate, LaborEndDateTime, true);
                            LoadProperty(HoursProperty, Convert.ToDecimal(standardHours));
                            LoadProperty(OvertimeHoursProperty, BussinessInfoHelper.CalculateHours(TransactionDate, LaborEndDateTime) - Convert.ToDecimal(standardHours));
                        }
                    }
                    else if (ChargeOvertime == (Int32)ChargeOvertimeOptions.AllHoursAsOvertime) {
                        // All time counts as overtime. For example, a 6-hour span gives Hours 0
                        // and OvertimeHours 6.
                        LoadProperty(HoursProperty, Convert.ToDecimal(0));
                        LoadProperty(OvertimeHoursProperty, BussinessInfoHelper.CalculateHours(TransactionDate, LaborEndDateTime));
                    }
                    else if (ChargeOvertime == (Int32)ChargeOvertimeOptions.NoHoursAsOvertime) {
                        // All time counts as regular. For example, a 6-hour span gives Hours 6 and
                        // OvertimeHours 0.
                        LoadProperty(HoursProperty, BussinessInfoHelper.CalculateHours(TransactionDate, LaborEndDateTime));
                        LoadProperty(OvertimeHoursProperty, Convert.ToDecimal(0));
                    }
                }
                // Rates are recomputed only when they were not supplied from outside. An asset
                // bill with a rate override takes precedence; otherwise the labor rate named by
                // LaborRateType is used.
                if (IsExternalValues == false) {

                    AssetBill assetBill = null;
                    // The asset bill is read only when the user holds the Sch_Modi asset
                    // permission. Without it, assetBill stays null and the standard-rate path
                    // runs.
                    if (AssetPermission.Check(AssetPerm.Sch_Modi)){
                        try {
                            assetBill = AssetBill.Get(ReadProperty(AssetIDProperty));
                        } catch (DataPortalException ex) {
                            if (ex.Message.Contains(ExceptionResources.AssetBillGet)) {
                                assetBill = null;
                            }
                            else {
                                throw new DataPortalException(ExceptionResources.AssetBillGet, ex, null);
                            }
                        }
                    }
                    if (assetBill != null) {
                        // A bill with no override falls back to the standard rate type and the
                        // labor rate, exactly like the no-bill branch further down.
                        if (assetBill.RepairRateOverride == null) {
                            LoadProperty(RateTypeIDProperty, (IXLATOLaborRateTypeInfo.GetInfo("Standard Rate")).RateTypeID);
                            if (ReadProperty(LaborRateTypeProperty) > 0) {
                                TLLaborRateInfo laborRateInfo = TLLaborRateInfo.GetInfo(ReadProperty(LaborRateTypeProperty));
                                LoadProperty(OvertimeMultiplierProperty, laborRateInfo.OvertimeMultiplier);
                                if (IndirectLaborRateTypeVariable) {
                                    LoadProperty(HourlyRateProperty, laborRateInfo.IndirectRate);
                                }
                                else {
                                    LoadProperty(HourlyRateProperty, laborRateInfo.StandardRate);
                                }
                                using(BypassPropertyChecks) {
                                    LaborRateID = laborRateInfo.LaborRateID;
                                }
                            }
                        }
                        else {
                            // Override path: the rate type, multiplier, indirect or regular rate
                            // and LaborRateID all come from the override record the bill names, so
                            // LaborRateType is ignored here.
                            LoadProperty(RateTypeIDProperty, (IXLATOLaborRateTypeInfo.GetInfo("Override Labor Rate")).RateTypeID);
                            TLRateOverrideInfo rateOverrideInfo = TLRateOverrideInfo.GetInfo(assetBill.RepairRateOverride);
                            LoadProperty(OvertimeMultiplierProperty, Convert.ToDecimal(rateOverrideInfo.OvertimeMultiplier));
                            if (IndirectLaborRateTypeVariable) {
                                LoadProperty(HourlyRateProperty, (rateOverrideInfo.RateOverrideIndirectRate));
                            }
                            else {
                                LoadProperty(HourlyRateProperty, (rateOverrideInfo.RateOverrideRate));
                            }
                            using (BypassPropertyChecks) {
                                LaborRateID = rateOverrideInfo.RateOverrideID;
                            }
                        }
                    }
                    else {
                        // Without a bill, the standard rate type is set. The rate values change
                        // only when LaborRateType is above 0.
                        LoadProperty(RateTypeIDProperty, (IXLATOLaborRateTypeInfo.GetInfo("Standard Rate")).RateTypeID);
                        if (ReadProperty(LaborRateTypeProperty) > 0) {
                            TLLaborRateInfo laborRateInfo = TLLaborRateInfo.GetInfo(ReadProperty(LaborRateTypeProperty));
                            LoadProperty(OvertimeMultiplierProperty, laborRateInfo.OvertimeMultiplier);
                            if (IndirectLaborRateTypeVariable) {
                                LoadProperty(HourlyRateProperty, laborRateInfo.IndirectRate);
                            }
                            else {
                                LoadProperty(HourlyRateProperty, laborRateInfo.StandardRate);
                            }
                            using (BypassPropertyChecks) {
                                LaborRateID = laborRateInfo.LaborRateID;
                            }
                        }
                    }
                    
                }
            }
        }
        /// <summary>
        /// Picks the flat-rate rule for this repair's component action that best fits the asset and
        /// shop, and copies its rate, type and multiple-charge flag into the child. It returns true
        /// when a rule was applied and false when none matched.
        /// </summary>
        private bool VerifyAndApplyIfFlatRateIsApplicable() {

            LaborFlatRate laborFlatRate = LaborFlatRate;
            RepairInfo repairInfo = RepairInfo.GetInfo(ReadProperty(RepairIDProperty), false);
            WorkOrderInfo workOrderInfo = WorkOrderInfo.GetInfo(repairInfo.DocumentID, false);
            AssetInfo assetInfo = AssetInfo.Get(workOrderInfo.AssetID);
            AssetEngineInfoList assetEngine = AssetEngineInfoList.GetInfoList(assetInfo.AssetID);
            // Engine IDs of the asset, used by the engine criterion below.
            IEnumerable<int> assetEngineIDList = assetEngine.Select(assetEngineInfo => assetEngineInfo.EngineID);

            // A rule matches when each of its criteria is blank or null, acting as a wildcard, or
            // equals the asset's value. Asset number is compared ignoring case, and the asset must
            // list the rule's engine exactly once. The query is deferred, so each Count, First or
            // ElementAt below runs it again over the fetched list.
            IEnumerable<TLLaborFlatRateInfo> laborFlatRateList = TLLaborFlatRateInfoList.GetInfoList(repairInfo.RepairGroupComponentActionID, false).Where(laborFlatRateInfo =>
                    (
                    string.Equals(laborFlatRateInfo.AssetNumber, assetInfo.AssetNumber, StringComparison.OrdinalIgnoreCase) ||
                    string.IsNullOrEmpty(laborFlatRateInfo.AssetNumber)
                    )
                    &&
                    (
                        laborFlatRateInfo.Organization == workOrderInfo.AssetOrganization ||
                        string.IsNullOrEmpty(laborFlatRateInfo.Organization)
                    ) &&
                    (
                        laborFlatRateInfo.Class == assetInfo.Class ||
                        string.IsNullOrEmpty(laborFlatRateInfo.Class)
                    ) &&
                    (
                        laborFlatRateInfo.Year == assetInfo.Year ||
                        laborFlatRateInfo.Year == null
                    ) &&
                    (
                        laborFlatRateInfo.MakeID == assetInfo.MakeID ||
                        laborFlatRateInfo.MakeID == null
                    ) &&
                    (
                        laborFlatRateInfo.ModelID == assetInfo.ModelID ||
                        laborFlatRateInfo.ModelID == null
                    ) &&
                    (
                        assetEngineIDList.Where(engineID => engineID == laborFlatRateInfo.EngineID).Count() == 1 ||
                        laborFlatRateInfo.EngineID == null

                    )
                    &&
                    (
                        laborFlatRateInfo.MaintShopID == workOrderInfo.MaintShopID ||
                        laborFlatRateInfo.MaintShopID == null
                    )
            );
            if (laborFlatRateList != null) {
                int count = laborFlatRateList.Count();
                // No match returns false, and exactly one match is applied directly. Two or more
                // go through the narrowing and ranking steps below.
                switch (count) {
                    case 0:
                        return false;
                    case 1: {
                        TLLaborFlatRateInfo laborFlatRateInfo = laborFlatRateList.First();                        
                        laborFlatRate.Rate = laborFlatRateInfo.Rate;
                        laborFlatRate.LaborFlatRateTypeID = laborFlatRateInfo.LaborFlatRateTypeID;
                        laborFlatRate.IsMultipleCharge = laborFlatRateInfo.IsMultipleCharge;
                        LoadProperty(LaborFlatRateProperty, laborFlatRate);
                        return true;
                    }
                    default: 
                        //check with same Asset Number and Organization
                        IEnumerable<TLLaborFlatRateInfo> laborFlatRateListWithSameAssetNumberAndMaintShop = laborFlatRateList.Where(laborFlatRateInfo =>
                            laborFlatRateInfo.AssetNumber == assetInfo.AssetNumber &&
                            laborFlatRateInfo.Organization == workOrderInfo.AssetOrganization                            
                        );
                        // First narrows to rules whose asset number and organization both equal
                        // the asset's, using exact case-sensitive comparison. A single survivor is
                        // applied. If none survive, the code falls through to ranking the full
                        // match list.
                        if (laborFlatRateListWithSameAssetNumberAndMaintShop != null) {
                            count = laborFlatRateListWithSameAssetNumberAndMaintShop.Count();
                            if(count > 0) {
                                if(count == 1) {
                                    TLLaborFlatRateInfo laborFlatRateInfo = laborFlatRateListWithSameAssetNumberAndMaintShop.First();
                                    laborFlatRate.Rate = laborFlatRateInfo.Rate;
                                    laborFlatRate.LaborFlatRateTypeID = laborFlatRateInfo.LaborFlatRateTypeID;
                                    laborFlatRate.IsMultipleCharge = laborFlatRateInfo.IsMultipleCharge;
                                    LoadProperty(LaborFlatRateProperty, laborFlatRate);
                                    return true;
                                }
                                else {
                                    // Ranks the narrowed rules by how many criteria each one
                                    // fills, then by PrecedenceValue, both descending. For
                                    // example, a rule with asset number, organization and make (3)
                                    // ranks above one with asset number and organization only (2).
                                    var _laborFlatRateListWithsameAsserNumberAndMaintShopInfo = laborFlatRateListWithSameAssetNumberAndMaintShop.Select(_laborFlatRate =>
                                        new {
                                            laborFlatRate = _laborFlatRate,
                                            count = 
                                                (string.IsNullOrEmpty(_laborFlatRate.AssetNumber) ? 0 : 1) + 
                                                (string.IsNullOrEmpty(_laborFlatRate.Organization) ? 0 : 1) + 
                                                (string.IsNullOrEmpty(_laborFlatRate.Class) ? 0 : 1) + 
                                                (_laborFlatRate.Year == null ? 0 : 1) + 
                                                (_laborFlatRate.MakeID == null ? 0 : 1) +
                                                (_laborFlatRate.ModelID == null ? 0 : 1) +
                                                (_laborFlatRate.EngineID == null ? 0 : 1) + 
                                                (_laborFlatRate.MaintShopID == null ? 0 : 1)
                                        }
                                    ).OrderByDescending(flatRate => flatRate.count).ThenByDescending(flatRate => flatRate.laborFlatRate.PrecedenceValue);

                                    if (_laborFlatRateListWithsameAsserNumberAndMaintShopInfo != null) {
                                        TLLaborFlatRateInfo laborFlatRateInfo;
                                        // If the top two differ in filled-criteria count or in
                                        // precedence, the top rule wins. On a full tie, the first
                                        // rule is taken if it is the RateInAmount type; otherwise
                                        // the second is taken, whatever its type.
                                        if ((_laborFlatRateListWithsameAsserNumberAndMaintShopInfo.ElementAt(0).count != _laborFlatRateListWithsameAsserNumberAndMaintShopInfo.ElementAt(1).count) ||
                                            (_laborFlatRateListWithsameAsserNumberAndMaintShopInfo.ElementAt(0).laborFlatRate.PrecedenceValue
                                            != _laborFlatRateListWithsameAsserNumberAndMaintShopInfo.ElementAt(1).laborFlatRate.PrecedenceValue)) {
                                            laborFlatRateInfo = 
                                                _laborFlatRateListWithsameAsserNumberAndMaintShopInfo.First().laborFlatRate ;
                                        }
                                        else {
                                            laborFlatRateInfo = _laborFlatRateListWithsameAsserNumberAndMaintShopInfo.First().laborFlatRate.LaborFlatRateTypeID == (int)LaborFlatRateType.RateInAmount
                                                ? _laborFlatRateListWithsameAsserNumberAndMaintShopInfo.First().laborFlatRate
                                                : _laborFlatRateListWithsameAsserNumberAndMaintShopInfo.ElementAt(1).laborFlatRate;
                                        }
                                        if (laborFlatRateInfo != null) {
                                            laborFlatRate.Rate = laborFlatRateInfo.Rate;
                                            laborFlatRate.LaborFlatRateTypeID = laborFlatRateInfo.LaborFlatRateTypeID;
                                            laborFlatRate.IsMultipleCharge = laborFlatRateInfo.IsMultipleCharge;
                                            LoadProperty(LaborFlatRateProperty, laborFlatRate);
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        // Same ranking and tie rule, this time over every matching rule. It is
                        // reached when the narrowed set is empty, and it relies on there being at
                        // least two matches in this branch for ElementAt(1).
                        var _laborFlatRateListInfo = laborFlatRateList.Select(_laborFlatRate =>
                            new
                            {
                                laborFlatRate = _laborFlatRate,
                                count =
                                (string.IsNullOrEmpty(_laborFlatRate.AssetNumber) ? 0 : 1) +
                                (string.IsNullOrEmpty(_laborFlatRate.Organization) ? 0 : 1) +
                                (string.IsNullOrEmpty(_laborFlatRate.Class) ? 0 : 1) +
                                (_laborFlatRate.Year == null ? 0 : 1) +
                                (_laborFlatRate.MakeID == null ? 0 : 1) +
                                (_laborFlatRate.ModelID == null ? 0 : 1) +
                                (_laborFlatRate.EngineID == null ? 0 : 1) +
                                (_laborFlatRate.MaintShopID == null ? 0 : 1)
                            }
                        ).OrderByDescending(flatRate => flatRate.count).ThenByDescending(flatRate => flatRate.laborFlatRate.PrecedenceValue);
                        if (_laborFlatRateListInfo != null) {
                            TLLaborFlatRateInfo laborFlatRateInfo;
                            if ((_laborFlatRateListInfo.ElementAt(0).count != _laborFlatRateListInfo.ElementAt(1).count) ||
                                (_laborFlatRateListInfo.ElementAt(0).laborFlatRate.PrecedenceValue != _laborFlatRateListInfo.ElementAt(1).laborFlatRate.PrecedenceValue)) {
                                laborFlatRateInfo =
                                    _laborFlatRateListInfo.First().laborFlatRate;
                            }
                            else {
                                laborFlatRateInfo = _laborFlatRateListInfo.First().laborFlatRate.LaborFlatRateTypeID == (int)LaborFlatRateType.RateInAmount
                                    ? _laborFlatRateListInfo.First().laborFlatRate
                                    : _laborFlatRateListInfo.ElementAt(1).laborFlatRate;
                            }
                            if (laborFlatRateInfo != null) {
                                laborFlatRate.Rate = laborFlatRateInfo.Rate;
                                laborFlatRate.LaborFlatRateTypeID = laborFlatRateInfo.LaborFlatRateTypeID;
                                laborFlatRate.IsMultipleCharge = laborFlatRateInfo.IsMultipleCharge;
                                LoadProperty(LaborFlatRateProperty, laborFlatRate);
                                return true;
                            }
                        }

                        // Falls through to the final return false when no rule was chosen.
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// If the repair already has labor, the first existing flat-rate entry is reused and no new
        /// rule matching takes place. If the repair has labor but no flat-rate entry, the result is
        /// false. Only a repair with no labor yet goes on to rule matching.
        /// </summary>
        private bool CheckExistingLaborForRepair() {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                if (Repair.LaborTransactionExist(ReadProperty(RepairIDProperty))) {                    
                    LaborFlatRateInfoList laborFlatRateInfoList = LaborFlatRateInfoList.GetInfoList(ReadProperty(RepairIDProperty));
                    if (laborFlatRateInfoList.Count > 0) {
                        LaborFlatRate laborFlatRate = LaborFlatRate;
                        // The rate is copied only for multiple-charge flat rates. For example, an
                        // existing single-charge rate of 120.00 gives this new entry a rate of
                        // 0.00, while a multiple-charge rate of 120.00 copies 120.00.
                        laborFlatRate.Rate = laborFlatRateInfoList[0].IsMultipleCharge ? laborFlatRateInfoList[0].Rate : 0.00m;
                        laborFlatRate.LaborFlatRateTypeID = laborFlatRateInfoList[0].LaborFlatRateTypeID;
                        laborFlatRate.IsMultipleCharge = laborFlatRateInfoList[0].IsMultipleCharge;
                        LoadProperty(LaborFlatRateProperty, laborFlatRate);
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                return VerifyAndApplyIfFlatRateIsApplicable();
            }
        }

        /// <summary>
        /// Checks whether the work order stays within its shop's approval threshold if this labor's
        /// total cost becomes laborTotalCost. It returns true when the order is already approved
        /// above threshold or the new total is at or under the threshold. It returns false over the
        /// threshold, or when there is no document or work order.
        /// </summary>
        public static bool CheckDocumentAuthorization(int laborID, decimal laborTotalCost, ref decimal woCurrentTotalCost) {

            LaborInfo laborInfo = LaborInfo.GetInfo(laborID);
            int docID = RepairInfo.GetInfo(laborInfo.RepairID).DocumentID;
            if (docID > 0) {
                WorkOrderInfo woInfo = WorkOrderInfo.GetInfo(docID);
                if (woInfo != null) {
                    // Returns before the total is computed, so woCurrentTotalCost is left as the
                    // caller passed it.
                    if (woInfo.IsApprovedAboveThreshold)
                        return true;
                    TLMaintShopInfo maintShopInfo = TLMaintShopInfo.GetInfo(woInfo.MaintShopID);
                    RepairCostInfo repairCostInfo = RepairInfo.GetRepairCostInfo(docID);
                    // Replaces this labor's saved cost with the proposed one. For example: labor
                    // cost 500, this labor 100, proposed 300 gives 700. With 200 of recomputed
                    // other cost and no parts, adjustment or sublet cost, the total is 900, which
                    // exceeds a threshold of 800, so the result is false.
                    decimal laborCost = repairCostInfo.LaborCost - laborInfo.TotalCost + laborTotalCost;
                    decimal otherCost = BusinessHelper.RecalculateOtherCostAmount(docID, OtherCostCategory.Labor, repairCostInfo, laborCost) +
                                        repairCostInfo.PartsIssueCost + repairCostInfo.AdjustmentCost + repairCostInfo.SubletCost;
                    woCurrentTotalCost = laborCost + otherCost;
                    if (woCurrentTotalCost > maintShopInfo.ApprovalThresholdAmount) {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the work-order total with this labor's saved cost swapped for laborTotalCost, or
        /// 0 when the repair has no document or the work order cannot be found. Unlike
        /// CheckDocumentAuthorization, it adds RepairCost rather than recomputing other cost.
        /// </summary>
        public static decimal GetWOCurrentTotalCost(int laborID, decimal laborTotalCost) {

            LaborInfo laborInfo = LaborInfo.GetInfo(laborID);
            int docID = RepairInfo.GetInfo(laborInfo.RepairID).DocumentID;
            decimal woCurrentTotalCost = new decimal();
            if (docID > 0) {
                if (WorkOrderInfo.GetInfo(docID) != null) {                    
                    RepairCostInfo repairCostInfo = RepairInfo.GetRepairCostInfo(docID);
                    // For example, repair 50, labor 500, parts 200, adjustment 0, sublet 0,
                    // proposed 300 and saved 100 give 50 + 500 + 200 + 300 - 100 = 950.
                    woCurrentTotalCost = repairCostInfo.RepairCost + repairCostInfo.LaborCost + repairCostInfo.PartsIssueCost +
                                    repairCostInfo.AdjustmentCost + repairCostInfo.SubletCost + laborTotalCost - laborInfo.TotalCost;
                }
            }
            return woCurrentTotalCost;
        }
    }
}
