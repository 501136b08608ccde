-- Purchasing and receiving, continued: notes on part orders, the order lines still to
-- receive, the receipts of a packing slip, invoice look-ups and search, parts issued back to the
-- vendor (ReturnPartIssue) and the returns searches, and the web-service order and receipt lists.
-- The tables are those of db/81_purchasing.sql and db/82_inventory.sql.

USE inventory;

CREATE TABLE OrderNote (
    OrderNoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OrderID INT NOT NULL,
    NoteSubject VARCHAR(60) NOT NULL DEFAULT '',
    NoteText TEXT NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_OrderNote_OrderID (OrderID)
);

-- A part of a parts issue sent back to the vendor (ReturnToVendor posted on the issue); what
-- comes back to stock is ReturnedToInventory.
CREATE TABLE ReturnPartIssue (
    ReturnPartIssueID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    PartsIssueID INT NOT NULL,
    PartID INT NOT NULL,
    VendorID INT NOT NULL,
    ReturnQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    ReturnedToInventory DECIMAL(18,4) NOT NULL DEFAULT 0,
    UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    OtherChargesUnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    Shipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    OtherChargesTaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    ReturnedDate DATETIME NULL,
    ShippedDate DATETIME NULL,
    ReturnReasonID INT NOT NULL DEFAULT 0,
    ReturnStatusID INT NOT NULL DEFAULT 0,
    InvoiceID INT NULL,
    VendorPartID INT NULL,
    Storeroom VARCHAR(50) NOT NULL,
    RmaNumber VARCHAR(50) NULL,
    CreditID INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_ReturnPartIssue_PartsIssue (PartsIssueID),
    KEY IX_ReturnPartIssue_Part (PartID)
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Order notes: one by ID or those of an order, with the name of who last changed them.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE OrderNoteGet(IN p_OrderNoteID INT, IN p_OrderID INT)
BEGIN
    SELECT n.OrderNoteID, n.OrderID, n.NoteText, n.NoteSubject, n.CreatedDate, n.ModifiedDate, n.CreatedUserID,
           n.ModifiedUserID, COALESCE(pe.FirstName, '') AS ModifiedUserFirstName, COALESCE(pe.LastName, '') AS ModifiedUserLastName
      FROM inventory.OrderNote n
      LEFT JOIN security.Users u ON u.UserID = n.ModifiedUserID
      LEFT JOIN faster.Person pe ON pe.PersonID = u.PersonID
     WHERE (p_OrderNoteID IS NULL OR n.OrderNoteID = p_OrderNoteID)
       AND (p_OrderID IS NULL OR n.OrderID = p_OrderID)
     ORDER BY n.CreatedDate DESC, n.OrderNoteID DESC;
END //

CREATE PROCEDURE OrderNoteInsert(
    IN p_NoteText TEXT, IN p_NoteSubject VARCHAR(60), OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_ContextInfo VARCHAR(255), IN p_OrderID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, OUT p_OrderNoteID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.OrderNote (OrderID, NoteSubject, NoteText, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_OrderID, COALESCE(p_NoteSubject, ''), p_NoteText, COALESCE(p_CreatedUserID, p_ModifiedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_OrderNoteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE OrderNoteUpdate(
    IN p_NoteText TEXT, IN p_NoteSubject VARCHAR(60), OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_ContextInfo VARCHAR(255), IN p_OrderNoteID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.OrderNote
       SET NoteText = p_NoteText, NoteSubject = COALESCE(p_NoteSubject, ''), ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE OrderNoteID = p_OrderNoteID;
END //

CREATE PROCEDURE OrderNoteDelete(IN p_OrderNoteID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.OrderNote WHERE OrderNoteID = p_OrderNoteID;
END //

-- ---------------------------------------------------------------------------------------------
-- Receiving
-- ---------------------------------------------------------------------------------------------
-- The lines of the vendor's orders (of a purchase order or card, of one order, when given) with
-- what has been received on each so far.
CREATE PROCEDURE OrderWithLineItemGet(IN p_VendorID INT, IN p_PurchaseOrderID INT, IN p_CreditCardID INT, IN p_OrderID INT)
BEGIN
    SELECT l.OrderLineItemID, l.OrderID, l.Reference, p.PartName, p.PartNumber, p.BinLocation, vp.VendorPartNumber,
           COALESCE(u.UnitMeasure, '') AS UnitMeasure, l.UnitPrice, l.OrderQty, l.DeliveryDate, o.OrderDate, p.Storeroom,
           CAST(COALESCE((SELECT SUM(r.ReceiveQty) FROM inventory.ReceiveLineItem r WHERE r.OrderLineItemID = l.OrderLineItemID), 0)
                AS DECIMAL(18,4)) AS ReceiveQty, l.DocumentID
      FROM inventory.OrderLineItem l
      JOIN inventory.`Order` o ON o.OrderID = l.OrderID
      JOIN inventory.Part p ON p.PartID = l.PartID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = l.VendorPartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = l.UnitID
     WHERE (COALESCE(p_VendorID, 0) = 0 OR o.VendorID = p_VendorID)
       AND (p_PurchaseOrderID IS NULL OR o.PurchaseOrderID = p_PurchaseOrderID)
       AND (p_CreditCardID IS NULL OR o.CreditCardID = p_CreditCardID)
       AND (p_OrderID IS NULL OR o.OrderID = p_OrderID)
     ORDER BY o.OrderID, l.Reference;
END //

-- The receipts of a packing slip with their order line, part, unit, vendor part and invoice.
CREATE PROCEDURE PackingSlipLineItemGet(IN p_PackingSlipID INT)
BEGIN
    SELECT ps.PackingSlipID, r.ReceiveLineItemID, l.OrderID, l.PartID, l.OrderLineItemID, l.VendorPartID, ps.PackingSlipNumber,
           ps.ReferenceNumber, i.InvoiceNumber, p.PartName, p.PartNumber, p.Storeroom, p.BinLocation,
           COALESCE(u.UnitMeasure, '') AS UnitMeasure, COALESCE(vp.VendorPartNumber, '') AS VendorPartNumber, r.ReceiveQty,
           r.ReceiveDate
      FROM inventory.PackingSlipReceiveLineItem pr
      JOIN inventory.PackingSlip ps ON ps.PackingSlipID = pr.PackingSlipID
      JOIN inventory.ReceiveLineItem r ON r.ReceiveLineItemID = pr.ReceiveLineItemID
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
      JOIN inventory.Part p ON p.PartID = l.PartID
      LEFT JOIN inventory.Invoice i ON i.InvoiceID = ps.InvoiceID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = l.VendorPartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = l.UnitID
     WHERE pr.PackingSlipID = p_PackingSlipID
     ORDER BY l.OrderID, l.Reference, r.ReceiveLineItemID;
END //

-- The order line the part was last received on; no row when never.
CREATE PROCEDURE LastReceivedOrderLineItemIDGet(IN p_PartID INT)
BEGIN
    SELECT r.OrderLineItemID
      FROM inventory.ReceiveLineItem r
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
     WHERE l.PartID = p_PartID
     ORDER BY r.ReceiveDate DESC, r.ReceiveLineItemID DESC
     LIMIT 1;
END //

-- The most recent date the part was received (NULL when never).
CREATE PROCEDURE InvoiceReceiveRecentDateGet(IN p_PartID INT)
BEGIN
    SELECT MAX(r.ReceiveDate) AS ReceiveDate
      FROM inventory.ReceiveLineItem r
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
     WHERE l.PartID = p_PartID;
END //

-- The invoice of that number the part was received on; no row when none.
CREATE PROCEDURE InvoiceNumberIsExistForPart(IN p_InvoiceNumber VARCHAR(50), IN p_PartID INT)
BEGIN
    SELECT i.InvoiceID
      FROM inventory.Invoice i
     WHERE i.InvoiceNumber = p_InvoiceNumber
       AND EXISTS (SELECT 1 FROM inventory.ReceiveLineItem r JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
                    WHERE r.InvoiceID = i.InvoiceID AND l.PartID = p_PartID)
     ORDER BY i.InvoiceID
     LIMIT 1;
END //

-- What has been received (extended, other charges included) on the vendor's invoices of the
-- purchase order or card (one invoice when given).
CREATE PROCEDURE ReceiveInvoiceTotalGet(IN p_VendorID INT, IN p_PurchaseOrderID INT, IN p_CreditCardID INT, IN p_InvoiceID INT)
BEGIN
    SELECT CAST(COALESCE(SUM(r.Extended), 0) AS DECIMAL(18,4)) AS ReceiveTotal
      FROM inventory.ReceiveLineItem r
      JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
     WHERE i.VendorID = p_VendorID
       AND (p_PurchaseOrderID IS NULL OR i.PurchaseOrderID = p_PurchaseOrderID)
       AND (p_CreditCardID IS NULL OR i.CreditCardID = p_CreditCardID)
       AND (p_InvoiceID IS NULL OR i.InvoiceID = p_InvoiceID);
END //

-- The orders an invoice receives against (those of its vendor and purchase order or card, the ones
-- with receipts on the invoice first), with their status, shipping location and tax code.
CREATE PROCEDURE InvoiceVerify(IN p_InvoiceID INT)
BEGIN
    SELECT o.OrderID, o.OrderReceiveStatusID, o.ShippingLocationID, s.ShippingLocationName, o.TaxCodeID, t.TaxCode
      FROM inventory.Invoice i
      JOIN inventory.`Order` o ON o.VendorID = i.VendorID AND o.PurchaseOrderID <=> i.PurchaseOrderID AND o.CreditCardID <=> i.CreditCardID
      LEFT JOIN faster.TLShippingLocation s ON s.ShippingLocationID = o.ShippingLocationID
      LEFT JOIN faster.TLTaxCode t ON t.TaxCodeID = o.TaxCodeID
     WHERE i.InvoiceID = p_InvoiceID
     ORDER BY CASE WHEN EXISTS (SELECT 1 FROM inventory.ReceiveLineItem r JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
                                 WHERE r.InvoiceID = i.InvoiceID AND l.OrderID = o.OrderID) THEN 0 ELSE 1 END, o.OrderID;
END //

-- The invoice search: invoices (record type 1) and their packing slips (2), by vendor, purchase
-- order number, invoice or slip number (exact or contained), status and invoice date; the number
-- found first, then at most p_NumberOfRecordToDisplay of them, newest first.
CREATE PROCEDURE InvoiceSearchGet(IN p_VendorID INT, IN p_PurchaseOrderNumber VARCHAR(15), IN p_RecordTypeID INT,
    IN p_InvoiceNumber VARCHAR(50), IN p_InvoiceOrderReceiveStatusID INT, IN p_InvoiceDateTo DATETIME,
    IN p_InvoiceDateFrom DATETIME, IN p_ExactMatch BOOLEAN, IN p_NumberOfRecordToDisplay INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE InvoiceSearchFound AS
    SELECT x.*
      FROM (SELECT i.CreditCardID, i.InvoiceNumber AS RecordNumber, 'Invoice' AS RecordType, i.VendorID, v.VendorName,
                   i.ReceiveDate, i.PurchaseOrderID, po.PurchaseOrderNumber, i.OrderReceiveStatusID,
                   cc.LastFourDigits AS CreditCard, rs.OrderReceiveStatus, CAST(NULL AS INT) AS PackingSlipID, i.InvoiceID,
                   1 AS RecordTypeID, i.InvoiceDate, i.InvoiceNumber
              FROM inventory.Invoice i
              JOIN vendor.Vendors v ON v.VendorID = i.VendorID
              LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = i.PurchaseOrderID
              LEFT JOIN accounting.CreditCard cc ON cc.CreditCardID = i.CreditCardID
              LEFT JOIN faster.IXLATOOrderReceiveStatus rs ON rs.OrderReceiveStatusID = i.OrderReceiveStatusID
            UNION ALL
            SELECT i.CreditCardID, ps.PackingSlipNumber, 'Packing Slip', i.VendorID, v.VendorName, ps.ReceiveDate,
                   i.PurchaseOrderID, po.PurchaseOrderNumber, ps.OrderReceiveStatusID, cc.LastFourDigits, rs.OrderReceiveStatus,
                   ps.PackingSlipID, i.InvoiceID, 2, i.InvoiceDate, i.InvoiceNumber
              FROM inventory.PackingSlip ps
              JOIN inventory.Invoice i ON i.InvoiceID = ps.InvoiceID
              JOIN vendor.Vendors v ON v.VendorID = i.VendorID
              LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = i.PurchaseOrderID
              LEFT JOIN accounting.CreditCard cc ON cc.CreditCardID = i.CreditCardID
              LEFT JOIN faster.IXLATOOrderReceiveStatus rs ON rs.OrderReceiveStatusID = ps.OrderReceiveStatusID) x
     WHERE (COALESCE(p_VendorID, 0) = 0 OR x.VendorID = p_VendorID)
       AND (COALESCE(p_RecordTypeID, 0) = 0 OR x.RecordTypeID = p_RecordTypeID)
       AND (COALESCE(p_InvoiceOrderReceiveStatusID, 0) = 0 OR x.OrderReceiveStatusID = p_InvoiceOrderReceiveStatusID)
       AND (p_InvoiceDateFrom IS NULL OR x.InvoiceDate >= p_InvoiceDateFrom)
       AND (p_InvoiceDateTo IS NULL OR x.InvoiceDate <= p_InvoiceDateTo)
       AND (COALESCE(p_PurchaseOrderNumber, '') = ''
            OR (COALESCE(p_ExactMatch, 0) AND x.PurchaseOrderNumber = p_PurchaseOrderNumber)
            OR (NOT COALESCE(p_ExactMatch, 0) AND x.PurchaseOrderNumber LIKE CONCAT('%', p_PurchaseOrderNumber, '%')))
       AND (COALESCE(p_InvoiceNumber, '') = ''
            OR (COALESCE(p_ExactMatch, 0) AND (x.RecordNumber = p_InvoiceNumber OR x.InvoiceNumber = p_InvoiceNumber))
            OR (NOT COALESCE(p_ExactMatch, 0) AND (x.RecordNumber LIKE CONCAT('%', p_InvoiceNumber, '%')
                                                   OR x.InvoiceNumber LIKE CONCAT('%', p_InvoiceNumber, '%'))));
    SELECT COUNT(*) AS NumberOfRecord FROM InvoiceSearchFound;
    SELECT * FROM InvoiceSearchFound ORDER BY InvoiceID DESC, RecordTypeID, PackingSlipID
     LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE InvoiceSearchFound;
END //

-- ---------------------------------------------------------------------------------------------
-- Parts issued back to the vendor
-- ---------------------------------------------------------------------------------------------
-- One by ID, those of a part, or those of the parts issues of a transaction type that drew from a
-- receipt; with the part, vendor, vendor part, invoice, return reason and unit of issue.
CREATE PROCEDURE ReturnPartIssueGet(IN p_ReturnPartIssueID INT, IN p_PartID INT, IN p_InventoryTransactionTypeID INT,
    IN p_TransactionID INT)
BEGIN
    SELECT r.ReturnPartIssueID, r.DocumentID, r.PartsIssueID, r.PartID, p.PartName, r.VendorID, v.VendorName, v.VendorCode,
           r.ReturnQty, r.ReturnedToInventory, r.UnitPrice, r.OtherChargesUnitPrice, r.ReturnedDate, r.ShippedDate,
           r.ReturnReasonID, r.ReturnStatusID, r.InvoiceID, r.VendorPartID, r.Storeroom, r.CreatedUserID, r.CreatedDate,
           r.ModifiedUserID, r.ModifiedDate, r.RmaNumber, vp.VendorPartNumber, p.PartNumber AS FasterPartNumber, i.InvoiceNumber,
           COALESCE(rr.ReturnReason, '') AS ReturnReason, COALESCE(u.UnitMeasure, '') AS UnitMeasure, r.Shipping, r.TaxCost,
           r.OtherChargesTaxCost, r.CreditID
      FROM inventory.ReturnPartIssue r
      JOIN inventory.Part p ON p.PartID = r.PartID
      LEFT JOIN vendor.Vendors v ON v.VendorID = r.VendorID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = r.VendorPartID
      LEFT JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
      LEFT JOIN faster.TLReturnReason rr ON rr.ReturnReasonID = r.ReturnReasonID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = r.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE (p_ReturnPartIssueID IS NULL OR r.ReturnPartIssueID = p_ReturnPartIssueID)
       AND (p_PartID IS NULL OR r.PartID = p_PartID)
       AND (p_TransactionID IS NULL
            OR r.PartsIssueID IN (SELECT t.ReferenceID FROM inventory.`Transaction` t
                                   WHERE t.ReceiptTransactionID = p_TransactionID
                                     AND (p_InventoryTransactionTypeID IS NULL OR t.InventoryTransactionTypeID = p_InventoryTransactionTypeID)))
     ORDER BY r.ReturnPartIssueID;
END //

CREATE PROCEDURE ReturnPartIssueInsert(
    IN p_ModifiedUserID INT, IN p_DocumentID INT, IN p_PartsIssueID INT, IN p_PartID INT, IN p_VendorID INT,
    IN p_ReturnQty DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ReturnedToInventory DECIMAL(18,4),
    IN p_OtherChargesUnitPrice DECIMAL(18,4), IN p_ReturnedDate DATETIME, IN p_ShippedDate DATETIME, IN p_ReturnReasonID INT,
    IN p_ReturnStatusID INT, IN p_InvoiceID INT, IN p_VendorPartID INT, IN p_Storeroom VARCHAR(50), IN p_RmaNumber VARCHAR(50),
    OUT p_ModifiedDate DATETIME, IN p_CreditID INT, IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4),
    IN p_OtherChargesTaxCost DECIMAL(18,4), OUT p_ReturnPartIssueID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.ReturnPartIssue (DocumentID, PartsIssueID, PartID, VendorID, ReturnQty, ReturnedToInventory, UnitPrice,
           OtherChargesUnitPrice, Shipping, TaxCost, OtherChargesTaxCost, ReturnedDate, ShippedDate, ReturnReasonID,
           ReturnStatusID, InvoiceID, VendorPartID, Storeroom, RmaNumber, CreditID, CreatedUserID, CreatedDate, ModifiedUserID,
           ModifiedDate)
    VALUES (p_DocumentID, p_PartsIssueID, p_PartID, p_VendorID, COALESCE(p_ReturnQty, 0), COALESCE(p_ReturnedToInventory, 0),
           COALESCE(p_UnitPrice, 0), COALESCE(p_OtherChargesUnitPrice, 0), COALESCE(p_Shipping, 0), COALESCE(p_TaxCost, 0),
           COALESCE(p_OtherChargesTaxCost, 0), p_ReturnedDate, p_ShippedDate, COALESCE(p_ReturnReasonID, 0),
           COALESCE(p_ReturnStatusID, 0), p_InvoiceID, p_VendorPartID, p_Storeroom, p_RmaNumber, p_CreditID,
           COALESCE(p_CreatedUserID, p_ModifiedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_ReturnPartIssueID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ReturnPartIssueUpdate(
    IN p_ModifiedUserID INT, IN p_DocumentID INT, IN p_PartsIssueID INT, IN p_PartID INT, IN p_VendorID INT,
    IN p_ReturnQty DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ReturnedToInventory DECIMAL(18,4),
    IN p_OtherChargesUnitPrice DECIMAL(18,4), IN p_ReturnedDate DATETIME, IN p_ShippedDate DATETIME, IN p_ReturnReasonID INT,
    IN p_ReturnStatusID INT, IN p_InvoiceID INT, IN p_VendorPartID INT, IN p_Storeroom VARCHAR(50), IN p_RmaNumber VARCHAR(50),
    OUT p_ModifiedDate DATETIME, IN p_CreditID INT, IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4),
    IN p_OtherChargesTaxCost DECIMAL(18,4), IN p_ReturnPartIssueID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.ReturnPartIssue
       SET DocumentID = p_DocumentID, PartsIssueID = p_PartsIssueID, PartID = p_PartID, VendorID = p_VendorID,
           ReturnQty = COALESCE(p_ReturnQty, 0), ReturnedToInventory = COALESCE(p_ReturnedToInventory, 0),
           UnitPrice = COALESCE(p_UnitPrice, 0), OtherChargesUnitPrice = COALESCE(p_OtherChargesUnitPrice, 0),
           Shipping = COALESCE(p_Shipping, 0), TaxCost = COALESCE(p_TaxCost, 0), OtherChargesTaxCost = COALESCE(p_OtherChargesTaxCost, 0),
           ReturnedDate = p_ReturnedDate, ShippedDate = p_ShippedDate, ReturnReasonID = COALESCE(p_ReturnReasonID, 0),
           ReturnStatusID = COALESCE(p_ReturnStatusID, 0), InvoiceID = p_InvoiceID, VendorPartID = p_VendorPartID,
           Storeroom = p_Storeroom, RmaNumber = p_RmaNumber, CreditID = p_CreditID, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE ReturnPartIssueID = p_ReturnPartIssueID;
END //

-- What of a parts issue had been returned to the vendor by the date.
CREATE PROCEDURE ReturnToVendorQtyGet(IN p_PartsIssueID INT, IN p_ReturnedDate DATETIME)
BEGIN
    SELECT CAST(COALESCE(SUM(r.ReturnQty), 0) AS DECIMAL(18,4)) AS ReturnQty
      FROM inventory.ReturnPartIssue r
     WHERE r.PartsIssueID = p_PartsIssueID
       AND (p_ReturnedDate IS NULL OR r.ReturnedDate <= p_ReturnedDate);
END //

-- ---------------------------------------------------------------------------------------------
-- The returns searches: the returns of the user's storerooms (one storeroom when given), by
-- document, part number or name (exact or contained), vendor and return date range; returns still
-- waiting to be shipped (status 1) only with p_IncludePartWaiting. 0 and '' filter nothing.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ReturnPartIssueAllSearchGet(IN p_DocumentID INT, IN p_ExactMatch BOOLEAN, IN p_Storeroom VARCHAR(50),
    IN p_PartNumber VARCHAR(50), IN p_PartName VARCHAR(40), IN p_ReturnStartDate DATETIME, IN p_ReturnEndDate DATETIME,
    IN p_VendorID INT, IN p_IncludePartWaiting BOOLEAN, IN p_UserID INT)
BEGIN
    SELECT r.ReturnPartIssueID, r.DocumentID, r.PartsIssueID, r.PartID, p.PartName, r.VendorID, v.VendorName, v.VendorCode,
           r.ReturnQty, r.ReturnedToInventory, r.UnitPrice, r.OtherChargesUnitPrice, r.ReturnedDate, r.ShippedDate,
           r.ReturnReasonID, r.ReturnStatusID, r.InvoiceID, r.VendorPartID, r.Storeroom, r.CreatedUserID, r.CreatedDate,
           r.ModifiedUserID, r.ModifiedDate, r.RmaNumber, vp.VendorPartNumber, p.PartNumber AS FasterPartNumber, i.InvoiceNumber,
           COALESCE(rr.ReturnReason, '') AS ReturnReason, COALESCE(u.UnitMeasure, '') AS UnitMeasure, r.Shipping, r.TaxCost,
           r.OtherChargesTaxCost, r.CreditID
      FROM inventory.ReturnPartIssue r
      JOIN inventory.Part p ON p.PartID = r.PartID
      LEFT JOIN vendor.Vendors v ON v.VendorID = r.VendorID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = r.VendorPartID
      LEFT JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
      LEFT JOIN faster.TLReturnReason rr ON rr.ReturnReasonID = r.ReturnReasonID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = r.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE (COALESCE(p_DocumentID, 0) = 0 OR r.DocumentID = p_DocumentID)
       AND (COALESCE(p_Storeroom, '') = '' OR r.Storeroom = p_Storeroom)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = r.Storeroom))
       AND (COALESCE(p_PartNumber, '') = '' OR (COALESCE(p_ExactMatch, 0) AND p.PartNumber = p_PartNumber)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartNumber LIKE CONCAT('%', p_PartNumber, '%')))
       AND (COALESCE(p_PartName, '') = '' OR (COALESCE(p_ExactMatch, 0) AND p.PartName = p_PartName)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartName LIKE CONCAT('%', p_PartName, '%')))
       AND (p_ReturnStartDate IS NULL OR r.ReturnedDate >= p_ReturnStartDate)
       AND (p_ReturnEndDate IS NULL OR r.ReturnedDate <= p_ReturnEndDate)
       AND (COALESCE(p_VendorID, 0) = 0 OR r.VendorID = p_VendorID)
       AND (COALESCE(p_IncludePartWaiting, 0) OR r.ReturnStatusID <> 1)
     ORDER BY r.ReturnedDate DESC, r.ReturnPartIssueID DESC;
END //

CREATE PROCEDURE ReturnItemFromInventoryAllSearchGet(IN p_ExactMatch BOOLEAN, IN p_Storeroom VARCHAR(50), IN p_PartNumber VARCHAR(50),
    IN p_PartName VARCHAR(40), IN p_ReturnStartDate DATETIME, IN p_ReturnEndDate DATETIME, IN p_VendorID INT,
    IN p_IncludePartWaiting BOOLEAN, IN p_UserID INT)
BEGIN
    SELECT r.ReturnInventoryID, r.PartID, p.PartNumber, p.PartName, r.VendorID, v.VendorName, r.ReturnQty,
           r.ReturnedToInventory, r.UnitPrice, r.OtherChargesUnitPrice, r.Shipping, r.TaxCost, r.OtherChargesTaxCost,
           r.ReturnedDate, r.ShippedDate, r.ReturnReasonID, r.ReturnStatusID, r.InvoiceID, r.VendorPartID, r.Storeroom,
           r.RmaNumber, r.CreditID, r.CreatedUserID, r.CreatedDate, r.ModifiedUserID, r.ModifiedDate,
           v.VendorCode, vp.VendorPartNumber, p.PartNumber AS FasterPartNumber, i.InvoiceNumber,
           COALESCE(rr.ReturnReason, '') AS ReturnReason, COALESCE(u.UnitMeasure, '') AS UnitMeasure
      FROM inventory.ReturnItemFromInventory r
      JOIN inventory.Part p ON p.PartID = r.PartID
      LEFT JOIN vendor.Vendors v ON v.VendorID = r.VendorID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = r.VendorPartID
      LEFT JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
      LEFT JOIN faster.TLReturnReason rr ON rr.ReturnReasonID = r.ReturnReasonID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = r.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE (COALESCE(p_Storeroom, '') = '' OR r.Storeroom = p_Storeroom)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = r.Storeroom))
       AND (COALESCE(p_PartNumber, '') = '' OR (COALESCE(p_ExactMatch, 0) AND p.PartNumber = p_PartNumber)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartNumber LIKE CONCAT('%', p_PartNumber, '%')))
       AND (COALESCE(p_PartName, '') = '' OR (COALESCE(p_ExactMatch, 0) AND p.PartName = p_PartName)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartName LIKE CONCAT('%', p_PartName, '%')))
       AND (p_ReturnStartDate IS NULL OR r.ReturnedDate >= p_ReturnStartDate)
       AND (p_ReturnEndDate IS NULL OR r.ReturnedDate <= p_ReturnEndDate)
       AND (COALESCE(p_VendorID, 0) = 0 OR r.VendorID = p_VendorID)
       AND (COALESCE(p_IncludePartWaiting, 0) OR r.ReturnStatusID <> 1)
     ORDER BY r.ReturnedDate DESC, r.ReturnInventoryID DESC;
END //

CREATE PROCEDURE ReturnCoreGetAllSearchGet(IN p_DocumentID INT, IN p_Storeroom VARCHAR(50), IN p_PartNumber VARCHAR(50),
    IN p_PartName VARCHAR(40), IN p_ReturnStartDate DATETIME, IN p_ReturnEndDate DATETIME, IN p_VendorID INT,
    IN p_ExactMatch BOOLEAN, IN p_IncludePartWaiting BOOLEAN, IN p_UserID INT)
BEGIN
    SELECT r.ReturnCoreID, r.DocumentID, r.PartIssueID, r.PartIssueOtherChargeID, r.PartID, p.PartName, r.VendorID,
           v.VendorName, r.ReturnQty, r.UnitPrice, r.TaxCost, r.ReturnedDate, r.ShippedDate, r.ReturnStatusID, r.InvoiceID,
           r.VendorPartID, r.Storeroom, r.RmaNumber, r.CreditID, r.CreatedUserID, r.CreatedDate, r.ModifiedUserID,
           r.ModifiedDate, v.VendorCode, vp.VendorPartNumber, p.PartNumber AS FasterPartNumber, i.InvoiceNumber,
           ct.OtherChargeType AS PartIssueOtherChargeType, COALESCE(u.UnitMeasure, '') AS UnitMeasure
      FROM inventory.ReturnCore r
      JOIN inventory.Part p ON p.PartID = r.PartID
      LEFT JOIN vendor.Vendors v ON v.VendorID = r.VendorID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = r.VendorPartID
      LEFT JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
      LEFT JOIN maint.PartIssueOtherCharge oc ON oc.PartIssueOtherChargeID = r.PartIssueOtherChargeID
      LEFT JOIN faster.TLOtherChargeType ct ON ct.OtherChargeTypeID = oc.OtherChargeTypeID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = r.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE (COALESCE(p_DocumentID, 0) = 0 OR r.DocumentID = p_DocumentID)
       AND (COALESCE(p_Storeroom, '') = '' OR r.Storeroom = p_Storeroom)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = r.Storeroom))
       AND (COALESCE(p_PartNumber, '') = '' OR (COALESCE(p_ExactMatch, 0) AND p.PartNumber = p_PartNumber)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartNumber LIKE CONCAT('%', p_PartNumber, '%')))
       AND (COALESCE(p_PartName, '') = '' OR (COALESCE(p_ExactMatch, 0) AND p.PartName = p_PartName)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartName LIKE CONCAT('%', p_PartName, '%')))
       AND (p_ReturnStartDate IS NULL OR r.ReturnedDate >= p_ReturnStartDate)
       AND (p_ReturnEndDate IS NULL OR r.ReturnedDate <= p_ReturnEndDate)
       AND (COALESCE(p_VendorID, 0) = 0 OR r.VendorID = p_VendorID)
       AND (COALESCE(p_IncludePartWaiting, 0) OR r.ReturnStatusID <> 1)
     ORDER BY r.ReturnedDate DESC, r.ReturnCoreID DESC;
END //

CREATE PROCEDURE ReturnWarrantyAllSearchGet(IN p_DocumentID INT, IN p_Storeroom VARCHAR(50), IN p_PartNumber VARCHAR(50),
    IN p_PartName VARCHAR(40), IN p_ReturnStartDate DATETIME, IN p_ReturnEndDate DATETIME, IN p_VendorID INT,
    IN p_ExactMatch BOOLEAN, IN p_IncludePartWaiting BOOLEAN, IN p_UserID INT)
BEGIN
    SELECT r.ReturnWarrantyID, r.DocumentID, r.PartsIssueID, COALESCE(wi.IssueWarrantyID, 0) AS IssueWarrantyID, r.PartID,
           r.VendorID, r.ReturnQty, r.UnitPrice, r.ReturnedDate, r.ShippedDate, r.ReturnStatusID, r.InvoiceID, r.VendorPartID,
           r.Storeroom, r.RmaNumber, r.CreditID, r.Shipping, r.TaxCost, r.OtherChargesUnitPrice, r.OtherChargesTaxCost,
           r.CreatedUserID, r.CreatedDate, r.ModifiedUserID, r.ModifiedDate, p.PartName, v.VendorName, v.VendorCode,
           vp.VendorPartNumber, p.PartNumber AS FasterPartNumber, i.InvoiceNumber, COALESCE(u.UnitMeasure, '') AS UnitMeasure
      FROM inventory.ReturnWarranty r
      JOIN inventory.Part p ON p.PartID = r.PartID
      LEFT JOIN inventory.ReturnWarrantyIssue wi ON wi.ReturnWarrantyIssueID = (SELECT MIN(x.ReturnWarrantyIssueID)
                                                                               FROM inventory.ReturnWarrantyIssue x
                                                                              WHERE x.ReturnWarrantyID = r.ReturnWarrantyID)
      LEFT JOIN vendor.Vendors v ON v.VendorID = r.VendorID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = r.VendorPartID
      LEFT JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = r.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE (COALESCE(p_DocumentID, 0) = 0 OR r.DocumentID = p_DocumentID)
       AND (COALESCE(p_Storeroom, '') = '' OR r.Storeroom = p_Storeroom)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = r.Storeroom))
       AND (COALESCE(p_PartNumber, '') = '' OR (COALESCE(p_ExactMatch, 0) AND p.PartNumber = p_PartNumber)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartNumber LIKE CONCAT('%', p_PartNumber, '%')))
       AND (COALESCE(p_PartName, '') = '' OR (COALESCE(p_ExactMatch, 0) AND p.PartName = p_PartName)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartName LIKE CONCAT('%', p_PartName, '%')))
       AND (p_ReturnStartDate IS NULL OR r.ReturnedDate >= p_ReturnStartDate)
       AND (p_ReturnEndDate IS NULL OR r.ReturnedDate <= p_ReturnEndDate)
       AND (COALESCE(p_VendorID, 0) = 0 OR r.VendorID = p_VendorID)
       AND (COALESCE(p_IncludePartWaiting, 0) OR r.ReturnStatusID <> 1)
     ORDER BY r.ReturnedDate DESC, r.ReturnWarrantyID DESC;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- The web service's order and receipt lists (webapi schema)
-- ---------------------------------------------------------------------------------------------
USE webapi;

DELIMITER //

-- Orders by receive status, order date range, order, vendor and purchase order (each when given),
-- with Inventory.OrderGet's columns and the vendor's address.
CREATE PROCEDURE OrderGet(IN p_OrderReceiveStatusID INT, IN p_BeginDate DATETIME, IN p_EndDate DATETIME, IN p_OrderID INT,
    IN p_VendorID INT, IN p_PurchaseOrderID INT)
BEGIN
    SELECT o.OrderID, o.LastReference, o.PurchaseOrderID, o.CreditCardID, o.OrderReceiveStatusID,
           COALESCE(rs.OrderReceiveStatus, '') AS OrderReceiveStatus, o.OrderDeliveryStatusID,
           COALESCE(ds.OrderDeliveryStatus, '') AS OrderDeliveryStatus, o.VendorID, v.VendorName, v.VendorCode,
           (SELECT MIN(a.VendorAddressID) FROM vendor.VendorAddress a WHERE a.VendorID = v.VendorID AND a.AddressTypeID IS NOT NULL) AS VendorAddressID,
           va.VendorAddress, v.VendorPhone, va.VendorCity, va.VendorState, va.VendorZip,
           o.TaxCodeID, t.TaxCode, t.TaxCodeDesc, o.ShippingLocationID, COALESCE(s.ShippingLocationName, '') AS ShippingLocationName,
           s.Address AS ShippingLocationAddress, s.City AS ShippingLocationCity, s.State AS ShippingLocationState,
           s.ShippingLocationPhone, o.OrderDate, o.DeliveryDate, o.OrderedByUserID, COALESCE(pe.FirstName, '') AS FirstName,
           COALESCE(pe.LastName, '') AS LastName, po.PurchaseOrderNumber, ct.CreditCardType, cc.LastFourDigits,
           o.CreatedUserID, o.CreatedDate, o.ModifiedUserID, o.ModifiedDate
      FROM inventory.`Order` o
      JOIN vendor.Vendors v ON v.VendorID = o.VendorID
      LEFT JOIN vendor.VendorAddress va ON va.VendorID = v.VendorID AND va.AddressTypeID IS NULL
      LEFT JOIN faster.IXLATOOrderReceiveStatus rs ON rs.OrderReceiveStatusID = o.OrderReceiveStatusID
      LEFT JOIN faster.IXLATOOrderDeliveryStatus ds ON ds.OrderDeliveryStatusID = o.OrderDeliveryStatusID
      LEFT JOIN faster.TLTaxCode t ON t.TaxCodeID = o.TaxCodeID
      LEFT JOIN faster.TLShippingLocation s ON s.ShippingLocationID = o.ShippingLocationID
      LEFT JOIN security.Users u ON u.UserID = o.OrderedByUserID
      LEFT JOIN faster.Person pe ON pe.PersonID = u.PersonID
      LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = o.PurchaseOrderID
      LEFT JOIN accounting.CreditCard cc ON cc.CreditCardID = o.CreditCardID
      LEFT JOIN faster.TLCreditCardType ct ON ct.CreditCardTypeID = cc.CreditCardTypeID
     WHERE (p_OrderReceiveStatusID IS NULL OR o.OrderReceiveStatusID = p_OrderReceiveStatusID)
       AND (p_BeginDate IS NULL OR o.OrderDate >= p_BeginDate)
       AND (p_EndDate IS NULL OR o.OrderDate <= p_EndDate)
       AND (p_OrderID IS NULL OR o.OrderID = p_OrderID)
       AND (p_VendorID IS NULL OR o.VendorID = p_VendorID)
       AND (p_PurchaseOrderID IS NULL OR o.PurchaseOrderID = p_PurchaseOrderID)
     ORDER BY o.OrderID;
END //

-- The receipts made on or after the date, with Inventory.ReceiveLineItemGet's columns.
CREATE PROCEDURE ReceiveLineItemGet(IN p_ReceiveDate DATETIME)
BEGIN
    SELECT r.ReceiveLineItemID, r.OrderLineItemID, l.PartID, r.Comment, r.ReceiveQty, r.UnitPrice, r.Extended, r.Shipping,
           o.PurchaseOrderID, r.EffectiveTaxRate, r.TaxCost, r.ReceiveDate, r.InvoiceID, COALESCE(i.InvoiceNumber, '') AS InvoiceNumber,
           o.VendorID, l.OrderID, p.PartName, p.PartNumber, vp.VendorPartNumber, COALESCE(un.UnitMeasure, '') AS UnitMeasure,
           p.BinLocation, p.Storeroom, ps.PackingSlipID, ps.PackingSlipNumber, po.PurchaseOrderNumber, r.PurchaseOrderAccountID,
           r.CreditCardAccountID, r.CreatedUserID, r.CreatedDate, r.ModifiedUserID, r.ModifiedDate
      FROM inventory.ReceiveLineItem r
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
      JOIN inventory.`Order` o ON o.OrderID = l.OrderID
      JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
      JOIN inventory.Part p ON p.PartID = l.PartID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = l.VendorPartID
      LEFT JOIN faster.TLUnit un ON un.UnitID = l.UnitID
      LEFT JOIN inventory.PackingSlipReceiveLineItem pr ON pr.ReceiveLineItemID = r.ReceiveLineItemID
      LEFT JOIN inventory.PackingSlip ps ON ps.PackingSlipID = pr.PackingSlipID
      LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = o.PurchaseOrderID
     WHERE p_ReceiveDate IS NULL OR r.ReceiveDate >= p_ReceiveDate
     ORDER BY r.ReceiveDate, r.ReceiveLineItemID;
END //

DELIMITER ;
