/*
 * Represents one attachment of a warranty claim as an editable CSLA object that reads and writes
 * through Asset stored procedures on a multi-tenant connection. The New and Get factories and Save
 * check permissions first, then hand off to the data portal, which calls the DataPortal_ methods.
 * Fetch loads a data row into the properties and also backs the internal constructor, which lists
 * and the re-reads below use. A Crc32 checksum taken at load time is the optimistic concurrency
 * token: update and delete first re-read the stored row and stop if its checksum differs. Insert
 * and delete then clear the cached info for the parent claim.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Asset;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// This class provides the implementation of WarrantyClaimAttachment business object.
    /// </summary>
    [Serializable]
    public class WarrantyClaimAttachment : BusinessBase<WarrantyClaimAttachment>
    {
        #region PROPERTIES
        /// <summary>
        /// Identity key with no setter. It is filled only by Fetch or by the insert's output
        /// parameter, and GetIdValue returns it.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyClaimAttachmentIDProperty = RegisterProperty<int>(c => c.WarrantyClaimAttachmentID);
        public int WarrantyClaimAttachmentID
        {
            get { return GetProperty(WarrantyClaimAttachmentIDProperty); }
        }

        /// <summary>
        /// Parent claim key. The MinValue rule makes the default 0 invalid, so a new object fails
        /// validation until this is set to 1 or more. It also keys the cache cleared by
        /// InvalidateCache.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyClaimIDProperty = RegisterProperty<int>(c => c.WarrantyClaimID);
        public int WarrantyClaimID
        {
            get { return GetProperty(WarrantyClaimIDProperty); }
            set { SetProperty(WarrantyClaimIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // Each read passes the loaded value through Function.ToLocalTime. The stored field
            // keeps the value loaded from the row or from the insert output.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Set from the current identity in DataPortal_Create and sent only by the insert. Callers
        /// can only read it.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            // Converted the same way as CreatedDate. It is refreshed from the @p_ModifiedDate
            // output after each insert and update.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// Stamped with the current user's ID by SetParameters on each insert and update, not by
        /// callers.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(c => c.FileName);
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(c => c.FileExtension);
        /// <summary>
        /// Held without a dot, because Fetch joins it to FileName and GuidName with one. The rule
        /// allows at most 4 characters, so "pdf" or "docx" pass.
        /// </summary>
        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
            set { SetProperty(FileExtensionProperty, value); }
        }

        private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(c => c.AttachCategoryID);
        public int AttachCategoryID
        {
            get { return GetProperty(AttachCategoryIDProperty); }
            set { SetProperty(AttachCategoryIDProperty, value); }
        }

        private static readonly PropertyInfo<string> KeywordsProperty = RegisterProperty<string>(c => c.Keywords);
        public string Keywords
        {
            get { return GetProperty(KeywordsProperty); }
            set { SetProperty(KeywordsProperty, value); }
        }

        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        private static readonly PropertyInfo<byte[]> ImageProperty = RegisterProperty<byte[]>(c => c.Image);
        /// <summary>
        /// Raw file bytes. They stay unloaded when Get is called with includeImage false or when
        /// the column is null. On save they are sent as a binary parameter.
        /// </summary>
        public byte[] Image
        {
            get { return GetProperty(ImageProperty); }
            set { SetProperty(ImageProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty = RegisterProperty<bool>(c => c.IsStoredOnFileSystem);
        public bool IsStoredOnFileSystem
        {
            get { return GetProperty(IsStoredOnFileSystemProperty); }
            set { SetProperty(IsStoredOnFileSystemProperty, value); }
        }

        private static readonly PropertyInfo<long> FileSizeProperty = RegisterProperty<long>(c => c.FileSize);
        public long FileSize
        {
            get { return GetProperty(FileSizeProperty); }
            set { SetProperty(FileSizeProperty, value); }
        }

        private static readonly PropertyInfo<string> GuidNameProperty = RegisterProperty<string>(c => c.GuidName);
        public string GuidName
        {
            get { return GetProperty(GuidNameProperty); }
            set { SetProperty(GuidNameProperty, value); }
        }

        private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty = RegisterProperty<string>(c => c.FileGuidNameWithExtension);
        /// <summary>
        /// Built in Fetch as GuidName, a dot and FileExtension, but only when the GuidName column
        /// is not null; otherwise it keeps its default. Insert and update do not recompute it.
        /// </summary>
        public string FileGuidNameWithExtension
        {
            get { return GetProperty(FileGuidNameWithExtensionProperty); }
        }

        private static readonly PropertyInfo<string> FileNameWithExtensionProperty = RegisterProperty<string>(c => c.FileNameWithExtension);
        /// <summary>
        /// Built in Fetch; for example FileName "invoice" and FileExtension "pdf" give
        /// "invoice.pdf". Setting FileName or FileExtension afterwards does not refresh it.
        /// </summary>
        public string FileNameWithExtension
        {
            get { return GetProperty(FileNameWithExtensionProperty); }
        }

        private static readonly PropertyInfo<string> CategoryNameProperty = RegisterProperty<string>(c => c.CategoryName);
        /// <summary>
        /// Comes only from the CategoryName column of a fetched row and is never sent on save.
        /// </summary>
        public string CategoryName
        {
            get { return GetProperty(CategoryNameProperty); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        /// <summary>
        /// Checksum of the field state at the last fetch, insert or update, with no setter.
        /// CheckConcurrency compares it against a fresh read of the stored row.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region
        /// <summary>
        /// FileName, Keywords and Description may hold up to 80 characters, FileExtension up to 4,
        /// and GuidName up to 36, which fits a hyphenated GUID string. FileSize must be at least 1,
        /// so an empty file fails validation. Both ID references must be 1 or more.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(WarrantyClaimIDProperty, 1));
            BusinessRules.AddRule(new Required(FileNameProperty));
            BusinessRules.AddRule(new MaxLength(FileNameProperty, 80));
            BusinessRules.AddRule(new Required(FileExtensionProperty));
            BusinessRules.AddRule(new MaxLength(FileExtensionProperty, 4));
            BusinessRules.AddRule(new MinValue<int>(AttachCategoryIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(KeywordsProperty, 80));
            BusinessRules.AddRule(new MaxLength(DescriptionProperty, 80));
            BusinessRules.AddRule(new MaxLength(GuidNameProperty, 36));
            BusinessRules.AddRule(new MinValue<long>(FileSizeProperty, 1));
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so instances come only from the data portal or from the internal row
        /// constructor.
        /// </summary>
        private WarrantyClaimAttachment() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WarrantyClaimAttachment"/> class
        /// by using existing data.
        /// </summary>
        /// <param name="dr">A nullable SqlDataReader recordset with which to initialize the fields.</param>
        internal WarrantyClaimAttachment(NullableDataReader dr)
        {
            // Marked old before loading so the object counts as existing and a later Save goes to
            // DataPortal_Update rather than insert. Fetch runs here with includeImage left at
            // true.
            MarkOld();
            Fetch(dr);
        }
        #endregion

        #region Factory Method
        /// <summary>
        /// Gives CSLA the database ID as the object's identity, which is 0 for an object not yet
        /// inserted.
        /// </summary>
        protected override object GetIdValue() { return ReadProperty(WarrantyClaimAttachmentIDProperty); }

        /// <summary>
        /// Add and edit share one permission, so any user who may add may also edit.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimAttachmentEdit);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.WarrantyClaimAttachmentLookup);
        }

        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimAttachmentEdit);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimAttachmentDelete);
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        public static WarrantyClaimAttachment NewWarrantyClaimAttachment()
        {
            // Permission is checked before the data portal is reached. A refusal throws
            // SecurityException with the object name filled into the message.
            if (!CanAddObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyClaimAttachment"));
            // Routes to DataPortal_Create, which runs locally because of RunLocal.
            return DataPortal.Create<WarrantyClaimAttachment>();
        }

        /// <summary>
        /// Create an instance.
        /// </summary>
        public static WarrantyClaimAttachment Get(int warrantyClaimAttachmentID, bool includeImage = true)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimAttachment"));
            // The criteria pair carries the ID as Value1 and includeImage as Value2, and
            // DataPortal_Fetch reads both. Passing false skips loading the image bytes.
            return DataPortal.Fetch<WarrantyClaimAttachment>(new DoubleCriteria<Int32, Boolean>(warrantyClaimAttachmentID, includeImage));
        }

        /// <summary>
        /// Delete an instance.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(Int32 warrantyClaimAttachmentID)
        {
            // The Obsolete attribute is set as an error, so any call to this method fails to
            // compile.
            if (!CanDeleteObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyClaimAttachment"));
            DataPortal.Delete<WarrantyClaimAttachment>(new SingleCriteria<WarrantyClaimAttachment, Int32>(warrantyClaimAttachmentID));
        }

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        public new WarrantyClaimAttachment Save()
        {
            // The checks stack up: a deleted object needs delete permission and a new one needs
            // add permission. Every save, including new and deleted objects, also needs edit
            // permission, so a user with delete but no edit right cannot delete through Save.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyClaimAttachment"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyClaimAttachment"));
            if (!CanEditObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "WarrantyClaimAttachment"));
            // Returns the object that comes back from the data portal, so callers should carry on
            // with the returned instance.
            return base.Save();
        }
        #endregion Factory Method

        #region Data Access

        /// <summary>
        /// Create a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Because of RunLocal this runs on the calling side, so the identity is the current
            // user's. The cast throws if the principal's identity is not a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// Retrieves the object using the provided criteria.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            // Loads a single attachment by ID. A missing row throws DataPortalException rather
            // than leaving an empty object; when several rows come back, only the first is read.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimAttachmentID", criteria.Value1));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr, criteria.Value2);
                        else
                            throw new DataPortalException(ExceptionResources.WarrantyClaimAttachmentGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the object from the current data row.
        /// </summary>
        private void Fetch(NullableDataReader dr, bool includeImage = true)
        {
            // Columns read with GetInt32, GetString, GetBoolean or GetInt64 are expected to be
            // non-null. Keywords, Description and GuidName use nullable reads.
            LoadProperty(WarrantyClaimAttachmentIDProperty, dr.GetInt32("WarrantyClaimAttachmentID"));
            LoadProperty(WarrantyClaimIDProperty, dr.GetInt32("WarrantyClaimID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(FileNameProperty, dr.GetString("FileName"));
            LoadProperty(FileExtensionProperty, dr.GetString("FileExtension"));
            LoadProperty(AttachCategoryIDProperty, dr.GetInt32("AttachCategoryID"));
            LoadProperty(KeywordsProperty, dr.GetNullableString("Keywords"));
            LoadProperty(DescriptionProperty, dr.GetNullableString("Description"));
            LoadProperty(IsStoredOnFileSystemProperty, dr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty(FileSizeProperty, dr.GetInt64("FileSize"));
            LoadProperty(GuidNameProperty, dr.GetNullableString("GuidName"));
            // The checksum is taken at this step, after the scalar columns and before Image and
            // the derived names are loaded. CheckConcurrency and GetStoredChecksum get their
            // values through this same Fetch, so both sides compute it at the same point.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

            // Loads the bytes only when the column is not null and the caller asked for them.
            // Otherwise Image keeps whatever value it already had.
            if (dr["Image"] != DBNull.Value && includeImage)
                LoadProperty(ImageProperty, (byte[]) dr["Image"]);

            LoadProperty(FileNameWithExtensionProperty, $"{ReadProperty(FileNameProperty)}.{ReadProperty(FileExtensionProperty)}");

            // Tests the raw column rather than the loaded GuidName property.
            if (dr["GuidName"] != DBNull.Value)
                LoadProperty(FileGuidNameWithExtensionProperty, $"{ReadProperty(GuidNameProperty)}.{ReadProperty(FileExtensionProperty)}");
            LoadProperty(CategoryNameProperty, dr.GetString("CategoryName"));
        }

        /// <summary>
        /// Inserts a new object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The procedure fills the ID and the creation date through output parameters.
                    // SetParameters adds the @p_ModifiedDate output that is read below.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_WarrantyClaimAttachmentID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Function.CheckRowsAffected receives the procedure's row count before any
                    // output value is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimAttachmentNew, this);
                    LoadProperty(WarrantyClaimAttachmentIDProperty, (int)cmd.Parameters["@p_WarrantyClaimAttachmentID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Reads the new row back and takes its checksum through the internal
                    // constructor. The token then matches what CheckConcurrency computes from the
                    // database on the next update or delete, including any values the procedure
                    // itself set.
                    LoadProperty(Crc32Property, GetStoredChecksum(ReadProperty(WarrantyClaimAttachmentIDProperty)));
                }
            }

            // Runs after the connection is released and clears cached attachment info keyed by the
            // parent WarrantyClaimID.
            InvalidateCache();
        }

        /// <summary>
        /// Updates the object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update, so a row changed or removed since this object was loaded
                // raises DataPortalException and nothing is written.
                CheckConcurrency(ReadProperty(WarrantyClaimAttachmentIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The update passes the ID as a plain input, whereas the insert receives it as
                    // an output.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimAttachmentID", ReadProperty(WarrantyClaimAttachmentIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimAttachmentUpdate, this);
                    // Only ModifiedDate comes back from the update; CreatedDate and the derived
                    // names stay as they were.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, GetStoredChecksum(ReadProperty(WarrantyClaimAttachmentIDProperty)));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", ReadProperty(WarrantyClaimIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileName", ReadProperty(FileNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileExtension", ReadProperty(FileExtensionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", ReadProperty(AttachCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Keywords", ReadProperty(KeywordsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Description", ReadProperty(DescriptionProperty)));
            var ImageParam = ctx.CreateParameter("@p_Image", ReadProperty(ImageProperty));
            // Setting Binary explicitly keeps the parameter type from depending on the value,
            // which is null when no image was loaded or set.
            ImageParam.DbType = DbType.Binary;
            cmd.Parameters.Add(ImageParam);
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsStoredOnFileSystem", ReadProperty(IsStoredOnFileSystemProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileSize", ReadProperty(FileSizeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_GuidName", ReadProperty(GuidNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        /// <summary>
        /// Self deletes the object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Logs and then delegates with this object's own ID. DataPortal_Delete does the checks
            // and clears the cache.
            Logger.Info("WarrantyClaimAttachment DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(WarrantyClaimAttachmentIDProperty));
        }

        /// <summary>
        /// Deletes the object from database.
        /// </summary>
        /// <param name="criteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The row must still exist with the same checksum as this object, otherwise the
                // delete throws before anything is removed.
                CheckConcurrency(criteria);

                // Check foreign key.
                if (ForeignKeyInfoList.GetForeignKeyCount("WarrantyClaimAttachmentID", ReadProperty(WarrantyClaimAttachmentIDProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                // Delete entity.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentDelete"))
                {
                    // Deletes by attachment ID. The nested command below passes a claim ID to the
                    // same procedure instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimAttachmentID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimAttachmentDelete, this);
                }
            }

            // Clears cached info for the parent claim after the delete.
            InvalidateCache();
        }

        private void InvalidateCache()
        {
            // BypassPropertyChecks lets the WarrantyClaimID getter be read without property checks
            // while inside the data portal operation.
            using (BypassPropertyChecks)
                WarrantyClaimAttachmentInfo.InvalidateCache(WarrantyClaimID);
        }

        /// <summary>
        /// Re-reads the row by ID and returns the checksum a freshly loaded object would hold. If
        /// no row comes back, it falls back to the checksum of this object's current field state.
        /// </summary>
        private UInt32 GetStoredChecksum(int warrantyClaimAttachmentID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimAttachmentID", warrantyClaimAttachmentID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            return new WarrantyClaimAttachment(dr).Crc32;
                    }
                }
            }
            return Function.GetChecksum(FieldManager);
        }

        private void CheckConcurrency(int warrantyClaimAttachmentID)
        {
            // Loads the stored row into a throwaway instance through the internal constructor and
            // compares checksums. For example, if another user renamed the file after this object
            // was loaded, the fresh Crc32 differs and the ConcurrencyException message is thrown.
            // A missing row gives the EntityNotExist message instead.
            WarrantyClaimAttachment current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimAttachmentID", warrantyClaimAttachmentID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            current = new WarrantyClaimAttachment(dr);
                    }
                }
            }

            if (Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "WarrantyClaimAttachment"), this);
            // Compares against the in-memory Crc32, which only a fetch, insert or update resets.
            // Edits made to this object since its last load therefore do not change its token.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "WarrantyClaimAttachment"), this);
        }
        #endregion
        #region Additional Factory Methods

        [Serializable]
        private class DeleteWarrantyClaimAttachmentCommand : CommandBase<DeleteWarrantyClaimAttachmentCommand>
        {
            private readonly int _warrantyClaimID;

            public DeleteWarrantyClaimAttachmentCommand(int warrantyClaimID)
            {
                _warrantyClaimID = warrantyClaimID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentDelete"))
                    {
                        // Delete entity.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", _warrantyClaimID));
                        // The affected row count is ignored, so a claim with no attachments
                        // completes without error.
                        cmd.ExecuteNonQuery(true);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for the command. It runs it through the data portal with no permission check
        /// of its own.
        /// </summary>
        public static void DeleteWarrantyClaimAttachment(int warrantyClaimID)
        {
            DataPortal.Execute(new DeleteWarrantyClaimAttachmentCommand(warrantyClaimID));
        }

        #endregion
    }
}
