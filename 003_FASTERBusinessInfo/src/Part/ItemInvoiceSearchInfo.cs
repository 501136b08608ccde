/*
 * Holds one read-only row of an item invoice search result, built from a SafeDataReader by the
 * internal constructor, which calls Fetch. Fetch copies the row's columns into registered CSLA
 * properties whose setters are private, so the values cannot change after loading. It also derives
 * two display values, PaymentType and PurchaseOrderCreditCardNumber, from whether the row has a
 * purchase order number. The private parameterless constructor stops outside code from creating an
 * instance directly.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;
using Csla;
using Csla.Data;
using System.Data;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    ///   List item invoice search states.
    /// </summary>
    [Serializable]
    public class ItemInvoiceSearchInfo : ReadOnlyBase<ItemInvoiceSearchInfo>
    {
        #region Business Properties and Methods

        //declare members

        public static readonly PropertyInfo<string> RecordNumberProperty = RegisterProperty<string>(c => c.RecordNumber);
        public string RecordNumber
        {
            get { return GetProperty(RecordNumberProperty); }
            private set { LoadProperty(RecordNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> RecordTypeProperty = RegisterProperty<string>(c => c.RecordType);
        public string RecordType
        {
            get { return GetProperty(RecordTypeProperty); }
            private set { LoadProperty(RecordTypeProperty, value); }
        }

        public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            private set { LoadProperty(VendorIDProperty, value); }
        }

        public static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            private set { LoadProperty(VendorNameProperty, value); }
        }

        public static readonly PropertyInfo<DateTime?> ReceiveDateProperty =
            RegisterProperty<DateTime?>(c => c.ReceiveDate);
        public DateTime? ReceiveDate
        {
            get { return GetProperty(ReceiveDateProperty); }
            private set { LoadProperty(ReceiveDateProperty, value); }
        }

        /// <summary>
        /// SafeDataReader.GetInt32 returns 0 for a null column, so Fetch loads a null status ID as
        /// 0 rather than leaving this nullable property null.
        /// </summary>
        public static readonly PropertyInfo<int?> OrderReceiveStatusIDProperty =
            RegisterProperty<int?>(c => c.OrderReceiveStatusID);
        public int? OrderReceiveStatusID
        {
            get { return GetProperty(OrderReceiveStatusIDProperty); }
            private set { LoadProperty(OrderReceiveStatusIDProperty, value); }
        }

        public static readonly PropertyInfo<string> CreditCardProperty = RegisterProperty<string>(c => c.CreditCard);
        public string CreditCard
        {
            get { return GetProperty(CreditCardProperty); }
            private set { LoadProperty(CreditCardProperty, value); }
        }

        public static readonly PropertyInfo<int?> CreditCardIDProperty = RegisterProperty<int?>(c => c.CreditCardID);
        public int? CreditCardID
        {
            get { return GetProperty(CreditCardIDProperty); }
            private set { LoadProperty(CreditCardIDProperty, value); }
        }

        public static readonly PropertyInfo<string> OrderReceiveStatusProperty =
            RegisterProperty<string>(c => c.OrderReceiveStatus);
        public string OrderReceiveStatus
        {
            get { return GetProperty(OrderReceiveStatusProperty); }
            private set { LoadProperty(OrderReceiveStatusProperty, value); }
        }

        public static readonly PropertyInfo<string> PurchaseOrderNumberProperty =
            RegisterProperty<string>(c => c.PurchaseOrderNumber);
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
            private set { LoadProperty(PurchaseOrderNumberProperty, value); }
        }

        public static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderID);
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
            private set { LoadProperty(PurchaseOrderIDProperty, value); }
        }

        /// <summary>
        /// Holds either the purchase order number or the credit card text, depending on which one
        /// Fetch chose for the row; PaymentType records that choice.
        /// </summary>
        public static readonly PropertyInfo<string> PurchaseOrderCreditCardNumberProperty =
            RegisterProperty<string>(c => c.PurchaseOrderCreditCardNumber);
        public string PurchaseOrderCreditCardNumber
        {
            get { return GetProperty(PurchaseOrderCreditCardNumberProperty); }
            private set { LoadProperty(PurchaseOrderCreditCardNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> PaymentTypeProperty = RegisterProperty<string>(c => c.PaymentType);
        public string PaymentType
        {
            get { return GetProperty(PaymentTypeProperty); }
            private set { LoadProperty(PaymentTypeProperty, value); }
        }

        public static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty<int?>(c => c.InvoiceID);
        public int? InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
            private set { LoadProperty(InvoiceIDProperty, value); }
        }

        public static readonly PropertyInfo<int?> PackingSlipIDProperty = RegisterProperty<int?>(c => c.PackingSlipID);
        public int? PackingSlipID
        {
            get { return GetProperty(PackingSlipIDProperty); }
            private set { LoadProperty(PackingSlipIDProperty, value); }
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Fetch reads the reader's current row, so the caller must already have advanced the
        /// reader with Read. The caller keeps ownership of the reader and disposes it.
        /// </summary>
        internal ItemInvoiceSearchInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        //Populate data to object instance. 
        private void Fetch(SafeDataReader rdr)
        {
            // The nullable ID properties here and below are filled through GetInt32, which turns a
            // null column into 0, so after Fetch these properties hold 0 rather than null.
            CreditCardID = rdr.GetInt32("CreditCardID");
            RecordNumber = rdr.GetString("RecordNumber");
            RecordType = rdr.GetString("RecordType");
            VendorID = rdr.GetInt32("VendorID");
            VendorName = rdr.GetString("VendorName");
            // SafeDataReader returns DateTime.MinValue for a null date column. That value is
            // therefore treated as missing and leaves ReceiveDate null. Any other value is passed
            // through Function.ToLocalTime before it is stored.
            DateTime receiveDate = rdr.GetDateTime("ReceiveDate");
            if (receiveDate != DateTime.MinValue)
                ReceiveDate = Function.ToLocalTime(receiveDate);
            PurchaseOrderID = rdr.GetInt32("PurchaseOrderID");
            PurchaseOrderNumber = rdr.GetString("PurchaseOrderNumber");
            OrderReceiveStatusID = rdr.GetInt32("OrderReceiveStatusID");
            CreditCard = rdr.GetString("CreditCard");
            OrderReceiveStatus = rdr.GetString("OrderReceiveStatus");
            // The test depends on PurchaseOrderNumber having been loaded above, so it must stay
            // after that line. A non-empty number takes priority even when the CreditCard column
            // also has a value. For example, "PO-100" gives PaymentType "Purchase Order" and a
            // combined value of "PO-100", while an empty or null number falls to the credit card
            // branch.
            if (!string.IsNullOrEmpty(PurchaseOrderNumber))
            {
                // Reads the purchase order column again instead of copying the property; the
                // result is the same as PurchaseOrderNumber.
                PurchaseOrderCreditCardNumber = rdr.GetString("PurchaseOrderNumber");
                PaymentType = "Purchase Order";
            }
            else
            {
                // A row without a purchase order number is labeled as a credit card payment even
                // when the CreditCard column is also empty. In that case the combined value is the
                // empty string from SafeDataReader.
                PurchaseOrderCreditCardNumber = rdr.GetString("CreditCard");
                PaymentType = "Credit Card";
            }
            PackingSlipID = rdr.GetInt32("PackingSlipID");
            InvoiceID = rdr.GetInt32("InvoiceID");
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Blocks construction from outside the class; instances are created only through the
        /// internal reader constructor.
        /// </summary>
        private ItemInvoiceSearchInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Returns true unconditionally, so the read permission it reports never depends on the
        /// caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion
    }
}
