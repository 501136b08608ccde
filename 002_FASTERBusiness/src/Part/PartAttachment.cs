/*
 * Represents one attachment row of a part as an editable CSLA business object, loading it through
 * the faster.PartAttachmentGet stored procedure and writing it back through insert, update and
 * delete procedures. Static Can* permission checks guard the factory methods and Save, after which
 * the data portal runs DataPortal_Create, DataPortal_Fetch, DataPortal_Insert, DataPortal_Update
 * or DataPortal_DeleteSelf. Fetch, insert and update each end by storing a checksum in Crc32.
 * Before an update or delete, CheckConcurrency reloads the row and compares checksums, so a row
 * changed elsewhere since this object was loaded or saved is rejected. Insert and delete then
 * clear the cached PartAttachmentInfo data of the owning part.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Part;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Serializable so the data portal can move instances between client and server together with
    /// their field values.
    /// </summary>
    [Serializable]
    public class PartAttachment : BusinessBase<PartAttachment>
    {
        #region Business Methods
        #region Properties
        private static readonly PropertyInfo<int> AttachmentIDProperty = RegisterProperty<int>(typeof(PartAttachment), new PropertyInfo<int>("AttachmentID", "Attachment ID"));
        public int AttachmentID
        {
            get
            {
                return GetProperty(AttachmentIDProperty);
            }
        }

        /// <summary>
        /// Identifies the owning part; InvalidateCache uses it to clear that part's cached
        /// attachment info.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartAttachment), new PropertyInfo<int>("PartID", "Part ID"));
        public int PartID
        {
            get
            {
                return GetProperty(PartIDProperty);
            }
            set
            {
                SetProperty(PartIDProperty, value);
            }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(PartAttachment), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get
            {
                // Only the getter converts through Function.ToLocalTime; the field keeps the value
                // exactly as read from the database or returned by the insert.
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        /// <summary>
        /// Set by DataPortal_Create from the current identity and sent to the database only on
        /// insert.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(PartAttachment), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(PartAttachment), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        /// <summary>
        /// Overwritten by SetParameters with the current user's ID on every insert and update, so
        /// any earlier value is not saved.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(PartAttachment), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(typeof(PartAttachment), new PropertyInfo<string>("FileName", "File Name"));
        public string FileName
        {
            get
            {
                return GetProperty(FileNameProperty);
            }
            set
            {
                SetProperty(FileNameProperty, value);
            }
        }
		/// <summary>
		/// Derived in Fetch as "{FileName}.{FileExtension}", so "drawing" and "pdf" give
		/// "drawing.pdf". It is not recomputed when FileName or FileExtension is set or after an
		/// insert, so it keeps its default until the object is fetched.
		/// </summary>
		private static readonly PropertyInfo<string> FileNameWithExtensionProperty = RegisterProperty<string>(typeof(PartAttachment), new PropertyInfo<string>("FileNameWithExtension", "File Name With Extension"));
		public string FileNameWithExtension
		{
			get { return GetProperty(FileNameWithExtensionProperty); }
		}

		private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(typeof(PartAttachment), new PropertyInfo<string>("FileExtension", "File Extension"));
        public string FileExtension
        {
            get
            {
                return GetProperty(FileExtensionProperty);
            }
            set
            {
                SetProperty(FileExtensionProperty, value);
            }
        }

        private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(typeof(PartAttachment), new PropertyInfo<int>("AttachCategoryID", "Category ID"));
        public int AttachCategoryID
        {
            get
            {
                return GetProperty(AttachCategoryIDProperty);
            }
            set
            {
                SetProperty(AttachCategoryIDProperty, value);
            }
        }

        private static readonly PropertyInfo<string> KeywordsProperty = RegisterProperty<string>(typeof(PartAttachment), new PropertyInfo<string>("Keywords", "Keywords"));
        public string Keywords
        {
            get
            {
                return GetProperty(KeywordsProperty);
            }
            set
            {
                SetProperty(KeywordsProperty, value);
            }
        }

        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(typeof(PartAttachment), new PropertyInfo<string>("Description", "Description"));
        public string Description
        {
            get
            {
                return GetProperty(DescriptionProperty);
            }
            set
            {
                SetProperty(DescriptionProperty, value);
            }
        }

        /// <summary>
        /// Raw attachment bytes; Fetch leaves this unset when the Image column is DBNull.
        /// </summary>
        private static readonly PropertyInfo<byte[]> ImageProperty = RegisterProperty<byte[]>(typeof(PartAttachment), new PropertyInfo<byte[]>("Image", "Image"));
        public byte[] Image
        {
            get
            {
                return GetProperty(ImageProperty);
            }
            set
            {
                SetProperty(ImageProperty, value);
            }
        }

        private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty = RegisterProperty<bool>(typeof(PartAttachment), new PropertyInfo<bool>("IsStoredOnFileSystem", "Is Stored On File System"));
        public bool IsStoredOnFileSystem
        {
            get
            {
                return GetProperty(IsStoredOnFileSystemProperty);
            }
            set
            {
                SetProperty(IsStoredOnFileSystemProperty, value);
            }
        }

        private static readonly PropertyInfo<Int64> FileSizeProperty = RegisterProperty<Int64>(typeof(PartAttachment), new PropertyInfo<Int64>("FileSize", "File Size"));
        public Int64 FileSize
        {
            get
            {
                return GetProperty(FileSizeProperty);
            }
            set
            {
                SetProperty(FileSizeProperty, value);
            }
        }

        private static readonly PropertyInfo<string> FileGuidNameProperty = RegisterProperty<string>(typeof(PartAttachment), new PropertyInfo<string>("FileGuidName", "File Guid Name"));
        public string FileGuidName
        {
            get
            {
                return GetProperty(FileGuidNameProperty);
            }
            set
            {
                SetProperty(FileGuidNameProperty, value);
            }
        }

		/// <summary>
		/// Derived in Fetch as "{FileGuidName}.{FileExtension}", and only when the GuidName column
		/// is not DBNull; otherwise it keeps its default.
		/// </summary>
		private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty = RegisterProperty<string>(typeof(PartAttachment), new PropertyInfo<string>("FileGuidNameWithExtension", "File Guid Name With Extension"));
		public string FileGuidNameWithExtension
		{
			get { return GetProperty(FileGuidNameWithExtensionProperty); }
		}

		/// <summary>
		/// Holds the checksum taken at the last fetch, insert or update. Property setters do not
		/// change it, so it reflects the database state this object was based on, which
		/// CheckConcurrency compares against a fresh reload.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(PartAttachment), new PropertyInfo<uint>("Crc32", "Checksum"));
		public uint Crc32
		{
			get
			{
				return GetProperty(Crc32Property);
			}
		}
        #endregion
        #region Validation Rules

        /// <summary>
        /// MaxLength caps the text fields. MinValue makes the default AttachCategoryID of 0
        /// invalid, so a category of 1 or more must be set before the object can be saved as valid.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
			BusinessRules.AddRule(new MaxLength(FileNameProperty, 80));
			BusinessRules.AddRule(new MaxLength(KeywordsProperty, 80));
			BusinessRules.AddRule(new MaxLength(DescriptionProperty, 160));
			BusinessRules.AddRule(new MaxLength(FileGuidNameProperty, 36));

			BusinessRules.AddRule(new MinValue<int>(AttachCategoryIDProperty, 1));
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Private so instances come only from the factory methods, the data portal or the internal
        /// reader constructor.
        /// </summary>
        private PartAttachment()
        {
        }

        /// <summary>
        /// MarkOld runs first so the object counts as existing rather than new, which makes a later
        /// Save route to update or delete. Used by PartAttachmentList and by CheckConcurrency.
        /// </summary>
        internal PartAttachment(NullableDataReader rdr)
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
			return PartPermission.Check(PartPerm.PartAttachmentCreate);
		}

        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.PartAttachmentsView);
        }

        public static bool CanDeleteObject()
        {
            return PartPermission.Check(PartPerm.PartAttachmentsDelete);
        }

        /// <summary>
        /// Editing requires the same create permission that CanAddObject checks.
        /// </summary>
        public static bool CanEditObject()
        {
			return PartPermission.Check(PartPerm.PartAttachmentCreate);
		}
        #endregion
        #region Data Access
        /// <summary>
        /// Throws SecurityException before any data portal call; because DataPortal_Create is
        /// RunLocal, creation happens in the calling process.
        /// </summary>
        public static PartAttachment NewPartAttachment()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Part Attachment"));
            return DataPortal.Create<PartAttachment>();
        }

        /// <summary>
        /// Throws SecurityException without view permission; DataPortal_Fetch throws
        /// DataPortalException when no row has this ID.
        /// </summary>
        public static PartAttachment GetPartAttachment(int attachmentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "Part Attachment"));
            return DataPortal.Fetch<PartAttachment>(attachmentID);
        }

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile; deletion goes through marking
        /// the object deleted and calling Save, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeletePartAttachment(int attachmentID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Part Attachment"));
            DataPortal.Delete<PartAttachment>(new SingleCriteria<PartAttachment, int>(attachmentID));
        }

        /// <summary>
        /// The checks form one if/else chain: a deleted object lacking delete permission, or a new
        /// object lacking add permission, throws, and any object reaching the final test also needs
        /// CanEditObject. base.Save runs only after the chain passes.
        /// </summary>
        public new PartAttachment Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Part Attachment"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Part Attachment"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "Part Attachment"));
            return base.Save();
        }
        #endregion
        #region Server-Side Code
        /// <summary>
        /// Records the creating user from the current identity, which must be a ZENNOTIAIdentity or
        /// the cast throws. CheckObjectRules runs the rules immediately, so a new object starts
        /// invalid through the AttachCategoryID minimum.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a single attachment by ID; a missing row throws instead of leaving an empty
        /// object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartAttachmentGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps one reader row onto the fields. FileName, FileExtension and FileGuidName must be
        /// loaded before the derived names are built, and the checksum must come last so it is
        /// taken over every loaded field.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AttachmentIDProperty, rdr.GetInt32("AttachmentID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(FileNameProperty, rdr.GetString("FileName"));
            LoadProperty(FileExtensionProperty, rdr.GetString("FileExtension"));
            LoadProperty(AttachCategoryIDProperty, rdr.GetInt32("AttachCategoryID"));
            LoadProperty(KeywordsProperty, rdr.GetNullableString("Keywords"));
            LoadProperty(DescriptionProperty, rdr.GetNullableString("Description"));
            // A DBNull Image is skipped, because casting it to byte[] would throw.
            if (rdr["Image"] != System.DBNull.Value)
            {
                LoadProperty(ImageProperty, (byte[])rdr["Image"]);
            }
            LoadProperty(IsStoredOnFileSystemProperty, rdr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty(FileSizeProperty, rdr.GetInt64("FileSize"));
            LoadProperty(FileGuidNameProperty, rdr.GetNullableString("GuidName"));
            LoadProperty(FileNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileNameProperty), ReadProperty(FileExtensionProperty)));
            // Tests the raw column rather than the loaded property, so FileGuidNameWithExtension
            // is built only when a GuidName is actually stored.
            if (rdr["GuidName"] != System.DBNull.Value)
            {
                LoadProperty(FileGuidNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileGuidNameProperty), ReadProperty(FileExtensionProperty)));
            }
            // This checksum is what CheckConcurrency later compares, both for this object and for
            // the copy it reloads.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Sends all fields through SetParameters, then reads the generated ID and server dates
        /// back from output parameters. The affected-row count goes to Function.CheckRowsAffected
        /// together with the PartAttachmentNew message.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AttachmentID", DbType.Int32));
                    // CreatedUserID is sent only here; the update procedure never receives it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.PartAttachmentNew, this);

					LoadProperty(AttachmentIDProperty, (int)cmd.Parameters["@p_AttachmentID"].Value);
					LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
					// @p_ModifiedDate is the output parameter added by SetParameters, so
					// SetParameters must run before this read.
					LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					// The checksum is recomputed after the server values are loaded, so the next
					// concurrency check compares against the state just saved.
					LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
            }
            // Runs after the connection scope ends, once the insert has passed the row count
            // check.
            InvalidateCache();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
			Logger.Info("PartAttachment DataPortal_Update");

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(AttachmentIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", ReadProperty(AttachmentIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.PartattachmentUpdate, this);

					LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					// The stored checksum is refreshed so that a further save from this same
					// object passes the next concurrency check.
					LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
            }
        }

        /// <summary>
        /// Lets a parent list save this item through the same path as a root update, including the
        /// concurrency check.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

			cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FileName", ReadProperty(FileNameProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FileExtension", ReadProperty(FileExtensionProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", ReadProperty(AttachCategoryIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Keywords", ReadProperty(KeywordsProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Description", ReadProperty(DescriptionProperty)));
			// The DbType is set to Binary explicitly, so the parameter type is fixed whatever
			// value Image holds, including null.
			DbParameter ImageParameter = ctx.CreateParameter("@p_Image", ReadProperty(ImageProperty)); ImageParameter.DbType = DbType.Binary;
			cmd.Parameters.Add(ImageParameter);
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsStoredOnFileSystem", ReadProperty(IsStoredOnFileSystemProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FileSize", ReadProperty(FileSizeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_GuidName", ReadProperty(FileGuidNameProperty)));
        }
        #endregion
        #region Delete Methods 

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
			Logger.Info("PartAttachment DataPortal_DeleteSelf");

			// Delegates to DataPortal_Delete with this object's current ID.
			DataPortal_Delete(GetProperty(AttachmentIDProperty));
        }

        /// <summary>
        /// Runs in order: the concurrency check, then a refusal with DatabaseForeignKeyError if any
        /// foreign-key references to this attachment exist, then the delete procedure with a row
        /// count check, then cache invalidation.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                CheckConcurrency(criteria);
                if (ForeignKeyInfoList.GetForeignKeyCount("PartAttachment", ReadProperty(AttachmentIDProperty)) > 0)
                {
                    throw new Csla.DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.PartAttachmentDelete, this);
                }
            }
            InvalidateCache();
        }
        #endregion
        #region Helper Methods

        /// <summary>
        /// BypassPropertyChecks lets PartID be read without property authorization or rule checks;
        /// the cached PartAttachmentInfo entries for that part are then cleared.
        /// </summary>
        private void InvalidateCache()
        {
            using (BypassPropertyChecks)
            {
                PartAttachmentInfo.InvalidateCache(this.PartID);
            }
        }

        /// <summary>
        /// Reloads the row with the same procedure into a fresh PartAttachment, whose Fetch
        /// computes a checksum the same way this object's did. No row throws EntityNotExist, and a
        /// checksum different from the one held in Crc32 throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int attachmentID)
        {
            PartAttachment checkPartAttachment = null;

            // Load DP_Fetch Data from DB
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", attachmentID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            checkPartAttachment = new PartAttachment(rdr);
                        }
                    }
                }
            }

            if (object.Equals(checkPartAttachment, null))
                throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, "Part Attachment"), this);
            if (!this.ReadProperty(Crc32Property).Equals(checkPartAttachment.Crc32))
                throw new Csla.DataPortalException(string.Format(StringResources.ConcurrencyException, "Part Attachment"), this);
        }

        #endregion


        #endregion
    }
}
