-- Asset lists and the rest of the asset procedures: the asset as the lists and look-ups read it
-- (asset.vAssetInfo), PM due lists and counts computed from the cycles (asset.vAssetPmCycle,
-- 61_asset_cycles.sql), the meter grids and meter-driven figures, incoming assets and templates,
-- a template's meters and PM, warranties copied from a template, availability, book value, the
-- asset's status for a maintenance document, the PM and SA done lists, the meter reading of a
-- repair (maint.RepairMeter), and the asset look-ups of the web API and the web service.

USE asset;

-- An asset with everything AssetInfo, AssetRootInfo, IncomingAssetInfo and the incoming asset's
-- identification read: its codes with their descriptions, its availability, bill code, the
-- acquisition it came from and the number of the asset it replaces.
CREATE OR REPLACE VIEW vAssetInfo AS
SELECT a.AssetID, a.AssetNumber, a.AssetOrganization, a.AssetComment, a.AssetDepartment,
       COALESCE(d.DepartmentID, 0) AS DepartmentID, a.AssetShop, a.AssetStatus,
       CASE a.AssetStatus WHEN 'A' THEN 'Active' WHEN 'C' THEN 'Closed' WHEN 'D' THEN 'Disposed' ELSE a.AssetStatus END AS AssetStatusDesc,
       a.Class, c.ClassDesc, vec.VehicleEquivalencyClassCode, vec.VehicleEquivalencyClassDesc, a.ColorID, co.Color,
       a.DriveTrain, dt.DriveTrainDesc, a.GrossVehicleWeight, a.InServiceDate, a.License, a.Location, a.MakeID, mk.Make,
       a.ModelID, md.Model, a.SerialNumber, a.BodySerialNumber, a.ChassisSerialNumber, a.Site, si.SiteDesc, a.Year,
       a.FuelNumber, a.FuelCardNumber, a.FleetNumber, st.State, a.StateID, a.ZipCode, a.CreatedDate, a.CreatedUserID,
       a.ModifiedDate, a.ModifiedUserID, a.PriorityID, p.Priority, p.PriorityDesc, a.Availability, av.AvailabilityDesc,
       av.StartTime, av.EndTime, COALESCE(av.IsAllHours, 0) AS IsAllHours, av.IsAvailableSun, av.IsAvailableMon,
       av.IsAvailableTue, av.IsAvailableWed, av.IsAvailableThu, av.IsAvailableFri, av.IsAvailableSat,
       av.IsExcludeHoliday, a.MonitorGroup, mg.MonitorGroupDesc, a.AssetOrganization AS Organization,
       o.OrganizationDesc, d.DepartmentDesc, s.MaintShopDesc AS AssetShopDesc, a.AssetShop AS MaintShop,
       s.MaintShopDesc, b.BillCode, a.IsTemplate, a.IsIncomingAsset, a.TemplateName, aq.ReplacedAssetNumber,
       COALESCE(aq.AcquisitionID, 0) AS AcquisitionID, COALESCE(ap.AcquisitionNumber, '') AS AcquisitionNumber
  FROM asset.Asset a
  LEFT JOIN asset.Bill b ON b.AssetID = a.AssetID
  LEFT JOIN asset.Acquire aq ON aq.AssetID = a.AssetID
  LEFT JOIN asset.AcquisitionPlanning ap ON ap.AcquisitionID = aq.AcquisitionID
  LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
  LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
  LEFT JOIN faster.TLPriority p ON p.PriorityID = a.PriorityID
  LEFT JOIN faster.TLMaintShop s ON s.MaintShop = a.AssetShop
  LEFT JOIN faster.TLAvailability av ON av.Availability = a.Availability
  LEFT JOIN faster.TLClass c ON c.Class = a.Class
  LEFT JOIN faster.TLVehicleEquivalencyClass vec ON vec.VehicleEquivalencyClassCode = c.VehicleEquivalencyClassCode
  LEFT JOIN faster.TLColor co ON co.ColorID = a.ColorID
  LEFT JOIN faster.TLDriveTrain dt ON dt.DriveTrain = a.DriveTrain
  LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
  LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
  LEFT JOIN faster.TLMonitorGroup mg ON mg.MonitorGroup = a.MonitorGroup
  LEFT JOIN faster.TLSite si ON si.Site = a.Site
  LEFT JOIN faster.IXLATOState st ON st.StateID = a.StateID;

USE faster;

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- PM lists computed from the cycles (PmCycleInfoList, AssetPmCountInfoList, AssetPmInfoList,
-- AssetInfoList); the assets are those in service (not templates or incoming) of the user's
-- organizations when a user is given
-- ---------------------------------------------------------------------------------------------

-- The PM date cycles falling due between p_StartDate and p_EndDate (of one PM type when given),
-- with the asset, its department and organization.
CREATE PROCEDURE AssetPmCycleGet(
    IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_IsCalendar BOOLEAN, IN p_Pm VARCHAR(1), IN p_UserID INT)
BEGIN
    SELECT v.NextDate AS PmNextDueDate, v.Pm, asset.PmDesc(v.Pm) AS PmDesc, a.AssetNumber,
           a.AssetDepartment AS Department, COALESCE(d.DepartmentDesc, '') AS DepartmentDesc,
           a.AssetOrganization AS Organization, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc
      FROM asset.vAssetPmCycle v
      JOIN asset.Asset a ON a.AssetID = v.AssetID
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     WHERE v.CycleKind = 'Date'
       AND a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND (p_StartDate IS NULL OR v.NextDate >= p_StartDate)
       AND (p_EndDate IS NULL OR v.NextDate <= p_EndDate)
       AND (p_Pm IS NULL OR v.Pm = p_Pm)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
     ORDER BY v.NextDate, v.Pm, a.AssetNumber;
END //

-- The PM schedules that are overdue or fall due within the variance: date cycles within
-- p_DateCycleVariance days, meter and fuel cycles within p_NonDateCycleVariance units. OverDue
-- and DueIn list, per schedule, by how much each cycle is overdue and in how much it falls due
-- (e.g. "12 days, 300 Odometer").
CREATE PROCEDURE AssetPmCycleGetByVariance(IN p_DateCycleVariance INT, IN p_NonDateCycleVariance DECIMAL(18,3), IN p_UserID INT)
BEGIN
    SELECT a.AssetNumber, a.AssetDepartment AS Department, COALESCE(d.DepartmentDesc, '') AS DepartmentDesc,
           a.AssetOrganization AS Organization, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc, v.Pm,
           COALESCE(GROUP_CONCAT(CASE WHEN v.IsDue THEN CONCAT(CAST(GREATEST(-v.Remaining, 0) AS SIGNED), ' ',
                                 CASE v.CycleKind WHEN 'Date' THEN 'days' ELSE v.CycleTypeDesc END) END
                                 ORDER BY v.CycleKind SEPARATOR ', '), '') AS OverDue,
           COALESCE(GROUP_CONCAT(CASE WHEN NOT v.IsDue THEN CONCAT(CAST(v.Remaining AS SIGNED), ' ',
                                 CASE v.CycleKind WHEN 'Date' THEN 'days' ELSE v.CycleTypeDesc END) END
                                 ORDER BY v.CycleKind SEPARATOR ', '), '') AS DueIn
      FROM asset.vAssetPmCycle v
      JOIN asset.Asset a ON a.AssetID = v.AssetID
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0 AND a.AssetStatus NOT IN ('C', 'D')
       AND (v.IsDue
            OR (v.CycleKind = 'Date' AND v.Remaining <= COALESCE(p_DateCycleVariance, 0))
            OR (v.CycleKind <> 'Date' AND v.Remaining <= COALESCE(p_NonDateCycleVariance, 0)))
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
     GROUP BY v.AssetPmID, a.AssetNumber, a.AssetDepartment, d.DepartmentDesc, a.AssetOrganization, o.OrganizationDesc, v.Pm
     ORDER BY a.AssetNumber, v.Pm;
END //

-- How many schedules of each PM type fall due between the dates: a date cycle due in the range,
-- or (when the range takes in today) a meter or fuel cycle due now. Without p_IsObsolete closed
-- and disposed assets do not count.
CREATE PROCEDURE AssetPmCountGet(IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_IsObsolete BOOLEAN, IN p_UserID INT)
BEGIN
    SELECT COUNT(DISTINCT v.AssetPmID) AS AssetPmCount, v.Pm, asset.PmDesc(v.Pm) AS PmDesc
      FROM asset.vAssetPmCycle v
      JOIN asset.Asset a ON a.AssetID = v.AssetID
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND (COALESCE(p_IsObsolete, 0) = 1 OR a.AssetStatus NOT IN ('C', 'D'))
       AND ((v.CycleKind = 'Date' AND (p_StartDate IS NULL OR v.NextDate >= p_StartDate)
                                  AND (p_EndDate IS NULL OR v.NextDate <= p_EndDate))
            OR (v.CycleKind <> 'Date' AND v.IsDue
                AND (p_StartDate IS NULL OR p_StartDate <= UTC_TIMESTAMP())
                AND (p_EndDate IS NULL OR p_EndDate >= UTC_DATE())))
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
     GROUP BY v.Pm
     ORDER BY v.Pm;
END //

-- The PM schedules of assets in service (not closed or disposed) due by the template's next run (the run after this one, else
-- this one, plus the template's PM variance in days for date cycles; meter and fuel cycles when
-- due). With pending e-mails (the default) a schedule whose asset was already sent this template
-- since the previous run is left out.
CREATE PROCEDURE AssetPmWithDueGet(
    IN p_IsPendingEmails BOOLEAN, IN p_AutoEmailTemplateID INT, IN p_PreviousOccurrenceDate DATETIME,
    IN p_CurrentOccurrenceDate DATETIME, IN p_NextOccurrenceDate DATETIME)
BEGIN
    DECLARE v_DueBy DATETIME;
    SET v_DueBy = DATE_ADD(COALESCE(p_NextOccurrenceDate, p_CurrentOccurrenceDate, UTC_TIMESTAMP()), INTERVAL
        COALESCE((SELECT PMVariance FROM faster.AutoEmailTemplateBody WHERE AutoEmailTemplateID = p_AutoEmailTemplateID), 0) DAY);
    SELECT p.AssetPmID, p.AssetID, p.Pm, a.AssetNumber
      FROM asset.Pm p
      JOIN asset.Asset a ON a.AssetID = p.AssetID
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0 AND a.AssetStatus NOT IN ('C', 'D')
       AND EXISTS (SELECT 1 FROM asset.vAssetPmCycle v
                    WHERE v.AssetPmID = p.AssetPmID
                      AND ((v.CycleKind = 'Date' AND v.NextDate <= v_DueBy) OR (v.CycleKind <> 'Date' AND v.IsDue)))
       AND (COALESCE(p_IsPendingEmails, 1) = 0
            OR NOT EXISTS (SELECT 1 FROM faster.NotificationLog n
                            WHERE n.AutoEmailTemplateID = p_AutoEmailTemplateID AND n.AssetID = a.AssetID AND n.IsDeleted = 0
                              AND n.`Date` >= COALESCE(p_PreviousOccurrenceDate, p_CurrentOccurrenceDate, UTC_TIMESTAMP())))
     ORDER BY a.AssetNumber, p.Pm;
END //

-- The assets in service (not closed or disposed) with a PM schedule due by the template's next run (as AssetPmWithDueGet); only
-- those not yet sent this template since the previous run when p_IsPendingEmails is set.
CREATE PROCEDURE AssetWithPmDueGet(
    IN p_IsPendingEmails BOOLEAN, IN p_AutoEmailTemplateID INT, IN p_PreviousOccurrenceDate DATETIME,
    IN p_CurrentOccurrenceDate DATETIME, IN p_NextOccurrenceDate DATETIME)
BEGIN
    DECLARE v_DueBy DATETIME;
    SET v_DueBy = DATE_ADD(COALESCE(p_NextOccurrenceDate, p_CurrentOccurrenceDate, UTC_TIMESTAMP()), INTERVAL
        COALESCE((SELECT PMVariance FROM faster.AutoEmailTemplateBody WHERE AutoEmailTemplateID = p_AutoEmailTemplateID), 0) DAY);
    SELECT i.*
      FROM asset.vAssetInfo i
     WHERE i.IsTemplate = 0 AND i.IsIncomingAsset = 0 AND i.AssetStatus NOT IN ('C', 'D')
       AND EXISTS (SELECT 1 FROM asset.vAssetPmCycle v
                    WHERE v.AssetID = i.AssetID
                      AND ((v.CycleKind = 'Date' AND v.NextDate <= v_DueBy) OR (v.CycleKind <> 'Date' AND v.IsDue)))
       AND (COALESCE(p_IsPendingEmails, 0) = 0
            OR NOT EXISTS (SELECT 1 FROM faster.NotificationLog n
                            WHERE n.AutoEmailTemplateID = p_AutoEmailTemplateID AND n.AssetID = i.AssetID AND n.IsDeleted = 0
                              AND n.`Date` >= COALESCE(p_PreviousOccurrenceDate, p_CurrentOccurrenceDate, UTC_TIMESTAMP())))
     ORDER BY i.AssetNumber;
END //

-- ---------------------------------------------------------------------------------------------
-- Templates and incoming assets (AssetTemplate*, IncomingAsset*, AssetWarrantyFromTemplate)
-- ---------------------------------------------------------------------------------------------

-- One PM schedule of a template.
CREATE PROCEDURE AssetTemplatePmGet(IN p_AssetPmID INT)
BEGIN
    SELECT AssetPmID, AssetID, Pm FROM asset.Pm WHERE AssetPmID = p_AssetPmID;
END //

-- A meter of a template: its type and digits, no readings.
CREATE PROCEDURE AssetTemplateMeterInsert(
    OUT p_AssetMeterID INT, OUT p_CreatedDate DATETIME, OUT p_ModifiedDate DATETIME, IN p_AssetID INT, IN p_Meter INT,
    IN p_CreatedUserID INT, IN p_ModifiedUserID INT, IN p_Digit INT, IN p_ContextInfo VARCHAR(100),
    IN p_IsRequiredWorkOrder BOOLEAN, IN p_IsRequiredFuel BOOLEAN, IN p_IsRequiredTelematics BOOLEAN,
    IN p_ValidateOnImport BOOLEAN)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_AssetMeterID = (SELECT COALESCE(MAX(MeterID), 0) + 1 FROM asset.Meter);
    INSERT INTO asset.Meter (MeterID, AssetID, MeterTypeID, Digit, IsRequiredWorkOrder, IsRequiredFuel,
        IsRequiredTelematics, ValidateOnImport, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID)
    VALUES (p_AssetMeterID, p_AssetID, p_Meter, COALESCE(p_Digit, 6), COALESCE(p_IsRequiredWorkOrder, 0),
        COALESCE(p_IsRequiredFuel, 0), COALESCE(p_IsRequiredTelematics, 0), COALESCE(p_ValidateOnImport, 0),
        p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
END //

CREATE PROCEDURE AssetTemplateMeterUpdate(
    IN p_AssetMeterID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_Digit INT, IN p_ContextInfo VARCHAR(100),
    IN p_IsRequiredWorkOrder BOOLEAN, IN p_IsRequiredFuel BOOLEAN, IN p_IsRequiredTelematics BOOLEAN,
    IN p_ValidateOnImport BOOLEAN)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.Meter
       SET Digit = COALESCE(p_Digit, 6), IsRequiredWorkOrder = COALESCE(p_IsRequiredWorkOrder, 0),
           IsRequiredFuel = COALESCE(p_IsRequiredFuel, 0), IsRequiredTelematics = COALESCE(p_IsRequiredTelematics, 0),
           ValidateOnImport = COALESCE(p_ValidateOnImport, 0), ModifiedDate = p_ModifiedDate,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE MeterID = p_AssetMeterID;
END //

-- The asset's ID when it exists (no row when not).
CREATE PROCEDURE AssetIsExists(IN p_AssetID INT)
BEGIN
    SELECT AssetID FROM asset.Asset WHERE AssetID = p_AssetID;
END //

-- The warranty (no terms) of an asset made from a template or of an incoming asset.
CREATE PROCEDURE AssetWarrantyInsert(
    OUT p_AssetWarrantyID INT, IN p_AssetID INT, IN p_AssetWarrantyTypeID INT, IN p_AssetWarrantyCategoryID INT,
    IN p_AssetWarrantyCost DECIMAL(18,2), IN p_AssetWarrantyDesc VARCHAR(255), IN p_DeductibleCost DECIMAL(18,2),
    IN p_AssetWarrantyVendorID INT, IN p_ReferenceNumber VARCHAR(20), IN p_ContextInfo VARCHAR(100))
BEGIN
    INSERT INTO asset.AssetWarranty (AssetID, AssetWarrantyTypeID, AssetWarrantyCategoryID, AssetWarrantyCost,
        AssetWarrantyDesc, DeductibleCost, AssetWarrantyVendorID, ReferenceNumber)
    VALUES (p_AssetID, p_AssetWarrantyTypeID, p_AssetWarrantyCategoryID, COALESCE(p_AssetWarrantyCost, 0),
        p_AssetWarrantyDesc, COALESCE(p_DeductibleCost, 0), p_AssetWarrantyVendorID, p_ReferenceNumber);
    SET p_AssetWarrantyID = LAST_INSERT_ID();
END //

-- The date and meter terms of one warranty (dates as Begins / Expires with the date cycle as the
-- type, meter readings with the meter type).
CREATE PROCEDURE AssetWarrantyCyclesGetAllByAssetWarrantyID(IN p_AssetWarrantyID INT)
BEGIN
    SELECT d.AssetWarrantyID, d.DateCycleID AS WarrantyCycleType, d.WarrantyDateLength AS WarrantyCycleLength,
           CAST(d.WarrantyDateStartDate AS CHAR) AS Begins, CAST(d.WarrantyDateExpireDate AS CHAR) AS Expires,
           COALESCE(dc.DateCycleDesc, '') AS WarrantyCycleTypeDesc
      FROM asset.AssetWarrantyDateCycle d
      LEFT JOIN faster.IXLATODateCycle dc ON dc.DateCycleID = d.DateCycleID
     WHERE d.AssetWarrantyID = p_AssetWarrantyID
    UNION ALL
    SELECT m.AssetWarrantyID, mt.MeterTypeID, m.WarrantyMeterLength,
           CAST(m.WarrantyMeterStart AS CHAR), CAST(m.WarrantyMeterExpire AS CHAR), t.MeterDesc
      FROM asset.AssetWarrantyMeterCycle m
      JOIN asset.Meter mt ON mt.MeterID = m.AssetMeterID
      JOIN faster.TLMeterType t ON t.MeterTypeID = mt.MeterTypeID
     WHERE m.AssetWarrantyID = p_AssetWarrantyID
     ORDER BY 2;
END //

-- The cycles of an asset's SA schedules with what is left until each is due (meter units, days,
-- fuel used), and whether the SA rolls on from the current reading.
CREATE PROCEDURE AssetSaCyclesGetAllByAssetID(IN p_AssetID INT, IN p_UserID INT)
BEGIN
    SELECT s.AssetSaID, s.SaID, t.Sa, COALESCE(t.IsUseCurrent, 0) AS IsUseCurrent, m.MeterID AS SaCycleType,
           mt.MeterDesc AS SaCycleTypeDesc, c.SaMeterLength AS SaCycleLength, CAST(c.SaMeterPrevious AS CHAR) AS Previous,
           CAST(c.SaMeterNext AS CHAR) AS Next, CAST(c.SaMeterNext - m.ActualReading AS CHAR) AS UsageRemainingtillDue
      FROM asset.Sa s
      JOIN asset.SaMeterCycle c ON c.AssetSaID = s.AssetSaID
      JOIN asset.Meter m ON m.MeterID = c.AssetMeterID
      JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
      LEFT JOIN faster.TLSa t ON t.SaID = s.SaID
     WHERE s.AssetID = p_AssetID
    UNION ALL
    SELECT s.AssetSaID, s.SaID, t.Sa, COALESCE(t.IsUseCurrent, 0), c.DateCycleID, COALESCE(d.DateCycleDesc, ''), c.SaDateLength,
           DATE_FORMAT(c.SaDatePreviousDate, '%Y-%m-%d'), DATE_FORMAT(c.SaDateNextDate, '%Y-%m-%d'),
           CAST(DATEDIFF(c.SaDateNextDate, UTC_TIMESTAMP()) AS CHAR)
      FROM asset.Sa s
      JOIN asset.SaDateCycle c ON c.AssetSaID = s.AssetSaID
      LEFT JOIN faster.IXLATODateCycle d ON d.DateCycleID = c.DateCycleID
      LEFT JOIN faster.TLSa t ON t.SaID = s.SaID
     WHERE s.AssetID = p_AssetID
    UNION ALL
    SELECT s.AssetSaID, s.SaID, t.Sa, COALESCE(t.IsUseCurrent, 0), c.FuelID, 'Fuel', c.SaFuelLength,
           CAST(c.SaFuelPrevious AS CHAR), CAST(c.SaFuelNext AS CHAR),
           CAST(CAST(c.SaFuelNext - asset.FuelUsed(s.AssetID, c.FuelID) AS SIGNED) AS CHAR)
      FROM asset.Sa s
      JOIN asset.SaFuelCycle c ON c.AssetSaID = s.AssetSaID
      LEFT JOIN faster.TLSa t ON t.SaID = s.SaID
     WHERE s.AssetID = p_AssetID
     ORDER BY 3, 6;
END //

-- An incoming asset (or template) with its acquisition, organization and bill code and the
-- identification columns.
CREATE PROCEDURE IncomingAssetGet(IN p_AssetID INT)
BEGIN
    SELECT i.* FROM asset.vAssetInfo i WHERE i.AssetID = p_AssetID;
END //

-- The incoming assets not yet in service, by number.
CREATE PROCEDURE IncomingAssetGetAll()
BEGIN
    SELECT i.* FROM asset.vAssetInfo i WHERE i.IsIncomingAsset = 1 ORDER BY i.AssetNumber, i.AssetID;
END //

-- An incoming asset's identification; hands back whether it is still incoming.
CREATE PROCEDURE IncomingAssetIdentificationUpdate(
    IN p_AssetID INT, OUT p_IsIncomingAsset BOOLEAN, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT,
    IN p_AssetComment TEXT, IN p_AssetOrganization VARCHAR(3), IN p_AssetDepartment VARCHAR(10),
    IN p_AssetNumber VARCHAR(20), IN p_PriorityID INT, IN p_AssetShop VARCHAR(3), IN p_AssetStatus VARCHAR(1),
    IN p_Availability VARCHAR(4), IN p_Class VARCHAR(10), IN p_ColorID INT, IN p_DriveTrain VARCHAR(4),
    IN p_GrossVehicleWeight INT, IN p_InServiceDate DATETIME, IN p_License VARCHAR(10), IN p_Location VARCHAR(6),
    IN p_MakeID INT, IN p_ModelID INT, IN p_MonitorGroup VARCHAR(4), IN p_SerialNumber VARCHAR(25),
    IN p_BodySerialNumber VARCHAR(25), IN p_ChassisSerialNumber VARCHAR(25), IN p_Site VARCHAR(10),
    IN p_Year SMALLINT, IN p_ReplacedAssetNumber VARCHAR(20), IN p_ContextInfo VARCHAR(100), IN p_StateID INT,
    IN p_ZipCode VARCHAR(10), IN p_FleetNumber VARCHAR(20))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE asset.Asset
       SET AssetComment = p_AssetComment, AssetOrganization = p_AssetOrganization, AssetDepartment = p_AssetDepartment,
           AssetNumber = p_AssetNumber, PriorityID = p_PriorityID, AssetShop = p_AssetShop,
           AssetStatus = COALESCE(p_AssetStatus, AssetStatus), Availability = p_Availability, Class = p_Class,
           ColorID = p_ColorID, DriveTrain = p_DriveTrain, GrossVehicleWeight = p_GrossVehicleWeight,
           InServiceDate = p_InServiceDate, License = COALESCE(p_License, ''), Location = p_Location, MakeID = p_MakeID,
           ModelID = p_ModelID, MonitorGroup = p_MonitorGroup, SerialNumber = COALESCE(p_SerialNumber, ''),
           BodySerialNumber = p_BodySerialNumber, ChassisSerialNumber = p_ChassisSerialNumber, Site = p_Site,
           Year = COALESCE(p_Year, 0), StateID = COALESCE(p_StateID, 0), ZipCode = p_ZipCode, FleetNumber = p_FleetNumber,
           ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0)
     WHERE AssetID = p_AssetID;
    SET p_IsIncomingAsset = (SELECT IsIncomingAsset FROM asset.Asset WHERE AssetID = p_AssetID);
END //

-- An incoming asset with everything recorded on it (its rows go with it by cascade, so only the
-- asset counts as affected: one row when it was an incoming asset).
CREATE PROCEDURE IncomingAssetDelete(IN p_AssetID INT)
BEGIN
    DELETE FROM asset.Asset WHERE AssetID = p_AssetID AND IsIncomingAsset = 1;
END //

-- The templates of the user's organizations (of one organization; without disposed ones on
-- p_IsNotDisposalOrDelete), with who made and last changed them.
CREATE PROCEDURE AssetTemplateGetAll(IN p_UserId INT, IN p_Organisation VARCHAR(3), IN p_IsNotDisposalOrDelete BOOLEAN)
BEGIN
    SELECT a.AssetID, a.TemplateName, a.Year, a.MakeID, COALESCE(mk.Make, '') AS Make, a.ModelID,
           COALESCE(md.Model, '') AS Model, a.Class, COALESCE(c.ClassDesc, '') AS ClassDesc,
           vec.VehicleEquivalencyClassCode, vec.VehicleEquivalencyClassDesc, a.IsTemplate,
           a.CreatedDate, a.CreatedUserID, a.ModifiedDate, a.ModifiedUserID,
           COALESCE(cp.FirstName, '') AS CreatedByFirstName, COALESCE(cp.LastName, '') AS CreatedByLastName,
           COALESCE(mp.FirstName, '') AS ModifiedByFirstName, COALESCE(mp.LastName, '') AS ModifiedByLastName,
           TRIM(CONCAT(COALESCE(mp.FirstName, ''), ' ', COALESCE(mp.LastName, ''))) AS ModifiedByFullName,
           a.AssetOrganization, a.DriveTrain
      FROM asset.Asset a
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLVehicleEquivalencyClass vec ON vec.VehicleEquivalencyClassCode = c.VehicleEquivalencyClassCode
      LEFT JOIN security.Users cu ON cu.UserID = a.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = a.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE a.IsTemplate = 1
       AND (p_Organisation IS NULL OR p_Organisation = '' OR a.AssetOrganization = p_Organisation)
       AND (COALESCE(p_IsNotDisposalOrDelete, 0) = 0 OR a.AssetStatus NOT IN ('D', 'C'))
       AND (p_UserId IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserId AND uo.Organization = a.AssetOrganization))
     ORDER BY a.TemplateName, a.AssetID;
END //

-- The templates of the user's organizations that fit a vehicle: make and model by name, year and
-- drive train, each only when given.
CREATE PROCEDURE AssetTemplateGetAllByAssetDetails(
    IN p_UserID INT, IN p_Make VARCHAR(50), IN p_Model VARCHAR(50), IN p_Year SMALLINT, IN p_DriveTrain VARCHAR(4))
BEGIN
    SELECT a.AssetID, a.TemplateName, a.Year, a.MakeID, COALESCE(mk.Make, '') AS Make, a.ModelID,
           COALESCE(md.Model, '') AS Model, a.Class, COALESCE(c.ClassDesc, '') AS ClassDesc,
           vec.VehicleEquivalencyClassCode, vec.VehicleEquivalencyClassDesc, a.IsTemplate,
           a.CreatedDate, a.CreatedUserID, a.ModifiedDate, a.ModifiedUserID,
           COALESCE(cp.FirstName, '') AS CreatedByFirstName, COALESCE(cp.LastName, '') AS CreatedByLastName,
           COALESCE(mp.FirstName, '') AS ModifiedByFirstName, COALESCE(mp.LastName, '') AS ModifiedByLastName,
           TRIM(CONCAT(COALESCE(mp.FirstName, ''), ' ', COALESCE(mp.LastName, ''))) AS ModifiedByFullName,
           a.AssetOrganization, a.DriveTrain
      FROM asset.Asset a
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLVehicleEquivalencyClass vec ON vec.VehicleEquivalencyClassCode = c.VehicleEquivalencyClassCode
      LEFT JOIN security.Users cu ON cu.UserID = a.CreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = a.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE a.IsTemplate = 1
       AND (p_Make IS NULL OR mk.Make = p_Make)
       AND (p_Model IS NULL OR md.Model = p_Model)
       AND (p_Year IS NULL OR a.Year = p_Year)
       AND (p_DriveTrain IS NULL OR a.DriveTrain = p_DriveTrain)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
     ORDER BY a.TemplateName, a.AssetID;
END //

-- ---------------------------------------------------------------------------------------------
-- Links, department roots, meters (AssetParent, AssetRootsInfoList, AssetMeter*Grid*,
-- AssetMeterInfoList, AssetMeterTransactionInfo), engine idle hours
-- ---------------------------------------------------------------------------------------------

-- Saving a child's link from the parent's side writes the link's parent, child and status to the
-- link row of the child it was loaded with (p_AssetID, the parent as loaded, is not needed; the
-- caller counts the one link row as affected).
CREATE PROCEDURE AssetParentUpdate(IN p_AssetID INT, IN p_ParentAssetID INT, IN p_ChildAssetID INT, IN p_LinkStatusID INT,
    IN p_OriginalChildAssetID INT)
BEGIN
    UPDATE asset.AssetParentChild
       SET ParentAssetID = p_ParentAssetID, ChildAssetID = p_ChildAssetID, LinkStatusID = p_LinkStatusID
     WHERE ChildAssetID = p_OriginalChildAssetID;
END //

-- The assets of a department that hang under no parent (templates and incoming assets included;
-- the list filters them).
CREATE PROCEDURE AssetRootsGetAllByAssetDepartment(IN p_AssetDepartment VARCHAR(10))
BEGIN
    SELECT i.*
      FROM asset.vAssetInfo i
     WHERE i.AssetDepartment = p_AssetDepartment
       AND NOT EXISTS (SELECT 1 FROM asset.AssetParentChild l WHERE l.ChildAssetID = i.AssetID AND l.ParentAssetID IS NOT NULL)
     ORDER BY i.AssetNumber;
END //

-- The meters of an asset as the meter grid shows them: the count on p_GetTotalRecords, else a page
-- (maint.GridPage) sorted by p_SortExpression (a column of the result, optionally ASC/DESC) or by
-- meter.
CREATE PROCEDURE AssetMeterGridGet(
    IN p_AssetID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(100), IN p_GetTotalRecords BOOLEAN)
BEGIN
    IF COALESCE(p_GetTotalRecords, 0) THEN
        SELECT COUNT(*) AS TotalRecords FROM asset.Meter WHERE AssetID = p_AssetID;
    ELSE
        DROP TEMPORARY TABLE IF EXISTS faster.tmpAssetMeterGrid;
        CREATE TEMPORARY TABLE faster.tmpAssetMeterGrid AS
        SELECT m.MeterID, m.AssetID, m.ActualReading, m.AcquireReading, m.Digit, m.LifeExpectancy, m.`Offset`,
               m.BeginFYReading, m.ActualReading + m.`Offset` - m.AcquireReading AS LifeToDate,
               m.ActualReading + m.`Offset` AS FleetToDate, m.ActualReading - m.BeginFYReading AS YearToDate,
               CASE WHEN m.IsActive THEN 'Active' ELSE 'Inactive' END AS Status, t.MeterDesc
          FROM asset.Meter m JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
         WHERE m.AssetID = p_AssetID;
        CALL maint.GridPage('faster.tmpAssetMeterGrid',
            maint.GridOrderBy(p_SortExpression, 'meterid,meterdesc,actualreading,acquirereading,digit,lifeexpectancy,offset,beginfyreading,lifetodate,fleettodate,yeartodate,status', 'MeterDesc'),
            p_PageSize, p_PageNum);
        DROP TEMPORARY TABLE faster.tmpAssetMeterGrid;
    END IF;
END //

-- The readings of a meter as the reading grid shows them: the count on p_GetTotalRecords, else a
-- page (maint.GridPage) sorted by p_SortExpression (a column of the result) or newest first.
CREATE PROCEDURE AssetMeterTransactionGridGet(
    IN p_MeterID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(100), IN p_GetTotalRecords BOOLEAN)
BEGIN
    IF COALESCE(p_GetTotalRecords, 0) THEN
        SELECT COUNT(*) AS TotalRecords FROM asset.MeterTransaction WHERE MeterID = p_MeterID AND IsActive = 1;
    ELSE
        DROP TEMPORARY TABLE IF EXISTS faster.tmpAssetMeterTransactionGrid;
        CREATE TEMPORARY TABLE faster.tmpAssetMeterTransactionGrid AS
        SELECT t.MeterTransactionID, t.MeterID, t.Reading, t.TransactionDate, t.IsValid, t.IsOverride,
               COALESCE(s.SourceDesc, '') AS SourceDesc, t.`Offset`, t.CreatedDate, t.ModifiedDate,
               CONCAT_WS(' ', cp.FirstName, cp.LastName) AS CreatedFullName,
               CONCAT_WS(' ', mp.FirstName, mp.LastName) AS ModifiedFullName
          FROM asset.MeterTransaction t
          LEFT JOIN faster.IXLATOMeterSource s ON s.MeterSourceID = t.MeterSourceID
          LEFT JOIN security.Users cu ON cu.UserID = t.CreatedUserID LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
          LEFT JOIN security.Users mu ON mu.UserID = t.ModifiedUserID LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
         WHERE t.MeterID = p_MeterID AND t.IsActive = 1;
        CALL maint.GridPage('faster.tmpAssetMeterTransactionGrid',
            maint.GridOrderBy(p_SortExpression, 'metertransactionid,reading,transactiondate,isvalid,isoverride,sourcedesc,offset,createddate,modifieddate,createdfullname,modifiedfullname',
                'TransactionDate DESC, MeterTransactionID DESC'),
            p_PageSize, p_PageNum);
        DROP TEMPORARY TABLE faster.tmpAssetMeterTransactionGrid;
    END IF;
END //

-- The active meters of an asset as the web service names them.
CREATE PROCEDURE AssetMeterDescGet(IN p_AssetID INT)
BEGIN
    SELECT m.MeterID, t.MeterDesc, COALESCE(d.DepartmentID, 0) AS DepartmentID, m.IsRequiredFuel
      FROM asset.Meter m
      JOIN asset.Asset a ON a.AssetID = m.AssetID
      JOIN faster.TLMeterType t ON t.MeterTypeID = m.MeterTypeID
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
     WHERE m.AssetID = p_AssetID AND m.IsActive = 1
     ORDER BY t.MeterDesc;
END //

-- What the asset's meter of that type ran in a month (or the whole year on p_OnlyYear), the month
-- taken in the time zone's local time: its last valid reading of the period less its last valid
-- reading before it (else its acquire reading), offsets included; 0 without a reading in the period.
CREATE PROCEDURE AssetMeterDrivenGet(
    IN p_AssetID INT, IN p_Year INT, IN p_Month INT, IN p_MeterTypeID INT, IN p_OnlyYear BOOLEAN, IN p_TimeZoneID INT)
BEGIN
    DECLARE v_MeterID INT;
    DECLARE v_Start DATETIME;
    DECLARE v_End DATETIME;
    DECLARE v_Offset DECIMAL(5,2);
    DECLARE v_Last INT;
    DECLARE v_Before INT;

    SET v_MeterID = (SELECT MeterID FROM asset.Meter WHERE AssetID = p_AssetID AND MeterTypeID = p_MeterTypeID LIMIT 1);
    SET v_Offset = COALESCE((SELECT BaseUtcOffset FROM faster.IXLATOTimeZone WHERE TimeZoneID = p_TimeZoneID), 0);
    IF COALESCE(p_OnlyYear, 0) THEN
        SET v_Start = MAKEDATE(p_Year, 1);
        SET v_End = DATE_ADD(v_Start, INTERVAL 1 YEAR);
    ELSE
        SET v_Start = DATE_ADD(MAKEDATE(p_Year, 1), INTERVAL COALESCE(p_Month, 1) - 1 MONTH);
        SET v_End = DATE_ADD(v_Start, INTERVAL 1 MONTH);
    END IF;
    SET v_Start = DATE_SUB(v_Start, INTERVAL ROUND(v_Offset * 60) MINUTE);
    SET v_End = DATE_SUB(v_End, INTERVAL ROUND(v_Offset * 60) MINUTE);

    SET v_Last = (SELECT t.Reading + t.`Offset` FROM asset.MeterTransaction t
                   WHERE t.MeterID = v_MeterID AND t.IsValid = 1 AND t.IsActive = 1
                     AND t.TransactionDate >= v_Start AND t.TransactionDate < v_End
                   ORDER BY t.TransactionDate DESC, t.MeterTransactionID DESC LIMIT 1);
    SET v_Before = COALESCE((SELECT t.Reading + t.`Offset` FROM asset.MeterTransaction t
                              WHERE t.MeterID = v_MeterID AND t.IsValid = 1 AND t.IsActive = 1 AND t.TransactionDate < v_Start
                              ORDER BY t.TransactionDate DESC, t.MeterTransactionID DESC LIMIT 1),
                            (SELECT AcquireReading FROM asset.Meter WHERE MeterID = v_MeterID));
    SELECT CAST(CASE WHEN v_Last IS NULL THEN 0 ELSE GREATEST(v_Last - COALESCE(v_Before, v_Last), 0) END AS SIGNED) AS MeterDriven;
END //

-- The meter reading taken with a repair (maint.RepairMeter), else the latest reading recorded on
-- the repair's work order.
CREATE PROCEDURE AssetMeterTransactionByRepairIDGet(IN p_RepairID INT)
BEGIN
    SELECT Reading, `Offset`, TransactionDate FROM (
        SELECT t.Reading, t.`Offset`, t.TransactionDate, 1 AS Pick, t.MeterTransactionID
          FROM maint.RepairMeter rm
          JOIN asset.MeterTransaction t ON t.MeterTransactionID = rm.MeterTransactionID
         WHERE rm.RepairID = p_RepairID
        UNION ALL
        SELECT t.Reading, t.`Offset`, t.TransactionDate, 2, t.MeterTransactionID
          FROM maint.Repair r
          JOIN maint.WorkOrderMeter wm ON wm.DocumentID = r.DocumentID
          JOIN asset.MeterTransaction t ON t.MeterTransactionID = wm.MeterTransactionID
         WHERE r.RepairID = p_RepairID) readings
     ORDER BY Pick, TransactionDate DESC, MeterTransactionID DESC
     LIMIT 1;
END //

-- The idle hours of an asset in a month, or in the year on p_OnlyYear.
CREATE PROCEDURE AssetEngineIdleHoursGet(IN p_AssetID INT, IN p_Year INT, IN p_Month INT, IN p_OnlyYear BOOLEAN)
BEGIN
    SELECT COALESCE(SUM(IdleHours), 0) AS IdleHours
      FROM asset.EngineIdleHours
     WHERE AssetID = p_AssetID AND YEAR(IdleHoursDate) = p_Year
       AND (COALESCE(p_OnlyYear, 0) = 1 OR MONTH(IdleHoursDate) = p_Month);
END //

-- ---------------------------------------------------------------------------------------------
-- Book value and organization of an asset (AssetInfo)
-- ---------------------------------------------------------------------------------------------

-- The book value today: the capitalized cost (else the acquire cost) written down over the
-- depreciation life (months, else the useful life) from the in-service date (else the acquire
-- date) to the residual value: by equal amounts each month (method 1, straight line) or by the
-- same share of the remaining balance each month (method 2, remaining balance).
CREATE PROCEDURE AssetBookValueGet(IN p_AssetID INT, IN p_DepreciationMethod INT)
BEGIN
    SELECT CAST(CASE
             WHEN x.Life IS NULL OR x.Life <= 0 OR x.StartDate IS NULL THEN x.Cost
             WHEN COALESCE(p_DepreciationMethod, 1) = 2
                 THEN GREATEST(x.Cost * POW(1 - 1 / x.Life, LEAST(x.Months, x.Life)), LEAST(x.Residual, x.Cost))
             ELSE x.Cost - (x.Cost - LEAST(x.Residual, x.Cost)) * LEAST(x.Months, x.Life) / x.Life
           END AS DECIMAL(18,2)) AS BookValue
      FROM (SELECT COALESCE(NULLIF(aq.AcquireCapitalizedCost, 0), aq.AcquireCost, 0) AS Cost,
                   COALESCE(r.ResidualValue, 0) AS Residual, COALESCE(r.DeprecLifeExpect, r.UsefulLife) AS Life,
                   COALESCE(a.InServiceDate, aq.AcquireDate) AS StartDate,
                   GREATEST(TIMESTAMPDIFF(MONTH, COALESCE(a.InServiceDate, aq.AcquireDate), UTC_TIMESTAMP()), 0) AS Months
              FROM asset.Asset a
              LEFT JOIN asset.Acquire aq ON aq.AssetID = a.AssetID
              LEFT JOIN asset.Replace r ON r.AssetID = a.AssetID
             WHERE a.AssetID = p_AssetID) x;
END //

CREATE PROCEDURE GetAssetOrganization(IN p_AssetID INT)
BEGIN
    SELECT AssetOrganization FROM asset.Asset WHERE AssetID = p_AssetID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- asset schema: status for a maintenance document, availability, the VIN/serial look-ups of the
-- meter and PM web services, PM and SA done lists
-- ---------------------------------------------------------------------------------------------
USE asset;

DELIMITER //

-- The status of an asset, or of the asset of a work order (of a direct charge on
-- p_IsDirectCharge); a maintenance document may not be opened for a closed or disposed asset. No
-- row when there is no asset.
CREATE PROCEDURE AssetStatusGet(IN p_AssetID INT, IN p_DocumentID INT, IN p_IsDirectCharge BOOLEAN)
BEGIN
    DECLARE v_AssetID INT DEFAULT p_AssetID;
    IF v_AssetID IS NULL AND p_DocumentID IS NOT NULL THEN
        IF COALESCE(p_IsDirectCharge, 0) THEN
            SET v_AssetID = (SELECT AssetID FROM maint.DirectCharge WHERE DocumentID = p_DocumentID);
        ELSE
            SET v_AssetID = (SELECT AssetID FROM maint.WorkOrder WHERE DocumentID = p_DocumentID);
        END IF;
    END IF;
    SELECT a.AssetStatus, a.AssetStatusDesc, CAST(a.AssetStatus NOT IN ('C', 'D') AS SIGNED) AS CanOpenMaintDocument
      FROM asset.vAssetInfo a
     WHERE a.AssetID = v_AssetID;
END //

-- Per department of the user's organizations (of one organization when given), the assets in
-- service (not closed or disposed) and how many of them are out of service: on a work order whose status counts as
-- downtime. By share out of service (highest first) on p_OrderByPercentOutofServiceAssets.
CREATE PROCEDURE AvailableAssetsGet(IN p_UserID INT, IN p_AssetOrganization VARCHAR(3), IN p_OrderByPercentOutofServiceAssets BOOLEAN)
BEGIN
    SELECT x.Department, x.DepartmentDesc, x.TotalAssets - x.UnavailableAssets AS AvailableAssets, x.UnavailableAssets,
           x.TotalAssets
      FROM (SELECT a.AssetDepartment AS Department, COALESCE(d.DepartmentDesc, '') AS DepartmentDesc,
                   CAST(COUNT(*) AS SIGNED) AS TotalAssets,
                   CAST(SUM(EXISTS (SELECT 1 FROM maint.WorkOrder w
                                      JOIN faster.TLWorkOrderStatus ws ON ws.Status = w.Status AND ws.IsDowntime = 1
                                     WHERE w.AssetID = a.AssetID)) AS SIGNED) AS UnavailableAssets
              FROM asset.Asset a
              LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
             WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0 AND a.AssetStatus NOT IN ('C', 'D')
               AND (NULLIF(p_AssetOrganization, '') IS NULL OR a.AssetOrganization = p_AssetOrganization)
               AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                                 WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
             GROUP BY a.AssetDepartment, d.DepartmentDesc) x
     ORDER BY CASE WHEN COALESCE(p_OrderByPercentOutofServiceAssets, 0) THEN x.UnavailableAssets / x.TotalAssets END DESC,
              x.Department;
END //

-- The assets out of service (on a work order whose status counts as downtime), or all assets in
-- service (not closed or disposed) on p_ShowAllAssets, of the user's organizations (one organization, one department
-- when given).
CREATE PROCEDURE UnavailableAssetsGet(
    IN p_UserID INT, IN p_AssetOrganization VARCHAR(3), IN p_Department VARCHAR(10), IN p_ShowAllAssets BOOLEAN)
BEGIN
    SELECT a.AssetDepartment AS Department, a.AssetID, a.AssetNumber, a.Year, COALESCE(mk.Make, '') AS Make,
           COALESCE(md.Model, '') AS Model
      FROM asset.Asset a
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0 AND a.AssetStatus NOT IN ('C', 'D')
       AND (NULLIF(p_AssetOrganization, '') IS NULL OR a.AssetOrganization = p_AssetOrganization)
       AND (NULLIF(p_Department, '') IS NULL OR a.AssetDepartment = p_Department)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization))
       AND (COALESCE(p_ShowAllAssets, 0) = 1
            OR EXISTS (SELECT 1 FROM maint.WorkOrder w
                         JOIN faster.TLWorkOrderStatus ws ON ws.Status = w.Status AND ws.IsDowntime = 1
                        WHERE w.AssetID = a.AssetID))
     ORDER BY a.AssetDepartment, a.AssetNumber;
END //

-- The latest p_MaxReadingsPerMeter readings of each meter of the assets whose VIN/serial number
-- is in the list (the table handed on as JSON, [{"VinSerial":"..."}, ...]), newest first.
CREATE PROCEDURE GetMeterReadingTransactions(IN p_MaxReadingsPerMeter SMALLINT, IN p_VinSerialList LONGTEXT)
BEGIN
    SELECT r.VinSerial, r.AssetNumber, r.AssetOrganization, r.MeterDesc, r.MaxLimit, r.IsObsolete, r.Digit, r.`Offset`,
           r.LifeExpectancy, r.AcquireReading, r.BeginFYReading, r.IsRequiredWorkOrder, r.IsRequiredFuel,
           r.ValidateOnImport, r.Reading, r.ReadingDate, r.Source
      FROM (SELECT a.SerialNumber AS VinSerial, a.AssetNumber, a.AssetOrganization, mt.MeterDesc, mt.MaxLimit,
                   mt.IsObsolete, m.Digit, m.`Offset`, m.LifeExpectancy, m.AcquireReading, m.BeginFYReading,
                   m.IsRequiredWorkOrder, m.IsRequiredFuel, m.ValidateOnImport, t.Reading, t.TransactionDate AS ReadingDate,
                   COALESCE(s.SourceDesc, '') AS Source,
                   ROW_NUMBER() OVER (PARTITION BY m.MeterID ORDER BY t.TransactionDate DESC, t.MeterTransactionID DESC) AS ReadingRank
              FROM asset.Asset a
              JOIN asset.Meter m ON m.AssetID = a.AssetID
              JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
              JOIN asset.MeterTransaction t ON t.MeterID = m.MeterID AND t.IsActive = 1
              LEFT JOIN faster.IXLATOMeterSource s ON s.MeterSourceID = t.MeterSourceID
             WHERE a.IsTemplate = 0
               AND a.SerialNumber IN (SELECT COALESCE(j.VinSerial, j.SerialNumber)
                                        FROM JSON_TABLE(COALESCE(p_VinSerialList, '[]'), '$[*]'
                                             COLUMNS (VinSerial VARCHAR(25) PATH '$.VinSerial',
                                                      SerialNumber VARCHAR(25) PATH '$.SerialNumber')) j)) r
     WHERE r.ReadingRank <= COALESCE(p_MaxReadingsPerMeter, 1)
     ORDER BY r.VinSerial, r.MeterDesc, r.ReadingDate DESC;
END //

-- The PM cycles of the assets whose VIN/serial number is in the list (JSON as above): the cycle
-- kind (Meter, Date, Fuel), its description and code (meter type, date cycle, fuel code).
CREATE PROCEDURE GetPreventativeMaintenanceInfo(IN p_VinSerialList LONGTEXT)
BEGIN
    SELECT a.SerialNumber AS VinSerial, a.AssetNumber, v.Pm, asset.PmDesc(v.Pm) AS PmDesc, v.CycleLength AS PmLength,
           COALESCE(v.Previous, '') AS PmPrevious, COALESCE(v.Next, '') AS PmNext, v.CycleTypeDesc AS CycleDesc,
           v.CycleKind AS CycleType, v.CycleCode
      FROM asset.vAssetPmCycle v
      JOIN asset.Asset a ON a.AssetID = v.AssetID
     WHERE a.IsTemplate = 0
       AND a.SerialNumber IN (SELECT COALESCE(j.VinSerial, j.SerialNumber)
                                FROM JSON_TABLE(COALESCE(p_VinSerialList, '[]'), '$[*]'
                                     COLUMNS (VinSerial VARCHAR(25) PATH '$.VinSerial',
                                              SerialNumber VARCHAR(25) PATH '$.SerialNumber')) j)
     ORDER BY a.SerialNumber, v.Pm, v.CycleKind;
END //

-- The PMs done on an asset, latest first (the list keeps the first of each type): the date the PM
-- repair was completed (else its work order's out or in date) and the meter readings it was done at.
CREATE PROCEDURE PmDoneGet(IN p_AssetID INT)
BEGIN
    SELECT h.Pm, COALESCE(h.PmCompletionDate, w.OutDate, d.InDate) AS DateDone,
           COALESCE((SELECT GROUP_CONCAT(c.DoneAt ORDER BY c.AssetMeterID SEPARATOR ', ')
                       FROM asset.PmMeterCycle_Hist c WHERE c.Pm_HistID = h.Pm_HistID AND c.DoneAt IS NOT NULL), '') AS MeterReading
      FROM asset.Pm_Hist h
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = h.DocumentID
      LEFT JOIN maint.Document d ON d.DocumentID = h.DocumentID
     WHERE h.AssetID = p_AssetID
     ORDER BY COALESCE(h.PmCompletionDate, w.OutDate, d.InDate) DESC, h.Pm_HistID DESC;
END //

-- The SAs done on an asset, latest first: the work order's out date (else its in date) and the
-- meter readings the SA was done at.
CREATE PROCEDURE SADoneGet(IN p_AssetID INT)
BEGIN
    SELECT COALESCE(t.Sa, '') AS Sa, COALESCE(w.OutDate, d.InDate) AS DateDone,
           COALESCE((SELECT GROUP_CONCAT(c.DoneAt ORDER BY c.AssetMeterID SEPARATOR ', ')
                       FROM asset.SaMeterCycle_Hist c WHERE c.Sa_HistID = h.Sa_HistID AND c.DoneAt IS NOT NULL), '') AS MeterReading
      FROM asset.Sa_Hist h
      LEFT JOIN faster.TLSa t ON t.SaID = h.SaID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = h.DocumentID
      LEFT JOIN maint.Document d ON d.DocumentID = h.DocumentID
     WHERE h.AssetID = p_AssetID
     ORDER BY COALESCE(w.OutDate, d.InDate) DESC, h.Sa_HistID DESC;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- The meter reading taken with a repair (RepairMeter, RepairMeterInfo)
-- ---------------------------------------------------------------------------------------------
USE maint;

CREATE TABLE RepairMeter (
    RepairID INT NOT NULL PRIMARY KEY,
    MeterTransactionID INT NOT NULL,
    KEY IX_RepairMeter_MeterTransactionID (MeterTransactionID)
);

DELIMITER //

CREATE PROCEDURE RepairMeterGet(IN p_RepairID INT)
BEGIN
    SELECT RepairID, MeterTransactionID FROM maint.RepairMeter WHERE RepairID = p_RepairID;
END //

CREATE PROCEDURE RepairMeterInsert(IN p_RepairID INT, IN p_MeterTransactionID INT)
BEGIN
    INSERT INTO maint.RepairMeter (RepairID, MeterTransactionID) VALUES (p_RepairID, p_MeterTransactionID);
END //

-- A row when: the repair has its reading (p_RepairID); the reading was taken with a repair that
-- replaces its meter, the meter type's replacement repair code (p_MeterTransactionID); the meter
-- was replaced by such a repair (p_MeterID); or, with p_RepairGroupComponentActionID too, a repair
-- of that replacement code is open on a work order of the meter's asset.
CREATE PROCEDURE RepairMeterIsExistsOrReplaced(
    IN p_RepairID INT, IN p_MeterTransactionID INT, IN p_MeterID INT, IN p_RepairGroupComponentActionID INT)
BEGIN
    IF p_RepairID IS NOT NULL THEN
        SELECT RepairID FROM maint.RepairMeter WHERE RepairID = p_RepairID;
    ELSEIF p_MeterTransactionID IS NOT NULL THEN
        SELECT rm.RepairID
          FROM maint.RepairMeter rm
          JOIN maint.Repair r ON r.RepairID = rm.RepairID
          JOIN asset.MeterTransaction t ON t.MeterTransactionID = rm.MeterTransactionID
          JOIN asset.Meter m ON m.MeterID = t.MeterID
          JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
         WHERE rm.MeterTransactionID = p_MeterTransactionID
           AND r.RepairGroupComponentActionID = mt.RepairGroupComponentActionID
         LIMIT 1;
    ELSEIF p_RepairGroupComponentActionID IS NULL THEN
        SELECT rm.RepairID
          FROM maint.RepairMeter rm
          JOIN maint.Repair r ON r.RepairID = rm.RepairID
          JOIN asset.MeterTransaction t ON t.MeterTransactionID = rm.MeterTransactionID
          JOIN asset.Meter m ON m.MeterID = t.MeterID
          JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
         WHERE t.MeterID = p_MeterID AND r.RepairGroupComponentActionID = mt.RepairGroupComponentActionID
         LIMIT 1;
    ELSE
        SELECT r.RepairID
          FROM maint.Repair r
          JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
          JOIN faster.TLWorkOrderStatus ws ON ws.Status = w.Status
          JOIN asset.Meter m ON m.AssetID = w.AssetID
         WHERE m.MeterID = p_MeterID AND r.RepairGroupComponentActionID = p_RepairGroupComponentActionID
           AND w.Status <> 'C'
         LIMIT 1;
    END IF;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Asset look-ups of the web API (AssetApiInfo(List), AssetInfoList) and the web service
-- (AssetInfoList.GetInfoListForWebService / BySerialNumber)
-- ---------------------------------------------------------------------------------------------
USE webapi;

DELIMITER //

-- Assets of the user's organizations by status list (comma-separated), number, organization,
-- license or serial; HasCUUsage tells an asset with usage CU, shown only with
-- p_IncludeCUUsageAsset or p_HasCUUsagePermission.
CREATE PROCEDURE AssetGet(
    IN p_UserID INT, IN p_ReturnCUUsage BOOLEAN, IN p_IsTemplate BOOLEAN, IN p_ExcludeIncomingAsset BOOLEAN,
    IN p_HasCUUsagePermission BOOLEAN, IN p_IncludeCUUsageAsset BOOLEAN, IN p_StatusList VARCHAR(200),
    IN p_License VARCHAR(10), IN p_SerialNumber VARCHAR(25), IN p_AssetNumber VARCHAR(20), IN p_AssetOrganization VARCHAR(3))
BEGIN
    SELECT i.*, EXISTS (SELECT 1 FROM asset.Usage u WHERE u.AssetID = i.AssetID AND u.AssetUsage = 'CU') AS HasCUUsage
      FROM asset.vAssetInfo i
     WHERE (p_IsTemplate IS NULL OR i.IsTemplate = p_IsTemplate)
       AND (COALESCE(p_ExcludeIncomingAsset, 0) = 0 OR i.IsIncomingAsset = 0)
       AND (NULLIF(p_StatusList, '') IS NULL OR FIND_IN_SET(i.AssetStatus, REPLACE(p_StatusList, ' ', '')) > 0)
       AND (p_License IS NULL OR i.License = p_License)
       AND (p_SerialNumber IS NULL OR i.SerialNumber = p_SerialNumber)
       AND (p_AssetNumber IS NULL OR i.AssetNumber = p_AssetNumber)
       AND (p_AssetOrganization IS NULL OR i.AssetOrganization = p_AssetOrganization)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserOrganization uo
                                         WHERE uo.UserID = p_UserID AND uo.Organization = i.AssetOrganization))
       AND (COALESCE(p_IncludeCUUsageAsset, 0) = 1 OR COALESCE(p_HasCUUsagePermission, 0) = 1
            OR NOT EXISTS (SELECT 1 FROM asset.Usage u WHERE u.AssetID = i.AssetID AND u.AssetUsage = 'CU'))
     ORDER BY i.AssetNumber, i.AssetOrganization;
END //

DELIMITER ;

USE webservice;

DELIMITER //

-- Assets by organization, number or serial (templates and incoming assets only when asked). With a
-- transaction date the number is the one the asset carried then: a renumbering after that date
-- (asset.AssetKeyChange) still finds the asset by its old number, and not by its new one.
CREATE PROCEDURE AssetGet(
    IN p_AssetOrganization VARCHAR(3), IN p_AssetNumber VARCHAR(20), IN p_SerialNumber VARCHAR(25),
    IN p_TransactionDate DATETIME, IN p_IncludeIncomingAsset BOOLEAN, IN p_IncludeTemplate BOOLEAN)
BEGIN
    SELECT i.*
      FROM asset.vAssetInfo i
     WHERE (COALESCE(p_IncludeTemplate, 0) = 1 OR i.IsTemplate = 0)
       AND (COALESCE(p_IncludeIncomingAsset, 0) = 1 OR i.IsIncomingAsset = 0)
       AND (p_SerialNumber IS NULL OR i.SerialNumber = p_SerialNumber)
       AND ((p_AssetNumber IS NULL AND (p_AssetOrganization IS NULL OR i.AssetOrganization = p_AssetOrganization))
            OR (i.AssetNumber = p_AssetNumber AND (p_AssetOrganization IS NULL OR i.AssetOrganization = p_AssetOrganization)
                AND (p_TransactionDate IS NULL OR NOT EXISTS (
                     SELECT 1 FROM asset.AssetKeyChange k
                      WHERE k.AssetID = i.AssetID AND k.NewAssetNumber = p_AssetNumber AND k.ChangeDate > p_TransactionDate
                        AND (p_AssetOrganization IS NULL OR k.NewAssetOrganization = p_AssetOrganization))))
            OR (p_TransactionDate IS NOT NULL AND EXISTS (
                     SELECT 1 FROM asset.AssetKeyChange k
                      WHERE k.AssetID = i.AssetID AND k.OldAssetNumber = p_AssetNumber AND k.ChangeDate > p_TransactionDate
                        AND (p_AssetOrganization IS NULL OR k.OldAssetOrganization = p_AssetOrganization))))
     ORDER BY i.AssetNumber, i.AssetID;
END //

DELIMITER ;
