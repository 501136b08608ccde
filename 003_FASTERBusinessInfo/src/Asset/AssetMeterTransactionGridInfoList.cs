/*
 * Loads one page of meter transaction rows for a single meter and, separately, that meter's total
 * row count. The paging factory packs the meter ID, page index, page size and sort expression into
 * Criteria, and the data portal runs DataPortal_Fetch, which calls
 * Faster.AssetMeterTransactionGridGet and turns each row into an AssetMeterTransactionGridInfo.
 * GetTotalRecords runs TotalRecordsCommand, which calls the same procedure with @p_GetTotalRecords
 * set to true and reads back a single scalar. A grid needs both calls, and since they are separate
 * round trips, the count and the page can reflect different moments if data changes in between.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Data.SqlClient;
using System.Security;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    #region AssetMeterTransactionGridInfoList
    /// <summary>
    /// AssetMeterTransactionGridInfoList.<br/>
    /// An AssetMeterTransactionGridInfoList defines a list of AssetMeterTransactionGridInfo's.
    /// </summary>
    [Serializable()]
    public class AssetMeterTransactionGridInfoList : Csla.ReadOnlyListBase<AssetMeterTransactionGridInfoList, AssetMeterTransactionGridInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether the current user can get the specified <see cref="AssetMeterTransactionGridInfoList"/> object.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object.</returns>
        public static bool CanGetObject()
        {
            // Returns true with no condition, so the factory guard never throws.
            return true;
        }
        #endregion

        #region Criteria
        [Serializable()]
        private class Criteria
        {

            #region Declarations

            private readonly int _meterID;
            /// <summary>
            /// Settable, unlike the meter ID, so a criteria object can be reused for another page.
            /// </summary>
            private int _pageIndex;
            private int _pageSize;
            private string _sortExpression;
            private bool _partIssueCostOnly;
            #endregion

            #region Properties

            public int MeterID
            {
                get { return _meterID; }
            }
            public int PageIndex
            {
                get { return _pageIndex; }
                set { _pageIndex = value; }
            }
            public int PageSize
            {
                get { return _pageSize; }
                set { _pageSize = value; }
            }
            public string SortExpression
            {
                get { return _sortExpression; }
                set { _sortExpression = value; }
            }
            public bool PartIssueCostOnly
            {
                get { return _partIssueCostOnly; }
                set { _partIssueCostOnly = value; }
            }
            #endregion

            #region Constructors

            /// <summary>
            /// Stores its arguments as given, except the sort expression, which is handled below.
            /// </summary>
            public Criteria(int meterID, int pageIndex, int pageSize, string sortExpression, bool partIssueCostOnly)
            {
                _meterID = meterID;
                _pageIndex = pageIndex;
                _pageSize = pageSize;
                // An empty string leaves _sortExpression null, so GetInfoList(5, 0, 20, "") sends
                // a null sort to the procedure, while null or "Reading" is stored as passed.
                if (sortExpression != string.Empty)
                {
                    _sortExpression = sortExpression;
                }
                _partIssueCostOnly = partIssueCostOnly;
            }
            #endregion

        }

        /// <summary>
        /// Runs as a CSLA command instead of a list fetch because it returns only one integer.
        /// </summary>
        [Serializable]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {
            #region Properties               
            public int MeterID
            {
                get { return _meterID; }
            }
            public int TotalRecords
            {
                get { return _totalRecords; }
            }
            #endregion

            #region Attributes
            private readonly int _meterID;
            private int _totalRecords;
            #endregion

            #region Constructors
            public TotalRecordsCommand(int meterID)
            {
                _meterID = meterID;
            }
            #endregion

            #region Server-side operations
            /// <summary>
            /// Sends only the meter ID and the total-records flag, with no page or sort values.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.AssetMeterTransactionGridGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", _meterID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_GetTotalRecords", true));
                        // ExecuteScalar returns the first column of the first row, or null when
                        // there are no rows, in which case _totalRecords stays 0.
                        object obj = cmd.ExecuteScalar();
                        if (obj != null)
                        {
                            // The unboxing cast requires the scalar to be an int; any other type
                            // throws InvalidCastException.
                            _totalRecords = (int)obj;
                        }
                    }
                }
            }
            #endregion
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so instances come only from the data portal through the factory.
        /// </summary>
        private AssetMeterTransactionGridInfoList()
        { }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="AssetMeterTransactionGridInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AssetMeterTransactionGridInfoList"/> collection.</returns>
        public static AssetMeterTransactionGridInfoList GetInfoList(int meterID, int pageIndex, int pageSize, string sortExpression)
        {
            // The guard runs before the criteria is built or the data portal is called.
            if (!AssetMeterTransactionGridInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterTransactionGridInfoList"));

            // This factory always passes false for partIssueCostOnly.
            return Csla.DataPortal.Fetch<AssetMeterTransactionGridInfoList>(new Criteria(meterID, pageIndex, pageSize, sortExpression, false));
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// Loads a <see cref="AssetMeterTransactionGridInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Unlocked and silenced before loading because a read-only list rejects Add and would
            // otherwise raise an event for each row.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.AssetMeterTransactionGridGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID",criteria.MeterID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageSize",criteria.PageSize));
                    // The page index is sent unchanged as @p_PageNum; this code does not convert
                    // it, so the caller must use the same numbering as the procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageNum",criteria.PageIndex)); 
                    // May be null when the caller passed an empty string, as the Criteria
                    // constructor shows.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SortExpression", criteria.SortExpression));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one AssetMeterTransactionGridInfo, and the list
                            // keeps the order in which the procedure returns rows.
                            AssetMeterTransactionGridInfo obj = new AssetMeterTransactionGridInfo(dr);
                            this.Add(obj);
                        }
                    }
                }
            }

            // Relocks the list before turning events back on; an exception during the query skips
            // both lines and leaves the method.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Returns the count for a meter with no paging, so a caller can show the page returned by
        /// GetInfoList together with the page total.
        /// </summary>
        public static int GetTotalRecords(int meterID)
        {
            var cmd = new TotalRecordsCommand(meterID);
            // The data portal returns the executed command, so the result is read from the
            // returned instance, which holds the count, and not from the one created above.
            cmd = Csla.DataPortal.Execute<TotalRecordsCommand>(cmd);
            return cmd.TotalRecords;
        }
        #endregion
    }
    #endregion
}
