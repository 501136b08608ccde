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
      LEFT JOIN faster.TLVehicleEquivalencyClass vec ON vec.VehicleEquivalencyClassCode = c.VehicleEquivalencyClassCode
      LEFT JOIN security.Users cu ON cu.UserID = a.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = a.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE a.AssetID = p_AssetID AND a.IsTemplate = 1;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- A template read whole (AssetTemplateCompleteInfo) and an asset made from it (AssetFromTemplate)
-- ---------------------------------------------------------------------------------------------

DELIMITER //

-- The identification of a template (or any asset row) with its descriptions; its usages second.
CREATE PROCEDURE AssetTemplateIdentificationGet(IN p_AssetID INT)
BEGIN
    SELECT a.AssetID, a.AssetComment, a.AssetOrganization, COALESCE(b.BillCode, '') AS BillCode, a.CreatedDate,
           a.CreatedUserID, a.AssetDepartment, a.ModifiedDate, a.ModifiedUserID, a.AssetNumber, a.PriorityID,
           a.AssetShop, a.AssetStatus,
           CASE a.AssetStatus WHEN 'A' THEN 'Active' WHEN 'C' THEN 'Closed' WHEN 'D' THEN 'Disposed' ELSE a.AssetStatus END AS AssetStatusDesc,
           a.Availability, a.Class, a.ColorID, a.DriveTrain, a.GrossVehicleWeight, a.InServiceDate, a.License,
           a.Location, a.MakeID, a.ModelID, a.MonitorGroup, a.SerialNumber, a.BodySerialNumber, a.ChassisSerialNumber,
           a.Site, a.Year, o.OrganizationDesc, d.DepartmentDesc, p.PriorityDesc, p.Priority,
           s.MaintShopDesc AS AssetShopDesc, av.AvailabilityDesc, av.StartTime, av.EndTime, av.IsAvailableSun,
           av.IsAvailableMon, av.IsAvailableTue, av.IsAvailableWed, av.IsAvailableThu, av.IsAvailableFri,
           av.IsAvailableSat, av.IsExcludeHoliday, c.ClassDesc, co.Color, dt.DriveTrainDesc, mk.Make, md.Model,
           mg.MonitorGroupDesc, si.SiteDesc, a.IsTemplate, a.TemplateName, a.StateID, st.State, a.ZipCode,
           s.MaintShop, s.MaintShopDesc, a.FleetNumber, COALESCE(av.IsAllHours, 0) AS IsAllHours
      FROM asset.Asset a
      LEFT JOIN asset.Bill b ON b.AssetID = a.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
      LEFT JOIN faster.TLPriority p ON p.PriorityID = a.PriorityID
      LEFT JOIN faster.TLMaintShop s ON s.MaintShop = a.AssetShop
      LEFT JOIN faster.TLAvailability av ON av.Availability = a.Availability
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLColor co ON co.ColorID = a.ColorID
      LEFT JOIN faster.TLDriveTrain dt ON dt.DriveTrain = a.DriveTrain
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLMonitorGroup mg ON mg.MonitorGroup = a.MonitorGroup
      LEFT JOIN faster.TLSite si ON si.Site = a.Site
      LEFT JOIN faster.IXLATOState st ON st.StateID = a.StateID
     WHERE a.AssetID = p_AssetID;
    SELECT u.AssetID, u.AssetUsage, tu.AssetUsageDesc
      FROM asset.Usage u
      LEFT JOIN faster.TLAssetUsage tu ON tu.AssetUsage = u.AssetUsage
     WHERE u.AssetID = p_AssetID
     ORDER BY u.AssetUsage;
END //

-- The usages of an asset (one usage when p_AssetUsage is given; all usage rows without an asset).
CREATE PROCEDURE IF NOT EXISTS AssetUsageGet(IN p_AssetID INT, IN p_AssetUsage VARCHAR(10))
BEGIN
    SELECT u.AssetID, u.AssetUsage, tu.AssetUsageDesc
      FROM asset.Usage u
      LEFT JOIN faster.TLAssetUsage tu ON tu.AssetUsage = u.AssetUsage
     WHERE (p_AssetID IS NULL OR u.AssetID = p_AssetID)
       AND (p_AssetUsage IS NULL OR u.AssetUsage = p_AssetUsage)
     ORDER BY u.AssetID, u.AssetUsage;
END //

-- The PMs of an asset with their descriptions; only those of the PM hierarchy (types 'A' up to
-- p_HierarchyHighestPm, as PmHandler loads it), if p_HierarchyHighestPm is given.
CREATE PROCEDURE IF NOT EXISTS AssetPmGetAllByAssetID(IN p_AssetID INT, IN p_HierarchyHighestPm VARCHAR(10))
BEGIN
    SELECT pm.AssetPmID, pm.AssetID, pm.Pm, asset.PmDesc(pm.Pm) AS PmDesc
      FROM asset.Pm pm
     WHERE pm.AssetID = p_AssetID
       AND (p_HierarchyHighestPm IS NULL OR p_HierarchyHighestPm = ''
            OR pm.Pm BETWEEN 'A' AND p_HierarchyHighestPm)
     ORDER BY pm.Pm;
END //

-- The service actions of an asset, or one by its ID (AssetTemplateSa's concurrency check).
CREATE PROCEDURE IF NOT EXISTS AssetSaGetAllByAssetID(IN p_AssetID INT, IN p_AssetSaID INT)
BEGIN
    SELECT sa.AssetSaID, sa.AssetID, sa.SaID, t.Sa
      FROM asset.Sa sa
      JOIN faster.TLSa t ON t.SaID = sa.SaID
     WHERE (p_AssetID IS NULL OR sa.AssetID = p_AssetID)
       AND (p_AssetSaID IS NULL OR sa.AssetSaID = p_AssetSaID)
     ORDER BY t.Sa;
END //

-- The contacts of an incoming asset or template with their persons, one row a contact.
CREATE PROCEDURE IncomingAssetContactGetAllByAssetID(IN p_AssetID INT)
BEGIN
    SELECT c.ContactID, c.AssetID, c.PersonID, p.FirstName, p.LastName, p.MiddleInitial, p.PrimaryPhone,
           p.AlternatePhone, p.Fax, p.Email, c.CanEmailPM, c.CanEmailService, c.CanEmailAlerts, c.CanEmailAppointment,
           c.CanTextPM, c.CanTextService, c.CanTextAlerts, c.CanTextAppointment, c.ContactStartDate, c.ContactEndDate
      FROM asset.Contact c
      JOIN faster.Person p ON p.PersonID = c.PersonID
     WHERE c.AssetID = p_AssetID
     ORDER BY p.LastName, p.FirstName, c.ContactID;
END //

-- The figures the life-cycle score of an asset is worked out from: its replace tab, the meter the
-- replace tab names, its acquire and dispose dates and how many meters it has.
CREATE PROCEDURE IF NOT EXISTS AssetLifeCycleCalculatedValuesGet(IN p_AssetID INT)
BEGIN
    SELECT a.AssetID, COALESCE(r.ConditionFactor, 0) AS ConditionFactor,
           (SELECT COUNT(*) FROM asset.Meter m2 WHERE m2.AssetID = a.AssetID) AS CountMeter,
           m.LifeExpectancy, m.ActualReading, m.`Offset`, ac.AcquireCapitalizedCost, a.InServiceDate, ac.AcquireDate,
           a.Year, dp.DisposeDate, r.UsefulLife, r.DeprecLifeExpect, COALESCE(r.InflationRate, 0) AS InflationRate,
           r.SalvageRate, COALESCE(r.ReplaceCollected, 0) AS ReplaceCollected
      FROM asset.Asset a
      LEFT JOIN asset.Replace r ON r.AssetID = a.AssetID
      LEFT JOIN asset.Meter m ON m.MeterID = r.MeterID
      LEFT JOIN asset.Acquire ac ON ac.AssetID = a.AssetID
      LEFT JOIN asset.Dispose dp ON dp.AssetID = a.AssetID
     WHERE a.AssetID = p_AssetID;
END //

-- The asset row of an asset made from a template (its tabs are inserted one by one after it).
CREATE PROCEDURE AssetIdentificationInsert(
    OUT p_AssetID INT, OUT p_CreatedDate DATETIME, OUT p_ModifiedDate DATETIME, IN p_AssetComment TEXT,
    IN p_AssetOrganization VARCHAR(3), IN p_CreatedUserID INT, IN p_AssetDepartment VARCHAR(10),
    IN p_ModifiedUserID INT, IN p_AssetNumber VARCHAR(20), IN p_PriorityID INT, IN p_AssetShop VARCHAR(3),
    IN p_AssetStatus VARCHAR(1), IN p_Availability VARCHAR(4), IN p_Class VARCHAR(10), IN p_ColorID INT,
    IN p_DriveTrain VARCHAR(4), IN p_GrossVehicleWeight INT, IN p_InServiceDate DATETIME, IN p_License VARCHAR(10),
    IN p_Location VARCHAR(6), IN p_MakeID INT, IN p_ModelID INT, IN p_MonitorGroup VARCHAR(4),
    IN p_SerialNumber VARCHAR(25), IN p_BodySerialNumber VARCHAR(25), IN p_ChassisSerialNumber VARCHAR(25),
    IN p_Site VARCHAR(10), IN p_Year SMALLINT, IN p_TemplateName VARCHAR(50), IN p_ContextInfo VARCHAR(100),
    IN p_BillCode VARCHAR(3), IN p_StateID INT, IN p_ZipCode VARCHAR(10), IN p_FleetNumber VARCHAR(20))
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
END //

DELIMITER ;
