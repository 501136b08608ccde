namespace FASTER.BusinessInfo.Vendor
{
	using System;

	/// <summary>
	/// Immutable criteria; the fields are fixed in the constructor. EndDate must have a value when
	/// used with the list fetch.
	/// </summary>
	[Serializable]
	public class VendorPurchaseOrderSearchCriteria
	{
		#region Members

		private readonly string _purchaseOrderNumber;
		private readonly bool _exactMatchFlag;
		private readonly DateTime? _endDate;
		private readonly int _vendorID;

		#endregion

		#region Properties

		public bool ExactMatchFlag
		{
			get { return _exactMatchFlag; }
		}

		public string PurchaseOrderNumber
		{
			get { return _purchaseOrderNumber; }
		}

		public DateTime? EndDate
		{
			get { return _endDate; }
		}

		public int VendorID
		{
			get { return _vendorID; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="VendorPurchaseOrderSearchCriteria" /> class.
		/// </summary>
		/// <param name="exactMatchFlag">if set to <c>true</c> [exact match flag].</param>
		/// <param name="purchaseOrderNumber">The purchase order number.</param>
		/// <param name="endDate">The end date.</param>
		/// <param name="vendorID">The vendor ID.</param>
		public VendorPurchaseOrderSearchCriteria( bool exactMatchFlag, string purchaseOrderNumber, DateTime? endDate, 
			int vendorID )
		{
			_exactMatchFlag = exactMatchFlag;

			// An empty order number leaves the field null rather than empty; null is passed
			// through unchanged.
			if ( purchaseOrderNumber != string.Empty ) 
				_purchaseOrderNumber = purchaseOrderNumber;

			_vendorID = vendorID;
			_endDate = endDate;
		}

		#endregion
	}
}
