/*
 * Loads one person's notification settings and notification assignments together and saves both in
 * one call. GetPersonNotificationDetails passes the same criteria to both lists through a data
 * portal fetch. Update executes the command, and DataPortal_Execute saves the settings list and
 * then the assignment list inside one TransactionScope. The properties use ReadProperty and
 * LoadProperty, so reading or setting them runs no authorization or business rules.
 */
using System;
using System.Security;
using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class PersonNotificationCommand : CommandBase<PersonNotificationCommand>
    {
        #region Business Methods
        /// <summary>
        /// Set only by DataPortal_Fetch from the criteria, and only when the criteria's PersonID is
        /// positive.
        /// </summary>
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);

        private static readonly PropertyInfo<PersonNotificationSettingsList> PersonNotificationSettingsListProperty =
             RegisterProperty<PersonNotificationSettingsList>(c => c.PersonNotificationSettingsList);

        private static readonly PropertyInfo<PersonNotificationAssignmentList> PersonNotificationAssignmentListProperty =
             RegisterProperty<PersonNotificationAssignmentList>(c => c.PersonNotificationAssignmentList);

        public int PersonID
        {
            get
            {
                return ReadProperty(PersonIDProperty);
            }
            set
            {
                LoadProperty(PersonIDProperty, value);
            }
        }

        public PersonNotificationSettingsList PersonNotificationSettingsList
        {
            get
            {
                return ReadProperty(PersonNotificationSettingsListProperty);
            }
            set
            {
                LoadProperty(PersonNotificationSettingsListProperty, value);
            }
        }

        public PersonNotificationAssignmentList PersonNotificationAssignmentList
        {
            get
            {
                return ReadProperty(PersonNotificationAssignmentListProperty);
            }
            set
            {
                LoadProperty(PersonNotificationAssignmentListProperty, value);
            }
        }
        #endregion

        #region Constructor

        private PersonNotificationCommand()
        {
            /* Prevent direct creation */
        }
        #endregion

        #region Factory

        /// <summary>
        /// Returns a command whose two lists are filled only for a positive PersonID. Otherwise
        /// PersonID is 0 and both lists stay null.
        /// </summary>
        public static PersonNotificationCommand GetPersonNotificationDetails(NotificationCriteria criteria)
        {
            return DataPortal.Fetch<PersonNotificationCommand>(criteria);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Both checks must pass before anything loads. For a null PersonID, or one such as 0 or
        /// -3, the command comes back with PersonID 0 and no lists.
        /// </summary>
        private void DataPortal_Fetch(NotificationCriteria criteria)
        {
            if (criteria.PersonID.HasValue)
            {
                if (criteria.PersonID.Value > 0)
                {
                    LoadProperty(PersonIDProperty, criteria.PersonID.Value);
                    // The whole criteria object goes to both lists. Any category or settings ID
                    // set on it narrows the settings list as well as the person.
                    LoadProperty(PersonNotificationSettingsListProperty, PersonNotificationSettingsList.GetList(criteria));
                    LoadProperty(PersonNotificationAssignmentListProperty, PersonNotificationAssignmentList.GetList(criteria));
                }
            }
        }

        #endregion

        #region Save Overrides

        /// <summary>
        /// Runs DataPortal_Execute through the data portal and returns the command the portal hands
        /// back. Callers should keep that returned instance.
        /// </summary>
        public static PersonNotificationCommand Update(PersonNotificationCommand command)
        {
            return DataPortal.Execute<PersonNotificationCommand>(command);
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Execute()
        {
            // The settings list is saved first and the assignment list second. Both saves run
            // inside the TransactionScope this attribute opens.
            PersonNotificationSettingsList.Save();
            PersonNotificationAssignmentList.Save();
        }
        #endregion
    }
}
