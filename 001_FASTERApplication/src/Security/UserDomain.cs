/*
 * Represents one user's assignment to a domain, with a role and a default flag, as a CSLA child
 * object that stored procedures load, insert, update and delete. Each factory method goes through
 * the data portal, which calls the matching Child_ method. Rows a parent list has already read
 * come in through the reader overload of Child_Create, while single lookups open their own
 * connection. Fetch is the shared mapper from reader columns to properties, and SetValues builds
 * the parameters for both insert and update. RoleName and DomainName are loaded for display, but
 * SetValues never sends them back.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.Application.Security
{
	[Serializable]
	public class UserDomain : BusinessBase<UserDomain>
	{
		#region Business Methods

		/// <summary>
		/// The second argument is the friendly name that CSLA shows in rule and error messages for
		/// this property.
		/// </summary>
		private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(p => p.UserID, "ID");
		public int UserID
		{
			get { return GetProperty(UserIDProperty); }
			set { SetProperty(UserIDProperty, value); }
		}		
		
		private static readonly PropertyInfo<int> DomainIDProperty = RegisterProperty<int>(p => p.DomainID, "Domain ID");
		public int DomainID
		{
			get { return GetProperty(DomainIDProperty); }
			set { SetProperty(DomainIDProperty, value); }
		}

		private static readonly PropertyInfo<int> RoleIDProperty = RegisterProperty<int>(p => p.RoleID, "Role ID");
		public int RoleID
		{
			get { return GetProperty(RoleIDProperty); }
			set { SetProperty(RoleIDProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(p => p.IsDefault, "Default Flag");
		public bool IsDefault
		{
			get { return GetProperty(IsDefaultProperty); }
			set { SetProperty(IsDefaultProperty, value); }
		}

		private static readonly PropertyInfo<string> RoleNameProperty = RegisterProperty<string>(p => p.RoleName, "Role Name");
		public string RoleName
		{
			get { return GetProperty(RoleNameProperty); }
			set { SetProperty(RoleNameProperty, value); }
		}

		private static readonly PropertyInfo<string> DomainNameProperty = RegisterProperty<string>(p => p.DomainName, "Domain Name");
		public string DomainName
		{
			get { return GetProperty(DomainNameProperty); }
			set { SetProperty(DomainNameProperty, value); }
		}
		#endregion

		#region Factory Methods
		
		public static UserDomain NewUserDomain()
		{
			return DataPortal.CreateChild<UserDomain>();
		}

		/// <summary>
		/// Wraps the row the caller's reader is already positioned on. The reader is not advanced
		/// here, so the caller owns the Read loop.
		/// </summary>
		internal static UserDomain NewUserDomain(SafeDataReader rdr)
		{
			return DataPortal.CreateChild<UserDomain>(rdr);
		}

		/// <summary>
		/// Looks up one assignment by its composite key, user first and then domain. DoubleCriteria
		/// carries these as Value1 and Value2 in that order, and Child_Fetch maps them to the two
		/// parameters in the same order.
		/// </summary>
		internal static UserDomain GetUserDomain(
			int userID, int domainID)
		{
			return DataPortal.FetchChild<UserDomain>(
				new DoubleCriteria<int,int>(userID, domainID));
		}

		internal static void DeleteUserDomain(int userID, int domainID)
		{
			DataPortal.Delete<UserDomain>(new DoubleCriteria<int, int> (userID, domainID));
		}

		private UserDomain()
		{
			/*empty*/
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Runs for rows taken from an existing reader. Base Child_Create applies the defaults
		/// first. MarkOld then flags the object as not new, so a later save runs Child_Update
		/// rather than Child_Insert. Fetch last loads the stored values without marking the object
		/// dirty.
		/// </summary>
		private void Child_Create(SafeDataReader rdr)
		{
			Child_Create();
			MarkOld();
			Fetch(rdr);
		}


		private void Child_Fetch(DoubleCriteria<int, int> criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserDomainGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.Value1));
					cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", criteria.Value2));

					using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
					{
						// If no row matches, the object keeps its default values and no error is
						// raised.
						if (dr.Read())
						{
							Fetch(dr);
						}
					}
				}
			}
		}


		/// <summary>
		/// LoadProperty bypasses rules and dirty tracking, so values read from storage don't make
		/// the object look changed. The column names here must match what the caller's query
		/// returns.
		/// </summary>
		private void Fetch(SafeDataReader rdr)
		{

			LoadProperty(UserIDProperty, rdr.GetInt32("UserID"));
			LoadProperty(DomainIDProperty, rdr.GetInt32("DomainID"));
			LoadProperty(RoleIDProperty, rdr.GetInt32("RoleID"));
			LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
			LoadProperty(RoleNameProperty, rdr.GetString("RoleName"));
			LoadProperty(DomainNameProperty, rdr.GetString("DomainName"));
		}


		private void Child_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserDomainInsert"))
				{
					SetValues(cmd, ctx);

					// The affected-row count from the insert goes to CheckRowsAffected, together
					// with this object and the insert message resource.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
						true, ExceptionResources.UserDomainNew, this);
				}
			}
		}


		private void Child_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserDomainUpdate"))
				{
					SetValues(cmd, ctx);

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
						true, ExceptionResources.UserDomainUpdate, this);
				}
			}
		}


		/// <summary>
		/// Shared by insert and update so both send the same four parameters. ReadProperty skips
		/// authorization checks. The role and domain names are not sent.
		/// </summary>
		private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", ReadProperty(DomainIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", ReadProperty(RoleIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
		}


		/// <summary>
		/// Deletes by the composite key alone. CSLA calls this for an item that was removed from
		/// its parent list, at the time the list is saved.
		/// </summary>
		private void Child_DeleteSelf()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserDomainDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", ReadProperty(DomainIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
						true, ExceptionResources.UserDomainDelete, this);
				}
			}
		}

		#endregion Data Access
	}
}
