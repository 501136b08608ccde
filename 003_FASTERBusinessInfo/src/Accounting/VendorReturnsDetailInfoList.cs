/*
 * Fetches vendor return detail rows into a read-only list using one of three query shapes. Each
 * factory method wraps its arguments in a private criteria object and calls DataPortal.Fetch, and
 * CSLA then calls the DataPortal_Fetch overload whose parameter type matches that object. All
 * three overloads run the same Accounting.VendorReturnsDetailGet procedure but supply different
 * named parameters. Each one turns every returned row into a VendorReturnsDetailInfo while the
 * list is temporarily unlocked.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class VendorReturnsDetailInfoList : ReadOnlyListBase<VendorReturnsDetailInfoList, VendorReturnsDetailInfo>
    {
        #region Constructors

        private VendorReturnsDetailInfoList() { }

        #endregion

        #region Eligibility

        /// <summary>
        /// Every factory method consults this before fetching. A false result makes them throw
        /// SecurityException instead of touching the database.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory methods

        public static VendorReturnsDetailInfoList GetInfoList(int returnStatusID, string vendorStatus)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorReturnsDetailInfoList"));

            return DataPortal.Fetch<VendorReturnsDetailInfoList>(new ReturnStatusIDAndVendorStatusCriteria(returnStatusID, vendorStatus));
        }

        public static VendorReturnsDetailInfoList GetPendingCreditInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorReturnsDetailInfoList"));

            return DataPortal.Fetch<VendorReturnsDetailInfoList>(new PendingCreditCriteria(vendorID));
        }

        public static VendorReturnsDetailInfoList GetLineItemInfoList(int vendorID, int invoiceID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorReturnsDetailInfoList"));

            return DataPortal.Fetch<VendorReturnsDetailInfoList>(new LineItemCriteria(vendorID, invoiceID));
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(ReturnStatusIDAndVendorStatusCriteria criteria)
        {
            // Events are off and the lock is lifted only for the duration of the load, then
            // restored in reverse order. As a result, listeners see one finished list rather than
            // a change per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.VendorReturnsDetailGet"))
                {
                    // Only the parameters named here are sent, so this query shape passes no
                    // vendor ID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnStatusID", criteria.ReturnStatusID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorStatus", criteria.VendorStatus));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new VendorReturnsDetailInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Runs the same procedure as the status-based overload, but with vendor-based parameters.
        /// </summary>
        private void DataPortal_Fetch(PendingCreditCriteria pendingCreditCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.VendorReturnsDetailGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", pendingCreditCriteria.VendorID));
                    // The credit ID is not taken from the criteria. It is always sent as 0 for
                    // this query shape.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", 0));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new VendorReturnsDetailInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(LineItemCriteria lineItemCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.VendorReturnsDetailGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", lineItemCriteria.VendorID));
                    // Unlike the pending-credit shape, no credit ID is sent; the invoice ID from
                    // the criteria is passed instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", lineItemCriteria.InvoiceID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new VendorReturnsDetailInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Criterias
        /// <summary>
        /// Each criteria class gives the factory call a distinct type, which DataPortal uses to
        /// choose the DataPortal_Fetch overload, so classes of identical shape would still route
        /// differently. Serializable lets the criteria travel to wherever the data portal runs the
        /// fetch.
        /// </summary>
        [Serializable]
        private class PendingCreditCriteria
        {
            private readonly int _vendorID;
            public int VendorID
            {
                get { return _vendorID; }
            }

            public PendingCreditCriteria(int vendorID)
            {
                _vendorID = vendorID;
            }
        }

        [Serializable]
        private class LineItemCriteria
        {
            private readonly int _vendorID;
            private readonly int _invoiceID;

            public int VendorID
            {
                get { return _vendorID; }
            }
            public int InvoiceID
            {
                get { return _invoiceID; }
            }

            public LineItemCriteria(int vendorID, int invoiceID)
            {
                _vendorID = vendorID;
                _invoiceID = invoiceID;
            }
        }

        /// <summary>
        /// VendorStatus starts as an empty string, but the constructor overwrites it with the
        /// caller's value, which may be null.
        /// </summary>
        [Serializable]
        private class ReturnStatusIDAndVendorStatusCriteria
        {
            private readonly int _returnStatusID;
            private readonly string _vendorStatus = string.Empty;

            public int ReturnStatusID
            {
                get { return _returnStatusID; }
            }
            public string VendorStatus
            {
                get { return _vendorStatus; }
            }

            public ReturnStatusIDAndVendorStatusCriteria(int returnStatusID, string vendorStatus)
            {
                _returnStatusID = returnStatusID;
                _vendorStatus = vendorStatus;
            }
        }
        #endregion
    }
}
