-- Field configuration (faster schema): the fields the screens show, their pick lists, their
-- categories and their label overrides (FieldConfiguration/FieldInfo(List), FieldCategoryInfo(List),
-- FieldLabelInfo(List), FieldLabelNameValue, FieldRelabel; 002 Field/FieldCategory), and the
-- catalogue of schemas, tables and columns (SysObject/SysObjectInfoList); fields edited whole
-- with the screen controls (id attributes) that show their label (002 Field/Field, FieldControl,
-- 003 Field/FieldInfo(List), FieldControlInfo(List), FieldDataTypeInfoList,
-- FieldDisplayFormatInfoList).
-- faster.Fields and faster.FieldPickList keep the names the pick-list check in
-- TableLookup/Lookup.cs (TLTable) reads inline.

USE faster;

CREATE TABLE FieldCategory (
    FieldCategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FieldCategory VARCHAR(100) NOT NULL,
    UNIQUE KEY UX_FieldCategory_FieldCategory (FieldCategory)
);

CREATE TABLE Fields (
    FieldID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FieldName VARCHAR(100) NOT NULL,
    FieldTableName VARCHAR(255) NOT NULL,
    ColumnName VARCHAR(100) NOT NULL,
    DataType VARCHAR(50) NOT NULL DEFAULT 'varchar',
    FieldDomain VARCHAR(100) NOT NULL,
    FieldCategory VARCHAR(100) NULL,
    FieldDesc VARCHAR(255) NOT NULL DEFAULT '',
    DisplayFormat VARCHAR(100) NOT NULL DEFAULT '',
    IdAttribute VARCHAR(255) NULL,
    IsAllowMassUpdate BOOLEAN NOT NULL DEFAULT 0,
    IsAllowAdvanceSearch BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE FieldPickList (
    FieldPickListID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FieldID INT NOT NULL,
    PickListTableName VARCHAR(255) NOT NULL,
    CONSTRAINT FK_FieldPickList_Field FOREIGN KEY (FieldID) REFERENCES Fields (FieldID) ON DELETE CASCADE
);

-- One label override per field.
CREATE TABLE FieldLabel (
    LabelID INT NOT NULL PRIMARY KEY,
    FieldID INT NOT NULL,
    CanRelabel BOOLEAN NOT NULL DEFAULT 0,
    LabelDefault VARCHAR(60) NOT NULL,
    LabelCurrent VARCHAR(60) NOT NULL,
    UNIQUE KEY UX_FieldLabel_FieldID (FieldID),
    CONSTRAINT FK_FieldLabel_Field FOREIGN KEY (FieldID) REFERENCES Fields (FieldID) ON DELETE CASCADE
);

-- The screen controls (id attributes) that show a field's label; they go with the label.
CREATE TABLE FieldControl (
    ControlID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LabelID INT NOT NULL,
    IdAttribute VARCHAR(255) NOT NULL,
    KEY IX_FieldControl_LabelID (LabelID),
    CONSTRAINT FK_FieldControl_FieldLabel FOREIGN KEY (LabelID) REFERENCES FieldLabel (LabelID) ON DELETE CASCADE
);

-- The data types and display formats a field may take (with those the fields already use).
CREATE TABLE FieldDataType (
    DataType VARCHAR(50) NOT NULL PRIMARY KEY
);

CREATE TABLE FieldDisplayFormat (
    DisplayFormat VARCHAR(100) NOT NULL PRIMARY KEY
);

INSERT INTO FieldDataType (DataType) VALUES ('bit'), ('datetime'), ('decimal'), ('int'), ('varchar');
INSERT INTO FieldDisplayFormat (DisplayFormat) VALUES ('Currency'), ('Date'), ('DateTime'), ('Number'), ('Percent'), ('Text');

DELIMITER //

-- One field, or all of them, with its pick list, category ID, data type, table and label
-- (LabelID 0 without one).
CREATE PROCEDURE FieldGet(IN p_FieldID INT)
BEGIN
    SELECT f.FieldID, f.FieldName, f.ColumnName, f.FieldDomain, f.FieldCategory, c.FieldCategoryID, f.FieldDesc,
           f.DisplayFormat, f.DataType, f.FieldTableName,
           (SELECT MIN(pl.PickListTableName) FROM faster.FieldPickList pl WHERE pl.FieldID = f.FieldID) AS PickListTableName,
           COALESCE(l.LabelID, 0) AS LabelID, l.CanRelabel, f.IdAttribute, l.LabelDefault, l.LabelCurrent
      FROM faster.Fields f
      LEFT JOIN faster.FieldLabel l ON l.FieldID = f.FieldID
      LEFT JOIN faster.FieldCategory c ON c.FieldCategory = f.FieldCategory
     WHERE p_FieldID IS NULL OR f.FieldID = p_FieldID
     ORDER BY f.FieldDomain, f.FieldCategory, f.FieldName;
END //

-- A new field with its pick list and label (Field.DataPortal_Insert): the category by ID, the
-- field's name its default label (else its column); its label row comes last.
CREATE PROCEDURE FieldInsert(
    IN p_ColumnName VARCHAR(100), IN p_FieldCategoryID INT, IN p_DataType VARCHAR(50), IN p_FieldDomain VARCHAR(100),
    IN p_PicklistTableName VARCHAR(255), IN p_FieldDesc VARCHAR(255), IN p_FieldTableName VARCHAR(255),
    IN p_DisplayFormat VARCHAR(100), IN p_CanRelabel BOOLEAN, IN p_LabelDefault VARCHAR(60), IN p_LabelCurrent VARCHAR(60),
    OUT p_FieldID INT, OUT p_LabelID INT)
BEGIN
    INSERT INTO faster.Fields (FieldName, FieldTableName, ColumnName, DataType, FieldDomain, FieldCategory, FieldDesc, DisplayFormat)
    VALUES (COALESCE(NULLIF(p_LabelDefault, ''), p_ColumnName), COALESCE(p_FieldTableName, ''), p_ColumnName,
        COALESCE(p_DataType, 'varchar'), p_FieldDomain,
        (SELECT FieldCategory FROM faster.FieldCategory WHERE FieldCategoryID = p_FieldCategoryID),
        COALESCE(p_FieldDesc, ''), COALESCE(p_DisplayFormat, ''));
    SET p_FieldID = LAST_INSERT_ID();
    IF p_PicklistTableName IS NOT NULL THEN
        INSERT INTO faster.FieldPickList (FieldID, PickListTableName) VALUES (p_FieldID, p_PicklistTableName);
    END IF;
    SET p_LabelID = (SELECT COALESCE(MAX(LabelID), 0) + 1 FROM faster.FieldLabel);
    INSERT INTO faster.FieldLabel (LabelID, FieldID, CanRelabel, LabelDefault, LabelCurrent)
    VALUES (p_LabelID, p_FieldID, COALESCE(p_CanRelabel, 0), COALESCE(p_LabelDefault, ''), COALESCE(p_LabelCurrent, ''));
END //

-- A field and its label (Field.DataPortal_Update, by p_FieldID), or one of its controls
-- (FieldControl.Child_Update sends this procedure p_ControlID with the label and id attribute).
CREATE PROCEDURE FieldUpdate(
    IN p_FieldID INT, IN p_LabelID INT, IN p_ControlID INT, IN p_IdAttribute VARCHAR(255), IN p_ColumnName VARCHAR(100),
    IN p_FieldCategoryID INT, IN p_DataType VARCHAR(50), IN p_FieldDomain VARCHAR(100), IN p_PicklistTableName VARCHAR(255),
    IN p_FieldDesc VARCHAR(255), IN p_FieldTableName VARCHAR(255), IN p_DisplayFormat VARCHAR(100), IN p_CanRelabel BOOLEAN,
    IN p_LabelDefault VARCHAR(60), IN p_LabelCurrent VARCHAR(60))
BEGIN
    IF p_FieldID IS NULL AND p_ControlID IS NOT NULL THEN
        UPDATE faster.FieldControl SET LabelID = p_LabelID, IdAttribute = p_IdAttribute WHERE ControlID = p_ControlID;
    ELSE
        UPDATE faster.Fields
           SET ColumnName = p_ColumnName, DataType = COALESCE(p_DataType, 'varchar'), FieldDomain = p_FieldDomain,
               FieldCategory = (SELECT FieldCategory FROM faster.FieldCategory WHERE FieldCategoryID = p_FieldCategoryID),
               FieldDesc = COALESCE(p_FieldDesc, ''), FieldTableName = COALESCE(p_FieldTableName, ''),
               DisplayFormat = COALESCE(p_DisplayFormat, '')
         WHERE FieldID = p_FieldID;
        DELETE FROM faster.FieldPickList WHERE FieldID = p_FieldID;
        IF p_PicklistTableName IS NOT NULL THEN
            INSERT INTO faster.FieldPickList (FieldID, PickListTableName) VALUES (p_FieldID, p_PicklistTableName);
        END IF;
        IF EXISTS (SELECT 1 FROM faster.FieldLabel WHERE FieldID = p_FieldID) THEN
            UPDATE faster.FieldLabel
               SET CanRelabel = COALESCE(p_CanRelabel, 0), LabelDefault = COALESCE(p_LabelDefault, ''),
                   LabelCurrent = COALESCE(p_LabelCurrent, '')
             WHERE FieldID = p_FieldID;
        ELSE
            INSERT INTO faster.FieldLabel (LabelID, FieldID, CanRelabel, LabelDefault, LabelCurrent)
            SELECT COALESCE(MAX(LabelID), 0) + 1, p_FieldID, COALESCE(p_CanRelabel, 0), COALESCE(p_LabelDefault, ''),
                   COALESCE(p_LabelCurrent, '')
              FROM faster.FieldLabel;
        END IF;
    END IF;
END //

-- A field goes with its label, controls and pick list (cascade, so only the field counts as
-- affected).
CREATE PROCEDURE FieldDelete(IN p_FieldID INT)
BEGIN
    DELETE FROM faster.Fields WHERE FieldID = p_FieldID;
END //

-- Controls of a label, one control of a field, or those of a label with that id attribute (the
-- duplicate check).
CREATE PROCEDURE FieldControlGet(IN p_FieldID INT, IN p_LabelID INT, IN p_IdAttribute VARCHAR(255))
BEGIN
    SELECT c.ControlID, c.LabelID, COALESCE(l.FieldID, 0) AS FieldID, c.IdAttribute
      FROM faster.FieldControl c
      LEFT JOIN faster.FieldLabel l ON l.LabelID = c.LabelID
     WHERE (p_FieldID IS NULL OR l.FieldID = p_FieldID)
       AND (p_LabelID IS NULL OR c.LabelID = p_LabelID)
       AND (p_IdAttribute IS NULL OR c.IdAttribute = p_IdAttribute)
     ORDER BY c.ControlID;
END //

CREATE PROCEDURE FieldControlInsert(OUT p_ControlID INT, IN p_LabelID INT, IN p_IdAttribute VARCHAR(255))
BEGIN
    INSERT INTO faster.FieldControl (LabelID, IdAttribute) VALUES (p_LabelID, p_IdAttribute);
    SET p_ControlID = LAST_INSERT_ID();
END //

CREATE PROCEDURE FieldControlDelete(IN p_ControlID INT)
BEGIN
    DELETE FROM faster.FieldControl WHERE ControlID = p_ControlID;
END //

-- The data types a field may take: the listed ones and any a field already has.
CREATE PROCEDURE FieldDataTypeGet()
BEGIN
    SELECT DataType FROM faster.FieldDataType
    UNION
    SELECT DISTINCT DataType FROM faster.Fields WHERE DataType <> ''
    ORDER BY DataType;
END //

-- The display formats a field may take: the listed ones and any a field already has.
CREATE PROCEDURE FieldDisplayFormatGet()
BEGIN
    SELECT DisplayFormat FROM faster.FieldDisplayFormat
    UNION
    SELECT DISTINCT DisplayFormat FROM faster.Fields WHERE DisplayFormat <> ''
    ORDER BY DisplayFormat;
END //

-- The fields of a domain; a flag left NULL does not filter.
CREATE PROCEDURE FieldGetByFieldDomain(IN p_FieldDomain VARCHAR(100), IN p_AllowMassUpdate BOOLEAN, IN p_AllowAdvanceSearch BOOLEAN)
BEGIN
    SELECT f.FieldID, f.FieldName, f.ColumnName, f.FieldDomain, f.FieldCategory, f.FieldDesc, f.DisplayFormat,
           (SELECT MIN(pl.PickListTableName) FROM faster.FieldPickList pl WHERE pl.FieldID = f.FieldID) AS PickListTableName,
           l.CanRelabel, f.IdAttribute, l.LabelDefault, l.LabelCurrent
      FROM faster.Fields f
      LEFT JOIN faster.FieldLabel l ON l.FieldID = f.FieldID
     WHERE f.FieldDomain = p_FieldDomain
       AND (p_AllowMassUpdate IS NULL OR f.IsAllowMassUpdate = p_AllowMassUpdate)
       AND (p_AllowAdvanceSearch IS NULL OR f.IsAllowAdvanceSearch = p_AllowAdvanceSearch)
     ORDER BY f.FieldCategory, f.FieldName;
END //

-- The fields of one category of a domain.
CREATE PROCEDURE FieldGetByFieldCategory(IN p_FieldDomain VARCHAR(100), IN p_FieldCategory VARCHAR(100))
BEGIN
    SELECT f.FieldID, f.FieldName, f.ColumnName, f.FieldDomain, f.FieldCategory, f.FieldDesc, f.DisplayFormat,
           (SELECT MIN(pl.PickListTableName) FROM faster.FieldPickList pl WHERE pl.FieldID = f.FieldID) AS PickListTableName,
           l.CanRelabel, f.IdAttribute, l.LabelDefault, l.LabelCurrent
      FROM faster.Fields f
      LEFT JOIN faster.FieldLabel l ON l.FieldID = f.FieldID
     WHERE f.FieldDomain = p_FieldDomain AND f.FieldCategory = p_FieldCategory
     ORDER BY f.FieldName;
END //

-- The categories the fields of a domain fall in.
CREATE PROCEDURE FieldCategoryGetAll(IN p_FieldDomain VARCHAR(100))
BEGIN
    SELECT DISTINCT f.FieldCategory
      FROM faster.Fields f
     WHERE f.FieldDomain = p_FieldDomain AND f.FieldCategory IS NOT NULL
     ORDER BY f.FieldCategory;
END //

-- One category by ID or by name (the duplicate check), or all of them.
CREATE PROCEDURE FieldCategoryGet(IN p_FieldCategoryID INT, IN p_FieldCategory VARCHAR(100))
BEGIN
    SELECT FieldCategoryID, FieldCategory, FieldCategory AS OriginalFieldCategory
      FROM faster.FieldCategory
     WHERE (p_FieldCategoryID IS NULL OR FieldCategoryID = p_FieldCategoryID)
       AND (p_FieldCategory IS NULL OR FieldCategory = p_FieldCategory)
     ORDER BY FieldCategory;
END //

CREATE PROCEDURE FieldCategoryInsert(IN p_FieldCategory VARCHAR(100), OUT p_FieldCategoryID INT)
BEGIN
    SET p_FieldCategoryID = (SELECT COALESCE(MAX(FieldCategoryID), 0) + 1 FROM faster.FieldCategory);
    INSERT INTO faster.FieldCategory (FieldCategoryID, FieldCategory) VALUES (p_FieldCategoryID, p_FieldCategory);
END //

-- A renamed category is renamed on its fields as well.
CREATE PROCEDURE FieldCategoryUpdate(IN p_FieldCategory VARCHAR(100), IN p_FieldCategoryID INT)
BEGIN
    UPDATE faster.Fields f JOIN faster.FieldCategory c ON c.FieldCategory = f.FieldCategory
       SET f.FieldCategory = p_FieldCategory
     WHERE c.FieldCategoryID = p_FieldCategoryID;
    UPDATE faster.FieldCategory SET FieldCategory = p_FieldCategory WHERE FieldCategoryID = p_FieldCategoryID;
END //

CREATE PROCEDURE FieldCategoryDelete(IN p_FieldCategoryID INT)
BEGIN
    DELETE FROM faster.FieldCategory WHERE FieldCategoryID = p_FieldCategoryID;
END //

-- One field's label by field ID, or by id attribute (exact, or containing it).
CREATE PROCEDURE FieldLabelGet(IN p_FieldID INT, IN p_IdAttribute VARCHAR(255), IN p_ExactMatch BOOLEAN)
BEGIN
    SELECT f.FieldID, f.ColumnName, f.FieldDomain, f.FieldCategory, l.LabelDefault, l.LabelCurrent, l.CanRelabel, f.IdAttribute
      FROM faster.FieldLabel l
      JOIN faster.Fields f ON f.FieldID = l.FieldID
     WHERE (p_FieldID IS NULL OR f.FieldID = p_FieldID)
       AND (p_IdAttribute IS NULL
            OR (COALESCE(p_ExactMatch, 1) = 1 AND f.IdAttribute = p_IdAttribute)
            OR (COALESCE(p_ExactMatch, 1) = 0 AND f.IdAttribute LIKE CONCAT('%', p_IdAttribute, '%')))
     ORDER BY f.FieldID;
END //

-- The labels in force: those of fields that may be relabeled.
CREATE PROCEDURE FieldLabelGetAll()
BEGIN
    SELECT f.FieldID, f.ColumnName, f.FieldDomain, f.FieldCategory, l.LabelDefault, l.LabelCurrent, l.CanRelabel, f.IdAttribute
      FROM faster.FieldLabel l
      JOIN faster.Fields f ON f.FieldID = l.FieldID
     WHERE l.CanRelabel = 1 AND f.IdAttribute IS NOT NULL
     ORDER BY f.FieldID;
END //

-- The label override of one field.
CREATE PROCEDURE FieldRelabelGet(IN p_FieldID INT)
BEGIN
    SELECT LabelID, CanRelabel, FieldID, LabelDefault, LabelCurrent
      FROM faster.FieldLabel
     WHERE FieldID = p_FieldID;
END //

CREATE PROCEDURE FieldRelabelInsert(
    IN p_CanRelabel BOOLEAN, IN p_FieldID INT, IN p_LabelDefault VARCHAR(60), IN p_LabelCurrent VARCHAR(60), OUT p_LabelID INT)
BEGIN
    SET p_LabelID = (SELECT COALESCE(MAX(LabelID), 0) + 1 FROM faster.FieldLabel);
    INSERT INTO faster.FieldLabel (LabelID, FieldID, CanRelabel, LabelDefault, LabelCurrent)
    VALUES (p_LabelID, p_FieldID, COALESCE(p_CanRelabel, 0), p_LabelDefault, p_LabelCurrent);
END //

CREATE PROCEDURE FieldRelabelUpdate(
    IN p_CanRelabel BOOLEAN, IN p_FieldID INT, IN p_LabelDefault VARCHAR(60), IN p_LabelCurrent VARCHAR(60), IN p_LabelID INT)
BEGIN
    UPDATE faster.FieldLabel
       SET CanRelabel = COALESCE(p_CanRelabel, 0), FieldID = p_FieldID, LabelDefault = p_LabelDefault, LabelCurrent = p_LabelCurrent
     WHERE LabelID = p_LabelID;
END //

CREATE PROCEDURE FieldRelabelDelete(IN p_LabelID INT)
BEGIN
    DELETE FROM faster.FieldLabel WHERE LabelID = p_LabelID;
END //

-- Schemas, tables and columns of the application's databases; a name left NULL does not filter.
CREATE PROCEDURE SysObjectInfoGet(IN p_SchemaName VARCHAR(64), IN p_TableName VARCHAR(64))
BEGIN
    SELECT c.TABLE_SCHEMA AS SchemaName, c.TABLE_NAME AS TableName, c.COLUMN_NAME AS ColumnName
      FROM information_schema.COLUMNS c
     WHERE c.TABLE_SCHEMA IN ('faster', 'security', 'maint', 'inventory', 'accounting', 'vendor', 'asset',
                              'dashboard', 'webservice', 'integration', 'report', 'fast', 'webapi')
       AND (p_SchemaName IS NULL OR c.TABLE_SCHEMA = p_SchemaName)
       AND (p_TableName IS NULL OR c.TABLE_NAME = p_TableName)
     ORDER BY c.TABLE_SCHEMA, c.TABLE_NAME, c.ORDINAL_POSITION;
END //

DELIMITER ;

-- Two asset fields whose labels may be overridden.
INSERT INTO Fields (FieldName, FieldTableName, ColumnName, DataType, FieldDomain, FieldCategory, FieldDesc, DisplayFormat, IdAttribute, IsAllowMassUpdate, IsAllowAdvanceSearch)
VALUES ('Asset Number', 'asset.Asset', 'AssetNumber', 'varchar', 'Asset', 'Identification', 'Number of the asset', '', 'lblAssetNumber', 0, 1),
       ('Serial Number', 'asset.Asset', 'SerialNumber', 'varchar', 'Asset', 'Identification', 'Serial number of the asset', '', 'lblSerialNumber', 1, 1);
