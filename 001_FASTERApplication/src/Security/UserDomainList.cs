/*
 * Holds one user's domain assignments as a CSLA child list. It is filled from a stored-procedure
 * reader, one UserDomain per row, and Exists checks membership by composite key.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.Application.Security
{
	[Serializable]
	public class UserDomainList : BusinessListBase<UserDomainList, UserDomain>
	{
		#region Factory Methods

		private UserDomainList()
		{
			// require use of factory method
		}


		internal static UserDomainList NewUserDomainList()
		{
			return DataPortal.CreateChild<UserDomainList>();
		}


		internal static UserDomainList GetUserDomainList(int userID)
		{
			return DataPortal.FetchChild<UserDomainList>(userID);
		}


		#endregion /Factory Methods

		#region Data Access

		/// <summary>
		/// ListChanged notifications are switched off while the rows are added, so bound consumers
		/// see no per-item events during the load. They are switched back on once loading is done.
		/// </summary>
		protected void Child_Fetch(int criteria)
		{
			RaiseListChangedEvents = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserDomainGet"))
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
		/// Reads until the reader is exhausted, so an empty result leaves the list empty.
		/// </summary>
		protected void Fetch(SafeDataReader rdr)
		{
			while (rdr.Read())
			{
				UserDomain uri = UserDomain.NewUserDomain(rdr);
				Add(uri);
			}
		}


		/// <summary>
		/// Compares only UserID and DomainID, so an item with a different role or default flag
		/// still counts as present.
		/// </summary>
		public bool Exists(UserDomain item)
		{
			foreach (UserDomain user in this)
				if (item.UserID == user.UserID &&
					item.DomainID == user.DomainID)
					return true;
			return false;
		}


		#endregion /Data Access


	}
}
