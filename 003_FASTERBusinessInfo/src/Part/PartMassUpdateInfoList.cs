/*
 * Loads a read-only CSLA list of parts for mass update. The rows come either from the
 * faster.PartsMassUpdateGet stored procedure, optionally given a part-ID list, or from an advanced
 * search run as a dynamic T-SQL batch. For a search, GetSearchQuery wraps a fixed base SELECT INTO
 * around the join and WHERE text from GetParameters, and SetParameters binds the values. Both name
 * parameters by field plus search-row index, so they must stay in step. The batch returns a match
 * count and then the rows capped at a configured limit, and the count sets ExceedsMaxRecords. The
 * four criteria lists are read in parallel by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Data.SqlClient;
using System.Data;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// CSLA read-only list of PartMassUpdateInfo items. The data portal needs the type to be
    /// serializable. The list can only be written while a DataPortal_Fetch has switched IsReadOnly
    /// off.
    /// </summary>
    [Serializable()]
    public class PartMassUpdateInfoList : ReadOnlyListBase<PartMassUpdateInfoList, PartMassUpdateInfo>
    {
        #region Properties

        /// <summary>
        /// Set only by the advanced-search fetch. It is true when the batch's full match count is
        /// greater than the configured display limit, which means the list holds only the first
        /// rows. The two stored-procedure fetches leave it at its default of false.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Always returns true, so with this body the SecurityException branches in the three
        /// factory methods are never taken.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        private PartMassUpdateInfoList()
        {/* Require use of factory methods */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Fetch with no criteria. CSLA routes it to the parameterless DataPortal_Fetch, which
        /// calls the stored procedure without a part filter.
        /// </summary>
        public static PartMassUpdateInfoList GetInfoList()
        {
            // Each factory checks CanGetObject before it touches the data portal. A refusal throws
            // SecurityException, with the type name formatted into the ExceptionResources message.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartMassUpdateInfoList"));
            return DataPortal.Fetch<PartMassUpdateInfoList>();
        }

        /// <summary>
        /// CSLA picks the DataPortal_Fetch(string) overload from the criteria's type. The string
        /// goes to the stored procedure unchanged, so its format is whatever that procedure parses.
        /// </summary>
        public static PartMassUpdateInfoList GetInfoList(string partIDList)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartMassUpdateInfoList"));
            return DataPortal.Fetch<PartMassUpdateInfoList>(partIDList);
        }

        /// <summary>
        /// Builds the dynamic search. Entry i of each list describes one search row: a Fields ID,
        /// the value, a comparison operator (empty means =) and an AND/OR condition. The lists are
        /// indexed together by the same i, so they need matching lengths or an index lookup throws.
        /// </summary>
        public static PartMassUpdateInfoList GetInfoList(List<int> advanceSearchFieldID, List<string> advanceSearchFieldValue, List<string> advanceSearchOperator, List<string> advanceSearchConditionList)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartMassUpdateInfoList"));
            // Wrapping the lists in PartsMassUpdateSearchCriteria is what sends the call to the
            // search overload of DataPortal_Fetch rather than the string overload.
            return DataPortal.Fetch<PartMassUpdateInfoList>(new PartsMassUpdateSearchCriteria(advanceSearchFieldID, advanceSearchFieldValue, advanceSearchOperator, advanceSearchConditionList));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Stored-procedure load without parameters. Change notifications are paused and the list
        /// is unlocked so Add can run. One PartMassUpdateInfo is built per row, and then the list
        /// is locked again and notifications resume.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The nested using blocks dispose the reader, the command and the connection manager
            // in reverse order of creation, also when a read throws.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PartsMassUpdateGet"))
                {
                    // The reader is positioned on one row at a time, and that row is handed to the
                    // PartMassUpdateInfo constructor. Read returns false after the last row, so an
                    // empty result leaves the list empty.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new PartMassUpdateInfo(dr));
                    }
                }
            }

            // The list is locked again before notifications are turned back on, so no list-changed
            // events are raised for the rows added during the load.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PartsMassUpdateGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIDList", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new PartMassUpdateInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Search fetch. It reads the display limit, builds the batch text with GetSearchQuery and
        /// binds the values with SetParameters. It then reads two result sets: first a single
        /// NumberOfRecord row, then the capped part rows.
        /// </summary>
        private void DataPortal_Fetch(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // Fetching Search Max Count from Application Setting
            var numberOfRecordToDisplaySetting = Function.GetSearchMaxCount(SearchMaxLimitKeys.PartMassUpdateSearchCount.ToString());
            // The limit is read once and used twice: it is formatted into TOP(n) in the query text
            // and compared against the count afterwards, so both sides always use the same number.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The command text is the whole multi-statement batch, run as CommandType.Text
                // rather than as a stored procedure. Its @p_ placeholders are filled by the next
                // call.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, GetSearchQuery(partsMassUpdateSearchCriteria, numberOfRecordToDisplaySetting)))
                {
                    // Adds one parameter for each non-blank search value, named with the
                    // search-row index (for example @p_PartNumber3), to match the placeholders
                    // GetParameters wrote into the text. The description string it returns is not
                    // used here.
                    SetParameters(ctx, cmd, partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList, partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList);
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // If the first result set has no row, nothing more is read, and the list
                        // stays empty with ExceedsMaxRecords still false.
                        if (dr.Read())
                        {
                            // NumberOfRecord counts every matching row before TOP is applied.
                            // Example: with a limit of 500, 730 matches give true and a list of
                            // 500 rows, while exactly 500 matches give false.
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > numberOfRecordToDisplaySetting;
                            // NextResult moves to the SELECT DISTINCT TOP(n) rows from the search
                            // temp table. These rows use the two-argument PartMassUpdateInfo
                            // constructor, unlike the stored-procedure paths.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                    Add(new PartMassUpdateInfo(dr, true));
                            }
                        }
                    }
                }
            }

            // The flags are restored only after both result sets have been read and the reader has
            // been disposed.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// This method will set the parameters for mass update values.
        /// Parameter name will be with increment to make them unique in nature
        /// </summary>
        /// <param name="ctx">The connection manager</param>
        /// <param name="cmd">The given command object for which the parameters will be added.</param>
        /// <param name="fieldIDList">This list will contain the advance search field ids for which the parameters are to be added</param>
        /// <param name="fieldValueList">This list will contain the value corresponding to advance search fields of the fieldIDList.</param>
        private static string SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd, List<int> fieldIDList, List<string> fieldValueList)
        {
            // Walks the field ID list by index and reads the value at the same index, so the value
            // list must be at least as long as the ID list. The index goes into each parameter
            // name, which keeps two search rows on the same field apart, for example @p_HighLevel0
            // and @p_HighLevel2.
            for (int i = 0; i < fieldIDList.Count; i++)
            {
                // A blank or whitespace-only value adds no parameter at all. A null value throws
                // here, because Trim is called on it.
                if (fieldValueList[i].Trim() != string.Empty)
                {
                    //Changes the parameters values according to fields
                    switch ((Fields)fieldIDList[i])
                    {
                        // Text fields are bound as plain strings. The comparison operator sits in
                        // the query text, so for a LIKE search the value itself has to carry any %
                        // or _ wildcards.
                        case Fields.BinLocation:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_BinLocation{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.AlternateLocation:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_AlternateLocation{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.HighLevel:
                            // Decimal fields use Convert.ToDecimal, which parses with the current
                            // culture and throws FormatException on non-numeric text. A bad value
                            // therefore stops the search before the command is executed.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_HighLevel{0}", i), Convert.ToDecimal(fieldValueList[i])));
                            break;

                        case Fields.LowLevel:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_LowLevel{0}", i), Convert.ToDecimal(fieldValueList[i])));
                            break;

                        case Fields.ReorderPoint:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_ReorderPoint{0}", i), Convert.ToDecimal(fieldValueList[i])));
                            break;

                        case Fields.OrderLeadTime:
                            // Integer fields use Convert.ToInt32, so a value such as '2.5' throws
                            // FormatException instead of being rounded.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_OrderLeadTime{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.MeanTimeFailure:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_MeanTimeFailure{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.MarkUp:
                            // The value is divided by 100 before it is bound, so it is entered as
                            // a percentage and compared as a fraction. For example, '15' binds
                            // 0.15 and '2.5' binds 0.025.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_MarkUp{0}", i), Convert.ToDecimal(fieldValueList[i]) / 100));
                            break;

                        case Fields.MarkupBy:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_MarkupBy{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.WarrantyDateLength:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_WarrantyDateLength{0}", i), Convert.ToInt32(fieldValueList[i].ToString())));
                            break;

                        case Fields.WarrantyMeterLength:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_WarrantyMeterLength{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.PartCustomSpecName:
                            // Custom-spec text values are bound exactly as given. Only the blank
                            // test above trims, so leading or trailing spaces stay in the bound
                            // value.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartCustomSpecName{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.PartCustomSpecNumber:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartCustomSpecNumber{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.PartCustomSpecDesc:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartCustomSpecDesc{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.PartCustomSpecQty:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartCustomSpecQty{0}", i), Convert.ToDecimal(fieldValueList[i])));
                            break;

                        case Fields.PartSubstituteID:
                            // Lookup fields such as substitute, stock type, part type, vendor,
                            // unit and cycle are bound as integers, so their values must be the
                            // numeric IDs and not display text.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartSubstituteID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.PartNumber:

                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartNumber{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.PartStatus:

                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartStatus{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.PartStockTypeID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartStockTypeID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.PartCategory:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartCategory{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.PartTypeID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartTypeID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.VendorID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_VendorID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.PartUsage:
                            // PartUsage values are bound as text under the same indexed name that
                            // GetParameters uses inside its PartUsage subqueries.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartUsage{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.OrderLeadTimeDateCycleID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_OrderLeadTimeDateCycleID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.MeanTimeFailureDateCycleID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_MeanTimeFailureDateCycleID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.FacilityID:
                            // FacilityID binds under @p_StoreroomDesc, and StoreroomCode below
                            // binds under @p_Storeroom, which are the placeholder names
                            // GetParameters writes for these fields. Every name here must match
                            // the text exactly, or the server rejects the batch for an undeclared
                            // variable.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_StoreroomDesc{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.StoreroomCode:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_Storeroom{0}", i), fieldValueList[i].ToString()));
                            break;

                        case Fields.UnitOfIssue:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_UnitOfIssue{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.UnitOfOrder:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_UnitOfOrder{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.AutoOrder:
                            // Convert.ToBoolean accepts 'True' or 'False' in any letter case, with
                            // surrounding spaces allowed. Other text, including '1', throws
                            // FormatException.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_AutoOrder{0}", i), Convert.ToBoolean(fieldValueList[i])));
                            break;

                        case Fields.IsTaxExempt:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_IsTaxExempt{0}", i), Convert.ToBoolean(fieldValueList[i])));
                            break;

                        case Fields.PartName:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartName{0}", i), fieldValueList[i]));
                            break;

                        case Fields.WarrantyDateCycleID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_WarrantyDateCycleID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.WarrantyMeterCycleID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_WarrantyMeterCycleID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.PartCustomSpecCategoryID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartCustomSpecCategoryID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.PartCustomSpecTypeID:
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PartCustomSpecTypeID{0}", i), Convert.ToInt32(fieldValueList[i])));
                            break;

                        case Fields.UnitMultiplier:
                            // UnitMultiplier is bound as a decimal with no scaling, unlike MarkUp.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_UnitMultiplier{0}", i), Convert.ToDecimal(fieldValueList[i])));
                            break;

                        // Any other field ID adds no parameter here, and GetParameters writes no
                        // predicate for it.
                        default:
                            break;
                    }
                }
            }

            // Each entry is written as name, DbType and value divided by MassUpdateFieldSeparator,
            // and entries are divided by commas.
            var param = cmd.Parameters.Cast<IDataParameter>()
                .Select(p => string.Format("{1}{0}{2}{0}{3}",
                StringResources.MassUpdateFieldSeparator, p.ParameterName, p.DbType, p.Value));
            // Zero parameters produce an empty string, because string.Join over an empty sequence
            // returns empty.
            return string.Join(",", param);
        }

        private string GetSearchQuery(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria, int numberOfRecordToDisplay)
        {
            // AvailableQty sums QtyLeft over transactions with InOutStatus = 1, and a part with no
            // such transaction gets NULL through the LEFT OUTER JOIN. When the CostingMethod
            // setting is 3, UnitPrice takes the UnitCost of the newest type-20 transaction;
            // otherwise it takes the oldest transaction that still has QtyLeft > 0. Either way it
            // falls back to 0. IsFuelInventoryItem is 1 when the part appears in FuelTransaction
            // or VendorFuelSitePump.
            StringBuilder strFinalSearch = new StringBuilder(string.Format(
                " SELECT Inventory.[Transaction].PartID, ISNULL(SUM(Inventory.[Transaction].QtyLeft), 0) AS AvailableQty INTO #TempInventoryPartTable FROM Inventory.[Transaction] WHERE Inventory.[Transaction].InOutStatus = 1 GROUP BY Inventory.[Transaction].PartID; DECLARE @CostingMethod INT SET @CostingMethod = (SELECT Value FROM faster.ApplicationSettings WHERE Setting = 'CostingMethod') SELECT DISTINCT Inventory.Part.PartID, Inventory.Part.PartNumber, Inventory.Part.PartName, Inventory.Part.PartDesc, Inventory.Part.Storeroom, Inventory.Part.BinLocation, CASE WHEN (@CostingMethod = 3) THEN ISNULL((SELECT TOP 1 UnitCost FROM Inventory.[Transaction] WHERE ([Transaction].InOutStatus = 1 AND [Transaction].PartID = Inventory.Part.PartID AND InventoryTransactionTypeID = 20) ORDER BY TransactionID DESC) , 0) ELSE ISNULL((SELECT TOP 1 UnitCost FROM Inventory.[Transaction] WHERE ([Transaction].InOutStatus = 1 AND [Transaction].PartID = Inventory.Part.PartID AND [Transaction].QtyLeft > 0) ORDER BY TransactionID), 0)END AS UnitPrice, faster.TLStoreroom.StoreroomDesc, TempInventoryPartTable.AvailableQty, faster.TLUnit.UnitMeasure, Inventory.PartStockSetting.HighLevel, Inventory.PartStockSetting.LowLevel, Inventory.PartStockSetting.ReorderPoint,Inventory.PartStockSetting.OrderLeadTime , Inventory.PartStockSetting.OrderLeadTimeDateCycleID ,Inventory.PartStockSetting.MeanTimeFailure ,Inventory.PartStockSetting.MeanTimeFailureDateCycleID, CAST((CASE WHEN (FT.TransactionID IS NULL AND VFSP.VendorFuelSitePumpID IS NULL) THEN 0 ELSE 1 END) AS BIT) IsFuelInventoryItem INTO #TempPartsMassUpdateSearch FROM Inventory.Part INNER JOIN faster.TLStoreroom ON faster.TLStoreroom.Storeroom = Inventory.Part.Storeroom LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID LEFT OUTER JOIN #TempInventoryPartTable TempInventoryPartTable ON TempInventoryPartTable.PartID = Inventory.Part.PartID INNER JOIN faster.TLUnit ON faster.TLUnit.UnitID = Inventory.PartPriceSetting.UnitOfIssue LEFT OUTER JOIN Security.UserStoreroom ON Security.UserStoreroom.Storeroom = Inventory.Part.Storeroom LEFT OUTER JOIN Security.RolePermission ON (Security.RolePermission.RoleID = Security.UserStoreroom.RoleID AND Security.RolePermission.PermissionID = {0} ) LEFT OUTER JOIN inventory.FuelTransaction FT ON inventory.part.PartID = FT.PartID AND FT.PartID IS NOT NULL LEFT OUTER JOIN vendor.VendorFuelSitePump VFSP ON inventory.part.PartID = VFSP.PartID AND VFSP.PartID IS NOT NULL  ", 80055));
            // Receives the filter text with every join kept, which this method does not use. Only
            // the return value, from which joins already in the base query have been removed, is
            // appended.
            string joinQuery;
            // The extra JOINs and the WHERE clause must follow the base FROM list directly, inside
            // the same SELECT INTO statement, so that the count below reflects the filter.
            strFinalSearch.Append(GetParameters(partsMassUpdateSearchCriteria, out joinQuery));
            // @@ROWCOUNT reports the statement just before it. Any statement inserted between the
            // SELECT INTO and this SELECT would change the count that the fetch compares against
            // the limit.
            strFinalSearch.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT DISTINCT TOP({0})* FROM #TempPartsMassUpdateSearch ", numberOfRecordToDisplay));
            // DROP TABLE returns no result set, so the drops at the end do not add to what the
            // reader sees after the two SELECTs.
            strFinalSearch.Append(" DROP TABLE #TempInventoryPartTable; DROP TABLE #TempPartsMassUpdateSearch;");
            return strFinalSearch.ToString();
        }

        /// <summary>
        /// This method provides the JOIN and WHERE queies by concatinating them with the FROM AND INNER JOIN query, if the search it performed.
        /// This method gives the dynamic join and where query accordning to the advance search fields.
        /// </summary>
        /// <param name="partsMassUpdateSearchCriteria">The search criteria from advance search on basis of which the join and where query will be formed</param>
        /// <param name="filterQuery">This parameter will refer to the value of advance search text paramters passed</param>
        public static string GetParameters(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria, out string filterQuery)
        {
            // Runs before any text is built. Operators and conditions are copied into the SQL text
            // as they are rather than bound as parameters, so anything outside the allowed lists
            // is rejected with ArgumentException.
            ValidateSearchOperators(partsMassUpdateSearchCriteria);
            // joinQuery gathers the extra JOINs, whereSelectQuery the WHERE clause, and
            // joinKeywordStringList the JOINs that the base query already has. Those JOINs are
            // wrapped in MassUpdateFieldSeparator so they can be cut out of the return value at
            // the end.
            StringBuilder joinQuery = new StringBuilder();
            StringBuilder searchQuery = new StringBuilder();

            // The WHERE clause always starts with the current user's storeroom permission test,
            // with the user ID formatted into the text. All search predicates follow it inside one
            // pair of parentheses.
            StringBuilder whereSelectQuery = new StringBuilder(string.Format(" WHERE Security.UserStoreroom.UserID = {0} AND Security.RolePermission.HasPermission = 1 ", Function.GetCurrentUserID()));
            string joinKeywordString;
            StringBuilder filterQueryString = new StringBuilder();
            List<string> joinKeywordStringList = new List<string>();
            bool multiSelectionQueryAdded;

            // Decides from the first search row alone whether the search group is joined to the
            // permission test with AND. With an empty value list, no AND is added.
            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList.Count > 0)
            {
                //append only when really required to perform the search.
                switch ((Fields)partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList[0])
                {
                    case Fields.PartCategory:
                    case Fields.VendorID:
                    case Fields.BinLocation:
                    case Fields.AlternateLocation:
                    case Fields.OrderLeadTime:
                    case Fields.MeanTimeFailure:
                    case Fields.OrderLeadTimeDateCycleID:
                    case Fields.MeanTimeFailureDateCycleID:
                    case Fields.PartCustomSpecNumber:
                    case Fields.PartCustomSpecDesc:
                    case Fields.PartCustomSpecQty:
                        // These are exactly the fields whose second-pass case writes a predicate
                        // even for an empty value, using '' or = 0, so they always need the AND.
                        whereSelectQuery.Append(" AND ");
                        break;

                    default:
                        // For every other field, a blank first value adds no AND.
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[0].Trim() != string.Empty)
                            whereSelectQuery.Append(" AND ");
                        break;
                }
            }

            // Opens the group that holds all search predicates. It is closed once both passes are
            // done.
            whereSelectQuery.Append(" ( ");
            multiSelectionQueryAdded = false;
            // First pass: only PartUsage rows, the one multi-selection field. Each row becomes a
            // SELECT PARTID subquery, and all of them share a single Inventory.Part.PartID IN (
            // ... ) list.
            for (int i = 0; i < partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count; i++)
            {
                switch (partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList[i])
                {
                    case (int)Fields.PartUsage:
                        // From the second PartUsage row on, the previous row's condition chooses
                        // the set operator: AND gives INTERSECT and OR gives UNION. The flag is
                        // still false for the first PartUsage row, so index i - 1 is never read at
                        // i = 0. Example: rows PartUsage0 AND PartUsage1 give IN ( SELECT ...
                        // @p_PartUsage0 INTERSECT SELECT ... @p_PartUsage1 ).
                        if (multiSelectionQueryAdded)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[i - 1].ToString().ToUpper() == Operators.AND.ToString())
                                whereSelectQuery.Append(" INTERSECT ");
                            else if (partsMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[i - 1].ToString().ToUpper() == Operators.OR.ToString())
                                whereSelectQuery.Append(" UNION ");
                        }

                        // The IN list is opened only once, detected by searching the text built so
                        // far.
                        if (!whereSelectQuery.ToString().Contains(" Inventory.Part.PartID IN ("))
                            whereSelectQuery.Append(" Inventory.Part.PartID IN ( ");

                        whereSelectQuery.Append(" SELECT PARTID FROM Inventory.PartUsage WHERE PartUsage ");

                        // An empty operator defaults to =. Otherwise the validated operator text,
                        // for example LIKE or >=, is inserted as it is. Every case in the second
                        // pass repeats this rule.
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartUsage{0} ", i));
                        multiSelectionQueryAdded = true;
                        break;
                }
            }

            // When PartUsage rows exist, their IN list is closed here. If other rows follow, one
            // condition links the two: the condition stored just before the first non-PartUsage
            // row. Example: IDs [PartUsage, PartUsage, PartNumber] give index 2 and use condition
            // 1, while [PartNumber, PartUsage] give index 0 and use condition 0.
            var multiSelectionFieldsCount = GetMultiSelectionFieldsCount(partsMassUpdateSearchCriteria);
            if (multiSelectionFieldsCount > 0)
            {
                whereSelectQuery.Append(" ) ");
                if ((partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count - multiSelectionFieldsCount) > 0)
                {
                    var index = GetIndexOfFirstNonMultiSelectionField(partsMassUpdateSearchCriteria);
                    whereSelectQuery.Append(string.Format(" {0} ", partsMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[index == 0 ? index : index - 1]));
                }
            }



            // Second pass: one parenthesised predicate for each non-PartUsage row, in list order,
            // plus any JOIN the column needs. Joins that the base query already has are
            // deduplicated through joinKeywordStringList. Other joins are deduplicated by
            // searching joinQuery for a column name in their ON clause.
            for (int i = 0; i < partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count; i++)
            {
                switch ((Fields)partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList[i])
                {
                    case Fields.PartStatus:
                        // The IXLATOPartStatus join is added only once, detected by the PartStatus
                        // column text in its ON clause.
                        if (!joinQuery.ToString().Contains("Inventory.Part.PartStatus"))
                            joinQuery.Append(" INNER JOIN faster.IXLATOPartStatus ON faster.IXLATOPartStatus.PartStatus = Inventory.Part.PartStatus ");

                        whereSelectQuery.Append(" ( Inventory.Part.PartStatus ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartStatus{0} ", i));

                        // With an operator containing <>, rows whose column is NULL are added with
                        // OR, because in SQL NULL <> value is not true and those rows would
                        // otherwise be left out. Most cases below repeat this pattern.
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.Part.PartStatus IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartName:
                        whereSelectQuery.Append(" ( Inventory.Part.PartName ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartName{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.Part.PartName IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.BinLocation:
                        whereSelectQuery.Append(" ( Inventory.Part.BinLocation ");

                        // Fields with this branch test for the exact empty string without
                        // trimming. An empty value compares the column against '' instead of a
                        // parameter. With <>, the column must be non-empty and not NULL; otherwise
                        // an empty or NULL column matches, and the OR stays inside this row's
                        // parentheses.
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_BinLocation{0} ", i));
                        }
                        else
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.Part.BinLocation IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.Part.BinLocation IS NULL");
                        }
                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartNumber:
                        whereSelectQuery.Append(" ( Inventory.Part.PartNumber ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartNumber{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.Part.PartNumber IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.AlternateLocation:
                        whereSelectQuery.Append(" ( Inventory.Part.AlternateLocation ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");

                            whereSelectQuery.Append(string.Format(" @p_AlternateLocation{0} ", i));
                        }
                        else
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.Part.AlternateLocation IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.Part.AlternateLocation IS NULL");
                        }

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.HighLevel:
                        // HighLevel, LowLevel, ReorderPoint and the other stock fields read
                        // Inventory.PartStockSetting, which the base query already LEFT JOINs.
                        whereSelectQuery.Append(" ( Inventory.PartStockSetting.HighLevel ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_HighLevel{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartStockSetting.HighLevel IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        // The join is stored wrapped in separators. The list keeps it only once,
                        // however many stock fields are searched, and it is later cut out of the
                        // returned text so the base query's join is not repeated.
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.LowLevel:
                        whereSelectQuery.Append(" ( Inventory.PartStockSetting.LowLevel ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_LowLevel{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartStockSetting.LowLevel IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.ReorderPoint:
                        // ReorderPoint, like AutoOrder and IsTaxExempt below, adds no IS NULL
                        // alternative. With <>, a part with no matching setting row therefore does
                        // not match.
                        whereSelectQuery.Append(" ( Inventory.PartStockSetting.ReorderPoint ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_ReorderPoint{0} ", i));
                        whereSelectQuery.Append(" ) ");
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.OrderLeadTime:
                        whereSelectQuery.Append(" ( Inventory.PartStockSetting.OrderLeadTime ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_OrderLeadTime{0} ", i));
                        }
                        else
                        {
                            // In SQL the stock field's empty-value branch compares the column with
                            // '' in the same way as the text fields.
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.PartStockSetting.OrderLeadTime IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.PartStockSetting.OrderLeadTime IS NULL");
                        }
                        whereSelectQuery.Append(" ) ");

                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.MeanTimeFailure:
                        whereSelectQuery.Append(" ( Inventory.PartStockSetting.MeanTimeFailure ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");

                            whereSelectQuery.Append(string.Format(" @p_MeanTimeFailure{0} ", i));
                        }
                        else
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.PartStockSetting.MeanTimeFailure IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.PartStockSetting.MeanTimeFailure IS NULL");
                        }

                        whereSelectQuery.Append(" ) ");
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.MarkUp:
                        // Price fields read Inventory.PartPriceSetting. The value bound for MarkUp
                        // has already been divided by 100 in SetParameters.
                        whereSelectQuery.Append(" ( Inventory.PartPriceSetting.MarkUp ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_MarkUp{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartPriceSetting.MarkUp IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        // PartPriceSetting is also joined in the base query, so it goes through
                        // the separator list and is cut out of the return value in the same way as
                        // PartStockSetting.
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.MarkupBy:
                        whereSelectQuery.Append(" ( Inventory.PartPriceSetting.MarkupBy ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_MarkupBy{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartPriceSetting.MarkupBy IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.WarrantyDateLength:
                        // The warranty tables are not in the base query, so their joins go
                        // straight into joinQuery. The PartWarranty join must come before the
                        // date-cycle join, whose ON clause refers to PartWarranty.PartWarrantyID.
                        if (!joinQuery.ToString().Contains("Inventory.PartWarranty.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartWarranty ON Inventory.PartWarranty.PartID = Inventory.Part.PartID  ");

                        if (!joinQuery.ToString().Contains("Inventory.PartWarrantyDateCycle.PartWarrantyID"))
                            joinQuery.Append(" INNER JOIN Inventory.PartWarrantyDateCycle ON Inventory.PartWarrantyDateCycle.PartWarrantyID = Inventory.PartWarranty.PartWarrantyID ");

                        whereSelectQuery.Append(" ( Inventory.PartWarrantyDateCycle.WarrantyDateCycleLength ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_WarrantyDateLength{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartWarrantyDateCycle.WarrantyDateCycleLength IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.WarrantyMeterLength:
                        // Shares the PartWarranty join with the date-cycle fields. Whichever
                        // warranty field is searched first adds it.
                        if (!joinQuery.ToString().Contains("Inventory.PartWarranty.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartWarranty ON Inventory.PartWarranty.PartID = Inventory.Part.PartID ");

                        if (!joinQuery.ToString().Contains("Inventory.PartWarrantyMeterCycle.PartWarrantyID"))
                            joinQuery.Append(" INNER JOIN Inventory.PartWarrantyMeterCycle  ON Inventory.PartWarrantyMeterCycle.PartWarrantyID = Inventory.PartWarranty.PartWarrantyID ");

                        whereSelectQuery.Append(" ( Inventory.PartWarrantyMeterCycle.WarrantyMeterCycleLength ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_WarrantyMeterLength{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartWarrantyMeterCycle.WarrantyMeterCycleLength IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.WarrantyDateCycleID:
                        if (!joinQuery.ToString().Contains("Inventory.PartWarranty.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartWarranty ON Inventory.PartWarranty.PartID = Inventory.Part.PartID ");

                        if (!joinQuery.ToString().Contains("Inventory.PartWarrantyDateCycle.PartWarrantyID"))
                            joinQuery.Append(" INNER JOIN Inventory.PartWarrantyDateCycle ON Inventory.PartWarrantyDateCycle.PartWarrantyID = Inventory.PartWarranty.PartWarrantyID ");

                        // DateCycleID filtering also needs the IXLATODateCycle join. It is
                        // deduplicated by its own column name, like the warranty joins above it.
                        if (!joinQuery.ToString().Contains("faster.IXLATODateCycle.DateCycleID"))
                            joinQuery.Append(" INNER JOIN faster.IXLATODateCycle ON faster.IXLATODateCycle.DateCycleID = Inventory.PartWarrantyDateCycle.DateCycleID ");

                        // Compares the date cycle's DateCycleID with the bound integer. The
                        // IXLATODateCycle join above is required only for this field.
                        whereSelectQuery.Append(" ( Inventory.PartWarrantyDateCycle.DateCycleID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_WarrantyDateCycleID{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartWarrantyDateCycle.DateCycleID IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.WarrantyMeterCycleID:
                        if (!joinQuery.ToString().Contains("Inventory.PartWarranty.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartWarranty ON Inventory.PartWarranty.PartID = Inventory.Part.PartID ");

                        if (!joinQuery.ToString().Contains("Inventory.PartWarrantyMeterCycle.PartWarrantyID"))
                            joinQuery.Append(" INNER JOIN Inventory.PartWarrantyMeterCycle ON Inventory.PartWarrantyMeterCycle.PartWarrantyID = Inventory.PartWarranty.PartWarrantyID ");

                        // TLMeterType is joined on the meter cycle's MeterTypeID, so it has to
                        // follow the PartWarrantyMeterCycle join. The predicate compares
                        // PartWarrantyMeterCycle.MeterTypeID itself.
                        if (!joinQuery.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            joinQuery.Append(" INNER JOIN faster.TLMeterType ON faster.TLMeterType.MeterTypeID = Inventory.PartWarrantyMeterCycle.MeterTypeID ");

                        whereSelectQuery.Append(" ( Inventory.PartWarrantyMeterCycle.MeterTypeID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_WarrantyMeterCycleID{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartWarrantyMeterCycle.MeterTypeID IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartCustomSpecName:
                        // All custom-spec fields share one PartCustomSpec join, added by whichever
                        // of them is searched first.
                        if (!joinQuery.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");

                        whereSelectQuery.Append(" ( Inventory.PartCustomSpec.PartCustomSpecName ");

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartCustomSpecName{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartCustomSpec.PartCustomSpecName IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartCustomSpecNumber:
                        if (!joinQuery.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");

                        whereSelectQuery.Append(" ( Inventory.PartCustomSpec.PartCustomSpecNumber ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_PartCustomSpecNumber{0} ", i));
                        }
                        else
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.PartCustomSpec.PartCustomSpecNumber IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.PartCustomSpec.PartCustomSpecNumber IS NULL");
                        }
                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartCustomSpecDesc:
                        if (!joinQuery.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");

                        whereSelectQuery.Append(" ( Inventory.PartCustomSpec.PartCustomSpecDesc ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_PartCustomSpecDesc{0} ", i));
                        }
                        else
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.PartCustomSpec.PartCustomSpecDesc IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.PartCustomSpec.PartCustomSpecDesc IS NULL");
                        }
                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartCustomSpecQty:
                        if (!joinQuery.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");

                        whereSelectQuery.Append(" ( Inventory.PartCustomSpec.PartCustomSpecQty ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_PartCustomSpecQty{0} ", i));
                        }
                        else
                        {
                            // PartCustomSpecQty's empty-value branch differs from the text fields:
                            // with <> it becomes IS NOT NULL, and otherwise it becomes = 0. An
                            // empty value therefore finds rows whose quantity is 0.
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = 0");
                        }
                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartSubstituteID:
                        // The PartSubstitute join is detected by its PartID column text. The
                        // FacilityID case below can add the same join, and the check keeps it to
                        // one copy.
                        if (!joinQuery.ToString().Contains("Inventory.PartSubstitute.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartSubstitute ON Inventory.PartSubstitute.PartID = Inventory.Part.PartID ");

                        whereSelectQuery.Append(" ( Inventory.PartSubstitute.PartSubstituteID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartSubstituteID{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartSubstitute.PartSubstituteID IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartStockTypeID:
                        whereSelectQuery.Append(" ( Inventory.Part.PartStockTypeID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartStockTypeID{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.Part.PartStockTypeID IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartCategory:
                        whereSelectQuery.Append(" ( Inventory.Part.PartCategory ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_PartCategory{0} ", i));
                        }
                        else
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.Part.PartCategory IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.Part.PartCategory IS NULL");
                        }
                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartTypeID:
                        whereSelectQuery.Append(" ( Inventory.Part.PartTypeID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartTypeID{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.Part.PartTypeID IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.VendorID:
                        whereSelectQuery.Append(" ( Inventory.Part.VendorID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_VendorID{0} ", i));
                        }
                        else
                        {
                            // VendorID and the two DateCycleID fields below also use the
                            // empty-value branch, comparing the column with '' when no value is
                            // given.
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.Part.VendorID IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.Part.VendorID IS NULL");
                        }
                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.OrderLeadTimeDateCycleID:
                        whereSelectQuery.Append(" ( Inventory.PartStockSetting.OrderLeadTimeDateCycleID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_OrderLeadTimeDateCycleID{0} ", i));
                        }
                        else
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.PartStockSetting.OrderLeadTimeDateCycleID IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.PartStockSetting.OrderLeadTimeDateCycleID IS NULL");
                        }
                        whereSelectQuery.Append(" ) ");

                        // The stock date-cycle fields also read PartStockSetting and share its
                        // single separator-wrapped join.
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.MeanTimeFailureDateCycleID:
                        whereSelectQuery.Append(" ( Inventory.PartStockSetting.MeanTimeFailureDateCycleID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            else
                                whereSelectQuery.Append(" = ");
                            whereSelectQuery.Append(string.Format(" @p_MeanTimeFailureDateCycleID{0} ", i));
                        }
                        else
                        {
                            if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                                whereSelectQuery.Append(" <> '' AND Inventory.PartStockSetting.MeanTimeFailureDateCycleID IS NOT NULL ");
                            else
                                whereSelectQuery.Append(" = '' OR Inventory.PartStockSetting.MeanTimeFailureDateCycleID IS NULL");
                        }
                        whereSelectQuery.Append(" ) ");

                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.StoreroomCode:
                        // StoreroomCode compares TLStoreroom.Storeroom, a table the base query
                        // already INNER JOINs. This join entry is bound as @p_Storeroom in
                        // SetParameters.
                        whereSelectQuery.Append(" ( faster.TLStoreroom.Storeroom ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_Storeroom{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR faster.TLStoreroom.Storeroom IS NULL ");

                        whereSelectQuery.Append(" ) ");

                        // Recorded in the separator list like the other base-query joins, so it is
                        // cut out of the return value and appears only in filterQuery.
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " INNER JOIN faster.TLStoreroom ON faster.TLStoreroom.Storeroom = Inventory.Part.Storeroom ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.FacilityID:
                        // FacilityID filters on TLStoreroom.StoreroomDesc through
                        // @p_StoreroomDesc. It also adds the PartSubstitute join when that join is
                        // not already present.
                        if (!joinQuery.ToString().Contains("Inventory.PartSubstitute.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartSubstitute ON Inventory.PartSubstitute.PartID = Inventory.Part.PartID ");

                        whereSelectQuery.Append(" ( faster.TLStoreroom.StoreroomDesc ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_StoreroomDesc{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR faster.TLStoreroom.StoreroomDesc IS NULL ");

                        whereSelectQuery.Append(" ) ");

                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " INNER JOIN faster.TLStoreroom ON faster.TLStoreroom.Storeroom = Inventory.Part.Storeroom ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.UnitOfOrder:
                        whereSelectQuery.Append(" ( Inventory.PartPriceSetting.UnitOfOrder ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_UnitOfOrder{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartPriceSetting.UnitOfOrder IS NULL ");

                        whereSelectQuery.Append(" ) ");

                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.AutoOrder:
                        // The boolean is compared with the bound bit parameter. No NULL
                        // alternative is added, even for <>.
                        whereSelectQuery.Append(" ( Inventory.PartStockSetting.AutoOrder ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_AutoOrder{0} ", i));

                        whereSelectQuery.Append(" ) ");

                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.IsTaxExempt:
                        whereSelectQuery.Append(" ( Inventory.PartPriceSetting.IsTaxExempt ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_IsTaxExempt{0} ", i));

                        whereSelectQuery.Append(" ) ");

                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    case Fields.UnitOfIssue:
                        whereSelectQuery.Append(" ( Inventory.PartPriceSetting.UnitOfIssue ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_UnitOfIssue{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartPriceSetting.UnitOfIssue IS NULL ");

                        whereSelectQuery.Append(" ) ");

                        // UnitOfIssue needs PartPriceSetting and then TLUnit, which joins on
                        // PartPriceSetting.UnitOfIssue. Both joins are in the base query, so both
                        // go in the separator list.
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }

                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " INNER JOIN faster.TLUnit ON faster.TLUnit.UnitID = Inventory.PartPriceSetting.UnitOfIssue  ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }

                        break;

                    // The custom-spec category and type IDs reuse the shared PartCustomSpec join.
                    case Fields.PartCustomSpecCategoryID:
                        if (!joinQuery.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");

                        whereSelectQuery.Append(" ( Inventory.PartCustomSpec.PartCustomSpecCategoryID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartCustomSpecCategoryID{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartCustomSpec.PartCustomSpecCategoryID IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.PartCustomSpecTypeID:
                        if (!joinQuery.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            joinQuery.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");

                        whereSelectQuery.Append(" ( Inventory.PartCustomSpec.PartCustomSpecTypeID ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_PartCustomSpecTypeID{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartCustomSpec.PartCustomSpecTypeID IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        break;

                    case Fields.UnitMultiplier:
                        whereSelectQuery.Append(" ( Inventory.PartPriceSetting.UnitMultiplier ");
                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            whereSelectQuery.Append(partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                        else
                            whereSelectQuery.Append(" = ");

                        whereSelectQuery.Append(string.Format(" @p_UnitMultiplier{0} ", i));

                        if (partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Contains("<>"))
                            whereSelectQuery.Append(" OR Inventory.PartPriceSetting.UnitMultiplier IS NULL ");

                        whereSelectQuery.Append(" ) ");
                        joinKeywordString = string.Format("{0}{1}{0}", StringResources.MassUpdateFieldSeparator, " LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                        if (!joinKeywordStringList.Contains(joinKeywordString))
                        {
                            joinKeywordStringList.Add(joinKeywordString);
                            joinQuery.Append(joinKeywordString);
                        }
                        break;

                    // Unknown field IDs write no predicate, but the connector step below still
                    // runs for them.
                    default:
                        break;
                }

                //Adds the common queries for and operators on the basis of the conditions passed from the UI for advance search.
                //Will be same for all parameters of advance search.
                if ((partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count - multiSelectionFieldsCount) > 1 && !CheckIfMultiSelectionField(partsMassUpdateSearchCriteria, i))
                {
                    // Connectors are written only when there are at least two non-PartUsage rows
                    // and the current row is not PartUsage. Row 0 with an empty condition defaults
                    // to AND. The last row appends its own condition entry, and when that entry is
                    // empty only spaces are added.
                    if (i == 0 && string.IsNullOrEmpty(partsMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[i]))
                    {
                        whereSelectQuery.Append(" AND ");
                    }
                    else if ((i + 1) != partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count)
                    {
                        // For a middle row, the connector is the condition stored just before the
                        // next non-PartUsage row, which skips any PartUsage rows in between.
                        // Example: IDs [PartNumber, PartUsage, PartName] at i = 0 give next index
                        // 2 and use condition 1.
                        var index = GetIndexOfNextNonMultiSelectionField(partsMassUpdateSearchCriteria, i + 1);
                        whereSelectQuery.Append(string.Format(" {0} ", partsMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[index == 0 ? index : index - 1]));
                    }
                    else
                        whereSelectQuery.Append(string.Format(" {0} ", partsMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[i]));
                }
            }

            // Closes the search group opened before the PartUsage pass.
            whereSelectQuery.Append(" ) ");
            // The WHERE text is appended after the joins, and searchQuery takes a copy of the
            // combined text before anything is removed.
            joinQuery.Append(whereSelectQuery);
            searchQuery.Append(joinQuery);
            // Each separator-wrapped join is removed from joinQuery, so the returned text leaves
            // out joins the base query already has. searchQuery loses only the separators, so it
            // keeps those joins. Example: a HighLevel-only search returns just the WHERE clause,
            // while filterQuery starts with the PartStockSetting LEFT OUTER JOIN.
            if (joinKeywordStringList.Count > 0)
            {
                foreach (string item in joinKeywordStringList)
                {
                    joinQuery.Replace(item, string.Empty);
                    searchQuery.Replace(StringResources.MassUpdateFieldSeparator, string.Empty);
                }
            }
            // The out value carries the full join-plus-WHERE text, for callers that build a query
            // without the base joins.
            filterQuery = searchQuery.ToString();
            return joinQuery.ToString();
        }

        /// <summary>
        /// This method provides the string of all parameters and their values added in the advance search procedure.
        /// This string constains parameters and their values seperated by comma.
        /// </summary>
        /// <param name="partsMassUpdateSearchCriteria">The search criteria from advance search on basis of which the parameters will be added</param>
        public static string GetParametersString(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria)
        {
            // Opens a tenant connection manager only to get a command that can hold parameters.
            // SetParameters builds them, and its name, type and value text is returned. The
            // command is never executed.
            string parameters = string.Empty;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand())
                {
                    parameters = SetParameters(ctx, cmd, partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList, partsMassUpdateSearchCriteria.AdvanceSearchFieldValueList);
                }
            }
            return parameters;
        }

        /// <summary>
        /// This method ensures that the comparison operators are T-SQL comparison operators and the conditions are AND/OR
        /// </summary>
        /// <param name="partsMassUpdateSearchCriteria">The PartsMassUpdateSearchCriteria type object</param>
        private static void ValidateSearchOperators(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria)
        {
            // Allowed operators, compared case-insensitively after runs of whitespace are
            // collapsed, so ' not   like ' passes as NOT LIKE. Blank entries are skipped, and an
            // exactly empty operator becomes = in GetParameters.
            string[] comparisonOperators = { "=", "<>", "!=", "<", ">", "<=", ">=", "!<", "!>", "LIKE", "NOT LIKE" };
            foreach (string searchOperator in partsMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList)
            {
                if (string.IsNullOrWhiteSpace(searchOperator))
                    continue;
                // Splitting with a null separator array splits on any whitespace. Only the check
                // uses this normalized form; GetParameters still inserts the operator text as it
                // was given.
                string normalizedOperator = string.Join(" ", searchOperator.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                if (!comparisonOperators.Contains(normalizedOperator, StringComparer.OrdinalIgnoreCase))
                    throw new ArgumentException("Invalid search operator.");
            }
            foreach (string condition in partsMassUpdateSearchCriteria.AdvanceSearchFieldConditionList)
            {
                if (string.IsNullOrWhiteSpace(condition))
                    continue;
                // Conditions must equal the AND or OR names of the Operators enum after trimming
                // and upper-casing. Blank conditions are allowed through.
                string normalizedCondition = condition.Trim().ToUpper();
                if (normalizedCondition != Operators.AND.ToString() && normalizedCondition != Operators.OR.ToString())
                    throw new ArgumentException("Invalid search condition.");
            }
        }

        /// <summary>
        /// This method gets count of the Advanced search field of type multi selection
        /// </summary>
        /// <param name="partsMassUpdateSearchCriteria">The PartsMassUpdateSearchCriteria type object</param>
        private static int GetMultiSelectionFieldsCount(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria)
        {
            // Counts PartUsage IDs, the only field handled as multi-selection. Each repeated
            // PartUsage row adds one to the count.
            return partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count(i => i == (int)Fields.PartUsage);
        }

        /// <summary>
        /// This method checks if the current field is of type multi selection
        /// </summary>
        /// <param name="partsMassUpdateSearchCriteria">The PartsMassUpdateSearchCriteria type object</param>
        /// <param name="count">Index of the paratmer in the collection</param>
        private static bool CheckIfMultiSelectionField(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria, int count)
        {
            // Casts the ID at the given index to Fields and compares it with PartUsage. An index
            // past the end of the list throws ArgumentOutOfRangeException.
            return ((Fields)partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList[count]).Equals(Fields.PartUsage);
        }
        /// <summary>
        /// This method gets the index of first non multi selection field
        /// </summary>
        /// <param name="partsMassUpdateSearchCriteria">The PartsMassUpdateSearchCriteria type object</param>
        private static int GetIndexOfFirstNonMultiSelectionField(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria)
        {
            // Finds the first non-PartUsage ID value and then its position. IndexOf searches by
            // value, so the result is that value's first position. It is called only when at least
            // one non-PartUsage row exists, so a match is always found.
            return partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.IndexOf(partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.FirstOrDefault(i => i != (int)Fields.PartUsage));
        }
        /// <summary>
        /// This method gets the index of next non multi selection field
        /// </summary>
        /// <param name="partsMassUpdateSearchCriteria">The PartsMassUpdateSearchCriteria type object</param>
        /// <param name="currentIndex">Current index in the colllection, from where to find the next non multi selection filed</param>
        private static int GetIndexOfNextNonMultiSelectionField(PartsMassUpdateSearchCriteria partsMassUpdateSearchCriteria, int currentIndex)
        {
            // Returns currentIndex itself when that row is not PartUsage. Otherwise it takes the
            // first non-PartUsage ID from currentIndex onward and looks up its position.
            int result = 0;
            if (!CheckIfMultiSelectionField(partsMassUpdateSearchCriteria, currentIndex))
                return currentIndex;
            if (partsMassUpdateSearchCriteria != null)
                result = partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.IndexOf(partsMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Skip(currentIndex).FirstOrDefault(i => i != (int)Fields.PartUsage));
            // When no later non-PartUsage ID exists, FirstOrDefault yields 0, and if 0 is not in
            // the list IndexOf returns -1, giving currentIndex + 1. Because IndexOf searches from
            // the start, an ID that also appears earlier resolves to the earlier position.
            return result < 0 ? ++currentIndex : result;
        }
        #endregion
    }
}
