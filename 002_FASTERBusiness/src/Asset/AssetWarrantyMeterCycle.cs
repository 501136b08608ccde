/*
 * Loads, creates, updates and deletes one warranty meter cycle row, identified by a pair of
 * warranty and meter IDs, through stored procedures, with permission checks in the static
 * factories and in Save. Reads go through DataPortal_Fetch or the internal reader constructor into
 * Fetch, which fills the fields, copies the key pair into the Original properties and stores a
 * checksum of all fields. Insert first calls CheckInsert to reject a key pair that already exists.
 * Update calls CheckConcurrency, which re-reads the row and compares checksums, then CheckUpdate,
 * which rejects a changed key pair that is already taken. Delete fetches the row first when the
 * object is new, then runs the same concurrency check.
 */
using Csla;
using FASTER.Application.TableLookup;
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetWarrantyMeterCycle(Editable Root object).<br />
    /// This is a generated <see cref="AssetWarrantyMeterCycle"/> business object.
    /// </summary>
    [Serializable]
    public class AssetWarrantyMeterCycle : Csla.BusinessBase<AssetWarrantyMeterCycle>
    {
        //
        // Properties
        //
        /// <summary>
        /// Gets or sets the Asset Warranty ID value
        /// </summary>
        static readonly Csla.PropertyInfo<Int32> AssetWarrantyIDProperty = RegisterProperty<Int32>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<Int32>("AssetWarrantyID", "Asset Warranty ID"));
        public int AssetWarrantyID
        {
            get { return GetProperty(AssetWarrantyIDProperty); }
            set { SetProperty(AssetWarrantyIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Warranty Length value
        /// </summary>
        static readonly Csla.PropertyInfo<Int32> WarrantyLengthProperty = RegisterProperty<Int32>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<Int32>("WarrantyLength", "Warranty Length"));
        public int WarrantyLength
        {
            get { return GetProperty(WarrantyLengthProperty); }
            set { SetProperty(WarrantyLengthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Warranty Start value
        /// </summary>
        static readonly Csla.PropertyInfo<Nullable<Int32>> WarrantyStartProperty = RegisterProperty<Nullable<Int32>>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<Nullable<Int32>>("WarrantyStart", "Warranty Start"));
        public Nullable<int> WarrantyStart
        {
            get { return GetProperty(WarrantyStartProperty); }
            set { SetProperty(WarrantyStartProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Asset Meter ID value
        /// </summary>
        static readonly Csla.PropertyInfo<Int32> AssetMeterIDProperty = RegisterProperty<Int32>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<Int32>("AssetMeterID", "Asset Meter ID"));
        public int AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Warranty Next value
        /// </summary>
        static readonly Csla.PropertyInfo<Nullable<Int32>> WarrantyNextProperty = RegisterProperty<Nullable<Int32>>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<Nullable<Int32>>("WarrantyNext", "Warranty Next"));
        /// <summary>
        /// Filled from the WarrantyMeterExpire column; SetValues never sends it, so changes to it
        /// are not written by insert or update.
        /// </summary>
        public Nullable<int> WarrantyNext
        {
            get { return GetProperty(WarrantyNextProperty); }
            set { SetProperty(WarrantyNextProperty, value); }
        }

        /// <summary>
        /// Loaded by Fetch but not sent by SetValues, so it is only ever read from the database.
        /// </summary>
        static readonly Csla.PropertyInfo<String> MeterDescProperty = RegisterProperty<String>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<String>("MeterDesc", "Meter Description"));
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        /// <summary>
        /// Gets the Original Asset Warranty ID value
        /// </summary>
        static readonly Csla.PropertyInfo<Int32> OriginalAssetWarrantyIDProperty = RegisterProperty<Int32>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<Int32>("OriginalAssetWarrantyID", "Original Asset Warranty ID"));
        /// <summary>
        /// Key value as last loaded or saved; CheckUpdate compares it with the current
        /// AssetWarrantyID to decide whether the key pair changed.
        /// </summary>
        public int OriginalAssetWarrantyID
        {
            get { return GetProperty(OriginalAssetWarrantyIDProperty); }
        }

        /// <summary>
        /// Gets the Original Asset Meter ID value
        /// </summary>
        static readonly Csla.PropertyInfo<Int32> OriginalAssetMeterIDProperty = RegisterProperty<Int32>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<Int32>("OriginalAssetMeterID", "Original Asset Meter ID"));
        /// <summary>
        /// Key value as last loaded or saved; it has no setter and is written only by Fetch,
        /// DataPortal_Insert and DataPortal_Update.
        /// </summary>
        public int OriginalAssetMeterID
        {
            get { return GetProperty(OriginalAssetMeterIDProperty); }
        }

        /// <summary>
        /// Gets the Checksum value
        /// </summary>
        [NotUndoable()]
        static readonly Csla.PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetWarrantyMeterCycle), new Csla.PropertyInfo<UInt32>("Crc32", "Checksum"));
        /// <summary>
        /// Checksum of the field values as they stood after the last fetch, insert, update or
        /// delete; CheckConcurrency compares it with the checksum of a freshly read copy of the
        /// row.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        //
        // Construction
        //
        /// <summary>
        /// Prevents a default instance of the <see cref="AssetWarrantyMeterCycle"/> class from being created.
        /// </summary>
        private AssetWarrantyMeterCycle()
        { /* Require use of factory methods */ }




        /// <summary>
        /// Builds an object from a reader already positioned on a row; CheckConcurrency uses it to
        /// get the database copy and its checksum.
        /// </summary>
        internal AssetWarrantyMeterCycle(FASTER.Application.Common.NullableDataReader rdr)
        {
            // Marking the object old before loading means a later Save goes to DataPortal_Update
            // instead of DataPortal_Insert.
            MarkOld();
            this.Fetch(rdr);
        }
        /// <summary>
        /// Serializable so it can be passed through the data portal as the criteria for Fetch and
        /// Delete.
        /// </summary>
        [Serializable]
        class CriteriaMeter
        {
            /// <summary>
            /// Both fields are readonly and set only in the constructor, so a criteria object keeps
            /// the key pair it was built with.
            /// </summary>
            private readonly int _assetWarrantyID;
            private readonly int _assetMeterID;

            public int AssetWarrantyID
            {
                get { return _assetWarrantyID; }
            }

            public int AssetMeterID
            {
                get { return _assetMeterID; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="CriteriaMeter"/> class.
            /// </summary>
            /// <param name="assetWarrantyID">The Asset Warranty ID.</param>
            /// <param name="assetMeterID">The Asset Meter ID.</param>
            public CriteriaMeter(int assetWarrantyID, int assetMeterID)
            {
                _assetWarrantyID = assetWarrantyID;
                _assetMeterID = assetMeterID;
            }
        }

        // Catch all to catch ID values for lookup
        protected override object GetIdValue()
        {
            // The two key values joined by a colon, so warranty 5 with meter 7 gives the ID "5:7".
            return string.Format("{0}:{1}",
                ReadProperty(AssetWarrantyIDProperty),
                ReadProperty(AssetMeterIDProperty));
        }

        #region Authorization Rules
        /// <summary>
        /// Determines whether adding object is allow.
        /// </summary> 

        /// <returns>
        ///     <c>true</c> if adding object is allow; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // Asks the security layer whether the current user may add this object;
            // NewAssetWarrantyMeterCycle and Save call this before creating or inserting.
            return FASTER.Application.Security.AssetPermission.Check(FASTER.Application.Security.AssetPerm.AssetWarrantyMeterCycleAdd);
        }

        /// <summary>
        /// Determines whether getting object is allow.
        /// </summary> 

        /// <returns>
        ///     <c>true</c> if getting object is allow; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return FASTER.Application.Security.AssetPermission.Check(FASTER.Application.Security.AssetPerm.AssetWarrantyMeterCycleGet);
        }

        /// <summary>
        /// Determines whether deleting object is allow.
        /// </summary> 

        /// <returns>
        ///     <c>true</c> if deleting object is allow; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return FASTER.Application.Security.AssetPermission.Check(FASTER.Application.Security.AssetPerm.AssetWarrantyMeterCycleDelete);
        }

        /// <summary>
        /// Determines whether editing object is allow.
        /// </summary> 

        /// <returns>
        ///     <c>true</c> if editing object is allow; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return FASTER.Application.Security.AssetPermission.Check(FASTER.Application.Security.AssetPerm.AssetWarrantyMeterCycleAdd);
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="AssetWarrantyMeterCycle"/> object.
        /// </summary>
        public static AssetWarrantyMeterCycle NewAssetWarrantyMeterCycle()
        {
            // The permission check comes before the data portal call, so a user without add rights
            // gets a SecurityException and no object is created.
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "AssetWarrantyMeterCycle"));
            // The data portal runs DataPortal_Create, which is marked RunLocal.
            return DataPortal.Create<AssetWarrantyMeterCycle>();
        }
        /// <summary>
        /// Factory method. Loads a <see cref="AssetWarrantyMeterCycle"/> object.
        /// </summary>
        /// <param name="assetWarrantyID">The Asset Warranty ID.</param>
        /// <param name="assetMeterID">The Asset Meter ID.</param>
        public static AssetWarrantyMeterCycle GetMeterCycle(int assetWarrantyID, int assetMeterID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyMeterCycle"));
            // The data portal passes the criteria to DataPortal_Fetch, which throws if no row
            // matches the pair.
            return DataPortal.Fetch<AssetWarrantyMeterCycle>(new CriteriaMeter(assetWarrantyID, assetMeterID));
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="AssetWarrantyMeterCycle"/> object.
        /// </summary>
        /// <param name="assetWarrantyID">The Asset Warranty ID.</param>
        /// <param name="assetMeterID">The Asset Meter ID.</param>
        public static void Delete(int assetWarrantyID, int assetMeterID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "AssetWarrantyMeterCycle"));
            // The data portal passes the criteria to DataPortal_Delete on a new instance, so that
            // method fetches the row before deleting it.
            DataPortal.Delete<AssetWarrantyMeterCycle>(new CriteriaMeter(assetWarrantyID, assetMeterID));
        }

        /// <summary>
        /// Saves the object.
        /// </summary>
        public AssetWarrantyMeterCycle Save()
        {
            // The checks run in order: delete rights for a deleted object, add rights for a new
            // one, then the edit check for every save, whatever its state.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "AssetWarrantyMeterCycle"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "AssetWarrantyMeterCycle"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "AssetWarrantyMeterCycle"));

            // After the checks pass, the base Save routes the object to insert, update or delete
            // according to its IsNew and IsDeleted state.
            return base.Save();
        }
        #endregion
        #region Data Access

        /// <summary>
        /// Load defaults for the <see cref="AssetWarrantyMeterCycle"/> object.
        /// </summary>
        /// 

        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the calling side; running the object rules here evaluates
            // them against the default field values.
            this.CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="AssetWarrantyMeterCycle"/> object.
        /// </summary>
        /// <param name="criteriaMeter">The <see cref="CriteriaMeter"/> criteriaMeter.</param>
        private void DataPortal_Fetch(CriteriaMeter criteriaMeter)
        {
            // The connection manager comes from GetMultiTennantManager and is disposed when the
            // using block ends, as are the command and the reader inside it.
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The same Get procedure is used by CheckConcurrency, so both read the row the
                // same way.
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleGet"))
                {
                    #region " Set Parameter "
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteriaMeter.AssetWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", criteriaMeter.AssetMeterID));
                    #endregion " Set Parameter "

                    // The reader is wrapped in a NullableDataReader so Fetch can read nullable
                    // columns with GetNullableInt32 and GetNullableString.
                    using (FASTER.Application.Common.NullableDataReader rdr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows returned by the procedure
                        // are ignored.
                        if (rdr.Read())
                        {
                            // Fetch also sets the Original key values and the checksum that a
                            // later update or delete compares against.
                            this.Fetch(rdr);
                        }
                        else
                        {
                            // no data -> handle this as an error or unexpected behavior
                            throw new Csla.DataPortalException(FASTER.Application.Common.ExceptionResources.AssetWarrantyMeterCycleGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="AssetWarrantyMeterCycle"/> object from the given data.
        /// </summary>
        /// <param name="rdr">The Data Reader</param>
        private void Fetch(FASTER.Application.Common.NullableDataReader rdr)
        {
            #region " Feed Data "
            // The two key columns are loaded first, because the Original properties below copy
            // them.
            LoadProperty(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
            LoadProperty(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
            // The column names differ from the property names: WarrantyMeterLength feeds
            // WarrantyLength and WarrantyMeterExpire feeds WarrantyNext.
            LoadProperty(WarrantyLengthProperty, rdr.GetInt32("WarrantyMeterLength"));
            LoadProperty(WarrantyStartProperty, rdr.GetNullableInt32("WarrantyMeterStart"));
            LoadProperty(WarrantyNextProperty, rdr.GetNullableInt32("WarrantyMeterExpire"));
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
            #endregion " Feed Data "
            #region " Feed Original Data "
            // LoadProperty sets these values without running rules or marking the object dirty, so
            // they hold the key pair exactly as it was read.
            LoadProperty(OriginalAssetWarrantyIDProperty, ReadProperty(AssetWarrantyIDProperty));
            LoadProperty(OriginalAssetMeterIDProperty, ReadProperty(AssetMeterIDProperty));
            #endregion " Feed Original Data "
            #region " Checksum "
            // The checksum is taken after every other field is loaded, so it reflects the full
            // state that was read.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
            #endregion " Checksum "
        }

        /// <summary>
        /// Inserts a new <see cref="AssetWarrantyMeterCycle"/> object in the database.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Runs inside a TransactionScope, so the existence check and the insert share one
            // transaction.
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws EntityExist if the key pair is already present, before any parameter is
                // built.
                this.CheckInsert(ReadProperty(AssetWarrantyIDProperty), ReadProperty(AssetMeterIDProperty));
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleInsert"))
                {
                    // Sends only the key pair, start and length; WarrantyNext and MeterDesc are
                    // not included.
                    this.SetValues(ctx, cmd);
                    // CheckRowsAffected receives the row count from the insert and the
                    // AssetWarrantyMeterCycleNew message for its error case.
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.AssetWarrantyMeterCycleNew, this);
                    // After a successful insert the current key becomes the Original key, so a
                    // later update is compared against what was just saved.
                    LoadProperty(OriginalAssetWarrantyIDProperty, ReadProperty(AssetWarrantyIDProperty));
                    LoadProperty(OriginalAssetMeterIDProperty, ReadProperty(AssetMeterIDProperty));
                    // The checksum is recomputed from the in-memory fields so the next concurrency
                    // check has a current base value.
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the parameters for insert and update to the command.
        /// </summary>
        private void SetValues(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd)
        {
            #region " Set Parameter "
            // The same parameter set serves both the Insert and Update procedures, so the
            // procedures must accept these four names.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", ReadProperty(AssetWarrantyIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
            // A null WarrantyStart is passed on as is to CreateParameter.
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyStart", ReadProperty(WarrantyStartProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty(WarrantyLengthProperty)));
            #endregion " Set Parameter "
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="AssetWarrantyMeterCycle"/> object.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update so that a row changed or removed by someone else since it
                // was loaded stops the save with a DataPortalException.
                this.CheckConcurrency(ReadProperty(AssetWarrantyIDProperty), ReadProperty(AssetMeterIDProperty));
                // When the key pair differs from the Original pair, this makes sure the new pair
                // is not already used by another row.
                this.CheckUpdate(ReadProperty(AssetWarrantyIDProperty), ReadProperty(AssetMeterIDProperty));
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleUpdate"))
                {
                    this.SetValues(ctx, cmd);
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.AssetWarrantyMeterCycleUpdate, this);
                    // Once the update succeeds, the saved key becomes the new Original key, and
                    // the checksum below is refreshed the same way.
                    LoadProperty(OriginalAssetWarrantyIDProperty, ReadProperty(AssetWarrantyIDProperty));
                    LoadProperty(OriginalAssetMeterIDProperty, ReadProperty(AssetMeterIDProperty));
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletion.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Builds criteria from the object's current key values and reuses the criteria-based
            // delete.
            DataPortal_Delete(new CriteriaMeter(ReadProperty(AssetWarrantyIDProperty), ReadProperty(AssetMeterIDProperty)));
        }

        /// <summary>
        /// Deletes the <see cref="AssetWarrantyMeterCycle"/> object from database.
        /// </summary>
        /// <param name="criteriaMeter">The <see cref="CriteriaMeter"/> criteriaMeter.</param>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(CriteriaMeter criteriaMeter)
        {
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // An object created only to delete by key is still new and has no checksum, so the
                // row is fetched first; this also throws when the pair does not exist.
                if (this.IsNew)
                    this.DataPortal_Fetch(criteriaMeter);
                // Re-reads the row and compares checksums, so a row changed since this object
                // loaded it is not deleted.
                this.CheckConcurrency(ReadProperty(AssetWarrantyIDProperty), ReadProperty(AssetMeterIDProperty));
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleDelete"))
                {
                    #region " Set Parameter "
                    // The delete uses the criteria values, not the object's fields; for a fetched
                    // object they are the same key pair.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteriaMeter.AssetWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", criteriaMeter.AssetMeterID));
                    #endregion " Set Parameter "
                    // The row count from the delete is passed to CheckRowsAffected along with the
                    // AssetWarrantyMeterCycleDelete message.
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.AssetWarrantyMeterCycleDelete, this);
                    // The checksum is recomputed from the object's fields after the row is
                    // removed.
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Checks Insert.
        /// </summary>
        private void CheckInsert(int assetWarrantyID, int assetMeterID)
        {
            // The existence procedure returns a scalar; any non-null result counts as an existing
            // row.
            bool exist = false;
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", assetMeterID));
                    // Example: if the procedure returns a value for warranty 5 and meter 7, exist
                    // becomes true and the insert is refused.
                    exist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exist)
            {
                // Throwing here stops the caller before the insert or update procedure is created
                // or run.
                throw new Csla.DataPortalException(FASTER.Application.Common.StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks Concurrency.
        /// </summary>
        private void CheckConcurrency(int assetWarrantyID, int assetMeterID)
        {
            // Remains null when the Get procedure returns no row, which is reported below as
            // EntityNotExist.
            AssetWarrantyMeterCycle aWMC = null;
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", assetMeterID));
                    using (FASTER.Application.Common.NullableDataReader rdr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // The reader constructor runs Fetch, so the database copy gets its
                            // checksum from exactly the same loading steps as this object.
                            aWMC = new AssetWarrantyMeterCycle(rdr);
                        }
                    }
                }
            }
            // A missing row is reported before the checksums are compared.
            if (object.Equals(aWMC, null))
            {
                throw new Csla.DataPortalException(
                  string.Format(FASTER.Application.Common.StringResources.EntityNotExist, "AssetWarrantyMeterCycle"), this);
            }
            // Different checksums mean the stored row no longer matches what this object last
            // loaded or saved, so the save stops with ConcurrencyException.
            if (!ReadProperty<UInt32>(Crc32Property).Equals(aWMC.Crc32))
            {
                throw new Csla.DataPortalException(
                  string.Format(FASTER.Application.Common.StringResources.ConcurrencyException, "AssetWarrantyMeterCycle"), this);
            }
        }

        /// <summary>
        /// Checks Update.
        /// </summary>
        private void CheckUpdate(int assetWarrantyID, int assetMeterID)
        {
            // GetChangeState compares the Original and current values of both key fields; when it
            // reports NoChanged the key is unchanged and no existence check is needed.
            if (object.Equals(FASTER.Application.Common.Function.GetChangeState(
                  ReadProperty<int>(OriginalAssetWarrantyIDProperty), assetWarrantyID,
                  ReadProperty<int>(OriginalAssetMeterIDProperty), assetMeterID), FASTER.Application.Common.ChangeState.NoChanged))
            {
                return;
            }
            // A changed key is handled like a new one: if the new pair already exists, CheckInsert
            // throws EntityExist.
            CheckInsert(assetWarrantyID, assetMeterID);
        }
        #endregion
    }
}
