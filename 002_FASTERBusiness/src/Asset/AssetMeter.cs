/*
 * Holds a single meter attached to an asset as an editable CSLA business object. The object
 * carries the meter's readings, digit count, life expectancy and per-import requirement flags.
 * Static permission checks gate the factory methods and Save, and those route through the data
 * portal to the DataPortal_* methods, which call stored procedures. Fetch loads a row and stores a
 * checksum of the loaded fields. Update and delete re-read the row first and compare that checksum
 * to detect changes made by someone else. Insert rejects a second meter of the same type on one
 * asset, writes the row, and then records an initial meter transaction for the actual reading. A
 * nested command resets begin-of-fiscal-year readings for a time zone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Web;
using Csla;
using Csla.Serialization;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable so the data portal can move instances between client and server. It also lets
    /// the nested command be transferred the same way.
    /// </summary>
    [Serializable()]
    public class AssetMeter : DeadlockRetryBusinessBase<AssetMeter>
    {
        /// <summary>
        /// Static field that is only ever assigned. Writing to it from the constructor and from
        /// OnDeserialized touches the class's statics, so the static PropertyInfo registrations
        /// below are initialised before any instance uses them.
        /// </summary>
        private static int _forceInit = 0;
        /// <summary>
        /// Deserialization does not run the private constructor, so the static field is touched
        /// here as well. This keeps property registration in place for objects rebuilt on the other
        /// side of the data portal.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

        #region  Common Properties, Behaviors & Methods

        #region  Business Properties & Methods
        //declare members
        private static readonly PropertyInfo<int> MeterIDProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("MeterID", "Meter ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("MeterTypeID", "Meter Type ID"));
        private static readonly PropertyInfo<decimal> RateOverrideProperty = RegisterProperty<decimal>(typeof(AssetMeter), new PropertyInfo<decimal>("RateOverride", "Rate Override"));
        private static readonly PropertyInfo<int> ActualReadingProperty = RegisterProperty<int>(c => c.ActualReading);
        private static readonly PropertyInfo<int> AcquireReadingProperty = RegisterProperty<int>(c => c.AcquireReading);
        private static readonly PropertyInfo<int> DigitProperty = RegisterProperty<int>(c => c.Digit);
        private static readonly PropertyInfo<int> LifeExpectancyProperty = RegisterProperty<int>(c => c.LifeExpectancy);
        private static readonly PropertyInfo<int> OffsetProperty = RegisterProperty<int>(c => c.Offset);
        private static readonly PropertyInfo<int> BeginFYReadingProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("BeginFYReading", "Begin FY Reading"));
        private static readonly PropertyInfo<int> LifeToDateProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("LifeToDate", "Life To Date"));
        private static readonly PropertyInfo<int> YearToDateProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("YearToDate", "Year To Date"));
        private static readonly PropertyInfo<int> FleetToDateProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("FleetToDate", "Fleet To Date"));
        private static readonly PropertyInfo<bool> IsActiveProperty = RegisterProperty<bool>(c => c.IsActive, "Is Active", true);
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetMeter), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetMeter), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
        private static readonly PropertyInfo<int> OriginalMeterTypeIDProperty = RegisterProperty<int>(typeof(AssetMeter), new PropertyInfo<int>("OriginalMeterID", "Original Meter ID"));
        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetMeter), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        private static readonly PropertyInfo<bool> IsRequiredWorkOrderProperty = RegisterProperty<bool>(c => c.IsRequiredWorkOrder);
        private static readonly PropertyInfo<bool> IsRequiredFuelProperty = RegisterProperty<bool>(c => c.IsRequiredFuel);
        private static readonly PropertyInfo<bool> IsRequiredTelematicsProperty = RegisterProperty<bool>(c => c.IsRequiredTelematics);
        private static readonly PropertyInfo<bool> ValidateOnImportProperty = RegisterProperty<bool>(c => c.ValidateOnImport);
        /// <summary>
        /// Public, unlike the other PropertyInfo fields. The setter of MeterSource uses
        /// LoadProperty, so changing this value does not mark the object dirty or run rules.
        /// </summary>
        public static readonly PropertyInfo<MeterSource> MeterSourceProperty = RegisterProperty<MeterSource>("MeterSource");

        //property interface
        [System.ComponentModel.DataObjectField(true, true)]
        public int MeterID
        {
            get
            {
                return GetProperty(MeterIDProperty);
            }
            private set
            {
                LoadProperty(MeterIDProperty, value);
            }
        }

        /// <summary>
        /// Part of the (asset, meter type) pair that CheckInsert and CheckUpdate keep unique.
        /// AddBusinessRules requires it to be at least 1.
        /// </summary>
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        public int MeterTypeID
        {
            get
            {
                return GetProperty(MeterTypeIDProperty);
            }
            set
            {
                SetProperty(MeterTypeIDProperty,value);
            }
        }

        public decimal RateOverride
        {
            get
            {
                return GetProperty(RateOverrideProperty);
            }
            set
            {
                SetProperty(RateOverrideProperty,value);
            }
        }

        public int ActualReading
        {
            get
            {
                return GetProperty(ActualReadingProperty);
            }
            set
            {
                SetProperty(ActualReadingProperty, value);
            }
        }

        public int AcquireReading
        {
            get
            {
                return GetProperty(AcquireReadingProperty);
            }
            set
            {
                SetProperty(AcquireReadingProperty, value);
            }
        }

        /// <summary>
        /// Number of digits on the meter. AddBusinessRules restricts it to the range 1 through 10.
        /// </summary>
        public int Digit
        {
            get
            {
                return GetProperty(DigitProperty);
            }
            set
            {
                SetProperty(DigitProperty, value);
            }
        }

        public int LifeExpectancy
        {
            get
            {
                return GetProperty(LifeExpectancyProperty);
            }
            set
            {
                SetProperty(LifeExpectancyProperty, value);
            }
        }

        /// <summary>
        /// Sent to the database on insert and update. No validation rule covers it, so negative
        /// values are accepted here.
        /// </summary>
        public int Offset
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

        /// <summary>
        /// Editable starting value for the fiscal year, which must not be negative.
        /// ResetBeginFYReadingCommand can also reset it in bulk on the database side.
        /// </summary>
        public int BeginFYReading
        {
            get
            {
                return GetProperty(BeginFYReadingProperty);
            }
            set
            {
                SetProperty(BeginFYReadingProperty, value);
            }
        }

        /// <summary>
        /// LifeToDate, YearToDate and FleetToDate have getters only. They are filled from the
        /// database in Fetch, and SetParameters does not send them back.
        /// </summary>
        public int LifeToDate
        {
            get
            {
                return GetProperty(LifeToDateProperty);
            }
        }

        public int YearToDate
        {
            get
            {
                return GetProperty(YearToDateProperty);
            }
        }
        public int FleetToDate
        {
            get
            {
                return GetProperty(FleetToDateProperty);
            }
        }

        public bool IsActive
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

        /// <summary>
        /// The backing value is kept in UTC. The setter converts the caller's local time with
        /// Function.ToUtc, and the getter converts back with Function.ToLocalTime.
        /// MeterTransactionInsert copies the value into the new meter transaction.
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

        /// <summary>
        /// The private setter loads the value without conversion. Values come either from the
        /// database in Fetch or from the insert's output parameter, and the getter then converts
        /// them to local time.
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
            private set
            {
                LoadProperty(CreatedDateProperty, value);
            }
        }

        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
            private set
            {
                LoadProperty(ModifiedDateProperty, value);
            }
        }

        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
            private set
            {
                LoadProperty(CreatedUserIDProperty, value);
            }
        }

        /// <summary>
        /// Read-only to callers. SetParameters overwrites it with the current user's id before
        /// every insert and update.
        /// </summary>
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        /// <summary>
        /// OriginalAssetID and OriginalMeterTypeID hold the key pair as it was last loaded or
        /// saved. CheckUpdate compares them with the current values to decide whether the
        /// uniqueness query is needed.
        /// </summary>
        public int OriginalAssetID
        {
            get
            {
                return GetProperty(OriginalAssetIDProperty);
            }
        }

        public int OriginalMeterTypeID
        {
            get
            {
                return GetProperty(OriginalMeterTypeIDProperty);
            }
        }

        public int RepairGroupComponentActionID
        {
            get
            {
                return GetProperty(RepairGroupComponentActionIDProperty);
            }
        }

        public string MeterDesc
        {
            get
            {
                return GetProperty(MeterDescProperty);
            }
        }

        /// <summary>
        /// Checksum computed by Function.GetChecksum over the field manager. It is set after Fetch,
        /// insert and update, and is not recomputed when properties are edited. CheckConcurrency
        /// therefore compares the state as loaded, not the pending changes.
        /// </summary>
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
            private set
            {
                LoadProperty(Crc32Property, value);
            }
        }

        /// <summary>
        /// IsRequiredWorkOrder, IsRequiredFuel, IsRequiredTelematics and ValidateOnImport are plain
        /// flags. They are loaded in Fetch and sent to the database by SetParameters.
        /// </summary>
        public bool IsRequiredWorkOrder
        {
            get
            {
                return GetProperty(IsRequiredWorkOrderProperty);
            }
            set
            {
                SetProperty(IsRequiredWorkOrderProperty, value);
            }
        }

        public bool IsRequiredFuel
        {
            get
            {
                return GetProperty(IsRequiredFuelProperty);
            }
            set
            {
                SetProperty(IsRequiredFuelProperty, value);
            }
        }

        public bool IsRequiredTelematics
        {
            get
            {
                return GetProperty(IsRequiredTelematicsProperty);
            }
            set
            {
                SetProperty(IsRequiredTelematicsProperty, value);
            }
        }
        public bool ValidateOnImport
        {
            get
            {
                return GetProperty(ValidateOnImportProperty);
            }
            set
            {
                SetProperty(ValidateOnImportProperty, value);
            }
        }

        /// <summary>
        /// DataPortal_Create defaults this to Manual. It is not loaded in Fetch or sent by
        /// SetParameters; its only use is as the source id of the meter transaction written on
        /// insert.
        /// </summary>
        public MeterSource MeterSource
        {
            get
            {
                return GetProperty(MeterSourceProperty);
            }
            set
            {
                LoadProperty(MeterSourceProperty, value);
            }
        }
        #endregion

        #region  Factory Methods
        /// <summary>
        /// Private, so callers must go through NewAssetMeter or Get rather than constructing the
        /// object directly.
        /// </summary>
        private AssetMeter()
        {
            _forceInit = 0;
            /* require use of factory methods */
        }

        /// <summary>
        /// Builds an existing-object copy from a reader positioned on a row. MarkOld flags it as
        /// not new, then Fetch loads every field and its checksum. CheckConcurrency uses this to
        /// get a fresh copy for comparison.
        /// </summary>
        internal AssetMeter(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        
        /// <summary>
        /// Return the value of the id field.
        /// </summary>
        protected override object GetIdValue()
        {
            return MeterID;
        }        

        /// <summary>
        /// Only AssetMeter_Add allows creation. Save checks this as well for new objects.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetMeter_Add);
        }

        /// <summary>
        /// Any one of the three permissions is enough to read a meter, including the
        /// fuel-classification edit permission.
        /// </summary>
        public static bool CanGetObject()
        {
            if (AssetPermission.Check(AssetPerm.AssetMetersView) ||
                AssetPermission.Check(AssetPerm.AssetMeter_Full) ||
                FuelPermission.Check(FuelPerm.FuelClassify_Edit))
            {
                return true;
            }

            return false;
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetMetersDelete);
        }

        /// <summary>
        /// AssetMeter_Add also counts as edit permission. This means a user who can add can also
        /// pass the edit check in Save.
        /// </summary>
        public static bool CanEditObject()
        {
            if (AssetPermission.Check(AssetPerm.AssetMeter_Add) ||
                AssetPermission.Check(AssetPerm.AssetMeter_Full) ||
                FuelPermission.Check(FuelPerm.FuelClassify_Edit))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the add permission before calling the portal. DataPortal.Create then runs
        /// DataPortal_Create locally because of its RunLocal attribute.
        /// </summary>
        public static AssetMeter NewAssetMeter()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetMeter"));

            return DataPortal.Create<AssetMeter>();
        }

        /// <summary>
        /// An int criterion makes the data portal call DataPortal_Fetch(int). That method throws if
        /// no row has this id.
        /// </summary>
        public static AssetMeter Get(int meterID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeter"));

            return DataPortal.Fetch<AssetMeter>(meterID);
        }

        /// <summary>
        /// Obsolete with error set to true, so any call to this method fails to compile. Deletion
        /// goes through MarkDeleted/Save and DataPortal_DeleteSelf instead.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int meterID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetMeter"));

            DataPortal.Delete<AssetMeter>(new SingleCriteria<AssetMeter, int>(meterID));
        }

        /// <summary>
        /// The checks are cumulative, not alternatives. A deleted object needs both delete and edit
        /// permission, and a new one needs both add and edit. For example, a user with only
        /// AssetMetersDelete fails the CanEditObject check and cannot save a deletion.
        /// </summary>
        public AssetMeter Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetMeter"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetMeter"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetMeter"));

            return base.Save();
        }
        #endregion

        #region  Data Access

        /// <summary>
        /// RunLocal keeps creation on the client with no server round trip. BypassPropertyChecks
        /// allows the private CreatedUserID setter to be used and skips rule checking until the
        /// defaults are set. AssetID and MeterTypeID start at 0, below their minimum of 1, so the
        /// new object is invalid until both are assigned.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            using (BypassPropertyChecks)
            {
                // The cast requires the current identity to be the application's custom identity
                // type; any other identity throws here.
                CreatedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
                MeterSource = MeterSource.Manual;
            }
            CheckObjectRules();
        }

        /// <summary>
        /// Loads exactly one meter by id through the AssetMeterGet procedure. The same procedure is
        /// reused by CheckConcurrency, so both paths read identical columns.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            //First, create a connection manager for the context.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Then, create the command. You can use the connection manager to create the command so you don't need usings in the stored procedures.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                                "faster.AssetMeterGet"))
                {
                    //Now, set the parameters for the command. You can use the connection manager to create parameters in a common way.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria));

                    //Now, rund the command. You can nest that done deal in a using.
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        //Now, since you cannot return a value at the end like JDatManager, you use a IDataReader to db bind this object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // No row means the id does not exist. The portal call fails instead of
                            // returning an empty object.
                            throw new DataPortalException(ExceptionResources.AssetMeterGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps reader columns to properties with LoadProperty, so nothing is marked dirty and no
        /// rules run. The original key pair is loaded from the same columns as the current pair, so
        /// a freshly loaded object shows no key change to CheckUpdate.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(MeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty(AcquireReadingProperty, rdr.GetInt32("AcquireReading"));
            LoadProperty(DigitProperty, rdr.GetInt32("Digit"));
            LoadProperty(LifeExpectancyProperty, rdr.GetInt32("LifeExpectancy"));
            LoadProperty(OffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(BeginFYReadingProperty, rdr.GetInt32("BeginFYReading"));
            LoadProperty(LifeToDateProperty, rdr.GetInt32("LifeToDate"));
            LoadProperty(FleetToDateProperty, rdr.GetInt32("FleetToDate"));
            LoadProperty(YearToDateProperty, rdr.GetInt32("YearToDate"));
            LoadProperty(IsActiveProperty, rdr.GetBoolean("IsActive"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(OriginalMeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(OriginalAssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(IsRequiredWorkOrderProperty, rdr.GetBoolean("IsRequiredWorkOrder"));
            LoadProperty(IsRequiredFuelProperty, rdr.GetBoolean("IsRequiredFuel"));
            LoadProperty(IsRequiredTelematicsProperty, rdr.GetBoolean("IsRequiredTelematics"));
            LoadProperty(ValidateOnImportProperty, rdr.GetBoolean("ValidateOnImport"));
            // The checksum is taken after every field, the four flags included, as it is after a
            // save. CheckConcurrency compares this value with one from a freshly fetched copy
            // that goes through this same method, so both sides are built the same way.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs inside a TransactionScope created by the data portal. An exception from any step
        /// leaves the scope uncompleted. The steps are ordered: uniqueness check, insert, reading
        /// outputs, meter transaction, baseline reset, checksum.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //check before attempting to insert
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(MeterTypeIDProperty));
                // MeterID and CreatedDate are output parameters filled by the procedure.
                // SetParameters adds the remaining values plus the ModifiedDate output.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetMeterInsert"))
                {
                    //output parameters
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_MeterID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    SetParameters(ctx, cmd);

                    //Disable property checks
                    using (BypassPropertyChecks)
                    {
                        // Passes the affected-row count to CheckRowsAffected together with the
                        // insert error message and this object.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetMeterNew, this);

                        //update object properties
                        MeterID = Convert.ToInt32(cmd.Parameters["@p_MeterID"].Value);
                        CreatedDate = (DateTime)(cmd.Parameters["@p_CreatedDate"].Value);
                        // @p_ModifiedDate was added as an output parameter inside SetParameters,
                        // which is why it can be read here.
                        ModifiedDate = (DateTime)(cmd.Parameters["@p_ModifiedDate"].Value);

                        //insert meter transaction
                        MeterTransactionInsert(MeterSource);

                        // The saved key pair becomes the new baseline. A following update that
                        // leaves AssetID and MeterTypeID alone then skips the uniqueness query.
                        LoadProperty(OriginalMeterTypeIDProperty, ReadProperty(MeterTypeIDProperty));
                        LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                        // Becomes the value that CheckConcurrency compares against the database on
                        // the next update or delete.
                        Crc32 = Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        /// <summary>
        /// Records the initial reading for a newly inserted meter. The transaction is flagged valid
        /// and not an override, has offset 0, and takes its department from the asset's department
        /// lookup.
        /// </summary>
        private void MeterTransactionInsert(MeterSource meterSource)
        {
            AssetMeterTransaction assetMeterTransaction = AssetMeterTransaction.NewAssetMeterTransaction();
            assetMeterTransaction.MeterID = ReadProperty(MeterIDProperty);
            assetMeterTransaction.MeterSourceID = (int)meterSource;
            assetMeterTransaction.Reading = ReadProperty(ActualReadingProperty);
            assetMeterTransaction.IsValidMeterTransaction = true;
            assetMeterTransaction.IsOverride = false;
            assetMeterTransaction.DepartmentID = TLDepartmentInfo.GetAssetDepartmentID(ReadProperty(AssetIDProperty));
            assetMeterTransaction.Offset = 0;

            // Transaction date has already been put in UTC format, so data portal call will 
            // perform updates
            assetMeterTransaction.TransactionDate = TransactionDate;

            // Carries this object's deadlock-retry setting over to the child save, so both writes
            // behave the same on deadlock.
            assetMeterTransaction.EnableDeadlockRetry = EnableDeadlockRetry;
            assetMeterTransaction.Save();
        }

        /// <summary>
        /// Shared by insert and update. It adds every editable column except the ids, because each
        /// caller adds its own key parameters first.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ModifiedUserID is taken from the current user on every insert and update, whatever
            // value was loaded before. The cast assumes the identity is a ZENNOTIAIdentity; any
            // other identity type throws here.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            //parameters
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ActualReading", ReadProperty(ActualReadingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireReading", ReadProperty(AcquireReadingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Digit", ReadProperty(DigitProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LifeExpectancy", ReadProperty(LifeExpectancyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Offset", ReadProperty(OffsetProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BeginFYReading", ReadProperty(BeginFYReadingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsActive", ReadProperty(IsActiveProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // Output parameter. Both DataPortal_Insert and DataPortal_Update read it after
            // executing to refresh ModifiedDate.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

            // The application identity may be null for schedulers, so explicitely pass in the parameter
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

            // The four flag columns are sent on both insert and update, so clearing a flag here
            // clears it in the database.
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredWorkOrder", ReadProperty(IsRequiredWorkOrderProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredFuel", ReadProperty(IsRequiredFuelProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredTelematics", ReadProperty(IsRequiredTelematicsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ValidateOnImport", ReadProperty(ValidateOnImportProperty)));
        }

        /// <summary>
        /// Order matters: the concurrency check runs first against the stored row, then the
        /// uniqueness check if the key pair changed, then the update. After the update,
        /// ModifiedDate, the original keys and the checksum are refreshed, so the next save
        /// compares against the state just written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Asset Meter DataPortal_Update");

            //First, create a connection manager for the context.
            //Second, create the command. You can use the connection manager to create the command so you don't need usings in the stored procedures.
            //Third, set the parameters for the command. You can use the connection manager to create parameters in a common way.
            //Fourth, rund the command. You can nest that done deal in a using.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Check before attempting to update
                CheckConcurrency(ReadProperty(MeterIDProperty));
                // Skipped when neither AssetID nor MeterTypeID changed since loading. Otherwise it
                // rejects moving to a pair that already exists.
                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(MeterTypeIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetMeterUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", ReadProperty(MeterIDProperty)));

                    SetParameters(ctx, cmd);

                    //Disable property checks
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetMeterUpdate, this);
                    }

                    // LoadProperty is used so refreshing the server-set date does not mark the
                    // object dirty again.
                    LoadProperty(ModifiedDateProperty, (DateTime)(cmd.Parameters["@p_ModifiedDate"].Value));
                    LoadProperty(OriginalMeterTypeIDProperty, ReadProperty(MeterTypeIDProperty));
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    // The checksum is taken after the new ModifiedDate and original keys are
                    // loaded. This matches the order Fetch uses, where the checksum comes after
                    // every field.
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
                ApplicationContext.LocalContext.Remove("conn");
            }
        }

        /// <summary>
        /// Deletes this instance by passing its own MeterID. That way the concurrency check
        /// compares this object's stored checksum with the current row.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Asset Meter DataPortal_DeleteSelf");

            DataPortal_Delete(ReadProperty(MeterIDProperty));
        }

        /// <summary>
        /// Three steps run in order, and any failure throws before the row is removed. First the
        /// row must exist and match the checksum. Then it must have no dependent rows according to
        /// ForeignKeyInfoList. Then the delete procedure runs.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            //First, create a connection manager for the context.
            //Second, create the command. You can use the connection manager to create the command so you don't need usings in the stored procedures.
            //Third, set the parameters for the command. You can use the connection manager to create parameters in a common way.
            //Fourth, rund the command. You can nest that done deal in a using.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Check before attempting to delete
                CheckConcurrency(criteria);

                //Verify object integrity
                if (ForeignKeyInfoList.GetMeterForeignKeyCount(criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetMeterDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria));

                    // The application identity may be null for schedulers, so explicitely pass in the parameter
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    using (BypassPropertyChecks)
                    {
                        // The second argument here is false, where insert and update pass true,
                        // along with the delete error message.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), false, ExceptionResources.AssetMeterDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// Optimistic concurrency check. It re-reads the row with AssetMeterGet and builds a fresh
        /// copy through the reader constructor, which computes that copy's checksum. For example,
        /// if another user changed ActualReading from 100 to 120 after this object was loaded, the
        /// fresh copy's checksum is built from 120. It then normally differs from the stored one
        /// and the save throws.
        /// </summary>
        private void CheckConcurrency(int meterID)
        {
            AssetMeter selfObject = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", meterID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            selfObject = new AssetMeter(rdr);
                        }
                    }
                }
            }

            //object must be deleted before able to reinsert
            if (object.Equals(selfObject, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetMeter"), this);
            }

            //after deletion, doesn't make sense to compare
            if (ReadProperty(Crc32Property).Equals(selfObject.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetMeter"), this);
            }
        }

        /// <summary>
        /// AssetMeterIsExists returns a non-null scalar when the asset already has a meter of that
        /// type. For example, if asset 5 already has meter type 2, inserting another (5, 2) pair
        /// throws EntityExist.
        /// </summary>
        private void CheckInsert(int assetID, int meterTypeID)
        {
            bool exists = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetMeterIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", meterTypeID));

                    exists = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exists) throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// GetChangeState compares the original key pair with the current one. For example, if a
        /// meter was loaded as (5, 2) and left unchanged, it returns None with no query. If it was
        /// changed to (5, 3), the query checks whether (5, 3) is already taken.
        /// </summary>
        private void CheckUpdate(int assetID, int meterTypeID)
        {
            bool exists = false;
            ChangeState status = Function.GetChangeState(ReadProperty(OriginalAssetIDProperty), assetID,
                                                          ReadProperty(OriginalMeterTypeIDProperty), meterTypeID);

            if (status == ChangeState.None) return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetMeterIsExists"))
                {
                    if (!status.Equals(ChangeState.None))
                    {

                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", meterTypeID));

                        exists = !Object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            if (exists) throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion

        #region  Validation Rules
        /// <summary>
        /// Rules are declared once per type. AssetID and MeterTypeID must be at least 1, the
        /// readings, life expectancy and begin-FY reading must be at least 0, and Digit must lie
        /// between 1 and 10. A Digit of 11, for example, breaks the MaxValue rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            //add validation rules
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(AssetIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(MeterTypeIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(ActualReadingProperty, 0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(AcquireReadingProperty, 0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(DigitProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(DigitProperty, 10));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(LifeExpectancyProperty, 0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(BeginFYReadingProperty, 0));
        }
        #endregion

        #endregion

        /// <summary>
        /// Serializable command object so the data portal can run it server-side. Only
        /// ResetBeginFYReading creates it.
        /// </summary>
        [Serializable()]
        private class ResetBeginFYReadingCommand : CommandBase<ResetBeginFYReadingCommand>
        {
            /// <summary>
            /// Holds the value returned by ExecuteNonQuery in DataPortal_Execute. ExecutionStatus
            /// interprets it after the command returns.
            /// </summary>
            private int _executionStatus;
            private readonly int _timeZoneID;

            /// <summary>
            /// Any non-negative result, including 0, counts as success. Only a negative value from
            /// the execute call yields false.
            /// </summary>
            public bool ExecutionStatus
            {
                get
                {
                    if (_executionStatus >= 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            public ResetBeginFYReadingCommand(int timeZoneID)
            {
                _timeZoneID = timeZoneID;
            }

            /// <summary>
            /// Runs the BeginFYReadingUpdate procedure for one time zone within a TransactionScope.
            /// The returned count is stored for ExecutionStatus.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                                    "Asset.BeginFYReadingUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TimeZoneID", _timeZoneID));
                        _executionStatus = cmd.ExecuteNonQuery(true);
                    }
                }
            }
        }

        #region  Asset FY Reading Update

        /// <summary>
        /// Uses no state of this meter; the time zone id is the only input. DataPortal.Execute
        /// returns the command after it runs, so the result is read from that returned instance.
        /// </summary>
        public bool ResetBeginFYReading(int timeZoneID)
        {
            var cmd = new ResetBeginFYReadingCommand(timeZoneID);
            cmd = DataPortal.Execute(cmd);
            return cmd.ExecutionStatus;
        }
        #endregion
    }
}
