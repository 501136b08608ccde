/*
 * Holds one user's fuel-site links as a CSLA child list. It is filled from a stored-procedure
 * reader, one UserFuelSite per row, and Exists checks membership by composite key.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.Application.Security
{
	[Serializable]
	public class UserFuelSiteList : BusinessListBase<UserFuelSiteList, UserFuelSite>
	{
		#region Factory Methods

		private UserFuelSiteList()
		{
			// require use of factory method
		}


		internal static UserFuelSiteList NewUserFuelSiteList()
		{
			return DataPortal.CreateChild<UserFuelSiteList>();
		}


		internal static UserFuelSiteList GetUserFuelSiteList(int userID)
		{
			return DataPortal.FetchChild<UserFuelSiteList>(userID);
		}


		#endregion /Factory Methods

		#region Data Access

		/// <summary>
		/// ListChanged events are turned off during the bulk load, so each Add does not notify
		/// bound consumers. They are turned back on once the reader is done.
		/// </summary>
		protected void Child_Fetch(int criteria)
		{
			RaiseListChangedEvents = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserFuelSiteGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria));

					using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
					{
						Fetch(dr);
					}
				}
			}

			RaiseListChangedEvents = true;
		}


		/// <summary>
		/// Creates one child per row until the reader runs out, so no rows gives an empty list.
		/// </summary>
		protected void Fetch(SafeDataReader rdr)
		{
			while (rdr.Read())
			{
				UserFuelSite uri = UserFuelSite.NewUserFuelSite(rdr);
				Add(uri);
			}
		}


		/// <summary>
		/// Matches on UserID and VendorFuelSiteID only, so role and default flag differences are
		/// ignored.
		/// </summary>
		public bool Exists(UserFuelSite item)
		{
			foreach (UserFuelSite user in this)
				if (item.UserID == user.UserID &&
					item.VendorFuelSiteID == user.VendorFuelSiteID)
					return true;
			return false;
		}


		#endregion

	}
}
