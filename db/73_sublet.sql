-- Sublet and direct charge: work sent out to a vendor on a work order's repair, with
-- its costs, payment (purchase order or credit card account) and the asset history it posts as
-- Sublet; direct charge documents with their repairs.

USE maint;

CREATE TABLE Sublet (
    SubletID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairID INT NOT NULL,
    VenderID INT NOT NULL,
    PaymentTypeID INT NOT NULL,
    PurchaseOrderID INT NULL,
    CreditCardID INT NULL,
    PurchaseOrderAccountID INT NULL,
    CreditCardAccountID INT NULL,
    PayableID INT NULL,
    DeliveredDate DATETIME NOT NULL,
    ReturnDate DATETIME NULL,
    InvoiceNumber VARCHAR(20) NULL,
    IsMarkedForPayment BOOLEAN NOT NULL DEFAULT 0,
    LaborHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    LaborCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    PartCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    OtherCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    SubTotalCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,3) NOT NULL DEFAULT 0,
    Markup DECIMAL(18,3) NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_Sublet_RepairID (RepairID),
    CONSTRAINT FK_Sublet_Repair FOREIGN KEY (RepairID) REFERENCES Repair (RepairID)
);

DELIMITER //

-- One sublet by ID, or the sublets of a document's repairs, of a repair, vendor and delivered date
-- (the duplicate check reads the first column as a scalar), or a vendor's / invoice numbers'
-- sublets, with the vendor's name, the purchase order number and the card's last digits.
CREATE PROCEDURE SubletGet(
    IN p_SubletID INT, IN p_DocumentID INT, IN p_RepairID INT, IN p_VendorID INT, IN p_DeliveredDate DATETIME,
    IN p_PurchaseOrderIDs TEXT, IN p_CreditCardTypeID INT, IN p_CreditCardIDs TEXT, IN p_InvoiceNumbers TEXT)
BEGIN
    SELECT s.SubletID, s.RepairID, s.VenderID, s.PaymentTypeID, s.PurchaseOrderID, s.CreditCardID,
           s.DeliveredDate, s.ReturnDate, s.InvoiceNumber, s.IsMarkedForPayment, s.LaborHours, s.LaborCost,
           s.PartCost, s.OtherCost, s.SubTotalCost, s.TaxCost, s.Markup, s.CreatedUserID, s.ModifiedDate,
           s.CreatedDate, s.ModifiedUserID, s.IsObsolete, s.CreditCardAccountID, s.PurchaseOrderAccountID,
           s.PayableID, COALESCE(v.VendorName, '') AS VendorName, po.PurchaseOrderNumber, cc.LastFourDigits,
           NULL AS StatementID
      FROM maint.Sublet s
      JOIN maint.Repair r ON r.RepairID = s.RepairID
      LEFT JOIN vendor.Vendors v ON v.VendorID = s.VenderID
      LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = s.PurchaseOrderID
      LEFT JOIN accounting.CreditCard cc ON cc.CreditCardID = s.CreditCardID
     WHERE (p_SubletID IS NULL OR s.SubletID = p_SubletID)
       AND (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
       AND (p_RepairID IS NULL OR s.RepairID = p_RepairID)
       AND (p_VendorID IS NULL OR s.VenderID = p_VendorID)
       AND (p_DeliveredDate IS NULL OR s.DeliveredDate = p_DeliveredDate)
       AND (p_PurchaseOrderIDs IS NULL OR FIND_IN_SET(s.PurchaseOrderID, p_PurchaseOrderIDs) > 0)
       AND (p_CreditCardIDs IS NULL OR FIND_IN_SET(s.CreditCardID, p_CreditCardIDs) > 0)
       AND (p_InvoiceNumbers IS NULL OR FIND_IN_SET(s.InvoiceNumber, p_InvoiceNumbers) > 0)
     ORDER BY s.SubletID;
END //

CREATE PROCEDURE SubletInsert(
    OUT p_SubletID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, IN p_RepairID INT,
    IN p_DeliveredDate DATETIME, IN p_ReturnDate DATETIME, IN p_VenderID INT, IN p_InvoiceNumber VARCHAR(20),
    IN p_IsMarkedForPayment BOOLEAN, IN p_PaymentTypeID INT, IN p_PurchaseOrderID INT, IN p_CreditCardID INT,
    IN p_LaborHours DECIMAL(18,4), IN p_LaborCost DECIMAL(18,3), IN p_PartCost DECIMAL(18,3),
    IN p_OtherCost DECIMAL(18,3), IN p_SubTotalCost DECIMAL(18,3), IN p_TaxCost DECIMAL(18,3),
    IN p_Markup DECIMAL(18,3), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255),
    IN p_PurchaseOrderAccountID INT, IN p_CreditCardAccountID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.Sublet (RepairID, VenderID, PaymentTypeID, PurchaseOrderID, CreditCardID,
                              PurchaseOrderAccountID, CreditCardAccountID, DeliveredDate, ReturnDate,
                              InvoiceNumber, IsMarkedForPayment, LaborHours, LaborCost, PartCost, OtherCost,
                              SubTotalCost, TaxCost, Markup, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_RepairID, p_VenderID, p_PaymentTypeID, p_PurchaseOrderID, p_CreditCardID, p_PurchaseOrderAccountID,
            p_CreditCardAccountID, p_DeliveredDate, p_ReturnDate, p_InvoiceNumber, COALESCE(p_IsMarkedForPayment, 0),
            COALESCE(p_LaborHours, 0), COALESCE(p_LaborCost, 0), COALESCE(p_PartCost, 0), COALESCE(p_OtherCost, 0),
            COALESCE(p_SubTotalCost, 0), COALESCE(p_TaxCost, 0), COALESCE(p_Markup, 0), p_CreatedUserID,
            p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_SubletID = LAST_INSERT_ID();
END //

CREATE PROCEDURE SubletUpdate(
    IN p_SubletID INT, IN p_IsObsolete BOOLEAN, IN p_PayableID INT, IN p_RepairID INT,
    IN p_DeliveredDate DATETIME, IN p_ReturnDate DATETIME, IN p_VenderID INT, IN p_InvoiceNumber VARCHAR(20),
    IN p_IsMarkedForPayment BOOLEAN, IN p_PaymentTypeID INT, IN p_PurchaseOrderID INT, IN p_CreditCardID INT,
    IN p_LaborHours DECIMAL(18,4), IN p_LaborCost DECIMAL(18,3), IN p_PartCost DECIMAL(18,3),
    IN p_OtherCost DECIMAL(18,3), IN p_SubTotalCost DECIMAL(18,3), IN p_TaxCost DECIMAL(18,3),
    IN p_Markup DECIMAL(18,3), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255),
    IN p_PurchaseOrderAccountID INT, IN p_CreditCardAccountID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.Sublet
       SET RepairID = p_RepairID, VenderID = p_VenderID, PaymentTypeID = p_PaymentTypeID,
           PurchaseOrderID = p_PurchaseOrderID, CreditCardID = p_CreditCardID,
           PurchaseOrderAccountID = p_PurchaseOrderAccountID, CreditCardAccountID = p_CreditCardAccountID,
           PayableID = p_PayableID, DeliveredDate = p_DeliveredDate, ReturnDate = p_ReturnDate,
           InvoiceNumber = p_InvoiceNumber, IsMarkedForPayment = COALESCE(p_IsMarkedForPayment, 0),
           LaborHours = COALESCE(p_LaborHours, 0), LaborCost = COALESCE(p_LaborCost, 0),
           PartCost = COALESCE(p_PartCost, 0), OtherCost = COALESCE(p_OtherCost, 0),
           SubTotalCost = COALESCE(p_SubTotalCost, 0), TaxCost = COALESCE(p_TaxCost, 0),
           Markup = COALESCE(p_Markup, 0), IsObsolete = COALESCE(p_IsObsolete, 0),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE SubletID = p_SubletID;
END //

CREATE PROCEDURE SubletDelete(IN p_SubletID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.Sublet WHERE SubletID = p_SubletID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Direct charges: a document (maint.Document, type 'D') charged straight to an asset or to no
-- asset, with its repairs in maint.Repair under the same DocumentID.
-- ---------------------------------------------------------------------------------------------

CREATE TABLE DirectCharge (
    DocumentID INT NOT NULL PRIMARY KEY,
    AssetID INT NULL,
    Status VARCHAR(10) NOT NULL,
    KEY IX_DirectCharge_AssetID (AssetID),
    CONSTRAINT FK_DirectCharge_Document FOREIGN KEY (DocumentID) REFERENCES Document (DocumentID)
);

DELIMITER //

-- Direct charges with their department, shop, status, person and asset: one by document, or an
-- asset's, a department's (each filter when given); obsolete documents only with
-- p_IncludeObsoleteDocument, and with p_IsNonClosedNotObsoleted only those neither closed
-- (status C) nor obsolete.
CREATE PROCEDURE DirectChargeGet(
    IN p_DocumentID INT, IN p_IncludeObsoleteDocument BOOLEAN, IN p_AssetID INT, IN p_DepartmentID INT,
    IN p_IsNonClosedNotObsoleted BOOLEAN)
BEGIN
    SELECT d.DocumentID, d.DepartmentID, COALESCE(dep.Department, '') AS Department,
           COALESCE(dep.DepartmentDesc, '') AS DepartmentDesc, d.MaintShopID, COALESCE(d.BillCode, '') AS BillCode,
           d.InDate, d.Description, d.PersonID, d.CreatedUserID, d.CreatedDate, d.ModifiedUserID, d.ModifiedDate,
           d.IsApprovedAboveThreshold, d.ApprovedAboveThresholdUserID, d.ApprovedAboveThresholdDate, d.IsObsolete,
           dc.AssetID, dc.Status, s.StatusDesc, ms.MaintShop, ms.MaintShopDesc, COALESCE(bc.BillCodeDesc, '') AS BillCodeDesc,
           p.FirstName, p.LastName, p.EmployeeNumber, a.AssetNumber, a.AssetOrganization, o.OrganizationDesc,
           NULL AS StatementID
      FROM maint.Document d
      JOIN maint.DirectCharge dc ON dc.DocumentID = d.DocumentID
      LEFT JOIN faster.TLDepartment dep ON dep.DepartmentID = d.DepartmentID
      LEFT JOIN faster.TLDirectChargeStatus s ON s.Status = dc.Status
      LEFT JOIN asset.Asset a ON a.AssetID = dc.AssetID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
      LEFT JOIN faster.TLBillCode bc ON bc.BillCode = d.BillCode
      LEFT JOIN faster.Person p ON p.PersonID = d.PersonID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     WHERE (p_DocumentID IS NULL OR d.DocumentID = p_DocumentID)
       AND (p_AssetID IS NULL OR dc.AssetID = p_AssetID)
       AND (p_DepartmentID IS NULL OR d.DepartmentID = p_DepartmentID)
       AND (COALESCE(p_IncludeObsoleteDocument, 0) = 1 OR d.IsObsolete = 0)
       AND (COALESCE(p_IsNonClosedNotObsoleted, 0) = 0 OR (dc.Status <> 'C' AND d.IsObsolete = 0))
     ORDER BY d.DocumentID;
END //

CREATE PROCEDURE DirectChargeInsert(
    OUT p_DocumentID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT, IN p_DepartmentID INT, IN p_MaintShopID INT, IN p_Description VARCHAR(1000),
    IN p_PersonID INT, IN p_BillCode VARCHAR(50), IN p_InDate DATETIME, IN p_IsApprovedAboveThreshold BOOLEAN,
    IN p_ApprovedAboveThresholdUserID INT, IN p_ApprovedAboveThresholdDate DATETIME, IN p_ReservedDocumentID INT,
    IN p_AssetID INT, IN p_Status VARCHAR(10))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.Document (DocumentID, DocumentType, DepartmentID, MaintShopID, BillCode, InDate, Description,
                                PersonID, IsApprovedAboveThreshold, ApprovedAboveThresholdUserID,
                                ApprovedAboveThresholdDate, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (NULLIF(p_ReservedDocumentID, 0), 'D', p_DepartmentID, p_MaintShopID, p_BillCode, p_InDate, p_Description,
            p_PersonID, COALESCE(p_IsApprovedAboveThreshold, 0), p_ApprovedAboveThresholdUserID,
            p_ApprovedAboveThresholdDate, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_DocumentID = COALESCE(NULLIF(p_ReservedDocumentID, 0), LAST_INSERT_ID());
    INSERT INTO maint.DirectCharge (DocumentID, AssetID, Status) VALUES (p_DocumentID, p_AssetID, p_Status);
END //

CREATE PROCEDURE DirectChargeUpdate(
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_MaintShopID INT, IN p_Description VARCHAR(1000),
    IN p_PersonID INT, IN p_BillCode VARCHAR(50), IN p_InDate DATETIME, IN p_DocumentID INT, IN p_Status VARCHAR(10),
    IN p_AssetID INT, IN p_IsObsolete BOOLEAN, IN p_IsApprovedAboveThreshold BOOLEAN,
    IN p_ApprovedAboveThresholdUserID INT, IN p_ApprovedAboveThresholdDate DATETIME, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.Document d
      JOIN maint.DirectCharge dc ON dc.DocumentID = d.DocumentID
       SET d.MaintShopID = p_MaintShopID, d.Description = p_Description, d.PersonID = p_PersonID,
           d.BillCode = p_BillCode, d.InDate = p_InDate, d.IsObsolete = COALESCE(p_IsObsolete, 0),
           d.IsApprovedAboveThreshold = COALESCE(p_IsApprovedAboveThreshold, 0),
           d.ApprovedAboveThresholdUserID = p_ApprovedAboveThresholdUserID,
           d.ApprovedAboveThresholdDate = p_ApprovedAboveThresholdDate,
           d.ModifiedUserID = p_ModifiedUserID, d.ModifiedDate = p_ModifiedDate,
           dc.Status = p_Status, dc.AssetID = p_AssetID
     WHERE d.DocumentID = p_DocumentID;
END //

CREATE PROCEDURE DirectChargeDelete(IN p_DocumentID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.DirectCharge WHERE DocumentID = p_DocumentID;
    DELETE FROM maint.Document WHERE DocumentID = p_DocumentID;
END //

-- A direct charge's repairs by ID, or the repair of a document, reason and group/component/action
-- (the duplicate check reads the first column as a scalar), or the repairs of the shops (a comma
-- list of IDs) starting (estimated start, else created) from p_StartDate until before p_EndDate,
-- complete (status 3, 6) with p_IsRepairStatusComplete, else open (not 3, 5, 6, 8); each filter
-- when given. With the asset, its organization, department, serial number and license, and the
-- technician's first and last name.
CREATE PROCEDURE RepairDirectChargeGet(
    IN p_RepairID INT, IN p_IsFromRepairHistory BOOLEAN, IN p_DocumentID INT, IN p_RepairReasonID INT,
    IN p_RepairGroupComponentActionID INT, IN p_MaintShopID VARCHAR(4000), IN p_StartDate DATETIME,
    IN p_EndDate DATETIME, IN p_IsRepairStatusComplete BOOLEAN)
BEGIN
    SELECT r.RepairID, r.DocumentID, r.RepairStatusID, r.TechnicianID, r.MaintShopID, r.PriorityID,
           r.RepairReasonID, r.RepairScheduleID, r.RepairGroupComponentActionID, r.IsBillable, r.LaborStandardID,
           COALESCE(gca.GroupDesc, '') AS GroupDesc, COALESCE(gca.ComponentDesc, '') AS ComponentDesc,
           COALESCE(gca.ActionDesc, '') AS ActionDesc, r.CreatedDate, r.ModifiedDate, r.CreatedUserID,
           r.ModifiedUserID, dc.AssetID, COALESCE(rs.Status, '') AS Status, COALESCE(rr.Reason, '') AS Reason,
           COALESCE(sch.Schedule, '') AS Schedule, a.AssetNumber, a.AssetOrganization AS Organization,
           o.OrganizationDesc, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc, a.AssetDepartment, a.SerialNumber,
           a.License, r.EstimatedStartDate, p.FirstName AS PersonFirstName, p.LastName AS PersonLastName
      FROM maint.Repair r
      JOIN maint.DirectCharge dc ON dc.DocumentID = r.DocumentID
      LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = r.RepairGroupComponentActionID
      LEFT JOIN faster.IXLATORepairStatus rs ON rs.RepairStatusID = r.RepairStatusID
      LEFT JOIN faster.TLRepairReason rr ON rr.RepairReasonID = r.RepairReasonID
      LEFT JOIN faster.TLRepairSchedule sch ON sch.RepairScheduleID = r.RepairScheduleID
      LEFT JOIN asset.Asset a ON a.AssetID = dc.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = r.MaintShopID
      LEFT JOIN faster.TLTechnician t ON t.TechnicianID = r.TechnicianID
      LEFT JOIN faster.Person p ON p.PersonID = t.PersonID
     WHERE (p_RepairID IS NULL OR r.RepairID = p_RepairID)
       AND (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
       AND (p_RepairReasonID IS NULL OR r.RepairReasonID = p_RepairReasonID)
       AND (p_RepairGroupComponentActionID IS NULL OR r.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (NULLIF(p_MaintShopID, '') IS NULL OR FIND_IN_SET(r.MaintShopID, REPLACE(p_MaintShopID, ' ', '')) > 0)
       AND (p_StartDate IS NULL OR COALESCE(r.EstimatedStartDate, r.CreatedDate) >= p_StartDate)
       AND (p_EndDate IS NULL OR COALESCE(r.EstimatedStartDate, r.CreatedDate) < p_EndDate)
       AND (p_IsRepairStatusComplete IS NULL
            OR IF(p_IsRepairStatusComplete = 1, r.RepairStatusID IN (3, 6), r.RepairStatusID NOT IN (3, 5, 6, 8)))
     ORDER BY r.RepairID;
END //

DELIMITER ;
