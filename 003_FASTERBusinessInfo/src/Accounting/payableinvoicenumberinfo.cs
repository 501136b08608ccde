/*
 * Represents one payable invoice row as a read-only CSLA object, loaded from a data reader that
 * the caller has already positioned. Each of the two internal constructors forwards to a matching
 * private Fetch. One takes a flag saying whether the row is a paid invoice, and the other takes a
 * PayableInvoiceSearchCriteriaAPI object. Both load the same core columns, but the paid fields and
 * the nested PayableInvoiceTypeInfoList are filled only when the flag or the criteria ask for
 * them; otherwise those properties stay at their defaults. Instances come only through these
 * constructors, from code in the same assembly that owns the reader.
 */
using System;

using System.Collections.Generic;
using System.Text;
using Csla;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Accounting;
using System.Data;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// PayableInvoiceNumberInfo list to fill the filter autocomplete widget
    /// </summary>
    [Serializable()]
    public class PayableInvoiceNumberInfo : ReadOnlyBase<PayableInvoiceNumberInfo>
    {
        #region Attributes

        private static PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
        private static PropertyInfo<decimal> InvoiceAmountProperty = RegisterProperty<decimal>(c => c.InvoiceAmount);
        private static PropertyInfo<string> PaymentMethodProperty = RegisterProperty<string>(c => c.PaymentMethod);
        /// <summary>
        /// InvoiceDate, PayableID and PaidDate are nullable, so they can stay null when the row has
        /// no value or when Fetch skips them.
        /// </summary>
        private static PropertyInfo<DateTime?> InvoiceDateProperty = RegisterProperty<DateTime?>(c => c.InvoiceDate);
        private static PropertyInfo<int?> PayableIDProperty = RegisterProperty<int?>(c => c.PayableID);
        private static PropertyInfo<int> PaymentMethodIDProperty = RegisterProperty<int>(c => c.PaymentMethodID);
        /// <summary>
        /// Registered by explicit type and name rather than a lambda. It holds a child list that
        /// only the criteria-based Fetch fills, and only when IsWebApi is true.
        /// </summary>
        private static PropertyInfo<PayableInvoiceTypeInfoList> PayableInvoiceTypeInfoListProperty = RegisterProperty<PayableInvoiceTypeInfoList>(typeof(PayableInvoiceNumberInfo), new PropertyInfo<PayableInvoiceTypeInfoList>("PayableInvoiceTypeInfoList", "PayableInvoiceType List"));
        private static PropertyInfo<DateTime?> PaidDateProperty = RegisterProperty<DateTime?>(c => c.PaidDate);
        #endregion

        #region Properties
        /// <summary>
        /// Gets Vendor ID
        /// </summary>        
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
        }

        /// <summary>
        /// Gets InvoiceNumber
        /// </summary>
        /// <value>InvoiceNumber</value>
        public string InvoiceNumber
        {
            get { return GetProperty<string>(InvoiceNumberProperty); }
        }

        /// <summary>
        /// Gets InvoiceAmount
        /// </summary>        
        public decimal InvoiceAmount
        {
            get { return GetProperty<decimal>(InvoiceAmountProperty); }
        }

        /// <summary>
        /// Gets PaymentMethod
        /// </summary>        
        public string PaymentMethod
        {
            get { return GetProperty<string>(PaymentMethodProperty); }
        }

        /// <summary>
        /// Gets InvoiceDate
        /// </summary>        
        public DateTime? InvoiceDate
        {
            // The stored value, which may be null, is passed through Function.ToLocalTime on each
            // read; the loaded value itself is unchanged.
            get { return Function.ToLocalTime(GetProperty<DateTime?>(InvoiceDateProperty)); }
        }

        /// <summary>
        /// Gets PayableID
        /// </summary>        
        public int? PayableID
        {
            get { return GetProperty<int?>(PayableIDProperty); }
        }

        /// <summary>
        /// Gets PaymentMethodID
        /// </summary>        
        public int PaymentMethodID
        {
            get { return GetProperty<int>(PaymentMethodIDProperty); }
        }

        /// <summary>
        /// Gets PayableInvoiceTypeInfoList
        /// </summary>
        public PayableInvoiceTypeInfoList PayableInvoiceTypeInfoList
        {
            // Stays null unless the object was built by the criteria-based constructor with
            // IsWebApi set.
            get { return GetProperty<PayableInvoiceTypeInfoList>(PayableInvoiceTypeInfoListProperty); }
        }

        /// <summary>
        /// Gets PaidDate
        /// </summary>        
        public DateTime? PaidDate
        {
            // Only the bool-based Fetch loads PaidDate, so objects built from search criteria
            // never have one.
            get { return Function.ToLocalTime(GetProperty<DateTime?>(PaidDateProperty)); }
        }
        #endregion

        #region Factory Methods

        private PayableInvoiceNumberInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// isPaidInvoice tells Fetch to also read the PayableID and PaidDate columns.
        /// </summary>
        internal PayableInvoiceNumberInfo(NullableDataReader dr, bool isPaidInvoice)
        {            
            Fetch(dr, isPaidInvoice);
        }

        internal PayableInvoiceNumberInfo(NullableDataReader dr, PayableInvoiceSearchCriteriaAPI payableInvoiceSearchCriteriaAPI)
        {            
            Fetch(dr, payableInvoiceSearchCriteriaAPI);
        }       
        #endregion
        
        #region Data Access

        /// <summary>
        /// Loads the core columns for every row. The paid-invoice columns are read only when
        /// isPaidInvoice is true, which otherwise leaves PayableID and PaidDate null. The reader is
        /// not advanced.
        /// </summary>
        private void Fetch(NullableDataReader dr, bool isPaidInvoice)
        {
            LoadProperty<int>(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty<string>(InvoiceNumberProperty, dr.GetString("InvoiceNumber"));            
            LoadProperty<string>(PaymentMethodProperty, dr.GetString("PaymentMethod"));            
            LoadProperty<decimal>(InvoiceAmountProperty, dr.GetDecimal("InvoiceAmount"));
            LoadProperty<DateTime?>(InvoiceDateProperty, dr.GetNullableDateTime("InvoiceDate"));
            if (isPaidInvoice)
            {
                LoadProperty<int?>(PayableIDProperty, dr.GetNullableInt32("PayableID"));
                LoadProperty<DateTime?>(PaidDateProperty, dr.GetNullableDateTime("PaidDate"));
            }
            // PaymentMethodID uses a non-nullable getter, unlike the date and PayableID columns.
            LoadProperty<int>(PaymentMethodIDProperty, dr.GetInt32("PaymentMethodID"));            
        }

        /// <summary>
        /// Uses the same core mapping as the bool overload, with IsPaidInvoice on the criteria
        /// taking the flag's place; PaidDate is never read on this path.
        /// </summary>
        private void Fetch(NullableDataReader dr, PayableInvoiceSearchCriteriaAPI payableInvoiceSearchCriteriaAPI)
        {
            LoadProperty<int>(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty<string>(InvoiceNumberProperty, dr.GetString("InvoiceNumber"));
            LoadProperty<string>(PaymentMethodProperty, dr.GetString("PaymentMethod"));
            LoadProperty<decimal>(InvoiceAmountProperty, dr.GetDecimal("InvoiceAmount"));
            LoadProperty<DateTime?>(InvoiceDateProperty, dr.GetNullableDateTime("InvoiceDate"));

            if (payableInvoiceSearchCriteriaAPI.IsPaidInvoice)
            {
                LoadProperty<int?>(PayableIDProperty, dr.GetNullableInt32("PayableID"));
            }

            LoadProperty<int>(PaymentMethodIDProperty, dr.GetInt32("PaymentMethodID"));

            // For web API searches, each row also triggers a separate PayableInvoiceTypeInfoList
            // fetch. Its arguments all come from the search criteria, not from the current row, so
            // rows loaded with the same criteria request the same child list.
            if (payableInvoiceSearchCriteriaAPI.IsWebApi)
            {
                LoadProperty<PayableInvoiceTypeInfoList>(PayableInvoiceTypeInfoListProperty,
                                                          FASTER.BusinessInfo.Accounting.PayableInvoiceTypeInfoList.GetInfoList(payableInvoiceSearchCriteriaAPI.VendorID, payableInvoiceSearchCriteriaAPI.InvoiceNumber, payableInvoiceSearchCriteriaAPI.AccountID,
                                                                                                 payableInvoiceSearchCriteriaAPI.PayableID, payableInvoiceSearchCriteriaAPI.StartDate,
                                                                                                 payableInvoiceSearchCriteriaAPI.EndDate, payableInvoiceSearchCriteriaAPI.ExactMatch,
                                                                                                 payableInvoiceSearchCriteriaAPI.IsPaidInvoice, payableInvoiceSearchCriteriaAPI.paymentMethod));
            }
        }        
        #endregion       
    }
}
