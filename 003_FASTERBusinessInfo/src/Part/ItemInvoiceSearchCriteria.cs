/*
 * Carries the filter values for an item invoice search as a serializable CSLA criteria object:
 * vendor, purchase order number, record type, invoice number, receive status, an invoice date
 * range and an exact-match flag. The static PropertyInfo fields register each value with CSLA's
 * managed property store. Every public property reads and writes through that store rather than
 * through a backing field, so the values travel with the object when it is serialized.
 */
using System;
using Csla;

namespace FASTER.BusinessInfo.Part
{
    #region Class Definition

    [Serializable]
    public class ItemInvoiceSearchCriteria :  CriteriaBase<ItemInvoiceSearchCriteria>    {
        #region Static Members
		
		/// <summary>
		/// Each registration ties a managed slot to the property named in the lambda; a getter or
		/// setter paired with the wrong field here would read or write another property's slot.
		/// </summary>
		public static readonly PropertyInfo<Int32?> VendorIDProperty = RegisterProperty<Int32?>(c => c.VendorID);
		public static readonly PropertyInfo<String> PurchaseOrderNumberProperty = RegisterProperty<String>(c => c.PurchaseOrderNumber);
        public static readonly PropertyInfo<Int32?> RecordTypeIDProperty = RegisterProperty<Int32?>(c => c.RecordTypeID); 
		public static readonly PropertyInfo<String> InvoiceNumberProperty = RegisterProperty<String>(c => c.InvoiceNumber);
		public static readonly PropertyInfo<Int32?> InvoiceOrderReceiveStatusIDProperty = RegisterProperty<Int32?>(c => c.InvoiceOrderReceiveStatusID);
        /// <summary>
        /// Unlike the other filters this is a plain Boolean, so before any value is loaded it reads
        /// as false rather than null.
        /// </summary>
        public static readonly PropertyInfo<Boolean> ExactMatchFlagProperty = RegisterProperty<Boolean>(c => c.ExactMatchFlag);
        /// <summary>
        /// The From and To dates are separate nullable values; either may be null, and no ordering
        /// between them is enforced in this class.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> InvoiceDateFromProperty = RegisterProperty<DateTime?>(c => c.InvoiceDateFrom);
        public static readonly PropertyInfo<DateTime?> InvoiceDateToProperty = RegisterProperty<DateTime?>(c => c.InvoiceDateTo);
        #endregion

        #region Properties

        /// <summary >
        ///Gets or sets the VendorID.
        ///</summary>
        public Int32? VendorID
        {
            get { return ReadProperty(VendorIDProperty); }
            // LoadProperty and ReadProperty reach the managed slot directly, without the
            // authorization and rule checks that CSLA's SetProperty and GetProperty would apply.
            set { LoadProperty(VendorIDProperty, value); }
        }

        /// <summary >
        ///Gets or sets the PurchaseOrderNumber.
        ///</summary>
        public String PurchaseOrderNumber
        {
            get { return ReadProperty(PurchaseOrderNumberProperty); }
            set { LoadProperty(PurchaseOrderNumberProperty, value); }
        }

        /// <summary >
        ///Gets or sets the RecordTypeID.
        ///</summary>
        public Int32? RecordTypeID
        {
            get { return ReadProperty(RecordTypeIDProperty); }
            set { LoadProperty(RecordTypeIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the InvoiceNumber.
        /// </summary>
        public String InvoiceNumber
        {
            get { return ReadProperty(InvoiceNumberProperty); }
            set { LoadProperty(InvoiceNumberProperty, value); }
        }

        /// <summary>
        /// Gets or sets the InvoiceOrderReceiveStatusID.
        /// </summary>
        public Int32? InvoiceOrderReceiveStatusID
        {
            get { return ReadProperty(InvoiceOrderReceiveStatusIDProperty); }
            set { LoadProperty(InvoiceOrderReceiveStatusIDProperty, value); }
        }

        /// <summary >
        ///Gets or sets the ExactMatchFlag.
        ///</summary>
        public Boolean ExactMatchFlag
        {
            get { return ReadProperty(ExactMatchFlagProperty); }
            set { LoadProperty(ExactMatchFlagProperty, value); }
        }

        /// <summary>
        ///Gets or sets the Invoice Date From
        ///</summary>
        public DateTime? InvoiceDateFrom
        {
            get { return ReadProperty(InvoiceDateFromProperty); }
            set { LoadProperty(InvoiceDateFromProperty, value); }
        }

        /// <summary>
        ///Gets or sets the Invoice Date To
        ///</summary>
        public DateTime? InvoiceDateTo
        {
            get { return ReadProperty(InvoiceDateToProperty); }
            set { LoadProperty(InvoiceDateToProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary >
        /// Contructor.
        /// </summary >
        public ItemInvoiceSearchCriteria(Int32 vendorID, String purchaseOrderNumber, Int32 recordTypeID, String invoiceNumber, Int32 invoiceOrderReceiveStatusID, bool exactMatch, DateTime? invoiceDateFrom, DateTime? invoiceDateTo)
        {

            // The ID parameters are non-nullable Int32, so an instance built through this
            // constructor always has values for VendorID, RecordTypeID and
            // InvoiceOrderReceiveStatusID even though those properties allow null; only the two
            // dates can arrive as null here.
            VendorID = vendorID;
            PurchaseOrderNumber = purchaseOrderNumber;
            RecordTypeID = recordTypeID;
            InvoiceNumber = invoiceNumber;
            InvoiceOrderReceiveStatusID = invoiceOrderReceiveStatusID;
            InvoiceDateFrom = invoiceDateFrom;
            InvoiceDateTo = invoiceDateTo;
            // Each setter only loads its own slot, so the order of these assignments does not
            // change the result.
            ExactMatchFlag = exactMatch;
        }

        #endregion
    }

    #endregion
}
