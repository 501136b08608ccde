-- Maintenance setup and searches (job 19): alert codes and what an imported alert leads to (a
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

CREATE PROCEDURE IF NOT EXISTS TLRepairReasonGet(IN p_RepairReasonID INT, IN p_Reason VARCHAR(60))
BEGIN
    SELECT r.RepairReasonID, r.Reason, r.IsObsolete, r.IsBillable, r.RepairScheduleID, s.Schedule
      FROM faster.TLRepairReason r
      LEFT JOIN faster.TLRepairSchedule s ON s.RepairScheduleID = r.RepairScheduleID
     WHERE (p_RepairReasonID IS NULL OR r.RepairReasonID = p_RepairReasonID)
       AND (p_Reason IS NULL OR r.Reason = p_Reason);
END //

-- Repair components: by ID, by the SA they stand for, or by code and/or description (exact or
-- contained).
CREATE PROCEDURE IF NOT EXISTS TLRepairComponentGet(
    IN p_RepairComponentID INT, IN p_IsExactMatch BOOLEAN, IN p_Component VARCHAR(10), IN p_ComponentDesc VARCHAR(60),
    IN p_SaID INT)
BEGIN
    SELECT c.RepairComponentID, c.Component, c.ComponentDesc, c.IsObsolete, c.IsDefault, c.SaID
      FROM faster.TLRepairComponent c
     WHERE (p_RepairComponentID IS NULL OR c.RepairComponentID = p_RepairComponentID)
       AND (p_SaID IS NULL OR c.SaID = p_SaID)
       AND (p_Component IS NULL OR c.Component = p_Component
            OR (NOT COALESCE(p_IsExactMatch, 0) AND c.Component LIKE CONCAT('%', p_Component, '%')))
       AND (p_ComponentDesc IS NULL OR c.ComponentDesc = p_ComponentDesc
            OR (NOT COALESCE(p_IsExactMatch, 0) AND c.ComponentDesc LIKE CONCAT('%', p_ComponentDesc, '%')))
     ORDER BY c.RepairComponentID;
END //

-- Group/component links: by ID, group or component.
CREATE PROCEDURE IF NOT EXISTS TLRepairGroupComponentGet(
    IN p_RepairGroupComponentID INT, IN p_RepairGroupID INT, IN p_RepairComponentID INT)
BEGIN
    SELECT v.RepairGroupComponentID, v.RepairGroupID, v.RepairComponentID, v.RepairCategoryID, v.IsObsolete,
           g.`Group`, g.GroupDesc, c.Component, c.ComponentDesc
      FROM faster.TLRepairGroupComponent v
      JOIN faster.TLRepairGroup g ON g.RepairGroupID = v.RepairGroupID
      JOIN faster.TLRepairComponent c ON c.RepairComponentID = v.RepairComponentID
     WHERE (p_RepairGroupComponentID IS NULL OR v.RepairGroupComponentID = p_RepairGroupComponentID)
       AND (p_RepairGroupID IS NULL OR v.RepairGroupID = p_RepairGroupID)
       AND (p_RepairComponentID IS NULL OR v.RepairComponentID = p_RepairComponentID)
     ORDER BY v.RepairGroupComponentID;
END //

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
    IN p_IsHistoryItem BOOLEAN, IN p_ModifiedUserID INT, IN p_ModifiedDate DATETIME)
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
    IN p_RepairScheduleID INT, IN p_IsBillable BOOLEAN, IN p_ModifiedUserID INT, IN p_ModifiedDate DATETIME)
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

CREATE PROCEDURE AlertNotificationMessageGet(IN p_AlertCodeID INT)
BEGIN
    SELECT n.AlertNotificationMessageID, n.AlertCodeID, COALESCE(n.AutoEmailTemplateBodyID, 0) AS AutoEmailTemplateBodyID,
           n.Message, n.CreatedDate, n.ModifiedDate, n.CreatedUserID, n.ModifiedUserID
      FROM maint.AlertNotificationMessage n
     WHERE p_AlertCodeID IS NULL OR n.AlertCodeID = p_AlertCodeID;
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
-- Alerts on assets: the search (a count row, then the rows up to the display limit), by pending
-- repair or request, insert, update, delete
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
      FROM tmpAlertFound f
      JOIN maint.Alert al ON al.AlertID = f.AlertID
      JOIN asset.Asset a ON a.AssetID = al.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     ORDER BY al.LastOccurrenceDate DESC, al.AlertID DESC
     LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE tmpAlertFound;
END //

CREATE PROCEDURE AlertGetAll(IN p_PendingRepairID INT, IN p_RequestID INT)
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
     ORDER BY al.AlertID;
END //

-- The alerts that led to a pending repair.
CREATE PROCEDURE AlertPendingRepairGet(IN p_PendingRepairID INT)
BEGIN
    CALL maint.AlertGetAll(p_PendingRepairID, NULL);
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
-- (exact) or holds it (contains): one row per repair and estimated start date.
CREATE PROCEDURE PendingRepairAssetSearchExactGetAll(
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
       AND (a.AssetNumber = p_AssetNumber OR a.SerialNumber = p_SerialNumber OR a.License = p_License)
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
