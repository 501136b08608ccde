/*
 * Holds one fuel-cycle preventive maintenance row, identified by the three keys AssetPmID, AssetID
 * and FuelID, and moves it through CSLA's data portal to and from "faster.AssetPmFuelCycle*"
 * stored procedures. Reading a row loads every property, records the loaded keys as Original*
 * values and stores a checksum of the field state. Before an update or delete, CheckConcurrency
 * reloads the stored row and compares its checksum with this object's, so a row changed elsewhere
 * since loading is refused. Inserts and key-changing updates first make sure the target key is not
 * already taken. After each successful write the row is fetched again, so the keys and checksum
 * match the database for the next save.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;
using Csla.DataPortalClient;

namespace FASTER.Business.Asset
{

    /// <summary>
    /// Template PM of Asset Item
    /// </summary>
    [Serializable]
    public class AssetTemplatePmFuelCycle : BusinessBase<AssetTemplatePmFuelCycle>
    {

        #region Static Fields

        /// <summary>
        /// The three key properties (AssetPmID, AssetID, FuelID) together form the row's identity;
        /// the Original* fields below keep their loaded values so that key edits can be detected
        /// and the stored row still found.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(c => c.AssetPmID, "Asset Pm ID");
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID, "Asset ID");
        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(c => c.PmLength, "Pm Length");
        private static readonly PropertyInfo<Nullable<int>> PmPreviousProperty = RegisterProperty<Nullable<int>>(c => c.PmPrevious, "Pm Previous");
        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(c => c.FuelID, "Fuel ID");
        private static readonly PropertyInfo<Nullable<int>> PmNextProperty = RegisterProperty<Nullable<int>>(c => c.PmNext, "Pm Next");
        private static readonly PropertyInfo<bool> IsPmFuelCycleDueProperty = RegisterProperty<bool>(c => c.IsPmFuelCycleDue, "Is Pm Fuel Cycle Due");
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(c => c.FuelDesc, "Fuel Description");
        /// <summary>
        /// Loaded only by Fetch, as copies of the keys just read, and read-only to callers.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalFuelIDProperty = RegisterProperty<int>(c => c.OriginalFuelID, "Original Fuel ID");
        private static readonly PropertyInfo<int> OriginalAssetPmIDProperty = RegisterProperty<int>(c => c.OriginalAssetPmID, "Original Asset Pm ID");
        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(c => c.OriginalAssetID, "Original Asset ID");
        /// <summary>
        /// The checksum is set only in Fetch, from the field manager, and is what CheckConcurrency
        /// compares against the stored row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32, "Checksum");

        #endregion

        #region Public Properties

        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
            set { SetProperty(AssetPmIDProperty, value); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public int PmLength
        {
            get { return GetProperty(PmLengthProperty); }
            set { SetProperty(PmLengthProperty, value); }
        }

        public Nullable<int> PmPrevious
        {
            get { return GetProperty(PmPreviousProperty); }
            set { SetProperty(PmPreviousProperty, value); }
        }

        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        public Nullable<int> PmNext
        {
            get { return GetProperty(PmNextProperty); }
            set { SetProperty(PmNextProperty, value); }
        }

        public bool IsPmFuelCycleDue
        {
            get { return GetProperty(IsPmFuelCycleDueProperty); }
            set { SetProperty(IsPmFuelCycleDueProperty, value); }
        }

        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
        }

        public int OriginalFuelID
        {
            get { return GetProperty(OriginalFuelIDProperty); }
        }

        public int OriginalAssetPmID
        {
            get { return GetProperty(OriginalAssetPmIDProperty); }
        }

        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Factory Methods

        private AssetTemplatePmFuelCycle()
        { /* require use of factory methods */
        }

        /// <summary>
        /// Used by CheckConcurrency to build a comparison copy from a reader already positioned on
        /// a row; MarkOld comes first so the instance counts as existing rather than new.
        /// </summary>
        internal AssetTemplatePmFuelCycle(NullableDataReader rdr)
        {
            this.MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Gives a composite identity from the three keys, e.g. AssetPmID 5, AssetID 7, FuelID 2
        /// gives "5:7:2".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}:{2}", ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty),
                                 ReadProperty(FuelIDProperty));
        }

        /// <summary>
        /// These permission checks are consulted by the factory methods and Save before any data
        /// portal call is made.
        /// </summary>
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

        public static AssetTemplatePmFuelCycle NewAssetPmFuelCycle()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplatePmFuelCycle"));

            // Runs DataPortal_Create, which is marked RunLocal, so no database is touched; the
            // keys start at 0 and the nullable values at null.
            return DataPortal.Create<AssetTemplatePmFuelCycle>();
        }

        public static AssetTemplatePmFuelCycle GetFuelCycle(int assetPmID, int assetID, int fuelID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplatePmFuelCycle"));

            // Throws a DataPortalException from DataPortal_Fetch when no row matches the three
            // keys.
            return DataPortal.Fetch<AssetTemplatePmFuelCycle>(new CriteriaFuel(assetPmID, assetID, fuelID));
        }

        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetPmID, int assetID, int fuelID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplatePmFuelCycle"));

            DataPortal.Delete<AssetTemplatePmFuelCycle>(new CriteriaFuel(assetPmID, assetID, fuelID));
        }

        /// <summary>
        /// The checks run in order: delete permission for a deleted object, add permission for a
        /// new one, then edit permission in every case, including new and deleted objects.
        /// </summary>
        public AssetTemplatePmFuelCycle Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplatePmFuelCycle"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplatePmFuelCycle"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplatePmFuelCycle"));

            return base.Save();
        }

        #endregion

        #region DataAccess

        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(CriteriaFuel criteriaFuel)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteriaFuel.AssetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteriaFuel.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteriaFuel.FuelID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetPmFuelCycleGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Column names differ from property names here, e.g. PmFuelLength feeds PmLength.
        /// LoadProperty sets values without running rules or marking the object dirty.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
            LoadProperty(PmLengthProperty, rdr.GetInt32("PmFuelLength"));
            LoadProperty(PmPreviousProperty, rdr.GetNullableInt32("PmFuelPrevious"));
            LoadProperty(PmNextProperty, rdr.GetNullableInt32("PmFuelNext"));
            LoadProperty(IsPmFuelCycleDueProperty, rdr.GetBoolean("IsPmFuelCycleDue"));
            LoadProperty(FuelDescProperty, rdr.GetNullableString("FuelDesc"));
            // The Original* copies are taken after the keys are loaded, so they always equal the
            // keys as last read from the database.
            LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
            LoadProperty(OriginalAssetPmIDProperty, ReadProperty(AssetPmIDProperty));
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            // The checksum is computed last so it covers every value loaded above; a stored row
            // that differs in any of these fields gives a different checksum.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx =
                                    ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The duplicate check runs inside the transaction scope, before the insert command
                // is built.
                CheckInsert(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleInsert"))
                {
                    SetValues(ctx, cmd);

                    // A rows-affected check that fails throws, and the TransactionScope then rolls
                    // back the insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                                               ExceptionResources.AssetPmFuelCycleNew, this);

                    // The row is read back after a successful write (fuel description and next
                    // value included) so a later save from this object passes CheckConcurrency.
                    DataPortal_Fetch(new CriteriaFuel(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty)));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, so both send the same parameter set from the current
        /// property values plus the caller's identity name as context info.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
            // PmNext is not taken from the property but derived as PmPrevious + PmLength, e.g.
            // 1000 + 250 sends 1250; with PmPrevious null, nullable arithmetic sends null.
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Concurrency is checked against the key values as loaded, so an edited key still
                // finds the stored row.
                CheckConcurrency(ReadProperty(OriginalAssetPmIDProperty), ReadProperty(OriginalAssetIDProperty), ReadProperty(OriginalFuelIDProperty));
                // Runs only after the concurrency check succeeds; it refuses an edit to a key that
                // belongs to another existing row.
                CheckUpdate(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleUpdate"))
                {
                    SetValues(ctx, cmd);
                    // The loaded key lets the procedure find the row while the new key is written.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalAssetPmID", ReadProperty(OriginalAssetPmIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalFuelID", ReadProperty(OriginalFuelIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                                               ExceptionResources.AssetPmFuelCycleUpdate, this);

                    // Without this reload the next save would compare against the checksum from
                    // before this update and fail.
                    DataPortal_Fetch(new CriteriaFuel(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty)));
                }
            }
        }

        /// <summary>
        /// Because DataPortal_Delete calls CheckConcurrency, deleting an object whose stored row
        /// has changed since loading throws instead of deleting.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Self-deletion reuses the criteria delete with the key values as loaded.
            DataPortal_Delete(new CriteriaFuel(ReadProperty(OriginalAssetPmIDProperty), ReadProperty(OriginalAssetIDProperty), ReadProperty(OriginalFuelIDProperty)));
        }

        /// <summary>
        /// Serializable because it travels through the data portal as fetch and delete criteria;
        /// its values are fixed at construction.
        /// </summary>
        [Serializable]
        private class CriteriaFuel
        {
            private readonly Int32 _assetPmID;
            private readonly Int32 _assetID;
            private readonly Int32 _fuelID;

            public Int32 AssetPmID { get { return _assetPmID; } }
            public Int32 AssetID { get { return _assetID; } }
            public Int32 FuelID { get { return _fuelID; } }

            public CriteriaFuel(Int32 assetPmID, Int32 assetID, Int32 fuelID)
            {
                _assetPmID = assetPmID;
                _assetID = assetID;
                _fuelID = fuelID;
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(CriteriaFuel criteriaFuel)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Compares this object's checksum with the stored row's before the delete
                // procedure runs, so a missing or changed row stops the delete.
                CheckConcurrency(criteriaFuel.AssetPmID, criteriaFuel.AssetID, criteriaFuel.FuelID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteriaFuel.AssetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteriaFuel.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteriaFuel.FuelID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                                               ExceptionResources.AssetPmFuelCycleDelete, this);
                }
            }
        }

        /// <summary>
        /// Opens its own connection manager and reads the row by the given keys into a separate
        /// instance, whose constructor computes a fresh checksum from the stored values.
        /// </summary>
        private void CheckConcurrency(int assetPmID, int assetID, int fuelID)
        {
            AssetTemplatePmFuelCycle pm = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            pm = new AssetTemplatePmFuelCycle(rdr);
                    }
                }
            }

            // No row for the given keys means the entity was removed since loading.
            if (ReferenceEquals(pm, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetTemplatePmFuelCycle"), this);

            // Any difference in stored field values since this object was loaded shows up as a
            // checksum mismatch.
            if (!ReadProperty(Crc32Property).Equals(pm.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetTemplatePmFuelCycle"), this);
        }

        /// <summary>
        /// Any non-null scalar returned by the existence procedure counts as an existing row and
        /// throws EntityExist.
        /// </summary>
        private void CheckInsert(int assetPmID, int assetID, int fuelID)
        {
            bool rec = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));

                    rec = !ReferenceEquals(cmd.ExecuteScalar(), null);
                }
            }

            if (rec)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Both change states must be Unchanged to skip the check. For example, original keys (5,
        /// 7, 2) edited to (5, 7, 3) change the fuel state, so CheckInsert(5, 7, 3) throws if that
        /// row already exists.
        /// </summary>
        private void CheckUpdate(int assetPmID, int assetID, int fuelID)
        {
            ChangeState ch1 = Function.GetChangeState(ReadProperty(OriginalAssetPmIDProperty), assetPmID,
                                                            ReadProperty(OriginalAssetIDProperty), assetID);
            ChangeState ch2 = Function.GetChangeState(ReadProperty(OriginalFuelIDProperty), fuelID);

            if (ch1.Equals(ChangeState.Unchanged) && ch2.Equals(ChangeState.Unchanged))
                return;

            CheckInsert(assetPmID, assetID, fuelID);
        }

        #endregion

    }
}
