/*
 * Loads one shipping location as a read-only CSLA object, by numeric ID or by name, through the
 * faster.TLShippingLocationGet stored procedure. Each public GetInfo overload first checks
 * CanGetObject. It then hands its criteria to the CSLA data portal, which calls the
 * DataPortal_Fetch overload whose parameter type matches: an int for the ID, or a DoubleCriteria
 * pair for the name. Both fetches copy the first result row into the registered properties through
 * the shared Fetch method. The list class also reaches Fetch through the internal reader
 * constructor. Properties have only getters, so values are fixed once Fetch has run.
 */
using System;
using System.Data;
using System.Web;
using System.ComponentModel;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Validation;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLShippingLocationInfo : ReadOnlyBase<TLShippingLocationInfo>
	{
		#region Constructor(s)
		
		/// <summary>
		/// The data portal uses this to create an empty instance before it calls the matching
		/// DataPortal_Fetch.
		/// </summary>
		private  TLShippingLocationInfo() { }
		
		/// <summary>
		/// Builds an item straight from a reader already positioned on a row, with no database call
		/// of its own; the list's fetch uses this for each row it reads.
		/// </summary>
		internal TLShippingLocationInfo(NullableDataReader rdr) { Fetch(rdr); }
		
		#endregion

		#region Getter Methods

		/// <summary>
		/// Permission gate checked by both GetInfo overloads before fetching; it returns true
		/// unconditionally, so the SecurityException branches below are not taken as written.
		/// </summary>
		public static bool  CanGetObject()
		{
			/* More granular: return ApplicationContext.User.IsInRole("OBJECT") */
			return true;
		}

		public static TLShippingLocationInfo GetInfo(System.Int32 shippingLocationID)
		{
			if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLShippingLocationInfo"));

			return DataPortal.Fetch<TLShippingLocationInfo>(shippingLocationID);
		}

		/// <summary>
		/// The isLegacy flag decides what a missing name means: with the default true, no matching
		/// row raises a DataPortalException; with false, the caller gets back an object whose
		/// properties were never loaded.
		/// </summary>
		public static TLShippingLocationInfo GetInfo(string shippingLocationName, bool isLegacy = true)
		{
			if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLShippingLocationInfo"));

			// Name and flag travel together in one DoubleCriteria so the data portal routes them
			// to the second DataPortal_Fetch overload.
			return DataPortal.Fetch<TLShippingLocationInfo>(new DoubleCriteria<string, bool>(shippingLocationName, isLegacy));
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Reached through GetInfo(int); passes only the ID parameter and expects at least one row
		/// back, otherwise it throws, so this path either loads the object or fails.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_ShippingLocationID", criteria));

					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first row is read; any further rows the procedure returns are
						// ignored.
						if (rdr.Read())
						{
							Fetch(rdr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.TLShippingLocationInfoGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same procedure as the ID fetch, but keyed by name (Value1); Value2 carries the isLegacy
		/// flag and only affects the not-found case.
		/// </summary>
		private void DataPortal_Fetch(DoubleCriteria<string, bool> criteria)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_ShippingLocationName", criteria.Value1));

					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (rdr.Read())
						{
							Fetch(rdr);
						}
						else if (criteria.Value2)
						{
							// Reached only when no row matched and isLegacy was true; when it is
							// false the method returns normally and leaves every property at its
							// registered default.
							throw new DataPortalException(ExceptionResources.TLShippingLocationInfoGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies one reader row into the managed properties with LoadProperty, since the
		/// properties have no setters; shared by both fetch overloads and the reader constructor,
		/// so a column mapped here reaches every load path.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			// ShippingLocationID, ShippingLocationName, CountryID and IsObsolete are read with
			// non-nullable getters; every other column uses a nullable getter and may load as
			// null.
			LoadProperty(ShippingLocationIDProperty, rdr.GetInt32("ShippingLocationID"));
			LoadProperty(ShippingLocationNameProperty, rdr.GetString("ShippingLocationName"));
			LoadProperty(TaxCodeIDProperty, rdr.GetNullableInt32("TaxCodeID"));
			LoadProperty(TaxCodeProperty, rdr.GetNullableString("TaxCode"));
			LoadProperty(TaxCodeDescProperty, rdr.GetNullableString("TaxCodeDesc"));
			LoadProperty(TaxRateProperty, rdr.GetNullableDecimal("TaxRate"));
			LoadProperty(BusinessNameProperty, rdr.GetNullableString("BusinessName"));
			LoadProperty(IntraStateTaxPolicyIDProperty, rdr.GetNullableInt32("IntraStateTaxPolicyID"));
			LoadProperty(IntraStateTaxPolicyProperty, rdr.GetNullableString("IntraStateTaxPolicy"));
			LoadProperty(ShippingLocationPhoneProperty, rdr.GetNullableString("ShippingLocationPhone"));
			LoadProperty(ShippingLocationFaxProperty, rdr.GetNullableString("ShippingLocationFax"));
			LoadProperty(AddressProperty, rdr.GetNullableString("Address"));
			LoadProperty(CountryIDProperty, rdr.GetInt32("CountryID"));
			LoadProperty(CountryNameProperty, rdr.GetNullableString("CountryName"));
			LoadProperty(StateProperty, rdr.GetNullableString("State"));
			LoadProperty(CityProperty, rdr.GetNullableString("City"));
			LoadProperty(ZipProperty, rdr.GetNullableString("Zip"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
		}

		#endregion

		#region Properties

		/// <summary>
		/// Each property is get-only and returns the value Fetch loaded under its registered
		/// PropertyInfo.
		/// </summary>
		public int ShippingLocationID
		{
			get { return GetProperty(ShippingLocationIDProperty); }
		}

		public string ShippingLocationName
		{
			get { return GetProperty(ShippingLocationNameProperty); }
		}

		public int? TaxCodeID
		{
			get { return GetProperty(TaxCodeIDProperty); }
		}

		public string TaxCode
		{
			get { return GetProperty(TaxCodeProperty); }
		}

		public string TaxCodeDesc
		{
			get { return GetProperty(TaxCodeDescProperty); }
		}

		public decimal? TaxRate
		{
			get { return GetProperty(TaxRateProperty); }
		}

		public string BusinessName
		{
			get { return GetProperty(BusinessNameProperty); }
		}

		public int? IntraStateTaxPolicyID
		{
			get { return GetProperty(IntraStateTaxPolicyIDProperty); }
		}

		public string IntraStateTaxPolicy
		{
			get { return GetProperty(IntraStateTaxPolicyProperty); }
		}

		public string ShippingLocationPhone
		{
			get { return GetProperty(ShippingLocationPhoneProperty); }
		}

		public string ShippingLocationFax
		{
			get { return GetProperty(ShippingLocationFaxProperty); }
		}

		public string Address
		{
			get { return GetProperty(AddressProperty); }
		}

		public int CountryID
		{
			get { return GetProperty(CountryIDProperty); }
		}

		public string CountryName
		{
			get { return GetProperty(CountryNameProperty); }
		}

		public string State
		{
			get { return GetProperty(StateProperty); }
		}

		public string City
		{
			get { return GetProperty(CityProperty); }
		}

		public string Zip
		{
			get { return GetProperty(ZipProperty); }
		}

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		#endregion

		#region Property Registrations

		/// <summary>
		/// Static registrations that give each property its key and a friendly name, the second
		/// argument, for example "Tax Code Description" for TaxCodeDesc; Fetch and the getters both
		/// go through these fields, so a new column needs a registration, a getter and a
		/// LoadProperty call.
		/// </summary>
		private static readonly PropertyInfo<int> ShippingLocationIDProperty = RegisterProperty<int>(typeof(TLShippingLocationInfo), new PropertyInfo<int>("ShippingLocationID", "ShippingLocationID"));
		private static readonly PropertyInfo<string> ShippingLocationNameProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("ShippingLocationName", "ShippingLocationName"));
		private static readonly PropertyInfo<int?> TaxCodeIDProperty = RegisterProperty<int?>(typeof(TLShippingLocationInfo), new PropertyInfo<int?>("TaxCodeID", "TaxCodeID"));
		private static readonly PropertyInfo<string> TaxCodeProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("TaxCode", "TaxCode"));
		private static readonly PropertyInfo<string> TaxCodeDescProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("TaxCodeDesc", "Tax Code Description"));
		private static readonly PropertyInfo<decimal?> TaxRateProperty = RegisterProperty<decimal?>(typeof(TLShippingLocationInfo), new PropertyInfo<decimal?>("TaxRate", "TaxRate"));
		private static readonly PropertyInfo<string> BusinessNameProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("BusinessName", "BusinessName"));
		private static readonly PropertyInfo<int?> IntraStateTaxPolicyIDProperty = RegisterProperty<int?>(typeof(TLShippingLocationInfo), new PropertyInfo<int?>("IntraStateTaxPolicyID", "IntraStateTaxPolicyID"));
		private static readonly PropertyInfo<string> IntraStateTaxPolicyProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("IntraStateTaxPolicy", "IntraStateTaxPolicy"));
		private static readonly PropertyInfo<string> ShippingLocationPhoneProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("ShippingLocationPhone", "ShippingLocationPhone"));
		private static readonly PropertyInfo<string> ShippingLocationFaxProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("ShippingLocationFax", "ShippingLocationFax"));
		private static readonly PropertyInfo<string> AddressProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("Address", "Address"));
		private static readonly PropertyInfo<int> CountryIDProperty = RegisterProperty<int>(typeof(TLShippingLocationInfo), new PropertyInfo<int>("CountryID", "CountryID"));
		private static readonly PropertyInfo<string> CountryNameProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("CountryName", "CountryName"));
		private static readonly PropertyInfo<string> StateProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("State", "State"));
		private static readonly PropertyInfo<string> CityProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("City", "City"));
		private static readonly PropertyInfo<string> ZipProperty = RegisterProperty<string>(typeof(TLShippingLocationInfo), new PropertyInfo<string>("Zip", "Zip"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLShippingLocationInfo), new PropertyInfo<bool>("IsObsolete", "IsObsolete"));

		#endregion
	}
}
