/*
 * Loads one page of grid rows for a single document from the Maint.PartIssueGridGet stored
 * procedure, and returns two totals along with the rows. GetInfoList packs its arguments into a
 * private CriteriaRepaircost object and passes it through DataPortal.Fetch to DataPortal_Fetch.
 * DataPortal_Fetch adds one PartIssueGridInfo per returned row. It then writes the procedure's
 * record count and extended cost sum back onto that same criteria object. GetInfoList copies those
 * two values into its ref parameters, so one call gives the caller the page, a count for paging
 * and a cost total.
 */
using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Data;


namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// PartIssueGridInfoList (Read only list object).
    /// </summary>
    /// <remarks>
    /// This is a generated base class of <see cref="PartIssueGridInfoList"/> business object.
    /// </remarks>	
    [Serializable]
    public class PartIssueGridInfoList : ReadOnlyListBase<PartIssueGridInfoList, PartIssueGridInfo>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PartIssueGridInfoList"/> class.
        /// </summary>
        private PartIssueGridInfoList()
        { /* require use of factory method */ }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can create a new <see cref="PartIssueGridInfoList"/> object.
        /// </summary>
        /// <returns>A value indicating whether the current user can create a new object.</returns>
        public static bool CanGetObject()
        {
            // While this returns true, every caller passes; GetInfoList throws its
            // SecurityException only when this returns false.
            return true;
        }
        
        /// <summary>
        /// Factory method. Loads a <see cref="PartIssueGridInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PartIssueGridInfoList"/> list.</returns>
        public static PartIssueGridInfoList GetInfoList(int documentID,int pageIndex, int pageSize, bool viewIssues, bool viewReturns,string sortExpression, 
                                                        ref int totalRecords, ref decimal extendedCostSum)
        {


            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueGridInfoList"));

            // The criteria is kept in a local because the totals are read back from this same
            // instance after the fetch. pageIndex and pageSize are forwarded unchanged, so whether
            // pages start at zero or one is set by the stored procedure.
            var criteria = new CriteriaRepaircost(documentID,pageIndex, pageSize, viewIssues, viewReturns, sortExpression);
            var infoList = DataPortal.Fetch<PartIssueGridInfoList>(criteria);
            // These values are only meaningful because DataPortal_Fetch assigns them on the
            // criteria object. Until then they hold the property defaults, e.g. 0 and 0m.
            totalRecords = criteria.TotalRecords;
            extendedCostSum = criteria.ExtendedCostSum;
            return infoList;
        }
        #endregion

        #region Data Access Methods


        /// <summary>
        /// The CSLA data portal calls this for the DataPortal.Fetch in GetInfoList and picks it by
        /// the CriteriaRepaircost parameter type.
        /// </summary>
        private void DataPortal_Fetch(CriteriaRepaircost criteria)
        {
            
            // Change notifications are switched off and the read-only lock is lifted so that Add
            // can fill the list. Both are restored at the end, so once loaded, the list rejects
            // further changes.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartIssueGridGet"))
                {



                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageSize", criteria.PageSize));
                    // Parameter names must match the procedure's signature; PageIndex travels as
                    // @p_PageNum.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageNum", criteria.PageIndex));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ViewIssues", criteria.ViewIssues));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ViewReturns", criteria.ViewReturns));
                    // If the caller passed an empty string, the constructor never loaded
                    // SortExpression, so this sends the property's registered default instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SortExpression", criteria.SortExpression));

                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TotalRecords", DbType.Int32));
                    // The sum is declared as a double on the wire and converted to decimal below;
                    // for example, an output of 1234.5 becomes 1234.5m.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ExtendedCostSum", DbType.Double));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new PartIssueGridInfo(dr));
                        }
                    }
                    // The outputs are read only after the reader's using block has closed it,
                    // because ADO.NET providers such as SQL Server's fill output parameters only
                    // after the reader closes. A DBNull output makes Convert throw
                    // InvalidCastException.
                    criteria.TotalRecords = Convert.ToInt32(cmd.Parameters["@p_TotalRecords"].Value);
                    criteria.ExtendedCostSum = Convert.ToDecimal(cmd.Parameters["@p_ExtendedCostSum"].Value);
                    
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion

        #region CriteriaRepaircost
        /// <summary>
        /// Carries the fixed inputs for the procedure plus the two totals it returns. Only the
        /// totals have public setters, because DataPortal_Fetch writes them after construction.
        /// </summary>
        [Serializable()]
        private class CriteriaRepaircost : CriteriaBase<CriteriaRepaircost>
        {
            #region Properties
            public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
            public int DocumentID
            {
                get { return ReadProperty(DocumentIDProperty); }
                private set { LoadProperty(DocumentIDProperty, value); }
            }

            public static readonly PropertyInfo<int> PageIndexProperty = RegisterProperty<int>(c => c.PageIndex);
            public int PageIndex
            {
                get { return ReadProperty(PageIndexProperty); }
                private set { LoadProperty(PageIndexProperty, value); }
            }

            public static readonly PropertyInfo<int> PageSizeProperty = RegisterProperty<int>(c => c.PageSize);
            public int PageSize
            {
                get { return ReadProperty(PageSizeProperty); }
                private set { LoadProperty(PageSizeProperty, value); }
            }

            public static readonly PropertyInfo<bool> ViewIssuesProperty = RegisterProperty<bool>(c => c.ViewIssues);
            public bool ViewIssues
            {
                get { return ReadProperty(ViewIssuesProperty); }
                private set { LoadProperty(ViewIssuesProperty, value); }
            }

            public static readonly PropertyInfo<bool> ViewReturnsProperty = RegisterProperty<bool>(c => c.ViewReturns);
            public bool ViewReturns
            {
                get { return ReadProperty(ViewReturnsProperty); }
                private set { LoadProperty(ViewReturnsProperty, value); }
            }

            public static readonly PropertyInfo<string> SortExpressionProperty = RegisterProperty<string>(c => c.SortExpression);
            public string SortExpression
            {
                get { return ReadProperty(SortExpressionProperty); }
                private set { LoadProperty(SortExpressionProperty, value); }
            }

            public static readonly PropertyInfo<int> TotalRecordsProperty = RegisterProperty<int>(c => c.TotalRecords);
            public int TotalRecords
            {
                get { return ReadProperty(TotalRecordsProperty); }
                set { LoadProperty(TotalRecordsProperty, value); }
            }

            public static readonly PropertyInfo<decimal> ExtendedCostSumProperty = RegisterProperty<decimal>(c => c.ExtendedCostSum);
            public decimal ExtendedCostSum
            {
                get { return ReadProperty(ExtendedCostSumProperty); }
                set { LoadProperty(ExtendedCostSumProperty, value); }
            }

            #endregion
            
            #region Factory Methods

            public CriteriaRepaircost(int documentID,int pageIndex,int pageSize,bool viewIssues, bool viewReturns,string sortExpression)
            {
                this.DocumentID = documentID;
                this.PageIndex = pageIndex;
                this.PageSize = pageSize;
                this.ViewIssues = viewIssues;
                this.ViewReturns = viewReturns;
                // Only an empty string is skipped, and a null is loaded as null. For example, ""
                // leaves the default in place, while "PartNumber DESC" is stored as given.
                if (sortExpression != string.Empty)
                {
                    this.SortExpression = sortExpression;
                }
                
            }
            #endregion
        }

        #endregion

    }
}
