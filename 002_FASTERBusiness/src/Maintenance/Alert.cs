/*
 * Holds one equipment alert as a CSLA editable object, loads it through stored procedures and
 * saves it back with a checksum check against the stored row. The insert path is an import
 * pipeline: it finds the asset by AssetID, VinSerial or asset number, then either merges the alert
 * into an uncleared alert with the same code on that asset or inserts a new alert. For a new alert
 * it picks a matching entry from the alert lookup table by make and source. Depending on that
 * entry it creates a pending repair or a service request, or flags the alert as asset history, and
 * it sends email and SMS notifications. Import failures are not thrown to the caller but are
 * recorded in IsRejected and ErrorReason. All DateTime properties are stored in UTC and read back
 * in local time.
 */
using System;
using System.Linq;
using System.Transactions;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Common=FASTER.Application.Common;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Business.Helper;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Maintenance;
using FASTER.Business.CustomerPortal;
using FASTER.Application.AutoEmail;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Editable business object for a single alert; it is a root object when created through
    /// NewAlert or Get, and a child when built from a data reader, which makes saves run through
    /// Child_Insert and Child_Update.
    /// </summary>
    [Serializable()]
    public class Alert : BusinessBase<Alert>
    {
        #region Properties
        #region Business
        /// <summary>
        /// Primary key of the alert; it is filled from the fetch, from the AlertInsert output
        /// parameter, or from the existing alert when an import is merged into it.
        /// </summary>
        private static readonly PropertyInfo<int> AlertIDProperty = RegisterProperty<int>(c => c.AlertID);
        public int AlertID
        {
            get { return GetProperty(AlertIDProperty); }
            set { SetProperty(AlertIDProperty, value); }
        }

        public static readonly PropertyInfo<String> AlertCodeProperty = RegisterProperty<String>(c => c.AlertCode);
        public string AlertCode
        {
            get { return GetProperty(AlertCodeProperty); }
            set { SetProperty(AlertCodeProperty, value); }
        }

        /// <summary>
        /// Asset the alert belongs to; when it is above zero on insert it takes precedence over
        /// VinSerial and AssetNumber for finding the asset.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Asset number; during import it is overwritten with the number from the resolved asset,
        /// and it replaces the [Asset Number] token in notifications.
        /// </summary>
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }

        /// <summary>
        /// Maintenance shop text of the asset, set only when the asset is found by AssetID; it is
        /// matched by name against the shop list when no default alert repair shop is configured.
        /// </summary>
        private static readonly PropertyInfo<string> AssetMaintenanceShopProperty = RegisterProperty<string>(c => c.AssetMaintenanceShop);
        public string AssetMaintenanceShop
        {
            get { return GetProperty(AssetMaintenanceShopProperty); }
            set { SetProperty(AssetMaintenanceShopProperty, value); }
        }

        /// <summary>
        /// Requester name for a service request created by the import; the first two
        /// space-separated words become the first and last name.
        /// </summary>
        private static readonly PropertyInfo<string> RequestNameProperty = RegisterProperty<string>(c => c.RequestName);
        public string RequestName
        {
            get { return GetProperty(RequestNameProperty); }
            set { SetProperty(RequestNameProperty, value); }
        }

        /// <summary>
        /// Pending repair linked to the alert; SetParameters only sends it to the database when it
        /// is greater than zero.
        /// </summary>
        private static readonly PropertyInfo<int> PendingRepairIDProperty = RegisterProperty<int>(c => c.PendingRepairID);
        public int PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
            set { SetProperty(PendingRepairIDProperty, value); }
        }

        /// <summary>
        /// Cleared flag; an import merges only into an existing alert whose flag is false, and
        /// otherwise it inserts a new alert with the flag reset to false.
        /// </summary>
        private static readonly PropertyInfo<bool> IsClearedProperty = RegisterProperty<bool>(c => c.IsCleared);
        public bool IsCleared
        {
            get { return GetProperty(IsClearedProperty); }
            set { SetProperty(IsClearedProperty, value); }
        }

        /// <summary>
        /// Time the alert was last imported; the setter converts the value to UTC for storage and
        /// the getter converts it back, so ReadProperty in SetParameters passes the UTC value.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ImportedDateProperty = RegisterProperty<DateTime>(c => c.ImportedDate);
        public DateTime ImportedDate
        {
            get { return Function.ToLocalTime(GetProperty(ImportedDateProperty)); }
            set { SetProperty(ImportedDateProperty, Function.ToUtc(value)); }
        }

        public static readonly PropertyInfo<String> DescriptionProperty = RegisterProperty<String>(c => c.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Earliest time the alert was seen; on a merge it is widened to AlertDate when the import
        /// is older than the stored range.
        /// </summary>
        private static readonly PropertyInfo<DateTime> FirstOccurrenceDateProperty = RegisterProperty<DateTime>(c => c.FirstOccurrenceDate);
        public DateTime FirstOccurrenceDate
        {
            get { return Function.ToLocalTime(GetProperty(FirstOccurrenceDateProperty)); }
            set { SetProperty(FirstOccurrenceDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Latest time the alert was seen; on a merge it is widened to AlertDate when the import is
        /// newer than the stored range.
        /// </summary>
        private static readonly PropertyInfo<DateTime> LastOccurrenceDateProperty = RegisterProperty<DateTime>(c => c.LastOccurrenceDate);
        public DateTime LastOccurrenceDate
        {
            get { return Function.ToLocalTime( GetProperty(LastOccurrenceDateProperty)); }
            set { SetProperty(LastOccurrenceDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Number of times the alert has been imported; a merge adds one to the stored count, and a
        /// new alert starts at 1 unless the caller supplied a higher value.
        /// </summary>
        private static readonly PropertyInfo<int> OccurrenceCountProperty = RegisterProperty<int>(c => c.OccurrenceCount);
        public int OccurrenceCount
        {
            get { return GetProperty(OccurrenceCountProperty); }
            set { SetProperty(OccurrenceCountProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Read-only creation time, loaded only from the fetched row.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime( GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Last modifying user; SetParameters overwrites it with the current identity before it is
        /// sent to the database.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            set { SetProperty(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// Creating user, preset in DataPortal_Create and replaced by the stored value on fetch;
        /// inserts send the current identity instead of this value.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            set { SetProperty(CreatedUserIDProperty, value); }
        }

        #region Check sum
        /// <summary>
        /// Checksum over the managed fields, recomputed after each fetch, insert and update;
        /// CheckConcurrency compares it with a fresh fetch before an update or delete.
        /// </summary>
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion
        /// <summary>
        /// Lookup entry that matched during import; it is set by PerformActionOnAlert and decides
        /// whether an alert code mapping is saved after the insert.
        /// </summary>
        private static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty<int>(c => c.AlertCodeID);
        public int AlertCodeID
        {
            get { return GetProperty(AlertCodeIDProperty); }
            set { SetProperty(AlertCodeIDProperty, value); }
        }

        /// <summary>
        /// Plain property outside FieldManager, so it is left out of the checksum; Get sets it when
        /// the search matched more rows than the configured maximum.
        /// </summary>
        public bool ExceedsMaxRecords
        { get; set; }
        #endregion

        #region Serial Number Import
        /// <summary>
        /// VinSerial used to find the asset on import when AssetID is not set; the WebApi rules
        /// require it and check it against AssetID.
        /// </summary>
        public static readonly PropertyInfo<String> VinSerialProperty = RegisterProperty<String>(c => c.VinSerial);
        public string VinSerial
        {
            get { return GetProperty(VinSerialProperty); }
            set { SetProperty(VinSerialProperty, value); }
        }

        /// <summary>
        /// Occurrence time supplied by the import; it seeds both occurrence dates of a new alert
        /// and widens the range of a merged one.
        /// </summary>
        private static readonly PropertyInfo<DateTime> AlertDateProperty = RegisterProperty<DateTime>(c => c.AlertDate);
        public DateTime AlertDate
        {
            get { return Function.ToLocalTime( GetProperty(AlertDateProperty)); }
            set { SetProperty(AlertDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Set instead of throwing when an import cannot be completed; callers must read it
        /// together with ErrorReason after saving.
        /// </summary>
        private static readonly PropertyInfo<bool> IsRejectedProperty = RegisterProperty<bool>(c => c.IsRejected);
        public bool IsRejected
        {
            get { return GetProperty(IsRejectedProperty); }
            set { SetProperty(IsRejectedProperty, value); }
        }

        /// <summary>
        /// Text explaining why IsRejected was set, either one of the fixed messages or the message
        /// of a caught exception.
        /// </summary>
        public static readonly PropertyInfo<String> ErrorReasonProperty = RegisterProperty<String>(c => c.ErrorReason);
        public string ErrorReason
        {
            get { return GetProperty(ErrorReasonProperty); }
            set { SetProperty(ErrorReasonProperty, value); }
        }
        #endregion

        #region Alert History
        /// <summary>
        /// Service request raised for this alert; it is sent to the database only when greater than
        /// zero, and the fetch sets it under BypassPropertyChecks.
        /// </summary>
        public static readonly PropertyInfo<int> RequestIDProperty = RegisterProperty<int>(c => c.RequestID);
        public int RequestID
        {
            get { return GetProperty(RequestIDProperty); }
            set { SetProperty(RequestIDProperty, value); }
        }

        /// <summary>
        /// True when the lookup entry marks the alert as a history item; a new import resets it to
        /// false before the lookup runs.
        /// </summary>
        private static readonly PropertyInfo<bool> IsAssetHistoryProperty = RegisterProperty<bool>(c => c.IsAssetHistory);
        public bool IsAssetHistory
        {
            get { return GetProperty(IsAssetHistoryProperty); }
            set { SetProperty(IsAssetHistoryProperty, value); }
        }

        /// <summary>
        /// Make of the resolved asset; the lookup matching compares entries against it, and entries
        /// with make 0 act as a manufacturer fallback.
        /// </summary>
        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(c => c.MakeID);
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }

        /// <summary>
        /// Registered with a default value of true, so Save checks edit permission unless a caller
        /// clears this flag.
        /// </summary>
        private static readonly PropertyInfo<bool> IsAlertPermissionRequiredProperty = RegisterProperty<bool>(c => c.IsAlertPermissionRequired, "", true);
        public bool IsAlertPermissionRequired
        {
            get { return GetProperty(IsAlertPermissionRequiredProperty); }
            set { SetProperty(IsAlertPermissionRequiredProperty, value); }
        }
        #endregion
        #endregion

        #region Validation Rules

        /// <summary>
        /// The rule set is switched to "WebApi" before the rules are added, so these rules belong
        /// to that set and are only run when Save(ruleSet) selects it.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.RuleSet = "WebApi";
            BusinessRules.AddRule(new Required(VinSerialProperty));
            BusinessRules.AddRule(new Required(AlertCodeProperty));
            BusinessRules.AddRule(new Required(AlertDateProperty));

            // Length limits: VinSerial up to 25 characters, AlertCode up to 40 and Description up
            // to 32767; the Description message is built from the required-field resource with
            // "AlertDesc".
            BusinessRules.AddRule( new MaxLength(VinSerialProperty, 25));
            BusinessRules.AddRule( new MaxLength(AlertCodeProperty, 40));
            BusinessRules.AddRule( new MaxLength(DescriptionProperty, 32767) { MessageText = String.Format(StringResources.RequiredFieldValidationMessage, "AlertDesc") });

            // Cross-property rules: VinSerial is checked together with AssetID, and AlertDate gets
            // the shared date-time rule.
            BusinessRules.AddRule(new VinSerialIsExistsRule(VinSerialProperty, AssetIDProperty, 1));
            BusinessRules.AddRule(new DateTimeValidationRule(AlertDateProperty, true));
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that instances are created through the data portal factories below.
        /// </summary>
        private Alert()
        {}

        /// <summary>
        /// Creates a new root alert through DataPortal_Create, which runs locally and records the
        /// creating user.
        /// </summary>
        public static Alert NewAlert()
        {
            return DataPortal.Create<Alert>();
        }

        /// <summary>
        /// Exposes the base method to other types in the assembly so that list loaders can mark
        /// instances as children.
        /// </summary>
        internal void MarkAsChild()
        {
            base.MarkAsChild();
        }

        /// <summary>
        /// Builds an existing child alert from the current reader row; it is marked old so a later
        /// save updates it rather than inserting it.
        /// </summary>
        internal Alert(SafeDataReader rdr)
        {
            MarkOld();
            MarkAsChild();
            Fetch(rdr);
        }

        #endregion

        #region Authorization Rules
        /// <summary>
        /// Adding and editing both depend on the AlertProperties permission, and reading depends on
        /// the Alert permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertProperties);
        }

        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.Alert);
        }

        /// <summary>
        /// Deletion is always allowed, so Save never rejects a delete on permission grounds.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertProperties);
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Casts the current identity to ZENNOTIAIdentity and stores its user ID; any other
            // identity type makes the cast throw.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            base.DataPortal_Create();
        }

        #endregion

        #region Common Factory Method

        /// <summary>
        /// Runs DataPortal_Fetch with the given criteria and returns the loaded alert.
        /// </summary>
        public static Alert Get(AlertCriteria alertCriteria)
        {
            return DataPortal.Fetch<Alert>(alertCriteria);
        }

        private void DataPortal_Fetch(AlertCriteria alertCriteria)
        {
            // The row limit comes from the AlertAssetHistoryMaint search setting and is passed to
            // the procedure as the number of records to show.
            int maxRecords = Function.GetSearchMaxCount(SearchMaxLimitKeys.AlertAssetHistoryMaint.ToString());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.AlertGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", alertCriteria.AlertID));

                    // Optional text filters are only added when they are non-empty, so an empty
                    // string acts like no filter rather than matching empty values.
                    if (!string.IsNullOrEmpty(alertCriteria.Alert))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Alert", alertCriteria.Alert));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", alertCriteria.AssetID));

                    if (!string.IsNullOrEmpty(alertCriteria.AssetNumber))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", alertCriteria.AssetNumber));

                    if (!string.IsNullOrEmpty(alertCriteria.Description))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Description", alertCriteria.Description));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatch", alertCriteria.ExactMatch));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsCleared", alertCriteria.IsCleared));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecordToDisplay", maxRecords));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludePendingAlerts", alertCriteria.IncludePendingAlerts));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludePendingRepair", alertCriteria.IncludePendingRepair));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeServiceRequest", alertCriteria.IncludeServiceRequest));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeAssetHistory", alertCriteria.IncludeAssetHistory));

                    // The procedure returns two result sets: first a single row with the total
                    // match count, then the alert rows.
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // For example, with a limit of 500 and a NumberOfRecord of 620 the
                            // flag becomes true; a count of 500 leaves it false.
                            this.ExceedsMaxRecords = rdr.GetInt32("NumberOfRecord") > maxRecords;
                            if (rdr.NextResult())
                            {
                                // Each row is loaded into this same object, so when several rows
                                // match, the values of the last row remain.
                                while (rdr.Read())
                                {
                                    Fetch(rdr);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the fields without running rules, then takes the checksum so
        /// that later concurrency checks compare against this loaded state.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(AlertIDProperty, rdr.GetInt32("AlertID"));
            LoadProperty(AlertCodeProperty, rdr.GetString("Alert"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
            LoadProperty(IsClearedProperty, rdr.GetBoolean("IsCleared"));
            LoadProperty(ImportedDateProperty, rdr.GetDateTime("ImportedDate"));
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));
            LoadProperty(FirstOccurrenceDateProperty, rdr.GetDateTime("FirstOccurrenceDate"));
            LoadProperty(LastOccurrenceDateProperty, rdr.GetDateTime("LastOccurrenceDate"));
            LoadProperty(OccurrenceCountProperty, rdr.GetInt32("OccurrenceCount"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(IsAssetHistoryProperty, rdr.GetBoolean("IsAssetHistory"));

            // RequestID is assigned through its setter, so property checks are bypassed to avoid
            // authorization and rule checks during loading.
            using (BypassPropertyChecks)
            {
                RequestID = rdr.GetInt32("RequestID");
            }

            // check sum
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

        }

        #endregion

        #region Save

        /// <summary>
        /// Hides the base Save to check permissions first: delete, then add for new objects, then
        /// edit when IsAlertPermissionRequired is true; a failure throws SecurityException before
        /// anything is persisted.
        /// </summary>
        public new Alert Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Alert"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Alert"));
            else if (IsAlertPermissionRequired && !CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Alert"));

            return base.Save();
        }

        /// <summary>
        /// Switches the active rule set, for example to "WebApi", and rechecks all rules before
        /// saving, so the object may no longer be valid and Save can then refuse it.
        /// </summary>
        public Alert Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return Save();
        }

        #region Save Related Methods
        /// <summary>
        /// Child saves use the same logic as root saves, including the import pipeline on insert
        /// and the concurrency check on update.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        private void Child_Update()
        {
            DataPortal_Update();
        }
        #endregion

        #region Save Insert
        /// <summary>
        /// Import entry point: it finds the asset, rejects closed or disposed assets, then merges
        /// or inserts the alert; because every exception is caught here, the method returns
        /// normally and failure appears only in IsRejected and ErrorReason.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // An explicit AssetID wins; the asset data also fills the organization and
                // maintenance shop, which later decide the shop for repairs and requests.
                if (AssetID > 0)
                {
                    var assetInfo = FASTER.BusinessInfo.Asset.AssetInfo.Get(AssetID);
                    MakeID = assetInfo.MakeID;
                    AssetOrganization = assetInfo.Organization;
                    AssetNumber = assetInfo.AssetNumber;
                    AssetMaintenanceShop = assetInfo.MaintShop;

                    // Status "C" or "D" stops the import with a rejection, and nothing is written.
                    if (assetInfo.AssetStatus == "C" || assetInfo.AssetStatus == "D")
                    {
                        IsRejected = true;
                        ErrorReason = "Asset is closed or disposed off.";
                        return;
                    }
                    else
                    {
                        ImportAlertRecord();
                    }
                    return;
                }

                // Without an AssetID the asset is found by VinSerial, or failing that by asset
                // number, limited to AssetOrganization when one was given.
                if (!string.IsNullOrEmpty(VinSerial))
                {
                    var assetInfo = BusinessInfo.Asset.AssetInfo.GetAsset(VinSerial);
                    MakeID = assetInfo.MakeID;
                    AssetNumber = assetInfo.AssetNumber;
                    ImportAlert(assetInfo);
                }
                else if (!string.IsNullOrEmpty(AssetNumber))
                {
                    var assetInfo = AssetInfo.Get(AssetNumber, !string.IsNullOrEmpty(AssetOrganization) ? AssetOrganization : null);
                    MakeID = assetInfo.MakeID;
                    AssetNumber = assetInfo.AssetNumber;
                    ImportAlert(assetInfo);
                }
                else
                {
                    // No AssetID, VinSerial or AssetNumber was supplied, so the alert is rejected
                    // without any lookup.
                    IsRejected = true;
                    ErrorReason = "Asset is not assigned to the alert.";
                }
            }
            catch (Exception e)
            {
                IsRejected = true;
                ErrorReason = e.Message;
            }
        }

        /// <summary>
        /// Finishes a lookup made by VinSerial or asset number: a null asset or one with ID 0 or
        /// below is rejected, otherwise the asset ID and organization are copied before the status
        /// check.
        /// </summary>
        private void ImportAlert(AssetInfo assetInfo)
        {
            if (assetInfo != null && assetInfo.AssetID > 0)
            {
                AssetID = assetInfo.AssetID;
                AssetOrganization = assetInfo.Organization;

                if (assetInfo.AssetStatus == "C" || assetInfo.AssetStatus == "D")
                {
                    IsRejected = true;
                    ErrorReason = "Asset is closed or disposed off.";
                    return;
                }
                else
                {
                    ImportAlertRecord();
                }
                return;
            }
            IsRejected = true;
            ErrorReason = "Asset is not assigned to the alert.";
        }

        /// <summary>
        /// Decides between merging and inserting: an uncleared alert with exactly this code on this
        /// asset is updated in place, and anything else becomes a new alert that runs the lookup
        /// actions.
        /// </summary>
        private void ImportAlertRecord()
        {
            // An empty code is rejected here because the code is needed both for the match below
            // and for the lookup list.
            if (string.IsNullOrEmpty(AlertCode))
            {
                IsRejected = true;
                ErrorReason = "Alert is not provided.";
                return;
            }

            // Exact matching on code and asset, with every include flag set, so alerts already
            // tied to repairs, requests or history are still found.
            var alertInfo = AlertInfo.GetInfo(new AlertCriteria { Alert = AlertCode, AssetID = AssetID, ExactMatch = true, IncludePendingRepair = true, IncludePendingAlerts = true, IncludeServiceRequest = true, IncludeAssetHistory = true });
            if (alertInfo != null && alertInfo.AlertID > 0)
            {
                if (alertInfo.IsCleared == false)
                {
                    IsCleared = false;
                    ImportedDate = DateTime.Now;
                    Description = string.IsNullOrEmpty( Description) ? alertInfo.Description : Description;
                    AlertID = alertInfo.AlertID;

                    // Example: stored range day 5 to day 10; an AlertDate of day 12 gives day 5 to
                    // day 12, day 3 gives day 3 to day 10, and day 7 keeps day 5 to day 10.
                    if (AlertDate > alertInfo.LastOccurrenceDate)
                    {
                        LastOccurrenceDate = AlertDate;
                        FirstOccurrenceDate = alertInfo.FirstOccurrenceDate;
                    }
                    else if (AlertDate < alertInfo.FirstOccurrenceDate)
                    {
                        FirstOccurrenceDate = AlertDate;
                        LastOccurrenceDate = alertInfo.LastOccurrenceDate;
                    }
                    else
                    {
                        FirstOccurrenceDate = alertInfo.FirstOccurrenceDate;
                        LastOccurrenceDate = alertInfo.LastOccurrenceDate;
                    }

                    // Links and asset fields are copied from the stored alert so that the update
                    // does not drop them; the count goes up by one, for example from 3 to 4.
                    PendingRepairID = alertInfo.PendingRepairID;
                    OccurrenceCount = alertInfo.OccurrenceCount + 1;
                    AssetNumber = alertInfo.AssetNumber;
                    AssetOrganization = alertInfo.AssetOrganization;
                    IsAssetHistory = alertInfo.IsAssetHistory;
                    RequestID = alertInfo.RequestID;

                    // Uses the update path without the concurrency check, since this object was
                    // never fetched and has no stored checksum to compare.
                    Doupdate();
                    return;
                }
            }

            // New alert: both occurrence dates start at AlertDate, links are cleared, and the
            // lookup below may set PendingRepairID, RequestID or IsAssetHistory before the insert.
            PendingRepairID = 0;
            IsCleared = false;
            ImportedDate = DateTime.Now;
            FirstOccurrenceDate = AlertDate;
            LastOccurrenceDate = AlertDate;

            if (OccurrenceCount < 1)
            {
                OccurrenceCount = 1;
            }
            IsAssetHistory = false;

            // Check in Alert Look up table and act
            try
            {
                // Lookup actions run before the insert so that the pending repair, request or
                // history flag they produce is saved with the alert row.
                AlertOperations();
            }
            catch (DataPortalException ex)
            {
                var exceptionHandler = new Application.Common.ExceptionHandler();
                exceptionHandler.HandleException(ex, Common.StringResources.GeneralException);
            }

            // The insert assigns AlertID, which the code mapping below needs.
            DoInsert();

            // The mapping is saved only when a lookup entry matched and produced a repair, a
            // request or a history flag; its errors are handled so the inserted alert stays in
            // place.
            if (AlertCodeID > 0 && (PendingRepairID > 0 || RequestID > 0 || IsAssetHistory))
            {
                try
                {
                    var _alertCodeMapping = AlertCodeMapping.NewAlertCodeMapping();
                    _alertCodeMapping.AlertID = AlertID;
                    _alertCodeMapping.AlertCodeID = AlertCodeID;
                    _alertCodeMapping.Save();
                }
                catch (Exception ex)
                {
                    var exceptionHandler = new Application.Common.ExceptionHandler();
                    exceptionHandler.HandleException(ex, Common.StringResources.GeneralException);
                }
            }
        }

        /// <summary>
        /// Inserts the alert through maint.AlertInsert; the new ID comes back in an output
        /// parameter, and the row-count check raises an error when no row was written.
        /// </summary>
        private void DoInsert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "maint.AlertInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AlertID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    // The creating user is taken from the current identity, not from the
                    // CreatedUserID property.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PersonNew, this);
                    LoadProperty(AlertIDProperty, (int)cmd.Parameters["@p_AlertID"].Value);

                    // check sum
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Save Update
        /// <summary>
        /// Normal update path: the concurrency check runs first, so a stale object fails before the
        /// update procedure is called.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                int alertID = ReadProperty(AlertIDProperty);
                CheckConcurrency(alertID);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.AlertUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", alertID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertUpdate, this);
                    // @p_ModifiedDate is the output parameter added in SetParameters, so
                    // SetParameters must run before this read.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // check sum
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Same update as DataPortal_Update but without the concurrency check; it is used only when
        /// an import merges into an existing alert.
        /// </summary>
        private void Doupdate()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.AlertUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", ReadProperty(AlertIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // check sum
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds the shared insert and update parameters; it first stamps ModifiedUserID with the
        /// current user, and it reads raw field values, so the dates are sent in UTC.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_Alert", ReadProperty(AlertCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            // Links that are zero are left out of the call entirely rather than sent as zero.
            if (ReadProperty(PendingRepairIDProperty) > 0)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", ReadProperty(PendingRepairIDProperty)));
            }

            if (ReadProperty(RequestIDProperty) > 0)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", ReadProperty(RequestIDProperty)));
            }
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAssetHistory", ReadProperty(IsAssetHistoryProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsCleared", ReadProperty(IsClearedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ImportedDate", ReadProperty(ImportedDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Description", ReadProperty(DescriptionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FirstOccurrenceDate", ReadProperty(FirstOccurrenceDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LastOccurrenceDate", ReadProperty(LastOccurrenceDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OccurrenceCount", ReadProperty(OccurrenceCountProperty)));
            // Output parameter that both update paths read back into ModifiedDate after the update
            // runs.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
        }

        /// <summary>
        /// Fetches the stored alert again by ID and compares its checksum with the one taken when
        /// this object was loaded; a missing alert or a different checksum raises a
        /// DataPortalException.
        /// </summary>
        private void CheckConcurrency(int? alertID)
        {
            var alertCriteria = new AlertCriteria();
            alertCriteria.AlertID = alertID;
            Alert alert = DataPortal.Fetch<Alert>(alertCriteria);
            if (object.Equals(alert, null))
            {
                throw new DataPortalException(String.Format(Common.StringResources.EntityNotExist, "Alert"), this);
            }

            if (!ReadProperty(Crc32Property).Equals(alert.Crc32))
                throw new DataPortalException(String.Format(Common.StringResources.ConcurrencyException, "Alert"), this);
        }

        #endregion

        #region Save Delete
        /// <summary>
        /// Deletes by the loaded AlertID, inside a transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(AlertIDProperty));
        }

        /// <summary>
        /// Runs the concurrency check, then calls Maint.AlertDelete and expects at least one
        /// affected row.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int alertID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(AlertID);
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.AlertDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", AlertID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertDelete, this);
                }
            }
        }
        #endregion

        #region Alert Operations

        /// <summary>
        /// Loads every lookup entry for the code, applies the best match and sends notifications;
        /// errors are handled and swallowed so the alert insert still takes place.
        /// </summary>
        private void AlertOperations()
        {
            try
            {
                AlertLookupInfoList alertLookupList = AlertLookupInfoList.GetAlertLookupInfoList(AlertCode);
                AlertLookupInfo alertLookupInfo = null;

                //find alert repair mapping for imported alert
                alertLookupInfo = FindRepairMappingForAlert(alertLookupList);

                //perform action as per repair mapping
                if (alertLookupInfo != null)
                {
                    PerformActionOnAlert(alertLookupInfo);

                    //send notification
                    SendNotification(alertLookupInfo);
                }
            }
            catch (Exception ex)
            {
                var exceptionHandler = new Application.Common.ExceptionHandler();
                exceptionHandler.HandleException(ex, Common.StringResources.GeneralException);
            }
        }

        /// <summary>
        /// Find repair mapping for imported alert
        /// </summary>
        /// <param name="alertLookupList"></param>
        /// <returns></returns>
        private AlertLookupInfo FindRepairMappingForAlert(AlertLookupInfoList alertLookupList)
        {
            // Order of precedence: manufacturer entry for this make, then a manufacturer entry
            // with make 0; a match at the first step is returned at once.
            AlertLookupInfo alertInfo = alertLookupList.Where(c => c.MakeID.Equals(MakeID) && c.AlertSourceID.Equals(Convert.ToInt32(AlertSource.Manufacturer))).FirstOrDefault();
            if (alertInfo == null)
                alertInfo = alertLookupList.Where(c => c.MakeID.Equals(0) && c.AlertSourceID.Equals(Convert.ToInt32(AlertSource.Manufacturer))).FirstOrDefault();
            else
                return alertInfo;

            if (alertInfo == null)
            {
                // Next a supplier entry for this make, then any base-unit entry (of any make) if
                // UseAlertFromBaseUnitSupplier equals "True", then a universal entry for this
                // make.
                alertInfo = alertLookupList.Where(c => c.MakeID.Equals(MakeID) && c.AlertSourceID.Equals(Convert.ToInt32(AlertSource.Supplier))).FirstOrDefault();

                if (alertInfo == null && ApplicationSettingsInfo.GetInfo(ApplicationSetting.UseAlertFromBaseUnitSupplier).Value.Equals(bool.TrueString))
                {
                    alertInfo = alertLookupList.Where(c => c.AlertSourceID.Equals(Convert.ToInt32(AlertSource.BaseUnit))).FirstOrDefault();
                }

                if (alertInfo == null)
                {
                    alertInfo = alertLookupList.Where(c => c.MakeID.Equals(MakeID) && c.AlertSourceID.Equals(Convert.ToInt32(AlertSource.Universal))).FirstOrDefault();
                }

                //if alert information is not found
                if (alertInfo == null)
                {
                    //get default repair reason
                    TLRepairReasonInfo repairReasonInfo = TLRepairReasonInfo.GetInfo(Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.AlertRepairReason).Value));

                    // A pending repair is created only when DefaultRequestReturnToEngnieering is
                    // "1" and AlertRepairStatus has a value; that value is passed as the repair
                    // group component action.
                    if (ApplicationSettingsInfo.GetInfo(ApplicationSetting.DefaultRequestReturnToEngnieering).Value.Equals("1"))
                    {
                        ApplicationSettingsInfo pendingRepairStatus = ApplicationSettingsInfo.GetInfo(ApplicationSetting.AlertRepairStatus);
                        if (!string.IsNullOrEmpty(pendingRepairStatus.Value))
                        {
                            //create pending repair
                            var pendingRepair = SavePendingRepair(Convert.ToInt32(pendingRepairStatus.Value), repairReasonInfo.RepairReasonID, repairReasonInfo.IsBillable, repairReasonInfo.RepairScheduleID);

                            //update pending repair id
                            PendingRepairID = pendingRepair.PendingRepairID;
                        }
                    }

                    // add alert to alert look up and mapping with default repair reason
                    AddAlertPreviouslyImported(repairReasonInfo);
                }
            }
            return alertInfo;
        }

        /// <summary>
        /// Registers the unknown code as a universal lookup entry for this make with no automatic
        /// actions, plus a repair mapping that carries only the default reason, schedule and
        /// billing values.
        /// </summary>
        private void AddAlertPreviouslyImported(TLRepairReasonInfo repairReasonInfo)
        {
            var _alertLookup = AlertLookup.NewAlertLookup();
            _alertLookup.AlertCode = AlertCode;
            _alertLookup.AlertDescription = Description;
            _alertLookup.AlertSourceID = Convert.ToInt32(AlertSource.Universal);
            _alertLookup.IsAutoCreateRepair = false;
            _alertLookup.IsServiceItem = false;
            _alertLookup.IsHistoryItem = false;
            _alertLookup.MakeID = MakeID;
            _alertLookup.RequestUrgencyID = 0;
            // Save returns the saved instance, whose AlertCodeID the repair mapping needs.
            _alertLookup = _alertLookup.Save();

            var _alertRepairMapping = AlertRepairMapping.NewAlertRepairMapping();
            _alertRepairMapping.AlertCodeID = _alertLookup.AlertCodeID;
            _alertRepairMapping.RepairGroupID = 0;
            _alertRepairMapping.RepairGroupComponentID = 0;
            _alertRepairMapping.RepairGroupComponentActionID = 0;
            _alertRepairMapping.RepairReasonID = repairReasonInfo.RepairReasonID;
            _alertRepairMapping.RepairScheduleID = repairReasonInfo.RepairScheduleID;
            _alertRepairMapping.IsBillable = repairReasonInfo.IsBillable;
            _alertRepairMapping.Save();
        }

        /// <summary>
        /// Perform action to lookup repair mapping
        /// </summary>
        /// <param name="alertLookupInfo"></param>
        private void PerformActionOnAlert(AlertLookupInfo alertLookupInfo)
        {
            // Records the matched entry and fills Description from it only when the import gave
            // none.
            AlertCodeID = alertLookupInfo.AlertCodeID;
            Description = string.IsNullOrEmpty(Description) ? alertLookupInfo.AlertDescription : Description;

            // check action to be performed as per mapping as pending repair or service item or alert history
            if (alertLookupInfo.IsAutoCreateRepair)
            {
                //check mapping
                AlertRepairMappingInfo alertRepairMappingInfo = null;
                try
                {
                    alertRepairMappingInfo = AlertRepairMappingInfo.GetAlertCodeMapping(alertLookupInfo.AlertCodeID);
                }
                catch (Exception ex)
                {
                    var exceptionHandler = new Application.Common.ExceptionHandler();
                    exceptionHandler.HandleException(ex, Common.StringResources.GeneralException);
                }

                // A repair is created only when a mapping exists and names a repair group
                // component action; the reason comes from the AlertRepairReason setting, and the
                // priority comes from the lookup entry.
                if (alertRepairMappingInfo != null && alertRepairMappingInfo.AlertCodeID > 0 && alertRepairMappingInfo.RepairGroupComponentActionID > 0)
                {
                    TLRepairReasonInfo repairReasonInfo = TLRepairReasonInfo.GetInfo(Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.AlertRepairReason).Value));
                    //add new pending repair

                    var pendingRepair = SavePendingRepair(alertRepairMappingInfo.RepairGroupComponentActionID, repairReasonInfo.RepairReasonID, repairReasonInfo.IsBillable, repairReasonInfo.RepairScheduleID, alertLookupInfo.PriorityID);
                    if (pendingRepair != null && pendingRepair.PendingRepairID > 0)
                    {
                        PendingRepairID = pendingRepair.PendingRepairID;
                    }
                }
            }
            else if (alertLookupInfo.IsServiceItem)
            {
                //check mapping
                AlertRepairMappingInfo alertRepairMappingInfo = AlertRepairMappingInfo.GetAlertCodeMapping(alertLookupInfo.AlertCodeID);
                // A service item is created even without a mapping, and the action stays 0 in that
                // case.
                int RGCA = 0;
                if (alertRepairMappingInfo != null && alertRepairMappingInfo.AlertCodeID > 0)
                {
                    RGCA = alertRepairMappingInfo.RepairGroupComponentActionID;
                }

                // SaveServiceItem returns null when the asset already has a pending repair with
                // the same action, so RequestID is left unchanged then.
                Request request = SaveServiceItem(alertLookupInfo.RequestUrgencyID, RGCA);
                if (request != null && request.RequestID > 0)
                {
                    RequestID = request.RequestID;
                }
            }
            else if (alertLookupInfo.IsHistoryItem)
            {
                IsAssetHistory = true;
            }
        }
        /// <summary>
        /// Send notification if there is repair mapping with send notification true
        /// </summary>
        private void SendNotification(AlertLookupInfo alertLookupInfo)
        {
            try
            {
                // Builds the notification texts from either the template body or the code's own
                // message, replaces the tokens and sends an SMS (when enabled) and an email;
                // errors are handled and swallowed.
                AlertNotificationMessageInfo alertNotification = AlertNotificationMessageInfo.GetInfo(alertLookupInfo.AlertCodeID);

                string alertEmailBody = string.Empty;
                string alertWebNotification = string.Empty;
                string alertSmsNotification = string.Empty;

                var autoEmailTemplate = IXLATOAutoEmailTemplateInfo.GetInfo(StringResources.AlertAutoNotification);
                var autoEmailTemplateBody = AutoEmailTemplateBodyInfo.GetInfoOfExistTemplate(autoEmailTemplate.AutoEmailTemplateID);

                string tokenUrgency = "[Urgency]";
                string tokenAssetNumber = "[Asset Number]";
                string tokenAlertDescription = "[Alert Code Description]";
                // Nothing is sent when the code has no notification message, that is when
                // AlertCodeID is 0.
                if (alertNotification.AlertCodeID > 0)
                {
                    // With a template body, the email and the SMS share its message and the web
                    // text stays empty.
                    if (alertNotification.AutoEmailTemplateBodyID > 0)
                    {
                        alertEmailBody = autoEmailTemplateBody.Message;
                        alertSmsNotification = autoEmailTemplateBody.Message;
                    }
                    else
                    {
                        // Without a template, the message is split at "[Asset Number].", for
                        // example "Fault on [Asset Number]. See [Alert Code Description]" gives
                        // the email body "Fault on [Asset Number]." and the web text " See [Alert
                        // Code Description]".
                        string[] generalMessage = alertNotification.Message.Split(new string[] { "[Asset Number]." }, StringSplitOptions.None);

                        if (generalMessage != null)
                        {
                            if (generalMessage.Any())
                            {
                                alertEmailBody = string.Format("{0} {1}.", generalMessage[0].Trim(), tokenAssetNumber);
                                alertWebNotification = generalMessage.Length > 1 ? generalMessage[1] : string.Empty;
                                alertSmsNotification = alertNotification.Message;
                            }

                        }
                    }

                    // A lookup entry without a description uses the default notification text for
                    // the description token.
                    string alertDescription = alertLookupInfo.AlertDescription;
                    if (string.IsNullOrEmpty(alertLookupInfo.AlertDescription))
                        alertDescription = StringResources.AlertAutoNotificationDefaultMessage;

                    if (!string.IsNullOrEmpty(alertWebNotification))
                    {
                        alertWebNotification = alertWebNotification.Replace(tokenAlertDescription, alertDescription);
                    }

                    // Urgency uses the request urgency text when present, otherwise the priority
                    // text.
                    alertEmailBody = alertEmailBody.Replace(tokenUrgency, !string.IsNullOrWhiteSpace(alertLookupInfo.RequestUrgencyDesc) ? alertLookupInfo.RequestUrgencyDesc : alertLookupInfo.PriorityDesc);
                    alertEmailBody = alertEmailBody.Replace(tokenAssetNumber, AssetNumber);
                    alertEmailBody = alertEmailBody.Replace(tokenAlertDescription, alertDescription);

                    // SMS goes out only when EnableSmsAlertNotificationFACA is "1"; its text is
                    // cut to its first 160 characters after the tokens are replaced.
                    if (ApplicationSettingsInfo.GetInfo(ApplicationSetting.EnableSmsAlertNotificationFACA).Value.Equals("1"))
                    {
                        alertSmsNotification = alertSmsNotification.Replace(tokenUrgency, !string.IsNullOrWhiteSpace(alertLookupInfo.RequestUrgencyDesc) ? alertLookupInfo.RequestUrgencyDesc : alertLookupInfo.PriorityDesc);
                        alertSmsNotification = alertSmsNotification.Replace(tokenAssetNumber, AssetNumber);
                        alertSmsNotification = alertSmsNotification.Replace(tokenAlertDescription, alertDescription);

                        if (alertSmsNotification.Length > 160)
                        {
                            alertSmsNotification = alertSmsNotification.Substring(0, 160);
                        }

                        NotificationHelper.SendNotifications(
                                                    AssetID,
                                                    AssetNumber,
                                                    AssetOrganization,
                                                    Common.NotificationCategory.Asset,
                                                    Common.NotificationCategoryType.SMS,
                                                    autoEmailTemplateBody.AutoEmailTemplateID,
                                                    alertSmsNotification,
                                                    autoEmailTemplateBody.EmailFrom);
                    }

                    // The email is always sent once a message exists, with the web text as the
                    // message and the filled email body.
                    NotificationHelper.SendNotifications(
                        AssetID,
                        AssetNumber,
                        AssetOrganization,
                        Common.NotificationCategory.Asset,
                        Common.NotificationCategoryType.Email,
                        autoEmailTemplateBody.AutoEmailTemplateID,
                        alertWebNotification,
                        autoEmailTemplateBody.EmailFrom,
                        alertEmailBody);
                }
            }
            catch (Exception ex)
            {
                var exceptionHandler = new Application.Common.ExceptionHandler();
                exceptionHandler.HandleException(ex, Common.StringResources.GeneralException);
            }
        }

        /// <summary>
        /// Save new pending repair
        /// </summary>
        /// <param name="repairGroupComponentActionID"></param>
        /// <param name="repairReasonID"></param>
        /// <param name="isBillable"></param>
        /// <returns></returns>
        private PendingRepair SavePendingRepair(int repairGroupComponentActionID, int repairReasonID, bool isBillable, int repairScheduleID, int? priorityID = null)
        {
            PendingRepair pendingRepair = PendingRepair.NewPendingRepair();
            pendingRepair.RepairGroupComponentActionID = repairGroupComponentActionID;

            ApplicationSettingsInfo defaultMaintenanceShopSettings = null;

            try
            {
                // Shop choice: the AlertRepairMaintenanceShop setting when it has a value,
                // otherwise the shop whose name equals AssetMaintenanceShop; on error the shop is
                // left unset and the repair is still saved.
                defaultMaintenanceShopSettings = ApplicationSettingsInfo.GetInfo(ApplicationSetting.AlertRepairMaintenanceShop);

                if (defaultMaintenanceShopSettings != null && !string.IsNullOrEmpty(defaultMaintenanceShopSettings.Value))
                {
                    pendingRepair.MaintShopID = Convert.ToInt32(defaultMaintenanceShopSettings.Value);
                }
                else if (!string.IsNullOrWhiteSpace(AssetMaintenanceShop))
                {
                    var maintShopInfo = TLMaintShopInfoList.GetInfoList().FirstOrDefault(f => f.MaintShop == AssetMaintenanceShop);
                    if (maintShopInfo != null)
                    {
                        pendingRepair.MaintShopID = maintShopInfo.MaintShopID;
                    }
                }
            }
            catch (Exception ex)
            {
                var exceptionHandler = new Application.Common.ExceptionHandler();
                exceptionHandler.HandleException(ex, Common.StringResources.GeneralException);
            }

            pendingRepair.RepairReasonID = repairReasonID;
            pendingRepair.IsBillable = isBillable;
            pendingRepair.RepairScheduleID = repairScheduleID;
            pendingRepair.LaborStandardID = null;

            if (priorityID.GetValueOrDefault(0) != 0)
            {
                pendingRepair.PriorityID = priorityID;
            }
            else
            {
                pendingRepair.PriorityID = null;
            }

            pendingRepair.RecallNumber = null;
            pendingRepair.IsFromAlertImport = true;

            // Exactly one asset row, for this alert's asset, is attached with no schedule or
            // assignment.
            var pendingRepairAsset = PendingRepairAsset.NewChildPendingRepairAsset();
            pendingRepairAsset.AssetID = AssetID;
            pendingRepairAsset.EstimatedStartDate = null;
            pendingRepairAsset.IsCompleted = false;
            pendingRepairAsset.RepairID = null;
            pendingRepairAsset.PersonID = null;
            pendingRepairAsset.TechnicianID = null;
            pendingRepairAsset.ShiftID = null;
            pendingRepairAsset.EstimatedHours = null;
            pendingRepair.PendingRepairAssetList.Add(pendingRepairAsset);

            // Save returns the persisted instance carrying the new PendingRepairID, which the
            // callers read.
            pendingRepair = pendingRepair.Save();

            return pendingRepair;
        }

        /// <summary>
        /// Save new service item
        /// </summary>
        /// <param name="requestUrgencyID"></param>
        /// <param name="repairGroupComponentActionID"></param>
        /// <returns></returns>
        private Request SaveServiceItem(int requestUrgencyID, int repairGroupComponentActionID)
        {

            //new service item
            Request request = Request.NewRequest(AssetID);
            request.AssetID = AssetID;

            ApplicationSettingsInfo defaultMaintenanceShopSettings = null;
            try
            {
                // Same shop choice as in SavePendingRepair, with errors handled and the shop left
                // unset.
                defaultMaintenanceShopSettings = ApplicationSettingsInfo.GetInfo(ApplicationSetting.AlertRepairMaintenanceShop);
                if (defaultMaintenanceShopSettings != null && !string.IsNullOrEmpty(defaultMaintenanceShopSettings.Value))
                {
                    request.MaintShopID = Convert.ToInt32(defaultMaintenanceShopSettings.Value);
                }
                else if (!string.IsNullOrWhiteSpace(AssetMaintenanceShop))
                {
                    var maintShopInfo = TLMaintShopInfoList.GetInfoList().FirstOrDefault(f => f.MaintShop == AssetMaintenanceShop);
                    if (maintShopInfo != null)
                    {
                        request.MaintShopID = maintShopInfo.MaintShopID;
                    }
                }
                
            }
            catch (Exception ex)
            {
                var exceptionHandler = new Application.Common.ExceptionHandler();
                exceptionHandler.HandleException(ex, Common.StringResources.GeneralException);
            }

            request.RequestDate = Function.GetCurrentLocalDate();
            // Names are split on single spaces and the first two words are used; for example "A B
            // C" gives first name "A" and last name "B". Without RequestName the current user's
            // name and email are used, or empty values when no user is found.
            if (!string.IsNullOrWhiteSpace(RequestName))
            {
                var names = RequestName.Split(' ');
                request.FirstName = RequestName.Split(' ')[0];
                if (names.Length > 1)
                {
                    request.LastName = RequestName.Split(' ')[1];
                }
            }
            else
            {
                var userInfo = UserInfo.GetUserInfoPartial(((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
                if (userInfo != null)
                {
                    var fullNames = userInfo.FullName.Split(' ');
                    request.FirstName = userInfo.FullName.Split(' ')[0];
                    if (fullNames.Length > 1)
                    {
                        request.LastName = userInfo.FullName.Split(' ')[1];
                    }
                    request.Email = userInfo.Email;
                }
                else
                {
                    request.FirstName = string.Empty;
                    request.LastName = string.Empty;
                    request.Email = string.Empty;
                }
            }

            request.Phone = string.Empty;
            request.IsLoaner = false;
            request.Comment = Description;
            request.RequestUrgencyID = requestUrgencyID;

            PendingRepairInfoList lstCurrentPendingRepair = null;

            try
            {
                // If the pending repair list cannot be loaded the error is handled, the list stays
                // null and the duplicate check below is skipped.
                lstCurrentPendingRepair = PendingRepairInfoList.GetInfoList(AssetID, false);
            }
            catch (Exception ex)
            {
                new FASTER.Application.Common.ExceptionHandler().HandleException(ex, StringResources.GeneralException);
            }

            // Duplicate guard: only applies when an action is known, and returns null before the
            // request is saved.
            if (repairGroupComponentActionID > 0 && lstCurrentPendingRepair != null && lstCurrentPendingRepair.Where(pendingRepair => pendingRepair.RepairGroupComponentActionID == repairGroupComponentActionID).Any())
            {
                return null;
            }

            // The request is saved first because the service line needs its generated RequestID.
            request = request.Save();

            //request service
            RequestOtherService requestService = RequestOtherService.NewRequestOtherService(false);
            requestService.RequestID = request.RequestID;
            requestService.OtherServiceDesc = Description;
            requestService.IsPending = false;
            requestService.Save();

            return request;
        }

        #endregion
    }
}
