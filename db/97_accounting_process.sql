-- Accounting processes: part closeout (ProcessPartCloseout, PartCloseoutInfo(List)),
-- the change of the inventory costing method (ProcessCostingMethodChange) and the vehicle
-- equivalency (VEU) analysis (VeuAnalysisSchedule.PerformAnalysis, VeuAnalysisHistoryInfo(List),
-- VeuAnalysisHistoryDetailsInfoList, BussinessInfoHelper). They work on the stock the inventory
-- transactions hold (db/80_part.sql: open In layers, QtyLeft > 0; under moving average one open
-- average layer with status Completed, 9) and on the assets' meters and labor, and keep what they
-- did in the tables below. Costing methods are numbered as FASTER.Application.Common.CostingMethodType.

USE accounting;

-- ---------------------------------------------------------------------------------------------
-- Part closeout: the stock still held by obsolete parts that have not moved for the closeout days
-- before the closeout date is taken out of inventory (an adjustment Out per layer, type 10) and
-- kept with what it was worth at its cost.
-- ---------------------------------------------------------------------------------------------

CREATE TABLE PartCloseout (
    PartCloseoutID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartCloseoutDays INT NOT NULL,
    TransactionsPriorToDate DATETIME NOT NULL,
    CostingMethod VARCHAR(50) NOT NULL,
    PartsClosed INT NOT NULL DEFAULT 0,
    ClosedValue DECIMAL(18,4) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL
);

CREATE TABLE PartCloseoutPart (
    PartCloseoutPartID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartCloseoutID INT NOT NULL,
    PartID INT NOT NULL,
    Qty DECIMAL(18,4) NOT NULL,
    UnitCost DECIMAL(18,4) NOT NULL,
    Value DECIMAL(18,4) NOT NULL,
    CONSTRAINT FK_PartCloseoutPart_PartCloseout FOREIGN KEY (PartCloseoutID) REFERENCES PartCloseout (PartCloseoutID)
);

DELIMITER //

-- The name of a costing method number, or the number of a costing method given by name or number.
CREATE FUNCTION CostingMethodName(p_CostingMethod INT) RETURNS VARCHAR(50) DETERMINISTIC
RETURN CASE p_CostingMethod WHEN 1 THEN 'FIFO' WHEN 2 THEN 'LIFO' WHEN 3 THEN 'Average' WHEN 4 THEN 'MethodB' WHEN 5 THEN 'MethodC'
                            WHEN 6 THEN 'PerpetualAverageCosting' WHEN 7 THEN 'SpecificUnitCost' WHEN 8 THEN 'StandardCost'
                            ELSE CAST(p_CostingMethod AS CHAR) END //

CREATE FUNCTION CostingMethodNumber(p_CostingMethod VARCHAR(50)) RETURNS INT DETERMINISTIC
RETURN CASE WHEN TRIM(p_CostingMethod) REGEXP '^[0-9]+$' THEN CAST(TRIM(p_CostingMethod) AS INT)
            WHEN TRIM(p_CostingMethod) IN ('FIFO', 'BASIC', 'FIFOLIFO', 'FirstInFirstOut') THEN 1
            WHEN TRIM(p_CostingMethod) = 'LIFO' THEN 2
            WHEN TRIM(p_CostingMethod) IN ('Average', 'MovingAverage', 'AverageCosting') THEN 3
            WHEN TRIM(p_CostingMethod) = 'MethodB' THEN 4 WHEN TRIM(p_CostingMethod) = 'MethodC' THEN 5
            WHEN TRIM(p_CostingMethod) = 'PerpetualAverageCosting' THEN 6 WHEN TRIM(p_CostingMethod) = 'SpecificUnitCost' THEN 7
            WHEN TRIM(p_CostingMethod) = 'StandardCost' THEN 8 END //

-- One closeout, or all of them newest first, with who ran it.
CREATE PROCEDURE PartCloseoutGet(IN p_PartCloseoutID INT)
BEGIN
    SELECT c.PartCloseoutID, c.PartCloseoutDays, c.TransactionsPriorToDate, c.CostingMethod, c.PartsClosed, c.ClosedValue,
           c.CreatedUserID, c.CreatedDate, COALESCE(p.FirstName, u.UserName, '') AS FirstName, COALESCE(p.LastName, '') AS LastName
      FROM accounting.PartCloseout c
      LEFT JOIN security.Users u ON u.UserID = c.CreatedUserID
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
     WHERE p_PartCloseoutID IS NULL OR c.PartCloseoutID = p_PartCloseoutID
     ORDER BY c.PartCloseoutID DESC;
END //

-- Closes out the stock of the obsolete parts with no transaction on or after the closeout date
-- less the closeout days: each open layer (under moving average the average layer) goes out at
-- its unit cost, and the part's quantity and value are kept with the closeout.
CREATE PROCEDURE PartCloseoutProcess(IN p_CreatedUserID INT, IN p_CostingMethod INT, IN p_CloseoutDays INT, IN p_CloseoutDate DATETIME)
BEGIN
    DECLARE v_PartCloseoutID INT;
    DECLARE v_PriorTo DATETIME DEFAULT DATE_SUB(COALESCE(p_CloseoutDate, UTC_TIMESTAMP()), INTERVAL COALESCE(p_CloseoutDays, 0) DAY);

    INSERT INTO accounting.PartCloseout (PartCloseoutDays, TransactionsPriorToDate, CostingMethod, CreatedUserID, CreatedDate)
    VALUES (COALESCE(p_CloseoutDays, 0), v_PriorTo, accounting.CostingMethodName(p_CostingMethod), COALESCE(p_CreatedUserID, 0), UTC_TIMESTAMP());
    SET v_PartCloseoutID = LAST_INSERT_ID();

    DROP TEMPORARY TABLE IF EXISTS tmpCloseoutLayer;
    CREATE TEMPORARY TABLE tmpCloseoutLayer AS
    SELECT t.TransactionID, t.PartID, t.QtyLeft, t.UnitCost, COALESCE(t.ReceiptTransactionID, t.TransactionID) AS ReceiptTransactionID
      FROM inventory.`Transaction` t
      JOIN inventory.Part p ON p.PartID = t.PartID
     WHERE p.PartStatus = 'O' AND t.QtyLeft > 0
       AND (t.InOutStatus = 1 OR (p_CostingMethod = 3 AND t.InOutStatus = 9))
       AND NOT EXISTS (SELECT 1 FROM inventory.`Transaction` r WHERE r.PartID = t.PartID AND r.TransactionDate >= v_PriorTo);

    INSERT INTO accounting.PartCloseoutPart (PartCloseoutID, PartID, Qty, UnitCost, Value)
    SELECT v_PartCloseoutID, l.PartID, SUM(l.QtyLeft), SUM(l.QtyLeft * l.UnitCost) / SUM(l.QtyLeft), SUM(l.QtyLeft * l.UnitCost)
      FROM tmpCloseoutLayer l
     GROUP BY l.PartID;

    INSERT INTO inventory.`Transaction` (TransactionDate, InventoryTransactionTypeID, PartID, ReferenceID, Qty, QtyLeft, UnitCost,
                                         InOutStatus, ReferenceTransactionID, ReceiptTransactionID, CreatedUserID, CreatedDate,
                                         ModifiedUserID, ModifiedDate)
    SELECT COALESCE(p_CloseoutDate, UTC_TIMESTAMP()), 10, l.PartID, v_PartCloseoutID, l.QtyLeft, 0, l.UnitCost, 2, l.TransactionID,
           l.ReceiptTransactionID, COALESCE(p_CreatedUserID, 0), UTC_TIMESTAMP(), COALESCE(p_CreatedUserID, 0), UTC_TIMESTAMP()
      FROM tmpCloseoutLayer l;

    UPDATE inventory.`Transaction` t
      JOIN tmpCloseoutLayer l ON l.TransactionID = t.TransactionID
       SET t.QtyLeft = 0, t.ModifiedUserID = COALESCE(p_CreatedUserID, 0), t.ModifiedDate = UTC_TIMESTAMP();

    UPDATE accounting.PartCloseout c
       SET c.PartsClosed = (SELECT COUNT(*) FROM accounting.PartCloseoutPart x WHERE x.PartCloseoutID = v_PartCloseoutID),
           c.ClosedValue = (SELECT COALESCE(SUM(x.Value), 0) FROM accounting.PartCloseoutPart x WHERE x.PartCloseoutID = v_PartCloseoutID)
     WHERE c.PartCloseoutID = v_PartCloseoutID;
    DROP TEMPORARY TABLE tmpCloseoutLayer;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Costing method change: the open stock of every part is held again as the new method holds it.
-- Into moving average the open layers are blended into one average layer (an AverageCost with
-- the layers it averaged); out of it the average layer becomes an ordinary In layer at the
-- average cost; between layered methods the layers stay. Each change is kept with what each
-- part's stock was worth before and after.
-- ---------------------------------------------------------------------------------------------

CREATE TABLE CostingMethodChange (
    CostingMethodChangeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OldCostingMethod VARCHAR(50) NOT NULL,
    NewCostingMethod VARCHAR(50) NOT NULL,
    PartsRevalued INT NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL
);

CREATE TABLE CostingMethodChangePart (
    CostingMethodChangePartID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CostingMethodChangeID INT NOT NULL,
    PartID INT NOT NULL,
    Qty DECIMAL(18,4) NOT NULL,
    OldValue DECIMAL(18,4) NOT NULL,
    NewValue DECIMAL(18,4) NOT NULL,
    NewTransactionID INT NULL,
    CONSTRAINT FK_CostingMethodChangePart_Change FOREIGN KEY (CostingMethodChangeID) REFERENCES CostingMethodChange (CostingMethodChangeID)
);

DELIMITER //

CREATE PROCEDURE CostingMethodChangeProcess(IN p_CreatedUserID INT, IN p_OldCostingMethod VARCHAR(50), IN p_NewCostingMethod VARCHAR(50))
BEGIN
    DECLARE v_Old INT DEFAULT accounting.CostingMethodNumber(p_OldCostingMethod);
    DECLARE v_New INT DEFAULT accounting.CostingMethodNumber(p_NewCostingMethod);
    DECLARE v_ChangeID INT;
    DECLARE v_UserID INT DEFAULT COALESCE(p_CreatedUserID, 0);
    DECLARE v_Now DATETIME DEFAULT UTC_TIMESTAMP();
    DECLARE v_PartID INT;
    DECLARE v_Qty, v_Value, v_Shipping, v_Tax DECIMAL(18,4);
    DECLARE v_TransactionID, v_AverageCostID INT;
    DECLARE v_Done BOOLEAN DEFAULT 0;
    DECLARE c_Part CURSOR FOR SELECT PartID, Qty, Value, Shipping, TaxCost FROM tmpCostingLayerPart ORDER BY PartID;
    DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_Done = 1;

    INSERT INTO accounting.CostingMethodChange (OldCostingMethod, NewCostingMethod, CreatedUserID, CreatedDate)
    VALUES (COALESCE(p_OldCostingMethod, ''), COALESCE(p_NewCostingMethod, ''), v_UserID, v_Now);
    SET v_ChangeID = LAST_INSERT_ID();

    -- The open stock as the old method holds it: the average layer under moving average, else the
    -- In layers (into moving average with any average layer they have); shipping and tax go with
    -- the quantity left.
    DROP TEMPORARY TABLE IF EXISTS tmpCostingLayer;
    CREATE TEMPORARY TABLE tmpCostingLayer AS
    SELECT t.TransactionID, t.PartID, t.QtyLeft, t.UnitCost,
           CASE WHEN t.Qty <> 0 THEN t.Shipping / t.Qty * t.QtyLeft ELSE 0 END AS Shipping,
           CASE WHEN t.Qty <> 0 THEN t.TaxCost / t.Qty * t.QtyLeft ELSE 0 END AS TaxCost
      FROM inventory.`Transaction` t
     WHERE t.QtyLeft > 0 AND t.InOutStatus IN (CASE WHEN v_Old = 3 THEN 9 ELSE 1 END, CASE WHEN v_Old = 3 OR v_New = 3 THEN 9 ELSE 1 END);
    DROP TEMPORARY TABLE IF EXISTS tmpCostingLayerPart;
    CREATE TEMPORARY TABLE tmpCostingLayerPart AS
    SELECT PartID, SUM(QtyLeft) AS Qty, SUM(QtyLeft * UnitCost) AS Value, SUM(Shipping) AS Shipping, SUM(TaxCost) AS TaxCost
      FROM tmpCostingLayer GROUP BY PartID;

    IF v_New = 3 AND v_Old <> 3 THEN
        -- Into moving average: one average layer per part at the blended cost.
        OPEN c_Part;
        read_loop: LOOP
            FETCH c_Part INTO v_PartID, v_Qty, v_Value, v_Shipping, v_Tax;
            IF v_Done THEN LEAVE read_loop; END IF;
            INSERT INTO inventory.`Transaction` (TransactionDate, InventoryTransactionTypeID, PartID, ReferenceID, Qty, QtyLeft, UnitCost,
                                                 Shipping, TaxCost, InOutStatus, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
            VALUES (v_Now, 82, v_PartID, v_ChangeID, v_Qty, v_Qty, ROUND(v_Value / v_Qty, 4), v_Shipping, v_Tax, 9,
                    v_UserID, v_Now, v_UserID, v_Now);
            SET v_TransactionID = LAST_INSERT_ID();
            INSERT INTO inventory.AverageCost (AverageDate, PartID, TransactionID, TotalQty, UnitCost, Shipping, TaxCost,
                                               CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
            VALUES (v_Now, v_PartID, v_TransactionID, v_Qty, ROUND(v_Value / v_Qty, 4), v_Shipping, v_Tax, v_UserID, v_Now, v_UserID, v_Now);
            SET v_AverageCostID = LAST_INSERT_ID();
            INSERT INTO inventory.AverageTransaction (AverageCostID, TransactionID, Qty, UnitCost, Shipping, TaxCost)
            SELECT v_AverageCostID, l.TransactionID, l.QtyLeft, l.UnitCost, l.Shipping, l.TaxCost
              FROM tmpCostingLayer l WHERE l.PartID = v_PartID;
            INSERT INTO accounting.CostingMethodChangePart (CostingMethodChangeID, PartID, Qty, OldValue, NewValue, NewTransactionID)
            VALUES (v_ChangeID, v_PartID, v_Qty, v_Value, v_Qty * ROUND(v_Value / v_Qty, 4), v_TransactionID);
        END LOOP;
        CLOSE c_Part;
        UPDATE inventory.`Transaction` t JOIN tmpCostingLayer l ON l.TransactionID = t.TransactionID
           SET t.QtyLeft = 0, t.ModifiedUserID = v_UserID, t.ModifiedDate = v_Now;
    ELSEIF v_Old = 3 AND v_New <> 3 THEN
        -- Out of moving average: each average layer becomes an In layer at the average cost.
        INSERT INTO inventory.`Transaction` (TransactionDate, InventoryTransactionTypeID, PartID, ReferenceID, Qty, QtyLeft, UnitCost,
                                             Shipping, TaxCost, InOutStatus, ReferenceTransactionID, CreatedUserID, CreatedDate,
                                             ModifiedUserID, ModifiedDate)
        SELECT v_Now, 82, l.PartID, v_ChangeID, l.QtyLeft, l.QtyLeft, l.UnitCost, l.Shipping, l.TaxCost, 1, l.TransactionID,
               v_UserID, v_Now, v_UserID, v_Now
          FROM tmpCostingLayer l;
        INSERT INTO accounting.CostingMethodChangePart (CostingMethodChangeID, PartID, Qty, OldValue, NewValue, NewTransactionID)
        SELECT v_ChangeID, p.PartID, p.Qty, p.Value, p.Value,
               (SELECT MAX(t.TransactionID) FROM inventory.`Transaction` t
                 WHERE t.PartID = p.PartID AND t.ReferenceID = v_ChangeID AND t.InventoryTransactionTypeID = 82 AND t.InOutStatus = 1)
          FROM tmpCostingLayerPart p;
        UPDATE inventory.`Transaction` t JOIN tmpCostingLayer l ON l.TransactionID = t.TransactionID
           SET t.QtyLeft = 0, t.ModifiedUserID = v_UserID, t.ModifiedDate = v_Now;
    ELSE
        -- Between layered methods the layers hold the stock as they are; only their order of use changes.
        INSERT INTO accounting.CostingMethodChangePart (CostingMethodChangeID, PartID, Qty, OldValue, NewValue)
        SELECT v_ChangeID, p.PartID, p.Qty, p.Value, p.Value FROM tmpCostingLayerPart p;
    END IF;

    UPDATE accounting.CostingMethodChange c
       SET c.PartsRevalued = (SELECT COUNT(*) FROM accounting.CostingMethodChangePart x WHERE x.CostingMethodChangeID = v_ChangeID)
     WHERE c.CostingMethodChangeID = v_ChangeID;
    DROP TEMPORARY TABLE tmpCostingLayer;
    DROP TEMPORARY TABLE tmpCostingLayerPart;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Vehicle equivalency (VEU) analysis: every asset of a class with a vehicle equivalency class
-- (active ones, and closed or disposed ones when the settings say so) is measured by the labor
-- hours spent on it: per 1,000 units of its meter's use when the settings base the analysis on
-- the meter, else per year in service. Labor on scheduled repairs counts as maintenance, the rest
-- as repair. A class's VEU is its assets' average measure against that of the baseline class (of
-- all assets measured when no baseline class has any). Each run is kept with its classes and assets.
-- ---------------------------------------------------------------------------------------------

CREATE TABLE VeuAnalysisHistory (
    VeuAnalysisHistoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VeuExecutionDateTime DATETIME NOT NULL,
    VeuBasedOn VARCHAR(50) NOT NULL,
    IncludeClosedDisposedAssets BOOLEAN NOT NULL DEFAULT 0,
    TotalNumberOfAssets INT NOT NULL DEFAULT 0,
    AverageLaborHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    AverageAgeOfAllAssets DECIMAL(18,4) NOT NULL DEFAULT 0,
    ScheduledUserID INT NOT NULL DEFAULT 0
);

CREATE TABLE VeuAnalysisHistoryDetails (
    VeuAnalysisHistoryDetailsID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VeuAnalysisHistoryID INT NOT NULL,
    VehicleEquivalencyClassID INT NOT NULL,
    VehicleEquivalencyClassCode VARCHAR(10) NOT NULL,
    VehicleEquivalencyClassDesc VARCHAR(255) NOT NULL,
    Baseline BOOLEAN NOT NULL DEFAULT 0,
    AverageMaintenanceHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    AverageRepairHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    NumberOfAssets INT NOT NULL DEFAULT 0,
    AverageAgeOfAssets DECIMAL(18,4) NOT NULL DEFAULT 0,
    VehicleEquivalencyUnit DECIMAL(18,4) NOT NULL DEFAULT 0,
    AssetClasses VARCHAR(1000) NOT NULL DEFAULT '',
    CONSTRAINT FK_VeuAnalysisHistoryDetails_History FOREIGN KEY (VeuAnalysisHistoryID) REFERENCES VeuAnalysisHistory (VeuAnalysisHistoryID)
);

CREATE TABLE VeuAnalysisHistoryAsset (
    VeuAnalysisHistoryAssetID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VeuAnalysisHistoryID INT NOT NULL,
    AssetID INT NOT NULL,
    VehicleEquivalencyClassID INT NOT NULL,
    Class VARCHAR(10) NOT NULL,
    MeterUsage DECIMAL(18,4) NOT NULL DEFAULT 0,
    MaintenanceHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    RepairHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    AgeOfAsset DECIMAL(18,4) NOT NULL DEFAULT 0,
    LaborHoursMeasure DECIMAL(18,4) NOT NULL DEFAULT 0,
    VehicleEquivalencyUnit DECIMAL(18,4) NOT NULL DEFAULT 0,
    CONSTRAINT FK_VeuAnalysisHistoryAsset_History FOREIGN KEY (VeuAnalysisHistoryID) REFERENCES VeuAnalysisHistory (VeuAnalysisHistoryID)
);

DELIMITER //

-- Fills tmpVeuAsset with the assets the analysis measures and their hours, meter use and age.
CREATE PROCEDURE VeuAssetFill(IN p_VeuBasedOn VARCHAR(50), IN p_IncludeClosedDisposedAssets BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpVeuAsset;
    CREATE TEMPORARY TABLE tmpVeuAsset AS
    SELECT x.*,
           CASE WHEN p_VeuBasedOn = 'Meter' THEN CASE WHEN x.MeterUsage > 0 THEN (x.MaintenanceHours + x.RepairHours) * 1000 / x.MeterUsage END
                ELSE (x.MaintenanceHours + x.RepairHours) / GREATEST(x.AgeOfAsset, 1) END AS LaborHoursMeasure
      FROM (SELECT a.AssetID, vec.VehicleEquivalencyClassID, a.Class,
                   COALESCE((SELECT m.ActualReading - m.AcquireReading FROM asset.Meter m
                              WHERE m.AssetID = a.AssetID AND m.IsActive = 1 ORDER BY m.MeterTypeID LIMIT 1), 0) AS MeterUsage,
                   COALESCE((SELECT SUM(l.Hours + l.OvertimeHours) FROM maint.Labor l
                               JOIN maint.Repair r ON r.RepairID = l.RepairID
                               JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
                               JOIN faster.TLRepairSchedule s ON s.RepairScheduleID = r.RepairScheduleID
                              WHERE w.AssetID = a.AssetID AND l.IsObsolete = 0 AND s.Schedule = 'Scheduled'), 0) AS MaintenanceHours,
                   COALESCE((SELECT SUM(l.Hours + l.OvertimeHours) FROM maint.Labor l
                               JOIN maint.Repair r ON r.RepairID = l.RepairID
                               JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
                               LEFT JOIN faster.TLRepairSchedule s ON s.RepairScheduleID = r.RepairScheduleID
                              WHERE w.AssetID = a.AssetID AND l.IsObsolete = 0 AND COALESCE(s.Schedule, '') <> 'Scheduled'), 0) AS RepairHours,
                   CASE WHEN a.InServiceDate IS NOT NULL THEN TIMESTAMPDIFF(DAY, a.InServiceDate, UTC_TIMESTAMP()) / 365.25
                        WHEN a.Year > 0 THEN YEAR(UTC_TIMESTAMP()) - a.Year
                        ELSE 0 END AS AgeOfAsset
              FROM asset.Asset a
              JOIN faster.TLClass c ON c.Class = a.Class
              JOIN faster.TLVehicleEquivalencyClass vec ON vec.VehicleEquivalencyClassCode = c.VehicleEquivalencyClassCode
             WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
               AND (COALESCE(p_IncludeClosedDisposedAssets, 0) = 1 OR a.AssetStatus NOT IN ('C', 'D'))) x;
END //

-- Runs the analysis under the saved settings (meter based, active assets only, when none are
-- saved) and keeps it.
CREATE PROCEDURE VeuAnalysisProcess()
BEGIN
    DECLARE v_VeuBasedOn VARCHAR(50) DEFAULT 'Meter';
    DECLARE v_Include BOOLEAN DEFAULT 0;
    DECLARE v_UserID INT DEFAULT 0;
    DECLARE v_HistoryID INT;
    DECLARE v_BaselineMeasure DECIMAL(18,4);

    SELECT s.VeuBasedOn, s.IncludeClosedDisposedAssets, COALESCE(NULLIF(s.ModifiedUserID, 0), s.CreatedUserId)
      INTO v_VeuBasedOn, v_Include, v_UserID
      FROM accounting.VeuAnalysisSettings s ORDER BY s.VeuAnalysisSettingsID LIMIT 1;

    CALL accounting.VeuAssetFill(v_VeuBasedOn, v_Include);
    DELETE FROM tmpVeuAsset WHERE LaborHoursMeasure IS NULL;

    INSERT INTO accounting.VeuAnalysisHistory (VeuExecutionDateTime, VeuBasedOn, IncludeClosedDisposedAssets, TotalNumberOfAssets,
                                               AverageLaborHours, AverageAgeOfAllAssets, ScheduledUserID)
    SELECT UTC_TIMESTAMP(), v_VeuBasedOn, v_Include, COUNT(*), COALESCE(AVG(MaintenanceHours + RepairHours), 0), COALESCE(AVG(AgeOfAsset), 0),
           COALESCE(v_UserID, 0)
      FROM tmpVeuAsset;
    SET v_HistoryID = LAST_INSERT_ID();

    SET v_BaselineMeasure = (SELECT AVG(t.LaborHoursMeasure) FROM tmpVeuAsset t
                               JOIN faster.TLVehicleEquivalencyClass v ON v.VehicleEquivalencyClassID = t.VehicleEquivalencyClassID
                              WHERE v.Baseline = 1);
    IF COALESCE(v_BaselineMeasure, 0) = 0 THEN
        SET v_BaselineMeasure = (SELECT AVG(LaborHoursMeasure) FROM tmpVeuAsset);
    END IF;

    INSERT INTO accounting.VeuAnalysisHistoryDetails (VeuAnalysisHistoryID, VehicleEquivalencyClassID, VehicleEquivalencyClassCode,
                                                      VehicleEquivalencyClassDesc, Baseline, AverageMaintenanceHours, AverageRepairHours,
                                                      NumberOfAssets, AverageAgeOfAssets, VehicleEquivalencyUnit, AssetClasses)
    SELECT v_HistoryID, v.VehicleEquivalencyClassID, v.VehicleEquivalencyClassCode, v.VehicleEquivalencyClassDesc, v.Baseline,
           AVG(t.MaintenanceHours), AVG(t.RepairHours), COUNT(*), AVG(t.AgeOfAsset),
           CASE WHEN COALESCE(v_BaselineMeasure, 0) = 0 THEN 0 ELSE AVG(t.LaborHoursMeasure) / v_BaselineMeasure END,
           GROUP_CONCAT(DISTINCT t.Class ORDER BY t.Class SEPARATOR ', ')
      FROM tmpVeuAsset t
      JOIN faster.TLVehicleEquivalencyClass v ON v.VehicleEquivalencyClassID = t.VehicleEquivalencyClassID
     GROUP BY v.VehicleEquivalencyClassID, v.VehicleEquivalencyClassCode, v.VehicleEquivalencyClassDesc, v.Baseline;

    INSERT INTO accounting.VeuAnalysisHistoryAsset (VeuAnalysisHistoryID, AssetID, VehicleEquivalencyClassID, Class, MeterUsage,
                                                    MaintenanceHours, RepairHours, AgeOfAsset, LaborHoursMeasure, VehicleEquivalencyUnit)
    SELECT v_HistoryID, t.AssetID, t.VehicleEquivalencyClassID, t.Class, t.MeterUsage, t.MaintenanceHours, t.RepairHours, t.AgeOfAsset,
           t.LaborHoursMeasure, d.VehicleEquivalencyUnit
      FROM tmpVeuAsset t
      JOIN accounting.VeuAnalysisHistoryDetails d ON d.VeuAnalysisHistoryID = v_HistoryID AND d.VehicleEquivalencyClassID = t.VehicleEquivalencyClassID;
    DROP TEMPORARY TABLE tmpVeuAsset;
END //

-- The runs, newest first, with who scheduled them.
CREATE PROCEDURE VeuAnalysisHistoryGet()
BEGIN
    SELECT h.VeuAnalysisHistoryID, h.VeuExecutionDateTime, h.VeuBasedOn, h.IncludeClosedDisposedAssets, h.TotalNumberOfAssets,
           h.AverageLaborHours, h.AverageAgeOfAllAssets,
           COALESCE(NULLIF(TRIM(CONCAT(COALESCE(p.FirstName, ''), ' ', COALESCE(p.LastName, ''))), ''), u.UserName, '') AS VeuAnalysisScheduledBy
      FROM accounting.VeuAnalysisHistory h
      LEFT JOIN security.Users u ON u.UserID = h.ScheduledUserID
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
     ORDER BY h.VeuExecutionDateTime DESC, h.VeuAnalysisHistoryID DESC;
END //

-- The classes of a run.
CREATE PROCEDURE VeuAnalysisHistoryDetailsGet(IN p_VeuAnalysisHistoryID INT)
BEGIN
    SELECT d.VeuAnalysisHistoryDetailsID, d.VeuAnalysisHistoryID, d.VehicleEquivalencyClassID, d.VehicleEquivalencyClassCode,
           d.VehicleEquivalencyClassDesc, d.Baseline, d.AverageMaintenanceHours, d.AverageRepairHours, d.NumberOfAssets,
           d.AverageAgeOfAssets, d.VehicleEquivalencyUnit, d.AssetClasses
      FROM accounting.VeuAnalysisHistoryDetails d
     WHERE d.VeuAnalysisHistoryID = p_VeuAnalysisHistoryID
     ORDER BY d.VehicleEquivalencyClassCode;
END //

-- An asset's VEU: its class's in the latest run that measured it, else its present class's in the
-- latest run that has the class, else 0.
CREATE PROCEDURE GetAssetVeuValue(IN p_AssetID INT)
BEGIN
    SELECT COALESCE(
               (SELECT x.VehicleEquivalencyUnit FROM accounting.VeuAnalysisHistoryAsset x
                 WHERE x.AssetID = p_AssetID ORDER BY x.VeuAnalysisHistoryID DESC LIMIT 1),
               (SELECT d.VehicleEquivalencyUnit FROM accounting.VeuAnalysisHistoryDetails d
                  JOIN faster.TLClass c ON c.VehicleEquivalencyClassCode = d.VehicleEquivalencyClassCode
                  JOIN asset.Asset a ON a.Class = c.Class
                 WHERE a.AssetID = p_AssetID ORDER BY d.VeuAnalysisHistoryID DESC LIMIT 1),
               0) AS VehicleEquivalencyUnit;
END //

-- A row when some asset the analysis would take (under the basis and the closed/disposed choice
-- given, 'True' or 'False') has labor hours to measure it by.
CREATE PROCEDURE VeuLaborHoursIsExists(IN p_VeuBasedOn VARCHAR(50), IN p_IncludeClosedDisposedAssets VARCHAR(10))
BEGIN
    CALL accounting.VeuAssetFill(p_VeuBasedOn, p_IncludeClosedDisposedAssets IN ('True', 'true', '1'));
    SELECT AssetID FROM tmpVeuAsset WHERE MaintenanceHours + RepairHours > 0 AND LaborHoursMeasure IS NOT NULL ORDER BY AssetID LIMIT 1;
    DROP TEMPORARY TABLE tmpVeuAsset;
END //

DELIMITER ;
