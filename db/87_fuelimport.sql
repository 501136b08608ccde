-- Fuel import (faster schema): a vendor's import configuration with its layout (which field sits
-- where in a line), layout transformations, field and record validations; the staged rows of a
-- run (inventory.TempFuelTransaction) with their errors, where rejected rows are repaired.
-- Vendors are in 50_vendor.sql, disbursements (IXLATODisbursement) in 85_fuel.sql.

USE faster;

-- Field descriptions are the names the import reads values by (spaces and case ignored) and the
-- ones the layout list marks obsolete by cost, asset and date style (made first, with each field's
-- value type, faster.IXLATOFuelImportDataType, by 32_tablelookup_a.sql).
INSERT IGNORE INTO IXLATOFuelImportField (FieldID, FieldDesc) VALUES
    (1, 'Transaction Number'), (2, 'Asset Number'), (3, 'Vendor Asset Number'), (4, 'Transaction DateTime'),
    (5, 'Transaction Date'), (6, 'Transaction Time'), (7, 'Quantity'), (8, 'Unit Cost'), (9, 'Total Cost'),
    (10, 'Fuel Pump ID'), (11, 'Fuel Product ID');

INSERT IGNORE INTO IXLATOFuelImportOperator (FuelImportOperatorID, OperatorDesc) VALUES
    (1, '='), (2, 'In'), (3, '<>'), (4, '>'), (5, '<'), (6, '>='), (7, '<='), (8, 'Between'),
    (9, 'Begin With'), (10, 'Ends With'), (11, 'Contains'), (12, 'Starts With'), (13, 'Fixed Length Starting Position');

CREATE TABLE IF NOT EXISTS IXLATODelimeter (
    DelimeterID INT NOT NULL PRIMARY KEY,
    DelimeterDesc VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO IXLATODelimeter (DelimeterID, DelimeterDesc) VALUES (1, 'Comma'), (2, 'Tab'), (3, 'Pipe'), (4, 'Semicolon');

CREATE TABLE FuelImportConfiguration (
    FuelImportConfigurationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FuelImportConfigurationDesc VARCHAR(255) NOT NULL,
    VendorID INT NOT NULL,
    DelimeterID INT NULL,
    DisbursementID INT NULL,
    IsColumnFixed BIT NOT NULL DEFAULT 0,
    IsObsolete BIT NOT NULL DEFAULT 0,
    IsValidateEmployeeNumber BIT NOT NULL DEFAULT 0,
    SupportQuotedValue BIT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL,
    ModifiedUserID INT NOT NULL
);

CREATE TABLE FuelImportLayout (
    FuelImportLayoutID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FuelImportConfigurationID INT NOT NULL,
    FieldID INT NOT NULL,
    FieldFormat VARCHAR(50) NULL,
    StartValue INT NOT NULL,
    LengthValue INT NULL,
    IsObsolete BIT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL,
    ModifiedUserID INT NOT NULL,
    UNIQUE KEY UX_FuelImportLayout_Field (FuelImportConfigurationID, FieldID)
);

CREATE TABLE FuelImportLayoutTransformation (
    FuelImportLayoutTransformationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FuelImportLayoutID INT NOT NULL,
    TransformationTypeID INT NOT NULL
);

CREATE TABLE FuelImportValidation (
    FuelImportValidationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FuelImportConfigurationID INT NOT NULL,
    FieldID INT NOT NULL,
    FromValue VARCHAR(255) NOT NULL,
    ToValue VARCHAR(255) NULL,
    IsAccepted BIT NOT NULL DEFAULT 0,
    IsObsolete BIT NOT NULL DEFAULT 0,
    FuelImportOperatorID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL,
    ModifiedUserID INT NOT NULL
);

CREATE TABLE FuelImportRecordValidation (
    FuelImportRecordValidationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FuelImportConfigurationID INT NOT NULL,
    FuelImportOperatorID INT NOT NULL,
    StartingPosition INT NOT NULL,
    Length INT NOT NULL,
    Value VARCHAR(255) NOT NULL,
    `Ignore` BIT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL,
    ModifiedUserID INT NOT NULL
);

CREATE TABLE FuelImportOrganization (
    FuelImportConfigurationID INT NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    PRIMARY KEY (FuelImportConfigurationID, Organization)
);

DELIMITER //

-- By configuration ID, else the vendor's configuration.
CREATE PROCEDURE FuelImportConfigurationGet(IN p_FuelImportConfigurationID INT, IN p_VendorID INT)
BEGIN
    SELECT c.FuelImportConfigurationID, c.FuelImportConfigurationDesc, c.VendorID, v.VendorCode, v.VendorName,
           c.DelimeterID, d.DelimeterDesc, c.DisbursementID, b.DisbursementDesc, c.IsColumnFixed, c.IsObsolete,
           c.CreatedDate, c.ModifiedDate, c.CreatedUserID, c.ModifiedUserID, c.IsValidateEmployeeNumber,
           c.SupportQuotedValue,
           (SELECT MAX(x.ModifiedDate) FROM FuelImportConfiguration x) AS MaxFuelImportConfigurationModifiedDate
    FROM FuelImportConfiguration c
    JOIN vendor.Vendors v ON v.VendorID = c.VendorID
    LEFT JOIN IXLATODelimeter d ON d.DelimeterID = c.DelimeterID
    LEFT JOIN IXLATODisbursement b ON b.DisbursementID = c.DisbursementID
    WHERE (p_FuelImportConfigurationID IS NULL OR c.FuelImportConfigurationID = p_FuelImportConfigurationID)
      AND (p_VendorID IS NULL OR c.VendorID = p_VendorID)
    ORDER BY c.FuelImportConfigurationID;
END //

CREATE PROCEDURE FuelImportConfigurationInsert(IN p_FuelImportConfigurationDesc VARCHAR(255), IN p_VendorID INT,
    IN p_DelimeterID INT, IN p_DisbursementID INT, IN p_IsColumnFixed BIT, IN p_IsObsolete BIT,
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_IsValidateEmployeeNumber BIT, IN p_SupportQuotedValue BIT,
    OUT p_FuelImportConfigurationID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = NOW(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO FuelImportConfiguration (FuelImportConfigurationDesc, VendorID, DelimeterID, DisbursementID, IsColumnFixed,
        IsObsolete, IsValidateEmployeeNumber, SupportQuotedValue, CreatedDate, ModifiedDate, CreatedUserID, ModifiedUserID)
    VALUES (p_FuelImportConfigurationDesc, p_VendorID, p_DelimeterID, p_DisbursementID, IFNULL(p_IsColumnFixed, 0),
        IFNULL(p_IsObsolete, 0), IFNULL(p_IsValidateEmployeeNumber, 0), IFNULL(p_SupportQuotedValue, 0), p_CreatedDate,
        p_ModifiedDate, p_CreatedUserID, p_ModifiedUserID);
    SET p_FuelImportConfigurationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FuelImportConfigurationUpdate(IN p_FuelImportConfigurationDesc VARCHAR(255), IN p_VendorID INT,
    IN p_DelimeterID INT, IN p_DisbursementID INT, IN p_IsColumnFixed BIT, IN p_IsObsolete BIT,
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_IsValidateEmployeeNumber BIT, IN p_SupportQuotedValue BIT,
    IN p_FuelImportConfigurationID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    UPDATE FuelImportConfiguration SET FuelImportConfigurationDesc = p_FuelImportConfigurationDesc, VendorID = p_VendorID,
        DelimeterID = p_DelimeterID, DisbursementID = p_DisbursementID, IsColumnFixed = IFNULL(p_IsColumnFixed, 0),
        IsObsolete = IFNULL(p_IsObsolete, 0), IsValidateEmployeeNumber = IFNULL(p_IsValidateEmployeeNumber, 0),
        SupportQuotedValue = IFNULL(p_SupportQuotedValue, 0), ModifiedDate = p_ModifiedDate, ModifiedUserID = p_ModifiedUserID
    WHERE FuelImportConfigurationID = p_FuelImportConfigurationID;
END //

CREATE PROCEDURE FuelImportLayoutGet(IN p_FuelImportConfigurationID INT, IN p_FuelImportLayoutID INT)
BEGIN
    SELECT l.FuelImportLayoutID, l.FuelImportConfigurationID, l.FieldID, f.FieldDesc, l.FieldFormat, l.StartValue,
           l.LengthValue, l.IsObsolete, l.CreatedDate, l.ModifiedDate, l.CreatedUserID, l.ModifiedUserID
    FROM FuelImportLayout l
    JOIN IXLATOFuelImportField f ON f.FieldID = l.FieldID
    WHERE (p_FuelImportConfigurationID IS NULL OR l.FuelImportConfigurationID = p_FuelImportConfigurationID)
      AND (p_FuelImportLayoutID IS NULL OR l.FuelImportLayoutID = p_FuelImportLayoutID)
    ORDER BY l.StartValue, l.FuelImportLayoutID;
END //

CREATE PROCEDURE FuelImportLayoutInsert(IN p_FuelImportConfigurationID INT, IN p_FieldID INT, IN p_FieldFormat VARCHAR(50),
    IN p_StartValue INT, IN p_LengthValue INT, IN p_IsObsolete BIT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    OUT p_FuelImportLayoutID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = NOW(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO FuelImportLayout (FuelImportConfigurationID, FieldID, FieldFormat, StartValue, LengthValue, IsObsolete,
        CreatedDate, ModifiedDate, CreatedUserID, ModifiedUserID)
    VALUES (p_FuelImportConfigurationID, p_FieldID, p_FieldFormat, IFNULL(p_StartValue, 0), p_LengthValue,
        IFNULL(p_IsObsolete, 0), p_CreatedDate, p_ModifiedDate, p_CreatedUserID, p_ModifiedUserID);
    SET p_FuelImportLayoutID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FuelImportLayoutUpdate(IN p_FuelImportConfigurationID INT, IN p_FieldID INT, IN p_FieldFormat VARCHAR(50),
    IN p_StartValue INT, IN p_LengthValue INT, IN p_IsObsolete BIT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_FuelImportLayoutID INT)
BEGIN
    SET p_ModifiedDate = NOW();
    UPDATE FuelImportLayout SET FuelImportConfigurationID = p_FuelImportConfigurationID, FieldID = p_FieldID,
        FieldFormat = p_FieldFormat, StartValue = IFNULL(p_StartValue, 0), LengthValue = p_LengthValue,
        IsObsolete = IFNULL(p_IsObsolete, 0), ModifiedDate = p_ModifiedDate, ModifiedUserID = p_ModifiedUserID
    WHERE FuelImportLayoutID = p_FuelImportLayoutID;
END //

CREATE PROCEDURE FuelImportLayoutDelete(IN p_FuelImportLayoutID INT)
BEGIN
    DELETE FROM FuelImportLayoutTransformation WHERE FuelImportLayoutID = p_FuelImportLayoutID;
    DELETE FROM FuelImportLayout WHERE FuelImportLayoutID = p_FuelImportLayoutID;
END //

CREATE PROCEDURE FuelImportLayoutTransformationGet(IN p_FuelImportConfigurationID INT,
    IN p_FuelImportLayoutTransformationID INT, IN p_FuelImportLayoutID INT, IN p_TransformationTypeID INT)
BEGIN
    SELECT t.FuelImportLayoutTransformationID, t.FuelImportLayoutID, t.TransformationTypeID, l.FieldID, f.FieldDesc
    FROM FuelImportLayoutTransformation t
    JOIN FuelImportLayout l ON l.FuelImportLayoutID = t.FuelImportLayoutID
    JOIN IXLATOFuelImportField f ON f.FieldID = l.FieldID
    WHERE (p_FuelImportConfigurationID IS NULL OR l.FuelImportConfigurationID = p_FuelImportConfigurationID)
      AND (p_FuelImportLayoutTransformationID IS NULL OR t.FuelImportLayoutTransformationID = p_FuelImportLayoutTransformationID)
      AND (p_FuelImportLayoutID IS NULL OR t.FuelImportLayoutID = p_FuelImportLayoutID)
      AND (p_TransformationTypeID IS NULL OR t.TransformationTypeID = p_TransformationTypeID);
END //

-- Also the duplicate check of an insert (configuration, field, operator and values).
CREATE PROCEDURE FuelImportValidationGet(IN p_FuelImportValidationID INT, IN p_FuelImportConfigurationID INT,
    IN p_FuelImportFieldID INT, IN p_FromValue VARCHAR(255), IN p_FuelImportOperatorID INT, IN p_ToValue VARCHAR(255))
BEGIN
    SELECT v.FuelImportValidationID, v.FuelImportConfigurationID, v.FieldID, v.FromValue, IFNULL(v.ToValue, '') AS ToValue,
           v.IsAccepted, v.IsObsolete, v.FuelImportOperatorID, o.OperatorDesc, v.CreatedDate, v.ModifiedDate,
           v.CreatedUserID, v.ModifiedUserID
    FROM FuelImportValidation v
    JOIN IXLATOFuelImportOperator o ON o.FuelImportOperatorID = v.FuelImportOperatorID
    WHERE (p_FuelImportValidationID IS NULL OR v.FuelImportValidationID = p_FuelImportValidationID)
      AND (p_FuelImportConfigurationID IS NULL OR v.FuelImportConfigurationID = p_FuelImportConfigurationID)
      AND (p_FuelImportFieldID IS NULL OR v.FieldID = p_FuelImportFieldID)
      AND (p_FromValue IS NULL OR v.FromValue = p_FromValue)
      AND (p_FuelImportOperatorID IS NULL OR v.FuelImportOperatorID = p_FuelImportOperatorID)
      AND (p_ToValue IS NULL OR v.ToValue = p_ToValue);
END //

CREATE PROCEDURE FuelImportValidationInsert(IN p_FuelImportConfigurationID INT, IN p_FieldID INT,
    IN p_FromValue VARCHAR(255), IN p_ToValue VARCHAR(255), IN p_IsAccepted BIT, IN p_IsObsolete BIT,
    IN p_FuelImportOperatorID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    OUT p_FuelImportValidationID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = NOW(), p_ModifiedDate = p_CreatedDate;
    INSERT INTO FuelImportValidation (FuelImportConfigurationID, FieldID, FromValue, ToValue, IsAccepted, IsObsolete,
        FuelImportOperatorID, CreatedDate, ModifiedDate, CreatedUserID, ModifiedUserID)
    VALUES (p_FuelImportConfigurationID, p_FieldID, p_FromValue, p_ToValue, IFNULL(p_IsAccepted, 0), IFNULL(p_IsObsolete, 0),
        p_FuelImportOperatorID, p_CreatedDate, p_ModifiedDate, p_CreatedUserID, p_ModifiedUserID);
    SET p_FuelImportValidationID = LAST_INSERT_ID();
END //

-- Also the duplicate check of an insert (configuration, operator, value; position and length for
-- the fixed-length operator).
CREATE PROCEDURE FuelImportRecordValidationGet(IN p_FuelImportConfigurationID INT, IN p_FuelImportRecordValidationID INT,
    IN p_FuelImportOperatorID INT, IN p_Value VARCHAR(255), IN p_Length INT, IN p_StartingPosition INT)
BEGIN
    SELECT r.FuelImportRecordValidationID, r.FuelImportOperatorID, r.FuelImportConfigurationID, r.StartingPosition,
           r.Length, r.Value, o.OperatorDesc, r.`Ignore`, r.CreatedUserID, r.CreatedDate, r.ModifiedUserID, r.ModifiedDate
    FROM FuelImportRecordValidation r
    LEFT JOIN IXLATOFuelImportOperator o ON o.FuelImportOperatorID = r.FuelImportOperatorID
    WHERE (p_FuelImportConfigurationID IS NULL OR r.FuelImportConfigurationID = p_FuelImportConfigurationID)
      AND (p_FuelImportRecordValidationID IS NULL OR r.FuelImportRecordValidationID = p_FuelImportRecordValidationID)
      AND (p_FuelImportOperatorID IS NULL OR r.FuelImportOperatorID = p_FuelImportOperatorID)
      AND (p_Value IS NULL OR r.Value = p_Value)
      AND (p_Length IS NULL OR r.Length = p_Length)
      AND (p_StartingPosition IS NULL OR r.StartingPosition = p_StartingPosition);
END //

CREATE PROCEDURE FuelImportOrganizationGet(IN p_FuelImportConfigurationID INT)
BEGIN
    SELECT FuelImportConfigurationID, Organization FROM FuelImportOrganization
    WHERE FuelImportConfigurationID = p_FuelImportConfigurationID ORDER BY Organization;
END //

CREATE PROCEDURE FuelImportOrganizationInsert(IN p_FuelImportConfigurationID INT, IN p_Organization VARCHAR(50))
BEGIN
    INSERT INTO FuelImportOrganization (FuelImportConfigurationID, Organization) VALUES (p_FuelImportConfigurationID, p_Organization);
END //

DELIMITER ;

USE inventory;

CREATE TABLE TempFuelTransaction (
    TransactionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TransactionNumber VARCHAR(255) NULL, AssetID VARCHAR(255) NULL, FuelNumber VARCHAR(255) NULL,
    TransactionDate VARCHAR(255) NULL, DisbursementID VARCHAR(255) NULL, DisbursementDetail VARCHAR(255) NULL,
    Qty VARCHAR(255) NULL, CalculatedUnitCost VARCHAR(255) NULL, Tax VARCHAR(255) NULL, FuelMarkupID VARCHAR(255) NULL,
    FuelSiteID VARCHAR(255) NULL, FuelPumpID VARCHAR(255) NULL, FuelProductID VARCHAR(255) NULL, FuelType VARCHAR(255) NULL,
    ApplyMarkup VARCHAR(255) NULL, TransactionType VARCHAR(255) NULL,
    MeterType1 VARCHAR(255) NULL, MeterReading1 VARCHAR(255) NULL, MeterType2 VARCHAR(255) NULL,
    MeterReading2 VARCHAR(255) NULL, MeterType3 VARCHAR(255) NULL, MeterReading3 VARCHAR(255) NULL,
    IsRejected BIT NOT NULL DEFAULT 0,
    ReasonID INT NULL,
    IntegrationID INT NULL,
    VendorID INT NOT NULL,
    Organization VARCHAR(255) NULL,
    Guid CHAR(36) NOT NULL,
    RejectedKey INT NOT NULL DEFAULT 0,
    KEY IX_TempFuelTransaction_Guid (Guid)
);

CREATE TABLE TempFuelTransactionError (
    TempFuelTransactionErrorID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TransactionID INT NOT NULL,
    ErrorDescription VARCHAR(1000) NOT NULL,
    ColumnID INT NOT NULL
);

DELIMITER //

CREATE PROCEDURE TempFuelTransactionInsert(OUT p_TransactionID INT, IN p_TransactionNumber VARCHAR(255),
    IN p_AssetID VARCHAR(255), IN p_FuelNumber VARCHAR(255), IN p_TransactionDate VARCHAR(255),
    IN p_DisbursementID VARCHAR(255), IN p_DisbursementDetail VARCHAR(255), IN p_Qty VARCHAR(255),
    IN p_CalculatedUnitCost VARCHAR(255), IN p_Tax VARCHAR(255), IN p_FuelMarkupID VARCHAR(255),
    IN p_FuelSiteID VARCHAR(255), IN p_FuelPumpID VARCHAR(255), IN p_FuelProductID VARCHAR(255),
    IN p_FuelType VARCHAR(255), IN p_ApplyMarkup VARCHAR(255), IN p_TransactionType VARCHAR(255),
    IN p_MeterType1 VARCHAR(255), IN p_MeterReading1 VARCHAR(255), IN p_MeterType2 VARCHAR(255),
    IN p_MeterReading2 VARCHAR(255), IN p_MeterType3 VARCHAR(255), IN p_MeterReading3 VARCHAR(255),
    IN p_IsRejected BIT, IN p_ReasonID INT, IN p_IntegrationID INT, IN p_VendorID INT, IN p_Organization VARCHAR(255),
    IN p_Guid CHAR(36), IN p_RejectedKey INT)
BEGIN
    INSERT INTO TempFuelTransaction (TransactionNumber, AssetID, FuelNumber, TransactionDate, DisbursementID,
        DisbursementDetail, Qty, CalculatedUnitCost, Tax, FuelMarkupID, FuelSiteID, FuelPumpID, FuelProductID, FuelType,
        ApplyMarkup, TransactionType, MeterType1, MeterReading1, MeterType2, MeterReading2, MeterType3, MeterReading3,
        IsRejected, ReasonID, IntegrationID, VendorID, Organization, Guid, RejectedKey)
    VALUES (p_TransactionNumber, p_AssetID, p_FuelNumber, p_TransactionDate, p_DisbursementID, p_DisbursementDetail,
        p_Qty, p_CalculatedUnitCost, p_Tax, p_FuelMarkupID, p_FuelSiteID, p_FuelPumpID, p_FuelProductID, p_FuelType,
        p_ApplyMarkup, p_TransactionType, p_MeterType1, p_MeterReading1, p_MeterType2, p_MeterReading2, p_MeterType3,
        p_MeterReading3, IFNULL(p_IsRejected, 0), NULLIF(p_ReasonID, 0), p_IntegrationID, p_VendorID, p_Organization,
        p_Guid, IFNULL(p_RejectedKey, 0));
    SET p_TransactionID = LAST_INSERT_ID();
END //

CREATE PROCEDURE TempFuelTransactionErrorInsert(OUT p_TempFuelTransactionErrorID INT, IN p_TransactionID INT,
    IN p_ErrorDescription VARCHAR(1000), IN p_ColumnID INT)
BEGIN
    INSERT INTO TempFuelTransactionError (TransactionID, ErrorDescription, ColumnID)
    VALUES (p_TransactionID, p_ErrorDescription, p_ColumnID);
    SET p_TempFuelTransactionErrorID = LAST_INSERT_ID();
END //

DELIMITER ;

DELIMITER //

-- A staged row by ID, or the rows of a run (guid) rejected or not.
CREATE PROCEDURE TempFuelTransactionGet(IN p_TransactionID INT, IN p_IsRejected BIT, IN p_Guid CHAR(36),
    IN p_TransactionTypeID INT)
BEGIN
    SELECT t.TransactionID, t.TransactionNumber, t.AssetID, t.FuelNumber, t.TransactionDate, t.DisbursementID,
           t.DisbursementDetail, t.Qty, t.CalculatedUnitCost, t.Tax, t.FuelMarkupID, t.FuelSiteID, t.FuelPumpID,
           t.FuelProductID, t.FuelType, t.ApplyMarkup, t.TransactionType, t.MeterType1, t.MeterReading1, t.MeterType2,
           t.MeterReading2, t.MeterType3, t.MeterReading3, t.IsRejected, IFNULL(t.ReasonID, 0) AS ReasonID,
           t.IntegrationID, t.VendorID, t.Organization, t.Guid, t.RejectedKey,
           NOT EXISTS (SELECT 1 FROM TempFuelTransactionError e WHERE e.TransactionID = t.TransactionID) AS IsValid
    FROM TempFuelTransaction t
    WHERE (p_TransactionID IS NULL OR t.TransactionID = p_TransactionID)
      AND (p_IsRejected IS NULL OR t.IsRejected = p_IsRejected)
      AND (p_Guid IS NULL OR t.Guid = p_Guid)
    ORDER BY t.RejectedKey, t.TransactionID;
END //

CREATE PROCEDURE TempFuelTransactionErrorsGetByTransactionID(IN p_TransactionID INT)
BEGIN
    SELECT TempFuelTransactionErrorID, TransactionID, ErrorDescription, ColumnID
    FROM TempFuelTransactionError WHERE TransactionID = p_TransactionID ORDER BY TempFuelTransactionErrorID;
END //

CREATE PROCEDURE TempFuelTransactionErrorGetByTransactionID(IN p_TransactionID INT)
BEGIN
    CALL TempFuelTransactionErrorsGetByTransactionID(p_TransactionID);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- The automatic import (FuelImportList.ImportFuelAutomatic): the settings of the fuel import
-- integration (1, see 20_settings.sql) it reads by key name, the run's status row
-- (inventory.AsyncFuelImport), and the staged rows repaired and posted (TempFuelTransaction).
-- ---------------------------------------------------------------------------------------------

USE faster;

-- The pump's site, the tax and the disbursement of a fueling: the staged row's FuelSiteID is the
-- vendor fuel site the posting looks up, its Tax and DisbursementID are posted as numbers.
INSERT IGNORE INTO IXLATOFuelImportField (FieldID, FieldDesc) VALUES (12, 'Fuel Site ID'), (13, 'Tax'), (14, 'Disbursement ID');

USE integration;

-- Keys are the CFI_ApplicationSettings values; the import matches the settings by KeyName.
INSERT IGNORE INTO ApplicationSettingsFieldMapping (IntegrationID, ConfigurationKeyID, KeyName, DisplayValueName, FieldTypeID) VALUES
    (1, 50, 'VendorID', 'Vendor', 1),
    (1, 93, 'CFIDays', 'File Name Prefix', 1),
    (1, 94, 'CFIFileEvent', 'File Location', 1),
    (1, 95, 'CFI_Processing_File_Path', 'Network Folder', 1),
    (1, 101, 'Processed_File_Path', 'Processed Files Folder', 1),
    (1, 107, 'VendorInterval', 'Vendor Fuel Site', 1),
    (1, 96, 'NetworkLocation', 'FTP Server', 1),
    (1, 97, 'NetworkPassword', 'FTP Password', 1),
    (1, 98, 'NetworkPath', 'FTP Folder', 1),
    (1, 99, 'NetworkPortNumber', 'FTP Port', 1),
    (1, 100, 'NetworkUser', 'FTP User', 1),
    (1, 89, 'SFTPPassword', 'SFTP Password', 1),
    (1, 102, 'SFTPFingerPrintKey', 'SSH Host Key Fingerprint', 1),
    (1, 103, 'SFTPPortNumber', 'SFTP Port', 1),
    (1, 104, 'SFTPServerPath', 'SFTP Folder', 1),
    (1, 105, 'SFTPSevrverName', 'SFTP Server', 1),
    (1, 106, 'SFTPUserName', 'SFTP User', 1);

USE inventory;

CREATE TABLE AsyncFuelImport (
    AsyncFuelImportID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CreatedUserID INT NOT NULL,
    Guid CHAR(36) NULL,
    Organization VARCHAR(255) NULL,
    VendorID INT NOT NULL DEFAULT 0,
    RejectedTransaction INT NULL,
    SuccessfulTransaction INT NULL,
    InProgressCount INT NULL,
    ErrorTransaction INT NULL,
    IsComplete BIT NOT NULL DEFAULT 0,
    StartDateTime DATETIME NOT NULL,
    EndDateTime DATETIME NULL,
    IsSuccessful BIT NOT NULL DEFAULT 0,
    FileName VARCHAR(500) NOT NULL,
    IsObsolete BIT NOT NULL DEFAULT 0,
    TotalRecord INT NOT NULL DEFAULT 0,
    ErrorMessage VARCHAR(4000) NULL,
    VendorFuelSiteID INT NULL,
    IsManualImport BIT NOT NULL DEFAULT 0,
    KEY IX_AsyncFuelImport_User (CreatedUserID)
);

DELIMITER //

-- A user's imports, newest first (the code reads the first row).
CREATE PROCEDURE AsyncFuelImportGet(IN p_CreatedUserID INT, IN p_IsObsolete BIT)
BEGIN
    SELECT AsyncFuelImportID, CreatedUserID, Guid, Organization, VendorID, RejectedTransaction, SuccessfulTransaction,
           InProgressCount, ErrorTransaction, IsComplete, StartDateTime, EndDateTime, IsSuccessful, FileName, IsObsolete,
           TotalRecord, ErrorMessage, VendorFuelSiteID, IsManualImport
    FROM AsyncFuelImport
    WHERE CreatedUserID = p_CreatedUserID AND (p_IsObsolete IS NULL OR IsObsolete = p_IsObsolete)
    ORDER BY AsyncFuelImportID DESC;
END //

-- The user's latest import, finished or not.
CREATE PROCEDURE AsyncFuelImportIsComplete(IN p_CreatedUserID INT)
BEGIN
    CALL AsyncFuelImportGet(p_CreatedUserID, NULL);
END //

CREATE PROCEDURE AsyncFuelImportInsert(IN p_CreatedUserID INT, OUT p_StartDateTime DATETIME, OUT p_AsyncFuelImportID INT,
    IN p_Organization VARCHAR(255), IN p_VendorID INT, IN p_FileName VARCHAR(500), IN p_TotalRecord INT, IN p_IsObsolete BIT,
    IN p_IsManualImport BIT, IN p_VendorFuelSiteID INT)
BEGIN
    SET p_StartDateTime = NOW();
    INSERT INTO AsyncFuelImport (CreatedUserID, Organization, VendorID, FileName, TotalRecord, IsObsolete, IsManualImport,
        VendorFuelSiteID, StartDateTime)
    VALUES (p_CreatedUserID, p_Organization, IFNULL(p_VendorID, 0), p_FileName, IFNULL(p_TotalRecord, 0), IFNULL(p_IsObsolete, 0),
        IFNULL(p_IsManualImport, 0), p_VendorFuelSiteID, p_StartDateTime);
    SET p_AsyncFuelImportID = LAST_INSERT_ID();
END //

CREATE PROCEDURE AsyncFuelImportUpdate(IN p_IsComplete BIT, IN p_IsSuccessful BIT, IN p_Guid CHAR(36),
    IN p_RejectedTransaction INT, IN p_AsyncFuelImportID INT, IN p_EndDateTime DATETIME, IN p_IsObsolete BIT,
    IN p_IsManualImport BIT, IN p_SuccessfulTransaction INT, IN p_ErrorTransaction INT, IN p_ErrorMessage VARCHAR(4000))
BEGIN
    UPDATE AsyncFuelImport
    SET IsComplete = IFNULL(p_IsComplete, 0), IsSuccessful = IFNULL(p_IsSuccessful, 0), Guid = p_Guid,
        RejectedTransaction = p_RejectedTransaction, EndDateTime = p_EndDateTime, IsObsolete = IFNULL(p_IsObsolete, 0),
        IsManualImport = IFNULL(p_IsManualImport, 0), SuccessfulTransaction = p_SuccessfulTransaction,
        ErrorTransaction = p_ErrorTransaction, ErrorMessage = p_ErrorMessage
    WHERE AsyncFuelImportID = p_AsyncFuelImportID;
END //

-- A repaired staged row.
CREATE PROCEDURE TempFuelTransactionUpdate(IN p_TransactionNumber VARCHAR(255),
    IN p_AssetID VARCHAR(255), IN p_FuelNumber VARCHAR(255), IN p_TransactionDate VARCHAR(255),
    IN p_DisbursementID VARCHAR(255), IN p_DisbursementDetail VARCHAR(255), IN p_Qty VARCHAR(255),
    IN p_CalculatedUnitCost VARCHAR(255), IN p_Tax VARCHAR(255), IN p_FuelMarkupID VARCHAR(255),
    IN p_FuelSiteID VARCHAR(255), IN p_FuelPumpID VARCHAR(255), IN p_FuelProductID VARCHAR(255),
    IN p_FuelType VARCHAR(255), IN p_ApplyMarkup VARCHAR(255), IN p_TransactionType VARCHAR(255),
    IN p_MeterType1 VARCHAR(255), IN p_MeterReading1 VARCHAR(255), IN p_MeterType2 VARCHAR(255),
    IN p_MeterReading2 VARCHAR(255), IN p_MeterType3 VARCHAR(255), IN p_MeterReading3 VARCHAR(255),
    IN p_IsRejected BIT, IN p_ReasonID INT, IN p_IntegrationID INT, IN p_VendorID INT, IN p_Organization VARCHAR(255),
    IN p_Guid CHAR(36), IN p_RejectedKey INT, IN p_TransactionID INT)
BEGIN
    UPDATE TempFuelTransaction
    SET TransactionNumber = p_TransactionNumber, AssetID = p_AssetID, FuelNumber = p_FuelNumber,
        TransactionDate = p_TransactionDate, DisbursementID = p_DisbursementID, DisbursementDetail = p_DisbursementDetail,
        Qty = p_Qty, CalculatedUnitCost = p_CalculatedUnitCost, Tax = p_Tax, FuelMarkupID = p_FuelMarkupID,
        FuelSiteID = p_FuelSiteID, FuelPumpID = p_FuelPumpID, FuelProductID = p_FuelProductID, FuelType = p_FuelType,
        ApplyMarkup = p_ApplyMarkup, TransactionType = p_TransactionType, MeterType1 = p_MeterType1,
        MeterReading1 = p_MeterReading1, MeterType2 = p_MeterType2, MeterReading2 = p_MeterReading2,
        MeterType3 = p_MeterType3, MeterReading3 = p_MeterReading3, IsRejected = IFNULL(p_IsRejected, 0),
        ReasonID = NULLIF(p_ReasonID, 0), IntegrationID = p_IntegrationID, VendorID = p_VendorID,
        Organization = p_Organization, Guid = p_Guid, RejectedKey = IFNULL(p_RejectedKey, 0)
    WHERE TransactionID = p_TransactionID;
END //

-- A staged row with its errors, else the rows of a run (guid) rejected or not.
CREATE PROCEDURE TempFuelTransactionDelete(IN p_TransactionID INT, IN p_IsRejected BIT, IN p_Guid CHAR(36))
BEGIN
    DELETE e FROM TempFuelTransactionError e JOIN TempFuelTransaction t ON t.TransactionID = e.TransactionID
    WHERE (p_TransactionID IS NOT NULL AND t.TransactionID = p_TransactionID)
       OR (p_TransactionID IS NULL AND t.IsRejected = p_IsRejected AND t.Guid = p_Guid);
    DELETE FROM TempFuelTransaction
    WHERE (p_TransactionID IS NOT NULL AND TransactionID = p_TransactionID)
       OR (p_TransactionID IS NULL AND IsRejected = p_IsRejected AND Guid = p_Guid);
END //

-- One error of a staged row: the code sends the error's own ID under this name (Child_DeleteSelf).
CREATE PROCEDURE TempFuelTransactionErrorDelete(IN p_TransactionID INT)
BEGIN
    DELETE FROM TempFuelTransactionError WHERE TempFuelTransactionErrorID = p_TransactionID;
END //

DELIMITER ;
