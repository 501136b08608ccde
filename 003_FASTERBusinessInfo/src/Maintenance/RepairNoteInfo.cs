/*
 * Represents one repair note as a read-only CSLA object and also answers whether notes exist.
 * GetInfo loads a single note: it goes through the data portal to DataPortal_Fetch and the
 * Maint.RepairNoteGet procedure, keyed by note ID. RepairNoteInfoList instead builds notes row by
 * row through the internal reader constructor, and both paths end in Fetch. NoteExists and
 * RepairNoteExists run small command objects against the same procedure, keyed by repair ID and by
 * document ID. Only the repair-ID check is cached, in DataCache, under a key that InvalidateCache
 * rebuilds in the same format.
 */
using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairNote (read only object).
    /// </summary>
    /// <remarks>
    /// This is a read only object
    /// </remarks>
    [Serializable()]
    public class RepairNoteInfo : ReadOnlyBase<RepairNoteInfo>
    {
        #region Business Properties

        /// <summary>
        /// Gets the RepairNoteID property
        /// </summary>
        public int RepairNoteID
        {
            get
            {
                return GetProperty(RepairNoteIDProperty);
            }
        }

        /// <summary>
        /// Gets the RepairID property
        /// </summary>
        public int RepairID
        {
            get
            {
                return GetProperty(RepairIDProperty);
            }
        }

        /// <summary>
        /// True when the IsPending column of the note's row was set; RepairNoteInfoList can filter
        /// on the same flag.
        /// </summary>
        public bool IsPending
        {
            get
            {
                return GetProperty(IsPendingProperty);
            }
        }

        /// <summary>
        /// Gets the Repair Note Text property
        /// </summary>
        public string RepairNoteText
        {
            get
            {
                return GetProperty(RepairNoteTextProperty);
            }
        }

        /// <summary>
        /// Gets the Repair Note Subject property
        /// </summary>
        public string RepairNoteSubject
        {
            get
            {
                return GetProperty(RepairNoteSubjectProperty);
            }
        }

        /// <summary>
        /// Gets the Created Date property
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                // Converted with Function.ToLocalTime on every read, while the stored value stays
                // as loaded from the CreatedDate column. ModifiedDate below works the same way.
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }
        
        /// <summary>
        /// Gets the Modified Date property
        /// </summary>
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        /// <summary>
        /// Gets the Created User ID property
        /// </summary>
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        /// <summary>
        /// Gets the Modified User ID property
        /// </summary>
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }
        #endregion

        #region Common Methods

        /// <summary>
        /// Private constructor to force the use of Factory methods.
        /// </summary>
        private RepairNoteInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Loads a RepairNoteInfo from a data reader.
        /// </summary>
        internal RepairNoteInfo(NullableDataReader rdr)
        {
            // Fills all properties from the reader's current row, which the caller must already
            // have advanced with Read.
            Fetch(rdr);
        }

        /// <summary>
        /// Check permissions
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method to retreive a RepairNote object from the database.
        /// </summary>
        public static RepairNoteInfo GetInfo(int repairNoteID)
        {
            // As shown, CanGetObject returns true, so this guard never throws; a permission rule
            // added there takes effect here.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairNoteInfo"));

            // The data portal creates an instance through the private constructor and calls the
            // DataPortal_Fetch overload whose parameter matches the int criteria.
            return DataPortal.Fetch<RepairNoteInfo>(repairNoteID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairNoteGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairNoteID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; any further rows the procedure returns are
                        // ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // If no row comes back for the ID, the fetch fails rather than
                            // returning an object filled with default values.
                            throw new DataPortalException(ExceptionResources.RepairNoteInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            // Columns are read by name, so the order of these calls does not matter. The dates are
            // stored as read and converted only in their getters.
            LoadProperty(RepairNoteIDProperty, rdr.GetInt32("RepairNoteID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(IsPendingProperty, rdr.GetBoolean("IsPending"));
            LoadProperty(RepairNoteTextProperty, rdr.GetString("RepairNoteText"));
            // The subject is the one column read with GetNullableString; the other columns use the
            // plain typed getters.
            LoadProperty(RepairNoteSubjectProperty, rdr.GetNullableString("RepairNoteSubject"));

            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
        }

        public static bool NoteExists(int repairID)
        {
            // The command answers from cache when it can. After the first call for a repair ID,
            // later calls skip the database until InvalidateCache removes the entry.
            NoteExistsCommand result = DataPortal.Execute<NoteExistsCommand>(new NoteExistsCommand(repairID));
            return result.Exists;
        }

        public static void InvalidateCache(int repairID)
        {
            // Must build the key exactly as NoteExistsCommand does: repair ID 42 gives
            // "RepairNoteExistsCommand:42". Removing the entry makes the next NoteExists call for
            // that repair query the database again; until then, the cached answer may keep being
            // returned.
            string cacheKey = string.Format("RepairNoteExistsCommand:{0}", repairID);
            Data.Caching.DataCache.Remove(cacheKey);
        }

        /// <summary>
        /// Determines if there are any notes for a given workorder. Meant to be used as a replacement for 
        /// GetPendingRepairNoteInfoList() when you don't need the conents of the notes themselves.
        /// </summary>
        /// <param name="documentID"></param>
        public static bool RepairNoteExists(int documentID)
        {
            // Unlike NoteExists, this result is never cached, so each call queries the database.
            RepairNoteExistsCommand result = DataPortal.Execute<RepairNoteExistsCommand>(new RepairNoteExistsCommand(documentID));
            return result.Exists;
        }

        /// <summary>
        /// CSLA based command object that retreives from cache if the object exists in 
        /// cache. If it doesn't, this command retrieves the data and inserts it into cache.
        /// </summary>
        [Serializable()]
        private class NoteExistsCommand : CommandBase<NoteExistsCommand>
        {
            /// <summary>
            /// Serializable fields let the command cross the data portal: the repair ID goes in,
            /// and _exists carries the answer back to the caller.
            /// </summary>
            private readonly int _repairID;
            private bool _exists;
            public bool Exists 
            { 
                get { return _exists; } 
            }

            public NoteExistsCommand(int repairID)
            {
                // Starts false, so the answer stays false until DataPortal_Execute sets it.
                _exists = false;
                _repairID = repairID;
            }

            protected override void DataPortal_Execute()
            {
                string cacheKey = string.Format("RepairNoteExistsCommand:{0}", _repairID);
                // A cache hit returns the stored answer and skips the database entirely.
                if (Data.Caching.DataCache.Exists(cacheKey))
                {
                    // The cast holds because the only value this code adds under the key is the
                    // bool stored further down.
                    _exists = (bool)Data.Caching.DataCache.Get(cacheKey);
                    return;
                }

                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairNoteGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", _repairID));
                        // ExecuteScalar returns null when the procedure yields no rows, so any
                        // returned row counts as existing. DBNull.Value is not null, so a row
                        // whose first column is NULL still gives true.
                        _exists = (!object.Equals(cmd.ExecuteScalar(), null));
                        // Both true and false answers are cached, so a repair with no notes keeps
                        // reporting false until its key is removed.
                        Data.Caching.DataCache.Add(cacheKey, _exists, true);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// CSLA based command object that checks whether any notes exist for a document.
        /// </summary>
        [Serializable()]
        private class RepairNoteExistsCommand : CommandBase<RepairNoteExistsCommand>
        {
            private readonly int _documentID;
            private bool _exists;
            public bool Exists
            {
                get { return _exists; }
            }

            public RepairNoteExistsCommand(int documentID)
            {
                _exists = false;
                _documentID = documentID;
            }

            /// <summary>
            /// Uses the same procedure as NoteExistsCommand but filters by document ID. It never
            /// reads or writes the cache, so InvalidateCache has no effect on it.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairNoteGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        // Uses the same test as NoteExistsCommand: no row gives false, and any row
                        // gives true, even one whose first column is NULL.
                        _exists = (!object.Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }
        }

        #endregion

        #region Property Registration
        /// <summary>
        /// Static readonly fields are initialized before any instance exists, so registering the
        /// properties at the end of the class still makes them available to the getters and Fetch
        /// above.
        /// </summary>
        private static readonly PropertyInfo<int> RepairNoteIDProperty = RegisterProperty<int>(typeof(RepairNoteInfo), new PropertyInfo<int>("RepairNoteID", "Repair Note ID"));
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(typeof(RepairNoteInfo), new PropertyInfo<int>("RepairID", "Repair ID"));
        private static readonly PropertyInfo<bool> IsPendingProperty = RegisterProperty<bool>(typeof(RepairNoteInfo), new PropertyInfo<bool>("IsPending", "Is Pending"));
        private static readonly PropertyInfo<string> RepairNoteTextProperty = RegisterProperty<string>(typeof(RepairNoteInfo), new PropertyInfo<string>("RepairNoteText", "Repair Note Text"));
        private static readonly PropertyInfo<string> RepairNoteSubjectProperty = RegisterProperty<string>(typeof(RepairNoteInfo), new PropertyInfo<string>("RepairNoteSubject", "Repair Note Subject"));
        private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(typeof(RepairNoteInfo), new PropertyInfo<System.DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(typeof(RepairNoteInfo), new PropertyInfo<System.DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(RepairNoteInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(RepairNoteInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        #endregion

    }

}
