/*
 * Edits a single asset warranty type row through CSLA. The static factories and Save go through
 * DataPortal, which calls the private DataPortal_Create, DataPortal_Fetch, DataPortal_Insert,
 * DataPortal_Update or DataPortal_DeleteSelf method that matches the object's state. Every load,
 * insert and update refreshes two snapshots: the name as last stored, and a checksum of the loaded
 * fields. Update and delete first re-read the row and compare checksums, so they refuse to write
 * over changes made elsewhere since this copy was loaded. Insert, and any update that renames,
 * first looks the name up to refuse a duplicate.
 */
using System;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Security;
using System.Data;

namespace FASTER.Application.TableLookup {
    ///<summary>
    /// TLAssetWarrantyType
    ///</summary>
    [Serializable()]
    public class TLAssetWarrantyType : BusinessBase<TLAssetWarrantyType> {
        #region Properties

        #region Name PropertyDefinitions

        /// <summary>
        /// The ID is read-only to callers and is set only by Fetch or from the insert procedure's
        /// output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty =
            RegisterProperty<int>(typeof(TLAssetWarrantyType),
            new PropertyInfo<int>("AssetWarrantyTypeID", "Asset Warranty Type ID"));

        private static readonly PropertyInfo<string> AssetWarrantyTypeProperty =
            RegisterProperty<string>(typeof(TLAssetWarrantyType),
            new PropertyInfo<string>("AssetWarrantyType", "Asset Warranty Type"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLAssetWarrantyType),
            new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Holds a copy of the name as last loaded or saved, so CheckUpdate can tell whether the
        /// name changed and needs a duplicate check.
        /// </summary>
        private static readonly PropertyInfo<string>
            OriginalAssetWarrantyTypeProperty =
            RegisterProperty<string>(typeof(TLAssetWarrantyType),
            new PropertyInfo<string>("OriginalAssetWarrantyType",
            "Original AssetWarrantyType"));

        /// <summary>
        /// Holds a checksum of the field values taken after each load or save. NotUndoable keeps
        /// undo operations from rolling it back, so it keeps describing the database row this
        /// object last saw.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(TLAssetWarrantyType),
            new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion // Name PropertyDefinitions

        ///<summary>
        /// AssetWarrantyTypeID
        ///</summary>
        public int AssetWarrantyTypeID {
            get {
                return GetProperty(AssetWarrantyTypeIDProperty);
            }
        }

        ///<summary>
        /// AssetWarrantyType
        ///</summary>
        public string AssetWarrantyType {
            get {
                return GetProperty(AssetWarrantyTypeProperty);
            }
            set {
                SetProperty(AssetWarrantyTypeProperty, value);
            }
        }

        ///<summary>
        /// IsObsolete
        ///</summary>
        public bool IsObsolete {
            get {
                return GetProperty(IsObsoleteProperty);
            }
            set {
                SetProperty(IsObsoleteProperty, value);
            }
        }

        ///<summary>
        /// string
        ///</summary>
        public string OriginalAssetWarrantyType {
            get { return GetProperty(OriginalAssetWarrantyTypeProperty); }
        }

        ///<summary>
        /// uint
        ///</summary>
        public uint Crc32 {
            get { return GetProperty(Crc32Property); }
        }

        #endregion // Properties

        #region Constructors
        /// <summary>
        /// Private so that instances come only from the static factories and the data portal.
        /// </summary>
        private TLAssetWarrantyType() {
        }
        /// <summary>
        /// Builds a copy of an existing row straight from an open reader; MarkOld flags it as not
        /// new. CheckConcurrency uses this to get a fresh checksum of the current database values.
        /// </summary>
        private TLAssetWarrantyType(NullableDataReader dr) {
            MarkOld();
            Fetch(dr);
        }
        #endregion // Constructors

        #region Business Methods
        /// <summary>
        /// Supplies the database ID as the object's identity value for CSLA.
        /// </summary>
        protected override object GetIdValue() {
            return ReadProperty(AssetWarrantyTypeIDProperty);
        }

        /// <summary>
        /// The name must be present and at most 60 characters, so a 61-character name leaves the
        /// object invalid.
        /// </summary>
        protected override void AddBusinessRules() {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetWarrantyTypeProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetWarrantyTypeProperty, 60));
        }
        #endregion // Buiness Methods

        #region Factory Methods

        /// <summary>
        /// These permission checks return true unconditionally, so the guards in the factories and
        /// in Save never throw as written.
        /// </summary>
        public static bool CanAddObject() {
            return true;
        }

        public static bool CanGetObject() {
            return true;
        }

        public static bool CanDeleteObject() {
            return true;
        }

        public static bool CanEditObject() {
            return true;
        }

        ///<summary>
        /// Create TLAssetWarrantyType
        ///</summary>
        public static TLAssetWarrantyType NewTLAssetWarrantyType() {
            if (!CanAddObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed,
                    "TLAssetWarrantyType"));

            // Routes to DataPortal_Create, which runs locally.
            return DataPortal.Create<TLAssetWarrantyType>();
        }

        ///<summary>
        /// Get TLAssetWarrantyType
        ///</summary>
        public static TLAssetWarrantyType Get(int assetWarrantyTypeID) {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetWarrantyType"));

            // Routes to DataPortal_Fetch(int); an ID with no row raises a DataPortalException from
            // there.
            return DataPortal.Fetch<TLAssetWarrantyType>(assetWarrantyTypeID);
        }

        ///<summary>
        /// Delete TLAssetWarrantyType
        ///</summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetWarrantyTypeID) {
            // Marked obsolete with the error flag set, so any call to this method fails to
            // compile. Rows are removed by marking the object deleted and saving it, which reaches
            // DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                    "TLAssetWarrantyType"));

            DataPortal.Delete<TLAssetWarrantyType>(new SingleCriteria<TLAssetWarrantyType, int>(assetWarrantyTypeID));
        }

        /// <summary>
        /// Checks delete, add and edit permission in that order, then hands off to CSLA's Save.
        /// CSLA picks insert, update or self-delete from IsNew and IsDeleted. The edit check
        /// applies in every case, including new and deleted objects.
        /// </summary>
        public TLAssetWarrantyType Save() {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                    "TLAssetWarrantyType"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed,
                    "TLAssetWarrantyType"));
            if (!CanEditObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed,
                    "TLAssetWarrantyType"));

            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side instead of the data portal server, because a
        /// new object needs no database access, only a rule check.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create() {
            CheckObjectRules();
        }
        #endregion // Factory Methods

        #region Data Access

        #region Fetch

        /// <summary>
        /// Loads one row by ID; when no row comes back it raises DataPortalException with the
        /// TLAssetWarrantyTypeGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd =
                    ctx.CreateCommand(CommandType.StoredProcedure,
                                                   "faster.TLAssetWarrantyTypeGet")) {
                    cmd.Parameters.Add(
                        ctx.CreateParameter("@p_AssetWarrantyTypeID",
                            criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader())) {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw
                                new DataPortalException(
                                ExceptionResources.TLAssetWarrantyTypeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. The original name is copied only after the name is loaded, and the
        /// checksum is taken last so it covers the freshly loaded fields.
        /// </summary>
        private void Fetch(NullableDataReader dr) {
            LoadProperty(AssetWarrantyTypeIDProperty, dr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty(AssetWarrantyTypeProperty, dr.GetString("AssetWarrantyType"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalAssetWarrantyTypeProperty, ReadProperty(AssetWarrantyTypeProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion // Fetch

        #region Insert

        /// <summary>
        /// TransactionScope wraps the duplicate check and the insert command in one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert() {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                // Runs before the insert command is built, so an existing row with the same name
                // throws EntityExist and nothing is written.
                CheckInsert(ReadProperty(AssetWarrantyTypeProperty));
                using (var cmd =
                    ctx.CreateCommand(CommandType.StoredProcedure,
                                      "faster.TLAssetWarrantyTypeInsert")) {
                    SetParameters(ctx, cmd);
                    // The procedure returns the new ID through this output parameter, which is
                    // read back once the command has run.
                    cmd.Parameters.Add(
                        ctx.CreateOutParameter("@p_AssetWarrantyTypeID", DbType.Int32));
                    // The affected row count goes to Function.CheckRowsAffected together with the
                    // insert failure message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                                               ExceptionResources.TLAssetWarrantyTypeNew, this);
                    LoadProperty(AssetWarrantyTypeIDProperty, (int)cmd.Parameters["@p_AssetWarrantyTypeID"].Value);
                    // After the insert the object mirrors the stored row, so the original name and
                    // the checksum are refreshed for later updates.
                    LoadProperty(OriginalAssetWarrantyTypeProperty, ReadProperty(AssetWarrantyTypeProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; it adds the name and the obsolete flag, and update then
        /// appends the ID itself.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd) {
            cmd.Parameters.Add(
                        ctx.CreateParameter(
                        "@p_AssetWarrantyType", ReadProperty(AssetWarrantyTypeProperty)));
            cmd.Parameters.Add(
                ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }
        #endregion // Insert

        #region Update

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update() {
            Logger.Info("AssetWarrantyType DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                // Concurrency is checked first, so a row that was changed or removed elsewhere
                // fails before the duplicate-name check or the update runs.
                CheckConcurrency(ReadProperty(AssetWarrantyTypeIDProperty));
                CheckUpdate(ReadProperty(AssetWarrantyTypeProperty));
                using (var cmd =
                    ctx.CreateCommand(CommandType.StoredProcedure,
                                      "faster.TLAssetWarrantyTypeUpdate")) {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(
                       ctx.CreateParameter(
                           "@p_AssetWarrantyTypeID", ReadProperty(AssetWarrantyTypeIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                                               ExceptionResources.TLAssetWarrantyTypeUpdate, this);
                    // Both snapshots are refreshed so that later checks compare against the values
                    // just written.
                    LoadProperty(OriginalAssetWarrantyTypeProperty, ReadProperty(AssetWarrantyTypeProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion // Update

        #region Self Delete

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf() {
            Logger.Info("AssetWarrantyType DataPortal_Delete");
            // Deletes by the object's current ID through the same path as the ID-based delete.
            DataPortal_Delete(ReadProperty(AssetWarrantyTypeIDProperty));
        }
        #endregion // Self Delete

        #region Delete

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                // A row that has changed since this copy was loaded, or no longer exists, stops
                // the delete here.
                CheckConcurrency(criteria);
                // Any row elsewhere that still references this ID, as counted by
                // ForeignKeyInfoList on the AssetWarrantyTypeID column, blocks the delete with
                // DatabaseForeignKeyError.
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetWarrantyTypeID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                using (var cmd =
                    ctx.CreateCommand(CommandType.StoredProcedure,
                                      "faster.TLAssetWarrantyTypeDelete")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                                               ExceptionResources.TLAssetWarrantyTypeDelete, this);
                }
            }
        }
        #endregion // Delete

        #region CheckRules

        /// <summary>
        /// Looks the name up with the Get procedure, passing the name instead of an ID.
        /// ExecuteScalar returns null when no row comes back, so any returned row counts as a
        /// duplicate.
        /// </summary>
        private void CheckInsert(string assetWarrantyType) {
            bool exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var dr =
                    ctx.CreateCommand(CommandType.StoredProcedure,
                                      "faster.TLAssetWarrantyTypeGet")) {
                    dr.Parameters.Add(
                        ctx.CreateParameter("@p_AssetWarrantyType", assetWarrantyType));
                    exist = dr.ExecuteScalar() != null;
                }
            }
            if (exist)
                throw new DataPortalException(
                    StringResources.EntityExist, this);
        }

        /// <summary>
        /// Re-reads the row by ID into a fresh object, whose constructor computes a checksum from
        /// the current database values. That checksum is compared with the one stored on this
        /// object at its last load or save. Example: this copy loaded with checksum A, another user
        /// then renames the row, the fresh read yields checksum B, and the save throws
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int assetWarrantyTypeID) {
            TLAssetWarrantyType obj = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd =
                    ctx.CreateCommand(CommandType.StoredProcedure,
                                      "faster.TLAssetWarrantyTypeGet")) {
                    cmd.Parameters.Add(
                        ctx.CreateParameter("@p_AssetWarrantyTypeID",
                            assetWarrantyTypeID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader())) {
                        if (dr.Read()) {
                            obj = new TLAssetWarrantyType(dr);
                        }
                    }
                }
            }
            // No row for the ID means the row was deleted elsewhere, which is reported as
            // EntityNotExist.
            if (Object.Equals(obj, null))
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist,
                    "TLAssetWarrantyType"), this);
            if (!ReadProperty(Crc32Property).Equals(obj.Crc32))
                throw new DataPortalException(
                    string.Format(StringResources.ConcurrencyException,
                    "TLAssetWarrantyType"), this);
        }

        /// <summary>
        /// Skips the duplicate check when the name is unchanged, so saving only an IsObsolete
        /// change does not find its own row as a duplicate. Example: a type loaded as "Standard"
        /// and renamed "Extended" runs CheckInsert("Extended"), which throws if that name already
        /// exists.
        /// </summary>
        private void CheckUpdate(string assetWarrantyType) {
            string original = ReadProperty(OriginalAssetWarrantyTypeProperty);
            if (assetWarrantyType.Equals(original))
                return;
            // Perform a different check if the state actually changes
            CheckInsert(assetWarrantyType);
        }
        #endregion // CheckRules

        #endregion // Data Access
    }
}
