/*
 * Builds a read-only list of BillingInfo items from the same stored procedure used for single
 * records. Each GetInfoList factory checks CanGetObject and passes its optional filter to
 * DataPortal.Fetch, which picks the DataPortal_Fetch overload by criteria type: none, a bool for
 * the obsolete flag, or a string for organization. Every overload unlocks the list, adds one
 * BillingInfo per returned row through the internal reader constructor, then locks it again.
 */
using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	[Serializable()]
	public class BillingInfoList : ReadOnlyListBase<BillingInfoList, BillingInfo>
	{

		#region " Business Rules "

		#endregion

		#region " Properties and Methods "

		#endregion

		#region " Constructor "

		private BillingInfoList()
		{
			// Prevent direct creation
		}

		#endregion

		#region " Methods "
		
		/// <summary>
		/// Returns true for every caller; each factory checks it before fetching.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		public static BillingInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "BillingInfoList"));

			// Passing no criteria selects the parameterless DataPortal_Fetch, which sends only the
			// user ID.
			return DataPortal.Fetch<BillingInfoList>();
		}

		public static BillingInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "BillingInfoList"));

			return DataPortal.Fetch<BillingInfoList>(isObsolete);
		}

		public static BillingInfoList GetInfoList(string organization)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "BillingInfoList"));

			return DataPortal.Fetch<BillingInfoList>(organization);
		}

		#endregion

		#region " Data Access "

		#region Create Methods

		#endregion

		#region Fetch Methods

		/// <summary>
		/// Change events are muted and the read-only lock lifted so Add can run without notifying
		/// bound listeners per item. An empty result leaves an empty list with no exception, unlike
		/// the single-record fetch.
		/// </summary>
		private void DataPortal_Fetch()
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = manager.CreateCommand(
											CommandType.StoredProcedure, "Accounting.BillingGet"))
				{
					cmd.Parameters.Add(manager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
					
					using (NullableDataReader dr = new NullableDataReader(
											cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							Add(new BillingInfo(dr));
					}
				}
			}

			// Relocking must come after all Add calls, and events are switched back on last.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(bool criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = manager.CreateCommand(
											CommandType.StoredProcedure, "Accounting.BillingGet"))
				{
					cmd.Parameters.Add(manager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
					cmd.Parameters.Add(manager.CreateParameter("@p_IsObsolete", criteria));
					
					using (NullableDataReader dr = new NullableDataReader(
											cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							Add(new BillingInfo(dr));
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(string criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = manager.CreateCommand(
											CommandType.StoredProcedure, "Accounting.BillingGet"))
				{
					cmd.Parameters.Add(manager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
					cmd.Parameters.Add(manager.CreateParameter("@p_Organization", criteria));
					
					using (NullableDataReader dr = new NullableDataReader(
											cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							Add(new BillingInfo(dr));
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion

		#region Update Methods

		#endregion

		#region Delete Methods

		#endregion

		#endregion
	}
}
