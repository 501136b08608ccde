-- Asset cycles (asset schema): meters and their readings (AssetMeter, AssetMeterTransaction, the
-- begin-FY reset, engine idle hours); the faster.* procedures those classes call. The asset row
-- itself is in 60_asset.sql; the code tables the meters point at are created here only when no
-- earlier file made them (CREATE TABLE IF NOT EXISTS).

-- ---------------------------------------------------------------------------------------------
-- Code tables a meter refers to (faster schema), when no earlier file made them
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS IXLATOMeterSource (
    MeterSourceID INT NOT NULL PRIMARY KEY,
    SourceDesc VARCHAR(50) NOT NULL
);

INSERT IGNORE INTO TLMeterType (MeterTypeID, MeterDesc, MaxLimit) VALUES (1, 'Odometer', 5000), (2, 'Hours', 500);
-- The sources of MeterSource (001 Common/MeterSource.cs).
INSERT IGNORE INTO IXLATOMeterSource (MeterSourceID, SourceDesc) VALUES
    (1, 'Asset Meter'), (2, 'Fuel'), (3, 'Work Order'), (4, 'Repair'), (5, 'GPS'), (6, 'TWS'), (7, 'Motor Pool'),
    (8, 'Meter Import'), (9, 'Portal'), (10, 'Org Utilization'), (11, 'Manual');

-- ---------------------------------------------------------------------------------------------
-- Meters, their readings, engine idle hours
-- ---------------------------------------------------------------------------------------------
USE asset;

CREATE TABLE Meter (
    MeterID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    MeterTypeID INT NOT NULL,
    ActualReading INT NOT NULL DEFAULT 0,
    AcquireReading INT NOT NULL DEFAULT 0,
    Digit INT NOT NULL DEFAULT 6,
    LifeExpectancy INT NOT NULL DEFAULT 0,
    `Offset` INT NOT NULL DEFAULT 0,
    BeginFYReading INT NOT NULL DEFAULT 0,
    IsActive BOOLEAN NOT NULL DEFAULT 1,
    IsRequiredWorkOrder BOOLEAN NOT NULL DEFAULT 0,
    IsRequiredFuel BOOLEAN NOT NULL DEFAULT 0,
    IsRequiredTelematics BOOLEAN NOT NULL DEFAULT 0,
    ValidateOnImport BOOLEAN NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    UNIQUE KEY UX_Meter_AssetType (AssetID, MeterTypeID),
    CONSTRAINT FK_Meter_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE MeterTransaction (
    MeterTransactionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MeterID INT NOT NULL,
    MeterSourceID INT NOT NULL,
    Reading INT NOT NULL,
    TransactionDate DATETIME NOT NULL,
    IsValid BOOLEAN NOT NULL DEFAULT 1,
    IsOverride BOOLEAN NOT NULL DEFAULT 0,
    IsActive BOOLEAN NOT NULL DEFAULT 1,
    DepartmentID INT NOT NULL,
    `Offset` INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    KEY IX_MeterTransaction_MeterDate (MeterID, TransactionDate),
    CONSTRAINT FK_MeterTransaction_Meter FOREIGN KEY (MeterID) REFERENCES asset.Meter (MeterID) ON DELETE CASCADE
);

CREATE TABLE EngineIdleHours (
    EngineIdleHoursID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    IdleHoursDate DATETIME NOT NULL,
    IdleHours DECIMAL(18,5) NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_EngineIdleHours_AssetDate (AssetID, IdleHoursDate),
    CONSTRAINT FK_EngineIdleHours_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

DELIMITER //

-- Sets every meter's begin-FY reading to its actual reading, for the assets whose shop is in the
-- time zone (the fiscal year starts at midnight of that zone).
CREATE PROCEDURE BeginFYReadingUpdate(IN p_TimeZoneID INT)
BEGIN
    UPDATE asset.Meter m
      JOIN asset.Asset a ON a.AssetID = m.AssetID
      JOIN faster.TLMaintShop s ON s.MaintShop = a.AssetShop
       SET m.BeginFYReading = m.ActualReading
     WHERE s.TimeZoneID = p_TimeZoneID;
END //

-- A row when the asset already has idle hours for that day.
CREATE PROCEDURE EngineIdleHoursExists(IN p_AssetID INT, IN p_IdleHoursDate DATETIME)
BEGIN
    SELECT EngineIdleHoursID FROM asset.EngineIdleHours
     WHERE AssetID = p_AssetID AND IdleHoursDate = p_IdleHoursDate;
END //

DELIMITER ;

USE faster;

DELIMITER //

-- Meters by ID; by asset (with meter type, repair action, active flag or a comma-separated list
-- of meter descriptions); by asset number, organization and meter description; or those of a
-- work order's asset. The life, year and fleet to date figures count from the acquire and
-- begin-FY readings, offsets included.
CREATE PROCEDURE AssetMeterGet(
    IN p_MeterID INT, IN p_AssetID INT, IN p_MeterTypeID INT, IN p_RepairGroupComponentActionID INT,
    IN p_AssetNumber VARCHAR(20), IN p_Organization VARCHAR(3), IN p_MeterDesc VARCHAR(50), IN p_IsActive BOOLEAN,
    IN p_CommaSeparatedMeterDescs VARCHAR(4000), IN p_DocumentID INT)
BEGIN
    SELECT m.MeterID, t.MeterDesc, COALESCE(d.DepartmentID, 0) AS DepartmentID, m.IsRequiredFuel, m.AssetID,
           m.MeterTypeID, m.ActualReading, m.AcquireReading, m.Digit, t.MaxLimit, m.LifeExpectancy, m.`Offset`,
           m.BeginFYReading, m.ActualReading + m.`Offset` - m.AcquireReading AS LifeToDate,
           m.ActualReading + m.`Offset` AS FleetToDate, m.ActualReading - m.BeginFYReading AS YearToDate,
           m.IsActive, m.CreatedDate, m.ModifiedDate, m.CreatedUserID, m.ModifiedUserID,
           a.AssetDepartment, COALESCE(t.RepairGroupComponentActionID, 0) AS RepairGroupComponentActionID,
           m.IsRequiredWorkOrder, m.IsRequiredTelematics, m.ValidateOnImport, a.AssetNumber, a.AssetOrganization
      FROM asset.Meter m
      JOIN asset.Asset a ON a.AssetID = m.AssetID
      JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
     WHERE (p_MeterID IS NULL OR m.MeterID = p_MeterID)
       AND (p_AssetID IS NULL OR m.AssetID = p_AssetID)
       AND (p_MeterTypeID IS NULL OR m.MeterTypeID = p_MeterTypeID)
       AND (p_RepairGroupComponentActionID IS NULL OR t.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber)
       AND (p_Organization IS NULL OR a.AssetOrganization = p_Organization)
       AND (p_MeterDesc IS NULL OR t.MeterDesc = p_MeterDesc)
       AND (p_IsActive IS NULL OR m.IsActive = p_IsActive)
       AND (p_CommaSeparatedMeterDescs IS NULL OR FIND_IN_SET(t.MeterDesc, p_CommaSeparatedMeterDescs) > 0)
       AND (p_DocumentID IS NULL OR m.AssetID = (SELECT w.AssetID FROM maint.WorkOrder w WHERE w.DocumentID = p_DocumentID))
     ORDER BY m.AssetID, t.MeterDesc;
END //

-- The meter of that type on the asset, if any (no row when there is none).
CREATE PROCEDURE AssetMeterIsExists(IN p_AssetID INT, IN p_MeterTypeID INT)
BEGIN
    SELECT MeterID FROM asset.Meter WHERE AssetID = p_AssetID AND MeterTypeID = p_MeterTypeID;
END //

CREATE PROCEDURE AssetMeterCountByAssetID(IN p_AssetID INT)
BEGIN
    SELECT COUNT(*) AS AssetMeterCount FROM asset.Meter WHERE AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetMeterInsert(
    OUT p_MeterID INT, IN p_AssetID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_MeterTypeID INT,
    IN p_ActualReading INT, IN p_AcquireReading INT, IN p_Digit INT, IN p_LifeExpectancy INT, IN p_Offset INT,
    IN p_BeginFYReading INT, IN p_IsActive BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_ContextInfo VARCHAR(100), IN p_IsRequiredWorkOrder BOOLEAN, IN p_IsRequiredFuel BOOLEAN,
    IN p_IsRequiredTelematics BOOLEAN, IN p_ValidateOnImport BOOLEAN)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_MeterID = (SELECT COALESCE(MAX(MeterID), 0) + 1 FROM asset.Meter);
    INSERT INTO asset.Meter (MeterID, AssetID, MeterTypeID, ActualReading, AcquireReading, Digit, LifeExpectancy, `Offset`,
        BeginFYReading, IsActive, IsRequiredWorkOrder, IsRequiredFuel, IsRequiredTelematics, ValidateOnImport,
        CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID)
    VALUES (p_MeterID, p_AssetID, p_MeterTypeID, COALESCE(p_ActualReading, 0), COALESCE(p_AcquireReading, 0),
        COALESCE(p_Digit, 6), COALESCE(p_LifeExpectancy, 0), COALESCE(p_Offset, 0), COALESCE(p_BeginFYReading, 0),
        COALESCE(p_IsActive, 1), COALESCE(p_IsRequiredWorkOrder, 0), COALESCE(p_IsRequiredFuel, 0),
        COALESCE(p_IsRequiredTelematics, 0), COALESCE(p_ValidateOnImport, 0),
        p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
END //

CREATE PROCEDURE AssetMeterUpdate(
    IN p_MeterID INT, IN p_MeterTypeID INT, IN p_ActualReading INT, IN p_AcquireReading INT, IN p_Digit INT,
    IN p_LifeExpectancy INT, IN p_Offset INT, IN p_BeginFYReading INT, IN p_IsActive BOOLEAN, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(100), IN p_IsRequiredWorkOrder BOOLEAN,
    IN p_IsRequiredFuel BOOLEAN, IN p_IsRequiredTelematics BOOLEAN, IN p_ValidateOnImport BOOLEAN)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.Meter
       SET MeterTypeID = p_MeterTypeID, ActualReading = COALESCE(p_ActualReading, 0),
           AcquireReading = COALESCE(p_AcquireReading, 0), Digit = COALESCE(p_Digit, 6),
           LifeExpectancy = COALESCE(p_LifeExpectancy, 0), `Offset` = COALESCE(p_Offset, 0),
           BeginFYReading = COALESCE(p_BeginFYReading, 0), IsActive = COALESCE(p_IsActive, 1),
           IsRequiredWorkOrder = COALESCE(p_IsRequiredWorkOrder, 0), IsRequiredFuel = COALESCE(p_IsRequiredFuel, 0),
           IsRequiredTelematics = COALESCE(p_IsRequiredTelematics, 0), ValidateOnImport = COALESCE(p_ValidateOnImport, 0),
           ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE MeterID = p_MeterID;
END //

-- The meter goes with its readings (cascade, so only the meter counts as affected; the delete is
-- refused earlier while a reading is referenced).
CREATE PROCEDURE AssetMeterDelete(IN p_MeterID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.Meter WHERE MeterID = p_MeterID;
END //

-- A row when a reading of the meter is referenced from elsewhere.
CREATE PROCEDURE AssetMeterIsInUse(IN p_MeterID INT)
BEGIN
    SELECT t.MeterTransactionID FROM asset.MeterTransaction t WHERE t.MeterID = p_MeterID AND t.MeterSourceID <> 1 LIMIT 1;
END //

-- ---------------------------------------------------------------------------------------------
-- Readings (AssetMeterTransaction, AssetMeterTransactionInfo(List))
-- ---------------------------------------------------------------------------------------------

-- Readings by ID, or of a meter in date order (newest first on p_Descending), optionally only
-- those before a date; with the source and the names of the users who made and changed them.
CREATE PROCEDURE AssetMeterTransactionGet(
    IN p_MeterTransactionID INT, IN p_MeterID INT, IN p_Descending BOOLEAN, IN p_TransactionDate DATETIME,
    IN p_CheckBeforeTransactionDate BOOLEAN)
BEGIN
    SELECT t.MeterTransactionID, t.MeterID, t.MeterSourceID, t.Reading, t.TransactionDate, t.IsValid, t.IsOverride,
           t.IsActive, t.DepartmentID, t.`Offset`, t.CreatedDate, t.ModifiedDate, t.CreatedUserID, t.ModifiedUserID,
           s.SourceDesc, CONCAT_WS(' ', cp.FirstName, cp.LastName) AS CreatedFullName,
           CONCAT_WS(' ', mp.FirstName, mp.LastName) AS ModifiedFullName
      FROM asset.MeterTransaction t
      LEFT JOIN faster.IXLATOMeterSource s ON s.MeterSourceID = t.MeterSourceID
      LEFT JOIN security.Users cu ON cu.UserID = t.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = t.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE (p_MeterTransactionID IS NULL OR t.MeterTransactionID = p_MeterTransactionID)
       AND (p_MeterID IS NULL OR t.MeterID = p_MeterID)
       AND (COALESCE(p_CheckBeforeTransactionDate, 0) = 0 OR p_TransactionDate IS NULL OR t.TransactionDate < p_TransactionDate)
     ORDER BY CASE WHEN COALESCE(p_Descending, 0) = 1 THEN t.TransactionDate END DESC,
              t.TransactionDate, t.MeterTransactionID;
END //

-- The reading with that ID, or else the meter's latest reading.
CREATE PROCEDURE AssetMeterTransactionLastGet(IN p_MeterTransactionID INT, IN p_MeterID INT)
BEGIN
    SELECT t.MeterTransactionID, t.MeterID, t.MeterSourceID, t.Reading, t.TransactionDate, t.IsValid, t.IsOverride,
           t.IsActive, t.DepartmentID, t.`Offset`, t.CreatedDate, t.ModifiedDate, t.CreatedUserID, t.ModifiedUserID,
           s.SourceDesc, CONCAT_WS(' ', cp.FirstName, cp.LastName) AS CreatedFullName,
           CONCAT_WS(' ', mp.FirstName, mp.LastName) AS ModifiedFullName
      FROM asset.MeterTransaction t
      LEFT JOIN faster.IXLATOMeterSource s ON s.MeterSourceID = t.MeterSourceID
      LEFT JOIN security.Users cu ON cu.UserID = t.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = t.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE (p_MeterTransactionID IS NOT NULL AND t.MeterTransactionID = p_MeterTransactionID)
        OR (p_MeterTransactionID IS NULL AND t.MeterID = p_MeterID)
     ORDER BY t.TransactionDate DESC, t.MeterTransactionID DESC
     LIMIT 1;
END //

-- The meter's first (acquire) reading.
CREATE PROCEDURE AssetMeterTransactionFirstGet(IN p_MeterID INT)
BEGIN
    SELECT t.MeterTransactionID, t.MeterID, t.MeterSourceID, t.Reading, t.TransactionDate, t.IsValid, t.IsOverride,
           t.IsActive, t.DepartmentID, t.`Offset`, t.CreatedDate, t.ModifiedDate, t.CreatedUserID, t.ModifiedUserID,
           s.SourceDesc, CONCAT_WS(' ', cp.FirstName, cp.LastName) AS CreatedFullName,
           CONCAT_WS(' ', mp.FirstName, mp.LastName) AS ModifiedFullName
      FROM asset.MeterTransaction t
      LEFT JOIN faster.IXLATOMeterSource s ON s.MeterSourceID = t.MeterSourceID
      LEFT JOIN security.Users cu ON cu.UserID = t.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = t.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE t.MeterID = p_MeterID
     ORDER BY t.TransactionDate, t.MeterTransactionID
     LIMIT 1;
END //

-- The valid reading of the meter just before the date, leaving out the reading being edited.
CREATE PROCEDURE AssetMeterTransactionPreviousGet(IN p_MeterTransactionID INT, IN p_MeterID INT, IN p_TransactionDate DATETIME)
BEGIN
    SELECT t.MeterTransactionID, t.MeterID, t.MeterSourceID, t.Reading, t.TransactionDate, t.IsValid, t.IsOverride,
           t.IsActive, t.DepartmentID, t.`Offset`, t.CreatedDate, t.ModifiedDate, t.CreatedUserID, t.ModifiedUserID,
           s.SourceDesc, CONCAT_WS(' ', cp.FirstName, cp.LastName) AS CreatedFullName,
           CONCAT_WS(' ', mp.FirstName, mp.LastName) AS ModifiedFullName
      FROM asset.MeterTransaction t
      LEFT JOIN faster.IXLATOMeterSource s ON s.MeterSourceID = t.MeterSourceID
      LEFT JOIN security.Users cu ON cu.UserID = t.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = t.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE t.MeterID = p_MeterID AND t.IsValid = 1 AND t.IsActive = 1
       AND (p_MeterTransactionID IS NULL OR t.MeterTransactionID <> p_MeterTransactionID)
       AND t.TransactionDate < p_TransactionDate
     ORDER BY t.TransactionDate DESC, t.MeterTransactionID DESC
     LIMIT 1;
END //

-- The valid reading of the meter just after the date, leaving out the reading being edited.
CREATE PROCEDURE AssetMeterTransactionNextGet(IN p_MeterTransactionID INT, IN p_MeterID INT, IN p_TransactionDate DATETIME)
BEGIN
    SELECT t.MeterTransactionID, t.MeterID, t.MeterSourceID, t.Reading, t.TransactionDate, t.IsValid, t.IsOverride,
           t.IsActive, t.DepartmentID, t.`Offset`, t.CreatedDate, t.ModifiedDate, t.CreatedUserID, t.ModifiedUserID,
           s.SourceDesc, CONCAT_WS(' ', cp.FirstName, cp.LastName) AS CreatedFullName,
           CONCAT_WS(' ', mp.FirstName, mp.LastName) AS ModifiedFullName
      FROM asset.MeterTransaction t
      LEFT JOIN faster.IXLATOMeterSource s ON s.MeterSourceID = t.MeterSourceID
      LEFT JOIN security.Users cu ON cu.UserID = t.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = t.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE t.MeterID = p_MeterID AND t.IsValid = 1 AND t.IsActive = 1
       AND (p_MeterTransactionID IS NULL OR t.MeterTransactionID <> p_MeterTransactionID)
       AND t.TransactionDate > p_TransactionDate
     ORDER BY t.TransactionDate, t.MeterTransactionID
     LIMIT 1;
END //

-- A row when the meter already has a reading at that date and time.
CREATE PROCEDURE AssetMeterTransactionIsExists(IN p_MeterID INT, IN p_TransactionDate DATETIME)
BEGIN
    SELECT MeterTransactionID FROM asset.MeterTransaction
     WHERE MeterID = p_MeterID AND TransactionDate = p_TransactionDate AND IsActive = 1
     LIMIT 1;
END //

-- The reading of the meter's latest valid transaction.
CREATE PROCEDURE AssetMeterMostRecentValidReadingGet(IN p_MeterID INT)
BEGIN
    SELECT Reading FROM asset.MeterTransaction
     WHERE MeterID = p_MeterID AND IsValid = 1 AND IsActive = 1
     ORDER BY TransactionDate DESC, MeterTransactionID DESC
     LIMIT 1;
END //

CREATE PROCEDURE AssetMeterTransactionInsert(
    IN p_Offset INT, IN p_MeterID INT, IN p_MeterSourceID INT, IN p_Reading INT, IN p_TransactionDate DATETIME,
    IN p_IsValid BOOLEAN, IN p_IsOverride BOOLEAN, IN p_DepartmentID INT, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(100), OUT p_MeterTransactionID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_MeterTransactionID = (SELECT COALESCE(MAX(MeterTransactionID), 0) + 1 FROM asset.MeterTransaction);
    INSERT INTO asset.MeterTransaction (MeterTransactionID, MeterID, MeterSourceID, Reading, TransactionDate, IsValid,
        IsOverride, DepartmentID, `Offset`, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID)
    VALUES (p_MeterTransactionID, p_MeterID, p_MeterSourceID, p_Reading, p_TransactionDate, COALESCE(p_IsValid, 1),
        COALESCE(p_IsOverride, 0), p_DepartmentID, COALESCE(p_Offset, 0), p_CreatedDate, COALESCE(p_CreatedUserID, 0),
        p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
END //

CREATE PROCEDURE AssetMeterTransactionUpdate(
    IN p_MeterTransactionID INT, IN p_Offset INT, IN p_MeterID INT, IN p_MeterSourceID INT, IN p_Reading INT,
    IN p_TransactionDate DATETIME, IN p_IsValid BOOLEAN, IN p_IsOverride BOOLEAN, IN p_DepartmentID INT,
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.MeterTransaction
       SET `Offset` = COALESCE(p_Offset, 0), MeterID = p_MeterID, MeterSourceID = p_MeterSourceID, Reading = p_Reading,
           TransactionDate = p_TransactionDate, IsValid = COALESCE(p_IsValid, 1), IsOverride = COALESCE(p_IsOverride, 0),
           DepartmentID = p_DepartmentID, ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE MeterTransactionID = p_MeterTransactionID;
END //

-- ---------------------------------------------------------------------------------------------
-- Engine idle hours (AssetEngineIdleHours)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE AssetEngineIdleHoursInsert(
    IN p_AssetID INT, IN p_IdleHoursDate DATETIME, IN p_IdleHours DECIMAL(18,5), IN p_CreatedUserID INT,
    IN p_ContextInfo VARCHAR(100))
BEGIN
    INSERT INTO asset.EngineIdleHours (AssetID, IdleHoursDate, IdleHours, CreatedUserID, CreatedDate)
    VALUES (p_AssetID, p_IdleHoursDate, p_IdleHours, COALESCE(p_CreatedUserID, 0), UTC_TIMESTAMP());
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- PM schedules (AssetPm, Pm with its date, meter and fuel cycles, AssetPmCyclesInfoList)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS IXLATODateCycle (
    DateCycleID INT NOT NULL PRIMARY KEY,
    DateCycleDesc VARCHAR(50) NOT NULL
);

-- The date cycles of PmCycle (001 Common/PMCycle.cs).
INSERT IGNORE INTO IXLATODateCycle (DateCycleID, DateCycleDesc) VALUES
    (1001, 'Months'), (1002, 'Days'), (1003, 'Years'), (1004, 'Weeks'), (1005, 'Annual Date'), (1006, 'Monthly Date');

USE asset;

CREATE TABLE Pm (
    AssetPmID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    Pm VARCHAR(1) NOT NULL,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_AssetPm_AssetPm (AssetID, Pm),
    CONSTRAINT FK_AssetPm_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE PmMeterCycle (
    AssetPmID INT NOT NULL,
    AssetMeterID INT NOT NULL,
    PmMeterLength INT NOT NULL,
    PmMeterPrevious INT NULL,
    PmMeterNext INT NULL,
    PRIMARY KEY (AssetPmID, AssetMeterID),
    CONSTRAINT FK_AssetPmMeterCycle_AssetPm FOREIGN KEY (AssetPmID) REFERENCES asset.Pm (AssetPmID) ON DELETE CASCADE
);

CREATE TABLE PmDateCycle (
    AssetPmID INT NOT NULL,
    DateCycleID INT NOT NULL,
    PmDateLength INT NOT NULL,
    PmDatePreviousDate DATETIME NULL,
    PmDateNextDate DATETIME NULL,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (AssetPmID, DateCycleID),
    CONSTRAINT FK_AssetPmDateCycle_AssetPm FOREIGN KEY (AssetPmID) REFERENCES asset.Pm (AssetPmID) ON DELETE CASCADE
);

CREATE TABLE PmFuelCycle (
    AssetPmID INT NOT NULL,
    FuelID INT NOT NULL,
    PmFuelLength INT NOT NULL,
    PmFuelPrevious INT NULL,
    PmFuelNext INT NULL,
    IsPmFuelCycleDue BOOLEAN NOT NULL DEFAULT 0,
    PRIMARY KEY (AssetPmID, FuelID),
    CONSTRAINT FK_AssetPmFuelCycle_AssetPm FOREIGN KEY (AssetPmID) REFERENCES asset.Pm (AssetPmID) ON DELETE CASCADE
);

DELIMITER //

-- The fuel an asset has used: the quantity of its fuel transactions of that fuel (a fuel cycle's
-- previous and next due count on this scale, as a meter cycle's count on the meter's reading).
CREATE FUNCTION FuelUsed(p_AssetID INT, p_FuelID INT) RETURNS DECIMAL(18,3)
READS SQL DATA
BEGIN
    RETURN (SELECT COALESCE(SUM(ft.Qty), 0) FROM inventory.FuelTransaction ft
             WHERE ft.AssetID = p_AssetID AND ft.FuelID = p_FuelID);
END //

-- The description of a PM type: the component of its PM repair code (group PM), else "PM x".
CREATE FUNCTION PmDesc(p_Pm VARCHAR(1)) RETURNS VARCHAR(255)
READS SQL DATA
BEGIN
    RETURN COALESCE((SELECT MIN(gca.ComponentDesc) FROM maint.vRepairGroupComponentAction gca
                      WHERE gca.`Group` = 'PM' AND gca.Component = p_Pm), CONCAT('PM ', p_Pm));
END //

DELIMITER ;

-- Every cycle of every PM schedule with what is left until it is due: meter units from the
-- meter's actual reading, days from today (UTC), fuel from the fuel the asset has used. A cycle is
-- due when nothing is left; a fuel cycle also when it was flagged due (IsPmFuelCycleDue, set as
-- fuelings are posted). CycleTypeID is the meter, date cycle or fuel; CycleCode the meter type,
-- date cycle or fuel code.
CREATE OR REPLACE VIEW vAssetPmCycle AS
SELECT p.AssetPmID, p.AssetID, p.Pm, 'Meter' AS CycleKind, m.MeterID AS CycleTypeID, t.MeterDesc AS CycleTypeDesc,
       CAST(t.MeterTypeID AS CHAR) AS CycleCode, c.PmMeterLength AS CycleLength,
       CAST(c.PmMeterPrevious AS CHAR) AS Previous, CAST(c.PmMeterNext AS CHAR) AS Next,
       CAST(NULL AS DATETIME) AS NextDate, CAST(c.PmMeterNext - m.ActualReading AS DECIMAL(18,3)) AS Remaining,
       (c.PmMeterNext <= m.ActualReading) AS IsDue, 0 AS IsPmFuelCycleDue
  FROM asset.Pm p
  JOIN asset.PmMeterCycle c ON c.AssetPmID = p.AssetPmID
  JOIN asset.Meter m ON m.MeterID = c.AssetMeterID
  JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
UNION ALL
SELECT p.AssetPmID, p.AssetID, p.Pm, 'Date', c.DateCycleID, COALESCE(d.DateCycleDesc, ''), CAST(c.DateCycleID AS CHAR),
       c.PmDateLength, DATE_FORMAT(c.PmDatePreviousDate, '%Y-%m-%d'), DATE_FORMAT(c.PmDateNextDate, '%Y-%m-%d'),
       c.PmDateNextDate, DATEDIFF(c.PmDateNextDate, UTC_TIMESTAMP()), (c.PmDateNextDate <= UTC_TIMESTAMP()), 0
  FROM asset.Pm p
  JOIN asset.PmDateCycle c ON c.AssetPmID = p.AssetPmID
  LEFT JOIN faster.IXLATODateCycle d ON d.DateCycleID = c.DateCycleID
UNION ALL
SELECT p.AssetPmID, p.AssetID, p.Pm, 'Fuel', c.FuelID, 'Fuel', COALESCE(f.Fuel, CAST(c.FuelID AS CHAR)), c.PmFuelLength,
       CAST(c.PmFuelPrevious AS CHAR), CAST(c.PmFuelNext AS CHAR), NULL,
       c.PmFuelNext - asset.FuelUsed(p.AssetID, c.FuelID),
       (c.IsPmFuelCycleDue = 1 OR asset.FuelUsed(p.AssetID, c.FuelID) >= c.PmFuelNext), c.IsPmFuelCycleDue
  FROM asset.Pm p
  JOIN asset.PmFuelCycle c ON c.AssetPmID = p.AssetPmID
  LEFT JOIN faster.TLFuel f ON f.FuelID = c.FuelID;

USE faster;

DELIMITER //

-- PM schedules by ID, or of an asset (one type, or the types up to p_Pm2); only those with a
-- meter cycle on the meter p_AssetMeterID, if given (a meter replacement shifts them); only those
-- of the asset the work order p_DocumentID is for, if given (the PMs that work order completes).
CREATE PROCEDURE AssetPmGet(IN p_AssetPmID INT, IN p_AssetID INT, IN p_Pm VARCHAR(1), IN p_Pm2 VARCHAR(1),
    IN p_AssetMeterID INT, IN p_DocumentID INT)
BEGIN
    SELECT p.AssetPmID, p.AssetID, p.Pm, a.AssetNumber
      FROM asset.Pm p
      JOIN asset.Asset a ON a.AssetID = p.AssetID
     WHERE (p_AssetPmID IS NULL OR p.AssetPmID = p_AssetPmID)
       AND (p_AssetID IS NULL OR p.AssetID = p_AssetID)
       AND (p_Pm IS NULL OR p.Pm = p_Pm OR (p_Pm2 IS NOT NULL AND p_Pm2 <> p_Pm AND p.Pm BETWEEN p_Pm AND p_Pm2))
       AND (p_AssetMeterID IS NULL OR EXISTS (
            SELECT 1 FROM asset.PmMeterCycle c WHERE c.AssetPmID = p.AssetPmID AND c.AssetMeterID = p_AssetMeterID))
       AND (p_DocumentID IS NULL OR p.AssetID IN (SELECT w.AssetID FROM maint.WorkOrder w WHERE w.DocumentID = p_DocumentID))
     ORDER BY p.AssetID, p.Pm;
END //

-- The schedule of that type on the asset, if any (no row when there is none).
CREATE PROCEDURE AssetPmIsExists(IN p_AssetID INT, IN p_Pm VARCHAR(1))
BEGIN
    SELECT AssetPmID FROM asset.Pm WHERE AssetID = p_AssetID AND Pm = p_Pm;
END //

CREATE PROCEDURE AssetPmInsert(OUT p_AssetPmID INT, IN p_AssetID INT, IN p_Pm VARCHAR(1), IN p_ContextInfo VARCHAR(100))
BEGIN
    SET p_AssetPmID = (SELECT COALESCE(MAX(AssetPmID), 0) + 1 FROM asset.Pm);
    INSERT INTO asset.Pm (AssetPmID, AssetID, Pm) VALUES (p_AssetPmID, p_AssetID, p_Pm);
END //

-- A schedule with its first meter cycle (p_PmNext = previous + length).
CREATE PROCEDURE AssetPmWithMeterCycleInsert(
    OUT p_AssetPmID INT, IN p_Pm VARCHAR(1), IN p_AssetID INT, IN p_PmLength INT, IN p_ContextInfo VARCHAR(100),
    IN p_AssetMeterID INT, IN p_PmPrevious INT, IN p_PmNext INT)
BEGIN
    INSERT INTO asset.Pm (AssetID, Pm) VALUES (p_AssetID, p_Pm);
    SET p_AssetPmID = LAST_INSERT_ID();
    INSERT INTO asset.PmMeterCycle (AssetPmID, AssetMeterID, PmMeterLength, PmMeterPrevious, PmMeterNext)
    VALUES (p_AssetPmID, p_AssetMeterID, p_PmLength, p_PmPrevious, p_PmNext);
END //

-- A schedule with its first date cycle.
CREATE PROCEDURE AssetPmWithDateCycleInsert(
    OUT p_AssetPmID INT, IN p_Pm VARCHAR(1), IN p_AssetID INT, IN p_PmLength INT, IN p_ContextInfo VARCHAR(100),
    IN p_DateCycleID INT, IN p_PmDateNextDate DATETIME, IN p_PmDatePreviousDate DATETIME)
BEGIN
    INSERT INTO asset.Pm (AssetID, Pm) VALUES (p_AssetID, p_Pm);
    SET p_AssetPmID = LAST_INSERT_ID();
    INSERT INTO asset.PmDateCycle (AssetPmID, DateCycleID, PmDateLength, PmDatePreviousDate, PmDateNextDate)
    VALUES (p_AssetPmID, p_DateCycleID, p_PmLength, p_PmDatePreviousDate, p_PmDateNextDate);
END //

-- A schedule with its first fuel cycle.
CREATE PROCEDURE AssetPmWithFuelCycleInsert(
    OUT p_AssetPmID INT, IN p_Pm VARCHAR(1), IN p_AssetID INT, IN p_PmLength INT, IN p_ContextInfo VARCHAR(100),
    IN p_FuelID INT, IN p_PmPrevious INT, IN p_PmNext INT, IN p_IsPmFuelCycleDue BOOLEAN)
BEGIN
    INSERT INTO asset.Pm (AssetID, Pm) VALUES (p_AssetID, p_Pm);
    SET p_AssetPmID = LAST_INSERT_ID();
    INSERT INTO asset.PmFuelCycle (AssetPmID, FuelID, PmFuelLength, PmFuelPrevious, PmFuelNext, IsPmFuelCycleDue)
    VALUES (p_AssetPmID, p_FuelID, p_PmLength, p_PmPrevious, p_PmNext, COALESCE(p_IsPmFuelCycleDue, 0));
END //

CREATE PROCEDURE AssetPmUpdate(IN p_AssetPmID INT, IN p_Pm VARCHAR(1), IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.Pm SET Pm = p_Pm, ModifiedDate = UTC_TIMESTAMP() WHERE AssetPmID = p_AssetPmID;
END //

-- The schedule goes with its cycles (cascade, so only the schedule counts as affected).
CREATE PROCEDURE AssetPmDelete(IN p_AssetPmID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.Pm WHERE AssetPmID = p_AssetPmID;
END //

-- Meter cycles of a schedule (or one by meter), or those of an asset's schedules (AssetPmInfo's
-- meter cycle check), with the meter's description.
CREATE PROCEDURE AssetPmMeterCycleGet(IN p_AssetPmID INT, IN p_AssetMeterID INT, IN p_AssetID INT)
BEGIN
    SELECT c.AssetPmID, c.AssetMeterID, c.PmMeterLength, c.PmMeterPrevious, c.PmMeterNext, t.MeterDesc
      FROM asset.PmMeterCycle c
      JOIN asset.Pm p ON p.AssetPmID = c.AssetPmID
      LEFT JOIN asset.Meter m ON m.MeterID = c.AssetMeterID
      LEFT JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
     WHERE (p_AssetPmID IS NULL OR c.AssetPmID = p_AssetPmID)
       AND (p_AssetMeterID IS NULL OR c.AssetMeterID = p_AssetMeterID)
       AND (p_AssetID IS NULL OR p.AssetID = p_AssetID)
     ORDER BY c.AssetPmID, t.MeterDesc;
END //

CREATE PROCEDURE AssetPmMeterCycleIsExists(IN p_AssetPmID INT, IN p_AssetMeterID INT)
BEGIN
    SELECT AssetPmID FROM asset.PmMeterCycle WHERE AssetPmID = p_AssetPmID AND AssetMeterID = p_AssetMeterID;
END //

CREATE PROCEDURE AssetPmMeterCycleInsert(
    IN p_AssetPmID INT, IN p_AssetMeterID INT, IN p_PmLength INT, IN p_PmPrevious INT, IN p_PmNext INT,
    IN p_ContextInfo VARCHAR(100))
BEGIN
    INSERT INTO asset.PmMeterCycle (AssetPmID, AssetMeterID, PmMeterLength, PmMeterPrevious, PmMeterNext)
    VALUES (p_AssetPmID, p_AssetMeterID, p_PmLength, p_PmPrevious, p_PmNext);
END //

CREATE PROCEDURE AssetPmMeterCycleUpdate(
    IN p_AssetPmID INT, IN p_AssetMeterID INT, IN p_PmLength INT, IN p_PmPrevious INT, IN p_PmNext INT,
    IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.PmMeterCycle
       SET PmMeterLength = p_PmLength, PmMeterPrevious = p_PmPrevious, PmMeterNext = p_PmNext
     WHERE AssetPmID = p_AssetPmID AND AssetMeterID = p_AssetMeterID;
END //

CREATE PROCEDURE AssetPmMeterCycleDelete(IN p_AssetPmID INT, IN p_AssetMeterID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.PmMeterCycle WHERE AssetPmID = p_AssetPmID AND AssetMeterID = p_AssetMeterID;
END //

-- Date cycles of a schedule (or one by cycle), or those falling due between p_StartDate and
-- p_EndDate (of one PM type when given; PmDateCycleInfoList), with the cycle's description, the PM
-- type's and the asset with its department and organization.
CREATE PROCEDURE AssetPmDateCycleGet(
    IN p_AssetPmID INT, IN p_DateCycleID INT, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_IsCalendar BOOLEAN,
    IN p_Pm VARCHAR(1))
BEGIN
    SELECT c.AssetPmID, c.DateCycleID, c.PmDateLength, c.PmDatePreviousDate, c.PmDateNextDate,
           COALESCE(d.DateCycleDesc, '') AS DateCycleDesc, c.CreatedDate, c.ModifiedDate, p.Pm, asset.PmDesc(p.Pm) AS PmDesc,
           a.AssetNumber, a.AssetDepartment AS Department, COALESCE(dp.DepartmentDesc, '') AS DepartmentDesc,
           a.AssetOrganization AS Organization, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc
      FROM asset.PmDateCycle c
      JOIN asset.Pm p ON p.AssetPmID = c.AssetPmID
      JOIN asset.Asset a ON a.AssetID = p.AssetID
      LEFT JOIN faster.IXLATODateCycle d ON d.DateCycleID = c.DateCycleID
      LEFT JOIN faster.TLDepartment dp ON dp.Department = a.AssetDepartment
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     WHERE (p_AssetPmID IS NULL OR c.AssetPmID = p_AssetPmID)
       AND (p_DateCycleID IS NULL OR c.DateCycleID = p_DateCycleID)
       AND (p_StartDate IS NULL OR c.PmDateNextDate >= p_StartDate)
       AND (p_EndDate IS NULL OR c.PmDateNextDate <= p_EndDate)
       AND (p_Pm IS NULL OR p.Pm = p_Pm)
     ORDER BY c.AssetPmID, c.DateCycleID;
END //

CREATE PROCEDURE AssetPmDateCycleIsExists(IN p_AssetPmID INT, IN p_DateCycleID INT)
BEGIN
    SELECT AssetPmID FROM asset.PmDateCycle WHERE AssetPmID = p_AssetPmID AND DateCycleID = p_DateCycleID;
END //

CREATE PROCEDURE AssetPmDateCycleInsert(
    IN p_AssetPmID INT, IN p_DateCycleID INT, IN p_PmLength INT, IN p_PmDatePreviousDate DATETIME,
    IN p_PmDateNextDate DATETIME, IN p_ContextInfo VARCHAR(100))
BEGIN
    INSERT INTO asset.PmDateCycle (AssetPmID, DateCycleID, PmDateLength, PmDatePreviousDate, PmDateNextDate)
    VALUES (p_AssetPmID, p_DateCycleID, p_PmLength, p_PmDatePreviousDate, p_PmDateNextDate);
END //

CREATE PROCEDURE AssetPmDateCycleUpdate(
    IN p_AssetPmID INT, IN p_DateCycleID INT, IN p_PmLength INT, IN p_PmDatePreviousDate DATETIME,
    IN p_PmDateNextDate DATETIME, IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.PmDateCycle
       SET PmDateLength = p_PmLength, PmDatePreviousDate = p_PmDatePreviousDate, PmDateNextDate = p_PmDateNextDate,
           ModifiedDate = UTC_TIMESTAMP()
     WHERE AssetPmID = p_AssetPmID AND DateCycleID = p_DateCycleID;
END //

CREATE PROCEDURE AssetPmDateCycleDelete(IN p_AssetPmID INT, IN p_DateCycleID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.PmDateCycle WHERE AssetPmID = p_AssetPmID AND DateCycleID = p_DateCycleID;
END //

-- Fuel cycles of a schedule (or one by fuel, of an asset), with the schedule's asset and the
-- fuel's description.
CREATE PROCEDURE AssetPmFuelCycleGet(IN p_AssetPmID INT, IN p_FuelID INT, IN p_AssetID INT)
BEGIN
    SELECT c.AssetPmID, p.AssetID, c.FuelID, c.PmFuelLength, c.PmFuelPrevious, c.PmFuelNext, c.IsPmFuelCycleDue,
           f.FuelDesc
      FROM asset.PmFuelCycle c
      JOIN asset.Pm p ON p.AssetPmID = c.AssetPmID
      LEFT JOIN faster.TLFuel f ON f.FuelID = c.FuelID
     WHERE (p_AssetPmID IS NULL OR c.AssetPmID = p_AssetPmID)
       AND (p_FuelID IS NULL OR c.FuelID = p_FuelID)
       AND (p_AssetID IS NULL OR p.AssetID = p_AssetID)
     ORDER BY c.AssetPmID, c.FuelID;
END //

-- The cycles of one schedule as the template and incoming-asset copies read them.
CREATE PROCEDURE AssetPmCyclesGetAllByAssetPmID(IN p_AssetPmID INT)
BEGIN
    SELECT v.AssetPmID, v.Pm, v.CycleTypeID AS PmCycleType, v.CycleTypeDesc AS PmCycleTypeDesc,
           v.CycleLength AS PmCycleLength, v.Previous, v.Next, v.IsPmFuelCycleDue
      FROM asset.vAssetPmCycle v
     WHERE v.AssetPmID = p_AssetPmID
     ORDER BY v.CycleKind, v.CycleTypeDesc;
END //

-- A fuel cycle of a schedule (the schedule must be the asset's when an asset is given).
CREATE PROCEDURE AssetPmFuelCycleIsExists(IN p_AssetPmID INT, IN p_AssetID INT, IN p_FuelID INT)
BEGIN
    SELECT c.AssetPmID
      FROM asset.PmFuelCycle c
      JOIN asset.Pm p ON p.AssetPmID = c.AssetPmID
     WHERE c.AssetPmID = p_AssetPmID AND c.FuelID = p_FuelID
       AND (p_AssetID IS NULL OR p.AssetID = p_AssetID);
END //

CREATE PROCEDURE AssetPmFuelCycleInsert(
    IN p_AssetPmID INT, IN p_AssetID INT, IN p_FuelID INT, IN p_PmLength INT, IN p_PmPrevious INT, IN p_PmNext INT,
    IN p_IsPmFuelCycleDue BOOLEAN, IN p_ContextInfo VARCHAR(100))
BEGIN
    INSERT INTO asset.PmFuelCycle (AssetPmID, FuelID, PmFuelLength, PmFuelPrevious, PmFuelNext, IsPmFuelCycleDue)
    VALUES (p_AssetPmID, p_FuelID, p_PmLength, p_PmPrevious, p_PmNext, COALESCE(p_IsPmFuelCycleDue, 0));
END //

-- A rolled-on or edited fuel cycle (its due flag as the fuelings or the PM repair left it),
-- found by its original schedule and fuel when they are given (then moved to the ones sent).
CREATE PROCEDURE AssetPmFuelCycleUpdate(
    IN p_AssetPmID INT, IN p_AssetID INT, IN p_FuelID INT, IN p_PmLength INT, IN p_PmPrevious INT, IN p_PmNext INT,
    IN p_IsPmFuelCycleDue BOOLEAN, IN p_ContextInfo VARCHAR(100), IN p_OriginalAssetPmID INT, IN p_OriginalFuelID INT)
BEGIN
    UPDATE asset.PmFuelCycle
       SET AssetPmID = p_AssetPmID, FuelID = p_FuelID, PmFuelLength = p_PmLength, PmFuelPrevious = p_PmPrevious,
           PmFuelNext = p_PmNext, IsPmFuelCycleDue = COALESCE(p_IsPmFuelCycleDue, 0)
     WHERE AssetPmID = COALESCE(p_OriginalAssetPmID, p_AssetPmID) AND FuelID = COALESCE(p_OriginalFuelID, p_FuelID);
END //

CREATE PROCEDURE AssetPmFuelCycleDelete(IN p_AssetPmID INT, IN p_AssetID INT, IN p_FuelID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.PmFuelCycle WHERE AssetPmID = p_AssetPmID AND FuelID = p_FuelID;
END //

-- The due list of an asset's schedules: each cycle with its previous and next due and what is
-- left until it is due (meter units from the actual reading, days from today, fuel from the fuel
-- used), optionally only one schedule, the types up to p_HierarchyHighestPm, or one kind of cycle.
CREATE PROCEDURE AssetPmCyclesGetAllByAssetID(
    IN p_AssetID INT, IN p_AssetPmID INT, IN p_HierarchyHighestPm VARCHAR(1), IN p_PmCycleTypeDesc VARCHAR(50),
    IN p_UserID INT)
BEGIN
    SELECT v.AssetPmID, v.Pm, v.CycleTypeID AS PmCycleType, v.CycleTypeDesc AS PmCycleTypeDesc,
           v.CycleLength AS PmCycleLength, v.Previous, v.Next,
           CAST(CAST(v.Remaining AS SIGNED) AS CHAR) AS UsageRemainingtillDue, v.IsPmFuelCycleDue
      FROM asset.vAssetPmCycle v
     WHERE v.AssetID = p_AssetID
       AND (p_AssetPmID IS NULL OR v.AssetPmID = p_AssetPmID)
       AND (p_HierarchyHighestPm IS NULL OR v.Pm <= p_HierarchyHighestPm)
       AND (p_PmCycleTypeDesc IS NULL OR v.CycleTypeDesc = p_PmCycleTypeDesc)
     ORDER BY v.Pm, v.CycleTypeDesc;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- PM history (Pm_Hist and its cycle rows): what a closed PM repair moved, so it can be moved back
-- (PmHandler.UpdatePm / BacktrackPm)
-- ---------------------------------------------------------------------------------------------
USE asset;

CREATE TABLE Pm_Hist (
    Pm_HistID INT NOT NULL PRIMARY KEY,
    AssetPmID INT NOT NULL,
    AssetID INT NOT NULL,
    DocumentID INT NOT NULL,
    SeqNo INT NOT NULL DEFAULT 1,
    Pm VARCHAR(1) NOT NULL,
    MaintShopID INT NOT NULL DEFAULT 0,
    UpdateApp VARCHAR(50) NULL,
    IsPmUseCurrent BOOLEAN NOT NULL DEFAULT 0,
    IsPmHierarchical BOOLEAN NOT NULL DEFAULT 0,
    PmHierarchyHighestType VARCHAR(10) NULL,
    PmUpdEarlyLate VARCHAR(20) NULL,
    PmUpdEarlyLateCycle VARCHAR(20) NULL,
    PmCompletionDate DATETIME NULL,
    KEY IX_Pm_Hist_Document (DocumentID, Pm)
);

CREATE TABLE PmDateCycle_Hist (
    Pm_HistID INT NOT NULL,
    DateCycleID INT NOT NULL,
    CycleLength INT NOT NULL,
    PreviousDue DATETIME NULL,
    NextDue DATETIME NULL,
    DoneAt DATETIME NULL,
    PRIMARY KEY (Pm_HistID, DateCycleID),
    CONSTRAINT FK_PmDateCycle_Hist_Pm_Hist FOREIGN KEY (Pm_HistID) REFERENCES asset.Pm_Hist (Pm_HistID) ON DELETE CASCADE
);

CREATE TABLE PmMeterCycle_Hist (
    Pm_HistID INT NOT NULL,
    AssetMeterID INT NOT NULL,
    CycleLength INT NOT NULL,
    PreviousDue INT NULL,
    NextDue INT NULL,
    DoneAt INT NULL,
    PRIMARY KEY (Pm_HistID, AssetMeterID),
    CONSTRAINT FK_PmMeterCycle_Hist_Pm_Hist FOREIGN KEY (Pm_HistID) REFERENCES asset.Pm_Hist (Pm_HistID) ON DELETE CASCADE
);

CREATE TABLE PmFuelCycle_Hist (
    Pm_HistID INT NOT NULL,
    FuelID INT NOT NULL,
    CycleLength INT NOT NULL,
    PreviousDue INT NULL,
    NextDue INT NULL,
    DoneAt INT NULL,
    PRIMARY KEY (Pm_HistID, FuelID),
    CONSTRAINT FK_PmFuelCycle_Hist_Pm_Hist FOREIGN KEY (Pm_HistID) REFERENCES asset.Pm_Hist (Pm_HistID) ON DELETE CASCADE
);

DELIMITER //

-- History rows by ID, of a schedule, or of a work order for one PM type or the types p_Pm to
-- p_Pm2 (optionally one sequence).
CREATE PROCEDURE Pm_HistGet(IN p_Pm_HistID INT, IN p_AssetPmID INT, IN p_DocumentID INT, IN p_Pm VARCHAR(1),
    IN p_Pm2 VARCHAR(1), IN p_SeqNo INT)
BEGIN
    SELECT Pm_HistID, AssetPmID, AssetID, DocumentID, SeqNo, Pm, MaintShopID, UpdateApp, IsPmUseCurrent, IsPmHierarchical,
           PmHierarchyHighestType, PmUpdEarlyLate, PmUpdEarlyLateCycle, PmCompletionDate
      FROM asset.Pm_Hist
     WHERE (p_Pm_HistID IS NULL OR Pm_HistID = p_Pm_HistID)
       AND (p_AssetPmID IS NULL OR AssetPmID = p_AssetPmID)
       AND (p_DocumentID IS NULL OR DocumentID = p_DocumentID)
       AND (p_Pm IS NULL OR Pm BETWEEN p_Pm AND COALESCE(p_Pm2, p_Pm))
       AND (p_SeqNo IS NULL OR SeqNo = p_SeqNo)
     ORDER BY Pm_HistID;
END //

CREATE PROCEDURE Pm_HistInsert(
    OUT p_Pm_HistID INT, IN p_AssetPmID INT, IN p_AssetID INT, IN p_DocumentID INT, IN p_SeqNo INT, IN p_Pm VARCHAR(1),
    IN p_MaintShopID INT, IN p_UpdateApp VARCHAR(50), IN p_IsPmUseCurrent BOOLEAN, IN p_IsPmHierarchical BOOLEAN,
    IN p_PmHierarchyHighestType VARCHAR(10), IN p_PmUpdEarlyLate VARCHAR(20), IN p_PmUpdEarlyLateCycle VARCHAR(20),
    IN p_PmCompletionDate DATETIME)
BEGIN
    SET p_Pm_HistID = (SELECT COALESCE(MAX(Pm_HistID), 0) + 1 FROM asset.Pm_Hist);
    INSERT INTO asset.Pm_Hist (Pm_HistID, AssetPmID, AssetID, DocumentID, SeqNo, Pm, MaintShopID, UpdateApp, IsPmUseCurrent,
        IsPmHierarchical, PmHierarchyHighestType, PmUpdEarlyLate, PmUpdEarlyLateCycle, PmCompletionDate)
    VALUES (p_Pm_HistID, p_AssetPmID, p_AssetID, p_DocumentID, COALESCE(p_SeqNo, 1), p_Pm, COALESCE(p_MaintShopID, 0),
        p_UpdateApp, COALESCE(p_IsPmUseCurrent, 0), COALESCE(p_IsPmHierarchical, 0), p_PmHierarchyHighestType,
        p_PmUpdEarlyLate, p_PmUpdEarlyLateCycle, p_PmCompletionDate);
END //

-- One history row (by ID), or those of a work order for the types p_Pm to p_Pm2, with their cycle
-- rows: each deleted row counts (Pm_Hist checks the history row plus its cycle rows).
CREATE PROCEDURE Pm_HistDelete(IN p_Pm_HistID INT, IN p_DocumentID INT, IN p_Pm VARCHAR(1), IN p_Pm2 VARCHAR(1))
BEGIN
    DELETE c FROM asset.PmDateCycle_Hist c JOIN asset.Pm_Hist h ON h.Pm_HistID = c.Pm_HistID
     WHERE (p_Pm_HistID IS NOT NULL AND h.Pm_HistID = p_Pm_HistID)
        OR (p_Pm_HistID IS NULL AND h.DocumentID = p_DocumentID AND h.Pm BETWEEN p_Pm AND COALESCE(p_Pm2, p_Pm));
    DELETE c FROM asset.PmFuelCycle_Hist c JOIN asset.Pm_Hist h ON h.Pm_HistID = c.Pm_HistID
     WHERE (p_Pm_HistID IS NOT NULL AND h.Pm_HistID = p_Pm_HistID)
        OR (p_Pm_HistID IS NULL AND h.DocumentID = p_DocumentID AND h.Pm BETWEEN p_Pm AND COALESCE(p_Pm2, p_Pm));
    DELETE c FROM asset.PmMeterCycle_Hist c JOIN asset.Pm_Hist h ON h.Pm_HistID = c.Pm_HistID
     WHERE (p_Pm_HistID IS NOT NULL AND h.Pm_HistID = p_Pm_HistID)
        OR (p_Pm_HistID IS NULL AND h.DocumentID = p_DocumentID AND h.Pm BETWEEN p_Pm AND COALESCE(p_Pm2, p_Pm));
    DELETE FROM asset.Pm_Hist
     WHERE (p_Pm_HistID IS NOT NULL AND Pm_HistID = p_Pm_HistID)
        OR (p_Pm_HistID IS NULL AND DocumentID = p_DocumentID AND Pm BETWEEN p_Pm AND COALESCE(p_Pm2, p_Pm));
END //

CREATE PROCEDURE PmDateCycle_HistGet(IN p_Pm_HistID INT)
BEGIN
    SELECT Pm_HistID, DateCycleID, CycleLength, PreviousDue, NextDue, DoneAt FROM asset.PmDateCycle_Hist
     WHERE Pm_HistID = p_Pm_HistID ORDER BY DateCycleID;
END //

CREATE PROCEDURE PmDateCycle_HistInsert(IN p_Pm_HistID INT, IN p_DateCycleID INT, IN p_CycleLength INT,
    IN p_PreviousDue DATETIME, IN p_NextDue DATETIME, IN p_DoneAt DATETIME)
BEGIN
    INSERT INTO asset.PmDateCycle_Hist (Pm_HistID, DateCycleID, CycleLength, PreviousDue, NextDue, DoneAt)
    VALUES (p_Pm_HistID, p_DateCycleID, p_CycleLength, p_PreviousDue, p_NextDue, p_DoneAt);
END //

CREATE PROCEDURE PmMeterCycle_HistGet(IN p_Pm_HistID INT)
BEGIN
    SELECT Pm_HistID, AssetMeterID, CycleLength, PreviousDue, NextDue, DoneAt FROM asset.PmMeterCycle_Hist
     WHERE Pm_HistID = p_Pm_HistID ORDER BY AssetMeterID;
END //

CREATE PROCEDURE PmMeterCycle_HistInsert(IN p_Pm_HistID INT, IN p_AssetMeterID INT, IN p_CycleLength INT,
    IN p_PreviousDue INT, IN p_NextDue INT, IN p_DoneAt INT)
BEGIN
    INSERT INTO asset.PmMeterCycle_Hist (Pm_HistID, AssetMeterID, CycleLength, PreviousDue, NextDue, DoneAt)
    VALUES (p_Pm_HistID, p_AssetMeterID, p_CycleLength, p_PreviousDue, p_NextDue, p_DoneAt);
END //

CREATE PROCEDURE PmFuelCycle_HistGet(IN p_Pm_HistID INT)
BEGIN
    SELECT Pm_HistID, FuelID, CycleLength, PreviousDue, NextDue, DoneAt FROM asset.PmFuelCycle_Hist
     WHERE Pm_HistID = p_Pm_HistID ORDER BY FuelID;
END //

CREATE PROCEDURE PmFuelCycle_HistInsert(IN p_Pm_HistID INT, IN p_FuelID INT, IN p_CycleLength INT,
    IN p_PreviousDue INT, IN p_NextDue INT, IN p_DoneAt INT)
BEGIN
    INSERT INTO asset.PmFuelCycle_Hist (Pm_HistID, FuelID, CycleLength, PreviousDue, NextDue, DoneAt)
    VALUES (p_Pm_HistID, p_FuelID, p_CycleLength, p_PreviousDue, p_NextDue, p_DoneAt);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- SA schedules (AssetSa: one service action on an asset with its date, fuel or meter cycle)
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS TLSa (
    SaID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Sa VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    IsUseCurrent BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLSa_Sa (Sa)
);

INSERT IGNORE INTO TLSa (SaID, Sa) VALUES (1, 'Tire rotation'), (2, 'Battery replacement');

USE asset;

CREATE TABLE Sa (
    AssetSaID INT NOT NULL PRIMARY KEY,
    AssetID INT NOT NULL,
    SaID INT NOT NULL,
    UNIQUE KEY UX_Sa_AssetSa (AssetID, SaID),
    CONSTRAINT FK_Sa_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE SaMeterCycle (
    AssetSaID INT NOT NULL PRIMARY KEY,
    AssetMeterID INT NOT NULL,
    SaMeterLength INT NOT NULL,
    SaMeterPrevious INT NULL,
    SaMeterNext INT NULL,
    CONSTRAINT FK_SaMeterCycle_Sa FOREIGN KEY (AssetSaID) REFERENCES asset.Sa (AssetSaID) ON DELETE CASCADE
);

CREATE TABLE SaFuelCycle (
    AssetSaID INT NOT NULL PRIMARY KEY,
    FuelID INT NOT NULL,
    SaFuelLength INT NOT NULL,
    SaFuelPrevious INT NULL,
    SaFuelNext INT NULL,
    CONSTRAINT FK_SaFuelCycle_Sa FOREIGN KEY (AssetSaID) REFERENCES asset.Sa (AssetSaID) ON DELETE CASCADE
);

CREATE TABLE SaDateCycle (
    AssetSaID INT NOT NULL PRIMARY KEY,
    DateCycleID INT NOT NULL,
    SaDateLength INT NOT NULL,
    SaDatePreviousDate DATETIME NULL,
    SaDateNextDate DATETIME NULL,
    CONSTRAINT FK_SaDateCycle_Sa FOREIGN KEY (AssetSaID) REFERENCES asset.Sa (AssetSaID) ON DELETE CASCADE
);

USE faster;

DELIMITER //

-- The service action already on the asset, if any (no row when there is none).
CREATE PROCEDURE AssetSaIsExists(IN p_AssetID INT, IN p_SaID INT)
BEGIN
    SELECT AssetSaID FROM asset.Sa WHERE AssetID = p_AssetID AND SaID = p_SaID;
END //

CREATE PROCEDURE AssetSaWithMeterCycleInsert(
    OUT p_AssetSaID INT, IN p_AssetID INT, IN p_SaID INT, IN p_SaLength INT, IN p_AssetMeterID INT, IN p_SaPrevious INT,
    IN p_SaNext INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    SET p_AssetSaID = (SELECT COALESCE(MAX(AssetSaID), 0) + 1 FROM asset.Sa);
    INSERT INTO asset.Sa (AssetSaID, AssetID, SaID) VALUES (p_AssetSaID, p_AssetID, p_SaID);
    INSERT INTO asset.SaMeterCycle (AssetSaID, AssetMeterID, SaMeterLength, SaMeterPrevious, SaMeterNext)
    VALUES (p_AssetSaID, p_AssetMeterID, p_SaLength, p_SaPrevious, p_SaNext);
END //

CREATE PROCEDURE AssetSaWithFuelCycleInsert(
    OUT p_AssetSaID INT, IN p_AssetID INT, IN p_SaID INT, IN p_SaLength INT, IN p_FuelID INT, IN p_SaPrevious INT,
    IN p_SaNext INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    SET p_AssetSaID = (SELECT COALESCE(MAX(AssetSaID), 0) + 1 FROM asset.Sa);
    INSERT INTO asset.Sa (AssetSaID, AssetID, SaID) VALUES (p_AssetSaID, p_AssetID, p_SaID);
    INSERT INTO asset.SaFuelCycle (AssetSaID, FuelID, SaFuelLength, SaFuelPrevious, SaFuelNext)
    VALUES (p_AssetSaID, p_FuelID, p_SaLength, p_SaPrevious, p_SaNext);
END //

CREATE PROCEDURE AssetSaWithDateCycleInsert(
    OUT p_AssetSaID INT, IN p_AssetID INT, IN p_SaID INT, IN p_SaLength INT, IN p_DateCycleID INT,
    IN p_SaDatePreviousDate DATETIME, IN p_SaDateNextDate DATETIME, IN p_ContextInfo VARCHAR(100))
BEGIN
    SET p_AssetSaID = (SELECT COALESCE(MAX(AssetSaID), 0) + 1 FROM asset.Sa);
    INSERT INTO asset.Sa (AssetSaID, AssetID, SaID) VALUES (p_AssetSaID, p_AssetID, p_SaID);
    INSERT INTO asset.SaDateCycle (AssetSaID, DateCycleID, SaDateLength, SaDatePreviousDate, SaDateNextDate)
    VALUES (p_AssetSaID, p_DateCycleID, p_SaLength, p_SaDatePreviousDate, p_SaDateNextDate);
END //

CREATE PROCEDURE AssetSaWithMeterCycleUpdate(
    IN p_AssetSaID INT, IN p_SaID INT, IN p_SaLength INT, IN p_AssetMeterID INT, IN p_SaPrevious INT, IN p_SaNext INT,
    IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.Sa SET SaID = p_SaID WHERE AssetSaID = p_AssetSaID;
    UPDATE asset.SaMeterCycle
       SET AssetMeterID = p_AssetMeterID, SaMeterLength = p_SaLength, SaMeterPrevious = p_SaPrevious, SaMeterNext = p_SaNext
     WHERE AssetSaID = p_AssetSaID;
END //

CREATE PROCEDURE AssetSaWithFuelCycleUpdate(
    IN p_AssetSaID INT, IN p_AssetID INT, IN p_SaID INT, IN p_SaLength INT, IN p_FuelID INT, IN p_SaPrevious INT,
    IN p_SaNext INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.Sa SET SaID = p_SaID WHERE AssetSaID = p_AssetSaID;
    UPDATE asset.SaFuelCycle
       SET FuelID = p_FuelID, SaFuelLength = p_SaLength, SaFuelPrevious = p_SaPrevious, SaFuelNext = p_SaNext
     WHERE AssetSaID = p_AssetSaID;
END //

CREATE PROCEDURE AssetSaWithDateCycleUpdate(
    IN p_AssetSaID INT, IN p_SaID INT, IN p_SaLength INT, IN p_DateCycleID INT, IN p_SaDatePreviousDate DATETIME,
    IN p_SaDateNextDate DATETIME, IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.Sa SET SaID = p_SaID WHERE AssetSaID = p_AssetSaID;
    UPDATE asset.SaDateCycle
       SET DateCycleID = p_DateCycleID, SaDateLength = p_SaLength, SaDatePreviousDate = p_SaDatePreviousDate,
           SaDateNextDate = p_SaDateNextDate
     WHERE AssetSaID = p_AssetSaID;
END //

-- The meter cycles of a service action, or of an asset's service actions; only those on the meter
-- p_AssetMeterID, if given (SaMeterCycleList.GetList, when a meter is replaced).
CREATE PROCEDURE AssetSaWithMeterCycleGet(IN p_AssetSaID INT, IN p_AssetID INT, IN p_AssetMeterID INT)
BEGIN
    SELECT s.AssetSaID, s.AssetID, s.SaID, c.AssetMeterID, c.SaMeterLength, c.SaMeterPrevious, c.SaMeterNext, t.MeterDesc, m.MeterTypeID
      FROM asset.Sa s
      JOIN asset.SaMeterCycle c ON c.AssetSaID = s.AssetSaID
      LEFT JOIN asset.Meter m ON m.MeterID = c.AssetMeterID
      LEFT JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
     WHERE (p_AssetSaID IS NULL OR s.AssetSaID = p_AssetSaID)
       AND (p_AssetID IS NULL OR s.AssetID = p_AssetID)
       AND (p_AssetMeterID IS NULL OR c.AssetMeterID = p_AssetMeterID)
     ORDER BY s.AssetSaID;
END //

CREATE PROCEDURE AssetSaWithFuelCycleGet(IN p_AssetSaID INT, IN p_AssetID INT)
BEGIN
    SELECT s.AssetSaID, s.AssetID, s.SaID, c.FuelID, c.SaFuelLength, c.SaFuelPrevious, c.SaFuelNext, NULL AS FuelDesc
      FROM asset.Sa s
      JOIN asset.SaFuelCycle c ON c.AssetSaID = s.AssetSaID
     WHERE (p_AssetSaID IS NULL OR s.AssetSaID = p_AssetSaID)
       AND (p_AssetID IS NULL OR s.AssetID = p_AssetID)
     ORDER BY s.AssetSaID;
END //

CREATE PROCEDURE AssetSaWithDateCycleGet(IN p_AssetSaID INT, IN p_AssetID INT)
BEGIN
    SELECT s.AssetSaID, s.AssetID, s.SaID, c.DateCycleID, c.SaDateLength, c.SaDatePreviousDate, c.SaDateNextDate, d.DateCycleDesc
      FROM asset.Sa s
      JOIN asset.SaDateCycle c ON c.AssetSaID = s.AssetSaID
      LEFT JOIN faster.IXLATODateCycle d ON d.DateCycleID = c.DateCycleID
     WHERE (p_AssetSaID IS NULL OR s.AssetSaID = p_AssetSaID)
       AND (p_AssetID IS NULL OR s.AssetID = p_AssetID)
     ORDER BY s.AssetSaID;
END //

-- The service action goes with its cycle (cascade, so only it counts as affected).
CREATE PROCEDURE AssetSaDelete(IN p_AssetSaID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.Sa WHERE AssetSaID = p_AssetSaID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- PM due list of a work order (RepairInfoList.GetPmDueList): the PM schedules of its asset with a
-- cycle due (meter at or past the next due, date reached, or fuel flagged due), each with the
-- repair code of its type (group PM, component the PM type)
-- ---------------------------------------------------------------------------------------------
USE maint;

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS RepairPmDueGet(IN p_DocumentID INT)
BEGIN
    SELECT MIN(gca.ComponentDesc) AS PmDesc, MIN(gca.RepairGroupComponentActionID) AS RepairGroupComponentActionID
      FROM maint.WorkOrder w
      JOIN asset.Pm p ON p.AssetID = w.AssetID
      JOIN maint.vRepairGroupComponentAction gca ON gca.`Group` = 'PM' AND gca.Component = p.Pm AND gca.IsObsolete = 0
     WHERE w.DocumentID = p_DocumentID
       AND (EXISTS (SELECT 1 FROM asset.PmMeterCycle c JOIN asset.Meter m ON m.MeterID = c.AssetMeterID
                     WHERE c.AssetPmID = p.AssetPmID AND c.PmMeterNext <= m.ActualReading)
         OR EXISTS (SELECT 1 FROM asset.PmDateCycle c WHERE c.AssetPmID = p.AssetPmID AND c.PmDateNextDate <= UTC_TIMESTAMP())
         OR EXISTS (SELECT 1 FROM asset.PmFuelCycle c WHERE c.AssetPmID = p.AssetPmID AND c.IsPmFuelCycleDue = 1))
     GROUP BY p.AssetPmID, p.Pm
     ORDER BY p.Pm;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- SA schedules as the repair close reads them (Sa with its cycles, SaHandler), their history
-- (Sa_Hist and its cycle rows: what a closed SA repair moved, so reopening it can move it back),
-- the SA code table (TLSa) and the SA due list of a work order
-- ---------------------------------------------------------------------------------------------
USE asset;

CREATE TABLE Sa_Hist (
    Sa_HistID INT NOT NULL PRIMARY KEY,
    AssetSaID INT NOT NULL,
    AssetID INT NOT NULL,
    DocumentID INT NOT NULL,
    SaID INT NOT NULL,
    MaintShopID INT NOT NULL DEFAULT 0,
    UpdateApp VARCHAR(50) NULL,
    KEY IX_Sa_Hist_Document (DocumentID, SaID)
);

CREATE TABLE SaDateCycle_Hist (
    Sa_HistID INT NOT NULL,
    DateCycleID INT NOT NULL,
    CycleLength INT NOT NULL,
    PreviousDue DATETIME NULL,
    NextDue DATETIME NULL,
    DoneAt DATETIME NULL,
    PRIMARY KEY (Sa_HistID, DateCycleID),
    CONSTRAINT FK_SaDateCycle_Hist_Sa_Hist FOREIGN KEY (Sa_HistID) REFERENCES asset.Sa_Hist (Sa_HistID) ON DELETE CASCADE
);

CREATE TABLE SaMeterCycle_Hist (
    Sa_HistID INT NOT NULL,
    AssetMeterID INT NOT NULL,
    CycleLength INT NOT NULL,
    PreviousDue INT NULL,
    NextDue INT NULL,
    DoneAt INT NULL,
    PRIMARY KEY (Sa_HistID, AssetMeterID),
    CONSTRAINT FK_SaMeterCycle_Hist_Sa_Hist FOREIGN KEY (Sa_HistID) REFERENCES asset.Sa_Hist (Sa_HistID) ON DELETE CASCADE
);

CREATE TABLE SaFuelCycle_Hist (
    Sa_HistID INT NOT NULL,
    FuelID INT NOT NULL,
    CycleLength INT NOT NULL,
    PreviousDue INT NULL,
    NextDue INT NULL,
    DoneAt INT NULL,
    PRIMARY KEY (Sa_HistID, FuelID),
    CONSTRAINT FK_SaFuelCycle_Hist_Sa_Hist FOREIGN KEY (Sa_HistID) REFERENCES asset.Sa_Hist (Sa_HistID) ON DELETE CASCADE
);

DELIMITER //

-- Cycle updates of a schedule (Sa.Save writes only its cycles).
CREATE PROCEDURE SaMeterCycleUpdate(
    IN p_AssetSaID INT, IN p_AssetMeterID INT, IN p_SaLength INT, IN p_SaPrevious INT, IN p_SaNext INT,
    IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.SaMeterCycle
       SET SaMeterLength = p_SaLength, SaMeterPrevious = p_SaPrevious, SaMeterNext = p_SaNext
     WHERE AssetSaID = p_AssetSaID AND AssetMeterID = p_AssetMeterID;
END //

CREATE PROCEDURE SaDateCycleUpdate(
    IN p_AssetSaID INT, IN p_DateCycleID INT, IN p_SaDatePreviousDate DATETIME, IN p_SaDateNextDate DATETIME,
    IN p_SaLength INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.SaDateCycle
       SET SaDateLength = p_SaLength, SaDatePreviousDate = p_SaDatePreviousDate, SaDateNextDate = p_SaDateNextDate
     WHERE AssetSaID = p_AssetSaID AND DateCycleID = p_DateCycleID;
END //

CREATE PROCEDURE SaFuelCycleUpdate(
    IN p_AssetSaID INT, IN p_AssetID INT, IN p_FuelID INT, IN p_SaLength INT, IN p_SaPrevious INT, IN p_SaNext INT,
    IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.SaFuelCycle
       SET SaFuelLength = p_SaLength, SaFuelPrevious = p_SaPrevious, SaFuelNext = p_SaNext
     WHERE AssetSaID = p_AssetSaID AND FuelID = p_FuelID;
END //

-- History rows by ID, of a schedule, or of a work order (optionally for one SA).
CREATE PROCEDURE Sa_HistGet(IN p_Sa_HistID INT, IN p_AssetSaID INT, IN p_DocumentID INT, IN p_SaID INT)
BEGIN
    SELECT Sa_HistID, AssetSaID, AssetID, DocumentID, SaID, MaintShopID, UpdateApp
      FROM asset.Sa_Hist
     WHERE (p_Sa_HistID IS NULL OR Sa_HistID = p_Sa_HistID)
       AND (p_AssetSaID IS NULL OR AssetSaID = p_AssetSaID)
       AND (p_DocumentID IS NULL OR DocumentID = p_DocumentID)
       AND (p_SaID IS NULL OR SaID = p_SaID)
     ORDER BY Sa_HistID;
END //

CREATE PROCEDURE Sa_HistInsert(
    OUT p_Sa_HistID INT, IN p_AssetSaID INT, IN p_AssetID INT, IN p_DocumentID INT, IN p_SaID INT, IN p_MaintShopID INT,
    IN p_UpdateApp VARCHAR(50))
BEGIN
    SET p_Sa_HistID = (SELECT COALESCE(MAX(Sa_HistID), 0) + 1 FROM asset.Sa_Hist);
    INSERT INTO asset.Sa_Hist (Sa_HistID, AssetSaID, AssetID, DocumentID, SaID, MaintShopID, UpdateApp)
    VALUES (p_Sa_HistID, p_AssetSaID, p_AssetID, p_DocumentID, p_SaID, COALESCE(p_MaintShopID, 0), p_UpdateApp);
END //

-- The history row with its cycle rows: each deleted row counts (Sa_Hist checks the history row
-- plus its cycle rows).
CREATE PROCEDURE Sa_HistDelete(IN p_Sa_HistID INT)
BEGIN
    DELETE FROM asset.SaDateCycle_Hist WHERE Sa_HistID = p_Sa_HistID;
    DELETE FROM asset.SaFuelCycle_Hist WHERE Sa_HistID = p_Sa_HistID;
    DELETE FROM asset.SaMeterCycle_Hist WHERE Sa_HistID = p_Sa_HistID;
    DELETE FROM asset.Sa_Hist WHERE Sa_HistID = p_Sa_HistID;
END //

CREATE PROCEDURE SaDateCycle_HistGet(IN p_Sa_HistID INT)
BEGIN
    SELECT Sa_HistID, DateCycleID, CycleLength, PreviousDue, NextDue, DoneAt FROM asset.SaDateCycle_Hist
     WHERE Sa_HistID = p_Sa_HistID ORDER BY DateCycleID;
END //

CREATE PROCEDURE SaDateCycle_HistInsert(IN p_Sa_HistID INT, IN p_DateCycleID INT, IN p_CycleLength INT,
    IN p_PreviousDue DATETIME, IN p_NextDue DATETIME, IN p_DoneAt DATETIME)
BEGIN
    INSERT INTO asset.SaDateCycle_Hist (Sa_HistID, DateCycleID, CycleLength, PreviousDue, NextDue, DoneAt)
    VALUES (p_Sa_HistID, p_DateCycleID, p_CycleLength, p_PreviousDue, p_NextDue, p_DoneAt);
END //

CREATE PROCEDURE SaMeterCycle_HistGet(IN p_Sa_HistID INT)
BEGIN
    SELECT Sa_HistID, AssetMeterID, CycleLength, PreviousDue, NextDue, DoneAt FROM asset.SaMeterCycle_Hist
     WHERE Sa_HistID = p_Sa_HistID ORDER BY AssetMeterID;
END //

CREATE PROCEDURE SaMeterCycle_HistInsert(IN p_Sa_HistID INT, IN p_AssetMeterID INT, IN p_CycleLength INT,
    IN p_PreviousDue INT, IN p_NextDue INT, IN p_DoneAt INT)
BEGIN
    INSERT INTO asset.SaMeterCycle_Hist (Sa_HistID, AssetMeterID, CycleLength, PreviousDue, NextDue, DoneAt)
    VALUES (p_Sa_HistID, p_AssetMeterID, p_CycleLength, p_PreviousDue, p_NextDue, p_DoneAt);
END //

CREATE PROCEDURE SaFuelCycle_HistGet(IN p_Sa_HistID INT)
BEGIN
    SELECT Sa_HistID, FuelID, CycleLength, PreviousDue, NextDue, DoneAt FROM asset.SaFuelCycle_Hist
     WHERE Sa_HistID = p_Sa_HistID ORDER BY FuelID;
END //

CREATE PROCEDURE SaFuelCycle_HistInsert(IN p_Sa_HistID INT, IN p_FuelID INT, IN p_CycleLength INT,
    IN p_PreviousDue INT, IN p_NextDue INT, IN p_DoneAt INT)
BEGIN
    INSERT INTO asset.SaFuelCycle_Hist (Sa_HistID, FuelID, CycleLength, PreviousDue, NextDue, DoneAt)
    VALUES (p_Sa_HistID, p_FuelID, p_CycleLength, p_PreviousDue, p_NextDue, p_DoneAt);
END //

DELIMITER ;

USE faster;

DELIMITER //

-- Schedules by ID, or the schedule of one SA on an asset.
CREATE PROCEDURE AssetSaGet(IN p_AssetSaID INT, IN p_AssetID INT, IN p_SaID INT)
BEGIN
    SELECT AssetSaID, AssetID, SaID
      FROM asset.Sa
     WHERE (p_AssetSaID IS NULL OR AssetSaID = p_AssetSaID)
       AND (p_AssetID IS NULL OR AssetID = p_AssetID)
       AND (p_SaID IS NULL OR SaID = p_SaID)
     ORDER BY AssetSaID;
END //

-- SA codes by ID or by name (the duplicate check), or all of them, with the code of the repair
-- component tied to the SA.
CREATE PROCEDURE TLSaGet(IN p_SaID INT, IN p_Sa VARCHAR(60))
BEGIN
    SELECT s.SaID, s.Sa, s.IsObsolete, s.IsUseCurrent,
           (SELECT MIN(c.Component) FROM faster.TLRepairComponent c WHERE c.SaID = s.SaID) AS Component
      FROM faster.TLSa s
     WHERE (p_SaID IS NULL OR s.SaID = p_SaID)
       AND (p_Sa IS NULL OR s.Sa = p_Sa)
     ORDER BY s.Sa;
END //

CREATE PROCEDURE TLSaInsert(IN p_Sa VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsUseCurrent BOOLEAN, OUT p_SaID INT)
BEGIN
    INSERT INTO faster.TLSa (Sa, IsObsolete, IsUseCurrent) VALUES (p_Sa, COALESCE(p_IsObsolete, 0), COALESCE(p_IsUseCurrent, 0));
    SET p_SaID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLSaUpdate(IN p_Sa VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsUseCurrent BOOLEAN, IN p_SaID INT)
BEGIN
    UPDATE faster.TLSa SET Sa = p_Sa, IsObsolete = COALESCE(p_IsObsolete, 0), IsUseCurrent = COALESCE(p_IsUseCurrent, 0)
     WHERE SaID = p_SaID;
END //

CREATE PROCEDURE TLSaDelete(IN p_SaID INT)
BEGIN
    DELETE FROM faster.TLSa WHERE SaID = p_SaID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- SA due list of a work order (RepairInfoList.GetSaDueList): the SA schedules of its asset with a
-- meter cycle at or past its next due or a date cycle reached, each with the repair code of group
-- SA whose component is tied to the SA
-- ---------------------------------------------------------------------------------------------
USE maint;

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS RepairSaDueGet(IN p_DocumentID INT)
BEGIN
    SELECT t.Sa, MIN(gca.RepairGroupComponentActionID) AS RepairGroupComponentActionID
      FROM maint.WorkOrder w
      JOIN asset.Sa s ON s.AssetID = w.AssetID
      JOIN faster.TLSa t ON t.SaID = s.SaID
      JOIN maint.vRepairGroupComponentAction gca ON gca.`Group` = 'SA' AND gca.SaID = s.SaID AND gca.IsObsolete = 0
     WHERE w.DocumentID = p_DocumentID
       AND (EXISTS (SELECT 1 FROM asset.SaMeterCycle c JOIN asset.Meter m ON m.MeterID = c.AssetMeterID
                     WHERE c.AssetSaID = s.AssetSaID AND c.SaMeterNext <= m.ActualReading)
         OR EXISTS (SELECT 1 FROM asset.SaDateCycle c WHERE c.AssetSaID = s.AssetSaID AND c.SaDateNextDate <= UTC_TIMESTAMP()))
     GROUP BY s.AssetSaID, t.Sa
     ORDER BY t.Sa;
END //

DELIMITER ;
