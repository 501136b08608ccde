-- Asset searches (AssetSearchInfoList quick and part-list searches), the mass update list
-- (AssetMassUpdateInfoList by asset IDs) and AssetInfoList's year/make/model look-up. A search
-- answers the count of matches first and the first p_NumberOfRecordToDisplay rows by asset number
-- second; only assets of the user's organizations are found, never templates or incoming assets.

USE faster;

DELIMITER //

-- The quick search on one string across asset number, serial number and licence: equal values
-- (exact) or values holding the string (contains).
CREATE PROCEDURE AssetSearchGetAll(
    IN p_UserID INT, IN p_AssetNumber VARCHAR(20), IN p_SerialNumber VARCHAR(25), IN p_License VARCHAR(10),
    IN p_NumberOfRecordToDisplay INT, IN p_ExactMatch BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS AssetSearchMatch;
    CREATE TEMPORARY TABLE AssetSearchMatch AS
    SELECT a.AssetID, a.AssetNumber, a.AssetOrganization, o.OrganizationDesc, a.License, a.SerialNumber,
           a.ChassisSerialNumber, a.Year, mk.Make, md.Model, a.Class, c.ClassDesc, a.AssetShop, s.AssetShopDesc,
           a.AssetDepartment, d.DepartmentDesc
      FROM asset.Asset a
      JOIN security.UserOrganization uo ON uo.Organization = a.AssetOrganization AND uo.UserID = p_UserID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLAssetShop s ON s.AssetShop = a.AssetShop
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND (CASE WHEN p_ExactMatch
                 THEN a.AssetNumber = p_AssetNumber OR a.SerialNumber = p_SerialNumber OR a.License = p_License
                 ELSE a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%') OR a.SerialNumber LIKE CONCAT('%', p_SerialNumber, '%')
                      OR a.License LIKE CONCAT('%', p_License, '%') END);
    SELECT COUNT(*) AS NumberOfRecord FROM AssetSearchMatch;
    SELECT * FROM AssetSearchMatch ORDER BY AssetNumber LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE AssetSearchMatch;
END //

CREATE PROCEDURE AssetSearchExactGetAll(
    IN p_UserID INT, IN p_AssetNumber VARCHAR(20), IN p_SerialNumber VARCHAR(25), IN p_License VARCHAR(10),
    IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL faster.AssetSearchGetAll(p_UserID, p_AssetNumber, p_SerialNumber, p_License, p_NumberOfRecordToDisplay, 1);
END //

CREATE PROCEDURE AssetSearchContainsGetAll(
    IN p_UserID INT, IN p_AssetNumber VARCHAR(20), IN p_SerialNumber VARCHAR(25), IN p_License VARCHAR(10),
    IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL faster.AssetSearchGetAll(p_UserID, p_AssetNumber, p_SerialNumber, p_License, p_NumberOfRecordToDisplay, 0);
END //

-- The assets of a comma-separated ID list (all assets, templates and incoming ones left out, when
-- no list is given), by asset number.
CREATE PROCEDURE AssetMassUpdateGet(IN p_AssetIDList TEXT)
BEGIN
    SELECT a.AssetID, a.AssetNumber, a.AssetOrganization, COALESCE(o.OrganizationDesc, '') AS OrganizationDesc,
           a.AssetDepartment, COALESCE(d.DepartmentDesc, '') AS DepartmentDesc, COALESCE(s.AssetShopDesc, '') AS AssetShopDesc,
           a.Year, mk.Make, md.Model, a.Class, COALESCE(c.ClassDesc, '') AS ClassDesc, a.License, a.ChassisSerialNumber
      FROM asset.Asset a
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLDepartment d ON d.Department = a.AssetDepartment
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLAssetShop s ON s.AssetShop = a.AssetShop
     WHERE (p_AssetIDList IS NULL AND a.IsTemplate = 0 AND a.IsIncomingAsset = 0)
        OR FIND_IN_SET(a.AssetID, REPLACE(p_AssetIDList, ' ', '')) > 0
     ORDER BY a.AssetNumber;
END //

-- The year, make and model combinations of the assets of a comma-separated organization list (all
-- organizations when none is given) and status (any when none), templates and incoming assets
-- left out (AssetInfoList.GetInfoListByOrganizationList with its year/make/model flag).
CREATE PROCEDURE AssetYearMakeModelGet(IN p_AssetOrganizationList TEXT, IN p_AssetStatus VARCHAR(10))
BEGIN
    SELECT DISTINCT a.Year, a.MakeID, mk.Make, a.ModelID, md.Model
      FROM asset.Asset a
      JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      JOIN faster.TLModel md ON md.ModelID = a.ModelID
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND (COALESCE(p_AssetOrganizationList, '') = '' OR FIND_IN_SET(a.AssetOrganization, REPLACE(p_AssetOrganizationList, ' ', '')) > 0)
       AND (p_AssetStatus IS NULL OR a.AssetStatus = p_AssetStatus)
     ORDER BY a.Year, mk.Make, md.Model;
END //

DELIMITER ;

USE inventory;

DELIMITER //

-- Assets for a part list: of the given comma-separated organizations, by number (exact or
-- contains), class, year, make and model; count first, then the rows by asset number.
-- p_PartListID and p_IsFromTaskList are taken as the code sends them; no part-list table exists
-- here to narrow by them.
CREATE PROCEDURE PartListAssetSearchGet(
    IN p_AssetNumber VARCHAR(20), IN p_AssetOrganization TEXT, IN p_Class VARCHAR(10), IN p_Year SMALLINT,
    IN p_MakeID INT, IN p_ModelID INT, IN p_ExactMatchFlag BOOLEAN, IN p_IsFromTaskList BOOLEAN, IN p_PartListID INT,
    IN p_NumberOfRecordToDisplay INT)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS PartListAssetMatch;
    CREATE TEMPORARY TABLE PartListAssetMatch AS
    SELECT a.AssetID, a.AssetNumber, a.AssetOrganization, o.OrganizationDesc, a.Year, mk.Make, md.Model, a.Class,
           c.ClassDesc
      FROM asset.Asset a
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
     WHERE a.IsTemplate = 0 AND a.IsIncomingAsset = 0
       AND (COALESCE(p_AssetOrganization, '') = '' OR FIND_IN_SET(a.AssetOrganization, REPLACE(p_AssetOrganization, ' ', '')) > 0)
       AND (p_AssetNumber IS NULL OR (CASE WHEN p_ExactMatchFlag THEN a.AssetNumber = p_AssetNumber
                                          ELSE a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%') END))
       AND (p_Class IS NULL OR a.Class = p_Class)
       AND (p_Year IS NULL OR a.Year = p_Year)
       AND (p_MakeID IS NULL OR a.MakeID = p_MakeID)
       AND (p_ModelID IS NULL OR a.ModelID = p_ModelID);
    SELECT COUNT(*) AS NumberOfRecord FROM PartListAssetMatch;
    SELECT * FROM PartListAssetMatch ORDER BY AssetNumber LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE PartListAssetMatch;
END //

DELIMITER ;
