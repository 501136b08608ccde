-- Vendor schema, continued: the payment category a vendor is paid under (by purchase order or
-- credit card), the totals of a vendor's purchase orders (funded, encumbered, expended and what
-- is still available on their budget lines, vendor.PurchaseOrderAccount), the vendor searches,
-- the vendors to reorder parts from, and the web-service vendor list. The payment categories and
-- types it names are faster.IXLATOPaymentCategory / IXLATOPaymentType (db/32_tablelookup_a.sql).

USE vendor;

-- How a vendor is paid for a category of purchases: one row per vendor and category.
CREATE TABLE VendorPaymentCategory (
    VendorPaymentCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NOT NULL,
    PaymentCategoryID INT NOT NULL,
    PaymentTypeID INT NOT NULL,
    CreditCardID INT NULL,
    PurchaseOrderID INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_VendorPaymentCategory_Vendor (VendorID, PaymentCategoryID),
    CONSTRAINT FK_VendorPaymentCategory_Vendor FOREIGN KEY (VendorID) REFERENCES Vendors (VendorID)
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Totals of a vendor's purchase orders, from their budget lines.
-- ---------------------------------------------------------------------------------------------
-- What the vendor's orders hold on their purchase orders' budget lines.
CREATE PROCEDURE VendorPurchaseOrderTotalEncumberedGet(IN p_VendorID INT)
BEGIN
    SELECT CAST(COALESCE(SUM(l.Encumbered), 0) AS DECIMAL(18,2)) AS Encumbered
      FROM vendor.PurchaseOrderAccount l
      JOIN vendor.PurchaseOrder o ON o.PurchaseOrderID = l.PurchaseOrderID
     WHERE o.VendorID = p_VendorID;
END //

-- What has been received and spent on the vendor's purchase orders' budget lines.
CREATE PROCEDURE VendorPurchaseOrderTotalExpendedGet(IN p_VendorID INT)
BEGIN
    SELECT CAST(COALESCE(SUM(l.Expended), 0) AS DECIMAL(18,2)) AS Expended
      FROM vendor.PurchaseOrderAccount l
      JOIN vendor.PurchaseOrder o ON o.PurchaseOrderID = l.PurchaseOrderID
     WHERE o.VendorID = p_VendorID;
END //

-- Funded less encumbered and expended on the budget lines (not obsolete) of the vendor's purchase
-- orders that have not expired: of one purchase order, or of those expiring within 30 days
-- (p_IsExpirationDateClose), or of all of them.
CREATE PROCEDURE VendorPurchaseOrderTotalAvailableGet(IN p_VendorID INT, IN p_PurchaseOrderID INT, IN p_IsExpirationDateClose BOOLEAN)
BEGIN
    SELECT CAST(COALESCE(SUM(l.FundedAmount - l.Encumbered - l.Expended), 0) AS DECIMAL(18,2)) AS AvailableAmount
      FROM vendor.PurchaseOrderAccount l
      JOIN vendor.PurchaseOrder o ON o.PurchaseOrderID = l.PurchaseOrderID
     WHERE o.VendorID = p_VendorID
       AND l.IsObsolete = 0
       AND o.ExpirationDate >= UTC_DATE()
       AND (p_PurchaseOrderID IS NULL OR o.PurchaseOrderID = p_PurchaseOrderID)
       AND (NOT COALESCE(p_IsExpirationDateClose, 0) OR o.ExpirationDate < UTC_DATE() + INTERVAL 31 DAY);
END //

-- The earliest expiration date the purchase order may be given: the latest date an order or an
-- invoice was written against it. No row when nothing was.
CREATE PROCEDURE VendorPurchaseOrderMinExpirationDateGet(IN p_PurchaseOrderID INT)
BEGIN
    SELECT MAX(d.UsedDate) AS ExpirationDate
      FROM (SELECT o.OrderDate AS UsedDate FROM inventory.`Order` o WHERE o.PurchaseOrderID = p_PurchaseOrderID
            UNION ALL
            SELECT COALESCE(i.InvoiceDate, i.CreatedDate) FROM inventory.Invoice i WHERE i.PurchaseOrderID = p_PurchaseOrderID) d
    HAVING MAX(d.UsedDate) IS NOT NULL;
END //

-- The purchase orders of the vendor of that name and code, with the totals of their budget lines.
CREATE PROCEDURE VendorsPOGet(IN p_VendorName VARCHAR(40), IN p_VendorCode VARCHAR(25))
BEGIN
    SELECT o.PurchaseOrderID, o.PurchaseOrderNumber,
           CAST(COALESCE(SUM(l.FundedAmount), 0) AS DECIMAL(18,2)) AS FundedAmount,
           CAST(COALESCE(SUM(l.Encumbered), 0) AS DECIMAL(18,2)) AS Encumbered,
           CAST(COALESCE(SUM(l.Expended), 0) AS DECIMAL(18,2)) AS Expended,
           CAST(COALESCE(SUM(CASE WHEN l.IsObsolete = 0 THEN l.FundedAmount - l.Encumbered - l.Expended END), 0) AS DECIMAL(18,2)) AS AvailableAmount
      FROM vendor.PurchaseOrder o
      JOIN vendor.Vendors v ON v.VendorID = o.VendorID
      LEFT JOIN vendor.PurchaseOrderAccount l ON l.PurchaseOrderID = o.PurchaseOrderID
     WHERE (p_VendorName IS NULL OR v.VendorName = p_VendorName)
       AND (p_VendorCode IS NULL OR v.VendorCode = p_VendorCode)
     GROUP BY o.PurchaseOrderID, o.PurchaseOrderNumber
     ORDER BY o.PurchaseOrderNumber;
END //

-- The ten vendors most spent with on purchase orders, most first.
CREATE PROCEDURE VendorTopTenGet()
BEGIN
    SELECT v.VendorName, v.VendorCode, CONCAT(v.VendorName, ' - ', v.VendorCode) AS VendorNameCode,
           CAST(SUM(l.Encumbered) AS DECIMAL(18,2)) AS Encumbered, CAST(SUM(l.Expended) AS DECIMAL(18,2)) AS Expended
      FROM vendor.Vendors v
      JOIN vendor.PurchaseOrder o ON o.VendorID = v.VendorID
      JOIN vendor.PurchaseOrderAccount l ON l.PurchaseOrderID = o.PurchaseOrderID
     GROUP BY v.VendorID, v.VendorName, v.VendorCode
    HAVING SUM(l.Expended) > 0 OR SUM(l.Encumbered) > 0
     ORDER BY SUM(l.Expended) DESC, SUM(l.Encumbered) DESC, v.VendorCode
     LIMIT 10;
END //

-- ---------------------------------------------------------------------------------------------
-- Vendor lists
-- ---------------------------------------------------------------------------------------------
-- A row (1) when the vendor sells parts for inventory (it has the Parts or Inventory category), else 0.
CREATE PROCEDURE InventoryCategoryIsExists(IN p_VendorID INT)
BEGIN
    SELECT EXISTS (SELECT 1 FROM vendor.VendorCategory vc
                     JOIN faster.TLVendorCategory c ON c.VendorCategoryID = vc.VendorCategoryID
                    WHERE vc.VendorID = p_VendorID AND c.VendorCategory IN ('Parts', 'Inventory')) AS IsExists;
END //

-- Vendors of a category (by name), with VendorGet's columns; of a status, code and name when given.
CREATE PROCEDURE VendorWithCategoryGet(IN p_VendorCategory VARCHAR(50), IN p_VendorStatusID INT, IN p_VendorCode VARCHAR(25),
    IN p_VendorName VARCHAR(40))
BEGIN
    SELECT v.*
      FROM vendor.vVendorRow v
     WHERE (p_VendorCategory IS NULL
            OR EXISTS (SELECT 1 FROM vendor.VendorCategory vc JOIN faster.TLVendorCategory c ON c.VendorCategoryID = vc.VendorCategoryID
                        WHERE vc.VendorID = v.VendorID AND c.VendorCategory = p_VendorCategory))
       AND (p_VendorStatusID IS NULL OR v.VendorStatusID = p_VendorStatusID)
       AND (p_VendorCode IS NULL OR v.VendorCode = p_VendorCode)
       AND (p_VendorName IS NULL OR v.VendorName = p_VendorName)
     ORDER BY v.VendorCode;
END //

-- The vendors of the parts to reorder (inventory.vPartReorder, db/84_part_more.sql): active
-- stocked parts whose stock and what is on order are at or below their reorder point.
CREATE PROCEDURE ReorderVendorGet()
BEGIN
    SELECT v.*
      FROM vendor.vVendorRow v
     WHERE v.VendorID IN (SELECT r.VendorID FROM inventory.vPartReorder r WHERE r.VendorID IS NOT NULL)
     ORDER BY v.VendorCode;
END //

-- The vendor search: vendors whose name or code is the text (exact) or holds it (contains; the
-- caller writes a '[' as '[[]', as SQL Server's LIKE takes it); the number found first, then at
-- most p_NumberOfRecordToDisplay of them by name.
CREATE PROCEDURE VendorSearchGet(IN p_VendorName VARCHAR(255), IN p_VendorCode VARCHAR(255), IN p_IsExact BOOLEAN,
    IN p_NumberOfRecordToDisplay INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE VendorSearchFound AS
    SELECT v.VendorID, v.VendorName, v.VendorCode, v.VendorPhone, va.VendorCity, va.VendorState,
           COALESCE(s.VendorStatus, '') AS VendorStatus,
           (SELECT GROUP_CONCAT(c.VendorCategory ORDER BY c.VendorCategory SEPARATOR ', ')
              FROM vendor.VendorCategory vc JOIN faster.TLVendorCategory c ON c.VendorCategoryID = vc.VendorCategoryID
             WHERE vc.VendorID = v.VendorID) AS VendorCategory
      FROM vendor.Vendors v
      LEFT JOIN vendor.VendorAddress va ON va.VendorID = v.VendorID AND va.AddressTypeID IS NULL
      LEFT JOIN faster.IXLATOVendorStatus s ON s.VendorStatusID = v.VendorStatusID
     WHERE (p_IsExact AND (v.VendorName = p_VendorName OR v.VendorCode = p_VendorCode))
        OR (NOT p_IsExact AND (v.VendorName LIKE CONCAT('%', REPLACE(p_VendorName, '[[]', '['), '%')
                               OR v.VendorCode LIKE CONCAT('%', REPLACE(p_VendorCode, '[[]', '['), '%')));
    SELECT COUNT(*) AS NumberOfRecord FROM VendorSearchFound;
    SELECT * FROM VendorSearchFound ORDER BY VendorName, VendorCode LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE VendorSearchFound;
END //

CREATE PROCEDURE VendorSearchExactGet(IN p_VendorName VARCHAR(255), IN p_VendorCode VARCHAR(255), IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL vendor.VendorSearchGet(p_VendorName, p_VendorCode, 1, COALESCE(p_NumberOfRecordToDisplay, 2147483647));
END //

CREATE PROCEDURE VendorSearchContainsGet(IN p_VendorName VARCHAR(255), IN p_VendorCode VARCHAR(255), IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL vendor.VendorSearchGet(p_VendorName, p_VendorCode, 0, COALESCE(p_NumberOfRecordToDisplay, 2147483647));
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Payment categories of vendors (faster schema procedures, vendor.VendorPaymentCategory rows)
-- ---------------------------------------------------------------------------------------------
USE faster;

DELIMITER //

-- One by ID, or those of a vendor, category and payment type (each filter when given), with the
-- vendor, the category, the payment type and the purchase order number or card digits.
CREATE PROCEDURE VendorPaymentCategoryGet(IN p_VendorPaymentCategoryID INT, IN p_VendorID INT, IN p_PaymentCategoryID INT,
    IN p_PaymentTypeID INT)
BEGIN
    SELECT pc.VendorPaymentCategoryID, pc.VendorID, pc.PaymentCategoryID, pc.PaymentTypeID, pc.CreditCardID, pc.PurchaseOrderID,
           pc.CreatedDate, pc.ModifiedDate, pc.CreatedUserID, pc.ModifiedUserID, v.VendorCode, v.VendorName,
           COALESCE(c.PaymentCategoryDesc, '') AS PaymentCategoryDesc, COALESCE(t.PaymentType, '') AS PaymentType,
           COALESCE(po.PurchaseOrderNumber, '') AS PurchaseOrderNumber, COALESCE(cc.LastFourDigits, '') AS LastFourDigits
      FROM vendor.VendorPaymentCategory pc
      JOIN vendor.Vendors v ON v.VendorID = pc.VendorID
      LEFT JOIN faster.IXLATOPaymentCategory c ON c.PaymentCategoryID = pc.PaymentCategoryID
      LEFT JOIN faster.IXLATOPaymentType t ON t.PaymentTypeID = pc.PaymentTypeID
      LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = pc.PurchaseOrderID
      LEFT JOIN accounting.CreditCard cc ON cc.CreditCardID = pc.CreditCardID
     WHERE (p_VendorPaymentCategoryID IS NULL OR pc.VendorPaymentCategoryID = p_VendorPaymentCategoryID)
       AND (p_VendorID IS NULL OR pc.VendorID = p_VendorID)
       AND (p_PaymentCategoryID IS NULL OR pc.PaymentCategoryID = p_PaymentCategoryID)
       AND (p_PaymentTypeID IS NULL OR pc.PaymentTypeID = p_PaymentTypeID)
     ORDER BY v.VendorCode, pc.PaymentCategoryID;
END //

CREATE PROCEDURE VendorPaymentCategoryInsert(
    IN p_VendorID INT, IN p_PaymentCategoryID INT, IN p_PaymentTypeID INT, IN p_CreditCardID INT, IN p_PurchaseOrderID INT,
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, OUT p_VendorPaymentCategoryID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO vendor.VendorPaymentCategory (VendorID, PaymentCategoryID, PaymentTypeID, CreditCardID, PurchaseOrderID,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VendorID, p_PaymentCategoryID, p_PaymentTypeID, p_CreditCardID, p_PurchaseOrderID,
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_VendorPaymentCategoryID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorPaymentCategoryUpdate(
    IN p_VendorID INT, IN p_PaymentCategoryID INT, IN p_PaymentTypeID INT, IN p_CreditCardID INT, IN p_PurchaseOrderID INT,
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_VendorPaymentCategoryID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.VendorPaymentCategory
       SET VendorID = p_VendorID, PaymentCategoryID = p_PaymentCategoryID, PaymentTypeID = p_PaymentTypeID,
           CreditCardID = p_CreditCardID, PurchaseOrderID = p_PurchaseOrderID, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE VendorPaymentCategoryID = p_VendorPaymentCategoryID;
END //

-- A row when the site pump has a fuel cost that is not obsolete.
CREATE PROCEDURE IsAvailableFuelCostRecordExists(IN p_VendorFuelSitePumpID INT)
BEGIN
    SELECT c.VendorFuelCostID
      FROM vendor.VendorFuelCost c
     WHERE c.VendorFuelSitePumpID = p_VendorFuelSitePumpID AND c.IsObsolete = 0
     LIMIT 1;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- The web service's vendor list (webapi schema)
-- ---------------------------------------------------------------------------------------------
USE webapi;

DELIMITER //

-- Vendors by code and name (each when given) and status, with VendorGet's columns.
CREATE PROCEDURE VendorGet(IN p_VendorCode VARCHAR(25), IN p_VendorName VARCHAR(40), IN p_VendorStatusID INT)
BEGIN
    CALL vendor.VendorWithCategoryGet(NULL, p_VendorStatusID, NULLIF(p_VendorCode, ''), NULLIF(p_VendorName, ''));
END //

DELIMITER ;
