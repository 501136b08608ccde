/*
 * Holds the filter values for a direct-charge search as a serializable set of fields with plain
 * get/set properties. It can be filled through the parameterless constructor and the property
 * setters, or all at once through the full constructor. Only the full constructor passes the two
 * "other" date bounds through Function.ToUtc; values assigned through the OtherDateFrom and
 * OtherDateTo setters are stored exactly as given.
 */
namespace FASTER.BusinessInfo.Maintenance
{
	using System;

	[Serializable]
	public class DirectChargeSearchCriteria
	{
		/// <summary>
		/// Under the parameterless constructor the string fields start as string.Empty, the
		/// nullable bool and DateTime fields start as null, and the plain bool and int start as
		/// false and 0.
		/// </summary>
		private string _searchString = string.Empty;
		private bool _exactMatchFlag;
		private bool? _includeClosedWorkOrder;
		private string _assetOrganization = string.Empty;
		private string _status = string.Empty;
		private DateTime? _inDate;
		private string _assetNumber = string.Empty;
		private int _maintShopID;
		private string _otherType = string.Empty;
		private string _otherValueText = string.Empty;
		private DateTime? _otherDateFrom;
		private DateTime? _otherDateTo;
		private bool? _includeObsoleteDocument;

		public string SearchString { get { return _searchString; } set { _searchString = value; } }
		public bool ExactMatchFlag { get { return _exactMatchFlag; } set { _exactMatchFlag = value; } }
		public bool? IncludeClosedWorkOrder { get { return _includeClosedWorkOrder; } set { _includeClosedWorkOrder = value; } }
		public string AssetOrganization { get { return _assetOrganization; } set { _assetOrganization = value; } }
		public string Status { get { return _status; } set { _status = value; } }
		public DateTime? InDate { get { return _inDate; } set { _inDate = value; } }
		public string AssetNumber { get { return _assetNumber; } set { _assetNumber = value; } }
		public int MaintShopID { get { return _maintShopID; } set { _maintShopID = value; } }
		public string OtherType { get { return _otherType; } set { _otherType = value; } }
		public string OtherValueText { get { return _otherValueText; } set { _otherValueText = value; } }
		public DateTime? OtherDateFrom { get { return _otherDateFrom; } set { _otherDateFrom = value; } }
		public DateTime? OtherDateTo { get { return _otherDateTo; } set { _otherDateTo = value; } }
		public bool? IncludeObsoleteDocument { get { return _includeObsoleteDocument; } set { _includeObsoleteDocument = value; } }

		public DirectChargeSearchCriteria() { }


		public DirectChargeSearchCriteria(string searchString, bool exactMatchFlag, bool? includeClosedWorkOrder, string assetOrganization, string status, DateTime? inDate, string assetNumber, int maintShopID, string otherType, string otherValueText, DateTime? otherDateFrom, DateTime? otherDateTo, bool? includeObsoleteDocument)
		{
			// Strings are stored as passed, so a null argument replaces the string.Empty default
			// with null.
			this._searchString = searchString;
			this._exactMatchFlag = exactMatchFlag;
			this._includeClosedWorkOrder = includeClosedWorkOrder;
			this._assetOrganization = assetOrganization;
			this._status = status;
			this._inDate = inDate;
			this._assetNumber = assetNumber;
			this._maintShopID = maintShopID;
			this._otherType = otherType;
			this._otherValueText = otherValueText;

			// A null bound skips the conversion and leaves the field null; a set bound is stored
			// as Function.ToUtc returns it.
			if( otherDateFrom != null )
			{
				this._otherDateFrom = FASTER.Application.Common.Function.ToUtc(otherDateFrom);
			}

			if( otherDateTo != null )
			{
				this._otherDateTo = FASTER.Application.Common.Function.ToUtc(otherDateTo);
			}

			this._includeObsoleteDocument = includeObsoleteDocument;
		}
	}
}
