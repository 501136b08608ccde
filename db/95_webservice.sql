-- Web-service support (webservice schema): the vendors' web-service accounts (VendorSecurity,
-- VendorSecurityInfo(List)) with their parts-import settings (PartsSettings(Info)) and
-- organization account charges (VendorOrganizationAccountCharge(List/Info)), the addresses an
-- account may call from (VendorIPAddress(List/Info)), the sign-in of a web-service caller
-- (ZENNOTIAPrincipal.WebServiceLogin) and its authentication log (VendorAuthenticationLog(Info)),
-- and the service transactions it records (ServiceTransaction(Info)); the errors the services log
-- (TransactionErrorLog(Info(List))), the asset reads of a vendor per organization (AssetLog(Info)),
-- and the services an integration may use (WebServiceInfoList). Dates are stored in UTC.

USE webservice;

CREATE TABLE IXLATOWebService (
    WebServiceID INT NOT NULL PRIMARY KEY,
    WebServiceDesc VARCHAR(100) NOT NULL,
    WebServiceDescription VARCHAR(255) NULL
);

INSERT INTO IXLATOWebService (WebServiceID, WebServiceDesc, WebServiceDescription) VALUES
    (1, 'Meter Reading', 'Adds meter readings to assets'),
    (2, 'Fuel Transaction', 'Adds fuel transactions'),
    (3, 'Diagnostic Trouble Code', 'Adds diagnostic trouble codes reported by assets'),
    (4, 'Idle Hours', 'Adds engine idle hours to assets'),
    (5, 'Parts', 'Adds and updates parts'),
    (6, 'Accounting', 'Reads accounting transactions'),
    (7, 'Asset', 'Reads assets');

-- A vendor's web-service account: the user name is unique, the password is kept as the account's
-- editor entered it, and the account may sign in only between VendorValidFrom and VendorValidTill.
CREATE TABLE VendorSecurity (
    VendorSecurityID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NOT NULL,
    UserID INT NULL,
    VendorUserName VARCHAR(100) NOT NULL,
    VendorPassword VARCHAR(256) NOT NULL,
    VendorValidFrom DATETIME NULL,
    VendorValidTill DATETIME NULL,
    MeterReadingAdd BOOLEAN NOT NULL DEFAULT 0,
    FuelTransactionAdd BOOLEAN NOT NULL DEFAULT 0,
    DiagnosticTroubleCodeAdd BOOLEAN NOT NULL DEFAULT 0,
    IdleHoursAdd BOOLEAN NOT NULL DEFAULT 0,
    Parts BOOLEAN NOT NULL DEFAULT 0,
    Accounting BOOLEAN NOT NULL DEFAULT 0,
    Asset BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_VendorSecurity_UserName (VendorUserName)
);

CREATE TABLE PartsSettings (
    PartsSettingsID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorSecurityID INT NOT NULL,
    DoNotImportIfMappingNotFound BOOLEAN NOT NULL DEFAULT 0,
    DoNotImportIfMoreFieldLength BOOLEAN NOT NULL DEFAULT 0,
    TruncateIfMoreFieldLength BOOLEAN NOT NULL DEFAULT 0,
    UNIQUE KEY UX_PartsSettings_VendorSecurity (VendorSecurityID),
    CONSTRAINT FK_PartsSettings_VendorSecurity FOREIGN KEY (VendorSecurityID) REFERENCES VendorSecurity (VendorSecurityID)
);

CREATE TABLE VendorOrganizationAccountCharge (
    VendorOrganizationAccountChargeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorSecurityID INT NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    AccountChargeTypeID INT NOT NULL,
    UNIQUE KEY UX_VendorOrganizationAccountCharge (VendorSecurityID, Organization),
    CONSTRAINT FK_VendorOrganizationAccountCharge_VendorSecurity FOREIGN KEY (VendorSecurityID) REFERENCES VendorSecurity (VendorSecurityID)
);

CREATE TABLE IPAddress (
    IPAddressID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorSecurityID INT NOT NULL,
    IPAddress VARCHAR(50) NOT NULL,
    CONSTRAINT FK_IPAddress_VendorSecurity FOREIGN KEY (VendorSecurityID) REFERENCES VendorSecurity (VendorSecurityID)
);

CREATE TABLE AuthenticationLog (
    AuthenticationLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorSecurityID INT NOT NULL,
    WebServiceID INT NULL,
    IpAddress VARCHAR(50) NULL,
    IsFailed BOOLEAN NOT NULL DEFAULT 0,
    TransactionDateTime DATETIME NOT NULL,
    CONSTRAINT FK_AuthenticationLog_VendorSecurity FOREIGN KEY (VendorSecurityID) REFERENCES VendorSecurity (VendorSecurityID)
);

CREATE TABLE ServiceTransaction (
    GUID VARCHAR(50) NOT NULL PRIMARY KEY,
    VendorSecurityID INT NOT NULL,
    TransactionDate DATETIME NOT NULL,
    IPAddress VARCHAR(50) NULL,
    CONSTRAINT FK_ServiceTransaction_VendorSecurity FOREIGN KEY (VendorSecurityID) REFERENCES VendorSecurity (VendorSecurityID)
);

-- Errors a web service met with a vendor's transaction (ErrorCode: ServiceErrorCodes).
CREATE TABLE TransactionErrorLog (
    TransactionErrorLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    WebServiceID INT NOT NULL,
    VendorID INT NOT NULL,
    ErrorCode INT NOT NULL DEFAULT 0,
    CreatedByUserID INT NOT NULL DEFAULT 0,
    TransactionDate DATETIME NOT NULL,
    ErrorMessage LONGTEXT NULL,
    KEY IX_TransactionErrorLog_Vendor (VendorID, TransactionDate),
    CONSTRAINT FK_TransactionErrorLog_WebService FOREIGN KEY (WebServiceID) REFERENCES IXLATOWebService (WebServiceID)
);

-- Each time a vendor's account read the assets of an organization.
CREATE TABLE AssetLog (
    AssetLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorSecurityID INT NOT NULL,
    AssetOrganisation VARCHAR(50) NOT NULL,
    TransactionDate DATETIME NOT NULL,
    KEY IX_AssetLog_Account (VendorSecurityID, AssetOrganisation, TransactionDate),
    CONSTRAINT FK_AssetLog_VendorSecurity FOREIGN KEY (VendorSecurityID) REFERENCES VendorSecurity (VendorSecurityID)
);

DELIMITER //

-- Accounts by id, by user name, by vendor or by one of their sign-ins (the account that made
-- authentication log entry p_AuthenticationLogID); all accounts when none is given.
CREATE PROCEDURE VendorSecurityGet(IN p_VendorSecurityID INT, IN p_VendorUserName VARCHAR(100), IN p_VendorID INT,
    IN p_AuthenticationLogID INT)
BEGIN
    SELECT s.VendorSecurityID, s.VendorID, v.VendorName, s.UserID, u.UserName, s.VendorUserName, s.VendorPassword,
           s.VendorValidFrom, s.VendorValidTill, s.IsObsolete, s.MeterReadingAdd, s.FuelTransactionAdd,
           s.DiagnosticTroubleCodeAdd, s.IdleHoursAdd, s.Parts, s.Accounting, s.Asset
      FROM webservice.VendorSecurity s
      LEFT JOIN vendor.Vendors v ON v.VendorID = s.VendorID
      LEFT JOIN security.Users u ON u.UserID = s.UserID
     WHERE (p_VendorSecurityID IS NULL OR s.VendorSecurityID = p_VendorSecurityID)
       AND (p_VendorUserName IS NULL OR s.VendorUserName = p_VendorUserName)
       AND (p_VendorID IS NULL OR s.VendorID = p_VendorID)
       AND (p_AuthenticationLogID IS NULL
            OR EXISTS (SELECT 1 FROM webservice.AuthenticationLog l
                        WHERE l.AuthenticationLogID = p_AuthenticationLogID AND l.VendorSecurityID = s.VendorSecurityID))
     ORDER BY s.VendorUserName;
END //

CREATE PROCEDURE VendorSecurityInsert(
    IN p_VendorID INT, IN p_VendorUserName VARCHAR(100), IN p_UserID INT, IN p_VendorPassword VARCHAR(256),
    IN p_VendorValidFrom DATETIME, IN p_VendorValidTill DATETIME, IN p_MeterReadingAdd BOOLEAN, IN p_FuelTransactionAdd BOOLEAN,
    IN p_DiagnosticTroubleCodeAdd BOOLEAN, IN p_IdleHoursAdd BOOLEAN, IN p_Parts BOOLEAN, IN p_IsObsolete BOOLEAN,
    IN p_Accounting BOOLEAN, IN p_Asset BOOLEAN, OUT p_VendorSecurityID INT)
BEGIN
    SET p_VendorSecurityID = (SELECT COALESCE(MAX(VendorSecurityID), 0) + 1 FROM webservice.VendorSecurity);
    INSERT INTO webservice.VendorSecurity (VendorSecurityID, VendorID, UserID, VendorUserName, VendorPassword, VendorValidFrom,
        VendorValidTill, MeterReadingAdd, FuelTransactionAdd, DiagnosticTroubleCodeAdd, IdleHoursAdd, Parts, Accounting, Asset, IsObsolete)
    VALUES (p_VendorSecurityID, p_VendorID, NULLIF(p_UserID, 0), p_VendorUserName, p_VendorPassword, p_VendorValidFrom,
        p_VendorValidTill, COALESCE(p_MeterReadingAdd, 0), COALESCE(p_FuelTransactionAdd, 0), COALESCE(p_DiagnosticTroubleCodeAdd, 0),
        COALESCE(p_IdleHoursAdd, 0), COALESCE(p_Parts, 0), COALESCE(p_Accounting, 0), COALESCE(p_Asset, 0), COALESCE(p_IsObsolete, 0));
END //

CREATE PROCEDURE VendorSecurityUpdate(
    IN p_VendorSecurityID INT, IN p_VendorID INT, IN p_VendorUserName VARCHAR(100), IN p_UserID INT, IN p_VendorPassword VARCHAR(256),
    IN p_VendorValidFrom DATETIME, IN p_VendorValidTill DATETIME, IN p_MeterReadingAdd BOOLEAN, IN p_FuelTransactionAdd BOOLEAN,
    IN p_DiagnosticTroubleCodeAdd BOOLEAN, IN p_IdleHoursAdd BOOLEAN, IN p_Parts BOOLEAN, IN p_IsObsolete BOOLEAN,
    IN p_Accounting BOOLEAN, IN p_Asset BOOLEAN)
BEGIN
    UPDATE webservice.VendorSecurity
       SET VendorID = p_VendorID, UserID = NULLIF(p_UserID, 0), VendorUserName = p_VendorUserName, VendorPassword = p_VendorPassword,
           VendorValidFrom = p_VendorValidFrom, VendorValidTill = p_VendorValidTill, MeterReadingAdd = COALESCE(p_MeterReadingAdd, 0),
           FuelTransactionAdd = COALESCE(p_FuelTransactionAdd, 0), DiagnosticTroubleCodeAdd = COALESCE(p_DiagnosticTroubleCodeAdd, 0),
           IdleHoursAdd = COALESCE(p_IdleHoursAdd, 0), Parts = COALESCE(p_Parts, 0), Accounting = COALESCE(p_Accounting, 0),
           Asset = COALESCE(p_Asset, 0), IsObsolete = COALESCE(p_IsObsolete, 0)
     WHERE VendorSecurityID = p_VendorSecurityID;
END //

-- The account a web-service caller signs in with: user name and password must match exactly and
-- the account must be in use. An account without a validity window is valid at all times.
CREATE PROCEDURE VendorUserNameIsExist(IN p_VendorUserName VARCHAR(100), IN p_VendorPassword VARCHAR(256))
BEGIN
    SELECT VendorSecurityID, VendorUserName,
           COALESCE(VendorValidFrom, '1900-01-01') AS VendorValidFrom, COALESCE(VendorValidTill, '9999-12-31') AS VendorValidTill
      FROM webservice.VendorSecurity
     WHERE VendorUserName = p_VendorUserName AND VendorPassword = p_VendorPassword COLLATE utf8mb4_bin AND IsObsolete = 0;
END //

CREATE PROCEDURE PartsSettingsGet(IN p_VendorSecurityID INT, IN p_PartsSettingsID INT)
BEGIN
    SELECT PartsSettingsID, VendorSecurityID, DoNotImportIfMappingNotFound, DoNotImportIfMoreFieldLength, TruncateIfMoreFieldLength
      FROM webservice.PartsSettings
     WHERE (p_VendorSecurityID IS NOT NULL OR p_PartsSettingsID IS NOT NULL)
       AND (p_VendorSecurityID IS NULL OR VendorSecurityID = p_VendorSecurityID)
       AND (p_PartsSettingsID IS NULL OR PartsSettingsID = p_PartsSettingsID);
END //

CREATE PROCEDURE PartsSettingsInsert(IN p_VendorSecurityID INT, IN p_DoNotImportIfMappingNotFound BOOLEAN,
    IN p_DoNotImportIfMoreFieldLength BOOLEAN, IN p_TruncateIfMoreFieldLength BOOLEAN)
BEGIN
    INSERT INTO webservice.PartsSettings (VendorSecurityID, DoNotImportIfMappingNotFound, DoNotImportIfMoreFieldLength, TruncateIfMoreFieldLength)
    VALUES (p_VendorSecurityID, COALESCE(p_DoNotImportIfMappingNotFound, 0), COALESCE(p_DoNotImportIfMoreFieldLength, 0),
        COALESCE(p_TruncateIfMoreFieldLength, 0));
END //

CREATE PROCEDURE PartsSettingsUpdate(IN p_VendorSecurityID INT, IN p_DoNotImportIfMappingNotFound BOOLEAN,
    IN p_DoNotImportIfMoreFieldLength BOOLEAN, IN p_TruncateIfMoreFieldLength BOOLEAN)
BEGIN
    UPDATE webservice.PartsSettings
       SET DoNotImportIfMappingNotFound = COALESCE(p_DoNotImportIfMappingNotFound, 0),
           DoNotImportIfMoreFieldLength = COALESCE(p_DoNotImportIfMoreFieldLength, 0),
           TruncateIfMoreFieldLength = COALESCE(p_TruncateIfMoreFieldLength, 0)
     WHERE VendorSecurityID = p_VendorSecurityID;
END //

CREATE PROCEDURE VendorOrganizationAccountChargeGet(IN p_VendorSecurityID INT, IN p_VendorOrganizationAccountChargeID INT,
    IN p_Organization VARCHAR(50))
BEGIN
    SELECT c.VendorOrganizationAccountChargeID, c.VendorSecurityID, c.Organization, o.OrganizationDesc, c.AccountChargeTypeID
      FROM webservice.VendorOrganizationAccountCharge c
      LEFT JOIN faster.TLOrganization o ON o.Organization = c.Organization
     WHERE (p_VendorSecurityID IS NOT NULL OR p_VendorOrganizationAccountChargeID IS NOT NULL)
       AND (p_VendorSecurityID IS NULL OR c.VendorSecurityID = p_VendorSecurityID)
       AND (p_VendorOrganizationAccountChargeID IS NULL OR c.VendorOrganizationAccountChargeID = p_VendorOrganizationAccountChargeID)
       AND (p_Organization IS NULL OR c.Organization = p_Organization)
     ORDER BY c.Organization;
END //

CREATE PROCEDURE VendorOrganizationAccountChargeInsert(IN p_VendorSecurityID INT, IN p_Organization VARCHAR(50), IN p_AccountChargeTypeID INT)
BEGIN
    INSERT INTO webservice.VendorOrganizationAccountCharge (VendorSecurityID, Organization, AccountChargeTypeID)
    VALUES (p_VendorSecurityID, p_Organization, p_AccountChargeTypeID);
END //

CREATE PROCEDURE VendorOrganizationAccountChargeUpdate(IN p_VendorSecurityID INT, IN p_Organization VARCHAR(50), IN p_AccountChargeTypeID INT)
BEGIN
    UPDATE webservice.VendorOrganizationAccountCharge SET AccountChargeTypeID = p_AccountChargeTypeID
     WHERE VendorSecurityID = p_VendorSecurityID AND Organization = p_Organization;
END //

-- Addresses by id or by account; all addresses when none is given.
CREATE PROCEDURE IPAddressGet(IN p_IPAddressID INT, IN p_VendorSecurityID INT)
BEGIN
    SELECT IPAddressID, VendorSecurityID, IPAddress
      FROM webservice.IPAddress
     WHERE (p_IPAddressID IS NULL OR IPAddressID = p_IPAddressID)
       AND (p_VendorSecurityID IS NULL OR VendorSecurityID = p_VendorSecurityID)
     ORDER BY IPAddressID;
END //

CREATE PROCEDURE IPAddressInsert(IN p_IPAddress VARCHAR(50), IN p_VendorSecurityID INT, OUT p_IPAddressID INT)
BEGIN
    INSERT INTO webservice.IPAddress (VendorSecurityID, IPAddress) VALUES (p_VendorSecurityID, p_IPAddress);
    SET p_IPAddressID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IPAddressUpdate(IN p_IPAddressID INT, IN p_IPAddress VARCHAR(50), IN p_VendorSecurityID INT)
BEGIN
    UPDATE webservice.IPAddress SET IPAddress = p_IPAddress, VendorSecurityID = p_VendorSecurityID WHERE IPAddressID = p_IPAddressID;
END //

CREATE PROCEDURE IPAddressDelete(IN p_IPAddressID INT)
BEGIN
    DELETE FROM webservice.IPAddress WHERE IPAddressID = p_IPAddressID;
END //

CREATE PROCEDURE AuthenticationLogInsert(IN p_VendorSecurityID INT, IN p_IpAddress VARCHAR(50), IN p_WebServiceID INT,
    IN p_IsFailed BOOLEAN, OUT p_AuthenticationLogID INT, OUT p_TransactionDateTime DATETIME)
BEGIN
    SET p_TransactionDateTime = UTC_TIMESTAMP();
    INSERT INTO webservice.AuthenticationLog (VendorSecurityID, WebServiceID, IpAddress, IsFailed, TransactionDateTime)
    VALUES (p_VendorSecurityID, p_WebServiceID, p_IpAddress, COALESCE(p_IsFailed, 0), p_TransactionDateTime);
    SET p_AuthenticationLogID = LAST_INSERT_ID();
END //

-- Sign-ins by entry, or by vendor, outcome (p_EventName: 1 failed, 0 succeeded) and period, newest
-- first; p_NumberOfRecord brings the most rows to return and takes back how many matched.
CREATE PROCEDURE VendorAuthenticationLogGet(IN p_AuthenticationLogID INT, IN p_VendorID INT, IN p_EventName BOOLEAN,
    IN p_DateFrom DATETIME, IN p_DateTo DATETIME, INOUT p_NumberOfRecord INT)
BEGIN
    DECLARE v_Limit INT DEFAULT COALESCE(NULLIF(p_NumberOfRecord, 0), 2147483647);
    SELECT COUNT(*) INTO p_NumberOfRecord
      FROM webservice.AuthenticationLog l
      JOIN webservice.VendorSecurity s ON s.VendorSecurityID = l.VendorSecurityID
     WHERE (p_AuthenticationLogID IS NULL OR l.AuthenticationLogID = p_AuthenticationLogID)
       AND (p_VendorID IS NULL OR s.VendorID = p_VendorID)
       AND (p_EventName IS NULL OR l.IsFailed = p_EventName)
       AND (p_DateFrom IS NULL OR l.TransactionDateTime >= p_DateFrom)
       AND (p_DateTo IS NULL OR l.TransactionDateTime <= p_DateTo);
    SELECT l.AuthenticationLogID, l.VendorSecurityID, s.VendorID, v.VendorName, l.TransactionDateTime, l.IpAddress, l.IsFailed,
           l.WebServiceID, w.WebServiceDesc
      FROM webservice.AuthenticationLog l
      JOIN webservice.VendorSecurity s ON s.VendorSecurityID = l.VendorSecurityID
      LEFT JOIN vendor.Vendors v ON v.VendorID = s.VendorID
      LEFT JOIN webservice.IXLATOWebService w ON w.WebServiceID = l.WebServiceID
     WHERE (p_AuthenticationLogID IS NULL OR l.AuthenticationLogID = p_AuthenticationLogID)
       AND (p_VendorID IS NULL OR s.VendorID = p_VendorID)
       AND (p_EventName IS NULL OR l.IsFailed = p_EventName)
       AND (p_DateFrom IS NULL OR l.TransactionDateTime >= p_DateFrom)
       AND (p_DateTo IS NULL OR l.TransactionDateTime <= p_DateTo)
     ORDER BY l.TransactionDateTime DESC, l.AuthenticationLogID DESC
     LIMIT v_Limit;
END //

CREATE PROCEDURE ServiceTransactionGet(IN p_GUID VARCHAR(50))
BEGIN
    SELECT GUID, VendorSecurityID, TransactionDate, IPAddress FROM webservice.ServiceTransaction WHERE GUID = p_GUID;
END //

CREATE PROCEDURE ServiceTransactionInsert(IN p_GUID VARCHAR(50), IN p_VendorSecurityID INT, OUT p_TransactionDate DATETIME,
    IN p_IPAddress VARCHAR(50))
BEGIN
    SET p_TransactionDate = UTC_TIMESTAMP();
    INSERT INTO webservice.ServiceTransaction (GUID, VendorSecurityID, TransactionDate, IPAddress)
    VALUES (p_GUID, p_VendorSecurityID, p_TransactionDate, p_IPAddress);
END //

-- The accounts of a vendor (all accounts when none is given).
CREATE PROCEDURE VendorGet(IN p_VendorID INT)
BEGIN
    CALL webservice.VendorSecurityGet(NULL, NULL, p_VendorID, NULL);
END //

-- Sign-ins of a vendor, of one outcome (p_EventName: 1 failed, 0 succeeded) and period; all of
-- them when nothing is given. Returns how many went when any did, nothing otherwise.
CREATE PROCEDURE VendorAuthenticationLogDelete(IN p_VendorID INT, IN p_EventName BOOLEAN, IN p_DateFrom DATETIME, IN p_DateTo DATETIME)
BEGIN
    DECLARE v_Deleted INT;
    DELETE l FROM webservice.AuthenticationLog l
      JOIN webservice.VendorSecurity s ON s.VendorSecurityID = l.VendorSecurityID
     WHERE (p_VendorID IS NULL OR s.VendorID = p_VendorID)
       AND (p_EventName IS NULL OR l.IsFailed = p_EventName)
       AND (p_DateFrom IS NULL OR l.TransactionDateTime >= p_DateFrom)
       AND (p_DateTo IS NULL OR l.TransactionDateTime <= p_DateTo);
    SET v_Deleted = ROW_COUNT();
    IF v_Deleted > 0 THEN
        SELECT v_Deleted AS DeletedCount;
    END IF;
END //

-- ---------------------------------------------------------------------------------------------
-- Transaction errors
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE TransactionErrorLogInsert(IN p_WebServiceID INT, IN p_VendorID INT, IN p_ErrorCode INT, IN p_CreatedByUserID INT,
    IN p_TransactionDate DATETIME, IN p_ErrorMessage LONGTEXT)
BEGIN
    INSERT INTO webservice.TransactionErrorLog (WebServiceID, VendorID, ErrorCode, CreatedByUserID, TransactionDate, ErrorMessage)
    VALUES (p_WebServiceID, p_VendorID, COALESCE(p_ErrorCode, 0), COALESCE(p_CreatedByUserID, 0),
        COALESCE(p_TransactionDate, UTC_TIMESTAMP()), p_ErrorMessage);
END //

-- Errors by entry, or by vendor and period, newest first, with the service's and vendor's names
-- (the message also as ErrorMessageProperty, the name the editable object reads);
-- p_NumberOfRecord brings the most rows to return (0: all) and takes back how many matched.
CREATE PROCEDURE TransactionErrorLogGet(IN p_TransactionErrorLogID INT, IN p_VendorID INT, IN p_DateFrom DATETIME,
    IN p_DateTo DATETIME, INOUT p_NumberOfRecord INT)
BEGIN
    DECLARE v_Limit INT DEFAULT COALESCE(NULLIF(p_NumberOfRecord, 0), 2147483647);
    SELECT COUNT(*) INTO p_NumberOfRecord
      FROM webservice.TransactionErrorLog e
     WHERE (p_TransactionErrorLogID IS NULL OR e.TransactionErrorLogID = p_TransactionErrorLogID)
       AND (p_VendorID IS NULL OR e.VendorID = p_VendorID)
       AND (p_DateFrom IS NULL OR e.TransactionDate >= p_DateFrom)
       AND (p_DateTo IS NULL OR e.TransactionDate <= p_DateTo);
    SELECT e.TransactionErrorLogID, e.WebServiceID, e.VendorID, e.ErrorCode, e.CreatedByUserID, e.TransactionDate,
           e.ErrorMessage, e.ErrorMessage AS ErrorMessageProperty, w.WebServiceDesc, COALESCE(v.VendorName, '') AS VendorName
      FROM webservice.TransactionErrorLog e
      JOIN webservice.IXLATOWebService w ON w.WebServiceID = e.WebServiceID
      LEFT JOIN vendor.Vendors v ON v.VendorID = e.VendorID
     WHERE (p_TransactionErrorLogID IS NULL OR e.TransactionErrorLogID = p_TransactionErrorLogID)
       AND (p_VendorID IS NULL OR e.VendorID = p_VendorID)
       AND (p_DateFrom IS NULL OR e.TransactionDate >= p_DateFrom)
       AND (p_DateTo IS NULL OR e.TransactionDate <= p_DateTo)
     ORDER BY e.TransactionDate DESC, e.TransactionErrorLogID DESC
     LIMIT v_Limit;
END //

-- Errors of a vendor and period (all of them when nothing is given). Returns how many went when
-- any did, nothing otherwise.
CREATE PROCEDURE TransactionErrorLogDelete(IN p_VendorID INT, IN p_DateFrom DATETIME, IN p_DateTo DATETIME)
BEGIN
    DECLARE v_Deleted INT;
    DELETE FROM webservice.TransactionErrorLog
     WHERE (p_VendorID IS NULL OR VendorID = p_VendorID)
       AND (p_DateFrom IS NULL OR TransactionDate >= p_DateFrom)
       AND (p_DateTo IS NULL OR TransactionDate <= p_DateTo);
    SET v_Deleted = ROW_COUNT();
    IF v_Deleted > 0 THEN
        SELECT v_Deleted AS DeletedCount;
    END IF;
END //

-- ---------------------------------------------------------------------------------------------
-- Asset reads
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE AssetLogInsert(IN p_VendorSecurityID INT, IN p_AssetOrganisation VARCHAR(50), OUT p_TransactionDate DATETIME,
    OUT p_AssetLogID INT)
BEGIN
    SET p_TransactionDate = UTC_TIMESTAMP();
    INSERT INTO webservice.AssetLog (VendorSecurityID, AssetOrganisation, TransactionDate)
    VALUES (p_VendorSecurityID, p_AssetOrganisation, p_TransactionDate);
    SET p_AssetLogID = LAST_INSERT_ID();
END //

-- Reads by entry, or an account's reads of an organization, newest first.
CREATE PROCEDURE AssetLogGet(IN p_AssetLogID INT, IN p_VendorSecurityID INT, IN p_AssetOrganisation VARCHAR(50))
BEGIN
    SELECT AssetLogID, VendorSecurityID, AssetOrganisation, TransactionDate
      FROM webservice.AssetLog
     WHERE (p_AssetLogID IS NOT NULL OR p_VendorSecurityID IS NOT NULL OR p_AssetOrganisation IS NOT NULL)
       AND (p_AssetLogID IS NULL OR AssetLogID = p_AssetLogID)
       AND (p_VendorSecurityID IS NULL OR VendorSecurityID = p_VendorSecurityID)
       AND (p_AssetOrganisation IS NULL OR AssetOrganisation = p_AssetOrganisation)
     ORDER BY TransactionDate DESC, AssetLogID DESC;
END //

-- When an account last read the assets of an organization; no row when it never did.
CREATE PROCEDURE AssetMaximumTransactionDateGet(IN p_VendorSecurityID INT, IN p_AssetOrganisation VARCHAR(50))
BEGIN
    SELECT MAX(TransactionDate) AS TransactionDate
      FROM webservice.AssetLog
     WHERE VendorSecurityID = p_VendorSecurityID AND AssetOrganisation = p_AssetOrganisation
    HAVING MAX(TransactionDate) IS NOT NULL;
END //

-- The web services an integration may use.
CREATE PROCEDURE faster.GetIXLATOWebServiceForIntegrations()
BEGIN
    SELECT WebServiceID, WebServiceDesc AS WebServiceName, COALESCE(WebServiceDescription, '') AS WebServiceDescription
      FROM webservice.IXLATOWebService
     ORDER BY WebServiceDesc;
END //

DELIMITER ;
