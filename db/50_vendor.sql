-- Vendor schema: the fuel sites users are assigned to (Security.UserFuelSite*).

USE vendor;

CREATE TABLE VendorFuelSite (
    VendorFuelSiteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VendorID INT NULL,
    FuelSite VARCHAR(50) NOT NULL,
    FuelSiteDesc VARCHAR(255) NOT NULL,
    IsObsolete BOOLEAN NOT NULL DEFAULT 0,
    ModifiedUserID INT NOT NULL DEFAULT 0,
    ModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UX_VendorFuelSite_FuelSite (FuelSite)
);

INSERT INTO VendorFuelSite (VendorFuelSiteID, FuelSite, FuelSiteDesc) VALUES (1, 'MAIN', 'Main fuel site');
