-- Odds and ends the application layer and the helpers call: the database's UTC
-- clock (DbUtcDate), the installer's run log (InstallerExecutionDetail), the grid layout a user
-- saves (UserGridSavePosition(Info)), the reference check of a repair group's actions through the
-- database's own foreign keys (ForeignKeyInfoList), and the BusinessHelper /
-- BussinessInfoHelper commands that read or write the asset, maintenance-shop, vendor and part
-- areas' tables (incoming asset count, org utilization delete, fuel site dispenser merge, parts
-- issued to an asset, maintenance-shop unavailability overlap). Dates are stored in UTC.
-- Loaded after the areas whose tables these read, so the keys below find their tables.

USE faster;

CREATE TABLE InstallerExecutionDetail (
    InstallerExecutionDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    InstallerExecutionDate DATETIME NOT NULL,
    OriginatedVersion VARCHAR(50) NULL,
    TargetVersion VARCHAR(50) NULL,
    InstallationMode VARCHAR(50) NULL,
    ConfigurationDecisions LONGTEXT NULL
);

-- One saved layout per user and grid (the grid is named by its GUID).
CREATE TABLE UserGridSavePosition (
    UserGridSavePositionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserGridGuid CHAR(36) NOT NULL,
    UserID INT NOT NULL,
    GridConfigurationsJson LONGTEXT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_UserGridSavePosition_UserGrid (UserID, UserGridGuid)
);

-- Work that names a repair group/component/action refers to it by key, so a repair action still
-- in use cannot go, and ForeignKeyCheck / ForeignKeyGet find the referring tables in the catalogue.
ALTER TABLE maint.Repair
    ADD CONSTRAINT FK_Repair_RepairGroupComponentAction FOREIGN KEY (RepairGroupComponentActionID)
        REFERENCES faster.TLRepairGroupComponentAction (RepairGroupComponentActionID);
ALTER TABLE maint.PendingRepair
    ADD CONSTRAINT FK_PendingRepair_RepairGroupComponentAction FOREIGN KEY (RepairGroupComponentActionID)
        REFERENCES faster.TLRepairGroupComponentAction (RepairGroupComponentActionID);

DELIMITER //

-- The database server's current UTC time.
CREATE PROCEDURE DbUtcDateGet(OUT p_UtcDate DATETIME)
BEGIN
    SET p_UtcDate = UTC_TIMESTAMP();
END //

-- One installer run: the versions it went from and to, its mode and the choices made.
CREATE PROCEDURE InstallerExecutionDetailInsert(OUT p_InstallerExecutionDetailID INT, IN p_InstallerExecutionDate DATETIME,
    IN p_OriginatedVersion VARCHAR(50), IN p_TargetVersion VARCHAR(50), IN p_InstallationMode VARCHAR(50),
    IN p_ConfigurationDecisions LONGTEXT)
BEGIN
    INSERT INTO faster.InstallerExecutionDetail (InstallerExecutionDate, OriginatedVersion, TargetVersion, InstallationMode,
        ConfigurationDecisions)
    VALUES (COALESCE(p_InstallerExecutionDate, UTC_TIMESTAMP()), p_OriginatedVersion, p_TargetVersion, p_InstallationMode,
        p_ConfigurationDecisions);
    SET p_InstallerExecutionDetailID = LAST_INSERT_ID();
END //

-- ---------------------------------------------------------------------------------------------
-- Saved grid layouts: by row (the concurrency check) or by user and grid; the ID comes first, so
-- a scalar read of it tells whether the layout exists.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE UserGridSavePositionGet(IN p_UserGridSavePositionID INT, IN p_UserID INT, IN p_UserGridGuid CHAR(36))
BEGIN
    SELECT UserGridSavePositionID, UserGridGuid, UserID, GridConfigurationsJson, CreatedDate, ModifiedDate
      FROM faster.UserGridSavePosition
     WHERE (p_UserGridSavePositionID IS NOT NULL OR p_UserID IS NOT NULL OR p_UserGridGuid IS NOT NULL)
       AND (p_UserGridSavePositionID IS NULL OR UserGridSavePositionID = p_UserGridSavePositionID)
       AND (p_UserID IS NULL OR UserID = p_UserID)
       AND (p_UserGridGuid IS NULL OR UserGridGuid = p_UserGridGuid);
END //

CREATE PROCEDURE UserGridSavePositionInsert(IN p_GridConfigurationsJson LONGTEXT, OUT p_ModifiedDate DATETIME,
    IN p_UserGridGuid CHAR(36), IN p_UserID INT, OUT p_CreatedDate DATETIME, OUT p_UserGridSavePositionID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO faster.UserGridSavePosition (UserGridGuid, UserID, GridConfigurationsJson, CreatedDate, ModifiedDate)
    VALUES (p_UserGridGuid, p_UserID, p_GridConfigurationsJson, p_CreatedDate, p_ModifiedDate);
    SET p_UserGridSavePositionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE UserGridSavePositionUpdate(IN p_GridConfigurationsJson LONGTEXT, OUT p_ModifiedDate DATETIME,
    IN p_UserGridSavePositionID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.UserGridSavePosition
       SET GridConfigurationsJson = p_GridConfigurationsJson, ModifiedDate = p_ModifiedDate
     WHERE UserGridSavePositionID = p_UserGridSavePositionID;
END //

-- ---------------------------------------------------------------------------------------------
-- Whether any action of a repair group (through its components) is still referred to by a row
-- of a table that has a foreign key to faster.TLRepairGroupComponentAction; the referring tables
-- and columns come from the catalogue. The last statement selects the answer into the output, so
-- the call reports one row.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ForeignKeyCheck(IN p_RepairGroupID INT, OUT p_IsExistParameter BOOLEAN)
BEGIN
    DECLARE v_Done BOOLEAN DEFAULT 0;
    DECLARE v_Found BOOLEAN DEFAULT 0;
    DECLARE v_Schema VARCHAR(64);
    DECLARE v_Table VARCHAR(64);
    DECLARE v_Column VARCHAR(64);
    DECLARE v_Referenced VARCHAR(64);
    DECLARE c_Keys CURSOR FOR
        SELECT k.TABLE_SCHEMA, k.TABLE_NAME, k.COLUMN_NAME, k.REFERENCED_COLUMN_NAME
          FROM information_schema.KEY_COLUMN_USAGE k
         WHERE LOWER(k.REFERENCED_TABLE_SCHEMA) = 'faster'
           AND LOWER(k.REFERENCED_TABLE_NAME) = 'tlrepairgroupcomponentaction'
         ORDER BY k.TABLE_SCHEMA, k.TABLE_NAME, k.COLUMN_NAME;
    DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_Done = 1;

    OPEN c_Keys;
    read_keys: LOOP
        FETCH c_Keys INTO v_Schema, v_Table, v_Column, v_Referenced;
        IF v_Done OR v_Found THEN
            LEAVE read_keys;
        END IF;
        -- Names from the catalogue, quoted; the group travels as a parameter.
        SET @fk_sql = CONCAT('SELECT EXISTS (SELECT 1 FROM `', REPLACE(v_Schema, '`', '``'), '`.`', REPLACE(v_Table, '`', '``'),
            '` r JOIN faster.TLRepairGroupComponentAction gca ON gca.`', REPLACE(v_Referenced, '`', '``'), '` = r.`',
            REPLACE(v_Column, '`', '``'), '` JOIN faster.TLRepairGroupComponent gc ON gc.RepairGroupComponentID = gca.RepairGroupComponentID',
            ' WHERE gc.RepairGroupID = ?) INTO @fk_found');
        SET @fk_group = p_RepairGroupID;
        PREPARE fk_stmt FROM @fk_sql;
        EXECUTE fk_stmt USING @fk_group;
        DEALLOCATE PREPARE fk_stmt;
        SET v_Found = COALESCE(@fk_found, 0);
    END LOOP;
    CLOSE c_Keys;

    SELECT v_Found INTO p_IsExistParameter;
END //

-- ---------------------------------------------------------------------------------------------
-- BusinessHelper / BussinessInfoHelper commands on other areas' tables
-- ---------------------------------------------------------------------------------------------

-- Incoming assets (not yet in service) that carry a serial number.
CREATE PROCEDURE IncomingAssetCountGet(IN p_SerialNumber VARCHAR(25))
BEGIN
    SELECT COUNT(*) AS IncomingAssetCount
      FROM asset.Asset
     WHERE IsIncomingAsset = 1 AND IsTemplate = 0 AND SerialNumber = p_SerialNumber;
END //

-- The org utilization rows of a month, of one asset (all assets of the month when none is given).
CREATE PROCEDURE asset.OrgUtilizationDelete(IN p_Year INT, IN p_Month INT, IN p_AssetID INT)
BEGIN
    DELETE FROM asset.OrgUtilization
     WHERE `Year` = p_Year AND `Month` = p_Month
       AND (NULLIF(p_AssetID, 0) IS NULL OR AssetID = p_AssetID);
END //

-- Merges one vendor's site dispenser (site pump) into another's: the fuel transactions and road
-- taxes of the source move to the destination (with its vendor), and the source, whose own cost
-- history stays with it, is made obsolete. Nothing moves unless both dispensers belong to the
-- vendors named and differ.
CREATE PROCEDURE vendor.FuelSiteDispenserMapping(IN p_SourceVendorID INT, IN p_DestinationVendorID INT,
    IN p_SourceVendorFuelSitePumpID INT, IN p_DestinationVendorFuelSitePumpID INT)
BEGIN
    IF p_SourceVendorFuelSitePumpID <> p_DestinationVendorFuelSitePumpID
       AND EXISTS (SELECT 1 FROM vendor.VendorFuelSitePump
                    WHERE VendorFuelSitePumpID = p_SourceVendorFuelSitePumpID AND VendorID = p_SourceVendorID)
       AND EXISTS (SELECT 1 FROM vendor.VendorFuelSitePump
                    WHERE VendorFuelSitePumpID = p_DestinationVendorFuelSitePumpID AND VendorID = p_DestinationVendorID) THEN
        UPDATE inventory.FuelTransaction
           SET VendorFuelSitePumpID = p_DestinationVendorFuelSitePumpID, VendorID = p_DestinationVendorID
         WHERE VendorFuelSitePumpID = p_SourceVendorFuelSitePumpID;
        UPDATE inventory.FuelRoadTax
           SET VendorFuelSitePumpID = p_DestinationVendorFuelSitePumpID
         WHERE VendorFuelSitePumpID = p_SourceVendorFuelSitePumpID;
        UPDATE vendor.VendorFuelSitePump
           SET IsObsolete = 1, ModifiedDate = UTC_TIMESTAMP()
         WHERE VendorFuelSitePumpID = p_SourceVendorFuelSitePumpID;
    END IF;
END //

-- Unavailability periods of a shop that overlap the period given (UTC).
CREATE PROCEDURE TLMaintShopUnavailabilityOverlap(IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_MaintShopID INT)
BEGIN
    SELECT COUNT(*) AS OverlapUnavailability
      FROM faster.TLMaintShopUnavailability
     WHERE MaintShopID = p_MaintShopID
       AND StartDateTime < p_EndDate
       AND EndDateTime > p_StartDate;
END //

-- The parts issued onto the repairs of an asset's work orders, one row per part and repair group:
-- what is still out (issued less returned), what the storeroom has left, and the last issue.
-- p_GetTotalRecords gives the number of such rows instead; otherwise p_PageNum (from 0) and
-- p_PageSize cut a page (maint.GridPage), sorted by p_SortExpression (a column of the result,
-- optionally ASC/DESC) or newest issue first.
CREATE PROCEDURE AssetPartIssueGet(IN p_AssetID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(100),
    IN p_GetTotalRecords BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_AssetPartIssue;
    CREATE TEMPORARY TABLE tmp_AssetPartIssue AS
    SELECT p.PartNumber, p.Storeroom, p.BinLocation, p.PartDesc, p.PartName,
           SUM(i.Qty - i.ReturnToInventory - i.ReturnToVendor) AS NetIssuedQty,
           COALESCE((SELECT SUM(t.QtyLeft) FROM inventory.`Transaction` t WHERE t.InOutStatus = 1 AND t.PartID = p.PartID), 0) AS QtyLeft,
           MAX(i.TransactionDate) AS DateLastIssued,
           COALESCE(gca.GroupDesc, '') AS GroupDesc
      FROM maint.PartsIssue i
      JOIN maint.WorkOrder w ON w.DocumentID = i.DocumentID
      JOIN inventory.Part p ON p.PartID = i.PartID
      LEFT JOIN maint.Repair r ON r.RepairID = i.RepairID
      LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = r.RepairGroupComponentActionID
     WHERE w.AssetID = p_AssetID
     GROUP BY p.PartID, p.PartNumber, p.Storeroom, p.BinLocation, p.PartDesc, p.PartName, gca.GroupDesc;

    IF COALESCE(p_GetTotalRecords, 0) THEN
        SELECT COUNT(*) AS TotalRecords FROM tmp_AssetPartIssue;
    ELSE
        CALL maint.GridPage('faster.tmp_AssetPartIssue',
            maint.GridOrderBy(p_SortExpression, 'partnumber,storeroom,binlocation,partdesc,partname,netissuedqty,qtyleft,datelastissued,groupdesc',
                'DateLastIssued DESC, PartNumber'),
            p_PageSize, p_PageNum);
    END IF;
    DROP TEMPORARY TABLE IF EXISTS tmp_AssetPartIssue;
END //

DELIMITER ;
