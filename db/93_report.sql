-- Report schema: scheduled report exports (report.ExportAndSchedule) with their delivery
-- configuration (one per export, with the export format from report.ReportExportOption) and their
-- schedule (one per export), the history of their runs and the log lines the runs write; the
-- custom-report deployments (ReportDeploymentLog(Detail)) and development backups
-- (ReportDevelopmentBackup(Log)); the data dictionary (DatabaseObject(InfoList), faster schema);
-- the FAST federal fleet reports (fast schema: VehicleInventory, FuelCostConsumption,
-- VehicleCostMileageData).

USE report;

CREATE TABLE ReportExportOption (
    ReportExportOptionID INT NOT NULL PRIMARY KEY,
    ExportType VARCHAR(50) NOT NULL,
    ExtensionName VARCHAR(50) NOT NULL,
    FileExtension VARCHAR(10) NOT NULL
);

INSERT INTO ReportExportOption (ReportExportOptionID, ExportType, ExtensionName, FileExtension) VALUES
    (1, 'PDF', 'PDF', '.pdf'), (2, 'EXCELOPENXML', 'Excel', '.xlsx'), (3, 'CSV', 'CSV', '.csv'),
    (4, 'WORDOPENXML', 'Word', '.docx');

CREATE TABLE ExportAndSchedule (
    ExportAndScheduleID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ExportAndScheduleName VARCHAR(100) NOT NULL,
    ExportAndScheduleDesc VARCHAR(500) NULL,
    ReportName VARCHAR(255) NOT NULL,
    ReportParameter LONGTEXT NULL,
    ReportPath VARCHAR(1000) NULL,
    ReportType VARCHAR(50) NULL,
    Domain VARCHAR(50) NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_ExportAndSchedule_Name (ExportAndScheduleName)
);

CREATE TABLE Configuration (
    ConfigurationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ExportAndScheduleID INT NOT NULL,
    ReportExportOptionID INT NOT NULL,
    ConfigurationType VARCHAR(20) NULL,
    ExportFileLocation VARCHAR(1000) NULL,
    ServerHostName VARCHAR(255) NULL,
    UserName VARCHAR(100) NULL,
    Password VARCHAR(256) NULL,
    Port INT NOT NULL DEFAULT 0,
    DirectoryLocation VARCHAR(1000) NULL,
    EmailFrom VARCHAR(255) NULL,
    EmailTo VARCHAR(4000) NULL,
    Today BOOLEAN NOT NULL DEFAULT 0,
    LastDay BOOLEAN NOT NULL DEFAULT 0,
    ThisWeek BOOLEAN NOT NULL DEFAULT 0,
    LastWeek BOOLEAN NOT NULL DEFAULT 0,
    ThisMonth BOOLEAN NOT NULL DEFAULT 0,
    LastMonth BOOLEAN NOT NULL DEFAULT 0,
    ThisQuarter BOOLEAN NOT NULL DEFAULT 0,
    LastQuarter BOOLEAN NOT NULL DEFAULT 0,
    ThisYear BOOLEAN NOT NULL DEFAULT 0,
    LastYear BOOLEAN NOT NULL DEFAULT 0,
    YearToDate BOOLEAN NOT NULL DEFAULT 0,
    MonthToDate BOOLEAN NOT NULL DEFAULT 0,
    QuarterToDate BOOLEAN NOT NULL DEFAULT 0,
    Custom BOOLEAN NOT NULL DEFAULT 0,
    LastNumberDays SMALLINT NULL,
    FutureNumberDays SMALLINT NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Configuration_Export (ExportAndScheduleID),
    CONSTRAINT FK_Configuration_Export FOREIGN KEY (ExportAndScheduleID) REFERENCES ExportAndSchedule (ExportAndScheduleID) ON DELETE CASCADE,
    CONSTRAINT FK_Configuration_Option FOREIGN KEY (ReportExportOptionID) REFERENCES ReportExportOption (ReportExportOptionID)
);

CREATE TABLE Schedule (
    ScheduleID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ExportAndScheduleID INT NOT NULL,
    JobKeyName VARCHAR(255) NULL,
    TriggerKeyName VARCHAR(255) NULL,
    GroupName VARCHAR(255) NULL,
    CronExpression VARCHAR(255) NULL,
    SchedulerFrequency VARCHAR(20) NULL,
    SchedulerTime DATETIME NULL,
    IsScheduledSun BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledMon BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledTue BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledWed BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledThu BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledFri BOOLEAN NOT NULL DEFAULT 0,
    IsScheduledSat BOOLEAN NOT NULL DEFAULT 0,
    DayOfMonth VARCHAR(100) NULL,
    IsMisfireInstructionsHandled BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Schedule_Export (ExportAndScheduleID),
    CONSTRAINT FK_Schedule_Export FOREIGN KEY (ExportAndScheduleID) REFERENCES ExportAndSchedule (ExportAndScheduleID) ON DELETE CASCADE
);

-- Runs (status: the integration execution statuses) and the lines they log (levels and message
-- types: the integration log codes).
CREATE TABLE ReportExecutionHist (
    ReportExecutionHistID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ExportAndScheduleID INT NOT NULL,
    ReportExecutionStatusID INT NOT NULL,
    ExecutionDate DATETIME NOT NULL,
    KEY IX_ReportExecutionHist_Export (ExportAndScheduleID),
    CONSTRAINT FK_ReportExecutionHist_Export FOREIGN KEY (ExportAndScheduleID) REFERENCES ExportAndSchedule (ExportAndScheduleID) ON DELETE CASCADE
);

CREATE TABLE ReportExecutionlog (
    ReportExecutionlogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ExportAndScheduleID INT NOT NULL,
    IntegrationLogLevelID INT NOT NULL,
    IntegrationLogMessageTypeID INT NULL,
    Message LONGTEXT NULL,
    LogDate DATETIME NOT NULL,
    KEY IX_ReportExecutionlog_Export (ExportAndScheduleID),
    CONSTRAINT FK_ReportExecutionlog_Export FOREIGN KEY (ExportAndScheduleID) REFERENCES ExportAndSchedule (ExportAndScheduleID) ON DELETE CASCADE
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Exports: by ID, by name (the duplicate check; the ID comes first), or all; with the delivery,
-- the schedule, the last run and the creator's name and time zone. Dates are stored in UTC.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ExportAndScheduleGet(IN p_ExportAndScheduleID INT, IN p_ExportAndScheduleName VARCHAR(100))
BEGIN
    SELECT e.ExportAndScheduleID, e.ExportAndScheduleName, e.ExportAndScheduleDesc, e.ReportName,
           e.ReportParameter, e.ReportPath, e.ReportType, e.Domain,
           e.CreatedDate, e.CreatedUserID, e.ModifiedDate, e.ModifiedUserID, u.UserName,
           c.ExportFileLocation, o.ExportType, c.ReportExportOptionID, c.EmailTo, s.CronExpression,
           (SELECT MAX(h.ExecutionDate) FROM report.ReportExecutionHist h WHERE h.ExportAndScheduleID = e.ExportAndScheduleID) AS ExecutionDate,
           tz.KeyName AS TIME_ZONE_ID
      FROM report.ExportAndSchedule e
      LEFT JOIN security.Users u ON u.UserID = e.CreatedUserID
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
      LEFT JOIN faster.IXLATOTimeZone tz ON tz.TimeZoneID = p.TimeZoneID
      LEFT JOIN report.Configuration c ON c.ExportAndScheduleID = e.ExportAndScheduleID
      LEFT JOIN report.ReportExportOption o ON o.ReportExportOptionID = c.ReportExportOptionID
      LEFT JOIN report.Schedule s ON s.ExportAndScheduleID = e.ExportAndScheduleID
     WHERE (p_ExportAndScheduleID IS NULL OR e.ExportAndScheduleID = p_ExportAndScheduleID)
       AND (p_ExportAndScheduleName IS NULL OR e.ExportAndScheduleName = p_ExportAndScheduleName)
     ORDER BY e.ExportAndScheduleName;
END //

CREATE PROCEDURE ExportAndScheduleInsert(OUT p_ExportAndScheduleID INT, OUT p_CreatedDate DATETIME, OUT p_ModifiedDate DATETIME,
    IN p_ExportAndScheduleName VARCHAR(100), IN p_ExportAndScheduleDesc VARCHAR(500), IN p_ReportName VARCHAR(255),
    IN p_ReportParameter LONGTEXT, IN p_ReportPath VARCHAR(1000), IN p_ReportType VARCHAR(50), IN p_Domain VARCHAR(50),
    IN p_CreatedUserID INT, IN p_ModifiedUserID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO report.ExportAndSchedule (ExportAndScheduleName, ExportAndScheduleDesc, ReportName, ReportParameter,
        ReportPath, ReportType, Domain, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_ExportAndScheduleName, p_ExportAndScheduleDesc, p_ReportName, p_ReportParameter,
        p_ReportPath, p_ReportType, p_Domain, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_ExportAndScheduleID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ExportAndScheduleUpdate(IN p_ExportAndScheduleID INT, OUT p_ModifiedDate DATETIME,
    IN p_ExportAndScheduleName VARCHAR(100), IN p_ExportAndScheduleDesc VARCHAR(500), IN p_ReportName VARCHAR(255),
    IN p_ReportParameter LONGTEXT, IN p_ReportPath VARCHAR(1000), IN p_ReportType VARCHAR(50), IN p_Domain VARCHAR(50),
    IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE report.ExportAndSchedule
       SET ExportAndScheduleName = p_ExportAndScheduleName, ExportAndScheduleDesc = p_ExportAndScheduleDesc,
           ReportName = p_ReportName, ReportParameter = p_ReportParameter, ReportPath = p_ReportPath,
           ReportType = p_ReportType, Domain = p_Domain, ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ExportAndScheduleID = p_ExportAndScheduleID;
END //

-- The export goes with its configuration, schedule, runs and log lines.
CREATE PROCEDURE ExportAndScheduleDelete(IN p_ExportAndScheduleID INT)
BEGIN
    DELETE FROM report.ExportAndSchedule WHERE ExportAndScheduleID = p_ExportAndScheduleID;
END //

-- ---------------------------------------------------------------------------------------------
-- Delivery configuration of an export
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ConfigurationGet(IN p_ConfigurationID INT, IN p_ExportAndScheduleID INT)
BEGIN
    SELECT c.ConfigurationID, c.ExportAndScheduleID, e.ExportAndScheduleName, c.ReportExportOptionID,
           o.ExportType, o.ExtensionName, o.FileExtension, c.ConfigurationType,
           c.ExportFileLocation, c.ServerHostName, c.UserName, c.Password, c.Port, c.DirectoryLocation,
           c.EmailFrom, c.EmailTo, c.Today, c.LastDay, c.ThisWeek, c.LastWeek, c.ThisMonth, c.LastMonth,
           c.ThisQuarter, c.LastQuarter, c.ThisYear, c.LastYear, c.YearToDate, c.MonthToDate, c.QuarterToDate,
           c.Custom, c.LastNumberDays, c.FutureNumberDays,
           c.CreatedDate, c.CreatedUserID, c.ModifiedDate, c.ModifiedUserID
      FROM report.Configuration c
      JOIN report.ExportAndSchedule e ON e.ExportAndScheduleID = c.ExportAndScheduleID
      JOIN report.ReportExportOption o ON o.ReportExportOptionID = c.ReportExportOptionID
     WHERE (p_ConfigurationID IS NULL OR c.ConfigurationID = p_ConfigurationID)
       AND (p_ExportAndScheduleID IS NULL OR c.ExportAndScheduleID = p_ExportAndScheduleID)
     ORDER BY c.ConfigurationID;
END //

CREATE PROCEDURE ConfigurationInsert(OUT p_ConfigurationID INT, OUT p_CreatedDate DATETIME, OUT p_ModifiedDate DATETIME,
    IN p_ExportAndScheduleID INT, IN p_ReportExportOptionID INT, IN p_ConfigurationType VARCHAR(20),
    IN p_ExportFileLocation VARCHAR(1000), IN p_ServerHostName VARCHAR(255), IN p_UserName VARCHAR(100),
    IN p_Password VARCHAR(256), IN p_Port INT, IN p_DirectoryLocation VARCHAR(1000), IN p_EmailFrom VARCHAR(255),
    IN p_EmailTo VARCHAR(4000), IN p_Today BOOLEAN, IN p_LastDay BOOLEAN, IN p_ThisWeek BOOLEAN, IN p_LastWeek BOOLEAN,
    IN p_ThisMonth BOOLEAN, IN p_LastMonth BOOLEAN, IN p_ThisQuarter BOOLEAN, IN p_LastQuarter BOOLEAN,
    IN p_ThisYear BOOLEAN, IN p_LastYear BOOLEAN, IN p_YearToDate BOOLEAN, IN p_MonthToDate BOOLEAN,
    IN p_QuarterToDate BOOLEAN, IN p_Custom BOOLEAN, IN p_LastNumberDays SMALLINT, IN p_FutureNumberDays SMALLINT,
    IN p_CreatedUserID INT, IN p_ModifiedUserID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO report.Configuration (ExportAndScheduleID, ReportExportOptionID, ConfigurationType, ExportFileLocation,
        ServerHostName, UserName, Password, Port, DirectoryLocation, EmailFrom, EmailTo, Today, LastDay, ThisWeek,
        LastWeek, ThisMonth, LastMonth, ThisQuarter, LastQuarter, ThisYear, LastYear, YearToDate, MonthToDate,
        QuarterToDate, Custom, LastNumberDays, FutureNumberDays, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_ExportAndScheduleID, p_ReportExportOptionID, p_ConfigurationType, p_ExportFileLocation,
        p_ServerHostName, p_UserName, p_Password, COALESCE(p_Port, 0), p_DirectoryLocation, p_EmailFrom, p_EmailTo,
        COALESCE(p_Today, 0), COALESCE(p_LastDay, 0), COALESCE(p_ThisWeek, 0), COALESCE(p_LastWeek, 0),
        COALESCE(p_ThisMonth, 0), COALESCE(p_LastMonth, 0), COALESCE(p_ThisQuarter, 0), COALESCE(p_LastQuarter, 0),
        COALESCE(p_ThisYear, 0), COALESCE(p_LastYear, 0), COALESCE(p_YearToDate, 0), COALESCE(p_MonthToDate, 0),
        COALESCE(p_QuarterToDate, 0), COALESCE(p_Custom, 0), p_LastNumberDays, p_FutureNumberDays,
        p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_ConfigurationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ConfigurationUpdate(IN p_ConfigurationID INT, OUT p_ModifiedDate DATETIME,
    IN p_ExportAndScheduleID INT, IN p_ReportExportOptionID INT, IN p_ConfigurationType VARCHAR(20),
    IN p_ExportFileLocation VARCHAR(1000), IN p_ServerHostName VARCHAR(255), IN p_UserName VARCHAR(100),
    IN p_Password VARCHAR(256), IN p_Port INT, IN p_DirectoryLocation VARCHAR(1000), IN p_EmailFrom VARCHAR(255),
    IN p_EmailTo VARCHAR(4000), IN p_Today BOOLEAN, IN p_LastDay BOOLEAN, IN p_ThisWeek BOOLEAN, IN p_LastWeek BOOLEAN,
    IN p_ThisMonth BOOLEAN, IN p_LastMonth BOOLEAN, IN p_ThisQuarter BOOLEAN, IN p_LastQuarter BOOLEAN,
    IN p_ThisYear BOOLEAN, IN p_LastYear BOOLEAN, IN p_YearToDate BOOLEAN, IN p_MonthToDate BOOLEAN,
    IN p_QuarterToDate BOOLEAN, IN p_Custom BOOLEAN, IN p_LastNumberDays SMALLINT, IN p_FutureNumberDays SMALLINT,
    IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE report.Configuration
       SET ExportAndScheduleID = p_ExportAndScheduleID, ReportExportOptionID = p_ReportExportOptionID,
           ConfigurationType = p_ConfigurationType, ExportFileLocation = p_ExportFileLocation,
           ServerHostName = p_ServerHostName, UserName = p_UserName, Password = p_Password, Port = COALESCE(p_Port, 0),
           DirectoryLocation = p_DirectoryLocation, EmailFrom = p_EmailFrom, EmailTo = p_EmailTo,
           Today = COALESCE(p_Today, 0), LastDay = COALESCE(p_LastDay, 0), ThisWeek = COALESCE(p_ThisWeek, 0),
           LastWeek = COALESCE(p_LastWeek, 0), ThisMonth = COALESCE(p_ThisMonth, 0), LastMonth = COALESCE(p_LastMonth, 0),
           ThisQuarter = COALESCE(p_ThisQuarter, 0), LastQuarter = COALESCE(p_LastQuarter, 0),
           ThisYear = COALESCE(p_ThisYear, 0), LastYear = COALESCE(p_LastYear, 0), YearToDate = COALESCE(p_YearToDate, 0),
           MonthToDate = COALESCE(p_MonthToDate, 0), QuarterToDate = COALESCE(p_QuarterToDate, 0),
           Custom = COALESCE(p_Custom, 0), LastNumberDays = p_LastNumberDays, FutureNumberDays = p_FutureNumberDays,
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ConfigurationID = p_ConfigurationID;
END //

CREATE PROCEDURE ConfigurationDelete(IN p_ConfigurationID INT)
BEGIN
    DELETE FROM report.Configuration WHERE ConfigurationID = p_ConfigurationID;
END //

-- ---------------------------------------------------------------------------------------------
-- Schedule of an export
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ScheduleGet(IN p_ScheduleID INT, IN p_ExportAndScheduleID INT)
BEGIN
    SELECT ScheduleID, ExportAndScheduleID, JobKeyName, TriggerKeyName, GroupName, CronExpression,
           SchedulerFrequency, SchedulerTime, IsScheduledSun, IsScheduledMon, IsScheduledTue, IsScheduledWed,
           IsScheduledThu, IsScheduledFri, IsScheduledSat, DayOfMonth, IsMisfireInstructionsHandled,
           CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID
      FROM report.Schedule
     WHERE (p_ScheduleID IS NULL OR ScheduleID = p_ScheduleID)
       AND (p_ExportAndScheduleID IS NULL OR ExportAndScheduleID = p_ExportAndScheduleID)
     ORDER BY ScheduleID;
END //

-- p_ScheduleID is what the new object holds (0); the table numbers the schedule.
CREATE PROCEDURE ScheduleInsert(IN p_ScheduleID INT, IN p_ExportAndScheduleID INT, IN p_CronExpression VARCHAR(255),
    IN p_SchedulerFrequency VARCHAR(20), IN p_SchedulerTime DATETIME, IN p_IsScheduledSun BOOLEAN,
    IN p_IsScheduledMon BOOLEAN, IN p_IsScheduledTue BOOLEAN, IN p_IsScheduledWed BOOLEAN, IN p_IsScheduledThu BOOLEAN,
    IN p_IsScheduledFri BOOLEAN, IN p_IsScheduledSat BOOLEAN, IN p_DayOfMonth VARCHAR(100),
    IN p_IsMisfireInstructionsHandled BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_JobKeyName VARCHAR(255), IN p_TriggerKeyName VARCHAR(255), IN p_GroupName VARCHAR(255),
    IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO report.Schedule (ExportAndScheduleID, JobKeyName, TriggerKeyName, GroupName, CronExpression,
        SchedulerFrequency, SchedulerTime, IsScheduledSun, IsScheduledMon, IsScheduledTue, IsScheduledWed,
        IsScheduledThu, IsScheduledFri, IsScheduledSat, DayOfMonth, IsMisfireInstructionsHandled,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_ExportAndScheduleID, p_JobKeyName, p_TriggerKeyName, p_GroupName, p_CronExpression,
        p_SchedulerFrequency, p_SchedulerTime, COALESCE(p_IsScheduledSun, 0), COALESCE(p_IsScheduledMon, 0),
        COALESCE(p_IsScheduledTue, 0), COALESCE(p_IsScheduledWed, 0), COALESCE(p_IsScheduledThu, 0),
        COALESCE(p_IsScheduledFri, 0), COALESCE(p_IsScheduledSat, 0), p_DayOfMonth,
        COALESCE(p_IsMisfireInstructionsHandled, 0), p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
END //

CREATE PROCEDURE ScheduleUpdate(IN p_ScheduleID INT, IN p_ExportAndScheduleID INT, IN p_CronExpression VARCHAR(255),
    IN p_SchedulerFrequency VARCHAR(20), IN p_SchedulerTime DATETIME, IN p_IsScheduledSun BOOLEAN,
    IN p_IsScheduledMon BOOLEAN, IN p_IsScheduledTue BOOLEAN, IN p_IsScheduledWed BOOLEAN, IN p_IsScheduledThu BOOLEAN,
    IN p_IsScheduledFri BOOLEAN, IN p_IsScheduledSat BOOLEAN, IN p_DayOfMonth VARCHAR(100),
    IN p_IsMisfireInstructionsHandled BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_JobKeyName VARCHAR(255), IN p_TriggerKeyName VARCHAR(255), IN p_GroupName VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE report.Schedule
       SET ExportAndScheduleID = p_ExportAndScheduleID, JobKeyName = p_JobKeyName, TriggerKeyName = p_TriggerKeyName,
           GroupName = p_GroupName, CronExpression = p_CronExpression, SchedulerFrequency = p_SchedulerFrequency,
           SchedulerTime = p_SchedulerTime, IsScheduledSun = COALESCE(p_IsScheduledSun, 0),
           IsScheduledMon = COALESCE(p_IsScheduledMon, 0), IsScheduledTue = COALESCE(p_IsScheduledTue, 0),
           IsScheduledWed = COALESCE(p_IsScheduledWed, 0), IsScheduledThu = COALESCE(p_IsScheduledThu, 0),
           IsScheduledFri = COALESCE(p_IsScheduledFri, 0), IsScheduledSat = COALESCE(p_IsScheduledSat, 0),
           DayOfMonth = p_DayOfMonth, IsMisfireInstructionsHandled = COALESCE(p_IsMisfireInstructionsHandled, 0),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ScheduleID = p_ScheduleID;
END //

CREATE PROCEDURE ScheduleDelete(IN p_ScheduleID INT)
BEGIN
    DELETE FROM report.Schedule WHERE ScheduleID = p_ScheduleID;
END //

-- ---------------------------------------------------------------------------------------------
-- Runs and their log lines
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ReportExecutionHistInsert(IN p_ExportAndScheduleID INT, IN p_ReportExecutionStatusID INT)
BEGIN
    INSERT INTO report.ReportExecutionHist (ExportAndScheduleID, ReportExecutionStatusID, ExecutionDate)
    VALUES (p_ExportAndScheduleID, p_ReportExecutionStatusID, UTC_TIMESTAMP());
END //

CREATE PROCEDURE ReportExecutionlogInsert(IN p_ExportAndScheduleID INT, IN p_IntegrationLogLevelID INT,
    IN p_Message LONGTEXT, IN p_IntegrationLogMessageTypeID INT)
BEGIN
    INSERT INTO report.ReportExecutionlog (ExportAndScheduleID, IntegrationLogLevelID, IntegrationLogMessageTypeID, Message, LogDate)
    VALUES (p_ExportAndScheduleID, p_IntegrationLogLevelID, p_IntegrationLogMessageTypeID, p_Message, UTC_TIMESTAMP());
END //

-- The log lines of an export (or the one log line by its ID), newest first, with the level's name.
CREATE PROCEDURE ReportScheduleLogsGet(IN p_ExportAndScheduleID INT, IN p_ReportExecutionlogID INT)
BEGIN
    SELECT l.ReportExecutionlogID, l.ExportAndScheduleID, l.LogDate,
           COALESCE(v.IntegrationLogLevel, CAST(l.IntegrationLogLevelID AS CHAR)) AS IntegrationLogLevelID, l.Message
      FROM report.ReportExecutionlog l
      LEFT JOIN integration.IXLATOIntegrationLogLevel v ON v.IntegrationLogLevelID = l.IntegrationLogLevelID
     WHERE (p_ExportAndScheduleID IS NULL OR l.ExportAndScheduleID = p_ExportAndScheduleID)
       AND (p_ReportExecutionlogID IS NULL OR l.ReportExecutionlogID = p_ReportExecutionlogID)
     ORDER BY l.LogDate DESC, l.ReportExecutionlogID DESC;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Custom-report deployments: one log per deployment session, one detail line per object
-- (report or script, ReportDeploymentObjectType) it deployed, in execution order.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE IXLATOReportDeploymentObjectType (
    ObjectTypeID INT NOT NULL PRIMARY KEY,
    ObjectType VARCHAR(50) NOT NULL
);

INSERT INTO IXLATOReportDeploymentObjectType (ObjectTypeID, ObjectType) VALUES (1, 'Report'), (2, 'Script');

CREATE TABLE ReportDeploymentLog (
    ReportDeploymentLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReportServer VARCHAR(255) NULL,
    ReportSubFolderForWeb VARCHAR(255) NULL,
    SessionGuid VARCHAR(50) NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL
);

CREATE TABLE ReportDeploymentLogDetail (
    ReportDeploymentLogDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReportDeploymentLogID INT NOT NULL,
    ObjectName VARCHAR(255) NOT NULL,
    ObjectTypeID INT NOT NULL,
    ObjectApplicationID INT NOT NULL DEFAULT 0,
    Folder VARCHAR(1000) NULL,
    ScriptExecutionOrder INT NOT NULL DEFAULT 0,
    IsSuccess BOOLEAN NOT NULL DEFAULT 0,
    ErrorMessage LONGTEXT NULL,
    KEY IX_ReportDeploymentLogDetail_Log (ReportDeploymentLogID, ScriptExecutionOrder),
    CONSTRAINT FK_ReportDeploymentLogDetail_Log FOREIGN KEY (ReportDeploymentLogID) REFERENCES ReportDeploymentLog (ReportDeploymentLogID),
    CONSTRAINT FK_ReportDeploymentLogDetail_Type FOREIGN KEY (ObjectTypeID) REFERENCES IXLATOReportDeploymentObjectType (ObjectTypeID)
);

-- Backups of the custom-report development folder; each backup attempt is logged, a failed one
-- without a backup. Only the newest backups are kept (CustomReportDevelopmentNumberOfBackupsToRetain).
CREATE TABLE ReportDevelopmentBackup (
    ReportDevelopmentBackupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BackupName VARCHAR(255) NOT NULL,
    BackupContent LONGBLOB NULL,
    CreatedDate DATETIME NOT NULL
);

CREATE TABLE ReportDevelopmentBackupLog (
    ReportDevelopmentBackupLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReportDevelopmentBackupID INT NULL,
    IsSuccess BOOLEAN NOT NULL DEFAULT 0,
    ErrorMessage LONGTEXT NULL,
    CreatedDate DATETIME NOT NULL,
    KEY IX_ReportDevelopmentBackupLog_Date (CreatedDate),
    CONSTRAINT FK_ReportDevelopmentBackupLog_Backup FOREIGN KEY (ReportDevelopmentBackupID)
        REFERENCES ReportDevelopmentBackup (ReportDevelopmentBackupID) ON DELETE SET NULL
);

DELIMITER //

CREATE PROCEDURE ReportDeploymentLogInsert(OUT p_ReportDeploymentLogID INT, IN p_ReportServer VARCHAR(255),
    IN p_ReportSubFolderForWeb VARCHAR(255), IN p_SessionGuid VARCHAR(50), IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO report.ReportDeploymentLog (ReportServer, ReportSubFolderForWeb, SessionGuid, CreatedUserID, CreatedDate)
    VALUES (p_ReportServer, p_ReportSubFolderForWeb, p_SessionGuid, p_CreatedUserID, p_CreatedDate);
    SET p_ReportDeploymentLogID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ReportDeploymentLogDetailInsert(OUT p_ReportDeploymentLogDetailID INT, IN p_ReportDeploymentLogID INT,
    IN p_ObjectName VARCHAR(255), IN p_ObjectTypeID INT, IN p_ObjectApplicationID INT, IN p_Folder VARCHAR(1000),
    IN p_ScriptExecutionOrder INT, IN p_IsSuccess BOOLEAN, IN p_ErrorMessage LONGTEXT)
BEGIN
    INSERT INTO report.ReportDeploymentLogDetail (ReportDeploymentLogID, ObjectName, ObjectTypeID, ObjectApplicationID, Folder,
        ScriptExecutionOrder, IsSuccess, ErrorMessage)
    VALUES (p_ReportDeploymentLogID, p_ObjectName, p_ObjectTypeID, COALESCE(p_ObjectApplicationID, 0), p_Folder,
        COALESCE(p_ScriptExecutionOrder, 0), COALESCE(p_IsSuccess, 0), p_ErrorMessage);
    SET p_ReportDeploymentLogDetailID = LAST_INSERT_ID();
END //

-- The lines of a deployment and/or of an object type (0 = any), in execution order.
CREATE PROCEDURE ReportDeploymentLogDetailGet(IN p_ReportDeploymentLogID INT, IN p_ObjectTypeID INT)
BEGIN
    SELECT d.ReportDeploymentLogDetailID, d.ReportDeploymentLogID, d.ObjectName, d.ObjectTypeID, t.ObjectType,
           d.ObjectApplicationID, d.Folder, d.ScriptExecutionOrder, d.IsSuccess, COALESCE(d.ErrorMessage, '') AS ErrorMessage
      FROM report.ReportDeploymentLogDetail d
      JOIN report.IXLATOReportDeploymentObjectType t ON t.ObjectTypeID = d.ObjectTypeID
     WHERE (NULLIF(p_ReportDeploymentLogID, 0) IS NULL OR d.ReportDeploymentLogID = p_ReportDeploymentLogID)
       AND (NULLIF(p_ObjectTypeID, 0) IS NULL OR d.ObjectTypeID = p_ObjectTypeID)
     ORDER BY d.ReportDeploymentLogID, d.ScriptExecutionOrder, d.ReportDeploymentLogDetailID;
END //

CREATE PROCEDURE ReportDevelopmentBackupInsert(OUT p_ReportDevelopmentBackupID INT, IN p_BackupName VARCHAR(255),
    IN p_BackupContent LONGBLOB, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO report.ReportDevelopmentBackup (BackupName, BackupContent, CreatedDate)
    VALUES (p_BackupName, p_BackupContent, p_CreatedDate);
    SET p_ReportDevelopmentBackupID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ReportDevelopmentBackupLogInsert(OUT p_ReportDevelopmentBackupLogID INT, IN p_ReportDevelopmentBackupID INT,
    IN p_IsSuccess BOOLEAN, IN p_ErrorMessage LONGTEXT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO report.ReportDevelopmentBackupLog (ReportDevelopmentBackupID, IsSuccess, ErrorMessage, CreatedDate)
    VALUES (NULLIF(p_ReportDevelopmentBackupID, 0), COALESCE(p_IsSuccess, 0), p_ErrorMessage, p_CreatedDate);
    SET p_ReportDevelopmentBackupLogID = LAST_INSERT_ID();
END //

-- Keeps the newest backups, as many as the setting CustomReportDevelopmentNumberOfBackupsToRetain
-- says; a setting of 0, empty or not a number keeps them all. Their log lines stay.
CREATE PROCEDURE PurgeDevelopmentBackups()
BEGIN
    DECLARE v_Retain INT DEFAULT 0;
    SELECT CASE WHEN TRIM(Value) REGEXP '^[0-9]+$' THEN CAST(TRIM(Value) AS UNSIGNED) ELSE 0 END INTO v_Retain
      FROM faster.ApplicationSettings
     WHERE Setting = 'CustomReportDevelopmentNumberOfBackupsToRetain';
    IF COALESCE(v_Retain, 0) > 0 THEN
        DELETE b FROM report.ReportDevelopmentBackup b
          JOIN (SELECT ReportDevelopmentBackupID
                  FROM (SELECT ReportDevelopmentBackupID,
                               ROW_NUMBER() OVER (ORDER BY CreatedDate DESC, ReportDevelopmentBackupID DESC) AS Position
                          FROM report.ReportDevelopmentBackup) ranked
                 WHERE ranked.Position > v_Retain) old ON old.ReportDevelopmentBackupID = b.ReportDevelopmentBackupID;
    END IF;
END //

-- The last backup attempt: when it ran and whether it succeeded.
CREATE PROCEDURE LastReportDevelopmentBackupGet()
BEGIN
    SELECT CreatedDate AS BackupDate, IsSuccess, ReportDevelopmentBackupID, ErrorMessage
      FROM report.ReportDevelopmentBackupLog
     ORDER BY CreatedDate DESC, ReportDevelopmentBackupLogID DESC
     LIMIT 1;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Data dictionary: every table (ObjectType 1) and view (3) of the application's schemas and
-- their columns (2), numbered once and kept with the description and mapping an editor gives
-- them; the catalogue (information_schema) supplies type, length, keys and nullability.
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE DataDictionaryObject (
    ObjectID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ObjectType SMALLINT NOT NULL,
    SchemaName VARCHAR(64) NOT NULL,
    TableName VARCHAR(64) NOT NULL,
    ColumnName VARCHAR(64) NOT NULL DEFAULT '',
    ParentObjectID INT NOT NULL DEFAULT 0,
    Description VARCHAR(4000) NULL,
    MappingDescription VARCHAR(4000) NULL,
    WebTableName VARCHAR(255) NULL,
    WebColumnMapping VARCHAR(255) NULL,
    WebTableID INT NOT NULL DEFAULT 0,
    UNIQUE KEY UX_DataDictionaryObject_Name (SchemaName, TableName, ColumnName),
    KEY IX_DataDictionaryObject_Parent (ParentObjectID)
);

DELIMITER //

-- Numbers the tables, views and columns the catalogue has and the dictionary does not yet.
CREATE PROCEDURE DataDictionaryRefresh()
BEGIN
    INSERT IGNORE INTO faster.DataDictionaryObject (ObjectType, SchemaName, TableName, ColumnName, ParentObjectID)
    SELECT IF(t.TABLE_TYPE = 'VIEW', 3, 1), t.TABLE_SCHEMA, t.TABLE_NAME, '', 0
      FROM information_schema.TABLES t
     WHERE t.TABLE_SCHEMA IN ('faster', 'security', 'maint', 'inventory', 'accounting', 'vendor', 'asset', 'dashboard',
                              'webservice', 'integration', 'report', 'fast', 'webapi')
     ORDER BY t.TABLE_SCHEMA, t.TABLE_NAME;
    INSERT IGNORE INTO faster.DataDictionaryObject (ObjectType, SchemaName, TableName, ColumnName, ParentObjectID)
    SELECT 2, c.TABLE_SCHEMA, c.TABLE_NAME, c.COLUMN_NAME, o.ObjectID
      FROM information_schema.COLUMNS c
      JOIN faster.DataDictionaryObject o ON o.SchemaName = c.TABLE_SCHEMA AND o.TableName = c.TABLE_NAME AND o.ColumnName = ''
     ORDER BY c.TABLE_SCHEMA, c.TABLE_NAME, c.ORDINAL_POSITION;
END //

-- The tree: tables and views, each followed by its columns.
CREATE PROCEDURE TreeInformationGet()
BEGIN
    CALL faster.DataDictionaryRefresh();
    SELECT o.ObjectID, IF(o.ColumnName = '', CONCAT(o.SchemaName, '.', o.TableName), o.ColumnName) AS ObjectName,
           o.ParentObjectID, COALESCE(CONCAT(p.SchemaName, '.', p.TableName), '') AS ParentObjectName, o.ObjectType
      FROM faster.DataDictionaryObject o
      LEFT JOIN faster.DataDictionaryObject p ON p.ObjectID = o.ParentObjectID
     ORDER BY o.SchemaName, o.TableName, o.ColumnName <> '', o.ObjectID;
END //

-- One object (of the type given, any type without one) and, for a table or view, its columns.
CREATE PROCEDURE ObjectInformationGet(IN p_ObjectID INT, IN p_ObjectType SMALLINT)
BEGIN
    CALL faster.DataDictionaryRefresh();
    SELECT o.ObjectID, IF(o.ColumnName = '', CONCAT(o.SchemaName, '.', o.TableName), o.ColumnName) AS ObjectName,
           o.ObjectType, o.ParentObjectID, COALESCE(o.Description, '') AS Description,
           COALESCE(c.COLUMN_TYPE, t.TABLE_TYPE, '') AS DataType,
           COALESCE(c.CHARACTER_MAXIMUM_LENGTH, c.NUMERIC_PRECISION) AS Length,
           COALESCE(c.COLUMN_KEY = 'PRI', 0) AS PrimaryKey,
           EXISTS (SELECT 1 FROM information_schema.KEY_COLUMN_USAGE k
                    WHERE k.TABLE_SCHEMA = o.SchemaName AND k.TABLE_NAME = o.TableName AND k.COLUMN_NAME = o.ColumnName
                      AND k.REFERENCED_TABLE_NAME IS NOT NULL) AS ForeignKey,
           IF(c.IS_NULLABLE = 'YES', 1, 0) AS AllowNull,
           COALESCE(o.WebTableName, '') AS WebTableName, COALESCE(o.WebColumnMapping, '') AS WebColumnMapping,
           COALESCE(o.MappingDescription, '') AS MappingDescription, o.WebTableID
      FROM faster.DataDictionaryObject o
      LEFT JOIN information_schema.COLUMNS c
        ON o.ColumnName <> '' AND c.TABLE_SCHEMA = o.SchemaName AND c.TABLE_NAME = o.TableName AND c.COLUMN_NAME = o.ColumnName
      LEFT JOIN information_schema.TABLES t
        ON o.ColumnName = '' AND t.TABLE_SCHEMA = o.SchemaName AND t.TABLE_NAME = o.TableName
     WHERE (o.ObjectID = p_ObjectID AND (p_ObjectType IS NULL OR o.ObjectType = p_ObjectType))
        OR o.ParentObjectID IN (SELECT s.ObjectID FROM faster.DataDictionaryObject s
                                 WHERE s.ObjectID = p_ObjectID AND s.ColumnName = ''
                                   AND (p_ObjectType IS NULL OR s.ObjectType = p_ObjectType))
     ORDER BY o.ObjectID <> p_ObjectID, c.ORDINAL_POSITION, o.ObjectID;
END //

CREATE PROCEDURE TableInformationUpdate(IN p_Description VARCHAR(4000), IN p_MappingDescription VARCHAR(4000), IN p_ObjectID INT)
BEGIN
    UPDATE faster.DataDictionaryObject
       SET Description = p_Description, MappingDescription = p_MappingDescription
     WHERE ObjectID = p_ObjectID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- FAST (Federal Automotive Statistical Tool) reports. An asset's vehicle type is the FAST vehicle
-- type of its class, its fuel the first fuel it takes (cost-history slot, then fuel), its
-- ownership read from its acquire type: a type naming GSA is GSA leased, one naming a lease
-- commercially leased, any other (or none) owned. Law-enforcement, armored and non-MSA flags are
-- kept per asset in fast.AssetAttribute (none set when an asset has no row). Templates and
-- incoming assets are not vehicles; the inventory leaves out disposed ones.
-- ---------------------------------------------------------------------------------------------
USE fast;

CREATE TABLE AssetAttribute (
    AssetID INT NOT NULL PRIMARY KEY,
    IsLawEnforcement BOOLEAN NOT NULL DEFAULT 0,
    IsArmored BOOLEAN NOT NULL DEFAULT 0,
    IsNonMsa BOOLEAN NOT NULL DEFAULT 0
);

CREATE VIEW vAssetFast AS
SELECT a.AssetID, a.AssetOrganization, a.StateID, COALESCE(s.State, '') AS State, COALESCE(a.ZipCode, '') AS ZipCode,
       vt.VehicleTypeID, COALESCE(vt.VehicleTypeDesc, '') AS VehicleTypeDesc,
       af.FuelID, COALESCE(f.FuelDesc, '') AS FuelDesc,
       aq.AcquireTypeID, COALESCE(t.AcquireType, '') AS AcquireType,
       CASE WHEN t.AcquireType LIKE '%GSA%' THEN 'G' WHEN t.AcquireType LIKE '%leas%' THEN 'C' ELSE 'O' END AS Ownership,
       COALESCE(x.IsLawEnforcement, 0) AS IsLawEnforcement, COALESCE(x.IsArmored, 0) AS IsArmored,
       COALESCE(x.IsNonMsa, 0) AS IsNonMsa,
       CASE WHEN COALESCE(a.InServiceDate, aq.AcquireDate) IS NOT NULL
            THEN TIMESTAMPDIFF(MONTH, COALESCE(a.InServiceDate, aq.AcquireDate), UTC_TIMESTAMP()) / 12.0
            WHEN a.Year > 0 THEN YEAR(UTC_TIMESTAMP()) - a.Year
            ELSE 0 END AS AgeYears,
       COALESCE(aq.AcquireCost, 0) AS AcquireCost, COALESCE(r.ResidualValue, 0) AS ResidualValue, r.DeprecLifeExpect,
       (d.DisposeDate IS NOT NULL) AS IsDisposed
  FROM asset.Asset a
  LEFT JOIN faster.IXLATOState s ON s.StateID = a.StateID
  LEFT JOIN faster.TLClass c ON c.Class = a.Class
  LEFT JOIN fast.TLVehicleType vt
    ON vt.VehicleTypeID = (SELECT MIN(v2.VehicleTypeID) FROM fast.TLVehicleType v2 WHERE v2.ClassID = c.ClassID)
  LEFT JOIN asset.Fuel af
    ON af.AssetID = a.AssetID
   AND af.FuelID = (SELECT f2.FuelID FROM asset.Fuel f2 WHERE f2.AssetID = a.AssetID
                     ORDER BY COALESCE(f2.HistoryQtyReference, 32767), f2.FuelID LIMIT 1)
  LEFT JOIN faster.TLFuel f ON f.FuelID = af.FuelID
  LEFT JOIN asset.Acquire aq ON aq.AssetID = a.AssetID
  LEFT JOIN faster.TLAcquireType t ON t.AcquireTypeID = aq.AcquireTypeID
  LEFT JOIN asset.Replace r ON r.AssetID = a.AssetID
  LEFT JOIN asset.Dispose d ON d.AssetID = a.AssetID
  LEFT JOIN fast.AssetAttribute x ON x.AssetID = a.AssetID
 WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0;

DELIMITER //

-- Vehicles in service by state, zip code, vehicle type, fuel and flags, counted by ownership,
-- with the summed age of the owned ones (the report averages it). The zip code matches exactly
-- with p_ExactMatchFlag, as a prefix otherwise; other filters left NULL take all.
CREATE PROCEDURE VehicleInventoryGet(IN p_Organization VARCHAR(50), IN p_VehicleTypeID INT, IN p_FuelTypeID INT,
    IN p_StateID INT, IN p_ZipCode VARCHAR(10), IN p_ExactMatchFlag BOOLEAN)
BEGIN
    SELECT v.State, v.ZipCode, v.VehicleTypeDesc, v.FuelDesc,
           SUM(v.Ownership = 'C') AS CommericalLeaseQty, SUM(v.Ownership = 'G') AS GsaLeasedQty,
           SUM(v.Ownership = 'O') AS OwnedQty,
           CAST(SUM(IF(v.Ownership = 'O', v.AgeYears, 0)) AS DECIMAL(18,4)) AS OwnedAge,
           v.IsLawEnforcement AS LawEnforcement, v.IsNonMsa AS NonMsa, v.IsArmored AS Armored,
           COUNT(*) AS AssetCount
      FROM fast.vAssetFast v
     WHERE v.IsDisposed = 0
       AND (p_Organization IS NULL OR v.AssetOrganization = p_Organization)
       AND (p_VehicleTypeID IS NULL OR v.VehicleTypeID = p_VehicleTypeID)
       AND (p_FuelTypeID IS NULL OR v.FuelID = p_FuelTypeID)
       AND (p_StateID IS NULL OR v.StateID = p_StateID)
       AND (p_ZipCode IS NULL OR v.ZipCode = p_ZipCode
            OR (NOT COALESCE(p_ExactMatchFlag, 0) AND v.ZipCode LIKE CONCAT(p_ZipCode, '%')))
     GROUP BY v.State, v.ZipCode, v.VehicleTypeDesc, v.FuelDesc, v.IsLawEnforcement, v.IsNonMsa, v.IsArmored
     ORDER BY v.State, v.ZipCode, v.VehicleTypeDesc, v.FuelDesc, v.IsLawEnforcement, v.IsNonMsa, v.IsArmored;
END //

-- Fuel taken by fuel, zip code and state, in units, split by the ownership of the asset fuelled.
CREATE PROCEDURE FuelCostConsumptionGet(IN p_Organization VARCHAR(50), IN p_StateID INT, IN p_ZipCode VARCHAR(10),
    IN p_FuelTypeID INT, IN p_ExactMatchFlag BOOLEAN)
BEGIN
    SELECT f.FuelDesc, v.ZipCode, v.State,
           SUM(IF(v.Ownership = 'C', ft.Qty, 0)) AS CommLeased_U_Consumed,
           SUM(IF(v.Ownership = 'G', ft.Qty, 0)) AS GSALeased_U_Consumed,
           SUM(IF(v.Ownership = 'O', ft.Qty, 0)) AS Owned_U_Consumed
      FROM inventory.FuelTransaction ft
      JOIN fast.vAssetFast v ON v.AssetID = ft.AssetID
      JOIN faster.TLFuel f ON f.FuelID = ft.FuelID
     WHERE (p_Organization IS NULL OR v.AssetOrganization = p_Organization)
       AND (p_StateID IS NULL OR v.StateID = p_StateID)
       AND (p_FuelTypeID IS NULL OR ft.FuelID = p_FuelTypeID)
       AND (p_ZipCode IS NULL OR v.ZipCode = p_ZipCode
            OR (NOT COALESCE(p_ExactMatchFlag, 0) AND v.ZipCode LIKE CONCAT(p_ZipCode, '%')))
     GROUP BY f.FuelDesc, v.ZipCode, v.State
     ORDER BY f.FuelDesc, v.State, v.ZipCode;
END //

-- Costs and miles by acquire type, vehicle type and flags: the indirect cost is the markup the
-- cost history carries, the maintenance cost its maintenance cost; owned vehicles bring their
-- acquisition cost and a year's straight-line depreciation (cost less residual value over the
-- depreciation life in years), leased ones their cost as leased cost; miles are this fiscal
-- year's on odometer/mileage meters.
CREATE PROCEDURE VehicleCostMileageDataGet(IN p_Organization VARCHAR(50), IN p_VehicleTypeID INT, IN p_AcquireTypeID INT)
BEGIN
    SELECT v.AcquireType, v.VehicleTypeDesc, v.IsLawEnforcement, v.IsArmored,
           SUM(COALESCE((SELECT SUM(h.AccidentMarkupCost + h.CapitalMarkupCost + h.FuelMarkupCost + h.MaintenanceMarkupCost)
                           FROM asset.History h WHERE h.AssetID = v.AssetID), 0)) AS IndirectCost,
           SUM(COALESCE((SELECT SUM(h.MaintenanceCost) FROM asset.History h WHERE h.AssetID = v.AssetID), 0)) AS MaintenanceCost,
           SUM(IF(v.Ownership = 'O' AND v.DeprecLifeExpect > 0,
                  GREATEST(v.AcquireCost - v.ResidualValue, 0) / v.DeprecLifeExpect, 0)) AS Depreciation,
           SUM(IF(v.Ownership <> 'O', v.AcquireCost, 0)) AS LeasedCost,
           SUM(IF(v.Ownership = 'O', v.AcquireCost, 0)) AS AcquisitionCost,
           SUM(COALESCE((SELECT SUM(GREATEST(m.ActualReading - m.BeginFYReading, 0))
                           FROM asset.Meter m JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
                          WHERE m.AssetID = v.AssetID AND (mt.MeterDesc LIKE '%odometer%' OR mt.MeterDesc LIKE '%mile%')), 0)) AS Miles
      FROM fast.vAssetFast v
     WHERE (p_Organization IS NULL OR v.AssetOrganization = p_Organization)
       AND (p_VehicleTypeID IS NULL OR v.VehicleTypeID = p_VehicleTypeID)
       AND (p_AcquireTypeID IS NULL OR v.AcquireTypeID = p_AcquireTypeID)
     GROUP BY v.AcquireType, v.VehicleTypeDesc, v.IsLawEnforcement, v.IsArmored
     ORDER BY v.AcquireType, v.VehicleTypeDesc, v.IsLawEnforcement, v.IsArmored;
END //

-- The vehicle inventory of every organization (the maintenance side's unfiltered call).
CREATE PROCEDURE maint.VehicleInventoryGet()
BEGIN
    CALL fast.VehicleInventoryGet(NULL, NULL, NULL, NULL, NULL, 0);
END //

DELIMITER ;
