/*
 * Provides the collection and read-only types for person notification assignments. All four
 * data-access paths call the PersonNotificationAssignmentGet procedure with the same four criteria
 * parameters. PersonNotificationAssignmentList is an editable list whose rows become child
 * PersonNotificationAssignment objects. On update it first deletes removed children that have a
 * database key and no live item with the same ID, then saves the remaining children through CSLA's
 * Child_Update. PersonNotificationAssignmentInfoList and PersonNotificationAssignmentInfo are
 * read-only copies of the same columns. The editable list and the single info object check
 * SetupManagePersons in their factories, while the info-list factories fetch directly.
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
    public class PersonNotificationAssignmentList : BusinessListBase<PersonNotificationAssignmentList, PersonNotificationAssignment>
    {
        //Constructor
        private PersonNotificationAssignmentList() { /* require use of factory methods */ }

        //Factory methods
        public static PersonNotificationAssignmentList NewPersonNotificationAssignmentList()
        {
            PersonNotificationAssignmentList c = DataPortal.Create<PersonNotificationAssignmentList>();
            return c;
        }

        /// <summary>
        /// Uses the same permission as PersonNotificationAssignment, so a user who may view the
        /// list may also add and delete items.
        /// </summary>
        public static bool CheckPermission()
        {
            return SetupPermission.Check(SetupPerm.SetupManagePersons);
        }

        /// <summary>
        /// Throws SecurityException before any database access when the permission check fails;
        /// otherwise the criteria go to DataPortal_Fetch.
        /// </summary>
        public static PersonNotificationAssignmentList GetList(NotificationCriteria criteria)
        {
            if (!CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonNotificationAssignmentList"));
            }

            return DataPortal.Fetch<PersonNotificationAssignmentList>(criteria);
        }

        //Data Access

        private void DataPortal_Fetch(NotificationCriteria criteria)
        {
            // List-changed notifications stay off while the rows are added, so bound consumers get
            // no per-row events. They are switched back on once loading completes.
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationAssignmentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonID", criteria.PersonID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_NotificationCategoryID", criteria.NotificationCategoryID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonNotificationSettingsID", criteria.PersonNotificationSettingsID));
                    // An empty ReferenceID is passed as null, matching the single-object fetch.
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReferenceID", String.IsNullOrEmpty(criteria.ReferenceID) ? null : criteria.ReferenceID));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The reader constructor marks each item old, and MarkAsChild makes it
                            // a child, so fetched items count as stored and are saved by this
                            // list.
                            PersonNotificationAssignment pna = new PersonNotificationAssignment(dr);
                            pna.MarkAsChild();
                            this.Add(pna);
                        }
                    } 
                }
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// RunLocal keeps the update on the calling side, and the TransactionScope wraps the
        /// deletions and the later child saves in one transaction. After the deletions, DeletedList
        /// is cleared and Child_Update saves the current children; new ones reach
        /// PersonNotificationAssignment.Child_Insert.
        /// </summary>
        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            this.RaiseListChangedEvents = false;

            // update (thus deleting) any deleted child objects
            foreach (PersonNotificationAssignment itemToDelete in DeletedList)
            {
                // Looks for a live item with the same ID as the removed one. For example, if an
                // item with ID 7 was removed but another item with ID 7 is still in the list,
                // nothing is deleted. A removed item that was never saved has ID 0 and fails the >
                // 0 test, so no delete is sent for it.
                var itemOK = (from item in this
                              where item.PersonNotificationAssignmentID == itemToDelete.PersonNotificationAssignmentID
                              select item).FirstOrDefault();
                if (itemToDelete.PersonNotificationAssignmentID > 0 && itemOK == null)
                {
                    // DeleteSelf goes straight to DataPortal_DeleteSelf, which first checks the
                    // row exists and then deletes by settings ID and ReferenceID.
                    itemToDelete.DeleteSelf();
                }
            }

            // now that they are deleted, remove them from memory too
            DeletedList.Clear();

            // add/update any current child objects
            this.Child_Update();

            this.RaiseListChangedEvents = true;
        }
    }

    /// <summary>
    /// Read-only list of assignment snapshots, filled once on fetch and then locked against
    /// changes.
    /// </summary>
    [Serializable()]
    public class PersonNotificationAssignmentInfoList : ReadOnlyListBase<PersonNotificationAssignmentInfoList, PersonNotificationAssignmentInfo>
    {
        //Constructor
        private PersonNotificationAssignmentInfoList() { /* prevent direct application */ }

        /// <summary>
        /// Both factory methods pass the criteria straight to the data portal and run the same
        /// fetch; neither calls a permission check.
        /// </summary>
        public static PersonNotificationAssignmentInfoList GetInfoListForEmailAgentUser(NotificationCriteria criteria)
        {
            return DataPortal.Fetch<PersonNotificationAssignmentInfoList>(criteria);
        }

        public static PersonNotificationAssignmentInfoList GetInfoList(NotificationCriteria criteria)
        {
            return DataPortal.Fetch<PersonNotificationAssignmentInfoList>(criteria);
        }

        //Data Access
        private void DataPortal_Fetch(NotificationCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            // IsReadOnly must be false while rows are added, because a read-only list rejects Add.
            // It is set back to true once every row is loaded.
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationAssignmentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonID", criteria.PersonID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_NotificationCategoryID", criteria.NotificationCategoryID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonNotificationSettingsID", criteria.PersonNotificationSettingsID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReferenceID", String.IsNullOrEmpty(criteria.ReferenceID) ? null : criteria.ReferenceID));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes an info object through the internal reader
                            // constructor.
                            this.Add(new PersonNotificationAssignmentInfo(dr));
                        }
                    } // dr
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
    }

    /// <summary>
    /// Read-only snapshot of one assignment row with the same columns as the editable
    /// PersonNotificationAssignment.
    /// </summary>
    [Serializable()]
    public class PersonNotificationAssignmentInfo : ReadOnlyBase<PersonNotificationAssignmentInfo>
    {
        //Constructor
        private PersonNotificationAssignmentInfo() { /* prevent direct application */ }

        private static readonly PropertyInfo<int> PersonNotificationSettingsIDProperty = RegisterProperty<int>(c => c.PersonNotificationSettingsID);
        private static readonly PropertyInfo<int> PersonNotificationAssignmentIDProperty = RegisterProperty<int>(c => c.PersonNotificationAssignmentID);
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        private static readonly PropertyInfo<int> NotificationCategoryIDProperty = RegisterProperty<int>(c => c.NotificationCategoryID);
        private static readonly PropertyInfo<string> ReferenceIDProperty = RegisterProperty<string>(c => c.ReferenceID);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// Used by PersonNotificationAssignmentInfoList to load one object from the reader's
        /// current row.
        /// </summary>
        internal PersonNotificationAssignmentInfo(SafeDataReader rdr)
        {
            this.Fetch(rdr);
        }

        /// <summary>
        /// Same SetupManagePersons check as the editable types.
        /// </summary>
        public static bool CheckPermission()
        {
            return SetupPermission.Check(SetupPerm.SetupManagePersons);
        }

        /// <summary>
        /// Throws SecurityException before any database access when the permission check fails;
        /// otherwise the criteria go to DataPortal_Fetch.
        /// </summary>
        public static PersonNotificationAssignmentInfo GetInfo(NotificationCriteria criteria)
        {
            if (!CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonNotificationAssignmentInfo"));
            }

            return DataPortal.Fetch<PersonNotificationAssignmentInfo>(criteria);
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
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReferenceID", String.IsNullOrEmpty(criteria.ReferenceID) ? null : criteria.ReferenceID));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // When several rows match, each overwrites the last, so the object holds
                        // the final row. With no rows, the properties stay at their defaults.
                        while (dr.Read())
                        {
                            this.Fetch(dr);
                        }

                    } // dr
                }
            }
        }

        /// <summary>
        /// Uses the same column-to-property mapping as PersonNotificationAssignment.Fetch, so both
        /// must change together if the procedure's columns change.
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

        public int PersonNotificationSettingsID
        {
            get { return GetProperty(PersonNotificationSettingsIDProperty); }
        }

        public int PersonNotificationAssignmentID
        {
            get { return GetProperty(PersonNotificationAssignmentIDProperty); }
        }

        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        public int NotificationCategoryID
        {
            get { return GetProperty(NotificationCategoryIDProperty); }
        }

        public string ReferenceID
        {
            get { return GetProperty(ReferenceIDProperty); }
        }

        /// <summary>
        /// Dates are converted with Function.ToLocalTime on each get; the stored values stay as
        /// read from the database.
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
    }
}
