/*
 * Runs part searches against the inventory database and keeps the matches as a read-only CSLA list
 * of PartSearchInfo items. Each GetInfoList overload wraps its input in a criteria object and
 * calls DataPortal.Fetch, which picks the DataPortal_Fetch overload whose parameter type matches
 * that object. The simple search calls one of two stored procedures. The full and barcode searches
 * build one SQL batch: a SELECT INTO a temp table, a WHERE clause made from whichever criteria are
 * set, then two SELECTs that return a row count and the capped rows. A costing-method setting,
 * read through a nested command, decides which transaction's unit cost each row shows.
 */
using Csla;
using System;

using System.Data;
using FASTER.Application.Common;
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// PartSearchInfoList (read only list).<br/>
    /// Read-only collection of <see cref="PartSearchInfo"/> items returned by part searches.
    /// </summary>
    [Serializable]
    public class PartSearchInfoList : ReadOnlyListBase<PartSearchInfoList, PartSearchInfo>

    {
        #region Business Methods
        /// <summary>
        /// To be use to determine if we reached the maximum records the application can display.
        /// </summary>

        public bool ExceedsMaxRecords { get; set; }

        #endregion
        #region Factory Methods
        /// <summary>
        /// Because the constructor is private, outside code cannot create an empty list. Instances
        /// come back already filled from DataPortal.Fetch, which creates the object itself and then
        /// calls the matching DataPortal_Fetch overload on it.
        /// </summary>
        private PartSearchInfoList()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Determines whether the list may be fetched.
        /// </summary>
        /// <returns>Always true.</returns>
        public static bool CanGetObject()
        {
            // All three GetInfoList overloads call this before they touch the data portal. A false
            // result would make them throw SecurityException instead of fetching.
            return true;
        }

        /// <summary>
        /// Factory method.
        /// </summary>
        /// <returns>Returns a <see cref="PartSearchInfo"/> collection.</returns>
        public static PartSearchInfoList GetInfoList(string searchString, bool exactMatchFlag)
        {
            // The permission check comes first, so no criteria object is built and no connection
            // is opened when viewing is refused. The exception text is the ObjectViewNotAllowed
            // resource format filled in with this list's type name.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartSearchInfoList"));
            // This packs the text and the exact/contains choice into the private criteria type.
            // Because of that type, the data portal routes the call to
            // DataPortal_Fetch(BasicSearchCriteria), which runs stored procedures instead of built
            // SQL text.
            BasicSearchCriteria criteria = new BasicSearchCriteria(searchString, exactMatchFlag);
            // Returns a new list filled by the stored-procedure fetch. That fetch does not set
            // ExceedsMaxRecords, so the flag keeps its default of false on this path.
            return DataPortal.Fetch<PartSearchInfoList>(criteria);
        }
        /// <summary>
        /// Factory method.
        /// </summary>
        /// <returns>Returns a <see cref="PartSearchInfo"/> collection on Part Search criteria passed</returns>
        public static PartSearchInfoList GetInfoList(PartSearchCriteria partSearchCriteria)
        {
            // Same permission guard as the other overloads. It runs before the criteria reach the
            // data portal.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartSearchInfoList"));
            // Passing a PartSearchCriteria routes to the overload that builds SQL with
            // GetSearchQuery. That path binds only the parameters the SQL text uses, and it sets
            // ExceedsMaxRecords from the row count the batch returns.
            return DataPortal.Fetch<PartSearchInfoList>(partSearchCriteria);
        }


        /// <summary>
        /// Factory method.
        /// </summary>
        /// <returns>Returns a <see cref="PartSearchInfo"/> collection on bar code Part Search criteria passed</returns>
        public static PartSearchInfoList GetInfoList(BarcodePartSearchCriteria barcodePartSearchCriteria)
        {
            // Same permission guard as the other overloads, checked before any barcode query is
            // built.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartSearchInfoList"));
            // Passing a BarcodePartSearchCriteria routes to the barcode fetch. That fetch builds
            // range filters over storeroom, category, bin location, part type and part number, and
            // also sets ExceedsMaxRecords.
            return DataPortal.Fetch<PartSearchInfoList>(barcodePartSearchCriteria);
        }
        /// <summary>
        /// Criteria structure to pass parameters 
        /// </summary>
        [Serializable()]
        private class BasicSearchCriteria
        {
            private readonly string _searchString = string.Empty;
            public string SearchString { get { return _searchString; } }

            /// <summary>
            /// Read by GetStoredProcedure to choose between the exact-match and the contains stored
            /// procedure.
            /// </summary>
            private readonly bool _exactMatchFlag;
            public bool ExactMatchFlag { get { return _exactMatchFlag; } }

            /// <summary>
            /// Both values are fixed at construction and exposed only through getters. A criteria
            /// object therefore cannot change between the factory call and the fetch.
            /// </summary>
            public BasicSearchCriteria(string searchString, bool exactMatchFlag)
            {
                _searchString = searchString;
                _exactMatchFlag = exactMatchFlag;
            }
        }

        /// <summary>
        /// Simple search: runs the exact or contains stored procedure and adds one PartSearchInfo
        /// per returned row. Unlike the two text-query fetches, it applies no row cap and never
        /// touches ExceedsMaxRecords.
        /// </summary>
        private void DataPortal_Fetch(BasicSearchCriteria criteria)
        {
            // CSLA refuses Add on a read-only list, so the lock is lifted while loading.
            // List-change notifications are also turned off, so bound listeners do not get one
            // event per added row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // Each fetch opens its own connection from the multi-tenant manager. The using blocks
            // dispose the connection, command and reader when loading ends.
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The procedure name comes from GetStoredProcedure, so only the exact-match flag
                // decides which procedure runs; the search text is passed unchanged either way.
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.ExactMatchFlag)))
                {
                    // The procedure gets three inputs: the current user's ID, the costing method
                    // as an integer, and the search text. The parameter names here have to match
                    // the procedure's declared parameters.
                    command.Parameters.Add(connection.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // GeCostingMethod runs a separate data-portal command, with its own
                    // connection, to read the setting as a string. Convert.ToInt32 then throws
                    // FormatException if that string is not an integer, and the fetch stops before
                    // the procedure runs.
                    command.Parameters.Add(connection.CreateParameter("@p_CostingMethodType", Convert.ToInt32(GeCostingMethod(ApplicationSetting.CostingMethodType))));
                    command.Parameters.Add(connection.CreateParameter("@p_PartNumber", criteria.SearchString));
                    // Reads every row of the first result set and adds the items in the order the
                    // procedure returns them.
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                        while (dataReader.Read())
                        {
                            // The false second argument is shared with the full search. The
                            // barcode fetch passes true instead.
                            PartSearchInfo partSearchInfo = new PartSearchInfo(dataReader, false);
                            this.Add(partSearchInfo);
                        }
                }
            }
            // The list is relocked, and notifications are turned back on, only after the reader is
            // drained. Callers therefore receive a complete list that they cannot add to.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Full search. It builds SQL text from the criteria, binds exactly the parameters that
        /// text names, then reads a one-row count result set followed by the capped part rows.
        /// </summary>
        private void DataPortal_Fetch(PartSearchCriteria partSearchCriteria)
        {
            // Same unlock pattern as the stored-procedure fetch. It is reversed at the end of the
            // method once all rows have been added.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The display cap is read from configuration under the part-search key. The SQL loads
            // up to this cap plus 10 rows into its temp table so that the count can show whether
            // there were more matches than the cap.
            int maxNumberOfRecords = Function.GetSearchMaxCount(SearchMaxLimitKeys.SearchForPart.ToString());
            PartSearchInfo partSearchInfo = null;
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The command text depends on the costing method, the criteria and the cap, so it
                // is rebuilt on every fetch. GetSearchQuery explains how each part is put
                // together.
                using (CommandWrapper command = connection.CreateCommand(CommandType.Text, GetSearchQuery(partSearchCriteria, maxNumberOfRecords)))
                {
                    // @p_UserID is always bound because GetSearchQuery always finishes the WHERE
                    // clause with the Security.UserStoreroom.UserID test.
                    command.Parameters.Add(connection.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // Each optional parameter is added under the same condition that makes
                    // GetConditionalParameters write its @p_ name into the SQL. The two must
                    // change together, because SQL Server rejects a batch that uses a variable
                    // nobody declared.
                    if (partSearchCriteria.SearchString != String.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_PartNumber", partSearchCriteria.SearchString));
                    if (partSearchCriteria.Storeroom != string.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_Storeroom", partSearchCriteria.Storeroom));
                    if (partSearchCriteria.PartName != String.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_PartName", partSearchCriteria.PartName));
                    // Zero means no stock-type filter here and in GetConditionalParameters, so no
                    // parameter is bound for a zero ID.
                    if (partSearchCriteria.PartStockTypeID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_PartStockTypeID", partSearchCriteria.PartStockTypeID));
                    if (partSearchCriteria.PartStatus != String.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_PartStatus", partSearchCriteria.PartStatus));
                    if (partSearchCriteria.PartDesc != String.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_PartDesc", partSearchCriteria.PartDesc));
                    // OtherType names one extra filter by its text label. These labels must match
                    // those in GetSearchQuery's switch exactly, since that switch decides which
                    // @p_ names appear. An unknown label adds neither a parameter nor a condition.
                    switch (partSearchCriteria.OtherType)
                    {
                        case "Item Category":
                        // The category is bound as text, while the type and vendor labels below
                        // convert their value to an integer first.
                        if (partSearchCriteria.OtherValueText != String.Empty)
                                command.Parameters.Add(connection.CreateParameter("@p_PartCategory", partSearchCriteria.OtherValueText));
                            break;
                        // Convert.ToInt32 throws FormatException when OtherValueText is not an
                        // integer. That ends the fetch before any SQL is sent.
                        case "Item Type":
                            if (partSearchCriteria.OtherValueText != String.Empty)
                                command.Parameters.Add(connection.CreateParameter("@p_PartTypeID", Convert.ToInt32(partSearchCriteria.OtherValueText)));
                            break; 
                        // Like Item Type, the vendor value must be an integer string.
                        // GetSearchQuery compares it with Inventory.Part.VendorID.
                        case "Default Vendor":
                            if (partSearchCriteria.OtherValueText != String.Empty)
                                command.Parameters.Add(connection.CreateParameter("@p_VendorID", Convert.ToInt32(partSearchCriteria.OtherValueText)));
                            break;
                        // For Item Usage, GetSearchQuery always uses an equality test, whatever
                        // ExactMatchFlag says, so the text is bound as is.
                        case "Item Usage":
                            if (partSearchCriteria.OtherValueText != String.Empty)
                                command.Parameters.Add(connection.CreateParameter("@p_PartUsage", partSearchCriteria.OtherValueText));
                            break;
                        case "Item Notes":
                            if (partSearchCriteria.OtherValueText != String.Empty)
                                command.Parameters.Add(connection.CreateParameter("@p_PartNote", partSearchCriteria.OtherValueText));
                            break;
                        // Both bin bounds are bound without checking them for emptiness.
                        // GetSearchQuery writes the BETWEEN condition for this label
                        // unconditionally, so the SQL always uses both parameters.
                        case "Bin Location Range":
                            command.Parameters.Add(connection.CreateParameter("@p_FromBinLocation", partSearchCriteria.FromBinLocation));
                            command.Parameters.Add(connection.CreateParameter("@p_ToBinLocation", partSearchCriteria.ToBinLocation));
                            break;
                        default:
                            break;
                    }
                    // The logged text shows the SQL with its @p_ placeholders only. Parameter
                    // values are not part of CommandText.
                    Logger.Info(command.CommandText.ToString());
                    // The batch returns two result sets in a fixed order: a single NumberOfRecord
                    // row first, then the part rows.
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                        if (dataReader.Read())
                        {
                            // NumberOfRecord is the number of rows put into the temp table, which
                            // SET ROWCOUNT caps at max plus 10. For example, with a max of 500,
                            // 700 matches give 510, and 510 > 500 sets the flag. With 480 matches
                            // the count is 480 and the flag stays false.
                            ExceedsMaxRecords = dataReader.GetInt32("NumberOfRecord") > maxNumberOfRecords;

                            // NextResult moves past the count row to the part rows. The batch has
                            // already limited those rows with TOP(max).
                            if (dataReader.NextResult())
                            {
                                while (dataReader.Read())
                                {
                                    // The local is cleared after each Add. Every row gets its own
                                    // item, built from the reader's current position.
                                    partSearchInfo = new PartSearchInfo(dataReader, false);
                                    this.Add(partSearchInfo);
                                    partSearchInfo = null;
                                }
                            }
                        }
                }
            }
            // Restores the read-only state and notifications, as in the stored-procedure fetch.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(BarcodePartSearchCriteria barcodePartSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The same configured cap as the full search. The batch loads up to cap plus 10 rows
            // to detect overflow.
            int maxNumberOfRecords = Function.GetSearchMaxCount(SearchMaxLimitKeys.SearchForPart.ToString());
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connection.CreateCommand(CommandType.Text, GetSearchQueryForBarcodePartSearch(barcodePartSearchCriteria, maxNumberOfRecords)))
                {
                    // Storeroom, category and part-type IDs are bound only when set and non-zero.
                    // Zero leaves that end of the range open, and the clause builder tests the
                    // same zero value when deciding whether to write the parameter name.
                    if (barcodePartSearchCriteria.FromStoreroomID != null && barcodePartSearchCriteria.FromStoreroomID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_FromStoreroomID", barcodePartSearchCriteria.FromStoreroomID));
                    if (barcodePartSearchCriteria.ToStoreroomID != null && barcodePartSearchCriteria.ToStoreroomID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_ToStoreroomID", barcodePartSearchCriteria.ToStoreroomID));
                    if (barcodePartSearchCriteria.FromPartCategoryID != null && barcodePartSearchCriteria.FromPartCategoryID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_FromPartCategoryID", barcodePartSearchCriteria.FromPartCategoryID));
                    if (barcodePartSearchCriteria.ToPartCategoryID!= null && barcodePartSearchCriteria.ToPartCategoryID!= 0)
                        command.Parameters.Add(connection.CreateParameter("@p_ToPartCategoryID", barcodePartSearchCriteria.ToPartCategoryID));
                    // Bin bounds are bound only when non-null and non-empty, the same test the
                    // clause builder uses before it writes @p_FromBinLocation or @p_ToBinLocation.
                    if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_FromBinLocation", barcodePartSearchCriteria.FromBinLocation));
                    if (barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_ToBinLocation", barcodePartSearchCriteria.ToBinLocation));
                    if (barcodePartSearchCriteria.FromPartTypeID != null && barcodePartSearchCriteria.FromPartTypeID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_FromPartTypeID", barcodePartSearchCriteria.FromPartTypeID));
                    if (barcodePartSearchCriteria.ToPartTypeID != null && barcodePartSearchCriteria.ToPartTypeID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_ToPartTypeID", barcodePartSearchCriteria.ToPartTypeID));
                    // The part number is tested only against the empty string.
                    // GetConditionalParametersForBarcodePartSearch applies the same test before it
                    // writes @p_PartNumber.
                    if (barcodePartSearchCriteria.PartNumber != String.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_PartNumber", barcodePartSearchCriteria.PartNumber));
                    Logger.Info(command.CommandText.ToString());
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                        if (dataReader.Read())
                        {
                            // Same overflow test as the full search: the inserted-row count,
                            // capped at max plus 10, is compared with the configured max.
                            ExceedsMaxRecords = dataReader.GetInt32("NumberOfRecord") > maxNumberOfRecords;

                            if (dataReader.NextResult())
                                while (dataReader.Read())
                                {
                                    // Items are built with true as the second argument, unlike the
                                    // other two fetches. Rows from this query also carry the extra
                                    // BarcodeDivisor column.
                                    Add(new PartSearchInfo(dataReader, true));
                                }
                        }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// To get stored procedure based on exact match flag
        /// </summary>
        string GetStoredProcedure(bool exactMatchFlag)
        {
            // true selects the exact-match procedure and false the contains procedure. The two
            // procedures receive the same three parameters.
            if (exactMatchFlag)
                return "Inventory.PartSearchExactGetAll";
            else
                return "Inventory.PartSearchContainsGetAll";
        }

        /// <summary>
        /// To get dynamic search query string based on the search criteria passed
        /// </summary>
        string GetSearchQuery(PartSearchCriteria partSearchCriteria, int numberOfRecordToDisplay)
        {
            // The costing setting is read again here, in a separate data-portal round trip, and
            // cast to CostingMethodType. Only FIFO gets its own SQL; every other value takes the
            // newest-cost branch.
            CostingMethodType costingMethodType = (CostingMethodType)Convert.ToInt32(GeCostingMethod(ApplicationSetting.CostingMethodType));
           
            // SET ROWCOUNT caps the SELECT INTO at max plus 10 rows. That is enough for @@ROWCOUNT
            // to show an overflow without loading every match. For example, a max of 200 produces
            // SET ROWCOUNT 210.
            StringBuilder query = new StringBuilder(string.Format("SET ROWCOUNT {0} ", numberOfRecordToDisplay + 10));
            // Both branches compute SumQtyLeft the same way: QtyLeft summed over InOutStatus 1
            // transactions, with 0 when there are none. They differ only in which such transaction
            // with QtyLeft above 0 supplies UnitCost.
            if (costingMethodType.Equals(CostingMethodType.FIFO))
            {
                // FIFO takes UnitCost from the qualifying transaction with the lowest
                // transactionid. All joins are LEFT OUTER, and DISTINCT collapses the repeat rows
                // the VendorPart join makes for a part with several vendor parts. That join is
                // also what lets the part-number filter match VendorPartNumber.
                query.Append("SELECT DISTINCT Inventory.Part.PartID,Inventory.Part.PartStatus,Inventory.Part.PartNumber,Inventory.Part.Storeroom,faster.TLStoreroom.StoreroomDesc,Faster.TLPartCategory.PartCategoryDesc,Faster.TLPartType.PartTypeDesc,Inventory.Part.PartName,Inventory.Part.PartDesc,Inventory.Part.BinLocation,Inventory.PartPriceSetting.UnitOfIssue,faster.TLUnit.UnitMeasure, ISNULL((SELECT SUM( ISNULL([Transaction].QtyLeft, 0)) SumQtyLeft FROM Inventory.[Transaction] WHERE [Transaction].InOutStatus = 1 AND [Transaction].PartID=Inventory.Part.PartID GROUP BY PartID),0) as SumQtyLeft, ISNULL((SELECT TOP 1 UnitCost FROM Inventory.[Transaction] WHERE ([Transaction].InOutStatus = 1 AND [Transaction].PartID=Inventory.Part.PartID AND [Transaction].[QtyLeft] > 0) Order by transactionid ASC),0) as UnitCost INTO #TempPartSearch FROM Inventory.Part LEFT OUTER JOIN Inventory.VendorPart ON Inventory.Part.PartID = Inventory.VendorPart.PartID LEFT OUTER JOIN faster.TLStoreroom ON Inventory.Part.Storeroom = faster.TLStoreroom.Storeroom LEFT OUTER JOIN Security.UserStoreroom ON Inventory.Part.Storeroom = Security.UserStoreroom.Storeroom  LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.Part.PartID = Inventory.PartPriceSetting.PartID LEFT OUTER JOIN  faster.TLUnit ON Inventory.PartPriceSetting.UnitOfIssue = faster.TLUnit.UnitID LEFT OUTER JOIN Faster.TLPartCategory ON Faster.TLPartCategory.PartCategory = Inventory.Part.PartCategory LEFT OUTER JOIN Faster.TLPartType\tON Faster.TLPartType.PartTypeID = Inventory.Part.PartTypeID ");
            }
            else
            {
                // Identical to the FIFO statement except ORDER BY transactionid Desc, so UnitCost
                // comes from the newest qualifying transaction.
                query.Append("SELECT DISTINCT Inventory.Part.PartID,Inventory.Part.PartStatus,Inventory.Part.PartNumber,Inventory.Part.Storeroom,faster.TLStoreroom.StoreroomDesc,Faster.TLPartCategory.PartCategoryDesc,Faster.TLPartType.PartTypeDesc,Inventory.Part.PartName,Inventory.Part.PartDesc,Inventory.Part.BinLocation,Inventory.PartPriceSetting.UnitOfIssue,faster.TLUnit.UnitMeasure, ISNULL((SELECT SUM( ISNULL([Transaction].QtyLeft, 0)) SumQtyLeft FROM Inventory.[Transaction] WHERE [Transaction].InOutStatus = 1 AND [Transaction].PartID=Inventory.Part.PartID GROUP BY PartID) ,0) as SumQtyLeft,ISNULL( (SELECT TOP 1 UnitCost FROM Inventory.[Transaction] WHERE ([Transaction].InOutStatus = 1 AND [Transaction].PartID=Inventory.Part.PartID AND [Transaction].[QtyLeft] > 0) Order by transactionid Desc),0) as UnitCost INTO #TempPartSearch FROM Inventory.Part LEFT OUTER JOIN Inventory.VendorPart ON Inventory.Part.PartID = Inventory.VendorPart.PartID LEFT OUTER JOIN faster.TLStoreroom ON Inventory.Part.Storeroom = faster.TLStoreroom.Storeroom LEFT OUTER JOIN Security.UserStoreroom ON Inventory.Part.Storeroom = Security.UserStoreroom.Storeroom LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.Part.PartID = Inventory.PartPriceSetting.PartID LEFT OUTER JOIN  faster.TLUnit ON Inventory.PartPriceSetting.UnitOfIssue = faster.TLUnit.UnitID LEFT OUTER JOIN Faster.TLPartCategory ON Faster.TLPartCategory.PartCategory = Inventory.Part.PartCategory LEFT OUTER JOIN Faster.TLPartType\tON Faster.TLPartType.PartTypeID = Inventory.Part.PartTypeID ");
            }
            // This local is passed by reference. GetConditionalParameters fills it with a longer
            // variant of the filter, while the text appended to the query below is the method's
            // return value.
            string paramList = String.Empty;
            // paramList2 is either empty or begins with " WHERE". That is why every case below
            // checks it before choosing AND or WHERE for its own condition.
            string paramList2 = GetConditionalParameters(partSearchCriteria, ref paramList);
            // Each OtherType label adds at most one condition after the base filter. Labels that
            // need another table append their JOIN before any WHERE text, because SQL requires
            // every join to come before the WHERE clause.
            switch (partSearchCriteria.OtherType)
            {
                // Item Category: with a base filter, the category test is ANDed onto it; without
                // one, the test opens the WHERE clause. An empty OtherValueText adds nothing
                // beyond the base filter.
                case "Item Category":
                    if (paramList2 != string.Empty)
                    {
                        query.Append(paramList2);
                        if (partSearchCriteria.OtherValueText != String.Empty)
                            query.Append(" AND ([Inventory].[Part].[PartCategory] = @p_PartCategory) ");
                    }
                    else
                    {
                        if (partSearchCriteria.OtherValueText != String.Empty)
                            query.Append(" WHERE ([Inventory].[Part].[PartCategory] = @p_PartCategory) ");
                    }
                    break;
                // The type test reads the joined Faster.TLPartType row. A part with no matching
                // type row has a null PartTypeID there and so fails the test.
                case "Item Type":
                    if (paramList2 != string.Empty)
                    {
                        query.Append(paramList2);
                        if (partSearchCriteria.OtherValueText != String.Empty)
                            query.Append(" AND (Faster.TLPartType.[PartTypeID] = @p_PartTypeID) ");
                    }
                    else
                    {
                        if (partSearchCriteria.OtherValueText != String.Empty)
                            query.Append(" WHERE (Faster.TLPartType.[PartTypeID] = @p_PartTypeID) ");
                    }
                    break;
                // The vendor test reads Inventory.Part.VendorID directly, so no extra join is
                // needed. The value is the integer bound as @p_VendorID.
                case "Default Vendor":
                    if (paramList2 != string.Empty)
                    {
                        query.Append(paramList2);
                        if (partSearchCriteria.OtherValueText != String.Empty)
                            query.Append(" AND ([Inventory].[Part].[VendorID] = @p_VendorID) ");
                    }
                    else
                    {
                        if (partSearchCriteria.OtherValueText != String.Empty)
                            query.Append(" WHERE ([Inventory].[Part].[VendorID] = @p_VendorID) ");
                    }
                    break;
                // Item Notes adds the PartNote join only when there is note text to match. Without
                // text, the base filter is appended alone and no PartNote rows are joined.
                case "Item Notes":
                    if (partSearchCriteria.OtherValueText != String.Empty)
                    {
                        query.Append(" LEFT OUTER JOIN Inventory.PartNote ON Inventory.Part.PartID = Inventory.PartNote.PartID ");
                        if (paramList2 != string.Empty)
                        {
                            query.Append(paramList2);
                            // Exact matching compares either the subject or the note text cast to
                            // NVARCHAR(MAX). Contains matching wraps the parameter in % on both
                            // sides. A part with several notes matches if any one of them does.
                            if (partSearchCriteria.ExactMatchFlag)
                                query.Append(" AND ([Inventory].[PartNote].[PartNoteSubject] = @p_PartNote OR CAST([Inventory].[PartNote].[PartNoteText] as NVARCHAR(MAX)) = @p_PartNote) ");
                            else
                                query.Append(" AND ([Inventory].[PartNote].[PartNoteSubject] LIKE '%' + @p_PartNote + '%' OR [Inventory].[PartNote].[PartNoteText] LIKE '%' + @p_PartNote + '%') ");
                        }
                        else
                        {
                            if (partSearchCriteria.ExactMatchFlag)
                                query.Append(" WHERE ([Inventory].[PartNote].[PartNoteSubject] = @p_PartNote OR CAST([Inventory].[PartNote].[PartNoteText] as NVARCHAR(MAX)) = @p_PartNote) ");
                            else
                                query.Append(" WHERE ([Inventory].[PartNote].[PartNoteSubject] LIKE '%' + @p_PartNote + '%' OR [Inventory].[PartNote].[PartNoteText] LIKE '%' + @p_PartNote + '%') ");
                        }
                    }
                    else
                    {
                        query.Append(paramList2);
                    }
                    break;
                // Item Usage joins PartUsage only when there is a value. Unlike Item Notes, it
                // always uses equality, whatever ExactMatchFlag says.
                case "Item Usage":
                    if (partSearchCriteria.OtherValueText != String.Empty)
                    {
                        query.Append(" LEFT OUTER JOIN Inventory.PartUsage ON Inventory.Part.PartID=Inventory.PartUsage.PartID ");
                        if (paramList2 != string.Empty)
                        {
                            query.Append(paramList2);
                            query.Append(" AND ([Inventory].[PartUsage].[PartUsage] = @p_PartUsage) ");
                        }
                        else
                        {
                            query.Append(" WHERE ([Inventory].[PartUsage].[PartUsage] = @p_PartUsage) ");
                        }
                    }
                    else
                    {
                        query.Append(paramList2);
                    }
                    break;
                // The bin range condition is written even when both bounds are empty. This matches
                // the fetch, which binds both bin parameters for this label without checking them.
                case "Bin Location Range":
                    if (paramList2 != string.Empty)
                    {
                        query.Append(paramList2);
                        // BETWEEN is inclusive at both ends. A bin equal to either bound is kept,
                        // and nothing matches if the from bound sorts after the to bound.
                        query.Append(" AND (Inventory.Part.BinLocation BETWEEN @p_FromBinLocation AND @p_ToBinLocation)");
                    }
                    else
                    {
                        query.Append(" WHERE (Inventory.Part.BinLocation BETWEEN @p_FromBinLocation AND @p_ToBinLocation)");
                    }
                    break;
                // Unknown or empty labels add only the base filter, if any. The fetch likewise
                // binds no extra parameter for them.
                default:
                    query.Append(paramList2);
                    break;
            }
            var queryArray = query.ToString();
            // Counts space-separated words equal to WHERE, ignoring case. The base SELECT already
            // holds two, one in each correlated subquery, so a count above 2 means a criteria
            // WHERE exists. For example, a part-number search gives 3 and gets AND; no criteria
            // give 2 and get WHERE. New clause text must keep WHERE as a standalone word.
            List<string> wordArray = queryArray.Split(' ').Where(item => item.Equals("WHERE", StringComparison.OrdinalIgnoreCase)).ToList();
            if (wordArray!=null && wordArray.Count>2)
                query.Append(" AND (Security.UserStoreroom.UserID = @p_UserID) ");
            else
                query.Append(" WHERE (Security.UserStoreroom.UserID = @p_UserID) ");
            // Orders the rows as they go into the temp table. The final SELECT orders again,
            // because a query on the temp table has no guaranteed row order without its own ORDER
            // BY.
            query.Append(" ORDER BY PartNumber ASC");
            // @@ROWCOUNT is read right after the SELECT INTO, so it reports the rows inserted, at
            // most max plus 10. The next SELECT returns at most max rows, and the temp table is
            // dropped in the same batch. The fetch reads these two result sets in this order.
            query.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT DISTINCT TOP({0}) * FROM #TempPartSearch ORDER BY PartNumber ASC DROP Table #TempPartSearch;", numberOfRecordToDisplay));
            return query.ToString();

        }

        /// <summary>
        /// Builds the barcode batch in the same count-then-rows shape as GetSearchQuery. It adds a
        /// PartStockSetting join for the BarcodeDivisor column and leaves out the
        /// Security.UserStoreroom join and the user filter.
        /// </summary>
        string GetSearchQueryForBarcodePartSearch(BarcodePartSearchCriteria barcodePartSearchCriteria, int numberOfRecordToDisplay)
        {
            CostingMethodType costingMethodType = (CostingMethodType)Convert.ToInt32(GeCostingMethod(ApplicationSetting.CostingMethodType));
            // Same overflow cap as GetSearchQuery: the SELECT INTO stops after max plus 10 rows.
            StringBuilder query = new StringBuilder(string.Format("SET ROWCOUNT {0} ", numberOfRecordToDisplay + 10));
            // The FIFO branch here picks the oldest InOutStatus 1 transaction, without the QtyLeft
            // above 0 condition that GetSearchQuery uses. The other branch picks the newest.
            if (costingMethodType.Equals(CostingMethodType.FIFO))
            {
                query.Append(" SELECT DISTINCT Inventory.Part.PartID,Inventory.Part.PartStatus,Inventory.Part.PartNumber,Inventory.Part.Storeroom,faster.TLStoreroom.StoreroomDesc,Faster.TLPartCategory.PartCategoryDesc,Faster.TLPartType.PartTypeDesc,Inventory.Part.PartName,Inventory.Part.PartDesc,Inventory.Part.BinLocation,Inventory.PartPriceSetting.UnitOfIssue,faster.TLUnit.UnitMeasure, ISNULL((SELECT SUM( ISNULL([Transaction].QtyLeft, 0)) SumQtyLeft FROM Inventory.[Transaction] WHERE [Transaction].InOutStatus = 1 AND [Transaction].PartID=Inventory.Part.PartID GROUP BY PartID),0) as SumQtyLeft, ISNULL((SELECT TOP 1 UnitCost FROM Inventory.[Transaction] WHERE ([Transaction].InOutStatus = 1 AND [Transaction].PartID=Inventory.Part.PartID) Order by transactionid ASC),0) as UnitCost ,Inventory.PartStockSetting.BarcodeDivisor INTO #TempPartSearch FROM Inventory.Part LEFT OUTER JOIN Inventory.VendorPart ON Inventory.Part.PartID = Inventory.VendorPart.PartID LEFT OUTER JOIN faster.TLStoreroom ON Inventory.Part.Storeroom = faster.TLStoreroom.Storeroom LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.Part.PartID = Inventory.PartPriceSetting.PartID LEFT OUTER JOIN  faster.TLUnit ON Inventory.PartPriceSetting.UnitOfIssue = faster.TLUnit.UnitID LEFT OUTER JOIN Faster.TLPartCategory ON Faster.TLPartCategory.PartCategory = Inventory.Part.PartCategory LEFT OUTER JOIN Faster.TLPartType\tON Faster.TLPartType.PartTypeID = Inventory.Part.PartTypeID  LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID");
            }
            else
            {
                // Same statement as the FIFO branch except ORDER BY transactionid Desc for
                // UnitCost. The temp table also gets BarcodeDivisor, which can be null when a part
                // has no PartStockSetting row.
                query.Append(" SELECT DISTINCT Inventory.Part.PartID,Inventory.Part.PartStatus,Inventory.Part.PartNumber,Inventory.Part.Storeroom,faster.TLStoreroom.StoreroomDesc,Faster.TLPartCategory.PartCategoryDesc,Faster.TLPartType.PartTypeDesc,Inventory.Part.PartName,Inventory.Part.PartDesc,Inventory.Part.BinLocation,Inventory.PartPriceSetting.UnitOfIssue,faster.TLUnit.UnitMeasure, ISNULL((SELECT SUM( ISNULL([Transaction].QtyLeft, 0)) SumQtyLeft FROM Inventory.[Transaction] WHERE [Transaction].InOutStatus = 1 AND [Transaction].PartID=Inventory.Part.PartID GROUP BY PartID) ,0) as SumQtyLeft,ISNULL( (SELECT TOP 1 UnitCost FROM Inventory.[Transaction] WHERE ([Transaction].InOutStatus = 1 AND [Transaction].PartID=Inventory.Part.PartID) Order by transactionid Desc),0) as UnitCost,Inventory.PartStockSetting.BarcodeDivisor INTO #TempPartSearch  FROM Inventory.Part LEFT OUTER JOIN Inventory.VendorPart ON Inventory.Part.PartID = Inventory.VendorPart.PartID LEFT OUTER JOIN faster.TLStoreroom ON Inventory.Part.Storeroom = faster.TLStoreroom.Storeroom LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.Part.PartID = Inventory.PartPriceSetting.PartID LEFT OUTER JOIN  faster.TLUnit ON Inventory.PartPriceSetting.UnitOfIssue = faster.TLUnit.UnitID LEFT OUTER JOIN Faster.TLPartCategory ON Faster.TLPartCategory.PartCategory = Inventory.Part.PartCategory LEFT OUTER JOIN Faster.TLPartType\tON Faster.TLPartType.PartTypeID = Inventory.Part.PartTypeID  LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID");
            }
            // The builder returns either a lone space or text beginning with " WHERE" and ending
            // with a space. It can therefore be appended right after the last join with no further
            // AND/WHERE choice.
            string paramList2 = GetConditionalParametersForBarcodePartSearch(barcodePartSearchCriteria);
            query.Append(paramList2);
            query.Append(" ORDER BY PartNumber ASC");
            // Same tail as GetSearchQuery: the inserted-row count first, then at most max distinct
            // rows ordered by part number, then the temp table is dropped.
            query.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT DISTINCT TOP({0}) * FROM #TempPartSearch ORDER BY PartNumber ASC DROP Table #TempPartSearch "
                , numberOfRecordToDisplay));
            return query.ToString();
        }

        /// <summary>
        /// To get where clause dynamic based on search criteria passed
        /// </summary>
        string GetConditionalParameters(PartSearchCriteria partSearchCriteria, ref string paramList2)
        {
            // The first field that is set, in the order part number, storeroom, name, stock type,
            // status, description, opens the clause with WHERE, and each later set field is ANDed
            // on. Each else-if therefore repeats the tests for the fields after it. Example: empty
            // part number, storeroom S1 and name PUMP with contains matching gives WHERE storeroom
            // equals @p_Storeroom AND PartName LIKE around @p_PartName.
            StringBuilder paramList = new StringBuilder();

            // A part-number search matches the part's own number or any VendorPartNumber from the
            // VendorPart join.
            if (partSearchCriteria.SearchString != string.Empty)
            {
                // Exact uses =. Contains adds % on both sides inside SQL, so any % or _ the user
                // types still acts as a LIKE wildcard.
                if (partSearchCriteria.ExactMatchFlag)
                    paramList.Append(" WHERE ([PartNumber] = @p_PartNumber OR [VendorPartNumber] = @p_PartNumber) ");
                else
                    paramList.Append(" WHERE ([PartNumber] LIKE '%' + @p_PartNumber + '%' OR [VendorPartNumber] LIKE '%' + @p_PartNumber + '%')");
                // Storeroom is always an exact match, whatever ExactMatchFlag says.
                if (partSearchCriteria.Storeroom != string.Empty)
                    paramList.Append(" AND ([Inventory].[Part].[Storeroom] = @p_Storeroom) ");
                if (partSearchCriteria.PartName != string.Empty)
                {
                    if (partSearchCriteria.ExactMatchFlag)
                        paramList.Append(" AND ([PartName] = @p_PartName) ");
                    else
                        paramList.Append(" AND ([PartName] LIKE '%' + @p_PartName + '%') ");
                }
                // Stock type zero means no filter. The fetch uses the same zero test before
                // binding @p_PartStockTypeID.
                if (partSearchCriteria.PartStockTypeID != 0)
                    paramList.Append(" AND ([PartStockTypeID] = @p_PartStockTypeID) ");
                // Status is always compared with =. A set status also decides the closed/deleted
                // handling at the end of this method.
                if (partSearchCriteria.PartStatus != string.Empty)
                    paramList.Append(" AND ([PartStatus] = @p_PartStatus) ");
                if (partSearchCriteria.PartDesc != string.Empty)
                {
                    if (partSearchCriteria.ExactMatchFlag)
                        paramList.Append(" AND ([PartDesc] = @p_PartDesc) ");
                    else
                        paramList.Append(" AND ([PartDesc] LIKE  '%' + @p_PartDesc + '%') ");
                }
            }
            else if (partSearchCriteria.Storeroom != string.Empty)
            {
                // Reached only when the part number is empty, so the storeroom test opens the
                // clause and name, stock type, status and description are ANDed after it.
                paramList.Append(" WHERE ([Inventory].[Part].[Storeroom] = @p_Storeroom) ");

                if (partSearchCriteria.PartName != string.Empty)
                {
                    if (partSearchCriteria.ExactMatchFlag)
                        paramList.Append(" AND ([PartName] = @p_PartName) ");
                    else
                        paramList.Append(" AND ([PartName] LIKE '%' + @p_PartName + '%') ");
                }
                if (partSearchCriteria.PartStockTypeID != 0)
                    paramList.Append(" AND ([PartStockTypeID] = @p_PartStockTypeID) ");
                if (partSearchCriteria.PartStatus != string.Empty)
                    paramList.Append(" AND ([PartStatus] = @p_PartStatus) ");
                if (partSearchCriteria.PartDesc != string.Empty)
                {
                    if (partSearchCriteria.ExactMatchFlag)
                        paramList.Append(" AND ([PartDesc] = @p_PartDesc) ");
                    else
                        paramList.Append(" AND ([PartDesc] LIKE '%' + @p_PartDesc + '%') ");
                }
            }
            else if (partSearchCriteria.PartName != string.Empty)
            {
                // Part name opens the clause only when part number and storeroom are both empty.
                // It follows ExactMatchFlag the same way as in the earlier branches.
                if (partSearchCriteria.ExactMatchFlag)
                    paramList.Append(" WHERE ([PartName] = @p_PartName) ");
                else
                    paramList.Append(" WHERE ([PartName] LIKE '%' + @p_PartName + '%') ");

                if (partSearchCriteria.PartStockTypeID != 0)
                    paramList.Append(" AND ([PartStockTypeID] = @p_PartStockTypeID) ");
                if (partSearchCriteria.PartStatus != string.Empty)
                    paramList.Append(" AND ([PartStatus] = @p_PartStatus) ");
                if (partSearchCriteria.PartDesc != string.Empty)
                {
                    if (partSearchCriteria.ExactMatchFlag)
                        paramList.Append(" AND ([PartDesc] = @p_PartDesc) ");
                    else
                        paramList.Append(" AND ([PartDesc] LIKE '%' + @p_PartDesc + '%') ");
                }
            }
            else if (partSearchCriteria.PartStockTypeID != 0)
            {
                // Stock type opens the clause when part number, storeroom and name are all empty.
                // Only status and description can follow it.
                paramList.Append(" WHERE ([PartStockTypeID] = @p_PartStockTypeID) ");
                if (partSearchCriteria.PartStatus != string.Empty)
                    paramList.Append(" AND ([PartStatus] = @p_PartStatus) ");
                if (partSearchCriteria.PartDesc != string.Empty)
                {
                    if (partSearchCriteria.ExactMatchFlag)
                        paramList.Append(" AND ([PartDesc] = @p_PartDesc) ");
                    else
                        paramList.Append(" AND ([PartDesc] LIKE '%' + @p_PartDesc + '%') ");
                }

            }
            else if (partSearchCriteria.PartStatus != string.Empty)
            {
                // Status opens the clause when all earlier fields are empty. Only description can
                // follow it.
                paramList.Append(" WHERE ([PartStatus] = @p_PartStatus) ");
                if (partSearchCriteria.PartDesc != string.Empty)
                {
                    if (partSearchCriteria.ExactMatchFlag)
                        paramList.Append(" AND ([PartDesc] = @p_PartDesc) ");
                    else
                        paramList.Append(" AND ([PartDesc] LIKE '%' + @p_PartDesc + '%') ");
                }
            }
            else if (partSearchCriteria.PartDesc != string.Empty)
            {
                // Description alone. When it is empty too, the filter text stays empty and only
                // the status handling below can add a WHERE.
                if (partSearchCriteria.ExactMatchFlag)
                    paramList.Append(" WHERE ([PartDesc] = @p_PartDesc) ");
                else
                    paramList.Append(" WHERE ([PartDesc] LIKE '%' + @p_PartDesc + '%') ");
            }
            // The by-reference string receives the field filter before any status condition is
            // added to either string.
            paramList2 += paramList.ToString();
            // Closed and Deleted parts are dropped unless the caller includes them or names a
            // status, in which case the status test already decides. For example, an empty search
            // with the include flag off returns WHERE PartStatus not in ('Closed','Deleted').
            if (!Convert.ToBoolean(partSearchCriteria.IncludeClosedDeletedParts) && partSearchCriteria.PartStatus == string.Empty)
            {
                // The test looks only at the filter built here, not at the base SELECT with its
                // subquery WHEREs, so it tells exactly whether this method has opened a clause.
                if (paramList.ToString().Contains("WHERE"))
                {
                    paramList.Append(string.Format(" AND ([Inventory].[Part].[PartStatus] not in ('{0}','{1}')) ", PartStatus.Closed.ToString(), PartStatus.Deleted.ToString()));
                    // The by-reference string gets the same status condition plus a test that
                    // keeps only parts with no Inventory.Transaction row.
                    paramList2 += string.Format(" AND ([Inventory].[Part].[PartStatus] not in ('{0}','{1}')) AND [Inventory].[Part].PartID NOT IN (SELECT PartID FROM Inventory.[Transaction])",
                        PartStatus.Closed.ToString(), PartStatus.Deleted.ToString());
                }
                else
                {
                    paramList.Append(string.Format(" WHERE ([Inventory].[Part].[PartStatus] not in ('{0}','{1}')) ", PartStatus.Closed.ToString(), PartStatus.Deleted.ToString()));
                    paramList2 += string.Format(" WHERE ([Inventory].[Part].[PartStatus] not in ('{0}','{1}')) AND [Inventory].[Part].PartID NOT IN (SELECT PartID FROM Inventory.[Transaction])",
                        PartStatus.Closed.ToString(), PartStatus.Deleted.ToString());
                }
            }
            else if (Convert.ToBoolean(partSearchCriteria.IncludeClosedDeletedParts) || partSearchCriteria.PartStatus != string.Empty)
            {
                // When closed and deleted parts are kept, the returned filter stays as built. Only
                // the by-reference string gains the no-transaction test.
                if (paramList.ToString().Contains("WHERE"))
                    paramList2 += string.Format(" AND [Inventory].[Part].PartID NOT IN (SELECT PartID FROM Inventory.[Transaction])",
                        PartStatus.Closed.ToString(), PartStatus.Deleted.ToString());
                else
                    paramList2 += string.Format(" WHERE [Inventory].[Part].PartID NOT IN (SELECT PartID FROM Inventory.[Transaction])",
                        PartStatus.Closed.ToString(), PartStatus.Deleted.ToString());
            }
            // Logs the returned filter text, which holds @p_ names but no parameter values.
            Logger.Info("Parameter list:" + paramList.ToString());
            return paramList.ToString();
        }


        /// <summary>
        /// Filters are considered in the order storeroom, category, bin location, part type, part
        /// number. The first one set writes WHERE and the rest write AND, so each nesting level
        /// repeats the code for every filter after it. An ID of zero counts as unset.
        /// </summary>
        string GetConditionalParametersForBarcodePartSearch(BarcodePartSearchCriteria barcodePartSearchCriteria)
        {
            StringBuilder paramList = new StringBuilder();
            // Top split: either a from-storeroom exists, or the search falls through to the
            // branches where to-storeroom or later filters open the clause.
            if (barcodePartSearchCriteria.FromStoreroomID != 0)
            {
                if (barcodePartSearchCriteria.ToStoreroomID != 0)
                {
                    // With both storeroom ends set, a storeroom matches if it is either end or its
                    // description lies between the two ends' descriptions. The ID tests keep both
                    // ends even when the from description sorts after the to one, where BETWEEN
                    // alone matches nothing.
                    paramList.Append(" WHERE (Faster.TLStoreroom.StoreroomID = @p_FromStoreroomID OR Faster.TLStoreroom.StoreroomID = @p_ToStoreroomID OR (faster.TLStoreroom.StoreroomDesc BETWEEN (select StoreroomDesc from faster.TLStoreroom where StoreroomID = @p_FromStoreroomID) AND (select StoreroomDesc from faster.TLStoreroom where StoreroomID = @p_ToStoreroomID))) ");
                    if (barcodePartSearchCriteria.FromPartCategoryID != 0)
                    {
                        if (barcodePartSearchCriteria.ToPartCategoryID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryID = @p_FromPartCategoryID OR Faster.TLPartCategory.PartCategoryID = @p_ToPartCategoryID OR (Faster.TLPartCategory.PartCategoryDesc  BETWEEN (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_FromPartCategoryID) AND (SELECT PartCategoryDesc FROM FASTER.TLPartCategory WHERE PartCategoryID = @p_ToPartCategoryID)) ) ");
                        }
                        else
                        {
                            // Only a from category: keeps categories whose description sorts at or
                            // after the from category's description, with no upper bound.
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryDesc >= (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_FromPartCategoryID)) ");
                        }
                    }
                    else
                    {
                        if (barcodePartSearchCriteria.ToPartCategoryID != 0)
                        {
                            // Only a to category: keeps categories whose description sorts at or
                            // before the to category's description.
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryDesc <= (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_ToPartCategoryID) )");
                        }
                    }
                    // Bin location has three cases: both bounds give an inclusive BETWEEN, from
                    // alone gives >=, to alone gives <=. With neither, no bin condition is added.
                    if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty && barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                    {
                        paramList.Append(" AND BinLocation BETWEEN @p_FromBinLocation and @p_ToBinLocation ");
                    }
                    else if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty)
                    {
                        paramList.Append(" AND (Inventory.Part.BinLocation >= @p_FromBinLocation )");
                    }
                    else if (barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                    {
                        paramList.Append(" AND (Inventory.Part.BinLocation <= @p_ToBinLocation )");
                    }
                    if (barcodePartSearchCriteria.FromPartTypeID != 0)
                    {
                        if (barcodePartSearchCriteria.ToPartTypeID != 0)
                        {
                            // The part-type range has the same shape as storeroom and category:
                            // either end ID, or a description between the ends' descriptions.
                            paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                        }
                        else
                        {
                            paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");
                        }
                    }
                    else
                    {
                        if (barcodePartSearchCriteria.ToPartTypeID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                        }
                    }
                    if (barcodePartSearchCriteria.PartNumber != string.Empty)
                    {
                        // Part number is always the last filter. Exact uses =, otherwise a
                        // contains LIKE with % added on both sides in SQL.
                        if (barcodePartSearchCriteria.ExactMatchFlag)
                            paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                        else
                            paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                    }
                }
                else
                {
                    // Only a from storeroom: keeps storerooms whose description sorts at or after
                    // the from storeroom's. The later filters are then ANDed exactly as in the
                    // both-ends branch.
                    paramList.Append(" WHERE ( Faster.TLStoreroom.StoreroomDesc  >= (SELECT StoreroomDesc FROM FASTER.TLStoreroom WHERE StoreroomID = @p_FromStoreroomID)) ");
                    if (barcodePartSearchCriteria.FromPartCategoryID != 0)
                    {
                        if (barcodePartSearchCriteria.ToPartCategoryID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryID = @p_FromPartCategoryID OR Faster.TLPartCategory.PartCategoryID = @p_ToPartCategoryID OR (Faster.TLPartCategory.PartCategoryDesc  BETWEEN (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_FromPartCategoryID) AND (SELECT PartCategoryDesc FROM FASTER.TLPartCategory WHERE PartCategoryID = @p_ToPartCategoryID)) ) ");
                        }
                        else
                        {
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryDesc >= (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_FromPartCategoryID)) ");
                        }
                    }
                    else
                    {
                        if (barcodePartSearchCriteria.ToPartCategoryID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryDesc <= (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_ToPartCategoryID) )");
                        }
                    }
                    if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty && barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                    {
                        paramList.Append(" AND BinLocation BETWEEN @p_FromBinLocation and @p_ToBinLocation ");
                    }
                    else if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty)
                    {
                        paramList.Append(" AND (Inventory.Part.BinLocation >= @p_FromBinLocation )");
                    }
                    else if (barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                    {
                        paramList.Append(" AND (Inventory.Part.BinLocation <= @p_ToBinLocation )");
                    }
                    if (barcodePartSearchCriteria.FromPartTypeID != 0)
                    {
                        if (barcodePartSearchCriteria.ToPartTypeID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                        }
                        else
                        {
                            paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");
                        }
                    }
                    else
                    {
                        if (barcodePartSearchCriteria.ToPartTypeID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                        }
                    }
                    if (barcodePartSearchCriteria.PartNumber != string.Empty)
                    {
                        if (barcodePartSearchCriteria.ExactMatchFlag)
                            paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                        else
                            paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                    }
                }
            }
            else
            {
                if (barcodePartSearchCriteria.ToStoreroomID != 0)
                {
                    // No from storeroom but a to storeroom: keeps storerooms at or before the to
                    // storeroom's description, then ANDs the same category, bin, type and
                    // part-number filters.
                    paramList.Append(" WHERE ( Faster.TLStoreroom.StoreroomDesc  <= (SELECT StoreroomDesc FROM FASTER.TLStoreroom WHERE StoreroomID = @p_ToStoreroomID)) ");
                    if (barcodePartSearchCriteria.FromPartCategoryID != 0)
                    {
                        if (barcodePartSearchCriteria.ToPartCategoryID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryID = @p_FromPartCategoryID OR Faster.TLPartCategory.PartCategoryID = @p_ToPartCategoryID OR (Faster.TLPartCategory.PartCategoryDesc  BETWEEN (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_FromPartCategoryID) AND (SELECT PartCategoryDesc FROM FASTER.TLPartCategory WHERE PartCategoryID = @p_ToPartCategoryID)) ) ");
                        }
                        else
                        {
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryDesc >= (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_FromPartCategoryID)) ");
                        }
                    }
                    else
                    {
                        if (barcodePartSearchCriteria.ToPartCategoryID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartCategory.PartCategoryDesc <= (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_ToPartCategoryID) )");
                        }
                    }
                    if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty && barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                    {
                        paramList.Append(" AND BinLocation BETWEEN @p_FromBinLocation and @p_ToBinLocation ");
                    }
                    else if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty)
                    {
                        paramList.Append(" AND (Inventory.Part.BinLocation >= @p_FromBinLocation )");
                    }
                    else if (barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                    {
                        paramList.Append(" AND (Inventory.Part.BinLocation <= @p_ToBinLocation )");
                    }
                    if (barcodePartSearchCriteria.FromPartTypeID != 0)
                    {
                        if (barcodePartSearchCriteria.ToPartTypeID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                        }
                        else
                        {

                            paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");


                        }
                    }
                    else
                    {
                        if (barcodePartSearchCriteria.ToPartTypeID != 0)
                        {
                            paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                        }
                    }
                    if (barcodePartSearchCriteria.PartNumber != string.Empty)
                    {
                        if (barcodePartSearchCriteria.ExactMatchFlag)
                            paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                        else
                            paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                    }
                }
                else
                {
                    // No storeroom filter, so the category range, when set, opens the WHERE clause
                    // and bin, type and part number follow with AND.
                    if (barcodePartSearchCriteria.FromPartCategoryID != 0)
                    {
                        if (barcodePartSearchCriteria.ToPartCategoryID != 0)
                        {
                            // Both category ends set: same either-end-or-between rule as
                            // storerooms, now written as the opening WHERE.
                            paramList.Append(" WHERE (Faster.TLPartCategory.PartCategoryID = @p_FromPartCategoryID OR Faster.TLPartCategory.PartCategoryID = @p_ToPartCategoryID OR (Faster.TLPartCategory.PartCategoryDesc  BETWEEN (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_FromPartCategoryID) AND (SELECT PartCategoryDesc FROM FASTER.TLPartCategory WHERE PartCategoryID = @p_ToPartCategoryID))) ");
                            if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty && barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                            {
                                paramList.Append(" AND BinLocation BETWEEN @p_FromBinLocation and @p_ToBinLocation ");
                            }
                            else if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty)
                            {
                                paramList.Append(" AND (Inventory.Part.BinLocation >= @p_FromBinLocation )");
                            }
                            else if (barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                            {
                                paramList.Append(" AND (Inventory.Part.BinLocation <= @p_ToBinLocation )");
                            }
                            if (barcodePartSearchCriteria.FromPartTypeID != 0)
                            {
                                if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                {
                                    paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                                }
                                else
                                {
                                    paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");
                                }
                            }
                            else
                            {
                                if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                {
                                    paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                                }
                            }
                            if (barcodePartSearchCriteria.PartNumber != string.Empty)
                            {
                                if (barcodePartSearchCriteria.ExactMatchFlag)
                                    paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                else
                                    paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                            }
                        }
                        else
                        {
                            // Only a from category opens the clause with a description lower
                            // bound. The remaining filters follow as in the branch above.
                            paramList.Append(" WHERE (Faster.TLPartCategory.PartCategoryDesc >= (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_FromPartCategoryID)) ");
                            if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty && barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                            {
                                paramList.Append(" AND BinLocation BETWEEN @p_FromBinLocation and @p_ToBinLocation ");
                            }
                            else if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty)
                            {
                                paramList.Append(" AND (Inventory.Part.BinLocation >= @p_FromBinLocation )");
                            }
                            else if (barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                            {
                                paramList.Append(" AND (Inventory.Part.BinLocation <= @p_ToBinLocation )");
                            }
                            if (barcodePartSearchCriteria.FromPartTypeID != 0)
                            {
                                if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                {
                                    paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                                }
                                else
                                {

                                    paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");


                                }
                            }
                            else
                            {
                                if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                {
                                    paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                                }
                            }
                            if (barcodePartSearchCriteria.PartNumber != string.Empty)
                            {
                                if (barcodePartSearchCriteria.ExactMatchFlag)
                                    paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                else
                                    paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                            }
                        }
                    }
                    else
                    {
                        if (barcodePartSearchCriteria.ToPartCategoryID != 0)
                        {
                            // Only a to category opens the clause with a description upper bound.
                            // It is followed by the same bin, type and part-number filters.
                            paramList.Append(" WHERE (Faster.TLPartCategory.PartCategoryDesc <= (SELECT PartCategoryDesc FROM FASTER.TLPartCategory  WHERE PartCategoryID = @p_ToPartCategoryID))");
                            if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty && barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                            {
                                paramList.Append(" AND BinLocation BETWEEN @p_FromBinLocation and @p_ToBinLocation ");
                            }
                            else if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty)
                            {
                                paramList.Append(" AND (Inventory.Part.BinLocation >= @p_FromBinLocation )");
                            }
                            else if (barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                            {
                                paramList.Append(" AND (Inventory.Part.BinLocation <= @p_ToBinLocation )");
                            }
                            if (barcodePartSearchCriteria.FromPartTypeID != 0)
                            {
                                if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                {
                                    paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                                }
                                else
                                {
                                    paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");
                                }
                            }
                            else
                            {
                                if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                {
                                    paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                                }
                            }
                            if (barcodePartSearchCriteria.PartNumber != string.Empty)
                            {
                                if (barcodePartSearchCriteria.ExactMatchFlag)
                                    paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                else
                                    paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                            }

                        }
                        else
                        {
                            // No storeroom or category filter, so the bin location, when set,
                            // opens the clause and only type and part number can follow.
                            if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty && barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                            {
                                paramList.Append(" WHERE BinLocation BETWEEN @p_FromBinLocation and @p_ToBinLocation ");
                                if (barcodePartSearchCriteria.FromPartTypeID != 0)
                                {
                                    if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                    {
                                        paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                                    }
                                    else
                                    {

                                        paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");


                                    }
                                }
                                else
                                {
                                    if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                    {
                                        paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                                    }
                                }
                                if (barcodePartSearchCriteria.PartNumber != string.Empty)
                                {
                                    if (barcodePartSearchCriteria.ExactMatchFlag)
                                        paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                    else
                                        paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                                }
                            }
                            else if (barcodePartSearchCriteria.FromBinLocation != null && barcodePartSearchCriteria.FromBinLocation != String.Empty)
                            {
                                // From bin alone opens the clause with an inclusive lower bound on
                                // Inventory.Part.BinLocation.
                                paramList.Append(" WHERE (Inventory.Part.BinLocation >= @p_FromBinLocation)");
                                if (barcodePartSearchCriteria.FromPartTypeID != 0)
                                {
                                    if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                    {
                                        paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                                    }
                                    else
                                    {

                                        paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");


                                    }
                                }
                                else
                                {
                                    if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                    {
                                        paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                                    }
                                }
                                if (barcodePartSearchCriteria.PartNumber != string.Empty)
                                {
                                    if (barcodePartSearchCriteria.ExactMatchFlag)
                                        paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                    else
                                        paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                                }
                            }
                            else if (barcodePartSearchCriteria.ToBinLocation != null && barcodePartSearchCriteria.ToBinLocation != String.Empty)
                            {
                                // To bin alone opens the clause with an inclusive upper bound.
                                paramList.Append(" WHERE (Inventory.Part.BinLocation <= @p_ToBinLocation)");
                                if (barcodePartSearchCriteria.FromPartTypeID != 0)
                                {
                                    if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                    {
                                        paramList.Append(" AND (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                                    }
                                    else
                                    {

                                        paramList.Append(" AND (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ) ) ");


                                    }
                                }
                                else
                                {
                                    if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                    {
                                        paramList.Append(" AND (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ) ) ");
                                    }
                                }
                                if (barcodePartSearchCriteria.PartNumber != string.Empty)
                                {
                                    if (barcodePartSearchCriteria.ExactMatchFlag)
                                        paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                    else
                                        paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                                }
                            }
                            else
                            {
                                // Nothing set before part type, so the type range, when present,
                                // writes WHERE and part number alone can be ANDed after it.
                                if (barcodePartSearchCriteria.FromPartTypeID != 0)
                                {
                                    if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                    {
                                        paramList.Append(" WHERE (Faster.TLPartType.PartTypeID = @p_FromPartTypeID OR Faster.TLPartType.PartTypeID = @p_ToPartTypeID OR (PartTypeDesc BETWEEN (SELECT PartTypeDesc FROM Faster.TLPartType  WHERE PartTypeID = @p_FromPartTypeID) AND (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID))) ");
                                        if (barcodePartSearchCriteria.PartNumber != string.Empty)
                                        {
                                            if (barcodePartSearchCriteria.ExactMatchFlag)
                                                paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                            else
                                                paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                                        }

                                    }
                                    else
                                    {
                                        paramList.Append(" WHERE (Faster.TLPartType.PartTypeDesc >= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_FromPartTypeID ))");
                                        if (barcodePartSearchCriteria.PartNumber != string.Empty)
                                        {
                                            if (barcodePartSearchCriteria.ExactMatchFlag)
                                                paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                            else
                                                paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                                        }

                                    }

                                }
                                else
                                {
                                    if (barcodePartSearchCriteria.ToPartTypeID != 0)
                                    {

                                        paramList.Append(" WHERE (Faster.TLPartType.PartTypeDesc <= (SELECT PartTypeDesc FROM Faster.TLPartType WHERE PartTypeID = @p_ToPartTypeID ))");
                                        if (barcodePartSearchCriteria.PartNumber != string.Empty)
                                        {
                                            if (barcodePartSearchCriteria.ExactMatchFlag)
                                                paramList.Append(" AND (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                            else
                                                paramList.Append(" AND (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                                        }

                                    }
                                    else
                                    {
                                        // Part number is the only filter left. If it is empty as
                                        // well, the text stays empty and only the status exclusion
                                        // below can add a WHERE.
                                        if (barcodePartSearchCriteria.PartNumber != string.Empty)
                                        {
                                            if (barcodePartSearchCriteria.ExactMatchFlag)
                                                paramList.Append(" WHERE (Inventory.Part.PartNumber = @p_PartNumber ) ");
                                            else
                                                paramList.Append(" WHERE (Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%' ) ");

                                        }

                                    }

                                }


                            }
                        }
                    }
                }
            }
            // Closed and Deleted parts are dropped unless IncludeClosedObsoletePartsFlag is set.
            // For example, no filters with the flag off give WHERE
            // ([Inventory].[Part].[PartStatus] not in ('Closed','Deleted')) followed by a space.
            if (!barcodePartSearchCriteria.IncludeClosedObsoletePartsFlag)
            {
                // Only the text built in this method is checked, so this Contains test tells
                // whether a WHERE already exists and the exclusion must use AND.
                if (paramList.ToString().Contains("WHERE"))
                {
                    paramList.Append(string.Format(" AND ([Inventory].[Part].[PartStatus] not in ('{0}','{1}')) ", PartStatus.Closed.ToString(), PartStatus.Deleted.ToString()));
                }
                else
                {
                    paramList.Append(string.Format(" WHERE ([Inventory].[Part].[PartStatus] not in ('{0}','{1}')) ", PartStatus.Closed.ToString(), PartStatus.Deleted.ToString()));
                }
            }
            // The trailing space keeps the filter apart from the " ORDER BY" text that
            // GetSearchQueryForBarcodePartSearch appends next.
            paramList.Append(" ");
            return paramList.ToString();
        }
        /// <summary>
        /// Get costing method from Application settings 
        /// </summary>
        public static string GeCostingMethod(ApplicationSetting setting)
        {

            // Runs the command through the data portal and returns its Value string. Both query
            // builders and the simple fetch pass the result to Convert.ToInt32, so the stored
            // setting is expected to be an integer string.
            return DataPortal.Execute<GeCostingMethodCommand>(new GeCostingMethodCommand(setting)).Value;


        }
        /// <summary>
        /// Command class to get costing method
        /// </summary>
        [Serializable()]
        private class GeCostingMethodCommand : CommandBase<GeCostingMethodCommand>
        {
            private readonly string _setting = string.Empty;
            /// <summary>
            /// Stays empty when the settings procedure returns no row, and that empty string is
            /// what GeCostingMethod hands back.
            /// </summary>
            private string _value = string.Empty;

            public string Value
            {
                get { return _value; }
            }

            /// <summary>
            /// Stores only the setting's text form. Only a string is kept for the data-portal call
            /// to send to the database.
            /// </summary>
            public GeCostingMethodCommand(ApplicationSetting setting)
            {
                _setting = setting.ToString();
            }

            /// <summary>
            /// Calls faster.ApplicationSettingsGet with the setting name on its own connection. The
            /// Value column of the first returned row becomes the result, and any further rows are
            /// not read.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, "faster.ApplicationSettingsGet"))
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_Setting", _setting));
                        using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                            if (dataReader.Read())
                            {
                                // Only the first row is read. Value is taken from its Value column
                                // with the reader's GetString.
                                _value = dataReader.GetString("Value");
                            }
                    }
                }
            }
        }

        #endregion
    }
}
