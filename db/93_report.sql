-- Report schema: scheduled report exports (report.ExportAndSchedule) with their delivery
-- configuration (one per export, with the export format from report.ReportExportOption) and their
-- schedule (one per export), the history of their runs and the log lines the runs write.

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

-- The log lines of an export, newest first, with the level's name.
CREATE PROCEDURE ReportScheduleLogsGet(IN p_ExportAndScheduleID INT)
BEGIN
    SELECT l.ReportExecutionlogID, l.ExportAndScheduleID, l.LogDate,
           COALESCE(v.IntegrationLogLevel, CAST(l.IntegrationLogLevelID AS CHAR)) AS IntegrationLogLevelID, l.Message
      FROM report.ReportExecutionlog l
      LEFT JOIN integration.IXLATOIntegrationLogLevel v ON v.IntegrationLogLevelID = l.IntegrationLogLevelID
     WHERE l.ExportAndScheduleID = p_ExportAndScheduleID
     ORDER BY l.LogDate DESC, l.ReportExecutionlogID DESC;
END //

DELIMITER ;
