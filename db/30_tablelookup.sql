-- Code tables and people the sign-in path reads (faster schema): time zones, persons, and the
-- organization / storeroom / maintenance shop codes a user is assigned to.

USE faster;

CREATE TABLE IXLATOTimeZone (
    TimeZoneID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    KeyName VARCHAR(100) NOT NULL,
    DisplayName VARCHAR(255) NOT NULL,
    StandardName VARCHAR(100) NOT NULL,
    DaylightName VARCHAR(100) NOT NULL,
    ShortName VARCHAR(20) NOT NULL,
    BaseUtcOffset DECIMAL(5,2) NOT NULL DEFAULT 0,
    SupportsDaylightSaving BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_IXLATOTimeZone_KeyName (KeyName)
);

CREATE TABLE Person (
    PersonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FirstName VARCHAR(100) NOT NULL,
    MiddleInitial VARCHAR(10) NULL,
    LastName VARCHAR(100) NOT NULL,
    PrimaryPhone VARCHAR(50) NULL,
    AlternatePhone VARCHAR(50) NULL,
    MobilePhone VARCHAR(50) NULL,
    MobilePhoneCarrierID INT NULL,
    Fax VARCHAR(50) NULL,
    Email VARCHAR(255) NULL,
    EmployerName VARCHAR(100) NULL,
    EmployeeNumber VARCHAR(50) NULL,
    VendorEmployeeNumber VARCHAR(50) NULL,
    EmployeeTitle VARCHAR(100) NOT NULL DEFAULT '',
    TimeZoneID INT NOT NULL DEFAULT 1,
    PersonAddress VARCHAR(255) NULL,
    PersonCity VARCHAR(100) NULL,
    StateID INT NULL,
    CountryID INT NULL,
    PersonZip VARCHAR(20) NULL,
    IsActiveDirectoryPerson BOOLEAN NOT NULL DEFAULT 0,
    IsUsingAuthenticationProvider BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreateDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE TLOrganization (
    Organization VARCHAR(50) NOT NULL PRIMARY KEY,
    OrganizationDesc VARCHAR(255) NOT NULL,
    IsIncludeMarkup BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE TLStoreroom (
    StoreroomID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Storeroom VARCHAR(50) NOT NULL,
    StoreroomDesc VARCHAR(255) NOT NULL,
    DefaultMarkup DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsOutsourced BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    NapaCustomerNumber VARCHAR(50) NULL,
    NapaStoreNumber VARCHAR(50) NULL,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_TLStoreroom_Storeroom (Storeroom)
);

CREATE TABLE TLMaintShop (
    MaintShopID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MaintShop VARCHAR(50) NOT NULL,
    MaintShopDesc VARCHAR(255) NOT NULL,
    TimeZoneID INT NOT NULL DEFAULT 1,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    SpecialUse1 VARCHAR(255) NULL,
    SpecialUse2 VARCHAR(255) NULL,
    SpecialUse3 VARCHAR(255) NULL,
    SpecialUse4 VARCHAR(255) NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_TLMaintShop_MaintShop (MaintShop)
);

DELIMITER //

-- One zone by ID or key name, or all of them.
CREATE PROCEDURE IXLATOTimeZoneGet(IN p_TimeZoneID INT, IN p_KeyName VARCHAR(100))
BEGIN
    SELECT TimeZoneID, BaseUtcOffset, DaylightName, DisplayName, KeyName, StandardName, ShortName, SupportsDaylightSaving
      FROM faster.IXLATOTimeZone
     WHERE (p_TimeZoneID IS NULL OR TimeZoneID = p_TimeZoneID)
       AND (p_KeyName IS NULL OR KeyName = p_KeyName)
     ORDER BY BaseUtcOffset, DisplayName;
END //

-- Persons by ID, name (exact or part), employee numbers, user, e-mail or city/state; the user
-- columns come from the person's user, if any.
CREATE PROCEDURE PersonGet(
    IN p_PersonID INT, IN p_PersonName VARCHAR(255), IN p_IsExact BOOLEAN, IN p_FirstName VARCHAR(100),
    IN p_LastName VARCHAR(100), IN p_EmployeeNumber VARCHAR(50), IN p_VendorEmployeeNumber VARCHAR(50),
    IN p_UserID INT, IN p_Email VARCHAR(255), IN p_IsActiveDirectoryPerson BOOLEAN, IN p_IsNonMappedPerson BOOLEAN,
    IN p_IsForFuelerID BOOLEAN, IN p_City VARCHAR(100), IN p_State VARCHAR(100))
BEGIN
    SELECT p.PersonID, p.FirstName, p.MiddleInitial, p.LastName, p.PrimaryPhone, p.AlternatePhone, p.Fax, p.Email,
           p.EmployerName, p.EmployeeNumber, p.EmployeeTitle, p.TimeZoneID, tz.KeyName, tz.DisplayName,
           p.PersonAddress, p.CountryID, p.StateID, p.PersonCity, p.PersonZip, p.VendorEmployeeNumber,
           COALESCE(u.IsSystemUser, FALSE) AS IsSystemUser, p.IsActiveDirectoryPerson, p.IsUsingAuthenticationProvider,
           p.MobilePhone, p.MobilePhoneCarrierID, u.UserID, u.UserName, u.IsWebApiUser, u.IsAuthProviderUserJustCreated
      FROM faster.Person p
      LEFT JOIN faster.IXLATOTimeZone tz ON tz.TimeZoneID = p.TimeZoneID
      LEFT JOIN security.Users u ON u.PersonID = p.PersonID
     WHERE (p_PersonID IS NULL OR p.PersonID = p_PersonID)
       AND (p_PersonName IS NULL OR p_PersonName = ''
            OR (COALESCE(p_IsExact, 0) = 1 AND (CONCAT(p.FirstName, ' ', p.LastName) = p_PersonName
                OR CONCAT(p.FirstName, ' ', p.MiddleInitial, ' ', p.LastName) = p_PersonName))
            OR (COALESCE(p_IsExact, 0) = 0 AND (CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', p_PersonName, '%')
                OR CONCAT(p.FirstName, ' ', p.MiddleInitial, ' ', p.LastName) LIKE CONCAT('%', p_PersonName, '%'))))
       AND (p_FirstName IS NULL OR p.FirstName = p_FirstName)
       AND (p_LastName IS NULL OR p.LastName = p_LastName)
       AND (p_EmployeeNumber IS NULL OR p_EmployeeNumber = '' OR p.EmployeeNumber = p_EmployeeNumber)
       AND (p_VendorEmployeeNumber IS NULL OR p_VendorEmployeeNumber = '' OR p.VendorEmployeeNumber = p_VendorEmployeeNumber)
       AND (p_UserID IS NULL OR u.UserID = p_UserID)
       AND (p_Email IS NULL OR p_Email = '' OR p.Email = p_Email)
       AND (p_IsActiveDirectoryPerson IS NULL OR p.IsActiveDirectoryPerson = p_IsActiveDirectoryPerson)
       AND (COALESCE(p_IsNonMappedPerson, 0) = 0 OR u.UserID IS NULL)
       AND (p_City IS NULL OR p_City = '' OR p.PersonCity = p_City)
       AND (p_State IS NULL OR p_State = '' OR p.StateID = p_State)
     ORDER BY p.LastName, p.FirstName;
END //

DELIMITER ;

-- KeyName is the time zone id the runtime resolves (IANA ids under Mono on Linux).
INSERT INTO IXLATOTimeZone (TimeZoneID, KeyName, DisplayName, StandardName, DaylightName, ShortName, BaseUtcOffset, SupportsDaylightSaving) VALUES
    (1, 'UTC', '(UTC) Coordinated Universal Time', 'Coordinated Universal Time', 'Coordinated Universal Time', 'UTC', 0, 0),
    (2, 'America/New_York', '(UTC-05:00) Eastern Time (US & Canada)', 'Eastern Standard Time', 'Eastern Daylight Time', 'ET', -5, 1),
    (3, 'America/Chicago', '(UTC-06:00) Central Time (US & Canada)', 'Central Standard Time', 'Central Daylight Time', 'CT', -6, 1),
    (4, 'America/Denver', '(UTC-07:00) Mountain Time (US & Canada)', 'Mountain Standard Time', 'Mountain Daylight Time', 'MT', -7, 1),
    (5, 'America/Los_Angeles', '(UTC-08:00) Pacific Time (US & Canada)', 'Pacific Standard Time', 'Pacific Daylight Time', 'PT', -8, 1);

-- The first user's person.
INSERT INTO Person (PersonID, FirstName, LastName, Email, EmployeeNumber, EmployeeTitle, TimeZoneID, CreatedUserID, ModifiedUserID)
VALUES (1, 'System', 'Administrator', 'admin@localhost', 'ADMIN', 'Administrator', 1, 1, 1);

INSERT INTO TLOrganization (Organization, OrganizationDesc) VALUES ('MAIN', 'Main organization');
INSERT INTO TLStoreroom (StoreroomID, Storeroom, StoreroomDesc) VALUES (1, 'MAIN', 'Main storeroom');
INSERT INTO TLMaintShop (MaintShopID, MaintShop, MaintShopDesc, TimeZoneID) VALUES (1, 'MAIN', 'Main shop', 1);
