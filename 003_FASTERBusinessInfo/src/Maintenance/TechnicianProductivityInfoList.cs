using System;
using System.Data;
using FASTER.Data.Caching;
using Application = FASTER.Application;
using Common = FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// ReadOnly Info List for Technician Productivity.
	/// </summary>
	[Serializable()]
	public class TechnicianProductivityInfoList : ReadOnlyListBase<TechnicianProductivityInfoList, TechnicianProductivityInfo>
	{
		/// <summary>
		/// Gets boolean value of max record setting.
		/// </summary>
		public bool ExceedsMaxRecords
		{
			// Public setter allows callers to change the flag after the fetch.
			get;
			set;
		}

		#region Constructor

		/// <summary>
		/// Initialize a new instance of the <see cref="TechnicianProductivityInfoList"/> class. 
		/// </summary>
		private TechnicianProductivityInfoList() { /* require use of factory method */ }

		#endregion

		#region CanGet


		/// <summary>
		/// Method to check if the current user has permissions for the operation.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region GetInfo

		/// <summary>
		/// Gets read-only collection of Technician Productivity Info by date range.
		/// </summary>
		/// <param name="technicianProductivitySearchCriteria">Technician Productivity Search Criteria</param>
		/// <returns>TechnicianProductivityInfoList.</returns>
		public static TechnicianProductivityInfoList GetInfoList(TechnicianProductivitySearchCriteria technicianProductivitySearchCriteria)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TechnicianProductivityInfoList"));

			return DataPortal.Fetch<TechnicianProductivityInfoList>(technicianProductivitySearchCriteria);
		}
		#endregion

		#region Data Access Methods
		/// <summary>
		/// Gets Technician Productivity Info List using the specified Technician Productivity Search Criteria.
		/// </summary>
		/// <param name="technicianProductivitySearchCriteria">Technician Productivity Search Criteria</param>
		private void DataPortal_Fetch(TechnicianProductivitySearchCriteria technicianProductivitySearchCriteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (var zennotia = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = zennotia.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianProductivityGet"))
				{
					cmd.Parameters.Add(zennotia.CreateParameter("@p_TechnicianID", technicianProductivitySearchCriteria.TechnicianID));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_MaintShopID", technicianProductivitySearchCriteria.MaintShopID));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_ShiftID", technicianProductivitySearchCriteria.ShiftID));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_StartDate", technicianProductivitySearchCriteria.StartingDate));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_EndDate", technicianProductivitySearchCriteria.EndingDate));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_IncludeObsoleteTechnician", technicianProductivitySearchCriteria.IncludeObsoleteTechnician));

					// The same limit is sent to the procedure and used to judge overflow, so they
					// must match.
					int recordDisplayCount = Common.Function.GetSearchMaxCount(Common.SearchMaxLimitKeys.TechnicianProductivitySearch.ToString());
					cmd.Parameters.Add(zennotia.CreateParameter("@p_NoOfRecordsToDisplay", recordDisplayCount));

					using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
					{
						// The first result set holds one total-count row; rows follow in the next
						// set, so the order of reads must match the procedure's output.
						if (dr.Read())
						{
							// True when the total is over the limit, e.g. 600 matches with a limit
							// of 500 gives true while at most the returned rows are listed.
							ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > recordDisplayCount;

							// With no count row, no rows are read and ExceedsMaxRecords stays
							// false.
							if (dr.NextResult())
							{
								while (dr.Read())
								{
									Add(new TechnicianProductivityInfo(dr, technicianProductivitySearchCriteria.StartingDate, technicianProductivitySearchCriteria.EndingDate));
								}
							}
						}
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}
