/*
 * Models one meter reading attached to a work order as a CSLA child object, and persists it in two
 * steps. The reading is first saved as an asset meter transaction, and only then is the work order
 * linked to that transaction's ID. A new object is built empty or from a data reader row, and
 * fetched objects are marked old, so a save updates them rather than inserting them. Insert and
 * update both take a WorkOrder parent and write meter validation failures into the parent's shared
 * MeterValidationErrorList, which siblings saved later also read. Two nested commands delete a
 * document's meter transactions or look up one stored reading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Asset;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Serializable so the data portal can move instances between client and server.
    /// </summary>
    [Serializable]
    public class WorkOrderMeter : DeadlockRetryBusinessBase<WorkOrderMeter>
    {
        /// <summary>
        /// Only ever written, never read. Writing it touches the class's static state, so the
        /// static PropertyInfo registrations below are initialized before any property is used.
        /// </summary>
        private static int _forceInit;

        /// <summary>
        /// Deserialization does not run the constructor, so the static field is touched here as
        /// well.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

        #region Constructors & Factory Methods

        /// <summary>
        /// Private, so instances come only from the DataPortal factory methods below.
        /// </summary>
        private WorkOrderMeter()
        {
            _forceInit = 0;
        }

        #endregion

        #region Authorization Rules

        private static void AddObjectAuthorizationRules()
        {
        }

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a blank child through Child_Create; it stays new, so saving it runs
        /// Child_Insert.
        /// </summary>
        internal static WorkOrderMeter NewWorkOrderMeter()
        {
            return DataPortal.CreateChild<WorkOrderMeter>();
        }

        /// <summary>
        /// Passes the reader to Child_Create(NullableDataReader), which loads the current row and
        /// marks the object old.
        /// </summary>
        internal static WorkOrderMeter NewWorkOrderMeter(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<WorkOrderMeter>(rdr);
        }

        /// <summary>
        /// Runs Child_Fetch with both keys wrapped in a Criteria.
        /// </summary>
        internal static WorkOrderMeter GetWorkOrderMeter(int documentID, int meterTypeID)
        {
            return DataPortal.FetchChild<WorkOrderMeter>(new Criteria(documentID, meterTypeID));
        }
        #endregion

        #region DataAccess

        /// <summary>
        /// Only DocumentID is initialized; Child_Insert overwrites it with the parent's ID.
        /// MeterTypeID keeps the int default 0 until it is set.
        /// </summary>
        protected override void Child_Create()
        {
            LoadProperty(DocumentIDProperty, 0);
        }

        /// <summary>
        /// Base defaults first, then the row values, so fields that Fetch loads win over the
        /// defaults.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }

        /// <summary>
        /// Serializable key object that carries the fetch arguments through the data portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _documentID;
            private readonly int _meterTypeID;

            public int DocumentID
            {
                get { return _documentID; }
            }
            public int MeterTypeID
            {
                get { return _meterTypeID; }
            }

            public Criteria(int documentID, int meterTypeID)
            {
                _documentID = documentID;
                _meterTypeID = meterTypeID;
            }
        }

        /// <summary>
        /// Only DocumentID goes to the stored procedure; MeterTypeID is carried in the criteria but
        /// not sent.
        /// </summary>
        private void Child_Fetch(Criteria criteria)
        {
            Logger.Info("WorkOrderMeter Child_Fetch");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first returned row is loaded; with no rows the object keeps its
                        // created state.
                        if(rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one row from the reader's current position without advancing it, so the caller
        /// controls Read().
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            Logger.Info("WorkOrderMeter Fetch");
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
            LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
            LoadProperty(ReadingProperty, rdr.GetInt32("Reading"));
            LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty(MaxLimitProperty, rdr.GetInt32("MaxLimit"));
            LoadProperty(AssetMeterIDProperty, rdr.GetInt32("MeterID"));
            // NewReading and NewTransactionDate start equal to the stored values, so Child_Update
            // sees no change and skips the save until a caller edits them.
            LoadProperty(NewReadingProperty, rdr.GetInt32("Reading"));
            LoadProperty(NewTransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
            LoadProperty(MeterSourceIDProperty, rdr.GetInt32("MeterSourceID"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(IsValidWorkOrderMeterProperty, rdr.GetBoolean("IsValid"));
            LoadProperty(IsOverrideProperty, rdr.GetBoolean("IsOverride"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(OffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // After loading, the object counts as existing and clean, so a parent save routes it
            // to Child_Update.
            MarkOld();
        }

        /// <summary>
        /// Runs the asset meter transaction save first. The work order link row is inserted only if
        /// the meter ID is nonzero and the parent's error list is still empty at that point.
        /// </summary>
        private void Child_Insert(WorkOrder parent)
        {
            Logger.Info("WorkOrderMeter Child_Insert");
            LoadProperty(DocumentIDProperty, parent.DocumentID);

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                try
                {
                    // The reading, meter, validation flags and date go to a new transaction, which
                    // is what actually records the reading.
                    AssetMeterTransaction assetMeterTransaction = AssetMeterTransaction.NewAssetMeterTransaction();
                    assetMeterTransaction.MeterID = ReadProperty(AssetMeterIDProperty);
                    assetMeterTransaction.Offset = ReadProperty(OffsetProperty);
                    assetMeterTransaction.Reading = ReadProperty(ReadingProperty);
                    assetMeterTransaction.IsValidMeterTransaction = ReadProperty(IsValidWorkOrderMeterProperty);
                    assetMeterTransaction.IsOverride = ReadProperty(IsOverrideProperty); ;
                    assetMeterTransaction.TransactionDate = TransactionDate;
                    assetMeterTransaction.DepartmentID = ReadProperty(DepartmentIDProperty);
                    assetMeterTransaction.MeterSourceID = ReadProperty(MeterSourceIDProperty);
                    assetMeterTransaction.IsValidationErrorInList = true;
                    assetMeterTransaction.ValidationOptionSelected = ReadProperty(ValidationOptionSelectedProperty);
                    assetMeterTransaction.MeterValidationErrorMsg = ReadProperty(MeterValidationErrorMsgProperty);

                    using (BypassPropertyChecks)
                    {
                        assetMeterTransaction.IsValidated = IsAssetMeterValidated;
                    }
                    assetMeterTransaction.EnableDeadlockRetry = parent.EnableDeadlockRetry;
                    // Save returns the saved instance, so the variable is reassigned to read back
                    // the generated ID and message.
                    assetMeterTransaction = assetMeterTransaction.Save();

                    // The transaction's validation message is copied back even when the save
                    // succeeded.
                    MeterValidationErrorMsg = assetMeterTransaction.MeterValidationErrorMsg;

                    // A zero transaction ID means no transaction row was created, which is treated
                    // as a validation failure.
                    if (assetMeterTransaction.MeterTransactionID != 0)
                    {
                        LoadProperty(MeterTransactionIDProperty, assetMeterTransaction.MeterTransactionID);
                    }
                    else
                    {
                        // The list is created lazily on first failure, so null and empty both mean
                        // "no errors so far".
                        if (parent.MeterValidationErrorList == null)
                        {
                            parent.MeterValidationErrorList = new List<MeterValidationError>();
                        }

                        parent.MeterValidationErrorList.Add(new MeterValidationError(ReadProperty(AssetMeterIDProperty), assetMeterTransaction.MeterValidationErrorMsg));
                    }
                }
                catch (Exception ex)
                {
                    // Only failures in the transaction save are wrapped here; the link insert
                    // below is outside this try.
                    throw new DataPortalException(ExceptionResources.WorkOrderNew, ex, this);
                }
                // A meter ID of 0 means no asset meter was chosen, so no link row is written.
                if (!ReadProperty(AssetMeterIDProperty).Equals(0))
                {
                    // A failure recorded by this meter or by any sibling saved earlier blocks the
                    // insert. Example: if meter A fails, sibling meter B saved afterwards is also
                    // not linked.
                    if (parent.MeterValidationErrorList == null ||
                        parent.MeterValidationErrorList.Count == 0)
                    {
                        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderMeterInsert"))
                        {
                            SetParameters(ctx, cmd);
                            using (BypassPropertyChecks)
                            {
                            
                                // The parent's retry setting is copied so this insert follows the
                                // same deadlock policy as the work order save.
                                EnableDeadlockRetry = parent.EnableDeadlockRetry;
                                Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                    ExceptionResources.WorkOrderMeterNew, this);

                            }
                        }
                    }

                }
            }
            // Reached whenever no exception is thrown, so the object is marked old even when the
            // link insert was skipped.
            MarkOld();
        }

        /// <summary>
        /// Edits an existing transaction in place with NewReading and NewTransactionDate; Reading
        /// and TransactionDate stay as originally loaded.
        /// </summary>
        private void Child_Update(WorkOrder parent)
        {
            Logger.Info("WorkOrderMeter Child_Update");
            // Example: Reading 1200 and NewReading 1200 with equal dates means nothing to save, so
            // the object is only marked clean.
            if (ReadProperty(ReadingProperty).Equals(ReadProperty(NewReadingProperty)) &&
                ReadProperty(TransactionDateProperty).Equals(ReadProperty(NewTransactionDateProperty)))
            {
                MarkOld();
                return;
            }
            LoadProperty(DocumentIDProperty, parent.DocumentID);

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                try
                {
                    // Reloads the transaction by the ID loaded in Fetch or Child_Insert; the
                    // object is not looked up by meter.
                    AssetMeterTransaction assetMeterTransaction = AssetMeterTransaction.Get(ReadProperty(MeterTransactionIDProperty));
                    assetMeterTransaction.MeterID = ReadProperty(AssetMeterIDProperty);
                    assetMeterTransaction.Offset = ReadProperty(OffsetProperty);
                    // The new values, not the stored ones, go to the transaction.
                    assetMeterTransaction.Reading = ReadProperty(NewReadingProperty);
                    assetMeterTransaction.IsValidMeterTransaction = ReadProperty(IsValidWorkOrderMeterProperty);
                    assetMeterTransaction.IsOverride = ReadProperty(IsOverrideProperty);
                    assetMeterTransaction.TransactionDate = NewTransactionDate;
                    assetMeterTransaction.DepartmentID = ReadProperty(DepartmentIDProperty);
                    assetMeterTransaction.IsValidationErrorInList = true;
                    assetMeterTransaction.ValidationOptionSelected = ReadProperty(ValidationOptionSelectedProperty);
                    assetMeterTransaction.MeterValidationErrorMsg = ReadProperty(MeterValidationErrorMsgProperty);
                    assetMeterTransaction.EnableDeadlockRetry = parent.EnableDeadlockRetry;
                    assetMeterTransaction = assetMeterTransaction.Save();

                    MeterValidationErrorMsg = assetMeterTransaction.MeterValidationErrorMsg;

                    // An error is added only when there is a message and the user has not chosen a
                    // validation option; with the option chosen the message is kept on this object
                    // only.
                    if (!string.IsNullOrEmpty(assetMeterTransaction.MeterValidationErrorMsg) &&
                        !ReadProperty(ValidationOptionSelectedProperty))
                    {
                        if (parent.MeterValidationErrorList == null)
                        {
                            parent.MeterValidationErrorList = new List<MeterValidationError>();
                        }

                        parent.MeterValidationErrorList.Add(new MeterValidationError(ReadProperty(AssetMeterIDProperty), assetMeterTransaction.MeterValidationErrorMsg));
                    }

                    // Inside the try, so on failure the object stays dirty and a later save
                    // retries the update.
                    MarkOld();
                }
                catch (Exception ex)
                {
                    throw new DataPortalException(ExceptionResources.WorkOrderMeterUpdateAssetMeterUpdate, ex, this);
                }
            }
        }

        /// <summary>
        /// Supplies the two keys of the link row; Child_Insert must load MeterTransactionID first,
        /// or the saved transaction's ID is not used.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTransactionID", ReadProperty(MeterTransactionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
        }

        /// <summary>
        /// Runs one stored procedure for a whole document, passing the retry flag into
        /// ExecuteNonQuery.
        /// </summary>
        [Serializable]
        private class DeleteMeterTransactionUpdateAssetMeterCommand : CommandBase<DeleteMeterTransactionUpdateAssetMeterCommand>
        {
            readonly int _documentID;
            readonly bool _enableDeadlockRetry;
            public DeleteMeterTransactionUpdateAssetMeterCommand(int documentID, bool enableDeadlockRetry)
            {
                _documentID = documentID;
                _enableDeadlockRetry = enableDeadlockRetry;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderMeterDeleteUpdateAssetMeter"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        cmd.ExecuteNonQuery(_enableDeadlockRetry);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the stored Reading for one document and meter pair.
        /// </summary>
        [Serializable]
        private class GetWorkOrderMeterReadingCommand : CommandBase<GetWorkOrderMeterReadingCommand>
        {
            readonly int _documentID;
            readonly int _assetMeterID;
            public int Reading
            {
                get { return _reading; }
            }
            /// <summary>
            /// Stays -1 when the query returns no row, so callers get -1 for "no reading".
            /// </summary>
            int _reading = -1;

            public GetWorkOrderMeterReadingCommand(int documentID, int assetMeterID)
            {
                _documentID = documentID;
                _assetMeterID = assetMeterID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderMeterGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", _assetMeterID));
                        using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            // Only the first row's Reading is used.
                            if (rdr.Read())
                                _reading = rdr.GetInt32("Reading");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Retry on deadlock defaults to true when the caller omits the flag.
        /// </summary>
        public static void DeleteMeterTransactionUpdateAssetMeter(int documentID, bool enableDeadlockRetry = true)
        {
            DataPortal.Execute(new DeleteMeterTransactionUpdateAssetMeterCommand(documentID, enableDeadlockRetry));
        }

        /// <summary>
        /// Returns -1 when no matching row exists.
        /// </summary>
        public static int GetWorkOrderMeterReading(int documentID, int assetMeterID)
        {
            return DataPortal.Execute(new GetWorkOrderMeterReadingCommand(documentID, assetMeterID)).Reading;
        }

        #endregion

        #region Properties

        private static readonly PropertyInfo<int> DocumentIDProperty =
            RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        private static readonly PropertyInfo<int> MeterTransactionIDProperty =
            RegisterProperty<int>(c => c.MeterTransactionID);
        public int MeterTransactionID
        {
            get { return GetProperty(MeterTransactionIDProperty); }
            set { SetProperty(MeterTransactionIDProperty, value); }
        }

        private static readonly PropertyInfo<int> MeterTypeIDProperty =
            RegisterProperty<int>(c => c.MeterTypeID);
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ReadingProperty =
            RegisterProperty<int>(c => c.Reading);
        public int Reading
        {
            get { return GetProperty(ReadingProperty); }
            set { SetProperty(ReadingProperty, value); }
        }

        private static readonly PropertyInfo<string> MeterDescProperty =
            RegisterProperty<string>(c => c.MeterDesc);
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        private static readonly PropertyInfo<int> ActualReadingProperty =
            RegisterProperty<int>(c => c.ActualReading);
        public int ActualReading
        {
            get { return GetProperty(ActualReadingProperty); }
            set { SetProperty(ActualReadingProperty, value); }
        }

        private static readonly PropertyInfo<int> MaxLimitProperty =
            RegisterProperty<int>(c => c.MaxLimit);
        public int MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
            set { SetProperty(MaxLimitProperty, value); }
        }

        private static readonly PropertyInfo<int> AssetMeterIDProperty =
            RegisterProperty<int>(c => c.AssetMeterID);
        public int AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        /// <summary>
        /// Holds the edited reading compared with Reading in Child_Update; Child_Update sends this
        /// value, and Child_Insert sends Reading.
        /// </summary>
        private static readonly PropertyInfo<int> NewReadingProperty =
        RegisterProperty<int>(c => c.NewReading);
        public int NewReading
        {
            get { return GetProperty(NewReadingProperty); }
            set { SetProperty(NewReadingProperty, value); }
        }

        private static readonly PropertyInfo<bool> ValidationOptionSelectedProperty =
        RegisterProperty<bool>(c => c.ValidationOptionSelected);
        public bool ValidationOptionSelected
        {
            get { return GetProperty(ValidationOptionSelectedProperty); }
            set { SetProperty(ValidationOptionSelectedProperty, value); }
        }

        private static readonly PropertyInfo<int> MeterSourceIDProperty =
        RegisterProperty<int>(c => c.MeterSourceID);
        public int MeterSourceID
        {
            get { return GetProperty(MeterSourceIDProperty); }
            set { SetProperty(MeterSourceIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty =
            RegisterProperty<DateTime>(c => c.TransactionDate);
        /// <summary>
        /// Stored in UTC form; the getter converts back to local time, so reading and writing
        /// round-trips through ToUtc and ToLocalTime.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return GetProperty(TransactionDateProperty).ToLocalTime(); }
            set { SetProperty(TransactionDateProperty, value.ToUtc()); }
        }

        private static readonly PropertyInfo<bool> IsValidWorkOrderMeterProperty =
        RegisterProperty<bool>(c => c.IsValidWorkOrderMeter);
        public bool IsValidWorkOrderMeter
        {
            get { return GetProperty(IsValidWorkOrderMeterProperty); }
            set { SetProperty(IsValidWorkOrderMeterProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsOverrideProperty =
        RegisterProperty<bool>(c => c.IsOverride);
        public bool IsOverride
        {
            get { return GetProperty(IsOverrideProperty); }
            set { SetProperty(IsOverrideProperty, value); }
        }


        private static readonly PropertyInfo<int> DepartmentIDProperty =
            RegisterProperty<int>(c => c.DepartmentID);
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
            set { SetProperty(DepartmentIDProperty, value); }
        }

        private static readonly PropertyInfo<int> OffsetProperty =
            RegisterProperty<int>(c => c.Offset);
        public int Offset
        {
            get { return GetProperty(OffsetProperty); }
            set { SetProperty(OffsetProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
                    RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty).ToLocalTime(); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
                    RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty).ToLocalTime(); }
        }

        /// <summary>
        /// Edited date compared with TransactionDate in Child_Update; both hold the stored form
        /// from the setter, so equality is checked on the same form.
        /// </summary>
        private static readonly PropertyInfo<DateTime> NewTransactionDateProperty =
                    RegisterProperty<DateTime>(c => c.NewTransactionDate);
        public DateTime NewTransactionDate
        {
            get { return GetProperty(NewTransactionDateProperty).ToLocalTime(); }
            set { SetProperty(NewTransactionDateProperty, value.ToUtc()); }
        }

        private static readonly PropertyInfo<string> MeterValidationErrorMsgProperty =
        RegisterProperty<string>(c => c.MeterValidationErrorMsg);
        public string MeterValidationErrorMsg
        {
            get { return GetProperty(MeterValidationErrorMsgProperty); }
            set { SetProperty(MeterValidationErrorMsgProperty, value); }
        }

        public static readonly PropertyInfo<AssetMeterTransaction> LastAssetMeterTransactionProperty =
        RegisterProperty<AssetMeterTransaction>(c => c.LastAssetMeterTransaction);
        public AssetMeterTransaction LastAssetMeterTransaction
        {
            get { return GetProperty(LastAssetMeterTransactionProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
                    RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
                    RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Example: DocumentID 42 with MeterTransactionID 17 gives the ID "42:17"; a new unsaved
        /// object shows "42:0".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", DocumentID, MeterTransactionID);
        }

        private static readonly PropertyInfo<bool> IsAssetMeterValidatedProperty =
        RegisterProperty<bool>(c => c.IsAssetMeterValidated);
        public bool IsAssetMeterValidated
        {
            get { return GetProperty(IsAssetMeterValidatedProperty); }
            set { SetProperty(IsAssetMeterValidatedProperty, value); }
        }

        #endregion

        #region ValidationRules

        /// <summary>
        /// MeterTypeID must be at least 1, so 0 makes the object invalid and 1 passes.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>
               (MeterTypeIDProperty, 1));
        }

        #endregion
    }
}
