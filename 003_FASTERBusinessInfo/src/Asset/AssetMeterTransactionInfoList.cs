/*
 * Read-only list of AssetMeterTransactionInfo items, each built from one row of the
 * faster.AssetMeterTransactionGet stored procedure. The four static factories differ only in the
 * criteria they hand to DataPortal.Fetch, which chooses the private DataPortal_Fetch overload by
 * criteria type, and each overload differs only in which parameters it adds: none, the meter ID,
 * the meter ID with a sort flag, or the meter ID with a date filter. Every overload turns off
 * list-change events and the read-only flag, adds one item per row through the item's internal
 * reader constructor, then restores both flags. An empty result gives an empty list rather than an
 * exception.
 */
using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;

using Csla;

using FASTER.Application;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable so the filled list can travel back through the data portal; items are added
    /// only during a fetch, while IsReadOnly is temporarily false.
    /// </summary>
    [Serializable()]
    public class AssetMeterTransactionInfoList : ReadOnlyListBase<AssetMeterTransactionInfoList,AssetMeterTransactionInfo>
    {
        #region Object Authorization

        /// <summary>
        /// Returns true unconditionally, so the factories always reach the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private so lists are created only through the factories and the data portal.
        /// </summary>
        private AssetMeterTransactionInfoList() { }

        #endregion

        #region Find Methods

        /// <summary>
        /// Gets a list of AssetMeterTransactions
        /// </summary>
        /// <returns></returns>
        public static AssetMeterTransactionInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterTransactionInfoList"));
            // No criteria is passed, so the portal runs the parameterless DataPortal_Fetch, which
            // sends the procedure no parameters.
            return DataPortal.Fetch<AssetMeterTransactionInfoList>();
        }

        /// <summary>
        /// Gets a list of AssetMeterTransactions
        /// </summary>
        /// <param name="meterID">The Meter ID for which we want to retrieve the AssetMeterTransactions.</param>
        /// <returns></returns>
        public static AssetMeterTransactionInfoList GetInfoList(int meterID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterTransactionInfoList"));
            // A bare int routes to DataPortal_Fetch(int), which sends only @p_MeterID.
            return DataPortal.Fetch<AssetMeterTransactionInfoList>(meterID);
        }

        /// <summary>
        /// Gets a list of AssetMeterTransactions
        /// </summary>
        /// <param name="meterID">The Meter ID for which we want to retrieve the AssetMeterTransactions.</param>
        /// <param name="descending">True if we want the most recent asset meter transaction imemdiately followed by the next newest, etc.</param>
        /// <returns></returns>
        public static AssetMeterTransactionInfoList GetInfoList(int meterID, bool descending)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterTransactionInfoList"));
            // Adds @p_Descending alongside the meter ID; the row order comes from the procedure,
            // and the items are added in the order they arrive.
            return DataPortal.Fetch<AssetMeterTransactionInfoList>(new CriteriaDescending(meterID, descending));
        }

        /// <summary>
        /// Gets a list of AssetMeterTransactions before transaction date
        /// </summary>
        /// <param name="meterID">The meter ID for transations</param>
        /// <param name="transactionDate">Nullable transaction date</param>
        /// <returns></returns>
        public static AssetMeterTransactionInfoList GetInfoListBeforeTransactionDate(int meterID, DateTime? transactionDate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterTransactionInfoList"));
            // CheckBeforeTransactionDate is always true on this path, and transactionDate may be
            // null; the date is sent as given, without the Function.ToUtc call that the
            // single-item previous/next fetch applies.
            return DataPortal.Fetch<AssetMeterTransactionInfoList>(new Criteria(meterID, transactionDate, true));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Selects DataPortal_Fetch(Criteria), the only overload that sends the date filter
        /// parameters.
        /// </summary>
        private class Criteria
        {
            private readonly int _meterID;
            private readonly DateTime? _transactionDate;
            private readonly bool _checkBeforeTransactionDate;

            public int MeterID
            {
                get { return _meterID; }
            }

            public DateTime? TransactionDate
            {
                get { return _transactionDate; }
            }

            public bool CheckBeforeTransactionDate
            {
                get { return _checkBeforeTransactionDate; }
            }

            public Criteria(int meterID, DateTime? transactionDate, bool checkBeforeTransactionDate)
            {
                _meterID = meterID;
                _transactionDate = transactionDate;
                _checkBeforeTransactionDate = checkBeforeTransactionDate;
            }
        }

        /// <summary>
        /// Serializable so it can cross the data portal; selects the overload that sends the sort
        /// flag.
        /// </summary>
        [Serializable()]
        private class CriteriaDescending
        {
            private readonly int _meterID;
            private readonly bool _descending;

            public int MeterID
            {
                get { return _meterID; }
            }

            public bool Descending
            {
                get { return _descending; }
            }

            public CriteriaDescending(int meterID, bool descending)
            {
                _meterID = meterID;
                _descending = descending;
            }
        }

        /// <summary>
        /// The int criteria is the meter ID.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Events are silenced so that each Add does not raise a list-changed notification
            // while the list is being filled.
            RaiseListChangedEvents = false;
            // The list must be writable for Add to succeed; it is locked again after the reader is
            // drained.
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The constructor reads the current row without advancing the reader,
                            // so the while loop's Read call alone moves through the rows.
                            AssetMeterTransactionInfo ami = new AssetMeterTransactionInfo(dr);
                            Add(ami);
                        }
                    }
                }
            }
            // Restores the read-only state before events are re-enabled, so consumers only ever
            // see the finished, locked list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(CriteriaDescending criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria.MeterID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Descending", criteria.Descending));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            AssetMeterTransactionInfo ami = new AssetMeterTransactionInfo(dr);
                            Add(ami);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends no parameters at all, so which rows come back depends entirely on the procedure's
        /// handling of missing parameters.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            AssetMeterTransactionInfo ami = new AssetMeterTransactionInfo(dr);
                            Add(ami);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends all three filter values, including a null transaction date when the caller passed
        /// none.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria.MeterID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", criteria.TransactionDate));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CheckBeforeTransactionDate", criteria.CheckBeforeTransactionDate));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Same per-row construction as the other overloads, written inline.
                            Add(new AssetMeterTransactionInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
