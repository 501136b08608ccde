-- Asset schema: the asset row (asset.Asset; templates and incoming assets are asset rows too,
-- marked IsTemplate / IsIncomingAsset), its one-to-one tabs (acquire, bill, dispose, replace), its
-- sub-records, and the faster.Asset* procedures the asset classes call. The code tables an asset
-- points at are created here only when no earlier file made them (CREATE TABLE IF NOT EXISTS).

USE asset;

CREATE TABLE Asset (
    AssetID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetNumber VARCHAR(20) NOT NULL,
    AssetOrganization VARCHAR(3) NOT NULL,
    AssetDepartment VARCHAR(10) NOT NULL,
    AssetComment TEXT NULL,
    AssetShop VARCHAR(3) NOT NULL,
    AssetStatus VARCHAR(1) NOT NULL DEFAULT 'A',
    Availability VARCHAR(4) NOT NULL,
    Class VARCHAR(10) NOT NULL,
    PriorityID INT NULL,
    ColorID INT NULL,
    DriveTrain VARCHAR(4) NULL,
    GrossVehicleWeight INT NULL,
    InServiceDate DATETIME NULL,
    License VARCHAR(10) NOT NULL DEFAULT '',
    Location VARCHAR(6) NULL,
    MakeID INT NOT NULL,
    ModelID INT NOT NULL,
    MonitorGroup VARCHAR(4) NULL,
    SerialNumber VARCHAR(25) NOT NULL DEFAULT '',
    BodySerialNumber VARCHAR(25) NULL,
    ChassisSerialNumber VARCHAR(25) NULL,
    Site VARCHAR(10) NULL,
    Year SMALLINT NOT NULL DEFAULT 0,
    StateID INT NOT NULL DEFAULT 0,
    ZipCode VARCHAR(10) NULL,
    FleetNumber VARCHAR(20) NULL,
    FuelNumber VARCHAR(20) NULL,
    FuelCardNumber VARCHAR(50) NULL,
    AssetThumbnail LONGBLOB NULL,
    FileName VARCHAR(255) NULL,
    AssetFileExtension VARCHAR(10) NULL,
    IsTemplate BOOLEAN NOT NULL DEFAULT 0,
    IsIncomingAsset BOOLEAN NOT NULL DEFAULT 0,
    TemplateName VARCHAR(50) NULL,
    TemplateDesc VARCHAR(255) NULL,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    KEY IX_Asset_Number (AssetNumber, AssetOrganization),
    KEY IX_Asset_SerialNumber (SerialNumber)
);

-- The acquire, bill, dispose and replace tabs: one row per asset, made with the asset.
CREATE TABLE Acquire (
    AssetID INT NOT NULL PRIMARY KEY,
    AcquisitionID INT NULL,
    AcquireDate DATETIME NULL,
    AcquireCost DECIMAL(18,2) NOT NULL DEFAULT 0,
    AcquireCapitalizedCost DECIMAL(18,2) NOT NULL DEFAULT 0,
    AcquireVendorID INT NULL,
    PurchaseOrderID INT NULL,
    AcquireTitle VARCHAR(50) NULL,
    AcquireTypeID INT NULL,
    ReplacedAssetNumber VARCHAR(20) NULL,
    CONSTRAINT FK_AssetAcquire_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE Bill (
    AssetID INT NOT NULL PRIMARY KEY,
    BillCode VARCHAR(3) NOT NULL,
    BaseRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    BaseRateDetails VARCHAR(255) NULL,
    CustomRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    CustomRateType VARCHAR(10) NULL,
    InsurCoverAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
    InsurPremiumRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsBillJan BOOLEAN NOT NULL DEFAULT 1,
    IsBillFeb BOOLEAN NOT NULL DEFAULT 1,
    IsBillMar BOOLEAN NOT NULL DEFAULT 1,
    IsBillApr BOOLEAN NOT NULL DEFAULT 1,
    IsBillMay BOOLEAN NOT NULL DEFAULT 1,
    IsBillJun BOOLEAN NOT NULL DEFAULT 1,
    IsBillJul BOOLEAN NOT NULL DEFAULT 1,
    IsBillAug BOOLEAN NOT NULL DEFAULT 1,
    IsBillSep BOOLEAN NOT NULL DEFAULT 1,
    IsBillOct BOOLEAN NOT NULL DEFAULT 1,
    IsBillNov BOOLEAN NOT NULL DEFAULT 1,
    IsBillDec BOOLEAN NOT NULL DEFAULT 1,
    IsAppliedPastResidualValue BOOLEAN NOT NULL DEFAULT 0,
    LeasePenaltyRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    RepairRateOverride VARCHAR(10) NULL,
    ReplaceFundRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    MeterRateOverride DECIMAL(18,4) NULL,
    CostPerMeterTypeID INT NULL,
    CONSTRAINT FK_AssetBill_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE Dispose (
    AssetID INT NOT NULL PRIMARY KEY,
    DisposeCost DECIMAL(18,2) NOT NULL DEFAULT 0,
    DisposeDate DATETIME NULL,
    DisposePurchaseOrder VARCHAR(15) NULL,
    DisposeStatus VARCHAR(1) NULL,
    DisposeVendorID INT NULL,
    OutServiceDate DATETIME NULL,
    SaleProceeds DECIMAL(18,2) NOT NULL DEFAULT 0,
    ReplaceByAssetID INT NULL,
    PurchaseOrderID INT NULL,
    CONSTRAINT FK_AssetDispose_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE `Replace` (
    AssetID INT NOT NULL PRIMARY KEY,
    ConditionFactor DECIMAL(18,4) NOT NULL DEFAULT 0,
    DeprecLifeExpect INT NULL,
    ExpireDate DATETIME NULL,
    InflationRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    MeterID INT NULL,
    ReplaceCollected DECIMAL(18,2) NOT NULL DEFAULT 0,
    ReplaceFundID INT NULL,
    ReplaceGroupID INT NULL,
    ResidualValue DECIMAL(18,2) NOT NULL DEFAULT 0,
    SalvageRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    UsefulLife INT NULL,
    CONSTRAINT FK_AssetReplace_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

-- The usages an asset is put to (codes of faster.TLAssetUsage).
CREATE TABLE `Usage` (
    AssetID INT NOT NULL,
    AssetUsage VARCHAR(10) NOT NULL,
    PRIMARY KEY (AssetID, AssetUsage),
    CONSTRAINT FK_AssetUsage_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

-- Notes on an asset (AssetNote, AssetNoteInfo/InfoList).
CREATE TABLE Note (
    AssetNoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    AssetNoteSubject VARCHAR(60) NULL,
    AssetNoteText TEXT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    KEY IX_AssetNote_AssetID (AssetID),
    CONSTRAINT FK_AssetNote_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

-- ---------------------------------------------------------------------------------------------
-- Code tables an asset refers to (faster schema), when no earlier file made them
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS TLMake (
    MakeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Make VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLModel (
    ModelID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MakeID INT NOT NULL,
    Model VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLAvailability (
    AvailabilityID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Availability VARCHAR(4) NOT NULL,
    AvailabilityDesc VARCHAR(255) NOT NULL,
    StartTime DATETIME NULL,
    EndTime DATETIME NULL,
    IsAllHours BOOLEAN NOT NULL DEFAULT 1,
    IsAvailableSun BOOLEAN NOT NULL DEFAULT 1,
    IsAvailableMon BOOLEAN NOT NULL DEFAULT 1,
    IsAvailableTue BOOLEAN NOT NULL DEFAULT 1,
    IsAvailableWed BOOLEAN NOT NULL DEFAULT 1,
    IsAvailableThu BOOLEAN NOT NULL DEFAULT 1,
    IsAvailableFri BOOLEAN NOT NULL DEFAULT 1,
    IsAvailableSat BOOLEAN NOT NULL DEFAULT 1,
    IsExcludeHoliday BOOLEAN NOT NULL DEFAULT 0,
    DowntimeTrack BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLAvailability_Availability (Availability)
);

CREATE TABLE IF NOT EXISTS TLColor (
    ColorID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Color VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLDriveTrain (
    DriveTrainID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DriveTrain VARCHAR(4) NOT NULL,
    DriveTrainDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLPriority (
    PriorityID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Priority VARCHAR(10) NOT NULL,
    PriorityDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLAssetUsage (
    AssetUsageID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetUsage VARCHAR(10) NOT NULL,
    AssetUsageDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS IXLATOState (
    StateID INT NOT NULL PRIMARY KEY,
    State VARCHAR(50) NOT NULL,
    CountryID INT NOT NULL DEFAULT 1
);

-- A few codes of each kind for new assets. Asset organizations and shops are three characters
-- at most (Asset rules), so the asset area gets organization and shop FLT, assigned to the
-- first user like MN.
INSERT IGNORE INTO TLOrganization (Organization, OrganizationDesc) VALUES ('FLT', 'Fleet');
INSERT IGNORE INTO TLMaintShop (MaintShop, MaintShopDesc, TimeZoneID) VALUES ('FLT', 'Fleet shop', 1);
INSERT IGNORE INTO security.UserOrganization (UserID, Organization, RoleID, IsDefault) VALUES (1, 'FLT', 1, 0);
INSERT IGNORE INTO security.UserMaintShop (UserID, MaintShop, RoleID, IsDefault) VALUES (1, 'FLT', 1, 0);
INSERT IGNORE INTO TLDepartment (Department, DepartmentDesc) VALUES ('ROADS', 'Roads'), ('PARKS', 'Parks');
INSERT IGNORE INTO TLVehicleEquivalencyClass (VehicleEquivalencyClassCode, VehicleEquivalencyClassDesc) VALUES ('P2', 'Pickup');
INSERT IGNORE INTO TLClass (Class, ClassDesc, VehicleEquivalencyClassCode) VALUES ('PICKUP', 'Pickup truck', 'P2');
INSERT IGNORE INTO TLClass (Class, ClassDesc) VALUES ('SEDAN', 'Sedan');
INSERT IGNORE INTO TLMake (MakeID, Make) VALUES (1, 'Ford'), (2, 'Chevrolet');
INSERT IGNORE INTO TLModel (ModelID, MakeID, Model) VALUES (1, 1, 'F-150'), (2, 2, 'Silverado');
INSERT IGNORE INTO TLAvailability (Availability, AvailabilityDesc) VALUES ('AVL', 'Available'), ('RSV', 'Reserve');
INSERT IGNORE INTO TLBillCode (BillCode, BillCodeDesc, IsBillLabor, IsBillPartIssue) VALUES ('STD', 'Standard', 1, 1), ('NB', 'Not billed', 0, 0);
INSERT IGNORE INTO TLColor (ColorID, Color) VALUES (1, 'White'), (2, 'Red');
INSERT IGNORE INTO TLDriveTrain (DriveTrain, DriveTrainDesc) VALUES ('4X4', 'Four wheel drive');
INSERT IGNORE INTO TLPriority (PriorityID, Priority, PriorityDesc) VALUES (1, 'HIGH', 'High');
INSERT IGNORE INTO TLAssetUsage (AssetUsage, AssetUsageDesc) VALUES ('POL', 'Police'), ('SNW', 'Snow removal');
INSERT IGNORE INTO IXLATOState (StateID, State) VALUES (1, 'Alabama'), (2, 'Alaska');

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Asset, identification, number and serial checks (Asset, AssetIdentification)
-- ---------------------------------------------------------------------------------------------

-- A new asset with its acquire, bill (its bill code), dispose and replace rows.
CREATE PROCEDURE AssetFromScratchInsert(
    OUT p_AssetID INT, IN p_AssetComment TEXT, IN p_AssetOrganization VARCHAR(3), OUT p_CreatedDate DATETIME,
    IN p_CreatedUserID INT, IN p_AssetDepartment VARCHAR(10), OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_AssetNumber VARCHAR(20), IN p_PriorityID INT, IN p_AssetShop VARCHAR(3), IN p_AssetStatus VARCHAR(1),
    IN p_Availability VARCHAR(4), IN p_Class VARCHAR(10), IN p_ColorID INT, IN p_DriveTrain VARCHAR(4),
    IN p_BillCode VARCHAR(3), IN p_GrossVehicleWeight INT, IN p_InServiceDate DATETIME, IN p_License VARCHAR(10),
    IN p_Location VARCHAR(6), IN p_MakeID INT, IN p_ModelID INT, IN p_MonitorGroup VARCHAR(4),
    IN p_SerialNumber VARCHAR(25), IN p_BodySerialNumber VARCHAR(25), IN p_ChassisSerialNumber VARCHAR(25),
    IN p_Site VARCHAR(10), IN p_Year SMALLINT, IN p_ContextInfo VARCHAR(100), IN p_StateID INT,
    IN p_ZipCode VARCHAR(10), IN p_FleetNumber VARCHAR(20))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO asset.Asset (AssetNumber, AssetOrganization, AssetDepartment, AssetComment, AssetShop, AssetStatus,
        Availability, Class, PriorityID, ColorID, DriveTrain, GrossVehicleWeight, InServiceDate, License, Location,
        MakeID, ModelID, MonitorGroup, SerialNumber, BodySerialNumber, ChassisSerialNumber, Site, Year, StateID,
        ZipCode, FleetNumber, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID)
    VALUES (p_AssetNumber, p_AssetOrganization, p_AssetDepartment, p_AssetComment, p_AssetShop, COALESCE(p_AssetStatus, 'A'),
        p_Availability, p_Class, p_PriorityID, p_ColorID, p_DriveTrain, p_GrossVehicleWeight, p_InServiceDate,
        COALESCE(p_License, ''), p_Location, p_MakeID, p_ModelID, p_MonitorGroup, COALESCE(p_SerialNumber, ''),
        p_BodySerialNumber, p_ChassisSerialNumber, p_Site, COALESCE(p_Year, 0), COALESCE(p_StateID, 0), p_ZipCode,
        p_FleetNumber, p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
    SET p_AssetID = LAST_INSERT_ID();
    INSERT INTO asset.Acquire (AssetID) VALUES (p_AssetID);
    INSERT INTO asset.Bill (AssetID, BillCode) VALUES (p_AssetID, p_BillCode);
    INSERT INTO asset.Dispose (AssetID) VALUES (p_AssetID);
    INSERT INTO asset.Replace (AssetID) VALUES (p_AssetID);
END //

-- The ID of the asset (not a template) holding this number in this organization; no row when free.
CREATE PROCEDURE AssetNumberIsExists(IN p_AssetOrganization VARCHAR(3), IN p_AssetNumber VARCHAR(20))
BEGIN
    SELECT AssetID FROM asset.Asset
     WHERE AssetNumber = p_AssetNumber AND AssetOrganization = p_AssetOrganization AND IsTemplate = 0
     LIMIT 1;
END //

-- Whether an asset of one of the user's organizations already carries this serial number.
CREATE PROCEDURE AssetSerialNumberIsExists(IN p_UserID INT, IN p_SerialNumber VARCHAR(25))
BEGIN
    SELECT EXISTS (
        SELECT 1 FROM asset.Asset a
          JOIN security.UserOrganization uo ON uo.Organization = a.AssetOrganization AND uo.UserID = p_UserID
         WHERE a.SerialNumber = p_SerialNumber AND a.IsTemplate = 0) AS IsExist;
END //

CREATE PROCEDURE AssetDepartmentGet(IN p_AssetID INT)
BEGIN
    SELECT a.AssetDepartment, COALESCE(d.DepartmentID, 0) AS DepartmentID
      FROM asset.Asset a
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
     WHERE a.AssetID = p_AssetID;
END //

-- The asset with the descriptions of its codes, then its usages.
CREATE PROCEDURE AssetIdentificationGet(IN p_AssetID INT)
BEGIN
    SELECT a.AssetID, a.AssetComment, a.AssetOrganization, a.CreatedDate, a.CreatedUserID, a.AssetDepartment,
           a.ModifiedDate, a.ModifiedUserID, a.AssetNumber, a.PriorityID, a.AssetShop, a.AssetStatus,
           CASE a.AssetStatus WHEN 'A' THEN 'Active' WHEN 'C' THEN 'Closed' WHEN 'D' THEN 'Disposed' ELSE a.AssetStatus END AS AssetStatusDesc,
           a.Availability, a.Class, vec.VehicleEquivalencyClassCode, vec.VehicleEquivalencyClassDesc,
           a.ColorID, a.DriveTrain, a.GrossVehicleWeight, a.InServiceDate, a.License, a.Location, a.MakeID, a.ModelID,
           a.MonitorGroup, a.SerialNumber, a.BodySerialNumber, a.ChassisSerialNumber, a.Site, a.Year,
           o.OrganizationDesc, d.DepartmentDesc, p.PriorityDesc, s.MaintShopDesc AS AssetShopDesc,
           av.AvailabilityDesc, av.StartTime, av.EndTime, av.IsAvailableSun, av.IsAvailableMon, av.IsAvailableTue,
           av.IsAvailableWed, av.IsAvailableThu, av.IsAvailableFri, av.IsAvailableSat, av.IsExcludeHoliday,
           c.ClassDesc, co.Color, dt.DriveTrainDesc, mk.Make, md.Model, mg.MonitorGroupDesc, si.SiteDesc,
           a.FileName, a.AssetFileExtension, a.FuelNumber, a.FuelCardNumber, a.AssetThumbnail,
           a.StateID, a.ZipCode, a.FleetNumber
      FROM asset.Asset a
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
      LEFT JOIN faster.TLPriority p ON p.PriorityID = a.PriorityID
      LEFT JOIN faster.TLMaintShop s ON s.MaintShop = a.AssetShop
      LEFT JOIN faster.TLAvailability av ON av.Availability = a.Availability
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLVehicleEquivalencyClass vec ON vec.VehicleEquivalencyClassCode = c.VehicleEquivalencyClassCode
      LEFT JOIN faster.TLColor co ON co.ColorID = a.ColorID
      LEFT JOIN faster.TLDriveTrain dt ON dt.DriveTrain = a.DriveTrain
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLMonitorGroup mg ON mg.MonitorGroup = a.MonitorGroup
      LEFT JOIN faster.TLSite si ON si.Site = a.Site
     WHERE a.AssetID = p_AssetID;

    SELECT u.AssetID, u.AssetUsage, t.AssetUsageDesc
      FROM asset.Usage u
      LEFT JOIN faster.TLAssetUsage t ON t.AssetUsage = u.AssetUsage
     WHERE u.AssetID = p_AssetID
     ORDER BY u.AssetUsage;
END //

CREATE PROCEDURE AssetUpdate(
    IN p_AssetID INT, IN p_AssetComment TEXT, IN p_AssetOrganization VARCHAR(3), IN p_AssetDepartment VARCHAR(10),
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_AssetNumber VARCHAR(20), IN p_PriorityID INT,
    IN p_AssetShop VARCHAR(3), IN p_AssetStatus VARCHAR(1), IN p_Availability VARCHAR(4), IN p_Class VARCHAR(10),
    IN p_ColorID INT, IN p_DriveTrain VARCHAR(4), IN p_GrossVehicleWeight INT, IN p_InServiceDate DATETIME,
    IN p_License VARCHAR(10), IN p_Location VARCHAR(6), IN p_MakeID INT, IN p_ModelID INT, IN p_MonitorGroup VARCHAR(4),
    IN p_Image LONGBLOB, IN p_FileName VARCHAR(255), IN p_AssetFileExtension VARCHAR(10), IN p_FuelNumber VARCHAR(20),
    IN p_FuelCardNumber VARCHAR(50), IN p_SerialNumber VARCHAR(25), IN p_BodySerialNumber VARCHAR(25),
    IN p_ChassisSerialNumber VARCHAR(25), IN p_Site VARCHAR(10), IN p_Year SMALLINT, IN p_ContextInfo VARCHAR(100),
    IN p_StateID INT, IN p_ZipCode VARCHAR(10), IN p_FleetNumber VARCHAR(20))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.Asset
       SET AssetComment = p_AssetComment, AssetOrganization = p_AssetOrganization, AssetDepartment = p_AssetDepartment,
           ModifiedDate = p_ModifiedDate, ModifiedUserID = p_ModifiedUserID, AssetNumber = p_AssetNumber,
           PriorityID = p_PriorityID, AssetShop = p_AssetShop, AssetStatus = COALESCE(p_AssetStatus, AssetStatus),
           Availability = p_Availability, Class = p_Class, ColorID = p_ColorID, DriveTrain = p_DriveTrain,
           GrossVehicleWeight = p_GrossVehicleWeight, InServiceDate = p_InServiceDate, License = COALESCE(p_License, ''),
           Location = p_Location, MakeID = p_MakeID, ModelID = p_ModelID, MonitorGroup = p_MonitorGroup,
           AssetThumbnail = p_Image, FileName = p_FileName, AssetFileExtension = p_AssetFileExtension,
           FuelNumber = p_FuelNumber, FuelCardNumber = p_FuelCardNumber, SerialNumber = COALESCE(p_SerialNumber, ''),
           BodySerialNumber = p_BodySerialNumber, ChassisSerialNumber = p_ChassisSerialNumber, Site = p_Site,
           Year = COALESCE(p_Year, 0), StateID = COALESCE(p_StateID, 0), ZipCode = p_ZipCode, FleetNumber = p_FleetNumber
     WHERE AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetUsageInsert(IN p_AssetID INT, IN p_AssetUsage VARCHAR(10))
BEGIN
    INSERT INTO asset.Usage (AssetID, AssetUsage) VALUES (p_AssetID, p_AssetUsage);
END //

CREATE PROCEDURE AssetUsageDelete(IN p_AssetID INT, IN p_AssetUsage VARCHAR(10))
BEGIN
    DELETE FROM asset.Usage WHERE AssetID = p_AssetID AND AssetUsage = p_AssetUsage;
END //

-- ---------------------------------------------------------------------------------------------
-- Acquire, bill, dispose, replace tabs (AssetAcquire, AssetBill, AssetDispose, AssetReplace)
-- Vendor, purchase order, meter, fund and group names belong to other areas and come back NULL.
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE AssetAcquireGet(IN p_AssetID INT)
BEGIN
    SELECT aq.AssetID, aq.AcquisitionID, a.AssetOrganization, aq.AcquireDate, a.InServiceDate, aq.AcquireCost,
           aq.AcquireCapitalizedCost, aq.PurchaseOrderID, CAST(NULL AS CHAR) AS PurchaseOrderNumber,
           CAST(NULL AS CHAR) AS PurchaseOrderDesc, aq.AcquireTitle, aq.AcquireTypeID, t.AcquireType, aq.AcquireVendorID,
           CAST(NULL AS CHAR) AS VendorName, CAST(NULL AS CHAR) AS VendorCode,
           CAST(NULL AS CHAR) AS AcquisitionOrganization, CAST(NULL AS SIGNED) AS AcquisitionStatusID,
           CAST(NULL AS CHAR) AS AcquisitionNumber, aq.ReplacedAssetNumber
      FROM asset.Acquire aq
      JOIN asset.Asset a ON a.AssetID = aq.AssetID
      LEFT JOIN faster.TLAcquireType t ON t.AcquireTypeID = aq.AcquireTypeID
     WHERE aq.AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetAcquireInsert(
    IN p_AssetID INT, IN p_AcquireDate DATETIME, IN p_InServiceDate DATETIME, IN p_AcquireCost DECIMAL(18,2),
    IN p_AcquireCapitalizedCost DECIMAL(18,2), IN p_AcquireVendorID INT, IN p_AcquisitionID INT, IN p_PurchaseOrderID INT,
    IN p_AcquireTitle VARCHAR(50), IN p_AcquireTypeID INT, IN p_ContextInfo VARCHAR(100), IN p_ReplacedAssetNumber VARCHAR(20))
BEGIN
    UPDATE asset.Asset SET InServiceDate = p_InServiceDate WHERE AssetID = p_AssetID;
    INSERT INTO asset.Acquire (AssetID, AcquisitionID, AcquireDate, AcquireCost, AcquireCapitalizedCost,
        AcquireVendorID, PurchaseOrderID, AcquireTitle, AcquireTypeID, ReplacedAssetNumber)
    VALUES (p_AssetID, p_AcquisitionID, p_AcquireDate, COALESCE(p_AcquireCost, 0), COALESCE(p_AcquireCapitalizedCost, 0),
        p_AcquireVendorID, p_PurchaseOrderID, p_AcquireTitle, p_AcquireTypeID, p_ReplacedAssetNumber);
END //

-- The acquire row and the asset's in-service date in one statement: two rows.
CREATE PROCEDURE AssetAcquireUpdate(
    IN p_AssetID INT, IN p_AcquireDate DATETIME, IN p_InServiceDate DATETIME, IN p_AcquireCost DECIMAL(18,2),
    IN p_AcquireCapitalizedCost DECIMAL(18,2), IN p_AcquireVendorID INT, IN p_AcquisitionID INT, IN p_PurchaseOrderID INT,
    IN p_AcquireTitle VARCHAR(50), IN p_AcquireTypeID INT, IN p_ContextInfo VARCHAR(100), IN p_ReplacedAssetNumber VARCHAR(20))
BEGIN
    UPDATE asset.Acquire aq JOIN asset.Asset a ON a.AssetID = aq.AssetID
       SET aq.AcquireDate = p_AcquireDate, a.InServiceDate = p_InServiceDate, aq.AcquireCost = COALESCE(p_AcquireCost, 0),
           aq.AcquireCapitalizedCost = COALESCE(p_AcquireCapitalizedCost, 0), aq.AcquireVendorID = p_AcquireVendorID,
           aq.AcquisitionID = p_AcquisitionID, aq.PurchaseOrderID = p_PurchaseOrderID, aq.AcquireTitle = p_AcquireTitle,
           aq.AcquireTypeID = p_AcquireTypeID, aq.ReplacedAssetNumber = p_ReplacedAssetNumber
     WHERE aq.AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetAcquireDelete(IN p_AssetID INT)
BEGIN
    DELETE FROM asset.Acquire WHERE AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetBillGet(IN p_AssetID INT)
BEGIN
    SELECT b.AssetID, b.BaseRate, b.BaseRateDetails, b.BillCode, b.CustomRate, b.CustomRateType, b.InsurCoverAmount,
           b.InsurPremiumRate, b.IsBillJan, b.IsBillFeb, b.IsBillMar, b.IsBillApr, b.IsBillMay, b.IsBillJun, b.IsBillJul,
           b.IsBillAug, b.IsBillSep, b.IsBillOct, b.IsBillNov, b.IsBillDec, b.IsAppliedPastResidualValue,
           b.LeasePenaltyRate, b.RepairRateOverride, b.ReplaceFundRate, b.MeterRateOverride,
           COALESCE(bc.BillCodeDesc, '') AS BillCodeDesc,
           COALESCE(bc.IsBillCredits, 0) AS IsBillCredits, COALESCE(bc.IsBillFuelMarkup, 0) AS IsBillFuelMarkup,
           COALESCE(bc.IsBillIndependentPart, 0) AS IsBillIndependentPart,
           COALESCE(bc.IsBillIndependPartMarkup, 0) AS IsBillIndependPartMarkup,
           COALESCE(bc.IsBillInsurance, 0) AS IsBillInsurance, COALESCE(bc.IsBillLabor, 0) AS IsBillLabor,
           COALESCE(bc.IsBillMileage, 0) AS IsBillMileage, COALESCE(bc.IsBillMiscellaneous, 0) AS IsBillMiscellaneous,
           COALESCE(bc.IsBillOperation, 0) AS IsBillOperation, COALESCE(bc.IsBillPartIssue, 0) AS IsBillPartIssue,
           COALESCE(bc.IsBillPartMarkup, 0) AS IsBillPartMarkup, COALESCE(bc.IsBillPeriod, 0) AS IsBillPeriod,
           COALESCE(bc.IsBillReplacement, 0) AS IsBillReplacement, COALESCE(bc.IsBillSublet, 0) AS IsBillSublet,
           CAST(NULL AS CHAR) AS CustomRateTypeDesc, CAST(NULL AS DECIMAL(18,4)) AS RateOverrideRate,
           CAST(NULL AS DECIMAL(18,4)) AS RateOverrideIndirectRate, CAST(NULL AS CHAR) AS RateOverrideDesc,
           b.CostPerMeterTypeID, CAST(NULL AS CHAR) AS MeterDesc, CAST(NULL AS SIGNED) AS MeterID
      FROM asset.Bill b
      LEFT JOIN faster.TLBillCode bc ON bc.BillCode = b.BillCode
     WHERE b.AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetBillInsert(
    IN p_AssetID INT, IN p_BaseRate DECIMAL(18,4), IN p_BaseRateDetails VARCHAR(255), IN p_BillCode VARCHAR(3),
    IN p_CustomRate DECIMAL(18,4), IN p_CustomRateType VARCHAR(10), IN p_InsurCoverAmount DECIMAL(18,2),
    IN p_InsurPremiumRate DECIMAL(18,4), IN p_IsBillJan BOOLEAN, IN p_IsBillFeb BOOLEAN, IN p_IsBillMar BOOLEAN,
    IN p_IsBillApr BOOLEAN, IN p_IsBillMay BOOLEAN, IN p_IsBillJun BOOLEAN, IN p_IsBillJul BOOLEAN, IN p_IsBillAug BOOLEAN,
    IN p_IsBillSep BOOLEAN, IN p_IsBillOct BOOLEAN, IN p_IsBillNov BOOLEAN, IN p_IsBillDec BOOLEAN,
    IN p_LeasePenaltyRate DECIMAL(18,4), IN p_RepairRateOverride VARCHAR(10), IN p_ReplaceFundRate DECIMAL(18,4),
    IN p_MeterRateOverride DECIMAL(18,4), IN p_IsAppliedPastResidualValue BOOLEAN, IN p_ContextInfo VARCHAR(100),
    IN p_CostPerMeterTypeID INT)
BEGIN
    INSERT INTO asset.Bill (AssetID, BaseRate, BaseRateDetails, BillCode, CustomRate, CustomRateType,
        InsurCoverAmount, InsurPremiumRate, IsBillJan, IsBillFeb, IsBillMar, IsBillApr, IsBillMay, IsBillJun, IsBillJul,
        IsBillAug, IsBillSep, IsBillOct, IsBillNov, IsBillDec, LeasePenaltyRate, RepairRateOverride, ReplaceFundRate,
        MeterRateOverride, IsAppliedPastResidualValue, CostPerMeterTypeID)
    VALUES (p_AssetID, COALESCE(p_BaseRate, 0), p_BaseRateDetails, p_BillCode, COALESCE(p_CustomRate, 0), p_CustomRateType,
        COALESCE(p_InsurCoverAmount, 0), COALESCE(p_InsurPremiumRate, 0), COALESCE(p_IsBillJan, 0), COALESCE(p_IsBillFeb, 0),
        COALESCE(p_IsBillMar, 0), COALESCE(p_IsBillApr, 0), COALESCE(p_IsBillMay, 0), COALESCE(p_IsBillJun, 0),
        COALESCE(p_IsBillJul, 0), COALESCE(p_IsBillAug, 0), COALESCE(p_IsBillSep, 0), COALESCE(p_IsBillOct, 0),
        COALESCE(p_IsBillNov, 0), COALESCE(p_IsBillDec, 0), COALESCE(p_LeasePenaltyRate, 0), p_RepairRateOverride,
        COALESCE(p_ReplaceFundRate, 0), p_MeterRateOverride, COALESCE(p_IsAppliedPastResidualValue, 0), p_CostPerMeterTypeID);
END //

CREATE PROCEDURE AssetBillUpdate(
    IN p_AssetID INT, IN p_BaseRate DECIMAL(18,4), IN p_BaseRateDetails VARCHAR(255), IN p_BillCode VARCHAR(3),
    IN p_CustomRate DECIMAL(18,4), IN p_CustomRateType VARCHAR(10), IN p_InsurCoverAmount DECIMAL(18,2),
    IN p_InsurPremiumRate DECIMAL(18,4), IN p_IsBillJan BOOLEAN, IN p_IsBillFeb BOOLEAN, IN p_IsBillMar BOOLEAN,
    IN p_IsBillApr BOOLEAN, IN p_IsBillMay BOOLEAN, IN p_IsBillJun BOOLEAN, IN p_IsBillJul BOOLEAN, IN p_IsBillAug BOOLEAN,
    IN p_IsBillSep BOOLEAN, IN p_IsBillOct BOOLEAN, IN p_IsBillNov BOOLEAN, IN p_IsBillDec BOOLEAN,
    IN p_LeasePenaltyRate DECIMAL(18,4), IN p_RepairRateOverride VARCHAR(10), IN p_ReplaceFundRate DECIMAL(18,4),
    IN p_MeterRateOverride DECIMAL(18,4), IN p_IsAppliedPastResidualValue BOOLEAN, IN p_ContextInfo VARCHAR(100),
    IN p_CostPerMeterTypeID INT)
BEGIN
    UPDATE asset.Bill
       SET BaseRate = COALESCE(p_BaseRate, 0), BaseRateDetails = p_BaseRateDetails, BillCode = p_BillCode,
           CustomRate = COALESCE(p_CustomRate, 0), CustomRateType = p_CustomRateType,
           InsurCoverAmount = COALESCE(p_InsurCoverAmount, 0), InsurPremiumRate = COALESCE(p_InsurPremiumRate, 0),
           IsBillJan = COALESCE(p_IsBillJan, 0), IsBillFeb = COALESCE(p_IsBillFeb, 0), IsBillMar = COALESCE(p_IsBillMar, 0),
           IsBillApr = COALESCE(p_IsBillApr, 0), IsBillMay = COALESCE(p_IsBillMay, 0), IsBillJun = COALESCE(p_IsBillJun, 0),
           IsBillJul = COALESCE(p_IsBillJul, 0), IsBillAug = COALESCE(p_IsBillAug, 0), IsBillSep = COALESCE(p_IsBillSep, 0),
           IsBillOct = COALESCE(p_IsBillOct, 0), IsBillNov = COALESCE(p_IsBillNov, 0), IsBillDec = COALESCE(p_IsBillDec, 0),
           LeasePenaltyRate = COALESCE(p_LeasePenaltyRate, 0), RepairRateOverride = p_RepairRateOverride,
           ReplaceFundRate = COALESCE(p_ReplaceFundRate, 0), MeterRateOverride = p_MeterRateOverride,
           IsAppliedPastResidualValue = COALESCE(p_IsAppliedPastResidualValue, 0), CostPerMeterTypeID = p_CostPerMeterTypeID
     WHERE AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetBillDelete(IN p_AssetID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.Bill WHERE AssetID = p_AssetID;
END //

-- AssetNumber/AssetOrganization are those of the asset that replaces this one.
CREATE PROCEDURE AssetDisposeGet(IN p_AssetID INT)
BEGIN
    SELECT d.AssetID, d.DisposeCost, d.DisposeDate, d.DisposePurchaseOrder, d.DisposeStatus, d.DisposeVendorID,
           d.OutServiceDate, d.SaleProceeds, d.ReplaceByAssetID, r.AssetNumber, r.AssetOrganization,
           CAST(NULL AS CHAR) AS VendorName,
           CASE d.DisposeStatus WHEN 'S' THEN 'Sold' WHEN 'A' THEN 'Auctioned' WHEN 'T' THEN 'Transferred'
                WHEN 'J' THEN 'Junked' ELSE d.DisposeStatus END AS DisposeStatusDesc,
           d.PurchaseOrderID
      FROM asset.Dispose d
      LEFT JOIN asset.Asset r ON r.AssetID = d.ReplaceByAssetID
     WHERE d.AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetDisposeInsert(
    IN p_AssetID INT, IN p_DisposeCost DECIMAL(18,2), IN p_DisposeDate DATETIME, IN p_DisposePurchaseOrder VARCHAR(15),
    IN p_DisposeStatus VARCHAR(1), IN p_DisposeVendorID INT, IN p_OutServiceDate DATETIME, IN p_SaleProceeds DECIMAL(18,2),
    IN p_ReplaceByAssetID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    INSERT INTO asset.Dispose (AssetID, DisposeCost, DisposeDate, DisposePurchaseOrder, DisposeStatus,
        DisposeVendorID, OutServiceDate, SaleProceeds, ReplaceByAssetID)
    VALUES (p_AssetID, COALESCE(p_DisposeCost, 0), p_DisposeDate, p_DisposePurchaseOrder, p_DisposeStatus,
        p_DisposeVendorID, p_OutServiceDate, COALESCE(p_SaleProceeds, 0), p_ReplaceByAssetID);
END //

CREATE PROCEDURE AssetDisposeUpdate(
    IN p_AssetID INT, IN p_DisposeCost DECIMAL(18,2), IN p_DisposeDate DATETIME, IN p_DisposePurchaseOrder VARCHAR(15),
    IN p_DisposeStatus VARCHAR(1), IN p_DisposeVendorID INT, IN p_OutServiceDate DATETIME, IN p_SaleProceeds DECIMAL(18,2),
    IN p_ReplaceByAssetID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    UPDATE asset.Dispose
       SET DisposeCost = COALESCE(p_DisposeCost, 0), DisposeDate = p_DisposeDate, DisposePurchaseOrder = p_DisposePurchaseOrder,
           DisposeStatus = p_DisposeStatus, DisposeVendorID = p_DisposeVendorID, OutServiceDate = p_OutServiceDate,
           SaleProceeds = COALESCE(p_SaleProceeds, 0), ReplaceByAssetID = p_ReplaceByAssetID
     WHERE AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetDisposeDelete(IN p_AssetID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.Dispose WHERE AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetReplaceGet(IN p_AssetID INT)
BEGIN
    SELECT r.AssetID, r.ConditionFactor, r.DeprecLifeExpect, r.ExpireDate, r.InflationRate, r.MeterID,
           r.ReplaceCollected, r.ReplaceFundID, r.ReplaceGroupID, r.ResidualValue, r.SalvageRate, r.UsefulLife,
           CAST(NULL AS CHAR) AS ReplaceFundDesc, CAST(NULL AS CHAR) AS ReplaceGroupDesc, CAST(NULL AS CHAR) AS MeterDesc
      FROM asset.Replace r
     WHERE r.AssetID = p_AssetID;
END //

CREATE PROCEDURE AssetReplaceInsert(
    IN p_AssetID INT, IN p_ConditionFactor DECIMAL(18,4), IN p_DeprecLifeExpect INT, IN p_ExpireDate DATETIME,
    IN p_InflationRate DECIMAL(18,4), IN p_ReplaceCollected DECIMAL(18,2), IN p_ReplaceFundID INT, IN p_ReplaceGroupID INT,
    IN p_ResidualValue DECIMAL(18,2), IN p_SalvageRate DECIMAL(18,4), IN p_UsefulLife INT, IN p_ContextInfo VARCHAR(100),
    IN p_MeterID INT)
BEGIN
    INSERT INTO asset.Replace (AssetID, ConditionFactor, DeprecLifeExpect, ExpireDate, InflationRate,
        ReplaceCollected, ReplaceFundID, ReplaceGroupID, ResidualValue, SalvageRate, UsefulLife, MeterID)
    VALUES (p_AssetID, COALESCE(p_ConditionFactor, 0), p_DeprecLifeExpect, p_ExpireDate, COALESCE(p_InflationRate, 0),
        COALESCE(p_ReplaceCollected, 0), p_ReplaceFundID, p_ReplaceGroupID, COALESCE(p_ResidualValue, 0),
        COALESCE(p_SalvageRate, 0), p_UsefulLife, p_MeterID);
END //

-- The row of the original asset when one is given, moved to the asset sent.
CREATE PROCEDURE AssetReplaceUpdate(
    IN p_AssetID INT, IN p_ConditionFactor DECIMAL(18,4), IN p_DeprecLifeExpect INT, IN p_ExpireDate DATETIME,
    IN p_InflationRate DECIMAL(18,4), IN p_ReplaceCollected DECIMAL(18,2), IN p_ReplaceFundID INT, IN p_ReplaceGroupID INT,
    IN p_ResidualValue DECIMAL(18,2), IN p_SalvageRate DECIMAL(18,4), IN p_UsefulLife INT, IN p_ContextInfo VARCHAR(100),
    IN p_MeterID INT, IN p_OriginalAssetID INT)
BEGIN
    UPDATE asset.Replace
       SET AssetID = p_AssetID, ConditionFactor = COALESCE(p_ConditionFactor, 0), DeprecLifeExpect = p_DeprecLifeExpect,
           ExpireDate = p_ExpireDate,
           InflationRate = COALESCE(p_InflationRate, 0), ReplaceCollected = COALESCE(p_ReplaceCollected, 0),
           ReplaceFundID = p_ReplaceFundID, ReplaceGroupID = p_ReplaceGroupID, ResidualValue = COALESCE(p_ResidualValue, 0),
           SalvageRate = COALESCE(p_SalvageRate, 0), UsefulLife = p_UsefulLife, MeterID = p_MeterID
     WHERE AssetID = COALESCE(p_OriginalAssetID, p_AssetID);
END //

CREATE PROCEDURE AssetReplaceDelete(IN p_AssetID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.Replace WHERE AssetID = p_AssetID;
END //

-- ---------------------------------------------------------------------------------------------
-- Notes (AssetNote, AssetNoteInfo, AssetNoteInfoList): one note by ID, or an asset's notes
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE AssetNoteGet(IN p_AssetNoteID INT, IN p_AssetID INT)
BEGIN
    SELECT n.AssetNoteID, n.AssetID, n.AssetNoteText, n.AssetNoteSubject, n.CreatedDate, n.ModifiedDate,
           n.CreatedUserID, n.ModifiedUserID, COALESCE(p.FirstName, u.UserName, '') AS ModifiedUserFirstName,
           COALESCE(p.LastName, '') AS ModifiedUserLastName
      FROM asset.Note n
      LEFT JOIN security.Users u ON u.UserID = n.ModifiedUserID
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
     WHERE (p_AssetNoteID IS NULL OR n.AssetNoteID = p_AssetNoteID)
       AND (p_AssetID IS NULL OR n.AssetID = p_AssetID)
     ORDER BY n.CreatedDate DESC, n.AssetNoteID DESC;
END //

CREATE PROCEDURE AssetNoteInsert(
    OUT p_AssetNoteID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, IN p_AssetID INT,
    IN p_AssetNoteText TEXT, IN p_AssetNoteSubject VARCHAR(60), OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_ContextInfo VARCHAR(100))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO asset.Note (AssetID, AssetNoteSubject, AssetNoteText, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID)
    VALUES (p_AssetID, p_AssetNoteSubject, COALESCE(p_AssetNoteText, ''), p_CreatedDate, COALESCE(p_CreatedUserID, 0),
        p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
    SET p_AssetNoteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AssetNoteUpdate(
    IN p_AssetNoteText TEXT, IN p_AssetNoteSubject VARCHAR(60), OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_ContextInfo VARCHAR(100), IN p_AssetNoteID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.Note
       SET AssetNoteText = COALESCE(p_AssetNoteText, ''), AssetNoteSubject = p_AssetNoteSubject,
           ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE AssetNoteID = p_AssetNoteID;
END //

CREATE PROCEDURE AssetNoteDelete(IN p_AssetNoteID INT, IN p_ContextInfo VARCHAR(100))
BEGIN
    DELETE FROM asset.Note WHERE AssetNoteID = p_AssetNoteID;
END //

DELIMITER ;
