/*
 * Holds the filter values for a part order search: vendor, purchase number, part number, order,
 * delivery status, an exact-match switch, a free-form type and value pair, and an order-date
 * window. Almost every value is fixed by one of the two full constructors and exposed through a
 * getter only. OtherType and OtherValueText are the exceptions and can be changed after
 * construction. Both full constructors pass any supplied range date through Function.ToUtc before
 * storing it, so callers hand in dates as they have them.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]    
    public class PartOrderSearchCriteria
    {
        /// <summary>
        /// The string.Empty default holds only for the parameterless constructor. The other
        /// constructors assign the argument as given, so passing null leaves this field null, and
        /// the same goes for the part number and the other-type pair.
        /// </summary>
        private readonly string _purchaseNumber = string.Empty;
        private readonly bool _exactMatchFlag;
        private readonly int _vendorID;
        private readonly string _partNumber = string.Empty;
        /// <summary>
        /// Only the first full constructor sets this; the constructor that takes
        /// isPartiallyReceivedOrOnOrder leaves it at 0.
        /// </summary>
        private readonly int _lineItemDeliveryStatusID;
        private readonly int _orderID;
        private string _otherType = string.Empty;
        private string _otherValueText = string.Empty;
        /// <summary>
        /// A null start or end means that side of the date window is open; both constructors keep
        /// null when null is passed.
        /// </summary>
        private readonly DateTime? _orderDateStartRange;
        private readonly DateTime? _orderDateEndRange;
        /// <summary>
        /// Only the last constructor sets this; the parameterless and first full constructor leave
        /// it false.
        /// </summary>
        private readonly Boolean _isPartiallyReceivedOrOnOrder;

        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
        }

        public int VendorID
        {
            get { return _vendorID; }
        }

        public string PurchaseNumber
        {
            get { return _purchaseNumber; }
        }

        public string PartNumber
        {
            get { return _partNumber; }
        }
        
        public int LineItemDeliveryStatusID
        {
            get { return _lineItemDeliveryStatusID; }
        }
        
        public int OrderID
        {
            get { return _orderID; }
        }
        
        public string OtherType
        {
            get { return _otherType; }
            // Unlike the other criteria, this pair can be reassigned after construction.
            set { _otherType = value; }
        }
        
        public string OtherValueText
        {
            get { return _otherValueText; }
            set { _otherValueText = value; }
        }

        public DateTime? OrderDateStartRange
        {
            get { return _orderDateStartRange; }
        }

        public DateTime? OrderDateEndRange
        {
            get { return _orderDateEndRange; }
        }

        public bool IsPartiallyReceivedOrOnOrder
        {
            get { return _isPartiallyReceivedOrOnOrder; }
        }

        /// <summary>
        /// Leaves every criterion at its default: empty strings, zero IDs, false flags and null
        /// dates.
        /// </summary>
        public PartOrderSearchCriteria()
        {
        }

        public PartOrderSearchCriteria(int vendorID, string purchaseNumber, string partNumber, int lineItemDeliveryStatusID, int orderID, Boolean exactMatchFlag, string otherType, string otherValueText, DateTime? orderDateStartRange, DateTime? orderDateEndRange)
        {
            _exactMatchFlag = exactMatchFlag;
            _vendorID = vendorID;
            _purchaseNumber = purchaseNumber;
            _lineItemDeliveryStatusID = lineItemDeliveryStatusID;
            _partNumber = partNumber;
            _orderID = orderID;
            _otherType = otherType;
            _otherValueText = otherValueText;
            // Convert.ToDateTime turns a null object into DateTime.MinValue, so without this check
            // an absent start date would become a real date instead of staying null.
            if(orderDateStartRange != null)
            {
                _orderDateStartRange = Function.ToUtc(Convert.ToDateTime(orderDateStartRange));
            }

            if(orderDateEndRange != null)
            {
                _orderDateEndRange = Function.ToUtc(Convert.ToDateTime(orderDateEndRange));
            }
        }

        /// <summary>
        /// Same as the first full constructor except that it takes isPartiallyReceivedOrOnOrder in
        /// place of lineItemDeliveryStatusID.
        /// </summary>
        public PartOrderSearchCriteria(int vendorID, string purchaseNumber, string partNumber, int orderID, Boolean exactMatchFlag, string otherType, string otherValueText, DateTime? orderDateStartRange, DateTime? orderDateEndRange, Boolean isPartiallyReceivedOrOnOrder)
        {
            _exactMatchFlag = exactMatchFlag;
            _vendorID = vendorID;
            _purchaseNumber = purchaseNumber;
            _partNumber = partNumber;
            _orderID = orderID;
            _otherType = otherType;
            _otherValueText = otherValueText;
            if(orderDateStartRange != null)
            {
                _orderDateStartRange = Function.ToUtc(Convert.ToDateTime(orderDateStartRange));
            }

            if(orderDateEndRange != null)
            {
                _orderDateEndRange = Function.ToUtc(Convert.ToDateTime(orderDateEndRange));
            }

            _isPartiallyReceivedOrOnOrder = isPartiallyReceivedOrOnOrder;
        }
    }
}
