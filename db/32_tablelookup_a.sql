-- Code tables of TableLookup/ from account types through budget years (faster schema): the cached
-- IXLATO* lookup lists, with the rows the code's enums give fixed ids for (Common/*.cs), and the
-- editable TL* code tables (account charge/element types, separators, statuses and tables,
-- acquisition and asset statuses, address types, adjustment reasons, asset shops, usages and
-- warranty categories/types, attachment categories, availabilities, bill codes, budget statuses
-- and years, the accident history reasons); person lookups, person-to-user links and a person's
-- notification settings with their assignments.
--
-- Some tables these read are made by later files with CREATE TABLE IF NOT EXISTS (50_vendor,
-- 60_asset, 62_asset_history, 80_part, 87_fuelimport, 90_accounting). Where the classes here need
-- columns or enum rows those lack, the table is made here first with the later file's columns
-- plus the missing ones (the later CREATE then does nothing and its INSERT IGNORE rows still
-- land). Lookups that the code names differently from an existing table read that table:
-- IXLATOAccountBillingType -> TLBillingType (91), IXLATOLinkStatus -> TLLinkStatus (63),
-- IXLATOImportConfigurationDelimeter -> IXLATODelimeter (87), IXLATOReportExportOption ->
-- report.ReportExportOption (93), IXLATORepairGroupComponent / IXLATORepairComponentAction ->
-- the TLRepair* tables (70).

USE faster;

-- ---------------------------------------------------------------------------------------------
-- IXLATO lookup lists
-- ---------------------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS IXLATOAccountActivity (
    AccountActivityID INT NOT NULL PRIMARY KEY,
    ActivityType VARCHAR(50) NOT NULL,
    ActivityTypeDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS IXLATOAccountChargeTypeLevel (
    LevelID INT NOT NULL PRIMARY KEY,
    Level VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS IXLATOAccountType (
    AccountTypeID INT NOT NULL PRIMARY KEY,
    Description VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS IXLATOAdjustmentDocument (
    AdjustmentDocumentID INT NOT NULL PRIMARY KEY,
    AdjustmentDocumentDesc VARCHAR(100) NOT NULL,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL
);

CREATE TABLE IF NOT EXISTS IXLATOBudgetStatus (
    BudgetStatusID INT NOT NULL PRIMARY KEY,
    BudgetStatus VARCHAR(20) NOT NULL,
    BudgetStatusDesc VARCHAR(100) NOT NULL,
    UNIQUE KEY UX_IXLATOBudgetStatus_BudgetStatus (BudgetStatus)
);

CREATE TABLE IF NOT EXISTS IXLATOCalendarView (
    CalendarViewID INT NOT NULL PRIMARY KEY,
    CalendarViewDesc VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOConditionFactor (
    ConditionFactor DECIMAL(18,4) NOT NULL PRIMARY KEY,
    ConditionFactorDesc VARCHAR(100) NULL
);

-- Also made by 50_vendor.sql; made here first for the Other row of Common.IXLATOCountry.
CREATE TABLE IF NOT EXISTS IXLATOCountry (
    CountryID INT NOT NULL PRIMARY KEY,
    CountryName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATODateFormat (
    DateFormatID INT NOT NULL PRIMARY KEY,
    DateFormat VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOTimeFormat (
    TimeFormatID INT NOT NULL PRIMARY KEY,
    TimeFormat VARCHAR(50) NOT NULL
);

-- The value types of the fuel-import fields, numbered as Common.DataType.
CREATE TABLE IF NOT EXISTS IXLATOFuelImportDataType (
    FuelImportDataTypeID INT NOT NULL PRIMARY KEY,
    DataTypeDesc VARCHAR(50) NOT NULL
);

-- Also made by 87_fuelimport.sql; made here first with each field's value type and whether a
-- validation rule may be set on it.
CREATE TABLE IF NOT EXISTS IXLATOFuelImportField (
    FieldID INT NOT NULL PRIMARY KEY,
    FieldDesc VARCHAR(50) NOT NULL,
    FuelImportDataTypeID INT NOT NULL DEFAULT 4,
    IsValidationApplicable BOOLEAN NOT NULL DEFAULT 1
);

-- Also made by 87_fuelimport.sql; made here first for operator 13 of Common.Operator.
CREATE TABLE IF NOT EXISTS IXLATOFuelImportOperator (
    FuelImportOperatorID INT NOT NULL PRIMARY KEY,
    OperatorDesc VARCHAR(50) NOT NULL
);

-- The operators a validation rule may use on a value type.
CREATE TABLE IF NOT EXISTS IXLATOFuelImportDataTypeOperator (
    FuelImportDataTypeOperatorID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FuelImportDataTypeID INT NOT NULL,
    FuelImportOperatorID INT NOT NULL,
    UNIQUE KEY UX_IXLATOFuelImportDataTypeOperator (FuelImportDataTypeID, FuelImportOperatorID)
);

CREATE TABLE IF NOT EXISTS IXLATOIntraStateTaxPolicy (
    IntraStateTaxPolicyID INT NOT NULL PRIMARY KEY,
    IntraStateTaxPolicy VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOInvoiceType (
    InvoiceType VARCHAR(20) NOT NULL PRIMARY KEY,
    InvoiceTypeDesc VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOLaborFlatRateType (
    LaborFlatRateTypeID INT NOT NULL PRIMARY KEY,
    RateType VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOMeterValidationOption (
    ValidationID INT NOT NULL PRIMARY KEY,
    ValidationDescription VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOOtherCostCategory (
    OtherCostCategoryID INT NOT NULL PRIMARY KEY,
    OtherCostCategoryDesc VARCHAR(100) NOT NULL,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL
);

-- Also made by 80_part.sql; made here first with the special-use columns the editable class keeps
-- and the Outsourced row of Common.PartStockType.
CREATE TABLE IF NOT EXISTS IXLATOPartStockType (
    PartStockTypeID INT NOT NULL PRIMARY KEY,
    PartStockTypeDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL
);

CREATE TABLE IF NOT EXISTS IXLATOPartTransferStatus (
    PartTransferStatusID INT NOT NULL PRIMARY KEY,
    PartTransferStatus VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOPaymentCategory (
    PaymentCategoryID INT NOT NULL PRIMARY KEY,
    PaymentCategoryDesc VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOPaymentType (
    PaymentTypeID INT NOT NULL PRIMARY KEY,
    PaymentType VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATORecurrenceType (
    RecurrenceTypeID INT NOT NULL PRIMARY KEY,
    RecurrenceType VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATORejectedReasonType (
    ReasonID INT NOT NULL PRIMARY KEY,
    Description VARCHAR(100) NOT NULL
);

-- Priority: the more particular relation comes first.
CREATE TABLE IF NOT EXISTS IXLATORelationBy (
    RelationByID INT NOT NULL PRIMARY KEY,
    RelationName VARCHAR(50) NOT NULL,
    Priority INT NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOResult (
    ResultID INT NOT NULL PRIMARY KEY,
    ResultName VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOReturnStatus (
    ReturnStatusID INT NOT NULL PRIMARY KEY,
    ReturnStatus VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOReturnType (
    ReturnType VARCHAR(20) NOT NULL PRIMARY KEY,
    ReturnTypeDesc VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOSnapshotFrom (
    SnapshotFrom VARCHAR(50) NOT NULL PRIMARY KEY,
    SnapshotFromDesc VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS IXLATOStatementType (
    StatementType VARCHAR(20) NOT NULL PRIMARY KEY,
    StatementTypeDesc VARCHAR(100) NOT NULL
);

-- The transaction kinds of the asset history details (asset.HistoryDetails.TransactionTypeID), numbered
-- as Common.AssetHistoryCostType.
CREATE TABLE IF NOT EXISTS IXLATOTransactionType (
    TransactionTypeID INT NOT NULL PRIMARY KEY,
    TransactionTypeDesc VARCHAR(100) NOT NULL
);

-- Rows the code's enums number (Common/*.cs), and the descriptions the code looks rows up by
-- (StringResources WorkOrder, DirectCharge, NoDocumentAvailable for the adjustment documents).
INSERT IGNORE INTO IXLATOAccountActivity (AccountActivityID, ActivityType, ActivityTypeDesc) VALUES
    (1, 'DebitExpense', 'Debit Expense'), (2, 'CreditExpenseCash', 'Credit Expense Cash'),
    (3, 'DebitRevenueCash', 'Debit Revenue Cash'), (4, 'CreditRevenue', 'Credit Revenue');
INSERT IGNORE INTO IXLATOAccountChargeTypeLevel (LevelID, Level) VALUES
    (0, 'Organization'), (1, 'Department'), (2, 'Asset');
INSERT IGNORE INTO IXLATOAccountType (AccountTypeID, Description) VALUES
    (1, 'Asset'), (2, 'Liability'), (3, 'Equity'), (4, 'Revenue'), (5, 'Expense');
INSERT IGNORE INTO IXLATOAdjustmentDocument (AdjustmentDocumentID, AdjustmentDocumentDesc) VALUES
    (1, 'No Document'), (2, 'Work Order'), (3, 'Direct Charge'), (4, 'Adjust To Work Order'),
    (5, 'Fuel Transaction'), (6, 'Maintenance Adjustment'), (7, 'Parts Issue'),
    (8, 'Work Order With Issue Transaction Type');
-- Closed is the status a budget is given when its year is closed (Business/Helper/BusinessHelper).
INSERT IGNORE INTO IXLATOBudgetStatus (BudgetStatusID, BudgetStatus, BudgetStatusDesc) VALUES
    (1, 'Active', 'Active'), (2, 'InActive', 'Inactive'), (3, 'Approved', 'Approved'), (4, 'Closed', 'Closed');
INSERT IGNORE INTO IXLATOCalendarView (CalendarViewID, CalendarViewDesc) VALUES (1, 'Day'), (2, 'Week'), (3, 'Month');
INSERT IGNORE INTO IXLATOConditionFactor (ConditionFactor, ConditionFactorDesc) VALUES
    (0.5, 'Poor'), (0.75, 'Fair'), (1, 'Good'), (1.25, 'Excellent');
INSERT IGNORE INTO IXLATOCountry (CountryID, CountryName) VALUES (1, 'United States'), (2, 'Canada'), (3, 'Other');
INSERT IGNORE INTO IXLATODateFormat (DateFormatID, DateFormat) VALUES (1, 'MM/dd/yyyy'), (2, 'dd/MM/yyyy'), (3, 'yyyy-MM-dd');
INSERT IGNORE INTO IXLATOTimeFormat (TimeFormatID, TimeFormat) VALUES (1, 'hh:mm tt'), (2, 'HH:mm');
INSERT IGNORE INTO IXLATOFuelImportDataType (FuelImportDataTypeID, DataTypeDesc) VALUES
    (1, 'Decimal'), (2, 'DateTime'), (3, 'Integer'), (4, 'String'), (5, 'Date'), (6, 'Time');
INSERT IGNORE INTO IXLATOFuelImportField (FieldID, FieldDesc, FuelImportDataTypeID) VALUES
    (1, 'Transaction Number', 4), (2, 'Asset Number', 4), (3, 'Vendor Asset Number', 4), (4, 'Transaction DateTime', 2),
    (5, 'Transaction Date', 5), (6, 'Transaction Time', 6), (7, 'Quantity', 1), (8, 'Unit Cost', 1), (9, 'Total Cost', 1),
    (10, 'Fuel Pump ID', 4), (11, 'Fuel Product ID', 4), (12, 'Fuel Site ID', 4), (13, 'Tax', 1), (14, 'Disbursement ID', 4);
INSERT IGNORE INTO IXLATOFuelImportOperator (FuelImportOperatorID, OperatorDesc) VALUES
    (1, '='), (2, 'In'), (3, '<>'), (4, '>'), (5, '<'), (6, '>='), (7, '<='), (8, 'Between'),
    (9, 'Begin With'), (10, 'Ends With'), (11, 'Contains'), (12, 'Starts With'), (13, 'Fixed Length Starting Position');
-- Text takes the equality, list and pattern operators; numbers, dates and times the comparisons.
INSERT IGNORE INTO IXLATOFuelImportDataTypeOperator (FuelImportDataTypeID, FuelImportOperatorID)
SELECT t.FuelImportDataTypeID, o.FuelImportOperatorID
  FROM faster.IXLATOFuelImportDataType t
  JOIN faster.IXLATOFuelImportOperator o
    ON o.FuelImportOperatorID IN (1, 2, 3)
    OR (t.FuelImportDataTypeID = 4 AND o.FuelImportOperatorID IN (9, 10, 11, 12, 13))
    OR (t.FuelImportDataTypeID <> 4 AND o.FuelImportOperatorID IN (4, 5, 6, 7, 8))
 ORDER BY t.FuelImportDataTypeID, o.FuelImportOperatorID;
INSERT IGNORE INTO IXLATOInvoiceType (InvoiceType, InvoiceTypeDesc) VALUES
    ('Receipt', 'Receipt'), ('Credit', 'Credit'), ('Final', 'Final');
INSERT IGNORE INTO IXLATOLaborFlatRateType (LaborFlatRateTypeID, RateType) VALUES (1, 'Dollar'), (2, 'Hour');
INSERT IGNORE INTO IXLATOOtherCostCategory (OtherCostCategoryID, OtherCostCategoryDesc) VALUES
    (1, 'Parts'), (2, 'Labor'), (3, 'Sublet'), (4, 'Other'), (5, 'Issue'), (6, 'POS'), (7, 'Parts And Misc'),
    (8, 'Parts Issue'), (9, 'Work Order');
INSERT IGNORE INTO IXLATOPartStockType (PartStockTypeID, PartStockTypeDesc) VALUES
    (1, 'Stocked'), (2, 'Non-stocked'), (3, 'Outsourced');
INSERT IGNORE INTO IXLATOPartTransferStatus (PartTransferStatusID, PartTransferStatus) VALUES
    (1, 'In Progress'), (2, 'Accepted'), (3, 'Rejected'), (4, 'Returned'), (5, 'Non Stocked'), (6, 'Ordered'),
    (7, 'Requested'), (8, 'Stocked');
INSERT IGNORE INTO IXLATOPaymentCategory (PaymentCategoryID, PaymentCategoryDesc) VALUES (1, 'Parts'), (2, 'Sublet');
INSERT IGNORE INTO IXLATOPaymentType (PaymentTypeID, PaymentType) VALUES
    (1, 'Existing Purchase Order'), (2, 'New Purchase Order'), (3, 'Credit Card'), (4, 'Purchase Order'),
    (5, 'Send From Vendor'), (6, 'Send To Vendor');
INSERT IGNORE INTO IXLATORecurrenceType (RecurrenceTypeID, RecurrenceType) VALUES (1, 'Daily'), (2, 'Weekly');
INSERT IGNORE INTO IXLATORejectedReasonType (ReasonID, Description) VALUES
    (1, 'Fuel Rejected Transactions'), (2, 'Fuel Configuration Validation'), (3, 'Incomplete Transaction');
INSERT IGNORE INTO IXLATORelationBy (RelationByID, RelationName, Priority) VALUES
    (1, 'Asset', 1), (2, 'Year Make Model', 2), (3, 'Class', 5), (4, 'Make Model', 3), (5, 'Model', 4);
INSERT IGNORE INTO IXLATOReturnStatus (ReturnStatusID, ReturnStatus) VALUES (1, 'Waiting To Be Shipped'), (2, 'Shipped');
INSERT IGNORE INTO IXLATOSnapshotFrom (SnapshotFrom, SnapshotFromDesc) VALUES ('Manually', 'Manual'), ('Scheduler', 'Scheduler');
INSERT IGNORE INTO IXLATOTransactionType (TransactionTypeID, TransactionTypeDesc) VALUES
    (1, 'Part Issue'), (2, 'Labor'), (3, 'Sublet'), (4, 'Other Cost'), (5, 'Fuel'), (6, 'Return Core'),
    (7, 'Disbursement'), (9, 'Oil'), (10, 'Other');

DELIMITER //

CREATE PROCEDURE IXLATOAccountActivityGet(IN p_AccountActivityID INT, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AccountActivityID, ActivityType, ActivityTypeDesc, IsObsolete
      FROM faster.IXLATOAccountActivity
     WHERE (p_AccountActivityID IS NULL OR AccountActivityID = p_AccountActivityID)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AccountActivityID;
END //

-- Billing types are kept in TLBillingType (91_billing.sql).
CREATE PROCEDURE IXLATOAccountBillingTypeGet(IN p_BillingType VARCHAR(20))
BEGIN
    SELECT BillingType, BillingTypeDesc
      FROM faster.TLBillingType
     WHERE p_BillingType IS NULL OR BillingType = p_BillingType
     ORDER BY BillingTypeDesc;
END //

CREATE PROCEDURE IXLATOAccountChargeTypeLevelGet(IN p_LevelID INT, IN p_Level VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT LevelID, Level, IsObsolete
      FROM faster.IXLATOAccountChargeTypeLevel
     WHERE (p_LevelID IS NULL OR LevelID = p_LevelID)
       AND (p_Level IS NULL OR Level = p_Level)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY LevelID;
END //

-- Account types by ID or description, or all of them.
CREATE PROCEDURE IXLATOAccountTypeGet(IN p_AccountTypeID INT, IN p_Description VARCHAR(100))
BEGIN
    SELECT AccountTypeID, Description, IsObsolete
      FROM faster.IXLATOAccountType
     WHERE (p_AccountTypeID IS NULL OR AccountTypeID = p_AccountTypeID)
       AND (p_Description IS NULL OR Description = p_Description)
     ORDER BY Description;
END //

-- Every account type, obsolete ones too (the list filters on IsObsolete itself).
CREATE PROCEDURE AccountTypeGet()
BEGIN
    SELECT AccountTypeID, Description, IsObsolete
      FROM faster.IXLATOAccountType
     ORDER BY Description;
END //

-- Adjustment documents by ID or description, or all of them.
CREATE PROCEDURE IXLATOAdjustmentDocumentGet(IN p_AdjustmentDocumentID INT, IN p_AdjustmentDocumentDesc VARCHAR(100))
BEGIN
    SELECT AdjustmentDocumentID, AdjustmentDocumentDesc, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.IXLATOAdjustmentDocument
     WHERE (p_AdjustmentDocumentID IS NULL OR AdjustmentDocumentID = p_AdjustmentDocumentID)
       AND (p_AdjustmentDocumentDesc IS NULL OR AdjustmentDocumentDesc = p_AdjustmentDocumentDesc)
     ORDER BY AdjustmentDocumentID;
END //

-- Only the special-use fields of a document are editable.
CREATE PROCEDURE IXLATOAdjustmentDocumentUpdate(
    IN p_AdjustmentDocumentID INT, IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255),
    IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255))
BEGIN
    UPDATE faster.IXLATOAdjustmentDocument
       SET SpecialUse1 = p_SpecialUse1, SpecialUse2 = p_SpecialUse2, SpecialUse3 = p_SpecialUse3, SpecialUse4 = p_SpecialUse4
     WHERE AdjustmentDocumentID = p_AdjustmentDocumentID;
END //

CREATE PROCEDURE IXLATOAssetUtilizationStatusGet(IN p_AssetUtilizationStatusID INT, IN p_AssetUtilizationStatus VARCHAR(50))
BEGIN
    SELECT AssetUtilizationStatusID, AssetUtilizationStatus
      FROM faster.IXLATOAssetUtilizationStatus
     WHERE (p_AssetUtilizationStatusID IS NULL OR AssetUtilizationStatusID = p_AssetUtilizationStatusID)
       AND (p_AssetUtilizationStatus IS NULL OR AssetUtilizationStatus = p_AssetUtilizationStatus)
     ORDER BY AssetUtilizationStatusID;
END //

CREATE PROCEDURE IXLATOBudgetStatusGet(IN p_BudgetStatus VARCHAR(20))
BEGIN
    SELECT BudgetStatusID, BudgetStatus, BudgetStatusDesc
      FROM faster.IXLATOBudgetStatus
     WHERE p_BudgetStatus IS NULL OR BudgetStatus = p_BudgetStatus
     ORDER BY BudgetStatusID;
END //

CREATE PROCEDURE IXLATOCalendarViewGet(IN p_CalendarViewID INT)
BEGIN
    SELECT CalendarViewID, CalendarViewDesc
      FROM faster.IXLATOCalendarView
     WHERE p_CalendarViewID IS NULL OR CalendarViewID = p_CalendarViewID
     ORDER BY CalendarViewID;
END //

CREATE PROCEDURE IXLATOClaimStatusGet(IN p_ClaimStatusID INT)
BEGIN
    SELECT ClaimStatusID, ClaimStatus
      FROM faster.IXLATOClaimStatus
     WHERE p_ClaimStatusID IS NULL OR ClaimStatusID = p_ClaimStatusID
     ORDER BY ClaimStatusID;
END //

CREATE PROCEDURE IXLATOConditionFactorGet(IN p_ConditionFactor DECIMAL(18,4))
BEGIN
    SELECT ConditionFactor, ConditionFactorDesc
      FROM faster.IXLATOConditionFactor
     WHERE p_ConditionFactor IS NULL OR ConditionFactor = p_ConditionFactor
     ORDER BY ConditionFactor;
END //

CREATE PROCEDURE IXLATOCountryGet(IN p_CountryID INT)
BEGIN
    SELECT CountryID, CountryName
      FROM faster.IXLATOCountry
     WHERE p_CountryID IS NULL OR CountryID = p_CountryID
     ORDER BY CountryID;
END //

-- Date cycles by ID or description, or all of them.
CREATE PROCEDURE IXLATODateCycleGet(IN p_DateCycleID INT, IN p_DateCycleDesc VARCHAR(50))
BEGIN
    SELECT DateCycleID, DateCycleDesc
      FROM faster.IXLATODateCycle
     WHERE (p_DateCycleID IS NULL OR DateCycleID = p_DateCycleID)
       AND (p_DateCycleDesc IS NULL OR DateCycleDesc = p_DateCycleDesc)
     ORDER BY DateCycleID;
END //

CREATE PROCEDURE IXLATODateFormatGet(IN p_DateFormatID INT)
BEGIN
    SELECT DateFormatID, DateFormat
      FROM faster.IXLATODateFormat
     WHERE p_DateFormatID IS NULL OR DateFormatID = p_DateFormatID
     ORDER BY DateFormatID;
END //

CREATE PROCEDURE IXLATODisbursementGet(IN p_DisbursementID INT)
BEGIN
    SELECT DisbursementID, DisbursementDesc
      FROM faster.IXLATODisbursement
     WHERE p_DisbursementID IS NULL OR DisbursementID = p_DisbursementID
     ORDER BY DisbursementID;
END //

CREATE PROCEDURE IXLATOFuelImportDataTypeGet(IN p_FuelImportDataTypeID INT, IN p_DataTypeDesc VARCHAR(50))
BEGIN
    SELECT FuelImportDataTypeID, DataTypeDesc
      FROM faster.IXLATOFuelImportDataType
     WHERE (p_FuelImportDataTypeID IS NULL OR FuelImportDataTypeID = p_FuelImportDataTypeID)
       AND (p_DataTypeDesc IS NULL OR DataTypeDesc = p_DataTypeDesc)
     ORDER BY FuelImportDataTypeID;
END //

-- The operators of a value type (or one pairing by its ID), with both descriptions.
CREATE PROCEDURE IXLATOFuelImportDataTypeOperatorGet(IN p_FuelImportDataTypeOperatorID INT, IN p_FuelImportDataTypeID INT)
BEGIN
    SELECT dto.FuelImportDataTypeOperatorID, dto.FuelImportDataTypeID, t.DataTypeDesc, dto.FuelImportOperatorID, o.OperatorDesc
      FROM faster.IXLATOFuelImportDataTypeOperator dto
      JOIN faster.IXLATOFuelImportDataType t ON t.FuelImportDataTypeID = dto.FuelImportDataTypeID
      JOIN faster.IXLATOFuelImportOperator o ON o.FuelImportOperatorID = dto.FuelImportOperatorID
     WHERE (p_FuelImportDataTypeOperatorID IS NULL OR dto.FuelImportDataTypeOperatorID = p_FuelImportDataTypeOperatorID)
       AND (p_FuelImportDataTypeID IS NULL OR dto.FuelImportDataTypeID = p_FuelImportDataTypeID)
     ORDER BY dto.FuelImportDataTypeID, dto.FuelImportOperatorID;
END //

-- Fuel-import fields by ID or description, or all of them, with their value type.
CREATE PROCEDURE IXLATOFuelImportFieldGet(IN p_FieldID INT, IN p_FieldDesc VARCHAR(50))
BEGIN
    SELECT f.FieldID, f.FieldDesc, f.IsValidationApplicable, f.FuelImportDataTypeID, COALESCE(t.DataTypeDesc, '') AS DataTypeDesc
      FROM faster.IXLATOFuelImportField f
      LEFT JOIN faster.IXLATOFuelImportDataType t ON t.FuelImportDataTypeID = f.FuelImportDataTypeID
     WHERE (p_FieldID IS NULL OR f.FieldID = p_FieldID)
       AND (p_FieldDesc IS NULL OR f.FieldDesc = p_FieldDesc)
     ORDER BY f.FieldID;
END //

CREATE PROCEDURE IXLATOFuelImportOperatorGet(IN p_FuelImportOperatorID INT, IN p_OperatorDesc VARCHAR(50))
BEGIN
    SELECT FuelImportOperatorID, OperatorDesc
      FROM faster.IXLATOFuelImportOperator
     WHERE (p_FuelImportOperatorID IS NULL OR FuelImportOperatorID = p_FuelImportOperatorID)
       AND (p_OperatorDesc IS NULL OR OperatorDesc = p_OperatorDesc)
     ORDER BY FuelImportOperatorID;
END //

CREATE PROCEDURE IXLATOFuelMarkupTypeGet(IN p_FuelMarkupTypeID INT)
BEGIN
    SELECT FuelMarkupTypeID, FuelMarkupTypeDesc
      FROM faster.IXLATOFuelMarkupType
     WHERE p_FuelMarkupTypeID IS NULL OR FuelMarkupTypeID = p_FuelMarkupTypeID
     ORDER BY FuelMarkupTypeID;
END //

CREATE PROCEDURE IXLATOFuelMarkupValueGet(IN p_FuelMarkupValueID INT)
BEGIN
    SELECT FuelMarkupValueID, FuelMarkupValueDesc
      FROM faster.IXLATOFuelMarkupValue
     WHERE p_FuelMarkupValueID IS NULL OR FuelMarkupValueID = p_FuelMarkupValueID
     ORDER BY FuelMarkupValueID;
END //

-- Import file delimiters are kept in IXLATODelimeter (87_fuelimport.sql).
CREATE PROCEDURE IXLATOImportConfigurationDelimeterGet(IN p_DelimeterID INT)
BEGIN
    SELECT DelimeterID, DelimeterDesc
      FROM faster.IXLATODelimeter
     WHERE p_DelimeterID IS NULL OR DelimeterID = p_DelimeterID
     ORDER BY DelimeterID;
END //

CREATE PROCEDURE IXLATOIntraStateTaxPolicyGet(IN p_IntraStateTaxPolicyID INT)
BEGIN
    SELECT IntraStateTaxPolicyID, IntraStateTaxPolicy
      FROM faster.IXLATOIntraStateTaxPolicy
     WHERE p_IntraStateTaxPolicyID IS NULL OR IntraStateTaxPolicyID = p_IntraStateTaxPolicyID
     ORDER BY IntraStateTaxPolicyID;
END //

CREATE PROCEDURE IXLATOInvoiceTypeGet(IN p_InvoiceType VARCHAR(20))
BEGIN
    SELECT InvoiceType, InvoiceTypeDesc
      FROM faster.IXLATOInvoiceType
     WHERE p_InvoiceType IS NULL OR InvoiceType = p_InvoiceType
     ORDER BY InvoiceTypeDesc;
END //

CREATE PROCEDURE IXLATOLaborFlatRateTypeGet(IN p_LaborFlatRateTypeID INT)
BEGIN
    SELECT LaborFlatRateTypeID, RateType
      FROM faster.IXLATOLaborFlatRateType
     WHERE p_LaborFlatRateTypeID IS NULL OR LaborFlatRateTypeID = p_LaborFlatRateTypeID
     ORDER BY LaborFlatRateTypeID;
END //

-- Parent/child link statuses are kept in TLLinkStatus (63_asset_records.sql).
CREATE PROCEDURE IXLATOLinkStatusGet(IN p_LinkStatusID INT)
BEGIN
    SELECT LinkStatusID, LinkStatus
      FROM faster.TLLinkStatus
     WHERE p_LinkStatusID IS NULL OR LinkStatusID = p_LinkStatusID
     ORDER BY LinkStatusID;
END //

CREATE PROCEDURE IXLATOMeterValidationOptionGet(IN p_ValidationID INT, IN p_ValidationDescription VARCHAR(100))
BEGIN
    SELECT ValidationID, ValidationDescription
      FROM faster.IXLATOMeterValidationOption
     WHERE (p_ValidationID IS NULL OR ValidationID = p_ValidationID)
       AND (p_ValidationDescription IS NULL OR ValidationDescription = p_ValidationDescription)
     ORDER BY ValidationID;
END //

CREATE PROCEDURE IXLATOOrderDeliveryStatusGet(IN p_OrderDeliveryStatusID INT)
BEGIN
    SELECT OrderDeliveryStatusID, OrderDeliveryStatus
      FROM faster.IXLATOOrderDeliveryStatus
     WHERE p_OrderDeliveryStatusID IS NULL OR OrderDeliveryStatusID = p_OrderDeliveryStatusID
     ORDER BY OrderDeliveryStatusID;
END //

-- Receive statuses by ID or name; a name matches with or without its spaces, as the code looks
-- them up by the enum member's name (OrderReceiveStatus.PartiallyReceive.ToString()).
CREATE PROCEDURE IXLATOOrderReceiveStatusGet(IN p_OrderReceiveStatusID INT, IN p_OrderReceiveStatus VARCHAR(50))
BEGIN
    SELECT OrderReceiveStatusID, OrderReceiveStatus
      FROM faster.IXLATOOrderReceiveStatus
     WHERE (p_OrderReceiveStatusID IS NULL OR OrderReceiveStatusID = p_OrderReceiveStatusID)
       AND (p_OrderReceiveStatus IS NULL OR REPLACE(OrderReceiveStatus, ' ', '') = REPLACE(p_OrderReceiveStatus, ' ', ''))
     ORDER BY OrderReceiveStatusID;
END //

CREATE PROCEDURE IXLATOOtherCostCategoryGet(IN p_OtherCostCategoryID INT)
BEGIN
    SELECT OtherCostCategoryID, OtherCostCategoryDesc, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.IXLATOOtherCostCategory
     WHERE p_OtherCostCategoryID IS NULL OR OtherCostCategoryID = p_OtherCostCategoryID
     ORDER BY OtherCostCategoryID;
END //

-- Only the special-use fields of a category are editable.
CREATE PROCEDURE IXLATOOtherCostCategoryUpdate(
    IN p_OtherCostCategoryID INT, IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255),
    IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255))
BEGIN
    UPDATE faster.IXLATOOtherCostCategory
       SET SpecialUse1 = p_SpecialUse1, SpecialUse2 = p_SpecialUse2, SpecialUse3 = p_SpecialUse3, SpecialUse4 = p_SpecialUse4
     WHERE OtherCostCategoryID = p_OtherCostCategoryID;
END //

CREATE PROCEDURE IXLATOPartStatusGet(IN p_PartStatus VARCHAR(10))
BEGIN
    SELECT PartStatus, PartStatusDesc
      FROM faster.IXLATOPartStatus
     WHERE p_PartStatus IS NULL OR PartStatus = p_PartStatus
     ORDER BY PartStatusDesc;
END //

-- Stock types by ID or description, or all of them.
CREATE PROCEDURE IXLATOPartStockTypeGet(IN p_PartStockTypeID INT, IN p_PartStockTypeDesc VARCHAR(100))
BEGIN
    SELECT PartStockTypeID, PartStockTypeDesc, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.IXLATOPartStockType
     WHERE (p_PartStockTypeID IS NULL OR PartStockTypeID = p_PartStockTypeID)
       AND (p_PartStockTypeDesc IS NULL OR PartStockTypeDesc = p_PartStockTypeDesc)
     ORDER BY PartStockTypeID;
END //

-- Only the special-use fields of a stock type are editable.
CREATE PROCEDURE IXLATOPartStockTypeUpdate(
    IN p_PartStockTypeID INT, IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255),
    IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255))
BEGIN
    UPDATE faster.IXLATOPartStockType
       SET SpecialUse1 = p_SpecialUse1, SpecialUse2 = p_SpecialUse2, SpecialUse3 = p_SpecialUse3, SpecialUse4 = p_SpecialUse4
     WHERE PartStockTypeID = p_PartStockTypeID;
END //

CREATE PROCEDURE IXLATOPartTransferStatusGet(IN p_PartTransferStatusID INT)
BEGIN
    SELECT PartTransferStatusID, PartTransferStatus
      FROM faster.IXLATOPartTransferStatus
     WHERE p_PartTransferStatusID IS NULL OR PartTransferStatusID = p_PartTransferStatusID
     ORDER BY PartTransferStatusID;
END //

CREATE PROCEDURE IXLATOPaymentCategoryGet(IN p_PaymentCategoryID INT)
BEGIN
    SELECT PaymentCategoryID, PaymentCategoryDesc
      FROM faster.IXLATOPaymentCategory
     WHERE p_PaymentCategoryID IS NULL OR PaymentCategoryID = p_PaymentCategoryID
     ORDER BY PaymentCategoryID;
END //

CREATE PROCEDURE IXLATOPaymentTypeGet(IN p_PaymentTypeID INT)
BEGIN
    SELECT PaymentTypeID, PaymentType
      FROM faster.IXLATOPaymentType
     WHERE p_PaymentTypeID IS NULL OR PaymentTypeID = p_PaymentTypeID
     ORDER BY PaymentTypeID;
END //

CREATE PROCEDURE IXLATOProductTypeGet(IN p_ProductTypeID INT)
BEGIN
    SELECT ProductTypeID, ProductType
      FROM faster.IXLATOProductType
     WHERE p_ProductTypeID IS NULL OR ProductTypeID = p_ProductTypeID
     ORDER BY ProductTypeID;
END //

CREATE PROCEDURE IXLATOPurchaseTypeGet(IN p_PurchaseTypeID INT)
BEGIN
    SELECT PurchaseTypeID, PurchaseTypeDesc
      FROM faster.IXLATOPurchaseType
     WHERE p_PurchaseTypeID IS NULL OR PurchaseTypeID = p_PurchaseTypeID
     ORDER BY PurchaseTypeID;
END //

CREATE PROCEDURE IXLATORecurrenceTypeGet(IN p_RecurrenceTypeID INT)
BEGIN
    SELECT RecurrenceTypeID, RecurrenceType
      FROM faster.IXLATORecurrenceType
     WHERE p_RecurrenceTypeID IS NULL OR RecurrenceTypeID = p_RecurrenceTypeID
     ORDER BY RecurrenceTypeID;
END //

CREATE PROCEDURE IXLATORejectedReasonTypeGet(IN p_ReasonID INT)
BEGIN
    SELECT ReasonID, Description
      FROM faster.IXLATORejectedReasonType
     WHERE p_ReasonID IS NULL OR ReasonID = p_ReasonID
     ORDER BY ReasonID;
END //

-- The reason with that description, with or without its spaces (the enum member's name matches).
CREATE PROCEDURE IXLATORejectedReasonTypeGetByReason(IN p_Reason VARCHAR(100))
BEGIN
    SELECT ReasonID, Description
      FROM faster.IXLATORejectedReasonType
     WHERE REPLACE(Description, ' ', '') = REPLACE(p_Reason, ' ', '');
END //

-- Relations by ID or name, or all of them, the most particular first.
CREATE PROCEDURE IXLATORelationByGet(IN p_RelationByID INT, IN p_RelationName VARCHAR(50))
BEGIN
    SELECT RelationByID, RelationName, Priority
      FROM faster.IXLATORelationBy
     WHERE (p_RelationByID IS NULL OR RelationByID = p_RelationByID)
       AND (p_RelationName IS NULL OR REPLACE(RelationName, ' ', '') = REPLACE(p_RelationName, ' ', ''))
     ORDER BY Priority;
END //

-- The actions a repair component takes in any of its groups (TLRepairGroupComponentAction).
CREATE PROCEDURE IXLATORepairComponentActionGet(IN p_RepairComponentID INT)
BEGIN
    SELECT DISTINCT a.RepairActionID, a.Action, a.ActionDesc
      FROM faster.TLRepairGroupComponent gc
      JOIN faster.TLRepairGroupComponentAction gca ON gca.RepairGroupComponentID = gc.RepairGroupComponentID
      JOIN faster.TLRepairAction a ON a.RepairActionID = gca.RepairActionID
     WHERE (p_RepairComponentID IS NULL OR gc.RepairComponentID = p_RepairComponentID)
       AND gc.IsObsolete = 0 AND gca.IsObsolete = 0 AND a.IsObsolete = 0
     ORDER BY a.Action;
END //

-- The components of a repair group (or of every group), with group and component codes.
CREATE PROCEDURE IXLATORepairGroupComponentGet(IN p_RepairGroupID INT)
BEGIN
    SELECT g.RepairGroupID, g.`Group`, g.GroupDesc, c.RepairComponentID, c.Component, c.ComponentDesc
      FROM faster.TLRepairGroupComponent gc
      JOIN faster.TLRepairGroup g ON g.RepairGroupID = gc.RepairGroupID
      JOIN faster.TLRepairComponent c ON c.RepairComponentID = gc.RepairComponentID
     WHERE (p_RepairGroupID IS NULL OR gc.RepairGroupID = p_RepairGroupID)
       AND gc.IsObsolete = 0
     ORDER BY g.`Group`, c.Component;
END //

-- Repair statuses by ID or name; a name matches with or without its spaces (RepairStatus
-- members such as InProcess).
CREATE PROCEDURE IXLATORepairStatusGet(IN p_RepairStatusID INT, IN p_RepairStatus VARCHAR(30))
BEGIN
    SELECT RepairStatusID, Status
      FROM faster.IXLATORepairStatus
     WHERE (p_RepairStatusID IS NULL OR RepairStatusID = p_RepairStatusID)
       AND (p_RepairStatus IS NULL OR REPLACE(Status, ' ', '') = REPLACE(p_RepairStatus, ' ', ''))
     ORDER BY RepairStatusID;
END //

-- Report export formats are kept in report.ReportExportOption (93_report.sql).
CREATE PROCEDURE IXLATOReportExportOptionGet(IN p_ReportExportOptionID INT, IN p_ExportType VARCHAR(50))
BEGIN
    SELECT ReportExportOptionID, ExportType, ExtensionName, FileExtension
      FROM report.ReportExportOption
     WHERE (p_ReportExportOptionID IS NULL OR ReportExportOptionID = p_ReportExportOptionID)
       AND (p_ExportType IS NULL OR ExportType = p_ExportType)
     ORDER BY ReportExportOptionID;
END //

CREATE PROCEDURE IXLATOResultGet(IN p_ResultID INT)
BEGIN
    SELECT ResultID, ResultName
      FROM faster.IXLATOResult
     WHERE p_ResultID IS NULL OR ResultID = p_ResultID
     ORDER BY ResultID;
END //

CREATE PROCEDURE IXLATOReturnStatusGet(IN p_ReturnStatusID INT, IN p_ReturnStatus VARCHAR(50))
BEGIN
    SELECT ReturnStatusID, ReturnStatus
      FROM faster.IXLATOReturnStatus
     WHERE (p_ReturnStatusID IS NULL OR ReturnStatusID = p_ReturnStatusID)
       AND (p_ReturnStatus IS NULL OR REPLACE(ReturnStatus, ' ', '') = REPLACE(p_ReturnStatus, ' ', ''))
     ORDER BY ReturnStatusID;
END //

CREATE PROCEDURE IXLATOReturnTypeGet(IN p_ReturnType VARCHAR(20))
BEGIN
    SELECT ReturnType, ReturnTypeDesc
      FROM faster.IXLATOReturnType
     WHERE p_ReturnType IS NULL OR ReturnType = p_ReturnType
     ORDER BY ReturnTypeDesc;
END //

CREATE PROCEDURE IXLATORoadTaxTypeGet(IN p_RoadTaxTypeID INT)
BEGIN
    SELECT RoadTaxTypeID, RoadTaxTypeDesc
      FROM faster.IXLATORoadTaxType
     WHERE p_RoadTaxTypeID IS NULL OR RoadTaxTypeID = p_RoadTaxTypeID
     ORDER BY RoadTaxTypeID;
END //

CREATE PROCEDURE IXLATOServiceRatingGet(IN p_ServiceRatingID INT)
BEGIN
    SELECT ServiceRatingID, ServiceRating
      FROM faster.IXLATOServiceRating
     WHERE p_ServiceRatingID IS NULL OR ServiceRatingID = p_ServiceRatingID
     ORDER BY ServiceRatingID;
END //

CREATE PROCEDURE IXLATOSnapshotFromGet(IN p_SnapshotFrom VARCHAR(50))
BEGIN
    SELECT SnapshotFrom, SnapshotFromDesc
      FROM faster.IXLATOSnapshotFrom
     WHERE p_SnapshotFrom IS NULL OR SnapshotFrom = p_SnapshotFrom
     ORDER BY SnapshotFrom;
END //

-- States by ID, name or country, or all of them.
CREATE PROCEDURE IXLATOStateGet(IN p_StateID INT, IN p_State VARCHAR(50), IN p_CountryID INT)
BEGIN
    SELECT StateID, State, CountryID
      FROM faster.IXLATOState
     WHERE (p_StateID IS NULL OR StateID = p_StateID)
       AND (p_State IS NULL OR State = p_State)
       AND (p_CountryID IS NULL OR CountryID = p_CountryID)
     ORDER BY State;
END //

CREATE PROCEDURE IXLATOStatementTypeGet(IN p_StatementType VARCHAR(20))
BEGIN
    SELECT StatementType, StatementTypeDesc
      FROM faster.IXLATOStatementType
     WHERE p_StatementType IS NULL OR StatementType = p_StatementType
     ORDER BY StatementTypeDesc;
END //

CREATE PROCEDURE IXLATOTimeFormatGet(IN p_TimeFormatID INT)
BEGIN
    SELECT TimeFormatID, TimeFormat
      FROM faster.IXLATOTimeFormat
     WHERE p_TimeFormatID IS NULL OR TimeFormatID = p_TimeFormatID
     ORDER BY TimeFormatID;
END //

CREATE PROCEDURE IXLATOTransactionTypeGet(IN p_TransactionTypeID INT, IN p_TransactionTypeDesc VARCHAR(100))
BEGIN
    SELECT TransactionTypeID, TransactionTypeDesc
      FROM faster.IXLATOTransactionType
     WHERE (p_TransactionTypeID IS NULL OR TransactionTypeID = p_TransactionTypeID)
       AND (p_TransactionTypeDesc IS NULL OR TransactionTypeDesc = p_TransactionTypeDesc)
     ORDER BY TransactionTypeID;
END //

CREATE PROCEDURE IXLATOVendorStatusGet(IN p_VendorStatusID INT)
BEGIN
    SELECT VendorStatusID, VendorStatus
      FROM faster.IXLATOVendorStatus
     WHERE p_VendorStatusID IS NULL OR VendorStatusID = p_VendorStatusID
     ORDER BY VendorStatusID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- TL* code tables
-- ---------------------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS TLAccountElementType (
    AccountElementTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ElementType VARCHAR(20) NOT NULL,
    ElementTypeDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLAccountElementType_ElementType (ElementType)
);

CREATE TABLE IF NOT EXISTS TLAccountSeparator (
    AccountSeparatorID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    `Separator` VARCHAR(1) NOT NULL,
    SeparatorDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- The tables an account element may take its values from.
CREATE TABLE IF NOT EXISTS TLAccountTable (
    AccountTableID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    SchemaName VARCHAR(60) NOT NULL,
    TableName VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLAccountTable_Name (SchemaName, TableName)
);

-- Also made by 62_asset_history.sql; made here first with the notification flag.
CREATE TABLE IF NOT EXISTS TLAcquisitionStatus (
    AcquisitionStatusID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AcquisitionStatus VARCHAR(10) NOT NULL,
    AcquisitionStatusDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    IsSendAcquisitionNotification BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLAdjustmentReason (
    AdjustmentReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AdjustmentReason VARCHAR(40) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLAdjustmentReason_AdjustmentReason (AdjustmentReason)
);

-- Asset statuses by the one-letter code asset.Asset.AssetStatus holds; the system's own codes
-- (Common.AssetStatus A, C, D) are marked IsSystemDefault.
CREATE TABLE IF NOT EXISTS TLAssetStatus (
    AssetStatusID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetStatus VARCHAR(1) NOT NULL,
    AssetStatusDesc VARCHAR(60) NOT NULL,
    CanOpenMaintDocument INT NOT NULL DEFAULT 1,
    IsSystemDefault BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    UNIQUE KEY UX_TLAssetStatus_AssetStatus (AssetStatus)
);

-- Also made by 62_asset_history.sql; made here first with the obsolete flag.
CREATE TABLE IF NOT EXISTS TLAssetWarrantyCategory (
    AssetWarrantyCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetWarrantyCategory VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- Also made by 62_asset_history.sql; made here first with the obsolete flag.
CREATE TABLE IF NOT EXISTS TLAssetWarrantyType (
    AssetWarrantyTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetWarrantyType VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- Also made by 60_asset.sql; made here first with the special-use columns.
CREATE TABLE IF NOT EXISTS TLBillCode (
    BillCodeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BillCode VARCHAR(3) NOT NULL,
    BillCodeDesc VARCHAR(255) NOT NULL,
    IsBillCredits BOOLEAN NOT NULL DEFAULT 0,
    IsBillFuelMarkup BOOLEAN NOT NULL DEFAULT 0,
    IsBillIndependentPart BOOLEAN NOT NULL DEFAULT 0,
    IsBillIndependPartMarkup BOOLEAN NOT NULL DEFAULT 0,
    IsBillInsurance BOOLEAN NOT NULL DEFAULT 0,
    IsBillLabor BOOLEAN NOT NULL DEFAULT 0,
    IsBillMileage BOOLEAN NOT NULL DEFAULT 0,
    IsBillMiscellaneous BOOLEAN NOT NULL DEFAULT 0,
    IsBillOperation BOOLEAN NOT NULL DEFAULT 0,
    IsBillPartIssue BOOLEAN NOT NULL DEFAULT 0,
    IsBillPartMarkup BOOLEAN NOT NULL DEFAULT 0,
    IsBillPeriod BOOLEAN NOT NULL DEFAULT 0,
    IsBillReplacement BOOLEAN NOT NULL DEFAULT 0,
    IsBillSublet BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    UNIQUE KEY UX_TLBillCode_BillCode (BillCode)
);

-- Also made by 90_accounting.sql; made here first with who made and changed a year, and when.
CREATE TABLE IF NOT EXISTS TLBudgetYear (
    BudgetYearID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BudgetYear SMALLINT NOT NULL,
    EffectiveDate DATETIME NOT NULL,
    ExpirationDate DATETIME NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_TLBudgetYear_BudgetYear (BudgetYear)
);

INSERT IGNORE INTO TLAccountSeparator (AccountSeparatorID, `Separator`, SeparatorDesc) VALUES (1, '-', 'Dash'), (2, '.', 'Period');
INSERT IGNORE INTO TLAssetStatus (AssetStatusID, AssetStatus, AssetStatusDesc, CanOpenMaintDocument, IsSystemDefault) VALUES
    (1, 'A', 'Active', 1, 1), (2, 'C', 'Closed', 0, 1), (3, 'D', 'Disposed', 0, 1);

DELIMITER //

-- Charge types by ID, code or description (the duplicate checks), or all of them; the table
-- (91_billing.sql) keeps them as AccountChargeType / AccountChargeTypeDesc.
CREATE PROCEDURE TLAccountChargeTypeGet(
    IN p_AccountChargeTypeID INT, IN p_ChargeType VARCHAR(20), IN p_ChargeTypeDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AccountChargeTypeID, AccountChargeType AS ChargeType, AccountChargeTypeDesc AS ChargeTypeDesc, IsObsolete
      FROM faster.TLAccountChargeType
     WHERE (p_AccountChargeTypeID IS NULL OR AccountChargeTypeID = p_AccountChargeTypeID)
       AND (p_ChargeType IS NULL OR AccountChargeType = p_ChargeType)
       AND (p_ChargeTypeDesc IS NULL OR AccountChargeTypeDesc = p_ChargeTypeDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AccountChargeType;
END //

CREATE PROCEDURE TLAccountChargeTypeInsert(
    OUT p_AccountChargeTypeID INT, IN p_ChargeType VARCHAR(20), IN p_ChargeTypeDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    SET p_AccountChargeTypeID = (SELECT COALESCE(MAX(AccountChargeTypeID), 0) + 1 FROM faster.TLAccountChargeType);
    INSERT INTO faster.TLAccountChargeType (AccountChargeTypeID, AccountChargeType, AccountChargeTypeDesc, IsObsolete)
    VALUES (p_AccountChargeTypeID, p_ChargeType, p_ChargeTypeDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLAccountChargeTypeUpdate(
    IN p_AccountChargeTypeID INT, IN p_ChargeType VARCHAR(20), IN p_ChargeTypeDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAccountChargeType
       SET AccountChargeType = p_ChargeType, AccountChargeTypeDesc = p_ChargeTypeDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AccountChargeTypeID = p_AccountChargeTypeID;
END //

-- Element types by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLAccountElementTypeGet(
    IN p_AccountElementTypeID INT, IN p_ElementType VARCHAR(20), IN p_ElementTypeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AccountElementTypeID, ElementType, ElementTypeDesc, IsObsolete
      FROM faster.TLAccountElementType
     WHERE (p_AccountElementTypeID IS NULL OR AccountElementTypeID = p_AccountElementTypeID)
       AND (p_ElementType IS NULL OR ElementType = p_ElementType)
       AND (p_ElementTypeDesc IS NULL OR ElementTypeDesc = p_ElementTypeDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY ElementType;
END //

CREATE PROCEDURE TLAccountElementTypeInsert(
    OUT p_AccountElementTypeID INT, IN p_ElementType VARCHAR(20), IN p_ElementTypeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAccountElementType (ElementType, ElementTypeDesc, IsObsolete)
    VALUES (p_ElementType, p_ElementTypeDesc, COALESCE(p_IsObsolete, 0));
    SET p_AccountElementTypeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAccountElementTypeUpdate(
    IN p_AccountElementTypeID INT, IN p_ElementType VARCHAR(20), IN p_ElementTypeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAccountElementType
       SET ElementType = p_ElementType, ElementTypeDesc = p_ElementTypeDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AccountElementTypeID = p_AccountElementTypeID;
END //

-- Separators by ID, character or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLAccountSeparatorGet(
    IN p_AccountSeparatorID INT, IN p_Separator VARCHAR(1), IN p_SeparatorDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AccountSeparatorID, `Separator`, SeparatorDesc, IsObsolete
      FROM faster.TLAccountSeparator
     WHERE (p_AccountSeparatorID IS NULL OR AccountSeparatorID = p_AccountSeparatorID)
       AND (p_Separator IS NULL OR `Separator` = p_Separator)
       AND (p_SeparatorDesc IS NULL OR SeparatorDesc = p_SeparatorDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY SeparatorDesc;
END //

CREATE PROCEDURE TLAccountSeparatorInsert(
    OUT p_AccountSeparatorID INT, IN p_Separator VARCHAR(1), IN p_SeparatorDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAccountSeparator (`Separator`, SeparatorDesc, IsObsolete)
    VALUES (p_Separator, p_SeparatorDesc, COALESCE(p_IsObsolete, 0));
    SET p_AccountSeparatorID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAccountSeparatorUpdate(
    IN p_AccountSeparatorID INT, IN p_Separator VARCHAR(1), IN p_SeparatorDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAccountSeparator
       SET `Separator` = p_Separator, SeparatorDesc = p_SeparatorDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AccountSeparatorID = p_AccountSeparatorID;
END //

-- Account statuses by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLAccountStatusGet(
    IN p_AccountStatusID INT, IN p_AccountStatus VARCHAR(10), IN p_AccountStatusDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AccountStatusID, AccountStatus, AccountStatusDesc, IsObsolete, IsSystemDefault
      FROM faster.TLAccountStatus
     WHERE (p_AccountStatusID IS NULL OR AccountStatusID = p_AccountStatusID)
       AND (p_AccountStatus IS NULL OR AccountStatus = p_AccountStatus)
       AND (p_AccountStatusDesc IS NULL OR AccountStatusDesc = p_AccountStatusDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AccountStatus;
END //

CREATE PROCEDURE TLAccountStatusInsert(
    IN p_AccountStatus VARCHAR(10), IN p_AccountStatusDesc VARCHAR(100), IN p_IsObsolete BOOLEAN, OUT p_AccountStatusID INT)
BEGIN
    SET p_AccountStatusID = (SELECT COALESCE(MAX(AccountStatusID), 0) + 1 FROM faster.TLAccountStatus);
    INSERT INTO faster.TLAccountStatus (AccountStatusID, AccountStatus, AccountStatusDesc, IsObsolete)
    VALUES (p_AccountStatusID, p_AccountStatus, p_AccountStatusDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLAccountStatusUpdate(
    IN p_AccountStatusID INT, IN p_AccountStatus VARCHAR(10), IN p_AccountStatusDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAccountStatus
       SET AccountStatus = p_AccountStatus, AccountStatusDesc = p_AccountStatusDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AccountStatusID = p_AccountStatusID;
END //

CREATE PROCEDURE TLAccountStatusDelete(IN p_AccountStatusID INT)
BEGIN
    DELETE FROM faster.TLAccountStatus WHERE AccountStatusID = p_AccountStatusID;
END //

-- Account tables by ID, by schema and table name (the duplicate check), or all of them.
CREATE PROCEDURE TLAccountTableGet(
    IN p_AccountTableID INT, IN p_SchemaName VARCHAR(60), IN p_TableName VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AccountTableID, SchemaName, TableName, IsObsolete
      FROM faster.TLAccountTable
     WHERE (p_AccountTableID IS NULL OR AccountTableID = p_AccountTableID)
       AND (p_SchemaName IS NULL OR SchemaName = p_SchemaName)
       AND (p_TableName IS NULL OR TableName = p_TableName)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY SchemaName, TableName;
END //

CREATE PROCEDURE TLAccountTableInsert(
    OUT p_AccountTableID INT, IN p_SchemaName VARCHAR(60), IN p_TableName VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAccountTable (SchemaName, TableName, IsObsolete)
    VALUES (p_SchemaName, p_TableName, COALESCE(p_IsObsolete, 0));
    SET p_AccountTableID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAccountTableUpdate(
    IN p_AccountTableID INT, IN p_SchemaName VARCHAR(60), IN p_TableName VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAccountTable
       SET SchemaName = p_SchemaName, TableName = p_TableName, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AccountTableID = p_AccountTableID;
END //

-- Acquisition statuses by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLAcquisitionStatusGet(
    IN p_AcquisitionStatusID INT, IN p_AcquisitionStatus VARCHAR(10), IN p_AcquisitionStatusDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AcquisitionStatusID, AcquisitionStatus, AcquisitionStatusDesc, IsObsolete, IsSendAcquisitionNotification
      FROM faster.TLAcquisitionStatus
     WHERE (p_AcquisitionStatusID IS NULL OR AcquisitionStatusID = p_AcquisitionStatusID)
       AND (p_AcquisitionStatus IS NULL OR AcquisitionStatus = p_AcquisitionStatus)
       AND (p_AcquisitionStatusDesc IS NULL OR AcquisitionStatusDesc = p_AcquisitionStatusDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AcquisitionStatus;
END //

CREATE PROCEDURE TLAcquisitionStatusInsert(
    IN p_AcquisitionStatus VARCHAR(10), IN p_AcquisitionStatusDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_IsSendAcquisitionNotification BOOLEAN, OUT p_AcquisitionStatusID INT)
BEGIN
    INSERT INTO faster.TLAcquisitionStatus (AcquisitionStatus, AcquisitionStatusDesc, IsObsolete, IsSendAcquisitionNotification)
    VALUES (p_AcquisitionStatus, p_AcquisitionStatusDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_IsSendAcquisitionNotification, 0));
    SET p_AcquisitionStatusID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAcquisitionStatusUpdate(
    IN p_AcquisitionStatus VARCHAR(10), IN p_AcquisitionStatusDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_IsSendAcquisitionNotification BOOLEAN, IN p_AcquisitionStatusID INT)
BEGIN
    UPDATE faster.TLAcquisitionStatus
       SET AcquisitionStatus = p_AcquisitionStatus, AcquisitionStatusDesc = p_AcquisitionStatusDesc,
           IsObsolete = COALESCE(p_IsObsolete, 0), IsSendAcquisitionNotification = COALESCE(p_IsSendAcquisitionNotification, 0)
     WHERE AcquisitionStatusID = p_AcquisitionStatusID;
END //

CREATE PROCEDURE TLAcquisitionStatusDelete(IN p_AcquisitionStatusID INT)
BEGIN
    DELETE FROM faster.TLAcquisitionStatus WHERE AcquisitionStatusID = p_AcquisitionStatusID;
END //

-- Address types by ID or name (the duplicate check), or all of them (50_vendor.sql's table).
CREATE PROCEDURE TLAddressTypeGet(IN p_AddressTypeID INT, IN p_AddressType VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AddressTypeID, AddressType, IsObsolete
      FROM faster.TLAddressType
     WHERE (p_AddressTypeID IS NULL OR AddressTypeID = p_AddressTypeID)
       AND (p_AddressType IS NULL OR AddressType = p_AddressType)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AddressType;
END //

CREATE PROCEDURE TLAddressTypeInsert(OUT p_AddressTypeID INT, IN p_AddressType VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAddressType (AddressType, IsObsolete) VALUES (p_AddressType, COALESCE(p_IsObsolete, 0));
    SET p_AddressTypeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAddressTypeUpdate(IN p_AddressTypeID INT, IN p_AddressType VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAddressType SET AddressType = p_AddressType, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AddressTypeID = p_AddressTypeID;
END //

CREATE PROCEDURE TLAddressTypeDelete(IN p_AddressTypeID INT)
BEGIN
    DELETE FROM faster.TLAddressType WHERE AddressTypeID = p_AddressTypeID;
END //

-- Adjustment reasons by ID or text (the duplicate check), or all of them.
CREATE PROCEDURE TLAdjustmentReasonGet(IN p_AdjustmentReasonID INT, IN p_AdjustmentReason VARCHAR(40), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AdjustmentReasonID, AdjustmentReason, IsObsolete, IsDefault
      FROM faster.TLAdjustmentReason
     WHERE (p_AdjustmentReasonID IS NULL OR AdjustmentReasonID = p_AdjustmentReasonID)
       AND (p_AdjustmentReason IS NULL OR AdjustmentReason = p_AdjustmentReason)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AdjustmentReason;
END //

CREATE PROCEDURE TLAdjustmentReasonInsert(OUT p_AdjustmentReasonID INT, IN p_AdjustmentReason VARCHAR(40), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAdjustmentReason (AdjustmentReason, IsObsolete) VALUES (p_AdjustmentReason, COALESCE(p_IsObsolete, 0));
    SET p_AdjustmentReasonID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAdjustmentReasonUpdate(IN p_AdjustmentReasonID INT, IN p_AdjustmentReason VARCHAR(40), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAdjustmentReason SET AdjustmentReason = p_AdjustmentReason, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AdjustmentReasonID = p_AdjustmentReasonID;
END //

CREATE PROCEDURE TLAdjustmentReasonDelete(IN p_AdjustmentReasonID INT)
BEGIN
    DELETE FROM faster.TLAdjustmentReason WHERE AdjustmentReasonID = p_AdjustmentReasonID;
END //

-- Asset shops by ID, code or description (the duplicate checks), or all of them, with the
-- maintenance shop they send work to (31_tablelookup_pages.sql's table).
CREATE PROCEDURE TLAssetShopGet(IN p_AssetShopID INT, IN p_AssetShop VARCHAR(50), IN p_AssetShopDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT s.AssetShopID, s.AssetShop, s.AssetShopDesc, s.IsObsolete, s.MaintShopID, m.MaintShop, m.MaintShopDesc,
           s.AssetShopSpecialUse1 AS SpecialUse1, s.AssetShopSpecialUse2 AS SpecialUse2,
           s.AssetShopSpecialUse3 AS SpecialUse3, s.AssetShopSpecialUse4 AS SpecialUse4
      FROM faster.TLAssetShop s
      LEFT JOIN faster.TLMaintShop m ON m.MaintShopID = s.MaintShopID
     WHERE (p_AssetShopID IS NULL OR s.AssetShopID = p_AssetShopID)
       AND (p_AssetShop IS NULL OR s.AssetShop = p_AssetShop)
       AND (p_AssetShopDesc IS NULL OR s.AssetShopDesc = p_AssetShopDesc)
       AND (p_IsObsolete IS NULL OR s.IsObsolete = p_IsObsolete)
     ORDER BY s.AssetShop;
END //

CREATE PROCEDURE TLAssetShopInsert(
    OUT p_AssetShopID INT, IN p_AssetShop VARCHAR(50), IN p_AssetShopDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_MaintShopID INT, IN p_AssetShopSpecialUse1 VARCHAR(255), IN p_AssetShopSpecialUse2 VARCHAR(255),
    IN p_AssetShopSpecialUse3 VARCHAR(255), IN p_AssetShopSpecialUse4 VARCHAR(255))
BEGIN
    INSERT INTO faster.TLAssetShop (AssetShop, AssetShopDesc, IsObsolete, MaintShopID, AssetShopSpecialUse1, AssetShopSpecialUse2,
        AssetShopSpecialUse3, AssetShopSpecialUse4)
    VALUES (p_AssetShop, p_AssetShopDesc, COALESCE(p_IsObsolete, 0), NULLIF(p_MaintShopID, 0), p_AssetShopSpecialUse1,
        p_AssetShopSpecialUse2, p_AssetShopSpecialUse3, p_AssetShopSpecialUse4);
    SET p_AssetShopID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAssetShopUpdate(
    IN p_AssetShopID INT, IN p_AssetShop VARCHAR(50), IN p_AssetShopDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_MaintShopID INT, IN p_AssetShopSpecialUse1 VARCHAR(255), IN p_AssetShopSpecialUse2 VARCHAR(255),
    IN p_AssetShopSpecialUse3 VARCHAR(255), IN p_AssetShopSpecialUse4 VARCHAR(255))
BEGIN
    UPDATE faster.TLAssetShop
       SET AssetShop = p_AssetShop, AssetShopDesc = p_AssetShopDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           MaintShopID = NULLIF(p_MaintShopID, 0), AssetShopSpecialUse1 = p_AssetShopSpecialUse1,
           AssetShopSpecialUse2 = p_AssetShopSpecialUse2, AssetShopSpecialUse3 = p_AssetShopSpecialUse3,
           AssetShopSpecialUse4 = p_AssetShopSpecialUse4, ModifiedDate = NOW()
     WHERE AssetShopID = p_AssetShopID;
END //

CREATE PROCEDURE TLAssetShopDelete(IN p_AssetShopID INT)
BEGIN
    DELETE FROM faster.TLAssetShop WHERE AssetShopID = p_AssetShopID;
END //

-- Asset statuses by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLAssetStatusGet(IN p_AssetStatusID INT, IN p_AssetStatus VARCHAR(1), IN p_AssetStatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AssetStatusID, AssetStatus, AssetStatusDesc, CanOpenMaintDocument, IsObsolete, IsSystemDefault,
           SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLAssetStatus
     WHERE (p_AssetStatusID IS NULL OR AssetStatusID = p_AssetStatusID)
       AND (p_AssetStatus IS NULL OR AssetStatus = p_AssetStatus)
       AND (p_AssetStatusDesc IS NULL OR AssetStatusDesc = p_AssetStatusDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AssetStatus;
END //

CREATE PROCEDURE TLAssetStatusInsert(
    OUT p_AssetStatusID INT, IN p_AssetStatus VARCHAR(1), IN p_AssetStatusDesc VARCHAR(60), IN p_CanOpenMaintDocument INT,
    IN p_IsObsolete BOOLEAN, IN p_AssetStatusSpecialUse1 VARCHAR(255), IN p_AssetStatusSpecialUse2 VARCHAR(255),
    IN p_AssetStatusSpecialUse3 VARCHAR(255), IN p_AssetStatusSpecialUse4 VARCHAR(255))
BEGIN
    INSERT INTO faster.TLAssetStatus (AssetStatus, AssetStatusDesc, CanOpenMaintDocument, IsObsolete,
        SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_AssetStatus, p_AssetStatusDesc, COALESCE(p_CanOpenMaintDocument, 0), COALESCE(p_IsObsolete, 0),
        p_AssetStatusSpecialUse1, p_AssetStatusSpecialUse2, p_AssetStatusSpecialUse3, p_AssetStatusSpecialUse4);
    SET p_AssetStatusID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAssetStatusUpdate(
    IN p_AssetStatusID INT, IN p_AssetStatus VARCHAR(1), IN p_AssetStatusDesc VARCHAR(60), IN p_CanOpenMaintDocument INT,
    IN p_IsObsolete BOOLEAN, IN p_AssetStatusSpecialUse1 VARCHAR(255), IN p_AssetStatusSpecialUse2 VARCHAR(255),
    IN p_AssetStatusSpecialUse3 VARCHAR(255), IN p_AssetStatusSpecialUse4 VARCHAR(255))
BEGIN
    UPDATE faster.TLAssetStatus
       SET AssetStatus = p_AssetStatus, AssetStatusDesc = p_AssetStatusDesc, CanOpenMaintDocument = COALESCE(p_CanOpenMaintDocument, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0), SpecialUse1 = p_AssetStatusSpecialUse1, SpecialUse2 = p_AssetStatusSpecialUse2,
           SpecialUse3 = p_AssetStatusSpecialUse3, SpecialUse4 = p_AssetStatusSpecialUse4
     WHERE AssetStatusID = p_AssetStatusID;
END //

CREATE PROCEDURE TLAssetStatusDelete(IN p_AssetStatusID INT)
BEGIN
    DELETE FROM faster.TLAssetStatus WHERE AssetStatusID = p_AssetStatusID;
END //

-- Asset usages by ID, code or description (the duplicate checks), or all of them (60_asset.sql's
-- table).
CREATE PROCEDURE TLAssetUsageGet(IN p_AssetUsageID INT, IN p_AssetUsage VARCHAR(10), IN p_AssetUsageDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AssetUsageID, AssetUsage, AssetUsageDesc, IsObsolete
      FROM faster.TLAssetUsage
     WHERE (p_AssetUsageID IS NULL OR AssetUsageID = p_AssetUsageID)
       AND (p_AssetUsage IS NULL OR AssetUsage = p_AssetUsage)
       AND (p_AssetUsageDesc IS NULL OR AssetUsageDesc = p_AssetUsageDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AssetUsage;
END //

CREATE PROCEDURE TLAssetUsageInsert(OUT p_AssetUsageID INT, IN p_AssetUsage VARCHAR(10), IN p_AssetUsageDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAssetUsage (AssetUsage, AssetUsageDesc, IsObsolete) VALUES (p_AssetUsage, p_AssetUsageDesc, COALESCE(p_IsObsolete, 0));
    SET p_AssetUsageID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAssetUsageUpdate(IN p_AssetUsageID INT, IN p_AssetUsage VARCHAR(10), IN p_AssetUsageDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAssetUsage SET AssetUsage = p_AssetUsage, AssetUsageDesc = p_AssetUsageDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AssetUsageID = p_AssetUsageID;
END //

CREATE PROCEDURE TLAssetUsageDelete(IN p_AssetUsageID INT)
BEGIN
    DELETE FROM faster.TLAssetUsage WHERE AssetUsageID = p_AssetUsageID;
END //

-- Warranty categories by ID or name (the duplicate check), or all of them.
CREATE PROCEDURE TLAssetWarrantyCategoryGet(IN p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyCategory VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AssetWarrantyCategoryID, AssetWarrantyCategory, IsObsolete
      FROM faster.TLAssetWarrantyCategory
     WHERE (p_AssetWarrantyCategoryID IS NULL OR AssetWarrantyCategoryID = p_AssetWarrantyCategoryID)
       AND (p_AssetWarrantyCategory IS NULL OR AssetWarrantyCategory = p_AssetWarrantyCategory)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AssetWarrantyCategory;
END //

CREATE PROCEDURE TLAssetWarrantyCategoryInsert(OUT p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyCategory VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAssetWarrantyCategory (AssetWarrantyCategory, IsObsolete) VALUES (p_AssetWarrantyCategory, COALESCE(p_IsObsolete, 0));
    SET p_AssetWarrantyCategoryID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAssetWarrantyCategoryUpdate(IN p_AssetWarrantyCategoryID INT, IN p_AssetWarrantyCategory VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAssetWarrantyCategory SET AssetWarrantyCategory = p_AssetWarrantyCategory, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AssetWarrantyCategoryID = p_AssetWarrantyCategoryID;
END //

CREATE PROCEDURE TLAssetWarrantyCategoryDelete(IN p_AssetWarrantyCategoryID INT)
BEGIN
    DELETE FROM faster.TLAssetWarrantyCategory WHERE AssetWarrantyCategoryID = p_AssetWarrantyCategoryID;
END //

-- Warranty types by ID or name (the duplicate check), or all of them.
CREATE PROCEDURE TLAssetWarrantyTypeGet(IN p_AssetWarrantyTypeID INT, IN p_AssetWarrantyType VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AssetWarrantyTypeID, AssetWarrantyType, IsObsolete
      FROM faster.TLAssetWarrantyType
     WHERE (p_AssetWarrantyTypeID IS NULL OR AssetWarrantyTypeID = p_AssetWarrantyTypeID)
       AND (p_AssetWarrantyType IS NULL OR AssetWarrantyType = p_AssetWarrantyType)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY AssetWarrantyType;
END //

CREATE PROCEDURE TLAssetWarrantyTypeInsert(OUT p_AssetWarrantyTypeID INT, IN p_AssetWarrantyType VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAssetWarrantyType (AssetWarrantyType, IsObsolete) VALUES (p_AssetWarrantyType, COALESCE(p_IsObsolete, 0));
    SET p_AssetWarrantyTypeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAssetWarrantyTypeUpdate(IN p_AssetWarrantyTypeID INT, IN p_AssetWarrantyType VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAssetWarrantyType SET AssetWarrantyType = p_AssetWarrantyType, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AssetWarrantyTypeID = p_AssetWarrantyTypeID;
END //

CREATE PROCEDURE TLAssetWarrantyTypeDelete(IN p_AssetWarrantyTypeID INT)
BEGIN
    DELETE FROM faster.TLAssetWarrantyType WHERE AssetWarrantyTypeID = p_AssetWarrantyTypeID;
END //

-- Attachment categories by ID or name (the duplicate check), or all of them (62/63's table).
CREATE PROCEDURE TLAttachCategoryGet(IN p_AttachCategoryID INT, IN p_CategoryName VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AttachCategoryID, CategoryName, IsObsolete
      FROM faster.TLAttachCategory
     WHERE (p_AttachCategoryID IS NULL OR AttachCategoryID = p_AttachCategoryID)
       AND (p_CategoryName IS NULL OR CategoryName = p_CategoryName)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY CategoryName;
END //

CREATE PROCEDURE TLAttachCategoryInsert(OUT p_AttachCategoryID INT, IN p_CategoryName VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLAttachCategory (CategoryName, IsObsolete) VALUES (p_CategoryName, COALESCE(p_IsObsolete, 0));
    SET p_AttachCategoryID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAttachCategoryUpdate(IN p_AttachCategoryID INT, IN p_CategoryName VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLAttachCategory SET CategoryName = p_CategoryName, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AttachCategoryID = p_AttachCategoryID;
END //

CREATE PROCEDURE TLAttachCategoryDelete(IN p_AttachCategoryID INT)
BEGIN
    DELETE FROM faster.TLAttachCategory WHERE AttachCategoryID = p_AttachCategoryID;
END //

-- Availabilities by ID, code or description (the duplicate checks), or all of them (60_asset.sql's
-- table).
CREATE PROCEDURE TLAvailabilityGet(IN p_AvailabilityID INT, IN p_Availability VARCHAR(4), IN p_AvailabilityDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT AvailabilityID, Availability, AvailabilityDesc, StartTime, EndTime, IsAllHours, IsAvailableSun, IsAvailableMon,
           IsAvailableTue, IsAvailableWed, IsAvailableThu, IsAvailableFri, IsAvailableSat, IsExcludeHoliday, DowntimeTrack, IsObsolete
      FROM faster.TLAvailability
     WHERE (p_AvailabilityID IS NULL OR AvailabilityID = p_AvailabilityID)
       AND (p_Availability IS NULL OR Availability = p_Availability)
       AND (p_AvailabilityDesc IS NULL OR AvailabilityDesc = p_AvailabilityDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY Availability;
END //

CREATE PROCEDURE TLAvailabilityInsert(
    OUT p_AvailabilityID INT, IN p_Availability VARCHAR(4), IN p_AvailabilityDesc VARCHAR(255), IN p_StartTime DATETIME,
    IN p_EndTime DATETIME, IN p_IsAvailableSun BOOLEAN, IN p_IsAvailableMon BOOLEAN, IN p_IsAvailableTue BOOLEAN,
    IN p_IsAvailableWed BOOLEAN, IN p_IsAvailableThu BOOLEAN, IN p_IsAvailableFri BOOLEAN, IN p_IsAvailableSat BOOLEAN,
    IN p_IsExcludeHoliday BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_DowntimeTrack BOOLEAN, IN p_IsAllHours BOOLEAN)
BEGIN
    INSERT INTO faster.TLAvailability (Availability, AvailabilityDesc, StartTime, EndTime, IsAvailableSun, IsAvailableMon,
        IsAvailableTue, IsAvailableWed, IsAvailableThu, IsAvailableFri, IsAvailableSat, IsExcludeHoliday, IsObsolete,
        DowntimeTrack, IsAllHours)
    VALUES (p_Availability, p_AvailabilityDesc, p_StartTime, p_EndTime, COALESCE(p_IsAvailableSun, 0), COALESCE(p_IsAvailableMon, 0),
        COALESCE(p_IsAvailableTue, 0), COALESCE(p_IsAvailableWed, 0), COALESCE(p_IsAvailableThu, 0), COALESCE(p_IsAvailableFri, 0),
        COALESCE(p_IsAvailableSat, 0), COALESCE(p_IsExcludeHoliday, 0), COALESCE(p_IsObsolete, 0), COALESCE(p_DowntimeTrack, 0),
        COALESCE(p_IsAllHours, 0));
    SET p_AvailabilityID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAvailabilityUpdate(
    IN p_AvailabilityID INT, IN p_Availability VARCHAR(4), IN p_AvailabilityDesc VARCHAR(255), IN p_StartTime DATETIME,
    IN p_EndTime DATETIME, IN p_IsAvailableSun BOOLEAN, IN p_IsAvailableMon BOOLEAN, IN p_IsAvailableTue BOOLEAN,
    IN p_IsAvailableWed BOOLEAN, IN p_IsAvailableThu BOOLEAN, IN p_IsAvailableFri BOOLEAN, IN p_IsAvailableSat BOOLEAN,
    IN p_IsExcludeHoliday BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_DowntimeTrack BOOLEAN, IN p_IsAllHours BOOLEAN)
BEGIN
    UPDATE faster.TLAvailability
       SET Availability = p_Availability, AvailabilityDesc = p_AvailabilityDesc, StartTime = p_StartTime, EndTime = p_EndTime,
           IsAvailableSun = COALESCE(p_IsAvailableSun, 0), IsAvailableMon = COALESCE(p_IsAvailableMon, 0),
           IsAvailableTue = COALESCE(p_IsAvailableTue, 0), IsAvailableWed = COALESCE(p_IsAvailableWed, 0),
           IsAvailableThu = COALESCE(p_IsAvailableThu, 0), IsAvailableFri = COALESCE(p_IsAvailableFri, 0),
           IsAvailableSat = COALESCE(p_IsAvailableSat, 0), IsExcludeHoliday = COALESCE(p_IsExcludeHoliday, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0), DowntimeTrack = COALESCE(p_DowntimeTrack, 0), IsAllHours = COALESCE(p_IsAllHours, 0)
     WHERE AvailabilityID = p_AvailabilityID;
END //

CREATE PROCEDURE TLAvailabilityDelete(IN p_AvailabilityID INT)
BEGIN
    DELETE FROM faster.TLAvailability WHERE AvailabilityID = p_AvailabilityID;
END //

-- Bill codes by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLBillCodeGet(IN p_BillCodeID INT, IN p_BillCode VARCHAR(3), IN p_BillCodeDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT BillCodeID, BillCode, BillCodeDesc, IsBillCredits, IsBillFuelMarkup, IsBillIndependentPart, IsBillIndependPartMarkup,
           IsBillInsurance, IsBillLabor, IsBillMileage, IsBillMiscellaneous, IsBillOperation, IsBillPartIssue, IsBillPartMarkup,
           IsBillPeriod, IsBillReplacement, IsBillSublet, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLBillCode
     WHERE (p_BillCodeID IS NULL OR BillCodeID = p_BillCodeID)
       AND (p_BillCode IS NULL OR BillCode = p_BillCode)
       AND (p_BillCodeDesc IS NULL OR BillCodeDesc = p_BillCodeDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY BillCode;
END //

CREATE PROCEDURE TLBillCodeInsert(
    OUT p_BillCodeID INT, IN p_BillCode VARCHAR(3), IN p_BillCodeDesc VARCHAR(255), IN p_IsBillCredits BOOLEAN,
    IN p_IsBillFuelMarkup BOOLEAN, IN p_IsBillIndependentPart BOOLEAN, IN p_IsBillIndependPartMarkup BOOLEAN,
    IN p_IsBillInsurance BOOLEAN, IN p_IsBillLabor BOOLEAN, IN p_IsBillMileage BOOLEAN, IN p_IsBillMiscellaneous BOOLEAN,
    IN p_IsBillOperation BOOLEAN, IN p_IsBillPartIssue BOOLEAN, IN p_IsBillPartMarkup BOOLEAN, IN p_IsBillPeriod BOOLEAN,
    IN p_IsBillReplacement BOOLEAN, IN p_IsBillSublet BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_BillCodeSpecialUse1 VARCHAR(255),
    IN p_BillCodeSpecialUse2 VARCHAR(255), IN p_BillCodeSpecialUse3 VARCHAR(255), IN p_BillCodeSpecialUse4 VARCHAR(255))
BEGIN
    INSERT INTO faster.TLBillCode (BillCode, BillCodeDesc, IsBillCredits, IsBillFuelMarkup, IsBillIndependentPart,
        IsBillIndependPartMarkup, IsBillInsurance, IsBillLabor, IsBillMileage, IsBillMiscellaneous, IsBillOperation,
        IsBillPartIssue, IsBillPartMarkup, IsBillPeriod, IsBillReplacement, IsBillSublet, IsObsolete,
        SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_BillCode, p_BillCodeDesc, COALESCE(p_IsBillCredits, 0), COALESCE(p_IsBillFuelMarkup, 0),
        COALESCE(p_IsBillIndependentPart, 0), COALESCE(p_IsBillIndependPartMarkup, 0), COALESCE(p_IsBillInsurance, 0),
        COALESCE(p_IsBillLabor, 0), COALESCE(p_IsBillMileage, 0), COALESCE(p_IsBillMiscellaneous, 0), COALESCE(p_IsBillOperation, 0),
        COALESCE(p_IsBillPartIssue, 0), COALESCE(p_IsBillPartMarkup, 0), COALESCE(p_IsBillPeriod, 0),
        COALESCE(p_IsBillReplacement, 0), COALESCE(p_IsBillSublet, 0), COALESCE(p_IsObsolete, 0),
        p_BillCodeSpecialUse1, p_BillCodeSpecialUse2, p_BillCodeSpecialUse3, p_BillCodeSpecialUse4);
    SET p_BillCodeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLBillCodeUpdate(
    IN p_BillCodeID INT, IN p_BillCode VARCHAR(3), IN p_BillCodeDesc VARCHAR(255), IN p_IsBillCredits BOOLEAN,
    IN p_IsBillFuelMarkup BOOLEAN, IN p_IsBillIndependentPart BOOLEAN, IN p_IsBillIndependPartMarkup BOOLEAN,
    IN p_IsBillInsurance BOOLEAN, IN p_IsBillLabor BOOLEAN, IN p_IsBillMileage BOOLEAN, IN p_IsBillMiscellaneous BOOLEAN,
    IN p_IsBillOperation BOOLEAN, IN p_IsBillPartIssue BOOLEAN, IN p_IsBillPartMarkup BOOLEAN, IN p_IsBillPeriod BOOLEAN,
    IN p_IsBillReplacement BOOLEAN, IN p_IsBillSublet BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_BillCodeSpecialUse1 VARCHAR(255),
    IN p_BillCodeSpecialUse2 VARCHAR(255), IN p_BillCodeSpecialUse3 VARCHAR(255), IN p_BillCodeSpecialUse4 VARCHAR(255))
BEGIN
    UPDATE faster.TLBillCode
       SET BillCode = p_BillCode, BillCodeDesc = p_BillCodeDesc, IsBillCredits = COALESCE(p_IsBillCredits, 0),
           IsBillFuelMarkup = COALESCE(p_IsBillFuelMarkup, 0), IsBillIndependentPart = COALESCE(p_IsBillIndependentPart, 0),
           IsBillIndependPartMarkup = COALESCE(p_IsBillIndependPartMarkup, 0), IsBillInsurance = COALESCE(p_IsBillInsurance, 0),
           IsBillLabor = COALESCE(p_IsBillLabor, 0), IsBillMileage = COALESCE(p_IsBillMileage, 0),
           IsBillMiscellaneous = COALESCE(p_IsBillMiscellaneous, 0), IsBillOperation = COALESCE(p_IsBillOperation, 0),
           IsBillPartIssue = COALESCE(p_IsBillPartIssue, 0), IsBillPartMarkup = COALESCE(p_IsBillPartMarkup, 0),
           IsBillPeriod = COALESCE(p_IsBillPeriod, 0), IsBillReplacement = COALESCE(p_IsBillReplacement, 0),
           IsBillSublet = COALESCE(p_IsBillSublet, 0), IsObsolete = COALESCE(p_IsObsolete, 0),
           SpecialUse1 = p_BillCodeSpecialUse1, SpecialUse2 = p_BillCodeSpecialUse2, SpecialUse3 = p_BillCodeSpecialUse3,
           SpecialUse4 = p_BillCodeSpecialUse4
     WHERE BillCodeID = p_BillCodeID;
END //

CREATE PROCEDURE TLBillCodeDelete(IN p_BillCodeID INT)
BEGIN
    DELETE FROM faster.TLBillCode WHERE BillCodeID = p_BillCodeID;
END //

-- Budget statuses by ID, code or description (the duplicate checks), or all of them
-- (90_accounting.sql's table).
CREATE PROCEDURE TLBudgetStatusGet(
    IN p_BudgetStatusID INT, IN p_BudgetStatus VARCHAR(10), IN p_BudgetStatusDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT BudgetStatusID, BudgetStatus, BudgetStatusDesc, IsObsolete
      FROM faster.TLBudgetStatus
     WHERE (p_BudgetStatusID IS NULL OR BudgetStatusID = p_BudgetStatusID)
       AND (p_BudgetStatus IS NULL OR BudgetStatus = p_BudgetStatus)
       AND (p_BudgetStatusDesc IS NULL OR BudgetStatusDesc = p_BudgetStatusDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY BudgetStatus;
END //

CREATE PROCEDURE TLBudgetStatusInsert(
    OUT p_BudgetStatusID INT, IN p_BudgetStatus VARCHAR(10), IN p_BudgetStatusDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    SET p_BudgetStatusID = (SELECT COALESCE(MAX(BudgetStatusID), 0) + 1 FROM faster.TLBudgetStatus);
    INSERT INTO faster.TLBudgetStatus (BudgetStatusID, BudgetStatus, BudgetStatusDesc, IsObsolete)
    VALUES (p_BudgetStatusID, p_BudgetStatus, p_BudgetStatusDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLBudgetStatusUpdate(
    IN p_BudgetStatusID INT, IN p_BudgetStatus VARCHAR(10), IN p_BudgetStatusDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLBudgetStatus
       SET BudgetStatus = p_BudgetStatus, BudgetStatusDesc = p_BudgetStatusDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE BudgetStatusID = p_BudgetStatusID;
END //

CREATE PROCEDURE TLBudgetStatusDelete(IN p_BudgetStatusID INT)
BEGIN
    DELETE FROM faster.TLBudgetStatus WHERE BudgetStatusID = p_BudgetStatusID;
END //

-- Budget years by ID or year (the duplicate check), or all of them.
CREATE PROCEDURE TLBudgetYearGet(IN p_BudgetYearID INT, IN p_BudgetYear SMALLINT, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT BudgetYearID, BudgetYear, EffectiveDate, ExpirationDate, IsObsolete, CreatedUserID, CreatedDate,
           ModifiedUserID, ModifiedDate
      FROM faster.TLBudgetYear
     WHERE (p_BudgetYearID IS NULL OR BudgetYearID = p_BudgetYearID)
       AND (p_BudgetYear IS NULL OR BudgetYear = p_BudgetYear)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY BudgetYear;
END //

CREATE PROCEDURE TLBudgetYearInsert(
    IN p_BudgetYear SMALLINT, IN p_EffectiveDate DATETIME, IN p_ExpirationDate DATETIME, IN p_IsObsolete BOOLEAN,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, OUT p_BudgetYearID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = NOW();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO faster.TLBudgetYear (BudgetYear, EffectiveDate, ExpirationDate, IsObsolete, CreatedUserID, CreatedDate,
        ModifiedUserID, ModifiedDate)
    VALUES (p_BudgetYear, p_EffectiveDate, p_ExpirationDate, COALESCE(p_IsObsolete, 0), COALESCE(p_CreatedUserID, 0),
        p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_BudgetYearID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLBudgetYearUpdate(
    IN p_BudgetYear SMALLINT, IN p_EffectiveDate DATETIME, IN p_ExpirationDate DATETIME, IN p_IsObsolete BOOLEAN,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_BudgetYearID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    UPDATE faster.TLBudgetYear
       SET BudgetYear = p_BudgetYear, EffectiveDate = p_EffectiveDate, ExpirationDate = p_ExpirationDate,
           IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE BudgetYearID = p_BudgetYearID;
END //

CREATE PROCEDURE TLBudgetYearDelete(IN p_BudgetYearID INT)
BEGIN
    DELETE FROM faster.TLBudgetYear WHERE BudgetYearID = p_BudgetYearID;
END //

-- The repair reasons counted as accident history (62_asset_history.sql's table).
CREATE PROCEDURE TLAccidentHistoryInsert(OUT p_HistoryReasonID INT, IN p_RepairReasonID INT)
BEGIN
    INSERT INTO faster.TLAccidentHistory (RepairReasonID) VALUES (p_RepairReasonID);
    SET p_HistoryReasonID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TLAccidentHistoryDelete(IN p_HistoryReasonID INT)
BEGIN
    DELETE FROM faster.TLAccidentHistory WHERE HistoryReasonID = p_HistoryReasonID;
END //

-- Whether any part is kept in a storeroom (first part's ID, or no row).
CREATE PROCEDURE PartExistsInStoreroom(IN p_Storeroom VARCHAR(50))
BEGIN
    SELECT PartID FROM inventory.Part WHERE Storeroom = p_Storeroom ORDER BY PartID LIMIT 1;
END //

-- Whether a storeroom is outsourced (no row when there is no such storeroom).
CREATE PROCEDURE StoreroomIsOutsourced(IN p_Storeroom VARCHAR(50))
BEGIN
    SELECT IsOutsourced FROM faster.TLStoreroom WHERE Storeroom = p_Storeroom;
END //

-- Acquisitions with their organization; for an organization, its own, and with
-- p_IsOrganisationAndAll also those planned for every organization (organization 'ALL').
CREATE PROCEDURE AssetAcquisitionNumberGet(IN p_Organisation VARCHAR(50), IN p_IsOrganisationAndAll BOOLEAN)
BEGIN
    SELECT a.AcquisitionID, a.AcquisitionNumber, a.AcquisitionOrganization, a.BidNumber,
           COALESCE(a.AcquisitionStatusID, 0) AS AcquisitionStatusID, o.OrganizationDesc
      FROM asset.AcquisitionPlanning a
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AcquisitionOrganization
     WHERE p_Organisation IS NULL
        OR a.AcquisitionOrganization = p_Organisation
        OR (COALESCE(p_IsOrganisationAndAll, 0) = 1 AND a.AcquisitionOrganization = 'ALL')
     ORDER BY a.AcquisitionOrganization, a.AcquisitionNumber;
END //

-- Every vendor's code and name.
CREATE PROCEDURE AssetVendorGetAll()
BEGIN
    SELECT VendorID, VendorCode, VendorName FROM vendor.Vendors ORDER BY VendorCode;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Persons: lookups, their users, and their notification settings and assignments
-- ---------------------------------------------------------------------------------------------

-- A setting is per person and notification category (Common.NotificationCategory).
ALTER TABLE PersonNotificationSettings
    ADD COLUMN IF NOT EXISTS NotificationCategoryID INT NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS SendEmailNotification BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS SendTextNotification BOOLEAN NOT NULL DEFAULT 0;

DELIMITER //

-- Whether a person already has the employee number (its person's ID, or no row).
CREATE PROCEDURE EmployeeNumberIsExists(IN p_EmployeeNumber VARCHAR(50))
BEGIN
    SELECT PersonID FROM faster.Person WHERE EmployeeNumber = p_EmployeeNumber ORDER BY PersonID LIMIT 1;
END //

-- Persons with the role their user holds in its default domain.
CREATE PROCEDURE PersonGetRole()
BEGIN
    SELECT p.PersonID, p.FirstName, p.MiddleInitial, p.LastName, p.PrimaryPhone, p.AlternatePhone, p.Fax, p.Email,
           p.EmployerName, p.EmployeeNumber, p.EmployeeTitle, p.TimeZoneID, p.PersonAddress, p.CountryID, p.StateID,
           p.PersonCity, p.PersonZip, p.VendorEmployeeNumber, r.RoleID, r.RoleName
      FROM faster.Person p
      LEFT JOIN security.Users u ON u.PersonID = p.PersonID
      LEFT JOIN security.UserDomain ud ON ud.UserID = u.UserID AND ud.IsDefault = 1
      LEFT JOIN security.Role r ON r.RoleID = ud.RoleID
     ORDER BY p.LastName, p.FirstName, p.PersonID;
END //

-- The contacts of an asset, or every person when no asset is given.
CREATE PROCEDURE PersonLookupGet(IN p_AssetID INT)
BEGIN
    SELECT p.PersonID, p.FirstName, p.MiddleInitial, p.LastName, p.EmployeeNumber
      FROM faster.Person p
     WHERE p_AssetID IS NULL
        OR EXISTS (SELECT 1 FROM asset.Contact c WHERE c.AssetID = p_AssetID AND c.PersonID = p.PersonID)
     ORDER BY p.LastName, p.FirstName, p.PersonID;
END //

-- Persons whose user is in a domain (or in any domain when none is given), with the user.
CREATE PROCEDURE PersonGetAllByDomainID(IN p_DomainID INT)
BEGIN
    SELECT DISTINCT p.PersonID, u.UserID, p.FirstName, p.MiddleInitial, p.LastName
      FROM faster.Person p
      JOIN security.Users u ON u.PersonID = p.PersonID
      JOIN security.UserDomain ud ON ud.UserID = u.UserID
     WHERE p_DomainID IS NULL OR ud.DomainID = p_DomainID
     ORDER BY p.LastName, p.FirstName, p.PersonID;
END //

-- The users of a person, or of the persons with an e-mail address.
CREATE PROCEDURE PersonUserGet(IN p_PersonID INT, IN p_Email VARCHAR(255))
BEGIN
    SELECT p.PersonID, u.UserID, u.IsWebApiUser
      FROM faster.Person p
      JOIN security.Users u ON u.PersonID = p.PersonID
     WHERE (p_PersonID IS NULL OR p.PersonID = p_PersonID)
       AND (p_Email IS NULL OR p.Email = p_Email)
     ORDER BY p.PersonID, u.UserID;
END //

-- A person's notification settings, by person, category or settings ID.
CREATE PROCEDURE PersonNotificationSettingsGet(IN p_PersonID INT, IN p_NotificationCategoryID INT, IN p_PersonNotificationSettingsID INT)
BEGIN
    SELECT PersonNotificationSettingsID, PersonID, NotificationCategoryID, SendEmailNotification, SendTextNotification
      FROM faster.PersonNotificationSettings
     WHERE (p_PersonID IS NULL OR PersonID = p_PersonID)
       AND (p_NotificationCategoryID IS NULL OR NotificationCategoryID = p_NotificationCategoryID)
       AND (p_PersonNotificationSettingsID IS NULL OR PersonNotificationSettingsID = p_PersonNotificationSettingsID)
     ORDER BY NotificationCategoryID;
END //

CREATE PROCEDURE PersonNotificationSettingsInsert(
    OUT p_PersonNotificationSettingsID INT, IN p_PersonID INT, IN p_NotificationCategoryID INT,
    IN p_SendEmailNotification BOOLEAN, IN p_SendTextNotification BOOLEAN)
BEGIN
    INSERT INTO faster.PersonNotificationSettings (PersonID, NotificationCategoryID, SendEmailNotification, SendTextNotification)
    VALUES (p_PersonID, p_NotificationCategoryID, COALESCE(p_SendEmailNotification, 0), COALESCE(p_SendTextNotification, 0));
    SET p_PersonNotificationSettingsID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PersonNotificationSettingsUpdate(
    IN p_PersonNotificationSettingsID INT, IN p_PersonID INT, IN p_NotificationCategoryID INT,
    IN p_SendEmailNotification BOOLEAN, IN p_SendTextNotification BOOLEAN)
BEGIN
    UPDATE faster.PersonNotificationSettings
       SET PersonID = p_PersonID, NotificationCategoryID = p_NotificationCategoryID,
           SendEmailNotification = COALESCE(p_SendEmailNotification, 0), SendTextNotification = COALESCE(p_SendTextNotification, 0)
     WHERE PersonNotificationSettingsID = p_PersonNotificationSettingsID;
END //

-- A notification setting of a person, or every setting of the person when no settings ID (or 0)
-- is given, with the assignments under them.
CREATE PROCEDURE PersonNotificationSettingsDelete(IN p_PersonID INT, IN p_PersonNotificationSettingsID INT)
BEGIN
    DELETE FROM faster.PersonNotificationAssignment
     WHERE PersonNotificationSettingsID IN (SELECT PersonNotificationSettingsID FROM faster.PersonNotificationSettings WHERE PersonID = p_PersonID
               AND (COALESCE(p_PersonNotificationSettingsID, 0) = 0 OR PersonNotificationSettingsID = p_PersonNotificationSettingsID));
    DELETE FROM faster.PersonNotificationSettings
     WHERE PersonID = p_PersonID AND (COALESCE(p_PersonNotificationSettingsID, 0) = 0 OR PersonNotificationSettingsID = p_PersonNotificationSettingsID);
END //

-- An assignment of a code (organization, shop, ...) to a setting; person and category come from
-- the setting.
CREATE PROCEDURE PersonNotificationAssignmentInsert(
    OUT p_PersonNotificationAssignmentID INT, IN p_PersonNotificationSettingsID INT, IN p_ReferenceID VARCHAR(50),
    IN p_CreatedUserID INT, IN p_ModifiedUserID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    INSERT INTO faster.PersonNotificationAssignment (PersonNotificationSettingsID, PersonID, NotificationCategoryID, ReferenceID,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    SELECT s.PersonNotificationSettingsID, s.PersonID, s.NotificationCategoryID, p_ReferenceID,
           COALESCE(p_CreatedUserID, 0), NOW(), COALESCE(p_ModifiedUserID, 0), NOW()
      FROM faster.PersonNotificationSettings s
     WHERE s.PersonNotificationSettingsID = p_PersonNotificationSettingsID;
    SET p_PersonNotificationAssignmentID = LAST_INSERT_ID();
END //

-- A setting's assignments, or only the one of a code.
CREATE PROCEDURE PersonNotificationAssignmentDelete(IN p_PersonNotificationSettingsID INT, IN p_ReferenceID VARCHAR(50), IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM faster.PersonNotificationAssignment
     WHERE PersonNotificationSettingsID = p_PersonNotificationSettingsID
       AND (p_ReferenceID IS NULL OR ReferenceID = p_ReferenceID);
END //

DELIMITER ;
