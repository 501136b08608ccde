using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{

	/// <summary>
	/// AssetTemplateIdentificationInfo (read only).
	/// </summary>
	[Serializable]
	public class AssetTemplateIdentificationInfo : ReadOnlyBase<AssetTemplateIdentificationInfo>
	{
		#region Properties

		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
		public int AssetID
		{
			get { return GetProperty<int>(AssetIDProperty); }
		}

		private static readonly PropertyInfo<string> AssetCommentProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AssetComment", "Asset Comment"));
		public string AssetComment
		{
			get { return GetProperty<string>(AssetCommentProperty); }
		}

		private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
		public string AssetOrganization
		{
			get { return GetProperty<string>(AssetOrganizationProperty); }
		}

		private static readonly PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("BillCode", "Bill Code"));
		public string BillCode
		{
			get { return GetProperty<string>(BillCodeProperty); }
		}

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		public DateTime CreatedDate
		{
			get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
		}

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		public int CreatedUserID
		{
			get { return GetProperty<int>(CreatedUserIDProperty); }
		}

		private static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AssetDepartment", "Asset Department"));
		public string AssetDepartment
		{
			get { return GetProperty<string>(AssetDepartmentProperty); }
		}

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		public int ModifiedUserID
		{
			get { return GetProperty<int>(ModifiedUserIDProperty); }
		}

		private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
		public string AssetNumber
		{
			get { return GetProperty<string>(AssetNumberProperty); }
		}

		private static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int?>("PriorityID", "ID"));
		public int? PriorityID
		{
			get { return GetProperty<int?>(PriorityIDProperty); }
		}

		private static readonly PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AssetShop", "Asset Shop"));
		public string AssetShop
		{
			get { return GetProperty<string>(AssetShopProperty); }
		}

		private static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AssetStatus", "Asset Status"));
		public string AssetStatus
		{
			get { return GetProperty<string>(AssetStatusProperty); }
		}

		private static readonly PropertyInfo<string> AssetStatusDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AssetStatusDesc", "Asset Status Description"));
		public string AssetStatusDesc
		{
			get { return GetProperty<string>(AssetStatusDescProperty); }
		}

		private static readonly PropertyInfo<string> AvailabilityProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("Availability", "Availability"));
		public string Availability
		{
			get { return GetProperty<string>(AvailabilityProperty); }
		}

		private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("Class", "Class"));
		public string Class
		{
			get { return GetProperty<string>(ClassProperty); }
		}

		private static readonly PropertyInfo<int?> ColorIDProperty = RegisterProperty<int?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int?>("ColorID", "Color ID"));
		public int? ColorID
		{
			get { return GetProperty<int?>(ColorIDProperty); }
		}

		private static readonly PropertyInfo<string> DriveTrainProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("DriveTrain", "Drive Train"));
		public string DriveTrain
		{
			get { return GetProperty<string>(DriveTrainProperty); }
		}

		private static readonly PropertyInfo<int?> GrossVehicleWeightProperty = RegisterProperty<int?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int?>("GrossVehicleWeight", "Gross Vehicle Weight"));
		public int? GrossVehicleWeight
		{
			get { return GetProperty<int?>(GrossVehicleWeightProperty); }
		}

		private static readonly PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<DateTime?>("InServiceDate", "In Service Date"));
		public DateTime? InServiceDate
		{
			get { return Function.ToLocalTime(GetProperty<DateTime?>(InServiceDateProperty)); }
		}

		private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("License", "License"));
		public string License
		{
			get { return GetProperty<string>(LicenseProperty); }
		}

		private static readonly PropertyInfo<string> LocationProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("Location", "Location"));
		public string Location
		{
			get { return GetProperty<string>(LocationProperty); }
		}

		private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int>("MakeID", "Make ID"));
		public int MakeID
		{
			get { return GetProperty<int>(MakeIDProperty); }
		}

		private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int>("ModelID", "Model ID"));
		public int ModelID
		{
			get { return GetProperty<int>(ModelIDProperty); }
		}

		private static readonly PropertyInfo<string> MonitorGroupProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("MonitorGroup", "Monitor Group"));
		public string MonitorGroup
		{
			get { return GetProperty<string>(MonitorGroupProperty); }
		}

		private static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("SerialNumber", "Serial Number"));
		public string SerialNumber
		{
			get { return GetProperty<string>(SerialNumberProperty); }
		}

		private static readonly PropertyInfo<string> BodySerialNumberProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("BodySerialNumber", "Body Serial Number"));
		public string BodySerialNumber
		{
			get { return GetProperty<string>(BodySerialNumberProperty); }
		}

		private static readonly PropertyInfo<string> ChassisSerialNumberProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("ChassisSerialNumber", "Chassis Serial Number"));
		public string ChassisSerialNumber
		{
			get { return GetProperty<string>(ChassisSerialNumberProperty); }
		}

		private static readonly PropertyInfo<string> SiteProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("Site", "Site"));
		public string Site
		{
			get { return GetProperty<string>(SiteProperty); }
		}

		private static readonly PropertyInfo<Int16> YearProperty = RegisterProperty<Int16>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<Int16>("Year", "Year"));
		public Int16 Year
		{
			get { return GetProperty<Int16>(YearProperty); }
		}

		private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
		public string OrganizationDesc
		{
			get { return GetProperty<string>(OrganizationDescProperty); }
		}

		private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
		public string DepartmentDesc
		{
			get { return GetProperty<string>(DepartmentDescProperty); }
		}

		private static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("PriorityDesc", "Priority Description"));
		public string PriorityDesc
		{
			get { return GetProperty<string>(PriorityDescProperty); }
		}

		private static readonly PropertyInfo<string> PriorityProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("Priority", "Priority"));
		public string Priority
		{
			get { return GetProperty<string>(PriorityProperty); }
		}

		private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
		public string AssetShopDesc
		{
			get { return GetProperty<string>(AssetShopDescProperty); }
		}

		private static readonly PropertyInfo<string> AvailabilityDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("AvailabilityDesc", "Availability Description"));
        public string AvailabilityDesc
        {
            get { return GetProperty<string>(AvailabilityDescProperty); }
        }

		public static readonly PropertyInfo<bool> IsAllHoursProperty = RegisterProperty<bool>(p => p.IsAllHours);
		public bool IsAllHours
		{
			get { return GetProperty<bool>(IsAllHoursProperty); }
			private set { LoadProperty<bool>(IsAllHoursProperty, value); }
		}

		public static readonly PropertyInfo<DateTime?> StartTimeProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<DateTime?>("StartTime", "Start Time"));
		public DateTime? StartTime
		{
			get { return Function.ToLocalTime(GetProperty<DateTime?>(StartTimeProperty)); }
		}

		public static readonly PropertyInfo<DateTime?> EndTimeProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<DateTime?>("EndTime", "End Time"));
		public DateTime? EndTime
		{
			get { return Function.ToLocalTime(GetProperty<DateTime?>(EndTimeProperty)); }
		}

		private static readonly PropertyInfo<bool?> IsAvailableSunProperty = RegisterProperty<bool?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool?>("IsAvailableSun", "Is Available Sunday"));
		public bool? IsAvailableSun
		{
			get { return GetProperty<bool?>(IsAvailableSunProperty); }
		}

		private static readonly PropertyInfo<bool?> IsAvailableMonProperty = RegisterProperty<bool?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool?>("IsAvailableMon", "Is Available Monday"));
		public bool? IsAvailableMon
		{
			get { return GetProperty<bool?>(IsAvailableMonProperty); }
		}

		private static readonly PropertyInfo<bool?> IsAvailableTueProperty = RegisterProperty<bool?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool?>("IsAvailableTue", "Is Available Tuesday"));
		public bool? IsAvailableTue
		{
			get { return GetProperty<bool?>(IsAvailableTueProperty); }
		}

		private static readonly PropertyInfo<bool?> IsAvailableWedProperty = RegisterProperty<bool?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool?>("IsAvailableWed", "Is Available Wednesday"));
		public bool? IsAvailableWed
		{
			get { return GetProperty<bool?>(IsAvailableWedProperty); }
		}

		private static readonly PropertyInfo<bool?> IsAvailableThuProperty = RegisterProperty<bool?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool?>("IsAvailableThu", "Is Available Thursday"));
		public bool? IsAvailableThu
		{
			get { return GetProperty<bool?>(IsAvailableThuProperty); }
		}

		private static readonly PropertyInfo<bool?> IsAvailableFriProperty = RegisterProperty<bool?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool?>("IsAvailableFri", "Is Available Friday"));
		public bool? IsAvailableFri
		{
			get { return GetProperty<bool?>(IsAvailableFriProperty); }
		}

		private static readonly PropertyInfo<bool?> IsAvailableSatProperty = RegisterProperty<bool?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool?>("IsAvailableSat", "Is Available Saturday"));
		public bool? IsAvailableSat
		{
			get { return GetProperty<bool?>(IsAvailableSatProperty); }
		}

		private static readonly PropertyInfo<bool?> IsExcludeHolidayProperty = RegisterProperty<bool?>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool?>("IsExcludeHoliday", "Is Exclude Holiday"));
		public bool? IsExcludeHoliday
		{
			get { return GetProperty<bool?>(IsExcludeHolidayProperty); }
		}

		private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
		public string ClassDesc
		{
			get { return GetProperty<string>(ClassDescProperty); }
		}

		private static readonly PropertyInfo<string> ColorProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("Color", "Color"));
		public string Color
		{
			get { return GetProperty<string>(ColorProperty); }
		}

		private static readonly PropertyInfo<string> DriveTrainDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("DriveTrainDesc", "Drive Train Description"));
		public string DriveTrainDesc
		{
			get { return GetProperty<string>(DriveTrainDescProperty); }
		}

		private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("Make", "Make"));
		public string Make
		{
			get { return GetProperty<string>(MakeProperty); }
		}

		private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("Model", "Model"));
		public string Model
		{
			get { return GetProperty<string>(ModelProperty); }
		}

		private static readonly PropertyInfo<string> MonitorGroupDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("MonitorGroupDesc", "Monitor Group Description"));
		public string MonitorGroupDesc
		{
			get { return GetProperty<string>(MonitorGroupDescProperty); }
		}

		private static readonly PropertyInfo<string> SiteDescProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("SiteDesc", "Site Description"));
		public string SiteDesc
		{
			get { return GetProperty<string>(SiteDescProperty); }
		}

		private static readonly PropertyInfo<bool> IsTemplateProperty = RegisterProperty<bool>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<bool>("IsTemplate", "Is Template"));
		public bool IsTemplate
		{
			get { return GetProperty<bool>(IsTemplateProperty); }
		}

		private static readonly PropertyInfo<string> TemplateNameProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("TemplateName", "Template Name"));
		public string TemplateName
		{
			get { return GetProperty<string>(TemplateNameProperty); }
		}

		private static readonly PropertyInfo<int> StateIDProperty = RegisterProperty<int>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<int>("StateID", "State ID"));
		public int StateID
		{
			get { return GetProperty<int>(StateIDProperty); }
		}

		private static readonly PropertyInfo<string> StateProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("State", "State"));
		public string State
		{
			get { return GetProperty<string>(StateProperty); }
		}

		private static readonly PropertyInfo<string> ZipCodeProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("ZipCode", "Zip Code"));
		public string ZipCode
		{
			get { return GetProperty<string>(ZipCodeProperty); }
		}

		public static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(p => p.MaintShop);

		public string MaintShop
		{
			get { return GetProperty<string>(MaintShopProperty); }
			private set { LoadProperty<string>(MaintShopProperty, value); }
		}

		public static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(p => p.MaintShopDesc);

		public string MaintShopDesc
		{
			get { return GetProperty<string>(MaintShopDescProperty); }
			private set { LoadProperty<string>(MaintShopDescProperty, value); }
		}

		public static readonly PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(p => p.MaintShopDescEx);

		public string MaintShopDescEx
		{
			get { return GetProperty<string>(MaintShopDescExProperty); }
			private set { LoadProperty<string>(MaintShopDescExProperty, value); }
		}

		private static readonly PropertyInfo<string> FleetNumberProperty = RegisterProperty<string>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<string>("FleetNumber", "Fleet Number"));
		public string FleetNumber
		{
			get { return GetProperty<string>(FleetNumberProperty); }
		}

		private static readonly PropertyInfo<AssetTemplateUsageInfoList> UsageListProperty = RegisterProperty<AssetTemplateUsageInfoList>(typeof(AssetTemplateIdentificationInfo), new PropertyInfo<AssetTemplateUsageInfoList>("UsageList", "Usage List"));
		public AssetTemplateUsageInfoList UsageList
		{
			get { return GetProperty<AssetTemplateUsageInfoList>(UsageListProperty); }
		}
		#endregion

		#region Factory Methods

		private AssetTemplateIdentificationInfo()
		{ /* Require use of factory methods */ }

		internal AssetTemplateIdentificationInfo(NullableDataReader rdr)
		{
			Fetch(rdr);
		}

		#endregion

		#region Overrides

		protected override object GetIdValue()
		{
			return ReadProperty<int>(AssetIDProperty);
		}

		#endregion

		#region Data Access

		public static bool CanGetObject()
		{
			return true;
		}

		public static AssetTemplateIdentificationInfo GetInfo(int assetID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateIdentificationInfo"));
			return DataPortal.Fetch<AssetTemplateIdentificationInfo>(assetID);
		}

		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager zennotiaMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = zennotiaMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplateIdentificationGet"))
				{
					cmd.Parameters.Add(zennotiaMgr.CreateParameter("@p_AssetID", criteria));

					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (rdr.Read())
							Fetch(rdr);
						else
							throw new DataPortalException(ExceptionResources.AssetTemplateIdentificationInfoGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
			LoadProperty<string>(AssetCommentProperty, rdr.GetNullableString("AssetComment"));
			LoadProperty<string>(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
			LoadProperty<string>(BillCodeProperty, rdr.GetString("BillCode"));
			LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
			LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
			LoadProperty<string>(AssetDepartmentProperty, rdr.GetString("AssetDepartment"));
			LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
			LoadProperty<string>(AssetNumberProperty, rdr.GetString("AssetNumber"));
			LoadProperty<int?>(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
			LoadProperty<string>(AssetShopProperty, rdr.GetString("AssetShop"));
			LoadProperty<string>(AssetStatusProperty, rdr.GetString("AssetStatus"));
			LoadProperty<string>(AssetStatusDescProperty, rdr.GetString("AssetStatusDesc"));
			LoadProperty<string>(AvailabilityProperty, rdr.GetString("Availability"));
			LoadProperty<string>(ClassProperty, rdr.GetString("Class"));
			LoadProperty<int?>(ColorIDProperty, rdr.GetNullableInt32("ColorID"));
			LoadProperty<string>(DriveTrainProperty, rdr.GetNullableString("DriveTrain"));
			LoadProperty<int?>(GrossVehicleWeightProperty, rdr.GetNullableInt32("GrossVehicleWeight"));
			LoadProperty<DateTime?>(InServiceDateProperty, rdr.GetNullableDateTime("InServiceDate"));
			LoadProperty<string>(LicenseProperty, rdr.GetString("License"));
			LoadProperty<string>(LocationProperty, rdr.GetNullableString("Location"));
			LoadProperty<int>(MakeIDProperty, rdr.GetInt32("MakeID"));
			LoadProperty<int>(ModelIDProperty, rdr.GetInt32("ModelID"));
			LoadProperty<string>(MonitorGroupProperty, rdr.GetNullableString("MonitorGroup"));
			LoadProperty<string>(SerialNumberProperty, rdr.GetString("SerialNumber"));
			LoadProperty<string>(BodySerialNumberProperty, rdr.GetNullableString("BodySerialNumber"));
			LoadProperty<string>(ChassisSerialNumberProperty, rdr.GetNullableString("ChassisSerialNumber"));
			LoadProperty<string>(SiteProperty, rdr.GetNullableString("Site"));
			LoadProperty<Int16>(YearProperty, rdr.GetInt16("Year"));
			LoadProperty<string>(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
			LoadProperty<string>(DepartmentDescProperty, rdr.GetNullableString("DepartmentDesc"));
			LoadProperty<string>(PriorityDescProperty, rdr.GetNullableString("PriorityDesc"));
			LoadProperty<string>(PriorityProperty, rdr.GetNullableString("Priority"));
			LoadProperty<string>(AssetShopDescProperty, rdr.GetNullableString("AssetShopDesc"));
			LoadProperty<string>(AvailabilityDescProperty, rdr.GetNullableString("AvailabilityDesc"));
			LoadProperty<DateTime?>(StartTimeProperty, rdr.GetNullableDateTime("StartTime"));
			LoadProperty<DateTime?>(EndTimeProperty, rdr.GetNullableDateTime("EndTime"));
			LoadProperty<bool?>(IsAvailableSunProperty, rdr.GetNullableBoolean("IsAvailableSun"));
			LoadProperty<bool?>(IsAvailableMonProperty, rdr.GetNullableBoolean("IsAvailableMon"));
			LoadProperty<bool?>(IsAvailableTueProperty, rdr.GetNullableBoolean("IsAvailableTue"));
			LoadProperty<bool?>(IsAvailableWedProperty, rdr.GetNullableBoolean("IsAvailableWed"));
			LoadProperty<bool?>(IsAvailableThuProperty, rdr.GetNullableBoolean("IsAvailableThu"));
			LoadProperty<bool?>(IsAvailableFriProperty, rdr.GetNullableBoolean("IsAvailableFri"));
			LoadProperty<bool?>(IsAvailableSatProperty, rdr.GetNullableBoolean("IsAvailableSat"));
			LoadProperty<bool?>(IsExcludeHolidayProperty, rdr.GetNullableBoolean("IsExcludeHoliday"));
			LoadProperty<string>(ClassDescProperty, rdr.GetNullableString("ClassDesc"));
			LoadProperty<string>(ColorProperty, rdr.GetNullableString("Color"));
			LoadProperty<string>(DriveTrainDescProperty, rdr.GetNullableString("DriveTrainDesc"));
			LoadProperty<string>(MakeProperty, rdr.GetNullableString("Make"));
			LoadProperty<string>(ModelProperty, rdr.GetNullableString("Model"));
			LoadProperty<string>(MonitorGroupDescProperty, rdr.GetNullableString("MonitorGroupDesc"));
			LoadProperty<string>(SiteDescProperty, rdr.GetNullableString("SiteDesc"));

			LoadProperty<bool>(IsTemplateProperty, rdr.GetBoolean("IsTemplate"));
			LoadProperty<string>(TemplateNameProperty, rdr.GetNullableString("TemplateName"));
			LoadProperty<int>(StateIDProperty, rdr.GetInt32("StateID"));
			LoadProperty<string>(StateProperty, rdr.GetString("State"));
			LoadProperty<string>(ZipCodeProperty, rdr.GetNullableString("ZipCode"));
			MaintShop = rdr.GetNullableString("MaintShop");
			MaintShopDesc = rdr.GetNullableString("MaintShopDesc");
			if (string.IsNullOrWhiteSpace(MaintShop) && string.IsNullOrWhiteSpace(MaintShopDesc))
			{
				MaintShopDescEx = "No Maintenance Shop";
			}
			else
			{
				MaintShopDescEx = string.Format("{0} [ {1} ]", MaintShopDesc, MaintShop);
			}

			LoadProperty<string>(FleetNumberProperty, rdr.GetNullableString("FleetNumber"));
			IsAllHours = rdr.GetBoolean("IsAllHours");
			rdr.NextResult();
			LoadProperty<AssetTemplateUsageInfoList>(UsageListProperty, AssetTemplateUsageInfoList.GetAssetTemplateUsageInfoList(rdr));
		}

		#endregion
	}
}
