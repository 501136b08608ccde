/*
 * Loads read-only lists of fuel transaction search results through CSLA's data portal. There are
 * two search paths: a simple keyword search that runs one of two stored procedures, and a
 * multi-field search described by FuelSearchCriteria that runs a dynamically built SQL batch. The
 * static GetInfoList overloads check CanGetObject and hand a criteria object to DataPortal.Fetch,
 * which dispatches to the DataPortal_Fetch overload matching the criteria type. In the structured
 * path, GetSearchQuery assembles the batch text, using GetConditionalParameters for the shared
 * filters, while the fetch method binds only the parameters whose criteria fields are set. Both
 * paths expect a first result set holding a NumberOfRecord count, compared with a configured
 * maximum to set ExceedsMaxRecords, followed by the row set turned into FuelSearchInfo items.
 */
namespace FASTER.BusinessInfo.Fuel
{
    using System;

    using Csla;

    using System.Data;
    using System.Security;
    using System.Security.Principal;

    using FASTER.Application.Common;
    using FASTER.Application.Security;

    /// <summary>
    /// This is the FuelSearchInfoList object business object layer
    /// </summary>
    [Serializable]


    public class FuelSearchInfoList : ReadOnlyListBase<FuelSearchInfoList, FuelSearchInfo>
    {
        /// <summary>
        /// Set during fetch when the count returned by the database is greater than the configured
        /// search maximum; it keeps its previous value when the first result set has no row.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }

        #region Authorization Rules

        /// <summary>
        /// Private so instances come only from GetInfoList through the data portal.
        /// </summary>
        private FuelSearchInfoList() { /* require use of factory methods */ }

        /// <summary>
        /// Read access gate consulted by both factory methods before fetching; they throw
        /// SecurityException when it returns false.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so every caller passes the check.
            return true;
        }
        #endregion

        /// <summary>
        /// Get Fuel info lists based on search parameters
        /// </summary>
        /// <param name="searchString">The main basic search value</param>
        /// <param name="searchCriteria">The search criteria</param>
        /// <param name="exactMatchFlag">true if match exactly to the searchKeyword value
        /// or false if the field only contains the seachKeyword value.</param>
        /// <returns></returns>
        public static FuelSearchInfoList GetInfoList(string searchString, string searchCriteria, bool exactMatchFlag)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelSearchInfoList"));

            // Wraps the three values in the private BasicSearchCriteria so the data portal routes
            // the call to the stored-procedure fetch overload.
            return Csla.DataPortal.Fetch<FuelSearchInfoList>(new BasicSearchCriteria(searchString, searchCriteria, exactMatchFlag));
        }

        /// <summary>
        /// Get Fuel info lists based on search parameters
        /// </summary>
        /// <param name="fuelSearchCriteria">The FuelSearchCriteria object.</param>
        /// <returns></returns>
        public static FuelSearchInfoList GetInfoList(FuelSearchCriteria fuelSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelSearchInfoList"));

            // Passing FuelSearchCriteria directly selects the DataPortal_Fetch overload that
            // builds and runs a text query.
            return Csla.DataPortal.Fetch<FuelSearchInfoList>(fuelSearchCriteria);
        }


        /// <summary>
        /// Loads a FuelSearchInfoList collection.
        /// </summary>
        private void DataPortal_Fetch(BasicSearchCriteria criteria)
        {
            // Change notifications are suppressed and the read-only flag lifted so Add can
            // populate the list; both are restored once reading ends.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The configured maximum is read under the FuelTransactionSearchMax key; it is sent to
            // the procedure and is also the threshold for ExceedsMaxRecords.
            int maxFuelReadingPageLimit = FASTER.Application.Common.Function.GetSearchMaxCount(FASTER.Application.Common.SearchMaxLimitKeys.FuelTransactionSearchMax.ToString());

            // The connection manager and command are disposed by the using blocks when reading
            // ends.
            using (ZennotiaConnectionManager connectionManager =
            ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // GetStoredProcedure picks the exact or contains procedure from ExactMatchFlag.
                using (CommandWrapper commandWrapper =
                  connectionManager.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.ExactMatchFlag)))
                {
                    // The cast expects the CSLA user identity to be a ZENNOTIAIdentity, whose
                    // UserId is sent as @p_UserID.
                    ZENNOTIAIdentity identity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_UserID", identity.UserId));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_SearchString", criteria.SearchString));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_SearchCriteria", criteria.SearchCriteria));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_NumberOfRecordToDisplay", maxFuelReadingPageLimit));

                    // Timeout comes from PartIssueSearchTimeout, the same source the structured
                    // search uses.
                    commandWrapper.CommandTimeout = FASTER.Application.Common.Function.PartIssueSearchTimeout();
                    // Results are read through NullableDataReader, so column values are fetched by
                    // name.
                    using (NullableDataReader dataReader =
                       new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        // Result protocol: the first set has one row with NumberOfRecord and the
                        // second set has the data rows. If the first set is empty, no rows are
                        // loaded.
                        if (dataReader.Read())
                        {
                            // Example: with a maximum of 100, a NumberOfRecord of 101 sets the
                            // flag and exactly 100 does not.
                            ExceedsMaxRecords = (dataReader.GetInt32("NumberOfRecord") > maxFuelReadingPageLimit);
                            // NextResult moves to the data row set; if the batch returns only the
                            // count, the list stays empty.
                            if (dataReader.NextResult())
                            {
                                while (dataReader.Read())
                                {
                                    // Each row of the second result set is mapped by the
                                    // FuelSearchInfo constructor from the reader's current
                                    // position.
                                    Add(new FuelSearchInfo(dataReader));
                                }
                            }
                        }
                    }
                }

            }
            // Locks the list again so callers see it as read-only, then re-enables change events.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(FuelSearchCriteria fuelSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            int maxFuelReadingPageLimit = FASTER.Application.Common.Function.GetSearchMaxCount(FASTER.Application.Common.SearchMaxLimitKeys.FuelTransactionSearchMax.ToString());

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(
                    System.Data.CommandType.Text
                    , GetSearchQuery(fuelSearchCriteria, maxFuelReadingPageLimit)))
                {
                    // The cast throws InvalidCastException when the current identity is not a
                    // ZENNOTIAIdentity.
                    ZENNOTIAIdentity identity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    // UserId is bound only when the identity is not null; the query text always
                    // references @p_UserID in its final filter.
                    if (identity != null)
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_UserID", identity.UserId));
                    }
                    // An empty string or a zero ID means the field is not filtered on. These tests
                    // mirror the ones in GetConditionalParameters, which decide whether the
                    // matching clause is written. The two string fields are bound as non-Unicode
                    // AnsiString.
                    if (!string.IsNullOrEmpty(fuelSearchCriteria.AssetNumber))
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetNumber", System.Data.DbType.AnsiString, fuelSearchCriteria.AssetNumber));
                    if (!string.IsNullOrEmpty(fuelSearchCriteria.AssetOrganization))
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetOrganization", System.Data.DbType.AnsiString, fuelSearchCriteria.AssetOrganization));
                    if (fuelSearchCriteria.FuelSiteID != 0)
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_FuelSiteID", fuelSearchCriteria.FuelSiteID));
                    if (fuelSearchCriteria.FuelPumpID != 0)
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_FuelPumpID", fuelSearchCriteria.FuelPumpID));
                    if (fuelSearchCriteria.FuelID != 0)
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_FuelID", fuelSearchCriteria.FuelID));
                    // DateFrom is bound as given; the query compares TransactionDate against it
                    // with >=.
                    if (fuelSearchCriteria.DateFrom.HasValue)
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_DateFrom", fuelSearchCriteria.DateFrom.Value));
                    // DateTo is bound one day later. For a DateTo at midnight of day D, the "<=
                    // @p_DateTo" clause therefore reaches midnight at the start of D+1, covering
                    // all of day D.
                    if (fuelSearchCriteria.DateTo.HasValue)
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_DateTo", fuelSearchCriteria.DateTo.Value.AddDays(1)));

                    // Extra parameters are bound only when OtherValueText is non-empty. OtherType
                    // must equal one of the case labels, which are the same strings GetSearchQuery
                    // switches on; any other value binds nothing.
                    if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                    {
                        switch (fuelSearchCriteria.OtherType)
                        {
                            // OtherValueText holds a numeric id here. Text that fails to parse
                            // leaves 0, and then no parameter is added.
                            case "Fueler ID Type":
                                int fuelerIdTypeId = 0;
                                int.TryParse(fuelSearchCriteria.OtherValueText, out fuelerIdTypeId);
                                if (fuelerIdTypeId != 0)
                                {
                                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_DisbursementID", fuelerIdTypeId));

                                    // For id 2, an employee number is also bound; the query's
                                    // person lookup likewise uses DisbursementID = 2 to match
                                    // DisbursementDetail against employee numbers.
                                    if (fuelerIdTypeId == 2 && !string.IsNullOrEmpty(fuelSearchCriteria.EmployeeNumber))
                                    {
                                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_EmployeeNumber", fuelSearchCriteria.EmployeeNumber));
                                    }
                                }

                                break;
                            // The raw text is bound as-is; GetSearchQuery decides between equality
                            // and a LIKE contains match.
                            case "Fueler ID":
                                commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_DisbursementDetail", fuelSearchCriteria.OtherValueText));
                                break;
                            // The parsed meter type id is bound only when non-zero; GetSearchQuery
                            // applies it to #TempMeter after the main select.
                            case "Meter Type":
                                int meterId = 0;
                                int.TryParse(fuelSearchCriteria.OtherValueText, out meterId);

                                if (meterId != 0)
                                {
                                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_MeterTypeID", meterId));
                                }

                                break;
                            case "Transaction Number":
                                int transactionNumber = 0;
                                // Unlike the other numeric cases, the parsed value is bound even
                                // when parsing fails, so non-numeric text is sent as transaction
                                // number 0.
                                int.TryParse(fuelSearchCriteria.OtherValueText, out transactionNumber);
                                commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_TransactionNumber", transactionNumber));
                                break;
                            case "Fleet Number":
                                commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_FleetNumber", fuelSearchCriteria.OtherValueText));
                                break;
                            // Vendor Asset Number is bound as @p_FuelNumber, which GetSearchQuery
                            // compares with Asset.FuelNumber.
                            case "Vendor Asset Number":
                                commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_FuelNumber", fuelSearchCriteria.OtherValueText));
                                break;
                        }
                    }

                    // Logs the full SQL text; criteria values appear in it only as @p_
                    // placeholders.
                    FASTER.Application.Common.Logger.Info(commandWrapper.CommandText.ToString());
                    // Same two-result-set reading as the stored-procedure path; the batch emits
                    // SELECT @@ROWCOUNT AS NumberOfRecord before the row set.
                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        if (dataReader.Read())
                        {
                            ExceedsMaxRecords = (dataReader.GetInt32("NumberOfRecord") > maxFuelReadingPageLimit);
                            if (dataReader.NextResult())
                            {
                                while (dataReader.Read())
                                {
                                    Add(new FuelSearchInfo(dataReader));
                                }
                            }
                        }
                    }
                }
            }
            // Restores read-only state and change events after loading, as in the other fetch.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Maps ExactMatchFlag to one of two stored procedure names; false selects the contains
        /// variant.
        /// </summary>
        private string GetStoredProcedure(bool exactMatchFlag)
        {
            if (exactMatchFlag == true)
                return "faster.FuelSearchExactGetAll";
            return "faster.FuelSearchContainsGetAll";

        }

        /// <summary>
        /// Builds one T-SQL batch. It fills temp tables for person names and matching fuel
        /// transactions, applies meter filtering, returns a count result set, returns a final
        /// capped row set with concatenated meter readings and names, and then drops every temp
        /// table. Filter clauses come from GetConditionalParameters plus the branch for OtherType,
        /// and numberOfRecordToDisplay controls the row caps.
        /// </summary>
        private string GetSearchQuery(FuelSearchCriteria fuelSearchCriteria, int numberOfRecordToDisplay)
        {
            // Set only in the "Meter Type" branch. It adds the meter type filter after #TempMeter
            // is built, because meter types are not joined into #TempFuel.
            bool isMeterExists = false;
            // The opening statements collect persons whose EmployeeNumber or VendorEmployeeNumber
            // equals the transaction's DisbursementDetail for DisbursementID 2. #FuelPersonDetails
            // then keeps only transactions that matched exactly one person, so transactions
            // matching several people get empty names in the final select.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder
                         (@" SELECT Inventory.FuelTransaction.TransactionID,PersonID,
                                                                ISNULL(FirstName,'') AS FirstName,
                                                                ISNULL(LastName,'') AS LastName INTO #PersonDetails
                                                        FROM Inventory.FuelTransaction
                                                        INNER JOIN faster.Person ON (DisbursementDetail = EmployeeNumber
                                                        OR DisbursementDetail = VendorEmployeeNumber)
                                                        WHERE DisbursementID = 2
	                                                        AND ISNULL(DisbursementDetail, '') <> ''

                                                        SELECT PD.TransactionID
	                                                        ,ISNULL(FirstName, '') AS FirstName
	                                                        ,ISNULL(LastName, '') AS LastName
                                                        INTO #FuelPersonDetails
                                                        FROM #PersonDetails PD
                                                        INNER JOIN (
	                                                        SELECT TransactionID
	                                                        FROM #PersonDetails
	                                                        GROUP BY TransactionID
	                                                        HAVING COUNT(PersonID) = 1
	                                                        ) AS FT ON PD.TransactionID = FT.TransactionID");

            // SET ROWCOUNT is placed after the person statements, so it caps only the statements
            // that follow. Example: a maximum of 100 gives SET ROWCOUNT 110, so #TempFuelSearch
            // can hold up to 110 rows. @@ROWCOUNT can then exceed 100 and set ExceedsMaxRecords,
            // while the final TOP(100) still returns at most 100 rows.
            stringBuilder.Append(string.Format(" SET ROWCOUNT {0} ", numberOfRecordToDisplay + 10));// Fetch more row to avoid the concat duplication by 10 from Max numer

            // Selects the fuel transaction columns into #TempFuel, with inner joins to asset,
            // site, pump and fuel and outer joins for markup data and the organization link.
            // Filter text is appended directly after this statement, so it must end with the join
            // list.
            stringBuilder.Append(@" SELECT DISTINCT [Inventory].[FuelTransaction].[TransactionID], [Inventory].[FuelTransaction].[TransactionNumber], 
                        [Asset].[Asset].[AssetNumber], [Inventory].[FuelTransaction].[TransactionDate], [faster].[TLFuel].[FuelDesc],
                        [Inventory].[FuelTransaction].[Qty], [Inventory].[FuelTransaction].[CalculatedUnitCost], 
                        [Inventory].[FuelTransaction].[Markup],[Vendor].[VendorFuelSite].[FuelSiteDesc], 
                        [Vendor].[VendorFuelPump].[FuelPumpDesc],[Inventory].[FuelTransaction].[ApplyMarkup],
                        [faster].[IXLATOFuelMarkupType].[FuelMarkupTypeDesc],[faster].[IXLATOFuelMarkupValue].[FuelMarkupValueDesc],
                        [Inventory].[FuelTransaction].[DisbursementDetail] INTO #TempFuel FROM [Inventory].[FuelTransaction] 
                        INNER JOIN Asset.Asset ON Inventory.FuelTransaction.AssetID = Asset.Asset.AssetID 
                        INNER JOIN Vendor.VendorFuelSitePump ON Inventory.FuelTransaction.VendorFuelSitePumpID=Vendor.VendorFuelSitePump.VendorFuelSitePumpID 
                        INNER JOIN Vendor.VendorFuel ON Vendor.VendorFuelSitePump.VendorFuelID=Vendor.VendorFuel.VendorFuelID 
                        INNER JOIN faster.TLFuel ON Inventory.FuelTransaction.FuelID=faster.TLFuel.FuelID 
                        INNER JOIN Vendor.VendorFuelSite ON Vendor.VendorFuelSitePump.VendorFuelSiteID=Vendor.VendorFuelSite.VendorFuelSiteID 
                        INNER JOIN Vendor.VendorFuelPump ON Vendor.VendorFuelSitePump.VendorFuelPumpID=Vendor.VendorFuelPump.VendorFuelPumpID 
                        LEFT OUTER JOIN Inventory.FuelMarkup ON Inventory.FuelMarkup.FuelMarkupID = Inventory.FuelTransaction.FuelMarkupID 
                        LEFT OUTER JOIN faster.IXLATOFuelMarkupType ON faster.IXLATOFuelMarkupType.FuelMarkupTypeID = Inventory.FuelMarkup.FuelMarkupTypeID 
                        LEFT OUTER JOIN faster.IXLATOFuelMarkupValue ON faster.IXLATOFuelMarkupValue.FuelMarkupValueID = Inventory.FuelMarkup.FuelMarkupValueID 
                        LEFT OUTER JOIN Security.UserOrganization ON Security.UserOrganization.Organization = Asset.Asset.AssetOrganization ");

            string strWhereClause = string.Empty;
            // Each branch first appends the shared filters. If they produced text, which then
            // starts with WHERE, the branch's own condition is joined with AND; otherwise the
            // branch opens the WHERE itself. Branch conditions are written only when
            // OtherValueText is non-empty.
            switch (fuelSearchCriteria.OtherType)
            {
                // Filters on DisbursementID. The employee-number condition follows with AND, as
                // equality in exact mode or a '%' contains LIKE otherwise.
                case "Fueler ID Type":
                    string strConditionalParameter = string.Empty;
                    strConditionalParameter = GetConditionalParameters(fuelSearchCriteria);
                    if (!string.IsNullOrEmpty(strConditionalParameter))
                    {
                        stringBuilder.Append(strConditionalParameter);
                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[DisbursementID] = @p_DisbursementID) ");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[DisbursementID] = @p_DisbursementID) ");
                    }
                    if (!string.IsNullOrEmpty(fuelSearchCriteria.EmployeeNumber) && fuelSearchCriteria.ExactMatchFlag)
                    {
                        stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[DisbursementDetail] = @p_EmployeeNumber) ");
                    }
                    else if (!string.IsNullOrEmpty(fuelSearchCriteria.EmployeeNumber) && !fuelSearchCriteria.ExactMatchFlag)
                    {
                        stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[DisbursementDetail] LIKE '%'+ @p_EmployeeNumber +'%') ");
                    }
                    break;
                // Compares DisbursementDetail with the bound text, as equality or a '%' contains
                // pattern depending on ExactMatchFlag.
                case "Fueler ID":
                    strConditionalParameter = GetConditionalParameters(fuelSearchCriteria);
                    if (!string.IsNullOrEmpty(strConditionalParameter))
                    {
                        stringBuilder.Append(strConditionalParameter);
                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            if (fuelSearchCriteria.ExactMatchFlag)
                            {
                                stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[DisbursementDetail] = @p_DisbursementDetail) ");
                            }
                            else
                            {
                                stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[DisbursementDetail] LIKE '%'+ @p_DisbursementDetail + '%') ");
                            }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            if (fuelSearchCriteria.ExactMatchFlag)
                            {
                                stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[DisbursementDetail] = @p_DisbursementDetail) ");
                            }
                            else
                            {
                                stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[DisbursementDetail] LIKE '%'+ @p_DisbursementDetail + '%') ");
                            }
                    }
                    break;
                // Only the shared filters are written here; the meter-type condition is deferred
                // to the statement that fills #TempFuelSearch.
                case "Meter Type":
                    strConditionalParameter = GetConditionalParameters(fuelSearchCriteria);
                    isMeterExists = true;
                    if (!string.IsNullOrEmpty(strConditionalParameter))
                    {
                        stringBuilder.Append(strConditionalParameter);
                    }
                    break;
                case "Transaction Number":
                    strConditionalParameter = GetConditionalParameters(fuelSearchCriteria);
                    if (!string.IsNullOrEmpty(strConditionalParameter))
                    {
                        stringBuilder.Append(strConditionalParameter);
                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            if (fuelSearchCriteria.ExactMatchFlag)
                            {
                                stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[TransactionNumber] = @p_TransactionNumber) ");
                            }
                            else
                            {
                                // The integer parameter is cast to varchar so LIKE can match
                                // digits inside the number; for example, 45 matches 1452.
                                stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[TransactionNumber] LIKE '%'+ cast(@p_TransactionNumber as varchar) + '%') ");
                            }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            if (fuelSearchCriteria.ExactMatchFlag)
                            {
                                stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[TransactionNumber] = @p_TransactionNumber) ");
                            }
                            else
                            {
                                stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[TransactionNumber] LIKE '%' + cast(@p_TransactionNumber as varchar) + '%') ");
                            }
                    }
                    break;
                // The fleet number and vendor asset number (FuelNumber) branches follow the same
                // equality-or-LIKE pattern on Asset columns, casting the parameter to varchar for
                // LIKE.
                case "Fleet Number":
                    strConditionalParameter = GetConditionalParameters(fuelSearchCriteria);
                    if (!string.IsNullOrEmpty(strConditionalParameter))
                    {
                        stringBuilder.Append(strConditionalParameter);

                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            if (fuelSearchCriteria.ExactMatchFlag)
                            {
                                stringBuilder.Append(" AND ([Asset].[Asset].[FleetNumber] = @p_FleetNumber) ");
                            }
                            else
                            {
                                stringBuilder.Append(" AND ([Asset].[Asset].[FleetNumber] LIKE '%'+ cast(@p_FleetNumber as varchar) + '%') ");
                            }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            if (fuelSearchCriteria.ExactMatchFlag)
                            {
                                stringBuilder.Append(" WHERE ([Asset].[Asset].[FleetNumber] = @p_FleetNumber) ");
                            }
                            else
                            {
                                stringBuilder.Append(" WHERE ([Asset].[Asset].[FleetNumber] LIKE '%' + cast(@p_FleetNumber as varchar) + '%') ");
                            }
                    }
                    break;
                case "Vendor Asset Number":
                    strConditionalParameter = GetConditionalParameters(fuelSearchCriteria);
                    if (!string.IsNullOrEmpty(strConditionalParameter))
                    {
                        stringBuilder.Append(strConditionalParameter);

                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            if (fuelSearchCriteria.ExactMatchFlag)
                            {
                                stringBuilder.Append(" AND ([Asset].[Asset].[FuelNumber] = @p_FuelNumber) ");
                            }
                            else
                            {
                                stringBuilder.Append(" AND ([Asset].[Asset].[FuelNumber] LIKE '%'+ cast(@p_FuelNumber as varchar) + '%') ");
                            }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                            if (fuelSearchCriteria.ExactMatchFlag)
                            {
                                stringBuilder.Append(" WHERE ([Asset].[Asset].[FuelNumber] = @p_FuelNumber) ");
                            }
                            else
                            {
                                stringBuilder.Append(" WHERE ([Asset].[Asset].[FuelNumber] LIKE '%' + cast(@p_FuelNumber as varchar) + '%') ");
                            }
                    }
                    break;
                // An empty or unmatched OtherType applies only the shared filters.
                default:
                    stringBuilder.Append(GetConditionalParameters(fuelSearchCriteria));
                    break;
            }
            // Appends the user-organization condition and the exclusions for template and incoming
            // assets after all other filters; these reference @p_UserID.
            if (stringBuilder.ToString().Contains("WHERE"))
            {
                stringBuilder.Append(" AND (Security.UserOrganization.UserID = @p_UserID) AND ([Asset].[Asset].[IsTemplate] != 1) AND ([Asset].[Asset].[IsIncomingAsset] != 1)");
            }
            else
            {
                stringBuilder.Append(" WHERE (Security.UserOrganization.UserID = @p_UserID) AND ([Asset].[Asset].[IsTemplate] != 1) AND ([Asset].[Asset].[IsIncomingAsset] != 1)");
            }

            // #TempMeter outer-joins each #TempFuel transaction to its meter readings and types,
            // giving one row per reading, or a single row of nulls when a transaction has none.
            stringBuilder.Append(@" SELECT #TempFuel.[TransactionID], [Asset].[MeterTransaction].[Reading],[Faster].[TLMeterType].[MeterDesc],[Asset].[Meter].[MeterTypeID] INTO #TempMeter FROM #TempFuel LEFT OUTER JOIN Inventory.FuelMeter ON #TempFuel.TransactionID=Inventory.FuelMeter.TransactionID LEFT OUTER JOIN Asset.MeterTransaction ON Inventory.FuelMeter.MeterTransactionID=Asset.MeterTransaction.MeterTransactionID LEFT OUTER JOIN Asset.Meter ON Asset.MeterTransaction.MeterID=Asset.Meter.MeterID LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID=faster.TLMeterType.MeterTypeID");

            // DISTINCT collapses the per-reading rows back to one row per #TempFuel row; the meter
            // join matters only when the WHERE below filters by meter type.
            stringBuilder.Append(@" SELECT DISTINCT #TempFuel.* INTO #TempFuelSearch FROM #TempFuel LEFT OUTER JOIN #TempMeter ON #TempFuel.TransactionID = #TempMeter.TransactionID");

            // The meter type filter is added only for the "Meter Type" choice with a non-empty
            // value, and it compares against @p_MeterTypeID.
            if (isMeterExists && !string.IsNullOrEmpty(fuelSearchCriteria.OtherValueText))
                stringBuilder.Append(" WHERE (#TempMeter.MeterTypeID = @p_MeterTypeID)");

            stringBuilder.Append(" ORDER BY TransactionDate DESC");

            // @@ROWCOUNT is read right after the #TempFuelSearch insert, so it reports that
            // statement's row count. The next SELECT returns the top numberOfRecordToDisplay rows,
            // newest first, with names from #FuelPersonDetails. Meter readings are concatenated by
            // FOR XML PATH, and STUFF removes the first character: readings 10 of type B and 5 of
            // type A give ", 10 B, 5 A", which becomes " 10 B, 5 A". The batch then drops all five
            // temp tables.
            stringBuilder.Append(string.Format(@"
                                  SELECT @@ROWCOUNT AS NumberOfRecord;

                                    SELECT DISTINCT TOP({0})
                                            #TempFuelSearch.*,
                                            STUFF(
											(SELECT  ', ' + CONVERT(VARCHAR, Asset.MeterTransaction.Reading) + ' ' + [Faster].[TLMeterType].[MeterDesc]
											FROM Inventory.FuelMeter
											LEFT OUTER JOIN Asset.MeterTransaction ON Inventory.FuelMeter.MeterTransactionID = Asset.MeterTransaction.MeterTransactionID
											LEFT OUTER JOIN Asset.Meter ON Asset.MeterTransaction.MeterID = Asset.Meter.MeterID
											LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID = faster.TLMeterType.MeterTypeID
											WHERE  Inventory.FuelMeter.TransactionID = #TempFuelSearch.TransactionID
											ORDER BY Inventory.FuelMeter.TransactionID, 
                                                    Faster.TLMeterType.MeterDesc DESC
											FOR XML PATH('')),1,1,'')
									AS MeterDesc,
                                        ISNULL(FirstName,'') AS FirstName,
                                        ISNULL(LastName,'') AS LastName 
                                    FROM    #TempFuelSearch    
                                            LEFT JOIN  #FuelPersonDetails ON #TempFuelSearch.TransactionID =  #FuelPersonDetails.TransactionID
                                    ORDER BY TransactionDate DESC    
                                    
                                    DROP Table #TempFuel; DROP Table #TempMeter; DROP TABLE #TempFuelSearch; DROP TABLE #PersonDetails; DROP TABLE #FuelPersonDetails;", numberOfRecordToDisplay));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds the shared filter text for asset number, organization, site, pump, fuel and
        /// dates. It returns an empty string when no field is set; otherwise the text begins with "
        /// WHERE" and joins later conditions with AND.
        /// </summary>
        private string GetConditionalParameters(FuelSearchCriteria fuelSearchCriteria)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            // True while no WHERE has been written yet; the first condition appended sets it false
            // so the rest use AND.
            bool isParameterAdded = true;

            // Asset number is the only shared field that honours ExactMatchFlag; the other shared
            // fields compare by equality.
            if (!string.IsNullOrEmpty(fuelSearchCriteria.AssetNumber))
            {
                if (fuelSearchCriteria.ExactMatchFlag)
                {
                    stringBuilder.Append(" WHERE ([Asset].[Asset].[AssetNumber] = @p_AssetNumber) ");
                }
                else
                {
                    stringBuilder.Append(" WHERE ([Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%') ");
                }
                isParameterAdded = false;
            }
            // Organization, site, pump and fuel each follow the same pattern: open the WHERE if
            // none exists yet, else add an AND condition.
            if (!string.IsNullOrEmpty(fuelSearchCriteria.AssetOrganization))
            {
                if (isParameterAdded)
                {
                    stringBuilder.Append(" WHERE ([Asset].[Asset].[AssetOrganization] = @p_AssetOrganization) ");
                    isParameterAdded = false;
                }
                else
                    stringBuilder.Append(" AND ([Asset].[Asset].[AssetOrganization] = @p_AssetOrganization) ");
            }
            if (fuelSearchCriteria.FuelSiteID != 0)
            {
                if (isParameterAdded)
                {
                    stringBuilder.Append(" WHERE ([Vendor].[VendorFuelSite].[VendorFuelSiteID] = @p_FuelSiteID) ");
                    isParameterAdded = false;
                }
                else
                    stringBuilder.Append(" AND ([Vendor].[VendorFuelSite].[VendorFuelSiteID] = @p_FuelSiteID) ");
            }
            if (fuelSearchCriteria.FuelPumpID != 0)
            {
                if (isParameterAdded)
                {
                    stringBuilder.Append(" WHERE ([Vendor].[VendorFuelPump].[VendorFuelPumpID] = @p_FuelPumpID) ");
                    isParameterAdded = false;
                }
                else
                    stringBuilder.Append(" AND ([Vendor].[VendorFuelPump].[VendorFuelPumpID] = @p_FuelPumpID) ");
            }
            if (fuelSearchCriteria.FuelID != 0)
            {
                if (isParameterAdded)
                {
                    stringBuilder.Append(" WHERE ([faster].[TLFuel].[FuelID] = @p_FuelID) ");
                    isParameterAdded = false;
                }
                else
                    stringBuilder.Append(" AND ([faster].[TLFuel].[FuelID] = @p_FuelID) ");
            }
            // Dates are handled in three cases: both set, only one set, or neither. When both fall
            // on the same calendar day, compared via ToShortDateString, the upper bound becomes
            // DATEADD(d,1,@p_DateFrom) instead of @p_DateTo.
            if (fuelSearchCriteria.DateFrom != null || fuelSearchCriteria.DateTo != null)
            {
                if (fuelSearchCriteria.DateFrom != null && fuelSearchCriteria.DateTo != null)
                {
                    if (isParameterAdded)
                    {
                        // Example: with DateFrom and DateTo both on day D, the range runs from
                        // @p_DateFrom to one day after it.
                        if (fuelSearchCriteria.DateFrom.Value.ToShortDateString() == fuelSearchCriteria.DateTo.Value.ToShortDateString())
                        {
                            stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[TransactionDate] >= @p_DateFrom) AND ([Inventory].[FuelTransaction].[TransactionDate] <= DATEADD(d,1,@p_DateFrom)) ");
                        }
                        else
                        {
                            stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[TransactionDate] >= @p_DateFrom) AND ([Inventory].[FuelTransaction].[TransactionDate] <= @p_DateTo) ");
                        }
                        isParameterAdded = false;
                    }
                    else
                    {
                        if (fuelSearchCriteria.DateFrom.Value.ToShortDateString() == fuelSearchCriteria.DateTo.Value.ToShortDateString())
                        {
                            stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[TransactionDate] >= @p_DateFrom) AND ([Inventory].[FuelTransaction].[TransactionDate] <= DATEADD(d,1,@p_DateFrom)) ");
                        }
                        else
                        {
                            stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[TransactionDate] >= @p_DateFrom) AND ([Inventory].[FuelTransaction].[TransactionDate] <= @p_DateTo) ");
                        }
                    }
                }
                else
                {
                    // Only one of the two dates is set in this branch, so exactly one condition is
                    // written.
                    if (isParameterAdded)
                    {
                        if (fuelSearchCriteria.DateFrom != null)
                            stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[TransactionDate] >= @p_DateFrom) ");
                        if (fuelSearchCriteria.DateTo != null)
                            stringBuilder.Append(" WHERE ([Inventory].[FuelTransaction].[TransactionDate] <= @p_DateTo) ");
                        isParameterAdded = false;
                    }
                    else
                    {
                        if (fuelSearchCriteria.DateFrom != null)
                            stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[TransactionDate] >= @p_DateFrom) ");
                        if (fuelSearchCriteria.DateTo != null)
                            stringBuilder.Append(" AND ([Inventory].[FuelTransaction].[TransactionDate] <= @p_DateTo) ");

                    }
                }
            }
            // The caller appends this text immediately after the join list of the #TempFuel
            // select.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Criteria for the stored-procedure search. It is Serializable so the data portal can
        /// carry it, and its type selects the first DataPortal_Fetch overload.
        /// </summary>
        [Serializable]
        private class BasicSearchCriteria
        {
            #region fields
            private readonly string _searchString = string.Empty;
            #endregion
            #region fields
            private readonly bool _exactMatchFlag;
            private readonly string _searchCriteria = string.Empty;
            #endregion
            #region properties
            public string SearchString
            {
                get { return _searchString; }
            }
            public string SearchCriteria
            {
                get { return _searchCriteria; }
            }
            public bool ExactMatchFlag
            {
                get { return _exactMatchFlag; }
            }
            #endregion
            #region constructor
            /// <summary>
            /// Values are stored as given; null strings are not replaced by the empty defaults.
            /// </summary>
            public BasicSearchCriteria(string searchString, string searchCriteria, bool exactMatchFlag)
            {
                _searchString = searchString;
                _exactMatchFlag = exactMatchFlag;
                _searchCriteria = searchCriteria;
            }
            #endregion

        }
    }

    #region FuelSearchCriteria
    /// <summary>
    /// Search criteria for the FuelSearchInfoList
    /// </summary>
    [Serializable]
    public class FuelSearchCriteria
    {

        #region private members
        /// <summary>
        /// The defaults mean no filtering: empty strings, zero IDs, null dates and ExactMatchFlag
        /// false.
        /// </summary>
        private string _assetNumber = string.Empty;
        private bool _exactMatchFlag = false;
        private string _assetOrganization = string.Empty;
        private int _fuelSiteID = 0;
        private int _fuelPumpID = 0;
        private int _fuelID = 0;
        private DateTime? _dateFrom = null;
        private DateTime? _dateTo = null;
        /// <summary>
        /// OtherType selects the extra filter and must equal one of the case labels used in the
        /// fetch and in GetSearchQuery. OtherValueText carries the value, parsed as an integer for
        /// the ID-type, meter-type and transaction-number choices.
        /// </summary>
        private string _otherType = string.Empty;
        private string _otherValueText = string.Empty;
        /// <summary>
        /// Read only for the "Fueler ID Type" choice, where it filters DisbursementDetail.
        /// </summary>
        private string _employeeNumber = string.Empty;
        #endregion
        #region public properties
        public string AssetNumber
        {
            get { return _assetNumber; }
            set { _assetNumber = value; }
        }
        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
            set { _exactMatchFlag = value; }
        }
        public string AssetOrganization
        {
            get { return _assetOrganization; }
            set { _assetOrganization = value; }
        }
        public int FuelSiteID
        {
            get { return _fuelSiteID; }
            set { _fuelSiteID = value; }
        }
        public int FuelPumpID
        {
            get { return _fuelPumpID; }
            set { _fuelPumpID = value; }
        }
        public int FuelID
        {
            get { return _fuelID; }
            set { _fuelID = value; }
        }
        public DateTime? DateFrom
        {
            get { return _dateFrom; }
            set { _dateFrom = value; }
        }
        public DateTime? DateTo
        {
            get { return _dateTo; }
            set { _dateTo = value; }
        }
        public string OtherType
        {
            get { return _otherType; }
            set { _otherType = value; }
        }
        public string OtherValueText
        {
            get { return _otherValueText; }
            set { _otherValueText = value; }
        }
        public string EmployeeNumber
        {
            get { return _employeeNumber; }
            set { _employeeNumber = value; }
        }
        #endregion
        #region constructors
        /// <summary>
        /// With the parameterless constructor, fields are set through the properties, and the date
        /// setters store values unconverted.
        /// </summary>
        public FuelSearchCriteria()
        { }
        public FuelSearchCriteria(string assetNumber, bool exactMatchFlag, string assetOrganization, int fuelSiteID, int fuelPumpID, int fuelID, DateTime? dateFrom, DateTime? dateTo, string otherType, string otherValueText, string employeeNumber)
        {
            _assetNumber = assetNumber;
            _exactMatchFlag = exactMatchFlag;
            _assetOrganization = assetOrganization;
            _fuelSiteID = fuelSiteID;
            _fuelPumpID = fuelPumpID;
            _fuelID = fuelID;
            // The full constructor passes both dates through Function.ToUtc, whereas the DateFrom
            // and DateTo setters store values unchanged.
            _dateFrom = Function.ToUtc(dateFrom);
            _dateTo = Function.ToUtc(dateTo);
            _otherType = otherType;
            _otherValueText = otherValueText;
            _employeeNumber = employeeNumber;
        }
        #endregion
    }
    #endregion
}
