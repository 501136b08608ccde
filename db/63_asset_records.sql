-- Asset sub-records (asset schema): contacts and their roles, engines, transmissions, tires,
-- fuels, custom specs, attachments and parent/child links of an asset, with the code tables they
-- point at, and the faster.* procedures the classes call (002 Asset/, 003 Asset/, 001
-- TableLookup/ for the code tables). The asset row is in 60_asset.sql. Code tables another area
-- shares (units, fuels, attachment categories) are created here only when no earlier file made
-- them (CREATE TABLE IF NOT EXISTS). Keys are declared within the asset schema only: a key into
-- another schema (faster.TL*) would stop db/start from dropping that schema on a reload.

-- ---------------------------------------------------------------------------------------------
-- Code tables (faster schema)
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS TLAssetRole (
    AssetRoleID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetRoleDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLEngine (
    EngineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Engine VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLEngineLocation (
    EngineLocationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    EngineLocation VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLOil (
    OilID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Oil VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLTransmission (
    TransmissionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Transmission VARCHAR(10) NOT NULL,
    TransmissionDesc VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLTransmission_Transmission (Transmission)
);

CREATE TABLE IF NOT EXISTS TLTire (
    TireID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Tire VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLTirePosition (
    TirePositionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TirePosition VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLCustomSpecCategory (
    CustomSpecCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CustomSpecCategory VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLCustomSpecType (
    CustomSpecTypeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CustomSpecType VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- Shared with the other areas' units and fuels.
CREATE TABLE IF NOT EXISTS TLUnit (
    UnitID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UnitMeasure VARCHAR(50) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

INSERT IGNORE INTO TLAssetRole (AssetRoleID, AssetRoleDesc) VALUES (1, 'Driver'), (2, 'Supervisor');
INSERT IGNORE INTO TLEngine (EngineID, Engine) VALUES (1, 'V8 5.0L'), (2, 'Diesel 6.7L');
INSERT IGNORE INTO TLEngineLocation (EngineLocationID, EngineLocation) VALUES (1, 'Front'), (2, 'Rear');
INSERT IGNORE INTO TLOil (OilID, Oil) VALUES (1, '5W-30'), (2, 'ATF');
INSERT IGNORE INTO TLTransmission (TransmissionID, Transmission, TransmissionDesc) VALUES (1, 'AUTO6', 'Automatic 6-speed'), (2, 'MAN5', 'Manual 5-speed');
INSERT IGNORE INTO TLTire (TireID, Tire) VALUES (1, 'LT265/70R17'), (2, 'P225/60R16');
INSERT IGNORE INTO TLTirePosition (TirePositionID, TirePosition) VALUES (1, 'Left front'), (2, 'Right front');
INSERT IGNORE INTO TLCustomSpecCategory (CustomSpecCategoryID, CustomSpecCategory) VALUES (1, 'Body'), (2, 'Electrical');
INSERT IGNORE INTO TLCustomSpecType (CustomSpecTypeID, CustomSpecType) VALUES (1, 'Bed length'), (2, 'Battery');
INSERT IGNORE INTO TLAttachCategory (AttachCategoryID, CategoryName) VALUES (1, 'General'), (2, 'Photo');
INSERT IGNORE INTO TLUnit (UnitID, UnitMeasure) VALUES (3, 'Gallon');

-- ---------------------------------------------------------------------------------------------
-- Sub-record tables (asset schema)
-- ---------------------------------------------------------------------------------------------
USE asset;

-- A person linked to an asset for a period, with e-mail and text preferences; its roles.
CREATE TABLE Contact (
    ContactID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    PersonID INT NOT NULL,
    ContactStartDate DATETIME NULL,
    ContactEndDate DATETIME NULL,
    CanEmailPM BOOLEAN NOT NULL DEFAULT 0,
    CanEmailService BOOLEAN NOT NULL DEFAULT 0,
    CanEmailAlerts BOOLEAN NOT NULL DEFAULT 0,
    CanEmailAppointment BOOLEAN NOT NULL DEFAULT 0,
    CanTextPM BOOLEAN NOT NULL DEFAULT 0,
    CanTextService BOOLEAN NOT NULL DEFAULT 0,
    CanTextAlerts BOOLEAN NOT NULL DEFAULT 0,
    CanTextAppointment BOOLEAN NOT NULL DEFAULT 0,
    KEY IX_Contact_AssetID (AssetID),
    CONSTRAINT FK_Contact_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE ContactRole (
    ContactID INT NOT NULL,
    AssetRoleID INT NOT NULL,
    PRIMARY KEY (ContactID, AssetRoleID),
    CONSTRAINT FK_ContactRole_Contact FOREIGN KEY (ContactID) REFERENCES asset.Contact (ContactID) ON DELETE CASCADE
);

CREATE TABLE Engine (
    AssetEngineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    EngineLocationID INT NULL,
    EngineID INT NOT NULL,
    EngineSerialNumber VARCHAR(25) NOT NULL DEFAULT '',
    OilCapacity DECIMAL(5,2) NOT NULL DEFAULT 0,
    OilID INT NULL,
    OilUnitID INT NULL,
    KEY IX_AssetEngine_AssetID (AssetID),
    CONSTRAINT FK_AssetEngine_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE Transmission (
    AssetTransmissionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    Transmission VARCHAR(10) NOT NULL,
    FluidCapacity DECIMAL(5,2) NOT NULL DEFAULT 0,
    FluidID INT NULL,
    FluidUnitID INT NULL,
    TransmissionSerialNumber VARCHAR(25) NOT NULL DEFAULT '',
    KEY IX_AssetTransmission_AssetID (AssetID),
    CONSTRAINT FK_AssetTransmission_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE Tire (
    AssetTireID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    TirePositionID INT NULL,
    AirPressure INT NULL,
    AirPressureUnitID INT NULL,
    TireID INT NOT NULL,
    TireSerialNumber VARCHAR(25) NULL,
    TreadDepth DECIMAL(8,5) NOT NULL DEFAULT 0,
    KEY IX_AssetTire_AssetID (AssetID),
    CONSTRAINT FK_AssetTire_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

-- The fuels an asset takes: one row per fuel; HistoryQtyReference is the cost-history slot.
CREATE TABLE Fuel (
    AssetID INT NOT NULL,
    FuelID INT NOT NULL,
    FuelCapacity DECIMAL(18,2) NOT NULL DEFAULT 0,
    FuelUnitID INT NULL,
    HistoryQtyReference SMALLINT NULL,
    PRIMARY KEY (AssetID, FuelID),
    CONSTRAINT FK_AssetFuel_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

CREATE TABLE CustomSpec (
    CustomSpecID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    CustomSpecCategoryID INT NOT NULL,
    CustomSpecTypeID INT NOT NULL,
    CustomSpecText VARCHAR(120) NOT NULL,
    CustomSpecNumber VARCHAR(50) NULL,
    CustomSpecDesc VARCHAR(500) NULL,
    CustomSpecQty DECIMAL(8,2) NULL,
    KEY IX_AssetCustomSpec_AssetID (AssetID),
    CONSTRAINT FK_AssetCustomSpec_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

-- Files attached to an asset (the file itself in Image, or on the file system under GuidName).
CREATE TABLE Attachment (
    AttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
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
    KEY IX_AssetAttachment_AssetID (AssetID),
    CONSTRAINT FK_AssetAttachment_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE
);

-- ---------------------------------------------------------------------------------------------
-- Procedures (faster schema)
-- ---------------------------------------------------------------------------------------------
USE faster;

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Contacts and their roles (AssetContact, AssetContactRole(List), AssetContactInfo(List),
-- AssetContactList.MassAssetContactAdd)
-- ---------------------------------------------------------------------------------------------

-- One contact (p_ContactID), or every contact of an asset (p_AssetID, AssetTemplateContactList),
-- with its person and its roles joined in AssetRoleDesc; then those contacts' roles.
CREATE PROCEDURE AssetContactGet(IN p_ContactID INT, IN p_AssetID INT)
BEGIN
    SELECT c.ContactID, c.PersonID, c.AssetID, p.FirstName, p.LastName, p.MiddleInitial, p.PrimaryPhone,
           p.AlternatePhone, p.MobilePhone, p.MobilePhoneCarrierID, p.Fax, p.Email, p.EmployeeNumber, p.TimeZoneID,
           c.CanEmailPM, c.CanEmailService, c.CanEmailAlerts, c.CanEmailAppointment, c.CanTextPM, c.CanTextService,
           c.CanTextAlerts, c.CanTextAppointment, c.ContactStartDate, c.ContactEndDate,
           (SELECT GROUP_CONCAT(r.AssetRoleDesc ORDER BY r.AssetRoleDesc SEPARATOR ', ')
              FROM asset.ContactRole cr JOIN faster.TLAssetRole r ON r.AssetRoleID = cr.AssetRoleID
             WHERE cr.ContactID = c.ContactID) AS AssetRoleDesc
      FROM asset.Contact c
      JOIN faster.Person p ON p.PersonID = c.PersonID
     WHERE (p_ContactID IS NULL OR c.ContactID = p_ContactID)
       AND (p_AssetID IS NULL OR c.AssetID = p_AssetID)
     ORDER BY c.ContactID;

    SELECT cr.ContactID, cr.AssetRoleID, r.AssetRoleDesc
      FROM asset.ContactRole cr
      JOIN asset.Contact c ON c.ContactID = cr.ContactID
      JOIN faster.TLAssetRole r ON r.AssetRoleID = cr.AssetRoleID
     WHERE (p_ContactID IS NULL OR cr.ContactID = p_ContactID)
       AND (p_AssetID IS NULL OR c.AssetID = p_AssetID)
     ORDER BY cr.ContactID, r.AssetRoleDesc;
END //

-- The contacts of an asset with their persons: one row per contact and role (a contact without
-- roles once), or one row per contact with its roles joined when p_Distinct is set; only those
-- not ended when p_CheckEndDate is set; only those holding the role p_DriverRole names, if given.
CREATE PROCEDURE AssetContactGetAllByAssetID(IN p_AssetID INT, IN p_DriverRole VARCHAR(60), IN p_Distinct BOOLEAN,
    IN p_CheckEndDate BOOLEAN)
BEGIN
    SELECT c.ContactID, c.PersonID, c.AssetID, p.FirstName, p.LastName, p.MiddleInitial, p.PrimaryPhone,
           p.AlternatePhone, p.MobilePhone, p.MobilePhoneCarrierID, p.Fax, p.Email, p.EmployeeNumber, p.TimeZoneID,
           c.CanEmailPM, c.CanEmailService, c.CanEmailAlerts, c.CanEmailAppointment, c.CanTextPM, c.CanTextService,
           c.CanTextAlerts, c.CanTextAppointment, c.ContactStartDate, c.ContactEndDate,
           CASE WHEN COALESCE(p_Distinct, 0) = 1
                THEN (SELECT GROUP_CONCAT(r2.AssetRoleDesc ORDER BY r2.AssetRoleDesc SEPARATOR ', ')
                        FROM asset.ContactRole cr2 JOIN faster.TLAssetRole r2 ON r2.AssetRoleID = cr2.AssetRoleID
                       WHERE cr2.ContactID = c.ContactID)
                ELSE r.AssetRoleDesc END AS AssetRoleDesc,
           CASE WHEN COALESCE(p_Distinct, 0) = 1 THEN NULL ELSE cr.AssetRoleID END AS AssetRoleID
      FROM asset.Contact c
      JOIN faster.Person p ON p.PersonID = c.PersonID
      LEFT JOIN asset.ContactRole cr ON cr.ContactID = c.ContactID
      LEFT JOIN faster.TLAssetRole r ON r.AssetRoleID = cr.AssetRoleID
     WHERE c.AssetID = p_AssetID
       AND (COALESCE(p_CheckEndDate, 0) = 0 OR c.ContactEndDate IS NULL OR c.ContactEndDate >= UTC_TIMESTAMP())
       AND (p_DriverRole IS NULL OR p_DriverRole = '' OR EXISTS (
            SELECT 1 FROM asset.ContactRole dcr JOIN faster.TLAssetRole dr ON dr.AssetRoleID = dcr.AssetRoleID
             WHERE dcr.ContactID = c.ContactID AND dr.AssetRoleDesc = p_DriverRole))
       AND (COALESCE(p_Distinct, 0) = 0 OR cr.AssetRoleID IS NULL OR cr.AssetRoleID = (
            SELECT MIN(cr3.AssetRoleID) FROM asset.ContactRole cr3 WHERE cr3.ContactID = c.ContactID))
     ORDER BY p.LastName, p.FirstName, c.ContactID, r.AssetRoleDesc;
END //

-- The contacts of an asset whose period includes now.
CREATE PROCEDURE AssetActiveContactGet(IN p_AssetID INT)
BEGIN
    SELECT c.ContactID, c.PersonID, c.AssetID, p.FirstName, p.LastName, p.MiddleInitial, p.PrimaryPhone,
           p.AlternatePhone, p.MobilePhone, p.MobilePhoneCarrierID, p.Fax, p.Email, p.EmployeeNumber, p.TimeZoneID,
           c.CanEmailPM, c.CanEmailService, c.CanEmailAlerts, c.CanEmailAppointment, c.CanTextPM, c.CanTextService,
           c.CanTextAlerts, c.CanTextAppointment, c.ContactStartDate, c.ContactEndDate,
           (SELECT GROUP_CONCAT(r.AssetRoleDesc ORDER BY r.AssetRoleDesc SEPARATOR ', ')
              FROM asset.ContactRole cr JOIN faster.TLAssetRole r ON r.AssetRoleID = cr.AssetRoleID
             WHERE cr.ContactID = c.ContactID) AS AssetRoleDesc
      FROM asset.Contact c
      JOIN faster.Person p ON p.PersonID = c.PersonID
     WHERE c.AssetID = p_AssetID
       AND (c.ContactStartDate IS NULL OR c.ContactStartDate <= UTC_TIMESTAMP())
       AND (c.ContactEndDate IS NULL OR c.ContactEndDate >= UTC_TIMESTAMP())
     ORDER BY p.LastName, p.FirstName, c.ContactID;
END //

-- The contacts holding a role (all contact roles when no role is given).
CREATE PROCEDURE AssetContactsGet(IN p_AssetRoleID INT)
BEGIN
    SELECT c.AssetID, cr.AssetRoleID, c.ContactID
      FROM asset.Contact c
      JOIN asset.ContactRole cr ON cr.ContactID = c.ContactID
     WHERE p_AssetRoleID IS NULL OR cr.AssetRoleID = p_AssetRoleID
     ORDER BY c.AssetID, c.ContactID;
END //

-- A row when the person is already a contact of the asset from that start date.
CREATE PROCEDURE AssetContactIsExists(IN p_AssetID INT, IN p_PersonID INT, IN p_ContactStartDate DATETIME)
BEGIN
    SELECT ContactID FROM asset.Contact
     WHERE AssetID = p_AssetID AND PersonID = p_PersonID AND ContactStartDate <=> p_ContactStartDate
     LIMIT 1;
END //

CREATE PROCEDURE AssetContactInsert(
    OUT p_ContactID INT, IN p_AssetID INT, IN p_PersonID INT, IN p_ContactStartDate DATETIME, IN p_ContactEndDate DATETIME,
    IN p_CanEmailPM BOOLEAN, IN p_CanEmailService BOOLEAN, IN p_CanEmailAlerts BOOLEAN, IN p_CanEmailAppointment BOOLEAN,
    IN p_CanTextPM BOOLEAN, IN p_CanTextService BOOLEAN, IN p_CanTextAlerts BOOLEAN, IN p_CanTextAppointment BOOLEAN)
BEGIN
    INSERT INTO asset.Contact (AssetID, PersonID, ContactStartDate, ContactEndDate, CanEmailPM, CanEmailService,
        CanEmailAlerts, CanEmailAppointment, CanTextPM, CanTextService, CanTextAlerts, CanTextAppointment)
    VALUES (p_AssetID, p_PersonID, p_ContactStartDate, p_ContactEndDate, COALESCE(p_CanEmailPM, 0),
        COALESCE(p_CanEmailService, 0), COALESCE(p_CanEmailAlerts, 0), COALESCE(p_CanEmailAppointment, 0),
        COALESCE(p_CanTextPM, 0), COALESCE(p_CanTextService, 0), COALESCE(p_CanTextAlerts, 0),
        COALESCE(p_CanTextAppointment, 0));
    SET p_ContactID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AssetContactUpdate(
    IN p_ContactID INT, IN p_PersonID INT, IN p_ContactStartDate DATETIME, IN p_ContactEndDate DATETIME,
    IN p_CanEmailPM BOOLEAN, IN p_CanEmailService BOOLEAN, IN p_CanEmailAlerts BOOLEAN, IN p_CanEmailAppointment BOOLEAN,
    IN p_CanTextPM BOOLEAN, IN p_CanTextService BOOLEAN, IN p_CanTextAlerts BOOLEAN, IN p_CanTextAppointment BOOLEAN)
BEGIN
    UPDATE asset.Contact
       SET PersonID = p_PersonID, ContactStartDate = p_ContactStartDate, ContactEndDate = p_ContactEndDate,
           CanEmailPM = COALESCE(p_CanEmailPM, 0), CanEmailService = COALESCE(p_CanEmailService, 0),
           CanEmailAlerts = COALESCE(p_CanEmailAlerts, 0), CanEmailAppointment = COALESCE(p_CanEmailAppointment, 0),
           CanTextPM = COALESCE(p_CanTextPM, 0), CanTextService = COALESCE(p_CanTextService, 0),
           CanTextAlerts = COALESCE(p_CanTextAlerts, 0), CanTextAppointment = COALESCE(p_CanTextAppointment, 0)
     WHERE ContactID = p_ContactID;
END //

-- The contact goes with its roles; the contact row is the one counted.
CREATE PROCEDURE AssetContactDelete(IN p_ContactID INT)
BEGIN
    DELETE FROM asset.ContactRole WHERE ContactID = p_ContactID;
    DELETE FROM asset.Contact WHERE ContactID = p_ContactID;
END //

-- A row when the contact holds the role.
CREATE PROCEDURE AssetContactRoleGet(IN p_ContactID INT, IN p_AssetRoleID INT)
BEGIN
    SELECT cr.ContactID, cr.AssetRoleID, r.AssetRoleDesc
      FROM asset.ContactRole cr
      JOIN faster.TLAssetRole r ON r.AssetRoleID = cr.AssetRoleID
     WHERE cr.ContactID = p_ContactID AND (p_AssetRoleID IS NULL OR cr.AssetRoleID = p_AssetRoleID);
END //

CREATE PROCEDURE AssetContactRoleInsert(IN p_ContactID INT, IN p_AssetRoleID INT)
BEGIN
    INSERT INTO asset.ContactRole (ContactID, AssetRoleID) VALUES (p_ContactID, p_AssetRoleID);
END //

CREATE PROCEDURE AssetContactRoleDelete(IN p_ContactID INT, IN p_AssetRoleID INT)
BEGIN
    DELETE FROM asset.ContactRole WHERE ContactID = p_ContactID AND AssetRoleID = p_AssetRoleID;
END //

-- One person made a contact of many assets (comma-separated IDs) with the given roles
-- (comma-separated role IDs): the assets of organizations given to a role holding PermissionID
-- that do not already have the person from that start date. Gives back every listed asset,
-- IsUpdatedAsset telling which got the contact.
CREATE PROCEDURE MassAssetContactInsert(
    IN p_MassAssetListIDs TEXT, IN p_AssetRoleID TEXT, IN p_PersonID INT, IN p_ContactStartDate DATETIME,
    IN p_ContactEndDate DATETIME, IN p_CanEmailPM BOOLEAN, IN p_CanEmailService BOOLEAN, IN p_CanEmailAlerts BOOLEAN,
    IN p_CanEmailAppointment BOOLEAN, IN p_CanTextService BOOLEAN, IN p_CanTextAlerts BOOLEAN, IN p_CanTextPM BOOLEAN,
    IN p_CanTextAppointment BOOLEAN, IN PermissionID INT)
BEGIN
    CREATE TEMPORARY TABLE IF NOT EXISTS MassContactUpdated (AssetID INT NOT NULL PRIMARY KEY);
    DELETE FROM MassContactUpdated;
    INSERT INTO MassContactUpdated (AssetID)
    SELECT a.AssetID FROM asset.Asset a
     WHERE FIND_IN_SET(a.AssetID, REPLACE(p_MassAssetListIDs, ' ', '')) > 0
       AND EXISTS (SELECT 1 FROM security.UserOrganization uo
                     JOIN security.RolePermission rp ON rp.RoleID = uo.RoleID AND rp.PermissionID = PermissionID
                    WHERE uo.Organization = a.AssetOrganization)
       AND NOT EXISTS (SELECT 1 FROM asset.Contact c WHERE c.AssetID = a.AssetID AND c.PersonID = p_PersonID
                          AND c.ContactStartDate <=> p_ContactStartDate);

    INSERT INTO asset.Contact (AssetID, PersonID, ContactStartDate, ContactEndDate, CanEmailPM, CanEmailService,
        CanEmailAlerts, CanEmailAppointment, CanTextPM, CanTextService, CanTextAlerts, CanTextAppointment)
    SELECT u.AssetID, p_PersonID, p_ContactStartDate, p_ContactEndDate, COALESCE(p_CanEmailPM, 0),
        COALESCE(p_CanEmailService, 0), COALESCE(p_CanEmailAlerts, 0), COALESCE(p_CanEmailAppointment, 0),
        COALESCE(p_CanTextPM, 0), COALESCE(p_CanTextService, 0), COALESCE(p_CanTextAlerts, 0),
        COALESCE(p_CanTextAppointment, 0)
      FROM MassContactUpdated u;

    INSERT INTO asset.ContactRole (ContactID, AssetRoleID)
    SELECT c.ContactID, r.AssetRoleID
      FROM MassContactUpdated u
      JOIN asset.Contact c ON c.AssetID = u.AssetID AND c.PersonID = p_PersonID AND c.ContactStartDate <=> p_ContactStartDate
      JOIN faster.TLAssetRole r ON FIND_IN_SET(r.AssetRoleID, REPLACE(COALESCE(p_AssetRoleID, ''), ' ', '')) > 0;

    SELECT a.AssetID, a.AssetNumber, a.AssetOrganization, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc,
           a.AssetDepartment, COALESCE(d.DepartmentDesc, '') AS DepartmentDesc, COALESCE(s.MaintShopDesc, '') AS AssetShopDesc,
           a.Year, mk.Make, md.Model, a.Class, COALESCE(cl.ClassDesc, '') AS ClassDesc, a.License, a.ChassisSerialNumber,
           (u.AssetID IS NOT NULL) AS IsUpdatedAsset
      FROM asset.Asset a
      LEFT JOIN MassContactUpdated u ON u.AssetID = a.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
      LEFT JOIN faster.TLMaintShop s ON s.MaintShop = a.AssetShop
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLClass cl ON cl.Class = a.Class
     WHERE FIND_IN_SET(a.AssetID, REPLACE(p_MassAssetListIDs, ' ', '')) > 0
     ORDER BY a.AssetNumber;
    DROP TEMPORARY TABLE MassContactUpdated;
END //

-- ---------------------------------------------------------------------------------------------
-- Code tables of the sub-records (TL* editable, Info and InfoList objects of 001 TableLookup/);
-- kept IF NOT EXISTS, as other areas may share them
-- ---------------------------------------------------------------------------------------------

-- TLAssetRole by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE IF NOT EXISTS TLAssetRoleGet(IN p_AssetRoleID INT, IN p_AssetRoleDesc VARCHAR(60))
BEGIN
    SELECT AssetRoleID, AssetRoleDesc, IsObsolete FROM faster.TLAssetRole
     WHERE (p_AssetRoleID IS NULL OR AssetRoleID = p_AssetRoleID) AND (p_AssetRoleDesc IS NULL OR AssetRoleDesc = p_AssetRoleDesc)
     ORDER BY AssetRoleDesc;
END //

CREATE PROCEDURE IF NOT EXISTS TLAssetRoleInsert(IN p_AssetRoleDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_AssetRoleID INT)
BEGIN
    INSERT INTO faster.TLAssetRole (AssetRoleDesc, IsObsolete) VALUES (p_AssetRoleDesc, COALESCE(p_IsObsolete, 0));
    SET p_AssetRoleID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLAssetRoleUpdate(IN p_AssetRoleDesc VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_AssetRoleID INT)
BEGIN
    UPDATE faster.TLAssetRole SET AssetRoleDesc = p_AssetRoleDesc, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE AssetRoleID = p_AssetRoleID;
END //

CREATE PROCEDURE IF NOT EXISTS TLAssetRoleDelete(IN p_AssetRoleID INT)
BEGIN
    DELETE FROM faster.TLAssetRole WHERE AssetRoleID = p_AssetRoleID;
END //

-- TLEngine by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE IF NOT EXISTS TLEngineGet(IN p_EngineID INT, IN p_Engine VARCHAR(60))
BEGIN
    SELECT EngineID, Engine, IsObsolete FROM faster.TLEngine
     WHERE (p_EngineID IS NULL OR EngineID = p_EngineID) AND (p_Engine IS NULL OR Engine = p_Engine)
     ORDER BY Engine;
END //

CREATE PROCEDURE IF NOT EXISTS TLEngineInsert(IN p_Engine VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_EngineID INT)
BEGIN
    INSERT INTO faster.TLEngine (Engine, IsObsolete) VALUES (p_Engine, COALESCE(p_IsObsolete, 0));
    SET p_EngineID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLEngineUpdate(IN p_Engine VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_EngineID INT)
BEGIN
    UPDATE faster.TLEngine SET Engine = p_Engine, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE EngineID = p_EngineID;
END //

CREATE PROCEDURE IF NOT EXISTS TLEngineDelete(IN p_EngineID INT)
BEGIN
    DELETE FROM faster.TLEngine WHERE EngineID = p_EngineID;
END //

-- TLEngineLocation by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE IF NOT EXISTS TLEngineLocationGet(IN p_EngineLocationID INT, IN p_EngineLocation VARCHAR(60))
BEGIN
    SELECT EngineLocationID, EngineLocation, IsObsolete FROM faster.TLEngineLocation
     WHERE (p_EngineLocationID IS NULL OR EngineLocationID = p_EngineLocationID) AND (p_EngineLocation IS NULL OR EngineLocation = p_EngineLocation)
     ORDER BY EngineLocation;
END //

CREATE PROCEDURE IF NOT EXISTS TLEngineLocationInsert(IN p_EngineLocation VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_EngineLocationID INT)
BEGIN
    INSERT INTO faster.TLEngineLocation (EngineLocation, IsObsolete) VALUES (p_EngineLocation, COALESCE(p_IsObsolete, 0));
    SET p_EngineLocationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLEngineLocationUpdate(IN p_EngineLocation VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_EngineLocationID INT)
BEGIN
    UPDATE faster.TLEngineLocation SET EngineLocation = p_EngineLocation, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE EngineLocationID = p_EngineLocationID;
END //

CREATE PROCEDURE IF NOT EXISTS TLEngineLocationDelete(IN p_EngineLocationID INT)
BEGIN
    DELETE FROM faster.TLEngineLocation WHERE EngineLocationID = p_EngineLocationID;
END //

-- TLOil by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE IF NOT EXISTS TLOilGet(IN p_OilID INT, IN p_Oil VARCHAR(60))
BEGIN
    SELECT OilID, Oil, IsObsolete FROM faster.TLOil
     WHERE (p_OilID IS NULL OR OilID = p_OilID) AND (p_Oil IS NULL OR Oil = p_Oil)
     ORDER BY Oil;
END //

CREATE PROCEDURE IF NOT EXISTS TLOilInsert(IN p_Oil VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_OilID INT)
BEGIN
    INSERT INTO faster.TLOil (Oil, IsObsolete) VALUES (p_Oil, COALESCE(p_IsObsolete, 0));
    SET p_OilID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLOilUpdate(IN p_Oil VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_OilID INT)
BEGIN
    UPDATE faster.TLOil SET Oil = p_Oil, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE OilID = p_OilID;
END //

CREATE PROCEDURE IF NOT EXISTS TLOilDelete(IN p_OilID INT)
BEGIN
    DELETE FROM faster.TLOil WHERE OilID = p_OilID;
END //

-- TLTire by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE IF NOT EXISTS TLTireGet(IN p_TireID INT, IN p_Tire VARCHAR(60))
BEGIN
    SELECT TireID, Tire, IsObsolete FROM faster.TLTire
     WHERE (p_TireID IS NULL OR TireID = p_TireID) AND (p_Tire IS NULL OR Tire = p_Tire)
     ORDER BY Tire;
END //

CREATE PROCEDURE IF NOT EXISTS TLTireInsert(IN p_Tire VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_TireID INT)
BEGIN
    INSERT INTO faster.TLTire (Tire, IsObsolete) VALUES (p_Tire, COALESCE(p_IsObsolete, 0));
    SET p_TireID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLTireUpdate(IN p_Tire VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_TireID INT)
BEGIN
    UPDATE faster.TLTire SET Tire = p_Tire, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE TireID = p_TireID;
END //

CREATE PROCEDURE IF NOT EXISTS TLTireDelete(IN p_TireID INT)
BEGIN
    DELETE FROM faster.TLTire WHERE TireID = p_TireID;
END //

-- TLTirePosition by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE IF NOT EXISTS TLTirePositionGet(IN p_TirePositionID INT, IN p_TirePosition VARCHAR(60))
BEGIN
    SELECT TirePositionID, TirePosition, IsObsolete FROM faster.TLTirePosition
     WHERE (p_TirePositionID IS NULL OR TirePositionID = p_TirePositionID) AND (p_TirePosition IS NULL OR TirePosition = p_TirePosition)
     ORDER BY TirePosition;
END //

CREATE PROCEDURE IF NOT EXISTS TLTirePositionInsert(IN p_TirePosition VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_TirePositionID INT)
BEGIN
    INSERT INTO faster.TLTirePosition (TirePosition, IsObsolete) VALUES (p_TirePosition, COALESCE(p_IsObsolete, 0));
    SET p_TirePositionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLTirePositionUpdate(IN p_TirePosition VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_TirePositionID INT)
BEGIN
    UPDATE faster.TLTirePosition SET TirePosition = p_TirePosition, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE TirePositionID = p_TirePositionID;
END //

CREATE PROCEDURE IF NOT EXISTS TLTirePositionDelete(IN p_TirePositionID INT)
BEGIN
    DELETE FROM faster.TLTirePosition WHERE TirePositionID = p_TirePositionID;
END //

-- TLCustomSpecCategory by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE IF NOT EXISTS TLCustomSpecCategoryGet(IN p_CustomSpecCategoryID INT, IN p_CustomSpecCategory VARCHAR(60))
BEGIN
    SELECT CustomSpecCategoryID, CustomSpecCategory, IsObsolete FROM faster.TLCustomSpecCategory
     WHERE (p_CustomSpecCategoryID IS NULL OR CustomSpecCategoryID = p_CustomSpecCategoryID) AND (p_CustomSpecCategory IS NULL OR CustomSpecCategory = p_CustomSpecCategory)
     ORDER BY CustomSpecCategory;
END //

CREATE PROCEDURE IF NOT EXISTS TLCustomSpecCategoryInsert(IN p_CustomSpecCategory VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_CustomSpecCategoryID INT)
BEGIN
    INSERT INTO faster.TLCustomSpecCategory (CustomSpecCategory, IsObsolete) VALUES (p_CustomSpecCategory, COALESCE(p_IsObsolete, 0));
    SET p_CustomSpecCategoryID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLCustomSpecCategoryUpdate(IN p_CustomSpecCategory VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_CustomSpecCategoryID INT)
BEGIN
    UPDATE faster.TLCustomSpecCategory SET CustomSpecCategory = p_CustomSpecCategory, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE CustomSpecCategoryID = p_CustomSpecCategoryID;
END //

CREATE PROCEDURE IF NOT EXISTS TLCustomSpecCategoryDelete(IN p_CustomSpecCategoryID INT)
BEGIN
    DELETE FROM faster.TLCustomSpecCategory WHERE CustomSpecCategoryID = p_CustomSpecCategoryID;
END //

-- TLCustomSpecType by ID or by name (the duplicate check), only those whose obsolete flag is
-- p_IsObsolete when it is given, or all of them.
CREATE PROCEDURE IF NOT EXISTS TLCustomSpecTypeGet(IN p_CustomSpecTypeID INT, IN p_CustomSpecType VARCHAR(60), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT CustomSpecTypeID, CustomSpecType, IsObsolete FROM faster.TLCustomSpecType
     WHERE (p_CustomSpecTypeID IS NULL OR CustomSpecTypeID = p_CustomSpecTypeID) AND (p_CustomSpecType IS NULL OR CustomSpecType = p_CustomSpecType)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY CustomSpecType;
END //

CREATE PROCEDURE IF NOT EXISTS TLCustomSpecTypeInsert(IN p_CustomSpecType VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_CustomSpecTypeID INT)
BEGIN
    INSERT INTO faster.TLCustomSpecType (CustomSpecType, IsObsolete) VALUES (p_CustomSpecType, COALESCE(p_IsObsolete, 0));
    SET p_CustomSpecTypeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLCustomSpecTypeUpdate(IN p_CustomSpecType VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_CustomSpecTypeID INT)
BEGIN
    UPDATE faster.TLCustomSpecType SET CustomSpecType = p_CustomSpecType, IsObsolete = COALESCE(p_IsObsolete, 0) WHERE CustomSpecTypeID = p_CustomSpecTypeID;
END //

CREATE PROCEDURE IF NOT EXISTS TLCustomSpecTypeDelete(IN p_CustomSpecTypeID INT)
BEGIN
    DELETE FROM faster.TLCustomSpecType WHERE CustomSpecTypeID = p_CustomSpecTypeID;
END //

-- TLTransmission by ID, code or description (the duplicate checks), or all of them.
CREATE PROCEDURE IF NOT EXISTS TLTransmissionGet(IN p_TransmissionID INT, IN p_Transmission VARCHAR(10),
    IN p_TransmissionDesc VARCHAR(60))
BEGIN
    SELECT TransmissionID, Transmission, TransmissionDesc, IsObsolete FROM faster.TLTransmission
     WHERE (p_TransmissionID IS NULL OR TransmissionID = p_TransmissionID)
       AND (p_Transmission IS NULL OR Transmission = p_Transmission)
       AND (p_TransmissionDesc IS NULL OR TransmissionDesc = p_TransmissionDesc)
     ORDER BY Transmission;
END //

CREATE PROCEDURE IF NOT EXISTS TLTransmissionInsert(IN p_Transmission VARCHAR(10), IN p_TransmissionDesc VARCHAR(60),
    IN p_IsObsolete BOOLEAN, OUT p_TransmissionID INT)
BEGIN
    INSERT INTO faster.TLTransmission (Transmission, TransmissionDesc, IsObsolete)
    VALUES (p_Transmission, p_TransmissionDesc, COALESCE(p_IsObsolete, 0));
    SET p_TransmissionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS TLTransmissionUpdate(IN p_Transmission VARCHAR(10), IN p_TransmissionDesc VARCHAR(60),
    IN p_IsObsolete BOOLEAN, IN p_TransmissionID INT)
BEGIN
    UPDATE faster.TLTransmission
       SET Transmission = p_Transmission, TransmissionDesc = p_TransmissionDesc, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE TransmissionID = p_TransmissionID;
END //

CREATE PROCEDURE IF NOT EXISTS TLTransmissionDelete(IN p_TransmissionID INT)
BEGIN
    DELETE FROM faster.TLTransmission WHERE TransmissionID = p_TransmissionID;
END //

-- ---------------------------------------------------------------------------------------------
-- Engines (AssetEngine, AssetEngineList, 003 AssetEngine info)
-- ---------------------------------------------------------------------------------------------

-- One engine by ID, or the engines of an asset, with their code descriptions.
CREATE PROCEDURE AssetEngineGet(IN p_AssetEngineID INT, IN p_AssetID INT)
BEGIN
    SELECT e.AssetEngineID, e.AssetID, e.EngineLocationID, e.EngineID, e.EngineSerialNumber, e.OilCapacity, e.OilID,
           e.OilUnitID, t.Engine, l.EngineLocation, o.Oil, u.UnitMeasure
      FROM asset.Engine e
      JOIN faster.TLEngine t ON t.EngineID = e.EngineID
      LEFT JOIN faster.TLEngineLocation l ON l.EngineLocationID = e.EngineLocationID
      LEFT JOIN faster.TLOil o ON o.OilID = e.OilID
      LEFT JOIN faster.TLUnit u ON u.UnitID = e.OilUnitID
     WHERE (p_AssetEngineID IS NULL OR e.AssetEngineID = p_AssetEngineID)
       AND (p_AssetID IS NULL OR e.AssetID = p_AssetID)
     ORDER BY e.AssetEngineID;
END //

CREATE PROCEDURE AssetEngineGetAllByAssetID(IN p_AssetID INT)
BEGIN
    CALL faster.AssetEngineGet(NULL, p_AssetID);
END //

CREATE PROCEDURE AssetEngineInsert(
    OUT p_AssetEngineID INT, IN p_AssetID INT, IN p_EngineLocationID INT, IN p_EngineID INT,
    IN p_EngineSerialNumber VARCHAR(25), IN p_OilCapacity DECIMAL(5,2), IN p_OilID INT, IN p_OilUnitID INT)
BEGIN
    INSERT INTO asset.Engine (AssetID, EngineLocationID, EngineID, EngineSerialNumber, OilCapacity, OilID, OilUnitID)
    VALUES (p_AssetID, p_EngineLocationID, p_EngineID, COALESCE(p_EngineSerialNumber, ''), COALESCE(p_OilCapacity, 0),
        p_OilID, p_OilUnitID);
    SET p_AssetEngineID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AssetEngineUpdate(
    IN p_AssetEngineID INT, IN p_AssetID INT, IN p_EngineLocationID INT, IN p_EngineID INT,
    IN p_EngineSerialNumber VARCHAR(25), IN p_OilCapacity DECIMAL(5,2), IN p_OilID INT, IN p_OilUnitID INT)
BEGIN
    UPDATE asset.Engine
       SET AssetID = p_AssetID, EngineLocationID = p_EngineLocationID, EngineID = p_EngineID,
           EngineSerialNumber = COALESCE(p_EngineSerialNumber, ''), OilCapacity = COALESCE(p_OilCapacity, 0),
           OilID = p_OilID, OilUnitID = p_OilUnitID
     WHERE AssetEngineID = p_AssetEngineID;
END //

CREATE PROCEDURE AssetEngineDelete(IN p_AssetEngineID INT)
BEGIN
    DELETE FROM asset.Engine WHERE AssetEngineID = p_AssetEngineID;
END //

-- ---------------------------------------------------------------------------------------------
-- Transmissions (AssetTransmission, AssetTransmissionInfo(List))
-- ---------------------------------------------------------------------------------------------

-- One transmission by ID, or those of an asset; the fluid is an oil, its unit a TLUnit.
CREATE PROCEDURE AssetTransmissionGet(IN p_AssetTransmissionID INT, IN p_AssetID INT)
BEGIN
    SELECT t.AssetTransmissionID, t.Transmission, t.AssetID, t.FluidCapacity, t.FluidID, t.FluidUnitID,
           t.TransmissionSerialNumber, tl.TransmissionDesc, o.Oil AS Fluid, u.UnitMeasure
      FROM asset.Transmission t
      LEFT JOIN faster.TLTransmission tl ON tl.Transmission = t.Transmission
      LEFT JOIN faster.TLOil o ON o.OilID = t.FluidID
      LEFT JOIN faster.TLUnit u ON u.UnitID = t.FluidUnitID
     WHERE (p_AssetTransmissionID IS NULL OR t.AssetTransmissionID = p_AssetTransmissionID)
       AND (p_AssetID IS NULL OR t.AssetID = p_AssetID)
     ORDER BY t.AssetTransmissionID;
END //

CREATE PROCEDURE AssetTransmissionGetAllByAssetID(IN p_AssetID INT)
BEGIN
    CALL faster.AssetTransmissionGet(NULL, p_AssetID);
END //

CREATE PROCEDURE AssetTransmissionIsExists(IN p_AssetTransmissionID INT)
BEGIN
    SELECT AssetTransmissionID FROM asset.Transmission WHERE AssetTransmissionID = p_AssetTransmissionID;
END //

CREATE PROCEDURE AssetTransmissionInsert(
    OUT p_AssetTransmissionID INT, IN p_Transmission VARCHAR(10), IN p_AssetID INT, IN p_FluidCapacity DECIMAL(5,2),
    IN p_FluidID INT, IN p_FluidUnitID INT, IN p_TransmissionSerialNumber VARCHAR(25))
BEGIN
    INSERT INTO asset.Transmission (AssetID, Transmission, FluidCapacity, FluidID, FluidUnitID, TransmissionSerialNumber)
    VALUES (p_AssetID, p_Transmission, COALESCE(p_FluidCapacity, 0), p_FluidID, p_FluidUnitID,
        COALESCE(p_TransmissionSerialNumber, ''));
    SET p_AssetTransmissionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AssetTransmissionUpdate(
    IN p_AssetTransmissionID INT, IN p_Transmission VARCHAR(10), IN p_AssetID INT, IN p_FluidCapacity DECIMAL(5,2),
    IN p_FluidID INT, IN p_FluidUnitID INT, IN p_TransmissionSerialNumber VARCHAR(25))
BEGIN
    UPDATE asset.Transmission
       SET Transmission = p_Transmission, AssetID = p_AssetID, FluidCapacity = COALESCE(p_FluidCapacity, 0),
           FluidID = p_FluidID, FluidUnitID = p_FluidUnitID, TransmissionSerialNumber = COALESCE(p_TransmissionSerialNumber, '')
     WHERE AssetTransmissionID = p_AssetTransmissionID;
END //

CREATE PROCEDURE AssetTransmissionDelete(IN p_AssetTransmissionID INT)
BEGIN
    DELETE FROM asset.Transmission WHERE AssetTransmissionID = p_AssetTransmissionID;
END //

-- ---------------------------------------------------------------------------------------------
-- Tires (AssetTire, AssetTireInfo(List))
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE AssetTireGet(IN p_AssetTireID INT, IN p_AssetID INT)
BEGIN
    SELECT t.AssetTireID, t.TirePositionID, t.AssetID, t.AirPressure, t.AirPressureUnitID, t.TireID, t.TireSerialNumber,
           t.TreadDepth, p.TirePosition, u.UnitMeasure, tl.Tire
      FROM asset.Tire t
      JOIN faster.TLTire tl ON tl.TireID = t.TireID
      LEFT JOIN faster.TLTirePosition p ON p.TirePositionID = t.TirePositionID
      LEFT JOIN faster.TLUnit u ON u.UnitID = t.AirPressureUnitID
     WHERE (p_AssetTireID IS NULL OR t.AssetTireID = p_AssetTireID)
       AND (p_AssetID IS NULL OR t.AssetID = p_AssetID)
     ORDER BY t.AssetTireID;
END //

CREATE PROCEDURE AssetTireGetAllByAssetID(IN p_AssetID INT)
BEGIN
    CALL faster.AssetTireGet(NULL, p_AssetID);
END //

CREATE PROCEDURE AssetTireIsExists(IN p_AssetTireID INT)
BEGIN
    SELECT AssetTireID FROM asset.Tire WHERE AssetTireID = p_AssetTireID;
END //

CREATE PROCEDURE AssetTireInsert(
    OUT p_AssetTireID INT, IN p_TirePositionID INT, IN p_AssetID INT, IN p_AirPressure INT, IN p_AirPressureUnitID INT,
    IN p_TireID INT, IN p_TireSerialNumber VARCHAR(25), IN p_TreadDepth DECIMAL(8,5))
BEGIN
    INSERT INTO asset.Tire (AssetID, TirePositionID, AirPressure, AirPressureUnitID, TireID, TireSerialNumber, TreadDepth)
    VALUES (p_AssetID, p_TirePositionID, p_AirPressure, p_AirPressureUnitID, p_TireID, p_TireSerialNumber,
        COALESCE(p_TreadDepth, 0));
    SET p_AssetTireID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AssetTireUpdate(
    IN p_AssetTireID INT, IN p_TirePositionID INT, IN p_AssetID INT, IN p_AirPressure INT, IN p_AirPressureUnitID INT,
    IN p_TireID INT, IN p_TireSerialNumber VARCHAR(25), IN p_TreadDepth DECIMAL(8,5))
BEGIN
    UPDATE asset.Tire
       SET TirePositionID = p_TirePositionID, AssetID = p_AssetID, AirPressure = p_AirPressure,
           AirPressureUnitID = p_AirPressureUnitID, TireID = p_TireID, TireSerialNumber = p_TireSerialNumber,
           TreadDepth = COALESCE(p_TreadDepth, 0)
     WHERE AssetTireID = p_AssetTireID;
END //

CREATE PROCEDURE AssetTireDelete(IN p_AssetTireID INT)
BEGIN
    DELETE FROM asset.Tire WHERE AssetTireID = p_AssetTireID;
END //

-- ---------------------------------------------------------------------------------------------
-- Fuels (AssetFuel, AssetFuelInfo(List)): keyed by asset and fuel
-- ---------------------------------------------------------------------------------------------

-- The fuels of an asset, the assets taking a fuel, or one asset's fuel; with a history slot
-- given, the asset's fuel holding that slot (the duplicate check).
CREATE PROCEDURE AssetFuelGet(IN p_AssetID INT, IN p_FuelID INT, IN p_HistoryQtyReference SMALLINT)
BEGIN
    SELECT af.AssetID, af.FuelID, af.FuelCapacity, af.FuelUnitID, af.HistoryQtyReference, f.FuelDesc, u.UnitMeasure
      FROM asset.Fuel af
      JOIN faster.TLFuel f ON f.FuelID = af.FuelID
      LEFT JOIN faster.TLUnit u ON u.UnitID = af.FuelUnitID
     WHERE (p_AssetID IS NULL OR af.AssetID = p_AssetID)
       AND (p_HistoryQtyReference IS NULL AND (p_FuelID IS NULL OR af.FuelID = p_FuelID)
            OR p_HistoryQtyReference IS NOT NULL AND (af.FuelID = p_FuelID OR af.HistoryQtyReference = p_HistoryQtyReference))
     ORDER BY af.AssetID, f.FuelDesc;
END //

CREATE PROCEDURE AssetFuelInsert(IN p_AssetID INT, IN p_FuelID INT, IN p_FuelCapacity DECIMAL(18,2), IN p_FuelUnitID INT,
    IN p_HistoryQtyReference SMALLINT)
BEGIN
    INSERT INTO asset.Fuel (AssetID, FuelID, FuelCapacity, FuelUnitID, HistoryQtyReference)
    VALUES (p_AssetID, p_FuelID, COALESCE(p_FuelCapacity, 0), p_FuelUnitID, p_HistoryQtyReference);
END //

-- The row of the original fuel and of the original asset when one is given, moved to the asset
-- and fuel sent.
CREATE PROCEDURE AssetFuelUpdate(IN p_AssetID INT, IN p_FuelID INT, IN p_FuelCapacity DECIMAL(18,2), IN p_FuelUnitID INT,
    IN p_HistoryQtyReference SMALLINT, IN p_OriginalFuelID INT, IN p_OriginalAssetID INT)
BEGIN
    UPDATE asset.Fuel
       SET AssetID = p_AssetID, FuelID = p_FuelID, FuelCapacity = COALESCE(p_FuelCapacity, 0),
           FuelUnitID = p_FuelUnitID,
           HistoryQtyReference = p_HistoryQtyReference
     WHERE AssetID = COALESCE(p_OriginalAssetID, p_AssetID) AND FuelID = p_OriginalFuelID;
END //

CREATE PROCEDURE AssetFuelDelete(IN p_AssetID INT, IN p_FuelID INT)
BEGIN
    DELETE FROM asset.Fuel WHERE AssetID = p_AssetID AND FuelID = p_FuelID;
END //

-- ---------------------------------------------------------------------------------------------
-- Custom specs (AssetCustomSpec, 003 AssetCustomSpec info and lists)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE AssetCustomSpecGet(IN p_CustomSpecID INT)
BEGIN
    SELECT s.CustomSpecID, s.AssetID, s.CustomSpecCategoryID, s.CustomSpecTypeID, s.CustomSpecText, s.CustomSpecNumber,
           s.CustomSpecDesc, s.CustomSpecQty, c.CustomSpecCategory, t.CustomSpecType
      FROM asset.CustomSpec s
      JOIN faster.TLCustomSpecCategory c ON c.CustomSpecCategoryID = s.CustomSpecCategoryID
      JOIN faster.TLCustomSpecType t ON t.CustomSpecTypeID = s.CustomSpecTypeID
     WHERE s.CustomSpecID = p_CustomSpecID;
END //

CREATE PROCEDURE AssetCustomSpecGetAll()
BEGIN
    SELECT s.CustomSpecID, s.AssetID, s.CustomSpecCategoryID, s.CustomSpecTypeID, s.CustomSpecText, s.CustomSpecNumber,
           s.CustomSpecDesc, s.CustomSpecQty, c.CustomSpecCategory, t.CustomSpecType
      FROM asset.CustomSpec s
      JOIN faster.TLCustomSpecCategory c ON c.CustomSpecCategoryID = s.CustomSpecCategoryID
      JOIN faster.TLCustomSpecType t ON t.CustomSpecTypeID = s.CustomSpecTypeID
     ORDER BY s.AssetID, c.CustomSpecCategory, t.CustomSpecType;
END //

CREATE PROCEDURE AssetCustomSpecGetAllByAssetID(IN p_AssetID INT)
BEGIN
    SELECT s.CustomSpecID, s.AssetID, s.CustomSpecCategoryID, s.CustomSpecTypeID, s.CustomSpecText, s.CustomSpecNumber,
           s.CustomSpecDesc, s.CustomSpecQty, c.CustomSpecCategory, t.CustomSpecType
      FROM asset.CustomSpec s
      JOIN faster.TLCustomSpecCategory c ON c.CustomSpecCategoryID = s.CustomSpecCategoryID
      JOIN faster.TLCustomSpecType t ON t.CustomSpecTypeID = s.CustomSpecTypeID
     WHERE s.AssetID = p_AssetID
     ORDER BY c.CustomSpecCategory, t.CustomSpecType;
END //

CREATE PROCEDURE AssetCustomSpecGetAllByCategory(IN p_AssetID INT, IN p_CustomSpecCategory VARCHAR(60))
BEGIN
    SELECT s.CustomSpecID, s.AssetID, s.CustomSpecCategoryID, s.CustomSpecTypeID, s.CustomSpecText, s.CustomSpecNumber,
           s.CustomSpecDesc, s.CustomSpecQty, c.CustomSpecCategory, t.CustomSpecType
      FROM asset.CustomSpec s
      JOIN faster.TLCustomSpecCategory c ON c.CustomSpecCategoryID = s.CustomSpecCategoryID
      JOIN faster.TLCustomSpecType t ON t.CustomSpecTypeID = s.CustomSpecTypeID
     WHERE s.AssetID = p_AssetID AND c.CustomSpecCategory = p_CustomSpecCategory
     ORDER BY t.CustomSpecType;
END //

CREATE PROCEDURE AssetCustomSpecInsert(
    OUT p_CustomSpecID INT, IN p_AssetID INT, IN p_CustomSpecCategoryID INT, IN p_CustomSpecTypeID INT,
    IN p_CustomSpecText VARCHAR(120), IN p_CustomSpecNumber VARCHAR(50), IN p_CustomSpecDesc VARCHAR(500),
    IN p_CustomSpecQty DECIMAL(8,2), IN p_CustomSpecType VARCHAR(60))
BEGIN
    INSERT INTO asset.CustomSpec (AssetID, CustomSpecCategoryID, CustomSpecTypeID, CustomSpecText, CustomSpecNumber,
        CustomSpecDesc, CustomSpecQty)
    VALUES (p_AssetID, p_CustomSpecCategoryID, p_CustomSpecTypeID, p_CustomSpecText, p_CustomSpecNumber, p_CustomSpecDesc,
        p_CustomSpecQty);
    SET p_CustomSpecID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AssetCustomSpecUpdate(
    IN p_CustomSpecID INT, IN p_AssetID INT, IN p_CustomSpecCategoryID INT, IN p_CustomSpecTypeID INT,
    IN p_CustomSpecText VARCHAR(120), IN p_CustomSpecNumber VARCHAR(50), IN p_CustomSpecDesc VARCHAR(500),
    IN p_CustomSpecQty DECIMAL(8,2), IN p_CustomSpecType VARCHAR(60))
BEGIN
    UPDATE asset.CustomSpec
       SET AssetID = p_AssetID, CustomSpecCategoryID = p_CustomSpecCategoryID, CustomSpecTypeID = p_CustomSpecTypeID,
           CustomSpecText = p_CustomSpecText, CustomSpecNumber = p_CustomSpecNumber, CustomSpecDesc = p_CustomSpecDesc,
           CustomSpecQty = p_CustomSpecQty
     WHERE CustomSpecID = p_CustomSpecID;
END //

CREATE PROCEDURE AssetCustomSpecDelete(IN p_CustomSpecID INT)
BEGIN
    DELETE FROM asset.CustomSpec WHERE CustomSpecID = p_CustomSpecID;
END //

-- ---------------------------------------------------------------------------------------------
-- Attachments (AssetAttachment(List), AssetAttachmentInfo(List)): one by ID or those of an asset
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE AssetAttachmentGet(IN p_AttachmentID INT, IN p_AssetID INT)
BEGIN
    SELECT AttachmentID, AssetID, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID, FileName, FileExtension,
           AttachCategoryID, Keywords, Description, Image, IsStoredOnFileSystem, FileSize, GuidName
      FROM asset.Attachment
     WHERE (p_AttachmentID IS NULL OR AttachmentID = p_AttachmentID)
       AND (p_AssetID IS NULL OR AssetID = p_AssetID)
     ORDER BY AttachmentID;
END //

CREATE PROCEDURE AssetAttachmentInsert(
    IN p_AssetID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_FileName VARCHAR(80),
    IN p_FileExtension VARCHAR(10), IN p_AttachCategoryID INT, IN p_Keywords VARCHAR(80), IN p_Description VARCHAR(160),
    IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN, IN p_FileSize BIGINT, IN p_GuidName VARCHAR(36),
    OUT p_AttachmentID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO asset.Attachment (AssetID, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID, FileName,
        FileExtension, AttachCategoryID, Keywords, Description, Image, IsStoredOnFileSystem, FileSize, GuidName)
    VALUES (p_AssetID, p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0), p_FileName,
        p_FileExtension, p_AttachCategoryID, COALESCE(p_Keywords, ''), COALESCE(p_Description, ''), p_Image,
        COALESCE(p_IsStoredOnFileSystem, 0), COALESCE(p_FileSize, 0), p_GuidName);
    SET p_AttachmentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AssetAttachmentUpdate(
    IN p_AssetID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_FileName VARCHAR(80),
    IN p_FileExtension VARCHAR(10), IN p_AttachCategoryID INT, IN p_Keywords VARCHAR(80), IN p_Description VARCHAR(160),
    IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN, IN p_FileSize BIGINT, IN p_GuidName VARCHAR(36),
    IN p_AttachmentID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.Attachment
       SET AssetID = p_AssetID, ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           FileName = p_FileName, FileExtension = p_FileExtension, AttachCategoryID = p_AttachCategoryID,
           Keywords = COALESCE(p_Keywords, ''), Description = COALESCE(p_Description, ''), Image = p_Image,
           IsStoredOnFileSystem = COALESCE(p_IsStoredOnFileSystem, 0), FileSize = COALESCE(p_FileSize, 0),
           GuidName = p_GuidName
     WHERE AttachmentID = p_AttachmentID;
END //

CREATE PROCEDURE AssetAttachmentDelete(IN p_AttachmentID INT)
BEGIN
    DELETE FROM asset.Attachment WHERE AttachmentID = p_AttachmentID;
END //

DELIMITER ;

USE webapi;

DELIMITER //

-- Stamps the asset as modified by the user (Asset.UpdateAssetModifiedDateAndUserID, after a custom
-- spec is saved), unless another file made it.
CREATE PROCEDURE IF NOT EXISTS AssetModifiedDateUserIDUpdate(IN p_AssetID INT, IN p_ModifiedUserID INT, IN p_CustomSpecID INT)
BEGIN
    UPDATE asset.Asset
       SET ModifiedDate = UTC_TIMESTAMP(), ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE AssetID = COALESCE(p_AssetID, (SELECT AssetID FROM asset.CustomSpec WHERE CustomSpecID = p_CustomSpecID));
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Parent/child links (AssetParent, AssetParentChild, 003 AssetParentInfo, AssetParentChildInfo(List),
-- AssetParentChildFamilyInfoList): one link row per child asset, its parent and link status
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS TLLinkStatus (
    LinkStatusID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LinkStatus VARCHAR(60) NOT NULL
);
INSERT IGNORE INTO TLLinkStatus (LinkStatusID, LinkStatus) VALUES (1, 'Attached'), (2, 'Detached');

USE asset;

-- A child without a parent recorded keeps its row with ParentAssetID NULL.
CREATE TABLE AssetParentChild (
    ChildAssetID INT NOT NULL PRIMARY KEY,
    ParentAssetID INT NULL,
    LinkStatusID INT NULL,
    KEY IX_AssetParentChild_ParentAssetID (ParentAssetID),
    CONSTRAINT FK_AssetParentChild_Child FOREIGN KEY (ChildAssetID) REFERENCES asset.Asset (AssetID) ON DELETE CASCADE,
    CONSTRAINT FK_AssetParentChild_Parent FOREIGN KEY (ParentAssetID) REFERENCES asset.Asset (AssetID) ON DELETE SET NULL
);

-- An asset's details as the link procedures give them, for the asset on either side of a link.
CREATE OR REPLACE VIEW vLinkedAsset AS
SELECT a.AssetID, a.AssetNumber, a.AssetOrganization, o.OrganizationDesc, a.Year, a.MakeID, mk.Make,
       a.ModelID, md.Model, a.Class, c.ClassDesc, aq.AcquireCapitalizedCost
  FROM asset.Asset a
  LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
  LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
  LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
  LEFT JOIN faster.TLClass c ON c.Class = a.Class
  LEFT JOIN asset.Acquire aq ON aq.AssetID = a.AssetID;

USE faster;

DELIMITER //

-- The link of a child with the child asset's details (AssetID is the child).
CREATE PROCEDURE AssetParentChildGet(IN p_AssetID INT)
BEGIN
    SELECT a.*, l.ParentAssetID, l.ChildAssetID, l.LinkStatusID, ls.LinkStatus
      FROM asset.AssetParentChild l
      JOIN asset.vLinkedAsset a ON a.AssetID = l.ChildAssetID
      LEFT JOIN faster.TLLinkStatus ls ON ls.LinkStatusID = l.LinkStatusID
     WHERE l.ChildAssetID = p_AssetID;
END //

-- The children of a parent asset, each with the child's details.
CREATE PROCEDURE AssetParentChildGetAllByAssetID(IN p_AssetID INT)
BEGIN
    SELECT a.*, l.ParentAssetID, l.ChildAssetID, l.LinkStatusID, ls.LinkStatus
      FROM asset.AssetParentChild l
      JOIN asset.vLinkedAsset a ON a.AssetID = l.ChildAssetID
      LEFT JOIN faster.TLLinkStatus ls ON ls.LinkStatusID = l.LinkStatusID
     WHERE l.ParentAssetID = p_AssetID
     ORDER BY a.AssetNumber;
END //

-- The link of a child with the parent asset's details (AssetID is the parent).
CREATE PROCEDURE AssetParentGetByChildAssetID(IN p_ChildAssetID INT)
BEGIN
    SELECT a.*, l.ParentAssetID, l.ChildAssetID, l.LinkStatusID, ls.LinkStatus
      FROM asset.AssetParentChild l
      JOIN asset.vLinkedAsset a ON a.AssetID = l.ParentAssetID
      LEFT JOIN faster.TLLinkStatus ls ON ls.LinkStatusID = l.LinkStatusID
     WHERE l.ChildAssetID = p_ChildAssetID;
END //

-- The family of an asset: its parent (the parent's details), then its children (theirs).
CREATE PROCEDURE AssetParentChildFamilyGetAllByAssetID(IN p_AssetID INT)
BEGIN
    SELECT a.*, l.ParentAssetID, l.ChildAssetID, l.LinkStatusID, ls.LinkStatus
      FROM asset.AssetParentChild l
      JOIN asset.vLinkedAsset a ON a.AssetID = CASE WHEN l.ChildAssetID = p_AssetID THEN l.ParentAssetID ELSE l.ChildAssetID END
      LEFT JOIN faster.TLLinkStatus ls ON ls.LinkStatusID = l.LinkStatusID
     WHERE l.ChildAssetID = p_AssetID OR l.ParentAssetID = p_AssetID
     ORDER BY l.ChildAssetID = p_AssetID DESC, a.AssetNumber;
END //

-- The parent of an asset (NULL when its link records none; no row when it has no link).
CREATE PROCEDURE AssetParentIsExists(IN p_AssetID INT)
BEGIN
    SELECT ParentAssetID FROM asset.AssetParentChild WHERE ChildAssetID = p_AssetID;
END //

CREATE PROCEDURE AssetParentChildInsert(IN p_ParentAssetID INT, IN p_LinkStatusID INT, IN p_ChildAssetID INT)
BEGIN
    INSERT INTO asset.AssetParentChild (ChildAssetID, ParentAssetID, LinkStatusID)
    VALUES (p_ChildAssetID, p_ParentAssetID, p_LinkStatusID);
END //

-- AssetParent.DataPortal_Insert: the same link, from the parent's side.
CREATE PROCEDURE AssetParentInsert(IN p_ParentAssetID INT, IN p_ChildAssetID INT, IN p_LinkStatusID INT)
BEGIN
    INSERT INTO asset.AssetParentChild (ChildAssetID, ParentAssetID, LinkStatusID)
    VALUES (p_ChildAssetID, p_ParentAssetID, p_LinkStatusID);
END //

CREATE PROCEDURE AssetParentChildUpdate(IN p_ParentAssetID INT, IN p_LinkStatusID INT, IN p_AssetID INT)
BEGIN
    UPDATE asset.AssetParentChild
       SET ParentAssetID = p_ParentAssetID, LinkStatusID = p_LinkStatusID
     WHERE ChildAssetID = p_AssetID;
END //

CREATE PROCEDURE AssetParentChildDelete(IN p_ChildAssetID INT)
BEGIN
    DELETE FROM asset.AssetParentChild WHERE ChildAssetID = p_ChildAssetID;
END //

DELIMITER ;
