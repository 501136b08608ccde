-- Maintenance (maint schema): documents (work orders), repairs and their tasks, pending repairs,
-- downtime, notes, meters on a work order, labor (direct, technician clock on/off, indirect,
-- planned indirect); the maintenance code tables they read live in faster.

USE maint;

-- A document is a work order (DocumentType 'W') or a direct charge ('D'); its kind-specific row
-- sits in maint.WorkOrder / maint.DirectCharge under the same DocumentID.
CREATE TABLE Document (
    DocumentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentType CHAR(1) NOT NULL DEFAULT 'W',
    DepartmentID INT NOT NULL,
    MaintShopID INT NOT NULL,
    BillCode VARCHAR(50) NULL,
    InDate DATETIME NOT NULL,
    Description VARCHAR(1000) NULL,
    PersonID INT NULL,
    IsApprovedAboveThreshold BOOLEAN NOT NULL DEFAULT 0,
    ApprovedAboveThresholdUserID INT NULL,
    ApprovedAboveThresholdDate DATETIME NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_Document_MaintShopID (MaintShopID),
    KEY IX_Document_DepartmentID (DepartmentID)
);

CREATE TABLE WorkOrder (
    DocumentID INT NOT NULL PRIMARY KEY,
    AssetID INT NOT NULL,
    OutDate DATETIME NULL,
    PromiseDate DATETIME NULL,
    PriorityID INT NULL,
    Status VARCHAR(10) NOT NULL,
    IsDisableDowntime BOOLEAN NOT NULL DEFAULT 0,
    BarcodeImage LONGBLOB NULL,
    OrderID INT NULL,
    InvoiceID INT NULL,
    KEY IX_WorkOrder_AssetID (AssetID),
    CONSTRAINT FK_WorkOrder_Document FOREIGN KEY (DocumentID) REFERENCES Document (DocumentID)
);

CREATE TABLE Repair (
    RepairID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    RepairStatusID INT NOT NULL,
    TechnicianID INT NULL,
    MaintShopID INT NOT NULL,
    PriorityID INT NULL,
    RepairReasonID INT NOT NULL,
    RepairScheduleID INT NOT NULL,
    RepairGroupComponentActionID INT NOT NULL,
    IsBillable BOOLEAN NOT NULL DEFAULT 0,
    LaborStandardID INT NULL,
    WarrantyClaimID INT NULL,
    AlertID INT NULL,
    EstimatedStartDate DATETIME NULL,
    EstimatedHours DECIMAL(18,2) NULL,
    ShiftID INT NULL,
    TimeStandardID INT NULL,
    TimeStandardHours DECIMAL(18,2) NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_Repair_DocumentID (DocumentID),
    CONSTRAINT FK_Repair_Document FOREIGN KEY (DocumentID) REFERENCES Document (DocumentID)
);

-- The tasks (steps) of a repair.
CREATE TABLE RepairTask (
    RepairTaskID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairID INT NOT NULL,
    StepNumber INT NOT NULL,
    Instruction VARCHAR(1000) NULL,
    ResultID INT NULL,
    Comment VARCHAR(1000) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    KEY IX_RepairTask_RepairID (RepairID),
    CONSTRAINT FK_RepairTask_Repair FOREIGN KEY (RepairID) REFERENCES Repair (RepairID)
);

-- Repairs waiting for an asset's next work order, and the assets they wait on (RepairID is set
-- once a work order took the repair over).
CREATE TABLE PendingRepair (
    PendingRepairID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TechnicianID INT NULL,
    MaintShopID INT NOT NULL,
    PriorityID INT NULL,
    RepairReasonID INT NOT NULL,
    RepairScheduleID INT NOT NULL,
    RepairGroupComponentActionID INT NOT NULL,
    IsBillable BOOLEAN NOT NULL DEFAULT 0,
    LaborStandardID INT NULL,
    EstimatedHours DECIMAL(18,2) NULL,
    ShiftID INT NULL,
    RecallNumber VARCHAR(50) NULL,
    AlertID INT NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL
);

CREATE TABLE PendingRepairAsset (
    PendingRepairAssetID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PendingRepairID INT NULL,
    AssetID INT NOT NULL,
    RepairID INT NULL,
    IsCompleted BOOLEAN NOT NULL DEFAULT 0,
    EstimatedStartDate DATETIME NULL,
    PersonID INT NULL,
    TechnicianID INT NULL,
    EstimatedHours DECIMAL(18,2) NULL,
    ShiftID INT NULL,
    ConvertedToPendingCount INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    KEY IX_PendingRepairAsset_AssetID (AssetID),
    CONSTRAINT FK_PendingRepairAsset_PendingRepair FOREIGN KEY (PendingRepairID) REFERENCES PendingRepair (PendingRepairID)
);

-- Status intervals of a work order (open EndDateTime = the current one) and the statuses a work
-- order keeps downtime totals for.
CREATE TABLE WorkOrderDowntime (
    WorkOrderDowntimeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    WorkOrderStatusID INT NOT NULL,
    StartDateTime DATETIME NOT NULL,
    EndDateTime DATETIME NULL,
    IsDowntime BOOLEAN NOT NULL DEFAULT 0,
    KEY IX_WorkOrderDowntime_DocumentID (DocumentID),
    CONSTRAINT FK_WorkOrderDowntime_Document FOREIGN KEY (DocumentID) REFERENCES Document (DocumentID)
);

CREATE TABLE DowntimeStatus (
    DowntimeStatusID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    WorkOrderStatusID INT NOT NULL,
    CONSTRAINT FK_DowntimeStatus_Document FOREIGN KEY (DocumentID) REFERENCES Document (DocumentID)
);

-- Meter transactions recorded on a work order.
CREATE TABLE WorkOrderMeter (
    DocumentID INT NOT NULL,
    MeterTransactionID INT NOT NULL,
    PRIMARY KEY (DocumentID, MeterTransactionID),
    CONSTRAINT FK_WorkOrderMeter_Document FOREIGN KEY (DocumentID) REFERENCES Document (DocumentID)
);

CREATE TABLE MaintNote (
    MaintNoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    MaintNoteSubject VARCHAR(255) NULL,
    MaintNoteText TEXT NOT NULL,
    CreatedUserID INT NULL,
    CreatedDate DATETIME NULL,
    ModifiedUserID INT NULL,
    ModifiedDate DATETIME NULL,
    CreatedTechnicianID INT NULL,
    CreatedTechnicianDate DATETIME NULL,
    ModifiedTechnicianID INT NULL,
    ModifiedTechnicianDate DATETIME NULL,
    KEY IX_MaintNote_DocumentID (DocumentID),
    CONSTRAINT FK_MaintNote_Document FOREIGN KEY (DocumentID) REFERENCES Document (DocumentID)
);

CREATE TABLE DocumentAttachment (
    AttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    FileName VARCHAR(255) NOT NULL,
    FileExtension VARCHAR(20) NOT NULL,
    AttachCategoryID INT NOT NULL,
    Keywords VARCHAR(255) NULL,
    Description VARCHAR(1000) NULL,
    Image LONGBLOB NULL,
    IsStoredOnFileSystem BOOLEAN NOT NULL DEFAULT 0,
    FileSize BIGINT NOT NULL DEFAULT 0,
    GuidName VARCHAR(100) NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_DocumentAttachment_DocumentID (DocumentID),
    CONSTRAINT FK_DocumentAttachment_Document FOREIGN KEY (DocumentID) REFERENCES Document (DocumentID)
);

-- Maintenance code tables the work order and repair paths read (faster schema). Created here
-- only if the code-table area has not made them; seeded with a few rows.
USE faster;

CREATE TABLE IF NOT EXISTS TLWorkOrderStatus (
    WorkOrderStatusID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Status VARCHAR(10) NOT NULL,
    StatusDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    IsDowntime BOOLEAN NOT NULL DEFAULT 0,
    IsEmailStatus BOOLEAN NOT NULL DEFAULT 0,
    IsClearDateOut BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLWorkOrderStatus_Status (Status)
);

CREATE TABLE IF NOT EXISTS TLOtherCostType (
    OtherCostTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OtherCost VARCHAR(60) NOT NULL,
    OtherCostCategoryID INT NOT NULL,
    CostAmount VARCHAR(20) NOT NULL DEFAULT '0',
    CostType SMALLINT NOT NULL DEFAULT 0,
    MinCharge DECIMAL(18,4) NULL,
    MaxCharge DECIMAL(18,4) NULL,
    IsChargeAutomatically BOOLEAN NOT NULL DEFAULT 0,
    IsIncludePart BOOLEAN NOT NULL DEFAULT 0,
    IsIncludeLabor BOOLEAN NOT NULL DEFAULT 0,
    IsIncludeSublet BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS IXLATORepairStatus (
    RepairStatusID INT NOT NULL PRIMARY KEY,
    Status VARCHAR(30) NOT NULL
);

CREATE TABLE IF NOT EXISTS TLRepairGroup (
    RepairGroupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    `Group` VARCHAR(10) NOT NULL,
    GroupDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLRepairComponent (
    RepairComponentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Component VARCHAR(10) NOT NULL,
    ComponentDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    SaID INT NULL
);

CREATE TABLE IF NOT EXISTS TLRepairAction (
    RepairActionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Action VARCHAR(10) NOT NULL,
    ActionDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLRepairGroupComponent (
    RepairGroupComponentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairGroupID INT NOT NULL,
    RepairComponentID INT NOT NULL,
    RepairCategoryID INT NOT NULL DEFAULT 1,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLRepairGroupComponentAction (
    RepairGroupComponentActionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairGroupComponentID INT NOT NULL,
    RepairActionID INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

INSERT IGNORE INTO TLWorkOrderStatus (WorkOrderStatusID, Status, StatusDesc, IsDowntime) VALUES
    (1, 'A', 'Active', 1), (2, 'F', 'Finished', 0), (3, 'M', 'Waiting for Parts', 1),
    (4, 'P', 'Pending', 1), (5, 'R', 'Road Call', 1), (6, 'W', 'Waiting', 1), (7, 'C', 'Closed', 0);
INSERT IGNORE INTO TLPriority (PriorityID, Priority, PriorityDesc) VALUES (1, 'NRM', 'Normal'), (2, 'URG', 'Urgent');
INSERT IGNORE INTO IXLATORepairStatus (RepairStatusID, Status) VALUES
    (1, 'Open'), (2, 'Working'), (3, 'Complete'), (4, 'Pending'), (5, 'Closed'), (6, 'Completed'),
    (7, 'In Process'), (8, 'Obsolete'), (9, 'Requested'), (10, 'Scheduled');
INSERT IGNORE INTO TLRepairReason (RepairReasonID, Reason) VALUES (1, 'Breakdown'), (2, 'Preventive');
INSERT IGNORE INTO TLRepairSchedule (RepairScheduleID, Schedule) VALUES (1, 'Unscheduled'), (2, 'Scheduled');
INSERT IGNORE INTO TLRepairGroup (RepairGroupID, `Group`, GroupDesc) VALUES (1, '01', 'Engine'), (2, '02', 'Brakes');
INSERT IGNORE INTO TLRepairComponent (RepairComponentID, Component, ComponentDesc) VALUES (1, '001', 'Oil Filter'), (2, '002', 'Pads');
INSERT IGNORE INTO TLRepairAction (RepairActionID, Action, ActionDesc) VALUES (1, 'RPL', 'Replace'), (2, 'INS', 'Inspect');
INSERT IGNORE INTO TLRepairGroupComponent (RepairGroupComponentID, RepairGroupID, RepairComponentID) VALUES (1, 1, 1), (2, 2, 2);
INSERT IGNORE INTO TLRepairGroupComponentAction (RepairGroupComponentActionID, RepairGroupComponentID, RepairActionID) VALUES
    (1, 1, 1), (2, 1, 2), (3, 2, 1);

-- The group/component/action view the repair paths read.
CREATE OR REPLACE VIEW maint.vRepairGroupComponentAction AS
SELECT gca.RepairGroupComponentActionID, gc.RepairGroupComponentID, g.RepairGroupID, c.RepairComponentID,
       a.RepairActionID, g.`Group`, g.GroupDesc, c.Component, c.ComponentDesc, a.Action, a.ActionDesc,
       gca.IsObsolete, gc.IsObsolete AS GroupComponentIsObsolete, a.IsObsolete AS IsActionObsolete, gc.RepairCategoryID,
       c.SaID
  FROM faster.TLRepairGroupComponentAction gca
  JOIN faster.TLRepairGroupComponent gc ON gc.RepairGroupComponentID = gca.RepairGroupComponentID
  JOIN faster.TLRepairGroup g ON g.RepairGroupID = gc.RepairGroupID
  JOIN faster.TLRepairComponent c ON c.RepairComponentID = gc.RepairComponentID
  JOIN faster.TLRepairAction a ON a.RepairActionID = gca.RepairActionID;

USE maint;

-- A technician clocked on to a repair (labor writes it; the work order and repair read it).
CREATE TABLE TechnicianDirect (
    DirectID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairID INT NOT NULL,
    TechnicianID INT NOT NULL,
    TransactionDate DATETIME NOT NULL,
    LaborShiftID INT NOT NULL,
    LaborShiftStartTime DATETIME NOT NULL,
    LaborShiftEndTime DATETIME NOT NULL,
    LaborShiftBitMask INT NOT NULL DEFAULT 0,
    MaintShopID INT NOT NULL,
    LaborRateTypeID INT NOT NULL DEFAULT 1,
    LaborRateID INT NULL,
    HourlyRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    OvertimeMultiplier DECIMAL(18,4) NOT NULL DEFAULT 1,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_TechnicianDirect_TechnicianID (TechnicianID),
    CONSTRAINT FK_TechnicianDirect_Repair FOREIGN KEY (RepairID) REFERENCES Repair (RepairID)
);

DELIMITER //

-- Work orders: one by ID (obsolete ones only when asked), or those of an asset department and
-- status, of an asset (by ID or number; on p_IsNonClosedNotObsoleted only those not closed and not
-- obsolete), or for the barcode run (p_RegenerateBarcode given: every work order on 1, else those
-- still without a barcode image). Two rows are written on insert and update: the document and its
-- work order row.
CREATE PROCEDURE WorkOrderGet(
    IN p_DocumentID INT, IN p_IsBarcodeGeneration BOOLEAN, IN p_IncludeObsoleteWorkOrder BOOLEAN,
    IN p_AssetDepartment VARCHAR(10), IN p_WorkOrderStatus VARCHAR(10), IN p_AssetID INT,
    IN p_IsNonClosedNotObsoleted BOOLEAN, IN p_AssetNumber VARCHAR(50), IN p_RegenerateBarcode BOOLEAN)
BEGIN
    SELECT d.DocumentID, d.DepartmentID, dep.Department, dep.DepartmentDesc, d.MaintShopID, d.BillCode, d.InDate,
           d.Description, d.PersonID, d.CreatedUserID, d.CreatedDate, d.ModifiedUserID, d.ModifiedDate,
           d.IsApprovedAboveThreshold, d.ApprovedAboveThresholdUserID, d.ApprovedAboveThresholdDate, d.IsObsolete,
           w.AssetID, w.OutDate, w.PromiseDate, w.PriorityID, w.Status, s.StatusDesc, w.IsDisableDowntime,
           w.BarcodeImage, w.OrderID, w.InvoiceID,
           ms.MaintShop, ms.MaintShopDesc, COALESCE(bc.BillCodeDesc, '') AS BillCodeDesc, p.FirstName, p.LastName,
           p.EmployeeNumber, a.AssetNumber, a.AssetOrganization, o.OrganizationDesc, a.AssetStatus,
           pr.Priority AS PriorityDesc, NULL AS StatementID
      FROM maint.Document d
      JOIN maint.WorkOrder w ON w.DocumentID = d.DocumentID
      LEFT JOIN faster.TLDepartment dep ON dep.DepartmentID = d.DepartmentID
      LEFT JOIN faster.TLWorkOrderStatus s ON s.Status = w.Status
      LEFT JOIN asset.Asset a ON a.AssetID = w.AssetID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
      LEFT JOIN faster.TLBillCode bc ON bc.BillCode = d.BillCode
      LEFT JOIN faster.Person p ON p.PersonID = d.PersonID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLPriority pr ON pr.PriorityID = w.PriorityID
     WHERE (p_DocumentID IS NULL OR d.DocumentID = p_DocumentID)
       AND (COALESCE(p_IncludeObsoleteWorkOrder, 0) = 1 OR d.IsObsolete = 0)
       AND (p_AssetDepartment IS NULL OR a.AssetDepartment = p_AssetDepartment)
       AND (p_WorkOrderStatus IS NULL OR w.Status = p_WorkOrderStatus)
       AND (p_AssetID IS NULL OR w.AssetID = p_AssetID)
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber)
       AND (COALESCE(p_IsNonClosedNotObsoleted, 0) = 0 OR (w.Status <> 'C' AND d.IsObsolete = 0))
       AND (p_RegenerateBarcode IS NULL OR p_RegenerateBarcode = 1 OR w.BarcodeImage IS NULL)
     ORDER BY d.DocumentID;
END //

CREATE PROCEDURE WorkOrderInsert(
    OUT p_DocumentID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT, IN p_DepartmentID INT, IN p_MaintShopID INT, IN p_Description VARCHAR(1000),
    IN p_PersonID INT, IN p_BillCode VARCHAR(50), IN p_InDate DATETIME, IN p_IsApprovedAboveThreshold BOOLEAN,
    IN p_ApprovedAboveThresholdUserID INT, IN p_ApprovedAboveThresholdDate DATETIME, IN p_ReservedDocumentID INT,
    IN p_AssetID INT, IN p_OutDate DATETIME, IN p_PromiseDate DATETIME, IN p_PriorityID INT,
    IN p_Status VARCHAR(10), IN p_IsDisableDowntime BOOLEAN, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.Document (DocumentID, DocumentType, DepartmentID, MaintShopID, BillCode, InDate, Description,
                                PersonID, IsApprovedAboveThreshold, ApprovedAboveThresholdUserID,
                                ApprovedAboveThresholdDate, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (NULLIF(p_ReservedDocumentID, 0), 'W', p_DepartmentID, p_MaintShopID, p_BillCode, p_InDate, p_Description,
            p_PersonID, COALESCE(p_IsApprovedAboveThreshold, 0), p_ApprovedAboveThresholdUserID,
            p_ApprovedAboveThresholdDate, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_DocumentID = COALESCE(NULLIF(p_ReservedDocumentID, 0), LAST_INSERT_ID());
    INSERT INTO maint.WorkOrder (DocumentID, AssetID, OutDate, PromiseDate, PriorityID, Status, IsDisableDowntime)
    VALUES (p_DocumentID, p_AssetID, p_OutDate, p_PromiseDate, p_PriorityID, p_Status, COALESCE(p_IsDisableDowntime, 0));
END //
DELIMITER ;
DELIMITER //

CREATE PROCEDURE WorkOrderUpdate(
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_DepartmentID INT, IN p_MaintShopID INT,
    IN p_Description VARCHAR(1000), IN p_PersonID INT, IN p_BillCode VARCHAR(50), IN p_InDate DATETIME,
    IN p_IsApprovedAboveThreshold BOOLEAN, IN p_ApprovedAboveThresholdUserID INT,
    IN p_ApprovedAboveThresholdDate DATETIME, IN p_IsObsolete BOOLEAN, IN p_OutDate DATETIME,
    IN p_PromiseDate DATETIME, IN p_PriorityID INT, IN p_DocumentID INT, IN p_Status VARCHAR(10),
    IN p_ContextInfo VARCHAR(255), IN p_BarcodeImage LONGBLOB, IN p_OrderID INT, IN p_InvoiceID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.Document d
      JOIN maint.WorkOrder w ON w.DocumentID = d.DocumentID
       SET d.DepartmentID = p_DepartmentID, d.MaintShopID = p_MaintShopID, d.Description = p_Description,
           d.PersonID = p_PersonID, d.BillCode = p_BillCode, d.InDate = p_InDate,
           d.IsApprovedAboveThreshold = COALESCE(p_IsApprovedAboveThreshold, 0),
           d.ApprovedAboveThresholdUserID = p_ApprovedAboveThresholdUserID,
           d.ApprovedAboveThresholdDate = p_ApprovedAboveThresholdDate, d.IsObsolete = COALESCE(p_IsObsolete, 0),
           d.ModifiedUserID = p_ModifiedUserID, d.ModifiedDate = p_ModifiedDate,
           w.OutDate = p_OutDate, w.PromiseDate = p_PromiseDate, w.PriorityID = p_PriorityID, w.Status = p_Status,
           w.BarcodeImage = p_BarcodeImage, w.OrderID = p_OrderID, w.InvoiceID = p_InvoiceID
     WHERE d.DocumentID = p_DocumentID;
END //

CREATE PROCEDURE WorkOrderDelete(IN p_DocumentID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.WorkOrder WHERE DocumentID = p_DocumentID;
    DELETE FROM maint.Document WHERE DocumentID = p_DocumentID;
END //

-- Downtime intervals (with their status code and text): by ID or of a document, those counted as
-- downtime or not (p_IsDowntime), of work orders whose downtime is disabled or not
-- (p_IsDisableDowntime); the active one is the open interval of a document.
CREATE PROCEDURE WorkOrderDowntimeGet(
    IN p_WorkOrderDowntimeID INT, IN p_DocumentID INT, IN p_IsDowntime BOOLEAN, IN p_IsDisableDowntime BOOLEAN)
BEGIN
    SELECT t.WorkOrderDowntimeID, t.DocumentID, t.WorkOrderStatusID, t.StartDateTime, t.EndDateTime, t.IsDowntime,
           COALESCE(s.Status, '') AS Status, COALESCE(s.StatusDesc, '') AS StatusDesc
      FROM maint.WorkOrderDowntime t
      LEFT JOIN faster.TLWorkOrderStatus s ON s.WorkOrderStatusID = t.WorkOrderStatusID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = t.DocumentID
     WHERE (p_WorkOrderDowntimeID IS NULL OR t.WorkOrderDowntimeID = p_WorkOrderDowntimeID)
       AND (p_DocumentID IS NULL OR t.DocumentID = p_DocumentID)
       AND (p_IsDowntime IS NULL OR t.IsDowntime = p_IsDowntime)
       AND (p_IsDisableDowntime IS NULL OR COALESCE(w.IsDisableDowntime, 0) = p_IsDisableDowntime)
     ORDER BY t.StartDateTime, t.WorkOrderDowntimeID;
END //

CREATE PROCEDURE WorkOrderDowntimeGetActive(IN p_DocumentID INT)
BEGIN
    SELECT WorkOrderDowntimeID, DocumentID, WorkOrderStatusID, StartDateTime, EndDateTime, IsDowntime
      FROM maint.WorkOrderDowntime
     WHERE DocumentID = p_DocumentID AND EndDateTime IS NULL
     ORDER BY StartDateTime DESC, WorkOrderDowntimeID DESC;
END //

CREATE PROCEDURE WorkOrderDowntimeInsert(
    OUT p_WorkOrderDowntimeID INT, IN p_WorkOrderStatusID INT, IN p_DocumentID INT, IN p_StartDateTime DATETIME,
    IN p_EndDateTime DATETIME, IN p_IsDowntime BOOLEAN, IN p_ContextInfo VARCHAR(255))
BEGIN
    INSERT INTO maint.WorkOrderDowntime (DocumentID, WorkOrderStatusID, StartDateTime, EndDateTime, IsDowntime)
    VALUES (p_DocumentID, p_WorkOrderStatusID, p_StartDateTime, p_EndDateTime, COALESCE(p_IsDowntime, 0));
    SET p_WorkOrderDowntimeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE WorkOrderDowntimeUpdate(
    IN p_WorkOrderDowntimeID INT, IN p_WorkOrderStatusID INT, IN p_DocumentID INT, IN p_StartDateTime DATETIME,
    IN p_EndDateTime DATETIME, IN p_IsDowntime BOOLEAN, IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE maint.WorkOrderDowntime
       SET WorkOrderStatusID = COALESCE(p_WorkOrderStatusID, WorkOrderStatusID), StartDateTime = p_StartDateTime,
           EndDateTime = p_EndDateTime, IsDowntime = COALESCE(p_IsDowntime, 0)
     WHERE WorkOrderDowntimeID = p_WorkOrderDowntimeID;
END //

CREATE PROCEDURE WorkOrderDowntimeDelete(IN p_WorkOrderDowntimeID INT, IN p_DocumentID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.WorkOrderDowntime
     WHERE (p_WorkOrderDowntimeID IS NOT NULL AND WorkOrderDowntimeID = p_WorkOrderDowntimeID)
        OR (p_WorkOrderDowntimeID IS NULL AND DocumentID = p_DocumentID);
END //

CREATE PROCEDURE DowntimeStatusInsert(IN p_DocumentID INT, IN p_WorkOrderStatusID INT)
BEGIN
    INSERT INTO maint.DowntimeStatus (DocumentID, WorkOrderStatusID) VALUES (p_DocumentID, p_WorkOrderStatusID);
END //

CREATE PROCEDURE DowntimeStatusDelete(IN p_DocumentID INT)
BEGIN
    DELETE FROM maint.DowntimeStatus WHERE DocumentID = p_DocumentID;
END //

-- Meters read on a work order, through the asset's meter transactions.
CREATE PROCEDURE WorkOrderMeterGet(IN p_DocumentID INT, IN p_MeterID INT)
BEGIN
    SELECT wm.DocumentID, m.MeterTypeID, wm.MeterTransactionID, mt.MeterDesc, t.Reading, m.ActualReading, mt.MaxLimit,
           t.MeterID, t.MeterSourceID, t.TransactionDate, t.IsValid, t.IsOverride, t.DepartmentID, t.`Offset`,
           t.CreatedDate, t.ModifiedDate, t.CreatedUserID, t.ModifiedUserID
      FROM maint.WorkOrderMeter wm
      JOIN asset.MeterTransaction t ON t.MeterTransactionID = wm.MeterTransactionID
      JOIN asset.Meter m ON m.MeterID = t.MeterID
      LEFT JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
     WHERE wm.DocumentID = p_DocumentID
       AND (p_MeterID IS NULL OR t.MeterID = p_MeterID);
END //

CREATE PROCEDURE WorkOrderMeterInsert(IN p_MeterTransactionID INT, IN p_DocumentID INT)
BEGIN
    INSERT INTO maint.WorkOrderMeter (DocumentID, MeterTransactionID) VALUES (p_DocumentID, p_MeterTransactionID);
END //

-- Deletes the document's meter readings: per reading its link row and the reading, and each
-- meter read on the document put back to its latest valid (or overridden) reading left.
CREATE PROCEDURE WorkOrderMeterDeleteUpdateAssetMeter(IN p_DocumentID INT)
BEGIN
    UPDATE asset.Meter m
       SET m.ActualReading = COALESCE((SELECT mt.Reading FROM asset.MeterTransaction mt
                                        WHERE mt.MeterID = m.MeterID AND (mt.IsValid = 1 OR mt.IsOverride = 1)
                                          AND mt.MeterTransactionID NOT IN
                                              (SELECT wm.MeterTransactionID FROM maint.WorkOrderMeter wm
                                                WHERE wm.DocumentID = p_DocumentID)
                                        ORDER BY mt.TransactionDate DESC, mt.MeterTransactionID DESC LIMIT 1), m.ActualReading)
     WHERE m.MeterID IN (SELECT mt.MeterID FROM asset.MeterTransaction mt
                           JOIN maint.WorkOrderMeter wm ON wm.MeterTransactionID = mt.MeterTransactionID
                          WHERE wm.DocumentID = p_DocumentID);
    DELETE mt FROM asset.MeterTransaction mt
      JOIN maint.WorkOrderMeter wm ON wm.MeterTransactionID = mt.MeterTransactionID
     WHERE wm.DocumentID = p_DocumentID;
    DELETE FROM maint.WorkOrderMeter WHERE DocumentID = p_DocumentID;
END //

-- Notes of a document; the creator is a user or a technician. A search string finds the notes
-- whose subject or text is it (p_IsExactMatch) or contains it.
CREATE PROCEDURE MaintNoteGet(
    IN p_MaintNoteID INT, IN p_DocumentID INT, IN p_SearchString VARCHAR(4000), IN p_IsExactMatch BOOLEAN)
BEGIN
    SELECT MaintNoteID, DocumentID, MaintNoteSubject, MaintNoteText, CreatedUserID, CreatedDate, ModifiedUserID,
           ModifiedDate, CreatedTechnicianID, CreatedTechnicianDate, ModifiedTechnicianID, ModifiedTechnicianDate
      FROM maint.MaintNote
     WHERE (p_MaintNoteID IS NULL OR MaintNoteID = p_MaintNoteID)
       AND (p_DocumentID IS NULL OR DocumentID = p_DocumentID)
       AND (NULLIF(p_SearchString, '') IS NULL
            OR (COALESCE(p_IsExactMatch, 0) = 1 AND (MaintNoteSubject = p_SearchString OR MaintNoteText = p_SearchString))
            OR (COALESCE(p_IsExactMatch, 0) = 0 AND (MaintNoteSubject LIKE CONCAT('%', p_SearchString, '%')
                                                     OR MaintNoteText LIKE CONCAT('%', p_SearchString, '%'))))
     ORDER BY MaintNoteID;
END //

CREATE PROCEDURE MaintNoteInsert(
    OUT p_MaintNoteID INT, OUT p_CreatedDate DATETIME, OUT p_CreatedTechnicianDate DATETIME,
    IN p_ModifiedUserID INT, IN p_ModifiedTechnicianID INT, IN p_DocumentID INT, IN p_MaintNoteSubject VARCHAR(255),
    IN p_MaintNoteText TEXT, OUT p_ModifiedDate DATETIME, OUT p_ModifiedTechnicianDate DATETIME,
    IN p_CreatedTechnicianID INT, IN p_CreatedUserID INT)
BEGIN
    IF p_CreatedTechnicianID IS NOT NULL THEN
        SET p_CreatedTechnicianDate = UTC_TIMESTAMP(), p_ModifiedTechnicianDate = UTC_TIMESTAMP();
    ELSE
        SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = UTC_TIMESTAMP();
    END IF;
    INSERT INTO maint.MaintNote (DocumentID, MaintNoteSubject, MaintNoteText, CreatedUserID, CreatedDate,
                                 ModifiedUserID, ModifiedDate, CreatedTechnicianID, CreatedTechnicianDate,
                                 ModifiedTechnicianID, ModifiedTechnicianDate)
    VALUES (p_DocumentID, p_MaintNoteSubject, p_MaintNoteText, p_CreatedUserID, p_CreatedDate,
            IF(p_CreatedTechnicianID IS NULL, p_ModifiedUserID, NULL), p_ModifiedDate, p_CreatedTechnicianID,
            p_CreatedTechnicianDate, IF(p_CreatedTechnicianID IS NULL, NULL, p_CreatedTechnicianID), p_ModifiedTechnicianDate);
    SET p_MaintNoteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE MaintNoteUpdate(
    IN p_MaintNoteID INT, IN p_ModifiedUserID INT, IN p_ModifiedTechnicianID INT, IN p_DocumentID INT,
    IN p_MaintNoteSubject VARCHAR(255), IN p_MaintNoteText TEXT, OUT p_ModifiedDate DATETIME,
    OUT p_ModifiedTechnicianDate DATETIME, IN p_IsModifiedByTechnician BOOLEAN)
BEGIN
    IF COALESCE(p_IsModifiedByTechnician, 0) = 1 THEN
        SET p_ModifiedTechnicianDate = UTC_TIMESTAMP();
        UPDATE maint.MaintNote SET MaintNoteSubject = p_MaintNoteSubject, MaintNoteText = p_MaintNoteText,
               ModifiedTechnicianID = p_ModifiedTechnicianID, ModifiedTechnicianDate = p_ModifiedTechnicianDate
         WHERE MaintNoteID = p_MaintNoteID;
    ELSE
        SET p_ModifiedDate = UTC_TIMESTAMP();
        UPDATE maint.MaintNote SET MaintNoteSubject = p_MaintNoteSubject, MaintNoteText = p_MaintNoteText,
               ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
         WHERE MaintNoteID = p_MaintNoteID;
    END IF;
END //

CREATE PROCEDURE MaintNoteDelete(IN p_MaintNoteID INT, IN p_DocumentID INT)
BEGIN
    DELETE FROM maint.MaintNote
     WHERE (p_MaintNoteID IS NOT NULL AND MaintNoteID = p_MaintNoteID)
        OR (p_MaintNoteID IS NULL AND DocumentID = p_DocumentID);
END //

-- The barcode image of a work order.
CREATE PROCEDURE BarcodeWorkOrderGet(IN p_DocumentID INT)
BEGIN
    SELECT w.DocumentID, w.BarcodeImage
      FROM maint.WorkOrder w
     WHERE (p_DocumentID IS NULL AND w.BarcodeImage IS NULL) OR w.DocumentID = p_DocumentID;
END //

CREATE PROCEDURE BarcodeWorkOrderCountGet()
BEGIN
    SELECT COUNT(*) FROM maint.WorkOrder WHERE BarcodeImage IS NULL;
END //

CREATE PROCEDURE BarcodeWorkOrderUpdate(IN p_DocumentID INT, IN p_BarcodeImage LONGBLOB)
BEGIN
    UPDATE maint.WorkOrder SET BarcodeImage = p_BarcodeImage WHERE DocumentID = p_DocumentID;
END //

-- Repairs of a work order (or one by ID), with their code-table texts and the asset. Filters:
-- reason (ID or name), repair code (ID, group, component, or the task code 'Group-Component-Action'),
-- status (ID or name), warranty claim, alert; the asset's repairs on its work orders, or on all its
-- documents, direct charges too, for its repair history (p_IsFromRepairHistory); the shop's repairs
-- starting (estimated, else created) in a span; complete (p_IsRepairStatusComplete 1: complete or
-- completed) or open (0: neither those nor closed or obsolete); of a closed work order or not
-- (p_IsWorkOrderStatusClose); the warranty type of the repair code, and the repair reasons warranty
-- history records (p_IsFromWarrantyHistory).
CREATE PROCEDURE RepairGet(
    IN p_RepairID INT, IN p_DocumentID INT, IN p_RepairReasonID INT, IN p_RepairGroupComponentActionID INT,
    IN p_RepairGroup VARCHAR(10), IN p_RepairComponent VARCHAR(10), IN p_RepairStatusID INT, IN p_WarrantyClaimID INT,
    IN p_AlertID INT, IN p_Status VARCHAR(30), IN p_TaskCode VARCHAR(50), IN p_AssetID INT,
    IN p_AssetWarrantyTypeID INT, IN p_IsFromWarrantyHistory BOOLEAN, IN p_StartDate DATETIME, IN p_EndDate DATETIME,
    IN p_MaintShopID INT, IN p_IsRepairStatusComplete BOOLEAN, IN p_IsWorkOrderStatusClose BOOLEAN,
    IN p_RepairReason VARCHAR(60), IN p_IsFromRepairHistory BOOLEAN)
BEGIN
    SELECT r.RepairID, r.DocumentID, r.RepairStatusID, r.TechnicianID, r.MaintShopID, r.PriorityID, r.CreatedDate,
           r.RepairReasonID, r.RepairScheduleID, r.RepairGroupComponentActionID, r.IsBillable, r.LaborStandardID,
           gca.GroupDesc, gca.ComponentDesc, gca.ActionDesc, gca.`Group`, gca.Component, gca.Action,
           rs.Status, rr.Reason, sch.Schedule, r.CreatedUserID, r.ModifiedUserID, r.ModifiedDate,
           COALESCE(w.AssetID, dc.AssetID) AS AssetID, r.WarrantyClaimID, a.AssetNumber, a.AssetStatus,
           gc.AssetWarrantyTypeID, d.InDate,
           r.EstimatedStartDate, r.EstimatedHours, r.ShiftID, r.TimeStandardID, r.TimeStandardHours, r.AlertID,
           p.FirstName, p.LastName, gca.RepairGroupID, pr.Priority, pr.Priority AS PriorityDesc,
           ms.MaintShop, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc, ws.StatusDesc AS WorkOrderStatus,
           a.AssetOrganization AS Organization, o.OrganizationDesc, al.Alert, al.Description,
           NULL AS LaborStandardDesc,
           CONCAT(gca.`Group`, '-', gca.Component, '-', gca.Action) AS RepairCode, gca.SaID
      FROM maint.Repair r
      JOIN maint.Document d ON d.DocumentID = r.DocumentID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
      LEFT JOIN maint.DirectCharge dc ON dc.DocumentID = r.DocumentID
      LEFT JOIN asset.Asset a ON a.AssetID = COALESCE(w.AssetID, dc.AssetID)
      LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = r.RepairGroupComponentActionID
      LEFT JOIN faster.TLRepairGroupComponent gc ON gc.RepairGroupComponentID = gca.RepairGroupComponentID
      LEFT JOIN faster.IXLATORepairStatus rs ON rs.RepairStatusID = r.RepairStatusID
      LEFT JOIN faster.TLRepairReason rr ON rr.RepairReasonID = r.RepairReasonID
      LEFT JOIN faster.TLRepairSchedule sch ON sch.RepairScheduleID = r.RepairScheduleID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = r.TechnicianID
      LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
      LEFT JOIN faster.TLPriority pr ON pr.PriorityID = r.PriorityID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = r.MaintShopID
      LEFT JOIN faster.TLWorkOrderStatus ws ON ws.Status = w.Status
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN maint.Alert al ON al.AlertID = r.AlertID
     WHERE (p_RepairID IS NULL OR r.RepairID = p_RepairID)
       AND (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
       AND (p_RepairReasonID IS NULL OR r.RepairReasonID = p_RepairReasonID)
       AND (p_RepairReason IS NULL OR rr.Reason = p_RepairReason)
       AND (p_RepairGroupComponentActionID IS NULL OR r.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_RepairGroup IS NULL OR gca.`Group` = p_RepairGroup)
       AND (p_RepairComponent IS NULL OR gca.Component = p_RepairComponent)
       AND (p_TaskCode IS NULL OR CONCAT(gca.`Group`, '-', gca.Component, '-', gca.Action) = p_TaskCode)
       AND (p_RepairStatusID IS NULL OR r.RepairStatusID = p_RepairStatusID)
       AND (p_Status IS NULL OR rs.Status = p_Status)
       AND (p_WarrantyClaimID IS NULL OR r.WarrantyClaimID = p_WarrantyClaimID)
       AND (p_AlertID IS NULL OR r.AlertID = p_AlertID)
       AND (p_AssetID IS NULL OR w.AssetID = p_AssetID
            OR (COALESCE(p_IsFromRepairHistory, 0) = 1 AND dc.AssetID = p_AssetID))
       AND (p_MaintShopID IS NULL OR r.MaintShopID = p_MaintShopID)
       AND (p_StartDate IS NULL OR COALESCE(r.EstimatedStartDate, r.CreatedDate) >= p_StartDate)
       AND (p_EndDate IS NULL OR COALESCE(r.EstimatedStartDate, r.CreatedDate) < p_EndDate)
       AND (p_IsRepairStatusComplete IS NULL
            OR IF(p_IsRepairStatusComplete = 1, r.RepairStatusID IN (3, 6), r.RepairStatusID NOT IN (3, 5, 6, 8)))
       AND (p_IsWorkOrderStatusClose IS NULL OR (COALESCE(w.Status, '') = 'C') = p_IsWorkOrderStatusClose)
       AND (p_AssetWarrantyTypeID IS NULL OR gc.AssetWarrantyTypeID = p_AssetWarrantyTypeID)
       AND (COALESCE(p_IsFromWarrantyHistory, 0) = 0
            OR EXISTS (SELECT 1 FROM faster.TLWarrantyHistory wh WHERE wh.RepairReasonID = r.RepairReasonID))
     ORDER BY r.RepairID;
END //

CREATE PROCEDURE RepairInsert(
    IN p_RepairStatusID INT, IN p_TechnicianID INT, IN p_MaintShopID INT, IN p_PriorityID INT, IN p_RepairReasonID INT,
    IN p_RepairScheduleID INT, IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN, IN p_LaborStandardID INT,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255), IN p_WarrantyClaimID INT,
    IN p_EstimatedStartDate DATETIME, IN p_EstimatedHours DECIMAL(18,2), IN p_ShiftID INT, IN p_TimeStandardID INT,
    IN p_TimeStandardHours DECIMAL(18,2), IN p_AlertID INT, IN p_DocumentID INT, OUT p_RepairID INT,
    IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.Repair (DocumentID, RepairStatusID, TechnicianID, MaintShopID, PriorityID, RepairReasonID,
                              RepairScheduleID, RepairGroupComponentActionID, IsBillable, LaborStandardID,
                              WarrantyClaimID, AlertID, EstimatedStartDate, EstimatedHours, ShiftID, TimeStandardID,
                              TimeStandardHours, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_DocumentID, p_RepairStatusID, p_TechnicianID, p_MaintShopID, p_PriorityID, p_RepairReasonID,
            p_RepairScheduleID, p_RepairGroupComponentActionID, COALESCE(p_IsBillable, 0), p_LaborStandardID,
            p_WarrantyClaimID, p_AlertID, p_EstimatedStartDate, p_EstimatedHours, p_ShiftID, p_TimeStandardID,
            p_TimeStandardHours, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_RepairID = LAST_INSERT_ID();
END //

CREATE PROCEDURE RepairUpdate(
    IN p_RepairStatusID INT, IN p_TechnicianID INT, IN p_MaintShopID INT, IN p_PriorityID INT, IN p_RepairReasonID INT,
    IN p_RepairScheduleID INT, IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN, IN p_LaborStandardID INT,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255), IN p_WarrantyClaimID INT,
    IN p_EstimatedStartDate DATETIME, IN p_EstimatedHours DECIMAL(18,2), IN p_ShiftID INT, IN p_TimeStandardID INT,
    IN p_TimeStandardHours DECIMAL(18,2), IN p_RepairID INT, IN p_CreatedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.Repair
       SET RepairStatusID = p_RepairStatusID, TechnicianID = p_TechnicianID, MaintShopID = p_MaintShopID,
           PriorityID = p_PriorityID, RepairReasonID = p_RepairReasonID, RepairScheduleID = p_RepairScheduleID,
           RepairGroupComponentActionID = p_RepairGroupComponentActionID, IsBillable = COALESCE(p_IsBillable, 0),
           LaborStandardID = p_LaborStandardID, WarrantyClaimID = p_WarrantyClaimID,
           EstimatedStartDate = p_EstimatedStartDate, EstimatedHours = p_EstimatedHours, ShiftID = p_ShiftID,
           TimeStandardID = p_TimeStandardID, TimeStandardHours = p_TimeStandardHours,
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE RepairID = p_RepairID;
END //

CREATE PROCEDURE RepairDelete(IN p_RepairID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.Repair WHERE RepairID = p_RepairID;
END //

-- The steps of a repair, or one of them (p_RepairTaskID); p_IsObsolete 0 or 1 keeps them only while
-- their repair is not, or is, obsolete; p_IsCheckResult keeps the steps still without a result.
CREATE PROCEDURE RepairTaskAllGet(
    IN p_RepairID INT, IN p_RepairTaskID INT, IN p_IsObsolete BOOLEAN, IN p_IsCheckResult BOOLEAN)
BEGIN
    SELECT t.RepairID, t.RepairTaskID, t.StepNumber, t.Instruction, t.ResultID, t.Comment
      FROM maint.RepairTask t
      JOIN maint.Repair r ON r.RepairID = t.RepairID
     WHERE t.RepairID = p_RepairID
       AND (p_RepairTaskID IS NULL OR t.RepairTaskID = p_RepairTaskID)
       AND (p_IsObsolete IS NULL OR (r.RepairStatusID = 8) = p_IsObsolete)
       AND (COALESCE(p_IsCheckResult, 0) = 0 OR t.ResultID IS NULL)
     ORDER BY t.StepNumber;
END //

CREATE PROCEDURE RepairTaskListGet(IN p_RepairID INT)
BEGIN
    SELECT RepairID, RepairTaskID, StepNumber, Instruction, ResultID, Comment
      FROM maint.RepairTask WHERE RepairID = p_RepairID ORDER BY StepNumber;
END //

CREATE PROCEDURE RepairTaskInsert(
    IN p_RepairID INT, IN p_RepairTaskID INT, IN p_StepNumber INT, IN p_Instruction VARCHAR(1000), IN p_ResultID INT,
    IN p_Comment VARCHAR(1000), IN p_ModifiedUserID INT, IN p_CreatedUserID INT)
BEGIN
    INSERT INTO maint.RepairTask (RepairID, StepNumber, Instruction, ResultID, Comment, CreatedUserID, ModifiedUserID)
    VALUES (p_RepairID, p_StepNumber, p_Instruction, p_ResultID, p_Comment, p_CreatedUserID, p_ModifiedUserID);
END //

CREATE PROCEDURE RepairTaskUpdate(
    IN p_RepairID INT, IN p_RepairTaskID INT, IN p_StepNumber INT, IN p_Instruction VARCHAR(1000), IN p_ResultID INT,
    IN p_Comment VARCHAR(1000), IN p_ModifiedUserID INT)
BEGIN
    UPDATE maint.RepairTask SET StepNumber = p_StepNumber, Instruction = p_Instruction, ResultID = p_ResultID,
           Comment = p_Comment, ModifiedUserID = p_ModifiedUserID
     WHERE RepairTaskID = p_RepairTaskID AND RepairID = p_RepairID;
END //

CREATE PROCEDURE RepairTaskDelete(IN p_RepairID INT, IN p_RepairTaskID INT)
BEGIN
    DELETE FROM maint.RepairTask WHERE RepairTaskID = p_RepairTaskID AND RepairID = p_RepairID;
END //

-- Pending repairs and the assets they wait on. A repair made on a work order (no pending repair)
-- is its own asset link until the link is first written.
CREATE PROCEDURE PendingRepairAssetGet(IN p_PendingRepairID INT, IN p_RepairID INT, IN p_AssetID INT)
BEGIN
    SELECT pa.PendingRepairAssetID, COALESCE(pa.PendingRepairID, 0) AS PendingRepairID, pa.AssetID, pa.RepairID,
           pa.IsCompleted, pa.EstimatedStartDate, pa.PersonID, pa.TechnicianID, pa.EstimatedHours, pa.ShiftID,
           pa.ConvertedToPendingCount, pa.CreatedDate, pa.ModifiedDate, a.AssetNumber, s.LaborShiftDesc, pe.FirstName,
           pe.LastName
      FROM maint.PendingRepairAsset pa
      LEFT JOIN asset.Asset a ON a.AssetID = pa.AssetID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = pa.ShiftID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = pa.TechnicianID
      LEFT JOIN faster.Person pe ON pe.PersonID = t.PersonID
     WHERE (p_PendingRepairID IS NULL OR pa.PendingRepairID = p_PendingRepairID)
       AND (p_RepairID IS NULL OR pa.RepairID = p_RepairID)
       AND (p_AssetID IS NULL OR pa.AssetID = p_AssetID)
    UNION ALL
    SELECT NULL, 0, w.AssetID, r.RepairID, r.RepairStatusID = 5, r.EstimatedStartDate, NULL, r.TechnicianID,
           r.EstimatedHours, r.ShiftID, 0, r.CreatedDate, r.ModifiedDate, a.AssetNumber, s.LaborShiftDesc, pe.FirstName,
           pe.LastName
      FROM maint.Repair r
      JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
      LEFT JOIN asset.Asset a ON a.AssetID = w.AssetID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = r.ShiftID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = r.TechnicianID
      LEFT JOIN faster.Person pe ON pe.PersonID = t.PersonID
     WHERE p_RepairID IS NOT NULL AND NULLIF(p_PendingRepairID, 0) IS NULL
       AND r.RepairID = p_RepairID AND (p_AssetID IS NULL OR w.AssetID = p_AssetID)
       AND NOT EXISTS (SELECT 1 FROM maint.PendingRepairAsset x WHERE x.RepairID = r.RepairID)
     ORDER BY 2 DESC, 1;
END //

CREATE PROCEDURE PendingRepairAssetInsert(
    OUT p_CreatedDate DATETIME, IN p_PendingRepairID INT, IN p_AssetID INT, IN p_IsCompleted BOOLEAN,
    IN p_EstimatedStartDate DATETIME, IN p_RepairID INT, IN p_PersonID INT, OUT p_ModifiedDate DATETIME,
    IN p_TechnicianID INT, IN p_EstimatedHours DECIMAL(18,2), IN p_ShiftID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.PendingRepairAsset (PendingRepairID, AssetID, RepairID, IsCompleted, EstimatedStartDate, PersonID,
                                          TechnicianID, EstimatedHours, ShiftID, CreatedDate, ModifiedDate)
    VALUES (NULLIF(p_PendingRepairID, 0), p_AssetID, p_RepairID, COALESCE(p_IsCompleted, 0), p_EstimatedStartDate,
            p_PersonID, p_TechnicianID, p_EstimatedHours, p_ShiftID, p_CreatedDate, p_ModifiedDate);
END //

CREATE PROCEDURE PendingRepairAssetUpdate(
    IN p_PendingRepairID INT, IN p_AssetID INT, IN p_IsCompleted BOOLEAN, IN p_EstimatedStartDate DATETIME,
    IN p_RepairID INT, IN p_PersonID INT, OUT p_ModifiedDate DATETIME, IN p_TechnicianID INT,
    IN p_EstimatedHours DECIMAL(18,2), IN p_ShiftID INT, IN p_ConvertedToPendingCount INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    INSERT INTO maint.PendingRepairAsset (PendingRepairID, AssetID, RepairID)
    SELECT NULL, p_AssetID, p_RepairID FROM DUAL
     WHERE NULLIF(p_PendingRepairID, 0) IS NULL AND p_RepairID IS NOT NULL
       AND NOT EXISTS (SELECT 1 FROM maint.PendingRepairAsset x WHERE x.RepairID = p_RepairID AND x.AssetID = p_AssetID);
    UPDATE maint.PendingRepairAsset
       SET IsCompleted = COALESCE(p_IsCompleted, 0), EstimatedStartDate = p_EstimatedStartDate, RepairID = p_RepairID,
           PersonID = p_PersonID, TechnicianID = p_TechnicianID, EstimatedHours = p_EstimatedHours, ShiftID = p_ShiftID,
           ConvertedToPendingCount = COALESCE(p_ConvertedToPendingCount, 0), ModifiedDate = p_ModifiedDate
     WHERE AssetID = p_AssetID
       AND ((NULLIF(p_PendingRepairID, 0) IS NOT NULL AND PendingRepairID = p_PendingRepairID)
         OR (NULLIF(p_PendingRepairID, 0) IS NULL AND PendingRepairID IS NULL AND RepairID = p_RepairID));
END //

CREATE PROCEDURE PendingRepairAssetDelete(IN p_AssetID INT, IN p_PendingRepairID INT)
BEGIN
    DELETE FROM maint.PendingRepairAsset WHERE AssetID = p_AssetID AND PendingRepairID = p_PendingRepairID;
END //

-- Pending repairs: one row a pending repair, or one an asset it waits on (of the asset asked for,
-- or of each of its assets on p_IsAssetID). Filters: the code and reason fields, the shops (IDs),
-- completed or not (the asset's row, else any of the repair's assets), and a span the repair was
-- created in, or on p_IsEstimatedStartDate the asset's (any asset's) estimated start falls in.
CREATE PROCEDURE PendingRepairGet(
    IN p_PendingRepairID INT, IN p_AssetID INT, IN p_RepairGroupComponentActionID INT, IN p_RecallNumber VARCHAR(50),
    IN p_RepairReasonID INT, IN p_IsCompleted BOOLEAN, IN p_RepairScheduleID INT, IN p_IsBillable BOOLEAN,
    IN p_MaintShopID VARCHAR(4000), IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_IsAssetID BOOLEAN,
    IN p_IsEstimatedStartDate BOOLEAN)
BEGIN
    SELECT p.PendingRepairID, COALESCE(pa.TechnicianID, p.TechnicianID) AS TechnicianID, p.MaintShopID, p.PriorityID,
           p.RepairReasonID, p.RepairScheduleID, p.RepairGroupComponentActionID, p.IsBillable, p.CreatedDate,
           p.ModifiedDate, p.LaborStandardID, COALESCE(pa.EstimatedHours, p.EstimatedHours) AS EstimatedHours,
           COALESCE(pa.ShiftID, p.ShiftID) AS ShiftID, p.RecallNumber, p.CreatedUserID, p.ModifiedUserID, p.AlertID,
           pa.EstimatedStartDate, gca.RepairGroupID, gca.RepairComponentID, gca.RepairActionID,
           COALESCE(ms.MaintShop, '') AS MaintShop, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc,
           pr.Priority AS PriorityDesc, CAST(NULL AS DECIMAL(18,2)) AS LaborStandardHours, s.LaborShiftDesc,
           COALESCE(u.UserName, '') AS UserName, pa.PersonID, pe.FirstName, pe.LastName,
           COALESCE(gca.GroupDesc, '') AS GroupDesc, COALESCE(gca.ComponentDesc, '') AS ComponentDesc,
           COALESCE(gca.ActionDesc, '') AS ActionDesc, a.AssetNumber, a.AssetOrganization AS Organization,
           o.OrganizationDesc, r.DocumentID, pa.AssetID, pa.IsCompleted, COALESCE(rr.Reason, '') AS Reason,
           COALESCE(sch.Schedule, '') AS Schedule, pa.RepairID, a.AssetDepartment, a.SerialNumber, a.License
      FROM maint.PendingRepair p
      LEFT JOIN maint.PendingRepairAsset pa ON pa.PendingRepairID = p.PendingRepairID
            AND (pa.AssetID = p_AssetID OR (p_AssetID IS NULL AND COALESCE(p_IsAssetID, 0) = 1))
      LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = p.RepairGroupComponentActionID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = p.MaintShopID
      LEFT JOIN faster.TLPriority pr ON pr.PriorityID = p.PriorityID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = COALESCE(pa.ShiftID, p.ShiftID)
      LEFT JOIN security.Users u ON u.UserID = p.CreatedUserID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = COALESCE(pa.TechnicianID, p.TechnicianID)
      LEFT JOIN faster.Person pe ON pe.PersonID = t.PersonID
      LEFT JOIN asset.Asset a ON a.AssetID = pa.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN maint.Repair r ON r.RepairID = pa.RepairID
      LEFT JOIN faster.TLRepairReason rr ON rr.RepairReasonID = p.RepairReasonID
      LEFT JOIN faster.TLRepairSchedule sch ON sch.RepairScheduleID = p.RepairScheduleID
     WHERE (p_PendingRepairID IS NULL OR p.PendingRepairID = p_PendingRepairID)
       AND (p_AssetID IS NULL OR pa.AssetID IS NOT NULL)
       AND (COALESCE(p_IsAssetID, 0) = 0 OR pa.AssetID IS NOT NULL)
       AND (p_RepairGroupComponentActionID IS NULL OR p.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_RecallNumber IS NULL OR p.RecallNumber = p_RecallNumber)
       AND (p_RepairReasonID IS NULL OR p.RepairReasonID = p_RepairReasonID)
       AND (p_IsCompleted IS NULL OR pa.IsCompleted = p_IsCompleted
            OR (pa.AssetID IS NULL AND p_AssetID IS NULL
                AND EXISTS (SELECT 1 FROM maint.PendingRepairAsset x
                             WHERE x.PendingRepairID = p.PendingRepairID AND x.IsCompleted = p_IsCompleted)))
       AND (p_RepairScheduleID IS NULL OR p.RepairScheduleID = p_RepairScheduleID)
       AND (p_IsBillable IS NULL OR p.IsBillable = p_IsBillable)
       AND (NULLIF(p_MaintShopID, '') IS NULL OR FIND_IN_SET(p.MaintShopID, REPLACE(p_MaintShopID, ' ', '')) > 0)
       AND (COALESCE(p_IsEstimatedStartDate, 0) = 1
            OR ((p_StartDate IS NULL OR p.CreatedDate >= p_StartDate) AND (p_EndDate IS NULL OR p.CreatedDate < p_EndDate)))
       AND (COALESCE(p_IsEstimatedStartDate, 0) = 0 OR (p_StartDate IS NULL AND p_EndDate IS NULL)
            OR EXISTS (SELECT 1 FROM maint.PendingRepairAsset x
                        WHERE x.PendingRepairID = p.PendingRepairID
                          AND (pa.PendingRepairAssetID IS NULL OR x.PendingRepairAssetID = pa.PendingRepairAssetID)
                          AND (p_StartDate IS NULL OR x.EstimatedStartDate >= p_StartDate)
                          AND (p_EndDate IS NULL OR x.EstimatedStartDate < p_EndDate)));
END //

-- Technicians clocked on (by work order, repair, technician or ID).
CREATE PROCEDURE TechnicianDirectGet(IN p_DirectID INT, IN p_DocumentID INT, IN p_RepairID INT, IN p_TechnicianID INT)
BEGIN
    SELECT td.DirectID, td.RepairID, td.TechnicianID, td.TransactionDate, td.LaborShiftID, td.LaborShiftStartTime,
           td.LaborShiftEndTime, td.LaborShiftBitMask, td.MaintShopID, td.LaborRateTypeID, td.LaborRateID, td.HourlyRate,
           td.OvertimeMultiplier, td.CreatedUserID, td.CreatedDate, td.ModifiedUserID, td.ModifiedDate, r.DocumentID
      FROM maint.TechnicianDirect td
      JOIN maint.Repair r ON r.RepairID = td.RepairID
     WHERE (p_DirectID IS NULL OR td.DirectID = p_DirectID)
       AND (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
       AND (p_RepairID IS NULL OR td.RepairID = p_RepairID)
       AND (p_TechnicianID IS NULL OR td.TechnicianID = p_TechnicianID)
     ORDER BY td.DirectID;
END //

DELIMITER ;

USE faster;

DELIMITER //

-- Attachments of a maintenance document.
CREATE PROCEDURE DocumentAttachmentGet(IN p_AttachmentID INT, IN p_DocumentID INT)
BEGIN
    SELECT AttachmentID, DocumentID, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID, FileName, FileExtension,
           AttachCategoryID, Keywords, Description, Image, IsStoredOnFileSystem, FileSize, GuidName
      FROM maint.DocumentAttachment
     WHERE (p_AttachmentID IS NULL OR AttachmentID = p_AttachmentID)
       AND (p_DocumentID IS NULL OR DocumentID = p_DocumentID)
     ORDER BY AttachmentID;
END //

CREATE PROCEDURE DocumentAttachmentInsert(
    IN p_DocumentID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_FileName VARCHAR(255),
    IN p_FileExtension VARCHAR(20), IN p_AttachCategoryID INT, IN p_Keywords VARCHAR(255), IN p_Description VARCHAR(1000),
    IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN, IN p_FileSize BIGINT, IN p_GuidName VARCHAR(100),
    OUT p_AttachmentID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.DocumentAttachment (DocumentID, FileName, FileExtension, AttachCategoryID, Keywords, Description,
                                          Image, IsStoredOnFileSystem, FileSize, GuidName, CreatedUserID, CreatedDate,
                                          ModifiedUserID, ModifiedDate)
    VALUES (p_DocumentID, p_FileName, p_FileExtension, p_AttachCategoryID, p_Keywords, p_Description, p_Image,
            COALESCE(p_IsStoredOnFileSystem, 0), COALESCE(p_FileSize, 0), p_GuidName, p_CreatedUserID, p_CreatedDate,
            p_ModifiedUserID, p_ModifiedDate);
    SET p_AttachmentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE DocumentAttachmentUpdate(
    IN p_AttachmentID INT, IN p_DocumentID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_FileName VARCHAR(255), IN p_FileExtension VARCHAR(20), IN p_AttachCategoryID INT, IN p_Keywords VARCHAR(255),
    IN p_Description VARCHAR(1000), IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN, IN p_FileSize BIGINT,
    IN p_GuidName VARCHAR(100))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.DocumentAttachment
       SET FileName = p_FileName, FileExtension = p_FileExtension, AttachCategoryID = p_AttachCategoryID,
           Keywords = p_Keywords, Description = p_Description, Image = p_Image,
           IsStoredOnFileSystem = COALESCE(p_IsStoredOnFileSystem, 0), FileSize = COALESCE(p_FileSize, 0),
           GuidName = p_GuidName, ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE AttachmentID = p_AttachmentID;
END //

CREATE PROCEDURE DocumentAttachmentDelete(IN p_AttachmentID INT)
BEGIN
    DELETE FROM maint.DocumentAttachment WHERE AttachmentID = p_AttachmentID;
END //

-- Maintenance code tables (made here unless their own area has them).
CREATE PROCEDURE IF NOT EXISTS TLOtherCostTypeGet(
    IN p_OtherCostTypeID INT, IN p_OtherCost VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsChargeAutomatically BOOLEAN)
BEGIN
    SELECT OtherCostTypeID, OtherCost, OtherCostCategoryID, CostAmount, IsChargeAutomatically, IsObsolete, CostType,
           MinCharge, MaxCharge, IsIncludePart, IsIncludeLabor, IsIncludeSublet
      FROM faster.TLOtherCostType
     WHERE (p_OtherCostTypeID IS NULL OR OtherCostTypeID = p_OtherCostTypeID)
       AND (p_OtherCost IS NULL OR OtherCost = p_OtherCost)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
       AND (p_IsChargeAutomatically IS NULL OR IsChargeAutomatically = p_IsChargeAutomatically)
     ORDER BY OtherCost;
END //

DELIMITER ;
