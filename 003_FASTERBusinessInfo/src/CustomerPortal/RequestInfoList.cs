/*
 * Builds read-only lists of maintenance requests from the Maint.RequestGet stored procedure. The
 * three GetInfoList overloads each wrap their arguments in a different criteria type, and the data
 * portal picks the DataPortal_Fetch overload whose parameter matches that type. Each fetch sends
 * its own set of parameters to the same procedure. Every fetch unlocks the list and mutes change
 * events, adds one RequestInfo per returned row, then relocks the list and restores events. Only
 * the shop-and-date path builds items with the two-argument RequestInfo constructor.
 */
namespace FASTER.BusinessInfo.CustomerPortal
{
	using System;
	using Application.Common;
	using Csla;
	using System.Data;
	using System.Data.Common;

	/// <summary>
	/// Maintenance request List
	/// </summary>
	[Serializable]
	public class RequestInfoList : ReadOnlyListBase<RequestInfoList, RequestInfo>
	{
		#region Public Constructors

		/// <summary>
		/// Private, so lists come only from the GetInfoList factories through the data portal.
		/// </summary>
		private RequestInfoList()
		{ }

		#endregion

		#region Authorization Rules

		/// <summary>
		/// Can the Obj be retrieved?
		/// </summary>
		public static bool CanGetObject()
		{
			// Returns true unconditionally, so none of the three factories throws its
			// SecurityException.
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Gets the Request info list.
		/// </summary>
		/// <param name="assetID">The asset id.</param>
		/// <param name="isPending"></param>
		/// <returns></returns>
		public static RequestInfoList GetInfoList(int? assetID, bool? isPending = null)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RequestInfoList"));
			}

			// Overload resolution matters here. A call such as GetInfoList(5, true) binds to the
			// int/bool overload below, while GetInfoList(5) or GetInfoList(null) binds here and
			// sends a null pending flag.
			var criteria = new DoubleCriteria<int?, bool?>(assetID, isPending);

			return DataPortal.Fetch<RequestInfoList>(criteria);
		}

		/// <summary>
		/// Gets the Request info list.
		/// </summary>
		/// <param name="assetID">The asset id.</param>
		/// <param name="isPending"></param>
		/// <returns></returns>
		public static RequestInfoList GetInfoList(int assetID, bool isPending)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RequestInfoList"));
			}

			var criteria = new IsPendingCriteria(assetID, isPending);

			return DataPortal.Fetch<RequestInfoList>(criteria);
		}

        /// <summary>
		/// Gets the Request info list for Shop
		/// </summary>
		/// <param name="maintShopID">The maintenance id.</param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <param name="isPending">if set to <c>true</c> [is pending].</param>
		/// <returns></returns>
		public static RequestInfoList GetInfoList(int maintShopID, DateTime startDate, DateTime endDate, bool? isPending)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RequestInfoList"));
			}

			// Dates are passed through unchanged. Their conversion and the sentinel check happen
			// in the matching DataPortal_Fetch.
			var criteria = new MaintShopIDStartDateAndEndDateCriteria(maintShopID, startDate, endDate, isPending);

			return DataPortal.Fetch<RequestInfoList>(criteria);
		}

		private void DataPortal_Fetch(DoubleCriteria<int?, bool?> criteria)
		{
			// Events are muted so that each Add does not raise a change notification. The list is
			// unlocked because a read-only list rejects Add. Both flags are put back after the
			// loop.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "Maint.RequestGet"))
				{
					cm.Parameters.Add(cn.CreateParameter("@p_AssetID", criteria.Value1));
					cm.Parameters.Add(cn.CreateParameter("@p_IsPending", criteria.Value2));

					using (var dr = new NullableDataReader(cm.ExecuteReader()))
					{
						while (dr.Read())
						{
							Add(new RequestInfo(dr));
						}
					}
				}
			}

			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(MaintShopIDStartDateAndEndDateCriteria criteria)
		{
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "Maint.RequestGet"))
				{
					cm.Parameters.Add(cn.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
					// DateTime.MinValue, the default of DateTime, counts as "no date". If either
					// bound is missing, both are sent as null, so a start date without an end date
					// sets no range at all. Otherwise both are converted with ToUtc.
					if (criteria.StartDate.Equals(DateTime.MinValue) || criteria.EndDate.Equals(DateTime.MinValue))
				    {
					    cm.Parameters.Add(cn.CreateParameter("@p_StartDate", null));
				        cm.Parameters.Add(cn.CreateParameter("@p_EndDate", null));
				    }
				    else
				    {
					    cm.Parameters.Add(cn.CreateParameter("@p_StartDate", criteria.StartDate.ToUtc()));
				        cm.Parameters.Add(cn.CreateParameter("@p_EndDate", criteria.EndDate.ToUtc()));
				    }
					// When no pending value is given, the parameter is sent as null.
					cm.Parameters.Add(cn.CreateParameter("@p_IsPending", criteria.IsPending.HasValue ? criteria.IsPending : null));
					
					using (var dr = new NullableDataReader(cm.ExecuteReader()))
					{
						while (dr.Read())
						{
							// Unlike the asset-based fetches, this path passes true as a second
							// argument to each RequestInfo.
							Add(new RequestInfo(dr, true));
						}
					}
				}
			}

			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(IsPendingCriteria criteria)
		{
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "Maint.RequestGet"))
				{
					cm.Parameters.Add(cn.CreateParameter("@p_AssetID", criteria.AssetID));
					cm.Parameters.Add(cn.CreateParameter("@p_IsPending", criteria.IsPending));

					using (var dr = new NullableDataReader(cm.ExecuteReader()))
					{
						while (dr.Read())
						{
							Add(new RequestInfo(dr));
						}
					}
				}
			}

			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}
		#endregion

		#region Criteria

		/// <summary>
		/// A non-nullable asset id and pending flag, used by GetInfoList(int, bool). It is marked
		/// Serializable because the data portal may serialize the criteria object.
		/// </summary>
		[Serializable]
		private class IsPendingCriteria
		{
			private readonly int _assetID;
			private readonly bool _isPending;

			public int AssetID
			{
				get { return _assetID; }
			}

			public bool IsPending
			{
				get { return _isPending; }
			}

			public IsPendingCriteria(int assetID, bool isPending)
			{
				_assetID = assetID;
				_isPending = isPending;
			}
		}

		[Serializable]
		private class MaintShopIDStartDateAndEndDateCriteria
		{
			private readonly int _maintShopID;
			/// <summary>
			/// The MinValue initializers are always overwritten by the constructor. The sentinel
			/// check in DataPortal_Fetch works only because callers pass DateTime.MinValue for a
			/// missing date.
			/// </summary>
			private readonly DateTime _startDate = DateTime.MinValue;
			private readonly DateTime _endDate = DateTime.MinValue;
			private readonly bool? _isPending;

			public int MaintShopID
			{
				get { return _maintShopID; }
			}

			public DateTime StartDate
			{
				get { return _startDate; }
			}

			public DateTime EndDate
			{
				get { return _endDate; }
			}

			public bool? IsPending
			{
				get { return _isPending; }
			}

			public MaintShopIDStartDateAndEndDateCriteria(int maintShopID, DateTime startDate, DateTime endDate, bool? isPending)
			{
				_maintShopID = maintShopID;
				_startDate = startDate;
				_endDate = endDate;
				_isPending = isPending;
			}
		}

		#endregion
	}
}
