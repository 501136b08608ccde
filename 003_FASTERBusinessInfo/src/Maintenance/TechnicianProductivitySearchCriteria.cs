/*
 * Carries the technician productivity search filters to TechnicianProductivityInfoList, which
 * passes each one to the stored procedure as a parameter. Every value is set once in the
 * constructor and exposed only through getters. The IDs and the flag are stored exactly as given,
 * null included.
 */
using System;
using Common = FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// Technician Productivity Search Filtering
	/// </summary>
	[Serializable]
	public class TechnicianProductivitySearchCriteria
	{
		private Nullable<int> _technicianID;
		private Nullable<int> _maintShopID;
		private Nullable<int> _shiftID;
		private DateTime _startingDate;
		private DateTime _endingDate;
		private Nullable<bool> _includeObsoleteTechnician;


		public Nullable<int> TechnicianID
		{
			get { return _technicianID; }
		}

		public Nullable<int> MaintShopID
		{
			get { return _maintShopID; }
		}

		public Nullable<int> ShiftID
		{
			get { return _shiftID; }
		}

		public DateTime StartingDate
		{
			get { return _startingDate; }
		}

		public DateTime EndingDate
		{
			get { return _endingDate; }
		}

		public Nullable<bool> IncludeObsoleteTechnician
		{
			get { return _includeObsoleteTechnician; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TechnicianProductivitySearchCriteria"/> for Technician Productivity Criteria.
		/// </summary>
		public TechnicianProductivitySearchCriteria(Nullable<int> technicianID, Nullable<int> maintShopID, Nullable<int> shiftID, DateTime startingDate, DateTime endingDate, Nullable<bool> includeObsoleteTechnician)
		{
			_technicianID = technicianID;
			_maintShopID = maintShopID;
			_shiftID = shiftID;
			// Both range bounds are stored in UTC; these converted values are what the list passes
			// to the query and to each row as its clamping bounds.
			_startingDate = Common.Function.ToUtc(startingDate);
			_endingDate = Common.Function.ToUtc(endingDate);
			_includeObsoleteTechnician = includeObsoleteTechnician;
		}
	}
}
