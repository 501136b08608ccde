-- Part master, continued: what hangs off a part (attachments, notes, substitutes,
-- custom specs, other charges, warranties, cycle number, barcode print jobs), the associations of
-- part lists (kits) with assets, classes and year/make/model, the stock quantities and costs read
-- from the inventory transactions (db/80_part.sql), the monthly part history, the counts
-- (physical and cyclical), the parts to reorder, the parts dashboard and the web-service part calls.

-- ---------------------------------------------------------------------------------------------
-- Attachments of a part (faster schema, like the vendor's and the asset's): the file itself in
-- Image, or on the file system under GuidName.
-- ---------------------------------------------------------------------------------------------
USE faster;

CREATE TABLE PartAttachment (
    AttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL,
    FileName VARCHAR(80) NOT NULL,
    FileExtension VARCHAR(10) NOT NULL,
    AttachCategoryID INT NOT NULL,
    Keywords VARCHAR(80) NOT NULL DEFAULT '',
    Description VARCHAR(160) NOT NULL DEFAULT '',
    Image LONGBLOB NULL,
    IsStoredOnFileSystem BOOLEAN NOT NULL DEFAULT 0,
    FileSize BIGINT NOT NULL DEFAULT 0,
    GuidName VARCHAR(36) NULL,
    KEY IX_PartAttachment_PartID (PartID)
);

DELIMITER //

-- One by ID or those of a part.
CREATE PROCEDURE PartAttachmentGet(IN p_AttachmentID INT, IN p_PartID INT)
BEGIN
    SELECT AttachmentID, PartID, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID, FileName, FileExtension,
           AttachCategoryID, Keywords, Description, Image, IsStoredOnFileSystem, FileSize, GuidName
      FROM faster.PartAttachment
     WHERE (p_AttachmentID IS NULL OR AttachmentID = p_AttachmentID)
       AND (p_PartID IS NULL OR PartID = p_PartID)
     ORDER BY AttachmentID;
END //

CREATE PROCEDURE PartAttachmentInsert(
    IN p_PartID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_FileName VARCHAR(80),
    IN p_FileExtension VARCHAR(10), IN p_AttachCategoryID INT, IN p_Keywords VARCHAR(80), IN p_Description VARCHAR(160),
    IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN, IN p_FileSize BIGINT, IN p_GuidName VARCHAR(36),
    OUT p_AttachmentID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO faster.PartAttachment (PartID, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID, FileName,
        FileExtension, AttachCategoryID, Keywords, Description, Image, IsStoredOnFileSystem, FileSize, GuidName)
    VALUES (p_PartID, p_CreatedDate, COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0), p_FileName,
        p_FileExtension, p_AttachCategoryID, COALESCE(p_Keywords, ''), COALESCE(p_Description, ''), p_Image,
        COALESCE(p_IsStoredOnFileSystem, 0), COALESCE(p_FileSize, 0), p_GuidName);
    SET p_AttachmentID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartAttachmentUpdate(
    IN p_PartID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_FileName VARCHAR(80),
    IN p_FileExtension VARCHAR(10), IN p_AttachCategoryID INT, IN p_Keywords VARCHAR(80), IN p_Description VARCHAR(160),
    IN p_Image LONGBLOB, IN p_IsStoredOnFileSystem BOOLEAN, IN p_FileSize BIGINT, IN p_GuidName VARCHAR(36),
    IN p_AttachmentID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.PartAttachment
       SET PartID = p_PartID, ModifiedDate = p_ModifiedDate, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           FileName = p_FileName, FileExtension = p_FileExtension, AttachCategoryID = p_AttachCategoryID,
           Keywords = COALESCE(p_Keywords, ''), Description = COALESCE(p_Description, ''), Image = p_Image,
           IsStoredOnFileSystem = COALESCE(p_IsStoredOnFileSystem, 0), FileSize = COALESCE(p_FileSize, 0), GuidName = p_GuidName
     WHERE AttachmentID = p_AttachmentID;
END //

CREATE PROCEDURE PartAttachmentDelete(IN p_AttachmentID INT)
BEGIN
    DELETE FROM faster.PartAttachment WHERE AttachmentID = p_AttachmentID;
END //

DELIMITER ;

USE inventory;

-- ---------------------------------------------------------------------------------------------
-- Satellites of a part
-- ---------------------------------------------------------------------------------------------
CREATE TABLE PartNote (
    PartNoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    PartNoteSubject VARCHAR(60) NOT NULL DEFAULT '',
    PartNoteText TEXT NOT NULL,
    PartNoteCreatedUserID INT NOT NULL DEFAULT 0,
    PartNoteCreatedDate DATETIME NOT NULL,
    PartNoteModifiedUserID INT NOT NULL DEFAULT 0,
    PartNoteModifiedDate DATETIME NOT NULL,
    KEY IX_PartNote_PartID (PartID)
);

-- Parts that may be used instead of a part (PartSubstituteID is the other part's PartID); a
-- merge records the parts the pair went into.
CREATE TABLE PartSubstitute (
    PartID INT NOT NULL,
    PartSubstituteID INT NOT NULL,
    MergedIntoPartID INT NULL,
    MergedIntoPartSubstituteID INT NULL,
    PRIMARY KEY (PartID, PartSubstituteID)
);

-- Free-form specifications of a part under a category and type (faster.TLPartCustomSpecCategory,
-- TLPartCustomSpecType, db/34_tablelookup_c.sql).
CREATE TABLE PartCustomSpec (
    PartCustomSpecID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    PartCustomSpecCategoryID INT NOT NULL,
    PartCustomSpecTypeID INT NOT NULL,
    PartCustomSpecName VARCHAR(120) NOT NULL,
    PartCustomSpecNumber VARCHAR(50) NULL,
    PartCustomSpecDesc VARCHAR(500) NULL,
    PartCustomSpecQty DECIMAL(18,2) NULL,
    KEY IX_PartCustomSpec_PartID (PartID)
);

-- Charges that go with a part (core deposit, disposal fee, ...): one per charge type.
CREATE TABLE PartOtherCharge (
    OtherChargeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartID INT NOT NULL,
    OtherChargeTypeID INT NOT NULL,
    OtherChargeUnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
    OtherChargeTax DECIMAL(18,4) NOT NULL DEFAULT 0,
    UNIQUE KEY UX_PartOtherCharge (PartID, OtherChargeTypeID)
);

-- Barcode labels waiting to be printed, one print job per GUID.
CREATE TABLE BarcodePrintDetails (
    GUID VARCHAR(50) NOT NULL PRIMARY KEY,
    ReportPrintDate DATETIME NOT NULL,
    PartID INT NULL,
    PartNumber VARCHAR(50) NULL,
    Storeroom VARCHAR(50) NULL,
    TransferToPartID INT NULL,
    BarcodeToPrint INT NOT NULL DEFAULT 1,
    ReportPrintDateLabel VARCHAR(50) NULL,
    TextToPrint VARCHAR(255) NULL,
    BarcodeValueToPrint VARCHAR(255) NULL,
    Source VARCHAR(50) NULL,
    BarcodeImage LONGBLOB NULL
);

-- The storerooms each user's parts dashboard shows issues and receipts of (comma-separated IDs).
CREATE TABLE DashboardStorerooms (
    UserID INT NOT NULL PRIMARY KEY,
    InventoryIssueStoreroomIDs VARCHAR(1000) NOT NULL DEFAULT '',
    InventoryReceiveStoreroomIDs VARCHAR(1000) NOT NULL DEFAULT ''
);

DELIMITER //

-- Notes: one by ID, or those of a part (newest first), with the names of who wrote and changed them.
CREATE PROCEDURE PartNoteGet(IN p_PartNoteID INT, IN p_PartID INT)
BEGIN
    SELECT n.PartNoteID, n.PartID, n.PartNoteText, n.PartNoteSubject, n.PartNoteCreatedUserID,
           cp.FirstName AS PartNoteCreatedUserFirstName, cp.LastName AS PartNoteCreatedUserLastName, n.PartNoteCreatedDate,
           n.PartNoteModifiedUserID, mp.FirstName AS PartNoteModifiedUserFirstName, mp.LastName AS PartNoteModifiedUserLastName,
           n.PartNoteModifiedDate
      FROM inventory.PartNote n
      LEFT JOIN security.Users cu ON cu.UserID = n.PartNoteCreatedUserID
      LEFT JOIN faster.Person cp ON cp.PersonID = cu.PersonID
      LEFT JOIN security.Users mu ON mu.UserID = n.PartNoteModifiedUserID
      LEFT JOIN faster.Person mp ON mp.PersonID = mu.PersonID
     WHERE (p_PartNoteID IS NULL OR n.PartNoteID = p_PartNoteID)
       AND (p_PartID IS NULL OR n.PartID = p_PartID)
     ORDER BY n.PartNoteCreatedDate DESC, n.PartNoteID DESC;
END //

CREATE PROCEDURE PartNoteInsert(
    IN p_PartID INT, IN p_PartNoteText TEXT, IN p_PartNoteSubject VARCHAR(60), IN p_PartNoteModifiedUserID INT,
    OUT p_PartNoteModifiedDate DATETIME, OUT p_PartNoteID INT, OUT p_PartNoteCreatedDate DATETIME, IN p_PartNoteCreatedUserID INT)
BEGIN
    SET p_PartNoteCreatedDate = UTC_TIMESTAMP();
    SET p_PartNoteModifiedDate = p_PartNoteCreatedDate;
    INSERT INTO inventory.PartNote (PartID, PartNoteSubject, PartNoteText, PartNoteCreatedUserID, PartNoteCreatedDate,
        PartNoteModifiedUserID, PartNoteModifiedDate)
    VALUES (p_PartID, COALESCE(p_PartNoteSubject, ''), p_PartNoteText, COALESCE(p_PartNoteCreatedUserID, p_PartNoteModifiedUserID, 0),
        p_PartNoteCreatedDate, COALESCE(p_PartNoteModifiedUserID, 0), p_PartNoteModifiedDate);
    SET p_PartNoteID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartNoteUpdate(
    IN p_PartID INT, IN p_PartNoteText TEXT, IN p_PartNoteSubject VARCHAR(60), IN p_PartNoteModifiedUserID INT,
    OUT p_PartNoteModifiedDate DATETIME, IN p_PartNoteID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_PartNoteModifiedDate = UTC_TIMESTAMP();
    UPDATE inventory.PartNote
       SET PartID = p_PartID, PartNoteText = p_PartNoteText, PartNoteSubject = COALESCE(p_PartNoteSubject, ''),
           PartNoteModifiedUserID = COALESCE(p_PartNoteModifiedUserID, 0), PartNoteModifiedDate = p_PartNoteModifiedDate
     WHERE PartNoteID = p_PartNoteID;
END //

CREATE PROCEDURE PartNoteDelete(IN p_PartNoteID INT)
BEGIN
    DELETE FROM inventory.PartNote WHERE PartNoteID = p_PartNoteID;
END //

-- Substitutes: those of a part, one pair, or all, with the substitute part's number, storeroom and names.
CREATE PROCEDURE PartSubstituteGet(IN p_PartID INT, IN p_PartSubstituteID INT)
BEGIN
    SELECT s.PartID, s.PartSubstituteID, p.PartNumber, p.Storeroom, COALESCE(st.StoreroomDesc, '') AS StoreroomDesc,
           p.PartName, p.PartDesc
      FROM inventory.PartSubstitute s
      LEFT JOIN inventory.Part p ON p.PartID = s.PartSubstituteID
      LEFT JOIN faster.TLStoreroom st ON st.Storeroom = p.Storeroom
     WHERE (p_PartID IS NULL OR s.PartID = p_PartID)
       AND (p_PartSubstituteID IS NULL OR s.PartSubstituteID = p_PartSubstituteID)
     ORDER BY s.PartID, p.PartNumber, p.Storeroom;
END //

CREATE PROCEDURE PartSubstituteInsert(IN p_PartID INT, IN p_PartSubstituteID INT)
BEGIN
    INSERT INTO inventory.PartSubstitute (PartID, PartSubstituteID) VALUES (p_PartID, p_PartSubstituteID);
END //

-- Records the parts the pair went into when one of them was merged.
CREATE PROCEDURE PartSubstituteUpdate(IN p_PartID INT, IN p_PartSubstituteID INT, IN p_MergedIntoPartID INT,
    IN p_MergedIntoPartSubstituteID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE inventory.PartSubstitute
       SET MergedIntoPartID = p_MergedIntoPartID, MergedIntoPartSubstituteID = p_MergedIntoPartSubstituteID
     WHERE PartID = p_PartID AND PartSubstituteID = p_PartSubstituteID;
END //

CREATE PROCEDURE PartSubstituteDelete(IN p_PartID INT, IN p_PartSubstituteID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartSubstitute WHERE PartID = p_PartID AND PartSubstituteID = p_PartSubstituteID;
END //

-- Custom specs: one by ID, those of a part (all or one category), with the category and type names.
CREATE PROCEDURE PartCustomSpecGet(IN p_PartCustomSpecID INT, IN p_PartID INT, IN p_PartCustomSpecCategoryID INT)
BEGIN
    SELECT s.PartCustomSpecID, s.PartID, s.PartCustomSpecCategoryID, c.PartCustomSpecCategory, s.PartCustomSpecTypeID,
           t.PartCustomSpecType, s.PartCustomSpecName, s.PartCustomSpecNumber, s.PartCustomSpecDesc, s.PartCustomSpecQty
      FROM inventory.PartCustomSpec s
      LEFT JOIN faster.TLPartCustomSpecCategory c ON c.PartCustomSpecCategoryID = s.PartCustomSpecCategoryID
      LEFT JOIN faster.TLPartCustomSpecType t ON t.PartCustomSpecTypeID = s.PartCustomSpecTypeID
     WHERE (p_PartCustomSpecID IS NULL OR s.PartCustomSpecID = p_PartCustomSpecID)
       AND (p_PartID IS NULL OR s.PartID = p_PartID)
       AND (p_PartCustomSpecCategoryID IS NULL OR s.PartCustomSpecCategoryID = p_PartCustomSpecCategoryID)
     ORDER BY c.PartCustomSpecCategory, t.PartCustomSpecType, s.PartCustomSpecID;
END //

CREATE PROCEDURE PartCustomSpecGetAllByPartID(IN p_PartID INT)
BEGIN
    CALL inventory.PartCustomSpecGet(NULL, p_PartID, NULL);
END //

CREATE PROCEDURE PartCustomSpecGetAllByCategory(IN p_PartID INT, IN p_PartCustomSpecCategoryID INT)
BEGIN
    CALL inventory.PartCustomSpecGet(NULL, p_PartID, p_PartCustomSpecCategoryID);
END //

-- A spec typed in with a new type (no type ID, a type name) adds that type (or takes the one of
-- that name); then the spec is written under its category (the category's name is not kept here).
CREATE PROCEDURE PartCustomSpecInsert(
    IN p_PartID INT, IN p_PartCustomSpecCategoryID INT, IN p_PartCustomSpecTypeID INT, IN p_PartCustomSpecType VARCHAR(60),
    IN p_PartCustomSpecName VARCHAR(120), IN p_PartCustomSpecNumber VARCHAR(50), IN p_PartCustomSpecDesc VARCHAR(500),
    IN p_PartCustomSpecQty DECIMAL(18,2), IN p_PartCustomSpecCategory VARCHAR(60), OUT p_PartCustomSpecID INT)
BEGIN
    DECLARE v_TypeID INT DEFAULT NULLIF(p_PartCustomSpecTypeID, 0);
    IF v_TypeID IS NULL AND COALESCE(p_PartCustomSpecType, '') <> '' THEN
        SET v_TypeID = (SELECT PartCustomSpecTypeID FROM faster.TLPartCustomSpecType
                         WHERE PartCustomSpecType = p_PartCustomSpecType LIMIT 1);
        IF v_TypeID IS NULL THEN
            SET v_TypeID = (SELECT COALESCE(MAX(PartCustomSpecTypeID), 0) + 1 FROM faster.TLPartCustomSpecType);
            INSERT INTO faster.TLPartCustomSpecType (PartCustomSpecTypeID, PartCustomSpecType, IsObsolete)
            VALUES (v_TypeID, p_PartCustomSpecType, 0);
        END IF;
    END IF;
    INSERT INTO inventory.PartCustomSpec (PartID, PartCustomSpecCategoryID, PartCustomSpecTypeID, PartCustomSpecName,
        PartCustomSpecNumber, PartCustomSpecDesc, PartCustomSpecQty)
    VALUES (p_PartID, p_PartCustomSpecCategoryID, COALESCE(v_TypeID, 0), p_PartCustomSpecName, p_PartCustomSpecNumber,
        p_PartCustomSpecDesc, p_PartCustomSpecQty);
    SET p_PartCustomSpecID = LAST_INSERT_ID();
END //

CREATE PROCEDURE PartCustomSpecUpdate(
    IN p_PartID INT, IN p_PartCustomSpecCategoryID INT, IN p_PartCustomSpecTypeID INT, IN p_PartCustomSpecType VARCHAR(60),
    IN p_PartCustomSpecName VARCHAR(120), IN p_PartCustomSpecNumber VARCHAR(50), IN p_PartCustomSpecDesc VARCHAR(500),
    IN p_PartCustomSpecQty DECIMAL(18,2), IN p_PartCustomSpecID INT)
BEGIN
    DECLARE v_TypeID INT DEFAULT NULLIF(p_PartCustomSpecTypeID, 0);
    IF v_TypeID IS NULL AND COALESCE(p_PartCustomSpecType, '') <> '' THEN
        SET v_TypeID = (SELECT PartCustomSpecTypeID FROM faster.TLPartCustomSpecType
                         WHERE PartCustomSpecType = p_PartCustomSpecType LIMIT 1);
        IF v_TypeID IS NULL THEN
            SET v_TypeID = (SELECT COALESCE(MAX(PartCustomSpecTypeID), 0) + 1 FROM faster.TLPartCustomSpecType);
            INSERT INTO faster.TLPartCustomSpecType (PartCustomSpecTypeID, PartCustomSpecType, IsObsolete)
            VALUES (v_TypeID, p_PartCustomSpecType, 0);
        END IF;
    END IF;
    UPDATE inventory.PartCustomSpec
       SET PartID = p_PartID, PartCustomSpecCategoryID = p_PartCustomSpecCategoryID,
           PartCustomSpecTypeID = COALESCE(v_TypeID, 0), PartCustomSpecName = p_PartCustomSpecName,
           PartCustomSpecNumber = p_PartCustomSpecNumber, PartCustomSpecDesc = p_PartCustomSpecDesc,
           PartCustomSpecQty = p_PartCustomSpecQty
     WHERE PartCustomSpecID = p_PartCustomSpecID;
END //

CREATE PROCEDURE PartCustomSpecDelete(IN p_PartCustomSpecID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartCustomSpec WHERE PartCustomSpecID = p_PartCustomSpecID;
END //

-- Other charges: one by ID, or those of a part (one charge type by name), with the type's name.
CREATE PROCEDURE PartOtherChargeGet(IN p_OtherChargeID INT, IN p_PartID INT, IN p_OtherChargeType VARCHAR(50))
BEGIN
    SELECT c.OtherChargeID, c.OtherChargeTypeID, c.PartID, c.OtherChargeUnitPrice, c.OtherChargeTax,
           COALESCE(t.OtherChargeType, '') AS OtherChargeType
      FROM inventory.PartOtherCharge c
      LEFT JOIN faster.TLOtherChargeType t ON t.OtherChargeTypeID = c.OtherChargeTypeID
     WHERE (p_OtherChargeID IS NULL OR c.OtherChargeID = p_OtherChargeID)
       AND (p_PartID IS NULL OR c.PartID = p_PartID)
       AND (p_OtherChargeType IS NULL OR t.OtherChargeType = p_OtherChargeType)
     ORDER BY t.OtherChargeType, c.OtherChargeID;
END //

CREATE PROCEDURE PartOtherChargeInsert(OUT p_OtherChargeID INT, IN p_PartID INT, IN p_OtherChargeTypeID INT,
    IN p_OtherChargeUnitPrice DECIMAL(18,4), IN p_OtherChargeTax DECIMAL(18,4), IN p_ContextInfo VARCHAR(255))
BEGIN
    INSERT INTO inventory.PartOtherCharge (PartID, OtherChargeTypeID, OtherChargeUnitPrice, OtherChargeTax)
    VALUES (p_PartID, p_OtherChargeTypeID, COALESCE(p_OtherChargeUnitPrice, 0), COALESCE(p_OtherChargeTax, 0));
    SET p_OtherChargeID = LAST_INSERT_ID();
END //

-- The caller sends the part and charge type (one charge of a type per part), not the charge's ID.
CREATE PROCEDURE PartOtherChargeUpdate(IN p_PartID INT, IN p_OtherChargeTypeID INT, IN p_OtherChargeUnitPrice DECIMAL(18,4),
    IN p_OtherChargeTax DECIMAL(18,4), IN p_ContextInfo VARCHAR(255), IN p_OtherChargeID INT)
BEGIN
    UPDATE inventory.PartOtherCharge
       SET OtherChargeTypeID = p_OtherChargeTypeID, OtherChargeUnitPrice = COALESCE(p_OtherChargeUnitPrice, 0),
           OtherChargeTax = COALESCE(p_OtherChargeTax, 0)
     WHERE (p_OtherChargeID IS NOT NULL AND OtherChargeID = p_OtherChargeID)
        OR (p_OtherChargeID IS NULL AND PartID = p_PartID AND OtherChargeTypeID = p_OtherChargeTypeID);
END //

CREATE PROCEDURE PartOtherChargeDelete(IN p_OtherChargeID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartOtherCharge WHERE OtherChargeID = p_OtherChargeID;
END //

-- ---------------------------------------------------------------------------------------------
-- Warranty terms of a part (inventory.PartWarranty with PartWarrantyDateCycle or PartWarrantyMeterCycle,
-- db/82_inventory.sql): by date cycle or by meter.
-- ---------------------------------------------------------------------------------------------
-- A row when the part has a warranty of the vendor with the same date cycle and length (or meter
-- type and length).
CREATE PROCEDURE WarrantyIsExists(IN p_PartID INT, IN p_VendorID INT, IN p_DateCycleID INT, IN p_WarrantyDateCycleLength INT,
    IN p_MeterTypeID INT, IN p_WarrantyMeterCycleLength INT)
BEGIN
    SELECT w.PartWarrantyID
      FROM inventory.PartWarranty w
      LEFT JOIN inventory.PartWarrantyDateCycle wd ON wd.PartWarrantyID = w.PartWarrantyID
      LEFT JOIN inventory.PartWarrantyMeterCycle wm ON wm.PartWarrantyID = w.PartWarrantyID
     WHERE w.PartID = p_PartID AND w.VendorID <=> p_VendorID
       AND ((p_DateCycleID IS NOT NULL AND wd.DateCycleID = p_DateCycleID AND wd.WarrantyDateCycleLength <=> p_WarrantyDateCycleLength)
            OR (p_MeterTypeID IS NOT NULL AND wm.MeterTypeID = p_MeterTypeID AND wm.WarrantyMeterCycleLength <=> p_WarrantyMeterCycleLength))
     LIMIT 1;
END //

CREATE PROCEDURE PartWarrantyWithDateCycleInsert(IN p_PartID INT, IN p_VendorID INT, IN p_PartWarrantyDesc VARCHAR(500),
    IN p_ContextInfo VARCHAR(255), OUT p_PartWarrantyID INT, IN p_DateCycleID INT, IN p_WarrantyDateCycleLength INT)
BEGIN
    INSERT INTO inventory.PartWarranty (PartID, VendorID, PartWarrantyDesc) VALUES (p_PartID, p_VendorID, p_PartWarrantyDesc);
    SET p_PartWarrantyID = LAST_INSERT_ID();
    INSERT INTO inventory.PartWarrantyDateCycle (PartWarrantyID, DateCycleID, WarrantyDateCycleLength)
    VALUES (p_PartWarrantyID, p_DateCycleID, p_WarrantyDateCycleLength);
END //

CREATE PROCEDURE PartWarrantyWithMeterCycleInsert(IN p_PartID INT, IN p_VendorID INT, IN p_PartWarrantyDesc VARCHAR(500),
    IN p_ContextInfo VARCHAR(255), OUT p_PartWarrantyID INT, IN p_MeterTypeID INT, IN p_WarrantyMeterCycleLength INT)
BEGIN
    INSERT INTO inventory.PartWarranty (PartID, VendorID, PartWarrantyDesc) VALUES (p_PartID, p_VendorID, p_PartWarrantyDesc);
    SET p_PartWarrantyID = LAST_INSERT_ID();
    INSERT INTO inventory.PartWarrantyMeterCycle (PartWarrantyID, MeterTypeID, WarrantyMeterCycleLength)
    VALUES (p_PartWarrantyID, p_MeterTypeID, p_WarrantyMeterCycleLength);
END //

-- Neither cycle: the vendor and description only, the cycles cleared.
CREATE PROCEDURE PartWarrantyUpdate(IN p_PartID INT, IN p_VendorID INT, IN p_PartWarrantyDesc VARCHAR(500),
    IN p_ContextInfo VARCHAR(255), IN p_PartWarrantyID INT)
BEGIN
    UPDATE inventory.PartWarranty
       SET PartID = p_PartID, VendorID = p_VendorID, PartWarrantyDesc = p_PartWarrantyDesc
     WHERE PartWarrantyID = p_PartWarrantyID;
    DELETE FROM inventory.PartWarrantyDateCycle WHERE PartWarrantyID = p_PartWarrantyID;
    DELETE FROM inventory.PartWarrantyMeterCycle WHERE PartWarrantyID = p_PartWarrantyID;
END //

-- A warranty by date cycle (any meter cycle it had is cleared).
CREATE PROCEDURE PartWarrantyWithDateCycleUpdate(IN p_PartID INT, IN p_VendorID INT, IN p_PartWarrantyDesc VARCHAR(500),
    IN p_ContextInfo VARCHAR(255), IN p_PartWarrantyID INT, IN p_DateCycleID INT, IN p_WarrantyDateCycleLength INT)
BEGIN
    UPDATE inventory.PartWarranty
       SET PartID = p_PartID, VendorID = p_VendorID, PartWarrantyDesc = p_PartWarrantyDesc
     WHERE PartWarrantyID = p_PartWarrantyID;
    DELETE FROM inventory.PartWarrantyMeterCycle WHERE PartWarrantyID = p_PartWarrantyID;
    REPLACE INTO inventory.PartWarrantyDateCycle (PartWarrantyID, DateCycleID, WarrantyDateCycleLength)
    VALUES (p_PartWarrantyID, p_DateCycleID, p_WarrantyDateCycleLength);
END //

-- A warranty by meter (any date cycle it had is cleared).
CREATE PROCEDURE PartWarrantyWithMeterCycleUpdate(IN p_PartID INT, IN p_VendorID INT, IN p_PartWarrantyDesc VARCHAR(500),
    IN p_ContextInfo VARCHAR(255), IN p_PartWarrantyID INT, IN p_MeterTypeID INT, IN p_WarrantyMeterCycleLength INT)
BEGIN
    UPDATE inventory.PartWarranty
       SET PartID = p_PartID, VendorID = p_VendorID, PartWarrantyDesc = p_PartWarrantyDesc
     WHERE PartWarrantyID = p_PartWarrantyID;
    DELETE FROM inventory.PartWarrantyDateCycle WHERE PartWarrantyID = p_PartWarrantyID;
    REPLACE INTO inventory.PartWarrantyMeterCycle (PartWarrantyID, MeterTypeID, WarrantyMeterCycleLength)
    VALUES (p_PartWarrantyID, p_MeterTypeID, p_WarrantyMeterCycleLength);
END //

CREATE PROCEDURE PartWarrantyDelete(IN p_PartWarrantyID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM inventory.PartWarranty WHERE PartWarrantyID = p_PartWarrantyID;
END //

-- ---------------------------------------------------------------------------------------------
-- Cycle number (which count cycle of its storeroom a part is counted in), barcode print jobs,
-- the parts dashboard's storerooms.
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE CycleNumberGet(IN p_PartID INT)
BEGIN
    SELECT PartID, CycleNumber FROM inventory.Part WHERE PartID = p_PartID;
END //

-- One part, or every part of a comma-separated list of part IDs (p_Parts).
CREATE PROCEDURE CycleNumberUpdate(IN p_PartID INT, IN p_Parts TEXT, IN p_CycleNumber INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    UPDATE inventory.Part
       SET CycleNumber = COALESCE(p_CycleNumber, 0), ModifiedDate = NOW()
     WHERE (p_PartID IS NOT NULL AND PartID = p_PartID)
        OR (p_PartID IS NULL AND FIND_IN_SET(PartID, REPLACE(COALESCE(p_Parts, ''), ' ', '')) > 0);
END //

-- A print job; the part by ID, else by number and storeroom.
CREATE PROCEDURE BarcodePrintDetailsInsert(IN p_GUID VARCHAR(50), IN p_BarcodeToPrint INT, IN p_ReportPrintDateLabel VARCHAR(50),
    IN p_Source VARCHAR(50), IN p_BarcodeImage LONGBLOB, IN p_PartID INT, IN p_PartNumber VARCHAR(50), IN p_StoreRoom VARCHAR(50),
    IN p_TrasterToPartID INT, IN p_TextToPrint VARCHAR(255), IN p_BarcodeValueToPrint VARCHAR(255))
BEGIN
    INSERT INTO inventory.BarcodePrintDetails (GUID, ReportPrintDate, PartID, PartNumber, Storeroom, TransferToPartID,
        BarcodeToPrint, ReportPrintDateLabel, TextToPrint, BarcodeValueToPrint, Source, BarcodeImage)
    VALUES (p_GUID, UTC_TIMESTAMP(),
        COALESCE(p_PartID, (SELECT PartID FROM inventory.Part WHERE PartNumber = p_PartNumber AND Storeroom = p_StoreRoom)),
        COALESCE(p_PartNumber, (SELECT PartNumber FROM inventory.Part WHERE PartID = p_PartID)), p_StoreRoom, p_TrasterToPartID,
        COALESCE(p_BarcodeToPrint, 1), p_ReportPrintDateLabel, p_TextToPrint, p_BarcodeValueToPrint, p_Source, p_BarcodeImage);
END //

CREATE PROCEDURE BarcodePrintDetailsDelete(IN p_GUID VARCHAR(50))
BEGIN
    DELETE FROM inventory.BarcodePrintDetails WHERE GUID = p_GUID;
END //

CREATE PROCEDURE DashboardStoreroomsGet(IN p_UserID INT)
BEGIN
    SELECT UserID, InventoryIssueStoreroomIDs, InventoryReceiveStoreroomIDs
      FROM inventory.DashboardStorerooms
     WHERE UserID = p_UserID;
END //

CREATE PROCEDURE DashboardStoreroomsInsert(IN p_UserID INT, IN p_InventoryIssueStoreroomIDs VARCHAR(1000),
    IN p_InventoryReceiveStoreroomIDs VARCHAR(1000))
BEGIN
    INSERT INTO inventory.DashboardStorerooms (UserID, InventoryIssueStoreroomIDs, InventoryReceiveStoreroomIDs)
    VALUES (p_UserID, COALESCE(p_InventoryIssueStoreroomIDs, ''), COALESCE(p_InventoryReceiveStoreroomIDs, ''));
END //

CREATE PROCEDURE DashboardStoreroomsUpdate(IN p_UserID INT, IN p_InventoryIssueStoreroomIDs VARCHAR(1000),
    IN p_InventoryReceiveStoreroomIDs VARCHAR(1000))
BEGIN
    UPDATE inventory.DashboardStorerooms
       SET InventoryIssueStoreroomIDs = COALESCE(p_InventoryIssueStoreroomIDs, ''),
           InventoryReceiveStoreroomIDs = COALESCE(p_InventoryReceiveStoreroomIDs, '')
     WHERE UserID = p_UserID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- What a part list (kit) is associated with: assets, classes, or year/make/model (engine) rows,
-- as its RelationByID says (Application.Common.RelationBy). They go with the list.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE PartListAsset (
    PartListID INT NOT NULL,
    AssetID INT NOT NULL,
    PRIMARY KEY (PartListID, AssetID),
    CONSTRAINT FK_PartListAsset_PartList FOREIGN KEY (PartListID) REFERENCES PartList (PartListID) ON DELETE CASCADE
);

CREATE TABLE PartListClass (
    PartListID INT NOT NULL,
    ClassID INT NOT NULL,
    PRIMARY KEY (PartListID, ClassID),
    CONSTRAINT FK_PartListClass_PartList FOREIGN KEY (PartListID) REFERENCES PartList (PartListID) ON DELETE CASCADE
);

CREATE TABLE PartListAssetDetail (
    PartListAssetDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartListID INT NOT NULL,
    `Year` SMALLINT NOT NULL DEFAULT 0,
    MakeID INT NOT NULL,
    ModelID INT NOT NULL,
    EngineID INT NULL,
    UNIQUE KEY UX_PartListAssetDetail (PartListID, `Year`, MakeID, ModelID),
    CONSTRAINT FK_PartListAssetDetail_PartList FOREIGN KEY (PartListID) REFERENCES PartList (PartListID) ON DELETE CASCADE
);

DELIMITER //

CREATE PROCEDURE PartListAssetGet(IN p_PartListID INT, IN p_AssetID INT)
BEGIN
    SELECT la.PartListID, la.AssetID
      FROM inventory.PartListAsset la
     WHERE la.PartListID = p_PartListID
       AND (p_AssetID IS NULL OR la.AssetID = p_AssetID)
     ORDER BY la.AssetID;
END //

-- A row when another list of the same repair group/component and association type has the asset.
CREATE PROCEDURE PartListAssetIsExists(IN p_PartListID INT, IN p_AssetID INT, IN p_RepairGroupComponentID INT,
    IN p_AssociationTypeID INT)
BEGIN
    SELECT la.PartListID
      FROM inventory.PartListAsset la
      JOIN inventory.PartList l ON l.PartListID = la.PartListID
     WHERE la.AssetID = p_AssetID AND la.PartListID <> COALESCE(p_PartListID, 0)
       AND l.RepairGroupComponentID = p_RepairGroupComponentID AND l.RelationByID = p_AssociationTypeID
     LIMIT 1;
END //

CREATE PROCEDURE PartListAssetInsert(IN p_PartListID INT, IN p_AssetID INT)
BEGIN
    INSERT INTO inventory.PartListAsset (PartListID, AssetID) VALUES (p_PartListID, p_AssetID);
END //

-- The pair is the whole row: the update finds it again (one row).
CREATE PROCEDURE PartListAssetUpdate(IN p_PartListID INT, IN p_AssetID INT)
BEGIN
    UPDATE inventory.PartListAsset SET AssetID = p_AssetID WHERE PartListID = p_PartListID AND AssetID = p_AssetID;
END //

CREATE PROCEDURE PartListAssetDelete(IN p_PartListID INT, IN p_AssetID INT)
BEGIN
    DELETE FROM inventory.PartListAsset WHERE PartListID = p_PartListID AND AssetID = p_AssetID;
END //

CREATE PROCEDURE PartListPartClassGet(IN p_PartListID INT, IN p_ClassID INT)
BEGIN
    SELECT lc.PartListID, lc.ClassID
      FROM inventory.PartListClass lc
     WHERE lc.PartListID = p_PartListID
       AND (p_ClassID IS NULL OR lc.ClassID = p_ClassID)
     ORDER BY lc.ClassID;
END //

-- A row when another list of the same repair group/component and association type has the class.
CREATE PROCEDURE PartListClassIsExists(IN p_PartListID INT, IN p_RepairGroupComponentID INT, IN p_AssociationTypeID INT,
    IN p_ClassID INT)
BEGIN
    SELECT lc.PartListID
      FROM inventory.PartListClass lc
      JOIN inventory.PartList l ON l.PartListID = lc.PartListID
     WHERE lc.ClassID = p_ClassID AND lc.PartListID <> COALESCE(p_PartListID, 0)
       AND l.RepairGroupComponentID = p_RepairGroupComponentID AND l.RelationByID = p_AssociationTypeID
     LIMIT 1;
END //

CREATE PROCEDURE PartListPartClassInsert(IN p_PartListID INT, IN p_ClassID INT)
BEGIN
    INSERT INTO inventory.PartListClass (PartListID, ClassID) VALUES (p_PartListID, p_ClassID);
END //

CREATE PROCEDURE PartListPartClassUpdate(IN p_PartListID INT, IN p_ClassID INT)
BEGIN
    UPDATE inventory.PartListClass SET ClassID = p_ClassID WHERE PartListID = p_PartListID AND ClassID = p_ClassID;
END //

CREATE PROCEDURE PartListPartClassDelete(IN p_PartListID INT, IN p_ClassID INT)
BEGIN
    DELETE FROM inventory.PartListClass WHERE PartListID = p_PartListID AND ClassID = p_ClassID;
END //

-- Year/make/model rows of a list (one combination when given).
CREATE PROCEDURE PartListMakeModelGet(IN p_PartListID INT, IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT)
BEGIN
    SELECT d.PartListAssetDetailID, d.PartListID, d.`Year`, d.MakeID, d.ModelID, d.EngineID
      FROM inventory.PartListAssetDetail d
     WHERE d.PartListID = p_PartListID
       AND (p_Year IS NULL OR d.`Year` = p_Year)
       AND (p_MakeID IS NULL OR d.MakeID = p_MakeID)
       AND (p_ModelID IS NULL OR d.ModelID = p_ModelID)
     ORDER BY d.`Year`, d.MakeID, d.ModelID;
END //

-- A row when another list of the same repair group/component and association type has the year/make/model.
CREATE PROCEDURE PartListMakeModelIsExists(IN p_PartListID INT, IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT,
    IN p_RepairGroupComponentID INT, IN p_AssociationTypeID INT)
BEGIN
    SELECT d.PartListAssetDetailID
      FROM inventory.PartListAssetDetail d
      JOIN inventory.PartList l ON l.PartListID = d.PartListID
     WHERE d.`Year` = p_Year AND d.MakeID = p_MakeID AND d.ModelID = p_ModelID AND d.PartListID <> COALESCE(p_PartListID, 0)
       AND l.RepairGroupComponentID = p_RepairGroupComponentID AND l.RelationByID = p_AssociationTypeID
     LIMIT 1;
END //

CREATE PROCEDURE PartListMakeModelInsert(IN p_PartListID INT, IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT, IN p_EngineID INT)
BEGIN
    INSERT INTO inventory.PartListAssetDetail (PartListID, `Year`, MakeID, ModelID, EngineID)
    VALUES (p_PartListID, COALESCE(p_Year, 0), p_MakeID, p_ModelID, p_EngineID);
END //

-- The caller sends the combination, not the row's ID: the engine of that row changes.
CREATE PROCEDURE PartListMakeModelUpdate(IN p_PartListID INT, IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT, IN p_EngineID INT)
BEGIN
    UPDATE inventory.PartListAssetDetail
       SET EngineID = p_EngineID
     WHERE PartListID = p_PartListID AND `Year` = COALESCE(p_Year, 0) AND MakeID = p_MakeID AND ModelID = p_ModelID;
END //

CREATE PROCEDURE PartListMakeModelDelete(IN p_PartListAssetDetailID INT)
BEGIN
    DELETE FROM inventory.PartListAssetDetail WHERE PartListAssetDetailID = p_PartListAssetDetailID;
END //

-- What a list is associated with, by its association type: its assets (with organization), its
-- classes, or its year/make/model rows (with engine); an asset or class narrows the rows (0 = all).
CREATE PROCEDURE PartListRelationGet(IN p_PartListID INT, IN p_AssetID INT, IN p_ClassID INT, IN p_AssociationType INT)
BEGIN
    SELECT la.PartListID, la.AssetID, CAST(NULL AS INT) AS PartListAssetDetailID, CAST(NULL AS INT) AS ClassID, a.AssetNumber,
           a.AssetOrganization AS Organization, o.OrganizationDesc, a.`Year`, a.Class, c.ClassDesc, mk.Make, md.Model,
           CAST(NULL AS CHAR) AS Engine
      FROM inventory.PartListAsset la
      JOIN asset.Asset a ON a.AssetID = la.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLClass c ON c.Class = a.Class
      LEFT JOIN faster.TLMake mk ON mk.MakeID = a.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = a.ModelID
     WHERE la.PartListID = p_PartListID AND COALESCE(p_AssociationType, 1) = 1
       AND (COALESCE(p_AssetID, 0) = 0 OR la.AssetID = p_AssetID)
    UNION ALL
    SELECT lc.PartListID, NULL, NULL, lc.ClassID, NULL, NULL, NULL, NULL, c.Class, c.ClassDesc, NULL, NULL, NULL
      FROM inventory.PartListClass lc
      JOIN faster.TLClass c ON c.ClassID = lc.ClassID
     WHERE lc.PartListID = p_PartListID AND p_AssociationType = 3
       AND (COALESCE(p_ClassID, 0) = 0 OR lc.ClassID = p_ClassID)
    UNION ALL
    SELECT d.PartListID, NULL, d.PartListAssetDetailID, NULL, NULL, NULL, NULL, NULLIF(d.`Year`, 0), NULL, NULL, mk.Make,
           md.Model, e.Engine
      FROM inventory.PartListAssetDetail d
      LEFT JOIN faster.TLMake mk ON mk.MakeID = d.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = d.ModelID
      LEFT JOIN faster.TLEngine e ON e.EngineID = d.EngineID
     WHERE d.PartListID = p_PartListID AND p_AssociationType IN (2, 4, 5)
     ORDER BY AssetNumber, Class, `Year`, Make, Model;
END //

-- The classes a list is associated with. p_IsFromTaskList is taken as the task list screen sends
-- it: both screens get the list's own associations.
CREATE PROCEDURE AssociationByClassGet(IN p_PartListID INT, IN p_IsFromTaskList BOOLEAN)
BEGIN
    SELECT c.ClassID, c.Class, c.ClassDesc
      FROM inventory.PartListClass lc
      JOIN faster.TLClass c ON c.ClassID = lc.ClassID
     WHERE lc.PartListID = p_PartListID
     ORDER BY c.Class;
END //

-- The makes and models (each once) a list is associated with by year/make/model.
CREATE PROCEDURE AssociationByYearMakeModelGet(IN p_PartListID INT, IN p_IsFromTaskList BOOLEAN)
BEGIN
    SELECT DISTINCT d.MakeID, d.ModelID, mk.Make, md.Model
      FROM inventory.PartListAssetDetail d
      LEFT JOIN faster.TLMake mk ON mk.MakeID = d.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = d.ModelID
     WHERE d.PartListID = p_PartListID
     ORDER BY mk.Make, md.Model;
END //

-- The part lists that fit the repairs of a work order (or one repair of it): not obsolete, of the
-- repair's group and component, and associated with the work order's asset by its own kind of
-- association (the asset, its class, year/make/model, make/model or model); one list when given.
CREATE PROCEDURE WorkOrderPartListGet(IN p_PartListID INT, IN p_DocumentID INT, IN p_RepairID INT)
BEGIN
    SELECT l.PartListID, l.RelationByID, l.RepairGroupComponentID, l.IsObsolete, v.GroupDesc, v.ComponentDesc,
           COALESCE(rb.RelationName, '') AS RelationName, r.RepairID, r.RepairReasonID, rr.Reason, v.ActionDesc,
           r.MaintShopID, r.TechnicianID
      FROM maint.Repair r
      JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = r.RepairGroupComponentActionID
      JOIN maint.WorkOrder w ON w.DocumentID = r.DocumentID
      JOIN asset.Asset a ON a.AssetID = w.AssetID
      JOIN inventory.PartList l ON l.RepairGroupComponentID = v.RepairGroupComponentID AND l.IsObsolete = 0
      LEFT JOIN faster.IXLATORelationBy rb ON rb.RelationByID = l.RelationByID
      LEFT JOIN faster.TLRepairReason rr ON rr.RepairReasonID = r.RepairReasonID
     WHERE (p_DocumentID IS NULL OR r.DocumentID = p_DocumentID)
       AND (p_RepairID IS NULL OR r.RepairID = p_RepairID)
       AND (p_PartListID IS NULL OR l.PartListID = p_PartListID)
       AND (p_DocumentID IS NOT NULL OR p_RepairID IS NOT NULL)
       AND ((l.RelationByID = 1 AND EXISTS (SELECT 1 FROM inventory.PartListAsset la WHERE la.PartListID = l.PartListID AND la.AssetID = a.AssetID))
            OR (l.RelationByID = 3 AND EXISTS (SELECT 1 FROM inventory.PartListClass lc JOIN faster.TLClass c ON c.ClassID = lc.ClassID
                                                WHERE lc.PartListID = l.PartListID AND c.Class = a.Class))
            OR (l.RelationByID = 2 AND EXISTS (SELECT 1 FROM inventory.PartListAssetDetail d WHERE d.PartListID = l.PartListID
                                                AND d.`Year` = a.`Year` AND d.MakeID = a.MakeID AND d.ModelID = a.ModelID))
            OR (l.RelationByID = 4 AND EXISTS (SELECT 1 FROM inventory.PartListAssetDetail d WHERE d.PartListID = l.PartListID
                                                AND d.MakeID = a.MakeID AND d.ModelID = a.ModelID))
            OR (l.RelationByID = 5 AND EXISTS (SELECT 1 FROM inventory.PartListAssetDetail d WHERE d.PartListID = l.PartListID
                                                AND d.ModelID = a.ModelID)))
     ORDER BY r.RepairID, l.PartListID;
END //

-- The parts of a list (or of every list) that fit the asset by the association type, in the
-- user's storerooms, with PartListPartGet's columns.
CREATE PROCEDURE WorkOrderPartListPartGet(IN p_UserID INT, IN p_PartListID INT, IN p_RelationByID INT, IN p_AssetID INT)
BEGIN
    SELECT lp.PartListID, lp.PartID, lp.Qty, p.PartName, p.PartNumber, p.BinLocation, p.Storeroom,
           COALESCE(s.StoreroomDesc, '') AS StoreroomDesc, COALESCE(pp.Markup, 0) AS Markup, p.PartStockTypeID
      FROM inventory.PartListPart lp
      JOIN inventory.PartList l ON l.PartListID = lp.PartListID
      JOIN inventory.Part p ON p.PartID = lp.PartID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = p.PartID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
      LEFT JOIN asset.Asset a ON a.AssetID = p_AssetID
     WHERE (p_PartListID IS NULL OR lp.PartListID = p_PartListID)
       AND (p_RelationByID IS NULL OR l.RelationByID = p_RelationByID)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = p.Storeroom))
       AND (p_AssetID IS NULL
            OR (l.RelationByID = 1 AND EXISTS (SELECT 1 FROM inventory.PartListAsset la WHERE la.PartListID = l.PartListID AND la.AssetID = a.AssetID))
            OR (l.RelationByID = 3 AND EXISTS (SELECT 1 FROM inventory.PartListClass lc JOIN faster.TLClass c ON c.ClassID = lc.ClassID
                                                WHERE lc.PartListID = l.PartListID AND c.Class = a.Class))
            OR (l.RelationByID = 2 AND EXISTS (SELECT 1 FROM inventory.PartListAssetDetail d WHERE d.PartListID = l.PartListID
                                                AND d.`Year` = a.`Year` AND d.MakeID = a.MakeID AND d.ModelID = a.ModelID))
            OR (l.RelationByID = 4 AND EXISTS (SELECT 1 FROM inventory.PartListAssetDetail d WHERE d.PartListID = l.PartListID
                                                AND d.MakeID = a.MakeID AND d.ModelID = a.ModelID))
            OR (l.RelationByID = 5 AND EXISTS (SELECT 1 FROM inventory.PartListAssetDetail d WHERE d.PartListID = l.PartListID
                                                AND d.ModelID = a.ModelID)))
     ORDER BY p.PartNumber, p.Storeroom;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Stock of a part from its inventory transactions: on hand is what the open In layers (and the
-- moving-average layer, status Completed 9) still hold; on order is what the order lines of the
-- part have not yet had received. A part is to be reordered when it is active and stocked, has a
-- reorder point or high level, and on hand plus on order is at or below its reorder point; the
-- quantity to order brings it up to its high level.
-- ---------------------------------------------------------------------------------------------
CREATE VIEW vPartStock AS
SELECT p.PartID,
       CAST(COALESCE((SELECT SUM(t.QtyLeft) FROM inventory.`Transaction` t
                       WHERE t.PartID = p.PartID AND t.InOutStatus IN (1, 9) AND t.QtyLeft > 0), 0) AS DECIMAL(18,4)) AS AvailableQty,
       CAST(COALESCE((SELECT SUM(GREATEST(l.OrderQty - COALESCE((SELECT SUM(r.ReceiveQty) FROM inventory.ReceiveLineItem r
                                                                  WHERE r.OrderLineItemID = l.OrderLineItemID), 0), 0))
                        FROM inventory.OrderLineItem l WHERE l.PartID = p.PartID), 0) AS DECIMAL(18,4)) AS OnOrderQty
  FROM inventory.Part p;

CREATE VIEW vPartReorder AS
SELECT p.PartID, p.VendorID, p.Storeroom, s.AvailableQty, s.OnOrderQty, ss.HighLevel, ss.ReorderPoint,
       CAST(GREATEST(ss.HighLevel - s.AvailableQty - s.OnOrderQty, 0) AS DECIMAL(18,4)) AS OrderQty
  FROM inventory.Part p
  JOIN inventory.vPartStock s ON s.PartID = p.PartID
  JOIN inventory.PartStockSetting ss ON ss.PartID = p.PartID
 WHERE p.PartStatus = 'A' AND p.PartStockTypeID = 1
   AND (ss.ReorderPoint > 0 OR ss.HighLevel > 0)
   AND s.AvailableQty + s.OnOrderQty <= ss.ReorderPoint;

DELIMITER //

-- The part's stock on hand (0 for an unknown part).
CREATE PROCEDURE TransactionGetAvailableQty(IN p_PartID INT)
BEGIN
    SELECT COALESCE((SELECT s.AvailableQty FROM inventory.vPartStock s WHERE s.PartID = p_PartID),
                    CAST(0 AS DECIMAL(18,4))) AS AvailableQty;
END //

-- Bought into stock: the quantity of the part's receipts (StockReceive, 86; not the layers
-- re-written from them).
CREATE PROCEDURE TransactionPurchasedQtyGet(IN p_PartID INT)
BEGIN
    SELECT CAST(COALESCE(SUM(t.Qty), 0) AS DECIMAL(18,4)) AS PurchasedQty
      FROM inventory.`Transaction` t
     WHERE t.PartID = p_PartID AND t.InventoryTransactionTypeID = 86 AND t.InOutStatus IN (1, 9)
       AND t.ReceiptTransactionID IS NULL AND t.ReferenceTransactionID IS NULL;
END //

-- Issued out of stock: the Out rows of the issue types (parts issue/direct charge 35, direct issue
-- 36, issue 40, work order out 13, direct charge out 16, stock issue 85, receive and issue 66).
CREATE PROCEDURE TransactionIssuedQtyGet(IN p_PartID INT)
BEGIN
    SELECT CAST(COALESCE(SUM(t.Qty), 0) AS DECIMAL(18,4)) AS IssuedQty
      FROM inventory.`Transaction` t
     WHERE t.PartID = p_PartID AND t.InOutStatus = 2 AND t.InventoryTransactionTypeID IN (13, 16, 35, 36, 40, 66, 85);
END //

-- Every quantity of the part at once: bought, on order, received on order lines, issued, on hand,
-- returned to vendors, set aside for part requests (filled, not issued) and on its way to another
-- storeroom (transfers in progress).
CREATE PROCEDURE TransactionQtyGet(IN p_PartID INT)
BEGIN
    SELECT CAST(COALESCE((SELECT SUM(t.Qty) FROM inventory.`Transaction` t
                           WHERE t.PartID = p.PartID AND t.InventoryTransactionTypeID = 86 AND t.InOutStatus IN (1, 9)
                             AND t.ReceiptTransactionID IS NULL AND t.ReferenceTransactionID IS NULL), 0) AS DECIMAL(18,4)) AS PurchasedQty,
           s.OnOrderQty AS OrderedQty,
           CAST(COALESCE((SELECT SUM(r.ReceiveQty) FROM inventory.ReceiveLineItem r
                           JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
                          WHERE l.PartID = p.PartID), 0) AS DECIMAL(18,4)) AS ReceivedQty,
           CAST(COALESCE((SELECT SUM(t.Qty) FROM inventory.`Transaction` t
                           WHERE t.PartID = p.PartID AND t.InOutStatus = 2
                             AND t.InventoryTransactionTypeID IN (13, 16, 35, 36, 40, 66, 85)), 0) AS DECIMAL(18,4)) AS IssuedQty,
           s.AvailableQty,
           CAST(COALESCE((SELECT SUM(ri.ReturnQty - ri.ReturnedToInventory) FROM inventory.ReturnItemFromInventory ri
                           WHERE ri.PartID = p.PartID), 0) AS DECIMAL(18,4)) AS ReturnQty,
           CAST(COALESCE((SELECT SUM(GREATEST(f.FillQty - f.IssuedQty, 0)) FROM maint.PartFill f
                           WHERE f.PartID = p.PartID AND f.FillPartStatusID IN (1, 5)), 0) AS DECIMAL(18,4)) AS FillQty,
           CAST(COALESCE((SELECT SUM(x.Qty) FROM inventory.PartTransfer x
                           WHERE x.FromPartID = p.PartID AND x.PartTransferStatusID = 1), 0) AS DECIMAL(18,4)) AS TransferQty
      FROM inventory.Part p
      JOIN inventory.vPartStock s ON s.PartID = p.PartID
     WHERE p.PartID = p_PartID;
END //

-- The unit price the part was last received at from the vendor (any vendor for 0); no row when never.
CREATE PROCEDURE PartLastReceiptUnitCostGet(IN p_PartID INT, IN p_VendorID INT)
BEGIN
    SELECT r.UnitPrice
      FROM inventory.ReceiveLineItem r
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
      JOIN inventory.`Order` o ON o.OrderID = l.OrderID
     WHERE l.PartID = p_PartID AND (COALESCE(p_VendorID, 0) = 0 OR o.VendorID = p_VendorID)
     ORDER BY r.ReceiveDate DESC, r.ReceiveLineItemID DESC
     LIMIT 1;
END //

-- The transactions of a type that drew from a receipt (ReceiptTransactionID).
CREATE PROCEDURE TransactionInfoGet(IN p_TransactionID INT, IN p_InventoryTransactionTypeID INT)
BEGIN
    SELECT t.TransactionID, t.TransactionDate, t.InventoryTransactionTypeID, t.PartID, t.ReferenceID, t.Qty, t.QtyLeft,
           t.UnitCost, t.Shipping, t.TaxCost, t.InOutStatus, t.ReferenceTransactionID, t.ReceiptTransactionID,
           t.CreatedUserID, t.CreatedDate, t.ModifiedUserID, t.ModifiedDate
      FROM inventory.`Transaction` t
     WHERE t.ReceiptTransactionID = p_TransactionID
       AND (p_InventoryTransactionTypeID IS NULL OR t.InventoryTransactionTypeID = p_InventoryTransactionTypeID)
     ORDER BY t.TransactionDate, t.TransactionID;
END //

-- Under moving average: the average layers a receipt went into (AverageTransaction -> AverageCost
-- -> its layer), and the layers those went into in turn, with their blended costs, oldest first.
CREATE PROCEDURE AverageCostReceiveLineItemTransactionGet(IN p_TransactionID INT)
BEGIN
    WITH RECURSIVE Layers (TransactionID) AS (
        SELECT a.TransactionID
          FROM inventory.AverageTransaction x
          JOIN inventory.AverageCost a ON a.AverageCostID = x.AverageCostID
         WHERE x.TransactionID = p_TransactionID AND a.TransactionID <> p_TransactionID
        UNION
        SELECT a.TransactionID
          FROM Layers l
          JOIN inventory.AverageTransaction x ON x.TransactionID = l.TransactionID
          JOIN inventory.AverageCost a ON a.AverageCostID = x.AverageCostID
         WHERE a.TransactionID <> l.TransactionID)
    SELECT t.TransactionID, t.TransactionDate, t.InventoryTransactionTypeID, t.PartID, t.ReferenceID, t.Qty, t.QtyLeft,
           t.UnitCost, t.Shipping, t.TaxCost, t.InOutStatus, t.ReferenceTransactionID, t.ReceiptTransactionID,
           t.CreatedUserID, t.CreatedDate, t.ModifiedUserID, t.ModifiedDate
      FROM inventory.`Transaction` t
     WHERE t.TransactionID IN (SELECT TransactionID FROM Layers)
     ORDER BY t.TransactionDate, t.TransactionID;
END //

-- ---------------------------------------------------------------------------------------------
-- Re-costing when a receipt is removed (the caller works out the new costs) and removing a
-- shipped record.
-- ---------------------------------------------------------------------------------------------
-- LIFO: the issues drawn from the receipt's layer take the new unit cost (shipping and tax per
-- unit times their quantity) and now draw from the layer before it; the change is kept as a price
-- adjustment of the part.
CREATE PROCEDURE PartTransactionCostUpdate(
    IN p_TransactionID INT, IN p_PreviousTransactionID INT, IN p_PartID INT, IN p_NewUnitCost DECIMAL(18,4),
    IN p_NewShipping DECIMAL(18,4), IN p_NewTaxCost DECIMAL(18,4), IN p_AdditionalComments VARCHAR(500),
    IN p_PriceAdjustmentReasonID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DECLARE v_Qty DECIMAL(18,4);
    SELECT COALESCE(SUM(t.Qty), 0) INTO v_Qty
      FROM inventory.`Transaction` t
     WHERE t.PartID = p_PartID AND t.ReferenceTransactionID = p_TransactionID AND t.InOutStatus = 2;
    IF v_Qty > 0 THEN
        INSERT INTO inventory.PartPriceAdjustment (PartID, PartPriceAdjustmentReasonID, AdditionalComments, Qty, OldUnitPrice,
               NewUnitPrice, OldUnitShipping, NewUnitShipping, OldUnitTaxCost, NewUnitTaxCost, CreatedUserID, CreatedDate)
        SELECT p_PartID, NULLIF(p_PriceAdjustmentReasonID, 0), p_AdditionalComments, v_Qty, r.UnitCost, COALESCE(p_NewUnitCost, 0),
               CASE WHEN r.Qty = 0 THEN 0 ELSE r.Shipping / r.Qty END, COALESCE(p_NewShipping, 0),
               CASE WHEN r.Qty = 0 THEN 0 ELSE r.TaxCost / r.Qty END, COALESCE(p_NewTaxCost, 0),
               COALESCE((SELECT u.UserID FROM security.Users u WHERE u.UserName = p_ContextInfo), 0), UTC_TIMESTAMP()
          FROM inventory.`Transaction` r
         WHERE r.TransactionID = p_TransactionID;
        UPDATE inventory.`Transaction`
           SET UnitCost = COALESCE(p_NewUnitCost, 0), Shipping = COALESCE(p_NewShipping, 0) * Qty,
               TaxCost = COALESCE(p_NewTaxCost, 0) * Qty,
               ReferenceTransactionID = COALESCE(p_PreviousTransactionID, ReferenceTransactionID), ModifiedDate = NOW()
         WHERE PartID = p_PartID AND ReferenceTransactionID = p_TransactionID AND InOutStatus = 2;
    END IF;
END //

-- Moving average: the receipt's share of the averages it went into takes the quantity and the
-- new costs (shipping and tax per unit), as does the cost-adjustment layer made from it; the
-- change is kept as a price adjustment of the part.
CREATE PROCEDURE ReceiveLineItemTransactionReferenceUpdate(
    IN p_TransactionID INT, IN p_PartID INT, IN p_Qty DECIMAL(18,4), IN p_AdjustmentTransactionID INT,
    IN p_NewUnitCost DECIMAL(18,4), IN p_NewShipping DECIMAL(18,4), IN p_NewTaxCost DECIMAL(18,4),
    IN p_AdditionalComments VARCHAR(500), IN p_PriceAdjustmentReasonID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    INSERT INTO inventory.PartPriceAdjustment (PartID, PartPriceAdjustmentReasonID, AdditionalComments, Qty, OldUnitPrice,
           NewUnitPrice, OldUnitShipping, NewUnitShipping, OldUnitTaxCost, NewUnitTaxCost, CreatedUserID, CreatedDate)
    SELECT p_PartID, NULLIF(p_PriceAdjustmentReasonID, 0), p_AdditionalComments, COALESCE(p_Qty, 0), r.UnitCost,
           COALESCE(p_NewUnitCost, 0), CASE WHEN r.Qty = 0 THEN 0 ELSE r.Shipping / r.Qty END, COALESCE(p_NewShipping, 0),
           CASE WHEN r.Qty = 0 THEN 0 ELSE r.TaxCost / r.Qty END, COALESCE(p_NewTaxCost, 0),
           COALESCE((SELECT u.UserID FROM security.Users u WHERE u.UserName = p_ContextInfo), 0), UTC_TIMESTAMP()
      FROM inventory.`Transaction` r
     WHERE r.TransactionID = p_TransactionID AND r.PartID = p_PartID;
    UPDATE inventory.AverageTransaction
       SET Qty = COALESCE(p_Qty, Qty), UnitCost = COALESCE(p_NewUnitCost, 0),
           Shipping = COALESCE(p_NewShipping, 0) * COALESCE(p_Qty, Qty), TaxCost = COALESCE(p_NewTaxCost, 0) * COALESCE(p_Qty, Qty)
     WHERE TransactionID = p_TransactionID;
    UPDATE inventory.`Transaction`
       SET UnitCost = COALESCE(p_NewUnitCost, 0), Shipping = COALESCE(p_NewShipping, 0) * Qty,
           TaxCost = COALESCE(p_NewTaxCost, 0) * Qty, ModifiedDate = NOW()
     WHERE TransactionID = p_AdjustmentTransactionID AND PartID = p_PartID;
END //

-- Moving average: the receipt leaves the averages it went into, and what referred to it refers to
-- the receipt before it.
CREATE PROCEDURE ReceiveLineItemTransactionReferenceDelete(IN p_TransactionID INT, IN p_PartID INT, IN p_PreviousTransactionID INT)
BEGIN
    DELETE FROM inventory.AverageTransaction WHERE TransactionID = p_TransactionID;
    IF p_PreviousTransactionID IS NOT NULL THEN
        UPDATE inventory.`Transaction`
           SET ReceiptTransactionID = p_PreviousTransactionID, ModifiedDate = NOW()
         WHERE PartID = p_PartID AND ReceiptTransactionID = p_TransactionID AND TransactionID <> p_TransactionID;
        UPDATE inventory.`Transaction`
           SET ReferenceTransactionID = p_PreviousTransactionID, ModifiedDate = NOW()
         WHERE PartID = p_PartID AND ReferenceTransactionID = p_TransactionID AND TransactionID <> p_TransactionID;
    END IF;
END //

-- The shipped records (status Shipped, 4) of the part for the reference.
CREATE PROCEDURE ShippedTransactionDelete(IN p_PartID INT, IN p_ReferenceID INT)
BEGIN
    DELETE FROM inventory.`Transaction` WHERE PartID = p_PartID AND ReferenceID = p_ReferenceID AND InOutStatus = 4;
END //

-- ---------------------------------------------------------------------------------------------
-- Monthly part history (inventory.PartHistory, db/80_part.sql)
-- ---------------------------------------------------------------------------------------------
-- The twelve months of history from the given year and month on (a fiscal or calendar year).
CREATE PROCEDURE PartHistoryForFiscalOrCalendarYear(IN p_PartID INT, IN p_Year INT, IN p_Month INT)
BEGIN
    SELECT h.PartHistoryID, h.PartID, h.`Year`, h.`Month`, h.Issued, h.IssuedReturn, h.Received, h.ReceivedReturn,
           h.TransferIn, h.TransferOut, h.AdjustUp, h.AdjustDown, h.ConvertedQty, h.PartPriceAdjustmentQty,
           h.UnitCost, h.TaxCost, h.ShippingCost, h.ExtendedCost
      FROM inventory.PartHistory h
     WHERE h.PartID = p_PartID
       AND h.`Year` * 12 + h.`Month` BETWEEN p_Year * 12 + COALESCE(p_Month, 1) AND p_Year * 12 + COALESCE(p_Month, 1) + 11
     ORDER BY h.`Year`, h.`Month`;
END //

-- The whole history in one row (the last month's year and month), with the part's current unit,
-- tax and shipping cost under the costing method: the oldest open layer (FIFO), the newest (LIFO),
-- the moving-average layer, else the last receipt. No row without history.
CREATE PROCEDURE PartHistoryLifeToDateGet(IN p_PartID INT, IN p_CostingMethod INT)
BEGIN
    DECLARE v_LayerID INT;
    SET v_LayerID = (SELECT t.TransactionID FROM inventory.`Transaction` t
                      WHERE t.PartID = p_PartID AND t.QtyLeft > 0
                        AND ((p_CostingMethod = 3 AND t.InOutStatus = 9) OR (COALESCE(p_CostingMethod, 1) <> 3 AND t.InOutStatus = 1))
                      ORDER BY CASE WHEN COALESCE(p_CostingMethod, 1) = 1 THEN t.TransactionID END,
                               CASE WHEN COALESCE(p_CostingMethod, 1) = 1 THEN NULL ELSE t.TransactionID END DESC
                      LIMIT 1);
    IF v_LayerID IS NULL THEN
        SET v_LayerID = (SELECT t.TransactionID FROM inventory.`Transaction` t
                          WHERE t.PartID = p_PartID AND t.InOutStatus IN (1, 9) ORDER BY t.TransactionID DESC LIMIT 1);
    END IF;
    SELECT CAST(0 AS INT) AS PartHistoryID, h.PartID,
           CAST(MAX(h.`Year` * 100 + h.`Month`) DIV 100 AS INT) AS `Year`, CAST(MAX(h.`Year` * 100 + h.`Month`) MOD 100 AS INT) AS `Month`,
           SUM(h.Issued) AS Issued, SUM(h.IssuedReturn) AS IssuedReturn, SUM(h.Received) AS Received,
           SUM(h.ReceivedReturn) AS ReceivedReturn, SUM(h.TransferIn) AS TransferIn, SUM(h.TransferOut) AS TransferOut,
           SUM(h.AdjustUp) AS AdjustUp, SUM(h.AdjustDown) AS AdjustDown, SUM(h.ConvertedQty) AS ConvertedQty,
           SUM(h.PartPriceAdjustmentQty) AS PartPriceAdjustmentQty,
           (SELECT t.UnitCost FROM inventory.`Transaction` t WHERE t.TransactionID = v_LayerID) AS UnitCost,
           (SELECT CASE WHEN t.Qty = 0 THEN 0 ELSE t.TaxCost / t.Qty END FROM inventory.`Transaction` t WHERE t.TransactionID = v_LayerID) AS TaxCost,
           (SELECT CASE WHEN t.Qty = 0 THEN 0 ELSE t.Shipping / t.Qty END FROM inventory.`Transaction` t WHERE t.TransactionID = v_LayerID) AS ShippingCost,
           SUM(h.ExtendedCost) AS ExtendedCost
      FROM inventory.PartHistory h
     WHERE h.PartID = p_PartID
     GROUP BY h.PartID;
END //

-- The last month of the part's history that has a unit cost.
CREATE PROCEDURE PartHistoryLastUnitCostGet(IN p_PartID INT)
BEGIN
    SELECT h.UnitCost, h.`Year`, h.`Month`, h.PartID
      FROM inventory.PartHistory h
     WHERE h.PartID = p_PartID AND h.UnitCost IS NOT NULL
     ORDER BY h.`Year` DESC, h.`Month` DESC
     LIMIT 1;
END //

-- The latest and earliest year of any part history; no row without history.
CREATE PROCEDURE PartHistoryMaxYearGet()
BEGIN
    SELECT MAX(h.`Year`) AS MaxYear FROM inventory.PartHistory h HAVING MAX(h.`Year`) IS NOT NULL;
END //

CREATE PROCEDURE PartHistoryMinYearGet()
BEGIN
    SELECT MIN(h.`Year`) AS MinYear FROM inventory.PartHistory h HAVING MIN(h.`Year`) IS NOT NULL;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Counts: a part with its last count (inventory.PartVariance, db/82_inventory.sql), who made it,
-- and whether it has any transaction; the physical count sheet, the cyclical one (the parts of a
-- cycle) and the parts of earlier cycles not yet counted.
-- ---------------------------------------------------------------------------------------------
CREATE VIEW vPartCount AS
SELECT p.PartID, v.AdjustmentReasonID, p.Storeroom, p.PartNumber, pp.UnitOfIssue, p.BinLocation, p.AlternateLocation,
       p.PartName, v.CreatedDate AS LastInventoried, v.CreatedUserID AS InventoriedBy, p.PartStockTypeID, v.`Count`,
       p.CycleNumber, v.AdditionalComment, v.Variance, u.UnitMeasure, st.PartStockTypeDesc, pe.FirstName, pe.MiddleInitial,
       pe.LastName, EXISTS (SELECT 1 FROM inventory.`Transaction` t WHERE t.PartID = p.PartID) AS IsTransactionExists,
       p.PartStatus, p.PartCategory, p.PartTypeID, p.IsCycleDone
  FROM inventory.Part p
  LEFT JOIN inventory.PartVariance v ON v.PartVarianceID = (SELECT MAX(v2.PartVarianceID) FROM inventory.PartVariance v2
                                                            WHERE v2.PartID = p.PartID)
  LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = p.PartID
  LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfIssue
  LEFT JOIN faster.IXLATOPartStockType st ON st.PartStockTypeID = p.PartStockTypeID
  LEFT JOIN security.Users us ON us.UserID = v.CreatedUserID
  LEFT JOIN faster.Person pe ON pe.PersonID = us.PersonID;

DELIMITER //

CREATE PROCEDURE InventoryCountInfoGet(IN p_PartID INT)
BEGIN
    SELECT c.* FROM inventory.vPartCount c WHERE c.PartID = p_PartID;
END //

-- The physical count sheet of the user's storerooms (one storeroom when given): by stock type,
-- category, part type, part number and bin ranges, last count date range, not counted since a date;
-- closed/obsolete parts and parts without stock only when asked for.
CREATE PROCEDURE PhysicalInventoryGet(
    IN p_Storeroom VARCHAR(50), IN p_PartStockTypeID INT, IN p_PartCategory VARCHAR(50), IN p_PartTypeID INT,
    IN p_PartNumberFrom VARCHAR(50), IN p_PartNumberTo VARCHAR(50), IN p_BinLocationFrom VARCHAR(20), IN p_BinLocationTo VARCHAR(20),
    IN p_LastInventoryDateFrom DATETIME, IN p_LastInventoryDateTo DATETIME, IN p_UserID INT,
    IN p_IncludeClosedOrObsoleteParts BOOLEAN, IN p_ZeroInStock BOOLEAN, IN p_ItemNotCountedSinceDate DATETIME)
BEGIN
    SELECT c.*
      FROM inventory.vPartCount c
      JOIN inventory.vPartStock s ON s.PartID = c.PartID
     WHERE (COALESCE(p_Storeroom, '') = '' OR c.Storeroom = p_Storeroom)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = c.Storeroom))
       AND (COALESCE(p_PartStockTypeID, 0) = 0 OR c.PartStockTypeID = p_PartStockTypeID)
       AND (COALESCE(p_PartCategory, '') = '' OR c.PartCategory = p_PartCategory)
       AND (COALESCE(p_PartTypeID, 0) = 0 OR c.PartTypeID = p_PartTypeID)
       AND (COALESCE(p_PartNumberFrom, '') = '' OR c.PartNumber >= p_PartNumberFrom)
       AND (COALESCE(p_PartNumberTo, '') = '' OR c.PartNumber <= p_PartNumberTo)
       AND (COALESCE(p_BinLocationFrom, '') = '' OR c.BinLocation >= p_BinLocationFrom)
       AND (COALESCE(p_BinLocationTo, '') = '' OR c.BinLocation <= p_BinLocationTo)
       AND (p_LastInventoryDateFrom IS NULL OR c.LastInventoried >= p_LastInventoryDateFrom)
       AND (p_LastInventoryDateTo IS NULL OR c.LastInventoried <= p_LastInventoryDateTo)
       AND (p_ItemNotCountedSinceDate IS NULL OR c.LastInventoried IS NULL OR c.LastInventoried < p_ItemNotCountedSinceDate)
       AND (COALESCE(p_IncludeClosedOrObsoleteParts, 0) OR c.PartStatus = 'A')
       AND (COALESCE(p_ZeroInStock, 0) OR s.AvailableQty > 0)
     ORDER BY c.Storeroom, c.BinLocation, c.PartNumber;
END //

-- The parts of a count cycle in the storeroom (the user's storerooms without one); non-stock,
-- closed/obsolete parts and parts without stock only when asked for.
CREATE PROCEDURE CyclicalInventoryGet(IN p_Storeroom VARCHAR(50), IN p_CycleNumber INT, IN p_IncludeNonStockType BOOLEAN,
    IN p_UserID INT, IN p_IncludeClosedOrObsoleteParts BOOLEAN, IN p_ZeroInStock BOOLEAN)
BEGIN
    SELECT c.*
      FROM inventory.vPartCount c
      JOIN inventory.vPartStock s ON s.PartID = c.PartID
     WHERE (COALESCE(p_Storeroom, '') = '' OR c.Storeroom = p_Storeroom)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = c.Storeroom))
       AND (p_CycleNumber IS NULL OR c.CycleNumber = p_CycleNumber)
       AND (COALESCE(p_IncludeNonStockType, 0) OR c.PartStockTypeID = 1)
       AND (COALESCE(p_IncludeClosedOrObsoleteParts, 0) OR c.PartStatus = 'A')
       AND (COALESCE(p_ZeroInStock, 0) OR s.AvailableQty > 0)
     ORDER BY c.Storeroom, c.BinLocation, c.PartNumber;
END //

-- The active parts of the storeroom from cycles before the one now due (the highest cycle counted
-- since the storeroom's last reset) that have not been counted yet.
CREATE PROCEDURE PreviousStoreroomGet(IN p_Storeroom VARCHAR(50), IN p_IncludeNonStock BOOLEAN, IN p_UserID INT)
BEGIN
    DECLARE v_Cycle INT;
    SET v_Cycle = (SELECT COALESCE(MAX(v.CycleNumber), 0)
                     FROM inventory.PartVariance v
                     JOIN inventory.Part p ON p.PartID = v.PartID
                    WHERE p.Storeroom = p_Storeroom AND v.CycleNumber > 0
                      AND v.CreatedDate >= COALESCE((SELECT r.ResetDate FROM inventory.CyclicalInventoryReset r
                                                      WHERE r.Storeroom = p_Storeroom), '1900-01-01'));
    SELECT c.*
      FROM inventory.vPartCount c
     WHERE c.Storeroom = p_Storeroom
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = c.Storeroom))
       AND c.CycleNumber > 0 AND c.CycleNumber < v_Cycle AND c.IsCycleDone = 0 AND c.PartStatus = 'A'
       AND (COALESCE(p_IncludeNonStock, 0) OR c.PartStockTypeID = 1)
     ORDER BY c.CycleNumber, c.BinLocation, c.PartNumber;
END //

-- ---------------------------------------------------------------------------------------------
-- Parts to reorder from a vendor (vPartReorder), narrowed by part number (exact or contained),
-- storeroom, category, bin and usage code; with the vendor's part number, the unit of order and
-- the price it was last received at from the vendor (else last ordered at).
-- ---------------------------------------------------------------------------------------------
CREATE PROCEDURE ReorderPartSearchGet(IN p_VendorID INT, IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50),
    IN p_PartCategory VARCHAR(50), IN p_BinLocation VARCHAR(20), IN p_PartUsage VARCHAR(50), IN p_ExactMatch BOOLEAN)
BEGIN
    SELECT p.PartID, COALESCE(u.UnitMeasure, '') AS UnitMeasure, p.Storeroom, p.PartName, p.PartNumber,
           vp.VendorPartID, vp.VendorPartNumber, r.OrderQty,
           CAST(COALESCE((SELECT ri.UnitPrice FROM inventory.ReceiveLineItem ri
                           JOIN inventory.OrderLineItem l ON l.OrderLineItemID = ri.OrderLineItemID
                           JOIN inventory.`Order` o ON o.OrderID = l.OrderID
                          WHERE l.PartID = p.PartID AND o.VendorID = COALESCE(NULLIF(p_VendorID, 0), p.VendorID)
                          ORDER BY ri.ReceiveDate DESC, ri.ReceiveLineItemID DESC LIMIT 1),
                         (SELECT l.UnitPrice FROM inventory.OrderLineItem l JOIN inventory.`Order` o ON o.OrderID = l.OrderID
                          WHERE l.PartID = p.PartID AND o.VendorID = COALESCE(NULLIF(p_VendorID, 0), p.VendorID)
                          ORDER BY l.OrderLineItemID DESC LIMIT 1), 0) AS DECIMAL(18,4)) AS UnitPrice,
           COALESCE(pp.UnitOfOrder, 1) AS UnitID, CAST(0 AS DECIMAL(18,4)) AS Shipping, CAST(0 AS DECIMAL(18,4)) AS TaxCost,
           r.OnOrderQty AS Qty, r.HighLevel, r.ReorderPoint, r.AvailableQty, p.PartStatus
      FROM inventory.vPartReorder r
      JOIN inventory.Part p ON p.PartID = r.PartID
      LEFT JOIN inventory.PartPriceSetting pp ON pp.PartID = p.PartID
      LEFT JOIN faster.TLUnit u ON u.UnitID = pp.UnitOfOrder
      LEFT JOIN inventory.VendorPart vp ON vp.VendorPartID = (SELECT MIN(x.VendorPartID) FROM inventory.VendorPart x
                                                              WHERE x.PartID = p.PartID AND x.IsObsolete = 0
                                                                AND x.VendorID = COALESCE(NULLIF(p_VendorID, 0), p.VendorID))
     WHERE (COALESCE(p_VendorID, 0) = 0 OR p.VendorID = p_VendorID
            OR EXISTS (SELECT 1 FROM inventory.VendorPart x WHERE x.PartID = p.PartID AND x.VendorID = p_VendorID AND x.IsObsolete = 0))
       AND (COALESCE(p_PartNumber, '') = ''
            OR (COALESCE(p_ExactMatch, 0) AND p.PartNumber = p_PartNumber)
            OR (NOT COALESCE(p_ExactMatch, 0) AND p.PartNumber LIKE CONCAT('%', p_PartNumber, '%')))
       AND (COALESCE(p_Storeroom, '') = '' OR p.Storeroom = p_Storeroom)
       AND (COALESCE(p_PartCategory, '') = '' OR p.PartCategory = p_PartCategory)
       AND (COALESCE(p_BinLocation, '') = '' OR p.BinLocation = p_BinLocation)
       AND (COALESCE(p_PartUsage, '') = '' OR EXISTS (SELECT 1 FROM inventory.PartUsage pu WHERE pu.PartID = p.PartID AND pu.PartUsage = p_PartUsage))
     ORDER BY p.PartNumber, p.Storeroom;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Parts dashboard (maint schema): what was issued (maint.PartsIssue) and received
-- (inventory.ReceiveLineItem) in a period in the user's storerooms. p_Storeroom is one storeroom
-- or a comma-separated list (codes or TLStoreroom IDs, as DashboardStorerooms keeps them);
-- p_PartStockType is a stock type by ID, description or name (Stock, NonStock).
-- ---------------------------------------------------------------------------------------------
USE maint;

DELIMITER //

-- A row when the document exists: as a work order (p_IsWorkOrder 1), a direct charge (0) or either.
CREATE PROCEDURE DocumentNumberIsExists(IN p_DocumentID INT, IN p_IsWorkOrder BOOLEAN)
BEGIN
    SELECT d.DocumentID
      FROM maint.Document d
     WHERE d.DocumentID = p_DocumentID
       AND (p_IsWorkOrder IS NULL
            OR (p_IsWorkOrder AND EXISTS (SELECT 1 FROM maint.WorkOrder w WHERE w.DocumentID = d.DocumentID))
            OR (NOT p_IsWorkOrder AND EXISTS (SELECT 1 FROM maint.DirectCharge c WHERE c.DocumentID = d.DocumentID)));
END //

CREATE PROCEDURE PartIssueListGet(IN p_UserID INT, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Storeroom TEXT,
    IN p_PartStockType VARCHAR(50))
BEGIN
    SELECT p.PartID, p.PartName, p.PartNumber, p.PartDesc, CAST(SUM(i.Qty) AS DECIMAL(18,4)) AS Qty,
           CAST(SUM(i.Qty * i.UnitCost + i.ShippingCost + i.TaxCost) AS DECIMAL(18,4)) AS Amount
      FROM maint.PartsIssue i
      JOIN inventory.Part p ON p.PartID = i.PartID
      JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
      LEFT JOIN faster.IXLATOPartStockType st ON st.PartStockTypeID = p.PartStockTypeID
     WHERE (p_StartDate IS NULL OR i.TransactionDate >= p_StartDate)
       AND (p_EndDate IS NULL OR i.TransactionDate <= p_EndDate)
       AND (COALESCE(p_Storeroom, '') = '' OR FIND_IN_SET(s.Storeroom, REPLACE(p_Storeroom, ' ', '')) > 0
            OR FIND_IN_SET(s.StoreroomID, REPLACE(p_Storeroom, ' ', '')) > 0)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = p.Storeroom))
       AND (COALESCE(p_PartStockType, '') = '' OR p_PartStockType = CAST(p.PartStockTypeID AS CHAR) OR p_PartStockType = st.PartStockTypeDesc
            OR (p_PartStockType = 'Stock' AND p.PartStockTypeID = 1) OR (p_PartStockType = 'NonStock' AND p.PartStockTypeID = 2))
     GROUP BY p.PartID, p.PartName, p.PartNumber, p.PartDesc
     ORDER BY p.PartNumber;
END //

CREATE PROCEDURE PartReceiveListGet(IN p_UserID INT, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Storeroom TEXT,
    IN p_PartStockType VARCHAR(50))
BEGIN
    SELECT p.PartID, p.PartName, p.PartNumber, p.PartDesc, CAST(SUM(r.ReceiveQty) AS DECIMAL(18,4)) AS Qty,
           CAST(SUM(r.Extended) AS DECIMAL(18,4)) AS Amount
      FROM inventory.ReceiveLineItem r
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
      JOIN inventory.Part p ON p.PartID = l.PartID
      JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
      LEFT JOIN faster.IXLATOPartStockType st ON st.PartStockTypeID = p.PartStockTypeID
     WHERE (p_StartDate IS NULL OR r.ReceiveDate >= p_StartDate)
       AND (p_EndDate IS NULL OR r.ReceiveDate <= p_EndDate)
       AND (COALESCE(p_Storeroom, '') = '' OR FIND_IN_SET(s.Storeroom, REPLACE(p_Storeroom, ' ', '')) > 0
            OR FIND_IN_SET(s.StoreroomID, REPLACE(p_Storeroom, ' ', '')) > 0)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = p.Storeroom))
       AND (COALESCE(p_PartStockType, '') = '' OR p_PartStockType = CAST(p.PartStockTypeID AS CHAR) OR p_PartStockType = st.PartStockTypeDesc
            OR (p_PartStockType = 'Stock' AND p.PartStockTypeID = 1) OR (p_PartStockType = 'NonStock' AND p.PartStockTypeID = 2))
     GROUP BY p.PartID, p.PartName, p.PartNumber, p.PartDesc
     ORDER BY p.PartNumber;
END //

-- Per storeroom, the quantity of stocked and of non-stock parts issued in the period.
CREATE PROCEDURE PartIssueStockNonStockCountGet(IN p_UserID INT, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Storeroom TEXT)
BEGIN
    SELECT s.Storeroom, s.StoreroomDesc,
           CAST(COALESCE(SUM(CASE WHEN p.PartStockTypeID = 1 THEN i.Qty END), 0) AS DECIMAL(18,4)) AS Stock,
           CAST(COALESCE(SUM(CASE WHEN p.PartStockTypeID <> 1 THEN i.Qty END), 0) AS DECIMAL(18,4)) AS NonStock
      FROM maint.PartsIssue i
      JOIN inventory.Part p ON p.PartID = i.PartID
      JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
     WHERE (p_StartDate IS NULL OR i.TransactionDate >= p_StartDate)
       AND (p_EndDate IS NULL OR i.TransactionDate <= p_EndDate)
       AND (COALESCE(p_Storeroom, '') = '' OR FIND_IN_SET(s.Storeroom, REPLACE(p_Storeroom, ' ', '')) > 0
            OR FIND_IN_SET(s.StoreroomID, REPLACE(p_Storeroom, ' ', '')) > 0)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = p.Storeroom))
     GROUP BY s.Storeroom, s.StoreroomDesc
     ORDER BY s.Storeroom;
END //

-- Per storeroom, the quantity of stocked and of non-stock parts received in the period.
CREATE PROCEDURE PartReceiveStockNonStockCountGet(IN p_UserID INT, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Storeroom TEXT)
BEGIN
    SELECT s.Storeroom, s.StoreroomDesc,
           CAST(COALESCE(SUM(CASE WHEN p.PartStockTypeID = 1 THEN r.ReceiveQty END), 0) AS DECIMAL(18,4)) AS Stock,
           CAST(COALESCE(SUM(CASE WHEN p.PartStockTypeID <> 1 THEN r.ReceiveQty END), 0) AS DECIMAL(18,4)) AS NonStock
      FROM inventory.ReceiveLineItem r
      JOIN inventory.OrderLineItem l ON l.OrderLineItemID = r.OrderLineItemID
      JOIN inventory.Part p ON p.PartID = l.PartID
      JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
     WHERE (p_StartDate IS NULL OR r.ReceiveDate >= p_StartDate)
       AND (p_EndDate IS NULL OR r.ReceiveDate <= p_EndDate)
       AND (COALESCE(p_Storeroom, '') = '' OR FIND_IN_SET(s.Storeroom, REPLACE(p_Storeroom, ' ', '')) > 0
            OR FIND_IN_SET(s.StoreroomID, REPLACE(p_Storeroom, ' ', '')) > 0)
       AND (p_UserID IS NULL OR EXISTS (SELECT 1 FROM security.UserStoreroom us WHERE us.UserID = p_UserID AND us.Storeroom = p.Storeroom))
     GROUP BY s.Storeroom, s.StoreroomDesc
     ORDER BY s.Storeroom;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Part calls of the web service (webservice schema)
-- ---------------------------------------------------------------------------------------------
USE webservice;

DELIMITER //

-- Marks the part obsolete (status O). A row (the reason) comes back instead when the part is not
-- there or still has stock on hand or on order.
CREATE PROCEDURE PartObsoleteSet(IN p_PartNumber VARCHAR(50), IN p_Storeroom VARCHAR(50))
BEGIN
    DECLARE v_PartID INT;
    SET v_PartID = (SELECT PartID FROM inventory.Part WHERE PartNumber = p_PartNumber AND Storeroom = p_Storeroom);
    IF v_PartID IS NULL THEN
        SELECT p_PartNumber AS PartNumber, p_Storeroom AS Storeroom, 'Part not found' AS Reason;
    ELSEIF EXISTS (SELECT 1 FROM inventory.vPartStock s WHERE s.PartID = v_PartID AND (s.AvailableQty > 0 OR s.OnOrderQty > 0)) THEN
        SELECT p_PartNumber AS PartNumber, p_Storeroom AS Storeroom, 'Part has stock on hand or on order' AS Reason;
    ELSE
        UPDATE inventory.Part SET PartStatus = 'O', ModifiedDate = NOW() WHERE PartID = v_PartID;
    END IF;
END //

-- What moved for each part of the storerooms (a table of Storeroom rows; none = every storeroom)
-- in the period: issued and returned to inventory (parts issues), transferred in and out, returned
-- to the vendor, filled for requests, counted up and down; the net change is what came in less
-- what went out (fills set stock aside, they do not move it). Parts without a net change only
-- with p_NoNetChangeReturn.
CREATE PROCEDURE PartUsageDetailsGet(IN p_StoreroomList TEXT, IN p_FromDate DATETIME, IN p_ToDate DATETIME,
    IN p_NoNetChangeReturn BOOLEAN)
BEGIN
    DECLARE v_From DATETIME DEFAULT COALESCE(p_FromDate, '1900-01-01');
    DECLARE v_To DATETIME DEFAULT COALESCE(p_ToDate, '9999-12-31');
    DECLARE v_AllRooms BOOLEAN;
    CREATE OR REPLACE TEMPORARY TABLE PartUsageRooms (Storeroom VARCHAR(50) NOT NULL PRIMARY KEY);
    INSERT IGNORE INTO PartUsageRooms (Storeroom)
    SELECT j.Storeroom FROM JSON_TABLE(COALESCE(p_StoreroomList, '[]'), '$[*]' COLUMNS (Storeroom VARCHAR(50) PATH '$.Storeroom')) j
     WHERE j.Storeroom IS NOT NULL;
    SET v_AllRooms = NOT EXISTS (SELECT 1 FROM PartUsageRooms);
    SELECT x.*
      FROM (SELECT m.StoreRoom, m.PartNumber, m.VendorPartNumber, m.VendorCode,
                   CAST(m.ReturnToInventoryQty + m.TransferInQty + m.AdjustUpQty
                        - m.IssueQty - m.TransferOutQty - m.ReturnToVendorQty - m.AdjustDownQty AS DECIMAL(18,4)) AS NetChangeQty,
                   m.IssueQty, m.ReturnToInventoryQty, m.TransferInQty, m.TransferOutQty, m.ReturnToVendorQty, m.PartFillQty,
                   m.AdjustUpQty, m.AdjustDownQty
              FROM (SELECT p.Storeroom AS StoreRoom, p.PartNumber,
                           (SELECT vp.VendorPartNumber FROM inventory.VendorPart vp
                             WHERE vp.PartID = p.PartID AND vp.VendorID = p.VendorID AND vp.IsObsolete = 0
                             ORDER BY vp.VendorPartID LIMIT 1) AS VendorPartNumber, v.VendorCode,
                           CAST(COALESCE((SELECT SUM(i.Qty) FROM maint.PartsIssue i WHERE i.PartID = p.PartID
                                           AND i.TransactionDate BETWEEN v_From AND v_To), 0) AS DECIMAL(18,4)) AS IssueQty,
                           CAST(COALESCE((SELECT SUM(i.ReturnToInventory) FROM maint.PartsIssue i WHERE i.PartID = p.PartID
                                           AND i.TransactionDate BETWEEN v_From AND v_To), 0) AS DECIMAL(18,4)) AS ReturnToInventoryQty,
                           CAST(COALESCE((SELECT SUM(t.Qty) FROM inventory.PartTransfer t WHERE t.ToPartID = p.PartID
                                           AND t.PartTransferStatusID = 2 AND t.InDate BETWEEN v_From AND v_To), 0) AS DECIMAL(18,4)) AS TransferInQty,
                           CAST(COALESCE((SELECT SUM(t.Qty) FROM inventory.PartTransfer t WHERE t.FromPartID = p.PartID
                                           AND t.PartTransferStatusID <> 3 AND t.OutDate BETWEEN v_From AND v_To), 0) AS DECIMAL(18,4)) AS TransferOutQty,
                           CAST(COALESCE((SELECT SUM(r.ReturnQty) FROM inventory.ReturnItemFromInventory r WHERE r.PartID = p.PartID
                                           AND r.ReturnedDate BETWEEN v_From AND v_To), 0)
                                + COALESCE((SELECT SUM(i.ReturnToVendor) FROM maint.PartsIssue i WHERE i.PartID = p.PartID
                                           AND i.TransactionDate BETWEEN v_From AND v_To), 0) AS DECIMAL(18,4)) AS ReturnToVendorQty,
                           CAST(COALESCE((SELECT SUM(f.FillQty) FROM maint.PartFill f WHERE f.PartID = p.PartID
                                           AND f.CreatedDate BETWEEN v_From AND v_To), 0) AS DECIMAL(18,4)) AS PartFillQty,
                           CAST(COALESCE((SELECT SUM(pv.Variance) FROM inventory.PartVariance pv WHERE pv.PartID = p.PartID
                                           AND pv.Variance > 0 AND pv.CreatedDate BETWEEN v_From AND v_To), 0) AS DECIMAL(18,4)) AS AdjustUpQty,
                           CAST(COALESCE((SELECT -SUM(pv.Variance) FROM inventory.PartVariance pv WHERE pv.PartID = p.PartID
                                           AND pv.Variance < 0 AND pv.CreatedDate BETWEEN v_From AND v_To), 0) AS DECIMAL(18,4)) AS AdjustDownQty
                      FROM inventory.Part p
                      LEFT JOIN vendor.Vendors v ON v.VendorID = p.VendorID
                     WHERE v_AllRooms OR p.Storeroom IN (SELECT Storeroom FROM PartUsageRooms)) m) x
     WHERE COALESCE(p_NoNetChangeReturn, 0) OR x.NetChangeQty <> 0
     ORDER BY x.StoreRoom, x.PartNumber;
    DROP TEMPORARY TABLE PartUsageRooms;
END //

DELIMITER ;
