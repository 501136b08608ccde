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

-- Persons by ID, name (exact or part), employee numbers, title, user, e-mail or city/state; the
-- user columns come from the person's user, if any.
CREATE PROCEDURE PersonGet(
    IN p_PersonID INT, IN p_PersonName VARCHAR(255), IN p_IsExact BOOLEAN, IN p_FirstName VARCHAR(100),
    IN p_LastName VARCHAR(100), IN p_EmployeeNumber VARCHAR(50), IN p_VendorEmployeeNumber VARCHAR(50),
    IN p_UserID INT, IN p_Email VARCHAR(255), IN p_IsActiveDirectoryPerson BOOLEAN, IN p_IsNonMappedPerson BOOLEAN,
    IN p_IsForFuelerID BOOLEAN, IN p_City VARCHAR(100), IN p_State VARCHAR(100), IN p_EmployeeTitle VARCHAR(100))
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
       AND (p_EmployeeTitle IS NULL OR p_EmployeeTitle = '' OR p.EmployeeTitle = p_EmployeeTitle)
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

INSERT INTO TLOrganization (Organization, OrganizationDesc) VALUES ('MN', 'Main organization');
INSERT INTO TLStoreroom (StoreroomID, Storeroom, StoreroomDesc) VALUES (1, 'MSR', 'Main storeroom');
INSERT INTO TLMaintShop (MaintShopID, MaintShop, MaintShopDesc, TimeZoneID) VALUES (1, 'MN', 'Main shop', 1);

-- ---------------------------------------------------------------------------------------------
-- Code tables kept through the TL* editable, Info and InfoList objects (TableLookup/): acquire
-- types, maintenance shops with their time zone and hours, organizations keyed by code,
-- technicians with their repair categories, persons and their notification assignments; the
-- foreign-key catalogue the deletes count references through (Security/ForeignKeyInfoList) and
-- the in-use checks of TLTable (TableLookup/Lookup.cs).

ALTER TABLE TLMaintShop
    ADD COLUMN ProductivityPercentage DECIMAL(5,2) NOT NULL DEFAULT 0,
    ADD COLUMN ApprovalThresholdAmount DECIMAL(9,2) NOT NULL DEFAULT 0,
    ADD COLUMN AppointmentDefaultDuration INT NOT NULL DEFAULT 0,
    ADD COLUMN IncludeHolidays BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN AllowAfterHoursDropOff BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN IsAllHoursMonday BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN IsAllHoursTuesday BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN IsAllHoursWednesday BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN IsAllHoursThursday BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN IsAllHoursFriday BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN IsAllHoursSaturday BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN IsAllHoursSunday BOOLEAN NOT NULL DEFAULT 0,
    ADD COLUMN MonStartTime DATETIME NULL, ADD COLUMN MonEndTime DATETIME NULL,
    ADD COLUMN TueStartTime DATETIME NULL, ADD COLUMN TueEndTime DATETIME NULL,
    ADD COLUMN WedStartTime DATETIME NULL, ADD COLUMN WedEndTime DATETIME NULL,
    ADD COLUMN ThuStartTime DATETIME NULL, ADD COLUMN ThuEndTime DATETIME NULL,
    ADD COLUMN FriStartTime DATETIME NULL, ADD COLUMN FriEndTime DATETIME NULL,
    ADD COLUMN SatStartTime DATETIME NULL, ADD COLUMN SatEndTime DATETIME NULL,
    ADD COLUMN SunStartTime DATETIME NULL, ADD COLUMN SunEndTime DATETIME NULL,
    ADD COLUMN ShopDefaultSubletMarkup DECIMAL(18,4) NOT NULL DEFAULT 0,
    ADD COLUMN AppointmentCapacity INT NULL,
    ADD COLUMN IsAutoApproveAppointment BOOLEAN NOT NULL DEFAULT 0;

CREATE TABLE TLAcquireType (
    AcquireTypeID INT NOT NULL PRIMARY KEY,
    AcquireType VARCHAR(60) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLAcquireType_AcquireType (AcquireType)
);

CREATE TABLE IXLATORepairCategory (
    RepairCategoryID INT NOT NULL PRIMARY KEY,
    Category VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS TLLaborRate (
    LaborRateID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LaborRateDesc VARCHAR(60) NOT NULL,
    StandardRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    OvertimeMultiplier DECIMAL(18,4) NOT NULL DEFAULT 1,
    IndirectRate DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLLaborShift (
    LaborShiftID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LaborShiftDesc VARCHAR(60) NOT NULL,
    LaborShiftStartTime DATETIME NOT NULL,
    LaborShiftEndTime DATETIME NOT NULL,
    IsLaborShiftMon BOOLEAN NOT NULL DEFAULT 1, IsLaborShiftTue BOOLEAN NOT NULL DEFAULT 1,
    IsLaborShiftWed BOOLEAN NOT NULL DEFAULT 1, IsLaborShiftThu BOOLEAN NOT NULL DEFAULT 1,
    IsLaborShiftFri BOOLEAN NOT NULL DEFAULT 1, IsLaborShiftSat BOOLEAN NOT NULL DEFAULT 0,
    IsLaborShiftSun BOOLEAN NOT NULL DEFAULT 0,
    IsLaborShiftChargeOverTime BOOLEAN NOT NULL DEFAULT 0,
    IsLaborShiftPromptOverTime BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

-- One technician per person.
CREATE TABLE TLTechnician (
    TechnicianID INT NOT NULL PRIMARY KEY,
    PersonID INT NOT NULL,
    MaintShopID INT NOT NULL,
    LaborRateID INT NOT NULL,
    LaborShiftID INT NOT NULL,
    RoleID INT NOT NULL DEFAULT 0,
    PINCode VARCHAR(4) NULL,
    PreviousRepairID INT NULL,
    PreviousDocumentID INT NULL,
    TechnicianThumbnail LONGBLOB NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLTechnician_PersonID (PersonID),
    CONSTRAINT FK_TLTechnician_Person FOREIGN KEY (PersonID) REFERENCES Person (PersonID),
    CONSTRAINT FK_TLTechnician_MaintShop FOREIGN KEY (MaintShopID) REFERENCES TLMaintShop (MaintShopID),
    CONSTRAINT FK_TLTechnician_LaborRate FOREIGN KEY (LaborRateID) REFERENCES TLLaborRate (LaborRateID),
    CONSTRAINT FK_TLTechnician_LaborShift FOREIGN KEY (LaborShiftID) REFERENCES TLLaborShift (LaborShiftID)
);

CREATE TABLE TLTechnicianRepairCategory (
    TechnicianRepairCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TechnicianID INT NOT NULL,
    RepairCategoryID INT NOT NULL,
    IsAssigned BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_TLTechnicianRepairCategory (TechnicianID, RepairCategoryID),
    CONSTRAINT FK_TLTechnicianRepairCategory_Technician FOREIGN KEY (TechnicianID) REFERENCES TLTechnician (TechnicianID),
    CONSTRAINT FK_TLTechnicianRepairCategory_Category FOREIGN KEY (RepairCategoryID) REFERENCES IXLATORepairCategory (RepairCategoryID)
);

CREATE TABLE PersonNotificationSettings (
    PersonNotificationSettingsID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PersonID INT NOT NULL,
    CONSTRAINT FK_PersonNotificationSettings_Person FOREIGN KEY (PersonID) REFERENCES Person (PersonID)
);

CREATE TABLE PersonNotificationAssignment (
    PersonNotificationAssignmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PersonNotificationSettingsID INT NOT NULL,
    PersonID INT NOT NULL,
    NotificationCategoryID INT NOT NULL,
    ReferenceID VARCHAR(50) NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    CONSTRAINT FK_PersonNotificationAssignment_Settings FOREIGN KEY (PersonNotificationSettingsID) REFERENCES PersonNotificationSettings (PersonNotificationSettingsID)
);

DELIMITER //

-- The tables and columns that refer to a key column (declared foreign keys of the application's
-- databases), as ForeignKeyInfoList counts references through them. The list names the column
-- p_ForeignKey, ForeignKeyInfo p_ColumnName: either one is the same column name.
CREATE PROCEDURE ForeignKeyGet(IN p_ForeignKey VARCHAR(128), IN p_ColumnName VARCHAR(128))
BEGIN
    DECLARE v_Column VARCHAR(128) DEFAULT COALESCE(p_ForeignKey, p_ColumnName);

    SELECT k.COLUMN_NAME AS Column_Name, CONCAT(k.TABLE_SCHEMA, '.', k.TABLE_NAME) AS Table_Name
      FROM information_schema.KEY_COLUMN_USAGE k
     WHERE k.REFERENCED_TABLE_NAME IS NOT NULL
       AND k.REFERENCED_COLUMN_NAME = v_Column
       AND k.COLUMN_NAME = v_Column
     ORDER BY k.TABLE_SCHEMA, k.TABLE_NAME;
END //

-- Acquire types by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE TLAcquireTypeGet(IN p_AcquireTypeID INT, IN p_AcquireType VARCHAR(60))
BEGIN
    SELECT AcquireTypeID, AcquireType, IsObsolete
      FROM faster.TLAcquireType
     WHERE (p_AcquireTypeID IS NULL OR AcquireTypeID = p_AcquireTypeID)
       AND (p_AcquireType IS NULL OR AcquireType = p_AcquireType)
     ORDER BY AcquireType;
END //

CREATE PROCEDURE TLAcquireTypeInsert(IN p_AcquireType VARCHAR(60), IN p_IsObsolete BOOLEAN, OUT p_AcquireTypeID INT)
BEGIN
    SET p_AcquireTypeID = (SELECT COALESCE(MAX(AcquireTypeID), 0) + 1 FROM faster.TLAcquireType);
    INSERT INTO faster.TLAcquireType (AcquireTypeID, AcquireType, IsObsolete)
    VALUES (p_AcquireTypeID, p_AcquireType, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLAcquireTypeUpdate(IN p_AcquireType VARCHAR(60), IN p_IsObsolete BOOLEAN, IN p_AcquireTypeID INT)
BEGIN
    UPDATE faster.TLAcquireType SET AcquireType = p_AcquireType, IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE AcquireTypeID = p_AcquireTypeID;
END //

CREATE PROCEDURE TLAcquireTypeDelete(IN p_AcquireTypeID INT)
BEGIN
    DELETE FROM faster.TLAcquireType WHERE AcquireTypeID = p_AcquireTypeID;
END //

-- Maintenance shops by ID, code or description (the duplicate checks), with the key name of
-- their time zone; or all of them, or those a technician works in.
CREATE PROCEDURE TLMaintShopGet(
    IN p_MaintShopID INT, IN p_MaintShop VARCHAR(50), IN p_MaintShopDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_IsFromWorkOrder BOOLEAN, IN p_IsFromTechnicianDirect BOOLEAN, IN p_TechnicianID INT)
BEGIN
    SELECT m.MaintShopID, m.MaintShop, m.MaintShopDesc, m.ProductivityPercentage, m.ApprovalThresholdAmount, m.IsObsolete,
           m.AppointmentDefaultDuration, m.IncludeHolidays, m.AllowAfterHoursDropOff,
           m.IsAllHoursMonday, m.IsAllHoursTuesday, m.IsAllHoursWednesday, m.IsAllHoursThursday, m.IsAllHoursFriday,
           m.IsAllHoursSaturday, m.IsAllHoursSunday, m.TimeZoneID, tz.KeyName,
           m.MonStartTime, m.MonEndTime, m.TueStartTime, m.TueEndTime, m.WedStartTime, m.WedEndTime,
           m.ThuStartTime, m.ThuEndTime, m.FriStartTime, m.FriEndTime, m.SatStartTime, m.SatEndTime,
           m.SunStartTime, m.SunEndTime, m.ShopDefaultSubletMarkup,
           m.SpecialUse1, m.SpecialUse2, m.SpecialUse3, m.SpecialUse4, m.AppointmentCapacity, m.IsAutoApproveAppointment
      FROM faster.TLMaintShop m
      JOIN faster.IXLATOTimeZone tz ON tz.TimeZoneID = m.TimeZoneID
     WHERE (p_MaintShopID IS NULL OR m.MaintShopID = p_MaintShopID)
       AND (p_MaintShop IS NULL OR m.MaintShop = p_MaintShop)
       AND (p_MaintShopDesc IS NULL OR m.MaintShopDesc = p_MaintShopDesc)
       AND (p_IsObsolete IS NULL OR m.IsObsolete = p_IsObsolete)
       AND (p_TechnicianID IS NULL
            OR m.MaintShopID IN (SELECT t.MaintShopID FROM faster.TLTechnician t WHERE t.TechnicianID = p_TechnicianID))
     ORDER BY m.MaintShop;
END //

-- The ID of the shop with that description (TLMaintShopInfo.GetMaintshopID); no row when none has it.
CREATE PROCEDURE TLMaintShopIDGet(IN p_MaintShopDesc VARCHAR(255))
BEGIN
    SELECT MaintShopID FROM faster.TLMaintShop WHERE MaintShopDesc = p_MaintShopDesc ORDER BY MaintShopID;
END //

CREATE PROCEDURE TLMaintShopInsert(
    IN p_MaintShop VARCHAR(50), IN p_MaintShopDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_ProductivityPercentage DECIMAL(5,2), IN p_ApprovalThresholdAmount DECIMAL(9,2), IN p_AppointmentDefaultDuration INT,
    IN p_IncludeHolidays BOOLEAN, IN p_AllowAfterHoursDropOff BOOLEAN,
    IN p_IsAllHoursMonday BOOLEAN, IN p_IsAllHoursTuesday BOOLEAN, IN p_IsAllHoursWednesday BOOLEAN, IN p_IsAllHoursThursday BOOLEAN,
    IN p_IsAllHoursFriday BOOLEAN, IN p_IsAllHoursSaturday BOOLEAN, IN p_IsAllHoursSunday BOOLEAN, IN p_TimeZoneID INT,
    IN p_MonStartTime DATETIME, IN p_MonEndTime DATETIME, IN p_TueStartTime DATETIME, IN p_TueEndTime DATETIME,
    IN p_WedStartTime DATETIME, IN p_WedEndTime DATETIME, IN p_ThuStartTime DATETIME, IN p_ThuEndTime DATETIME,
    IN p_FriStartTime DATETIME, IN p_FriEndTime DATETIME, IN p_SatStartTime DATETIME, IN p_SatEndTime DATETIME,
    IN p_SunStartTime DATETIME, IN p_SunEndTime DATETIME, IN p_ShopDefaultSubletMarkup DECIMAL(18,4),
    IN p_MaintShopSpecialUse1 VARCHAR(255), IN p_MaintShopSpecialUse2 VARCHAR(255), IN p_MaintShopSpecialUse3 VARCHAR(255),
    IN p_MaintShopSpecialUse4 VARCHAR(255), IN p_AppointmentCapacity INT, IN p_IsAutoApproveAppointment BOOLEAN,
    OUT p_MaintShopID INT)
BEGIN
    SET p_MaintShopID = (SELECT COALESCE(MAX(MaintShopID), 0) + 1 FROM faster.TLMaintShop);
    INSERT INTO faster.TLMaintShop (MaintShopID, MaintShop, MaintShopDesc, IsObsolete, ProductivityPercentage, ApprovalThresholdAmount,
        AppointmentDefaultDuration, IncludeHolidays, AllowAfterHoursDropOff, IsAllHoursMonday, IsAllHoursTuesday, IsAllHoursWednesday,
        IsAllHoursThursday, IsAllHoursFriday, IsAllHoursSaturday, IsAllHoursSunday, TimeZoneID,
        MonStartTime, MonEndTime, TueStartTime, TueEndTime, WedStartTime, WedEndTime, ThuStartTime, ThuEndTime,
        FriStartTime, FriEndTime, SatStartTime, SatEndTime, SunStartTime, SunEndTime, ShopDefaultSubletMarkup,
        SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4, AppointmentCapacity, IsAutoApproveAppointment)
    VALUES (p_MaintShopID, p_MaintShop, p_MaintShopDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_ProductivityPercentage, 0),
        COALESCE(p_ApprovalThresholdAmount, 0), COALESCE(p_AppointmentDefaultDuration, 0), COALESCE(p_IncludeHolidays, 0),
        COALESCE(p_AllowAfterHoursDropOff, 0), COALESCE(p_IsAllHoursMonday, 0), COALESCE(p_IsAllHoursTuesday, 0),
        COALESCE(p_IsAllHoursWednesday, 0), COALESCE(p_IsAllHoursThursday, 0), COALESCE(p_IsAllHoursFriday, 0),
        COALESCE(p_IsAllHoursSaturday, 0), COALESCE(p_IsAllHoursSunday, 0), p_TimeZoneID,
        p_MonStartTime, p_MonEndTime, p_TueStartTime, p_TueEndTime, p_WedStartTime, p_WedEndTime, p_ThuStartTime, p_ThuEndTime,
        p_FriStartTime, p_FriEndTime, p_SatStartTime, p_SatEndTime, p_SunStartTime, p_SunEndTime, COALESCE(p_ShopDefaultSubletMarkup, 0),
        p_MaintShopSpecialUse1, p_MaintShopSpecialUse2, p_MaintShopSpecialUse3, p_MaintShopSpecialUse4, p_AppointmentCapacity,
        COALESCE(p_IsAutoApproveAppointment, 0));
END //

CREATE PROCEDURE TLMaintShopUpdate(
    IN p_MaintShop VARCHAR(50), IN p_MaintShopDesc VARCHAR(255), IN p_IsObsolete BOOLEAN,
    IN p_ProductivityPercentage DECIMAL(5,2), IN p_ApprovalThresholdAmount DECIMAL(9,2), IN p_AppointmentDefaultDuration INT,
    IN p_IncludeHolidays BOOLEAN, IN p_AllowAfterHoursDropOff BOOLEAN,
    IN p_IsAllHoursMonday BOOLEAN, IN p_IsAllHoursTuesday BOOLEAN, IN p_IsAllHoursWednesday BOOLEAN, IN p_IsAllHoursThursday BOOLEAN,
    IN p_IsAllHoursFriday BOOLEAN, IN p_IsAllHoursSaturday BOOLEAN, IN p_IsAllHoursSunday BOOLEAN, IN p_TimeZoneID INT,
    IN p_MonStartTime DATETIME, IN p_MonEndTime DATETIME, IN p_TueStartTime DATETIME, IN p_TueEndTime DATETIME,
    IN p_WedStartTime DATETIME, IN p_WedEndTime DATETIME, IN p_ThuStartTime DATETIME, IN p_ThuEndTime DATETIME,
    IN p_FriStartTime DATETIME, IN p_FriEndTime DATETIME, IN p_SatStartTime DATETIME, IN p_SatEndTime DATETIME,
    IN p_SunStartTime DATETIME, IN p_SunEndTime DATETIME, IN p_ShopDefaultSubletMarkup DECIMAL(18,4),
    IN p_MaintShopSpecialUse1 VARCHAR(255), IN p_MaintShopSpecialUse2 VARCHAR(255), IN p_MaintShopSpecialUse3 VARCHAR(255),
    IN p_MaintShopSpecialUse4 VARCHAR(255), IN p_AppointmentCapacity INT, IN p_IsAutoApproveAppointment BOOLEAN,
    IN p_MaintShopID INT)
BEGIN
    UPDATE faster.TLMaintShop
       SET MaintShop = p_MaintShop, MaintShopDesc = p_MaintShopDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           ProductivityPercentage = COALESCE(p_ProductivityPercentage, 0), ApprovalThresholdAmount = COALESCE(p_ApprovalThresholdAmount, 0),
           AppointmentDefaultDuration = COALESCE(p_AppointmentDefaultDuration, 0), IncludeHolidays = COALESCE(p_IncludeHolidays, 0),
           AllowAfterHoursDropOff = COALESCE(p_AllowAfterHoursDropOff, 0), IsAllHoursMonday = COALESCE(p_IsAllHoursMonday, 0),
           IsAllHoursTuesday = COALESCE(p_IsAllHoursTuesday, 0), IsAllHoursWednesday = COALESCE(p_IsAllHoursWednesday, 0),
           IsAllHoursThursday = COALESCE(p_IsAllHoursThursday, 0), IsAllHoursFriday = COALESCE(p_IsAllHoursFriday, 0),
           IsAllHoursSaturday = COALESCE(p_IsAllHoursSaturday, 0), IsAllHoursSunday = COALESCE(p_IsAllHoursSunday, 0),
           TimeZoneID = p_TimeZoneID, MonStartTime = p_MonStartTime, MonEndTime = p_MonEndTime, TueStartTime = p_TueStartTime,
           TueEndTime = p_TueEndTime, WedStartTime = p_WedStartTime, WedEndTime = p_WedEndTime, ThuStartTime = p_ThuStartTime,
           ThuEndTime = p_ThuEndTime, FriStartTime = p_FriStartTime, FriEndTime = p_FriEndTime, SatStartTime = p_SatStartTime,
           SatEndTime = p_SatEndTime, SunStartTime = p_SunStartTime, SunEndTime = p_SunEndTime,
           ShopDefaultSubletMarkup = COALESCE(p_ShopDefaultSubletMarkup, 0), SpecialUse1 = p_MaintShopSpecialUse1,
           SpecialUse2 = p_MaintShopSpecialUse2, SpecialUse3 = p_MaintShopSpecialUse3, SpecialUse4 = p_MaintShopSpecialUse4,
           AppointmentCapacity = p_AppointmentCapacity, IsAutoApproveAppointment = COALESCE(p_IsAutoApproveAppointment, 0),
           ModifiedDate = NOW()
     WHERE MaintShopID = p_MaintShopID;
END //

CREATE PROCEDURE TLMaintShopDelete(IN p_MaintShopID INT)
BEGIN
    DELETE FROM faster.TLMaintShop WHERE MaintShopID = p_MaintShopID;
END //

-- Organizations by code, by description (the duplicate checks) or all of them.
CREATE PROCEDURE TLOrganizationGet(IN p_Organization VARCHAR(50), IN p_OrganizationDesc VARCHAR(255), IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT Organization, OrganizationDesc, IsObsolete, IsIncludeMarkup, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4
      FROM faster.TLOrganization
     WHERE (p_Organization IS NULL OR Organization = p_Organization)
       AND (p_OrganizationDesc IS NULL OR OrganizationDesc = p_OrganizationDesc)
       AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
     ORDER BY Organization;
END //

CREATE PROCEDURE TLOrganizationInsert(
    IN p_Organization VARCHAR(50), IN p_OrganizationDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_IsIncludeMarkup BOOLEAN,
    IN p_OrganizationSpecialUse1 VARCHAR(255), IN p_OrganizationSpecialUse2 VARCHAR(255),
    IN p_OrganizationSpecialUse3 VARCHAR(255), IN p_OrganizationSpecialUse4 VARCHAR(255))
BEGIN
    INSERT INTO faster.TLOrganization (Organization, OrganizationDesc, IsObsolete, IsIncludeMarkup, SpecialUse1, SpecialUse2, SpecialUse3, SpecialUse4)
    VALUES (p_Organization, p_OrganizationDesc, COALESCE(p_IsObsolete, 0), COALESCE(p_IsIncludeMarkup, 0),
            p_OrganizationSpecialUse1, p_OrganizationSpecialUse2, p_OrganizationSpecialUse3, p_OrganizationSpecialUse4);
END //

-- The row is found under its stored code; a new code renames it.
CREATE PROCEDURE TLOrganizationUpdate(
    IN p_Organization VARCHAR(50), IN p_OrganizationDesc VARCHAR(255), IN p_IsObsolete BOOLEAN, IN p_IsIncludeMarkup BOOLEAN,
    IN p_OrganizationSpecialUse1 VARCHAR(255), IN p_OrganizationSpecialUse2 VARCHAR(255),
    IN p_OrganizationSpecialUse3 VARCHAR(255), IN p_OrganizationSpecialUse4 VARCHAR(255), IN p_OriginalOrganization VARCHAR(50))
BEGIN
    UPDATE faster.TLOrganization
       SET Organization = p_Organization, OrganizationDesc = p_OrganizationDesc, IsObsolete = COALESCE(p_IsObsolete, 0),
           IsIncludeMarkup = COALESCE(p_IsIncludeMarkup, 0), SpecialUse1 = p_OrganizationSpecialUse1,
           SpecialUse2 = p_OrganizationSpecialUse2, SpecialUse3 = p_OrganizationSpecialUse3, SpecialUse4 = p_OrganizationSpecialUse4,
           ModifiedDate = NOW()
     WHERE Organization = COALESCE(p_OriginalOrganization, p_Organization);
END //

CREATE PROCEDURE TLOrganizationDelete(IN p_Organization VARCHAR(50))
BEGIN
    DELETE FROM faster.TLOrganization WHERE Organization = p_Organization;
END //

-- How often an organization ('ORG'), work shop ('WSH') or storeroom ('PST') code is in use.
CREATE PROCEDURE OrganizationShopStoreroomCheckDeletable(IN p_DataType VARCHAR(10), IN p_DataValue VARCHAR(50))
BEGIN
    DECLARE v_Count INT DEFAULT 0;
    IF p_DataType = 'ORG' THEN
        SET v_Count = (SELECT COUNT(*) FROM security.UserOrganization WHERE Organization = p_DataValue)
                    + (SELECT COUNT(*) FROM faster.PersonNotificationAssignment WHERE ReferenceID = p_DataValue);
    ELSEIF p_DataType = 'WSH' THEN
        SET v_Count = (SELECT COUNT(*) FROM security.UserMaintShop WHERE MaintShop = p_DataValue)
                    + (SELECT COUNT(*) FROM faster.TLTechnician t JOIN faster.TLMaintShop m ON m.MaintShopID = t.MaintShopID
                        WHERE m.MaintShop = p_DataValue);
    ELSEIF p_DataType = 'PST' THEN
        SET v_Count = (SELECT COUNT(*) FROM security.UserStoreroom WHERE Storeroom = p_DataValue);
    END IF;
    SELECT v_Count AS UsageCount;
END //

CREATE PROCEDURE OrganizationShopStoreroomDelete(IN p_DataType VARCHAR(10), IN p_DataValue VARCHAR(50))
BEGIN
    IF p_DataType = 'ORG' THEN
        DELETE FROM faster.TLOrganization WHERE Organization = p_DataValue;
    ELSEIF p_DataType = 'WSH' THEN
        DELETE FROM faster.TLMaintShop WHERE MaintShop = p_DataValue;
    ELSEIF p_DataType = 'PST' THEN
        DELETE FROM faster.TLStoreroom WHERE Storeroom = p_DataValue;
    END IF;
END //

CREATE PROCEDURE IXLATORepairCategoryGet(IN p_RepairCategoryID INT)
BEGIN
    SELECT RepairCategoryID, Category
      FROM faster.IXLATORepairCategory
     WHERE (p_RepairCategoryID IS NULL OR RepairCategoryID = p_RepairCategoryID)
     ORDER BY Category;
END //

-- Technicians by ID or person (the duplicate check), or by shop, shift and obsolete flag, or the
-- one who last worked a repair; with their person, role and indirect labor rate.
CREATE PROCEDURE TLTechnicianGet(
    IN p_TechnicianID INT, IN p_PersonID INT, IN p_IsObsolete BOOLEAN, IN p_MaintShopID INT, IN p_LaborShiftID INT,
    IN p_PreviousRepairID INT)
BEGIN
    SELECT t.TechnicianID, t.MaintShopID, t.LaborRateID, t.LaborShiftID, t.PINCode, t.PersonID, t.RoleID,
           t.PreviousRepairID, t.PreviousDocumentID, t.TechnicianThumbnail, t.IsObsolete,
           p.FirstName, p.MiddleInitial, p.LastName, p.EmployeeNumber, u.UserID,
           COALESCE(r.RoleName, '') AS RoleName, COALESCE(lr.IndirectRate, 0) AS IndirectRate
      FROM faster.TLTechnician t
      JOIN faster.Person p ON p.PersonID = t.PersonID
      LEFT JOIN security.Users u ON u.PersonID = t.PersonID
      LEFT JOIN security.Role r ON r.RoleID = t.RoleID
      LEFT JOIN faster.TLLaborRate lr ON lr.LaborRateID = t.LaborRateID
     WHERE (p_TechnicianID IS NULL OR t.TechnicianID = p_TechnicianID)
       AND (p_PersonID IS NULL OR t.PersonID = p_PersonID)
       AND (p_IsObsolete IS NULL OR t.IsObsolete = p_IsObsolete)
       AND (p_MaintShopID IS NULL OR t.MaintShopID = p_MaintShopID)
       AND (p_LaborShiftID IS NULL OR t.LaborShiftID = p_LaborShiftID)
       AND (p_PreviousRepairID IS NULL OR t.PreviousRepairID = p_PreviousRepairID)
     ORDER BY p.LastName, p.FirstName;
END //

CREATE PROCEDURE TLTechnicianByNameGet(IN p_PersonName VARCHAR(255))
BEGIN
    SELECT t.TechnicianID, t.MaintShopID, t.LaborRateID, t.LaborShiftID, t.PINCode, t.PersonID, t.RoleID,
           t.PreviousRepairID, t.PreviousDocumentID, t.TechnicianThumbnail, t.IsObsolete,
           p.FirstName, p.MiddleInitial, p.LastName, p.EmployeeNumber, u.UserID,
           COALESCE(r.RoleName, '') AS RoleName, COALESCE(lr.IndirectRate, 0) AS IndirectRate
      FROM faster.TLTechnician t
      JOIN faster.Person p ON p.PersonID = t.PersonID
      LEFT JOIN security.Users u ON u.PersonID = t.PersonID
      LEFT JOIN security.Role r ON r.RoleID = t.RoleID
      LEFT JOIN faster.TLLaborRate lr ON lr.LaborRateID = t.LaborRateID
     WHERE CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', p_PersonName, '%')
     ORDER BY p.LastName, p.FirstName;
END //

CREATE PROCEDURE TLTechnicianInsert(
    IN p_TechnicianThumbnail LONGBLOB, IN p_MaintShopID INT, IN p_LaborRateID INT, IN p_LaborShiftID INT, IN p_RoleID INT,
    IN p_PINCode VARCHAR(4), IN p_IsObsolete BOOLEAN, OUT p_TechnicianID INT, IN p_PersonID INT)
BEGIN
    SET p_TechnicianID = (SELECT COALESCE(MAX(TechnicianID), 0) + 1 FROM faster.TLTechnician);
    INSERT INTO faster.TLTechnician (TechnicianID, PersonID, MaintShopID, LaborRateID, LaborShiftID, RoleID, PINCode, TechnicianThumbnail, IsObsolete)
    VALUES (p_TechnicianID, p_PersonID, p_MaintShopID, p_LaborRateID, p_LaborShiftID, COALESCE(p_RoleID, 0), p_PINCode,
            p_TechnicianThumbnail, COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE TLTechnicianUpdate(
    IN p_TechnicianThumbnail LONGBLOB, IN p_MaintShopID INT, IN p_LaborRateID INT, IN p_LaborShiftID INT, IN p_RoleID INT,
    IN p_PINCode VARCHAR(4), IN p_IsObsolete BOOLEAN, IN p_PreviousRepairID INT, IN p_PreviousDocumentID INT, IN p_TechnicianID INT)
BEGIN
    UPDATE faster.TLTechnician
       SET TechnicianThumbnail = p_TechnicianThumbnail, MaintShopID = p_MaintShopID, LaborRateID = p_LaborRateID,
           LaborShiftID = p_LaborShiftID, RoleID = COALESCE(p_RoleID, 0), PINCode = p_PINCode, IsObsolete = COALESCE(p_IsObsolete, 0),
           PreviousRepairID = p_PreviousRepairID, PreviousDocumentID = p_PreviousDocumentID
     WHERE TechnicianID = p_TechnicianID;
END //

CREATE PROCEDURE TLTechnicianDelete(IN p_TechnicianID INT)
BEGIN
    DELETE FROM faster.TLTechnician WHERE TechnicianID = p_TechnicianID;
END //

-- A technician's repair categories, by link ID, technician, category, assignment or the
-- technician's obsolete flag; with the technician's name and shop.
CREATE PROCEDURE TLTechnicianRepairCategoryGet(
    IN p_TechnicianRepairCategoryID INT, IN p_TechnicianID INT, IN p_RepairCategoryID INT, IN p_IsAssigned BOOLEAN,
    IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT trc.TechnicianRepairCategoryID, trc.TechnicianID, trc.RepairCategoryID, trc.IsAssigned, rc.Category,
           p.FirstName, p.LastName, m.MaintShop, m.MaintShopDesc
      FROM faster.TLTechnicianRepairCategory trc
      JOIN faster.IXLATORepairCategory rc ON rc.RepairCategoryID = trc.RepairCategoryID
      JOIN faster.TLTechnician t ON t.TechnicianID = trc.TechnicianID
      JOIN faster.Person p ON p.PersonID = t.PersonID
      JOIN faster.TLMaintShop m ON m.MaintShopID = t.MaintShopID
     WHERE (p_TechnicianRepairCategoryID IS NULL OR trc.TechnicianRepairCategoryID = p_TechnicianRepairCategoryID)
       AND (p_TechnicianID IS NULL OR trc.TechnicianID = p_TechnicianID)
       AND (p_RepairCategoryID IS NULL OR trc.RepairCategoryID = p_RepairCategoryID)
       AND (p_IsAssigned IS NULL OR trc.IsAssigned = p_IsAssigned)
       AND (p_IsObsolete IS NULL OR t.IsObsolete = p_IsObsolete)
     ORDER BY rc.Category;
END //

CREATE PROCEDURE TLTechnicianRepairCategoryInsert(IN p_TechnicianID INT, IN p_RepairCategoryID INT, IN p_IsAssigned BOOLEAN)
BEGIN
    INSERT INTO faster.TLTechnicianRepairCategory (TechnicianID, RepairCategoryID, IsAssigned)
    VALUES (p_TechnicianID, p_RepairCategoryID, COALESCE(p_IsAssigned, 0));
END //

-- The link is found by technician and category, the pair the object holds.
CREATE PROCEDURE TLTechnicianRepairCategoryUpdate(IN p_TechnicianID INT, IN p_RepairCategoryID INT, IN p_IsAssigned BOOLEAN)
BEGIN
    UPDATE faster.TLTechnicianRepairCategory SET IsAssigned = COALESCE(p_IsAssigned, 0)
     WHERE TechnicianID = p_TechnicianID AND RepairCategoryID = p_RepairCategoryID;
END //

CREATE PROCEDURE TLTechnicianRepairCategoryDelete(IN p_TechnicianRepairCategoryID INT)
BEGIN
    DELETE FROM faster.TLTechnicianRepairCategory WHERE TechnicianRepairCategoryID = p_TechnicianRepairCategoryID;
END //

CREATE PROCEDURE PersonInsert(
    IN p_FirstName VARCHAR(100), IN p_MiddleInitial VARCHAR(10), IN p_LastName VARCHAR(100), IN p_PrimaryPhone VARCHAR(50),
    IN p_AlternatePhone VARCHAR(50), IN p_MobilePhone VARCHAR(50), IN p_Fax VARCHAR(50), IN p_Email VARCHAR(255),
    IN p_EmployerName VARCHAR(100), IN p_EmployeeNumber VARCHAR(50), IN p_EmployeeTitle VARCHAR(100), IN p_TimeZoneID INT,
    IN p_PersonAddress VARCHAR(255), IN p_CountryID INT, IN p_StateID INT, IN p_PersonCity VARCHAR(100), IN p_PersonZip VARCHAR(20),
    IN p_VendorEmployeeNumber VARCHAR(50), IN p_IsUsingAuthenticationProvider BOOLEAN, IN p_IsActiveDirectoryPerson BOOLEAN,
    IN p_MobilePhoneCarrierID INT, OUT p_PersonID INT)
BEGIN
    SET p_PersonID = (SELECT COALESCE(MAX(PersonID), 0) + 1 FROM faster.Person);
    INSERT INTO faster.Person (PersonID, FirstName, MiddleInitial, LastName, PrimaryPhone, AlternatePhone, MobilePhone, Fax, Email,
        EmployerName, EmployeeNumber, EmployeeTitle, TimeZoneID, PersonAddress, CountryID, StateID, PersonCity, PersonZip,
        VendorEmployeeNumber, IsUsingAuthenticationProvider, IsActiveDirectoryPerson, MobilePhoneCarrierID)
    VALUES (p_PersonID, p_FirstName, p_MiddleInitial, p_LastName, p_PrimaryPhone, p_AlternatePhone, p_MobilePhone, p_Fax, p_Email,
        p_EmployerName, p_EmployeeNumber, p_EmployeeTitle, p_TimeZoneID, p_PersonAddress, NULLIF(p_CountryID, 0), NULLIF(p_StateID, 0),
        p_PersonCity, p_PersonZip, p_VendorEmployeeNumber, COALESCE(p_IsUsingAuthenticationProvider, 0),
        COALESCE(p_IsActiveDirectoryPerson, 0), p_MobilePhoneCarrierID);
END //

CREATE PROCEDURE PersonUpdate(
    IN p_FirstName VARCHAR(100), IN p_MiddleInitial VARCHAR(10), IN p_LastName VARCHAR(100), IN p_PrimaryPhone VARCHAR(50),
    IN p_AlternatePhone VARCHAR(50), IN p_MobilePhone VARCHAR(50), IN p_Fax VARCHAR(50), IN p_Email VARCHAR(255),
    IN p_EmployerName VARCHAR(100), IN p_EmployeeNumber VARCHAR(50), IN p_EmployeeTitle VARCHAR(100), IN p_TimeZoneID INT,
    IN p_PersonAddress VARCHAR(255), IN p_CountryID INT, IN p_StateID INT, IN p_PersonCity VARCHAR(100), IN p_PersonZip VARCHAR(20),
    IN p_VendorEmployeeNumber VARCHAR(50), IN p_IsUsingAuthenticationProvider BOOLEAN, IN p_IsActiveDirectoryPerson BOOLEAN,
    IN p_MobilePhoneCarrierID INT, IN p_PersonID INT)
BEGIN
    UPDATE faster.Person
       SET FirstName = p_FirstName, MiddleInitial = p_MiddleInitial, LastName = p_LastName, PrimaryPhone = p_PrimaryPhone,
           AlternatePhone = p_AlternatePhone, MobilePhone = p_MobilePhone, Fax = p_Fax, Email = p_Email, EmployerName = p_EmployerName,
           EmployeeNumber = p_EmployeeNumber, EmployeeTitle = p_EmployeeTitle, TimeZoneID = p_TimeZoneID, PersonAddress = p_PersonAddress,
           CountryID = NULLIF(p_CountryID, 0), StateID = NULLIF(p_StateID, 0), PersonCity = p_PersonCity, PersonZip = p_PersonZip,
           VendorEmployeeNumber = p_VendorEmployeeNumber, IsUsingAuthenticationProvider = COALESCE(p_IsUsingAuthenticationProvider, 0),
           IsActiveDirectoryPerson = COALESCE(p_IsActiveDirectoryPerson, 0), MobilePhoneCarrierID = p_MobilePhoneCarrierID,
           ModifiedDate = NOW()
     WHERE PersonID = p_PersonID;
END //

CREATE PROCEDURE PersonDelete(IN p_PersonID INT)
BEGIN
    DELETE FROM faster.Person WHERE PersonID = p_PersonID;
END //

-- Notification assignments by person, category, settings or referenced code.
CREATE PROCEDURE PersonNotificationAssignmentGet(
    IN p_PersonID INT, IN p_NotificationCategoryID INT, IN p_PersonNotificationSettingsID INT, IN p_ReferenceID VARCHAR(50))
BEGIN
    SELECT PersonNotificationAssignmentID, PersonNotificationSettingsID, PersonID, NotificationCategoryID, ReferenceID,
           ModifiedUserID, ModifiedDate, CreatedUserID, CreatedDate
      FROM faster.PersonNotificationAssignment
     WHERE (p_PersonID IS NULL OR PersonID = p_PersonID)
       AND (p_NotificationCategoryID IS NULL OR NotificationCategoryID = p_NotificationCategoryID)
       AND (p_PersonNotificationSettingsID IS NULL OR PersonNotificationSettingsID = p_PersonNotificationSettingsID)
       AND (p_ReferenceID IS NULL OR ReferenceID = p_ReferenceID)
     ORDER BY PersonNotificationAssignmentID;
END //

DELIMITER ;

INSERT INTO IXLATORepairCategory (RepairCategoryID, Category) VALUES (1, 'Body'), (2, 'Electrical'), (3, 'Engine');
INSERT INTO TLLaborRate (LaborRateID, LaborRateDesc, StandardRate, OvertimeMultiplier, IndirectRate) VALUES (1, 'Standard', 50, 1.5, 40);
INSERT INTO TLLaborShift (LaborShiftID, LaborShiftDesc, LaborShiftStartTime, LaborShiftEndTime)
VALUES (1, 'Day', '2000-01-01 08:00:00', '2000-01-01 17:00:00');

-- The pick-list check of TLTable: a maintenance shop value is in use while a technician's
-- MaintShopID holds it.
INSERT INTO Fields (FieldName, FieldTableName, ColumnName, DataType, FieldDomain, FieldCategory, FieldDesc, IdAttribute)
VALUES ('Technician Shop', 'faster.TLTechnician', 'MaintShopID', 'int', 'Technician', 'Shop', 'Maintenance shop of a technician', 'lblTechnicianShop');
INSERT INTO FieldPickList (FieldID, PickListTableName) VALUES (LAST_INSERT_ID(), 'TLMaintShop');
