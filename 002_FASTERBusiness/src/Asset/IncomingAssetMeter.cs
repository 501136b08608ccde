/*
 * Holds one meter of an incoming asset as a CSLA child object: its reading settings, flags and
 * audit fields, loaded from the faster.AssetMeterGet procedure and saved through AssetMeterInsert
 * and AssetMeterUpdate. A parent list calls Insert or Update with the asset's ID, and both first
 * call SetValues to add the shared parameters. After a save, the meter's readings are mirrored as
 * AssetMeterTransaction records: an acquire reading at the save time, trimmed to the whole minute,
 * and an actual reading one minute later. When the two readings are equal, a single transaction is
 * used.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Csla;
using Csla.Data;
using System.Security.Permissions;
using Csla.Serialization;
using Csla.Rules.CommonRules;
using Csla.Security;

using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Asset;
namespace FASTER.Business.Asset
{
    /// <summary>
    /// A saved instance comes from the reader constructor, which marks it as an existing child; new
    /// instances come from the data portal create methods.
    /// </summary>
    [Serializable()]
    public class IncomingAssetMeter : BusinessBase<IncomingAssetMeter>
    {
        // #region Business Methods
        private static readonly PropertyInfo<int> IncomingAssetMeterIDProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("IncomingAssetMeterID", "Incoming Asset Meter ID"));
        public int IncomingAssetMeterID
        {
            get { return GetProperty(IncomingAssetMeterIDProperty); }
        }
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }
        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("MeterTypeID", "Meter Type ID"));
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(IncomingAssetMeter), new PropertyInfo<string>("MeterDesc", "Meter Description"));
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }
        /// <summary>
        /// Nullable, so an empty MaxLimit column loads as null instead of 0.
        /// </summary>
        private static readonly PropertyInfo<int?> MaxLimitProperty = RegisterProperty<int?>(typeof(IncomingAssetMeter), new PropertyInfo<int?>("MaxLimit", "Max Limit"));
        public int? MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
            set { SetProperty(MaxLimitProperty, value); }
        }
        /// <summary>
        /// Insert and Update compare ActualReading with AcquireReading to decide whether one meter
        /// transaction or two is written.
        /// </summary>
        private static readonly PropertyInfo<int> ActualReadingProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("ActualReading", "Actual Reading"));
        public int ActualReading
        {
            get { return GetProperty(ActualReadingProperty); }
            set { SetProperty(ActualReadingProperty, value); }
        }
        private static readonly PropertyInfo<int> AcquireReadingProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("AcquireReading", "Acquire Reading"));
        public int AcquireReading
        {
            get { return GetProperty(AcquireReadingProperty); }
            set { SetProperty(AcquireReadingProperty, value); }
        }
        private static readonly PropertyInfo<int> BeginFYReadingProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("BeginFYReading", "Begin F Y Reading"));
        public int BeginFYReading
        {
            get { return GetProperty(BeginFYReadingProperty); }
            set { SetProperty(BeginFYReadingProperty, value); }
        }
        private static readonly PropertyInfo<int> DigitProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("Digit", "Digit"));
        public int Digit
        {
            get { return GetProperty(DigitProperty); }
            set { SetProperty(DigitProperty, value); }
        }
        private static readonly PropertyInfo<int> MeterLifeExpectancyProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("MeterLifeExpectancy", "Meter Life Expectancy"));
        public int MeterLifeExpectancy
        {
            get { return GetProperty(MeterLifeExpectancyProperty); }
            set { SetProperty(MeterLifeExpectancyProperty, value); }
        }
        private static readonly PropertyInfo<int> MeterOffsetProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("MeterOffset", "Meter Offset"));
        public int MeterOffset
        {
            get { return GetProperty(MeterOffsetProperty); }
            set { SetProperty(MeterOffsetProperty, value); }
        }
        /// <summary>
        /// Loaded from the LifeToDate column. Like the other to-date totals it is nullable, and
        /// SetValues does not send it.
        /// </summary>
        private static readonly PropertyInfo<int?> MeterLifeToDateProperty = RegisterProperty<int?>(typeof(IncomingAssetMeter), new PropertyInfo<int?>("MeterLifeToDate", "Meter Life To Date"));
        public int? MeterLifeToDate
        {
            get { return GetProperty(MeterLifeToDateProperty); }
            set { SetProperty(MeterLifeToDateProperty, value); }
        }
        private static readonly PropertyInfo<int?> MeterYearToDateProperty = RegisterProperty<int?>(typeof(IncomingAssetMeter), new PropertyInfo<int?>("MeterYearToDate", "Meter Year To Date"));
        public int? MeterYearToDate
        {
            get { return GetProperty(MeterYearToDateProperty); }
            set { SetProperty(MeterYearToDateProperty, value); }
        }
        private static readonly PropertyInfo<int?> MeterFleetToDateProperty = RegisterProperty<int?>(typeof(IncomingAssetMeter), new PropertyInfo<int?>("MeterFleetToDate", "Meter Fleet To Date"));
        public int? MeterFleetToDate
        {
            get { return GetProperty(MeterFleetToDateProperty); }
            set { SetProperty(MeterFleetToDateProperty, value); }
        }
        /// <summary>
        /// Registered with a default of true, so a newly created meter starts active.
        /// </summary>
        private static readonly PropertyInfo<bool> IsActiveProperty = RegisterProperty<bool>(c => c.IsActive, "Is Active", true);
        public bool IsActive
        {
            get { return GetProperty(IsActiveProperty); }
            set { SetProperty(IsActiveProperty, value); }
        }
        /// <summary>
        /// Holds the value as loaded; the getter passes it through Function.ToLocalTime.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(IncomingAssetMeter), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(IncomingAssetMeter), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        /// <summary>
        /// Overwritten with the current user's ID on every save, by SetValues.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(IncomingAssetMeter), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        private static readonly PropertyInfo<bool> IsRequiredWorkOrderProperty = RegisterProperty<bool>(c => c.IsRequiredWorkOrder);
        public bool IsRequiredWorkOrder
        {
            get { return GetProperty(IsRequiredWorkOrderProperty); }
            set { SetProperty(IsRequiredWorkOrderProperty, value); }
        }
        private static readonly PropertyInfo<bool> IsRequiredFuelProperty = RegisterProperty<bool>(c => c.IsRequiredFuel);
        public bool IsRequiredFuel
        {
            get { return GetProperty(IsRequiredFuelProperty); }
            set { SetProperty(IsRequiredFuelProperty, value); }
        }
        private static readonly PropertyInfo<bool> IsRequiredTelematicsProperty = RegisterProperty<bool>(c => c.IsRequiredTelematics);
        public bool IsRequiredTelematics
        {
            get { return GetProperty(IsRequiredTelematicsProperty); }
            set { SetProperty(IsRequiredTelematicsProperty, value); }
        }
        private static readonly PropertyInfo<bool> ValidateOnImportProperty = RegisterProperty<bool>(c => c.ValidateOnImport);
        public bool ValidateOnImport
        {
            get { return GetProperty(ValidateOnImportProperty); }
            set { SetProperty(ValidateOnImportProperty, value); }
        }

        // #endregion

        protected override void AddBusinessRules()
        {
            // A new meter's MeterTypeID is 0, so this rule stays broken until a type ID of 1 or
            // more is set.
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(MeterTypeIDProperty, 1));          
        }

        // #region Constructors

        //Factory methods must be used
        private IncomingAssetMeter() { } //prevent direct creation

        /// <summary>
        /// Used by the list loader for each row: MarkAsChild lets the parent list save it. MarkOld
        /// after Fetch clears the new and dirty state, so an unedited row is skipped on update.
        /// </summary>
        internal IncomingAssetMeter(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }

        // #endregion

        // #region CommonOverrides

        protected override object GetIdValue()
        {
            // The identity is "AssetID:MeterTypeID", for example "42:3". Two meters with the same
            // asset and type share an identity even when their MeterIDs differ.
            return string.Format("{0}:{1}", ReadProperty(AssetIDProperty), ReadProperty(MeterTypeIDProperty));
        }
        // #endregion

        // #region Object Authorization

        public static bool CanAddObject()
        {
            // Returns true unconditionally, like the other three Can methods, so the
            // SecurityException branches in the factories are not reached.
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
        // #endregion

        // #region Factory Methods

        public static IncomingAssetMeter NewIncomingAssetMeter()
        {
            // Root create through the data portal, which runs DataPortal_Create.
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetMeter"));
            }
            return DataPortal.Create<IncomingAssetMeter>();
        }

        /// <summary>
        /// Child create, which runs Child_Create.
        /// </summary>
        public static IncomingAssetMeter NewChildIncomingAssetMeter()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetMeter"));
            }
            return DataPortal.CreateChild<IncomingAssetMeter>();
        }

        /// <summary>
        /// The argument is a MeterID, not an asset ID, and is passed as the fetch criteria.
        /// </summary>
        public static IncomingAssetMeter Get(int assetMeterID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IncomingAssetMeter"));
            }
            return DataPortal.Fetch<IncomingAssetMeter>(assetMeterID);
        }

        // #endregion

        // #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Records the creator from the current identity, cast to the application's identity
            // type, and then runs the object rules.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// RunLocal keeps the child create on the client, because it needs no database access.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager conMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = conMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(conMgr.CreateParameter("@p_MeterID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // If no row comes back, a DataPortalException with the AssetMeterGet
                        // message is thrown.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the properties with LoadProperty, which skips rules and dirty
        /// tracking. Several column names differ from the property names.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(IncomingAssetMeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));

            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
            LoadProperty(MaxLimitProperty, rdr.GetNullableInt32("MaxLimit"));
            LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty(AcquireReadingProperty, rdr.GetInt32("AcquireReading"));
            LoadProperty(BeginFYReadingProperty, rdr.GetInt32("BeginFYReading"));
            LoadProperty(DigitProperty, rdr.GetInt32("Digit"));
            // The LifeExpectancy, Offset, LifeToDate, YearToDate and FleetToDate columns map to
            // the Meter-prefixed properties.
            LoadProperty(MeterLifeExpectancyProperty, rdr.GetInt32("LifeExpectancy"));
            LoadProperty(MeterOffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(MeterLifeToDateProperty, rdr.GetNullableInt32("LifeToDate"));
            LoadProperty(MeterYearToDateProperty, rdr.GetNullableInt32("YearToDate"));
            LoadProperty(MeterFleetToDateProperty, rdr.GetNullableInt32("FleetToDate"));
            LoadProperty(IsActiveProperty, rdr.GetBoolean("IsActive"));
            LoadProperty(IsRequiredWorkOrderProperty, rdr.GetBoolean("IsRequiredWorkOrder"));
            LoadProperty(IsRequiredFuelProperty, rdr.GetBoolean("IsRequiredFuel"));
            LoadProperty(IsRequiredTelematicsProperty, rdr.GetBoolean("IsRequiredTelematics"));
            LoadProperty(ValidateOnImportProperty, rdr.GetBoolean("ValidateOnImport"));

            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
        }

        /// <summary>
        /// Saves a new meter under the given asset and writes back the generated ID and dates. It
        /// then creates the initial meter transactions.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            using (ZennotiaConnectionManager conMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = conMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterInsert"))
                {

                    // SetValues must run first: it adds the shared parameters, including the
                    // @p_ModifiedDate output read a few lines below.
                    SetValues(conMgr, cmd);
                    cmd.Parameters.Add(conMgr.CreateOutParameter("@p_MeterID", DbType.Int32));
                    cmd.Parameters.Add(conMgr.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // The parent's asset ID is used here, not this object's AssetID property.
                    cmd.Parameters.Add(conMgr.CreateParameter("@p_AssetID", incomingAssetID));
                    cmd.Parameters.Add(conMgr.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    // The affected-row count is passed to Function.CheckRowsAffected together with
                    // the AssetMeterNew message, before any output parameter is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetMeterNew, this);
                    LoadProperty(IncomingAssetMeterIDProperty, (int)cmd.Parameters["@p_MeterID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // This output parameter was added by SetValues, not by Insert.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // Converts the created date to local time and drops the seconds and
                    // milliseconds. For example, 14:37:52.480 becomes 14:37:00.000.
                    DateTime tmpCreatedDate = Function.ToLocalTime(((DateTime)cmd.Parameters["@p_CreatedDate"].Value));
                    tmpCreatedDate = tmpCreatedDate.AddSeconds(-tmpCreatedDate.Second).AddMilliseconds(-tmpCreatedDate.Millisecond);
                    // Example: with acquire 100 and actual 150, transactions 100 at 14:37 and 150
                    // at 14:38 are written. With both equal to 150, only one transaction, 150 at
                    // 14:37, is written.
                    if (ActualReading != AcquireReading)
                    {
                        MeterTransactionInsert(tmpCreatedDate, incomingAssetID, (int)cmd.Parameters["@p_MeterID"].Value, ReadProperty(AcquireReadingProperty));
                        MeterTransactionInsert(tmpCreatedDate.AddMinutes(1), incomingAssetID, (int)cmd.Parameters["@p_MeterID"].Value, ReadProperty(ActualReadingProperty));
                    }
                    else
                        MeterTransactionInsert(tmpCreatedDate, incomingAssetID, (int)cmd.Parameters["@p_MeterID"].Value, ReadProperty(ActualReadingProperty));
                }
            }
        }

        /// <summary>
        /// Creates and saves one meter transaction for this meter with a fixed set of defaults:
        /// offset 0, not an override, and marked valid and validated.
        /// </summary>
        private void MeterTransactionInsert(DateTime createdDate, int assetID, int meterID, int reading)
        {
            AssetMeterTransaction meterTransaction = AssetMeterTransaction.NewAssetMeterTransaction();
            meterTransaction.MeterID = meterID;
            // The source ID is looked up by the meter-reading source description held in
            // StringResources.
            meterTransaction.MeterSourceID = IXLATOMeterSourceInfo.GetMeterSourceID(StringResources.MeterReadingAssetMeterSourceDesc);
            meterTransaction.Reading = reading;
            meterTransaction.IsValidMeterTransaction = true;
            meterTransaction.IsOverride = false;
            // The transaction takes the asset's department, looked up from the asset ID.
            meterTransaction.DepartmentID = TLDepartmentInfo.GetAssetDepartmentID(assetID);
            meterTransaction.Offset = 0;
            meterTransaction.TransactionDate = createdDate;
            meterTransaction.IsValidated = true;
            // Save returns a new instance, so the result replaces the local reference.
            meterTransaction = meterTransaction.Save();
        }

        /// <summary>
        /// Adds the parameters shared by insert and update. MeterDesc, MaxLimit and the to-date
        /// totals are not among them.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Stamped before the parameter below reads it, so each save records the current user
            // as modifier.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ActualReading", ReadProperty(ActualReadingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireReading", ReadProperty(AcquireReadingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BeginFYReading", ReadProperty(BeginFYReadingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Digit", ReadProperty(DigitProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LifeExpectancy", ReadProperty(MeterLifeExpectancyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Offset", ReadProperty(MeterOffsetProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_IsActive", ReadProperty(IsActiveProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // Output parameter that Insert and Update both read back into ModifiedDate after
            // execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            // Passes the current identity's name to the procedure.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredWorkOrder", ReadProperty(IsRequiredWorkOrderProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredFuel", ReadProperty(IsRequiredFuelProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredTelematics", ReadProperty(IsRequiredTelematicsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ValidateOnImport", ReadProperty(ValidateOnImportProperty)));
        }

        /// <summary>
        /// Saves the meter and then brings its existing transactions in line with the current
        /// acquire and actual readings. The save time, trimmed to the minute, is used as the new
        /// transaction time.
        /// </summary>
        internal void Update(int incomingAssetID)
        {
            using (ZennotiaConnectionManager conMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = conMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterUpdate"))
                {
                    DateTime tmpModifiedDate;
                    bool isFirstMeterTransactionUpdated = false;
                    bool isSecondMeterTransactionUpdated = false;

                    SetValues(conMgr, cmd);
                    // Identifies the row by the loaded MeterID; the asset ID argument is only used
                    // if a transaction has to be inserted.
                    cmd.Parameters.Add(conMgr.CreateParameter("@p_MeterID", ReadProperty(IncomingAssetMeterIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetMeterUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // Same minute trim as in Insert, applied here to the returned modified date.
                    tmpModifiedDate = Function.ToLocalTime(((DateTime)cmd.Parameters["@p_ModifiedDate"].Value));
                    tmpModifiedDate = tmpModifiedDate.AddSeconds(-tmpModifiedDate.Second).AddMilliseconds(-tmpModifiedDate.Millisecond);

                    // Loads the meter's existing transactions. Lists with zero entries or more
                    // than two are left untouched.
                    AssetMeterTransactionInfoList assetMeterTransactionInfoList = AssetMeterTransactionInfoList.GetInfoList(IncomingAssetMeterID, false);
                    if (assetMeterTransactionInfoList != null && assetMeterTransactionInfoList.Count > 0)
                    {
                        // Two transactions: the earlier-dated one holds the acquire reading, and
                        // the later one holds the actual reading.
                        if (assetMeterTransactionInfoList.Count == 2)
                        {
                            // Entry 0 is earlier here, so it is the acquire transaction and entry
                            // 1 is the actual transaction.
                            if (assetMeterTransactionInfoList[0].TransactionDate < assetMeterTransactionInfoList[1].TransactionDate)
                            {
                                if (AcquireReading != assetMeterTransactionInfoList[0].Reading)
                                {
                                    MeterTransactionUpdate(tmpModifiedDate, assetMeterTransactionInfoList[0].MeterTransactionID, AcquireReading);
                                    isFirstMeterTransactionUpdated = true;
                                }
                                if (ActualReading != assetMeterTransactionInfoList[1].Reading)
                                {
                                    MeterTransactionUpdate(tmpModifiedDate.AddMinutes(1), assetMeterTransactionInfoList[1].MeterTransactionID, ActualReading);
                                    isSecondMeterTransactionUpdated = true;
                                }
                                // When only one reading changed, the other transaction still gets
                                // its date moved. Example: with the actual reading changed and the
                                // acquire reading unchanged, the actual transaction moves to T+1
                                // and the acquire transaction to T. This keeps the pair one minute
                                // apart.
                                if (!isSecondMeterTransactionUpdated && isFirstMeterTransactionUpdated) //different by date but same by reading  
                                    MeterTransactionDateUpdate(tmpModifiedDate.AddMinutes(1), assetMeterTransactionInfoList[1]);
                                else if (!isFirstMeterTransactionUpdated && isSecondMeterTransactionUpdated) //different by date but same by reading 
                                    MeterTransactionDateUpdate(tmpModifiedDate, assetMeterTransactionInfoList[0]);
                            }
                            else
                            {
                                // Same as above with the entries swapped, because entry 1 is the
                                // earlier, acquire transaction.
                                if (AcquireReading != assetMeterTransactionInfoList[1].Reading)
                                {
                                    MeterTransactionUpdate(tmpModifiedDate, assetMeterTransactionInfoList[1].MeterTransactionID, AcquireReading);
                                    isFirstMeterTransactionUpdated = true;
                                }
                                if (ActualReading != assetMeterTransactionInfoList[0].Reading)
                                {
                                    MeterTransactionUpdate(tmpModifiedDate.AddMinutes(1), assetMeterTransactionInfoList[0].MeterTransactionID, ActualReading);
                                    isSecondMeterTransactionUpdated = true;
                                }
                                if (!isSecondMeterTransactionUpdated && isFirstMeterTransactionUpdated) //different by date but same by reading  
                                    MeterTransactionDateUpdate(tmpModifiedDate.AddMinutes(1), assetMeterTransactionInfoList[0]);
                                else if (!isFirstMeterTransactionUpdated && isSecondMeterTransactionUpdated) //different by date but same by reading 
                                    MeterTransactionDateUpdate(tmpModifiedDate, assetMeterTransactionInfoList[1]);
                            }

                            // The flags are cleared after the two-transaction branch and are not
                            // read again afterwards.
                            isFirstMeterTransactionUpdated = false;
                            isSecondMeterTransactionUpdated = false;
                        }
                        else if (assetMeterTransactionInfoList.Count == 1)
                        {
                            // One transaction: if the readings now differ, it becomes the acquire
                            // reading at T and a new actual transaction is added at T+1. Otherwise
                            // it takes the actual reading at T.
                            if (ActualReading != AcquireReading)
                            {
                                MeterTransactionUpdate(tmpModifiedDate, assetMeterTransactionInfoList[0].MeterTransactionID, AcquireReading);
                                // @p_MeterID is an input parameter here, so its value is this
                                // meter's existing ID.
                                MeterTransactionInsert(tmpModifiedDate.AddMinutes(1), incomingAssetID, (int)cmd.Parameters["@p_MeterID"].Value, ActualReading);
                            }
                            else
                                MeterTransactionUpdate(tmpModifiedDate, assetMeterTransactionInfoList[0].MeterTransactionID, ActualReading);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the transaction, sets both its reading and its date, and saves it.
        /// </summary>
        private void MeterTransactionUpdate(DateTime modifiedDate, int meterTransactionID, int reading)
        {
            AssetMeterTransaction meterTransaction = AssetMeterTransaction.Get(meterTransactionID);
            meterTransaction.Reading = reading;
            meterTransaction.TransactionDate = modifiedDate;
            meterTransaction = meterTransaction.Save();
        }

        /// <summary>
        /// Moves only the transaction date and keeps the stored reading.
        /// </summary>
        private void MeterTransactionDateUpdate(DateTime modifiedDate, AssetMeterTransactionInfo assetMeterTransactionInfo)
        {
            AssetMeterTransaction meterTransaction = AssetMeterTransaction.Get(assetMeterTransactionInfo.MeterTransactionID);
            meterTransaction.TransactionDate = modifiedDate;
            meterTransaction = meterTransaction.Save();
        }
        // #endregion

    }
}
