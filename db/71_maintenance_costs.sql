-- Maintenance costs, setup and the customer portal: other costs of a work order and parts issued onto its repairs, the
-- portal configuration (faster schema), task templates, repair rules and their task list
-- search, person certifications, parts under warranty, the work order quick search, portal
-- requests with their services and customer appointments (maint schema). Tables of other areas
-- this file reads (assets, work orders, repairs, parts) live in their own files. Tables and
-- procedures are made only when no earlier file made them (IF NOT EXISTS), so an area file that
-- takes one over keeps the load running.

-- ---------------------------------------------------------------------------------------------
-- Customer portal settings (faster schema): the one portal configuration row the portal reads
-- (PortalConfiguration(Info)) and the organizations it serves (PortalOrganizationConfiguration).
-- ---------------------------------------------------------------------------------------------

USE faster;

CREATE TABLE IF NOT EXISTS PortalConfiguration (
    ConfigurationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Organization VARCHAR(3) NOT NULL DEFAULT '',
    IsLogin BOOLEAN NOT NULL DEFAULT 0,
    IsLoaner BOOLEAN NOT NULL DEFAULT 0,
    AllowWOPrint BOOLEAN NOT NULL DEFAULT 0,
    Thumbnail LONGBLOB NULL,
    ThumbnailExtension VARCHAR(4) NULL,
    PageTitle VARCHAR(255) NOT NULL,
    PortalMessage TEXT NULL,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS PortalOrganizationConfiguration (
    ConfigurationID INT NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    PRIMARY KEY (ConfigurationID, Organization)
);

-- The portal starts with one configuration; its organization is chosen on the setup page.
INSERT IGNORE INTO PortalConfiguration (ConfigurationID, PageTitle, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID)
VALUES (1, 'Customer Portal', UTC_TIMESTAMP(), 1, UTC_TIMESTAMP(), 1);

DELIMITER //

-- The portal has one configuration: the first row.
CREATE PROCEDURE IF NOT EXISTS PortalConfigurationGet()
BEGIN
    SELECT ConfigurationID, Organization, IsLogin, IsLoaner, AllowWOPrint, Thumbnail, ThumbnailExtension, PageTitle,
           PortalMessage, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID
      FROM faster.PortalConfiguration
     ORDER BY ConfigurationID
     LIMIT 1;
END //

CREATE PROCEDURE IF NOT EXISTS PortalConfigurationInsert(
    OUT p_ModifiedDate DATETIME, IN p_Organization VARCHAR(3), IN p_IsLogin BOOLEAN, IN p_IsLoaner BOOLEAN,
    IN p_Thumbnail LONGBLOB, IN p_ThumbnailExtension VARCHAR(4), IN p_PageTitle VARCHAR(255), IN p_PortalMessage TEXT,
    IN p_ModifiedUserID INT, IN p_AllowWOPrint BOOLEAN, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME,
    OUT p_ConfigurationID INT)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_ConfigurationID = (SELECT COALESCE(MAX(ConfigurationID), 0) + 1 FROM faster.PortalConfiguration);
    INSERT INTO faster.PortalConfiguration (ConfigurationID, Organization, IsLogin, IsLoaner, AllowWOPrint, Thumbnail,
        ThumbnailExtension, PageTitle, PortalMessage, CreatedDate, CreatedUserID, ModifiedDate, ModifiedUserID)
    VALUES (p_ConfigurationID, p_Organization, COALESCE(p_IsLogin, 0), COALESCE(p_IsLoaner, 0), COALESCE(p_AllowWOPrint, 0),
        p_Thumbnail, p_ThumbnailExtension, p_PageTitle, p_PortalMessage, p_CreatedDate, COALESCE(p_CreatedUserID, 0),
        p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
END //

-- The update names no row: it is the one configuration PortalConfigurationGet returns.
CREATE PROCEDURE IF NOT EXISTS PortalConfigurationUpdate(
    OUT p_ModifiedDate DATETIME, IN p_Organization VARCHAR(3), IN p_IsLogin BOOLEAN, IN p_IsLoaner BOOLEAN,
    IN p_Thumbnail LONGBLOB, IN p_ThumbnailExtension VARCHAR(4), IN p_PageTitle VARCHAR(255), IN p_PortalMessage TEXT,
    IN p_ModifiedUserID INT, IN p_AllowWOPrint BOOLEAN)
BEGIN
    DECLARE v_ConfigurationID INT DEFAULT (SELECT MIN(ConfigurationID) FROM faster.PortalConfiguration);
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE faster.PortalConfiguration
       SET Organization = p_Organization, IsLogin = COALESCE(p_IsLogin, 0), IsLoaner = COALESCE(p_IsLoaner, 0),
           AllowWOPrint = COALESCE(p_AllowWOPrint, 0), Thumbnail = p_Thumbnail, ThumbnailExtension = p_ThumbnailExtension,
           PageTitle = p_PageTitle, PortalMessage = p_PortalMessage, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE ConfigurationID = v_ConfigurationID;
END //

CREATE PROCEDURE IF NOT EXISTS PortalOrganizationConfigurationGet(IN p_ConfigurationID INT)
BEGIN
    SELECT p.ConfigurationID, p.Organization, COALESCE(o.OrganizationDesc, p.Organization) AS OrganizationDesc
      FROM faster.PortalOrganizationConfiguration p
      LEFT JOIN faster.TLOrganization o ON o.Organization = p.Organization
     WHERE p.ConfigurationID = p_ConfigurationID
     ORDER BY p.Organization;
END //

CREATE PROCEDURE IF NOT EXISTS PortalOrganizationConfigurationInsert(IN p_ConfigurationID INT, IN p_Organization VARCHAR(50))
BEGIN
    INSERT INTO faster.PortalOrganizationConfiguration (ConfigurationID, Organization)
    VALUES (p_ConfigurationID, p_Organization);
END //

CREATE PROCEDURE IF NOT EXISTS PortalOrganizationConfigurationDelete(IN p_ConfigurationID INT, IN p_Organization VARCHAR(50))
BEGIN
    DELETE FROM faster.PortalOrganizationConfiguration
     WHERE ConfigurationID = p_ConfigurationID AND Organization = p_Organization;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Task templates (maint schema): a named list of tasks in steps (TaskTemplate, TaskTemplateTask)
-- for some organizations (TaskTemplateOrganization). A task is a named task of a repair rule
-- (RepairRelationTask, below); TaskID is its RepairRelationTaskID.
-- ---------------------------------------------------------------------------------------------

USE maint;

CREATE TABLE IF NOT EXISTS TaskTemplate (
    TaskTemplateID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TemplateName VARCHAR(60) NOT NULL,
    TemplateDesc VARCHAR(250) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    UNIQUE KEY UX_TaskTemplate_TemplateName (TemplateName)
);

CREATE TABLE IF NOT EXISTS TaskTemplateTask (
    TaskTemplateID INT NOT NULL,
    TaskID INT NOT NULL,
    StepNumber INT NOT NULL,
    Instruction VARCHAR(500) NULL,
    PRIMARY KEY (TaskTemplateID, TaskID),
    CONSTRAINT FK_TaskTemplateTask_TaskTemplate FOREIGN KEY (TaskTemplateID) REFERENCES TaskTemplate (TaskTemplateID) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS TaskTemplateOrganization (
    TaskTemplateID INT NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    PRIMARY KEY (TaskTemplateID, Organization),
    CONSTRAINT FK_TaskTemplateOrganization_TaskTemplate FOREIGN KEY (TaskTemplateID) REFERENCES TaskTemplate (TaskTemplateID) ON DELETE CASCADE
);

-- Repair rules (RepairRelation): for a repair (group/component/action), the assets they apply to
-- by asset or by class/year/make/model (RepairRelationValue), the organizations
-- (RepairRelationOrganization) and named tasks (RepairRelationTask).
CREATE TABLE IF NOT EXISTS RepairRelation (
    RepairRelationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RelationByID INT NOT NULL,
    RepairGroupComponentActionID INT NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS RepairRelationTask (
    RepairRelationTaskID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairRelationID INT NOT NULL,
    TaskName VARCHAR(100) NULL,
    StepNumber INT NOT NULL DEFAULT 0,
    Instruction VARCHAR(500) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_RepairRelationTask_Relation (RepairRelationID)
);

DELIMITER //

-- One template by ID or by name, or all of them (by name).
CREATE PROCEDURE IF NOT EXISTS TaskTemplateGet(IN p_TaskTemplateID INT, IN p_TemplateName VARCHAR(60))
BEGIN
    SELECT TaskTemplateID, TemplateName, TemplateDesc, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate
      FROM maint.TaskTemplate
     WHERE (p_TaskTemplateID IS NULL OR TaskTemplateID = p_TaskTemplateID)
       AND (p_TemplateName IS NULL OR TemplateName = p_TemplateName)
     ORDER BY TemplateName;
END //

CREATE PROCEDURE IF NOT EXISTS TaskTemplateInsert(
    IN p_TemplateName VARCHAR(60), IN p_TemplateDesc VARCHAR(250), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    OUT p_TaskTemplateID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_TaskTemplateID = (SELECT COALESCE(MAX(TaskTemplateID), 0) + 1 FROM maint.TaskTemplate);
    INSERT INTO maint.TaskTemplate (TaskTemplateID, TemplateName, TemplateDesc, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_TaskTemplateID, p_TemplateName, p_TemplateDesc, COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
END //

CREATE PROCEDURE IF NOT EXISTS TaskTemplateUpdate(
    IN p_TemplateName VARCHAR(60), IN p_TemplateDesc VARCHAR(250), IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_TaskTemplateID INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.TaskTemplate
       SET TemplateName = p_TemplateName, TemplateDesc = p_TemplateDesc, ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE TaskTemplateID = p_TaskTemplateID;
END //

-- A template goes with its tasks and organizations (cascade).
CREATE PROCEDURE IF NOT EXISTS TaskTemplateDelete(IN p_TaskTemplateID INT)
BEGIN
    DELETE FROM maint.TaskTemplate WHERE TaskTemplateID = p_TaskTemplateID;
END //

-- The tasks of a template, or the templates holding a task, or one template's task; TaskName is
-- the repair rule task's name.
CREATE PROCEDURE IF NOT EXISTS TaskTemplateTaskGet(IN p_TaskTemplateID INT, IN p_TaskID INT)
BEGIN
    SELECT t.TaskTemplateID, t.TaskID, COALESCE(r.TaskName, '') AS TaskName, t.StepNumber, t.Instruction
      FROM maint.TaskTemplateTask t
      LEFT JOIN maint.RepairRelationTask r ON r.RepairRelationTaskID = t.TaskID
     WHERE (p_TaskTemplateID IS NULL OR t.TaskTemplateID = p_TaskTemplateID)
       AND (p_TaskID IS NULL OR t.TaskID = p_TaskID)
     ORDER BY t.TaskTemplateID, t.StepNumber;
END //

CREATE PROCEDURE IF NOT EXISTS TaskTemplateTaskInsert(IN p_TaskTemplateID INT, IN p_TaskID INT, IN p_StepNumber INT, IN p_Instruction VARCHAR(500))
BEGIN
    INSERT INTO maint.TaskTemplateTask (TaskTemplateID, TaskID, StepNumber, Instruction)
    VALUES (p_TaskTemplateID, p_TaskID, p_StepNumber, p_Instruction);
END //

CREATE PROCEDURE IF NOT EXISTS TaskTemplateTaskUpdate(IN p_TaskTemplateID INT, IN p_TaskID INT, IN p_StepNumber INT, IN p_Instruction VARCHAR(500))
BEGIN
    UPDATE maint.TaskTemplateTask
       SET StepNumber = p_StepNumber, Instruction = p_Instruction
     WHERE TaskTemplateID = p_TaskTemplateID AND TaskID = p_TaskID;
END //

CREATE PROCEDURE IF NOT EXISTS TaskTemplateTaskDelete(IN p_TaskTemplateID INT, IN p_TaskID INT)
BEGIN
    DELETE FROM maint.TaskTemplateTask WHERE TaskTemplateID = p_TaskTemplateID AND TaskID = p_TaskID;
END //

-- The organizations of a template, or the templates of an organization, or one pair.
CREATE PROCEDURE IF NOT EXISTS TaskTemplateOrganizationGet(IN p_TaskTemplateID INT, IN p_Organization VARCHAR(50))
BEGIN
    SELECT o.TaskTemplateID, o.Organization, t.TemplateName, COALESCE(g.OrganizationDesc, o.Organization) AS OrganizationDesc
      FROM maint.TaskTemplateOrganization o
      JOIN maint.TaskTemplate t ON t.TaskTemplateID = o.TaskTemplateID
      LEFT JOIN faster.TLOrganization g ON g.Organization = o.Organization
     WHERE (p_TaskTemplateID IS NULL OR o.TaskTemplateID = p_TaskTemplateID)
       AND (p_Organization IS NULL OR o.Organization = p_Organization)
     ORDER BY o.Organization;
END //

CREATE PROCEDURE IF NOT EXISTS TaskTemplateOrganizationInsert(IN p_TaskTemplateID INT, IN p_Organization VARCHAR(50))
BEGIN
    INSERT INTO maint.TaskTemplateOrganization (TaskTemplateID, Organization) VALUES (p_TaskTemplateID, p_Organization);
END //

CREATE PROCEDURE IF NOT EXISTS TaskTemplateOrganizationUpdate(IN p_TaskTemplateID INT, IN p_Organization VARCHAR(50))
BEGIN
    UPDATE maint.TaskTemplateOrganization
       SET Organization = p_Organization
     WHERE TaskTemplateID = p_TaskTemplateID AND Organization = p_Organization;
END //

CREATE PROCEDURE IF NOT EXISTS TaskTemplateOrganizationDelete(IN p_TaskTemplateID INT, IN p_Organization VARCHAR(50))
BEGIN
    DELETE FROM maint.TaskTemplateOrganization WHERE TaskTemplateID = p_TaskTemplateID AND Organization = p_Organization;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Repair rules (maint schema, tables RepairRelation and RepairRelationTask above): the assets a
-- rule covers, by asset or class or year/make/model (RepairRelationValue; RelationByID is the
-- RelationBy enum: 1 asset, 2 year/make/model, 3 class, 4 make/model, 5 model), and the
-- organizations it is for (RepairRelationOrganization). The task list search finds rules.
-- ---------------------------------------------------------------------------------------------

USE maint;

CREATE TABLE IF NOT EXISTS RepairRelationValue (
    RepairRelationValueID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairRelationID INT NOT NULL,
    AssetID INT NULL,
    Class VARCHAR(10) NULL,
    Year SMALLINT NULL,
    MakeID INT NULL,
    ModelID INT NULL,
    KEY IX_RepairRelationValue_Relation (RepairRelationID)
);

CREATE TABLE IF NOT EXISTS RepairRelationOrganization (
    RepairRelationID INT NOT NULL,
    Organization VARCHAR(50) NOT NULL,
    PRIMARY KEY (RepairRelationID, Organization)
);

DELIMITER //

-- One rule, or all of them, with its repair's descriptions.
CREATE PROCEDURE IF NOT EXISTS RepairRelationGet(IN p_RepairRelationID INT)
BEGIN
    SELECT r.RepairRelationID, r.RelationByID,
           CASE r.RelationByID WHEN 1 THEN 'Asset' WHEN 2 THEN 'Year Make Model' WHEN 3 THEN 'Class'
                WHEN 4 THEN 'Make Model' WHEN 5 THEN 'Model' ELSE '' END AS RelationName,
           r.RepairGroupComponentActionID, v.GroupDesc, v.ComponentDesc, v.ActionDesc, r.IsObsolete
      FROM maint.RepairRelation r
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = r.RepairGroupComponentActionID
     WHERE p_RepairRelationID IS NULL OR r.RepairRelationID = p_RepairRelationID
     ORDER BY r.RepairRelationID;
END //

CREATE PROCEDURE IF NOT EXISTS RepairRelationInsert(IN p_RelationByID INT, IN p_RepairGroupComponentActionID INT, OUT p_RepairRelationID INT)
BEGIN
    SET p_RepairRelationID = (SELECT COALESCE(MAX(RepairRelationID), 0) + 1 FROM maint.RepairRelation);
    INSERT INTO maint.RepairRelation (RepairRelationID, RelationByID, RepairGroupComponentActionID)
    VALUES (p_RepairRelationID, p_RelationByID, p_RepairGroupComponentActionID);
END //

CREATE PROCEDURE IF NOT EXISTS RepairRelationUpdate(
    IN p_RepairRelationID INT, IN p_IsObsolete BOOLEAN, IN p_RelationByID INT, IN p_RepairGroupComponentActionID INT)
BEGIN
    UPDATE maint.RepairRelation
       SET IsObsolete = COALESCE(p_IsObsolete, 0), RelationByID = p_RelationByID,
           RepairGroupComponentActionID = p_RepairGroupComponentActionID
     WHERE RepairRelationID = p_RepairRelationID;
END //

CREATE PROCEDURE IF NOT EXISTS RepairRelationDelete(IN p_RepairRelationID INT)
BEGIN
    DELETE FROM maint.RepairRelation WHERE RepairRelationID = p_RepairRelationID;
END //

-- The values of a rule, or the values of a repair's rules that hold an asset, a class, or a
-- year/make/model (the duplicate checks); with the asset, class, make and model names.
CREATE PROCEDURE IF NOT EXISTS RepairRelationValueGet(
    IN p_RepairRelationID INT, IN p_RepairGroupComponentActionID INT, IN p_RelationByID INT, IN p_AssetID INT,
    IN p_Class VARCHAR(10), IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT)
BEGIN
    SELECT rv.RepairRelationValueID, rv.RepairRelationID, rv.AssetID, a.AssetNumber, a.AssetOrganization, o.OrganizationDesc,
           rv.Class, c.ClassDesc, rv.Year, rv.MakeID, mk.Make, rv.ModelID, md.Model
      FROM maint.RepairRelationValue rv
      JOIN maint.RepairRelation r ON r.RepairRelationID = rv.RepairRelationID
      LEFT JOIN asset.Asset a ON a.AssetID = rv.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLClass c ON c.Class = rv.Class
      LEFT JOIN faster.TLMake mk ON mk.MakeID = rv.MakeID
      LEFT JOIN faster.TLModel md ON md.ModelID = rv.ModelID
     WHERE (p_RepairRelationID IS NULL OR rv.RepairRelationID = p_RepairRelationID)
       AND (p_RepairGroupComponentActionID IS NULL OR r.RepairGroupComponentActionID = p_RepairGroupComponentActionID)
       AND (p_RelationByID IS NULL OR r.RelationByID = p_RelationByID)
       AND (p_AssetID IS NULL OR rv.AssetID = p_AssetID)
       AND (p_Class IS NULL OR rv.Class = p_Class)
       AND (p_Year IS NULL OR rv.Year = p_Year)
       AND (p_MakeID IS NULL OR rv.MakeID = p_MakeID)
       AND (p_ModelID IS NULL OR rv.ModelID = p_ModelID)
     ORDER BY rv.RepairRelationValueID;
END //

-- The value is held by another rule of the same repair and kind (RelationBy).
CREATE PROCEDURE IF NOT EXISTS RepairRelationValueIsExists(
    IN p_RepairRelationID INT, IN p_AssetID INT, IN p_RepairGroupComponentActionID INT, IN p_AssociationTypeID INT,
    IN p_Class VARCHAR(10), IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT)
BEGIN
    SELECT rv.RepairRelationValueID
      FROM maint.RepairRelationValue rv
      JOIN maint.RepairRelation r ON r.RepairRelationID = rv.RepairRelationID
     WHERE rv.RepairRelationID <> p_RepairRelationID
       AND r.RepairGroupComponentActionID = p_RepairGroupComponentActionID
       AND r.RelationByID = p_AssociationTypeID
       AND (p_AssetID IS NULL OR rv.AssetID = p_AssetID)
       AND (p_Class IS NULL OR rv.Class = p_Class)
       AND (p_Year IS NULL OR rv.Year = p_Year)
       AND (p_MakeID IS NULL OR rv.MakeID = p_MakeID)
       AND (p_ModelID IS NULL OR rv.ModelID = p_ModelID)
     LIMIT 1;
END //

CREATE PROCEDURE IF NOT EXISTS RepairRelationValueInsert(
    IN p_RepairRelationID INT, IN p_AssetID INT, IN p_Class VARCHAR(10), IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT,
    OUT p_RepairRelationValueID INT)
BEGIN
    SET p_RepairRelationValueID = (SELECT COALESCE(MAX(RepairRelationValueID), 0) + 1 FROM maint.RepairRelationValue);
    INSERT INTO maint.RepairRelationValue (RepairRelationValueID, RepairRelationID, AssetID, Class, Year, MakeID, ModelID)
    VALUES (p_RepairRelationValueID, p_RepairRelationID, p_AssetID, p_Class, p_Year, p_MakeID, p_ModelID);
END //

CREATE PROCEDURE IF NOT EXISTS RepairRelationValueUpdate(IN p_RepairRelationValueID INT, IN p_AssetID INT)
BEGIN
    UPDATE maint.RepairRelationValue SET AssetID = COALESCE(p_AssetID, AssetID) WHERE RepairRelationValueID = p_RepairRelationValueID;
END //

-- One value, or all values of a rule.
CREATE PROCEDURE IF NOT EXISTS RepairRelationValueDelete(IN p_RepairRelationValueID INT, IN p_RepairRelationID INT)
BEGIN
    DELETE FROM maint.RepairRelationValue
     WHERE (p_RepairRelationValueID IS NOT NULL AND RepairRelationValueID = p_RepairRelationValueID)
        OR (p_RepairRelationValueID IS NULL AND RepairRelationID = p_RepairRelationID);
END //

CREATE PROCEDURE IF NOT EXISTS RepairRelationOrganizationGet(IN p_RepairRelationID INT, IN p_Organization VARCHAR(50), IN p_UserID INT)
BEGIN
    SELECT ro.RepairRelationID, ro.Organization, COALESCE(o.OrganizationDesc, ro.Organization) AS OrganizationDesc
      FROM maint.RepairRelationOrganization ro
      LEFT JOIN faster.TLOrganization o ON o.Organization = ro.Organization
     WHERE ro.RepairRelationID = p_RepairRelationID
       AND (p_Organization IS NULL OR ro.Organization = p_Organization)
     ORDER BY ro.Organization;
END //

CREATE PROCEDURE IF NOT EXISTS RepairRelationOrganizationInsert(IN p_RepairRelationID INT, IN p_Organization VARCHAR(50))
BEGIN
    INSERT INTO maint.RepairRelationOrganization (RepairRelationID, Organization) VALUES (p_RepairRelationID, p_Organization);
END //

-- One organization of a rule, or all of them.
CREATE PROCEDURE IF NOT EXISTS RepairRelationOrganizationDelete(IN p_RepairRelationID INT, IN p_Organization VARCHAR(50))
BEGIN
    DELETE FROM maint.RepairRelationOrganization
     WHERE RepairRelationID = p_RepairRelationID AND (p_Organization IS NULL OR Organization = p_Organization);
END //

-- The tasks of a rule, or one by name or ID (the duplicate checks).
CREATE PROCEDURE IF NOT EXISTS RepairRelationTaskGet(IN p_RepairRelationID INT, IN p_TaskName VARCHAR(100), IN p_RepairRelationTaskID INT)
BEGIN
    SELECT RepairRelationTaskID, RepairRelationID, COALESCE(TaskName, '') AS TaskName, StepNumber, Instruction,
           CreatedUserID, ModifiedUserID, CreatedDate, ModifiedDate
      FROM maint.RepairRelationTask
     WHERE (p_RepairRelationID IS NULL OR RepairRelationID = p_RepairRelationID)
       AND (p_TaskName IS NULL OR TaskName = p_TaskName)
       AND (p_RepairRelationTaskID IS NULL OR RepairRelationTaskID = p_RepairRelationTaskID)
     ORDER BY RepairRelationID, StepNumber;
END //

-- A new task is the rule's last step.
CREATE PROCEDURE IF NOT EXISTS RepairRelationTaskInsert(
    IN p_RepairRelationID INT, IN p_Instruction VARCHAR(500), IN p_TaskName VARCHAR(100), IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, OUT p_RepairRelationTaskID INT, IN p_CreatedUserID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_RepairRelationTaskID = (SELECT COALESCE(MAX(RepairRelationTaskID), 0) + 1 FROM maint.RepairRelationTask);
    INSERT INTO maint.RepairRelationTask (RepairRelationTaskID, RepairRelationID, TaskName, StepNumber, Instruction,
        CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    SELECT p_RepairRelationTaskID, p_RepairRelationID, p_TaskName, COALESCE(MAX(StepNumber), 0) + 1, p_Instruction,
           COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0), p_ModifiedDate
      FROM maint.RepairRelationTask
     WHERE RepairRelationID = p_RepairRelationID;
END //

CREATE PROCEDURE IF NOT EXISTS RepairRelationTaskUpdate(
    IN p_RepairRelationID INT, IN p_Instruction VARCHAR(500), IN p_TaskName VARCHAR(100), IN p_ModifiedUserID INT,
    OUT p_ModifiedDate DATETIME, IN p_RepairRelationTaskID INT, IN p_StepNumber INT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.RepairRelationTask
       SET Instruction = p_Instruction, TaskName = p_TaskName, StepNumber = p_StepNumber,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE RepairRelationID = p_RepairRelationID AND RepairRelationTaskID = p_RepairRelationTaskID;
END //

-- One task of a rule, or all of them.
CREATE PROCEDURE IF NOT EXISTS RepairRelationTaskDelete(IN p_RepairRelationID INT, IN p_RepairRelationTaskID INT)
BEGIN
    DELETE FROM maint.RepairRelationTask
     WHERE RepairRelationID = p_RepairRelationID AND (p_RepairRelationTaskID IS NULL OR RepairRelationTaskID = p_RepairRelationTaskID);
END //

-- The tasks of repairs, with the rule task at the same step (its name and dates) and the result's
-- name: those of one repair (p_RepairID; its rule is one of the repair's code that holds the
-- asset), or those on repairs a rule applies to (p_RepairRelationID: repairs of the rule's repair
-- on work orders of the assets the rule holds). Only open repairs (status not 3, 5, 6 or 8) unless
-- p_GetAllRepairTask; no repair or rule given: no rows.
CREATE PROCEDURE IF NOT EXISTS RepairTaskGet(IN p_RepairRelationID INT, IN p_RepairID INT, IN p_GetAllRepairTask BOOLEAN)
BEGIN
    SELECT t.RepairID, t.RepairTaskID, COALESCE(rt.TaskName, '') AS TaskName, t.StepNumber, t.Instruction, t.ResultID,
           res.ResultName, t.Comment, t.CreatedUserID, rt.CreatedDate, t.ModifiedUserID, rt.ModifiedDate,
           COALESCE(rr.RepairRelationID, 0) AS RepairRelationID
      FROM maint.RepairTask t
      JOIN maint.Repair p ON p.RepairID = t.RepairID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = p.DocumentID
      LEFT JOIN maint.DirectCharge dc ON dc.DocumentID = p.DocumentID
      LEFT JOIN (SELECT r.RepairGroupComponentActionID, rv.AssetID, MIN(r.RepairRelationID) AS RepairRelationID
                   FROM maint.RepairRelation r
                   JOIN maint.RepairRelationValue rv ON rv.RepairRelationID = r.RepairRelationID
                  WHERE rv.AssetID IS NOT NULL AND (p_RepairRelationID IS NULL OR r.RepairRelationID = p_RepairRelationID)
                  GROUP BY r.RepairGroupComponentActionID, rv.AssetID) rr
             ON rr.RepairGroupComponentActionID = p.RepairGroupComponentActionID
            AND rr.AssetID = IF(p_RepairRelationID IS NULL, COALESCE(w.AssetID, dc.AssetID), w.AssetID)
      LEFT JOIN maint.RepairRelationTask rt ON rt.RepairRelationID = rr.RepairRelationID AND rt.StepNumber = t.StepNumber
      LEFT JOIN faster.IXLATOResult res ON res.ResultID = t.ResultID
     WHERE COALESCE(p_RepairRelationID, p_RepairID) IS NOT NULL
       AND (p_RepairRelationID IS NULL OR rr.RepairRelationID IS NOT NULL)
       AND (p_RepairID IS NULL OR t.RepairID = p_RepairID)
       AND (COALESCE(p_GetAllRepairTask, 0) = 1 OR p.RepairStatusID NOT IN (3, 5, 6, 8))
     ORDER BY t.RepairID, t.StepNumber, t.RepairTaskID;
END //

-- Rules found by their task names, repair (group/component), kind, or what they cover: an asset
-- (by ID or number and organization), a class, year, make or model; part names match from
-- the start unless the match is exact.
CREATE PROCEDURE IF NOT EXISTS TaskListSearchGet(
    IN p_AssetID INT, IN p_AssetNumber VARCHAR(20), IN p_AssetOrganization VARCHAR(3), IN p_TaskName VARCHAR(100),
    IN p_Year SMALLINT, IN p_MakeID INT, IN p_ModelID INT, IN p_Class VARCHAR(10), IN p_RepairGroupID INT,
    IN p_RepairComponentID INT, IN p_RelationByID INT, IN p_ExactMatchFlag BOOLEAN, IN p_IsObsolete BOOLEAN, IN p_UserID INT)
BEGIN
    SELECT r.RepairRelationID, r.RepairGroupComponentActionID,
           CONCAT_WS(' / ', v.GroupDesc, v.ComponentDesc, v.ActionDesc) AS RepairDesc,
           CASE r.RelationByID WHEN 1 THEN 'Asset' WHEN 2 THEN 'Year Make Model' WHEN 3 THEN 'Class'
                WHEN 4 THEN 'Make Model' WHEN 5 THEN 'Model' ELSE '' END AS RelationName,
           r.RelationByID, r.IsObsolete
      FROM maint.RepairRelation r
      LEFT JOIN maint.vRepairGroupComponentAction v ON v.RepairGroupComponentActionID = r.RepairGroupComponentActionID
     WHERE (p_IsObsolete IS NULL OR r.IsObsolete = p_IsObsolete)
       AND (p_RelationByID IS NULL OR r.RelationByID = p_RelationByID)
       AND (p_RepairGroupID IS NULL OR v.RepairGroupID = p_RepairGroupID)
       AND (p_RepairComponentID IS NULL OR v.RepairComponentID = p_RepairComponentID)
       AND (p_TaskName IS NULL OR EXISTS (
              SELECT 1 FROM maint.RepairRelationTask t
               WHERE t.RepairRelationID = r.RepairRelationID
                 AND (t.TaskName = p_TaskName OR (COALESCE(p_ExactMatchFlag, 0) = 0 AND t.TaskName LIKE CONCAT(p_TaskName, '%')))))
       AND (COALESCE(p_AssetID, p_AssetNumber, p_AssetOrganization, p_Class, p_Year, p_MakeID, p_ModelID) IS NULL OR EXISTS (
              SELECT 1 FROM maint.RepairRelationValue rv
                LEFT JOIN asset.Asset a ON a.AssetID = rv.AssetID
               WHERE rv.RepairRelationID = r.RepairRelationID
                 AND (p_AssetID IS NULL OR rv.AssetID = p_AssetID)
                 AND (p_AssetNumber IS NULL OR a.AssetNumber = p_AssetNumber
                      OR (COALESCE(p_ExactMatchFlag, 0) = 0 AND a.AssetNumber LIKE CONCAT(p_AssetNumber, '%')))
                 AND (p_AssetOrganization IS NULL OR a.AssetOrganization = p_AssetOrganization)
                 AND (p_Class IS NULL OR rv.Class = p_Class)
                 AND (p_Year IS NULL OR rv.Year = p_Year)
                 AND (p_MakeID IS NULL OR rv.MakeID = p_MakeID)
                 AND (p_ModelID IS NULL OR rv.ModelID = p_ModelID)))
     ORDER BY RepairDesc, r.RepairRelationID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Person certifications (maint schema): a person holds a certification (faster.TLCertification)
-- from a date; it expires Validation years later (no expiry when Validation is 0). The
-- certification code table ships with one certification.
-- ---------------------------------------------------------------------------------------------

USE faster;

CREATE TABLE IF NOT EXISTS TLCertification (
    CertificationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CertificationName VARCHAR(100) NOT NULL,
    CertificationDesc VARCHAR(255) NOT NULL DEFAULT '',
    Validation INT NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS TLCertificationCertificationClass (
    CertificationID INT NOT NULL,
    CertificationClassID INT NOT NULL,
    PRIMARY KEY (CertificationID, CertificationClassID)
);

INSERT IGNORE INTO TLCertification (CertificationID, CertificationName, CertificationDesc, Validation)
VALUES (1, 'Brakes', 'Air brake certification', 2);

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS TLCertificationGet(IN p_CertificationID INT, IN p_CertificationName VARCHAR(100), IN p_isObsolete BOOLEAN)
BEGIN
    SELECT CertificationID, CertificationName, CertificationDesc, Validation, IsObsolete
      FROM faster.TLCertification
     WHERE (p_CertificationID IS NULL OR CertificationID = p_CertificationID)
       AND (p_CertificationName IS NULL OR CertificationName = p_CertificationName)
       AND (p_isObsolete IS NULL OR IsObsolete = p_isObsolete)
     ORDER BY CertificationName;
END //

DELIMITER ;

USE maint;

CREATE TABLE IF NOT EXISTS PersonCertification (
    PersonCertificationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CertificationID INT NOT NULL,
    PersonID INT NOT NULL,
    CertificationDate DATETIME NOT NULL,
    Validation INT NOT NULL DEFAULT 0,
    ExpiryDate DATETIME NULL,
    Certificate LONGBLOB NULL,
    FileName VARCHAR(255) NULL,
    FileExtension VARCHAR(10) NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_PersonCertification_Person (PersonID, CertificationID)
);

DELIMITER //

-- One certification held, the certifications of persons (a comma list of person IDs, or one
-- person), a person's live one of a certification (expiring after p_ExpiryDate, or never: the
-- duplicate check), or those expiring between two dates; with the person's technician shift.
CREATE PROCEDURE IF NOT EXISTS PersonCertificationGet(
    IN p_PersonCertificationID INT, IN p_PersonCertificationIDList VARCHAR(4000), IN p_PersonID INT, IN p_CertificationID INT,
    IN p_ExpiryDate DATETIME, IN p_StartExpiryDate DATETIME, IN p_EndExpiryDate DATETIME)
BEGIN
    SELECT pc.PersonCertificationID, pc.CertificationID, pc.PersonID, p.FirstName, p.LastName, c.CertificationName,
           pc.Validation, pc.CertificationDate, pc.ExpiryDate, pc.Certificate, pc.FileName, pc.FileExtension,
           pc.CreatedUserID, pc.CreatedDate, pc.ModifiedUserID, pc.ModifiedDate,
           t.TechnicianID, s.LaborShiftStartTime, s.LaborShiftEndTime
      FROM maint.PersonCertification pc
      JOIN faster.Person p ON p.PersonID = pc.PersonID
      JOIN faster.TLCertification c ON c.CertificationID = pc.CertificationID
      LEFT JOIN faster.TLTechnician t ON t.PersonID = pc.PersonID
      LEFT JOIN faster.TLLaborShift s ON s.LaborShiftID = t.LaborShiftID
     WHERE (p_PersonCertificationID IS NULL OR pc.PersonCertificationID = p_PersonCertificationID)
       AND (p_PersonCertificationIDList IS NULL OR FIND_IN_SET(pc.PersonID, REPLACE(p_PersonCertificationIDList, ' ', '')) > 0)
       AND (p_PersonID IS NULL OR pc.PersonID = p_PersonID)
       AND (p_CertificationID IS NULL OR pc.CertificationID = p_CertificationID)
       AND (p_ExpiryDate IS NULL OR pc.ExpiryDate IS NULL OR pc.ExpiryDate > p_ExpiryDate)
       AND (p_StartExpiryDate IS NULL OR pc.ExpiryDate >= p_StartExpiryDate)
       AND (p_EndExpiryDate IS NULL OR pc.ExpiryDate <= p_EndExpiryDate)
     ORDER BY p.LastName, p.FirstName, c.CertificationName, pc.CertificationDate DESC;
END //

CREATE PROCEDURE IF NOT EXISTS PersonCertificationInsert(
    OUT p_PersonCertificationID INT, IN p_CertificationID INT, IN p_PersonID INT, IN p_CreatedUserID INT,
    OUT p_CreatedDate DATETIME, IN p_CertificationDate DATETIME, IN p_Validation INT, IN p_ModifiedUserID INT,
    OUT p_ExpiryDate DATETIME, OUT p_ModifiedDate DATETIME, IN p_FileExtension VARCHAR(10), IN p_FileName VARCHAR(255),
    IN p_Certificate LONGBLOB)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_ExpiryDate = IF(COALESCE(p_Validation, 0) > 0, p_CertificationDate + INTERVAL p_Validation YEAR, NULL);
    SET p_PersonCertificationID = (SELECT COALESCE(MAX(PersonCertificationID), 0) + 1 FROM maint.PersonCertification);
    INSERT INTO maint.PersonCertification (PersonCertificationID, CertificationID, PersonID, CertificationDate, Validation,
        ExpiryDate, Certificate, FileName, FileExtension, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_PersonCertificationID, p_CertificationID, p_PersonID, p_CertificationDate, COALESCE(p_Validation, 0),
        p_ExpiryDate, p_Certificate, p_FileName, p_FileExtension, COALESCE(p_CreatedUserID, 0), p_CreatedDate,
        COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
END //

CREATE PROCEDURE IF NOT EXISTS PersonCertificationUpdate(
    IN p_PersonCertificationID INT, IN p_CertificationDate DATETIME, IN p_Validation INT, IN p_ModifiedUserID INT,
    OUT p_ExpiryDate DATETIME, OUT p_ModifiedDate DATETIME, IN p_FileExtension VARCHAR(10), IN p_FileName VARCHAR(255),
    IN p_Certificate LONGBLOB)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    SET p_ExpiryDate = IF(COALESCE(p_Validation, 0) > 0, p_CertificationDate + INTERVAL p_Validation YEAR, NULL);
    UPDATE maint.PersonCertification
       SET CertificationDate = p_CertificationDate, Validation = COALESCE(p_Validation, 0), ExpiryDate = p_ExpiryDate,
           Certificate = p_Certificate, FileName = p_FileName, FileExtension = p_FileExtension,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE PersonCertificationID = p_PersonCertificationID;
END //

CREATE PROCEDURE IF NOT EXISTS PersonCertificationDelete(IN p_PersonCertificationID INT)
BEGIN
    DELETE FROM maint.PersonCertification WHERE PersonCertificationID = p_PersonCertificationID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Parts issued under warranty (maint schema): the quantity of a vendor's part under warranty on
-- an asset or document (IssueWarranty; AvailableQty = InQty - OutQty), until a date
-- (WarrantyDateCycle) and/or a meter reading (WarrantyMeterCycle).
-- ---------------------------------------------------------------------------------------------

USE maint;

CREATE TABLE IF NOT EXISTS IssueWarranty (
    IssueWarrantyID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NULL,
    DocumentID INT NULL,
    PartID INT NOT NULL,
    VendorID INT NOT NULL,
    InQty DECIMAL(18,3) NOT NULL DEFAULT 0,
    OutQty DECIMAL(18,3) NOT NULL DEFAULT 0,
    KEY IX_IssueWarranty_Part (PartID, AssetID)
);

CREATE TABLE IF NOT EXISTS WarrantyDateCycle (
    IssueWarrantyID INT NOT NULL PRIMARY KEY,
    DateCycleID INT NOT NULL,
    ExpireDate DATETIME NOT NULL
);

CREATE TABLE IF NOT EXISTS WarrantyMeterCycle (
    IssueWarrantyID INT NOT NULL PRIMARY KEY,
    MeterTypeID INT NOT NULL,
    ExpireReading INT NOT NULL
);

DELIMITER //

-- One warranty, or a part's warranties (on an asset or document).
CREATE PROCEDURE IF NOT EXISTS IssueWarrantyGet(IN p_IssueWarrantyID INT, IN p_PartID INT, IN p_AssetID INT, IN p_DocumentID INT)
BEGIN
    SELECT IssueWarrantyID, AssetID, DocumentID, PartID, VendorID, InQty, OutQty, InQty - OutQty AS AvailableQty
      FROM maint.IssueWarranty
     WHERE (p_IssueWarrantyID IS NULL OR IssueWarrantyID = p_IssueWarrantyID)
       AND (p_PartID IS NULL OR PartID = p_PartID)
       AND (p_AssetID IS NULL OR AssetID = p_AssetID)
       AND (p_DocumentID IS NULL OR DocumentID = p_DocumentID)
     ORDER BY IssueWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS IssueWarrantyInsert(
    OUT p_IssueWarrantyID INT, IN p_AssetID INT, IN p_PartID INT, IN p_InQty DECIMAL(18,3), IN p_VendorID INT,
    IN p_OutQty DECIMAL(18,3), IN p_DocumentID INT)
BEGIN
    SET p_IssueWarrantyID = (SELECT COALESCE(MAX(IssueWarrantyID), 0) + 1 FROM maint.IssueWarranty);
    INSERT INTO maint.IssueWarranty (IssueWarrantyID, AssetID, DocumentID, PartID, VendorID, InQty, OutQty)
    VALUES (p_IssueWarrantyID, p_AssetID, p_DocumentID, p_PartID, p_VendorID, COALESCE(p_InQty, 0), COALESCE(p_OutQty, 0));
END //

CREATE PROCEDURE IF NOT EXISTS IssueWarrantyUpdate(
    IN p_IssueWarrantyID INT, IN p_ContextInfo VARCHAR(128), IN p_AssetID INT, IN p_PartID INT, IN p_InQty DECIMAL(18,3),
    IN p_VendorID INT, IN p_OutQty DECIMAL(18,3), IN p_DocumentID INT)
BEGIN
    UPDATE maint.IssueWarranty
       SET AssetID = p_AssetID, DocumentID = p_DocumentID, PartID = p_PartID, VendorID = p_VendorID,
           InQty = COALESCE(p_InQty, 0), OutQty = COALESCE(p_OutQty, 0)
     WHERE IssueWarrantyID = p_IssueWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS IssueWarrantyDelete(IN p_IssueWarrantyID INT)
BEGIN
    DELETE FROM maint.IssueWarranty WHERE IssueWarrantyID = p_IssueWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS WarrantyDateCycleGet(IN p_IssueWarrantyID INT)
BEGIN
    SELECT DateCycleID, IssueWarrantyID, ExpireDate FROM maint.WarrantyDateCycle WHERE IssueWarrantyID = p_IssueWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS WarrantyDateCycleInsert(IN p_DateCycleID INT, IN p_IssueWarrantyID INT, IN p_ExpireDate DATETIME)
BEGIN
    INSERT INTO maint.WarrantyDateCycle (IssueWarrantyID, DateCycleID, ExpireDate) VALUES (p_IssueWarrantyID, p_DateCycleID, p_ExpireDate);
END //

CREATE PROCEDURE IF NOT EXISTS WarrantyDateCycleUpdate(IN p_DateCycleID INT, IN p_IssueWarrantyID INT, IN p_ExpireDate DATETIME)
BEGIN
    UPDATE maint.WarrantyDateCycle SET DateCycleID = p_DateCycleID, ExpireDate = p_ExpireDate WHERE IssueWarrantyID = p_IssueWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS WarrantyDateCycleDelete(IN p_IssueWarrantyID INT)
BEGIN
    DELETE FROM maint.WarrantyDateCycle WHERE IssueWarrantyID = p_IssueWarrantyID;
END //

-- The latest warranty date of the vendor's part.
CREATE PROCEDURE IF NOT EXISTS WarrantyDateCycleExpireDateGet(IN p_VendorID INT, IN p_PartID INT)
BEGIN
    SELECT MAX(d.ExpireDate) AS ExpireDate
      FROM maint.WarrantyDateCycle d
      JOIN maint.IssueWarranty w ON w.IssueWarrantyID = d.IssueWarrantyID
     WHERE w.VendorID = p_VendorID AND w.PartID = p_PartID
    HAVING MAX(d.ExpireDate) IS NOT NULL;
END //

CREATE PROCEDURE IF NOT EXISTS WarrantyMeterCycleGet(IN p_IssueWarrantyID INT)
BEGIN
    SELECT MeterTypeID, IssueWarrantyID, ExpireReading FROM maint.WarrantyMeterCycle WHERE IssueWarrantyID = p_IssueWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS WarrantyMeterCycleInsert(IN p_MeterTypeID INT, IN p_IssueWarrantyID INT, IN p_ExpireReading INT)
BEGIN
    INSERT INTO maint.WarrantyMeterCycle (IssueWarrantyID, MeterTypeID, ExpireReading) VALUES (p_IssueWarrantyID, p_MeterTypeID, p_ExpireReading);
END //

CREATE PROCEDURE IF NOT EXISTS WarrantyMeterCycleUpdate(IN p_MeterTypeID INT, IN p_IssueWarrantyID INT, IN p_ExpireReading INT)
BEGIN
    UPDATE maint.WarrantyMeterCycle SET MeterTypeID = p_MeterTypeID, ExpireReading = p_ExpireReading WHERE IssueWarrantyID = p_IssueWarrantyID;
END //

CREATE PROCEDURE IF NOT EXISTS WarrantyMeterCycleDelete(IN p_IssueWarrantyID INT)
BEGIN
    DELETE FROM maint.WarrantyMeterCycle WHERE IssueWarrantyID = p_IssueWarrantyID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Work order quick search (WorkOrderSearchInfoList by one string): the work orders of the
-- user's organizations and shops whose number or asset number is the string (exact) or holds
-- it (contains); first the number found, then the newest p_NumberOfRecordToDisplay of them.
-- TotalCost sums the work order's other costs.
-- Other costs (OtherCost) of a work order or direct charge: a charge of a TLOtherCostType in a
-- category (1 tax, 2 road service, 3 licensing, 4 work order) with its markup rate.
-- ---------------------------------------------------------------------------------------------

USE maint;

CREATE TABLE IF NOT EXISTS OtherCost (
    OtherCostID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    OtherCostTypeID INT NOT NULL,
    `Desc` VARCHAR(60) NOT NULL,
    OtherCostCategoryID INT NOT NULL,
    Cost DECIMAL(12,3) NOT NULL DEFAULT 0,
    Markup DECIMAL(6,3) NOT NULL DEFAULT 0,
    TransactionDate DATETIME NOT NULL,
    StatementID INT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_OtherCost_DocumentID (DocumentID)
);

DELIMITER //

-- One other cost, or those of a document.
CREATE PROCEDURE IF NOT EXISTS OtherCostGet(IN p_OtherCostID INT, IN p_DocumentID INT)
BEGIN
    SELECT c.OtherCostID, c.DocumentID, c.OtherCostTypeID, c.`Desc`, COALESCE(t.OtherCost, '') AS OtherCost,
           c.OtherCostCategoryID,
           CASE c.OtherCostCategoryID WHEN 1 THEN 'Tax' WHEN 2 THEN 'Road Service' WHEN 3 THEN 'Licensing'
                WHEN 4 THEN 'Work Order' ELSE '' END AS OtherCostCategoryDesc,
           c.Cost, c.Markup, ROUND(c.Cost * c.Markup, 3) AS MarkupOtherCostValue, c.TransactionDate, c.StatementID,
           COALESCE(t.CostType, 0) AS CostType, COALESCE(t.IsIncludePart, 0) AS IsIncludePart,
           COALESCE(t.IsIncludeLabor, 0) AS IsIncludeLabor, COALESCE(t.IsIncludeSublet, 0) AS IsIncludeSublet,
           c.IsObsolete, c.CreatedUserID, c.CreatedDate, c.ModifiedUserID, c.ModifiedDate
      FROM maint.OtherCost c
      LEFT JOIN faster.TLOtherCostType t ON t.OtherCostTypeID = c.OtherCostTypeID
     WHERE (p_OtherCostID IS NULL OR c.OtherCostID = p_OtherCostID)
       AND (p_DocumentID IS NULL OR (c.DocumentID = p_DocumentID AND c.IsObsolete = 0))
     ORDER BY c.TransactionDate, c.OtherCostID;
END //

CREATE PROCEDURE IF NOT EXISTS OtherCostInsert(
    OUT p_OtherCostID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, IN p_OtherCostTypeID INT, IN p_DocumentID INT,
    IN p_Desc VARCHAR(60), IN p_OtherCostCategoryID INT, IN p_Cost DECIMAL(12,3), IN p_Markup DECIMAL(6,3),
    IN p_TransactionDate DATETIME, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(128))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_OtherCostID = (SELECT COALESCE(MAX(OtherCostID), 0) + 1 FROM maint.OtherCost);
    INSERT INTO maint.OtherCost (OtherCostID, DocumentID, OtherCostTypeID, `Desc`, OtherCostCategoryID, Cost, Markup,
        TransactionDate, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_OtherCostID, p_DocumentID, p_OtherCostTypeID, p_Desc, p_OtherCostCategoryID, COALESCE(p_Cost, 0),
        COALESCE(p_Markup, 0), p_TransactionDate, COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0),
        p_ModifiedDate);
END //

CREATE PROCEDURE IF NOT EXISTS OtherCostUpdate(
    IN p_OtherCostID INT, IN p_IsObsolete BOOLEAN, IN p_OtherCostTypeID INT, IN p_DocumentID INT, IN p_Desc VARCHAR(60),
    IN p_OtherCostCategoryID INT, IN p_Cost DECIMAL(12,3), IN p_Markup DECIMAL(6,3), IN p_TransactionDate DATETIME,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ContextInfo VARCHAR(128))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.OtherCost
       SET IsObsolete = COALESCE(p_IsObsolete, 0), OtherCostTypeID = p_OtherCostTypeID, DocumentID = p_DocumentID,
           `Desc` = p_Desc, OtherCostCategoryID = p_OtherCostCategoryID, Cost = COALESCE(p_Cost, 0),
           Markup = COALESCE(p_Markup, 0), TransactionDate = p_TransactionDate,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE OtherCostID = p_OtherCostID;
END //

CREATE PROCEDURE IF NOT EXISTS OtherCostDelete(IN p_OtherCostID INT, IN p_ContextInfo VARCHAR(128))
BEGIN
    DELETE FROM maint.OtherCost WHERE OtherCostID = p_OtherCostID;
END //

CREATE PROCEDURE IF NOT EXISTS WorkOrderSearchFind(
    IN p_UserID INT, IN p_DocumentID INT, IN p_AssetNumber VARCHAR(20), IN p_NumberOfRecordToDisplay INT, IN p_IsExact BOOLEAN)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmpWorkOrderSearch;
    CREATE TEMPORARY TABLE tmpWorkOrderSearch AS
    SELECT a.AssetNumber, d.DocumentID, a.AssetOrganization, o.OrganizationDesc, w.Status, s.StatusDesc, m.MaintShop,
           m.MaintShopDesc, CAST(NULL AS CHAR) AS MeterDesc, d.Description, d.InDate, w.OutDate,
           (SELECT SUM(c.Cost) FROM maint.OtherCost c WHERE c.DocumentID = d.DocumentID AND c.IsObsolete = 0) AS TotalCost
      FROM maint.WorkOrder w
      JOIN maint.Document d ON d.DocumentID = w.DocumentID
      JOIN asset.Asset a ON a.AssetID = w.AssetID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.TLWorkOrderStatus s ON s.Status = w.Status
      LEFT JOIN faster.TLMaintShop m ON m.MaintShopID = d.MaintShopID
     WHERE d.IsObsolete = 0
       AND a.AssetOrganization IN (SELECT Organization FROM security.UserOrganization WHERE UserID = p_UserID)
       AND m.MaintShop IN (SELECT MaintShop FROM security.UserMaintShop WHERE UserID = p_UserID)
       AND ((p_DocumentID IS NOT NULL AND (d.DocumentID = p_DocumentID
                OR (p_IsExact = 0 AND CAST(d.DocumentID AS CHAR) LIKE CONCAT('%', p_DocumentID, '%'))))
            OR a.AssetNumber = p_AssetNumber
            OR (p_IsExact = 0 AND a.AssetNumber LIKE CONCAT('%', p_AssetNumber, '%')));
    SELECT COUNT(*) AS NumberOfRecord FROM tmpWorkOrderSearch;
    SELECT * FROM tmpWorkOrderSearch ORDER BY DocumentID DESC LIMIT p_NumberOfRecordToDisplay;
    DROP TEMPORARY TABLE tmpWorkOrderSearch;
END //

CREATE PROCEDURE IF NOT EXISTS WorkOrderSearchExactGetAll(IN p_UserID INT, IN p_DocumentID INT, IN p_AssetNumber VARCHAR(20), IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL maint.WorkOrderSearchFind(p_UserID, p_DocumentID, p_AssetNumber, p_NumberOfRecordToDisplay, 1);
END //

CREATE PROCEDURE IF NOT EXISTS WorkOrderSearchContainsGetAll(IN p_UserID INT, IN p_DocumentID INT, IN p_AssetNumber VARCHAR(20), IN p_NumberOfRecordToDisplay INT)
BEGIN
    CALL maint.WorkOrderSearchFind(p_UserID, p_DocumentID, p_AssetNumber, p_NumberOfRecordToDisplay, 0);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Customer portal requests (maint schema): a customer's request for service on an asset
-- (Request), the portal service items asked for (RequestService; RepairRequestID names a
-- faster.TLRepairRequest item, or a pending repair when IsPending) and free-text services
-- (RequestOtherService). PendingRepairID is set once a service became a pending repair.
-- ---------------------------------------------------------------------------------------------

USE faster;

CREATE TABLE IF NOT EXISTS IXLATORequestUrgency (
    RequestUrgencyID INT NOT NULL PRIMARY KEY,
    RequestUrgencyDesc VARCHAR(60) NOT NULL
);

INSERT IGNORE INTO IXLATORequestUrgency (RequestUrgencyID, RequestUrgencyDesc) VALUES
    (1, 'Do not drive'), (2, 'Service ASAP'), (3, 'Service in future');

-- The services a portal customer may pick: a repair with its reason and schedule.
CREATE TABLE IF NOT EXISTS TLRepairRequest (
    RepairRequestID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PortalServiceItemDesc VARCHAR(100) NOT NULL,
    RepairReasonID INT NOT NULL,
    RepairScheduleID INT NOT NULL,
    RepairGroupComponentActionID INT NOT NULL,
    IsBillable BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0
);

INSERT IGNORE INTO TLRepairRequest (RepairRequestID, PortalServiceItemDesc, RepairReasonID, RepairScheduleID, RepairGroupComponentActionID)
VALUES (1, 'Oil change', 2, 2, 1);

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS IXLATORequestUrgencyGet(IN p_RequestUrgencyID INT, IN p_RequestUrgencyDesc VARCHAR(60))
BEGIN
    SELECT RequestUrgencyID, RequestUrgencyDesc
      FROM faster.IXLATORequestUrgency
     WHERE (p_RequestUrgencyID IS NULL OR RequestUrgencyID = p_RequestUrgencyID)
       AND (p_RequestUrgencyDesc IS NULL OR RequestUrgencyDesc = p_RequestUrgencyDesc)
     ORDER BY RequestUrgencyID;
END //

CREATE PROCEDURE IF NOT EXISTS TLRepairRequestInsert(
    IN p_RepairReasonID INT, IN p_RepairScheduleID INT, IN p_PortalServiceItemDesc VARCHAR(100),
    IN p_RepairGroupComponentActionID INT, IN p_IsBillable BOOLEAN, OUT p_RepairRequestID INT)
BEGIN
    SET p_RepairRequestID = (SELECT COALESCE(MAX(RepairRequestID), 0) + 1 FROM faster.TLRepairRequest);
    INSERT INTO faster.TLRepairRequest (RepairRequestID, PortalServiceItemDesc, RepairReasonID, RepairScheduleID,
        RepairGroupComponentActionID, IsBillable)
    VALUES (p_RepairRequestID, p_PortalServiceItemDesc, p_RepairReasonID, p_RepairScheduleID, p_RepairGroupComponentActionID,
        COALESCE(p_IsBillable, 0));
END //

DELIMITER ;

USE maint;

CREATE TABLE IF NOT EXISTS Request (
    RequestID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    PersonID INT NULL,
    DriverPersonID INT NULL,
    MaintShopID INT NOT NULL,
    RequestDate DATETIME NOT NULL,
    FirstName VARCHAR(50) NOT NULL,
    LastName VARCHAR(50) NOT NULL,
    Email VARCHAR(512) NOT NULL,
    Phone VARCHAR(30) NOT NULL,
    Comment VARCHAR(500) NULL,
    IsLoaner BOOLEAN NOT NULL DEFAULT 0,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    RequestUrgencyID INT NULL,
    CustomerAppointmentDateTime DATETIME NULL,
    CustomData LONGTEXT NULL,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    KEY IX_Request_AssetID (AssetID)
);

CREATE TABLE IF NOT EXISTS RequestService (
    RequestServiceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RequestID INT NOT NULL,
    RepairRequestID INT NULL,
    IsPending BOOLEAN NOT NULL DEFAULT 0,
    PendingRepairID INT NULL,
    KEY IX_RequestService_RequestID (RequestID),
    CONSTRAINT FK_RequestService_Request FOREIGN KEY (RequestID) REFERENCES Request (RequestID)
);

CREATE TABLE IF NOT EXISTS RequestOtherService (
    RequestOtherServiceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RequestID INT NOT NULL,
    OtherServiceDesc VARCHAR(500) NOT NULL,
    IsPending BOOLEAN NOT NULL DEFAULT 0,
    PendingRepairID INT NULL,
    KEY IX_RequestOtherService_RequestID (RequestID),
    CONSTRAINT FK_RequestOtherService_Request FOREIGN KEY (RequestID) REFERENCES Request (RequestID)
);

-- Alerts (telematics fault codes) on an asset; one may lead to a pending repair or a request.
CREATE TABLE IF NOT EXISTS Alert (
    AlertID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Alert VARCHAR(40) NOT NULL,
    AssetID INT NOT NULL,
    PendingRepairID INT NULL,
    RequestID INT NULL,
    IsAssetHistory BOOLEAN NOT NULL DEFAULT 0,
    IsCleared BOOLEAN NOT NULL DEFAULT 0,
    ImportedDate DATETIME NULL,
    Description LONGTEXT NULL,
    FirstOccurrenceDate DATETIME NULL,
    LastOccurrenceDate DATETIME NULL,
    OccurrenceCount INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    KEY IX_Alert_AssetID (AssetID)
);

DELIMITER //

-- Requests with one row per service asked for (portal item, pending repair or free text; a
-- request without services gives one row): by request (and service), by the pending repair a
-- service became, by asset, or by shop and request dates. Obsolete requests show by ID only.
CREATE PROCEDURE IF NOT EXISTS RequestGet(
    IN p_RequestID INT, IN p_RepairRequestID INT, IN p_RequestOtherServiceID INT, IN p_PendingRepairID INT,
    IN p_IsPending BOOLEAN, IN p_AssetID INT, IN p_MaintShopID INT, IN p_StartDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    SELECT r.RequestID, r.AssetID, a.AssetNumber, r.PersonID, r.DriverPersonID, d.FirstName AS DriverFirstName,
           d.MiddleInitial AS DriverMiddleInitial, d.LastName AS DriverLastName, r.MaintShopID, m.MaintShopDesc,
           r.RequestDate, r.FirstName, r.LastName, r.Email, r.Phone, r.Comment, r.IsLoaner, r.IsObsolete,
           r.CreatedDate, r.CreatedUserID, r.ModifiedDate, r.ModifiedUserID, r.RequestUrgencyID, u.RequestUrgencyDesc,
           r.CustomerAppointmentDateTime, r.CustomData, a.AssetOrganization AS Organization,
           COALESCE(o.OrganizationDesc, a.AssetOrganization) AS OrganizationDesc,
           s.RepairRequestID, s.RequestOtherServiceID, COALESCE(s.IsPending, 0) AS IsPending, s.PendingRepairID,
           COALESCE(rr.PortalServiceItemDesc, s.OtherServiceDesc) AS PortalServiceItemDesc,
           COALESCE(rr.RepairGroupComponentActionID, pr.RepairGroupComponentActionID) AS RepairGroupComponentActionID,
           COALESCE(rr.RepairReasonID, pr.RepairReasonID) AS RepairReasonID,
           COALESCE(rr.RepairScheduleID, pr.RepairScheduleID) AS RepairScheduleID,
           COALESCE(rr.IsBillable, pr.IsBillable) AS IsBillable,
           v.RepairGroupID, v.GroupDesc, v.ComponentDesc, v.ActionDesc, CAST(NULL AS SIGNED) AS ClassID,
           al.AlertID, al.Alert AS AlertCode, al.Description AS AlertDescription
      FROM maint.Request r
      JOIN asset.Asset a ON a.AssetID = r.AssetID
      JOIN faster.TLMaintShop m ON m.MaintShopID = r.MaintShopID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
      LEFT JOIN faster.Person d ON d.PersonID = r.DriverPersonID
      LEFT JOIN faster.IXLATORequestUrgency u ON u.RequestUrgencyID = r.RequestUrgencyID
      LEFT JOIN (SELECT RequestID, RepairRequestID, CAST(NULL AS SIGNED) AS RequestOtherServiceID, IsPending, PendingRepairID,
                        CAST(NULL AS CHAR) AS OtherServiceDesc, RequestServiceID AS SortID
                   FROM maint.RequestService
                 UNION ALL
                 SELECT RequestID, NULL, RequestOtherServiceID, IsPending, PendingRepairID, OtherServiceDesc, 1000000000 + RequestOtherServiceID
                   FROM maint.RequestOtherService) s ON s.RequestID = r.RequestID
      LEFT JOIN faster.TLRepairRequest rr ON rr.RepairRequestID = s.RepairRequestID AND s.IsPending = 0
      LEFT JOIN maint.PendingRepair pr ON pr.PendingRepairID = s.RepairRequestID AND s.IsPending = 1
      LEFT JOIN maint.vRepairGroupComponentAction v
             ON v.RepairGroupComponentActionID = COALESCE(rr.RepairGroupComponentActionID, pr.RepairGroupComponentActionID)
      LEFT JOIN maint.Alert al ON al.AlertID = (SELECT MIN(x.AlertID) FROM maint.Alert x WHERE x.RequestID = r.RequestID)
     WHERE (p_RequestID IS NULL OR r.RequestID = p_RequestID)
       AND (p_RequestID IS NOT NULL OR p_PendingRepairID IS NOT NULL OR r.IsObsolete = 0)
       AND (p_RepairRequestID IS NULL OR s.RepairRequestID = p_RepairRequestID)
       AND (p_RequestOtherServiceID IS NULL OR s.RequestOtherServiceID = p_RequestOtherServiceID)
       AND (p_PendingRepairID IS NULL OR s.PendingRepairID = p_PendingRepairID)
       AND (p_IsPending IS NULL OR COALESCE(s.IsPending, 0) = p_IsPending)
       AND (p_AssetID IS NULL OR r.AssetID = p_AssetID)
       AND (p_MaintShopID IS NULL OR r.MaintShopID = p_MaintShopID)
       AND (p_StartDate IS NULL OR r.RequestDate >= p_StartDate)
       AND (p_EndDate IS NULL OR r.RequestDate <= p_EndDate)
     ORDER BY r.RequestID, s.SortID;
END //

CREATE PROCEDURE IF NOT EXISTS RequestInsert(
    OUT p_ModifiedDate DATETIME, IN p_AssetID INT, IN p_MaintShopID INT, IN p_RequestDate DATETIME, IN p_FirstName VARCHAR(50),
    IN p_LastName VARCHAR(50), IN p_Email VARCHAR(512), IN p_Phone VARCHAR(30), IN p_Comment VARCHAR(500), IN p_PersonID INT,
    IN p_IsLoaner BOOLEAN, IN p_ModifiedUserID INT, IN p_RequestUrgencyID INT, IN p_CustomerAppointmentDateTime DATETIME,
    IN p_CustomData LONGTEXT, OUT p_RequestID INT, IN p_CreatedUserID INT, IN p_DriverPersonID INT, OUT p_CreatedDate DATETIME)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_RequestID = (SELECT COALESCE(MAX(RequestID), 0) + 1 FROM maint.Request);
    INSERT INTO maint.Request (RequestID, AssetID, PersonID, DriverPersonID, MaintShopID, RequestDate, FirstName, LastName, Email,
        Phone, Comment, IsLoaner, RequestUrgencyID, CustomerAppointmentDateTime, CustomData, CreatedDate, CreatedUserID,
        ModifiedDate, ModifiedUserID)
    VALUES (p_RequestID, p_AssetID, p_PersonID, p_DriverPersonID, p_MaintShopID, p_RequestDate, p_FirstName, p_LastName, p_Email,
        p_Phone, p_Comment, COALESCE(p_IsLoaner, 0), p_RequestUrgencyID, p_CustomerAppointmentDateTime, p_CustomData, p_CreatedDate,
        COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
END //

CREATE PROCEDURE IF NOT EXISTS RequestUpdate(
    IN p_RequestID INT, IN p_IsObsolete BOOLEAN, OUT p_ModifiedDate DATETIME, IN p_AssetID INT, IN p_MaintShopID INT,
    IN p_RequestDate DATETIME, IN p_FirstName VARCHAR(50), IN p_LastName VARCHAR(50), IN p_Email VARCHAR(512),
    IN p_Phone VARCHAR(30), IN p_Comment VARCHAR(500), IN p_PersonID INT, IN p_IsLoaner BOOLEAN, IN p_ModifiedUserID INT,
    IN p_RequestUrgencyID INT, IN p_CustomerAppointmentDateTime DATETIME, IN p_CustomData LONGTEXT)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.Request
       SET IsObsolete = COALESCE(p_IsObsolete, 0), AssetID = p_AssetID, MaintShopID = p_MaintShopID, RequestDate = p_RequestDate,
           FirstName = p_FirstName, LastName = p_LastName, Email = p_Email, Phone = p_Phone, Comment = p_Comment,
           PersonID = p_PersonID, IsLoaner = COALESCE(p_IsLoaner, 0), RequestUrgencyID = p_RequestUrgencyID,
           CustomerAppointmentDateTime = p_CustomerAppointmentDateTime, CustomData = p_CustomData,
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE RequestID = p_RequestID;
END //

CREATE PROCEDURE IF NOT EXISTS RequestDelete(IN p_RequestID INT)
BEGIN
    DELETE FROM maint.Request WHERE RequestID = p_RequestID;
END //

-- The services of a request, or of an asset's open requests (the duplicate check); with their
-- portal item or pending repair.
CREATE PROCEDURE IF NOT EXISTS RequestServiceGet(IN p_RequestID INT, IN p_RepairRequestID INT, IN p_AssetID INT, IN p_IsPending BOOLEAN)
BEGIN
    SELECT s.RequestID, s.RepairRequestID, s.IsPending, s.PendingRepairID, rr.PortalServiceItemDesc,
           v.ActionDesc, v.ComponentDesc, v.GroupDesc
      FROM maint.RequestService s
      JOIN maint.Request r ON r.RequestID = s.RequestID
      LEFT JOIN faster.TLRepairRequest rr ON rr.RepairRequestID = s.RepairRequestID AND s.IsPending = 0
      LEFT JOIN maint.PendingRepair pr ON pr.PendingRepairID = s.RepairRequestID AND s.IsPending = 1
      LEFT JOIN maint.vRepairGroupComponentAction v
             ON v.RepairGroupComponentActionID = COALESCE(rr.RepairGroupComponentActionID, pr.RepairGroupComponentActionID)
     WHERE (p_RequestID IS NULL OR s.RequestID = p_RequestID)
       AND (p_RepairRequestID IS NULL OR s.RepairRequestID = p_RepairRequestID)
       AND (p_AssetID IS NULL OR (r.AssetID = p_AssetID AND r.IsObsolete = 0))
       AND (p_IsPending IS NULL OR s.IsPending = p_IsPending)
     ORDER BY s.RequestServiceID;
END //

CREATE PROCEDURE IF NOT EXISTS RequestServiceInsert(IN p_RequestID INT, IN p_RepairRequestID INT, IN p_IsPending BOOLEAN)
BEGIN
    INSERT INTO maint.RequestService (RequestID, RepairRequestID, IsPending)
    VALUES (p_RequestID, p_RepairRequestID, COALESCE(p_IsPending, 0));
END //

CREATE PROCEDURE IF NOT EXISTS RequestServiceUpdate(IN p_RequestID INT, IN p_RepairRequestID INT, IN p_IsPending BOOLEAN, IN p_PendingRepairID INT)
BEGIN
    UPDATE maint.RequestService
       SET IsPending = COALESCE(p_IsPending, 0), PendingRepairID = p_PendingRepairID
     WHERE RequestID = p_RequestID AND RepairRequestID <=> p_RepairRequestID;
END //

-- One service of a request, or all of them.
CREATE PROCEDURE IF NOT EXISTS RequestServiceDelete(IN p_RequestID INT, IN p_RepairRequestID INT)
BEGIN
    DELETE FROM maint.RequestService
     WHERE RequestID = p_RequestID AND (p_RepairRequestID IS NULL OR RepairRequestID = p_RepairRequestID);
END //

CREATE PROCEDURE IF NOT EXISTS RequestOtherServiceGet(IN p_RequestID INT, IN p_RequestOtherServiceID INT)
BEGIN
    SELECT RequestOtherServiceID, RequestID, OtherServiceDesc, IsPending, PendingRepairID
      FROM maint.RequestOtherService
     WHERE (p_RequestID IS NULL OR RequestID = p_RequestID)
       AND (p_RequestOtherServiceID IS NULL OR RequestOtherServiceID = p_RequestOtherServiceID)
     ORDER BY RequestOtherServiceID;
END //

CREATE PROCEDURE IF NOT EXISTS RequestOtherServiceInsert(OUT p_RequestOtherServiceID INT, IN p_RequestID INT, IN p_OtherServiceDesc VARCHAR(500), IN p_IsPending BOOLEAN)
BEGIN
    SET p_RequestOtherServiceID = (SELECT COALESCE(MAX(RequestOtherServiceID), 0) + 1 FROM maint.RequestOtherService);
    INSERT INTO maint.RequestOtherService (RequestOtherServiceID, RequestID, OtherServiceDesc, IsPending)
    VALUES (p_RequestOtherServiceID, p_RequestID, p_OtherServiceDesc, COALESCE(p_IsPending, 0));
END //

CREATE PROCEDURE IF NOT EXISTS RequestOtherServiceUpdate(
    IN p_RequestOtherServiceID INT, IN p_RequestID INT, IN p_OtherServiceDesc VARCHAR(500), IN p_IsPending BOOLEAN, IN p_PendingRepairID INT)
BEGIN
    UPDATE maint.RequestOtherService
       SET RequestID = p_RequestID, OtherServiceDesc = p_OtherServiceDesc, IsPending = COALESCE(p_IsPending, 0),
           PendingRepairID = p_PendingRepairID
     WHERE RequestOtherServiceID = p_RequestOtherServiceID;
END //

-- One free-text service of a request, or all of them.
CREATE PROCEDURE IF NOT EXISTS RequestOtherServiceDelete(IN p_RequestID INT, IN p_RequestOtherServiceID INT)
BEGIN
    DELETE FROM maint.RequestOtherService
     WHERE RequestID = p_RequestID AND (p_RequestOtherServiceID IS NULL OR RequestOtherServiceID = p_RequestOtherServiceID);
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Customer appointments (maint schema): an asset's appointment at a shop with its status
-- (faster.IXLATOCustomerAppointmentStatus) and the persons to notify (CustomerAppointmentContact).
-- An appointment lasts its shop's AppointmentDefaultDuration (minutes); times are UTC.
-- ---------------------------------------------------------------------------------------------

USE faster;

CREATE TABLE IF NOT EXISTS IXLATOCustomerAppointmentStatus (
    CustomerAppointmentStatusID INT NOT NULL PRIMARY KEY,
    CustomerAppointmentStatus VARCHAR(30) NOT NULL,
    CustomerAppointmentStatusDesc VARCHAR(100) NOT NULL
);

INSERT IGNORE INTO IXLATOCustomerAppointmentStatus (CustomerAppointmentStatusID, CustomerAppointmentStatus, CustomerAppointmentStatusDesc) VALUES
    (1, 'WaitingForFleet', 'Waiting for Fleet'), (2, 'WaitingForCustomer', 'Waiting for Customer'),
    (3, 'Confirmed', 'Confirmed'), (4, 'Canceled', 'Canceled');

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS IXLATOCustomerAppointmentStatusGet()
BEGIN
    SELECT CustomerAppointmentStatusID, CustomerAppointmentStatus, CustomerAppointmentStatusDesc
      FROM faster.IXLATOCustomerAppointmentStatus
     ORDER BY CustomerAppointmentStatusID;
END //

DELIMITER ;

USE maint;

CREATE TABLE IF NOT EXISTS CustomerAppointment (
    CustomerAppointmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    CustomerAppointmentStatusID INT NOT NULL,
    MaintShopID INT NOT NULL,
    CustomerAppointmentDateTime DATETIME NOT NULL,
    CustomerAppointmentNote VARCHAR(1000) NULL,
    IsAfterHoursAppointment BOOLEAN NOT NULL DEFAULT 0,
    IsConfirmedFromPortal BOOLEAN NOT NULL DEFAULT 0,
    LastNotifiedDate DATETIME NULL,
    CreatedDate DATETIME NOT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    KEY IX_CustomerAppointment_AssetID (AssetID),
    KEY IX_CustomerAppointment_Shop (MaintShopID, CustomerAppointmentDateTime)
);

CREATE TABLE IF NOT EXISTS CustomerAppointmentContact (
    CustomerAppointmentID INT NOT NULL,
    PersonID INT NOT NULL,
    PRIMARY KEY (CustomerAppointmentID, PersonID),
    CONSTRAINT FK_CustomerAppointmentContact_Appointment FOREIGN KEY (CustomerAppointmentID) REFERENCES CustomerAppointment (CustomerAppointmentID)
);

DELIMITER //

-- One appointment, or a search: by asset, shops (a comma list of IDs), status, dates; canceled
-- ones left out on request, past ones (before now) unless asked for.
CREATE PROCEDURE IF NOT EXISTS CustomerAppointmentGet(
    IN p_CustomerAppointmentID INT, IN p_UserID INT, IN p_AssetID INT, IN p_MaintShopID VARCHAR(4000),
    IN p_CustomerAppointmentStatusID INT, IN p_ExcludeCanceledAppointment BOOLEAN, IN p_IncludePastAppointments BOOLEAN,
    IN p_StartDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    SELECT c.CustomerAppointmentID, c.AssetID, a.AssetNumber, a.AssetOrganization, COALESCE(o.OrganizationDesc, a.AssetOrganization) AS OrganizationDesc,
           a.AssetDepartment, a.SerialNumber, a.License, c.CustomerAppointmentStatusID, s.CustomerAppointmentStatus,
           s.CustomerAppointmentStatusDesc, c.CustomerAppointmentDateTime, COALESCE(c.CustomerAppointmentNote, '') AS CustomerAppointmentNote,
           c.MaintShopID, m.MaintShop, m.MaintShopDesc, m.AppointmentDefaultDuration, c.IsAfterHoursAppointment,
           c.IsConfirmedFromPortal, c.LastNotifiedDate, c.CreatedDate, c.CreatedUserID, c.ModifiedDate, c.ModifiedUserID
      FROM maint.CustomerAppointment c
      JOIN asset.Asset a ON a.AssetID = c.AssetID
      JOIN faster.TLMaintShop m ON m.MaintShopID = c.MaintShopID
      JOIN faster.IXLATOCustomerAppointmentStatus s ON s.CustomerAppointmentStatusID = c.CustomerAppointmentStatusID
      LEFT JOIN faster.TLOrganization o ON o.Organization = a.AssetOrganization
     WHERE (p_CustomerAppointmentID IS NULL OR c.CustomerAppointmentID = p_CustomerAppointmentID)
       AND (p_AssetID IS NULL OR c.AssetID = p_AssetID)
       AND (p_MaintShopID IS NULL OR FIND_IN_SET(c.MaintShopID, REPLACE(p_MaintShopID, ' ', '')) > 0)
       AND (p_CustomerAppointmentStatusID IS NULL OR c.CustomerAppointmentStatusID = p_CustomerAppointmentStatusID)
       AND (COALESCE(p_ExcludeCanceledAppointment, 0) = 0 OR c.CustomerAppointmentStatusID <> 4)
       AND (p_CustomerAppointmentID IS NOT NULL OR COALESCE(p_IncludePastAppointments, 0) = 1
            OR c.CustomerAppointmentDateTime >= UTC_TIMESTAMP())
       AND (p_StartDate IS NULL OR c.CustomerAppointmentDateTime >= p_StartDate)
       AND (p_EndDate IS NULL OR c.CustomerAppointmentDateTime <= p_EndDate)
     ORDER BY c.CustomerAppointmentDateTime, c.CustomerAppointmentID;
END //

CREATE PROCEDURE IF NOT EXISTS CustomerAppointmentInsert(
    OUT p_CustomerAppointmentID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, IN p_AssetID INT,
    IN p_ContextInfo VARCHAR(128), IN p_CustomerAppointmentStatusID INT, IN p_MaintShopID INT,
    IN p_CustomerAppointmentDateTime DATETIME, IN p_CustomerAppointmentNote VARCHAR(1000), IN p_IsAfterHoursAppointment BOOLEAN,
    OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_IsConfirmedFromPortal BOOLEAN)
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    SET p_CustomerAppointmentID = (SELECT COALESCE(MAX(CustomerAppointmentID), 0) + 1 FROM maint.CustomerAppointment);
    INSERT INTO maint.CustomerAppointment (CustomerAppointmentID, AssetID, CustomerAppointmentStatusID, MaintShopID,
        CustomerAppointmentDateTime, CustomerAppointmentNote, IsAfterHoursAppointment, IsConfirmedFromPortal, CreatedDate,
        CreatedUserID, ModifiedDate, ModifiedUserID)
    VALUES (p_CustomerAppointmentID, p_AssetID, p_CustomerAppointmentStatusID, p_MaintShopID, p_CustomerAppointmentDateTime,
        p_CustomerAppointmentNote, COALESCE(p_IsAfterHoursAppointment, 0), COALESCE(p_IsConfirmedFromPortal, 0), p_CreatedDate,
        COALESCE(p_CreatedUserID, 0), p_ModifiedDate, COALESCE(p_ModifiedUserID, 0));
END //

-- LastNotifiedDate is kept unless a new one is sent.
CREATE PROCEDURE IF NOT EXISTS CustomerAppointmentUpdate(
    IN p_CustomerAppointmentID INT, IN p_ContextInfo VARCHAR(128), IN p_LastNotifiedDate DATETIME,
    IN p_CustomerAppointmentStatusID INT, IN p_MaintShopID INT, IN p_CustomerAppointmentDateTime DATETIME,
    IN p_CustomerAppointmentNote VARCHAR(1000), IN p_IsAfterHoursAppointment BOOLEAN, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT, IN p_IsConfirmedFromPortal BOOLEAN)
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.CustomerAppointment
       SET CustomerAppointmentStatusID = p_CustomerAppointmentStatusID, MaintShopID = p_MaintShopID,
           CustomerAppointmentDateTime = p_CustomerAppointmentDateTime, CustomerAppointmentNote = p_CustomerAppointmentNote,
           IsAfterHoursAppointment = COALESCE(p_IsAfterHoursAppointment, 0), IsConfirmedFromPortal = COALESCE(p_IsConfirmedFromPortal, 0),
           LastNotifiedDate = COALESCE(p_LastNotifiedDate, LastNotifiedDate), ModifiedUserID = COALESCE(p_ModifiedUserID, 0),
           ModifiedDate = p_ModifiedDate
     WHERE CustomerAppointmentID = p_CustomerAppointmentID;
END //

-- Another live (not canceled) appointment of the asset that overlaps the time given.
CREATE PROCEDURE IF NOT EXISTS CustomerAppointmentIsExists(
    IN p_AssetID INT, IN p_CustomerAppointmentStartDateTime DATETIME, IN p_CustomerAppointmentEndDateTime DATETIME,
    IN p_CustomerAppointmentID INT)
BEGIN
    SELECT c.CustomerAppointmentID
      FROM maint.CustomerAppointment c
      JOIN faster.TLMaintShop m ON m.MaintShopID = c.MaintShopID
     WHERE c.AssetID = p_AssetID
       AND c.CustomerAppointmentStatusID <> 4
       AND (p_CustomerAppointmentID IS NULL OR c.CustomerAppointmentID <> p_CustomerAppointmentID)
       AND (c.CustomerAppointmentDateTime = p_CustomerAppointmentStartDateTime
            OR (c.CustomerAppointmentDateTime < p_CustomerAppointmentEndDateTime
                AND p_CustomerAppointmentStartDateTime < c.CustomerAppointmentDateTime + INTERVAL m.AppointmentDefaultDuration MINUTE))
     LIMIT 1;
END //

CREATE PROCEDURE IF NOT EXISTS CustomerAppointmentContactGet(IN p_CustomerAppointmentID INT)
BEGIN
    SELECT CustomerAppointmentID, PersonID
      FROM maint.CustomerAppointmentContact
     WHERE CustomerAppointmentID = p_CustomerAppointmentID
     ORDER BY PersonID;
END //

CREATE PROCEDURE IF NOT EXISTS CustomerAppointmentContactInsert(IN p_CustomerAppointmentID INT, IN p_PersonID INT)
BEGIN
    INSERT INTO maint.CustomerAppointmentContact (CustomerAppointmentID, PersonID) VALUES (p_CustomerAppointmentID, p_PersonID);
END //

CREATE PROCEDURE IF NOT EXISTS CustomerAppointmentContactDelete(IN p_CustomerAppointmentID INT, IN p_PersonID INT)
BEGIN
    DELETE FROM maint.CustomerAppointmentContact WHERE CustomerAppointmentID = p_CustomerAppointmentID AND PersonID = p_PersonID;
END //

DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Parts issued onto a repair of a work order (PartsIssue): the stock leaves through
-- inventory.Transaction (IssueTransaction Out rows, posted by the code); ReturnToInventory and
-- ReturnToVendor add up what came back. The other charges of the receipts it drew from (a core
-- deposit, ...) follow the issue (PartIssueOtherCharge).
-- ---------------------------------------------------------------------------------------------

USE maint;

CREATE TABLE IF NOT EXISTS PartsIssue (
    PartsIssueID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    RepairID INT NOT NULL,
    DocumentID INT NOT NULL,
    PartID INT NOT NULL,
    Qty DECIMAL(18,3) NOT NULL DEFAULT 0,
    TechnicianID INT NULL,
    TransactionDate DATETIME NOT NULL,
    MaintShopID INT NOT NULL,
    UnitCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    ShippingCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    Markup DECIMAL(6,3) NOT NULL DEFAULT 0,
    IsBilled BOOLEAN NOT NULL DEFAULT 0,
    IsCostOverridden BOOLEAN NOT NULL DEFAULT 0,
    IssueWarrantyID INT NULL,
    ReturnToInventory DECIMAL(18,3) NOT NULL DEFAULT 0,
    ReturnToVendor DECIMAL(18,3) NOT NULL DEFAULT 0,
    StatementID INT NULL,
    PartRequestID INT NULL,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_PartsIssue_Repair (RepairID),
    KEY IX_PartsIssue_Document (DocumentID),
    KEY IX_PartsIssue_Part (PartID)
);

-- An issue's other charges go with it.
CREATE TABLE IF NOT EXISTS PartIssueOtherCharge (
    PartIssueOtherChargeID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PartIssueID INT NOT NULL,
    TransactionOtherChargeID INT NULL,
    OtherChargeTypeID INT NOT NULL,
    IsCoreDeposit BOOLEAN NOT NULL DEFAULT 0,
    UnitCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    TaxCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    Qty DECIMAL(18,3) NOT NULL DEFAULT 0,
    CreatedUserID INT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL,
    KEY IX_PartIssueOtherCharge_PartIssue (PartIssueID),
    CONSTRAINT FK_PartIssueOtherCharge_PartsIssue FOREIGN KEY (PartIssueID) REFERENCES PartsIssue (PartsIssueID) ON DELETE CASCADE
);

DELIMITER //

-- Parts issues, with their part, storeroom, the part's stock on hand and the technician's name:
-- one issue (p_PartsIssueID), or those of a part, of a document (only those under a warranty when
-- p_IsItemUnderWarranty), of a repair, of an asset's work orders and direct charges (with
-- p_IsCheckForYearMakeModel, of every asset of its year, make and model; part names holding
-- p_PartName), or those whose stock of a transaction type came from a receipt (p_TransactionID,
-- p_InventoryTransactionTypeID), each filter when given. No issue, part, document, repair, asset
-- or receipt given: no rows.
CREATE PROCEDURE IF NOT EXISTS PartsIssueGet(
    IN p_PartsIssueID INT, IN p_PartID INT, IN p_DocumentID INT, IN p_IsItemUnderWarranty BOOLEAN, IN p_RepairID INT,
    IN p_AssetID INT, IN p_IsCheckForYearMakeModel BOOLEAN, IN p_PartName VARCHAR(40), IN p_InventoryTransactionTypeID INT,
    IN p_TransactionID INT)
BEGIN
    SELECT i.PartsIssueID, i.RepairID, i.DocumentID, i.PartID, p.PartNumber, p.PartName, p.Storeroom,
           COALESCE(s.StoreroomDesc, '') AS StoreroomDesc, i.Qty, i.TechnicianID, pe.FirstName, pe.LastName,
           i.TransactionDate, i.MaintShopID, i.UnitCost, i.ShippingCost, i.TaxCost, i.Markup, i.IsBilled,
           i.IsCostOverridden, i.IssueWarrantyID, i.ReturnToInventory, i.ReturnToVendor, i.StatementID, i.PartRequestID,
           3 AS PartIssueStatus,
           COALESCE((SELECT SUM(t.QtyLeft) FROM inventory.`Transaction` t WHERE t.PartID = i.PartID AND t.InOutStatus = 1), 0) AS AvailableQty,
           i.CreatedUserID, i.CreatedDate, i.ModifiedUserID, i.ModifiedDate
      FROM maint.PartsIssue i
      JOIN inventory.Part p ON p.PartID = i.PartID
      LEFT JOIN faster.TLStoreroom s ON s.Storeroom = p.Storeroom
      LEFT JOIN faster.TLTechnician tt ON tt.TechnicianID = i.TechnicianID
      LEFT JOIN faster.Person pe ON pe.PersonID = tt.PersonID
      LEFT JOIN maint.WorkOrder w ON w.DocumentID = i.DocumentID
      LEFT JOIN maint.DirectCharge dc ON dc.DocumentID = i.DocumentID
      LEFT JOIN asset.Asset a ON a.AssetID = COALESCE(w.AssetID, dc.AssetID)
     WHERE COALESCE(p_PartsIssueID, p_PartID, p_DocumentID, p_RepairID, p_AssetID, p_TransactionID) IS NOT NULL
       AND (p_PartsIssueID IS NULL OR i.PartsIssueID = p_PartsIssueID)
       AND (p_PartID IS NULL OR i.PartID = p_PartID)
       AND (p_DocumentID IS NULL OR i.DocumentID = p_DocumentID)
       AND (COALESCE(p_IsItemUnderWarranty, 0) = 0 OR i.IssueWarrantyID IS NOT NULL)
       AND (p_RepairID IS NULL OR i.RepairID = p_RepairID)
       AND (p_AssetID IS NULL OR a.AssetID = p_AssetID
            OR (COALESCE(p_IsCheckForYearMakeModel, 0) = 1 AND EXISTS (
                  SELECT 1 FROM asset.Asset x
                   WHERE x.AssetID = p_AssetID AND x.Year = a.Year AND x.MakeID = a.MakeID AND x.ModelID = a.ModelID)))
       AND (p_PartName IS NULL OR p.PartName LIKE CONCAT('%', p_PartName, '%'))
       AND (p_TransactionID IS NULL OR EXISTS (
              SELECT 1 FROM inventory.`Transaction` t
               WHERE t.ReferenceID = i.PartsIssueID AND t.ReceiptTransactionID = p_TransactionID
                 AND (p_InventoryTransactionTypeID IS NULL OR t.InventoryTransactionTypeID = p_InventoryTransactionTypeID)))
     ORDER BY i.TransactionDate, i.PartsIssueID;
END //

CREATE PROCEDURE IF NOT EXISTS PartsIssueInsert(
    OUT p_PartsIssueID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, IN p_PartID INT, IN p_RepairID INT,
    IN p_Qty DECIMAL(18,3), IN p_TechnicianID INT, IN p_TransactionDate DATETIME, IN p_MaintShopID INT,
    IN p_TaxCost DECIMAL(18,4), IN p_ShippingCost DECIMAL(18,4), IN p_UnitCost DECIMAL(18,4), IN p_Markup DECIMAL(6,3),
    IN p_IsBilled BOOLEAN, IN p_IsCostOverridden BOOLEAN, IN p_IssueWarrantyID INT, IN p_DocumentID INT,
    IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ReturnToInventory DECIMAL(18,3),
    IN p_ReturnToVendor DECIMAL(18,3), IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.PartsIssue (RepairID, DocumentID, PartID, Qty, TechnicianID, TransactionDate, MaintShopID, UnitCost,
           ShippingCost, TaxCost, Markup, IsBilled, IsCostOverridden, IssueWarrantyID, ReturnToInventory, ReturnToVendor,
           CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_RepairID, p_DocumentID, p_PartID, p_Qty, p_TechnicianID, p_TransactionDate, p_MaintShopID,
           COALESCE(p_UnitCost, 0), COALESCE(p_ShippingCost, 0), COALESCE(p_TaxCost, 0), COALESCE(p_Markup, 0),
           COALESCE(p_IsBilled, 0), COALESCE(p_IsCostOverridden, 0), p_IssueWarrantyID, COALESCE(p_ReturnToInventory, 0),
           COALESCE(p_ReturnToVendor, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate, COALESCE(p_ModifiedUserID, 0),
           p_ModifiedDate);
    SET p_PartsIssueID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS PartsIssueUpdate(
    IN p_PartsIssueID INT, IN p_PartID INT, IN p_RepairID INT, IN p_Qty DECIMAL(18,3), IN p_TechnicianID INT,
    IN p_TransactionDate DATETIME, IN p_MaintShopID INT, IN p_TaxCost DECIMAL(18,4), IN p_ShippingCost DECIMAL(18,4),
    IN p_UnitCost DECIMAL(18,4), IN p_Markup DECIMAL(6,3), IN p_IsBilled BOOLEAN, IN p_IssueWarrantyID INT,
    IN p_DocumentID INT, IN p_ModifiedUserID INT, OUT p_ModifiedDate DATETIME, IN p_ReturnToInventory DECIMAL(18,3),
    IN p_ReturnToVendor DECIMAL(18,3), IN p_ContextInfo VARCHAR(255))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.PartsIssue
       SET PartID = p_PartID, RepairID = p_RepairID, Qty = p_Qty, TechnicianID = p_TechnicianID,
           TransactionDate = p_TransactionDate, MaintShopID = p_MaintShopID, TaxCost = COALESCE(p_TaxCost, 0),
           ShippingCost = COALESCE(p_ShippingCost, 0), UnitCost = COALESCE(p_UnitCost, 0), Markup = COALESCE(p_Markup, 0),
           IsBilled = COALESCE(p_IsBilled, 0), IssueWarrantyID = p_IssueWarrantyID, DocumentID = p_DocumentID,
           ReturnToInventory = COALESCE(p_ReturnToInventory, 0), ReturnToVendor = COALESCE(p_ReturnToVendor, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE PartsIssueID = p_PartsIssueID;
END //

CREATE PROCEDURE IF NOT EXISTS PartsIssueDelete(IN p_PartsIssueID INT, IN p_ContextInfo VARCHAR(255))
BEGIN
    DELETE FROM maint.PartsIssue WHERE PartsIssueID = p_PartsIssueID;
END //

-- The other charges of an issue, one by ID, or an issue's charge of a type (the duplicate check).
CREATE PROCEDURE IF NOT EXISTS PartIssueOtherChargeGet(IN p_PartIssueOtherChargeID INT, IN p_PartIssueID INT, IN p_OtherChargeTypeID INT)
BEGIN
    SELECT c.PartIssueOtherChargeID, c.PartIssueID, c.TransactionOtherChargeID, c.OtherChargeTypeID, c.IsCoreDeposit,
           c.UnitCost, c.TaxCost, c.Qty, c.CreatedUserID, c.CreatedDate, c.ModifiedUserID, c.ModifiedDate
      FROM maint.PartIssueOtherCharge c
     WHERE (p_PartIssueOtherChargeID IS NULL OR c.PartIssueOtherChargeID = p_PartIssueOtherChargeID)
       AND (p_PartIssueID IS NULL OR c.PartIssueID = p_PartIssueID)
       AND (p_OtherChargeTypeID IS NULL OR c.OtherChargeTypeID = p_OtherChargeTypeID)
     ORDER BY c.PartIssueOtherChargeID;
END //

CREATE PROCEDURE IF NOT EXISTS PartIssueOtherChargeInsert(
    OUT p_PartIssueOtherChargeID INT, OUT p_CreatedDate DATETIME, IN p_CreatedUserID INT, OUT p_ModifiedDate DATETIME,
    IN p_ModifiedUserID INT, IN p_PartIssueID INT, IN p_TransactionOtherChargeID INT, IN p_OtherChargeTypeID INT,
    IN p_IsCoreDeposit BOOLEAN, IN p_UnitCost DECIMAL(18,4), IN p_TaxCost DECIMAL(18,4), IN p_Qty DECIMAL(18,3))
BEGIN
    SET p_CreatedDate = UTC_TIMESTAMP();
    SET p_ModifiedDate = p_CreatedDate;
    INSERT INTO maint.PartIssueOtherCharge (PartIssueID, TransactionOtherChargeID, OtherChargeTypeID, IsCoreDeposit, UnitCost,
           TaxCost, Qty, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate)
    VALUES (p_PartIssueID, p_TransactionOtherChargeID, p_OtherChargeTypeID, COALESCE(p_IsCoreDeposit, 0), COALESCE(p_UnitCost, 0),
           COALESCE(p_TaxCost, 0), COALESCE(p_Qty, 0), COALESCE(p_CreatedUserID, 0), p_CreatedDate,
           COALESCE(p_ModifiedUserID, 0), p_ModifiedDate);
    SET p_PartIssueOtherChargeID = LAST_INSERT_ID();
END //

CREATE PROCEDURE IF NOT EXISTS PartIssueOtherChargeUpdate(
    IN p_PartIssueOtherChargeID INT, OUT p_ModifiedDate DATETIME, IN p_ModifiedUserID INT, IN p_PartIssueID INT,
    IN p_TransactionOtherChargeID INT, IN p_OtherChargeTypeID INT, IN p_IsCoreDeposit BOOLEAN, IN p_UnitCost DECIMAL(18,4),
    IN p_TaxCost DECIMAL(18,4), IN p_Qty DECIMAL(18,3))
BEGIN
    SET p_ModifiedDate = UTC_TIMESTAMP();
    UPDATE maint.PartIssueOtherCharge
       SET PartIssueID = p_PartIssueID, TransactionOtherChargeID = p_TransactionOtherChargeID,
           OtherChargeTypeID = p_OtherChargeTypeID, IsCoreDeposit = COALESCE(p_IsCoreDeposit, 0),
           UnitCost = COALESCE(p_UnitCost, 0), TaxCost = COALESCE(p_TaxCost, 0), Qty = COALESCE(p_Qty, 0),
           ModifiedUserID = COALESCE(p_ModifiedUserID, 0), ModifiedDate = p_ModifiedDate
     WHERE PartIssueOtherChargeID = p_PartIssueOtherChargeID;
END //

CREATE PROCEDURE IF NOT EXISTS PartIssueOtherChargeDelete(IN p_PartIssueOtherChargeID INT)
BEGIN
    DELETE FROM maint.PartIssueOtherCharge WHERE PartIssueOtherChargeID = p_PartIssueOtherChargeID;
END //

DELIMITER ;

-- The request a parts issue filled, and the fill it came from (PartRequestIssue; made here only
-- when the part request area has not made it): an issue's fill is read back on its returns.
CREATE TABLE IF NOT EXISTS PartRequestIssue (
    PartRequestIssueID INT NOT NULL AUTO_INCREMENT,
    PartRequestID INT NOT NULL,
    PartsIssueID INT NOT NULL,
    PartFillID INT NULL,
    PRIMARY KEY (PartRequestID, PartsIssueID),
    UNIQUE KEY UX_PartRequestIssue_ID (PartRequestIssueID),
    KEY IX_PartRequestIssue_PartsIssue (PartsIssueID)
);

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS PartFillIDGet(IN p_PartsIssueID INT)
BEGIN
    SELECT r.PartFillID FROM maint.PartRequestIssue r WHERE r.PartsIssueID = p_PartsIssueID AND r.PartFillID IS NOT NULL LIMIT 1;
END //

DELIMITER ;
