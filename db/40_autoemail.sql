-- Automatic e-mail and notifications (faster schema): the e-mail templates and the fields their
-- bodies may name (IXLATOAutoEmailTemplate(Field)Info(List)), one body per template
-- (AutoEmailTemplateBody(Info(List))), the record a body's placeholders are filled from
-- (AutoEmailMessageBodyInfo), the log of sent notifications and its search
-- (NotificationLog(List), NotificationLogInfo(List)) and the PM e-mail schedule
-- (PmScheduler, PmSchedulerInfo). Dates are stored in UTC.

USE faster;

CREATE TABLE IXLATOAutoEmailTemplate (
    AutoEmailTemplateID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AutoEmailTemplateName VARCHAR(100) NOT NULL,
    UNIQUE KEY UX_IXLATOAutoEmailTemplate_Name (AutoEmailTemplateName)
);

-- FriendlyName is the text a body writes between brackets, e.g. [Asset Number].
CREATE TABLE IXLATOAutoEmailTemplateField (
    AutoEmailTemplateFieldID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TableName VARCHAR(128) NOT NULL,
    ColumnName VARCHAR(128) NOT NULL,
    FriendlyName VARCHAR(100) NOT NULL,
    UNIQUE KEY UX_IXLATOAutoEmailTemplateField_FriendlyName (FriendlyName)
);

CREATE TABLE AutoEmailTemplateBody (
    AutoEmailTemplateBodyID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AutoEmailTemplateID INT NOT NULL,
    AdvancedNotification INT NOT NULL DEFAULT 0,
    Subject VARCHAR(255) NULL,
    Message LONGTEXT NOT NULL,
    TextMessage LONGTEXT NULL,
    EmailFrom VARCHAR(512) NOT NULL,
    PMVariance INT NOT NULL DEFAULT 0,
    IsIncludeCalendarAppointment BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_AutoEmailTemplateBody_Template (AutoEmailTemplateID),
    CONSTRAINT FK_AutoEmailTemplateBody_Template FOREIGN KEY (AutoEmailTemplateID) REFERENCES IXLATOAutoEmailTemplate (AutoEmailTemplateID)
);

-- One row per message sent to one address; ContactID (asset contact) or PersonID says who it was.
CREATE TABLE NotificationLog (
    NotificationLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AutoEmailTemplateID INT NOT NULL,
    AssetID INT NOT NULL,
    AssetNumber VARCHAR(50) NOT NULL,
    ContactID INT NULL,
    PersonID INT NULL,
    `Date` DATETIME NOT NULL,
    `From` VARCHAR(512) NOT NULL,
    `To` VARCHAR(512) NOT NULL,
    Description LONGTEXT NULL,
    Subject VARCHAR(255) NULL,
    NotificationType VARCHAR(50) NULL,
    IsDeleted BOOLEAN NOT NULL DEFAULT 0,
    KEY IX_NotificationLog_Date (`Date`),
    CONSTRAINT FK_NotificationLog_Template FOREIGN KEY (AutoEmailTemplateID) REFERENCES IXLATOAutoEmailTemplate (AutoEmailTemplateID)
);

-- RecurrenceTypeID: 1 daily, 2 weekly (Common.RecurrenceType). WeekDays: bit 6 Sunday .. bit 0 Saturday.
CREATE TABLE PmScheduler (
    SchedulerID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    StartTime DATETIME NOT NULL,
    RecurrenceTypeID INT NOT NULL,
    RecurEvery INT NULL,
    WeekDays INT NULL,
    DayType BOOLEAN NULL,
    RecurrenceStartDate DATETIME NOT NULL,
    RecurrenceEndDate DATETIME NOT NULL,
    Occurrence INT NULL,
    InformUserOnLastOccurrence BOOLEAN NOT NULL DEFAULT 0,
    AdminEmailID VARCHAR(512) NULL,
    CCEmailID VARCHAR(512) NULL,
    BCCEmailID VARCHAR(512) NULL,
    SendScheduledNotification BOOLEAN NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL
);

DELIMITER //

-- One template by ID or by name, or all of them.
CREATE PROCEDURE IXLATOAutoEmailTemplateGet(IN p_AutoEmailTemplateID INT, IN p_AutoEmailTemplateName VARCHAR(100))
BEGIN
    SELECT AutoEmailTemplateID, AutoEmailTemplateName
      FROM faster.IXLATOAutoEmailTemplate
     WHERE (p_AutoEmailTemplateID IS NULL OR AutoEmailTemplateID = p_AutoEmailTemplateID)
       AND (p_AutoEmailTemplateName IS NULL OR AutoEmailTemplateName = p_AutoEmailTemplateName)
     ORDER BY AutoEmailTemplateName;
END //

CREATE PROCEDURE IXLATOAutoEmailTemplateFieldGet(IN p_AutoEmailTemplateFieldID INT)
BEGIN
    SELECT AutoEmailTemplateFieldID, TableName, ColumnName, FriendlyName
      FROM faster.IXLATOAutoEmailTemplateField
     WHERE p_AutoEmailTemplateFieldID IS NULL OR AutoEmailTemplateFieldID = p_AutoEmailTemplateFieldID
     ORDER BY FriendlyName;
END //

-- One body by its ID, the body of a template, or all bodies.
CREATE PROCEDURE AutoEmailTemplateBodyGet(IN p_AutoEmailTemplateBodyID INT, IN p_AutoEmailTemplateID INT)
BEGIN
    SELECT AutoEmailTemplateBodyID, AutoEmailTemplateID, AdvancedNotification, Subject, Message, TextMessage, EmailFrom,
           CreatedDate, ModifiedDate, CreatedUserID, ModifiedUserID, PMVariance, IsIncludeCalendarAppointment
      FROM faster.AutoEmailTemplateBody
     WHERE (p_AutoEmailTemplateBodyID IS NULL OR AutoEmailTemplateBodyID = p_AutoEmailTemplateBodyID)
       AND (p_AutoEmailTemplateID IS NULL OR AutoEmailTemplateID = p_AutoEmailTemplateID)
     ORDER BY AutoEmailTemplateID;
END //

CREATE PROCEDURE AutoEmailTemplateBodyInsert(
    IN p_AutoEmailTemplateID INT, IN p_AdvancedNotificationInDays INT, IN p_Subject VARCHAR(255), IN p_Message LONGTEXT,
    IN p_EmailFrom VARCHAR(512), OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_PMVariance INT,
    IN p_IsIncludeCalendarAppointment BOOLEAN, OUT p_AutoEmailTemplateBodyID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_AutoEmailTemplateBodyID = (SELECT COALESCE(MAX(AutoEmailTemplateBodyID), 0) + 1 FROM faster.AutoEmailTemplateBody);
    INSERT INTO faster.AutoEmailTemplateBody (AutoEmailTemplateBodyID, AutoEmailTemplateID, AdvancedNotification, Subject,
        Message, EmailFrom, PMVariance, IsIncludeCalendarAppointment, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_AutoEmailTemplateBodyID, p_AutoEmailTemplateID, COALESCE(p_AdvancedNotificationInDays, 0), p_Subject,
        p_Message, p_EmailFrom, COALESCE(p_PMVariance, 0), COALESCE(p_IsIncludeCalendarAppointment, 0),
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
END //

CREATE PROCEDURE AutoEmailTemplateBodyUpdate(
    IN p_AutoEmailTemplateID INT, IN p_AdvancedNotificationInDays INT, IN p_Subject VARCHAR(255), IN p_Message LONGTEXT,
    IN p_EmailFrom VARCHAR(512), OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_PMVariance INT,
    IN p_IsIncludeCalendarAppointment BOOLEAN, IN p_AutoEmailTemplateBodyID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.AutoEmailTemplateBody
       SET AutoEmailTemplateID = p_AutoEmailTemplateID, AdvancedNotification = COALESCE(p_AdvancedNotificationInDays, 0),
           Subject = p_Subject, Message = p_Message, EmailFrom = p_EmailFrom, PMVariance = COALESCE(p_PMVariance, 0),
           IsIncludeCalendarAppointment = COALESCE(p_IsIncludeCalendarAppointment, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE AutoEmailTemplateBodyID = p_AutoEmailTemplateBodyID;
END //

-- The record a body's placeholders are filled from: an asset (with its PM schedule, alert or
-- customer appointment), or an acquisition (p_AcquistionID, spelled as the code sends it).
-- The asset columns come from asset.Asset and the maintenance tables of those areas.
CREATE PROCEDURE AutoEmailMessageBodyGet(
    IN p_DocumentID INT, IN p_AssetID INT, IN p_Pm VARCHAR(50), IN p_RequestID INT, IN p_RepairRequestID INT,
    IN p_AlertID INT, IN p_CustomerAppointmentID INT, IN p_AcquistionID INT, IN p_PendingRepairID INT)
BEGIN
    IF p_AcquistionID IS NOT NULL THEN
        SELECT ap.AcquisitionNumber, ap.AcquisitionStatusDesc, ap.PurchaseTypeDesc, ap.BidNumber, ap.Qty,
               ap.PurchaseOrderNumber, ap.AssetsReceivedDate, ap.Comment, ap.VendorName,
               ap.OrganizationDesc, ap.DepartmentDesc, ap.Year, ap.Make, ap.Model
          FROM asset.AcquisitionPlanning ap
         WHERE ap.AcquisitionID = p_AcquistionID;
    ELSE
        SELECT a.AssetNumber, COALESCE(ms.MaintShopDesc, '') AS AssetShopDesc, COALESCE(a.SerialNumber, '') AS SerialNumber,
               COALESCE(a.License, '') AS License, CAST(NULL AS CHAR) AS StatusDesc, CAST(NULL AS DATETIME) AS PromiseDate,
               CAST(NULL AS CHAR) AS DocumentMaintShopDesc, CAST(NULL AS CHAR) AS Email,
               CAST(NULL AS CHAR) AS PendingRepairMaintShopDesc, CAST(NULL AS CHAR) AS GroupDesc,
               CAST(NULL AS CHAR) AS ComponentDesc, CAST(NULL AS CHAR) AS ActionDesc,
               CAST(NULL AS DATETIME) AS EstimatedStartDate, CAST(NULL AS CHAR) AS PmDesc,
               CAST(NULL AS CHAR) AS PmDateLength, CAST(NULL AS CHAR) AS PmDatePreviousDate,
               CAST(NULL AS CHAR) AS PmDateNextDate, CAST(NULL AS CHAR) AS PmMeterLength,
               CAST(NULL AS CHAR) AS PmMeterPrevious, CAST(NULL AS CHAR) AS PmMeterNext,
               CAST(NULL AS CHAR) AS PmFuelLength, CAST(NULL AS CHAR) AS PmFuelPrevious, CAST(NULL AS CHAR) AS PmFuelNext,
               CAST(NULL AS CHAR) AS Alert, CAST(NULL AS CHAR) AS AlertCodeDescription,
               CAST(NULL AS DATETIME) AS FirstOccurrenceDate, CAST(NULL AS DATETIME) AS LastOccurrenceDate,
               CAST(NULL AS SIGNED) AS OccurrenceCount, CAST(NULL AS CHAR) AS CustomerAppointmentStatus,
               CAST(NULL AS CHAR) AS CustomerAppointmentMaintShopDesc, CAST(NULL AS DATETIME) AS CustomerAppointmentDateTime,
               CAST(NULL AS CHAR) AS CustomerAppointmentNote, CAST(NULL AS CHAR) AS ServiceList,
               CAST(NULL AS CHAR) AS OtherServiceList,
               o.OrganizationDesc, d.DepartmentDesc, a.Year, mk.Make, md.Model
          FROM asset.Asset a
          LEFT JOIN faster.TLMaintShop ms ON ms.MaintShop = a.AssetShop
          LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
          LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
          LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
          LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
         WHERE a.AssetID = p_AssetID;
    END IF;
END //

CREATE PROCEDURE NotificationLogInsert(
    IN p_AutoEmailTemplateID INT, IN p_AssetID INT, IN p_AssetNumber VARCHAR(50), IN p_ContactID INT,
    IN p_From VARCHAR(512), IN p_To VARCHAR(512), IN p_Description LONGTEXT, IN p_Subject VARCHAR(255),
    OUT p_NotificationLogID INT, IN p_NotificationType VARCHAR(50), IN p_PersonID INT)
BEGIN
    SET p_NotificationLogID = (SELECT COALESCE(MAX(NotificationLogID), 0) + 1 FROM faster.NotificationLog);
    INSERT INTO faster.NotificationLog (NotificationLogID, AutoEmailTemplateID, AssetID, AssetNumber, ContactID, PersonID,
        `Date`, `From`, `To`, Description, Subject, NotificationType)
    VALUES (p_NotificationLogID, p_AutoEmailTemplateID, p_AssetID, p_AssetNumber, p_ContactID, p_PersonID,
        UTC_TIMESTAMP(), p_From, p_To, p_Description, p_Subject, p_NotificationType);
END //

-- One entry, the entries of a template, or a search. Text filters match exactly with
-- p_ExactMatchFlag, otherwise anywhere in the value; dates compare with the UTC bounds; names
-- are the logged person's; a missing contact or person comes back as 0. p_NumberOfRecord: the most rows to return in, the number found out.
CREATE PROCEDURE NotificationLogGet(
    IN p_NotificationLogID INT, IN p_AutoEmailTemplateID INT, IN p_AssetNumber VARCHAR(50), IN p_StartDate DATETIME,
    IN p_EndDate DATETIME, IN p_LocalStartDate DATETIME, IN p_LocalEndDate DATETIME, IN p_FirstName VARCHAR(100),
    IN p_LastName VARCHAR(100), IN p_MessageString VARCHAR(4000), IN p_NotificationType VARCHAR(50),
    IN p_ExactMatchFlag BOOLEAN, INOUT p_NumberOfRecord INT)
BEGIN
    DECLARE v_Exact BOOLEAN DEFAULT COALESCE(p_ExactMatchFlag, 0);
    DECLARE v_Limit INT DEFAULT COALESCE(p_NumberOfRecord, 2147483647);

    CREATE OR REPLACE TEMPORARY TABLE tmp_NotificationLogFound AS
    SELECT n.NotificationLogID
      FROM faster.NotificationLog n
      LEFT JOIN faster.Person p ON p.PersonID = n.PersonID
     WHERE n.IsDeleted = 0
       AND (p_NotificationLogID IS NULL OR n.NotificationLogID = p_NotificationLogID)
       AND (COALESCE(p_AutoEmailTemplateID, 0) = 0 OR n.AutoEmailTemplateID = p_AutoEmailTemplateID)
       AND (p_AssetNumber IS NULL OR (v_Exact AND n.AssetNumber = p_AssetNumber)
            OR (NOT v_Exact AND n.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')))
       AND (p_StartDate IS NULL OR n.`Date` >= p_StartDate)
       AND (p_EndDate IS NULL OR n.`Date` <= p_EndDate)
       AND (p_FirstName IS NULL OR (v_Exact AND p.FirstName = p_FirstName)
            OR (NOT v_Exact AND p.FirstName LIKE CONCAT('%', p_FirstName, '%')))
       AND (p_LastName IS NULL OR (v_Exact AND p.LastName = p_LastName)
            OR (NOT v_Exact AND p.LastName LIKE CONCAT('%', p_LastName, '%')))
       AND (p_MessageString IS NULL OR (v_Exact AND n.Description = p_MessageString)
            OR (NOT v_Exact AND n.Description LIKE CONCAT('%', p_MessageString, '%')))
       AND (p_NotificationType IS NULL OR p_NotificationType = '' OR n.NotificationType = p_NotificationType);

    SET p_NumberOfRecord = (SELECT COUNT(*) FROM tmp_NotificationLogFound);

    SELECT n.NotificationLogID, n.AutoEmailTemplateID, n.AssetID, n.AssetNumber, n.Subject, t.AutoEmailTemplateName,
           COALESCE(n.ContactID, 0) AS ContactID, COALESCE(n.PersonID, 0) AS PersonID, n.`Date`, n.`From`, n.`To`, n.Description, n.NotificationType
      FROM tmp_NotificationLogFound f
      JOIN faster.NotificationLog n ON n.NotificationLogID = f.NotificationLogID
      JOIN faster.IXLATOAutoEmailTemplate t ON t.AutoEmailTemplateID = n.AutoEmailTemplateID
     ORDER BY n.`Date` DESC, n.NotificationLogID DESC
     LIMIT v_Limit;

    DROP TEMPORARY TABLE tmp_NotificationLogFound;
END //

CREATE PROCEDURE NotificationLogDelete(IN p_NotificationLogID INT)
BEGIN
    DELETE FROM faster.NotificationLog WHERE NotificationLogID = p_NotificationLogID;
END //

-- p_NotificationLogs: the IDs as the bridge hands a table on, [{"NotificationLog":"12"}, ...].
CREATE PROCEDURE NotificationLogsUpdate(IN p_NotificationLogs LONGTEXT)
BEGIN
    UPDATE faster.NotificationLog n
      JOIN JSON_TABLE(p_NotificationLogs, '$[*]' COLUMNS (NotificationLog VARCHAR(20) PATH '$.NotificationLog')) j
        ON n.NotificationLogID = CAST(j.NotificationLog AS INT)
       SET n.IsDeleted = 1;
END //

-- One schedule by ID, or the latest one.
CREATE PROCEDURE PmSchedulerGet(IN p_SchedulerID INT)
BEGIN
    SELECT SchedulerID, StartTime, RecurrenceTypeID, RecurEvery, WeekDays, DayType, RecurrenceStartDate,
           RecurrenceEndDate, Occurrence, InformUserOnLastOccurrence, AdminEmailID, CreatedUserID,
           CCEmailID, BCCEmailID, SendScheduledNotification
      FROM faster.PmScheduler
     WHERE p_SchedulerID IS NULL OR SchedulerID = p_SchedulerID
     ORDER BY SchedulerID DESC
     LIMIT 1;
END //

-- Saving a schedule (new or edited) stores it as the latest one.
CREATE PROCEDURE PmSchedulerInsert(
    IN p_StartTime DATETIME, IN p_RecurrenceTypeID INT, IN p_RecurEvery INT, IN p_WeekDays INT, IN p_DayType BOOLEAN,
    IN p_RecurrenceStartDate DATETIME, IN p_RecurrenceEndDate DATETIME, IN p_Occurrence INT,
    IN p_InformUserOnLastOccurrence BOOLEAN, IN p_AdminEmailID VARCHAR(512), IN p_CreatedUserID INT,
    OUT p_SchedulerID INT, IN p_CCEmailID VARCHAR(512), IN p_BCCEmailID VARCHAR(512), IN p_SendScheduledNotification BOOLEAN)
BEGIN
    SET p_SchedulerID = (SELECT COALESCE(MAX(SchedulerID), 0) + 1 FROM faster.PmScheduler);
    INSERT INTO faster.PmScheduler (SchedulerID, StartTime, RecurrenceTypeID, RecurEvery, WeekDays, DayType,
        RecurrenceStartDate, RecurrenceEndDate, Occurrence, InformUserOnLastOccurrence, AdminEmailID, CCEmailID,
        BCCEmailID, SendScheduledNotification, CreatedUserID, CreatedDate)
    VALUES (p_SchedulerID, p_StartTime, p_RecurrenceTypeID, p_RecurEvery, p_WeekDays, p_DayType,
        p_RecurrenceStartDate, p_RecurrenceEndDate, p_Occurrence, COALESCE(p_InformUserOnLastOccurrence, 0), p_AdminEmailID,
        p_CCEmailID, p_BCCEmailID, p_SendScheduledNotification, COALESCE(p_CreatedUserID, 0), UTC_TIMESTAMP());
END //

DELIMITER ;

-- The templates the code looks up by name (Common.StringResources).
INSERT INTO IXLATOAutoEmailTemplate (AutoEmailTemplateID, AutoEmailTemplateName) VALUES
    (1, 'Work Order'),
    (2, 'PM'),
    (3, 'Customer Portal'),
    (4, 'Maintenance'),
    (5, 'Pending Repair From Alert'),
    (6, 'Appointment'),
    (7, 'Acquisition Plan'),
    (8, 'Alert');

-- The placeholders AutoEmailMessageBodyGenerate fills in.
INSERT INTO IXLATOAutoEmailTemplateField (TableName, ColumnName, FriendlyName) VALUES
    ('Asset', 'AssetNumber', 'Asset Number'),
    ('Asset', 'AssetShopDesc', 'Asset Shop Description'),
    ('Asset', 'OrganizationDesc', 'Asset Organization Description'),
    ('Asset', 'DepartmentDesc', 'Asset Department Description'),
    ('Asset', 'SerialNumber', 'Asset VIN/Serial Number'),
    ('Asset', 'License', 'Asset License'),
    ('Asset', 'Year', 'Asset Year'),
    ('Asset', 'Make', 'Asset Make'),
    ('Asset', 'Model', 'Asset Model'),
    ('WorkOrder', 'PromiseDate', 'WorkOrder PromiseDate'),
    ('WorkOrder', 'StatusDesc', 'WorkOrder Status'),
    ('WorkOrder', 'DocumentMaintShopDesc', 'Document MaintShop Description'),
    ('WorkOrder', 'Email', 'Document ContactEmail'),
    ('PendingRepair', 'PendingRepairMaintShopDesc', 'PendingRepair MaintShop Description'),
    ('PendingRepair', 'PendingRepairDesc', 'PendingRepair Repair Description'),
    ('PendingRepairAsset', 'EstimatedStartDate', 'PendingRepairAsset EstimatedStartDate'),
    ('AssetPm', 'PmDesc', 'Asset Pm Description'),
    ('AssetPm', 'PmDateLength', 'Asset PmDateLength'),
    ('AssetPm', 'PmDatePreviousDate', 'Asset PmDatePreviousDate'),
    ('AssetPm', 'PmDateNextDate', 'Asset PmDateNextDate'),
    ('AssetPm', 'PmMeterLength', 'Asset PmMeterLength'),
    ('AssetPm', 'PmMeterPrevious', 'Asset PmMeterPrevious'),
    ('AssetPm', 'PmMeterNext', 'Asset PmMeterNext'),
    ('AssetPm', 'PmFuelLength', 'Asset PmFuelLength'),
    ('AssetPm', 'PmFuelPrevious', 'Asset PmFuelPrevious'),
    ('AssetPm', 'PmFuelNext', 'Asset PmFuelNext'),
    ('Request', 'ServiceList', 'Service'),
    ('Request', 'OtherServiceList', 'OtherServicesList'),
    ('Alert', 'Alert', 'Alert'),
    ('Alert', 'AlertCodeDescription', 'Alert Code Description'),
    ('Alert', 'FirstOccurrenceDate', 'First Occurrence Date'),
    ('Alert', 'LastOccurrenceDate', 'Last Occurrence Date'),
    ('Alert', 'OccurrenceCount', 'Occurrence Count'),
    ('CustomerAppointment', 'CustomerAppointmentStatus', 'Customer Appointment Status'),
    ('CustomerAppointment', 'CustomerAppointmentMaintShopDesc', 'Customer Appointment Maint Shop'),
    ('CustomerAppointment', 'CustomerAppointmentDateTime', 'Customer Appointment DateTime'),
    ('CustomerAppointment', 'CustomerAppointmentNote', 'Customer Appointment Note'),
    ('AcquisitionPlanning', 'AcquisitionNumber', 'Acquisition Number'),
    ('AcquisitionPlanning', 'BidNumber', 'Bid/Request Number'),
    ('AcquisitionPlanning', 'AcquisitionStatusDesc', 'Acquisition Status'),
    ('AcquisitionPlanning', 'PurchaseTypeDesc', 'Purchase Type'),
    ('AcquisitionPlanning', 'Qty', 'Acquisition Qty'),
    ('AcquisitionPlanning', 'VendorName', 'Vendor Name'),
    ('AcquisitionPlanning', 'PurchaseOrderNumber', 'Purchase Order Number'),
    ('AcquisitionPlanning', 'AssetsReceivedDate', 'Acquisition Assets Received Date'),
    ('AcquisitionPlanning', 'Comment', 'Acquisition Comment');
