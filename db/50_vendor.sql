-- Vendor schema: vendors with their categories, diversity codes, addresses, contacts and roles,
-- notes and attachments; fuel sites (the fuel sites users are assigned to, Security.UserFuelSite*),
-- pumps, the fuels a vendor sells, site/pump/fuel combinations and their costs; vendor purchase
-- orders. The code tables these read (faster.TL*/IXLATO*) are made here when no earlier file
-- made them, with only the columns the vendor paths read.

USE vendor;

CREATE TABLE VendorFuelSite (
    VendorFuelSiteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NULL,
    FuelSite VARCHAR(50) NOT NULL,
    FuelSiteDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_VendorFuelSite_FuelSite (FuelSite)
);

INSERT INTO VendorFuelSite (VendorFuelSiteID, FuelSite, FuelSiteDesc) VALUES (1, 'MAIN', 'Main fuel site');

-- ---------------------------------------------------------------------------------------------
-- Code tables the vendor paths read.

CREATE TABLE IF NOT EXISTS faster.IXLATOVendorStatus (
    VendorStatusID INT NOT NULL PRIMARY KEY,
    VendorStatus VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO faster.IXLATOVendorStatus (VendorStatusID, VendorStatus) VALUES (1, 'Active'), (2, 'Inactive');

CREATE TABLE IF NOT EXISTS faster.IXLATOServiceRating (
    ServiceRatingID INT NOT NULL PRIMARY KEY,
    ServiceRating VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO faster.IXLATOServiceRating (ServiceRatingID, ServiceRating) VALUES (1, 'Good'), (2, 'Poor');

INSERT IGNORE INTO faster.TLPaymentTerm (PaymentTermID, PaymentTerm) VALUES (1, 'Net 30');

INSERT IGNORE INTO faster.TLTaxCode (TaxCodeID, TaxCode, TaxCodeDesc) VALUES (1, 'EXEMPT', 'Tax exempt');

INSERT IGNORE INTO faster.IXLATOCountry (CountryID, CountryName) VALUES (1, 'United States'), (2, 'Canada');

CREATE TABLE IF NOT EXISTS faster.TLAddressType (
    AddressTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AddressType VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);
INSERT IGNORE INTO faster.TLAddressType (AddressTypeID, AddressType) VALUES (1, 'Billing'), (2, 'Shipping');

CREATE TABLE IF NOT EXISTS faster.TLVendorCategory (
    VendorCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorCategory VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);
INSERT IGNORE INTO faster.TLVendorCategory (VendorCategoryID, VendorCategory) VALUES (1, 'Fuel'), (2, 'Parts'), (3, 'Sublet');

CREATE TABLE IF NOT EXISTS faster.TLDiversityCode (
    DiversityCodeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DiversityCode VARCHAR(20) NOT NULL,
    DiversityCodeDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);
INSERT IGNORE INTO faster.TLDiversityCode (DiversityCodeID, DiversityCode, DiversityCodeDesc)
VALUES (1, 'MBE', 'Minority business'), (2, 'WBE', 'Women business');

CREATE TABLE IF NOT EXISTS faster.TLVendorRole (
    VendorRoleID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorRole VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);
INSERT IGNORE INTO faster.TLVendorRole (VendorRoleID, VendorRole) VALUES (1, 'Sales'), (2, 'Billing');

CREATE TABLE IF NOT EXISTS faster.TLFuel (
    FuelID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Fuel VARCHAR(20) NOT NULL,
    FuelDesc VARCHAR(60) NOT NULL,
    CarbonOutput DECIMAL(18,6) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL
);
INSERT IGNORE INTO faster.TLFuel (FuelID, Fuel, FuelDesc, CarbonOutput) VALUES (1, 'UNL', 'Unleaded', 8.887), (2, 'DSL', 'Diesel', 10.180);

CREATE TABLE IF NOT EXISTS faster.IXLATOProductType (
    ProductTypeID INT NOT NULL PRIMARY KEY,
    ProductType VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO faster.IXLATOProductType (ProductTypeID, ProductType) VALUES (1, 'Fuel'), (2, 'Oil');

-- ---------------------------------------------------------------------------------------------
-- Vendors. Rows that only describe a vendor (categories, diversity codes, addresses, contacts,
-- notes, attachments) go with it on delete; rows that use a vendor (fuel sites, fuels, pumps of
-- sites, purchase orders) refer to it through a declared key, so ForeignKeyInfoList counts them
-- and a vendor in use is not deleted. The vendor's own address is its VendorAddress row without an
-- address type; the rows with a type are its other addresses.

CREATE TABLE Vendors (
    VendorID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorCode VARCHAR(25) NOT NULL,
    VendorName VARCHAR(40) NOT NULL,
    VendorBusinessName VARCHAR(100) NULL,
    FederalTaxID VARCHAR(30) NULL,
    VendorFax VARCHAR(30) NULL,
    VendorPhone VARCHAR(30) NULL,
    VendorWebsite VARCHAR(255) NULL,
    VendorStatusID INT NOT NULL DEFAULT 1,
    ServiceRatingID INT NULL,
    PaymentTermID INT NULL,
    AddressTypeID INT NULL,
    TaxCodeID INT NULL,
    VendorDefaultSubletMarkup DECIMAL(18,4) NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_Vendor_VendorCode (VendorCode)
);

CREATE TABLE VendorCategory (
    VendorID INT NOT NULL,
    VendorCategoryID INT NOT NULL,
    PRIMARY KEY (VendorID, VendorCategoryID)
);

CREATE TABLE VendorDiversityCode (
    VendorID INT NOT NULL,
    DiversityCodeID INT NOT NULL,
    PRIMARY KEY (VendorID, DiversityCodeID)
);

CREATE TABLE VendorAddress (
    VendorAddressID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NOT NULL,
    AddressTypeID INT NULL,
    VendorAddress VARCHAR(255) NULL,
    CountryID INT NULL,
    VendorState VARCHAR(50) NOT NULL DEFAULT '',
    VendorCity VARCHAR(50) NULL,
    VendorZip VARCHAR(20) NULL,
    KEY IX_VendorAddress_VendorID (VendorID)
);

CREATE TABLE VendorContact (
    VendorContactID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NOT NULL,
    ContactFirstName VARCHAR(50) NOT NULL,
    ContactLastName VARCHAR(50) NOT NULL,
    ContactPrimaryPhone VARCHAR(30) NOT NULL,
    ContactAlternatePhone VARCHAR(30) NULL,
    ContactFax VARCHAR(30) NULL,
    ContactEmail VARCHAR(512) NULL,
    ContactStartDate DATETIME NULL,
    ContactEndDate DATETIME NULL,
    KEY IX_VendorContact_VendorID (VendorID)
);

CREATE TABLE VendorContactRole (
    VendorContactID INT NOT NULL,
    VendorRoleID INT NOT NULL,
    PRIMARY KEY (VendorContactID, VendorRoleID)
);

CREATE TABLE VendorNote (
    VendorNoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NOT NULL,
    VendorNoteText TEXT NOT NULL,
    VendorNoteSubject VARCHAR(60) NULL,
    VendorNoteCreatedDate DATETIME NOT NULL,
    VendorNoteModifiedDate DATETIME NOT NULL,
    VendorNoteUserID INT NOT NULL,
    VendorNoteModifiedUserID INT NOT NULL,
    KEY IX_VendorNote_VendorID (VendorID)
);

CREATE TABLE faster.VendorAttachment (
    AttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    FileName VARCHAR(80) NOT NULL,
    FileExtension VARCHAR(10) NOT NULL,
    AttachCategoryID INT NOT NULL,
    Keywords VARCHAR(80) NOT NULL DEFAULT '',
    Description VARCHAR(160) NOT NULL DEFAULT '',
    Image LONGBLOB NULL,
    IsStoredOnFileSystem BOOLEAN NOT NULL DEFAULT 0,
    FileSize BIGINT NOT NULL DEFAULT 0,
    GuidName VARCHAR(36) NULL,
    KEY IX_VendorAttachment_VendorID (VendorID)
);

-- Fuel sites belong to a vendor (the seeded MAIN site to none).
ALTER TABLE VendorFuelSite
    ADD COLUMN CreatedUserID INT NOT NULL DEFAULT 0,
    ADD COLUMN CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ADD CONSTRAINT FK_VendorFuelSite_Vendor FOREIGN KEY (VendorID) REFERENCES Vendors (VendorID);

CREATE TABLE VendorFuelPump (
    VendorFuelPumpID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorFuelSiteID INT NOT NULL,
    FuelPump VARCHAR(50) NOT NULL,
    FuelPumpDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_VendorFuelPump (VendorFuelSiteID, FuelPump),
    CONSTRAINT FK_VendorFuelPump_Site FOREIGN KEY (VendorFuelSiteID) REFERENCES VendorFuelSite (VendorFuelSiteID)
);

CREATE TABLE VendorFuel (
    VendorFuelID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NOT NULL,
    FuelID INT NOT NULL,
    ProductCode VARCHAR(50) NOT NULL DEFAULT '',
    ProductTypeID INT NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_VendorFuel_Vendor FOREIGN KEY (VendorID) REFERENCES Vendors (VendorID)
);

CREATE TABLE VendorFuelSitePump (
    VendorFuelSitePumpID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorFuelSiteID INT NOT NULL,
    VendorFuelPumpID INT NOT NULL,
    VendorFuelID INT NOT NULL,
    VendorID INT NOT NULL,
    PartID INT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_VendorFuelSitePump_Vendor FOREIGN KEY (VendorID) REFERENCES Vendors (VendorID),
    CONSTRAINT FK_VendorFuelSitePump_Site FOREIGN KEY (VendorFuelSiteID) REFERENCES VendorFuelSite (VendorFuelSiteID),
    CONSTRAINT FK_VendorFuelSitePump_Pump FOREIGN KEY (VendorFuelPumpID) REFERENCES VendorFuelPump (VendorFuelPumpID),
    CONSTRAINT FK_VendorFuelSitePump_Fuel FOREIGN KEY (VendorFuelID) REFERENCES VendorFuel (VendorFuelID)
);

-- Costs of a fuel at a site pump; the newest one not obsolete is the current cost.
CREATE TABLE VendorFuelCost (
    VendorFuelCostID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorFuelID INT NOT NULL,
    VendorFuelSitePumpID INT NOT NULL,
    FuelCost DECIMAL(18,4) NOT NULL,
    FuelCostDate DATETIME NOT NULL,
    UnitID INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    CONSTRAINT FK_VendorFuelCost_SitePump FOREIGN KEY (VendorFuelSitePumpID) REFERENCES VendorFuelSitePump (VendorFuelSitePumpID)
);

CREATE TABLE PurchaseOrder (
    PurchaseOrderID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NOT NULL,
    PurchaseOrderNumber VARCHAR(15) NOT NULL,
    PurchaseOrderDesc VARCHAR(60) NULL,
    StartDate DATETIME NOT NULL,
    ExpirationDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_VendorPurchaseOrder (VendorID, PurchaseOrderNumber),
    CONSTRAINT FK_VendorPurchaseOrder_Vendor FOREIGN KEY (VendorID) REFERENCES Vendors (VendorID)
);

-- Budget lines of a purchase order: the part of a budget (accounting.Budget) it is funded from.
CREATE TABLE PurchaseOrderAccount (
    PurchaseOrderAccountID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PurchaseOrderID INT NOT NULL,
    BudgetID INT NOT NULL,
    FundedAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
    Encumbered DECIMAL(18,2) NOT NULL DEFAULT 0,
    Expended DECIMAL(18,2) NOT NULL DEFAULT 0,
    MaxPurchaseLimit DECIMAL(18,2) NOT NULL DEFAULT 0,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_PurchaseOrderAccount (PurchaseOrderID, BudgetID),
    CONSTRAINT FK_PurchaseOrderAccount_PurchaseOrder FOREIGN KEY (PurchaseOrderID) REFERENCES PurchaseOrder (PurchaseOrderID)
);

DELIMITER //

-- The vendor row with the names of its codes, then its categories, then its diversity codes
-- (Vendor.Fetch reads the three result sets in this order).
CREATE PROCEDURE VendorIdentificationGet(IN p_VendorID INT, IN p_VendorCode VARCHAR(25))
BEGIN
    DECLARE v_VendorID INT;
    SELECT VendorID INTO v_VendorID FROM vendor.Vendors
     WHERE (p_VendorID IS NULL OR VendorID = p_VendorID)
       AND (p_VendorCode IS NULL OR VendorCode = p_VendorCode)
     LIMIT 1;

    SELECT v.VendorID, v.VendorCode, v.VendorName, v.VendorBusinessName, v.FederalTaxID, v.VendorFax, v.VendorPhone,
           v.VendorWebsite, v.VendorStatusID, s.VendorStatus, v.ServiceRatingID, r.ServiceRating, v.PaymentTermID,
           p.PaymentTerm, v.TaxCodeID, t.TaxCode, t.TaxCodeDesc, va.VendorAddress, va.CountryID, c.CountryName,
           va.VendorState, va.VendorCity, va.VendorZip, v.SpecialUse1, v.SpecialUse2, v.SpecialUse3, v.SpecialUse4,
           v.VendorDefaultSubletMarkup
      FROM vendor.Vendors v
      LEFT JOIN faster.IXLATOVendorStatus s ON s.VendorStatusID = v.VendorStatusID
      LEFT JOIN faster.IXLATOServiceRating r ON r.ServiceRatingID = v.ServiceRatingID
      LEFT JOIN faster.TLPaymentTerm p ON p.PaymentTermID = v.PaymentTermID
      LEFT JOIN faster.TLTaxCode t ON t.TaxCodeID = v.TaxCodeID
      LEFT JOIN vendor.VendorAddress va ON va.VendorID = v.VendorID AND va.AddressTypeID IS NULL
      LEFT JOIN faster.IXLATOCountry c ON c.CountryID = va.CountryID
     WHERE v.VendorID = v_VendorID;

    SELECT vc.VendorID, vc.VendorCategoryID, c.VendorCategory
      FROM vendor.VendorCategory vc
      JOIN faster.TLVendorCategory c ON c.VendorCategoryID = vc.VendorCategoryID
     WHERE vc.VendorID = v_VendorID
     ORDER BY c.VendorCategory;

    SELECT vd.VendorID, vd.DiversityCodeID, d.DiversityCode
      FROM vendor.VendorDiversityCode vd
      JOIN faster.TLDiversityCode d ON d.DiversityCodeID = vd.DiversityCodeID
     WHERE vd.VendorID = v_VendorID
     ORDER BY d.DiversityCode;
END //

-- A vendor as the vendor info lists read it: with its status, rating, payment term, tax code,
-- country and categories (one comma-separated list).
CREATE OR REPLACE VIEW vendor.vVendorRow AS
    SELECT v.VendorID, v.VendorCode, v.VendorName, v.VendorBusinessName, v.FederalTaxID, v.VendorFax, v.VendorPhone,
           v.VendorWebsite, v.VendorStatusID, s.VendorStatus, v.ServiceRatingID, r.ServiceRating, v.PaymentTermID,
           p.PaymentTerm, v.TaxCodeID, t.TaxCode, t.TaxCodeDesc,
           (SELECT GROUP_CONCAT(c.VendorCategory ORDER BY c.VendorCategory SEPARATOR ', ')
              FROM vendor.VendorCategory vc JOIN faster.TLVendorCategory c ON c.VendorCategoryID = vc.VendorCategoryID
             WHERE vc.VendorID = v.VendorID) AS VendorCategory,
           v.VendorDefaultSubletMarkup, va.VendorAddress, va.VendorState, va.VendorCity, va.VendorZip, co.CountryName
      FROM vendor.Vendors v
      LEFT JOIN faster.IXLATOVendorStatus s ON s.VendorStatusID = v.VendorStatusID
      LEFT JOIN faster.IXLATOServiceRating r ON r.ServiceRatingID = v.ServiceRatingID
      LEFT JOIN faster.TLPaymentTerm p ON p.PaymentTermID = v.PaymentTermID
      LEFT JOIN faster.TLTaxCode t ON t.TaxCodeID = v.TaxCodeID
      LEFT JOIN vendor.VendorAddress va ON va.VendorID = v.VendorID AND va.AddressTypeID IS NULL
      LEFT JOIN faster.IXLATOCountry co ON co.CountryID = va.CountryID //

-- Vendors for the info lists: one (by ID, or by code and name), those of a status, those assigned
-- to a credit card (or, p_IsAssigned = 0, not assigned to it), or all.
CREATE PROCEDURE VendorGet(IN p_VendorID INT, IN p_VendorStatusID INT, IN p_CreditCardID INT, IN p_IsAssigned BOOLEAN,
    IN p_VendorCode VARCHAR(25), IN p_VendorName VARCHAR(40))
BEGIN
    SELECT v.*
      FROM vendor.vVendorRow v
     WHERE (p_VendorID IS NULL OR v.VendorID = p_VendorID)
       AND (p_VendorStatusID IS NULL OR v.VendorStatusID = p_VendorStatusID)
       AND (p_VendorCode IS NULL OR v.VendorCode = p_VendorCode)
       AND (p_VendorName IS NULL OR v.VendorName = p_VendorName)
       AND (p_CreditCardID IS NULL
            OR COALESCE(p_IsAssigned, 1) = EXISTS (SELECT 1 FROM accounting.CreditCardVendor cv
                                                    WHERE cv.CreditCardID = p_CreditCardID AND cv.VendorID = v.VendorID))
     ORDER BY v.VendorCode;
END //

-- A row when another vendor has the code or the name.
CREATE PROCEDURE VendorIsExists(IN p_VendorCode VARCHAR(25), IN p_VendorName VARCHAR(40))
BEGIN
    SELECT VendorID FROM vendor.Vendors
     WHERE VendorCode = p_VendorCode OR VendorName = p_VendorName
     LIMIT 1;
END //

CREATE PROCEDURE VendorInsert(
    IN p_VendorCode VARCHAR(25), IN p_VendorName VARCHAR(40), IN p_VendorBusinessName VARCHAR(100),
    IN p_FederalTaxID VARCHAR(30), IN p_VendorFax VARCHAR(30), IN p_VendorPhone VARCHAR(30), IN p_VendorWebsite VARCHAR(255),
    IN p_VendorStatusID INT, IN p_ServiceRatingID INT, IN p_PaymentTermID INT, IN p_AddressTypeID INT, IN p_TaxCodeID INT,
    IN p_VendorAddress VARCHAR(255), IN p_CountryID INT, IN p_VendorState VARCHAR(50), IN p_VendorCity VARCHAR(50),
    IN p_VendorZip VARCHAR(20), IN p_VendorDefaultSubletMarkup DECIMAL(18,4),
    IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255), IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255),
    OUT p_VendorID INT)
BEGIN
    INSERT INTO vendor.Vendors (VendorCode, VendorName, VendorBusinessName, FederalTaxID, VendorFax, VendorPhone, VendorWebsite,
        VendorStatusID, ServiceRatingID, PaymentTermID, AddressTypeID, TaxCodeID, VendorDefaultSubletMarkup,
        SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_VendorCode, p_VendorName, p_VendorBusinessName, p_FederalTaxID, p_VendorFax, p_VendorPhone, p_VendorWebsite,
        p_VendorStatusID, p_ServiceRatingID, p_PaymentTermID, p_AddressTypeID, p_TaxCodeID, COALESCE(p_VendorDefaultSubletMarkup, 0),
        p_SpecialUse1, p_SpecialUse2, p_SpecialUse3, p_SpecialUse4);
    SET p_VendorID = LAST_INSERT_ID();
    INSERT INTO vendor.VendorAddress (VendorID, VendorAddress, CountryID, VendorState, VendorCity, VendorZip)
    VALUES (p_VendorID, p_VendorAddress, p_CountryID, COALESCE(p_VendorState, ''), p_VendorCity, p_VendorZip);
END //

CREATE PROCEDURE VendorUpdate(
    IN p_VendorCode VARCHAR(25), IN p_VendorName VARCHAR(40), IN p_VendorBusinessName VARCHAR(100),
    IN p_FederalTaxID VARCHAR(30), IN p_VendorFax VARCHAR(30), IN p_VendorPhone VARCHAR(30), IN p_VendorWebsite VARCHAR(255),
    IN p_VendorStatusID INT, IN p_ServiceRatingID INT, IN p_PaymentTermID INT, IN p_AddressTypeID INT, IN p_TaxCodeID INT,
    IN p_VendorAddress VARCHAR(255), IN p_CountryID INT, IN p_VendorState VARCHAR(50), IN p_VendorCity VARCHAR(50),
    IN p_VendorZip VARCHAR(20), IN p_VendorDefaultSubletMarkup DECIMAL(18,4),
    IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255), IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255),
    IN p_VendorID INT)
BEGIN
    UPDATE vendor.Vendors
       SET VendorCode = p_VendorCode, VendorName = p_VendorName, VendorBusinessName = p_VendorBusinessName,
           FederalTaxID = p_FederalTaxID, VendorFax = p_VendorFax, VendorPhone = p_VendorPhone, VendorWebsite = p_VendorWebsite,
           VendorStatusID = p_VendorStatusID, ServiceRatingID = p_ServiceRatingID, PaymentTermID = p_PaymentTermID,
           AddressTypeID = p_AddressTypeID, TaxCodeID = p_TaxCodeID,
           VendorDefaultSubletMarkup = COALESCE(p_VendorDefaultSubletMarkup, 0),
           SpecialUse1 = p_SpecialUse1, SpecialUse2 = p_SpecialUse2, SpecialUse3 = p_SpecialUse3, SpecialUse4 = p_SpecialUse4,
           ModifiedDate = UTC_TIMESTAMP()
     WHERE VendorID = p_VendorID;
    DELETE FROM vendor.VendorAddress WHERE VendorID = p_VendorID AND AddressTypeID IS NULL;
    INSERT INTO vendor.VendorAddress (VendorID, VendorAddress, CountryID, VendorState, VendorCity, VendorZip)
    VALUES (p_VendorID, p_VendorAddress, p_CountryID, COALESCE(p_VendorState, ''), p_VendorCity, p_VendorZip);
END //

-- The vendor with what only describes it.
CREATE PROCEDURE VendorDelete(IN p_VendorID INT)
BEGIN
    DELETE FROM vendor.VendorCategory WHERE VendorID = p_VendorID;
    DELETE FROM vendor.VendorDiversityCode WHERE VendorID = p_VendorID;
    DELETE FROM vendor.VendorAddress WHERE VendorID = p_VendorID;
    DELETE r FROM vendor.VendorContactRole r JOIN vendor.VendorContact c ON c.VendorContactID = r.VendorContactID
     WHERE c.VendorID = p_VendorID;
    DELETE FROM vendor.VendorContact WHERE VendorID = p_VendorID;
    DELETE FROM vendor.VendorNote WHERE VendorID = p_VendorID;
    DELETE FROM faster.VendorAttachment WHERE VendorID = p_VendorID;
    DELETE FROM vendor.Vendors WHERE VendorID = p_VendorID;
END //

CREATE PROCEDURE VendorCategoryInsert(IN p_VendorID INT, IN p_VendorCategoryID INT)
BEGIN
    INSERT INTO vendor.VendorCategory (VendorID, VendorCategoryID) VALUES (p_VendorID, p_VendorCategoryID);
END //

CREATE PROCEDURE VendorCategoryDelete(IN p_VendorID INT, IN p_VendorCategoryID INT)
BEGIN
    DELETE FROM vendor.VendorCategory WHERE VendorID = p_VendorID AND VendorCategoryID = p_VendorCategoryID;
END //

-- The categories of a vendor (VendorCategoryInfoList).
CREATE PROCEDURE VendorCategoryGet(IN p_VendorID INT)
BEGIN
    SELECT vc.VendorID, vc.VendorCategoryID, c.VendorCategory
      FROM vendor.VendorCategory vc
      JOIN faster.TLVendorCategory c ON c.VendorCategoryID = vc.VendorCategoryID
     WHERE vc.VendorID = p_VendorID
     ORDER BY c.VendorCategory;
END //

CREATE PROCEDURE VendorDiversityCodeInsert(IN p_VendorID INT, IN p_DiversityCodeID INT)
BEGIN
    INSERT INTO vendor.VendorDiversityCode (VendorID, DiversityCodeID) VALUES (p_VendorID, p_DiversityCodeID);
END //

CREATE PROCEDURE VendorDiversityCodeDelete(IN p_VendorID INT, IN p_DiversityCodeID INT)
BEGIN
    DELETE FROM vendor.VendorDiversityCode WHERE VendorID = p_VendorID AND DiversityCodeID = p_DiversityCodeID;
END //

-- Addresses: one by ID, or the other addresses of a vendor (not its own, which has no type).
CREATE PROCEDURE VendorAddressGet(IN p_VendorAddressID INT, IN p_VendorID INT)
BEGIN
    SELECT a.VendorAddressID, a.VendorID, a.AddressTypeID, t.AddressType, a.VendorAddress, a.CountryID, c.CountryName,
           a.VendorState, a.VendorCity, a.VendorZip
      FROM vendor.VendorAddress a
      LEFT JOIN faster.TLAddressType t ON t.AddressTypeID = a.AddressTypeID
      LEFT JOIN faster.IXLATOCountry c ON c.CountryID = a.CountryID
     WHERE (p_VendorAddressID IS NULL OR a.VendorAddressID = p_VendorAddressID)
       AND (p_VendorID IS NULL OR (a.VendorID = p_VendorID AND a.AddressTypeID IS NOT NULL))
     ORDER BY a.VendorAddressID;
END //

CREATE PROCEDURE VendorAddressInsert(
    IN p_VendorID INT, IN p_AddressTypeID INT, IN p_VendorAddress VARCHAR(255), IN p_CountryID INT,
    IN p_VendorState VARCHAR(50), IN p_VendorCity VARCHAR(50), IN p_VendorZip VARCHAR(20), OUT p_VendorAddressID INT)
BEGIN
    INSERT INTO vendor.VendorAddress (VendorID, AddressTypeID, VendorAddress, CountryID, VendorState, VendorCity, VendorZip)
    VALUES (p_VendorID, p_AddressTypeID, p_VendorAddress, p_CountryID, COALESCE(p_VendorState, ''), p_VendorCity, p_VendorZip);
    SET p_VendorAddressID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorAddressUpdate(
    IN p_VendorID INT, IN p_AddressTypeID INT, IN p_VendorAddress VARCHAR(255), IN p_CountryID INT,
    IN p_VendorState VARCHAR(50), IN p_VendorCity VARCHAR(50), IN p_VendorZip VARCHAR(20), IN p_VendorAddressID INT)
BEGIN
    UPDATE vendor.VendorAddress
       SET VendorID = p_VendorID, AddressTypeID = p_AddressTypeID, VendorAddress = p_VendorAddress, CountryID = p_CountryID,
           VendorState = COALESCE(p_VendorState, ''), VendorCity = p_VendorCity, VendorZip = p_VendorZip
     WHERE VendorAddressID = p_VendorAddressID;
END //

CREATE PROCEDURE VendorAddressDelete(IN p_VendorAddressID INT)
BEGIN
    DELETE FROM vendor.VendorAddress WHERE VendorAddressID = p_VendorAddressID;
END //

-- A contact, then its roles (VendorContact.Fetch reads both result sets).
CREATE PROCEDURE VendorContactGet(IN p_VendorContactID INT)
BEGIN
    SELECT c.VendorContactID, c.VendorID, c.ContactFirstName, c.ContactLastName, c.ContactPrimaryPhone,
           c.ContactAlternatePhone, c.ContactFax, c.ContactEmail, c.ContactStartDate, c.ContactEndDate,
           (SELECT GROUP_CONCAT(r.VendorRole ORDER BY r.VendorRole SEPARATOR ', ')
              FROM vendor.VendorContactRole cr JOIN faster.TLVendorRole r ON r.VendorRoleID = cr.VendorRoleID
             WHERE cr.VendorContactID = c.VendorContactID) AS VendorRole
      FROM vendor.VendorContact c
     WHERE c.VendorContactID = p_VendorContactID;

    SELECT cr.VendorContactID, cr.VendorRoleID, r.VendorRole
      FROM vendor.VendorContactRole cr
      JOIN faster.TLVendorRole r ON r.VendorRoleID = cr.VendorRoleID
     WHERE cr.VendorContactID = p_VendorContactID
     ORDER BY r.VendorRole;
END //

CREATE PROCEDURE VendorContactGetAllByVendorID(IN p_VendorID INT)
BEGIN
    SELECT c.VendorContactID, c.VendorID, c.ContactFirstName, c.ContactLastName, c.ContactPrimaryPhone,
           c.ContactAlternatePhone, c.ContactFax, c.ContactEmail, c.ContactStartDate, c.ContactEndDate,
           (SELECT GROUP_CONCAT(r.VendorRole ORDER BY r.VendorRole SEPARATOR ', ')
              FROM vendor.VendorContactRole cr JOIN faster.TLVendorRole r ON r.VendorRoleID = cr.VendorRoleID
             WHERE cr.VendorContactID = c.VendorContactID) AS VendorRole
      FROM vendor.VendorContact c
     WHERE c.VendorID = p_VendorID
     ORDER BY c.ContactLastName, c.ContactFirstName;
END //

-- A row when the vendor has a contact of that name.
CREATE PROCEDURE VendorContactIsExists(IN p_VendorID INT, IN p_ContactFirstName VARCHAR(50), IN p_ContactLastName VARCHAR(50))
BEGIN
    SELECT VendorContactID FROM vendor.VendorContact
     WHERE VendorID = p_VendorID AND ContactFirstName = p_ContactFirstName AND ContactLastName = p_ContactLastName
     LIMIT 1;
END //

CREATE PROCEDURE VendorContactInsert(
    IN p_ContactFirstName VARCHAR(50), IN p_ContactLastName VARCHAR(50), IN p_ContactPrimaryPhone VARCHAR(30),
    IN p_ContactAlternatePhone VARCHAR(30), IN p_ContactFax VARCHAR(30), IN p_ContactEmail VARCHAR(512),
    IN p_ContactStartDate DATETIME, IN p_ContactEndDate DATETIME, OUT p_VendorContactID INT, IN p_VendorID INT)
BEGIN
    INSERT INTO vendor.VendorContact (VendorID, ContactFirstName, ContactLastName, ContactPrimaryPhone, ContactAlternatePhone,
        ContactFax, ContactEmail, ContactStartDate, ContactEndDate)
    VALUES (p_VendorID, p_ContactFirstName, p_ContactLastName, p_ContactPrimaryPhone, p_ContactAlternatePhone,
        p_ContactFax, p_ContactEmail, p_ContactStartDate, p_ContactEndDate);
    SET p_VendorContactID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorContactUpdate(
    IN p_ContactFirstName VARCHAR(50), IN p_ContactLastName VARCHAR(50), IN p_ContactPrimaryPhone VARCHAR(30),
    IN p_ContactAlternatePhone VARCHAR(30), IN p_ContactFax VARCHAR(30), IN p_ContactEmail VARCHAR(512),
    IN p_ContactStartDate DATETIME, IN p_ContactEndDate DATETIME, IN p_VendorContactID INT)
BEGIN
    UPDATE vendor.VendorContact
       SET ContactFirstName = p_ContactFirstName, ContactLastName = p_ContactLastName,
           ContactPrimaryPhone = p_ContactPrimaryPhone, ContactAlternatePhone = p_ContactAlternatePhone,
           ContactFax = p_ContactFax, ContactEmail = p_ContactEmail, ContactStartDate = p_ContactStartDate,
           ContactEndDate = p_ContactEndDate
     WHERE VendorContactID = p_VendorContactID;
END //

CREATE PROCEDURE VendorContactDelete(IN p_VendorContactID INT)
BEGIN
    DELETE FROM vendor.VendorContactRole WHERE VendorContactID = p_VendorContactID;
    DELETE FROM vendor.VendorContact WHERE VendorContactID = p_VendorContactID;
END //

CREATE PROCEDURE VendorContactRoleInsert(IN p_VendorContactID INT, IN p_VendorRoleID INT)
BEGIN
    INSERT INTO vendor.VendorContactRole (VendorContactID, VendorRoleID) VALUES (p_VendorContactID, p_VendorRoleID);
END //

CREATE PROCEDURE VendorContactRoleDelete(IN p_VendorContactID INT, IN p_VendorRoleID INT)
BEGIN
    DELETE FROM vendor.VendorContactRole WHERE VendorContactID = p_VendorContactID AND VendorRoleID = p_VendorRoleID;
END //

-- Notes: one by ID or those of a vendor, newest first, with the name of who changed them last.
CREATE PROCEDURE VendorNoteGet(IN p_VendorNoteID INT, IN p_VendorID INT)
BEGIN
    SELECT n.VendorNoteID, n.VendorID, n.VendorNoteText, n.VendorNoteSubject, n.VendorNoteCreatedDate,
           n.VendorNoteModifiedDate, n.VendorNoteUserID, n.VendorNoteModifiedUserID,
           p.FirstName AS ModifiedUserFirstName, p.LastName AS ModifiedUserLastName
      FROM vendor.VendorNote n
      LEFT JOIN security.Users u ON u.UserID = n.VendorNoteModifiedUserID
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
     WHERE (p_VendorNoteID IS NULL OR n.VendorNoteID = p_VendorNoteID)
       AND (p_VendorID IS NULL OR n.VendorID = p_VendorID)
     ORDER BY n.VendorNoteCreatedDate DESC, n.VendorNoteID DESC;
END //

CREATE PROCEDURE VendorNoteInsert(
    IN p_VendorNoteText TEXT, IN p_VendorNoteSubject VARCHAR(60), IN p_VendorNoteModifiedUserID INT,
    IN p_ContextInfo VARCHAR(255), OUT p_VendorNoteModifiedDate DATETIME, OUT p_VendorNoteID INT,
    OUT p_VendorNoteCreatedDate DATETIME, IN p_VendorNoteUserID INT, IN p_VendorID INT)
BEGIN
    SET p_VendorNoteCreatedDate = UTC_TIMESTAMP();
    SET p_VendorNoteModifiedDate = p_VendorNoteCreatedDate;
    INSERT INTO vendor.VendorNote (VendorID, VendorNoteText, VendorNoteSubject, VendorNoteCreatedDate, VendorNoteModifiedDate,
        VendorNoteUserID, VendorNoteModifiedUserID)
    VALUES (p_VendorID, p_VendorNoteText, p_VendorNoteSubject, p_VendorNoteCreatedDate, p_VendorNoteModifiedDate,
        p_VendorNoteUserID, p_VendorNoteModifiedUserID);
    SET p_VendorNoteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorNoteUpdate(
    IN p_VendorNoteText TEXT, IN p_VendorNoteSubject VARCHAR(60), IN p_VendorNoteModifiedUserID INT,
    IN p_ContextInfo VARCHAR(255), OUT p_VendorNoteModifiedDate DATETIME, IN p_VendorNoteID INT)
BEGIN
    SET p_VendorNoteModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.VendorNote
       SET VendorNoteText = p_VendorNoteText, VendorNoteSubject = p_VendorNoteSubject,
           VendorNoteModifiedUserID = p_VendorNoteModifiedUserID, VendorNoteModifiedDate = p_VendorNoteModifiedDate
     WHERE VendorNoteID = p_VendorNoteID;
END //

CREATE PROCEDURE VendorNoteDelete(IN p_VendorNoteID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM vendor.VendorNote WHERE VendorNoteID = p_VendorNoteID;
END //

-- ---------------------------------------------------------------------------------------------
-- Fuel sites, pumps, fuels, their combinations and costs.

CREATE PROCEDURE VendorFuelSiteGet(IN p_VendorFuelSiteID INT, IN p_FuelSite VARCHAR(50), IN p_VendorID INT, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT s.VendorFuelSiteID, s.FuelSite, s.FuelSiteDesc, s.IsObsolete, s.CreatedDate, s.ModifiedDate, s.CreatedUserID,
           s.ModifiedUserID, COALESCE(s.VendorID, 0) AS VendorID, v.VendorCode, v.VendorName
      FROM vendor.VendorFuelSite s
      LEFT JOIN vendor.Vendors v ON v.VendorID = s.VendorID
     WHERE (p_VendorFuelSiteID IS NULL OR s.VendorFuelSiteID = p_VendorFuelSiteID)
       AND (p_FuelSite IS NULL OR s.FuelSite = p_FuelSite)
       AND (p_VendorID IS NULL OR s.VendorID = p_VendorID)
       AND (p_IsObsolete IS NULL OR s.IsObsolete = p_IsObsolete)
     ORDER BY s.FuelSite;
END //

-- The site of that code for the vendor, when there is one.
CREATE PROCEDURE VendorFuelSiteIsExist(IN p_FuelSite VARCHAR(50), IN p_VendorID INT)
BEGIN
    SELECT VendorFuelSiteID FROM vendor.VendorFuelSite WHERE FuelSite = p_FuelSite AND VendorID = p_VendorID;
END //

CREATE PROCEDURE VendorFuelSiteInsert(
    OUT p_VendorFuelSiteID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_FuelSite VARCHAR(50),
    IN p_FuelSiteDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_VendorID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO vendor.VendorFuelSite (VendorID, FuelSite, FuelSiteDesc, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VendorID, p_FuelSite, p_FuelSiteDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_VendorFuelSiteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorFuelSiteUpdate(
    IN p_VendorFuelSiteID INT, IN p_FuelSite VARCHAR(50), IN p_FuelSiteDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_VendorID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.VendorFuelSite
       SET FuelSite = p_FuelSite, FuelSiteDesc = p_FuelSiteDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate, VendorID = p_VendorID
     WHERE VendorFuelSiteID = p_VendorFuelSiteID;
END //

-- Pumps by ID, by site, by the site's vendor, by pump code and site code (the pump of that code at
-- the site of that code), and by obsolete flag.
CREATE PROCEDURE VendorFuelPumpGet(IN p_VendorFuelPumpID INT, IN p_VendorFuelSiteID INT, IN p_VendorID INT,
    IN p_AssetID INT, IN p_IsObsolete BOOLEAN, IN p_FuelPump VARCHAR(50), IN p_FuelSite VARCHAR(50))
BEGIN
    SELECT p.VendorFuelPumpID, p.FuelPump, p.FuelPumpDesc, p.IsObsolete, p.CreatedDate, p.ModifiedDate, p.CreatedUserID,
           p.ModifiedUserID, p.VendorFuelSiteID
      FROM vendor.VendorFuelPump p
      JOIN vendor.VendorFuelSite s ON s.VendorFuelSiteID = p.VendorFuelSiteID
     WHERE (p_VendorFuelPumpID IS NULL OR p.VendorFuelPumpID = p_VendorFuelPumpID)
       AND (p_VendorFuelSiteID IS NULL OR p.VendorFuelSiteID = p_VendorFuelSiteID)
       AND (p_VendorID IS NULL OR s.VendorID = p_VendorID)
       AND (p_FuelPump IS NULL OR p.FuelPump = p_FuelPump)
       AND (p_FuelSite IS NULL OR s.FuelSite = p_FuelSite)
       AND (p_IsObsolete IS NULL OR p.IsObsolete = p_IsObsolete)
     ORDER BY p.FuelPump;
END //

-- The pump of that code at the site, when there is one.
CREATE PROCEDURE VendorFuelPumpIsExist(IN p_FuelPump VARCHAR(50), IN p_VendorFuelSiteID INT)
BEGIN
    SELECT VendorFuelPumpID FROM vendor.VendorFuelPump WHERE FuelPump = p_FuelPump AND VendorFuelSiteID = p_VendorFuelSiteID;
END //

CREATE PROCEDURE VendorFuelPumpInsert(
    OUT p_VendorFuelPumpID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_FuelPump VARCHAR(50),
    IN p_FuelPumpDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_VendorFuelSiteID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO vendor.VendorFuelPump (VendorFuelSiteID, FuelPump, FuelPumpDesc, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VendorFuelSiteID, p_FuelPump, p_FuelPumpDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_VendorFuelPumpID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorFuelPumpUpdate(
    IN p_VendorFuelPumpID INT, IN p_FuelPump VARCHAR(50), IN p_FuelPumpDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_VendorFuelSiteID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.VendorFuelPump
       SET FuelPump = p_FuelPump, FuelPumpDesc = p_FuelPumpDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate, VendorFuelSiteID = p_VendorFuelSiteID
     WHERE VendorFuelPumpID = p_VendorFuelPumpID;
END //

-- Fuels a vendor sells: one by ID, that of a vendor and fuel (the duplicate check), those of a
-- site pump, or all.
CREATE PROCEDURE VendorFuelGet(IN p_VendorFuelID INT, IN p_VendorID INT, IN p_FuelID INT, IN p_VendorFuelSitePumpID INT)
BEGIN
    SELECT f.VendorFuelID, f.VendorID, f.FuelID, t.Fuel, f.ProductCode, f.ProductTypeID, f.IsObsolete, f.CreatedDate,
           f.ModifiedDate, f.CreatedUserID, f.ModifiedUserID
      FROM vendor.VendorFuel f
      JOIN faster.TLFuel t ON t.FuelID = f.FuelID
     WHERE (p_VendorFuelID IS NULL OR f.VendorFuelID = p_VendorFuelID)
       AND (p_VendorID IS NULL OR f.VendorID = p_VendorID)
       AND (p_FuelID IS NULL OR f.FuelID = p_FuelID)
       AND (p_VendorFuelSitePumpID IS NULL OR f.VendorFuelID IN
            (SELECT sp.VendorFuelID FROM vendor.VendorFuelSitePump sp WHERE sp.VendorFuelSitePumpID = p_VendorFuelSitePumpID))
     ORDER BY t.Fuel;
END //

CREATE PROCEDURE VendorFuelInsert(
    OUT p_VendorFuelID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_VendorID INT, IN p_FuelID INT,
    IN p_ProductCode VARCHAR(50), IN p_productTypeID INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO vendor.VendorFuel (VendorID, FuelID, ProductCode, ProductTypeID, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VendorID, p_FuelID, COALESCE(p_ProductCode, ''), COALESCE(p_productTypeID, 0), COALESCE(p_IsObsolete, 0),
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_VendorFuelID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorFuelUpdate(
    IN p_VendorFuelID INT, IN p_VendorID INT, IN p_FuelID INT, IN p_ProductCode VARCHAR(50), IN p_productTypeID INT,
    IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.VendorFuel
       SET VendorID = p_VendorID, FuelID = p_FuelID, ProductCode = COALESCE(p_ProductCode, ''),
           ProductTypeID = COALESCE(p_productTypeID, 0), IsObsolete = COALESCE(p_IsObsolete, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE VendorFuelID = p_VendorFuelID;
END //

-- A site pump by ID, or that of a site, pump and vendor (the duplicate check).
CREATE PROCEDURE VendorFuelSitePumpGet(IN p_VendorFuelSitePumpID INT, IN p_VendorFuelSiteID INT, IN p_VendorFuelPumpID INT,
    IN p_VendorID INT)
BEGIN
    SELECT sp.VendorFuelSitePumpID, sp.VendorFuelSiteID, sp.VendorFuelPumpID, sp.VendorFuelID, sp.VendorID, sp.IsObsolete,
           sp.CreatedDate, sp.ModifiedDate, sp.CreatedUserID, sp.ModifiedUserID, t.FuelDesc,
           COALESCE(pt.PartNumber, '') AS PartNumber, COALESCE(pt.Storeroom, '') AS Storeroom, COALESCE(sp.PartID, 0) AS PartID,
           sp.SpecialUse1, sp.SpecialUse2, sp.SpecialUse3, sp.SpecialUse4
      FROM vendor.VendorFuelSitePump sp
      JOIN vendor.VendorFuel f ON f.VendorFuelID = sp.VendorFuelID
      JOIN faster.TLFuel t ON t.FuelID = f.FuelID
      LEFT JOIN inventory.Part pt ON pt.PartID = sp.PartID
     WHERE (p_VendorFuelSitePumpID IS NULL OR sp.VendorFuelSitePumpID = p_VendorFuelSitePumpID)
       AND (p_VendorFuelSiteID IS NULL OR sp.VendorFuelSiteID = p_VendorFuelSiteID)
       AND (p_VendorFuelPumpID IS NULL OR sp.VendorFuelPumpID = p_VendorFuelPumpID)
       AND (p_VendorID IS NULL OR sp.VendorID = p_VendorID);
END //

CREATE PROCEDURE VendorFuelSitePumpInsert(
    OUT p_VendorFuelSitePumpID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_VendorFuelSiteID INT,
    IN p_VendorFuelPumpID INT, IN p_VendorFuelID INT, IN p_VendorID INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, IN p_PartID INT, IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255),
    IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO vendor.VendorFuelSitePump (VendorFuelSiteID, VendorFuelPumpID, VendorFuelID, VendorID, PartID, IsObsolete,
        SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VendorFuelSiteID, p_VendorFuelPumpID, p_VendorFuelID, p_VendorID, p_PartID, COALESCE(p_IsObsolete, 0),
        p_SpecialUse1, p_SpecialUse2, p_SpecialUse3, p_SpecialUse4, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_VendorFuelSitePumpID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorFuelSitePumpUpdate(
    IN p_VendorFuelSitePumpID INT, IN p_VendorFuelSiteID INT, IN p_VendorFuelPumpID INT, IN p_VendorFuelID INT,
    IN p_VendorID INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_PartID INT,
    IN p_SpecialUse1 VARCHAR(255), IN p_SpecialUse2 VARCHAR(255), IN p_SpecialUse3 VARCHAR(255), IN p_SpecialUse4 VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.VendorFuelSitePump
       SET VendorFuelSiteID = p_VendorFuelSiteID, VendorFuelPumpID = p_VendorFuelPumpID, VendorFuelID = p_VendorFuelID,
           VendorID = p_VendorID, IsObsolete = COALESCE(p_IsObsolete, 0), PartID = p_PartID,
           SpecialUse1 = p_SpecialUse1, SpecialUse2 = p_SpecialUse2, SpecialUse3 = p_SpecialUse3, SpecialUse4 = p_SpecialUse4,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE VendorFuelSitePumpID = p_VendorFuelSitePumpID;
END //

-- Site pumps with their site, pump, fuel, vendor and latest cost (VendorFuelSitePumpInfo):
-- by ID, by site, pump and vendor, by vendor and part, or all. GetRecent gives the latest cost
-- only; without IncludeFuelCostObsolete it skips obsolete costs.
CREATE PROCEDURE VendorFuelSitePumpInfoGet(IN p_VendorFuelSitePumpID INT, IN p_VendorFuelSiteID INT, IN p_VendorFuelPumpID INT,
    IN p_VendorID INT, IN p_PartID INT, IN p_DefaultSort BOOLEAN)
BEGIN
    CALL vendor.VendorFuelSitePumpInfoSelect(p_VendorFuelSitePumpID, p_VendorFuelSiteID, p_VendorFuelPumpID, p_VendorID, p_PartID, 1);
END //

CREATE PROCEDURE VendorFuelSitePumpInfoGetRecent(IN p_VendorFuelSitePumpID INT, IN p_VendorFuelSiteID INT,
    IN p_VendorFuelPumpID INT, IN p_VendorID INT, IN p_IncludeFuelCostObsolete BOOLEAN)
BEGIN
    CALL vendor.VendorFuelSitePumpInfoSelect(p_VendorFuelSitePumpID, p_VendorFuelSiteID, p_VendorFuelPumpID, p_VendorID, NULL,
        COALESCE(p_IncludeFuelCostObsolete, 0));
END //

CREATE PROCEDURE VendorFuelSitePumpInfoSelect(IN p_VendorFuelSitePumpID INT, IN p_VendorFuelSiteID INT, IN p_VendorFuelPumpID INT,
    IN p_VendorID INT, IN p_PartID INT, IN p_IncludeFuelCostObsolete BOOLEAN)
BEGIN
    SELECT sp.VendorFuelSitePumpID, sp.VendorFuelSiteID, sp.VendorFuelPumpID, sp.VendorFuelID, sp.VendorID, sp.IsObsolete,
           sp.CreatedDate, sp.ModifiedDate, sp.CreatedUserID, sp.ModifiedUserID,
           c.VendorFuelCostID, c.FuelCost, c.FuelCostDate, c.IsObsolete AS IsFuelCostObsolete,
           f.FuelID, t.Fuel, t.FuelDesc, s.FuelSite, s.FuelSiteDesc, p.FuelPump, p.FuelPumpDesc, f.ProductCode, f.ProductTypeID,
           pt.ProductType, v.VendorName, v.VendorCode, COALESCE(part.PartNumber, '') AS PartNumber,
           COALESCE(part.Storeroom, '') AS Storeroom, sp.PartID, sp.SpecialUse1, sp.SpecialUse2, sp.SpecialUse3, sp.SpecialUse4
      FROM vendor.VendorFuelSitePump sp
      JOIN vendor.VendorFuelSite s ON s.VendorFuelSiteID = sp.VendorFuelSiteID
      JOIN vendor.VendorFuelPump p ON p.VendorFuelPumpID = sp.VendorFuelPumpID
      JOIN vendor.VendorFuel f ON f.VendorFuelID = sp.VendorFuelID
      JOIN faster.TLFuel t ON t.FuelID = f.FuelID
      JOIN vendor.Vendors v ON v.VendorID = sp.VendorID
      LEFT JOIN faster.IXLATOProductType pt ON pt.ProductTypeID = f.ProductTypeID
      LEFT JOIN inventory.Part part ON part.PartID = sp.PartID
      LEFT JOIN vendor.VendorFuelCost c ON c.VendorFuelCostID =
           (SELECT c2.VendorFuelCostID FROM vendor.VendorFuelCost c2
             WHERE c2.VendorFuelSitePumpID = sp.VendorFuelSitePumpID AND (p_IncludeFuelCostObsolete OR c2.IsObsolete = 0)
             ORDER BY c2.FuelCostDate DESC, c2.VendorFuelCostID DESC LIMIT 1)
     WHERE (p_VendorFuelSitePumpID IS NULL OR sp.VendorFuelSitePumpID = p_VendorFuelSitePumpID)
       AND (p_VendorFuelSiteID IS NULL OR sp.VendorFuelSiteID = p_VendorFuelSiteID)
       AND (p_VendorFuelPumpID IS NULL OR sp.VendorFuelPumpID = p_VendorFuelPumpID)
       AND (p_VendorID IS NULL OR sp.VendorID = p_VendorID)
       AND (p_PartID IS NULL OR sp.PartID = p_PartID)
     ORDER BY v.VendorCode, s.FuelSite, p.FuelPump;
END //

-- Costs: one by ID, those of a fuel code, or all; newest first.
CREATE PROCEDURE VendorFuelCostGet(IN p_VendorFuelCostID INT, IN p_Fuel VARCHAR(20))
BEGIN
    SELECT c.VendorFuelCostID, c.VendorFuelID, c.FuelCost, c.FuelCostDate, c.UnitID, c.VendorFuelSitePumpID, c.IsObsolete,
           c.CreatedDate, c.ModifiedDate, c.CreatedUserID, c.ModifiedUserID, t.Fuel, s.FuelSite, p.FuelPump,
           COALESCE(u.UnitMeasure, '') AS UnitMeasure
      FROM vendor.VendorFuelCost c
      JOIN vendor.VendorFuel f ON f.VendorFuelID = c.VendorFuelID
      JOIN faster.TLFuel t ON t.FuelID = f.FuelID
      JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = c.VendorFuelSitePumpID
      JOIN vendor.VendorFuelSite s ON s.VendorFuelSiteID = sp.VendorFuelSiteID
      JOIN vendor.VendorFuelPump p ON p.VendorFuelPumpID = sp.VendorFuelPumpID
      LEFT JOIN faster.TLUnit u ON u.UnitID = c.UnitID
     WHERE (p_VendorFuelCostID IS NULL OR c.VendorFuelCostID = p_VendorFuelCostID)
       AND (p_Fuel IS NULL OR t.Fuel = p_Fuel)
     ORDER BY c.FuelCostDate DESC, c.VendorFuelCostID DESC;
END //

CREATE PROCEDURE VendorFuelCostUpdate(IN p_VendorFuelCostID INT, IN p_IsObsolete BOOLEAN, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.VendorFuelCost
       SET IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE VendorFuelCostID = p_VendorFuelCostID;
END //

-- ---------------------------------------------------------------------------------------------
-- Vendor purchase orders: one by ID, those of a vendor, or by number (exactly or beginning with
-- it) with what is still available on their budget lines.

CREATE PROCEDURE VendorPurchaseOrderGet(IN p_PurchaseOrderID INT, IN p_VendorID INT, IN p_PurchaseOrderNumber VARCHAR(15),
    IN p_ExactMatchFlag BOOLEAN, IN p_EndDate DATETIME, IN p_LocalEndDate DATETIME)
BEGIN
    SELECT o.PurchaseOrderID, o.StartDate, o.ExpirationDate, o.VendorID, o.PurchaseOrderNumber, o.PurchaseOrderDesc,
           o.CreatedUserID, o.CreatedDate, o.ModifiedUserID, o.ModifiedDate, COALESCE((SELECT SUM(l.FundedAmount - l.Encumbered - l.Expended) FROM vendor.PurchaseOrderAccount l
             WHERE l.PurchaseOrderID = o.PurchaseOrderID AND l.IsObsolete = 0), 0) AS AvailableAmount
      FROM vendor.PurchaseOrder o
     WHERE (p_PurchaseOrderID IS NULL OR o.PurchaseOrderID = p_PurchaseOrderID)
       AND (p_VendorID IS NULL OR o.VendorID = p_VendorID)
       AND (p_PurchaseOrderNumber IS NULL
            OR (COALESCE(p_ExactMatchFlag, 1) AND o.PurchaseOrderNumber = p_PurchaseOrderNumber)
            OR (NOT COALESCE(p_ExactMatchFlag, 1) AND o.PurchaseOrderNumber LIKE CONCAT(p_PurchaseOrderNumber, '%')))
       AND (COALESCE(p_LocalEndDate, p_EndDate) IS NULL OR o.ExpirationDate >= COALESCE(p_LocalEndDate, p_EndDate))
     ORDER BY o.PurchaseOrderNumber;
END //

CREATE PROCEDURE VendorPurchaseOrderInsert(
    IN p_PurchaseOrderNumber VARCHAR(15), IN p_PurchaseOrderDesc VARCHAR(60), IN p_StartDate DATETIME,
    IN p_ExpirationDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, OUT p_PurchaseOrderID INT,
    IN p_VendorID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO vendor.PurchaseOrder (VendorID, PurchaseOrderNumber, PurchaseOrderDesc, StartDate, ExpirationDate,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VendorID, p_PurchaseOrderNumber, p_PurchaseOrderDesc, p_StartDate, p_ExpirationDate,
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_PurchaseOrderID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorPurchaseOrderUpdate(
    IN p_PurchaseOrderNumber VARCHAR(15), IN p_PurchaseOrderDesc VARCHAR(60), IN p_StartDate DATETIME,
    IN p_ExpirationDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_PurchaseOrderID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.PurchaseOrder
       SET PurchaseOrderNumber = p_PurchaseOrderNumber, PurchaseOrderDesc = p_PurchaseOrderDesc, StartDate = p_StartDate,
           ExpirationDate = p_ExpirationDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE PurchaseOrderID = p_PurchaseOrderID;
END //

CREATE PROCEDURE VendorPurchaseOrderDelete(IN p_PurchaseOrderID INT)
BEGIN
    DELETE FROM vendor.PurchaseOrder WHERE PurchaseOrderID = p_PurchaseOrderID;
END //

-- Budget lines: one by ID, that of an order and budget (the duplicate check), or those of an
-- order (the default one, those not obsolete, with money left, of an account or budget status).
CREATE PROCEDURE PurchaseOrderAccountGet(IN p_PurchaseOrderAccountID INT, IN p_PurchaseOrderID INT, IN p_BudgetID INT,
    IN p_IsDefault BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_AvailableAmount BOOLEAN, IN p_AccountStatus VARCHAR(10),
    IN p_BudgetStatus VARCHAR(10))
BEGIN
    SELECT l.PurchaseOrderAccountID, l.IsObsolete, l.BudgetID, y.BudgetYear, a.Number, a.Name, l.PurchaseOrderID,
           l.FundedAmount, l.Encumbered, l.Expended, l.MaxPurchaseLimit, l.IsDefault, l.CreatedDate, l.CreatedUserID,
           l.ModifiedDate, l.ModifiedUserID, b.BudgetStatus, s.AccountStatus
      FROM vendor.PurchaseOrderAccount l
      LEFT JOIN accounting.Budget b ON b.BudgetID = l.BudgetID
      LEFT JOIN accounting.Account a ON a.AccountID = b.AccountID
      LEFT JOIN faster.TLBudgetYear y ON y.BudgetYearID = b.BudgetYearID
      LEFT JOIN faster.TLAccountStatus s ON s.AccountStatusID = a.Status
     WHERE (p_PurchaseOrderAccountID IS NULL OR l.PurchaseOrderAccountID = p_PurchaseOrderAccountID)
       AND (p_PurchaseOrderID IS NULL OR l.PurchaseOrderID = p_PurchaseOrderID)
       AND (p_BudgetID IS NULL OR l.BudgetID = p_BudgetID)
       AND (p_IsDefault IS NULL OR l.IsDefault = p_IsDefault)
       AND (p_IsObsolete IS NULL OR l.IsObsolete = p_IsObsolete)
       AND (NOT COALESCE(p_AvailableAmount, 0) OR l.FundedAmount > l.Encumbered + l.Expended)
       AND (p_AccountStatus IS NULL OR s.AccountStatus = p_AccountStatus)
       AND (p_BudgetStatus IS NULL OR b.BudgetStatus = p_BudgetStatus)
     ORDER BY l.PurchaseOrderAccountID;
END //

CREATE PROCEDURE PurchaseOrderAccountInsert(
    IN p_BudgetID INT, IN p_PurchaseOrderID INT, IN p_FundedAmount DECIMAL(18,2), IN p_Encumbered DECIMAL(18,2),
    IN p_Expended DECIMAL(18,2), IN p_MaxPurchaseLimit DECIMAL(18,2), IN p_IsDefault BOOLEAN, IN p_IsObsolete BOOLEAN,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, OUT p_PurchaseOrderAccountID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO vendor.PurchaseOrderAccount (PurchaseOrderID, BudgetID, FundedAmount, Encumbered, Expended, MaxPurchaseLimit,
        IsDefault, IsObsolete, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_PurchaseOrderID, p_BudgetID, COALESCE(p_FundedAmount, 0), COALESCE(p_Encumbered, 0), COALESCE(p_Expended, 0),
        COALESCE(p_MaxPurchaseLimit, 0), COALESCE(p_IsDefault, 0), COALESCE(p_IsObsolete, 0), COALESCE(p_CreatedUserID, 0),
        p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_PurchaseOrderAccountID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PurchaseOrderAccountUpdate(
    IN p_BudgetID INT, IN p_PurchaseOrderID INT, IN p_FundedAmount DECIMAL(18,2), IN p_Encumbered DECIMAL(18,2),
    IN p_Expended DECIMAL(18,2), IN p_MaxPurchaseLimit DECIMAL(18,2), IN p_IsDefault BOOLEAN, IN p_IsObsolete BOOLEAN,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_PurchaseOrderAccountID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE vendor.PurchaseOrderAccount
       SET BudgetID = p_BudgetID, PurchaseOrderID = p_PurchaseOrderID, FundedAmount = COALESCE(p_FundedAmount, 0),
           Encumbered = COALESCE(p_Encumbered, 0), Expended = COALESCE(p_Expended, 0),
           MaxPurchaseLimit = COALESCE(p_MaxPurchaseLimit, 0), IsDefault = COALESCE(p_IsDefault, 0),
           IsObsolete = COALESCE(p_IsObsolete, 0), ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE PurchaseOrderAccountID = p_PurchaseOrderAccountID;
END //

CREATE PROCEDURE PurchaseOrderAccountDelete(IN p_PurchaseOrderAccountID INT)
BEGIN
    DELETE FROM vendor.PurchaseOrderAccount WHERE PurchaseOrderAccountID = p_PurchaseOrderAccountID;
END //

-- No line of the order stays the default one.
CREATE PROCEDURE ClearDefaultPurchaseOrderBudgetLineItem(IN p_PurchaseOrderID INT, IN p_ModifiedUserID INT)
BEGIN
    UPDATE vendor.PurchaseOrderAccount
       SET IsDefault = 0, ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = UTC_TIMESTAMP()
     WHERE PurchaseOrderID = p_PurchaseOrderID AND IsDefault = 1;
END //

DELIMITER ;

USE faster;

DELIMITER //

-- Attachments: one by ID or those of a vendor (the file itself in Image, or on the file system).
CREATE PROCEDURE VendorAttachmentGet(IN p_AttachmentID INT, IN p_VendorID INT)
BEGIN
    SELECT AttachmentID, VendorID, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID, FileName, FileExtension,
           AttachCategoryID, Keywords, Description, Image, IsStoredOnFileSystem, FileSize, GuidName
      FROM faster.VendorAttachment
     WHERE (p_AttachmentID IS NULL OR AttachmentID = p_AttachmentID)
       AND (p_VendorID IS NULL OR VendorID = p_VendorID)
     ORDER BY AttachmentID;
END //

CREATE PROCEDURE VendorAttachmentInsert(
    IN p_VendorID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_FileName VARCHAR(80),
    IN p_FileExtension VARCHAR(10), IN p_AttachCategoryID INT, IN p_Keywords VARCHAR(80), IN p_Description VARCHAR(160),
    IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN, IN p_FileSize BIGINT, IN p_GuidName VARCHAR(36),
    OUT p_AttachmentID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO faster.VendorAttachment (VendorID, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID, FileName,
        FileExtension, AttachCategoryID, Keywords, Description, Image, IsStoredOnFileSystem, FileSize, GuidName)
    VALUES (p_VendorID, p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0), p_FileName,
        p_FileExtension, p_AttachCategoryID, COALESCE(p_Keywords, ''), COALESCE(p_Description, ''), p_Image,
        COALESCE(p_IsStoredOnFileSystem, 0), COALESCE(p_FileSize, 0), p_GuidName);
    SET p_AttachmentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE VendorAttachmentUpdate(
    IN p_VendorID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_FileName VARCHAR(80),
    IN p_FileExtension VARCHAR(10), IN p_AttachCategoryID INT, IN p_Keywords VARCHAR(80), IN p_Description VARCHAR(160),
    IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN, IN p_FileSize BIGINT, IN p_GuidName VARCHAR(36),
    IN p_AttachmentID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.VendorAttachment
       SET VendorID = p_VendorID, ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           FileName = p_FileName, FileExtension = p_FileExtension, AttachCategoryID = p_AttachCategoryID,
           Keywords = COALESCE(p_Keywords, ''), Description = COALESCE(p_Description, ''), Image = p_Image,
           IsStoredOnFileSystem = COALESCE(p_IsStoredOnFileSystem, 0), FileSize = COALESCE(p_FileSize, 0), GuidName = p_GuidName
     WHERE AttachmentID = p_AttachmentID;
END //

CREATE PROCEDURE VendorAttachmentDelete(IN p_AttachmentID INT)
BEGIN
    DELETE FROM faster.VendorAttachment WHERE AttachmentID = p_AttachmentID;
END //

-- Adds a cost of a fuel at a site pump (FuelCostList.Update).
CREATE PROCEDURE FuelCostInsert(
    IN p_UnitID INT, IN p_VendorFuelID INT, IN p_FuelCost DECIMAL(18,4), IN p_FuelCostDate DATETIME, IN p_CreatedUserID INT,
    IN p_ModifiedUserID INT, OUT p_CreatedDate DATETIME, OUT p_ModifiedDate DATETIME, IN p_VendorFuelSitePumpID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO vendor.VendorFuelCost (VendorFuelID, VendorFuelSitePumpID, FuelCost, FuelCostDate, UnitID, IsObsolete,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_VendorFuelID, p_VendorFuelSitePumpID, p_FuelCost, p_FuelCostDate, p_UnitID, 0,
        COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
END //

DELIMITER ;
