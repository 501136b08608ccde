-- Dashboard schema: the indicator catalogue (dashboard.IXLATOKpi, one row per Kpi enum member) and
-- the settings an indicator takes (dashboard.IXLATOKpiSettings, one row per KpiSetting enum
-- member), the default value of each setting per indicator, the settings a user may set for
-- himself (KpiIndividualSettings) and his values (KpiSettings), the saved dashboard views, and the
-- indicator procedures that compute from the asset, maintenance, labor, purchasing and inventory
-- rows.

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

-- The other indicators: each one's name and rank and the settings its list takes (with, as for
-- asset availability, the threshold highlight, and for utilization the distance unit, which only
-- the display uses); Assets to Vendors (13-20) have no list, so no setting a user may change.
INSERT INTO KpiDefaultSettings (KpiID, KpiSettingsID, Value, Type) VALUES
    (2, 0, 'Shop Turn Around', 'String'), (2, 1, '2', 'Int'), (2, 3, '30', 'Int'), (2, 4, 'false', 'Bool'),
    (2, 6, '', 'String'), (2, 7, 'A', 'String'), (2, 8, 'true', 'Bool'), (2, 9, '80', 'Decimal'),
    (2, 10, '15', 'Decimal'), (2, 11, '5', 'Decimal'),
    (3, 0, 'PM Compliance', 'String'), (3, 1, '3', 'Int'), (3, 2, '90', 'Decimal'), (3, 3, '30', 'Int'),
    (3, 4, 'false', 'Bool'), (3, 8, 'true', 'Bool'), (3, 12, '7', 'Int'), (3, 13, '10', 'Int'), (3, 17, '', 'String'),
    (4, 0, 'Cost Per Meter', 'String'), (4, 1, '4', 'Int'), (4, 6, '', 'String'), (4, 7, 'A', 'String'),
    (4, 14, 'LaborCost,PartCost,SubletCost,OtherCost,FuelCost', 'String'), (4, 15, '1', 'Int'),
    (4, 16, '', 'String'), (4, 17, '', 'String'),
    (5, 0, 'Utilization', 'String'), (5, 1, '5', 'Int'), (5, 3, '30', 'Int'), (5, 6, '', 'String'),
    (5, 7, 'A', 'String'), (5, 15, '1', 'Int'), (5, 16, '', 'String'), (5, 17, '', 'String'),
    (5, 18, 'Miles', 'String'),
    (6, 0, 'Open WO by Status', 'String'), (6, 1, '6', 'Int'), (6, 19, '', 'String'),
    (7, 0, 'Technicians Productivity', 'String'), (7, 1, '7', 'Int'), (7, 3, '30', 'Int'),
    (8, 0, 'Scheduled / Non-Scheduled Repairs', 'String'), (8, 1, '8', 'Int'), (8, 2, '50', 'Decimal'),
    (8, 3, '30', 'Int'), (8, 4, 'false', 'Bool'), (8, 8, 'true', 'Bool'), (8, 19, '', 'String'),
    (9, 0, 'Comeback Repairs', 'String'), (9, 1, '9', 'Int'), (9, 3, '30', 'Int'), (9, 19, '', 'String'),
    (9, 20, '', 'String'), (9, 21, '', 'String'), (9, 22, 'false', 'Bool'),
    (10, 0, 'Vendor Compliance', 'String'), (10, 1, '10', 'Int'), (10, 3, '0', 'Int'), (10, 24, '', 'String'),
    (11, 0, 'Inventory Turn', 'String'), (11, 1, '11', 'Int'), (11, 3, '365', 'Int'), (11, 23, '', 'String'),
    (12, 0, 'Average Age of Asset', 'String'), (12, 1, '12', 'Int'), (12, 6, '', 'String'), (12, 7, 'A', 'String'),
    (12, 16, '', 'String'),
    (13, 0, 'Assets', 'String'), (13, 1, '13', 'Int'), (14, 0, 'Issued Inventory', 'String'), (14, 1, '14', 'Int'),
    (15, 0, 'Received Inventory', 'String'), (15, 1, '15', 'Int'), (16, 0, 'Maintenance', 'String'), (16, 1, '16', 'Int'),
    (17, 0, 'All Fuel Dispensed', 'String'), (17, 1, '17', 'Int'), (18, 0, 'Fuel Dollar Dispensed', 'String'),
    (18, 1, '18', 'Int'), (19, 0, 'Accounting', 'String'), (19, 1, '19', 'Int'), (20, 0, 'Vendors', 'String'),
    (20, 1, '20', 'Int');

INSERT INTO KpiIndividualSettings (KpiID, KpiSettingsID) VALUES
    (2, 3), (2, 4), (2, 6), (2, 7), (2, 9), (2, 10), (2, 11),
    (3, 2), (3, 3), (3, 4), (3, 12), (3, 13), (3, 17),
    (4, 6), (4, 7), (4, 14), (4, 15), (4, 16), (4, 17),
    (5, 3), (5, 6), (5, 7), (5, 15), (5, 16), (5, 17),
    (6, 19),
    (7, 3),
    (8, 2), (8, 3), (8, 4), (8, 19),
    (9, 3), (9, 19), (9, 20), (9, 21), (9, 22),
    (10, 3), (10, 24),
    (11, 3), (11, 23),
    (12, 6), (12, 7), (12, 16);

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

-- ---------------------------------------------------------------------------------------------
-- The other indicators. Filters are comma-separated code lists (NULL or empty: no filter); only
-- the assets of the user's organizations, the shops of his maintenance shops and the parts of his
-- storerooms count. Percentages have two decimals.
-- ---------------------------------------------------------------------------------------------
CREATE FUNCTION KpiInList(p_List VARCHAR(4000), p_Value VARCHAR(255)) RETURNS BOOLEAN DETERMINISTIC
    RETURN p_List IS NULL OR TRIM(p_List) = '' OR FIND_IN_SET(p_Value, REPLACE(p_List, ' ', '')) > 0 //

CREATE FUNCTION KpiPercent(p_Part DECIMAL(18,4), p_Whole DECIMAL(18,4)) RETURNS DECIMAL(18,2) DETERMINISTIC
    RETURN CASE WHEN COALESCE(p_Whole, 0) = 0 THEN 0 ELSE CAST(ROUND(100 * p_Part / p_Whole, 2) AS DECIMAL(18,2)) END //

-- PM compliance: each PM done (asset.Pm_Hist) in the last p_TimeFrame days is on time unless one
-- of its cycles was done after its due point plus the allowance: p_OverDue days for a date cycle,
-- p_OverDuePer percent of the cycle length for a meter cycle.
CREATE PROCEDURE PmCompliancePerDone(IN p_TimeFrame INT, IN p_OverDue INT, IN p_OverDuePer INT, IN p_UserID INT)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpPmDone;
    CREATE TEMPORARY TABLE dashboard.tmpPmDone AS
    SELECT a.AssetID, a.AssetNumber, a.AssetOrganization, a.AssetDepartment, h.Pm,
           NOT EXISTS (SELECT 1 FROM asset.PmDateCycle_Hist dc
                        WHERE dc.Pm_HistID = h.Pm_HistID AND dc.NextDue IS NOT NULL
                          AND COALESCE(dc.DoneAt, h.PmCompletionDate) > dc.NextDue + INTERVAL COALESCE(p_OverDue, 0) DAY)
       AND NOT EXISTS (SELECT 1 FROM asset.PmMeterCycle_Hist mc
                        WHERE mc.Pm_HistID = h.Pm_HistID AND mc.NextDue IS NOT NULL
                          AND mc.DoneAt > mc.NextDue + mc.CycleLength * COALESCE(p_OverDuePer, 0) / 100) AS IsOnTime
      FROM asset.Pm_Hist h
      JOIN asset.Asset a ON a.AssetID = h.AssetID
     WHERE h.PmCompletionDate >= NOW() - INTERVAL COALESCE(p_TimeFrame, 30) DAY
       AND EXISTS (SELECT 1 FROM security.UserOrganization uo WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization);
END //

CREATE PROCEDURE PmCompliance(IN p_OverDue INT, IN p_OverDuePer INT, IN p_TimeFrame INT, IN p_ThresholdValue DECIMAL(18,2),
    IN p_UserID INT, IN p_Department VARCHAR(4000))
BEGIN
    CALL dashboard.PmCompliancePerDone(p_TimeFrame, p_OverDue, p_OverDuePer, p_UserID);
    SELECT g.Department, g.DepartmentDesc, g.PmCompliancePercentage
      FROM (SELECT t.AssetDepartment AS Department, MAX(COALESCE(dp.DepartmentDesc, t.AssetDepartment)) AS DepartmentDesc,
                   dashboard.KpiPercent(SUM(t.IsOnTime), COUNT(*)) AS PmCompliancePercentage
              FROM dashboard.tmpPmDone t
              LEFT JOIN faster.TLDepartment dp ON dp.Department = t.AssetDepartment
             WHERE dashboard.KpiInList(p_Department, t.AssetDepartment)
             GROUP BY t.AssetDepartment) g
     WHERE p_ThresholdValue IS NULL OR g.PmCompliancePercentage < p_ThresholdValue
     ORDER BY g.Department;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpPmDone;
END //

-- One department's compliance per PM.
CREATE PROCEDURE PmComplianceDetails(IN p_TimeFrame INT, IN p_ThresholdValue DECIMAL(18,2), IN p_OverDue INT, IN p_OverDuePer INT,
    IN p_Department VARCHAR(10), IN p_UserID INT)
BEGIN
    CALL dashboard.PmCompliancePerDone(p_TimeFrame, p_OverDue, p_OverDuePer, p_UserID);
    SELECT g.Pm, g.PmDesc, g.PmCompliancePercentage
      FROM (SELECT t.Pm, CONCAT('PM ', t.Pm) AS PmDesc, dashboard.KpiPercent(SUM(t.IsOnTime), COUNT(*)) AS PmCompliancePercentage
              FROM dashboard.tmpPmDone t
             WHERE t.AssetDepartment = p_Department
             GROUP BY t.Pm) g
     WHERE p_ThresholdValue IS NULL OR g.PmCompliancePercentage < p_ThresholdValue
     ORDER BY g.Pm;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpPmDone;
END //

-- One department's and PM's compliance per asset.
CREATE PROCEDURE AssetPmComplianceDetails(IN p_Pm VARCHAR(1), IN p_Department VARCHAR(10), IN p_OverDue INT, IN p_OverDuePer INT,
    IN p_TimeFrame INT, IN p_UserID INT)
BEGIN
    CALL dashboard.PmCompliancePerDone(p_TimeFrame, p_OverDue, p_OverDuePer, p_UserID);
    SELECT t.AssetID, t.AssetNumber, MAX(COALESCE(o.OrganizationDesc, t.AssetOrganization)) AS OrganizationDesc,
           t.AssetOrganization AS Organization, dashboard.KpiPercent(SUM(t.IsOnTime), COUNT(*)) AS PmCompliancePercentage
      FROM dashboard.tmpPmDone t
      LEFT JOIN faster.TLOrganization o ON o.Organization = t.AssetOrganization
     WHERE t.Pm = p_Pm AND t.AssetDepartment = p_Department
     GROUP BY t.AssetID, t.AssetNumber, t.AssetOrganization
     ORDER BY t.AssetNumber;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpPmDone;
END //

-- Cost per meter: each asset's lifetime cost (the asset.History columns named in
-- p_CostTypeSelector, e.g. 'LaborCost,PartCost'; by default labor, part, sublet, other and fuel)
-- over the distance its meter of type p_MeterTypeID (default 1) ran since acquisition.
CREATE PROCEDURE CostPerMeterPerAsset(IN p_CostTypeSelector VARCHAR(4000), IN p_MeterTypeID INT, IN p_UserID INT,
    IN p_ClassCodes VARCHAR(4000), IN p_Organizations VARCHAR(4000), IN p_Departments VARCHAR(4000), IN p_AssetStatus VARCHAR(4000))
BEGIN
    DECLARE v_Types VARCHAR(4000) DEFAULT COALESCE(NULLIF(TRIM(p_CostTypeSelector), ''), 'LaborCost,PartCost,SubletCost,OtherCost,FuelCost');
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpCostPerMeter;
    CREATE TEMPORARY TABLE dashboard.tmpCostPerMeter AS
    SELECT a.AssetID, a.AssetNumber, a.Class, a.AssetOrganization,
           COALESCE((SELECT SUM(
                  IF(dashboard.KpiInList(v_Types, 'AccidentCost'), h.AccidentCost, 0) + IF(dashboard.KpiInList(v_Types, 'CapitalCost'), h.CapitalCost, 0)
                + IF(dashboard.KpiInList(v_Types, 'FuelCost'), h.FuelCost, 0) + IF(dashboard.KpiInList(v_Types, 'MaintenanceCost'), h.MaintenanceCost, 0)
                + IF(dashboard.KpiInList(v_Types, 'RepairCost'), h.RepairCost, 0) + IF(dashboard.KpiInList(v_Types, 'LaborCost'), h.LaborCost, 0)
                + IF(dashboard.KpiInList(v_Types, 'OtherCost'), h.OtherCost, 0) + IF(dashboard.KpiInList(v_Types, 'PartCost'), h.PartCost, 0)
                + IF(dashboard.KpiInList(v_Types, 'SubletCost'), h.SubletCost, 0) + IF(dashboard.KpiInList(v_Types, 'WarrantyCost'), h.WarrantyCost, 0))
                FROM asset.History h WHERE h.AssetID = a.AssetID), 0) AS Cost,
           GREATEST(0, COALESCE((SELECT MAX(mt.Reading) FROM asset.MeterTransaction mt
                                  WHERE mt.MeterID = m.MeterID AND mt.IsValid = 1 AND mt.IsActive = 1), m.ActualReading) - m.AcquireReading) AS Distance
      FROM asset.Asset a
      JOIN asset.Meter m ON m.AssetID = a.AssetID AND m.MeterTypeID = COALESCE(NULLIF(p_MeterTypeID, 0), 1)
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND EXISTS (SELECT 1 FROM security.UserOrganization uo WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization)
       AND dashboard.KpiInList(p_ClassCodes, a.Class) AND dashboard.KpiInList(p_Organizations, a.AssetOrganization)
       AND dashboard.KpiInList(p_Departments, a.AssetDepartment) AND dashboard.KpiInList(p_AssetStatus, a.AssetStatus);
END //

CREATE PROCEDURE CostPerMeter(IN p_CostTypeSelector VARCHAR(4000), IN p_UserID INT, IN p_MeterTypeID INT, IN p_ClassCodes VARCHAR(4000),
    IN p_Organizations VARCHAR(4000), IN p_Departments VARCHAR(4000), IN p_AssetStatus VARCHAR(4000))
BEGIN
    CALL dashboard.CostPerMeterPerAsset(p_CostTypeSelector, p_MeterTypeID, p_UserID, p_ClassCodes, p_Organizations, p_Departments, p_AssetStatus);
    SELECT t.Class, MAX(COALESCE(c.ClassDesc, t.Class)) AS ClassDesc,
           CAST(CASE WHEN SUM(t.Distance) = 0 THEN 0 ELSE ROUND(SUM(t.Cost) / SUM(t.Distance), 4) END AS DECIMAL(18,4)) AS VehicleCost
      FROM dashboard.tmpCostPerMeter t
      LEFT JOIN faster.TLClass c ON c.Class = t.Class
     GROUP BY t.Class
     ORDER BY t.Class;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpCostPerMeter;
END //

CREATE PROCEDURE CostPerMeterDetails(IN p_CostTypeSelector VARCHAR(4000), IN p_Class VARCHAR(10), IN p_MeterTypeID INT, IN p_UserID INT,
    IN p_Organizations VARCHAR(4000), IN p_Departments VARCHAR(4000), IN p_AssetStatus VARCHAR(4000))
BEGIN
    CALL dashboard.CostPerMeterPerAsset(p_CostTypeSelector, p_MeterTypeID, p_UserID, NULL, p_Organizations, p_Departments, p_AssetStatus);
    SELECT t.AssetID, t.AssetNumber, t.AssetOrganization, COALESCE(o.OrganizationDesc, t.AssetOrganization) AS AssetOrganizationDesc,
           CAST(CASE WHEN t.Distance = 0 THEN 0 ELSE ROUND(t.Cost / t.Distance, 4) END AS DECIMAL(18,4)) AS VehicleCost
      FROM dashboard.tmpCostPerMeter t
      LEFT JOIN faster.TLOrganization o ON o.Organization = t.AssetOrganization
     WHERE t.Class = p_Class
     ORDER BY t.AssetNumber;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpCostPerMeter;
END //

-- Utilization: how far each asset's meter of type p_MeterTypeID (default 1) ran in the last
-- p_TimeFrame days (its last reading less the one before the period, or its first in it).
CREATE PROCEDURE UtilizationPerAsset(IN p_ClassCodes VARCHAR(4000), IN p_Orgnizations VARCHAR(4000), IN p_Departments VARCHAR(4000),
    IN p_TimeFrame INT, IN p_UserID INT, IN p_AssetStatus VARCHAR(4000), IN p_MeterTypeID INT)
BEGIN
    DECLARE v_From DATETIME DEFAULT NOW() - INTERVAL COALESCE(p_TimeFrame, 30) DAY;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpUtilization;
    CREATE TEMPORARY TABLE dashboard.tmpUtilization AS
    SELECT a.AssetID, a.AssetNumber, a.Class, a.AssetOrganization,
           GREATEST(0, COALESCE((SELECT MAX(mt.Reading) FROM asset.MeterTransaction mt
                                  WHERE mt.MeterID = m.MeterID AND mt.IsValid = 1 AND mt.IsActive = 1 AND mt.TransactionDate >= v_From)
                      - COALESCE((SELECT MAX(mt.Reading) FROM asset.MeterTransaction mt
                                   WHERE mt.MeterID = m.MeterID AND mt.IsValid = 1 AND mt.IsActive = 1 AND mt.TransactionDate < v_From),
                                 (SELECT MIN(mt.Reading) FROM asset.MeterTransaction mt
                                   WHERE mt.MeterID = m.MeterID AND mt.IsValid = 1 AND mt.IsActive = 1 AND mt.TransactionDate >= v_From)), 0)) AS Utilization
      FROM asset.Asset a
      JOIN asset.Meter m ON m.AssetID = a.AssetID AND m.MeterTypeID = COALESCE(NULLIF(p_MeterTypeID, 0), 1)
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND EXISTS (SELECT 1 FROM security.UserOrganization uo WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization)
       AND dashboard.KpiInList(p_ClassCodes, a.Class) AND dashboard.KpiInList(p_Orgnizations, a.AssetOrganization)
       AND dashboard.KpiInList(p_Departments, a.AssetDepartment) AND dashboard.KpiInList(p_AssetStatus, a.AssetStatus);
END //

CREATE PROCEDURE Utilization(IN p_ClassCodes VARCHAR(4000), IN p_Orgnizations VARCHAR(4000), IN p_Departments VARCHAR(4000),
    IN p_TimeFrame INT, IN p_UserID INT, IN p_AssetStatus VARCHAR(4000), IN p_MeterTypeID INT)
BEGIN
    CALL dashboard.UtilizationPerAsset(p_ClassCodes, p_Orgnizations, p_Departments, p_TimeFrame, p_UserID, p_AssetStatus, p_MeterTypeID);
    SELECT t.Class, MAX(COALESCE(c.ClassDesc, t.Class)) AS ClassDesc, CAST(ROUND(AVG(t.Utilization), 2) AS DECIMAL(18,2)) AS Utilization
      FROM dashboard.tmpUtilization t
      LEFT JOIN faster.TLClass c ON c.Class = t.Class
     GROUP BY t.Class
     ORDER BY t.Class;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpUtilization;
END //

CREATE PROCEDURE UtilizationDetails(IN p_ClassID VARCHAR(10), IN p_Orgnizations VARCHAR(4000), IN p_Departments VARCHAR(4000),
    IN p_TimeFrame INT, IN p_UserID INT, IN p_AssetStatus VARCHAR(4000), IN p_MeterTypeID INT)
BEGIN
    CALL dashboard.UtilizationPerAsset(p_ClassID, p_Orgnizations, p_Departments, p_TimeFrame, p_UserID, p_AssetStatus, p_MeterTypeID);
    SELECT t.AssetID, t.AssetNumber, CAST(t.Utilization AS SIGNED) AS Utilization, t.AssetOrganization AS Organization
      FROM dashboard.tmpUtilization t
     WHERE t.Class = p_ClassID
     ORDER BY t.AssetNumber;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpUtilization;
END //

-- Average age of assets in years since they went into service (or were entered), per
-- organization, per class of one organization, and per asset of one class and organization.
CREATE FUNCTION KpiAssetAge(p_InServiceDate DATETIME, p_CreatedDate DATETIME) RETURNS DECIMAL(18,2) NOT DETERMINISTIC
    RETURN CAST(ROUND(GREATEST(0, DATEDIFF(NOW(), COALESCE(p_InServiceDate, p_CreatedDate))) / 365.25, 2) AS DECIMAL(18,2)) //

CREATE PROCEDURE AverageAgeOfAsset(IN p_AssetClasses VARCHAR(4000), IN p_AssetOrganizations VARCHAR(4000), IN p_AssetStatus VARCHAR(4000), IN p_UserID INT)
BEGIN
    SELECT a.AssetOrganization, MAX(COALESCE(o.OrganizationDesc, a.AssetOrganization)) AS OrganizationDesc,
           CAST(ROUND(AVG(dashboard.KpiAssetAge(a.InServiceDate, a.CreatedDate)), 2) AS DECIMAL(18,2)) AS AverageOfAgeOfAssets
      FROM asset.Asset a
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND EXISTS (SELECT 1 FROM security.UserOrganization uo WHERE uo.UserID = p_UserID AND uo.Organization = a.AssetOrganization)
       AND dashboard.KpiInList(p_AssetClasses, a.Class) AND dashboard.KpiInList(p_AssetOrganizations, a.AssetOrganization)
       AND dashboard.KpiInList(p_AssetStatus, a.AssetStatus)
     GROUP BY a.AssetOrganization
     ORDER BY a.AssetOrganization;
END //

CREATE PROCEDURE AverageAgeOfAssetClassWise(IN p_AssetClasses VARCHAR(4000), IN p_AssetOrganization VARCHAR(50), IN p_AssetStatus VARCHAR(4000))
BEGIN
    SELECT a.Class, MAX(COALESCE(c.ClassDesc, a.Class)) AS ClassDesc,
           CAST(ROUND(AVG(dashboard.KpiAssetAge(a.InServiceDate, a.CreatedDate)), 2) AS DECIMAL(18,2)) AS AverageOfAgeOfAssets
      FROM asset.Asset a
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0 AND a.AssetOrganization = p_AssetOrganization
       AND dashboard.KpiInList(p_AssetClasses, a.Class) AND dashboard.KpiInList(p_AssetStatus, a.AssetStatus)
     GROUP BY a.Class
     ORDER BY a.Class;
END //

CREATE PROCEDURE AverageAgeOfAssetClassWiseDetails(IN p_AssetOrganization VARCHAR(50), IN p_AssetClass VARCHAR(10), IN p_AssetStatus VARCHAR(4000))
BEGIN
    SELECT a.AssetID, a.AssetNumber, dashboard.KpiAssetAge(a.InServiceDate, a.CreatedDate) AS AgeOfAsset
      FROM asset.Asset a
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0 AND a.AssetOrganization = p_AssetOrganization AND a.Class = p_AssetClass
       AND dashboard.KpiInList(p_AssetStatus, a.AssetStatus)
     ORDER BY a.AssetNumber;
END //

-- Open work orders (not finished or closed) of the user's shops, by status.
CREATE PROCEDURE OpenWorkOrderByStatus(IN p_MaintShops VARCHAR(4000), IN p_UserID INT)
BEGIN
    SELECT w.Status, MAX(COALESCE(s.StatusDesc, w.Status)) AS StatusDesc,
           dashboard.KpiPercent(COUNT(*), (SELECT COUNT(*) FROM maint.WorkOrder w2
                                             JOIN maint.Document d2 ON d2.DocumentID = w2.DocumentID
                                             JOIN faster.TLMaintShop ms2 ON ms2.MaintShopID = d2.MaintShopID
                                            WHERE d2.IsObsolete = 0 AND w2.Status NOT IN ('F', 'C')
                                              AND EXISTS (SELECT 1 FROM security.UserMaintShop um WHERE um.UserID = p_UserID AND um.MaintShop = ms2.MaintShop)
                                              AND dashboard.KpiInList(p_MaintShops, ms2.MaintShop))) AS StatusPercentage
      FROM maint.WorkOrder w
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
      JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
      LEFT JOIN faster.TLWorkOrderStatus s ON s.Status = w.Status
     WHERE d.IsObsolete = 0 AND w.Status NOT IN ('F', 'C')
       AND EXISTS (SELECT 1 FROM security.UserMaintShop um WHERE um.UserID = p_UserID AND um.MaintShop = ms.MaintShop)
       AND dashboard.KpiInList(p_MaintShops, ms.MaintShop)
     GROUP BY w.Status
     ORDER BY w.Status;
END //

CREATE PROCEDURE OpenWorkOrderByStatusDetails(IN p_MaintShops VARCHAR(4000), IN p_Status VARCHAR(10), IN p_UserID INT)
BEGIN
    SELECT w.DocumentID AS WONumber, a.AssetID, a.AssetNumber
      FROM maint.WorkOrder w
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
      JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
      JOIN asset.Asset a ON a.AssetID = w.AssetID
     WHERE d.IsObsolete = 0 AND w.Status = p_Status
       AND EXISTS (SELECT 1 FROM security.UserMaintShop um WHERE um.UserID = p_UserID AND um.MaintShop = ms.MaintShop)
       AND dashboard.KpiInList(p_MaintShops, ms.MaintShop)
     ORDER BY w.DocumentID;
END //

-- Shop turnaround: the work orders of the user's shops that went out in the last p_TimeFrame days,
-- by hours from in to out: under 24, 24 to 48, 48 and more.
CREATE PROCEDURE ShopTurnAroundPerWorkOrder(IN p_TimeFrame INT, IN p_UserID INT, IN p_AssetOrganization VARCHAR(4000), IN p_AssetStatus VARCHAR(4000))
BEGIN
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpTurnAround;
    CREATE TEMPORARY TABLE dashboard.tmpTurnAround AS
    SELECT w.DocumentID, a.AssetID, a.AssetNumber, ms.MaintShop, ms.MaintShopDesc,
           TIMESTAMPDIFF(SECOND, d.InDate, w.OutDate) / 3600 AS Hours
      FROM maint.WorkOrder w
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
      JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
      JOIN asset.Asset a ON a.AssetID = w.AssetID
     WHERE d.IsObsolete = 0 AND w.OutDate >= NOW() - INTERVAL COALESCE(p_TimeFrame, 30) DAY
       AND EXISTS (SELECT 1 FROM security.UserMaintShop um WHERE um.UserID = p_UserID AND um.MaintShop = ms.MaintShop)
       AND dashboard.KpiInList(p_AssetOrganization, a.AssetOrganization) AND dashboard.KpiInList(p_AssetStatus, a.AssetStatus);
END //

CREATE PROCEDURE ShopTurnAround(IN p_TimeFrame INT, IN p_ThresholdForTimeFrame1 DECIMAL(18,2), IN p_ThresholdForTimeFrame2 DECIMAL(18,2),
    IN p_ThresholdForTimeFrame3 DECIMAL(18,2), IN p_UserID INT, IN p_AssetOrganization VARCHAR(4000), IN p_AssetStatus VARCHAR(4000))
BEGIN
    CALL dashboard.ShopTurnAroundPerWorkOrder(p_TimeFrame, p_UserID, p_AssetOrganization, p_AssetStatus);
    SELECT g.MaintShop, g.MaintShopDesc, g.PercentageWorkOrdersInTimeFrame1, g.PercentageWorkOrdersInTimeFrame2, g.PercentageWorkOrdersInTimeFrame3
      FROM (SELECT t.MaintShop, MAX(t.MaintShopDesc) AS MaintShopDesc,
                   dashboard.KpiPercent(SUM(t.Hours < 24), COUNT(*)) AS PercentageWorkOrdersInTimeFrame1,
                   dashboard.KpiPercent(SUM(t.Hours >= 24 AND t.Hours < 48), COUNT(*)) AS PercentageWorkOrdersInTimeFrame2,
                   dashboard.KpiPercent(SUM(t.Hours >= 48), COUNT(*)) AS PercentageWorkOrdersInTimeFrame3
              FROM dashboard.tmpTurnAround t
             GROUP BY t.MaintShop) g
     WHERE p_ThresholdForTimeFrame1 IS NULL
        OR g.PercentageWorkOrdersInTimeFrame1 < p_ThresholdForTimeFrame1
        OR g.PercentageWorkOrdersInTimeFrame2 < COALESCE(p_ThresholdForTimeFrame2, 0)
        OR g.PercentageWorkOrdersInTimeFrame3 < COALESCE(p_ThresholdForTimeFrame3, 0)
     ORDER BY g.MaintShop;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpTurnAround;
END //

-- The work orders of one shop whose turnaround is from p_TimeFrameStartHours up to (not
-- including) p_TimeFrameEndHours; no end hour: no upper bound.
CREATE PROCEDURE ShopTurnAroundDetails(IN p_MaintShop VARCHAR(50), IN p_TimeFrameStartHours INT, IN p_TimeFrameEndHours INT, IN p_TimeFrame INT,
    IN p_AssetOrganization VARCHAR(4000), IN p_AssetStatus VARCHAR(4000), IN p_UserID INT)
BEGIN
    CALL dashboard.ShopTurnAroundPerWorkOrder(p_TimeFrame, p_UserID, p_AssetOrganization, p_AssetStatus);
    SELECT t.DocumentID, t.AssetID, t.AssetNumber
      FROM dashboard.tmpTurnAround t
     WHERE t.MaintShop = p_MaintShop AND t.Hours >= COALESCE(p_TimeFrameStartHours, 0)
       AND (p_TimeFrameEndHours IS NULL OR t.Hours < p_TimeFrameEndHours)
     ORDER BY t.DocumentID;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpTurnAround;
END //

-- Technician productivity: direct hours (labor on work order repairs) and indirect hours (labor
-- on indirect repairs) of the last p_TimeFrame days, as shares of all hours.
CREATE PROCEDURE TechnicianHours(IN p_TimeFrame INT)
BEGIN
    DECLARE v_From DATETIME DEFAULT NOW() - INTERVAL COALESCE(p_TimeFrame, 30) DAY;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpTechnicianHours;
    CREATE TEMPORARY TABLE dashboard.tmpTechnicianHours AS
    SELECT l.TechnicianID, l.MaintShopID, 1 AS IsDirect, l.Hours + l.OvertimeHours AS Hours
      FROM maint.Labor l WHERE l.IsObsolete = 0 AND l.TransactionDate >= v_From
    UNION ALL
    SELECT i.TechnicianID, i.MaintShopID, 0, i.Hours + i.OvertimeHours
      FROM maint.IndirectLabor i WHERE i.IsObsolete = 0 AND i.TransactionDate >= v_From;
END //

CREATE PROCEDURE TechnicianProductivity(IN p_UserID INT, IN p_TimeFrame INT)
BEGIN
    CALL dashboard.TechnicianHours(p_TimeFrame);
    SELECT ms.MaintShop AS Maintshop, MAX(ms.MaintShopDesc) AS MaintshopDesc,
           dashboard.KpiPercent(SUM(IF(t.IsDirect = 1, t.Hours, 0)), SUM(t.Hours)) AS DirectPercentage,
           dashboard.KpiPercent(SUM(IF(t.IsDirect = 0, t.Hours, 0)), SUM(t.Hours)) AS IndirectPercentage
      FROM dashboard.tmpTechnicianHours t
      JOIN faster.TLMaintShop ms ON ms.MaintShopID = t.MaintShopID
     WHERE EXISTS (SELECT 1 FROM security.UserMaintShop um WHERE um.UserID = p_UserID AND um.MaintShop = ms.MaintShop)
     GROUP BY ms.MaintShop
     ORDER BY ms.MaintShop;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpTechnicianHours;
END //

-- One shop's technicians, each with the share of his hours that were direct (or indirect).
CREATE PROCEDURE TechnicianProductivityDetails(IN p_MaintShop VARCHAR(50), IN p_IsDirect BOOLEAN, IN p_TimeFrame INT, IN p_UserID INT)
BEGIN
    CALL dashboard.TechnicianHours(p_TimeFrame);
    SELECT CONCAT(p.LastName, ', ', p.FirstName) AS Technician,
           dashboard.KpiPercent(SUM(IF(t.IsDirect = COALESCE(p_IsDirect, 1), t.Hours, 0)), SUM(t.Hours)) AS Productivity
      FROM dashboard.tmpTechnicianHours t
      JOIN faster.TLMaintShop ms ON ms.MaintShopID = t.MaintShopID
      JOIN faster.TLTechnician tt ON tt.TechnicianID = t.TechnicianID
      JOIN faster.Person p ON p.PersonID = tt.PersonID
     WHERE ms.MaintShop = p_MaintShop
       AND EXISTS (SELECT 1 FROM security.UserMaintShop um WHERE um.UserID = p_UserID AND um.MaintShop = ms.MaintShop)
     GROUP BY t.TechnicianID, p.LastName, p.FirstName
     ORDER BY 1;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpTechnicianHours;
END //

-- All shops' direct and indirect shares (no user scope, as the code sends none).
CREATE PROCEDURE TotalProductivity(IN p_timeframe INT)
BEGIN
    CALL dashboard.TechnicianHours(p_timeframe);
    SELECT 'Direct' AS LaborType, dashboard.KpiPercent(SUM(IF(t.IsDirect = 1, t.Hours, 0)), SUM(t.Hours)) AS Percentage
      FROM dashboard.tmpTechnicianHours t
    UNION ALL
    SELECT 'Indirect', dashboard.KpiPercent(SUM(IF(t.IsDirect = 0, t.Hours, 0)), SUM(t.Hours))
      FROM dashboard.tmpTechnicianHours t;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpTechnicianHours;
END //

-- Scheduled and non-scheduled repairs: the repairs of work orders of the user's shops that came in
-- during the last p_TimeFrame days; scheduled = repair schedule 'Scheduled'.
CREATE PROCEDURE RepairsInTimeFrame(IN p_TimeFrame INT, IN p_UserID INT, IN p_MaintShops VARCHAR(4000))
BEGIN
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpRepairs;
    CREATE TEMPORARY TABLE dashboard.tmpRepairs AS
    SELECT r.RepairID, d.DocumentID, a.AssetID, a.AssetNumber, d.InDate, ms.MaintShop, ms.MaintShopDesc,
           COALESCE(rs.Schedule = 'Scheduled', 0) AS IsScheduled, gca.RepairGroupComponentID,
           rg.`Group` AS RepairGroupCode, rc.Component AS RepairComponentCode,
           CONCAT_WS('-', rg.`Group`, rc.Component, ra.Action) AS RepairCode
      FROM maint.Repair r
      JOIN maint.Document d ON d.DocumentID = r.DocumentID
      JOIN maint.WorkOrder w ON w.DocumentID = d.DocumentID
      JOIN asset.Asset a ON a.AssetID = w.AssetID
      JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
      LEFT JOIN faster.TLRepairSchedule rs ON rs.RepairScheduleID = r.RepairScheduleID
      LEFT JOIN faster.TLRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = r.RepairGroupComponentActionID
      LEFT JOIN faster.TLRepairGroupComponent gc ON gc.RepairGroupComponentID = gca.RepairGroupComponentID
      LEFT JOIN faster.TLRepairGroup rg ON rg.RepairGroupID = gc.RepairGroupID
      LEFT JOIN faster.TLRepairComponent rc ON rc.RepairComponentID = gc.RepairComponentID
      LEFT JOIN faster.TLRepairAction ra ON ra.RepairActionID = gca.RepairActionID
     WHERE d.IsObsolete = 0 AND d.InDate >= NOW() - INTERVAL COALESCE(p_TimeFrame, 30) DAY
       AND EXISTS (SELECT 1 FROM security.UserMaintShop um WHERE um.UserID = p_UserID AND um.MaintShop = ms.MaintShop)
       AND dashboard.KpiInList(p_MaintShops, ms.MaintShop);
END //

CREATE PROCEDURE ScheduledNonscheduledRepairs(IN p_UserID INT, IN p_TimeFrame INT, IN p_ThresholdValue DECIMAL(18,2), IN p_MaintShops VARCHAR(4000))
BEGIN
    CALL dashboard.RepairsInTimeFrame(p_TimeFrame, p_UserID, p_MaintShops);
    SELECT g.ScheduledPercentage, g.NonScheduledPercentage
      FROM (SELECT dashboard.KpiPercent(SUM(t.IsScheduled), COUNT(*)) AS ScheduledPercentage,
                   dashboard.KpiPercent(SUM(1 - t.IsScheduled), COUNT(*)) AS NonScheduledPercentage
              FROM dashboard.tmpRepairs t HAVING COUNT(*) > 0) g
     WHERE p_ThresholdValue IS NULL OR g.ScheduledPercentage < p_ThresholdValue;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpRepairs;
END //

CREATE PROCEDURE ScheduledNonscheduledRepairsDetails(IN p_TimeFrame INT, IN p_ThresholdValue DECIMAL(18,2), IN p_UserID INT, IN p_MaintShops VARCHAR(4000))
BEGIN
    CALL dashboard.RepairsInTimeFrame(p_TimeFrame, p_UserID, p_MaintShops);
    SELECT g.MaintShop, g.MaintShopDesc, g.ScheduledPercentage, g.NonScheduledPercentage
      FROM (SELECT t.MaintShop, MAX(t.MaintShopDesc) AS MaintShopDesc,
                   dashboard.KpiPercent(SUM(t.IsScheduled), COUNT(*)) AS ScheduledPercentage,
                   dashboard.KpiPercent(SUM(1 - t.IsScheduled), COUNT(*)) AS NonScheduledPercentage
              FROM dashboard.tmpRepairs t GROUP BY t.MaintShop) g
     WHERE p_ThresholdValue IS NULL OR g.ScheduledPercentage < p_ThresholdValue
     ORDER BY g.MaintShop;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpRepairs;
END //

CREATE PROCEDURE ScheduledRepairsDetails(IN p_MaintShop VARCHAR(50), IN p_TimeFrame INT, IN p_UserID INT)
BEGIN
    CALL dashboard.RepairsInTimeFrame(p_TimeFrame, p_UserID, p_MaintShop);
    SELECT t.AssetNumber, t.DocumentID, t.RepairCode FROM dashboard.tmpRepairs t WHERE t.IsScheduled = 1 ORDER BY t.DocumentID, t.RepairID;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpRepairs;
END //

CREATE PROCEDURE NonScheduledRepairsDetails(IN p_MaintShop VARCHAR(50), IN p_TimeFrame INT, IN p_UserID INT)
BEGIN
    CALL dashboard.RepairsInTimeFrame(p_TimeFrame, p_UserID, p_MaintShop);
    SELECT t.AssetNumber, t.DocumentID, t.RepairCode FROM dashboard.tmpRepairs t WHERE t.IsScheduled = 0 ORDER BY t.DocumentID, t.RepairID;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpRepairs;
END //

-- Comeback repairs: a repair of the last p_TimeFrame days is a comeback when the same asset had a
-- repair of the same group and component on an earlier work order that came in at most
-- p_TimeFrame days before it; counted against the shop of that earlier work order.
CREATE PROCEDURE ComeBackRepairsFound(IN p_TimeFrame INT, IN p_UserID INT, IN p_RepairGroupCode VARCHAR(4000), IN p_RepairComponentCode VARCHAR(4000))
BEGIN
    CALL dashboard.RepairsInTimeFrame(2 * COALESCE(p_TimeFrame, 30), p_UserID, NULL);
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpRepairs2;
    CREATE TEMPORARY TABLE dashboard.tmpRepairs2 AS SELECT * FROM dashboard.tmpRepairs;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpComebacks;
    CREATE TEMPORARY TABLE dashboard.tmpComebacks AS
    SELECT o.MaintShop, o.MaintShopDesc, o.AssetID, o.AssetNumber, o.DocumentID AS OriginalWorkOrder,
           CONCAT_WS('-', o.RepairGroupCode, o.RepairComponentCode) AS RepairGroupComponentCode, c.DocumentID AS ComebackWorkOrder
      FROM dashboard.tmpRepairs o
      JOIN dashboard.tmpRepairs2 c ON c.AssetID = o.AssetID AND c.RepairGroupComponentID = o.RepairGroupComponentID
                                  AND c.DocumentID <> o.DocumentID AND c.InDate > o.InDate
                                  AND c.InDate <= o.InDate + INTERVAL COALESCE(p_TimeFrame, 30) DAY
                                  AND c.InDate >= NOW() - INTERVAL COALESCE(p_TimeFrame, 30) DAY
     WHERE dashboard.KpiInList(p_RepairGroupCode, o.RepairGroupCode) AND dashboard.KpiInList(p_RepairComponentCode, o.RepairComponentCode);
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpRepairs;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpRepairs2;
END //

-- Shops with their number of comebacks; p_ShopWithoutCombacks also lists the user's shops that had
-- none.
CREATE PROCEDURE ComeBackRepairs(IN p_TimeFrame INT, IN p_ShopWithoutCombacks BOOLEAN, IN p_RepairGroupCode VARCHAR(4000),
    IN p_RepairComponentCode VARCHAR(4000), IN p_MaintShops VARCHAR(4000), IN p_UserID INT)
BEGIN
    CALL dashboard.ComeBackRepairsFound(p_TimeFrame, p_UserID, p_RepairGroupCode, p_RepairComponentCode);
    SELECT ms.MaintShop, ms.MaintShopDesc, CAST(COUNT(DISTINCT c.ComebackWorkOrder, c.OriginalWorkOrder, c.RepairGroupComponentCode) AS SIGNED) AS NoOfRepairs
      FROM faster.TLMaintShop ms
      LEFT JOIN dashboard.tmpComebacks c ON c.MaintShop = ms.MaintShop
     WHERE EXISTS (SELECT 1 FROM security.UserMaintShop um WHERE um.UserID = p_UserID AND um.MaintShop = ms.MaintShop)
       AND dashboard.KpiInList(p_MaintShops, ms.MaintShop)
     GROUP BY ms.MaintShop, ms.MaintShopDesc
    HAVING COALESCE(p_ShopWithoutCombacks, 0) = 1 OR COUNT(c.ComebackWorkOrder) > 0
     ORDER BY ms.MaintShop;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpComebacks;
END //

CREATE PROCEDURE ComeBackRepairsDetails(IN p_TimeFrame INT, IN p_RepairGroupCode VARCHAR(4000), IN p_RepairComponentCode VARCHAR(4000),
    IN p_MaintShop VARCHAR(50), IN p_UserID INT)
BEGIN
    CALL dashboard.ComeBackRepairsFound(p_TimeFrame, p_UserID, p_RepairGroupCode, p_RepairComponentCode);
    SELECT c.RepairGroupComponentCode, c.AssetID, c.AssetNumber, c.OriginalWorkOrder,
           GROUP_CONCAT(DISTINCT c.ComebackWorkOrder ORDER BY c.ComebackWorkOrder SEPARATOR ', ') AS ComebackWorkOrder
      FROM dashboard.tmpComebacks c
     WHERE c.MaintShop = p_MaintShop
     GROUP BY c.RepairGroupComponentCode, c.AssetID, c.AssetNumber, c.OriginalWorkOrder
     ORDER BY c.OriginalWorkOrder;
    DROP TEMPORARY TABLE IF EXISTS dashboard.tmpComebacks;
END //

-- Vendor compliance: purchase orders still on order (or partly received) more than p_timeframe
-- days after their delivery date.
CREATE PROCEDURE VendorCompliance(IN p_timeframe INT, IN p_Vendors VARCHAR(4000))
BEGIN
    SELECT v.VendorID, v.VendorName, CAST(COUNT(*) AS SIGNED) AS NoOfOrdersOverDue
      FROM inventory.`Order` o
      JOIN vendor.Vendors v ON v.VendorID = o.VendorID
     WHERE o.OrderDeliveryStatusID IN (1, 3) AND o.DeliveryDate < NOW() - INTERVAL COALESCE(p_timeframe, 0) DAY
       AND dashboard.KpiInList(p_Vendors, v.VendorCode)
     GROUP BY v.VendorID, v.VendorName
     ORDER BY v.VendorName;
END //

CREATE PROCEDURE VendorComplianceDetails(IN p_TimeFrame INT, IN p_VendorID INT)
BEGIN
    SELECT o.OrderID, CAST(DATEDIFF(NOW(), o.DeliveryDate) AS SIGNED) AS OutStandingDays
      FROM inventory.`Order` o
     WHERE o.VendorID = p_VendorID AND o.OrderDeliveryStatusID IN (1, 3)
       AND o.DeliveryDate < NOW() - INTERVAL COALESCE(p_TimeFrame, 0) DAY
     ORDER BY o.OrderID;
END //

CREATE PROCEDURE VendorComplianceCheck(IN p_timeframe INT, OUT p_IsCompliant BOOLEAN)
BEGIN
    SET p_IsCompliant = NOT EXISTS (SELECT 1 FROM inventory.`Order` o
                                     WHERE o.OrderDeliveryStatusID IN (1, 3) AND o.DeliveryDate < NOW() - INTERVAL COALESCE(p_timeframe, 0) DAY);
END //

-- Inventory turn: the cost of the parts issued from the user's storerooms in the last p_TimeFrame
-- days over the value of what they hold now.
CREATE PROCEDURE InventoryTurn(IN p_TimeFrame INT, IN p_Storeroom VARCHAR(4000), IN p_UserID INT)
BEGIN
    SELECT CAST(CASE WHEN COALESCE(SUM(IF(t.InOutStatus = 1, t.QtyLeft * t.UnitCost, 0)), 0) = 0 THEN 0
                     ELSE ROUND(SUM(IF(t.InOutStatus = 2 AND t.TransactionDate >= NOW() - INTERVAL COALESCE(p_TimeFrame, 30) DAY, t.Qty * t.UnitCost, 0))
                                / SUM(IF(t.InOutStatus = 1, t.QtyLeft * t.UnitCost, 0)), 2) END AS DECIMAL(18,2)) AS InventoryTurn
      FROM inventory.`Transaction` t
      JOIN inventory.Part p ON p.PartID = t.PartID
     WHERE EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = p.Storeroom)
       AND dashboard.KpiInList(p_Storeroom, p.Storeroom);
END //

DELIMITER ;
