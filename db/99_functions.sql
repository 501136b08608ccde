-- The SQL functions the code's own inline statements call (advanced searches, mass updates, the
-- fuel road tax): the scalar ones as stored functions under the code's names, the table-valued
-- ones as procedures of the same name that (re)fill a temporary table of that name with the
-- columns the callers read (MariaDB has no table-valued functions: the provider bridge turns
-- "FROM schema.fx(args)" into "CALL schema.fx(args);" before the statement, which then reads the
-- temporary table). Loaded last, after the tables these read.

DELIMITER //

-- ---------------------------------------------------------------------------------------------
-- Scalar functions
-- ---------------------------------------------------------------------------------------------

-- What has been spent against a budget (AccountSearchInfoList's Expended): the budget's
-- expenditures, as accounting.BudgetSpentGet and the account row report it.
CREATE FUNCTION faster.fx_BudgetSpentGet(p_BudgetID INT) RETURNS DECIMAL(18,2)
READS SQL DATA
BEGIN
    RETURN (SELECT COALESCE(SUM(Amount), 0) FROM accounting.BudgetExpenditure WHERE BudgetID = p_BudgetID);
END //

-- A vendor's categories as one text (VendorSearchInfoList's VendorCategory), in the form the
-- vendor lists show them (vendor.vVendorRow): by name, comma-separated; null when it has none.
CREATE FUNCTION faster.fx_VendorCategories(p_VendorID INT) RETURNS VARCHAR(1000)
READS SQL DATA
BEGIN
    RETURN (SELECT GROUP_CONCAT(c.VendorCategory ORDER BY c.VendorCategory SEPARATOR ', ')
              FROM vendor.VendorCategory vc JOIN faster.TLVendorCategory c ON c.VendorCategoryID = vc.VendorCategoryID
             WHERE vc.VendorID = p_VendorID);
END //

-- The meter readings taken on a work order (WorkOrderSearchInfoList's MeterDesc), one
-- "<meter type>: <reading>" per meter, by meter type, comma-separated; null when none was taken.
-- (The text form is a guess: the code only shows it.)
CREATE FUNCTION faster.fx_MeterReading(p_DocumentID INT) RETURNS VARCHAR(1000)
READS SQL DATA
BEGIN
    RETURN (SELECT GROUP_CONCAT(CONCAT(mt.MeterDesc, ': ', t.Reading) ORDER BY mt.MeterDesc, t.MeterTransactionID SEPARATOR ', ')
              FROM maint.WorkOrderMeter wm
              JOIN asset.MeterTransaction t ON t.MeterTransactionID = wm.MeterTransactionID
              JOIN asset.Meter m ON m.MeterID = t.MeterID
              JOIN faster.TLMeterType mt ON mt.MeterTypeID = m.MeterTypeID
             WHERE wm.DocumentID = p_DocumentID);
END //

-- A stored UTC time in a time zone (PendingRepairSearchInfoList passes the user's TimeZoneID, a
-- faster.IXLATOTimeZone row). The zone's KeyName through CONVERT_TZ when the server's time zone
-- tables know it; else (tables not loaded) the zone's BaseUtcOffset, plus an hour in daylight
-- saving time for a zone that keeps it, by the US rule (second Sunday of March 2:00 to first
-- Sunday of November 2:00 local; the seeded zones that keep daylight saving are all US zones).
-- An unknown zone leaves the time as it is.
CREATE FUNCTION report.fx_ToLocalTime(p_DateTime DATETIME, p_TimeZone INT) RETURNS DATETIME
READS SQL DATA
BEGIN
    DECLARE v_Local DATETIME;
    DECLARE v_March DATE;
    DECLARE v_November DATE;
    SET v_Local = CONVERT_TZ(p_DateTime, '+00:00', (SELECT KeyName FROM faster.IXLATOTimeZone WHERE TimeZoneID = p_TimeZone));
    IF v_Local IS NULL AND p_DateTime IS NOT NULL THEN
        SET v_Local = DATE_ADD(p_DateTime, INTERVAL COALESCE((SELECT CAST(BaseUtcOffset * 60 AS SIGNED) FROM faster.IXLATOTimeZone
                                                                WHERE TimeZoneID = p_TimeZone), 0) MINUTE);
        IF (SELECT SupportsDaylightSaving FROM faster.IXLATOTimeZone WHERE TimeZoneID = p_TimeZone) THEN
            SET v_March = MAKEDATE(YEAR(v_Local), 1) + INTERVAL 2 MONTH;
            SET v_November = MAKEDATE(YEAR(v_Local), 1) + INTERVAL 10 MONTH;
            -- Compared in standard time, so the end (2:00 daylight) is 1:00.
            IF v_Local >= v_March + INTERVAL (8 - DAYOFWEEK(v_March)) % 7 + 7 DAY + INTERVAL 2 HOUR
               AND v_Local < v_November + INTERVAL (8 - DAYOFWEEK(v_November)) % 7 DAY + INTERVAL 1 HOUR THEN
                SET v_Local = v_Local + INTERVAL 1 HOUR;
            END IF;
        END IF;
    END IF;
    RETURN v_Local;
END //

-- ---------------------------------------------------------------------------------------------
-- Table-valued functions (a procedure filling the temporary table of the same name)
-- ---------------------------------------------------------------------------------------------

-- The items of a delimited list, one row each (column Value), trimmed of spaces as the T-SQL
-- callers compare them; empty items are left out. No list, no rows.
CREATE PROCEDURE faster.fx_Split_Inline(IN p_List LONGTEXT, IN p_Delimiter VARCHAR(255))
BEGIN
    DECLARE v_Rest LONGTEXT DEFAULT p_List;
    DECLARE v_Item LONGTEXT;
    DECLARE v_Pos INT;
    CREATE OR REPLACE TEMPORARY TABLE faster.fx_Split_Inline (Value VARCHAR(4000) NOT NULL);
    WHILE v_Rest IS NOT NULL DO
        SET v_Pos = CASE WHEN COALESCE(p_Delimiter, '') = '' THEN 0 ELSE LOCATE(p_Delimiter, v_Rest) END;
        SET v_Item = TRIM(CASE WHEN v_Pos = 0 THEN v_Rest ELSE LEFT(v_Rest, v_Pos - 1) END);
        IF v_Item <> '' THEN
            INSERT INTO faster.fx_Split_Inline (Value) VALUES (v_Item);
        END IF;
        SET v_Rest = CASE WHEN v_Pos = 0 THEN NULL ELSE SUBSTRING(v_Rest, v_Pos + CHAR_LENGTH(p_Delimiter)) END;
    END WHILE;
END //

-- The IDs of a comma-separated list, one row each (column ItemID, an integer as the callers'
-- code-table keys); empty items are left out. Kept apart from fx_Split_Inline, whose table one
-- statement may read at the same time.
CREATE PROCEDURE report.SplitItemString(IN p_List LONGTEXT)
BEGIN
    DECLARE v_Rest LONGTEXT DEFAULT p_List;
    DECLARE v_Item LONGTEXT;
    DECLARE v_Pos INT;
    CREATE OR REPLACE TEMPORARY TABLE report.SplitItemString (ItemID INT NOT NULL);
    WHILE v_Rest IS NOT NULL DO
        SET v_Pos = LOCATE(',', v_Rest);
        SET v_Item = TRIM(CASE WHEN v_Pos = 0 THEN v_Rest ELSE LEFT(v_Rest, v_Pos - 1) END);
        IF v_Item <> '' THEN
            INSERT INTO report.SplitItemString (ItemID) VALUES (CAST(v_Item AS SIGNED));
        END IF;
        SET v_Rest = CASE WHEN v_Pos = 0 THEN NULL ELSE SUBSTRING(v_Rest, v_Pos + 1) END;
    END WHILE;
END //

-- The road tax on a fuel purchase (column RoadTaxCost, FuelRoadTax.GetRoadTaxCost): the pump's
-- road tax in effect at the transaction date (inclusive period, not obsolete; the latest one
-- should periods ever overlap), per unit (type 1: quantity x value) or a percentage of the cost
-- (type 2: quantity x unit cost x value, the value a fraction as the fuel markup percentage is);
-- rounded to three decimals as fuel costs are. No row when no road tax applies.
CREATE PROCEDURE faster.fx_FuelRoadTax(IN p_Qty DECIMAL(18,5), IN p_CalculatedUnitCost DECIMAL(18,5),
    IN p_TransactionDate DATETIME, IN p_VendorFuelSitePumpID INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE faster.fx_FuelRoadTax (RoadTaxCost DECIMAL(18,3) NOT NULL);
    INSERT INTO faster.fx_FuelRoadTax (RoadTaxCost)
    SELECT ROUND(CASE r.FuelRoadTaxTypeID WHEN 2 THEN p_Qty * p_CalculatedUnitCost * r.FuelRoadTaxValue
                                          ELSE p_Qty * r.FuelRoadTaxValue END, 3)
      FROM inventory.FuelRoadTax r
     WHERE r.VendorFuelSitePumpID = p_VendorFuelSitePumpID AND r.IsObsolete = 0
       AND p_TransactionDate BETWEEN r.EffectiveStartDateTime AND r.EffectiveEndDateTime
     ORDER BY r.EffectiveStartDateTime DESC, r.FuelRoadTaxID DESC
     LIMIT 1;
END //

DELIMITER ;
