/*
 * Loads one page of repair rows for a warranty claim into a read-only list, and separately counts
 * all such rows so a caller can page through them. GetInfoList wraps the claim ID, page index,
 * page size and sort expression in a private Criteria object and fetches through the data portal.
 * The fetch runs Maint.WarrantyClaimRepairGridGet and builds one WarrantyClaimRepairGridInfo per
 * row. GetTotalRecords runs the same procedure with @p_GetTotalRecords set, through
 * TotalRecordsCommand, and returns its scalar result. A caller needing both a page and its total
 * makes two separate calls.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// A read only list object representing collection of <see cref="WarrantyClaimRepairGridInfo"/> objects.
    /// </summary>
    [Serializable]
    public class WarrantyClaimRepairGridInfoList : ReadOnlyListBase<WarrantyClaimRepairGridInfoList, WarrantyClaimRepairGridInfo>
    {
        #region [ Constructor ]

        private WarrantyClaimRepairGridInfoList() { }

        #endregion
        #region [ Methods ]

        /// <summary>
        /// Returns true for every caller, so the check in GetInfoList does not throw as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets the warranty claim repair grid info.
        /// </summary>
        /// <param name="warrantyClaimID">warranty claim ID.</param>
        /// <returns></returns>
        public static WarrantyClaimRepairGridInfoList GetInfoList(int warrantyClaimID, int pageIndex, int pageSize, string sortExpression)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimRepairGridInfoList"));
            return DataPortal.Fetch<WarrantyClaimRepairGridInfoList>(new Criteria(warrantyClaimID,pageIndex,pageSize,sortExpression));
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // The list is unlocked and change events are suppressed while rows are added; both are
            // restored after the reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyClaimRepairGridGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", criteria.WarrantyClaimID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageSize", criteria.PageSize));
                    // PageIndex is sent to @p_PageNum as passed. No conversion between zero-based
                    // and one-based numbering happens here.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageNum", criteria.PageIndex));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SortExpression", criteria.SortExpression));
                    // A NullableDataReader is used instead of a SafeDataReader, matching the
                    // reader type that the item's constructor and Fetch accept.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new WarrantyClaimRepairGridInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Gets the total records.
        /// </summary>
        /// <param name="warrantyClaimID">warranty claim ID.</param>
        /// <returns></returns>
        public static int GetTotalRecords(int warrantyClaimID)
        {
            // Returns 0 when the procedure yields a null scalar, since TotalRecords then keeps its
            // default value.
            return DataPortal.Execute<TotalRecordsCommand>(new TotalRecordsCommand(warrantyClaimID)).TotalRecords;
        }

        #endregion

        #region [ Criteria ]

        /// <summary>
        /// Serializable so the data portal can carry it. The claim ID and paging values are fixed
        /// at construction, while the sort expression can still be set afterwards.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _warrantyClaimID;
            private readonly int _pageIndex;
            private readonly int _pageSize;
            private string _sortExpression;

            public int WarrantyClaimID
            {
                get { return _warrantyClaimID; }
            }

            public int PageIndex
            {
                get { return _pageIndex; }
            }

            public int PageSize
            {
                get { return _pageSize; }
            }

            public string SortExpression
            {
                get { return _sortExpression; }
                set { _sortExpression = value; }
            }

          
            /// <summary>
            /// parameterized constructor for Criteria
            /// </summary>
            /// <param name="warrantyClaimID">warranty claim ID.</param>
            public Criteria(int warrantyClaimID,int pageIndex, int pageSize, string sortExpression)
            {

                _warrantyClaimID = warrantyClaimID;
                _pageIndex = pageIndex;
                _pageSize = pageSize;
               
                // An empty sort expression leaves the field null, so "" and null both reach
                // @p_SortExpression as null. Any other string, including whitespace, is kept as
                // given.
                if (sortExpression != string.Empty)
                {
                    _sortExpression = sortExpression;
                }
            }
        }

        #endregion

        #region [ Commands ]
       
        /// <summary>
        /// Executed through DataPortal.Execute. The count is stored in _totalRecords, and the
        /// caller reads it from the returned instance's TotalRecords.
        /// </summary>
        [Serializable]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {
            #region [ Properties ]

            private readonly int _warrantyClaimID;
            /// <summary>
            /// Gets the warranty claim ID.
            /// </summary>
            /// <value>The Warranty Claim ID.</value>
            public int WarrantyClaimID
            {
                get { return _warrantyClaimID; }
            }

            private int _totalRecords;
            /// <summary>
            /// Gets the warranty claim repair grid total records.
            /// </summary>
            /// <value></value>
            public int TotalRecords
            {
                get { return _totalRecords; }
            }

            #endregion

            public TotalRecordsCommand(int warrantyClaimID)
            {
              
                _warrantyClaimID = warrantyClaimID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyClaimRepairGridGet"))
                    {

                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", _warrantyClaimID));
                        // Unlike the list fetch, only the claim ID and this flag are sent; no
                        // paging or sort parameters are added.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_GetTotalRecords", true));
                        var objTotalRecords = cmd.ExecuteScalar();
                        // A null scalar leaves _totalRecords at 0. A non-null value must be a
                        // boxed Int32 for the unboxing cast to succeed; a long or decimal result,
                        // for example, would throw InvalidCastException.
                        if (objTotalRecords != null)
                            _totalRecords = (Int32)objTotalRecords;
                    }
                }
            }
            
        }

        #endregion       
    }
}
