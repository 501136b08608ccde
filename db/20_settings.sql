-- Application settings (faster.ApplicationSettings): ApplicationSettingsInfo.GetInfo,
-- ApplicationSettings.GetBySetting/Save, ApplicationSettingsList, ApplicationSettingsInfoList.
-- Setting = the member name of FASTER.Application.Common.ApplicationSetting,
-- ApplicationSettingID = member value + 1. Flags hold 'True'/'False'.

USE faster;

CREATE TABLE ApplicationSettings (
    ApplicationSettingID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Setting VARCHAR(100) NOT NULL,
    Value VARCHAR(4000) NULL,
    FriendlyName VARCHAR(255) NULL,
    SettingDesc VARCHAR(1000) NULL,
    DomainID INT NOT NULL DEFAULT 8,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_ApplicationSettings_Setting (Setting)
);

DELIMITER //

-- One setting by name, or the settings of a domain, or all of them.
CREATE PROCEDURE ApplicationSettingsGet(IN p_Setting VARCHAR(100), IN p_DomainID INT)
BEGIN
    SELECT ApplicationSettingID, Setting, Value, FriendlyName, SettingDesc, DomainID, ModifiedUserID, ModifiedDate
      FROM faster.ApplicationSettings
     WHERE (p_Setting IS NULL OR Setting = p_Setting)
       AND (p_DomainID IS NULL OR DomainID = p_DomainID)
     ORDER BY Setting;
END //

CREATE PROCEDURE ApplicationSettingsUpdate(IN p_ApplicationSettingID INT, OUT p_ModifiedDate DATETIME, IN p_Value VARCHAR(4000), IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    UPDATE faster.ApplicationSettings
       SET Value = p_Value, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE ApplicationSettingID = p_ApplicationSettingID;
END //

DELIMITER ;

INSERT INTO ApplicationSettings (ApplicationSettingID, Setting, Value, FriendlyName, DomainID) VALUES
    (1, 'AgeOfFleet', '10', 'Age Of Fleet', 8),
    (2, 'AutoAcquisitionNumber', 'False', 'Auto Acquisition Number', 8),
    (3, 'DepreciationMethod', '1', 'Depreciation Method', 8),
    (4, 'PmIsHierarchical', 'False', 'Pm Is Hierarchical', 8),
    (5, 'PmHierarchyHighestType', '0', 'Pm Hierarchy Highest Type', 8),
    (6, 'PmUseCurrent', 'False', 'Pm Use Current', 8),
    (7, 'PmUpdEarlyLate', 'False', 'Pm Upd Early Late', 8),
    (8, 'PmUpdEarlyLateCycle', '0', 'Pm Upd Early Late Cycle', 8),
    (9, 'TaxExempt', 'False', 'Tax Exempt', 8),
    (10, 'CostingMethod', '1', 'Costing Method', 8),
    (11, 'CyclicalDivisor', '12', 'Cyclical Divisor', 8),
    (12, 'CyclicalAllStorerooms', 'False', 'Cyclical All Storerooms', 8),
    (13, 'CyclicalIncludeNonStockParts', 'False', 'Cyclical Include Non Stock Parts', 8),
    (14, 'InvoicePriceVariationPercent', '0', 'Invoice Price Variation Percent', 8),
    (15, 'BarcodeLabelSize', '1', 'Barcode Label Size', 8),
    (16, 'BarcodeSelectedFieldStoreroomBin', 'False', 'Barcode Selected Field Storeroom Bin', 8),
    (17, 'BarcodeSelectedFieldPartName', 'False', 'Barcode Selected Field Part Name', 8),
    (18, 'BarcodeField', '0', 'Barcode Field', 8),
    (19, 'TransferParts', 'True', 'Transfer Parts', 8),
    (20, 'MergeParts', 'True', 'Merge Parts', 8),
    (21, 'ReassignParts', 'True', 'Reassign Parts', 8),
    (22, 'ReceiveParts', 'True', 'Receive Parts', 8),
    (23, 'PartCloseoutDays', '30', 'Part Closeout Days', 8),
    (24, 'TwsUsePinCode', 'False', 'Tws Use Pin Code', 8),
    (25, 'BusinessUnit', '', 'Business Unit', 8),
    (26, 'DocumentAuthorization', 'False', 'Document Authorization', 8),
    (27, 'AllowPartIssueWithUserProvidedCost', 'False', 'Allow Part Issue With User Provided Cost', 8),
    (28, 'BeginFiscalMonth', '7', 'Begin Fiscal Month', 8),
    (29, 'AllowNegativeLineItemBudgets', 'False', 'Allow Negative Line Item Budgets', 8),
    (30, 'CreateBillingAdjustmenttoAssetAutomatically', 'False', 'Create Billing Adjustmentto Asset Automatically', 8),
    (31, 'UseStatementAccountNumbers', 'False', 'Use Statement Account Numbers', 8),
    (32, 'PostReceivables', 'False', 'Post Receivables', 8),
    (33, 'MaintenanceBilledBy', '1', 'Maintenance Billed By', 8),
    (34, 'FuelBilledBy', '1', 'Fuel Billed By', 8),
    (35, 'SupportDefaultAccount', 'False', 'Support Default Account', 8),
    (36, 'DefaultBudgetID', '0', 'Default Budget ID', 8),
    (37, 'DefaultAccountID', '0', 'Default Account ID', 8),
    (38, 'DefaultBudgetYearID', '0', 'Default Budget Year ID', 8),
    (39, 'DefaultOrganization', 'MN', 'Default Organization', 8),
    (40, 'ProrateAssetCharges', 'False', 'Prorate Asset Charges', 8),
    (41, 'SmtpHostName', '127.0.0.1', 'Smtp Host Name', 8),
    (42, 'SmtpPort', '2525', 'Smtp Port', 8),
    (43, 'TestEmailID', 'admin@localhost', 'Test Email ID', 8),
    (44, 'DeliveryMethod', 'Network', 'Delivery Method', 8),
    (45, 'SmtpUsername', '', 'Smtp Username', 8),
    (46, 'SmtpPassword', '', 'Smtp Password', 8),
    (47, 'SmtpUseAuthenticatedEmails', 'False', 'Smtp Use Authenticated Emails', 8),
    (48, 'InstanceName', '', 'Instance Name', 8),
    (49, 'Schema', '', 'Schema', 8),
    (50, 'ADFSIssuerURL', '', 'ADFS Issuer URL', 8),
    (51, 'ADFSClientID', '', 'ADFS Client ID', 8),
    (52, 'ADFSFasterHostNameURL', '', 'ADFS Faster Host Name URL', 8),
    (53, 'IsADFSEnable', 'False', 'Is ADFS Enable', 8),
    (54, 'CustomerSiteName', 'Local', 'Customer Site Name', 8),
    (55, 'RemoveDomainSuffix', '', 'Remove Domain Suffix', 8),
    (56, 'InsertInvalidReading', 'False', 'Insert Invalid Reading', 8),
    (57, 'ManualTransactionEmployeeValidation', 'False', 'Manual Transaction Employee Validation', 8),
    (58, 'BarcodeSelectedFieldTransactionDate', 'False', 'Barcode Selected Field Transaction Date', 8),
    (59, 'ThresholdValue', '0', 'Threshold Value', 8),
    (60, 'ThresholdDurationType', '0', 'Threshold Duration Type', 8),
    (61, 'DefaultBarcodePrinter', '', 'Default Barcode Printer', 8),
    (62, 'MotorPoolIntegrated', 'False', 'Motor Pool Integrated', 8),
    (63, 'GlobalTimeZone', '1', 'Global Time Zone', 8),
    (64, 'ImportTimeZone', '1', 'Import Time Zone', 8),
    (65, 'IndirectLaborReason', '', 'Indirect Labor Reason', 8),
    (66, 'MinimumAppointmentAdvanceHours', '0', 'Minimum Appointment Advance Hours', 8),
    (67, 'AuthenticationMode', '1', 'Authentication Mode', 8),
    (68, 'LdapUsername', '', 'Ldap Username', 8),
    (69, 'LdapPassword', '', 'Ldap Password', 8),
    (70, 'LdapUserGroup', '', 'Ldap User Group', 8),
    (71, 'ReportViewerDomain', '', 'Report Viewer Domain', 8),
    (72, 'ReportViewerPassword', '', 'Report Viewer Password', 8),
    (73, 'ReportViewerUser', '', 'Report Viewer User', 8),
    (74, 'DisplayServerDetails', 'False', 'Display Server Details', 8),
    (75, 'BeginFYReadingReset', 'False', 'Begin FY Reading Reset', 8),
    (76, 'PasswordStrength', 'False', 'Password Strength', 8),
    (77, 'IntegrationServerHostName', '127.0.0.1', 'Integration Server Host Name', 8),
    (78, 'IntegrationServerPort', '0', 'Integration Server Port', 8),
    (79, 'WebApplicationHostingScenario', '0', 'Web Application Hosting Scenario', 8),
    (80, 'AlertRepairReason', '', 'Alert Repair Reason', 8),
    (81, 'AlertCreateRepairNewCode', 'False', 'Alert Create Repair New Code', 8),
    (82, 'AlertDefaultRepair', '', 'Alert Default Repair', 8),
    (83, 'DefaultAlertMaintenanceShop', 'MN', 'Default Alert Maintenance Shop', 8),
    (84, 'EnableTextMessaging', 'False', 'Enable Text Messaging', 8),
    (85, 'EnableSaeAlertMapping', 'False', 'Enable Sae Alert Mapping', 8),
    (86, 'DataModelPartitionSize', '0', 'Data Model Partition Size', 8),
    (87, 'ServiceUserUsername', 'admin', 'Service User Username', 8),
    (88, 'FasterWebUrl', 'http://127.0.0.1/', 'Faster Web Url', 8),
    (89, 'TwsUrl', 'http://127.0.0.1/', 'Tws Url', 8),
    (90, 'FasterWebApiUrl', 'FASTERWebApi', 'Faster Web Api Url', 8),
    (91, 'CustomReportDevelopmentFolderPath', '', 'Custom Report Development Folder Path', 8),
    (92, 'RdpFolderPath', '', 'Rdp Folder Path', 8),
    (93, 'CustomReportDevelopmentApplicationsHostingScenario', '0', 'Custom Report Development Applications Hosting Scenario', 8),
    (94, 'AllowUserToLaunchMicrosoftReportBuilder', 'False', 'Allow User To Launch Microsoft Report Builder', 8),
    (95, 'MicrosoftReportBuilderFileName', '', 'Microsoft Report Builder File Name', 8),
    (96, 'AllowUserToLaunchMicrosoftPowerBi', 'False', 'Allow User To Launch Microsoft Power Bi', 8),
    (97, 'MicrosoftPowerBiFileName', '', 'Microsoft Power Bi File Name', 8),
    (98, 'CustomReportDevelopmentSchedule', '', 'Custom Report Development Schedule', 8),
    (99, 'CustomReportDevelopmentBackupFrequency', '0', 'Custom Report Development Backup Frequency', 8),
    (100, 'CustomReportDevelopmentTimeToInitiateBackup', '', 'Custom Report Development Time To Initiate Backup', 8),
    (101, 'CustomReportDevelopmentNumberOfBackupsToRetain', '0', 'Custom Report Development Number Of Backups To Retain', 8),
    (102, 'SMTPEnableSSL', 'False', 'SMTP Enable SSL', 8),
    (103, 'GenerateHistoricalWorkOrderBarCodeStatus', '0', 'Generate Historical Work Order Bar Code Status', 8),
    (104, 'SolutionStatementsUrl', '', 'Solution Statements Url', 8),
    (105, 'SsisProjectsFilePath', '', 'Ssis Projects File Path', 8),
    (106, 'CertificateName', '', 'Certificate Name', 8),
    (107, 'CumulativeUpdate', '', 'Cumulative Update', 8),
    (108, 'IncludeMotorPoolInBilling', 'False', 'Include Motor Pool In Billing', 8),
    (109, 'PlannedIndirectLaborRepairReason', '', 'Planned Indirect Labor Repair Reason', 8),
    (110, 'RepairLevelToCompare', '0', 'Repair Level To Compare', 8),
    (111, 'RepairDaysToReview', '0', 'Repair Days To Review', 8),
    (112, 'IntegrationAddonsSolutionStatementUrl', '', 'Integration Addons Solution Statement Url', 8),
    (113, 'IntegrationMessageMaxLength', '4000', 'Integration Message Max Length', 8),
    (114, 'EnableAverageLaborTimeCalculation', 'False', 'Enable Average Labor Time Calculation', 8),
    (115, 'AverageLaborTimeGrouping', '0', 'Average Labor Time Grouping', 8),
    (116, 'NumberOfRepairsToInclude', '0', 'Number Of Repairs To Include', 8),
    (117, 'BufferTimePercentage', '0', 'Buffer Time Percentage', 8),
    (118, 'AutomationSPApiCommandTimeOut', '30', 'Automation SP Api Command Time Out', 8),
    (119, 'AutomaticallySetBeginFYReadings', 'False', 'Automatically Set Begin FY Readings', 8),
    (120, 'FasterUserNameForAutomatedBeginFYMeterReadings', 'admin', 'Faster User Name For Automated Begin FY Meter Readings', 8),
    (121, 'EnableAuthenticationProvider', 'False', 'Enable Authentication Provider', 8),
    (122, 'AuthenticationProviderApiIdentifier', '', 'Authentication Provider Api Identifier', 8),
    (123, 'AuthenticationProviderClientIdentifier', '', 'Authentication Provider Client Identifier', 8),
    (124, 'AuthenticationProviderApplicationHostName', '', 'Authentication Provider Application Host Name', 8),
    (125, 'AuthenticationProviderOrganizationID', '', 'Authentication Provider Organization ID', 8),
    (126, 'AuthenticationProviderMiddlewareAPI', '', 'Authentication Provider Middleware API', 8),
    (127, 'AuthenticationProviderM2MClientIdentifier', '', 'Authentication Provider M2 M Client Identifier', 8),
    (128, 'AuthenticationProviderM2MClientSecret', '', 'Authentication Provider M2 M Client Secret', 8),
    (129, 'IdentityProviderDomains', '', 'Identity Provider Domains', 8),
    (130, 'AuthenticationProviderConnectionName', '', 'Authentication Provider Connection Name', 8),
    (131, 'AuthenticationProviderAPIAudience', '', 'Authentication Provider API Audience', 8),
    (132, 'PowerBIApplicationID', '', 'Power BI Application ID', 8),
    (133, 'PowerBIApplicationSecret', '', 'Power BI Application Secret', 8),
    (134, 'PowerBITenantID', '', 'Power BI Tenant ID', 8),
    (135, 'PowerBIWorkspaceID', '', 'Power BI Workspace ID', 8),
    (136, 'HistoricalDataToBeConsideredForAddOnBICharts', '0', 'Historical Data To Be Considered For Add On BI Charts', 8),
    (137, 'AddOnReportDevelopmentFolderPath', '', 'Add On Report Development Folder Path', 8),
    (138, 'ShowEmailNotificationPopupInTws', 'False', 'Show Email Notification Popup In Tws', 8),
    (139, 'Account', '', 'Account', 8),
    (140, 'AlertRepairMaintenanceShop', '', 'Alert Repair Maintenance Shop', 8),
    (141, 'AlertRepairStatus', '', 'Alert Repair Status', 8),
    (142, 'AllowHierarchicalPMRepair', 'False', 'Allow Hierarchical PM Repair', 8),
    (143, 'ApplicationURL', 'noreply@localhost', 'Application URL', 8),
    (144, 'BudgetNumber', '', 'Budget Number', 8),
    (145, 'BudgetYear', '', 'Budget Year', 8),
    (146, 'CostingMethodType', '1', 'Costing Method Type', 8),
    (147, 'DefaultRequestReturnToEngnieering', '0', 'Default Request Return To Engnieering', 8),
    (148, 'ENABLEWorkOrderDirectChargeIndividualAdjustments', 'False', 'ENABLE Work Order Direct Charge Individual Adjustments', 8),
    (149, 'EnableSmsAlertNotificationFACA', '0', 'Enable Sms Alert Notification FACA', 8),
    (150, 'FuelValidateEmployeeNumber', 'False', 'Fuel Validate Employee Number', 8),
    (151, 'IndirectLaborRepairReasonID', '0', 'Indirect Labor Repair Reason ID', 8),
    (152, 'MaintenanceScheduleJobStoredProcedureTimeoutInSeconds', '300', 'Maintenance Schedule Job Stored Procedure Timeout In Seconds', 8),
    (153, 'MaxLengthErrorLogSave', '4000', 'Max Length Error Log Save', 8),
    (154, 'NoReplyEmail', 'noreply@localhost', 'No Reply Email', 8),
    (155, 'Organization', '', 'Organization', 8),
    (156, 'OverrideFinancialAccountValidation', 'False', 'Override Financial Account Validation', 8),
    (157, 'PartCostingMethodID', '1', 'Part Costing Method ID', 8),
    (158, 'PartDefaultCostingMethod', '1', 'Part Default Costing Method', 8),
    (159, 'SqlServerRootLocal', '', 'Sql Server Root Local', 8),
    (160, 'UseAlertFromBaseUnitSupplier', 'False', 'Use Alert From Base Unit Supplier', 8);

-- ---------------------------------------------------------------------------------------------
-- Customer details (CustomerDetails, CustomerDetailsInfo, CustomerDetailsSettings) and the
-- configuration change log (ConfigurationChangeLog). The customer-detail procedures take their
-- parameters without the p_ prefix, as the code sends them (@Setting, @Value, @ModifiedUserID);
-- columns are therefore always qualified.
-- ---------------------------------------------------------------------------------------------

USE faster;

CREATE TABLE CustomerDetails (
    CustomerDetailsID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Setting VARCHAR(100) NOT NULL,
    Value VARCHAR(4000) NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_CustomerDetails_Setting (Setting)
);

CREATE TABLE ConfigurationChangeLog (
    ConfigurationChangeLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    SettingName VARCHAR(255) NOT NULL,
    SettingOriginalValue VARCHAR(4000) NULL,
    SettingNewValue VARCHAR(4000) NULL,
    ChangedDate DATETIME NOT NULL,
    ChangedUserID INT NOT NULL
);

DELIMITER //

CREATE PROCEDURE CustomerDetailsGet(IN Setting VARCHAR(100))
BEGIN
    SELECT cd.Setting, cd.Value FROM faster.CustomerDetails cd WHERE cd.Setting = Setting;
END //

CREATE PROCEDURE CustomerDetailsBySettingGet(IN Setting VARCHAR(100))
BEGIN
    SELECT cd.Setting, cd.Value, cd.ModifiedUserID, cd.CreatedDate, cd.ModifiedDate
      FROM faster.CustomerDetails cd WHERE cd.Setting = Setting;
END //

CREATE PROCEDURE CustomerDetailsUpdate(IN Value VARCHAR(4000), IN ModifiedUserID INT, IN Setting VARCHAR(100))
BEGIN
    UPDATE faster.CustomerDetails cd
       SET cd.Value = Value, cd.ModifiedUserID = COALESCE(ModifiedUserID, 0), cd.ModifiedDate = UTC_TIMESTAMP()
     WHERE cd.Setting = Setting;
END //

CREATE PROCEDURE ConfigurationChangeLogInsert(
    IN p_SettingName VARCHAR(255), IN p_SettingOriginalValue VARCHAR(4000), IN p_SettingNewValue VARCHAR(4000),
    IN p_ChangedDate DATETIME, IN p_ChangedUserID INT, OUT p_ConfigurationChangeLogID INT)
BEGIN
    INSERT INTO faster.ConfigurationChangeLog (SettingName, SettingOriginalValue, SettingNewValue, ChangedDate, ChangedUserID)
    VALUES (p_SettingName, p_SettingOriginalValue, p_SettingNewValue, COALESCE(p_ChangedDate, UTC_TIMESTAMP()), COALESCE(p_ChangedUserID, 0));
    SET p_ConfigurationChangeLogID = LAST_INSERT_ID();
END //

DELIMITER ;

-- The settings the code reads by name (billing and statements read the go-live date).
INSERT INTO CustomerDetails (Setting, Value) VALUES
    ('Go Live DB Created Date', '2000-01-01'),
    ('MotorPool Application Name', 'MotorPool');

-- ---------------------------------------------------------------------------------------------
-- Integration settings field mapping (ApplicationSettingsFieldMapping*, read by the fuel and
-- meter imports): the settings an integration takes, one row per configuration key, and the
-- value entered for each.
-- ---------------------------------------------------------------------------------------------

USE integration;

CREATE TABLE ApplicationSettingsFieldMapping (
    ApplicationSettingsFieldMappingID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IntegrationID INT NOT NULL,
    ConfigurationKeyID INT NOT NULL,
    KeyName VARCHAR(100) NOT NULL,
    DisplayValueName VARCHAR(255) NULL,
    FieldTypeID INT NOT NULL DEFAULT 1,
    DefaultKeyField VARCHAR(255) NULL,
    DefaultKeyValue VARCHAR(255) NULL,
    BusinessObjectName VARCHAR(255) NULL,
    IsEnable BOOLEAN NOT NULL DEFAULT 1,
    IsHidden BOOLEAN NOT NULL DEFAULT 0,
    IsEncrypted BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_ApplicationSettingsFieldMapping (IntegrationID, ConfigurationKeyID)
);

CREATE TABLE ApplicationSettingsFieldMappingValues (
    ApplicationSettingsFieldMappingValuesID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ApplicationSettingsFieldMappingID INT NOT NULL,
    Value VARCHAR(4000) NULL,
    UNIQUE KEY UX_ApplicationSettingsFieldMappingValues (ApplicationSettingsFieldMappingID)
);

DELIMITER //

-- The mappings of an integration with their values (a mapping without a value has none).
CREATE PROCEDURE ApplicationSettingsFieldMappingGet(IN p_IntegrationID INT)
BEGIN
    SELECT m.ApplicationSettingsFieldMappingID, m.ConfigurationKeyID, m.FieldTypeID, m.IntegrationID,
           m.DefaultKeyField, m.DefaultKeyValue, m.BusinessObjectName, m.IsEnable, m.IsHidden, m.IsEncrypted,
           m.DisplayValueName, m.KeyName, v.ApplicationSettingsFieldMappingValuesID, v.Value
      FROM integration.ApplicationSettingsFieldMapping m
      LEFT JOIN integration.ApplicationSettingsFieldMappingValues v
        ON v.ApplicationSettingsFieldMappingID = m.ApplicationSettingsFieldMappingID
     WHERE m.IntegrationID = p_IntegrationID
     ORDER BY m.ApplicationSettingsFieldMappingID;
END //

-- The values entered for an integration, optionally for one mapping.
CREATE PROCEDURE ApplicationSettingsFieldMappingValuesGet(IN p_IntegrationID INT, IN p_ApplicationSettingsFieldMappingID INT)
BEGIN
    SELECT v.ApplicationSettingsFieldMappingValuesID, m.IntegrationID, m.ConfigurationKeyID,
           v.ApplicationSettingsFieldMappingID, v.Value
      FROM integration.ApplicationSettingsFieldMappingValues v
      JOIN integration.ApplicationSettingsFieldMapping m
        ON m.ApplicationSettingsFieldMappingID = v.ApplicationSettingsFieldMappingID
     WHERE m.IntegrationID = p_IntegrationID
       AND (p_ApplicationSettingsFieldMappingID IS NULL OR v.ApplicationSettingsFieldMappingID = p_ApplicationSettingsFieldMappingID)
     ORDER BY v.ApplicationSettingsFieldMappingID;
END //

-- Sets the value of a mapping (adds it when the mapping has none yet).
CREATE PROCEDURE ApplicationSettingsFieldMappingValuesUpdate(IN p_ApplicationSettingsFieldMappingID INT, IN p_Value VARCHAR(4000))
BEGIN
    INSERT INTO integration.ApplicationSettingsFieldMappingValues (ApplicationSettingsFieldMappingID, Value)
    SELECT m.ApplicationSettingsFieldMappingID, p_Value
      FROM integration.ApplicationSettingsFieldMapping m
     WHERE m.ApplicationSettingsFieldMappingID = p_ApplicationSettingsFieldMappingID
    ON DUPLICATE KEY UPDATE Value = VALUES(Value);
END //

DELIMITER ;

-- The fuel import integration (1): the file settings it reads (keys = CFI_ApplicationSettings).
INSERT INTO ApplicationSettingsFieldMapping (ApplicationSettingsFieldMappingID, IntegrationID, ConfigurationKeyID, KeyName, DisplayValueName, FieldTypeID) VALUES
    (1, 1, 1, 'FileLocation', 'File Location', 1),
    (2, 1, 23, 'FileNamePrefix', 'File Name Prefix', 1);
