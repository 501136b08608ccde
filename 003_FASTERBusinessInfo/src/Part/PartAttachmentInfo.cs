/*
 * Reads part attachment records, lists the attachments of a part, and answers, with caching,
 * whether a part has any attachment. GetInfo and PartAttachmentInfoList.GetInfoList both run the
 * faster.PartAttachmentGet stored procedure, the first with @p_AttachmentID and the second with
 * @p_PartID. Each row goes through the shared Fetch, which also builds the file names with
 * extensions. AttachmentExists runs the nested AttachmentExistsCommand through the data portal;
 * the command looks in DataCache under a key built from the part ID before querying, and stores
 * its answer there. InvalidateCache removes that same key, so the next check queries again.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartAttachmentInfo : ReadOnlyBase<PartAttachmentInfo>
    {
        /// <summary>
        /// In each registration, the first string is the name CSLA stores the value under and the
        /// second is its display name.
        /// </summary>
        private static readonly PropertyInfo<int> AttachmentIDProperty = RegisterProperty<int>(typeof(PartAttachmentInfo), new PropertyInfo<int>("AttachmentID", "Attachment ID"));
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartAttachmentInfo), new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(PartAttachmentInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(PartAttachmentInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(PartAttachmentInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(PartAttachmentInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(typeof(PartAttachmentInfo), new PropertyInfo<string>("FileName", "File Name"));
        /// <summary>
        /// FileNameWithExtension and FileGuidNameWithExtension have no column of their own; Fetch
        /// derives both from other loaded values.
        /// </summary>
        private static readonly PropertyInfo<string> FileNameWithExtensionProperty = RegisterProperty<string>(typeof(PartAttachmentInfo), new PropertyInfo<string>("FileNameWithExtension", "File Name With Extension"));
        private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(typeof(PartAttachmentInfo), new PropertyInfo<string>("FileExtension", "File Extension"));
        private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(typeof(PartAttachmentInfo), new PropertyInfo<int>("AttachCategoryID", "Category ID"));
        private static readonly PropertyInfo<string> KeywordsProperty = RegisterProperty<string>(typeof(PartAttachmentInfo), new PropertyInfo<string>("Keywords", "Keywords"));
        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(typeof(PartAttachmentInfo), new PropertyInfo<string>("Description", "Description"));
        /// <summary>
        /// Image holds the raw bytes of the Image column and is loaded only when that column is not
        /// null.
        /// </summary>
        private static readonly PropertyInfo<byte[]> ImageProperty = RegisterProperty<byte[]>(typeof(PartAttachmentInfo), new PropertyInfo<byte[]>("Image", "Image"));
        private static readonly PropertyInfo<bool> IsStoredOnFileSystemProperty = RegisterProperty<bool>(typeof(PartAttachmentInfo), new PropertyInfo<bool>("IsStoredOnFileSystem", "Is Stored On File System"));
        private static readonly PropertyInfo<long> FileSizeProperty = RegisterProperty<long>(typeof(PartAttachmentInfo), new PropertyInfo<long>("FileSize", "File Size"));
        private static readonly PropertyInfo<string> FileGuidNameProperty = RegisterProperty<string>(typeof(PartAttachmentInfo), new PropertyInfo<string>("FileGuidName", "File Guid Name"));
        private static readonly PropertyInfo<string> FileGuidNameWithExtensionProperty = RegisterProperty<string>(typeof(PartAttachmentInfo), new PropertyInfo<string>("FileGuidNameWithExtension", "File Guid Name With Extension"));

        /// <summary>
        /// Private, so single items come from GetInfo, while the data portal can still create
        /// instances.
        /// </summary>
        private PartAttachmentInfo()
        { }

        /// <summary>
        /// PartAttachmentInfoList uses this for each row, and the reader must already be positioned
        /// on a row.
        /// </summary>
        internal PartAttachmentInfo(NullableDataReader dr)
        { Fetch(dr); }

        #region Key Values
        public int AttachmentID
        {
            get { return GetProperty<int>(AttachmentIDProperty); }
        }

        public int PartID
        {
            get { return GetProperty<int>(PartIDProperty); }
        }

        /// <summary>
        /// The value is stored as read from the row, and Function.ToLocalTime is applied on every
        /// read, so the converted value is not kept.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        public string FileName
        {
            get { return GetProperty<string>(FileNameProperty); }
        }

        public string FileNameWithExtension
        {
            get { return GetProperty<string>(FileNameWithExtensionProperty); }
        }

        public string FileExtension
        {
            get { return GetProperty<string>(FileExtensionProperty); }
        }

        public int AttachCategoryID
        {
            get { return GetProperty<int>(AttachCategoryIDProperty); }
        }

        public string Keywords
        {
            get { return GetProperty<string>(KeywordsProperty); }
        }

        public string Description
        {
            get { return GetProperty<string>(DescriptionProperty); }
        }

        /// <summary>
        /// Returns whatever Fetch loaded. When the Image column was null, nothing was loaded into
        /// this property.
        /// </summary>
        public byte[] Image
        {
            get { return GetProperty<byte[]>(ImageProperty); }
        }

        public bool IsStoredOnFileSystem
        {
            get { return GetProperty<bool>(IsStoredOnFileSystemProperty); }
        }

        public Int64 FileSize
        {
            get { return GetProperty<long>(FileSizeProperty); }
        }

        public string FileGuidName
        {
            get { return GetProperty<string>(FileGuidNameProperty); }
        }

        public string FileGuidNameWithExtension
        {
            get { return GetProperty<string>(FileGuidNameWithExtensionProperty); }
        }
        #endregion

        #region Factory Method
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Sends the attachment ID through the data portal to DataPortal_Fetch(int). Because
        /// CanGetObject returns true, the SecurityException branch is not taken.
        /// </summary>
        public static PartAttachmentInfo GetInfo(int attachmentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartAttachmentInfo"));

            return DataPortal.Fetch<PartAttachmentInfo>(attachmentID);
        }

        protected void DataPortal_Fetch(int criteria)
        {
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var command = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentGet"))
            {
                command.Parameters.Add(dalManager.CreateParameter("@p_AttachmentID", criteria));
                using (var dataReader = new NullableDataReader(command.ExecuteReader()))
                    if (dataReader.Read())
                        this.Fetch(dataReader);
                    else
                        throw new DataPortalException(ExceptionResources.PartAttachmentGet, this);
            }
        }

        /// <summary>
        /// Loads one row by column name. The order matters at the end: FileName, FileExtension and
        /// GuidName must be loaded before the combined names are built from them with ReadProperty.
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
            LoadProperty(KeywordsProperty, rdr.GetString("Keywords"));
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));

            // Indexing the reader gives DBNull.Value for a null column, so the cast to byte[] is
            // attempted only when the column holds data.
            if (rdr["Image"] != DBNull.Value)
                LoadProperty(ImageProperty, (byte[])(rdr["Image"]));

            LoadProperty(IsStoredOnFileSystemProperty, rdr.GetBoolean("IsStoredOnFileSystem"));
            LoadProperty(FileSizeProperty, rdr.GetInt64("FileSize"));
            // The GuidName column feeds FileGuidName and is read with the nullable method.
            LoadProperty(FileGuidNameProperty, rdr.GetNullableString("GuidName"));
            // Builds the name with its extension. For example, FileName "manual" and FileExtension
            // "pdf" give "manual.pdf".
            LoadProperty(FileNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileNameProperty), ReadProperty(FileExtensionProperty)));
            // The guid-based name is built only when GuidName is present; otherwise
            // FileGuidNameWithExtension stays unloaded. For example, GuidName "ab12" with
            // extension "pdf" gives "ab12.pdf".
            if (rdr["GuidName"] != DBNull.Value)
                LoadProperty(FileGuidNameWithExtensionProperty, string.Format("{0}.{1}", ReadProperty(FileGuidNameProperty), ReadProperty(FileExtensionProperty)));
        }

        /// <summary>
        /// Runs AttachmentExistsCommand through the data portal and returns the Exists flag that
        /// DataPortal_Execute filled in.
        /// </summary>
        public static bool AttachmentExists(int partID)
        {
            return DataPortal.Execute<AttachmentExistsCommand>(new AttachmentExistsCommand(partID)).Exists;
        }

        /// <summary>
        /// Builds the same key as AttachmentExistsCommand, for example
        /// "PartAttachmentExistsCommand:42" for part 42, and removes it so the next
        /// AttachmentExists call queries again. The two format strings must stay identical.
        /// </summary>
        public static void InvalidateCache(int partID)
        {
            string cachedItemKeyName = string.Format("{0}:{1}", "PartAttachmentExistsCommand", partID);
            DataCache.Remove(cachedItemKeyName);
        }


        /// <summary>
        /// A CSLA command object: the part ID is set on the calling side, the command travels
        /// through the data portal, DataPortal_Execute fills the result, and the caller reads it
        /// back through Exists.
        /// </summary>
        [Serializable]
        class AttachmentExistsCommand : CommandBase<AttachmentExistsCommand>
        {
            private readonly Int32 _partID;
            /// <summary>
            /// Stays false until DataPortal_Execute sets it from the cache or from the query.
            /// </summary>
            private Boolean _exists;

            public Boolean Exists
            {
                get { return _exists; }
            }

            public AttachmentExistsCommand(int partID)
            {
                _exists = false;
                _partID = partID;
            }

            /// <summary>
            /// Returns the cached flag when the key exists; otherwise it queries the database and
            /// caches the result. A cached answer, true or false, is returned for as long as the
            /// entry stays in DataCache.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                string cachedItemKeyName = string.Format("{0}:{1}", "PartAttachmentExistsCommand", _partID);
                // The key embeds the part ID, for example "PartAttachmentExistsCommand:7", so each
                // part has its own cache entry.
                if (DataCache.Exists(cachedItemKeyName))
                    _exists = (bool)DataCache.Get(cachedItemKeyName);
                else
                {
                    using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper command = manager.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentGet"))
                    {
                        // Calls the same procedure as the single fetch, but with @p_PartID, the
                        // same parameter the list fetch uses.
                        command.Parameters.Add(manager.CreateParameter("@p_PartID", _partID));

                        // Any non-null scalar result counts as an existing attachment, and a null
                        // result gives false.
                        _exists = !Equals(command.ExecuteScalar(), null);
                        // The result is cached whether it is true or false, so either answer skips
                        // the query on the next call.
                        DataCache.Add(cachedItemKeyName, _exists, true);
                    }
                }
            }
        }
        #endregion
    }

    [Serializable]
    public class PartAttachmentInfoList : ReadOnlyListBase<PartAttachmentInfoList, PartAttachmentInfo>
    {
        /// <summary>
        /// Private, so lists come from GetInfoList.
        /// </summary>
        private PartAttachmentInfoList()
        { /* require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Fetches all attachments of one part; CSLA routes the int criteria to
        /// DataPortal_Fetch(Int32).
        /// </summary>
        public static PartAttachmentInfoList GetInfoList(Int32 partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartAttachmentInfoList"));

            return DataPortal.Fetch<PartAttachmentInfoList>(partID);
        }

        /// <summary>
        /// Lowers IsReadOnly because the read-only base rejects Add while it is set, and turns off
        /// list-changed events so rows are added silently; both are restored after the loop. A part
        /// with no rows gives an empty list, not an exception.
        /// </summary>
        protected void DataPortal_Fetch(Int32 criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentGet"))
            { 
                command.Parameters.Add(dalManager.CreateParameter("@p_PartID", criteria));

                using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader()))
                    while (dataReader.Read())
                    {
                        // The constructor copies the current row through Fetch, so each Read adds
                        // one item, in the order the procedure returns the rows.
                        PartAttachmentInfo asset = new PartAttachmentInfo(dataReader);
                        this.Add(asset);
                    }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
