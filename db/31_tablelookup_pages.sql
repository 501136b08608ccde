-- Code tables kept through the table-lookup pages (faster schema): asset shops
-- (TableLookup/VF_AssetShop.aspx), control charts and their exceptions
-- (TableLookup/VF_ControlCharts.aspx, TableLookup/VF_ControlChartsExceptions.aspx). The pages'
-- SqlDataSources read and write these tables with parameterized SQL.

USE faster;

CREATE TABLE IF NOT EXISTS TLAssetShop (
    AssetShopID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AssetShop VARCHAR(50) NOT NULL,
    AssetShopDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    MaintShopID INT NULL,
    AssetShopSpecialUse1 VARCHAR(255) NULL,
    AssetShopSpecialUse2 VARCHAR(255) NULL,
    AssetShopSpecialUse3 VARCHAR(255) NULL,
    AssetShopSpecialUse4 VARCHAR(255) NULL,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_TLAssetShop_AssetShop (AssetShop)
);

CREATE TABLE IF NOT EXISTS TLControlCharts (
    ControlChartID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ControlChart VARCHAR(50) NOT NULL,
    ControlChartDesc VARCHAR(255) NOT NULL,
    LowerControlLimit DECIMAL(18,4) NULL,
    UpperControlLimit DECIMAL(18,4) NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_TLControlCharts_ControlChart (ControlChart)
);

CREATE TABLE IF NOT EXISTS TLControlChartsException (
    ControlChartExceptionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ControlChartID INT NOT NULL,
    ExceptionCode VARCHAR(50) NOT NULL,
    ExceptionDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_TLControlChartsException_Code (ControlChartID, ExceptionCode),
    CONSTRAINT FK_TLControlChartsException_Chart FOREIGN KEY (ControlChartID) REFERENCES TLControlCharts (ControlChartID)
);

INSERT INTO TLAssetShop (AssetShop, AssetShopDesc) VALUES ('MN', 'Main asset shop');
INSERT INTO TLControlCharts (ControlChart, ControlChartDesc, LowerControlLimit, UpperControlLimit)
VALUES ('MPG', 'Miles per gallon', 5, 40);
INSERT INTO TLControlChartsException (ControlChartID, ExceptionCode, ExceptionDesc)
VALUES (1, 'LOW', 'Below the lower control limit');
