/*
 * Loads every user that a stored procedure returns into a root CSLA list. GetUserList calls the
 * data portal with an empty Criteria, and the type of that Criteria selects DataPortal_Fetch.
 * ListChanged events stay off while the rows are added.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.Application.Security
{
	[Serializable]
	public class UserList : BusinessListBase<UserList, User>
	{
		#region factory methods
		private UserList()
		{
			// require use of factory method
		}


		public static UserList GetUserList()
		{
			return DataPortal.Fetch<UserList>(new Criteria());
		}
		#endregion

		#region data access
		/// <summary>
		/// Carries no values. It exists only so the data portal can pick the fetch method by its
		/// parameter type.
		/// </summary>
		[Serializable]
		protected class Criteria
		{}
		
		protected void DataPortal_Fetch(Criteria criteria)
		{
			RaiseListChangedEvents = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
				{
					using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
					{
						Fetch(dr);
					}
				}
			}

			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Each row becomes a User through its reader constructor, and the loop ends when the
		/// reader is exhausted.
		/// </summary>
		protected void Fetch(SafeDataReader rdr)
		{
			while (rdr.Read())
			{
				User user = new User(rdr);
				Add(user);
			}
		}
		#endregion
	}
}
