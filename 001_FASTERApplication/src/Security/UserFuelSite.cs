/*
 * Represents one user's link to a vendor fuel site, with a role and a default flag, as a CSLA
 * child object persisted through stored procedures. The data portal runs the Child_ method that
 * matches each factory call. Rows from a parent's reader go through the reader overload of
 * Child_Create, and single lookups pass a private Criteria holding both key parts. Fetch maps
 * reader columns to properties, and SetValues builds the parameters shared by insert and update.
 * The role name, site and description are therefore loaded but never saved.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.Application.Security
{
	[Serializable]
	public class UserFuelSite : BusinessBase<UserFuelSite>
	{
		#region Business Methods

		private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(p => p.UserID, "ID");
		public int UserID
		{
			get { return GetProperty(UserIDProperty); }
			set { SetProperty(UserIDProperty, value); }
		}		
		
		private static readonly PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(p => p.VendorFuelSiteID, "Vendor Fuel Site ID");
		public int VendorFuelSiteID
		{
			get { return GetProperty(VendorFuelSiteIDProperty); }
			set { SetProperty(VendorFuelSiteIDProperty, value); }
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

		private static readonly PropertyInfo<string> FuelSiteDescProperty = RegisterProperty<string>(p => p.FuelSiteDesc, "Fuel Site Ddescription");
		public string FuelSiteDesc
		{
			get { return GetProperty(FuelSiteDescProperty); }
			set { SetProperty(FuelSiteDescProperty, value); }
		}

		private static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(p => p.FuelSite, "Fuel Site");
		public string FuelSite
		{
			get { return GetProperty(FuelSiteProperty); }
			set { SetProperty(FuelSiteProperty, value); }
		}

		/// <summary>
		/// Puts the description first and the site code in brackets. For example, description
		/// "North Depot" with site "ND01" gives "North Depot [ND01]".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} [{1}]", ReadProperty(FuelSiteDescProperty), ReadProperty(FuelSiteProperty));
		}

		#endregion

		#region Factory Methods
		
		public static UserFuelSite NewUserFuelSite()
		{
			return DataPortal.CreateChild<UserFuelSite>();
		}

		/// <summary>
		/// Wraps the row the caller's reader already points at. Read is not called here, so the
		/// caller drives the loop.
		/// </summary>
		internal static UserFuelSite NewUserFuelSite(SafeDataReader rdr)
		{
			return DataPortal.CreateChild<UserFuelSite>(rdr);
		}

		/// <summary>
		/// Wraps both key parts in a Criteria, so the data portal selects the Child_Fetch(Criteria)
		/// overload.
		/// </summary>
		internal static UserFuelSite GetUserFuelSite(
			int userID, int vendorFuelSiteID)
		{
			return DataPortal.FetchChild<UserFuelSite>(
				new Criteria(userID, vendorFuelSiteID));
		}

		internal static void DeleteUserFuelSite(int userID, int vendorFuelSiteID)
		{
			DataPortal.Delete<UserFuelSite>(new Criteria(userID, vendorFuelSiteID));
		}

		private UserFuelSite()
		{
			/*empty*/
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Base Child_Create applies the defaults. MarkOld marks the object as existing, so a save
		/// updates rather than inserts. Fetch then loads the row without setting the dirty flag.
		/// </summary>
		private void Child_Create(SafeDataReader rdr)
		{
			Child_Create();
			MarkOld();
			Fetch(rdr);
		}


		/// <summary>
		/// Immutable composite key made of the user and the vendor fuel site. It is serializable so
		/// it can pass through the data portal.
		/// </summary>
		[Serializable]
		private class Criteria
		{
			private readonly int _UserID;
			private readonly int _VendorFuelSiteID;

			public int UserID
			{
				get
				{
					return _UserID;
				}
			}

			public int VendorFuelSiteID
			{
				get
				{
					return _VendorFuelSiteID;
				}
			}

			public Criteria(int userID, int vendorFuelSiteID)
			{
				_UserID = userID;
				_VendorFuelSiteID = vendorFuelSiteID;
			}
		}

		private void Child_Fetch(Criteria criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserFuelSiteGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", criteria.VendorFuelSiteID));

					using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
					{
						// When no row matches, the object stays at its defaults and no error is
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
		/// LoadProperty bypasses rules and change tracking. Each column name must be present in the
		/// reader, and the site and description columns are read as strings.
		/// </summary>
		private void Fetch(SafeDataReader rdr)
		{

			LoadProperty(UserIDProperty, rdr.GetInt32("UserID"));
			LoadProperty(VendorFuelSiteIDProperty, rdr.GetInt32("VendorFuelSiteID"));
			LoadProperty(RoleIDProperty, rdr.GetInt32("RoleID"));
			LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
			LoadProperty(RoleNameProperty, rdr.GetString("RoleName"));
			LoadProperty(FuelSiteProperty, rdr.GetString("FuelSite"));
			LoadProperty(FuelSiteDescProperty, rdr.GetString("FuelSiteDesc"));
		}


		private void Child_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserFuelSiteInsert"))
				{
					SetValues(cmd, ctx);

					// The insert's affected-row count goes to CheckRowsAffected along with this
					// object and the insert message resource.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
						true, ExceptionResources.UserFuelSiteNew, this);
				}
			}
		}


		/// <summary>
		/// CSLA calls this for an existing object that has been changed. It reuses SetValues, so it
		/// sends the same parameters as the insert.
		/// </summary>
		private void Child_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserFuelSiteUpdate"))
				{
					SetValues(cmd, ctx);

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
						true, ExceptionResources.UserFuelSiteUpdate, this);
				}
			}
		}


		/// <summary>
		/// Sends the key pair plus RoleID and IsDefault. ReadProperty skips authorization checks.
		/// The descriptive strings are not sent.
		/// </summary>
		private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", ReadProperty(VendorFuelSiteIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", ReadProperty(RoleIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
		}


		/// <summary>
		/// Removes the link by user and vendor fuel site only. CSLA runs this for items deleted
		/// from the parent list when the list is saved.
		/// </summary>
		private void Child_DeleteSelf()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserFuelSiteDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", ReadProperty(VendorFuelSiteIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
						true, ExceptionResources.UserFuelSiteDelete, this);
				}
			}
		}

		#endregion
	}
}
