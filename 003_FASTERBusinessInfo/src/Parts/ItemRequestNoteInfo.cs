/*
 * Loads a single read-only note attached to a part request. GetInfo passes its ID through the CSLA
 * data portal to DataPortal_Fetch, which runs a stored procedure and passes the first row to
 * Fetch. Fetch fills each property through its setter. A list loader can also build instances
 * directly from a reader row through the internal constructor. The permission check always allows
 * access.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;

namespace FASTER.BusinessInfo.Parts
{
    /// <summary>
    /// information about a specific ItemRequestNote.
    /// </summary>
    [Serializable]
    public class ItemRequestNoteInfo : ReadOnlyBase<ItemRequestNoteInfo>
    {
        /// <summary>
        /// ItemRequestNoteID
        /// </summary>
        public int ItemRequestNoteID
        {
            get { return GetProperty(ItemRequestNoteIDProperty); }
            // Private, so only Fetch sets the ID. LoadProperty stores the value without CSLA
            // authorization or rule checks.
            private set { LoadProperty(ItemRequestNoteIDProperty, value); }
        }

        /// <summary>
        /// PartRequestID
        /// </summary>
        public int PartRequestID
        {
            get { return GetProperty(PartRequestIDProperty); }
            // This setter is public even though the class derives from ReadOnlyBase, so callers
            // can change the value after loading; no rules or change tracking apply.
            set { LoadProperty(PartRequestIDProperty, value); }
        }

        /// <summary>
        /// ItemRequestNoteText
        /// </summary>
        public string ItemRequestNoteText
        {
            get { return GetProperty(ItemRequestNoteTextProperty); }
            set { LoadProperty(ItemRequestNoteTextProperty, value); }
        }

        /// <summary>
        /// ItemRequestNoteSubject
        /// </summary>
        public string ItemRequestNoteSubject
        {
            get { return GetProperty(ItemRequestNoteSubjectProperty); }
            set { LoadProperty(ItemRequestNoteSubjectProperty, value); }
        }

        /// <summary>
        /// CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        /// <summary>
        /// ModifiedDate
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        /// <summary>
        /// CreatedUserID
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// ModifiedUserID
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        #region Constructors

        private ItemRequestNoteInfo()
        { }

        /// <summary>
        /// The caller must already have advanced the reader to a row; this constructor reads that
        /// row only.
        /// </summary>
        internal ItemRequestNoteInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true if the user is allowed to create an instance of this object.
        /// If the user does not have appropriate permissions to perform this task,
        /// a SecurityException will be thrown.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always returns true, so the check in GetInfo never throws.
            return true;
        }

        /// <summary>
        /// Gets the information about the specified ItemRequestNote.
        /// </summary>
        /// <param name="ItemRequestRequestNoteID">ItemRequestNote ID</param>
        public static ItemRequestNoteInfo GetInfo(int ItemRequestRequestNoteID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ItemRequestNoteInfo"));

            // CSLA routes the int to DataPortal_Fetch(int) on a new instance created through the
            // private constructor.
            return DataPortal.Fetch<ItemRequestNoteInfo>(ItemRequestRequestNoteID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a ItemRequestNoteInfo object from the database, based on ItemRequestNoteID
        /// </summary>
        /// <param name="ItemRequestRequestNoteID">The ItemRequestNote ID</param>
        private void DataPortal_Fetch(int ItemRequestRequestNoteID)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "inventory.ItemRequestNoteGet"))
            {
                command.Parameters.Add(connectionManager.CreateParameter("@p_ItemRequestNoteID", ItemRequestRequestNoteID));
                // NullableDataReader is used here instead of the SafeDataReader used by the
                // appointment classes, and Fetch takes that reader type.
                using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // When no row matches, nothing throws. The returned object keeps default
                    // values, with ID 0 and null strings.
                    if (dr.Read())
                        Fetch(dr);
                }
            }

        }

        /// <summary>
        /// Fills the properties through their setters, in whatever order; none of them depends on
        /// another.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            ItemRequestNoteID = rdr.GetInt32("ItemRequestNoteID");
            PartRequestID = rdr.GetInt32("PartRequestID");
            ItemRequestNoteText = rdr.GetString("ItemRequestNoteText");
            // The subject is read with GetNullableString, while the note text uses plain
            // GetString.
            ItemRequestNoteSubject = rdr.GetNullableString("ItemRequestNoteSubject");
            CreatedUserID = rdr.GetInt32("CreatedUserID");
            CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
            ModifiedUserID = rdr.GetInt32("ModifiedUserID");
            ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
        }

        #endregion

        #region Property Declarations

        /// <summary>
        /// All registrations here are public, so other classes can refer to these property
        /// descriptors, for example by name.
        /// </summary>
        public static readonly PropertyInfo<int> ItemRequestNoteIDProperty = RegisterProperty<int>(c => c.ItemRequestNoteID);
        public static readonly PropertyInfo<int> PartRequestIDProperty = RegisterProperty<int>(c => c.PartRequestID);
        public static readonly PropertyInfo<string> ItemRequestNoteTextProperty = RegisterProperty<string>(c => c.ItemRequestNoteText);
        public static readonly PropertyInfo<string> ItemRequestNoteSubjectProperty = RegisterProperty<string>(c => c.ItemRequestNoteSubject);
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        #endregion
    }
}
