/*
 * Runs a warranty claim search and reports whether more matches exist than the configured display
 * limit. GetInfoList checks CanGetObject, then the data portal runs DataPortal_Fetch. That method
 * reads the limit and picks the exact or contains stored procedure. It adds a parameter only for
 * each filter the criteria set, plus the limit and the current user ID. The procedure is read as
 * two result sets: a single row with the total match count, then the claim rows themselves.
 */
using System;
using System.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Asset
{
	[Serializable]
	public class WarrantyClaimSearchInfoList : ReadOnlyListBase<WarrantyClaimSearchInfoList, WarrantyClaimSearchInfo>
	{
		/// <summary>
		/// Set only by DataPortal_Fetch from the count row; stays false when that row is missing.
		/// </summary>
		public bool ExceedsMaxRecords { get; set;}
        #region  Factory Methods

        private WarrantyClaimSearchInfoList()
		{
		}

		public static bool CanGetObject()
		{
			return true;
		}
		
		public static WarrantyClaimSearchInfoList GetInfoList(WarrantyClaimSearchCriteria warrantyClaimSearchCriteria)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimSearchInfoList"));
			}
			else
			{
				return DataPortal.Fetch<WarrantyClaimSearchInfoList>(new object[] {warrantyClaimSearchCriteria});
			}
		}

		private void DataPortal_Fetch(WarrantyClaimSearchCriteria warrantyClaimSearchCriteria)
		{
			// Events are muted and the lock lifted so Add can fill the list row by row.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			// Looked up on each search by key, then sent to the procedure and compared with its
			// total count below.
			int numberOfRecordsToDisplay = Function.GetSearchMaxCount(SearchMaxLimitKeys.ASSET_WARRANTYCLAIM.ToString());

			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, this.GetStoredProcedure(warrantyClaimSearchCriteria.ExactMatchFlag)))
				{	
					// Zero means not set, matching the int default of the criteria fields.
					if (warrantyClaimSearchCriteria.WarrantyClaimID != 0)
					{
						cmd.Parameters.Add(connectionManager.CreateParameter("@p_WarrantyClaimID", warrantyClaimSearchCriteria.WarrantyClaimID));
					}

					if (warrantyClaimSearchCriteria.DocumentID != 0)
					{
						cmd.Parameters.Add(connectionManager.CreateParameter("@p_DocumentID", warrantyClaimSearchCriteria.DocumentID));
					}
					
					if (warrantyClaimSearchCriteria.VendorID != 0)
					{
						cmd.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", warrantyClaimSearchCriteria.VendorID));
					}
					
					if (!String.IsNullOrEmpty(warrantyClaimSearchCriteria.AssetNumber))
					{
						cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetNumber", warrantyClaimSearchCriteria.AssetNumber));
					}

					if (!String.IsNullOrEmpty(warrantyClaimSearchCriteria.AssetOrganization))
					{
						cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetOrganization", warrantyClaimSearchCriteria.AssetOrganization));
					}

					if (warrantyClaimSearchCriteria.AssetWarrantyTypeID != 0)
					{
						cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetWarrantyTypeID", warrantyClaimSearchCriteria.AssetWarrantyTypeID));
					}
					
					// Checked against null rather than zero, so a status ID of 0 is sent as a
					// filter.
					if (warrantyClaimSearchCriteria.ClaimStatusID != null)
					{
						cmd.Parameters.Add(connectionManager.CreateParameter("@p_ClaimStatusID", warrantyClaimSearchCriteria.ClaimStatusID));
					}
					
					cmd.Parameters.Add(connectionManager.CreateParameter("@p_NumberOfRecordToDisplay", numberOfRecordsToDisplay));

					// Matches exactly and case-sensitively; a null or unknown OtherType takes no
					// case and adds nothing.
					switch (warrantyClaimSearchCriteria.OtherType)
					{
						case "Submitted Date":
							// Either end of the range can be open: only the dates that are set
							// become parameters.
							if (warrantyClaimSearchCriteria.OtherDateFrom != null)
							{
								cmd.Parameters.Add(connectionManager.CreateParameter("@p_StartSubmittedDate", warrantyClaimSearchCriteria.OtherDateFrom));
							}
							if (warrantyClaimSearchCriteria.OtherDateTo != null)
							{
								cmd.Parameters.Add(connectionManager.CreateParameter("@p_EndSubmittedDate", warrantyClaimSearchCriteria.OtherDateTo));
							}
							break;
						
						case "Recovery Date":
							if (warrantyClaimSearchCriteria.OtherDateFrom != null)
							{
								cmd.Parameters.Add(connectionManager.CreateParameter("@p_StartRecoveredDate", warrantyClaimSearchCriteria.OtherDateFrom));
							}
							if (warrantyClaimSearchCriteria.OtherDateTo != null)
							{
								cmd.Parameters.Add(connectionManager.CreateParameter("@p_EndRecoveredDate", warrantyClaimSearchCriteria.OtherDateTo));
							}
							break;
						
						case "Vendor Warranty Claim Number":
							if (!String.IsNullOrEmpty(warrantyClaimSearchCriteria.OtherValueText))
							{
								cmd.Parameters.Add(connectionManager.CreateParameter("@p_VendorWarrantyClaimNumber", warrantyClaimSearchCriteria.OtherValueText));
							}
							break;
					}

					// Taken from Function.GetCurrentUserID rather than by casting the identity as
					// the available-assets list does.
					cmd.Parameters.Add(connectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							// With a limit of 500, a count of 612 sets this to true, while a count
							// of 500 leaves it false.
							ExceedsMaxRecords = (dr.GetInt32("NumberOfRecord") > numberOfRecordsToDisplay);

							// Claim rows come from the second result set; if there is none, the
							// list stays empty.
							if (dr.NextResult())
							{
								while (dr.Read())
								{
									this.Add(new WarrantyClaimSearchInfo(dr));
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps false to the contains search and true to the exact search, both in the Asset
		/// schema.
		/// </summary>
		private string GetStoredProcedure(bool exactMatchFlag)
		{
			if (!exactMatchFlag)
			{
				return "Asset." + "WarrantyClaimSearchContainsGetAll";
			}
			else
			{
				return "Asset." + "WarrantyClaimSearchExactGetAll";
			}
		}
		
		#endregion
    }
}
