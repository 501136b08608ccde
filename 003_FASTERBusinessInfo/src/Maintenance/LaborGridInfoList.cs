/*
 * Loads the labor rows for one document from the Maint.LaborGridGet stored procedure into a
 * read-only list of LaborGridInfo, one page at a time. GetInfoList sends the document, page and
 * sort values through the data portal to DataPortal_Fetch, which adds one item per result row. Two
 * private commands call the same procedure with a flag parameter instead of paging values, and
 * each gets back a single scalar: the row total, for page counts, and the labor cost sum. The
 * three public entry points run independently and share no state.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class LaborGridInfoList : ReadOnlyListBase<LaborGridInfoList, LaborGridInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Always grants read access. GetInfoList still checks it, so a stricter rule written here
        /// would take effect there.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        private LaborGridInfoList()
        { /* prevent direct creation */ }

        #region Get

        public static LaborGridInfoList GetInfoList(int documentID, int pageIndex, int pageSize, string sortExpression)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "LaborGridInfoList"));

            // The criteria object carries all four values across the data portal, which routes the
            // call to the DataPortal_Fetch overload that takes CriteriaRepaircost.
            return DataPortal.Fetch<LaborGridInfoList>(new CriteriaRepaircost(documentID, pageIndex, pageSize, sortExpression));
        }

        #endregion

        #endregion

        #region Data Access

        /// <summary>
        /// Marked serializable so the data portal can carry it to wherever the fetch runs.
        /// </summary>
        [Serializable()]
        private class CriteriaRepaircost
        {
            private readonly int _documentID;
            public int DocumentID
            {
                get { return _documentID; }
            }
            private int _pageIndex;
            public int PageIndex
            {
                get { return _pageIndex; }
                set { _pageIndex = value; }
            }
            private int _pageSize;
            public int PageSize
            {
                get { return _pageSize; }
                set { _pageSize = value; }
            }
            private string _sortExpression;
            public string SortExpression
            {
                get { return _sortExpression; }
                set { _sortExpression = value; }
            }

            public CriteriaRepaircost(int documentID, int pageIndex, int pageSize, string sortExpression)
            {
                _documentID = documentID;
                _pageIndex = pageIndex;
                _pageSize = pageSize;

                // An empty sort string is not stored. The field then stays null, and that null is
                // what goes into the @p_SortExpression parameter instead of "".
                if (sortExpression != String.Empty)
                    _sortExpression = sortExpression;
            }
        }

        private void DataPortal_Fetch(CriteriaRepaircost criteria)
        {
            // List events should not fire for each item added during the load, and Add is refused
            // while the list is read-only. Both flags are therefore switched off here and switched
            // back after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper wrapper = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGridGet"))
                {
                    //Get the labor records by document ID
                    wrapper.Parameters.Add(mgr.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    wrapper.Parameters.Add(mgr.CreateParameter("@p_PageSize", criteria.PageSize));
                    wrapper.Parameters.Add(mgr.CreateParameter("@p_PageNum", criteria.PageIndex));
                    wrapper.Parameters.Add(mgr.CreateParameter("@p_SortExpression", criteria.SortExpression));
                    // Each Read moves to the next row, and the LaborGridInfo constructor copies
                    // it. An empty result leaves the list empty.
                    using (NullableDataReader rdr = new NullableDataReader(wrapper.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new LaborGridInfo(rdr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Returns only a count, which callers use alongside GetInfoList to work out how many pages
        /// exist.
        /// </summary>
        [Serializable()]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {
            private readonly int _documnetID;
            public int DocumnetID
            {
                get { return _documnetID; }
            }

            private int _totalRecords;
            public int TotalRecords
            {
                get {return _totalRecords; }
            }        

            public TotalRecordsCommand(int documnetID)
            {
                _documnetID = documnetID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper wrapper = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGridGet"))
                    {
                        //Get the total record count by document ID
                        wrapper.Parameters.Add(mgr.CreateParameter("@p_DocumentID", _documnetID));
                        // This flag, sent with the document ID and no paging or sort values, asks
                        // the procedure for its count result instead of rows.
                        wrapper.Parameters.Add(mgr.CreateParameter("@p_GetTotalRecords", true));
                        // A null scalar leaves the total at zero. The unboxing cast requires the
                        // scalar to be a boxed int; another numeric type would not unbox.
                        object o = wrapper.ExecuteScalar();
                        if (o != null)
                        {
                            _totalRecords = (int)o;
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only the document ID and a flag are sent, so the sum is not limited by any page or sort
        /// value.
        /// </summary>
        [Serializable()]
        private class LaborCostSumCommand : CommandBase<LaborCostSumCommand>
        {
            private readonly int _documnetID;
            public int DocumnetID
            {
                get { return _documnetID; }
            }

            private decimal _laborCostSum;
            public decimal LaborCostSum
            {
                get { return _laborCostSum; }
            }

            public LaborCostSumCommand(int documnetID)
            {
                _documnetID = documnetID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper wrapper = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGridGet"))
                    {
                        //Get the labor cost sum by document ID
                        wrapper.Parameters.Add(mgr.CreateParameter("@p_DocumentID", _documnetID));
                        // This flag asks the procedure for the cost sum. A null scalar leaves the
                        // sum at zero, and the cast requires a boxed decimal.
                        wrapper.Parameters.Add(mgr.CreateParameter("@p_GetCostSum", true));
                        object o = wrapper.ExecuteScalar();
                        if (o != null)
                        {
                            _laborCostSum = (decimal)o;
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Get the total records in the labor grid
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static int GetTotalRecords(int documentID)
        {
            // Runs the command through the data portal and reads the count that DataPortal_Execute
            // set on the returned command object.
            return DataPortal.Execute<TotalRecordsCommand>(new TotalRecordsCommand(documentID)).TotalRecords;
        }

        /// <summary>
        /// Get the total LaborCost sum in the Labor grid
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static decimal GetLaborCostSum(int documentID)
        {
            // Follows the same pattern as GetTotalRecords, but reads LaborCostSum from the
            // returned command.
            return DataPortal.Execute<LaborCostSumCommand>(new LaborCostSumCommand(documentID)).LaborCostSum;
        }

        #endregion
    }
}
