-- Integrations (integration schema, with the look-ups the integration classes read from the faster
-- schema): the integration catalogue (IntegrationInfo(List)), each integration's configuration
-- keys (IntegrationConfiguration(List), IntegrationConfigurationInfo(List)), its run schedule
-- (IntegrationSchedule, IntegrationSchedulerInfo), execution history (IntegrationExecutionHist,
-- IntegrationExecutionHistInfo), log (IntegrationLog, IntegrationLogInfo(List)), SSIS deployment
-- state (Ssis), the inventory import queue (InventoryImportQueue(List)) and the purchased add-on
-- keys (SerialKey, SerialKeyInfo(List), IXLATOAddOnKeyInfo) with the trigger switches of custom
-- database object add-ons (SerialKey.EnableTrigger/DisableTrigger). Dates are stored in UTC.
-- The add-on catalogue (IXLATOAddOnKey) ships empty: no add-on is registered here.

USE faster;

-- Status names carry spaces and '/', which IntegrationExecutionStatusIsExistsRule strips before it
-- matches the IntegrationExecutionStatus enum.
CREATE TABLE IF NOT EXISTS IXLATOIntegrationExecutionStatus (
    IntegrationExecutionStatusID INT NOT NULL PRIMARY KEY,
    IntegrationExecutionStatus VARCHAR(50) NOT NULL,
    UNIQUE KEY UX_IXLATOIntegrationExecutionStatus (IntegrationExecutionStatus)
);

INSERT INTO IXLATOIntegrationExecutionStatus (IntegrationExecutionStatusID, IntegrationExecutionStatus) VALUES
    (1, 'Success'), (2, 'Success With Errors'), (3, 'Failure'), (4, 'N/A'), (5, 'Launched'), (6, 'Started'),
    (7, 'In Progress'), (8, 'Exception'), (9, 'Success With Warnings'), (10, 'Stopped'), (11, 'Unknown');

CREATE TABLE IF NOT EXISTS IXLATOAddOnType (
    AddOnTypeID INT NOT NULL PRIMARY KEY,
    AddOnType VARCHAR(50) NOT NULL
);

INSERT INTO IXLATOAddOnType (AddOnTypeID, AddOnType) VALUES
    (1, 'Add-On'), (2, 'Integration'), (3, 'API'), (4, 'Report'), (5, 'Motor Pool Report'), (6, 'BI Chart'),
    (7, 'Custom Database Object');

-- Add-ons that may be purchased, with the key each one is registered under.
CREATE TABLE IF NOT EXISTS IXLATOAddOnKey (
    AddOnKeyID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IntegrationName VARCHAR(100) NOT NULL,
    Description VARCHAR(255) NULL,
    SerialKey VARCHAR(100) NOT NULL,
    IsPurchased BOOLEAN NOT NULL DEFAULT 0,
    AddOnTypeID INT NOT NULL,
    UNIQUE KEY UX_IXLATOAddOnKey_Name (IntegrationName)
);

-- Registered add-on keys; Desc names the add-on (an integration's name for integration keys).
CREATE TABLE IF NOT EXISTS SerialKey (
    SerialKeyID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    `Desc` VARCHAR(100) NOT NULL,
    SerialKey VARCHAR(100) NOT NULL DEFAULT '',
    AddOnTypeID INT NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_SerialKey_Desc (`Desc`)
);

USE integration;

CREATE TABLE IXLATOIntegrationApplicationType (
    IntegrationApplicationTypeID INT NOT NULL PRIMARY KEY,
    IntegrationApplicationType VARCHAR(50) NOT NULL
);

INSERT INTO IXLATOIntegrationApplicationType (IntegrationApplicationTypeID, IntegrationApplicationType) VALUES
    (1, 'InProduct'), (2, 'Web'), (3, 'Console'), (4, 'Clover'), (5, 'REST'), (6, 'AutomaticManualExecution'),
    (7, 'SSIS'), (8, 'Customization_Console'), (9, 'Customization_SSIS'), (10, 'Customization_Web'),
    (11, 'WindowsService'), (12, 'CustomExport');

CREATE TABLE IXLATOIntegrationLogLevel (
    IntegrationLogLevelID INT NOT NULL PRIMARY KEY,
    IntegrationLogLevel VARCHAR(11) NOT NULL
);

INSERT INTO IXLATOIntegrationLogLevel (IntegrationLogLevelID, IntegrationLogLevel) VALUES
    (1, 'Information'), (2, 'Error'), (3, 'Warning'), (4, 'Debug'), (5, 'Low');

CREATE TABLE IXLATOIntegrationLogMessageType (
    IntegrationLogMessageTypeID INT NOT NULL PRIMARY KEY,
    IntegrationLogMessageType VARCHAR(20) NOT NULL
);

INSERT INTO IXLATOIntegrationLogMessageType (IntegrationLogMessageTypeID, IntegrationLogMessageType) VALUES
    (1, 'Summary'), (2, 'Detail'), (3, 'CustomMessage'), (4, 'DontSaveFile'), (5, 'Error'), (6, 'Import'),
    (7, 'Log'), (8, 'Nothing'), (9, 'Process'), (10, 'Request'), (11, 'Technical');

-- The catalogue ships with the product; the code reads it and never adds to it.
CREATE TABLE Integration (
    IntegrationID INT NOT NULL PRIMARY KEY,
    IntegrationName VARCHAR(100) NOT NULL,
    Description VARCHAR(500) NULL,
    IntegrationType VARCHAR(50) NULL,
    IntegrationExecutionMode VARCHAR(50) NULL,
    IntegrationErrorMechanism VARCHAR(50) NULL,
    IntegrationApplicationTypeID INT NOT NULL,
    IntegrationURL VARCHAR(500) NULL,
    IntegrationSetupURL VARCHAR(500) NULL,
    DocumentationPath VARCHAR(500) NULL,
    ExecutePath VARCHAR(500) NULL,
    ExecutionStatusPath VARCHAR(500) NULL,
    FuelVendorID INT NULL,
    LogError BOOLEAN NOT NULL DEFAULT 1,
    EffectiveClassName VARCHAR(255) NULL,
    IsConcurrentExecution BOOLEAN NOT NULL DEFAULT 0,
    ProjectFileName VARCHAR(255) NULL,
    TimeZoneID VARCHAR(100) NULL,
    UNIQUE KEY UX_Integration_Name (IntegrationName),
    CONSTRAINT FK_Integration_ApplicationType FOREIGN KEY (IntegrationApplicationTypeID)
        REFERENCES IXLATOIntegrationApplicationType (IntegrationApplicationTypeID)
);

INSERT INTO Integration (IntegrationID, IntegrationName, Description, IntegrationType, IntegrationExecutionMode,
    IntegrationErrorMechanism, IntegrationApplicationTypeID, ExecutePath, LogError, ProjectFileName) VALUES
    (1, 'Work Order Export', 'Exports closed work orders to the finance system', 'Export', 'Scheduled', 'Log', 2,
        'http://127.0.0.1/Integrations/WorkOrderExport', 1, NULL),
    (2, 'Parts Import', 'Imports part catalogue updates', 'Import', 'Scheduled', 'Log', 7,
        'PartsImport.dtsx', 1, 'PartsImport.ispac'),
    (3, 'Asset Meter Readings Import via XML', 'Imports asset meter readings from XML files', 'Import', 'Scheduled', 'Log', 1,
        NULL, 1, NULL);

CREATE TABLE ConfigurationKey (
    ConfigurationKeyID INT NOT NULL PRIMARY KEY,
    KeyName VARCHAR(100) NOT NULL,
    Description VARCHAR(255) NULL
);

INSERT INTO ConfigurationKey (ConfigurationKeyID, KeyName, Description) VALUES
    (1, 'ServerAddress', 'Address of the receiving server'),
    (2, 'UserName', 'User the integration signs in as'),
    (3, 'Password', 'Password of that user'),
    (4, 'ImportFolder', 'Folder the import reads'),
    (5, 'AllowFutureTransactions', 'Whether readings dated in the future are taken');

CREATE TABLE IntegrationConfiguration (
    IntegrationID INT NOT NULL,
    ConfigurationKeyID INT NOT NULL,
    ConfigurationKeyValue VARCHAR(4000) NULL,
    IsMandatory BOOLEAN NOT NULL DEFAULT 0,
    OrderIndex INT NOT NULL DEFAULT 0,
    IsProtected BOOLEAN NOT NULL DEFAULT 0,
    PRIMARY KEY (IntegrationID, ConfigurationKeyID),
    CONSTRAINT FK_IntegrationConfiguration_Integration FOREIGN KEY (IntegrationID) REFERENCES Integration (IntegrationID),
    CONSTRAINT FK_IntegrationConfiguration_Key FOREIGN KEY (ConfigurationKeyID) REFERENCES ConfigurationKey (ConfigurationKeyID)
);

INSERT INTO IntegrationConfiguration (IntegrationID, ConfigurationKeyID, ConfigurationKeyValue, IsMandatory, OrderIndex) VALUES
    (1, 1, '127.0.0.1', 1, 1), (1, 2, '', 1, 2), (2, 4, '', 1, 1), (3, 5, 'No', 0, 1);

CREATE TABLE IntegrationSchedule (
    IntegrationID INT NOT NULL PRIMARY KEY,
    JobKeyName VARCHAR(200) NULL,
    TriggerKeyName VARCHAR(200) NULL,
    GroupName VARCHAR(200) NULL,
    CronExpression VARCHAR(200) NULL,
    SchedulerFrequency VARCHAR(50) NULL,
    SchedulerTime DATETIME NULL,
    IsScheduledSun BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledMon BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledTue BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledWed BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledThu BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledFri BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledSat BOOLEAN NOT NULL DEFAULT 0,
    DayOfMonth VARCHAR(50) NULL,
    IsMisfireInstructionsHandled BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_IntegrationSchedule_Integration FOREIGN KEY (IntegrationID) REFERENCES Integration (IntegrationID)
);

CREATE TABLE IntegrationExecutionHist (
    IntegrationExecutionHistID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IntegrationID INT NOT NULL,
    IntegrationExecutionStatusID INT NOT NULL,
    FuelVendorID INT NULL,
    ExecutionDate DATETIME(6) NOT NULL,
    KEY IX_IntegrationExecutionHist_Integration (IntegrationID, ExecutionDate),
    CONSTRAINT FK_IntegrationExecutionHist_Integration FOREIGN KEY (IntegrationID) REFERENCES Integration (IntegrationID)
);

CREATE TABLE IntegrationLog (
    IntegrationLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IntegrationID INT NOT NULL,
    IntegrationLogLevelID INT NOT NULL,
    IntegrationLogMessageTypeID INT NOT NULL,
    Message LONGTEXT NOT NULL,
    TransactionData LONGTEXT NULL,
    LogDate DATETIME(6) NOT NULL,
    CONSTRAINT FK_IntegrationLog_Integration FOREIGN KEY (IntegrationID) REFERENCES Integration (IntegrationID),
    CONSTRAINT FK_IntegrationLog_Level FOREIGN KEY (IntegrationLogLevelID) REFERENCES IXLATOIntegrationLogLevel (IntegrationLogLevelID),
    CONSTRAINT FK_IntegrationLog_MessageType FOREIGN KEY (IntegrationLogMessageTypeID) REFERENCES IXLATOIntegrationLogMessageType (IntegrationLogMessageTypeID)
);

-- SSIS deployment state of an integration's project in the SSIS catalog.
CREATE TABLE Ssis (
    IntegrationID INT NOT NULL PRIMARY KEY,
    IsDeployed BOOLEAN NOT NULL DEFAULT 0,
    FolderName VARCHAR(128) NULL,
    CONSTRAINT FK_Ssis_Integration FOREIGN KEY (IntegrationID) REFERENCES Integration (IntegrationID)
);

INSERT INTO Ssis (IntegrationID, IsDeployed, FolderName) VALUES (2, 0, 'PartsImport');

CREATE TABLE InventoryImportQueue (
    QueueID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    InventoryImportTypeID INT NOT NULL,
    InventoryImportStatusID INT NOT NULL,
    SapStoreRoom VARCHAR(50) NULL,
    Payload LONGTEXT NOT NULL,
    ErrorMessage VARCHAR(4000) NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_InventoryImportQueue_Status (InventoryImportStatusID, QueueID)
);

DELIMITER //

-- faster schema look-ups --------------------------------------------------------------------------

CREATE PROCEDURE IF NOT EXISTS faster.IXLATOIntegrationExecutionStatusGet(IN p_IntegrationExecutionStatus VARCHAR(50))
BEGIN
    SELECT IntegrationExecutionStatusID, IntegrationExecutionStatus
      FROM faster.IXLATOIntegrationExecutionStatus
     WHERE p_IntegrationExecutionStatus IS NULL OR IntegrationExecutionStatus = p_IntegrationExecutionStatus
     ORDER BY IntegrationExecutionStatusID;
END //

CREATE PROCEDURE IF NOT EXISTS faster.IXLATOAddOnKeyGet(IN p_IntegrationName VARCHAR(100))
BEGIN
    SELECT AddOnKeyID, IntegrationName, Description, SerialKey, IsPurchased, AddOnTypeID
      FROM faster.IXLATOAddOnKey
     WHERE p_IntegrationName IS NULL OR IntegrationName = p_IntegrationName
     ORDER BY IntegrationName;
END //

-- Keys by id, by add-on (Desc) or by key text; all keys when none is given.
CREATE PROCEDURE IF NOT EXISTS faster.SerialKeyGet(IN p_SerialKeyID INT, IN p_Desc VARCHAR(100), IN p_SerialKey VARCHAR(100))
BEGIN
    SELECT s.SerialKeyID, s.`Desc`, s.`Desc` AS Description, s.`Desc` AS IntegrationName, s.SerialKey,
           s.AddOnTypeID, t.AddOnType, s.CreatedUserID, s.CreatedDate, s.ModifiedUserID, s.ModifiedDate
      FROM faster.SerialKey s
      JOIN faster.IXLATOAddOnType t ON t.AddOnTypeID = s.AddOnTypeID
     WHERE (p_SerialKeyID IS NULL OR s.SerialKeyID = p_SerialKeyID)
       AND (p_Desc IS NULL OR s.`Desc` = p_Desc)
       AND (p_SerialKey IS NULL OR s.SerialKey = p_SerialKey)
     ORDER BY s.`Desc`;
END //

CREATE PROCEDURE IF NOT EXISTS faster.SerialKeyInsert(
    IN p_Desc VARCHAR(100), IN p_SerialKey VARCHAR(100), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_CreatedUserID INT, IN p_AddOnTypeID INT, OUT p_CreatedDate DATETIME, OUT p_SerialKeyID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_SerialKeyID = (SELECT COALESCE(MAX(SerialKeyID), 0) + 1 FROM faster.SerialKey);
    INSERT INTO faster.SerialKey (SerialKeyID, `Desc`, SerialKey, AddOnTypeID, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_SerialKeyID, p_Desc, COALESCE(p_SerialKey, ''), p_AddOnTypeID, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
            COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
END //

CREATE PROCEDURE IF NOT EXISTS faster.SerialKeyUpdate(
    IN p_Desc VARCHAR(100), IN p_SerialKey VARCHAR(100), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_SerialKeyID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.SerialKey
       SET `Desc` = p_Desc, SerialKey = COALESCE(p_SerialKey, ''), ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE SerialKeyID = p_SerialKeyID;
END //

-- Catalogue --------------------------------------------------------------------------------------

-- One integration by id, by schedule job key or by name; the whole catalogue when none is given.
-- The execution date and status are those of the latest run; the key is the add-on key stored
-- under the integration's name.
CREATE PROCEDURE IntegrationGet(IN p_IntegrationID INT, IN p_JobKeyName VARCHAR(200), IN p_IntegrationName VARCHAR(100))
BEGIN
    SELECT i.IntegrationID, i.IntegrationName, i.Description, i.IntegrationType, i.IntegrationExecutionMode,
           i.IntegrationErrorMechanism, i.IntegrationApplicationTypeID, t.IntegrationApplicationType,
           i.IntegrationURL, i.IntegrationSetupURL, i.DocumentationPath, i.ExecutePath, i.ExecutionStatusPath,
           i.FuelVendorID, i.LogError, i.EffectiveClassName, i.IsConcurrentExecution, i.ProjectFileName,
           i.TimeZoneID AS TIME_ZONE_ID,
           h.ExecutionDate, es.IntegrationExecutionStatus,
           s.CronExpression, s.SchedulerFrequency,
           COALESCE(ss.IsDeployed, 0) AS IsSsisProjectDeployed, ss.FolderName AS SsisCatalogFolderName,
           k.SerialKey
      FROM integration.Integration i
      JOIN integration.IXLATOIntegrationApplicationType t ON t.IntegrationApplicationTypeID = i.IntegrationApplicationTypeID
      LEFT JOIN integration.IntegrationSchedule s ON s.IntegrationID = i.IntegrationID
      LEFT JOIN integration.Ssis ss ON ss.IntegrationID = i.IntegrationID
      LEFT JOIN faster.SerialKey k ON k.`Desc` = i.IntegrationName
      LEFT JOIN integration.IntegrationExecutionHist h ON h.IntegrationExecutionHistID =
           (SELECT MAX(x.IntegrationExecutionHistID) FROM integration.IntegrationExecutionHist x WHERE x.IntegrationID = i.IntegrationID)
      LEFT JOIN faster.IXLATOIntegrationExecutionStatus es ON es.IntegrationExecutionStatusID = h.IntegrationExecutionStatusID
     WHERE (p_IntegrationID IS NULL OR i.IntegrationID = p_IntegrationID)
       AND (p_JobKeyName IS NULL OR s.JobKeyName = p_JobKeyName)
       AND (p_IntegrationName IS NULL OR i.IntegrationName = p_IntegrationName)
     ORDER BY i.IntegrationName;
END //

-- Configuration ----------------------------------------------------------------------------------

CREATE PROCEDURE IntegrationConfigurationGet(IN p_IntegrationID INT, IN p_ConfigurationKeyID INT)
BEGIN
    SELECT c.IntegrationID, c.ConfigurationKeyID, k.KeyName, k.Description, c.ConfigurationKeyValue,
           c.IsMandatory, c.OrderIndex, c.IsProtected
      FROM integration.IntegrationConfiguration c
      JOIN integration.ConfigurationKey k ON k.ConfigurationKeyID = c.ConfigurationKeyID
     WHERE c.IntegrationID = p_IntegrationID
       AND (p_ConfigurationKeyID IS NULL OR c.ConfigurationKeyID = p_ConfigurationKeyID)
     ORDER BY c.OrderIndex, c.ConfigurationKeyID;
END //

-- Sets a key's value, adding the key to the integration when it has none yet (new child rows are
-- saved through this procedure as well).
CREATE PROCEDURE IntegrationConfigurationUpdate(IN p_IntegrationID INT, IN p_ConfigurationKeyID INT, IN p_ConfigurationKeyValue VARCHAR(4000))
BEGIN
    INSERT INTO integration.IntegrationConfiguration (IntegrationID, ConfigurationKeyID, ConfigurationKeyValue, OrderIndex)
    SELECT p_IntegrationID, p_ConfigurationKeyID, p_ConfigurationKeyValue,
           (SELECT COALESCE(MAX(OrderIndex), 0) + 1 FROM integration.IntegrationConfiguration WHERE IntegrationID = p_IntegrationID)
    ON DUPLICATE KEY UPDATE ConfigurationKeyValue = p_ConfigurationKeyValue;
END //

CREATE PROCEDURE IntegrationConfigurationDelete(IN p_IntegrationID INT, IN p_ConfigurationKeyID INT)
BEGIN
    DELETE FROM integration.IntegrationConfiguration
     WHERE IntegrationID = p_IntegrationID AND ConfigurationKeyID = p_ConfigurationKeyID;
END //

-- Schedule ---------------------------------------------------------------------------------------

CREATE PROCEDURE IntegrationScheduleGet(IN p_IntegrationID INT)
BEGIN
    SELECT s.IntegrationID, i.IntegrationName, i.IntegrationApplicationTypeID, i.ExecutePath, s.JobKeyName,
           s.TriggerKeyName, s.GroupName, s.CronExpression, s.SchedulerFrequency, s.SchedulerTime,
           s.IsScheduledSun, s.IsScheduledMon, s.IsScheduledTue, s.IsScheduledWed, s.IsScheduledThu,
           s.IsScheduledFri, s.IsScheduledSat, s.DayOfMonth, s.IsMisfireInstructionsHandled,
           s.CreatedUserID, s.CreatedDate, s.ModifiedUserID, s.ModifiedDate
      FROM integration.IntegrationSchedule s
      JOIN integration.Integration i ON i.IntegrationID = s.IntegrationID
     WHERE p_IntegrationID IS NULL OR s.IntegrationID = p_IntegrationID;
END //

CREATE PROCEDURE IntegrationScheduleIsExist(IN p_integrationID INT)
BEGIN
    SELECT 1 FROM integration.IntegrationSchedule WHERE IntegrationID = p_integrationID;
END //

CREATE PROCEDURE IntegrationScheduleInsert(
    IN p_IntegrationID INT, IN p_CronExpression VARCHAR(200), IN p_SchedulerFrequency VARCHAR(50), IN p_SchedulerTime DATETIME,
    IN p_IsScheduledSun BOOLEAN, IN p_IsScheduledMon BOOLEAN, IN p_IsScheduledTue BOOLEAN, IN p_IsScheduledWed BOOLEAN,
    IN p_IsScheduledThu BOOLEAN, IN p_IsScheduledFri BOOLEAN, IN p_IsScheduledSat BOOLEAN, IN p_DayOfMonth VARCHAR(50),
    IN p_IsMisfireInstructionsHandled BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_JobKeyName VARCHAR(200), IN p_TriggerKeyName VARCHAR(200), IN p_GroupName VARCHAR(200), IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO integration.IntegrationSchedule (IntegrationID, JobKeyName, TriggerKeyName, GroupName, CronExpression,
        SchedulerFrequency, SchedulerTime, IsScheduledSun, IsScheduledMon, IsScheduledTue, IsScheduledWed, IsScheduledThu,
        IsScheduledFri, IsScheduledSat, DayOfMonth, IsMisfireInstructionsHandled, CreatedUserID, CreatedDate,
        ModifiedUserID, ModifiedDate)
    VALUES (p_IntegrationID, p_JobKeyName, p_TriggerKeyName, p_GroupName, p_CronExpression, p_SchedulerFrequency,
        p_SchedulerTime, COALESCE(p_IsScheduledSun, 0), COALESCE(p_IsScheduledMon, 0), COALESCE(p_IsScheduledTue, 0),
        COALESCE(p_IsScheduledWed, 0), COALESCE(p_IsScheduledThu, 0), COALESCE(p_IsScheduledFri, 0),
        COALESCE(p_IsScheduledSat, 0), p_DayOfMonth, COALESCE(p_IsMisfireInstructionsHandled, 0),
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
END //

CREATE PROCEDURE IntegrationScheduleUpdate(
    IN p_IntegrationID INT, IN p_CronExpression VARCHAR(200), IN p_SchedulerFrequency VARCHAR(50), IN p_SchedulerTime DATETIME,
    IN p_IsScheduledSun BOOLEAN, IN p_IsScheduledMon BOOLEAN, IN p_IsScheduledTue BOOLEAN, IN p_IsScheduledWed BOOLEAN,
    IN p_IsScheduledThu BOOLEAN, IN p_IsScheduledFri BOOLEAN, IN p_IsScheduledSat BOOLEAN, IN p_DayOfMonth VARCHAR(50),
    IN p_IsMisfireInstructionsHandled BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE integration.IntegrationSchedule
       SET CronExpression = p_CronExpression, SchedulerFrequency = p_SchedulerFrequency, SchedulerTime = p_SchedulerTime,
           IsScheduledSun = COALESCE(p_IsScheduledSun, 0), IsScheduledMon = COALESCE(p_IsScheduledMon, 0),
           IsScheduledTue = COALESCE(p_IsScheduledTue, 0), IsScheduledWed = COALESCE(p_IsScheduledWed, 0),
           IsScheduledThu = COALESCE(p_IsScheduledThu, 0), IsScheduledFri = COALESCE(p_IsScheduledFri, 0),
           IsScheduledSat = COALESCE(p_IsScheduledSat, 0), DayOfMonth = p_DayOfMonth,
           IsMisfireInstructionsHandled = COALESCE(p_IsMisfireInstructionsHandled, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE IntegrationID = p_IntegrationID;
END //

CREATE PROCEDURE IntegrationScheduleDelete(IN p_IntegrationID INT)
BEGIN
    DELETE FROM integration.IntegrationSchedule WHERE IntegrationID = p_IntegrationID;
END //

-- Execution history and log ----------------------------------------------------------------------

CREATE PROCEDURE IntegrationExecutionHistInsert(IN p_IntegrationID INT, IN p_IntegrationExecutionStatusID INT, IN p_FuelVendorID INT)
BEGIN
    INSERT INTO integration.IntegrationExecutionHist (IntegrationID, IntegrationExecutionStatusID, FuelVendorID, ExecutionDate)
    VALUES (p_IntegrationID, p_IntegrationExecutionStatusID, NULLIF(p_FuelVendorID, 0), UTC_TIMESTAMP(6));
END //

CREATE PROCEDURE IntegrationExecutionHistIsExists(IN p_integrationID INT)
BEGIN
    SELECT EXISTS (SELECT 1 FROM integration.IntegrationExecutionHist WHERE IntegrationID = p_integrationID);
END //

CREATE PROCEDURE IntegrationLogInsert(
    IN p_IntegrationID INT, IN p_IntegrationLogLevelID INT, IN p_Message LONGTEXT, IN p_TransactionData LONGTEXT,
    IN p_IntegrationLogMessageTypeID INT)
BEGIN
    INSERT INTO integration.IntegrationLog (IntegrationID, IntegrationLogLevelID, IntegrationLogMessageTypeID, Message,
        TransactionData, LogDate)
    VALUES (p_IntegrationID, p_IntegrationLogLevelID, p_IntegrationLogMessageTypeID, p_Message, p_TransactionData, UTC_TIMESTAMP(6));
END //

-- One entry by id, or an integration's entries, newest first.
CREATE PROCEDURE IntegrationLogsGet(IN p_IntegrationLogID INT, IN p_IntegrationID INT)
BEGIN
    SELECT l.IntegrationLogID, l.IntegrationID, l.LogDate, v.IntegrationLogLevel, l.Message, l.TransactionData,
           m.IntegrationLogMessageType
      FROM integration.IntegrationLog l
      JOIN integration.IXLATOIntegrationLogLevel v ON v.IntegrationLogLevelID = l.IntegrationLogLevelID
      JOIN integration.IXLATOIntegrationLogMessageType m ON m.IntegrationLogMessageTypeID = l.IntegrationLogMessageTypeID
     WHERE (p_IntegrationLogID IS NULL OR l.IntegrationLogID = p_IntegrationLogID)
       AND (p_IntegrationID IS NULL OR l.IntegrationID = p_IntegrationID)
     ORDER BY l.LogDate DESC, l.IntegrationLogID DESC;
END //

-- SSIS -------------------------------------------------------------------------------------------

CREATE PROCEDURE SsisGet(IN p_IntegrationID INT)
BEGIN
    SELECT IntegrationID, IsDeployed, FolderName FROM integration.Ssis WHERE IntegrationID = p_IntegrationID;
END //

CREATE PROCEDURE SsisUpdate(IN p_IntegrationID INT, IN p_IsDeployed BOOLEAN, IN p_FolderName VARCHAR(128))
BEGIN
    INSERT INTO integration.Ssis (IntegrationID, IsDeployed, FolderName)
    VALUES (p_IntegrationID, COALESCE(p_IsDeployed, 0), p_FolderName)
    ON DUPLICATE KEY UPDATE IsDeployed = COALESCE(p_IsDeployed, 0), FolderName = p_FolderName;
END //

CREATE PROCEDURE SsisDelete(IN p_IntegrationID INT)
BEGIN
    DELETE FROM integration.Ssis WHERE IntegrationID = p_IntegrationID;
END //

-- Inventory import queue -------------------------------------------------------------------------

-- The oldest unprocessed entry.
CREATE PROCEDURE InventoryImportQueueGet()
BEGIN
    SELECT QueueID, InventoryImportTypeID, InventoryImportStatusID, SapStoreRoom, Payload, ErrorMessage, CreatedDate, ModifiedDate
      FROM integration.InventoryImportQueue
     WHERE InventoryImportStatusID = 1
     ORDER BY QueueID
     LIMIT 1;
END //

CREATE PROCEDURE InventoryImportQueueListGet(IN p_InventoryImportStatusId INT)
BEGIN
    SELECT QueueID, InventoryImportTypeID, InventoryImportStatusID, SapStoreRoom, Payload, ErrorMessage, CreatedDate, ModifiedDate
      FROM integration.InventoryImportQueue
     WHERE InventoryImportStatusID = p_InventoryImportStatusId
     ORDER BY QueueID;
END //

-- A new entry starts unprocessed unless a status is given.
CREATE PROCEDURE InventoryImportQueueInsert(
    IN p_InventoryImportStatusId INT, IN p_ErrorMessage VARCHAR(4000), OUT p_ModifiedDate DATETIME,
    IN p_InventoryImportTypeID INT, IN p_Payload LONGTEXT, IN p_SAPStoreRoom VARCHAR(50), OUT p_CreatedDate DATETIME,
    OUT p_QueueID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_QueueID = (SELECT COALESCE(MAX(QueueID), 0) + 1 FROM integration.InventoryImportQueue);
    INSERT INTO integration.InventoryImportQueue (QueueID, InventoryImportTypeID, InventoryImportStatusID, SapStoreRoom,
        Payload, ErrorMessage, CreatedDate, ModifiedDate)
    VALUES (p_QueueID, p_InventoryImportTypeID, COALESCE(NULLIF(p_InventoryImportStatusId, 0), 1), p_SAPStoreRoom,
        p_Payload, p_ErrorMessage, p_CreatedDate, p_ModifiedDate);
END //

CREATE PROCEDURE InventoryImportQueueUpdate(
    IN p_InventoryImportStatusId INT, IN p_ErrorMessage VARCHAR(4000), OUT p_ModifiedDate DATETIME, IN p_QueueID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE integration.InventoryImportQueue
       SET InventoryImportStatusID = p_InventoryImportStatusId, ErrorMessage = p_ErrorMessage, ModifiedDate = p_ModifiedDate
     WHERE QueueID = p_QueueID;
END //

DELIMITER ;

-- webapi schema: the latest run of an integration, optionally among given statuses
-- (a comma-separated list of status names).
USE webapi;

DELIMITER //

CREATE PROCEDURE IntegrationExecutionHistGet(IN p_IntegrationID INT, IN p_IntegrationExecutionStatusList VARCHAR(4000))
BEGIN
    SELECT h.IntegrationExecutionHistID, h.IntegrationID, h.ExecutionDate, h.IntegrationExecutionStatusID,
           s.IntegrationExecutionStatus
      FROM integration.IntegrationExecutionHist h
      JOIN faster.IXLATOIntegrationExecutionStatus s ON s.IntegrationExecutionStatusID = h.IntegrationExecutionStatusID
     WHERE h.IntegrationID = p_IntegrationID
       AND (p_IntegrationExecutionStatusList IS NULL OR FIND_IN_SET(s.IntegrationExecutionStatus, p_IntegrationExecutionStatusList) > 0)
     ORDER BY h.ExecutionDate DESC, h.IntegrationExecutionHistID DESC
     LIMIT 1;
END //

DELIMITER ;

-- Data maps, signatures, stored procedure automation and SSIS settings ------------------------------
-- (DataMap, DataMapInfo(List), InformationSchemaInfo; Signature; StoredProcedureAutomation;
-- SsisPackage and SsisProjectDeployment read their settings from the integration's configuration).

USE integration;

INSERT INTO Integration (IntegrationID, IntegrationName, Description, IntegrationType, IntegrationExecutionMode,
    IntegrationErrorMechanism, IntegrationApplicationTypeID, ExecutePath, LogError, ProjectFileName) VALUES
    (4, 'Stored Procedure Automation', 'Runs the configured stored procedure', 'Export', 'Scheduled', 'Log', 6,
        NULL, 1, NULL);

-- The key names SsisPackage and StoredProcedureAutomation look their settings up by.
INSERT INTO ConfigurationKey (ConfigurationKeyID, KeyName, Description) VALUES
    (6, 'SsisServer', 'SSIS catalog server'),
    (7, 'SsisPackagePath', 'SSIS full package path (catalog\folder\project\package)'),
    (8, 'SsisDomainUsername', 'SSIS domain\username'),
    (9, 'SsisPassword', 'Password of the SSIS account'),
    (10, 'SsisLoggingLevel', 'SSIS logging level'),
    (11, 'SsisProxyName', 'SQL Server Agent proxy of the job step'),
    (12, 'SsisLogonType', 'Logon type of the SSIS account'),
    (13, 'p_Server', 'Web API server the package calls'),
    (14, 'p_Username', 'Web API user'),
    (15, 'p_Password', 'Web API password'),
    (16, 'StoredProcedureName', 'Stored procedure the automation runs');

INSERT INTO IntegrationConfiguration (IntegrationID, ConfigurationKeyID, ConfigurationKeyValue, IsMandatory, OrderIndex, IsProtected) VALUES
    (2, 6, '', 1, 2, 0), (2, 7, '', 1, 3, 0), (2, 8, '', 1, 4, 0), (2, 9, '', 1, 5, 0), (2, 10, 'Basic', 0, 6, 0),
    (2, 11, '', 0, 7, 0), (2, 12, 'NewCredentials', 0, 8, 0), (2, 13, '127.0.0.1', 0, 9, 0), (2, 14, '', 0, 10, 0),
    (2, 15, '', 0, 11, 0), (4, 16, '', 1, 1, 0);

-- One value of a column (schema.table.column) mapped to an integration's reference record. The
-- column's data type is taken from the database when the map is stored.
CREATE TABLE DataMap (
    DataMapID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TableSchema VARCHAR(128) NOT NULL,
    TableName VARCHAR(128) NOT NULL,
    ColumnName VARCHAR(128) NOT NULL,
    ColumnValue VARCHAR(50) NOT NULL,
    DataType VARCHAR(128) NULL,
    IntegrationID INT NOT NULL,
    ReferenceRecord VARCHAR(255) NOT NULL,
    Status VARCHAR(50) NOT NULL,
    CreatedDate DATETIME NOT NULL,
    KEY IX_DataMap_Integration (IntegrationID, TableSchema, TableName, ColumnName, ColumnValue),
    CONSTRAINT FK_DataMap_Integration FOREIGN KEY (IntegrationID) REFERENCES Integration (IntegrationID)
);

-- A running integration's signature, keyed by the run's RuntimeID.
CREATE TABLE Signature (
    SignatureID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IntegrationID INT NOT NULL,
    RuntimeID CHAR(36) NOT NULL,
    CreatedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Signature_RuntimeID (RuntimeID),
    CONSTRAINT FK_Signature_Integration FOREIGN KEY (IntegrationID) REFERENCES Integration (IntegrationID)
);

DELIMITER //

-- A column of the application's databases with its data type (none when it does not exist).
CREATE PROCEDURE IF NOT EXISTS faster.InformationSchemaGet(IN p_TableSchema VARCHAR(128), IN p_TableName VARCHAR(128), IN p_ColumnName VARCHAR(128))
BEGIN
    SELECT c.TABLE_SCHEMA AS TableSchema, c.TABLE_NAME AS TableName, c.COLUMN_NAME AS ColumnName, c.DATA_TYPE AS DataType
      FROM information_schema.COLUMNS c
     WHERE c.TABLE_SCHEMA = p_TableSchema AND c.TABLE_NAME = p_TableName AND c.COLUMN_NAME = p_ColumnName;
END //

-- Maps by id, or by any of the other values given (a filter left out, NULL, matches all).
CREATE PROCEDURE DataMapGet(
    IN p_DataMapID INT, IN p_IntegrationID INT, IN p_TableSchema VARCHAR(128), IN p_TableName VARCHAR(128),
    IN p_ColumnName VARCHAR(128), IN p_ColumnValue VARCHAR(50), IN p_ReferenceRecord VARCHAR(255), IN p_Status VARCHAR(50))
BEGIN
    SELECT DataMapID, TableSchema, TableName, ColumnName, ColumnValue, DataType, IntegrationID,
           ReferenceRecord, Status, CreatedDate
      FROM integration.DataMap
     WHERE (p_DataMapID IS NULL OR DataMapID = p_DataMapID)
       AND (p_IntegrationID IS NULL OR IntegrationID = p_IntegrationID)
       AND (p_TableSchema IS NULL OR TableSchema = p_TableSchema)
       AND (p_TableName IS NULL OR TableName = p_TableName)
       AND (p_ColumnName IS NULL OR ColumnName = p_ColumnName)
       AND (p_ColumnValue IS NULL OR ColumnValue = p_ColumnValue)
       AND (p_ReferenceRecord IS NULL OR ReferenceRecord = p_ReferenceRecord)
       AND (p_Status IS NULL OR Status = p_Status)
     ORDER BY DataMapID;
END //

CREATE PROCEDURE DataMapInsert(
    IN p_TableSchema VARCHAR(128), IN p_TableName VARCHAR(128), IN p_ColumnName VARCHAR(128), IN p_ColumnValue VARCHAR(50),
    IN p_IntegrationID INT, IN p_ReferenceRecord VARCHAR(255), IN p_Status VARCHAR(50), OUT p_DataMapID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO integration.DataMap (TableSchema, TableName, ColumnName, ColumnValue, DataType, IntegrationID,
        ReferenceRecord, Status, CreatedDate)
    SELECT p_TableSchema, p_TableName, p_ColumnName, p_ColumnValue,
           (SELECT MIN(c.DATA_TYPE) FROM information_schema.COLUMNS c
             WHERE c.TABLE_SCHEMA = p_TableSchema AND c.TABLE_NAME = p_TableName AND c.COLUMN_NAME = p_ColumnName),
           p_IntegrationID, p_ReferenceRecord, p_Status, p_CreatedDate;
    SET p_DataMapID = LAST_INSERT_ID();
END //

CREATE PROCEDURE DataMapUpdate(
    IN p_DataMapID INT, IN p_TableSchema VARCHAR(128), IN p_TableName VARCHAR(128), IN p_ColumnName VARCHAR(128),
    IN p_ColumnValue VARCHAR(50), IN p_IntegrationID INT, IN p_ReferenceRecord VARCHAR(255), IN p_Status VARCHAR(50))
BEGIN
    UPDATE integration.DataMap
       SET TableSchema = p_TableSchema, TableName = p_TableName, ColumnName = p_ColumnName, ColumnValue = p_ColumnValue,
           DataType = (SELECT MIN(c.DATA_TYPE) FROM information_schema.COLUMNS c
                        WHERE c.TABLE_SCHEMA = p_TableSchema AND c.TABLE_NAME = p_TableName AND c.COLUMN_NAME = p_ColumnName),
           IntegrationID = p_IntegrationID, ReferenceRecord = p_ReferenceRecord, Status = p_Status
     WHERE DataMapID = p_DataMapID;
END //

CREATE PROCEDURE DataMapDelete(IN p_DataMapID INT)
BEGIN
    DELETE FROM integration.DataMap WHERE DataMapID = p_DataMapID;
END //

CREATE PROCEDURE SignatureInsert(IN p_RuntimeID CHAR(36), IN p_IntegrationID INT)
BEGIN
    INSERT INTO integration.Signature (IntegrationID, RuntimeID, CreatedDate) VALUES (p_IntegrationID, p_RuntimeID, UTC_TIMESTAMP());
END //

CREATE PROCEDURE SignatureDelete(IN p_RuntimeID CHAR(36))
BEGIN
    DELETE FROM integration.Signature WHERE RuntimeID = p_RuntimeID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Trigger switches. MariaDB cannot disable a trigger, so a custom database object's trigger on an
-- integration table reads its switch (faster.TriggerIsEnabled) and does nothing while it is off.
-- An add-on's triggers are the integration schema's triggers whose name starts with the add-on's
-- name (letters, digits and underscores only); switching an add-on switches those it has, none
-- when it has none.
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE TriggerSwitch (
    TriggerSchema VARCHAR(64) NOT NULL,
    TriggerName VARCHAR(64) NOT NULL,
    AddOnName VARCHAR(100) NOT NULL,
    IsEnabled BOOLEAN NOT NULL DEFAULT 1,
    ModifiedDate DATETIME NOT NULL,
    PRIMARY KEY (TriggerSchema, TriggerName)
);

DELIMITER //

-- Whether a trigger is switched on (a trigger never switched is on).
CREATE FUNCTION TriggerIsEnabled(p_TriggerSchema VARCHAR(64), p_TriggerName VARCHAR(64)) RETURNS BOOLEAN
    READS SQL DATA
BEGIN
    RETURN COALESCE((SELECT IsEnabled FROM faster.TriggerSwitch
                      WHERE TriggerSchema = p_TriggerSchema AND TriggerName = p_TriggerName), 1);
END //

-- Sets the switch of every trigger of the add-on.
CREATE PROCEDURE TriggerSwitchSet(IN p_AddOnName VARCHAR(100), IN p_IsEnabled BOOLEAN)
BEGIN
    DECLARE v_Prefix VARCHAR(100) DEFAULT REGEXP_REPLACE(COALESCE(p_AddOnName, ''), '[^A-Za-z0-9_]', '');
    IF v_Prefix <> '' THEN
        INSERT INTO faster.TriggerSwitch (TriggerSchema, TriggerName, AddOnName, IsEnabled, ModifiedDate)
        SELECT t.TRIGGER_SCHEMA, t.TRIGGER_NAME, p_AddOnName, p_IsEnabled, UTC_TIMESTAMP()
          FROM information_schema.TRIGGERS t
         WHERE LOWER(t.EVENT_OBJECT_SCHEMA) = 'integration'
           AND LOWER(LEFT(t.TRIGGER_NAME, CHAR_LENGTH(v_Prefix))) = LOWER(v_Prefix)
        ON DUPLICATE KEY UPDATE IsEnabled = p_IsEnabled, AddOnName = p_AddOnName, ModifiedDate = UTC_TIMESTAMP();
    END IF;
END //

CREATE PROCEDURE EnableTrigger(IN p_AddOnName VARCHAR(100))
BEGIN
    CALL faster.TriggerSwitchSet(p_AddOnName, 1);
END //

CREATE PROCEDURE DisableTrigger(IN p_AddOnName VARCHAR(100))
BEGIN
    CALL faster.TriggerSwitchSet(p_AddOnName, 0);
END //

DELIMITER ;
