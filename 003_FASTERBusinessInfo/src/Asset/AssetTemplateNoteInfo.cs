/*
 * Holds a read-only snapshot of one note attached to an asset. It is loaded by note ID from the
 * faster.AssetNoteGet stored procedure, or built row by row by AssetTemplateNoteInfoList through
 * the internal reader constructor. Fetch copies the row into registered properties, takes the
 * creator's full name from PersonInfo's cache using the CreatedUserID it has just loaded, and
 * joins the modifier's two name columns. NoteExists runs a nested command that asks the same
 * procedure whether an asset has any note. It caches the answer per asset in DataCache until
 * InvalidateCache removes that entry.
 */
using System;
using System.Security;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable for the data portal. Its values are set only by Fetch, and the getters only
    /// read them.
    /// </summary>
    [Serializable]
    public class AssetTemplateNoteInfo : ReadOnlyBase<AssetTemplateNoteInfo>
    {
        #region Business Properties and Methods

        private static readonly PropertyInfo<int> AssetNoteIDProperty = RegisterProperty<int>(typeof(AssetTemplateNoteInfo), new PropertyInfo<int>("AssetNoteID", "Asset Note ID"));

        /// <summary>
        /// Gets the Asset note ID.
        /// </summary>
        /// <value>The Asset note ID.</value>
        public int AssetNoteID
        {
            get { return GetProperty(AssetNoteIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateNoteInfo), new PropertyInfo<int>("AssetID", "Asset ID"));

        /// <summary>
        /// Gets the asset ID.
        /// </summary>
        /// <value>The asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNoteTextProperty = RegisterProperty<string>(typeof(AssetTemplateNoteInfo), new PropertyInfo<string>("AssetNoteText", "Asset Note Text"));

        /// <summary>
        /// Gets the asset note text.
        /// </summary>
        /// <value>The asset note text.</value>
        public string AssetNoteText
        {
            get { return GetProperty(AssetNoteTextProperty); }
        }

        private static readonly PropertyInfo<string> AssetNoteSubjectProperty = RegisterProperty<string>(typeof(AssetTemplateNoteInfo), new PropertyInfo<string>("AssetNoteSubject", "Asset Note Subject"));

        /// <summary>
        /// Gets the asset note subject.
        /// </summary>
        /// <value>The asset note subject.</value>
        public string AssetNoteSubject
        {
            get { return GetProperty(AssetNoteSubjectProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetTemplateNoteInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        /// <summary>
        /// Gets the created date.
        /// </summary>
        /// <value>The created date.</value>
        public DateTime CreatedDate
        {
            // The conversion runs on every read, not on load. The stored value stays as read from
            // the reader, so ReadProperty inside this class sees the unconverted time.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetTemplateNoteInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        /// <summary>
        /// Gets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate
        {
            // Converted on each get, the same way as CreatedDate.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateNoteInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        /// <summary>
        /// Gets the created user ID.
        /// </summary>
        /// <value>The created user ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> CreatedUserNameProperty = RegisterProperty<string>(typeof(AssetTemplateNoteInfo), new PropertyInfo<string>("CreatedUserName", "Created User Name"));

        /// <summary>
        /// Gets the full name of the created user.
        /// </summary>
        /// <value>The name of the created user full.</value>
        public string CreatedUserName
        {
            // Not read from a result column. Fetch fills it from PersonInfo's cache after
            // CreatedUserID is loaded.
            get { return GetProperty(CreatedUserNameProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateNoteInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        /// <summary>
        /// Gets the modified user ID.
        /// </summary>
        /// <value>The modified user ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> ModifiedUserFirstNameProperty = RegisterProperty<string>(typeof(AssetTemplateNoteInfo), new PropertyInfo<string>("ModifiedUserFirstName", "Modified User First Name"));

        /// <summary>
        /// Gets the modified user's first name.
        /// </summary>
        /// <value>The modified user's first name.</value>
        public string ModifiedUserFirstName
        {
            get { return GetProperty(ModifiedUserFirstNameProperty); }
        }

        private static readonly PropertyInfo<string> ModifiedUserLastNameProperty = RegisterProperty<string>(typeof(AssetTemplateNoteInfo), new PropertyInfo<string>("ModifiedUserLastName", "Modified User Last Name"));

        /// <summary>
        /// Gets the modified user's last name.
        /// </summary>
        /// <value>The modified user's last name.</value>
        public string ModifiedUserLastName
        {
            get { return GetProperty(ModifiedUserLastNameProperty); }
        }

        private static readonly PropertyInfo<string> ModifiedUserNameProperty = RegisterProperty<string>(typeof(AssetTemplateNoteInfo), new PropertyInfo<string>("ModifiedUserName", "Modified User Name"));

        /// <summary>
        /// Gets the full name of the modified user.
        /// </summary>
        /// <value>The full name of the modified user.</value>
        public string ModifiedUserName
        {
            // Both name parts are joined with two spaces between them. String.Format turns a null
            // part into empty text, so a null first name gives a value that starts with the two
            // spaces.
            get { return GetProperty(ModifiedUserNameProperty); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that callers must use GetInfo or the list. The data portal uses it to create
        /// the instance it then fetches into.
        /// </summary>
        private AssetTemplateNoteInfo()
        { }
        /// <summary>
        /// The reader must already be positioned on a row. Fetch reads that row without advancing
        /// it.
        /// </summary>
        internal AssetTemplateNoteInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        /// <summary>
        /// The object's identity is the note ID loaded by Fetch.
        /// </summary>
        protected override object GetIdValue()
        { return ReadProperty(AssetNoteIDProperty); }

        #region Data Access

        /// <summary>
        /// Determines whether the object can be retrieved.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException in GetInfo is not thrown.
            return true;
        }

        /// <summary>
        /// Loads one note by its note ID. The int criteria routes to DataPortal_Fetch(int), which
        /// throws DataPortalException when no row is returned.
        /// </summary>
        public static AssetTemplateNoteInfo GetInfo(int assetNoteID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                 ExceptionResources.ObjectViewNotAllowed,
                 "AssetTemplateNoteInfo"));
            return DataPortal.Fetch<AssetTemplateNoteInfo>(assetNoteID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteGet"))
                {
                    // The same procedure is called by NoteExists and by the list with @p_AssetID;
                    // this path sends @p_AssetNoteID instead.
                    command.Parameters.Add(connection.CreateParameter("@p_AssetNoteID", criteria));

                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used. An empty result is treated as a failure, not
                        // as an empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetNoteInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads an Asset Note Info object's fields from the given
        /// NullableDataReader.
        /// </summary>
        /// <param name="rdr">A NullableDataReader to read data from.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Order matters in this method. Later lines read earlier values back with
            // ReadProperty, so those values must be loaded first.
            LoadProperty(AssetNoteIDProperty, rdr.GetInt32("AssetNoteID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            // AssetNoteText uses the non-nullable GetString, while the subject and the modifier's
            // names use the nullable getter.
            LoadProperty(AssetNoteTextProperty, rdr.GetString("AssetNoteText"));
            LoadProperty(AssetNoteSubjectProperty, rdr.GetNullableString("AssetNoteSubject"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // Must run after CreatedUserID is loaded, because it reads that ID back. Moved above
            // it, this line would look up the unloaded default ID.
            LoadProperty(CreatedUserNameProperty, PersonInfo.GetInfoByUserIDFromCache(ReadProperty(CreatedUserIDProperty)).FullName);
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedUserFirstNameProperty, rdr.GetNullableString("ModifiedUserFirstName"));
            LoadProperty(ModifiedUserLastNameProperty, rdr.GetNullableString("ModifiedUserLastName"));
            // Depends on both name parts having been loaded on the two lines above.
            LoadProperty(ModifiedUserNameProperty, string.Format("{0}  {1}", ReadProperty(ModifiedUserFirstNameProperty), ReadProperty(ModifiedUserLastNameProperty)));
        }

        #region NoteExists

        /// <summary>
        /// Runs NoteExistsCommand through the data portal and returns its Exists result. Repeated
        /// calls for the same asset are answered from the cache until InvalidateCache clears that
        /// entry.
        /// </summary>
        public static bool NoteExists(int assetID)
        {
            return DataPortal.Execute<NoteExistsCommand>(new NoteExistsCommand(assetID)).Exists;
        }

        /// <summary>
        /// A data-portal command whose state travels out and back: the asset ID goes in, and
        /// _exists comes back filled by DataPortal_Execute.
        /// </summary>
        [Serializable]
        private class NoteExistsCommand : CommandBase<NoteExistsCommand>
        {
            public bool Exists { get { return _exists; } }

            private readonly int _assetID;
            private bool _exists;

            public NoteExistsCommand(int assetID)
            {
                // Starts false, so the command reports no note unless DataPortal_Execute sets the
                // value.
                _exists = false;
                _assetID = assetID;
            }

            protected override void DataPortal_Execute()
            {
                // The key must match the one built in InvalidateCache character for character, or
                // invalidation will miss this entry. For asset 42 both produce
                // AssetTemplateNoteExistsCommand:42.
                var key = string.Format("AssetTemplateNoteExistsCommand:{0}", _assetID);
                if (DataCache.Exists(key))
                {
                    // The cached value was stored as a bool by the branch below, so the cast
                    // matches what was added.
                    _exists = (bool)DataCache.Get(key);
                }
                else
                {
                    using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
                    {
                        using (var command = connection.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteGet"))
                        {
                            command.Parameters.Add(connection.CreateParameter("@p_AssetID", _assetID));
                            // Any non-null first value from the procedure counts as an existing
                            // note. A result with no rows gives null, so _exists becomes false.
                            _exists = !Equals(command.ExecuteScalar(), null);
                            // Both outcomes are cached, so a false answer is also reused until the
                            // key is removed.
                            DataCache.Add(key, _exists, true);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Removes the cached NoteExists answer for one asset, so the next NoteExists call queries
        /// the procedure again.
        /// </summary>
        public static void InvalidateCache(int assetID)
        {
            DataCache.Remove(string.Format("AssetTemplateNoteExistsCommand:{0}", assetID));
        }
        #endregion
    }
}
