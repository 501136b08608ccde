-- Asset templates and incoming assets: both are asset.Asset rows (IsTemplate / IsIncomingAsset,
-- TemplateName), saved through IncomingAsset (IncomingAssetIdentification) and put into service
-- by IncomingAsset.IncomingAssetGoLive.

USE faster;

DELIMITER //

-- A new incoming asset or template row; a named row that is not incoming is a template.
CREATE PROCEDURE IncomingAssetIdentificationInsert(
    OUT p_AssetID INT, OUT p_CreatedDate DATETIME, OUT p_IsTemplate BOOLEAN, OUT p_ModifiedDate DATETIME,
    IN p_CreatedUserID INT, IN p_ModifiedUserID INT, IN p_TemplateName VARCHAR(50), IN p_IsIncomingAsset BOOLEAN,
    IN p_AssetComment TEXT, IN p_AssetOrganization VARCHAR(3), IN p_AssetDepartment VARCHAR(10),
    IN p_AssetNumber VARCHAR(20), IN p_PriorityID INT, IN p_AssetShop VARCHAR(3), IN p_AssetStatus VARCHAR(1),
    IN p_Availability VARCHAR(4), IN p_Class VARCHAR(10), IN p_ColorID INT, IN p_DriveTrain VARCHAR(4),
    IN p_GrossVehicleWeight INT, IN p_InServiceDate DATETIME, IN p_License VARCHAR(10), IN p_Location VARCHAR(6),
    IN p_MakeID INT, IN p_ModelID INT, IN p_MonitorGroup VARCHAR(4), IN p_SerialNumber VARCHAR(25),
    IN p_BodySerialNumber VARCHAR(25), IN p_ChassisSerialNumber VARCHAR(25), IN p_Site VARCHAR(10),
    IN p_Year SMALLINT, IN p_ReplacedAssetNumber VARCHAR(20), IN p_ContextInfo VARCHAR(100), IN p_StateID INT,
    IN p_ZipCode VARCHAR(10), IN p_FleetNumber VARCHAR(20))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_TemplateName = NULLIF(TRIM(p_TemplateName), '');
    SET p_IsTemplate = (COALESCE(p_IsIncomingAsset, 0) = 0 AND p_TemplateName IS NOT NULL);
    INSERT INTO asset.Asset (AssetNumber, AssetOrganization, AssetDepartment, AssetComment, AssetShop, AssetStatus,
        Availability, Class, PriorityID, ColorID, DriveTrain, GrossVehicleWeight, InServiceDate, License, Location,
        MakeID, ModelID, MonitorGroup, SerialNumber, BodySerialNumber, ChassisSerialNumber, Site, Year, StateID,
        ZipCode, FleetNumber, IsTemplate, IsIncomingAsset, TemplateName, CreatedDate, CreatedUserID, ModifiedDate,
        ModifiedUserID)
    VALUES (p_AssetNumber, p_AssetOrganization, p_AssetDepartment, p_AssetComment, p_AssetShop, COALESCE(p_AssetStatus, 'A'),
        p_Availability, p_Class, p_PriorityID, p_ColorID, p_DriveTrain, p_GrossVehicleWeight, p_InServiceDate,
        COALESCE(p_License, ''), p_Location, p_MakeID, p_ModelID, p_MonitorGroup, COALESCE(p_SerialNumber, ''),
        p_BodySerialNumber, p_ChassisSerialNumber, p_Site, COALESCE(p_Year, 0), COALESCE(p_StateID, 0), p_ZipCode,
        p_FleetNumber, p_IsTemplate, COALESCE(p_IsIncomingAsset, 0), p_TemplateName, p_CreatedDate,
        COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
    SET p_AssetID = LAST_INSERT_ID();
END //

-- Puts an incoming asset into service; answers its ID, or nothing when it was not incoming.
CREATE PROCEDURE IncomingAssetGoLive(IN p_AssetID INT, IN p_IsincomingAsset BOOLEAN)
BEGIN
    UPDATE asset.Asset SET IsIncomingAsset = 0, ModifiedDate = UTC_TIMESTAMP()
     WHERE AssetID = p_AssetID AND IsIncomingAsset = 1 AND COALESCE(p_IsincomingAsset, 1) = 1;
    IF ROW_COUNT() = 1 THEN
        SELECT p_AssetID AS AssetID;
    END IF;
END //

-- One template with its make, model, class and the names of who made and last changed it.
CREATE PROCEDURE AssetTemplateGet(IN p_AssetID INT)
BEGIN
    SELECT a.AssetID, a.TemplateName, a.Year, a.MakeID, COALESCE(mk.Make, '') AS Make, a.ModelID,
           COALESCE(md.Model, '') AS Model, a.Class, COALESCE(c.ClassDesc, '') AS ClassDesc,
           vec.VehicleEquivalencyClassCode, vec.VehicleEquivalencyClassDesc, a.IsTemplate,
           a.CreatedDate, a.CreatedUserID, a.ModifiedDate, a.ModifiedUserID,
           COALESCE(cp.FirstName, '') AS CreatedByFirstName, COALESCE(cp.LastName, '') AS CreatedByLastName,
           COALESCE(mp.FirstName, '') AS ModifiedByFirstName, COALESCE(mp.LastName, '') AS ModifiedByLastName,
           TRIM(CONCAT(COALESCE(mp.FirstName, ''), ' ', COALESCE(mp.LastName, ''))) AS ModifiedByFullName,
           a.AssetOrganization
      FROM asset.Asset a
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLVehicleEquivalencyClass vec ON vec.VehicleEquivalencyClassID = c.VehicleEquivalencyClassID
      LEFT JOIN security.Users cu ON cu.UserID = a.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = a.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE a.AssetID = p_AssetID AND a.IsTemplate = 1;
END //

DELIMITER ;
