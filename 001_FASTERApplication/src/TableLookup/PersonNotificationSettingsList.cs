/*
 * Editable list of PersonNotificationSettings rows for a criteria, used by the command that saves
 * a person's settings. Fetch builds each row with the reader constructor, which marks it old, and
 * then marks it as a child. Saving the list runs DataPortal_Update, which hands the work to the
 * base Child_Update. That in turn drives each child's Child_Insert, Child_Update or delete code.
 */
using System;
using System.Security;
using System.Data;
using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class PersonNotificationSettingsList : BusinessListBase<PersonNotificationSettingsList, PersonNotificationSettings>
    {
        #region Constructor

        private PersonNotificationSettingsList()
        { /* Require use of factory methods */ }

        #endregion

        #region Factory

        /// <summary>
        /// Creates an empty list through the data portal. Unlike GetList, it runs no permission
        /// check.
        /// </summary>
        public static PersonNotificationSettingsList NewPersonNotificationSettingsList()
        {
            return DataPortal.Create<PersonNotificationSettingsList>();
        }

        #endregion

        #region Permissions

        public static bool CheckPermission()
        {
            return SetupPermission.Check(SetupPerm.SetupManagePersons);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Throws a SecurityException before any fetch when the permission check fails.
        /// </summary>
        public static PersonNotificationSettingsList GetList(NotificationCriteria criteria)
        {
            if (!CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonNotificationSettingsList"));
            }
            return DataPortal.Fetch<PersonNotificationSettingsList>(criteria);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// An editable list is not read-only, so only change events are paused while rows are
        /// added.
        /// </summary>
        private void DataPortal_Fetch(NotificationCriteria criteria)
        {
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", criteria.PersonID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationCategoryID", criteria.NotificationCategoryID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonNotificationSettingsID", criteria.PersonNotificationSettingsID));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            PersonNotificationSettings person = new PersonNotificationSettings(dr);
                            // Each row must be a child so that it is saved through this list
                            // rather than on its own.
                            person.MarkAsChild();
                            base.Add(person);
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }


        /// <summary>
        /// RunLocal keeps the update on the calling side of the data portal. The Transactional
        /// attribute wraps every child save in one TransactionScope.
        /// </summary>
        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            this.Child_Update();
        }
        #endregion
    }
}
