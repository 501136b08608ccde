-- Dashboard schema: the indicator catalogue (dashboard.IXLATOKpi, one row per Kpi enum member) and
-- the settings an indicator takes (dashboard.IXLATOKpiSettings, one row per KpiSetting enum
-- member), the default value of each setting per indicator, the settings a user may set for
-- himself (KpiIndividualSettings) and his values (KpiSettings), the saved dashboard views, and the
-- indicator procedures that compute from the asset and maintenance rows.

USE dashboard;

CREATE TABLE IXLATOKpi (
    KpiID INT NOT NULL PRIMARY KEY,
    KpiDesc VARCHAR(100) NOT NULL,
    MinHeight INT NOT NULL DEFAULT 1,
    MinWidth INT NOT NULL DEFAULT 1,
    MaxHeight INT NOT NULL DEFAULT 4,
    MaxWidth INT NOT NULL DEFAULT 4
);

CREATE TABLE IXLATOKpiSettings (
    KpiSettingsID INT NOT NULL PRIMARY KEY,
    Setting VARCHAR(50) NOT NULL,
    UNIQUE KEY UX_IXLATOKpiSettings_Setting (Setting)
);

CREATE TABLE KpiDefaultSettings (
    KpiID INT NOT NULL,
    KpiSettingsID INT NOT NULL,
    Value VARCHAR(4000) NULL,
    Type VARCHAR(50) NULL,
    PRIMARY KEY (KpiID, KpiSettingsID),
    CONSTRAINT FK_KpiDefaultSettings_Kpi FOREIGN KEY (KpiID) REFERENCES IXLATOKpi (KpiID),
    CONSTRAINT FK_KpiDefaultSettings_Settings FOREIGN KEY (KpiSettingsID) REFERENCES IXLATOKpiSettings (KpiSettingsID)
);

CREATE TABLE KpiIndividualSettings (
    KpiIndividualSettingsID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    KpiID INT NOT NULL,
    KpiSettingsID INT NOT NULL,
    UNIQUE KEY UX_KpiIndividualSettings (KpiID, KpiSettingsID),
    CONSTRAINT FK_KpiIndividualSettings_Kpi FOREIGN KEY (KpiID) REFERENCES IXLATOKpi (KpiID),
    CONSTRAINT FK_KpiIndividualSettings_Settings FOREIGN KEY (KpiSettingsID) REFERENCES IXLATOKpiSettings (KpiSettingsID)
);

CREATE TABLE KpiSettings (
    UserID INT NOT NULL,
    KpiIndividualSettingsID INT NOT NULL,
    Value VARCHAR(4000) NULL,
    Type VARCHAR(50) NULL,
    PRIMARY KEY (UserID, KpiIndividualSettingsID),
    CONSTRAINT FK_KpiSettings_Individual FOREIGN KEY (KpiIndividualSettingsID) REFERENCES KpiIndividualSettings (KpiIndividualSettingsID)
);

CREATE TABLE KpiViews (
    ViewID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,
    ViewName VARCHAR(100) NOT NULL,
    Layout LONGTEXT NOT NULL,
    DefaultViewStatus BOOLEAN NULL,
    UNIQUE KEY UX_KpiViews_UserView (UserID, ViewName)
);

-- The indicators (Kpi enum) and the settings (KpiSetting enum).
INSERT INTO IXLATOKpi (KpiID, KpiDesc, MinHeight, MinWidth, MaxHeight, MaxWidth) VALUES
    (1, 'Asset Availability', 1, 1, 4, 4), (2, 'Shop Turn Around', 1, 1, 4, 4),
    (3, 'PM Compliance', 1, 1, 4, 4), (4, 'Cost Per Meter', 1, 1, 4, 4),
    (5, 'Utilization', 1, 1, 4, 4), (6, 'Open WO by Status', 1, 1, 4, 4),
    (7, 'Technicians Productivity', 1, 1, 4, 4), (8, 'Scheduled / Non-Scheduled Repairs', 1, 1, 4, 4),
    (9, 'Comeback Repairs', 1, 1, 4, 4), (10, 'Vendor Compliance', 1, 1, 4, 4),
    (11, 'Inventory Turn', 1, 1, 4, 4), (12, 'Average Age of Asset', 1, 1, 4, 4),
    (13, 'Assets', 1, 1, 4, 4), (14, 'Issued Inventory', 1, 1, 4, 4),
    (15, 'Received Inventory', 1, 1, 4, 4), (16, 'Maintenance', 1, 1, 4, 4),
    (17, 'All Fuel Dispensed', 1, 1, 4, 4), (18, 'Fuel Dollar Dispensed', 1, 1, 4, 4),
    (19, 'Accounting', 1, 1, 4, 4), (20, 'Vendors', 1, 1, 4, 4);

INSERT INTO IXLATOKpiSettings (KpiSettingsID, Setting) VALUES
    (0, 'KpiName'), (1, 'Rank'), (2, 'Threshold'), (3, 'TimeFrame'), (4, 'ShowOnlyBelowThreshold'),
    (5, 'ChartCategory'), (6, 'Organizations'), (7, 'AssetStatus'), (8, 'HighlightBelowThreshold'),
    (9, 'Threshold00to24'), (10, 'Threshold24to48'), (11, 'Threshold48Above'), (12, 'DueInDays'),
    (13, 'DueInPercentage'), (14, 'AssetHistoryCostTypes'), (15, 'DefaultMeterType'),
    (16, 'ClassCodes'), (17, 'Departments'), (18, 'DistanceTraveledUnit'), (19, 'MaintShops'),
    (20, 'RepairGroupCode'), (21, 'RepairComponentCode'), (22, 'ShopWithoutComebacks'),
    (23, 'Storeroom'), (24, 'Vendors');

-- Asset availability: its defaults, and the settings each user may change.
INSERT INTO KpiDefaultSettings (KpiID, KpiSettingsID, Value, Type) VALUES
    (1, 0, 'Asset Availability', 'String'), (1, 1, '1', 'Int'), (1, 2, '90', 'Decimal'),
    (1, 3, '30', 'Int'), (1, 4, 'false', 'Bool'), (1, 5, '1', 'Int'), (1, 6, '', 'String'),
    (1, 7, 'A', 'String'), (1, 8, 'true', 'Bool'), (1, 16, '', 'String'), (1, 17, '', 'String');

INSERT INTO KpiIndividualSettings (KpiID, KpiSettingsID) VALUES
    (1, 2), (1, 3), (1, 4), (1, 5), (1, 6), (1, 7), (1, 16), (1, 17);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Catalogue
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE IXLATOKpiGet(IN p_KpiID INT)
BEGIN
    SELECT KpiID, KpiDesc, MinHeight, MinWidth, MaxHeight, MaxWidth
      FROM dashboard.IXLATOKpi
     WHERE p_KpiID IS NULL OR KpiID = p_KpiID
     ORDER BY KpiID;
END //

CREATE PROCEDURE IXLATOKpiSettingsGet(IN p_KpiSettingsID INT, IN p_Setting VARCHAR(50))
BEGIN
    SELECT KpiSettingsID, Setting
      FROM dashboard.IXLATOKpiSettings
     WHERE (p_KpiSettingsID IS NULL OR KpiSettingsID = p_KpiSettingsID)
       AND (p_Setting IS NULL OR Setting = p_Setting)
     ORDER BY KpiSettingsID;
END //

-- The settings that some indicator lets a user set for himself.
CREATE PROCEDURE IXLATOIndividualKpiSettingInfoGet()
BEGIN
    SELECT s.KpiSettingsID, s.Setting
      FROM dashboard.IXLATOKpiSettings s
     WHERE EXISTS (SELECT 1 FROM dashboard.KpiIndividualSettings i WHERE i.KpiSettingsID = s.KpiSettingsID)
     ORDER BY s.KpiSettingsID;
END //

-- ---------------------------------------------------------------------------------------------
-- Default settings (KpiID + KpiSettingsID); KpiID comes first so ExecuteScalar finds a row.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE KpiDefaultSettingsGet(IN p_KpiID INT, IN p_KpiSettingsID INT, IN p_KpiSetting VARCHAR(50))
BEGIN
    SELECT d.KpiID, k.KpiDesc, d.KpiSettingsID, s.Setting, d.Value, d.Type
      FROM dashboard.KpiDefaultSettings d
      JOIN dashboard.IXLATOKpi k ON k.KpiID = d.KpiID
      JOIN dashboard.IXLATOKpiSettings s ON s.KpiSettingsID = d.KpiSettingsID
     WHERE (p_KpiID IS NULL OR d.KpiID = p_KpiID)
       AND (p_KpiSettingsID IS NULL OR d.KpiSettingsID = p_KpiSettingsID)
       AND (p_KpiSetting IS NULL OR s.Setting = p_KpiSetting)
     ORDER BY d.KpiID, d.KpiSettingsID;
END //

CREATE PROCEDURE KpiDefaultSettingsInsert(IN p_KpiID INT, IN p_KpiSettingsID INT, IN p_Value VARCHAR(4000), IN p_Type VARCHAR(50))
BEGIN
    INSERT INTO dashboard.KpiDefaultSettings (KpiID, KpiSettingsID, Value, Type)
    VALUES (p_KpiID, p_KpiSettingsID, p_Value, p_Type);
END //

CREATE PROCEDURE KpiDefaultSettingsUpdate(IN p_KpiID INT, IN p_KpiSettingsID INT, IN p_Value VARCHAR(4000), IN p_Type VARCHAR(50))
BEGIN
    UPDATE dashboard.KpiDefaultSettings SET Value = p_Value, Type = p_Type
     WHERE KpiID = p_KpiID AND KpiSettingsID = p_KpiSettingsID;
END //

CREATE PROCEDURE KpiDefaultSettingsDelete(IN p_KpiID INT, IN p_KpiSettingsID INT)
BEGIN
    DELETE FROM dashboard.KpiDefaultSettings WHERE KpiID = p_KpiID AND KpiSettingsID = p_KpiSettingsID;
END //

-- ---------------------------------------------------------------------------------------------
-- Individual settings and a user's values for them
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE KpiIndividualSettingsGet(IN p_KpiIndividualSettingsID INT, IN p_KpiID INT, IN p_KpiSettingsID INT, IN p_KpiSetting VARCHAR(50))
BEGIN
    SELECT i.KpiIndividualSettingsID, i.KpiID, k.KpiDesc, i.KpiSettingsID, s.Setting
      FROM dashboard.KpiIndividualSettings i
      JOIN dashboard.IXLATOKpi k ON k.KpiID = i.KpiID
      JOIN dashboard.IXLATOKpiSettings s ON s.KpiSettingsID = i.KpiSettingsID
     WHERE (p_KpiIndividualSettingsID IS NULL OR i.KpiIndividualSettingsID = p_KpiIndividualSettingsID)
       AND (p_KpiID IS NULL OR i.KpiID = p_KpiID)
       AND (p_KpiSettingsID IS NULL OR i.KpiSettingsID = p_KpiSettingsID)
       AND (p_KpiSetting IS NULL OR s.Setting = p_KpiSetting)
     ORDER BY i.KpiID, i.KpiSettingsID;
END //

-- A user's values; UserID comes first so ExecuteScalar finds a row.
CREATE PROCEDURE KpiSettingsGet(IN p_UserID INT, IN p_KpiIndividualSettingsID INT, IN p_KpiID INT, IN p_KpiSetting VARCHAR(50))
BEGIN
    SELECT v.UserID, v.KpiIndividualSettingsID, i.KpiID, i.KpiSettingsID, s.Setting, v.Value, v.Type
      FROM dashboard.KpiSettings v
      JOIN dashboard.KpiIndividualSettings i ON i.KpiIndividualSettingsID = v.KpiIndividualSettingsID
      JOIN dashboard.IXLATOKpiSettings s ON s.KpiSettingsID = i.KpiSettingsID
     WHERE (p_UserID IS NULL OR v.UserID = p_UserID)
       AND (p_KpiIndividualSettingsID IS NULL OR v.KpiIndividualSettingsID = p_KpiIndividualSettingsID)
       AND (p_KpiID IS NULL OR i.KpiID = p_KpiID)
       AND (p_KpiSetting IS NULL OR s.Setting = p_KpiSetting)
     ORDER BY v.UserID, i.KpiID, i.KpiSettingsID;
END //

CREATE PROCEDURE KpiSettingsInsert(IN p_UserID INT, IN p_KpiIndividualSettingsID INT, IN p_Value VARCHAR(4000), IN p_Type VARCHAR(50))
BEGIN
    INSERT INTO dashboard.KpiSettings (UserID, KpiIndividualSettingsID, Value, Type)
    VALUES (p_UserID, p_KpiIndividualSettingsID, p_Value, p_Type);
END //

CREATE PROCEDURE KpiSettingsUpdate(IN p_UserID INT, IN p_KpiIndividualSettingsID INT, IN p_Value VARCHAR(4000), IN p_Type VARCHAR(50))
BEGIN
    UPDATE dashboard.KpiSettings SET Value = p_Value, Type = p_Type
     WHERE UserID = p_UserID AND KpiIndividualSettingsID = p_KpiIndividualSettingsID;
END //

CREATE PROCEDURE KpiSettingsDelete(IN p_UserID INT, IN p_KpiIndividualSettingsID INT)
BEGIN
    DELETE FROM dashboard.KpiSettings WHERE UserID = p_UserID AND KpiIndividualSettingsID = p_KpiIndividualSettingsID;
END //

-- ---------------------------------------------------------------------------------------------
-- Saved views
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE KpiViewsGet(IN p_ViewID INT, IN p_UserID INT, IN p_IsDefault BOOLEAN)
BEGIN
    SELECT ViewID, UserID, ViewName, Layout, DefaultViewStatus
      FROM dashboard.KpiViews
     WHERE (p_ViewID IS NULL OR ViewID = p_ViewID)
       AND (p_UserID IS NULL OR UserID = p_UserID)
       AND (p_IsDefault IS NULL OR COALESCE(DefaultViewStatus, 0) = p_IsDefault)
     ORDER BY ViewName;
END //

CREATE PROCEDURE IsViewExist(IN p_UserID INT, IN p_ViewName VARCHAR(100))
BEGIN
    SELECT ViewID FROM dashboard.KpiViews WHERE UserID = p_UserID AND ViewName = p_ViewName;
END //

CREATE PROCEDURE KpiViewsInsert(OUT p_ViewID INT, IN p_UserID INT, IN p_ViewName VARCHAR(100), IN p_Layout LONGTEXT, IN p_DefaultViewStatus BOOLEAN)
BEGIN
    INSERT INTO dashboard.KpiViews (UserID, ViewName, Layout, DefaultViewStatus)
    VALUES (p_UserID, p_ViewName, p_Layout, p_DefaultViewStatus);
    SET p_ViewID = LAST_INSERT_ID();
END //

-- Saves a view's layout and default flag, or (p_ClearDefaultStatus) takes the default flag off
-- all views of the user.
CREATE PROCEDURE KpiViewsUpdate(IN p_ViewID INT, IN p_Layout LONGTEXT, IN p_DefaultViewStatus BOOLEAN,
    IN p_UserID INT, IN p_ClearDefaultStatus BOOLEAN)
BEGIN
    IF COALESCE(p_ClearDefaultStatus, 0) = 1 THEN
        UPDATE dashboard.KpiViews SET DefaultViewStatus = 0 WHERE UserID = p_UserID AND DefaultViewStatus = 1;
    ELSE
        UPDATE dashboard.KpiViews SET Layout = p_Layout, DefaultViewStatus = p_DefaultViewStatus
         WHERE ViewID = p_ViewID;
    END IF;
END //

-- ---------------------------------------------------------------------------------------------
-- Asset availability: the share of the last p_TimeFrame days each asset was not down (downtime
-- intervals of its work orders whose downtime is not disabled), averaged per group. Groups:
-- 1 class, 2 organization, 3 department. Filters are comma-separated code lists; only assets of
-- the user's organizations count.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE AssetAvailabilityPerAsset(IN p_TimeFrame INT, IN p_UserID INT, IN p_Organizations VARCHAR(4000),
    IN p_AssetStatus VARCHAR(4000), IN p_Class VARCHAR(4000), IN p_Department VARCHAR(4000))
BEGIN
    DECLARE v_To DATETIME DEFAULT NOW();
    DECLARE v_From DATETIME DEFAULT NOW() - INTERVAL COALESCE(p_TimeFrame, 30) DAY;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpAvailability;
    CREATE TEMPORARY TABLE dashboard.tmpAvailability AS
    SELECT a.AssetID, a.AssetNumber, a.Class, a.AssetOrganization, a.AssetDepartment,
           GREATEST(0, 100 * (1 - COALESCE((
               SELECT SUM(GREATEST(0, TIMESTAMPDIFF(SECOND, GREATEST(d.StartDateTime, v_From),
                                                    LEAST(COALESCE(d.EndDateTime, v_To), v_To))))
                 FROM maint.WorkOrder w
                 JOIN maint.WorkOrderDowntime d ON d.DocumentID = w.DocumentID AND d.IsDowntime = 1
                WHERE w.AssetID = a.AssetID AND w.IsDisableDowntime = 0), 0)
               / TIMESTAMPDIFF(SECOND, v_From, v_To))) AS Availability
      FROM asset.Asset a
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND EXISTS (SELECT 1 FROM security.UserOrganization uo WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization)
       AND (p_Organizations IS NULL OR FIND_IN_SET(a.AssetOrganization, REPLACE(p_Organizations, ' ', '')) > 0)
       AND (p_AssetStatus IS NULL OR FIND_IN_SET(a.AssetStatus, REPLACE(p_AssetStatus, ' ', '')) > 0)
       AND (p_Class IS NULL OR FIND_IN_SET(a.Class, REPLACE(p_Class, ' ', '')) > 0)
       AND (p_Department IS NULL OR FIND_IN_SET(a.AssetDepartment, REPLACE(p_Department, ' ', '')) > 0);
END //

CREATE PROCEDURE AssetAvailability(IN p_TimeFrame INT, IN p_ThresholdValue DECIMAL(18,2), IN p_GroupByComponent INT,
    IN p_Organizations VARCHAR(4000), IN p_AssetStatus VARCHAR(4000), IN p_UserID INT,
    IN p_Class VARCHAR(4000), IN p_Department VARCHAR(4000))
BEGIN
    CALL dashboard.AssetAvailabilityPerAsset(p_TimeFrame, p_UserID, p_Organizations, p_AssetStatus, p_Class, p_Department);
    SELECT g.GroupByComponent, g.GroupByComponentDesc, g.AvailabilityPercentage
      FROM (
        SELECT CASE COALESCE(p_GroupByComponent, 1) WHEN 2 THEN t.AssetOrganization WHEN 3 THEN t.AssetDepartment ELSE t.Class END AS GroupByComponent,
               MAX(CASE COALESCE(p_GroupByComponent, 1)
                       WHEN 2 THEN COALESCE(o.OrganizationDesc, t.AssetOrganization)
                       WHEN 3 THEN COALESCE(dp.DepartmentDesc, t.AssetDepartment)
                       ELSE COALESCE(c.ClassDesc, t.Class) END) AS GroupByComponentDesc,
               CAST(ROUND(AVG(t.Availability), 2) AS DECIMAL(18,2)) AS AvailabilityPercentage
          FROM dashboard.tmpAvailability t
          LEFT JOIN faster.TLClass c ON c.Class = t.Class
          LEFT JOIN faster.TLOrganization o ON o.Organization = t.AssetOrganization
          LEFT JOIN faster.TLDepartment dp ON dp.Department = t.AssetDepartment
         GROUP BY 1) g
     WHERE p_ThresholdValue IS NULL OR g.AvailabilityPercentage < p_ThresholdValue
     ORDER BY g.GroupByComponent;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpAvailability;
END //

-- The assets of one group (p_GroupByComponentCode) with their own availability.
CREATE PROCEDURE AssetAvailabilityDetails(IN p_TimeFrame INT, IN p_GroupByComponent INT, IN p_GroupByComponentCode VARCHAR(50),
    IN p_Organizations VARCHAR(4000), IN p_AssetStatus VARCHAR(4000), IN p_UserID INT)
BEGIN
    CALL dashboard.AssetAvailabilityPerAsset(p_TimeFrame, p_UserID, p_Organizations, p_AssetStatus, NULL, NULL);
    SELECT t.AssetID, t.AssetNumber, CAST(ROUND(t.Availability, 2) AS DECIMAL(18,2)) AS ProductivityPercentage
      FROM dashboard.tmpAvailability t
     WHERE p_GroupByComponentCode IS NULL
        OR p_GroupByComponentCode = CASE COALESCE(p_GroupByComponent, 1) WHEN 2 THEN t.AssetOrganization WHEN 3 THEN t.AssetDepartment ELSE t.Class END
     ORDER BY t.AssetNumber;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpAvailability;
END //

-- How many of the user's assets there are, and how many of them have a work order that keeps
-- downtime.
CREATE PROCEDURE AssetsWithDowntimeEnable(IN p_Organizations VARCHAR(4000), IN p_AssetStatus VARCHAR(4000), IN p_UserID INT,
    OUT p_AssetWithDowntimeEnable INT, OUT p_TotalAssetCount INT)
BEGIN
    SELECT COUNT(*),
           COALESCE(SUM(EXISTS (SELECT 1 FROM maint.WorkOrder w WHERE w.AssetID = a.AssetID AND w.IsDisableDowntime = 0)), 0)
      INTO p_TotalAssetCount, p_AssetWithDowntimeEnable
      FROM asset.Asset a
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND EXISTS (SELECT 1 FROM security.UserOrganization uo WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization)
       AND (p_Organizations IS NULL OR FIND_IN_SET(a.AssetOrganization, REPLACE(p_Organizations, ' ', '')) > 0)
       AND (p_AssetStatus IS NULL OR FIND_IN_SET(a.AssetStatus, REPLACE(p_AssetStatus, ' ', '')) > 0);
END //

DELIMITER ;
