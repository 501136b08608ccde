using System;
using System.Security;
using FASTER.Application.Common;
using FASTER.Data.Caching;
using Csla;
using Csla.Data;
using System.Data;

namespace FASTER.BusinessInfo.Part
{
    #region PartNoteInfo
    /// <summary>
    /// This is a read only object representing a Part Note business object.
    /// </summary>
    /// <remarks>
    /// </remarks>
    [Serializable()]
    public class PartNoteInfo : ReadOnlyBase<PartNoteInfo>
    {
        #region Properties, Attributes, Fields
        /// <summary>
        /// Property PartNoteID's Property Info
        /// </summary>
        private static PropertyInfo<int> PartNoteIDProperty =
            RegisterProperty<int>(typeof(PartNoteInfo), new PropertyInfo<int>("PartNoteID", "Part Note ID"));

        /// <summary>
        /// Property PartID's Property Info
        /// </summary>
        private static PropertyInfo<int> PartIDProperty =
            RegisterProperty<int>(typeof(PartNoteInfo), new PropertyInfo<int>("PartID", "Part ID"));

        /// <summary>
        /// Property PartNoteText's Property Info
        /// </summary>
        private static PropertyInfo<string> PartNoteTextProperty =
            RegisterProperty<string>(typeof(PartNoteInfo), new PropertyInfo<string>("PartNoteText", "Part Note Text"));

        /// <summary>
        /// Property PartNoteSubject's Property Info
        /// </summary>
        private static PropertyInfo<string> PartNoteSubjectProperty =
            RegisterProperty<string>(typeof(PartNoteInfo), new PropertyInfo<string>("PartNoteSubject", "Part Note Subject"));

        /// <summary>
        /// Property PartNoteCreatedUserID's Property Info
        /// </summary>
        private static PropertyInfo<int> PartNoteCreatedUserIDProperty =
            RegisterProperty<int>(typeof(PartNoteInfo), new PropertyInfo<int>("PartNoteCreatedUserID", "Part Note Created User ID"));

        /// <summary>
        /// Property PartNoteCreatedUserFirstName's Property Info
        /// </summary>
        private static PropertyInfo<string> PartNoteCreatedUserFirstNameProperty =
            RegisterProperty<string>(typeof(PartNoteInfo), new PropertyInfo<string>("PartNoteCreatedUserFirstName", "Part Note Created User First Name"));

        /// <summary>
        /// Property PartNoteCreatedUserLastName's Property Info
        /// </summary>
        private static PropertyInfo<string> PartNoteCreatedUserLastNameProperty =
            RegisterProperty<string>(typeof(PartNoteInfo), new PropertyInfo<string>("PartNoteCreatedUserLastName", "Part Note Created User Last Name"));

        /// <summary>
        /// Property PartNoteCreatedDate's Property Info
        /// </summary>
        private static PropertyInfo<DateTime> PartNoteCreatedDateProperty =
            RegisterProperty<DateTime>(typeof(PartNoteInfo), new PropertyInfo<DateTime>("PartNoteCreatedDate", "Part Note Created Date"));

        /// <summary>
        /// Property PartNoteModifiedUserID's Property Info
        /// </summary>
        private static PropertyInfo<int> PartNoteModifiedUserIDProperty =
            RegisterProperty<int>(typeof(PartNoteInfo), new PropertyInfo<int>("PartNoteModifiedUserID", "Part Note Modified User ID"));

        /// <summary>
        /// Property PartNoteModifiedUserFirstName's Property Info
        /// </summary>
        private static PropertyInfo<string> PartNoteModifiedUserFirstNameProperty =
            RegisterProperty<string>(typeof(PartNoteInfo), new PropertyInfo<string>("PartNoteModifiedUserFirstName", "Part Note Modified User First Name"));

        /// <summary>
        /// Property PartNoteModifiedUserLastName's Property Info
        /// </summary>
        private static PropertyInfo<string> PartNoteModifiedUserLastNameProperty =
            RegisterProperty<string>(typeof(PartNoteInfo), new PropertyInfo<string>("PartNoteModifiedUserLastName", "Part Note Modified User Last Name"));

        /// <summary>
        /// Property PartNoteModifiedDate's Property Info
        /// </summary>
        private static PropertyInfo<DateTime> PartNoteModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(PartNoteInfo), new PropertyInfo<DateTime>("PartNoteModifiedDate", "Part Note Modified Date"));
        #endregion

        #region Constructors
        /// <summary>
        /// The private constructor is used by the data portal. Callers use GetInfo or build the
        /// object from a list row.
        /// </summary>
        private PartNoteInfo()
        {
        }

        internal PartNoteInfo(NullableDataReader dr)
        {
            // The reader must already be positioned on a row, because Fetch does not call Read.
            Fetch(dr);
        }
        #endregion

        #region Properties
        #region Public Properties
        /// <summary>
        /// Gets or sets the PartNoteID for this PartNoteInfo object
        /// </summary>
        public int PartNoteID
        {
            get { return GetProperty(PartNoteIDProperty); }
        }

        /// <summary>
        /// Gets or sets the PartID for this PartNoteInfo object
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteText for this PartNoteInfo object
        /// </summary>
        public string PartNoteText
        {
            get { return GetProperty(PartNoteTextProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteSubject for this PartNoteInfo object
        /// </summary>
        public string PartNoteSubject
        {
            get { return GetProperty(PartNoteSubjectProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteCreatedUserID for this PartNoteInfo object
        /// </summary>
        public int PartNoteCreatedUserID
        {
            get { return GetProperty(PartNoteCreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteCreatedUserFirstName for this PartNoteInfo object
        /// </summary>
        public string PartNoteCreatedUserFirstName
        {
            get { return GetProperty(PartNoteCreatedUserFirstNameProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteCreatedUserLastName for this PartNoteInfo object
        /// </summary>
        public string PartNoteCreatedUserLastName
        {
            get { return GetProperty(PartNoteCreatedUserLastNameProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteCreatedDate for this PartNoteInfo object
        /// </summary>
        public DateTime PartNoteCreatedDate
        {
            // The stored value is converted with Function.ToLocalTime every time it is read.
            get { return Function.ToLocalTime(GetProperty(PartNoteCreatedDateProperty)); }
        }

        /// <summary>
        /// Gets or sets the PartNoteModifiedUserID for this PartNoteInfo object
        /// </summary>
        public int PartNoteModifiedUserID
        {
            get { return GetProperty(PartNoteModifiedUserIDProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteModifiedUserFirstName for this PartNoteInfo object
        /// </summary>
        public string PartNoteModifiedUserFirstName
        {
            get { return GetProperty(PartNoteModifiedUserFirstNameProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteModifiedUserLastName for this PartNoteInfo object
        /// </summary>
        public string PartNoteModifiedUserLastName
        {
            get { return GetProperty(PartNoteModifiedUserLastNameProperty); }
        }

        /// <summary>
        /// Gets or sets the PartNoteModifiedDate for this PartNoteInfo object
        /// </summary>
        public DateTime PartNoteModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(PartNoteModifiedDateProperty)); }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Returns PartNoteID
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity comes from PartNoteID alone, even though fetching the note needs both
            // the note ID and the part ID.
            return (ReadProperty(PartNoteIDProperty));
        }

        /// <summary>
        /// Determines whether the current user has the permission to get detailed information about PartNoteInfo object.
        /// </summary>
        /// <returns>True if the user has permission, otherwise, false</returns>
        public static bool CanGetObject()
        {
            // This always returns true, so GetInfo never throws a SecurityException.
            return true;
        }

        /// <summary>
        /// Method to get a PartNoteInfo object based on PartNoteID.
        /// </summary>
        /// <param name="partNoteID">The PartNoteID of the PartNoteInfo object to get</param>
        /// <returns>The requested PartNoteInfo object</returns>
        public static PartNoteInfo GetInfo(int partNoteID, int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                string.Format(
                ExceptionResources.ObjectViewNotAllowed,
                "PartNoteInfo"));
            // Criteria packages both IDs into one serializable value, because the data portal
            // passes a single criteria object.
            return DataPortal.Fetch<PartNoteInfo>(new Criteria(partNoteID, partID));
        }

        /// <summary>
        /// Overridden. Gets an instance of PartNoteInfo.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager globalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = globalManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartNoteGet"))
                {
                    // Both parameters are sent. The list fetch and the existence check call the
                    // same procedure with only @p_PartID.
                    command.Parameters.Add(globalManager.CreateParameter("@p_PartNoteID", criteria.PartNoteID));
                    command.Parameters.Add(globalManager.CreateParameter("@p_PartID", criteria.PartID));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // If no matching row is found, a DataPortalException is thrown rather
                            // than returning null.
                            throw new DataPortalException(ExceptionResources.PartNoteInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the object from the DataReader
        /// </summary>
        /// <param name="dr">DataReader to get object data.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartNoteIDProperty, dr.GetInt32("PartNoteID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            // The note text and subject use non-nullable getters. The user first and last names
            // use nullable getters, so a note may lack names for the user who created or modified
            // it.
            LoadProperty(PartNoteTextProperty, dr.GetString("PartNoteText"));
            LoadProperty(PartNoteSubjectProperty, dr.GetString("PartNoteSubject"));
            LoadProperty(PartNoteCreatedUserIDProperty, dr.GetInt32("PartNoteCreatedUserID"));
            LoadProperty(PartNoteCreatedUserFirstNameProperty, dr.GetNullableString("PartNoteCreatedUserFirstName"));
            LoadProperty(PartNoteCreatedUserLastNameProperty, dr.GetNullableString("PartNoteCreatedUserLastName"));
            LoadProperty(PartNoteCreatedDateProperty, dr.GetDateTime("PartNoteCreatedDate"));
            LoadProperty(PartNoteModifiedUserIDProperty, dr.GetInt32("PartNoteModifiedUserID"));
            LoadProperty(PartNoteModifiedUserFirstNameProperty, dr.GetNullableString("PartNoteModifiedUserFirstName"));
            LoadProperty(PartNoteModifiedUserLastNameProperty, dr.GetNullableString("PartNoteModifiedUserLastName"));
            LoadProperty(PartNoteModifiedDateProperty, dr.GetDateTime("PartNoteModifiedDate"));
        }

        /// <summary>
        /// This method is used to identify if there are
        /// any notes associated with a part allowing a 
        /// user notification that notes exist for this part
        /// for the purposes of Purchase Order, Quote and Invoices.
        /// Since this is used for notification purposes it
        /// utilizes the DataCache class since some action is
        /// taken for each transaction and we don't want to
        /// keep hitting the database for information that
        /// doesn't typically change often.
        /// </summary>
        /// <param name="partID"></param>
        /// <returns></returns>
        public static bool NoteExists(int partID)
        {
            // Create a new command
            var noteExistsCommand = DataPortal.Execute<NoteExistsCommand>(new NoteExistsCommand(partID));

            // The answer may come from DataCache rather than the database, so it can be out of
            // date until InvalidateCache is called for this part.
            return noteExistsCommand.Exists;
        }

        /// <summary>
        /// Utilized to invalidate the Part Note cache after 
        /// changes to the part note are made. Typically
        /// this will be done in the following case:
        /// New Part Note Created
        /// Part Note Deleted
        /// </summary>
        /// <param name="partID"></param>
        public static void InvalidateCache(int partID)
        {
            // The key must match the format built in NoteExistsCommand exactly, as
            // "PartNoteExistsCommand:" followed by the part ID, for example
            // "PartNoteExistsCommand:42". Otherwise the cached value is never removed.
            DataCache.Remove(string.Format("PartNoteExistsCommand:{0}", partID.ToString()));
        }
        #endregion

        /// <summary>
        /// Criteria must be serializable because the data portal may send it across a boundary.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _partNoteID;
            public int PartNoteID
            {
                get { return _partNoteID; }
            }

            private readonly int _partID;
            public int PartID
            {
                get { return _partID; }
            }

            public Criteria(int partNoteID, int partID)
            {
                _partNoteID = partNoteID;
                _partID = partID;
            }
        }

        /// <summary>
        /// This runs through DataPortal.Execute. Exists is read after the command returns, so the
        /// result has to be stored in a field.
        /// </summary>
        [Serializable]
        private class NoteExistsCommand : CommandBase<NoteExistsCommand>
        {
            private readonly int _partID;

            private bool _exists;
            public bool Exists
            {
                get { return _exists; }
            }

            public NoteExistsCommand(int partID)
            {
                // Exists starts as false. It stays false if Execute does not run to completion.
                _exists = false;
                _partID = partID;
            }

            /// <summary>
            /// Check to see if a note exists for the part
            /// by searching the database or utilizing
            /// the DataCache.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                // This key format has to be kept in step with InvalidateCache.
                var _key = string.Format("PartNoteExistsCommand:{0}", _partID.ToString());

                // Check the cache for the key
                if (DataCache.Exists(_key))
                {
                    // Get the value off of the cache
                    // Should be a bool.
                    _exists = (bool)DataCache.Get(_key);
                    // On a cache hit the method returns without touching the database. The cast
                    // assumes only a bool is ever stored under this key, which DataCache.Add below
                    // ensures.
                    return;
                }

                // Create a new connection manager
                // and add the parameters needed and
                // check to see if a part note exists.
                using (var globalManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // This uses the same procedure as the note list, with only @p_PartID set, and
                    // relies on ExecuteScalar returning null when there is no row.
                    using (var command = globalManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartNoteGet"))
                    {
                        command.Parameters.Add(globalManager.CreateParameter("@p_PartID", _partID));

                        // Part Note Exists
                        _exists = !Equals(command.ExecuteScalar(), null);

                        // Cache the value returned from the execute scalar
                        DataCache.Add(_key, _exists, true);

                        // Both true and false results are cached, so a part with no notes also
                        // skips the database until its cache entry is removed.
                        return;
                    }
                }
            }
        }
    }
    #endregion
}
