#region Using directives

using System;
using Csla;
using System.Data;
using Csla.Security;
using FASTER.Application.Common;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Security.Permissions;
using System.Web;
using System.Security;

#endregion

namespace FASTER.BusinessInfo.Accounting
{
	///<summary>
	/// This is the generated <see cref="ManualInvoiceInfo"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is an item of <see cref="ManualInvoiceInfoList"/> collection.
	/// </remarks>
	[Serializable]
	public class ManualInvoiceInfo : ReadOnlyBase<ManualInvoiceInfo>
	{
		#region Static Fields

		private static readonly PropertyInfo<Int32> ManualInvoiceIDProperty = RegisterProperty<Int32>(c => c.ManualInvoiceID);
        private static readonly PropertyInfo<Int32> InvoiceIDProperty = RegisterProperty<Int32>(c => c.InvoiceID);
        private static readonly PropertyInfo<String> InvoiceNumberProperty = RegisterProperty<String>(c => c.InvoiceNumber);
        private static readonly PropertyInfo<Int32> ManualInvoiceTypeIDProperty = RegisterProperty<Int32>(c => c.ManualInvoiceTypeID);
        private static readonly PropertyInfo<String> ManualInvoiceTypeDescProperty = RegisterProperty<String>(c => c.ManualInvoiceTypeDesc);
        private static readonly PropertyInfo<Int32> QtyProperty = RegisterProperty<Int32>(c => c.Qty);
        private static readonly PropertyInfo<String> CommentsProperty = RegisterProperty<String>(c => c.Comments);
        private static readonly PropertyInfo<Int32> DocumentIDProperty = RegisterProperty<Int32>(c => c.DocumentID);
        private static readonly PropertyInfo<Int32> AdjustmentIDProperty = RegisterProperty<Int32>(c => c.AdjustmentID);
        private static readonly PropertyInfo<Int32> OrderReceiveStatusIDProperty = RegisterProperty<Int32>(c => c.OrderReceiveStatusID);
        private static readonly PropertyInfo<String> OrderReceiveStatusProperty = RegisterProperty<String>(c => c.OrderReceiveStatus);
        private static readonly PropertyInfo<Decimal> TotalAmountProperty = RegisterProperty<Decimal>(c => c.TotalAmount);
        private static readonly PropertyInfo<Int32> VendorIDProperty = RegisterProperty<Int32>(c => c.VendorID);
        private static readonly PropertyInfo<Int32> PurchaseOrderAccountIDProperty = RegisterProperty<Int32>(c => c.PurchaseOrderAccountID);
        private static readonly PropertyInfo<Int32> PurchaseOrderIDProperty = RegisterProperty<Int32>(c => c.PurchaseOrderID);
        private static readonly PropertyInfo<Int32> CreditCardAccountIDProperty = RegisterProperty<Int32>(c => c.CreditCardAccountID);
        private static readonly PropertyInfo<Int32> CreditCardIDProperty = RegisterProperty<Int32>(c => c.CreditCardID);
        private static readonly PropertyInfo<String> PurchaseOrderNumberProperty = RegisterProperty<String>(c => c.PurchaseOrderNumber);
        private static readonly PropertyInfo<String> LastFourDigitsProperty = RegisterProperty<String>(c => c.LastFourDigits);
        private static readonly PropertyInfo<String> CardHolderNameProperty = RegisterProperty<String>(c => c.CardHolderName);
        private static readonly PropertyInfo<DateTime> InvoiceDateProperty = RegisterProperty<DateTime>(c => c.InvoiceDate);
        private static readonly PropertyInfo<DateTime?> ReceiveDateProperty = RegisterProperty<DateTime?>(c => c.ReceiveDate);
        private static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(c => c.CreatedUserID);
        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<String> InvoiceTypeProperty = RegisterProperty<String>(c => c.InvoiceType);
		#endregion
		#region Properties

		/// <summary>
		/// Gets the Manual Invoice ID.
		/// </summary>
		/// <value>The Manual Invoice ID.</value>
        public Int32 ManualInvoiceID
		{
			get { return GetProperty(ManualInvoiceIDProperty); }
		}
		/// <summary>
		/// Gets the Invoice ID.
		/// </summary>
		/// <value>The Invoice ID.</value>
        public Int32 InvoiceID
        {
			get { return GetProperty(InvoiceIDProperty); }
		}
		/// <summary>
		/// Gets the Invoice Number value.
		/// </summary>
		/// <value>The Invoice Number.</value>
        public String InvoiceNumber
        {
			get { return GetProperty(InvoiceNumberProperty); }
		}
		/// <summary>
		/// Gets the Manual Invoice Type ID.
		/// </summary>
		/// <value>The Manual Invoice Type ID.</value>
        public Int32 ManualInvoiceTypeID
        {
			get { return GetProperty(ManualInvoiceTypeIDProperty); }
		}
		/// <summary>
		/// Gets the Manual Invoice Type Desc.
		/// </summary>
		/// <value>The Manual Invoice Type Desc.</value>
        public String ManualInvoiceTypeDesc
        {
			get { return GetProperty(ManualInvoiceTypeDescProperty); }
		}
		/// <summary>
		/// Gets the Quantity.
		/// </summary>
		/// <value>The Quantity.</value>
        public Int32 Qty
        {
			get { return GetProperty(QtyProperty); }
		}
		/// <summary>
		/// Gets the Comments.
		/// </summary>
		/// <value>The Comments.</value>
        public String Comments
        {
            get { return GetProperty(CommentsProperty); }
        }
        /// <summary>
        /// Gets the Document ID.
        /// </summary>
        /// <value>The Document ID.</value>
        public Int32 DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }
        /// <summary>
        /// Gets the Adjustment ID.
        /// </summary>
        /// <value>The Adjustment ID.</value>
        public Int32 AdjustmentID
        {
            get { return GetProperty(AdjustmentIDProperty); }
        }
        /// <summary>
        /// Gets the Order Receive Status ID.
        /// </summary>
        /// <value>The Order Receive Status ID.</value>
        public Int32 OrderReceiveStatusID
        {
            get { return GetProperty(OrderReceiveStatusIDProperty); }
        }
        /// <summary>
        /// Gets the Order Receive Status.
        /// </summary>
        /// <value>The Order Receive Status.</value>
        public String OrderReceiveStatus
        {
            get { return GetProperty(OrderReceiveStatusProperty); }
        }
        /// <summary>
        /// Gets the Total Amount.
        /// </summary>
        /// <value>The Total Amount.</value>
        public Decimal TotalAmount
        {
            get { return GetProperty(TotalAmountProperty); }
        }
        /// <summary>
        /// Gets the Vendor ID.
        /// </summary>
        /// <value>The Vendor ID.</value>
        public Int32 VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }
        /// <summary>
        /// Gets the Purchase Order Account ID.
        /// </summary>
        /// <value>The Purchase Order Account ID.</value>
        public Int32 PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
        }
        /// <summary>
        /// Gets the Purchase Order ID.
        /// </summary>
        /// <value>The Purchase Order ID.</value>
        public Int32 PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
        }
        /// <summary>
        /// Gets the Credit Card Account ID.
        /// </summary>
        /// <value>The Credit Card Account ID.</value>
        public Int32 CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
        }
        /// <summary>
        /// Gets the Credit Card ID.
        /// </summary>
        /// <value>The Credit Card ID.</value>
        public Int32 CreditCardID
        {
            get { return GetProperty(CreditCardIDProperty); }
        }
        /// <summary>
        /// Gets the Purchase Order Number.
        /// </summary>
        /// <value>The Purchase Order Number.</value>
        public String PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
        }
        /// <summary>
        /// Gets the Last Four Digits.
        /// </summary>
        /// <value>The Last Four Digits.</value>
        public String LastFourDigits
        {
            get { return GetProperty(LastFourDigitsProperty); }
        }
        /// <summary>
        /// Gets the Card Holder Name.
        /// </summary>
        /// <value>The Card Holder Name.</value>
        public String CardHolderName
        {
            get { return GetProperty(CardHolderNameProperty); }
        }
        /// <summary>
        /// Gets the Invoice Date.
        /// </summary>
        /// <value>The Invoice Date.</value>
        public DateTime InvoiceDate
        {
            // The stored value is converted to local time on every read, not at load time, so the
            // backing field keeps the value exactly as the reader returned it.
            get { return Function.ToLocalTime(GetProperty(InvoiceDateProperty)); }
        }
        /// <summary>
        /// Gets the Receive Date.
        /// </summary>
        /// <value>The Receive Date.</value>
        public DateTime? ReceiveDate
        {
            // A null receive date stays null here; only a loaded value is converted.
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
        }
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        /// <summary>
        /// Gets the Invoice Type.
        /// </summary>
        /// <value>The Invoice Type.</value>
        public String InvoiceType
        {
            get { return GetProperty(InvoiceTypeProperty); }
        }
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ManualInvoiceInfo"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		private ManualInvoiceInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ManualInvoiceInfo"/> class.
		/// </summary>
		/// <param name="rdr">The <see cref="SafeDataReader"/> to copy from.</param>
		internal ManualInvoiceInfo(SafeDataReader rdr)
		{
			// Used by the list fetch to build each item from the reader's current row without a
			// separate database call.
			Fetch(rdr);
		}
		#endregion

		#region Factory Methods

		/// <summary>
		/// Determines whether this instance can get the object.
		/// </summary>
		/// <returns>A value indicating if the user has permission to the object or not.</returns>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Factory method. Loads a <see cref="ManualInvoiceInfo"/> object from the database, based on given criteria.
		/// </summary>
		/// <param name="manualInvoiceID">The Manual Invoice ID.</param>
		/// <returns>A reference to the fetched <see cref="ManualInvoiceInfo"/> object.</returns>
		public static ManualInvoiceInfo GetInvoice(int manualInvoiceID)
		{
			// CanGetObject always returns true, so this guard never throws as written; it takes
			// effect only if that method gains a real permission check.
			if (!ManualInvoiceInfo.CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ManualInvoiceInfo"));
			
		    // The ID is passed as the criteria and routed by type to DataPortal_Fetch(int).
		    return DataPortal.Fetch<ManualInvoiceInfo>(manualInvoiceID);
        }

		#endregion

        #region Data Access

		/// <summary>
		/// Loads a <see cref="ManualInvoiceInfo"/> object from the database, based on given parameters.
		/// </summary>
		/// <param name="criteria">The criteria.</param>
		private void DataPortal_Fetch(int criteria)
		{
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The same procedure serves the single fetch, both list fetches and the existence
				// check; which parameter is passed decides what it returns.
				using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ManualInvoiceGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_ManualInvoiceID", criteria));
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the procedure returns no row for the ID,
                        // a DataPortalException is raised instead of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.ManualInvoiceInfoGet, this);
                    }
                }
			}
        }

		/// <summary>
		/// Loads a <see cref="ManualInvoiceInfo"/> object from the given SafeDataReader.
		/// </summary>
		/// <param name="rdr">The SafeDataReader to use.</param>
		private void Fetch(SafeDataReader rdr)
		{
            // Every column read here must be present in each result set of the procedure, because
            // the same Fetch is used for single and list loads.
            LoadProperty(ManualInvoiceIDProperty, rdr.GetInt32("ManualInvoiceID"));
            LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            // SafeDataReader returns defaults instead of DBNull for these columns, so a null
            // string column loads as an empty string and a null integer column as zero.
            LoadProperty(InvoiceNumberProperty, rdr.GetString("InvoiceNumber"));
            LoadProperty(ManualInvoiceTypeIDProperty, rdr.GetInt32("ManualInvoiceTypeID"));
            LoadProperty(ManualInvoiceTypeDescProperty, rdr.GetString("ManualInvoiceTypeDesc"));
            LoadProperty(QtyProperty, rdr.GetInt32("Qty"));
            LoadProperty(CommentsProperty, rdr.GetString("Comments"));
            LoadProperty(OrderReceiveStatusIDProperty, rdr.GetInt32("OrderReceiveStatusID"));
            LoadProperty(OrderReceiveStatusProperty, rdr.GetString("OrderReceiveStatus"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(AdjustmentIDProperty, rdr.GetInt32("AdjustmentID"));
            LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetInt32("PurchaseOrderAccountID"));
            LoadProperty(PurchaseOrderIDProperty, rdr.GetInt32("PurchaseOrderID"));
            LoadProperty(CreditCardAccountIDProperty, rdr.GetInt32("CreditCardAccountID"));
            LoadProperty(CreditCardIDProperty, rdr.GetInt32("CreditCardID"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetString("PurchaseOrderNumber"));
            LoadProperty(LastFourDigitsProperty, rdr.GetString("LastFourDigits"));
            LoadProperty(CardHolderNameProperty, rdr.GetString("CardHolderName"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(TotalAmountProperty, rdr.GetDecimal("TotalAmount"));
            LoadProperty(InvoiceDateProperty, rdr.GetDateTime("InvoiceDate"));
            // A null ReceiveDate column is skipped rather than read, so the property keeps its
            // default of null instead of failing on a DBNull value.
            if (!rdr.IsDBNull("ReceiveDate"))
                LoadProperty(ReceiveDateProperty, rdr.GetDateTime("ReceiveDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(InvoiceTypeProperty, rdr.GetString("InvoiceType"));
		}

        /// <summary>
        /// Sends a command to the database to retrieve a <see cref="Boolean"/> object indicating if a manual invoice already exists for the given invoice.
        /// </summary>
        /// <returns><c>true</c> if a manual invoice already exists.</returns>
        public static Boolean ManualInvoiceIsExists(int invoiceID)
		{
            // The command runs through the data portal, so the existence check executes wherever
            // the portal is configured to run and the result comes back on the returned command
            // instance.
            var result = DataPortal.Execute<ManualInvoiceIsExistsCommand>(new ManualInvoiceIsExistsCommand(invoiceID));
            return result.ManualInvoiceExists;
        }

        /// <summary>
        /// Must stay serializable because the data portal may carry the command across a process
        /// boundary and back.
        /// </summary>
        [Serializable]
        private class ManualInvoiceIsExistsCommand : CommandBase<ManualInvoiceIsExistsCommand>
        {
            private readonly Int32 _invoiceID;
            private Boolean _manualInvoiceExists;

            public Boolean ManualInvoiceExists
            {
                get { return _manualInvoiceExists; }
            }

            public ManualInvoiceIsExistsCommand(int invoiceID)
            {
                _invoiceID = invoiceID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "inventory.ManualInvoiceGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_InvoiceID", _invoiceID));
                        // ExecuteScalar yields the first column of the first row, so the result is
                        // true only when that value converts to a number above zero.
                        Object result = cmd.ExecuteScalar();
                        // With no row the result is null and the flag keeps its default of false,
                        // so a missing invoice reads as "no manual entry".
                        if (result != null)
                            _manualInvoiceExists = Convert.ToInt32(result) > 0;
                    }
                }
            }
        }

        #endregion
    }
}
