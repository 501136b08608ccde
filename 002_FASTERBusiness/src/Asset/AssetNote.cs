/*
 * Holds one note attached to an asset and stores it through stored procedures on a multi-tenant
 * connection. Static Can* methods check asset permissions and guard the factory methods and Save,
 * and the data portal then routes to Create, Fetch, Insert, Update or DeleteSelf. Fetch and each
 * successful write store a checksum of the loaded fields in Crc32. Before an update or delete,
 * CheckConcurrency reloads the row and compares checksums, so a save fails if the row changed
 * since this object loaded it. Every write then clears the cached notes of the owning asset.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Security;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetNote : BusinessBase<AssetNote>
    {
        #region Business Methods

        /// <summary>
        /// Read-only through its public property; it is set only by Fetch or from the insert's
        /// output parameter, and GetIdValue returns it as the object's identity.
        /// </summary>
        private static readonly PropertyInfo<int> AssetNoteIDProperty = RegisterProperty<int>(typeof(AssetNote), new PropertyInfo<int>("AssetNoteID", "Asset Note ID"));

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetNote), new PropertyInfo<int>("AssetID", "Asset ID"));

        private static readonly PropertyInfo<string> AssetNoteTextProperty = RegisterProperty<string>(typeof(AssetNote), new PropertyInfo<string>("AssetNoteText", "Asset Note Text"));

        private static readonly PropertyInfo<string> AssetNoteSubjectProperty = RegisterProperty<string>(typeof(AssetNote), new PropertyInfo<string>("AssetNoteSubject", "Asset Note Subject"));

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetNote), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetNote), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetNote), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetNote), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        /// <summary>
        /// Checksum of the field values as last loaded or saved, never recomputed on edits, so it
        /// stands for the row the object started from; NotUndoable keeps it out of undo snapshots,
        /// so cancelling edits never restores an older checksum.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetNote), new PropertyInfo<uint>("Crc32", "Checksum"));

        public int AssetNoteID { get { return GetProperty(AssetNoteIDProperty); } }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public string AssetNoteText
        {
            get { return GetProperty(AssetNoteTextProperty); }
            set { SetProperty(AssetNoteTextProperty, value); }
        }

        public string AssetNoteSubject
        {
            get { return GetProperty(AssetNoteSubjectProperty); }
            set { SetProperty(AssetNoteSubjectProperty, value); }
        }

        /// <summary>
        /// Returns the loaded value passed through Function.ToLocalTime; the field itself keeps the
        /// value exactly as Fetch or Insert loaded it.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Subject is limited to 60 characters; a null subject, which Fetch allows, passes this
            // rule.
            BusinessRules.AddRule(new MaxLength(AssetNoteSubjectProperty, 60));
        }
        #endregion Business Methods

        #region Constructor

        private AssetNote() { /* require use of factory method */ }
        /// <summary>
        /// Builds an existing note from a reader already positioned on a row; MarkOld first makes a
        /// later Save run an update instead of an insert, and CheckConcurrency uses this to rebuild
        /// the current database row with a freshly computed checksum.
        /// </summary>
        internal AssetNote(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Private Properties

        protected override object GetIdValue()
        {
            return ReadProperty(AssetNoteIDProperty);
        }

        #endregion

        #region Factory Methods

        public static bool CanAddObject()
        {
            return (AssetPermission.Check(AssetPerm.AssetNoteAdd));
        }

        public static bool CanGetObject()
        {
            return (AssetPermission.Check(AssetPerm.AssetNotesView));
        }

        public static bool CanDeleteObject()
        {
            return (AssetPermission.Check(AssetPerm.AssetNotesDelete));
        }

        /// <summary>
        /// Editing is governed by the same permission as adding a note.
        /// </summary>
        public static bool CanEditObject()
        {
            return (AssetPermission.Check(AssetPerm.AssetNoteAdd));
        }

        public static AssetNote NewAssetNote()
        {
            if (!CanAddObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetNote")); }
            return DataPortal.Create<AssetNote>();
        }

        public static AssetNote Get(int assetNoteID)
        {
            if (!CanGetObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetNote")); }

            return DataPortal.Fetch<AssetNote>(assetNoteID);
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to it is a compile error; the
        /// attribute message names the replacement.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetNoteID)
        {
            if (!CanDeleteObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetNote")); }
            DataPortal.Delete<AssetNote>(new SingleCriteria<AssetNote, int>(assetNoteID));
        }

        /// <summary>
        /// Checks run for deleted, then new, then every save; because the edit check applies to all
        /// saves, deleting a note also needs the permission CanEditObject checks.
        /// </summary>
        public new AssetNote Save()
        {
            if (IsDeleted && !CanDeleteObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetNote")); }
            if (IsNew && !CanAddObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetNote")); }
            if (!CanEditObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetNote")); }

            return base.Save();
        }

        #endregion

        #region Data Access
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Stamps the creator from the current identity, which must be a ZENNOTIAIdentity or
            // the cast throws; Insert later sends this value as @p_CreatedUserID.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Evaluates the rules once so the new object's broken-rule state is known before any
            // property is set.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                const string commandText = "faster.AssetNoteGet";
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, commandText))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; when no row comes back a DataPortalException
                        // with the AssetNoteGet message is raised.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetNoteGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetNoteIDProperty, rdr.GetInt32("AssetNoteID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNoteTextProperty, rdr.GetString("AssetNoteText"));
            // Subject may be null in the database, unlike the text, which is read with GetString.
            LoadProperty(AssetNoteSubjectProperty, rdr.GetNullableString("AssetNoteSubject"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // The checksum is taken after every field is loaded, so it covers the whole row;
            // CheckConcurrency compares it with the one computed for a freshly read copy.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                const string commandText = "faster.AssetNoteInsert";
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, commandText))
                {
                    // ID and created date are output parameters filled by the procedure and loaded
                    // back after the call.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetNoteID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    // SetValues adds the shared parameters, including the @p_ModifiedDate output
                    // read back below, so it has to run before ExecuteNonQuery.
                    SetValues(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetNoteNew, this);
                    LoadProperty(AssetNoteIDProperty, (int)cmd.Parameters["@p_AssetNoteID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Recomputed after the server-assigned ID and dates are loaded, so the next
                    // update's concurrency check compares against the row as just saved.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
            // Runs after the connection block ends, clearing cached notes for this asset once the
            // write has executed.
            InvalidateCache();
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Stamps the current user as modifier on the object as well as on the command, so the
            // object matches what was written.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteText", ReadProperty(AssetNoteTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteSubject", ReadProperty(AssetNoteSubjectProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // Sends the identity name as @p_ContextInfo; the delete sends it the same way.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Reloads the row and compares checksums before anything is written; because the
                // method carries TransactionScope, the check and the update run in the same
                // ambient transaction.
                CheckConcurrency(ReadProperty(AssetNoteIDProperty));
                const string commandText = "faster.AssetNoteUpdate";
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, commandText))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteID", ReadProperty(AssetNoteIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetNoteUpdate, this);
                    // Only the modified date comes back from an update; ID, creator and created
                    // date stay as loaded.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
            InvalidateCache();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deleting a marked object reuses the criteria delete with the object's own ID.
            DataPortal_Delete(ReadProperty(AssetNoteIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A delete also fails when the row was changed or removed since this object loaded
                // it.
                CheckConcurrency(criteria);
                const string commandText = "faster.AssetNoteDelete";
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, commandText))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetNoteDelete, this);
                }
            }
            InvalidateCache();
        }

        private void InvalidateCache()
        {
            // BypassPropertyChecks lets AssetID be read without property authorization checks.
            using (BypassPropertyChecks)
            {
                // Clears the AssetNoteInfo cache entry for the owning asset ID.
                BusinessInfo.Asset.AssetNoteInfo.InvalidateCache(AssetID);
            }
        }

        #endregion

        /// <summary>
        /// Reads the current row through faster.AssetNoteGet and builds a note from it, whose Fetch
        /// computes its checksum. No row gives an EntityNotExist error. A checksum different from
        /// this object's Crc32, for example after another user changed the subject since this note
        /// was loaded, gives a ConcurrencyException error. A match lets the caller go on writing.
        /// </summary>
        private void CheckConcurrency(int assetNoteID)
        {
            AssetNote current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                const string commandText = "faster.AssetNoteGet";
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, commandText))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteID", assetNoteID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            current = new AssetNote(rdr);
                        }
                    }
                }
            }

            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetNote"), this);
            }

            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetNote"), this);
            }
        }
    }
}
