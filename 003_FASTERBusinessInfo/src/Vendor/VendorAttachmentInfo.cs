/*
 * Represents one vendor attachment as a read-only object and answers, through a cache, whether a
 * vendor has any attachment. GetInfo fetches a single row from faster.VendorAttachmentGet by
 * attachment ID, and Fetch maps its columns and derives the two file names with extensions.
 * AttachmentExists runs AttachmentExistsCommand through the data portal. The command first looks
 * in DataCache under a per-vendor key; otherwise it queries the same stored procedure by vendor ID
 * and caches the answer. InvalidateCache removes that key, so the next AttachmentExists call goes
 * back to the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Csla;
using FASTER.Application.Common;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Read-only CSLA object. All values are loaded in Fetch and exposed through get-only
    /// properties.
    /// </summary>
    [Serializable()]
    public class VendorAttachmentInfo : ReadOnlyBase<VendorAttachmentInfo>
    {
        #region Business Methods
        #region Property Definitions
        private static readonly PropertyInfo<Int32> AttachmentIDProperty = RegisterProperty<Int32>(typeof(VendorAttachmentInfo), new PropertyInfo<Int32>("AttachmentID", "Attachment ID"));
        private static readonly PropertyInfo<Int32> VendorIDProperty = RegisterProperty<Int32>(typeof(VendorAttachmentInfo), new PropertyInfo<Int32>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorAttachmentInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(typeof(VendorAttachmentInfo), new PropertyInfo<Int32>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorAttachmentInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(typeof(VendorAttachmentInfo), new PropertyInfo<Int32>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<String> FileNameProperty = RegisterProperty<String>(typeof(VendorAttachmentInfo), new PropertyInfo<String>("FileName", "File Name"));
        /// <summary>
        /// Filled by Fetch from FileName and FileExtension instead of being read from a column.
        /// </summary>
        private static readonly PropertyInfo<String> FileNameWithExtensionProperty = RegisterProperty<String>(typeof(VendorAttachmentInfo), new PropertyInfo<String>("FileNameWithExtension", "File Name With Extension"));
        private static readonly PropertyInfo<String> FileExtensionProperty = RegisterProperty<String>(typeof(VendorAttachmentInfo), new PropertyInfo<String>("FileExtension", "File Extension"));
        private static readonly PropertyInfo<Int32> AttachCategoryIDProperty = RegisterProperty<Int32>(typeof(VendorAttachmentInfo), new PropertyInfo<Int32>("AttachCategoryID", "Category ID"));
        private static readonly PropertyInfo<String> KeywordsProperty = RegisterProperty<String>(typeof(VendorAttachmentInfo), new PropertyInfo<String>("Keywords", "Keywords"));
        private static readonly PropertyInfo<String> DescriptionProperty = RegisterProperty<String>(typeof(VendorAttachmentInfo), new PropertyInfo<String>("Description", "Description"));
        /// <summary>
        /// Raw file content. It is loaded only when the Image column is not DBNull.
        /// </summary>
        private static readonly PropertyInfo<Byte[]> ImageProperty = RegisterProperty<Byte[]>(typeof(VendorAttachmentInfo), new PropertyInfo<Byte[]>("Image", "Image"));
        private static readonly PropertyInfo<Boolean> IsStoredOnFileSystemProperty = RegisterProperty<Boolean>(typeof(VendorAttachmentInfo), new PropertyInfo<Boolean>("IsStoredOnFileSystem", "Is Stored On File System"));
        private static readonly PropertyInfo<Int64> FileSizeProperty = RegisterProperty<Int64>(typeof(VendorAttachmentInfo), new PropertyInfo<Int64>("FileSize", "File Size"));
        private static readonly PropertyInfo<String> FileGuidNameProperty = RegisterProperty<String>(typeof(VendorAttachmentInfo), new PropertyInfo<String>("FileGuidName", "File Guid Name"));
        /// <summary>
        /// Derived from GuidName and FileExtension, and loaded only when GuidName is not DBNull.
        /// </summary>
        private static readonly PropertyInfo<String> FileGuidNameWithExtensionProperty = RegisterProperty<String>(typeof(VendorAttachmentInfo), new PropertyInfo<String>("FileGuidNameWithExtension", "File Guid Name With Extension"));
        #endregion

        #region Properties

        public Int32 AttachmentID
        {
            get { return GetProperty(AttachmentIDProperty); }
        }

        public Int32 VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        public DateTime CreatedDate
        {
            // The stored value is passed through Function.ToLocalTime on each read, and the loaded
            // value itself is not changed.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            // Converted on read in the same way as CreatedDate.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public String FileName
        {
            get { return GetProperty(FileNameProperty); }
        }

        public String FileNameWithExtension
        {
            get { return GetProperty(FileNameWithExtensionProperty); }
        }

        public String FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
        }

        public Int32 AttachCategoryID
        {
            get { return GetProperty(AttachCategoryIDProperty); }
        }

        public String Keywords
        {
            get { return GetProperty(KeywordsProperty); }
        }

        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
        }

        public Byte[] Image
        {
            get { return GetProperty(ImageProperty); }
        }

        public Boolean IsStoredOnFileSystem
        {
            get { return GetProperty(IsStoredOnFileSystemProperty); }
        }

        public Int64 FileSize
        {
            get { return GetProperty(FileSizeProperty); }
        }

        public String FileGuidName
        {
            get { return GetProperty(FileGuidNameProperty); }
        }

        public String FileGuidNameWithExtension
        {
            get { return GetProperty(FileGuidNameWithExtensionProperty); }
        }

        #endregion

        //Methods
        #region state

        private VendorAttachmentInfo()
        { 
            /* require use of factory method */
        }

        /// <summary>
        /// Builds an attachment from a reader already positioned on a row. Fetch does all the
        /// mapping.
        /// </summary>
        internal VendorAttachmentInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Permission gate for GetInfo. It returns true without checking the caller.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;
        }

        public static VendorAttachmentInfo GetInfo(int attachmentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorAttachmentInfo"));
            return DataPortal.Fetch<VendorAttachmentInfo>(attachmentID);
        }

        /// <summary>
        /// Reads only the first row for the attachment ID. An empty result throws
        /// DataPortalException.
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorAttachmentGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AttachmentID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorAttachmentGet, this);
                        }
                    }
                }
            }
        }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Get data to fill object(s)
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AttachmentIDProperty, rdr.GetInt32("AttachmentID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(FileNameProperty, rdr.GetString("FileName"));
            LoadProperty(FileExtensionProperty, rdr.GetString("FileExtension"));
            LoadProperty(AttachCategoryIDProperty, rdr.GetInt32("AttachCategoryID"));
            LoadProperty(KeywordsProperty, rdr.GetString("Keywords"));
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));

            // Image is read through the indexer and cast. The load is skipped for DBNull, because
            // casting DBNull to byte[] would throw InvalidCastException.
            if (rdr["Image"] != DBNull.Value)
            {
                LoadProperty(ImageProperty, (byte[])rdr["Image"]);
            }

            LoadProperty(IsStoredOnFileSystemProperty, rdr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty(FileSizeProperty, rdr.GetInt64("FileSize"));
            LoadProperty(FileGuidNameProperty, rdr.GetNullableString("GuidName"));

            // For example, FileName "invoice" and FileExtension "pdf" give "invoice.pdf". This
            // line must come after both parts are loaded, because ReadProperty reads the values
            // stored above.
            LoadProperty(FileNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileNameProperty), ReadProperty(FileExtensionProperty)));

            // GuidName is checked on the reader, not on the loaded property. When it is DBNull,
            // FileGuidNameWithExtension is left unloaded.
            if (rdr["GuidName"] != DBNull.Value)
            {
                LoadProperty(FileGuidNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileGuidNameProperty), ReadProperty(FileExtensionProperty)));
            }
            
        }

        #endregion
        #region static functions

        /// <summary>
        /// Data portal command that works out Exists for one vendor. The constructor captures the
        /// vendor ID, and DataPortal_Execute fills in the result.
        /// </summary>
        [Serializable]
        private class AttachmentExistsCommand : CommandBase<AttachmentExistsCommand>
        {
            private readonly int _vendorID;
            private bool _exists;

            public bool Exists
            {
                get { return _exists; }
            }

            public AttachmentExistsCommand(int vendorID)
            {
                _exists = false;
                _vendorID = vendorID;
            }

            protected override void DataPortal_Execute()
            {
                // For example, vendor 42 gives the key "VendorAttachmentExistsCommand:42".
                // InvalidateCache builds its key with the same format, so the two strings must
                // stay identical.
                var cachekey = string.Format("VendorAttachmentExistsCommand:{0}", _vendorID);

                // A cached answer, whether true or false, returns early without touching the
                // database.
                if (DataCache.Exists(cachekey))
                {
                    _exists = (bool)DataCache.Get(cachekey);
                    return;
                }

                using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorAttachmentGet"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_VendorID", _vendorID));
                        // Any non-null scalar counts as an existing attachment. The result is then
                        // cached, including a false result.
                        _exists = !Equals(cmd.ExecuteScalar(), null);

                        DataCache.Add(cachekey, _exists, true);
                    }
                }
            }
        }

        public static bool AttachmentExists(int vendorID)
        {
            // Runs the command through the data portal and returns its Exists flag.
            return DataPortal.Execute(new AttachmentExistsCommand(vendorID)).Exists;
        }

        public static void InvalidateCache(int vendorID)
        {
            // Removes the cached answer so the next AttachmentExists call for this vendor queries
            // the database again.
            var cachekey = string.Format("VendorAttachmentExistsCommand:{0}", vendorID);
            DataCache.Remove(cachekey);
        }

        #endregion
        #endregion
    }
}
