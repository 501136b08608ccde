/*
 * Loads a read-only list of payable invoice type rows through the CSLA data portal. Two public
 * GetInfoList overloads check CanGetObject and pass either the private nested Criteria or a
 * PayableInvoiceSearchCriteria to DataPortal.Fetch, which runs the DataPortal_Fetch with the
 * matching parameter type. Both fetches choose the paid or unpaid type procedure through
 * GetStoredProcedure and add only the filters that apply. They read each row into a
 * PayableInvoiceTypeInfo and pass the paid flag, so unpaid rows also load a payment method.
 */
using System;
using Csla;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	[Serializable]
    public class PayableInvoiceTypeInfoList : ReadOnlyListBase<PayableInvoiceTypeInfoList, PayableInvoiceTypeInfo>
    {
        /// <summary>
        /// Private criteria for the short lookup by vendor, invoice number and payment method;
        /// because it is private, only this class can build it.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private int _vendorID;
            private string _invoiceNumber;
            private bool _isPaidInvoice;
            private string _paymentMethod;

            public int VendorID
            {
                get { return _vendorID; }
                set { _vendorID = value; }
            }
            public string InvoiceNumber
            {
                get { return _invoiceNumber; }
                set { _invoiceNumber = value; }
            }
            public bool IsPaidInvoice
            {
                get { return _isPaidInvoice; }
                set { _isPaidInvoice = value; }
            }

            public string PaymentMethod
            {
                get { return _paymentMethod; }
                set { _paymentMethod = value; }
            }

            public Criteria(int vendorID, string invoiceNumber, bool isPaidInvoice, string paymentMethod)
            {
                _vendorID = vendorID;
                _invoiceNumber = invoiceNumber;
                _isPaidInvoice = isPaidInvoice;
                _paymentMethod = paymentMethod;
            }
        }

        /// <summary>
        /// Private so that lists are created only through the static factories and the data portal.
        /// </summary>
        private PayableInvoiceTypeInfoList() { }

        /// <summary>
        /// Authorization hook that each factory checks; as written it returns true.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Short lookup that sends only vendor, invoice number and payment method, with no
        /// exact-match, account, date or payable filters.
        /// </summary>
        public static PayableInvoiceTypeInfoList GetInfoList(int vendorID, string invoiceNumber, bool isPaidInvoice, string paymentMethod)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceTypeInfoList"));

            return DataPortal.Fetch<PayableInvoiceTypeInfoList>(new Criteria(vendorID, invoiceNumber, isPaidInvoice, paymentMethod));
        }

        /// <summary>
        /// Full search that packs every filter, including paymentMethod as the last argument, into
        /// PayableInvoiceSearchCriteria and routes it to the second DataPortal_Fetch.
        /// </summary>
        public static PayableInvoiceTypeInfoList GetInfoList(int vendorID,
              string invoiceNumber, int accountID, int? payableID, DateTime? startDate, DateTime? endDate, bool exactMatch, bool isPaidInvoice
              , string paymentMethod)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceTypeInfoList"));

            return DataPortal.Fetch<PayableInvoiceTypeInfoList>(new PayableInvoiceSearchCriteria(vendorID, invoiceNumber, accountID
            , payableID, startDate, endDate, exactMatch, isPaidInvoice, paymentMethod));
        }
        

        private void DataPortal_Fetch(Criteria criteria)
        {
            // Change events are off and the list is writable while rows are added; both are
            // reversed once the reader has closed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.IsPaidInvoice)))
                {
                    // A vendor of 0 means no vendor filter, so @p_VendorID is left out.
                    if (criteria.VendorID != 0)
                        cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", criteria.VendorID));
                    // The invoice number is sent every time, whatever its value, which differs
                    // from the search fetch.
                    cmd.Parameters.Add(manager.CreateParameter("@p_InvoiceNumber", criteria.InvoiceNumber));

                    // The payment method is sent only when it has text; null and empty are both
                    // treated as no filter.
                    if (!string.IsNullOrEmpty(criteria.PaymentMethod))
                        cmd.Parameters.Add(manager.CreateParameter("@p_PaymentMethod", criteria.PaymentMethod));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new PayableInvoiceTypeInfo(dr, criteria.IsPaidInvoice));
                    }
                }
            }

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
                    // @p_ExactMatch is always sent; the remaining filters are added only when they
                    // are set.
                    cmd.Parameters.Add(manager.CreateParameter("@p_ExactMatch", payablePaidInvoiceSearchCriteria.ExactMatch));
                    if (payablePaidInvoiceSearchCriteria.VendorID != 0)
                        cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", payablePaidInvoiceSearchCriteria.VendorID));
                    // This is tested against null only, so an empty invoice number is still sent;
                    // the invoice number list fetches test against string.Empty instead.
                    if (payablePaidInvoiceSearchCriteria.InvoiceNumber != null)
                        cmd.Parameters.Add(manager.CreateParameter("@p_InvoiceNumber", payablePaidInvoiceSearchCriteria.InvoiceNumber));
                    if (payablePaidInvoiceSearchCriteria.AccountID != 0)
                        cmd.Parameters.Add(manager.CreateParameter("@p_AccountID", payablePaidInvoiceSearchCriteria.AccountID));

                    if (payablePaidInvoiceSearchCriteria.StartDate != null)
                        cmd.Parameters.Add(manager.CreateParameter("@p_StartDate", payablePaidInvoiceSearchCriteria.StartDate));

                    if (payablePaidInvoiceSearchCriteria.EndDate != null)
                        cmd.Parameters.Add(manager.CreateParameter("@p_EndDate", payablePaidInvoiceSearchCriteria.EndDate));

                    // @p_PayableID applies only to the paid procedure, so an unpaid search never
                    // sends it.
                    if (payablePaidInvoiceSearchCriteria.IsPaidInvoice)
                        if (payablePaidInvoiceSearchCriteria.PayableID != 0)
                            cmd.Parameters.Add(manager.CreateParameter("@p_PayableID", payablePaidInvoiceSearchCriteria.PayableID));

                    // Reads the criteria's paymentMethod member; a null or empty value leaves the
                    // payment method filter off.
                    if (!string.IsNullOrEmpty(payablePaidInvoiceSearchCriteria.paymentMethod))
                        cmd.Parameters.Add(manager.CreateParameter("@p_PaymentMethod", payablePaidInvoiceSearchCriteria.paymentMethod));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new PayableInvoiceTypeInfo(dr, payablePaidInvoiceSearchCriteria.IsPaidInvoice));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #region Data Access

        /// <summary>
        /// Maps the paid flag to a procedure name: false selects
        /// Accounting.PayableUnpaidInvoiceTypeGet and true selects
        /// Accounting.PayablePaidInvoiceTypeGet.
        /// </summary>
        private string GetStoredProcedure(bool isPaidInvoice)
        {
            string storedProcedureName;
            if (!isPaidInvoice)
                storedProcedureName = "Accounting.PayableUnpaidInvoiceTypeGet";
            else
                storedProcedureName = "Accounting.PayablePaidInvoiceTypeGet";

            return storedProcedureName;
        }
        #endregion
    }
}
