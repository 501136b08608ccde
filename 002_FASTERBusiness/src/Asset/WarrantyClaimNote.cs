/*
 * Models one note on a warranty claim as a CSLA editable business object, read and written through
 * Asset stored procedures over a multi-tenant connection. Static factory and Can* methods check
 * asset permissions before the data portal runs the matching DataPortal_ method. A checksum of the
 * loaded fields is taken after every read or write. Update and delete re-read the row and compare
 * checksums to detect changes made since this copy was loaded. Each successful write invalidates
 * the cached note info for the parent claim, and a nested command sends a claim ID to the delete
 * procedure.
 */
namespace FASTER.Business.Asset
{
    using System;
    using System.Security;
    using System.Data;
    using System.Data.SqlClient;
    using System.Net.Http;
    using Application.Common;
    using Application.Security;
    using Csla;
    using Csla.Core;
    using Csla.Rules.CommonRules;
    using BusinessInfo.Asset;
    using Newtonsoft.Json;

    [Serializable]
    public class WarrantyClaimNote : BusinessBase<WarrantyClaimNote>
    {
        #region Properties

        /// <summary>
        /// Database identity with no setter; it is set only by Fetch or by the insert's output
        /// parameter.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyClaimNoteIDProperty = RegisterProperty<int>(c => c.WarrantyClaimNoteID);

        public int WarrantyClaimNoteID
        {
            get { return GetProperty(WarrantyClaimNoteIDProperty); }
        }

        /// <summary>
        /// Parent claim key; the MinValue rule of 1 means a new note with the default 0 stays
        /// invalid until this is set.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyClaimIDProperty = RegisterProperty<int>(c => c.WarrantyClaimID);

        public int WarrantyClaimID
        {
            get { return GetProperty(WarrantyClaimIDProperty); }
            set { SetProperty(WarrantyClaimIDProperty, value); }
        }

        private static readonly PropertyInfo<string> WarrantyClaimNoteTextProperty = RegisterProperty<string>(c => c.WarrantyClaimNoteText);

        public string WarrantyClaimNoteText
        {
            get { return GetProperty(WarrantyClaimNoteTextProperty); }
            set { SetProperty(WarrantyClaimNoteTextProperty, value); }
        }

        private static readonly PropertyInfo<string> WarrantyClaimNoteSubjectProperty = RegisterProperty<string>(c => c.WarrantyClaimNoteSubject);

        public string WarrantyClaimNoteSubject
        {
            get { return GetProperty(WarrantyClaimNoteSubjectProperty); }
            set { SetProperty(WarrantyClaimNoteSubjectProperty, value); }
        }

        /// <summary>
        /// The raw database value is stored by LoadProperty; the public getter converts it with
        /// Function.ToLocalTime on every read.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Checksum over the field values, recomputed after each fetch, insert and update;
        /// CheckConcurrency compares it with a freshly read row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only the claim ID and subject length are checked here; for example, a 61-character
        /// subject breaks the MaxLength rule, while the note text has no rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(WarrantyClaimIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(WarrantyClaimNoteSubjectProperty, 60));
        }

        /// <summary>
        /// Private, so instances come only from the factory methods, the data portal or the reader
        /// constructor.
        /// </summary>
        private WarrantyClaimNote() { }

        /// <summary>
        /// Used by the list fetch and by CheckConcurrency; MarkOld flags the object as existing, so
        /// a later save runs an update rather than an insert.
        /// </summary>
        internal WarrantyClaimNote(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Standard Methods

        protected override object GetIdValue()
        {
            return ReadProperty(WarrantyClaimNoteIDProperty);
        }

        #endregion

        #region Factory Methods

        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimNote_Add);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimNoteView);
        }

        /// <summary>
        /// Editing is gated by the same add permission as creating.
        /// </summary>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimNote_Add);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimNoteDelete);
        }

        /// <summary>
        /// The permission check throws SecurityException before any data portal call is made.
        /// </summary>
        public static WarrantyClaimNote NewWarrantyClaimNote()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyClaimNote"));
            }

            return DataPortal.Create<WarrantyClaimNote>();
        }

        /// <summary>
        /// DataPortal_Fetch throws DataPortalException when no row matches the ID.
        /// </summary>
        public static WarrantyClaimNote Get(int warrantyClaimNoteID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimNote"));
            }
            return DataPortal.Fetch<WarrantyClaimNote>(warrantyClaimNoteID);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile; deletion
        /// goes through the instance save path that ends in DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int warrantyClaimNoteID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyClaimNote"));
            }
            DataPortal.Delete<WarrantyClaimNote>(new SingleCriteria<WarrantyClaimNote, int>(warrantyClaimNoteID));
        }

        /// <summary>
        /// The checks run in order, and the edit check applies to every save, so deleting or adding
        /// also needs the edit permission. base.Save returns a new instance, which callers must
        /// keep in place of this one.
        /// </summary>
        public new WarrantyClaimNote Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyClaimNote"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyClaimNote"));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "WarrantyClaimNote"));
            }
            return base.Save();
        }

        /// <summary>
        /// RunLocal runs this without a database call: it records the current user as creator, and
        /// CheckObjectRules then marks the new object invalid because WarrantyClaimID is 0.
        /// </summary>
        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimNoteID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                        Fetch(dr);
                    else
                    {
                        throw new DataPortalException(ExceptionResources.WarrantyClaimNoteGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// A null subject is allowed, other columns are read as required; the checksum is taken
        /// last so it covers every value loaded above.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(WarrantyClaimNoteIDProperty, dr.GetInt32("WarrantyClaimNoteID"));
            LoadProperty(WarrantyClaimIDProperty, dr.GetInt32("WarrantyClaimID"));
            LoadProperty(WarrantyClaimNoteTextProperty, dr.GetString("WarrantyClaimNoteText"));
            LoadProperty(WarrantyClaimNoteSubjectProperty, dr.GetNullableString("WarrantyClaimNoteSubject"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteInsert"))
            {
                SetParameters(ctx, cmd);
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_WarrantyClaimNoteID", DbType.Int32));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                // After the row-count check, the new ID and both dates come back as output
                // parameters, and the checksum is recomputed so a later concurrency check matches
                // this stored state.
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimNoteNew, this);
                LoadProperty(WarrantyClaimNoteIDProperty, (int)cmd.Parameters["@p_WarrantyClaimNoteID"].Value);
                LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

            }
            // Runs after the connection block closes, so the cache is cleared only when no
            // exception was thrown.
            InvalidateCache();
        }

        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check runs before the command is built; a mismatch throws, and
                // nothing is written.
                CheckConcurrency(ReadProperty(WarrantyClaimNoteIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimNoteID", ReadProperty(WarrantyClaimNoteIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimNoteUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
            InvalidateCache();
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", ReadProperty(WarrantyClaimIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimNoteText", ReadProperty(WarrantyClaimNoteTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimNoteSubject", ReadProperty(WarrantyClaimNoteSubjectProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by this object's own ID through the same path as a criteria delete.
            Logger.Info("WarrantyClaimNote DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(WarrantyClaimNoteIDProperty));
        }

        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(criteria);
                // Deletion is refused with a foreign-key error if any other rows reference this
                // note ID, before the delete procedure runs.
                var cnt = ForeignKeyInfoList.GetForeignKeyCount("WarrantyClaimNoteID", ReadProperty(WarrantyClaimNoteIDProperty));
                if (cnt > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimNoteID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimNoteDelete, this);
                }
            }
            InvalidateCache();
        }

        /// <summary>
        /// BypassPropertyChecks lets WarrantyClaimID be read through its public getter without
        /// property authorization; the cache is keyed by the parent claim, not by the note ID.
        /// </summary>
        private void InvalidateCache()
        {
            using (BypassPropertyChecks)
            {
                WarrantyClaimNoteInfo.InvalidateCache(WarrantyClaimID);
            }
        }

        /// <summary>
        /// Re-reads the row into a fresh object, whose Fetch computes its own checksum. Example: if
        /// another user changed the text after this copy was loaded, the checksums differ and a
        /// ConcurrencyException is thrown; if the row no longer exists, EntityNotExist is thrown
        /// instead.
        /// </summary>
        private void CheckConcurrency(int warrantyClaimNoteID)
        {
            WarrantyClaimNote item = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimNoteID", warrantyClaimNoteID));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                        item = new WarrantyClaimNote(dr);
                }
            }
            if (Object.Equals(item, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "WarrantyClaimNote"), this);
            }
            if (ReadProperty(Crc32Property).Equals(item.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "WarrantyClaimNote"), this);
            }
        }

        #endregion
        #region DataPortal Operations

        /// <summary>
        /// Passes a claim ID, not a note ID, and performs no permission check or cache
        /// invalidation.
        /// </summary>
        public static void DeleteWarrantyClaimNote(int warrantyClaimID)
        {
            DataPortal.Execute(new DeleteWarrantyClaimNoteCommand(warrantyClaimID));
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Server-side command that sends only the claim ID to the delete procedure.
        /// </summary>
        [Serializable()]
        private class DeleteWarrantyClaimNoteCommand : Csla.CommandBase<DeleteWarrantyClaimNoteCommand>
        {
            private readonly int _warrantyClaimID;

            public DeleteWarrantyClaimNoteCommand(int warrantyClaimID)
            {
                this._warrantyClaimID = warrantyClaimID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", _warrantyClaimID));
                    // The affected row count is not checked here, unlike in the instance delete.
                    cmd.ExecuteNonQuery(true);
                }
            }
        }

        #endregion
    }
}
