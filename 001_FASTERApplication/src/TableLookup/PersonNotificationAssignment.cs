/*
 * Represents one person notification assignment row as a CSLA editable object. The object is read
 * through the PersonNotificationAssignmentGet stored procedure, inserted through
 * PersonNotificationAssignmentInsert and removed through PersonNotificationAssignmentDelete. Get
 * and Save check the SetupManagePersons permission before any data access.
 * PersonNotificationAssignmentList builds instances with the internal reader constructor, marks
 * them as children and calls DeleteSelf on them. New children reach Child_Insert, which fills in a
 * missing settings ID from PersonID and NotificationCategoryID before inserting. The audit fields
 * come from the database on fetch, and CreatedUserID is also set at creation from the current
 * identity.
 */
using System;
using System.Linq;
using System.Text;
using Csla;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Security;
using Csla.Data;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class PersonNotificationAssignment : BusinessBase<PersonNotificationAssignment>
    {
        /// <summary>
        /// Subject text put into the concurrency message thrown by DataPortal_Insert and the
        /// not-exists message thrown by CheckExistence.
        /// </summary>
        private const string _exceptionText = "Person notification setting";
        //Constructor
        private PersonNotificationAssignment() { /* require use of factory methods */ }

        //Factory methods
        public static PersonNotificationAssignment NewPersonNotificationAssignment()
        {
            PersonNotificationAssignment c = DataPortal.Create<PersonNotificationAssignment>();
            return c;
        }

        /// <summary>
        /// Makes CSLA's protected MarkAsChild callable from PersonNotificationAssignmentList, which
        /// flags each loaded item as a child so it is saved through the list rather than on its
        /// own.
        /// </summary>
        public new void MarkAsChild()
        {
            base.MarkAsChild();
        }

        /// <summary>
        /// Builds an instance from the reader's current row. MarkOld runs first so the object
        /// counts as already stored rather than new, and LoadProperty in Fetch does not mark it
        /// dirty, so a freshly loaded item needs no save.
        /// </summary>
        internal PersonNotificationAssignment(SafeDataReader rdr)
        {
            this.MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Shared gate for viewing, adding and deleting: the caller must hold SetupManagePersons.
        /// </summary>
        public static bool CheckPermission()
        {
            return SetupPermission.Check(SetupPerm.SetupManagePersons);
        }

        /// <summary>
        /// RunLocal keeps creation on the client side of the data portal, so a new object is set up
        /// without a database call.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creating user is recorded at creation time from the current identity, which must
            // be a ZENNOTIAIdentity or the cast throws.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            base.DataPortal_Create();
        }

        /// <summary>
        /// Throws SecurityException before any database access when the permission check fails.
        /// Otherwise the data portal routes the same criteria to DataPortal_Fetch.
        /// </summary>
        public static PersonNotificationAssignment Get(NotificationCriteria criteria)
        {
            if (!CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonNotificationAssignment"));
            }

            return DataPortal.Fetch<PersonNotificationAssignment>(criteria);
        }

        private void DataPortal_Fetch(NotificationCriteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationAssignmentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonID", criteria.PersonID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_NotificationCategoryID", criteria.NotificationCategoryID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonNotificationSettingsID", criteria.PersonNotificationSettingsID));
                    // An empty ReferenceID is passed as null rather than as an empty string, so
                    // both forms of "no reference" reach the procedure the same way.
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReferenceID", String.IsNullOrEmpty(criteria.ReferenceID) ? null : criteria.ReferenceID));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row is loaded over the previous one, so with several matching rows
                        // the object holds the last row. With no rows, every property keeps its
                        // default value.
                        while (dr.Read())
                        {
                            Fetch(dr);
                        }

                    } // dr
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the properties by column name. LoadProperty stores values
        /// without running business rules or marking the object dirty.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(PersonNotificationAssignmentIDProperty, rdr.GetInt32("PersonNotificationAssignmentID"));
            LoadProperty(PersonNotificationSettingsIDProperty, rdr.GetInt32("PersonNotificationSettingsID"));
            LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            LoadProperty(NotificationCategoryIDProperty, rdr.GetInt32("NotificationCategoryID"));
            LoadProperty(ReferenceIDProperty, rdr.GetString("ReferenceID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
        }

        /// <summary>
        /// Checks permission only for a deleted object or a new one; an existing, undeleted object
        /// goes straight to base.Save. Because the delete test comes first, a new object that is
        /// also marked deleted reports the delete message.
        /// </summary>
        public new PersonNotificationAssignment Save()
        {
            if (IsDeleted && !CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PersonNotificationAssignment"));
            }

            if (IsNew && !CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PersonNotificationAssignment"));
            }
            return base.Save();
        }

        #region Private Methods
        /// <summary>
        /// Inserts only while the assignment has no database key (zero or negative), so an item
        /// already inserted is not inserted again. When no settings ID is set, it is looked up by
        /// PersonID and NotificationCategoryID. If that lookup returns null, the ID is left as it
        /// was.
        /// </summary>
        private void Child_Insert()
        {
            if (PersonNotificationAssignmentID <= 0)
            {
                if (PersonNotificationSettingsID <= 0)
                {
                    PersonNotificationSettingsInfo personNotificationSetting = PersonNotificationSettingsInfo.GetInfo(new NotificationCriteria { PersonID = PersonID, NotificationCategoryID = NotificationCategoryID });
                    if (personNotificationSetting != null)
                    {
                        PersonNotificationSettingsID = personNotificationSetting.PersonNotificationSettingsID;
                    }
                }
                DataPortal_Insert();
            }
        }
        #endregion

        /// <summary>
        /// The TransactionScope attribute runs the insert inside a transaction.
        /// </summary>
        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationAssignmentInsert"))
                    {
                        // The output parameter receives the new key, which is read back into
                        // PersonNotificationAssignmentID after execution. The ID is then positive,
                        // so a later Child_Insert on the same object does nothing.
                        cmd.Parameters.Add(cm.CreateOutParameter("@p_PersonNotificationAssignmentID", DbType.Int32));
                        cmd.Parameters.Add(cm.CreateParameter("@p_PersonNotificationSettingsID", ReadProperty(PersonNotificationSettingsIDProperty)));                        
                        cmd.Parameters.Add(cm.CreateParameter("@p_ReferenceID", ReadProperty(ReferenceIDProperty)));
                        // Both the created and the modified user come from the current identity,
                        // which must be a ZENNOTIAIdentity or the cast throws.
                        cmd.Parameters.Add(cm.CreateParameter("@p_CreatedUserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));
                        cmd.Parameters.Add(cm.CreateParameter("@p_ModifiedUserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));
                        // The identity name is sent as context information with the insert.
                        cmd.Parameters.Add(cm.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PersonNotificationAssignmentNew, this);

                        LoadProperty(PersonNotificationAssignmentIDProperty, (int)cmd.Parameters["@p_PersonNotificationAssignmentID"].Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // A duplicate key error is rethrown as a concurrency message; any other exception
                // is rethrown as it is.
                if (ex.Message.Contains("Cannot insert duplicate key row in object"))
                {
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException,
                        _exceptionText), this);
                }
                throw;
            }
        }

        /// <summary>
        /// Internal route used by the list's update to delete this item directly, without going
        /// through Save or its permission check.
        /// </summary>
        internal void DeleteSelf()
        {
            DataPortal_DeleteSelf();
        }

        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletion is keyed by settings ID and ReferenceID, not by
            // PersonNotificationAssignmentID.
            DataPortal_Delete(ReadProperty(PersonNotificationSettingsIDProperty), ReadProperty(ReferenceIDProperty));
        }

        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int personNotificationSettingsID, string referenceID)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                NotificationCriteria criteria = new NotificationCriteria();
                criteria.PersonNotificationSettingsID = personNotificationSettingsID;
                criteria.ReferenceID = referenceID;

                // Throws EntityNotExist before the delete command is built if the lookup by the
                // same settings ID and ReferenceID comes back null.
                CheckExistence(criteria);

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationAssignmentDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonNotificationSettingsID", criteria.PersonNotificationSettingsID));
                    // As in the fetch, an empty ReferenceID is sent as null.
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReferenceID", String.IsNullOrEmpty(criteria.ReferenceID) ? null : criteria.ReferenceID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    cmd.ExecuteNonQuery(true);
                }
            }
        }
        #region Helpers
        /// <summary>
        /// Re-fetches through the data portal with only the fields DataPortal_Delete set on the
        /// criteria; PersonID and NotificationCategoryID are left unset on this criteria object.
        /// </summary>
        private void CheckExistence(NotificationCriteria criteria)
        {
            // Check for table existence
            if (object.Equals(DataPortal.Fetch<PersonNotificationAssignment>(criteria), null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist,
                    _exceptionText), this);
            }
        }
        #endregion

        //Variables
        #region Declarations
        private static readonly PropertyInfo<int> PersonNotificationAssignmentIDProperty = RegisterProperty<int>(c => c.PersonNotificationAssignmentID);
        /// <summary>
        /// These registered properties back the public accessors: Fetch fills them through
        /// LoadProperty, and the setters below go through SetProperty.
        /// </summary>
        private static readonly PropertyInfo<int> PersonNotificationSettingsIDProperty = RegisterProperty<int>(c => c.PersonNotificationSettingsID);
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        private static readonly PropertyInfo<int> NotificationCategoryIDProperty = RegisterProperty<int>(c => c.NotificationCategoryID);
        private static readonly PropertyInfo<string> ReferenceIDProperty = RegisterProperty<string>(c => c.ReferenceID);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        #endregion

        #region Public properties
        
        /// <summary>
        /// SetProperty in each setter runs CSLA's property rules and marks the object dirty, unlike
        /// LoadProperty during fetch.
        /// </summary>
        public int PersonNotificationAssignmentID
        {
            get { return GetProperty(PersonNotificationAssignmentIDProperty); }
            set { SetProperty(PersonNotificationAssignmentIDProperty, value); }
        }
        
        public int PersonNotificationSettingsID
        {
            get { return GetProperty(PersonNotificationSettingsIDProperty); }
            set { SetProperty(PersonNotificationSettingsIDProperty, value); }
        }

        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        public int NotificationCategoryID
        {
            get { return GetProperty(NotificationCategoryIDProperty); }
            set { SetProperty(NotificationCategoryIDProperty, value); }
        }

        public string ReferenceID
        {
            get { return GetProperty(ReferenceIDProperty); }
            set { SetProperty(ReferenceIDProperty, value); }
        }

        /// <summary>
        /// The dates are stored as read from the database and converted with Function.ToLocalTime
        /// on every get. The four audit properties have no setters and change only through
        /// LoadProperty.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        #endregion


    }
}
