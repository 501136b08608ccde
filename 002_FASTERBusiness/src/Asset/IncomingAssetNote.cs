using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Editable note attached to an incoming asset. The only save path shown is Insert, which is
    /// called by the owning list, so a note is written once and its identity and dates come back
    /// from the database.
    /// </summary>
    [Serializable]
    public class IncomingAssetNote : BusinessBase<IncomingAssetNote>
    {

        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AssetNoteID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetNoteIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetNoteID", "Asset Note ID"));

        /// <summary>
        /// Gets the Asset Note ID.
        /// </summary>
        public int AssetNoteID
        {
            get { return GetProperty<int>(AssetNoteIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));

        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetNoteText"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNoteTextProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetNoteText", "Asset Note Text"));

        /// <summary>
        /// Gets or sets the Asset Note Text.
        /// </summary>
        public string AssetNoteText
        {
            get { return GetProperty<string>(AssetNoteTextProperty); }
            set { SetProperty<string>(AssetNoteTextProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetNoteSubject"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNoteSubjectProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetNoteSubject", "Asset Note Subject"));

        /// <summary>
        /// Gets or sets the Asset Note Subject.
        /// </summary>
        public string AssetNoteSubject
        {
            get { return GetProperty<string>(AssetNoteSubjectProperty); }
            set { SetProperty<string>(AssetNoteSubjectProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        public DateTime CreatedDate
        {
            // CreatedDate and ModifiedDate are filled only from the insert's output parameters, so
            // before Insert both hold the default DateTime value converted for display.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        public int ModifiedUserID
        {
            // ModifiedUserID is set to the current user just before the insert, not when a
            // property changes.
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        #endregion // Business Properties

        #region Business Rules

        /// <summary>
        /// Add the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Call base class
            base.AddBusinessRules();

            // Add validation rules
            BusinessRules.AddRule(new Required(AssetNoteTextProperty));
            // The subject may be null or empty; only its length is capped at 60 characters. The
            // text is the one required field.
            BusinessRules.AddRule(new MaxLength(AssetNoteSubjectProperty, 60));
        }

        #endregion // Business Rules

        #region Factory Methods

        private IncomingAssetNote()
        { /* prevent direct creation */ }

        /// <summary>
        /// The reader is not read here, so a note built this way keeps default values for every
        /// property while being marked old (not new) and as a child.
        /// </summary>
        internal IncomingAssetNote(NullableDataReader rdr)
        {
            MarkAsChild();
            // Marking the note old means the owning list's Insert skips it, because that method
            // only writes items whose IsNew is true.
            MarkOld();
        }

        /// <summary>
        /// Returns the business object's identity value.
        /// </summary>
        /// <returns>Returns the business object's identity value.</returns>
        protected override object GetIdValue()
        {
            // The identity is 0 until Insert loads the generated key, so unsaved notes share the
            // same identity value.
            return ReadProperty<int>(AssetNoteIDProperty);
        }

        /// <summary>
        /// Determines whether the current user can create a new <see cref="IncomingAssetNote"/> object.
        /// </summary>
        /// <returns><value>true</value> if the user can create a new object; otherwise, <value>false</value>.</returns>
        public static bool CanAddObject()
        {
            // These permission checks always return true, so the SecurityException in the factory
            // methods below is never thrown as the code stands.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested <see cref="IncomingAssetNote"/> object.
        /// </summary>
        /// <returns><value>true</value> if the user can retrieve the object; otherwise, <value>false</value>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the specified <see cref="IncomingAssetNote"/> object.
        /// </summary>
        /// <returns><value>true</value> if the user can delete the object; otherwise, <value>false</value>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the specified <see cref="IncomingAssetNote"/> object.
        /// </summary>
        /// <returns><value>true</value> if the user can change the object; otherwise, <value>false</value>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="IncomingAssetNote"/> class.
        /// </summary>
        /// <returns>An instance of the <see cref="IncomingAssetNote"/> class.</returns>
        public static IncomingAssetNote NewAssetNote()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetNote"));

            // The root variant goes through DataPortal.Create and so runs DataPortal_Create; the
            // child variant below runs Child_Create. Both set the creating user the same way.
            return DataPortal.Create<IncomingAssetNote>();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="IncomingAssetNote"/> class.
        /// </summary>
        /// <returns>An instance of the <see cref="IncomingAssetNote"/> class.</returns>
        public static IncomingAssetNote NewChildAssetNote()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetNote"));

            return DataPortal.CreateChild<IncomingAssetNote>();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The cast requires the current identity to be a ZENNOTIAIdentity; any other identity
            // type makes this throw InvalidCastException.
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Running the rules right away flags an empty note text as invalid before the user
            // types anything.
            CheckObjectRules();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Takes the asset ID as a parameter instead of using AssetID, so the stored AssetID
        /// property is neither sent nor updated.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteInsert"))
            {
                cmd.Parameters.Add(connectionManager.CreateOutParameter("@p_AssetNoteID", DbType.Int32));
                cmd.Parameters.Add(connectionManager.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                cmd.Parameters.Add(connectionManager.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", incomingAssetID));
                // The modifier is stamped with the current user in the object itself, so after an
                // insert ModifiedUserID reflects the saving user while CreatedUserID keeps whoever
                // created the object.
                LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetNoteText", ReadProperty<string>(AssetNoteTextProperty)));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetNoteSubject", ReadProperty<string>(AssetNoteSubjectProperty)));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                // The caller's login name is sent as context information with every
                // stored-procedure call in these classes.
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                // The rows-affected check runs before the output parameters are read, so a failed
                // insert raises its error and the identity and dates stay unset.
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetNoteNew, this);

                // The casts assume the procedure always sets these outputs; a DBNull value would
                // throw InvalidCastException.
                LoadProperty<int>(AssetNoteIDProperty, (int)cmd.Parameters["@p_AssetNoteID"].Value);
                LoadProperty<DateTime>(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                MarkOld();
            }
        }

        #endregion
    }
}
