/*
 * Loads one read-only billing record through the CSLA data portal, looked up either by billing ID
 * or by organization plus billing type. Each GetInfo factory checks CanGetObject, then hands its
 * criteria to DataPortal.Fetch, which runs the DataPortal_Fetch overload whose parameter type
 * matches. Both overloads call the same stored procedure with the current user ID and their own
 * filter, and copy the first returned row into the registered properties through Fetch. The
 * internal reader constructor reuses that Fetch so list code can build items from rows it is
 * already reading.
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
	public class BillingInfo : ReadOnlyBase<BillingInfo>
	{

		#region " Business Rules "

		#endregion

		#region " Properties "

		/// <summary>
		/// Property metadata is registered once per type; getters read through GetProperty and only
		/// Fetch writes values, via LoadProperty, so nothing changes an instance after loading.
		/// </summary>
		private static readonly PropertyInfo<int> BillingIDProperty = RegisterProperty<int>(typeof(BillingInfo), new PropertyInfo<int>("BillingID", "Billing ID"));

		public int BillingID
		{
			get { return GetProperty(BillingIDProperty); }
		}

		/// <summary>
		/// Registered from a lambda, unlike the others, so the property name is taken from the
		/// BillingType member itself.
		/// </summary>
		private static readonly PropertyInfo<string> BillingTypeProperty = RegisterProperty<string>(c => c.BillingType);

		public string BillingType
		{
			get { return GetProperty(BillingTypeProperty); }
		}

		private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(BillingInfo), new PropertyInfo<string>("Organization", "Organization"));

		public string Organization
		{
			get { return GetProperty(OrganizationProperty); }
		}

		private static readonly PropertyInfo<int> AccountChargeTypeIDProperty = RegisterProperty<int>(typeof(BillingInfo), new PropertyInfo<int>("AccountChargeTypeID", "Account Charge Type ID"));

		public int AccountChargeTypeID
		{
			get { return GetProperty(AccountChargeTypeIDProperty); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(BillingInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(typeof(BillingInfo), new PropertyInfo<System.DateTime>("CreatedDate", "Created Date"));

		public DateTime CreatedDate
		{
			// The stored value passes through Function.ToLocalTime on every read; the loaded value
			// itself stays as the reader returned it.
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(typeof(BillingInfo), new PropertyInfo<System.DateTime>("ModifiedDate", "Modified Date"));

		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(BillingInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(BillingInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
		}

		private static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(typeof(BillingInfo), new PropertyInfo<string>("OrganizationEx", "Organization Extended"));

		/// <summary>
		/// Has no column of its own; Fetch builds it from the organization description and code.
		/// </summary>
		public string OrganizationEx
		{
			get { return GetProperty(OrganizationExProperty); }
		}
		
		private static readonly PropertyInfo<string> BillingTypeDescProperty = RegisterProperty<string>(typeof(BillingInfo), new PropertyInfo<string>("BillingTypeDesc", "Billing Type Description"));

		public string BillingTypeDesc
		{
			get { return GetProperty(BillingTypeDescProperty); }
		}
		
		private static readonly PropertyInfo<string> ChargeTypeDescProperty = RegisterProperty<string>(typeof(BillingInfo), new PropertyInfo<string>("ChargeTypeDesc", "Charge Type Description"));

		public string ChargeTypeDesc
		{
			get { return GetProperty(ChargeTypeDescProperty); }
		}

		#endregion

		#region " Criteria "

		/// <summary>
		/// Carries the two-part lookup key through the data portal, which is why it is
		/// serializable. Being private, only GetInfo(string, string) creates one. The string.Empty
		/// initializers are overwritten by the constructor, so a null argument stays null.
		/// </summary>
		[Serializable()]
		private class Criteria
		{
			public string Organization
			{
				get { return _organization; }
			}

			public string BillingType
			{
				get { return _billingType; }
			}

			private readonly string _organization = string.Empty;
			private readonly string _billingType = string.Empty;

			public Criteria(string organization, string billingType)
			{
				_organization = organization;
				_billingType = billingType;
			}
		}

		#endregion

		#region " Constructor "

		/// <summary>
		/// The data portal creates instances through this constructor before calling
		/// DataPortal_Fetch; keeping it private blocks creation elsewhere.
		/// </summary>
		private BillingInfo()
		{
			// Prevent direct creation
		}

		/// <summary>
		/// Expects a reader the caller has already advanced with Read; it copies the current row
		/// and does not move the reader.
		/// </summary>
		internal BillingInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region " Methods "

		/// <summary>
		/// Gives BillingID to the framework as this object's identity.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(BillingIDProperty);
		}

		/// <summary>
		/// Returns true for every caller; the factories consult it before each fetch.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		public static BillingInfo GetInfo(int billingID)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "BillingInfo"));

			// The int criteria selects DataPortal_Fetch(int).
			return DataPortal.Fetch<BillingInfo>(billingID);
		}

		public static BillingInfo GetInfo(string organization, string billingType)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "BillingInfo"));

			return DataPortal.Fetch<BillingInfo>(new Criteria(organization, billingType));
		}

		#endregion

		#region " Data Access "

		#region Create Methods

		#endregion

		#region Fetch Methods

		/// <summary>
		/// Only the first row is used; further rows are ignored. No row raises DataPortalException
		/// with the BillingInfoGet message, so callers never receive an unfilled object.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = manager.CreateCommand(
										CommandType.StoredProcedure, "Accounting.BillingGet"))
				{
					cmd.Parameters.Add(manager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
					cmd.Parameters.Add(manager.CreateParameter("@p_BillingID", criteria));

					using (NullableDataReader dr = new NullableDataReader(
										cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.BillingInfoGet,
								this);
					}
				}
			}
		}
		
		/// <summary>
		/// Organization and billing type are sent as given, including null or empty. When no row
		/// comes back, the message depends on the organization: for "ACME" the BillingInfoGet text
		/// is formatted with "ACME"; for null or "" the message without an organization is used.
		/// </summary>
		private void DataPortal_Fetch(Criteria criteria)
		{
			using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = manager.CreateCommand(
										CommandType.StoredProcedure, "Accounting.BillingGet"))
				{
					cmd.Parameters.Add(manager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
					cmd.Parameters.Add(manager.CreateParameter("@p_Organization", criteria.Organization));
					cmd.Parameters.Add(manager.CreateParameter("@p_BillingType", criteria.BillingType));

					using (NullableDataReader dr = new NullableDataReader(
										cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							Fetch(dr);
						else
						{
							if (criteria.Organization != null && criteria.Organization != "")
								throw new DataPortalException(String.Format(ExceptionResources.BillingInfoGet,
									criteria.Organization), this);
							else
								throw new DataPortalException(ExceptionResources.WithoutOrganizationBillingInfoGet,
									this);
						}
					}
				}
			}
		}
		
		#endregion

		#region Update Methods

		#endregion

		#region Delete Methods
		
		#endregion

		#region Helper Methods
		
		/// <summary>
		/// Each column name must be present in what Accounting.BillingGet returns, since every
		/// property is read by name.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(BillingIDProperty, dr.GetInt32("BillingID"));
			LoadProperty(OrganizationProperty, dr.GetString("Organization"));
			LoadProperty(BillingTypeProperty, dr.GetString("BillingType"));
			LoadProperty(AccountChargeTypeIDProperty, dr.GetInt32("AccountChargeTypeID"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			// With OrganizationDesc "Head Office" and Organization "HO", OrganizationEx becomes
			// "Head Office[HO]".
			LoadProperty(OrganizationExProperty, String.Format("{0}[{1}]",
				dr.GetString("OrganizationDesc"), dr.GetString("Organization")));
			LoadProperty(BillingTypeDescProperty, dr.GetString("BillingTypeDesc"));
			LoadProperty(ChargeTypeDescProperty, dr.GetString("ChargeTypeDesc"));
		}

		#endregion

		#endregion
	}
}
