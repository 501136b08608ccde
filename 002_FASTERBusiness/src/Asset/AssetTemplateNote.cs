/*
 * Represents one note attached to an asset as an editable CSLA business object, loaded and saved
 * through stored procedures on a ZennotiaConnectionManager. Static factories go through the
 * DataPortal, which calls DataPortal_Create, DataPortal_Fetch, DataPortal_Insert,
 * DataPortal_Update or the delete methods; the internal reader constructors let a list build
 * already-saved children straight from a result set. Every load or save ends by recomputing Crc32
 * over the loaded fields. Before an update or delete, CheckConcurrency re-reads the row and
 * rejects the write when its checksum no longer matches. Inserts and deletes then invalidate the
 * AssetTemplateNoteInfo cache for the note's asset.
 */
using System;
using System.Data;
using Csla;
using System.Reflection;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Properties that have only getters (the IDs, dates, user IDs and checksum) are set only
    /// through LoadProperty in the data access methods, so callers can change only AssetID,
    /// AssetNoteText and AssetNoteSubject.
    /// </summary>
    [Serializable]
    public class AssetTemplateNote : BusinessBase<AssetTemplateNote>
    {
        #region Properties

        private static readonly PropertyInfo<int> AssetNoteIDProperty = RegisterProperty<int>(typeof(AssetTemplateNote), new PropertyInfo<int>("AssetNoteID", "Asset Note ID"));
        /// <summary>
        /// Asset Note ID
        /// </summary>
        public int AssetNoteID
        {
            get { return GetProperty(AssetNoteIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateNote), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Asset ID
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetNoteTextProperty = RegisterProperty<string>(typeof(AssetTemplateNote), new PropertyInfo<string>("AssetNoteText", "Asset Note Text"));
        /// <summary>
        /// Asset Note Text
        /// </summary>
        public string AssetNoteText
        {
            get { return GetProperty(AssetNoteTextProperty); }
            set { SetProperty(AssetNoteTextProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetNoteSubjectProperty = RegisterProperty<string>(typeof(AssetTemplateNote), new PropertyInfo<string>("AssetNoteSubject", "Asset Note Subject"));
        /// <summary>
        /// Asset Note Subject
        /// </summary>
        public string AssetNoteSubject
        {
            get { return GetProperty(AssetNoteSubjectProperty); }
            set { SetProperty(AssetNoteSubjectProperty, value); }
        }

        private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(typeof(AssetTemplateNote), new PropertyInfo<System.DateTime>("CreatedDate", "Create Date"));
        /// <summary>
        /// Create Date
        /// </summary>
        public System.DateTime CreatedDate
        {
            // The getter passes the stored value through Function.ToLocalTime on every read, while
            // the backing field keeps the value as loaded from the database.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(typeof(AssetTemplateNote), new PropertyInfo<System.DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Modified Date
        /// </summary>
        public System.DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateNote), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Modified User ID
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateNote), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Created User ID
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Holds the checksum from the last load or save; CheckConcurrency compares it with a
        /// checksum computed from a fresh read of the same row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateNote), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Checksum
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Business Rules

        /// <summary>
        /// Add business rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A subject longer than 60 characters breaks this rule and leaves the object invalid
            // rather than being truncated.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetNoteSubjectProperty, 60));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Instances come only from the DataPortal, which needs this parameterless constructor, or
        /// from the reader constructors below.
        /// </summary>
        private AssetTemplateNote()
        { /* require use of factory methods */ }

        internal AssetTemplateNote(Application.Common.NullableDataReader rdr)
        {
            // MarkOld runs before loading so the object counts as an existing row, and a later
            // Save takes the update path rather than insert.
            MarkOld();
            Fetch(rdr);
        }
        internal AssetTemplateNote(Application.Common.NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            Fetch(rdr);
            // Only a note built for a list is marked as a child, and a child is saved through its
            // parent list, not through its own Save.
            if (isChild.Equals(true))
            {
                MarkAsChild();
            }
        }
        /// <summary>
        /// CSLA uses AssetNoteID as the object's identity; it stays 0 on a new note until
        /// DataPortal_Insert loads the generated ID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetNoteIDProperty);
        }
        /// <summary>
        /// Check if the business object can be added
        /// </summary>
        public static bool CanAddObject()
        {
            // Each Can* method returns true as shown, so the permission checks in the factories
            // and in Save pass for every caller.
            return true;
        }

        /// <summary>
        /// Check if the business object can be retrieved
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Check if the business object can be deleted
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Check if the business object can be updated
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Create a new Asset Note
        /// </summary>
        public static AssetTemplateNote NewAssetNote()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateNote"));
            }
            // RunLocal on DataPortal_Create makes this create run on the calling side rather than
            // through a remote portal.
            return DataPortal.Create<AssetTemplateNote>();
        }

        /// <summary>
        /// Get Asset Note by ID
        /// </summary>
        public static AssetTemplateNote Get(int assetNoteID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateNote"));
            }
            // Throws a DataPortalException when no row matches the ID, as DataPortal_Fetch shows.
            return DataPortal.Fetch<AssetTemplateNote>(assetNoteID);
        }

        /// <summary>
        /// Delete Asset Note by ID
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetNoteID)
        {
            // Obsolete with error set to true turns any call to this method into a compile error;
            // a note is deleted by marking it deleted and saving it.
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateNote"));
            }
            DataPortal.Delete<AssetTemplateNote>(new Csla.SingleCriteria<AssetTemplateNote, int>(assetNoteID));
        }

        /// <summary>
        /// Save the current Asset Note object or mark for deletion
        /// </summary>
        public new AssetTemplateNote Save()
        {
            // The checks run in order: delete permission for a deleted note, add permission for a
            // new one, then edit permission, which applies to every save.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateNote"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateNote"));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateNote"));
            }
            // Callers should keep the returned object, since the data portal may return a
            // different instance than this one.
            return base.Save();

        }

        #endregion

        #region Data Access

        /// <summary>
        /// Initialize a new business object
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // A new note records the current user as creator. The cast throws if the identity is
            // not a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            // Running the rules at once makes the MaxLength rule's state known on the new note
            // before any edit.
            CheckObjectRules();
        }

        /// <summary>
        /// Load a business object
        /// </summary>
        void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row of the result is read; an empty result throws with
                        // the AssetNoteGet message.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.AssetNoteGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Load data from reader
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetNoteIDProperty, rdr.GetInt32("AssetNoteID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNoteTextProperty, rdr.GetString("AssetNoteText"));
            // The subject is the only column read with GetNullableString; every other column uses
            // a plain typed getter.
            LoadProperty<string>(AssetNoteSubjectProperty, rdr.GetNullableString("AssetNoteSubject"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // The checksum is computed last, after every field is loaded, so it covers this row's
            // values exactly as CheckConcurrency's fresh read will.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The insert runs inside a TransactionScope, so the procedure's changes are rolled back if
        /// anything in this method throws.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteInsert"))
                {
                    // The procedure returns the new note's ID and created date through these
                    // output parameters.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetNoteID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    // SetValues adds the shared parameters, including the @p_ModifiedDate output
                    // parameter read back after execution, so it must run before ExecuteNonQuery.
                    SetValues(ctx, cmd);

                    // The affected-row count goes to Function.CheckRowsAffected, which gets the
                    // AssetNoteNew message and this object for its error.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetNoteNew, this);

                    // The database-assigned ID and dates are loaded first and the checksum
                    // recomputed after them, so a later update's concurrency check compares
                    // against the saved row.
                    LoadProperty(AssetNoteIDProperty, (int)cmd.Parameters["@p_AssetNoteID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
            // The cache is invalidated only after the command and connection are disposed, keyed
            // by the note's AssetID.
            InvalidateCache();
        }

        /// <summary>
        /// Set values to be used by "Insert" & "Update"
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteText", ReadProperty(AssetNoteTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteSubject", ReadProperty(AssetNoteSubjectProperty)));
            // The identity name is passed as context information to the procedure.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the update command is built, so a missing or
                // changed row throws and no update is sent.
                CheckConcurrency(ReadProperty(AssetNoteIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteID", ReadProperty(AssetNoteIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetNoteUpdate, this);

                    // Only the modified date and checksum change after an update; the other fields
                    // already hold the values that were written.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Both DeleteSelf paths, direct and as a child of a list, delegate to
            // DataPortal_Delete with the note's own ID.
            DataPortal_Delete(ReadProperty(AssetNoteIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(AssetNoteIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The same checksum check guards deletes, so a note changed by someone else since
                // it was loaded is not deleted.
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetNoteDelete, this);
                }
            }
            InvalidateCache();
        }

        /// <summary>
        /// Refreshes the cached information.
        /// </summary>
        private void InvalidateCache()
        {
            // BypassPropertyChecks lets AssetID be read without property authorization checks.
            using (BypassPropertyChecks)
            {
                AssetTemplateNoteInfo.InvalidateCache(AssetID);
            }
        }

        /// <summary>
        /// Check object's concurrency before update
        /// </summary>
        private void CheckConcurrency(int assetNoteID)
        {
            // A second note is built from a fresh read with the reader constructor, so its
            // checksum comes from the same Fetch code. Example: this note was loaded with subject
            // "A"; another user saves subject "B"; the fresh read gives a different checksum and
            // the ConcurrencyException is thrown.
            AssetTemplateNote obj = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNoteID", assetNoteID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            obj = new AssetTemplateNote(rdr);
                        }
                    }
                }
            }
            // No row for the ID means the note was deleted since loading, reported as
            // EntityNotExist.
            if (Object.Equals(obj, null))
            {
                throw new DataPortalException(string.Format(FASTER.Application.Common.StringResources.EntityNotExist, "AssetTemplateNote"), this);
            }
            if (ReadProperty(Crc32Property) != obj.Crc32)
            {
                throw new DataPortalException(string.Format(FASTER.Application.Common.StringResources.ConcurrencyException, "AssetTemplateNote"), this);
            }
        }

        #endregion
    }
}
