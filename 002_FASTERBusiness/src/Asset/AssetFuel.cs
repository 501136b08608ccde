/*
 * Represents one fuel entry of an asset as a CSLA business object, keyed by asset ID and fuel ID
 * and stored through stored procedures. The static factories and Save check asset permissions
 * before handing off to the data portal. Fetch loads the managed properties from a reader row,
 * keeps copies of FuelID and HistoryQtyReference as the "original" values, and ends with a
 * checksum over the field manager. Update and delete reload the stored row and compare checksums
 * to detect concurrent changes, and insert and key-changing updates first reject duplicates. When
 * an update changes the history quantity reference, a nested command moves the matching QtyFuel
 * column data in the history tables.
 */
using System;
using System.Linq;
using System.Text;
using Csla;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    #region //Class Description
    /// This object is used to provide access to the Asset.Fuel that is responsible for
    ///  handling Asset Fuel related stuff
    #endregion

    [Serializable]
    public class AssetFuel : BusinessBase<AssetFuel>
    {
        /// <summary>
        /// Kept private so that new instances come from the factory methods and the data portal
        /// rather than direct construction.
        /// </summary>
        private AssetFuel() { /* require use of factory methods */ }

        /// <summary>
        /// Builds an already-persisted instance from the reader's current row; CheckConcurrency
        /// uses it to get a fresh checksum computed the same way Fetch computes this object's own.
        /// MarkOld runs first so the instance counts as existing, not new.
        /// </summary>
        internal AssetFuel(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }


        #region//Properties

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetFuel), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Part of the composite key but settable, so an update can move the entry to another fuel;
        /// OriginalFuelID keeps the key the row is stored under.
        /// </summary>
        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(typeof(AssetFuel), new PropertyInfo<int>("FuelID", "Fuel ID"));
        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> FuelCapacityProperty = RegisterProperty<decimal>(c => c.FuelCapacity);
        public decimal FuelCapacity
        {
            get { return GetProperty(FuelCapacityProperty); }
            set { SetProperty(FuelCapacityProperty, value); }
        }

        private static readonly PropertyInfo<int?> FuelUnitIDProperty = RegisterProperty<int?>(typeof(AssetFuel), new PropertyInfo<int?>("FuelUnitID", "Fuel Unit ID"));
        public int? FuelUnitID
        {
            get { return GetProperty(FuelUnitIDProperty); }
            set { SetProperty(FuelUnitIDProperty, value); }
        }

        /// <summary>
        /// Number used to build a QtyFuel{n} column name in Asset.History (see
        /// UpdateHistoryQtyRefCommand); null means no column is referenced.
        /// </summary>
        private static readonly PropertyInfo<short?> HistoryQtyReferenceProperty = RegisterProperty<short?>(c => c.HistoryQtyReference);
        public short? HistoryQtyReference
        {
            get { return GetProperty(HistoryQtyReferenceProperty); }
            set { SetProperty(HistoryQtyReferenceProperty, value); }
        }

        /// <summary>
        /// Read-only and filled only from the reader; SetValues never sends it, so it is not saved
        /// back.
        /// </summary>
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(c => c.FuelDesc);
        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        /// <summary>
        /// Value of HistoryQtyReference as last loaded or saved; DataPortal_Update compares against
        /// it to decide whether history columns must be moved, and it names the source column.
        /// </summary>
        private static readonly PropertyInfo<short?> OriginalHistoryQtyReferenceProperty = RegisterProperty<short?>(typeof(AssetFuel), new PropertyInfo<short?>("OriginalHistoryQtyReference", "Original History Quantity Reference"));
        public short? OriginalHistoryQtyReference
        {
            get { return GetProperty(OriginalHistoryQtyReferenceProperty); }
        }

        /// <summary>
        /// FuelID as stored in the database; update uses it to find the row even after FuelID has
        /// been changed in memory.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalFuelIDProperty = RegisterProperty<int>(typeof(AssetFuel), new PropertyInfo<int>("OriginalFuelID", "Original Fuel ID"));
        public int OriginalFuelID
        {
            get { return GetProperty(OriginalFuelIDProperty); }
        }

        /// <summary>
        /// The Business Object's Checksum for concurrency detection.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetFuel), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Recomputed after every fetch, insert and update; CheckConcurrency compares it with the
        /// checksum of a freshly read row.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region//Methods
        protected override object GetIdValue()
        {
            // Identity combines the asset ID with the fuel description, not the fuel ID; asset 12
            // with description "Diesel" gives "12:Diesel".
            return string.Format("{0}:{1}", ReadProperty(AssetIDProperty), ReadProperty(FuelDescProperty));
        }

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetFuelNew);
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Viewing a fuel entry is gated by the AssetFuelEdit permission.
            return AssetPermission.Check(AssetPerm.AssetFuelEdit);
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetFuelDelete);
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            // Edit rights are checked against the same AssetFuelNew permission that CanAddObject
            // uses.
            return AssetPermission.Check(AssetPerm.AssetFuelNew);
        }

        #endregion //Authorization

        #region Static Methods

        /// <summary>
        /// Creates the new asset fuel.
        /// </summary>
        /// <returns></returns>
        public static AssetFuel NewAssetFuel()
        {
            // The permission check happens before anything reaches the data portal, so an
            // unauthorised caller gets a SecurityException and no object.
            if (!CanAddObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetFuel")); }
            return DataPortal.Create<AssetFuel>();
        }

        /// <summary>
        /// Gets the asset fuel.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="fuelID">The fuel ID.</param>
        /// <returns></returns>
        public static AssetFuel Get(int assetID, int fuelID)
        {
            if (!CanGetObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetFuel")); }
            // The criteria route to DataPortal_Fetch(Criteria), which throws when no row matches
            // the pair.
            return DataPortal.Fetch<AssetFuel>(new Criteria(assetID, fuelID));
        }
        /// <summary>
        /// Deletes the specified asset ID.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="fuelID">The fuel ID.</param>
        [Obsolete("Invoke Delete_Self() instead.", true)]
        new public static void Delete(int assetID, int fuelID)
        {
            // The Obsolete attribute is set as an error, so calls to this method do not compile;
            // deletion is meant to go through the instance delete path (DataPortal_DeleteSelf).
            if (!CanDeleteObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetFuel")); }
            DataPortal.Delete<AssetFuel>(new Criteria(assetID, fuelID));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The checks run in order and the last applies to every save. A new object needs add
        /// rights and then edit rights, which are both AssetFuelNew. A deleted object needs
        /// AssetFuelDelete and also AssetFuelNew.
        /// </summary>
        public new AssetFuel Save()
        {
            if (IsDeleted && !CanDeleteObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetFuel")); }
            if (IsNew && !CanAddObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetFuel")); }
            if (!CanEditObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetFuel")); }

            return base.Save();
        }

        #endregion

        #region DataPortal methods

        #region DataPortal_Fetch

        #region Helpers

        /// <summary>
        /// Serializable because it is passed through the data portal; it carries only the composite
        /// key.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _assetID;
            private readonly int _fuelID;

            public int AssetID { get { return _assetID; } }
            public int FuelID { get { return _fuelID; } }

            public Criteria(int assetID, int fuelID)
            { _assetID = assetID; _fuelID = fuelID; }
        }

        #endregion

        /// <summary>
        /// Only the first returned row is used; an empty result raises a DataPortalException with
        /// the AssetFuelGet message.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteria.FuelID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetFuelGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// FuelDesc is read as a non-nullable string and UnitMeasure as nullable, so the procedure
        /// is expected to return a description for every row.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
            LoadProperty(FuelCapacityProperty, rdr.GetDecimal("FuelCapacity"));
            LoadProperty(FuelUnitIDProperty, rdr.GetNullableInt32("FuelUnitID"));
            LoadProperty(HistoryQtyReferenceProperty, rdr.GetNullableInt16("HistoryQtyReference"));
            LoadProperty(FuelDescProperty, rdr.GetString("FuelDesc"));
            LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));

            // The original snapshots are read from the same columns as the current values, so
            // right after a fetch they are equal and no history move is pending.
            LoadProperty(OriginalHistoryQtyReferenceProperty, rdr.GetNullableInt16("HistoryQtyReference"));
            LoadProperty(OriginalFuelIDProperty, rdr.GetInt32("FuelID"));

            // Taken last so the checksum covers every value loaded above.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }
        #endregion

        #region DataPortal_Insert/Update
        /// <summary>
        /// Runs inside a TransactionScope set up by the data portal for the duplicate check and the
        /// insert.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws EntityExist before the insert if AssetFuelGet, called with these three
                // values, returns a value.
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty), ReadProperty(HistoryQtyReferenceProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelInsert"))
                {
                    SetValues(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                       ExceptionResources.AssetFuelNew, this);

                    // After the row is written, the originals and checksum are reset to the saved
                    // state, so a later update's concurrency check and history comparison start
                    // from here.
                    LoadProperty(OriginalHistoryQtyReferenceProperty, ReadProperty(HistoryQtyReferenceProperty));
                    LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Looks the row up by OriginalFuelID because FuelID may already hold the new key
                // that the database does not yet have.
                CheckConcurrency(ReadProperty(AssetIDProperty), ReadProperty(OriginalFuelIDProperty));
                // Checks for duplicates only when FuelID has changed (see CheckUpdate).
                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty), ReadProperty(HistoryQtyReferenceProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelUpdate"))
                {
                    SetValues(ctx, cmd);
                    // Added after the shared parameters so the procedure receives both the new
                    // FuelID and the key the row currently has.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalFuelID", ReadProperty(OriginalFuelIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                       ExceptionResources.AssetFuelNew, this);

                    // Moves history data only when a new reference is set and differs from the
                    // stored one; for example original 2 and new 3 runs the move, while original 3
                    // and new null runs nothing.
                    if (ReadProperty(HistoryQtyReferenceProperty) != null)
                    {
                        if ((ReadProperty(HistoryQtyReferenceProperty)) != ReadProperty(OriginalHistoryQtyReferenceProperty))
                        {
                            UpdateHistoryQtyRefInHistory();
                        }
                    }
                    // Resets the snapshots and checksum so this object matches the row just
                    // written.
                    LoadProperty(OriginalHistoryQtyReferenceProperty, ReadProperty(HistoryQtyReferenceProperty));
                    LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; sends the five editable values and leaves out FuelDesc,
        /// UnitMeasure and the original snapshots.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {

            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelCapacity", ReadProperty(FuelCapacityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelUnitID", ReadProperty(FuelUnitIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryQtyReference", ReadProperty(HistoryQtyReferenceProperty)));

        }
        #endregion

        #region Delete Methods

        #region DataPortal_DeleteSelf
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Builds the criteria from the current key and hands off to DataPortal_Delete.
            DataPortal_Delete(new Criteria(ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Takes the key from this object's properties, not from the criteria, and checks
                // the checksum against the row under the current FuelID before deleting.
                CheckConcurrency(ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelDelete"))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.AssetFuelDelete, this);
                }
            }
        }
        #endregion
        #endregion

        #endregion

        #region DataPortal Supporting methods

        /// <summary>
        /// Runs AssetFuelGet with an extra history reference parameter and throws EntityExist when
        /// the call returns a value.
        /// </summary>
        private void CheckInsert(int assetID, int fuelID, short? historyQtyRef)
        {
            bool isValidated = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryQtyReference", historyQtyRef));
                    // isValidated becomes true when ExecuteScalar returns anything other than
                    // null, meaning a matching entry was found.
                    isValidated = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                }
            }
            if (isValidated)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Rereads the stored row into a new instance so its checksum comes from the same Fetch
        /// logic, then checks that the row still exists and that the checksums are equal.
        /// </summary>
        private void CheckConcurrency(int assetID, int fuelID)
        {
            AssetFuel result = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            result = new AssetFuel(dr);
                        }
                    }
                }
            }
            if (object.Equals(result, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetFuel"), this);

            // A mismatch means the stored row differs from what this object last loaded or saved,
            // so the operation stops with a ConcurrencyException.
            if (ReadProperty(Crc32Property).Equals(result.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetFuel"), this);
        }

        /// <summary>
        /// Keeping the same FuelID cannot collide with another entry, so the duplicate check runs
        /// only for a changed key.
        /// </summary>
        private void CheckUpdate(int assetID, int fuelID, short? historyQtyRef)
        {
            if (fuelID.Equals(ReadProperty(OriginalFuelIDProperty)).Equals(true))
                return;

            CheckInsert(assetID, fuelID, historyQtyRef);
        }

        /// <summary>
        /// Does nothing when there was no original reference; otherwise it passes the asset and
        /// both column numbers as shorts to the command.
        /// </summary>
        private void UpdateHistoryQtyRefInHistory()
        {
            if (ReadProperty(OriginalHistoryQtyReferenceProperty) != null)
            {
                DataPortal.Execute(new UpdateHistoryQtyRefCommand(ReadProperty(AssetIDProperty), Convert.ToInt16(ReadProperty(OriginalHistoryQtyReferenceProperty)), Convert.ToInt16(ReadProperty(HistoryQtyReferenceProperty))));
            }
        }

        /// <summary>
        /// Builds and runs a text SQL batch that moves fuel quantities from one QtyFuel column of
        /// Asset.History to another for a single asset.
        /// </summary>
        [Serializable]
        private class UpdateHistoryQtyRefCommand : CommandBase<UpdateHistoryQtyRefCommand>
        {
            private readonly int _assetID;
            private readonly short _prevHistoryQtyRef;
            private readonly short _newHistoryQtyRef;
            /// <summary>
            /// Starts with the UPDATE prefix; DataPortal_Execute appends the SET clauses and the
            /// optional second statement.
            /// </summary>
            private readonly StringBuilder _query;

            public UpdateHistoryQtyRefCommand(int assetID, short prevHistoryQtyRef, short newHistoryQtyRef)
            {
                _assetID = assetID;
                _prevHistoryQtyRef = prevHistoryQtyRef;
                _newHistoryQtyRef = newHistoryQtyRef;
                _query = new StringBuilder("UPDATE Asset.History SET ");
            }

            /// <summary>
            /// This constructor is used to update the values in HistoryQtyRef after deleting the history.
            /// This is because , history is deleted before schedule details are deleted. 
            /// Here, the prevHistoryQty is removed from the history and nothing is put in new history qty.
            /// Coz, history table needs to be empty..
            /// </summary>
            /// <param name="assetID"></param>
            /// <param name="prevHistoryQtyRef"></param>
            public UpdateHistoryQtyRefCommand(int assetID, short prevHistoryQtyRef)
            {
                // _newHistoryQtyRef keeps its default of 0, which DataPortal_Execute treats as "no
                // target column", so the source column is only cleared.
                _assetID = assetID;
                _prevHistoryQtyRef = prevHistoryQtyRef;
                _query = new StringBuilder("UPDATE Asset.History SET ");
            }

            protected override void DataPortal_Execute()
            {
                // With prev 2 and new 3 the batch becomes "UPDATE Asset.History SET QtyFuel3 +=
                // QtyFuel2, QtyFuel2 = 0 WHERE assetID = @p_AssetID" plus the HistoryDetails
                // rename; with new 0 only "QtyFuel2 = 0" is set.
                if (_newHistoryQtyRef != 0)
                {
                    _query.Append(string.Format("QtyFuel{0} += QtyFuel{1}, ", _newHistoryQtyRef.ToString(), _prevHistoryQtyRef.ToString()));
                }
                // The previous column is always zeroed, after any add into the new column in the
                // same statement.
                _query.Append(string.Format("QtyFuel{0} = 0 WHERE assetID = @p_AssetID", _prevHistoryQtyRef.ToString()));
                if (_newHistoryQtyRef != 0)
                {
                    // Renames AffectedColumnName in the detail rows of this asset's history, so
                    // those records point to the column the quantities moved to.
                    _query.Append(string.Format("; UPDATE Asset.HistoryDetails SET AffectedColumnName = 'QtyFuel{0}' WHERE (AffectedColumnName = 'QtyFuel{1}' AND (HistoryID IN ( SELECT HistoryID FROM Asset.History WHERE AssetID = @p_AssetID)))", _newHistoryQtyRef.ToString(), _prevHistoryQtyRef.ToString()));
                }
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Column numbers are placed into the SQL text from the short fields, and only
                    // the asset ID is passed as a parameter.
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, _query.ToString()))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
