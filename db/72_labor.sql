-- Labor: direct labor on a repair with its flat rate, technicians clocked on to a repair
-- (maint.TechnicianDirect, made by the maintenance file) and clocked off into labor, indirect
-- repairs with their indirect labor, and planned indirect labor. The labor code tables (rate
-- types, rate overrides, flat rates) and the asset's capitalized cost update are made here only
-- when their own area has not made them (IF NOT EXISTS).

-- ---------------------------------------------------------------------------------------------
-- Labor code tables (faster schema)
-- ---------------------------------------------------------------------------------------------

USE faster;

CREATE TABLE IF NOT EXISTS IXLATOLaborRateType (
    RateTypeID INT NOT NULL PRIMARY KEY,
    RateType VARCHAR(60) NOT NULL
);

INSERT IGNORE INTO IXLATOLaborRateType (RateTypeID, RateType) VALUES
    (1, 'Standard Rate'), (2, 'Override Labor Rate'), (3, 'Overtime Rate'), (4, 'Indirect Rate'), (5, 'Flat Rate');

CREATE TABLE IF NOT EXISTS TLRateOverride (
    RateOverrideID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RateOverride VARCHAR(10) NOT NULL,
    RateOverrideDesc VARCHAR(60) NOT NULL DEFAULT '',
    RateOverrideRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    RateOverrideIndirectRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    OvertimeMultiplier DECIMAL(18,4) NOT NULL DEFAULT 1,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLRateOverride_RateOverride (RateOverride)
);

CREATE TABLE IF NOT EXISTS TLLaborFlatRate (
    LaborFlatRateID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairGroupComponentActionID INT NOT NULL,
    Organization VARCHAR(3) NULL,
    Class VARCHAR(10) NULL,
    AssetNumber VARCHAR(20) NULL,
    Year SMALLINT NULL,
    MakeID INT NULL,
    ModelID INT NULL,
    EngineID INT NULL,
    MaintShopID INT NULL,
    LaborFlatRateTypeID INT NOT NULL,
    Rate DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsMultipleCharge BOOLEAN NOT NULL DEFAULT 0,
    PrecedenceValue TINYINT UNSIGNED NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS TLLaborShiftByTechnicianGet(IN p_TechnicianID INT)
BEGIN
    SELECT s.LaborShiftID, s.LaborShiftDesc, s.LaborShiftStartTime, s.LaborShiftEndTime, s.IsLaborShiftSun,
           s.IsLaborShiftMon, s.IsLaborShiftTue, s.IsLaborShiftWed, s.IsLaborShiftThu, s.IsLaborShiftFri,
           s.IsLaborShiftSat, s.IsLaborShiftChargeOverTime, s.IsLaborShiftPromptOverTime, s.IsObsolete
      FROM faster.TLLaborShift s
      JOIN faster.TLTechnician t ON t.LaborShiftID = s.LaborShiftID
     WHERE t.TechnicianID = p_TechnicianID;
END //

CREATE PROCEDURE IF NOT EXISTS TLLaborRateByTechnicianGet(IN p_TechnicianID INT)
BEGIN
    SELECT r.LaborRateID, r.LaborRateDesc, r.StandardRate, r.IndirectRate, r.OvertimeMultiplier, r.IsObsolete
      FROM faster.TLLaborRate r
      JOIN faster.TLTechnician t ON t.LaborRateID = r.LaborRateID
     WHERE t.TechnicianID = p_TechnicianID;
END //

CREATE PROCEDURE IF NOT EXISTS IXLATOLaborRateTypeGet(IN p_RateTypeID INT, IN p_RateType VARCHAR(60))
BEGIN
    SELECT RateTypeID, RateType
      FROM faster.IXLATOLaborRateType
     WHERE (p_RateTypeID IS NULL OR RateTypeID = p_RateTypeID)
       AND (p_RateType IS NULL OR RateType = p_RateType)
     ORDER BY RateTypeID;
END //

CREATE PROCEDURE IF NOT EXISTS TLLaborFlatRateGet(
    IN p_LaborFlatRateID INT, IN p_RepairGroupComponentActionID INT, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT f.LaborFlatRateID, f.RepairGroupComponentActionID, f.Organization, f.Class, f.AssetNumber, f.Year, f.MakeID,
           f.ModelID, f.EngineID, f.MaintShopID, f.LaborFlatRateTypeID, f.Rate, f.IsMultipleCharge, f.PrecedenceValue,
           f.IsObsolete, gca.GroupDesc, gca.ComponentDesc, gca.ActionDesc, o.OrganizationDesc, c.ClassDesc,
           mk.Make, md.Model, NULL AS Engine, ms.MaintShop, ms.MaintShopDesc,
           CASE f.LaborFlatRateTypeID WHEN 1 THEN 'Dollar' WHEN 2 THEN 'Hour' END AS RateType
      FROM faster.TLLaborFlatRate f
      JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = f.RepairGroupComponentActionID
      LEFT JOIN faster.TLOrganization o ON o.Organization = f.Organization
      LEFT JOIN faster.TLClass c ON c.Class = f.Class
      LEFT JOIN faster.TLMake mk ON mk.MakeID = f.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = f.ModelID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = f.MaintShopID
     WHERE (p_LaborFlatRateID IS NULL OR f.LaborFlatRateID = p_LaborFlatRateID)
       AND (p_RepairGroupComponentActionID IS NULL OR f.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_IsObsolete IS NULL OR f.IsObsolete = p_IsObsolete)
     ORDER BY f.LaborFlatRateID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- The capitalized cost update a labor runs on its asset (asset area; made here only if that area
-- has not made it).
-- ---------------------------------------------------------------------------------------------

DELIMITER //

-- Capitalized cost of the asset a repair's work order is on: its acquire cost plus the
-- capitalization costs its history holds (with their markup when asked).
CREATE PROCEDURE IF NOT EXISTS asset.AcquireCapitalizedCostUpdate(IN p_RepairID INT, IN p_IncludeMarkup BOOLEAN)
BEGIN
    UPDATE asset.Acquire aa
      JOIN maint.WorkOrder w ON w.AssetID = aa.AssetID
      JOIN maint.Repair r ON r.DocumentID = w.DocumentID AND r.RepairID = p_RepairID
       SET aa.AcquireCapitalizedCost = aa.AcquireCost
           + COALESCE((SELECT SUM(h.CapitalCost + IF(COALESCE(p_IncludeMarkup, 0) = 1, h.CapitalMarkupCost, 0))
                         FROM asset.History h WHERE h.AssetID = aa.AssetID), 0);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Labor (maint schema)
-- ---------------------------------------------------------------------------------------------

USE maint;

CREATE TABLE Labor (
    LaborID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairID INT NOT NULL,
    TransactionDate DATETIME NOT NULL,
    TechnicianID INT NOT NULL,
    MaintShopID INT NOT NULL,
    Hours DECIMAL(18,4) NOT NULL DEFAULT 0,
    OvertimeHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    RateTypeID INT NOT NULL,
    LaborShiftID INT NOT NULL,
    LaborShiftStartTime DATETIME NOT NULL,
    LaborShiftEndTime DATETIME NOT NULL,
    LaborShiftBitMask INT NOT NULL DEFAULT 0,
    HourlyRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    OvertimeMultiplier DECIMAL(18,4) NOT NULL DEFAULT 0,
    ChargeOvertime INT NOT NULL DEFAULT 0,
    LaborRateID INT NULL,
    StatementID INT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_Labor_RepairID (RepairID),
    KEY IX_Labor_TechnicianID (TechnicianID),
    CONSTRAINT FK_Labor_Repair FOREIGN KEY (RepairID) REFERENCES Repair (RepairID)
);

CREATE TABLE LaborFlatRate (
    LaborID INT NOT NULL PRIMARY KEY,
    LaborFlatRateTypeID INT NOT NULL,
    Rate DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsMultipleCharge BOOLEAN NOT NULL DEFAULT 0,
    CONSTRAINT FK_LaborFlatRate_Labor FOREIGN KEY (LaborID) REFERENCES Labor (LaborID)
);

-- Repairs booked to no work order (shop time, training, ...), one per reason, schedule, action
-- and billable flag, and the technicians' time on them, done or planned.
CREATE TABLE IndirectRepair (
    IndirectRepairID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairReasonID INT NOT NULL,
    RepairScheduleID INT NOT NULL,
    RepairGroupComponentActionID INT NOT NULL,
    IsBillable BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL
);

CREATE TABLE IndirectLabor (
    IndirectLaborID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IndirectRepairID INT NOT NULL,
    TransactionDate DATETIME NOT NULL,
    TechnicianID INT NOT NULL,
    LaborShiftID INT NOT NULL,
    LaborShiftStartTime DATETIME NOT NULL,
    LaborShiftEndTime DATETIME NOT NULL,
    LaborShiftBitMask INT NOT NULL DEFAULT 0,
    MaintShopID INT NOT NULL,
    Hours DECIMAL(18,4) NOT NULL DEFAULT 0,
    OvertimeHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    LaborRateID INT NOT NULL,
    HourlyRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    OvertimeMultiplier DECIMAL(18,4) NULL,
    ChargeOvertime INT NOT NULL DEFAULT 0,
    StatementID INT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_IndirectLabor_TechnicianID (TechnicianID),
    CONSTRAINT FK_IndirectLabor_IndirectRepair FOREIGN KEY (IndirectRepairID) REFERENCES IndirectRepair (IndirectRepairID)
);

CREATE TABLE PlannedIndirectLabor (
    PlannedIndirectLaborID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IndirectRepairID INT NOT NULL,
    TransactionStartDate DATETIME NOT NULL,
    TransactionEndDate DATETIME NOT NULL,
    TechnicianID INT NOT NULL,
    LaborShiftID INT NOT NULL,
    MaintShopID INT NOT NULL,
    Hours DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsRecurring BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_PlannedIndirectLabor_TechnicianID (TechnicianID),
    CONSTRAINT FK_PlannedIndirectLabor_IndirectRepair FOREIGN KEY (IndirectRepairID) REFERENCES IndirectRepair (IndirectRepairID)
);

DELIMITER //

-- Labor by ID, repair or work order, with its shop, shift, rate type, technician and flat rate; the cost is hours at the
-- hourly rate (overtime at the multiplier), or the flat rate (an amount, or hours at the rate).
CREATE PROCEDURE LaborGet(IN p_LaborID INT, IN p_RepairID INT, IN p_DocumentID INT)
BEGIN
    SELECT l.LaborID, l.RepairID, l.TransactionDate, l.TechnicianID, l.MaintShopID, l.Hours, l.OvertimeHours,
           l.RateTypeID, l.LaborShiftID, l.LaborShiftStartTime, l.LaborShiftEndTime, l.LaborShiftBitMask, l.HourlyRate,
           l.OvertimeMultiplier, l.ChargeOvertime, l.LaborRateID, l.StatementID, l.IsObsolete, l.CreatedUserID,
           l.CreatedDate, l.ModifiedUserID, l.ModifiedDate, f.Rate, f.LaborFlatRateTypeID,
           COALESCE(s.LaborShiftDesc, '') AS LaborShiftDesc, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc,
           COALESCE(rt.RateType, '') AS RateType, COALESCE(p.FirstName, '') AS FirstName,
           COALESCE(p.LastName, '') AS LastName,
           CASE WHEN f.LaborID IS NULL THEN 0 WHEN f.LaborFlatRateTypeID = 1 THEN f.Rate ELSE f.Rate * l.HourlyRate END
               AS FlatRateCost,
           CASE WHEN l.RateTypeID = 5 AND f.LaborID IS NOT NULL
                THEN IF(f.LaborFlatRateTypeID = 1, f.Rate, f.Rate * l.HourlyRate)
                WHEN l.OvertimeMultiplier > 0
                THEN l.Hours * l.HourlyRate + l.OvertimeHours * l.HourlyRate * l.OvertimeMultiplier
                ELSE (l.Hours + l.OvertimeHours) * l.HourlyRate END AS TotalCost,
           l.TransactionDate AS StartDateTime,
           TIMESTAMPADD(SECOND, ROUND((l.Hours + l.OvertimeHours) * 3600), l.TransactionDate) AS EndDateTime
      FROM maint.Labor l
      LEFT JOIN maint.LaborFlatRate f ON f.LaborID = l.LaborID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = l.LaborShiftID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = l.MaintShopID
      LEFT JOIN faster.IXLATOLaborRateType rt ON rt.RateTypeID = l.RateTypeID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = l.TechnicianID
      LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
     WHERE (p_LaborID IS NULL OR l.LaborID = p_LaborID)
       AND (p_RepairID IS NULL OR l.RepairID = p_RepairID)
       AND (p_DocumentID IS NULL OR l.RepairID IN (SELECT RepairID FROM maint.Repair WHERE DocumentID = p_DocumentID))
     ORDER BY l.TransactionDate, l.LaborID;
END //

CREATE PROCEDURE LaborInsert(
    OUT p_LaborID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_RepairID INT,
    IN p_TransactionDate DATETIME, IN p_TechnicianID INT, IN p_Hours DECIMAL(18,4), IN p_OvertimeHours DECIMAL(18,4),
    IN p_MaintShopID INT, IN p_RateTypeID INT, IN p_LaborShiftID INT, IN p_LaborShiftStartTime DATETIME,
    IN p_LaborShiftEndTime DATETIME, IN p_LaborShiftBitMask INT, IN p_HourlyRate DECIMAL(18,4),
    IN p_OvertimeMultiplier DECIMAL(18,4), IN p_ChargeOvertime INT, IN p_ModifiedUserID INT, IN p_LaborRateID INT,
    OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.Labor (RepairID, TransactionDate, TechnicianID, MaintShopID, Hours, OvertimeHours, RateTypeID,
                             LaborShiftID, LaborShiftStartTime, LaborShiftEndTime, LaborShiftBitMask, HourlyRate,
                             OvertimeMultiplier, ChargeOvertime, LaborRateID, CreatedUserID, CreatedDate,
                             ModifiedUserID, ModifiedDate)
    VALUES (p_RepairID, p_TransactionDate, p_TechnicianID, p_MaintShopID, COALESCE(p_Hours, 0),
            COALESCE(p_OvertimeHours, 0), p_RateTypeID, p_LaborShiftID, p_LaborShiftStartTime, p_LaborShiftEndTime,
            COALESCE(p_LaborShiftBitMask, 0), COALESCE(p_HourlyRate, 0), COALESCE(p_OvertimeMultiplier, 0),
            COALESCE(p_ChargeOvertime, 0), p_LaborRateID, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID,
            p_ModifiedDate);
    SET p_LaborID = LAST_INSERT_ID();
END //

CREATE PROCEDURE LaborUpdate(
    IN p_LaborID INT, IN p_IsObsolete BOOLEAN, IN p_RepairID INT, IN p_TransactionDate DATETIME, IN p_TechnicianID INT,
    IN p_Hours DECIMAL(18,4), IN p_OvertimeHours DECIMAL(18,4), IN p_MaintShopID INT, IN p_RateTypeID INT,
    IN p_LaborShiftID INT, IN p_LaborShiftStartTime DATETIME, IN p_LaborShiftEndTime DATETIME,
    IN p_LaborShiftBitMask INT, IN p_HourlyRate DECIMAL(18,4), IN p_OvertimeMultiplier DECIMAL(18,4),
    IN p_ChargeOvertime INT, IN p_ModifiedUserID INT, IN p_LaborRateID INT, OUT p_ModifiedDate DATETIME,
    IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.Labor
       SET RepairID = p_RepairID, TransactionDate = p_TransactionDate, TechnicianID = p_TechnicianID,
           MaintShopID = p_MaintShopID, Hours = COALESCE(p_Hours, 0), OvertimeHours = COALESCE(p_OvertimeHours, 0),
           RateTypeID = p_RateTypeID, LaborShiftID = p_LaborShiftID, LaborShiftStartTime = p_LaborShiftStartTime,
           LaborShiftEndTime = p_LaborShiftEndTime, LaborShiftBitMask = COALESCE(p_LaborShiftBitMask, 0),
           HourlyRate = COALESCE(p_HourlyRate, 0), OvertimeMultiplier = COALESCE(p_OvertimeMultiplier, 0),
           ChargeOvertime = COALESCE(p_ChargeOvertime, 0), LaborRateID = p_LaborRateID,
           IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE LaborID = p_LaborID;
END //

CREATE PROCEDURE LaborDelete(IN p_LaborID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.Labor WHERE LaborID = p_LaborID;
END //

-- Whether a document is a work order (other costs of a work order are recalculated after labor).
CREATE PROCEDURE IF NOT EXISTS WorkorderIsExists(IN p_DocumentID INT)
BEGIN
    SELECT DocumentID FROM maint.WorkOrder WHERE DocumentID = p_DocumentID;
END //

-- Labor of the same technician on the same repair that starts at the same time or overlaps the
-- given span.
CREATE PROCEDURE LaborCheck(
    IN p_RepairID INT, IN p_TechnicianID INT, IN p_TransactionDate DATETIME, IN p_LaborEndDateTime DATETIME)
BEGIN
    SELECT l.LaborID
      FROM maint.Labor l
     WHERE l.RepairID = p_RepairID AND l.TechnicianID = p_TechnicianID
       AND (l.TransactionDate = p_TransactionDate
            OR (p_LaborEndDateTime > p_TransactionDate AND l.TransactionDate < p_LaborEndDateTime
                AND TIMESTAMPADD(SECOND, ROUND((l.Hours + l.OvertimeHours) * 3600), l.TransactionDate) > p_TransactionDate))
     LIMIT 1;
END //

-- Labor on a repair, or on any repair of a document.
CREATE PROCEDURE LaborIsExists(IN p_RepairID INT, IN p_DocumentID INT)
BEGIN
    SELECT l.LaborID
      FROM maint.Labor l
      JOIN maint.Repair r ON r.RepairID = l.RepairID
     WHERE (p_RepairID IS NOT NULL OR p_DocumentID IS NOT NULL)
       AND (p_RepairID IS NULL OR l.RepairID = p_RepairID)
       AND (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
     LIMIT 1;
END //

-- The flat rate of a labor, or the flat rates of the labor on a repair.
CREATE PROCEDURE LaborFlatRateGet(IN p_LaborID INT, IN p_RepairID INT)
BEGIN
    SELECT f.LaborID, f.Rate, f.LaborFlatRateTypeID, f.IsMultipleCharge
      FROM maint.LaborFlatRate f
      JOIN maint.Labor l ON l.LaborID = f.LaborID
     WHERE (p_LaborID IS NULL OR f.LaborID = p_LaborID)
       AND (p_RepairID IS NULL OR l.RepairID = p_RepairID)
     ORDER BY f.LaborID;
END //

CREATE PROCEDURE LaborFlatRateInsert(
    IN p_LaborID INT, IN p_LaborFlatRateTypeID INT, IN p_Rate DECIMAL(18,4), IN p_IsMultipleCharge BOOLEAN)
BEGIN
    INSERT INTO maint.LaborFlatRate (LaborID, LaborFlatRateTypeID, Rate, IsMultipleCharge)
    VALUES (p_LaborID, p_LaborFlatRateTypeID, COALESCE(p_Rate, 0), COALESCE(p_IsMultipleCharge, 0));
END //

CREATE PROCEDURE LaborFlatRateDelete(IN p_LaborID INT)
BEGIN
    DELETE FROM maint.LaborFlatRate WHERE LaborID = p_LaborID;
END //

-- Clocking a technician on to a repair and off again (the clock-off writes a labor row).
CREATE PROCEDURE TechnicianDirectInsert(
    IN p_RepairID INT, IN p_TechnicianID INT, IN p_TransactionDate DATETIME, IN p_LaborShiftID INT,
    IN p_LaborShiftStartTime DATETIME, IN p_LaborShiftEndTime DATETIME, IN p_LaborShiftBitMask INT,
    IN p_OvertimeMultiplier DECIMAL(18,4), IN p_MaintShopID INT, IN p_LaborRateTypeID INT,
    IN p_HourlyRate DECIMAL(18,4), IN p_ModifiedUserID INT, IN p_LaborRateID INT, OUT p_ModifiedDate DATETIME,
    OUT p_DirectID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.TechnicianDirect (RepairID, TechnicianID, TransactionDate, LaborShiftID, LaborShiftStartTime,
                                        LaborShiftEndTime, LaborShiftBitMask, MaintShopID, LaborRateTypeID, LaborRateID,
                                        HourlyRate, OvertimeMultiplier, CreatedUserID, CreatedDate, ModifiedUserID,
                                        ModifiedDate)
    VALUES (p_RepairID, p_TechnicianID, p_TransactionDate, p_LaborShiftID, p_LaborShiftStartTime, p_LaborShiftEndTime,
            COALESCE(p_LaborShiftBitMask, 0), p_MaintShopID, COALESCE(p_LaborRateTypeID, 1), p_LaborRateID,
            COALESCE(p_HourlyRate, 0), COALESCE(p_OvertimeMultiplier, 1), p_CreatedUserID, p_CreatedDate,
            p_ModifiedUserID, p_ModifiedDate);
    SET p_DirectID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TechnicianDirectUpdate(
    IN p_DirectID INT, IN p_RepairID INT, IN p_TechnicianID INT, IN p_TransactionDate DATETIME, IN p_LaborShiftID INT,
    IN p_LaborShiftStartTime DATETIME, IN p_LaborShiftEndTime DATETIME, IN p_LaborShiftBitMask INT,
    IN p_OvertimeMultiplier DECIMAL(18,4), IN p_MaintShopID INT, IN p_LaborRateTypeID INT,
    IN p_HourlyRate DECIMAL(18,4), IN p_ModifiedUserID INT, IN p_LaborRateID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.TechnicianDirect
       SET RepairID = p_RepairID, TechnicianID = p_TechnicianID, TransactionDate = p_TransactionDate,
           LaborShiftID = p_LaborShiftID, LaborShiftStartTime = p_LaborShiftStartTime,
           LaborShiftEndTime = p_LaborShiftEndTime, LaborShiftBitMask = COALESCE(p_LaborShiftBitMask, 0),
           OvertimeMultiplier = COALESCE(p_OvertimeMultiplier, 1), MaintShopID = p_MaintShopID,
           LaborRateTypeID = COALESCE(p_LaborRateTypeID, 1), HourlyRate = COALESCE(p_HourlyRate, 0),
           LaborRateID = p_LaborRateID, ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE DirectID = p_DirectID;
END //

CREATE PROCEDURE TechnicianDirectDelete(IN p_DirectID INT)
BEGIN
    DELETE FROM maint.TechnicianDirect WHERE DirectID = p_DirectID;
END //

-- Indirect repairs with their group/component/action texts; by ID, or the one with the given
-- reason, schedule, action and billable flag.
CREATE PROCEDURE IndirectRepairGet(
    IN p_IndirectRepairID INT, IN p_RepairReasonID INT, IN p_RepairScheduleID INT,
    IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN)
BEGIN
    SELECT ir.IndirectRepairID, ir.RepairReasonID, ir.RepairScheduleID, ir.RepairGroupComponentActionID, ir.IsBillable,
           ir.CreatedDate, ir.CreatedUserID, ir.ModifiedDate, ir.ModifiedUserID, COALESCE(gca.GroupDesc, '') AS GroupDesc,
           COALESCE(gca.ComponentDesc, '') AS ComponentDesc, COALESCE(gca.ActionDesc, '') AS ActionDesc
      FROM maint.IndirectRepair ir
      LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = ir.RepairGroupComponentActionID
     WHERE (p_IndirectRepairID IS NULL OR ir.IndirectRepairID = p_IndirectRepairID)
       AND (p_RepairReasonID IS NULL OR ir.RepairReasonID = p_RepairReasonID)
       AND (p_RepairScheduleID IS NULL OR ir.RepairScheduleID = p_RepairScheduleID)
       AND (p_RepairGroupComponentActionID IS NULL OR ir.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_IsBillable IS NULL OR ir.IsBillable = p_IsBillable)
     ORDER BY ir.IndirectRepairID;
END //

CREATE PROCEDURE IndirectRepairInsert(
    OUT p_ModifiedDate DATETIME, IN p_RepairReasonID INT, IN p_RepairScheduleID INT,
    IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN, IN p_ModifiedUserID INT,
    OUT p_IndirectRepairID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.IndirectRepair (RepairReasonID, RepairScheduleID, RepairGroupComponentActionID, IsBillable,
                                      CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_RepairReasonID, p_RepairScheduleID, p_RepairGroupComponentActionID, COALESCE(p_IsBillable, 0),
            p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_IndirectRepairID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IndirectRepairUpdate(
    IN p_IndirectRepairID INT, OUT p_ModifiedDate DATETIME, IN p_RepairReasonID INT, IN p_RepairScheduleID INT,
    IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN, IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.IndirectRepair
       SET RepairReasonID = p_RepairReasonID, RepairScheduleID = p_RepairScheduleID,
           RepairGroupComponentActionID = p_RepairGroupComponentActionID, IsBillable = COALESCE(p_IsBillable, 0),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE IndirectRepairID = p_IndirectRepairID;
END //

CREATE PROCEDURE IndirectRepairDelete(IN p_IndirectRepairID INT)
BEGIN
    DELETE FROM maint.IndirectRepair WHERE IndirectRepairID = p_IndirectRepairID;
END //

-- Indirect labor with its texts and cost (maint.vIndirectLaborDetail) by ID, technician, shops (IDs), user's
-- shops, overlapped span; obsolete technicians when asked. With a record limit: the count, then that many rows.
CREATE PROCEDURE IndirectLaborGet(
    IN p_IndirectLaborID INT, IN p_TechnicianID INT, IN p_MaintShopID VARCHAR(4000), IN p_UserID INT,
    IN p_NumberOfRecordToDisplay INT, IN p_TechnicianIsObsolete BOOLEAN, IN p_StartDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpIndirectLaborGet;
    CREATE TEMPORARY TABLE tmpIndirectLaborGet AS
    SELECT v.*
      FROM maint.vIndirectLaborDetail v
     WHERE (p_IndirectLaborID IS NULL OR v.IndirectLaborID = p_IndirectLaborID)
       AND (p_TechnicianID IS NULL OR v.TechnicianID = p_TechnicianID)
       AND (NULLIF(p_MaintShopID, '') IS NULL OR FIND_IN_SET(v.MaintShopID, REPLACE(p_MaintShopID, ' ', '')) > 0)
       AND (p_UserID IS NULL OR v.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID))
       AND (COALESCE(p_TechnicianIsObsolete, 1) = 1 OR v.TechnicianIsObsolete = 0)
       AND (p_EndDate IS NULL OR v.TransactionDate < p_EndDate)
       AND (p_StartDate IS NULL OR v.IndirectLaborEndDateTime > p_StartDate);
    IF p_NumberOfRecordToDisplay IS NOT NULL THEN
        SELECT COUNT(*) AS NumberOfRecord FROM tmpIndirectLaborGet;
        SELECT * FROM tmpIndirectLaborGet ORDER BY TransactionDate DESC, IndirectLaborID DESC LIMIT p_NumberOfRecordToDisplay;
    ELSE
        SELECT * FROM tmpIndirectLaborGet ORDER BY TransactionDate, IndirectLaborID;
    END IF;
    DROP TEMPORARY TABLE tmpIndirectLaborGet;
END //

CREATE PROCEDURE IndirectLaborInsert(
    OUT p_ModifiedDate DATETIME, IN p_IndirectRepairID INT, IN p_TransactionDate DATETIME, IN p_TechnicianID INT,
    IN p_LaborShiftID INT, IN p_LaborShiftStartTime DATETIME, IN p_LaborShiftEndTime DATETIME,
    IN p_LaborShiftBitMask INT, IN p_MaintShopID INT, IN p_Hours DECIMAL(18,4), IN p_OvertimeHours DECIMAL(18,4),
    IN p_LaborRateID INT, IN p_HourlyRate DECIMAL(18,4), IN p_OvertimeMultiplier DECIMAL(18,4),
    IN p_ChargeOvertime INT, IN p_ModifiedUserID INT, OUT p_IndirectLaborID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.IndirectLabor (IndirectRepairID, TransactionDate, TechnicianID, LaborShiftID, LaborShiftStartTime,
                                     LaborShiftEndTime, LaborShiftBitMask, MaintShopID, Hours, OvertimeHours,
                                     LaborRateID, HourlyRate, OvertimeMultiplier, ChargeOvertime, CreatedUserID,
                                     CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_IndirectRepairID, p_TransactionDate, p_TechnicianID, p_LaborShiftID, p_LaborShiftStartTime,
            p_LaborShiftEndTime, COALESCE(p_LaborShiftBitMask, 0), p_MaintShopID, COALESCE(p_Hours, 0),
            COALESCE(p_OvertimeHours, 0), p_LaborRateID, COALESCE(p_HourlyRate, 0), p_OvertimeMultiplier,
            COALESCE(p_ChargeOvertime, 0), p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_IndirectLaborID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IndirectLaborUpdate(
    IN p_IndirectLaborID INT, IN p_IsObsolete BOOLEAN, OUT p_ModifiedDate DATETIME, IN p_IndirectRepairID INT,
    IN p_TransactionDate DATETIME, IN p_TechnicianID INT, IN p_LaborShiftID INT, IN p_LaborShiftStartTime DATETIME,
    IN p_LaborShiftEndTime DATETIME, IN p_LaborShiftBitMask INT, IN p_MaintShopID INT, IN p_Hours DECIMAL(18,4),
    IN p_OvertimeHours DECIMAL(18,4), IN p_LaborRateID INT, IN p_HourlyRate DECIMAL(18,4),
    IN p_OvertimeMultiplier DECIMAL(18,4), IN p_ChargeOvertime INT, IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.IndirectLabor
       SET IndirectRepairID = p_IndirectRepairID, TransactionDate = p_TransactionDate, TechnicianID = p_TechnicianID,
           LaborShiftID = p_LaborShiftID, LaborShiftStartTime = p_LaborShiftStartTime,
           LaborShiftEndTime = p_LaborShiftEndTime, LaborShiftBitMask = COALESCE(p_LaborShiftBitMask, 0),
           MaintShopID = p_MaintShopID, Hours = COALESCE(p_Hours, 0), OvertimeHours = COALESCE(p_OvertimeHours, 0),
           LaborRateID = p_LaborRateID, HourlyRate = COALESCE(p_HourlyRate, 0),
           OvertimeMultiplier = p_OvertimeMultiplier, ChargeOvertime = COALESCE(p_ChargeOvertime, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE IndirectLaborID = p_IndirectLaborID;
END //

CREATE PROCEDURE IndirectLaborDelete(IN p_IndirectLaborID INT)
BEGIN
    DELETE FROM maint.IndirectLabor WHERE IndirectLaborID = p_IndirectLaborID;
END //

-- Indirect labor on the same indirect repair, of the technician (or of any technician in the
-- list), starting at the same time or overlapping the span.
CREATE PROCEDURE IndirectLaborCheck(
    IN p_IndirectRepairID INT, IN p_TechnicianID INT, IN p_TransactionDate DATETIME,
    IN p_IndirectLaborEndDateTime DATETIME, IN p_TechnicianList LONGTEXT)
BEGIN
    SELECT il.TechnicianID
      FROM maint.IndirectLabor il
     WHERE il.IndirectRepairID = p_IndirectRepairID
       AND ((p_TechnicianID IS NOT NULL AND il.TechnicianID = p_TechnicianID)
            OR il.TechnicianID IN (SELECT j.Technician FROM JSON_TABLE(COALESCE(p_TechnicianList, '[]'), '$[*]'
                                       COLUMNS (Technician INT PATH '$.Technician')) j))
       AND (il.TransactionDate = p_TransactionDate
            OR (p_IndirectLaborEndDateTime > p_TransactionDate AND il.TransactionDate < p_IndirectLaborEndDateTime
                AND TIMESTAMPADD(SECOND, ROUND((il.Hours + il.OvertimeHours) * 3600), il.TransactionDate) > p_TransactionDate));
END //

-- Technicians of the list with direct or indirect labor overlapping the span, leaving out the
-- entry being saved.
CREATE PROCEDURE TechnicianIsExists(
    IN p_TechnicianList LONGTEXT, IN p_TransactionDate DATETIME, IN p_IndirectLaborEndDateTime DATETIME,
    IN p_IndirectLaborID INT, IN p_LaborID INT)
BEGIN
    SELECT DISTINCT x.TechnicianID
      FROM (SELECT il.TechnicianID, il.TransactionDate AS StartDate,
                   TIMESTAMPADD(SECOND, ROUND((il.Hours + il.OvertimeHours) * 3600), il.TransactionDate) AS EndDate
              FROM maint.IndirectLabor il
             WHERE p_IndirectLaborID IS NULL OR il.IndirectLaborID <> p_IndirectLaborID
            UNION ALL
            SELECT l.TechnicianID, l.TransactionDate,
                   TIMESTAMPADD(SECOND, ROUND((l.Hours + l.OvertimeHours) * 3600), l.TransactionDate)
              FROM maint.Labor l
             WHERE p_LaborID IS NULL OR l.LaborID <> p_LaborID) x
     WHERE x.TechnicianID IN (SELECT j.Technician FROM JSON_TABLE(COALESCE(p_TechnicianList, '[]'), '$[*]'
                                  COLUMNS (Technician INT PATH '$.Technician')) j)
       AND x.StartDate < p_IndirectLaborEndDateTime AND x.EndDate > p_TransactionDate;
END //

-- Planned indirect labor with its texts (maint.vPlannedIndirectLaborDetail) by ID, technician, shops (IDs),
-- the user's shops, a span it overlaps; an obsolete technician's plans only when asked.
CREATE PROCEDURE PlannedIndirectLaborGet(
    IN p_PlannedIndirectLaborID INT, IN p_TechnicianIsObsolete BOOLEAN, IN p_TechnicianID INT,
    IN p_MaintShopID VARCHAR(4000), IN p_UserID INT, IN p_StartDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    SELECT v.*
      FROM maint.vPlannedIndirectLaborDetail v
     WHERE (p_PlannedIndirectLaborID IS NULL OR v.PlannedIndirectLaborID = p_PlannedIndirectLaborID)
       AND (COALESCE(p_TechnicianIsObsolete, 1) = 1 OR v.TechnicianIsObsolete = 0)
       AND (p_TechnicianID IS NULL OR v.TechnicianID = p_TechnicianID)
       AND (NULLIF(p_MaintShopID, '') IS NULL OR FIND_IN_SET(v.MaintShopID, REPLACE(p_MaintShopID, ' ', '')) > 0)
       AND (p_UserID IS NULL OR v.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID))
       AND (p_EndDate IS NULL OR v.TransactionStartDate < p_EndDate)
       AND (p_StartDate IS NULL OR v.TransactionEndDate > p_StartDate)
     ORDER BY v.TransactionStartDate, v.PlannedIndirectLaborID;
END //

CREATE PROCEDURE PlannedIndirectLaborInsert(
    IN p_IndirectRepairID INT, IN p_TransactionStartDate DATETIME, IN p_TransactionEndDate DATETIME,
    IN p_TechnicianID INT, IN p_LaborShiftID INT, IN p_MaintShopID INT, IN p_Hours DECIMAL(18,4),
    IN p_IsRecurring BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    OUT p_PlannedIndirectLaborID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.PlannedIndirectLabor (IndirectRepairID, TransactionStartDate, TransactionEndDate, TechnicianID,
                                            LaborShiftID, MaintShopID, Hours, IsRecurring, CreatedUserID, CreatedDate,
                                            ModifiedUserID, ModifiedDate)
    VALUES (p_IndirectRepairID, p_TransactionStartDate, p_TransactionEndDate, p_TechnicianID, p_LaborShiftID,
            p_MaintShopID, COALESCE(p_Hours, 0), COALESCE(p_IsRecurring, 0), p_CreatedUserID, p_CreatedDate,
            p_ModifiedUserID, p_ModifiedDate);
    SET p_PlannedIndirectLaborID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PlannedIndirectLaborUpdate(
    IN p_PlannedIndirectLaborID INT, IN p_IndirectRepairID INT, IN p_TransactionStartDate DATETIME,
    IN p_TransactionEndDate DATETIME, IN p_TechnicianID INT, IN p_LaborShiftID INT, IN p_MaintShopID INT,
    IN p_Hours DECIMAL(18,4), IN p_IsRecurring BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.PlannedIndirectLabor
       SET IndirectRepairID = p_IndirectRepairID, TransactionStartDate = p_TransactionStartDate,
           TransactionEndDate = p_TransactionEndDate, TechnicianID = p_TechnicianID, LaborShiftID = p_LaborShiftID,
           MaintShopID = p_MaintShopID, Hours = COALESCE(p_Hours, 0), IsRecurring = COALESCE(p_IsRecurring, 0),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE PlannedIndirectLaborID = p_PlannedIndirectLaborID;
END //

CREATE PROCEDURE PlannedIndirectLaborDelete(IN p_PlannedIndirectLaborID INT)
BEGIN
    DELETE FROM maint.PlannedIndirectLabor WHERE PlannedIndirectLaborID = p_PlannedIndirectLaborID;
END //

-- A plan of the technician on the same indirect repair whose span overlaps the given one.
CREATE PROCEDURE PlannedIndirectLaborIsExists(
    IN p_IndirectRepairID INT, IN p_TechnicianID INT, IN p_TransactionStartDate DATETIME,
    IN p_TransactionEndDate DATETIME)
BEGIN
    SELECT PlannedIndirectLaborID
      FROM maint.PlannedIndirectLabor
     WHERE IndirectRepairID = p_IndirectRepairID AND TechnicianID = p_TechnicianID
       AND TransactionStartDate < p_TransactionEndDate AND TransactionEndDate > p_TransactionStartDate
     LIMIT 1;
END //

DELIMITER ;
