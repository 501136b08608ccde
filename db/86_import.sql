-- Imports: the look-ups the rows of the meter-reading import (MeterImportList) go through (meter
-- type by description, meter source by description, the asset by number and organization). The
-- configuration keys of its integration ("Asset Meter Readings Import via XML") are seeded in
-- 96_telematics.sql, which loads after the integration tables of 94_integration.sql.

USE faster;

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS IXLATOMeterSourceGet(IN p_MeterSourceID INT, IN p_SourceDesc VARCHAR(50))
BEGIN
    SELECT MeterSourceID, SourceDesc
      FROM faster.IXLATOMeterSource
     WHERE (p_MeterSourceID IS NULL OR MeterSourceID = p_MeterSourceID)
       AND (p_SourceDesc IS NULL OR SourceDesc = p_SourceDesc)
     ORDER BY MeterSourceID;
END //

-- Assets by ID, number and organization, license, serial, make or model, with everything AssetInfo
-- loads (asset.vAssetInfo, 66_asset_more.sql); also TLDepartment's asset department and TLModel's
-- in-use check. The AssetInfoList look-ups also narrow by department,
-- status, fuel number, a comma-separated organization list, the organizations of a user
-- (security.UserOrganization) and, with p_IsForNonCloseAsset, to assets not closed ('C').

CREATE PROCEDURE AssetGet(
    IN p_AssetID INT, IN p_MakeID INT, IN p_ModelID INT, IN p_License VARCHAR(10), IN p_AssetNumber VARCHAR(20),
    IN p_AssetOrganization VARCHAR(3), IN p_SerialNumber VARCHAR(25), IN p_ExcludeIncomingAsset BOOLEAN,
    IN p_IsTemplate BOOLEAN, IN p_UserID INT, IN p_AssetDepartment VARCHAR(10), IN p_AssetStatus VARCHAR(10),
    IN p_AssetFuelNumber VARCHAR(20), IN p_AssetOrganizationList TEXT, IN p_IsForNonCloseAsset BOOLEAN)
BEGIN
    SELECT a.*
      FROM asset.vAssetInfo a
     WHERE (p_AssetID IS NULL OR a.AssetID = p_AssetID)
       AND (p_MakeID IS NULL OR a.MakeID = p_MakeID)
       AND (p_ModelID IS NULL OR a.ModelID = p_ModelID)
       AND (p_License IS NULL OR a.License = p_License)
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber)
       AND (p_AssetOrganization IS NULL OR a.AssetOrganization = p_AssetOrganization)
       AND (p_SerialNumber IS NULL OR a.SerialNumber = p_SerialNumber)
       AND (COALESCE(p_ExcludeIncomingAsset, 0) = 0 OR a.IsIncomingAsset = 0)
       AND (p_IsTemplate IS NULL OR a.IsTemplate = p_IsTemplate)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
       AND (p_AssetDepartment IS NULL OR a.AssetDepartment = p_AssetDepartment)
       AND (p_AssetStatus IS NULL OR a.AssetStatus = p_AssetStatus)
       AND (p_AssetFuelNumber IS NULL OR a.FuelNumber = p_AssetFuelNumber)
       AND (COALESCE(p_AssetOrganizationList, '') = '' OR FIND_IN_SET(a.AssetOrganization, REPLACE(p_AssetOrganizationList, ' ', '')) > 0)
       AND (COALESCE(p_IsForNonCloseAsset, 0) = 0 OR a.AssetStatus <> 'C')
     ORDER BY a.AssetID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Import files and their runs (Import, ImportHistory, ImportHistoryInfo(List)); dates in UTC
-- ---------------------------------------------------------------------------------------------
USE integration;

CREATE TABLE Import (
    ImportID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ImportFiles LONGTEXT NULL
);

CREATE TABLE ImportHistory (
    ImportHistoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ImportID INT NOT NULL DEFAULT 0,
    ImportFile VARCHAR(500) NULL,
    Module VARCHAR(100) NULL,
    Entity VARCHAR(100) NULL,
    StartDate DATETIME NOT NULL,
    EndDate DATETIME NULL,
    Status VARCHAR(50) NULL,
    TotalRecords INT NOT NULL DEFAULT 0,
    SuccessRecords INT NOT NULL DEFAULT 0,
    ErroredRecords INT NOT NULL DEFAULT 0,
    DownloadFilePath VARCHAR(500) NULL,
    FileError LONGTEXT NULL,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0
);

DELIMITER //

CREATE PROCEDURE ImportGet(IN p_ImportID INT)
BEGIN
    SELECT ImportID, ImportFiles FROM integration.Import WHERE ImportID = p_ImportID;
END //

CREATE PROCEDURE ImportInsert(IN p_ImportFiles LONGTEXT, OUT p_ImportID INT)
BEGIN
    INSERT INTO integration.Import (ImportFiles) VALUES (p_ImportFiles);
    SET p_ImportID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ImportUpdate(IN p_ImportFiles LONGTEXT, IN p_ImportID INT)
BEGIN
    UPDATE integration.Import SET ImportFiles = p_ImportFiles WHERE ImportID = p_ImportID;
END //

-- One run by ID, or every run, newest first.
CREATE PROCEDURE ImportHistoryGet(IN p_ImportHistoryID INT)
BEGIN
    SELECT ImportHistoryID, ImportID, ImportFile, Module, Entity, StartDate, EndDate, Status, TotalRecords,
           SuccessRecords, ErroredRecords, DownloadFilePath, FileError, CreatedDate, CreatedUserID
      FROM integration.ImportHistory
     WHERE p_ImportHistoryID IS NULL OR ImportHistoryID = p_ImportHistoryID
     ORDER BY StartDate DESC, ImportHistoryID DESC;
END //

CREATE PROCEDURE ImportHistoryInsert(
    IN p_ImportID INT, IN p_ImportFile VARCHAR(500), IN p_Module VARCHAR(100), IN p_Entity VARCHAR(100),
    IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Status VARCHAR(50), IN p_TotalRecords INT,
    IN p_SuccessRecords INT, IN p_ErroredRecords INT, IN p_DownloadFilePath VARCHAR(500), IN p_FileError LONGTEXT,
    IN p_CreatedUserID INT, OUT p_ImportHistoryID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO integration.ImportHistory (ImportID, ImportFile, Module, Entity, StartDate, EndDate, Status, TotalRecords,
        SuccessRecords, ErroredRecords, DownloadFilePath, FileError, CreatedDate, CreatedUserID)
    VALUES (COALESCE(p_ImportID, 0), p_ImportFile, p_Module, p_Entity, p_StartDate, p_EndDate, p_Status,
        COALESCE(p_TotalRecords, 0), COALESCE(p_SuccessRecords, 0), COALESCE(p_ErroredRecords, 0), p_DownloadFilePath,
        p_FileError, p_CreatedDate, COALESCE(p_CreatedUserID, 0));
    SET p_ImportHistoryID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ImportHistoryUpdate(
    IN p_ImportID INT, IN p_ImportFile VARCHAR(500), IN p_Module VARCHAR(100), IN p_Entity VARCHAR(100),
    IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Status VARCHAR(50), IN p_TotalRecords INT,
    IN p_SuccessRecords INT, IN p_ErroredRecords INT, IN p_DownloadFilePath VARCHAR(500), IN p_FileError LONGTEXT,
    IN p_CreatedUserID INT, IN p_ImportHistoryID INT, IN p_CreatedDate DATETIME)
BEGIN
    UPDATE integration.ImportHistory
       SET ImportID = COALESCE(p_ImportID, 0), ImportFile = p_ImportFile, Module = p_Module, Entity = p_Entity,
           StartDate = p_StartDate, EndDate = p_EndDate, Status = p_Status, TotalRecords = COALESCE(p_TotalRecords, 0),
           SuccessRecords = COALESCE(p_SuccessRecords, 0), ErroredRecords = COALESCE(p_ErroredRecords, 0),
           DownloadFilePath = p_DownloadFilePath, FileError = p_FileError, CreatedUserID = COALESCE(p_CreatedUserID, 0)
     WHERE ImportHistoryID = p_ImportHistoryID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Error files of a user's imports and exports (ImportExportErrorLog(Info/InfoList)): the file
-- that was sent (Ief) and the name of the error file made from it
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS ImportExportErrorLog (
    ImportExportErrorLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Ief LONGBLOB NULL,
    IefFileName VARCHAR(255) NOT NULL,
    ErrorFileName VARCHAR(255) NOT NULL,
    IsImport BOOLEAN NOT NULL DEFAULT 1,
    UserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_ImportExportErrorLog_User (UserID, IsImport)
);

DELIMITER //

-- One entry by ID; a user's entry by file name and content (the duplicate check); a user's
-- imports or exports; or every entry.
CREATE PROCEDURE IF NOT EXISTS ImportExportErrorLogGet(
    IN p_ImportExportErrorLogID INT, IN p_Ief LONGBLOB, IN p_IefFileName VARCHAR(255), IN p_UserID INT, IN p_IsImport BOOLEAN)
BEGIN
    SELECT ImportExportErrorLogID, Ief, IefFileName, ErrorFileName, IsImport, UserID, CreatedDate, ModifiedDate
      FROM faster.ImportExportErrorLog
     WHERE (p_ImportExportErrorLogID IS NULL OR ImportExportErrorLogID = p_ImportExportErrorLogID)
       AND (p_IefFileName IS NULL OR IefFileName = p_IefFileName)
       AND (p_Ief IS NULL OR Ief = p_Ief)
       AND (p_UserID IS NULL OR UserID = p_UserID)
       AND (p_IsImport IS NULL OR IsImport = p_IsImport)
     ORDER BY CreatedDate DESC, ImportExportErrorLogID DESC;
END //

CREATE PROCEDURE IF NOT EXISTS ImportExportErrorLogInsert(
    IN p_Ief LONGBLOB, IN p_IefFileName VARCHAR(255), IN p_ErrorFileName VARCHAR(255), IN p_IsImport BOOLEAN,
    OUT p_ImportExportErrorLogID INT, IN p_UserID INT, OUT p_ModifiedDate DATETIME, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO faster.ImportExportErrorLog (Ief, IefFileName, ErrorFileName, IsImport, UserID, CreatedDate, ModifiedDate)
    VALUES (p_Ief, p_IefFileName, p_ErrorFileName, COALESCE(p_IsImport, 1), p_UserID, p_CreatedDate, p_ModifiedDate);
    SET p_ImportExportErrorLogID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS ImportExportErrorLogUpdate(
    IN p_ImportExportErrorLogID INT, IN p_ModifiedDate DATETIME, IN p_Ief LONGBLOB, IN p_IefFileName VARCHAR(255),
    IN p_ErrorFileName VARCHAR(255), IN p_IsImport BOOLEAN)
BEGIN
    UPDATE faster.ImportExportErrorLog
       SET Ief = p_Ief, IefFileName = p_IefFileName, ErrorFileName = p_ErrorFileName, IsImport = COALESCE(p_IsImport, 1),
           ModifiedDate = COALESCE(p_ModifiedDate, ModifiedDate)
     WHERE ImportExportErrorLogID = p_ImportExportErrorLogID;
END //

CREATE PROCEDURE IF NOT EXISTS ImportExportErrorLogDelete(IN p_ImportExportErrorLogID INT)
BEGIN
    DELETE FROM faster.ImportExportErrorLog WHERE ImportExportErrorLogID = p_ImportExportErrorLogID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Imported rows keep the dates of the system they come from (BusinessHelper.UpdateAuthorship
-- after an import row of Import/ is saved): the row the object type names takes the created and
-- modified dates (a count's is its variance); a part issue's return, the inventory rows it put
-- back under the issue, the return dates; the variance and price adjustment the row made, the
-- created date. The named row is written last, so the call counts its row.
-- ---------------------------------------------------------------------------------------------
USE maint;

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS AuthorshipUpdate(
    IN p_ObjectType VARCHAR(50), IN p_ObjectID INT, IN p_CreatedDate DATETIME, IN p_ModifiedDate DATETIME,
    IN p_ReturnCreatedDate DATETIME, IN p_ReturnModifiedDate DATETIME, IN p_IsWithReturn BOOLEAN,
    IN p_PartVarianceID INT, IN p_PartPriceAdjustmentId INT)
BEGIN
    -- Returned to inventory: 73 (ReturnFromInventory) from a work order, 54 (PartIssueReturned)
    -- from a direct charge.
    IF COALESCE(p_IsWithReturn, 0) = 1 THEN
        UPDATE inventory.`Transaction` t
          JOIN maint.PartsIssue i ON i.PartsIssueID = t.ReferenceID AND i.PartID = t.PartID
           SET t.CreatedDate = p_ReturnCreatedDate, t.ModifiedDate = p_ReturnModifiedDate
         WHERE i.PartsIssueID = p_ObjectID
           AND t.InventoryTransactionTypeID = IF(p_ObjectType = 'WorkOrderPartIssue', 73, 54);
    END IF;
    IF COALESCE(p_PartVarianceID, 0) > 0 THEN
        UPDATE inventory.PartVariance SET CreatedDate = p_CreatedDate WHERE PartVarianceID = p_PartVarianceID;
    END IF;
    IF COALESCE(p_PartPriceAdjustmentId, 0) > 0 THEN
        UPDATE inventory.PartPriceAdjustment SET CreatedDate = p_CreatedDate
         WHERE PartPriceAdjustmentID = p_PartPriceAdjustmentId;
    END IF;

    IF p_ObjectType = 'Note' THEN
        UPDATE maint.MaintNote
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE MaintNoteID = p_ObjectID;
    ELSEIF p_ObjectType IN ('WorkOrderMaster', 'DirectChargeMaster') THEN
        UPDATE maint.Document
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE DocumentID = p_ObjectID;
    ELSEIF p_ObjectType IN ('WorkOrderRepairMaster', 'DirectChargeRepairMaster') THEN
        UPDATE maint.Repair
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE RepairID = p_ObjectID;
    ELSEIF p_ObjectType = 'WorkOrderLabor' THEN
        UPDATE maint.Labor
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE LaborID = p_ObjectID;
    ELSEIF p_ObjectType IN ('WorkOrderOtherCost', 'DirectChargeOtherCost') THEN
        UPDATE maint.OtherCost
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE OtherCostID = p_ObjectID;
    ELSEIF p_ObjectType = 'SubletMaster' THEN
        UPDATE maint.Sublet
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE SubletID = p_ObjectID;
    ELSEIF p_ObjectType IN ('WorkOrderPartIssue', 'DirectChargePartIssue') THEN
        UPDATE maint.PartsIssue
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE PartsIssueID = p_ObjectID;
    ELSEIF p_ObjectType = 'PartInventoryLevel' THEN
        UPDATE inventory.PartVariance SET CreatedDate = p_CreatedDate WHERE PartVarianceID = p_ObjectID;
    ELSEIF p_ObjectType = 'PurchaseOrder' THEN
        UPDATE vendor.PurchaseOrder
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE PurchaseOrderID = p_ObjectID;
    ELSEIF p_ObjectType = 'PurchaseOrderAccount' THEN
        UPDATE vendor.PurchaseOrderAccount
           SET CreatedDate = p_CreatedDate, ModifiedDate = p_ModifiedDate
         WHERE PurchaseOrderAccountID = p_ObjectID;
    END IF;
END //

DELIMITER ;
