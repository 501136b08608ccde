/*
 * Loads one vendor note as a read-only CSLA object, either by note ID through GetInfo and the data
 * portal or from a reader row that VendorNoteInfoList has already positioned. Both paths end in
 * Fetch, which copies the row's columns into registered properties. Fetch also builds two display
 * names: the creator's name comes from a person cache and the modifier's name from first and last
 * name columns. NoteExists answers whether a vendor has notes and keeps the answer in DataCache
 * under a per-vendor key, and InvalidateCache removes that key so the next check goes back to the
 * database.
 */
using System;
using System.Reflection;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System.Data;
using System.Runtime.Versioning;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Holds read-only fields of uow.Vendor.VendorNote
    /// </summary>
    [Serializable()]
    public class VendorNoteInfo : ReadOnlyBase<VendorNoteInfo>
    {
        #region Business Methods

        #region Properties

        /// <summary>
        /// Each static registration links a property name and display label to CSLA's field store;
        /// Fetch fills these fields with LoadProperty and the getters read them back.
        /// </summary>
        private static readonly PropertyInfo<int> VendorNoteIDProperty = RegisterProperty<int>(typeof(VendorNoteInfo), new PropertyInfo<int>("VendorNoteID", "Vendor Note ID"));
        /// <summary>
        /// Gets the Vendor Note ID value.
        /// </summary>
        public int VendorNoteID
        {
            // GetProperty goes through CSLA's property read checks, unlike the ReadProperty calls
            // used inside this class.
            get { return GetProperty<int>(VendorNoteIDProperty); }
        }
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorNoteInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        /// <summary>
        /// Gets the Vendor ID value.
        /// </summary>
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
        }
        private static readonly PropertyInfo<string> VendorNoteTextProperty = RegisterProperty<string>(typeof(VendorNoteInfo), new PropertyInfo<string>("VendorNoteText", "Vendor Note Text"));
        /// <summary>
        /// Gets the Vendor Note Text value.
        /// </summary>
        public string VendorNoteText
        {
            get { return GetProperty<string>(VendorNoteTextProperty); }
        }
        private static readonly PropertyInfo<string> VendorNoteSubjectProperty = RegisterProperty<string>(typeof(VendorNoteInfo), new PropertyInfo<string>("VendorNoteSubject", "Vendor Note Subject"));
        /// <summary>
        /// Gets the Vendor Note Subject value.
        /// </summary>
        public string VendorNoteSubject
        {
            get { return GetProperty<string>(VendorNoteSubjectProperty); }
        }
        private static readonly PropertyInfo<DateTime> VendorNoteCreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorNoteInfo), new PropertyInfo<DateTime>("VendorNoteCreatedDate", "Vendor Note Created Date"));
        /// <summary>
        /// Gets the Vendor Note Created Date value.
        /// </summary>
        public DateTime VendorNoteCreatedDate
        {
            // The stored value is kept exactly as it came from the reader, and
            // Function.ToLocalTime is applied again on every read, so callers never see the raw
            // column value.
            get { return Function.ToLocalTime(GetProperty<DateTime>(VendorNoteCreatedDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime> VendorNoteModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorNoteInfo), new PropertyInfo<DateTime>("VendorNoteModifiedDate", "Vendor Note Modified Date"));
        /// <summary>
        /// Gets the Vendor Note Modified Date value.
        /// </summary>
        public DateTime VendorNoteModifiedDate
        {
            // Converted on each read in the same way as the created date.
            get { return Function.ToLocalTime(GetProperty<DateTime>(VendorNoteModifiedDateProperty)); }
        }
        private static readonly PropertyInfo<int> VendorNoteUserIDProperty = RegisterProperty<int>(typeof(VendorNoteInfo), new PropertyInfo<int>("VendorNoteUserID", "Vendor Note User ID"));
        /// <summary>
        /// Gets the Vendor Note User ID value.
        /// </summary>
        public int VendorNoteUserID
        {
            get { return GetProperty<int>(VendorNoteUserIDProperty); }
        }
        private static readonly PropertyInfo<string> CreatedUserNameProperty = RegisterProperty<string>(typeof(VendorNoteInfo), new PropertyInfo<string>("CreatedUserName", "Created User Name"));
        /// <summary>
        /// Gets the  Created User Name value.
        /// </summary>
        public string CreatedUserName
        {
            get { return GetProperty<string>(CreatedUserNameProperty); }
        }
        private static readonly PropertyInfo<int> VendorNoteModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorNoteInfo), new PropertyInfo<int>("VendorNoteModifiedUserID", "Vendor Note Modified User ID"));
        /// <summary>
        /// Gets the Vendor Note Modified User ID value.
        /// </summary>
        public int VendorNoteModifiedUserID
        {
            get { return GetProperty<int>(VendorNoteModifiedUserIDProperty); }
        }
        private static readonly PropertyInfo<string> ModifiedUserFirstNameProperty = RegisterProperty<string>(typeof(VendorNoteInfo), new PropertyInfo<string>("ModifiedUserFirstName", "Modified User First Name"));
        /// <summary>
        /// Gets the Modified User First Name value.
        /// </summary>
        public string ModifiedUserFirstName
        {
            get { return GetProperty<string>(ModifiedUserFirstNameProperty); }
        }
        private static readonly PropertyInfo<string> ModifiedUserLastNameProperty = RegisterProperty<string>(typeof(VendorNoteInfo), new PropertyInfo<string>("ModifiedUserLastName", "Modified User Last Name"));
        /// <summary>
        /// Gets the Modified User Last Name value.
        /// </summary>
        public string ModifiedUserLastName
        {
            get { return GetProperty<string>(ModifiedUserLastNameProperty); }
        }
        private static readonly PropertyInfo<string> ModifiedUserNameProperty = RegisterProperty<string>(typeof(VendorNoteInfo), new PropertyInfo<string>("ModifiedUserName", "Modified User Name"));
        /// <summary>
        /// Gets the Modified User Name value.
        /// </summary>
        public string ModifiedUserName
        {
            get { return GetProperty<string>(ModifiedUserNameProperty); }
        }
        #endregion

        #region [Override] GetIdValue

        /// <summary>
        /// Supplies the value CSLA uses as this object's identity, which is the note ID.
        /// </summary>
        protected override object GetIdValue()
        {
            // ReadProperty reads the field directly and skips the read checks that GetProperty
            // applies.
            return ReadProperty<int>(VendorNoteIDProperty);
        }

        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// The data portal creates instances through this constructor before calling
        /// DataPortal_Fetch, while outside callers must go through GetInfo.
        /// </summary>
        private VendorNoteInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by VendorNoteInfoList once for each row; the caller must already have called Read
        /// on the reader so that it points at a row.
        /// </summary>
        internal VendorNoteInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // This is the permission gate that GetInfo checks, and it returns true for every
            // caller.
            return true;
        }

        /// <summary>
        /// Returns the <see cref="VendorNoteInfo"/> object matching its <paramref name="vendorNoteID"/>.
        /// </summary>
        /// <param name="vendorNoteID">The primary key of the <see cref="VendorNoteInfo"/>.</param>
        /// <returns>A read-only <see cref="VendorNoteInfo"/> object matching the primary key.</returns>
        public static VendorNoteInfo GetInfo(int vendorNoteID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorNoteInfo"));

            // Because the criteria is an int, the data portal routes this call to the private
            // DataPortal_Fetch(int) overload.
            return DataPortal.Fetch<VendorNoteInfo>(vendorNoteID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="VendorNoteInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The primary key of the <see cref="VendorNoteInfo"/>.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // The using blocks dispose the connection manager, the command and the reader in
            // reverse order, even when the no-row exception is thrown.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var comm = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorNoteGet"))
                {
                    comm.Parameters.Add(ctx.CreateParameter("@p_VendorNoteID", criteria));
                    // NullableDataReader wraps the raw reader and supplies the typed getters, such
                    // as GetNullableString, that Fetch relies on.
                    using (var dr = new NullableDataReader(comm.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the ID matches no row, a
                        // DataPortalException is thrown instead of returning an empty object.
                        if (dr.Read())
                            this.Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.VendorNoteInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the specified dr.
        /// </summary>
        /// <param name="dr">The dr.</param>
        private void Fetch(NullableDataReader dr)
        {
            #region Property Load

            LoadProperty(VendorNoteIDProperty, dr.GetInt32("VendorNoteID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorNoteTextProperty, dr.GetString("VendorNoteText"));
            // The subject uses GetNullableString while the note text uses GetString, so only the
            // subject column is read in a way that allows a database null.
            LoadProperty(VendorNoteSubjectProperty, dr.GetNullableString("VendorNoteSubject"));
            LoadProperty(VendorNoteCreatedDateProperty, dr.GetDateTime("VendorNoteCreatedDate"));
            LoadProperty(VendorNoteModifiedDateProperty, dr.GetDateTime("VendorNoteModifiedDate"));
            LoadProperty(VendorNoteUserIDProperty, dr.GetInt32("VendorNoteUserID"));
            // This line must come after the VendorNoteUserID load, because it reads that property
            // back to look up the person in the cache; the creator's name does not come from a
            // column in the row.
            LoadProperty(CreatedUserNameProperty, PersonInfo.GetInfoByUserIDFromCache(ReadProperty<int>(VendorNoteUserIDProperty)).FullName);
            LoadProperty(VendorNoteModifiedUserIDProperty, dr.GetInt32("VendorNoteModifiedUserID"));
            LoadProperty(ModifiedUserFirstNameProperty, dr.GetNullableString("ModifiedUserFirstName"));
            LoadProperty(ModifiedUserLastNameProperty, dr.GetNullableString("ModifiedUserLastName"));
            // The format puts two spaces between the parts, so "Ann" and "Lee" become "Ann  Lee",
            // and if both parts are null the result is just the two spaces.
            LoadProperty(ModifiedUserNameProperty, string.Format("{0}  {1}", ReadProperty<string>(ModifiedUserFirstNameProperty), ReadProperty<string>(ModifiedUserLastNameProperty)));
            #endregion
        }

        #region NoteExists

        /// <summary>
        /// The command travels through the data portal, so it must be serializable along with its
        /// fields.
        /// </summary>
        [Serializable]
        private class NoteExistsCommand : CommandBase<NoteExistsCommand>
        {
            private readonly int _vendorID;
            /// <summary>
            /// Starts as false and is set only in DataPortal_Execute, either from the cache or from
            /// the query.
            /// </summary>
            private bool _exists;

            public bool Exists
            {
                get { return _exists; }
            }

            public NoteExistsCommand(int vendorID)
            {
                _exists = false;
                _vendorID = vendorID;
            }

            protected override void DataPortal_Execute()
            {
                // For vendor 42 the key is "VendorNoteExistsCommand:42"; InvalidateCache builds
                // the same text, so the two formats must stay identical.
                var key = string.Format("VendorNoteExistsCommand:{0}", _vendorID);

                // When the key is cached, the stored bool is returned and no database call is
                // made.
                if (DataCache.Exists(key))
                {
                    _exists = (bool)DataCache.Get(key);
                    return;
                }

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var comm = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorNoteGet"))
                    {
                        // Only the vendor ID is passed to the note stored procedure here, while
                        // DataPortal_Fetch passes a note ID instead.
                        comm.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        
                        // ExecuteScalar returns the first column of the first row, or null when
                        // there are no rows, so any returned row counts as a note existing.
                        _exists = comm.ExecuteScalar() != null;

                        // Both true and false results are cached, so a vendor with no notes stays
                        // false until InvalidateCache removes the key.
                        DataCache.Add(key, _exists, true);
                    }
                }
            }
        }

        /// <summary>
        /// Notes the exists.
        /// </summary>
        /// <param name="vendorID">The vendor ID.</param>
        public static bool NoteExists(int vendorID)
        {
            // DataPortal.Execute runs DataPortal_Execute and returns the command instance, and its
            // Exists flag is then read.
            return DataPortal.Execute(new NoteExistsCommand(vendorID)).Exists;
        }

        #endregion

        #endregion

        #region InvalidateCache

        /// <summary>
        /// Invalidates the cache.
        /// </summary>
        /// <param name="vendorID">The vendor ID.</param>
        public static void InvalidateCache(int vendorID)
        {
            // Removing the key makes the next NoteExists call for this vendor query the database
            // again and store a fresh result.
            DataCache.Remove(string.Format("VendorNoteExistsCommand:{0}", vendorID));
        }

        #endregion
    }
}
