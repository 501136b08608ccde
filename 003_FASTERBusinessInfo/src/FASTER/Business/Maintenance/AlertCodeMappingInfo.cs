using System;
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
    /// AlertCodeMappingInfo (read only object).<br/>
    /// </summary>
    [Serializable]
    public class AlertCodeMappingInfo : ReadOnlyBase<AlertCodeMappingInfo>
    {
        #region Business Methods

        /// <summary>
        /// Maintains metadata about <see cref="AlertCodeMappingID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AlertCodeMappingIDProperty = RegisterProperty<int>(c => c.AlertCodeMappingID);
        /// <summary>
        /// Get the AlertCodeMappingID.
        /// </summary>
        /// <value>The AlertCodeMappingID.</value>
        public int AlertCodeMappingID
        {
            get { return GetProperty<int>(AlertCodeMappingIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AlertID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AlertIDProperty = RegisterProperty<int>(c => c.AlertID);
        /// <summary>
        /// Get the AlertID.
        /// </summary>
        /// <value>The AlertID.</value>
        public int AlertID
        {
            get { return GetProperty<int>(AlertIDProperty); }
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


        #endregion

        #region Factory Methods

        /// <summary>
        /// The private constructor keeps callers on the Get factory, so the permission check there
        /// cannot be bypassed by constructing the object directly.
        /// </summary>
        private AlertCodeMappingInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used when a parent list already holds an open reader positioned on a row; no permission
        /// check happens on this path.
        /// </summary>
        internal AlertCodeMappingInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #region Common

        /// <summary>
        /// Factory method. Returns a read only object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AlertCodeMappingInfo"/> object.</returns>
        public static AlertCodeMappingInfo Get(int alertID)
        {
            // The permission is checked on the calling side before the data portal runs, so a
            // denied user raises SecurityException without any database round trip.
            if (!AlertCodeMappingInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertCodeMappingInfo"));
            return DataPortal.Fetch<AlertCodeMappingInfo>(alertID);
        }

        #endregion

        #region Permission

        /// <summary>
        /// Determines whether the current user can get a <see cref="AlertCodeMappingInfo"/>.
        /// </summary>
        /// <returns><c>true</c> if the user can get an object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertCodeMappingView);
        }
       
        #endregion

        #endregion

        #region Data Access

        /// <summary>
        /// The criteria is an alert ID, not a mapping ID; only the first row returned is used.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connectionMgr.CreateCommand(CommandType.StoredProcedure, "maint.AlertCodeMappingGet"))
                {
                    command.Parameters.Add(connectionMgr.CreateParameter("@p_AlertID", criteria));

                    using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader()))
                    {
                        // An alert with no mapping row is treated as an error, unlike
                        // AlertNotificationMessageInfo, which returns an empty object when no row
                        // is found.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AlertCodeMappingInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            // Value properties
            LoadProperty<int>(AlertCodeMappingIDProperty, rdr.GetInt32("AlertCodeMappingID"));
            // Column names must match the result set of maint.AlertCodeMappingGet exactly, or
            // GetInt32 fails at fetch time.
            LoadProperty<int>(AlertIDProperty, rdr.GetInt32("AlertID"));
            LoadProperty<int>(AlertCodeIDProperty, rdr.GetInt32("AlertCodeID"));

        }


        #endregion

    }
}
