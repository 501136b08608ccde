/*
 * Reads one dashboard view of the current user from Dashboard.KpiViewsGet, either a view chosen by
 * ID or the user's default view. It also serves as the element type of KpiViewsInfoList. Both
 * factory methods go through the CSLA data portal, whose criteria type selects the private
 * DataPortal_Fetch overload: an int sends @p_ViewID, a bool sends @p_IsDefault. Each overload
 * loads the first returned row through Fetch and raises DataPortalException when nothing comes
 * back.
 */
using System;
using System.Text;
using Csla;
using System.Data;
using System.Security.Permissions;
using System.Security;
using FASTER.Application.Common;
using System.Net.NetworkInformation;


namespace FASTER.BusinessInfo.Dashboard
{
	[Serializable]
	public class KpiViewsInfo : ReadOnlyBase<KpiViewsInfo>
	{
		#region Business Properties

		private static readonly PropertyInfo<int> ViewIDProperty =
			  RegisterProperty<int>(c => c.ViewID);
		public int ViewID
		{
			get { return GetProperty(ViewIDProperty); }
		}

        private static readonly PropertyInfo<int> UserIDProperty =
              RegisterProperty<int>(c => c.UserID);
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
        }

        private static readonly PropertyInfo<string> ViewNameProperty =
		  RegisterProperty<string>(c => c.ViewName);
		public string ViewName
		{
			get { return GetProperty(ViewNameProperty); }
		}

        private static readonly PropertyInfo<string> LayoutProperty =
              RegisterProperty<string>(c => c.Layout);
        public string Layout
        {
            get { return GetProperty(LayoutProperty); }
        }

        /// <summary>
        /// Nullable, so a view whose default flag is unset stays distinguishable from one
        /// explicitly marked false.
        /// </summary>
        private static readonly PropertyInfo<Boolean?> DefaultViewStatusProperty =
		RegisterProperty<Boolean?>(c => c.DefaultViewStatus);
		public Boolean? DefaultViewStatus
		{
			get { return GetProperty(DefaultViewStatusProperty); }
		}
		#endregion

		#region Constructor

		private KpiViewsInfo()
		{ /* Require use of factory method */ }

		/// <summary>
		/// Used by KpiViewsInfoList for each reader row; the reader must already be positioned on a
		/// row.
		/// </summary>
		internal KpiViewsInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}
		#endregion

		#region Factory Methods

		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Fetches the view with the given ID for the current user; no matching row throws
		/// DataPortalException.
		/// </summary>
		public static KpiViewsInfo GetInfo(int viewID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiViewsInfo"));

			return DataPortal.Fetch<KpiViewsInfo>(viewID);
		}

		public static KpiViewsInfo GetDefaultInfo()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiViewsInfo"));

			// The bool criteria selects the bool overload below; its argument is never read, and
			// @p_IsDefault is always sent as true.
			return DataPortal.Fetch<KpiViewsInfo>(true);
		}

		#endregion

		#region DataPortal Methods

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(ViewIDProperty, dr.GetInt32("ViewID"));
			LoadProperty(UserIDProperty, dr.GetInt32("UserID"));
			LoadProperty(ViewNameProperty, dr.GetString("ViewName"));
			LoadProperty(LayoutProperty, dr.GetString("Layout"));
			// GetNullableBoolean keeps the flag as Boolean? to match the property, unlike the
			// plain getters above.
			LoadProperty(DefaultViewStatusProperty, dr.GetNullableBoolean("DefaultViewStatus"));
		}

		private void DataPortal_Fetch(bool dashboardType)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiViewsGet"))
                {
					cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
					cmd.Parameters.Add(cm.CreateParameter("@p_IsDefault", true));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first returned row is loaded, so if several rows come back, the
						// procedure's ordering decides which one becomes the default view.
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.KpiViewsInfoGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Loads the view whose ID was passed to GetInfo; the user ID is sent as well, so the
		/// lookup is made for the current user.
		/// </summary>
		private void DataPortal_Fetch(Int32 criteria)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiViewsGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_ViewID", criteria));
					cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.KpiViewsInfoGet, this);
						}
					}
				}
			}
		}

		#endregion
	}
}
