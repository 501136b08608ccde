/*
 * Loads one alert-code-to-repair mapping as a read-only object: the repair group, component,
 * action, reason and schedule IDs, a billable flag, and creation and change audit fields.
 * GetAlertCodeMapping checks the view permission, wraps the alert code ID in a MappingCriteria
 * with a mapping ID of 0, and asks the CSLA data portal to fetch it, which runs DataPortal_Fetch.
 * DataPortal_Fetch calls maint.AlertRepairMappingGet and copies the first returned row into the
 * registered properties through Fetch, throwing when no row comes back. The internal constructor
 * reuses the same Fetch for a reader that another caller has already positioned on a row.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class AlertRepairMappingInfo : ReadOnlyBase<AlertRepairMappingInfo>
    {
        #region Criteria

        /// <summary>
        /// Private criteria passed through the data portal; each ID is sent to the procedure only
        /// when it is above 0, so 0 acts as a value that was not given.
        /// </summary>
        [Serializable]
        private class MappingCriteria
        {
            private readonly int _alertCodeID;
            private readonly int _alertMappingID;

            public int AlertCodeID
            {
                get { return _alertCodeID; }
            }
            public int AlertMappingID
            {
                get { return _alertMappingID; }
            }

            public MappingCriteria(int alertCodeID, int alertMappingID)
            {
                _alertCodeID = alertCodeID;
                _alertMappingID = alertMappingID;
            }
        }

        #endregion

        #region  Factory Methods

        private AlertRepairMappingInfo()
        { /* require use of factory methods */
            
        }

        public static AlertRepairMappingInfo GetAlertCodeMapping(int alertCodeID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertRepairMappingInfo"));
            return DataPortal.Fetch<AlertRepairMappingInfo>(new MappingCriteria(alertCodeID,0));
        }

        /// <summary>
        /// Does not call Read; the caller must already have moved the reader onto the row to load.
        /// </summary>
        internal AlertRepairMappingInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion  // Factory Methods

        #region Person step Data Access

        /// <summary>
        /// Private, but the CSLA data portal finds it and calls it with the criteria object given
        /// to DataPortal.Fetch.
        /// </summary>
        private void DataPortal_Fetch(MappingCriteria criteria)
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = manager.CreateCommand(CommandType.StoredProcedure, "maint.AlertRepairMappingGet"))
                {
                    // IDs of 0 or below leave their parameter off, so the procedure decides how to
                    // treat a missing filter.
                    if (criteria.AlertMappingID > 0)
                        command.Parameters.Add(manager.CreateParameter("@p_AlertMappingID", criteria.AlertMappingID));

                    if (criteria.AlertCodeID > 0)
                        command.Parameters.Add(manager.CreateParameter("@p_AlertCodeID", criteria.AlertCodeID));

                    using (SafeDataReader dr = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used and any further rows are ignored; an empty
                        // result is an error rather than an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // The exception carries this unfilled object along with the
                            // AlertMappingGet message.
                            throw new DataPortalException(ExceptionResources.AlertMappingGet, this);
                        }
                    }
                }
            }
        }

        #endregion // Step Data Access

        #region Data Access

        /// <summary>
        /// Handles loading a single positon
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(SafeDataReader rdr)
        {
            // Each column named here must be present in the procedure's result; SafeDataReader
            // turns database nulls into default values such as 0, false or DateTime.MinValue.
            LoadProperty(AlertMappingIDProperty, rdr.GetInt32("AlertMappingID"));
            LoadProperty(AlertCodeIDProperty, rdr.GetInt32("AlertCodeID"));
            LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(RepairGroupComponentIDProperty, rdr.GetInt32("RepairGroupComponentID"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            // Dates are stored exactly as read; conversion to local time happens in the property
            // getters.
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
        }

        #endregion

        #region Properties

        private static readonly PropertyInfo<int> AlertMappingIDProperty = RegisterProperty<int>(c => c.AlertMappingID);
        public int AlertMappingID
        {
            get { return GetProperty(AlertMappingIDProperty); }
        }


        private static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty<int>(c => c.AlertCodeID);
        public int AlertCodeID
        {
            get { return GetProperty(AlertCodeIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(c => c.RepairGroupID);
        public int RepairGroupID
        {
            get { return GetProperty(RepairGroupIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairGroupComponentIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentID);
        public int RepairGroupComponentID
        {
            get { return GetProperty(RepairGroupComponentIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(c => c.RepairReasonID);
        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(c => c.RepairScheduleID);
        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(c => c.IsBillable);
        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // Function.ToLocalTime runs on each read, and the stored value stays as loaded.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        #endregion
    
        #region Permission Methods

        /// <summary>
        /// Adding and editing both depend on the MaintReferenceAlertNew permission, while viewing,
        /// which GetAlertCodeMapping checks, depends on MaintReferenceAlertView.
        /// </summary>
        public static bool CanAddObject()
        {
            return FASTER.Application.Security.MaintenancePermission.Check(FASTER.Application.Security.MaintenancePerm.MaintReferenceAlertNew);
        }

        public static bool CanGetObject()
        {
            return FASTER.Application.Security.MaintenancePermission.Check(FASTER.Application.Security.MaintenancePerm.MaintReferenceAlertView);
        }

        /// <summary>
        /// Returns true for every caller, unlike the other three checks.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return FASTER.Application.Security.MaintenancePermission.Check(FASTER.Application.Security.MaintenancePerm.MaintReferenceAlertNew);
        }

        #endregion  // Permission Methods
    }
}
