/*
 * Holds one reading of an asset meter as an editable business object, with permission checks and
 * stored-procedure access. Loading fills the properties from a reader, keeps the loaded reading
 * and date as originals, and takes a checksum of all field values. Inserts run CheckInsert unless
 * IsValidated is set. Updates first compare the stored row's checksum with this object's, then run
 * CheckUpdate. Both lead to ValidateMeter, which checks the reading against the meter's digits,
 * acquire reading, offsets, neighbouring readings, max limit, repair date and future dates. After
 * a write the meter's actual reading is recomputed and saved, and on update so is the acquire
 * reading when this row is the meter's first transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;

using System.Runtime.Serialization;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Integration;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// EnableDeadlockRetry is read here but not defined in this class. It is passed to every
    /// ExecuteNonQuery and copied onto each AssetMeter before that meter is saved, so those saves
    /// use the same retry setting as this object.
    /// </summary>
    [Serializable]
    public class AssetMeterTransaction : DeadlockRetryBusinessBase<AssetMeterTransaction>
    {
        #region Business Methods
        private static int _forceInit = default(int);

        /// <summary>
        /// Database key, with no public setter. It is loaded by Fetch or from the insert's output
        /// parameter, and it is the value GetIdValue returns.
        /// </summary>
        private static readonly PropertyInfo<Int32> MeterTransactionIDProperty =
            RegisterProperty<Int32>(c => c.MeterTransactionID);
        public Int32 MeterTransactionID
        {
            get
            {
                return GetProperty(MeterTransactionIDProperty);
            }
        }

        /// <summary>
        /// Meter this reading belongs to; the rules require at least 1. Every lookup during
        /// validation is keyed on it: meter info, first, previous, next and replacement
        /// transactions, the offset list and the exists check.
        /// </summary>
        private static readonly PropertyInfo<Int32> MeterIDProperty =
            RegisterProperty<Int32>(c => c.MeterID);
        public Int32 MeterID
        {
            get
            {
                return GetProperty(MeterIDProperty);
            }
            set
            {
                SetProperty(MeterIDProperty, value);
            }
        }

        /// <summary>
        /// Compared with MeterSource.Repair to pick repair-specific error messages, and with
        /// MeterSource.MeterImport to decide whether a future-dated reading is allowed.
        /// </summary>
        private static readonly PropertyInfo<Int32> MeterSourceIDProperty =
            RegisterProperty<Int32>(c => c.MeterSourceID);
        public Int32 MeterSourceID
        {
            get
            {
                return GetProperty(MeterSourceIDProperty);
            }
            set
            {
                SetProperty(MeterSourceIDProperty, value);
            }
        }

        /// <summary>
        /// Raw counter value, at least 0 by rule. Before it is compared with the meter's acquire
        /// reading, ValidateMeter adds the summed offsets of earlier transactions to it.
        /// </summary>
        private static readonly PropertyInfo<Int32> ReadingProperty =
            RegisterProperty<Int32>(c => c.Reading);
        public Int32 Reading
        {
            get
            {
                return GetProperty(ReadingProperty);
            }
            set
            {
                SetProperty(ReadingProperty, value);
            }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty =
            RegisterProperty<DateTime>(c => c.TransactionDate);
        /// <summary>
        /// Stored in UTC and converted by Function on each get and set. ReadProperty therefore
        /// returns the UTC value while this getter returns local time. ValidateMeter uses both
        /// forms: the getter when comparing with info objects, and ReadProperty for the offset list
        /// and the exists check.
        /// </summary>
        public DateTime TransactionDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(TransactionDateProperty));
            }
            set
            {
                SetProperty(TransactionDateProperty, Function.ToUtc(value));
            }
        }

        private static readonly PropertyInfo<Boolean> IsValidMeterTransactionProperty =
            RegisterProperty<Boolean>(c => c.IsValidMeterTransaction);
        public Boolean IsValidMeterTransaction
        {
            get
            {
                return GetProperty(IsValidMeterTransactionProperty);
            }
            set
            {
                SetProperty(IsValidMeterTransactionProperty, value);
            }
        }

        private static readonly PropertyInfo<Boolean> IsOverrideProperty =
            RegisterProperty<Boolean>(c => c.IsOverride);
        /// <summary>
        /// In throwing mode, true stops the previous-reading, next-reading and max-limit checks
        /// from throwing, so the reading is saved despite breaking them. In list mode this flag is
        /// not consulted.
        /// </summary>
        public Boolean IsOverride
        {
            get
            {
                return GetProperty(IsOverrideProperty);
            }
            set
            {
                SetProperty(IsOverrideProperty, value);
            }
        }

        private static readonly PropertyInfo<Boolean> IsActiveProperty =
            RegisterProperty<Boolean>(c => c.IsActive);
        public Boolean IsActive
        {
            get
            {
                return GetProperty(IsActiveProperty);
            }
            set
            {
                SetProperty(IsActiveProperty, value);
            }
        }

        private static readonly PropertyInfo<Int32> DepartmentIDProperty =
            RegisterProperty<Int32>(c => c.DepartmentID);
        /// <summary>
        /// Required to be at least 1 by the rules; it is sent on both insert and update.
        /// </summary>
        public Int32 DepartmentID
        {
            get
            {
                return GetProperty(DepartmentIDProperty);
            }
            set
            {
                SetProperty(DepartmentIDProperty, value);
            }
        }

        private static readonly PropertyInfo<Int32> OffsetProperty =
            RegisterProperty<Int32>(c => c.Offset);
        /// <summary>
        /// Offset of this transaction. ValidateMeter sums it over the transactions before the
        /// reading's date. UpdateActualReading sums it to set the meter's total offset for repair
        /// readings.
        /// </summary>
        public Int32 Offset
        {
            get
            {
                return GetProperty(OffsetProperty);
            }
            set
            {
                SetProperty(OffsetProperty, value);
            }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Set from the row on fetch or from the insert's output parameter; the getter converts it
        /// to local time.
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        private static readonly PropertyInfo<Int32> CreatedUserIDProperty =
            RegisterProperty<Int32>(c => c.CreatedUserID);
        /// <summary>
        /// Set from the current identity in DataPortal_Create and sent only on insert. There is no
        /// setter, so an update never changes it.
        /// </summary>
        public Int32 CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty =
            RegisterProperty<Int32>(c => c.ModifiedUserID);
        /// <summary>
        /// Overwritten from the current identity each time SetParameters runs. It therefore always
        /// names the user who made the latest write.
        /// </summary>
        public Int32 ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> OriginalTransactionDateProperty =
            RegisterProperty<DateTime>(c => c.OriginalTransactionDate);
        /// <summary>
        /// The date as it was last loaded or saved. CheckUpdate compares it with the current date.
        /// ValidateMeter skips the same-date existence check while the date has not moved.
        /// </summary>
        public DateTime OriginalTransactionDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(OriginalTransactionDateProperty));
            }
        }

        private static readonly PropertyInfo<Int32> OriginalReadingProperty =
            RegisterProperty<Int32>(c => c.OriginalReading);
        /// <summary>
        /// The reading as it was last loaded or saved. CheckUpdate compares it with the current
        /// reading to decide whether any validation is needed.
        /// </summary>
        public Int32 OriginalReading
        {
            get
            {
                return GetProperty(OriginalReadingProperty);
            }
        }

        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property =
            RegisterProperty<UInt32>(c => c.Crc32);
        /// <summary>
        /// Checksum of the field manager's values, taken at the end of Fetch and after each
        /// successful insert or update. CheckConcurrency compares it with the checksum of a copy
        /// freshly read from the database. Any difference is treated as a change made elsewhere.
        /// </summary>
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        // Record that tells, if validation error is in list or not.
        private static readonly PropertyInfo<Boolean> IsValidationErrorInListProperty =
            RegisterProperty<Boolean>(c => c.IsValidationErrorInList);
        /// <summary>
        /// When true, ValidateMeter reports most failures by storing a message and returning false
        /// instead of throwing. The repair-date and future-date checks still throw in this mode.
        /// </summary>
        public Boolean IsValidationErrorInList
        {
            get
            {
                return GetProperty(IsValidationErrorInListProperty);
            }
            set
            {
                SetProperty(IsValidationErrorInListProperty, value);
            }
        }

        // Record that tells, if validation message or not.
        private static readonly PropertyInfo<String> MeterValidationErrorMsgProperty =
            RegisterProperty<String>(c => c.MeterValidationErrorMsg);
        /// <summary>
        /// Message of the check that failed in list mode. Every ValidateMeter call that reaches the
        /// end clears it to an empty string, so after a true result it holds nothing.
        /// </summary>
        public String MeterValidationErrorMsg
        {
            get
            {
                return GetProperty(MeterValidationErrorMsgProperty);
            }
            set
            {
                SetProperty(MeterValidationErrorMsgProperty, value);
            }
        }

        // Record that tells, which options user has selected in validation dialog box.
        private static readonly PropertyInfo<Boolean> ValidationOptionSelectedProperty =
            RegisterProperty<Boolean>(c => c.ValidationOptionSelected);
        /// <summary>
        /// Makes the list-mode flow a two-pass exchange. Example: the first save leaves this false,
        /// so a reading that is too long stores ReadingGreaterThanDigits and returns false. The
        /// caller then sets this true and saves again. The stored message matches, so that check
        /// returns true at once and no later check runs.
        /// </summary>
        public Boolean ValidationOptionSelected
        {
            get
            {
                return GetProperty(ValidationOptionSelectedProperty);
            }
            set
            {
                SetProperty(ValidationOptionSelectedProperty, value);
            }
        }
        
        private static readonly PropertyInfo<Int32?> RepairIDProperty =
            RegisterProperty<Int32?>(c => c.RepairID);
        /// <summary>
        /// Null for ordinary readings. A value turns off the acquire-date, acquire-reading,
        /// previous-reading and next-reading checks and turns on the replacement-date check. On
        /// insert it is also copied into the RepairMeter child before the child is saved.
        /// </summary>
        public Int32? RepairID
        {
            get
            {
                return GetProperty(RepairIDProperty);
            }
            set
            {
                SetProperty(RepairIDProperty, value);
            }
        }

        private static readonly PropertyInfo<Boolean> IsValidatedProperty =
            RegisterProperty<Boolean>(c => c.IsValidated);
        /// <summary>
        /// When true, DataPortal_Insert skips CheckInsert entirely. Updates ignore this flag.
        /// </summary>
        public Boolean IsValidated
        {
            get
            {
                return GetProperty(IsValidatedProperty);
            }
            set
            {
                SetProperty(IsValidatedProperty, value);
            }
        }

        private static readonly PropertyInfo<RepairMeter> RepairMeterProperty =
            RegisterProperty<RepairMeter>(c => c.RepairMeter);
        /// <summary>
        /// Child object created empty by DataPortal_Create. It is saved only during an insert whose
        /// RepairID has a value.
        /// </summary>
        public RepairMeter RepairMeter
        {
            get
            {
                return GetProperty(RepairMeterProperty);
            }
            set
            {
                SetProperty(RepairMeterProperty, value);
            }
        }

        
        /// <summary>
        /// Property-level minimums: meter, source and department IDs must be at least 1, and the
        /// reading must be at least 0.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new MinValue<Int32>(MeterIDProperty, 1));

            BusinessRules.AddRule(new MinValue<Int32>(MeterSourceIDProperty, 1));

            BusinessRules.AddRule(new MinValue<Int32>(ReadingProperty, 0));

            BusinessRules.AddRule(new MinValue<Int32>(DepartmentIDProperty, 1));

        }

        // Control initialization when object is deserialized.
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = default(int);
        }
        
        #endregion


        #region Factory Methods

        private AssetMeterTransaction()
        {
            _forceInit = default(int);
        } /* Require use of factory methods */
        

        /// <summary>
        /// Builds an already-stored object from a reader that the caller has positioned on a row.
        /// CheckConcurrency uses it to get the stored copy whose checksum it compares.
        /// </summary>
        internal AssetMeterTransaction(NullableDataReader rdr)
        {
            // MarkOld flags the object as existing rather than new, matching an object loaded
            // through the fetch paths.
            MarkOld();

            // IsActive is loaded by this path and by both fetch paths.
            LoadProperty(IsActiveProperty, rdr.GetBoolean("IsActive"));

            Fetch(rdr);
        }
        
        /// <summary>
        /// The framework's identity for this object is the database key, which stays 0 until a
        /// fetch or insert fills it.
        /// </summary>
        protected override object GetIdValue()
        {
            return MeterTransactionID;
        }


        public static Boolean CanAddObject()
        {
            // Any one of three permissions is enough, one of them a fuel-card permission.
            // CanEditObject tests exactly the same three.
            Boolean canAdd = AssetPermission.Check(AssetPerm.AssetMeterTransactionAdd)
                                    || AssetPermission.Check(AssetPerm.AssetMeterTransactionsImport)
                                    || FuelPermission.Check(FuelPerm.FuelCardTransactionReplacementAdd);
            return canAdd;
        }

        public static Boolean CanGetObject()
        {
            // View, import or the fuel-card replacement permission grants read access.
            Boolean canGet = AssetPermission.Check(AssetPerm.AssetMeterTransactionView)
                                    || AssetPermission.Check(AssetPerm.AssetMeterTransactionsImport)
                                    || FuelPermission.Check(FuelPerm.FuelCardTransactionReplacementAdd);
            return canGet;
        }

        public static Boolean CanDeleteObject()
        {
            // Unlike the add, view and edit checks, only the asset delete permission is accepted
            // here.
            Boolean canDelete = AssetPermission.Check(AssetPerm.AssetMeterTransactionDelete);
            return canDelete;
        }

        public static Boolean CanEditObject()
        {
            Boolean canEdit = AssetPermission.Check(AssetPerm.AssetMeterTransactionAdd)
                                    || AssetPermission.Check(AssetPerm.AssetMeterTransactionsImport)
                                    || FuelPermission.Check(FuelPerm.FuelCardTransactionReplacementAdd);
            return canEdit;
        }

        public static AssetMeterTransaction NewAssetMeterTransaction()
        {
            // Permission is checked on the caller's side before the data portal runs
            // DataPortal_Create.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset Meter Transaction"));

            return DataPortal.Create<AssetMeterTransaction>();
        }
        
        public static AssetMeterTransaction NewChildAssetMeterTransaction()
        {
            // CreateChild reaches Child_Create, which forwards to DataPortal_Create, so the child
            // and root forms start with the same defaults.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset Meter Transaction"));

            return DataPortal.CreateChild<AssetMeterTransaction>();
        }

        public static AssetMeterTransaction Get(Int32 meterTransactionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset Meter Transaction"));

            // A bare Int32 criteria selects the fetch-by-ID overload. If no row exists, that
            // overload throws.
            return DataPortal.Fetch<AssetMeterTransaction>(meterTransactionID);
        }

        public static AssetMeterTransaction GetLastMeterTransaction(Int32 meterID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterTransaction"));

            // Wrapping the meter ID in Criteria routes the call to the other DataPortal_Fetch
            // overload, which loads the meter's last transaction. A bare Int32 would be treated as
            // a transaction ID instead.
            return DataPortal.Fetch<AssetMeterTransaction>(new Criteria(meterID));
        }

        public AssetMeterTransaction Save()
        {
            // A delete is checked against the delete permission, and every save also needs the edit
            // permission.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Asset Meter Transaction"));

            // CanAddObject and CanEditObject test the same permissions. For a new object that
            // passes this check, the edit check below therefore always passes too.
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset Meter Transaction"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Asset Meter Transaction"));

            // The data portal calls DataPortal_Insert or DataPortal_Update and returns the
            // resulting object, which callers should use from then on.
            return base.Save();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The cast requires the current identity to be the application's identity type; any
            // other identity type makes it throw InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Every new transaction gets an empty RepairMeter child, so the insert can fill and
            // save it when a RepairID is set.
            LoadProperty(RepairMeterProperty, RepairMeter.NewRepairMeter());

            CheckObjectRules();
        }
        
        protected override void Child_Create()
        {
            DataPortal_Create();
        }
        
        /// <summary>
        /// Loads one transaction by its key. If the procedure returns no row, a DataPortalException
        /// is thrown instead of leaving an empty object.
        /// </summary>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTransactionID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            LoadProperty(IsActiveProperty, rdr.GetBoolean("IsActive"));

                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetMeterTransactionGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same loading steps as the fetch by key, but the procedure takes the meter ID and returns
        /// that meter's last transaction. A meter with no transactions throws with the same
        /// message.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionLastGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria.MeterID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            LoadProperty(IsActiveProperty, rdr.GetBoolean("IsActive"));

                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetMeterTransactionGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies one row into the properties with LoadProperty, so no rules or setters run.
        /// Reading and TransactionDate are each loaded twice: once into the editable property and
        /// once into its Original snapshot, which is how CheckUpdate sees what changed. The
        /// checksum is taken after every other field is loaded.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
            LoadProperty(MeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(MeterSourceIDProperty, rdr.GetInt32("MeterSourceID"));
            LoadProperty(ReadingProperty, rdr.GetInt32("Reading"));
            // LoadProperty bypasses the setter, so the column value is stored as it comes from the
            // reader, with no ToUtc conversion.
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(IsValidMeterTransactionProperty, rdr.GetBoolean("IsValid"));
            LoadProperty(IsOverrideProperty, rdr.GetBoolean("IsOverride"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(OffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(OriginalReadingProperty, rdr.GetInt32("Reading"));
            LoadProperty(OriginalTransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The TransactionScope attribute makes the data portal run this method inside a
        /// transaction scope. Validation comes first and can end the method before anything is
        /// written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    // The OR short-circuits: with IsValidated true, CheckInsert never runs.
                    // CheckInsert returns false only from a list-mode branch of ValidateMeter,
                    // because every other failure throws.
                    if ((IsValidated || CheckInsert()) == false)
                    {
                        // Leaves without writing a row; MeterValidationErrorMsg tells the caller
                        // which check failed.
                        return;
                    }
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionInsert"))
                    {
                        SetParameters(ctx, cmd);

                        // Output parameters receive the generated key and the created date.
                        // SetParameters has already added the modified-date output, which is read
                        // below.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_MeterTransactionID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                        using (BypassPropertyChecks)
                        {
                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetMeterTransactionNew, this);
                        }

                        // The output values are read only after the command has executed. The key
                        // becomes this object's identity for later updates and concurrency checks.
                        LoadProperty(MeterTransactionIDProperty, Convert.ToInt32(cmd.Parameters["@p_MeterTransactionID"].Value));
                        LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        // Called after the row is written, so the meter's actual reading is
                        // recomputed with the new transaction in the database.
                        UpdateActualReading();
                        
                        // Only repair readings save the child. The RepairID is copied onto
                        // RepairMeter first, and the child is then saved with this object as its
                        // parent.
                        if (ReadProperty(RepairIDProperty).HasValue)
                        {
                            ReadProperty(RepairMeterProperty).RepairID = Convert.ToInt32(ReadProperty(RepairIDProperty));
                            UpdateChildren();
                        }

                        // The snapshots and checksum are refreshed last. A later update is then
                        // compared against what was just written rather than against the values
                        // held before the insert.
                        LoadProperty(OriginalReadingProperty, ReadProperty(ReadingProperty));
                        LoadProperty(OriginalTransactionDateProperty, ReadProperty(TransactionDateProperty));
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_Offset", ReadProperty(OffsetProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", ReadProperty(MeterIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterSourceID", ReadProperty(MeterSourceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Reading", ReadProperty(ReadingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsValid", ReadProperty(IsValidMeterTransactionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsOverride", ReadProperty(IsOverrideProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", ReadProperty(DepartmentIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// The order of steps matters. The stored row is compared with this object before anything
        /// else. CheckUpdate then decides whether to write, and only a true result executes the
        /// update.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Throws if the row no longer exists or if its checksum differs from this
                // object's. This stops an edit made elsewhere since this object was loaded from
                // being overwritten.
                CheckConcurrency(ReadProperty(MeterTransactionIDProperty));
             
                // A false result, possible only through ValidateMeter in list mode, skips the
                // write without raising an exception.
                if (CheckUpdate() == true)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTransactionID", ReadProperty(MeterTransactionIDProperty)));
                        SetParameters(ctx, cmd);

                        using (BypassPropertyChecks)
                        {
                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetMeterTransactionUpdate, this);
                        }

                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        // This step changes the meter only when this row is the meter's first
                        // transaction. The actual-reading update that follows reloads the meter
                        // separately.
                        UpdateAcquireReading();
                        UpdateActualReading();
                        LoadProperty(OriginalReadingProperty, ReadProperty(ReadingProperty));
                        LoadProperty(OriginalTransactionDateProperty, ReadProperty(TransactionDateProperty));
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        /// <summary>
        /// Child saves reuse the root methods, so they open their own connection and run the same
        /// validation as a root save.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// Forwards to the root update, including its concurrency check and CheckUpdate.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }
     
        /// <summary>
        /// When this row is the meter's first transaction, its reading becomes both the meter's
        /// AcquireReading and its BeginFYReading. Example: editing the first reading from 1000 to
        /// 1200 sets both to 1200. For any other transaction the meter is not loaded or saved.
        /// </summary>
        private void UpdateAcquireReading()
        {
            AssetMeterTransactionInfo acquireTransaction = null;
            acquireTransaction = AssetMeterTransactionInfo.GetFirstMeterTransaction(ReadProperty(MeterIDProperty));

            if (acquireTransaction != null)
            {
                if (acquireTransaction.MeterTransactionID.Equals(ReadProperty(MeterTransactionIDProperty)))
                {
                    AssetMeter meter = AssetMeter.Get(ReadProperty(MeterIDProperty));
                    meter.AcquireReading = ReadProperty(ReadingProperty);
                    meter.BeginFYReading = ReadProperty(ReadingProperty);
                    meter.EnableDeadlockRetry = EnableDeadlockRetry;
                    meter.Save();
                }
            }
        }

        /// <summary>
        /// Saves the RepairMeter child through the data portal, passing this object as the parent
        /// argument. It writes an info log line first.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Info("RepairMeter UpdateChildren");
            DataPortal.UpdateChild(ReadProperty(RepairMeterProperty), this);
        }

        /// <summary>
        /// Reads the stored row through the reader constructor, which runs Fetch and therefore
        /// computes the stored copy's checksum in the same way as a fetch. A missing row raises the
        /// not-exists message, and any checksum difference raises the concurrency message. The
        /// check opens its own connection.
        /// </summary>
        private void CheckConcurrency(Int32 meterTransactionID)
        {
            AssetMeterTransaction current = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTransactionID", meterTransactionID));

                    using (NullableDataReader data = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (data.Read())
                        {
                            current = new AssetMeterTransaction(data);
                        }
                    }
                }
            }

            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetMeterTransaction"), this);
            }

            // Calling Equals on the result of Equals with false is simply an inequality test
            // between the two checksums.
            if ((ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false)))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetMeterTransaction"), this);
            }
        }

        #endregion

        /// <summary>
        /// A meter with no transactions yet accepts its first reading without ValidateMeter,
        /// skipping the acquire, neighbour and max-limit checks. When transactions already exist,
        /// the full validation decides.
        /// </summary>
        public bool CheckInsert()
        {
            AssetMeterTransactionInfoList meterTransactions = AssetMeterTransactionInfoList.GetInfoList(ReadProperty(MeterIDProperty));

            if (meterTransactions != null && meterTransactions.Count > 0)
            {
                return ValidateMeter();
            }               
            return true;
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure. In throwing mode each
        /// failure raises a DataPortalException. In list mode a failure stores its message and
        /// returns false. A repeat call with ValidationOptionSelected true and the same message
        /// returns true at that check, and every later check is skipped, including the future-date
        /// check.
        /// </summary>
        public bool ValidateMeter()
        {
            AssetMeterInfo meter = null;
            AssetMeterTransactionInfo acquireTransaction = null;
            AssetMeterTransactionInfo prevTransaction = null;
            AssetMeterTransactionInfo nextTransaction = null;
            AssetMeterTransactionInfo meterReplacementTransaction = null;

            // This permission only chooses between message wordings; it never lets a reading past
            // a check.
            Boolean allowExceedMaxLimit = AssetPermission.Check(AssetPerm.AssetMaximumMeterLimitOverride);
            Int32 offset = 0;

            meter = AssetMeterInfo.GetInfo(ReadProperty(MeterIDProperty));
            // Repair readings skip the check that the date is not before the first transaction.
            if (ReadProperty(RepairIDProperty) == null)
            {
                // Transaction date before acquired meter transaction
                acquireTransaction = AssetMeterTransactionInfo.GetFirstMeterTransaction(ReadProperty(MeterIDProperty));
                // The local getter is compared with the first transaction's date. This check
                // ignores IsOverride, so in throwing mode it always throws.
                if (TransactionDate < acquireTransaction.TransactionDate)
                {
                    if (ReadProperty(IsValidationErrorInListProperty))
                    {
                        // A stored message from a different check counts as unanswered. A new
                        // failure therefore asks again even when an option was selected before.
                        if (ReadProperty(ValidationOptionSelectedProperty) == false 
                            || ReadProperty(MeterValidationErrorMsgProperty) != Application.Common.StringResources.ReadingMustAfterAcquired)
                        {
                            LoadProperty(MeterValidationErrorMsgProperty, Application.Common.StringResources.ReadingMustAfterAcquired);
                            return false;
                        }
                        else if (ReadProperty(MeterValidationErrorMsgProperty) == Application.Common.StringResources.ReadingMustAfterAcquired)
                        {
                            // This branch is reached whenever the one above is not taken, because
                            // its condition is the opposite of that condition's second clause.
                            // Returning true accepts the reading.
                            return true;
                        }
                    }
                    else
                    {
                        #region MeterSourceID equals 4 : Meter Replacement
                        // MeterSourceID 4 (MeterSource.Repair) marks a meter replacement and gets
                        // its own message.
                        if (ReadProperty(MeterSourceIDProperty) == (int)MeterSource.Repair)
                        {
                            throw new DataPortalException(StringResources.TransactionDateBeforeAcquireReadingTransactionMeterSourceRepair, this);
                        }
                        else
                        {
                            throw new DataPortalException(StringResources.TransactionDateBeforeAcquireReadingTransaction, this);
                        }
                        #endregion
                    }
                }
            }
            
            //Input reading has more digits
            if (ReadProperty(ReadingProperty).ToString().Length > meter.Digit)
            {
                // Digits are counted on the decimal string. Example: on a four-digit meter, 12345
                // has five characters and fails.
                if (ReadProperty(IsValidationErrorInListProperty))
                {
                    if (ReadProperty(ValidationOptionSelectedProperty) == false 
                        || ReadProperty(MeterValidationErrorMsgProperty) != Application.Common.StringResources.ReadingGreaterThanDigits)
                    {
                        LoadProperty(MeterValidationErrorMsgProperty, Application.Common.StringResources.ReadingGreaterThanDigits);
                        return false;
                    }
                    else if (ReadProperty(MeterValidationErrorMsgProperty) == Application.Common.StringResources.ReadingGreaterThanDigits)
                    {
                        return true;
                    }
                }
                else
                {
                    throw new DataPortalException(StringResources.MeterReadingGreaterThanDigits, this);
                }
            }

            // Sums Offset over the meter's transactions before this reading's stored date. An
            // exception whose message contains the list-get message is treated as having no
            // earlier transactions, giving 0. Any other exception is rethrown, wrapped.
            try
            {
                offset = AssetMeterTransactionInfoList.GetInfoListBeforeTransactionDate(ReadProperty(MeterIDProperty), ReadProperty(TransactionDateProperty))
                            .Sum(assetMeterTransactionInfo => assetMeterTransactionInfo.Offset);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains(ExceptionResources.AssetMeterTransactionInfoListGet))
                {
                    offset = 0;
                }
                else
                {
                    throw new DataPortalException(ExceptionResources.AssetMeterTransactionInfoListGet, ex);
                }
            }
            
            // Example: with an acquire reading of 5000, a reading of 200 plus offsets of 4900
            // gives 5100 and passes. With offsets of 4700 it gives 4900 and fails. Repair readings
            // skip this check.
            if (ReadProperty(RepairIDProperty) == null  && ReadProperty(ReadingProperty) + offset < meter.AcquireReading)
            {
                if (ReadProperty(IsValidationErrorInListProperty))
                {
                    if (ReadProperty(ValidationOptionSelectedProperty) == false 
                        || ReadProperty(MeterValidationErrorMsgProperty) != Application.Common.StringResources.ReadingPlusOffsetLessThanAcquire)
                    {
                        LoadProperty(MeterValidationErrorMsgProperty, Application.Common.StringResources.ReadingPlusOffsetLessThanAcquire);
                        return false;
                    }
                    else if (ReadProperty(MeterValidationErrorMsgProperty) == Application.Common.StringResources.ReadingPlusOffsetLessThanAcquire)
                    {
                        return true;
                    }
                }
                else
                {
                    throw new DataPortalException(StringResources.MeterReadingPlusOffset, this);
                }
            }
            
            // Check reading exist on input date or not
            if (ReadProperty(TransactionDateProperty) != ReadProperty(OriginalTransactionDateProperty)
                && CheckExists(ReadProperty(TransactionDateProperty), ReadProperty(MeterIDProperty)))
            {
                // Reached only when the date has moved, so saving an unchanged row cannot find
                // itself as a duplicate. A new object's original date is the default value, so the
                // check runs for almost every insert.
                if (ReadProperty(IsValidationErrorInListProperty))
                {
                    if (ReadProperty(ValidationOptionSelectedProperty) == false 
                        || ReadProperty(MeterValidationErrorMsgProperty) != Application.Common.StringResources.ReadingAlreadyExistOnSameDate)
                    {
                        LoadProperty(MeterValidationErrorMsgProperty, Application.Common.StringResources.ReadingAlreadyExistOnSameDate);
                        return false;
                    }
                    else if (ReadProperty(MeterValidationErrorMsgProperty) == Application.Common.StringResources.ReadingAlreadyExistOnSameDate)
                    {
                        return true;
                    }
                }
                else
                {
                    if (ReadProperty(MeterSourceIDProperty) == (int)MeterSource.Repair)
                    {
                        throw new DataPortalException(StringResources.ReadingAlreadyExistForDateAndTimeMeterSourceRepair, this);
                    }
                    else
                    {
                        throw new DataPortalException(StringResources.ReadingAlreadyExistForDateAndTime, this);
                    }
                }
            }

            try
            {
                // Looks up the previous transaction, with this row excluded by ID. A not-found
                // message is read as having no previous reading; any other failure is wrapped and
                // rethrown.
                prevTransaction = AssetMeterTransactionInfo.GetPrevOrNextMeterTransaction(ReadProperty(MeterTransactionIDProperty),
                            ReadProperty(MeterIDProperty), TransactionDate, true, false);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains(ExceptionResources.AssetMeterTransactionInfoGet))
                {
                    prevTransaction = null;
                }
                else
                {
                    throw new DataPortalException(ExceptionResources.AssetMeterTransactionInfoGet, ex);
                }
            }

            // Readings may not go backwards: a reading below the previous one fails, except for
            // repair readings.
            if ((ReadProperty(RepairIDProperty) == null) && prevTransaction != null && ReadProperty(ReadingProperty) < prevTransaction.Reading)
            {
                if (ReadProperty(IsValidationErrorInListProperty))
                {
                    if (ReadProperty(ValidationOptionSelectedProperty) == false 
                        || ReadProperty(MeterValidationErrorMsgProperty) != Application.Common.StringResources.LessThanPreviousReading)
                    {
                        LoadProperty(MeterValidationErrorMsgProperty, Application.Common.StringResources.LessThanPreviousReading);
                        return false;
                    }
                    else if (ReadProperty(MeterValidationErrorMsgProperty) == Application.Common.StringResources.LessThanPreviousReading)
                    {
                        return true;
                    }
                }
                else
                {
                    // With IsOverride true, this check passes silently in throwing mode. Otherwise
                    // the wording depends on the meter-limit override permission.
                    if (ReadProperty(IsOverrideProperty) == false)
                    {
                        #region MeterSourceID equals 4 : Meter Replacement
                        if (ReadProperty(MeterSourceIDProperty) == (int)MeterSource.Repair)
                        {
                            throw new DataPortalException(StringResources.CorrectInvalidReadingBasedOnPrevOrNextTransaction, this);
                        }
                        else
                        {
                            throw new DataPortalException(allowExceedMaxLimit
                                                                    ? StringResources.InvalidReadingBasedOnPrevOrNextTransaction
                                                                    : StringResources.CorrectInvalidReadingBasedOnPrevOrNextTransaction
                                    , this);
                        }
                        #endregion
                        
                    }
                }
            }

           
            try
            {
                // Same lookup as for the previous transaction, with the flag pair reversed to find
                // the next one.
                nextTransaction = AssetMeterTransactionInfo.GetPrevOrNextMeterTransaction(ReadProperty(MeterTransactionIDProperty),
                            ReadProperty(MeterIDProperty), TransactionDate, false, true);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains(ExceptionResources.AssetMeterTransactionInfoGet))
                {
                    nextTransaction = null;
                }
                else
                {
                    throw new DataPortalException(ExceptionResources.AssetMeterTransactionInfoGet, ex);
                }
            }

            // A reading above the following reading fails, except for repair readings. Example: a
            // previous reading of 1000 and a next reading of 1500 bound a middle insert to the
            // range 1000 to 1500.
            if ((ReadProperty(RepairIDProperty) == null) && nextTransaction != null && ReadProperty(ReadingProperty) > nextTransaction.Reading)
            {
                if (ReadProperty(IsValidationErrorInListProperty))
                {
                    if (ReadProperty(ValidationOptionSelectedProperty) == false 
                        || ReadProperty(MeterValidationErrorMsgProperty) != Application.Common.StringResources.ExceedNextReading)
                    {
                        LoadProperty(MeterValidationErrorMsgProperty, Application.Common.StringResources.ExceedNextReading);
                        return false;
                    }
                    else if (ReadProperty(MeterValidationErrorMsgProperty) == Application.Common.StringResources.ExceedNextReading)
                    {
                        return true;
                    }
                }
                else
                {
                    if (ReadProperty(IsOverrideProperty) == false)
                    {
                        #region MeterSourceID equals 4 : Meter Replacement
                        if (ReadProperty(MeterSourceIDProperty) == (int)MeterSource.Repair)
                        {
                            throw new DataPortalException(StringResources.CorrectInvalidReadingBasedOnPrevOrNextTransaction, this);
                        }
                        else
                        {
                            throw new DataPortalException(allowExceedMaxLimit
                                                                    ? StringResources.InvalidReadingBasedOnPrevOrNextTransaction
                                                                    : StringResources.CorrectInvalidReadingBasedOnPrevOrNextTransaction
                                , this);
                        }
                        #endregion
                    }
                }
            }

            // Input reading exceeds max. meter limit
            if (prevTransaction != null && ReadProperty(ReadingProperty) > prevTransaction.Reading + meter.MaxLimit)
            {
                // Reached when the reading is more than MaxLimit above the previous reading.
                // Example: previous 10000 and MaxLimit 500: 10501 fails and 10500 passes. Unlike
                // the neighbour checks, this one applies to repair readings too.
                if (ReadProperty(IsValidationErrorInListProperty))
                {
                    if (ReadProperty(ValidationOptionSelectedProperty) == false 
                        || ReadProperty(MeterValidationErrorMsgProperty) != Application.Common.StringResources.ExceedMeterMaxlimit)
                    {
                        LoadProperty(MeterValidationErrorMsgProperty, Application.Common.StringResources.ExceedMeterMaxlimit);
                        return false;
                    }
                    else if (ReadProperty(MeterValidationErrorMsgProperty) == Application.Common.StringResources.ExceedMeterMaxlimit)
                    {
                        return true;
                    }
                }
                else
                {
                    if (ReadProperty(IsOverrideProperty) == false)
                    {
                        #region MeterSourceID equals 4 : Meter Replacement
                        if (ReadProperty(MeterSourceIDProperty) == (int)MeterSource.Repair)
                        {
                            throw new DataPortalException(StringResources.CorrectInvalidReadingExceedMaxMeterLimit, this);
                        }
                        else
                        {
                            throw new DataPortalException(allowExceedMaxLimit
                                                                        ? StringResources.ReadingExceedMaxMeterLimit
                                                                        : StringResources.CorrectInvalidReadingExceedMaxMeterLimit
                                , this);
                        }
                        #endregion
                    }
                }
            }

            // Repair readings may not be dated before the meter's replacement transaction, which
            // GetInfo returns for a null first argument and this meter. This check throws in list
            // mode as well.
            if (ReadProperty(RepairIDProperty).HasValue)
            {
                try
                {
                    meterReplacementTransaction = AssetMeterTransactionInfo.GetInfo(null, ReadProperty(MeterIDProperty));
                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains(ExceptionResources.AssetMeterTransactionInfoGet))
                    {
                        nextTransaction = null;
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.AssetMeterTransactionInfoGet, ex);
                    }
                }

                // The stored UTC date is converted to local time before the comparison, matching
                // the getter-based date comparisons above.
                if (meterReplacementTransaction != null &&
                    Function.ToLocalTime(ReadProperty(TransactionDateProperty)) < meterReplacementTransaction.TransactionDate)
                {
                    throw new DataPortalException(StringResources.InvalidMeterReplacementRepairDate, this);
                }
            }

            // Reads the AllowFutureTransactions setting of the XML meter import integration on
            // every validation that gets this far, even when the date is not in the future. If the
            // key is missing, the result is null.
            IntegrationConfigurationInfo integrationConfig = IntegrationConfigurationInfoList.GetInfoList(IntegrationInfo.GetInfo(null, "Asset Meter Readings Import via XML", true).IntegrationID)
                                                              .FirstOrDefault(x => x.ConfigurationKeyName == "AllowFutureTransactions");
            if (Function.ToLocalTime(ReadProperty(TransactionDateProperty)) > Function.GetCurrentLocalDate())
            {
                // A future date passes only for MeterImport readings when the setting exists and
                // equals Yes, in any letter case. Every other future-dated reading throws, in list
                // mode too.
                if ((int)MeterSource.MeterImport != MeterSourceID
                    || integrationConfig == null
                    || !integrationConfig.ConfigurationKeyValue.Equals("Yes", StringComparison.OrdinalIgnoreCase))
                {
                    throw new DataPortalException(StringResources.FuelTransactionDateTimeGreaterThanCurrentDateTime, this);
                }
            }

            // Reaching the end clears any earlier message, so an empty message matches a true
            // result.
            LoadProperty(MeterValidationErrorMsgProperty, string.Empty);
            return true;
        }

        /// <summary>
        /// Sets the meter's actual reading to the most recent valid reading and saves the meter
        /// with this object's retry setting. For repair readings it also sets the meter's Offset to
        /// the sum of offsets in the list fetched with a null date.
        /// </summary>
        private void UpdateActualReading()
        {
            AssetMeter meter = null;
            Int32 actualReading = AssetMeterTransactionInfo.GetMostRecentValidMeterReading(MeterID);

            meter = AssetMeter.Get(MeterID);
            meter.ActualReading = actualReading;
            if (ReadProperty(RepairIDProperty) != null)
            {
                meter.Offset = AssetMeterTransactionInfoList.GetInfoListBeforeTransactionDate(MeterID, null).Sum(assetMeterTransactionInfo => assetMeterTransactionInfo.Offset);
            } 
            meter.EnableDeadlockRetry = EnableDeadlockRetry;
            meter.Save();
        }
       
        // Check meter trans. update satisfies the accquire reading
        private bool CheckUpdate()
        {
            // When the date and reading are unchanged, edits to other fields such as the
            // department skip validation. An edited first transaction gets its own checks here;
            // any other transaction goes through ValidateMeter.
            ChangeState state;

            state = Function.GetChangeState(ReadProperty(OriginalTransactionDateProperty), ReadProperty(TransactionDateProperty),
                ReadProperty(OriginalReadingProperty), ReadProperty(ReadingProperty));
            if ((state.Equals(ChangeState.NoChange))) //if transaction date and reading is same as original
            {
                return true;
            }
            else
            {
                AssetMeterTransactionInfo acquireTransaction = null;
                AssetMeterTransactionInfo nextTransaction = null;
                AssetMeterInfo meter = null;

                acquireTransaction = AssetMeterTransactionInfo.GetFirstMeterTransaction(ReadProperty(MeterIDProperty));
                // Because the first transaction sets the acquire reading, changing it is checked
                // against the next transaction and the meter's actual reading rather than against
                // the usual rules.
                if (acquireTransaction.MeterTransactionID.Equals(ReadProperty(MeterTransactionIDProperty)))
                {
                    meter = AssetMeterInfo.GetInfo(ReadProperty(MeterIDProperty));

                    if (ReadProperty(ReadingProperty).ToString().Length > meter.Digit)
                    {
                        throw new DataPortalException(StringResources.MeterReadingGreaterThanDigits, this);
                    }

                    try
                    {
                        // The next transaction is found from the first transaction's stored date,
                        // not from the edited date.
                        nextTransaction = AssetMeterTransactionInfo.GetPrevOrNextMeterTransaction(ReadProperty(MeterTransactionIDProperty),
                            ReadProperty(MeterIDProperty), acquireTransaction.TransactionDate, false, true);
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message.Contains(ExceptionResources.AssetMeterTransactionInfoGet))
                        {
                            nextTransaction = null;
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetMeterTransactionInfoGet, ex);
                        }
                    }

                    //Is next transaction's reading smaller than new acquire reading or is transaction date after next transaction if so throw error
                    if (nextTransaction != null && (ReadProperty(ReadingProperty) > nextTransaction.Reading
                        || TransactionDate >= nextTransaction.TransactionDate
                        || ReadProperty(ReadingProperty) > meter.ActualReading))
                    {
                        // Example: the next reading is 1500, dated on day 10. Changing the first
                        // reading to 1600, or moving it to day 10 or later, fails. The
                        // actual-reading test sits in the same condition, so it applies only when
                        // a next transaction exists.
                        throw new DataPortalException(StringResources.AcquireReadingMustValid, this);
                    }
                }
                else
                {
                    // In list mode a false result here makes DataPortal_Update skip the write.
                    return ValidateMeter();
                }
            }
            return true;
        }

        // using for check transaction exists on input date or not
        public static bool CheckExists(DateTime transactionDate, int meterID)
        {
            // Runs the exists command through the data portal for an exact match on date and
            // meter. ValidateMeter passes the stored UTC date.
            return DataPortal.Execute<CheckExistsCommand>(new CheckExistsCommand(transactionDate, meterID)).IsExists;
        }

        #region DataPortal Commands
        /// <summary>
        /// Carries the date and meter ID to the server side and brings back one flag. The flag is
        /// read from the instance that DataPortal.Execute returns.
        /// </summary>
        [Serializable]
        private class CheckExistsCommand : CommandBase<CheckExistsCommand>
        {
            private readonly DateTime _transactionDate;
            private readonly Int32 _meterID;
            private Boolean _isExists;

            public Boolean IsExists
            {
                get { return _isExists; }
            }

            #region Constructor

            public CheckExistsCommand(DateTime transactionDate, Int32 meterID)
            {
                _transactionDate = transactionDate;
                _meterID = meterID;
            }

            #endregion

            #region Server-side methods

            /// <summary>
            /// Any non-null scalar counts as existing. Only a null reference is tested, so a DBNull
            /// result also counts.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", _meterID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", _transactionDate));

                        _isExists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            #endregion
        }
        #endregion

        #region -- Data Retrieving Criteria --
        /// <summary>
        /// Serializable wrapper whose only role is to route a meter ID to the last-transaction
        /// fetch overload instead of the fetch by key.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly Int32 _meterID;

            public Int32 MeterID { get { return _meterID; } }

            public Criteria(Int32 meterID)
            {
                _meterID = meterID;
            }
        }
        #endregion
    }
}
