using System;

using Csla;
using System.Security;

using System.Data;

using FASTER.Application.Common;

using FASTER.Data.Caching;


namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// An immutable child business object representing an <see cref="WarrantyClaimAttachmentInfo" ></see>
    /// </summary>
    [Serializable()]
    public class WarrantyClaimAttachmentInfo : ReadOnlyBase<WarrantyClaimAttachmentInfo>
    {
        #region Business Properties and Methods

        #region Declarations

        private static readonly PropertyInfo<int> WarrantyClaimAttachmentIDProperty = RegisterProperty<int>(c => c.WarrantyClaimAttachmentID);
        private static readonly PropertyInfo<int> WarrantyClaimIDProperty = RegisterProperty<int>(c => c.WarrantyClaimID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(c => c.FileName);
        private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(c => c.FileExtension);
        private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(c => c.AttachCategoryID);
        private static readonly PropertyInfo<string> KeywordsProperty = RegisterProperty<string>(c => c.Keywords);
        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        private static readonly PropertyInfo<byte[]> ImageProperty = RegisterProperty<byte[]>(c => c.Image);
        private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty = RegisterProperty<bool>(c => c.IsStoredOnFileSystem);
        private static readonly PropertyInfo<long> FileSizeProperty = RegisterProperty<long>(c => c.FileSize);
        private static readonly PropertyInfo<string> GuidNameProperty = RegisterProperty<string>(c => c.GuidName);
        private static readonly PropertyInfo<string> FileNameWithExtensionProperty = RegisterProperty<string>(c => c.FileNameWithExtension);
        private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty = RegisterProperty<string>(c => c.FileGuidNameWithExtension);
        private static readonly PropertyInfo<string> CategoryNameProperty = RegisterProperty<string>(c => c.CategoryName);
        private static readonly PropertyInfo<string> ModifiedUserNameProperty = RegisterProperty<string>(c => c.ModifiedUserName);


        #endregion
        /// <summary>
        /// Unique identifier for the  WarrantyClaimAttachmentID
        /// </summary>
        /// <value>The  WarrantyClaimAttachmentID</value>
        public int WarrantyClaimAttachmentID { get { return GetProperty(WarrantyClaimAttachmentIDProperty); } }
        /// <summary>
        /// Warranty Claim ID associated with the attachment
        /// </summary>
        /// <value>The  WarrantyClaimID</value>
        public int WarrantyClaimID { get { return GetProperty(WarrantyClaimIDProperty); } }
        /// <summary>
        /// Date this attachment was created
        /// </summary>
        /// <value>The  CreatedDate</value>
        public DateTime CreatedDate { get { return Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); } }
        /// <summary>
        /// User that created this attachment
        /// </summary>
        /// <value>The  CreatedUserID</value>
        public int CreatedUserID { get { return GetProperty(CreatedUserIDProperty); } }
        /// <summary>
        /// Last date this attachment was modified
        /// </summary>
        /// <value>The  ModifiedDate</value>
        public DateTime ModifiedDate { get { return Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } }
        /// <summary>
        /// User that last modified this attachment
        /// </summary>
        /// <value>The  ModifiedUserID</value>
        public int ModifiedUserID { get { return GetProperty(ModifiedUserIDProperty); } }
        /// <summary>
        /// Name of the file
        /// </summary>
        /// <value>The  FileName</value>
        public string FileName { get { return GetProperty(FileNameProperty); } }
        /// <summary>
        /// Extension of the file
        /// </summary>
        /// <value>The  FileExtension</value>
        public string FileExtension { get { return GetProperty(FileExtensionProperty); } }
        /// <summary>
        /// Attachment category for the file
        /// </summary>
        /// <value>The  AttachCategoryID</value>
        public int AttachCategoryID { get { return GetProperty(AttachCategoryIDProperty); } }
        /// <summary>
        /// Keywords associated with the file
        /// </summary>
        /// <value>The  Keywords</value>
        public string Keywords { get { return GetProperty(KeywordsProperty); } }
        /// <summary>
        /// Description of the file
        /// </summary>
        /// <value>The  Description</value>
        public string Description { get { return GetProperty(DescriptionProperty); } }
        /// <summary>
        /// Binary representation of the file
        /// </summary>
        /// <value>The  Image</value>
        public byte[] Image { get { return GetProperty(ImageProperty); } }
        /// <summary>
        /// Indicates whether the image is stored on the file system
        /// </summary>
        /// <value>The  IsStoredOnFileSystem</value>
        public bool IsStoredOnFileSystem { get { return GetProperty(IsStoredOnFileSystemProperty); } }
        /// <summary>
        /// Size of the file (in bytes)
        /// </summary>
        /// <value>The  FileSize</value>
        public long FileSize { get { return GetProperty(FileSizeProperty); } }
        /// <summary>
        /// Uniquie name of the file on the file system
        /// </summary>
        /// <value>The  GuidName</value>
        public string GuidName { get { return GetProperty(GuidNameProperty); } }
        /// <summary>
        /// Name of the file with extension included
        /// </summary>
        /// <value></value>
        public string FileNameWithExtension { get { return GetProperty(FileNameWithExtensionProperty); } }
        /// <summary>
        /// Unique Guid name of the file with extension included
        /// </summary>
        /// <value></value>
        public string FileGuidNameWithExtension { get { return GetProperty(FileGuidNameWithExtensionProperty); } }
        /// <summary>
        /// Name of the category for the file
        /// </summary>
        /// <value></value>
        public string CategoryName { get { return GetProperty(CategoryNameProperty); } }
        /// <summary>
        /// Name of the user that last modified this attachment
        /// </summary>
        /// <value>The  ModifiedUserName</value>
        public string ModifiedUserName { get { return GetProperty(ModifiedUserNameProperty); } }

        #region Shared Factory Methods

        private WarrantyClaimAttachmentInfo()
        { /* require use of factory method */ }

        // for fetching from DataReader
        internal WarrantyClaimAttachmentInfo(NullableDataReader dr)
        {
            // Used by the list loader so each row is mapped without a separate database round trip
            // per attachment.
            Fetch(dr);
        }

        #endregion

        #region Identity

        /// <summary>
        /// Returns the object's id value (needed for child collections)
        /// </summary>
        /// <value></value>
        protected override object GetIdValue()
        {
            // The attachment ID serves as identity, so two records with the same ID compare as the
            // same child in a list.
            return ReadProperty(WarrantyClaimAttachmentIDProperty);
        }
        #endregion

        #endregion
        #region Factory Methods

        /// <summary>
        /// Determine if the user can create new objects.
        /// </summary>
        /// <returns>True if the user can create</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method.  Loads a <see cref="WarrantyClaimAttachmentInfo" /> object from the database, based on given criteria.
        /// </summary>
        /// <param name="warrantyClaimAttachmentID">The  WarrantyClaimAttachmentID.</param>
        /// <returns>A <see cref="WarrantyClaimAttachmentInfo" /> object.</returns>
        public static WarrantyClaimAttachmentInfo GetInfo(int warrantyClaimAttachmentID)
        {

            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(WarrantyClaimAttachmentInfo).Name));
            // The ID is passed as the criteria and routed to the DataPortal_Fetch(int) overload.
            return DataPortal.Fetch<WarrantyClaimAttachmentInfo>(warrantyClaimAttachmentID);
        }

        #endregion

        #region FetchObject
        private void DataPortal_Fetch(int criteria)
        {
            // A null argument is passed to obtain the connection manager; the connection and
            // command are disposed when the block ends.
            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentGet"))
                {

                    cmd.Parameters.Add(ccm.CreateParameter("@p_WarrantyClaimAttachmentID", criteria));


                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // A missing row raises an exception rather than returning an empty object,
                        // so GetInfo never yields a blank record.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.WarrantyClaimAttachmentInfoGet, this);
                    }
                }
            }
        }
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(WarrantyClaimAttachmentIDProperty, dr.GetInt32("WarrantyClaimAttachmentID"));
            LoadProperty(WarrantyClaimIDProperty, dr.GetInt32("WarrantyClaimID"));
            // Dates are stored as read; the CreatedDate and ModifiedDate getters convert to local
            // time on every access.
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(FileNameProperty, dr.GetString("FileName"));
            LoadProperty(FileExtensionProperty, dr.GetString("FileExtension"));
            LoadProperty(AttachCategoryIDProperty, dr.GetInt32("AttachCategoryID"));
            LoadProperty(KeywordsProperty, dr.GetNullableString("Keywords"));
            LoadProperty(DescriptionProperty, dr.GetNullableString("Description"));
            // Image stays at its default when the column is null, which is expected when the file
            // lives on the file system.
            if (dr["Image"] != DBNull.Value)
            {
                LoadProperty(ImageProperty, (byte[])dr["Image"]);
            }
            LoadProperty(IsStoredOnFileSystemProperty, dr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty(FileSizeProperty, dr.GetInt64("FileSize"));
            LoadProperty(GuidNameProperty, dr.GetNullableString("GuidName"));
            // Built from the raw fields, so a file "report" with extension "pdf" gives
            // "report.pdf"; an empty extension still leaves a trailing dot.
            LoadProperty(FileNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileNameProperty), ReadProperty(FileExtensionProperty)));
            // Left unset when GuidName is null, so FileGuidNameWithExtension then stays at its
            // default instead of becoming ".ext".
            if (dr["GuidName"] != DBNull.Value)
            {
                LoadProperty(FileGuidNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(GuidNameProperty), ReadProperty(FileExtensionProperty)));
            }
            LoadProperty(CategoryNameProperty, dr.GetString("CategoryName"));
            // The modifying user's name comes from a column named UserName, not ModifiedUserName.
            LoadProperty(ModifiedUserNameProperty, dr.GetString("UserName"));
        }
        #endregion


        #region Child Cache Commands

        /// <summary>
        /// Determines whether any attachment exists for the given warranty claim.
        /// </summary>
        /// <param name="warrantyClaimID">The warranty claim ID for testing</param>
        /// <returns>True if an attachment exists</returns>
        public static bool AttachmentExists(int warrantyClaimID)
        {
            // Runs through the data portal so the cache lookup and database call happen where
            // DataPortal_Execute runs.
            return DataPortal.Execute<AttachmentExistsCommand>(new AttachmentExistsCommand(warrantyClaimID)).Exists;
        }

        /// <summary>
        /// Check for the existance of an attachment.  If not found, replaces the current result
        /// with DBNull
        /// </summary>
        [Serializable()]
        private class AttachmentExistsCommand : CommandBase<AttachmentExistsCommand>
        {

            private readonly int _warrantyClaimID;
            private bool _exists;
            /// <summary>
            /// Gets the information on whether or not an attachment exists
            /// </summary>
            /// <value>The current value.</value>
            public bool Exists
            {
                get { return _exists; }
            }

            /// <summary>
            /// Create a new AttachmentExists command.
            /// </summary>
            /// <param name="warrantyClaimID">The warranty claim ID for testing</param>
            public AttachmentExistsCommand(int warrantyClaimID)
            {
                _exists = false;
                _warrantyClaimID = warrantyClaimID;
            }

            protected override void DataPortal_Execute()
            {
                // Create an object that identifies this command instance
                string key = string.Format("WarrantyClaimAttachmentExistsCommand:{0}", _warrantyClaimID);

                // If the result is already cached just use the cached results
                if (DataCache.Exists(key))
                {
                    // The cached value was stored as a boxed bool by the database branch below, so
                    // the cast holds as long as nothing else writes under this key.
                    _exists = (bool)DataCache.Get(key);
                    return;
                }

                // No cached results were found, we must use the database
                using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentGet"))
                    {
                        cmd.Parameters.Add(ccm.CreateParameter("@p_WarrantyClaimID", _warrantyClaimID));

                        // ExecuteScalar returns null when the procedure yields no rows, so any
                        // first column value, even DBNull, counts as an existing attachment.
                        _exists = !object.Equals(cmd.ExecuteScalar(), null);
                        // Add the results to the cache so next time we won't have to go
                        // back to the database.

                        DataCache.Add(key, _exists, true);
                    }
                }
            }
        }
        #endregion

        #region Clear Attachment Caches
        /// <summary>
        /// Invalidates the underlying cache for completed warranty claims
        /// </summary>
        /// <param name="warrantyClaimID">The warrantyClaimID to invalidate the cache for</param>
        public static void InvalidateCache(int warrantyClaimID)
        {
            // The key must match the one built in AttachmentExistsCommand exactly; for claim 42
            // both produce "WarrantyClaimAttachmentExistsCommand:42", or the stale result
            // survives.
            DataCache.Remove(string.Format("WarrantyClaimAttachmentExistsCommand:{0}", warrantyClaimID));
        }
        #endregion
    }
}
