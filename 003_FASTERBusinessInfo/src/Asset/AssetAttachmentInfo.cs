/*
 * Holds one row of asset attachment metadata: file name and extension, category, keywords,
 * description, audit fields, an optional inline image and a GUID-based stored name. The row is
 * loaded in one of two ways. GetInfo sends an attachment ID through the data portal to
 * DataPortal_Fetch. AssetAttachmentInfoList passes each reader row to the internal constructor.
 * Fetch fills the stored columns and then derives the two "with extension" names from values it
 * has just loaded. A private command, together with InvalidateCache, keeps a cached yes/no answer
 * per asset to the question "does this asset have attachments?".
 */
using System;
using System.Data;
using System.Security;
using System.Collections.Generic;

using Csla;
using Csla.Data;
using Csla.Serialization;

using FASTER.Data.Caching;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// This class represent a record in the Asset Attachment table of the database.
    /// </summary>
    [Serializable]
    public class AssetAttachmentInfo : ReadOnlyBase<AssetAttachmentInfo>
    {
        #region Attributes

        /// <summary>
        /// Properties are registered with an explicit display name, such as "Attachment ID", rather
        /// than through a lambda. Each name string must match its public property name.
        /// </summary>
        private static readonly PropertyInfo<int> AttachmentIDProperty =
            RegisterProperty<int>(typeof(AssetAttachmentInfo), new PropertyInfo<int>("AttachmentID", "Attachment ID"));

        public int AttachmentID
        {
            get { return GetProperty(AttachmentIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(typeof(AssetAttachmentInfo), new PropertyInfo<int>("AssetID", "Asset ID"));

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(AssetAttachmentInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        public DateTime CreatedDate
        {
            // CreatedDate and ModifiedDate are converted through Function.ToLocalTime on every
            // read. Fetch stores them unconverted.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(AssetAttachmentInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(AssetAttachmentInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(AssetAttachmentInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> FileNameProperty =
            RegisterProperty<string>(typeof(AssetAttachmentInfo), new PropertyInfo<string>("FileName", "File Name"));

        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
        }

        private static readonly PropertyInfo<string> FileNameWithExtensionProperty =
            RegisterProperty<string>(typeof(AssetAttachmentInfo), new PropertyInfo<string>("FileNameWithExtension", "File Name With Extension"));

        public string FileNameWithExtension
        {
            get { return GetProperty(FileNameWithExtensionProperty); }
        }

        private static readonly PropertyInfo<string> FileExtensionProperty =
            RegisterProperty<string>(typeof(AssetAttachmentInfo), new PropertyInfo<string>("FileExtension", "File Extension"));

        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
        }

        private static readonly PropertyInfo<int> AttachCategoryIDProperty =
            RegisterProperty<int>(typeof(AssetAttachmentInfo), new PropertyInfo<int>("AttachCategoryID", "CategoryID"));
        public int AttachCategoryID
        {
            get { return GetProperty(AttachCategoryIDProperty); }
        }

        private static readonly PropertyInfo<string> KeywordsProperty =
            RegisterProperty<string>(typeof(AssetAttachmentInfo), new PropertyInfo<string>("Keywords", "Keywords"));
        public string Keywords
        {
            get { return GetProperty(KeywordsProperty); }
        }

        private static readonly PropertyInfo<string> DescriptionProperty =
            RegisterProperty<string>(typeof(AssetAttachmentInfo), new PropertyInfo<string>("Description", "Description"));
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
        }

        private static readonly PropertyInfo<byte[]> ImageProperty =
            RegisterProperty<byte[]>(typeof(AssetAttachmentInfo), new PropertyInfo<byte[]>("Image", "Image"));
        /// <summary>
        /// Holds the inline bytes only when the Image column is not DBNull. Otherwise nothing is
        /// loaded into this property.
        /// </summary>
        public byte[] Image
        {
            get { return GetProperty(ImageProperty); }
        }

        private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty =
            RegisterProperty<bool>(typeof(AssetAttachmentInfo), new PropertyInfo<bool>("IsStoredOnFileSystem", "Is Stored On File System"));

        public bool IsStoredOnFileSystem
        {
            get { return GetProperty(IsStoredOnFileSystemProperty); }
        }


        private static readonly PropertyInfo<long> FileSizeProperty =
            RegisterProperty<long>(typeof(AssetAttachmentInfo), new PropertyInfo<long>("FileSize", "File Size"));

        public long FileSize
        {
            get { return GetProperty(FileSizeProperty); }
        }

        private static readonly PropertyInfo<string> FileGuidNameProperty =
            RegisterProperty<string>(typeof(AssetAttachmentInfo), new PropertyInfo<string>("FileGuidName", "File Guid Name"));

        public string FileGuidName
        {
            get { return GetProperty(FileGuidNameProperty); }
        }

        private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty =
           RegisterProperty<string>(typeof(AssetAttachmentInfo), new PropertyInfo<string>("FileGuidNameWithExtension", "File Guid Name With Extension"));

        public string FileGuidNameWithExtension
        {
            get { return GetProperty(FileGuidNameWithExtensionProperty); }
        }

        #endregion

        #region Constructor and Data Access

        /// <summary>
        /// Do not allow new operator to create new object
        /// </summary>
        private AssetAttachmentInfo() { /* Required by child data portal */ }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="dr"></param>
        internal AssetAttachmentInfo(NullableDataReader dr)
        {
            // The list class calls this once for each row in its read loop, so the reader is
            // already positioned and must not be advanced here.
            Fetch(dr);
        }

        /// <summary>
        /// Check security for object. Check user allowed to view
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Returns true with no check, so GetInfo never throws its SecurityException as
            // written.
            return true;
        }

        public static AssetAttachmentInfo GetInfo(int assetAttachmentID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetAttachmentInfo"));
            }

            // The int criteria routes the call to DataPortal_Fetch(int).
            return DataPortal.Fetch<AssetAttachmentInfo>(assetAttachmentID);
        }
	    
        /// <summary>
        /// Load data from AssetAttachment table.
        /// </summary>
        /// <param name="criteria">ID of the asset attachment</param>
        protected void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentGet"))
                {
                    // The same faster.AssetAttachmentGet procedure is called here with
                    // @p_AttachmentID. The list and the existence command call it with @p_AssetID,
                    // so the parameter name decides which attachments come back.
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AttachmentID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is loaded. An unknown attachment ID throws instead of
                        // returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetAttachmnetGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the properties from the data reader.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AttachmentIDProperty, dr.GetInt32("AttachmentID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(FileNameProperty, dr.GetString("FileName"));
            LoadProperty(FileExtensionProperty, dr.GetString("FileExtension"));
            LoadProperty(AttachCategoryIDProperty, dr.GetInt32("AttachCategoryID"));
            LoadProperty(KeywordsProperty, dr.GetString("Keywords"));
            LoadProperty(DescriptionProperty, dr.GetString("Description"));
            // The image is cast and loaded only when the column has data. Casting DBNull to byte[]
            // would throw.
            if (dr["Image"] != DBNull.Value)
            {
                LoadProperty(ImageProperty, (byte[])dr["Image"]);
            }
            LoadProperty(IsStoredOnFileSystemProperty, dr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty(FileSizeProperty, dr.GetInt64("FileSize"));
            // The database column is named GuidName, not FileGuidName. It is read as nullable, so
            // a missing value loads as null.
            LoadProperty(FileGuidNameProperty, dr.GetNullableString("GuidName"));
            // This must run after FileName and FileExtension are loaded, because it reads them
            // back through ReadProperty. For example, FileName "report" with FileExtension "pdf"
            // gives "report.pdf". A null file name gives ".pdf", because string.Format writes null
            // as empty.
            LoadProperty(FileNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileNameProperty), ReadProperty(FileExtensionProperty)));
            // The GUID-based name with extension is composed only when GuidName has a value. For
            // example, "g1" with "pdf" gives "g1.pdf". With no GuidName, this property stays
            // unloaded instead of becoming ".pdf".
            if (dr["GuidName"] != DBNull.Value)
            {
                LoadProperty(FileGuidNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileGuidNameProperty), ReadProperty(FileExtensionProperty)));
            }
        }

        #endregion

        #region Command for AttachmentExists

        /// <summary>
        /// Runs as a command through the data portal and reports whether any attachment row exists
        /// for one asset. The result lives in _exists and is read back through Exists after
        /// DataPortal.Execute returns the executed instance.
        /// </summary>
        [Serializable()]
        private class AttachmentExistsCommand : CommandBase<AttachmentExistsCommand>
        {
            private readonly int _assetID;
            private bool _exists;

            public bool Exists
            {
                get { return _exists; }
            }

            public AttachmentExistsCommand(int assetID)
            {
                _exists = false;
                _assetID = assetID;
            }

            protected override void DataPortal_Execute()
            {
                // The key format must match the one in InvalidateCache exactly. Otherwise
                // invalidation would miss this entry and a stale answer would be returned.
                string cacheKey = string.Format("AttachmentExistsCommand:{0}", _assetID);
                // On a cache hit, the database is not contacted. The cached value is whatever bool
                // was stored on the last miss for this asset.
                if (DataCache.Exists(cacheKey))
                {
                    _exists = (bool)DataCache.Get(cacheKey);
                }
                else
                {
                    using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager())
                    {
                        using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentGet"))
                        {
                            cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetID", _assetID));
                            // ExecuteScalar yields the first column of the first row. Any non-null
                            // result counts as an existing attachment, and no rows count as none.
                            _exists = !Equals(cmd.ExecuteScalar(), null);
                            // Both true and false answers are cached, so a "no attachments" result
                            // is also reused until InvalidateCache is called for the asset.
                            DataCache.Add(cacheKey, _exists, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invalidates the attachment existence cache for the asset.
        /// </summary>
        /// <param name="assetID">ID of the asset</param>
        public static void InvalidateCache(int assetID)
        {
            // Removes the cached existence answer so that the next AttachmentExists call queries
            // the database again. Callers that add or remove attachments for the asset need this
            // for the answer to change.
            DataCache.Remove(string.Format("AttachmentExistsCommand:{0}", assetID));
        }

        /// <summary>
        /// Returns true if there exists attachment(s) with the assetID
        /// Keeps a command level cache with key AttachmentExistsCommand:$assetID.
        /// </summary>
        /// <param name="assetID">ID of the asset</param>
        /// <returns>True if an attachment for the asset exists otherwise returns false</returns>
        public static bool AttachmentExists(int assetID)
        {
            // The command starts with _exists false. The instance returned by DataPortal.Execute
            // carries the value set in DataPortal_Execute.
            AttachmentExistsCommand command = DataPortal.Execute(new AttachmentExistsCommand(assetID));
            return command.Exists;
        }
        #endregion

    }
}
