-- Code tables kept through the TL* editable, Info and InfoList objects of TableLookup/, TLP*
-- through TLW* (faster schema): part categories, custom-spec categories and types, price
-- adjustment reasons, part types, units and usages, payment methods and terms, PM codes,
-- priorities, pumps, rate overrides, the repair codes (groups, components, actions, their links,
-- reasons, schedules, requests), replacement funds and groups, return reasons, shipping
-- locations, sites, storerooms, tax codes and lines, units, user-defined codes, utilization
-- account codes, vehicle equivalency classes, vendor categories and roles, warranty history
-- reasons and work-order statuses; and the lookups of other schemas the same folder reads:
-- vehicle types (fast), report applications and modules (report), web services (webservice),
-- the account list (inventory), a shop's appointment count (maint) and a vendor's current
-- purchase orders (vendor).
--
-- The table-lookup area owns these tables. Where another area's file (loaded later) holds a
-- CREATE TABLE IF NOT EXISTS or CREATE PROCEDURE IF NOT EXISTS for one of them, the table or
-- reader is made here whole (its columns there plus those the TL objects read), and the later
-- statement is skipped.

USE faster;

-- ---------------------------------------------------------------------------------------------
-- Tables
-- ---------------------------------------------------------------------------------------------

CREATE TABLE TLPartCategory (
    PartCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartCategory VARCHAR(50) NOT NULL,
    PartCategoryDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_TLPartCategory_PartCategory (PartCategory)
);

CREATE TABLE TLPartCustomSpecCategory (
    PartCustomSpecCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartCustomSpecCategory VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLPartCustomSpecCategory (PartCustomSpecCategory)
);

CREATE TABLE TLPartCustomSpecType (
    PartCustomSpecTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartCustomSpecType VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLPartCustomSpecType (PartCustomSpecType)
);

CREATE TABLE TLPartPriceAdjustmentReason (
    PartPriceAdjustmentReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartPriceAdjustmentReason VARCHAR(40) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLPartPriceAdjustmentReason (PartPriceAdjustmentReason)
);

CREATE TABLE TLPartType (
    PartTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartTypeDesc VARCHAR(100) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE TLPartUnit (
    PartUnitID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartUnit VARCHAR(4) NOT NULL,
    PartUnitDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLPartUnit_PartUnit (PartUnit)
);

CREATE TABLE TLPaymentMethod (
    PaymentMethodID INT NOT NULL PRIMARY KEY,
    PaymentMethod VARCHAR(50) NOT NULL,
    PaymentMethodDesc VARCHAR(60) NOT NULL DEFAULT '',
    IsReferenceRequired BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE TLPaymentTerm (
    PaymentTermID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PaymentTerm VARCHAR(50) NOT NULL,
    NetDays INT NOT NULL DEFAULT 0,
    DiscountDays INT NOT NULL DEFAULT 0,
    DiscountPercentage DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- PM codes, one character each (asset.Pm.Pm holds the code).
CREATE TABLE TLPm (
    PmID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Pm VARCHAR(1) NOT NULL,
    PmDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLPm_Pm (Pm)
);

-- Fuel pumps, keyed by code; FuelSite is the code of the fuel site the pump stands at.
CREATE TABLE TLPump (
    Pump VARCHAR(10) NOT NULL PRIMARY KEY,
    VendorPump VARCHAR(50) NULL,
    PumpDesc VARCHAR(60) NOT NULL,
    FuelSite VARCHAR(10) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE TLRepairReason (
    RepairReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Reason VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    IsBillable BOOLEAN NOT NULL DEFAULT 0,
    RepairScheduleID INT NOT NULL DEFAULT 1,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL
);

CREATE TABLE TLRepairSchedule (
    RepairScheduleID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Schedule VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL
);

CREATE TABLE TLReplaceFund (
    ReplaceFundID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReplaceFund VARCHAR(10) NOT NULL,
    ReplaceFundDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    UNIQUE KEY UX_TLReplaceFund_ReplaceFund (ReplaceFund)
);

CREATE TABLE TLReplaceGroup (
    ReplaceGroupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ReplaceGroup VARCHAR(10) NOT NULL,
    ReplaceGroupDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLReplaceGroup_ReplaceGroup (ReplaceGroup)
);

CREATE TABLE TLShippingLocation (
    ShippingLocationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ShippingLocationName VARCHAR(60) NOT NULL,
    TaxCodeID INT NULL,
    BusinessName VARCHAR(100) NULL,
    IntraStateTaxPolicyID INT NULL,
    ShippingLocationPhone VARCHAR(30) NULL,
    ShippingLocationFax VARCHAR(30) NULL,
    Address VARCHAR(255) NULL,
    CountryID INT NOT NULL DEFAULT 1,
    State VARCHAR(50) NULL,
    City VARCHAR(50) NULL,
    Zip VARCHAR(20) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE TLSite (
    SiteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Site VARCHAR(10) NOT NULL,
    SiteDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL
);

CREATE TABLE TLTaxCode (
    TaxCodeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TaxCode VARCHAR(20) NOT NULL,
    TaxCodeDesc VARCHAR(60) NOT NULL,
    TaxRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE TLTaxLine (
    TaxLineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TaxLine VARCHAR(20) NOT NULL,
    TaxLineDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLTaxLine_TaxLine (TaxLine)
);

-- User-defined codes: a code is unique within its type and index.
CREATE TABLE TLUserDefined (
    UserDefinedID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserCode VARCHAR(50) NOT NULL,
    UserType VARCHAR(50) NOT NULL,
    UserIndex VARCHAR(50) NOT NULL,
    Description1 VARCHAR(255) NULL,
    Description2 VARCHAR(255) NULL,
    Numeric1 DECIMAL(18,4) NULL,
    Numeric2 DECIMAL(18,4) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLUserDefined (UserCode, UserType, UserIndex)
);

CREATE TABLE TLVehicleEquivalencyClass (
    VehicleEquivalencyClassID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VehicleEquivalencyClassCode VARCHAR(10) NOT NULL,
    VehicleEquivalencyClassDesc VARCHAR(255) NOT NULL,
    Baseline BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- ---------------------------------------------------------------------------------------------
-- Procedures
-- ---------------------------------------------------------------------------------------------

DELIMITER //

-- Part categories by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLPartCategoryGet(
    IN p_PartCategoryID INT, IN p_PartCategory VARCHAR(50), IN p_PartCategoryDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PartCategoryID, PartCategory, PartCategoryDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLPartCategory
     WHERE (p_PartCategoryID IS NULL OR PartCategoryID = p_PartCategoryID)
       AND (p_PartCategory IS NULL OR PartCategory = p_PartCategory)
       AND (p_PartCategoryDesc IS NULL OR PartCategoryDesc = p_PartCategoryDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PartCategory;
END //

CREATE PROCEDURE TLPartCategoryInsert(
    IN p_PartCategory VARCHAR(50), IN p_PartCategoryDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_PartCategorySpecialUse1 VARCHAR(255), IN p_PartCategorySpecialUse2 VARCHAR(255),
    IN p_PartCategorySpecialUse3 VARCHAR(255), IN p_PartCategorySpecialUse4 VARCHAR(255), OUT p_PartCategoryID INT)
BEGIN
    SET p_PartCategoryID = (SELECT COALESCE(MAX(PartCategoryID), 0) + 1 FROM faster.TLPartCategory);
    INSERT INTO faster.TLPartCategory (PartCategoryID, PartCategory, PartCategoryDesc, IsObsolete, SpecialUse1, SpecialUse2,
        SpecialUse3, SpecialUse4)
    VALUES (p_PartCategoryID, p_PartCategory, COALESCE(p_PartCategoryDesc, ''), COALESCE(p_IsObsolete, 0),
        p_PartCategorySpecialUse1, p_PartCategorySpecialUse2, p_PartCategorySpecialUse3, p_PartCategorySpecialUse4);
END //

CREATE PROCEDURE TLPartCategoryUpdate(
    IN p_PartCategory VARCHAR(50), IN p_PartCategoryDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_PartCategorySpecialUse1 VARCHAR(255), IN p_PartCategorySpecialUse2 VARCHAR(255),
    IN p_PartCategorySpecialUse3 VARCHAR(255), IN p_PartCategorySpecialUse4 VARCHAR(255), IN p_PartCategoryID INT)
BEGIN
    UPDATE faster.TLPartCategory
       SET PartCategory = p_PartCategory, PartCategoryDesc = COALESCE(p_PartCategoryDesc, ''), IsObsolete = COALESCE(p_IsObsolete, 0),
           SpecialUse1 = p_PartCategorySpecialUse1, SpecialUse2 = p_PartCategorySpecialUse2,
           SpecialUse3 = p_PartCategorySpecialUse3, SpecialUse4 = p_PartCategorySpecialUse4, ModifiedDate = NOW()
     WHERE PartCategoryID = p_PartCategoryID;
END //

CREATE PROCEDURE TLPartCategoryDelete(IN p_PartCategoryID INT)
BEGIN
    DELETE FROM faster.TLPartCategory WHERE PartCategoryID = p_PartCategoryID;
END //

-- Custom-spec categories by ID or name (the duplicate check), or all of them.
CREATE PROCEDURE TLPartCustomSpecCategoryGet(
    IN p_PartCustomSpecCategoryID INT, IN p_PartCustomSpecCategory VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PartCustomSpecCategoryID, PartCustomSpecCategory, IsObsolete
      FROM faster.TLPartCustomSpecCategory
     WHERE (p_PartCustomSpecCategoryID IS NULL OR PartCustomSpecCategoryID = p_PartCustomSpecCategoryID)
       AND (p_PartCustomSpecCategory IS NULL OR PartCustomSpecCategory = p_PartCustomSpecCategory)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PartCustomSpecCategory;
END //

CREATE PROCEDURE TLPartCustomSpecCategoryInsert(
    IN p_PartCustomSpecCategory VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_PartCustomSpecCategoryID INT)
BEGIN
    SET p_PartCustomSpecCategoryID = (SELECT COALESCE(MAX(PartCustomSpecCategoryID), 0) + 1 FROM faster.TLPartCustomSpecCategory);
    INSERT INTO faster.TLPartCustomSpecCategory (PartCustomSpecCategoryID, PartCustomSpecCategory, IsObsolete)
    VALUES (p_PartCustomSpecCategoryID, p_PartCustomSpecCategory, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLPartCustomSpecCategoryUpdate(
    IN p_PartCustomSpecCategory VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_PartCustomSpecCategoryID INT)
BEGIN
    UPDATE faster.TLPartCustomSpecCategory
       SET PartCustomSpecCategory = p_PartCustomSpecCategory, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE PartCustomSpecCategoryID = p_PartCustomSpecCategoryID;
END //

CREATE PROCEDURE TLPartCustomSpecCategoryDelete(IN p_PartCustomSpecCategoryID INT)
BEGIN
    DELETE FROM faster.TLPartCustomSpecCategory WHERE PartCustomSpecCategoryID = p_PartCustomSpecCategoryID;
END //

-- Custom-spec types by ID or name (the duplicate check), or all of them.
CREATE PROCEDURE TLPartCustomSpecTypeGet(
    IN p_PartCustomSpecTypeID INT, IN p_PartCustomSpecType VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PartCustomSpecTypeID, PartCustomSpecType, IsObsolete
      FROM faster.TLPartCustomSpecType
     WHERE (p_PartCustomSpecTypeID IS NULL OR PartCustomSpecTypeID = p_PartCustomSpecTypeID)
       AND (p_PartCustomSpecType IS NULL OR PartCustomSpecType = p_PartCustomSpecType)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PartCustomSpecType;
END //

CREATE PROCEDURE TLPartCustomSpecTypeInsert(IN p_PartCustomSpecType VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_PartCustomSpecTypeID INT)
BEGIN
    SET p_PartCustomSpecTypeID = (SELECT COALESCE(MAX(PartCustomSpecTypeID), 0) + 1 FROM faster.TLPartCustomSpecType);
    INSERT INTO faster.TLPartCustomSpecType (PartCustomSpecTypeID, PartCustomSpecType, IsObsolete)
    VALUES (p_PartCustomSpecTypeID, p_PartCustomSpecType, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLPartCustomSpecTypeUpdate(IN p_PartCustomSpecType VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_PartCustomSpecTypeID INT)
BEGIN
    UPDATE faster.TLPartCustomSpecType SET PartCustomSpecType = p_PartCustomSpecType, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE PartCustomSpecTypeID = p_PartCustomSpecTypeID;
END //

CREATE PROCEDURE TLPartCustomSpecTypeDelete(IN p_PartCustomSpecTypeID INT)
BEGIN
    DELETE FROM faster.TLPartCustomSpecType WHERE PartCustomSpecTypeID = p_PartCustomSpecTypeID;
END //

-- Price adjustment reasons by ID or name (the duplicate check), by obsolete flag, or all of them.
CREATE PROCEDURE TLPartPriceAdjustmentReasonGet(
    IN p_PartPriceAdjustmentReasonID INT, IN p_PartPriceAdjustmentReason VARCHAR(40), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PartPriceAdjustmentReasonID, PartPriceAdjustmentReason, IsObsolete, IsDefault
      FROM faster.TLPartPriceAdjustmentReason
     WHERE (p_PartPriceAdjustmentReasonID IS NULL OR PartPriceAdjustmentReasonID = p_PartPriceAdjustmentReasonID)
       AND (p_PartPriceAdjustmentReason IS NULL OR PartPriceAdjustmentReason = p_PartPriceAdjustmentReason)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PartPriceAdjustmentReason;
END //

-- IsDefault is not sent by the object; a new reason is not the default one.
CREATE PROCEDURE TLPartPriceAdjustmentReasonInsert(
    IN p_PartPriceAdjustmentReason VARCHAR(40), IN p_IsObsolete BOOLEAN, OUT p_PartPriceAdjustmentReasonID INT)
BEGIN
    SET p_PartPriceAdjustmentReasonID = (SELECT COALESCE(MAX(PartPriceAdjustmentReasonID), 0) + 1 FROM faster.TLPartPriceAdjustmentReason);
    INSERT INTO faster.TLPartPriceAdjustmentReason (PartPriceAdjustmentReasonID, PartPriceAdjustmentReason, IsObsolete)
    VALUES (p_PartPriceAdjustmentReasonID, p_PartPriceAdjustmentReason, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLPartPriceAdjustmentReasonUpdate(
    IN p_PartPriceAdjustmentReason VARCHAR(40), IN p_IsObsolete BOOLEAN, IN p_PartPriceAdjustmentReasonID INT)
BEGIN
    UPDATE faster.TLPartPriceAdjustmentReason
       SET PartPriceAdjustmentReason = p_PartPriceAdjustmentReason, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE PartPriceAdjustmentReasonID = p_PartPriceAdjustmentReasonID;
END //

CREATE PROCEDURE TLPartPriceAdjustmentReasonDelete(IN p_PartPriceAdjustmentReasonID INT)
BEGIN
    DELETE FROM faster.TLPartPriceAdjustmentReason WHERE PartPriceAdjustmentReasonID = p_PartPriceAdjustmentReasonID;
END //

-- Part types by ID or description (the duplicate check and the ID lookup), or all of them.
CREATE PROCEDURE TLPartTypeGet(IN p_PartTypeID INT, IN p_PartTypeDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PartTypeID, PartTypeDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLPartType
     WHERE (p_PartTypeID IS NULL OR PartTypeID = p_PartTypeID)
       AND (p_PartTypeDesc IS NULL OR PartTypeDesc = p_PartTypeDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PartTypeDesc;
END //

CREATE PROCEDURE TLPartTypeInsert(
    IN p_PartTypeDesc VARCHAR(100), IN p_IsObsolete BOOLEAN, IN p_PartTypeSpecialUse1 VARCHAR(255),
    IN p_PartTypeSpecialUse2 VARCHAR(255), IN p_PartTypeSpecialUse3 VARCHAR(255), IN p_PartTypeSpecialUse4 VARCHAR(255),
    OUT p_PartTypeID INT)
BEGIN
    SET p_PartTypeID = (SELECT COALESCE(MAX(PartTypeID), 0) + 1 FROM faster.TLPartType);
    INSERT INTO faster.TLPartType (PartTypeID, PartTypeDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_PartTypeID, p_PartTypeDesc, COALESCE(p_IsObsolete, 0), p_PartTypeSpecialUse1, p_PartTypeSpecialUse2,
        p_PartTypeSpecialUse3, p_PartTypeSpecialUse4);
END //

CREATE PROCEDURE TLPartTypeUpdate(
    IN p_PartTypeDesc VARCHAR(100), IN p_IsObsolete BOOLEAN, IN p_PartTypeSpecialUse1 VARCHAR(255),
    IN p_PartTypeSpecialUse2 VARCHAR(255), IN p_PartTypeSpecialUse3 VARCHAR(255), IN p_PartTypeSpecialUse4 VARCHAR(255),
    IN p_PartTypeID INT)
BEGIN
    UPDATE faster.TLPartType
       SET PartTypeDesc = p_PartTypeDesc, IsObsolete = COALESCE(p_IsObsolete, 0), SpecialUse1 = p_PartTypeSpecialUse1,
           SpecialUse2 = p_PartTypeSpecialUse2, SpecialUse3 = p_PartTypeSpecialUse3, SpecialUse4 = p_PartTypeSpecialUse4,
           ModifiedDate = NOW()
     WHERE PartTypeID = p_PartTypeID;
END //

CREATE PROCEDURE TLPartTypeDelete(IN p_PartTypeID INT)
BEGIN
    DELETE FROM faster.TLPartType WHERE PartTypeID = p_PartTypeID;
END //

-- Part units by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLPartUnitGet(IN p_PartUnitID INT, IN p_PartUnit VARCHAR(4), IN p_PartUnitDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PartUnitID, PartUnit, PartUnitDesc, IsObsolete
      FROM faster.TLPartUnit
     WHERE (p_PartUnitID IS NULL OR PartUnitID = p_PartUnitID)
       AND (p_PartUnit IS NULL OR PartUnit = p_PartUnit)
       AND (p_PartUnitDesc IS NULL OR PartUnitDesc = p_PartUnitDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PartUnit;
END //

CREATE PROCEDURE TLPartUnitInsert(IN p_PartUnit VARCHAR(4), IN p_PartUnitDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_PartUnitID INT)
BEGIN
    SET p_PartUnitID = (SELECT COALESCE(MAX(PartUnitID), 0) + 1 FROM faster.TLPartUnit);
    INSERT INTO faster.TLPartUnit (PartUnitID, PartUnit, PartUnitDesc, IsObsolete)
    VALUES (p_PartUnitID, p_PartUnit, p_PartUnitDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLPartUnitUpdate(IN p_PartUnit VARCHAR(4), IN p_PartUnitDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_PartUnitID INT)
BEGIN
    UPDATE faster.TLPartUnit SET PartUnit = p_PartUnit, PartUnitDesc = p_PartUnitDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE PartUnitID = p_PartUnitID;
END //

CREATE PROCEDURE TLPartUnitDelete(IN p_PartUnitID INT)
BEGIN
    DELETE FROM faster.TLPartUnit WHERE PartUnitID = p_PartUnitID;
END //

-- Part usages by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLPartUsageGet(IN p_PartUsageID INT, IN p_PartUsage VARCHAR(50), IN p_PartUsageDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PartUsageID, PartUsage, PartUsageDesc, IsObsolete
      FROM faster.TLPartUsage
     WHERE (p_PartUsageID IS NULL OR PartUsageID = p_PartUsageID)
       AND (p_PartUsage IS NULL OR PartUsage = p_PartUsage)
       AND (p_PartUsageDesc IS NULL OR PartUsageDesc = p_PartUsageDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PartUsage;
END //

CREATE PROCEDURE TLPartUsageInsert(IN p_PartUsage VARCHAR(50), IN p_PartUsageDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, OUT p_PartUsageID INT)
BEGIN
    SET p_PartUsageID = (SELECT COALESCE(MAX(PartUsageID), 0) + 1 FROM faster.TLPartUsage);
    INSERT INTO faster.TLPartUsage (PartUsageID, PartUsage, PartUsageDesc, IsObsolete)
    VALUES (p_PartUsageID, p_PartUsage, p_PartUsageDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLPartUsageUpdate(IN p_PartUsage VARCHAR(50), IN p_PartUsageDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_PartUsageID INT)
BEGIN
    UPDATE faster.TLPartUsage
       SET PartUsage = p_PartUsage, PartUsageDesc = p_PartUsageDesc, IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedDate = NOW()
     WHERE PartUsageID = p_PartUsageID;
END //

CREATE PROCEDURE TLPartUsageDelete(IN p_PartUsageID INT)
BEGIN
    DELETE FROM faster.TLPartUsage WHERE PartUsageID = p_PartUsageID;
END //

-- Payment methods by ID, code or description (the duplicate checks), by obsolete flag, or all.
CREATE PROCEDURE TLPaymentMethodGet(
    IN p_PaymentMethodID INT, IN p_PaymentMethod VARCHAR(50), IN p_PaymentMethodDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PaymentMethodID, PaymentMethod, PaymentMethodDesc, IsReferenceRequired, IsObsolete
      FROM faster.TLPaymentMethod
     WHERE (p_PaymentMethodID IS NULL OR PaymentMethodID = p_PaymentMethodID)
       AND (p_PaymentMethod IS NULL OR PaymentMethod = p_PaymentMethod)
       AND (p_PaymentMethodDesc IS NULL OR PaymentMethodDesc = p_PaymentMethodDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PaymentMethod;
END //

CREATE PROCEDURE TLPaymentMethodInsert(
    IN p_PaymentMethod VARCHAR(50), IN p_PaymentMethodDesc VARCHAR(60), IN p_IsReferenceRequired BOOLEAN, IN p_IsObsolete BOOLEAN,
    OUT p_PaymentMethodID INT)
BEGIN
    SET p_PaymentMethodID = (SELECT COALESCE(MAX(PaymentMethodID), 0) + 1 FROM faster.TLPaymentMethod);
    INSERT INTO faster.TLPaymentMethod (PaymentMethodID, PaymentMethod, PaymentMethodDesc, IsReferenceRequired, IsObsolete)
    VALUES (p_PaymentMethodID, p_PaymentMethod, COALESCE(p_PaymentMethodDesc, ''), COALESCE(p_IsReferenceRequired, 0),
        COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLPaymentMethodUpdate(
    IN p_PaymentMethod VARCHAR(50), IN p_PaymentMethodDesc VARCHAR(60), IN p_IsReferenceRequired BOOLEAN, IN p_IsObsolete BOOLEAN,
    IN p_PaymentMethodID INT)
BEGIN
    UPDATE faster.TLPaymentMethod
       SET PaymentMethod = p_PaymentMethod, PaymentMethodDesc = COALESCE(p_PaymentMethodDesc, ''),
           IsReferenceRequired = COALESCE(p_IsReferenceRequired, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE PaymentMethodID = p_PaymentMethodID;
END //

-- p_ContextInfo (the deleting user's name) is taken and not kept: no audit table records deletes.
CREATE PROCEDURE TLPaymentMethodDelete(IN p_PaymentMethodID INT, IN p_ContextInfo VARCHAR(128))
BEGIN
    DELETE FROM faster.TLPaymentMethod WHERE PaymentMethodID = p_PaymentMethodID;
END //

-- Payment terms by ID or name (the duplicate check), or all of them.
CREATE PROCEDURE TLPaymentTermGet(IN p_PaymentTermID INT, IN p_PaymentTerm VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT PaymentTermID, PaymentTerm, NetDays, DiscountDays, DiscountPercentage, IsObsolete
      FROM faster.TLPaymentTerm
     WHERE (p_PaymentTermID IS NULL OR PaymentTermID = p_PaymentTermID)
       AND (p_PaymentTerm IS NULL OR PaymentTerm = p_PaymentTerm)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY PaymentTerm;
END //

CREATE PROCEDURE TLPaymentTermInsert(
    IN p_PaymentTerm VARCHAR(50), IN p_NetDays INT, IN p_DiscountDays INT, IN p_DiscountPercentage DECIMAL(18,4),
    IN p_IsObsolete BOOLEAN, OUT p_PaymentTermID INT)
BEGIN
    SET p_PaymentTermID = (SELECT COALESCE(MAX(PaymentTermID), 0) + 1 FROM faster.TLPaymentTerm);
    INSERT INTO faster.TLPaymentTerm (PaymentTermID, PaymentTerm, NetDays, DiscountDays, DiscountPercentage, IsObsolete)
    VALUES (p_PaymentTermID, p_PaymentTerm, COALESCE(p_NetDays, 0), COALESCE(p_DiscountDays, 0), COALESCE(p_DiscountPercentage, 0),
        COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLPaymentTermUpdate(
    IN p_PaymentTerm VARCHAR(50), IN p_NetDays INT, IN p_DiscountDays INT, IN p_DiscountPercentage DECIMAL(18,4),
    IN p_IsObsolete BOOLEAN, IN p_PaymentTermID INT)
BEGIN
    UPDATE faster.TLPaymentTerm
       SET PaymentTerm = p_PaymentTerm, NetDays = COALESCE(p_NetDays, 0), DiscountDays = COALESCE(p_DiscountDays, 0),
           DiscountPercentage = COALESCE(p_DiscountPercentage, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE PaymentTermID = p_PaymentTermID;
END //

CREATE PROCEDURE TLPaymentTermDelete(IN p_PaymentTermID INT)
BEGIN
    DELETE FROM faster.TLPaymentTerm WHERE PaymentTermID = p_PaymentTermID;
END //

-- PM codes by ID, code or description (the duplicate checks), by obsolete flag, or those an
-- asset has a PM schedule for (asset.Pm).
CREATE PROCEDURE TLPmGet(IN p_PmID INT, IN p_Pm VARCHAR(1), IN p_PmDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_AssetID INT)
BEGIN
    SELECT p.PmID, p.Pm, p.PmDesc, p.IsObsolete
      FROM faster.TLPm p
     WHERE (p_PmID IS NULL OR p.PmID = p_PmID)
       AND (p_Pm IS NULL OR p.Pm = p_Pm)
       AND (p_PmDesc IS NULL OR p.PmDesc = p_PmDesc)
       AND (p_IsObsolete IS NULL OR p.IsObsolete = p_IsObsolete)
       AND (p_AssetID IS NULL OR EXISTS (SELECT 1 FROM asset.Pm ap WHERE ap.AssetID = p_AssetID AND ap.Pm = p.Pm))
     ORDER BY p.Pm;
END //

CREATE PROCEDURE TLPmInsert(IN p_Pm VARCHAR(1), IN p_PmDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_PmID INT)
BEGIN
    SET p_PmID = (SELECT COALESCE(MAX(PmID), 0) + 1 FROM faster.TLPm);
    INSERT INTO faster.TLPm (PmID, Pm, PmDesc, IsObsolete) VALUES (p_PmID, p_Pm, p_PmDesc, COALESCE(p_IsObsolete, 0));
END //

-- The code is not sent on update: a PM code cannot be renamed.
CREATE PROCEDURE TLPmUpdate(IN p_PmDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_PmID INT)
BEGIN
    UPDATE faster.TLPm SET PmDesc = p_PmDesc, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE PmID = p_PmID;
END //

CREATE PROCEDURE TLPmDelete(IN p_PmID INT)
BEGIN
    DELETE FROM faster.TLPm WHERE PmID = p_PmID;
END //

-- Priorities by ID, code or description (the duplicate checks), by obsolete flag, or all of them
-- in order of code, or of description on request.
CREATE PROCEDURE TLPriorityGet(
    IN p_PriorityID INT, IN p_Priority VARCHAR(10), IN p_PriorityDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_OrderByPriorityDesc BOOLEAN)
BEGIN
    SELECT PriorityID, Priority, PriorityDesc, IsObsolete
      FROM faster.TLPriority
     WHERE (p_PriorityID IS NULL OR PriorityID = p_PriorityID)
       AND (p_Priority IS NULL OR Priority = p_Priority)
       AND (p_PriorityDesc IS NULL OR PriorityDesc = p_PriorityDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY CASE WHEN COALESCE(p_OrderByPriorityDesc, 0) = 1 THEN PriorityDesc ELSE Priority END, PriorityID;
END //

CREATE PROCEDURE TLPriorityInsert(IN p_Priority VARCHAR(10), IN p_PriorityDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, OUT p_PriorityID INT)
BEGIN
    SET p_PriorityID = (SELECT COALESCE(MAX(PriorityID), 0) + 1 FROM faster.TLPriority);
    INSERT INTO faster.TLPriority (PriorityID, Priority, PriorityDesc, IsObsolete)
    VALUES (p_PriorityID, p_Priority, p_PriorityDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLPriorityUpdate(IN p_Priority VARCHAR(10), IN p_PriorityDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_PriorityID INT)
BEGIN
    UPDATE faster.TLPriority SET Priority = p_Priority, PriorityDesc = p_PriorityDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE PriorityID = p_PriorityID;
END //

CREATE PROCEDURE TLPriorityDelete(IN p_PriorityID INT)
BEGIN
    DELETE FROM faster.TLPriority WHERE PriorityID = p_PriorityID;
END //

-- Pumps by code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLPumpGet(IN p_Pump VARCHAR(10), IN p_PumpDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT Pump, VendorPump, PumpDesc, FuelSite, IsObsolete
      FROM faster.TLPump
     WHERE (p_Pump IS NULL OR Pump = p_Pump)
       AND (p_PumpDesc IS NULL OR PumpDesc = p_PumpDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY Pump;
END //

-- Every pump with its fuel site, grouped by site (the list filters by site and flag itself).
CREATE PROCEDURE TLPumpGetAllByFuelSite()
BEGIN
    SELECT Pump, VendorPump, PumpDesc, FuelSite, IsObsolete
      FROM faster.TLPump
     ORDER BY FuelSite, Pump;
END //

CREATE PROCEDURE TLPumpInsert(IN p_Pump VARCHAR(10), IN p_VendorPump VARCHAR(50), IN p_PumpDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLPump (Pump, VendorPump, PumpDesc, IsObsolete)
    VALUES (p_Pump, p_VendorPump, p_PumpDesc, COALESCE(p_IsObsolete, 0));
END //

-- The row is found under its stored code; a new code renames it.
CREATE PROCEDURE TLPumpUpdate(
    IN p_Pump VARCHAR(10), IN p_OriginalPump VARCHAR(10), IN p_VendorPump VARCHAR(50), IN p_PumpDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLPump SET Pump = p_Pump, VendorPump = p_VendorPump, PumpDesc = p_PumpDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE Pump = COALESCE(p_OriginalPump, p_Pump);
END //

CREATE PROCEDURE TLPumpDelete(IN p_Pump VARCHAR(10))
BEGIN
    DELETE FROM faster.TLPump WHERE Pump = p_Pump;
END //

-- Rate overrides by ID, code or description (the duplicate checks), or all of them. (Made here
-- whole; db/72_labor.sql's reader by code is skipped.)
CREATE PROCEDURE TLRateOverrideGet(
    IN p_RateOverrideID INT, IN p_RateOverride VARCHAR(10), IN p_RateOverrideDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT RateOverrideID, RateOverride, RateOverrideRate, RateOverrideIndirectRate, RateOverrideDesc, IsObsolete,
           OvertimeMultiplier
      FROM faster.TLRateOverride
     WHERE (p_RateOverrideID IS NULL OR RateOverrideID = p_RateOverrideID)
       AND (p_RateOverride IS NULL OR RateOverride = p_RateOverride)
       AND (p_RateOverrideDesc IS NULL OR RateOverrideDesc = p_RateOverrideDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY RateOverride;
END //

CREATE PROCEDURE TLRateOverrideInsert(
    IN p_RateOverride VARCHAR(10), IN p_RateOverrideRate DECIMAL(18,4), IN p_RateOverrideIndirectRate DECIMAL(18,4),
    IN p_RateOverrideDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_OvertimeMultiplier DECIMAL(18,4), OUT p_RateOverrideID INT)
BEGIN
    SET p_RateOverrideID = (SELECT COALESCE(MAX(RateOverrideID), 0) + 1 FROM faster.TLRateOverride);
    INSERT INTO faster.TLRateOverride (RateOverrideID, RateOverride, RateOverrideDesc, RateOverrideRate, RateOverrideIndirectRate,
        OvertimeMultiplier, IsObsolete)
    VALUES (p_RateOverrideID, p_RateOverride, COALESCE(p_RateOverrideDesc, ''), COALESCE(p_RateOverrideRate, 0),
        COALESCE(p_RateOverrideIndirectRate, 0), COALESCE(p_OvertimeMultiplier, 1), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLRateOverrideUpdate(
    IN p_RateOverride VARCHAR(10), IN p_RateOverrideRate DECIMAL(18,4), IN p_RateOverrideIndirectRate DECIMAL(18,4),
    IN p_RateOverrideDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_OvertimeMultiplier DECIMAL(18,4), IN p_RateOverrideID INT)
BEGIN
    UPDATE faster.TLRateOverride
       SET RateOverride = p_RateOverride, RateOverrideDesc = COALESCE(p_RateOverrideDesc, ''),
           RateOverrideRate = COALESCE(p_RateOverrideRate, 0), RateOverrideIndirectRate = COALESCE(p_RateOverrideIndirectRate, 0),
           OvertimeMultiplier = COALESCE(p_OvertimeMultiplier, 1), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE RateOverrideID = p_RateOverrideID;
END //

CREATE PROCEDURE TLRateOverrideDelete(IN p_RateOverrideID INT)
BEGIN
    DELETE FROM faster.TLRateOverride WHERE RateOverrideID = p_RateOverrideID;
END //

-- ---------------------------------------------------------------------------------------------
-- Repair codes: actions, components, groups, their links (group/component, group/component/
-- action), reasons, schedules and portal request items. The maintenance files' readers of these
-- tables that the TL objects need more of are made here whole.
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLRepairActionInsert(
    IN p_Action VARCHAR(10), IN p_ActionDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDefault BOOLEAN, OUT p_RepairActionID INT)
BEGIN
    SET p_RepairActionID = (SELECT COALESCE(MAX(RepairActionID), 0) + 1 FROM faster.TLRepairAction);
    INSERT INTO faster.TLRepairAction (RepairActionID, Action, ActionDesc, IsObsolete, IsDefault)
    VALUES (p_RepairActionID, p_Action, p_ActionDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_IsDefault, 0));
END //

CREATE PROCEDURE TLRepairActionUpdate(
    IN p_Action VARCHAR(10), IN p_ActionDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDefault BOOLEAN, IN p_RepairActionID INT)
BEGIN
    UPDATE faster.TLRepairAction
       SET Action = p_Action, ActionDesc = p_ActionDesc, IsObsolete = COALESCE(p_IsObsolete, 0), IsDefault = COALESCE(p_IsDefault, 0)
     WHERE RepairActionID = p_RepairActionID;
END //

CREATE PROCEDURE TLRepairActionDelete(IN p_RepairActionID INT)
BEGIN
    DELETE FROM faster.TLRepairAction WHERE RepairActionID = p_RepairActionID;
END //

-- The actions linked to a group/component, given by its ID or by its group and component; by the
-- action's and the link's obsolete flags.
CREATE PROCEDURE TLRepairActionGetByRepairGroupComponent(
    IN p_RepairGroupComponentID INT, IN p_RepairGroupID INT, IN p_RepairComponentID INT, IN p_IsObsolete BOOLEAN,
    IN p_RepairGroupComponentActionIsObsolete BOOLEAN)
BEGIN
    SELECT a.RepairActionID, a.Action, a.ActionDesc, a.IsObsolete, a.IsDefault, gca.RepairGroupComponentActionID,
           gca.IsObsolete AS RepairGroupComponentActionIsObsolete
      FROM faster.TLRepairGroupComponentAction gca
      JOIN faster.TLRepairGroupComponent gc ON gc.RepairGroupComponentID = gca.RepairGroupComponentID
      JOIN faster.TLRepairAction a ON a.RepairActionID = gca.RepairActionID
     WHERE (p_RepairGroupComponentID IS NULL OR gca.RepairGroupComponentID = p_RepairGroupComponentID)
       AND (p_RepairGroupID IS NULL OR gc.RepairGroupID = p_RepairGroupID)
       AND (p_RepairComponentID IS NULL OR gc.RepairComponentID = p_RepairComponentID)
       AND (p_IsObsolete IS NULL OR a.IsObsolete = p_IsObsolete)
       AND (p_RepairGroupComponentActionIsObsolete IS NULL OR gca.IsObsolete = p_RepairGroupComponentActionIsObsolete)
     ORDER BY a.Action;
END //

-- Repair components: by ID, by the SA they stand for, by code and/or description (exact or
-- contained) or obsolete flag; in order of ID, or of description on request. (Made here whole;
-- db/74_maintenance_setup.sql's reader is skipped.)
CREATE PROCEDURE TLRepairComponentGet(
    IN p_RepairComponentID INT, IN p_IsExactMatch BOOLEAN, IN p_Component VARCHAR(10), IN p_ComponentDesc VARCHAR(60),
    IN p_SaID INT, IN p_IsObsolete BOOLEAN, IN p_OrderByComponentDesc BOOLEAN)
BEGIN
    SELECT c.RepairComponentID, c.Component, c.ComponentDesc, c.IsObsolete, c.IsDefault, c.SaID
      FROM faster.TLRepairComponent c
     WHERE (p_RepairComponentID IS NULL OR c.RepairComponentID = p_RepairComponentID)
       AND (p_SaID IS NULL OR c.SaID = p_SaID)
       AND (p_Component IS NULL OR c.Component = p_Component
            OR (NOT COALESCE(p_IsExactMatch, 0) AND c.Component LIKE CONCAT('%', p_Component, '%')))
       AND (p_ComponentDesc IS NULL OR c.ComponentDesc = p_ComponentDesc
            OR (NOT COALESCE(p_IsExactMatch, 0) AND c.ComponentDesc LIKE CONCAT('%', p_ComponentDesc, '%')))
       AND (p_IsObsolete IS NULL OR c.IsObsolete = p_IsObsolete)
     ORDER BY CASE WHEN COALESCE(p_OrderByComponentDesc, 0) = 1 THEN c.ComponentDesc END, c.RepairComponentID;
END //

CREATE PROCEDURE TLRepairComponentDelete(IN p_RepairComponentID INT)
BEGIN
    DELETE FROM faster.TLRepairComponent WHERE RepairComponentID = p_RepairComponentID;
END //

-- The components linked to a group, by the component's and the link's obsolete flags.
CREATE PROCEDURE TLRepairComponentGetByRepairGroup(
    IN p_RepairGroupID INT, IN p_IsObsolete BOOLEAN, IN p_RepairGroupComponenteIsObsolete BOOLEAN)
BEGIN
    SELECT c.RepairComponentID, c.Component, c.ComponentDesc, c.IsObsolete, c.IsDefault, c.SaID, gc.RepairGroupComponentID
      FROM faster.TLRepairGroupComponent gc
      JOIN faster.TLRepairComponent c ON c.RepairComponentID = gc.RepairComponentID
     WHERE gc.RepairGroupID = p_RepairGroupID
       AND (p_IsObsolete IS NULL OR c.IsObsolete = p_IsObsolete)
       AND (p_RepairGroupComponenteIsObsolete IS NULL OR gc.IsObsolete = p_RepairGroupComponenteIsObsolete)
     ORDER BY c.Component;
END //

CREATE PROCEDURE TLRepairGroupInsert(
    IN p_Group VARCHAR(10), IN p_GroupDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDefault BOOLEAN, IN p_IsBillable BOOLEAN,
    IN p_RepairCategoryID INT, OUT p_RepairGroupID INT)
BEGIN
    SET p_RepairGroupID = (SELECT COALESCE(MAX(RepairGroupID), 0) + 1 FROM faster.TLRepairGroup);
    INSERT INTO faster.TLRepairGroup (RepairGroupID, `Group`, GroupDesc, IsObsolete, IsDefault, IsBillable, RepairCategoryID)
    VALUES (p_RepairGroupID, p_Group, p_GroupDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_IsDefault, 0), COALESCE(p_IsBillable, 0),
        COALESCE(NULLIF(p_RepairCategoryID, 0), 1));
END //

CREATE PROCEDURE TLRepairGroupUpdate(
    IN p_Group VARCHAR(10), IN p_GroupDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDefault BOOLEAN, IN p_IsBillable BOOLEAN,
    IN p_RepairCategoryID INT, IN p_RepairGroupID INT)
BEGIN
    UPDATE faster.TLRepairGroup
       SET `Group` = p_Group, GroupDesc = p_GroupDesc, IsObsolete = COALESCE(p_IsObsolete, 0), IsDefault = COALESCE(p_IsDefault, 0),
           IsBillable = COALESCE(p_IsBillable, 0), RepairCategoryID = COALESCE(NULLIF(p_RepairCategoryID, 0), 1)
     WHERE RepairGroupID = p_RepairGroupID;
END //

CREATE PROCEDURE TLRepairGroupDelete(IN p_RepairGroupID INT)
BEGIN
    DELETE FROM faster.TLRepairGroup WHERE RepairGroupID = p_RepairGroupID;
END //

-- Repair groups of the categories in a comma list of IDs (all when none), by obsolete flag.
CREATE PROCEDURE TLRepairGroupGetByCategory(IN p_RepairCategoryIds VARCHAR(4000), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT g.RepairGroupID, g.`Group`, g.GroupDesc, g.IsObsolete, g.IsDefault, g.RepairCategoryID, c.Category
      FROM faster.TLRepairGroup g
      LEFT JOIN faster.IXLATORepairCategory c ON c.RepairCategoryID = g.RepairCategoryID
     WHERE (COALESCE(p_RepairCategoryIds, '') = '' OR FIND_IN_SET(g.RepairCategoryID, REPLACE(p_RepairCategoryIds, ' ', '')) > 0)
       AND (p_IsObsolete IS NULL OR g.IsObsolete = p_IsObsolete)
     ORDER BY g.`Group`;
END //

-- Group/component links: by ID, group (ID, code or description), component or obsolete flags of
-- the link and of the group; with the warranty type. (Made here whole; db/74_maintenance_setup.sql's
-- reader is skipped.)
CREATE PROCEDURE TLRepairGroupComponentGet(
    IN p_RepairGroupComponentID INT, IN p_RepairGroupID INT, IN p_RepairComponentID INT, IN p_Group VARCHAR(10),
    IN p_GroupDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_RepairGroupIsObsolete BOOLEAN)
BEGIN
    SELECT v.RepairGroupComponentID, v.RepairGroupID, v.RepairComponentID, v.RepairCategoryID, v.AssetWarrantyTypeID,
           w.AssetWarrantyType, v.IsObsolete, c.IsObsolete AS IsComponentObsolete, g.IsObsolete AS IsGroupObsolete,
           g.`Group`, g.GroupDesc, c.Component, c.ComponentDesc
      FROM faster.TLRepairGroupComponent v
      JOIN faster.TLRepairGroup g ON g.RepairGroupID = v.RepairGroupID
      JOIN faster.TLRepairComponent c ON c.RepairComponentID = v.RepairComponentID
      LEFT JOIN faster.TLAssetWarrantyType w ON w.AssetWarrantyTypeID = v.AssetWarrantyTypeID
     WHERE (p_RepairGroupComponentID IS NULL OR v.RepairGroupComponentID = p_RepairGroupComponentID)
       AND (p_RepairGroupID IS NULL OR v.RepairGroupID = p_RepairGroupID)
       AND (p_RepairComponentID IS NULL OR v.RepairComponentID = p_RepairComponentID)
       AND (p_Group IS NULL OR g.`Group` = p_Group)
       AND (p_GroupDesc IS NULL OR g.GroupDesc = p_GroupDesc)
       AND (p_IsObsolete IS NULL OR v.IsObsolete = p_IsObsolete)
       AND (p_RepairGroupIsObsolete IS NULL OR g.IsObsolete = p_RepairGroupIsObsolete)
     ORDER BY v.RepairGroupComponentID;
END //

-- The link is found by its group and component, the pair the object holds.
CREATE PROCEDURE TLRepairGroupComponentUpdate(
    IN p_RepairGroupID INT, IN p_RepairComponentID INT, IN p_AssetWarrantyTypeID INT, IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLRepairGroupComponent SET AssetWarrantyTypeID = p_AssetWarrantyTypeID, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE RepairGroupID = p_RepairGroupID AND RepairComponentID = p_RepairComponentID;
END //

CREATE PROCEDURE TLRepairGroupComponentDelete(IN p_RepairGroupComponentID INT)
BEGIN
    DELETE FROM faster.TLRepairGroupComponent WHERE RepairGroupComponentID = p_RepairGroupComponentID;
END //

-- The search page's links of a group (all groups when none): the number found, then at most
-- p_NoOfRecordsToDisplay of them.
CREATE PROCEDURE TLRepairGroupComponentSearchGet(IN p_RepairGroupID INT, IN p_NoOfRecordsToDisplay INT)
BEGIN
    DECLARE v_Limit INT DEFAULT COALESCE(NULLIF(p_NoOfRecordsToDisplay, 0), 2147483647);
    SELECT COUNT(*) AS NumberOfRecord
      FROM faster.TLRepairGroupComponent v
     WHERE p_RepairGroupID IS NULL OR v.RepairGroupID = p_RepairGroupID;
    SELECT v.RepairGroupComponentID, v.RepairGroupID, v.RepairComponentID, g.`Group`, g.GroupDesc, g.IsObsolete AS IsGroupObsolete,
           c.Component, c.ComponentDesc, v.IsObsolete, c.IsObsolete AS IsComponentObsolete
      FROM faster.TLRepairGroupComponent v
      JOIN faster.TLRepairGroup g ON g.RepairGroupID = v.RepairGroupID
      JOIN faster.TLRepairComponent c ON c.RepairComponentID = v.RepairComponentID
     WHERE p_RepairGroupID IS NULL OR v.RepairGroupID = p_RepairGroupID
     ORDER BY g.`Group`, c.Component
     LIMIT v_Limit;
END //

-- Repair tasks (group/component/action) by ID, link, action, group code, the three
-- descriptions or obsolete flag, obsolete ones left out on request; with the link's category.
-- (Made here whole; db/70_maintenance.sql's reader is skipped.)
CREATE PROCEDURE TLRepairGroupComponentActionGet(
    IN p_RepairGroupComponentActionID INT, IN p_RepairGroupComponentID INT, IN p_RepairActionID INT,
    IN p_GroupDesc VARCHAR(60), IN p_ComponentDesc VARCHAR(60), IN p_ActionDesc VARCHAR(60),
    IN p_IncludeObsoleteRecords BOOLEAN, IN p_Group VARCHAR(10), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT gca.RepairGroupComponentActionID, gca.RepairGroupComponentID, gca.RepairGroupID, gca.RepairComponentID,
           gca.RepairActionID, gca.`Group`, gca.GroupDesc, gca.Component, gca.ComponentDesc, gca.Action, gca.ActionDesc,
           gca.IsObsolete, gca.GroupComponentIsObsolete, gca.IsActionObsolete, c.Category
      FROM maint.vRepairGroupComponentAction gca
      LEFT JOIN faster.IXLATORepairCategory c ON c.RepairCategoryID = gca.RepairCategoryID
     WHERE (p_RepairGroupComponentActionID IS NULL OR gca.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_RepairGroupComponentID IS NULL OR gca.RepairGroupComponentID = p_RepairGroupComponentID)
       AND (p_RepairActionID IS NULL OR gca.RepairActionID = p_RepairActionID)
       AND (p_Group IS NULL OR gca.`Group` = p_Group)
       AND (p_GroupDesc IS NULL OR gca.GroupDesc = p_GroupDesc)
       AND (p_ComponentDesc IS NULL OR gca.ComponentDesc = p_ComponentDesc)
       AND (p_ActionDesc IS NULL OR gca.ActionDesc = p_ActionDesc)
       AND (p_IsObsolete IS NULL OR gca.IsObsolete = p_IsObsolete)
       AND (COALESCE(p_IncludeObsoleteRecords, 1) = 1 OR gca.IsObsolete = 0)
     ORDER BY gca.`Group`, gca.Component, gca.Action;
END //

-- One repair task by its link and action and/or its ID, obsolete ones included.
CREATE PROCEDURE TLRepairGroupComponentActionGetByGroupComponentAction(
    IN p_RepairGroupComponentID INT, IN p_RepairActionID INT, IN p_RepairGroupComponentActionID INT)
BEGIN
    SELECT gca.RepairGroupComponentActionID, gca.RepairGroupComponentID, gca.RepairGroupID, gca.RepairComponentID,
           gca.RepairActionID, gca.`Group`, gca.GroupDesc, gca.Component, gca.ComponentDesc, gca.Action, gca.ActionDesc,
           gca.IsObsolete, gca.GroupComponentIsObsolete, gca.IsActionObsolete, c.Category
      FROM maint.vRepairGroupComponentAction gca
      LEFT JOIN faster.IXLATORepairCategory c ON c.RepairCategoryID = gca.RepairCategoryID
     WHERE (p_RepairGroupComponentID IS NULL OR gca.RepairGroupComponentID = p_RepairGroupComponentID)
       AND (p_RepairActionID IS NULL OR gca.RepairActionID = p_RepairActionID)
       AND (p_RepairGroupComponentActionID IS NULL OR gca.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
     ORDER BY gca.RepairGroupComponentActionID;
END //

-- The repair tasks of an action, a component and/or a group.
CREATE PROCEDURE TLRepairGroupComponentActionGetByID(IN p_RepairActionID INT, IN p_RepairComponentID INT, IN p_RepairGroupID INT)
BEGIN
    SELECT gca.RepairGroupComponentActionID, gca.RepairGroupComponentID, gca.RepairGroupID, gca.RepairComponentID,
           gca.RepairActionID, gca.`Group`, gca.GroupDesc, gca.Component, gca.ComponentDesc, gca.Action, gca.ActionDesc,
           gca.IsObsolete, gca.GroupComponentIsObsolete, gca.IsActionObsolete, c.Category
      FROM maint.vRepairGroupComponentAction gca
      LEFT JOIN faster.IXLATORepairCategory c ON c.RepairCategoryID = gca.RepairCategoryID
     WHERE (p_RepairActionID IS NULL OR gca.RepairActionID = p_RepairActionID)
       AND (p_RepairComponentID IS NULL OR gca.RepairComponentID = p_RepairComponentID)
       AND (p_RepairGroupID IS NULL OR gca.RepairGroupID = p_RepairGroupID)
     ORDER BY gca.`Group`, gca.Component, gca.Action;
END //

-- The default repair task: the one whose group, component and action are each marked default.
CREATE PROCEDURE TLRepairGroupComponentActionDefaultGet()
BEGIN
    SELECT gca.RepairGroupComponentActionID, gca.RepairGroupComponentID, gca.RepairGroupID, gca.RepairComponentID,
           gca.RepairActionID, gca.`Group`, gca.GroupDesc, gca.Component, gca.ComponentDesc, gca.Action, gca.ActionDesc,
           gca.IsObsolete, gca.GroupComponentIsObsolete, gca.IsActionObsolete, c.Category
      FROM maint.vRepairGroupComponentAction gca
      JOIN faster.TLRepairGroup g ON g.RepairGroupID = gca.RepairGroupID AND g.IsDefault = 1
      JOIN faster.TLRepairComponent rc ON rc.RepairComponentID = gca.RepairComponentID AND rc.IsDefault = 1
      JOIN faster.TLRepairAction a ON a.RepairActionID = gca.RepairActionID AND a.IsDefault = 1
      LEFT JOIN faster.IXLATORepairCategory c ON c.RepairCategoryID = gca.RepairCategoryID
     ORDER BY gca.IsObsolete, gca.RepairGroupComponentActionID
     LIMIT 1;
END //

CREATE PROCEDURE TLRepairGroupComponentActionUpdate(
    IN p_RepairGroupComponentActionID INT, IN p_RepairGroupComponentID INT, IN p_RepairActionID INT, IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLRepairGroupComponentAction
       SET RepairGroupComponentID = p_RepairGroupComponentID, RepairActionID = p_RepairActionID, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE RepairGroupComponentActionID = p_RepairGroupComponentActionID;
END //

-- The task is found by its link and action, the pair the object holds.
CREATE PROCEDURE TLRepairGroupComponentActionDelete(IN p_RepairGroupComponentID INT, IN p_RepairActionID INT)
BEGIN
    DELETE FROM faster.TLRepairGroupComponentAction
     WHERE RepairGroupComponentID = p_RepairGroupComponentID AND RepairActionID = p_RepairActionID;
END //

-- Repair reasons by ID or name (the duplicate check) or obsolete flag, with their schedule and
-- whether warranty history records them. (Made here whole; db/74_maintenance_setup.sql's reader
-- is skipped.)
CREATE PROCEDURE TLRepairReasonGet(IN p_RepairReasonID INT, IN p_Reason VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT r.RepairReasonID, r.Reason, r.IsObsolete, r.IsBillable, r.RepairScheduleID, s.Schedule,
           r.SpecialUse1, r.SpecialUse2, r.SpecialUse3, r.SpecialUse4, w.HistoryReasonID
      FROM faster.TLRepairReason r
      LEFT JOIN faster.TLRepairSchedule s ON s.RepairScheduleID = r.RepairScheduleID
      LEFT JOIN faster.TLWarrantyHistory w ON w.RepairReasonID = r.RepairReasonID
     WHERE (p_RepairReasonID IS NULL OR r.RepairReasonID = p_RepairReasonID)
       AND (p_Reason IS NULL OR r.Reason = p_Reason)
       AND (p_IsObsolete IS NULL OR r.IsObsolete = p_IsObsolete)
     ORDER BY r.Reason;
END //

-- The search page's reasons (one, or all when none): the number found, then at most
-- p_NoOfRecordsToDisplay of them.
CREATE PROCEDURE TLRepairReasonSearchGet(IN p_RepairReasonID INT, IN p_NoOfRecordsToDisplay INT)
BEGIN
    DECLARE v_Limit INT DEFAULT COALESCE(NULLIF(p_NoOfRecordsToDisplay, 0), 2147483647);
    SELECT COUNT(*) AS NumberOfRecord
      FROM faster.TLRepairReason r
     WHERE p_RepairReasonID IS NULL OR r.RepairReasonID = p_RepairReasonID;
    SELECT r.RepairReasonID, r.Reason, r.IsObsolete, r.IsBillable, r.RepairScheduleID, s.Schedule, w.HistoryReasonID
      FROM faster.TLRepairReason r
      LEFT JOIN faster.TLRepairSchedule s ON s.RepairScheduleID = r.RepairScheduleID
      LEFT JOIN faster.TLWarrantyHistory w ON w.RepairReasonID = r.RepairReasonID
     WHERE p_RepairReasonID IS NULL OR r.RepairReasonID = p_RepairReasonID
     ORDER BY r.Reason
     LIMIT v_Limit;
END //

CREATE PROCEDURE TLRepairReasonInsert(
    IN p_Reason VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsBillable BOOLEAN, IN p_RepairScheduleID INT,
    IN p_RepairReasonSpecialUse1 VARCHAR(255), IN p_RepairReasonSpecialUse2 VARCHAR(255),
    IN p_RepairReasonSpecialUse3 VARCHAR(255), IN p_RepairReasonSpecialUse4 VARCHAR(255), OUT p_RepairReasonID INT)
BEGIN
    SET p_RepairReasonID = (SELECT COALESCE(MAX(RepairReasonID), 0) + 1 FROM faster.TLRepairReason);
    INSERT INTO faster.TLRepairReason (RepairReasonID, Reason, IsObsolete, IsBillable, RepairScheduleID, SpecialUse1, SpecialUse2,
        SpecialUse3, SpecialUse4)
    VALUES (p_RepairReasonID, p_Reason, COALESCE(p_IsObsolete, 0), COALESCE(p_IsBillable, 0), COALESCE(NULLIF(p_RepairScheduleID, 0), 1),
        p_RepairReasonSpecialUse1, p_RepairReasonSpecialUse2, p_RepairReasonSpecialUse3, p_RepairReasonSpecialUse4);
END //

CREATE PROCEDURE TLRepairReasonUpdate(
    IN p_Reason VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsBillable BOOLEAN, IN p_RepairScheduleID INT,
    IN p_RepairReasonSpecialUse1 VARCHAR(255), IN p_RepairReasonSpecialUse2 VARCHAR(255),
    IN p_RepairReasonSpecialUse3 VARCHAR(255), IN p_RepairReasonSpecialUse4 VARCHAR(255), IN p_RepairReasonID INT)
BEGIN
    UPDATE faster.TLRepairReason
       SET Reason = p_Reason, IsObsolete = COALESCE(p_IsObsolete, 0), IsBillable = COALESCE(p_IsBillable, 0),
           RepairScheduleID = COALESCE(NULLIF(p_RepairScheduleID, 0), 1), SpecialUse1 = p_RepairReasonSpecialUse1,
           SpecialUse2 = p_RepairReasonSpecialUse2, SpecialUse3 = p_RepairReasonSpecialUse3, SpecialUse4 = p_RepairReasonSpecialUse4
     WHERE RepairReasonID = p_RepairReasonID;
END //

CREATE PROCEDURE TLRepairReasonDelete(IN p_RepairReasonID INT)
BEGIN
    DELETE FROM faster.TLRepairReason WHERE RepairReasonID = p_RepairReasonID;
END //

-- Portal request items: one by ID, those of a repair task, schedule and billing (the duplicate
-- check) or obsolete flag, or all; with the task's descriptions. (Made here whole;
-- db/71_maintenance_costs.sql's reader is skipped.)
CREATE PROCEDURE TLRepairRequestGet(
    IN p_RepairRequestID INT, IN p_RepairScheduleID INT, IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN,
    IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT r.RepairRequestID, r.PortalServiceItemDesc, r.RepairReasonID, r.RepairScheduleID, r.RepairGroupComponentActionID,
           r.IsBillable, r.IsObsolete, v.GroupDesc, v.ComponentDesc, v.ActionDesc,
           CONCAT_WS(' / ', v.GroupDesc, v.ComponentDesc, v.ActionDesc) AS RepairDesc
      FROM faster.TLRepairRequest r
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = r.RepairGroupComponentActionID
     WHERE (p_RepairRequestID IS NULL OR r.RepairRequestID = p_RepairRequestID)
       AND (p_RepairScheduleID IS NULL OR r.RepairScheduleID = p_RepairScheduleID)
       AND (p_RepairGroupComponentActionID IS NULL OR r.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_IsBillable IS NULL OR r.IsBillable = p_IsBillable)
       AND (p_IsObsolete IS NULL OR r.IsObsolete = p_IsObsolete)
     ORDER BY r.PortalServiceItemDesc;
END //

-- Portal request items: the object's fields and obsolete flag, found by ID.
CREATE PROCEDURE TLRepairRequestUpdate(
    IN p_RepairRequestID INT, IN p_IsObsolete BOOLEAN, IN p_RepairReasonID INT, IN p_RepairScheduleID INT,
    IN p_PortalServiceItemDesc VARCHAR(100), IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN)
BEGIN
    UPDATE faster.TLRepairRequest
       SET PortalServiceItemDesc = p_PortalServiceItemDesc, RepairReasonID = p_RepairReasonID, RepairScheduleID = p_RepairScheduleID,
           RepairGroupComponentActionID = p_RepairGroupComponentActionID, IsBillable = COALESCE(p_IsBillable, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE RepairRequestID = p_RepairRequestID;
END //

CREATE PROCEDURE TLRepairRequestDelete(IN p_RepairRequestID INT)
BEGIN
    DELETE FROM faster.TLRepairRequest WHERE RepairRequestID = p_RepairRequestID;
END //

-- Repair schedules by ID or name (the duplicate check) or obsolete flag, or all of them.
CREATE PROCEDURE TLRepairScheduleGet(IN p_RepairScheduleID INT, IN p_Schedule VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT RepairScheduleID, Schedule, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLRepairSchedule
     WHERE (p_RepairScheduleID IS NULL OR RepairScheduleID = p_RepairScheduleID)
       AND (p_Schedule IS NULL OR Schedule = p_Schedule)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY Schedule;
END //

-- The schedules grid: one page (p_PageNum counts from 1; none or 0 is the first, no size is all
-- rows) in the order of a column (Schedule, IsObsolete or RepairScheduleID, with ASC or DESC),
-- or with p_GetTotalRecords the number of schedules alone.
CREATE PROCEDURE TLRepairScheduleGridGet(
    IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(100), IN p_GetTotalRecords BOOLEAN)
BEGIN
    DECLARE v_Sort VARCHAR(100) DEFAULT UPPER(TRIM(COALESCE(p_SortExpression, '')));
    DECLARE v_Desc BOOLEAN DEFAULT v_Sort LIKE '% DESC';
    DECLARE v_Column VARCHAR(100) DEFAULT TRIM(SUBSTRING_INDEX(v_Sort, ' ', 1));
    DECLARE v_Size INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 2147483647);
    DECLARE v_Offset INT DEFAULT 0;
    IF COALESCE(p_GetTotalRecords, 0) = 1 THEN
        SELECT COUNT(*) AS TotalRecords FROM faster.TLRepairSchedule;
    ELSE
        SET v_Offset = IF(COALESCE(p_PageNum, 0) > 1 AND v_Size < 2147483647, (p_PageNum - 1) * v_Size, 0);
        SELECT RepairScheduleID, Schedule, IsObsolete
          FROM faster.TLRepairSchedule
         ORDER BY CASE WHEN v_Column = 'SCHEDULE' AND NOT v_Desc THEN Schedule END,
                  CASE WHEN v_Column = 'SCHEDULE' AND v_Desc THEN Schedule END DESC,
                  CASE WHEN v_Column = 'ISOBSOLETE' AND NOT v_Desc THEN IsObsolete END,
                  CASE WHEN v_Column = 'ISOBSOLETE' AND v_Desc THEN IsObsolete END DESC,
                  CASE WHEN v_Column = 'REPAIRSCHEDULEID' AND v_Desc THEN RepairScheduleID END DESC,
                  RepairScheduleID
         LIMIT v_Offset, v_Size;
    END IF;
END //

CREATE PROCEDURE TLRepairScheduleInsert(
    IN p_Schedule VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_RepairScheduleSpecialUse1 VARCHAR(255),
    IN p_RepairScheduleSpecialUse2 VARCHAR(255), IN p_RepairScheduleSpecialUse3 VARCHAR(255),
    IN p_RepairScheduleSpecialUse4 VARCHAR(255), OUT p_RepairScheduleID INT)
BEGIN
    SET p_RepairScheduleID = (SELECT COALESCE(MAX(RepairScheduleID), 0) + 1 FROM faster.TLRepairSchedule);
    INSERT INTO faster.TLRepairSchedule (RepairScheduleID, Schedule, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_RepairScheduleID, p_Schedule, COALESCE(p_IsObsolete, 0), p_RepairScheduleSpecialUse1, p_RepairScheduleSpecialUse2,
        p_RepairScheduleSpecialUse3, p_RepairScheduleSpecialUse4);
END //

CREATE PROCEDURE TLRepairScheduleUpdate(
    IN p_Schedule VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_RepairScheduleSpecialUse1 VARCHAR(255),
    IN p_RepairScheduleSpecialUse2 VARCHAR(255), IN p_RepairScheduleSpecialUse3 VARCHAR(255),
    IN p_RepairScheduleSpecialUse4 VARCHAR(255), IN p_RepairScheduleID INT)
BEGIN
    UPDATE faster.TLRepairSchedule
       SET Schedule = p_Schedule, IsObsolete = COALESCE(p_IsObsolete, 0), SpecialUse1 = p_RepairScheduleSpecialUse1,
           SpecialUse2 = p_RepairScheduleSpecialUse2, SpecialUse3 = p_RepairScheduleSpecialUse3, SpecialUse4 = p_RepairScheduleSpecialUse4
     WHERE RepairScheduleID = p_RepairScheduleID;
END //

CREATE PROCEDURE TLRepairScheduleDelete(IN p_RepairScheduleID INT)
BEGIN
    DELETE FROM faster.TLRepairSchedule WHERE RepairScheduleID = p_RepairScheduleID;
END //

-- ---------------------------------------------------------------------------------------------
-- Replacement funds and groups, return reasons, shipping locations, sites, storerooms, taxes,
-- units, user-defined codes, utilization account codes, vehicle equivalency classes, vendor
-- categories and roles, warranty history reasons, work-order statuses.
-- ---------------------------------------------------------------------------------------------

-- Replacement funds by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLReplaceFundGet(IN p_ReplaceFundID INT, IN p_ReplaceFund VARCHAR(10), IN p_ReplaceFundDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT ReplaceFundID, ReplaceFund, ReplaceFundDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLReplaceFund
     WHERE (p_ReplaceFundID IS NULL OR ReplaceFundID = p_ReplaceFundID)
       AND (p_ReplaceFund IS NULL OR ReplaceFund = p_ReplaceFund)
       AND (p_ReplaceFundDesc IS NULL OR ReplaceFundDesc = p_ReplaceFundDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY ReplaceFund;
END //

CREATE PROCEDURE TLReplaceFundInsert(
    IN p_ReplaceFund VARCHAR(10), IN p_ReplaceFundDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_ReplaceFundSpecialUse1 VARCHAR(255),
    IN p_ReplaceFundSpecialUse2 VARCHAR(255), IN p_ReplaceFundSpecialUse3 VARCHAR(255), IN p_ReplaceFundSpecialUse4 VARCHAR(255),
    OUT p_ReplaceFundID INT)
BEGIN
    SET p_ReplaceFundID = (SELECT COALESCE(MAX(ReplaceFundID), 0) + 1 FROM faster.TLReplaceFund);
    INSERT INTO faster.TLReplaceFund (ReplaceFundID, ReplaceFund, ReplaceFundDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3,
        SpecialUse4)
    VALUES (p_ReplaceFundID, p_ReplaceFund, p_ReplaceFundDesc, COALESCE(p_IsObsolete, 0), p_ReplaceFundSpecialUse1,
        p_ReplaceFundSpecialUse2, p_ReplaceFundSpecialUse3, p_ReplaceFundSpecialUse4);
END //

CREATE PROCEDURE TLReplaceFundUpdate(
    IN p_ReplaceFund VARCHAR(10), IN p_ReplaceFundDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_ReplaceFundSpecialUse1 VARCHAR(255),
    IN p_ReplaceFundSpecialUse2 VARCHAR(255), IN p_ReplaceFundSpecialUse3 VARCHAR(255), IN p_ReplaceFundSpecialUse4 VARCHAR(255),
    IN p_ReplaceFundID INT)
BEGIN
    UPDATE faster.TLReplaceFund
       SET ReplaceFund = p_ReplaceFund, ReplaceFundDesc = p_ReplaceFundDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           SpecialUse1 = p_ReplaceFundSpecialUse1, SpecialUse2 = p_ReplaceFundSpecialUse2, SpecialUse3 = p_ReplaceFundSpecialUse3,
           SpecialUse4 = p_ReplaceFundSpecialUse4
     WHERE ReplaceFundID = p_ReplaceFundID;
END //

CREATE PROCEDURE TLReplaceFundDelete(IN p_ReplaceFundID INT)
BEGIN
    DELETE FROM faster.TLReplaceFund WHERE ReplaceFundID = p_ReplaceFundID;
END //

-- Replacement groups by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLReplaceGroupGet(
    IN p_ReplaceGroupID INT, IN p_ReplaceGroup VARCHAR(10), IN p_ReplaceGroupDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT ReplaceGroupID, ReplaceGroup, ReplaceGroupDesc, IsObsolete
      FROM faster.TLReplaceGroup
     WHERE (p_ReplaceGroupID IS NULL OR ReplaceGroupID = p_ReplaceGroupID)
       AND (p_ReplaceGroup IS NULL OR ReplaceGroup = p_ReplaceGroup)
       AND (p_ReplaceGroupDesc IS NULL OR ReplaceGroupDesc = p_ReplaceGroupDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY ReplaceGroup;
END //

CREATE PROCEDURE TLReplaceGroupInsert(IN p_ReplaceGroup VARCHAR(10), IN p_ReplaceGroupDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_ReplaceGroupID INT)
BEGIN
    SET p_ReplaceGroupID = (SELECT COALESCE(MAX(ReplaceGroupID), 0) + 1 FROM faster.TLReplaceGroup);
    INSERT INTO faster.TLReplaceGroup (ReplaceGroupID, ReplaceGroup, ReplaceGroupDesc, IsObsolete)
    VALUES (p_ReplaceGroupID, p_ReplaceGroup, p_ReplaceGroupDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLReplaceGroupUpdate(IN p_ReplaceGroup VARCHAR(10), IN p_ReplaceGroupDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_ReplaceGroupID INT)
BEGIN
    UPDATE faster.TLReplaceGroup
       SET ReplaceGroup = p_ReplaceGroup, ReplaceGroupDesc = p_ReplaceGroupDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE ReplaceGroupID = p_ReplaceGroupID;
END //

CREATE PROCEDURE TLReplaceGroupDelete(IN p_ReplaceGroupID INT)
BEGIN
    DELETE FROM faster.TLReplaceGroup WHERE ReplaceGroupID = p_ReplaceGroupID;
END //

-- Return reasons by ID or name (the duplicate check), or all of them.
CREATE PROCEDURE TLReturnReasonGet(IN p_ReturnReasonID INT, IN p_ReturnReason VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT ReturnReasonID, ReturnReason, IsObsolete
      FROM faster.TLReturnReason
     WHERE (p_ReturnReasonID IS NULL OR ReturnReasonID = p_ReturnReasonID)
       AND (p_ReturnReason IS NULL OR ReturnReason = p_ReturnReason)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY ReturnReason;
END //

CREATE PROCEDURE TLReturnReasonInsert(IN p_ReturnReason VARCHAR(50), IN p_IsObsolete BOOLEAN, OUT p_ReturnReasonID INT)
BEGIN
    SET p_ReturnReasonID = (SELECT COALESCE(MAX(ReturnReasonID), 0) + 1 FROM faster.TLReturnReason);
    INSERT INTO faster.TLReturnReason (ReturnReasonID, ReturnReason, IsObsolete)
    VALUES (p_ReturnReasonID, p_ReturnReason, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLReturnReasonUpdate(IN p_ReturnReasonID INT, IN p_ReturnReason VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    UPDATE faster.TLReturnReason SET ReturnReason = p_ReturnReason, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE ReturnReasonID = p_ReturnReasonID;
END //

CREATE PROCEDURE TLReturnReasonDelete(IN p_ReturnReasonID INT)
BEGIN
    DELETE FROM faster.TLReturnReason WHERE ReturnReasonID = p_ReturnReasonID;
END //

-- Shipping locations by ID or name (the duplicate check), or all of them; with the tax code and
-- rate, the intrastate tax policy and the country's name.
CREATE PROCEDURE TLShippingLocationGet(IN p_ShippingLocationID INT, IN p_ShippingLocationName VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT l.ShippingLocationID, l.ShippingLocationName, l.TaxCodeID, t.TaxCode, t.TaxCodeDesc, t.TaxRate, l.BusinessName,
           l.IntraStateTaxPolicyID, p.IntraStateTaxPolicy, l.ShippingLocationPhone, l.ShippingLocationFax, l.Address,
           l.CountryID, COALESCE(c.CountryName, '') AS CountryName, COALESCE(l.State, '') AS State, l.City, l.Zip, l.IsObsolete
      FROM faster.TLShippingLocation l
      LEFT JOIN faster.TLTaxCode t ON t.TaxCodeID = l.TaxCodeID
      LEFT JOIN faster.IXLATOIntraStateTaxPolicy p ON p.IntraStateTaxPolicyID = l.IntraStateTaxPolicyID
      LEFT JOIN faster.IXLATOCountry c ON c.CountryID = l.CountryID
     WHERE (p_ShippingLocationID IS NULL OR l.ShippingLocationID = p_ShippingLocationID)
       AND (p_ShippingLocationName IS NULL OR l.ShippingLocationName = p_ShippingLocationName)
       AND (p_IsObsolete IS NULL OR l.IsObsolete = p_IsObsolete)
     ORDER BY l.ShippingLocationName;
END //

CREATE PROCEDURE TLShippingLocationInsert(
    IN p_ShippingLocationName VARCHAR(60), IN p_TaxCodeID INT, IN p_BusinessName VARCHAR(100), IN p_IntraStateTaxPolicyID INT,
    IN p_ShippingLocationPhone VARCHAR(30), IN p_ShippingLocationFax VARCHAR(30), IN p_Address VARCHAR(255), IN p_CountryID INT,
    IN p_State VARCHAR(50), IN p_City VARCHAR(50), IN p_Zip VARCHAR(20), IN p_IsObsolete BOOLEAN, OUT p_ShippingLocationID INT)
BEGIN
    SET p_ShippingLocationID = (SELECT COALESCE(MAX(ShippingLocationID), 0) + 1 FROM faster.TLShippingLocation);
    INSERT INTO faster.TLShippingLocation (ShippingLocationID, ShippingLocationName, TaxCodeID, BusinessName, IntraStateTaxPolicyID,
        ShippingLocationPhone, ShippingLocationFax, Address, CountryID, State, City, Zip, IsObsolete)
    VALUES (p_ShippingLocationID, p_ShippingLocationName, NULLIF(p_TaxCodeID, 0), p_BusinessName, NULLIF(p_IntraStateTaxPolicyID, 0),
        p_ShippingLocationPhone, p_ShippingLocationFax, p_Address, COALESCE(NULLIF(p_CountryID, 0), 1), p_State, p_City, p_Zip,
        COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLShippingLocationUpdate(
    IN p_ShippingLocationName VARCHAR(60), IN p_TaxCodeID INT, IN p_BusinessName VARCHAR(100), IN p_IntraStateTaxPolicyID INT,
    IN p_ShippingLocationPhone VARCHAR(30), IN p_ShippingLocationFax VARCHAR(30), IN p_Address VARCHAR(255), IN p_CountryID INT,
    IN p_State VARCHAR(50), IN p_City VARCHAR(50), IN p_Zip VARCHAR(20), IN p_IsObsolete BOOLEAN, IN p_ShippingLocationID INT)
BEGIN
    UPDATE faster.TLShippingLocation
       SET ShippingLocationName = p_ShippingLocationName, TaxCodeID = NULLIF(p_TaxCodeID, 0), BusinessName = p_BusinessName,
           IntraStateTaxPolicyID = NULLIF(p_IntraStateTaxPolicyID, 0), ShippingLocationPhone = p_ShippingLocationPhone,
           ShippingLocationFax = p_ShippingLocationFax, Address = p_Address, CountryID = COALESCE(NULLIF(p_CountryID, 0), 1),
           State = p_State, City = p_City, Zip = p_Zip, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE ShippingLocationID = p_ShippingLocationID;
END //

CREATE PROCEDURE TLShippingLocationDelete(IN p_ShippingLocationID INT)
BEGIN
    DELETE FROM faster.TLShippingLocation WHERE ShippingLocationID = p_ShippingLocationID;
END //

-- Sites by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLSiteGet(IN p_SiteID INT, IN p_Site VARCHAR(10), IN p_SiteDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT SiteID, Site, SiteDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLSite
     WHERE (p_SiteID IS NULL OR SiteID = p_SiteID)
       AND (p_Site IS NULL OR Site = p_Site)
       AND (p_SiteDesc IS NULL OR SiteDesc = p_SiteDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY Site;
END //

CREATE PROCEDURE TLSiteInsert(
    IN p_Site VARCHAR(10), IN p_SiteDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_SiteSpecialUse1 VARCHAR(255),
    IN p_SiteSpecialUse2 VARCHAR(255), IN p_SiteSpecialUse3 VARCHAR(255), IN p_SiteSpecialUse4 VARCHAR(255), OUT p_SiteID INT)
BEGIN
    SET p_SiteID = (SELECT COALESCE(MAX(SiteID), 0) + 1 FROM faster.TLSite);
    INSERT INTO faster.TLSite (SiteID, Site, SiteDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_SiteID, p_Site, p_SiteDesc, COALESCE(p_IsObsolete, 0), p_SiteSpecialUse1, p_SiteSpecialUse2, p_SiteSpecialUse3,
        p_SiteSpecialUse4);
END //

CREATE PROCEDURE TLSiteUpdate(
    IN p_Site VARCHAR(10), IN p_SiteDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_SiteSpecialUse1 VARCHAR(255),
    IN p_SiteSpecialUse2 VARCHAR(255), IN p_SiteSpecialUse3 VARCHAR(255), IN p_SiteSpecialUse4 VARCHAR(255), IN p_SiteID INT)
BEGIN
    UPDATE faster.TLSite
       SET Site = p_Site, SiteDesc = p_SiteDesc, IsObsolete = COALESCE(p_IsObsolete, 0), SpecialUse1 = p_SiteSpecialUse1,
           SpecialUse2 = p_SiteSpecialUse2, SpecialUse3 = p_SiteSpecialUse3, SpecialUse4 = p_SiteSpecialUse4
     WHERE SiteID = p_SiteID;
END //

CREATE PROCEDURE TLSiteDelete(IN p_SiteID INT)
BEGIN
    DELETE FROM faster.TLSite WHERE SiteID = p_SiteID;
END //

-- Storerooms by ID, code or description (the duplicate checks) or obsolete flag, or all of them.
-- (Made here whole; db/81_purchasing.sql's reader by code is skipped.)
CREATE PROCEDURE TLStoreroomGet(IN p_StoreroomID INT, IN p_Storeroom VARCHAR(50), IN p_StoreroomDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT s.StoreroomID, s.Storeroom, s.StoreroomDesc, s.DefaultMarkup, s.IsObsolete, s.IsOutsourced, s.NapaStoreNumber,
           s.NapaCustomerNumber, s.SpecialUse1, s.SpecialUse2, s.SpecialUse3, s.SpecialUse4
      FROM faster.TLStoreroom s
     WHERE (p_StoreroomID IS NULL OR s.StoreroomID = p_StoreroomID)
       AND (p_Storeroom IS NULL OR s.Storeroom = p_Storeroom)
       AND (p_StoreroomDesc IS NULL OR s.StoreroomDesc = p_StoreroomDesc)
       AND (p_IsObsolete IS NULL OR s.IsObsolete = p_IsObsolete)
     ORDER BY s.Storeroom;
END //

CREATE PROCEDURE TLStoreroomInsert(
    IN p_Storeroom VARCHAR(50), IN p_DefaultMarkup DECIMAL(18,4), IN p_StoreroomDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_IsOutsourced BOOLEAN, IN p_NapaCustomerNumber VARCHAR(50), IN p_NapaStoreNumber VARCHAR(50),
    IN p_StoreroomSpecialUse1 VARCHAR(255), IN p_StoreroomSpecialUse2 VARCHAR(255), IN p_StoreroomSpecialUse3 VARCHAR(255),
    IN p_StoreroomSpecialUse4 VARCHAR(255), OUT p_StoreroomID INT)
BEGIN
    SET p_StoreroomID = (SELECT COALESCE(MAX(StoreroomID), 0) + 1 FROM faster.TLStoreroom);
    INSERT INTO faster.TLStoreroom (StoreroomID, Storeroom, StoreroomDesc, DefaultMarkup, IsObsolete, IsOutsourced, NapaCustomerNumber,
        NapaStoreNumber, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_StoreroomID, p_Storeroom, p_StoreroomDesc, COALESCE(p_DefaultMarkup, 0), COALESCE(p_IsObsolete, 0),
        COALESCE(p_IsOutsourced, 0), p_NapaCustomerNumber, p_NapaStoreNumber, p_StoreroomSpecialUse1, p_StoreroomSpecialUse2,
        p_StoreroomSpecialUse3, p_StoreroomSpecialUse4);
END //

CREATE PROCEDURE TLStoreroomUpdate(
    IN p_Storeroom VARCHAR(50), IN p_DefaultMarkup DECIMAL(18,4), IN p_StoreroomDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_IsOutsourced BOOLEAN, IN p_NapaCustomerNumber VARCHAR(50), IN p_NapaStoreNumber VARCHAR(50),
    IN p_StoreroomSpecialUse1 VARCHAR(255), IN p_StoreroomSpecialUse2 VARCHAR(255), IN p_StoreroomSpecialUse3 VARCHAR(255),
    IN p_StoreroomSpecialUse4 VARCHAR(255), IN p_StoreroomID INT)
BEGIN
    UPDATE faster.TLStoreroom
       SET Storeroom = p_Storeroom, StoreroomDesc = p_StoreroomDesc, DefaultMarkup = COALESCE(p_DefaultMarkup, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0), IsOutsourced = COALESCE(p_IsOutsourced, 0), NapaCustomerNumber = p_NapaCustomerNumber,
           NapaStoreNumber = p_NapaStoreNumber, SpecialUse1 = p_StoreroomSpecialUse1, SpecialUse2 = p_StoreroomSpecialUse2,
           SpecialUse3 = p_StoreroomSpecialUse3, SpecialUse4 = p_StoreroomSpecialUse4, ModifiedDate = NOW()
     WHERE StoreroomID = p_StoreroomID;
END //

CREATE PROCEDURE TLStoreroomDelete(IN p_StoreroomID INT)
BEGIN
    DELETE FROM faster.TLStoreroom WHERE StoreroomID = p_StoreroomID;
END //

-- Tax codes by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLTaxCodeGet(IN p_TaxCodeID INT, IN p_TaxCode VARCHAR(20), IN p_TaxCodeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT TaxCodeID, TaxCode, TaxCodeDesc, TaxRate, IsObsolete
      FROM faster.TLTaxCode
     WHERE (p_TaxCodeID IS NULL OR TaxCodeID = p_TaxCodeID)
       AND (p_TaxCode IS NULL OR TaxCode = p_TaxCode)
       AND (p_TaxCodeDesc IS NULL OR TaxCodeDesc = p_TaxCodeDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY TaxCode;
END //

CREATE PROCEDURE TLTaxCodeInsert(
    IN p_TaxCode VARCHAR(20), IN p_TaxCodeDesc VARCHAR(60), IN p_TaxRate DECIMAL(18,4), IN p_IsObsolete BOOLEAN, OUT p_TaxCodeID INT)
BEGIN
    SET p_TaxCodeID = (SELECT COALESCE(MAX(TaxCodeID), 0) + 1 FROM faster.TLTaxCode);
    INSERT INTO faster.TLTaxCode (TaxCodeID, TaxCode, TaxCodeDesc, TaxRate, IsObsolete)
    VALUES (p_TaxCodeID, p_TaxCode, p_TaxCodeDesc, COALESCE(p_TaxRate, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLTaxCodeUpdate(
    IN p_TaxCode VARCHAR(20), IN p_TaxCodeDesc VARCHAR(60), IN p_TaxRate DECIMAL(18,4), IN p_IsObsolete BOOLEAN, IN p_TaxCodeID INT)
BEGIN
    UPDATE faster.TLTaxCode
       SET TaxCode = p_TaxCode, TaxCodeDesc = p_TaxCodeDesc, TaxRate = COALESCE(p_TaxRate, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE TaxCodeID = p_TaxCodeID;
END //

CREATE PROCEDURE TLTaxCodeDelete(IN p_TaxCodeID INT)
BEGIN
    DELETE FROM faster.TLTaxCode WHERE TaxCodeID = p_TaxCodeID;
END //

-- Tax lines by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLTaxLineGet(IN p_TaxLineID INT, IN p_TaxLine VARCHAR(20), IN p_TaxLineDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT TaxLineID, TaxLine, TaxLineDesc, IsObsolete
      FROM faster.TLTaxLine
     WHERE (p_TaxLineID IS NULL OR TaxLineID = p_TaxLineID)
       AND (p_TaxLine IS NULL OR TaxLine = p_TaxLine)
       AND (p_TaxLineDesc IS NULL OR TaxLineDesc = p_TaxLineDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY TaxLine;
END //

CREATE PROCEDURE TLTaxLineInsert(IN p_TaxLine VARCHAR(20), IN p_TaxLineDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_TaxLineID INT)
BEGIN
    SET p_TaxLineID = (SELECT COALESCE(MAX(TaxLineID), 0) + 1 FROM faster.TLTaxLine);
    INSERT INTO faster.TLTaxLine (TaxLineID, TaxLine, TaxLineDesc, IsObsolete)
    VALUES (p_TaxLineID, p_TaxLine, p_TaxLineDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLTaxLineUpdate(IN p_TaxLine VARCHAR(20), IN p_TaxLineDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_TaxLineID INT)
BEGIN
    UPDATE faster.TLTaxLine SET TaxLine = p_TaxLine, TaxLineDesc = p_TaxLineDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE TaxLineID = p_TaxLineID;
END //

CREATE PROCEDURE TLTaxLineDelete(IN p_TaxLineID INT)
BEGIN
    DELETE FROM faster.TLTaxLine WHERE TaxLineID = p_TaxLineID;
END //

-- Units of measure (read through db/81_purchasing.sql's TLUnitGet).
CREATE PROCEDURE TLUnitInsert(IN p_UnitMeasure VARCHAR(50), IN p_IsObsolete BOOLEAN, OUT p_UnitID INT)
BEGIN
    SET p_UnitID = (SELECT COALESCE(MAX(UnitID), 0) + 1 FROM faster.TLUnit);
    INSERT INTO faster.TLUnit (UnitID, UnitMeasure, IsObsolete) VALUES (p_UnitID, p_UnitMeasure, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLUnitUpdate(IN p_UnitMeasure VARCHAR(50), IN p_IsObsolete BOOLEAN, IN p_UnitID INT)
BEGIN
    UPDATE faster.TLUnit SET UnitMeasure = p_UnitMeasure, IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedDate = NOW()
     WHERE UnitID = p_UnitID;
END //

CREATE PROCEDURE TLUnitDelete(IN p_UnitID INT)
BEGIN
    DELETE FROM faster.TLUnit WHERE UnitID = p_UnitID;
END //

-- User-defined codes by ID or by code, type and index (the duplicate check), or all of them.
CREATE PROCEDURE TLUserDefinedGetAll(
    IN p_UserDefinedID INT, IN p_UserCode VARCHAR(50), IN p_UserType VARCHAR(50), IN p_UserIndex VARCHAR(50))
BEGIN
    SELECT UserDefinedID, UserCode, UserType, UserIndex, Description1, Description2, Numeric1, Numeric2, IsObsolete
      FROM faster.TLUserDefined
     WHERE (p_UserDefinedID IS NULL OR UserDefinedID = p_UserDefinedID)
       AND (p_UserCode IS NULL OR UserCode = p_UserCode)
       AND (p_UserType IS NULL OR UserType = p_UserType)
       AND (p_UserIndex IS NULL OR UserIndex = p_UserIndex)
     ORDER BY UserType, UserIndex, UserCode;
END //

-- The ID of the code with this type and index, if there is one.
CREATE PROCEDURE UserCodeIsExists(IN p_UserCode VARCHAR(50), IN p_UserType VARCHAR(50), IN p_userIndex VARCHAR(50))
BEGIN
    SELECT UserDefinedID
      FROM faster.TLUserDefined
     WHERE UserCode = p_UserCode AND UserType = p_UserType AND UserIndex = p_userIndex
     LIMIT 1;
END //

CREATE PROCEDURE TLUserDefinedInsert(
    IN p_UserCode VARCHAR(50), IN p_UserType VARCHAR(50), IN p_UserIndex VARCHAR(50), IN p_Description1 VARCHAR(255),
    IN p_Description2 VARCHAR(255), IN p_Numeric1 DECIMAL(18,4), IN p_Numeric2 DECIMAL(18,4), IN p_IsObsolete BOOLEAN,
    OUT p_UserDefinedID INT)
BEGIN
    SET p_UserDefinedID = (SELECT COALESCE(MAX(UserDefinedID), 0) + 1 FROM faster.TLUserDefined);
    INSERT INTO faster.TLUserDefined (UserDefinedID, UserCode, UserType, UserIndex, Description1, Description2, Numeric1, Numeric2,
        IsObsolete)
    VALUES (p_UserDefinedID, p_UserCode, p_UserType, p_UserIndex, p_Description1, p_Description2, p_Numeric1, p_Numeric2,
        COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLUserDefinedUpdate(
    IN p_UserCode VARCHAR(50), IN p_UserType VARCHAR(50), IN p_UserIndex VARCHAR(50), IN p_Description1 VARCHAR(255),
    IN p_Description2 VARCHAR(255), IN p_Numeric1 DECIMAL(18,4), IN p_Numeric2 DECIMAL(18,4), IN p_IsObsolete BOOLEAN,
    IN p_UserDefinedID INT)
BEGIN
    UPDATE faster.TLUserDefined
       SET UserCode = p_UserCode, UserType = p_UserType, UserIndex = p_UserIndex, Description1 = p_Description1,
           Description2 = p_Description2, Numeric1 = p_Numeric1, Numeric2 = p_Numeric2, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE UserDefinedID = p_UserDefinedID;
END //

CREATE PROCEDURE TLUserDefinedDelete(IN p_UserDefinedID INT)
BEGIN
    DELETE FROM faster.TLUserDefined WHERE UserDefinedID = p_UserDefinedID;
END //

-- Utilization account codes by ID or code (the duplicate check), or all of them.
CREATE PROCEDURE TLUtilizationAccountCodeGet(
    IN p_UtilizationAccountCodeID INT, IN p_UtilizationAccountCode VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT UtilizationAccountCodeID, UtilizationAccountCode, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4, IsObsolete
      FROM faster.TLUtilizationAccountCode
     WHERE (p_UtilizationAccountCodeID IS NULL OR UtilizationAccountCodeID = p_UtilizationAccountCodeID)
       AND (p_UtilizationAccountCode IS NULL OR UtilizationAccountCode = p_UtilizationAccountCode)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY UtilizationAccountCode;
END //

CREATE PROCEDURE TLUtilizationAccountCodeInsert(
    IN p_UtilizationAccountCode VARCHAR(50), IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255),
    IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255), IN p_IsObsolete BOOLEAN, OUT p_UtilizationAccountCodeID INT)
BEGIN
    SET p_UtilizationAccountCodeID = (SELECT COALESCE(MAX(UtilizationAccountCodeID), 0) + 1 FROM faster.TLUtilizationAccountCode);
    INSERT INTO faster.TLUtilizationAccountCode (UtilizationAccountCodeID, UtilizationAccountCode, SpecialUse1, SpecialUse2,
        SpecialUse3, SpecialUse4, IsObsolete)
    VALUES (p_UtilizationAccountCodeID, p_UtilizationAccountCode, COALESCE(p_SpecialUse1, ''), COALESCE(p_SpecialUse2, ''),
        COALESCE(p_SpecialUse3, ''), COALESCE(p_SpecialUse4, ''), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLUtilizationAccountCodeUpdate(
    IN p_UtilizationAccountCode VARCHAR(50), IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255),
    IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_UtilizationAccountCodeID INT)
BEGIN
    UPDATE faster.TLUtilizationAccountCode
       SET UtilizationAccountCode = p_UtilizationAccountCode, SpecialUse1 = COALESCE(p_SpecialUse1, ''),
           SpecialUse2 = COALESCE(p_SpecialUse2, ''), SpecialUse3 = COALESCE(p_SpecialUse3, ''),
           SpecialUse4 = COALESCE(p_SpecialUse4, ''), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE UtilizationAccountCodeID = p_UtilizationAccountCodeID;
END //

CREATE PROCEDURE TLUtilizationAccountCodeDelete(IN p_UtilizationAccountCodeID INT)
BEGIN
    DELETE FROM faster.TLUtilizationAccountCode WHERE UtilizationAccountCodeID = p_UtilizationAccountCodeID;
END //

-- Vehicle equivalency classes by ID, code (p_VehicleEquivalencyClassCode or p_Status) or
-- description (the duplicate checks), or all of them.
CREATE PROCEDURE TLVehicleEquivalencyClassGet(
    IN p_VehicleEquivalencyClassID INT, IN p_VehicleEquivalencyClassCode VARCHAR(10),
    IN p_VehicleEquivalencyClassDescription VARCHAR(255), IN p_Status VARCHAR(10), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT VehicleEquivalencyClassID, VehicleEquivalencyClassCode, VehicleEquivalencyClassDesc, Baseline, IsObsolete
      FROM faster.TLVehicleEquivalencyClass
     WHERE (p_VehicleEquivalencyClassID IS NULL OR VehicleEquivalencyClassID = p_VehicleEquivalencyClassID)
       AND (p_VehicleEquivalencyClassCode IS NULL OR VehicleEquivalencyClassCode = p_VehicleEquivalencyClassCode)
       AND (p_Status IS NULL OR VehicleEquivalencyClassCode = p_Status)
       AND (p_VehicleEquivalencyClassDescription IS NULL OR VehicleEquivalencyClassDesc = p_VehicleEquivalencyClassDescription)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY VehicleEquivalencyClassCode;
END //

CREATE PROCEDURE TLVehicleEquivalencyClassInsert(
    IN p_VehicleEquivalencyClassCode VARCHAR(10), IN p_VehicleEquivalencyClassDescription VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_Baseline BOOLEAN, OUT p_VehicleEquivalencyClassID INT)
BEGIN
    SET p_VehicleEquivalencyClassID = (SELECT COALESCE(MAX(VehicleEquivalencyClassID), 0) + 1 FROM faster.TLVehicleEquivalencyClass);
    INSERT INTO faster.TLVehicleEquivalencyClass (VehicleEquivalencyClassID, VehicleEquivalencyClassCode, VehicleEquivalencyClassDesc,
        Baseline, IsObsolete)
    VALUES (p_VehicleEquivalencyClassID, p_VehicleEquivalencyClassCode, p_VehicleEquivalencyClassDescription, COALESCE(p_Baseline, 0),
        COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLVehicleEquivalencyClassUpdate(
    IN p_VehicleEquivalencyClassCode VARCHAR(10), IN p_VehicleEquivalencyClassDescription VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_Baseline BOOLEAN, IN p_VehicleEquivalencyClassID INT)
BEGIN
    UPDATE faster.TLVehicleEquivalencyClass
       SET VehicleEquivalencyClassCode = p_VehicleEquivalencyClassCode, VehicleEquivalencyClassDesc = p_VehicleEquivalencyClassDescription,
           Baseline = COALESCE(p_Baseline, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE VehicleEquivalencyClassID = p_VehicleEquivalencyClassID;
END //

CREATE PROCEDURE TLVehicleEquivalencyClassDelete(IN p_VehicleEquivalencyClassID INT)
BEGIN
    DELETE FROM faster.TLVehicleEquivalencyClass WHERE VehicleEquivalencyClassID = p_VehicleEquivalencyClassID;
END //

-- Vendor categories by ID or name (the duplicate check), or all of them.
CREATE PROCEDURE TLVendorCategoryGet(IN p_VendorCategoryID INT, IN p_VendorCategory VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT VendorCategoryID, VendorCategory, IsObsolete
      FROM faster.TLVendorCategory
     WHERE (p_VendorCategoryID IS NULL OR VendorCategoryID = p_VendorCategoryID)
       AND (p_VendorCategory IS NULL OR VendorCategory = p_VendorCategory)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY VendorCategory;
END //

CREATE PROCEDURE TLVendorCategoryInsert(IN p_VendorCategory VARCHAR(50), IN p_IsObsolete BOOLEAN, OUT p_VendorCategoryID INT)
BEGIN
    SET p_VendorCategoryID = (SELECT COALESCE(MAX(VendorCategoryID), 0) + 1 FROM faster.TLVendorCategory);
    INSERT INTO faster.TLVendorCategory (VendorCategoryID, VendorCategory, IsObsolete)
    VALUES (p_VendorCategoryID, p_VendorCategory, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLVendorCategoryUpdate(IN p_VendorCategory VARCHAR(50), IN p_IsObsolete BOOLEAN, IN p_VendorCategoryID INT)
BEGIN
    UPDATE faster.TLVendorCategory SET VendorCategory = p_VendorCategory, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE VendorCategoryID = p_VendorCategoryID;
END //

CREATE PROCEDURE TLVendorCategoryDelete(IN p_VendorCategoryID INT)
BEGIN
    DELETE FROM faster.TLVendorCategory WHERE VendorCategoryID = p_VendorCategoryID;
END //

-- Vendor roles by ID or name (the duplicate check), or all of them.
CREATE PROCEDURE TLVendorRoleGet(IN p_VendorRoleID INT, IN p_VendorRole VARCHAR(50), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT VendorRoleID, VendorRole, IsObsolete
      FROM faster.TLVendorRole
     WHERE (p_VendorRoleID IS NULL OR VendorRoleID = p_VendorRoleID)
       AND (p_VendorRole IS NULL OR VendorRole = p_VendorRole)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY VendorRole;
END //

CREATE PROCEDURE TLVendorRoleInsert(IN p_VendorRole VARCHAR(50), IN p_IsObsolete BOOLEAN, OUT p_VendorRoleID INT)
BEGIN
    SET p_VendorRoleID = (SELECT COALESCE(MAX(VendorRoleID), 0) + 1 FROM faster.TLVendorRole);
    INSERT INTO faster.TLVendorRole (VendorRoleID, VendorRole, IsObsolete) VALUES (p_VendorRoleID, p_VendorRole, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLVendorRoleUpdate(IN p_VendorRole VARCHAR(50), IN p_IsObsolete BOOLEAN, IN p_VendorRoleID INT)
BEGIN
    UPDATE faster.TLVendorRole SET VendorRole = p_VendorRole, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE VendorRoleID = p_VendorRoleID;
END //

CREATE PROCEDURE TLVendorRoleDelete(IN p_VendorRoleID INT)
BEGIN
    DELETE FROM faster.TLVendorRole WHERE VendorRoleID = p_VendorRoleID;
END //

-- Repair reasons that warranty history records (read through db/62_asset_history.sql's
-- TLWarrantyHistoryGet).
CREATE PROCEDURE TLWarrantyHistoryInsert(OUT p_HistoryReasonID INT, IN p_RepairReasonID INT)
BEGIN
    SET p_HistoryReasonID = (SELECT COALESCE(MAX(HistoryReasonID), 0) + 1 FROM faster.TLWarrantyHistory);
    INSERT INTO faster.TLWarrantyHistory (HistoryReasonID, RepairReasonID) VALUES (p_HistoryReasonID, p_RepairReasonID);
END //

CREATE PROCEDURE TLWarrantyHistoryDelete(IN p_HistoryReasonID INT)
BEGIN
    DELETE FROM faster.TLWarrantyHistory WHERE HistoryReasonID = p_HistoryReasonID;
END //

-- Work-order statuses by ID, code or description (the duplicate checks), obsolete or downtime
-- flag, or all of them. (Made here whole; db/70_maintenance.sql's reader is skipped.)
CREATE PROCEDURE TLWorkOrderStatusGet(
    IN p_WorkOrderStatusID INT, IN p_Status VARCHAR(10), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDowntime BOOLEAN)
BEGIN
    SELECT WorkOrderStatusID, Status, StatusDesc, IsObsolete, IsDowntime, IsEmailStatus, IsClearDateOut
      FROM faster.TLWorkOrderStatus
     WHERE (p_WorkOrderStatusID IS NULL OR WorkOrderStatusID = p_WorkOrderStatusID)
       AND (p_Status IS NULL OR Status = p_Status)
       AND (p_StatusDesc IS NULL OR StatusDesc = p_StatusDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
       AND (p_IsDowntime IS NULL OR IsDowntime = p_IsDowntime)
     ORDER BY Status;
END //

CREATE PROCEDURE TLWorkOrderStatusInsert(
    IN p_Status VARCHAR(10), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDowntime BOOLEAN, IN p_IsEmailStatus BOOLEAN,
    IN p_IsClearDateOut BOOLEAN, OUT p_WorkOrderStatusID INT)
BEGIN
    SET p_WorkOrderStatusID = (SELECT COALESCE(MAX(WorkOrderStatusID), 0) + 1 FROM faster.TLWorkOrderStatus);
    INSERT INTO faster.TLWorkOrderStatus (WorkOrderStatusID, Status, StatusDesc, IsObsolete, IsDowntime, IsEmailStatus, IsClearDateOut)
    VALUES (p_WorkOrderStatusID, p_Status, p_StatusDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_IsDowntime, 0),
        COALESCE(p_IsEmailStatus, 0), COALESCE(p_IsClearDateOut, 0));
END //

CREATE PROCEDURE TLWorkOrderStatusUpdate(
    IN p_Status VARCHAR(10), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDowntime BOOLEAN, IN p_IsEmailStatus BOOLEAN,
    IN p_IsClearDateOut BOOLEAN, IN p_WorkOrderStatusID INT)
BEGIN
    UPDATE faster.TLWorkOrderStatus
       SET Status = p_Status, StatusDesc = p_StatusDesc, IsObsolete = COALESCE(p_IsObsolete, 0), IsDowntime = COALESCE(p_IsDowntime, 0),
           IsEmailStatus = COALESCE(p_IsEmailStatus, 0), IsClearDateOut = COALESCE(p_IsClearDateOut, 0)
     WHERE WorkOrderStatusID = p_WorkOrderStatusID;
END //

CREATE PROCEDURE TLWorkOrderStatusDelete(IN p_WorkOrderStatusID INT)
BEGIN
    DELETE FROM faster.TLWorkOrderStatus WHERE WorkOrderStatusID = p_WorkOrderStatusID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Vehicle types (fast schema): one per asset class.
-- ---------------------------------------------------------------------------------------------
USE fast;

CREATE TABLE TLVehicleType (
    VehicleTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VehicleTypeDesc VARCHAR(60) NOT NULL,
    ClassID INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

DELIMITER //

-- Vehicle types by ID, description or class (the duplicate checks) or obsolete flag, with the
-- class's description.
CREATE PROCEDURE TLVehicleTypeGet(IN p_VehicleTypeID INT, IN p_VehicleTypeDesc VARCHAR(60), IN p_ClassID INT, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT v.VehicleTypeID, v.VehicleTypeDesc, v.IsObsolete, v.ClassID, COALESCE(c.ClassDesc, '') AS ClassDesc
      FROM fast.TLVehicleType v
      LEFT JOIN faster.TLClass c ON c.ClassID = v.ClassID
     WHERE (p_VehicleTypeID IS NULL OR v.VehicleTypeID = p_VehicleTypeID)
       AND (p_VehicleTypeDesc IS NULL OR v.VehicleTypeDesc = p_VehicleTypeDesc)
       AND (p_ClassID IS NULL OR v.ClassID = p_ClassID)
       AND (p_IsObsolete IS NULL OR v.IsObsolete = p_IsObsolete)
     ORDER BY v.VehicleTypeDesc;
END //

CREATE PROCEDURE TLVehicleTypeInsert(IN p_VehicleTypeDesc VARCHAR(60), IN p_ClassID INT, IN p_IsObsolete BOOLEAN, OUT p_VehicleTypeID INT)
BEGIN
    SET p_VehicleTypeID = (SELECT COALESCE(MAX(VehicleTypeID), 0) + 1 FROM fast.TLVehicleType);
    INSERT INTO fast.TLVehicleType (VehicleTypeID, VehicleTypeDesc, ClassID, IsObsolete)
    VALUES (p_VehicleTypeID, p_VehicleTypeDesc, p_ClassID, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLVehicleTypeUpdate(IN p_VehicleTypeDesc VARCHAR(60), IN p_ClassID INT, IN p_IsObsolete BOOLEAN, IN p_VehicleTypeID INT)
BEGIN
    UPDATE fast.TLVehicleType SET VehicleTypeDesc = p_VehicleTypeDesc, ClassID = p_ClassID, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE VehicleTypeID = p_VehicleTypeID;
END //

CREATE PROCEDURE TLVehicleTypeDelete(IN p_VehicleTypeID INT)
BEGIN
    DELETE FROM fast.TLVehicleType WHERE VehicleTypeID = p_VehicleTypeID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Report applications and their modules (report schema).
-- ---------------------------------------------------------------------------------------------
USE report;

CREATE TABLE IXLATOReportApplication (
    ReportApplicationID INT NOT NULL PRIMARY KEY,
    ReportApplicationName VARCHAR(100) NOT NULL,
    UNIQUE KEY UX_IXLATOReportApplication_Name (ReportApplicationName)
);

CREATE TABLE IXLATOReportModule (
    ReportModuleID INT NOT NULL PRIMARY KEY,
    ReportModuleName VARCHAR(100) NOT NULL,
    ReportApplicationID INT NOT NULL,
    CONSTRAINT FK_IXLATOReportModule_Application FOREIGN KEY (ReportApplicationID) REFERENCES IXLATOReportApplication (ReportApplicationID)
);

DELIMITER //

CREATE PROCEDURE IXLATOReportApplicationGet(IN p_ReportApplicationID INT)
BEGIN
    SELECT ReportApplicationID, ReportApplicationName
      FROM report.IXLATOReportApplication
     WHERE p_ReportApplicationID IS NULL OR ReportApplicationID = p_ReportApplicationID
     ORDER BY ReportApplicationName;
END //

-- Modules by ID or by the name of their application, or all of them.
CREATE PROCEDURE IXLATOReportModuleGet(IN p_ReportModuleID INT, IN p_ReportApplicationName VARCHAR(100))
BEGIN
    SELECT m.ReportModuleID, m.ReportModuleName, m.ReportApplicationID, a.ReportApplicationName
      FROM report.IXLATOReportModule m
      JOIN report.IXLATOReportApplication a ON a.ReportApplicationID = m.ReportApplicationID
     WHERE (p_ReportModuleID IS NULL OR m.ReportModuleID = p_ReportModuleID)
       AND (p_ReportApplicationName IS NULL OR a.ReportApplicationName = p_ReportApplicationName)
     ORDER BY a.ReportApplicationName, m.ReportModuleName;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Web services (the table is db/95_webservice.sql's), the account list, a shop's appointment
-- count and a vendor's current purchase orders.
-- ---------------------------------------------------------------------------------------------
USE webservice;

DELIMITER //

-- Web services by ID, or the one a web method stands for: the method type is the service's name
-- without spaces, possibly followed by the verb (MeterReadingAdd is Meter Reading; the
-- Common.WebService names); none given is all of them.
CREATE PROCEDURE IXLATOWebServiceGet(IN p_WebServiceID INT, IN p_WebMethodType VARCHAR(100))
BEGIN
    SELECT WebServiceID, WebServiceDesc
      FROM webservice.IXLATOWebService
     WHERE (p_WebServiceID IS NULL OR WebServiceID = p_WebServiceID)
       AND (COALESCE(p_WebMethodType, '') = ''
            OR REPLACE(p_WebMethodType, ' ', '') LIKE CONCAT(REPLACE(WebServiceDesc, ' ', ''), '%'))
     ORDER BY WebServiceID;
END //

DELIMITER ;

USE inventory;

DELIMITER //

-- The chart of accounts (accounting.Account): number and name.
CREATE PROCEDURE AccountGetAll()
BEGIN
    SELECT AccountID, Number AS Account, Name AS AccountDesc
      FROM accounting.Account
     ORDER BY Number;
END //

DELIMITER ;

USE maint;

DELIMITER //

-- How many appointments of a shop (canceled ones and p_CustomerAppointmentID left out) overlap
-- the window p_StartDate to p_EndDate (UTC); each lasts the shop's default duration in minutes.
CREATE PROCEDURE AppointmentCountGet(
    IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_MaintShopID INT, IN p_CustomerAppointmentID INT)
BEGIN
    SELECT COUNT(*) AS AppointmentCount
      FROM maint.CustomerAppointment c
      JOIN faster.TLMaintShop m ON m.MaintShopID = c.MaintShopID
     WHERE c.MaintShopID = p_MaintShopID
       AND c.CustomerAppointmentStatusID <> 4
       AND (p_CustomerAppointmentID IS NULL OR c.CustomerAppointmentID <> p_CustomerAppointmentID)
       AND c.CustomerAppointmentDateTime < p_EndDate
       AND c.CustomerAppointmentDateTime + INTERVAL GREATEST(m.AppointmentDefaultDuration, 1) MINUTE > p_StartDate;
END //

DELIMITER ;

USE vendor;

DELIMITER //

-- A vendor's purchase orders current on a date (UTC, else now): started and not expired (the
-- expiry by the local date when given); with what their budget lines have left. Only those with
-- a budget line on request, with at least p_AvailableAmount left, or with money left on request.
CREATE PROCEDURE VendorCurrentPurchaseOrderGet(
    IN p_VendorID INT, IN p_FilteringDate DATETIME, IN p_LocalFilteringDate DATETIME, IN p_HavingBudgetLineItemAccountNumber BOOLEAN,
    IN p_AvailableAmount DECIMAL(18,2), IN p_HavingAvailablePurchaseOrders BOOLEAN)
BEGIN
    DECLARE v_Date DATETIME DEFAULT COALESCE(p_FilteringDate, UTC_TIMESTAMP());
    SELECT o.PurchaseOrderID, o.PurchaseOrderNumber, o.PurchaseOrderDesc, o.StartDate, o.ExpirationDate, o.VendorID,
           COALESCE(l.Available, 0) AS Available
      FROM vendor.PurchaseOrder o
      LEFT JOIN (SELECT PurchaseOrderID, COUNT(*) AS LineCount, SUM(FundedAmount - Encumbered - Expended) AS Available
                   FROM vendor.PurchaseOrderAccount
                  WHERE IsObsolete = 0
                  GROUP BY PurchaseOrderID) l ON l.PurchaseOrderID = o.PurchaseOrderID
     WHERE o.VendorID = p_VendorID
       AND o.StartDate <= v_Date
       AND o.ExpirationDate >= CAST(COALESCE(p_LocalFilteringDate, v_Date) AS DATE)
       AND (COALESCE(p_HavingBudgetLineItemAccountNumber, 0) = 0 OR COALESCE(l.LineCount, 0) > 0)
       AND (p_AvailableAmount IS NULL OR COALESCE(l.Available, 0) >= p_AvailableAmount)
       AND (COALESCE(p_HavingAvailablePurchaseOrders, 0) = 0 OR COALESCE(l.Available, 0) > 0)
     ORDER BY o.PurchaseOrderNumber;
END //

DELIMITER ;
