-- Maintenance setup and searches: alert codes and what an imported alert leads to (a
-- pending repair, a service request or an asset history entry), the alerts themselves, pending
-- repairs, and the maintenance searches that run through stored procedures. The alert table and
-- the requests are the portal area's (db/71_maintenance_costs.sql); work orders, repairs and
-- pending repair assets are db/70_maintenance.sql's.

-- ---------------------------------------------------------------------------------------------
-- Code tables the alert and SA paths read (faster schema)
-- ---------------------------------------------------------------------------------------------
USE faster;

-- A repair reason carries the schedule and billing a repair made for it gets.
ALTER TABLE TLRepairReason ADD COLUMN IF NOT EXISTS IsBillable BOOLEAN NOT NULL DEFAULT 0;
ALTER TABLE TLRepairReason ADD COLUMN IF NOT EXISTS RepairScheduleID INT NOT NULL DEFAULT 1;

-- Alerts that map to a repair open it under this reason (Breakdown).
UPDATE ApplicationSettings SET Value = '1' WHERE Setting = 'AlertRepairReason' AND COALESCE(Value, '') = '';

DELIMITER //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Alert codes (lookup), their repair mapping, notification text, and which code an alert took
-- ---------------------------------------------------------------------------------------------
USE maint;

CREATE TABLE AlertLookup (
    AlertCodeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AlertCode VARCHAR(40) NOT NULL,
    AlertDescription LONGTEXT NULL,
    AlertSourceID INT NOT NULL,
    MakeID INT NULL,
    RequestUrgencyID INT NULL,
    PriorityID INT NULL,
    IsAutoCreateRepair BOOLEAN NOT NULL DEFAULT 0,
    IsServiceItem BOOLEAN NOT NULL DEFAULT 0,
    IsHistoryItem BOOLEAN NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    KEY IX_AlertLookup_AlertCode (AlertCode)
);

CREATE TABLE AlertRepairMapping (
    AlertMappingID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AlertCodeID INT NOT NULL,
    RepairGroupID INT NULL,
    RepairGroupComponentID INT NULL,
    RepairGroupComponentActionID INT NULL,
    RepairReasonID INT NOT NULL,
    RepairScheduleID INT NOT NULL,
    IsBillable BOOLEAN NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    CONSTRAINT FK_AlertRepairMapping_AlertLookup FOREIGN KEY (AlertCodeID) REFERENCES AlertLookup (AlertCodeID)
);

CREATE TABLE AlertNotificationMessage (
    AlertNotificationMessageID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AlertCodeID INT NOT NULL,
    AutoEmailTemplateBodyID INT NULL,
    Message LONGTEXT NULL,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0
);

CREATE TABLE AlertCodeMapping (
    AlertCodeMappingID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AlertID INT NOT NULL,
    AlertCodeID INT NOT NULL
);

DELIMITER //

-- Alert codes with their source, make, urgency, priority and mapped repair (one code may be
-- entered per source and make).
CREATE PROCEDURE AlertLookupGet(IN p_AlertCodeID INT, IN p_AlertCode VARCHAR(40))
BEGIN
    SELECT l.AlertCodeID, l.AlertCode, l.AlertDescription, COALESCE(l.MakeID, 0) AS MakeID, mk.Make,
           COALESCE(l.RequestUrgencyID, 0) AS RequestUrgencyID, u.RequestUrgencyDesc, l.IsAutoCreateRepair,
           l.IsServiceItem, l.IsHistoryItem, l.AlertSourceID,
           ELT(l.AlertSourceID, 'SAE Pre-populated', 'Manufacturer Other Import', 'Previously Imported',
               'Manually Populated', 'Base Unit', 'Manufacturer', 'Supplier', 'Universal') AS AlertSource,
           v.GroupDesc, v.ComponentDesc, v.ActionDesc, n.AlertNotificationMessageID,
           COALESCE(l.PriorityID, 0) AS PriorityID, p.Priority AS PriorityDesc,
           l.CreatedDate, l.CreatedUserID, l.ModifiedDate, l.ModifiedUserID
      FROM maint.AlertLookup l
      LEFT JOIN faster.TLMake mk ON mk.MakeID = l.MakeID
      LEFT JOIN faster.IXLATORequestUrgency u ON u.RequestUrgencyID = l.RequestUrgencyID
      LEFT JOIN faster.TLPriority p ON p.PriorityID = l.PriorityID
      LEFT JOIN maint.AlertRepairMapping m ON m.AlertMappingID = (SELECT MIN(x.AlertMappingID) FROM maint.AlertRepairMapping x WHERE x.AlertCodeID = l.AlertCodeID)
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = m.RepairGroupComponentActionID
      LEFT JOIN maint.AlertNotificationMessage n ON n.AlertNotificationMessageID = (SELECT MIN(y.AlertNotificationMessageID) FROM maint.AlertNotificationMessage y WHERE y.AlertCodeID = l.AlertCodeID)
     WHERE (p_AlertCodeID IS NULL OR l.AlertCodeID = p_AlertCodeID)
       AND (p_AlertCode IS NULL OR l.AlertCode = p_AlertCode)
     ORDER BY l.AlertCodeID;
END //

CREATE PROCEDURE AlertLookupInsert(
    IN p_AlertCode VARCHAR(40), IN p_AlertSourceID INT, IN p_CreatedUserID INT, OUT p_AlertCodeID INT,
    OUT p_CreatedDate DATETIME, IN p_ContextInfo VARCHAR(255), IN p_AlertDescription LONGTEXT, IN p_MakeID INT,
    IN p_RequestUrgencyID INT, IN p_PriorityID INT, IN p_IsAutoCreateRepair BOOLEAN, IN p_IsServiceItem BOOLEAN,
    IN p_IsHistoryItem BOOLEAN, IN p_ModifiedUserID INT, IN p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO maint.AlertLookup (AlertCode, AlertDescription, AlertSourceID, MakeID, RequestUrgencyID, PriorityID,
                                   IsAutoCreateRepair, IsServiceItem, IsHistoryItem, CreatedDate, CreatedUserID,
                                   ModifiedDate, ModifiedUserID)
    VALUES (p_AlertCode, p_AlertDescription, p_AlertSourceID, p_MakeID, p_RequestUrgencyID, p_PriorityID,
            COALESCE(p_IsAutoCreateRepair, 0), COALESCE(p_IsServiceItem, 0), COALESCE(p_IsHistoryItem, 0),
            p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0));
    SET p_AlertCodeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AlertLookupUpdate(
    IN p_AlertCodeID INT, IN p_ContextInfo VARCHAR(255), IN p_AlertDescription LONGTEXT, IN p_MakeID INT,
    IN p_RequestUrgencyID INT, IN p_PriorityID INT, IN p_IsAutoCreateRepair BOOLEAN, IN p_IsServiceItem BOOLEAN,
    IN p_IsHistoryItem BOOLEAN, IN p_ModifiedUserID INT, INOUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.AlertLookup
       SET AlertDescription = p_AlertDescription, MakeID = p_MakeID, RequestUrgencyID = p_RequestUrgencyID,
           PriorityID = p_PriorityID, IsAutoCreateRepair = COALESCE(p_IsAutoCreateRepair, 0),
           IsServiceItem = COALESCE(p_IsServiceItem, 0), IsHistoryItem = COALESCE(p_IsHistoryItem, 0),
           ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE AlertCodeID = p_AlertCodeID;
END //

CREATE PROCEDURE AlertLookupDelete(IN p_AlertCodeID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.AlertLookup WHERE AlertCodeID = p_AlertCodeID;
END //

-- The repair an alert code maps to (by mapping or by alert code).
CREATE PROCEDURE AlertRepairMappingGet(IN p_AlertMappingID INT, IN p_AlertCodeID INT)
BEGIN
    SELECT m.AlertMappingID, m.AlertCodeID, COALESCE(m.RepairGroupID, 0) AS RepairGroupID,
           COALESCE(m.RepairGroupComponentID, 0) AS RepairGroupComponentID,
           COALESCE(m.RepairGroupComponentActionID, 0) AS RepairGroupComponentActionID, m.RepairReasonID,
           m.RepairScheduleID, m.IsBillable, m.CreatedDate, m.ModifiedDate, m.CreatedUserID, m.ModifiedUserID
      FROM maint.AlertRepairMapping m
     WHERE (p_AlertMappingID IS NULL OR m.AlertMappingID = p_AlertMappingID)
       AND (p_AlertCodeID IS NULL OR m.AlertCodeID = p_AlertCodeID)
     ORDER BY m.AlertMappingID;
END //

CREATE PROCEDURE AlertRepairMappingInsert(
    OUT p_AlertMappingID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_ContextInfo VARCHAR(255),
    IN p_AlertCodeID INT, IN p_RepairGroupID INT, IN p_RepairGroupComponentID INT, IN p_RepairGroupComponentActionID INT,
    IN p_RepairReasonID INT, IN p_RepairScheduleID INT, IN p_IsBillable BOOLEAN, IN p_ModifiedUserID INT,
    IN p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO maint.AlertRepairMapping (AlertCodeID, RepairGroupID, RepairGroupComponentID, RepairGroupComponentActionID,
                                          RepairReasonID, RepairScheduleID, IsBillable, CreatedDate, CreatedUserID,
                                          ModifiedDate, ModifiedUserID)
    VALUES (p_AlertCodeID, p_RepairGroupID, p_RepairGroupComponentID, p_RepairGroupComponentActionID, p_RepairReasonID,
            p_RepairScheduleID, COALESCE(p_IsBillable, 0), p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
            COALESCE(p_ModifiedUserID, 0));
    SET p_AlertMappingID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AlertRepairMappingUpdate(
    IN p_AlertMappingID INT, IN p_ContextInfo VARCHAR(255), IN p_AlertCodeID INT, IN p_RepairGroupID INT,
    IN p_RepairGroupComponentID INT, IN p_RepairGroupComponentActionID INT, IN p_RepairReasonID INT,
    IN p_RepairScheduleID INT, IN p_IsBillable BOOLEAN, IN p_ModifiedUserID INT, INOUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.AlertRepairMapping
       SET AlertCodeID = p_AlertCodeID, RepairGroupID = p_RepairGroupID, RepairGroupComponentID = p_RepairGroupComponentID,
           RepairGroupComponentActionID = p_RepairGroupComponentActionID, RepairReasonID = p_RepairReasonID,
           RepairScheduleID = p_RepairScheduleID, IsBillable = COALESCE(p_IsBillable, 0), ModifiedDate = p_ModifiedDate,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE AlertMappingID = p_AlertMappingID;
END //

CREATE PROCEDURE AlertRepairMappingDelete(IN p_AlertMappingID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.AlertRepairMapping WHERE AlertMappingID = p_AlertMappingID;
END //

-- Notification messages, of one alert code by its ID or by its code's text.
CREATE PROCEDURE AlertNotificationMessageGet(IN p_AlertCodeID INT, IN p_AlertCode VARCHAR(40))
BEGIN
    SELECT n.AlertNotificationMessageID, n.AlertCodeID, COALESCE(n.AutoEmailTemplateBodyID, 0) AS AutoEmailTemplateBodyID,
           n.Message, n.CreatedDate, n.ModifiedDate, n.CreatedUserID, n.ModifiedUserID
      FROM maint.AlertNotificationMessage n
     WHERE (p_AlertCodeID IS NULL OR n.AlertCodeID = p_AlertCodeID)
       AND (p_AlertCode IS NULL OR n.AlertCodeID IN (SELECT l.AlertCodeID FROM maint.AlertLookup l WHERE l.AlertCode = p_AlertCode));
END //

CREATE PROCEDURE AlertCodeMappingGet(IN p_AlertID INT, IN p_AlertCodeID INT)
BEGIN
    SELECT m.AlertCodeMappingID, m.AlertID, m.AlertCodeID
      FROM maint.AlertCodeMapping m
     WHERE (p_AlertID IS NULL OR m.AlertID = p_AlertID)
       AND (p_AlertCodeID IS NULL OR m.AlertCodeID = p_AlertCodeID)
     ORDER BY m.AlertCodeMappingID;
END //

CREATE PROCEDURE AlertCodeMappingInsert(
    IN p_AlertID INT, IN p_AlertCodeID INT, OUT p_AlertCodeMappingID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    INSERT INTO maint.AlertCodeMapping (AlertID, AlertCodeID) VALUES (p_AlertID, p_AlertCodeID);
    SET p_AlertCodeMappingID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AlertCodeMappingDelete(IN p_AlertCodeMappingID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.AlertCodeMapping WHERE AlertCodeMappingID = p_AlertCodeMappingID;
END //

-- ---------------------------------------------------------------------------------------------
-- Alerts on assets: the search (a count row, then the latest rows up to the display limit, the
-- latest last, as AlertInfo and Alert keep the last row read), the lists by
-- pending repair, request, asset or cleared flag, insert, update, delete
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE AlertGet(
    IN p_AlertID INT, IN p_Alert VARCHAR(40), IN p_AssetID INT, IN p_AssetNumber VARCHAR(20), IN p_Description TEXT,
    IN p_ExactMatch BOOLEAN, IN p_IsCleared BOOLEAN, IN p_NumberOfRecordToDisplay INT, IN p_IncludePendingAlerts BOOLEAN,
    IN p_IncludePendingRepair BOOLEAN, IN p_IncludeServiceRequest BOOLEAN, IN p_IncludeAssetHistory BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpAlertFound;
    CREATE TEMPORARY TABLE tmpAlertFound AS
    SELECT al.AlertID
      FROM maint.Alert al
      JOIN asset.Asset a ON a.AssetID = al.AssetID
     WHERE (p_AlertID IS NULL OR al.AlertID = p_AlertID)
       AND (p_AssetID IS NULL OR al.AssetID = p_AssetID)
       AND (p_IsCleared IS NULL OR al.IsCleared = p_IsCleared)
       AND (p_Alert IS NULL OR al.Alert = p_Alert OR (NOT COALESCE(p_ExactMatch, 0) AND al.Alert LIKE CONCAT('%', p_Alert, '%')))
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber
            OR (NOT COALESCE(p_ExactMatch, 0) AND a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')))
       AND (p_Description IS NULL OR al.Description LIKE CONCAT('%', p_Description, '%'))
       AND (p_AlertID IS NOT NULL
            OR (COALESCE(p_IncludePendingAlerts, 0) AND al.PendingRepairID IS NULL AND al.RequestID IS NULL AND NOT al.IsAssetHistory)
            OR (COALESCE(p_IncludePendingRepair, 0) AND al.PendingRepairID IS NOT NULL)
            OR (COALESCE(p_IncludeServiceRequest, 0) AND al.RequestID IS NOT NULL)
            OR (COALESCE(p_IncludeAssetHistory, 0) AND al.IsAssetHistory));
    SELECT COUNT(*) AS NumberOfRecord FROM tmpAlertFound;
    SELECT al.AlertID, al.Alert, al.AssetID, a.AssetNumber, a.AssetOrganization, COALESCE(al.PendingRepairID, 0) AS PendingRepairID,
           al.IsAssetHistory, al.IsCleared, al.ImportedDate, al.Description, al.FirstOccurrenceDate, al.LastOccurrenceDate,
           al.OccurrenceCount, al.CreatedDate, al.ModifiedDate, al.CreatedUserID, al.ModifiedUserID,
           a.AssetOrganization AS Organization, COALESCE(o.OrganizationDesc, a.AssetOrganization) AS OrganizationDesc,
           a.SerialNumber, COALESCE(al.RequestID, 0) AS RequestID
      FROM (SELECT t.AlertID FROM tmpAlertFound t JOIN maint.Alert x ON x.AlertID = t.AlertID
             ORDER BY x.LastOccurrenceDate DESC, x.AlertID DESC LIMIT p_NumberOfRecordToDisplay) f
      JOIN maint.Alert al ON al.AlertID = f.AlertID
      JOIN asset.Asset a ON a.AssetID = al.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     ORDER BY al.LastOccurrenceDate, al.AlertID;
    DROP TEMPORARY TABLE tmpAlertFound;
END //

-- Alerts with their asset: those of a pending repair, a service request, an asset, cleared or not
-- (each filter when given).
CREATE PROCEDURE AlertGetAll(IN p_PendingRepairID INT, IN p_RequestID INT, IN p_AssetID INT, IN p_IsCleared BOOLEAN)
BEGIN
    SELECT al.AlertID, al.Alert, al.AssetID, a.AssetNumber, a.AssetOrganization, COALESCE(al.PendingRepairID, 0) AS PendingRepairID,
           al.IsAssetHistory, al.IsCleared, al.ImportedDate, al.Description, al.FirstOccurrenceDate, al.LastOccurrenceDate,
           al.OccurrenceCount, al.CreatedDate, al.ModifiedDate, al.CreatedUserID, al.ModifiedUserID,
           a.AssetOrganization AS Organization, COALESCE(o.OrganizationDesc, a.AssetOrganization) AS OrganizationDesc,
           a.SerialNumber, COALESCE(al.RequestID, 0) AS RequestID
      FROM maint.Alert al
      JOIN asset.Asset a ON a.AssetID = al.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     WHERE (p_PendingRepairID IS NULL OR al.PendingRepairID = p_PendingRepairID)
       AND (p_RequestID IS NULL OR al.RequestID = p_RequestID)
       AND (p_AssetID IS NULL OR al.AssetID = p_AssetID)
       AND (p_IsCleared IS NULL OR al.IsCleared = p_IsCleared)
     ORDER BY al.AlertID;
END //

-- The alerts that led to a pending repair.
CREATE PROCEDURE AlertPendingRepairGet(IN p_PendingRepairID INT)
BEGIN
    CALL maint.AlertGetAll(p_PendingRepairID, NULL, NULL, NULL);
END //

CREATE PROCEDURE AlertInsert(
    OUT p_AlertID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, IN p_ContextInfo VARCHAR(255),
    IN p_Alert VARCHAR(40), IN p_AssetID INT, IN p_PendingRepairID INT, IN p_RequestID INT, IN p_IsAssetHistory BOOLEAN,
    IN p_IsCleared BOOLEAN, IN p_ImportedDate DATETIME, IN p_Description LONGTEXT, IN p_FirstOccurrenceDate DATETIME,
    IN p_LastOccurrenceDate DATETIME, IN p_OccurrenceCount INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.Alert (Alert, AssetID, PendingRepairID, RequestID, IsAssetHistory, IsCleared, ImportedDate, Description,
                             FirstOccurrenceDate, LastOccurrenceDate, OccurrenceCount, CreatedDate, CreatedUserID,
                             ModifiedDate, ModifiedUserID)
    VALUES (p_Alert, p_AssetID, p_PendingRepairID, p_RequestID, COALESCE(p_IsAssetHistory, 0), COALESCE(p_IsCleared, 0),
            p_ImportedDate, p_Description, p_FirstOccurrenceDate, p_LastOccurrenceDate, COALESCE(p_OccurrenceCount, 0),
            p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
    SET p_AlertID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AlertUpdate(
    IN p_AlertID INT, IN p_ContextInfo VARCHAR(255), IN p_Alert VARCHAR(40), IN p_AssetID INT, IN p_PendingRepairID INT,
    IN p_RequestID INT, IN p_IsAssetHistory BOOLEAN, IN p_IsCleared BOOLEAN, IN p_ImportedDate DATETIME,
    IN p_Description LONGTEXT, IN p_FirstOccurrenceDate DATETIME, IN p_LastOccurrenceDate DATETIME,
    IN p_OccurrenceCount INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.Alert
       SET Alert = p_Alert, AssetID = p_AssetID, PendingRepairID = p_PendingRepairID, RequestID = p_RequestID,
           IsAssetHistory = COALESCE(p_IsAssetHistory, 0), IsCleared = COALESCE(p_IsCleared, 0),
           ImportedDate = p_ImportedDate, Description = p_Description, FirstOccurrenceDate = p_FirstOccurrenceDate,
           LastOccurrenceDate = p_LastOccurrenceDate, OccurrenceCount = COALESCE(p_OccurrenceCount, 0),
           ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE AlertID = p_AlertID;
END //

CREATE PROCEDURE AlertDelete(IN p_AlertID INT)
BEGIN
    DELETE FROM maint.Alert WHERE AlertID = p_AlertID;
END //

-- ---------------------------------------------------------------------------------------------
-- Pending repairs (the asset links are written by PendingRepairAsset*, db/70_maintenance.sql)
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE PendingRepairInsert(
    IN p_MaintShopID INT, IN p_PriorityID INT, IN p_RepairReasonID INT, IN p_RepairScheduleID INT,
    IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN, IN p_LaborStandardID INT, IN p_RecallNumber VARCHAR(50),
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT,
    OUT p_PendingRepairID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.PendingRepair (MaintShopID, PriorityID, RepairReasonID, RepairScheduleID, RepairGroupComponentActionID,
                                     IsBillable, LaborStandardID, RecallNumber, CreatedUserID, CreatedDate, ModifiedUserID,
                                     ModifiedDate)
    VALUES (p_MaintShopID, p_PriorityID, p_RepairReasonID, p_RepairScheduleID, p_RepairGroupComponentActionID,
            COALESCE(p_IsBillable, 0), p_LaborStandardID, p_RecallNumber, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
            COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_PendingRepairID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PendingRepairUpdate(
    IN p_PendingRepairID INT, IN p_MaintShopID INT, IN p_PriorityID INT, IN p_RepairReasonID INT, IN p_RepairScheduleID INT,
    IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN, IN p_LaborStandardID INT, IN p_RecallNumber VARCHAR(50),
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.PendingRepair
       SET MaintShopID = p_MaintShopID, PriorityID = p_PriorityID, RepairReasonID = p_RepairReasonID,
           RepairScheduleID = p_RepairScheduleID, RepairGroupComponentActionID = p_RepairGroupComponentActionID,
           IsBillable = COALESCE(p_IsBillable, 0), LaborStandardID = p_LaborStandardID, RecallNumber = p_RecallNumber,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE PendingRepairID = p_PendingRepairID;
END //

-- Counted rows: one per asset link plus the pending repair itself.
CREATE PROCEDURE PendingRepairDelete(IN p_PendingRepairID INT)
BEGIN
    DELETE FROM maint.PendingRepairAsset WHERE PendingRepairID = p_PendingRepairID;
    DELETE FROM maint.PendingRepair WHERE PendingRepairID = p_PendingRepairID;
END //

-- ---------------------------------------------------------------------------------------------
-- Searches
-- ---------------------------------------------------------------------------------------------

-- Pending repairs still waiting on an asset whose number, serial number or license is the text
-- (exact) or holds it (contains): one row per repair and estimated start date. The exact search
-- also finds one pending repair (p_PendingRepairID, with or without the texts).
CREATE PROCEDURE PendingRepairAssetSearchExactGetAll(
    IN p_AssetNumber VARCHAR(50), IN p_SerialNumber VARCHAR(50), IN p_License VARCHAR(50), IN p_PendingRepairID INT)
BEGIN
    SELECT CONCAT(v.GroupDesc, ' \\ ', v.ComponentDesc, ' \\ ', v.ActionDesc) AS RepairDesc, p.PendingRepairID,
           pa.EstimatedStartDate, p.RecallNumber, CAST(NULL AS DECIMAL(18,2)) AS LaborStandardHours, m.MaintShop,
           m.MaintShopDesc, COUNT(pa.AssetID) AS AssetsAssigned,
           (SELECT COUNT(*) FROM maint.PendingRepairAsset c
             WHERE c.IsCompleted = 1 AND c.PendingRepairID = p.PendingRepairID
               AND c.EstimatedStartDate <=> pa.EstimatedStartDate) AS AssetsCompleted
      FROM maint.PendingRepair p
      JOIN maint.PendingRepairAsset pa ON pa.PendingRepairID = p.PendingRepairID
      JOIN asset.Asset a ON a.AssetID = pa.AssetID
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = p.RepairGroupComponentActionID
      LEFT JOIN faster.TLMaintShop m ON m.MaintShopID = p.MaintShopID
     WHERE pa.RepairID IS NULL AND pa.IsCompleted = 0
       AND (p_PendingRepairID IS NULL OR p.PendingRepairID = p_PendingRepairID)
       AND ((p_PendingRepairID IS NOT NULL AND COALESCE(p_AssetNumber, p_SerialNumber, p_License) IS NULL)
            OR a.AssetNumber = p_AssetNumber OR a.SerialNumber = p_SerialNumber OR a.License = p_License)
     GROUP BY p.PendingRepairID, pa.EstimatedStartDate
     ORDER BY pa.EstimatedStartDate, p.PendingRepairID;
END //

CREATE PROCEDURE PendingRepairAssetSearchContainsGetAll(
    IN p_AssetNumber VARCHAR(50), IN p_SerialNumber VARCHAR(50), IN p_License VARCHAR(50))
BEGIN
    SELECT CONCAT(v.GroupDesc, ' \\ ', v.ComponentDesc, ' \\ ', v.ActionDesc) AS RepairDesc, p.PendingRepairID,
           pa.EstimatedStartDate, p.RecallNumber, CAST(NULL AS DECIMAL(18,2)) AS LaborStandardHours, m.MaintShop,
           m.MaintShopDesc, COUNT(pa.AssetID) AS AssetsAssigned,
           (SELECT COUNT(*) FROM maint.PendingRepairAsset c
             WHERE c.IsCompleted = 1 AND c.PendingRepairID = p.PendingRepairID
               AND c.EstimatedStartDate <=> pa.EstimatedStartDate) AS AssetsCompleted
      FROM maint.PendingRepair p
      JOIN maint.PendingRepairAsset pa ON pa.PendingRepairID = p.PendingRepairID
      JOIN asset.Asset a ON a.AssetID = pa.AssetID
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = p.RepairGroupComponentActionID
      LEFT JOIN faster.TLMaintShop m ON m.MaintShopID = p.MaintShopID
     WHERE pa.RepairID IS NULL AND pa.IsCompleted = 0
       AND (a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%') OR a.SerialNumber LIKE CONCAT('%', p_SerialNumber, '%')
            OR a.License LIKE CONCAT('%', p_License, '%'))
     GROUP BY p.PendingRepairID, pa.EstimatedStartDate
     ORDER BY pa.EstimatedStartDate, p.PendingRepairID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Maintenance searches that run through stored procedures: completed repairs (potential repairs),
-- part issues, the direct charge quick search, person certifications and the shop floor's
-- outstanding repairs. Each search but the certification one gives a count row, then the rows up
-- to the display limit.
-- ---------------------------------------------------------------------------------------------

-- The direct charge statuses (a code table of 33_tablelookup_b.sql).
INSERT IGNORE INTO faster.TLDirectChargeStatus (Status, StatusDesc) VALUES ('A', 'Active'), ('C', 'Closed');

DELIMITER //

-- Repairs of a status (the code asks for Completed) on work orders and direct charges, by asset
-- number and organization (the text, or holding it) and document.
CREATE PROCEDURE PotentialRepairSearchFind(
    IN p_AssetNumber VARCHAR(50), IN p_DocumentID INT, IN p_AssetOrganization VARCHAR(50), IN p_RepairStatus VARCHAR(30),
    IN p_NumberOfRecordToDisplay INT, IN p_IsExact BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpPotentialRepairSearch;
    CREATE TEMPORARY TABLE tmpPotentialRepairSearch AS
    SELECT r.RepairID, r.DocumentID, a.AssetNumber, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc, a.AssetOrganization,
           r.CreatedDate, r.IsBillable, rr.Reason, v.GroupDesc, v.ComponentDesc, v.ActionDesc, s.Schedule
      FROM maint.Repair r
      JOIN maint.Document d ON d.DocumentID = r.DocumentID
      JOIN faster.IXLATORepairStatus rs ON rs.RepairStatusID = r.RepairStatusID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
      LEFT JOIN maint.DirectCharge dc ON dc.DocumentID = r.DocumentID
      JOIN asset.Asset a ON a.AssetID = COALESCE(w.AssetID, dc.AssetID)
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLRepairReason rr ON rr.RepairReasonID = r.RepairReasonID
      LEFT JOIN faster.TLRepairSchedule s ON s.RepairScheduleID = r.RepairScheduleID
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = r.RepairGroupComponentActionID
     WHERE d.IsObsolete = 0
       AND (p_RepairStatus IS NULL OR rs.Status = p_RepairStatus)
       AND (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber
            OR (NOT p_IsExact AND a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')))
       AND (p_AssetOrganization IS NULL OR a.AssetOrganization = p_AssetOrganization
            OR (NOT p_IsExact AND a.AssetOrganization LIKE CONCAT('%', p_AssetOrganization, '%')));
    SELECT COUNT(*) AS NumberOfRecord FROM tmpPotentialRepairSearch;
    SELECT * FROM tmpPotentialRepairSearch ORDER BY CreatedDate DESC, RepairID DESC LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE tmpPotentialRepairSearch;
END //

CREATE PROCEDURE PotentialRepairSearchExactGetAll(
    IN p_AssetNumber VARCHAR(50), IN p_DocumentID INT, IN p_AssetOrganization VARCHAR(50), IN p_RepairStatus VARCHAR(30),
    IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL maint.PotentialRepairSearchFind(p_AssetNumber, p_DocumentID, p_AssetOrganization, p_RepairStatus, p_NumberOfRecordToDisplay, 1);
END //

CREATE PROCEDURE PotentialRepairSearchContainsGetAll(
    IN p_AssetNumber VARCHAR(50), IN p_DocumentID INT, IN p_AssetOrganization VARCHAR(50), IN p_RepairStatus VARCHAR(30),
    IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL maint.PotentialRepairSearchFind(p_AssetNumber, p_DocumentID, p_AssetOrganization, p_RepairStatus, p_NumberOfRecordToDisplay, 0);
END //

-- Parts issued onto repairs, by part (number, name, storeroom, status), the asset of the work
-- order or direct charge (number, class, year, make, model, engine), the repair's group and
-- component, and the issue date; text filters match the text or, unless exact, hold it. The other
-- charges come per part issued.
CREATE PROCEDURE PartIssueSearchGet(
    IN p_AssetNumber VARCHAR(50), IN p_Class VARCHAR(50), IN p_PartNumber VARCHAR(50), IN p_Year SMALLINT, IN p_ModelID INT,
    IN p_MakeID INT, IN p_PartName VARCHAR(100), IN p_ToDate DATETIME, IN p_FromDate DATETIME, IN p_RepairGroupID INT,
    IN p_RepairComponentID INT, IN p_ExactMatchFlag BOOLEAN, IN p_EngineID INT, IN p_Storeroom VARCHAR(50),
    IN p_NumberOfRecordToDisplay INT, IN p_PartStatus VARCHAR(10))
BEGIN
    DECLARE v_IsExact BOOLEAN DEFAULT COALESCE(p_ExactMatchFlag, 0);
    DROP TEMPORARY TABLE IF EXISTS tmpPartIssueSearch;
    CREATE TEMPORARY TABLE tmpPartIssueSearch AS
    SELECT i.PartID, i.PartsIssueID, p.PartNumber, COALESCE(st.StoreroomDesc, '') AS StoreroomDesc, p.Storeroom, p.PartName,
           a.Year, mk.Make, md.Model, a.Class, cl.ClassDesc, pe.FirstName, pe.LastName, a.AssetNumber, a.AssetOrganization,
           o.OrganizationDesc, i.DocumentID, i.TransactionDate, i.Qty, i.UnitCost, i.ShippingCost, i.TaxCost, i.Markup,
           COALESCE((SELECT SUM(oc.UnitCost * oc.Qty + oc.TaxCost) FROM maint.PartIssueOtherCharge oc
                      WHERE oc.PartIssueID = i.PartsIssueID), 0) / i.Qty AS OtherChargeCost,
           pst.PartStockTypeDesc
      FROM maint.PartsIssue i
      JOIN inventory.Part p ON p.PartID = i.PartID
      LEFT JOIN faster.TLStoreroom st ON st.Storeroom = p.Storeroom
      LEFT JOIN faster.IXLATOPartStockType pst ON pst.PartStockTypeID = p.PartStockTypeID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = i.DocumentID
      LEFT JOIN maint.DirectCharge dc ON dc.DocumentID = i.DocumentID
      LEFT JOIN asset.Asset a ON a.AssetID = COALESCE(w.AssetID, dc.AssetID)
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLClass cl ON cl.Class = a.Class
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = i.TechnicianID
      LEFT JOIN faster.Person pe ON pe.PersonID = t.PersonID
      LEFT JOIN maint.Repair r ON r.RepairID = i.RepairID
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = r.RepairGroupComponentActionID
     WHERE i.Qty > 0
       AND (p_PartNumber IS NULL OR p.PartNumber = p_PartNumber OR (NOT v_IsExact AND p.PartNumber LIKE CONCAT('%', p_PartNumber, '%')))
       AND (p_PartName IS NULL OR p.PartName = p_PartName OR (NOT v_IsExact AND p.PartName LIKE CONCAT('%', p_PartName, '%')))
       AND (p_Storeroom IS NULL OR p.Storeroom = p_Storeroom OR (NOT v_IsExact AND p.Storeroom LIKE CONCAT('%', p_Storeroom, '%')))
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber OR (NOT v_IsExact AND a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')))
       AND (p_Class IS NULL OR a.Class = p_Class OR (NOT v_IsExact AND a.Class LIKE CONCAT('%', p_Class, '%')))
       AND (p_PartStatus IS NULL OR p.PartStatus = p_PartStatus)
       AND (p_Year IS NULL OR a.Year = p_Year)
       AND (p_MakeID IS NULL OR a.MakeID = p_MakeID)
       AND (p_ModelID IS NULL OR a.ModelID = p_ModelID)
       AND (p_EngineID IS NULL OR EXISTS (SELECT 1 FROM asset.Engine e WHERE e.AssetID = a.AssetID AND e.EngineID = p_EngineID))
       AND (p_RepairGroupID IS NULL OR v.RepairGroupID = p_RepairGroupID)
       AND (p_RepairComponentID IS NULL OR v.RepairComponentID = p_RepairComponentID)
       AND (p_FromDate IS NULL OR i.TransactionDate >= p_FromDate)
       AND (p_ToDate IS NULL OR i.TransactionDate <= p_ToDate);
    SELECT COUNT(*) AS NumberOfRecord FROM tmpPartIssueSearch;
    SELECT * FROM tmpPartIssueSearch ORDER BY TransactionDate DESC, PartsIssueID DESC LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE tmpPartIssueSearch;
END //

-- Direct charges of the user's shops and organizations (a charge to no asset needs the shop
-- only), by document number or department code (the text, or holding it), with what they cost:
-- the parts issued net of returns with their other charges, and the other costs, all marked up.
CREATE PROCEDURE DirectChargeSearchFind(
    IN p_UserID INT, IN p_DocumentID INT, IN p_Department VARCHAR(50), IN p_NumberOfRecordToDisplay INT, IN p_IsExact BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpDirectChargeSearch;
    CREATE TEMPORARY TABLE tmpDirectChargeSearch AS
    SELECT a.AssetNumber, a.AssetOrganization, o.OrganizationDesc, d.DocumentID, d.Description, dc.Status, s.StatusDesc,
           m.MaintShop, m.MaintShopDesc, d.InDate,
           COALESCE((SELECT SUM(((i.Qty - i.ReturnToInventory - i.ReturnToVendor) * i.UnitCost + i.ShippingCost + i.TaxCost) * (1 + i.Markup))
                       FROM maint.PartsIssue i
                      WHERE i.DocumentID = d.DocumentID AND i.Qty - i.ReturnToInventory - i.ReturnToVendor > 0), 0)
         + COALESCE((SELECT SUM((oc.UnitCost * oc.Qty + oc.TaxCost) * (1 + i.Markup))
                       FROM maint.PartsIssue i JOIN maint.PartIssueOtherCharge oc ON oc.PartIssueID = i.PartsIssueID
                      WHERE i.DocumentID = d.DocumentID AND i.Qty - i.ReturnToInventory - i.ReturnToVendor > 0), 0)
         + COALESCE((SELECT SUM(c.Cost * (1 + c.Markup)) FROM maint.OtherCost c
                      WHERE c.DocumentID = d.DocumentID AND c.IsObsolete = 0), 0) AS TotalCost
      FROM maint.DirectCharge dc
      JOIN maint.Document d ON d.DocumentID = dc.DocumentID
      LEFT JOIN asset.Asset a ON a.AssetID = dc.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLDirectChargeStatus s ON s.Status = dc.Status
      LEFT JOIN faster.TLDepartment dep ON dep.DepartmentID = d.DepartmentID
      LEFT JOIN faster.TLMaintShop m ON m.MaintShopID = d.MaintShopID
     WHERE d.IsObsolete = 0
       AND m.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID)
       AND (a.AssetID IS NULL OR (a.AssetOrganization IN (SELECT Organization FROM security.UserOrganization WHERE UserID = p_UserID)
                                  AND a.IsTemplate = 0 AND a.IsIncomingAsset = 0))
       AND ((p_DocumentID IS NOT NULL AND (d.DocumentID = p_DocumentID
                OR (NOT p_IsExact AND CAST(d.DocumentID AS CHAR) LIKE CONCAT('%', p_DocumentID, '%'))))
            OR dep.Department = p_Department
            OR (NOT p_IsExact AND dep.Department LIKE CONCAT('%', p_Department, '%')));
    SELECT COUNT(*) AS NumberOfRecord FROM tmpDirectChargeSearch;
    SELECT * FROM tmpDirectChargeSearch ORDER BY InDate DESC, DocumentID DESC LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE tmpDirectChargeSearch;
END //

CREATE PROCEDURE DirectChargeSearchExactGetAll(
    IN p_UserID INT, IN p_DocumentID INT, IN p_Department VARCHAR(50), IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL maint.DirectChargeSearchFind(p_UserID, p_DocumentID, p_Department, p_NumberOfRecordToDisplay, 1);
END //

CREATE PROCEDURE DirectChargeSearchContainsGetAll(
    IN p_UserID INT, IN p_DocumentID INT, IN p_Department VARCHAR(50), IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL maint.DirectChargeSearchFind(p_UserID, p_DocumentID, p_Department, p_NumberOfRecordToDisplay, 0);
END //

-- Certifications held, by person, certification, certification class and expiry (on or before
-- the date); expired ones only when asked for. The classes of a certification come as one list.
CREATE PROCEDURE CertificationSearchGet(
    IN p_PersonID INT, IN p_CertificationID INT, IN p_CertificationClassID INT, IN p_ExpirationDate DATETIME,
    IN p_LocalExpirationDate DATETIME, IN p_IsShowExpiredCertifications BOOLEAN)
BEGIN
    SELECT pc.PersonCertificationID, pc.CertificationID, pc.PersonID, p.FirstName, p.LastName, c.CertificationName,
           COALESCE((SELECT GROUP_CONCAT(cl.CertificationClassName ORDER BY cl.CertificationClassName SEPARATOR ', ')
                       FROM faster.TLCertificationCertificationClass cc
                       JOIN faster.TLCertificationClass cl ON cl.CertificationClassID = cc.CertificationClassID
                      WHERE cc.CertificationID = pc.CertificationID), '') AS CertificationClassName,
           pc.FileName, pc.FileExtension, pc.Certificate, pc.CertificationDate, pc.ExpiryDate
      FROM maint.PersonCertification pc
      JOIN faster.Person p ON p.PersonID = pc.PersonID
      JOIN faster.TLCertification c ON c.CertificationID = pc.CertificationID
     WHERE (p_PersonID IS NULL OR pc.PersonID = p_PersonID)
       AND (p_CertificationID IS NULL OR pc.CertificationID = p_CertificationID)
       AND (p_CertificationClassID IS NULL OR EXISTS (SELECT 1 FROM faster.TLCertificationCertificationClass x
                                                       WHERE x.CertificationID = pc.CertificationID
                                                         AND x.CertificationClassID = p_CertificationClassID))
       AND (p_ExpirationDate IS NULL OR pc.ExpiryDate <= p_ExpirationDate)
       AND (COALESCE(p_IsShowExpiredCertifications, 0) OR pc.ExpiryDate IS NULL OR pc.ExpiryDate >= UTC_TIMESTAMP())
     ORDER BY p.LastName, p.FirstName, c.CertificationName, pc.CertificationDate DESC;
END //

-- The last other work order of the same asset that had the same repair (by the repair, or by
-- the repair action and work order); empty when there is none.
CREATE PROCEDURE IF NOT EXISTS GetLastWorkOrderWithSameRepair(
    IN p_RepairGroupComponentActionID INT, IN p_DocumentID INT, IN p_RepairID INT)
BEGIN
    SELECT MAX(w2.DocumentID) AS DocumentID
      FROM maint.WorkOrder w
      JOIN maint.WorkOrder w2 ON w2.AssetID = w.AssetID AND w2.DocumentID < w.DocumentID
      JOIN maint.Repair r2 ON r2.DocumentID = w2.DocumentID
     WHERE w.DocumentID = COALESCE((SELECT r.DocumentID FROM maint.Repair r WHERE r.RepairID = p_RepairID), p_DocumentID)
       AND r2.RepairGroupComponentActionID = COALESCE((SELECT r.RepairGroupComponentActionID FROM maint.Repair r
                                                        WHERE r.RepairID = p_RepairID), p_RepairGroupComponentActionID);
END //

-- Outstanding repairs on the shop floor: repairs not yet complete, closed or obsolete on work
-- orders not closed, of the user's shops and organizations, by asset number or work order
-- number (the text, or holding it), shop, priority, work order status, technician and the days
-- the repair and the work order were opened; with the pending repairs still waiting on those
-- assets when asked.
CREATE PROCEDURE OutstandigRepairFind(
    IN p_UserID INT, IN p_AssetNumber VARCHAR(50), IN p_DocumentID VARCHAR(50), IN p_MaintShopID INT, IN p_RepairPriority INT,
    IN p_WorkOrderStatus VARCHAR(10), IN p_TechnicianID INT, IN p_RepairCreatedDate DATETIME, IN p_WorkOrderDate DATETIME,
    IN p_IncludePendingRepair BOOLEAN, IN p_NoOfRecordsToDisplay INT, IN p_IsExact BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpOutstandingRepair;
    CREATE TEMPORARY TABLE tmpOutstandingRepair AS
    SELECT a.AssetNumber, r.DocumentID, m.MaintShopDesc, pe.FirstName, pe.LastName, pr.Priority AS PriorityDesc,
           ws.StatusDesc AS WorkOrderStatus, r.CreatedDate AS RepairCreatedDate,
           CONCAT(v.GroupDesc, ' \\ ', v.ComponentDesc, ' \\ ', v.ActionDesc) AS RepairDesc, rs.Status AS RepairStatus,
           (SELECT SUM(l.Hours + l.OvertimeHours) FROM maint.Labor l WHERE l.RepairID = r.RepairID) AS Hours,
           CAST(NULL AS DECIMAL(18,2)) AS LaborStandardHours, r.RepairID, r.TechnicianID,
           COALESCE((SELECT MAX(pa.ConvertedToPendingCount) FROM maint.PendingRepairAsset pa WHERE pa.RepairID = r.RepairID), 0)
               AS ConvertedToPendingCount,
           a.AssetID, CAST(NULL AS CHAR(60)) AS LaborStandardDesc, w.PromiseDate, al.Alert AS AlertCode,
           al.Description AS AlertDescription, r.EstimatedHours, r.EstimatedStartDate, ls.LaborShiftDesc
      FROM maint.Repair r
      JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
      JOIN maint.Document d ON d.DocumentID = r.DocumentID
      JOIN asset.Asset a ON a.AssetID = w.AssetID
      JOIN faster.TLMaintShop m ON m.MaintShopID = r.MaintShopID
      JOIN faster.IXLATORepairStatus rs ON rs.RepairStatusID = r.RepairStatusID
      LEFT JOIN faster.TLWorkOrderStatus ws ON ws.Status = w.Status
      LEFT JOIN faster.TLPriority pr ON pr.PriorityID = r.PriorityID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = r.TechnicianID
      LEFT JOIN faster.Person pe ON pe.PersonID = t.PersonID
      LEFT JOIN faster.TLLaborShift ls ON ls.LaborShiftID = r.ShiftID
      LEFT JOIN maint.Alert al ON al.AlertID = r.AlertID
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = r.RepairGroupComponentActionID
     WHERE d.IsObsolete = 0 AND w.Status <> 'C' AND r.RepairStatusID NOT IN (3, 5, 6, 8)
       AND a.AssetOrganization IN (SELECT Organization FROM security.UserOrganization WHERE UserID = p_UserID)
       AND m.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID)
       AND (p_AssetNumber IS NULL
            OR a.AssetNumber = p_AssetNumber OR CAST(r.DocumentID AS CHAR) = p_DocumentID
            OR (NOT p_IsExact AND (a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')
                                   OR CAST(r.DocumentID AS CHAR) LIKE CONCAT('%', p_DocumentID, '%'))))
       AND (p_MaintShopID IS NULL OR r.MaintShopID = p_MaintShopID)
       AND (p_RepairPriority IS NULL OR r.PriorityID = p_RepairPriority)
       AND (p_WorkOrderStatus IS NULL OR w.Status = p_WorkOrderStatus)
       AND (p_TechnicianID IS NULL OR r.TechnicianID = p_TechnicianID)
       AND (p_RepairCreatedDate IS NULL OR DATE(r.CreatedDate) = DATE(p_RepairCreatedDate))
       AND (p_WorkOrderDate IS NULL OR DATE(d.InDate) = DATE(p_WorkOrderDate))
    UNION ALL
    SELECT a.AssetNumber, NULL, m.MaintShopDesc, pe.FirstName, pe.LastName, pr.Priority, NULL, p.CreatedDate,
           CONCAT(v.GroupDesc, ' \\ ', v.ComponentDesc, ' \\ ', v.ActionDesc), 'Pending', NULL, NULL, NULL,
           COALESCE(pa.TechnicianID, p.TechnicianID), pa.ConvertedToPendingCount, a.AssetID, NULL, NULL, al.Alert,
           al.Description, COALESCE(pa.EstimatedHours, p.EstimatedHours), pa.EstimatedStartDate, ls.LaborShiftDesc
      FROM maint.PendingRepairAsset pa
      JOIN maint.PendingRepair p ON p.PendingRepairID = pa.PendingRepairID
      JOIN asset.Asset a ON a.AssetID = pa.AssetID
      JOIN faster.TLMaintShop m ON m.MaintShopID = p.MaintShopID
      LEFT JOIN faster.TLPriority pr ON pr.PriorityID = p.PriorityID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = COALESCE(pa.TechnicianID, p.TechnicianID)
      LEFT JOIN faster.Person pe ON pe.PersonID = t.PersonID
      LEFT JOIN faster.TLLaborShift ls ON ls.LaborShiftID = COALESCE(pa.ShiftID, p.ShiftID)
      LEFT JOIN maint.Alert al ON al.AlertID = p.AlertID
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = p.RepairGroupComponentActionID
     WHERE COALESCE(p_IncludePendingRepair, 0) AND pa.RepairID IS NULL AND pa.IsCompleted = 0
       AND a.AssetOrganization IN (SELECT Organization FROM security.UserOrganization WHERE UserID = p_UserID)
       AND m.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID)
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber
            OR (NOT p_IsExact AND a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')))
       AND (p_MaintShopID IS NULL OR p.MaintShopID = p_MaintShopID)
       AND (p_RepairPriority IS NULL OR p.PriorityID = p_RepairPriority)
       AND (p_TechnicianID IS NULL OR COALESCE(pa.TechnicianID, p.TechnicianID) = p_TechnicianID)
       AND (p_RepairCreatedDate IS NULL OR DATE(p.CreatedDate) = DATE(p_RepairCreatedDate))
       AND p_WorkOrderStatus IS NULL AND p_WorkOrderDate IS NULL;
    SELECT COUNT(*) AS NumberOfRecord FROM tmpOutstandingRepair;
    SELECT * FROM tmpOutstandingRepair ORDER BY RepairCreatedDate DESC, RepairID DESC LIMIT p_NoOfRecordsToDisplay;
    DROP TEMPORARY TABLE tmpOutstandingRepair;
END //

CREATE PROCEDURE OutstandigRepairExactAllGet(
    IN p_UserID INT, IN p_AssetNumber VARCHAR(50), IN p_DocumentID VARCHAR(50), IN p_MaintShopID INT, IN p_RepairPriority INT,
    IN p_WorkOrderStatus VARCHAR(10), IN p_TechnicianID INT, IN p_RepairCreatedDate DATETIME, IN p_WorkOrderDate DATETIME,
    IN p_IncludePendingRepair BOOLEAN, IN p_NoOfRecordsToDisplay INT)
BEGIN
    CALL maint.OutstandigRepairFind(p_UserID, p_AssetNumber, p_DocumentID, p_MaintShopID, p_RepairPriority, p_WorkOrderStatus,
        p_TechnicianID, p_RepairCreatedDate, p_WorkOrderDate, p_IncludePendingRepair, p_NoOfRecordsToDisplay, 1);
END //

CREATE PROCEDURE OutstandigRepairContainsAllGet(
    IN p_UserID INT, IN p_AssetNumber VARCHAR(50), IN p_DocumentID VARCHAR(50), IN p_MaintShopID INT, IN p_RepairPriority INT,
    IN p_WorkOrderStatus VARCHAR(10), IN p_TechnicianID INT, IN p_RepairCreatedDate DATETIME, IN p_WorkOrderDate DATETIME,
    IN p_IncludePendingRepair BOOLEAN, IN p_NoOfRecordsToDisplay INT)
BEGIN
    CALL maint.OutstandigRepairFind(p_UserID, p_AssetNumber, p_DocumentID, p_MaintShopID, p_RepairPriority, p_WorkOrderStatus,
        p_TechnicianID, p_RepairCreatedDate, p_WorkOrderDate, p_IncludePendingRepair, p_NoOfRecordsToDisplay, 0);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- An SA code adding its repair code in one step (TLSa.AddSaAndRepairComponent): the repair
-- component tied to the SA, its link under group SA and the link's action PER
-- ---------------------------------------------------------------------------------------------
USE faster;

ALTER TABLE TLRepairGroup ADD COLUMN IF NOT EXISTS IsDefault BOOLEAN NOT NULL DEFAULT 0;
ALTER TABLE TLRepairGroup ADD COLUMN IF NOT EXISTS RepairCategoryID INT NOT NULL DEFAULT 1;
ALTER TABLE TLRepairGroup ADD COLUMN IF NOT EXISTS IsBillable BOOLEAN NOT NULL DEFAULT 0;
ALTER TABLE TLRepairAction ADD COLUMN IF NOT EXISTS IsDefault BOOLEAN NOT NULL DEFAULT 0;
ALTER TABLE TLRepairGroupComponent ADD COLUMN IF NOT EXISTS AssetWarrantyTypeID INT NULL;

-- The group SA codes' repair components go under, and the action they are performed with.
INSERT INTO TLRepairGroup (`Group`, GroupDesc) SELECT 'SA', 'Service agreement'
 WHERE NOT EXISTS (SELECT 1 FROM TLRepairGroup WHERE `Group` = 'SA');
INSERT INTO TLRepairAction (Action, ActionDesc) SELECT 'PER', 'Perform'
 WHERE NOT EXISTS (SELECT 1 FROM TLRepairAction WHERE Action = 'PER');

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS TLRepairComponentInsert(
    IN p_Component VARCHAR(10), IN p_ComponentDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDefault BOOLEAN,
    IN p_SaID INT, OUT p_RepairComponentID INT)
BEGIN
    INSERT INTO faster.TLRepairComponent (Component, ComponentDesc, IsObsolete, IsDefault, SaID)
    VALUES (p_Component, p_ComponentDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_IsDefault, 0), p_SaID);
    SET p_RepairComponentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLRepairComponentUpdate(
    IN p_Component VARCHAR(10), IN p_ComponentDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDefault BOOLEAN,
    IN p_SaID INT, IN p_RepairComponentID INT)
BEGIN
    UPDATE faster.TLRepairComponent
       SET Component = p_Component, ComponentDesc = p_ComponentDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           IsDefault = COALESCE(p_IsDefault, 0), SaID = p_SaID
     WHERE RepairComponentID = p_RepairComponentID;
END //

-- Repair groups: by ID, by code and/or description (exact or contained), category or obsolete flag.
CREATE PROCEDURE IF NOT EXISTS TLRepairGroupGet(
    IN p_RepairGroupID INT, IN p_Group VARCHAR(10), IN p_GroupDesc VARCHAR(60), IN p_RepairCategoryID INT,
    IN p_IsExactMatch BOOLEAN, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT g.RepairGroupID, g.`Group`, g.GroupDesc, g.IsObsolete, g.IsDefault, g.IsBillable, g.RepairCategoryID, c.Category
      FROM faster.TLRepairGroup g
      LEFT JOIN faster.IXLATORepairCategory c ON c.RepairCategoryID = g.RepairCategoryID
     WHERE (p_RepairGroupID IS NULL OR g.RepairGroupID = p_RepairGroupID)
       AND (p_Group IS NULL OR g.`Group` = p_Group
            OR (NOT COALESCE(p_IsExactMatch, 0) AND g.`Group` LIKE CONCAT('%', p_Group, '%')))
       AND (p_GroupDesc IS NULL OR g.GroupDesc = p_GroupDesc
            OR (NOT COALESCE(p_IsExactMatch, 0) AND g.GroupDesc LIKE CONCAT('%', p_GroupDesc, '%')))
       AND (p_RepairCategoryID IS NULL OR g.RepairCategoryID = p_RepairCategoryID)
       AND (p_IsObsolete IS NULL OR g.IsObsolete = p_IsObsolete)
     ORDER BY g.RepairGroupID;
END //

-- Repair actions: by ID, by code and/or description (exact or contained) or obsolete flag.
CREATE PROCEDURE IF NOT EXISTS TLRepairActionGet(
    IN p_RepairActionID INT, IN p_Action VARCHAR(10), IN p_ActionDesc VARCHAR(60), IN p_IsExactMatch BOOLEAN,
    IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT a.RepairActionID, a.Action, a.ActionDesc, a.IsObsolete, a.IsDefault
      FROM faster.TLRepairAction a
     WHERE (p_RepairActionID IS NULL OR a.RepairActionID = p_RepairActionID)
       AND (p_Action IS NULL OR a.Action = p_Action
            OR (NOT COALESCE(p_IsExactMatch, 0) AND a.Action LIKE CONCAT('%', p_Action, '%')))
       AND (p_ActionDesc IS NULL OR a.ActionDesc = p_ActionDesc
            OR (NOT COALESCE(p_IsExactMatch, 0) AND a.ActionDesc LIKE CONCAT('%', p_ActionDesc, '%')))
       AND (p_IsObsolete IS NULL OR a.IsObsolete = p_IsObsolete)
     ORDER BY a.RepairActionID;
END //

-- A component's link under a group (p_MapGroupComponentActionByComponentAction is taken and not
-- acted on: the one caller on this path passes false).
CREATE PROCEDURE IF NOT EXISTS TLRepairGroupComponentInsert(
    OUT p_RepairGroupComponentID INT, IN p_RepairGroupID INT, IN p_RepairComponentID INT, IN p_AssetWarrantyTypeID INT,
    IN p_IsObsolete BOOLEAN, IN p_MapGroupComponentActionByComponentAction BOOLEAN)
BEGIN
    INSERT INTO faster.TLRepairGroupComponent (RepairGroupID, RepairComponentID, AssetWarrantyTypeID, IsObsolete)
    VALUES (p_RepairGroupID, p_RepairComponentID, p_AssetWarrantyTypeID, COALESCE(p_IsObsolete, 0));
    SET p_RepairGroupComponentID = LAST_INSERT_ID();
END //

-- The link of a group and component, with its group, component and warranty type.
CREATE PROCEDURE IF NOT EXISTS TLRepairGroupComponentGetByRepairGroupComponent(IN p_RepairGroupID INT, IN p_RepairComponentID INT)
BEGIN
    SELECT v.RepairGroupComponentID, v.RepairGroupID, v.RepairComponentID, v.AssetWarrantyTypeID, w.AssetWarrantyType,
           v.IsObsolete, c.IsObsolete AS IsComponentObsolete, g.IsObsolete AS IsGroupObsolete, g.`Group`, g.GroupDesc,
           c.Component, c.ComponentDesc
      FROM faster.TLRepairGroupComponent v
      JOIN faster.TLRepairGroup g ON g.RepairGroupID = v.RepairGroupID
      JOIN faster.TLRepairComponent c ON c.RepairComponentID = v.RepairComponentID
      LEFT JOIN faster.TLAssetWarrantyType w ON w.AssetWarrantyTypeID = v.AssetWarrantyTypeID
     WHERE v.RepairGroupID = p_RepairGroupID AND v.RepairComponentID = p_RepairComponentID
     ORDER BY v.RepairGroupComponentID;
END //

CREATE PROCEDURE IF NOT EXISTS TLRepairGroupComponentActionInsert(
    OUT p_RepairGroupComponentActionID INT, IN p_RepairGroupComponentID INT, IN p_RepairActionID INT, IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLRepairGroupComponentAction (RepairGroupComponentID, RepairActionID, IsObsolete)
    VALUES (p_RepairGroupComponentID, p_RepairActionID, COALESCE(p_IsObsolete, 0));
    SET p_RepairGroupComponentActionID = LAST_INSERT_ID();
END //

DELIMITER ;
