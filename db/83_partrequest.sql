-- Part requests (maint schema): a technician asks the parts room for a part (or a described item)
-- for a repair; the parts room fills the request from stock (PartFill, one row per request and
-- part) and the two sides exchange messages about it (Message, ReferenceID = PartRequestID).

-- ---------------------------------------------------------------------------------------------
-- The request statuses (values of Application.Common.RequestPartStatus)
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE IF NOT EXISTS IXLATORequestPartStatus (
    RequestPartStatusID INT NOT NULL PRIMARY KEY,
    RequestPartStatus VARCHAR(60) NOT NULL,
    UNIQUE KEY UX_IXLATORequestPartStatus (RequestPartStatus)
);

INSERT IGNORE INTO IXLATORequestPartStatus (RequestPartStatusID, RequestPartStatus) VALUES
    (1, 'Requested'), (2, 'Issued'), (3, 'Partially Issued'), (4, 'Partially Reserved'), (5, 'Reserved'),
    (6, 'Canceled'), (7, 'Parts Vendor Issued'), (8, 'On Order'), (9, 'Cancel Requested'),
    (10, 'Return Requested'), (11, 'Changed To Partially Waiting To Be Shipped'),
    (12, 'Changed To Waiting To Be Shipped'), (13, 'Filled'), (14, 'No Status'), (15, 'Partially Filled'),
    (16, 'Planned');

DELIMITER //

-- One status by ID or by name, or all of them.
CREATE PROCEDURE IXLATORequestPartStatusGet(IN p_RequestPartStatusID INT, IN p_RequestPartStatus VARCHAR(60))
BEGIN
    SELECT RequestPartStatusID, RequestPartStatus
      FROM faster.IXLATORequestPartStatus
     WHERE (p_RequestPartStatusID IS NULL OR RequestPartStatusID = p_RequestPartStatusID)
       AND (p_RequestPartStatus IS NULL OR RequestPartStatus = p_RequestPartStatus)
     ORDER BY RequestPartStatusID;
END //

DELIMITER ;

USE maint;

CREATE TABLE PartRequest (
    PartRequestID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairID INT NOT NULL,
    PartID INT NULL,
    TechnicianID INT NOT NULL,
    PartDesc VARCHAR(120) NULL,
    RequestComment VARCHAR(1000) NULL,
    Storeroom VARCHAR(3) NOT NULL,
    RequestedQty DECIMAL(18,4) NOT NULL,
    IssuedQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    RequestPartStatusID INT NOT NULL,
    CancelQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    CancelledQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    ReturnQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    ReturnedQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    AssigneeID INT NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_PartRequest_RepairID (RepairID, PartID)
);

-- What the parts room has set aside for a request, per part.
CREATE TABLE PartFill (
    PartFillID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartRequestID INT NOT NULL,
    PartID INT NOT NULL,
    Storeroom VARCHAR(3) NOT NULL,
    FillQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    IssuedQty DECIMAL(18,4) NOT NULL DEFAULT 0,
    FillPartStatusID INT NOT NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_PartFill_PartRequestID_PartID (PartRequestID, PartID),
    CONSTRAINT FK_PartFill_PartRequest FOREIGN KEY (PartRequestID) REFERENCES PartRequest (PartRequestID)
);

-- Messages about a request (ReferenceID is the PartRequestID); type 4 is sent to the technician.
CREATE TABLE Message (
    MessageID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MessageType INT NOT NULL,
    ReferenceID INT NOT NULL,
    TechnicianID INT NOT NULL,
    MessageBody VARCHAR(1000) NOT NULL,
    MessageSubject VARCHAR(120) NOT NULL,
    IsRead BOOLEAN NOT NULL DEFAULT 0,
    NotificationCount INT NULL,
    CreatedUserID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_Message_ReferenceID (ReferenceID)
);

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Part requests
-- ---------------------------------------------------------------------------------------------
-- A request by ID, or the requests of a repair (of one part), of a document, technician, assignee
-- or status, with the asset, make, model, shop, storeroom, bin, fill and names the read-only views
-- show. IsNonCanceledRequests leaves the canceled ones out, IsNonIssuedRequests the issued ones;
-- part number, part name and asset number match from the start unless IsExactMatch. A search
-- (UserID) sees the user's storerooms only; with NumberOfRecordToDisplay a first result set gives
-- the number of matches (NumberOfRecord) and the second at most that many rows.
CREATE PROCEDURE PartRequestGet(IN p_PartRequestID INT, IN p_RepairID INT, IN p_PartID INT, IN p_IsExactMatch BOOLEAN,
                                IN p_IsNonCanceledRequests BOOLEAN, IN p_IncludePartsVendorIssued BOOLEAN,
                                IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50), IN p_PartName VARCHAR(40),
                                IN p_AssetNumber VARCHAR(20), IN p_RequestPartStatusID INT,
                                IN p_IsNonIssuedRequests BOOLEAN, IN p_UserID INT, IN p_NumberOfRecordToDisplay INT,
                                IN p_TechnicianID INT, IN p_DocumentNumber INT, IN p_AssigneeID INT,
                                IN p_BeginDateTime DATETIME, IN p_EndDateTime DATETIME, IN p_IsWebApiRequest BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpPartRequestGet;
    CREATE TEMPORARY TABLE tmpPartRequestGet AS
    SELECT r.PartRequestID, r.RepairID, r.PartID, r.TechnicianID, r.PartDesc, r.RequestComment, r.Storeroom,
           r.RequestedQty, r.IssuedQty, r.IssuedQty - r.ReturnedQty AS NetIssuedQty, r.RequestPartStatusID,
           s.RequestPartStatus, r.CreatedUserID, r.ModifiedUserID, r.CreatedDate, r.ModifiedDate, r.CancelQty,
           r.CancelledQty, r.ReturnQty, r.ReturnedQty, r.AssigneeID,
           pt.PartNumber, pt.PartName, pt.BinLocation,
           COALESCE((SELECT SUM(t.QtyLeft) FROM inventory.`Transaction` t WHERE t.InOutStatus = 1 AND t.PartID = r.PartID), 0) AS AvailableQty,
           COALESCE((SELECT SUM(f.FillQty) FROM maint.PartFill f WHERE f.PartRequestID = r.PartRequestID), 0) AS FillQty,
           (SELECT MAX(f.ModifiedDate) FROM maint.PartFill f WHERE f.PartRequestID = r.PartRequestID) AS LatestFillDateTime,
           (SELECT MAX(m.CreatedDate) FROM maint.Message m WHERE m.ReferenceID = r.PartRequestID AND m.MessageType = 4) AS LastNotifiedDate,
           COALESCE(sr.StoreroomDesc, '') AS StoreroomDesc, sr.NapaStoreNumber,
           rp.DocumentID, CONCAT_WS(' / ', v.GroupDesc, v.ComponentDesc, v.ActionDesc) AS RepairDesc,
           ms.MaintShop, COALESCE(ms.MaintShopDesc, '') AS MaintShopDesc,
           w.AssetID, a.AssetNumber, a.AssetOrganization, a.SerialNumber, a.Year, mk.Make, md.Model,
           NULL AS IsCuAsset,
           COALESCE(tp.FirstName, '') AS FirstName, tp.MiddleInitial, COALESCE(tp.LastName, '') AS LastName,
           COALESCE(mp.FirstName, mu.UserName, '') AS ModifiedUserFirstName, mp.MiddleInitial AS ModifiedUserMiddleName,
           COALESCE(mp.LastName, '') AS ModifiedUserLastName,
           ap.FirstName AS AssigneeFirstName, ap.MiddleInitial AS AssigneeMiddleInitial, ap.LastName AS AssigneeLastName
      FROM maint.PartRequest r
      LEFT JOIN faster.IXLATORequestPartStatus s ON s.RequestPartStatusID = r.RequestPartStatusID
      LEFT JOIN inventory.Part pt ON pt.PartID = r.PartID
      LEFT JOIN faster.TLStoreroom sr ON sr.Storeroom = r.Storeroom
      LEFT JOIN maint.Repair rp ON rp.RepairID = r.RepairID
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = rp.RepairGroupComponentActionID
      LEFT JOIN faster.TLMaintShop ms ON ms.MaintShopID = rp.MaintShopID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = rp.DocumentID
      LEFT JOIN asset.Asset a ON a.AssetID = w.AssetID
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
      LEFT JOIN faster.TLTechnician tc ON tc.TechnicianID = r.TechnicianID
      LEFT JOIN faster.Person tp ON tp.PersonID = tc.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = r.ModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
      LEFT JOIN security.Users au ON au.UserID = r.AssigneeID
      LEFT JOIN faster.Person ap ON ap.PersonID = au.PersonID
     WHERE (p_PartRequestID IS NULL OR r.PartRequestID = p_PartRequestID)
       AND (p_RepairID IS NULL OR r.RepairID = p_RepairID)
       AND (p_PartID IS NULL OR r.PartID = p_PartID)
       AND (p_TechnicianID IS NULL OR r.TechnicianID = p_TechnicianID)
       AND (COALESCE(p_AssigneeID, 0) = 0 OR r.AssigneeID = p_AssigneeID)
       AND (p_DocumentNumber IS NULL OR rp.DocumentID = p_DocumentNumber)
       AND (COALESCE(p_RequestPartStatusID, 0) = 0 OR r.RequestPartStatusID = p_RequestPartStatusID)
       AND (p_Storeroom IS NULL OR r.Storeroom = p_Storeroom)
       AND (p_BeginDateTime IS NULL OR r.CreatedDate >= p_BeginDateTime)
       AND (p_EndDateTime IS NULL OR r.CreatedDate <= p_EndDateTime)
       AND (p_PartNumber IS NULL OR pt.PartNumber = p_PartNumber
            OR (COALESCE(p_IsExactMatch, 0) = 0 AND pt.PartNumber LIKE CONCAT(p_PartNumber, '%')))
       AND (p_PartName IS NULL OR pt.PartName = p_PartName
            OR (COALESCE(p_IsExactMatch, 0) = 0 AND pt.PartName LIKE CONCAT(p_PartName, '%')))
       AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber
            OR (COALESCE(p_IsExactMatch, 0) = 0 AND a.AssetNumber LIKE CONCAT(p_AssetNumber, '%')))
       AND (COALESCE(p_IsNonCanceledRequests, 0) = 0 OR r.RequestPartStatusID <> 6)
       AND (COALESCE(p_IsNonIssuedRequests, 0) = 0 OR r.RequestPartStatusID <> 2)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us
                                          WHERE us.UserID = p_UserID AND us.Storeroom = r.Storeroom));

    IF p_NumberOfRecordToDisplay IS NULL THEN
        SELECT * FROM tmpPartRequestGet ORDER BY PartRequestID;
    ELSE
        SELECT COUNT(*) AS NumberOfRecord FROM tmpPartRequestGet;
        SELECT * FROM tmpPartRequestGet ORDER BY PartRequestID LIMIT p_NumberOfRecordToDisplay;
    END IF;
    DROP TEMPORARY TABLE tmpPartRequestGet;
END //

-- How many requests in a status the user's storerooms hold.
CREATE PROCEDURE PartRequestCountGet(IN p_RequestPartStatusID INT, IN p_UserID INT)
BEGIN
    SELECT COUNT(*) AS TotalPartRequestCount
      FROM maint.PartRequest r
     WHERE r.RequestPartStatusID = p_RequestPartStatusID
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us
                                          WHERE us.UserID = p_UserID AND us.Storeroom = r.Storeroom));
END //

-- A request on one of the work order's repairs, if it has any.
CREATE PROCEDURE PartRequestIsExists(IN p_DocumentID INT)
BEGIN
    SELECT r.PartRequestID
      FROM maint.PartRequest r
      JOIN maint.Repair rp ON rp.RepairID = r.RepairID
     WHERE rp.DocumentID = p_DocumentID
     LIMIT 1;
END //

-- The request (ReferenceID), if it is canceled.
CREATE PROCEDURE RequestedPartIsCanceled(IN p_ReferenceID INT)
BEGIN
    SELECT PartRequestID FROM maint.PartRequest WHERE PartRequestID = p_ReferenceID AND RequestPartStatusID = 6;
END //

CREATE PROCEDURE PartRequestInsert(
    OUT p_PartRequestID INT, IN p_RepairID INT, IN p_PartID INT, IN p_TechnicianID INT, IN p_RequestComment VARCHAR(1000),
    IN p_Storeroom VARCHAR(3), IN p_RequestedQty DECIMAL(18,4), IN p_IssuedQty DECIMAL(18,4),
    IN p_RequestPartStatusID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.PartRequest (RepairID, PartID, TechnicianID, RequestComment, Storeroom, RequestedQty, IssuedQty,
                                   RequestPartStatusID, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_RepairID, p_PartID, p_TechnicianID, p_RequestComment, p_Storeroom, p_RequestedQty,
            COALESCE(p_IssuedQty, 0), p_RequestPartStatusID, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID,
            p_ModifiedDate);
    SET p_PartRequestID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartRequestUpdate(
    IN p_PartRequestID INT, IN p_PartID INT, IN p_Storeroom VARCHAR(3), IN p_RequestedQty DECIMAL(18,4),
    IN p_IssuedQty DECIMAL(18,4), IN p_RequestPartStatusID INT, IN p_CancelQty DECIMAL(18,4),
    IN p_CancelledQty DECIMAL(18,4), IN p_ReturnQty DECIMAL(18,4), IN p_ReturnedQty DECIMAL(18,4),
    IN p_AssigneeID INT, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.PartRequest
       SET PartID = p_PartID, Storeroom = p_Storeroom, RequestedQty = p_RequestedQty, IssuedQty = COALESCE(p_IssuedQty, 0),
           RequestPartStatusID = p_RequestPartStatusID, CancelQty = COALESCE(p_CancelQty, 0),
           CancelledQty = COALESCE(p_CancelledQty, 0), ReturnQty = COALESCE(p_ReturnQty, 0),
           ReturnedQty = COALESCE(p_ReturnedQty, 0), AssigneeID = p_AssigneeID, ModifiedUserID = p_ModifiedUserID,
           ModifiedDate = p_ModifiedDate
     WHERE PartRequestID = p_PartRequestID;
END //

CREATE PROCEDURE PartRequestDelete(IN p_PartRequestID INT)
BEGIN
    DELETE FROM maint.PartRequest WHERE PartRequestID = p_PartRequestID;
END //

-- ---------------------------------------------------------------------------------------------
-- Fills
-- ---------------------------------------------------------------------------------------------
-- A fill by ID, or the fills of a request (of one part).
CREATE PROCEDURE PartFillGet(IN p_PartFillID INT, IN p_PartRequestID INT, IN p_PartID INT)
BEGIN
    SELECT PartFillID, PartRequestID, PartID, Storeroom, FillQty, IssuedQty, FillPartStatusID, CreatedDate,
           CreatedUserID, ModifiedDate, ModifiedUserID
      FROM maint.PartFill
     WHERE (p_PartFillID IS NULL OR PartFillID = p_PartFillID)
       AND (p_PartRequestID IS NULL OR PartRequestID = p_PartRequestID)
       AND (p_PartID IS NULL OR PartID = p_PartID)
       AND (p_PartFillID IS NOT NULL OR p_PartRequestID IS NOT NULL)
     ORDER BY PartFillID;
END //

CREATE PROCEDURE PartFillInsert(
    OUT p_PartFillID INT, IN p_PartRequestID INT, IN p_PartID INT, IN p_Storeroom VARCHAR(3), IN p_FillQty DECIMAL(18,4),
    IN p_IssuedQty DECIMAL(18,4), IN p_FillPartStatusID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.PartFill (PartRequestID, PartID, Storeroom, FillQty, IssuedQty, FillPartStatusID, CreatedUserID,
                                CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_PartRequestID, p_PartID, p_Storeroom, COALESCE(p_FillQty, 0), COALESCE(p_IssuedQty, 0),
            p_FillPartStatusID, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_PartFillID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartFillUpdate(
    IN p_PartFillID INT, IN p_PartRequestID INT, IN p_PartID INT, IN p_Storeroom VARCHAR(3), IN p_FillQty DECIMAL(18,4),
    IN p_IssuedQty DECIMAL(18,4), IN p_FillPartStatusID INT, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.PartFill
       SET PartRequestID = p_PartRequestID, PartID = p_PartID, Storeroom = p_Storeroom, FillQty = COALESCE(p_FillQty, 0),
           IssuedQty = COALESCE(p_IssuedQty, 0), FillPartStatusID = p_FillPartStatusID,
           ModifiedUserID = p_ModifiedUserID, ModifiedDate = p_ModifiedDate
     WHERE PartFillID = p_PartFillID;
END //

CREATE PROCEDURE PartFillDelete(IN p_PartFillID INT)
BEGIN
    DELETE FROM maint.PartFill WHERE PartFillID = p_PartFillID;
END //

-- What has been filled for a request over all its parts.
CREATE PROCEDURE TotalFillQtyGet(IN p_PartRequestID INT)
BEGIN
    SELECT COALESCE(SUM(FillQty), 0) AS FillQty FROM maint.PartFill WHERE PartRequestID = p_PartRequestID;
END //

-- When a request's fills were last changed (NULL before its first fill).
CREATE PROCEDURE PartLatestFillDateTimeGet(IN p_PartRequestID INT)
BEGIN
    SELECT MAX(ModifiedDate) AS ModifiedDate FROM maint.PartFill WHERE PartRequestID = p_PartRequestID;
END //

-- ---------------------------------------------------------------------------------------------
-- Messages
-- ---------------------------------------------------------------------------------------------
-- A message by ID, the messages of a request, the messages of a technician (on one repair, unread
-- only), or (IsLastSent) the newest one sent to the technician (type 4), with the names of the user
-- who wrote it and the work order it is about.
CREATE PROCEDURE MessageGet(IN p_MessageID INT, IN p_PartRequestID INT, IN p_IsLastSent BOOLEAN, IN p_TechnicianID INT,
                            IN p_RepairID INT, IN p_IsUnreadMessages BOOLEAN)
BEGIN
    SELECT m.MessageID, m.MessageType, m.ReferenceID, m.TechnicianID, m.MessageBody, m.MessageSubject, m.IsRead,
           m.NotificationCount, m.CreatedDate, m.CreatedUserID, m.ModifiedDate, m.ModifiedUserID,
           COALESCE(p.FirstName, u.UserName) AS FirstName, p.MiddleInitial, COALESCE(p.LastName, '') AS LastName,
           COALESCE(rp.DocumentID, 0) AS DocumentID, COALESCE(a.AssetNumber, '') AS AssetNumber
      FROM maint.Message m
      LEFT JOIN security.Users u ON u.UserID = m.CreatedUserID
      LEFT JOIN faster.Person p ON p.PersonID = u.PersonID
      LEFT JOIN maint.PartRequest r ON r.PartRequestID = m.ReferenceID
      LEFT JOIN maint.Repair rp ON rp.RepairID = r.RepairID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = rp.DocumentID
      LEFT JOIN asset.Asset a ON a.AssetID = w.AssetID
     WHERE (p_MessageID IS NULL OR m.MessageID = p_MessageID)
       AND (p_PartRequestID IS NULL OR m.ReferenceID = p_PartRequestID)
       AND (p_TechnicianID IS NULL OR m.TechnicianID = p_TechnicianID)
       AND (p_RepairID IS NULL OR r.RepairID = p_RepairID)
       AND (COALESCE(p_IsUnreadMessages, 0) = 0 OR m.IsRead = 0)
       AND (COALESCE(p_IsLastSent, 0) = 0 OR m.MessageType = 4)
       AND (p_MessageID IS NOT NULL OR p_PartRequestID IS NOT NULL OR p_TechnicianID IS NOT NULL)
     ORDER BY CASE WHEN COALESCE(p_IsLastSent, 0) = 1 THEN -m.MessageID ELSE m.MessageID END;
END //

CREATE PROCEDURE MessageInsert(
    OUT p_MessageID INT, IN p_MessageType INT, IN p_ReferenceID INT, IN p_TechnicianID INT,
    IN p_MessageBody VARCHAR(1000), IN p_MessageSubject VARCHAR(120), IN p_IsRead BOOLEAN, IN p_NotificationCount INT,
    IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.Message (MessageType, ReferenceID, TechnicianID, MessageBody, MessageSubject, IsRead,
                               NotificationCount, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_MessageType, p_ReferenceID, p_TechnicianID, p_MessageBody, p_MessageSubject, COALESCE(p_IsRead, 0),
            p_NotificationCount, p_CreatedUserID, p_CreatedDate, p_ModifiedUserID, p_ModifiedDate);
    SET p_MessageID = LAST_INSERT_ID();
END //

CREATE PROCEDURE MessageUpdate(
    IN p_MessageID INT, IN p_IsRead BOOLEAN, IN p_NotificationCount INT, IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.Message
       SET IsRead = COALESCE(p_IsRead, 0), NotificationCount = p_NotificationCount, ModifiedUserID = p_ModifiedUserID,
           ModifiedDate = p_ModifiedDate
     WHERE MessageID = p_MessageID;
END //

CREATE PROCEDURE MessageDelete(IN p_MessageID INT)
BEGIN
    DELETE FROM maint.Message WHERE MessageID = p_MessageID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Part requests for the web service (webservice schema)
-- ---------------------------------------------------------------------------------------------
USE webservice;

DELIMITER //

-- The requests of the user's storerooms (of one storeroom, if given), with the asset, part and
-- repair the web service reads; Maint.PartRequestGet's query cut to those columns.
CREATE PROCEDURE IF NOT EXISTS PartRequestGet(IN p_Storeroom VARCHAR(50), IN p_UserID INT)
BEGIN
    SELECT r.PartRequestID, r.RepairID, r.PartID, r.TechnicianID, r.PartDesc, r.RequestComment, r.Storeroom,
           r.RequestedQty, r.IssuedQty, r.IssuedQty - r.ReturnedQty AS NetIssuedQty, r.RequestPartStatusID,
           r.ModifiedUserID, r.CreatedDate, r.AssigneeID, pt.PartNumber, pt.PartName, w.AssetID,
           CONCAT_WS(' / ', v.GroupDesc, v.ComponentDesc, v.ActionDesc) AS RepairDesc
      FROM maint.PartRequest r
      LEFT JOIN inventory.Part pt ON pt.PartID = r.PartID
      LEFT JOIN maint.Repair rp ON rp.RepairID = r.RepairID
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = rp.RepairGroupComponentActionID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = rp.DocumentID
     WHERE (p_Storeroom IS NULL OR r.Storeroom = p_Storeroom)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us
                                          WHERE us.UserID = p_UserID AND us.Storeroom = r.Storeroom))
     ORDER BY r.PartRequestID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Notes on a part request (inventory schema): what the parts room and the technician write about
-- an item asked for.
-- ---------------------------------------------------------------------------------------------
USE inventory;

CREATE TABLE ItemRequestNote (
    ItemRequestNoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartRequestID INT NOT NULL,
    ItemRequestNoteSubject VARCHAR(60) NULL,
    ItemRequestNoteText TEXT NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_ItemRequestNote_PartRequestID (PartRequestID)
);

DELIMITER //

-- One by ID or those of a request (0 filters nothing), newest first.
CREATE PROCEDURE ItemRequestNoteGet(IN p_ItemRequestNoteID INT, IN p_PartRequestID INT)
BEGIN
    SELECT n.ItemRequestNoteID, n.PartRequestID, n.ItemRequestNoteText, n.ItemRequestNoteSubject, n.CreatedUserID, n.CreatedDate,
           n.ModifiedUserID, n.ModifiedDate
      FROM inventory.ItemRequestNote n
     WHERE (COALESCE(p_ItemRequestNoteID, 0) = 0 OR n.ItemRequestNoteID = p_ItemRequestNoteID)
       AND (COALESCE(p_PartRequestID, 0) = 0 OR n.PartRequestID = p_PartRequestID)
     ORDER BY n.CreatedDate DESC, n.ItemRequestNoteID DESC;
END //

CREATE PROCEDURE ItemRequestNoteInsert(
    IN p_ItemRequestNoteText TEXT, IN p_ItemRequestNoteSubject VARCHAR(60), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    OUT p_ItemRequestNoteID INT, IN p_PartRequestID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO inventory.ItemRequestNote (PartRequestID, ItemRequestNoteSubject, ItemRequestNoteText, CreatedUserID, CreatedDate,
        ModifiedUserID, ModifiedDate)
    VALUES (p_PartRequestID, p_ItemRequestNoteSubject, p_ItemRequestNoteText, COALESCE(p_CreatedUserID, p_ModifiedUserID, 0),
        p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_ItemRequestNoteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE ItemRequestNoteUpdate(
    IN p_ItemRequestNoteText TEXT, IN p_ItemRequestNoteSubject VARCHAR(60), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_ItemRequestNoteID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.ItemRequestNote
       SET ItemRequestNoteText = p_ItemRequestNoteText, ItemRequestNoteSubject = p_ItemRequestNoteSubject,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE ItemRequestNoteID = p_ItemRequestNoteID;
END //

CREATE PROCEDURE ItemRequestNoteDelete(IN p_ItemRequestNoteID INT)
BEGIN
    DELETE FROM inventory.ItemRequestNote WHERE ItemRequestNoteID = p_ItemRequestNoteID;
END //

DELIMITER ;
