/*
 * Represents one attachment of an asset as an editable CSLA object that reads and writes its row
 * through stored procedures on a multi-tenant connection. The factory methods check permissions
 * and then go through the data portal, which calls DataPortal_Create, DataPortal_Fetch,
 * DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf; insert and update build their
 * shared parameters in SetParameters. Optimistic concurrency rests on the Crc32 property. Fetch
 * computes it from the loaded fields, and before an update or delete CheckConcurrency refetches
 * the row and compares the two checksums. After each successful write, the cached attachment info
 * for the owning asset is invalidated.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetAttachment (editable object).
    /// </summary>
    [Serializable]
    public class AssetAttachment : BusinessBase<AssetAttachment>
    {
        #region Static Fields

        private static readonly PropertyInfo<int> AttachmentIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AttachmentID", "Attachment ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Stored as loaded from the database or output parameter; only the CreatedDate getter
        /// converts it with Function.ToLocalTime.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(new PropertyInfo<string>("FileName", "File Name"));
        /// <summary>
        /// Derived value with no setter, built in Fetch from FileName and FileExtension. Assigning
        /// a new name or extension does not rebuild it until the object is fetched again.
        /// </summary>
        private static readonly PropertyInfo<string> FileNameWithExtensionProperty = RegisterProperty<string>(new PropertyInfo<string>("FileNameWithExtension", "File Name With Extension"));
        private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(new PropertyInfo<string>("FileExtension", "File Extension"));
        private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AttachCategoryID", "Category ID"));
        private static readonly PropertyInfo<string> KeywordsProperty = RegisterProperty<string>(new PropertyInfo<string>("Keywords", "Keywords"));
        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(new PropertyInfo<string>("Description", "Description"));
        /// <summary>
        /// Holds the file bytes. It stays null when the column is null or the object was fetched
        /// with includeImage false.
        /// </summary>
        private static readonly PropertyInfo<byte[]> ImageProperty = RegisterProperty<byte[]>(new PropertyInfo<byte[]>("Image", "Image"));
        private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsStoredOnFileSystem", "Is Stored On File System"));
        private static readonly PropertyInfo<long> FileSizeProperty = RegisterProperty<long>(new PropertyInfo<long>("FileSize", "File Size"));
        private static readonly PropertyInfo<string> FileGuidNameProperty = RegisterProperty<string>(new PropertyInfo<string>("FileGuidName", "File Guid Name"));
        /// <summary>
        /// Derived like FileNameWithExtension, but only when the row's GuidName column is not null.
        /// </summary>
        private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty = RegisterProperty<string>(new PropertyInfo<string>("FileGuidNameWithExtension", "File Guid Name With Extension"));
        /// <summary>
        /// Checksum used for optimistic concurrency. It has no setter and is loaded only in Fetch,
        /// DataPortal_Insert and DataPortal_Update.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

        #endregion Static Fields

        #region Properties

        public int AttachmentID
        {
            get { return GetProperty(AttachmentIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public DateTime CreatedDate
        {
            // Converts on every read, so the value sent to or loaded from the database is never
            // the converted one.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        public string FileNameWithExtension
        {
            get { return GetProperty(FileNameWithExtensionProperty); }
        }

        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
            set { SetProperty(FileExtensionProperty, value); }
        }

        public int AttachCategoryID
        {
            get { return GetProperty(AttachCategoryIDProperty); }
            set { SetProperty(AttachCategoryIDProperty, value); }
        }

        public string Keywords
        {
            get { return GetProperty(KeywordsProperty); }
            set { SetProperty(KeywordsProperty, value); }
        }

        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        public byte[] Image
        {
            get { return GetProperty(ImageProperty); }
            set { SetProperty(ImageProperty, value); }
        }

        public bool IsStoredOnFileSystem
        {
            get { return GetProperty(IsStoredOnFileSystemProperty); }
            set { SetProperty(IsStoredOnFileSystemProperty, value); }
        }

        public long FileSize
        {
            get { return GetProperty(FileSizeProperty); }
            set { SetProperty(FileSizeProperty, value); }
        }

        public string FileGuidName
        {
            get { return GetProperty(FileGuidNameProperty); }
            set { SetProperty(FileGuidNameProperty, value); }
        }

        public string FileGuidNameWithExtension
        {
            get { return GetProperty(FileGuidNameWithExtensionProperty); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion Properties

        #region Business Rules

        /// <summary>
        /// Adds the validation rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // The lengths are checked only on properties that have setters; the derived name
            // properties carry no rule.
            BusinessRules.AddRule(new MaxLength(FileNameProperty, 80));
            BusinessRules.AddRule(new MaxLength(KeywordsProperty, 80));
            BusinessRules.AddRule(new MaxLength(DescriptionProperty, 160));
            // 36 is the length of a GUID in its hyphenated text form.
            BusinessRules.AddRule(new MaxLength(FileGuidNameProperty, 36));
            // A new object has AttachCategoryID 0, the int default, so it breaks this rule until a
            // category of 1 or more is assigned.
            BusinessRules.AddRule(new MinValue<int>(AttachCategoryIDProperty, 1));
        }

        #endregion Business Rules

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="AssetAttachment"/> class from being created.
        /// </summary>
        private AssetAttachment()
        {
            // Prevent direct creation
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetAttachment"/> class.
        /// </summary>
        /// <param name="rdr">The DataReader used to hydrate the object.</param>
        internal AssetAttachment(NullableDataReader rdr)
        {
            // Marks the object as existing before hydrating it, so a later Save of an object built
            // here goes to DataPortal_Update, not DataPortal_Insert. CheckConcurrency,
            // GetStoredChecksum and the list's Fetch build objects this way.
            MarkOld();
            Fetch(rdr);
        }

        #endregion Constructors

        #region Authorization Rules

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Checks if the current user can create a new AssetAttachment object.
        /// </summary>
        /// <returns>A value indicating whether the current user is authorized to perform the action.</returns>
        public static bool CanAddObject()
        {
            // Adding and editing are gated by the same permission, AssetAttachmentsEdit.
            return AssetPermission.Check(AssetPerm.AssetAttachmentsEdit);
        }

        /// <summary>
        /// Checks if the current user can retrieve AssetAttachment's properties.
        /// </summary>
        /// <returns>A value indicating whether the current user is authorized to perform the action.</returns>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetAttachmentsView);
        }

        /// <summary>
        /// Checks if the current user can delete a AssetAttachment object.
        /// </summary>
        /// <returns>A value indicating whether the current user is authorized to perform the action.</returns>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetAttachmentsDelete);
        }

        /// <summary>
        /// Checks if the current user can edit the AssetAttachment object.
        /// </summary>
        /// <returns>A value indicating whether the current user is authorized to perform the action.</returns>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetAttachmentsEdit);
        }

        #endregion Authorization Rules

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="AssetAttachment"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetAttachment"/> object.</returns>
        public static AssetAttachment NewAssetAttachment()
        {
            // The permission is checked on the caller's side before any data portal call is made.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset Attachment"));

            // Leads to DataPortal_Create, which is marked RunLocal.
            return DataPortal.Create<AssetAttachment>();
        }

        /// <summary>
        /// Factory method. Loads an existing <see cref="AssetAttachment"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AssetAttachment"/> object.</returns>
        public static AssetAttachment GetAssetAttachment(int attachmentID, bool includeImage = true)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset Attachment"));

            // Value1 carries the attachment ID and Value2 the includeImage flag, which
            // DataPortal_Fetch unpacks in that order.
            return DataPortal.Fetch<AssetAttachment>(new DoubleCriteria<int, bool>(attachmentID, includeImage));
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="AssetAttachment"/> object, based on given parameters.
        /// You should call Delete_Self() method instead.
        /// </summary>
        /// <param name="attachmentID">The AttachmentID of the object to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteAssetAttachment(int attachmentID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetAttachment"));

            // The Obsolete attribute is set with error true, so any code that calls this method
            // fails to compile; deletion goes through Delete and Save, which reach
            // DataPortal_DeleteSelf.
            DataPortal.Delete<AssetAttachment>(new SingleCriteria<AssetAttachment, int>(attachmentID));
        }

        #endregion Factory Methods

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <returns>A reference to the saved object.</returns>
        /// <exception cref="System.Security.SecurityException">Thrown if the user does not have permission to save this object.</exception>
        public new AssetAttachment Save()
        {
            // The checks are cumulative. A deleted object needs delete permission and, through the
            // last check, edit permission too; a new one needs add and edit permission, which here
            // are the same permission.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Asset Attachment"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset Attachment"));

            // Runs for every state, so a user with only delete permission cannot save a deletion.
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Asset Attachment"));

            // base.Save returns the object the data portal produced, so callers must use the
            // returned reference rather than this instance.
            return base.Save();
        }

        #region Data Portal

        #region Create

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The cast assumes the current identity is a ZENNOTIAIdentity; any other identity type
            // makes it throw InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Evaluates the object's rules once the creator ID is in place.
            CheckObjectRules();
        }

        #endregion Create

        #region Fetch

        /// <summary>
        /// Loads a <see cref="AssetAttachment"/> object from the database.
        /// </summary>
        /// <param name="criteria">The attachment ID of the object to fetch and whether to load the image.</param>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            // Each data-access method opens its own manager from GetMultiTennantManager.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria.Value1));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. If no row is returned, the fetch fails with
                        // a DataPortalException instead of yielding an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr, criteria.Value2);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetAttachmnetGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Hydrates every field from the current reader row. The order of the steps matters because
        /// the checksum is taken part way through.
        /// </summary>
        private void Fetch(NullableDataReader rdr, bool includeImage = true)
        {
            LoadProperty(AttachmentIDProperty, rdr.GetInt32("AttachmentID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            // Dates are loaded as read from the reader; the conversion to local time happens only
            // in the getters.
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(FileNameProperty, rdr.GetString("FileName"));
            LoadProperty(FileExtensionProperty, rdr.GetString("FileExtension"));
            LoadProperty(AttachCategoryIDProperty, rdr.GetInt32("AttachCategoryID"));
            LoadProperty(KeywordsProperty, rdr.GetString("Keywords"));
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));
            LoadProperty(IsStoredOnFileSystemProperty, rdr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty(FileSizeProperty, rdr.GetInt64("FileSize"));
            // GuidName may be null, hence the nullable read; the other string columns go through
            // GetString.
            LoadProperty(FileGuidNameProperty, rdr.GetNullableString("GuidName"));
            // Computed from the field manager at this point: after the scalar columns are loaded,
            // but before Image and the two combined names are set. Because of this, the
            // includeImage flag cannot change the checksum, and an object fetched without its
            // image still matches the checksum CheckConcurrency computes from a full refetch.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));

            // The image is loaded only when both conditions hold; otherwise Image keeps its
            // default of null.
            if (rdr[ImageProperty.Name] != DBNull.Value && includeImage)
                LoadProperty(ImageProperty, (byte[])rdr[ImageProperty.Name]);

            // For example, FileName "report" and FileExtension "pdf" give "report.pdf". A null
            // extension formats as empty and gives "report.".
            LoadProperty(FileNameWithExtensionProperty, String.Format("{0}.{1}", ReadProperty(FileNameProperty), ReadProperty(FileExtensionProperty)));

            // Tests the raw column rather than the loaded property. When GuidName is null,
            // FileGuidNameWithExtension stays unset.
            if (rdr["GuidName"] != DBNull.Value)
                LoadProperty(FileGuidNameWithExtensionProperty, String.Format("{0}.{1}", ReadProperty(FileGuidNameProperty), ReadProperty(FileExtensionProperty)));
        }

        #endregion Fetch

        #region Insert

        /// <summary>
        /// Inserts a new <see cref="AssetAttachment"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentInsert"))
                {
                    // SetParameters also adds the @p_ModifiedDate output parameter that is read
                    // back below.
                    SetParameters(ctx, cmd);

                    // The ID and created date are output parameters filled in by the stored
                    // procedure; the object does not generate them.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AttachmentID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // The row count goes to Function.CheckRowsAffected, together with the insert
                    // error resource and this object, before any output value is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetAttachmentNew, this);

                    LoadProperty(AttachmentIDProperty, (int)cmd.Parameters["@p_AttachmentID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The checksum is taken from a fresh read of the stored row rather than from
                    // the local fields. A later CheckConcurrency then compares against exactly
                    // what a fetch of that row computes, including values the database set.
                    LoadProperty(Crc32Property, GetStoredChecksum(ReadProperty(AttachmentIDProperty)));
                }
            }

            // Runs after the connection block ends, so it happens only if the insert did not
            // throw.
            InvalidateCache();
        }

        #endregion Insert

        #region Update

        /// <summary>
        /// Updates in the database all changes made to the <see cref="AssetAttachment"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("AssetAttachment DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Must run before the update command. It throws if the row is gone or its stored
                // checksum differs from this object's Crc32, so a stale copy never overwrites
                // newer data.
                CheckConcurrency(this.ReadProperty(AttachmentIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentUpdate"))
                {
                    SetParameters(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", ReadProperty(AttachmentIDProperty)));

                    // The row count goes to Function.CheckRowsAffected with the update error
                    // resource.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetattachmentUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Refreshes the checksum from the stored row so this object can be saved
                    // again. Without this step, its old checksum would no longer match and the
                    // next update or delete would fail the concurrency check.
                    LoadProperty(Crc32Property, GetStoredChecksum(ReadProperty(AttachmentIDProperty)));
                }
            }

            InvalidateCache();
        }

        #endregion Update

        #region Save Parameters

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Records the current user as modifier on the object itself before the value is sent,
            // so after a save ModifiedUserID reflects who saved it. The same identity cast as in
            // DataPortal_Create applies.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileName", ReadProperty(FileNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileExtension", ReadProperty(FileExtensionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", ReadProperty(AttachCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Keywords", ReadProperty(KeywordsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Description", ReadProperty(DescriptionProperty)));
            // Sends whatever Image holds, which is null when no image was loaded or set. The type
            // is set explicitly rather than left to be inferred from that value.
            var p = ctx.CreateParameter("@p_Image", ReadProperty(ImageProperty));
            p.DbType = DbType.Binary;
            cmd.Parameters.Add(p);
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsStoredOnFileSystem", ReadProperty(IsStoredOnFileSystemProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileSize", ReadProperty(FileSizeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_GuidName", ReadProperty(FileGuidNameProperty)));
        }

        #endregion Save Parameters

        #region Delete

        /// <summary>
        /// Self deletes the <see cref="AssetAttachment"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("AssetAttachment DataPortal_DeleteSelf");

            // Passes this object's own ID, so self-deletion goes through the same checks as
            // DataPortal_Delete.
            DataPortal_Delete(GetProperty(AttachmentIDProperty));
        }

        /// <summary>
        /// Deletes the <see cref="AssetAttachment"/> object from database.
        /// </summary>
        /// <param name="criteria">The attachment ID of the object to delete.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Same concurrency check as in an update, so deleting a copy whose checksum no
                // longer matches the stored row throws.
                CheckConcurrency(criteria);

                // Refuses the delete when any foreign-key references to this attachment are
                // counted. The count is taken before the delete command runs.
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetAttachment", ReadProperty(AttachmentIDProperty)) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria));

                    // The row count goes to Function.CheckRowsAffected with the delete error
                    // resource.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetAttachmentDelete, this);
                }
            }

            // Runs only when the delete succeeded; it uses this object's AssetID to find the cache
            // entry.
            InvalidateCache();
        }

        #endregion Delete

        private void InvalidateCache()
        {
            // Reads AssetID through its public getter, so the property checks are bypassed for the
            // duration of the call.
            using (BypassPropertyChecks)
            {
                // Invalidates by asset, not by attachment, so every cached attachment entry for
                // that asset is dropped.
                AssetAttachmentInfo.InvalidateCache(AssetID);
            }
        }

        #region CheckConcurrency

        /// <summary>
        /// Refetches the stored row through the internal constructor, whose Fetch computes the
        /// checksum the same way as for this object. For example, two users both fetch checksum X;
        /// the first saves and the stored checksum becomes Y. The second user's save then finds Y,
        /// which does not equal X, and throws.
        /// </summary>
        private void CheckConcurrency(int attachmentID)
        {
            // Stays null when the stored procedure returns no row, which the check below turns
            // into a not-exists error.
            AssetAttachment temp = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", attachmentID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            temp = new AssetAttachment(dr);
                        }
                    }
                }
            }
            if (Object.Equals(temp, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetAttachment"), this);

            // Reads as "the checksums are not equal"; the comparison is against this object's
            // loaded Crc32, not a recomputed one.
            if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetAttachment"), this);
        }

        /// <summary>
        /// Returns the checksum of the stored row by hydrating a throwaway object from it. Insert
        /// and update use it to refresh Crc32 after a write.
        /// </summary>
        private uint GetStoredChecksum(int attachmentID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", attachmentID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // A missing row throws here, so a value is returned only when the row
                        // exists.
                        if (!dr.Read())
                            throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetAttachment"), this);
                        return new AssetAttachment(dr).Crc32;
                    }
                }
            }
        }

        #endregion CheckConcurrency

        #endregion Data Portal
    }
}
