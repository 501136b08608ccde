-- Billing: the billing types of each organization with their charge type (Billing,
-- BillingInfo(List)), and billing statements (ProcessBilling, ProcessStatement, StatementInfo(List)):
-- a statement run bills the adjustments not yet billed that were made within its range and, when
-- receivables are posted, posts what each department owes as a receivable (ReceivableInfo(List)),
-- paid by receivable payments (ReceivablePayment). Vendor credits on invoices (Credit, CreditInfo(List)).
-- The code tables these read (billing type, payment method; the account charge types are made
-- in 90_accounting.sql) are made here when no earlier file has made them.

USE faster;

CREATE TABLE IF NOT EXISTS TLBillingType (
    BillingType VARCHAR(20) NOT NULL PRIMARY KEY,
    BillingTypeDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

INSERT IGNORE INTO TLPaymentMethod (PaymentMethodID, PaymentMethod) VALUES (1, 'Check'), (2, 'Cash'), (3, 'Transfer');
INSERT IGNORE INTO TLBillingType (BillingType, BillingTypeDesc) VALUES
    ('Maintenance', 'Maintenance'), ('Fuel', 'Fuel'), ('MotorPool', 'Motor Pool');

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

-- A receivable is paid in full once its payments reach its amount. Narrowed by statement,
-- department and account number: one of the receivable's accounts (expense, expense cash,
-- revenue cash, revenue) is the number (p_ExactMatch) or holds it; an empty number is no filter.
-- The database builds no account strings for a department, so those accounts are empty and an
-- account number matches none.
CREATE PROCEDURE ReceivableGet(IN p_ReceivableID INT, IN p_StatementID INT, IN p_DepartmentID INT, IN p_AccountNumber VARCHAR(100),
    IN p_ExactMatch BOOLEAN)
BEGIN
    SELECT x.*
      FROM (SELECT r.ReceivableID, r.StatementID, s.StartDate, s.EndDate, r.DepartmentID, COALESCE(d.Department, '') AS Department,
                   COALESCE(d.DepartmentDesc, '') AS DepartmentDesc, CAST(NULL AS CHAR(255)) AS AccountDesc,
                   CAST(NULL AS CHAR(100)) AS AccountExpense, CAST(NULL AS CHAR(100)) AS AccountExpenseCash,
                   CAST(NULL AS CHAR(100)) AS AccountRevenueCash, CAST(NULL AS CHAR(100)) AS AccountRevenue, r.Amount,
                   COALESCE((SELECT SUM(p.PaymentAmount) FROM accounting.ReceivablePayment p WHERE p.ReceivableID = r.ReceivableID), 0) >= r.Amount AS IsPaidInFull,
                   r.CreatedDate, r.CreatedUserID, r.ModifiedDate, r.ModifiedUserID
              FROM accounting.Receivable r
              JOIN accounting.Statement s ON s.StatementID = r.StatementID
              LEFT JOIN faster.TLDepartment d ON d.DepartmentID = r.DepartmentID
             WHERE (p_ReceivableID IS NULL OR r.ReceivableID = p_ReceivableID)
               AND (p_StatementID IS NULL OR r.StatementID = p_StatementID)
               AND (p_DepartmentID IS NULL OR r.DepartmentID = p_DepartmentID)) x
     WHERE p_AccountNumber IS NULL OR p_AccountNumber = ''
        OR (COALESCE(p_ExactMatch, 0) = 1 AND p_AccountNumber IN (x.AccountExpense, x.AccountExpenseCash, x.AccountRevenueCash, x.AccountRevenue))
        OR (COALESCE(p_ExactMatch, 0) = 0 AND (x.AccountExpense LIKE CONCAT('%', p_AccountNumber, '%')
                                              OR x.AccountExpenseCash LIKE CONCAT('%', p_AccountNumber, '%')
                                              OR x.AccountRevenueCash LIKE CONCAT('%', p_AccountNumber, '%')
                                              OR x.AccountRevenue LIKE CONCAT('%', p_AccountNumber, '%')))
     ORDER BY x.StatementID, x.Department;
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
      LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = i.PurchaseOrderID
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

CREATE PROCEDURE VeuEmailNotificationListInsert(IN p_PersonID INT, OUT p_VeuEmailNotificationID INT)
BEGIN
    INSERT INTO accounting.VeuEmailNotification (PersonID) VALUES (p_PersonID);
    SET p_VeuEmailNotificationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VeuEmailNotificationListDelete(IN p_VeuEmailNotificationID INT)
BEGIN
    DELETE FROM accounting.VeuEmailNotification WHERE VeuEmailNotificationID = p_VeuEmailNotificationID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Payables to pick from (PayableInvoiceVendorsInfoList, PayableInvoiceNumberInfoList,
-- PayableInvoiceTypeInfoList): the parts invoices and the sublets, paid once a payment run
-- (Payable) carries them. Paid on a card is method 3, else on a purchase order, 4
-- (FASTER.Application.Common.PaymentType); the account is the budget line's.
-- ---------------------------------------------------------------------------------------------

DELIMITER //

CREATE VIEW PayableInvoiceRow AS
SELECT 'Parts' AS RecordType, i.InvoiceID AS SourceID, i.VendorID, v.VendorName AS Vendor, i.InvoiceNumber, i.InvoiceType,
       COALESCE(i.TotalAmount, 0) AS InvoiceAmount, i.InvoiceDate,
       CASE WHEN i.CreditCardID IS NOT NULL THEN 3 ELSE 4 END AS PaymentMethodID,
       CASE WHEN i.CreditCardID IS NOT NULL THEN 'Credit Card' ELSE 'Purchase Order' END AS PaymentMethod,
       COALESCE((SELECT b.AccountID FROM inventory.ManualInvoice m
                   JOIN vendor.PurchaseOrderAccount pa ON pa.PurchaseOrderAccountID = m.PurchaseOrderAccountID
                   JOIN accounting.Budget b ON b.BudgetID = pa.BudgetID
                  WHERE m.InvoiceID = i.InvoiceID ORDER BY m.ManualInvoiceID LIMIT 1),
                (SELECT b.AccountID FROM inventory.ManualInvoice m
                   JOIN accounting.CreditCardAccount ca ON ca.CreditCardAccountID = m.CreditCardAccountID
                   JOIN accounting.Budget b ON b.BudgetID = ca.BudgetID
                  WHERE m.InvoiceID = i.InvoiceID ORDER BY m.ManualInvoiceID LIMIT 1),
                (SELECT b.AccountID FROM vendor.PurchaseOrderAccount pa JOIN accounting.Budget b ON b.BudgetID = pa.BudgetID
                  WHERE pa.PurchaseOrderID = i.PurchaseOrderID AND pa.IsObsolete = 0
                  ORDER BY pa.IsDefault DESC, pa.PurchaseOrderAccountID LIMIT 1),
                (SELECT b.AccountID FROM accounting.CreditCardAccount ca JOIN accounting.Budget b ON b.BudgetID = ca.BudgetID
                  WHERE ca.CreditCardID = i.CreditCardID AND ca.IsObsolete = 0
                  ORDER BY ca.IsDefault DESC, ca.CreditCardAccountID LIMIT 1)) AS AccountID,
       i.PayableID, p.CreatedDate AS PaidDate
  FROM inventory.Invoice i
  JOIN vendor.Vendors v ON v.VendorID = i.VendorID
  LEFT JOIN accounting.Payable p ON p.PayableID = i.PayableID
 WHERE i.InvoiceNumber IS NOT NULL
UNION ALL
SELECT 'Sublet', s.SubletID, s.VenderID, v.VendorName, s.InvoiceNumber, 'Sublet', s.SubTotalCost + s.TaxCost,
       COALESCE(s.ReturnDate, s.DeliveredDate),
       CASE WHEN s.CreditCardID IS NOT NULL THEN 3 ELSE 4 END,
       CASE WHEN s.CreditCardID IS NOT NULL THEN 'Credit Card' ELSE 'Purchase Order' END,
       COALESCE((SELECT b.AccountID FROM vendor.PurchaseOrderAccount pa JOIN accounting.Budget b ON b.BudgetID = pa.BudgetID
                  WHERE pa.PurchaseOrderAccountID = s.PurchaseOrderAccountID),
                (SELECT b.AccountID FROM accounting.CreditCardAccount ca JOIN accounting.Budget b ON b.BudgetID = ca.BudgetID
                  WHERE ca.CreditCardAccountID = s.CreditCardAccountID)),
       s.PayableID, p.CreatedDate
  FROM maint.Sublet s
  JOIN vendor.Vendors v ON v.VendorID = s.VenderID
  LEFT JOIN accounting.Payable p ON p.PayableID = s.PayableID
 WHERE s.IsObsolete = 0 AND s.InvoiceNumber IS NOT NULL AND s.InvoiceNumber <> '' //

-- The payables of the search: unpaid or paid, by vendor, invoice number (exactly, or holding it),
-- account, date (invoiced, or paid for paid ones), payment run and payment method (by name or
-- number). Every filter left NULL is no filter. Filled into a temporary table the readers share.
CREATE PROCEDURE PayableInvoiceSearch(
    IN p_IsPaid BOOLEAN, IN p_ExactMatch BOOLEAN, IN p_VendorID INT, IN p_InvoiceNumber VARCHAR(50), IN p_AccountID INT,
    IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_PayableID INT, IN p_PaymentMethod VARCHAR(50))
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpPayableInvoice;
    CREATE TEMPORARY TABLE tmpPayableInvoice AS
    SELECT r.*, a.Number AS AccountNumber
      FROM accounting.PayableInvoiceRow r
      LEFT JOIN accounting.Account a ON a.AccountID = r.AccountID
     WHERE (CASE WHEN p_IsPaid THEN r.PayableID IS NOT NULL ELSE r.PayableID IS NULL END)
       AND (p_VendorID IS NULL OR r.VendorID = p_VendorID)
       AND (p_InvoiceNumber IS NULL
            OR (COALESCE(p_ExactMatch, 1) = 1 AND r.InvoiceNumber = p_InvoiceNumber)
            OR (COALESCE(p_ExactMatch, 1) = 0 AND r.InvoiceNumber LIKE CONCAT('%', p_InvoiceNumber, '%')))
       AND (p_AccountID IS NULL OR r.AccountID = p_AccountID)
       AND (p_StartDate IS NULL OR (CASE WHEN p_IsPaid THEN r.PaidDate ELSE r.InvoiceDate END) >= p_StartDate)
       AND (p_EndDate IS NULL OR (CASE WHEN p_IsPaid THEN r.PaidDate ELSE r.InvoiceDate END) < DATE_ADD(p_EndDate, INTERVAL 1 DAY))
       AND (p_PayableID IS NULL OR r.PayableID = p_PayableID)
       AND (p_PaymentMethod IS NULL OR r.PaymentMethod = p_PaymentMethod OR CAST(r.PaymentMethodID AS CHAR) = p_PaymentMethod);
END //

-- The vendors with payables of the search, per vendor and kind (parts or sublet), with their total.
CREATE PROCEDURE PayableUnpaidInvoiceVendorsGet(
    IN p_ExactMatch BOOLEAN, IN p_VendorID INT, IN p_InvoiceNumber VARCHAR(50), IN p_AccountID INT, IN p_StartDate DATETIME,
    IN p_EndDate DATETIME)
BEGIN
    CALL accounting.PayableInvoiceSearch(0, p_ExactMatch, p_VendorID, p_InvoiceNumber, p_AccountID, p_StartDate, p_EndDate, NULL, NULL);
    SELECT Vendor, VendorID, SUM(InvoiceAmount) AS InvoiceAmount, RecordType
      FROM tmpPayableInvoice GROUP BY VendorID, Vendor, RecordType ORDER BY Vendor, RecordType;
    DROP TEMPORARY TABLE tmpPayableInvoice;
END //

CREATE PROCEDURE PayablePaidInvoiceVendorsGet(
    IN p_ExactMatch BOOLEAN, IN p_VendorID INT, IN p_InvoiceNumber VARCHAR(50), IN p_AccountID INT, IN p_StartDate DATETIME,
    IN p_EndDate DATETIME, IN p_PayableID INT)
BEGIN
    CALL accounting.PayableInvoiceSearch(1, p_ExactMatch, p_VendorID, p_InvoiceNumber, p_AccountID, p_StartDate, p_EndDate, p_PayableID, NULL);
    SELECT Vendor, VendorID, SUM(InvoiceAmount) AS InvoiceAmount, RecordType
      FROM tmpPayableInvoice GROUP BY VendorID, Vendor, RecordType ORDER BY Vendor, RecordType;
    DROP TEMPORARY TABLE tmpPayableInvoice;
END //

-- Every vendor with unpaid (or paid) payables, per kind, with their total.
CREATE PROCEDURE VendorPayableUnpaidInvoiceGet()
BEGIN
    CALL accounting.PayableUnpaidInvoiceVendorsGet(NULL, NULL, NULL, NULL, NULL, NULL);
END //

CREATE PROCEDURE VendorPayablePaidInvoicesGet()
BEGIN
    CALL accounting.PayablePaidInvoiceVendorsGet(NULL, NULL, NULL, NULL, NULL, NULL, NULL);
END //

-- The invoice numbers of the search, per vendor and payment method, with their total.
CREATE PROCEDURE PayableUnpaidInvoiceNumberGet(
    IN p_ExactMatch BOOLEAN, IN p_VendorID INT, IN p_InvoiceNumber VARCHAR(50), IN p_AccountID INT, IN p_StartDate DATETIME,
    IN p_EndDate DATETIME)
BEGIN
    CALL accounting.PayableInvoiceSearch(0, p_ExactMatch, p_VendorID, p_InvoiceNumber, p_AccountID, p_StartDate, p_EndDate, NULL, NULL);
    SELECT VendorID, InvoiceNumber, PaymentMethod, PaymentMethodID, SUM(InvoiceAmount) AS InvoiceAmount, MIN(InvoiceDate) AS InvoiceDate
      FROM tmpPayableInvoice GROUP BY VendorID, InvoiceNumber, PaymentMethod, PaymentMethodID ORDER BY InvoiceNumber;
    DROP TEMPORARY TABLE tmpPayableInvoice;
END //

-- The same for paid invoice numbers, per payment run, with the day it paid them.
CREATE PROCEDURE PayablePaidInvoiceNumberGet(
    IN p_ExactMatch BOOLEAN, IN p_VendorID INT, IN p_InvoiceNumber VARCHAR(50), IN p_AccountID INT, IN p_StartDate DATETIME,
    IN p_EndDate DATETIME, IN p_PayableID INT)
BEGIN
    CALL accounting.PayableInvoiceSearch(1, p_ExactMatch, p_VendorID, p_InvoiceNumber, p_AccountID, p_StartDate, p_EndDate, p_PayableID, NULL);
    SELECT VendorID, InvoiceNumber, PaymentMethod, PaymentMethodID, SUM(InvoiceAmount) AS InvoiceAmount, MIN(InvoiceDate) AS InvoiceDate,
           PayableID, MAX(PaidDate) AS PaidDate
      FROM tmpPayableInvoice GROUP BY VendorID, InvoiceNumber, PaymentMethod, PaymentMethodID, PayableID ORDER BY InvoiceNumber;
    DROP TEMPORARY TABLE tmpPayableInvoice;
END //

-- An invoice number's amounts per invoice type and account.
CREATE PROCEDURE PayableUnpaidInvoiceTypeGet(
    IN p_ExactMatch BOOLEAN, IN p_VendorID INT, IN p_InvoiceNumber VARCHAR(50), IN p_AccountID INT, IN p_StartDate DATETIME,
    IN p_EndDate DATETIME, IN p_PaymentMethod VARCHAR(50))
BEGIN
    CALL accounting.PayableInvoiceSearch(0, p_ExactMatch, p_VendorID, p_InvoiceNumber, p_AccountID, p_StartDate, p_EndDate, NULL, p_PaymentMethod);
    SELECT InvoiceNumber, SUM(InvoiceAmount) AS InvoiceAmount, InvoiceType, COALESCE(AccountNumber, '') AS AccountNumber, AccountID, PaymentMethod
      FROM tmpPayableInvoice GROUP BY InvoiceNumber, InvoiceType, AccountID, AccountNumber, PaymentMethod ORDER BY InvoiceNumber, InvoiceType;
    DROP TEMPORARY TABLE tmpPayableInvoice;
END //

CREATE PROCEDURE PayablePaidInvoiceTypeGet(
    IN p_ExactMatch BOOLEAN, IN p_VendorID INT, IN p_InvoiceNumber VARCHAR(50), IN p_AccountID INT, IN p_StartDate DATETIME,
    IN p_EndDate DATETIME, IN p_PayableID INT, IN p_PaymentMethod VARCHAR(50))
BEGIN
    CALL accounting.PayableInvoiceSearch(1, p_ExactMatch, p_VendorID, p_InvoiceNumber, p_AccountID, p_StartDate, p_EndDate, p_PayableID, p_PaymentMethod);
    SELECT InvoiceNumber, SUM(InvoiceAmount) AS InvoiceAmount, InvoiceType, COALESCE(AccountNumber, '') AS AccountNumber, AccountID, PaymentMethod
      FROM tmpPayableInvoice GROUP BY InvoiceNumber, InvoiceType, AccountID, AccountNumber, PaymentMethod ORDER BY InvoiceNumber, InvoiceType;
    DROP TEMPORARY TABLE tmpPayableInvoice;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Statement lines (AccountingStatementInfoList, AccountingStatementSummaryInfo,
-- BussinessInfoHelper.GetLastStatementID): what a statement billed, one line per labor entry,
-- parts issue, other cost, fuel transaction, adjustment and motor pool reservation carrying its
-- StatementID. A line is billable when its document and entry are in use, its repair is billable
-- and its document's bill code bills that kind of cost.
-- ---------------------------------------------------------------------------------------------

DELIMITER //

-- The newest statement not taken back (0 when there is none).
CREATE PROCEDURE LastStatementIDGet()
BEGIN
    SELECT COALESCE(MAX(StatementID), 0) AS StatementID FROM accounting.Statement WHERE RemovedDate IS NULL;
END //

-- Fills tmpStatementLine with the lines of the statement, numbered in statement order.
CREATE PROCEDURE StatementLineFill(IN p_StatementID INT)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpStatementLine;
    CREATE TEMPORARY TABLE tmpStatementLine (
        LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
        SourceID INT NOT NULL, RecordType VARCHAR(20) NOT NULL, DocumentID INT NULL, DocumentDepartmentID INT NULL,
        DocumentNotObsolete INT NOT NULL DEFAULT 1, TransactionRepairBillable INT NOT NULL DEFAULT 1,
        TransactionBillCodeBillable INT NOT NULL DEFAULT 1, TransactionNotObsolete INT NOT NULL DEFAULT 1,
        LineTotalCharge DECIMAL(18,4) NOT NULL DEFAULT 0, LineQuantity DECIMAL(18,4) NOT NULL DEFAULT 0,
        LineUnitCost DECIMAL(18,4) NOT NULL DEFAULT 0, LineMarkup DECIMAL(18,4) NOT NULL DEFAULT 0,
        LineShippingCost DECIMAL(18,4) NOT NULL DEFAULT 0, LineTaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
        LineOtherCost DECIMAL(18,4) NOT NULL DEFAULT 0, LineFuelMarkupValue VARCHAR(50) NULL,
        TransactionModifiedDate DATETIME NULL, TransactionModifiedUserID INT NOT NULL DEFAULT 0, AssetID INT NULL,
        RepairID INT NULL, LaborID INT NULL, PartsIssueID INT NULL, OtherCostID INT NULL, FuelTransactionID INT NULL,
        AdjustmentDocumentID INT NULL, AdjustmentReason VARCHAR(512) NULL, IsBillable BOOLEAN NOT NULL DEFAULT 1);

    INSERT INTO tmpStatementLine (SourceID, RecordType, DocumentID, DocumentDepartmentID, DocumentNotObsolete, TransactionRepairBillable,
                                  TransactionBillCodeBillable, TransactionNotObsolete, LineTotalCharge, LineQuantity, LineUnitCost,
                                  TransactionModifiedDate, TransactionModifiedUserID, AssetID, RepairID, LaborID)
    SELECT l.LaborID, 'Labor', d.DocumentID, d.DepartmentID, NOT d.IsObsolete, r.IsBillable, COALESCE(bc.IsBillLabor, 1), NOT l.IsObsolete,
           l.Hours * l.HourlyRate + l.OvertimeHours * l.HourlyRate * l.OvertimeMultiplier, l.Hours + l.OvertimeHours, l.HourlyRate,
           l.ModifiedDate, l.ModifiedUserID, w.AssetID, r.RepairID, l.LaborID
      FROM maint.Labor l
      JOIN maint.Repair r ON r.RepairID = l.RepairID
      JOIN maint.Document d ON d.DocumentID = r.DocumentID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = d.DocumentID
      LEFT JOIN faster.TLBillCode bc ON bc.BillCode = d.BillCode
     WHERE l.StatementID = p_StatementID
     ORDER BY d.DocumentID, l.LaborID;

    INSERT INTO tmpStatementLine (SourceID, RecordType, DocumentID, DocumentDepartmentID, DocumentNotObsolete, TransactionRepairBillable,
                                  TransactionBillCodeBillable, LineTotalCharge, LineQuantity, LineUnitCost, LineMarkup, LineShippingCost,
                                  LineTaxCost, LineOtherCost, TransactionModifiedDate, TransactionModifiedUserID, AssetID, RepairID, PartsIssueID)
    SELECT i.PartsIssueID, 'Parts', d.DocumentID, d.DepartmentID, NOT d.IsObsolete, COALESCE(r.IsBillable, 1), COALESCE(bc.IsBillPartIssue, 1),
           ((i.Qty - i.ReturnToInventory - i.ReturnToVendor) * i.UnitCost + i.ShippingCost + i.TaxCost
            + COALESCE((SELECT SUM(oc.UnitCost * oc.Qty + oc.TaxCost) FROM maint.PartIssueOtherCharge oc WHERE oc.PartIssueID = i.PartsIssueID), 0))
           * (1 + i.Markup),
           i.Qty - i.ReturnToInventory - i.ReturnToVendor, i.UnitCost, i.Markup, i.ShippingCost, i.TaxCost,
           COALESCE((SELECT SUM(oc.UnitCost * oc.Qty + oc.TaxCost) FROM maint.PartIssueOtherCharge oc WHERE oc.PartIssueID = i.PartsIssueID), 0),
           i.ModifiedDate, i.ModifiedUserID, w.AssetID, i.RepairID, i.PartsIssueID
      FROM maint.PartsIssue i
      JOIN maint.Document d ON d.DocumentID = i.DocumentID
      LEFT JOIN maint.Repair r ON r.RepairID = i.RepairID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = d.DocumentID
      LEFT JOIN faster.TLBillCode bc ON bc.BillCode = d.BillCode
     WHERE i.StatementID = p_StatementID
     ORDER BY d.DocumentID, i.PartsIssueID;

    INSERT INTO tmpStatementLine (SourceID, RecordType, DocumentID, DocumentDepartmentID, DocumentNotObsolete, TransactionBillCodeBillable,
                                  TransactionNotObsolete, LineTotalCharge, LineQuantity, LineUnitCost, LineMarkup, TransactionModifiedDate,
                                  TransactionModifiedUserID, AssetID, OtherCostID)
    SELECT c.OtherCostID, 'Other', d.DocumentID, d.DepartmentID, NOT d.IsObsolete, COALESCE(bc.IsBillMiscellaneous, 1), NOT c.IsObsolete,
           c.Cost * (1 + c.Markup), 1, c.Cost, c.Markup, c.ModifiedDate, c.ModifiedUserID, w.AssetID, c.OtherCostID
      FROM maint.OtherCost c
      JOIN maint.Document d ON d.DocumentID = c.DocumentID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = d.DocumentID
      LEFT JOIN faster.TLBillCode bc ON bc.BillCode = d.BillCode
     WHERE c.StatementID = p_StatementID
     ORDER BY d.DocumentID, c.OtherCostID;

    INSERT INTO tmpStatementLine (SourceID, RecordType, DocumentDepartmentID, LineTotalCharge, LineQuantity, LineUnitCost, LineMarkup,
                                  LineTaxCost, LineFuelMarkupValue, TransactionModifiedDate, TransactionModifiedUserID, AssetID, FuelTransactionID)
    SELECT f.TransactionID, 'Fuel', f.DepartmentID,
           (f.Qty * f.CalculatedUnitCost + f.Tax) * (1 + CASE WHEN f.ApplyMarkup THEN COALESCE(f.Markup, 0) ELSE 0 END),
           f.Qty, f.CalculatedUnitCost, COALESCE(f.Markup, 0), f.Tax, CAST(COALESCE(f.Markup, 0) AS CHAR), f.ModifiedDate, f.ModifiedUserID,
           f.AssetID, f.TransactionID
      FROM inventory.FuelTransaction f
     WHERE f.StatementID = p_StatementID
     ORDER BY f.TransactionDate, f.TransactionID;

    INSERT INTO tmpStatementLine (SourceID, RecordType, DocumentID, DocumentDepartmentID, LineTotalCharge, LineQuantity, LineUnitCost,
                                  TransactionModifiedDate, TransactionModifiedUserID, AssetID, AdjustmentDocumentID, AdjustmentReason)
    SELECT j.AdjustmentID, 'Adjustment', j.DocumentID, j.DepartmentID, j.Amount, 1, j.Amount, j.CreatedDate, j.CreatedUserID, j.AssetID,
           j.AdjustmentDocumentID, j.Reason
      FROM accounting.Adjustment j
     WHERE j.StatementID = p_StatementID
     ORDER BY j.AdjustmentID;

    INSERT INTO tmpStatementLine (SourceID, RecordType, DocumentID, DocumentDepartmentID, LineTotalCharge, LineQuantity, LineUnitCost,
                                  LineTaxCost, LineOtherCost, TransactionModifiedDate, TransactionModifiedUserID, AssetID, AdjustmentReason)
    SELECT m.StatementMotorPoolID, 'MotorPool', m.ReservationID, m.DepartmentID, m.TotalCharge + m.TotalTaxCharge + m.TotalOtherCharge, 1,
           m.TotalCharge, m.TotalTaxCharge, m.TotalOtherCharge, m.ReservationModifiedDate, m.ModifiedUserID, m.AssetID, m.AdjustmentReason
      FROM accounting.StatementMotorPool m
     WHERE m.StatementID = p_StatementID
     ORDER BY m.StatementMotorPoolID;

    UPDATE tmpStatementLine
       SET IsBillable = DocumentNotObsolete = 1 AND TransactionRepairBillable = 1 AND TransactionBillCodeBillable = 1 AND TransactionNotObsolete = 1;
END //

-- The statement's lines: billable (B), not billable (NB) or both, lines BeginRange to EndRange of
-- them (all when no end is given); with p_GetTotalRecords, only how many lines it has.
CREATE PROCEDURE AccountingStatementGet(
    IN p_BillType VARCHAR(10), IN p_StatementID INT, IN p_BeginRange INT, IN p_EndRange INT, IN p_GetTotalRecords BOOLEAN)
BEGIN
    CALL accounting.StatementLineFill(p_StatementID);
    IF COALESCE(p_GetTotalRecords, 0) = 1 THEN
        SELECT CAST(COUNT(*) AS INT) AS TotalRecords FROM tmpStatementLine;
    ELSE
        SELECT x.* FROM (
        SELECT ROW_NUMBER() OVER (ORDER BY t.LineID) AS RowNumber,
               s.StatementID, s.StatementType, s.StartDate AS StatementStartDate, s.EndDate AS StatementEndDate, t.RecordType,
               COALESCE(t.DocumentID, 0) AS DocumentID, COALESCE(t.DocumentDepartmentID, 0) AS DocumentDepartmentID,
               COALESCE(dep.Department, '') AS DocumentDepartment, COALESCE(dep.DepartmentDesc, '') AS DocumentDepartmentDesc,
               t.DocumentNotObsolete, t.TransactionRepairBillable, t.TransactionBillCodeBillable, t.TransactionNotObsolete,
               t.LineTotalCharge, t.LineQuantity, t.LineUnitCost, t.LineMarkup, t.LineShippingCost, t.LineTaxCost, t.LineOtherCost,
               COALESCE(t.LineFuelMarkupValue, '') AS LineFuelMarkupValue, t.TransactionModifiedDate,
               COALESCE(tu.UserName, '') AS TransactionModifiedUser, t.TransactionModifiedUserID,
               a.AssetOrganization, a.AssetNumber, a.Class AS AssetClass, a.AssetShop, a.InServiceDate AS AssetInServiceDate,
               a.License AS AssetLicense, a.Site AS AssetSite, ms.MaintShopDesc, d.InDate AS DocumentInDate,
               d.Description AS DocumentDescription, d.BillCode AS DocumentBillCode,
               t.RepairID, rs.Status, TRIM(CONCAT(COALESCE(tp.FirstName, ''), ' ', COALESCE(tp.LastName, ''))) AS RepairTechnician,
               rr.Reason, rsc.Schedule, r.RepairGroupComponentActionID, r.ModifiedDate AS RepairModifiedDate,
               ru.UserName AS RepairModifiedUser, COALESCE(r.ModifiedUserID, 0) AS RepairModifiedUserID,
               t.LaborID, l.TransactionDate AS LaborTransactionDate, l.Hours AS LaborHours, l.OvertimeHours AS LaborOvertimeHours,
               lr.LaborRateDesc, l.HourlyRate AS LaborHourlyRate, l.OvertimeMultiplier AS LaborOvertimeMultiplier,
               l.ChargeOvertime AS LaborChargeOvertime,
               pi.PartID AS PartsIssuePartID, p.Storeroom AS PartsIssueStoreroom, p.PartNumber AS PartsIssuePartNumber,
               p.PartName AS PartsIssuePartName, p.PartDesc AS PartsIssuePartDesc, pt.PartTypeDesc, pst.PartStockTypeDesc,
               p.PartCategory AS PartsIssuePartCategory,
               NULL AS SubletLaborHours, NULL AS SubletLaborCost, NULL AS SubletPartCost, NULL AS SubletOtherCost, NULL AS SubletTaxCost,
               NULL AS SubletInvoiceNumber, fv.VendorName,
               t.OtherCostID, oct.OtherCost, NULL AS OtherCostCategoryDesc, oc.`Desc` AS OtherDesc,
               fu.FuelDesc, NULL AS FuelMarkUpTypeDesc, NULL AS TransactionTypeDesc, f.DisbursementID AS FuelDisbursementID,
               fs.FuelSiteDesc,
               NULL AS BillBaseRateDetails, NULL AS BillCustomRateType, NULL AS BillRepairRateOverride, NULL AS BillMeterRateOverride,
               NULL AS BillIsAppliedPastResidualValue, t.AdjustmentDocumentID, t.AdjustmentReason,
               NULL AS ChargePerMile, NULL AS ChargePerMileMinimumMiles, NULL AS ChargePerMileFreeMiles, NULL AS ChargePerMileDescription,
               NULL AS AccountExpense, NULL AS AccountExpenseCash, NULL AS AccountRevenueCash, NULL AS AccountRevenue, NULL AS ActivityType,
               1.0 AS PercentOfCharge, 0 AS TransactionBillCodeMarkup
          FROM tmpStatementLine t
          JOIN accounting.Statement s ON s.StatementID = p_StatementID
          LEFT JOIN faster.TLDepartment dep ON dep.DepartmentID = t.DocumentDepartmentID
          LEFT JOIN security.Users tu ON tu.UserID = t.TransactionModifiedUserID
          LEFT JOIN asset.Asset a ON a.AssetID = t.AssetID
          LEFT JOIN maint.Document d ON d.DocumentID = t.DocumentID AND t.RecordType IN ('Labor', 'Parts', 'Other', 'Adjustment')
          LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
          LEFT JOIN maint.Repair r ON r.RepairID = t.RepairID
          LEFT JOIN faster.IXLATORepairStatus rs ON rs.RepairStatusID = r.RepairStatusID
          LEFT JOIN faster.TLTechnician tt ON tt.TechnicianID = r.TechnicianID
          LEFT JOIN faster.Person tp ON tp.PersonID = tt.PersonID
          LEFT JOIN faster.TLRepairReason rr ON rr.RepairReasonID = r.RepairReasonID
          LEFT JOIN faster.TLRepairSchedule rsc ON rsc.RepairScheduleID = r.RepairScheduleID
          LEFT JOIN security.Users ru ON ru.UserID = r.ModifiedUserID
          LEFT JOIN maint.Labor l ON l.LaborID = t.LaborID
          LEFT JOIN faster.TLLaborRate lr ON lr.LaborRateID = l.LaborRateID
          LEFT JOIN maint.PartsIssue pi ON pi.PartsIssueID = t.PartsIssueID
          LEFT JOIN inventory.Part p ON p.PartID = pi.PartID
          LEFT JOIN faster.TLPartType pt ON pt.PartTypeID = p.PartTypeID
          LEFT JOIN faster.IXLATOPartStockType pst ON pst.PartStockTypeID = p.PartStockTypeID
          LEFT JOIN maint.OtherCost oc ON oc.OtherCostID = t.OtherCostID
          LEFT JOIN faster.TLOtherCostType oct ON oct.OtherCostTypeID = oc.OtherCostTypeID
          LEFT JOIN inventory.FuelTransaction f ON f.TransactionID = t.FuelTransactionID
          LEFT JOIN faster.TLFuel fu ON fu.FuelID = f.FuelID
          LEFT JOIN vendor.Vendors fv ON fv.VendorID = f.VendorID
          LEFT JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = f.VendorFuelSitePumpID
          LEFT JOIN vendor.VendorFuelSite fs ON fs.VendorFuelSiteID = sp.VendorFuelSiteID
         WHERE COALESCE(p_BillType, 'BOTH') = 'BOTH' OR (p_BillType = 'B' AND t.IsBillable) OR (p_BillType = 'NB' AND NOT t.IsBillable)) x
         WHERE COALESCE(p_EndRange, 0) <= 0 OR x.RowNumber BETWEEN COALESCE(p_BeginRange, 1) AND p_EndRange
         ORDER BY x.RowNumber;
    END IF;
    DROP TEMPORARY TABLE tmpStatementLine;
END //

-- How many lines the statement (the newest one when none is given) has, billable and not.
CREATE PROCEDURE AccountingStatementGetCount(IN p_StatementID INT)
BEGIN
    DECLARE v_StatementID INT;
    SET v_StatementID = COALESCE(p_StatementID, (SELECT MAX(StatementID) FROM accounting.Statement WHERE RemovedDate IS NULL));
    CALL accounting.StatementLineFill(v_StatementID);
    SELECT s.StatementID, s.StartDate AS StatementStartDate, s.EndDate AS StatementEndDate,
           CAST(COALESCE(SUM(t.IsBillable), 0) AS INT) AS BillableLineItems,
           CAST(COALESCE(SUM(NOT t.IsBillable), 0) AS INT) AS NonBillableLineItems,
           CAST(COUNT(t.LineID) AS INT) AS TotalLineItems
      FROM accounting.Statement s
      LEFT JOIN tmpStatementLine t ON 1 = 1
     WHERE s.StatementID = v_StatementID
     GROUP BY s.StatementID, s.StartDate, s.EndDate;
    DROP TEMPORARY TABLE tmpStatementLine;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Purchases billed by vendors (BillingTransactionInfoList): the parts received on invoices and
-- the sublets, in a range, of the purchase orders and vendors listed (JSON lists of one column
-- each, whatever it is named; no list is no filter).
-- ---------------------------------------------------------------------------------------------

DELIMITER //

CREATE PROCEDURE GetBillingTransactions(
    IN p_TransactionStartDate DATETIME, IN p_TransactionEndDate DATETIME, IN p_PurchaseOrderNumberList LONGTEXT, IN p_VendorIDList LONGTEXT)
BEGIN
    DECLARE v_AnyPurchaseOrder BOOLEAN DEFAULT COALESCE(JSON_LENGTH(p_PurchaseOrderNumberList), 0) > 0;
    DECLARE v_AnyVendor BOOLEAN DEFAULT COALESCE(JSON_LENGTH(p_VendorIDList), 0) > 0;
    SELECT x.*
      FROM (SELECT COALESCE(i.InvoiceNumber, '') AS InvoiceNumber, COALESCE(po.PurchaseOrderNumber, '') AS PurchaseOrderNumber,
                   o.VendorID, v.VendorCode, v.VendorName, p.PartNumber AS ItemNumber, p.PartName AS ItemName,
                   COALESCE(p.PartDesc, '') AS ItemDesc, rl.ReceiveQty AS Quantity, rl.UnitPrice AS Price, rl.Shipping AS ShippingCost,
                   rl.TaxCost, rl.Extended AS ExtendedPrice, o.OrderDate, rl.ReceiveDate AS TransactionDate, i.InvoiceType,
                   COALESCE(rs.OrderReceiveStatus, '') AS InvoiceStatus, 'Parts' AS Origin, COALESCE(u.UserName, '') AS CreatedBy,
                   COALESCE(a.Number, '') AS AccountNumber, COALESCE(y.BudgetYear, 0) AS BudgetYear, COALESCE(dep.Department, '') AS Department
              FROM inventory.ReceiveLineItem rl
              JOIN inventory.OrderLineItem ol ON ol.OrderLineItemID = rl.OrderLineItemID
              JOIN inventory.`Order` o ON o.OrderID = ol.OrderID
              JOIN inventory.Invoice i ON i.InvoiceID = rl.InvoiceID
              JOIN vendor.Vendors v ON v.VendorID = o.VendorID
              JOIN inventory.Part p ON p.PartID = ol.PartID
              LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = o.PurchaseOrderID
              LEFT JOIN faster.IXLATOOrderReceiveStatus rs ON rs.OrderReceiveStatusID = i.OrderReceiveStatusID
              LEFT JOIN security.Users u ON u.UserID = rl.CreatedUserID
              LEFT JOIN vendor.PurchaseOrderAccount pa ON pa.PurchaseOrderAccountID = COALESCE(rl.PurchaseOrderAccountID, ol.PurchaseOrderAccountID)
              LEFT JOIN accounting.CreditCardAccount ca ON ca.CreditCardAccountID = COALESCE(rl.CreditCardAccountID, ol.CreditCardAccountID)
              LEFT JOIN accounting.Budget b ON b.BudgetID = COALESCE(pa.BudgetID, ca.BudgetID)
              LEFT JOIN accounting.Account a ON a.AccountID = b.AccountID
              LEFT JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
              LEFT JOIN maint.Document d ON d.DocumentID = ol.DocumentID
              LEFT JOIN faster.TLDepartment dep ON dep.DepartmentID = d.DepartmentID
            UNION ALL
            SELECT COALESCE(s.InvoiceNumber, ''), COALESCE(po.PurchaseOrderNumber, ''), s.VenderID, v.VendorCode, v.VendorName,
                   CAST(d.DocumentID AS CHAR), 'Sublet', COALESCE(d.Description, ''), 1, s.SubTotalCost, 0, s.TaxCost,
                   s.SubTotalCost + s.TaxCost, s.DeliveredDate, COALESCE(s.ReturnDate, s.DeliveredDate), 'Sublet',
                   CASE WHEN s.PayableID IS NULL THEN 'Unpaid' ELSE 'Paid' END, 'Sublet', COALESCE(u.UserName, ''),
                   COALESCE(a.Number, ''), COALESCE(y.BudgetYear, 0), COALESCE(dep.Department, '')
              FROM maint.Sublet s
              JOIN maint.Repair r ON r.RepairID = s.RepairID
              JOIN maint.Document d ON d.DocumentID = r.DocumentID
              JOIN vendor.Vendors v ON v.VendorID = s.VenderID
              LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = s.PurchaseOrderID
              LEFT JOIN security.Users u ON u.UserID = s.CreatedUserID
              LEFT JOIN vendor.PurchaseOrderAccount pa ON pa.PurchaseOrderAccountID = s.PurchaseOrderAccountID
              LEFT JOIN accounting.CreditCardAccount ca ON ca.CreditCardAccountID = s.CreditCardAccountID
              LEFT JOIN accounting.Budget b ON b.BudgetID = COALESCE(pa.BudgetID, ca.BudgetID)
              LEFT JOIN accounting.Account a ON a.AccountID = b.AccountID
              LEFT JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
              LEFT JOIN faster.TLDepartment dep ON dep.DepartmentID = d.DepartmentID
             WHERE s.IsObsolete = 0) x
     WHERE (p_TransactionStartDate IS NULL OR x.TransactionDate >= p_TransactionStartDate)
       AND (p_TransactionEndDate IS NULL OR x.TransactionDate <= p_TransactionEndDate)
       AND (NOT v_AnyPurchaseOrder OR x.PurchaseOrderNumber IN
               (SELECT j.Value FROM JSON_TABLE(p_PurchaseOrderNumberList, '$[*].*' COLUMNS (Value VARCHAR(50) PATH '$')) j))
       AND (NOT v_AnyVendor OR x.VendorID IN
               (SELECT j.Value FROM JSON_TABLE(p_VendorIDList, '$[*].*' COLUMNS (Value INT PATH '$')) j))
     ORDER BY x.TransactionDate, x.InvoiceNumber, x.ItemNumber;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Returns to vendors and their credits (VendorReturnsDetailInfo(List), VendorCreditSearchInfo(List),
-- PayableCreditCardAndVendorInfoList): stock returned from inventory (Inventory), cores
-- (Core) and warranty returns (Warranty), each with the invoice it is credited on and the credit.
-- Status 1 is waiting to be shipped, 2 shipped (FASTER.Application.Common.ReturnStatus).
-- ---------------------------------------------------------------------------------------------

DELIMITER //

CREATE VIEW VendorReturnBase AS
SELECT 'Inventory' AS ReturnType, r.ReturnInventoryID AS SourceRecordID, NULL AS DocumentID, 0 AS PartIssueID, r.PartID, r.VendorID,
       r.ReturnQty, r.UnitPrice, r.OtherChargesUnitPrice, r.Shipping, r.TaxCost, r.OtherChargesTaxCost, r.ReturnedDate, r.ShippedDate,
       r.ReturnStatusID, r.ReturnReasonID, rr.ReturnReason AS ReturnReasonDesc, r.InvoiceID, r.VendorPartID, r.Storeroom, r.RmaNumber,
       r.CreditID, r.ReturnedToInventory AS ReturnedToInventoryQty, NULL AS RCOtherChargeID, NULL AS RCOtherChargeType,
       r.CreatedDate, r.CreatedUserID, r.ModifiedDate, r.ModifiedUserID
  FROM inventory.ReturnItemFromInventory r
  LEFT JOIN faster.TLReturnReason rr ON rr.ReturnReasonID = r.ReturnReasonID
UNION ALL
SELECT 'Core', c.ReturnCoreID, c.DocumentID, COALESCE(c.PartIssueID, 0), c.PartID, c.VendorID, c.ReturnQty, c.UnitPrice, 0, 0, c.TaxCost, 0,
       c.ReturnedDate, c.ShippedDate, c.ReturnStatusID, 0, 'Core', c.InvoiceID, c.VendorPartID, c.Storeroom, c.RmaNumber, c.CreditID, 0,
       c.PartIssueOtherChargeID, ct.OtherChargeType, c.CreatedDate, c.CreatedUserID, c.ModifiedDate, c.ModifiedUserID
  FROM inventory.ReturnCore c
  LEFT JOIN maint.PartIssueOtherCharge oc ON oc.PartIssueOtherChargeID = c.PartIssueOtherChargeID
  LEFT JOIN faster.TLOtherChargeType ct ON ct.OtherChargeTypeID = oc.OtherChargeTypeID
UNION ALL
SELECT 'Warranty', w.ReturnWarrantyID, w.DocumentID, w.PartsIssueID, w.PartID, w.VendorID, w.ReturnQty, w.UnitPrice, w.OtherChargesUnitPrice,
       w.Shipping, w.TaxCost, w.OtherChargesTaxCost, w.ReturnedDate, w.ShippedDate, w.ReturnStatusID, 0, 'Warranty', w.InvoiceID,
       w.VendorPartID, w.Storeroom, w.RmaNumber, w.CreditID, 0, NULL, NULL, w.CreatedDate, w.CreatedUserID, w.ModifiedDate, w.ModifiedUserID
  FROM inventory.ReturnWarranty w //

-- Each return with its part, vendor, invoice (and its order or card), storeroom, users and credit;
-- the estimated credit is what the returned quantity cost with its charges.
CREATE VIEW VendorReturnRow AS
SELECT r.ReturnType, r.ReturnType AS ReturnTypeDesc, r.SourceRecordID, r.DocumentID, r.PartIssueID, r.PartID,
       p.PartNumber, p.PartName, p.PartDesc, r.VendorID, v.VendorName, v.VendorCode, v.VendorStatusID, vs.VendorStatus,
       r.ReturnQty, r.UnitPrice, r.OtherChargesUnitPrice,
       r.ReturnQty * (r.UnitPrice + r.OtherChargesUnitPrice) + r.Shipping + r.TaxCost + r.OtherChargesTaxCost AS EstCredit,
       r.ReturnedDate, r.ShippedDate, r.ReturnStatusID,
       CASE r.ReturnStatusID WHEN 1 THEN 'Waiting To Be Shipped' WHEN 2 THEN 'Shipped' ELSE '' END AS ReturnStatusDesc,
       r.ReturnReasonID, COALESCE(r.ReturnReasonDesc, '') AS ReturnReasonDesc,
       COALESCE(r.InvoiceID, 0) AS InvoiceID, i.InvoiceNumber AS IInvoiceNumber, COALESCE(i.VendorID, 0) AS IVendorID,
       iv.VendorName AS IVendorName, iv.VendorCode AS IVendorCode, COALESCE(i.CreditCardID, 0) AS ICreditCardID,
       cc.CardHolderName AS ICardHolderName, COALESCE(cc.LastFourDigits, '') AS ILastFourDigits,
       COALESCE(i.PurchaseOrderID, 0) AS IPurchaseOrderID, po.PurchaseOrderNumber AS IPurchaseOrderNumber,
       COALESCE(i.OrderReceiveStatusID, 0) AS IOrderReceiveStatusID, irs.OrderReceiveStatus AS IOrderReceiveStatus,
       i.InvoiceDate AS IInvoiceDate, i.ReceiveDate AS IReceiveDate, COALESCE(i.TotalAmount, 0) AS ITotalAmount,
       CASE WHEN i.InvoiceID IS NULL THEN NULL WHEN i.CreditCardID IS NOT NULL THEN 'Credit Card' ELSE 'Purchase Order' END AS IPOType,
       r.VendorPartID, vp.VendorPartNumber, r.Storeroom, sr.StoreroomDesc, r.RmaNumber,
       r.CreatedDate, r.CreatedUserID, cu.UserName AS CreatedUserName, r.ModifiedDate, r.ModifiedUserID, mu.UserName AS ModifiedUserName,
       COALESCE(r.CreditID, 0) AS CreditID, c.PurchaseOrderAccountID AS CPurchaseOrderAccountID, c.CreditCardAccountID AS CCreditCardAccountID,
       c.AllowanceBudgetID AS CAllowanceBudgetID, COALESCE(cb.AccountID, 0) AS CAccountID, ca.Number AS CAccountNumber,
       COALESCE(ab.AccountID, 0) AS CAllowanceAccountID, aa.Number AS CAllowanceAccountNumber,
       COALESCE(c.EstimatedCredit, 0) AS CEstimatedCredit, COALESCE(c.ActualCredit, 0) AS CActualInvoice,
       COALESCE(c.InventoryAllowance, 0) AS CInventoryAllowance, COALESCE(c.Part, 0) AS CPart, COALESCE(c.Core, 0) AS CCore,
       COALESCE(c.Tax, 0) AS CTax, COALESCE(c.Other, 0) AS COther, COALESCE(c.Shipping, 0) AS CShipping, c.Comment AS CComment,
       CASE WHEN c.PurchaseOrderAccountID IS NOT NULL THEN ca.Number END AS CPurchaseOrderAccountNumber,
       CASE WHEN c.CreditCardAccountID IS NOT NULL THEN ca.Number END AS CCreditCardAccountNumber,
       CAST(UNIX_TIMESTAMP(r.ModifiedDate) AS CHAR) AS Version,
       r.RCOtherChargeID, r.RCOtherChargeType, r.Shipping, r.TaxCost, r.OtherChargesTaxCost, r.ReturnedToInventoryQty
  FROM accounting.VendorReturnBase r
  JOIN inventory.Part p ON p.PartID = r.PartID
  JOIN vendor.Vendors v ON v.VendorID = r.VendorID
  LEFT JOIN faster.IXLATOVendorStatus vs ON vs.VendorStatusID = v.VendorStatusID
  LEFT JOIN inventory.Invoice i ON i.InvoiceID = r.InvoiceID
  LEFT JOIN vendor.Vendors iv ON iv.VendorID = i.VendorID
  LEFT JOIN accounting.CreditCard cc ON cc.CreditCardID = i.CreditCardID
  LEFT JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = i.PurchaseOrderID
  LEFT JOIN faster.IXLATOOrderReceiveStatus irs ON irs.OrderReceiveStatusID = i.OrderReceiveStatusID
  LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = r.VendorPartID
  LEFT JOIN faster.TLStoreroom sr ON sr.Storeroom = r.Storeroom
  LEFT JOIN security.Users cu ON cu.UserID = r.CreatedUserID
  LEFT JOIN security.Users mu ON mu.UserID = r.ModifiedUserID
  LEFT JOIN accounting.Credit c ON c.CreditID = r.CreditID
  LEFT JOIN vendor.PurchaseOrderAccount cpa ON cpa.PurchaseOrderAccountID = c.PurchaseOrderAccountID
  LEFT JOIN accounting.CreditCardAccount cca ON cca.CreditCardAccountID = c.CreditCardAccountID
  LEFT JOIN accounting.Budget cb ON cb.BudgetID = COALESCE(cpa.BudgetID, cca.BudgetID)
  LEFT JOIN accounting.Account ca ON ca.AccountID = cb.AccountID
  LEFT JOIN accounting.Budget ab ON ab.BudgetID = c.AllowanceBudgetID
  LEFT JOIN accounting.Account aa ON aa.AccountID = ab.AccountID //

-- One return (by type and ID), the returns of a status for vendors of a status, a vendor's
-- returns not credited yet (credit 0) or on a credit, or a vendor's returns on an invoice.
CREATE PROCEDURE VendorReturnsDetailGet(
    IN p_ReturnType VARCHAR(20), IN p_SourceRecordID INT, IN p_ReturnStatusID INT, IN p_VendorStatus VARCHAR(50), IN p_VendorID INT,
    IN p_CreditID INT, IN p_InvoiceID INT)
BEGIN
    SELECT r.*
      FROM accounting.VendorReturnRow r
     WHERE (p_ReturnType IS NULL OR r.ReturnType = p_ReturnType)
       AND (p_SourceRecordID IS NULL OR r.SourceRecordID = p_SourceRecordID)
       AND (p_ReturnStatusID IS NULL OR p_ReturnStatusID = 0 OR r.ReturnStatusID = p_ReturnStatusID)
       AND (p_VendorStatus IS NULL OR p_VendorStatus = '' OR r.VendorStatus = p_VendorStatus OR CAST(r.VendorStatusID AS CHAR) = p_VendorStatus)
       AND (p_VendorID IS NULL OR r.VendorID = p_VendorID)
       AND (p_CreditID IS NULL OR r.CreditID = p_CreditID)
       AND (p_InvoiceID IS NULL OR r.InvoiceID = p_InvoiceID)
     ORDER BY r.VendorName, r.CreatedDate, r.ReturnType, r.SourceRecordID;
END //

-- The returns of the search: by vendor, purchase order number or card digits, invoice number
-- (exactly, or holding the text), invoice status, creation range, return type, storeroom and
-- credit (0: not credited yet). Every filter left NULL is no filter.
CREATE PROCEDURE VendorCreditSearch(
    IN p_ExactMatch BOOLEAN, IN p_VendorID INT, IN p_POOrCardNumber VARCHAR(50), IN p_InvoiceNumber VARCHAR(50),
    IN p_OrderReceiveStatusID INT, IN p_StartingDateCreated DATETIME, IN p_EndingDateCreated DATETIME, IN p_ReturnType VARCHAR(20),
    IN p_Storeroom VARCHAR(50), IN p_CreditID INT)
BEGIN
    SELECT r.*
      FROM accounting.VendorReturnRow r
     WHERE (p_VendorID IS NULL OR r.VendorID = p_VendorID)
       AND (p_POOrCardNumber IS NULL
            OR (p_ExactMatch AND (r.IPurchaseOrderNumber = p_POOrCardNumber OR r.ILastFourDigits = p_POOrCardNumber))
            OR (NOT p_ExactMatch AND (r.IPurchaseOrderNumber LIKE CONCAT('%', p_POOrCardNumber, '%')
                                      OR r.ILastFourDigits LIKE CONCAT('%', p_POOrCardNumber, '%'))))
       AND (p_InvoiceNumber IS NULL
            OR (p_ExactMatch AND r.IInvoiceNumber = p_InvoiceNumber)
            OR (NOT p_ExactMatch AND r.IInvoiceNumber LIKE CONCAT('%', p_InvoiceNumber, '%')))
       AND (p_OrderReceiveStatusID IS NULL OR r.IOrderReceiveStatusID = p_OrderReceiveStatusID)
       AND (p_StartingDateCreated IS NULL OR r.CreatedDate >= p_StartingDateCreated)
       AND (p_EndingDateCreated IS NULL OR r.CreatedDate < DATE_ADD(p_EndingDateCreated, INTERVAL 1 DAY))
       AND (p_ReturnType IS NULL OR r.ReturnType = p_ReturnType)
       AND (p_Storeroom IS NULL OR r.Storeroom = p_Storeroom)
       AND (p_CreditID IS NULL OR r.CreditID = p_CreditID)
     ORDER BY r.VendorName, r.CreatedDate, r.ReturnType, r.SourceRecordID;
END //

CREATE PROCEDURE VendorCreditSearchExactGet(
    IN p_VendorID INT, IN p_POOrCardNumber VARCHAR(50), IN p_InvoiceNumber VARCHAR(50), IN p_OrderReceiveStatusID INT,
    IN p_StartingDateCreated DATETIME, IN p_EndingDateCreated DATETIME, IN p_ReturnType VARCHAR(20), IN p_Storeroom VARCHAR(50),
    IN p_CreditID INT)
BEGIN
    CALL accounting.VendorCreditSearch(1, p_VendorID, p_POOrCardNumber, p_InvoiceNumber, p_OrderReceiveStatusID, p_StartingDateCreated,
                                       p_EndingDateCreated, p_ReturnType, p_Storeroom, p_CreditID);
END //

CREATE PROCEDURE VendorCreditSearchContainsGetAll(
    IN p_VendorID INT, IN p_POOrCardNumber VARCHAR(50), IN p_InvoiceNumber VARCHAR(50), IN p_OrderReceiveStatusID INT,
    IN p_StartingDateCreated DATETIME, IN p_EndingDateCreated DATETIME, IN p_ReturnType VARCHAR(20), IN p_Storeroom VARCHAR(50),
    IN p_CreditID INT)
BEGIN
    CALL accounting.VendorCreditSearch(0, p_VendorID, p_POOrCardNumber, p_InvoiceNumber, p_OrderReceiveStatusID, p_StartingDateCreated,
                                       p_EndingDateCreated, p_ReturnType, p_Storeroom, p_CreditID);
END //

-- The vendors with returns (record type Vendor) and the cards of the invoices credited
-- (CreditCard, keyed by card), for a credit to be picked by.
CREATE PROCEDURE VendorCreditVendorGet()
BEGIN
    SELECT x.VendorID, x.Vendor, x.RecordType
      FROM (SELECT DISTINCT v.VendorID, CONCAT(v.VendorName, ' [', v.VendorCode, ']') AS Vendor, 'Vendor' AS RecordType
              FROM accounting.VendorReturnBase r JOIN vendor.Vendors v ON v.VendorID = r.VendorID
            UNION
            SELECT DISTINCT cc.CreditCardID, CONCAT(cc.CardHolderName, ' [', cc.LastFourDigits, ']'), 'CreditCard'
              FROM accounting.Credit c
              JOIN inventory.Invoice i ON i.InvoiceID = c.InvoiceID
              JOIN accounting.CreditCard cc ON cc.CreditCardID = i.CreditCardID) x
     ORDER BY x.RecordType DESC, x.Vendor;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Cost and revenue by kind of cost (AccountingCostCategoryInfoList) and, for one kind, by
-- department (CostRevenueDepartmentInfoList): labor, parts, sublets, other costs and fuel as they
-- cost and as they are charged with their markups.
-- ---------------------------------------------------------------------------------------------

DELIMITER //

CREATE VIEW CostRevenueRow AS
SELECT 'Labor' AS CostCategory, d.DepartmentID,
       l.Hours * l.HourlyRate + l.OvertimeHours * l.HourlyRate * l.OvertimeMultiplier AS Cost,
       l.Hours * l.HourlyRate + l.OvertimeHours * l.HourlyRate * l.OvertimeMultiplier AS CostWithMarkUp
  FROM maint.Labor l
  JOIN maint.Repair r ON r.RepairID = l.RepairID
  JOIN maint.Document d ON d.DocumentID = r.DocumentID
 WHERE l.IsObsolete = 0 AND d.IsObsolete = 0
UNION ALL
SELECT 'Parts', d.DepartmentID,
       (i.Qty - i.ReturnToInventory - i.ReturnToVendor) * i.UnitCost + i.ShippingCost + i.TaxCost,
       ((i.Qty - i.ReturnToInventory - i.ReturnToVendor) * i.UnitCost + i.ShippingCost + i.TaxCost) * (1 + i.Markup)
  FROM maint.PartsIssue i
  JOIN maint.Document d ON d.DocumentID = i.DocumentID
 WHERE d.IsObsolete = 0
UNION ALL
SELECT 'Sublet', d.DepartmentID, s.SubTotalCost + s.TaxCost, (s.SubTotalCost + s.TaxCost) * (1 + s.Markup)
  FROM maint.Sublet s
  JOIN maint.Repair r ON r.RepairID = s.RepairID
  JOIN maint.Document d ON d.DocumentID = r.DocumentID
 WHERE s.IsObsolete = 0 AND d.IsObsolete = 0
UNION ALL
SELECT 'Other', d.DepartmentID, c.Cost, c.Cost * (1 + c.Markup)
  FROM maint.OtherCost c
  JOIN maint.Document d ON d.DocumentID = c.DocumentID
 WHERE c.IsObsolete = 0 AND d.IsObsolete = 0
UNION ALL
SELECT 'Fuel', f.DepartmentID, f.Qty * f.CalculatedUnitCost + f.Tax,
       (f.Qty * f.CalculatedUnitCost + f.Tax) * (1 + CASE WHEN f.ApplyMarkup THEN COALESCE(f.Markup, 0) ELSE 0 END)
  FROM inventory.FuelTransaction f //

CREATE PROCEDURE AccountingCostRevenueGet()
BEGIN
    SELECT c.CostCategory, COALESCE(SUM(r.Cost), 0) AS Cost, COALESCE(SUM(r.CostWithMarkUp), 0) AS CostWithMarkUp
      FROM (SELECT 'Labor' AS CostCategory, 1 AS Seq UNION ALL SELECT 'Parts', 2 UNION ALL SELECT 'Sublet', 3
            UNION ALL SELECT 'Other', 4 UNION ALL SELECT 'Fuel', 5) c
      LEFT JOIN accounting.CostRevenueRow r ON r.CostCategory = c.CostCategory
     GROUP BY c.CostCategory, c.Seq
     ORDER BY c.Seq;
END //

CREATE PROCEDURE CostRevenueDepartmentDetailGet(IN p_CostCategory VARCHAR(20))
BEGIN
    SELECT r.DepartmentID, COALESCE(d.Department, '') AS Department, COALESCE(d.DepartmentDesc, '') AS DepartmentDesc,
           SUM(r.Cost) AS TotalCost, SUM(r.CostWithMarkUp) AS TotalRevenue
      FROM accounting.CostRevenueRow r
      LEFT JOIN faster.TLDepartment d ON d.DepartmentID = r.DepartmentID
     WHERE p_CostCategory IS NULL OR r.CostCategory = p_CostCategory
     GROUP BY r.DepartmentID, d.Department, d.DepartmentDesc
     ORDER BY d.Department;
END //

DELIMITER ;
