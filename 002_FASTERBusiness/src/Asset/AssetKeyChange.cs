/*
 * Records a change to an asset's organization and number as a CSLA business object, then sends the
 * new number to an external key box service once the change is stored. NewAssetKeyChange checks
 * write permission and goes through the data portal to DataPortal_Create, which only runs the
 * object rules. Callers then set the properties and call Save, which checks the same permission
 * for new objects before the data portal reaches DataPortal_Insert. The insert runs a stored
 * procedure that returns the new ID and serial number through output parameters. When the number
 * changed, CallKeyBoxAssetUpdateApi then sends the serial number and new number outward, logging
 * any failure instead of throwing.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.FieldConfiguration;
using System.Net.Http;
using Newtonsoft.Json;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Represents an AssetKeyChange object.
    /// </summary>
    [Serializable]
    public class AssetKeyChange : BusinessBase<AssetKeyChange>
    {
        #region Business Methods

        #region Properties

        /// <summary>
        /// This property has no public setter; DataPortal_Insert fills it with LoadProperty from
        /// the procedure's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> AssetKeyChangeIDProperty = RegisterProperty<int>(c => c.AssetKeyChangeID);
        /// <summary>
        /// AssetKeyChangeID is Read-Only
        /// </summary>
        public int AssetKeyChangeID
        { get { return GetProperty(AssetKeyChangeIDProperty); } }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        /// <summary>
        /// Sets and gets the AssetID.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<string> OldOrganizationProperty = RegisterProperty<string>(c => c.OldOrganization);
        /// <summary>
        /// Sets and gets the OldOrganization field.
        /// </summary>
        public string OldOrganization
        {
            get { return GetProperty(OldOrganizationProperty); }
            set { SetProperty(OldOrganizationProperty, value); }
        }

        private static readonly PropertyInfo<string> OldNumberProperty = RegisterProperty<string>(c => c.OldNumber);
        /// <summary>
        /// Sets and gets the OldNumber field.
        /// </summary>
        public string OldNumber
        {
            get { return GetProperty(OldNumberProperty); }
            set { SetProperty(OldNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> NewOrganizationProperty = RegisterProperty<string>(c => c.NewOrganization);
        /// <summary>
        /// Sets and gets the NewOrganization field.
        /// </summary>
        public string NewOrganization
        {
            get { return GetProperty(NewOrganizationProperty); }
            set { SetProperty(NewOrganizationProperty, value); }
        }

        private static readonly PropertyInfo<string> NewNumberProperty = RegisterProperty<string>(c => c.NewNumber);
        /// <summary>
        /// Sets and gets the NewNumber field.
        /// </summary>
        public string NewNumber
        {
            get { return GetProperty(NewNumberProperty); }
            set { SetProperty(NewNumberProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ChangeDateProperty = RegisterProperty<DateTime>(c => c.ChangeDate);
        /// <summary>
        /// Sets and gets the ChangeDate field.
        /// </summary>
        public DateTime ChangeDate
        {
            // The setter stores the value after passing it through Function.ToUtc, and the getter
            // returns it through Function.ToLocalTime, so ReadProperty on ChangeDateProperty sees
            // the converted stored value rather than what the caller passed in.
            get { return Function.ToLocalTime(GetProperty(ChangeDateProperty)); }
            set { SetProperty(ChangeDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<int> ChangeUserIDProperty = RegisterProperty<int>(c => c.ChangeUserID);
        /// <summary>
        /// Sets and gets the ChangeUserID.
        /// </summary>
        public int ChangeUserID
        {
            get { return GetProperty(ChangeUserIDProperty); }
            set { SetProperty(ChangeUserIDProperty, value); }
        }

        /// <summary>
        /// Unlike the other property fields, this one is public and registered by name. Its setter
        /// is private and uses LoadProperty, so only this class assigns it, and that assignment
        /// skips rule checks.
        /// </summary>
        public static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>("SerialNumber");

        /// <summary>
        /// Sets and gets the SerialNumber field.
        /// </summary>
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            private set { LoadProperty(SerialNumberProperty, value); }
        }

        #endregion //Properties

        /// <summary>
        /// Constructor, results in invalid state!  Use Create or Fetch method instead
        /// </summary>
        public AssetKeyChange()
        {
            // do not add code here, see note above
        }

        /// <summary>
        /// The factory and Save both use this check, so creating and inserting need the same
        /// AssetKeyChangeWrite permission. Being static, it can be asked before any object exists.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetKeyChangeWrite);
        }

        #region Factory Methods

        /// <summary>
        /// Create a new AssetKeyChange.
        /// </summary>
        /// <returns>A reference to the created AssetKeyChange.</returns>
        public static AssetKeyChange NewAssetKeyChange()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetKeyChange"));

            return DataPortal.Create<AssetKeyChange>();
        }

        #region Saveable Overrides

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <returns>A reference to the saved object.</returns>
        public new AssetKeyChange Save()
        {
            // The permission is checked only for new objects; an object whose IsNew is false goes
            // to base.Save without it.
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetKeyChange"));
            return base.Save();
        }

        #endregion //Saveable Overrides

        #endregion //Factory Methods

        #region Data Access

        /// <summary>
        /// Creates a new object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Create()
        {
            // No defaults are loaded. Running the object rules on the blank object records its
            // broken rules right away, so validity reflects them before any property is set.
            CheckObjectRules();
        }

        /// <summary>
        /// Inserts a new AssetKeyChange object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The command and connection are disposed when this block ends, which is before the
            // external call below runs.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.AssetKeyChangeInsert"))
            {
                command.Parameters.Add(connectionManager.CreateOutParameter("@p_AssetKeyChangeID", DbType.Int32));
                command.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                command.Parameters.Add(connectionManager.CreateParameter("@p_OldAssetOrganization", ReadProperty(OldOrganizationProperty)));
                command.Parameters.Add(connectionManager.CreateParameter("@p_OldAssetNumber", ReadProperty(OldNumberProperty)));
                command.Parameters.Add(connectionManager.CreateParameter("@p_NewAssetOrganization", ReadProperty(NewOrganizationProperty)));
                command.Parameters.Add(connectionManager.CreateParameter("@p_NewAssetNumber", ReadProperty(NewNumberProperty)));
                // ChangeDate is not sent to the procedure; it is registered here only as an output
                // parameter.
                command.Parameters.Add(connectionManager.CreateOutParameter("@p_ChangeDate", DbType.DateTime));
                command.Parameters.Add(connectionManager.CreateParameter("@p_ChangeUserID", ReadProperty(ChangeUserIDProperty)));
                // The serial number returns as an output string of at most 25 characters. It is
                // the value later sent to the key box service.
                command.Parameters.Add(connectionManager.CreateOutParameter("@p_SerialNumber", DbType.String, 25));

                // The affected-row count goes to Function.CheckRowsAffected with the
                // AssetKeyChangeNew message. The output parameters are read only after this call.
                Function.CheckRowsAffected(command.ExecuteNonQuery(true), true, ExceptionResources.AssetKeyChangeNew, this);
                LoadProperty(AssetKeyChangeIDProperty, (int)command.Parameters["@p_AssetKeyChangeID"].Value);
                using (BypassPropertyChecks)
                {
                    SerialNumber = (string)command.Parameters["@p_SerialNumber"].Value;
                }
            }
            using (BypassPropertyChecks)
            {
                // This uses ordinal string equality. A change that touches only the organization
                // sends nothing, a number differing only in letter case is sent, and two nulls
                // count as equal.
                if (NewNumber != OldNumber)
                {
                    // This runs inside the insert's transaction scope, but the method catches and
                    // logs every exception, so a failed external update leaves the stored change
                    // in place.
                    CallKeyBoxAssetUpdateApi(SerialNumber,NewNumber);
                }
            }
        }

        private void CallKeyBoxAssetUpdateApi(string serialNumber, string newNumber)
        {
            try
            {
                // The setting is read on each insert and converted with Convert.ToBoolean. A value
                // it cannot convert throws into the catch below, so the call is skipped with a
                // warning.
                bool isMotorpoolIntegrationEnabled = Convert.ToBoolean(ApplicationSettingsInfo.GetInfo(ApplicationSetting.MotorPoolIntegrated).Value);
                
                if (isMotorpoolIntegrationEnabled == false)
                {
                    Logger.Verbose("Motorpool integration is disabled. Skipping API call to update Motorpool Asset Number for SerialNumber: {0} to NewNumber: {1}", serialNumber, newNumber);
                    return;
                }
                Logger.Verbose("Calling API to update Key Box Asset Number for SerialNumber: {0} to NewNumber: {1}", serialNumber, newNumber);
                // A client is built per call. Its constructor takes the application name from
                // customer details, or from a resource string when that lookup is blank or fails.
                // Leaving the block disposes its HttpClient.
                using (var keyBoxAssetApi = new KeyBoxAssetApiServer())
                {
                    // The arguments go in number-then-serial order, matching
                    // PutAssetData(assetNumber, serialNumber). PutAssetData blocks on the async
                    // PUT and rethrows on a non-success status or any other error, which lands in
                    // the catch below.
                    string response = keyBoxAssetApi.PutAssetData(newNumber, serialNumber);
                    Logger.Verbose("Successfully called API - Response: {0}", response);
                }
            }
            catch (Exception ex)
            {
                // The catch covers the settings lookup, the client setup and the HTTP call. None
                // of them can fail the insert, and this warning is their only trace.
                Logger.Warning("Failed to update Key Box Asset Number for SerialNumber: {0} to NewNumber: {1}. Exception: {2}", serialNumber, newNumber, ex);
            }
        }
        #endregion //Data Access

        #endregion //Business Methods
    }

}
