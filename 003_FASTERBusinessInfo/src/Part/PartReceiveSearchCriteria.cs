using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Search input for the received-parts search. Zero IDs, empty strings and null dates each mean
    /// that filter is not applied.
    /// </summary>
    [Serializable()]
    public class PartReceiveSearchCriteria
    {
        private readonly bool _exactMatchFlag;
        private readonly int _vendorID;
        private readonly int _shippingLocationID;
        /// <summary>
        /// Strings default to empty because the search compares them with string.Empty, not null.
        /// The full constructor can still store a null passed in by the caller.
        /// </summary>
        private readonly string _purchaseNumber = string.Empty;
        private readonly string _partNumber = string.Empty;
        /// <summary>
        /// OrderID, OtherType and OtherValueText remain settable after construction, so they can be
        /// changed before the fetch runs, while the other fields are fixed once the object is
        /// built.
        /// </summary>
        public int _orderID;
        private readonly string _invoiceNumber = string.Empty;
        private readonly int _invoiceOrderReceiveStatusID;
        private string _otherType = string.Empty;
        private string _otherValueText = string.Empty;
        private readonly DateTime? _receiveDateStartRange;
        private readonly DateTime? _receiveDateEndRange;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PartReceiveSearchCriteria()
        {
        }


        /// <summary>
        /// Constructor to accept all the search criterias to build the search criteria object.
        /// </summary>
        public PartReceiveSearchCriteria(int vendorID, int shippingLocationID,
            string purchaseNumber, string partNumber, int orderID, string invoiceNumber,
            int invoiceOrderReceiveStatusID, bool exactMatchFlag, string otherType, string otherValueText,
            DateTime? receiveDateStartRange, DateTime? receiveDateEndRange)
        {
            this._exactMatchFlag = exactMatchFlag;
            this._vendorID = vendorID;
            this._shippingLocationID = shippingLocationID;
            this._purchaseNumber = purchaseNumber;
            this._partNumber = partNumber;
            this._orderID = orderID;
            this._invoiceNumber = invoiceNumber;
            this._invoiceOrderReceiveStatusID = invoiceOrderReceiveStatusID;
            // OtherType must hold one of the labels that the search switches compare against. For
            // Packing Slip Status, OtherValueText must be numeric.
            this._otherType = otherType;
            this._otherValueText = otherValueText;

            // Dates are converted to UTC once, here, so the stored range is already in UTC when it
            // reaches the query. The default constructor leaves both dates null.
            if (receiveDateStartRange != null)
                this._receiveDateStartRange = Function.ToUtc(Convert.ToDateTime(receiveDateStartRange));

            if (receiveDateEndRange != null)
                this._receiveDateEndRange = Function.ToUtc(Convert.ToDateTime(receiveDateEndRange));
        }

        ///<summary>
        /// To Get ExactMatchFlag
        ///</summary>
        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
        }

        ///<summary>
        /// To Get VendorID.
        ///</summary>
        public int VendorID
        {
            get { return _vendorID; }
        }

        ///<summary>
        /// To Get ShippingLocationID.
        ///</summary>
        public int ShippingLocationID
        {
            get { return _shippingLocationID; }
        }

        ///<summary>
        /// To Get PurchaseNumber.
        ///</summary>
        public string PurchaseNumber
        {
            get { return _purchaseNumber; }
        }

        ///<summary>
        /// To Get PartNumber.
        ///</summary>
        public string PartNumber
        {
            get { return _partNumber; }
        }

        ///<summary>
        /// To Get or Set OrderID.
        ///</summary>
        public int OrderID
        {
            get { return _orderID; }
            set { _orderID = value; }
        }

        ///<summary>
        /// To Get InvoiceNumber.
        ///</summary>
        public string InvoiceNumber
        {
            get { return _invoiceNumber; }
        }

        ///<summary>
        /// To Get InvoiceOrderReceiveStatusID.
        ///</summary>
        public int InvoiceOrderReceiveStatusID
        {
            get { return _invoiceOrderReceiveStatusID; }
        }

        ///<summary>
        /// To Get or Set OtherType
        ///</summary>
        public string OtherType
        {
            get { return _otherType; }
            set { _otherType = value; }
        }

        ///<summary>
        /// To Get or Set OtherValueText
        ///</summary>
        public string OtherValueText
        {
            get { return _otherValueText; }
            set { _otherValueText = value; }
        }

        ///<summary>
        /// To Get ReceiveDateStartRange.
        ///</summary>
        public DateTime? ReceiveDateStartRange
        {
            get { return _receiveDateStartRange; }
        }

        ///<summary>
        /// To Get ReceiveDateEndRange.
        ///</summary>
        public DateTime? ReceiveDateEndRange
        {
            get { return _receiveDateEndRange; }
        }

    }
}
