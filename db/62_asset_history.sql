-- Asset history and warranties (asset schema): the monthly cost history of an asset
-- (asset.History, posted by AssetHistory's work order and fuel commands, each posting logged in
-- asset.HistoryDetails so an edit or delete can take it back), the repair reason lists that pick
-- the history category, and asset warranties with their date and meter terms. The code tables
-- these point at are created here only when no earlier file made them (CREATE TABLE IF NOT EXISTS).

-- ---------------------------------------------------------------------------------------------
-- Code tables (faster schema), when no earlier file made them
-- ---------------------------------------------------------------------------------------------
USE faster;

-- Repair reasons whose costs post to the accident, maintenance, capital and warranty categories
-- (TLAccidentHistory, TLMaintenanceHistory, TLCapitalizationHistory, TLWarrantyHistory).
CREATE TABLE IF NOT EXISTS TLAccidentHistory (
    HistoryReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairReasonID INT NOT NULL,
    UNIQUE KEY UX_TLAccidentHistory_Reason (RepairReasonID)
);

CREATE TABLE IF NOT EXISTS TLMaintenanceHistory (
    HistoryReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairReasonID INT NOT NULL,
    UNIQUE KEY UX_TLMaintenanceHistory_Reason (RepairReasonID)
);

CREATE TABLE IF NOT EXISTS TLCapitalizationHistory (
    HistoryReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairReasonID INT NOT NULL,
    UNIQUE KEY UX_TLCapitalizationHistory_Reason (RepairReasonID)
);

CREATE TABLE IF NOT EXISTS TLWarrantyHistory (
    HistoryReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairReasonID INT NOT NULL,
    UNIQUE KEY UX_TLWarrantyHistory_Reason (RepairReasonID)
);

-- Repair reason IDs 901 and 902 post to the accident and the maintenance categories (the reasons
-- themselves live in TLRepairReason, 70_maintenance.sql, which loads after this file).
INSERT IGNORE INTO TLAccidentHistory (RepairReasonID) VALUES (901);
INSERT IGNORE INTO TLMaintenanceHistory (RepairReasonID) VALUES (902);

INSERT IGNORE INTO TLAssetWarrantyType (AssetWarrantyTypeID, AssetWarrantyType) VALUES (1, 'Manufacturer'), (2, 'Extended');
INSERT IGNORE INTO TLAssetWarrantyCategory (AssetWarrantyCategoryID, AssetWarrantyCategory) VALUES (1, 'Powertrain'), (2, 'Body');

-- ---------------------------------------------------------------------------------------------
-- Monthly cost history and its posting log
-- ---------------------------------------------------------------------------------------------
USE asset;

CREATE TABLE History (
    HistoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    `Year` INT NOT NULL,
    `Month` INT NOT NULL,
    AccidentCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    AccidentMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    CapitalCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    CapitalMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    FuelCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    FuelMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    QtyFuel1 DECIMAL(18,3) NOT NULL DEFAULT 0,
    QtyFuel2 DECIMAL(18,3) NOT NULL DEFAULT 0,
    QtyFuel3 DECIMAL(18,3) NOT NULL DEFAULT 0,
    QtyOil DECIMAL(18,3) NOT NULL DEFAULT 0,
    QtyOtherFluid DECIMAL(18,3) NOT NULL DEFAULT 0,
    MaintenanceCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    MaintenanceMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    RepairCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    LaborCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    LaborMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    OtherCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    OtherMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    PartCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    PartMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    SubletCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    SubletMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    CreditCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    WarrantyCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    WarrantyMarkupCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    UNIQUE KEY UX_History_AssetMonth (AssetID, `Year`, `Month`),
    CONSTRAINT FK_History_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID)
);

-- One row per history column a posting touched, with the amount added to it.
CREATE TABLE HistoryDetails (
    HistoryDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    HistoryID INT NOT NULL,
    TransactionID INT NOT NULL,
    TransactionTypeID INT NOT NULL,
    AffectedColumnName VARCHAR(50) NOT NULL,
    Cost DECIMAL(18,3) NOT NULL,
    KEY IX_HistoryDetail_Transaction (TransactionID, TransactionTypeID),
    CONSTRAINT FK_HistoryDetail_History FOREIGN KEY (HistoryID) REFERENCES asset.History (HistoryID)
);

-- ---------------------------------------------------------------------------------------------
-- Warranties with their date and meter terms
-- ---------------------------------------------------------------------------------------------
CREATE TABLE AssetWarranty (
    AssetWarrantyID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    AssetWarrantyTypeID INT NOT NULL,
    AssetWarrantyCategoryID INT NOT NULL,
    AssetWarrantyCost DECIMAL(18,2) NOT NULL DEFAULT 0,
    AssetWarrantyDesc VARCHAR(255) NULL,
    DeductibleCost DECIMAL(18,2) NOT NULL DEFAULT 0,
    AssetWarrantyVendorID INT NULL,
    ReferenceNumber VARCHAR(20) NULL,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_AssetWarranty_Asset (AssetID, AssetWarrantyCategoryID, AssetWarrantyTypeID),
    CONSTRAINT FK_AssetWarranty_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE AssetWarrantyDateCycle (
    AssetWarrantyID INT NOT NULL,
    DateCycleID INT NOT NULL,
    WarrantyDateLength INT NOT NULL,
    WarrantyDateStartDate DATETIME NOT NULL,
    WarrantyDateExpireDate DATETIME NULL,
    PRIMARY KEY (AssetWarrantyID, DateCycleID),
    CONSTRAINT FK_AssetWarrantyDateCycle_Warranty FOREIGN KEY (AssetWarrantyID) REFERENCES asset.AssetWarranty (AssetWarrantyID) ON DELETE CASCADE
);

CREATE TABLE AssetWarrantyMeterCycle (
    AssetWarrantyID INT NOT NULL,
    AssetMeterID INT NOT NULL,
    WarrantyMeterLength INT NOT NULL,
    WarrantyMeterStart INT NULL,
    WarrantyMeterExpire INT NULL,
    PRIMARY KEY (AssetWarrantyID, AssetMeterID),
    CONSTRAINT FK_AssetWarrantyMeterCycle_Warranty FOREIGN KEY (AssetWarrantyID) REFERENCES asset.AssetWarranty (AssetWarrantyID) ON DELETE CASCADE
);

USE faster;

DELIMITER //

-- The end of a date term: the length in the cycle's unit (1001 months, 1002 days, 1003 years,
-- 1004 weeks; the dated cycles count in years) after the start.
CREATE FUNCTION AssetWarrantyDateExpire(p_DateCycleID INT, p_Start DATETIME, p_Length INT) RETURNS DATETIME DETERMINISTIC
BEGIN
    RETURN CASE p_DateCycleID
        WHEN 1001 THEN DATE_ADD(p_Start, INTERVAL p_Length MONTH)
        WHEN 1002 THEN DATE_ADD(p_Start, INTERVAL p_Length DAY)
        WHEN 1004 THEN DATE_ADD(p_Start, INTERVAL p_Length WEEK)
        ELSE DATE_ADD(p_Start, INTERVAL p_Length YEAR) END;
END //

-- ----- History -----

-- History rows of an asset: one month, one year, or all; p_IsIncludeMarkup adds each cost's markup.
CREATE PROCEDURE AssetHistoryGet(IN p_AssetID INT, IN p_Year INT, IN p_Month INT, IN p_IsIncludeMarkup BOOLEAN)
BEGIN
    SET p_IsIncludeMarkup = COALESCE(p_IsIncludeMarkup, 0);
    SELECT h.HistoryID, h.AssetID, a.AssetDepartment, h.`Year`, h.`Month`,
           h.AccidentCost + IF(p_IsIncludeMarkup, h.AccidentMarkupCost, 0) AS AccidentCost,
           h.CapitalCost + IF(p_IsIncludeMarkup, h.CapitalMarkupCost, 0) AS CapitalCost,
           h.FuelCost + IF(p_IsIncludeMarkup, h.FuelMarkupCost, 0) AS FuelCost,
           h.QtyFuel1, h.QtyFuel2, h.QtyFuel3, h.QtyOil, h.QtyOtherFluid,
           h.MaintenanceCost + IF(p_IsIncludeMarkup, h.MaintenanceMarkupCost, 0) AS MaintenanceCost,
           h.RepairCost,
           h.LaborCost + IF(p_IsIncludeMarkup, h.LaborMarkupCost, 0) AS LaborCost,
           h.OtherCost + IF(p_IsIncludeMarkup, h.OtherMarkupCost, 0) AS OtherCost,
           h.PartCost + IF(p_IsIncludeMarkup, h.PartMarkupCost, 0) AS PartCost,
           h.SubletCost + IF(p_IsIncludeMarkup, h.SubletMarkupCost, 0) AS SubletCost,
           h.CreditCost,
           h.WarrantyCost + IF(p_IsIncludeMarkup, h.WarrantyMarkupCost, 0) AS WarrantyCost
      FROM asset.History h
      JOIN asset.Asset a ON a.AssetID = h.AssetID
     WHERE h.AssetID = p_AssetID
       AND (p_Year IS NULL OR h.`Year` = p_Year)
       AND (p_Month IS NULL OR h.`Month` = p_Month)
     ORDER BY h.`Year`, h.`Month`;
END //

-- Totals of all months of an asset.
CREATE PROCEDURE AssetHistoryLifeToDateGet(IN p_AssetID INT, IN p_Year INT, IN p_Month INT, IN p_IsIncludeMarkup BOOLEAN)
BEGIN
    SET p_IsIncludeMarkup = COALESCE(p_IsIncludeMarkup, 0);
    SELECT COALESCE(SUM(AccidentCost + IF(p_IsIncludeMarkup, AccidentMarkupCost, 0)), 0) AS AccidentCost,
           COALESCE(SUM(CapitalCost + IF(p_IsIncludeMarkup, CapitalMarkupCost, 0)), 0) AS CapitalCost,
           COALESCE(SUM(FuelCost + IF(p_IsIncludeMarkup, FuelMarkupCost, 0)), 0) AS FuelCost,
           COALESCE(SUM(QtyFuel1), 0) AS QtyFuel1, COALESCE(SUM(QtyFuel2), 0) AS QtyFuel2,
           COALESCE(SUM(QtyFuel3), 0) AS QtyFuel3, COALESCE(SUM(QtyOil), 0) AS QtyOil,
           COALESCE(SUM(QtyOtherFluid), 0) AS QtyOtherFluid,
           COALESCE(SUM(MaintenanceCost + IF(p_IsIncludeMarkup, MaintenanceMarkupCost, 0)), 0) AS MaintenanceCost,
           COALESCE(SUM(RepairCost), 0) AS RepairCost,
           COALESCE(SUM(LaborCost + IF(p_IsIncludeMarkup, LaborMarkupCost, 0)), 0) AS LaborCost,
           COALESCE(SUM(OtherCost + IF(p_IsIncludeMarkup, OtherMarkupCost, 0)), 0) AS OtherCost,
           COALESCE(SUM(PartCost + IF(p_IsIncludeMarkup, PartMarkupCost, 0)), 0) AS PartCost,
           COALESCE(SUM(SubletCost + IF(p_IsIncludeMarkup, SubletMarkupCost, 0)), 0) AS SubletCost,
           COALESCE(SUM(CreditCost), 0) AS CreditCost,
           COALESCE(SUM(WarrantyCost + IF(p_IsIncludeMarkup, WarrantyMarkupCost, 0)), 0) AS WarrantyCost
      FROM asset.History
     WHERE AssetID = p_AssetID;
END //

-- The twelve months of an asset that start at p_Year / p_Month (a fiscal or calendar year).
CREATE PROCEDURE AssetHistoryForFiscalOrCalendarYear(IN p_AssetID INT, IN p_Year INT, IN p_Month INT, IN p_IsIncludeMarkup BOOLEAN)
BEGIN
    DECLARE v_First INT DEFAULT p_Year * 12 + COALESCE(p_Month, 1) - 1;
    SET p_IsIncludeMarkup = COALESCE(p_IsIncludeMarkup, 0);
    SELECT h.HistoryID, h.AssetID, a.AssetDepartment, h.`Year`, h.`Month`,
           h.AccidentCost + IF(p_IsIncludeMarkup, h.AccidentMarkupCost, 0) AS AccidentCost,
           h.CapitalCost + IF(p_IsIncludeMarkup, h.CapitalMarkupCost, 0) AS CapitalCost,
           h.FuelCost + IF(p_IsIncludeMarkup, h.FuelMarkupCost, 0) AS FuelCost,
           h.QtyFuel1, h.QtyFuel2, h.QtyFuel3, h.QtyOil, h.QtyOtherFluid,
           h.MaintenanceCost + IF(p_IsIncludeMarkup, h.MaintenanceMarkupCost, 0) AS MaintenanceCost,
           h.RepairCost,
           h.LaborCost + IF(p_IsIncludeMarkup, h.LaborMarkupCost, 0) AS LaborCost,
           h.OtherCost + IF(p_IsIncludeMarkup, h.OtherMarkupCost, 0) AS OtherCost,
           h.PartCost + IF(p_IsIncludeMarkup, h.PartMarkupCost, 0) AS PartCost,
           h.SubletCost + IF(p_IsIncludeMarkup, h.SubletMarkupCost, 0) AS SubletCost,
           h.CreditCost,
           h.WarrantyCost + IF(p_IsIncludeMarkup, h.WarrantyMarkupCost, 0) AS WarrantyCost
      FROM asset.History h
      JOIN asset.Asset a ON a.AssetID = h.AssetID
     WHERE h.AssetID = p_AssetID
       AND h.`Year` * 12 + h.`Month` - 1 BETWEEN v_First AND v_First + 11
     ORDER BY h.`Year`, h.`Month`;
END //

CREATE PROCEDURE AssetHistoryMaxYearGet()
BEGIN
    SELECT MAX(`Year`) FROM asset.History;
END //

CREATE PROCEDURE AssetHistoryMinYearGet()
BEGIN
    SELECT MIN(`Year`) FROM asset.History;
END //

-- Posting log rows: one by ID, or those of one transaction and type.
CREATE PROCEDURE AssetHistoryDetailGet(IN p_HistoryDetailID INT, IN p_TransactionID INT, IN p_TransactionTypeID INT)
BEGIN
    SELECT d.HistoryDetailID, d.HistoryID, d.TransactionID, d.TransactionTypeID, d.AffectedColumnName, d.Cost
      FROM asset.HistoryDetails d
     WHERE (p_HistoryDetailID IS NULL OR d.HistoryDetailID = p_HistoryDetailID)
       AND (p_TransactionID IS NULL OR d.TransactionID = p_TransactionID)
       AND (p_TransactionTypeID IS NULL OR d.TransactionTypeID = p_TransactionTypeID)
     ORDER BY d.HistoryDetailID;
END //

-- Logs one posted column against the asset's history row of that month.
CREATE PROCEDURE AssetHistoryDetailsInsert(
    IN p_AssetID INT, IN p_Year INT, IN p_Month INT, IN p_TransactionID INT, IN p_TransactionTypeID INT,
    IN p_AffectedColumnName VARCHAR(50), IN p_Cost DECIMAL(18,3), OUT p_HistoryDetailID INT)
BEGIN
    INSERT INTO asset.HistoryDetails (HistoryID, TransactionID, TransactionTypeID, AffectedColumnName, Cost)
    SELECT HistoryID, p_TransactionID, p_TransactionTypeID, p_AffectedColumnName, p_Cost
      FROM asset.History
     WHERE AssetID = p_AssetID AND `Year` = p_Year AND `Month` = p_Month;
    SET p_HistoryDetailID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AssetHistoryDetailDelete(IN p_HistoryDetailID INT)
BEGIN
    DELETE FROM asset.HistoryDetails WHERE HistoryDetailID = p_HistoryDetailID;
END //

-- The repair reasons of each history category, or one by its reason or its own ID.
CREATE PROCEDURE TLAccidentHistoryGet(IN p_RepairReasonID INT, IN p_HistoryReasonID INT)
BEGIN
    SELECT h.HistoryReasonID, h.RepairReasonID, COALESCE(r.Reason, '') AS Reason
      FROM faster.TLAccidentHistory h LEFT JOIN faster.TLRepairReason r ON r.RepairReasonID = h.RepairReasonID
     WHERE (p_RepairReasonID IS NULL OR h.RepairReasonID = p_RepairReasonID)
       AND (p_HistoryReasonID IS NULL OR h.HistoryReasonID = p_HistoryReasonID);
END //

CREATE PROCEDURE TLMaintenanceHistoryGet(IN p_RepairReasonID INT, IN p_HistoryReasonID INT)
BEGIN
    SELECT h.HistoryReasonID, h.RepairReasonID, COALESCE(r.Reason, '') AS Reason
      FROM faster.TLMaintenanceHistory h LEFT JOIN faster.TLRepairReason r ON r.RepairReasonID = h.RepairReasonID
     WHERE (p_RepairReasonID IS NULL OR h.RepairReasonID = p_RepairReasonID)
       AND (p_HistoryReasonID IS NULL OR h.HistoryReasonID = p_HistoryReasonID);
END //

CREATE PROCEDURE TLCapitalizationHistoryGet(IN p_RepairReasonID INT, IN p_HistoryReasonID INT)
BEGIN
    SELECT h.HistoryReasonID, h.RepairReasonID, COALESCE(r.Reason, '') AS Reason
      FROM faster.TLCapitalizationHistory h LEFT JOIN faster.TLRepairReason r ON r.RepairReasonID = h.RepairReasonID
     WHERE (p_RepairReasonID IS NULL OR h.RepairReasonID = p_RepairReasonID)
       AND (p_HistoryReasonID IS NULL OR h.HistoryReasonID = p_HistoryReasonID);
END //

CREATE PROCEDURE TLWarrantyHistoryGet(IN p_RepairReasonID INT, IN p_HistoryReasonID INT)
BEGIN
    SELECT h.HistoryReasonID, h.RepairReasonID, COALESCE(r.Reason, '') AS Reason
      FROM faster.TLWarrantyHistory h LEFT JOIN faster.TLRepairReason r ON r.RepairReasonID = h.RepairReasonID
     WHERE (p_RepairReasonID IS NULL OR h.RepairReasonID = p_RepairReasonID)
       AND (p_HistoryReasonID IS NULL OR h.HistoryReasonID = p_HistoryReasonID);
END //

DELIMITER ;

USE asset;

DELIMITER //

-- The maintenance cost of all months of an asset (Asset.HistoryMaintenanceLTDGet).
CREATE PROCEDURE HistoryMaintenanceLTDGet(IN p_AssetID INT)
BEGIN
    SELECT COALESCE(SUM(MaintenanceCost), 0) FROM asset.History WHERE AssetID = p_AssetID;
END //

DELIMITER ;

USE faster;

DELIMITER //

-- ----- Warranties -----

-- A warranty by ID, or the one of a type on an asset.
CREATE PROCEDURE AssetWarrantyGet(IN p_AssetWarrantyID INT, IN p_AssetID INT, IN p_AssetWarrantyTypeID INT)
BEGIN
    SELECT w.AssetWarrantyID, w.AssetID, w.AssetWarrantyTypeID, w.AssetWarrantyCategoryID, w.AssetWarrantyCost,
           w.AssetWarrantyDesc, w.DeductibleCost, w.AssetWarrantyVendorID, w.ReferenceNumber
      FROM asset.AssetWarranty w
     WHERE (p_AssetWarrantyID IS NULL OR w.AssetWarrantyID = p_AssetWarrantyID)
       AND (p_AssetID IS NULL OR w.AssetID = p_AssetID)
       AND (p_AssetWarrantyTypeID IS NULL OR w.AssetWarrantyTypeID = p_AssetWarrantyTypeID);
END //

-- A row when the asset already has a warranty of this category and type.
CREATE PROCEDURE AssetWarrantyIsExists(IN p_AssetID INT, IN p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyTypeID INT)
BEGIN
    SELECT AssetWarrantyID FROM asset.AssetWarranty
     WHERE AssetID = p_AssetID AND AssetWarrantyCategoryID = p_AssetWarrantyCategoryID
       AND AssetWarrantyTypeID = p_AssetWarrantyTypeID;
END //

-- A warranty with its first meter term.
CREATE PROCEDURE AssetWarrantyWithMeterCycleInsert(
    IN p_AssetWarrantyTypeID INT, IN p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyCost DECIMAL(18,2),
    IN p_AssetWarrantyDesc VARCHAR(255), IN p_DeductibleCost DECIMAL(18,2), IN p_AssetWarrantyVendorID INT,
    IN p_ReferenceNumber VARCHAR(20), IN p_ContextInfo VARCHAR(100), OUT p_AssetWarrantyID INT, IN p_AssetID INT,
    IN p_AssetMeterID INT, IN p_WarrantyStart INT, IN p_WarrantyLength INT)
BEGIN
    INSERT INTO asset.AssetWarranty (AssetID, AssetWarrantyTypeID, AssetWarrantyCategoryID, AssetWarrantyCost,
        AssetWarrantyDesc, DeductibleCost, AssetWarrantyVendorID, ReferenceNumber)
    VALUES (p_AssetID, p_AssetWarrantyTypeID, p_AssetWarrantyCategoryID, p_AssetWarrantyCost,
        p_AssetWarrantyDesc, p_DeductibleCost, p_AssetWarrantyVendorID, p_ReferenceNumber);
    SET p_AssetWarrantyID = LAST_INSERT_ID();
    INSERT INTO asset.AssetWarrantyMeterCycle (AssetWarrantyID, AssetMeterID, WarrantyMeterLength, WarrantyMeterStart, WarrantyMeterExpire)
    VALUES (p_AssetWarrantyID, p_AssetMeterID, p_WarrantyLength, p_WarrantyStart, COALESCE(p_WarrantyStart, 0) + p_WarrantyLength);
END //

-- A warranty with its first date term.
CREATE PROCEDURE AssetWarrantyWithDateCycleInsert(
    IN p_AssetWarrantyTypeID INT, IN p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyCost DECIMAL(18,2),
    IN p_AssetWarrantyDesc VARCHAR(255), IN p_DeductibleCost DECIMAL(18,2), IN p_AssetWarrantyVendorID INT,
    IN p_ReferenceNumber VARCHAR(20), IN p_ContextInfo VARCHAR(100), OUT p_AssetWarrantyID INT, IN p_AssetID INT,
    IN p_DateCycleID INT, IN p_WarrantyDateStartDate DATETIME, IN p_WarrantyLength INT)
BEGIN
    DECLARE v_Start DATETIME DEFAULT COALESCE(p_WarrantyDateStartDate, UTC_DATE());
    INSERT INTO asset.AssetWarranty (AssetID, AssetWarrantyTypeID, AssetWarrantyCategoryID, AssetWarrantyCost,
        AssetWarrantyDesc, DeductibleCost, AssetWarrantyVendorID, ReferenceNumber)
    VALUES (p_AssetID, p_AssetWarrantyTypeID, p_AssetWarrantyCategoryID, p_AssetWarrantyCost,
        p_AssetWarrantyDesc, p_DeductibleCost, p_AssetWarrantyVendorID, p_ReferenceNumber);
    SET p_AssetWarrantyID = LAST_INSERT_ID();
    INSERT INTO asset.AssetWarrantyDateCycle (AssetWarrantyID, DateCycleID, WarrantyDateLength, WarrantyDateStartDate, WarrantyDateExpireDate)
    VALUES (p_AssetWarrantyID, p_DateCycleID, p_WarrantyLength, v_Start, faster.AssetWarrantyDateExpire(p_DateCycleID, v_Start, p_WarrantyLength));
END //

CREATE PROCEDURE AssetWarrantyUpdate(
    IN p_AssetWarrantyTypeID INT, IN p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyCost DECIMAL(18,2),
    IN p_AssetWarrantyDesc VARCHAR(255), IN p_DeductibleCost DECIMAL(18,2), IN p_AssetWarrantyVendorID INT,
    IN p_ReferenceNumber VARCHAR(20), IN p_ContextInfo VARCHAR(100), IN p_AssetWarrantyID INT)
BEGIN
    UPDATE asset.AssetWarranty
       SET AssetWarrantyTypeID = p_AssetWarrantyTypeID, AssetWarrantyCategoryID = p_AssetWarrantyCategoryID,
           AssetWarrantyCost = p_AssetWarrantyCost, AssetWarrantyDesc = p_AssetWarrantyDesc,
           DeductibleCost = p_DeductibleCost, AssetWarrantyVendorID = p_AssetWarrantyVendorID,
           ReferenceNumber = p_ReferenceNumber, ModifiedDate = UTC_TIMESTAMP()
     WHERE AssetWarrantyID = p_AssetWarrantyID;
END //

CREATE PROCEDURE AssetWarrantyDelete(IN p_AssetWarrantyID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.AssetWarranty WHERE AssetWarrantyID = p_AssetWarrantyID;
END //

-- The warranties of an asset with their type, category and vendor names; p_AssetWarrantyCategoryID
-- keeps one category, p_CurrentDate those with a term not yet over.
CREATE PROCEDURE AssetWarrantyGetAllByAssetID(IN p_AssetID INT, IN p_AssetWarrantyCategoryID INT, IN p_CurrentDate DATETIME)
BEGIN
    SELECT w.AssetWarrantyID, w.AssetID, w.AssetWarrantyTypeID, w.AssetWarrantyCategoryID, w.AssetWarrantyCost,
           w.AssetWarrantyDesc, w.DeductibleCost, w.AssetWarrantyVendorID, w.ReferenceNumber,
           t.AssetWarrantyType, c.AssetWarrantyCategory, v.VendorName
      FROM asset.AssetWarranty w
      JOIN faster.TLAssetWarrantyType t ON t.AssetWarrantyTypeID = w.AssetWarrantyTypeID
      JOIN faster.TLAssetWarrantyCategory c ON c.AssetWarrantyCategoryID = w.AssetWarrantyCategoryID
      LEFT JOIN vendor.Vendors v ON v.VendorID = w.AssetWarrantyVendorID
     WHERE w.AssetID = p_AssetID
       AND (p_AssetWarrantyCategoryID IS NULL OR w.AssetWarrantyCategoryID = p_AssetWarrantyCategoryID)
       AND (p_CurrentDate IS NULL
            OR EXISTS (SELECT 1 FROM asset.AssetWarrantyDateCycle d
                        WHERE d.AssetWarrantyID = w.AssetWarrantyID AND d.WarrantyDateExpireDate >= p_CurrentDate)
            OR EXISTS (SELECT 1 FROM asset.AssetWarrantyMeterCycle m JOIN asset.Meter mt ON mt.MeterID = m.AssetMeterID
                        WHERE m.AssetWarrantyID = w.AssetWarrantyID AND mt.ActualReading <= m.WarrantyMeterExpire))
     ORDER BY w.AssetWarrantyID;
END //

-- The date and meter terms of an asset's warranties: dates as Begins / Expires with the date cycle
-- as the type, meter readings with the meter type.
CREATE PROCEDURE AssetWarrantyCyclesGetAllByAssetID(IN p_AssetID INT, IN p_CurrentDate DATETIME)
BEGIN
    SELECT d.AssetWarrantyID, d.DateCycleID AS WarrantyCycleType, d.WarrantyDateLength AS WarrantyCycleLength,
           CAST(d.WarrantyDateStartDate AS CHAR) AS Begins, CAST(d.WarrantyDateExpireDate AS CHAR) AS Expires,
           dc.DateCycleDesc AS WarrantyCycleTypeDesc
      FROM asset.AssetWarrantyDateCycle d
      JOIN asset.AssetWarranty w ON w.AssetWarrantyID = d.AssetWarrantyID
      JOIN faster.IXLATODateCycle dc ON dc.DateCycleID = d.DateCycleID
     WHERE w.AssetID = p_AssetID AND (p_CurrentDate IS NULL OR d.WarrantyDateExpireDate >= p_CurrentDate)
    UNION ALL
    SELECT m.AssetWarrantyID, mt.MeterTypeID, m.WarrantyMeterLength,
           CAST(m.WarrantyMeterStart AS CHAR), CAST(m.WarrantyMeterExpire AS CHAR), t.MeterDesc
      FROM asset.AssetWarrantyMeterCycle m
      JOIN asset.AssetWarranty w ON w.AssetWarrantyID = m.AssetWarrantyID
      JOIN asset.Meter mt ON mt.MeterID = m.AssetMeterID
      JOIN faster.TLMeterType t ON t.MeterTypeID = mt.MeterTypeID
     WHERE w.AssetID = p_AssetID AND (p_CurrentDate IS NULL OR mt.ActualReading <= m.WarrantyMeterExpire)
     ORDER BY 1, 2;
END //

-- Whether a date or a meter term of the asset's warranties (of one type, or any) still runs.
CREATE PROCEDURE AssetUnderWarrantyCheck(IN p_AssetID INT, IN p_AssetWarrantyTypeID INT)
BEGIN
    SELECT EXISTS (SELECT 1 FROM asset.AssetWarrantyDateCycle d JOIN asset.AssetWarranty w ON w.AssetWarrantyID = d.AssetWarrantyID
                    WHERE w.AssetID = p_AssetID AND (p_AssetWarrantyTypeID IS NULL OR w.AssetWarrantyTypeID = p_AssetWarrantyTypeID)
                      AND UTC_TIMESTAMP() BETWEEN d.WarrantyDateStartDate AND d.WarrantyDateExpireDate) AS IsDateCycleUnderWarranty,
           EXISTS (SELECT 1 FROM asset.AssetWarrantyMeterCycle m JOIN asset.AssetWarranty w ON w.AssetWarrantyID = m.AssetWarrantyID
                     JOIN asset.Meter mt ON mt.MeterID = m.AssetMeterID
                    WHERE w.AssetID = p_AssetID AND (p_AssetWarrantyTypeID IS NULL OR w.AssetWarrantyTypeID = p_AssetWarrantyTypeID)
                      AND mt.ActualReading BETWEEN COALESCE(m.WarrantyMeterStart, 0) AND m.WarrantyMeterExpire) AS IsMeterCycleUnderWarranty;
END //

-- Date terms.
CREATE PROCEDURE AssetWarrantyDateCycleGet(IN p_AssetWarrantyID INT, IN p_DateCycleID INT)
BEGIN
    SELECT d.AssetWarrantyID, d.DateCycleID, d.WarrantyDateLength, d.WarrantyDateStartDate, d.WarrantyDateExpireDate,
           dc.DateCycleDesc
      FROM asset.AssetWarrantyDateCycle d
      LEFT JOIN faster.IXLATODateCycle dc ON dc.DateCycleID = d.DateCycleID
     WHERE d.AssetWarrantyID = p_AssetWarrantyID AND (p_DateCycleID IS NULL OR d.DateCycleID = p_DateCycleID);
END //

CREATE PROCEDURE AssetWarrantyDateCycleIsExists(IN p_AssetWarrantyID INT, IN p_DateCycleID INT)
BEGIN
    SELECT AssetWarrantyID FROM asset.AssetWarrantyDateCycle WHERE AssetWarrantyID = p_AssetWarrantyID AND DateCycleID = p_DateCycleID;
END //

-- Without an entered start date the term starts today (UTC) and the date is handed back.
CREATE PROCEDURE AssetWarrantyDateCycleInsert(
    IN p_IsWarrantyDateStartDateInput BOOLEAN, IN p_DateCycleID INT, IN p_AssetWarrantyID INT, IN p_WarrantyLength INT,
    INOUT p_WarrantyDateStartDate DATETIME)
BEGIN
    IF NOT COALESCE(p_IsWarrantyDateStartDateInput, 0) OR p_WarrantyDateStartDate IS NULL THEN
        SET p_WarrantyDateStartDate = UTC_DATE();
    END IF;
    INSERT INTO asset.AssetWarrantyDateCycle (AssetWarrantyID, DateCycleID, WarrantyDateLength, WarrantyDateStartDate, WarrantyDateExpireDate)
    VALUES (p_AssetWarrantyID, p_DateCycleID, p_WarrantyLength, p_WarrantyDateStartDate,
        faster.AssetWarrantyDateExpire(p_DateCycleID, p_WarrantyDateStartDate, p_WarrantyLength));
END //

CREATE PROCEDURE AssetWarrantyDateCycleUpdate(
    IN p_IsWarrantyDateStartDateInput BOOLEAN, IN p_DateCycleID INT, IN p_AssetWarrantyID INT, IN p_WarrantyLength INT,
    IN p_WarrantyDateStartDate DATETIME, IN p_OriginalAssetWarrantyID INT, IN p_OriginalDateCycleID INT)
BEGIN
    UPDATE asset.AssetWarrantyDateCycle
       SET AssetWarrantyID = p_AssetWarrantyID, DateCycleID = p_DateCycleID, WarrantyDateLength = p_WarrantyLength,
           WarrantyDateStartDate = p_WarrantyDateStartDate,
           WarrantyDateExpireDate = faster.AssetWarrantyDateExpire(p_DateCycleID, p_WarrantyDateStartDate, p_WarrantyLength)
     WHERE AssetWarrantyID = COALESCE(p_OriginalAssetWarrantyID, p_AssetWarrantyID)
       AND DateCycleID = COALESCE(p_OriginalDateCycleID, p_DateCycleID);
END //

CREATE PROCEDURE AssetWarrantyDateCycleDelete(IN p_AssetWarrantyID INT, IN p_DateCycleID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.AssetWarrantyDateCycle WHERE AssetWarrantyID = p_AssetWarrantyID AND DateCycleID = p_DateCycleID;
END //

-- Meter terms.
CREATE PROCEDURE AssetWarrantyMeterCycleGet(IN p_AssetWarrantyID INT, IN p_AssetMeterID INT)
BEGIN
    SELECT m.AssetWarrantyID, m.AssetMeterID, m.WarrantyMeterLength, m.WarrantyMeterStart, m.WarrantyMeterExpire,
           t.MeterDesc
      FROM asset.AssetWarrantyMeterCycle m
      LEFT JOIN asset.Meter mt ON mt.MeterID = m.AssetMeterID
      LEFT JOIN faster.TLMeterType t ON t.MeterTypeID = mt.MeterTypeID
     WHERE m.AssetWarrantyID = p_AssetWarrantyID AND (p_AssetMeterID IS NULL OR m.AssetMeterID = p_AssetMeterID);
END //

CREATE PROCEDURE AssetWarrantyMeterCycleIsExists(IN p_AssetWarrantyID INT, IN p_AssetMeterID INT)
BEGIN
    SELECT AssetWarrantyID FROM asset.AssetWarrantyMeterCycle WHERE AssetWarrantyID = p_AssetWarrantyID AND AssetMeterID = p_AssetMeterID;
END //

CREATE PROCEDURE AssetWarrantyMeterCycleInsert(IN p_AssetWarrantyID INT, IN p_AssetMeterID INT, IN p_WarrantyStart INT, IN p_WarrantyLength INT)
BEGIN
    INSERT INTO asset.AssetWarrantyMeterCycle (AssetWarrantyID, AssetMeterID, WarrantyMeterLength, WarrantyMeterStart, WarrantyMeterExpire)
    VALUES (p_AssetWarrantyID, p_AssetMeterID, p_WarrantyLength, p_WarrantyStart, COALESCE(p_WarrantyStart, 0) + p_WarrantyLength);
END //

CREATE PROCEDURE AssetWarrantyMeterCycleUpdate(
    IN p_AssetWarrantyID INT, IN p_AssetMeterID INT, IN p_WarrantyStart INT, IN p_WarrantyLength INT,
    IN p_OriginalAssetWarrantyID INT, IN p_OriginalAssetMeterID INT)
BEGIN
    UPDATE asset.AssetWarrantyMeterCycle
       SET AssetWarrantyID = p_AssetWarrantyID, AssetMeterID = p_AssetMeterID, WarrantyMeterLength = p_WarrantyLength,
           WarrantyMeterStart = p_WarrantyStart, WarrantyMeterExpire = COALESCE(p_WarrantyStart, 0) + p_WarrantyLength
     WHERE AssetWarrantyID = COALESCE(p_OriginalAssetWarrantyID, p_AssetWarrantyID)
       AND AssetMeterID = COALESCE(p_OriginalAssetMeterID, p_AssetMeterID);
END //

CREATE PROCEDURE AssetWarrantyMeterCycleDelete(IN p_AssetWarrantyID INT, IN p_AssetMeterID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.AssetWarrantyMeterCycle WHERE AssetWarrantyID = p_AssetWarrantyID AND AssetMeterID = p_AssetMeterID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Renumbering (AssetKeyChange) and department reassignment (AssetReassign)
-- ---------------------------------------------------------------------------------------------
USE asset;

CREATE TABLE AssetKeyChange (
    AssetKeyChangeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    OldAssetOrganization VARCHAR(3) NOT NULL,
    OldAssetNumber VARCHAR(20) NOT NULL,
    NewAssetOrganization VARCHAR(3) NOT NULL,
    NewAssetNumber VARCHAR(20) NOT NULL,
    ChangeDate DATETIME NOT NULL,
    ChangeUserID INT NOT NULL,
    CONSTRAINT FK_AssetKeyChange_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID)
);

CREATE TABLE AssetDepartmentChange (
    AssetDepartmentChangeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OldDepartment VARCHAR(10) NOT NULL,
    NewDepartment VARCHAR(10) NOT NULL,
    ApprovalReference VARCHAR(50) NULL,
    ChangeComment TEXT NULL,
    ChangeDate DATETIME NOT NULL,
    ChangeUserID INT NOT NULL,
    IsWorkOrderUpdate BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE AssetDepartmentChangeAsset (
    AssetDepartmentChangeID INT NOT NULL,
    AssetID INT NOT NULL,
    PRIMARY KEY (AssetDepartmentChangeID, AssetID),
    CONSTRAINT FK_AssetDepartmentChangeAsset_Change FOREIGN KEY (AssetDepartmentChangeID) REFERENCES asset.AssetDepartmentChange (AssetDepartmentChangeID)
);

DELIMITER //

-- Logs a renumbering and hands back the change date and the asset's serial number.
CREATE PROCEDURE AssetKeyChangeInsert(
    OUT p_AssetKeyChangeID INT, IN p_AssetID INT, IN p_OldAssetOrganization VARCHAR(3), IN p_OldAssetNumber VARCHAR(20),
    IN p_NewAssetOrganization VARCHAR(3), IN p_NewAssetNumber VARCHAR(20), OUT p_ChangeDate DATETIME,
    IN p_ChangeUserID INT, OUT p_SerialNumber VARCHAR(25))
BEGIN
    SET p_ChangeDate = UTC_TIMESTAMP();
    SET p_SerialNumber = (SELECT SerialNumber FROM asset.Asset WHERE AssetID = p_AssetID);
    INSERT INTO asset.AssetKeyChange (AssetID, OldAssetOrganization, OldAssetNumber, NewAssetOrganization, NewAssetNumber, ChangeDate, ChangeUserID)
    VALUES (p_AssetID, p_OldAssetOrganization, p_OldAssetNumber, p_NewAssetOrganization, p_NewAssetNumber, p_ChangeDate, COALESCE(p_ChangeUserID, 0));
    SET p_AssetKeyChangeID = LAST_INSERT_ID();
END //

DELIMITER ;

USE faster;

DELIMITER //

CREATE PROCEDURE AssetNumberOrganizationUpdate(IN p_AssetID INT, IN p_NewAssetNumber VARCHAR(20), IN p_NewAssetOrganization VARCHAR(3))
BEGIN
    UPDATE asset.Asset SET AssetNumber = p_NewAssetNumber, AssetOrganization = p_NewAssetOrganization
     WHERE AssetID = p_AssetID;
END //

-- A department reassignment; its assets follow through DepartmentChangeAssetInsert.
CREATE PROCEDURE DepartmentChangeInsert(
    OUT p_AssetDepartmentChangeID INT, IN p_OldDepartment VARCHAR(10), IN p_NewDepartment VARCHAR(10),
    IN p_ApprovalReference VARCHAR(50), IN p_ChangeComment TEXT, OUT p_ChangeDate DATETIME, IN p_ChangeUserID INT,
    IN p_IsWorkOrderUpdate BOOLEAN)
BEGIN
    SET p_ChangeDate = UTC_TIMESTAMP();
    INSERT INTO asset.AssetDepartmentChange (OldDepartment, NewDepartment, ApprovalReference, ChangeComment, ChangeDate, ChangeUserID, IsWorkOrderUpdate)
    VALUES (p_OldDepartment, p_NewDepartment, p_ApprovalReference, p_ChangeComment, p_ChangeDate, COALESCE(p_ChangeUserID, 0), COALESCE(p_IsWorkOrderUpdate, 0));
    SET p_AssetDepartmentChangeID = LAST_INSERT_ID();
END //

-- Moves one asset of the old department to the new one and records it under the change.
CREATE PROCEDURE DepartmentChangeAssetInsert(
    IN p_IsWorkOrderUpdate BOOLEAN, IN p_AssetDepartmentChangeID INT, IN p_OldDepartment VARCHAR(10),
    IN p_NewDepartment VARCHAR(10), IN p_AssetID INT)
BEGIN
    UPDATE asset.Asset SET AssetDepartment = p_NewDepartment WHERE AssetID = p_AssetID AND AssetDepartment = p_OldDepartment;
    IF ROW_COUNT() > 0 THEN
        INSERT INTO asset.AssetDepartmentChangeAsset (AssetDepartmentChangeID, AssetID) VALUES (p_AssetDepartmentChangeID, p_AssetID);
    END IF;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Warranty claims with their notes (Asset.WarrantyClaim*)
-- ---------------------------------------------------------------------------------------------
USE asset;

CREATE TABLE WarrantyClaim (
    WarrantyClaimID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    DocumentID INT NOT NULL,
    AssetWarrantyCategoryID INT NOT NULL,
    AssetWarrantyTypeID INT NOT NULL,
    VendorID INT NOT NULL,
    VendorWarrantyClaimNumber VARCHAR(30) NULL,
    ClaimCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    SubmittedDate DATETIME NOT NULL,
    RecoveredCost DECIMAL(18,3) NULL,
    RecoveredDate DATETIME NULL,
    ClaimStatusID INT NOT NULL,
    ClaimDesc VARCHAR(250) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_WarrantyClaim_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID)
);

CREATE TABLE WarrantyClaimNote (
    WarrantyClaimNoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    WarrantyClaimID INT NOT NULL,
    WarrantyClaimNoteText TEXT NOT NULL,
    WarrantyClaimNoteSubject VARCHAR(60) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_WarrantyClaimNote_WarrantyClaim FOREIGN KEY (WarrantyClaimID) REFERENCES asset.WarrantyClaim (WarrantyClaimID)
);

DELIMITER //

CREATE PROCEDURE WarrantyClaimGet(IN p_WarrantyClaimID INT)
BEGIN
    SELECT c.WarrantyClaimID, c.AssetID, c.DocumentID, c.AssetWarrantyCategoryID, c.AssetWarrantyTypeID, c.VendorID,
           c.VendorWarrantyClaimNumber, c.ClaimCost, c.SubmittedDate, c.RecoveredCost, c.RecoveredDate, c.ClaimStatusID,
           c.ClaimDesc, c.CreatedUserID, c.ModifiedUserID, c.CreatedDate, c.ModifiedDate,
           a.AssetNumber, t.AssetWarrantyType, g.AssetWarrantyCategory
      FROM asset.WarrantyClaim c
      JOIN asset.Asset a ON a.AssetID = c.AssetID
      JOIN faster.TLAssetWarrantyType t ON t.AssetWarrantyTypeID = c.AssetWarrantyTypeID
      JOIN faster.TLAssetWarrantyCategory g ON g.AssetWarrantyCategoryID = c.AssetWarrantyCategoryID
     WHERE c.WarrantyClaimID = p_WarrantyClaimID;
END //

CREATE PROCEDURE WarrantyClaimInsert(
    IN p_AssetID INT, IN p_DocumentID INT, IN p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyTypeID INT, IN p_VendorID INT,
    IN p_VendorWarrantyClaimNumber VARCHAR(30), IN p_ClaimCost DECIMAL(18,3), IN p_SubmittedDate DATETIME,
    IN p_RecoveredCost DECIMAL(18,3), IN p_RecoveredDate DATETIME, IN p_ClaimDesc VARCHAR(250), IN p_ClaimStatusID INT,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, OUT p_WarrantyClaimID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO asset.WarrantyClaim (AssetID, DocumentID, AssetWarrantyCategoryID, AssetWarrantyTypeID, VendorID,
        VendorWarrantyClaimNumber, ClaimCost, SubmittedDate, RecoveredCost, RecoveredDate, ClaimStatusID, ClaimDesc,
        CreatedUserID, ModifiedUserID, CreatedDate, ModifiedDate)
    VALUES (p_AssetID, p_DocumentID, p_AssetWarrantyCategoryID, p_AssetWarrantyTypeID, p_VendorID,
        p_VendorWarrantyClaimNumber, p_ClaimCost, p_SubmittedDate, p_RecoveredCost, p_RecoveredDate, p_ClaimStatusID, p_ClaimDesc,
        COALESCE(p_CreatedUserID, 0), COALESCE(p_ModifiedUserID, 0), p_CreatedDate, p_ModifiedDate);
    SET p_WarrantyClaimID = LAST_INSERT_ID();
END //

CREATE PROCEDURE WarrantyClaimUpdate(
    IN p_AssetID INT, IN p_DocumentID INT, IN p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyTypeID INT, IN p_VendorID INT,
    IN p_VendorWarrantyClaimNumber VARCHAR(30), IN p_ClaimCost DECIMAL(18,3), IN p_SubmittedDate DATETIME,
    IN p_RecoveredCost DECIMAL(18,3), IN p_RecoveredDate DATETIME, IN p_ClaimDesc VARCHAR(250), IN p_ClaimStatusID INT,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_WarrantyClaimID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.WarrantyClaim
       SET AssetID = p_AssetID, DocumentID = p_DocumentID, AssetWarrantyCategoryID = p_AssetWarrantyCategoryID,
           AssetWarrantyTypeID = p_AssetWarrantyTypeID, VendorID = p_VendorID, VendorWarrantyClaimNumber = p_VendorWarrantyClaimNumber,
           ClaimCost = p_ClaimCost, SubmittedDate = p_SubmittedDate, RecoveredCost = p_RecoveredCost, RecoveredDate = p_RecoveredDate,
           ClaimDesc = p_ClaimDesc, ClaimStatusID = p_ClaimStatusID, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE WarrantyClaimID = p_WarrantyClaimID;
END //

CREATE PROCEDURE WarrantyClaimDelete(IN p_WarrantyClaimID INT)
BEGIN
    DELETE FROM asset.WarrantyClaim WHERE WarrantyClaimID = p_WarrantyClaimID;
END //

-- Notes: one by ID, or those of a claim.
CREATE PROCEDURE WarrantyClaimNoteGet(IN p_WarrantyClaimNoteID INT, IN p_WarrantyClaimID INT)
BEGIN
    SELECT n.WarrantyClaimNoteID, n.WarrantyClaimID, n.WarrantyClaimNoteText, n.WarrantyClaimNoteSubject,
           n.CreatedDate, n.ModifiedDate, n.CreatedUserID, n.ModifiedUserID
      FROM asset.WarrantyClaimNote n
     WHERE (p_WarrantyClaimNoteID IS NULL OR n.WarrantyClaimNoteID = p_WarrantyClaimNoteID)
       AND (p_WarrantyClaimID IS NULL OR n.WarrantyClaimID = p_WarrantyClaimID)
     ORDER BY n.WarrantyClaimNoteID;
END //

CREATE PROCEDURE WarrantyClaimNoteInsert(
    IN p_WarrantyClaimID INT, IN p_WarrantyClaimNoteText TEXT, IN p_WarrantyClaimNoteSubject VARCHAR(60),
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, OUT p_WarrantyClaimNoteID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO asset.WarrantyClaimNote (WarrantyClaimID, WarrantyClaimNoteText, WarrantyClaimNoteSubject,
        CreatedUserID, ModifiedUserID, CreatedDate, ModifiedDate)
    VALUES (p_WarrantyClaimID, p_WarrantyClaimNoteText, p_WarrantyClaimNoteSubject,
        COALESCE(p_CreatedUserID, 0), COALESCE(p_ModifiedUserID, 0), p_CreatedDate, p_ModifiedDate);
    SET p_WarrantyClaimNoteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE WarrantyClaimNoteUpdate(
    IN p_WarrantyClaimID INT, IN p_WarrantyClaimNoteText TEXT, IN p_WarrantyClaimNoteSubject VARCHAR(60),
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_WarrantyClaimNoteID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.WarrantyClaimNote
       SET WarrantyClaimNoteText = p_WarrantyClaimNoteText, WarrantyClaimNoteSubject = p_WarrantyClaimNoteSubject,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE WarrantyClaimNoteID = p_WarrantyClaimNoteID;
END //

-- One note, or all notes of a claim.
CREATE PROCEDURE WarrantyClaimNoteDelete(IN p_WarrantyClaimNoteID INT, IN p_WarrantyClaimID INT)
BEGIN
    DELETE FROM asset.WarrantyClaimNote
     WHERE (p_WarrantyClaimNoteID IS NOT NULL AND WarrantyClaimNoteID = p_WarrantyClaimNoteID)
        OR (p_WarrantyClaimNoteID IS NULL AND WarrantyClaimID = p_WarrantyClaimID);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Utilization (asset.Utilization*, asset.OrgUtilization*) and the code tables it points at
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS TLUtilizationAccountCode (
    UtilizationAccountCodeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UtilizationAccountCode VARCHAR(50) NOT NULL,
    SpecialUse1 VARCHAR(255) NOT NULL DEFAULT '',
    SpecialUse2 VARCHAR(255) NOT NULL DEFAULT '',
    SpecialUse3 VARCHAR(255) NOT NULL DEFAULT '',
    SpecialUse4 VARCHAR(255) NOT NULL DEFAULT '',
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS IXLATOAssetUtilizationStatus (
    AssetUtilizationStatusID INT NOT NULL PRIMARY KEY,
    AssetUtilizationStatus VARCHAR(50) NOT NULL
);

INSERT IGNORE INTO TLUtilizationAccountCode (UtilizationAccountCodeID, UtilizationAccountCode) VALUES (1, 'POOL');
-- The statuses of IXLATOAssetUtilizationStatus (001 Common).
INSERT IGNORE INTO IXLATOAssetUtilizationStatus (AssetUtilizationStatusID, AssetUtilizationStatus) VALUES
    (1, 'Requested'), (2, 'Approved'), (3, 'Rejected');

USE asset;

CREATE TABLE Utilization (
    UtilizationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    DateTimeIn DATETIME NOT NULL,
    DateTimeOut DATETIME NOT NULL,
    UtilizationAccountCodeID INT NOT NULL,
    RateType VARCHAR(10) NOT NULL DEFAULT '',
    Rate DECIMAL(18,3) NOT NULL DEFAULT 0,
    BreakHours DECIMAL(18,2) NULL,
    PersonID INT NULL,
    Driver VARCHAR(100) NOT NULL DEFAULT '',
    Passengers VARCHAR(255) NOT NULL DEFAULT '',
    TripPurpose VARCHAR(255) NOT NULL DEFAULT '',
    Destination VARCHAR(255) NOT NULL DEFAULT '',
    MeterID INT NULL,
    BeginMeterReading INT NULL,
    EndMeterReading INT NULL,
    Region VARCHAR(50) NOT NULL DEFAULT '',
    Division VARCHAR(50) NOT NULL DEFAULT '',
    Notes TEXT NULL,
    SpecialUse1 VARCHAR(255) NOT NULL DEFAULT '',
    SpecialUse2 VARCHAR(255) NOT NULL DEFAULT '',
    SpecialUse3 VARCHAR(255) NOT NULL DEFAULT '',
    SpecialUse4 VARCHAR(255) NOT NULL DEFAULT '',
    AssetUtilizationStatusID INT NOT NULL,
    Comments TEXT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_Utilization_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID)
);

CREATE TABLE OrgUtilization (
    OrgUtilizationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    `Year` INT NOT NULL,
    `Month` INT NOT NULL,
    Org VARCHAR(50) NOT NULL DEFAULT '',
    Miles INT NOT NULL DEFAULT 0,
    MilesCharge DECIMAL(18,3) NOT NULL DEFAULT 0,
    Days DECIMAL(18,3) NOT NULL DEFAULT 0,
    DaysCharge DECIMAL(18,3) NOT NULL DEFAULT 0,
    Driver VARCHAR(100) NOT NULL DEFAULT '',
    DefaultOrg VARCHAR(50) NOT NULL DEFAULT '',
    CreatedDate DATETIME NOT NULL,
    CONSTRAINT FK_OrgUtilization_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID)
);

DELIMITER //

-- One use by ID, the uses of an asset, or a search (text filters as prefixes unless p_IsExactMatch).
CREATE PROCEDURE UtilizationGet(
    IN p_UtilizationID INT, IN p_AssetID INT, IN p_AssetNumber VARCHAR(20), IN p_Organization VARCHAR(50),
    IN p_Department VARCHAR(10), IN p_Driver VARCHAR(100), IN p_EmployeeNumber VARCHAR(50),
    IN p_AssetUtilizationStatusID INT, IN p_UtilizationAccountCodeID INT, IN p_IsExactMatch BOOLEAN)
BEGIN
    SET p_IsExactMatch = COALESCE(p_IsExactMatch, 0);
    SELECT u.UtilizationID, u.AssetID, u.DateTimeIn, u.DateTimeOut, u.UtilizationAccountCodeID, u.RateType, u.Rate,
           u.BreakHours, u.PersonID, u.Driver, u.Passengers, u.TripPurpose, u.Destination, u.MeterID,
           u.BeginMeterReading, u.EndMeterReading, u.Region, u.Division, COALESCE(u.Notes, '') AS Notes,
           u.SpecialUse1, u.SpecialUse2, u.SpecialUse3, u.SpecialUse4, u.AssetUtilizationStatusID,
           COALESCE(u.Comments, '') AS Comments, u.CreatedUserID, u.ModifiedUserID, u.CreatedDate, u.ModifiedDate,
           a.AssetOrganization AS OrganizationEx, a.AssetDepartment AS DepartmentEx,
           c.UtilizationAccountCode, a.AssetNumber, COALESCE(p.EmployeeNumber, '') AS EmployeeNumber,
           s.AssetUtilizationStatus,
           CAST(u.BeginMeterReading AS CHAR) AS BeginMeterReadingEx, CAST(u.EndMeterReading AS CHAR) AS EndMeterReadingEx,
           CONCAT(u.Rate, ' ', u.RateType) AS RateEx
      FROM asset.Utilization u
      JOIN asset.Asset a ON a.AssetID = u.AssetID
      JOIN faster.TLUtilizationAccountCode c ON c.UtilizationAccountCodeID = u.UtilizationAccountCodeID
      JOIN faster.IXLATOAssetUtilizationStatus s ON s.AssetUtilizationStatusID = u.AssetUtilizationStatusID
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
     WHERE (p_UtilizationID IS NULL OR u.UtilizationID = p_UtilizationID)
       AND (p_AssetID IS NULL OR u.AssetID = p_AssetID)
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber OR (NOT p_IsExactMatch AND a.AssetNumber LIKE CONCAT(p_AssetNumber, '%')))
       AND (p_Organization IS NULL OR a.AssetOrganization = p_Organization)
       AND (p_Department IS NULL OR a.AssetDepartment = p_Department)
       AND (p_Driver IS NULL OR u.Driver = p_Driver OR (NOT p_IsExactMatch AND u.Driver LIKE CONCAT(p_Driver, '%')))
       AND (p_EmployeeNumber IS NULL OR p.EmployeeNumber = p_EmployeeNumber)
       AND (p_AssetUtilizationStatusID IS NULL OR u.AssetUtilizationStatusID = p_AssetUtilizationStatusID)
       AND (p_UtilizationAccountCodeID IS NULL OR u.UtilizationAccountCodeID = p_UtilizationAccountCodeID)
     ORDER BY u.DateTimeOut DESC, u.UtilizationID DESC;
END //

CREATE PROCEDURE UtilizationInsert(
    IN p_AssetID INT, IN p_DateTimeIn DATETIME, IN p_DateTimeOut DATETIME, IN p_UtilizationAccountCodeID INT,
    IN p_RateType VARCHAR(10), IN p_Rate DECIMAL(18,3), IN p_BreakHours DECIMAL(18,2), IN p_PersonID INT,
    IN p_Driver VARCHAR(100), IN p_Passengers VARCHAR(255), IN p_TripPurpose VARCHAR(255), IN p_Destination VARCHAR(255),
    IN p_MeterID INT, IN p_BeginMeterReading INT, IN p_EndMeterReading INT, IN p_Region VARCHAR(50), IN p_Division VARCHAR(50),
    IN p_Notes TEXT, IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255), IN p_SpecialUse3 VARCHAR(255),
    IN p_SpecialUse4 VARCHAR(255), IN p_AssetUtilizationStatusID INT, IN p_Comments TEXT, OUT p_UtilizationID INT,
    IN p_CreatedUserId INT)
BEGIN
    INSERT INTO asset.Utilization (AssetID, DateTimeIn, DateTimeOut, UtilizationAccountCodeID, RateType, Rate, BreakHours,
        PersonID, Driver, Passengers, TripPurpose, Destination, MeterID, BeginMeterReading, EndMeterReading, Region, Division,
        Notes, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4, AssetUtilizationStatusID, Comments,
        CreatedUserID, ModifiedUserID, CreatedDate, ModifiedDate)
    VALUES (p_AssetID, p_DateTimeIn, p_DateTimeOut, p_UtilizationAccountCodeID, COALESCE(p_RateType, ''), COALESCE(p_Rate, 0),
        p_BreakHours, p_PersonID, COALESCE(p_Driver, ''), COALESCE(p_Passengers, ''), COALESCE(p_TripPurpose, ''),
        COALESCE(p_Destination, ''), p_MeterID, p_BeginMeterReading, p_EndMeterReading, COALESCE(p_Region, ''),
        COALESCE(p_Division, ''), p_Notes, COALESCE(p_SpecialUse1, ''), COALESCE(p_SpecialUse2, ''),
        COALESCE(p_SpecialUse3, ''), COALESCE(p_SpecialUse4, ''), p_AssetUtilizationStatusID, p_Comments,
        COALESCE(p_CreatedUserId, 0), COALESCE(p_CreatedUserId, 0), UTC_TIMESTAMP(), UTC_TIMESTAMP());
    SET p_UtilizationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE UtilizationUpdate(
    IN p_AssetID INT, IN p_DateTimeIn DATETIME, IN p_DateTimeOut DATETIME, IN p_UtilizationAccountCodeID INT,
    IN p_RateType VARCHAR(10), IN p_Rate DECIMAL(18,3), IN p_BreakHours DECIMAL(18,2), IN p_PersonID INT,
    IN p_Driver VARCHAR(100), IN p_Passengers VARCHAR(255), IN p_TripPurpose VARCHAR(255), IN p_Destination VARCHAR(255),
    IN p_MeterID INT, IN p_BeginMeterReading INT, IN p_EndMeterReading INT, IN p_Region VARCHAR(50), IN p_Division VARCHAR(50),
    IN p_Notes TEXT, IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255), IN p_SpecialUse3 VARCHAR(255),
    IN p_SpecialUse4 VARCHAR(255), IN p_AssetUtilizationStatusID INT, IN p_Comments TEXT, IN p_UtilizationID INT,
    IN p_ModifiedUserID INT)
BEGIN
    UPDATE asset.Utilization
       SET AssetID = p_AssetID, DateTimeIn = p_DateTimeIn, DateTimeOut = p_DateTimeOut,
           UtilizationAccountCodeID = p_UtilizationAccountCodeID, RateType = COALESCE(p_RateType, ''), Rate = COALESCE(p_Rate, 0),
           BreakHours = p_BreakHours, PersonID = p_PersonID, Driver = COALESCE(p_Driver, ''),
           Passengers = COALESCE(p_Passengers, ''), TripPurpose = COALESCE(p_TripPurpose, ''),
           Destination = COALESCE(p_Destination, ''), MeterID = p_MeterID, BeginMeterReading = p_BeginMeterReading,
           EndMeterReading = p_EndMeterReading, Region = COALESCE(p_Region, ''), Division = COALESCE(p_Division, ''),
           Notes = p_Notes, SpecialUse1 = COALESCE(p_SpecialUse1, ''), SpecialUse2 = COALESCE(p_SpecialUse2, ''),
           SpecialUse3 = COALESCE(p_SpecialUse3, ''), SpecialUse4 = COALESCE(p_SpecialUse4, ''),
           AssetUtilizationStatusID = p_AssetUtilizationStatusID, Comments = p_Comments,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = UTC_TIMESTAMP()
     WHERE UtilizationID = p_UtilizationID;
END //

CREATE PROCEDURE UtilizationDelete(IN p_UtilizationID INT)
BEGIN
    DELETE FROM asset.Utilization WHERE UtilizationID = p_UtilizationID;
END //

-- One monthly organization use by ID, or those of an asset.
CREATE PROCEDURE OrgUtilizationGet(IN p_OrgUtilizationID INT, IN p_AssetID INT)
BEGIN
    SELECT OrgUtilizationID, AssetID, `Year`, `Month`, Org, Miles, MilesCharge, Days, DaysCharge, Driver, DefaultOrg, CreatedDate
      FROM asset.OrgUtilization
     WHERE (p_OrgUtilizationID IS NULL OR OrgUtilizationID = p_OrgUtilizationID)
       AND (p_AssetID IS NULL OR AssetID = p_AssetID)
     ORDER BY `Year`, `Month`, OrgUtilizationID;
END //

CREATE PROCEDURE OrgUtilizationInsert(
    IN p_AssetID INT, IN p_Year INT, IN p_Month INT, IN p_Org VARCHAR(50), IN p_Miles INT, IN p_MilesCharge DECIMAL(18,3),
    IN p_Days DECIMAL(18,3), IN p_DaysCharge DECIMAL(18,3), IN p_Driver VARCHAR(100), IN p_DefaultOrg VARCHAR(50),
    OUT p_OrgUtilizationID INT)
BEGIN
    INSERT INTO asset.OrgUtilization (AssetID, `Year`, `Month`, Org, Miles, MilesCharge, Days, DaysCharge, Driver, DefaultOrg, CreatedDate)
    VALUES (p_AssetID, p_Year, p_Month, COALESCE(p_Org, ''), COALESCE(p_Miles, 0), COALESCE(p_MilesCharge, 0),
        COALESCE(p_Days, 0), COALESCE(p_DaysCharge, 0), COALESCE(p_Driver, ''), COALESCE(p_DefaultOrg, ''), UTC_TIMESTAMP());
    SET p_OrgUtilizationID = LAST_INSERT_ID();
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Acquisition planning with its e-mail list, and the code tables it points at
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS IXLATOPurchaseType (
    PurchaseTypeID INT NOT NULL PRIMARY KEY,
    PurchaseTypeDesc VARCHAR(50) NOT NULL
);

INSERT IGNORE INTO TLAcquisitionStatus (AcquisitionStatusID, AcquisitionStatus, AcquisitionStatusDesc) VALUES
    (1, 'PLAN', 'Planned'), (2, 'ORD', 'Ordered');
INSERT IGNORE INTO IXLATOPurchaseType (PurchaseTypeID, PurchaseTypeDesc) VALUES (1, 'Purchase'), (2, 'Lease');

USE asset;

CREATE TABLE AcquisitionPlanning (
    AcquisitionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AcquisitionNumber VARCHAR(20) NOT NULL,
    AcquisitionOrganization VARCHAR(50) NOT NULL,
    AcquisitionDepartment VARCHAR(10) NULL,
    AcquisitionStatusID INT NULL,
    PurchaseTypeID INT NULL,
    BidNumber VARCHAR(50) NULL,
    Qty DECIMAL(18,3) NULL,
    `Year` SMALLINT NULL,
    MakeID INT NULL,
    ModelID INT NULL,
    PurchaseOrderID INT NULL,
    AssetsReceivedDate DATETIME NULL,
    Comment TEXT NULL,
    VendorID INT NULL,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_AcquisitionPlanning_Number (AcquisitionOrganization, AcquisitionNumber)
);

-- Who is told about an acquisition: a person, or an outside address.
CREATE TABLE AcquisitionEmailNotification (
    AcquisitionEmailNotificationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AcquisitionID INT NOT NULL,
    PersonID INT NULL,
    ExternalEmail VARCHAR(255) NULL,
    CONSTRAINT FK_AcquisitionEmailNotification_Acquisition FOREIGN KEY (AcquisitionID) REFERENCES asset.AcquisitionPlanning (AcquisitionID)
);

DELIMITER //

CREATE PROCEDURE AcquisitionEmailNotificationListGet(IN p_AcquisitionEmailNotificationID INT)
BEGIN
    SELECT n.AcquisitionEmailNotificationID, n.AcquisitionID, CONCAT(p.FirstName, ' ', p.LastName) AS FullName,
           n.PersonID, n.ExternalEmail
      FROM asset.AcquisitionEmailNotification n
      LEFT JOIN faster.Person p ON p.PersonID = n.PersonID
     WHERE n.AcquisitionEmailNotificationID = p_AcquisitionEmailNotificationID;
END //

CREATE PROCEDURE AcquisitionEmailNotificationListInsert(IN p_PersonID INT, IN p_AcquisitionID INT, IN p_ExternalEmail VARCHAR(255))
BEGIN
    INSERT INTO asset.AcquisitionEmailNotification (AcquisitionID, PersonID, ExternalEmail)
    VALUES (p_AcquisitionID, p_PersonID, p_ExternalEmail);
END //

CREATE PROCEDURE AcquisitionEmailNotificationListDelete(IN p_AcquisitionEmailNotificationID INT)
BEGIN
    DELETE FROM asset.AcquisitionEmailNotification WHERE AcquisitionEmailNotificationID = p_AcquisitionEmailNotificationID;
END //

DELIMITER ;

USE faster;

DELIMITER //

-- One acquisition, or all; a second result holds their e-mail lists.
CREATE PROCEDURE AcquisitionPlanningGet(IN p_AcquisitionID INT)
BEGIN
    SELECT ap.AcquisitionID, ap.AcquisitionNumber, ap.AcquisitionOrganization, ap.AcquisitionDepartment,
           ap.AcquisitionStatusID, ap.PurchaseTypeID, ap.BidNumber, ap.Qty, ap.`Year`, ap.MakeID, ap.ModelID,
           ap.PurchaseOrderID, ap.AssetsReceivedDate, ap.Comment, o.OrganizationDesc, d.DepartmentDesc,
           s.AcquisitionStatusDesc, mo.Model, ma.Make, po.PurchaseOrderNumber, ap.VendorID, v.VendorCode, v.VendorName,
           pt.PurchaseTypeDesc
      FROM asset.AcquisitionPlanning ap
      LEFT JOIN faster.TLOrganization o ON o.Organization = ap.AcquisitionOrganization
      LEFT JOIN faster.TLDepartment d ON d.Department = ap.AcquisitionDepartment
      LEFT JOIN faster.TLAcquisitionStatus s ON s.AcquisitionStatusID = ap.AcquisitionStatusID
      LEFT JOIN faster.TLModel mo ON mo.ModelID = ap.ModelID
      LEFT JOIN faster.TLMake ma ON ma.MakeID = ap.MakeID
      LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = ap.PurchaseOrderID
      LEFT JOIN vendor.Vendors v ON v.VendorID = ap.VendorID
      LEFT JOIN faster.IXLATOPurchaseType pt ON pt.PurchaseTypeID = ap.PurchaseTypeID
     WHERE p_AcquisitionID IS NULL OR ap.AcquisitionID = p_AcquisitionID
     ORDER BY ap.AcquisitionOrganization, ap.AcquisitionNumber;
    SELECT n.AcquisitionEmailNotificationID, n.AcquisitionID, CONCAT(p.FirstName, ' ', p.LastName) AS FullName,
           n.PersonID, n.ExternalEmail
      FROM asset.AcquisitionEmailNotification n
      LEFT JOIN faster.Person p ON p.PersonID = n.PersonID
     WHERE p_AcquisitionID IS NULL OR n.AcquisitionID = p_AcquisitionID
     ORDER BY n.AcquisitionEmailNotificationID;
END //

CREATE PROCEDURE AcquisitionPlanningIsExists(IN p_AcquisitionNumber VARCHAR(20), IN p_AcquisitionOrganization VARCHAR(50))
BEGIN
    SELECT AcquisitionID FROM asset.AcquisitionPlanning
     WHERE AcquisitionNumber = p_AcquisitionNumber AND AcquisitionOrganization = p_AcquisitionOrganization;
END //

CREATE PROCEDURE AcquisitionPlanningInsert(
    IN p_AcquisitionNumber VARCHAR(20), IN p_AcquisitionOrganization VARCHAR(50), IN p_AcquisitionDepartment VARCHAR(10),
    IN p_AcquisitionStatusID INT, IN p_PurchaseTypeID INT, IN p_BidNumber VARCHAR(50), IN p_Qty DECIMAL(18,3),
    IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT, IN p_PurchaseOrderID INT, IN p_AssetsReceivedDate DATETIME,
    IN p_Comment TEXT, IN p_ContextInfo VARCHAR(100), IN p_VendorID INT, OUT p_AcquisitionID INT)
BEGIN
    INSERT INTO asset.AcquisitionPlanning (AcquisitionNumber, AcquisitionOrganization, AcquisitionDepartment,
        AcquisitionStatusID, PurchaseTypeID, BidNumber, Qty, `Year`, MakeID, ModelID, PurchaseOrderID,
        AssetsReceivedDate, Comment, VendorID)
    VALUES (p_AcquisitionNumber, p_AcquisitionOrganization, p_AcquisitionDepartment, p_AcquisitionStatusID,
        p_PurchaseTypeID, p_BidNumber, p_Qty, p_Year, p_MakeID, p_ModelID, p_PurchaseOrderID, p_AssetsReceivedDate,
        p_Comment, p_VendorID);
    SET p_AcquisitionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AcquisitionPlanningUpdate(
    IN p_AcquisitionNumber VARCHAR(20), IN p_AcquisitionOrganization VARCHAR(50), IN p_AcquisitionDepartment VARCHAR(10),
    IN p_AcquisitionStatusID INT, IN p_PurchaseTypeID INT, IN p_BidNumber VARCHAR(50), IN p_Qty DECIMAL(18,3),
    IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT, IN p_PurchaseOrderID INT, IN p_AssetsReceivedDate DATETIME,
    IN p_Comment TEXT, IN p_ContextInfo VARCHAR(100), IN p_VendorID INT, IN p_AcquisitionID INT)
BEGIN
    UPDATE asset.AcquisitionPlanning
       SET AcquisitionNumber = p_AcquisitionNumber, AcquisitionOrganization = p_AcquisitionOrganization,
           AcquisitionDepartment = p_AcquisitionDepartment, AcquisitionStatusID = p_AcquisitionStatusID,
           PurchaseTypeID = p_PurchaseTypeID, BidNumber = p_BidNumber, Qty = p_Qty, `Year` = p_Year, MakeID = p_MakeID,
           ModelID = p_ModelID, PurchaseOrderID = p_PurchaseOrderID, AssetsReceivedDate = p_AssetsReceivedDate,
           Comment = p_Comment, VendorID = p_VendorID, ModifiedDate = UTC_TIMESTAMP()
     WHERE AcquisitionID = p_AcquisitionID;
END //

CREATE PROCEDURE AcquisitionPlanningDelete(IN p_AcquisitionID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.AcquisitionPlanning WHERE AcquisitionID = p_AcquisitionID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Warranty claim search and attachments
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS IXLATOClaimStatus (
    ClaimStatusID INT NOT NULL PRIMARY KEY,
    ClaimStatus VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS TLAttachCategory (
    AttachCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CategoryName VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- The statuses of ClaimStatus (001 Common).
INSERT IGNORE INTO IXLATOClaimStatus (ClaimStatusID, ClaimStatus) VALUES (1, 'Open'), (2, 'Closed');
INSERT IGNORE INTO TLAttachCategory (AttachCategoryID, CategoryName) VALUES (1, 'General');

USE asset;

CREATE TABLE WarrantyClaimAttachment (
    WarrantyClaimAttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    WarrantyClaimID INT NOT NULL,
    FileName VARCHAR(80) NOT NULL,
    FileExtension VARCHAR(4) NOT NULL,
    AttachCategoryID INT NOT NULL,
    Keywords VARCHAR(80) NULL,
    Description VARCHAR(80) NULL,
    Image LONGBLOB NULL,
    IsStoredOnFileSystem BOOLEAN NOT NULL DEFAULT 0,
    FileSize BIGINT NOT NULL DEFAULT 0,
    GuidName VARCHAR(36) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_WarrantyClaimAttachment_WarrantyClaim FOREIGN KEY (WarrantyClaimID) REFERENCES asset.WarrantyClaim (WarrantyClaimID)
);

DELIMITER //

-- The claims of the user's organizations: first the count, then up to p_NumberOfRecordToDisplay
-- rows. p_IsExact = 0 matches the asset and vendor claim numbers anywhere in the text.
CREATE PROCEDURE WarrantyClaimSearch(
    IN p_IsExact BOOLEAN, IN p_WarrantyClaimID INT, IN p_DocumentID INT, IN p_VendorID INT, IN p_AssetNumber VARCHAR(20),
    IN p_AssetOrganization VARCHAR(50), IN p_AssetWarrantyTypeID INT, IN p_ClaimStatusID INT, IN p_NumberOfRecordToDisplay INT,
    IN p_StartSubmittedDate DATETIME, IN p_EndSubmittedDate DATETIME, IN p_StartRecoveredDate DATETIME,
    IN p_EndRecoveredDate DATETIME, IN p_VendorWarrantyClaimNumber VARCHAR(30), IN p_UserID INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE WarrantyClaimFound AS
    SELECT c.WarrantyClaimID, c.DocumentID, a.AssetNumber, c.VendorWarrantyClaimNumber, c.SubmittedDate, c.RecoveredDate,
           c.ClaimCost, c.RecoveredCost, s.ClaimStatus, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc,
           a.AssetOrganization AS Organization, COALESCE(v.VendorName, '') AS VendorName, COALESCE(v.VendorCode, '') AS VendorCode
      FROM asset.WarrantyClaim c
      JOIN asset.Asset a ON a.AssetID = c.AssetID
      JOIN faster.IXLATOClaimStatus s ON s.ClaimStatusID = c.ClaimStatusID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN vendor.Vendors v ON v.VendorID = c.VendorID
     WHERE a.AssetOrganization IN (SELECT Organization FROM security.UserOrganization WHERE UserID = p_UserID)
       AND (p_WarrantyClaimID IS NULL OR c.WarrantyClaimID = p_WarrantyClaimID)
       AND (p_DocumentID IS NULL OR c.DocumentID = p_DocumentID)
       AND (p_VendorID IS NULL OR c.VendorID = p_VendorID)
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber
            OR (NOT p_IsExact AND a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')))
       AND (p_AssetOrganization IS NULL OR a.AssetOrganization = p_AssetOrganization)
       AND (p_AssetWarrantyTypeID IS NULL OR c.AssetWarrantyTypeID = p_AssetWarrantyTypeID)
       AND (p_ClaimStatusID IS NULL OR c.ClaimStatusID = p_ClaimStatusID)
       AND (p_StartSubmittedDate IS NULL OR c.SubmittedDate >= p_StartSubmittedDate)
       AND (p_EndSubmittedDate IS NULL OR c.SubmittedDate <= p_EndSubmittedDate)
       AND (p_StartRecoveredDate IS NULL OR c.RecoveredDate >= p_StartRecoveredDate)
       AND (p_EndRecoveredDate IS NULL OR c.RecoveredDate <= p_EndRecoveredDate)
       AND (p_VendorWarrantyClaimNumber IS NULL OR c.VendorWarrantyClaimNumber = p_VendorWarrantyClaimNumber
            OR (NOT p_IsExact AND c.VendorWarrantyClaimNumber LIKE CONCAT('%', p_VendorWarrantyClaimNumber, '%')));
    SELECT COUNT(*) AS NumberOfRecord FROM WarrantyClaimFound;
    SELECT * FROM WarrantyClaimFound ORDER BY WarrantyClaimID DESC LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE WarrantyClaimFound;
END //

CREATE PROCEDURE WarrantyClaimSearchContainsGetAll(
    IN p_WarrantyClaimID INT, IN p_DocumentID INT, IN p_VendorID INT, IN p_AssetNumber VARCHAR(20),
    IN p_AssetOrganization VARCHAR(50), IN p_AssetWarrantyTypeID INT, IN p_ClaimStatusID INT, IN p_NumberOfRecordToDisplay INT,
    IN p_StartSubmittedDate DATETIME, IN p_EndSubmittedDate DATETIME, IN p_StartRecoveredDate DATETIME,
    IN p_EndRecoveredDate DATETIME, IN p_VendorWarrantyClaimNumber VARCHAR(30), IN p_UserID INT)
BEGIN
    CALL asset.WarrantyClaimSearch(0, p_WarrantyClaimID, p_DocumentID, p_VendorID, p_AssetNumber, p_AssetOrganization,
        p_AssetWarrantyTypeID, p_ClaimStatusID, p_NumberOfRecordToDisplay, p_StartSubmittedDate, p_EndSubmittedDate,
        p_StartRecoveredDate, p_EndRecoveredDate, p_VendorWarrantyClaimNumber, p_UserID);
END //

CREATE PROCEDURE WarrantyClaimSearchExactGetAll(
    IN p_WarrantyClaimID INT, IN p_DocumentID INT, IN p_VendorID INT, IN p_AssetNumber VARCHAR(20),
    IN p_AssetOrganization VARCHAR(50), IN p_AssetWarrantyTypeID INT, IN p_ClaimStatusID INT, IN p_NumberOfRecordToDisplay INT,
    IN p_StartSubmittedDate DATETIME, IN p_EndSubmittedDate DATETIME, IN p_StartRecoveredDate DATETIME,
    IN p_EndRecoveredDate DATETIME, IN p_VendorWarrantyClaimNumber VARCHAR(30), IN p_UserID INT)
BEGIN
    CALL asset.WarrantyClaimSearch(1, p_WarrantyClaimID, p_DocumentID, p_VendorID, p_AssetNumber, p_AssetOrganization,
        p_AssetWarrantyTypeID, p_ClaimStatusID, p_NumberOfRecordToDisplay, p_StartSubmittedDate, p_EndSubmittedDate,
        p_StartRecoveredDate, p_EndRecoveredDate, p_VendorWarrantyClaimNumber, p_UserID);
END //

-- Attachments: one by ID, or those of a claim.
CREATE PROCEDURE WarrantyClaimAttachmentGet(IN p_WarrantyClaimAttachmentID INT, IN p_WarrantyClaimID INT)
BEGIN
    SELECT w.WarrantyClaimAttachmentID, w.WarrantyClaimID, w.CreatedDate, w.CreatedUserID, w.ModifiedDate, w.ModifiedUserID,
           w.FileName, w.FileExtension, w.AttachCategoryID, w.Keywords, w.Description, w.IsStoredOnFileSystem, w.FileSize,
           w.GuidName, w.Image, COALESCE(c.CategoryName, '') AS CategoryName, COALESCE(u.UserName, '') AS UserName
      FROM asset.WarrantyClaimAttachment w
      LEFT JOIN faster.TLAttachCategory c ON c.AttachCategoryID = w.AttachCategoryID
      LEFT JOIN security.Users u ON u.UserID = w.ModifiedUserID
     WHERE (p_WarrantyClaimAttachmentID IS NULL OR w.WarrantyClaimAttachmentID = p_WarrantyClaimAttachmentID)
       AND (p_WarrantyClaimID IS NULL OR w.WarrantyClaimID = p_WarrantyClaimID)
     ORDER BY w.WarrantyClaimAttachmentID;
END //

CREATE PROCEDURE WarrantyClaimAttachmentInsert(
    IN p_WarrantyClaimID INT, IN p_FileName VARCHAR(80), IN p_FileExtension VARCHAR(4), IN p_AttachCategoryID INT,
    IN p_Keywords VARCHAR(80), IN p_Description VARCHAR(80), IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN,
    IN p_FileSize BIGINT, IN p_GuidName VARCHAR(36), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    OUT p_WarrantyClaimAttachmentID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO asset.WarrantyClaimAttachment (WarrantyClaimID, FileName, FileExtension, AttachCategoryID, Keywords,
        Description, Image, IsStoredOnFileSystem, FileSize, GuidName, CreatedUserID, ModifiedUserID, CreatedDate, ModifiedDate)
    VALUES (p_WarrantyClaimID, p_FileName, p_FileExtension, p_AttachCategoryID, p_Keywords, p_Description, p_Image,
        COALESCE(p_IsStoredOnFileSystem, 0), COALESCE(p_FileSize, 0), p_GuidName, COALESCE(p_CreatedUserID, 0),
        COALESCE(p_ModifiedUserID, 0), p_CreatedDate, p_ModifiedDate);
    SET p_WarrantyClaimAttachmentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE WarrantyClaimAttachmentUpdate(
    IN p_WarrantyClaimID INT, IN p_FileName VARCHAR(80), IN p_FileExtension VARCHAR(4), IN p_AttachCategoryID INT,
    IN p_Keywords VARCHAR(80), IN p_Description VARCHAR(80), IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN,
    IN p_FileSize BIGINT, IN p_GuidName VARCHAR(36), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_WarrantyClaimAttachmentID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.WarrantyClaimAttachment
       SET WarrantyClaimID = p_WarrantyClaimID, FileName = p_FileName, FileExtension = p_FileExtension,
           AttachCategoryID = p_AttachCategoryID, Keywords = p_Keywords, Description = p_Description,
           Image = COALESCE(p_Image, Image), IsStoredOnFileSystem = COALESCE(p_IsStoredOnFileSystem, 0),
           FileSize = COALESCE(p_FileSize, 0), GuidName = p_GuidName, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE WarrantyClaimAttachmentID = p_WarrantyClaimAttachmentID;
END //

-- One attachment, or all attachments of a claim.
CREATE PROCEDURE WarrantyClaimAttachmentDelete(IN p_WarrantyClaimAttachmentID INT, IN p_WarrantyClaimID INT)
BEGIN
    DELETE FROM asset.WarrantyClaimAttachment
     WHERE (p_WarrantyClaimAttachmentID IS NOT NULL AND WarrantyClaimAttachmentID = p_WarrantyClaimAttachmentID)
        OR (p_WarrantyClaimAttachmentID IS NULL AND WarrantyClaimID = p_WarrantyClaimID);
END //

DELIMITER ;
