-- Purchasing and receiving (inventory schema): part orders with their line items and other
-- charges (a line encumbers its purchase order or credit card budget line), vendor part numbers,
-- invoices with their packing slips, and the receive lines that bring ordered parts into stock.

-- ---------------------------------------------------------------------------------------------
-- Code tables the orders refer to (faster schema)
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS IXLATOOrderReceiveStatus (
    OrderReceiveStatusID INT NOT NULL PRIMARY KEY,
    OrderReceiveStatus VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO IXLATOOrderReceiveStatus (OrderReceiveStatusID, OrderReceiveStatus) VALUES
    (1, 'Open'), (2, 'Closed'), (3, 'Closed Paid'), (4, 'Outsourced'), (5, 'Partially Receive'),
    (6, 'Partially Received'), (7, 'Received');

CREATE TABLE IF NOT EXISTS IXLATOOrderDeliveryStatus (
    OrderDeliveryStatusID INT NOT NULL PRIMARY KEY,
    OrderDeliveryStatus VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO IXLATOOrderDeliveryStatus (OrderDeliveryStatusID, OrderDeliveryStatus) VALUES
    (1, 'On Order'), (2, 'Received'), (3, 'Partially Received'), (4, 'No Items Ordered');

-- A place ordered parts are shipped to (a code table of 34_tablelookup_c.sql).
INSERT IGNORE INTO TLShippingLocation (ShippingLocationID, ShippingLocationName) VALUES (1, 'Main warehouse');

-- ---------------------------------------------------------------------------------------------
-- Orders, vendor part numbers, invoices, packing slips, receive lines
-- ---------------------------------------------------------------------------------------------
USE inventory;

CREATE TABLE VendorPart (
    VendorPartID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    VendorID INT NOT NULL,
    VendorPartNumber VARCHAR(50) NOT NULL,
    Comment VARCHAR(255) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_VendorPart (VendorID, PartID, VendorPartNumber)
);

CREATE TABLE `Order` (
    OrderID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LastReference INT NOT NULL DEFAULT 0,
    PurchaseOrderID INT NULL,
    CreditCardID INT NULL,
    OrderReceiveStatusID INT NOT NULL DEFAULT 1,
    OrderDeliveryStatusID INT NOT NULL DEFAULT 4,
    VendorID INT NOT NULL,
    TaxCodeID INT NULL,
    ShippingLocationID INT NOT NULL,
    OrderDate DATETIME NOT NULL,
    DeliveryDate DATETIME NOT NULL,
    OrderedByUserID INT NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_Order_Vendor (VendorID)
);

CREATE TABLE OrderLineItem (
    OrderLineItemID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OrderID INT NOT NULL,
    Reference INT NOT NULL,
    PartID INT NOT NULL,
    UnitID INT NOT NULL,
    VendorPartID INT NOT NULL,
    Comment VARCHAR(256) NULL,
    OrderQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    Shipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    EffectiveTaxRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    DeliveryDate DATETIME NOT NULL,
    PurchaseOrderAccountID INT NULL,
    CreditCardAccountID INT NULL,
    DocumentID INT NULL,
    AssetID INT NULL,
    EmailList VARCHAR(1000) NULL,
    Storeroom VARCHAR(50) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_OrderLineItem_Reference (OrderID, Reference),
    KEY IX_OrderLineItem_Part (PartID),
    CONSTRAINT FK_OrderLineItem_Order FOREIGN KEY (OrderID) REFERENCES `Order` (OrderID)
);

-- Other charges of a line (freight, core deposit, ...): per unit ordered.
CREATE TABLE OrderOtherCharge (
    OrderOtherChargeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OrderLineItemID INT NOT NULL,
    OtherChargeTypeID INT NOT NULL,
    UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    EffectiveTaxRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_OrderOtherCharge_Line FOREIGN KEY (OrderLineItemID) REFERENCES OrderLineItem (OrderLineItemID)
);

CREATE TABLE Invoice (
    InvoiceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    InvoiceNumber VARCHAR(50) NULL,
    VendorID INT NOT NULL,
    PurchaseOrderID INT NULL,
    CreditCardID INT NULL,
    OrderReceiveStatusID INT NULL,
    PaymentTermID INT NULL,
    TotalAmount DECIMAL(18,4) NULL,
    InvoiceDate DATETIME NULL,
    ReceiveDate DATETIME NULL,
    InvoiceType VARCHAR(20) NOT NULL,
    PayableID INT NULL,
    IsOutsourced BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_Invoice_Vendor (VendorID, InvoiceNumber)
);

CREATE TABLE PackingSlip (
    PackingSlipID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    InvoiceID INT NOT NULL,
    PackingSlipNumber VARCHAR(50) NOT NULL,
    ReferenceNumber VARCHAR(50) NULL,
    ReceiveDate DATETIME NOT NULL,
    OrderReceiveStatusID INT NOT NULL DEFAULT 1,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_PackingSlip_Invoice FOREIGN KEY (InvoiceID) REFERENCES Invoice (InvoiceID)
);

-- What came in against an order line, on an invoice (Extended: quantity x price + shipping +
-- tax + other charges).
CREATE TABLE ReceiveLineItem (
    ReceiveLineItemID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    OrderLineItemID INT NOT NULL,
    InvoiceID INT NOT NULL,
    ReceiveQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    Comment VARCHAR(256) NULL,
    ReceiveDate DATETIME NOT NULL,
    UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    Shipping DECIMAL(18,4) NOT NULL DEFAULT 0,
    EffectiveTaxRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    Extended DECIMAL(18,4) NOT NULL DEFAULT 0,
    PurchaseOrderAccountID INT NULL,
    CreditCardAccountID INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_ReceiveLineItem_Line FOREIGN KEY (OrderLineItemID) REFERENCES OrderLineItem (OrderLineItemID),
    CONSTRAINT FK_ReceiveLineItem_Invoice FOREIGN KEY (InvoiceID) REFERENCES Invoice (InvoiceID)
);

CREATE TABLE PackingSlipReceiveLineItem (
    PackingSlipID INT NOT NULL,
    ReceiveLineItemID INT NOT NULL,
    PRIMARY KEY (PackingSlipID, ReceiveLineItemID),
    CONSTRAINT FK_PackingSlipReceiveLineItem_Slip FOREIGN KEY (PackingSlipID) REFERENCES PackingSlip (PackingSlipID),
    CONSTRAINT FK_PackingSlipReceiveLineItem_Line FOREIGN KEY (ReceiveLineItemID) REFERENCES ReceiveLineItem (ReceiveLineItemID)
);

CREATE TABLE ReceiveOtherCharge (
    ReceiveOtherChargeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReceiveLineItemID INT NOT NULL,
    OtherChargeTypeID INT NOT NULL,
    UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    EffectiveTaxRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_ReceiveOtherCharge_Line FOREIGN KEY (ReceiveLineItemID) REFERENCES ReceiveLineItem (ReceiveLineItemID)
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Vendor part numbers: one by ID, those of a part, or that of a vendor and part; obsolete or not
-- when asked. The search (VendorPartInfoList) sends the vendor part number, the part's storeroom
-- and the part's status, each as '' when not searched on.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE VendorPartNumberGet(IN p_VendorPartID INT, IN p_PartID INT, IN p_VendorID INT, IN p_VendorPartNumber VARCHAR(50),
    IN p_StoreRoom VARCHAR(50), IN p_PartStatus VARCHAR(10), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT vp.VendorPartID, vp.PartID, p.PartNumber, p.Storeroom, s.StoreroomDesc, vp.VendorID, v.VendorName, v.VendorCode,
           vp.VendorPartNumber, vp.Comment, vp.IsObsolete
      FROM inventory.VendorPart vp
      LEFT JOIN inventory.Part p ON p.PartID = vp.PartID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
      LEFT JOIN vendor.Vendors v ON v.VendorID = vp.VendorID
     WHERE (p_VendorPartID IS NULL OR vp.VendorPartID = p_VendorPartID)
       AND (p_PartID IS NULL OR vp.PartID = p_PartID)
       AND (p_VendorID IS NULL OR vp.VendorID = p_VendorID)
       AND (NULLIF(p_VendorPartNumber, '') IS NULL OR vp.VendorPartNumber = p_VendorPartNumber)
       AND (NULLIF(p_StoreRoom, '') IS NULL OR p.Storeroom = p_StoreRoom)
       AND (NULLIF(p_PartStatus, '') IS NULL OR p.PartStatus = p_PartStatus)
       AND (p_IsObsolete IS NULL OR vp.IsObsolete = p_IsObsolete)
     ORDER BY vp.VendorPartID;
END //

CREATE PROCEDURE VendorPartNumberIsExists(IN p_VendorID INT, IN p_PartID INT, IN p_VendorPartNumber VARCHAR(50))
BEGIN
    SELECT VendorPartID FROM inventory.VendorPart
     WHERE VendorID = p_VendorID AND PartID = p_PartID AND VendorPartNumber = p_VendorPartNumber;
END //

CREATE PROCEDURE VendorPartNumberInsert(IN p_VendorPartNumber VARCHAR(50), IN p_Comment VARCHAR(255), IN p_IsObsolete BOOLEAN,
    OUT p_VendorPartID INT, IN p_PartID INT, IN p_VendorID INT)
BEGIN
    INSERT INTO inventory.VendorPart (PartID, VendorID, VendorPartNumber, Comment, IsObsolete)
    VALUES (p_PartID, p_VendorID, p_VendorPartNumber, p_Comment, COALESCE(p_IsObsolete, 0));
    SET p_VendorPartID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorPartNumberUpdate(IN p_VendorPartNumber VARCHAR(50), IN p_Comment VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_ContextInfo VARCHAR(255), IN p_PartID INT, IN p_VendorPartID INT)
BEGIN
    UPDATE inventory.VendorPart
       SET VendorPartNumber = p_VendorPartNumber, Comment = p_Comment, IsObsolete = COALESCE(p_IsObsolete, 0), PartID = p_PartID
     WHERE VendorPartID = p_VendorPartID;
END //

CREATE PROCEDURE VendorPartNumberDelete(IN p_VendorPartID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.VendorPart WHERE VendorPartID = p_VendorPartID;
END //

-- ---------------------------------------------------------------------------------------------
-- Orders: one by ID, or those of a vendor (and purchase order or card), or those ordering a part,
-- or the order whose receipt posted an inventory transaction (its StockReceive row, 86, refers to
-- the receive line).
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE OrderGet(IN p_OrderID INT, IN p_VendorID INT, IN p_PurchaseOrderID INT, IN p_CreditCardID INT, IN p_PartID INT,
    IN p_TransactionID INT)
BEGIN
    SELECT o.OrderID, o.LastReference, o.PurchaseOrderID, o.CreditCardID, o.OrderReceiveStatusID,
           COALESCE(rs.OrderReceiveStatus, '') AS OrderReceiveStatus, o.OrderDeliveryStatusID,
           COALESCE(ds.OrderDeliveryStatus, '') AS OrderDeliveryStatus, o.VendorID, v.VendorName, v.VendorCode,
           NULL AS VendorAddressID, va.VendorAddress, v.VendorPhone, va.VendorCity, va.VendorState, va.VendorZip,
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
     WHERE (p_OrderID IS NULL OR o.OrderID = p_OrderID)
       AND (p_VendorID IS NULL OR o.VendorID = p_VendorID)
       AND (p_PurchaseOrderID IS NULL OR o.PurchaseOrderID = p_PurchaseOrderID)
       AND (p_CreditCardID IS NULL OR o.CreditCardID = p_CreditCardID)
       AND (p_PartID IS NULL OR EXISTS (SELECT 1 FROM inventory.OrderLineItem l WHERE l.OrderID = o.OrderID AND l.PartID = p_PartID))
       AND (p_TransactionID IS NULL
            OR EXISTS (SELECT 1 FROM inventory.`Transaction` t
                         JOIN inventory.ReceiveLineItem r ON r.ReceiveLineItemID = t.ReferenceID
                         JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
                        WHERE t.TransactionID = p_TransactionID AND t.InventoryTransactionTypeID = 86 AND l.OrderID = o.OrderID))
     ORDER BY o.OrderID;
END //

CREATE PROCEDURE OrderInsert(
    IN p_LastReference INT, IN p_PurchaseOrderID INT, IN p_CreditCardID INT, IN p_OrderReceiveStatusID INT,
    IN p_OrderDeliveryStatusID INT, IN p_VendorID INT, IN p_TaxCodeID INT, IN p_ShippingLocationID INT,
    IN p_OrderDate DATETIME, IN p_DeliveryDate DATETIME, IN p_ModifiedUserID INT, IN p_OrderedByUserID INT,
    OUT p_ModifiedDate DATETIME, OUT p_OrderID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.`Order` (LastReference, PurchaseOrderID, CreditCardID, OrderReceiveStatusID, OrderDeliveryStatusID,
        VendorID, TaxCodeID, ShippingLocationID, OrderDate, DeliveryDate, OrderedByUserID, CreatedUserID, CreatedDate,
        ModifiedUserID, ModifiedDate)
    VALUES (COALESCE(p_LastReference, 0), p_PurchaseOrderID, p_CreditCardID, COALESCE(p_OrderReceiveStatusID, 0),
        COALESCE(p_OrderDeliveryStatusID, 0), p_VendorID, p_TaxCodeID, p_ShippingLocationID, p_OrderDate, p_DeliveryDate,
        COALESCE(p_OrderedByUserID, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_OrderID = LAST_INSERT_ID();
END //

CREATE PROCEDURE OrderUpdate(
    IN p_LastReference INT, IN p_PurchaseOrderID INT, IN p_CreditCardID INT, IN p_OrderReceiveStatusID INT,
    IN p_OrderDeliveryStatusID INT, IN p_VendorID INT, IN p_TaxCodeID INT, IN p_ShippingLocationID INT,
    IN p_OrderDate DATETIME, IN p_DeliveryDate DATETIME, IN p_ModifiedUserID INT, IN p_OrderedByUserID INT,
    OUT p_ModifiedDate DATETIME, IN p_OrderID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.`Order`
       SET LastReference = COALESCE(p_LastReference, 0), PurchaseOrderID = p_PurchaseOrderID, CreditCardID = p_CreditCardID,
           OrderReceiveStatusID = COALESCE(p_OrderReceiveStatusID, 0), OrderDeliveryStatusID = COALESCE(p_OrderDeliveryStatusID, 0),
           VendorID = p_VendorID, TaxCodeID = p_TaxCodeID, ShippingLocationID = p_ShippingLocationID, OrderDate = p_OrderDate,
           DeliveryDate = p_DeliveryDate, OrderedByUserID = COALESCE(p_OrderedByUserID, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE OrderID = p_OrderID;
END //

CREATE PROCEDURE OrderDelete(IN p_OrderID INT)
BEGIN
    DELETE FROM inventory.`Order` WHERE OrderID = p_OrderID;
END //

-- ---------------------------------------------------------------------------------------------
-- Order line items: one by ID, those of an order (in reference order) or those of a part, with
-- the part, unit, vendor part number and asset they name.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE OrderLineItemGet(IN p_OrderLineItemID INT, IN p_OrderID INT, IN p_PartID INT)
BEGIN
    SELECT l.OrderLineItemID, l.OrderID, l.Reference, l.PartID, p.PartName, p.PartNumber, p.Storeroom, p.BinLocation,
           vp.VendorPartNumber, l.UnitID, COALESCE(un.UnitMeasure, '') AS UnitMeasure, l.VendorPartID, l.Comment,
           l.OrderQty, l.UnitPrice, l.Shipping, l.EffectiveTaxRate, l.TaxCost, l.DeliveryDate,
           l.PurchaseOrderAccountID, l.CreditCardAccountID, l.DocumentID, l.AssetID, a.AssetNumber,
           NULL AS OrganizationEx, l.EmailList, o.OrderDate, o.TaxCodeID,
           l.CreatedUserID, l.CreatedDate, l.ModifiedUserID, l.ModifiedDate
      FROM inventory.OrderLineItem l
      JOIN inventory.`Order` o ON o.OrderID = l.OrderID
      JOIN inventory.Part p ON p.PartID = l.PartID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = l.VendorPartID
      LEFT JOIN faster.TLUnit un ON un.UnitID = l.UnitID
      LEFT JOIN asset.Asset a ON a.AssetID = l.AssetID
     WHERE (p_OrderLineItemID IS NULL OR l.OrderLineItemID = p_OrderLineItemID)
       AND (p_OrderID IS NULL OR l.OrderID = p_OrderID)
       AND (p_PartID IS NULL OR l.PartID = p_PartID)
     ORDER BY l.OrderID, l.Reference;
END //

-- The line (or the lines of an order) with what has come in on it so far and the sums of its other charges.
CREATE PROCEDURE OrderLineItemInfoGet(IN p_OrderLineItemID INT, IN p_OrderID INT)
BEGIN
    SELECT l.OrderLineItemID, l.OrderID, l.Reference, l.PartID, p.PartName, p.PartNumber, p.Storeroom, p.BinLocation,
           l.Comment, l.DocumentID, vp.VendorPartNumber, COALESCE(un.UnitMeasure, '') AS UnitMeasure, l.UnitPrice, l.OrderQty,
           l.DeliveryDate, o.OrderDate, l.Shipping, l.EffectiveTaxRate, l.TaxCost,
           COALESCE((SELECT SUM(r.ReceiveQty) FROM inventory.ReceiveLineItem r WHERE r.OrderLineItemID = l.OrderLineItemID), 0) AS ReceiveQty,
           COALESCE((SELECT SUM(c.UnitPrice * l.OrderQty) FROM inventory.OrderOtherCharge c WHERE c.OrderLineItemID = l.OrderLineItemID), 0) AS OrderLineItemOtherChargeSubtotal,
           COALESCE((SELECT SUM(c.TaxCost) FROM inventory.OrderOtherCharge c WHERE c.OrderLineItemID = l.OrderLineItemID), 0) AS OrderLineItemOtherChargeTaxes
      FROM inventory.OrderLineItem l
      JOIN inventory.`Order` o ON o.OrderID = l.OrderID
      JOIN inventory.Part p ON p.PartID = l.PartID
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = l.VendorPartID
      LEFT JOIN faster.TLUnit un ON un.UnitID = l.UnitID
     WHERE (p_OrderLineItemID IS NULL OR l.OrderLineItemID = p_OrderLineItemID)
       AND (p_OrderID IS NULL OR l.OrderID = p_OrderID)
     ORDER BY l.Reference;
END //

CREATE PROCEDURE OrderLineItemUnitIDGet(IN p_OrderLineItemID INT)
BEGIN
    SELECT UnitID FROM inventory.OrderLineItem WHERE OrderLineItemID = p_OrderLineItemID;
END //

CREATE PROCEDURE OrderLineItemInsert(
    OUT p_OrderLineItemID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_OrderID INT, IN p_Reference INT,
    IN p_UnitID INT, IN p_VendorPartID INT, IN p_OrderQty DECIMAL(18,4), IN p_Comment VARCHAR(256), IN p_DeliveryDate DATETIME,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_Shipping DECIMAL(18,4), IN p_EffectiveTaxRate DECIMAL(18,4),
    IN p_TaxCost DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ContextInfo VARCHAR(255), IN p_PurchaseOrderAccountID INT,
    IN p_CreditCardAccountID INT, IN p_PartID INT, IN p_Storeroom VARCHAR(50), IN p_DocumentID INT, IN p_AssetID INT,
    IN p_EmailList VARCHAR(1000))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.OrderLineItem (OrderID, Reference, PartID, UnitID, VendorPartID, Comment, OrderQty, UnitPrice, Shipping,
        EffectiveTaxRate, TaxCost, DeliveryDate, PurchaseOrderAccountID, CreditCardAccountID, DocumentID, AssetID, EmailList,
        Storeroom, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_OrderID, p_Reference, p_PartID, p_UnitID, p_VendorPartID, p_Comment, COALESCE(p_OrderQty, 0), COALESCE(p_UnitPrice, 0),
        COALESCE(p_Shipping, 0), COALESCE(p_EffectiveTaxRate, 0), COALESCE(p_TaxCost, 0), p_DeliveryDate, p_PurchaseOrderAccountID,
        p_CreditCardAccountID, p_DocumentID, p_AssetID, p_EmailList, p_Storeroom, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_OrderLineItemID = LAST_INSERT_ID();
END //

CREATE PROCEDURE OrderLineItemUpdate(
    IN p_OrderLineItemID INT, IN p_UnitID INT, IN p_VendorPartID INT, IN p_OrderQty DECIMAL(18,4), IN p_Comment VARCHAR(256),
    IN p_DeliveryDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_Shipping DECIMAL(18,4),
    IN p_EffectiveTaxRate DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ContextInfo VARCHAR(255),
    IN p_PurchaseOrderAccountID INT, IN p_CreditCardAccountID INT, IN p_PartID INT, IN p_Storeroom VARCHAR(50),
    IN p_DocumentID INT, IN p_AssetID INT, IN p_EmailList VARCHAR(1000))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.OrderLineItem
       SET UnitID = p_UnitID, VendorPartID = p_VendorPartID, OrderQty = COALESCE(p_OrderQty, 0), Comment = p_Comment,
           DeliveryDate = p_DeliveryDate, Shipping = COALESCE(p_Shipping, 0), EffectiveTaxRate = COALESCE(p_EffectiveTaxRate, 0),
           TaxCost = COALESCE(p_TaxCost, 0), UnitPrice = COALESCE(p_UnitPrice, 0), PurchaseOrderAccountID = p_PurchaseOrderAccountID,
           CreditCardAccountID = p_CreditCardAccountID, PartID = p_PartID, DocumentID = p_DocumentID, AssetID = p_AssetID,
           EmailList = p_EmailList, Storeroom = p_Storeroom, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE OrderLineItemID = p_OrderLineItemID;
END //

CREATE PROCEDURE OrderLineItemDelete(IN p_OrderLineItemID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.OrderLineItem WHERE OrderLineItemID = p_OrderLineItemID;
END //

-- Other charges of a line; the quantity is the line's.
CREATE PROCEDURE OrderOtherChargeGet(IN p_OrderOtherChargeID INT, IN p_OrderOrderChargeID INT, IN p_OrderLineItemID INT,
    IN p_OtherChargeTypeID INT)
BEGIN
    SELECT c.OrderOtherChargeID, c.OrderLineItemID, c.OtherChargeTypeID, COALESCE(t.OtherChargeType, '') AS OtherChargeType,
           l.OrderQty, o.PurchaseOrderID, c.UnitPrice, c.EffectiveTaxRate, c.TaxCost
      FROM inventory.OrderOtherCharge c
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = c.OrderLineItemID
      JOIN inventory.`Order` o ON o.OrderID = l.OrderID
      LEFT JOIN faster.TLOtherChargeType t ON t.OtherChargeTypeID = c.OtherChargeTypeID
     WHERE (COALESCE(p_OrderOtherChargeID, p_OrderOrderChargeID) IS NULL OR c.OrderOtherChargeID = COALESCE(p_OrderOtherChargeID, p_OrderOrderChargeID))
       AND (p_OrderLineItemID IS NULL OR c.OrderLineItemID = p_OrderLineItemID)
       AND (p_OtherChargeTypeID IS NULL OR c.OtherChargeTypeID = p_OtherChargeTypeID)
     ORDER BY c.OrderOtherChargeID;
END //

CREATE PROCEDURE OrderOtherChargeInsert(OUT p_OrderOtherChargeID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT,
    IN p_OrderLineItemID INT, IN p_EffectiveTaxRate DECIMAL(18,4), IN p_OtherChargeTypeID INT, IN p_UnitPrice DECIMAL(18,4),
    IN p_TaxCost DECIMAL(18,4), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.OrderOtherCharge (OrderLineItemID, OtherChargeTypeID, UnitPrice, EffectiveTaxRate, TaxCost,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_OrderLineItemID, p_OtherChargeTypeID, COALESCE(p_UnitPrice, 0), COALESCE(p_EffectiveTaxRate, 0), COALESCE(p_TaxCost, 0),
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_OrderOtherChargeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE OrderOtherChargeUpdate(IN p_OrderOtherChargeID INT, IN p_EffectiveTaxRate DECIMAL(18,4), IN p_OtherChargeTypeID INT,
    IN p_UnitPrice DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.OrderOtherCharge
       SET OtherChargeTypeID = p_OtherChargeTypeID, UnitPrice = COALESCE(p_UnitPrice, 0), EffectiveTaxRate = COALESCE(p_EffectiveTaxRate, 0),
           TaxCost = COALESCE(p_TaxCost, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE OrderOtherChargeID = p_OrderOtherChargeID;
END //

CREATE PROCEDURE OrderOtherChargeDelete(IN p_OrderOtherChargeID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.OrderOtherCharge WHERE OrderOtherChargeID = p_OrderOtherChargeID;
END //

-- ---------------------------------------------------------------------------------------------
-- Invoices: one by ID, or by number for a vendor (and type: the duplicate check), or those of a
-- vendor and purchase order or card. FundedAmount/Encumbered are those of the purchase order's
-- budget lines, the account IDs its default lines.
-- ---------------------------------------------------------------------------------------------
-- The list parameters (comma-separated, as Maint.SubletGet takes them) pick the invoices a payable marks.
CREATE PROCEDURE InvoiceGet(IN p_InvoiceID INT, IN p_InvoiceNumber VARCHAR(50), IN p_VendorID INT, IN p_InvoiceType VARCHAR(20),
    IN p_PurchaseOrderID INT, IN p_CreditCardID INT, IN p_InvoiceNumbers TEXT, IN p_PurchaseOrderIDs TEXT,
    IN p_CreditCardTypeID INT, IN p_CreditCardIDs TEXT)
BEGIN
    SELECT i.InvoiceID, i.InvoiceNumber, i.PurchaseOrderID, i.CreditCardID, i.OrderReceiveStatusID,
           COALESCE(rs.OrderReceiveStatus, '') AS OrderReceiveStatus, i.PaymentTermID, pt.PaymentTerm, i.VendorID, v.VendorName,
           v.VendorCode, po.PurchaseOrderNumber, ct.CreditCardType, cc.LastFourDigits, cc.CardHolderName, i.TotalAmount,
           i.InvoiceDate, i.ReceiveDate, i.InvoiceType, i.PayableID, i.IsOutsourced,
           (SELECT SUM(l.FundedAmount) FROM vendor.PurchaseOrderAccount l WHERE l.PurchaseOrderID = i.PurchaseOrderID) AS FundedAmount,
           (SELECT SUM(l.Encumbered) FROM vendor.PurchaseOrderAccount l WHERE l.PurchaseOrderID = i.PurchaseOrderID) AS Encumbered,
           (SELECT MIN(l.PurchaseOrderAccountID) FROM vendor.PurchaseOrderAccount l WHERE l.PurchaseOrderID = i.PurchaseOrderID AND l.IsDefault = 1) AS PurchaseOrderAccountID,
           (SELECT MIN(a.CreditCardAccountID) FROM accounting.CreditCardAccount a WHERE a.CreditCardID = i.CreditCardID AND a.IsDefault = 1) AS CreditCardAccountID,
           i.CreatedUserID, i.CreatedDate, i.ModifiedUserID, i.ModifiedDate
      FROM inventory.Invoice i
      JOIN vendor.Vendors v ON v.VendorID = i.VendorID
      LEFT JOIN faster.IXLATOOrderReceiveStatus rs ON rs.OrderReceiveStatusID = i.OrderReceiveStatusID
      LEFT JOIN faster.TLPaymentTerm pt ON pt.PaymentTermID = i.PaymentTermID
      LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = i.PurchaseOrderID
      LEFT JOIN accounting.CreditCard cc ON cc.CreditCardID = i.CreditCardID
      LEFT JOIN faster.TLCreditCardType ct ON ct.CreditCardTypeID = cc.CreditCardTypeID
     WHERE (p_InvoiceID IS NULL OR i.InvoiceID = p_InvoiceID)
       AND (p_InvoiceNumber IS NULL OR i.InvoiceNumber = p_InvoiceNumber)
       AND (p_VendorID IS NULL OR i.VendorID = p_VendorID)
       AND (p_InvoiceType IS NULL OR i.InvoiceType = p_InvoiceType)
       AND (p_PurchaseOrderID IS NULL OR i.PurchaseOrderID = p_PurchaseOrderID)
       AND (p_CreditCardID IS NULL OR i.CreditCardID = p_CreditCardID)
       AND (p_InvoiceNumbers IS NULL OR FIND_IN_SET(i.InvoiceNumber, p_InvoiceNumbers) > 0)
       AND (p_PurchaseOrderIDs IS NULL OR FIND_IN_SET(i.PurchaseOrderID, p_PurchaseOrderIDs) > 0)
       AND (p_CreditCardTypeID IS NULL OR cc.CreditCardTypeID = p_CreditCardTypeID)
       AND (p_CreditCardIDs IS NULL OR FIND_IN_SET(i.CreditCardID, p_CreditCardIDs) > 0)
     ORDER BY i.InvoiceID;
END //

CREATE PROCEDURE InvoiceInsert(
    IN p_InvoiceNumber VARCHAR(50), IN p_OrderReceiveStatusID INT, IN p_PaymentTermID INT, IN p_TotalAmount DECIMAL(18,4),
    IN p_InvoiceDate DATETIME, IN p_ReceiveDate DATETIME, IN p_InvoiceType VARCHAR(20), IN p_ModifiedUserID INT,
    IN p_IsOutsourced BOOLEAN, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255), OUT p_InvoiceID INT,
    IN p_CreatedUserID INT, IN p_VendorID INT, IN p_PurchaseOrderID INT, IN p_CreditCardID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.Invoice (InvoiceNumber, VendorID, PurchaseOrderID, CreditCardID, OrderReceiveStatusID, PaymentTermID,
        TotalAmount, InvoiceDate, ReceiveDate, InvoiceType, IsOutsourced, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_InvoiceNumber, p_VendorID, p_PurchaseOrderID, p_CreditCardID, p_OrderReceiveStatusID, p_PaymentTermID,
        p_TotalAmount, p_InvoiceDate, p_ReceiveDate, p_InvoiceType, COALESCE(p_IsOutsourced, 0), COALESCE(p_CreatedUserID, 0),
        p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_InvoiceID = LAST_INSERT_ID();
END //

CREATE PROCEDURE InvoiceUpdate(
    IN p_InvoiceNumber VARCHAR(50), IN p_OrderReceiveStatusID INT, IN p_PaymentTermID INT, IN p_TotalAmount DECIMAL(18,4),
    IN p_InvoiceDate DATETIME, IN p_ReceiveDate DATETIME, IN p_InvoiceType VARCHAR(20), IN p_ModifiedUserID INT,
    IN p_IsOutsourced BOOLEAN, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255), IN p_InvoiceID INT, IN p_PayableID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.Invoice
       SET InvoiceNumber = p_InvoiceNumber, OrderReceiveStatusID = p_OrderReceiveStatusID, PaymentTermID = p_PaymentTermID,
           TotalAmount = p_TotalAmount, InvoiceDate = p_InvoiceDate, ReceiveDate = p_ReceiveDate, InvoiceType = p_InvoiceType,
           IsOutsourced = COALESCE(p_IsOutsourced, 0), PayableID = p_PayableID, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE InvoiceID = p_InvoiceID;
END //

CREATE PROCEDURE InvoiceDelete(IN p_InvoiceID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.Invoice WHERE InvoiceID = p_InvoiceID;
END //

-- What has been received on an invoice, other charges included.
CREATE PROCEDURE ReceiveTotalGet(IN p_InvoiceID INT)
BEGIN
    SELECT COALESCE(SUM(Extended), 0) AS ReceiveTotalCost FROM inventory.ReceiveLineItem WHERE InvoiceID = p_InvoiceID;
END //

-- ---------------------------------------------------------------------------------------------
-- Packing slips: one by ID, those of an invoice, or by number for a vendor (the duplicate check).
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE PackingSlipGet(IN p_PackingSlipID INT, IN p_InvoiceID INT, IN p_PackingSlipNumber VARCHAR(50), IN p_VendorID INT)
BEGIN
    SELECT s.PackingSlipID, s.InvoiceID, COALESCE(s.ReferenceNumber, '') AS ReferenceNumber, s.PackingSlipNumber, s.ReceiveDate,
           s.OrderReceiveStatusID, COALESCE(rs.OrderReceiveStatus, '') AS OrderReceiveStatus, i.ReceiveDate AS InvoiceReceiveDate,
           s.CreatedUserID, s.CreatedDate, s.ModifiedUserID, s.ModifiedDate
      FROM inventory.PackingSlip s
      JOIN inventory.Invoice i ON i.InvoiceID = s.InvoiceID
      LEFT JOIN faster.IXLATOOrderReceiveStatus rs ON rs.OrderReceiveStatusID = s.OrderReceiveStatusID
     WHERE (p_PackingSlipID IS NULL OR s.PackingSlipID = p_PackingSlipID)
       AND (p_InvoiceID IS NULL OR s.InvoiceID = p_InvoiceID)
       AND (p_PackingSlipNumber IS NULL OR s.PackingSlipNumber = p_PackingSlipNumber)
       AND (p_VendorID IS NULL OR i.VendorID = p_VendorID)
     ORDER BY s.PackingSlipID;
END //

CREATE PROCEDURE PackingSlipInsert(OUT p_PackingSlipID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_InvoiceID INT,
    IN p_OrderReceiveStatusID INT, IN p_PackingSlipNumber VARCHAR(50), IN p_ReferenceNumber VARCHAR(50), IN p_ReceiveDate DATETIME,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.PackingSlip (InvoiceID, PackingSlipNumber, ReferenceNumber, ReceiveDate, OrderReceiveStatusID,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_InvoiceID, p_PackingSlipNumber, p_ReferenceNumber, p_ReceiveDate, COALESCE(p_OrderReceiveStatusID, 1),
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_PackingSlipID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PackingSlipUpdate(IN p_PackingSlipID INT, IN p_InvoiceID INT, IN p_OrderReceiveStatusID INT,
    IN p_PackingSlipNumber VARCHAR(50), IN p_ReferenceNumber VARCHAR(50), IN p_ReceiveDate DATETIME, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.PackingSlip
       SET InvoiceID = p_InvoiceID, OrderReceiveStatusID = COALESCE(p_OrderReceiveStatusID, 1), PackingSlipNumber = p_PackingSlipNumber,
           ReferenceNumber = p_ReferenceNumber, ReceiveDate = p_ReceiveDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE PackingSlipID = p_PackingSlipID;
END //

CREATE PROCEDURE PackingSlipDelete(IN p_PackingSlipID INT)
BEGIN
    DELETE FROM inventory.PackingSlip WHERE PackingSlipID = p_PackingSlipID;
END //

CREATE PROCEDURE PackingSlipReceiveLineItemGet(IN p_PackingSlipID INT, IN p_ReceiveLineItemID INT)
BEGIN
    SELECT PackingSlipID, ReceiveLineItemID FROM inventory.PackingSlipReceiveLineItem
     WHERE (p_PackingSlipID IS NULL OR PackingSlipID = p_PackingSlipID)
       AND (p_ReceiveLineItemID IS NULL OR ReceiveLineItemID = p_ReceiveLineItemID);
END //

CREATE PROCEDURE PackingSlipReceiveLineItemInsert(IN p_PackingSlipID INT, IN p_ReceiveLineItemID INT)
BEGIN
    INSERT INTO inventory.PackingSlipReceiveLineItem (PackingSlipID, ReceiveLineItemID) VALUES (p_PackingSlipID, p_ReceiveLineItemID);
END //

CREATE PROCEDURE PackingSlipReceiveLineItemDelete(IN p_PackingSlipID INT, IN p_ReceiveLineItemID INT)
BEGIN
    DELETE FROM inventory.PackingSlipReceiveLineItem WHERE PackingSlipID = p_PackingSlipID AND ReceiveLineItemID = p_ReceiveLineItemID;
END //

-- ---------------------------------------------------------------------------------------------
-- Receive lines: one by ID, those of an order line, of an invoice, of a packing slip (with the
-- vendor and status of its invoice), or the last receipts of a part up to a date.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ReceiveLineItemGet(IN p_ReceiveLineItemID INT, IN p_OrderLineItemID INT, IN p_InvoiceID INT, IN p_PartID INT,
    IN p_ReceiveDate DATETIME, IN p_PackingSlipID INT, IN p_VendorID INT, IN p_OrderReceiveStatusID INT,
    IN p_InvoiceNumber VARCHAR(50), IN p_PurchaseOrderID INT, IN p_CreditCardID INT)
BEGIN
    SELECT r.ReceiveLineItemID, r.OrderLineItemID, l.PartID, r.Comment, r.ReceiveQty, r.UnitPrice, r.Extended, r.Shipping,
           o.PurchaseOrderID, r.EffectiveTaxRate, r.TaxCost, r.ReceiveDate, r.InvoiceID, i.InvoiceNumber, o.VendorID, l.OrderID,
           p.PartName, p.PartNumber, vp.VendorPartNumber, COALESCE(un.UnitMeasure, '') AS UnitMeasure, p.BinLocation, p.Storeroom,
           ps.PackingSlipID, ps.PackingSlipNumber, po.PurchaseOrderNumber, r.PurchaseOrderAccountID, r.CreditCardAccountID,
           r.CreatedUserID, r.CreatedDate, r.ModifiedUserID, r.ModifiedDate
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
     WHERE (p_ReceiveLineItemID IS NULL OR r.ReceiveLineItemID = p_ReceiveLineItemID)
       AND (p_OrderLineItemID IS NULL OR r.OrderLineItemID = p_OrderLineItemID)
       AND (p_InvoiceID IS NULL OR r.InvoiceID = p_InvoiceID)
       AND (p_PartID IS NULL OR l.PartID = p_PartID)
       AND (p_ReceiveDate IS NULL OR r.ReceiveDate <= p_ReceiveDate)
       AND (p_PackingSlipID IS NULL OR pr.PackingSlipID = p_PackingSlipID)
       AND (p_VendorID IS NULL OR i.VendorID = p_VendorID)
       AND (p_OrderReceiveStatusID IS NULL OR i.OrderReceiveStatusID = p_OrderReceiveStatusID)
       AND (p_InvoiceNumber IS NULL OR i.InvoiceNumber = p_InvoiceNumber)
       AND (p_PurchaseOrderID IS NULL OR i.PurchaseOrderID = p_PurchaseOrderID)
       AND (p_CreditCardID IS NULL OR i.CreditCardID = p_CreditCardID)
     ORDER BY CASE WHEN p_PartID IS NULL THEN 0 ELSE 1 END, 
              CASE WHEN p_PartID IS NULL THEN NULL ELSE r.ReceiveDate END DESC, r.ReceiveLineItemID;
END //

CREATE PROCEDURE ReceiveLineItemInsert(
    OUT p_ReceiveLineItemID INT, IN p_CreatedUserID INT, IN p_InvoiceID INT, OUT p_CreatedDate DATETIME, IN p_OrderLineItemID INT,
    IN p_ReceiveQty DECIMAL(18,4), IN p_Comment VARCHAR(256), IN p_ReceiveDate DATETIME, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, IN p_Shipping DECIMAL(18,4), IN p_EffectiveTaxRate DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4),
    IN p_UnitPrice DECIMAL(18,4), IN p_ContextInfo VARCHAR(255), IN p_CreditCardAccountID INT, IN p_PurchaseOrderAccountID INT,
    IN p_Extended DECIMAL(18,4))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.ReceiveLineItem (OrderLineItemID, InvoiceID, ReceiveQty, Comment, ReceiveDate, UnitPrice, Shipping,
        EffectiveTaxRate, TaxCost, Extended, PurchaseOrderAccountID, CreditCardAccountID, CreatedUserID, CreatedDate,
        ModifiedUserID, ModifiedDate)
    VALUES (p_OrderLineItemID, p_InvoiceID, COALESCE(p_ReceiveQty, 0), p_Comment, p_ReceiveDate, COALESCE(p_UnitPrice, 0),
        COALESCE(p_Shipping, 0), COALESCE(p_EffectiveTaxRate, 0), COALESCE(p_TaxCost, 0), COALESCE(p_Extended, 0),
        p_PurchaseOrderAccountID, p_CreditCardAccountID, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_ReceiveLineItemID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ReceiveLineItemUpdate(
    IN p_ReceiveLineItemID INT, IN p_ReceiveQty DECIMAL(18,4), IN p_Comment VARCHAR(256), IN p_ReceiveDate DATETIME,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_Shipping DECIMAL(18,4), IN p_EffectiveTaxRate DECIMAL(18,4),
    IN p_TaxCost DECIMAL(18,4), IN p_UnitPrice DECIMAL(18,4), IN p_ContextInfo VARCHAR(255), IN p_CreditCardAccountID INT,
    IN p_PurchaseOrderAccountID INT, IN p_Extended DECIMAL(18,4))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.ReceiveLineItem
       SET ReceiveQty = COALESCE(p_ReceiveQty, 0), Comment = p_Comment, ReceiveDate = p_ReceiveDate, Shipping = COALESCE(p_Shipping, 0),
           EffectiveTaxRate = COALESCE(p_EffectiveTaxRate, 0), TaxCost = COALESCE(p_TaxCost, 0), UnitPrice = COALESCE(p_UnitPrice, 0),
           CreditCardAccountID = p_CreditCardAccountID, PurchaseOrderAccountID = p_PurchaseOrderAccountID,
           Extended = COALESCE(p_Extended, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE ReceiveLineItemID = p_ReceiveLineItemID;
END //

CREATE PROCEDURE ReceiveLineItemDelete(IN p_ReceiveLineItemID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.ReceiveLineItem WHERE ReceiveLineItemID = p_ReceiveLineItemID;
END //

CREATE PROCEDURE ReceiveLineItemExtendedCostUpdate(IN p_ReceiveLineItemID INT, IN p_ExtendedCost DECIMAL(18,4))
BEGIN
    UPDATE inventory.ReceiveLineItem SET Extended = p_ExtendedCost WHERE ReceiveLineItemID = p_ReceiveLineItemID;
END //

-- Other charges received on a line; the quantity is the receive line's.
CREATE PROCEDURE ReceiveOtherChargeGet(IN p_ReceiveOtherChargeID INT, IN p_ReceiveOrderChargeID INT, IN p_ReceiveLineItemID INT,
    IN p_OtherChargeTypeID INT)
BEGIN
    SELECT c.ReceiveOtherChargeID, c.ReceiveLineItemID, c.OtherChargeTypeID, COALESCE(t.OtherChargeType, '') AS OtherChargeType,
           c.UnitPrice, r.ReceiveQty, o.PurchaseOrderID, c.EffectiveTaxRate, c.TaxCost, l.PartID,
           COALESCE(pp.UnitMultiplier, 1) AS UnitMultiplier
      FROM inventory.ReceiveOtherCharge c
      JOIN inventory.ReceiveLineItem r ON r.ReceiveLineItemID = c.ReceiveLineItemID
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
      JOIN inventory.`Order` o ON o.OrderID = l.OrderID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = l.PartID
      LEFT JOIN faster.TLOtherChargeType t ON t.OtherChargeTypeID = c.OtherChargeTypeID
     WHERE (COALESCE(p_ReceiveOtherChargeID, p_ReceiveOrderChargeID) IS NULL
            OR c.ReceiveOtherChargeID = COALESCE(p_ReceiveOtherChargeID, p_ReceiveOrderChargeID))
       AND (p_ReceiveLineItemID IS NULL OR c.ReceiveLineItemID = p_ReceiveLineItemID)
       AND (p_OtherChargeTypeID IS NULL OR c.OtherChargeTypeID = p_OtherChargeTypeID)
     ORDER BY c.ReceiveOtherChargeID;
END //

CREATE PROCEDURE ReceiveOtherChargeInsert(OUT p_ReceiveOtherChargeID INT, IN p_ReceiveLineItemID INT, IN p_OtherChargeTypeID INT,
    IN p_UnitPrice DECIMAL(18,4), IN p_EffectiveTaxRate DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.ReceiveOtherCharge (ReceiveLineItemID, OtherChargeTypeID, UnitPrice, EffectiveTaxRate, TaxCost,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_ReceiveLineItemID, p_OtherChargeTypeID, COALESCE(p_UnitPrice, 0), COALESCE(p_EffectiveTaxRate, 0), COALESCE(p_TaxCost, 0),
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_ReceiveOtherChargeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ReceiveOtherChargeUpdate(IN p_ReceiveOtherChargeID INT, IN p_OtherChargeTypeID INT, IN p_UnitPrice DECIMAL(18,4),
    IN p_EffectiveTaxRate DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.ReceiveOtherCharge
       SET OtherChargeTypeID = p_OtherChargeTypeID, UnitPrice = COALESCE(p_UnitPrice, 0), EffectiveTaxRate = COALESCE(p_EffectiveTaxRate, 0),
           TaxCost = COALESCE(p_TaxCost, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE ReceiveOtherChargeID = p_ReceiveOtherChargeID;
END //

CREATE PROCEDURE ReceiveOtherChargeDelete(IN p_ReceiveOtherChargeID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.ReceiveOtherCharge WHERE ReceiveOtherChargeID = p_ReceiveOtherChargeID;
END //

DELIMITER ;

USE faster;

-- ---------------------------------------------------------------------------------------------
-- The lookup a non-stock purchase reads: the unit by measure (the storeroom, with its default
-- markup, is read by 34_tablelookup_c.sql's TLStoreroomGet). The table-lookup area owns the
-- tables; this reader is skipped if it defines it.
-- ---------------------------------------------------------------------------------------------
DELIMITER //

CREATE PROCEDURE IF NOT EXISTS faster.TLUnitGet(IN p_UnitID INT, IN p_UnitMeasure VARCHAR(50))
BEGIN
    SELECT u.UnitID, u.UnitMeasure, u.IsObsolete
      FROM faster.TLUnit u
     WHERE (p_UnitID IS NULL OR u.UnitID = p_UnitID)
       AND (p_UnitMeasure IS NULL OR u.UnitMeasure = p_UnitMeasure)
     ORDER BY u.UnitMeasure;
END //

DELIMITER ;
