-- Telematics (asset schema): the positions reported for an asset (GpsLocation, GpsLocationList,
-- GpsLocationInfo(List)) with their ignition status (faster.IXLATOIgnitionStatus,
-- IXLATOIgnitionStatusInfo(List)). Location dates are stored in UTC.

USE faster;

-- The statuses of IgnitionStatus (001 Common/IgnitionStatus.cs).
CREATE TABLE IF NOT EXISTS IXLATOIgnitionStatus (
    IgnitionStatusID INT NOT NULL PRIMARY KEY,
    IgnitionStatusDesc VARCHAR(20) NOT NULL,
    UNIQUE KEY UX_IXLATOIgnitionStatus_Desc (IgnitionStatusDesc)
);

INSERT IGNORE INTO IXLATOIgnitionStatus (IgnitionStatusID, IgnitionStatusDesc) VALUES
    (1, 'On'), (2, 'Off'), (3, 'Not Available');

DELIMITER //

CREATE PROCEDURE IF NOT EXISTS IXLATOIgnitionStatusGet(IN p_IgnitionStatusID INT, IN p_IgnitionStatusDesc VARCHAR(20))
BEGIN
    SELECT IgnitionStatusID, IgnitionStatusDesc
      FROM faster.IXLATOIgnitionStatus
     WHERE (p_IgnitionStatusID IS NULL OR IgnitionStatusID = p_IgnitionStatusID)
       AND (p_IgnitionStatusDesc IS NULL OR IgnitionStatusDesc = p_IgnitionStatusDesc)
     ORDER BY IgnitionStatusID;
END //

DELIMITER ;

USE asset;

CREATE TABLE GpsLocation (
    GpsLocationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    LocationDate DATETIME NOT NULL,
    Latitude DECIMAL(9,6) NOT NULL,
    Longitude DECIMAL(9,6) NOT NULL,
    IgnitionStatusID INT NOT NULL DEFAULT 3,
    UNIQUE KEY UX_GpsLocation_AssetDate (AssetID, LocationDate),
    CONSTRAINT FK_GpsLocation_Asset FOREIGN KEY (AssetID) REFERENCES asset.Asset (AssetID)
);

DELIMITER //

-- Positions by ID; an asset's position at a time (the duplicate check); an asset's positions, or
-- every asset's, in a date range or only the latest one of each asset (most recent).
CREATE PROCEDURE GpsLocationGet(
    IN p_GpsLocationID INT, IN p_AssetID INT, IN p_LocationDate DATETIME, IN p_MostRecent BOOLEAN,
    IN p_StartDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    SELECT g.GpsLocationID, g.AssetID, g.LocationDate, g.Latitude, g.Longitude, g.IgnitionStatusID,
           a.AssetNumber, a.AssetOrganization
      FROM asset.GpsLocation g
      JOIN asset.Asset a ON a.AssetID = g.AssetID
     WHERE (p_GpsLocationID IS NULL OR g.GpsLocationID = p_GpsLocationID)
       AND (p_AssetID IS NULL OR g.AssetID = p_AssetID)
       AND (p_LocationDate IS NULL OR g.LocationDate = p_LocationDate)
       AND (p_StartDate IS NULL OR g.LocationDate >= p_StartDate)
       AND (p_EndDate IS NULL OR g.LocationDate < p_EndDate)
       AND (COALESCE(p_MostRecent, 0) = 0 OR g.LocationDate =
            (SELECT MAX(l.LocationDate) FROM asset.GpsLocation l WHERE l.AssetID = g.AssetID))
     ORDER BY g.AssetID, g.LocationDate DESC;
END //

CREATE PROCEDURE GpsLocationInsert(
    IN p_AssetID INT, IN p_LocationDate DATETIME, IN p_Latitude DECIMAL(9,6), IN p_Longitude DECIMAL(9,6),
    IN p_IgnitionStatusID INT, OUT p_GpsLocationID INT)
BEGIN
    INSERT INTO asset.GpsLocation (AssetID, LocationDate, Latitude, Longitude, IgnitionStatusID)
    VALUES (p_AssetID, p_LocationDate, p_Latitude, p_Longitude, COALESCE(p_IgnitionStatusID, 3));
    SET p_GpsLocationID = LAST_INSERT_ID();
END //

CREATE PROCEDURE GpsLocationUpdate(
    IN p_GpsLocationID INT, IN p_AssetID INT, IN p_LocationDate DATETIME, IN p_Latitude DECIMAL(9,6),
    IN p_Longitude DECIMAL(9,6), IN p_IgnitionStatusID INT)
BEGIN
    UPDATE asset.GpsLocation
       SET AssetID = p_AssetID, LocationDate = p_LocationDate, Latitude = p_Latitude, Longitude = p_Longitude,
           IgnitionStatusID = COALESCE(p_IgnitionStatusID, 3)
     WHERE GpsLocationID = p_GpsLocationID;
END //

CREATE PROCEDURE GpsLocationDelete(IN p_GpsLocationID INT)
BEGIN
    DELETE FROM asset.GpsLocation WHERE GpsLocationID = p_GpsLocationID;
END //

DELIMITER ;

-- The configuration keys the meter-reading import (MeterImportList, 86_import.sql) reads by name,
-- seeded here because this file loads after the integration tables of 94_integration.sql; folder
-- paths are set per installation.
USE integration;

INSERT IGNORE INTO ConfigurationKey (ConfigurationKeyID, KeyName, Description) VALUES
    (2701, 'MeterImportArchivedFolderPath', 'Folder holding the Archive, Success and Errors folders'),
    (2702, 'MeterImportLogFolderPath', 'Folder holding the Log folder'),
    (2703, 'ErrorFilePurgeDays', 'Days after which error files are purged'),
    (2704, 'UseVinSerial', 'Yes to find assets by VIN/serial, No by number and organization'),
    (2705, 'MeterImportUser', 'User the automatic import runs as'),
    (2706, 'FileLocation', 'Where the automatic import finds its files'),
    (2707, 'ImportFilePath', 'Folder the automatic import reads'),
    (2708, 'MeterImportFileNamePrefix', 'Prefix of the files to import'),
    (2709, 'ProcessedFolderPath', 'Folder downloaded files are processed from'),
    (2710, 'FtpServer', 'FTP or SFTP server'),
    (2711, 'FtpUserName', 'User on the server'),
    (2712, 'FtpPassword', 'Password of that user'),
    (2713, 'FtpPort', 'Port of the server'),
    (2714, 'FtpDownloadPath', 'Folder on the server'),
    (2715, 'SSHHostKeyFingerprint', 'Host key fingerprint of the SFTP server');

INSERT IGNORE INTO IntegrationConfiguration (IntegrationID, ConfigurationKeyID, ConfigurationKeyValue, IsMandatory, OrderIndex)
SELECT i.IntegrationID, k.ConfigurationKeyID, k.Value, 1, k.OrderIndex
  FROM Integration i
  JOIN (SELECT 2701 AS ConfigurationKeyID, '' AS Value, 2 AS OrderIndex UNION ALL SELECT 2702, '', 3
        UNION ALL SELECT 2703, '30', 4 UNION ALL SELECT 2704, 'No', 5 UNION ALL SELECT 2705, 'admin', 6
        UNION ALL SELECT 2706, 'Mobile', 7 UNION ALL SELECT 2707, '', 8 UNION ALL SELECT 2708, '', 9
        UNION ALL SELECT 2709, '', 10) k
 WHERE i.IntegrationName = 'Asset Meter Readings Import via XML';

-- The server settings, read when FileLocation is FTPServer or SFTPServer (the password as stored).
INSERT IGNORE INTO IntegrationConfiguration (IntegrationID, ConfigurationKeyID, ConfigurationKeyValue, IsMandatory, OrderIndex)
SELECT i.IntegrationID, k.ConfigurationKeyID, '', 0, k.ConfigurationKeyID - 2699
  FROM Integration i JOIN ConfigurationKey k ON k.ConfigurationKeyID BETWEEN 2710 AND 2715
 WHERE i.IntegrationName = 'Asset Meter Readings Import via XML';
