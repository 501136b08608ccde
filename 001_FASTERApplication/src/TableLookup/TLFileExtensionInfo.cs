/*
 * Provides a read-only view of a file-extension row, loaded by key or from a reader row supplied
 * by the list class. It also offers a static check of whether an extension is found with given
 * allowed and obsolete flags. Loading reads the same columns as the editable class's Fetch but
 * keeps no original values or checksum. The validity check runs a nested command object through
 * the data portal and reports true when the stored procedure returns any non-null scalar.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLFileExtensionInfo : ReadOnlyBase<TLFileExtensionInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> FileExtensionIDProperty = RegisterProperty<int>(typeof(TLFileExtensionInfo), new PropertyInfo<int>("FileExtensionID", "File Extension ID"));
        public int FileExtensionID
        {
            get { return GetProperty(FileExtensionIDProperty); }
        }

        private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(typeof(TLFileExtensionInfo), new PropertyInfo<string>("FileExtension", "File Extension"));
        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
        }

        private static readonly PropertyInfo<string> FileDescProperty = RegisterProperty<string>(typeof(TLFileExtensionInfo), new PropertyInfo<string>("FileDesc", "File Description"));
        public string FileDesc
        {
            get { return GetProperty(FileDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsAllowedProperty = RegisterProperty<bool>(typeof(TLFileExtensionInfo), new PropertyInfo<bool>("IsAllowed", "Is Allowed"));
        public bool IsAllowed
        {
            get { return GetProperty(IsAllowedProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLFileExtensionInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Gets the identifying value of the object.
        /// </summary>
        /// <returns></returns>
        protected override object GetIdValue()
        {
            return FileExtension;
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Can the user retrieve the file extension?
        /// </summary>
        /// <returns>A value indicating whether the user can retrieve the file extension.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so instances come only from the data portal or the internal reader constructor.
        /// </summary>
        private TLFileExtensionInfo()
        {
        }

        /// <summary>
        /// Creates the file extension info from the data reader
        /// </summary>
        /// <param name="rdr"></param>
        internal TLFileExtensionInfo(NullableDataReader rdr)
        {
            // Used by TLFileExtensionInfoList for each reader row; the reader must already be
            // positioned on a row.
            Fetch(rdr);
        }

        /// <summary>
        /// Gets the requested file extension info
        /// </summary>
        /// <param name="fileExtensionID"></param>
        /// <returns></returns>
        public static TLFileExtensionInfo GetInfo(int fileExtensionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFileExtensionInfo"));

            // Runs DataPortal_Fetch(int), which throws if the key matches no row.
            return DataPortal.Fetch<TLFileExtensionInfo>(fileExtensionID);
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// Load the file extension info from the DB
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_FileExtensionID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first returned row is read; an empty result throws
                        // TLFileExtensionInfoGet instead of yielding an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLFileExtensionInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a read only object from the nullable data reader
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            // Load properties
            LoadProperty(FileExtensionIDProperty, dr.GetInt32("FileExtensionID"));
            // The properties have no setters, so these loaded values are what callers see for the
            // object's whole life.
            LoadProperty(FileExtensionProperty, dr.GetString("FileExtension"));
            LoadProperty(FileDescProperty, dr.GetString("FileDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(IsAllowedProperty, dr.GetBoolean("IsAllowed"));
        }

        /// <summary>
        /// Check if the given file extension is in the database have means is a valid file
        /// </summary>
        /// <param name="isAllowed"></param>
        /// <param name="fileExtension"></param>
        /// <param name="isObsolete"></param>
        /// <returns></returns>
        public static bool IsValidFileExtension(bool isAllowed, string fileExtension, bool isObsolete)
        {
            // Executes the command through the data portal and returns its flag. For example,
            // IsValidFileExtension(true, "pdf", false) is true only when the procedure, given
            // those three parameters, returns a non-null scalar.
            return DataPortal.Execute(new IsValidFileExtensionCommand(isAllowed, fileExtension, isObsolete)).IsValidFileExtension;
        }

        /// <summary>
        /// Serializable so the data portal can carry the inputs to DataPortal_Execute and the
        /// result flag back to the caller.
        /// </summary>
        [Serializable]
        private class IsValidFileExtensionCommand : CommandBase<IsValidFileExtensionCommand>
        {
            private readonly bool _isAllowed;
            private readonly bool _isObsolete;
            private readonly string _fileExtension;
            /// <summary>
            /// Set only by DataPortal_Execute; it stays false until the command has run.
            /// </summary>
            private bool _isValidFileExtension;
            public bool IsValidFileExtension { get { return _isValidFileExtension; } }

            public IsValidFileExtensionCommand(bool isAllowed, string fileExtension, bool isObsolete)
            {
                _isAllowed = isAllowed;
                _isObsolete = isObsolete;
                // A null or empty argument leaves _fileExtension null, so an empty string is sent
                // as a null parameter rather than an empty one.
                if (string.IsNullOrEmpty(fileExtension) == false)
                {
                    _fileExtension = fileExtension;
                }
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_IsAllowed", _isAllowed));
                        cmd.Parameters.Add(cm.CreateParameter("@p_FileExtension", _fileExtension));
                        cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", _isObsolete));
                        // Any non-null scalar counts as valid; a null result, including when the
                        // procedure returns no row, gives false.
                        _isValidFileExtension = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
        }

        #endregion

    }
}
