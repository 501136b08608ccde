/*
 * Holds one read-only row of invoice type data read from a stored procedure result: invoice
 * number, amount, type, account number, an optional account ID and, for unpaid invoices only, the
 * payment method. PayableInvoiceTypeInfoList creates each instance through the internal reader
 * constructor, which loads every value once through LoadProperty.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class PayableInvoiceTypeInfo : ReadOnlyBase<PayableInvoiceTypeInfo>
    {
        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
        public string InvoiceNumber
        {
            get { return this.GetProperty<string>(InvoiceNumberProperty); }
        }

        private static readonly PropertyInfo<decimal> InvoiceAmountProperty = RegisterProperty<decimal>(c => c.InvoiceAmount);
        public decimal InvoiceAmount
        {
            get { return this.GetProperty<decimal>(InvoiceAmountProperty); }
        }

        private static readonly PropertyInfo<string> InvoiceTypeProperty = RegisterProperty<string>(c => c.InvoiceType);
        public string InvoiceType
        {
            get { return this.GetProperty<string>(InvoiceTypeProperty); }
        }

        private static readonly PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(c => c.AccountNumber);
        public string AccountNumber
        {
            get { return this.GetProperty<string>(AccountNumberProperty); }
        }

        /// <summary>
        /// Nullable because the column is read with GetNullableInt32, so a row without an account
        /// keeps a null AccountID.
        /// </summary>
        private static readonly PropertyInfo<int?> AccountIDProperty = RegisterProperty<int?>(c => c.AccountID);
        public int? AccountID
        {
            get { return this.GetProperty<int?>(AccountIDProperty); }
        }

        private static readonly PropertyInfo<string> PaymentMethodProperty = RegisterProperty<string>(c => c.PaymentMethod);
        public string PaymentMethod
        {
            get { return this.GetProperty<string>(PaymentMethodProperty); }
        }

        #region Business Rules

        #endregion

        #region Constructors

        /// <summary>
        /// Non-public so that instances come only from the reader constructor below.
        /// </summary>
        private PayableInvoiceTypeInfo()
        { }

        internal PayableInvoiceTypeInfo(NullableDataReader dr, bool isPaidInvoice)
        {
            Fetch(dr, isPaidInvoice);
        }

        #endregion

        #region  Data Access

        private void Fetch(NullableDataReader dr, bool isPaidInvoice)
        {
            LoadProperty<string>(InvoiceNumberProperty, dr.GetString("InvoiceNumber"));
            LoadProperty<decimal>(InvoiceAmountProperty, dr.GetDecimal("InvoiceAmount"));
            LoadProperty<string>(InvoiceTypeProperty, dr.GetString("InvoiceType"));
            LoadProperty<string>(AccountNumberProperty, dr.GetString("AccountNumber"));
            LoadProperty<int?>(AccountIDProperty, dr.GetNullableInt32("AccountID"));

            // PaymentMethod is read only for unpaid rows. For paid rows the column is never
            // requested, so the property stays at its default.
            if (!isPaidInvoice)
                LoadProperty<string>(PaymentMethodProperty, dr.GetString("PaymentMethod"));
        }
        #endregion
    }
}
