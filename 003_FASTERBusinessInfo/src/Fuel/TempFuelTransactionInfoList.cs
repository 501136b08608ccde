/*
 * Loads read-only lists of temporary fuel transactions through the CSLA data portal. Each public
 * factory first checks CanGetObject, then passes a criteria object whose type picks the matching
 * DataPortal_Fetch overload: none, FuelTransactionCriteria, Criteria, ReasonCriteria or
 * TransactionCriteria. Each overload runs one stored procedure and turns every row into a
 * TempFuelTransactionInfo, passing two flags that differ by overload. Around the load it unlocks
 * the list and silences change events, then restores both. GetTotalRecords runs
 * TotalRecordsCommand against the same procedure as the paged fetch, returning a row count that
 * goes with the paged results.
 */
#region Using

using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Data;
using Csla;
using System.Data.SqlTypes;
using FASTER.Application.Common;
using FASTER.Application.Security;

#endregion

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Serializable lets the data portal serialize the list and its items when it moves them
    /// between client and server.
    /// </summary>
    [Serializable]
    public class TempFuelTransactionInfoList : ReadOnlyListBase<TempFuelTransactionInfoList, TempFuelTransactionInfo>
    {
        #region Constructors

        /// <summary>
        /// Private so callers must go through the static factories; the data portal still creates
        /// instances itself before calling the chosen DataPortal_Fetch.
        /// </summary>
        private TempFuelTransactionInfoList()
        { /* Require use of factory methods */ }

        #endregion

        #region Authorization Methods

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Because this returns true, the SecurityException branches in every factory below are
            // not reached as the code stands.
            return true;
        }
        
        #endregion
        
        #region Factory Methods

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static TempFuelTransactionInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TempFuelTransactionInfoList"));

            // With no criteria argument the data portal calls the parameterless DataPortal_Fetch,
            // which runs TempFuelTransactionGet without any parameters.
            return DataPortal.Fetch<TempFuelTransactionInfoList>();
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="vendorID">The vendor id.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="sortExpression">The sort expression.</param>
        /// <returns></returns>
        public static TempFuelTransactionInfoList GetInfoList(int? vendorID, int? pageIndex, int? pageSize, string sortExpression)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TempFuelTransactionInfoList"));

            // FuelTransactionCriteria routes to the paged overload; a null pageIndex or pageSize
            // means that parameter is not added to the command at all.
            return DataPortal.Fetch<TempFuelTransactionInfoList>(new FuelTransactionCriteria(vendorID, pageIndex, pageSize, sortExpression));
        }
        
        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static TempFuelTransactionInfoList GetInfoList(bool isRejected, Guid guid)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TempFuelTransactionInfoList"));

            // Criteria routes to the overload that filters TempFuelTransactionGet by the rejected
            // flag and the GUID.
            return DataPortal.Fetch<TempFuelTransactionInfoList>(new Criteria(isRejected, guid));
        }

        #endregion
        
        /// <summary>
        /// Gets the current fuel transactions with the same reason ID.
        /// </summary>
        /// <param name="reasonID">The reason ID.</param>
        /// <returns></returns>
        public static TempFuelTransactionInfoList GetInfoList(int reasonID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TempFuelTransactionInfoList"));

            // ReasonCriteria routes to the overload that calls TempFuelTransactionGetByReasonID.
            return DataPortal.Fetch<TempFuelTransactionInfoList>(new ReasonCriteria(reasonID));
        }

        /// <summary>
        /// Gets the current fuel transactions with the same reason ID and transaction date.
        /// </summary>
        /// <param name="reasonID">The reason ID.</param>
        /// <param name="transactionDate">The transaction date.</param>
        public static TempFuelTransactionInfoList GetTempFuelList(int reasonID, DateTime? transactionDate)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TempFuelTransactionInfoList"));

            // TransactionCriteria carries both the reason ID and the nullable date to the by-date
            // overload, the only one that passes true as the second item flag.
            return DataPortal.Fetch<TempFuelTransactionInfoList>(new TransactionCriteria(reasonID, transactionDate));
        }

        /// <summary>
        /// Loads a <see cref="TempFuelTransactionInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // The list is read-only outside loading, so it is unlocked here for Add and events are
            // muted so no ListChanged fires per row; both are restored after the reader is
            // drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // One item per row; this overload passes false for both constructor
                            // flags, the same as the Criteria and ReasonCriteria loads.
                            Add(new TempFuelTransactionInfo(dr, false, false));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TempFuelTransactionInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(FuelTransactionCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ProcessingErrorValidationGet"))
                {
                    // A CommandTimeout of 0 makes ADO.NET wait without limit, so a slow paging
                    // query is not cut off.
                    cmd.CommandTimeout = 0;
                    // VendorID is nullable and is always added, even when null, unlike the paging
                    // values below.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));
                    // PageSize and PageIndex are added only when they have values; PageIndex is
                    // sent under the name @p_PageNum.
                    if (criteria.PageSize.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PageSize", criteria.PageSize.Value));
                    if (criteria.PageIndex.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PageNum", criteria.PageIndex.Value));
                    // SortExpression reaches here as null whenever the caller passed null or an
                    // empty string, because the criteria constructor stores only non-empty values.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SortExpression", criteria.SortExpression));
                    // Cast to ZENNOTIAIdentity; any other principal on the context makes this cast
                    // throw.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Only the paged load passes true as the first constructor flag.
                            Add(new TempFuelTransactionInfo(dr, true, false));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TempFuelTransactionInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionGet"))
                {
                    // Both filter values are always sent; Criteria stores whatever GUID the caller
                    // gave.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsRejected", criteria.IsRejected));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Guid", criteria.Guid));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TempFuelTransactionInfo(dr, false, false));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TempFuelTransactionInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(ReasonCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionGetByReasonID"))
                {
                    // The only parameter is the reason ID, so every row the procedure returns for
                    // that reason is added.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReasonID", criteria.ReasonID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TempFuelTransactionInfo(dr, false, false));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TempFuelTransactionInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(TransactionCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionGetByTransactionDate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReasonID", criteria.ReasonID));
                    // TransactionDate is nullable and is handed to CreateParameter as is.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_transactionDate", criteria.TransactionDate));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The only load that passes true as the second constructor flag.
                            Add(new TempFuelTransactionInfo(dr, false, true));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #region Nested Classes
        /// <summary>
        /// Represents a custom search criteria for finding a
        /// <see cref="TempFuelTransactionInfoList"/>
        /// </summary>
        [Serializable]
        private class Criteria
        {
            public bool IsRejected { get { return _isRejected; } }
            public Guid Guid { get { return _guid; } }

            private readonly bool _isRejected;
            /// <summary>
            /// The Guid.Empty initializer is always replaced, because the only constructor assigns
            /// _guid.
            /// </summary>
            private readonly Guid _guid = Guid.Empty;
            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="isRejected">if set to <c>true</c> [is rejected].</param>
            /// <param name="guid">The GUID.</param>
            public Criteria(bool isRejected, Guid guid)
            {
                _isRejected = isRejected;
                _guid = guid;
            }
        }

        /// <summary>
        /// Represents a reason id criteria for finding a
        /// <see cref="TempFuelTransactionInfoList"/>
        /// </summary>
        [Serializable]
        private class ReasonCriteria
        {
            /// <summary>
            /// Read-only: the reason ID is set once in the constructor and only read by
            /// DataPortal_Fetch(ReasonCriteria).
            /// </summary>
            public int ReasonID { get { return _reasonID; } }

            private readonly int _reasonID;

            /// <summary>
            /// Initializes a new instance of the <see cref="ReasonCriteria"/> class.
            /// </summary>
            /// <param name="reasonID">The reason ID.</param>
            public ReasonCriteria(int reasonID)
            {
                _reasonID = reasonID;
            }
        }

        /// <summary>
        /// Represents a Transaction criteria for finding a
        /// <see cref="TempFuelTransactionInfoList"/>
        /// </summary>
        [Serializable]
        private class TransactionCriteria
        {
            public int ReasonID { get { return _reasonID; } }
            public DateTime? TransactionDate { get { return _transactionDate; } }

            private readonly int _reasonID;
            private readonly DateTime? _transactionDate;

            /// <summary>
            /// Initializes a new instance of the <see cref="TransactionCriteria"/> class.
            /// </summary>
            /// <param name="reasonID">The reason ID.</param>
            /// <param name="transactionDate">The transaction date.</param>
            public TransactionCriteria(int reasonID, DateTime? transactionDate)
            {
                _reasonID = reasonID;
                _transactionDate = transactionDate;
            }
        }

        /// <summary>
        /// Represents a Fuel Transaction criteria for finding a
        /// <see cref="TempFuelTransactionInfoList"/>
        /// </summary>
        [Serializable]
        private class FuelTransactionCriteria
        {
            /// <summary>
            /// Nullable values let the paged fetch tell "not supplied" apart from a real value such
            /// as page 0.
            /// </summary>
            public int? VendorID { get { return _vendorID; } }
            public int? PageIndex { get { return _pageIndex; } }
            public int? PageSize { get { return _pageSize; } }
            public string SortExpression { get { return _sortExpression; } }

            private readonly int? _vendorID;
            private readonly int? _pageIndex;
            private readonly int? _pageSize;
            private readonly string _sortExpression;


            public FuelTransactionCriteria(int? vendorID, int? pageIndex, int? pageSize, string sortExpression)
            {
                _vendorID = vendorID;
                _pageIndex = pageIndex;
                _pageSize = pageSize;
                // Empty input is turned into null: "" leaves _sortExpression at its default null,
                // while "Date DESC" is stored unchanged.
                if (!string.IsNullOrEmpty(sortExpression))
                    _sortExpression = sortExpression;
            }
        }
        #endregion

        #region TotalRecordsCommand

        [Serializable()]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {
            public int VendorID
            {
                get { return _vendorID; }
            }
            public int TotalRecords
            {
                get { return _totalRecords; }
            }

            private readonly int _vendorID;
            /// <summary>
            /// Not readonly because DataPortal_Execute assigns it after construction; it stays 0
            /// when the query returns no value.
            /// </summary>
            int _totalRecords;

            public TotalRecordsCommand(int vendorID)
            {
                _vendorID = vendorID;
            }

            /// <summary>
            /// Runs on the data portal's server side; the fields it sets travel back in the
            /// returned command object.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ProcessingErrorValidationGet"))
                    {
                        // Unlike the paged fetch, only the vendor and the count flag are sent: no
                        // page size, page number, sort or user ID.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_GetTotalRecords", true));
                        // ExecuteScalar reads the first column of the first row and returns null
                        // when there are no rows, which the next check handles by keeping 0.
                        var result = cmd.ExecuteScalar();
                        // The cast unboxes, so it succeeds only when the scalar is a boxed int.
                        if (result != null)
                            _totalRecords = (int)result;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Pairs with the paged GetInfoList: one call fetches a page, this one gives the count used
        /// to work out the number of pages. For example, 45 records at a page size of 20 make 3
        /// pages. It does not call CanGetObject.
        /// </summary>
        public static int GetTotalRecords(int vendorID)
        {
            // TotalRecords is read from the object Execute returns, not from the one passed in,
            // because the portal can hand back a different, updated instance.
            var command = DataPortal.Execute<TotalRecordsCommand>(new TotalRecordsCommand(vendorID));
            return command.TotalRecords;
        }
    }
}
