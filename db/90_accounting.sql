-- Accounting schema: accounts and their sub-accounts, activities (Active) with their
-- elements, charges, budgets with amendments, credit cards with their budget lines and vendors.
-- The code tables these read (account status, budget year and status, credit card type) are made
-- here when no earlier file has made them.

USE faster;

CREATE TABLE IF NOT EXISTS TLAccountStatus (
    AccountStatusID INT NOT NULL PRIMARY KEY,
    AccountStatus VARCHAR(10) NOT NULL,
    AccountStatusDesc VARCHAR(100) NOT NULL,
    IsSystemDefault BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLBudgetStatus (
    BudgetStatusID INT NOT NULL PRIMARY KEY,
    BudgetStatus VARCHAR(10) NOT NULL,
    BudgetStatusDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLCreditCardType (
    CreditCardTypeID INT NOT NULL PRIMARY KEY,
    CreditCardType VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- Codes as FASTER.Application.Common.AccountStatus and BudgetStatus number them.
INSERT IGNORE INTO TLAccountStatus (AccountStatusID, AccountStatus, AccountStatusDesc, IsSystemDefault) VALUES
    (1, 'A', 'Active', 1), (2, 'C', 'Closed', 0), (3, 'D', 'Deleted', 0), (4, 'I', 'Inactive', 0);
INSERT IGNORE INTO TLBudgetStatus (BudgetStatusID, BudgetStatus, BudgetStatusDesc) VALUES
    (1, 'A', 'Active'), (2, 'I', 'Inactive'), (3, 'P', 'Approved');
INSERT IGNORE INTO TLBudgetYear (BudgetYearID, BudgetYear, EffectiveDate, ExpirationDate) VALUES
    (1, 2024, '2023-07-01', '2024-06-30'), (2, 2025, '2024-07-01', '2025-06-30');
INSERT IGNORE INTO TLCreditCardType (CreditCardTypeID, CreditCardType) VALUES (1, 'Visa'), (2, 'MasterCard');

-- The account charge types of charges, billing types and adjustments (the element types,
-- activities and adjustment documents they also read are made with the table lookups).
CREATE TABLE IF NOT EXISTS TLAccountChargeType (
    AccountChargeTypeID INT NOT NULL PRIMARY KEY,
    AccountChargeType VARCHAR(20) NOT NULL,
    AccountChargeTypeDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

INSERT IGNORE INTO TLAccountChargeType (AccountChargeTypeID, AccountChargeType, AccountChargeTypeDesc) VALUES
    (1, 'Expense', 'Expense'), (2, 'Revenue', 'Revenue');

USE accounting;

CREATE TABLE Account (
    AccountID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Number VARCHAR(100) NOT NULL,
    Name VARCHAR(255) NOT NULL,
    AccountType INT NOT NULL DEFAULT 0,
    Organization VARCHAR(50) NULL,
    Status INT NOT NULL DEFAULT 1,
    SubAccountOf INT NULL,
    TaxLineMapping INT NULL,
    Comment VARCHAR(1000) NULL,
    ExternalGroup INT NULL,
    ExternalAccount VARCHAR(100) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Account_Number (Number)
);

CREATE TABLE Budget (
    BudgetID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AccountID INT NOT NULL,
    BudgetYearID INT NOT NULL,
    BudgetStatus VARCHAR(10) NOT NULL,
    Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
    AmendedAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
    Encumbrances DECIMAL(18,2) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Budget_AccountYear (AccountID, BudgetYearID),
    CONSTRAINT FK_Budget_Account FOREIGN KEY (AccountID) REFERENCES Account (AccountID)
);

CREATE TABLE BudgetAmendment (
    AmendmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BudgetID INT NOT NULL,
    Amount DECIMAL(18,2) NOT NULL,
    Comment VARCHAR(1000) NULL,
    DatePosted DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_BudgetAmendment_Budget FOREIGN KEY (BudgetID) REFERENCES Budget (BudgetID)
);

-- An accounting activity of an organization, with the elements its charge strings are made of.
CREATE TABLE Active (
    ActiveID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AccountActivityID INT NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    AccountSeparatorID INT NOT NULL,
    NumberOfElements INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Active_OrganizationActivity (Organization, AccountActivityID)
);

CREATE TABLE ActiveElement (
    ActiveElementID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AccountElementTypeID INT NOT NULL,
    ActiveID INT NOT NULL,
    Position INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_ActiveElement_Active FOREIGN KEY (ActiveID) REFERENCES Active (ActiveID)
);

CREATE TABLE Charge (
    ChargeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ActiveID INT NOT NULL,
    AccountChargeTypeID INT NULL,
    LevelID INT NOT NULL,
    AssetID INT NULL,
    DepartmentID INT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_Charge_Active FOREIGN KEY (ActiveID) REFERENCES Active (ActiveID)
);

CREATE TABLE CreditCard (
    CreditCardID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CreditCardTypeID INT NOT NULL,
    CardHolderName VARCHAR(100) NOT NULL,
    LastFourDigits VARCHAR(4) NOT NULL,
    ExpirationDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL
);

-- A card's budget lines: what it may spend against which budget.
CREATE TABLE CreditCardAccount (
    CreditCardAccountID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BudgetID INT NOT NULL,
    CreditCardID INT NOT NULL,
    Encumbered DECIMAL(18,2) NOT NULL DEFAULT 0,
    Expended DECIMAL(18,2) NOT NULL DEFAULT 0,
    MaxPurchaseLimit DECIMAL(18,2) NOT NULL DEFAULT 0,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_CreditCardAccount_Budget FOREIGN KEY (BudgetID) REFERENCES Budget (BudgetID),
    CONSTRAINT FK_CreditCardAccount_CreditCard FOREIGN KEY (CreditCardID) REFERENCES CreditCard (CreditCardID)
);

-- The vendors a card may be used with.
CREATE TABLE CreditCardVendor (
    CreditCardVendorID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CreditCardID INT NOT NULL,
    VendorID INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_CreditCardVendor (CreditCardID, VendorID),
    CONSTRAINT FK_CreditCardVendor_CreditCard FOREIGN KEY (CreditCardID) REFERENCES CreditCard (CreditCardID)
);

-- The amounts spent against a budget (postings of the budget's account in its year).
CREATE TABLE BudgetExpenditure (
    BudgetExpenditureID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BudgetID INT NOT NULL,
    Amount DECIMAL(18,2) NOT NULL,
    CONSTRAINT FK_BudgetExpenditure_Budget FOREIGN KEY (BudgetID) REFERENCES Budget (BudgetID)
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Accounts (Account, AccountInfo, AccountInfoList, AccountSearchInfo(List))
-- ---------------------------------------------------------------------------------------------

-- The columns every account reader takes; the budget columns are those of the account's latest
-- budget year.
CREATE VIEW AccountRow AS
SELECT a.AccountID, a.Number, a.Name, a.AccountType, a.Organization, o.OrganizationDesc,
       a.Status, s.AccountStatus, s.AccountStatusDesc,
       a.SubAccountOf AS SubaccountOf, a.TaxLineMapping, a.Comment, a.ExternalGroup, a.ExternalAccount,
       a.CreatedDate, a.CreatedUserID, a.ModifiedDate, a.ModifiedUserID,
       y.BudgetYear, COALESCE(b.Encumbrances, 0) AS Encumbrances,
       COALESCE(b.Amount + b.AmendedAmount - b.Encumbrances, 0) AS Unencumbered,
       COALESCE((SELECT SUM(e.Amount) FROM accounting.BudgetExpenditure e WHERE e.BudgetID = b.BudgetID), 0) AS Expended
  FROM accounting.Account a
  LEFT JOIN faster.TLOrganization o ON o.Organization = a.Organization
  LEFT JOIN faster.TLAccountStatus s ON s.AccountStatusID = a.Status
  LEFT JOIN accounting.Budget b ON b.BudgetID = (SELECT b2.BudgetID FROM accounting.Budget b2
                                                   JOIN faster.TLBudgetYear y2 ON y2.BudgetYearID = b2.BudgetYearID
                                                  WHERE b2.AccountID = a.AccountID ORDER BY y2.BudgetYear DESC LIMIT 1)
  LEFT JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID //

-- One account by ID or number (either spelling of the number parameter), or all of them.
CREATE PROCEDURE AccountGet(IN p_AccountID INT, IN p_Number VARCHAR(100), IN p_Name VARCHAR(255), IN p_AccountNumber VARCHAR(100))
BEGIN
    SELECT r.*
      FROM accounting.AccountRow r
     WHERE (p_AccountID IS NULL OR r.AccountID = p_AccountID)
       AND (p_Number IS NULL OR r.Number = p_Number)
       AND (p_AccountNumber IS NULL OR r.Number = p_AccountNumber)
       AND (p_Name IS NULL OR r.Name = p_Name)
     ORDER BY r.Number;
END //

CREATE PROCEDURE AccountInsert(
    IN p_Number VARCHAR(100), IN p_Name VARCHAR(255), IN p_Organization VARCHAR(50), IN p_AccountTypeID INT,
    IN p_AccountStatus INT, IN p_SubAccountOf INT, IN p_TaxLineMapping INT, IN p_Comment VARCHAR(1000),
    IN p_ExternalGroup INT, IN p_ExternalAccountCode VARCHAR(100), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_CreatedUserID INT, OUT p_CreateDate DATETIME, OUT p_AccountID INT)
BEGIN
    SET p_CreateDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreateDate;
    INSERT INTO accounting.Account (Number, Name, Organization, AccountType, Status, SubAccountOf, TaxLineMapping,
                                    Comment, ExternalGroup, ExternalAccount, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_Number, p_Name, p_Organization, COALESCE(p_AccountTypeID, 0), COALESCE(p_AccountStatus, 1), p_SubAccountOf,
            p_TaxLineMapping, p_Comment, p_ExternalGroup, p_ExternalAccountCode, p_CreatedUserID, p_CreateDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_AccountID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AccountUpdate(
    IN p_AcountID INT, IN p_Name VARCHAR(255), IN p_Organization VARCHAR(50), IN p_AccountTypeID INT,
    IN p_AccountStatus INT, IN p_SubAccountOf INT, IN p_TaxLineMapping INT, IN p_Comment VARCHAR(1000),
    IN p_ExternalGroup INT, IN p_ExternalAccountCode VARCHAR(100), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.Account
       SET Name = p_Name, Organization = p_Organization, AccountType = COALESCE(p_AccountTypeID, 0),
           Status = COALESCE(p_AccountStatus, 1), SubAccountOf = p_SubAccountOf, TaxLineMapping = p_TaxLineMapping,
           Comment = p_Comment, ExternalGroup = p_ExternalGroup, ExternalAccount = p_ExternalAccountCode,
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE AccountID = p_AcountID;
END //

-- The sub-accounts of an account (all accounts that are some account's sub-account when no
-- account is given), or the accounts of a status code.
CREATE PROCEDURE SubAccountGet(IN p_AccountID INT, IN p_AccountStatus VARCHAR(10))
BEGIN
    SELECT r.*
      FROM accounting.AccountRow r
     WHERE (p_AccountStatus IS NOT NULL AND r.AccountStatus = p_AccountStatus)
        OR (p_AccountStatus IS NULL AND ((p_AccountID IS NULL AND r.SubaccountOf IS NOT NULL) OR r.SubaccountOf = p_AccountID))
     ORDER BY r.Number;
END //

CREATE PROCEDURE AccountSearchExactGet(IN p_UserID INT, IN p_AccountNumber VARCHAR(100))
BEGIN
    SELECT r.*
      FROM accounting.AccountRow r
     WHERE r.Number = p_AccountNumber
     ORDER BY r.Number;
END //

-- The number of matches first, then at most p_NumberOfRecordToDisplay of them.
CREATE PROCEDURE AccountSearchContainsGet(IN p_UserID INT, IN p_AccountNumber VARCHAR(100), IN p_NumberOfRecordToDisplay INT)
BEGIN
    SELECT CAST(COUNT(*) AS INT) AS NumberOfRecord
      FROM accounting.Account a
     WHERE a.Number LIKE CONCAT('%', COALESCE(p_AccountNumber, ''), '%') OR a.Name LIKE CONCAT('%', COALESCE(p_AccountNumber, ''), '%');
    SELECT r.*
      FROM accounting.AccountRow r
     WHERE r.Number LIKE CONCAT('%', COALESCE(p_AccountNumber, ''), '%') OR r.Name LIKE CONCAT('%', COALESCE(p_AccountNumber, ''), '%')
     ORDER BY r.Number
     LIMIT p_NumberOfRecordToDisplay;
END //

-- ---------------------------------------------------------------------------------------------
-- Budgets and amendments (Budget, BudgetInfo(List), BudgetAmendment(Info(List)))
-- ---------------------------------------------------------------------------------------------

CREATE VIEW BudgetRow AS
SELECT b.BudgetID, b.AccountID, a.Number, a.Name, s.AccountStatus, b.BudgetYearID, y.BudgetYear, y.ExpirationDate,
       b.BudgetStatus, bs.BudgetStatusDesc, b.Amount, b.AmendedAmount, b.Encumbrances,
       a.AccountType AS AccountTypeID, b.CreatedDate, b.CreatedUserID, b.ModifiedDate, b.ModifiedUserID
  FROM accounting.Budget b
  JOIN accounting.Account a ON a.AccountID = b.AccountID
  LEFT JOIN faster.TLAccountStatus s ON s.AccountStatusID = a.Status
  LEFT JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
  LEFT JOIN faster.TLBudgetStatus bs ON bs.BudgetStatus = b.BudgetStatus //

CREATE PROCEDURE BudgetGet(
    IN p_BudgetID INT, IN p_AccountID INT, IN p_BudgetYearID INT, IN p_BudgetYear SMALLINT, IN p_AccountTypeID INT,
    IN p_BudgetStatus VARCHAR(10), IN p_UserID INT, IN p_AccountStatus VARCHAR(10))
BEGIN
    SELECT r.*
      FROM accounting.BudgetRow r
     WHERE (p_BudgetID IS NULL OR r.BudgetID = p_BudgetID)
       AND (p_AccountID IS NULL OR r.AccountID = p_AccountID)
       AND (p_BudgetYearID IS NULL OR r.BudgetYearID = p_BudgetYearID)
       AND (p_BudgetYear IS NULL OR r.BudgetYear = p_BudgetYear)
       AND (p_AccountTypeID IS NULL OR r.AccountTypeID = p_AccountTypeID)
       AND (p_BudgetStatus IS NULL OR r.BudgetStatus = p_BudgetStatus)
       AND (p_AccountStatus IS NULL OR r.AccountStatus = p_AccountStatus)
     ORDER BY r.Number, r.BudgetYear;
END //

CREATE PROCEDURE BudgetInsert(
    IN p_AccountID INT, IN p_BudgetYearID INT, IN p_BudgetStatus VARCHAR(10), IN p_Amount DECIMAL(18,2),
    IN p_AmendedAmount DECIMAL(18,2), IN p_EncumbrancesAmount DECIMAL(18,2), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    OUT p_BudgetID INT, IN p_CreatedUserID INT, OUT p_CreateDate DATETIME)
BEGIN
    SET p_CreateDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreateDate;
    INSERT INTO accounting.Budget (AccountID, BudgetYearID, BudgetStatus, Amount, AmendedAmount, Encumbrances,
                                   CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_AccountID, p_BudgetYearID, p_BudgetStatus, COALESCE(p_Amount, 0), COALESCE(p_AmendedAmount, 0),
            COALESCE(p_EncumbrancesAmount, 0), p_CreatedUserID, p_CreateDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_BudgetID = LAST_INSERT_ID();
END //

CREATE PROCEDURE BudgetUpdate(
    IN p_AccountID INT, IN p_BudgetYearID INT, IN p_BudgetStatus VARCHAR(10), IN p_Amount DECIMAL(18,2),
    IN p_AmendedAmount DECIMAL(18,2), IN p_EncumbrancesAmount DECIMAL(18,2), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_BudgetID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.Budget
       SET AccountID = p_AccountID, BudgetYearID = p_BudgetYearID, BudgetStatus = p_BudgetStatus, Amount = COALESCE(p_Amount, 0),
           AmendedAmount = COALESCE(p_AmendedAmount, 0), Encumbrances = COALESCE(p_EncumbrancesAmount, 0),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE BudgetID = p_BudgetID;
END //

CREATE PROCEDURE BudgetSpentGet(IN p_BudgetID INT)
BEGIN
    SELECT COALESCE(SUM(Amount), 0) AS TotalExpended FROM accounting.BudgetExpenditure WHERE BudgetID = p_BudgetID;
END //

-- Amendments by ID or of a budget; the amount under both names its readers use.
CREATE PROCEDURE BudgetAmendmentGet(IN p_BudgetAmendmentID INT, IN p_AmendmentID INT, IN p_BudgetID INT)
BEGIN
    SELECT m.AmendmentID, m.BudgetID, m.Amount, m.Amount AS BudgetAmendmentAmount, m.Comment, m.DatePosted,
           m.CreatedDate, m.CreatedUserID, m.ModifiedDate, m.ModifiedUserID
      FROM accounting.BudgetAmendment m
     WHERE (p_BudgetAmendmentID IS NULL OR m.AmendmentID = p_BudgetAmendmentID)
       AND (p_AmendmentID IS NULL OR m.AmendmentID = p_AmendmentID)
       AND (p_BudgetID IS NULL OR m.BudgetID = p_BudgetID)
     ORDER BY m.DatePosted, m.AmendmentID;
END //

-- Records the amendment and adds it to the budget's amended amount: two rows.
CREATE PROCEDURE BudgetAmendmentInsert(
    IN p_BudgetID INT, IN p_AmendmentAmount DECIMAL(18,2), IN p_Comment VARCHAR(1000), OUT p_DatePosted DATETIME,
    IN p_CreatedUserID INT, OUT p_CreateDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    OUT p_BudgetAmendmentID INT)
BEGIN
    SET p_CreateDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreateDate, p_DatePosted = p_CreateDate;
    INSERT INTO accounting.BudgetAmendment (BudgetID, Amount, Comment, DatePosted, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_BudgetID, p_AmendmentAmount, p_Comment, p_DatePosted, p_CreatedUserID, p_CreateDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_BudgetAmendmentID = LAST_INSERT_ID();
    UPDATE accounting.Budget
       SET AmendedAmount = AmendedAmount + p_AmendmentAmount, ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE BudgetID = p_BudgetID;
END //

DELIMITER ;
USE accounting;
DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Activities and their elements (Active, ActiveElement(List)), charges (Charge, ChargeList)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE ActiveGet(IN p_ActiveID INT, IN p_Organization VARCHAR(50), IN p_AccountActivityID INT, IN p_IsObsolete BOOLEAN, IN p_UserID INT)
BEGIN
    SELECT ac.ActiveID, ac.AccountActivityID, ac.Organization, ac.AccountSeparatorID, ac.NumberOfElements, ac.IsObsolete,
           ac.CreatedDate, ac.CreatedUserID, ac.ModifiedDate, ac.ModifiedUserID,
           COALESCE(o.OrganizationDesc, '') AS OrganizationDesc, COALESCE(aa.ActivityTypeDesc, '') AS ActivityTypeDesc
      FROM accounting.Active ac
      LEFT JOIN faster.TLOrganization o ON o.Organization = ac.Organization
      LEFT JOIN faster.IXLATOAccountActivity aa ON aa.AccountActivityID = ac.AccountActivityID
     WHERE (p_ActiveID IS NULL OR ac.ActiveID = p_ActiveID)
       AND (p_Organization IS NULL OR ac.Organization = p_Organization)
       AND (p_AccountActivityID IS NULL OR ac.AccountActivityID = p_AccountActivityID)
       AND (p_IsObsolete IS NULL OR ac.IsObsolete = p_IsObsolete)
     ORDER BY ac.Organization, ac.AccountActivityID;
END //

CREATE PROCEDURE ActiveInsert(
    OUT p_ActiveID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_AccountActivityID INT, IN p_Organization VARCHAR(50),
    IN p_AccountSeparatorID INT, IN p_NumberOfElements INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.Active (AccountActivityID, Organization, AccountSeparatorID, NumberOfElements, IsObsolete,
                                   CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_AccountActivityID, p_Organization, p_AccountSeparatorID, p_NumberOfElements, COALESCE(p_IsObsolete, 0),
            p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_ActiveID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ActiveUpdate(
    IN p_ActiveID INT, IN p_AccountActivityID INT, IN p_Organization VARCHAR(50), IN p_AccountSeparatorID INT,
    IN p_NumberOfElements INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.Active
       SET AccountActivityID = p_AccountActivityID, Organization = p_Organization, AccountSeparatorID = p_AccountSeparatorID,
           NumberOfElements = p_NumberOfElements, IsObsolete = COALESCE(p_IsObsolete, 0),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ActiveID = p_ActiveID;
END //

-- Elements by ID, or of an activity, element type and obsolete flag; by position exactly, or with
-- p_IsGreaterThan those after the position (1) or up to it (0).
CREATE PROCEDURE ActiveElementGet(
    IN p_ActiveElementID INT, IN p_ActiveID INT, IN p_AccountElementTypeID INT, IN p_Position INT, IN p_IsObsolete BOOLEAN,
    IN p_IsGreaterThan BOOLEAN)
BEGIN
    SELECT ae.ActiveElementID, ae.AccountElementTypeID, ae.ActiveID, ae.Position, ae.IsObsolete, ae.CreatedDate, ae.ModifiedDate,
           ae.CreatedUserID, ae.ModifiedUserID, COALESCE(et.ElementTypeDesc, '') AS ElementTypeDesc, ac.Organization,
           COALESCE(o.OrganizationDesc, '') AS OrganizationDesc, ac.NumberOfElements, COALESCE(aa.ActivityTypeDesc, '') AS ActivityTypeDesc
      FROM accounting.ActiveElement ae
      JOIN accounting.Active ac ON ac.ActiveID = ae.ActiveID
      LEFT JOIN faster.TLAccountElementType et ON et.AccountElementTypeID = ae.AccountElementTypeID
      LEFT JOIN faster.TLOrganization o ON o.Organization = ac.Organization
      LEFT JOIN faster.IXLATOAccountActivity aa ON aa.AccountActivityID = ac.AccountActivityID
     WHERE (p_ActiveElementID IS NULL OR ae.ActiveElementID = p_ActiveElementID)
       AND (p_ActiveID IS NULL OR ae.ActiveID = p_ActiveID)
       AND (p_AccountElementTypeID IS NULL OR ae.AccountElementTypeID = p_AccountElementTypeID)
       AND (p_Position IS NULL
            OR (p_IsGreaterThan IS NULL AND ae.Position = p_Position)
            OR (p_IsGreaterThan = 1 AND ae.Position > p_Position)
            OR (p_IsGreaterThan = 0 AND ae.Position <= p_Position))
       AND (p_IsObsolete IS NULL OR ae.IsObsolete = p_IsObsolete)
     ORDER BY ae.Position;
END //

CREATE PROCEDURE ActiveElementInsert(
    OUT p_ActiveElementID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_AccountElementTypeID INT, IN p_ActiveID INT,
    IN p_Position INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.ActiveElement (AccountElementTypeID, ActiveID, Position, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_AccountElementTypeID, p_ActiveID, p_Position, COALESCE(p_IsObsolete, 0), p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_ActiveElementID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ActiveElementUpdate(
    IN p_ActiveElementID INT, IN p_AccountElementTypeID INT, IN p_ActiveID INT, IN p_Position INT, IN p_IsObsolete BOOLEAN,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.ActiveElement
       SET AccountElementTypeID = p_AccountElementTypeID, ActiveID = p_ActiveID, Position = p_Position,
           IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ActiveElementID = p_ActiveElementID;
END //

-- Charges by ID, or of an activity narrowed by asset, department (and the department's
-- organization), level and charge type; the level-wide charge of an activity has neither asset
-- nor department. For the manage-department-override screen (p_IsFormManageDepartmentOverride)
-- the charges set for a department instead: those of the department given, else of every
-- department. With their charge type, activity, organization, asset, department and level.
CREATE PROCEDURE ChargeGet(
    IN p_ChargeID INT, IN p_ActiveID INT, IN p_AssetID INT, IN p_DepartmentID INT, IN p_Organization VARCHAR(50),
    IN p_LevelID INT, IN p_AccountChargeTypeID INT, IN p_UserID INT, IN p_IsFormManageDepartmentOverride BOOLEAN)
BEGIN
    SELECT c.ChargeID, c.ActiveID, c.AccountChargeTypeID, c.LevelID, c.AssetID, c.DepartmentID, c.IsObsolete,
           c.CreatedUserID, c.CreatedDate, c.ModifiedUserID, c.ModifiedDate, a.Organization,
           ct.AccountChargeTypeDesc AS ChargeTypeDesc, a.AccountActivityID, COALESCE(aa.ActivityTypeDesc, '') AS ActivityTypeDesc,
           COALESCE(o.OrganizationDesc, '') AS OrganizationDesc, a.NumberOfElements, ast.AssetNumber, d.DepartmentDesc,
           COALESCE(l.Level, '') AS Level
      FROM accounting.Charge c
      JOIN accounting.Active a ON a.ActiveID = c.ActiveID
      LEFT JOIN faster.TLAccountChargeType ct ON ct.AccountChargeTypeID = c.AccountChargeTypeID
      LEFT JOIN faster.IXLATOAccountActivity aa ON aa.AccountActivityID = a.AccountActivityID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.Organization
      LEFT JOIN asset.Asset ast ON ast.AssetID = c.AssetID
      LEFT JOIN faster.TLDepartment d ON d.DepartmentID = c.DepartmentID
      LEFT JOIN faster.IXLATOAccountChargeTypeLevel l ON l.LevelID = c.LevelID
     WHERE (p_ChargeID IS NULL OR c.ChargeID = p_ChargeID)
       AND (p_ActiveID IS NULL OR c.ActiveID = p_ActiveID)
       AND (p_AssetID IS NULL OR c.AssetID = p_AssetID)
       AND (p_DepartmentID IS NULL OR c.DepartmentID = p_DepartmentID)
       AND (p_Organization IS NULL OR a.Organization = p_Organization)
       AND (p_LevelID IS NULL OR c.LevelID = p_LevelID)
       AND (p_AccountChargeTypeID IS NULL OR c.AccountChargeTypeID = p_AccountChargeTypeID)
       AND (p_ChargeID IS NOT NULL OR p_LevelID IS NULL OR p_AssetID IS NOT NULL OR c.AssetID IS NULL)
       AND (COALESCE(p_IsFormManageDepartmentOverride, 0) = 1
            OR p_ChargeID IS NOT NULL OR p_LevelID IS NULL OR p_DepartmentID IS NOT NULL OR c.DepartmentID IS NULL)
       AND (COALESCE(p_IsFormManageDepartmentOverride, 0) = 0 OR c.DepartmentID IS NOT NULL)
     ORDER BY c.LevelID, c.ChargeID;
END //

CREATE PROCEDURE ChargeInsert(
    OUT p_ChargeID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_ActiveID INT, IN p_AccountChargeTypeID INT,
    IN p_LevelID INT, IN p_AssetID INT, IN p_DepartmentID INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.Charge (ActiveID, AccountChargeTypeID, LevelID, AssetID, DepartmentID, IsObsolete,
                                   CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_ActiveID, p_AccountChargeTypeID, p_LevelID, p_AssetID, p_DepartmentID, COALESCE(p_IsObsolete, 0),
            p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_ChargeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ChargeUpdate(
    IN p_ChargeID INT, IN p_ActiveID INT, IN p_AccountChargeTypeID INT, IN p_LevelID INT, IN p_AssetID INT, IN p_DepartmentID INT,
    IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.Charge
       SET ActiveID = p_ActiveID, AccountChargeTypeID = p_AccountChargeTypeID, LevelID = p_LevelID, AssetID = p_AssetID,
           DepartmentID = p_DepartmentID, IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE ChargeID = p_ChargeID;
END //

-- ---------------------------------------------------------------------------------------------
-- Credit cards, their budget lines and vendors (CreditCard, CreditCardAccount(List),
-- CreditCardVendor(List) and their Info readers)
-- ---------------------------------------------------------------------------------------------

-- Cards by ID, or by type, holder and last four digits (exactly, or holder and digits in part),
-- vendor they may be used with, account number of one of their budget lines (exactly or in part,
-- as the holder) and expiration date (from p_StartExpirationDate through p_EndExpirationDate).
CREATE PROCEDURE CreditCardGet(
    IN p_CreditCardID INT, IN p_CreditCardTypeID INT, IN p_CardHolderName VARCHAR(100), IN p_LastFourDigits VARCHAR(4), IN p_ExactMatch BOOLEAN,
    IN p_VendorID INT, IN p_AccountNumber VARCHAR(100), IN p_StartExpirationDate DATETIME, IN p_EndExpirationDate DATETIME)
BEGIN
    SELECT c.CreditCardID, c.CreditCardTypeID, t.CreditCardType, c.CardHolderName, c.LastFourDigits, c.ExpirationDate,
           c.CreatedDate, c.CreatedUserID, c.ModifiedDate, c.ModifiedUserID
      FROM accounting.CreditCard c
      LEFT JOIN faster.TLCreditCardType t ON t.CreditCardTypeID = c.CreditCardTypeID
     WHERE (p_CreditCardID IS NULL OR c.CreditCardID = p_CreditCardID)
       AND (p_CreditCardTypeID IS NULL OR c.CreditCardTypeID = p_CreditCardTypeID)
       AND (p_CardHolderName IS NULL
            OR (COALESCE(p_ExactMatch, 0) = 1 AND c.CardHolderName = p_CardHolderName)
            OR (COALESCE(p_ExactMatch, 0) = 0 AND c.CardHolderName LIKE CONCAT('%', p_CardHolderName, '%')))
       AND (p_LastFourDigits IS NULL
            OR (COALESCE(p_ExactMatch, 0) = 1 AND c.LastFourDigits = p_LastFourDigits)
            OR (COALESCE(p_ExactMatch, 0) = 0 AND c.LastFourDigits LIKE CONCAT('%', p_LastFourDigits, '%')))
       AND (p_VendorID IS NULL
            OR EXISTS (SELECT 1 FROM accounting.CreditCardVendor cv WHERE cv.CreditCardID = c.CreditCardID AND cv.VendorID = p_VendorID))
       AND (p_AccountNumber IS NULL
            OR EXISTS (SELECT 1
                         FROM accounting.CreditCardAccount ca
                         JOIN accounting.Budget b ON b.BudgetID = ca.BudgetID
                         JOIN accounting.Account a ON a.AccountID = b.AccountID
                        WHERE ca.CreditCardID = c.CreditCardID
                          AND ((COALESCE(p_ExactMatch, 0) = 1 AND a.Number = p_AccountNumber)
                               OR (COALESCE(p_ExactMatch, 0) = 0 AND a.Number LIKE CONCAT('%', p_AccountNumber, '%')))))
       AND (p_StartExpirationDate IS NULL OR c.ExpirationDate >= p_StartExpirationDate)
       AND (p_EndExpirationDate IS NULL OR c.ExpirationDate <= p_EndExpirationDate)
     ORDER BY c.CardHolderName, c.LastFourDigits;
END //

CREATE PROCEDURE CreditCardInsert(
    IN p_CreditCardTypeID INT, IN p_CardHolderName VARCHAR(100), IN p_LastFourDigits VARCHAR(4), IN p_ExpirationDate DATETIME,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, OUT p_CreditCardID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.CreditCard (CreditCardTypeID, CardHolderName, LastFourDigits, ExpirationDate, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_CreditCardTypeID, p_CardHolderName, p_LastFourDigits, p_ExpirationDate, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_CreditCardID = LAST_INSERT_ID();
END //

CREATE PROCEDURE CreditCardUpdate(
    IN p_CreditCardTypeID INT, IN p_CardHolderName VARCHAR(100), IN p_LastFourDigits VARCHAR(4), IN p_ExpirationDate DATETIME,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_CreditCardID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.CreditCard
       SET CreditCardTypeID = p_CreditCardTypeID, CardHolderName = p_CardHolderName, LastFourDigits = p_LastFourDigits,
           ExpirationDate = p_ExpirationDate, ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE CreditCardID = p_CreditCardID;
END //

CREATE PROCEDURE CreditCardDelete(IN p_CreditCardID INT)
BEGIN
    DELETE FROM accounting.CreditCard WHERE CreditCardID = p_CreditCardID;
END //

-- A card's budget lines with their budget and account, narrowed by account status, budget status
-- and account number (exactly, or in part).
CREATE PROCEDURE CreditCardAccountGet(
    IN p_CreditCardAccountID INT, IN p_CreditCardID INT, IN p_BudgetID INT, IN p_IsDefault BOOLEAN, IN p_AccountNumber VARCHAR(100),
    IN p_AccountStatusID INT, IN p_IsExactMatch BOOLEAN, IN p_BudgetStatus VARCHAR(10))
BEGIN
    SELECT ca.CreditCardAccountID, ca.BudgetID, ca.CreditCardID, ca.Encumbered, ca.Expended, ca.MaxPurchaseLimit, ca.IsDefault,
           ca.IsObsolete, ca.CreatedDate, ca.CreatedUserID, ca.ModifiedDate, ca.ModifiedUserID,
           b.BudgetYearID, y.BudgetYear, b.Amount, b.AmendedAmount, b.Encumbrances, b.BudgetStatus,
           a.AccountID, a.Number, a.Name, a.Status, s.AccountStatusDesc AS AccountStatus
      FROM accounting.CreditCardAccount ca
      JOIN accounting.Budget b ON b.BudgetID = ca.BudgetID
      JOIN accounting.Account a ON a.AccountID = b.AccountID
      LEFT JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
      LEFT JOIN faster.TLAccountStatus s ON s.AccountStatusID = a.Status
     WHERE (p_CreditCardAccountID IS NULL OR ca.CreditCardAccountID = p_CreditCardAccountID)
       AND (p_CreditCardID IS NULL OR ca.CreditCardID = p_CreditCardID)
       AND (p_BudgetID IS NULL OR ca.BudgetID = p_BudgetID)
       AND (p_IsDefault IS NULL OR ca.IsDefault = p_IsDefault)
       AND (p_AccountStatusID IS NULL OR a.Status = p_AccountStatusID)
       AND (p_BudgetStatus IS NULL OR b.BudgetStatus = p_BudgetStatus)
       AND (p_AccountNumber IS NULL
            OR (COALESCE(p_IsExactMatch, 0) = 1 AND a.Number = p_AccountNumber)
            OR (COALESCE(p_IsExactMatch, 0) = 0 AND a.Number LIKE CONCAT('%', p_AccountNumber, '%')))
     ORDER BY a.Number, y.BudgetYear;
END //

CREATE PROCEDURE CreditCardAccountInsert(
    IN p_BudgetID INT, IN p_CreditCardID INT, IN p_Encumbered DECIMAL(18,2), IN p_Expended DECIMAL(18,2), IN p_MaxPurchaseLimit DECIMAL(18,2),
    IN p_IsDefault BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    OUT p_CreditCardAccountID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.CreditCardAccount (BudgetID, CreditCardID, Encumbered, Expended, MaxPurchaseLimit, IsDefault, IsObsolete,
                                              CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_BudgetID, p_CreditCardID, COALESCE(p_Encumbered, 0), COALESCE(p_Expended, 0), COALESCE(p_MaxPurchaseLimit, 0),
            COALESCE(p_IsDefault, 0), COALESCE(p_IsObsolete, 0), p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_CreditCardAccountID = LAST_INSERT_ID();
END //

CREATE PROCEDURE CreditCardAccountUpdate(
    IN p_BudgetID INT, IN p_CreditCardID INT, IN p_Encumbered DECIMAL(18,2), IN p_Expended DECIMAL(18,2), IN p_MaxPurchaseLimit DECIMAL(18,2),
    IN p_IsDefault BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_CreditCardAccountID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.CreditCardAccount
       SET BudgetID = p_BudgetID, CreditCardID = p_CreditCardID, Encumbered = COALESCE(p_Encumbered, 0), Expended = COALESCE(p_Expended, 0),
           MaxPurchaseLimit = COALESCE(p_MaxPurchaseLimit, 0), IsDefault = COALESCE(p_IsDefault, 0), IsObsolete = COALESCE(p_IsObsolete, 0),
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE CreditCardAccountID = p_CreditCardAccountID;
END //

CREATE PROCEDURE CreditCardAccountDelete(IN p_CreditCardAccountID INT)
BEGIN
    DELETE FROM accounting.CreditCardAccount WHERE CreditCardAccountID = p_CreditCardAccountID;
END //

-- Takes the default mark off the card's budget lines; answers whether one had it.
CREATE PROCEDURE ClearDefaultCreditCardBudgetLineItem(IN p_CreditCardID INT, IN p_ModifiedUserID INT)
BEGIN
    DECLARE v_Cleared BOOLEAN;
    UPDATE accounting.CreditCardAccount
       SET IsDefault = 0, ModifiedUserID = p_ModifiedUserID, ModifiedDate = UTC_TIMESTAMP()
     WHERE CreditCardID = p_CreditCardID AND IsDefault = 1;
    SET v_Cleared = ROW_COUNT() > 0;
    SELECT v_Cleared AS Cleared;
END //

-- A card's vendors, or a vendor's cards, with the vendor and the card: narrowed by the link's
-- obsolete flag, cards not expired on p_FilterDate, and cards with (1) or without (0) an order of
-- the vendor still outstanding (on order or partially received).
CREATE PROCEDURE CreditCardVendorGet(
    IN p_CreditCardVendorID INT, IN p_CreditCardID INT, IN p_VendorID INT, IN p_FilterDate DATETIME,
    IN p_HavingOutstandingOrders BOOLEAN, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT cv.CreditCardVendorID, cv.CreditCardID, cv.VendorID, cv.IsObsolete, cv.CreatedUserID, cv.CreatedDate,
           cv.ModifiedUserID, cv.ModifiedDate, v.VendorName, v.VendorCode, v.VendorPhone, v.VendorCity, v.VendorState,
           v.VendorStatus, c.CreditCardTypeID, t.CreditCardType, c.CardHolderName, c.LastFourDigits
      FROM accounting.CreditCardVendor cv
      JOIN accounting.CreditCard c ON c.CreditCardID = cv.CreditCardID
      LEFT JOIN faster.TLCreditCardType t ON t.CreditCardTypeID = c.CreditCardTypeID
      LEFT JOIN vendor.vVendorRow v ON v.VendorID = cv.VendorID
     WHERE (p_CreditCardVendorID IS NULL OR cv.CreditCardVendorID = p_CreditCardVendorID)
       AND (p_CreditCardID IS NULL OR cv.CreditCardID = p_CreditCardID)
       AND (p_VendorID IS NULL OR cv.VendorID = p_VendorID)
       AND (p_IsObsolete IS NULL OR cv.IsObsolete = p_IsObsolete)
       AND (p_FilterDate IS NULL OR c.ExpirationDate >= p_FilterDate)
       AND (p_HavingOutstandingOrders IS NULL
            OR p_HavingOutstandingOrders = EXISTS (SELECT 1 FROM inventory.`Order` o
                                                    WHERE o.CreditCardID = cv.CreditCardID AND o.VendorID = cv.VendorID
                                                      AND o.OrderDeliveryStatusID IN (1, 3)))
     ORDER BY cv.CreditCardVendorID;
END //

CREATE PROCEDURE CreditCardVendorInsert(
    OUT p_CreditCardVendorID INT, IN p_CreditCardID INT, IN p_VendorID INT, IN p_CreatedUserID INT, IN p_ModifiedUserID INT,
    IN p_IsObsolete BOOLEAN, OUT p_CreatedDate DATETIME, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.CreditCardVendor (CreditCardID, VendorID, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_CreditCardID, p_VendorID, COALESCE(p_IsObsolete, 0), p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_CreditCardVendorID = LAST_INSERT_ID();
END //

CREATE PROCEDURE CreditCardVendorUpdate(IN p_IsObsolete BOOLEAN, IN p_CreditCardVendorID INT, IN p_CreditCardID INT, IN p_VendorID INT,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.CreditCardVendor
       SET IsObsolete = COALESCE(p_IsObsolete, 0), CreditCardID = COALESCE(p_CreditCardID, CreditCardID),
           VendorID = COALESCE(p_VendorID, VendorID), ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE CreditCardVendorID = p_CreditCardVendorID;
END //

CREATE PROCEDURE CreditCardVendorDelete(IN p_CreditCardVendorID INT)
BEGIN
    DELETE FROM accounting.CreditCardVendor WHERE CreditCardVendorID = p_CreditCardVendorID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Adjustments to billing (Adjustment)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE Adjustment (
    AdjustmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Organization VARCHAR(50) NULL,
    AccountChargeTypeID INT NOT NULL,
    AdjustmentDocumentID INT NOT NULL,
    DocumentID INT NULL,
    DepartmentID INT NOT NULL,
    AssetID INT NULL,
    CreditID INT NULL,
    Reason VARCHAR(512) NOT NULL,
    Amount DECIMAL(18,2) NOT NULL,
    IsBilled BOOLEAN NOT NULL DEFAULT 0,
    StatementID INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL
);

DELIMITER //

-- The columns every adjustment reader takes: the adjustment with its asset, department, document
-- kind, charge type and organization.
CREATE VIEW AdjustmentRow AS
SELECT j.AdjustmentID, j.Organization, j.AccountChargeTypeID, j.AdjustmentDocumentID, j.DepartmentID, j.DocumentID, j.AssetID, j.Reason,
       j.Amount, j.IsBilled, j.CreatedDate, j.CreatedUserID, j.StatementID, j.CreditID,
       a.AssetNumber, COALESCE(d.Department, '') AS Department, COALESCE(d.DepartmentDesc, '') AS DepartmentDesc,
       COALESCE(ad.AdjustmentDocumentDesc, '') AS AdjustmentDocumentDesc, COALESCE(ct.AccountChargeTypeDesc, '') AS ChargeTypeDesc,
       o.OrganizationDesc
  FROM accounting.Adjustment j
  LEFT JOIN asset.Asset a ON a.AssetID = j.AssetID
  LEFT JOIN faster.TLDepartment d ON d.DepartmentID = j.DepartmentID
  LEFT JOIN faster.IXLATOAdjustmentDocument ad ON ad.AdjustmentDocumentID = j.AdjustmentDocumentID
  LEFT JOIN faster.TLAccountChargeType ct ON ct.AccountChargeTypeID = j.AccountChargeTypeID
  LEFT JOIN faster.TLOrganization o ON o.Organization = j.Organization //

CREATE PROCEDURE AdjustmentGet(IN p_AdjustmentID INT, IN p_CreditID INT)
BEGIN
    SELECT r.*
      FROM accounting.AdjustmentRow r
     WHERE (p_AdjustmentID IS NULL OR r.AdjustmentID = p_AdjustmentID)
       AND (p_CreditID IS NULL OR r.CreditID = p_CreditID)
     ORDER BY r.AdjustmentID;
END //

-- Adjustments by document, asset number (exactly, or holding it), organization, charge type,
-- department, billed or not and the range they were made in; every filter left NULL is no filter.
CREATE PROCEDURE AdjustmentSearchGet(
    IN p_DocumentID INT, IN p_AssetNumber VARCHAR(20), IN p_Organization VARCHAR(50), IN p_AccountChargeTypeID INT, IN p_DepartmentID INT,
    IN p_ExactMatchFlag BOOLEAN, IN p_Billed BOOLEAN, IN p_UnBilled BOOLEAN, IN p_StartDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    SELECT r.*
      FROM accounting.AdjustmentRow r
     WHERE (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
       AND (p_AssetNumber IS NULL
            OR (COALESCE(p_ExactMatchFlag, 0) = 1 AND r.AssetNumber = p_AssetNumber)
            OR (COALESCE(p_ExactMatchFlag, 0) = 0 AND r.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')))
       AND (p_Organization IS NULL OR r.Organization = p_Organization)
       AND (p_AccountChargeTypeID IS NULL OR r.AccountChargeTypeID = p_AccountChargeTypeID)
       AND (p_DepartmentID IS NULL OR r.DepartmentID = p_DepartmentID)
       AND ((COALESCE(p_Billed, 0) = 0 AND COALESCE(p_UnBilled, 0) = 0)
            OR (p_Billed = 1 AND r.IsBilled = 1) OR (p_UnBilled = 1 AND r.IsBilled = 0))
       AND (p_StartDate IS NULL OR r.CreatedDate >= p_StartDate)
       AND (p_EndDate IS NULL OR r.CreatedDate < p_EndDate)
     ORDER BY r.CreatedDate DESC, r.AdjustmentID DESC;
END //

CREATE PROCEDURE AdjustmentInsert(
    IN p_Organization VARCHAR(50), IN p_AccountChargeTypeID INT, IN p_AdjustmentDocumentID INT, IN p_DocumentID INT, IN p_DepartmentID INT,
    IN p_AssetID INT, IN p_CreditID INT, IN p_Reason VARCHAR(512), IN p_Amount DECIMAL(18,2), IN p_IsBilled BOOLEAN, IN p_StatementID INT,
    OUT p_AdjustmentID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    INSERT INTO accounting.Adjustment (Organization, AccountChargeTypeID, AdjustmentDocumentID, DocumentID, DepartmentID, AssetID, CreditID,
                                       Reason, Amount, IsBilled, StatementID, CreatedUserID, CreatedDate)
    VALUES (p_Organization, p_AccountChargeTypeID, p_AdjustmentDocumentID, p_DocumentID, p_DepartmentID, p_AssetID, p_CreditID,
            p_Reason, p_Amount, COALESCE(p_IsBilled, 0), p_StatementID, p_CreatedUserID, p_CreatedDate);
    SET p_AdjustmentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AdjustmentUpdate(
    IN p_AdjustmentID INT, IN p_Amount DECIMAL(18,2), IN p_AdjustmentDocumentID INT, IN p_DocumentID INT, IN p_AccountChargeTypeID INT,
    IN p_Reason VARCHAR(512))
BEGIN
    UPDATE accounting.Adjustment
       SET Amount = p_Amount, AdjustmentDocumentID = p_AdjustmentDocumentID, DocumentID = p_DocumentID,
           AccountChargeTypeID = p_AccountChargeTypeID, Reason = p_Reason
     WHERE AdjustmentID = p_AdjustmentID;
END //

CREATE PROCEDURE AdjustmentDelete(IN p_AdjustmentID INT)
BEGIN
    DELETE FROM accounting.Adjustment WHERE AdjustmentID = p_AdjustmentID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Payables (Payable): a payment run; the parts invoices and sublets it pays carry its ID.
-- ---------------------------------------------------------------------------------------------

CREATE TABLE Payable (
    PayableID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL
);

DELIMITER //

CREATE PROCEDURE PayableGet(IN p_PayableID INT)
BEGIN
    SELECT PayableID, CreatedUserID, CreatedDate FROM accounting.Payable WHERE PayableID = p_PayableID;
END //

CREATE PROCEDURE PayableInsert(OUT p_PayableID INT, IN p_CreatedUserID INT)
BEGIN
    INSERT INTO accounting.Payable (CreatedUserID, CreatedDate) VALUES (COALESCE(p_CreatedUserID, 0), UTC_TIMESTAMP());
    SET p_PayableID = LAST_INSERT_ID();
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Begin-FY meter readings (BeginFYMeterReadings, BeginFYMeterReadingsInfoList): the history of
-- the month set as the start of the fiscal year's meter readings, newest first, with who set it.
-- The code sends the two dates as bare types; the row takes the server's time instead.
-- ---------------------------------------------------------------------------------------------

CREATE TABLE BeginFYMeterReadingHistory (
    BeginFYMeterReadingID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BeginFiscalMonth VARCHAR(20) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL
);

DELIMITER //

CREATE PROCEDURE BeginFYMeterReadingHistoryGet()
BEGIN
    SELECT h.BeginFYMeterReadingID, h.BeginFiscalMonth, h.CreatedUserID, h.CreatedDate, h.ModifiedUserID, h.ModifiedDate,
           COALESCE(u.UserName, '') AS UserName
      FROM accounting.BeginFYMeterReadingHistory h
      LEFT JOIN security.Users u ON u.UserID = h.CreatedUserID
     ORDER BY h.BeginFYMeterReadingID DESC;
END //

CREATE PROCEDURE BeginFYMeterReadingHistoryInsert(
    OUT p_BeginFYMeterReadingID INT, IN p_CreatedUserID INT, IN p_CreatedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_ModifiedDate DATETIME, IN p_BeginFiscalMonth VARCHAR(20))
BEGIN
    INSERT INTO accounting.BeginFYMeterReadingHistory (BeginFiscalMonth, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_BeginFiscalMonth, COALESCE(p_CreatedUserID, 0), UTC_TIMESTAMP(), COALESCE(p_ModifiedUserID, 0), UTC_TIMESTAMP());
    SET p_BeginFYMeterReadingID = LAST_INSERT_ID();
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Charge percents: how a charge is split (PercentOfCharge is a fraction of it), and the elements
-- each split's charge string is made of, one per element of the charge's activity
-- (ChargePercent(List), ChargeElement(List) and their Info readers)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE ChargePercent (
    ChargePercentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ChargeID INT NOT NULL,
    PercentOfCharge DECIMAL(9,6) NOT NULL DEFAULT 0,
    Comment VARCHAR(256) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_ChargePercent_Charge FOREIGN KEY (ChargeID) REFERENCES Charge (ChargeID)
);

CREATE TABLE ChargeElement (
    ChargeElementID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ActiveElementID INT NOT NULL,
    ChargePercentID INT NOT NULL,
    StaticRB BOOLEAN NULL,
    StaticText VARCHAR(60) NULL,
    AccountRB BOOLEAN NULL,
    AccountID INT NULL,
    ColumnRB BOOLEAN NULL,
    ColumnTableID INT NULL,
    `Column` VARCHAR(100) NULL,
    StartingPosition INT NULL,
    Length INT NULL,
    EqualsWhere VARCHAR(100) NULL,
    EqualsStaticRB BOOLEAN NULL,
    EqualsStaticText VARCHAR(60) NULL,
    EqualsColumnRB BOOLEAN NULL,
    EqualsTableID INT NULL,
    EqualsJoinOn VARCHAR(100) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_ChargeElement (ActiveElementID, ChargePercentID),
    CONSTRAINT FK_ChargeElement_ChargePercent FOREIGN KEY (ChargePercentID) REFERENCES ChargePercent (ChargePercentID),
    CONSTRAINT FK_ChargeElement_ActiveElement FOREIGN KEY (ActiveElementID) REFERENCES ActiveElement (ActiveElementID)
);

DELIMITER //

-- By ID, or the splits of a charge; with a position, only the splits that have no element at
-- that position of the charge's activity yet. With the charge's asset, department, charge type,
-- activity and organization.
CREATE PROCEDURE ChargePercentGet(IN p_ChargePercentID INT, IN p_ChargeID INT, IN p_MissingChargeElementPosition INT)
BEGIN
    SELECT cp.ChargePercentID, cp.ChargeID, cp.PercentOfCharge, cp.Comment, cp.IsObsolete,
           cp.CreatedUserID, cp.CreatedDate, cp.ModifiedUserID, cp.ModifiedDate,
           a.AssetNumber, d.DepartmentDesc, ct.AccountChargeTypeDesc AS ChargeTypeDesc, aa.ActivityTypeDesc,
           ac.Organization, o.OrganizationDesc
      FROM accounting.ChargePercent cp
      JOIN accounting.Charge c ON c.ChargeID = cp.ChargeID
      JOIN accounting.Active ac ON ac.ActiveID = c.ActiveID
      LEFT JOIN asset.Asset a ON a.AssetID = c.AssetID
      LEFT JOIN faster.TLDepartment d ON d.DepartmentID = c.DepartmentID
      LEFT JOIN faster.TLAccountChargeType ct ON ct.AccountChargeTypeID = c.AccountChargeTypeID
      LEFT JOIN faster.IXLATOAccountActivity aa ON aa.AccountActivityID = ac.AccountActivityID
      LEFT JOIN faster.TLOrganization o ON o.Organization = ac.Organization
     WHERE (p_ChargePercentID IS NULL OR cp.ChargePercentID = p_ChargePercentID)
       AND (p_ChargeID IS NULL OR cp.ChargeID = p_ChargeID)
       AND (p_MissingChargeElementPosition IS NULL
            OR NOT EXISTS (SELECT 1 FROM accounting.ChargeElement ce
                             JOIN accounting.ActiveElement ae ON ae.ActiveElementID = ce.ActiveElementID
                            WHERE ce.ChargePercentID = cp.ChargePercentID AND ae.Position = p_MissingChargeElementPosition))
     ORDER BY cp.ChargeID, cp.ChargePercentID;
END //

CREATE PROCEDURE ChargePercentInsert(
    OUT p_ChargePercentID INT, IN p_ChargeID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_PercentOfCharge DECIMAL(9,6),
    IN p_Comment VARCHAR(256), IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.ChargePercent (ChargeID, PercentOfCharge, Comment, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_ChargeID, COALESCE(p_PercentOfCharge, 0), p_Comment, COALESCE(p_IsObsolete, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate,
            COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_ChargePercentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ChargePercentUpdate(
    IN p_ChargePercentID INT, IN p_PercentOfCharge DECIMAL(9,6), IN p_Comment VARCHAR(256), IN p_IsObsolete BOOLEAN,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.ChargePercent
       SET PercentOfCharge = COALESCE(p_PercentOfCharge, 0), Comment = p_Comment, IsObsolete = COALESCE(p_IsObsolete, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE ChargePercentID = p_ChargePercentID;
END //

-- The fraction of the charge its other splits in use already take (NULL when there are none).
CREATE PROCEDURE ChargePercentTotal(IN p_ChargeID INT, IN p_ChargePercentID INT)
BEGIN
    SELECT SUM(PercentOfCharge) AS PercentOfCharge
      FROM accounting.ChargePercent
     WHERE ChargeID = p_ChargeID AND IsObsolete = 0 AND (p_ChargePercentID IS NULL OR ChargePercentID <> p_ChargePercentID);
END //

-- By ID, by split (up to an element position), by split and activity element (the duplicate
-- check reads the ID as a scalar), or by obsolete flag of the element or of its activity element;
-- with the element's type, position and organization.
CREATE PROCEDURE ChargeElementGet(
    IN p_ChargeElementID INT, IN p_ChargePercentID INT, IN p_ActiveElementID INT, IN p_MaxElementNo INT, IN p_IsObsolete BOOLEAN,
    IN p_ActiveElementIsObsolete BOOLEAN)
BEGIN
    SELECT ce.ChargeElementID, ce.ActiveElementID, ce.ChargePercentID, ce.StaticRB, ce.StaticText, ce.AccountRB, ce.AccountID,
           ce.ColumnRB, ce.ColumnTableID, ce.`Column`, ce.StartingPosition, ce.Length, ce.EqualsWhere, ce.EqualsStaticRB,
           ce.EqualsStaticText, ce.EqualsColumnRB, ce.EqualsTableID, ce.EqualsJoinOn, ce.IsObsolete,
           ce.CreatedUserID, ce.CreatedDate, ce.ModifiedUserID, ce.ModifiedDate,
           COALESCE(et.ElementTypeDesc, '') AS ElementTypeDesc, ae.Position, ac.Organization
      FROM accounting.ChargeElement ce
      JOIN accounting.ActiveElement ae ON ae.ActiveElementID = ce.ActiveElementID
      JOIN accounting.Active ac ON ac.ActiveID = ae.ActiveID
      LEFT JOIN faster.TLAccountElementType et ON et.AccountElementTypeID = ae.AccountElementTypeID
     WHERE (p_ChargeElementID IS NULL OR ce.ChargeElementID = p_ChargeElementID)
       AND (p_ChargePercentID IS NULL OR ce.ChargePercentID = p_ChargePercentID)
       AND (p_ActiveElementID IS NULL OR ce.ActiveElementID = p_ActiveElementID)
       AND (p_MaxElementNo IS NULL OR ae.Position <= p_MaxElementNo)
       AND (p_IsObsolete IS NULL OR ce.IsObsolete = p_IsObsolete)
       AND (p_ActiveElementIsObsolete IS NULL OR ae.IsObsolete = p_ActiveElementIsObsolete)
     ORDER BY ce.ChargePercentID, ae.Position;
END //

CREATE PROCEDURE ChargeElementInsert(
    OUT p_ChargeElementID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_ActiveElementID INT, IN p_ChargePercentID INT,
    IN p_StaticRB BOOLEAN, IN p_StaticText VARCHAR(60), IN p_AccountRB BOOLEAN, IN p_AccountID INT, IN p_ColumnRB BOOLEAN,
    IN p_ColumnTableID INT, IN p_Column VARCHAR(100), IN p_StartingPosition INT, IN p_Length INT, IN p_EqualsWhere VARCHAR(100),
    IN p_EqualsStaticRB BOOLEAN, IN p_EqualsStaticText VARCHAR(60), IN p_EqualsColumnRB BOOLEAN, IN p_EqualsTableID INT,
    IN p_EqualsJoinOn VARCHAR(100), IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO accounting.ChargeElement (ActiveElementID, ChargePercentID, StaticRB, StaticText, AccountRB, AccountID, ColumnRB, ColumnTableID,
                                          `Column`, StartingPosition, Length, EqualsWhere, EqualsStaticRB, EqualsStaticText, EqualsColumnRB,
                                          EqualsTableID, EqualsJoinOn, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_ActiveElementID, p_ChargePercentID, p_StaticRB, p_StaticText, p_AccountRB, p_AccountID, p_ColumnRB, p_ColumnTableID,
            p_Column, p_StartingPosition, p_Length, p_EqualsWhere, p_EqualsStaticRB, p_EqualsStaticText, p_EqualsColumnRB,
            p_EqualsTableID, p_EqualsJoinOn, COALESCE(p_IsObsolete, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate,
            COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_ChargeElementID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ChargeElementUpdate(
    IN p_ChargeElementID INT, IN p_ActiveElementID INT, IN p_ChargePercentID INT, IN p_StaticRB BOOLEAN, IN p_StaticText VARCHAR(60),
    IN p_AccountRB BOOLEAN, IN p_AccountID INT, IN p_ColumnRB BOOLEAN, IN p_ColumnTableID INT, IN p_Column VARCHAR(100),
    IN p_StartingPosition INT, IN p_Length INT, IN p_EqualsWhere VARCHAR(100), IN p_EqualsStaticRB BOOLEAN,
    IN p_EqualsStaticText VARCHAR(60), IN p_EqualsColumnRB BOOLEAN, IN p_EqualsTableID INT, IN p_EqualsJoinOn VARCHAR(100),
    IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE accounting.ChargeElement
       SET ActiveElementID = p_ActiveElementID, ChargePercentID = p_ChargePercentID, StaticRB = p_StaticRB, StaticText = p_StaticText,
           AccountRB = p_AccountRB, AccountID = p_AccountID, ColumnRB = p_ColumnRB, ColumnTableID = p_ColumnTableID, `Column` = p_Column,
           StartingPosition = p_StartingPosition, Length = p_Length, EqualsWhere = p_EqualsWhere, EqualsStaticRB = p_EqualsStaticRB,
           EqualsStaticText = p_EqualsStaticText, EqualsColumnRB = p_EqualsColumnRB, EqualsTableID = p_EqualsTableID,
           EqualsJoinOn = p_EqualsJoinOn, IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE ChargeElementID = p_ChargeElementID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Encumbrance adjustments of a budget (EncumbranceAdjustments, EncumbranceAdjustmentsInfo(List))
-- ---------------------------------------------------------------------------------------------

CREATE TABLE BudgetEncumbrance (
    EncumbranceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BudgetID INT NOT NULL,
    Amount DECIMAL(18,2) NOT NULL,
    Comment VARCHAR(1000) NULL,
    DatePosted DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_BudgetEncumbrance_Budget FOREIGN KEY (BudgetID) REFERENCES Budget (BudgetID)
);

DELIMITER //

-- By ID or of a budget; the amount under both names its readers use.
CREATE PROCEDURE EncumbranceAdjustmentsGet(IN p_EncumbranceID INT, IN p_BudgetID INT)
BEGIN
    SELECT e.EncumbranceID, e.BudgetID, e.Amount, e.Amount AS BudgetEncumbranceAmount, COALESCE(e.Comment, '') AS Comment, e.DatePosted,
           e.CreatedDate, e.CreatedUserID, e.ModifiedDate, e.ModifiedUserID
      FROM accounting.BudgetEncumbrance e
     WHERE (p_EncumbranceID IS NULL OR e.EncumbranceID = p_EncumbranceID)
       AND (p_BudgetID IS NULL OR e.BudgetID = p_BudgetID)
     ORDER BY e.DatePosted, e.EncumbranceID;
END //

-- Records the adjustment and adds it to the budget's encumbrances: two rows.
CREATE PROCEDURE BudgetEncumranceInsert(
    IN p_EncumbranceAmount DECIMAL(18,2), IN p_Comment VARCHAR(1000), OUT p_DatePosted DATETIME, IN p_BudgetID INT,
    OUT p_EncumbranceID INT, IN p_CreatedUserID INT, OUT p_CreateDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreateDate = UTC_TIMESTAMP(), p_ModifiedDate = p_CreateDate, p_DatePosted = p_CreateDate;
    INSERT INTO accounting.BudgetEncumbrance (BudgetID, Amount, Comment, DatePosted, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_BudgetID, p_EncumbranceAmount, p_Comment, p_DatePosted, COALESCE(p_CreatedUserID, 0), p_CreateDate,
            COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_EncumbranceID = LAST_INSERT_ID();
    UPDATE accounting.Budget
       SET Encumbrances = Encumbrances + p_EncumbranceAmount, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE BudgetID = p_BudgetID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Spending against budgets: the five budgets of the current budget year that spent the most
-- (AccountingExpenditureInfoList), and the purchase order and card lines of a budget
-- (AccountingExpenditureDetailInfoList)
-- ---------------------------------------------------------------------------------------------

DELIMITER //

-- The current budget year is the one today falls in that has budgets, else the latest with budgets.
CREATE PROCEDURE AccountingTopFiveGet()
BEGIN
    DECLARE v_BudgetYearID INT;
    SET v_BudgetYearID = (SELECT y.BudgetYearID FROM faster.TLBudgetYear y
                           WHERE UTC_TIMESTAMP() >= y.EffectiveDate AND UTC_TIMESTAMP() < DATE_ADD(y.ExpirationDate, INTERVAL 1 DAY)
                             AND EXISTS (SELECT 1 FROM accounting.Budget b WHERE b.BudgetYearID = y.BudgetYearID)
                           ORDER BY y.BudgetYear DESC LIMIT 1);
    IF v_BudgetYearID IS NULL THEN
        SET v_BudgetYearID = (SELECT b.BudgetYearID FROM accounting.Budget b JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
                               ORDER BY y.BudgetYear DESC LIMIT 1);
    END IF;
    SELECT a.AccountID, a.Number, a.Name, CONCAT(a.Number, ' - ', y.BudgetYear, ' - ', a.Name) AS AccountNumberYearName,
           y.BudgetYear, b.BudgetID, b.Amount + b.AmendedAmount AS Budgeted, b.Encumbrances,
           COALESCE((SELECT SUM(e.Amount) FROM accounting.BudgetExpenditure e WHERE e.BudgetID = b.BudgetID), 0) AS Spent
      FROM accounting.Budget b
      JOIN accounting.Account a ON a.AccountID = b.AccountID
      JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
     WHERE b.BudgetYearID = v_BudgetYearID
     ORDER BY Spent DESC, a.Number
     LIMIT 5;
END //

-- The purchase order lines and card lines charged to the account's budget (by budget, or by the
-- account and budget year): those with something encumbered, or those with something spent.
CREATE PROCEDURE GetAccountExpenditureDetails(IN p_AccountID INT, IN p_BudgetID INT, IN p_BudgetYear INT, IN p_IsEncumbrances BOOLEAN)
BEGIN
    SELECT x.*
      FROM (SELECT po.PurchaseOrderNumber, y.BudgetYear, a.Number AS AccountNumber, pa.Encumbered, pa.Expended, pa.FundedAmount,
                   po.VendorID, '' AS CardHolderName, '' AS LastFourDigits, '' AS CreditCardAccountNumber, 0 AS CreditCardTypeID,
                   FALSE AS IsCreditCard, b.BudgetID, b.AccountID
              FROM vendor.PurchaseOrderAccount pa
              JOIN vendor.PurchaseOrder po ON po.PurchaseOrderID = pa.PurchaseOrderID
              JOIN accounting.Budget b ON b.BudgetID = pa.BudgetID
              JOIN accounting.Account a ON a.AccountID = b.AccountID
              JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
             WHERE pa.IsObsolete = 0
            UNION ALL
            SELECT '' AS PurchaseOrderNumber, y.BudgetYear, a.Number, ca.Encumbered, ca.Expended, ca.MaxPurchaseLimit,
                   0 AS VendorID, c.CardHolderName, c.LastFourDigits, a.Number, c.CreditCardTypeID, TRUE, b.BudgetID, b.AccountID
              FROM accounting.CreditCardAccount ca
              JOIN accounting.CreditCard c ON c.CreditCardID = ca.CreditCardID
              JOIN accounting.Budget b ON b.BudgetID = ca.BudgetID
              JOIN accounting.Account a ON a.AccountID = b.AccountID
              JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
             WHERE ca.IsObsolete = 0) x
     WHERE (p_AccountID IS NULL OR x.AccountID = p_AccountID)
       AND (p_BudgetID IS NULL OR p_BudgetID = 0 OR x.BudgetID = p_BudgetID)
       AND (p_BudgetYear IS NULL OR p_BudgetYear = 0 OR x.BudgetYear = p_BudgetYear)
       AND (CASE WHEN COALESCE(p_IsEncumbrances, 0) = 1 THEN x.Encumbered <> 0 ELSE x.Expended <> 0 END)
     ORDER BY x.IsCreditCard, x.PurchaseOrderNumber, x.CardHolderName;
END //

DELIMITER ;
