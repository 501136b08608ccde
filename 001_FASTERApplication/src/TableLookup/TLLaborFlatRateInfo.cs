/*
 * Read-only record of one labor flat rate: its keys, optional organization, class, asset, year,
 * make, model, engine and shop scoping, the rate with its type, charge and precedence flags, and
 * composed display descriptions. An instance is built in one of two ways. GetInfo goes through the
 * CSLA data portal to DataPortal_Fetch, which runs the stored procedure for a single ID.
 * TLLaborFlatRateInfoList instead passes a reader already positioned on a row to the internal
 * constructor. Both paths end in Fetch, which is the only place values are written, since every
 * property is get-only.
 */
using FASTER.Application.Common;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Security;
using Csla;

namespace FASTER.Application.TableLookup
{
	#region Business Name: TLLaborFlatRateInfo
	/// <summary>
	///  This is a read only class that represents the info object of the Labor Flat Rates
	/// </summary>

	[Serializable()]
	public class TLLaborFlatRateInfo : ReadOnlyBase<TLLaborFlatRateInfo>
	{
		#region Properties

		/// <summary>
		/// Each property is backed by a static PropertyInfo registered with CSLA; getters read
		/// through GetProperty and Fetch writes through LoadProperty, so no public setter exists
		/// and values change only while loading.
		/// </summary>
		private static readonly PropertyInfo<int> LaborFlatRateIDProperty = RegisterProperty<int>(c => c.LaborFlatRateID);
		/// <summary>
		/// Gets the LaborFlatRateID value
		/// </summary>
		public int LaborFlatRateID
		{
			get { return GetProperty(LaborFlatRateIDProperty); }
		}

		private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
		/// <summary>
		/// Gets the RepairGroupComponentActionID value
		/// </summary>
		public int RepairGroupComponentActionID
		{
			get { return GetProperty(RepairGroupComponentActionIDProperty); }
		}

		private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
		/// <summary>
		/// Gets the Organization value
		/// </summary>
		public string Organization
		{
			get { return GetProperty(OrganizationProperty); }
		}

		private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
		/// <summary>
		/// Gets the Class value
		/// </summary>
		public string Class
		{
			get { return GetProperty(ClassProperty); }
		}

		private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
		/// <summary>
		/// Gets the AssetNumber value
		/// </summary>
		public string AssetNumber
		{
			get { return GetProperty(AssetNumberProperty); }
		}

		/// <summary>
		/// Year is a nullable Int16 filled by GetNullableInt16, so a NULL column yields null rather
		/// than 0.
		/// </summary>
		private static readonly PropertyInfo<Int16?> YearProperty = RegisterProperty<Int16?>(c => c.Year);
		/// <summary>
		/// Gets the Year value
		/// </summary>
		public Int16? Year
		{
			get { return GetProperty(YearProperty); }
		}

		/// <summary>
		/// MakeID, ModelID, EngineID and MaintShopID are nullable and are filled through
		/// GetNullableInt32, so a NULL column leaves them null.
		/// </summary>
		private static readonly PropertyInfo<int?> MakeIDProperty = RegisterProperty<int?>(c => c.MakeID);
		/// <summary>
		/// Gets the MakeID value
		/// </summary>
		public int? MakeID
		{
			get { return GetProperty(MakeIDProperty); }
		}

		private static readonly PropertyInfo<int?> ModelIDProperty = RegisterProperty<int?>(c => c.ModelID);
		/// <summary>
		/// Gets the ModelID value
		/// </summary>
		public int? ModelID
		{
			get { return GetProperty(ModelIDProperty); }
		}

		private static readonly PropertyInfo<int?> EngineIDProperty = RegisterProperty<int?>(c => c.EngineID);
		/// <summary>
		/// Gets the EngineID value
		/// </summary>
		public int? EngineID
		{
			get { return GetProperty(EngineIDProperty); }
		}

		private static readonly PropertyInfo<int?> MaintShopIDProperty = RegisterProperty<int?>(c => c.MaintShopID);
		/// <summary>
		/// Gets the MaintShopID value
		/// </summary>
		public int? MaintShopID
		{
			get { return GetProperty(MaintShopIDProperty); }
		}

		/// <summary>
		/// Rate is a non-nullable decimal read with GetDecimal, so the column is expected to hold a
		/// value on every row.
		/// </summary>
		private static readonly PropertyInfo<decimal> RateProperty = RegisterProperty<decimal>(c => c.Rate);
		/// <summary>
		/// Gets the Rate value
		/// </summary>
		public decimal Rate
		{
			get { return GetProperty(RateProperty); }
		}

		private static readonly PropertyInfo<int> LaborFlatRateTypeIDProperty = RegisterProperty<int>(c => c.LaborFlatRateTypeID);
		/// <summary>
		/// Gets the LaborFlatRateTypeID value
		/// </summary>
		public int LaborFlatRateTypeID
		{
			get { return GetProperty(LaborFlatRateTypeIDProperty); }
		}

		private static readonly PropertyInfo<bool> IsMultipleChargeProperty = RegisterProperty<bool>(c => c.IsMultipleCharge);
		/// <summary>
		/// Gets the IsMultipleCharge value
		/// </summary>
		public bool IsMultipleCharge
		{
			get { return GetProperty(IsMultipleChargeProperty); }
		}

		/// <summary>
		/// PrecedenceValue is a byte, so its range is 0 to 255.
		/// </summary>
		private static readonly PropertyInfo<byte> PrecedenceValueProperty = RegisterProperty<byte>(c => c.PrecedenceValue);
		/// <summary>
		/// Gets the PrecedenceValue value
		/// </summary>
		public byte PrecedenceValue
		{
			get { return GetProperty(PrecedenceValueProperty); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
		/// <summary>
		/// Gets the IsObsolete value
		/// </summary>
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		/// <summary>
		/// Not read from a single column; Fetch joins GroupDesc, ComponentDesc and ActionDesc with
		/// slashes.
		/// </summary>
		private static readonly PropertyInfo<string> RepairGroupComponentActionDescProperty = RegisterProperty<string>(c => c.RepairGroupComponentActionDesc);
		/// <summary>
		/// Gets the RepairGroupComponentActionDesc value
		/// </summary>
		public string RepairGroupComponentActionDesc
		{
			get { return GetProperty(RepairGroupComponentActionDescProperty); }
		}

		/// <summary>
		/// Filled only when Organization is non-empty; otherwise it keeps the property's default
		/// value. ClassDesc and MaintShopDesc follow the same rule with their own codes.
		/// </summary>
		private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
		/// <summary>
		/// Gets the OrganizationDesc value
		/// </summary>
		public string OrganizationDesc
		{
			get { return GetProperty(OrganizationDescProperty); }
		}

		private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
		/// <summary>
		/// Gets the ClassDesc value
		/// </summary>
		public string ClassDesc
		{
			get { return GetProperty(ClassDescProperty); }
		}

		private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
		/// <summary>
		/// Gets the Make value
		/// </summary>
		public string Make
		{
			get { return GetProperty(MakeProperty); }
		}

		private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
		/// <summary>
		/// Gets the Model value
		/// </summary>
		public string Model
		{
			get { return GetProperty(ModelProperty); }
		}

		private static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>(c => c.Engine);
		/// <summary>
		/// Gets the Engine value
		/// </summary>
		public string Engine
		{
			get { return GetProperty(EngineProperty); }
		}

		private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
		/// <summary>
		/// Gets the MaintShop value
		/// </summary>
		public string MaintShop
		{
			get { return GetProperty(MaintShopProperty); }
		}

		private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
		/// <summary>
		/// Gets the MaintShopDesc value
		/// </summary>
		public string MaintShopDesc
		{
			get { return GetProperty(MaintShopDescProperty); }
		}

		private static readonly PropertyInfo<string> RateTypeProperty = RegisterProperty<string>(c => c.RateType);
		/// <summary>
		/// Gets the RateType value
		/// </summary>
		public string RateType
		{
			get { return GetProperty(RateTypeProperty); }
		}
		#endregion
		#region Constructors

		#region private constructor
		/// <summary>
		/// The data portal creates the object through this parameterless constructor and then calls
		/// DataPortal_Fetch on it.
		/// </summary>
		private TLLaborFlatRateInfo() { }
		#endregion

		#region internal constructor
		/// <summary>
		/// Used by the list fetch; the reader must already be on a row, because Fetch reads columns
		/// without calling Read.
		/// </summary>
		internal TLLaborFlatRateInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}
		#endregion

		#endregion
		#region Factory Methods
		/// <summary>
		/// Returns true unconditionally, so GetInfo always goes on to the data portal fetch.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Passing an int to DataPortal.Fetch routes to DataPortal_Fetch(int). If the procedure
		/// returns no row, the fetch throws instead of returning an empty object.
		/// </summary>
		public static TLLaborFlatRateInfo GetInfo(int laborFlatRateID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborFlatRateInfo"));

			return DataPortal.Fetch<TLLaborFlatRateInfo>(laborFlatRateID);
		}
		#endregion
		#region Data Access
		private void DataPortal_Fetch(int criteria)
		{
			// The connection manager and the command and reader below are each disposed by their
			// using blocks, even if Fetch throws partway through.
			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborFlatRateGet"))
				{
					// The list class calls the same procedure with different parameters; here only
					// the flat rate ID is passed.
					cmd.Parameters.Add(connectionManager.CreateParameter("@p_LaborFlatRateID", criteria));

					using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first row is read; any further rows are ignored. An empty
						// result raises DataPortalException with the TLLaborFlatRateInfoGet
						// resource message.
						if (rdr.Read())
							Fetch(rdr);
						else
							throw new DataPortalException(ExceptionResources.TLLaborFlatRateInfoGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Loads a <see cref="TLLaborFlatRateInfo"/> object from the provided <see cref="NullableDataReader"/>
		/// </summary>
		private void Fetch(FASTER.Application.Common.NullableDataReader rdr)
		{
			// Columns are read by name. Required columns use GetInt32, GetDecimal, GetBoolean and
			// GetByte, while optional ones use the GetNullable getters.
			LoadProperty(LaborFlatRateIDProperty, rdr.GetInt32("LaborFlatRateID"));
			LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
			LoadProperty(OrganizationProperty, rdr.GetNullableString("Organization"));
			LoadProperty(ClassProperty, rdr.GetNullableString("Class"));
			LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
			LoadProperty(YearProperty, rdr.GetNullableInt16("Year"));
			LoadProperty(MakeIDProperty, rdr.GetNullableInt32("MakeID"));
			LoadProperty(ModelIDProperty, rdr.GetNullableInt32("ModelID"));
			LoadProperty(EngineIDProperty, rdr.GetNullableInt32("EngineID"));
			LoadProperty(MaintShopIDProperty, rdr.GetNullableInt32("MaintShopID"));
			LoadProperty(LaborFlatRateTypeIDProperty, rdr.GetInt32("LaborFlatRateTypeID"));
			LoadProperty(RateProperty, rdr.GetDecimal("Rate"));
			LoadProperty(IsMultipleChargeProperty, rdr.GetBoolean("IsMultipleCharge"));
			LoadProperty(PrecedenceValueProperty, rdr.GetByte("PrecedenceValue"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// Builds the description from three columns, so GroupDesc "Brakes", ComponentDesc
			// "Pads" and ActionDesc "Replace" give "Brakes/Pads/Replace". Plain GetString is used
			// here rather than the nullable getter.
			LoadProperty(RepairGroupComponentActionDescProperty, String.Format("{0}/{1}/{2}", rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc")));
			// Reads Organization back through ReadProperty, so it must run after that property is
			// loaded. The format is description then code in brackets: OrganizationDesc "Fleet
			// Ops" with Organization "FO" gives "Fleet Ops[FO]". A null description still formats,
			// as an empty string, giving "[FO]".
			if (!string.IsNullOrEmpty(ReadProperty(OrganizationProperty)))
				LoadProperty(OrganizationDescProperty, String.Format("{0}[{1}]", rdr.GetNullableString("OrganizationDesc"), ReadProperty(OrganizationProperty)));
			// Same pattern for Class: it depends on ClassProperty having been loaded earlier and
			// is skipped when the class code is null or empty.
			if(!string.IsNullOrEmpty(ReadProperty(ClassProperty)))
				LoadProperty(ClassDescProperty, String.Format("{0}[{1}]", rdr.GetNullableString("ClassDesc"), ReadProperty(ClassProperty)));
			LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
			LoadProperty(ModelProperty, rdr.GetNullableString("Model"));
			LoadProperty(EngineProperty, rdr.GetNullableString("Engine"));
			LoadProperty(MaintShopProperty, rdr.GetNullableString("MaintShop"));
			// MaintShop must be loaded on the line above before this check, otherwise ReadProperty
			// would see an unloaded value and MaintShopDesc would never be set.
			if (!string.IsNullOrEmpty(ReadProperty(MaintShopProperty)))
				LoadProperty(MaintShopDescProperty, String.Format("{0}[{1}]", rdr.GetNullableString("MaintShopDesc"), ReadProperty(MaintShopProperty)));
			// RateType is loaded as a nullable string with no composition, unlike the description
			// fields above.
			LoadProperty(RateTypeProperty, rdr.GetNullableString("RateType"));
		}
		#endregion
	}
	#endregion
}
