/*
 * Represents one meter reading attached to a fuel transaction, as a child object that keeps both
 * its stored values (Reading, TransactionDate) and pending ones (NewReading, NewTransactionDate).
 * Fetch loads a row into both sets, and FuelMeterList then changes the pending set. When the
 * parent saves, Child_Insert creates an AssetMeterTransaction from the stored values and links it
 * to the transaction. Child_Update writes the pending values to the existing AssetMeterTransaction
 * when they differ. Validation messages returned by those saves collect in the parent's
 * MeterValidationErrorList, which also decides whether the link row is written. Dates are held in
 * UTC and shown in local time.
 */
using System;
using System.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Asset;
using MeterValidationError = FASTER.Business.Maintenance.MeterValidationError;

namespace FASTER.Business.Fuel
{
    [Serializable()]
    public class FuelMeter : BusinessBase<FuelMeter>
    {


        #region Business Properties
        /// <summary>
        /// Foreign key to the parent FuelTransaction; Child_Insert and Child_Update overwrite it
        /// with the parent's TransactionID, and together with MeterTransactionID it forms the
        /// identity returned by GetIdValue.
        /// </summary>
        private static PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(c => c.TransactionID);
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
            set { SetProperty(TransactionIDProperty, value); }
        }

        /// <summary>
        /// Id of the AssetMeterTransaction this reading is stored as; it stays 0 on a new meter
        /// until Child_Insert saves one and gets back a nonzero id.
        /// </summary>
        private static PropertyInfo<int> MeterTransactionIDProperty = RegisterProperty<int>(c => c.MeterTransactionID);
        public int MeterTransactionID
        {
            get { return GetProperty(MeterTransactionIDProperty); }
            set { SetProperty(MeterTransactionIDProperty, value); }
        }

        private static PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(c => c.MeterTypeID);
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        /// <summary>
        /// Stored reading; a new meter sends this value on insert, and Child_Update compares it
        /// with NewReading to decide whether to save. The MinValue rule keeps it at 0 or more.
        /// </summary>
        private static PropertyInfo<int> ReadingProperty = RegisterProperty<int>(c => c.Reading);
        public int Reading
        {
            get { return GetProperty(ReadingProperty); }
            set { SetProperty(ReadingProperty, value); }
        }

        private static PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        private static PropertyInfo<int> ActualReadingProperty = RegisterProperty<int>(c => c.ActualReading);
        public int ActualReading
        {
            get { return GetProperty(ActualReadingProperty); }
            set { SetProperty(ActualReadingProperty, value); }
        }

        private static PropertyInfo<int> MaxLimitProperty = RegisterProperty<int>(c => c.MaxLimit);
        public int MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
            set { SetProperty(MaxLimitProperty, value); }
        }

        private static PropertyInfo<int> MeterIDProperty = RegisterProperty<int>(c => c.MeterID);
        public int MeterID
        {
            get { return GetProperty(MeterIDProperty); }
            set { SetProperty(MeterIDProperty, value); }
        }

        /// <summary>
        /// Pending reading; Fetch sets it equal to Reading, so it differs only after
        /// FuelMeterList.UpdateNewReading assigns a new value.
        /// </summary>
        private static PropertyInfo<int> NewReadingProperty = RegisterProperty<int>(c => c.NewReading);
        public int NewReading
        {
            get { return GetProperty(NewReadingProperty); }
            set { SetProperty(NewReadingProperty, value); }
        }

        private static PropertyInfo<int> MeterSourceIDProperty = RegisterProperty<int>(c => c.MeterSourceID);
        public int MeterSourceID
        {
            get { return GetProperty(MeterSourceIDProperty); }
            set { SetProperty(MeterSourceIDProperty, value); }
        }

        private static PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        public DateTime TransactionDate
        {
            // The value is kept in UTC: the setter converts with ToUtc and the getter converts
            // back with ToLocalTime, while Child_Update compares the raw UTC values read through
            // ReadProperty.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, Function.ToUtc(value)); }
        }

        private static PropertyInfo<DateTime> NewTransactionDateProperty = RegisterProperty<DateTime>(c => c.NewTransactionDate);
        /// <summary>
        /// Pending date, stored in UTC like TransactionDate; Fetch loads it from the same column,
        /// and Child_Update sends it to the asset meter transaction when it or NewReading has
        /// changed.
        /// </summary>
        public DateTime NewTransactionDate
        {
            get { return Function.ToLocalTime(GetProperty(NewTransactionDateProperty)); }
            set { SetProperty(NewTransactionDateProperty, Function.ToUtc(value)); }
        }

        private static PropertyInfo<Boolean> IsValidFuelMeterProperty = RegisterProperty<Boolean>(c => c.IsValidFuelMeter);
        public Boolean IsValidFuelMeter
        {
            get { return GetProperty(IsValidFuelMeterProperty); }
            set { SetProperty(IsValidFuelMeterProperty, value); }
        }

        private static PropertyInfo<Boolean> IsOverrideProperty = RegisterProperty<Boolean>(c => c.IsOverride);
        /// <summary>
        /// Copied onto the AssetMeterTransaction on both insert and update.
        /// </summary>
        public Boolean IsOverride
        {
            get { return GetProperty(IsOverrideProperty); }
            set { SetProperty(IsOverrideProperty, value); }
        }

        private static PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
            set { SetProperty(DepartmentIDProperty, value); }
        }

        private static PropertyInfo<int> OffsetProperty = RegisterProperty<int>(c => c.Offset);
        public int Offset
        {
            get { return GetProperty(OffsetProperty); }
            set { SetProperty(OffsetProperty, value); }
        }

        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// When true, Child_Update does not add the returned validation message to the parent's
        /// error list even if one comes back.
        /// </summary>
        private static PropertyInfo<Boolean> ValidationOptionSelectedProperty = RegisterProperty<Boolean>(c => c.ValidationOptionSelected);
        public Boolean ValidationOptionSelected
        {
            get { return GetProperty(ValidationOptionSelectedProperty); }
            set { SetProperty(ValidationOptionSelectedProperty, value); }
        }

        /// <summary>
        /// Sent to the AssetMeterTransaction before its save and then replaced by the message that
        /// transaction holds after Save.
        /// </summary>
        private static PropertyInfo<string> MeterValidationErrorMsgProperty = RegisterProperty<string>(c => c.MeterValidationErrorMsg);
        public string MeterValidationErrorMsg
        {
            get { return GetProperty(MeterValidationErrorMsgProperty); }
            set { SetProperty(MeterValidationErrorMsgProperty, value); }
        }

        public static readonly PropertyInfo<AssetMeterTransaction> LastAssetMeterTransactionProperty = RegisterProperty<AssetMeterTransaction>(c => c.LastAssetMeterTransaction);
        /// <summary>
        /// Gets the last valid AssetMeterTransaction (for validation purposes)
        /// </summary>
        public AssetMeterTransaction LastAssetMeterTransaction
        {
            get { return GetProperty(LastAssetMeterTransactionProperty); }
        }
        #endregion

        #region Business Methods

        /// <summary>
        /// Joins the two ids with a colon, so TransactionID 12 and MeterTransactionID 345 give
        /// "12:345". A meter whose ids are both still 0 gives "0:0".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(TransactionIDProperty), ReadProperty(MeterTransactionIDProperty));
        }
        #endregion

        #region Validation Rules
        /// <summary>
        /// MeterTypeID must be at least 1 and Reading at least 0; both rules are checked through
        /// CSLA's BusinessRules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(MeterTypeIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(ReadingProperty, 0));
        }
        #endregion

        #region Authorization Rules
        /// <summary>
        /// Private so that instances come only from the DataPortal factory methods below.
        /// </summary>
        private FuelMeter() { /* Require use of factory methods */ }
        /// <summary>
        /// No authorization rules are registered, and each Can method returns true.
        /// </summary>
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
        /// CreateChild runs the parameterless Child_Create, so the object starts new with default
        /// values.
        /// </summary>
        internal static FuelMeter NewFuelMeter()
        {
            return DataPortal.CreateChild<FuelMeter>();
        }

        /// <summary>
        /// CreateChild with a reader runs Child_Create(NullableDataReader), so the object comes
        /// back loaded from the current row and marked old.
        /// </summary>
        internal static FuelMeter NewFuelMeter(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<FuelMeter>(rdr);
        }

        /// <summary>
        /// The Criteria carries both ids into Child_Fetch.
        /// </summary>
        internal static FuelMeter GetFuelMeter(int transactionID, int meterTransactionID)
        {
            return DataPortal.FetchChild<FuelMeter>(new Criteria(transactionID, meterTransactionID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// TransactionID starts at 0 and is replaced with the parent's id when Child_Insert runs.
        /// </summary>
        protected override void Child_Create()
        {
            // do nothing leave defaults upon entity object use

            LoadProperty(TransactionIDProperty, 0);
        }

        /// <summary>
        /// Defaults are applied first and Fetch then overwrites them from the row. Fetch's MarkOld
        /// makes the object count as existing, so a later save goes to Child_Update rather than
        /// Child_Insert.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }

        /// <summary>
        /// Immutable pair of ids passed through the data portal; it is serializable so it can
        /// travel with the fetch request.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _transactionID;
            public int TransactionID
            {
                get { return _transactionID; }
            }

            private readonly int _meterTransactionID;
            public int MeterTransactionID
            {
                get { return _meterTransactionID; }
            }

            public Criteria(int transactionID, int meterTransactionID)
            {
                _transactionID = transactionID;
                _meterTransactionID = meterTransactionID;
            }
        }


        /// <summary>
        /// Only the transaction id is passed to Inventory.FuelMeterGet, and only the first row read
        /// is loaded. If no row comes back, the object keeps its defaults.
        /// </summary>
        private void Child_Fetch(FuelMeter.Criteria criteria)
        {
            Logger.Info("FuelMeter Child_Fetch");

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelMeterGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_TransactionID", criteria.TransactionID));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads every column by name, so each must be present in the result set; NewReading and
        /// NewTransactionDate start as the stored reading and date until UpdateNewReading sets
        /// them.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            Logger.Info("FuelMeter Fetch");

            LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
            LoadProperty(MeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(MeterSourceIDProperty, rdr.GetInt32("MeterSourceID"));
            LoadProperty(ReadingProperty, rdr.GetInt32("Reading"));
            LoadProperty(NewReadingProperty, rdr.GetInt32("Reading"));
            LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
            LoadProperty(MaxLimitProperty, rdr.GetInt32("MaxLimit"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(NewTransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(IsValidFuelMeterProperty, rdr.GetBoolean("IsValid"));
            LoadProperty(IsOverrideProperty, rdr.GetBoolean("IsOverride"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(OffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));

            // Marks the loaded object as existing and not dirty, so loading alone does not
            // register as an edit.
            this.MarkOld();
        }

        /// <summary>
        /// Saves a new AssetMeterTransaction built from the stored reading and date. If it gets an
        /// id, it writes the link row through Inventory.FuelMeterInsert; if not, it records the
        /// returned message on the parent.
        /// </summary>
        private void Child_Insert(FuelTransaction parent)
        {
            Logger.Info("FuelMeter Child_Insert");

            // set FK
            LoadProperty(TransactionIDProperty, parent.TransactionID);

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                AssetMeterTransaction assetMeterTransaction = null;
                try
                {
                    assetMeterTransaction = AssetMeterTransaction.NewAssetMeterTransaction();
                    // Reading and TransactionDate, not the pending New values, are used here,
                    // because a new meter is filled through FuelMeterList.Add, which sets only the
                    // stored values.
                    assetMeterTransaction.MeterID = ReadProperty(MeterIDProperty);
                    assetMeterTransaction.MeterSourceID = ReadProperty(MeterSourceIDProperty);
                    assetMeterTransaction.Reading = ReadProperty(ReadingProperty);
                    assetMeterTransaction.TransactionDate = TransactionDate;
                    assetMeterTransaction.IsValidMeterTransaction = ReadProperty(IsValidFuelMeterProperty);
                    assetMeterTransaction.IsOverride = ReadProperty(IsOverrideProperty);
                    assetMeterTransaction.DepartmentID = ReadProperty(DepartmentIDProperty);
                    assetMeterTransaction.Offset = ReadProperty(OffsetProperty);

                    // validation in FuelTransaction parent/list instead                    
                    assetMeterTransaction.IsValidationErrorInList = true;
                    
                    assetMeterTransaction.ValidationOptionSelected = ReadProperty(ValidationOptionSelectedProperty);
                    assetMeterTransaction.MeterValidationErrorMsg = ReadProperty(MeterValidationErrorMsgProperty);

                    // Save returns the saved instance, which must be reassigned to read the
                    // MeterTransactionID and message it produced.
                    assetMeterTransaction = assetMeterTransaction.Save();

                    MeterValidationErrorMsg = assetMeterTransaction.MeterValidationErrorMsg;

                    // A MeterTransactionID of 0 after the save means no meter transaction was
                    // stored. In that case the returned message is recorded against this MeterID
                    // on the parent instead.
                    if (assetMeterTransaction.MeterTransactionID != 0)
                    {
                        LoadProperty(MeterTransactionIDProperty, assetMeterTransaction.MeterTransactionID);
                    }
                    else
                    {
                        // The parent's error list is created on first use, so null means no meter
                        // of this parent has reported an error yet.
                        if (parent.MeterValidationErrorList == null)
                        {
                            parent.MeterValidationErrorList = new System.Collections.Generic.List<MeterValidationError>();
                        }

                        parent.MeterValidationErrorList.Add(new MeterValidationError(ReadProperty(MeterIDProperty), assetMeterTransaction.MeterValidationErrorMsg));
                    }
                }
                catch (System.Exception exc)
                {
                    // Any failure while building or saving the asset meter transaction is rethrown
                    // wrapped with the FuelMeterNew message and this object.
                    throw new DataPortalException(ExceptionResources.FuelMeterNew, exc, this);
                }

                // The link row is written only while the parent's error list is still null. Once
                // any meter of the same parent has added an error, this meter and later ones skip
                // FuelMeterInsert.
                if (parent.MeterValidationErrorList == null)
                {
                    using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelMeterInsert"))
                    {
                        cmd.Parameters.Add(connMgr.CreateParameter("@p_MeterTransactionID", ReadProperty(MeterTransactionIDProperty)));
                        cmd.Parameters.Add(connMgr.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
                        // The affected row count is checked, and problems are reported with the
                        // FuelMeterNew message.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelMeterNew, this);
                    }
                } 
            }

            // Reached whether or not the link row was written, so the meter counts as saved in
            // either case.
            this.MarkOld();
        }

        /// <summary>
        /// Pushes pending values onto the existing AssetMeterTransaction when they differ from the
        /// stored ones. A returned validation message goes to the parent unless
        /// ValidationOptionSelected is set.
        /// </summary>
        private void Child_Update(FuelTransaction parent)
        {
            Logger.Info("FuelMeter Child_Update");

            // Compares the stored reading and UTC date with the values set by UpdateNewReading; a
            // meter never given new values still holds the stored ones and so is left unchanged.
            if (!ReadProperty(ReadingProperty).Equals(ReadProperty(NewReadingProperty)) || !ReadProperty(TransactionDateProperty).Equals(ReadProperty(NewTransactionDateProperty)))
            {
                // set FK
                LoadProperty(TransactionIDProperty, parent.TransactionID);

                using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    AssetMeterTransaction assetMeterTransaction = null;
                    try
                    {
                        // Loads the existing asset meter transaction by its id. NewReading and
                        // NewTransactionDate replace its reading and date, while this object's own
                        // Reading and TransactionDate stay as loaded.
                        assetMeterTransaction = AssetMeterTransaction.Get(ReadProperty(MeterTransactionIDProperty));
                        assetMeterTransaction.MeterID = ReadProperty(MeterIDProperty);
                        assetMeterTransaction.Offset = ReadProperty(OffsetProperty);
                        assetMeterTransaction.Reading = ReadProperty(NewReadingProperty);
                        assetMeterTransaction.IsValidMeterTransaction = ReadProperty(IsValidFuelMeterProperty);
                        assetMeterTransaction.IsOverride = ReadProperty(IsOverrideProperty);
                        assetMeterTransaction.TransactionDate = NewTransactionDate;
                        assetMeterTransaction.DepartmentID = ReadProperty(DepartmentIDProperty);

                        // validation only used in if not an existing FT then (FT meter validations take precedence)
                        assetMeterTransaction.IsValidationErrorInList = true;
                        assetMeterTransaction.ValidationOptionSelected = ReadProperty(ValidationOptionSelectedProperty);
                        assetMeterTransaction.MeterValidationErrorMsg = ReadProperty(MeterValidationErrorMsgProperty);

                        assetMeterTransaction = assetMeterTransaction.Save();

                        MeterValidationErrorMsg = assetMeterTransaction.MeterValidationErrorMsg;

                        // Unlike Child_Insert, failure is judged by a non-empty message rather
                        // than a zero id. A message is ignored when the validation option was
                        // selected.
                        if (!string.IsNullOrEmpty(assetMeterTransaction.MeterValidationErrorMsg) && !ReadProperty(ValidationOptionSelectedProperty))
                        {
                            if (parent.MeterValidationErrorList == null)
                            {
                                parent.MeterValidationErrorList = new System.Collections.Generic.List<MeterValidationError>();
                            }

                            parent.MeterValidationErrorList.Add(new MeterValidationError(ReadProperty(MeterIDProperty), assetMeterTransaction.MeterValidationErrorMsg));
                        }
                    }
                    catch (Exception exc)
                    {
                        // Errors are rethrown wrapped with the FuelMeterUpdateAssetMeterUpdate
                        // message and this object.
                        throw new DataPortalException(ExceptionResources.FuelMeterUpdateAssetMeterUpdate, exc, this);
                    }
                }
            }

            // Reached whether or not anything was saved, so an unchanged meter is simply marked
            // clean.
            this.MarkOld();
        }
        #endregion
    }
}
