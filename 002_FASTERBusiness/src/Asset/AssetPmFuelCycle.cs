/*
 * Maps one row of an asset's preventive-maintenance fuel cycle, keyed by asset PM ID, asset ID and
 * fuel ID, to an editable CSLA business object. Static factories check asset permissions and then
 * go through the data portal, which calls the DataPortal_ methods that run stored procedures.
 * Fetch loads the fields, copies the three key values into the Original properties, and stores a
 * checksum. Insert, update and delete compare that checksum with a fresh read of the row, and
 * check key uniqueness, before writing. After each write they reload the originals and the
 * checksum so the same instance can be saved again.
 */
using Csla;
using System;
using System.Data;
using System.Reflection;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetPmFuelCycle : BusinessBase<AssetPmFuelCycle>
    {
        #region Properties

        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(AssetPmFuelCycle), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
            set { SetProperty(AssetPmIDProperty, value); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetPmFuelCycle), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(typeof(AssetPmFuelCycle), new PropertyInfo<int>("PmLength", "Pm Length"));
        public int PmLength
        {
            get { return GetProperty(PmLengthProperty); }
            set { SetProperty(PmLengthProperty, value); }
        }

        private static readonly PropertyInfo<int> PmPreviousProperty = RegisterProperty<int>(typeof(AssetPmFuelCycle), new PropertyInfo<int>("PmPrevious", "Pm Previous"));
        public int PmPrevious
        {
            get { return GetProperty(PmPreviousProperty); }
            set { SetProperty(PmPreviousProperty, value); }
        }

        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(typeof(AssetPmFuelCycle), new PropertyInfo<int>("FuelID", "Fuel ID"));
        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> PmNextProperty = RegisterProperty<int?>(typeof(AssetPmFuelCycle), new PropertyInfo<int?>("PmNext", "Pm Next"));
        public int? PmNext
        {
            get { return GetProperty(PmNextProperty); }
            set { SetProperty(PmNextProperty, value); }
        }

        /// <summary>
        /// This flag is never loaded by Fetch, so a fetched object starts with it false. Saving
        /// such an object recomputes PmNext from PmPrevious and PmLength unless a caller sets this
        /// flag first.
        /// </summary>
        public static readonly PropertyInfo<bool> UsePmNextAsIsProperty = RegisterProperty<bool>(c => c.UsePmNextAsIs);
        public bool UsePmNextAsIs
        {
            get { return GetProperty(UsePmNextAsIsProperty); }
            set { SetProperty(UsePmNextAsIsProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsPmFuelCycleDueProperty = RegisterProperty<bool>(typeof(AssetPmFuelCycle), new PropertyInfo<bool>("IsPmFuelCycleDue", "Is Pm Fuel Cycle Due"));
        public bool IsPmFuelCycleDue
        {
            get { return GetProperty(IsPmFuelCycleDueProperty); }
            set { SetProperty(IsPmFuelCycleDueProperty, value); }
        }

        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(typeof(AssetPmFuelCycle), new PropertyInfo<string>("FuelDesc", "Fuel Description"));
        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
            set { SetProperty(FuelDescProperty, value); }
        }

        /// <summary>
        /// The three Original properties hold the key values as last fetched or saved and have no
        /// setter. CheckUpdate compares them with the current keys to decide whether the key
        /// changed.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAssetPmIDProperty = RegisterProperty<int>(typeof(AssetPmFuelCycle), new PropertyInfo<int>("OriginalAssetPmID", "Original Asset Pm ID"));
        public int OriginalAssetPmID
        {
            get { return GetProperty(OriginalAssetPmIDProperty); }
        }

        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(typeof(AssetPmFuelCycle), new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        private static readonly PropertyInfo<int> OriginalFuelIDProperty = RegisterProperty<int>(typeof(AssetPmFuelCycle), new PropertyInfo<int>("OriginalFuelID", "Original Fuel ID"));
        public int OriginalFuelID
        {
            get { return GetProperty(OriginalFuelIDProperty); }
        }

        /// <summary>
        /// Set only by Fetch or after a save, never by callers. CheckConcurrency compares it with
        /// the checksum of a fresh read of the same row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetPmFuelCycle), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructors

        private AssetPmFuelCycle()
        { /* require use of factor method/constructor */ }

        /// <summary>
        /// Used by CheckConcurrency to build a copy of the row as it is now stored. MarkOld flags
        /// the copy as an existing object rather than a new one. Fetch then fills it and computes
        /// its checksum the same way the live instance did.
        /// </summary>
        internal AssetPmFuelCycle(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        /// <summary>
        /// Joins the three key parts with colons to form the identity. For example, AssetPmID 5,
        /// AssetID 12 and FuelID 3 give "5:12:3".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}:{2}", ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty));
        }

        #endregion

        #region Authorization

        public static bool CanAddObject()
        {
#pragma warning disable 612, 618
            return AssetPermission.Check(AssetPerm.CanAssetEdit);
#pragma warning restore 612, 618
        }

        public static bool CanGetObject()
        {
#pragma warning disable 612, 618
            return AssetPermission.Check(AssetPerm.CanAssetView);
#pragma warning restore 612, 618
        }

        public static bool CanDeleteObject()
        {
#pragma warning disable 612, 618
            return AssetPermission.Check(AssetPerm.CanAssetDelete);
#pragma warning restore 612, 618
        }

        public static bool CanEditObject()
        {
#pragma warning disable 612, 618
            return AssetPermission.Check(AssetPerm.CanAssetEdit);
#pragma warning restore 612, 618
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create, which is marked RunLocal, so creation needs no
        /// database round trip.
        /// </summary>
        public static AssetPmFuelCycle NewAssetPmFuelCycle()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmFuelCycle"));

            return DataPortal.Create<AssetPmFuelCycle>();
        }

        /// <summary>
        /// The data portal passes the criteria to DataPortal_Fetch. That method throws if no row
        /// matches the three keys.
        /// </summary>
        public static AssetPmFuelCycle GetFuelCycle(int assetPmID, int assetID, int fuelID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmFuelCycle"));
            
            return DataPortal.Fetch<AssetPmFuelCycle>(new CriteriaFuel(assetPmID, assetID, fuelID));
        }

        /// <summary>
        /// The Obsolete attribute has its error flag set, so any call to this method fails to
        /// compile. Deletion goes through marking the object deleted and calling Save, which
        /// reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetPmID, int assetID, int fuelID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetPmFuelCycle"));

            DataPortal.Delete<AssetPmFuelCycle>(new CriteriaFuel(assetPmID, assetID, fuelID));
        }

        /// <summary>
        /// The checks run in order. A deleted object with delete rights still falls through to the
        /// last branch, so every save, including a delete, also needs the asset edit right.
        /// </summary>
        public new AssetPmFuelCycle Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetPmFuelCycle"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmFuelCycle"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetPmFuelCycle"));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Runs on the client and only checks the business rules against the default values.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(CriteriaFuel criteriaFuel)
        {
            // The three parameters must match the stored procedure's names. Only the first row
            // returned is read.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteriaFuel.AssetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteriaFuel.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteriaFuel.FuelID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetPmFuelCycleGet, this);
                    }

                    
                }
            }
        }

        /// <summary>
        /// The column names for length, previous and next carry a Fuel prefix that the property
        /// names lack. PmFuelNext and FuelDesc may be null. The checksum is computed after every
        /// other field is loaded, so it covers the fetched state. This method is shared by
        /// DataPortal_Fetch and by the reader constructor, so both sides of the concurrency
        /// comparison are built the same way.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
            LoadProperty(PmLengthProperty, rdr.GetInt32("PmFuelLength"));
            LoadProperty(PmPreviousProperty, rdr.GetInt32("PmFuelPrevious"));
            LoadProperty(PmNextProperty, rdr.GetNullableInt32("PmFuelNext"));
            LoadProperty(IsPmFuelCycleDueProperty, rdr.GetBoolean("IsPmFuelCycleDue"));
            LoadProperty(FuelDescProperty, rdr.GetNullableString("FuelDesc"));
            LoadProperty(OriginalAssetPmIDProperty, ReadProperty(AssetPmIDProperty));
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before any write if a row with these three keys already exists.
                CheckInsert(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleInsert"))
                {
                    SetValues(ctx, cmd);
                    // CheckRowsAffected is given the insert error resource and this object; a
                    // result it does not accept means the insert did not take effect.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmFuelCycleNew, this);
                    LoadProperty(OriginalAssetPmIDProperty, ReadProperty(AssetPmIDProperty));
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
                    // The checksum is taken from the row just written so that a later update or
                    // delete of this same instance passes CheckConcurrency. Without it the stored
                    // checksum would describe the old values.
                    LoadProperty(Crc32Property, GetFuelCycle(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// Fills the parameters shared by the insert and update procedures, read from the current
        /// property values.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty))); 
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
            // PmNext is sent as stored only when UsePmNextAsIs is true and PmNext has a value.
            // Otherwise it is derived: PmPrevious 1000 and PmLength 250 send 1250, even if PmNext
            // already holds another number.
            if (ReadProperty(UsePmNextAsIsProperty) && ReadProperty(PmNextProperty).HasValue)
                cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmNextProperty)));
            else
                cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));
            // Passes the current user's name with each write.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked against the row at the current key values. CheckUpdate
                // then rejects a key change that would collide with an existing row. Both checks
                // run before the update command is built.
                CheckConcurrency(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty));
                CheckUpdate(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleUpdate"))
                {
                    SetValues(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmFuelCycleUpdate, this);
                    LoadProperty(OriginalAssetPmIDProperty, ReadProperty(AssetPmIDProperty));
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
                    // Refreshing the checksum from the row just written lets the same instance be
                    // saved again without a false concurrency failure.
                    LoadProperty(Crc32Property, GetFuelCycle(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// Deletes by the current key values rather than the Original ones.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(new CriteriaFuel(ReadProperty(AssetPmIDProperty), ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty)));
        }

        /// <summary>
        /// The delete is refused if the row is gone or its checksum differs from the one this
        /// instance holds.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(CriteriaFuel criteriaFuel)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteriaFuel.AssetPmID, criteriaFuel.AssetID, criteriaFuel.FuelID);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteriaFuel.AssetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteriaFuel.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteriaFuel.FuelID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));   
                    // CheckRowsAffected is given the delete error resource and this object; a
                    // result it does not accept means the delete did not take effect.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmFuelCycleDelete, this);  //Rows affected should be checked
                }
            }
        }

        /// <summary>
        /// Opens its own connection manager for the existence query. Any non-null scalar result
        /// counts as an existing row.
        /// </summary>
        private void CheckInsert(int assetPmID, int assetID, int fuelID)
        {
            bool entityExists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
                    entityExists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (entityExists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Re-reads the row with the same Get procedure as DataPortal_Fetch and builds a second
        /// object from it. A missing row raises the not-exist error. A checksum different from this
        /// instance's raises the concurrency error. Either way, the caller's write never runs.
        /// </summary>
        private void CheckConcurrency(int assetPmID, int assetID, int fuelID)
        {
            AssetPmFuelCycle current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            current = new AssetPmFuelCycle(rdr);
                        }
                    }
                }
            }
            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetPmFuelCycle"), this);

            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetPmFuelCycle"), this);
        }

        /// <summary>
        /// The first change state covers the asset PM ID and asset ID against their originals, and
        /// the second covers the fuel ID. If neither reports NoChanged, the new key triple must not
        /// already exist, so CheckInsert is reused for the duplicate check. An update that keeps
        /// the same keys skips that query.
        /// </summary>
        private void CheckUpdate(int assetPmID, int assetID, int fuelID)
        {
            ChangeState propriId = Function.GetChangeState(ReadProperty(OriginalAssetPmIDProperty), assetPmID, ReadProperty(OriginalAssetIDProperty), assetID);
            ChangeState musical = Function.GetChangeState(ReadProperty(OriginalFuelIDProperty), fuelID);
            if (propriId.Equals(ChangeState.NoChanged) && musical.Equals(ChangeState.NoChanged))
                return;
            CheckInsert(assetPmID, assetID, fuelID);
        }
        #endregion

        #region Critaria
        /// <summary>
        /// Carries the three key values through the data portal to DataPortal_Fetch and
        /// DataPortal_Delete. It is serializable so it can cross the portal, and its fields are
        /// readonly, set once in the constructor.
        /// </summary>
        [Serializable]
        private class CriteriaFuel
        {
            private readonly int _assetPmID;
            private readonly int _assetID;
            private readonly int _fuelID;
            public int AssetPmID
            {
                get { return _assetPmID; }
            }
            public int AssetID
            {
                get { return _assetID; }
            }
            public int FuelID
            {
                get { return _fuelID; }
            }

            public CriteriaFuel(int assetPmID, int assetID, int fuelID)
            {
                _assetPmID = assetPmID;
                _assetID = assetID;
                _fuelID = fuelID;
            }
        }
        #endregion
    }
}
