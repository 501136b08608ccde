using Csla;
using Csla.Rules.CommonRules;
using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Represents AssetNote object.
    /// </summary>
    [Serializable]
    public class AssetNoteFromTemplate : BusinessBase<AssetNoteFromTemplate>
    {
        #region Properties

        private static readonly PropertyInfo<int> AssetNoteIDProperty = RegisterProperty<int>(typeof(AssetNoteFromTemplate), new PropertyInfo<int>("AssetNoteID", "Asset Note ID"));
        /// <summary>
        /// Gets the Asset Note ID.
        /// </summary>
        /// <value>The Asset Note ID.</value>
        public int AssetNoteID
        {
            get { return GetProperty(AssetNoteIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetNoteFromTemplate), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets and sets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetNoteTextProperty = RegisterProperty<string>(typeof(AssetNoteFromTemplate), new PropertyInfo<string>("AssetNoteText", "Asset Note Text"));
        /// <summary>
        /// Gets and sets the Asset Note Text.
        /// </summary>
        /// <value>The Asset Note Text.</value>
        public string AssetNoteText
        {
            get { return GetProperty(AssetNoteTextProperty); }
            set { SetProperty(AssetNoteTextProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetNoteSubjectProperty = RegisterProperty<string>(typeof(AssetNoteFromTemplate), new PropertyInfo<string>("AssetNoteSubject", "Asset Note Subject"));
        /// <summary>
        /// Gets and sets the Asset Note Subject.
        /// </summary>
        /// <value>The Asset Note Subject.</value>
        public string AssetNoteSubject
        {
            get { return GetProperty(AssetNoteSubjectProperty); }
            set { SetProperty(AssetNoteSubjectProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetNoteFromTemplate), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetNoteFromTemplate), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetNoteFromTemplate), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetNoteFromTemplate), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        #endregion

        #region Business Rules

        /// <see cref="Csla.BusinessBase{T}.AddBusinessRules()"/>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Note text is required and the subject is capped at 60 characters. These rules hold
            // only if they are checked before Insert runs.
            BusinessRules.AddRule(new Required(AssetNoteTextProperty));
            BusinessRules.AddRule(new MaxLength(AssetNoteSubjectProperty, 60));
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Prevents a default instance of the <see cref=" AssetNote"/> class from being created.
        /// </summary>
        private AssetNoteFromTemplate() { /* Prevent direct creation */ }

        /// <summary>
        /// Creates an instance of AssetNote.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        internal AssetNoteFromTemplate(NullableDataReader rdr)
        {
            // This constructor loads no fields from the reader. The object is only marked as a
            // child and as old, so its properties keep their defaults.
            MarkAsChild();
            this.MarkOld();
        }


        /// <summary>
        /// Implements ToString for this instance.
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity is the database note ID, which stays 0 until Insert loads the generated
            // value.
            return this.ReadProperty(AssetNoteIDProperty);
        }

        /// <summary>
        /// Returns true if the current user is allowed to run the AssetNote.
        /// </summary>
        /// <returns>Returns true if the current user is allowed to add the object.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to retrieve the AssetNote.
        /// </summary>
        /// <returns>Returns true if the current user is allowed to get the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to delete the AssetNote.
        /// </summary>
        /// <returns>Returns true if the current user is allowed to remove the object.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to update the AssetNote.
        /// </summary>
        /// <returns>Returns true if the current user is allowed to change the object.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new object.
        /// </summary>
        public static AssetNoteFromTemplate NewAssetNote()
        {
            if (!AssetNoteFromTemplate.CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetNoteFromTemplate"));
            return DataPortal.Create<AssetNoteFromTemplate>();
        }

        /// <summary>
        /// Creates the new child asset note.
        /// </summary>
        public static AssetNoteFromTemplate NewChildAssetNote()
        {
            if (!AssetNoteFromTemplate.CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetNoteFromTemplate"));
            return DataPortal.CreateChild<AssetNoteFromTemplate>();
        }

        /// <summary>
        /// Called when the object is created.
        /// This initializes the object, and assigns the CreatedUserID.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The cast assumes a ZENNOTIAIdentity principal. Any other identity type throws
            // InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// Called when the child object is created.
        /// This initializes the object, and assigns the CreatedUserID.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// Called when the object is to be inserted into the database.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            using (var mngr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mngr.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteInsert"))
                {
                    cmd.Parameters.Add(mngr.CreateOutParameter("@p_AssetNoteID", DbType.Int32));
                    cmd.Parameters.Add(mngr.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(mngr.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

                    LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

                    cmd.Parameters.Add(mngr.CreateParameter("@p_AssetID", incomingAssetID));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_AssetNoteText", this.ReadProperty(AssetNoteTextProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_AssetNoteSubject", this.ReadProperty(AssetNoteSubjectProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_ModifiedUserID", this.ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_CreatedUserID", this.ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    // Checks the affected row count before the out parameters are read, so a
                    // failed insert throws before the casts below.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetNoteNew, this);

                    // These casts assume the out parameters are filled. A DBNull value would throw
                    // InvalidCastException.
                    LoadProperty(AssetNoteIDProperty, (int)cmd.Parameters["@p_AssetNoteID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);


                    return;
                }
            }
        }

        #endregion
    }
}
