/*
 * Holds one read-only vendor row for payable invoices, with vendor ID, name, invoice amount and
 * record type. One reader constructor loads only the columns the result set carries. The other,
 * given a PayableInvoiceSearchCriteriaAPI, can also load this vendor's invoice numbers by calling
 * PayableInvoiceNumberInfoList.GetInfoList with the row's VendorID and the rest of the search
 * filters. That nested call runs its own stored procedure for every vendor row built with IsWebApi
 * set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	[Serializable()]
	public class PayableInvoiceVendorsInfo : ReadOnlyBase<PayableInvoiceVendorsInfo>
	{
		#region Properties

		private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
		public int VendorID
		{
			get { return this.GetProperty<int>(VendorIDProperty); }
		}
		private static readonly PropertyInfo<string> VendorProperty = RegisterProperty<string>(c => c.Vendor);
		public string Vendor
		{
			get { return this.GetProperty<string>(VendorProperty); }
		}
		private static readonly PropertyInfo<decimal> InvoiceAmountProperty = RegisterProperty<decimal>(c => c.InvoiceAmount);
		public decimal InvoiceAmount
		{
			get { return this.GetProperty<decimal>(InvoiceAmountProperty); }
		}
		private static readonly PropertyInfo<string> RecordTypeProperty = RegisterProperty<string>(c => c.RecordType);
		public string RecordType
		{
			get { return this.GetProperty<string>(RecordTypeProperty); }
		}
		/// <summary>
		/// Registered through an explicit PropertyInfo instead of a lambda. Only the criteria-based
		/// Fetch fills it, and only when IsWebApi is true; otherwise it stays unloaded.
		/// </summary>
		private static readonly PropertyInfo<PayableInvoiceNumberInfoList> PayableInvoiceNumberListProperty = RegisterProperty<PayableInvoiceNumberInfoList>(typeof(PayableInvoiceVendorsInfo), new PropertyInfo<PayableInvoiceNumberInfoList>("PayableInvoiceNumberInfoList", "PayableInvoiceNumber List"));
		public PayableInvoiceNumberInfoList PayableInvoiceNumberList
		{
			get { return this.GetProperty<PayableInvoiceNumberInfoList>(PayableInvoiceNumberListProperty); }
		}
		private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
		public string InvoiceNumber
		{
			get { return this.GetProperty<string>(InvoiceNumberProperty); }
		}
		
		#endregion

		#region Business Rules

		#endregion

		#region Constructors

		private PayableInvoiceVendorsInfo()
		{ }

		internal PayableInvoiceVendorsInfo( NullableDataReader dr )
		{
			Fetch(dr);
		}

        internal PayableInvoiceVendorsInfo(NullableDataReader dr, PayableInvoiceSearchCriteriaAPI payablePaidInvoiceSearchCriteria)
        {
            Fetch(dr, payablePaidInvoiceSearchCriteria);
        }

        #endregion

        #region  Data Access

        private void Fetch(NullableDataReader dr)
		{
			LoadProperty<string>(VendorProperty, dr.GetNullableString("Vendor"));
			LoadProperty<int>(VendorIDProperty, dr.GetInt32("VendorID"));
			// Result sets with only the vendor name and ID columns skip amount and record type.
			// With more than two columns both are read, so InvoiceAmount and RecordType must be
			// present whenever a third column exists.
			if( dr.FieldCount > 2 )
			{
				LoadProperty<decimal>(InvoiceAmountProperty, dr.GetDecimal("InvoiceAmount"));
				LoadProperty<string>(RecordTypeProperty, dr.GetString("RecordType"));
			}
		}

        /// <summary>
        /// Reads all four columns unconditionally, so any result set used with this overload must
        /// include InvoiceAmount and RecordType.
        /// </summary>
        private void Fetch(NullableDataReader dr, PayableInvoiceSearchCriteriaAPI payablePaidInvoiceSearchCriteria)
        {
            LoadProperty<string>(VendorProperty, dr.GetNullableString("Vendor"));
            LoadProperty<int>(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty<decimal>(InvoiceAmountProperty, dr.GetDecimal("InvoiceAmount"));
            LoadProperty<string>(RecordTypeProperty, dr.GetString("RecordType"));
            // The VendorID load above must come first, because the nested search uses
            // this.VendorID in place of a vendor from the criteria. For example, a row with
            // VendorID 42 fetches invoice numbers for vendor 42 using the same invoice number,
            // account, dates and paid flag. A VendorID of 0 would drop the vendor filter from that
            // nested search.
            if (payablePaidInvoiceSearchCriteria.IsWebApi)
            {
                LoadProperty<PayableInvoiceNumberInfoList>(PayableInvoiceNumberListProperty
                    , PayableInvoiceNumberInfoList.GetInfoList(this.VendorID, payablePaidInvoiceSearchCriteria.InvoiceNumber
                    , payablePaidInvoiceSearchCriteria.AccountID, payablePaidInvoiceSearchCriteria.PayableID, payablePaidInvoiceSearchCriteria.StartDate
                    , payablePaidInvoiceSearchCriteria.EndDate, payablePaidInvoiceSearchCriteria.ExactMatch, payablePaidInvoiceSearchCriteria.IsPaidInvoice
                    , payablePaidInvoiceSearchCriteria.IsWebApi));
            }
        }

        #endregion
    }
}
