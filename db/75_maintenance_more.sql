-- Maintenance, further: repair notes, technicians clocked on to indirect repairs,
-- outsourced part issues, the shop floor views (clocked-on technicians, work in progress, planned
-- indirect labor), technician productivity, the work order / repair / labor / part issue grids
-- with their paging, the cost totals of repairs, work orders and direct charges, and the
-- existence checks the work order, repair, labor, sublet and pending repair paths ask.

USE maint;

-- Notes of a repair, or of a pending repair (IsPending: RepairID then holds the PendingRepairID).
CREATE TABLE RepairNote (
    RepairNoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairID INT NOT NULL,
    IsPending BOOLEAN NOT NULL DEFAULT 0,
    RepairNoteSubject VARCHAR(255) NULL,
    RepairNoteText TEXT NOT NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_RepairNote_RepairID (RepairID, IsPending)
);

-- A technician clocked on to an indirect repair (shop time, training, ...) until clocked off.
CREATE TABLE TechnicianIndirect (
    IndirectID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IndirectRepairID INT NOT NULL,
    TechnicianID INT NOT NULL,
    TransactionDate DATETIME NOT NULL,
    LaborShiftID INT NOT NULL,
    LaborShiftStartTime DATETIME NOT NULL,
    LaborShiftEndTime DATETIME NOT NULL,
    LaborShiftBitMask INT NOT NULL DEFAULT 0,
    MaintShopID INT NOT NULL,
    LaborRateTypeID INT NOT NULL DEFAULT 4,
    HourlyRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    OvertimeMultiplier DECIMAL(18,4) NOT NULL DEFAULT 1,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_TechnicianIndirect_TechnicianID (TechnicianID),
    CONSTRAINT FK_TechnicianIndirect_IndirectRepair FOREIGN KEY (IndirectRepairID) REFERENCES IndirectRepair (IndirectRepairID)
);

-- A part issued from an outside vendor's invoice line instead of the storeroom.
CREATE TABLE OutsourcedPartIssue (
    PartIssueID INT NOT NULL PRIMARY KEY,
    InvoiceID INT NOT NULL,
    LineItem INT NULL,
    VendorPartNumber VARCHAR(50) NULL,
    CONSTRAINT FK_OutsourcedPartIssue_PartsIssue FOREIGN KEY (PartIssueID) REFERENCES PartsIssue (PartsIssueID) ON DELETE CASCADE
);

-- ---------------------------------------------------------------------------------------------
-- Views the lists below share
-- ---------------------------------------------------------------------------------------------

-- A work order with the texts its readers show (the columns of maint.WorkOrderGet, and the
-- asset's license and department).
CREATE OR REPLACE VIEW vWorkOrderDetail AS
SELECT d.DocumentID, d.DepartmentID, COALESCE(dep.Department, '') AS Department,
       COALESCE(dep.DepartmentDesc, '') AS DepartmentDesc, d.MaintShopID, COALESCE(d.BillCode, '') AS BillCode, d.InDate,
       d.Description, d.PersonID, d.CreatedUserID, d.CreatedDate, d.ModifiedUserID, d.ModifiedDate,
       d.IsApprovedAboveThreshold, d.ApprovedAboveThresholdUserID, d.ApprovedAboveThresholdDate, d.IsObsolete,
       w.AssetID, w.OutDate, w.PromiseDate, w.PriorityID, w.Status, s.StatusDesc, w.IsDisableDowntime,
       w.BarcodeImage, w.OrderID, w.InvoiceID, COALESCE(ms.MaintShop, '') AS MaintShop,
       COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc, COALESCE(bc.BillCodeDesc, '') AS BillCodeDesc, p.FirstName,
       p.LastName, p.EmployeeNumber, a.AssetNumber, a.AssetOrganization, o.OrganizationDesc,
       COALESCE(a.AssetStatus, '') AS AssetStatus, pr.Priority AS PriorityDesc, NULL AS StatementID, a.License,
       a.AssetDepartment
  FROM maint.Document d
  JOIN maint.WorkOrder w ON w.DocumentID = d.DocumentID
  LEFT JOIN faster.TLDepartment dep ON dep.DepartmentID = d.DepartmentID
  LEFT JOIN faster.TLWorkOrderStatus s ON s.Status = w.Status
  LEFT JOIN asset.Asset a ON a.AssetID = w.AssetID
  LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
  LEFT JOIN faster.TLBillCode bc ON bc.BillCode = d.BillCode
  LEFT JOIN faster.Person p ON p.PersonID = d.PersonID
  LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
  LEFT JOIN faster.TLPriority pr ON pr.PriorityID = w.PriorityID;

-- A repair with the texts its readers show (the columns of maint.RepairGet, and the work order's
-- promise date, the asset's department, serial number and license, the technician's name).
CREATE OR REPLACE VIEW vRepairDetail AS
SELECT r.RepairID, r.DocumentID, r.RepairStatusID, r.TechnicianID, r.MaintShopID, r.PriorityID, r.CreatedDate,
       r.RepairReasonID, r.RepairScheduleID, r.RepairGroupComponentActionID, r.IsBillable, r.LaborStandardID,
       COALESCE(gca.GroupDesc, '') AS GroupDesc, COALESCE(gca.ComponentDesc, '') AS ComponentDesc,
       COALESCE(gca.ActionDesc, '') AS ActionDesc, COALESCE(gca.`Group`, '') AS `Group`,
       COALESCE(gca.Component, '') AS Component, COALESCE(gca.Action, '') AS Action,
       COALESCE(rs.Status, '') AS Status, COALESCE(rr.Reason, '') AS Reason, COALESCE(sch.Schedule, '') AS Schedule,
       r.CreatedUserID, r.ModifiedUserID, r.ModifiedDate, COALESCE(w.AssetID, dc.AssetID) AS AssetID,
       r.WarrantyClaimID, a.AssetNumber, a.AssetStatus, NULL AS AssetWarrantyTypeID, d.InDate, r.EstimatedStartDate,
       r.EstimatedHours, r.ShiftID, r.TimeStandardID, r.TimeStandardHours, r.AlertID, p.FirstName, p.LastName,
       gca.RepairGroupID, pr.Priority, pr.Priority AS PriorityDesc, ms.MaintShop,
       COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc, ws.StatusDesc AS WorkOrderStatus,
       a.AssetOrganization AS Organization, o.OrganizationDesc, al.Alert, al.Description, NULL AS LaborStandardDesc,
       CONCAT(gca.`Group`, '-', gca.Component, '-', gca.Action) AS RepairCode, gca.SaID,
       d.IsObsolete AS DocumentIsObsolete, w.Status AS WorkOrderStatusCode, w.PromiseDate, a.AssetDepartment,
       a.SerialNumber, a.License, CONCAT(p.FirstName, ' ', p.LastName) AS TechnicianName,
       CONCAT_WS('/', gca.GroupDesc, gca.ComponentDesc, gca.ActionDesc) AS RepairDesc
  FROM maint.Repair r
  JOIN maint.Document d ON d.DocumentID = r.DocumentID
  LEFT JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
  LEFT JOIN maint.DirectCharge dc ON dc.DocumentID = r.DocumentID
  LEFT JOIN asset.Asset a ON a.AssetID = COALESCE(w.AssetID, dc.AssetID)
  LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = r.RepairGroupComponentActionID
  LEFT JOIN faster.IXLATORepairStatus rs ON rs.RepairStatusID = r.RepairStatusID
  LEFT JOIN faster.TLRepairReason rr ON rr.RepairReasonID = r.RepairReasonID
  LEFT JOIN faster.TLRepairSchedule sch ON sch.RepairScheduleID = r.RepairScheduleID
  LEFT JOIN faster.TLTechnician t ON t.TechnicianID = r.TechnicianID
  LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
  LEFT JOIN faster.TLPriority pr ON pr.PriorityID = r.PriorityID
  LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = r.MaintShopID
  LEFT JOIN faster.TLWorkOrderStatus ws ON ws.Status = w.Status
  LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
  LEFT JOIN maint.Alert al ON al.AlertID = r.AlertID;

-- A labor row with its end, cost (hours at the hourly rate, overtime at the multiplier, or the
-- flat rate), shop, shift, rate type, technician and repair texts.
CREATE OR REPLACE VIEW vLaborDetail AS
SELECT l.LaborID, l.RepairID, r.DocumentID, l.TechnicianID, l.MaintShopID, l.LaborShiftID, l.TransactionDate,
       l.TransactionDate AS StartDateTime,
       TIMESTAMPADD(SECOND, ROUND((l.Hours + l.OvertimeHours) * 3600), l.TransactionDate) AS EndDateTime,
       l.Hours, l.OvertimeHours, l.HourlyRate AS BillableRate, l.OvertimeMultiplier, l.RateTypeID,
       COALESCE(rt.RateType, '') AS RateType, l.IsObsolete, l.StatementID,
       CAST(CASE WHEN f.LaborID IS NULL THEN 0 WHEN f.LaborFlatRateTypeID = 1 THEN f.Rate ELSE f.Rate * l.HourlyRate END
            AS DECIMAL(18,4)) AS FlatRateCost,
       CAST(CASE WHEN l.RateTypeID = 5 AND f.LaborID IS NOT NULL
                 THEN IF(f.LaborFlatRateTypeID = 1, f.Rate, f.Rate * l.HourlyRate)
                 WHEN l.OvertimeMultiplier > 0
                 THEN l.Hours * l.HourlyRate + l.OvertimeHours * l.HourlyRate * l.OvertimeMultiplier
                 ELSE (l.Hours + l.OvertimeHours) * l.HourlyRate END AS DECIMAL(18,4)) AS TotalCost,
       COALESCE(ms.MaintShop, '') AS MaintShop, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc,
       COALESCE(s.LaborShiftDesc, '') AS LaborShiftDesc, COALESCE(p.FirstName, '') AS FirstName,
       COALESCE(p.LastName, '') AS LastName, COALESCE(t.MaintShopID, l.MaintShopID) AS TechnicianMaintShopID,
       COALESCE(t.IsObsolete, 0) AS TechnicianIsObsolete,
       COALESCE(gca.GroupDesc, '') AS GroupDesc, COALESCE(gca.ComponentDesc, '') AS ComponentDesc,
       COALESCE(gca.ActionDesc, '') AS ActionDesc,
       CONCAT_WS('/', gca.GroupDesc, gca.ComponentDesc, gca.ActionDesc) AS RepairDesc
  FROM maint.Labor l
  JOIN maint.Repair r ON r.RepairID = l.RepairID
  LEFT JOIN maint.LaborFlatRate f ON f.LaborID = l.LaborID
  LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = l.LaborShiftID
  LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = l.MaintShopID
  LEFT JOIN faster.IXLATOLaborRateType rt ON rt.RateTypeID = l.RateTypeID
  LEFT JOIN faster.TLTechnician t ON t.TechnicianID = l.TechnicianID
  LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
  LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = r.RepairGroupComponentActionID;

-- An indirect labor row with its end, cost, hours, technician, shop, shift and repair texts.
CREATE OR REPLACE VIEW vIndirectLaborDetail AS
SELECT il.IndirectLaborID, il.IndirectRepairID, il.TransactionDate, il.TechnicianID, il.LaborShiftID,
       il.LaborShiftStartTime, il.LaborShiftEndTime, il.LaborShiftBitMask, il.MaintShopID, il.Hours, il.OvertimeHours,
       il.LaborRateID, il.OvertimeMultiplier, il.HourlyRate, il.ChargeOvertime, il.StatementID, il.IsObsolete,
       il.CreatedDate, il.CreatedUserID, il.ModifiedDate, il.ModifiedUserID,
       TIMESTAMPADD(SECOND, ROUND((il.Hours + il.OvertimeHours) * 3600), il.TransactionDate) AS IndirectLaborEndDateTime,
       COALESCE(gca.GroupDesc, '') AS GroupDesc, COALESCE(gca.ComponentDesc, '') AS ComponentDesc,
       COALESCE(gca.ActionDesc, '') AS ActionDesc, COALESCE(p.FirstName, '') AS FirstName,
       COALESCE(p.LastName, '') AS LastName, p.MiddleInitial, COALESCE(s.LaborShiftDesc, '') AS LaborShiftDesc,
       COALESCE(ms.MaintShop, '') AS MaintShop, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc,
       CAST(il.Hours * il.HourlyRate + il.OvertimeHours * il.HourlyRate * COALESCE(il.OvertimeMultiplier, 1)
            AS DECIMAL(18,4)) AS TotalCost,
       il.Hours + il.OvertimeHours AS TotalHours, COALESCE(t.IsObsolete, 0) AS TechnicianIsObsolete,
       COALESCE(t.MaintShopID, il.MaintShopID) AS TechnicianMaintShopID,
       CONCAT_WS('/', gca.GroupDesc, gca.ComponentDesc, gca.ActionDesc) AS IndirectRepairDesc
  FROM maint.IndirectLabor il
  JOIN maint.IndirectRepair ir ON ir.IndirectRepairID = il.IndirectRepairID
  LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = ir.RepairGroupComponentActionID
  LEFT JOIN faster.TLTechnician t ON t.TechnicianID = il.TechnicianID
  LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
  LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = il.LaborShiftID
  LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = il.MaintShopID;

-- A planned indirect labor row with its technician, shop, shift and repair texts.
CREATE OR REPLACE VIEW vPlannedIndirectLaborDetail AS
SELECT pl.PlannedIndirectLaborID, pl.IndirectRepairID, pl.TransactionStartDate, pl.TransactionEndDate,
       pl.TechnicianID, pl.LaborShiftID, pl.MaintShopID, pl.Hours, pl.IsRecurring, pl.CreatedDate, pl.CreatedUserID,
       pl.ModifiedDate, pl.ModifiedUserID, COALESCE(p.FirstName, '') AS FirstName, COALESCE(p.LastName, '') AS LastName,
       COALESCE(p.MiddleInitial, '') AS MiddleInitial, COALESCE(s.LaborShiftDesc, '') AS LaborShiftDesc,
       COALESCE(ms.MaintShop, '') AS MaintShop, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc,
       COALESCE(gca.GroupDesc, '') AS GroupDesc, COALESCE(gca.ComponentDesc, '') AS ComponentDesc,
       COALESCE(gca.ActionDesc, '') AS ActionDesc, COALESCE(t.IsObsolete, 0) AS TechnicianIsObsolete
  FROM maint.PlannedIndirectLabor pl
  JOIN maint.IndirectRepair ir ON ir.IndirectRepairID = pl.IndirectRepairID
  LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = ir.RepairGroupComponentActionID
  LEFT JOIN faster.TLTechnician t ON t.TechnicianID = pl.TechnicianID
  LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
  LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = pl.LaborShiftID
  LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = pl.MaintShopID;

-- What a repair cost: its labor (not obsolete), its parts issued net of returns with shipping,
-- tax and other charges, its sublets (not obsolete) at their subtotal; the parts' and sublets'
-- markup apart (a rate: cost * Markup).
CREATE OR REPLACE VIEW vRepairCost AS
SELECT r.RepairID, r.DocumentID,
       CAST(COALESCE((SELECT SUM(v.TotalCost) FROM maint.vLaborDetail v
                       WHERE v.RepairID = r.RepairID AND v.IsObsolete = 0), 0) AS DECIMAL(18,4)) AS LaborCost,
       CAST(COALESCE((SELECT SUM((i.Qty - i.ReturnToInventory - i.ReturnToVendor) * i.UnitCost + i.ShippingCost + i.TaxCost
                                 + COALESCE((SELECT SUM(oc.UnitCost * oc.Qty + oc.TaxCost) FROM maint.PartIssueOtherCharge oc
                                              WHERE oc.PartIssueID = i.PartsIssueID), 0))
                        FROM maint.PartsIssue i WHERE i.RepairID = r.RepairID), 0) AS DECIMAL(18,4)) AS PartsIssueCost,
       CAST(COALESCE((SELECT SUM(((i.Qty - i.ReturnToInventory - i.ReturnToVendor) * i.UnitCost + i.ShippingCost + i.TaxCost)
                                 * i.Markup)
                        FROM maint.PartsIssue i WHERE i.RepairID = r.RepairID), 0) AS DECIMAL(18,4)) AS PartsIssueMarkupCost,
       CAST(COALESCE((SELECT SUM(s.SubTotalCost) FROM maint.Sublet s
                       WHERE s.RepairID = r.RepairID AND s.IsObsolete = 0), 0) AS DECIMAL(18,4)) AS SubletCost,
       CAST(COALESCE((SELECT SUM(s.SubTotalCost * s.Markup) FROM maint.Sublet s
                       WHERE s.RepairID = r.RepairID AND s.IsObsolete = 0), 0) AS DECIMAL(18,4)) AS SubletMarkupCost
  FROM maint.Repair r;

-- ---------------------------------------------------------------------------------------------
-- Grid paging: the sort a grid asks for, if it names one of the grid's columns (and ASC or
-- DESC), else the grid's default; one page of the rows a grid procedure put in a temporary table
-- (named with its schema when it is not maint's). The asset, part issue and fuel grids use it too.
-- ---------------------------------------------------------------------------------------------

DELIMITER //

CREATE FUNCTION GridOrderBy(p_SortExpression VARCHAR(200), p_Columns VARCHAR(2000), p_Default VARCHAR(200))
RETURNS VARCHAR(300) DETERMINISTIC
BEGIN
    DECLARE v_Sort VARCHAR(200) DEFAULT TRIM(COALESCE(p_SortExpression, ''));
    DECLARE v_Column VARCHAR(200) DEFAULT SUBSTRING_INDEX(v_Sort, ' ', 1);
    DECLARE v_Direction VARCHAR(200) DEFAULT UPPER(TRIM(SUBSTRING(v_Sort, CHAR_LENGTH(v_Column) + 1)));
    IF v_Column REGEXP '^[A-Za-z_][A-Za-z0-9_]*$' AND FIND_IN_SET(LOWER(v_Column), LOWER(p_Columns)) > 0
       AND v_Direction IN ('', 'ASC', 'DESC') THEN
        RETURN CONCAT('`', v_Column, '` ', IF(v_Direction = 'DESC', 'DESC', 'ASC'));
    END IF;
    RETURN p_Default;
END //

CREATE PROCEDURE GridPage(IN p_TempTable VARCHAR(64), IN p_OrderBy VARCHAR(300), IN p_PageSize INT, IN p_PageNum INT)
BEGIN
    DECLARE v_Limit BIGINT DEFAULT IF(COALESCE(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_Offset BIGINT DEFAULT IF(COALESCE(p_PageSize, 0) > 0, GREATEST(COALESCE(p_PageNum, 0), 0) * p_PageSize, 0);
    SET @maintGridPageSql = CONCAT('SELECT * FROM ', p_TempTable, ' ORDER BY ', p_OrderBy, ' LIMIT ? OFFSET ?');
    PREPARE maintGridPageStatement FROM @maintGridPageSql;
    EXECUTE maintGridPageStatement USING v_Limit, v_Offset;
    DEALLOCATE PREPARE maintGridPageStatement;
END //

-- ---------------------------------------------------------------------------------------------
-- Repair notes
-- ---------------------------------------------------------------------------------------------

-- Notes by ID, of a repair (or pending repair), of the repairs of a work order, or by subject
-- (exactly, or holding the text).
CREATE PROCEDURE RepairNoteGet(
    IN p_RepairNoteID INT, IN p_RepairID INT, IN p_IsPending BOOLEAN, IN p_DocumentID INT,
    IN p_RepairNoteSubject VARCHAR(255), IN p_IsExactMatch BOOLEAN)
BEGIN
    SELECT n.RepairNoteID, n.RepairID, n.IsPending, n.RepairNoteSubject, n.RepairNoteText, n.CreatedUserID,
           n.CreatedDate, n.ModifiedUserID, n.ModifiedDate
      FROM maint.RepairNote n
     WHERE (p_RepairNoteID IS NULL OR n.RepairNoteID = p_RepairNoteID)
       AND (p_RepairID IS NULL OR n.RepairID = p_RepairID)
       AND (p_IsPending IS NULL OR n.IsPending = p_IsPending)
       AND (p_DocumentID IS NULL
            OR (n.IsPending = 0 AND n.RepairID IN (SELECT RepairID FROM maint.Repair WHERE DocumentID = p_DocumentID)))
       AND (p_RepairNoteSubject IS NULL OR n.RepairNoteSubject = p_RepairNoteSubject
            OR (COALESCE(p_IsExactMatch, 0) = 0 AND n.RepairNoteSubject LIKE CONCAT('%', p_RepairNoteSubject, '%')))
     ORDER BY n.CreatedDate, n.RepairNoteID;
END //

CREATE PROCEDURE RepairNoteInsert(
    OUT p_RepairNoteID INT, OUT p_CreatedDate DATETIME, IN p_RepairID INT, IN p_IsPending BOOLEAN,
    IN p_CreatedUserID INT, IN p_RepairNoteSubject VARCHAR(255), IN p_RepairNoteText TEXT, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.RepairNote (RepairID, IsPending, RepairNoteSubject, RepairNoteText, CreatedUserID, CreatedDate,
                                  ModifiedUserID, ModifiedDate)
    VALUES (p_RepairID, COALESCE(p_IsPending, 0), p_RepairNoteSubject, COALESCE(p_RepairNoteText, ''), p_CreatedUserID,
            p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_RepairNoteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE RepairNoteUpdate(
    IN p_RepairNoteID INT, IN p_RepairNoteSubject VARCHAR(255), IN p_RepairNoteText TEXT, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.RepairNote
       SET RepairNoteSubject = p_RepairNoteSubject, RepairNoteText = COALESCE(p_RepairNoteText, ''),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE RepairNoteID = p_RepairNoteID;
END //

CREATE PROCEDURE RepairNoteDelete(IN p_RepairNoteID INT)
BEGIN
    DELETE FROM maint.RepairNote WHERE RepairNoteID = p_RepairNoteID;
END //

-- ---------------------------------------------------------------------------------------------
-- Alert notification messages (the text sent for an alert code)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE AlertNotificationMessageInsert(
    IN p_CreatedUserID INT, OUT p_AlertNotificationMessageID INT, OUT p_CreatedDate DATETIME, IN p_AlertCodeID INT,
    IN p_AutoEmailTemplateBodyID INT, IN p_Message LONGTEXT, IN p_ModifiedUserID INT, IN p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO maint.AlertNotificationMessage (AlertCodeID, AutoEmailTemplateBodyID, Message, CreatedDate, CreatedUserID,
                                                ModifiedDate, ModifiedUserID)
    VALUES (p_AlertCodeID, NULLIF(p_AutoEmailTemplateBodyID, 0), p_Message, p_CreatedDate, COALESCE(p_CreatedUserID, 0),
            p_CreatedDate, COALESCE(p_ModifiedUserID, 0));
    SET p_AlertNotificationMessageID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AlertNotificationMessageUpdate(
    IN p_AlertNotificationMessageID INT, IN p_AlertCodeID INT, IN p_AutoEmailTemplateBodyID INT, IN p_Message LONGTEXT,
    IN p_ModifiedUserID INT, INOUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.AlertNotificationMessage
       SET AlertCodeID = p_AlertCodeID, AutoEmailTemplateBodyID = NULLIF(p_AutoEmailTemplateBodyID, 0),
           Message = p_Message, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE AlertNotificationMessageID = p_AlertNotificationMessageID;
END //

CREATE PROCEDURE AlertNotificationMessageDelete(IN p_AlertNotificationMessageID INT)
BEGIN
    DELETE FROM maint.AlertNotificationMessage WHERE AlertNotificationMessageID = p_AlertNotificationMessageID;
END //

-- ---------------------------------------------------------------------------------------------
-- Technicians clocked on to indirect repairs
-- ---------------------------------------------------------------------------------------------

-- By ID, of a technician, or of a technician on an indirect repair (the duplicate check).
CREATE PROCEDURE TechnicianIndirectGet(IN p_IndirectID INT, IN p_TechnicianID INT, IN p_IndirectRepairID INT)
BEGIN
    SELECT ti.IndirectID, ti.IndirectRepairID, ti.TechnicianID, ti.TransactionDate, ti.LaborShiftID,
           ti.LaborShiftStartTime, ti.LaborShiftEndTime, ti.LaborShiftBitMask, ti.MaintShopID, ti.LaborRateTypeID,
           ti.HourlyRate, ti.OvertimeMultiplier, ti.CreatedUserID, ti.CreatedDate, ti.ModifiedUserID, ti.ModifiedDate
      FROM maint.TechnicianIndirect ti
     WHERE (p_IndirectID IS NULL OR ti.IndirectID = p_IndirectID)
       AND (p_TechnicianID IS NULL OR ti.TechnicianID = p_TechnicianID)
       AND (p_IndirectRepairID IS NULL OR ti.IndirectRepairID = p_IndirectRepairID)
     ORDER BY ti.TransactionDate DESC, ti.IndirectID DESC;
END //

CREATE PROCEDURE TechnicianIndirectInsert(
    OUT p_IndirectID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_IndirectRepairID INT,
    IN p_TechnicianID INT, IN p_TransactionDate DATETIME, IN p_LaborShiftID INT, IN p_LaborShiftStartTime DATETIME,
    IN p_LaborShiftEndTime DATETIME, IN p_LaborShiftBitMask INT, IN p_OvertimeMultiplier DECIMAL(18,4),
    IN p_MaintShopID INT, IN p_LaborRateTypeID INT, IN p_HourlyRate DECIMAL(18,4), IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.TechnicianIndirect (IndirectRepairID, TechnicianID, TransactionDate, LaborShiftID,
                                          LaborShiftStartTime, LaborShiftEndTime, LaborShiftBitMask, MaintShopID,
                                          LaborRateTypeID, HourlyRate, OvertimeMultiplier, CreatedUserID, CreatedDate,
                                          ModifiedUserID, ModifiedDate)
    VALUES (p_IndirectRepairID, p_TechnicianID, p_TransactionDate, p_LaborShiftID, p_LaborShiftStartTime,
            p_LaborShiftEndTime, COALESCE(p_LaborShiftBitMask, 0), p_MaintShopID, COALESCE(p_LaborRateTypeID, 4),
            COALESCE(p_HourlyRate, 0), COALESCE(p_OvertimeMultiplier, 1), p_CreatedUserID, p_CreatedDate,
            p_ModifiedUserID, p_ModifiedDate);
    SET p_IndirectID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TechnicianIndirectUpdate(
    IN p_IndirectID INT, IN p_IndirectRepairID INT, IN p_TechnicianID INT, IN p_TransactionDate DATETIME,
    IN p_LaborShiftID INT, IN p_LaborShiftStartTime DATETIME, IN p_LaborShiftEndTime DATETIME,
    IN p_LaborShiftBitMask INT, IN p_OvertimeMultiplier DECIMAL(18,4), IN p_MaintShopID INT, IN p_LaborRateTypeID INT,
    IN p_HourlyRate DECIMAL(18,4), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.TechnicianIndirect
       SET IndirectRepairID = p_IndirectRepairID, TechnicianID = p_TechnicianID, TransactionDate = p_TransactionDate,
           LaborShiftID = p_LaborShiftID, LaborShiftStartTime = p_LaborShiftStartTime,
           LaborShiftEndTime = p_LaborShiftEndTime, LaborShiftBitMask = COALESCE(p_LaborShiftBitMask, 0),
           OvertimeMultiplier = COALESCE(p_OvertimeMultiplier, 1), MaintShopID = p_MaintShopID,
           LaborRateTypeID = COALESCE(p_LaborRateTypeID, 4), HourlyRate = COALESCE(p_HourlyRate, 0),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE IndirectID = p_IndirectID;
END //

CREATE PROCEDURE TechnicianIndirectDelete(IN p_IndirectID INT)
BEGIN
    DELETE FROM maint.TechnicianIndirect WHERE IndirectID = p_IndirectID;
END //

-- ---------------------------------------------------------------------------------------------
-- Shop floor manager: who is clocked on where, work in progress, today's planned indirect labor
-- ---------------------------------------------------------------------------------------------

-- Technicians clocked on to repairs (one by ID, or those of a shop), with the work order, asset,
-- repair texts, shop, shift and the hours the technician already put on that repair.
CREATE PROCEDURE SFMTechnicianDirectGet(IN p_DirectID INT, IN p_MaintShopID INT)
BEGIN
    SELECT td.DirectID, td.RepairID, td.TechnicianID, td.MaintShopID, td.LaborShiftID, td.TransactionDate,
           td.LaborShiftStartTime, td.LaborShiftEndTime, td.LaborShiftBitMask, td.LaborRateTypeID, td.HourlyRate,
           td.OvertimeMultiplier, td.LaborRateID, r.DocumentID, COALESCE(r.AssetNumber, '') AS AssetNumber,
           r.GroupDesc, r.ComponentDesc, r.ActionDesc, p.FirstName, p.LastName,
           CAST(NULL AS DECIMAL(18,2)) AS LaborStandardHours, r.TimeStandardHours,
           COALESCE(ms.MaintShop, '') AS MaintShop, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc,
           COALESCE(s.LaborShiftDesc, '') AS LaborShift,
           CAST(COALESCE((SELECT SUM(l.Hours + l.OvertimeHours) FROM maint.Labor l
                           WHERE l.RepairID = td.RepairID AND l.TechnicianID = td.TechnicianID AND l.IsObsolete = 0), 0)
                AS DECIMAL(18,4)) AS PreviousWorkHours
      FROM maint.TechnicianDirect td
      JOIN maint.vRepairDetail r ON r.RepairID = td.RepairID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = td.TechnicianID
      LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = td.MaintShopID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = td.LaborShiftID
     WHERE (p_DirectID IS NULL OR td.DirectID = p_DirectID)
       AND (p_MaintShopID IS NULL OR td.MaintShopID = p_MaintShopID)
     ORDER BY td.TransactionDate, td.DirectID;
END //

-- Technicians clocked on to indirect repairs (one by ID, or those of a shop).
CREATE PROCEDURE SFMTechnicianIndirectGet(IN p_IndirectID INT, IN p_MaintShopID INT)
BEGIN
    SELECT ti.IndirectID, ti.IndirectRepairID, ti.TechnicianID, ti.MaintShopID, ti.LaborShiftID, ti.TransactionDate,
           ti.LaborShiftStartTime, ti.LaborShiftEndTime, ti.LaborShiftBitMask, ti.LaborRateTypeID, ti.HourlyRate,
           ti.OvertimeMultiplier, COALESCE(gca.GroupDesc, '') AS GroupDesc,
           COALESCE(gca.ComponentDesc, '') AS ComponentDesc, COALESCE(gca.ActionDesc, '') AS ActionDesc, p.FirstName,
           p.LastName, CAST(NULL AS DECIMAL(18,2)) AS LaborStandardHours, COALESCE(ms.MaintShop, '') AS MaintShop,
           COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc, COALESCE(s.LaborShiftDesc, '') AS LaborShift
      FROM maint.TechnicianIndirect ti
      JOIN maint.IndirectRepair ir ON ir.IndirectRepairID = ti.IndirectRepairID
      LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = ir.RepairGroupComponentActionID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = ti.TechnicianID
      LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = ti.MaintShopID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = ti.LaborShiftID
     WHERE (p_IndirectID IS NULL OR ti.IndirectID = p_IndirectID)
       AND (p_MaintShopID IS NULL OR ti.MaintShopID = p_MaintShopID)
     ORDER BY ti.TransactionDate, ti.IndirectID;
END //

-- Work in progress: the indirect repairs technicians are clocked on to now (one entry by ID, or
-- those of a shop), since when, in which shop and shift.
CREATE PROCEDURE SFMWorkInProgressGet(IN p_IndirectLaborID INT, IN p_MaintShopID INT)
BEGIN
    SELECT ti.IndirectID, ti.TechnicianID, ti.TransactionDate, ti.LaborShiftID, COALESCE(gca.GroupDesc, '') AS GroupDesc,
           COALESCE(gca.ComponentDesc, '') AS ComponentDesc, COALESCE(gca.ActionDesc, '') AS ActionDesc, p.FirstName,
           p.LastName, CAST(NULL AS DECIMAL(18,2)) AS LaborStandardHours, COALESCE(ms.MaintShop, '') AS MaintShop,
           COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc, COALESCE(s.LaborShiftDesc, '') AS LaborShift,
           CAST(TIMESTAMPDIFF(SECOND, ti.TransactionDate, UTC_TIMESTAMP()) / 3600 AS DECIMAL(18,4)) AS HoursInProgress
      FROM maint.TechnicianIndirect ti
      JOIN maint.IndirectRepair ir ON ir.IndirectRepairID = ti.IndirectRepairID
      LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = ir.RepairGroupComponentActionID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = ti.TechnicianID
      LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = ti.MaintShopID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = ti.LaborShiftID
     WHERE (p_IndirectLaborID IS NULL OR ti.IndirectID = p_IndirectLaborID)
       AND (p_MaintShopID IS NULL OR ti.MaintShopID = p_MaintShopID)
     ORDER BY ti.TransactionDate, ti.IndirectID;
END //

-- The (not obsolete) technicians of the shops and shifts (comma lists of IDs; none = all), with
-- where they are: clocked on to a work order's repair, to an indirect repair, or not clocked on.
CREATE PROCEDURE SFMTechnicianGet(IN p_MaintShopIDList VARCHAR(4000), IN p_LaborShiftIDList VARCHAR(4000))
BEGIN
    SELECT t.TechnicianID, t.MaintShopID, COALESCE(dr.DocumentID, 0) AS DocumentID, p.FirstName, p.LastName,
           COALESCE(ms.MaintShop, '') AS MaintShop, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc,
           COALESCE(s.LaborShiftDesc, '') AS LaborShift,
           CASE WHEN dr.DocumentID IS NOT NULL THEN 'Direct'
                WHEN EXISTS (SELECT 1 FROM maint.TechnicianIndirect ti WHERE ti.TechnicianID = t.TechnicianID) THEN 'Indirect'
                ELSE 'Available' END AS Status
      FROM faster.TLTechnician t
      JOIN faster.Person p ON p.PersonID = t.PersonID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = t.MaintShopID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = t.LaborShiftID
      LEFT JOIN (SELECT td.TechnicianID, MAX(r.DocumentID) AS DocumentID
                   FROM maint.TechnicianDirect td JOIN maint.Repair r ON r.RepairID = td.RepairID
                  GROUP BY td.TechnicianID) dr ON dr.TechnicianID = t.TechnicianID
     WHERE t.IsObsolete = 0
       AND (NULLIF(p_MaintShopIDList, '') IS NULL OR FIND_IN_SET(t.MaintShopID, REPLACE(p_MaintShopIDList, ' ', '')) > 0)
       AND (NULLIF(p_LaborShiftIDList, '') IS NULL OR FIND_IN_SET(t.LaborShiftID, REPLACE(p_LaborShiftIDList, ' ', '')) > 0)
     ORDER BY p.LastName, p.FirstName, t.TechnicianID;
END //

-- Indirect labor planned for today (UTC) of the technicians that are not obsolete.
CREATE PROCEDURE SFMPlannedLaborIndirectGet()
BEGIN
    SELECT v.*
      FROM maint.vPlannedIndirectLaborDetail v
     WHERE v.TechnicianIsObsolete = 0
       AND v.TransactionStartDate < TIMESTAMPADD(DAY, 1, UTC_DATE()) AND v.TransactionEndDate >= UTC_DATE()
     ORDER BY v.TransactionStartDate, v.PlannedIndirectLaborID;
END //

-- Another technician clocked on to the repair.
CREATE PROCEDURE AnotherTechnicianDirectOnRepairIsExists(IN p_TechnicianID INT, IN p_RepairID INT)
BEGIN
    SELECT td.DirectID
      FROM maint.TechnicianDirect td
     WHERE td.RepairID = p_RepairID AND td.TechnicianID <> p_TechnicianID
     LIMIT 1;
END //

-- A repair still open (not complete, closed or obsolete) on a live document assigned to the
-- technician.
CREATE PROCEDURE TechnicianIsAssignedRepairExists(IN p_TechnicianID INT)
BEGIN
    SELECT r.RepairID
      FROM maint.Repair r
      JOIN maint.Document d ON d.DocumentID = r.DocumentID
     WHERE r.TechnicianID = p_TechnicianID AND d.IsObsolete = 0 AND r.RepairStatusID NOT IN (3, 5, 6, 8)
     LIMIT 1;
END //

-- ---------------------------------------------------------------------------------------------
-- Technician productivity: the clocked direct and indirect labor of the technicians
-- ---------------------------------------------------------------------------------------------

-- Per labor row overlapping the span (direct: work order, asset, repair; indirect: its repair), by technician,
-- technician's shop, shift; obsolete technicians only when asked. The count, then at most that many rows.
CREATE PROCEDURE TechnicianProductivityGet(
    IN p_TechnicianID INT, IN p_MaintShopID INT, IN p_ShiftID INT, IN p_StartDate DATETIME, IN p_EndDate DATETIME,
    IN p_IncludeObsoleteTechnician BOOLEAN, IN p_NoOfRecordsToDisplay INT)
BEGIN
    DECLARE v_Limit INT DEFAULT COALESCE(p_NoOfRecordsToDisplay, 2147483647);
    DROP TEMPORARY TABLE IF EXISTS tmpTechnicianProductivity;
    CREATE TEMPORARY TABLE tmpTechnicianProductivity AS
    SELECT l.TechnicianID, l.LaborID AS EntryID, l.TransactionDate AS SortDate,
           l.LaborShiftID, l.TransactionDate AS LaborTransactionDate, l.EndDateTime AS LaborLogOFFTime,
           CAST(l.Hours AS DECIMAL(18,4)) AS LaborShiftHours, CAST(l.OvertimeHours AS DECIMAL(18,4)) AS LaborOvertimeHours,
           l.DocumentID AS WorkOrderNumber, a.AssetNumber, l.RepairDesc AS LaborRepairDescription,
           CAST(NULL AS SIGNED) AS IndirectLaborShiftID, CAST(NULL AS DATETIME) AS IndirectLaborTransactionDate,
           CAST(NULL AS DATETIME) AS IndirectLaborLogOFFTime, CAST(NULL AS DECIMAL(18,4)) AS IndirectLaborShiftHours,
           CAST(NULL AS DECIMAL(18,4)) AS IndirectLaborOvertimeHours,
           CAST(NULL AS CHAR(200)) AS IndirectLaborRepairDescription, l.FirstName, l.LastName
      FROM maint.vLaborDetail l
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = l.DocumentID
      LEFT JOIN maint.DirectCharge dc ON dc.DocumentID = l.DocumentID
      LEFT JOIN asset.Asset a ON a.AssetID = COALESCE(w.AssetID, dc.AssetID)
     WHERE l.IsObsolete = 0
       AND (p_TechnicianID IS NULL OR l.TechnicianID = p_TechnicianID)
       AND (p_MaintShopID IS NULL OR l.TechnicianMaintShopID = p_MaintShopID)
       AND (p_ShiftID IS NULL OR l.LaborShiftID = p_ShiftID)
       AND (COALESCE(p_IncludeObsoleteTechnician, 0) = 1 OR l.TechnicianIsObsolete = 0)
       AND (p_EndDate IS NULL OR l.TransactionDate < p_EndDate)
       AND (p_StartDate IS NULL OR l.EndDateTime > p_StartDate)
    UNION ALL
    SELECT il.TechnicianID, il.IndirectLaborID, il.TransactionDate,
           NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
           il.LaborShiftID, il.TransactionDate, il.IndirectLaborEndDateTime, il.Hours, il.OvertimeHours,
           il.IndirectRepairDesc, il.FirstName, il.LastName
      FROM maint.vIndirectLaborDetail il
     WHERE il.IsObsolete = 0
       AND (p_TechnicianID IS NULL OR il.TechnicianID = p_TechnicianID)
       AND (p_MaintShopID IS NULL OR il.TechnicianMaintShopID = p_MaintShopID)
       AND (p_ShiftID IS NULL OR il.LaborShiftID = p_ShiftID)
       AND (COALESCE(p_IncludeObsoleteTechnician, 0) = 1 OR il.TechnicianIsObsolete = 0)
       AND (p_EndDate IS NULL OR il.TransactionDate < p_EndDate)
       AND (p_StartDate IS NULL OR il.IndirectLaborEndDateTime > p_StartDate);
    SELECT COUNT(*) AS NumberOfRecord FROM tmpTechnicianProductivity;
    SELECT * FROM tmpTechnicianProductivity
     ORDER BY LastName, FirstName, TechnicianID, SortDate, EntryID
     LIMIT v_Limit;
    DROP TEMPORARY TABLE tmpTechnicianProductivity;
END //

-- ---------------------------------------------------------------------------------------------
-- Indirect labor lists
-- ---------------------------------------------------------------------------------------------

-- Indirect labor on the selected day (UTC), of a technician, of shops (a comma list of IDs), of
-- the user's shops: first the count, then at most that many rows.
CREATE PROCEDURE IndirectLaborCalendarGet(
    IN p_TechnicianID INT, IN p_MaintShopID VARCHAR(4000), IN p_UserID INT, IN p_NumberOfRecordToDisplay INT,
    IN p_SelectedDate DATETIME)
BEGIN
    DECLARE v_Day DATETIME DEFAULT CAST(CAST(COALESCE(p_SelectedDate, UTC_DATE()) AS DATE) AS DATETIME);
    DECLARE v_Limit INT DEFAULT COALESCE(p_NumberOfRecordToDisplay, 2147483647);
    DROP TEMPORARY TABLE IF EXISTS tmpIndirectLaborCalendar;
    CREATE TEMPORARY TABLE tmpIndirectLaborCalendar AS
    SELECT v.*
      FROM maint.vIndirectLaborDetail v
     WHERE (p_TechnicianID IS NULL OR v.TechnicianID = p_TechnicianID)
       AND (NULLIF(p_MaintShopID, '') IS NULL OR FIND_IN_SET(v.MaintShopID, REPLACE(p_MaintShopID, ' ', '')) > 0)
       AND (p_UserID IS NULL OR v.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID))
       AND v.TransactionDate < TIMESTAMPADD(DAY, 1, v_Day) AND v.IndirectLaborEndDateTime >= v_Day;
    SELECT COUNT(*) AS NumberOfRecord FROM tmpIndirectLaborCalendar;
    SELECT * FROM tmpIndirectLaborCalendar ORDER BY TransactionDate, IndirectLaborID LIMIT v_Limit;
    DROP TEMPORARY TABLE tmpIndirectLaborCalendar;
END //

-- Indirect labor of the technicians of the list ([{"Technician": id}, ...]).
CREATE PROCEDURE IndirectLaborTechnicianGet(IN p_TechnicianList LONGTEXT)
BEGIN
    SELECT v.*
      FROM maint.vIndirectLaborDetail v
     WHERE v.TechnicianID IN (SELECT j.Technician FROM JSON_TABLE(COALESCE(p_TechnicianList, '[]'), '$[*]'
                                  COLUMNS (Technician INT PATH '$.Technician')) j)
     ORDER BY v.TechnicianID, v.TransactionDate, v.IndirectLaborID;
END //

-- The indirect labor grid: one row per technician, indirect repair, shop and shift (its latest
-- entry's ID) with the hours and cost in the span; first the count, then at most that many rows.
CREATE PROCEDURE IndirectLaborGridGet(
    IN p_TechnicianID INT, IN p_MaintShopID INT, IN p_UserID INT, IN p_NumberOfRecordToDisplay INT,
    IN p_TechnicianIsObsolete BOOLEAN, IN p_BeginDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    DECLARE v_Limit INT DEFAULT COALESCE(p_NumberOfRecordToDisplay, 2147483647);
    DROP TEMPORARY TABLE IF EXISTS tmpIndirectLaborGrid;
    CREATE TEMPORARY TABLE tmpIndirectLaborGrid AS
    SELECT MAX(v.IndirectLaborID) AS IndirectLaborID, v.IndirectRepairID, v.TechnicianID, v.MaintShopID, v.LaborShiftID,
           MAX(v.LaborShiftDesc) AS LaborShiftDesc, MAX(v.FirstName) AS FirstName, MAX(v.LastName) AS LastName,
           MAX(v.MiddleInitial) AS MiddleInitial, MAX(v.MaintShop) AS MaintShop, MAX(v.MaintShopDesc) AS MaintShopDesc,
           MAX(v.GroupDesc) AS GroupDesc, MAX(v.ComponentDesc) AS ComponentDesc, MAX(v.ActionDesc) AS ActionDesc,
           CAST(SUM(v.TotalCost) AS DECIMAL(18,4)) AS TotalCost, CAST(SUM(v.TotalHours) AS DECIMAL(18,4)) AS TotalHours
      FROM maint.vIndirectLaborDetail v
     WHERE v.IsObsolete = 0
       AND (p_TechnicianID IS NULL OR v.TechnicianID = p_TechnicianID)
       AND (p_MaintShopID IS NULL OR v.MaintShopID = p_MaintShopID)
       AND (p_UserID IS NULL OR v.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID))
       AND (COALESCE(p_TechnicianIsObsolete, 1) = 1 OR v.TechnicianIsObsolete = 0)
       AND (p_BeginDate IS NULL OR v.TransactionDate >= p_BeginDate)
       AND (p_EndDate IS NULL OR v.TransactionDate < p_EndDate)
     GROUP BY v.TechnicianID, v.IndirectRepairID, v.MaintShopID, v.LaborShiftID;
    SELECT COUNT(*) AS NumberOfRecord FROM tmpIndirectLaborGrid;
    SELECT * FROM tmpIndirectLaborGrid ORDER BY LastName, FirstName, IndirectLaborID LIMIT v_Limit;
    DROP TEMPORARY TABLE tmpIndirectLaborGrid;
END //

-- The entries behind a grid row: of the technician, indirect repair, shop and shift, in the span.
CREATE PROCEDURE IndirectLaborDetailGridGet(
    IN p_TechnicianID INT, IN p_IndirectRepairID INT, IN p_MaintShopID INT, IN p_LaborShiftID INT,
    IN p_BeginDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    SELECT v.*
      FROM maint.vIndirectLaborDetail v
     WHERE v.IsObsolete = 0
       AND (p_TechnicianID IS NULL OR v.TechnicianID = p_TechnicianID)
       AND (p_IndirectRepairID IS NULL OR v.IndirectRepairID = p_IndirectRepairID)
       AND (p_MaintShopID IS NULL OR v.MaintShopID = p_MaintShopID)
       AND (p_LaborShiftID IS NULL OR v.LaborShiftID = p_LaborShiftID)
       AND (p_BeginDate IS NULL OR v.TransactionDate >= p_BeginDate)
       AND (p_EndDate IS NULL OR v.TransactionDate < p_EndDate)
     ORDER BY v.TransactionDate, v.IndirectLaborID;
END //

-- The export of grid rows: the entries of the groups (technician, indirect repair, shop, shift) of
-- the listed entries ([{"IndirectLaborID": id}, ...]), in the span.
CREATE PROCEDURE IndirectLaborDetailGridData(IN p_IndirectLaborIDList LONGTEXT, IN p_BeginDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    SELECT v.*
      FROM maint.vIndirectLaborDetail v
      JOIN (SELECT DISTINCT g.TechnicianID, g.IndirectRepairID, g.MaintShopID, g.LaborShiftID
              FROM maint.IndirectLabor g
             WHERE g.IndirectLaborID IN (SELECT COALESCE(j.IndirectLaborID, j.ID)
                                           FROM JSON_TABLE(COALESCE(p_IndirectLaborIDList, '[]'), '$[*]'
                                                COLUMNS (IndirectLaborID INT PATH '$.IndirectLaborID',
                                                         ID INT PATH '$.ID')) j)) k
        ON k.TechnicianID = v.TechnicianID AND k.IndirectRepairID = v.IndirectRepairID
       AND k.MaintShopID = v.MaintShopID AND k.LaborShiftID = v.LaborShiftID
     WHERE v.IsObsolete = 0
       AND (p_BeginDate IS NULL OR v.TransactionDate >= p_BeginDate)
       AND (p_EndDate IS NULL OR v.TransactionDate < p_EndDate)
     ORDER BY v.TechnicianID, v.TransactionDate, v.IndirectLaborID;
END //

-- Indirect repairs whose component is not a default one, with their texts.
CREATE PROCEDURE IndirectRepairNotDefaultGet()
BEGIN
    SELECT ir.IndirectRepairID, ir.RepairReasonID, ir.RepairScheduleID, ir.RepairGroupComponentActionID, ir.IsBillable,
           ir.CreatedDate, ir.CreatedUserID, ir.ModifiedDate, ir.ModifiedUserID, gca.GroupDesc, gca.ComponentDesc,
           gca.ActionDesc
      FROM maint.IndirectRepair ir
      JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = ir.RepairGroupComponentActionID
      JOIN faster.TLRepairComponent c ON c.RepairComponentID = gca.RepairComponentID
     WHERE c.IsDefault = 0
     ORDER BY gca.GroupDesc, gca.ComponentDesc, gca.ActionDesc;
END //

DELIMITER ;
