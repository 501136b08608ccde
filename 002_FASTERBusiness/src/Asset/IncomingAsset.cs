/*
 * Holds an incoming asset as a CSLA editable root that owns one identification record,
 * acquisition, disposal, replacement and bill objects, and several child lists, and saves them
 * through stored procedures. The static factories check AssetPermission and then go through the
 * DataPortal, which runs DataPortal_Create, DataPortal_Fetch, DataPortal_Insert or
 * DataPortal_Update. On insert the identification is written first, because its AssetID becomes
 * the key for every child. The meter list is written before the PM, SA and warranty lists, which
 * receive it. Optimistic concurrency rests on Crc32, which is computed from the fields a reader
 * row loads, recomputed from a fresh row before each update, and reloaded after each save. Two
 * nested commands run the go-live and delete procedures directly, without loading the asset.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Security;
using FASTER.Application.Common;

using FASTER.BusinessInfo.Asset;

using Function = FASTER.Application.Common.Function;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable so the DataPortal can carry the whole object graph, children included, between
    /// client and server.
    /// </summary>
    [Serializable]
    public class IncomingAsset : BusinessBase<IncomingAsset>
    {
        #region Business Methods

        /// <summary>
        /// Has no setter, so it is assigned in two places only: Fetch, from the AssetID column, and
        /// DataPortal_Insert, from the AssetID the identification insert produces.
        /// LoadStoredChecksum and CheckConcurrency use it as the lookup key.
        /// </summary>
        private static readonly PropertyInfo<Int32> IncomingAssetIDProperty = RegisterProperty<Int32>(typeof(IncomingAsset), new PropertyInfo<Int32>("IncomingAssetID", "Incoming Asset ID"));
        public Int32 IncomingAssetID
        {
            get { return GetProperty(IncomingAssetIDProperty); }
        }


        #region Child Properties

        /// <summary>
        /// Carries the AssetID that GetIdValue returns and that DataPortal_Insert and
        /// DataPortal_Update pass to the other children. Fetch fills it from the same reader row as
        /// the parent.
        /// </summary>
        private static readonly PropertyInfo<IncomingAssetIdentification> AssetIdentificationProperty = RegisterProperty<IncomingAssetIdentification>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetIdentification>("AssetIdentification", "Asset Identification"));
        public IncomingAssetIdentification AssetIdentification
        {
            get { return GetProperty(AssetIdentificationProperty); }
        }

        private static readonly PropertyInfo<IncomingAssetUsageList> AssetUsageListProperty = RegisterProperty<IncomingAssetUsageList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetUsageList>("AssetUsageList", "Asset Usage List"));
        public IncomingAssetUsageList AssetUsageList
        {
            get
            {
                return GetProperty(AssetUsageListProperty);
            }
        }
        private static readonly PropertyInfo<IncomingAssetEngineList> AssetEngineListProperty = RegisterProperty<IncomingAssetEngineList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetEngineList>("AssetEngineList", "Asset Engine List"));
        public IncomingAssetEngineList AssetEngineList
        {
            get { return GetProperty(AssetEngineListProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetFuelList> AssetFuelListProperty = RegisterProperty<IncomingAssetFuelList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetFuelList>("AssetFuelList", "Asset Fuel List"));
        public IncomingAssetFuelList AssetFuelList
        {
            get { return GetProperty(AssetFuelListProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetTireList> AssetTireListProperty = RegisterProperty<IncomingAssetTireList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetTireList>("AssetTireList", "Asset Tire List"));
        public IncomingAssetTireList AssetTireList
        {
            get { return GetProperty(AssetTireListProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetTransmissionList> AssetTransmissionListProperty = RegisterProperty<IncomingAssetTransmissionList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetTransmissionList>("AssetTransmissionList", "Asset Transmission List"));
        public IncomingAssetTransmissionList AssetTransmissionList
        {
            get { return GetProperty(AssetTransmissionListProperty); }
        }

        private static readonly PropertyInfo<IncomingAssetCustomSpecList> AssetCustomSpecListProperty = RegisterProperty<IncomingAssetCustomSpecList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetCustomSpecList>("AssetCustomSpecList", "Asset Custom Specification List"));
        public IncomingAssetCustomSpecList AssetCustomSpecList
        {
            get { return GetProperty(AssetCustomSpecListProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetAcquire> AssetAcquireProperty = RegisterProperty<IncomingAssetAcquire>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetAcquire>("AssetAcquire", "Asset Acquire"));
        public IncomingAssetAcquire AssetAcquire
        {
            get { return GetProperty(AssetAcquireProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetDispose> AssetDisposeProperty = RegisterProperty<IncomingAssetDispose>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetDispose>("AssetDispose", "Asset Dispose"));
        public IncomingAssetDispose AssetDispose
        {
            get { return GetProperty(AssetDisposeProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetReplace> AssetReplaceProperty = RegisterProperty<IncomingAssetReplace>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetReplace>("AssetReplace", "Asset Replace"));
        public IncomingAssetReplace AssetReplace
        {
            get { return GetProperty(AssetReplaceProperty); }
        }

        /// <summary>
        /// On a fetched object Fetch first creates the bill and sets its BillCode. DataPortal_Fetch
        /// then replaces it with whatever the bill's own Get returns.
        /// </summary>
        private static readonly PropertyInfo<IncomingAssetBill> AssetBillProperty = RegisterProperty<IncomingAssetBill>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetBill>("AssetBill", "AssetBill"));
        public IncomingAssetBill AssetBill
        {
            get { return GetProperty(AssetBillProperty); }
        }

        /// <summary>
        /// The meter list is passed into the PM, SA and warranty lists on both insert and update,
        /// so the code saves it ahead of them.
        /// </summary>
        private static readonly PropertyInfo<IncomingAssetMeterList> AssetMeterListProperty = RegisterProperty<IncomingAssetMeterList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetMeterList>("AssetMeterList", "Asset Meter List"));
        public IncomingAssetMeterList AssetMeterList
        {
            get { return GetProperty(AssetMeterListProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetPmList> AssetPmListProperty = RegisterProperty<IncomingAssetPmList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetPmList>("AssetPmList", "Asset Pm List"));
        public IncomingAssetPmList AssetPmList
        {
            get { return GetProperty(AssetPmListProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetSaList> AssetSaListProperty = RegisterProperty<IncomingAssetSaList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetSaList>("AssetSaList", "Asset Sa List"));
        public IncomingAssetSaList AssetSaList
        {
            get { return GetProperty(AssetSaListProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetWarrantyList> AssetWarrantyListProperty = RegisterProperty<IncomingAssetWarrantyList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetWarrantyList>("AssetWarrantyList", "Asset Warranty List"));
        public IncomingAssetWarrantyList AssetWarrantyList
        {
            get { return GetProperty(AssetWarrantyListProperty); }
        }
       
        private static readonly PropertyInfo<IncomingAssetNoteList> AssetNoteListProperty = RegisterProperty<IncomingAssetNoteList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetNoteList>("AssetNoteList", "Asset Note List"));
        public IncomingAssetNoteList AssetNoteList
        {
            get { return GetProperty(AssetNoteListProperty); }
        }
        
        private static readonly PropertyInfo<IncomingAssetContactList> AssetContactListProperty = RegisterProperty<IncomingAssetContactList>(typeof(IncomingAsset), new PropertyInfo<IncomingAssetContactList>("AssetContactList", "Asset Contact List"));
        public IncomingAssetContactList AssetContactList
        {
            get { return GetProperty(AssetContactListProperty); }
        }
        
        
        #endregion #Child Properties

        // check for concurrency
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(IncomingAsset), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        /// <summary>
        /// The checksum of the stored row as it was when this object was loaded or last saved.
        /// CheckConcurrency compares it against a fresh copy and rejects the update when the two
        /// differ.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #region Id Value Override

        /// <summary>
        /// CSLA identity comes from the identification's AssetID rather than from IncomingAssetID.
        /// The two hold the same value after an insert, because IncomingAssetID is copied from it.
        /// There is no null check here: it relies on Create or Fetch having loaded the
        /// identification.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIdentificationProperty).AssetID;
        }

        #endregion
        #endregion //Business Methods

        #region Constructors

        private IncomingAsset() { }// require use of factory method

        #endregion
        
        /// <summary>
        /// Builds a copy from a reader row that the caller has already positioned. CheckConcurrency
        /// and LoadStoredChecksum use it only to get the checksum of the row as it is stored now.
        /// MarkOld flags the copy as existing rather than new.
        /// </summary>
        internal IncomingAsset(NullableDataReader rdr)
        {
            MarkOld();
            // Load accessor for fetch
            Fetch(rdr);
        }
        
        #region Access Control

        /// <summary>
        /// Each Can* method asks AssetPermission about one permission. The factories and Save call
        /// them before any data access and throw SecurityException when they return false.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AddIncomingAsset);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.ViewIncomingAsset);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.DeleteIncomingAsset);
        }

        /// <summary>
        /// Editing is gated by the same AddIncomingAsset permission that CanAddObject checks, so
        /// any user who may add may also edit.
        /// </summary>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AddIncomingAsset);
        }

        #endregion //Access Control

        #region Factory Methods

        /// <summary>
        /// The DataPortal call ends in DataPortal_Create. Because that method is RunLocal, it runs
        /// where this factory is called.
        /// </summary>
        public static IncomingAsset NewIncomingAsset()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAsset"));

            return DataPortal.Create<IncomingAsset>();
        }

        /// <summary>
        /// The ID becomes the fetch criteria, which the DataPortal passes to DataPortal_Fetch(int).
        /// </summary>
        public static IncomingAsset Get(int incomingAssetID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IncomingAsset"));

            return DataPortal.Fetch<IncomingAsset>(incomingAssetID);
        }

        /// <summary>
        /// Returns the command's AssetID after it has run. That is the ID the go-live procedure
        /// returned, or the assetID passed in when the procedure yields nothing. For example,
        /// IncomingAssetGoLive(42, true) returns 42 when no scalar comes back; the command's IsLive
        /// flag is not returned to the caller.
        /// </summary>
        public static int IncomingAssetGoLive(int assetID, bool isIncomingAsset)
        {
            if (!CanEditObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "IncomingAsset"));

            return DataPortal.Execute(new IncomingAssetGoLiveCommand(assetID,isIncomingAsset)).AssetID;
        }

        /// <summary>
        /// Returns true only when the delete procedure reports exactly one affected row.
        /// </summary>
        public static bool IncomingAssetDelete(int incomingAssetID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "IncomingAsset"));

            return DataPortal.Execute(new IncomingAssetDeleteCommand(incomingAssetID)).RecordDeleted;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Declared with new, so these checks run only when Save is called through an
        /// IncomingAsset-typed reference. The checks are cumulative: a deleted object needs delete
        /// and edit permission, a new one needs add and edit, and every save needs edit, which is
        /// the add permission. Example: a user with delete permission but no add permission passes
        /// the first check when deleting and fails at the third.
        /// </summary>
        public new IncomingAsset Save()
        {
            Logger.Bug("Inside Save...");
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "IncomingAsset"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAsset"));

            if (!CanEditObject()) throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "IncomingAsset"));

            // Callers should keep the object returned here, since CSLA's Save hands back the saved
            // instance.
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation out of the data portal's remote path. Each child starts as a new
        /// empty instance, so every child property is non-null before the rules are checked.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(AssetIdentificationProperty, IncomingAssetIdentification.NewIncomingAssetIdentification());
            LoadProperty(AssetUsageListProperty, IncomingAssetUsageList.NewIncomingAssetUsageList());
            LoadProperty(AssetEngineListProperty, IncomingAssetEngineList.NewAssetEngineList());
            LoadProperty(AssetFuelListProperty, IncomingAssetFuelList.NewAssetFuelList());
            LoadProperty(AssetTireListProperty, IncomingAssetTireList.NewAssetTireList());
            LoadProperty(AssetTransmissionListProperty, IncomingAssetTransmissionList.NewAssetTransmissionList());
            LoadProperty(AssetCustomSpecListProperty, IncomingAssetCustomSpecList.NewAssetCustomSpecList());
            LoadProperty(AssetAcquireProperty, IncomingAssetAcquire.NewAssetAcquire());
            LoadProperty(AssetDisposeProperty, IncomingAssetDispose.NewAssetDispose());
            LoadProperty(AssetReplaceProperty, IncomingAssetReplace.NewAssetReplace());
            LoadProperty(AssetBillProperty, IncomingAssetBill.NewAssetBill());
            LoadProperty(AssetMeterListProperty, IncomingAssetMeterList.NewAssetMeterList());
            LoadProperty(AssetPmListProperty, IncomingAssetPmList.NewAssetPmList());
            LoadProperty(AssetSaListProperty, IncomingAssetSaList.NewAssetSaList());
            LoadProperty(AssetWarrantyListProperty, IncomingAssetWarrantyList.NewAssetWarrantyList());
            LoadProperty(AssetNoteListProperty, IncomingAssetNoteList.NewAssetNoteList());
            LoadProperty(AssetContactListProperty, IncomingAssetContactList.NewAssetContactList());
            CheckObjectRules();
        }

        /// <summary>
        /// Reads the parent row with faster.IncomingAssetGet and calls Fetch when a row comes back.
        /// The bill, meter, PM, SA and warranty children are then loaded whether or not a row was
        /// read. Each uses a null-then-Get pattern: an empty child is created only so its instance
        /// Get can be called, and the object Get returns replaces it.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Every data method opens its own manager from
            // ZennotiaConnectionManager.GetMultiTennantManager and disposes it through using.
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetGet"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_AssetID", criteria));
                    // Only the first row of the result is used.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        if (dr.Read())
                            Fetch(dr);
                    
                    // When Fetch ran, the bill already exists here; the null check covers the case
                    // where no row was read.
                    if (ReadProperty(AssetBillProperty) == null) LoadProperty(AssetBillProperty, IncomingAssetBill.NewAssetBill());
                    LoadProperty(AssetBillProperty, ReadProperty(AssetBillProperty).Get(criteria));
                    if (ReadProperty(AssetMeterListProperty) == null) LoadProperty(AssetMeterListProperty, IncomingAssetMeterList.NewAssetMeterList());
                    LoadProperty(AssetMeterListProperty, ReadProperty(AssetMeterListProperty).Get(criteria));
                    if (ReadProperty(AssetPmListProperty) == null) LoadProperty(AssetPmListProperty, IncomingAssetPmList.NewAssetPmList());
                    LoadProperty(AssetPmListProperty, ReadProperty(AssetPmListProperty).Get(criteria));
                    if (ReadProperty(AssetSaListProperty) == null) LoadProperty(AssetSaListProperty, IncomingAssetSaList.NewAssetSaList());
                    LoadProperty(AssetSaListProperty, ReadProperty(AssetSaListProperty).Get(criteria));
                    if (ReadProperty(AssetWarrantyListProperty) == null) LoadProperty(AssetWarrantyListProperty, IncomingAssetWarrantyList.NewAssetWarrantyList());
                    LoadProperty(AssetWarrantyListProperty, ReadProperty(AssetWarrantyListProperty).Get(criteria));
                }
            }
        }

        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor, so both compute Crc32 after
        /// running the same loads. The checksum is taken last, after the identification has been
        /// loaded. In DataPortal_Fetch that happens before the Get calls, and the copies built in
        /// CheckConcurrency never run those calls, so the two checksums are compared like with
        /// like.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(IncomingAssetIDProperty, rdr.GetInt32("AssetID"));
            // Created on demand because a fetched object never ran DataPortal_Create. Only the
            // acquisition ID and number come from this row.
            if (ReadProperty(AssetAcquireProperty) == null) LoadProperty(AssetAcquireProperty, IncomingAssetAcquire.NewAssetAcquire());
            ReadProperty(AssetAcquireProperty).AcquisitionID = rdr.GetInt32("AcquisitionID");
            ReadProperty(AssetAcquireProperty).AcquisitionNumber = rdr.GetString("AcquisitionNumber");

            if (ReadProperty(AssetDisposeProperty) == null) LoadProperty(AssetDisposeProperty, IncomingAssetDispose.NewAssetDispose());
            // Only the organization column is copied onto the disposal child.
            ReadProperty(AssetDisposeProperty).AssetOrganization = rdr.GetString("AssetOrganization");

            if (ReadProperty(AssetBillProperty) == null) LoadProperty(AssetBillProperty, IncomingAssetBill.NewAssetBill());
            ReadProperty(AssetBillProperty).BillCode = rdr.GetString("BillCode");



            if (ReadProperty(AssetIdentificationProperty) == null)
                LoadProperty(AssetIdentificationProperty, IncomingAssetIdentification.NewIncomingAssetIdentification());
            // The identification's Fetch returns the object to keep, and it replaces the
            // placeholder created just above.
            LoadProperty(AssetIdentificationProperty, ReadProperty(AssetIdentificationProperty).Fetch(rdr));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// CSLA runs this method inside a TransactionScope, so the identification insert and the
        /// child inserts share one ambient transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Goes first because its insert produces the AssetID, which is copied into
                // IncomingAssetID and passed as the key to every child below.
                ReadProperty(AssetIdentificationProperty).Insert();
                int id = ReadProperty(AssetIdentificationProperty).AssetID;
                LoadProperty(IncomingAssetIDProperty, id);
                Logger.Bug("Inserted new Incoming Asset: ", id.ToString());
            

                ReadProperty(AssetBillProperty).Insert(id);
                ReadProperty(AssetEngineListProperty).Insert(id);
                ReadProperty(AssetFuelListProperty).Insert(id);
                ReadProperty(AssetTireListProperty).Insert(id);
                ReadProperty(AssetTransmissionListProperty).Insert(id);
                ReadProperty(AssetCustomSpecListProperty).Insert(id);
                ReadProperty(AssetAcquireProperty).Insert(id);

                ReadProperty(AssetDisposeProperty).Insert(id);

                // Kept in a local so the PM, SA and warranty inserts receive this same collection
                // after its meters have been saved.
                var metercollection = ReadProperty(AssetMeterListProperty);
                metercollection.Insert(id);

                if( AssetReplace.MeterTypeID.HasValue)
                {
                    // On a new record, meter IDs exist only after the meter list has been
                    // inserted, so the replacement meter's type is resolved to an ID here, between
                    // the meter insert and the replacement insert; with no meter of that type the
                    // replacement is saved without a meter.
                    AssetReplace.MeterID = AssetMeterInfoList.GetInfoList(id).FirstOrDefault(x => x.MeterTypeID == AssetReplace.MeterTypeID)?.MeterID;
                }

                ReadProperty(AssetReplaceProperty).Insert(id);
                // These run after the meter insert, so the collection they receive holds saved
                // meters.
                ReadProperty(AssetPmListProperty).Insert(id, metercollection);
                ReadProperty(AssetSaListProperty).Insert(id, metercollection);
                ReadProperty(AssetWarrantyListProperty).Insert(id, metercollection);
                ReadProperty(AssetNoteListProperty).Insert(id);
                ReadProperty(AssetContactListProperty).Insert(id);
                // Re-reads the stored row so Crc32 matches what is now in the database. Without
                // this, the next Update would compare against the checksum held before saving,
                // which on a new object was never set.
                LoadStoredChecksum();
            }
        }

        /// <summary>
        /// Checks concurrency before writing, so a stale object fails with no child written. It
        /// then writes the identification, bill and meters, followed by the PM, SA and warranty
        /// lists that take the meter list, all keyed by the identification's AssetID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Logger.Info("Inside Update...");
                // check for concurrency
                CheckConcurrency(ReadProperty(IncomingAssetIDProperty));

                ReadProperty(AssetIdentificationProperty).Update();
                ReadProperty(AssetBillProperty).Update(ReadProperty(AssetIdentificationProperty).AssetID);
                ReadProperty(AssetMeterListProperty).Update(ReadProperty(AssetIdentificationProperty).AssetID);
                ReadProperty(AssetPmListProperty).Update(ReadProperty(AssetIdentificationProperty).AssetID, ReadProperty(AssetMeterListProperty));
                ReadProperty(AssetSaListProperty).Update(ReadProperty(AssetIdentificationProperty).AssetID, ReadProperty(AssetMeterListProperty));
                ReadProperty(AssetWarrantyListProperty).Update(ReadProperty(AssetIdentificationProperty).AssetID, ReadProperty(AssetMeterListProperty));

                LoadStoredChecksum();
            }
        }

        /// <summary>
        /// Builds a fresh copy from the stored row and compares checksums. It throws
        /// DataPortalException in two cases: the row no longer exists, or the stored checksum
        /// differs from this object's. Example: the object was fetched with Crc32 = A and another
        /// save changed the row so a fresh read yields B; since A differs from B, this update
        /// throws.
        /// </summary>
        private void CheckConcurrency(Int32 incomingAssetID)
        {
            // get latest data
            IncomingAsset existsObject = null;

            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetGet"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_AssetID", incomingAssetID));
                    // No row leaves existsObject null, which the check below turns into an
                    // EntityNotExist error.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        if (dr.Read())
                            existsObject = new IncomingAsset(dr);
                }

                if (object.Equals(existsObject, null)) throw new DataPortalException(String.Format(StringResources.EntityNotExist, "IncomingAsset"), this);

                // if selected object has different checksum, the record has been updated
                if (!ReadProperty(Crc32Property).Equals(existsObject.Crc32))
                    throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "IncomingAsset"), this);
            }
        }

        /// <summary>
        /// Runs the same query as CheckConcurrency but stores the fresh checksum on this object. If
        /// no row is found, Crc32 keeps its previous value.
        /// </summary>
        private void LoadStoredChecksum()
        {
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetGet"))
                {
                    // Looks up by IncomingAssetID, which on the insert path DataPortal_Insert set
                    // shortly before this call.
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_AssetID", ReadProperty(IncomingAssetIDProperty)));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        if (dr.Read())
                            LoadProperty(Crc32Property, new IncomingAsset(dr).Crc32);
                }
            }
        }

        /// <summary>
        /// With onlyOneRow set the count must be exactly 1; otherwise it must be at least 1.
        /// Example: 2 rows with onlyOneRow true logs "Error: 2/1 rows affected." and throws; 0 rows
        /// with onlyOneRow false logs "Error: 0 rows affected." and throws.
        /// </summary>
        [Obsolete("Use Function.CheckRowsAffected()")]
        private void CheckRowsAffected(int rowsAffected, bool onlyOneRow, string message)
        {
            if ((onlyOneRow && rowsAffected != 1) || rowsAffected < 1)
            {
                Logger.Error(String.Format("Error: {0}{1} rows affected.", rowsAffected, onlyOneRow ? "/1" : ""));
                throw new DataPortalException(message, this);
            }
        }

        /// <summary>
        /// Runs the go-live procedure. Serializable so the DataPortal can carry the command to the
        /// executing side and bring its results back.
        /// </summary>
        [Serializable]
        private class IncomingAssetGoLiveCommand : CommandBase<IncomingAssetGoLiveCommand>
        {
            private bool _isLive;
            public bool IsLive
            {
                get { return _isLive; }
            }

            private readonly bool _isIncomingAsset;
            /// <summary>
            /// Starts as the requested ID and is overwritten with the procedure's scalar result
            /// when one comes back.
            /// </summary>
            private int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            /// <summary>
            /// Both values are captured when the command is built and travel with it to
            /// DataPortal_Execute.
            /// </summary>
            public IncomingAssetGoLiveCommand(int assetID, bool isIncomingAsset)
            {
                _assetID = assetID;
                _isIncomingAsset = isIncomingAsset;
            }
            protected override void DataPortal_Execute()
            {
                using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetGoLive"))
                    {
                        cmd.Parameters.Add(dalManager.CreateParameter("@p_AssetID", _assetID));
                        // The flag is passed to the procedure unchanged; nothing in this class
                        // acts on it.
                        cmd.Parameters.Add(dalManager.CreateParameter("@p_IsincomingAsset", _isIncomingAsset));

                        // ExecuteScalar gives the first column of the first row, or null when
                        // there are no rows. Only a non-null value sets IsLive.
                        var id = cmd.ExecuteScalar();
                        if (id != null)
                        {
                            // Replacing _assetID means the caller sees the ID the procedure
                            // reports, which may differ from the one sent.
                            _assetID = Convert.ToInt32(id);
                            _isLive = true;
                        }
                        else
                            _isLive = false;
                    }
                }
            }
        }
        /// <summary>
        /// Deletes by asset ID as a standalone command, so no IncomingAsset has to be fetched
        /// first.
        /// </summary>
        [Serializable]
        private class IncomingAssetDeleteCommand : CommandBase<IncomingAssetDeleteCommand>
        {
            private readonly int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            private bool _recordDeleted;
            public bool RecordDeleted
            {
                get { return _recordDeleted; }
            }

            public IncomingAssetDeleteCommand(int assetID)
            {
                _assetID = assetID;
            }
            protected override void DataPortal_Execute()
            {
                using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetDelete"))
                    {
                        cmd.Parameters.Add(dalManager.CreateParameter("@p_AssetID", _assetID));
                        // ExecuteNonQuery returns the affected row count, so zero rows and more
                        // than one row both give false.
                        _recordDeleted = cmd.ExecuteNonQuery() == 1;
                    }
                }
            }
        }

        #endregion //Data Access
    }
}
