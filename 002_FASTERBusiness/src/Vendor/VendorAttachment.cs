/*
 * Holds one file attached to a vendor and moves it between the object and the database through
 * stored procedures called from the CSLA data portal. The static factory methods and Save check
 * vendor attachment permissions first, then hand off to the data portal, which runs the
 * DataPortal_* methods here. Fetch fills every property from a reader, then builds the combined
 * file names and a checksum. Insert and update share SetParameters, which also stamps the current
 * user as the modifier. Before an update or delete, CheckConcurrency re-reads the row and compares
 * checksums, so Crc32 must always be the one computed at the last fetch or save. Insert and delete
 * end by clearing the vendor's cached attachment info.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Security;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// VendorAttachment
    /// </summary>
    [Serializable]
    public class VendorAttachment : BusinessBase<VendorAttachment>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about AttachmentID
        /// </summary>
        private static readonly PropertyInfo<int> AttachmentIDProperty =
            RegisterProperty<int>(
                new PropertyInfo<int>("AttachmentID", "Attachment ID"));

        /// <summary>
        /// Gets the AttachmentID value.
        /// </summary>
        public int AttachmentID
        {
            // No public setter: only LoadProperty sets this, from a fetched row or from the
            // insert's output parameter, so a new object reads 0 until it is saved.
            get { return GetProperty<int>(AttachmentIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about VendorID
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty =
            RegisterProperty<int>(
                new PropertyInfo<int>("VendorID", "Vendor ID"));

        /// <summary>
        /// Gets and sets the VendorID value.
        /// </summary>
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
            set { SetProperty<int>(VendorIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about CreatedDate
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(
                new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        /// <summary>
        /// Gets the CreatedDate value in local time.
        /// </summary>
        public DateTime CreatedDate
        {
            // The loaded value is kept as read from the database and passed through
            // Function.ToLocalTime on every get; a fetched row or the insert's output parameter
            // supplies it.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about CreatedUserID
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(
                new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        /// <summary>
        /// Gets the CreatedUserID value.
        /// </summary>
        public int CreatedUserID
        {
            // DataPortal_Create fills this from the current identity and only the insert sends it;
            // the update never passes it.
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about ModifiedDate
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(
                new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        /// <summary>
        /// Gets the ModifiedDate value in local time.
        /// </summary>
        public DateTime ModifiedDate
        {
            // Filled from the @p_ModifiedDate output parameter after every insert or update, and
            // from the row on fetch.
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about ModifiedUserID
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(
                new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        /// <summary>
        /// Gets the ModifiedUserID value.
        /// </summary>
        public int ModifiedUserID
        {
            // No setter is needed because SetParameters overwrites this with the current user's ID
            // on every save.
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about FileName
        /// </summary>
        private static readonly PropertyInfo<string> FileNameProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("FileName", "File Name"));

        /// <summary>
        /// Gets and sets the FileName value.
        /// </summary>
        public string FileName
        {
            get { return GetProperty<string>(FileNameProperty); }
            set { SetProperty<string>(FileNameProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about FileNameWithExtension
        /// </summary>
        private static readonly PropertyInfo<string> FileNameWithExtensionProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("FileNameWithExtension", "File Name With Extension"));

        /// <summary>
        /// Gets the FileNameWithExtension value.
        /// </summary>
        public string FileNameWithExtension
        {
            // Derived by LoadDerivedNames from FileName and FileExtension; it is never sent to the
            // database.
            get { return GetProperty<string>(FileNameWithExtensionProperty); }
        }

        /// <summary>
        /// Maintains metadata about FileExtension
        /// </summary>
        private static readonly PropertyInfo<string> FileExtensionProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("FileExtension", "File Extension"));

        /// <summary>
        /// Gets and sets the FileExtension value.
        /// </summary>
        public string FileExtension
        {
            get { return GetProperty<string>(FileExtensionProperty); }
            set { SetProperty<string>(FileExtensionProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about AttachCategoryID
        /// </summary>
        private static readonly PropertyInfo<int> AttachCategoryIDProperty =
            RegisterProperty<int>(
                new PropertyInfo<int>("AttachCategoryID", "Category ID"));

        /// <summary>
        /// Gets and sets the AttachCategoryID value.
        /// </summary>
        public int AttachCategoryID
        {
            get { return GetProperty<int>(AttachCategoryIDProperty); }
            set { SetProperty<int>(AttachCategoryIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about Keywords
        /// </summary>
        private static readonly PropertyInfo<string> KeywordsProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("Keywords", "Keywords"));

        /// <summary>
        /// Gets and sets the Keywords value.
        /// </summary>
        public string Keywords
        {
            get { return GetProperty<string>(KeywordsProperty); }
            set { SetProperty<string>(KeywordsProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about Description
        /// </summary>
        private static readonly PropertyInfo<string> DescriptionProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("Description", "Description"));

        /// <summary>
        /// Gets and sets the Description value.
        /// </summary>
        public string Description
        {
            get { return GetProperty<string>(DescriptionProperty); }
            set { SetProperty<string>(DescriptionProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about Image
        /// </summary>
        private static readonly PropertyInfo<byte[]> ImageProperty =
            RegisterProperty<byte[]>(
                new PropertyInfo<byte[]>("Image", "Image"));

        /// <summary>
        /// Gets and sets the Image value.
        /// </summary>
        public byte[] Image
        {
            // May be null: Fetch leaves it unset when the Image column is DBNull.
            get { return GetProperty<byte[]>(ImageProperty); }
            set { SetProperty<byte[]>(ImageProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about IsStoredOnFileSystem
        /// </summary>
        private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty =
            RegisterProperty<bool>(
                new PropertyInfo<bool>("IsStoredOnFileSystem", "Is Stored On File System"));

        /// <summary>
        /// Gets and sets the IsStoredOnFileSystem value.
        /// </summary>
        public bool IsStoredOnFileSystem
        {
            get { return GetProperty<bool>(IsStoredOnFileSystemProperty); }
            set { SetProperty<bool>(IsStoredOnFileSystemProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about FileSize
        /// </summary>
        private static readonly PropertyInfo<long> FileSizeProperty =
            RegisterProperty<long>(
                new PropertyInfo<long>("FileSize", "File Size"));

        /// <summary>
        /// Gets and sets the FileSize value.
        /// </summary>
        public long FileSize
        {
            get { return GetProperty<long>(FileSizeProperty); }
            set { SetProperty<long>(FileSizeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about FileGuidName
        /// </summary>
        private static readonly PropertyInfo<string> FileGuidNameProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("FileGuidName", "File Guid Name"));

        /// <summary>
        /// Gets and sets the FileGuidName value.
        /// </summary>
        public string FileGuidName
        {
            // Loaded from the GuidName column and may be null; its presence decides whether
            // FileGuidNameWithExtension is built.
            get { return GetProperty<string>(FileGuidNameProperty); }
            set { SetProperty<string>(FileGuidNameProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about FileGuidNameWithExtension
        /// </summary>
        private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("FileGuidNameWithExtension", "File Guid Name With Extension"));

        /// <summary>
        /// Gets the FileGuidNameWithExtension value.
        /// </summary>
        public string FileGuidNameWithExtension
        {
            // Set only when FileGuidName is not null; otherwise it keeps its default.
            get { return GetProperty<string>(FileGuidNameWithExtensionProperty); }
        }

        /// <summary>
        /// Maintains metadata about Crc32
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(
                new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Gets the checksum of the loaded values.
        /// </summary>
        public uint Crc32
        {
            // Recomputed at the end of Fetch, DataPortal_Insert and DataPortal_Update;
            // CheckConcurrency compares it with a fresh read of the row.
            get { return GetProperty<uint>(Crc32Property); }
        }

        #endregion

        #region Validation Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Lengths are counted in characters; a FileName of 81 characters breaks this rule, and
            // CSLA's Save refuses an object with broken rules.
            BusinessRules.AddRule(new MaxLength(FileNameProperty, 80));
            BusinessRules.AddRule(new MaxLength(KeywordsProperty, 80));
            BusinessRules.AddRule(new MaxLength(DescriptionProperty, 160));
            BusinessRules.AddRule(new MaxLength(FileGuidNameProperty, 36));
            // A new object holds 0 here, so it stays invalid until a category ID of 1 or more is
            // set.
            BusinessRules.AddRule(new MinValue<int>(AttachCategoryIDProperty, 1));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so instances come only from the factory methods, with the data portal creating
        /// the object before running DataPortal_Create or DataPortal_Fetch.
        /// </summary>
        private VendorAttachment()
        {
        }

        /// <summary>
        /// Builds a persisted copy straight from a reader already positioned on a row, without the
        /// data portal or any permission check; CheckConcurrency uses it as its snapshot. MarkOld
        /// runs first so the copy reads as existing, not new.
        /// </summary>
        internal VendorAttachment(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Authorization Rules

        private static void AddObjectAuthorizationRules()
        {
        }

        public static bool CanAddObject()
        {
            // Adding and editing are gated by the same VendorAttachmentsEdit permission.
            return VendorPermission.Check(VendorPerm.VendorAttachmentsEdit);
        }

        public static bool CanGetObject()
        {
            return VendorPermission.Check(VendorPerm.VendorAttachmentsView);
        }

        public static bool CanDeleteObject()
        {
            return VendorPermission.Check(VendorPerm.VendorAttachmentsDelete);
        }

        public static bool CanEditObject()
        {
            return VendorPermission.Check(VendorPerm.VendorAttachmentsEdit);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Throws SecurityException before reaching the data portal when the user lacks add
        /// permission; otherwise DataPortal_Create runs.
        /// </summary>
        public static VendorAttachment NewVendorAttachment()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Vendor Attachment"));
            return DataPortal.Create<VendorAttachment>();
        }

        /// <summary>
        /// Routed to DataPortal_Fetch(int), which throws DataPortalException when no row has this
        /// ID.
        /// </summary>
        public static VendorAttachment GetVendorAttachment(int attachmentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Vendor Attachment"));
            return DataPortal.Fetch<VendorAttachment>(attachmentID);
        }

        /// <summary>
        /// Obsolete with error set to true, so any call to this method fails to compile; deletion
        /// goes through marking the object deleted and saving it, which reaches
        /// DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteVendorAttachment(int attachmentID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Vendor Attachment"));
            DataPortal.Delete<VendorAttachment>(new SingleCriteria<VendorAttachment, int>(attachmentID));
        }

        /// <summary>
        /// Hides BusinessBase.Save so the permission checks run before the base save: the delete
        /// check for deleted objects, the add check for new ones, then the edit check.
        /// </summary>
        public new VendorAttachment Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Vendor Attachment"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Vendor Attachment"));
            // This check runs on every save, including inserts and deletes. For example, a user
            // with delete but no edit permission gets ObjectUpdateNotAllowed when saving a deleted
            // object.
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Vendor Attachment"));
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side instead of the data portal server. It
        /// records the creator, then runs the rules, so a new object's broken rules, such as
        /// category 0, are known at once.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// Only the first returned row is used; the return skips the throw, and an empty result
        /// raises DataPortalException with the VendorAttachmentGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.VendorAttachmentGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads every stored column and then derives the names and checksum. DataPortal_Fetch and
        /// the reader constructor both call it, so a fetched object and a concurrency snapshot are
        /// built the same way.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(AttachmentIDProperty, rdr.GetInt32("AttachmentID"));
            LoadProperty<int>(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<string>(FileNameProperty, rdr.GetString("FileName"));
            LoadProperty<string>(FileExtensionProperty, rdr.GetString("FileExtension"));
            LoadProperty<int>(AttachCategoryIDProperty, rdr.GetInt32("AttachCategoryID"));
            LoadProperty<string>(KeywordsProperty, rdr.GetString("Keywords"));
            LoadProperty<string>(DescriptionProperty, rdr.GetString("Description"));
            // A null Image column is skipped instead of cast, leaving Image null.
            if (rdr["Image"] != DBNull.Value)
                LoadProperty<byte[]>(ImageProperty, (byte[])rdr["Image"]);
            LoadProperty<bool>(IsStoredOnFileSystemProperty, rdr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty<long>(FileSizeProperty, rdr.GetInt64("FileSize"));
            // The GuidName column may be null, which LoadDerivedNames checks.
            LoadProperty<string>(FileGuidNameProperty, rdr.GetNullableString("GuidName"));
            LoadDerivedNames();
            // Computed last, after the derived names, so a fetched object and a later snapshot are
            // summed at the same point.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// CSLA runs this inside a System.Transactions TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorAttachmentInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The new AttachmentID comes back through this output parameter, and
                    // CreatedDate through the one below.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AttachmentID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // VendorAttachmentNew message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorAttachmentNew, this);
                    // Output values are read only after the command has run; @p_ModifiedDate was
                    // added by SetParameters.
                    LoadProperty<int>(AttachmentIDProperty, (int)cmd.Parameters["@p_AttachmentID"].Value);
                    LoadProperty<DateTime>(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadDerivedNames();
                    // Recomputing the checksum after the server-set values are loaded lets a later
                    // CheckConcurrency on this object match the saved row.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
            // Runs after the connection is disposed and clears the cached attachment info for this
            // VendorID.
            InvalidateCache();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("VendorAttachment DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update command is built, so a row that was removed or changed
                // since this object's checksum was taken throws and nothing is written.
                CheckConcurrency(ReadProperty<int>(AttachmentIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorAttachmentUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // Here AttachmentID is an input that picks the row; in the insert it is an
                    // output.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", ReadProperty<int>(AttachmentIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorAttachmentUpdate, this);
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadDerivedNames();
                    // Refreshing the checksum lets the same object be saved again without failing
                    // its own concurrency check.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Builds both display names from stored parts. For example, FileName "report" and
        /// FileExtension "pdf" give "report.pdf"; a null extension gives "report." because
        /// string.Format writes null as empty.
        /// </summary>
        private void LoadDerivedNames()
        {
            LoadProperty<string>(FileNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty<string>(FileNameProperty), ReadProperty<string>(FileExtensionProperty)));
            // The GUID-based name is only built when there is a GuidName; otherwise it stays
            // unset instead of becoming ".pdf".
            if (ReadProperty<string>(FileGuidNameProperty) != null)
                LoadProperty<string>(FileGuidNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty<string>(FileGuidNameProperty), ReadProperty<string>(FileExtensionProperty)));
        }

        /// <summary>
        /// Adds the parameters that insert and update share; each caller then adds its own ID and
        /// creator parameters.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ModifiedUserID is set to the current user before it is read into a parameter below,
            // so insert and update both record who saved. This assumes the identity is a
            // ZennotiaIdentity; any other identity makes the cast throw.
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty<int>(VendorIDProperty)));
            // Output parameter for both commands; Insert and Update read it back after execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileName", ReadProperty<string>(FileNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileExtension", ReadProperty<string>(FileExtensionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", ReadProperty<int>(AttachCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Keywords", ReadProperty<string>(KeywordsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Description", ReadProperty<string>(DescriptionProperty)));
            DbParameter imageParameter = ctx.CreateParameter("@p_Image", ReadProperty<byte[]>(ImageProperty));
            // The binary type is set explicitly instead of being left to inference from the value,
            // which may be null.
            imageParameter.DbType = DbType.Binary;
            cmd.Parameters.Add(imageParameter);
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsStoredOnFileSystem", ReadProperty<bool>(IsStoredOnFileSystemProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileSize", ReadProperty<long>(FileSizeProperty)));
            // May be null when the file has no GUID name.
            cmd.Parameters.Add(ctx.CreateParameter("@p_GuidName", ReadProperty<string>(FileGuidNameProperty)));
        }

        /// <summary>
        /// Reached when a deleted object is saved; it reuses the ID-based delete below with this
        /// object's AttachmentID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("VendorAttachment DataPortal_DeleteSelf");
            DataPortal_Delete(GetProperty<int>(AttachmentIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Compares this object's checksum with the current row, so deleting a row that
                // changed since it was loaded throws the concurrency exception.
                CheckConcurrency(criteria);
                // Refuses to delete while any foreign key count for this attachment is above zero;
                // the count uses the loaded AttachmentID.
                if (ForeignKeyInfoList.GetForeignKeyCount("VendorAttachment", ReadProperty<int>(AttachmentIDProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorAttachmentDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorAttachmentDelete, this);
                }
            }
            // Clears the vendor's cached attachment info once the delete has succeeded.
            InvalidateCache();
        }

        private void InvalidateCache()
        {
            // BypassPropertyChecks lets VendorID be read through its getter without property
            // authorization checks.
            using (BypassPropertyChecks)
            {
                VendorAttachmentInfo.InvalidateCache(VendorID);
            }
        }

        /// <summary>
        /// Optimistic concurrency check used by update and delete. For example, user A loads
        /// attachment 7, then user B saves a change to it; when A saves, the snapshot's checksum no
        /// longer matches A's stored Crc32 and A's save throws.
        /// </summary>
        private void CheckConcurrency(int attachmentID)
        {
            VendorAttachment existing = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", attachmentID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            existing = new VendorAttachment(dr);
                    }
                }
            }
            // No row means the attachment no longer exists, which is reported as EntityNotExist
            // instead of a concurrency error.
            if (Equals(existing, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Vendor Attachment"), this);
            // Compares the checksum stored when this object was last loaded or saved with the one
            // just read.
            if (!ReadProperty<uint>(Crc32Property).Equals(existing.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Vendor Attachment"), this);
        }

        #endregion
    }
}
