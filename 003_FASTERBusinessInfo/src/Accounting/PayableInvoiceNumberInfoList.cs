/*
 * Loads a read-only list of payable invoice number rows through the CSLA data portal. Each public
 * GetInfoList overload checks CanGetObject and then hands a different criteria object to
 * DataPortal.Fetch: the nested Criteria, a PayableInvoiceSearchCriteria, or a
 * PayableInvoiceSearchCriteriaAPI. The portal then runs the private DataPortal_Fetch whose
 * parameter type matches. Every fetch takes its stored procedure from the paid flag through
 * GetStoredProcedure and sends only the filters that were supplied. It then turns each returned
 * row into a PayableInvoiceNumberInfo while the list is briefly writable.
 */
using System;
using Csla;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class PayableInvoiceNumberInfoList : ReadOnlyListBase<PayableInvoiceNumberInfoList, PayableInvoiceNumberInfo>
    {
        /// <summary>
        /// Criteria for the vendor-only lookup; it carries just a vendor and the paid flag, so the
        /// fetch that takes it sends no other filters.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            private int _vendorID;
            private bool _isPaidInvoice;

            internal int VendorID
            {
                get { return _vendorID; }
                set { _vendorID = value; }
            }
            internal bool IsPaidInvoice
            {
                get { return _isPaidInvoice; }
                set { _isPaidInvoice = value; }
            }

            public Criteria(int vendorID, bool isPaidInvoice)
            {
                _vendorID = vendorID;
                _isPaidInvoice = isPaidInvoice;
            }
        }

        /// <summary>
        /// Private so lists are created only by the data portal, reached through the static
        /// GetInfoList overloads.
        /// </summary>
        private PayableInvoiceNumberInfoList() { }

        /// <summary>
        /// Authorization hook that each factory checks before fetching; as written it returns true,
        /// so the SecurityException branch is not reached.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static PayableInvoiceNumberInfoList GetInfoList(int vendorID, bool isPaidInvoice)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceNumberInfoList"));

            return DataPortal.Fetch<PayableInvoiceNumberInfoList>(new Criteria(vendorID, isPaidInvoice));
        }

        /// <summary>
        /// Search lookup that wraps the filters in PayableInvoiceSearchCriteria with null as the
        /// last argument, routing to DataPortal_Fetch(PayableInvoiceSearchCriteria). Passing 0, an
        /// empty string or null for a filter leaves that parameter out of the procedure call.
        /// </summary>
        public static PayableInvoiceNumberInfoList GetInfoList(int vendorID,
              string invoiceNumber, int accountID, int? payableID, DateTime? startDate, DateTime? endDate, bool exactMatch, bool isPaidInvoice
        )
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceNumberInfoList"));

            return DataPortal.Fetch<PayableInvoiceNumberInfoList>(new PayableInvoiceSearchCriteria(
                vendorID, invoiceNumber, accountID, payableID, startDate, endDate, exactMatch, isPaidInvoice, null)
            );
        }

        /// <summary>
        /// Same search built as PayableInvoiceSearchCriteriaAPI so that it carries isWebApi, which
        /// routes to the third DataPortal_Fetch. PayableInvoiceVendorsInfo calls this overload once
        /// for each vendor row when IsWebApi is true.
        /// </summary>
        public static PayableInvoiceNumberInfoList GetInfoList(int vendorID,
            string invoiceNumber, int accountID, int? payableID, DateTime? startDate, 
            DateTime? endDate, bool exactMatch, bool isPaidInvoice, bool isWebApi
        )
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceNumberInfoList"));

            return DataPortal.Fetch<PayableInvoiceNumberInfoList>(new PayableInvoiceSearchCriteriaAPI(
                vendorID, invoiceNumber, accountID, payableID, startDate, endDate, exactMatch, isPaidInvoice, null, isWebApi));
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // Change events are switched off and the list is unlocked so rows can be added without
            // one notification per row. Both settings are restored after the reader is drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.IsPaidInvoice)))
                {
                    // The vendor is sent unconditionally here, whereas the search fetches skip a
                    // VendorID of 0.
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", criteria.VendorID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new PayableInvoiceNumberInfo(dr, criteria.IsPaidInvoice));
                    }
                }
            }

            // The list is locked again before events resume, so callers only ever see the
            // finished, read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(PayableInvoiceSearchCriteria payablePaidInvoiceSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(payablePaidInvoiceSearchCriteria.IsPaidInvoice)))
                {
                    // @p_ExactMatch is the one parameter always sent. Every other filter is added
                    // only when it holds a value, so the procedure never receives the rest.
                    cmd.Parameters.Add(manager.CreateParameter("@p_ExactMatch", payablePaidInvoiceSearchCriteria.ExactMatch));
                    if (payablePaidInvoiceSearchCriteria.VendorID != 0)
                        cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", payablePaidInvoiceSearchCriteria.VendorID));
                    // This compares against string.Empty rather than using IsNullOrEmpty, so a
                    // null invoice number passes this test and is still handed to CreateParameter.
                    if (payablePaidInvoiceSearchCriteria.InvoiceNumber != string.Empty)
                        cmd.Parameters.Add(manager.CreateParameter("@p_InvoiceNumber", payablePaidInvoiceSearchCriteria.InvoiceNumber));
                    if (payablePaidInvoiceSearchCriteria.AccountID != 0)
                        cmd.Parameters.Add(manager.CreateParameter("@p_AccountID", payablePaidInvoiceSearchCriteria.AccountID));
                    // Dates are sent only when they have a value; for example, a StartDate with a
                    // null EndDate sends @p_StartDate alone.
                    if (payablePaidInvoiceSearchCriteria.StartDate != null)
                        cmd.Parameters.Add(manager.CreateParameter("@p_StartDate", payablePaidInvoiceSearchCriteria.StartDate));
                    if (payablePaidInvoiceSearchCriteria.EndDate != null)
                        cmd.Parameters.Add(manager.CreateParameter("@p_EndDate", payablePaidInvoiceSearchCriteria.EndDate));

                    // @p_PayableID goes only to the paid procedure; for unpaid searches PayableID
                    // is ignored even when it is non-zero.
                    if (payablePaidInvoiceSearchCriteria.IsPaidInvoice)
                        if (payablePaidInvoiceSearchCriteria.PayableID != 0)
                            cmd.Parameters.Add(manager.CreateParameter("@p_PayableID", payablePaidInvoiceSearchCriteria.PayableID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new PayableInvoiceNumberInfo(dr, payablePaidInvoiceSearchCriteria.IsPaidInvoice));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Builds the same parameter set as the previous overload; the difference is that each row
        /// is built from the whole API criteria object rather than the paid flag alone.
        /// </summary>
        private void DataPortal_Fetch(PayableInvoiceSearchCriteriaAPI payablePaidInvoiceSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure,
                    GetStoredProcedure(payablePaidInvoiceSearchCriteria.IsPaidInvoice)))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_ExactMatch", payablePaidInvoiceSearchCriteria.ExactMatch));
                    if (payablePaidInvoiceSearchCriteria.VendorID != 0)
                        cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", payablePaidInvoiceSearchCriteria.VendorID));
                    if (payablePaidInvoiceSearchCriteria.InvoiceNumber != string.Empty)
                        cmd.Parameters.Add(manager.CreateParameter("@p_InvoiceNumber", payablePaidInvoiceSearchCriteria.InvoiceNumber));
                    if (payablePaidInvoiceSearchCriteria.AccountID != 0)
                        cmd.Parameters.Add(manager.CreateParameter("@p_AccountID", payablePaidInvoiceSearchCriteria.AccountID));
                    if (payablePaidInvoiceSearchCriteria.StartDate != null)
                        cmd.Parameters.Add(manager.CreateParameter("@p_StartDate", payablePaidInvoiceSearchCriteria.StartDate));
                    if (payablePaidInvoiceSearchCriteria.EndDate != null)
                        cmd.Parameters.Add(manager.CreateParameter("@p_EndDate", payablePaidInvoiceSearchCriteria.EndDate));

                    if (payablePaidInvoiceSearchCriteria.IsPaidInvoice)
                        if (payablePaidInvoiceSearchCriteria.PayableID != 0)
                            cmd.Parameters.Add(manager.CreateParameter("@p_PayableID", payablePaidInvoiceSearchCriteria.PayableID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new PayableInvoiceNumberInfo(dr, payablePaidInvoiceSearchCriteria));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        
        #region Data Access

        /// <summary>
        /// Maps the paid flag to a procedure name: false selects
        /// Accounting.PayableUnpaidInvoiceNumberGet and true selects
        /// Accounting.PayablePaidInvoiceNumberGet.
        /// </summary>
        private string GetStoredProcedure(bool isPaidInvoice)
        {
            string storedProcedureName;
            if (!isPaidInvoice)
                storedProcedureName = "Accounting.PayableUnpaidInvoiceNumberGet";
            else
                storedProcedureName = "Accounting.PayablePaidInvoiceNumberGet";

            return storedProcedureName;
        }
        #endregion
    }
}
