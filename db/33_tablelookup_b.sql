-- Code tables kept through the TL* editable, Info and InfoList objects of TableLookup/, second
-- part (TLCapitalizationHistory through TLOtherCostType): certifications and their classes, asset
-- classes with their meter exceptions, colours, cost per meter, credit card and custom rate
-- types, departments, direct charge, dispose and document statuses, diversity codes, drive
-- trains, external groups, file extensions, fluids, fuels and fuel sites, holidays, labor flat
-- rates, rates, shifts and standards, maintenance and capitalization history reasons, shop
-- unavailability, makes and models, manual invoice types, merge reasons, meter types, mobile
-- phone carriers, monitor groups, other charge and other cost types.
--
-- These are the table-lookup area's own tables. Later files (asset, maintenance, labor, vendor,
-- accounting, billing) make some of them too, with CREATE TABLE IF NOT EXISTS for when no earlier
-- file did; the ones made here carry every column those files use plus the ones the TL* objects
-- read and write. The same holds for the few Get procedures those files make IF NOT EXISTS
-- (TLLaborRateGet, TLLaborShiftGet, TLMeterTypeGet, TLCertificationCertificationClassGet): the
-- versions here take the same parameters and give the same columns, and also the filters and
-- columns the TL* objects use.

USE faster;

CREATE TABLE IF NOT EXISTS TLCertificationClass (
    CertificationClassID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CertificationClassName VARCHAR(100) NOT NULL,
    CertificationClassDesc VARCHAR(255) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLClass (
    ClassID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Class VARCHAR(10) NOT NULL,
    ClassDesc VARCHAR(256) NOT NULL,
    VehicleEquivalencyClassCode VARCHAR(10) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    UNIQUE KEY UX_TLClass_Class (Class)
);

CREATE TABLE IF NOT EXISTS TLMeterType (
    MeterTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MeterDesc VARCHAR(60) NOT NULL,
    MaxLimit INT NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    RepairGroupComponentActionID INT NULL,
    DefaultAcquireReading INT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    UNIQUE KEY UX_TLMeterType_MeterDesc (MeterDesc)
);

-- A class's meter, fuel economy and cost per meter limits for one meter type.
CREATE TABLE IF NOT EXISTS TLClassException (
    ClassExceptionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ClassID INT NOT NULL,
    MeterTypeID INT NOT NULL,
    MinValueMeter INT NULL,
    MaxValueMeter INT NULL,
    MinValueMPG DECIMAL(18,4) NULL,
    MaxValueMPG DECIMAL(18,4) NULL,
    MinValueCPM DECIMAL(18,4) NULL,
    MaxValueCPM DECIMAL(18,4) NULL,
    CONSTRAINT FK_TLClassException_Class FOREIGN KEY (ClassID) REFERENCES TLClass (ClassID),
    CONSTRAINT FK_TLClassException_MeterType FOREIGN KEY (MeterTypeID) REFERENCES TLMeterType (MeterTypeID)
);

-- The rate billed per meter unit for an organization, class and meter type.
CREATE TABLE IF NOT EXISTS TLCostPerMeter (
    CostPerMeterID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CostPerMeterDesc VARCHAR(60) NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    MeterTypeID INT NOT NULL,
    ClassID INT NOT NULL,
    IsFreeMeters BOOLEAN NOT NULL DEFAULT 0,
    IsMinMeters BOOLEAN NOT NULL DEFAULT 0,
    FreeMinMeters INT NULL,
    IsMaxMeters BOOLEAN NOT NULL DEFAULT 0,
    MaxMeters INT NULL,
    CostPerMeter DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CONSTRAINT FK_TLCostPerMeter_Class FOREIGN KEY (ClassID) REFERENCES TLClass (ClassID),
    CONSTRAINT FK_TLCostPerMeter_MeterType FOREIGN KEY (MeterTypeID) REFERENCES TLMeterType (MeterTypeID)
);

CREATE TABLE IF NOT EXISTS TLCustomRateType (
    CustomRateTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CustomRateType VARCHAR(10) NOT NULL,
    CustomRateTypeDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    UNIQUE KEY UX_TLCustomRateType_CustomRateType (CustomRateType)
);

CREATE TABLE IF NOT EXISTS TLDepartment (
    DepartmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Department VARCHAR(10) NOT NULL,
    DepartmentDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    UNIQUE KEY UX_TLDepartment_Department (Department)
);

CREATE TABLE IF NOT EXISTS TLDirectChargeStatus (
    DirectChargeStatusID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Status VARCHAR(10) NOT NULL,
    StatusDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLDirectChargeStatus_Status (Status)
);

CREATE TABLE IF NOT EXISTS TLDisposeStatus (
    DisposeStatusID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DisposeStatus VARCHAR(1) NOT NULL,
    DisposeStatusDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLDisposeStatus_DisposeStatus (DisposeStatus)
);

CREATE TABLE IF NOT EXISTS TLDocumentStatus (
    DocumentStatusID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentStatus VARCHAR(1) NOT NULL,
    StatusDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    IsDownTime BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLDocumentStatus_DocumentStatus (DocumentStatus)
);

CREATE TABLE IF NOT EXISTS TLExternalGroup (
    ExternalGroupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ExternalGroup VARCHAR(60) NOT NULL,
    ExternalGroupDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLFileExtension (
    FileExtensionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FileExtension VARCHAR(10) NOT NULL,
    FileDesc VARCHAR(60) NOT NULL,
    IsAllowed BOOLEAN NOT NULL DEFAULT 1,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLFileExtension_FileExtension (FileExtension)
);

CREATE TABLE IF NOT EXISTS TLFluid (
    FluidID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Fluid VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- Fuel sites kept by code alone (TLFuelSite has no numeric key).
CREATE TABLE IF NOT EXISTS TLFuelSite (
    FuelSite VARCHAR(50) NOT NULL PRIMARY KEY,
    FuelSiteDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLHoliday (
    HolidayID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Holiday DATETIME NOT NULL,
    HolidayDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- Standard hours for a repair (group, and optionally component and action) on a class.
CREATE TABLE IF NOT EXISTS TLLaborStandard (
    LaborStandardID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LaborStandardHours DECIMAL(18,4) NOT NULL DEFAULT 0,
    LaborStandardDesc VARCHAR(60) NOT NULL,
    ClassID INT NOT NULL,
    RepairGroupID INT NOT NULL,
    RepairComponentID INT NULL,
    RepairActionID INT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CONSTRAINT FK_TLLaborStandard_Class FOREIGN KEY (ClassID) REFERENCES TLClass (ClassID)
);

-- Periods a shop takes no appointments; start and end are kept in UTC.
CREATE TABLE IF NOT EXISTS TLMaintShopUnavailability (
    MaintShopUnavailabilityID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MaintShopID INT NOT NULL,
    StartDateTime DATETIME NOT NULL,
    EndDateTime DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_TLMaintShopUnavailability_MaintShopID (MaintShopID)
);

CREATE TABLE IF NOT EXISTS TLManualInvoiceType (
    ManualInvoiceTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ManualInvoiceTypeDesc VARCHAR(100) NOT NULL,
    SpecialUse VARCHAR(255) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLMergeReason (
    MergeReasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MergeReason VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLMobilePhoneCarrier (
    MobilePhoneCarrierID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MobileCarrier VARCHAR(60) NOT NULL,
    MobileCarrierGateway VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLMonitorGroup (
    MonitorGroupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MonitorGroup VARCHAR(4) NOT NULL,
    MonitorGroupDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Maintenance and capitalization history reasons (the tables and their Get are the asset history
-- file's)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLCapitalizationHistoryInsert(OUT p_HistoryReasonID INT, IN p_RepairReasonID INT)
BEGIN
    SET p_HistoryReasonID = (SELECT COALESCE(MAX(HistoryReasonID), 0) + 1 FROM faster.TLCapitalizationHistory);
    INSERT INTO faster.TLCapitalizationHistory (HistoryReasonID, RepairReasonID) VALUES (p_HistoryReasonID, p_RepairReasonID);
END //

CREATE PROCEDURE TLCapitalizationHistoryDelete(IN p_HistoryReasonID INT)
BEGIN
    DELETE FROM faster.TLCapitalizationHistory WHERE HistoryReasonID = p_HistoryReasonID;
END //

CREATE PROCEDURE TLMaintenanceHistoryInsert(OUT p_HistoryReasonID INT, IN p_RepairReasonID INT)
BEGIN
    SET p_HistoryReasonID = (SELECT COALESCE(MAX(HistoryReasonID), 0) + 1 FROM faster.TLMaintenanceHistory);
    INSERT INTO faster.TLMaintenanceHistory (HistoryReasonID, RepairReasonID) VALUES (p_HistoryReasonID, p_RepairReasonID);
END //

CREATE PROCEDURE TLMaintenanceHistoryDelete(IN p_HistoryReasonID INT)
BEGIN
    DELETE FROM faster.TLMaintenanceHistory WHERE HistoryReasonID = p_HistoryReasonID;
END //

-- ---------------------------------------------------------------------------------------------
-- Certifications, certification classes and the classes a certification covers
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLCertificationInsert(
    IN p_CertificationName VARCHAR(100), IN p_CertificationDesc VARCHAR(255), IN p_Validation INT, IN p_IsObsolete BOOLEAN,
    OUT p_CertificationID INT)
BEGIN
    SET p_CertificationID = (SELECT COALESCE(MAX(CertificationID), 0) + 1 FROM faster.TLCertification);
    INSERT INTO faster.TLCertification (CertificationID, CertificationName, CertificationDesc, Validation, IsObsolete)
    VALUES (p_CertificationID, p_CertificationName, COALESCE(p_CertificationDesc, ''), COALESCE(p_Validation, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLCertificationUpdate(
    IN p_CertificationName VARCHAR(100), IN p_CertificationDesc VARCHAR(255), IN p_Validation INT, IN p_IsObsolete BOOLEAN,
    IN p_CertificationID INT)
BEGIN
    UPDATE faster.TLCertification
       SET CertificationName = p_CertificationName, CertificationDesc = COALESCE(p_CertificationDesc, ''),
           Validation = COALESCE(p_Validation, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE CertificationID = p_CertificationID;
END //

CREATE PROCEDURE TLCertificationDelete(IN p_CertificationID INT)
BEGIN
    DELETE FROM faster.TLCertification WHERE CertificationID = p_CertificationID;
END //

-- Certification classes by ID or name (the duplicate check), or all of them, active or obsolete.
CREATE PROCEDURE TLCertificationClassGet(IN p_CertificationClassID INT, IN p_CertificationClassName VARCHAR(100), IN p_isObsolete BOOLEAN)
BEGIN
    SELECT CertificationClassID, CertificationClassName, CertificationClassDesc, IsObsolete
      FROM faster.TLCertificationClass
     WHERE (p_CertificationClassID IS NULL OR CertificationClassID = p_CertificationClassID)
       AND (p_CertificationClassName IS NULL OR CertificationClassName = p_CertificationClassName)
       AND (p_isObsolete IS NULL OR IsObsolete = p_isObsolete)
     ORDER BY CertificationClassName;
END //

CREATE PROCEDURE TLCertificationClassInsert(
    IN p_CertificationClassName VARCHAR(100), IN p_CertificationClassDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    OUT p_CertificationClassID INT)
BEGIN
    SET p_CertificationClassID = (SELECT COALESCE(MAX(CertificationClassID), 0) + 1 FROM faster.TLCertificationClass);
    INSERT INTO faster.TLCertificationClass (CertificationClassID, CertificationClassName, CertificationClassDesc, IsObsolete)
    VALUES (p_CertificationClassID, p_CertificationClassName, p_CertificationClassDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLCertificationClassUpdate(
    IN p_CertificationClassName VARCHAR(100), IN p_CertificationClassDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_CertificationClassID INT)
BEGIN
    UPDATE faster.TLCertificationClass
       SET CertificationClassName = p_CertificationClassName, CertificationClassDesc = p_CertificationClassDesc,
           IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE CertificationClassID = p_CertificationClassID;
END //

CREATE PROCEDURE TLCertificationClassDelete(IN p_CertificationClassID INT)
BEGIN
    DELETE FROM faster.TLCertificationClass WHERE CertificationClassID = p_CertificationClassID;
END //

-- The classes of a certification (or one of them), with the class name.
CREATE PROCEDURE TLCertificationCertificationClassGet(IN p_CertificationID INT, IN p_CertificationClassID INT)
BEGIN
    SELECT cc.CertificationID, cc.CertificationClassID, c.CertificationClassName
      FROM faster.TLCertificationCertificationClass cc
      JOIN faster.TLCertificationClass c ON c.CertificationClassID = cc.CertificationClassID
     WHERE (p_CertificationID IS NULL OR cc.CertificationID = p_CertificationID)
       AND (p_CertificationClassID IS NULL OR cc.CertificationClassID = p_CertificationClassID)
     ORDER BY c.CertificationClassName;
END //

CREATE PROCEDURE TLCertificationCertificationClassInsert(IN p_CertificationID INT, IN p_CertificationClassID INT)
BEGIN
    INSERT INTO faster.TLCertificationCertificationClass (CertificationID, CertificationClassID)
    VALUES (p_CertificationID, p_CertificationClassID);
END //

CREATE PROCEDURE TLCertificationCertificationClassDelete(IN p_CertificationID INT, IN p_CertificationClassID INT)
BEGIN
    DELETE FROM faster.TLCertificationCertificationClass
     WHERE CertificationID = p_CertificationID AND CertificationClassID = p_CertificationClassID;
END //

-- ---------------------------------------------------------------------------------------------
-- Asset classes and their meter exceptions
-- ---------------------------------------------------------------------------------------------

-- Classes by ID, code or description (the duplicate checks) and obsolete flag, with their
-- vehicle equivalency class; for related-class mapping the class itself is left out.
CREATE PROCEDURE TLClassGet(
    IN p_ClassID INT, IN p_Class VARCHAR(10), IN p_ClassDesc VARCHAR(256), IN p_IsObsolete BOOLEAN,
    IN p_IsForMapping BOOLEAN, IN p_RelatedClassID INT)
BEGIN
    SELECT c.ClassID, c.Class, c.ClassDesc, vec.VehicleEquivalencyClassCode, vec.VehicleEquivalencyClassDesc,
           vec.IsObsolete AS VECIsObsolete, c.IsObsolete, c.SpecialUse1, c.SpecialUse2, c.SpecialUse3, c.SpecialUse4
      FROM faster.TLClass c
      LEFT JOIN faster.TLVehicleEquivalencyClass vec ON vec.VehicleEquivalencyClassCode = c.VehicleEquivalencyClassCode
     WHERE (p_ClassID IS NULL OR c.ClassID = p_ClassID)
       AND (p_Class IS NULL OR c.Class = p_Class)
       AND (p_ClassDesc IS NULL OR c.ClassDesc = p_ClassDesc)
       AND (p_IsObsolete IS NULL OR c.IsObsolete = p_IsObsolete)
       AND (COALESCE(p_IsForMapping, 0) = 0 OR p_RelatedClassID IS NULL OR c.ClassID <> p_RelatedClassID)
     ORDER BY c.Class;
END //

-- The vehicle equivalency class is given by its code.
CREATE PROCEDURE TLClassInsert(
    IN p_Class VARCHAR(10), IN p_ClassDesc VARCHAR(256), IN p_IsObsolete BOOLEAN, IN p_Code VARCHAR(10),
    IN p_ClassSpecialUse1 VARCHAR(255), IN p_ClassSpecialUse2 VARCHAR(255), IN p_ClassSpecialUse3 VARCHAR(255),
    IN p_ClassSpecialUse4 VARCHAR(255), OUT p_ClassID INT)
BEGIN
    SET p_ClassID = (SELECT COALESCE(MAX(ClassID), 0) + 1 FROM faster.TLClass);
    INSERT INTO faster.TLClass (ClassID, Class, ClassDesc, VehicleEquivalencyClassCode, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_ClassID, p_Class, p_ClassDesc,
            (SELECT MIN(VehicleEquivalencyClassCode) FROM faster.TLVehicleEquivalencyClass WHERE VehicleEquivalencyClassCode = p_Code),
            COALESCE(p_IsObsolete, 0), p_ClassSpecialUse1, p_ClassSpecialUse2, p_ClassSpecialUse3, p_ClassSpecialUse4);
END //

CREATE PROCEDURE TLClassUpdate(
    IN p_Class VARCHAR(10), IN p_ClassDesc VARCHAR(256), IN p_IsObsolete BOOLEAN, IN p_Code VARCHAR(10),
    IN p_ClassSpecialUse1 VARCHAR(255), IN p_ClassSpecialUse2 VARCHAR(255), IN p_ClassSpecialUse3 VARCHAR(255),
    IN p_ClassSpecialUse4 VARCHAR(255), IN p_ClassID INT)
BEGIN
    UPDATE faster.TLClass
       SET Class = p_Class, ClassDesc = p_ClassDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           VehicleEquivalencyClassCode = (SELECT MIN(VehicleEquivalencyClassCode) FROM faster.TLVehicleEquivalencyClass
                                         WHERE VehicleEquivalencyClassCode = p_Code),
           SpecialUse1 = p_ClassSpecialUse1, SpecialUse2 = p_ClassSpecialUse2, SpecialUse3 = p_ClassSpecialUse3,
           SpecialUse4 = p_ClassSpecialUse4
     WHERE ClassID = p_ClassID;
END //

CREATE PROCEDURE TLClassDelete(IN p_ClassID INT)
BEGIN
    DELETE FROM faster.TLClass WHERE ClassID = p_ClassID;
END //

-- A class's meter exceptions (or one by ID), with the meter type's description.
CREATE PROCEDURE TLClassExceptionGet(IN p_ClassExceptionID INT, IN p_ClassID INT)
BEGIN
    SELECT e.ClassExceptionID, e.ClassID, e.MeterTypeID, m.MeterDesc, e.MinValueMeter, e.MaxValueMeter,
           e.MinValueMPG, e.MaxValueMPG, e.MinValueCPM, e.MaxValueCPM
      FROM faster.TLClassException e
      JOIN faster.TLMeterType m ON m.MeterTypeID = e.MeterTypeID
     WHERE (p_ClassExceptionID IS NULL OR e.ClassExceptionID = p_ClassExceptionID)
       AND (p_ClassID IS NULL OR e.ClassID = p_ClassID)
     ORDER BY m.MeterDesc, e.ClassExceptionID;
END //

CREATE PROCEDURE TLClassExceptionInsert(
    IN p_ClassID INT, OUT p_ClassExceptionID INT, IN p_MeterTypeID INT, IN p_MinValueMeter INT, IN p_MaxValueMeter INT,
    IN p_MinValueMPG DECIMAL(18,4), IN p_MaxValueMPG DECIMAL(18,4), IN p_MinValueCPM DECIMAL(18,4), IN p_MaxValueCPM DECIMAL(18,4))
BEGIN
    SET p_ClassExceptionID = (SELECT COALESCE(MAX(ClassExceptionID), 0) + 1 FROM faster.TLClassException);
    INSERT INTO faster.TLClassException (ClassExceptionID, ClassID, MeterTypeID, MinValueMeter, MaxValueMeter,
        MinValueMPG, MaxValueMPG, MinValueCPM, MaxValueCPM)
    VALUES (p_ClassExceptionID, p_ClassID, p_MeterTypeID, p_MinValueMeter, p_MaxValueMeter,
        p_MinValueMPG, p_MaxValueMPG, p_MinValueCPM, p_MaxValueCPM);
END //

CREATE PROCEDURE TLClassExceptionUpdate(
    IN p_ClassExceptionID INT, IN p_MeterTypeID INT, IN p_MinValueMeter INT, IN p_MaxValueMeter INT,
    IN p_MinValueMPG DECIMAL(18,4), IN p_MaxValueMPG DECIMAL(18,4), IN p_MinValueCPM DECIMAL(18,4), IN p_MaxValueCPM DECIMAL(18,4))
BEGIN
    UPDATE faster.TLClassException
       SET MeterTypeID = p_MeterTypeID, MinValueMeter = p_MinValueMeter, MaxValueMeter = p_MaxValueMeter,
           MinValueMPG = p_MinValueMPG, MaxValueMPG = p_MaxValueMPG, MinValueCPM = p_MinValueCPM, MaxValueCPM = p_MaxValueCPM
     WHERE ClassExceptionID = p_ClassExceptionID;
END //

CREATE PROCEDURE TLClassExceptionDelete(IN p_ClassExceptionID INT)
BEGIN
    DELETE FROM faster.TLClassException WHERE ClassExceptionID = p_ClassExceptionID;
END //

-- ---------------------------------------------------------------------------------------------
-- Colours
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLColorGet(IN p_ColorID INT, IN p_Color VARCHAR(60))
BEGIN
    SELECT ColorID, Color, IsObsolete
      FROM faster.TLColor
     WHERE (p_ColorID IS NULL OR ColorID = p_ColorID)
       AND (p_Color IS NULL OR Color = p_Color)
     ORDER BY Color;
END //

CREATE PROCEDURE TLColorInsert(IN p_Color VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_ColorID INT)
BEGIN
    SET p_ColorID = (SELECT COALESCE(MAX(ColorID), 0) + 1 FROM faster.TLColor);
    INSERT INTO faster.TLColor (ColorID, Color, IsObsolete) VALUES (p_ColorID, p_Color, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLColorUpdate(IN p_Color VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_ColorID INT)
BEGIN
    UPDATE faster.TLColor SET Color = p_Color, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE ColorID = p_ColorID;
END //

CREATE PROCEDURE TLColorDelete(IN p_ColorID INT)
BEGIN
    DELETE FROM faster.TLColor WHERE ColorID = p_ColorID;
END //

-- ---------------------------------------------------------------------------------------------
-- Cost per meter
-- ---------------------------------------------------------------------------------------------

-- Rates by ID, or by organization, meter type and class (the duplicate check), or all of them;
-- with the organization's, meter type's and class's names.
CREATE PROCEDURE TLCostPerMeterGet(IN p_CostPerMeterID INT, IN p_Organization VARCHAR(50), IN p_MeterTypeID INT, IN p_ClassID INT)
BEGIN
    SELECT cpm.CostPerMeterID, cpm.CostPerMeterDesc, cpm.Organization, cpm.MeterTypeID, cpm.ClassID, cpm.IsFreeMeters,
           cpm.IsMinMeters, cpm.FreeMinMeters, cpm.IsMaxMeters, cpm.MaxMeters, cpm.CostPerMeter, cpm.IsObsolete,
           COALESCE(m.MeterDesc, '') AS MeterDesc, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc,
           COALESCE(c.Class, '') AS Class, COALESCE(c.ClassDesc, '') AS ClassDesc
      FROM faster.TLCostPerMeter cpm
      LEFT JOIN faster.TLMeterType m ON m.MeterTypeID = cpm.MeterTypeID
      LEFT JOIN faster.TLOrganization o ON o.Organization = cpm.Organization
      LEFT JOIN faster.TLClass c ON c.ClassID = cpm.ClassID
     WHERE (p_CostPerMeterID IS NULL OR cpm.CostPerMeterID = p_CostPerMeterID)
       AND (p_Organization IS NULL OR cpm.Organization = p_Organization)
       AND (p_MeterTypeID IS NULL OR cpm.MeterTypeID = p_MeterTypeID)
       AND (p_ClassID IS NULL OR cpm.ClassID = p_ClassID)
     ORDER BY cpm.Organization, c.Class, m.MeterDesc;
END //

-- The rate comes in as p_CosPerMeter, the name the class sends.
CREATE PROCEDURE TLCostPerMeterInsert(
    IN p_Organization VARCHAR(50), IN p_CostPerMeterDesc VARCHAR(60), IN p_MeterTypeID INT, IN p_ClassID INT,
    IN p_IsFreeMeters BOOLEAN, IN p_IsMinimumMeters BOOLEAN, IN p_FreeMinimumMeters INT, IN p_IsMaximumMeters BOOLEAN,
    IN p_MaximumMeters INT, IN p_CosPerMeter DECIMAL(18,4), IN p_IsObsolete BOOLEAN, OUT p_CostPerMeterID INT)
BEGIN
    SET p_CostPerMeterID = (SELECT COALESCE(MAX(CostPerMeterID), 0) + 1 FROM faster.TLCostPerMeter);
    INSERT INTO faster.TLCostPerMeter (CostPerMeterID, CostPerMeterDesc, Organization, MeterTypeID, ClassID, IsFreeMeters,
        IsMinMeters, FreeMinMeters, IsMaxMeters, MaxMeters, CostPerMeter, IsObsolete)
    VALUES (p_CostPerMeterID, p_CostPerMeterDesc, p_Organization, p_MeterTypeID, p_ClassID, COALESCE(p_IsFreeMeters, 0),
        COALESCE(p_IsMinimumMeters, 0), p_FreeMinimumMeters, COALESCE(p_IsMaximumMeters, 0), p_MaximumMeters,
        COALESCE(p_CosPerMeter, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLCostPerMeterUpdate(
    IN p_Organization VARCHAR(50), IN p_CostPerMeterDesc VARCHAR(60), IN p_MeterTypeID INT, IN p_ClassID INT,
    IN p_IsFreeMeters BOOLEAN, IN p_IsMinimumMeters BOOLEAN, IN p_FreeMinimumMeters INT, IN p_IsMaximumMeters BOOLEAN,
    IN p_MaximumMeters INT, IN p_CosPerMeter DECIMAL(18,4), IN p_IsObsolete BOOLEAN, IN p_CostPerMeterID INT)
BEGIN
    UPDATE faster.TLCostPerMeter
       SET CostPerMeterDesc = p_CostPerMeterDesc, Organization = p_Organization, MeterTypeID = p_MeterTypeID, ClassID = p_ClassID,
           IsFreeMeters = COALESCE(p_IsFreeMeters, 0), IsMinMeters = COALESCE(p_IsMinimumMeters, 0),
           FreeMinMeters = p_FreeMinimumMeters, IsMaxMeters = COALESCE(p_IsMaximumMeters, 0), MaxMeters = p_MaximumMeters,
           CostPerMeter = COALESCE(p_CosPerMeter, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE CostPerMeterID = p_CostPerMeterID;
END //

-- ---------------------------------------------------------------------------------------------
-- Credit card types and custom rate types
-- ---------------------------------------------------------------------------------------------

-- Card types by ID or name (the duplicate check), or all of them; with p_IsDateExpire set, only
-- the types that have a card whose expiration date has not passed.
CREATE PROCEDURE TLCreditCardTypeGet(IN p_CreditCardTypeID INT, IN p_CreditCardType VARCHAR(60), IN p_IsDateExpire BOOLEAN)
BEGIN
    SELECT t.CreditCardTypeID, t.CreditCardType, t.IsObsolete
      FROM faster.TLCreditCardType t
     WHERE (p_CreditCardTypeID IS NULL OR t.CreditCardTypeID = p_CreditCardTypeID)
       AND (p_CreditCardType IS NULL OR t.CreditCardType = p_CreditCardType)
       AND (COALESCE(p_IsDateExpire, 0) = 0
            OR EXISTS (SELECT 1 FROM accounting.CreditCard cc
                        WHERE cc.CreditCardTypeID = t.CreditCardTypeID AND cc.ExpirationDate >= CURRENT_DATE()))
     ORDER BY t.CreditCardType;
END //

CREATE PROCEDURE TLCreditCardTypeInsert(IN p_CreditCardType VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_CreditCardTypeID INT)
BEGIN
    SET p_CreditCardTypeID = (SELECT COALESCE(MAX(CreditCardTypeID), 0) + 1 FROM faster.TLCreditCardType);
    INSERT INTO faster.TLCreditCardType (CreditCardTypeID, CreditCardType, IsObsolete)
    VALUES (p_CreditCardTypeID, p_CreditCardType, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLCreditCardTypeUpdate(IN p_CreditCardType VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_CreditCardTypeID INT)
BEGIN
    UPDATE faster.TLCreditCardType SET CreditCardType = p_CreditCardType, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE CreditCardTypeID = p_CreditCardTypeID;
END //

CREATE PROCEDURE TLCreditCardTypeDelete(IN p_CreditCardTypeID INT)
BEGIN
    DELETE FROM faster.TLCreditCardType WHERE CreditCardTypeID = p_CreditCardTypeID;
END //

-- Custom rate types by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLCustomRateTypeGet(IN p_CustomRateTypeID INT, IN p_CustomRateType VARCHAR(10), IN p_CustomRateTypeDesc VARCHAR(60))
BEGIN
    SELECT CustomRateTypeID, CustomRateType, CustomRateTypeDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLCustomRateType
     WHERE (p_CustomRateTypeID IS NULL OR CustomRateTypeID = p_CustomRateTypeID)
       AND (p_CustomRateType IS NULL OR CustomRateType = p_CustomRateType)
       AND (p_CustomRateTypeDesc IS NULL OR CustomRateTypeDesc = p_CustomRateTypeDesc)
     ORDER BY CustomRateType;
END //

CREATE PROCEDURE TLCustomRateTypeInsert(
    IN p_CustomRateType VARCHAR(10), IN p_CustomRateTypeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN,
    IN p_CustomRateTypeSpecialUse1 VARCHAR(255), IN p_CustomRateTypeSpecialUse2 VARCHAR(255),
    IN p_CustomRateTypeSpecialUse3 VARCHAR(255), IN p_CustomRateTypeSpecialUse4 VARCHAR(255), OUT p_CustomRateTypeID INT)
BEGIN
    SET p_CustomRateTypeID = (SELECT COALESCE(MAX(CustomRateTypeID), 0) + 1 FROM faster.TLCustomRateType);
    INSERT INTO faster.TLCustomRateType (CustomRateTypeID, CustomRateType, CustomRateTypeDesc, IsObsolete,
        SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_CustomRateTypeID, p_CustomRateType, p_CustomRateTypeDesc, COALESCE(p_IsObsolete, 0),
        p_CustomRateTypeSpecialUse1, p_CustomRateTypeSpecialUse2, p_CustomRateTypeSpecialUse3, p_CustomRateTypeSpecialUse4);
END //

CREATE PROCEDURE TLCustomRateTypeUpdate(
    IN p_CustomRateType VARCHAR(10), IN p_CustomRateTypeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN,
    IN p_CustomRateTypeSpecialUse1 VARCHAR(255), IN p_CustomRateTypeSpecialUse2 VARCHAR(255),
    IN p_CustomRateTypeSpecialUse3 VARCHAR(255), IN p_CustomRateTypeSpecialUse4 VARCHAR(255), IN p_CustomRateTypeID INT)
BEGIN
    UPDATE faster.TLCustomRateType
       SET CustomRateType = p_CustomRateType, CustomRateTypeDesc = p_CustomRateTypeDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           SpecialUse1 = p_CustomRateTypeSpecialUse1, SpecialUse2 = p_CustomRateTypeSpecialUse2,
           SpecialUse3 = p_CustomRateTypeSpecialUse3, SpecialUse4 = p_CustomRateTypeSpecialUse4
     WHERE CustomRateTypeID = p_CustomRateTypeID;
END //

CREATE PROCEDURE TLCustomRateTypeDelete(IN p_CustomRateTypeID INT)
BEGIN
    DELETE FROM faster.TLCustomRateType WHERE CustomRateTypeID = p_CustomRateTypeID;
END //

-- ---------------------------------------------------------------------------------------------
-- Departments
-- ---------------------------------------------------------------------------------------------

-- Departments by ID, code or description (the duplicate checks) and obsolete flag, or all of them.
CREATE PROCEDURE TLDepartmentGet(IN p_DepartmentID INT, IN p_Department VARCHAR(10), IN p_DepartmentDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT DepartmentID, Department, DepartmentDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLDepartment
     WHERE (p_DepartmentID IS NULL OR DepartmentID = p_DepartmentID)
       AND (p_Department IS NULL OR Department = p_Department)
       AND (p_DepartmentDesc IS NULL OR DepartmentDesc = p_DepartmentDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY Department;
END //

CREATE PROCEDURE TLDepartmentInsert(
    IN p_Department VARCHAR(10), IN p_DepartmentDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_DepartmentSpecialUse1 VARCHAR(255), IN p_DepartmentSpecialUse2 VARCHAR(255), IN p_DepartmentSpecialUse3 VARCHAR(255),
    IN p_DepartmentSpecialUse4 VARCHAR(255), OUT p_DepartmentID INT)
BEGIN
    SET p_DepartmentID = (SELECT COALESCE(MAX(DepartmentID), 0) + 1 FROM faster.TLDepartment);
    INSERT INTO faster.TLDepartment (DepartmentID, Department, DepartmentDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_DepartmentID, p_Department, p_DepartmentDesc, COALESCE(p_IsObsolete, 0),
        p_DepartmentSpecialUse1, p_DepartmentSpecialUse2, p_DepartmentSpecialUse3, p_DepartmentSpecialUse4);
END //

CREATE PROCEDURE TLDepartmentUpdate(
    IN p_Department VARCHAR(10), IN p_DepartmentDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_DepartmentSpecialUse1 VARCHAR(255), IN p_DepartmentSpecialUse2 VARCHAR(255), IN p_DepartmentSpecialUse3 VARCHAR(255),
    IN p_DepartmentSpecialUse4 VARCHAR(255), IN p_DepartmentID INT)
BEGIN
    UPDATE faster.TLDepartment
       SET Department = p_Department, DepartmentDesc = p_DepartmentDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           SpecialUse1 = p_DepartmentSpecialUse1, SpecialUse2 = p_DepartmentSpecialUse2,
           SpecialUse3 = p_DepartmentSpecialUse3, SpecialUse4 = p_DepartmentSpecialUse4
     WHERE DepartmentID = p_DepartmentID;
END //

-- By ID, or by code when no ID is given.
CREATE PROCEDURE TLDepartmentDelete(IN p_DepartmentID INT, IN p_Department VARCHAR(10))
BEGIN
    DELETE FROM faster.TLDepartment
     WHERE (p_DepartmentID IS NOT NULL AND DepartmentID = p_DepartmentID)
        OR (p_DepartmentID IS NULL AND Department = p_Department);
END //

-- ---------------------------------------------------------------------------------------------
-- Direct charge, dispose and document statuses
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLDirectChargeStatusGet(IN p_DirectChargeStatusID INT, IN p_Status VARCHAR(10), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT DirectChargeStatusID, Status, StatusDesc, IsObsolete
      FROM faster.TLDirectChargeStatus
     WHERE (p_DirectChargeStatusID IS NULL OR DirectChargeStatusID = p_DirectChargeStatusID)
       AND (p_Status IS NULL OR Status = p_Status)
       AND (p_StatusDesc IS NULL OR StatusDesc = p_StatusDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY Status;
END //

CREATE PROCEDURE TLDirectChargeStatusInsert(IN p_Status VARCHAR(10), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_DirectChargeStatusID INT)
BEGIN
    SET p_DirectChargeStatusID = (SELECT COALESCE(MAX(DirectChargeStatusID), 0) + 1 FROM faster.TLDirectChargeStatus);
    INSERT INTO faster.TLDirectChargeStatus (DirectChargeStatusID, Status, StatusDesc, IsObsolete)
    VALUES (p_DirectChargeStatusID, p_Status, p_StatusDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLDirectChargeStatusUpdate(IN p_Status VARCHAR(10), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_DirectChargeStatusID INT)
BEGIN
    UPDATE faster.TLDirectChargeStatus SET Status = p_Status, StatusDesc = p_StatusDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE DirectChargeStatusID = p_DirectChargeStatusID;
END //

CREATE PROCEDURE TLDirectChargeStatusDelete(IN p_DirectChargeStatusID INT)
BEGIN
    DELETE FROM faster.TLDirectChargeStatus WHERE DirectChargeStatusID = p_DirectChargeStatusID;
END //

CREATE PROCEDURE TLDisposeStatusGet(IN p_DisposeStatusID INT, IN p_DisposeStatus VARCHAR(1), IN p_DisposeStatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT DisposeStatusID, DisposeStatus, DisposeStatusDesc, IsObsolete
      FROM faster.TLDisposeStatus
     WHERE (p_DisposeStatusID IS NULL OR DisposeStatusID = p_DisposeStatusID)
       AND (p_DisposeStatus IS NULL OR DisposeStatus = p_DisposeStatus)
       AND (p_DisposeStatusDesc IS NULL OR DisposeStatusDesc = p_DisposeStatusDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY DisposeStatus;
END //

CREATE PROCEDURE TLDisposeStatusInsert(IN p_DisposeStatus VARCHAR(1), IN p_DisposeStatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_DisposeStatusID INT)
BEGIN
    SET p_DisposeStatusID = (SELECT COALESCE(MAX(DisposeStatusID), 0) + 1 FROM faster.TLDisposeStatus);
    INSERT INTO faster.TLDisposeStatus (DisposeStatusID, DisposeStatus, DisposeStatusDesc, IsObsolete)
    VALUES (p_DisposeStatusID, p_DisposeStatus, p_DisposeStatusDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLDisposeStatusUpdate(IN p_DisposeStatus VARCHAR(1), IN p_DisposeStatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_DisposeStatusID INT)
BEGIN
    UPDATE faster.TLDisposeStatus
       SET DisposeStatus = p_DisposeStatus, DisposeStatusDesc = p_DisposeStatusDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE DisposeStatusID = p_DisposeStatusID;
END //

CREATE PROCEDURE TLDisposeStatusDelete(IN p_DisposeStatusID INT)
BEGIN
    DELETE FROM faster.TLDisposeStatus WHERE DisposeStatusID = p_DisposeStatusID;
END //

CREATE PROCEDURE TLDocumentStatusGet(IN p_DocumentStatusID INT, IN p_DocumentStatus VARCHAR(1), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT DocumentStatusID, DocumentStatus, StatusDesc, IsObsolete, IsDownTime
      FROM faster.TLDocumentStatus
     WHERE (p_DocumentStatusID IS NULL OR DocumentStatusID = p_DocumentStatusID)
       AND (p_DocumentStatus IS NULL OR DocumentStatus = p_DocumentStatus)
       AND (p_StatusDesc IS NULL OR StatusDesc = p_StatusDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY DocumentStatus;
END //

CREATE PROCEDURE TLDocumentStatusInsert(
    IN p_DocumentStatus VARCHAR(1), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDownTime BOOLEAN, OUT p_DocumentStatusID INT)
BEGIN
    SET p_DocumentStatusID = (SELECT COALESCE(MAX(DocumentStatusID), 0) + 1 FROM faster.TLDocumentStatus);
    INSERT INTO faster.TLDocumentStatus (DocumentStatusID, DocumentStatus, StatusDesc, IsObsolete, IsDownTime)
    VALUES (p_DocumentStatusID, p_DocumentStatus, p_StatusDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_IsDownTime, 0));
END //

CREATE PROCEDURE TLDocumentStatusUpdate(
    IN p_DocumentStatus VARCHAR(1), IN p_StatusDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsDownTime BOOLEAN, IN p_DocumentStatusID INT)
BEGIN
    UPDATE faster.TLDocumentStatus
       SET DocumentStatus = p_DocumentStatus, StatusDesc = p_StatusDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           IsDownTime = COALESCE(p_IsDownTime, 0)
     WHERE DocumentStatusID = p_DocumentStatusID;
END //

CREATE PROCEDURE TLDocumentStatusDelete(IN p_DocumentStatusID INT)
BEGIN
    DELETE FROM faster.TLDocumentStatus WHERE DocumentStatusID = p_DocumentStatusID;
END //

-- ---------------------------------------------------------------------------------------------
-- Diversity codes, drive trains, external groups, file extensions, fluids
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLDiversityCodeGet(IN p_DiversityCodeID INT, IN p_DiversityCode VARCHAR(20), IN p_DiversityCodeDesc VARCHAR(60))
BEGIN
    SELECT DiversityCodeID, DiversityCode, DiversityCodeDesc, IsObsolete
      FROM faster.TLDiversityCode
     WHERE (p_DiversityCodeID IS NULL OR DiversityCodeID = p_DiversityCodeID)
       AND (p_DiversityCode IS NULL OR DiversityCode = p_DiversityCode)
       AND (p_DiversityCodeDesc IS NULL OR DiversityCodeDesc = p_DiversityCodeDesc)
     ORDER BY DiversityCode;
END //

CREATE PROCEDURE TLDiversityCodeInsert(IN p_DiversityCode VARCHAR(20), IN p_DiversityCodeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_DiversityCodeID INT)
BEGIN
    SET p_DiversityCodeID = (SELECT COALESCE(MAX(DiversityCodeID), 0) + 1 FROM faster.TLDiversityCode);
    INSERT INTO faster.TLDiversityCode (DiversityCodeID, DiversityCode, DiversityCodeDesc, IsObsolete)
    VALUES (p_DiversityCodeID, p_DiversityCode, p_DiversityCodeDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLDiversityCodeUpdate(IN p_DiversityCode VARCHAR(20), IN p_DiversityCodeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_DiversityCodeID INT)
BEGIN
    UPDATE faster.TLDiversityCode
       SET DiversityCode = p_DiversityCode, DiversityCodeDesc = p_DiversityCodeDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE DiversityCodeID = p_DiversityCodeID;
END //

CREATE PROCEDURE TLDiversityCodeDelete(IN p_DiversityCodeID INT)
BEGIN
    DELETE FROM faster.TLDiversityCode WHERE DiversityCodeID = p_DiversityCodeID;
END //

CREATE PROCEDURE TLDriveTrainGet(IN p_DriveTrainID INT, IN p_DriveTrain VARCHAR(4), IN p_DriveTrainDesc VARCHAR(255))
BEGIN
    SELECT DriveTrainID, DriveTrain, DriveTrainDesc, IsObsolete
      FROM faster.TLDriveTrain
     WHERE (p_DriveTrainID IS NULL OR DriveTrainID = p_DriveTrainID)
       AND (p_DriveTrain IS NULL OR DriveTrain = p_DriveTrain)
       AND (p_DriveTrainDesc IS NULL OR DriveTrainDesc = p_DriveTrainDesc)
     ORDER BY DriveTrain;
END //

CREATE PROCEDURE TLDriveTrainInsert(IN p_DriveTrain VARCHAR(4), IN p_DriveTrainDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, OUT p_DriveTrainID INT)
BEGIN
    SET p_DriveTrainID = (SELECT COALESCE(MAX(DriveTrainID), 0) + 1 FROM faster.TLDriveTrain);
    INSERT INTO faster.TLDriveTrain (DriveTrainID, DriveTrain, DriveTrainDesc, IsObsolete)
    VALUES (p_DriveTrainID, p_DriveTrain, p_DriveTrainDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLDriveTrainUpdate(IN p_DriveTrain VARCHAR(4), IN p_DriveTrainDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_DriveTrainID INT)
BEGIN
    UPDATE faster.TLDriveTrain SET DriveTrain = p_DriveTrain, DriveTrainDesc = p_DriveTrainDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE DriveTrainID = p_DriveTrainID;
END //

CREATE PROCEDURE TLDriveTrainDelete(IN p_DriveTrainID INT)
BEGIN
    DELETE FROM faster.TLDriveTrain WHERE DriveTrainID = p_DriveTrainID;
END //

-- The group's name is the ExternalGroup column; the class sends it as p_ExternalGroupName.
CREATE PROCEDURE TLExternalGroupGet(IN p_ExternalGroupID INT, IN p_ExternalGroupName VARCHAR(60), IN p_ExternalGroupDesc VARCHAR(255))
BEGIN
    SELECT ExternalGroupID, ExternalGroup, ExternalGroupDesc, IsObsolete
      FROM faster.TLExternalGroup
     WHERE (p_ExternalGroupID IS NULL OR ExternalGroupID = p_ExternalGroupID)
       AND (p_ExternalGroupName IS NULL OR ExternalGroup = p_ExternalGroupName)
       AND (p_ExternalGroupDesc IS NULL OR ExternalGroupDesc = p_ExternalGroupDesc)
     ORDER BY ExternalGroup;
END //

CREATE PROCEDURE TLExternalGroupInsert(
    IN p_ExternalGroupName VARCHAR(60), IN p_ExternalGroupDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, OUT p_ExternalGroupID INT)
BEGIN
    SET p_ExternalGroupID = (SELECT COALESCE(MAX(ExternalGroupID), 0) + 1 FROM faster.TLExternalGroup);
    INSERT INTO faster.TLExternalGroup (ExternalGroupID, ExternalGroup, ExternalGroupDesc, IsObsolete)
    VALUES (p_ExternalGroupID, p_ExternalGroupName, p_ExternalGroupDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLExternalGroupUpdate(
    IN p_ExternalGroupName VARCHAR(60), IN p_ExternalGroupDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_ExternalGroupID INT)
BEGIN
    UPDATE faster.TLExternalGroup
       SET ExternalGroup = p_ExternalGroupName, ExternalGroupDesc = p_ExternalGroupDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE ExternalGroupID = p_ExternalGroupID;
END //

CREATE PROCEDURE TLExternalGroupDelete(IN p_ExternalGroupID INT)
BEGIN
    DELETE FROM faster.TLExternalGroup WHERE ExternalGroupID = p_ExternalGroupID;
END //

-- File extensions by ID, extension or description (the duplicate checks), allowed and obsolete
-- flags (the upload check), or all of them.
CREATE PROCEDURE TLFileExtensionGet(
    IN p_FileExtensionID INT, IN p_FileExtension VARCHAR(10), IN p_FileDesc VARCHAR(60), IN p_IsAllowed BOOLEAN, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT FileExtensionID, FileExtension, FileDesc, IsObsolete, IsAllowed
      FROM faster.TLFileExtension
     WHERE (p_FileExtensionID IS NULL OR FileExtensionID = p_FileExtensionID)
       AND (p_FileExtension IS NULL OR FileExtension = p_FileExtension)
       AND (p_FileDesc IS NULL OR FileDesc = p_FileDesc)
       AND (p_IsAllowed IS NULL OR IsAllowed = p_IsAllowed)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY FileExtension;
END //

CREATE PROCEDURE TLFileExtensionInsert(
    IN p_FileExtension VARCHAR(10), IN p_FileDesc VARCHAR(60), IN p_IsAllowed BOOLEAN, IN p_IsObsolete BOOLEAN, OUT p_FileExtensionID INT)
BEGIN
    SET p_FileExtensionID = (SELECT COALESCE(MAX(FileExtensionID), 0) + 1 FROM faster.TLFileExtension);
    INSERT INTO faster.TLFileExtension (FileExtensionID, FileExtension, FileDesc, IsAllowed, IsObsolete)
    VALUES (p_FileExtensionID, p_FileExtension, p_FileDesc, COALESCE(p_IsAllowed, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLFileExtensionUpdate(
    IN p_FileExtension VARCHAR(10), IN p_FileDesc VARCHAR(60), IN p_IsAllowed BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_FileExtensionID INT)
BEGIN
    UPDATE faster.TLFileExtension
       SET FileExtension = p_FileExtension, FileDesc = p_FileDesc, IsAllowed = COALESCE(p_IsAllowed, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE FileExtensionID = p_FileExtensionID;
END //

CREATE PROCEDURE TLFileExtensionDelete(IN p_FileExtensionID INT)
BEGIN
    DELETE FROM faster.TLFileExtension WHERE FileExtensionID = p_FileExtensionID;
END //

CREATE PROCEDURE TLFluidGet(IN p_FluidID INT, IN p_Fluid VARCHAR(60))
BEGIN
    SELECT FluidID, Fluid, IsObsolete
      FROM faster.TLFluid
     WHERE (p_FluidID IS NULL OR FluidID = p_FluidID)
       AND (p_Fluid IS NULL OR Fluid = p_Fluid)
     ORDER BY Fluid;
END //

CREATE PROCEDURE TLFluidInsert(IN p_Fluid VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_FluidID INT)
BEGIN
    SET p_FluidID = (SELECT COALESCE(MAX(FluidID), 0) + 1 FROM faster.TLFluid);
    INSERT INTO faster.TLFluid (FluidID, Fluid, IsObsolete) VALUES (p_FluidID, p_Fluid, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLFluidUpdate(IN p_Fluid VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_FluidID INT)
BEGIN
    UPDATE faster.TLFluid SET Fluid = p_Fluid, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE FluidID = p_FluidID;
END //

CREATE PROCEDURE TLFluidDelete(IN p_FluidID INT)
BEGIN
    DELETE FROM faster.TLFluid WHERE FluidID = p_FluidID;
END //

-- ---------------------------------------------------------------------------------------------
-- Fuels and fuel sites
-- ---------------------------------------------------------------------------------------------

-- Fuels by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE TLFuel_Get(IN p_FuelID INT, IN p_Fuel VARCHAR(20), IN p_FuelDesc VARCHAR(60))
BEGIN
    SELECT FuelID, Fuel, FuelDesc, IsObsolete, CarbonOutput, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLFuel
     WHERE (p_FuelID IS NULL OR FuelID = p_FuelID)
       AND (p_Fuel IS NULL OR Fuel = p_Fuel)
       AND (p_FuelDesc IS NULL OR FuelDesc = p_FuelDesc)
     ORDER BY Fuel;
END //

CREATE PROCEDURE TLFuel_Insert(
    IN p_Fuel VARCHAR(20), IN p_FuelDesc VARCHAR(60), IN p_CarbonOutput DECIMAL(18,6), IN p_IsObsolete BOOLEAN,
    IN p_FuelSpecialUse1 VARCHAR(255), IN p_FuelSpecialUse2 VARCHAR(255), IN p_FuelSpecialUse3 VARCHAR(255),
    IN p_FuelSpecialUse4 VARCHAR(255), OUT p_FuelID INT)
BEGIN
    SET p_FuelID = (SELECT COALESCE(MAX(FuelID), 0) + 1 FROM faster.TLFuel);
    INSERT INTO faster.TLFuel (FuelID, Fuel, FuelDesc, CarbonOutput, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_FuelID, p_Fuel, p_FuelDesc, p_CarbonOutput, COALESCE(p_IsObsolete, 0),
        p_FuelSpecialUse1, p_FuelSpecialUse2, p_FuelSpecialUse3, p_FuelSpecialUse4);
END //

CREATE PROCEDURE TLFuel_Update(
    IN p_Fuel VARCHAR(20), IN p_FuelDesc VARCHAR(60), IN p_CarbonOutput DECIMAL(18,6), IN p_IsObsolete BOOLEAN,
    IN p_FuelSpecialUse1 VARCHAR(255), IN p_FuelSpecialUse2 VARCHAR(255), IN p_FuelSpecialUse3 VARCHAR(255),
    IN p_FuelSpecialUse4 VARCHAR(255), IN p_FuelID INT)
BEGIN
    UPDATE faster.TLFuel
       SET Fuel = p_Fuel, FuelDesc = p_FuelDesc, CarbonOutput = p_CarbonOutput, IsObsolete = COALESCE(p_IsObsolete, 0),
           SpecialUse1 = p_FuelSpecialUse1, SpecialUse2 = p_FuelSpecialUse2, SpecialUse3 = p_FuelSpecialUse3,
           SpecialUse4 = p_FuelSpecialUse4
     WHERE FuelID = p_FuelID;
END //

CREATE PROCEDURE TLFuel_Delete(IN p_FuelID INT)
BEGIN
    DELETE FROM faster.TLFuel WHERE FuelID = p_FuelID;
END //

-- Fuel sites by code or description (the existence checks), or all of them.
CREATE PROCEDURE TLFuelSiteGet(IN p_FuelSite VARCHAR(50), IN p_FuelSiteDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT FuelSite, FuelSiteDesc, IsObsolete
      FROM faster.TLFuelSite
     WHERE (p_FuelSite IS NULL OR FuelSite = p_FuelSite)
       AND (p_FuelSiteDesc IS NULL OR FuelSiteDesc = p_FuelSiteDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY FuelSite;
END //

CREATE PROCEDURE TLFuelSiteInsert(IN p_FuelSite VARCHAR(50), IN p_FuelSiteDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    INSERT INTO faster.TLFuelSite (FuelSite, FuelSiteDesc, IsObsolete) VALUES (p_FuelSite, p_FuelSiteDesc, COALESCE(p_IsObsolete, 0));
END //

-- The row is found under its stored code; a new code renames it.
CREATE PROCEDURE TLFuelSiteUpdate(IN p_FuelSite VARCHAR(50), IN p_FuelSiteDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_OriginalFuelSite VARCHAR(50))
BEGIN
    UPDATE faster.TLFuelSite SET FuelSite = p_FuelSite, FuelSiteDesc = p_FuelSiteDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE FuelSite = COALESCE(p_OriginalFuelSite, p_FuelSite);
END //

CREATE PROCEDURE TLFuelSiteDelete(IN p_FuelSite VARCHAR(50))
BEGIN
    DELETE FROM faster.TLFuelSite WHERE FuelSite = p_FuelSite;
END //

-- ---------------------------------------------------------------------------------------------
-- Holidays
-- ---------------------------------------------------------------------------------------------

-- Holidays by ID, date or description (the duplicate checks), or those from p_Start to p_End
-- (dates, both ends included), or all of them.
CREATE PROCEDURE TLHolidayGet(
    IN p_HolidayID INT, IN p_Holiday DATETIME, IN p_HolidayDesc VARCHAR(60), IN p_IsObsolete BOOLEAN,
    IN p_Start DATETIME, IN p_End DATETIME)
BEGIN
    SELECT HolidayID, Holiday, HolidayDesc, IsObsolete
      FROM faster.TLHoliday
     WHERE (p_HolidayID IS NULL OR HolidayID = p_HolidayID)
       AND (p_Holiday IS NULL OR DATE(Holiday) = DATE(p_Holiday))
       AND (p_HolidayDesc IS NULL OR HolidayDesc = p_HolidayDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
       AND (p_Start IS NULL OR DATE(Holiday) >= DATE(p_Start))
       AND (p_End IS NULL OR DATE(Holiday) <= DATE(p_End))
     ORDER BY Holiday;
END //

CREATE PROCEDURE TLHolidayInsert(IN p_Holiday DATETIME, IN p_HolidayDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_HolidayID INT)
BEGIN
    SET p_HolidayID = (SELECT COALESCE(MAX(HolidayID), 0) + 1 FROM faster.TLHoliday);
    INSERT INTO faster.TLHoliday (HolidayID, Holiday, HolidayDesc, IsObsolete)
    VALUES (p_HolidayID, p_Holiday, p_HolidayDesc, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLHolidayUpdate(IN p_Holiday DATETIME, IN p_HolidayDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_HolidayID INT)
BEGIN
    UPDATE faster.TLHoliday SET Holiday = p_Holiday, HolidayDesc = p_HolidayDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE HolidayID = p_HolidayID;
END //

CREATE PROCEDURE TLHolidayDelete(IN p_HolidayID INT)
BEGIN
    DELETE FROM faster.TLHoliday WHERE HolidayID = p_HolidayID;
END //

-- ---------------------------------------------------------------------------------------------
-- Labor flat rates (the table and its Get are the labor file's), rates, shifts and standards
-- ---------------------------------------------------------------------------------------------

-- A rate with the same repair, rate type and narrowing fields (unset fields match unset ones).
CREATE PROCEDURE TLLaborFlatRateGetForCheckInsert(
    IN p_RepairGroupComponentActionID INT, IN p_Organization VARCHAR(3), IN p_AssetNumber VARCHAR(20), IN p_Year SMALLINT,
    IN p_MakeID INT, IN p_ModelID INT, IN p_EngineID INT, IN p_MaintShopID INT, IN p_Class VARCHAR(10),
    IN p_LaborFlatRateTypeID INT)
BEGIN
    SELECT LaborFlatRateID, RepairGroupComponentActionID, LaborFlatRateTypeID
      FROM faster.TLLaborFlatRate
     WHERE RepairGroupComponentActionID = p_RepairGroupComponentActionID
       AND LaborFlatRateTypeID = p_LaborFlatRateTypeID
       AND Organization <=> p_Organization AND AssetNumber <=> p_AssetNumber AND Year <=> p_Year
       AND MakeID <=> p_MakeID AND ModelID <=> p_ModelID AND EngineID <=> p_EngineID
       AND MaintShopID <=> p_MaintShopID AND Class <=> p_Class;
END //

CREATE PROCEDURE TLLaborFlatRateInsert(
    IN p_RepairGroupComponentActionID INT, IN p_Organization VARCHAR(3), IN p_AssetNumber VARCHAR(20), IN p_Class VARCHAR(10),
    IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT, IN p_EngineID INT, IN p_MaintShopID INT, IN p_Rate DECIMAL(18,4),
    IN p_LaborFlatRateTypeID INT, IN p_IsMultipleCharge BOOLEAN, IN p_PrecedenceValue TINYINT UNSIGNED, IN p_IsObsolete BOOLEAN,
    OUT p_LaborFlatRateID INT)
BEGIN
    SET p_LaborFlatRateID = (SELECT COALESCE(MAX(LaborFlatRateID), 0) + 1 FROM faster.TLLaborFlatRate);
    INSERT INTO faster.TLLaborFlatRate (LaborFlatRateID, RepairGroupComponentActionID, Organization, Class, AssetNumber, Year,
        MakeID, ModelID, EngineID, MaintShopID, LaborFlatRateTypeID, Rate, IsMultipleCharge, PrecedenceValue, IsObsolete)
    VALUES (p_LaborFlatRateID, p_RepairGroupComponentActionID, p_Organization, p_Class, p_AssetNumber, p_Year,
        p_MakeID, p_ModelID, p_EngineID, p_MaintShopID, p_LaborFlatRateTypeID, COALESCE(p_Rate, 0), COALESCE(p_IsMultipleCharge, 0),
        COALESCE(p_PrecedenceValue, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLLaborFlatRateUpdate(
    IN p_RepairGroupComponentActionID INT, IN p_Organization VARCHAR(3), IN p_AssetNumber VARCHAR(20), IN p_Class VARCHAR(10),
    IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT, IN p_EngineID INT, IN p_MaintShopID INT, IN p_Rate DECIMAL(18,4),
    IN p_LaborFlatRateTypeID INT, IN p_IsMultipleCharge BOOLEAN, IN p_PrecedenceValue TINYINT UNSIGNED, IN p_IsObsolete BOOLEAN,
    IN p_LaborFlatRateID INT)
BEGIN
    UPDATE faster.TLLaborFlatRate
       SET RepairGroupComponentActionID = p_RepairGroupComponentActionID, Organization = p_Organization, Class = p_Class,
           AssetNumber = p_AssetNumber, Year = p_Year, MakeID = p_MakeID, ModelID = p_ModelID, EngineID = p_EngineID,
           MaintShopID = p_MaintShopID, LaborFlatRateTypeID = p_LaborFlatRateTypeID, Rate = COALESCE(p_Rate, 0),
           IsMultipleCharge = COALESCE(p_IsMultipleCharge, 0), PrecedenceValue = COALESCE(p_PrecedenceValue, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE LaborFlatRateID = p_LaborFlatRateID;
END //

CREATE PROCEDURE TLLaborFlatRateDelete(IN p_LaborFlatRateID INT)
BEGIN
    DELETE FROM faster.TLLaborFlatRate WHERE LaborFlatRateID = p_LaborFlatRateID;
END //

-- Labor rates by ID, by description, by description and standard rate (the duplicate checks) and
-- obsolete flag, or all of them.
CREATE PROCEDURE TLLaborRateGet(
    IN p_LaborRateID INT, IN p_IsObsolete BOOLEAN, IN p_LaborRateDesc VARCHAR(60), IN p_StandardRate DECIMAL(18,4))
BEGIN
    SELECT LaborRateID, LaborRateDesc, StandardRate, IndirectRate, OvertimeMultiplier, IsObsolete
      FROM faster.TLLaborRate
     WHERE (p_LaborRateID IS NULL OR LaborRateID = p_LaborRateID)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
       AND (p_LaborRateDesc IS NULL OR LaborRateDesc = p_LaborRateDesc)
       AND (p_StandardRate IS NULL OR StandardRate = p_StandardRate)
     ORDER BY LaborRateDesc;
END //

CREATE PROCEDURE TLLaborRateInsert(
    IN p_LaborRateDesc VARCHAR(60), IN p_StandardRate DECIMAL(18,4), IN p_IndirectRate DECIMAL(18,4),
    IN p_OvertimeMultiplier DECIMAL(18,4), IN p_IsObsolete BOOLEAN, OUT p_LaborRateID INT)
BEGIN
    SET p_LaborRateID = (SELECT COALESCE(MAX(LaborRateID), 0) + 1 FROM faster.TLLaborRate);
    INSERT INTO faster.TLLaborRate (LaborRateID, LaborRateDesc, StandardRate, IndirectRate, OvertimeMultiplier, IsObsolete)
    VALUES (p_LaborRateID, p_LaborRateDesc, COALESCE(p_StandardRate, 0), COALESCE(p_IndirectRate, 0),
        COALESCE(p_OvertimeMultiplier, 1), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLLaborRateUpdate(
    IN p_LaborRateDesc VARCHAR(60), IN p_StandardRate DECIMAL(18,4), IN p_IndirectRate DECIMAL(18,4),
    IN p_OvertimeMultiplier DECIMAL(18,4), IN p_IsObsolete BOOLEAN, IN p_LaborRateID INT)
BEGIN
    UPDATE faster.TLLaborRate
       SET LaborRateDesc = p_LaborRateDesc, StandardRate = COALESCE(p_StandardRate, 0), IndirectRate = COALESCE(p_IndirectRate, 0),
           OvertimeMultiplier = COALESCE(p_OvertimeMultiplier, 1), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE LaborRateID = p_LaborRateID;
END //

CREATE PROCEDURE TLLaborRateDelete(IN p_LaborRateID INT)
BEGIN
    DELETE FROM faster.TLLaborRate WHERE LaborRateID = p_LaborRateID;
END //

-- Labor shifts by ID, by description, by schedule (start and end time of day and the weekdays:
-- the duplicate checks), by a comma-separated ID list and obsolete flag, or all of them.
CREATE PROCEDURE TLLaborShiftGet(
    IN p_LaborShiftID INT, IN p_IsObsolete BOOLEAN, IN p_LaborShiftDesc VARCHAR(60), IN p_LaborShiftStartTime DATETIME,
    IN p_LaborShiftEndTime DATETIME, IN p_IsLaborShiftSun BOOLEAN, IN p_IsLaborShiftMon BOOLEAN, IN p_IsLaborShiftTue BOOLEAN,
    IN p_IsLaborShiftWed BOOLEAN, IN p_IsLaborShiftThu BOOLEAN, IN p_IsLaborShiftFri BOOLEAN, IN p_IsLaborShiftSat BOOLEAN,
    IN p_LaborShiftIDList TEXT)
BEGIN
    SELECT LaborShiftID, LaborShiftDesc, LaborShiftStartTime, LaborShiftEndTime, IsLaborShiftSun, IsLaborShiftMon,
           IsLaborShiftTue, IsLaborShiftWed, IsLaborShiftThu, IsLaborShiftFri, IsLaborShiftSat,
           IsLaborShiftChargeOverTime, IsLaborShiftPromptOverTime, IsObsolete
      FROM faster.TLLaborShift
     WHERE (p_LaborShiftID IS NULL OR LaborShiftID = p_LaborShiftID)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
       AND (p_LaborShiftDesc IS NULL OR LaborShiftDesc = p_LaborShiftDesc)
       AND (p_LaborShiftStartTime IS NULL OR TIME(LaborShiftStartTime) = TIME(p_LaborShiftStartTime))
       AND (p_LaborShiftEndTime IS NULL OR TIME(LaborShiftEndTime) = TIME(p_LaborShiftEndTime))
       AND (p_IsLaborShiftSun IS NULL OR IsLaborShiftSun = p_IsLaborShiftSun)
       AND (p_IsLaborShiftMon IS NULL OR IsLaborShiftMon = p_IsLaborShiftMon)
       AND (p_IsLaborShiftTue IS NULL OR IsLaborShiftTue = p_IsLaborShiftTue)
       AND (p_IsLaborShiftWed IS NULL OR IsLaborShiftWed = p_IsLaborShiftWed)
       AND (p_IsLaborShiftThu IS NULL OR IsLaborShiftThu = p_IsLaborShiftThu)
       AND (p_IsLaborShiftFri IS NULL OR IsLaborShiftFri = p_IsLaborShiftFri)
       AND (p_IsLaborShiftSat IS NULL OR IsLaborShiftSat = p_IsLaborShiftSat)
       AND (p_LaborShiftIDList IS NULL OR FIND_IN_SET(LaborShiftID, REPLACE(p_LaborShiftIDList, ' ', '')) > 0)
     ORDER BY LaborShiftDesc;
END //

CREATE PROCEDURE TLLaborShiftInsert(
    IN p_LaborShiftDesc VARCHAR(60), IN p_LaborShiftStartTime DATETIME, IN p_LaborShiftEndTime DATETIME,
    IN p_IsLaborShiftSun BOOLEAN, IN p_IsLaborShiftMon BOOLEAN, IN p_IsLaborShiftTue BOOLEAN, IN p_IsLaborShiftWed BOOLEAN,
    IN p_IsLaborShiftThu BOOLEAN, IN p_IsLaborShiftFri BOOLEAN, IN p_IsLaborShiftSat BOOLEAN,
    IN p_IsLaborShiftChargeOverTime BOOLEAN, IN p_IsLaborShiftPromptOverTime BOOLEAN, IN p_IsObsolete BOOLEAN,
    OUT p_LaborShiftID INT)
BEGIN
    SET p_LaborShiftID = (SELECT COALESCE(MAX(LaborShiftID), 0) + 1 FROM faster.TLLaborShift);
    INSERT INTO faster.TLLaborShift (LaborShiftID, LaborShiftDesc, LaborShiftStartTime, LaborShiftEndTime, IsLaborShiftSun,
        IsLaborShiftMon, IsLaborShiftTue, IsLaborShiftWed, IsLaborShiftThu, IsLaborShiftFri, IsLaborShiftSat,
        IsLaborShiftChargeOverTime, IsLaborShiftPromptOverTime, IsObsolete)
    VALUES (p_LaborShiftID, p_LaborShiftDesc, p_LaborShiftStartTime, p_LaborShiftEndTime, COALESCE(p_IsLaborShiftSun, 0),
        COALESCE(p_IsLaborShiftMon, 0), COALESCE(p_IsLaborShiftTue, 0), COALESCE(p_IsLaborShiftWed, 0),
        COALESCE(p_IsLaborShiftThu, 0), COALESCE(p_IsLaborShiftFri, 0), COALESCE(p_IsLaborShiftSat, 0),
        COALESCE(p_IsLaborShiftChargeOverTime, 0), COALESCE(p_IsLaborShiftPromptOverTime, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLLaborShiftUpdate(
    IN p_LaborShiftDesc VARCHAR(60), IN p_LaborShiftStartTime DATETIME, IN p_LaborShiftEndTime DATETIME,
    IN p_IsLaborShiftSun BOOLEAN, IN p_IsLaborShiftMon BOOLEAN, IN p_IsLaborShiftTue BOOLEAN, IN p_IsLaborShiftWed BOOLEAN,
    IN p_IsLaborShiftThu BOOLEAN, IN p_IsLaborShiftFri BOOLEAN, IN p_IsLaborShiftSat BOOLEAN,
    IN p_IsLaborShiftChargeOverTime BOOLEAN, IN p_IsLaborShiftPromptOverTime BOOLEAN, IN p_IsObsolete BOOLEAN,
    IN p_LaborShiftID INT)
BEGIN
    UPDATE faster.TLLaborShift
       SET LaborShiftDesc = p_LaborShiftDesc, LaborShiftStartTime = p_LaborShiftStartTime, LaborShiftEndTime = p_LaborShiftEndTime,
           IsLaborShiftSun = COALESCE(p_IsLaborShiftSun, 0), IsLaborShiftMon = COALESCE(p_IsLaborShiftMon, 0),
           IsLaborShiftTue = COALESCE(p_IsLaborShiftTue, 0), IsLaborShiftWed = COALESCE(p_IsLaborShiftWed, 0),
           IsLaborShiftThu = COALESCE(p_IsLaborShiftThu, 0), IsLaborShiftFri = COALESCE(p_IsLaborShiftFri, 0),
           IsLaborShiftSat = COALESCE(p_IsLaborShiftSat, 0), IsLaborShiftChargeOverTime = COALESCE(p_IsLaborShiftChargeOverTime, 0),
           IsLaborShiftPromptOverTime = COALESCE(p_IsLaborShiftPromptOverTime, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE LaborShiftID = p_LaborShiftID;
END //

CREATE PROCEDURE TLLaborShiftDelete(IN p_LaborShiftID INT)
BEGIN
    DELETE FROM faster.TLLaborShift WHERE LaborShiftID = p_LaborShiftID;
END //

-- Labor standards by ID, class, repair group, component, action, description (a part of it) and
-- obsolete flag (a zero ID filters nothing), with their repair names; sorted by p_SortExpression
-- ("<column> [ASC|DESC]") and paged by p_PageNum (from 1) and p_PageSize. The first column and
-- p_GetTotalRecords give the number of standards that match before paging.
CREATE PROCEDURE TLLaborStandardGet(
    IN p_LaborStandardID INT, IN p_ClassID INT, IN p_RepairGroupID INT, IN p_RepairComponentID INT, IN p_RepairActionID INT,
    IN p_LaborStandardDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_PageNum INT, IN p_PageSize INT,
    IN p_SortExpression VARCHAR(100), OUT p_GetTotalRecords INT)
BEGIN
    DECLARE v_Column VARCHAR(100) DEFAULT SUBSTRING_INDEX(TRIM(COALESCE(p_SortExpression, '')), ' ', 1);
    DECLARE v_Descending BOOLEAN DEFAULT UPPER(TRIM(COALESCE(p_SortExpression, ''))) LIKE '% DESC';
    DECLARE v_PageSize INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 2147483647);
    DECLARE v_Offset INT DEFAULT (GREATEST(COALESCE(p_PageNum, 1), 1) - 1) * COALESCE(NULLIF(p_PageSize, 0), 0);

    SET p_GetTotalRecords = (
        SELECT COUNT(*) FROM faster.TLLaborStandard ls
         WHERE (NULLIF(p_LaborStandardID, 0) IS NULL OR ls.LaborStandardID = p_LaborStandardID)
           AND (NULLIF(p_ClassID, 0) IS NULL OR ls.ClassID = p_ClassID)
           AND (NULLIF(p_RepairGroupID, 0) IS NULL OR ls.RepairGroupID = p_RepairGroupID)
           AND (NULLIF(p_RepairComponentID, 0) IS NULL OR ls.RepairComponentID = p_RepairComponentID)
           AND (NULLIF(p_RepairActionID, 0) IS NULL OR ls.RepairActionID = p_RepairActionID)
           AND (p_LaborStandardDesc IS NULL OR ls.LaborStandardDesc LIKE CONCAT('%', p_LaborStandardDesc, '%'))
           AND (p_IsObsolete IS NULL OR ls.IsObsolete = p_IsObsolete));

    SELECT p_GetTotalRecords AS TotalRecords, ls.LaborStandardID, ls.LaborStandardHours, ls.LaborStandardDesc, ls.ClassID,
           ls.RepairGroupID, ls.RepairComponentID, ls.RepairActionID, ls.IsObsolete,
           COALESCE(g.GroupDesc, '') AS RepairGroupDesc, c.ComponentDesc AS RepairComponentDesc, a.ActionDesc AS RepairActionDesc
      FROM faster.TLLaborStandard ls
      LEFT JOIN faster.TLRepairGroup g ON g.RepairGroupID = ls.RepairGroupID
      LEFT JOIN faster.TLRepairComponent c ON c.RepairComponentID = ls.RepairComponentID
      LEFT JOIN faster.TLRepairAction a ON a.RepairActionID = ls.RepairActionID
     WHERE (NULLIF(p_LaborStandardID, 0) IS NULL OR ls.LaborStandardID = p_LaborStandardID)
       AND (NULLIF(p_ClassID, 0) IS NULL OR ls.ClassID = p_ClassID)
       AND (NULLIF(p_RepairGroupID, 0) IS NULL OR ls.RepairGroupID = p_RepairGroupID)
       AND (NULLIF(p_RepairComponentID, 0) IS NULL OR ls.RepairComponentID = p_RepairComponentID)
       AND (NULLIF(p_RepairActionID, 0) IS NULL OR ls.RepairActionID = p_RepairActionID)
       AND (p_LaborStandardDesc IS NULL OR ls.LaborStandardDesc LIKE CONCAT('%', p_LaborStandardDesc, '%'))
       AND (p_IsObsolete IS NULL OR ls.IsObsolete = p_IsObsolete)
     ORDER BY
           CASE WHEN v_Descending THEN NULL WHEN v_Column = 'LaborStandardHours' THEN ls.LaborStandardHours END ASC,
           CASE WHEN v_Descending THEN NULL WHEN v_Column = 'LaborStandardDesc' THEN ls.LaborStandardDesc
                WHEN v_Column = 'RepairGroupDesc' THEN g.GroupDesc WHEN v_Column = 'RepairComponentDesc' THEN c.ComponentDesc
                WHEN v_Column = 'RepairActionDesc' THEN a.ActionDesc END ASC,
           CASE WHEN NOT v_Descending THEN NULL WHEN v_Column = 'LaborStandardHours' THEN ls.LaborStandardHours END DESC,
           CASE WHEN NOT v_Descending THEN NULL WHEN v_Column = 'LaborStandardDesc' THEN ls.LaborStandardDesc
                WHEN v_Column = 'RepairGroupDesc' THEN g.GroupDesc WHEN v_Column = 'RepairComponentDesc' THEN c.ComponentDesc
                WHEN v_Column = 'RepairActionDesc' THEN a.ActionDesc END DESC,
           ls.LaborStandardDesc, ls.LaborStandardID
     LIMIT v_Offset, v_PageSize;
END //

-- The standards for a class and repair: a standard set for a group alone, or for a group and
-- component alone, covers every component or action under it (zero means none). An ID given is
-- left out (the edit checks).
CREATE PROCEDURE TLLaborStandardGetByLaborStandardDetails(
    IN p_ClassID INT, IN p_RepairGroupID INT, IN p_RepairComponentID INT, IN p_RepairActionID INT, IN p_IsObsolete BOOLEAN,
    IN p_LaborStandardID INT)
BEGIN
    SELECT ls.LaborStandardID, ls.LaborStandardHours, ls.LaborStandardDesc, ls.ClassID, ls.RepairGroupID, ls.RepairComponentID,
           ls.RepairActionID, ls.IsObsolete, COALESCE(g.GroupDesc, '') AS RepairGroupDesc, c.ComponentDesc AS RepairComponentDesc,
           a.ActionDesc AS RepairActionDesc
      FROM faster.TLLaborStandard ls
      LEFT JOIN faster.TLRepairGroup g ON g.RepairGroupID = ls.RepairGroupID
      LEFT JOIN faster.TLRepairComponent c ON c.RepairComponentID = ls.RepairComponentID
      LEFT JOIN faster.TLRepairAction a ON a.RepairActionID = ls.RepairActionID
     WHERE ls.ClassID = p_ClassID
       AND ls.RepairGroupID = p_RepairGroupID
       AND (ls.RepairComponentID IS NULL OR ls.RepairComponentID = NULLIF(p_RepairComponentID, 0))
       AND (ls.RepairActionID IS NULL OR ls.RepairActionID = NULLIF(p_RepairActionID, 0))
       AND (p_IsObsolete IS NULL OR ls.IsObsolete = p_IsObsolete)
       AND (p_LaborStandardID IS NULL OR ls.LaborStandardID <> p_LaborStandardID)
     ORDER BY ls.LaborStandardDesc;
END //

-- The standard already kept for the same class, group, component and action (component and
-- action unset match unset ones), other than p_LaborStandardID when that is given.
CREATE PROCEDURE TLLaborStandardIsExists(
    IN p_LaborStandardDesc VARCHAR(60), IN p_ClassID INT, IN p_RepairGroupID INT, IN p_RepairComponentID INT,
    IN p_RepairActionID INT, IN p_LaborStandardID INT)
BEGIN
    SELECT LaborStandardID, LaborStandardHours, LaborStandardDesc, ClassID, RepairGroupID, RepairComponentID, RepairActionID, IsObsolete
      FROM faster.TLLaborStandard
     WHERE ClassID = p_ClassID
       AND RepairGroupID = p_RepairGroupID
       AND RepairComponentID <=> NULLIF(p_RepairComponentID, 0)
       AND RepairActionID <=> NULLIF(p_RepairActionID, 0)
       AND (p_LaborStandardID IS NULL OR LaborStandardID <> p_LaborStandardID)
     ORDER BY LaborStandardID;
END //

CREATE PROCEDURE TLLaborStandardInsert(
    IN p_LaborStandardHours DECIMAL(18,4), IN p_LaborStandardDesc VARCHAR(60), IN p_ClassID INT, IN p_RepairGroupID INT,
    IN p_IsObsolete BOOLEAN, IN p_RepairComponentID INT, IN p_RepairActionID INT, OUT p_LaborStandardID INT)
BEGIN
    SET p_LaborStandardID = (SELECT COALESCE(MAX(LaborStandardID), 0) + 1 FROM faster.TLLaborStandard);
    INSERT INTO faster.TLLaborStandard (LaborStandardID, LaborStandardHours, LaborStandardDesc, ClassID, RepairGroupID,
        RepairComponentID, RepairActionID, IsObsolete)
    VALUES (p_LaborStandardID, COALESCE(p_LaborStandardHours, 0), p_LaborStandardDesc, p_ClassID, p_RepairGroupID,
        NULLIF(p_RepairComponentID, 0), NULLIF(p_RepairActionID, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLLaborStandardUpdate(
    IN p_LaborStandardHours DECIMAL(18,4), IN p_LaborStandardDesc VARCHAR(60), IN p_ClassID INT, IN p_RepairGroupID INT,
    IN p_IsObsolete BOOLEAN, IN p_RepairComponentID INT, IN p_RepairActionID INT, IN p_LaborStandardID INT)
BEGIN
    UPDATE faster.TLLaborStandard
       SET LaborStandardHours = COALESCE(p_LaborStandardHours, 0), LaborStandardDesc = p_LaborStandardDesc, ClassID = p_ClassID,
           RepairGroupID = p_RepairGroupID, RepairComponentID = NULLIF(p_RepairComponentID, 0),
           RepairActionID = NULLIF(p_RepairActionID, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE LaborStandardID = p_LaborStandardID;
END //

CREATE PROCEDURE TLLaborStandardDelete(IN p_LaborStandardID INT)
BEGIN
    DELETE FROM faster.TLLaborStandard WHERE LaborStandardID = p_LaborStandardID;
END //

-- ---------------------------------------------------------------------------------------------
-- Maintenance shop unavailability
-- ---------------------------------------------------------------------------------------------

-- A shop's time zone changed: its unavailable periods (kept in UTC) move so that they keep the
-- same local times in the new zone.
CREATE PROCEDURE TLMaintShopDateUpdate(IN p_OriginalTimeZoneID INT, IN p_NewTimeZoneID INT, IN p_MaintShopID INT)
BEGIN
    DECLARE v_Minutes INT DEFAULT ROUND(60 * (
        COALESCE((SELECT BaseUtcOffset FROM faster.IXLATOTimeZone WHERE TimeZoneID = p_OriginalTimeZoneID), 0)
      - COALESCE((SELECT BaseUtcOffset FROM faster.IXLATOTimeZone WHERE TimeZoneID = p_NewTimeZoneID), 0)));
    UPDATE faster.TLMaintShopUnavailability
       SET StartDateTime = StartDateTime + INTERVAL v_Minutes MINUTE, EndDateTime = EndDateTime + INTERVAL v_Minutes MINUTE
     WHERE MaintShopID = p_MaintShopID;
END //

-- One period by ID, or a shop's periods (only those not yet over when p_OnlyShowUpcoming is set).
CREATE PROCEDURE TLMaintShopUnavailabilityGet(IN p_MaintShopUnavailabilityID INT, IN p_maintShopID INT, IN p_OnlyShowUpcoming BOOLEAN)
BEGIN
    SELECT MaintShopUnavailabilityID, MaintShopID, StartDateTime, EndDateTime, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate
      FROM faster.TLMaintShopUnavailability
     WHERE (p_MaintShopUnavailabilityID IS NULL OR MaintShopUnavailabilityID = p_MaintShopUnavailabilityID)
       AND (p_maintShopID IS NULL OR MaintShopID = p_maintShopID)
       AND (COALESCE(p_OnlyShowUpcoming, 0) = 0 OR EndDateTime >= UTC_TIMESTAMP())
     ORDER BY StartDateTime;
END //

CREATE PROCEDURE TLMaintShopUnavailabilityInsert(
    IN p_MaintShopID INT, IN p_StartDateTime DATETIME, IN p_EndDateTime DATETIME, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, OUT p_MaintShopUnavailabilityID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_MaintShopUnavailabilityID = (SELECT COALESCE(MAX(MaintShopUnavailabilityID), 0) + 1 FROM faster.TLMaintShopUnavailability);
    INSERT INTO faster.TLMaintShopUnavailability (MaintShopUnavailabilityID, MaintShopID, StartDateTime, EndDateTime,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_MaintShopUnavailabilityID, p_MaintShopID, p_StartDateTime, p_EndDateTime,
        COALESCE(p_CreatedUserID, p_ModifiedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
END //

CREATE PROCEDURE TLMaintShopUnavailabilityUpdate(
    IN p_MaintShopID INT, IN p_StartDateTime DATETIME, IN p_EndDateTime DATETIME, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, IN p_MaintShopUnavailabilityID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.TLMaintShopUnavailability
       SET MaintShopID = p_MaintShopID, StartDateTime = p_StartDateTime, EndDateTime = p_EndDateTime,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE MaintShopUnavailabilityID = p_MaintShopUnavailabilityID;
END //

CREATE PROCEDURE TLMaintShopUnavailabilityDelete(IN p_MaintShopUnavailabilityID INT)
BEGIN
    DELETE FROM faster.TLMaintShopUnavailability WHERE MaintShopUnavailabilityID = p_MaintShopUnavailabilityID;
END //

-- ---------------------------------------------------------------------------------------------
-- Makes and models
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLMakeGet(IN p_MakeID INT, IN p_Make VARCHAR(60))
BEGIN
    SELECT MakeID, Make, IsObsolete
      FROM faster.TLMake
     WHERE (p_MakeID IS NULL OR MakeID = p_MakeID)
       AND (p_Make IS NULL OR Make = p_Make)
     ORDER BY Make;
END //

CREATE PROCEDURE TLMakeInsert(IN p_Make VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_MakeID INT)
BEGIN
    SET p_MakeID = (SELECT COALESCE(MAX(MakeID), 0) + 1 FROM faster.TLMake);
    INSERT INTO faster.TLMake (MakeID, Make, IsObsolete) VALUES (p_MakeID, p_Make, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLMakeUpdate(IN p_Make VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_MakeID INT)
BEGIN
    UPDATE faster.TLMake SET Make = p_Make, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE MakeID = p_MakeID;
END //

CREATE PROCEDURE TLMakeDelete(IN p_MakeID INT)
BEGIN
    DELETE FROM faster.TLMake WHERE MakeID = p_MakeID;
END //

-- Models by ID, by make, by make and name (the duplicate check), or all of them; with the make.
CREATE PROCEDURE TLModelGet(IN p_ModelID INT, IN p_MakeID INT, IN p_Model VARCHAR(60))
BEGIN
    SELECT md.ModelID, md.MakeID, md.Model, md.IsObsolete, COALESCE(mk.Make, '') AS Make
      FROM faster.TLModel md
      LEFT JOIN faster.TLMake mk ON mk.MakeID = md.MakeID
     WHERE (p_ModelID IS NULL OR md.ModelID = p_ModelID)
       AND (p_MakeID IS NULL OR md.MakeID = p_MakeID)
       AND (p_Model IS NULL OR md.Model = p_Model)
     ORDER BY mk.Make, md.Model;
END //

CREATE PROCEDURE TLModelInsert(IN p_MakeID INT, IN p_Model VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_ModelID INT)
BEGIN
    SET p_ModelID = (SELECT COALESCE(MAX(ModelID), 0) + 1 FROM faster.TLModel);
    INSERT INTO faster.TLModel (ModelID, MakeID, Model, IsObsolete) VALUES (p_ModelID, p_MakeID, p_Model, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLModelUpdate(IN p_MakeID INT, IN p_Model VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_ModelID INT)
BEGIN
    UPDATE faster.TLModel SET MakeID = p_MakeID, Model = p_Model, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE ModelID = p_ModelID;
END //

CREATE PROCEDURE TLModelDelete(IN p_ModelID INT)
BEGIN
    DELETE FROM faster.TLModel WHERE ModelID = p_ModelID;
END //

-- ---------------------------------------------------------------------------------------------
-- Manual invoice types, merge reasons, mobile phone carriers, monitor groups
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLManualInvoiceTypeGet(IN p_ManualInvoiceTypeID INT, IN p_ManualInvoiceTypeDesc VARCHAR(100), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT ManualInvoiceTypeID, ManualInvoiceTypeDesc, SpecialUse, IsObsolete
      FROM faster.TLManualInvoiceType
     WHERE (p_ManualInvoiceTypeID IS NULL OR ManualInvoiceTypeID = p_ManualInvoiceTypeID)
       AND (p_ManualInvoiceTypeDesc IS NULL OR ManualInvoiceTypeDesc = p_ManualInvoiceTypeDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY ManualInvoiceTypeDesc;
END //

CREATE PROCEDURE TLManualInvoiceTypeInsert(
    IN p_ManualInvoiceTypeDesc VARCHAR(100), IN p_SpecialUse VARCHAR(255), IN p_IsObsolete BOOLEAN, OUT p_ManualInvoiceTypeID INT)
BEGIN
    SET p_ManualInvoiceTypeID = (SELECT COALESCE(MAX(ManualInvoiceTypeID), 0) + 1 FROM faster.TLManualInvoiceType);
    INSERT INTO faster.TLManualInvoiceType (ManualInvoiceTypeID, ManualInvoiceTypeDesc, SpecialUse, IsObsolete)
    VALUES (p_ManualInvoiceTypeID, p_ManualInvoiceTypeDesc, p_SpecialUse, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLManualInvoiceTypeUpdate(
    IN p_ManualInvoiceTypeDesc VARCHAR(100), IN p_SpecialUse VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_ManualInvoiceTypeID INT)
BEGIN
    UPDATE faster.TLManualInvoiceType
       SET ManualInvoiceTypeDesc = p_ManualInvoiceTypeDesc, SpecialUse = p_SpecialUse, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE ManualInvoiceTypeID = p_ManualInvoiceTypeID;
END //

CREATE PROCEDURE TLManualInvoiceTypeDelete(IN p_ManualInvoiceTypeID INT)
BEGIN
    DELETE FROM faster.TLManualInvoiceType WHERE ManualInvoiceTypeID = p_ManualInvoiceTypeID;
END //

CREATE PROCEDURE TLMergeReasonGet(IN p_MergeReasonID INT, IN p_MergeReason VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT MergeReasonID, MergeReason, IsObsolete
      FROM faster.TLMergeReason
     WHERE (p_MergeReasonID IS NULL OR MergeReasonID = p_MergeReasonID)
       AND (p_MergeReason IS NULL OR MergeReason = p_MergeReason)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY MergeReason;
END //

CREATE PROCEDURE TLMergeReasonInsert(IN p_MergeReason VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_MergeReasonID INT)
BEGIN
    SET p_MergeReasonID = (SELECT COALESCE(MAX(MergeReasonID), 0) + 1 FROM faster.TLMergeReason);
    INSERT INTO faster.TLMergeReason (MergeReasonID, MergeReason, IsObsolete) VALUES (p_MergeReasonID, p_MergeReason, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLMergeReasonUpdate(IN p_MergeReason VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_MergeReasonID INT)
BEGIN
    UPDATE faster.TLMergeReason SET MergeReason = p_MergeReason, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE MergeReasonID = p_MergeReasonID;
END //

CREATE PROCEDURE TLMergeReasonDelete(IN p_MergeReasonID INT)
BEGIN
    DELETE FROM faster.TLMergeReason WHERE MergeReasonID = p_MergeReasonID;
END //

CREATE PROCEDURE TLMobilePhoneCarrierGet(
    IN p_MobilePhoneCarrierID INT, IN p_MobileCarrier VARCHAR(60), IN p_MobileCarrierGateway VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT MobilePhoneCarrierID, MobileCarrier, MobileCarrierGateway, IsObsolete
      FROM faster.TLMobilePhoneCarrier
     WHERE (p_MobilePhoneCarrierID IS NULL OR MobilePhoneCarrierID = p_MobilePhoneCarrierID)
       AND (p_MobileCarrier IS NULL OR MobileCarrier = p_MobileCarrier)
       AND (p_MobileCarrierGateway IS NULL OR MobileCarrierGateway = p_MobileCarrierGateway)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY MobileCarrier;
END //

CREATE PROCEDURE TLMobilePhoneCarrierInsert(
    IN p_MobileCarrier VARCHAR(60), IN p_MobileCarrierGateway VARCHAR(255), IN p_IsObsolete BOOLEAN, OUT p_MobilePhoneCarrierID INT)
BEGIN
    SET p_MobilePhoneCarrierID = (SELECT COALESCE(MAX(MobilePhoneCarrierID), 0) + 1 FROM faster.TLMobilePhoneCarrier);
    INSERT INTO faster.TLMobilePhoneCarrier (MobilePhoneCarrierID, MobileCarrier, MobileCarrierGateway, IsObsolete)
    VALUES (p_MobilePhoneCarrierID, p_MobileCarrier, p_MobileCarrierGateway, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLMobilePhoneCarrierUpdate(
    IN p_MobileCarrier VARCHAR(60), IN p_MobileCarrierGateway VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_MobilePhoneCarrierID INT)
BEGIN
    UPDATE faster.TLMobilePhoneCarrier
       SET MobileCarrier = p_MobileCarrier, MobileCarrierGateway = p_MobileCarrierGateway, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE MobilePhoneCarrierID = p_MobilePhoneCarrierID;
END //

CREATE PROCEDURE TLMobilePhoneCarrierDelete(IN p_MobilePhoneCarrierID INT)
BEGIN
    DELETE FROM faster.TLMobilePhoneCarrier WHERE MobilePhoneCarrierID = p_MobilePhoneCarrierID;
END //

CREATE PROCEDURE TLMonitorGroupGet(IN p_MonitorGroupID INT, IN p_MonitorGroup VARCHAR(4), IN p_MonitorGroupDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT MonitorGroupID, MonitorGroup, MonitorGroupDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLMonitorGroup
     WHERE (p_MonitorGroupID IS NULL OR MonitorGroupID = p_MonitorGroupID)
       AND (p_MonitorGroup IS NULL OR MonitorGroup = p_MonitorGroup)
       AND (p_MonitorGroupDesc IS NULL OR MonitorGroupDesc = p_MonitorGroupDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY MonitorGroup;
END //

CREATE PROCEDURE TLMonitorGroupInsert(
    IN p_MonitorGroup VARCHAR(4), IN p_MonitorGroupDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_MonitorGroupSpecialUse1 VARCHAR(255), IN p_MonitorGroupSpecialUse2 VARCHAR(255), IN p_MonitorGroupSpecialUse3 VARCHAR(255),
    IN p_MonitorGroupSpecialUse4 VARCHAR(255), OUT p_MonitorGroupID INT)
BEGIN
    SET p_MonitorGroupID = (SELECT COALESCE(MAX(MonitorGroupID), 0) + 1 FROM faster.TLMonitorGroup);
    INSERT INTO faster.TLMonitorGroup (MonitorGroupID, MonitorGroup, MonitorGroupDesc, IsObsolete, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_MonitorGroupID, p_MonitorGroup, p_MonitorGroupDesc, COALESCE(p_IsObsolete, 0),
        p_MonitorGroupSpecialUse1, p_MonitorGroupSpecialUse2, p_MonitorGroupSpecialUse3, p_MonitorGroupSpecialUse4);
END //

CREATE PROCEDURE TLMonitorGroupUpdate(
    IN p_MonitorGroup VARCHAR(4), IN p_MonitorGroupDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_MonitorGroupSpecialUse1 VARCHAR(255), IN p_MonitorGroupSpecialUse2 VARCHAR(255), IN p_MonitorGroupSpecialUse3 VARCHAR(255),
    IN p_MonitorGroupSpecialUse4 VARCHAR(255), IN p_MonitorGroupID INT)
BEGIN
    UPDATE faster.TLMonitorGroup
       SET MonitorGroup = p_MonitorGroup, MonitorGroupDesc = p_MonitorGroupDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           SpecialUse1 = p_MonitorGroupSpecialUse1, SpecialUse2 = p_MonitorGroupSpecialUse2,
           SpecialUse3 = p_MonitorGroupSpecialUse3, SpecialUse4 = p_MonitorGroupSpecialUse4
     WHERE MonitorGroupID = p_MonitorGroupID;
END //

CREATE PROCEDURE TLMonitorGroupDelete(IN p_MonitorGroupID INT)
BEGIN
    DELETE FROM faster.TLMonitorGroup WHERE MonitorGroupID = p_MonitorGroupID;
END //

-- ---------------------------------------------------------------------------------------------
-- Meter types
-- ---------------------------------------------------------------------------------------------

-- Meter types by ID, description (p_MeterTypeDesc or p_MeterDesc), repair (the duplicate checks)
-- and obsolete flag, or all of them; with the repair's group, component and action names.
CREATE PROCEDURE TLMeterTypeGet(
    IN p_MeterTypeID INT, IN p_MeterTypeDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_MeterDesc VARCHAR(60),
    IN p_RepairGroupComponentActionID INT)
BEGIN
    SELECT t.MeterTypeID, t.MaxLimit, t.MeterDesc, t.DefaultAcquireReading, t.IsObsolete,
           COALESCE(t.RepairGroupComponentActionID, 0) AS RepairGroupComponentActionID,
           COALESCE(gca.ActionDesc, '') AS ActionDesc, COALESCE(gca.GroupDesc, '') AS GroupDesc,
           COALESCE(gca.ComponentDesc, '') AS ComponentDesc, t.SpecialUse1, t.SpecialUse2, t.SpecialUse3, t.SpecialUse4
      FROM faster.TLMeterType t
      LEFT JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = t.RepairGroupComponentActionID
     WHERE (p_MeterTypeID IS NULL OR t.MeterTypeID = p_MeterTypeID)
       AND (p_MeterTypeDesc IS NULL OR t.MeterDesc = p_MeterTypeDesc)
       AND (p_MeterDesc IS NULL OR t.MeterDesc = p_MeterDesc)
       AND (p_RepairGroupComponentActionID IS NULL OR t.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_IsObsolete IS NULL OR t.IsObsolete = p_IsObsolete)
     ORDER BY t.MeterDesc;
END //

CREATE PROCEDURE TLMeterTypeIDGet(IN p_MeterDesc VARCHAR(60))
BEGIN
    SELECT MeterTypeID FROM faster.TLMeterType WHERE MeterDesc = p_MeterDesc;
END //

-- Whether a repair is free for a meter type: false while another meter type already uses it.
CREATE PROCEDURE TLMeterTypeCheckRepairGet(IN p_RepairGroupComponentActionID INT, IN p_MeterTypeID INT)
BEGIN
    DECLARE v_IsAvailable BOOLEAN DEFAULT NOT EXISTS (
        SELECT 1 FROM faster.TLMeterType
         WHERE RepairGroupComponentActionID = p_RepairGroupComponentActionID
           AND (p_MeterTypeID IS NULL OR MeterTypeID <> p_MeterTypeID));
    SELECT v_IsAvailable AS IsAvailable;
END //

CREATE PROCEDURE TLMeterTypeInsert(
    IN p_MeterDesc VARCHAR(60), IN p_MaxLimit INT, IN p_IsObsolete BOOLEAN, IN p_RepairGroupComponentActionID INT,
    IN p_DefaultAcquireReading INT, IN p_MeterTypeSpecialUse1 VARCHAR(255), IN p_MeterTypeSpecialUse2 VARCHAR(255),
    IN p_MeterTypeSpecialUse3 VARCHAR(255), IN p_MeterTypeSpecialUse4 VARCHAR(255), OUT p_MeterTypeID INT)
BEGIN
    SET p_MeterTypeID = (SELECT COALESCE(MAX(MeterTypeID), 0) + 1 FROM faster.TLMeterType);
    INSERT INTO faster.TLMeterType (MeterTypeID, MeterDesc, MaxLimit, IsObsolete, RepairGroupComponentActionID, DefaultAcquireReading,
        SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_MeterTypeID, p_MeterDesc, COALESCE(p_MaxLimit, 0), COALESCE(p_IsObsolete, 0), NULLIF(p_RepairGroupComponentActionID, 0),
        p_DefaultAcquireReading, p_MeterTypeSpecialUse1, p_MeterTypeSpecialUse2, p_MeterTypeSpecialUse3, p_MeterTypeSpecialUse4);
END //

CREATE PROCEDURE TLMeterTypeUpdate(
    IN p_MeterDesc VARCHAR(60), IN p_MaxLimit INT, IN p_IsObsolete BOOLEAN, IN p_RepairGroupComponentActionID INT,
    IN p_DefaultAcquireReading INT, IN p_MeterTypeSpecialUse1 VARCHAR(255), IN p_MeterTypeSpecialUse2 VARCHAR(255),
    IN p_MeterTypeSpecialUse3 VARCHAR(255), IN p_MeterTypeSpecialUse4 VARCHAR(255), IN p_MeterTypeID INT)
BEGIN
    UPDATE faster.TLMeterType
       SET MeterDesc = p_MeterDesc, MaxLimit = COALESCE(p_MaxLimit, 0), IsObsolete = COALESCE(p_IsObsolete, 0),
           RepairGroupComponentActionID = NULLIF(p_RepairGroupComponentActionID, 0), DefaultAcquireReading = p_DefaultAcquireReading,
           SpecialUse1 = p_MeterTypeSpecialUse1, SpecialUse2 = p_MeterTypeSpecialUse2, SpecialUse3 = p_MeterTypeSpecialUse3,
           SpecialUse4 = p_MeterTypeSpecialUse4
     WHERE MeterTypeID = p_MeterTypeID;
END //

CREATE PROCEDURE TLMeterTypeDelete(IN p_MeterTypeID INT)
BEGIN
    DELETE FROM faster.TLMeterType WHERE MeterTypeID = p_MeterTypeID;
END //

-- ---------------------------------------------------------------------------------------------
-- Other charge and other cost types (their Get is the inventory's and maintenance's)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE TLOtherChargeTypeInsert(IN p_OtherChargeType VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsCoreDeposit BOOLEAN, OUT p_OtherChargeTypeID INT)
BEGIN
    SET p_OtherChargeTypeID = (SELECT COALESCE(MAX(OtherChargeTypeID), 0) + 1 FROM faster.TLOtherChargeType);
    INSERT INTO faster.TLOtherChargeType (OtherChargeTypeID, OtherChargeType, IsObsolete, IsCoreDeposit, ModifiedDate)
    VALUES (p_OtherChargeTypeID, p_OtherChargeType, COALESCE(p_IsObsolete, 0), COALESCE(p_IsCoreDeposit, 0), NOW());
END //

CREATE PROCEDURE TLOtherChargeTypeUpdate(IN p_OtherChargeType VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_IsCoreDeposit BOOLEAN, IN p_OtherChargeTypeID INT)
BEGIN
    UPDATE faster.TLOtherChargeType
       SET OtherChargeType = p_OtherChargeType, IsObsolete = COALESCE(p_IsObsolete, 0), IsCoreDeposit = COALESCE(p_IsCoreDeposit, 0),
           ModifiedDate = NOW()
     WHERE OtherChargeTypeID = p_OtherChargeTypeID;
END //

CREATE PROCEDURE TLOtherChargeTypeDelete(IN p_OtherChargeTypeID INT)
BEGIN
    DELETE FROM faster.TLOtherChargeType WHERE OtherChargeTypeID = p_OtherChargeTypeID;
END //

CREATE PROCEDURE TLOtherCostTypeInsert(
    IN p_OtherCost VARCHAR(60), IN p_OtherCostCategoryID INT, IN p_CostAmount VARCHAR(20), IN p_IsChargeAutomatically BOOLEAN,
    IN p_IsObsolete BOOLEAN, IN p_MinCharge DECIMAL(18,4), IN p_MaxCharge DECIMAL(18,4), IN p_CostType SMALLINT,
    IN p_IsIncludePart BOOLEAN, IN p_IsIncludeLabor BOOLEAN, IN p_IsIncludeSublet BOOLEAN, OUT p_OtherCostTypeID INT)
BEGIN
    SET p_OtherCostTypeID = (SELECT COALESCE(MAX(OtherCostTypeID), 0) + 1 FROM faster.TLOtherCostType);
    INSERT INTO faster.TLOtherCostType (OtherCostTypeID, OtherCost, OtherCostCategoryID, CostAmount, CostType, MinCharge, MaxCharge,
        IsChargeAutomatically, IsIncludePart, IsIncludeLabor, IsIncludeSublet, IsObsolete)
    VALUES (p_OtherCostTypeID, p_OtherCost, p_OtherCostCategoryID, COALESCE(p_CostAmount, '0'), COALESCE(p_CostType, 0), p_MinCharge,
        p_MaxCharge, COALESCE(p_IsChargeAutomatically, 0), COALESCE(p_IsIncludePart, 0), COALESCE(p_IsIncludeLabor, 0),
        COALESCE(p_IsIncludeSublet, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLOtherCostTypeUpdate(
    IN p_OtherCost VARCHAR(60), IN p_OtherCostCategoryID INT, IN p_CostAmount VARCHAR(20), IN p_IsChargeAutomatically BOOLEAN,
    IN p_IsObsolete BOOLEAN, IN p_MinCharge DECIMAL(18,4), IN p_MaxCharge DECIMAL(18,4), IN p_CostType SMALLINT,
    IN p_IsIncludePart BOOLEAN, IN p_IsIncludeLabor BOOLEAN, IN p_IsIncludeSublet BOOLEAN, IN p_OtherCostTypeID INT)
BEGIN
    UPDATE faster.TLOtherCostType
       SET OtherCost = p_OtherCost, OtherCostCategoryID = p_OtherCostCategoryID, CostAmount = COALESCE(p_CostAmount, '0'),
           CostType = COALESCE(p_CostType, 0), MinCharge = p_MinCharge, MaxCharge = p_MaxCharge,
           IsChargeAutomatically = COALESCE(p_IsChargeAutomatically, 0), IsIncludePart = COALESCE(p_IsIncludePart, 0),
           IsIncludeLabor = COALESCE(p_IsIncludeLabor, 0), IsIncludeSublet = COALESCE(p_IsIncludeSublet, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE OtherCostTypeID = p_OtherCostTypeID;
END //

CREATE PROCEDURE TLOtherCostTypeDelete(IN p_OtherCostTypeID INT)
BEGIN
    DELETE FROM faster.TLOtherCostType WHERE OtherCostTypeID = p_OtherCostTypeID;
END //

DELIMITER ;
