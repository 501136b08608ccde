/*
 * Loads a read-only CSLA view of one note attached to an asset, and answers whether an asset has
 * any notes at all. GetInfo sends a note ID through the CSLA data portal to DataPortal_Fetch,
 * which runs a stored procedure and passes the first row to Fetch. The internal reader constructor
 * lets a list reuse the same Fetch on each of its rows. NoteExists runs a nested command whose
 * yes/no answer is kept in a shared data cache under a per-asset key. InvalidateCache removes that
 * key so the next call queries the database again.
 */
namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Csla;
    using FASTER.Application.TableLookup;
    using FASTER.Application.Common;
    using FASTER.Data.Caching;

    /// <summary>
    /// Values are set only through LoadProperty while loading and there is no public setter, so an
    /// instance stays as it was read from its row.
    /// </summary>
    [Serializable]
    public class AssetNoteInfo : ReadOnlyBase<AssetNoteInfo>
    {
        /// <summary>
        /// Each property is registered once per type under a string name and a display label; the
        /// getters read through GetProperty and Fetch writes through LoadProperty against these
        /// same registrations.
        /// </summary>
        private static readonly PropertyInfo<int> AssetNoteIDProperty
            = RegisterProperty<int>(typeof(AssetNoteInfo), new PropertyInfo<int>("AssetNoteID", "Asset Note ID"));
        public int AssetNoteID => GetProperty(AssetNoteIDProperty);

        private static readonly PropertyInfo<int> AssetIDProperty
            = RegisterProperty<int>(typeof(AssetNoteInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID => GetProperty(AssetIDProperty);

        private static readonly PropertyInfo<string> AssetNoteTextProperty
            = RegisterProperty<string>(typeof(AssetNoteInfo), new PropertyInfo<string>("AssetNoteText", "Asset Note Text"));
        public string AssetNoteText => GetProperty(AssetNoteTextProperty);

        private static readonly PropertyInfo<string> AssetNoteSubjectProperty
            = RegisterProperty<string>(typeof(AssetNoteInfo), new PropertyInfo<string>("AssetNoteSubject", "Asset Note Subject"));
        public string AssetNoteSubject => GetProperty(AssetNoteSubjectProperty);

        private static readonly PropertyInfo<DateTime> CreatedDateProperty
            = RegisterProperty<DateTime>(typeof(AssetNoteInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// The raw value from the row is kept and converted with Function.ToLocalTime on every
        /// read, so the public getter never returns the stored value directly; ModifiedDate works
        /// the same way.
        /// </summary>
        public DateTime CreatedDate => Function.ToLocalTime(GetProperty(CreatedDateProperty));

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty
            = RegisterProperty<DateTime>(typeof(AssetNoteInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate => Function.ToLocalTime(GetProperty(ModifiedDateProperty));

        private static readonly PropertyInfo<int> CreatedUserIDProperty
            = RegisterProperty<int>(typeof(AssetNoteInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID => GetProperty(CreatedUserIDProperty);

        private static readonly PropertyInfo<string> CreatedUserNameProperty
            = RegisterProperty<string>(typeof(AssetNoteInfo), new PropertyInfo<string>("CreatedUserName", "Created User Name"));
        public string CreatedUserName => GetProperty(CreatedUserNameProperty);

        private static readonly PropertyInfo<int> ModifiedUserIDProperty
            = RegisterProperty<int>(typeof(AssetNoteInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID => GetProperty(ModifiedUserIDProperty);

        private static readonly PropertyInfo<string> ModifiedUserFirstNameProperty
            = RegisterProperty<string>(typeof(AssetNoteInfo), new PropertyInfo<string>("ModifiedUserFirstName", "Modified User First Name"));
        public string ModifiedUserFirstName => GetProperty(ModifiedUserFirstNameProperty);

        private static readonly PropertyInfo<string> ModifiedUserLastNameProperty
            = RegisterProperty<string>(typeof(AssetNoteInfo), new PropertyInfo<string>("ModifiedUserLastName", "Modified User Last Name"));
        public string ModifiedUserLastName => GetProperty(ModifiedUserLastNameProperty);

        private static readonly PropertyInfo<string> ModifiedUserNameProperty
            = RegisterProperty<string>(typeof(AssetNoteInfo), new PropertyInfo<string>("ModifiedUserName", "Modified User Name"));
        public string ModifiedUserName => GetProperty(ModifiedUserNameProperty);

        /// <summary>
        /// Private, so instances come only from the data portal, which needs a parameterless
        /// constructor to create the object before it calls DataPortal_Fetch.
        /// </summary>
        private AssetNoteInfo()
        { }

        /// <summary>
        /// Lets a list fill one item per row from a reader it already has open; the caller must
        /// have called Read and got true first.
        /// </summary>
        internal AssetNoteInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Gives CSLA the note ID as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetNoteIDProperty);
        }

        /// <summary>
        /// Returns true for every caller, so the permission check in GetInfo passes as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetNoteInfo GetInfo(int assetNoteID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetNoteInfo"));
            }

            // The data portal creates an instance and routes to the DataPortal_Fetch overload
            // whose parameter type matches the int criteria.
            return DataPortal.Fetch<AssetNoteInfo>(assetNoteID);
        }

        /// <summary>
        /// Reads a single note by its ID; only the first row of the result is used.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetNoteGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetNoteID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No row means no note has that ID, and this is reported as a data
                            // portal exception rather than as an empty object.
                            throw new DataPortalException(ExceptionResources.AssetNoteInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Columns are read by name, so their order in the result set does not matter, but the
        /// order of these loads does: the two derived name fields read values loaded just before
        /// them.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetNoteIDProperty, dr.GetInt32("AssetNoteID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(AssetNoteTextProperty, dr.GetString("AssetNoteText"));
            LoadProperty(AssetNoteSubjectProperty, dr.GetString("AssetNoteSubject"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            // Looks up the creator's full name from a cached person record by user ID;
            // CreatedUserID must already be loaded on the line above, or the lookup would use the
            // default 0.
            LoadProperty(CreatedUserNameProperty, PersonInfo.GetInfoByUserIDFromCache(this.ReadProperty(CreatedUserIDProperty)).FullName);
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedUserFirstNameProperty, dr.GetString("ModifiedUserFirstName"));
            LoadProperty(ModifiedUserLastNameProperty, dr.GetString("ModifiedUserLastName"));
            // Joins first and last name with one space, e.g. Ana and Ruiz give "Ana Ruiz"; a null
            // part becomes empty in the interpolation and leaves a leading or trailing space.
            LoadProperty(ModifiedUserNameProperty, $"{ReadProperty(ModifiedUserFirstNameProperty)} {ReadProperty(ModifiedUserLastNameProperty)}");
        }

        /// <summary>
        /// Runs the existence check as a CSLA command, so it goes through the data portal just as
        /// the fetches do.
        /// </summary>
        [Serializable()]
        private class NoteExistsCommand : CommandBase<NoteExistsCommand>
        {
            private readonly int _assetID;
            /// <summary>
            /// Starts false and is set once by DataPortal_Execute; Exists reports it after the
            /// command returns.
            /// </summary>
            private bool _exists;

            public bool Exists => _exists;

            public NoteExistsCommand(int assetID)
            {
                _exists = false;
                _assetID = assetID;
            }

            protected override void DataPortal_Execute()
            {
                // One cache entry per asset, e.g. asset 42 uses the key NoteExistsCommand:42;
                // InvalidateCache builds the same string, so the two formats must stay identical.
                string cacheKey = $"NoteExistsCommand:{_assetID}";
                if (FASTER.Data.Caching.DataCache.Exists(cacheKey))
                {
                    // A cached answer skips the database entirely, whether it is true or false.
                    _exists = (bool)DataCache.Get(cacheKey);
                    return;
                }

                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetNoteGet"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", _assetID));

                        // ExecuteScalar returns the first column of the first row, or null when
                        // the query returns no rows, so any returned row counts as a note
                        // existing.
                        _exists = !Equals(cmd.ExecuteScalar(), null);
                        // The answer is cached even when it is false, and later calls return it
                        // until InvalidateCache removes the key.
                        DataCache.Add(cacheKey, _exists, true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a new command for the asset through the data portal and reads Exists from the
        /// command instance the portal returns, not from the one passed in.
        /// </summary>
        public static bool NoteExists(int assetID)
        {
            return DataPortal.Execute<NoteExistsCommand>(new NoteExistsCommand(assetID)).Exists;
        }

        /// <summary>
        /// Drops the cached answer for one asset so that the next NoteExists call queries the
        /// database.
        /// </summary>
        public static void InvalidateCache(int assetID)
        {
            DataCache.Remove($"NoteExistsCommand:{assetID}");
        }
    }
}
