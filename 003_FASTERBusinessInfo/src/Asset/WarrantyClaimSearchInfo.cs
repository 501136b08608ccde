/*
 * Represents one row of a warranty claim search result as a read-only CSLA object. The internal
 * constructor hands a NullableDataReader positioned on a row to Fetch, which loads each column
 * with LoadProperty. Fetch uses nullable getters for the vendor claim number, recovered date and
 * recovered cost. Dates are kept as read and converted by Function.ToLocalTime each time a getter
 * runs. OrganizationEx and VendorEx are display strings built from two columns each, and
 * WarrantyClaimID serves as the object's identity value.
 */
using System;

using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
	[Serializable]
    public class WarrantyClaimSearchInfo : ReadOnlyBase<WarrantyClaimSearchInfo>
	{		
		#region Business Properties		

		/// <summary>
		/// Also returned by GetIdValue as the identity value.
		/// </summary>
		private static PropertyInfo<int> WarrantyClaimIDProperty = RegisterProperty<int>(c => c.WarrantyClaimID);
		public int WarrantyClaimID
		{
			get
			{
				return GetProperty(WarrantyClaimIDProperty);
			}
		}

		private static PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
		public int DocumentID
		{
			get
			{
				return GetProperty(DocumentIDProperty);
			}
		}

		private static PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
		public string AssetNumber
		{
			get
			{
				return GetProperty(AssetNumberProperty);
			}
		}

		private static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
		public string Organization
		{
			get
			{
				return GetProperty(OrganizationProperty);
			}
		}

		private static PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
		public string VendorName
		{
			get
			{
				return GetProperty(VendorNameProperty);
			}
		}

		private static PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
		public string VendorCode
		{
			get
			{
				return GetProperty(VendorCodeProperty);
			}
		}
		
		private static PropertyInfo<string> VendorWarrantyClaimNumberProperty = RegisterProperty<string>(c => c.VendorWarrantyClaimNumber);
		public string VendorWarrantyClaimNumber
		{
			get
			{
				return GetProperty(VendorWarrantyClaimNumberProperty);
			}
		}
		
		private static PropertyInfo<DateTime> SubmittedDateProperty = RegisterProperty<DateTime>(c => c.SubmittedDate);
		public DateTime SubmittedDate
		{
			get
			{
				// Conversion happens on every get; the stored value stays as the reader returned
				// it.
				return Function.ToLocalTime(GetProperty(SubmittedDateProperty));
			}
		}
		
		private static PropertyInfo<DateTime?> RecoveredDateProperty = RegisterProperty<DateTime?>(c => c.RecoveredDate);
		public DateTime? RecoveredDate
		{
			get
			{
				// Uses the DateTime? overload of ToLocalTime, since this column is read as
				// nullable.
				return Function.ToLocalTime(GetProperty(RecoveredDateProperty));
			}
		}

		private static PropertyInfo<decimal> ClaimCostProperty = RegisterProperty<decimal>(c => c.ClaimCost);
		public decimal ClaimCost
		{
			get
			{
				return GetProperty(ClaimCostProperty);
			}
		}
		
		private static PropertyInfo<decimal?> RecoveredCostProperty = RegisterProperty<decimal?>(c => c.RecoveredCost);
		public decimal? RecoveredCost
		{
			get
			{
				return GetProperty(RecoveredCostProperty);
			}
		}
		
		private static PropertyInfo<string> ClaimStatusProperty = RegisterProperty<string>(c => c.ClaimStatus);
		public string ClaimStatus
		{
			get
			{
				return GetProperty(ClaimStatusProperty);
			}
		}
	
		private static PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
		public string OrganizationEx
		{
			get
			{
				return GetProperty(OrganizationExProperty);
			}
		}
	
		private static PropertyInfo<string> VendorExProperty = RegisterProperty<string>(c => c.VendorEx);
		public string VendorEx
		{
			get
			{
				return GetProperty(VendorExProperty);
			}
		}
        #endregion
		
		#region  Factory Methods
		
        private WarrantyClaimSearchInfo()
		{
		}
		
		/// <summary>
		/// The caller advances the reader; this only reads the current row.
		/// </summary>
		internal WarrantyClaimSearchInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}
		
		#endregion
		
		#region ObjectID

		/// <summary>
		/// Returns WarrantyClaimID as the identity value CSLA asks for; ReadProperty reads it
		/// without an authorization check.
		/// </summary>
		protected override object GetIdValue()  
		{
			return ReadProperty(WarrantyClaimIDProperty);
		}
		
		#endregion
		
		#region  Fetch

		/// <summary>
		/// Column names must exist in the current result row, and each LoadProperty sets its value
		/// without authorization checks.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{	
			LoadProperty(WarrantyClaimIDProperty, dr.GetInt32("WarrantyClaimID"));
			LoadProperty(DocumentIDProperty, dr.GetInt32("DocumentID"));
			LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
			LoadProperty(VendorWarrantyClaimNumberProperty, dr.GetNullableString("VendorWarrantyClaimNumber"));
			LoadProperty(SubmittedDateProperty, dr.GetDateTime("SubmittedDate"));
			LoadProperty(RecoveredDateProperty, dr.GetNullableDateTime("RecoveredDate"));
			LoadProperty(ClaimCostProperty, dr.GetDecimal("ClaimCost"));
			LoadProperty(RecoveredCostProperty, dr.GetNullableDecimal("RecoveredCost"));
			LoadProperty(ClaimStatusProperty, dr.GetString("ClaimStatus"));
			// Puts the description first and the code in brackets: OrganizationDesc "Fleet North"
			// with Organization "FN01" gives "Fleet North [FN01]". The next line also stores the
			// code alone.
			LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", dr.GetString("OrganizationDesc"), dr.GetString("Organization")));
			LoadProperty(OrganizationProperty, dr.GetString("Organization"));
			// Follows the same pattern: VendorName "Northside Parts" with VendorCode "NP7" gives
			// "Northside Parts [NP7]".
			LoadProperty(VendorExProperty, string.Format("{0} [{1}]", dr.GetString("VendorName"), dr.GetString("VendorCode")));
		}
		
		#endregion
    }
}
