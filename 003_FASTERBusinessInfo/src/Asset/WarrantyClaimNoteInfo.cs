/*
 * Loads a single note on a warranty claim as a read-only CSLA object, and also answers whether a
 * claim has any notes. GetInfo goes through Csla.DataPortal to DataPortal_Fetch, which runs
 * Asset.WarrantyClaimNoteGet by note ID and passes the first row to Fetch.
 * WarrantyClaimNoteInfoList builds instances from its own reader through the internal constructor.
 * NoteExists runs the private NoteExistsCommand, which keeps its answer in Data.Caching.DataCache
 * under a per-claim key until InvalidateCache removes that key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Security.Principal;
using System.Web.UI;
using System.Collections.Generic;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
	#region WarrantyClaimNoteInfo

	/// <summary>
    /// Represents a WarrantyClaimNote record stored in the database.
	/// </summary>
	[Serializable()]
	public class WarrantyClaimNoteInfo : ReadOnlyBase<WarrantyClaimNoteInfo>
	{
		#region Properties
        /// <summary>
        /// As in the claim class, values are registered once per type, exposed by getters only, and
        /// set only by Fetch through LoadProperty.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyClaimNoteIDProperty = RegisterProperty<int>(c => c.WarrantyClaimNoteID);
        /// <summary>
        /// [Read Only] WarrantyClaim Properties
        /// </summary>
        public int WarrantyClaimNoteID
		{
            get { return GetProperty(WarrantyClaimNoteIDProperty); }
		}

        private static readonly PropertyInfo<int> WarrantyClaimIDProperty = RegisterProperty<int>(c => c.WarrantyClaimID);
        public int WarrantyClaimID
        {
            get { return GetProperty(WarrantyClaimIDProperty); }
        } 

        private static readonly PropertyInfo<string> WarrantyClaimNoteTextProperty = RegisterProperty<string>(c => c.WarrantyClaimNoteText);
        public string WarrantyClaimNoteText
        {
            get { return GetProperty(WarrantyClaimNoteTextProperty); }
        }

        private static readonly PropertyInfo<string> WarrantyClaimNoteSubjectProperty = RegisterProperty<string>(c => c.WarrantyClaimNoteSubject);
        public string WarrantyClaimNoteSubject
        {
            get { return GetProperty(WarrantyClaimNoteSubjectProperty); }
        }

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		public DateTime CreatedDate
		{
			// Conversion happens on every read. The loaded value itself is left as it came from
			// the row.
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
		}

        /// <summary>
        /// Not read from the row: Fetch looks up the person for CreatedUserID in PersonInfo's cache
        /// and stores that person's FullName.
        /// </summary>
        private static readonly PropertyInfo<string> CreatedUserNameProperty = RegisterProperty<string>(c => c.CreatedUserName);
        public string CreatedUserName
        {
            get { return GetProperty(CreatedUserNameProperty); }
        }

        private static readonly PropertyInfo<string> ModifiedUserNameProperty = RegisterProperty<string>(c => c.ModifiedUserName);
        public string ModifiedUserName
        {
            get { return GetProperty(ModifiedUserNameProperty); }
        }


        /// <summary>
        /// The note ID, read with ReadProperty, is the identity value reported to the base class.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(WarrantyClaimNoteIDProperty);
        }
        #endregion

        #region Constructors
        private WarrantyClaimNoteInfo() {}
        /// <summary>
        /// Lets WarrantyClaimNoteInfoList build one note for each row of its reader without another
        /// database call.
        /// </summary>
        internal WarrantyClaimNoteInfo(NullableDataReader dr) { Fetch(dr); }
        #endregion

		#region Security

		/// <summary>
		/// Determines whether this instance can get object.
		/// </summary>
		/// <returns><c>true</c> if this instance can get object; otherwise, <c>false</c>.</returns>
		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

        /// <summary>
        /// Gets a WarrantyClaimNote info.
        /// </summary>
        /// <param name="warrantyClaimNoteID">WarrantyClaimNote Identity value</param>
        /// <returns>a WarrantyClaimNote info object</returns>
		public static WarrantyClaimNoteInfo GetInfo(int warrantyClaimNoteID)
		{
			// CanGetObject returns true as written, so this check does not throw at present.
			if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimNoteInfo"));
			return Csla.DataPortal.Fetch<WarrantyClaimNoteInfo>(warrantyClaimNoteID);
		}

	    #endregion

        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_WarrantyClaimNoteID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.WarrantyClaimNoteInfoGet, this);
                    }
                }
            }

        }

        /// <summary>
        /// Order matters here. CreatedUserID and ModifiedUserID must be loaded before the two name
        /// lookups, because those lookups read the IDs back with ReadProperty.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Load Info Object
            LoadProperty(WarrantyClaimNoteIDProperty, dr.GetInt32("WarrantyClaimNoteID"));
            LoadProperty(WarrantyClaimIDProperty, dr.GetInt32("WarrantyClaimID"));
            LoadProperty(WarrantyClaimNoteTextProperty, dr.GetString("WarrantyClaimNoteText"));
            // The subject is read as nullable, while the note text uses GetString.
            LoadProperty(WarrantyClaimNoteSubjectProperty, dr.GetNullableString("WarrantyClaimNoteSubject"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // The lookup result is dereferenced directly for FullName, so this line relies on the
            // cache returning a person for every user ID stored on the note.
            LoadProperty(CreatedUserNameProperty, Application.TableLookup.PersonInfo.GetInfoByUserIDFromCache(this.ReadProperty(CreatedUserIDProperty)).FullName);
            LoadProperty(ModifiedUserNameProperty, Application.TableLookup.PersonInfo.GetInfoByUserIDFromCache(this.ReadProperty(ModifiedUserIDProperty)).FullName);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Command to check whether a warranty claim has any notes.
        /// </summary>
        [Serializable]
        private class NoteExistsCommand : CommandBase<NoteExistsCommand>
        {
            /// <summary>
            /// The claim ID is fixed at construction. _exists carries the answer back to the caller
            /// once the command has run through the data portal.
            /// </summary>
            private readonly int _warrantyClaimID;
            private bool _exists;
            public bool Exists
            {
                get { return _exists; }
            }

            public NoteExistsCommand(int warrantyClaimID)
            {
                _exists = false;
                this._warrantyClaimID = warrantyClaimID;
            }

            protected override void DataPortal_Execute()
            {
                // The key is one per claim; for example, claim 42 uses
                // "WarrantyClaimNoteExistsCommand:42". InvalidateCache builds the same string, so
                // the two formats must stay identical.
                string key = string.Format("WarrantyClaimNoteExistsCommand:{0}", _warrantyClaimID);
                if (Data.Caching.DataCache.Exists(key))
                {
                    // On a cache hit the stored bool is returned with no database call, even if
                    // notes were added since. Only InvalidateCache clears it.
                    _exists = (bool)Data.Caching.DataCache.Get(key);
                    return;
                }

                using (Application.Common.ZennotiaConnectionManager cm = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_WarrantyClaimID", _warrantyClaimID));
                        // The same note procedure is called, this time with @p_WarrantyClaimID.
                        // The result counts as true whenever ExecuteScalar returns anything other
                        // than null.
                        _exists = !object.Equals(cmd.ExecuteScalar(), null);
                        // The answer is cached for both true and false, so later calls for this
                        // claim return it directly.
                        Data.Caching.DataCache.Add(key, _exists, true);
                    }
                }
            }
        }

        public static bool NoteExists(int warrantyClaimID)
        {
            var cmd = new NoteExistsCommand(warrantyClaimID);
            // The command object is replaced with the one Execute returns, because that is the
            // object on which DataPortal_Execute set _exists.
            cmd = Csla.DataPortal.Execute(cmd);
            return cmd.Exists;
        }


        /// <summary>
        /// Call this after changing a claim's notes. Otherwise NoteExists keeps returning the
        /// cached answer for that claim.
        /// </summary>
        public static void InvalidateCache(int warrantyClaimID)
        {
            string key = string.Format("WarrantyClaimNoteExistsCommand:{0}", warrantyClaimID);
            Data.Caching.DataCache.Remove(key);
        }
        #endregion
    }
    #endregion
}
