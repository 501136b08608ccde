-- Security schema: users, their organization/storeroom/shop/fuel-site/domain assignments, roles,
-- the permission catalogue and the procedures the sign-in, password self-service and permission
-- paths call (FASTER.Application.Security.*, the membership provider).
-- Parameters keep the code's names without '@'; every procedure lists the union of the
-- parameters its callers send (a caller that sends fewer relies on NULL for the rest).

USE security;

CREATE TABLE Users (
    UserID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserName VARCHAR(100) NOT NULL,
    Password VARCHAR(256) NULL,
    UserDesc VARCHAR(255) NULL,
    PasswordQuestion VARCHAR(255) NULL,
    PasswordAnswer VARCHAR(256) NULL,
    IsDisabled BOOLEAN NOT NULL DEFAULT 0,
    IsSystemUser BOOLEAN NOT NULL DEFAULT 0,
    IsOnline BOOLEAN NOT NULL DEFAULT 0,
    IsLockedOut BOOLEAN NOT NULL DEFAULT 0,
    LastLoginDate DATETIME NULL,
    LastPasswordChangeDate DATETIME NULL,
    LastLockOutDate DATETIME NULL,
    FailedPasswordAttemptCount INT NOT NULL DEFAULT 0,
    FailedPasswordAnswerAttemptCount INT NOT NULL DEFAULT 0,
    PersonID INT NULL,
    HasLoginAfterUpgrade BOOLEAN NOT NULL DEFAULT 0,
    ShowReportBuilderInstructions BOOLEAN NOT NULL DEFAULT 1,
    IsWebApiUser BOOLEAN NOT NULL DEFAULT 0,
    IsAuthProviderUserJustCreated BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreateDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Users_UserName (UserName)
);

CREATE TABLE Role (
    RoleID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RoleName VARCHAR(100) NOT NULL,
    RoleDesc VARCHAR(255) NOT NULL,
    IsCustom BOOLEAN NOT NULL DEFAULT 0,
    RoleCreatedUserID INT NOT NULL DEFAULT 0,
    RoleCreatedDate DATETIME NOT NULL,
    RoleModifiedUserID INT NOT NULL DEFAULT 0,
    RoleModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_Role_RoleName (RoleName)
);

-- PermissionID is the value of the member in the permission enums, PermissionCode its name.
CREATE TABLE Permission (
    PermissionID INT NOT NULL PRIMARY KEY,
    PermissionCode VARCHAR(100) NOT NULL,
    FriendlyName VARCHAR(255) NOT NULL,
    UNIQUE KEY UX_Permission_PermissionCode (PermissionCode)
);

CREATE TABLE RolePermission (
    RoleID INT NOT NULL,
    PermissionID INT NOT NULL,
    HasPermission BOOLEAN NOT NULL DEFAULT 0,
    PRIMARY KEY (RoleID, PermissionID)
);

-- One domain per member of FASTER.Application.Security.DomainName; PermissionStart/End bound the
-- permission IDs of the domain.
CREATE TABLE Domain (
    DomainID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DomainName VARCHAR(100) NOT NULL,
    PermissionStart INT NOT NULL,
    PermissionEnd INT NOT NULL,
    UNIQUE KEY UX_Domain_DomainName (DomainName)
);

CREATE TABLE UserOrganization (
    UserID INT NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    RoleID INT NOT NULL,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    PRIMARY KEY (UserID, Organization)
);

CREATE TABLE UserStoreroom (
    UserID INT NOT NULL,
    Storeroom VARCHAR(50) NOT NULL,
    RoleID INT NOT NULL,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    PRIMARY KEY (UserID, Storeroom)
);

CREATE TABLE UserMaintShop (
    UserID INT NOT NULL,
    MaintShop VARCHAR(50) NOT NULL,
    RoleID INT NOT NULL,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    PRIMARY KEY (UserID, MaintShop)
);

CREATE TABLE UserFuelSite (
    UserID INT NOT NULL,
    VendorFuelSiteID INT NOT NULL,
    RoleID INT NOT NULL,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    PRIMARY KEY (UserID, VendorFuelSiteID)
);

CREATE TABLE UserDomain (
    UserID INT NOT NULL,
    DomainID INT NOT NULL,
    RoleID INT NOT NULL,
    IsDefault BOOLEAN NOT NULL DEFAULT 0,
    PRIMARY KEY (UserID, DomainID)
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Sign-in (ZENNOTIAIdentity, UserInfo.Get)
-- ---------------------------------------------------------------------------------------------

-- A row only for a user whose name and stored (encoded) password match and who is neither
-- disabled nor locked out; a successful login clears the failure count and marks the user online.
CREATE PROCEDURE User_Login(IN p_UserName VARCHAR(100), IN p_Password VARCHAR(256))
BEGIN
    DECLARE v_UserID INT DEFAULT NULL;
    SELECT UserID INTO v_UserID FROM security.Users
     WHERE UserName = p_UserName AND Password = p_Password COLLATE utf8mb4_bin
       AND IsDisabled = 0 AND IsLockedOut = 0;
    IF v_UserID IS NOT NULL THEN
        UPDATE security.Users
           SET LastLoginDate = NOW(), IsOnline = 1, FailedPasswordAttemptCount = 0, HasLoginAfterUpgrade = 1
         WHERE UserID = v_UserID;
    END IF;
    SELECT UserName, UserID, '' AS ConnectionStringName
      FROM security.Users WHERE UserID = v_UserID;
END //

CREATE PROCEDURE User_Detail(IN p_UserName VARCHAR(100))
BEGIN
    SELECT UserName, UserID, '' AS ConnectionStringName
      FROM security.Users
     WHERE UserName = p_UserName AND IsDisabled = 0;
END //

CREATE PROCEDURE User_Logout(IN p_UserName VARCHAR(100))
BEGIN
    UPDATE security.Users SET IsOnline = 0 WHERE UserName = p_UserName;
END //

-- ---------------------------------------------------------------------------------------------
-- User (User, UserInfo, UserInfoList)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE User_Get(IN p_UserID INT, IN p_Username VARCHAR(100), IN p_OrderBy VARCHAR(100), IN p_IsDisabled BOOLEAN)
BEGIN
    SELECT u.UserID, u.UserName, u.Password, u.UserDesc, u.PasswordQuestion, u.PasswordAnswer,
           u.IsDisabled, u.IsSystemUser, u.IsOnline, u.IsLockedOut,
           u.LastLoginDate, u.LastPasswordChangeDate, u.CreateDate, u.LastLockOutDate,
           u.FailedPasswordAttemptCount, u.FailedPasswordAnswerAttemptCount,
           u.CreatedUserID, u.ModifiedUserID, u.ModifiedDate, u.PersonID,
           u.HasLoginAfterUpgrade, u.ShowReportBuilderInstructions, u.IsWebApiUser, u.IsAuthProviderUserJustCreated,
           p.FirstName, p.MiddleInitial, p.LastName, p.PrimaryPhone, p.AlternatePhone, p.Email, p.PersonAddress,
           p.TimeZoneID, p.IsActiveDirectoryPerson, tz.KeyName, tz.DisplayName
      FROM security.Users u
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
      LEFT JOIN faster.IXLATOTimeZone tz ON tz.TimeZoneID = p.TimeZoneID
     WHERE (p_UserID IS NULL OR u.UserID = p_UserID)
       AND (p_Username IS NULL OR u.UserName = p_Username)
       AND (p_IsDisabled IS NULL OR u.IsDisabled = p_IsDisabled)
     ORDER BY CASE p_OrderBy WHEN 'UserID' THEN LPAD(u.UserID, 11, '0')
                             WHEN 'FirstName' THEN p.FirstName
                             WHEN 'LastName' THEN p.LastName
                             WHEN 'FullName' THEN CONCAT(p.FirstName, ' ', p.LastName)
                             ELSE u.UserName END;
END //

-- Users holding the permission in the domain through their domain role.
CREATE PROCEDURE User_DomainPermissionGet(IN p_DomainID INT, IN p_PermissionID INT)
BEGIN
    SELECT u.UserID, u.UserName, u.Password, u.UserDesc, u.PasswordQuestion, u.PasswordAnswer,
           u.IsDisabled, u.IsSystemUser, u.IsOnline, u.IsLockedOut,
           u.LastLoginDate, u.LastPasswordChangeDate, u.CreateDate, u.LastLockOutDate,
           u.FailedPasswordAttemptCount, u.FailedPasswordAnswerAttemptCount,
           u.CreatedUserID, u.ModifiedUserID, u.ModifiedDate, u.PersonID,
           u.HasLoginAfterUpgrade, u.ShowReportBuilderInstructions, u.IsWebApiUser, u.IsAuthProviderUserJustCreated,
           p.FirstName, p.MiddleInitial, p.LastName, p.PrimaryPhone, p.AlternatePhone, p.Email, p.PersonAddress,
           p.TimeZoneID, p.IsActiveDirectoryPerson, tz.KeyName, tz.DisplayName
      FROM security.Users u
      JOIN security.UserDomain ud ON ud.UserID = u.UserID AND ud.DomainID = p_DomainID
      JOIN security.RolePermission rp ON rp.RoleID = ud.RoleID AND rp.PermissionID = p_PermissionID AND rp.HasPermission = 1
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
      LEFT JOIN faster.IXLATOTimeZone tz ON tz.TimeZoneID = p.TimeZoneID
     ORDER BY u.UserName;
END //

CREATE PROCEDURE User_Insert(
    IN p_Username VARCHAR(100), IN p_Password VARCHAR(256), IN p_IsDisabled BOOLEAN, IN p_UserDesc VARCHAR(255),
    IN p_PasswordQuestion VARCHAR(255), IN p_PasswordAnswer VARCHAR(256), IN p_LastLoginDate DATETIME,
    IN p_LastPasswordChangeDate DATETIME, IN p_IsOnline BOOLEAN, IN p_IsLockedOut BOOLEAN, IN p_LastLockOutDate DATETIME,
    IN p_FailedPasswordAttemptCount INT, IN p_FailedPasswordAnswerAttemptCount INT, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT, IN p_PersonID INT, IN p_HasLoginAfterUpgrade BOOLEAN, IN p_ShowReportBuilderInstructions BOOLEAN,
    IN p_IsWebApiUser BOOLEAN, IN p_IsAuthProviderUserJustCreated BOOLEAN,
    IN p_CreatedUserID INT, OUT p_CreateDate DATETIME, OUT p_UserID INT)
BEGIN
    SET p_CreateDate = NOW();
    SET p_ModifiedDate = p_CreateDate;
    SET p_UserID = (SELECT COALESCE(MAX(UserID), 0) + 1 FROM security.Users);
    INSERT INTO security.Users (UserID, UserName, Password, UserDesc, PasswordQuestion, PasswordAnswer, IsDisabled, IsOnline,
        IsLockedOut, LastLoginDate, LastPasswordChangeDate, LastLockOutDate, FailedPasswordAttemptCount,
        FailedPasswordAnswerAttemptCount, PersonID, HasLoginAfterUpgrade, ShowReportBuilderInstructions, IsWebApiUser,
        IsAuthProviderUserJustCreated, CreatedUserID, CreateDate, ModifiedUserID, ModifiedDate)
    VALUES (p_UserID, p_Username, p_Password, p_UserDesc, p_PasswordQuestion, p_PasswordAnswer, COALESCE(p_IsDisabled, 0),
        COALESCE(p_IsOnline, 0), COALESCE(p_IsLockedOut, 0), p_LastLoginDate, p_LastPasswordChangeDate, p_LastLockOutDate,
        COALESCE(p_FailedPasswordAttemptCount, 0), COALESCE(p_FailedPasswordAnswerAttemptCount, 0), NULLIF(p_PersonID, 0),
        COALESCE(p_HasLoginAfterUpgrade, 0), COALESCE(p_ShowReportBuilderInstructions, 1), COALESCE(p_IsWebApiUser, 0),
        COALESCE(p_IsAuthProviderUserJustCreated, 0), COALESCE(p_CreatedUserID, 0), p_CreateDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
END //

CREATE PROCEDURE User_Update(
    IN p_Username VARCHAR(100), IN p_Password VARCHAR(256), IN p_IsDisabled BOOLEAN, IN p_UserDesc VARCHAR(255),
    IN p_PasswordQuestion VARCHAR(255), IN p_PasswordAnswer VARCHAR(256), IN p_LastLoginDate DATETIME,
    IN p_LastPasswordChangeDate DATETIME, IN p_IsOnline BOOLEAN, IN p_IsLockedOut BOOLEAN, IN p_LastLockOutDate DATETIME,
    IN p_FailedPasswordAttemptCount INT, IN p_FailedPasswordAnswerAttemptCount INT, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT, IN p_PersonID INT, IN p_HasLoginAfterUpgrade BOOLEAN, IN p_ShowReportBuilderInstructions BOOLEAN,
    IN p_IsWebApiUser BOOLEAN, IN p_IsAuthProviderUserJustCreated BOOLEAN, IN p_UserID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    UPDATE security.Users
       SET UserName = p_Username, Password = p_Password, UserDesc = p_UserDesc, PasswordQuestion = p_PasswordQuestion,
           PasswordAnswer = p_PasswordAnswer, IsDisabled = COALESCE(p_IsDisabled, 0), IsOnline = COALESCE(p_IsOnline, 0),
           IsLockedOut = COALESCE(p_IsLockedOut, 0), LastLoginDate = p_LastLoginDate,
           LastPasswordChangeDate = p_LastPasswordChangeDate, LastLockOutDate = p_LastLockOutDate,
           FailedPasswordAttemptCount = COALESCE(p_FailedPasswordAttemptCount, 0),
           FailedPasswordAnswerAttemptCount = COALESCE(p_FailedPasswordAnswerAttemptCount, 0),
           PersonID = NULLIF(p_PersonID, 0), HasLoginAfterUpgrade = COALESCE(p_HasLoginAfterUpgrade, 0),
           ShowReportBuilderInstructions = COALESCE(p_ShowReportBuilderInstructions, 1),
           IsWebApiUser = COALESCE(p_IsWebApiUser, 0), IsAuthProviderUserJustCreated = COALESCE(p_IsAuthProviderUserJustCreated, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE UserID = p_UserID;
END //

CREATE PROCEDURE User_Delete(IN p_UserID INT)
BEGIN
    DELETE FROM security.Users WHERE UserID = p_UserID;
END //

CREATE PROCEDURE User_IsValidated(IN p_UserName VARCHAR(100), IN p_Password VARCHAR(256))
BEGIN
    SELECT UserID FROM security.Users
     WHERE UserName = p_UserName AND Password = p_Password COLLATE utf8mb4_bin;
END //

-- A row when the user name is taken, or a user exists for the person (by name or by PersonID).
CREATE PROCEDURE User_IsExist(IN p_UserName VARCHAR(100), IN p_FirstName VARCHAR(100), IN p_LastName VARCHAR(100), IN p_PersonID INT)
BEGIN
    SELECT u.UserID
      FROM security.Users u
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
     WHERE (p_UserName IS NOT NULL AND u.UserName = p_UserName)
        OR (p_UserName IS NULL AND p_PersonID IS NULL AND p.FirstName = p_FirstName AND p.LastName = p_LastName)
        OR (p_PersonID IS NOT NULL AND u.PersonID = p_PersonID)
     LIMIT 1;
END //

CREATE PROCEDURE User_IsLocked(IN p_UserName VARCHAR(100))
BEGIN
    SELECT IsLockedOut FROM security.Users WHERE UserName = p_UserName;
END //

CREATE PROCEDURE User_IsSystemUser(IN p_UserName VARCHAR(100))
BEGIN
    SELECT IsSystemUser FROM security.Users WHERE UserName = p_UserName;
END //

CREATE PROCEDURE User_IsDisable(IN p_UserName VARCHAR(100))
BEGIN
    SELECT IsDisabled FROM security.Users WHERE UserName = p_UserName;
END //

CREATE PROCEDURE User_IsFirstTimeLogin(IN p_UserName VARCHAR(100))
BEGIN
    SELECT LastPasswordChangeDate, PasswordQuestion FROM security.Users WHERE UserName = p_UserName;
END //

-- ---------------------------------------------------------------------------------------------
-- Password self-service (change, question/answer, reset, lockout, unlock)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE User_PasswordGet(IN p_UserName VARCHAR(100))
BEGIN
    SELECT Password FROM security.Users WHERE UserName = p_UserName;
END //

-- One row affected when the password changed; a locked-out user is left as is.
CREATE PROCEDURE User_PasswordUpdate(IN p_Username VARCHAR(100), IN p_NewPassword VARCHAR(256))
BEGIN
    UPDATE security.Users
       SET Password = p_NewPassword, LastPasswordChangeDate = NOW(), FailedPasswordAttemptCount = 0
     WHERE UserName = p_Username AND IsLockedOut = 0;
END //

CREATE PROCEDURE User_QuestionAnswerUpdate(IN p_Username VARCHAR(100), IN p_Question VARCHAR(255), IN p_Answer VARCHAR(256))
BEGIN
    UPDATE security.Users
       SET PasswordQuestion = p_Question, PasswordAnswer = p_Answer, FailedPasswordAnswerAttemptCount = 0
     WHERE UserName = p_Username;
END //

CREATE PROCEDURE User_PasswordAnswerGet(IN p_UserName VARCHAR(100))
BEGIN
    SELECT PasswordAnswer FROM security.Users WHERE UserName = p_UserName;
END //

CREATE PROCEDURE User_PasswordAnswerFailCountUpdate(IN p_UserName VARCHAR(100), OUT p_Count INT)
BEGIN
    UPDATE security.Users SET FailedPasswordAnswerAttemptCount = FailedPasswordAnswerAttemptCount + 1
     WHERE UserName = p_UserName;
    SET p_Count = COALESCE((SELECT FailedPasswordAnswerAttemptCount FROM security.Users WHERE UserName = p_UserName), 0);
END //

CREATE PROCEDURE User_LoginFailCountUpdate(IN p_UserName VARCHAR(100), OUT p_Count INT)
BEGIN
    UPDATE security.Users SET FailedPasswordAttemptCount = FailedPasswordAttemptCount + 1
     WHERE UserName = p_UserName;
    SET p_Count = COALESCE((SELECT FailedPasswordAttemptCount FROM security.Users WHERE UserName = p_UserName), 0);
END //

CREATE PROCEDURE User_Lock(IN p_UserName VARCHAR(100))
BEGIN
    UPDATE security.Users SET IsLockedOut = 1, LastLockOutDate = NOW() WHERE UserName = p_UserName;
END //

CREATE PROCEDURE User_Unlock(IN p_UserName VARCHAR(100))
BEGIN
    UPDATE security.Users
       SET IsLockedOut = 0, FailedPasswordAttemptCount = 0, FailedPasswordAnswerAttemptCount = 0
     WHERE UserName = p_UserName;
END //

CREATE PROCEDURE User_UserNameGet(IN p_UserID INT)
BEGIN
    SELECT UserName FROM security.Users WHERE UserID = p_UserID;
END //

-- The UserID when the user's role in the named domain grants the permission code.
CREATE PROCEDURE AuthorizationPermissionCheck(IN p_UserName VARCHAR(100), IN p_PermissionCode VARCHAR(100), IN p_DomainName VARCHAR(100))
BEGIN
    SELECT u.UserID
      FROM security.Users u
      JOIN security.UserDomain ud ON ud.UserID = u.UserID
      JOIN security.Domain d ON d.DomainID = ud.DomainID AND d.DomainName = p_DomainName
      JOIN security.RolePermission rp ON rp.RoleID = ud.RoleID AND rp.HasPermission = 1
      JOIN security.Permission pm ON pm.PermissionID = rp.PermissionID AND pm.PermissionCode = p_PermissionCode
     WHERE u.UserName = p_UserName
     LIMIT 1;
END //

-- ---------------------------------------------------------------------------------------------
-- User assignments (organization, storeroom, maintenance shop, fuel site, domain)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE UserOrganizationGet(IN p_UserID INT, IN p_Organization VARCHAR(50))
BEGIN
    SELECT uo.UserID, uo.Organization, uo.RoleID, uo.IsDefault, r.RoleName, o.OrganizationDesc, o.IsObsolete
      FROM security.UserOrganization uo
      JOIN security.Role r ON r.RoleID = uo.RoleID
      LEFT JOIN faster.TLOrganization o ON o.Organization = uo.Organization
     WHERE uo.UserID = p_UserID AND (p_Organization IS NULL OR uo.Organization = p_Organization)
     ORDER BY uo.Organization;
END //

CREATE PROCEDURE UserOrganizationInsert(IN p_UserID INT, IN p_Organization VARCHAR(50), IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    INSERT INTO security.UserOrganization (UserID, Organization, RoleID, IsDefault)
    VALUES (p_UserID, p_Organization, p_RoleID, COALESCE(p_IsDefault, 0));
END //

CREATE PROCEDURE UserOrganizationUpdate(IN p_UserID INT, IN p_Organization VARCHAR(50), IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    UPDATE security.UserOrganization SET RoleID = p_RoleID, IsDefault = COALESCE(p_IsDefault, 0)
     WHERE UserID = p_UserID AND Organization = p_Organization;
END //

CREATE PROCEDURE UserOrganizationDelete(IN p_UserID INT, IN p_Organization VARCHAR(50))
BEGIN
    DELETE FROM security.UserOrganization WHERE UserID = p_UserID AND Organization = p_Organization;
END //

CREATE PROCEDURE UserStoreroomGet(IN p_UserID INT, IN p_Storeroom VARCHAR(50), IN p_IsOutsourced BOOLEAN, IN p_IsObsolete BOOLEAN)
BEGIN
    SELECT us.UserID, s.StoreroomID, us.Storeroom, us.RoleID, us.IsDefault, s.IsObsolete, r.RoleName, s.StoreroomDesc
      FROM security.UserStoreroom us
      JOIN security.Role r ON r.RoleID = us.RoleID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = us.Storeroom
     WHERE us.UserID = p_UserID
       AND (p_Storeroom IS NULL OR us.Storeroom = p_Storeroom)
       AND (p_IsOutsourced IS NULL OR p_IsOutsourced = 0 OR s.IsOutsourced = 1)
       AND (p_IsObsolete IS NULL OR s.IsObsolete = p_IsObsolete)
     ORDER BY us.Storeroom;
END //

CREATE PROCEDURE UserStoreroomInsert(IN p_UserID INT, IN p_Storeroom VARCHAR(50), IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    INSERT INTO security.UserStoreroom (UserID, Storeroom, RoleID, IsDefault)
    VALUES (p_UserID, p_Storeroom, p_RoleID, COALESCE(p_IsDefault, 0));
END //

CREATE PROCEDURE UserStoreroomUpdate(IN p_UserID INT, IN p_Storeroom VARCHAR(50), IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    UPDATE security.UserStoreroom SET RoleID = p_RoleID, IsDefault = COALESCE(p_IsDefault, 0)
     WHERE UserID = p_UserID AND Storeroom = p_Storeroom;
END //

CREATE PROCEDURE UserStoreroomDelete(IN p_UserID INT, IN p_Storeroom VARCHAR(50))
BEGIN
    DELETE FROM security.UserStoreroom WHERE UserID = p_UserID AND Storeroom = p_Storeroom;
END //

CREATE PROCEDURE UserMaintShopGet(IN p_UserID INT, IN p_MaintShop VARCHAR(50), IN p_IsDefault BOOLEAN)
BEGIN
    SELECT um.UserID, um.MaintShop, m.MaintShopID, um.RoleID, um.IsDefault, r.RoleName, m.MaintShopDesc, m.IsObsolete
      FROM security.UserMaintShop um
      JOIN security.Role r ON r.RoleID = um.RoleID
      LEFT JOIN faster.TLMaintShop m ON m.MaintShop = um.MaintShop
     WHERE um.UserID = p_UserID
       AND (p_MaintShop IS NULL OR um.MaintShop = p_MaintShop)
       AND (p_IsDefault IS NULL OR um.IsDefault = p_IsDefault)
     ORDER BY um.MaintShop;
END //

CREATE PROCEDURE UserMaintShopInsert(IN p_UserID INT, IN p_MaintShop VARCHAR(50), IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    INSERT INTO security.UserMaintShop (UserID, MaintShop, RoleID, IsDefault)
    VALUES (p_UserID, p_MaintShop, p_RoleID, COALESCE(p_IsDefault, 0));
END //

CREATE PROCEDURE UserMaintShopUpdate(IN p_UserID INT, IN p_MaintShop VARCHAR(50), IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    UPDATE security.UserMaintShop SET RoleID = p_RoleID, IsDefault = COALESCE(p_IsDefault, 0)
     WHERE UserID = p_UserID AND MaintShop = p_MaintShop;
END //

CREATE PROCEDURE UserMaintShopDelete(IN p_UserID INT, IN p_MaintShop VARCHAR(50))
BEGIN
    DELETE FROM security.UserMaintShop WHERE UserID = p_UserID AND MaintShop = p_MaintShop;
END //

CREATE PROCEDURE UserFuelSiteGet(IN p_UserID INT, IN p_VendorFuelSiteID INT)
BEGIN
    SELECT uf.UserID, uf.VendorFuelSiteID, uf.RoleID, uf.IsDefault, r.RoleName, f.FuelSite, f.FuelSiteDesc
      FROM security.UserFuelSite uf
      JOIN security.Role r ON r.RoleID = uf.RoleID
      LEFT JOIN vendor.VendorFuelSite f ON f.VendorFuelSiteID = uf.VendorFuelSiteID
     WHERE uf.UserID = p_UserID AND (p_VendorFuelSiteID IS NULL OR uf.VendorFuelSiteID = p_VendorFuelSiteID)
     ORDER BY f.FuelSite;
END //

CREATE PROCEDURE UserFuelSiteInsert(IN p_UserID INT, IN p_VendorFuelSiteID INT, IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    INSERT INTO security.UserFuelSite (UserID, VendorFuelSiteID, RoleID, IsDefault)
    VALUES (p_UserID, p_VendorFuelSiteID, p_RoleID, COALESCE(p_IsDefault, 0));
END //

-- Called by UserFuelSite with the site's ID and by Role (custom role) with its code.
CREATE PROCEDURE UserFuelSiteUpdate(IN p_UserID INT, IN p_VendorFuelSiteID INT, IN p_FuelSite VARCHAR(50), IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    UPDATE security.UserFuelSite SET RoleID = p_RoleID, IsDefault = COALESCE(p_IsDefault, 0)
     WHERE UserID = p_UserID
       AND VendorFuelSiteID = COALESCE(p_VendorFuelSiteID,
                (SELECT f.VendorFuelSiteID FROM vendor.VendorFuelSite f WHERE f.FuelSite = p_FuelSite LIMIT 1));
END //

CREATE PROCEDURE UserFuelSiteDelete(IN p_UserID INT, IN p_VendorFuelSiteID INT)
BEGIN
    DELETE FROM security.UserFuelSite WHERE UserID = p_UserID AND VendorFuelSiteID = p_VendorFuelSiteID;
END //

CREATE PROCEDURE UserDomainGet(IN p_UserID INT, IN p_DomainID INT)
BEGIN
    SELECT ud.UserID, ud.DomainID, ud.RoleID, ud.IsDefault, r.RoleName, d.DomainName
      FROM security.UserDomain ud
      JOIN security.Role r ON r.RoleID = ud.RoleID
      JOIN security.Domain d ON d.DomainID = ud.DomainID
     WHERE ud.UserID = p_UserID AND (p_DomainID IS NULL OR ud.DomainID = p_DomainID)
     ORDER BY ud.DomainID;
END //

CREATE PROCEDURE UserDomainInsert(IN p_UserID INT, IN p_DomainID INT, IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    INSERT INTO security.UserDomain (UserID, DomainID, RoleID, IsDefault)
    VALUES (p_UserID, p_DomainID, p_RoleID, COALESCE(p_IsDefault, 0));
END //

CREATE PROCEDURE UserDomainUpdate(IN p_UserID INT, IN p_DomainID INT, IN p_RoleID INT, IN p_IsDefault BOOLEAN)
BEGIN
    UPDATE security.UserDomain SET RoleID = p_RoleID, IsDefault = COALESCE(p_IsDefault, 0)
     WHERE UserID = p_UserID AND DomainID = p_DomainID;
END //

CREATE PROCEDURE UserDomainDelete(IN p_UserID INT, IN p_DomainID INT)
BEGIN
    DELETE FROM security.UserDomain WHERE UserID = p_UserID AND DomainID = p_DomainID;
END //

-- ---------------------------------------------------------------------------------------------
-- Roles and their permissions (Role, RoleInfo, RoleList, RolePermission*, the permission load)
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE Role_Get(IN p_RoleID INT, IN p_RoleName VARCHAR(100), IN p_RoleDesc VARCHAR(255), IN p_IsCustom BOOLEAN)
BEGIN
    SELECT RoleID, RoleName, RoleDesc, IsCustom, RoleCreatedDate, RoleCreatedUserID, RoleModifiedDate, RoleModifiedUserID
      FROM security.Role
     WHERE (p_RoleID IS NULL OR RoleID = p_RoleID)
       AND (p_RoleName IS NULL OR RoleName = p_RoleName)
       AND (p_RoleDesc IS NULL OR RoleDesc = p_RoleDesc)
       AND (p_IsCustom IS NULL OR IsCustom = p_IsCustom)
     ORDER BY RoleName;
END //

CREATE PROCEDURE Role_Insert(
    IN p_RoleName VARCHAR(100), IN p_RoleDesc VARCHAR(255), IN p_IsCustom BOOLEAN,
    OUT p_RoleModifiedDate DATETIME, IN p_RoleModifiedUserID INT,
    OUT p_RoleCreatedDate DATETIME, IN p_RoleCreatedUserID INT, OUT p_RoleID INT)
BEGIN
    SET p_RoleCreatedDate = NOW();
    SET p_RoleModifiedDate = p_RoleCreatedDate;
    SET p_RoleID = (SELECT COALESCE(MAX(RoleID), 0) + 1 FROM security.Role);
    INSERT INTO security.Role (RoleID, RoleName, RoleDesc, IsCustom, RoleCreatedUserID, RoleCreatedDate, RoleModifiedUserID, RoleModifiedDate)
    VALUES (p_RoleID, p_RoleName, p_RoleDesc, COALESCE(p_IsCustom, 0), COALESCE(p_RoleCreatedUserID, 0), p_RoleCreatedDate,
            COALESCE(p_RoleModifiedUserID, p_RoleCreatedUserID, 0), p_RoleModifiedDate);
END //

CREATE PROCEDURE Role_Update(
    IN p_RoleName VARCHAR(100), IN p_RoleDesc VARCHAR(255), IN p_IsCustom BOOLEAN,
    OUT p_RoleModifiedDate DATETIME, IN p_RoleModifiedUserID INT, IN p_RoleID INT)
BEGIN
    SET p_RoleModifiedDate = NOW();
    UPDATE security.Role
       SET RoleName = p_RoleName, RoleDesc = p_RoleDesc, IsCustom = COALESCE(p_IsCustom, 0),
           RoleModifiedUserID = COALESCE(p_RoleModifiedUserID, 0), RoleModifiedDate = p_RoleModifiedDate
     WHERE RoleID = p_RoleID;
END //

CREATE PROCEDURE Role_Delete(IN p_RoleID INT)
BEGIN
    DELETE FROM security.RolePermission WHERE RoleID = p_RoleID;
    DELETE FROM security.Role WHERE RoleID = p_RoleID;
END //

-- The role's permission rows, by permission ID or code, optionally only granted/denied ones.
CREATE PROCEDURE RolePermissionGet(IN p_RoleID INT, IN p_PermissionID INT, IN p_PermissionCode VARCHAR(100), IN p_HasPermission BOOLEAN)
BEGIN
    SELECT rp.RoleID, rp.PermissionID, rp.HasPermission, p.PermissionCode, p.FriendlyName, r.RoleName
      FROM security.RolePermission rp
      JOIN security.Permission p ON p.PermissionID = rp.PermissionID
      JOIN security.Role r ON r.RoleID = rp.RoleID
     WHERE rp.RoleID = p_RoleID
       AND (p_PermissionID IS NULL OR rp.PermissionID = p_PermissionID)
       AND (p_PermissionCode IS NULL OR p.PermissionCode = p_PermissionCode)
       AND (p_HasPermission IS NULL OR rp.HasPermission = p_HasPermission)
     ORDER BY rp.PermissionID;
END //

CREATE PROCEDURE RolePermissionInsert(IN p_RoleID INT, IN p_PermissionID INT, IN p_HasPermission BOOLEAN)
BEGIN
    INSERT INTO security.RolePermission (RoleID, PermissionID, HasPermission)
    VALUES (p_RoleID, p_PermissionID, COALESCE(p_HasPermission, 0));
END //

CREATE PROCEDURE RolePermissionUpdate(IN p_RoleID INT, IN p_PermissionID INT, IN p_HasPermission BOOLEAN)
BEGIN
    UPDATE security.RolePermission SET HasPermission = COALESCE(p_HasPermission, 0)
     WHERE RoleID = p_RoleID AND PermissionID = p_PermissionID;
END //

CREATE PROCEDURE RolePermissionDelete(IN p_RoleID INT, IN p_PermissionID INT)
BEGIN
    DELETE FROM security.RolePermission WHERE RoleID = p_RoleID AND PermissionID = p_PermissionID;
END //

-- ---------------------------------------------------------------------------------------------
-- Permission catalogue and domains
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE PermissionGet(IN p_PermissionID INT, IN p_PermissionCode VARCHAR(100))
BEGIN
    SELECT PermissionID, PermissionCode, FriendlyName
      FROM security.Permission
     WHERE (p_PermissionID IS NULL OR PermissionID = p_PermissionID)
       AND (p_PermissionCode IS NULL OR PermissionCode = p_PermissionCode)
     ORDER BY PermissionID;
END //

CREATE PROCEDURE PermissionInsert(IN p_PermissionID INT, IN p_PermissionCode VARCHAR(100), IN p_FriendlyName VARCHAR(255))
BEGIN
    INSERT INTO security.Permission (PermissionID, PermissionCode, FriendlyName)
    VALUES (p_PermissionID, p_PermissionCode, COALESCE(p_FriendlyName, p_PermissionCode));
END //

CREATE PROCEDURE PermissionUpdate(IN p_PermissionID INT, IN p_PermissionCode VARCHAR(100), IN p_FriendlyName VARCHAR(255))
BEGIN
    UPDATE security.Permission SET PermissionCode = p_PermissionCode, FriendlyName = COALESCE(p_FriendlyName, p_PermissionCode)
     WHERE PermissionID = p_PermissionID;
END //

CREATE PROCEDURE PermissionDelete(IN p_PermissionID INT)
BEGIN
    DELETE FROM security.Permission WHERE PermissionID = p_PermissionID;
END //

CREATE PROCEDURE DomainGet(IN p_DomainID INT, IN p_DomainName VARCHAR(100))
BEGIN
    SELECT DomainID, DomainName, PermissionStart, PermissionEnd
      FROM security.Domain
     WHERE (p_DomainID IS NULL OR DomainID = p_DomainID)
       AND (p_DomainName IS NULL OR DomainName = p_DomainName)
     ORDER BY DomainID;
END //

CREATE PROCEDURE DomainInsert(IN p_DomainID INT, IN p_DomainName VARCHAR(100), IN p_PermissionStart INT, IN p_PermissionEnd INT)
BEGIN
    INSERT INTO security.Domain (DomainID, DomainName, PermissionStart, PermissionEnd)
    VALUES (NULLIF(p_DomainID, 0), p_DomainName, p_PermissionStart, p_PermissionEnd);
END //

CREATE PROCEDURE DomainUpdate(IN p_DomainID INT, IN p_DomainName VARCHAR(100), IN p_PermissionStart INT, IN p_PermissionEnd INT)
BEGIN
    UPDATE security.Domain SET DomainName = p_DomainName, PermissionStart = p_PermissionStart, PermissionEnd = p_PermissionEnd
     WHERE DomainID = p_DomainID;
END //

CREATE PROCEDURE DomainDelete(IN p_DomainID INT)
BEGIN
    DELETE FROM security.Domain WHERE DomainID = p_DomainID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Seed
-- ---------------------------------------------------------------------------------------------

-- Domains in the order of FASTER.Application.Security.DomainName (DomainID = member value + 1).
INSERT INTO Domain (DomainID, DomainName, PermissionStart, PermissionEnd) VALUES
    (1, 'Home', 10000, 19999),
    (2, 'Assets', 20000, 29999),
    (3, 'Inventory', 30000, 39999),
    (4, 'Maintenance', 40000, 49999),
    (5, 'Fuel', 50000, 59999),
    (6, 'Accounting', 60000, 69999),
    (7, 'Reports', 70000, 79999),
    (8, 'Setup', 80000, 89999),
    (9, 'Vendors', 90000, 99999),
    (10, 'Dashboard', 100000, 109999),
    (11, 'Integrations', 110000, 119999),
    (12, 'ApiAddOn', 120000, 129999);

-- The permission catalogue: every member of the permission enums (Security/*Perm.cs), ID = value.
INSERT INTO Permission (PermissionID, PermissionCode, FriendlyName) VALUES
    (3003, 'PartIdentificationView', 'Part Identification View'),
    (3004, 'PartIdentificationEdit', 'Part Identification Edit'),
    (3005, 'PartStockSettingsView', 'Part Stock Settings View'),
    (3006, 'PartStockSettingsEdit', 'Part Stock Settings Edit'),
    (3007, 'PartInventoryCountView', 'Part Inventory Count View'),
    (3008, 'PartCyclicalCycleView', 'Part Cyclical Cycle View'),
    (3009, 'PartVendorPartView', 'Part Vendor Part View'),
    (3010, 'PartVendorPartEdit', 'Part Vendor Part Edit'),
    (3011, 'PartVendorPartDelete', 'Part Vendor Part Delete'),
    (3012, 'PartEquivPartView', 'Part Equiv Part View'),
    (3013, 'PartEquivPartEdit', 'Part Equiv Part Edit'),
    (3014, 'PartEquivPartDelete', 'Part Equiv Part Delete'),
    (3015, 'PartCustomSpecView', 'Part Custom Spec View'),
    (3016, 'PartCustomSpecEdit', 'Part Custom Spec Edit'),
    (3017, 'PartCustomSpecDelete', 'Part Custom Spec Delete'),
    (3018, 'PartPriceSettingView', 'Part Price Setting View'),
    (3019, 'PartPriceSettingEdit', 'Part Price Setting Edit'),
    (3020, 'PartWarrantiesView', 'Part Warranties View'),
    (3021, 'PartWarrantiesEdit', 'Part Warranties Edit'),
    (3022, 'PartWarrantiesDelete', 'Part Warranties Delete'),
    (3023, 'PartNotesView', 'Part Notes View'),
    (3024, 'PartNotesEdit', 'Part Notes Edit'),
    (3025, 'PartNotesDelete', 'Part Notes Delete'),
    (3026, 'PartNotesOthersEdit', 'Part Notes Others Edit'),
    (3027, 'PartNotesOthersDelete', 'Part Notes Others Delete'),
    (3028, 'PartAttachmentsView', 'Part Attachments View'),
    (3029, 'PartAttachmentsEdit', 'Part Attachments Edit'),
    (3030, 'PartAttachmentsDelete', 'Part Attachments Delete'),
    (3031, 'PartAdjustCount', 'Part Adjust Count'),
    (3032, 'PartOrderNotesView', 'Part Order Notes View'),
    (3033, 'PartOrderNotesEdit', 'Part Order Notes Edit'),
    (3034, 'PartOrderNotesDelete', 'Part Order Notes Delete'),
    (3035, 'PartOrderNotesOthersEdit', 'Part Order Notes Others Edit'),
    (3036, 'PartOrderNotesOthersDelete', 'Part Order Notes Others Delete'),
    (3037, 'PartVendorReturnView', 'Part Vendor Return View'),
    (3038, 'PartVendorReturnEdit', 'Part Vendor Return Edit'),
    (3039, 'PartVendorReturnDelete', 'Part Vendor Return Delete'),
    (3040, 'PartPerformInventory', 'Part Perform Inventory'),
    (3041, 'PartTransferPartView', 'Part Transfer Part View'),
    (3042, 'PartTransferPartEdit', 'Part Transfer Part Edit'),
    (3043, 'PartTransferPartDelete', 'Part Transfer Part Delete'),
    (3044, 'PartTransferInventory', 'Part Transfer Inventory'),
    (3045, 'PartOrderItems', 'Part Order Items'),
    (3046, 'PartReceiveItems', 'Part Receive Items'),
    (3047, 'PartInventoryReturnEdit', 'Part Inventory Return Edit'),
    (3048, 'PartInventoryReturnView', 'Part Inventory Return View'),
    (3049, 'PartInventoryReturnDelete', 'Part Inventory Return Delete'),
    (3050, 'CoreReturnEdit', 'Core Return Edit'),
    (3051, 'CoreReturnView', 'Core Return View'),
    (3052, 'CoreReturnDelete', 'Core Return Delete'),
    (3053, 'WarrantyReturnEdit', 'Warranty Return Edit'),
    (3054, 'WarrantyReturnView', 'Warranty Return View'),
    (3055, 'WarrantyReturnDelete', 'Warranty Return Delete'),
    (3056, 'PartSubstitutePartView', 'Part Substitute Part View'),
    (3057, 'PartSubstitutePartEdit', 'Part Substitute Part Edit'),
    (3058, 'PartSubstitutePartDelete', 'Part Substitute Part Delete'),
    (3059, 'PartIssueSearch', 'Part Issue Search'),
    (3060, 'PartReassign', 'Part Reassign'),
    (3061, 'PartHistoryView', 'Part History View'),
    (3062, 'PartMerge', 'Part Merge'),
    (3063, 'PartsCostingMethodChange', 'Parts Costing Method Change'),
    (3064, 'PartsCostingMethodView', 'Parts Costing Method View'),
    (3065, 'PartBarcodeRangePrint', 'Part Barcode Range Print'),
    (3066, 'PartBarcodeFieldPrint', 'Part Barcode Field Print'),
    (3067, 'PartReorderItems', 'Part Reorder Items'),
    (3068, 'PartListView', 'Part List View'),
    (3069, 'PartListEdit', 'Part List Edit'),
    (3070, 'PartListDelete', 'Part List Delete'),
    (3071, 'PartSetObsolete', 'Part Set Obsolete'),
    (3072, 'PartCanOverridePriceVariance', 'Part Can Override Price Variance'),
    (3073, 'PartAdjustPrice', 'Part Adjust Price'),
    (3074, 'PartItemRequestNoteEdit', 'Part Item Request Note Edit'),
    (3075, 'PartItemRequestNoteDelete', 'Part Item Request Note Delete'),
    (3076, 'PartRequestUnassignUser', 'Part Request Unassign User'),
    (10001, 'HomeChangePassword', 'Home Change Password'),
    (10002, 'HomePasswordSecurityQuestionEdit', 'Home Password Security Question Edit'),
    (10003, 'HomeIdentificationEdit', 'Home Identification Edit'),
    (10004, 'HomeTimeZoneEdit', 'Home Time Zone Edit'),
    (20001, 'AssetCreate', 'Asset Create'),
    (20002, 'AssetManageTemplates', 'Asset Manage Templates'),
    (20003, 'AssetAcquisitionPlanning', 'Asset Acquisition Planning'),
    (20004, 'AssetAcquisitionPlanningView', 'Asset Acquisition Planning View'),
    (20005, 'AssetAcquisitionPlanningEdit', 'Asset Acquisition Planning Edit'),
    (20006, 'AssetAcquisitionPlanningDelete', 'Asset Acquisition Planning Delete'),
    (20007, 'AssetReassignByAsset', 'Asset Reassign By Asset'),
    (20008, 'AssetReassignByDepartment', 'Asset Reassign By Department'),
    (20009, 'AssetIdentificationView', 'Asset Identification View'),
    (20010, 'AssetIdentificationEdit', 'Asset Identification Edit'),
    (20011, 'AssetIdentificationDelete', 'Asset Identification Delete'),
    (20012, 'AssetStandardSpecView', 'Asset Standard Spec View'),
    (20013, 'AssetStandardSpecEdit', 'Asset Standard Spec Edit'),
    (20014, 'AssetStandardSpecDelete', 'Asset Standard Spec Delete'),
    (20015, 'AssetCustomSpecView', 'Asset Custom Spec View'),
    (20016, 'AssetCustomSpecEdit', 'Asset Custom Spec Edit'),
    (20017, 'AssetCustomSpecDelete', 'Asset Custom Spec Delete'),
    (20018, 'AssetLifeCycleView', 'Asset Life Cycle View'),
    (20019, 'AssetLifeCycleEdit', 'Asset Life Cycle Edit'),
    (20020, 'AssetLifeCycleDelete', 'Asset Life Cycle Delete'),
    (20021, 'AssetBillingView', 'Asset Billing View'),
    (20022, 'AssetBillingEdit', 'Asset Billing Edit'),
    (20023, 'AssetBillingDelete', 'Asset Billing Delete'),
    (20024, 'AssetMetersView', 'Asset Meters View'),
    (20025, 'AssetMetersEdit', 'Asset Meters Edit'),
    (20026, 'AssetMetersDelete', 'Asset Meters Delete'),
    (20027, 'AssetPMsView', 'Asset P Ms View'),
    (20028, 'AssetPMsEdit', 'Asset P Ms Edit'),
    (20029, 'AssetPMsDelete', 'Asset P Ms Delete'),
    (20030, 'AssetSAsView', 'Asset S As View'),
    (20031, 'AssetSAsEdit', 'Asset S As Edit'),
    (20032, 'AssetSAsDelete', 'Asset S As Delete'),
    (20033, 'AssetWarrantiesView', 'Asset Warranties View'),
    (20034, 'AssetWarrantiesEdit', 'Asset Warranties Edit'),
    (20035, 'AssetWarrantiesDelete', 'Asset Warranties Delete'),
    (20036, 'AssetMeterReadingEdit', 'Asset Meter Reading Edit'),
    (20037, 'AssetMeterReadingDelete', 'Asset Meter Reading Delete'),
    (20038, 'AssetMeterReadingOverride', 'Asset Meter Reading Override'),
    (20039, 'AssetParentAndChildView', 'Asset Parent And Child View'),
    (20040, 'AssetParentAndChildEdit', 'Asset Parent And Child Edit'),
    (20041, 'AssetParentAndChildDelete', 'Asset Parent And Child Delete'),
    (20042, 'AssetNotesView', 'Asset Notes View'),
    (20043, 'AssetNotesEdit', 'Asset Notes Edit'),
    (20044, 'AssetNotesDelete', 'Asset Notes Delete'),
    (20045, 'AssetNotesOthersEdit', 'Asset Notes Others Edit'),
    (20046, 'AssetNotesOthersDelete', 'Asset Notes Others Delete'),
    (20047, 'AssetContactsView', 'Asset Contacts View'),
    (20048, 'AssetContactsEdit', 'Asset Contacts Edit'),
    (20049, 'AssetContactsDelete', 'Asset Contacts Delete'),
    (20050, 'AssetAttachmentsView', 'Asset Attachments View'),
    (20051, 'AssetAttachmentsEdit', 'Asset Attachments Edit'),
    (20052, 'AssetAttachmentsDelete', 'Asset Attachments Delete'),
    (20053, 'AssetPartIssueView', 'Asset Part Issue View'),
    (20054, 'AssetWarrantyClaimView', 'Asset Warranty Claim View'),
    (20055, 'AssetWarrantyClaimEdit', 'Asset Warranty Claim Edit'),
    (20056, 'AssetWarrantyClaimDelete', 'Asset Warranty Claim Delete'),
    (20057, 'AssetWarrantyClaimNoteView', 'Asset Warranty Claim Note View'),
    (20058, 'AssetWarrantyClaimNoteEdit', 'Asset Warranty Claim Note Edit'),
    (20059, 'AssetWarrantyClaimNoteDelete', 'Asset Warranty Claim Note Delete'),
    (20060, 'AssetWarrantyClaimAttachmentView', 'Asset Warranty Claim Attachment View'),
    (20061, 'AssetWarrantyClaimAttachmentEdit', 'Asset Warranty Claim Attachment Edit'),
    (20062, 'AssetWarrantyClaimAttachmentDelete', 'Asset Warranty Claim Attachment Delete'),
    (20063, 'AssetWarrantyClaimNoteOthersEdit', 'Asset Warranty Claim Note Others Edit'),
    (20064, 'AssetWarrantyClaimNoteOthersDelete', 'Asset Warranty Claim Note Others Delete'),
    (20080, 'AssetRequiredMeterEdit', 'Asset Required Meter Edit'),
    (20082, 'AssetIdleHoursEdit', 'Asset Idle Hours Edit'),
    (20083, 'AssetMapLocationView', 'Asset Map Location View'),
    (20084, 'AssetMapLocationEdit', 'Asset Map Location Edit'),
    (20085, 'AssetCreateFromVINDecoder', 'Asset Create From VIN Decoder'),
    (20086, 'AssetUtilizationEdit', 'Asset Utilization Edit'),
    (20087, 'AssetUtilizationDelete', 'Asset Utilization Delete'),
    (20088, 'AssetUtilizationManage', 'Asset Utilization Manage'),
    (20089, 'AcquisitionPlanningAdd', 'Acquisition Planning Add'),
    (20090, 'Add', 'Add'),
    (20091, 'ADD_PM', 'ADD PM'),
    (20092, 'AddIncomingAsset', 'Add Incoming Asset'),
    (20093, 'AddTire', 'Add Tire'),
    (20094, 'Admin', 'Admin'),
    (20095, 'AS_UTILIZATION_WRITE', 'AS UTILIZATION WRITE'),
    (20096, 'Asset_CanDelete', 'Asset Can Delete'),
    (20097, 'Asset_CanEdit', 'Asset Can Edit'),
    (20098, 'Asset_CanView', 'Asset Can View'),
    (20099, 'AssetAcquireManagement_Delete', 'Asset Acquire Management Delete'),
    (20100, 'AssetAcquireManagement_Read', 'Asset Acquire Management Read'),
    (20101, 'AssetAcquireManagement_Write', 'Asset Acquire Management Write'),
    (20102, 'AssetAdmin', 'Asset Admin'),
    (20103, 'AssetBill_Add', 'Asset Bill Add'),
    (20104, 'AssetBill_Delete', 'Asset Bill Delete'),
    (20105, 'AssetBill_View', 'Asset Bill View'),
    (20106, 'AssetCycleDelete', 'Asset Cycle Delete'),
    (20107, 'AssetCycleEdit', 'Asset Cycle Edit'),
    (20108, 'AssetCycleView', 'Asset Cycle View'),
    (20109, 'AssetDelete', 'Asset Delete'),
    (20110, 'AssetDisposeDelete', 'Asset Dispose Delete'),
    (20111, 'AssetDisposeEdit', 'Asset Dispose Edit'),
    (20112, 'AssetDisposeView', 'Asset Dispose View'),
    (20113, 'AssetEdit', 'Asset Edit'),
    (20114, 'AssetEngineAdd', 'Asset Engine Add'),
    (20115, 'AssetEngineDelete', 'Asset Engine Delete'),
    (20116, 'AssetEngineIdleHoursAdd', 'Asset Engine Idle Hours Add'),
    (20117, 'AssetEngineView', 'Asset Engine View'),
    (20118, 'AssetFuelDelete', 'Asset Fuel Delete'),
    (20119, 'AssetFuelEdit', 'Asset Fuel Edit'),
    (20120, 'AssetFuelNew', 'Asset Fuel New'),
    (20121, 'AssetKeyChangeWrite', 'Asset Key Change Write'),
    (20122, 'AssetMantenanceDelete', 'Asset Mantenance Delete'),
    (20123, 'AssetMantenanceEdit', 'Asset Mantenance Edit'),
    (20124, 'AssetMantenanceView', 'Asset Mantenance View'),
    (20125, 'AssetMaximumMeterLimitOverride', 'Asset Maximum Meter Limit Override'),
    (20126, 'AssetMeter_Add', 'Asset Meter Add'),
    (20127, 'AssetMeter_Full', 'Asset Meter Full'),
    (20128, 'AssetMeterTransactionAdd', 'Asset Meter Transaction Add'),
    (20129, 'AssetMeterTransactionDelete', 'Asset Meter Transaction Delete'),
    (20130, 'AssetMeterTransactionsImport', 'Asset Meter Transactions Import'),
    (20131, 'AssetMeterTransactionView', 'Asset Meter Transaction View'),
    (20132, 'AssetNoteAdd', 'Asset Note Add'),
    (20133, 'AssetPmRead', 'Asset Pm Read'),
    (20134, 'AssetPmUpdate', 'Asset Pm Update'),
    (20135, 'AssetPmWrite', 'Asset Pm Write'),
    (20136, 'AssetPreventative', 'Asset Preventative'),
    (20137, 'AssetReassignByNumber', 'Asset Reassign By Number'),
    (20138, 'AssetSummaryView', 'Asset Summary View'),
    (20139, 'AssetUpdate', 'Asset Update'),
    (20140, 'AssetView', 'Asset View'),
    (20141, 'AssetView_200_30', 'Asset View 200 30'),
    (20142, 'AssetWarrantyAdd', 'Asset Warranty Add'),
    (20143, 'AssetWarrantyClaimNote_Add', 'Asset Warranty Claim Note Add'),
    (20144, 'AssetWarrantyDateCycleDelete', 'Asset Warranty Date Cycle Delete'),
    (20145, 'AssetWarrantyDateCycleEmployee', 'Asset Warranty Date Cycle Employee'),
    (20146, 'AssetWarrantyDateCycleView', 'Asset Warranty Date Cycle View'),
    (20147, 'AssetWarrantyMeterCycleAdd', 'Asset Warranty Meter Cycle Add'),
    (20148, 'AssetWarrantyMeterCycleDelete', 'Asset Warranty Meter Cycle Delete'),
    (20149, 'AssetWarrantyMeterCycleGet', 'Asset Warranty Meter Cycle Get'),
    (20150, 'CanAssetDelete', 'Can Asset Delete'),
    (20151, 'CanAssetEdit', 'Can Asset Edit'),
    (20152, 'CanAssetView', 'Can Asset View'),
    (20153, 'Delete', 'Delete'),
    (20154, 'DELETE_PM', 'DELETE PM'),
    (20155, 'DeleteAssetReplace', 'Delete Asset Replace'),
    (20156, 'DeleteIncomingAsset', 'Delete Incoming Asset'),
    (20157, 'DeleteTire', 'Delete Tire'),
    (20158, 'Edit', 'Edit'),
    (20159, 'Get', 'Get'),
    (20160, 'GET_PM', 'GET PM'),
    (20161, 'GetAsset', 'Get Asset'),
    (20162, 'GetAssetIncoming', 'Get Asset Incoming'),
    (20163, 'Maintenance', 'Maintenance'),
    (20164, 'ModifyAssetReplace', 'Modify Asset Replace'),
    (20165, 'PmAdd', 'Pm Add'),
    (20166, 'PmMeterCycleAdd', 'Pm Meter Cycle Add'),
    (20167, 'PmMeterCycleRemove', 'Pm Meter Cycle Remove'),
    (20168, 'PmMeterCycleView', 'Pm Meter Cycle View'),
    (20169, 'ReadTire', 'Read Tire'),
    (20170, 'Sch_Modi', 'Sch Modi'),
    (20171, 'TAssetOdometer_SelectAssetWithinOrganization', 'T Asset Odometer Select Asset Within Organization'),
    (20172, 'Transmission_Delete', 'Transmission Delete'),
    (20173, 'Transmission_Edit', 'Transmission Edit'),
    (20174, 'Transmission_View', 'Transmission View'),
    (20175, 'Vehicle', 'Vehicle'),
    (20176, 'View', 'View'),
    (20177, 'ViewAssetReplace', 'View Asset Replace'),
    (20178, 'ViewIncomingAsset', 'View Incoming Asset'),
    (20179, 'WarrantyClaimAttachmentLookup', 'Warranty Claim Attachment Lookup'),
    (20180, 'WOLab', 'WO Lab'),
    (30001, 'PartCreate', 'Part Create'),
    (30002, 'AddCostingMethod', 'Add Costing Method'),
    (30003, 'AddPartSubstitute', 'Add Part Substitute'),
    (30004, 'DeletePartRequestNote', 'Delete Part Request Note'),
    (30005, 'DeletePartSubstitute', 'Delete Part Substitute'),
    (30006, 'ItemRequestNote', 'Item Request Note'),
    (30007, 'MergedPartDetail_Add', 'Merged Part Detail Add'),
    (30008, 'PartAddObject', 'Part Add Object'),
    (30009, 'PartAttachmentCreate', 'Part Attachment Create'),
    (30010, 'PartGetObject', 'Part Get Object'),
    (30011, 'PartListObjectAdd', 'Part List Object Add'),
    (30012, 'PartListObjectDelete', 'Part List Object Delete'),
    (30013, 'PartListObjectView', 'Part List Object View'),
    (30014, 'PartMergeEdit', 'Part Merge Edit'),
    (30015, 'PartPriceOverride', 'Part Price Override'),
    (30016, 'PartPriceView', 'Part Price View'),
    (30017, 'PartRemoveObject', 'Part Remove Object'),
    (30018, 'PartStockSettingsGet', 'Part Stock Settings Get'),
    (30019, 'VendorPartUpdate', 'Vendor Part Update'),
    (30020, 'ViewCostingMethod', 'View Costing Method'),
    (30021, 'ViewPartSubstitute', 'View Part Substitute'),
    (40001, 'MaintenanceWorkOrderCreate', 'Maintenance Work Order Create'),
    (40002, 'MaintenanceWorkOrderDisableDowntime', 'Maintenance Work Order Disable Downtime'),
    (40003, 'MaintenanceWorkOrderOverrideMeter', 'Maintenance Work Order Override Meter'),
    (40004, 'MaintenanceWorkOrderUpdateDepartment', 'Maintenance Work Order Update Department'),
    (40005, 'MaintenanceWorkOrderUpdateBillCode', 'Maintenance Work Order Update Bill Code'),
    (40006, 'MaintenanceDirectChargeUpdateBillCode', 'Maintenance Direct Charge Update Bill Code'),
    (40007, 'MaintenanceRepairDelete', 'Maintenance Repair Delete'),
    (40008, 'MaintenanceRepairReOpen', 'Maintenance Repair Re Open'),
    (40009, 'MaintenanceScheduleRepairs', 'Maintenance Schedule Repairs'),
    (40010, 'MaintenanceTechWorkstation', 'Maintenance Tech Workstation'),
    (40011, 'MaintenanceDashboards', 'Maintenance Dashboards'),
    (40012, 'MaintenanceDocumentAttachmentsView', 'Maintenance Document Attachments View'),
    (40013, 'MaintenanceDocumentAttachmentsEdit', 'Maintenance Document Attachments Edit'),
    (40014, 'MaintenanceDocumentAttachmentsDelete', 'Maintenance Document Attachments Delete'),
    (40015, 'MaintenanceDocumentLaborEdit', 'Maintenance Document Labor Edit'),
    (40016, 'MaintenanceDocumentLaborView', 'Maintenance Document Labor View'),
    (40017, 'MaintenanceDocumentLaborDelete', 'Maintenance Document Labor Delete'),
    (40018, 'MaintenanceDocumentSubletEdit', 'Maintenance Document Sublet Edit'),
    (40019, 'MaintenanceDocumentSubletView', 'Maintenance Document Sublet View'),
    (40020, 'MaintenanceDocumentSubletDelete', 'Maintenance Document Sublet Delete'),
    (40021, 'MaintenanceDocumentOtherCostEdit', 'Maintenance Document Other Cost Edit'),
    (40022, 'MaintenanceDocumentOtherCostView', 'Maintenance Document Other Cost View'),
    (40023, 'MaintenanceDocumentOtherCostDelete', 'Maintenance Document Other Cost Delete'),
    (40024, 'MaintenanceDocumentMaintNoteEdit', 'Maintenance Document Maint Note Edit'),
    (40025, 'MaintenanceDocumentMaintNoteView', 'Maintenance Document Maint Note View'),
    (40026, 'MaintenanceDocumentMaintNoteDelete', 'Maintenance Document Maint Note Delete'),
    (40027, 'MaintenanceDocumentPartIssueEdit', 'Maintenance Document Part Issue Edit'),
    (40028, 'MaintenanceDocumentPartIssueView', 'Maintenance Document Part Issue View'),
    (40029, 'MaintenanceDocumentPartIssueReturnEdit', 'Maintenance Document Part Issue Return Edit'),
    (40030, 'MaintenanceDocumentIndirectLaborEdit', 'Maintenance Document Indirect Labor Edit'),
    (40031, 'MaintenanceDocumentIndirectLaborView', 'Maintenance Document Indirect Labor View'),
    (40032, 'MaintenanceDocumentIndirectLaborDelete', 'Maintenance Document Indirect Labor Delete'),
    (40033, 'MaintenanceDocumentIndirectRepairEdit', 'Maintenance Document Indirect Repair Edit'),
    (40034, 'MaintenanceDocumentIndirectRepairView', 'Maintenance Document Indirect Repair View'),
    (40035, 'MaintenanceDocumentIndirectRepairDelete', 'Maintenance Document Indirect Repair Delete'),
    (40036, 'MaintenanceDocumentMaintNoteOthersEdit', 'Maintenance Document Maint Note Others Edit'),
    (40037, 'MaintenanceDocumentMaintNoteOthersDelete', 'Maintenance Document Maint Note Others Delete'),
    (40038, 'MaintenanceManageShopFloor', 'Maintenance Manage Shop Floor'),
    (40039, 'MaintenanceWIP', 'Maintenance WIP'),
    (40040, 'MaintenanceWIPLogOff', 'Maintenance WIP Log Off'),
    (40041, 'MaintenancePendingRepairView', 'Maintenance Pending Repair View'),
    (40042, 'MaintenancePendingRepairEdit', 'Maintenance Pending Repair Edit'),
    (40043, 'MaintenancePendingRepairDelete', 'Maintenance Pending Repair Delete'),
    (40044, 'MaintenancePendingRepairNotesView', 'Maintenance Pending Repair Notes View'),
    (40045, 'MaintenancePendingRepairNotesEdit', 'Maintenance Pending Repair Notes Edit'),
    (40046, 'MaintenancePendingRepairNotesDelete', 'Maintenance Pending Repair Notes Delete'),
    (40047, 'MaintenancePendingRepairNotesOthersEdit', 'Maintenance Pending Repair Notes Others Edit'),
    (40048, 'MaintenancePendingRepairNotesOthersDelete', 'Maintenance Pending Repair Notes Others Delete'),
    (40049, 'MaintenancePendingRepairAttachmentView', 'Maintenance Pending Repair Attachment View'),
    (40050, 'MaintenancePendingRepairAttachmentEdit', 'Maintenance Pending Repair Attachment Edit'),
    (40051, 'MaintenancePendingRepairAttachmentDelete', 'Maintenance Pending Repair Attachment Delete'),
    (40052, 'MaintenancePendingRepairProductivityReviewView', 'Maintenance Pending Repair Productivity Review View'),
    (40053, 'MaintenancePendingRepairServiceRequestView', 'Maintenance Pending Repair Service Request View'),
    (40054, 'MaintenancePendingRepairServiceRequestEdit', 'Maintenance Pending Repair Service Request Edit'),
    (40055, 'MaintenancePendingRepairServiceRequestDelete', 'Maintenance Pending Repair Service Request Delete'),
    (40056, 'MaintenancePendingRepair', 'Maintenance Pending Repair'),
    (40057, 'MaintenanceDirectChargeCreate', 'Maintenance Direct Charge Create'),
    (40058, 'MaintenanceDirectChargeRepairView', 'Maintenance Direct Charge Repair View'),
    (40059, 'MaintenanceDirectChargeRepairEdit', 'Maintenance Direct Charge Repair Edit'),
    (40060, 'MaintenanceDirectChargeRepairDelete', 'Maintenance Direct Charge Repair Delete'),
    (40061, 'MaintenanceDirectChargePartIssueView', 'Maintenance Direct Charge Part Issue View'),
    (40062, 'MaintenanceDirectChargePartIssueEdit', 'Maintenance Direct Charge Part Issue Edit'),
    (40063, 'MaintenanceDirectChargePartIssueDelete', 'Maintenance Direct Charge Part Issue Delete'),
    (40064, 'MaintenanceDirectChargeOtherCostView', 'Maintenance Direct Charge Other Cost View'),
    (40065, 'MaintenanceDirectChargeOtherCostEdit', 'Maintenance Direct Charge Other Cost Edit'),
    (40066, 'MaintenanceDirectChargeOtherCostDelete', 'Maintenance Direct Charge Other Cost Delete'),
    (40067, 'MaintenanceDirectChargeNotesView', 'Maintenance Direct Charge Notes View'),
    (40068, 'MaintenanceDirectChargeNotesEdit', 'Maintenance Direct Charge Notes Edit'),
    (40069, 'MaintenanceDirectChargeNotesDelete', 'Maintenance Direct Charge Notes Delete'),
    (40070, 'MaintenanceDirectChargeNotesOthersEdit', 'Maintenance Direct Charge Notes Others Edit'),
    (40071, 'MaintenanceDirectChargeNotesOthersDelete', 'Maintenance Direct Charge Notes Others Delete'),
    (40072, 'MaintenanceDirectChargeAttachmentsView', 'Maintenance Direct Charge Attachments View'),
    (40073, 'MaintenanceDirectChargeAttachmentsEdit', 'Maintenance Direct Charge Attachments Edit'),
    (40074, 'MaintenanceDirectChargeAttachmentsDelete', 'Maintenance Direct Charge Attachments Delete'),
    (40075, 'MaintenancePartIssueSearch', 'Maintenance Part Issue Search'),
    (40076, 'MaintenanceCertificationView', 'Maintenance Certification View'),
    (40077, 'MaintenanceCertificationAssign', 'Maintenance Certification Assign'),
    (40078, 'MaintenanceCertificationEdit', 'Maintenance Certification Edit'),
    (40079, 'MaintenanceCertificationDelete', 'Maintenance Certification Delete'),
    (40080, 'MaintenanceWorkOrderReOpen', 'Maintenance Work Order Re Open'),
    (40081, 'MaintenanceTaskListDelete', 'Maintenance Task List Delete'),
    (40082, 'MaintenanceTaskListEdit', 'Maintenance Task List Edit'),
    (40083, 'MaintenanceTaskListView', 'Maintenance Task List View'),
    (40084, 'MaintenanceTaskCommentEdit', 'Maintenance Task Comment Edit'),
    (40085, 'MaintenanceTaskResultEdit', 'Maintenance Task Result Edit'),
    (40086, 'MaintenanceRepairReasonChange', 'Maintenance Repair Reason Change'),
    (40087, 'MaintenanceDirectChargeDelete', 'Maintenance Direct Charge Delete'),
    (40088, 'MaintenanceWorkOrderDelete', 'Maintenance Work Order Delete'),
    (40089, 'MaintenanceUpdateRepairsLaborView', 'Maintenance Update Repairs Labor View'),
    (40090, 'MaintenanceWorkOrderMaintenanceShopUpdate', 'Maintenance Work Order Maintenance Shop Update'),
    (40098, 'CanAuthorizeDocument', 'Can Authorize Document'),
    (40100, 'MaintenanceAlertView', 'Maintenance Alert View'),
    (40101, 'MaintenanceAlertEdit', 'Maintenance Alert Edit'),
    (40102, 'MaintenanceAlertLookupView', 'Maintenance Alert Lookup View'),
    (40103, 'MaintenanceAlertLookupEdit', 'Maintenance Alert Lookup Edit'),
    (40104, 'MaintenanceCustomerAppointmentView', 'Maintenance Customer Appointment View'),
    (40105, 'MaintenanceCustomerAppointmentEdit', 'Maintenance Customer Appointment Edit'),
    (40106, 'MaintenanceCustomerAppointmentCancel', 'Maintenance Customer Appointment Cancel'),
    (40107, 'MaintenanceAlertLookupDelete', 'Maintenance Alert Lookup Delete'),
    (40108, 'MaintenanceCalendarView', 'Maintenance Calendar View'),
    (40109, 'MaintenancePlannedIndirectLaborEdit', 'Maintenance Planned Indirect Labor Edit'),
    (40110, 'MaintenancePlannedIndirectLaborView', 'Maintenance Planned Indirect Labor View'),
    (40111, 'MaintenancePlannedIndirectLaborDelete', 'Maintenance Planned Indirect Labor Delete'),
    (40112, 'RepairTimeStandardEdit', 'Repair Time Standard Edit'),
    (40113, 'Alert', 'Alert'),
    (40114, 'AlertCodeMappingView', 'Alert Code Mapping View'),
    (40115, 'AlertGet', 'Alert Get'),
    (40116, 'AlertLookupAdd', 'Alert Lookup Add'),
    (40117, 'AlertLookupRead', 'Alert Lookup Read'),
    (40118, 'AlertMappingDelete', 'Alert Mapping Delete'),
    (40119, 'AlertMappingEdit', 'Alert Mapping Edit'),
    (40120, 'AlertMappingGet', 'Alert Mapping Get'),
    (40121, 'AlertNotificationMessageView', 'Alert Notification Message View'),
    (40122, 'AlertProperties', 'Alert Properties'),
    (40123, 'EditRepairRules', 'Edit Repair Rules'),
    (40124, 'GetAlertLookupInfo', 'Get Alert Lookup Info'),
    (40125, 'GetAlertLookupList', 'Get Alert Lookup List'),
    (40126, 'IndirectLabor_Add', 'Indirect Labor Add'),
    (40127, 'IndirectLabor_Delete', 'Indirect Labor Delete'),
    (40128, 'IndirectLabor_View', 'Indirect Labor View'),
    (40129, 'IndirectLaborGet', 'Indirect Labor Get'),
    (40130, 'IndirectRepairDelete', 'Indirect Repair Delete'),
    (40131, 'IndirectRepairEdit', 'Indirect Repair Edit'),
    (40132, 'IndirectRepairView', 'Indirect Repair View'),
    (40133, 'MaintAlertNotificationMessageDelete', 'Maint Alert Notification Message Delete'),
    (40134, 'MaintAlertNotificationMessageEdit', 'Maint Alert Notification Message Edit'),
    (40135, 'MaintAlertNotificationMessageView', 'Maint Alert Notification Message View'),
    (40136, 'MaintDelete', 'Maint Delete'),
    (40137, 'MaintEdit', 'Maint Edit'),
    (40138, 'MaintenanceAlertWrite', 'Maintenance Alert Write'),
    (40139, 'MaintReferenceAlertNew', 'Maint Reference Alert New'),
    (40140, 'MaintReferenceAlertView', 'Maint Reference Alert View'),
    (40141, 'MaintView', 'Maint View'),
    (40142, 'PartAdd', 'Part Add'),
    (40143, 'PartGet', 'Part Get'),
    (40144, 'PlannedIndirectLaborInquire', 'Planned Indirect Labor Inquire'),
    (40145, 'ReturnAndReceivePerm', 'Return And Receive Perm'),
    (40146, 'ServicePlannerCreate', 'Service Planner Create'),
    (40147, 'ServicePlannerView', 'Service Planner View'),
    (40148, 'ViewRepairRules', 'View Repair Rules'),
    (40149, 'WorkOrderAttachment', 'Work Order Attachment'),
    (40150, 'WorkOrderAttachmentView', 'Work Order Attachment View'),
    (40151, 'WorkOrderAttachmentViewEdit', 'Work Order Attachment View Edit'),
    (50001, 'FuelTransactionImport', 'Fuel Transaction Import'),
    (50002, 'FuelTransactionCreate', 'Fuel Transaction Create'),
    (50003, 'FuelTransactionView', 'Fuel Transaction View'),
    (50004, 'FuelTransactionEdit', 'Fuel Transaction Edit'),
    (50005, 'FuelTransactionDelete', 'Fuel Transaction Delete'),
    (50006, 'FuelMeterReadingOverride', 'Fuel Meter Reading Override'),
    (50007, 'MergeFuelSiteDispenserMapping', 'Merge Fuel Site Dispenser Mapping'),
    (50008, 'FuelFileRecordsParse', 'Fuel File Records Parse'),
    (50009, 'ImportSiteDispenserMappings', 'Import Site Dispenser Mappings'),
    (50010, 'FuelCardTransactionReplacementAdd', 'Fuel Card Transaction Replacement Add'),
    (50011, 'FuelClassify_Edit', 'Fuel Classify Edit'),
    (50012, 'FuelImportConfiguration', 'Fuel Import Configuration'),
    (50013, 'FuelManage', 'Fuel Manage'),
    (50014, 'FuelTransactionChange', 'Fuel Transaction Change'),
    (50015, 'Layout', 'Layout'),
    (50016, 'TransactionGet', 'Transaction Get'),
    (60001, 'AccountingCreate', 'Accounting Create'),
    (60002, 'AccountingView', 'Accounting View'),
    (60003, 'AccountingBudgetCreate', 'Accounting Budget Create'),
    (60004, 'AccountingBudgetView', 'Accounting Budget View'),
    (60005, 'AccountingSearchView', 'Accounting Search View'),
    (60006, 'AccountingCreditCardView', 'Accounting Credit Card View'),
    (60007, 'AccountingCreditCardEdit', 'Accounting Credit Card Edit'),
    (60008, 'AccountingBillingAdjustmentAdd', 'Accounting Billing Adjustment Add'),
    (60009, 'AccountingBillingAdjustmentView', 'Accounting Billing Adjustment View'),
    (60010, 'AccountingBillingAdjustmentSearchView', 'Accounting Billing Adjustment Search View'),
    (60021, 'AccountingCreditCardDelete', 'Accounting Credit Card Delete'),
    (60022, 'AccountingVendorCreditView', 'Accounting Vendor Credit View'),
    (60023, 'AccountingVendorCreditEdit', 'Accounting Vendor Credit Edit'),
    (60024, 'AccountingVendorCreditDelete', 'Accounting Vendor Credit Delete'),
    (60025, 'AccountingBillingStatementsView', 'Accounting Billing Statements View'),
    (60026, 'AccountingBillingStatementsEdit', 'Accounting Billing Statements Edit'),
    (60027, 'AccountingReceivablePaymentView', 'Accounting Receivable Payment View'),
    (60028, 'AccountingReceivablePaymentEdit', 'Accounting Receivable Payment Edit'),
    (60029, 'AccountingReceivablePaymentDelete', 'Accounting Receivable Payment Delete'),
    (60032, 'AccountingSnapshotAdd', 'Accounting Snapshot Add'),
    (60033, 'AccountingSnapshotView', 'Accounting Snapshot View'),
    (60034, 'AccountingPartCloseoutAdd', 'Accounting Part Closeout Add'),
    (60035, 'AccountingPartCloseoutView', 'Accounting Part Closeout View'),
    (60036, 'AccountingPayableView', 'Accounting Payable View'),
    (60037, 'AccountingPayableAdd', 'Accounting Payable Add'),
    (60038, 'AccountingBudgetEdit', 'Accounting Budget Edit'),
    (60039, 'AccountingBillingAccountsManage', 'Accounting Billing Accounts Manage'),
    (60040, 'AccountingManualInvoiceEdit', 'Accounting Manual Invoice Edit'),
    (60041, 'AccountingManualInvoiceView', 'Accounting Manual Invoice View'),
    (60042, 'AccountingBeginFYMeterReadingsView', 'Accounting Begin FY Meter Readings View'),
    (60043, 'AccountingBeginFYMeterReadingsAdd', 'Accounting Begin FY Meter Readings Add'),
    (60044, 'AccountingCloseoutVehicleEquivalencyUnitScheduleView', 'Accounting Closeout Vehicle Equivalency Unit Schedule View'),
    (60045, 'AccountingCloseoutVehicleEquivalencyUnitScheduleEdit', 'Accounting Closeout Vehicle Equivalency Unit Schedule Edit'),
    (60046, 'AccountingBillingStatementDelete', 'Accounting Billing Statement Delete'),
    (60047, 'Account', 'Account'),
    (60048, 'AccountChargeTypeGet', 'Account Charge Type Get'),
    (60049, 'AccountRevisionAdd', 'Account Revision Add'),
    (60050, 'AdjustmentGet', 'Adjustment Get'),
    (60051, 'AdjustmentNew', 'Adjustment New'),
    (60052, 'AdjustmentView', 'Adjustment View'),
    (60053, 'BillingView', 'Billing View'),
    (60054, 'BillPricebookActiveEdit', 'Bill Pricebook Active Edit'),
    (60055, 'ChargeFetch', 'Charge Fetch'),
    (60056, 'ChargePercentGet', 'Charge Percent Get'),
    (60057, 'CreditDelete', 'Credit Delete'),
    (60058, 'CreditRead', 'Credit Read'),
    (60059, 'CreditWrite', 'Credit Write'),
    (60060, 'GeneralLedger', 'General Ledger'),
    (60061, 'New_CreditCardAccount', 'New Credit Card Account'),
    (60062, 'PoolVehicleChargeView', 'Pool Vehicle Charge View'),
    (60063, 'ReceivablesDelete', 'Receivables Delete'),
    (60064, 'ReceivablesInquiry', 'Receivables Inquiry'),
    (60065, 'ReceivablesManagement', 'Receivables Management'),
    (60066, 'Remove_CreditCardAccount', 'Remove Credit Card Account'),
    (60067, 'StatementView', 'Statement View'),
    (60068, 'UseAccountingStatementProcess', 'Use Accounting Statement Process'),
    (70001, 'ReportAccountingView', 'Report Accounting View'),
    (70002, 'ReportAssetView', 'Report Asset View'),
    (70003, 'ReportFuelView', 'Report Fuel View'),
    (70004, 'ReportMaintenanceView', 'Report Maintenance View'),
    (70005, 'ReportPartView', 'Report Part View'),
    (70006, 'ReportSetupView', 'Report Setup View'),
    (70007, 'CustomReportAccountingView', 'Custom Report Accounting View'),
    (70008, 'CustomReportAssetView', 'Custom Report Asset View'),
    (70009, 'CustomReportFuelView', 'Custom Report Fuel View'),
    (70010, 'CustomReportMaintenanceView', 'Custom Report Maintenance View'),
    (70011, 'CustomReportPartView', 'Custom Report Part View'),
    (70012, 'CustomReportSetupView', 'Custom Report Setup View'),
    (70013, 'CustomReportDeployment', 'Custom Report Deployment'),
    (70014, 'MSReportBuilderLinkView', 'MS Report Builder Link View'),
    (70015, 'AddOnReportsView', 'Add On Reports View'),
    (70016, 'ReportExportAndSchedule', 'Report Export And Schedule'),
    (70017, 'AddOnReportDeployment', 'Add On Report Deployment'),
    (70019, 'ReportExportsView', 'Report Exports View'),
    (80001, 'SetupManageUsers', 'Setup Manage Users'),
    (80002, 'SetupManageRoles', 'Setup Manage Roles'),
    (80003, 'SetupApplicationSettings', 'Setup Application Settings'),
    (80004, 'SetupFieldView', 'Setup Field View'),
    (80005, 'SetupFieldEdit', 'Setup Field Edit'),
    (80006, 'SetupFieldDelete', 'Setup Field Delete'),
    (80007, 'SetupApplicationPortalConfigEdit', 'Setup Application Portal Config Edit'),
    (80008, 'SetupPmSchedulerView', 'Setup Pm Scheduler View'),
    (80009, 'SetupPmSchedulerEdit', 'Setup Pm Scheduler Edit'),
    (80010, 'SetupEmailLogDelete', 'Setup Email Log Delete'),
    (80011, 'SetupManagePersons', 'Setup Manage Persons'),
    (80012, 'SetupDataImport', 'Setup Data Import'),
    (80013, 'SetupDataExport', 'Setup Data Export'),
    (80048, 'SetupWebServiceVendorEdit', 'Setup Web Service Vendor Edit'),
    (80049, 'SetupWebServiceLogView', 'Setup Web Service Log View'),
    (80050, 'SetupWebServiceLogDelete', 'Setup Web Service Log Delete'),
    (80051, 'SetupWebServicePartsSettingsEdit', 'Setup Web Service Parts Settings Edit'),
    (80052, 'SetupWebServiceAccountingExport', 'Setup Web Service Accounting Export'),
    (80053, 'SetupWebServiceAssetExport', 'Setup Web Service Asset Export'),
    (80054, 'SetupMassUpdateAssets', 'Setup Mass Update Assets'),
    (80055, 'SetupMassUpdateParts', 'Setup Mass Update Parts'),
    (80056, 'SetupEmailSettingsView', 'Setup Email Settings View'),
    (80057, 'SetupEmailSettingsEdit', 'Setup Email Settings Edit'),
    (80058, 'SetupEmailLogView', 'Setup Email Log View'),
    (80059, 'SetupWebServiceErrorLogDelete', 'Setup Web Service Error Log Delete'),
    (80060, 'SetupWebServiceErrorLogView', 'Setup Web Service Error Log View'),
    (80061, 'SetupLdapSettingsView', 'Setup Ldap Settings View'),
    (80062, 'SetupLdapSettingsEdit', 'Setup Ldap Settings Edit'),
    (80063, 'SetupGlobalSecuritySettingsView', 'Setup Global Security Settings View'),
    (80064, 'SetupGlobalSecuritySettingsEdit', 'Setup Global Security Settings Edit'),
    (80065, 'SetupAddOnView', 'Setup Add On View'),
    (80066, 'SetupAddOnRegisterEdit', 'Setup Add On Register Edit'),
    (80067, 'SetupApplyToUserMappings', 'Setup Apply To User Mappings'),
    (80068, 'SetupMigrationImport', 'Setup Migration Import'),
    (80069, 'Can_Add_Integration_Setup', 'Can Add Integration Setup'),
    (80070, 'Can_Edit_Integration_Setup', 'Can Edit Integration Setup'),
    (80071, 'EIManager', 'EI Manager'),
    (80072, 'ImportExportModuleSetup', 'Import Export Module Setup'),
    (80073, 'PortalConfiguration', 'Portal Configuration'),
    (80074, 'VendorSecurity', 'Vendor Security'),
    (90001, 'VendorCreate', 'Vendor Create'),
    (90002, 'VendorIdentificationView', 'Vendor Identification View'),
    (90003, 'VendorIdentificationEdit', 'Vendor Identification Edit'),
    (90004, 'VendorNotesView', 'Vendor Notes View'),
    (90005, 'VendorNotesEdit', 'Vendor Notes Edit'),
    (90006, 'VendorNotesDelete', 'Vendor Notes Delete'),
    (90007, 'VendorNotesOthersEdit', 'Vendor Notes Others Edit'),
    (90008, 'VendorNotesOthersDelete', 'Vendor Notes Others Delete'),
    (90009, 'VendorContactsView', 'Vendor Contacts View'),
    (90010, 'VendorContactsEdit', 'Vendor Contacts Edit'),
    (90011, 'VendorContactsDelete', 'Vendor Contacts Delete'),
    (90012, 'VendorPurchaseOrdersView', 'Vendor Purchase Orders View'),
    (90013, 'VendorPurchaseOrdersEdit', 'Vendor Purchase Orders Edit'),
    (90014, 'VendorPurchaseOrdersDelete', 'Vendor Purchase Orders Delete'),
    (90015, 'VendorAddressesView', 'Vendor Addresses View'),
    (90016, 'VendorAddressesEdit', 'Vendor Addresses Edit'),
    (90017, 'VendorAddressesDelete', 'Vendor Addresses Delete'),
    (90018, 'VendorAttachmentsView', 'Vendor Attachments View'),
    (90019, 'VendorAttachmentsEdit', 'Vendor Attachments Edit'),
    (90020, 'VendorAttachmentsDelete', 'Vendor Attachments Delete'),
    (90021, 'AllowPurchaseOrderAccountDelete', 'Allow Purchase Order Account Delete'),
    (100001, 'DashboardAssetAvailabilityView', 'Dashboard Asset Availability View'),
    (100002, 'DashboardAssetAvailabilityEdit', 'Dashboard Asset Availability Edit'),
    (100003, 'DashboardShopTurnAroundView', 'Dashboard Shop Turn Around View'),
    (100004, 'DashboardShopTurnAroundEdit', 'Dashboard Shop Turn Around Edit'),
    (100005, 'DashboardPmComplianceView', 'Dashboard Pm Compliance View'),
    (100006, 'DashboardPmComplianceEdit', 'Dashboard Pm Compliance Edit'),
    (100007, 'DashboardCostPerMeterView', 'Dashboard Cost Per Meter View'),
    (100008, 'DashboardCostPerMeterEdit', 'Dashboard Cost Per Meter Edit'),
    (100009, 'DashboardUtilizationView', 'Dashboard Utilization View'),
    (100010, 'DashboardUtilizationEdit', 'Dashboard Utilization Edit'),
    (100011, 'DashboardOpenWoByStatusView', 'Dashboard Open Wo By Status View'),
    (100012, 'DashboardOpenWoByStatusEdit', 'Dashboard Open Wo By Status Edit'),
    (100013, 'DashboardTechnicianProductivityView', 'Dashboard Technician Productivity View'),
    (100014, 'DashboardTechnicianProductivityEdit', 'Dashboard Technician Productivity Edit'),
    (100015, 'DashboardScheduledNonScheduledRepairView', 'Dashboard Scheduled Non Scheduled Repair View'),
    (100016, 'DashboardScheduledNonScheduledRepairEdit', 'Dashboard Scheduled Non Scheduled Repair Edit'),
    (100017, 'DashboardComebackRepairsView', 'Dashboard Comeback Repairs View'),
    (100018, 'DashboardComebackRepairsEdit', 'Dashboard Comeback Repairs Edit'),
    (100019, 'DashboardVendorComplianceView', 'Dashboard Vendor Compliance View'),
    (100020, 'DashboardVendorComplianceEdit', 'Dashboard Vendor Compliance Edit'),
    (100021, 'DashboardInventoryTurnsView', 'Dashboard Inventory Turns View'),
    (100022, 'DashboardInventoryTurnsEdit', 'Dashboard Inventory Turns Edit'),
    (100023, 'DashboardAverageAgeOfAssetView', 'Dashboard Average Age Of Asset View'),
    (100024, 'DashboardAverageAgeOfAssetEdit', 'Dashboard Average Age Of Asset Edit'),
    (100025, 'DashboardCreateView', 'Dashboard Create View'),
    (100026, 'DashboardSaveChartAsImage', 'Dashboard Save Chart As Image'),
    (100027, 'KpiSettings', 'Kpi Settings'),
    (110001, 'IntegrationExecute', 'Integration Execute'),
    (110002, 'IntegrationSchedule', 'Integration Schedule'),
    (110003, 'IntegrationLogView', 'Integration Log View'),
    (110004, 'IntegrationSetup', 'Integration Setup'),
    (110005, 'IntegrationDocumentationView', 'Integration Documentation View'),
    (110006, 'WebApiCuAssetsAccess', 'Web Api Cu Assets Access'),
    (110007, 'SeeCuSystemFullSerialNumber', 'See Cu System Full Serial Number'),
    (110008, 'ViewCUUsage', 'View CU Usage'),
    (120001, 'ApiAddOnAssetAlertsAccess', 'Api Add On Asset Alerts Access'),
    (120002, 'ApiAddOnAssetBirthCertificatesAccess', 'Api Add On Asset Birth Certificates Access'),
    (120003, 'ApiAddOnAssetLocationsAccess', 'Api Add On Asset Locations Access'),
    (120004, 'ApiAddOnAssetMeterReadingsAccess', 'Api Add On Asset Meter Readings Access'),
    (120005, 'ApiAddOnInventoryAccess', 'Api Add On Inventory Access'),
    (120006, 'ApiAddOnInventoryItemRequestsAccess', 'Api Add On Inventory Item Requests Access'),
    (120007, 'ApiAddOnPurchaseOrdersAccess', 'Api Add On Purchase Orders Access'),
    (120008, 'ApiAddOnIntegrationsAccess', 'Api Add On Integrations Access'),
    (120009, 'ApiAddOnProcessBillingAutomationAccess', 'Api Add On Process Billing Automation Access'),
    (120010, 'ApiAddOnReservationsAccess', 'Api Add On Reservations Access'),
    (120011, 'ApiAddOnPayablesAccess', 'Api Add On Payables Access'),
    (120012, 'ApiAddOnUsersAccess', 'Api Add On Users Access'),
    (120013, 'ApiAddOnMaintenanceRepairsAccess', 'Api Add On Maintenance Repairs Access'),
    (120014, 'ApiAddOnHealthAccess', 'Api Add On Health Access'),
    (120015, 'ApiAddOnMaintenanceSubletsAccess', 'Api Add On Maintenance Sublets Access'),
    (120016, 'ApiAddOnAccountingAccess', 'Api Add On Accounting Access'),
    (120017, 'ApiAddOnMaintenancePartsAccess', 'Api Add On Maintenance Parts Access'),
    (120018, 'ApiAddOnVendorsAccess', 'Api Add On Vendors Access'),
    (120019, 'ApiAddOnAssetPreventativeMaintenanceAccess', 'Api Add On Asset Preventative Maintenance Access'),
    (120020, 'ApiAddOnPitstopAccess', 'Api Add On Pitstop Access'),
    (120021, 'ApiAddOnWinAccess', 'Api Add On Win Access'),
    (120022, 'ApiAddOnMaintenanceDvirAccess', 'Api Add On Maintenance Dvir Access');

-- A role granting the whole catalogue.
INSERT INTO Role (RoleID, RoleName, RoleDesc, IsCustom, RoleCreatedUserID, RoleCreatedDate, RoleModifiedUserID, RoleModifiedDate)
VALUES (1, 'Administrator', 'All permissions', 0, 1, NOW(), 1, NOW());
INSERT INTO RolePermission (RoleID, PermissionID, HasPermission)
SELECT 1, PermissionID, 1 FROM Permission;

-- The first user: admin / Admin123! (question 'Favourite colour?', answer 'blue'), both stored as
-- the membership provider encodes them: Base64(HMACSHA1(key = machineKey validationKey of
-- web/web.config, UTF-16LE text)).
INSERT INTO Users (UserID, UserName, Password, UserDesc, PasswordQuestion, PasswordAnswer, IsDisabled, IsSystemUser,
    LastPasswordChangeDate, PersonID, HasLoginAfterUpgrade, ShowReportBuilderInstructions, CreatedUserID, CreateDate,
    ModifiedUserID, ModifiedDate)
VALUES (1, 'admin', 'JfwNZZRCKuTF7pi2WH0d9sPwPLE=', 'Administrator', 'Favourite colour?', 'HRX6GTnpKX62NCyD7yLndOfVoeY=',
    0, 1, NOW(), 1, 1, 0, 1, NOW(), 1, NOW());

-- Its assignments, all with the Administrator role (codes seeded in tablelookup and vendor).
INSERT INTO UserOrganization (UserID, Organization, RoleID, IsDefault) VALUES (1, 'MN', 1, 1);
INSERT INTO UserStoreroom (UserID, Storeroom, RoleID, IsDefault) VALUES (1, 'MSR', 1, 1);
INSERT INTO UserMaintShop (UserID, MaintShop, RoleID, IsDefault) VALUES (1, 'MN', 1, 1);
INSERT INTO UserFuelSite (UserID, VendorFuelSiteID, RoleID, IsDefault) VALUES (1, 1, 1, 1);
INSERT INTO UserDomain (UserID, DomainID, RoleID, IsDefault)
SELECT 1, DomainID, 1, CASE WHEN DomainID = 1 THEN 1 ELSE 0 END FROM Domain;

-- ---------------------------------------------------------------------------------------------
-- Apply to users (ApplyToUser, UserInfoList.GetApplyToUserInfoList)
-- ---------------------------------------------------------------------------------------------

USE security;

DELIMITER //

-- The users named in p_UserIDs (a comma-separated list of IDs), with the columns of User_Get.
CREATE PROCEDURE ApplyToUsersGet(IN p_UserIDs VARCHAR(4000))
BEGIN
    SELECT u.UserID, u.UserName, u.Password, u.UserDesc, u.PasswordQuestion, u.PasswordAnswer,
           u.IsDisabled, u.IsSystemUser, u.IsOnline, u.IsLockedOut,
           u.LastLoginDate, u.LastPasswordChangeDate, u.CreateDate, u.LastLockOutDate,
           u.FailedPasswordAttemptCount, u.FailedPasswordAnswerAttemptCount,
           u.CreatedUserID, u.ModifiedUserID, u.ModifiedDate, u.PersonID,
           u.HasLoginAfterUpgrade, u.ShowReportBuilderInstructions, u.IsWebApiUser, u.IsAuthProviderUserJustCreated,
           p.FirstName, p.MiddleInitial, p.LastName, p.PrimaryPhone, p.AlternatePhone, p.Email, p.PersonAddress,
           p.TimeZoneID, p.IsActiveDirectoryPerson, tz.KeyName, tz.DisplayName
      FROM security.Users u
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
      LEFT JOIN faster.IXLATOTimeZone tz ON tz.TimeZoneID = p.TimeZoneID
     WHERE FIND_IN_SET(u.UserID, REPLACE(p_UserIDs, ' ', '')) > 0
     ORDER BY u.UserName;
END //

-- Gives every user in p_UserIDs the domain, organization, storeroom, shop and fuel-site rows of
-- the lists (JSON arrays of {key, RoleID, IsDefault}, the table-valued parameters): a row the user
-- has gets the list's role and flag, a missing one is added; a default row takes the default
-- from the user's other rows of that kind. The users are stamped as modified (the rows affected).
CREATE PROCEDURE ApplyToUserInsert(
    IN p_UserIDs VARCHAR(4000), IN p_ApplyToUserDomainList LONGTEXT, IN p_ApplyToUserOrganizationList LONGTEXT,
    IN p_ApplyToUserStoreroomList LONGTEXT, IN p_ApplyToUserMaintShopList LONGTEXT, IN p_ApplyToUserFuelSiteList LONGTEXT)
BEGIN
    DECLARE v_UserIDs VARCHAR(4000) DEFAULT REPLACE(COALESCE(p_UserIDs, ''), ' ', '');

    -- Domains
    UPDATE security.UserDomain ud
       SET ud.IsDefault = 0
     WHERE FIND_IN_SET(ud.UserID, v_UserIDs) > 0
       AND EXISTS (SELECT 1 FROM JSON_TABLE(COALESCE(p_ApplyToUserDomainList, '[]'), '$[*]'
                   COLUMNS (IsDefault BOOLEAN PATH '$.IsDefault')) j WHERE j.IsDefault = 1);
    INSERT INTO security.UserDomain (UserID, DomainID, RoleID, IsDefault)
    SELECT u.UserID, j.DomainID, j.RoleID, COALESCE(j.IsDefault, 0)
      FROM security.Users u
     CROSS JOIN JSON_TABLE(COALESCE(p_ApplyToUserDomainList, '[]'), '$[*]'
           COLUMNS (DomainID INT PATH '$.DomainID', RoleID INT PATH '$.RoleID', IsDefault BOOLEAN PATH '$.IsDefault')) j
     WHERE FIND_IN_SET(u.UserID, v_UserIDs) > 0
    ON DUPLICATE KEY UPDATE RoleID = VALUES(RoleID), IsDefault = VALUES(IsDefault);

    -- Organizations
    UPDATE security.UserOrganization uo
       SET uo.IsDefault = 0
     WHERE FIND_IN_SET(uo.UserID, v_UserIDs) > 0
       AND EXISTS (SELECT 1 FROM JSON_TABLE(COALESCE(p_ApplyToUserOrganizationList, '[]'), '$[*]'
                   COLUMNS (IsDefault BOOLEAN PATH '$.IsDefault')) j WHERE j.IsDefault = 1);
    INSERT INTO security.UserOrganization (UserID, Organization, RoleID, IsDefault)
    SELECT u.UserID, j.Organization, j.RoleID, COALESCE(j.IsDefault, 0)
      FROM security.Users u
     CROSS JOIN JSON_TABLE(COALESCE(p_ApplyToUserOrganizationList, '[]'), '$[*]'
           COLUMNS (Organization VARCHAR(50) PATH '$.Organization', RoleID INT PATH '$.RoleID', IsDefault BOOLEAN PATH '$.IsDefault')) j
     WHERE FIND_IN_SET(u.UserID, v_UserIDs) > 0
    ON DUPLICATE KEY UPDATE RoleID = VALUES(RoleID), IsDefault = VALUES(IsDefault);

    -- Storerooms
    UPDATE security.UserStoreroom us
       SET us.IsDefault = 0
     WHERE FIND_IN_SET(us.UserID, v_UserIDs) > 0
       AND EXISTS (SELECT 1 FROM JSON_TABLE(COALESCE(p_ApplyToUserStoreroomList, '[]'), '$[*]'
                   COLUMNS (IsDefault BOOLEAN PATH '$.IsDefault')) j WHERE j.IsDefault = 1);
    INSERT INTO security.UserStoreroom (UserID, Storeroom, RoleID, IsDefault)
    SELECT u.UserID, j.Storeroom, j.RoleID, COALESCE(j.IsDefault, 0)
      FROM security.Users u
     CROSS JOIN JSON_TABLE(COALESCE(p_ApplyToUserStoreroomList, '[]'), '$[*]'
           COLUMNS (Storeroom VARCHAR(50) PATH '$.Storeroom', RoleID INT PATH '$.RoleID', IsDefault BOOLEAN PATH '$.IsDefault')) j
     WHERE FIND_IN_SET(u.UserID, v_UserIDs) > 0
    ON DUPLICATE KEY UPDATE RoleID = VALUES(RoleID), IsDefault = VALUES(IsDefault);

    -- Maintenance shops
    UPDATE security.UserMaintShop um
       SET um.IsDefault = 0
     WHERE FIND_IN_SET(um.UserID, v_UserIDs) > 0
       AND EXISTS (SELECT 1 FROM JSON_TABLE(COALESCE(p_ApplyToUserMaintShopList, '[]'), '$[*]'
                   COLUMNS (IsDefault BOOLEAN PATH '$.IsDefault')) j WHERE j.IsDefault = 1);
    INSERT INTO security.UserMaintShop (UserID, MaintShop, RoleID, IsDefault)
    SELECT u.UserID, j.MaintShop, j.RoleID, COALESCE(j.IsDefault, 0)
      FROM security.Users u
     CROSS JOIN JSON_TABLE(COALESCE(p_ApplyToUserMaintShopList, '[]'), '$[*]'
           COLUMNS (MaintShop VARCHAR(50) PATH '$.MaintShop', RoleID INT PATH '$.RoleID', IsDefault BOOLEAN PATH '$.IsDefault')) j
     WHERE FIND_IN_SET(u.UserID, v_UserIDs) > 0
    ON DUPLICATE KEY UPDATE RoleID = VALUES(RoleID), IsDefault = VALUES(IsDefault);

    -- Fuel sites
    UPDATE security.UserFuelSite uf
       SET uf.IsDefault = 0
     WHERE FIND_IN_SET(uf.UserID, v_UserIDs) > 0
       AND EXISTS (SELECT 1 FROM JSON_TABLE(COALESCE(p_ApplyToUserFuelSiteList, '[]'), '$[*]'
                   COLUMNS (IsDefault BOOLEAN PATH '$.IsDefault')) j WHERE j.IsDefault = 1);
    INSERT INTO security.UserFuelSite (UserID, VendorFuelSiteID, RoleID, IsDefault)
    SELECT u.UserID, j.VendorFuelSiteID, j.RoleID, COALESCE(j.IsDefault, 0)
      FROM security.Users u
     CROSS JOIN JSON_TABLE(COALESCE(p_ApplyToUserFuelSiteList, '[]'), '$[*]'
           COLUMNS (VendorFuelSiteID INT PATH '$.VendorFuelSiteID', RoleID INT PATH '$.RoleID', IsDefault BOOLEAN PATH '$.IsDefault')) j
     WHERE FIND_IN_SET(u.UserID, v_UserIDs) > 0
    ON DUPLICATE KEY UPDATE RoleID = VALUES(RoleID), IsDefault = VALUES(IsDefault);

    UPDATE security.Users SET ModifiedDate = NOW() WHERE FIND_IN_SET(UserID, v_UserIDs) > 0;
END //

DELIMITER ;
