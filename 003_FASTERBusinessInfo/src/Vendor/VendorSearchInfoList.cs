/*
 * Searches vendors and returns a read-only list capped at a configured maximum, setting
 * ExceedsMaxRecords when more rows matched. GetInfoList runs one of two stored procedures chosen
 * by the exact-match flag and passes the same search text as both name and code.
 * GetAdvancedResultsInfoList builds a SQL batch from the supplied VendorSearchCriteria and binds a
 * parameter for each filter that batch uses. Both fetches expect two result sets, a single match
 * count followed by the vendor rows, and both pass the search text through SQLSpecialCharacters
 * first. The batch builder and the parameter binding in the advanced fetch test the same
 * conditions, so each placeholder gets exactly one value.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Text;
using System.Text.RegularExpressions;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// VendorSearchInfoList (read only object).<br/>
    /// This is a generated <see cref="VendorSearchInfoList"/> BusinessInfo.
    /// </summary>
    [Serializable()]
    public partial class VendorSearchInfoList : ReadOnlyListBase<VendorSearchInfoList, VendorSearchInfo>
    {
        #region Constructor

        /// <summary>
        /// Instances come only from the data portal via the two static getters.
        /// </summary>
        private VendorSearchInfoList() { }

        #endregion

        #region Data Access

        /// <summary>
        /// Check whether the user has the permission or the right to get the list
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so neither getter throws its SecurityException.
            return true;
        }

        /// <summary>
        /// Gets the object identified by the criteria.
        /// </summary>
        /// <param name="searchString">Which string will be searched in database</param>
        /// <param name="exactMatchFlag">Does search have to be just exact matching?</param>
        public static VendorSearchInfoList GetInfoList(string searchString, bool exactMatchFlag)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VendorSearchInfoList).Name));
            }

            // Wrapping the arguments in BasicSearchCriteria routes the data portal to the
            // stored-procedure fetch, while a VendorSearchCriteria goes to the advanced fetch.
            return DataPortal.Fetch<VendorSearchInfoList>(new BasicSearchCriteria(searchString, exactMatchFlag));
        }

        /// <summary>
        /// Gets the object identified by the criteria.
        /// </summary>
        /// <param name="vendorSearchCriteria">Advanced search criteria</param>
        public static VendorSearchInfoList GetAdvancedResultsInfoList(VendorSearchCriteria vendorSearchCriteria)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VendorSearchInfoList).Name));
            }

            return DataPortal.Fetch<VendorSearchInfoList>(vendorSearchCriteria);
        }

        #region Criteria
        [Serializable()]
        private class BasicSearchCriteria
        {
            private readonly bool _exactMatchFlag;
            /// <summary>
            /// The constructor replaces this empty default with whatever it receives, null
            /// included. SQLSpecialCharacters then fails on null, since Regex.IsMatch rejects a
            /// null input.
            /// </summary>
            private readonly string _searchString = string.Empty;

            public string SearchString
            {
                get { return _searchString; }
            }

            public bool ExactMatchFlag
            {
                get { return _exactMatchFlag; }
            }

            public BasicSearchCriteria(string searchString, bool exactMatchFlag)
            {
                _searchString = searchString;
                _exactMatchFlag = exactMatchFlag;
            }
        }

        #endregion

        private void DataPortal_Fetch(BasicSearchCriteria criteria)
        {
            // The list is unlocked and change events paused for the load; both are restored at the
            // end.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            // Maximum rows to show, looked up by the vendor search key. It is sent to the
            // procedure and compared with the count the procedure returns.
            var searchMaxCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.VendorSearchMaxCount.ToString());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.ExactMatchFlag)))
            {
                // The same escaped text is bound to both name and code, so a match on either
                // column qualifies.
                cmd.Parameters.Add(ctx.CreateParameter("@p_VendorName", SQLSpecialCharacters(criteria.SearchString)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCode", SQLSpecialCharacters(criteria.SearchString)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecordToDisplay", searchMaxCount));

                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // The first result set holds one NumberOfRecord row, and the vendor rows
                    // follow in the next set. If the first set is empty, the list stays empty and
                    // ExceedsMaxRecords stays false.
                    if (dr.Read())
                    {
                        // Example: with a maximum of 50, a count of 51 sets the flag and a count
                        // of 50 does not.
                        ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > searchMaxCount; //if true, show the warning
                        if (dr.NextResult())
                        {
                            while (dr.Read())
                            {
                                this.Add(new VendorSearchInfo(dr));
                            }
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(VendorSearchCriteria vendorSearchCriteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            var searchMaxCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.VendorSearchMaxCount.ToString());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.Text, GetSearchQuery(vendorSearchCriteria, searchMaxCount)))
            {
                // Each parameter is added under exactly the condition GetConditionalParameters
                // uses to write its placeholder, so the two must change together. Category and
                // status treat zero as unset; search text, city and state treat the empty string
                // as unset.
                if (vendorSearchCriteria.SearchString != string.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorName", SQLSpecialCharacters(vendorSearchCriteria.SearchString)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCode", SQLSpecialCharacters(vendorSearchCriteria.SearchString)));
                }
                if (vendorSearchCriteria.VendorCategoryID != 0)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCategoryID", vendorSearchCriteria.VendorCategoryID));
                }
                if (vendorSearchCriteria.VendorCity != string.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCity", vendorSearchCriteria.VendorCity));
                }
                if (vendorSearchCriteria.VendorState != string.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorState", vendorSearchCriteria.VendorState));
                }
                if (vendorSearchCriteria.VendorStatusID != 0)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorStatusID", vendorSearchCriteria.VendorStatusID));
                }

                // Logs the SQL text with its placeholders, not the bound values.
                Logger.Info(cmd.CommandText.ToString());

                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        // Here NumberOfRecord counts the rows copied into the temp table. SET
                        // ROWCOUNT caps that copy at the maximum plus 10, so any count above the
                        // maximum still raises the warning.
                        ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > searchMaxCount; //if true, show the warning
                        if (dr.NextResult())
                        {
                            while (dr.Read())
                            {
                                this.Add(new VendorSearchInfo(dr));
                            }
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Get stored procedure name by user's selection: equal or contains searchType
        /// </summary>
        /// <param name="exactMatchFlag"></param>
        private string GetStoredProcedure(bool exactMatchFlag)
        {
            if (exactMatchFlag)
            {
                return "vendor.VendorSearchExactGet";
            }
            else
            {
                return "vendor.VendorSearchContainsGet";
            }
        }

        /// <summary>
        /// Builds one batch that copies matching vendors into #TempVendorSearch and reports how
        /// many were copied. It then returns the first numberOfRecordToDisplay of them ordered by
        /// name, then code, and finally drops the table.
        /// </summary>
        private string GetSearchQuery(VendorSearchCriteria vendorSearchCriteria, int numberOfRecordToDisplay)
        {
            // Caps the copy at ten rows past the display limit, which is enough to show the limit
            // was passed without copying every match. Example: with 50, at most 60 rows are
            // copied; 75 matches give a count of 60, which exceeds 50 and sets the flag, while
            // only 50 rows are returned.
            var searchQuery = new StringBuilder(String.Format("SET ROWCOUNT {0} ", numberOfRecordToDisplay + 10));

            //Insert all the values in the #TempVendorSearch table
            searchQuery.Append("SELECT DISTINCT Vendors.VendorID, VendorName, VendorCode, VendorPhone, VendorCity, VendorState, VendorStatus, faster.fx_VendorCategories(Vendors.VendorID) AS VendorCategory INTO #TempVendorSearch FROM vendor.Vendors LEFT OUTER JOIN faster.IXLATOVendorStatus ON Vendors.VendorStatusID = faster.IXLATOVendorStatus.VendorStatusID LEFT OUTER JOIN vendor.VendorAddress ON Vendors.VendorID = VendorAddress.VendorID LEFT OUTER JOIN vendor.VendorCategory ON Vendors.VendorID = VendorCategory.VendorID ");

            //Insert conditional parameters by user filtering selection
            string strConditionalParameters = string.Empty;
            strConditionalParameters = GetConditionalParameters(vendorSearchCriteria);
            searchQuery.Append(strConditionalParameters);

            // The base SELECT contains no WHERE, so this detects whether GetConditionalParameters
            // opened one and joins the address-type filter with AND or lets it open the clause.
            // That filter keeps rows whose joined AddressTypeID is null; because the join is LEFT
            // OUTER, this includes vendors with no address row.
            if (searchQuery.ToString().Contains(@"WHERE"))
            {
                searchQuery.Append(@"AND ([vendor].[VendorAddress].AddressTypeID is null)");
            }
            else
            {
                searchQuery.Append(" WHERE ([vendor].[VendorAddress].AddressTypeID is null) ");
            }

            // @@ROWCOUNT is read right after the SELECT INTO statement this ORDER BY ends, so
            // nothing may go between them. The reader takes that count as its first result set.
            searchQuery.Append(" ORDER BY VendorName ASC, VendorCode ASC");

            //Show only data that will be shown on the database table and display the row count at first step
            searchQuery.Append(String.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT TOP({0}) * FROM #TempVendorSearch ORDER BY VendorName ASC, VendorCode ASC DROP Table #TempVendorSearch;", numberOfRecordToDisplay));

            return searchQuery.ToString();
        }

        private string GetConditionalParameters(VendorSearchCriteria vendorSearchCriteria)
        {
            var conditionalParameters = new StringBuilder();
            bool firstParameter = true;

            // When present, the search text is always the first filter, so it never needs the AND
            // form.
            if (vendorSearchCriteria.SearchString != string.Empty)
            {
                if (vendorSearchCriteria.ExactMatchFlag)
                {
                    conditionalParameters.Append(" WHERE (([VendorName] = @p_VendorName) OR ([VendorCode] = @p_VendorCode)) ");
                }
                else
                {
                    conditionalParameters.Append(" WHERE ([Vendors].[VendorName] LIKE '%' +  @p_VendorName + '%' OR [Vendors].[VendorCode] LIKE '%' +  @p_VendorCode + '%' )");
                }
                firstParameter = false;
            }

            if (vendorSearchCriteria.VendorCategoryID != 0)
            {
                if (firstParameter)
                {
                    conditionalParameters.Append(" WHERE ([VendorCategory].[VendorCategoryID] = @p_VendorCategoryID) ");
                    firstParameter = false;
                }
                else
                {
                    conditionalParameters.Append(" AND ([VendorCategory].[VendorCategoryID] = @p_VendorCategoryID) ");
                }
            }

            if (vendorSearchCriteria.VendorCity != string.Empty)
            {
                if (firstParameter)
                {
                    if (vendorSearchCriteria.ExactMatchFlag)
                    {
                        conditionalParameters.Append(@" WHERE ([VendorAddress].[VendorCity] = @p_VendorCity) ");
                    }
                    else
                    {
                        conditionalParameters.Append(@" WHERE ([VendorAddress].[VendorCity] LIKE '%' +  @p_VendorCity + '%' )");
                    }
                    firstParameter = false;
                }
                else
                {
                    if (vendorSearchCriteria.ExactMatchFlag)
                    {
                        conditionalParameters.Append(@" AND ([VendorAddress].[VendorCity] = @p_VendorCity) ");
                    }
                    else
                    {
                        conditionalParameters.Append(@" AND ([VendorAddress].[VendorCity] LIKE '%' +  @p_VendorCity + '%' )");
                    }
                }
            }

            if (vendorSearchCriteria.VendorState != string.Empty)
            {
                if (firstParameter)
                {
                    if (vendorSearchCriteria.ExactMatchFlag)
                    {
                        conditionalParameters.Append(@" WHERE ([VendorAddress].[VendorState] = @p_VendorState)");
                    }
                    else
                    {
                        conditionalParameters.Append(@" WHERE ([VendorAddress].[VendorState] LIKE '%' +  @p_VendorState + '%' )");
                    }
                    firstParameter = false;
                }
                else
                {
                    if (vendorSearchCriteria.ExactMatchFlag)
                    {
                        conditionalParameters.Append(@" AND ([VendorAddress].[VendorState] = @p_VendorState)");
                    }
                    else
                    {
                        conditionalParameters.Append(@" AND ([VendorAddress].[VendorState] LIKE '%' +  @p_VendorState + '%' )");

                    }
                }
            }

            if (vendorSearchCriteria.VendorStatusID != 0)
            {
                if (firstParameter)
                {
                    conditionalParameters.Append(@" WHERE ([Vendors].[VendorStatusID] = @p_VendorStatusID)"); 
                    firstParameter = false;
                }
                else
                {
                    conditionalParameters.Append(@" AND ([Vendors].[VendorStatusID] = @p_VendorStatusID)");
                }
            }

            return conditionalParameters.ToString();
        }

        /// <summary>
        /// Format the strSearch string by SQL special characters
        /// </summary>
        /// <param name="searchString"></param>
        private static string SQLSpecialCharacters(string searchString)
        {
            //If just letters (english - there is no need character formating
            if (Regex.IsMatch(searchString, "^[a-zA-Z ]+$"))
            {
                // Text made only of ASCII letters and spaces is returned unchanged. The pattern
                // needs at least one character, so an empty string takes the other branch and
                // comes back empty.
                return searchString;
            }
            else
            {
                var strFormatted = new StringBuilder();

                for (int i = 0; i < searchString.Length; i++)
                {
                    char ch = searchString[i];

                    //A '[' character is escaped by wrapping it in brackets
                    if (ch == '[')
                    {
                        // In SQL Server LIKE patterns '[' opens a character set, so '[[]' matches
                        // a literal bracket. Example: 'AB[1]' becomes 'AB[[]1]'; every other
                        // character, including ']', '%' and '_', passes through as is.
                        strFormatted.Append(String.Format("[{0}]", ch));
                    }
                    else
                    {
                        strFormatted.Append(ch);
                    }
                }

                return strFormatted.ToString();
            }
        }

        #endregion
    }
}
