/*
 * Immutable pair of a credit card ID and a vendor ID. CreditCardVendorInfoList.GetInfoList hands
 * it to the data portal, where both values are sent as stored-procedure parameters.
 */
using System;
using System.Security;

namespace FASTER.BusinessInfo.Accounting
{
	[Serializable()]
	public class CreditCardVendorSearchCriteria
	{
		private readonly int _creditCardID;
		private readonly int _vendorID;

		public int VendorID
        {
            get
            {
                return _vendorID;
            }
        }

        public int CreditCardID
        {
            get
            {
                return _creditCardID;
            }
        }

		public CreditCardVendorSearchCriteria(int creditCardID, int vendorID)
		{
			_creditCardID = creditCardID;
			if(vendorID != 0)
			    _vendorID = vendorID;
		}
	}
}
