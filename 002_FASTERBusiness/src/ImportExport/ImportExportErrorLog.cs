/*
 * Holds one import/export error log record as an editable CSLA business object: a stored file's
 * bytes and name, an error file name, an import/export flag and the owning user. Static factory
 * methods check setup permissions and then go through the data portal to the private DataPortal_
 * methods. Those methods call faster.* stored procedures on a multi-tenant connection and copy
 * each row in through Fetch. Fetch and every save record a checksum and snapshots of the file name
 * and bytes. Updates and deletes reload the row to compare checksums, and inserts, and updates
 * that change the file, first check whether the same file name, bytes and user already exist.
 */
using System;
using System.Data;
using Csla;
using Csla.Serialization;
using System.Security;

using FASTER.Application.Security;
using FASTER.Application.Common;


namespace FASTER.Business.ImportExport
{
    [Serializable()]
    public class ImportExportErrorLog : BusinessBase<ImportExportErrorLog>
    {
        #region Business Methods
        /// <summary>
        /// Primary key. It has no setter, so it is filled only through LoadProperty, from Fetch or
        /// from the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> ImportExportErrorLogIDProperty = RegisterProperty<int>(c => c.ImportExportErrorLogID);

        public int ImportExportErrorLogID
        {
            get { return GetProperty(ImportExportErrorLogIDProperty); }
        }

        /// <summary>
        /// Raw file content. Together with IefFileName and UserID it forms the key that CheckInsert
        /// uses to reject duplicates.
        /// </summary>
        private static readonly PropertyInfo<byte[]> IefProperty = RegisterProperty<byte[]>(c => c.Ief);

        public byte[] Ief
        {
            get { return GetProperty(IefProperty); }
            set { SetProperty(IefProperty, value); }
        }

        private static readonly PropertyInfo<string> IefFileNameProperty = RegisterProperty<string>(c => c.IefFileName);

        public string IefFileName
        {
            get { return GetProperty(IefFileNameProperty); }
            set { SetProperty(IefFileNameProperty, value); }
        }

        private static readonly PropertyInfo<string> ErrorFileNameProperty = RegisterProperty<string>(c => c.ErrorFileName);

        public string ErrorFileName
        {
            get { return GetProperty(ErrorFileNameProperty); }
            set { SetProperty(ErrorFileNameProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsImportProperty = RegisterProperty<bool>(c => c.IsImport);

        public bool IsImport
        {
            get { return GetProperty(IsImportProperty); }
            set { SetProperty(IsImportProperty, value); }
        }

        /// <summary>
        /// Owner of the record. It has no public setter: DataPortal_Create takes it from the
        /// current identity and Fetch takes it from the row.
        /// </summary>
        private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);

        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
        }

        /// <summary>
        /// Set by the database on insert and read-only here. The getter converts the stored value
        /// with Function.ToLocalTime on every read.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// The setter stores the value through Function.ToUtc and the getter converts it back, so a
        /// value set and then read goes through both conversions. DataPortal_Update sends the
        /// stored value, not the local one.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
            set { SetProperty(ModifiedDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Snapshot of the file name as loaded, used by CheckUpdate to tell whether the duplicate
        /// key changed. It is not exposed for setting and is written in Fetch and after each save.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalIefFileNameProperty = RegisterProperty<string>(c => c.OriginalIefFileName);
        public string OriginalIefFileName
        {
            get { return GetProperty(OriginalIefFileNameProperty); }
        }
        /// <summary>
        /// Byte counterpart of OriginalIefFileName. CheckUpdate compares it with the current Ief.
        /// It is loaded only when the row's Ief column is not null.
        /// </summary>
        private static readonly PropertyInfo<byte[]> OriginalIefProperty = RegisterProperty<byte[]>(c => c.OriginalIef);
        public byte[] OriginalIef
        {
            get { return GetProperty(OriginalIefProperty); }
        }
        /// <summary>
        /// Checksum of the object's fields as they were last fetched or saved. CheckConcurrency
        /// compares it with a checksum freshly computed from the database row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #region BusinessRules

        /// <summary>
        /// Both file names are required. A new object starts with these rules checked by
        /// DataPortal_Create, so an empty name leaves the object invalid until it is set.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(IefFileNameProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ErrorFileNameProperty));
        }
        #endregion

        #endregion

        #region Factory Methods
        private ImportExportErrorLog()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Used by CheckConcurrency to build a throwaway copy from an already positioned reader.
        /// MarkOld flags it as existing, not new.
        /// </summary>
        internal ImportExportErrorLog(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// CSLA uses this value as the object's identity. New objects have 0 until the insert loads
        /// the generated key.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ImportExportErrorLogIDProperty);
        }

        /// <summary>
        /// Check if the currently logged on user has permission to view an existing object.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // All four permission checks use the same rule: either the module setup permission or
            // the manager permission is enough.
            return SetupPermission.Check(SetupPerm.ImportExportModuleSetup) ||
                SetupPermission.Check(SetupPerm.EIManager);
        }

        /// <summary>
        /// Check if the currently logged on user has permission to add a new object.
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            return SetupPermission.Check(SetupPerm.ImportExportModuleSetup) ||
                SetupPermission.Check(SetupPerm.EIManager);
        }

        /// <summary>
        /// Check if the currently logged on user has permission to edit an existing object.
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            return SetupPermission.Check(SetupPerm.ImportExportModuleSetup) ||
                SetupPermission.Check(SetupPerm.EIManager);
        }

        /// <summary>
        /// Check if the currently logged on user has permission to delete an existing object.
        /// </summary>
        /// <returns></returns>
        public static bool CanDeleteObject()
        {
            return SetupPermission.Check(SetupPerm.ImportExportModuleSetup) ||
                SetupPermission.Check(SetupPerm.EIManager);
        }

        public static ImportExportErrorLog NewImportExportErrorLog()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "ImportExportErrorLog"));
            // Runs DataPortal_Create, which is marked RunLocal, so creation happens without a
            // database call.
            return Csla.DataPortal.Create<ImportExportErrorLog>();
        }

        public static ImportExportErrorLog Get(int importExportErrorLogID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ImportExportErrorLog"));
            return DataPortal.Fetch<ImportExportErrorLog>(importExportErrorLogID);
        }

        

        /// <summary>
        /// Looks the record up by the same three-part key that the duplicate check uses instead of
        /// by ID. If nothing matches, the fetch throws a DataPortalException.
        /// </summary>
        public static ImportExportErrorLog Get(byte[] ief, string iefFileName, int userID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ImportExportErrorLog"));
            return DataPortal.Fetch<ImportExportErrorLog>(new Criteria(ief, iefFileName, userID));
        }

        /// <summary>
        /// Factory method. Saves a specified <see cref="ImportExportErrorLog"/> object.
        /// </summary>
        /// <returns>A reference to the saved object.</returns>
        public ImportExportErrorLog Save()
        {
            // The checks run in order, and the edit check applies to every save. A delete
            // therefore needs both delete and edit permission, and an insert needs both add and
            // edit permission.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "ImportExportErrorLog"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "ImportExportErrorLog"));
            if (!CanEditObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "ImportExportErrorLog"));
            return base.Save();
        }

        /// <summary>
        /// Factory method. Deletes a specified <see cref="ImportExportErrorLog"/> object from the database.
        /// </summary>
        /// <param name="importExportErrorLogID">The primary key of the object to be deleted.</param>
        public static void DeleteImportExportErrorLog(int importExportErrorLogID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "ImportExportErrorLog"));
            // The static delete reaches DataPortal_Delete on a fresh instance, whose IsNew state
            // makes it load the row before the concurrency check.
            DataPortal.Delete<ImportExportErrorLog>(importExportErrorLogID);
        }

        #endregion

        #region Data Access Portal
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the Required rules at once, so the new object reports its missing file names as
            // broken rules from the start.
            CheckObjectRules();
            // set UserID
            LoadProperty(UserIDProperty, ((ZENNOTIAIdentity)(Csla.ApplicationContext.User.Identity)).UserId);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ImportExportErrorLogID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. A missing ID raises the
                        // ImportExportErrorLogGet exception instead of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else { throw new DataPortalException(ExceptionResources.ImportExportErrorLogGet, this); }
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogGet"))
                {
                    // Uses the same stored procedure as the ID lookup but passes the file key
                    // parameters instead of an ID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Ief", criteria.Ief));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IefFileName", criteria.IefFileName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else { throw new DataPortalException(ExceptionResources.ImportExportErrorLogGet, this); }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ImportExportErrorLogIDProperty, rdr.GetInt32("ImportExportErrorLogID"));

            // A null Ief column leaves both Ief and OriginalIef at their defaults, so no cast of
            // DBNull to byte[] is tried.
            if (rdr["Ief"] != DBNull.Value)
            {
                LoadProperty(IefProperty, (byte[])rdr["Ief"]);
                LoadProperty(OriginalIefProperty, ReadProperty(IefProperty));
            }
            LoadProperty(IefFileNameProperty, rdr.GetString("IefFileName"));
            // Snapshot taken right after loading, so CheckUpdate can later tell whether the file
            // name was edited.
            LoadProperty(OriginalIefFileNameProperty, ReadProperty(IefFileNameProperty));
            LoadProperty(ErrorFileNameProperty, rdr.GetString("ErrorFileName"));
            LoadProperty(IsImportProperty, rdr.GetBoolean("IsImport"));
            LoadProperty(UserIDProperty, rdr.GetInt32("UserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // Crc32 for concurrency checking
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs inside the same transaction scope before the insert, so
                // a matching file name, bytes and user stops the save with EntityExist.
                CheckInsert(ReadProperty(IefFileNameProperty), ReadProperty(IefProperty), ReadProperty(UserIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogInsert"))
                {
                    SetParameter(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ImportExportErrorLogID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // Function.CheckRowsAffected is given the insert's row count, false and the
                    // insert error resource, before any output parameter is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.ImportExportErrorLogNew, this);
                    // The generated key and the server-set dates come back as output parameters
                    // and are loaded without running rules or marking the object dirty.
                    LoadProperty(ImportExportErrorLogIDProperty, (int)cmd.Parameters["@p_ImportExportErrorLogID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The snapshots and the checksum are refreshed so that a later update compares
                    // against what was just saved, not against empty values.
                    LoadProperty(OriginalIefProperty, ReadProperty(IefProperty));
                    LoadProperty(OriginalIefFileNameProperty, ReadProperty(IefFileNameProperty));
                    // Crc32 for concurrency checking
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, so the file, both names and the import flag are always
        /// written together.
        /// </summary>
        private void SetParameter(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Ief", ReadProperty(IefProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IefFileName", ReadProperty(IefFileNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ErrorFileName", ReadProperty(ErrorFileNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsImport", ReadProperty(IsImportProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info($"ImportExportErrorLog DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the duplicate check. A row changed or removed by
                // someone else fails here, before any other query runs.
                CheckConcurrency(ReadProperty(ImportExportErrorLogIDProperty));
                // Finds duplicates only when the file name or bytes differ from the snapshots, so
                // editing only ErrorFileName or IsImport skips the lookup.
                CheckUpdate(ReadProperty(IefFileNameProperty), ReadProperty(IefProperty), ReadProperty(UserIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ImportExportErrorLogID", ReadProperty(ImportExportErrorLogIDProperty)));
                    // The ModifiedDate read from the object goes to the procedure along with the
                    // ID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedDate", ReadProperty(ModifiedDateProperty)));
                    SetParameter(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ImportExportErrorLogUpdate, this);
                    // After a successful update the current values become the new originals, and
                    // the checksum is recomputed from the saved state.
                    LoadProperty(OriginalIefProperty, ReadProperty(IefProperty));
                    LoadProperty(OriginalIefFileNameProperty, ReadProperty(IefFileNameProperty));
                    // Crc32 for concurrency checking
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info($"ImportExportErrorLog DataPortal_DeleteSelf");

            // Deletes by this object's own ID. Because the object is not new, the delete uses its
            // existing checksum without reloading.
            DataPortal_Delete(ReadProperty(ImportExportErrorLogIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                if (IsNew)
                    DataPortal_Fetch(criteria);
                // When called through the static DeleteImportExportErrorLog, this instance is
                // loaded first, so the comparison uses a real snapshot.
                CheckConcurrency(criteria);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ImportExportErrorLogID", criteria));
                    // Function.CheckRowsAffected is given the row count, true and the delete error
                    // resource, just as in the update.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ImportExportErrorLogDelete, this);

                }
            }
        }

        /// <summary>
        /// Builds a second object from the current database row through the internal reader
        /// constructor. That constructor's Fetch computes the row's checksum in the same way, so
        /// the two checksums can be compared. For example, if the row's ErrorFileName changed after
        /// this object was loaded, the checksums differ and a ConcurrencyException is raised.
        /// </summary>
        private void CheckConcurrency(int importExportErrorLogID)
        {
            ImportExportErrorLog temp = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ImportExportErrorLogID", importExportErrorLogID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            temp = new ImportExportErrorLog(rdr);
                    }
                }
            }
            // A missing row is reported as EntityNotExist, separately from a checksum mismatch.
            if (Object.Equals(temp, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "ImportExportErrorLog"), this);
            if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "ImportExportErrorLog"), this);
        }

        /// <summary>
        /// Uses the lookup procedure with ExecuteScalar. Any non-null first value counts as an
        /// existing record for that file name, bytes and user, and then EntityExist is thrown.
        /// </summary>
        private void CheckInsert(string iefFileName, byte[] ief, int userID)
        {
            Boolean exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IefFileName", iefFileName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Ief", ief));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", userID));
                    exist = !(cmd.ExecuteScalar() == null);
                }
            }
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(string iefFileName, byte[] ief, int userID)
        {
            // The change state is worked out from the original and current file names and bytes.
            // Only ChangeState.NoChanges skips the duplicate lookup, and every other state runs
            // it.
            if (ChangeState.NoChanges.Equals(Function.GetChangeState(ReadProperty(OriginalIefFileNameProperty), iefFileName, ReadProperty(OriginalIefProperty), ief)))
                return;

            CheckInsert(iefFileName, ief, userID);
        }


        #endregion


        #region Criteria

        /// <summary>
        /// Carries the three-part lookup key through the data portal as one serializable object.
        /// Its fields are readonly and set only in the constructor.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly byte[] _ief;
            public byte[] Ief { get { return _ief; } }

            private readonly string _iefFileName;
            public string IefFileName { get { return _iefFileName; } }

            private readonly int _userID;
            public int UserID { get { return _userID; } }

            public Criteria(byte[] ief, string iefFileName, int userID)
            {
                _ief = ief;
                _iefFileName = iefFileName;
                _userID = userID;
            }
        }
        #endregion
    }
}
