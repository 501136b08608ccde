-- Inventory movements: part transfers between storerooms, price adjustments, counts and
-- their variances, cyclical counts, and stock returned to the vendor. Every movement posts its
-- stock layers through inventory.Transaction (db/80_part.sql); these tables hold the documents.

USE faster;

-- A third storeroom to transfer parts into.
INSERT IGNORE INTO TLStoreroom (StoreroomID, Storeroom, StoreroomDesc) VALUES (3, 'EST', 'East storeroom');

USE inventory;

-- ---------------------------------------------------------------------------------------------
-- Part transfers: the out transaction (XFR) is posted on insert, the in transaction (XIN) of the
-- receiving part when the transfer is accepted.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE PartTransfer (
    PartTransferID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FromPartID INT NOT NULL,
    ToPartID INT NOT NULL,
    FromStoreroom VARCHAR(50) NOT NULL,
    ToStoreroom VARCHAR(50) NOT NULL,
    TransferOutPartNumber VARCHAR(50) NULL,
    TransferInPartNumber VARCHAR(50) NULL,
    PartTransferStatusID INT NOT NULL,
    OutDate DATETIME NULL,
    InDate DATETIME NULL,
    Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsReturned BOOLEAN NOT NULL DEFAULT 0,
    TransferOutComment VARCHAR(500) NULL,
    TransferInComment VARCHAR(500) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME(3) NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME(3) NOT NULL,
    KEY IX_PartTransfer_FromPart (FromPartID),
    KEY IX_PartTransfer_ToPart (ToPartID)
);

-- Price adjustments: the new cost layer (CostAdjustment) is posted on insert.
CREATE TABLE PartPriceAdjustment (
    PartPriceAdjustmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    PartPriceAdjustmentReasonID INT NULL,
    AdditionalComments VARCHAR(500) NULL,
    Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
    OldUnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    NewUnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    OldUnitShipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    NewUnitShipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    OldUnitTaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    NewUnitTaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    KEY IX_PartPriceAdjustment_Part (PartID)
);

-- Counts: the counted quantity and its variance from stock (posted in or out on insert).
CREATE TABLE PartVariance (
    PartVarianceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    `Count` DECIMAL(18,4) NOT NULL DEFAULT 0,
    Variance DECIMAL(18,4) NOT NULL DEFAULT 0,
    AdjustmentReasonID INT NULL,
    AdditionalComment VARCHAR(500) NULL,
    CycleNumber INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME(6) NOT NULL,
    KEY IX_PartVariance_Part (PartID)
);

-- When each storeroom's cyclical count last started over.
CREATE TABLE CyclicalInventoryReset (
    Storeroom VARCHAR(50) NOT NULL PRIMARY KEY,
    ResetDate DATETIME(6) NOT NULL
);

-- Stock returned to a vendor (ReturnInventoryOut posted on insert).
CREATE TABLE ReturnItemFromInventory (
    ReturnInventoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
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
    CreatedDate DATETIME(3) NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME(3) NOT NULL,
    KEY IX_ReturnItemFromInventory_Part (PartID)
);

-- Why stock goes back to a vendor (only the columns the returns read; the code tables own it).
CREATE TABLE IF NOT EXISTS faster.TLReturnReason (
    ReturnReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReturnReason VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);
INSERT IGNORE INTO faster.TLReturnReason (ReturnReasonID, ReturnReason) VALUES (1, 'Defective');

-- Warranty terms of a part (copied to the receiving part when a transfer is accepted), with its
-- date cycle or its meter cycle.
CREATE TABLE IF NOT EXISTS PartWarranty (
    PartWarrantyID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    VendorID INT NULL,
    PartWarrantyDesc VARCHAR(500) NULL,
    KEY IX_PartWarranty_Part (PartID)
);

CREATE TABLE IF NOT EXISTS PartWarrantyDateCycle (
    PartWarrantyID INT NOT NULL PRIMARY KEY,
    DateCycleID INT NULL,
    WarrantyDateCycleLength INT NULL,
    CONSTRAINT FK_PartWarrantyDateCycle_Warranty FOREIGN KEY (PartWarrantyID) REFERENCES PartWarranty (PartWarrantyID) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS PartWarrantyMeterCycle (
    PartWarrantyID INT NOT NULL PRIMARY KEY,
    MeterTypeID INT NULL,
    WarrantyMeterCycleLength INT NULL,
    CONSTRAINT FK_PartWarrantyMeterCycle_Warranty FOREIGN KEY (PartWarrantyID) REFERENCES PartWarranty (PartWarrantyID) ON DELETE CASCADE
);

DELIMITER //

-- One by ID or those of a part, with the vendor's code and name, the date cycle and the meter.
CREATE PROCEDURE IF NOT EXISTS PartWarrantyGet(IN p_PartWarrantyID INT, IN p_PartID INT)
BEGIN
    SELECT w.PartWarrantyID, w.PartID, w.VendorID, v.VendorCode, v.VendorName, w.PartWarrantyDesc, wd.DateCycleID,
           dc.DateCycleDesc, wd.WarrantyDateCycleLength, wm.MeterTypeID, mt.MeterDesc, wm.WarrantyMeterCycleLength
      FROM inventory.PartWarranty w
      LEFT JOIN inventory.PartWarrantyDateCycle wd ON wd.PartWarrantyID = w.PartWarrantyID
      LEFT JOIN inventory.PartWarrantyMeterCycle wm ON wm.PartWarrantyID = w.PartWarrantyID
      LEFT JOIN vendor.Vendors v ON v.VendorID = w.VendorID
      LEFT JOIN faster.IXLATODateCycle dc ON dc.DateCycleID = wd.DateCycleID
      LEFT JOIN faster.TLMeterType mt ON mt.MeterTypeID = wm.MeterTypeID
     WHERE (p_PartWarrantyID IS NULL OR w.PartWarrantyID = p_PartWarrantyID)
       AND (p_PartID IS NULL OR w.PartID = p_PartID);
END //

-- ---------------------------------------------------------------------------------------------
-- Part transfers: one by ID, or those out of or into a part; or the search (PartTransferInfoList),
-- each criterion when given: from and to storeroom, status, out date in p_TransferStartDate ..
-- p_TransferEndDate, part number (out or in) and part name (p_IsExactMatch = 0 matches them
-- anywhere in the text), and only transfers out of or into the storerooms of p_UserID, with
-- p_TransferType 'Out' those out of them and 'In' those into them. With p_NumberOfRecordToDisplay
-- the search answers the number found first, then at most that many, newest first. Empty strings
-- count as not given.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE PartTransferGet(IN p_PartTransferID INT, IN p_PartID INT,
    IN p_FromStoreroom VARCHAR(50), IN p_ToStoreroom VARCHAR(50), IN p_UserID INT, IN p_TransferType VARCHAR(50),
    IN p_TransferStartDate DATETIME, IN p_TransferEndDate DATETIME, IN p_TransferStatus INT, IN p_PartNumber VARCHAR(50),
    IN p_PartName VARCHAR(40), IN p_IsExactMatch BOOLEAN, IN p_NumberOfRecordToDisplay INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE PartTransferFound AS
    SELECT t.PartTransferID, t.FromPartID, t.ToPartID, t.TransferInPartNumber, t.TransferOutPartNumber,
           t.FromStoreroom, t.ToStoreroom, t.PartTransferStatusID, t.OutDate, t.InDate, t.Qty,
           p.PartName, COALESCE(u.UnitMeasure, '') AS UnitMeasurement, t.IsReturned,
           t.TransferOutComment, t.TransferInComment,
           t.CreatedUserID, t.CreatedDate, t.ModifiedUserID, t.ModifiedDate
      FROM inventory.PartTransfer t
      JOIN inventory.Part p ON p.PartID = t.FromPartID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = p.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE (p_PartTransferID IS NULL OR t.PartTransferID = p_PartTransferID)
       AND (p_PartID IS NULL OR t.FromPartID = p_PartID OR t.ToPartID = p_PartID)
       AND (NULLIF(p_FromStoreroom, '') IS NULL OR t.FromStoreroom = p_FromStoreroom)
       AND (NULLIF(p_ToStoreroom, '') IS NULL OR t.ToStoreroom = p_ToStoreroom)
       AND (p_TransferStatus IS NULL OR t.PartTransferStatusID = p_TransferStatus)
       AND (p_TransferStartDate IS NULL OR t.OutDate >= p_TransferStartDate)
       AND (p_TransferEndDate IS NULL OR t.OutDate <= p_TransferEndDate)
       AND (NULLIF(p_PartNumber, '') IS NULL
            OR t.TransferOutPartNumber = p_PartNumber OR t.TransferInPartNumber = p_PartNumber
            OR (NOT p_IsExactMatch AND (t.TransferOutPartNumber LIKE CONCAT('%', p_PartNumber, '%')
                                        OR t.TransferInPartNumber LIKE CONCAT('%', p_PartNumber, '%'))))
       AND (NULLIF(p_PartName, '') IS NULL OR p.PartName = p_PartName
            OR (NOT p_IsExactMatch AND p.PartName LIKE CONCAT('%', p_PartName, '%')))
       AND (p_UserID IS NULL
            OR (COALESCE(p_TransferType, '') <> 'In'
                AND t.FromStoreroom IN (SELECT us.Storeroom FROM security.UserStoreroom us WHERE us.UserID = p_UserID))
            OR (COALESCE(p_TransferType, '') <> 'Out'
                AND t.ToStoreroom IN (SELECT us.Storeroom FROM security.UserStoreroom us WHERE us.UserID = p_UserID)));
    IF p_NumberOfRecordToDisplay IS NULL THEN
        SELECT * FROM PartTransferFound ORDER BY PartTransferID;
    ELSE
        SELECT COUNT(*) AS NumberOfRecord FROM PartTransferFound;
        SELECT * FROM PartTransferFound ORDER BY PartTransferID DESC LIMIT p_NumberOfRecordToDisplay;
    END IF;
    DROP TEMPORARY TABLE PartTransferFound;
END //

CREATE PROCEDURE PartTransferInsert(
    IN p_CreatedUserID INT, OUT p_PartTransferID INT, IN p_FromStoreroom VARCHAR(50), IN p_ToStoreroom VARCHAR(50),
    IN p_PartTransferStatusID INT, IN p_TransferOutDate DATETIME, IN p_TransferInDate DATETIME,
    IN p_TransferQty DECIMAL(18,4), IN p_TransferOutPartNumber VARCHAR(50), IN p_TransferInPartNumber VARCHAR(50),
    IN p_ModifiedUserID INT, IN p_IsReturned BOOLEAN, OUT p_ModifiedDate DATETIME(3), IN p_ContextInfo VARCHAR(255),
    IN p_TransferOutComment VARCHAR(500), IN p_TransferInComment VARCHAR(500), IN p_FromPartID INT, IN p_ToPartID INT,
    OUT p_CreatedDate DATETIME(3))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(3);
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.PartTransfer (FromPartID, ToPartID, FromStoreroom, ToStoreroom, TransferOutPartNumber,
           TransferInPartNumber, PartTransferStatusID, OutDate, InDate, Qty, IsReturned, TransferOutComment,
           TransferInComment, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_FromPartID, p_ToPartID, p_FromStoreroom, p_ToStoreroom, p_TransferOutPartNumber,
           p_TransferInPartNumber, p_PartTransferStatusID, p_TransferOutDate, p_TransferInDate, p_TransferQty,
           COALESCE(p_IsReturned, 0), p_TransferOutComment, p_TransferInComment, p_CreatedUserID, p_CreatedDate,
           p_ModifiedUserID, p_ModifiedDate);
    SET p_PartTransferID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartTransferUpdate(
    IN p_PartTransferID INT, IN p_FromStoreroom VARCHAR(50), IN p_ToStoreroom VARCHAR(50),
    IN p_PartTransferStatusID INT, IN p_TransferOutDate DATETIME, IN p_TransferInDate DATETIME,
    IN p_TransferQty DECIMAL(18,4), IN p_TransferOutPartNumber VARCHAR(50), IN p_TransferInPartNumber VARCHAR(50),
    IN p_ModifiedUserID INT, IN p_IsReturned BOOLEAN, OUT p_ModifiedDate DATETIME(3), IN p_ContextInfo VARCHAR(255),
    IN p_TransferOutComment VARCHAR(500), IN p_TransferInComment VARCHAR(500), IN p_FromPartID INT, IN p_ToPartID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP(3);
    UPDATE inventory.PartTransfer
       SET FromPartID = p_FromPartID, ToPartID = p_ToPartID, FromStoreroom = p_FromStoreroom, ToStoreroom = p_ToStoreroom,
           TransferOutPartNumber = p_TransferOutPartNumber, TransferInPartNumber = p_TransferInPartNumber,
           PartTransferStatusID = p_PartTransferStatusID, OutDate = p_TransferOutDate, InDate = p_TransferInDate,
           Qty = p_TransferQty, IsReturned = COALESCE(p_IsReturned, 0), TransferOutComment = p_TransferOutComment,
           TransferInComment = p_TransferInComment, ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE PartTransferID = p_PartTransferID;
END //

CREATE PROCEDURE PartTransferDelete(IN p_PartTransferID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartTransfer WHERE PartTransferID = p_PartTransferID;
END //

-- ---------------------------------------------------------------------------------------------
-- Price adjustments of a part, newest first.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE PartPriceAdjustmentGet(IN p_PartID INT)
BEGIN
    SELECT a.PartPriceAdjustmentID, a.PartID, a.PartPriceAdjustmentReasonID, a.AdditionalComments, a.Qty,
           a.OldUnitPrice, a.NewUnitPrice, a.OldUnitShipping, a.NewUnitShipping, a.OldUnitTaxCost, a.NewUnitTaxCost,
           a.CreatedDate, a.CreatedUserID
      FROM inventory.PartPriceAdjustment a
     WHERE a.PartID = p_PartID
     ORDER BY a.CreatedDate DESC, a.PartPriceAdjustmentID DESC;
END //

CREATE PROCEDURE PartPriceAdjustmentInsert(
    IN p_PartID INT, IN p_PartPriceAdjustmentReasonID INT, IN p_AdditionalComments VARCHAR(500), IN p_CreatedUserID INT,
    IN p_CreatedDate DATETIME, IN p_Qty DECIMAL(18,4), IN p_OldUnitPrice DECIMAL(18,4), IN p_NewUnitPrice DECIMAL(18,4),
    IN p_OldUnitShipping DECIMAL(18,4), IN p_NewUnitShipping DECIMAL(18,4), IN p_OldUnitTaxCost DECIMAL(18,4),
    IN p_NewUnitTaxCost DECIMAL(18,4), OUT p_PartPriceAdjustmentID INT)
BEGIN
    INSERT INTO inventory.PartPriceAdjustment (PartID, PartPriceAdjustmentReasonID, AdditionalComments, Qty, OldUnitPrice,
           NewUnitPrice, OldUnitShipping, NewUnitShipping, OldUnitTaxCost, NewUnitTaxCost, CreatedUserID, CreatedDate)
    VALUES (p_PartID, p_PartPriceAdjustmentReasonID, p_AdditionalComments, p_Qty, p_OldUnitPrice, p_NewUnitPrice,
           p_OldUnitShipping, p_NewUnitShipping, p_OldUnitTaxCost, p_NewUnitTaxCost, p_CreatedUserID,
           COALESCE(p_CreatedDate, UTC_TIMESTAMP()));
    SET p_PartPriceAdjustmentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartPriceAdjustmentDelete(IN p_PartPriceAdjustmentID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartPriceAdjustment WHERE PartPriceAdjustmentID = p_PartPriceAdjustmentID;
END //

-- ---------------------------------------------------------------------------------------------
-- Counts. The cycle due in a storeroom follows the highest cycle counted there since the
-- storeroom's last reset.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE PartVarianceGet(IN p_PartVarianceID INT, IN p_PartID INT)
BEGIN
    SELECT v.PartVarianceID, v.PartID, v.`Count`, v.Variance, v.AdjustmentReasonID, v.AdditionalComment, v.CycleNumber,
           v.CreatedDate, v.CreatedUserID
      FROM inventory.PartVariance v
     WHERE (p_PartVarianceID IS NULL OR v.PartVarianceID = p_PartVarianceID)
       AND (p_PartID IS NULL OR v.PartID = p_PartID)
     ORDER BY v.PartVarianceID;
END //

CREATE PROCEDURE PartVarianceInsert(
    IN p_PartID INT, IN p_Count DECIMAL(18,4), IN p_Variance DECIMAL(18,4), IN p_AdjustmentReasonID INT,
    IN p_AdditionalComment VARCHAR(500), IN p_CycleNumber INT, IN p_CreatedUserID INT,
    OUT p_PartVarianceID INT, OUT p_CreatedDate DATETIME(6))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(6);
    INSERT INTO inventory.PartVariance (PartID, `Count`, Variance, AdjustmentReasonID, AdditionalComment, CycleNumber,
           CreatedUserID, CreatedDate)
    VALUES (p_PartID, p_Count, p_Variance, p_AdjustmentReasonID, p_AdditionalComment, p_CycleNumber,
           p_CreatedUserID, p_CreatedDate);
    SET p_PartVarianceID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartVarianceDelete(IN p_PartVarianceID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartVariance WHERE PartVarianceID = p_PartVarianceID;
END //

CREATE PROCEDURE CalculateCyclicalDueGet(IN p_Storeroom VARCHAR(50))
BEGIN
    SELECT CAST(COALESCE(MAX(v.CycleNumber), 0) AS SIGNED) AS CycleNumber
      FROM inventory.PartVariance v
      JOIN inventory.Part p ON p.PartID = v.PartID
     WHERE p.Storeroom = p_Storeroom AND v.CycleNumber > 0
       AND v.CreatedDate >= COALESCE((SELECT r.ResetDate FROM inventory.CyclicalInventoryReset r
                                       WHERE r.Storeroom = p_Storeroom), '1900-01-01');
END //

-- Starts the storeroom's counting cycles over, and gives its active parts to count again.
CREATE PROCEDURE ResetCyclicalInventory(IN p_Storeroom VARCHAR(50), IN p_UserID INT)
BEGIN
    REPLACE INTO inventory.CyclicalInventoryReset (Storeroom, ResetDate) VALUES (p_Storeroom, UTC_TIMESTAMP(6));
    UPDATE inventory.Part SET IsCycleDone = 0 WHERE Storeroom = p_Storeroom;
    SELECT c.*
      FROM inventory.vPartCount c
     WHERE c.Storeroom = p_Storeroom AND c.PartStatus = 'A'
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = c.Storeroom))
     ORDER BY c.CycleNumber, c.BinLocation, c.PartNumber;
END //

-- ---------------------------------------------------------------------------------------------
-- Stock returned to the vendor, read with its vendor code, vendor part number, invoice number,
-- return reason (faster.TLReturnReason, made below) and the part's unit of issue: one by ID, those
-- of a part or vendor, or those whose stock movements of a transaction type
-- (p_InventoryTransactionTypeID) were drawn from a receipt transaction (p_TransactionID).
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ReturnItemFromInventoryGet(IN p_ReturnInventoryID INT, IN p_PartID INT, IN p_VendorID INT,
    IN p_InventoryTransactionTypeID INT, IN p_TransactionID INT)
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
     WHERE (p_ReturnInventoryID IS NULL OR r.ReturnInventoryID = p_ReturnInventoryID)
       AND (p_PartID IS NULL OR r.PartID = p_PartID)
       AND (p_VendorID IS NULL OR r.VendorID = p_VendorID)
       AND (p_TransactionID IS NULL
            OR r.ReturnInventoryID IN (SELECT t.ReferenceID FROM inventory.`Transaction` t
                                        WHERE t.ReceiptTransactionID = p_TransactionID
                                          AND (p_InventoryTransactionTypeID IS NULL OR t.InventoryTransactionTypeID = p_InventoryTransactionTypeID)))
     ORDER BY r.ReturnInventoryID;
END //

CREATE PROCEDURE ReturnItemFromInventoryInsert(
    OUT p_ReturnInventoryID INT, IN p_PartID INT, IN p_VendorID INT, IN p_UnitPrice DECIMAL(18,4),
    IN p_ReturnedToInventory DECIMAL(18,4), IN p_OtherChargesUnitPrice DECIMAL(18,4), IN p_ReturnedDate DATETIME,
    IN p_ShippedDate DATETIME, IN p_ReturnStatusID INT, IN p_ReturnReasonID INT, IN p_InvoiceID INT, IN p_VendorPartID INT,
    IN p_Storeroom VARCHAR(50), IN p_RmaNumber VARCHAR(50), OUT p_ModifiedDate DATETIME(3), IN p_CreditID INT,
    IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_OtherChargesTaxCost DECIMAL(18,4),
    OUT p_CreatedDate DATETIME(3), IN p_CreatedUserID INT, IN p_ReturnQty DECIMAL(18,4))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(3);
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.ReturnItemFromInventory (PartID, VendorID, ReturnQty, ReturnedToInventory, UnitPrice,
           OtherChargesUnitPrice, Shipping, TaxCost, OtherChargesTaxCost, ReturnedDate, ShippedDate, ReturnReasonID,
           ReturnStatusID, InvoiceID, VendorPartID, Storeroom, RmaNumber, CreditID, CreatedUserID, CreatedDate,
           ModifiedUserID, ModifiedDate)
    VALUES (p_PartID, p_VendorID, p_ReturnQty, COALESCE(p_ReturnedToInventory, 0), COALESCE(p_UnitPrice, 0),
           COALESCE(p_OtherChargesUnitPrice, 0), COALESCE(p_Shipping, 0), COALESCE(p_TaxCost, 0),
           COALESCE(p_OtherChargesTaxCost, 0), p_ReturnedDate, p_ShippedDate, COALESCE(p_ReturnReasonID, 0),
           COALESCE(p_ReturnStatusID, 0), p_InvoiceID, p_VendorPartID, p_Storeroom, p_RmaNumber, p_CreditID,
           p_CreatedUserID, p_CreatedDate, p_CreatedUserID, p_ModifiedDate);
    SET p_ReturnInventoryID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ReturnItemFromInventoryUpdate(
    IN p_ReturnInventoryID INT, IN p_ReturnQty DECIMAL(18,4), IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(255),
    IN p_PartID INT, IN p_VendorID INT, IN p_UnitPrice DECIMAL(18,4), IN p_ReturnedToInventory DECIMAL(18,4),
    IN p_OtherChargesUnitPrice DECIMAL(18,4), IN p_ReturnedDate DATETIME, IN p_ShippedDate DATETIME,
    IN p_ReturnStatusID INT, IN p_ReturnReasonID INT, IN p_InvoiceID INT, IN p_VendorPartID INT,
    IN p_Storeroom VARCHAR(50), IN p_RmaNumber VARCHAR(50), OUT p_ModifiedDate DATETIME(3), IN p_CreditID INT,
    IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_OtherChargesTaxCost DECIMAL(18,4))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP(3);
    UPDATE inventory.ReturnItemFromInventory
       SET PartID = p_PartID, VendorID = p_VendorID, ReturnQty = p_ReturnQty,
           ReturnedToInventory = COALESCE(p_ReturnedToInventory, 0), UnitPrice = COALESCE(p_UnitPrice, 0),
           OtherChargesUnitPrice = COALESCE(p_OtherChargesUnitPrice, 0), Shipping = COALESCE(p_Shipping, 0),
           TaxCost = COALESCE(p_TaxCost, 0), OtherChargesTaxCost = COALESCE(p_OtherChargesTaxCost, 0),
           ReturnedDate = p_ReturnedDate, ShippedDate = p_ShippedDate, ReturnReasonID = COALESCE(p_ReturnReasonID, 0),
           ReturnStatusID = COALESCE(p_ReturnStatusID, 0), InvoiceID = p_InvoiceID, VendorPartID = p_VendorPartID,
           Storeroom = p_Storeroom, RmaNumber = p_RmaNumber, CreditID = p_CreditID,
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ReturnInventoryID = p_ReturnInventoryID;
END //

CREATE PROCEDURE ReturnItemFromInventoryDelete(IN p_ReturnInventoryID INT)
BEGIN
    DELETE FROM inventory.ReturnItemFromInventory WHERE ReturnInventoryID = p_ReturnInventoryID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Other charge types of a receipt (faster.TLOtherChargeType, made by db/80_part.sql): one by ID
-- or by name, or all of them. A core deposit is charged with the part and refunded when the core
-- goes back.
-- ---------------------------------------------------------------------------------------------
USE faster;

INSERT IGNORE INTO TLOtherChargeType (OtherChargeTypeID, OtherChargeType, IsCoreDeposit) VALUES (1, 'Core deposit', 1);

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS TLOtherChargeTypeGet(IN p_OtherChargeTypeID INT, IN p_OtherChargeType VARCHAR(50))
BEGIN
    SELECT t.OtherChargeTypeID, t.OtherChargeType, t.IsCoreDeposit, t.IsObsolete, t.ModifiedUserID, t.ModifiedDate
      FROM faster.TLOtherChargeType t
     WHERE (p_OtherChargeTypeID IS NULL OR t.OtherChargeTypeID = p_OtherChargeTypeID)
       AND (p_OtherChargeType IS NULL OR t.OtherChargeType = p_OtherChargeType)
     ORDER BY t.OtherChargeType;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Cores returned to the vendor (ReturnCore): the old part a core deposit was charged for on a
-- parts issue (PartIssueOtherChargeID) goes back for the deposit's refund. A return with a
-- credit is settled; without p_IncludeAll only the open ones (no credit yet) are read.
-- Each is read with its part, vendor, vendor part, invoice, deposit's charge type and unit of issue.
-- ---------------------------------------------------------------------------------------------
USE inventory;

CREATE TABLE IF NOT EXISTS ReturnCore (
    ReturnCoreID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    PartIssueID INT NULL,
    PartIssueOtherChargeID INT NULL,
    PartID INT NOT NULL,
    VendorID INT NOT NULL,
    ReturnQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    ReturnedDate DATETIME NULL,
    ShippedDate DATETIME NULL,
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
    KEY IX_ReturnCore_PartIssue (PartIssueID),
    KEY IX_ReturnCore_Part (PartID)
);

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS ReturnCoreGet(
    IN p_ReturnCoreID INT, IN p_ReturnStatusID INT, IN p_PartIssueID INT, IN p_IncludeAll BOOLEAN, IN p_PartID INT)
BEGIN
    SELECT r.ReturnCoreID, r.DocumentID, r.PartIssueID, r.PartIssueOtherChargeID, r.PartID, p.PartName, r.VendorID,
           v.VendorName, r.ReturnQty, r.UnitPrice, r.TaxCost, r.ReturnedDate, r.ShippedDate, r.ReturnStatusID, r.InvoiceID,
           r.VendorPartID, r.Storeroom, r.RmaNumber, r.CreditID, r.CreatedUserID, r.CreatedDate, r.ModifiedUserID,
           r.ModifiedDate, v.VendorCode, vp.VendorPartNumber, p.PartNumber AS FasterPartNumber, i.InvoiceNumber,
           ct.OtherChargeType AS PartIssueOtherChargeType, COALESCE(u.UnitMeasure, '') AS UnitMeasure
      FROM inventory.ReturnCore r
      LEFT JOIN inventory.Part p ON p.PartID = r.PartID
      LEFT JOIN vendor.Vendors v ON v.VendorID = r.VendorID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = r.VendorPartID
      LEFT JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
      LEFT JOIN maint.PartIssueOtherCharge oc ON oc.PartIssueOtherChargeID = r.PartIssueOtherChargeID
      LEFT JOIN faster.TLOtherChargeType ct ON ct.OtherChargeTypeID = oc.OtherChargeTypeID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = r.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE (p_ReturnCoreID IS NULL OR r.ReturnCoreID = p_ReturnCoreID)
       AND (p_ReturnStatusID IS NULL OR r.ReturnStatusID = p_ReturnStatusID)
       AND (p_PartIssueID IS NULL OR (r.PartIssueID = p_PartIssueID AND (COALESCE(p_IncludeAll, 0) = 1 OR r.CreditID IS NULL)))
       AND (p_PartID IS NULL OR r.PartID = p_PartID)
     ORDER BY r.ReturnCoreID;
END //

CREATE PROCEDURE IF NOT EXISTS ReturnCoreInsert(
    OUT p_ReturnCoreID INT, IN p_DocumentID INT, IN p_PartIssueID INT, IN p_PartID INT, IN p_VendorID INT,
    IN p_ReturnQty DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ReturnedDate DATETIME, IN p_ShippedDate DATETIME,
    IN p_ReturnStatusID INT, IN p_InvoiceID INT, IN p_VendorPartID INT, IN p_Storeroom VARCHAR(50), IN p_RmaNumber VARCHAR(50),
    OUT p_ModifiedDate DATETIME, IN p_CreditID INT, IN p_TaxCost DECIMAL(18,4), OUT p_CreatedDate DATETIME,
    IN p_CreatedUserID INT, IN p_PartIssueOtherChargeID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.ReturnCore (DocumentID, PartIssueID, PartIssueOtherChargeID, PartID, VendorID, ReturnQty, UnitPrice,
           TaxCost, ReturnedDate, ShippedDate, ReturnStatusID, InvoiceID, VendorPartID, Storeroom, RmaNumber, CreditID,
           CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_DocumentID, p_PartIssueID, p_PartIssueOtherChargeID, p_PartID, p_VendorID, COALESCE(p_ReturnQty, 0),
           COALESCE(p_UnitPrice, 0), COALESCE(p_TaxCost, 0), p_ReturnedDate, p_ShippedDate, COALESCE(p_ReturnStatusID, 0),
           p_InvoiceID, p_VendorPartID, p_Storeroom, p_RmaNumber, p_CreditID, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
           COALESCE(p_CreatedUserID, 0), p_ModifiedDate);
    SET p_ReturnCoreID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS ReturnCoreUpdate(
    IN p_ReturnCoreID INT, IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(255), IN p_DocumentID INT, IN p_PartIssueID INT,
    IN p_PartID INT, IN p_VendorID INT, IN p_ReturnQty DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ReturnedDate DATETIME,
    IN p_ShippedDate DATETIME, IN p_ReturnStatusID INT, IN p_InvoiceID INT, IN p_VendorPartID INT, IN p_Storeroom VARCHAR(50),
    IN p_RmaNumber VARCHAR(50), OUT p_ModifiedDate DATETIME, IN p_CreditID INT, IN p_TaxCost DECIMAL(18,4))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.ReturnCore
       SET DocumentID = p_DocumentID, PartIssueID = p_PartIssueID, PartID = p_PartID, VendorID = p_VendorID,
           ReturnQty = COALESCE(p_ReturnQty, 0), UnitPrice = COALESCE(p_UnitPrice, 0), TaxCost = COALESCE(p_TaxCost, 0),
           ReturnedDate = p_ReturnedDate, ShippedDate = p_ShippedDate, ReturnStatusID = COALESCE(p_ReturnStatusID, 0),
           InvoiceID = p_InvoiceID, VendorPartID = p_VendorPartID, Storeroom = p_Storeroom, RmaNumber = p_RmaNumber,
           CreditID = p_CreditID, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE ReturnCoreID = p_ReturnCoreID;
END //

CREATE PROCEDURE IF NOT EXISTS ReturnCoreDelete(IN p_ReturnCoreID INT)
BEGIN
    DELETE FROM inventory.ReturnCore WHERE ReturnCoreID = p_ReturnCoreID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Parts returned to the vendor under warranty (ReturnWarranty): a part of a parts issue whose
-- warranty (maint.IssueWarranty) covers it goes back with its share of the issue's shipping, tax
-- and other charges; ReturnWarrantyIssue ties each return to the warranty it took quantity from.
-- ---------------------------------------------------------------------------------------------
USE inventory;

CREATE TABLE IF NOT EXISTS ReturnWarranty (
    ReturnWarrantyID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    PartsIssueID INT NOT NULL,
    PartID INT NOT NULL,
    VendorID INT NOT NULL,
    ReturnQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    ReturnedDate DATETIME NULL,
    ShippedDate DATETIME NULL,
    ReturnStatusID INT NOT NULL DEFAULT 0,
    InvoiceID INT NULL,
    VendorPartID INT NULL,
    Storeroom VARCHAR(50) NOT NULL,
    RmaNumber VARCHAR(50) NULL,
    CreditID INT NULL,
    Shipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    OtherChargesUnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    OtherChargesTaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_ReturnWarranty_PartsIssue (PartsIssueID),
    KEY IX_ReturnWarranty_Part (PartID)
);

CREATE TABLE IF NOT EXISTS ReturnWarrantyIssue (
    ReturnWarrantyIssueID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReturnWarrantyID INT NOT NULL,
    IssueWarrantyID INT NOT NULL,
    ReturnQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    KEY IX_ReturnWarrantyIssue_Return (ReturnWarrantyID)
);

DELIMITER //

-- One return, or those of a part (and parts issue), with the part, vendor, vendor part, invoice and unit
-- of issue its info reads.
CREATE PROCEDURE IF NOT EXISTS ReturnWarrantyGet(IN p_ReturnWarrantyID INT, IN p_PartID INT, IN p_PartIssueID INT)
BEGIN
    SELECT r.ReturnWarrantyID, r.DocumentID, r.PartsIssueID, COALESCE(i.IssueWarrantyID, 0) AS IssueWarrantyID, r.PartID,
           r.VendorID, r.ReturnQty, r.UnitPrice, r.ReturnedDate, r.ShippedDate, r.ReturnStatusID, r.InvoiceID, r.VendorPartID,
           r.Storeroom, r.RmaNumber, r.CreditID, r.Shipping, r.TaxCost, r.OtherChargesUnitPrice, r.OtherChargesTaxCost,
           r.CreatedUserID, r.CreatedDate, r.ModifiedUserID, r.ModifiedDate, p.PartName, v.VendorName, v.VendorCode,
           vp.VendorPartNumber, p.PartNumber AS FasterPartNumber, inv.InvoiceNumber, COALESCE(u.UnitMeasure, '') AS UnitMeasure
      FROM inventory.ReturnWarranty r
      LEFT JOIN inventory.ReturnWarrantyIssue i ON i.ReturnWarrantyID = r.ReturnWarrantyID
      LEFT JOIN inventory.Part p ON p.PartID = r.PartID
      LEFT JOIN vendor.Vendors v ON v.VendorID = r.VendorID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = r.VendorPartID
      LEFT JOIN inventory.Invoice inv ON inv.InvoiceID = r.InvoiceID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = r.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE (p_ReturnWarrantyID IS NULL OR r.ReturnWarrantyID = p_ReturnWarrantyID)
       AND (p_PartID IS NULL OR r.PartID = p_PartID)
       AND (p_PartIssueID IS NULL OR r.PartsIssueID = p_PartIssueID)
     ORDER BY r.ReturnWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS ReturnWarrantyInsert(
    OUT p_ReturnWarrantyID INT, IN p_PartsIssueID INT, IN p_DocumentID INT, IN p_PartID INT, IN p_VendorID INT,
    IN p_ReturnQty DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ReturnedDate DATETIME, IN p_ShippedDate DATETIME,
    IN p_ReturnStatusID INT, IN p_InvoiceID INT, IN p_VendorPartID INT, IN p_Storeroom VARCHAR(50), IN p_RmaNumber VARCHAR(50),
    OUT p_ModifiedDate DATETIME, IN p_CreditID INT, IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4),
    IN p_OtherChargesUnitPrice DECIMAL(18,4), IN p_OtherChargesTaxCost DECIMAL(18,4), OUT p_CreatedDate DATETIME,
    IN p_CreatedUserID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.ReturnWarranty (DocumentID, PartsIssueID, PartID, VendorID, ReturnQty, UnitPrice, ReturnedDate,
           ShippedDate, ReturnStatusID, InvoiceID, VendorPartID, Storeroom, RmaNumber, CreditID, Shipping, TaxCost,
           OtherChargesUnitPrice, OtherChargesTaxCost, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_DocumentID, p_PartsIssueID, p_PartID, p_VendorID, COALESCE(p_ReturnQty, 0), COALESCE(p_UnitPrice, 0),
           p_ReturnedDate, p_ShippedDate, COALESCE(p_ReturnStatusID, 0), p_InvoiceID, p_VendorPartID, p_Storeroom, p_RmaNumber,
           p_CreditID, COALESCE(p_Shipping, 0), COALESCE(p_TaxCost, 0), COALESCE(p_OtherChargesUnitPrice, 0),
           COALESCE(p_OtherChargesTaxCost, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_CreatedUserID, 0),
           p_ModifiedDate);
    SET p_ReturnWarrantyID = LAST_INSERT_ID();
END //

-- The update is not sent the parts issue: it keeps the one the return was made from.
CREATE PROCEDURE IF NOT EXISTS ReturnWarrantyUpdate(
    IN p_ReturnWarrantyID INT, IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(255), IN p_DocumentID INT, IN p_PartID INT,
    IN p_VendorID INT, IN p_ReturnQty DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ReturnedDate DATETIME,
    IN p_ShippedDate DATETIME, IN p_ReturnStatusID INT, IN p_InvoiceID INT, IN p_VendorPartID INT, IN p_Storeroom VARCHAR(50),
    IN p_RmaNumber VARCHAR(50), OUT p_ModifiedDate DATETIME, IN p_CreditID INT, IN p_Shipping DECIMAL(18,4),
    IN p_TaxCost DECIMAL(18,4), IN p_OtherChargesUnitPrice DECIMAL(18,4), IN p_OtherChargesTaxCost DECIMAL(18,4))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.ReturnWarranty
       SET DocumentID = p_DocumentID, PartID = p_PartID, VendorID = p_VendorID, ReturnQty = COALESCE(p_ReturnQty, 0),
           UnitPrice = COALESCE(p_UnitPrice, 0), ReturnedDate = p_ReturnedDate, ShippedDate = p_ShippedDate,
           ReturnStatusID = COALESCE(p_ReturnStatusID, 0), InvoiceID = p_InvoiceID, VendorPartID = p_VendorPartID,
           Storeroom = p_Storeroom, RmaNumber = p_RmaNumber, CreditID = p_CreditID, Shipping = COALESCE(p_Shipping, 0),
           TaxCost = COALESCE(p_TaxCost, 0), OtherChargesUnitPrice = COALESCE(p_OtherChargesUnitPrice, 0),
           OtherChargesTaxCost = COALESCE(p_OtherChargesTaxCost, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE ReturnWarrantyID = p_ReturnWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS ReturnWarrantyDelete(IN p_ReturnWarrantyID INT)
BEGIN
    DELETE FROM inventory.ReturnWarranty WHERE ReturnWarrantyID = p_ReturnWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS ReturnWarrantyIssueGet(IN p_ReturnWarrantyIssueID INT)
BEGIN
    SELECT ReturnWarrantyIssueID, ReturnWarrantyID, IssueWarrantyID, ReturnQty
      FROM inventory.ReturnWarrantyIssue
     WHERE ReturnWarrantyIssueID = p_ReturnWarrantyIssueID;
END //

CREATE PROCEDURE IF NOT EXISTS ReturnWarrantyIssueInsert(
    OUT p_ReturnWarrantyIssueID INT, IN p_ReturnWarrantyID INT, IN p_IssueWarrantyID INT, IN p_ReturnQty DECIMAL(18,4))
BEGIN
    INSERT INTO inventory.ReturnWarrantyIssue (ReturnWarrantyID, IssueWarrantyID, ReturnQty)
    VALUES (p_ReturnWarrantyID, p_IssueWarrantyID, COALESCE(p_ReturnQty, 0));
    SET p_ReturnWarrantyIssueID = LAST_INSERT_ID();
END //

-- By the return it belongs to.
CREATE PROCEDURE IF NOT EXISTS ReturnWarrantyIssueDelete(IN p_ReturnWarrantyID INT)
BEGIN
    DELETE FROM inventory.ReturnWarrantyIssue WHERE ReturnWarrantyID = p_ReturnWarrantyID;
END //

DELIMITER ;
