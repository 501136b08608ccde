/*
 * Read-only list of person notification settings rows matching a criteria, returned only after the
 * SetupManagePersons check passes. The fetch calls the same stored procedure as the editable
 * objects and wraps each row in a PersonNotificationSettingsInfo. The list is unlocked and its
 * change events are paused only while it is being filled.
 */
using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class PersonNotificationSettingsInfoList : ReadOnlyListBase<PersonNotificationSettingsInfoList, PersonNotificationSettingsInfo>
    {
        #region Permission
        public static bool CheckPermission()
        {
            return SetupPermission.Check(SetupPerm.SetupManagePersons);
        }
        #endregion

        #region Factory
        /// <summary>
        /// Throws a SecurityException before any fetch when the permission check fails.
        /// </summary>
        public static PersonNotificationSettingsInfoList GetInfoList(NotificationCriteria criteria)
        {
            if (!CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonNotificationSettingsInfoList"));
            }
            return DataPortal.Fetch<PersonNotificationSettingsInfoList>(criteria);
        }
        #endregion

        #region Constructor

        private PersonNotificationSettingsInfoList()
        {
            /* Require use of factory methods */
        }

        #endregion

        #region Data Access

        /// <summary>
        /// The list must be made writable before base.Add can add rows, and change events are
        /// paused so no notice is raised per row.
        /// </summary>
        private void DataPortal_Fetch(NotificationCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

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
                            base.Add(new PersonNotificationSettingsInfo(dr));
                        }
                    }
                }
            }

            // Locked again and events restored only after the reader has been fully read.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
