/*
 * Loads every dashboard view that Dashboard.KpiViewsGet returns for the current user into a
 * read-only list of KpiViewsInfo. Each row is built through that class's internal reader
 * constructor.
 */
using System;
using Csla;
using System.Data;
using System.Security.Permissions;
using System.Security;
using FASTER.Application.Common;
using System.Net.NetworkInformation;

namespace FASTER.BusinessInfo.Dashboard
{
	[Serializable]
	public class KpiViewsInfoList : ReadOnlyListBase<KpiViewsInfoList, KpiViewsInfo>
	{
		#region Business Properties
		#endregion

		#region Constructor

		private KpiViewsInfoList()
		{ /* Require use of factory method */ }

		#endregion

		#region Factory Methods
		public static bool CanGetObject()
		{
			return true;
		}

		public static KpiViewsInfoList GetInfoListForCurrentUser()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiViewsInfoList"));

			return DataPortal.Fetch<KpiViewsInfoList>();
		}
		#endregion

		#region DataAccess

		private void DataPortal_Fetch()
		{
			// Events are suppressed and the list unlocked so Add works during loading; both are
			// restored after the reader is read, and a result with no rows leaves the list empty.
			this.RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiViewsGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							Add(new KpiViewsInfo(dr));
					}
				}
			}

			IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}
		#endregion
	}
}
