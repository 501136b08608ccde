/*
 * Read-only view of one person notification settings row, with the same five columns as the
 * editable object but no checksum. The list builds one per reader row through the internal
 * constructor. The two static methods each fetch a single object with the given criteria through
 * the same stored procedure, and neither checks permission.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

using Csla;
using System.Data;
using Csla.Data;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class PersonNotificationSettingsInfo : ReadOnlyBase<PersonNotificationSettingsInfo>
    {
        #region Business Properties

        private static readonly PropertyInfo<int> PersonNotificationSettingsIDProperty = RegisterProperty<int>(c => c.PersonNotificationSettingsID);
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        private static readonly PropertyInfo<int> NotificationCategoryIDProperty = RegisterProperty<int>(c => c.NotificationCategoryID);
        private static readonly PropertyInfo<bool> SendEmailNotificationProperty = RegisterProperty<bool>(c => c.SendEmailNotification);
        private static readonly PropertyInfo<bool> SendTextNotificationProperty = RegisterProperty<bool>(c => c.SendTextNotification);

        public int PersonNotificationSettingsID
        {
            get { return GetProperty(PersonNotificationSettingsIDProperty); }
        }

        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        public int NotificationCategoryID
        {
            get { return GetProperty(NotificationCategoryIDProperty); }
        }

        public bool SendEmailNotification
        {
            get { return GetProperty(SendEmailNotificationProperty); }
        }

        public bool SendTextNotification
        {
            get { return GetProperty(SendTextNotificationProperty); }
        }
        #endregion

        #region Factory
        /// <summary>
        /// Kept non-public so instances come only from the data portal or the reader constructor.
        /// </summary>
        private PersonNotificationSettingsInfo() 
        { 
            /* Require use of factory methods */ 
        }

        /// <summary>
        /// Reads the reader's current row without advancing it. The list calls this once after each
        /// successful Read.
        /// </summary>
        internal PersonNotificationSettingsInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Returns a single object and does the same fetch as GetInfo.
        /// </summary>
        public static PersonNotificationSettingsInfo GetInfoListForEmailAgentUser(NotificationCriteria criteria)
        {
            return DataPortal.Fetch<PersonNotificationSettingsInfo>(criteria);
        }

        public static PersonNotificationSettingsInfo GetInfo(NotificationCriteria criteria)
        {
            return DataPortal.Fetch<PersonNotificationSettingsInfo>(criteria);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// As with the editable object, several matching rows leave the last one loaded, and no
        /// rows leave the IDs at 0 and the flags false.
        /// </summary>
        private void DataPortal_Fetch(NotificationCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", criteria.PersonID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationCategoryID", criteria.NotificationCategoryID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonNotificationSettingsID", criteria.PersonNotificationSettingsID));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the columns by name and takes no checksum, since this object is never saved.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(PersonNotificationSettingsIDProperty, rdr.GetInt32("PersonNotificationSettingsID"));
            LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            LoadProperty(NotificationCategoryIDProperty, rdr.GetInt32("NotificationCategoryID"));
            LoadProperty(SendEmailNotificationProperty, rdr.GetBoolean("SendEmailNotification"));
            LoadProperty(SendTextNotificationProperty, rdr.GetBoolean("SendTextNotification"));
        }
        #endregion
    }
}
