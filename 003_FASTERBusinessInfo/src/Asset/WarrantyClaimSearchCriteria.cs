/*
 * Carries the filters for a warranty claim search into WarrantyClaimSearchInfoList.GetInfoList.
 * There, a zero ID and a null or empty string mean no filter. ClaimStatusID uses null for that
 * instead, so zero is a real status. OtherType picks which of OtherValueText or the two dates is
 * sent. The constructor converts the dates it is given to UTC, while the setters store values
 * exactly as passed.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
	[Serializable]
    public class WarrantyClaimSearchCriteria
	{
        /// <summary>
        /// True selects the exact-match stored procedure, false the contains search.
        /// </summary>
        private bool _exactMatchFlag;
        private int? _claimStatusID;
        private int _warrantyClaimID;
        private int _documentID;
        private int _vendorID;
        /// <summary>
        /// Starts empty, but the constructor can store null; the search treats both alike.
        /// </summary>
        private string _assetNumber = string.Empty;
        private string _assetOrganization = string.Empty;
        private int _assetWarrantyTypeID;
        private string _otherType = string.Empty;
        private string _otherValueText = string.Empty;
        private DateTime? _otherDateFrom;
        private DateTime? _otherDateTo;

		/// <summary>
		/// Parameter order differs from field order: claimStatusID comes last here.
		/// </summary>
		public WarrantyClaimSearchCriteria(bool exactMatchFlag, int warrantyClaimID, int documentID, int vendorID, string assetNumber, string assetOrganization,
										   int assetWarrantyTypeID, string otherType, string otherValueText, DateTime? otherDateFrom, DateTime? otherDateTo, int? claimStatusID)
		{
			_exactMatchFlag = exactMatchFlag;
			_warrantyClaimID = warrantyClaimID;
			_documentID = documentID;
			_vendorID = vendorID;
			_assetNumber = assetNumber;
			_assetOrganization = assetOrganization;
			_assetWarrantyTypeID = assetWarrantyTypeID;
			_otherType = otherType;
			_otherValueText = otherValueText;
			_claimStatusID = claimStatusID;

			// A null date stays null, so the search adds no parameter for that end of the range.
			if (otherDateFrom != null)
			{
				_otherDateFrom = Function.ToUtc(otherDateFrom);
			}
			if (otherDateTo != null)
			{
				_otherDateTo = Function.ToUtc(otherDateTo);
			}
		}

        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
            set { _exactMatchFlag = value; }
        }

        public int WarrantyClaimID
        {
            get { return _warrantyClaimID; }
            set { _warrantyClaimID = value; }
        }

        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        public int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        public string AssetNumber
        {
            get { return _assetNumber; }
            set { _assetNumber = value; }
        }

        public string AssetOrganization
        {
            get { return _assetOrganization; }
            set { _assetOrganization = value; }
        }

        public int AssetWarrantyTypeID
        {
            get { return _assetWarrantyTypeID; }
            set { _assetWarrantyTypeID = value; }
        }

        /// <summary>
        /// The search recognizes only "Submitted Date", "Recovery Date" and "Vendor Warranty Claim
        /// Number", matched exactly; any other value adds no extra filter.
        /// </summary>
        public string OtherType
        {
            get { return _otherType; }
            set { _otherType = value; }
        }

        public string OtherValueText
        {
            get { return _otherValueText; }
            set { _otherValueText = value; }
        }

        public DateTime? OtherDateFrom
        {
            get { return _otherDateFrom; }
            // Values set here skip the UTC conversion that the constructor applies.
            set { _otherDateFrom = value; }
        }

        public DateTime? OtherDateTo
        {
            get { return _otherDateTo; }
            set { _otherDateTo = value; }
        }
		
        public int? ClaimStatusID
        {
            get { return _claimStatusID; }
            set { _claimStatusID = value; }
        }
	}
}
