-- Maintenance lists and checks: active work orders by status and time in shop, an
-- asset's work orders, pending repair assets, the work order / repair / labor / part issue grids,
-- the costs of repairs, work orders and direct charges, and the existence checks asked before a
-- work order, repair, labor, sublet, pending repair or vendor is changed. The views and paging
-- they use are in 75_maintenance_more.sql. An open work order is one not finished or closed
-- (status F, C); an open repair one not complete, closed or obsolete (status 3, 5, 6, 8).

USE maint;

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Active work orders
-- ---------------------------------------------------------------------------------------------

-- Open work orders of the user's shops (or one shop), of a status (description or code), by time in shop
-- ('Under24': under 24 hours, 'Under48': 24 to 48, 'Over48': 48 or more; anything else: all).
CREATE PROCEDURE ActiveWorkOrderGet(
    IN p_UserID INT, IN p_MaintShopID INT, IN p_StatusDesc VARCHAR(60), IN p_HoursCriteria VARCHAR(50))
BEGIN
    DECLARE v_Hours VARCHAR(50) DEFAULT UPPER(REPLACE(COALESCE(p_HoursCriteria, ''), ' ', ''));
    SELECT w.AssetID, COALESCE(a.AssetNumber, '') AS AssetNumber, d.DocumentID, COALESCE(s.StatusDesc, w.Status) AS StatusDesc,
           w.Status, d.InDate, d.MaintShopID, TIMESTAMPDIFF(HOUR, d.InDate, UTC_TIMESTAMP()) AS HoursInProgress
      FROM maint.WorkOrder w
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
      JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
      LEFT JOIN asset.Asset a ON a.AssetID = w.AssetID
      LEFT JOIN faster.TLWorkOrderStatus s ON s.Status = w.Status
     WHERE d.IsObsolete = 0 AND w.Status NOT IN ('F', 'C')
       AND (p_UserID IS NULL OR ms.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID))
       AND (p_MaintShopID IS NULL OR d.MaintShopID = p_MaintShopID)
       AND (NULLIF(p_StatusDesc, '') IS NULL OR s.StatusDesc = p_StatusDesc OR w.Status = p_StatusDesc)
       AND CASE WHEN v_Hours LIKE '%OVER48%' THEN TIMESTAMPDIFF(HOUR, d.InDate, UTC_TIMESTAMP()) >= 48
                WHEN v_Hours LIKE '%48%' THEN TIMESTAMPDIFF(HOUR, d.InDate, UTC_TIMESTAMP()) BETWEEN 24 AND 47
                WHEN v_Hours LIKE '%24%' THEN TIMESTAMPDIFF(HOUR, d.InDate, UTC_TIMESTAMP()) < 24
                ELSE 1 END
     ORDER BY d.InDate, d.DocumentID;
END //

-- Open work orders of the user's shops (or one shop) by status, with how many have been in shop
-- under 24 hours, 24 to 48 hours, and 48 hours or more.
CREATE PROCEDURE CountActiveWorkOrderGet(IN p_UserID INT, IN p_MaintShopID INT)
BEGIN
    SELECT w.Status, MAX(COALESCE(s.StatusDesc, w.Status)) AS StatusDesc, COUNT(*) AS ActiveWorkOrderCount,
           SUM(TIMESTAMPDIFF(HOUR, d.InDate, UTC_TIMESTAMP()) < 24) AS Under24HoursInProgressCount,
           SUM(TIMESTAMPDIFF(HOUR, d.InDate, UTC_TIMESTAMP()) BETWEEN 24 AND 47) AS Under48HoursInProgressCount,
           SUM(TIMESTAMPDIFF(HOUR, d.InDate, UTC_TIMESTAMP()) >= 48) AS Over48HoursInProgressCount
      FROM maint.WorkOrder w
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
      JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
      LEFT JOIN faster.TLWorkOrderStatus s ON s.Status = w.Status
     WHERE d.IsObsolete = 0 AND w.Status NOT IN ('F', 'C')
       AND (p_UserID IS NULL OR ms.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID))
       AND (p_MaintShopID IS NULL OR d.MaintShopID = p_MaintShopID)
     GROUP BY w.Status
     ORDER BY w.Status;
END //

-- Open work orders of a shop, by asset number or license (holding the text), with the asset's
-- year, make, model and picture.
CREATE PROCEDURE AssetWorkOrderGet(IN p_MainShopID INT, IN p_AssetNumber VARCHAR(50), IN p_License VARCHAR(50))
BEGIN
    SELECT w.AssetID, d.InDate AS DateTimeIn, d.DocumentID AS DocumentNumber, w.PromiseDate AS PromisedDate,
           a.AssetNumber, a.License, COALESCE(mk.Make, '') AS Make, COALESCE(md.Model, '') AS Model, a.Year,
           COALESCE(ms.MaintShop, '') AS WorkOrderShop, a.AssetThumbnail
      FROM maint.WorkOrder w
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
      JOIN asset.Asset a ON a.AssetID = w.AssetID
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = d.MaintShopID
     WHERE d.IsObsolete = 0 AND w.Status NOT IN ('F', 'C')
       AND (p_MainShopID IS NULL OR d.MaintShopID = p_MainShopID)
       AND (NULLIF(p_AssetNumber, '') IS NULL OR a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%'))
       AND (NULLIF(p_License, '') IS NULL OR a.License LIKE CONCAT('%', p_License, '%'))
     ORDER BY d.InDate DESC, d.DocumentID DESC;
END //

-- Open work orders (the columns of maint.WorkOrderGet) a repair may be added to: of a shop, by
-- asset number or license (holding the text).
CREATE PROCEDURE WorkOrderForAddRepairGet(IN p_MainShopID INT, IN p_AssetNumber VARCHAR(50), IN p_License VARCHAR(50))
BEGIN
    SELECT v.*
      FROM maint.vWorkOrderDetail v
     WHERE v.IsObsolete = 0 AND v.Status NOT IN ('F', 'C')
       AND (p_MainShopID IS NULL OR v.MaintShopID = p_MainShopID)
       AND (NULLIF(p_AssetNumber, '') IS NULL OR v.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%'))
       AND (NULLIF(p_License, '') IS NULL OR v.License LIKE CONCAT('%', p_License, '%'))
     ORDER BY v.InDate DESC, v.DocumentID DESC;
END //

-- The asset's latest work order (the columns of maint.WorkOrderGet).
CREATE PROCEDURE LastWorkOrderByAssetIDGet(IN p_AssetID INT)
BEGIN
    SELECT v.*
      FROM maint.vWorkOrderDetail v
     WHERE v.AssetID = p_AssetID AND v.IsObsolete = 0
     ORDER BY v.InDate DESC, v.DocumentID DESC
     LIMIT 1;
END //

-- The status code of a work order.
CREATE PROCEDURE WorkOrderStatusGet(IN p_DocumentID INT)
BEGIN
    SELECT w.Status FROM maint.WorkOrder w WHERE w.DocumentID = p_DocumentID;
END //

-- The statuses a work order keeps downtime totals for.
CREATE PROCEDURE DowntimeStatusGet(IN p_DocumentID INT)
BEGIN
    SELECT ds.DowntimeStatusID, ds.DocumentID, ds.WorkOrderStatusID, COALESCE(s.Status, '') AS Status, s.StatusDesc
      FROM maint.DowntimeStatus ds
      LEFT JOIN faster.TLWorkOrderStatus s ON s.WorkOrderStatusID = ds.WorkOrderStatusID
     WHERE ds.DocumentID = p_DocumentID
     ORDER BY ds.DowntimeStatusID;
END //

-- The dates of everything booked on a document: labor (start and end), parts issued, sublets
-- (delivered and returned) and other costs.
CREATE PROCEDURE DocumentTransactionDateGet(IN p_DocumentID INT)
BEGIN
    SELECT l.TransactionDate AS LastTxnDate FROM maint.vLaborDetail l WHERE l.DocumentID = p_DocumentID AND l.IsObsolete = 0
    UNION ALL
    SELECT l.EndDateTime FROM maint.vLaborDetail l WHERE l.DocumentID = p_DocumentID AND l.IsObsolete = 0
    UNION ALL
    SELECT i.TransactionDate FROM maint.PartsIssue i WHERE i.DocumentID = p_DocumentID
    UNION ALL
    SELECT s.DeliveredDate FROM maint.Sublet s JOIN maint.Repair r ON r.RepairID = s.RepairID
     WHERE r.DocumentID = p_DocumentID AND s.IsObsolete = 0
    UNION ALL
    SELECT s.ReturnDate FROM maint.Sublet s JOIN maint.Repair r ON r.RepairID = s.RepairID
     WHERE r.DocumentID = p_DocumentID AND s.IsObsolete = 0 AND s.ReturnDate IS NOT NULL
    UNION ALL
    SELECT c.TransactionDate FROM maint.OtherCost c WHERE c.DocumentID = p_DocumentID AND c.IsObsolete = 0;
END //

-- An open work order with a sublet sent to the vendor.
CREATE PROCEDURE VendorOpenWorkOrderExists(IN p_VendorID INT)
BEGIN
    SELECT w.DocumentID
      FROM maint.Sublet s
      JOIN maint.Repair r ON r.RepairID = s.RepairID
      JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
     WHERE s.VenderID = p_VendorID AND s.IsObsolete = 0 AND d.IsObsolete = 0 AND w.Status NOT IN ('F', 'C')
     LIMIT 1;
END //

-- ---------------------------------------------------------------------------------------------
-- Pending repairs and the assets they wait on
-- ---------------------------------------------------------------------------------------------

-- The assets of a pending repair (of a day of estimated start, when given; from the search page
-- only those not yet done), with their department, make, model, class and alert.
CREATE PROCEDURE AssignedAssetsGet(IN p_PendingRepairID INT, IN p_EstimatedStartDate DATETIME, IN p_FromSearchPage BOOLEAN)
BEGIN
    SELECT pa.PendingRepairID, pa.AssetID, a.AssetNumber, a.AssetOrganization, COALESCE(dep.DepartmentID, 0) AS DepartmentID,
           a.AssetDepartment AS Department, COALESCE(dep.DepartmentDesc, '') AS DepartmentDesc, a.Year, a.MakeID,
           COALESCE(mk.Make, '') AS Make, a.ModelID, COALESCE(md.Model, '') AS Model, a.Class,
           COALESCE(cl.ClassDesc, '') AS ClassDesc, a.SerialNumber, a.License, pa.IsCompleted AS Status,
           pa.ConvertedToPendingCount, pa.EstimatedStartDate, pa.EstimatedHours, al.Alert, al.Description
      FROM maint.PendingRepairAsset pa
      JOIN asset.Asset a ON a.AssetID = pa.AssetID
      LEFT JOIN faster.TLDepartment dep ON dep.Department = a.AssetDepartment
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLClass cl ON cl.Class = a.Class
      LEFT JOIN maint.Alert al ON al.AlertID = (SELECT MAX(x.AlertID) FROM maint.Alert x
                                                 WHERE x.PendingRepairID = pa.PendingRepairID AND x.AssetID = pa.AssetID)
     WHERE pa.PendingRepairID = p_PendingRepairID
       AND (p_EstimatedStartDate IS NULL OR CAST(pa.EstimatedStartDate AS DATE) = CAST(p_EstimatedStartDate AS DATE))
       AND (COALESCE(p_FromSearchPage, 0) = 0 OR pa.IsCompleted = 0)
     ORDER BY a.AssetNumber;
END //

-- The asset's open work order (the latest), if any.
CREATE PROCEDURE AssetWorkOrderIsActive(IN p_AssetID INT)
BEGIN
    SELECT w.DocumentID
      FROM maint.WorkOrder w
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
     WHERE w.AssetID = p_AssetID AND d.IsObsolete = 0 AND w.Status NOT IN ('F', 'C')
     ORDER BY d.InDate DESC, w.DocumentID DESC
     LIMIT 1;
END //

-- A pending repair (with its repair code) the asset still waits on.
CREATE PROCEDURE AssetRepairGroupComponentAcionIDIsExists(IN p_AssetID INT)
BEGIN
    SELECT p.RepairGroupComponentActionID
      FROM maint.PendingRepairAsset pa
      JOIN maint.PendingRepair p ON p.PendingRepairID = pa.PendingRepairID
     WHERE pa.AssetID = p_AssetID AND pa.IsCompleted = 0
     LIMIT 1;
END //

-- A pending repair the asset still waits on that has an estimated start date.
CREATE PROCEDURE GroupComponentActionIDDateIsExists(IN p_AssetID INT)
BEGIN
    SELECT pa.EstimatedStartDate
      FROM maint.PendingRepairAsset pa
      JOIN maint.PendingRepair p ON p.PendingRepairID = pa.PendingRepairID
     WHERE pa.AssetID = p_AssetID AND pa.IsCompleted = 0 AND pa.EstimatedStartDate IS NOT NULL
     LIMIT 1;
END //

-- A warranty on the asset.
CREATE PROCEDURE AssetWarrantyIsExists(IN p_AssetID INT)
BEGIN
    SELECT w.AssetWarrantyID FROM asset.AssetWarranty w WHERE w.AssetID = p_AssetID LIMIT 1;
END //

-- A replacement planned for the asset (a replacement group, expire date or useful life).
CREATE PROCEDURE AssetReplacemantsIsExists(IN p_AssetID INT)
BEGIN
    SELECT r.AssetID
      FROM asset.Replace r
     WHERE r.AssetID = p_AssetID
       AND (r.ReplaceGroupID IS NOT NULL OR r.ExpireDate IS NOT NULL OR r.UsefulLife IS NOT NULL);
END //

-- The asset already waits on the pending repair (on any pending repair not yet done, when no
-- pending repair is given).
CREATE PROCEDURE AssetNumberIsExists(IN p_AssetID INT, IN p_PendingRepairID INT)
BEGIN
    SELECT pa.PendingRepairAssetID
      FROM maint.PendingRepairAsset pa
     WHERE pa.AssetID = p_AssetID AND pa.PendingRepairID IS NOT NULL
       AND ((p_PendingRepairID IS NOT NULL AND pa.PendingRepairID = p_PendingRepairID)
            OR (p_PendingRepairID IS NULL AND pa.IsCompleted = 0))
     LIMIT 1;
END //

-- The repair is on a work order of the asset (made there, or a pending repair taken over there).
CREATE PROCEDURE PendingRepairIsAssociatesWithAssetWorkOrder(IN p_AssetID INT, IN p_RepairID INT)
BEGIN
    SELECT r.RepairID
      FROM maint.Repair r
      JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
     WHERE r.RepairID = p_RepairID AND w.AssetID = p_AssetID
    UNION
    SELECT pa.RepairID
      FROM maint.PendingRepairAsset pa
     WHERE pa.RepairID = p_RepairID AND pa.AssetID = p_AssetID
     LIMIT 1;
END //

-- ---------------------------------------------------------------------------------------------
-- Repairs
-- ---------------------------------------------------------------------------------------------

-- Repairs of a document (the columns of maint.RepairGet) by reason, billable flag, schedule and
-- status; obsolete repairs only when that status is asked for.
CREATE PROCEDURE OpenRepairGet(
    IN p_DocumentID INT, IN p_RepairReasonID INT, IN p_IsBillable BOOLEAN, IN p_RepairScheduleID INT, IN p_RepairStatusID INT)
BEGIN
    SELECT v.*
      FROM maint.vRepairDetail v
     WHERE (p_DocumentID IS NULL OR v.DocumentID = p_DocumentID)
       AND (p_RepairReasonID IS NULL OR v.RepairReasonID = p_RepairReasonID)
       AND (p_IsBillable IS NULL OR v.IsBillable = p_IsBillable)
       AND (p_RepairScheduleID IS NULL OR v.RepairScheduleID = p_RepairScheduleID)
       AND ((p_RepairStatusID IS NULL AND v.RepairStatusID <> 8) OR v.RepairStatusID = p_RepairStatusID)
     ORDER BY v.RepairID;
END //

-- A repair by ID, of a document, of a status.
CREATE PROCEDURE RepairIsExists(IN p_DocumentID INT, IN p_RepairID INT, IN p_RepairStatusID INT)
BEGIN
    SELECT r.RepairID
      FROM maint.Repair r
     WHERE (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
       AND (p_RepairID IS NULL OR r.RepairID = p_RepairID)
       AND (p_RepairStatusID IS NULL OR r.RepairStatusID = p_RepairStatusID)
     LIMIT 1;
END //

-- A repair's reason, group, component and action.
CREATE PROCEDURE RepairDescGet(IN p_RepairID INT)
BEGIN
    SELECT v.RepairID, v.Reason, v.GroupDesc, v.ComponentDesc, v.ActionDesc FROM maint.vRepairDetail v WHERE v.RepairID = p_RepairID;
END //

-- Repairs (for a work order, or for the shop's calendar of repairs starting in a span, open or
-- complete) with the work order, asset, technician and shop.
CREATE PROCEDURE WorkOrderRepairsGet(
    IN p_RepairID INT, IN p_MaintShopID VARCHAR(4000), IN p_StartDate DATETIME, IN p_EndDate DATETIME,
    IN p_IsRepairStatusComplete BOOLEAN)
BEGIN
    SELECT v.AssetID, COALESCE(v.AssetNumber, '') AS AssetNumber, v.RepairID, v.RepairScheduleID, v.ActionDesc, v.GroupDesc,
           v.ComponentDesc, v.TechnicianID, v.TechnicianName, v.DocumentID, v.MaintShopID, v.LaborStandardID,
           v.MaintShopDesc, v.CreatedDate, v.OrganizationDesc, v.Organization, v.PromiseDate, v.PriorityDesc,
           v.AssetDepartment, v.SerialNumber, v.License, v.EstimatedHours, v.TimeStandardHours, v.EstimatedStartDate,
           v.RepairStatusID, v.Status
      FROM maint.vRepairDetail v
     WHERE (p_RepairID IS NOT NULL AND v.RepairID = p_RepairID)
        OR (p_RepairID IS NULL AND v.DocumentIsObsolete = 0 AND v.WorkOrderStatusCode IS NOT NULL
            AND (NULLIF(p_MaintShopID, '') IS NULL OR FIND_IN_SET(v.MaintShopID, REPLACE(p_MaintShopID, ' ', '')) > 0)
            AND (p_StartDate IS NULL OR COALESCE(v.EstimatedStartDate, v.CreatedDate) >= p_StartDate)
            AND (p_EndDate IS NULL OR COALESCE(v.EstimatedStartDate, v.CreatedDate) < p_EndDate)
            AND IF(COALESCE(p_IsRepairStatusComplete, 0) = 1, v.RepairStatusID IN (3, 6), v.RepairStatusID NOT IN (3, 5, 6, 8)))
     ORDER BY COALESCE(v.EstimatedStartDate, v.CreatedDate), v.RepairID;
END //

-- The work order's repair that replaces a meter of the asset (its repair code is a meter type's
-- replacement repair).
CREATE PROCEDURE MeterReplacementRepairForWorkOrderIsExist(IN p_DocumentID INT)
BEGIN
    SELECT r.RepairID
      FROM maint.Repair r
      JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
      JOIN asset.Meter m ON m.AssetID = w.AssetID
      JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
     WHERE r.DocumentID = p_DocumentID AND mt.RepairGroupComponentActionID = r.RepairGroupComponentActionID
       AND r.RepairStatusID <> 8
     ORDER BY r.RepairID DESC
     LIMIT 1;
END //

-- Hours (regular, overtime) of the latest completed repairs with the repair code: of the asset ('1'/'Asset'),
-- its class ('2'/'Class'), make and model ('3'/'MakeModel'), make ('4'/'Make'), or all assets (else).
CREATE PROCEDURE AverageLaborTimeRepairsGet(
    IN p_AssetID INT, IN p_GroupID INT, IN p_ComponentID INT, IN p_ActionID INT, IN p_AverageLaborTimeGrouping VARCHAR(50),
    IN p_NumberofRepairstoInclude INT)
BEGIN
    DECLARE v_Grouping VARCHAR(50) DEFAULT UPPER(REPLACE(COALESCE(p_AverageLaborTimeGrouping, ''), ' ', ''));
    DECLARE v_Limit INT DEFAULT IF(COALESCE(p_NumberofRepairstoInclude, 0) > 0, p_NumberofRepairstoInclude, 2147483647);
    SELECT r.RepairID, CAST(SUM(l.Hours) AS DECIMAL(18,4)) AS Hours, CAST(SUM(l.OvertimeHours) AS DECIMAL(18,4)) AS OvertimeHours,
           MAX(l.TransactionDate) AS LastTransactionDate
      FROM maint.Repair r
      JOIN maint.vRepairGroupComponentAction gca ON gca.RepairGroupComponentActionID = r.RepairGroupComponentActionID
      JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
      JOIN asset.Asset a ON a.AssetID = w.AssetID
      JOIN maint.Labor l ON l.RepairID = r.RepairID AND l.IsObsolete = 0
      LEFT JOIN asset.Asset x ON x.AssetID = p_AssetID
     WHERE r.RepairStatusID IN (3, 5, 6)
       AND gca.RepairGroupID = p_GroupID AND gca.RepairComponentID = p_ComponentID AND gca.RepairActionID = p_ActionID
       AND CASE WHEN v_Grouping IN ('1', 'ASSET') THEN a.AssetID = p_AssetID
                WHEN v_Grouping IN ('2', 'CLASS') THEN a.Class = x.Class
                WHEN v_Grouping IN ('3', 'MAKEMODEL') THEN a.MakeID = x.MakeID AND a.ModelID = x.ModelID
                WHEN v_Grouping IN ('4', 'MAKE') THEN a.MakeID = x.MakeID
                ELSE 1 END
     GROUP BY r.RepairID
     ORDER BY MAX(l.TransactionDate) DESC, r.RepairID DESC
     LIMIT v_Limit;
END //

-- The repair grid of a work order or direct charge: its repairs with technician, status,
-- priority, cost (labor, parts, sublets; the parts issued only when asked), billable flag and
-- alert; one page in the order asked, or the count.
CREATE PROCEDURE RepairGridGet(
    IN p_DocumentID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(200), IN p_GetTotalRecords BOOLEAN,
    IN p_PartIssueCostOnly BOOLEAN)
BEGIN
    IF COALESCE(p_GetTotalRecords, 0) = 1 THEN
        SELECT COUNT(*) AS TotalRecords FROM maint.Repair r WHERE r.DocumentID = p_DocumentID;
    ELSE
        DROP TEMPORARY TABLE IF EXISTS tmpRepairGrid;
        CREATE TEMPORARY TABLE tmpRepairGrid AS
        SELECT v.TechnicianName, v.RepairID, v.DocumentID, v.CreatedDate, v.RepairDesc, v.Status, v.PriorityDesc,
               CAST(IF(COALESCE(p_PartIssueCostOnly, 0) = 1, c.PartsIssueCost, c.LaborCost + c.PartsIssueCost + c.SubletCost)
                    AS DECIMAL(18,4)) AS RepairCost, v.IsBillable,
               v.Alert AS AlertCode, v.Description AS AlertDescription
          FROM maint.vRepairDetail v
          JOIN maint.vRepairCost c ON c.RepairID = v.RepairID
         WHERE v.DocumentID = p_DocumentID;
        CALL maint.GridPage('tmpRepairGrid',
            maint.GridOrderBy(p_SortExpression, 'technicianname,repairid,documentid,createddate,repairdesc,status,prioritydesc,repaircost,alertcode,alertdescription', '`RepairID` ASC'),
            p_PageSize, p_PageNum);
        DROP TEMPORARY TABLE tmpRepairGrid;
    END IF;
END //

-- The repairs of a warranty claim with their cost; one page in the order asked, or the count.
CREATE PROCEDURE WarrantyClaimRepairGridGet(
    IN p_WarrantyClaimID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(200), IN p_GetTotalRecords BOOLEAN)
BEGIN
    IF COALESCE(p_GetTotalRecords, 0) = 1 THEN
        SELECT COUNT(*) AS TotalRecords FROM maint.Repair r WHERE r.WarrantyClaimID = p_WarrantyClaimID;
    ELSE
        DROP TEMPORARY TABLE IF EXISTS tmpWarrantyClaimRepairGrid;
        CREATE TEMPORARY TABLE tmpWarrantyClaimRepairGrid AS
        SELECT v.RepairID, v.DocumentID, v.CreatedDate, v.RepairDesc, v.Status,
               CAST(c.LaborCost + c.PartsIssueCost + c.SubletCost AS DECIMAL(18,4)) AS RepairCost
          FROM maint.vRepairDetail v
          JOIN maint.vRepairCost c ON c.RepairID = v.RepairID
         WHERE v.WarrantyClaimID = p_WarrantyClaimID;
        CALL maint.GridPage('tmpWarrantyClaimRepairGrid',
            maint.GridOrderBy(p_SortExpression, 'repairid,documentid,createddate,repairdesc,status,repaircost', '`RepairID` ASC'),
            p_PageSize, p_PageNum);
        DROP TEMPORARY TABLE tmpWarrantyClaimRepairGrid;
    END IF;
END //

-- ---------------------------------------------------------------------------------------------
-- Costs
-- ---------------------------------------------------------------------------------------------

-- The cost of a repair, or of all repairs on the asset's work orders (labor, parts, sublets; with
-- the parts' and sublets' markup when asked).
CREATE PROCEDURE RepairCostGet(IN p_RepairID INT, IN p_AssetID INT, IN p_IncludeMarkup BOOLEAN)
BEGIN
    SELECT CAST(COALESCE(SUM(c.LaborCost + c.PartsIssueCost + c.SubletCost
                             + IF(COALESCE(p_IncludeMarkup, 0) = 1, c.PartsIssueMarkupCost + c.SubletMarkupCost, 0)), 0)
                AS DECIMAL(18,4)) AS RepairCost
      FROM maint.vRepairCost c
     WHERE (p_RepairID IS NOT NULL AND c.RepairID = p_RepairID)
        OR (p_RepairID IS NULL AND c.DocumentID IN (SELECT w.DocumentID FROM maint.WorkOrder w WHERE w.AssetID = p_AssetID));
END //

-- What a work order has cost: sublets, labor, parts issued, other costs (RepairCost) and billing
-- adjustments.
CREATE PROCEDURE WorkOrderAllCostGet(IN p_DocumentID INT)
BEGIN
    SELECT CAST(COALESCE((SELECT SUM(c.SubletCost) FROM maint.vRepairCost c WHERE c.DocumentID = p_DocumentID), 0) AS DECIMAL(18,4)) AS SubletCost,
           CAST(COALESCE((SELECT SUM(c.LaborCost) FROM maint.vRepairCost c WHERE c.DocumentID = p_DocumentID), 0) AS DECIMAL(18,4)) AS LaborCost,
           CAST(COALESCE((SELECT SUM(c.PartsIssueCost) FROM maint.vRepairCost c WHERE c.DocumentID = p_DocumentID), 0) AS DECIMAL(18,4)) AS PartsIssueCost,
           CAST(COALESCE((SELECT SUM(o.Cost) FROM maint.OtherCost o WHERE o.DocumentID = p_DocumentID AND o.IsObsolete = 0), 0)
                AS DECIMAL(18,4)) AS RepairCost,
           CAST(COALESCE((SELECT SUM(j.Amount) FROM accounting.Adjustment j WHERE j.DocumentID = p_DocumentID), 0)
                AS DECIMAL(18,4)) AS AdjustmentCost;
END //

-- What a direct charge has cost: its parts issued net of returns with their other charges, and
-- (unless parts only) its other costs, all marked up.
CREATE PROCEDURE DirectChargeAllCostGet(IN p_DocumentID INT, IN p_partIssueCostOnly BOOLEAN)
BEGIN
    SELECT CAST(
           COALESCE((SELECT SUM(((i.Qty - i.ReturnToInventory - i.ReturnToVendor) * i.UnitCost + i.ShippingCost + i.TaxCost)
                                * (1 + i.Markup))
                       FROM maint.PartsIssue i
                      WHERE i.DocumentID = p_DocumentID AND i.Qty - i.ReturnToInventory - i.ReturnToVendor > 0), 0)
         + COALESCE((SELECT SUM((oc.UnitCost * oc.Qty + oc.TaxCost) * (1 + i.Markup))
                       FROM maint.PartsIssue i JOIN maint.PartIssueOtherCharge oc ON oc.PartIssueID = i.PartsIssueID
                      WHERE i.DocumentID = p_DocumentID AND i.Qty - i.ReturnToInventory - i.ReturnToVendor > 0), 0)
         + IF(COALESCE(p_partIssueCostOnly, 0) = 1, 0,
              COALESCE((SELECT SUM(c.Cost * (1 + c.Markup)) FROM maint.OtherCost c
                         WHERE c.DocumentID = p_DocumentID AND c.IsObsolete = 0), 0))
           AS DECIMAL(18,4)) AS TotalCost;
END //

-- The document is a direct charge.
CREATE PROCEDURE DirectChargeIsExists(IN p_DocumentID INT)
BEGIN
    SELECT dc.DocumentID FROM maint.DirectCharge dc WHERE dc.DocumentID = p_DocumentID;
END //

-- ---------------------------------------------------------------------------------------------
-- Labor grids
-- ---------------------------------------------------------------------------------------------

-- The labor grid of a work order: one row per repair, technician, shop and shift with the hours
-- and cost; one page in the order asked, the count, or the whole labor cost.
CREATE PROCEDURE LaborGridGet(
    IN p_DocumentID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(200), IN p_GetTotalRecords BOOLEAN,
    IN p_GetCostSum BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpLaborGrid;
    CREATE TEMPORARY TABLE tmpLaborGrid AS
    SELECT l.RepairID, l.TechnicianID, l.MaintShopID, l.LaborShiftID, MAX(l.MaintShop) AS MaintShop,
           MAX(l.MaintShopDesc) AS MaintShopDesc, MAX(l.LaborShiftDesc) AS LaborShiftDesc,
           CAST(SUM(l.TotalCost) AS DECIMAL(18,4)) AS LaborCost, CAST(SUM(l.Hours + l.OvertimeHours) AS DECIMAL(18,4)) AS Hours,
           MAX(l.RepairDesc) AS RepairDesc, MAX(CONCAT(l.FirstName, ' ', l.LastName)) AS TechnicianName
      FROM maint.vLaborDetail l
     WHERE l.DocumentID = p_DocumentID AND l.IsObsolete = 0
     GROUP BY l.RepairID, l.TechnicianID, l.MaintShopID, l.LaborShiftID;
    IF COALESCE(p_GetTotalRecords, 0) = 1 THEN
        SELECT COUNT(*) AS TotalRecords FROM tmpLaborGrid;
    ELSEIF COALESCE(p_GetCostSum, 0) = 1 THEN
        SELECT CAST(COALESCE(SUM(LaborCost), 0) AS DECIMAL(18,4)) AS LaborCostSum FROM tmpLaborGrid;
    ELSE
        CALL maint.GridPage('tmpLaborGrid',
            maint.GridOrderBy(p_SortExpression, 'repairid,technicianid,maintshop,maintshopdesc,laborshiftdesc,laborcost,hours,repairdesc,technicianname', '`RepairID` ASC, `TechnicianID` ASC'),
            p_PageSize, p_PageNum);
    END IF;
    DROP TEMPORARY TABLE tmpLaborGrid;
END //

-- The labor rows of a repair and technician behind a grid row; one page in the order asked, or
-- the count.
CREATE PROCEDURE LaborDetailGridGet(
    IN p_RepairID INT, IN p_TechnicianID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_SortExpression VARCHAR(200),
    IN p_GetTotalRecords BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpLaborDetailGrid;
    CREATE TEMPORARY TABLE tmpLaborDetailGrid AS
    SELECT l.RepairID, l.TechnicianID, l.MaintShop, l.MaintShopDesc, l.LaborShiftDesc, l.LaborID, l.StartDateTime,
           l.EndDateTime, l.Hours, l.OvertimeHours, l.BillableRate, l.RateType AS RateModifier, l.FlatRateCost, l.TotalCost
      FROM maint.vLaborDetail l
     WHERE l.RepairID = p_RepairID AND l.TechnicianID = p_TechnicianID AND l.IsObsolete = 0;
    IF COALESCE(p_GetTotalRecords, 0) = 1 THEN
        SELECT COUNT(*) AS TotalRecords FROM tmpLaborDetailGrid;
    ELSE
        CALL maint.GridPage('tmpLaborDetailGrid',
            maint.GridOrderBy(p_SortExpression, 'laborid,maintshop,maintshopdesc,laborshiftdesc,startdatetime,enddatetime,hours,overtimehours,billablerate,ratemodifier,flatratecost,totalcost', '`StartDateTime` ASC, `LaborID` ASC'),
            p_PageSize, p_PageNum);
    END IF;
    DROP TEMPORARY TABLE tmpLaborDetailGrid;
END //

-- The labor of the listed repairs or documents ([{"DocumentID": id, "RepairID": id}, ...]; no list =
-- all labor), with the technician, shop, shift, rate, overtime multiplier and cost.
CREATE PROCEDURE LaborDetailsGet(IN p_DocumentRepairList LONGTEXT)
BEGIN
    SELECT l.LaborID, l.DocumentID, l.RepairID, l.MaintShopDesc, l.LaborShiftDesc, l.StartDateTime, l.EndDateTime, l.Hours,
           l.OvertimeHours, l.BillableRate, l.OvertimeMultiplier AS RateModifier, l.TotalCost, l.FlatRateCost, l.FirstName,
           l.LastName, l.TechnicianID
      FROM maint.vLaborDetail l
     WHERE l.IsObsolete = 0
       AND (p_DocumentRepairList IS NULL
            OR EXISTS (SELECT 1 FROM JSON_TABLE(p_DocumentRepairList, '$[*]'
                                     COLUMNS (DocumentID INT PATH '$.DocumentID', RepairID INT PATH '$.RepairID')) j
                        WHERE (j.RepairID IS NOT NULL OR j.DocumentID IS NOT NULL)
                          AND (j.RepairID IS NULL OR j.RepairID = l.RepairID)
                          AND (j.DocumentID IS NULL OR j.DocumentID = l.DocumentID)))
     ORDER BY l.DocumentID, l.RepairID, l.StartDateTime, l.LaborID;
END //

-- ---------------------------------------------------------------------------------------------
-- Parts issued
-- ---------------------------------------------------------------------------------------------

-- A document's part issues (net quantity left) and/or returns with part, price (unit cost marked up), repair and
-- what was billed; one page in the order asked, with the count and extended cost of all rows.
CREATE PROCEDURE PartIssueGridGet(
    IN p_DocumentID INT, IN p_PageSize INT, IN p_PageNum INT, IN p_ViewIssues BOOLEAN, IN p_ViewReturns BOOLEAN,
    IN p_SortExpression VARCHAR(200), OUT p_TotalRecords INT, OUT p_ExtendedCostSum DOUBLE)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpPartIssueGrid;
    CREATE TEMPORARY TABLE tmpPartIssueGrid AS
    SELECT i.RepairID, i.PartsIssueID, p.PartName, p.PartNumber, p.PartDesc, p.Storeroom, i.TransactionDate,
           CAST(i.Qty - i.ReturnToInventory - i.ReturnToVendor AS DECIMAL(18,3)) AS NetIssuedQty,
           CAST(i.UnitCost * (1 + i.Markup) AS DECIMAL(18,4)) AS IssuePrice, r.RepairDesc, i.ReturnToInventory,
           i.ReturnToVendor,
           CAST(IF(i.IsBilled, i.Qty - i.ReturnToInventory - i.ReturnToVendor, 0) AS DECIMAL(18,3)) AS QtyBilled,
           CAST(IF(i.IsBilled, i.UnitCost * (1 + i.Markup), 0) AS DECIMAL(18,4)) AS UnitCostBilled,
           CAST(IF(i.IsBilled, (i.Qty - i.ReturnToInventory - i.ReturnToVendor) * i.UnitCost * (1 + i.Markup), 0)
                AS DECIMAL(18,4)) AS TotalCostBilled
      FROM maint.PartsIssue i
      JOIN inventory.Part p ON p.PartID = i.PartID
      LEFT JOIN maint.vRepairDetail r ON r.RepairID = i.RepairID
     WHERE i.DocumentID = p_DocumentID
       AND ((COALESCE(p_ViewIssues, 0) = 0 AND COALESCE(p_ViewReturns, 0) = 0)
            OR (p_ViewIssues AND i.Qty - i.ReturnToInventory - i.ReturnToVendor > 0)
            OR (p_ViewReturns AND i.ReturnToInventory + i.ReturnToVendor > 0));
    SELECT COUNT(*), COALESCE(SUM(NetIssuedQty * ROUND(IssuePrice, 3)), 0)
      INTO p_TotalRecords, p_ExtendedCostSum
      FROM tmpPartIssueGrid;
    CALL maint.GridPage('tmpPartIssueGrid',
        maint.GridOrderBy(p_SortExpression, 'repairid,partsissueid,partname,partnumber,partdesc,storeroom,transactiondate,netissuedqty,issueprice,repairdesc,returntoinventory,returntovendor,qtybilled,unitcostbilled,totalcostbilled', '`TransactionDate` ASC, `PartsIssueID` ASC'),
        p_PageSize, p_PageNum);
    DROP TEMPORARY TABLE tmpPartIssueGrid;
END //

-- The latest issue of a part: when, on which document, how many, at what unit cost.
CREATE PROCEDURE LastPartsIssueTransactionGet(IN p_PartID INT)
BEGIN
    SELECT i.PartsIssueID, i.TransactionDate, i.DocumentID, i.Qty, i.UnitCost
      FROM maint.PartsIssue i
     WHERE i.PartID = p_PartID
     ORDER BY i.TransactionDate DESC, i.PartsIssueID DESC
     LIMIT 1;
END //

-- The (latest) issue of the part on the repair of the document, at the date when given.
CREATE PROCEDURE PartIssueIDGet(IN p_PartID INT, IN p_RepairID INT, IN p_DocumentID INT, IN p_TransactionDate DATETIME)
BEGIN
    SELECT i.PartsIssueID
      FROM maint.PartsIssue i
     WHERE i.PartID = p_PartID AND i.RepairID = p_RepairID AND i.DocumentID = p_DocumentID
       AND (p_TransactionDate IS NULL OR i.TransactionDate = p_TransactionDate)
     ORDER BY i.PartsIssueID DESC
     LIMIT 1;
END //

-- Parts issued on a repair, or on a document.
CREATE PROCEDURE PartsIssueIsExists(IN p_RepairID INT, IN p_DocumentID INT)
BEGIN
    SELECT i.PartsIssueID
      FROM maint.PartsIssue i
     WHERE (p_RepairID IS NOT NULL OR p_DocumentID IS NOT NULL)
       AND (p_RepairID IS NULL OR i.RepairID = p_RepairID)
       AND (p_DocumentID IS NULL OR i.DocumentID = p_DocumentID)
     LIMIT 1;
END //

-- How much of the part issued to the asset is still under a warranty (available, not expired),
-- the latest issue that took it, and the warranty.
CREATE PROCEDURE IssueUnderWarrantyQtyGet(IN p_PartID INT, IN p_AssetID INT, IN p_DocumentID INT)
BEGIN
    SELECT CAST(w.InQty - w.OutQty AS DECIMAL(18,3)) AS UnderWarrantyQty,
           COALESCE((SELECT MAX(i.PartsIssueID) FROM maint.PartsIssue i WHERE i.IssueWarrantyID = w.IssueWarrantyID), 0)
               AS PartsIssueID,
           w.IssueWarrantyID
      FROM maint.IssueWarranty w
      LEFT JOIN maint.WarrantyDateCycle dcy ON dcy.IssueWarrantyID = w.IssueWarrantyID
     WHERE w.PartID = p_PartID AND w.InQty - w.OutQty > 0
       AND (w.AssetID = COALESCE(p_AssetID, (SELECT wo.AssetID FROM maint.WorkOrder wo WHERE wo.DocumentID = p_DocumentID))
            OR (w.AssetID IS NULL AND w.DocumentID = p_DocumentID))
       AND (dcy.ExpireDate IS NULL OR dcy.ExpireDate >= UTC_TIMESTAMP())
     ORDER BY w.IssueWarrantyID DESC
     LIMIT 1;
END //

-- A part issued from an outside vendor's invoice line, with the invoice number.
CREATE PROCEDURE OutsourcedPartIssueGet(IN p_PartIssueID INT)
BEGIN
    SELECT o.PartIssueID, o.InvoiceID, o.LineItem, o.VendorPartNumber, inv.InvoiceNumber
      FROM maint.OutsourcedPartIssue o
      LEFT JOIN inventory.Invoice inv ON inv.InvoiceID = o.InvoiceID
     WHERE o.PartIssueID = p_PartIssueID;
END //

CREATE PROCEDURE OutsourcedPartIssueInsert(
    IN p_PartIssueID INT, IN p_InvoiceID INT, IN p_LineItem INT, IN p_VendorPartNumber VARCHAR(50))
BEGIN
    INSERT INTO maint.OutsourcedPartIssue (PartIssueID, InvoiceID, LineItem, VendorPartNumber)
    VALUES (p_PartIssueID, p_InvoiceID, p_LineItem, p_VendorPartNumber);
END //

-- The request a parts issue filled (and the fill it came from).
CREATE PROCEDURE PartRequestIssueInsert(
    OUT p_PartRequestIssueID INT, IN p_PartRequestID INT, IN p_PartIssueID INT, IN p_PartFillID INT)
BEGIN
    INSERT INTO maint.PartRequestIssue (PartRequestID, PartsIssueID, PartFillID)
    VALUES (p_PartRequestID, p_PartIssueID, p_PartFillID);
    SET p_PartRequestIssueID = LAST_INSERT_ID();
END //

-- ---------------------------------------------------------------------------------------------
-- Sublets and other costs
-- ---------------------------------------------------------------------------------------------

-- A sublet (not obsolete) on a repair, or on a repair of a document.
CREATE PROCEDURE SubletIsExists(IN p_RepairID INT, IN p_DocumentID INT)
BEGIN
    SELECT s.SubletID
      FROM maint.Sublet s
      JOIN maint.Repair r ON r.RepairID = s.RepairID
     WHERE s.IsObsolete = 0 AND (p_RepairID IS NOT NULL OR p_DocumentID IS NOT NULL)
       AND (p_RepairID IS NULL OR s.RepairID = p_RepairID)
       AND (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
     LIMIT 1;
END //

-- A sublet of the repair that came back (has a return date).
CREATE PROCEDURE SubletReturnIsExists(IN p_RepairID INT)
BEGIN
    SELECT s.SubletID
      FROM maint.Sublet s
     WHERE s.RepairID = p_RepairID AND s.IsObsolete = 0 AND s.ReturnDate IS NOT NULL
     LIMIT 1;
END //

-- Labor or a sublet on the repair other than the given labor or sublet (none: the given one is
-- the repair's last transaction).
CREATE PROCEDURE LaborSubletIsExists(IN p_RepairID INT, IN p_LaborID INT, IN p_SubletID INT)
BEGIN
    SELECT l.LaborID AS TransactionID
      FROM maint.Labor l
     WHERE l.RepairID = p_RepairID AND l.IsObsolete = 0 AND (p_LaborID IS NULL OR l.LaborID <> p_LaborID)
    UNION ALL
    SELECT s.SubletID
      FROM maint.Sublet s
     WHERE s.RepairID = p_RepairID AND s.IsObsolete = 0 AND (p_SubletID IS NULL OR s.SubletID <> p_SubletID)
     LIMIT 1;
END //

-- An other cost (not obsolete) on a document.
CREATE PROCEDURE OtherCostIsExists(IN p_DocumentID INT)
BEGIN
    SELECT c.OtherCostID FROM maint.OtherCost c WHERE c.DocumentID = p_DocumentID AND c.IsObsolete = 0 LIMIT 1;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Checks of the accounting and asset areas a work order or direct charge asks
-- ---------------------------------------------------------------------------------------------

USE accounting;

DELIMITER //

-- A billing adjustment of the document not billed yet.
CREATE PROCEDURE AdjustmentIsExists(IN p_DocumentID INT)
BEGIN
    SELECT j.AdjustmentID FROM accounting.Adjustment j WHERE j.DocumentID = p_DocumentID AND j.IsBilled = 0 LIMIT 1;
END //

-- Anything of the document already billed on a statement: labor, parts issued, other costs,
-- adjustments.
CREATE PROCEDURE BilledTransactionIsExists(IN p_DocumentID INT)
BEGIN
    SELECT l.LaborID AS TransactionID
      FROM maint.Labor l JOIN maint.Repair r ON r.RepairID = l.RepairID
     WHERE r.DocumentID = p_DocumentID AND l.StatementID IS NOT NULL
    UNION ALL
    SELECT i.PartsIssueID FROM maint.PartsIssue i
     WHERE i.DocumentID = p_DocumentID AND (i.IsBilled = 1 OR i.StatementID IS NOT NULL)
    UNION ALL
    SELECT c.OtherCostID FROM maint.OtherCost c WHERE c.DocumentID = p_DocumentID AND c.StatementID IS NOT NULL
    UNION ALL
    SELECT j.AdjustmentID FROM accounting.Adjustment j
     WHERE j.DocumentID = p_DocumentID AND (j.IsBilled = 1 OR j.StatementID IS NOT NULL)
     LIMIT 1;
END //

DELIMITER ;

USE asset;

DELIMITER //

-- A warranty claim made from the document.
CREATE PROCEDURE WarrantyClaimIsExists(IN p_DocumentID INT)
BEGIN
    SELECT c.WarrantyClaimID FROM asset.WarrantyClaim c WHERE c.DocumentID = p_DocumentID LIMIT 1;
END //

DELIMITER ;

USE webservice;

DELIMITER //

-- The (latest) issue of a part on a repair of a document, as the web service reads it.
CREATE PROCEDURE PartsIssueGet(IN p_PartID INT, IN p_RepairID INT, IN p_DocumentID INT)
BEGIN
    SELECT i.PartsIssueID, i.PartID, i.RepairID, i.DocumentID, p.Storeroom, i.UnitCost, i.TaxCost, i.ShippingCost,
           3 AS PartIssueStatus, i.TransactionDate, i.Qty, i.ReturnToInventory, i.ReturnToVendor
      FROM maint.PartsIssue i
      JOIN inventory.Part p ON p.PartID = i.PartID
     WHERE i.PartID = p_PartID
       AND (p_RepairID IS NULL OR i.RepairID = p_RepairID)
       AND (p_DocumentID IS NULL OR i.DocumentID = p_DocumentID)
     ORDER BY i.TransactionDate DESC, i.PartsIssueID DESC
     LIMIT 1;
END //

DELIMITER ;
