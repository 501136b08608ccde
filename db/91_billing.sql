-- Billing (job 28): the billing types of each organization with their charge type (Billing,
-- BillingInfo(List)), and billing statements (ProcessBilling, ProcessStatement, StatementInfo(List)):
-- a statement run bills the adjustments not yet billed that were made within its range and, when
-- receivables are posted, posts what each department owes as a receivable (ReceivableInfo(List)),
-- paid by receivable payments (ReceivablePayment). Vendor credits on invoices (Credit, CreditInfo(List)).
-- The code tables these read (billing type, account charge type, payment method) are made here
-- when no earlier file has made them.

USE faster;

CREATE TABLE IF NOT EXISTS TLBillingType (
    BillingType VARCHAR(20) NOT NULL PRIMARY KEY,
    BillingTypeDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLAccountChargeType (
    AccountChargeTypeID INT NOT NULL PRIMARY KEY,
    AccountChargeType VARCHAR(20) NOT NULL,
    AccountChargeTypeDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLPaymentMethod (
    PaymentMethodID INT NOT NULL PRIMARY KEY,
    PaymentMethod VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

INSERT IGNORE INTO TLPaymentMethod (PaymentMethodID, PaymentMethod) VALUES (1, 'Check'), (2, 'Cash'), (3, 'Transfer');
INSERT IGNORE INTO TLBillingType (BillingType, BillingTypeDesc) VALUES
    ('Maintenance', 'Maintenance'), ('Fuel', 'Fuel'), ('MotorPool', 'Motor Pool');
INSERT IGNORE INTO TLAccountChargeType (AccountChargeTypeID, AccountChargeType, AccountChargeTypeDesc) VALUES
    (1, 'Expense', 'Expense'), (2, 'Revenue', 'Revenue');

USE accounting;

CREATE TABLE Billing (
    BillingID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Organization VARCHAR(50) NOT NULL,
    BillingType VARCHAR(20) NOT NULL,
    AccountChargeTypeID INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Billing_OrganizationType (Organization, BillingType)
);

-- A statement run: its range, what it billed and the billing settings it ran under.
CREATE TABLE Statement (
    StatementID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    StatementType VARCHAR(50) NOT NULL,
    StartDate DATETIME NOT NULL,
    EndDate DATETIME NOT NULL,
    TotalLineItems INT NOT NULL DEFAULT 0,
    TotalAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
    BillableAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
    UseExpenseAccountNumbers BOOLEAN NOT NULL DEFAULT 0,
    MaintenanceBilledBy VARCHAR(50) NULL,
    FuelBilledBy VARCHAR(50) NULL,
    PostReceivables BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NULL,
    CreatedDate DATETIME NULL,
    RemovedUserID INT NULL,
    RemovedDate DATETIME NULL,
    ProcessStartDate DATETIME NULL,
    ProcessEndDate DATETIME NULL
);

-- The motor pool reservations a statement bills, as they stood when billed.
CREATE TABLE StatementMotorPool (
    StatementMotorPoolID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    StatementID INT NOT NULL,
    ReservationID INT NOT NULL,
    ReservationNumber BIGINT NOT NULL,
    Organization VARCHAR(50) NULL,
    AssetID INT NULL,
    AccountID INT NULL,
    AccountNumber VARCHAR(100) NULL,
    AdjustmentID INT NULL,
    AdjustmentReason VARCHAR(512) NULL,
    DepartmentID INT NULL,
    ReservationStatusID INT NULL,
    InDate DATETIME NULL,
    TotalCharge DECIMAL(18,2) NOT NULL DEFAULT 0,
    TotalTaxCharge DECIMAL(18,2) NOT NULL DEFAULT 0,
    TotalOtherCharge DECIMAL(18,2) NOT NULL DEFAULT 0,
    ReservationModifiedDate DATETIME NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    CONSTRAINT FK_StatementMotorPool_Statement FOREIGN KEY (StatementID) REFERENCES Statement (StatementID)
);

-- What a department owes from a statement, and what it has paid.
CREATE TABLE Receivable (
    ReceivableID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    StatementID INT NOT NULL,
    DepartmentID INT NOT NULL,
    Amount DECIMAL(18,2) NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_Receivable_Statement FOREIGN KEY (StatementID) REFERENCES Statement (StatementID)
);

CREATE TABLE ReceivablePayment (
    ReceivablePaymentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReceivableID INT NOT NULL,
    PaymentMethodID INT NOT NULL,
    PaymentAmount DECIMAL(18,2) NOT NULL,
    Reference VARCHAR(60) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_ReceivablePayment_Receivable FOREIGN KEY (ReceivableID) REFERENCES Receivable (ReceivableID)
);

-- A vendor's credit on an invoice, split by what it is for; billing adjustments may refer to it.
CREATE TABLE Credit (
    CreditID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    InvoiceID INT NOT NULL,
    PurchaseOrderAccountID INT NULL,
    CreditCardAccountID INT NULL,
    AllowanceBudgetID INT NULL,
    EstimatedCredit DECIMAL(18,2) NOT NULL DEFAULT 0,
    ActualCredit DECIMAL(18,2) NOT NULL DEFAULT 0,
    InventoryAllowance DECIMAL(18,2) NOT NULL DEFAULT 0,
    Part DECIMAL(18,2) NOT NULL DEFAULT 0,
    Core DECIMAL(18,2) NOT NULL DEFAULT 0,
    Tax DECIMAL(18,2) NOT NULL DEFAULT 0,
    Other DECIMAL(18,2) NOT NULL DEFAULT 0,
    Shipping DECIMAL(18,2) NOT NULL DEFAULT 0,
    Comment VARCHAR(256) NULL,
    StatementID INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL
);

ALTER TABLE Adjustment ADD CONSTRAINT FK_Adjustment_Credit FOREIGN KEY (CreditID) REFERENCES Credit (CreditID);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Billing types of organizations (Billing, BillingList, BillingInfo(List))
-- ---------------------------------------------------------------------------------------------

-- By ID, by organization (and type), or by obsolete flag; the ID comes first (the duplicate
-- checks read it as a scalar).
CREATE PROCEDURE BillingGet(IN p_BillingID INT, IN p_Organization VARCHAR(50), IN p_BillingType VARCHAR(20),
                            IN p_IsObsolete BOOLEAN, IN p_UserID INT)
BEGIN
    SELECT b.BillingID, b.Organization, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc, b.BillingType,
           COALESCE(t.BillingTypeDesc, b.BillingType) AS BillingTypeDesc, b.AccountChargeTypeID,
           COALESCE(c.AccountChargeTypeDesc, '') AS ChargeTypeDesc, b.IsObsolete,
           b.CreatedDate, b.CreatedUserID, b.ModifiedDate, b.ModifiedUserID
      FROM accounting.Billing b
      LEFT JOIN faster.TLOrganization o ON o.Organization = b.Organization
      LEFT JOIN faster.TLBillingType t ON t.BillingType = b.BillingType
      LEFT JOIN faster.TLAccountChargeType c ON c.AccountChargeTypeID = b.AccountChargeTypeID
     WHERE (p_BillingID IS NULL OR b.BillingID = p_BillingID)
       AND (p_Organization IS NULL OR b.Organization = p_Organization)
       AND (p_BillingType IS NULL OR b.BillingType = p_BillingType)
       AND (p_IsObsolete IS NULL OR b.IsObsolete = p_IsObsolete)
     ORDER BY b.Organization, b.BillingType;
END //

CREATE PROCEDURE BillingInsert(
    OUT p_BillingID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_Organization VARCHAR(50),
    IN p_BillingType VARCHAR(20), IN p_AccountChargeTypeID INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.Billing (Organization, BillingType, AccountChargeTypeID, IsObsolete,
                                    CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_Organization, p_BillingType, p_AccountChargeTypeID, COALESCE(p_IsObsolete, 0),
            p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_BillingID = LAST_INSERT_ID();
END //

CREATE PROCEDURE BillingUpdate(
    IN p_BillingID INT, IN p_Organization VARCHAR(50), IN p_BillingType VARCHAR(20), IN p_AccountChargeTypeID INT,
    IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.Billing
       SET Organization = p_Organization, BillingType = p_BillingType, AccountChargeTypeID = p_AccountChargeTypeID,
           IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE BillingID = p_BillingID;
END //

-- ---------------------------------------------------------------------------------------------
-- Statements (ProcessBilling, ProcessStatement, StatementInfo(List), BusinessHelper.DeleteStatement)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE StatementGet(IN p_StatementID INT, IN p_StatementType VARCHAR(50))
BEGIN
    SELECT s.StatementID, s.StatementType, s.StartDate, s.EndDate, s.TotalLineItems, s.TotalAmount, s.BillableAmount,
           s.UseExpenseAccountNumbers, COALESCE(s.MaintenanceBilledBy, '') AS MaintenanceBilledBy,
           COALESCE(s.FuelBilledBy, '') AS FuelBilledBy, s.PostReceivables, s.CreatedUserID, p.FirstName, p.LastName,
           s.CreatedDate, s.RemovedUserID, s.RemovedDate, s.ProcessStartDate, s.ProcessEndDate
      FROM accounting.Statement s
      LEFT JOIN security.Users u ON u.UserID = s.CreatedUserID
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
     WHERE (p_StatementID IS NULL OR s.StatementID = p_StatementID)
       AND (p_StatementType IS NULL OR s.StatementType = p_StatementType)
     ORDER BY s.EndDate, s.StatementID;
END //

-- Runs a statement over [StartDate, EndDate): the adjustments not yet billed that were made in
-- the range go on it; the billing settings of the run are kept with it.
CREATE PROCEDURE StatementProcess(
    IN StatementType VARCHAR(50), IN StartDate DATETIME, IN EndDate DATETIME, IN CreatedUserID INT, OUT StatementID INT)
BEGIN
    DECLARE v_ID INT;
    INSERT INTO accounting.Statement (StatementType, StartDate, EndDate, UseExpenseAccountNumbers, MaintenanceBilledBy, FuelBilledBy,
                                      PostReceivables, CreatedUserID, CreatedDate, ProcessStartDate)
    SELECT StatementType, StartDate, EndDate,
           COALESCE((SELECT Value = 'True' FROM faster.ApplicationSettings WHERE Setting = 'UseExpenseAccountNumbers'), 0),
           (SELECT Value FROM faster.ApplicationSettings WHERE Setting = 'MaintenanceBilledBy'),
           (SELECT Value FROM faster.ApplicationSettings WHERE Setting = 'FuelBilledBy'),
           COALESCE((SELECT Value = 'True' FROM faster.ApplicationSettings WHERE Setting = 'PostReceivables'), 0),
           CreatedUserID, UTC_TIMESTAMP(), UTC_TIMESTAMP();
    SET v_ID = LAST_INSERT_ID();
    UPDATE accounting.Adjustment a
       SET a.IsBilled = 1, a.StatementID = v_ID
     WHERE a.IsBilled = 0 AND a.StatementID IS NULL AND a.CreatedDate >= StartDate AND a.CreatedDate < EndDate;
    INSERT INTO accounting.Receivable (StatementID, DepartmentID, Amount, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    SELECT v_ID, a.DepartmentID, SUM(a.Amount), CreatedUserID, UTC_TIMESTAMP(), CreatedUserID, UTC_TIMESTAMP()
      FROM accounting.Adjustment a
      JOIN accounting.Statement s ON s.StatementID = a.StatementID AND s.PostReceivables = 1
     WHERE a.StatementID = v_ID
     GROUP BY a.DepartmentID;
    UPDATE accounting.Statement s
       SET s.TotalLineItems = (SELECT COUNT(*) FROM accounting.Adjustment a WHERE a.StatementID = v_ID),
           s.TotalAmount = (SELECT COALESCE(SUM(a.Amount), 0) FROM accounting.Adjustment a WHERE a.StatementID = v_ID),
           s.BillableAmount = (SELECT COALESCE(SUM(a.Amount), 0) FROM accounting.Adjustment a WHERE a.StatementID = v_ID),
           s.ProcessEndDate = UTC_TIMESTAMP()
     WHERE s.StatementID = v_ID;
    SET StatementID = v_ID;
END //

-- Takes a statement back: what it billed is unbilled again, its unpaid receivables go.
CREATE PROCEDURE StatementDelete(IN p_StatementID INT)
BEGIN
    DELETE FROM accounting.StatementMotorPool WHERE StatementID = p_StatementID;
    DELETE r FROM accounting.Receivable r
     WHERE r.StatementID = p_StatementID
       AND NOT EXISTS (SELECT 1 FROM accounting.ReceivablePayment p WHERE p.ReceivableID = r.ReceivableID);
    UPDATE accounting.Adjustment SET IsBilled = 0, StatementID = NULL WHERE StatementID = p_StatementID;
    DELETE FROM accounting.Statement WHERE StatementID = p_StatementID;
END //

-- ---------------------------------------------------------------------------------------------
-- Motor pool billing (MotorPoolBilling, MotorPoolBillingList)
-- ---------------------------------------------------------------------------------------------

-- Bills one reservation on a statement.
CREATE PROCEDURE MotorPoolStatementProcess(
    IN p_StatementType VARCHAR(50), IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_ReservationID INT, IN p_ReservationNumber BIGINT,
    IN p_ReservationOrganization VARCHAR(50), IN p_ReservationAssetID INT, IN p_ReservationAccountID INT,
    IN p_ReservationAccountNumber VARCHAR(100), IN p_ReservationAdjustmentID INT, IN p_ReservationDepartmentID INT,
    IN p_ReservationModifiedDateTime DATETIME, IN p_ReservationTotalCharge DECIMAL(18,2), IN p_ReservationInDate DATETIME,
    IN p_ReservationAdjustmentReason VARCHAR(512), IN p_ReservationStatusID INT, IN p_ReservationTotalTaxCharge DECIMAL(18,2),
    IN p_ReservationTotalOtherCharge DECIMAL(18,2), IN p_ReservationModifiedUserID INT, IN p_StatementID INT)
BEGIN
    INSERT INTO accounting.StatementMotorPool (StatementID, ReservationID, ReservationNumber, Organization, AssetID, AccountID, AccountNumber,
                                               AdjustmentID, AdjustmentReason, DepartmentID, ReservationStatusID, InDate, TotalCharge,
                                               TotalTaxCharge, TotalOtherCharge, ReservationModifiedDate, ModifiedUserID)
    VALUES (p_StatementID, p_ReservationID, p_ReservationNumber, p_ReservationOrganization, p_ReservationAssetID, p_ReservationAccountID,
            p_ReservationAccountNumber, p_ReservationAdjustmentID, p_ReservationAdjustmentReason, p_ReservationDepartmentID,
            p_ReservationStatusID, p_ReservationInDate, COALESCE(p_ReservationTotalCharge, 0), COALESCE(p_ReservationTotalTaxCharge, 0),
            COALESCE(p_ReservationTotalOtherCharge, 0), p_ReservationModifiedDateTime, COALESCE(p_ReservationModifiedUserID, 0));
END //

-- Totals a statement again with the motor pool reservations billed on it: one row.
CREATE PROCEDURE MotorPoolStatementUpdate(IN StatementID INT)
BEGIN
    UPDATE accounting.Statement s
       SET s.TotalLineItems = (SELECT COUNT(*) FROM accounting.Adjustment a WHERE a.StatementID = s.StatementID)
                            + (SELECT COUNT(*) FROM accounting.StatementMotorPool m WHERE m.StatementID = s.StatementID),
           s.TotalAmount = (SELECT COALESCE(SUM(a.Amount), 0) FROM accounting.Adjustment a WHERE a.StatementID = s.StatementID)
                         + (SELECT COALESCE(SUM(m.TotalCharge + m.TotalTaxCharge + m.TotalOtherCharge), 0)
                              FROM accounting.StatementMotorPool m WHERE m.StatementID = s.StatementID),
           s.BillableAmount = (SELECT COALESCE(SUM(a.Amount), 0) FROM accounting.Adjustment a WHERE a.StatementID = s.StatementID)
                            + (SELECT COALESCE(SUM(m.TotalCharge + m.TotalTaxCharge + m.TotalOtherCharge), 0)
                                 FROM accounting.StatementMotorPool m WHERE m.StatementID = s.StatementID)
     WHERE s.StatementID = StatementID;
END //

-- ---------------------------------------------------------------------------------------------
-- Receivables and their payments (ReceivableInfo(List), ReceivablePayment, ReceivablePaymentInfo(List))
-- ---------------------------------------------------------------------------------------------

-- A receivable is paid in full once its payments reach its amount.
CREATE PROCEDURE ReceivableGet(IN p_ReceivableID INT, IN p_StatementID INT, IN p_DepartmentID INT)
BEGIN
    SELECT r.ReceivableID, r.StatementID, s.StartDate, s.EndDate, r.DepartmentID, COALESCE(d.Department, '') AS Department,
           COALESCE(d.DepartmentDesc, '') AS DepartmentDesc, NULL AS AccountDesc, NULL AS AccountExpense, NULL AS AccountExpenseCash,
           NULL AS AccountRevenueCash, NULL AS AccountRevenue, r.Amount,
           COALESCE((SELECT SUM(p.PaymentAmount) FROM accounting.ReceivablePayment p WHERE p.ReceivableID = r.ReceivableID), 0) >= r.Amount AS IsPaidInFull,
           r.CreatedDate, r.CreatedUserID, r.ModifiedDate, r.ModifiedUserID
      FROM accounting.Receivable r
      JOIN accounting.Statement s ON s.StatementID = r.StatementID
      LEFT JOIN faster.TLDepartment d ON d.DepartmentID = r.DepartmentID
     WHERE (p_ReceivableID IS NULL OR r.ReceivableID = p_ReceivableID)
       AND (p_StatementID IS NULL OR r.StatementID = p_StatementID)
       AND (p_DepartmentID IS NULL OR r.DepartmentID = p_DepartmentID)
     ORDER BY r.StatementID, d.Department;
END //

CREATE PROCEDURE ReceivablePaymentGet(IN p_ReceivablePaymentID INT, IN p_ReceivableID INT)
BEGIN
    SELECT p.ReceivablePaymentID, p.ReceivableID, p.PaymentMethodID, COALESCE(m.PaymentMethod, '') AS PaymentMethod,
           p.PaymentAmount, p.Reference, p.CreatedDate, p.CreatedUserID, p.ModifiedDate, p.ModifiedUserID
      FROM accounting.ReceivablePayment p
      LEFT JOIN faster.TLPaymentMethod m ON m.PaymentMethodID = p.PaymentMethodID
     WHERE (p_ReceivablePaymentID IS NULL OR p.ReceivablePaymentID = p_ReceivablePaymentID)
       AND (p_ReceivableID IS NULL OR p.ReceivableID = p_ReceivableID)
     ORDER BY p.ReceivablePaymentID;
END //

CREATE PROCEDURE ReceivablePaymentInsert(
    IN p_PaymentMethodID INT, IN p_PaymentAmount DECIMAL(18,2), IN p_Reference VARCHAR(60), IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, IN p_ReceivableID INT, OUT p_ReceivablePaymentID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.ReceivablePayment (ReceivableID, PaymentMethodID, PaymentAmount, Reference,
                                              CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_ReceivableID, p_PaymentMethodID, p_PaymentAmount, p_Reference, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_ReceivablePaymentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ReceivablePaymentUpdate(
    IN p_PaymentMethodID INT, IN p_PaymentAmount DECIMAL(18,2), IN p_Reference VARCHAR(60), IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, IN p_ReceivablePaymentID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.ReceivablePayment
       SET PaymentMethodID = p_PaymentMethodID, PaymentAmount = p_PaymentAmount, Reference = p_Reference,
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ReceivablePaymentID = p_ReceivablePaymentID;
END //

CREATE PROCEDURE ReceivablePaymentDelete(IN p_ReceivablePaymentID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM accounting.ReceivablePayment WHERE ReceivablePaymentID = p_ReceivablePaymentID;
END //

-- ---------------------------------------------------------------------------------------------
-- Vendor credits (Credit, CreditInfo, CreditInfoList)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE CreditGet(IN p_CreditID INT, IN p_InvoiceID INT)
BEGIN
    SELECT CreditID, InvoiceID, PurchaseOrderAccountID, CreditCardAccountID, AllowanceBudgetID, EstimatedCredit, ActualCredit,
           InventoryAllowance, Part, Core, Tax, Other, Shipping, Comment, StatementID,
           CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID
      FROM accounting.Credit
     WHERE (p_CreditID IS NULL OR CreditID = p_CreditID)
       AND (p_InvoiceID IS NULL OR InvoiceID = p_InvoiceID)
     ORDER BY CreditID;
END //

CREATE PROCEDURE CreditInsert(
    IN p_InvoiceID INT, IN p_PurchaseOrderAccountID INT, IN p_CreditCardAccountID INT, IN p_AllowanceBudgetID INT,
    IN p_EstimatedCredit DECIMAL(18,2), IN p_ActualCredit DECIMAL(18,2), IN p_InventoryAllowance DECIMAL(18,2), IN p_Part DECIMAL(18,2),
    IN p_Core DECIMAL(18,2), IN p_Tax DECIMAL(18,2), IN p_Other DECIMAL(18,2), IN p_Shipping DECIMAL(18,2), IN p_Comment VARCHAR(256),
    IN p_StatementID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(255),
    OUT p_CreditID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.Credit (InvoiceID, PurchaseOrderAccountID, CreditCardAccountID, AllowanceBudgetID, EstimatedCredit, ActualCredit,
                                   InventoryAllowance, Part, Core, Tax, Other, Shipping, Comment, StatementID,
                                   CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_InvoiceID, p_PurchaseOrderAccountID, p_CreditCardAccountID, p_AllowanceBudgetID, p_EstimatedCredit, p_ActualCredit,
            p_InventoryAllowance, p_Part, p_Core, p_Tax, p_Other, p_Shipping, p_Comment, p_StatementID,
            p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_CreditID = LAST_INSERT_ID();
END //

CREATE PROCEDURE CreditUpdate(
    IN p_CreditID INT, IN p_InvoiceID INT, IN p_PurchaseOrderAccountID INT, IN p_CreditCardAccountID INT, IN p_AllowanceBudgetID INT,
    IN p_EstimatedCredit DECIMAL(18,2), IN p_ActualCredit DECIMAL(18,2), IN p_InventoryAllowance DECIMAL(18,2), IN p_Part DECIMAL(18,2),
    IN p_Core DECIMAL(18,2), IN p_Tax DECIMAL(18,2), IN p_Other DECIMAL(18,2), IN p_Shipping DECIMAL(18,2), IN p_Comment VARCHAR(256),
    IN p_StatementID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.Credit
       SET InvoiceID = p_InvoiceID, PurchaseOrderAccountID = p_PurchaseOrderAccountID, CreditCardAccountID = p_CreditCardAccountID,
           AllowanceBudgetID = p_AllowanceBudgetID, EstimatedCredit = p_EstimatedCredit, ActualCredit = p_ActualCredit,
           InventoryAllowance = p_InventoryAllowance, Part = p_Part, Core = p_Core, Tax = p_Tax, Other = p_Other, Shipping = p_Shipping,
           Comment = p_Comment, StatementID = p_StatementID, ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE CreditID = p_CreditID;
END //

CREATE PROCEDURE CreditDelete(IN p_CreditID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM accounting.Credit WHERE CreditID = p_CreditID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Manual invoices: an invoice entered by hand, charged to a purchase order or card budget line
-- (ManualInvoice, ManualInvoiceInfo(List))
-- ---------------------------------------------------------------------------------------------

USE faster;

CREATE TABLE IF NOT EXISTS TLManualInvoiceType (
    ManualInvoiceTypeID INT NOT NULL PRIMARY KEY,
    ManualInvoiceTypeDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

INSERT IGNORE INTO TLManualInvoiceType (ManualInvoiceTypeID, ManualInvoiceTypeDesc) VALUES (1, 'Parts'), (2, 'Services');

USE inventory;

CREATE TABLE ManualInvoice (
    ManualInvoiceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    InvoiceID INT NOT NULL,
    ManualInvoiceTypeID INT NOT NULL,
    Qty INT NULL,
    DocumentID INT NULL,
    AdjustmentID INT NULL,
    PurchaseOrderAccountID INT NULL,
    CreditCardAccountID INT NULL,
    Comments VARCHAR(1000) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_ManualInvoice_Invoice FOREIGN KEY (InvoiceID) REFERENCES Invoice (InvoiceID)
);

DELIMITER //

-- By ID, by invoice, or by budget line, with the invoice and its order or card.
CREATE PROCEDURE ManualInvoiceGet(IN p_ManualInvoiceID INT, IN p_InvoiceID INT, IN p_PurchaseOrderAccountID INT, IN p_CreditCardAccountID INT)
BEGIN
    SELECT m.ManualInvoiceID, m.InvoiceID, m.ManualInvoiceTypeID, COALESCE(t.ManualInvoiceTypeDesc, '') AS ManualInvoiceTypeDesc, m.Qty,
           m.DocumentID, m.AdjustmentID, m.PurchaseOrderAccountID, m.CreditCardAccountID, COALESCE(m.Comments, '') AS Comments,
           i.InvoiceNumber, i.VendorID, i.PurchaseOrderID, po.PurchaseOrderNumber, i.CreditCardID, cc.LastFourDigits, cc.CardHolderName,
           i.OrderReceiveStatusID, COALESCE(rs.OrderReceiveStatus, '') AS OrderReceiveStatus, COALESCE(i.TotalAmount, 0) AS TotalAmount,
           i.InvoiceDate, i.ReceiveDate, i.InvoiceType,
           m.CreatedDate, m.CreatedUserID, m.ModifiedDate, m.ModifiedUserID
      FROM inventory.ManualInvoice m
      JOIN inventory.Invoice i ON i.InvoiceID = m.InvoiceID
      LEFT JOIN faster.TLManualInvoiceType t ON t.ManualInvoiceTypeID = m.ManualInvoiceTypeID
      LEFT JOIN faster.IXLATOOrderReceiveStatus rs ON rs.OrderReceiveStatusID = i.OrderReceiveStatusID
      LEFT JOIN vendor.VendorPurchaseOrder po ON po.PurchaseOrderID = i.PurchaseOrderID
      LEFT JOIN accounting.CreditCard cc ON cc.CreditCardID = i.CreditCardID
     WHERE (p_ManualInvoiceID IS NULL OR m.ManualInvoiceID = p_ManualInvoiceID)
       AND (p_InvoiceID IS NULL OR m.InvoiceID = p_InvoiceID)
       AND (p_PurchaseOrderAccountID IS NULL OR m.PurchaseOrderAccountID = p_PurchaseOrderAccountID)
       AND (p_CreditCardAccountID IS NULL OR m.CreditCardAccountID = p_CreditCardAccountID)
     ORDER BY m.ManualInvoiceID;
END //

CREATE PROCEDURE ManualInvoiceInsert(
    IN p_InvoiceID INT, IN p_ManualInvoiceTypeID INT, IN p_Qty INT, IN p_Comments VARCHAR(1000), IN p_DocumentID INT, IN p_AdjustmentID INT,
    IN p_PurchaseOrderAccountID INT, IN p_CreditCardAccountID INT, OUT p_ModifiedDate DATETIME, IN p_CreatedUserID INT,
    IN p_ModifiedUserID INT, OUT p_CreatedDate DATETIME, OUT p_ManualInvoiceID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.ManualInvoice (InvoiceID, ManualInvoiceTypeID, Qty, DocumentID, AdjustmentID, PurchaseOrderAccountID,
                                         CreditCardAccountID, Comments, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_InvoiceID, p_ManualInvoiceTypeID, p_Qty, p_DocumentID, p_AdjustmentID, p_PurchaseOrderAccountID,
            p_CreditCardAccountID, p_Comments, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_ManualInvoiceID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ManualInvoiceUpdate(
    IN p_InvoiceID INT, IN p_ManualInvoiceTypeID INT, IN p_Qty INT, IN p_Comments VARCHAR(1000), IN p_DocumentID INT, IN p_AdjustmentID INT,
    IN p_PurchaseOrderAccountID INT, IN p_CreditCardAccountID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_ManualInvoiceID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.ManualInvoice
       SET InvoiceID = p_InvoiceID, ManualInvoiceTypeID = p_ManualInvoiceTypeID, Qty = p_Qty, Comments = p_Comments,
           DocumentID = p_DocumentID, AdjustmentID = p_AdjustmentID, PurchaseOrderAccountID = p_PurchaseOrderAccountID,
           CreditCardAccountID = p_CreditCardAccountID, ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ManualInvoiceID = p_ManualInvoiceID;
END //

CREATE PROCEDURE ManualInvoiceDelete(IN p_ManualInvoiceID INT)
BEGIN
    DELETE FROM inventory.ManualInvoice WHERE ManualInvoiceID = p_ManualInvoiceID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Inventory snapshots: the parts on hand and what they are worth at a moment, all parts and the
-- active ones (ProcessInventorySnapshot, InventorySnapshotInfo(List)); the snapshot type names
-- the procedure that takes it (IXLATOSnapshotTypeInfo).
-- ---------------------------------------------------------------------------------------------

USE faster;

CREATE TABLE IF NOT EXISTS IXLATOSnapshotType (
    SnapshotType VARCHAR(50) NOT NULL PRIMARY KEY,
    SnapshotTypeDesc VARCHAR(100) NOT NULL,
    SnapshotProcedure VARCHAR(128) NOT NULL
);

INSERT IGNORE INTO IXLATOSnapshotType (SnapshotType, SnapshotTypeDesc, SnapshotProcedure) VALUES
    ('Inventory', 'Inventory', 'Accounting.InventorySnapshotProcess');

DELIMITER //

CREATE PROCEDURE IXLATOSnapshotTypeGet(IN p_SnapshotType VARCHAR(50))
BEGIN
    SELECT SnapshotType, SnapshotTypeDesc, SnapshotProcedure
      FROM faster.IXLATOSnapshotType
     WHERE p_SnapshotType IS NULL OR SnapshotType = p_SnapshotType
     ORDER BY SnapshotType;
END //

DELIMITER ;

USE accounting;

CREATE TABLE InventorySnapshot (
    InventorySnapshotID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    SnapshotType VARCHAR(50) NOT NULL,
    SnapshotFrom VARCHAR(50) NOT NULL,
    ActiveLineItems INT NOT NULL,
    ActiveValuation DECIMAL(18,4) NOT NULL,
    AllLineItems INT NOT NULL,
    AllValuation DECIMAL(18,4) NOT NULL,
    CreatedUserID INT NULL,
    CreatedDate DATETIME NOT NULL
);

DELIMITER //

CREATE PROCEDURE InventorySnapshotGet(IN p_InventorySnapshotID INT)
BEGIN
    SELECT InventorySnapshotID, SnapshotType, SnapshotFrom, ActiveLineItems, ActiveValuation, AllLineItems, AllValuation,
           CreatedUserID, CreatedDate
      FROM accounting.InventorySnapshot
     WHERE p_InventorySnapshotID IS NULL OR InventorySnapshotID = p_InventorySnapshotID
     ORDER BY InventorySnapshotID DESC;
END //

-- Counts the parts and values their stock on hand (the cost layers still in stock): one row.
CREATE PROCEDURE InventorySnapshotProcess(IN SnapshotFrom VARCHAR(50), IN UserID INT)
BEGIN
    INSERT INTO accounting.InventorySnapshot (SnapshotType, SnapshotFrom, ActiveLineItems, ActiveValuation, AllLineItems, AllValuation,
                                              CreatedUserID, CreatedDate)
    SELECT 'Inventory', SnapshotFrom,
           COALESCE(SUM(p.PartStatus = 'A'), 0), COALESCE(SUM(CASE WHEN p.PartStatus = 'A' THEN v.Value ELSE 0 END), 0),
           COUNT(*), COALESCE(SUM(v.Value), 0), UserID, UTC_TIMESTAMP()
      FROM inventory.Part p
      LEFT JOIN (SELECT t.PartID, SUM(t.QtyLeft * (t.UnitCost + t.Shipping + t.TaxCost)) AS Value
                   FROM inventory.`Transaction` t
                  WHERE t.InOutStatus = 1 AND t.QtyLeft > 0
                  GROUP BY t.PartID) v ON v.PartID = p.PartID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Vehicle equivalency (VEU) analysis schedule: one settings row and the people it mails
-- (VeuAnalysisSchedule, VeuEmailNotification(List))
-- ---------------------------------------------------------------------------------------------

CREATE TABLE VeuAnalysisSettings (
    VeuAnalysisSettingsID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VeuBasedOn VARCHAR(50) NOT NULL,
    IncludeClosedDisposedAssets BOOLEAN NOT NULL DEFAULT 0,
    NextRunDateTime DATETIME NOT NULL,
    EmailFrom VARCHAR(255) NULL,
    CreatedUserId INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL
);

CREATE TABLE VeuEmailNotification (
    VeuEmailNotificationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PersonID INT NOT NULL
);

DELIMITER //

-- The settings (none until first saved), then the people notified.
CREATE PROCEDURE VeuAnalysisSettingsGet()
BEGIN
    SELECT s.VeuAnalysisSettingsID, s.VeuBasedOn, s.IncludeClosedDisposedAssets, s.NextRunDateTime, COALESCE(s.EmailFrom, '') AS EmailFrom,
           s.CreatedDate, s.CreatedUserId, s.ModifiedDate, s.ModifiedUserID, COALESCE(u.UserName, '') AS UserName
      FROM accounting.VeuAnalysisSettings s
      LEFT JOIN security.Users u ON u.UserID = COALESCE(NULLIF(s.ModifiedUserID, 0), s.CreatedUserId)
     ORDER BY s.VeuAnalysisSettingsID
     LIMIT 1;
    CALL accounting.VeuEmailNotificationListGetAll();
END //

CREATE PROCEDURE VeuAnalysisSettingsInsert(
    IN p_VeuBasedOn VARCHAR(50), IN p_IncludeClosedDisposedAssets BOOLEAN, IN p_NextRunDateTime DATETIME, IN p_EmailFrom VARCHAR(255),
    OUT p_VeuAnalysisSettingsID INT, IN p_CreatedUserId INT)
BEGIN
    INSERT INTO accounting.VeuAnalysisSettings (VeuBasedOn, IncludeClosedDisposedAssets, NextRunDateTime, EmailFrom,
                                                CreatedUserId, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VeuBasedOn, COALESCE(p_IncludeClosedDisposedAssets, 0), p_NextRunDateTime, p_EmailFrom,
            p_CreatedUserId, UTC_TIMESTAMP(), p_CreatedUserId, UTC_TIMESTAMP());
    SET p_VeuAnalysisSettingsID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VeuAnalysisSettingsUpdate(
    IN p_VeuBasedOn VARCHAR(50), IN p_IncludeClosedDisposedAssets BOOLEAN, IN p_NextRunDateTime DATETIME, IN p_EmailFrom VARCHAR(255),
    IN p_VeuAnalysisSettingsID INT, IN p_ModifiedUserID INT)
BEGIN
    UPDATE accounting.VeuAnalysisSettings
       SET VeuBasedOn = p_VeuBasedOn, IncludeClosedDisposedAssets = COALESCE(p_IncludeClosedDisposedAssets, 0),
           NextRunDateTime = p_NextRunDateTime, EmailFrom = p_EmailFrom, ModifiedUserID = p_ModifiedUserID, ModifiedDate = UTC_TIMESTAMP()
     WHERE VeuAnalysisSettingsID = p_VeuAnalysisSettingsID;
END //

CREATE PROCEDURE VeuAnalysisSettingsDelete()
BEGIN
    DELETE FROM accounting.VeuAnalysisSettings;
END //

CREATE PROCEDURE VeuEmailNotificationListGetAll()
BEGIN
    SELECT n.VeuEmailNotificationID, n.PersonID, TRIM(CONCAT(COALESCE(p.FirstName, ''), ' ', COALESCE(p.LastName, ''))) AS FullName,
           COALESCE(p.Email, '') AS Email
      FROM accounting.VeuEmailNotification n
      LEFT JOIN faster.Person p ON p.PersonID = n.PersonID
     ORDER BY FullName, n.VeuEmailNotificationID;
END //

CREATE PROCEDURE VeuEmailNotificationListGet(IN p_VeuEmailNotificationID INT)
BEGIN
    SELECT VeuEmailNotificationID, PersonID FROM accounting.VeuEmailNotification WHERE VeuEmailNotificationID = p_VeuEmailNotificationID;
END //

CREATE PROCEDURE VeuEmailNotificationListInsert(IN p_PersonID INT)
BEGIN
    INSERT INTO accounting.VeuEmailNotification (PersonID) VALUES (p_PersonID);
END //

CREATE PROCEDURE VeuEmailNotificationListDelete(IN p_VeuEmailNotificationID INT)
BEGIN
    DELETE FROM accounting.VeuEmailNotification WHERE VeuEmailNotificationID = p_VeuEmailNotificationID;
END //

DELIMITER ;
