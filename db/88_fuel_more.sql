-- Fuel, the rest: the leading-zero transformations of an import layout field and the layout
-- transformations that point at them, the import's field and record validations and
-- organizations edited, the layout's field formats, a vendor's fuel costs and site pumps, the fuel
-- import integration of a vendor, the staged rows of a run as the error screens read them
-- (inventory.TempFuelTransaction, 87_fuelimport.sql), the fuel transaction search, and the fuel
-- dashboards (quantity, cost and carbon output dispensed).

USE faster;

-- A leading-zero transformation: Behavior is Common.LeadingZeroTransformationBehavior (1 add Value
-- zeros, 2 remove up to Value zeros, 3 pad to Value characters, 4 remove all leading zeros). A
-- layout transformation names it by its ID (FuelImportLayoutTransformation.TransformationTypeID,
-- as FuelImportLayoutTransformation.SaveLeadingZeroTransformation stores it).
CREATE TABLE FuelImportLeadingZeroTransformation (
    FuelImportLeadingZeroTransformationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Behavior INT NOT NULL,
    Value INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Layout transformations and their leading-zero settings
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE FuelImportLayoutTransformationInsert(
    IN p_FuelImportLayoutID INT, IN p_TransformationTypeID INT, OUT p_FuelImportLayoutTransformationID INT)
BEGIN
    INSERT INTO faster.FuelImportLayoutTransformation (FuelImportLayoutID, TransformationTypeID)
    VALUES (p_FuelImportLayoutID, p_TransformationTypeID);
    SET p_FuelImportLayoutTransformationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FuelImportLayoutTransformationUpdate(
    IN p_FuelImportLayoutTransformationID INT, IN p_FuelImportLayoutID INT, IN p_TransformationTypeID INT)
BEGIN
    UPDATE faster.FuelImportLayoutTransformation
       SET FuelImportLayoutID = p_FuelImportLayoutID, TransformationTypeID = p_TransformationTypeID
     WHERE FuelImportLayoutTransformationID = p_FuelImportLayoutTransformationID;
END //

CREATE PROCEDURE FuelImportLayoutTransformationDelete(IN p_FuelImportLayoutTransformationID INT)
BEGIN
    DELETE FROM faster.FuelImportLayoutTransformation WHERE FuelImportLayoutTransformationID = p_FuelImportLayoutTransformationID;
END //

CREATE PROCEDURE FuelImportLeadingZeroTransformationGet(IN p_FuelImportLeadingZeroTransformationID INT)
BEGIN
    SELECT FuelImportLeadingZeroTransformationID, Behavior, Value, CreatedDate, ModifiedDate, CreatedUserID, ModifiedUserID
      FROM faster.FuelImportLeadingZeroTransformation
     WHERE FuelImportLeadingZeroTransformationID = p_FuelImportLeadingZeroTransformationID;
END //

CREATE PROCEDURE FuelImportLeadingZeroTransformationInsert(
    IN p_Behavior INT, IN p_Value INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    OUT p_FuelImportLeadingZeroTransformationID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO faster.FuelImportLeadingZeroTransformation (Behavior, Value, CreatedDate, ModifiedDate, CreatedUserID, ModifiedUserID)
    VALUES (p_Behavior, COALESCE(p_Value, 0), p_CreatedDate, p_ModifiedDate, COALESCE(p_CreatedUserID, 0), COALESCE(p_ModifiedUserID, 0));
    SET p_FuelImportLeadingZeroTransformationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FuelImportLeadingZeroTransformationUpdate(
    IN p_FuelImportLeadingZeroTransformationID INT, IN p_Behavior INT, IN p_Value INT, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.FuelImportLeadingZeroTransformation
       SET Behavior = p_Behavior, Value = COALESCE(p_Value, 0), ModifiedDate = p_ModifiedDate,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE FuelImportLeadingZeroTransformationID = p_FuelImportLeadingZeroTransformationID;
END //

CREATE PROCEDURE FuelImportLeadingZeroTransformationDelete(IN p_FuelImportLeadingZeroTransformationID INT)
BEGIN
    DELETE FROM faster.FuelImportLeadingZeroTransformation
     WHERE FuelImportLeadingZeroTransformationID = p_FuelImportLeadingZeroTransformationID;
END //

-- ---------------------------------------------------------------------------------------------
-- Field and record validations, organizations of a configuration, field formats
-- ---------------------------------------------------------------------------------------------

CREATE PROCEDURE FuelImportValidationUpdate(
    IN p_FuelImportValidationID INT, IN p_FuelImportConfigurationID INT, IN p_FieldID INT, IN p_FromValue VARCHAR(255),
    IN p_ToValue VARCHAR(255), IN p_IsAccepted BIT, IN p_IsObsolete BIT, IN p_FuelImportOperatorID INT,
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.FuelImportValidation
       SET FuelImportConfigurationID = p_FuelImportConfigurationID, FieldID = p_FieldID, FromValue = p_FromValue,
           ToValue = p_ToValue, IsAccepted = IFNULL(p_IsAccepted, 0), IsObsolete = IFNULL(p_IsObsolete, 0),
           FuelImportOperatorID = p_FuelImportOperatorID, ModifiedDate = p_ModifiedDate, ModifiedUserID = p_ModifiedUserID
     WHERE FuelImportValidationID = p_FuelImportValidationID;
END //

CREATE PROCEDURE FuelImportValidationDelete(IN p_FuelImportValidationID INT)
BEGIN
    DELETE FROM faster.FuelImportValidation WHERE FuelImportValidationID = p_FuelImportValidationID;
END //

CREATE PROCEDURE FuelImportRecordValidationInsert(
    IN p_FuelImportConfigurationID INT, IN p_FuelImportOperatorID INT, IN p_StartingPosition INT, IN p_Length INT,
    IN p_Value VARCHAR(255), IN p_Ignore BIT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    OUT p_FuelImportRecordValidationID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO faster.FuelImportRecordValidation (FuelImportConfigurationID, FuelImportOperatorID, StartingPosition, Length,
        Value, `Ignore`, CreatedDate, ModifiedDate, CreatedUserID, ModifiedUserID)
    VALUES (p_FuelImportConfigurationID, p_FuelImportOperatorID, COALESCE(p_StartingPosition, 0), COALESCE(p_Length, 0),
        p_Value, IFNULL(p_Ignore, 0), p_CreatedDate, p_ModifiedDate, COALESCE(p_CreatedUserID, 0), COALESCE(p_ModifiedUserID, 0));
    SET p_FuelImportRecordValidationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FuelImportRecordValidationUpdate(
    IN p_FuelImportRecordValidationID INT, IN p_FuelImportConfigurationID INT, IN p_FuelImportOperatorID INT,
    IN p_StartingPosition INT, IN p_Length INT, IN p_Value VARCHAR(255), IN p_Ignore BIT, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.FuelImportRecordValidation
       SET FuelImportConfigurationID = p_FuelImportConfigurationID, FuelImportOperatorID = p_FuelImportOperatorID,
           StartingPosition = COALESCE(p_StartingPosition, 0), Length = COALESCE(p_Length, 0), Value = p_Value,
           `Ignore` = IFNULL(p_Ignore, 0), ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE FuelImportRecordValidationID = p_FuelImportRecordValidationID;
END //

CREATE PROCEDURE FuelImportRecordValidationDelete(IN p_FuelImportRecordValidationID INT)
BEGIN
    DELETE FROM faster.FuelImportRecordValidation WHERE FuelImportRecordValidationID = p_FuelImportRecordValidationID;
END //

CREATE PROCEDURE FuelImportOrganizationDelete(IN p_FuelImportConfigurationID INT, IN p_Organization VARCHAR(50))
BEGIN
    DELETE FROM faster.FuelImportOrganization
     WHERE FuelImportConfigurationID = p_FuelImportConfigurationID AND Organization = p_Organization;
END //

-- The layout fields of a configuration (all configurations without one), or the one named
-- p_FieldDesc (spaces and case ignored), with the field's data type.
CREATE PROCEDURE FieldFormatGet(IN p_ConfigurationID INT, IN p_FieldDesc VARCHAR(50))
BEGIN
    SELECT l.FieldID, f.FieldDesc, l.FieldFormat, l.StartValue, l.LengthValue, f.FuelImportDataTypeID,
           l.FuelImportConfigurationID, l.FuelImportLayoutID
      FROM faster.FuelImportLayout l
      JOIN faster.IXLATOFuelImportField f ON f.FieldID = l.FieldID
     WHERE (p_ConfigurationID IS NULL OR l.FuelImportConfigurationID = p_ConfigurationID)
       AND (p_FieldDesc IS NULL OR REPLACE(LOWER(f.FieldDesc), ' ', '') = REPLACE(LOWER(p_FieldDesc), ' ', ''))
     ORDER BY l.FuelImportConfigurationID, l.StartValue, l.FuelImportLayoutID;
END //

-- ---------------------------------------------------------------------------------------------
-- Fuel costs and site pumps of a vendor
-- ---------------------------------------------------------------------------------------------

-- A row when the vendor has a fuel cost at one of its site pumps.
CREATE PROCEDURE FuelCostIsExists(IN p_VendorID INT)
BEGIN
    SELECT c.VendorFuelCostID
      FROM vendor.VendorFuelCost c
      JOIN vendor.VendorFuel vf ON vf.VendorFuelID = c.VendorFuelID
     WHERE vf.VendorID = p_VendorID
     LIMIT 1;
END //

-- The fuel cost applied to the vendor's pump p_Pump at site p_FuelSite as well: the cost (its
-- amount, date and unit) is added for each site pump of that site and pump selling the same fuel.
CREATE PROCEDURE FuelSitePumpInsert(IN p_FuelCostID INT, IN p_FuelSite VARCHAR(50), IN p_Pump VARCHAR(50))
BEGIN
    INSERT INTO vendor.VendorFuelCost (VendorFuelID, VendorFuelSitePumpID, FuelCost, FuelCostDate, UnitID, IsObsolete,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    SELECT c.VendorFuelID, sp.VendorFuelSitePumpID, c.FuelCost, c.FuelCostDate, c.UnitID, 0, c.CreatedUserID,
           UTC_TIMESTAMP(), c.ModifiedUserID, UTC_TIMESTAMP()
      FROM vendor.VendorFuelCost c
      JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelID = c.VendorFuelID AND sp.VendorFuelSitePumpID <> c.VendorFuelSitePumpID
      JOIN vendor.VendorFuelSite s ON s.VendorFuelSiteID = sp.VendorFuelSiteID AND s.FuelSite = p_FuelSite
      JOIN vendor.VendorFuelPump p ON p.VendorFuelPumpID = sp.VendorFuelPumpID AND p.FuelPump = p_Pump
     WHERE c.VendorFuelCostID = p_FuelCostID;
END //

-- ---------------------------------------------------------------------------------------------
-- Checks of a fueling (FuelTransactionInfo)
-- ---------------------------------------------------------------------------------------------

-- Whether up to three meters a fueling names fit the asset: each status is 0 when none is named,
-- 1 when the asset has an active meter of that description, 2 when it has none, 3 when the same
-- meter is named twice; valid when no status is 2 or 3.
CREATE PROCEDURE FuelImportCofigurationMeterValidationGet(
    IN p_VendorID INT, IN p_AssetID INT, IN p_MeterDesc1 VARCHAR(50), IN p_MeterDesc2 VARCHAR(50), IN p_MeterDesc3 VARCHAR(50),
    OUT p_IsValid BOOLEAN, OUT p_MeterType1Status INT, OUT p_MeterType2Status INT, OUT p_MeterType3Status INT)
BEGIN
    SET p_MeterType1Status = CASE
        WHEN NULLIF(TRIM(p_MeterDesc1), '') IS NULL THEN 0
        WHEN EXISTS (SELECT 1 FROM asset.Meter m JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
                      WHERE m.AssetID = p_AssetID AND m.IsActive = 1 AND t.MeterDesc = TRIM(p_MeterDesc1)) THEN 1
        ELSE 2 END;
    SET p_MeterType2Status = CASE
        WHEN NULLIF(TRIM(p_MeterDesc2), '') IS NULL THEN 0
        WHEN TRIM(p_MeterDesc2) = TRIM(COALESCE(p_MeterDesc1, '')) THEN 3
        WHEN EXISTS (SELECT 1 FROM asset.Meter m JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
                      WHERE m.AssetID = p_AssetID AND m.IsActive = 1 AND t.MeterDesc = TRIM(p_MeterDesc2)) THEN 1
        ELSE 2 END;
    SET p_MeterType3Status = CASE
        WHEN NULLIF(TRIM(p_MeterDesc3), '') IS NULL THEN 0
        WHEN TRIM(p_MeterDesc3) IN (TRIM(COALESCE(p_MeterDesc1, '')), TRIM(COALESCE(p_MeterDesc2, ''))) THEN 3
        WHEN EXISTS (SELECT 1 FROM asset.Meter m JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
                      WHERE m.AssetID = p_AssetID AND m.IsActive = 1 AND t.MeterDesc = TRIM(p_MeterDesc3)) THEN 1
        ELSE 2 END;
    SET p_IsValid = p_MeterType1Status IN (0, 1) AND p_MeterType2Status IN (0, 1) AND p_MeterType3Status IN (0, 1);
END //

-- The people on file, those without an employee number, and the vendor's fuelings charged to an
-- employee number (disbursement 2) that no person carries (as employee or vendor employee number).
CREATE PROCEDURE FuelTransactionInvalidEmployeeCountGet(
    IN p_VendorID INT, OUT p_TotalPersonsCount INT, OUT p_PersonsWithoutEmployeeCount INT,
    OUT p_FuelTransInvalidEmployeeCount INT)
BEGIN
    SET p_TotalPersonsCount = (SELECT COUNT(*) FROM faster.Person);
    SET p_PersonsWithoutEmployeeCount = (SELECT COUNT(*) FROM faster.Person WHERE NULLIF(TRIM(EmployeeNumber), '') IS NULL);
    SET p_FuelTransInvalidEmployeeCount = (
        SELECT COUNT(*) FROM inventory.FuelTransaction ft
         WHERE ft.VendorID = p_VendorID AND ft.DisbursementID = 2 AND COALESCE(ft.DisbursementDetail, '') <> ''
           AND NOT EXISTS (SELECT 1 FROM faster.Person p
                            WHERE p.EmployeeNumber = ft.DisbursementDetail OR p.VendorEmployeeNumber = ft.DisbursementDetail));
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Fuel transaction search (FuelSearchInfoList basic search)
-- ---------------------------------------------------------------------------------------------
USE inventory;

-- A fueling as the search lists it: its asset, site, pump, fuel, markup, the meters read with it
-- and the fueler (the one person whose employee or vendor employee number is the fueler ID of a
-- disbursement 2 fueling).
CREATE OR REPLACE VIEW vFuelTransactionSearch AS
SELECT ft.TransactionID, ft.TransactionNumber, a.AssetNumber, a.AssetOrganization, ft.TransactionDate,
       (SELECT GROUP_CONCAT(DISTINCT mt.MeterDesc ORDER BY mt.MeterDesc SEPARATOR ', ')
          FROM inventory.FuelMeter fm
          JOIN asset.MeterTransaction t ON t.MeterTransactionID = fm.MeterTransactionID
          JOIN asset.Meter m ON m.MeterID = t.MeterID
          JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
         WHERE fm.TransactionID = ft.TransactionID) AS MeterDesc,
       f.Fuel, f.FuelDesc, ft.Qty, ft.CalculatedUnitCost, ft.Markup, s.FuelSite, s.FuelSiteDesc, p.FuelPump, p.FuelPumpDesc,
       ft.ApplyMarkup, mty.FuelMarkupTypeDesc, mv.FuelMarkupValueDesc, ft.DisbursementDetail,
       (SELECT MIN(pe.FirstName) FROM faster.Person pe
         WHERE ft.DisbursementID = 2 AND COALESCE(ft.DisbursementDetail, '') <> ''
           AND (pe.EmployeeNumber = ft.DisbursementDetail OR pe.VendorEmployeeNumber = ft.DisbursementDetail)
        HAVING COUNT(*) = 1) AS FirstName,
       (SELECT MIN(pe.LastName) FROM faster.Person pe
         WHERE ft.DisbursementID = 2 AND COALESCE(ft.DisbursementDetail, '') <> ''
           AND (pe.EmployeeNumber = ft.DisbursementDetail OR pe.VendorEmployeeNumber = ft.DisbursementDetail)
        HAVING COUNT(*) = 1) AS LastName,
       a.IsTemplate, a.IsIncomingAsset
  FROM inventory.FuelTransaction ft
  JOIN asset.Asset a ON a.AssetID = ft.AssetID
  JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = ft.VendorFuelSitePumpID
  JOIN vendor.VendorFuelSite s ON s.VendorFuelSiteID = sp.VendorFuelSiteID
  JOIN vendor.VendorFuelPump p ON p.VendorFuelPumpID = sp.VendorFuelPumpID
  JOIN faster.TLFuel f ON f.FuelID = ft.FuelID
  LEFT JOIN inventory.FuelMarkup m ON m.FuelMarkupID = ft.FuelMarkupID
  LEFT JOIN faster.IXLATOFuelMarkupType mty ON mty.FuelMarkupTypeID = m.FuelMarkupTypeID
  LEFT JOIN faster.IXLATOFuelMarkupValue mv ON mv.FuelMarkupValueID = m.FuelMarkupValueID;

USE faster;

DELIMITER //

-- The fuelings of the user's organizations whose field p_SearchCriteria (asset number,
-- transaction number, fuel site, fuel pump, fuel or fueler ID; spaces and case ignored; any of
-- them when it names none) equals p_SearchString (p_ExactMatch) or contains it: the number found
-- first, then the first p_NumberOfRecordToDisplay, newest first.
CREATE PROCEDURE FuelSearchGetAll(
    IN p_UserID INT, IN p_SearchString VARCHAR(255), IN p_SearchCriteria VARCHAR(50), IN p_NumberOfRecordToDisplay INT,
    IN p_ExactMatch BOOLEAN)
BEGIN
    DECLARE v_Field VARCHAR(50) DEFAULT REPLACE(LOWER(COALESCE(p_SearchCriteria, '')), ' ', '');
    DECLARE v_Pattern VARCHAR(300) DEFAULT CASE WHEN p_ExactMatch THEN COALESCE(p_SearchString, '')
                                                ELSE CONCAT('%', COALESCE(p_SearchString, ''), '%') END;
    IF v_Field IN ('asset', 'assetnumber') THEN SET v_Field = 'asset';
    ELSEIF v_Field IN ('transaction', 'transactionnumber') THEN SET v_Field = 'transaction';
    ELSEIF v_Field IN ('site', 'fuelsite', 'fuelsiteid') THEN SET v_Field = 'site';
    ELSEIF v_Field IN ('pump', 'fuelpump', 'fuelpumpid') THEN SET v_Field = 'pump';
    ELSEIF v_Field IN ('fuel', 'fueldesc', 'fueltype') THEN SET v_Field = 'fuel';
    ELSEIF v_Field IN ('fuelerid', 'fueler', 'disbursementdetail', 'employeenumber') THEN SET v_Field = 'fueler';
    ELSE SET v_Field = '';
    END IF;

    SELECT COUNT(*) AS NumberOfRecord
      FROM inventory.vFuelTransactionSearch v
     WHERE v.IsTemplate = 0 AND v.IsIncomingAsset = 0
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = v.AssetOrganization))
       AND ((v_Field IN ('', 'asset') AND v.AssetNumber LIKE v_Pattern)
         OR (v_Field IN ('', 'transaction') AND CAST(v.TransactionNumber AS CHAR) LIKE v_Pattern)
         OR (v_Field IN ('', 'site') AND (v.FuelSite LIKE v_Pattern OR v.FuelSiteDesc LIKE v_Pattern))
         OR (v_Field IN ('', 'pump') AND (v.FuelPump LIKE v_Pattern OR v.FuelPumpDesc LIKE v_Pattern))
         OR (v_Field IN ('', 'fuel') AND (v.Fuel LIKE v_Pattern OR v.FuelDesc LIKE v_Pattern))
         OR (v_Field IN ('', 'fueler') AND v.DisbursementDetail LIKE v_Pattern));

    SELECT v.TransactionID, v.TransactionNumber, v.AssetNumber, v.TransactionDate, v.MeterDesc, v.FuelDesc, v.Qty,
           v.CalculatedUnitCost, v.Markup, v.FuelSiteDesc, v.FuelPumpDesc, v.ApplyMarkup, v.FuelMarkupTypeDesc,
           v.FuelMarkupValueDesc, v.DisbursementDetail, v.FirstName, v.LastName
      FROM inventory.vFuelTransactionSearch v
     WHERE v.IsTemplate = 0 AND v.IsIncomingAsset = 0
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = v.AssetOrganization))
       AND ((v_Field IN ('', 'asset') AND v.AssetNumber LIKE v_Pattern)
         OR (v_Field IN ('', 'transaction') AND CAST(v.TransactionNumber AS CHAR) LIKE v_Pattern)
         OR (v_Field IN ('', 'site') AND (v.FuelSite LIKE v_Pattern OR v.FuelSiteDesc LIKE v_Pattern))
         OR (v_Field IN ('', 'pump') AND (v.FuelPump LIKE v_Pattern OR v.FuelPumpDesc LIKE v_Pattern))
         OR (v_Field IN ('', 'fuel') AND (v.Fuel LIKE v_Pattern OR v.FuelDesc LIKE v_Pattern))
         OR (v_Field IN ('', 'fueler') AND v.DisbursementDetail LIKE v_Pattern))
     ORDER BY v.TransactionDate DESC, v.TransactionID DESC
     LIMIT p_NumberOfRecordToDisplay;
END //

CREATE PROCEDURE FuelSearchExactGetAll(
    IN p_UserID INT, IN p_SearchString VARCHAR(255), IN p_SearchCriteria VARCHAR(50), IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL faster.FuelSearchGetAll(p_UserID, p_SearchString, p_SearchCriteria, p_NumberOfRecordToDisplay, 1);
END //

CREATE PROCEDURE FuelSearchContainsGetAll(
    IN p_UserID INT, IN p_SearchString VARCHAR(255), IN p_SearchCriteria VARCHAR(50), IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL faster.FuelSearchGetAll(p_UserID, p_SearchString, p_SearchCriteria, p_NumberOfRecordToDisplay, 0);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- The fuel import integration of a vendor (FuelImportIntegration)
-- ---------------------------------------------------------------------------------------------
USE integration;

DELIMITER //

-- A fuel import integration for the vendor, unless it has one: answers the new integration's ID.
CREATE PROCEDURE FuelImportIntegrationInsert(
    IN p_VendorID INT, IN p_CreatedDate DATETIME, IN p_ModifiedDate DATETIME, IN p_CreatedUserID INT, IN p_ModifiedUserID INT)
BEGIN
    DECLARE v_IntegrationID INT;
    IF NOT EXISTS (SELECT 1 FROM integration.Integration WHERE FuelVendorID = p_VendorID) THEN
        SET v_IntegrationID = (SELECT COALESCE(MAX(IntegrationID), 0) + 1 FROM integration.Integration);
        INSERT INTO integration.Integration (IntegrationID, IntegrationName, Description, IntegrationType,
            IntegrationExecutionMode, IntegrationErrorMechanism, IntegrationApplicationTypeID, FuelVendorID, LogError)
        SELECT v_IntegrationID, CONCAT('Fuel Import ', v.VendorCode, ' (', v.VendorID, ')'),
               CONCAT('Imports the fuel transactions of ', v.VendorName), 'Import', 'Scheduled', 'Log', 1, v.VendorID, 1
          FROM vendor.Vendors v
         WHERE v.VendorID = p_VendorID;
        IF ROW_COUNT() = 1 THEN
            SELECT v_IntegrationID AS IntegrationID;
        END IF;
    END IF;
END //

-- The vendor's fuel import integration goes with its settings, schedule, runs and log; answers
-- its ID.
CREATE PROCEDURE FuelImportIntegrationDelete(IN p_VendorID INT)
BEGIN
    DECLARE v_IntegrationID INT;
    SET v_IntegrationID = (SELECT MIN(IntegrationID) FROM integration.Integration WHERE FuelVendorID = p_VendorID);
    IF v_IntegrationID IS NOT NULL THEN
        DELETE FROM integration.IntegrationConfiguration WHERE IntegrationID = v_IntegrationID;
        DELETE FROM integration.IntegrationSchedule WHERE IntegrationID = v_IntegrationID;
        DELETE FROM integration.IntegrationExecutionHist WHERE IntegrationID = v_IntegrationID;
        DELETE FROM integration.IntegrationLog WHERE IntegrationID = v_IntegrationID;
        DELETE FROM integration.Integration WHERE IntegrationID = v_IntegrationID;
        SELECT v_IntegrationID AS IntegrationID;
    END IF;
END //

-- A fuel import integration moved to another vendor (its name follows the vendor).
CREATE PROCEDURE FuelImportIntegrationVendorDetailUpdate(IN p_IntegrationID INT, IN p_NewVendorID INT)
BEGIN
    UPDATE integration.Integration i
      JOIN vendor.Vendors v ON v.VendorID = p_NewVendorID
       SET i.FuelVendorID = v.VendorID, i.IntegrationName = CONCAT('Fuel Import ', v.VendorCode, ' (', v.VendorID, ')'),
           i.Description = CONCAT('Imports the fuel transactions of ', v.VendorName)
     WHERE i.IntegrationID = p_IntegrationID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Staged rows of fuel imports as the error screens read them (TempFuelTransactionInfo(List),
-- TempFuelTransactionErrors, TempFuelTransactionList)
-- ---------------------------------------------------------------------------------------------
USE inventory;

-- A staged row with its reason and whether it came through without errors.
CREATE OR REPLACE VIEW vTempFuelTransaction AS
SELECT t.TransactionID, t.TransactionNumber, t.AssetID, t.FuelNumber, t.TransactionDate, t.DisbursementID,
       t.DisbursementDetail, t.Qty, t.CalculatedUnitCost, t.Tax, t.FuelMarkupID, t.FuelSiteID, t.FuelPumpID,
       t.FuelProductID, t.FuelType, t.ApplyMarkup, t.TransactionType, t.MeterType1, t.MeterReading1, t.MeterType2,
       t.MeterReading2, t.MeterType3, t.MeterReading3, t.IsRejected, COALESCE(t.ReasonID, 0) AS ReasonID,
       t.IntegrationID, t.VendorID, t.Organization, t.Guid, t.RejectedKey,
       NOT EXISTS (SELECT 1 FROM inventory.TempFuelTransactionError e WHERE e.TransactionID = t.TransactionID) AS IsValid
  FROM inventory.TempFuelTransaction t;

DELIMITER //

-- How a staged meter reading (the asset by number, the meter by description) stands against the
-- meter: p_Kind 'Actual' the reading less the meter's actual reading, 'Next' the next valid
-- reading after the fueling less the reading, 'Max' the most one reading may move (the meter
-- type's limit), 'Acquire' the reading less the acquire reading; NULL when the asset, meter or a
-- number is missing.
CREATE FUNCTION TempMeterReadingDiff(
    p_AssetNumber VARCHAR(255), p_Organization VARCHAR(255), p_MeterDesc VARCHAR(255), p_Reading VARCHAR(255),
    p_TransactionDate VARCHAR(255), p_Kind VARCHAR(10)) RETURNS INT
READS SQL DATA
BEGIN
    DECLARE v_MeterID INT;
    DECLARE v_Reading INT;
    IF p_Reading IS NULL OR TRIM(p_Reading) NOT REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN
        RETURN NULL;
    END IF;
    SET v_Reading = CAST(TRIM(p_Reading) AS DECIMAL(18,3));
    SET v_MeterID = (SELECT MIN(m.MeterID) FROM asset.Asset a
                       JOIN asset.Meter m ON m.AssetID = a.AssetID
                       JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
                      WHERE a.AssetNumber = p_AssetNumber AND a.IsTemplate = 0
                        AND (NULLIF(p_Organization, '') IS NULL OR a.AssetOrganization = p_Organization)
                        AND mt.MeterDesc = p_MeterDesc);
    IF v_MeterID IS NULL THEN
        RETURN NULL;
    END IF;
    RETURN CASE p_Kind
        WHEN 'Actual' THEN v_Reading - (SELECT ActualReading FROM asset.Meter WHERE MeterID = v_MeterID)
        WHEN 'Acquire' THEN v_Reading - (SELECT AcquireReading FROM asset.Meter WHERE MeterID = v_MeterID)
        WHEN 'Max' THEN (SELECT mt.MaxLimit FROM asset.Meter m JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
                          WHERE m.MeterID = v_MeterID)
        WHEN 'Next' THEN (SELECT t.Reading FROM asset.MeterTransaction t
                           WHERE t.MeterID = v_MeterID AND t.IsValid = 1 AND t.IsActive = 1
                             AND t.TransactionDate > CAST(p_TransactionDate AS DATETIME)
                           ORDER BY t.TransactionDate, t.MeterTransactionID LIMIT 1) - v_Reading
        END;
END //

-- The vendor's staged rows that came through with processing errors (not rejected), of the
-- user's organizations (or none named), with how each meter reading stands against its meter and
-- the fields in error as a string of 0/1 by field ID (IXLATOFuelImportField): the count on
-- p_GetTotalRecords, else a page (maint.GridPage) sorted by p_SortExpression (a column) or by
-- row.
CREATE PROCEDURE ProcessingErrorValidationGet(
    IN p_VendorID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(100), IN p_UserID INT,
    IN p_GetTotalRecords BOOLEAN)
BEGIN
    IF COALESCE(p_GetTotalRecords, 0) THEN
        SELECT COUNT(*) AS TotalRecords
          FROM inventory.vTempFuelTransaction t
         WHERE (p_VendorID IS NULL OR t.VendorID = p_VendorID) AND t.IsRejected = 0 AND t.IsValid = 0
           AND (p_UserID IS NULL OR NULLIF(t.Organization, '') IS NULL
                OR EXISTS (SELECT 1 FROM security.UserOrganization uo WHERE uo.UserID = p_UserID AND uo.Organization = t.Organization));
    ELSE
        DROP TEMPORARY TABLE IF EXISTS inventory.tmpProcessingErrorValidation;
        CREATE TEMPORARY TABLE inventory.tmpProcessingErrorValidation AS
        SELECT t.*,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType1, t.MeterReading1, t.TransactionDate, 'Actual') AS MeterReading1Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType2, t.MeterReading2, t.TransactionDate, 'Actual') AS MeterReading2Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType3, t.MeterReading3, t.TransactionDate, 'Actual') AS MeterReading3Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType1, t.MeterReading1, t.TransactionDate, 'Next') AS NextMeterReading1Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType2, t.MeterReading2, t.TransactionDate, 'Next') AS NextMeterReading2Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType3, t.MeterReading3, t.TransactionDate, 'Next') AS NextMeterReading3Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType1, t.MeterReading1, t.TransactionDate, 'Max') AS MaxMeterReading1Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType2, t.MeterReading2, t.TransactionDate, 'Max') AS MaxMeterReading2Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType3, t.MeterReading3, t.TransactionDate, 'Max') AS MaxMeterReading3Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType1, t.MeterReading1, t.TransactionDate, 'Acquire') AS AcquireMeterReading1Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType2, t.MeterReading2, t.TransactionDate, 'Acquire') AS AcquireMeterReading2Diff,
               inventory.TempMeterReadingDiff(t.AssetID, t.Organization, t.MeterType3, t.MeterReading3, t.TransactionDate, 'Acquire') AS AcquireMeterReading3Diff,
               (SELECT GROUP_CONCAT(IF(EXISTS (SELECT 1 FROM inventory.TempFuelTransactionError e
                                               WHERE e.TransactionID = t.TransactionID AND e.ColumnID = f.FieldID), '1', '0')
                                    ORDER BY f.FieldID SEPARATOR '')
                  FROM faster.IXLATOFuelImportField f) AS RejectedRecordsBitsString
          FROM inventory.vTempFuelTransaction t
         WHERE (p_VendorID IS NULL OR t.VendorID = p_VendorID) AND t.IsRejected = 0 AND t.IsValid = 0
           AND (p_UserID IS NULL OR NULLIF(t.Organization, '') IS NULL
                OR EXISTS (SELECT 1 FROM security.UserOrganization uo WHERE uo.UserID = p_UserID AND uo.Organization = t.Organization));
        CALL maint.GridPage('inventory.tmpProcessingErrorValidation',
            maint.GridOrderBy(p_SortExpression, 'transactionid,transactionnumber,assetid,fuelnumber,transactiondate,qty,calculatedunitcost,fuelsiteid,fuelpumpid,fuelproductid,fueltype,organization,rejectedkey,meterreading1,meterreading2,meterreading3',
                'RejectedKey, TransactionID'),
            p_PageSize, p_PageNum);
        DROP TEMPORARY TABLE inventory.tmpProcessingErrorValidation;
    END IF;
END //

-- The staged rows held back for a reason (the first field in error), by row.
CREATE PROCEDURE TempFuelTransactionGetByReasonID(IN p_ReasonID INT)
BEGIN
    SELECT * FROM inventory.vTempFuelTransaction WHERE ReasonID = p_ReasonID ORDER BY RejectedKey, TransactionID;
END //

-- The staged rows held back for a reason with a fueling on that day (all days without one).
CREATE PROCEDURE TempFuelTransactionGetByTransactionDate(IN p_ReasonID INT, IN p_transactionDate DATETIME)
BEGIN
    SELECT TransactionID
      FROM inventory.vTempFuelTransaction
     WHERE ReasonID = p_ReasonID
       AND (p_transactionDate IS NULL OR DATE(CAST(TransactionDate AS DATETIME)) = DATE(p_transactionDate))
     ORDER BY TransactionID;
END //

-- The staged rows of a vendor.
CREATE PROCEDURE TempFuelTransactionIDGet(IN p_VendorID INT)
BEGIN
    SELECT TransactionID FROM inventory.TempFuelTransaction WHERE VendorID = p_VendorID ORDER BY TransactionID;
END //

CREATE PROCEDURE TempFuelTransactionErrorUpdate(
    IN p_TempFuelTransactionErrorID INT, IN p_TransactionID INT, IN p_ErrorDescription VARCHAR(1000), IN p_ColumnID INT)
BEGIN
    UPDATE inventory.TempFuelTransactionError
       SET TransactionID = p_TransactionID, ErrorDescription = p_ErrorDescription, ColumnID = p_ColumnID
     WHERE TempFuelTransactionErrorID = p_TempFuelTransactionErrorID;
END //

-- ---------------------------------------------------------------------------------------------
-- Fuel dashboards: quantity, cost (quantity times unit cost) and carbon output (quantity times the
-- fuel's CarbonOutput) of the fuelings of the user's organizations, at one site when given
-- ---------------------------------------------------------------------------------------------

-- Per site and pump this year, of one fuel (its code) when given.
CREATE PROCEDURE FuelDispenseListGet(IN p_UserID INT, IN p_VendorFuelSiteID INT, IN p_Fuel VARCHAR(20))
BEGIN
    SELECT s.FuelSite, p.FuelPump AS Dispenser, SUM(ft.Qty) AS FuelSumQty,
           CAST(SUM(ft.Qty * ft.CalculatedUnitCost) AS DECIMAL(18,3)) AS TotalFuelCost
      FROM inventory.FuelTransaction ft
      JOIN asset.Asset a ON a.AssetID = ft.AssetID
      JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = ft.VendorFuelSitePumpID
      JOIN vendor.VendorFuelSite s ON s.VendorFuelSiteID = sp.VendorFuelSiteID
      JOIN vendor.VendorFuelPump p ON p.VendorFuelPumpID = sp.VendorFuelPumpID
      JOIN faster.TLFuel f ON f.FuelID = ft.FuelID
     WHERE YEAR(ft.TransactionDate) = YEAR(UTC_TIMESTAMP())
       AND (p_VendorFuelSiteID IS NULL OR sp.VendorFuelSiteID = p_VendorFuelSiteID)
       AND (NULLIF(p_Fuel, '') IS NULL OR f.Fuel = p_Fuel)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
     GROUP BY s.FuelSite, p.FuelPump
     ORDER BY s.FuelSite, p.FuelPump;
END //

-- Per fuel this year: quantity and cost.
CREATE PROCEDURE FuelGallonDispensedGet(IN p_UserID INT, IN p_VendorFuelSiteID INT)
BEGIN
    SELECT f.FuelDesc, SUM(ft.Qty) AS FuelSumQty, CAST(SUM(ft.Qty * ft.CalculatedUnitCost) AS DECIMAL(18,3)) AS TotalFuelCost
      FROM inventory.FuelTransaction ft
      JOIN asset.Asset a ON a.AssetID = ft.AssetID
      JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = ft.VendorFuelSitePumpID
      JOIN faster.TLFuel f ON f.FuelID = ft.FuelID
     WHERE YEAR(ft.TransactionDate) = YEAR(UTC_TIMESTAMP())
       AND (p_VendorFuelSiteID IS NULL OR sp.VendorFuelSiteID = p_VendorFuelSiteID)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
     GROUP BY f.FuelID, f.FuelDesc
     ORDER BY f.FuelDesc;
END //

-- Per fuel this year: carbon output and its share of the total (percent).
CREATE PROCEDURE FuelGallonCarbonOutputGet(IN p_UserID INT, IN p_VendorFuelSiteID INT)
BEGIN
    SELECT x.FuelDesc, x.FuelSumCarbonOutput,
           CAST(CASE WHEN SUM(x.FuelSumCarbonOutput) OVER () = 0 THEN 0
                     ELSE 100 * x.FuelSumCarbonOutput / SUM(x.FuelSumCarbonOutput) OVER () END AS DECIMAL(18,2)) AS PercentageFuelSumCarbonOutput
      FROM (SELECT f.FuelDesc, CAST(SUM(ft.Qty * COALESCE(f.CarbonOutput, 0)) AS DECIMAL(18,3)) AS FuelSumCarbonOutput
              FROM inventory.FuelTransaction ft
              JOIN asset.Asset a ON a.AssetID = ft.AssetID
              JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = ft.VendorFuelSitePumpID
              JOIN faster.TLFuel f ON f.FuelID = ft.FuelID
             WHERE YEAR(ft.TransactionDate) = YEAR(UTC_TIMESTAMP())
               AND (p_VendorFuelSiteID IS NULL OR sp.VendorFuelSiteID = p_VendorFuelSiteID)
               AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                                 WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
             GROUP BY f.FuelID, f.FuelDesc) x
     ORDER BY x.FuelDesc;
END //

-- Per fuel, the carbon output of one month (its number or name) of this year, or of last year
-- without p_ShowCurrentYearRecord.
CREATE PROCEDURE FuelCarbonOutputMonthWiseGet(IN p_Month VARCHAR(20), IN p_ShowCurrentYearRecord BOOLEAN, IN p_VendorFuelSiteID INT)
BEGIN
    SELECT f.FuelDesc, CAST(SUM(ft.Qty * COALESCE(f.CarbonOutput, 0)) AS DECIMAL(18,3)) AS FuelSumCarbonOutput
      FROM inventory.FuelTransaction ft
      JOIN vendor.VendorFuelSitePump sp ON sp.VendorFuelSitePumpID = ft.VendorFuelSitePumpID
      JOIN faster.TLFuel f ON f.FuelID = ft.FuelID
     WHERE YEAR(ft.TransactionDate) = YEAR(UTC_TIMESTAMP()) - IF(COALESCE(p_ShowCurrentYearRecord, 1), 0, 1)
       AND (CAST(MONTH(ft.TransactionDate) AS CHAR) = TRIM(LEADING '0' FROM TRIM(p_Month))
            OR MONTHNAME(ft.TransactionDate) = TRIM(p_Month) OR LEFT(MONTHNAME(ft.TransactionDate), 3) = TRIM(p_Month))
       AND (p_VendorFuelSiteID IS NULL OR sp.VendorFuelSiteID = p_VendorFuelSiteID)
     GROUP BY f.FuelID, f.FuelDesc
     ORDER BY f.FuelDesc;
END //

-- Per month (January .. December), the carbon output of this year and of last year.
CREATE PROCEDURE FuelCarbonOutputSummaryGet(IN p_VendorFuelSiteID INT)
BEGIN
    SELECT MONTHNAME(MAKEDATE(2000, 1) + INTERVAL (mo.n - 1) MONTH) AS MonthName,
           CAST(COALESCE(SUM(CASE WHEN YEAR(ft.TransactionDate) = YEAR(UTC_TIMESTAMP()) THEN ft.Qty * COALESCE(f.CarbonOutput, 0) END), 0) AS DECIMAL(18,3)) AS CurrentYearFuelCarbonOutput,
           CAST(COALESCE(SUM(CASE WHEN YEAR(ft.TransactionDate) = YEAR(UTC_TIMESTAMP()) - 1 THEN ft.Qty * COALESCE(f.CarbonOutput, 0) END), 0) AS DECIMAL(18,3)) AS LastYearFuelCarbonOutput
      FROM (SELECT 1 AS n UNION ALL SELECT 2 UNION ALL SELECT 3 UNION ALL SELECT 4 UNION ALL SELECT 5 UNION ALL SELECT 6
            UNION ALL SELECT 7 UNION ALL SELECT 8 UNION ALL SELECT 9 UNION ALL SELECT 10 UNION ALL SELECT 11 UNION ALL SELECT 12) mo
      LEFT JOIN inventory.FuelTransaction ft
        ON MONTH(ft.TransactionDate) = mo.n AND YEAR(ft.TransactionDate) >= YEAR(UTC_TIMESTAMP()) - 1
       AND (p_VendorFuelSiteID IS NULL OR ft.VendorFuelSitePumpID IN
            (SELECT sp.VendorFuelSitePumpID FROM vendor.VendorFuelSitePump sp WHERE sp.VendorFuelSiteID = p_VendorFuelSiteID))
      LEFT JOIN faster.TLFuel f ON f.FuelID = ft.FuelID
     GROUP BY mo.n
     ORDER BY mo.n;
END //

DELIMITER ;

USE faster;

DELIMITER //

-- The staged rows of a transaction type (all on 0 or none), as TempFuelTransactionList reads them.
CREATE PROCEDURE TempFuelTransactionGet(IN p_TransactionTypeID INT)
BEGIN
    SELECT t.*
      FROM inventory.vTempFuelTransaction t
     WHERE COALESCE(p_TransactionTypeID, 0) = 0 OR t.TransactionType = CAST(p_TransactionTypeID AS CHAR)
     ORDER BY t.RejectedKey, t.TransactionID;
END //

DELIMITER ;
