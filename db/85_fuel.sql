-- Fuel (inventory schema): fuel transactions with their meter readings (the readings themselves
-- are asset.MeterTransaction rows, 61_asset_cycles.sql), fuel markups and road tax of a site
-- pump. The code tables these read (faster.IXLATO*) are made here when no earlier file made them,
-- with only the columns the fuel paths read. Vendor sites, pumps, fuels and costs are in
-- 50_vendor.sql, assets in 60_asset.sql.

USE faster;

CREATE TABLE IF NOT EXISTS IXLATOFuelMarkupType (
    FuelMarkupTypeID INT NOT NULL PRIMARY KEY,
    FuelMarkupTypeDesc VARCHAR(50) NOT NULL
);
-- 4 is the general markup (FuelMarkup keeps one of them current).
INSERT IGNORE INTO IXLATOFuelMarkupType (FuelMarkupTypeID, FuelMarkupTypeDesc) VALUES (1, 'Fuel'), (4, 'General');

-- The descriptions are the ones the cost with markup is computed by (StringResources
-- FuelMarkupValueDescPercentage, FuelMarkupValueDescCostperGallon).
CREATE TABLE IF NOT EXISTS IXLATOFuelMarkupValue (
    FuelMarkupValueID INT NOT NULL PRIMARY KEY,
    FuelMarkupValueDesc VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO IXLATOFuelMarkupValue (FuelMarkupValueID, FuelMarkupValueDesc) VALUES (1, 'Percentage'), (2, 'Cost per Gallon');

-- 2 is the employee disbursement (its detail is a fueler's employee number).
CREATE TABLE IF NOT EXISTS IXLATODisbursement (
    DisbursementID INT NOT NULL PRIMARY KEY,
    DisbursementDesc VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO IXLATODisbursement (DisbursementID, DisbursementDesc) VALUES (1, 'Vehicle'), (2, 'Employee');

CREATE TABLE IF NOT EXISTS IXLATORoadTaxType (
    RoadTaxTypeID INT NOT NULL PRIMARY KEY,
    RoadTaxTypeDesc VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO IXLATORoadTaxType (RoadTaxTypeID, RoadTaxTypeDesc) VALUES (1, 'Per Unit'), (2, 'Percentage');

USE inventory;

CREATE TABLE FuelMarkup (
    FuelMarkupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FuelMarkupTypeID INT NOT NULL,
    FuelMarkupValueID INT NOT NULL,
    FuelMarkupValue DECIMAL(18,5) NOT NULL,
    FuelReferenceID INT NULL,
    IsCurrent BOOLEAN NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE FuelTransaction (
    TransactionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TransactionNumber INT NULL,
    AssetID INT NOT NULL,
    TransactionDate DATETIME NOT NULL,
    DisbursementID INT NULL,
    DisbursementDetail VARCHAR(50) NULL,
    Qty DECIMAL(18,3) NOT NULL,
    CalculatedUnitCost DECIMAL(18,5) NOT NULL,
    Tax DECIMAL(18,3) NOT NULL DEFAULT 0,
    FuelMarkupID INT NULL,
    Markup DECIMAL(18,5) NULL,
    VendorFuelSitePumpID INT NOT NULL,
    ApplyMarkup BOOLEAN NOT NULL DEFAULT 0,
    TransactionTypeID INT NOT NULL,
    VendorID INT NOT NULL,
    DepartmentID INT NOT NULL,
    FuelID INT NOT NULL,
    PartID INT NULL,
    StatementID INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_FuelTransaction_AssetFuel (AssetID, FuelID, TransactionDate),
    CONSTRAINT FK_FuelTransaction_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID),
    CONSTRAINT FK_FuelTransaction_SitePump FOREIGN KEY (VendorFuelSitePumpID) REFERENCES vendor.VendorFuelSitePump (VendorFuelSitePumpID),
    CONSTRAINT FK_FuelTransaction_Markup FOREIGN KEY (FuelMarkupID) REFERENCES FuelMarkup (FuelMarkupID)
);

-- The meter readings taken with a fuel transaction.
CREATE TABLE FuelMeter (
    TransactionID INT NOT NULL,
    MeterTransactionID INT NOT NULL,
    PRIMARY KEY (TransactionID, MeterTransactionID),
    CONSTRAINT FK_FuelMeter_FuelTransaction FOREIGN KEY (TransactionID) REFERENCES FuelTransaction (TransactionID)
);

-- Road tax of a site pump over a period, by unit or as a percentage of cost.
CREATE TABLE FuelRoadTax (
    FuelRoadTaxID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorFuelSitePumpID INT NOT NULL,
    UnitID INT NOT NULL,
    FuelRoadTaxTypeID INT NOT NULL,
    FuelRoadTaxValue DECIMAL(18,5) NOT NULL,
    EffectiveStartDateTime DATETIME NOT NULL,
    EffectiveEndDateTime DATETIME NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_FuelRoadTax_SitePump FOREIGN KEY (VendorFuelSitePumpID) REFERENCES vendor.VendorFuelSitePump (VendorFuelSitePumpID)
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Fuel transactions: one by ID, those of an asset (and fuel), the one of an asset, date, pump and
-- fuel, or all; with the asset, site, pump, fuel, vendor, markup and fueler they name.
CREATE PROCEDURE FuelTransactionGet(IN p_TransactionID INT, IN p_AssetID INT, IN p_TransactionDate DATETIME,
    IN p_VendorFuelSitePumpID INT, IN p_FuelID INT)
BEGIN
    SELECT ft.TransactionID, ft.TransactionNumber, ft.AssetID, ft.TransactionDate, ft.DisbursementID, ft.DisbursementDetail,
           ft.Qty, ft.CalculatedUnitCost, ft.Tax, ft.FuelMarkupID, ft.Markup, ft.VendorFuelSitePumpID, ft.ApplyMarkup,
           ft.TransactionTypeID, ft.VendorID, ft.DepartmentID, ft.FuelID, COALESCE(ft.PartID, 0) AS PartID, ft.StatementID,
           ft.CreatedDate, ft.ModifiedDate, ft.CreatedUserID, ft.ModifiedUserID,
           a.AssetNumber, a.AssetOrganization, sp.VendorFuelSiteID, sp.VendorFuelPumpID, s.FuelSite, t.Fuel, t.FuelDesc,
           v.VendorCode, v.VendorName, pt.PartNumber,
           m.FuelMarkupValueID, mv.FuelMarkupValueDesc, m.FuelMarkupTypeID, mt.FuelMarkupTypeDesc,
           d.DisbursementDesc, p.FirstName, p.LastName, (p.PersonID IS NOT NULL) AS DisbursementDetails
      FROM inventory.FuelTransaction ft
      JOIN asset.Asset a ON a.AssetID = ft.AssetID
      JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = ft.VendorFuelSitePumpID
      JOIN vendor.VendorFuelSite s ON s.VendorFuelSiteID = sp.VendorFuelSiteID
      JOIN faster.TLFuel t ON t.FuelID = ft.FuelID
      JOIN vendor.Vendors v ON v.VendorID = ft.VendorID
      LEFT JOIN inventory.Part pt ON pt.PartID = ft.PartID
      LEFT JOIN inventory.FuelMarkup m ON m.FuelMarkupID = ft.FuelMarkupID
      LEFT JOIN faster.IXLATOFuelMarkupValue mv ON mv.FuelMarkupValueID = m.FuelMarkupValueID
      LEFT JOIN faster.IXLATOFuelMarkupType mt ON mt.FuelMarkupTypeID = m.FuelMarkupTypeID
      LEFT JOIN faster.IXLATODisbursement d ON d.DisbursementID = ft.DisbursementID
      LEFT JOIN faster.Person p ON p.PersonID =
           (SELECT MIN(p2.PersonID) FROM faster.Person p2
             WHERE ft.DisbursementID = 2 AND ft.DisbursementDetail <> ''
               AND (p2.EmployeeNumber = ft.DisbursementDetail OR p2.VendorEmployeeNumber = ft.DisbursementDetail))
     WHERE (p_TransactionID IS NULL OR ft.TransactionID = p_TransactionID)
       AND (p_AssetID IS NULL OR ft.AssetID = p_AssetID)
       AND (p_TransactionDate IS NULL OR ft.TransactionDate = p_TransactionDate)
       AND (p_VendorFuelSitePumpID IS NULL OR ft.VendorFuelSitePumpID = p_VendorFuelSitePumpID)
       AND (p_FuelID IS NULL OR ft.FuelID = p_FuelID)
     ORDER BY ft.TransactionDate, ft.TransactionID;
END //

-- The transaction an asset already has for the fuel at the pump at that date and time, if any.
CREATE PROCEDURE FuelTransactionIsExist(IN p_AssetID INT, IN p_FuelID INT, IN p_VendorFuelSitePumpID INT,
    IN p_TransactionDate DATETIME)
BEGIN
    SELECT TransactionID FROM inventory.FuelTransaction
     WHERE AssetID = p_AssetID AND FuelID = p_FuelID AND VendorFuelSitePumpID = p_VendorFuelSitePumpID
       AND TransactionDate = p_TransactionDate
     LIMIT 1;
END //

CREATE PROCEDURE FuelTransactionInsert(
    OUT p_TransactionID INT, IN p_TransactionNumber INT, IN p_AssetID INT, IN p_TransactionDate DATETIME,
    IN p_DisbursementID INT, IN p_DisbursementDetail VARCHAR(50), IN p_Qty DECIMAL(18,3), IN p_CalculatedUnitCost DECIMAL(18,5),
    IN p_Tax DECIMAL(18,3), IN p_FuelMarkupID INT, IN p_Markup DECIMAL(18,5), IN p_VendorFuelSitePumpID INT,
    IN p_ApplyMarkup BOOLEAN, IN p_DepartmentID INT, IN p_FuelID INT, IN p_PartID INT, IN p_TransactionTypeID INT,
    IN p_VendorID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.FuelTransaction (TransactionNumber, AssetID, TransactionDate, DisbursementID, DisbursementDetail, Qty,
        CalculatedUnitCost, Tax, FuelMarkupID, Markup, VendorFuelSitePumpID, ApplyMarkup, TransactionTypeID, VendorID,
        DepartmentID, FuelID, PartID, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_TransactionNumber, p_AssetID, p_TransactionDate, p_DisbursementID, p_DisbursementDetail, p_Qty,
        p_CalculatedUnitCost, COALESCE(p_Tax, 0), p_FuelMarkupID, p_Markup, p_VendorFuelSitePumpID, COALESCE(p_ApplyMarkup, 0),
        p_TransactionTypeID, p_VendorID, p_DepartmentID, p_FuelID, p_PartID, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_TransactionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FuelTransactionUpdate(
    IN p_TransactionID INT, IN p_TransactionNumber INT, IN p_AssetID INT, IN p_TransactionDate DATETIME,
    IN p_DisbursementID INT, IN p_DisbursementDetail VARCHAR(50), IN p_Qty DECIMAL(18,3), IN p_CalculatedUnitCost DECIMAL(18,5),
    IN p_Tax DECIMAL(18,3), IN p_FuelMarkupID INT, IN p_Markup DECIMAL(18,5), IN p_VendorFuelSitePumpID INT,
    IN p_ApplyMarkup BOOLEAN, IN p_DepartmentID INT, IN p_FuelID INT, IN p_PartID INT, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.FuelTransaction
       SET TransactionNumber = p_TransactionNumber, AssetID = p_AssetID, TransactionDate = p_TransactionDate,
           DisbursementID = p_DisbursementID, DisbursementDetail = p_DisbursementDetail, Qty = p_Qty,
           CalculatedUnitCost = p_CalculatedUnitCost, Tax = COALESCE(p_Tax, 0), FuelMarkupID = p_FuelMarkupID, Markup = p_Markup,
           VendorFuelSitePumpID = p_VendorFuelSitePumpID, ApplyMarkup = COALESCE(p_ApplyMarkup, 0), DepartmentID = p_DepartmentID,
           FuelID = p_FuelID, PartID = p_PartID, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE TransactionID = p_TransactionID;
END //

-- Deletes the transaction with its meter readings: per reading its link row, the reading and the
-- meter's actual reading put back to the latest valid reading left (the caller counts three rows
-- a reading and one for the transaction).
CREATE PROCEDURE FuelTransactionDelete(IN p_TransactionID INT)
BEGIN
    UPDATE asset.Meter m
       SET m.ActualReading = COALESCE((SELECT mt.Reading FROM asset.MeterTransaction mt
                                        WHERE mt.MeterID = m.MeterID AND (mt.IsValid = 1 OR mt.IsOverride = 1)
                                          AND mt.MeterTransactionID NOT IN
                                              (SELECT fm.MeterTransactionID FROM inventory.FuelMeter fm WHERE fm.TransactionID = p_TransactionID)
                                        ORDER BY mt.TransactionDate DESC, mt.MeterTransactionID DESC LIMIT 1), m.ActualReading)
     WHERE m.MeterID IN (SELECT mt.MeterID FROM asset.MeterTransaction mt
                           JOIN inventory.FuelMeter fm ON fm.MeterTransactionID = mt.MeterTransactionID
                          WHERE fm.TransactionID = p_TransactionID);
    DELETE mt FROM asset.MeterTransaction mt
      JOIN inventory.FuelMeter fm ON fm.MeterTransactionID = mt.MeterTransactionID
     WHERE fm.TransactionID = p_TransactionID;
    DELETE FROM inventory.FuelMeter WHERE TransactionID = p_TransactionID;
    DELETE FROM inventory.FuelTransaction WHERE TransactionID = p_TransactionID;
END //

-- The meter readings of a transaction (or of all transactions), with their meter and source.
CREATE PROCEDURE FuelMeterGet(IN p_TransactionID INT, IN p_IsFromSearch BOOLEAN)
BEGIN
    SELECT fm.TransactionID, fm.MeterTransactionID, mt.MeterID, mt.MeterSourceID, src.SourceDesc, mt.Reading, m.ActualReading,
           m.MeterTypeID, ty.MeterDesc, ty.MaxLimit, mt.TransactionDate, mt.IsValid, mt.IsOverride, mt.DepartmentID, mt.`Offset`,
           mt.CreatedDate, mt.ModifiedDate, mt.CreatedUserID, mt.ModifiedUserID
      FROM inventory.FuelMeter fm
      JOIN asset.MeterTransaction mt ON mt.MeterTransactionID = fm.MeterTransactionID
      JOIN asset.Meter m ON m.MeterID = mt.MeterID
      JOIN faster.TLMeterType ty ON ty.MeterTypeID = m.MeterTypeID
      LEFT JOIN faster.IXLATOMeterSource src ON src.MeterSourceID = mt.MeterSourceID
     WHERE (p_TransactionID IS NULL OR fm.TransactionID = p_TransactionID)
     ORDER BY fm.TransactionID, ty.MeterTypeID;
END //

CREATE PROCEDURE FuelMeterInsert(IN p_MeterTransactionID INT, IN p_TransactionID INT)
BEGIN
    INSERT INTO inventory.FuelMeter (TransactionID, MeterTransactionID) VALUES (p_TransactionID, p_MeterTransactionID);
END //

-- ---------------------------------------------------------------------------------------------
-- Road tax of a site pump: one by ID, or those of a pump and fuel whose period overlaps the one
-- asked for.
CREATE PROCEDURE FuelRoadTaxGet(IN p_FuelRoadTaxID INT, IN p_VendorFuelSitePumpID INT, IN p_FuelID INT,
    IN p_EffectiveStartDateTime DATETIME, IN p_EffectiveEndDateTime DATETIME, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT r.FuelRoadTaxID, r.VendorFuelSitePumpID, r.UnitID, r.FuelRoadTaxTypeID, r.FuelRoadTaxValue, r.EffectiveStartDateTime,
           r.EffectiveEndDateTime, r.IsObsolete, r.CreatedDate, r.ModifiedDate, r.CreatedUserID, r.ModifiedUserID,
           t.FuelDesc, t.Fuel, p.FuelPump, p.FuelPumpDesc, s.FuelSite, s.FuelSiteDesc, rt.RoadTaxTypeDesc,
           COALESCE(u.UnitMeasure, '') AS UnitMeasure
      FROM inventory.FuelRoadTax r
      JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = r.VendorFuelSitePumpID
      JOIN vendor.VendorFuelSite s ON s.VendorFuelSiteID = sp.VendorFuelSiteID
      JOIN vendor.VendorFuelPump p ON p.VendorFuelPumpID = sp.VendorFuelPumpID
      JOIN vendor.VendorFuel f ON f.VendorFuelID = sp.VendorFuelID
      JOIN faster.TLFuel t ON t.FuelID = f.FuelID
      JOIN faster.IXLATORoadTaxType rt ON rt.RoadTaxTypeID = r.FuelRoadTaxTypeID
      LEFT JOIN faster.TLUnit u ON u.UnitID = r.UnitID
     WHERE (p_FuelRoadTaxID IS NULL OR r.FuelRoadTaxID = p_FuelRoadTaxID)
       AND (p_VendorFuelSitePumpID IS NULL OR r.VendorFuelSitePumpID = p_VendorFuelSitePumpID)
       AND (p_FuelID IS NULL OR f.FuelID = p_FuelID)
       AND (p_EffectiveEndDateTime IS NULL OR r.EffectiveStartDateTime <= p_EffectiveEndDateTime)
       AND (p_EffectiveStartDateTime IS NULL OR r.EffectiveEndDateTime >= p_EffectiveStartDateTime)
       AND (p_IsObsolete IS NULL OR r.IsObsolete = p_IsObsolete)
     ORDER BY r.EffectiveStartDateTime DESC, r.FuelRoadTaxID DESC;
END //

-- Another road tax of the pump, not obsolete, whose period overlaps the given one.
CREATE PROCEDURE FuelRoadTaxIsExist(IN p_FuelRoadTaxID INT, IN p_VendorFuelSitePumpID INT,
    IN p_EffectiveStartDateTime DATETIME, IN p_EffectiveEndDateTime DATETIME, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT FuelRoadTaxID FROM inventory.FuelRoadTax
     WHERE VendorFuelSitePumpID = p_VendorFuelSitePumpID AND IsObsolete = 0
       AND (p_FuelRoadTaxID IS NULL OR FuelRoadTaxID <> p_FuelRoadTaxID)
       AND EffectiveStartDateTime <= p_EffectiveEndDateTime AND EffectiveEndDateTime >= p_EffectiveStartDateTime
     LIMIT 1;
END //

CREATE PROCEDURE FuelRoadTaxInsert(
    OUT p_FuelRoadTaxID INT, IN p_VendorFuelSitePumpID INT, IN p_UnitID INT, IN p_FuelRoadTaxTypeID INT,
    IN p_FuelRoadTaxValue DECIMAL(18,5), IN p_EffectiveStartDateTime DATETIME, IN p_EffectiveEndDateTime DATETIME,
    IN p_IsObsolete BOOLEAN, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.FuelRoadTax (VendorFuelSitePumpID, UnitID, FuelRoadTaxTypeID, FuelRoadTaxValue, EffectiveStartDateTime,
        EffectiveEndDateTime, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VendorFuelSitePumpID, p_UnitID, p_FuelRoadTaxTypeID, p_FuelRoadTaxValue, p_EffectiveStartDateTime,
        p_EffectiveEndDateTime, COALESCE(p_IsObsolete, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_FuelRoadTaxID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FuelRoadTaxUpdate(
    IN p_FuelRoadTaxID INT, IN p_VendorFuelSitePumpID INT, IN p_UnitID INT, IN p_FuelRoadTaxTypeID INT,
    IN p_FuelRoadTaxValue DECIMAL(18,5), IN p_EffectiveStartDateTime DATETIME, IN p_EffectiveEndDateTime DATETIME,
    IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.FuelRoadTax
       SET VendorFuelSitePumpID = p_VendorFuelSitePumpID, UnitID = p_UnitID, FuelRoadTaxTypeID = p_FuelRoadTaxTypeID,
           FuelRoadTaxValue = p_FuelRoadTaxValue, EffectiveStartDateTime = p_EffectiveStartDateTime,
           EffectiveEndDateTime = p_EffectiveEndDateTime, IsObsolete = COALESCE(p_IsObsolete, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE FuelRoadTaxID = p_FuelRoadTaxID;
END //

-- ---------------------------------------------------------------------------------------------
-- Fuel markups (faster procedures over inventory.FuelMarkup): one by ID or all; the current one
-- of a type (for a fuel: the one of that fuel before one of no fuel).
DELIMITER ;

USE faster;

DELIMITER //

CREATE PROCEDURE FuelMarkupGet(IN p_FuelMarkupID INT)
BEGIN
    SELECT m.FuelMarkupID, m.FuelMarkupTypeID, mt.FuelMarkupTypeDesc, m.FuelMarkupValueID, mv.FuelMarkupValueDesc,
           m.FuelMarkupValue, m.FuelReferenceID, m.IsCurrent
      FROM inventory.FuelMarkup m
      JOIN faster.IXLATOFuelMarkupType mt ON mt.FuelMarkupTypeID = m.FuelMarkupTypeID
      JOIN faster.IXLATOFuelMarkupValue mv ON mv.FuelMarkupValueID = m.FuelMarkupValueID
     WHERE (p_FuelMarkupID IS NULL OR m.FuelMarkupID = p_FuelMarkupID)
     ORDER BY m.FuelMarkupID;
END //

CREATE PROCEDURE FuelCurrentMarkupGet(IN p_FuelID INT, IN p_FuelMarkupTypeDesc VARCHAR(50))
BEGIN
    SELECT m.FuelMarkupID, m.FuelMarkupTypeID, mt.FuelMarkupTypeDesc, m.FuelMarkupValueID, mv.FuelMarkupValueDesc,
           m.FuelMarkupValue, m.FuelReferenceID, m.IsCurrent
      FROM inventory.FuelMarkup m
      JOIN faster.IXLATOFuelMarkupType mt ON mt.FuelMarkupTypeID = m.FuelMarkupTypeID
      JOIN faster.IXLATOFuelMarkupValue mv ON mv.FuelMarkupValueID = m.FuelMarkupValueID
     WHERE m.IsCurrent = 1 AND mt.FuelMarkupTypeDesc = p_FuelMarkupTypeDesc
       AND (m.FuelReferenceID IS NULL OR p_FuelID IS NULL OR m.FuelReferenceID = p_FuelID)
     ORDER BY m.FuelReferenceID IS NULL, m.FuelMarkupID DESC;
END //

CREATE PROCEDURE FuelMarkupInsert(OUT p_FuelMarkupID INT, IN p_FuelMarkupTypeID INT, IN p_FuelMarkupValueID INT,
    IN p_FuelMarkupAmount DECIMAL(18,5), IN p_FuelReferenceID INT, IN p_IsCurrent BOOLEAN)
BEGIN
    INSERT INTO inventory.FuelMarkup (FuelMarkupTypeID, FuelMarkupValueID, FuelMarkupValue, FuelReferenceID, IsCurrent, ModifiedDate)
    VALUES (p_FuelMarkupTypeID, p_FuelMarkupValueID, p_FuelMarkupAmount, p_FuelReferenceID, COALESCE(p_IsCurrent, 0), UTC_TIMESTAMP());
    SET p_FuelMarkupID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FuelMarkupUpdate(IN p_FuelMarkupID INT, IN p_FuelReferenceID INT, IN p_IsCurrent BOOLEAN)
BEGIN
    UPDATE inventory.FuelMarkup
       SET FuelReferenceID = p_FuelReferenceID, IsCurrent = COALESCE(p_IsCurrent, 0), ModifiedDate = UTC_TIMESTAMP()
     WHERE FuelMarkupID = p_FuelMarkupID;
END //

-- No markup of the type stays current.
CREATE PROCEDURE ClearCurrentGeneralFuelMarkup(IN p_FuelMarkUpTypeID INT, IN p_ModifiedUserID INT)
BEGIN
    UPDATE inventory.FuelMarkup
       SET IsCurrent = 0, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = UTC_TIMESTAMP()
     WHERE FuelMarkupTypeID = p_FuelMarkUpTypeID AND IsCurrent = 1;
END //

DELIMITER ;
