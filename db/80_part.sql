-- Inventory schema: the part master (one row per part number and storeroom, with its levels,
-- prices and satellites), the inventory transactions that hold stock in cost layers (FIFO/LIFO)
-- or as moving averages, and the purchasing and receiving records.

-- ---------------------------------------------------------------------------------------------
-- Code tables the part master refers to (faster schema)
-- ---------------------------------------------------------------------------------------------
USE faster;

INSERT IGNORE INTO TLPartType (PartTypeID, PartTypeDesc) VALUES (1, 'Part'), (2, 'Fuel'), (3, 'Asset');

INSERT IGNORE INTO IXLATOPartStockType (PartStockTypeID, PartStockTypeDesc) VALUES (1, 'Stocked'), (2, 'Non-stocked');

CREATE TABLE IF NOT EXISTS IXLATOPartStatus (
    PartStatus VARCHAR(10) NOT NULL PRIMARY KEY,
    PartStatusDesc VARCHAR(100) NOT NULL
);
INSERT IGNORE INTO IXLATOPartStatus (PartStatus, PartStatusDesc) VALUES ('A', 'Active'), ('O', 'Obsolete');

INSERT IGNORE INTO TLUnit (UnitID, UnitMeasure) VALUES (1, 'Each'), (2, 'Box'), (3, 'Gallon'), (4, 'Case');

INSERT IGNORE INTO TLPartCategory (PartCategory, PartCategoryDesc) VALUES ('GEN', 'General');

CREATE TABLE IF NOT EXISTS TLPartUsage (
    PartUsageID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartUsage VARCHAR(50) NOT NULL,
    PartUsageDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_TLPartUsage_PartUsage (PartUsage)
);
INSERT IGNORE INTO TLPartUsage (PartUsage, PartUsageDesc) VALUES ('BRK', 'Brakes'), ('ENG', 'Engine');

-- ---------------------------------------------------------------------------------------------
-- Part master
-- ---------------------------------------------------------------------------------------------
USE inventory;

CREATE TABLE Part (
    PartID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartNumber VARCHAR(50) NOT NULL,
    Storeroom VARCHAR(50) NOT NULL,
    PartStatus VARCHAR(10) NOT NULL DEFAULT 'A',
    PartName VARCHAR(40) NOT NULL,
    PartTypeID INT NOT NULL DEFAULT 1,
    PartStockTypeID INT NOT NULL DEFAULT 1,
    PartCategory VARCHAR(50) NULL,
    VendorID INT NULL,
    AccountID INT NULL,
    RepairType VARCHAR(50) NULL,
    PartDesc VARCHAR(120) NULL,
    BinLocation VARCHAR(20) NULL,
    AlternateLocation VARCHAR(20) NULL,
    StoreroomDesc VARCHAR(255) NULL,
    CycleNumber INT NOT NULL DEFAULT 0,
    IsCycleDone BOOLEAN NOT NULL DEFAULT 0,
    PartVarianceID INT NULL,
    -- picture
    FileName VARCHAR(255) NULL,
    PartThumbnail LONGBLOB NULL,
    PartFileExtension VARCHAR(20) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_Part_PartNumber_Storeroom (PartNumber, Storeroom)
);

-- Prices and storeroom levels, one row per part (written with the part).
CREATE TABLE PartPriceSetting (
    PartID INT NOT NULL PRIMARY KEY,
    UnitOfOrder INT NOT NULL DEFAULT 1,
    UnitOfIssue INT NOT NULL DEFAULT 1,
    UnitMultiplier INT NOT NULL DEFAULT 1,
    Markup DECIMAL(18,4) NOT NULL DEFAULT 0,
    MarkupBy SMALLINT NOT NULL DEFAULT 1,
    IsTaxExempt BOOLEAN NOT NULL DEFAULT 0,
    CONSTRAINT FK_PartPriceSetting_Part FOREIGN KEY (PartID) REFERENCES Part (PartID) ON DELETE CASCADE
);

CREATE TABLE PartStockSetting (
    PartID INT NOT NULL PRIMARY KEY,
    HighLevel DECIMAL(18,4) NOT NULL DEFAULT 0,
    LowLevel DECIMAL(18,4) NOT NULL DEFAULT 0,
    ReorderPoint DECIMAL(18,4) NOT NULL DEFAULT 0,
    OrderLeadTime INT NULL,
    OrderLeadTimeDateCycleID INT NULL,
    MeanTimeFailure INT NULL,
    MeanTimeFailureDateCycleID INT NULL,
    AutoOrder BOOLEAN NOT NULL DEFAULT 0,
    PrintBarcode BOOLEAN NOT NULL DEFAULT 0,
    BarcodeDivisor INT NOT NULL DEFAULT 1,
    CONSTRAINT FK_PartStockSetting_Part FOREIGN KEY (PartID) REFERENCES Part (PartID) ON DELETE CASCADE
);

-- ---------------------------------------------------------------------------------------------
-- Inventory transactions: In rows are cost layers (QtyLeft is what is still in stock), Out rows
-- point at the layer they drew from (ReferenceTransactionID) and its receipt.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE `Transaction` (
    TransactionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TransactionDate DATETIME NOT NULL,
    InventoryTransactionTypeID INT NOT NULL,
    PartID INT NOT NULL,
    ReferenceID INT NOT NULL DEFAULT 0,
    Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
    QtyLeft DECIMAL(18,4) NOT NULL DEFAULT 0,
    UnitCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    Shipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    InOutStatus INT NOT NULL,
    ReferenceTransactionID INT NULL,
    ReceiptTransactionID INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    KEY IX_Transaction_Part (PartID, InOutStatus),
    KEY IX_Transaction_Reference (PartID, InventoryTransactionTypeID, ReferenceID)
);

CREATE TABLE TransactionOtherCharge (
    TransactionOtherChargeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TransactionID INT NOT NULL,
    OtherChargeTypeID INT NOT NULL,
    Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
    UnitCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    KEY IX_TransactionOtherCharge_Transaction (TransactionID)
);

CREATE TABLE AverageCost (
    AverageCostID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AverageDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PartID INT NOT NULL,
    TransactionID INT NOT NULL DEFAULT 0,
    TotalQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    UnitCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    Shipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    KEY IX_AverageCost_Part (PartID)
);

CREATE TABLE AverageTransaction (
    AverageTransactionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AverageCostID INT NOT NULL,
    TransactionID INT NOT NULL,
    Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
    UnitCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    Shipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    KEY IX_AverageTransaction_AverageCost (AverageCostID)
);

CREATE TABLE PartCostingMethod (
    CostingMethodID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OldCostingMethod VARCHAR(50) NOT NULL,
    NewCostingMethod VARCHAR(50) NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE PartUsage (
    PartID INT NOT NULL,
    PartUsage VARCHAR(50) NOT NULL,
    MergedIntoPartID INT NULL,
    PRIMARY KEY (PartID, PartUsage),
    CONSTRAINT FK_PartUsage_Part FOREIGN KEY (PartID) REFERENCES Part (PartID) ON DELETE CASCADE
);

CREATE TABLE PartHistory (
    PartHistoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    `Year` INT NOT NULL,
    `Month` INT NOT NULL,
    Issued DECIMAL(18,4) NULL,
    IssuedReturn DECIMAL(18,4) NULL,
    Received DECIMAL(18,4) NULL,
    ReceivedReturn DECIMAL(18,4) NULL,
    TransferIn DECIMAL(18,4) NULL,
    TransferOut DECIMAL(18,4) NULL,
    AdjustUp DECIMAL(18,4) NULL,
    AdjustDown DECIMAL(18,4) NULL,
    ConvertedQty DECIMAL(18,4) NULL,
    PartPriceAdjustmentQty DECIMAL(18,4) NULL,
    UnitCost DECIMAL(18,4) NULL,
    TaxCost DECIMAL(18,4) NULL,
    ShippingCost DECIMAL(18,4) NULL,
    ExtendedCost DECIMAL(18,4) NULL,
    UNIQUE KEY UX_PartHistory_Part_Month (PartID, `Year`, `Month`)
);

USE faster;

CREATE TABLE IF NOT EXISTS TLOtherChargeType (
    OtherChargeTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OtherChargeType VARCHAR(50) NOT NULL,
    IsCoreDeposit BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

USE inventory;

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Transactions. One reader for all callers: every filter is optional. With a costing method the
-- open layers (QtyLeft > 0) come back in draw order: FIFO/average oldest first, LIFO newest
-- first; MethodB (last receipt) newest first, open layers only when p_IsQtyLeft is set. Under
-- average costing the In layers include the average layer (status Completed, 9).
-- The movements drawn from one receipt are asked for by naming their transaction types, one
-- parameter a type, each carrying its InventoryTransactionType code (WorkOrder_Out 13,
-- WorkOrder_In 14, DirectCharge_In 15, DirectCharge_Out 16, VendorReturnPartIssue_In 17, _Out 18,
-- _ReturnBin 19, VendorReturnInventoryItem_Add 7, _ReturnToInventory 9, PartTransfer_Accepted 1,
-- _Rejected 2, _Out 3, _ReturnToInventory 6): when any is set, only rows of the types set come back.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE TransactionGet(
    IN p_TransactionID INT, IN p_PartID INT, IN p_InventoryTransactionTypeID INT, IN p_ReferenceID INT,
    IN p_ReferenceTransactionID INT, IN p_ReceiptTransactionID INT, IN p_InOutStatus INT,
    IN p_CostingMethod INT, IN p_IsQtyLeft BOOLEAN,
    IN p_WorkOrder_In INT, IN p_WorkOrder_Out INT, IN p_DirectCharge_In INT, IN p_DirectCharge_Out INT,
    IN p_VendorReturnPartIssue_In INT, IN p_VendorReturnPartIssue_Out INT, IN p_VendorReturnPartIssue_ReturnBin INT,
    IN p_VendorReturnInventoryItem_Add INT, IN p_VendorReturnInventoryItem_ReturnToInventory INT,
    IN p_PartTransfer_Out INT, IN p_PartTransfer_Accepted INT, IN p_PartTransfer_Rejected INT,
    IN p_PartTransfer_ReturnToInventory INT)
BEGIN
    DECLARE v_Types TEXT DEFAULT CONCAT_WS(',', p_WorkOrder_In, p_WorkOrder_Out, p_DirectCharge_In, p_DirectCharge_Out,
        p_VendorReturnPartIssue_In, p_VendorReturnPartIssue_Out, p_VendorReturnPartIssue_ReturnBin,
        p_VendorReturnInventoryItem_Add, p_VendorReturnInventoryItem_ReturnToInventory, p_PartTransfer_Out,
        p_PartTransfer_Accepted, p_PartTransfer_Rejected, p_PartTransfer_ReturnToInventory);

    SELECT t.TransactionID, t.TransactionDate, t.InventoryTransactionTypeID, t.PartID, t.ReferenceID, t.Qty, t.QtyLeft,
           t.UnitCost, t.Shipping, t.TaxCost, t.InOutStatus, t.ReferenceTransactionID, t.ReceiptTransactionID,
           t.CreatedUserID, t.CreatedDate, t.ModifiedUserID, t.ModifiedDate
      FROM inventory.`Transaction` t
     WHERE (p_TransactionID IS NULL OR t.TransactionID = p_TransactionID)
       AND (p_PartID IS NULL OR t.PartID = p_PartID)
       AND (p_InventoryTransactionTypeID IS NULL OR t.InventoryTransactionTypeID = p_InventoryTransactionTypeID)
       AND (v_Types = '' OR FIND_IN_SET(t.InventoryTransactionTypeID, v_Types) > 0)
       AND (p_ReferenceID IS NULL OR t.ReferenceID = p_ReferenceID)
       AND (p_ReferenceTransactionID IS NULL OR t.ReferenceTransactionID = p_ReferenceTransactionID)
       AND (p_ReceiptTransactionID IS NULL OR t.ReceiptTransactionID = p_ReceiptTransactionID)
       AND (p_InOutStatus IS NULL OR t.InOutStatus = p_InOutStatus
            OR (p_CostingMethod = 3 AND p_InOutStatus = 1 AND t.InOutStatus = 9))
       AND (CASE WHEN p_CostingMethod IN (1, 2, 3) THEN t.QtyLeft > 0
                 WHEN COALESCE(p_IsQtyLeft, 0) = 1 THEN t.QtyLeft > 0
                 ELSE 1 END)
     ORDER BY CASE WHEN p_CostingMethod IN (2, 4, 5) THEN NULL ELSE t.TransactionDate END,
              CASE WHEN p_CostingMethod IN (2, 4, 5) THEN NULL ELSE t.TransactionID END,
              CASE WHEN p_CostingMethod IN (2, 4, 5) THEN t.TransactionDate END DESC,
              CASE WHEN p_CostingMethod IN (2, 4, 5) THEN t.TransactionID END DESC;
END //

-- The last In row of a type (receipts), newest first.
CREATE PROCEDURE ReceiveInTransactionGet(
    IN p_PartID INT, IN p_InOutStatus INT, IN p_CostingMethod INT, IN p_InventoryTransactionTypeID INT, IN p_ReferenceID INT)
BEGIN
    SELECT t.TransactionID, t.TransactionDate, t.InventoryTransactionTypeID, t.PartID, t.ReferenceID, t.Qty, t.QtyLeft,
           t.UnitCost, t.Shipping, t.TaxCost, t.InOutStatus, t.ReferenceTransactionID, t.ReceiptTransactionID,
           t.CreatedUserID, t.CreatedDate, t.ModifiedUserID, t.ModifiedDate
      FROM inventory.`Transaction` t
     WHERE (p_PartID IS NULL OR t.PartID = p_PartID)
       AND (p_InOutStatus IS NULL OR t.InOutStatus = p_InOutStatus)
       AND (p_InventoryTransactionTypeID IS NULL OR t.InventoryTransactionTypeID = p_InventoryTransactionTypeID)
       AND (p_ReferenceID IS NULL OR t.ReferenceID = p_ReferenceID)
     ORDER BY t.TransactionDate DESC, t.TransactionID DESC;
END //

-- Under moving average the stock is the open average layer, written with status Completed (9);
-- open In rows count as well. Oldest first.
CREATE PROCEDURE MovingAverageTransactionGet(IN p_PartID INT)
BEGIN
    SELECT t.TransactionID, t.TransactionDate, t.InventoryTransactionTypeID, t.PartID, t.ReferenceID, t.Qty, t.QtyLeft,
           t.UnitCost, t.Shipping, t.TaxCost, t.InOutStatus, t.ReferenceTransactionID, t.ReceiptTransactionID,
           t.CreatedUserID, t.CreatedDate, t.ModifiedUserID, t.ModifiedDate
      FROM inventory.`Transaction` t
     WHERE t.PartID = p_PartID AND t.InOutStatus IN (1, 9) AND t.QtyLeft > 0
     ORDER BY t.TransactionDate, t.TransactionID;
END //

-- The In row of the part written before the given one.
CREATE PROCEDURE PreviousTransactionGet(IN p_PartID INT, IN p_TransactionID INT)
BEGIN
    SELECT t.TransactionID, t.TransactionDate, t.InventoryTransactionTypeID, t.PartID, t.ReferenceID, t.Qty, t.QtyLeft,
           t.UnitCost, t.Shipping, t.TaxCost, t.InOutStatus, t.ReferenceTransactionID, t.ReceiptTransactionID,
           t.CreatedUserID, t.CreatedDate, t.ModifiedUserID, t.ModifiedDate
      FROM inventory.`Transaction` t
     WHERE t.PartID = p_PartID AND t.InOutStatus = 1 AND t.TransactionID < p_TransactionID
     ORDER BY t.TransactionID DESC
     LIMIT 1;
END //

CREATE PROCEDURE TransactionInsert(
    IN p_InventoryTransactionTypeID INT, IN p_TransactionDate DATETIME, IN p_PartID INT, IN p_ReferenceID INT,
    IN p_Qty DECIMAL(18,4), IN p_QtyLeft DECIMAL(18,4), IN p_UnitCost DECIMAL(18,4), IN p_Shipping DECIMAL(18,4),
    IN p_TaxCost DECIMAL(18,4), IN p_InOutStatus INT, IN p_ReferenceTransactionID INT, IN p_ReceiptTransactionID INT,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255),
    OUT p_TransactionID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = NOW();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.`Transaction` (TransactionDate, InventoryTransactionTypeID, PartID, ReferenceID, Qty, QtyLeft,
           UnitCost, Shipping, TaxCost, InOutStatus, ReferenceTransactionID, ReceiptTransactionID,
           CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (COALESCE(p_TransactionDate, p_CreatedDate), p_InventoryTransactionTypeID, p_PartID, COALESCE(p_ReferenceID, 0),
           COALESCE(p_Qty, 0), COALESCE(p_QtyLeft, 0), COALESCE(p_UnitCost, 0), COALESCE(p_Shipping, 0), COALESCE(p_TaxCost, 0),
           p_InOutStatus, p_ReferenceTransactionID, p_ReceiptTransactionID,
           COALESCE(p_CreatedUserID, p_ModifiedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_TransactionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TransactionUpdate(
    IN p_InventoryTransactionTypeID INT, IN p_TransactionDate DATETIME, IN p_PartID INT, IN p_ReferenceID INT,
    IN p_Qty DECIMAL(18,4), IN p_QtyLeft DECIMAL(18,4), IN p_UnitCost DECIMAL(18,4), IN p_Shipping DECIMAL(18,4),
    IN p_TaxCost DECIMAL(18,4), IN p_InOutStatus INT, IN p_ReferenceTransactionID INT, IN p_ReceiptTransactionID INT,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255), IN p_TransactionID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    UPDATE inventory.`Transaction`
       SET InventoryTransactionTypeID = p_InventoryTransactionTypeID, TransactionDate = p_TransactionDate, PartID = p_PartID,
           ReferenceID = COALESCE(p_ReferenceID, 0), Qty = COALESCE(p_Qty, 0), QtyLeft = COALESCE(p_QtyLeft, 0),
           UnitCost = COALESCE(p_UnitCost, 0), Shipping = COALESCE(p_Shipping, 0), TaxCost = COALESCE(p_TaxCost, 0),
           InOutStatus = p_InOutStatus, ReferenceTransactionID = p_ReferenceTransactionID,
           ReceiptTransactionID = p_ReceiptTransactionID, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE TransactionID = p_TransactionID;
END //

CREATE PROCEDURE TransactionOtherChargeGet(IN p_TransactionOtherChargeID INT, IN p_TransactionID INT)
BEGIN
    SELECT c.TransactionOtherChargeID, c.TransactionID, c.OtherChargeTypeID, c.Qty, c.UnitCost, c.TaxCost,
           c.CreatedUserID, c.CreatedDate, c.ModifiedUserID, c.ModifiedDate,
           COALESCE(o.OtherChargeType, '') AS OtherChargeType, COALESCE(o.IsCoreDeposit, 0) AS IsCoreDeposit
      FROM inventory.TransactionOtherCharge c
      LEFT JOIN faster.TLOtherChargeType o ON o.OtherChargeTypeID = c.OtherChargeTypeID
     WHERE (p_TransactionOtherChargeID IS NULL OR c.TransactionOtherChargeID = p_TransactionOtherChargeID)
       AND (p_TransactionID IS NULL OR c.TransactionID = p_TransactionID)
     ORDER BY c.TransactionOtherChargeID;
END //

CREATE PROCEDURE TransactionOtherChargeInsert(
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_TransactionID INT, IN p_OtherChargeTypeID INT,
    IN p_UnitCost DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_Qty DECIMAL(18,4),
    OUT p_TransactionOtherChargeID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT)
BEGIN
    SET p_CreatedDate = NOW();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.TransactionOtherCharge (TransactionID, OtherChargeTypeID, Qty, UnitCost, TaxCost,
           CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_TransactionID, p_OtherChargeTypeID, COALESCE(p_Qty, 0), COALESCE(p_UnitCost, 0), COALESCE(p_TaxCost, 0),
           COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_TransactionOtherChargeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TransactionOtherChargeUpdate(
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_TransactionID INT, IN p_OtherChargeTypeID INT,
    IN p_UnitCost DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_Qty DECIMAL(18,4), IN p_TransactionOtherChargeID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    UPDATE inventory.TransactionOtherCharge
       SET TransactionID = p_TransactionID, OtherChargeTypeID = p_OtherChargeTypeID, UnitCost = COALESCE(p_UnitCost, 0),
           TaxCost = COALESCE(p_TaxCost, 0), Qty = COALESCE(p_Qty, Qty), ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE TransactionOtherChargeID = p_TransactionOtherChargeID;
END //

CREATE PROCEDURE TransactionOtherChargeDelete(IN p_TransactionOtherChargeID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.TransactionOtherCharge WHERE TransactionOtherChargeID = p_TransactionOtherChargeID;
END //

-- ---------------------------------------------------------------------------------------------
-- Moving average
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE AverageCostGet(IN p_AverageCostID INT, IN p_PartID INT, IN p_TransactionID INT)
BEGIN
    SELECT a.AverageCostID, a.AverageDate, a.PartID, a.TransactionID, a.TotalQty, a.UnitCost, a.Shipping, a.TaxCost,
           a.CreatedUserID, a.CreatedDate, a.ModifiedUserID, a.ModifiedDate
      FROM inventory.AverageCost a
     WHERE (p_AverageCostID IS NULL OR a.AverageCostID = p_AverageCostID)
       AND (p_PartID IS NULL OR a.PartID = p_PartID)
       AND (p_TransactionID IS NULL OR a.TransactionID = p_TransactionID)
     ORDER BY a.AverageCostID DESC;
END //

CREATE PROCEDURE AverageCostInsert(
    OUT p_AverageDate DATETIME, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_PartID INT,
    IN p_TotalQty DECIMAL(18,4), IN p_UnitCost DECIMAL(18,4), IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4),
    IN p_TransactionID INT, OUT p_AverageCostID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT)
BEGIN
    SET p_CreatedDate = NOW();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_AverageDate = p_CreatedDate;
    INSERT INTO inventory.AverageCost (AverageDate, PartID, TransactionID, TotalQty, UnitCost, Shipping, TaxCost,
           CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_AverageDate, p_PartID, COALESCE(p_TransactionID, 0), COALESCE(p_TotalQty, 0), COALESCE(p_UnitCost, 0),
           COALESCE(p_Shipping, 0), COALESCE(p_TaxCost, 0), COALESCE(p_CreatedUserID, p_ModifiedUserID, 0), p_CreatedDate,
           COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_AverageCostID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AverageCostUpdate(
    OUT p_AverageDate DATETIME, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_PartID INT,
    IN p_TotalQty DECIMAL(18,4), IN p_UnitCost DECIMAL(18,4), IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4),
    IN p_TransactionID INT, IN p_ContextInfo VARCHAR(255), IN p_AverageCostID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    SET p_AverageDate = p_ModifiedDate;
    UPDATE inventory.AverageCost
       SET AverageDate = p_AverageDate, PartID = p_PartID, TransactionID = COALESCE(p_TransactionID, 0),
           TotalQty = COALESCE(p_TotalQty, 0), UnitCost = COALESCE(p_UnitCost, 0), Shipping = COALESCE(p_Shipping, 0),
           TaxCost = COALESCE(p_TaxCost, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE AverageCostID = p_AverageCostID;
END //

CREATE PROCEDURE AverageTransactionGet(IN p_AverageTransactionID INT, IN p_TransactionID INT, IN p_AverageCostID INT,
    IN p_AvgTransactionList BOOLEAN)
BEGIN
    SELECT a.AverageTransactionID, a.AverageCostID, a.TransactionID, a.Qty, a.UnitCost, a.Shipping, a.TaxCost,
           t.InventoryTransactionTypeID, COALESCE(t.ReceiptTransactionID, t.TransactionID) AS ReceiptTransactionID
      FROM inventory.AverageTransaction a
      LEFT JOIN inventory.`Transaction` t ON t.TransactionID = a.TransactionID
     WHERE (p_AverageTransactionID IS NULL OR a.AverageTransactionID = p_AverageTransactionID)
       AND (p_TransactionID IS NULL OR a.TransactionID = p_TransactionID)
       AND (p_AverageCostID IS NULL OR a.AverageCostID = p_AverageCostID)
     ORDER BY a.AverageTransactionID;
END //

CREATE PROCEDURE AverageTransactionInsert(
    IN p_AverageCostID INT, IN p_TransactionID INT, IN p_Qty DECIMAL(18,4), IN p_UnitCost DECIMAL(18,4),
    IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), OUT p_AverageTransactionID INT)
BEGIN
    INSERT INTO inventory.AverageTransaction (AverageCostID, TransactionID, Qty, UnitCost, Shipping, TaxCost)
    VALUES (p_AverageCostID, p_TransactionID, COALESCE(p_Qty, 0), COALESCE(p_UnitCost, 0), COALESCE(p_Shipping, 0),
           COALESCE(p_TaxCost, 0));
    SET p_AverageTransactionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AverageTransactionUpdate(
    IN p_AverageCostID INT, IN p_TransactionID INT, IN p_Qty DECIMAL(18,4), IN p_UnitCost DECIMAL(18,4),
    IN p_Shipping DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_AverageTransactionID INT)
BEGIN
    UPDATE inventory.AverageTransaction
       SET AverageCostID = p_AverageCostID, TransactionID = p_TransactionID, Qty = COALESCE(p_Qty, 0),
           UnitCost = COALESCE(p_UnitCost, 0), Shipping = COALESCE(p_Shipping, 0), TaxCost = COALESCE(p_TaxCost, 0)
     WHERE AverageTransactionID = p_AverageTransactionID;
END //

CREATE PROCEDURE PartCostingMethodGet(IN p_CostingMethodID INT)
BEGIN
    SELECT CostingMethodID, OldCostingMethod, NewCostingMethod, CreatedUserID, CreatedDate
      FROM inventory.PartCostingMethod
     WHERE p_CostingMethodID IS NULL OR CostingMethodID = p_CostingMethodID
     ORDER BY CostingMethodID DESC;
END //

CREATE PROCEDURE PartCostingMethodInsert(
    IN p_OldCostingMethod VARCHAR(50), IN p_NewCostingMethod VARCHAR(50), OUT p_CostingMethodID INT,
    IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = NOW();
    INSERT INTO inventory.PartCostingMethod (OldCostingMethod, NewCostingMethod, CreatedUserID, CreatedDate)
    VALUES (p_OldCostingMethod, p_NewCostingMethod, COALESCE(p_CreatedUserID, 0), p_CreatedDate);
    SET p_CostingMethodID = LAST_INSERT_ID();
END //

-- ---------------------------------------------------------------------------------------------
-- Monthly part history
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE PartHistoryGet(IN p_PartHistoryID INT, IN p_PartID INT, IN p_Year INT, IN p_Month INT)
BEGIN
    SELECT h.PartHistoryID, h.PartID, h.`Year`, h.`Month`, h.Issued, h.IssuedReturn, h.Received, h.ReceivedReturn,
           h.TransferIn, h.TransferOut, h.AdjustUp, h.AdjustDown, h.ConvertedQty, h.PartPriceAdjustmentQty,
           h.UnitCost, h.TaxCost, h.ShippingCost, h.ExtendedCost
      FROM inventory.PartHistory h
     WHERE (p_PartHistoryID IS NULL OR h.PartHistoryID = p_PartHistoryID)
       AND (p_PartID IS NULL OR h.PartID = p_PartID)
       AND (p_Year IS NULL OR h.`Year` = p_Year)
       AND (p_Month IS NULL OR h.`Month` = p_Month)
     ORDER BY h.`Year`, h.`Month`;
END //

CREATE PROCEDURE PartHistoryInsert(
    IN p_PartID INT, IN p_Year INT, IN p_Month INT, IN p_Issued DECIMAL(18,4), IN p_IssuedReturn DECIMAL(18,4),
    IN p_Received DECIMAL(18,4), IN p_ReceivedReturn DECIMAL(18,4), IN p_TransferIn DECIMAL(18,4),
    IN p_TransferOut DECIMAL(18,4), IN p_AdjustUp DECIMAL(18,4), IN p_AdjustDown DECIMAL(18,4),
    IN p_UnitCost DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_ShippingCost DECIMAL(18,4),
    IN p_ExtendedCost DECIMAL(18,4), IN p_PartPriceAdjustmentQty DECIMAL(18,4), OUT p_PartHistoryID INT)
BEGIN
    INSERT INTO inventory.PartHistory (PartID, `Year`, `Month`, Issued, IssuedReturn, Received, ReceivedReturn, TransferIn,
           TransferOut, AdjustUp, AdjustDown, UnitCost, TaxCost, ShippingCost, ExtendedCost, PartPriceAdjustmentQty)
    VALUES (p_PartID, p_Year, p_Month, p_Issued, p_IssuedReturn, p_Received, p_ReceivedReturn, p_TransferIn,
           p_TransferOut, p_AdjustUp, p_AdjustDown, p_UnitCost, p_TaxCost, p_ShippingCost, p_ExtendedCost, p_PartPriceAdjustmentQty);
    SET p_PartHistoryID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartHistoryUpdate(
    IN p_PartID INT, IN p_Year INT, IN p_Month INT, IN p_Issued DECIMAL(18,4), IN p_IssuedReturn DECIMAL(18,4),
    IN p_Received DECIMAL(18,4), IN p_ReceivedReturn DECIMAL(18,4), IN p_TransferIn DECIMAL(18,4),
    IN p_TransferOut DECIMAL(18,4), IN p_AdjustUp DECIMAL(18,4), IN p_AdjustDown DECIMAL(18,4),
    IN p_UnitCost DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_ShippingCost DECIMAL(18,4),
    IN p_ExtendedCost DECIMAL(18,4), IN p_PartPriceAdjustmentQty DECIMAL(18,4), IN p_PartHistoryID INT,
    IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE inventory.PartHistory
       SET PartID = p_PartID, `Year` = p_Year, `Month` = p_Month, Issued = p_Issued, IssuedReturn = p_IssuedReturn,
           Received = p_Received, ReceivedReturn = p_ReceivedReturn, TransferIn = p_TransferIn, TransferOut = p_TransferOut,
           AdjustUp = p_AdjustUp, AdjustDown = p_AdjustDown, UnitCost = p_UnitCost, TaxCost = p_TaxCost,
           ShippingCost = p_ShippingCost, ExtendedCost = p_ExtendedCost, PartPriceAdjustmentQty = p_PartPriceAdjustmentQty
     WHERE PartHistoryID = p_PartHistoryID;
END //

CREATE PROCEDURE PartHistoryDelete(IN p_PartHistoryID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartHistory WHERE PartHistoryID = p_PartHistoryID;
END //

DELIMITER ;

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Part master
-- ---------------------------------------------------------------------------------------------
-- One reader for the part and its descriptions, by ID or by number and storeroom; or the parts at
-- a bin location, or those in the storerooms of a user (each filter when given).
CREATE PROCEDURE PartGet(IN p_PartID INT, IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50),
    IN p_BinLocation VARCHAR(20), IN p_UserID INT)
BEGIN
    SELECT p.PartID, p.PartNumber, p.Storeroom, COALESCE(s.StoreroomDesc, '') AS StoreroomDesc, p.PartStatus,
           COALESCE(ps.PartStatusDesc, '') AS PartStatusDesc, p.PartName, p.PartTypeID, COALESCE(pt.PartTypeDesc, '') AS PartTypeDesc,
           p.PartStockTypeID, COALESCE(st.PartStockTypeDesc, '') AS PartStockTypeDesc, p.PartCategory,
           pc.PartCategoryDesc, p.VendorID, v.VendorCode, v.VendorName, p.AccountID, p.RepairType, p.PartDesc,
           p.BinLocation, p.AlternateLocation, p.CycleNumber, p.IsCycleDone, p.PartVarianceID,
           pp.UnitOfOrder, pp.UnitOfIssue, pp.UnitMultiplier, COALESCE(uo.UnitMeasure, '') AS UnitOfOrderMeasure,
           COALESCE(ui.UnitMeasure, '') AS UnitOfIssueMeasure, COALESCE(ui.UnitMeasure, '') AS UnitMeasure,
           pp.Markup, pp.MarkupBy, pp.IsTaxExempt, p.FileName, p.PartThumbnail, p.PartFileExtension
      FROM inventory.Part p
      JOIN inventory.PartPriceSetting pp ON pp.PartID = p.PartID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
      LEFT JOIN faster.IXLATOPartStatus ps ON ps.PartStatus = p.PartStatus
      LEFT JOIN faster.TLPartType pt ON pt.PartTypeID = p.PartTypeID
      LEFT JOIN faster.IXLATOPartStockType st ON st.PartStockTypeID = p.PartStockTypeID
      LEFT JOIN faster.TLPartCategory pc ON pc.PartCategory = p.PartCategory
      LEFT JOIN vendor.Vendors v ON v.VendorID = p.VendorID
      LEFT JOIN faster.TLUnit uo ON uo.UnitID = pp.UnitOfOrder
      LEFT JOIN faster.TLUnit ui ON ui.UnitID = pp.UnitOfIssue
     WHERE (p_PartID IS NULL OR p.PartID = p_PartID)
       AND (p_PartNumber IS NULL OR p.PartNumber = p_PartNumber)
       AND (p_Storeroom IS NULL OR p.Storeroom = p_Storeroom)
       AND (p_BinLocation IS NULL OR p.BinLocation = p_BinLocation)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = p.Storeroom))
       AND (p_PartID IS NOT NULL OR p_PartNumber IS NOT NULL OR p_BinLocation IS NOT NULL OR p_UserID IS NOT NULL);
END //

-- The part ID when the number exists in the storeroom, else no row.
CREATE PROCEDURE PartNumberIsExists(IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50))
BEGIN
    SELECT PartID FROM inventory.Part WHERE PartNumber = p_PartNumber AND Storeroom = p_Storeroom;
END //

CREATE PROCEDURE PartIDGet(IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50))
BEGIN
    SELECT PartID FROM inventory.Part WHERE PartNumber = p_PartNumber AND Storeroom = p_Storeroom;
END //

CREATE PROCEDURE PartIDsGet(IN p_PartNumber VARCHAR(50))
BEGIN
    SELECT PartID FROM inventory.Part WHERE PartNumber = p_PartNumber ORDER BY PartID;
END //

CREATE PROCEDURE PartNumberGet(IN p_PartID INT)
BEGIN
    SELECT PartNumber FROM inventory.Part WHERE PartID = p_PartID;
END //

CREATE PROCEDURE PartInsert(
    IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50), IN p_PartStatus VARCHAR(10), IN p_PartName VARCHAR(40),
    IN p_PartTypeID INT, IN p_UnitOfOrder INT, IN p_UnitOfIssue INT, IN p_UnitMultiplier INT, IN p_PartStockTypeID INT,
    IN p_PartCategory VARCHAR(50), IN p_VendorID INT, IN p_RepairType VARCHAR(50), IN p_PartDesc VARCHAR(120),
    IN p_BinLocation VARCHAR(20), IN p_AlternateLocation VARCHAR(20), IN p_Markup DECIMAL(18,4),
    IN p_ContextInfo VARCHAR(255), IN p_MarkupBy SMALLINT, OUT p_PartID INT)
BEGIN
    INSERT INTO inventory.Part (PartNumber, Storeroom, PartStatus, PartName, PartTypeID, PartStockTypeID, PartCategory,
           VendorID, RepairType, PartDesc, BinLocation, AlternateLocation)
    VALUES (p_PartNumber, p_Storeroom, p_PartStatus, p_PartName, COALESCE(p_PartTypeID, 1), p_PartStockTypeID, p_PartCategory,
           p_VendorID, p_RepairType, p_PartDesc, p_BinLocation, p_AlternateLocation);
    SET p_PartID = LAST_INSERT_ID();
    INSERT INTO inventory.PartStockSetting (PartID) VALUES (p_PartID);
    INSERT INTO inventory.PartPriceSetting (PartID, UnitOfOrder, UnitOfIssue, UnitMultiplier, Markup, MarkupBy)
    VALUES (p_PartID, COALESCE(NULLIF(p_UnitOfOrder, 0), 1), COALESCE(NULLIF(p_UnitOfIssue, 0), 1),
           COALESCE(NULLIF(p_UnitMultiplier, 0), 1), COALESCE(p_Markup, 0), COALESCE(p_MarkupBy, 1));
END //

-- The usage codes, levels and prices go with the part (keys ON DELETE CASCADE), so the one
-- row counted is the part's: MariaDB counts the rows of every statement a procedure runs.
CREATE PROCEDURE PartDelete(IN p_PartID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.Part WHERE PartID = p_PartID;
END //

CREATE PROCEDURE PartNumberStoreroomUpdate(IN p_PartID INT, IN p_NewPartNumber VARCHAR(50), IN p_NewStoreroom VARCHAR(50),
    IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE inventory.Part SET PartNumber = COALESCE(p_NewPartNumber, PartNumber), Storeroom = COALESCE(p_NewStoreroom, Storeroom),
           ModifiedDate = NOW()
     WHERE PartID = p_PartID;
END //

-- Identification tab: the part row, then its usage codes.
CREATE PROCEDURE PartIdentificationGet(IN p_PartID INT, IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50))
BEGIN
    DECLARE v_PartID INT;
    SET v_PartID = COALESCE(p_PartID, (SELECT PartID FROM inventory.Part WHERE PartNumber = p_PartNumber AND Storeroom = p_Storeroom));
    CALL inventory.PartGet(v_PartID, NULL, NULL, NULL, NULL);
    SELECT u.PartID, u.PartUsage, t.PartUsageDesc, u.MergedIntoPartID
      FROM inventory.PartUsage u
      LEFT JOIN faster.TLPartUsage t ON t.PartUsage = u.PartUsage
     WHERE u.PartID = v_PartID
     ORDER BY u.PartUsage;
END //

CREATE PROCEDURE PartIdentificationUpdate(
    IN p_PartID INT, IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50), IN p_PartStatus VARCHAR(10),
    IN p_PartName VARCHAR(40), IN p_PartTypeID INT, IN p_PartStockTypeID INT, IN p_PartCategory VARCHAR(50),
    IN p_VendorID INT, IN p_RepairType VARCHAR(50), IN p_PartDesc VARCHAR(120), IN p_BinLocation VARCHAR(20),
    IN p_AlternateLocation VARCHAR(20), IN p_CycleNumber INT, IN p_PartVarianceID INT, IN p_IsCycleDone BOOLEAN,
    IN p_ContextInfo VARCHAR(255), IN p_FileName VARCHAR(255), IN p_PartThumbnail LONGBLOB, IN p_PartFileExtension VARCHAR(20))
BEGIN
    UPDATE inventory.Part
       SET PartNumber = p_PartNumber, Storeroom = p_Storeroom, PartStatus = p_PartStatus, PartName = p_PartName,
           PartTypeID = p_PartTypeID, PartStockTypeID = p_PartStockTypeID, PartCategory = p_PartCategory, VendorID = p_VendorID,
           RepairType = p_RepairType, PartDesc = p_PartDesc, BinLocation = p_BinLocation, AlternateLocation = p_AlternateLocation,
           CycleNumber = COALESCE(p_CycleNumber, 0), PartVarianceID = p_PartVarianceID, IsCycleDone = COALESCE(p_IsCycleDone, 0),
           FileName = p_FileName, PartThumbnail = p_PartThumbnail, PartFileExtension = p_PartFileExtension, ModifiedDate = NOW()
     WHERE PartID = p_PartID;
END //

-- The usage codes of a part, or the parts holding a usage code (the mass update), or both.
CREATE PROCEDURE PartUsageGet(IN p_PartID INT, IN p_PartUsage VARCHAR(50))
BEGIN
    -- Without a part or a code: every usage code, unassigned.
    IF p_PartID IS NULL AND p_PartUsage IS NULL THEN
        SELECT CAST(NULL AS INT) AS PartID, t.PartUsage, t.PartUsageDesc, CAST(NULL AS INT) AS MergedIntoPartID
          FROM faster.TLPartUsage t WHERE t.IsObsolete = 0 ORDER BY t.PartUsage;
    ELSE
        SELECT u.PartID, u.PartUsage, t.PartUsageDesc, u.MergedIntoPartID
          FROM inventory.PartUsage u LEFT JOIN faster.TLPartUsage t ON t.PartUsage = u.PartUsage
         WHERE (p_PartID IS NULL OR u.PartID = p_PartID)
           AND (p_PartUsage IS NULL OR u.PartUsage = p_PartUsage)
         ORDER BY u.PartUsage, u.PartID;
    END IF;
END //

CREATE PROCEDURE PartUsageInsert(IN p_PartID INT, IN p_PartUsage VARCHAR(50))
BEGIN
    INSERT INTO inventory.PartUsage (PartID, PartUsage) VALUES (p_PartID, p_PartUsage);
END //

CREATE PROCEDURE PartUsageUpdate(IN p_PartID INT, IN p_PartUsage VARCHAR(50), IN p_MergedIntoPartID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE inventory.PartUsage SET MergedIntoPartID = p_MergedIntoPartID WHERE PartID = p_PartID AND PartUsage = p_PartUsage;
END //

CREATE PROCEDURE PartUsageDelete(IN p_PartID INT, IN p_PartUsage VARCHAR(50), IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartUsage WHERE PartID = p_PartID AND PartUsage = p_PartUsage;
END //

-- Storeroom levels
CREATE PROCEDURE PartStockSettingGet(IN p_PartID INT)
BEGIN
    SELECT p.PartID, p.PartNumber, p.Storeroom, s.StoreroomDesc, ss.HighLevel, ss.LowLevel, ss.ReorderPoint,
           ss.OrderLeadTime, ss.OrderLeadTimeDateCycleID, CAST(NULL AS CHAR) AS OrderLeadTimeDateCycleDesc,
           ss.MeanTimeFailure, ss.MeanTimeFailureDateCycleID, CAST(NULL AS CHAR) AS MeanTimeFailureDateCycleDesc,
           ss.AutoOrder, ss.PrintBarcode, ss.BarcodeDivisor
      FROM inventory.PartStockSetting ss
      JOIN inventory.Part p ON p.PartID = ss.PartID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
     WHERE ss.PartID = p_PartID;
END //

CREATE PROCEDURE PartStockSettingUpdate(
    IN p_PartID INT, IN p_HighLevel DECIMAL(18,4), IN p_LowLevel DECIMAL(18,4), IN p_ReorderPoint DECIMAL(18,4),
    IN p_OrderLeadTime INT, IN p_OrderLeadTimeDateCycleID INT, IN p_MeanTimeFailure INT, IN p_MeanTimeFailureDateCycleID INT,
    IN p_AutoOrder BOOLEAN, IN p_PrintBarcode BOOLEAN, IN p_BarcodeDivisor INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE inventory.PartStockSetting
       SET HighLevel = COALESCE(p_HighLevel, 0), LowLevel = COALESCE(p_LowLevel, 0), ReorderPoint = COALESCE(p_ReorderPoint, 0),
           OrderLeadTime = p_OrderLeadTime, OrderLeadTimeDateCycleID = p_OrderLeadTimeDateCycleID,
           MeanTimeFailure = p_MeanTimeFailure, MeanTimeFailureDateCycleID = p_MeanTimeFailureDateCycleID,
           AutoOrder = COALESCE(p_AutoOrder, 0), PrintBarcode = COALESCE(p_PrintBarcode, 0),
           BarcodeDivisor = COALESCE(p_BarcodeDivisor, 1)
     WHERE PartID = p_PartID;
END //

CREATE PROCEDURE PartStockSettingDelete(IN p_PartID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartStockSetting WHERE PartID = p_PartID;
END //

-- Prices
CREATE PROCEDURE PartPriceSettingGet(IN p_PartID INT)
BEGIN
    SELECT pp.PartID, pp.UnitOfOrder, COALESCE(uo.UnitMeasure, '') AS UnitOfOrderDesc, pp.UnitOfIssue,
           COALESCE(ui.UnitMeasure, '') AS UnitOfIssueDesc, pp.UnitMultiplier, pp.Markup, pp.IsTaxExempt, pp.MarkupBy
      FROM inventory.PartPriceSetting pp
      LEFT JOIN faster.TLUnit uo ON uo.UnitID = pp.UnitOfOrder
      LEFT JOIN faster.TLUnit ui ON ui.UnitID = pp.UnitOfIssue
     WHERE pp.PartID = p_PartID;
END //

CREATE PROCEDURE PartPriceSettingUpdate(
    IN p_PartID INT, IN p_UnitOfOrder INT, IN p_UnitOfIssue INT, IN p_Markup DECIMAL(18,4), IN p_UnitMultiplier INT,
    IN p_IsTaxExempt BOOLEAN, IN p_MarkupBy SMALLINT, IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE inventory.PartPriceSetting
       SET UnitOfOrder = p_UnitOfOrder, UnitOfIssue = p_UnitOfIssue, Markup = COALESCE(p_Markup, 0),
           UnitMultiplier = p_UnitMultiplier, IsTaxExempt = COALESCE(p_IsTaxExempt, 0), MarkupBy = COALESCE(p_MarkupBy, 1)
     WHERE PartID = p_PartID;
END //

CREATE PROCEDURE PartPriceSettingDelete(IN p_PartID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartPriceSetting WHERE PartID = p_PartID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Part lists (kits): the parts a repair group/component takes, by relation (asset, class,
-- make/model), for the organizations that use it.
-- ---------------------------------------------------------------------------------------------
USE inventory;

CREATE TABLE PartList (
    PartListID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RelationByID INT NOT NULL,
    RepairGroupComponentID INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE PartListOrganization (
    PartListID INT NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    PRIMARY KEY (PartListID, Organization),
    CONSTRAINT FK_PartListOrganization_PartList FOREIGN KEY (PartListID) REFERENCES PartList (PartListID) ON DELETE CASCADE
);

CREATE TABLE PartListPart (
    PartListID INT NOT NULL,
    PartID INT NOT NULL,
    Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
    PRIMARY KEY (PartListID, PartID),
    CONSTRAINT FK_PartListPart_PartList FOREIGN KEY (PartListID) REFERENCES PartList (PartListID) ON DELETE CASCADE
);

DELIMITER //

-- One list or all, with its repair group and component and the name of its kind of association;
-- each filter when given: the lists of a repair's group and component, and the search
-- (PartListInfoList): repair group, component, kind of association, obsolete or not, a year/make/
-- model/engine row, an associated asset (by number) or class, an organization using the list, and a
-- part of the list (by number and name, in a storeroom). p_ExactMatchFlag = 0 matches the asset
-- number, part number and part name anywhere in the text.
CREATE PROCEDURE PartListGet(IN p_PartListID INT, IN p_RepairID INT,
    IN p_RepairGroupID INT, IN p_RepairComponentID INT, IN p_RelationByID INT, IN p_Year SMALLINT, IN p_MakeID INT,
    IN p_ModelID INT, IN p_EngineID INT, IN p_AssetNumber VARCHAR(20), IN p_PartNumber VARCHAR(50), IN p_PartName VARCHAR(40),
    IN p_Storeroom VARCHAR(50), IN p_AssetClass VARCHAR(10), IN p_Organization VARCHAR(50), IN p_ExactMatchFlag BOOLEAN,
    IN p_IsObselete BOOLEAN)
BEGIN
    SELECT l.PartListID, l.RelationByID, l.RepairGroupComponentID, l.IsObsolete, g.GroupDesc, c.ComponentDesc,
           rb.RelationName
      FROM inventory.PartList l
      LEFT JOIN faster.TLRepairGroupComponent gc ON gc.RepairGroupComponentID = l.RepairGroupComponentID
      LEFT JOIN faster.TLRepairGroup g ON g.RepairGroupID = gc.RepairGroupID
      LEFT JOIN faster.TLRepairComponent c ON c.RepairComponentID = gc.RepairComponentID
      LEFT JOIN faster.IXLATORelationBy rb ON rb.RelationByID = l.RelationByID
     WHERE (p_PartListID IS NULL OR l.PartListID = p_PartListID)
       AND (p_RepairID IS NULL
            OR l.RepairGroupComponentID = (SELECT gca.RepairGroupComponentID
                                             FROM maint.Repair r
                                             JOIN faster.TLRepairGroupComponentAction gca
                                               ON gca.RepairGroupComponentActionID = r.RepairGroupComponentActionID
                                            WHERE r.RepairID = p_RepairID))
       AND (p_RepairGroupID IS NULL OR gc.RepairGroupID = p_RepairGroupID)
       AND (p_RepairComponentID IS NULL OR gc.RepairComponentID = p_RepairComponentID)
       AND (p_RelationByID IS NULL OR l.RelationByID = p_RelationByID)
       AND (p_IsObselete IS NULL OR l.IsObsolete = p_IsObselete)
       AND (COALESCE(p_Year, p_MakeID, p_ModelID, p_EngineID) IS NULL
            OR EXISTS (SELECT 1 FROM inventory.PartListAssetDetail d
                        WHERE d.PartListID = l.PartListID
                          AND (p_Year IS NULL OR d.`Year` = p_Year)
                          AND (p_MakeID IS NULL OR d.MakeID = p_MakeID)
                          AND (p_ModelID IS NULL OR d.ModelID = p_ModelID)
                          AND (p_EngineID IS NULL OR d.EngineID = p_EngineID)))
       AND (p_AssetNumber IS NULL
            OR EXISTS (SELECT 1 FROM inventory.PartListAsset la JOIN asset.Asset a ON a.AssetID = la.AssetID
                        WHERE la.PartListID = l.PartListID
                          AND (a.AssetNumber = p_AssetNumber
                               OR (NOT p_ExactMatchFlag AND a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')))))
       AND (p_AssetClass IS NULL
            OR EXISTS (SELECT 1 FROM inventory.PartListClass lc JOIN faster.TLClass cl ON cl.ClassID = lc.ClassID
                        WHERE lc.PartListID = l.PartListID AND cl.Class = p_AssetClass))
       AND (p_Organization IS NULL
            OR EXISTS (SELECT 1 FROM inventory.PartListOrganization o WHERE o.PartListID = l.PartListID AND o.Organization = p_Organization))
       AND (COALESCE(p_PartNumber, p_PartName, p_Storeroom) IS NULL
            OR EXISTS (SELECT 1 FROM inventory.PartListPart lp JOIN inventory.Part p ON p.PartID = lp.PartID
                        WHERE lp.PartListID = l.PartListID
                          AND (p_PartNumber IS NULL OR p.PartNumber = p_PartNumber
                               OR (NOT p_ExactMatchFlag AND p.PartNumber LIKE CONCAT('%', p_PartNumber, '%')))
                          AND (p_PartName IS NULL OR p.PartName = p_PartName
                               OR (NOT p_ExactMatchFlag AND p.PartName LIKE CONCAT('%', p_PartName, '%')))
                          AND (p_Storeroom IS NULL OR p.Storeroom = p_Storeroom)))
     ORDER BY l.PartListID;
END //

CREATE PROCEDURE PartListInsert(IN p_RelationByID INT, IN p_RepairGroupComponentID INT, OUT p_PartListID INT)
BEGIN
    INSERT INTO inventory.PartList (RelationByID, RepairGroupComponentID) VALUES (p_RelationByID, p_RepairGroupComponentID);
    SET p_PartListID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartListUpdate(IN p_PartListID INT, IN p_IsObsolete BOOLEAN, IN p_RelationByID INT, IN p_RepairGroupComponentID INT)
BEGIN
    UPDATE inventory.PartList
       SET IsObsolete = COALESCE(p_IsObsolete, 0), RelationByID = p_RelationByID, RepairGroupComponentID = p_RepairGroupComponentID
     WHERE PartListID = p_PartListID;
END //

-- Its parts and organizations go with it (keys ON DELETE CASCADE): the one row counted is the list's.
CREATE PROCEDURE PartListDelete(IN p_PartListID INT)
BEGIN
    DELETE FROM inventory.PartList WHERE PartListID = p_PartListID;
END //

CREATE PROCEDURE PartListOrganizationGet(IN p_PartListID INT, IN p_Organization VARCHAR(50), IN p_UserID INT)
BEGIN
    SELECT o.PartListID, o.Organization, COALESCE(t.OrganizationDesc, '') AS OrganizationDesc
      FROM inventory.PartListOrganization o
      LEFT JOIN faster.TLOrganization t ON t.Organization = o.Organization
     WHERE o.PartListID = p_PartListID
       AND (p_Organization IS NULL OR o.Organization = p_Organization)
     ORDER BY o.Organization;
END //

CREATE PROCEDURE PartListOrganizationInsert(IN p_PartListID INT, IN p_Organization VARCHAR(50))
BEGIN
    INSERT INTO inventory.PartListOrganization (PartListID, Organization) VALUES (p_PartListID, p_Organization);
END //

CREATE PROCEDURE PartListOrganizationDelete(IN p_PartListID INT, IN p_Organization VARCHAR(50))
BEGIN
    DELETE FROM inventory.PartListOrganization WHERE PartListID = p_PartListID AND Organization = p_Organization;
END //

-- The parts of a list with their storeroom, markup and stock type, part number order.
CREATE PROCEDURE PartListPartGet(IN p_PartListID INT, IN p_PartID INT, IN p_UserID INT)
BEGIN
    SELECT lp.PartListID, lp.PartID, lp.Qty, p.PartName, p.PartNumber, p.BinLocation, p.Storeroom,
           COALESCE(s.StoreroomDesc, '') AS StoreroomDesc, COALESCE(pp.Markup, 0) AS Markup, p.PartStockTypeID
      FROM inventory.PartListPart lp
      JOIN inventory.Part p ON p.PartID = lp.PartID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = p.PartID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
     WHERE lp.PartListID = p_PartListID
       AND (p_PartID IS NULL OR lp.PartID = p_PartID)
     ORDER BY p.PartNumber;
END //

CREATE PROCEDURE PartListPartInsert(IN p_PartListID INT, IN p_PartID INT, IN p_Qty DECIMAL(18,4))
BEGIN
    INSERT INTO inventory.PartListPart (PartListID, PartID, Qty) VALUES (p_PartListID, p_PartID, p_Qty);
END //

CREATE PROCEDURE PartListPartUpdate(IN p_PartListID INT, IN p_PartID INT, IN p_Qty DECIMAL(18,4))
BEGIN
    UPDATE inventory.PartListPart SET Qty = p_Qty WHERE PartListID = p_PartListID AND PartID = p_PartID;
END //

CREATE PROCEDURE PartListPartDelete(IN p_PartListID INT, IN p_PartID INT)
BEGIN
    DELETE FROM inventory.PartListPart WHERE PartListID = p_PartListID AND PartID = p_PartID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- A second storeroom, and the first user's access to it.
-- ---------------------------------------------------------------------------------------------
INSERT IGNORE INTO faster.TLStoreroom (StoreroomID, Storeroom, StoreroomDesc) VALUES (2, 'PTS', 'Parts room');
INSERT IGNORE INTO security.UserStoreroom (UserID, Storeroom, RoleID, IsDefault) VALUES (1, 'PTS', 1, 0);

-- ---------------------------------------------------------------------------------------------
-- Part merge: the merged-away part's snapshot (keyed by its old PartID) and the merge record
-- pointing it at the part it went into.
-- ---------------------------------------------------------------------------------------------
USE inventory;

CREATE TABLE MergedPartDetail (
    MergedPartDetailID INT NOT NULL PRIMARY KEY,
    PartNumber VARCHAR(50) NOT NULL,
    Storeroom VARCHAR(50) NOT NULL,
    PartStatus VARCHAR(10) NOT NULL,
    PartName VARCHAR(40) NOT NULL,
    PartTypeID INT NOT NULL,
    PartStockTypeID INT NOT NULL,
    PartCategory VARCHAR(50) NULL,
    AccountID INT NULL,
    VendorID INT NULL,
    RepairType VARCHAR(50) NULL,
    PartDesc VARCHAR(120) NULL,
    BinLocation VARCHAR(20) NULL,
    AlternateLocation VARCHAR(20) NULL,
    PartVarianceID INT NULL,
    CycleNumber INT NOT NULL DEFAULT 0,
    IsCycleDone BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE PartMerge (
    PartMergeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    MergedPartDetailID INT NOT NULL,
    MergeReasonID INT NULL,
    MergeComment VARCHAR(120) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    KEY IX_PartMerge_Part (PartID)
);

DELIMITER //

CREATE PROCEDURE TransactionIsExists(IN p_PartID INT)
BEGIN
    SELECT TransactionID FROM inventory.`Transaction` WHERE PartID = p_PartID LIMIT 1;
END //

-- Moves every inventory transaction (and average cost row) of the merged-away part onto the
-- part it goes into; the transactions last, as the caller counts the rows they move.
CREATE PROCEDURE MergePartUpdate(IN p_ToBeMergedPartID INT, IN p_MergeIntoPartID INT)
BEGIN
    UPDATE inventory.AverageCost SET PartID = p_MergeIntoPartID WHERE PartID = p_ToBeMergedPartID;
    UPDATE inventory.`Transaction` SET PartID = p_MergeIntoPartID, ModifiedDate = NOW() WHERE PartID = p_ToBeMergedPartID;
END //

-- Kits: the merged-away part's lines go to the part it goes into; where that part is on the
-- list already, its quantity takes the merged line's.
CREATE PROCEDURE PartsListMerge(IN p_SourcePartID INT, IN p_MergedIntoPartID INT, IN p_MergedIntoStoreroom VARCHAR(50),
    IN p_MergedIntoPartNumber VARCHAR(50), IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE inventory.PartListPart t
      JOIN inventory.PartListPart s ON s.PartListID = t.PartListID AND s.PartID = p_SourcePartID
       SET t.Qty = t.Qty + s.Qty
     WHERE t.PartID = p_MergedIntoPartID;
    DELETE s FROM inventory.PartListPart s
      JOIN inventory.PartListPart t ON t.PartListID = s.PartListID AND t.PartID = p_MergedIntoPartID
     WHERE s.PartID = p_SourcePartID;
    UPDATE inventory.PartListPart SET PartID = p_MergedIntoPartID WHERE PartID = p_SourcePartID;
    UPDATE inventory.PartUsage SET MergedIntoPartID = p_MergedIntoPartID WHERE PartID = p_SourcePartID;
END //

CREATE PROCEDURE MergedPartDetailGet(IN p_MergedPartDetailID INT)
BEGIN
    SELECT MergedPartDetailID, PartNumber, Storeroom, PartStatus, PartName, PartTypeID, PartStockTypeID, PartCategory,
           AccountID, VendorID, RepairType, PartDesc, BinLocation, AlternateLocation, PartVarianceID, CycleNumber, IsCycleDone
      FROM inventory.MergedPartDetail
     WHERE p_MergedPartDetailID IS NULL OR MergedPartDetailID = p_MergedPartDetailID
     ORDER BY MergedPartDetailID;
END //

CREATE PROCEDURE MergedPartDetailInsert(
    IN p_MergedPartDetailID INT, IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50), IN p_PartStatus VARCHAR(10),
    IN p_PartName VARCHAR(40), IN p_PartTypeID INT, IN p_PartStockTypeID INT, IN p_PartCategory VARCHAR(50),
    IN p_AccountID INT, IN p_VendorID INT, IN p_RepairType VARCHAR(50), IN p_PartDesc VARCHAR(120),
    IN p_BinLocation VARCHAR(20), IN p_PartVarianceID INT, IN p_CycleNumber INT, IN p_IsCycleDone BOOLEAN,
    IN p_AlternateLocation VARCHAR(20))
BEGIN
    INSERT INTO inventory.MergedPartDetail (MergedPartDetailID, PartNumber, Storeroom, PartStatus, PartName, PartTypeID,
           PartStockTypeID, PartCategory, AccountID, VendorID, RepairType, PartDesc, BinLocation, AlternateLocation,
           PartVarianceID, CycleNumber, IsCycleDone)
    VALUES (p_MergedPartDetailID, p_PartNumber, p_Storeroom, p_PartStatus, p_PartName, p_PartTypeID, p_PartStockTypeID,
           p_PartCategory, p_AccountID, p_VendorID, p_RepairType, p_PartDesc, p_BinLocation, p_AlternateLocation,
           p_PartVarianceID, COALESCE(p_CycleNumber, 0), COALESCE(p_IsCycleDone, 0));
END //

-- By merge, or every merge into a part; the merged-away part as its snapshot holds it, the part
-- it went into as it is now.
CREATE PROCEDURE PartMergeGet(IN p_PartMergeID INT, IN p_PartID INT)
BEGIN
    SELECT m.PartMergeID, m.PartID, m.MergedPartDetailID, m.MergeReasonID, m.MergeComment, CAST(NULL AS CHAR) AS MergeReason,
           m.CreatedUserID, m.CreatedDate, m.ModifiedUserID, m.ModifiedDate,
           COALESCE(p.Storeroom, '') AS MergedIntoStoreroom, COALESCE(p.PartNumber, '') AS MergedIntoPartNumber,
           d.PartNumber, d.Storeroom, COALESCE(s.StoreroomDesc, '') AS StoreroomDesc, COALESCE(u.UserName, '') AS UserName
      FROM inventory.PartMerge m
      JOIN inventory.MergedPartDetail d ON d.MergedPartDetailID = m.MergedPartDetailID
      LEFT JOIN inventory.Part p ON p.PartID = m.PartID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = d.Storeroom
      LEFT JOIN security.Users u ON u.UserID = m.CreatedUserID
     WHERE (p_PartMergeID IS NULL OR m.PartMergeID = p_PartMergeID)
       AND (p_PartID IS NULL OR m.PartID = p_PartID)
     ORDER BY m.PartMergeID;
END //

CREATE PROCEDURE PartMergeInsert(
    IN p_PartID INT, IN p_MergedPartDetailID INT, IN p_MergeReasonID INT, IN p_MergeComment VARCHAR(120),
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, OUT p_PartMergeID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = NOW();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.PartMerge (PartID, MergedPartDetailID, MergeReasonID, MergeComment, CreatedUserID, CreatedDate,
           ModifiedUserID, ModifiedDate)
    VALUES (p_PartID, p_MergedPartDetailID, p_MergeReasonID, p_MergeComment, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
           COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_PartMergeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartMergeUpdate(
    IN p_PartID INT, IN p_MergedPartDetailID INT, IN p_MergeReasonID INT, IN p_MergeComment VARCHAR(120),
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_PartMergeID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    UPDATE inventory.PartMerge
       SET PartID = p_PartID, MergedPartDetailID = p_MergedPartDetailID, MergeReasonID = p_MergeReasonID,
           MergeComment = p_MergeComment, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE PartMergeID = p_PartMergeID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Part search by part number (exact or contained) in the user's storerooms, with the stock on
-- hand and the unit cost of the layer drawn next: the oldest open one under FIFO, else the newest.
-- ---------------------------------------------------------------------------------------------
USE inventory;

DELIMITER //

CREATE PROCEDURE PartSearchGet(IN p_UserID INT, IN p_CostingMethodType INT, IN p_PartNumber VARCHAR(50), IN p_IsExact BOOLEAN)
BEGIN
    SELECT p.PartID, p.PartStatus, p.PartNumber, p.Storeroom, COALESCE(s.StoreroomDesc, '') AS StoreroomDesc,
           pc.PartCategoryDesc, pt.PartTypeDesc, p.PartName, p.PartDesc, p.BinLocation, pp.UnitOfIssue, u.UnitMeasure,
           COALESCE((SELECT SUM(t.QtyLeft) FROM inventory.`Transaction` t WHERE t.InOutStatus = 1 AND t.PartID = p.PartID), 0) AS SumQtyLeft,
           COALESCE((SELECT t.UnitCost FROM inventory.`Transaction` t
                      WHERE t.InOutStatus = 1 AND t.PartID = p.PartID AND t.QtyLeft > 0
                      ORDER BY CASE WHEN p_CostingMethodType = 1 THEN t.TransactionID END,
                               CASE WHEN p_CostingMethodType = 1 THEN NULL ELSE t.TransactionID END DESC
                      LIMIT 1), 0) AS UnitCost
      FROM inventory.Part p
      JOIN security.UserStoreroom us ON us.Storeroom = p.Storeroom AND us.UserID = p_UserID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = p.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
      LEFT JOIN faster.TLPartCategory pc ON pc.PartCategory = p.PartCategory
      LEFT JOIN faster.TLPartType pt ON pt.PartTypeID = p.PartTypeID
     WHERE CASE WHEN p_IsExact THEN p.PartNumber = p_PartNumber
                ELSE p.PartNumber LIKE CONCAT('%', p_PartNumber, '%') END
     ORDER BY p.PartNumber, p.Storeroom;
END //

CREATE PROCEDURE PartSearchExactGetAll(IN p_UserID INT, IN p_CostingMethodType INT, IN p_PartNumber VARCHAR(50))
BEGIN
    CALL inventory.PartSearchGet(p_UserID, p_CostingMethodType, p_PartNumber, 1);
END //

CREATE PROCEDURE PartSearchContainsGetAll(IN p_UserID INT, IN p_CostingMethodType INT, IN p_PartNumber VARCHAR(50))
BEGIN
    CALL inventory.PartSearchGet(p_UserID, p_CostingMethodType, p_PartNumber, 0);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Mass update: the chosen parts (a comma-separated list of IDs; all parts without one) with
-- their levels, stock on hand and unit price.
-- ---------------------------------------------------------------------------------------------
USE faster;

DELIMITER //

CREATE PROCEDURE PartsMassUpdateGet(IN p_PartIDList VARCHAR(8000))
BEGIN
    SELECT p.PartID, p.PartNumber, p.PartName, p.PartDesc, p.Storeroom, COALESCE(s.StoreroomDesc, '') AS StoreroomDesc,
           p.BinLocation, u.UnitMeasure,
           (SELECT SUM(t.QtyLeft) FROM inventory.`Transaction` t WHERE t.InOutStatus = 1 AND t.PartID = p.PartID) AS AvailableQty,
           COALESCE((SELECT t.UnitCost FROM inventory.`Transaction` t
                      WHERE t.InOutStatus = 1 AND t.PartID = p.PartID AND t.QtyLeft > 0
                      ORDER BY t.TransactionID LIMIT 1), 0) AS UnitPrice,
           COALESCE(ss.HighLevel, 0) AS HighLevel, COALESCE(ss.LowLevel, 0) AS LowLevel,
           COALESCE(ss.ReorderPoint, 0) AS ReorderPoint, ss.OrderLeadTime, ss.OrderLeadTimeDateCycleID,
           ss.MeanTimeFailure, ss.MeanTimeFailureDateCycleID
      FROM inventory.Part p
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
      LEFT JOIN inventory.PartStockSetting ss ON ss.PartID = p.PartID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = p.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
     WHERE p_PartIDList IS NULL OR FIND_IN_SET(p.PartID, REPLACE(p_PartIDList, ' ', '')) > 0
     ORDER BY p.PartNumber;
END //

DELIMITER ;
