using System;
using System.Text;
using System.Configuration;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Maintenance;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;
using System.Data.Common;

namespace FASTER.Business.Maintenance
{
    ///<summary>
    /// DocumentAttachment (editable root object).
    ///</summary>
    ///<remarks>
    /// This is the generated base class for <see cref="DocumentAttachment"/> business object.
    /// This class is an abstract/MustInherit class.
    /// </remarks>
    [Serializable()]
    public abstract class DocumentAttachment<T> : BusinessBase<T> where T : DocumentAttachment<T>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AttachmentID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> AttachmentIDProperty = RegisterProperty<int>(typeof(T), new PropertyInfo<int>("AttachmentID", "Attachment ID"));
        /// <summary>
        /// Gets the Attachment ID.
        /// </summary>
        /// <value>The Attachment ID.</value>
        public int AttachmentID
        {
            // The attachment ID is read-only. It is set only by Fetch, or from the insert output
            // parameter.
            get { return GetProperty(AttachmentIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DocumentID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(T), new PropertyInfo<int>("DocumentID", "Document ID"));
        /// <summary>
        /// Gets the Document ID.
        /// </summary>
        /// <value>The Document ID.</value>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(T), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            // Stored dates are converted to local time only on read; the stored value itself is
            // left unchanged.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(T), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(T), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            // The modified date is converted to local time on read in the same way as the created
            // date.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(T), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FileName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(typeof(T), new PropertyInfo<string>("FileName", "File Name"));
        /// <summary>
        /// Gets or sets the File Name.
        /// </summary>
        /// <value>The File Name.</value>
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FileNameWithExtension"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> FileNameWithExtensionProperty = RegisterProperty<string>(typeof(T), new PropertyInfo<string>("FileNameWithExtension", "File Name With Extension"));
        /// <summary>
        /// Gets the File Name With Extension.
        /// </summary>
        /// <value>The File Name With Extension.</value>
        public string FileNameWithExtension
        {
            // Read-only and derived in Fetch from FileName and FileExtension, so it is not
            // refreshed when either of those is set.
            get { return GetProperty(FileNameWithExtensionProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FileExtension"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(typeof(T), new PropertyInfo<string>("FileExtension", "File Extension"));
        /// <summary>
        /// Gets or sets the File Extension.
        /// </summary>
        /// <value>The File Extension.</value>
        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
            set { SetProperty(FileExtensionProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AttachCategoryID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(typeof(T), new PropertyInfo<int>("AttachCategoryID", "Category ID"));
        /// <summary>
        /// Gets the Category ID.
        /// </summary>
        /// <value>The Category ID.</value>
        public int AttachCategoryID
        {
            get { return GetProperty(AttachCategoryIDProperty); }
            set { SetProperty(AttachCategoryIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Keywords"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> KeywordsProperty = RegisterProperty<string>(typeof(T), new PropertyInfo<string>("Keywords", "Keywords"));
        /// <summary>
        /// Gets the Keywords.
        /// </summary>
        /// <value>The Keywords.</value>
        public string Keywords
        {
            get { return GetProperty(KeywordsProperty); }
            set { SetProperty(KeywordsProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Description"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(typeof(T), new PropertyInfo<string>("Description", "Description"));
        /// <summary>
        /// Gets the Description.
        /// </summary>
        /// <value>The Description.</value>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Image"/> property.
        /// </summary>
        private static readonly PropertyInfo<byte[]> ImageProperty = RegisterProperty<byte[]>(typeof(T), new PropertyInfo<byte[]>("Image", "Image"));
        /// <summary>
        /// Gets the Image.
        /// </summary>
        /// <value>The Image.</value>
        public byte[] Image
        {
            get { return GetProperty(ImageProperty); }
            set { SetProperty(ImageProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsStoredOnFileSystem"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty = RegisterProperty<bool>(typeof(T), new PropertyInfo<bool>("IsStoredOnFileSystem", "Is Stored On File System"));
        /// <summary>
        /// Gets or sets the Is Stored On File System.
        /// </summary>
        /// <value><c>true</c> if Is Stored On File System; otherwise, <c>false</c>.</value>
        public bool IsStoredOnFileSystem
        {
            get { return GetProperty(IsStoredOnFileSystemProperty); }
            set { SetProperty(IsStoredOnFileSystemProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FileSize"/> property.
        /// </summary>
        private static readonly PropertyInfo<long> FileSizeProperty = RegisterProperty<long>(typeof(T), new PropertyInfo<long>("FileSize", "File Size"));
        /// <summary>
        /// Gets or sets the File Size.
        /// </summary>
        /// <value>The File Size.</value>
        public long FileSize
        {
            get { return GetProperty(FileSizeProperty); }
            set { SetProperty(FileSizeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FileGuidName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> FileGuidNameProperty = RegisterProperty<string>(typeof(T), new PropertyInfo<string>("FileGuidName", "File Guid Name"));
        /// <summary>
        /// Gets the File Guid Name.
        /// </summary>
        /// <value>The File Guid Name.</value>
        public string FileGuidName
        {
            get { return GetProperty(FileGuidNameProperty); }
            set { SetProperty(FileGuidNameProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FileGuidNameWithExtension"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty = RegisterProperty<string>(typeof(T), new PropertyInfo<string>("FileGuidNameWithExtension", "File Guid Name With Extension"));
        /// <summary>
        /// Gets the File Guid Name With Extension.
        /// </summary>
        /// <value>The File Guid Name With Extension.</value>
        public string FileGuidNameWithExtension
        {
            // Read-only and only set by Fetch when GuidName is not null. Setting FileGuidName does
            // not update it.
            get { return GetProperty(FileGuidNameWithExtensionProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(T), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets a checksum value representing the object's state.
        /// </summary>
        public uint Crc32
        {
            // Marked NotUndoable so that cancelling edits does not roll the checksum back. It
            // holds the last loaded or saved state.
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// Adds the validation rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Max length rules.
            BusinessRules.AddRule(new MaxLength(FileNameProperty, 80));
            BusinessRules.AddRule(new MaxLength(KeywordsProperty, 80));
            BusinessRules.AddRule(new MaxLength(DescriptionProperty, 160));
            // 36 characters is the length of a Guid in its standard hyphenated text form.
            BusinessRules.AddRule(new MaxLength(FileGuidNameProperty, 36));

            // Minimum value rules.
            BusinessRules.AddRule(new MinValue<int>(AttachCategoryIDProperty, 1));
        }
        #endregion

        #region Constructor

        // Performs initialization after the object is deserialized.
        private static int _forceInit = 0;
        /// <summary>
        /// The static field is reset both after deserialization and in the constructor.
        /// </summary>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentAttachment{T}"/> class.
        /// </summary>
        protected DocumentAttachment()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Create a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creator is captured when the object is created, on the client because of
            // RunLocal, not when it is saved.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Rules are run at once so that a new object reports as invalid until a category of 1
            // or above is set.
            CheckObjectRules();
        }

        /// <summary>
        /// Load an existing object from the database based on the primary ID.
        /// </summary>
        /// <param name="criteria">The primary key of the Document Attachment.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // A missing row is an error instead of an empty object, so callers
                            // never get an attachment whose ID is 0.
                            throw new DataPortalException(ExceptionResources.WorkOrderAttachmentGet, this);
                        }
                    }
                }
            }
        }

        protected void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AttachmentIDProperty, rdr.GetInt32("AttachmentID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(FileNameProperty, rdr.GetString("FileName"));
            LoadProperty(FileExtensionProperty, rdr.GetString("FileExtension"));
            LoadProperty(AttachCategoryIDProperty, rdr.GetInt32("AttachCategoryID"));
            LoadProperty(KeywordsProperty, rdr.GetString("Keywords"));
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));
            // The Image column is null when the content is kept on the file system, and then the
            // Image property is left unloaded.
            if (rdr["Image"] != DBNull.Value)
            {
                LoadProperty(ImageProperty, (byte[])rdr["Image"]);
            }
            LoadProperty(IsStoredOnFileSystemProperty, rdr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty(FileSizeProperty, rdr.GetInt64("FileSize"));
            // GuidName is the only text column read as nullable; the other string columns are read
            // with GetString.
            LoadProperty(FileGuidNameProperty, rdr.GetNullableString("GuidName"));
            // Derived, not read: FileName "Report" and FileExtension "pdf" give "Report.pdf". The
            // extension is stored without its dot, and the dot is added here.
            LoadProperty(FileNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileNameProperty), ReadProperty(FileExtensionProperty)));
            // GuidName may be null for attachments kept in the database, and then the Guid file
            // name with extension stays unset.
            if (rdr["GuidName"] != DBNull.Value)
            {
                LoadProperty(FileGuidNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileGuidNameProperty), ReadProperty(FileExtensionProperty)));
            }

            // The checksum must be computed last, after every field including the derived file
            // names is loaded, or it would not represent the fetched state.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Insert a new object into the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentInsert"))
                {
                    // Set the parameters
                    SetParameters(ctx, cmd);

                    // Insert specific parameters.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AttachmentID", DbType.Int32));
                    // The creating user is only sent on insert. It comes from DataPortal_Create,
                    // or from Fetch for existing rows.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Execute the insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WorkOrderAttachmentNew, this);

                    // Get the out parameters and load them.
                    LoadProperty(AttachmentIDProperty, (int)cmd.Parameters["@p_AttachmentID"].Value);

                    // The database supplies the creation date; any value held before insert is
                    // replaced here.
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // This out value is only available because SetParameters adds
                    // "@p_ModifiedDate" as an output parameter; insert does not add it itself, so
                    // removing it from SetParameters makes this cast fail.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The checksum is taken after the identity and dates are loaded, so it matches
                    // the stored row and can be compared against one from a later Fetch.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }

            // Invalidate the cache.
            InvalidateCache();
        }

        /// <summary>
        /// Sets the parameters for the Insert and Update stored procedures.
        /// </summary>
        protected void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The modifying user is always the current identity, overwriting any loaded value, so
            // both insert and update record whoever saves. The cast assumes the principal's
            // identity is a ZENNOTIAIdentity and throws otherwise.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
            // This output parameter is shared by insert and update, and callers read it back after
            // execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileName", ReadProperty(FileNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileExtension", ReadProperty(FileExtensionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", ReadProperty(AttachCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Keywords", ReadProperty(KeywordsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Description", ReadProperty(DescriptionProperty)));
            var parmImage = ctx.CreateParameter("@p_Image", ReadProperty(ImageProperty));
            // The type is forced to Binary so that a null Image is still sent with a binary
            // parameter type instead of one inferred from the value.
            parmImage.DbType = DbType.Binary;
            cmd.Parameters.Add(parmImage);
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsStoredOnFileSystem", ReadProperty(IsStoredOnFileSystemProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileSize", ReadProperty(FileSizeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_GuidName", ReadProperty(FileGuidNameProperty)));
        }

        /// <summary>
        /// Invalidates the cache.
        /// </summary>
        private void InvalidateCache()
        {
            // The property checks are bypassed so the document ID can be read whatever rules apply
            // to the current user.
            using (BypassPropertyChecks)
            {
                // Cached attachment info is keyed by document, so this clears the cache for every
                // attachment of that document, not only this one.
                DocumentAttachmentInfo.InvalidateCache(DocumentID);
            }
        }

        #endregion

        #region Delete Command

        /// <summary>
        /// This command runs on the data portal server, where the attachment path setting and the
        /// file store are read.
        /// </summary>
        [Serializable()]
        private class DeleteDocumentAttachmentCommand : CommandBase<DeleteDocumentAttachmentCommand>
        {
            private readonly int _documentID;
            private readonly bool _enableDeadlockRetry;
            private readonly string _fromDir = string.Empty;

            public DeleteDocumentAttachmentCommand(int documentID, string fromDir, bool enableDeadlockRetry)
            {
                //Set the DocumentID for the DocumentAttachment being deleted.
                _documentID = documentID;
                _fromDir = fromDir;
                _enableDeadlockRetry = enableDeadlockRetry;
            }

            protected override void DataPortal_Execute()
            {
                string strDirName = string.Empty;

                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    // This uses the same stored procedure as a single fetch, but is keyed by
                    // "@p_DocumentID" so that it returns every attachment of the document.
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Each row is one attachment of the document. The file and then the
                            // row are removed before moving to the next, so an exception stops the
                            // loop and leaves the remaining attachments in place.
                            while (rdr.Read())
                            {
                                //If the attachment is stored on the file system, remove the file.
                                if ((rdr.GetBoolean("IsStoredOnFileSystem")) && (rdr["GuidName"] != DBNull.Value))
                                {
                                    // The stored file is named after the Guid plus the extension,
                                    // for example a GuidName with "pdf" gives "<guid>.pdf", not
                                    // the user's file name.
                                    strDirName = string.Format("{0}.{1}", rdr.GetNullableString("GuidName"), rdr.GetString("FileExtension"));

                                    //Need to delete user file
                                    StringBuilder uploadDir = new StringBuilder();
                                    // The path is built as setting + fromDir + "\" + document ID +
                                    // "\" + file, for example "D:\Files\" + "Maint" +
                                    // "\42\<guid>.pdf". No separator is added between the setting
                                    // and fromDir, so one of them must supply it. If the setting
                                    // is missing, the indexer returns null and ToString throws.
                                    uploadDir.Append(ConfigurationManager.AppSettings["AttachmentPathMaintenance"].ToString());

                                    uploadDir.Append(_fromDir);
                                    uploadDir.Append("\\");
                                    uploadDir.Append(_documentID.ToString());
                                    uploadDir.Append("\\");
                                    uploadDir.Append(strDirName);
                                    // A file already gone from disk is skipped, so the database
                                    // row is still deleted.
                                    if (File.Exists(uploadDir.ToString()))
                                    {
                                        File.Delete(uploadDir.ToString());
                                    }
                                }

                                // The row is deleted whether or not the attachment had a file on
                                // disk.
                                using (var cmdDelete = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentDelete"))
                                {
                                    cmdDelete.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", rdr.GetInt32("AttachmentID")));
                                    // The retry flag given by the caller is passed through, so a
                                    // deadlock on one delete can be retried instead of ending the
                                    // whole loop.
                                    cmdDelete.ExecuteNonQuery(_enableDeadlockRetry);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the Document attachemnt .
        /// </summary>
        /// <param name="documentID">The document identifier.</param> 
        /// <param name="fromDir">The directory the attachment files are stored under.</param> 
        public static void DeleteDocumentAttachment(int documentID, string fromDir, bool enableDeadlockRetry = true)
        {
            // Deletes every attachment of the document and its stored files in one data portal
            // call. Retry on deadlock is on unless the caller turns it off.
            DataPortal.Execute(new DeleteDocumentAttachmentCommand(documentID, fromDir, enableDeadlockRetry));
        }

        #endregion
    }
}
