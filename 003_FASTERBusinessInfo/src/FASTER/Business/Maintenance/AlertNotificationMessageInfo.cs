using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Security.Permissions;
using System.Security;
using System.ComponentModel.DataAnnotations;
using Csla;
using Csla.Data;

using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// AlertNotificationMessageInfo (read only object).<br/>
    /// </summary>
    [Serializable]
    public class AlertNotificationMessageInfo : ReadOnlyBase<AlertNotificationMessageInfo>
    {

        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AlertNotificationMessageID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AlertNotificationMessageIDProperty = RegisterProperty<int>(c => c.AlertNotificationMessageID);
        /// <summary>
        /// Get the AlertNotificationMessageID.
        /// </summary>
        /// <value>The AlertNotificationMessageID.</value>
        public int AlertNotificationMessageID
        {
            get { return GetProperty<int>(AlertNotificationMessageIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AlertCodeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty<int>(c => c.AlertCodeID);
        /// <summary>
        /// Get the AlertCodeID.
        /// </summary>
        /// <value>The AlertCodeID.</value>
        public int AlertCodeID
        {
            get { return GetProperty<int>(AlertCodeIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AutoEmailTemplateBodyID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AutoEmailTemplateBodyIDProperty = RegisterProperty<int>(c => c.AutoEmailTemplateBodyID);
        /// <summary>
        /// Get the AutoEmailTemplateBodyID.
        /// </summary>
        /// <value>The AutoEmailTemplateBodyID.</value>
        public int AutoEmailTemplateBodyID
        {
            get { return GetProperty<int>(AutoEmailTemplateBodyIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Message"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MessageProperty = RegisterProperty<string>(c => c.Message);
        /// <summary>
        /// Get the Message.
        /// </summary>
        /// <value>The Message.</value>
        public string Message
        {
            get { return GetProperty<string>(MessageProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Get the CreatedUserID.
        /// </summary>
        /// <value>The CreatedUserID.</value>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Get the CreatedDate.
        /// </summary>
        /// <value>The CreatedDate.</value>
        public DateTime CreatedDate
        {
            // Dates are stored as loaded and converted to local time only on read, so the Crc32
            // checksum is computed over the stored values rather than the converted ones.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// Get the ModifiedUserID.
        /// </summary>
        /// <value>The ModifiedUserID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// Get the ModifiedDate.
        /// </summary>
        /// <value>The ModifiedDate.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary>
        /// Get the Crc32.
        /// </summary>
        /// <value>The Crc32.</value>
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="AlertNotificationMessageInfo"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private AlertNotificationMessageInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Factory method. Returns a read only object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AlertNotificationMessageInfo"/> object.</returns>
        public static AlertNotificationMessageInfo GetInfo(int alertCodeID)
        {
            // The check runs before any data access, so an unpermitted caller gets
            // SecurityException and no query is issued.
            if (!AlertNotificationMessageInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertNotificationMessage"));
            // The criteria passed through is an alert code ID, and the fetch looks the message up
            // by that code.
            return DataPortal.Fetch<AlertNotificationMessageInfo>(alertCodeID);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlertNotificationMessageInfo"/> class.
        /// </summary>
        /// <remarks>Used to fetch the data from a reader.</remarks>
        internal AlertNotificationMessageInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Permission

        /// <summary>
        /// Determines whether the current user can get a <see cref="AlertNotificationMessageInfo"/>.
        /// </summary>
        /// <returns><c>true</c> if the user can get an object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertNotificationMessageView);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// If no row exists for the alert code, no exception is raised; the returned object keeps
        /// default values, with zero IDs and a null Message, so callers must test for that case
        /// themselves.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connectionMgr.CreateCommand(CommandType.StoredProcedure, "maint.AlertNotificationMessageGet"))
                {
                    command.Parameters.Add(connectionMgr.CreateParameter("@p_AlertCodeID", criteria));
                    using (SafeDataReader dr = new SafeDataReader(command.ExecuteReader()))
                    {
                        // Only the first row is read; any further rows for the same alert code are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every value property must be loaded before the checksum line, since the checksum is
        /// taken over the whole field manager; a property loaded after it would not be covered.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            // Value properties
            LoadProperty<int>(AlertNotificationMessageIDProperty, rdr.GetInt32("AlertNotificationMessageID"));
            LoadProperty<int>(AlertCodeIDProperty, rdr.GetInt32("AlertCodeID"));
            LoadProperty<int>(AutoEmailTemplateBodyIDProperty, rdr.GetInt32("AutoEmailTemplateBodyID"));
            // SafeDataReader returns an empty string rather than null for a NULL column, so
            // Message is never null once a row has been read.
            LoadProperty<string>(MessageProperty, rdr.GetString("Message"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));

            // update Crc32 for concurrency check
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        #endregion
    }
}
