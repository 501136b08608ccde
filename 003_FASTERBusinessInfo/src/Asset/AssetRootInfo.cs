namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.Data;
    using Csla;
    using FASTER.Application.Common;

    /// <summary>
    /// This is the Read-Only Base object for the AssetRoot object.
    /// </summary>
    [Serializable]
    public class AssetRootInfo : ReadOnlyBase<AssetRootInfo>
    {
        #region Properties
        /// <summary>
        /// Every property is registered against this type, and each registration is private, static
        /// and read-only. The getters expose values only. State is set solely through LoadProperty
        /// in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(typeof(AssetRootInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets the Asset ID value.
        /// </summary>
        /// <value>The AssetID value.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<bool> IsTemplateProperty =
            RegisterProperty<bool>(typeof(AssetRootInfo), new PropertyInfo<bool>("IsTemplate", "Is Template"));
        /// <summary>
        /// Gets the Is Template value.
        /// </summary>
        /// <value>The Is Template value.</value>
        public bool IsTemplate
        {
            get { return GetProperty(IsTemplateProperty); }
        }

        private static readonly PropertyInfo<string> AssetCommentProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AssetComment", "Asset Comment"));
        /// <summary>
        /// Gets the Asset Comment value.
        /// </summary>
        /// <value>The Asset Comment value.</value>
        public string AssetComment
        {
            get { return GetProperty(AssetCommentProperty); }
        }

        private static readonly PropertyInfo<string> AssetOrganizationProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        /// <summary>
        /// Gets the Asset Organization value.
        /// </summary>
        /// <value>The Asset Organization value.</value>
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(AssetRootInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Gets the Created Date value.
        /// </summary>
        /// <value>The Created Date value.</value>
        public DateTime CreatedDate
        {
            // The stored date is assumed to be in the form that the ToLocalTime helper expects,
            // and the helper runs on every read of the property. Compare raw values from the
            // reader, not this property, with other stored dates.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(AssetRootInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Gets the Created User ID value.
        /// </summary>
        /// <value>The Created User ID value.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetDepartmentProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AssetDepartment", "Asset Department"));
        /// <summary>
        /// Gets the Asset Department value.
        /// </summary>
        /// <value>The Asset Department value.</value>
        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(AssetRootInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Gets the Modified Date value.
        /// </summary>
        /// <value>The Modified Date value.</value>
        public DateTime ModifiedDate
        {
            // The stored value is converted on every read, like the created date. Callers see
            // local time and never the stored value.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(AssetRootInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Gets the Modified User ID value.
        /// </summary>
        /// <value>The Modified User ID value.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        /// <summary>
        /// Gets the Asset Number value.
        /// </summary>
        /// <value>The Asset Number value.</value>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<int?> PriorityIDProperty =
            RegisterProperty<int?>(typeof(AssetRootInfo), new PropertyInfo<int?>("PriorityID", "ID"));
        /// <summary>
        /// Gets the ID value.
        /// </summary>
        /// <value>The ID value.</value>
        public int? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetShopProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AssetShop", "Asset Shop"));
        /// <summary>
        /// Gets the Asset Shop value.
        /// </summary>
        /// <value>The Asset Shop value.</value>
        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
        }

        private static readonly PropertyInfo<string> AssetStatusProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AssetStatus", "Asset Status"));
        /// <summary>
        /// Gets the Asset Status value.
        /// </summary>
        /// <value>The Asset Status value.</value>
        public string AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
        }

        private static readonly PropertyInfo<string> AvailabilityProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("Availability", "Availability"));
        /// <summary>
        /// Gets the Availability value.
        /// </summary>
        /// <value>The Availability value.</value>
        public string Availability
        {
            get { return GetProperty(AvailabilityProperty); }
        }

        private static readonly PropertyInfo<string> ClassProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("Class", "Class"));
        /// <summary>
        /// Gets the Class value.
        /// </summary>
        /// <value>The Class value.</value>
        public string Class
        {
            get { return GetProperty(ClassProperty); }
        }

        private static readonly PropertyInfo<int?> ColorIDProperty =
            RegisterProperty<int?>(typeof(AssetRootInfo), new PropertyInfo<int?>("ColorID", "Color ID"));
        /// <summary>
        /// Gets the Color ID value.
        /// </summary>
        /// <value>The Color ID value.</value>
        public int? ColorID
        {
            get { return GetProperty(ColorIDProperty); }
        }

        private static readonly PropertyInfo<string> DriveTrainProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("DriveTrain", "Drive Train"));
        /// <summary>
        /// Gets the Drive Train value.
        /// </summary>
        /// <value>The Drive Train value.</value>
        public string DriveTrain
        {
            get { return GetProperty(DriveTrainProperty); }
        }

        private static readonly PropertyInfo<int?> GrossVehicleWeightProperty =
            RegisterProperty<int?>(typeof(AssetRootInfo), new PropertyInfo<int?>("GrossVehicleWeight", "Gross Vehicle Weight"));
        /// <summary>
        /// Gets the Gross Vehicle Weight value.
        /// </summary>
        /// <value>The Gross Vehicle Weight value.</value>
        public int? GrossVehicleWeight
        {
            get { return GetProperty(GrossVehicleWeightProperty); }
        }

        private static readonly PropertyInfo<DateTime?> InServiceDateProperty =
            RegisterProperty<DateTime?>(typeof(AssetRootInfo), new PropertyInfo<DateTime?>("InServiceDate", "In Service Date"));
        /// <summary>
        /// Gets the In Service Date value.
        /// </summary>
        /// <value>The In Service Date value.</value>
        public DateTime? InServiceDate
        {
            // The nullable overload of ToLocalTime is used, so a null in-service date reaches the
            // helper as null.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
        }

        private static readonly PropertyInfo<string> LicenseProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("License", "License"));
        /// <summary>
        /// Gets the License value.
        /// </summary>
        /// <value>The License value.</value>
        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        private static readonly PropertyInfo<string> LocationProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("Location", "Location"));
        /// <summary>
        /// Gets the Location value.
        /// </summary>
        /// <value>The Location value.</value>
        public string Location
        {
            get { return GetProperty(LocationProperty); }
        }

        private static readonly PropertyInfo<int> MakeIDProperty =
            RegisterProperty<int>(typeof(AssetRootInfo), new PropertyInfo<int>("MakeID", "Make ID"));
        /// <summary>
        /// Gets the Make ID value.
        /// </summary>
        /// <value>The Make ID value.</value>
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
        }

        private static readonly PropertyInfo<int> ModelIDProperty =
            RegisterProperty<int>(typeof(AssetRootInfo), new PropertyInfo<int>("ModelID", "Model ID"));
        /// <summary>
        /// Gets the Model ID value.
        /// </summary>
        /// <value>The Model ID value.</value>
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
        }

        private static readonly PropertyInfo<string> MonitorGroupProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("MonitorGroup", "Monitor Group"));
        /// <summary>
        /// Gets the Monitor Group value.
        /// </summary>
        /// <value>The Monitor Group value.</value>
        public string MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
        }

        private static readonly PropertyInfo<string> SerialNumberProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("SerialNumber", "Serial Number"));
        /// <summary>
        /// Gets the Serial Number value.
        /// </summary>
        /// <value>The Serial Number value.</value>
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
        }

        private static readonly PropertyInfo<string> BodySerialNumberProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("BodySerialNumber", "Body Serial Number"));
        /// <summary>
        /// Gets the Body Serial Number value.
        /// </summary>
        /// <value>The Body Serial Number value.</value>
        public string BodySerialNumber
        {
            get { return GetProperty(BodySerialNumberProperty); }
        }

        private static readonly PropertyInfo<string> ChassisSerialNumberProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("ChassisSerialNumber", "Chassis Serial Number"));
        /// <summary>
        /// Gets the Chassis Serial Number value.
        /// </summary>
        /// <value>The Chassis Serial Number value.</value>
        public string ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
        }

        private static readonly PropertyInfo<string> SiteProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("Site", "Site"));
        /// <summary>
        /// Gets the Site value.
        /// </summary>
        /// <value>The Site value.</value>
        public string Site
        {
            get { return GetProperty(SiteProperty); }
        }

        /// <summary>
        /// The year is held as a 16-bit value to match the GetInt16 read in Fetch. Changing either
        /// one alone breaks the load.
        /// </summary>
        private static readonly PropertyInfo<Int16> YearProperty =
            RegisterProperty<Int16>(typeof(AssetRootInfo), new PropertyInfo<Int16>("Year", "Year"));
        /// <summary>
        /// Gets the Year value.
        /// </summary>
        /// <value>The Year value.</value>
        public Int16 Year
        {
            get { return GetProperty(YearProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        /// <summary>
        /// Gets the Organization Description value.
        /// </summary>
        /// <value>The Organization Description value.</value>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        /// <summary>
        /// Gets the Department Description value.
        /// </summary>
        /// <value>The Department Description value.</value>
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        private static readonly PropertyInfo<string> PriorityDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("PriorityDesc", "Priority Description"));
        /// <summary>
        /// Gets the Priority Description value.
        /// </summary>
        /// <value>The Priority Description value.</value>
        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
        }

        private static readonly PropertyInfo<string> AssetShopDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
        /// <summary>
        /// Gets the Asset Shop Description value.
        /// </summary>
        /// <value>The Asset Shop Description value.</value>
        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
        }

        private static readonly PropertyInfo<string> AvailabilityDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AvailabilityDesc", "Availability Description"));
        /// <summary>
        /// Gets the Availability Description value.
        /// </summary>
        /// <value>The Availability Description value.</value>
        public string AvailabilityDesc
        {
            get { return GetProperty(AvailabilityDescProperty); }
        }

        private static readonly PropertyInfo<DateTime?> StartTimeProperty =
            RegisterProperty<DateTime?>(typeof(AssetRootInfo), new PropertyInfo<DateTime?>("StartTime", "Start Time"));
        /// <summary>
        /// Gets the Start Time value.
        /// </summary>
        /// <value>The Start Time value.</value>
        public DateTime? StartTime
        {
            // The value is converted to local time when read. A null start time is passed through
            // the nullable overload.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(StartTimeProperty)); }
        }

        private static readonly PropertyInfo<DateTime?> EndTimeProperty =
            RegisterProperty<DateTime?>(typeof(AssetRootInfo), new PropertyInfo<DateTime?>("EndTime", "End Time"));
        /// <summary>
        /// Gets the End Time value.
        /// </summary>
        /// <value>The End Time value.</value>
        public DateTime? EndTime
        {
            // The value is converted to local time when read, the same way as the start time.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(EndTimeProperty)); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableSunProperty =
            RegisterProperty<bool?>(typeof(AssetRootInfo), new PropertyInfo<bool?>("IsAvailableSun", "Is Available Sunday"));
        /// <summary>
        /// Gets the Is Available Sunday value.
        /// </summary>
        /// <value>The Is Available Sunday value.</value>
        public bool? IsAvailableSun
        {
            get { return GetProperty(IsAvailableSunProperty); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableMonProperty =
            RegisterProperty<bool?>(typeof(AssetRootInfo), new PropertyInfo<bool?>("IsAvailableMon", "Is Available Monday"));
        /// <summary>
        /// Gets the Is Available Monday value.
        /// </summary>
        /// <value>The Is Available Monday value.</value>
        public bool? IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableTueProperty =
            RegisterProperty<bool?>(typeof(AssetRootInfo), new PropertyInfo<bool?>("IsAvailableTue", "Is Available Tuesday"));
        /// <summary>
        /// Gets the Is Available Tuesday value.
        /// </summary>
        /// <value>The Is Available Tuesday value.</value>
        public bool? IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableWedProperty =
            RegisterProperty<bool?>(typeof(AssetRootInfo), new PropertyInfo<bool?>("IsAvailableWed", "Is Available Wednesday"));
        /// <summary>
        /// Gets the Is Available Wednesday value.
        /// </summary>
        /// <value>The Is Available Wednesday value.</value>
        public bool? IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableThuProperty =
            RegisterProperty<bool?>(typeof(AssetRootInfo), new PropertyInfo<bool?>("IsAvailableThu", "Is Available Thursday"));
        /// <summary>
        /// Gets the Is Available Thursday value.
        /// </summary>
        /// <value>The Is Available Thursday value.</value>
        public bool? IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableFriProperty =
            RegisterProperty<bool?>(typeof(AssetRootInfo), new PropertyInfo<bool?>("IsAvailableFri", "Is Available Friday"));
        /// <summary>
        /// Gets the Is Available Friday value.
        /// </summary>
        /// <value>The Is Available Friday value.</value>
        public bool? IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableSatProperty =
            RegisterProperty<bool?>(typeof(AssetRootInfo), new PropertyInfo<bool?>("IsAvailableSat", "Is Available Saturday"));
        /// <summary>
        /// Gets the Is Available Saturday value.
        /// </summary>
        /// <value>The Is Available Saturday value.</value>
        public bool? IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
        }

        private static readonly PropertyInfo<bool?> IsExcludeHolidayProperty =
            RegisterProperty<bool?>(typeof(AssetRootInfo), new PropertyInfo<bool?>("IsExcludeHoliday", "Is Exclude Holiday"));
        /// <summary>
        /// Gets the Is Exclude Holiday value.
        /// </summary>
        /// <value>The Is Exclude Holiday value.</value>
        public bool? IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
        }

        private static readonly PropertyInfo<string> ClassDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        /// <summary>
        /// Gets the Class Description value.
        /// </summary>
        /// <value>The Class Description value.</value>
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        private static readonly PropertyInfo<string> ColorProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("Color", "Color"));
        /// <summary>
        /// Gets the Color value.
        /// </summary>
        /// <value>The Color value.</value>
        public string Color
        {
            get { return GetProperty(ColorProperty); }
        }

        private static readonly PropertyInfo<string> DriveTrainDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("DriveTrainDesc", "Drive Train Description"));
        /// <summary>
        /// Gets the Drive Train Description value.
        /// </summary>
        /// <value>The Drive Train Description value.</value>
        public string DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
        }

        private static readonly PropertyInfo<string> MakeProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("Make", "Make"));
        /// <summary>
        /// Gets the Make value.
        /// </summary>
        /// <value>The Make value.</value>
        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        private static readonly PropertyInfo<string> ModelProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("Model", "Model"));
        /// <summary>
        /// Gets the Model value.
        /// </summary>
        /// <value>The Model value.</value>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        private static readonly PropertyInfo<string> MonitorGroupDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("MonitorGroupDesc", "Monitor Group Description"));
        /// <summary>
        /// Gets the Monitor Group Description value.
        /// </summary>
        /// <value>The Monitor Group Description value.</value>
        public string MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
        }

        private static readonly PropertyInfo<string> SiteDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("SiteDesc", "Site Description"));
        /// <summary>
        /// Gets the Site Description value.
        /// </summary>
        /// <value>The Site Description value.</value>
        public string SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
        }

        private static readonly PropertyInfo<string> AssetStatusDescProperty =
            RegisterProperty<string>(typeof(AssetRootInfo), new PropertyInfo<string>("AssetStatusDesc", "Asset Status Description"));
        /// <summary>
        /// Gets the Asset Status Description value.
        /// </summary>
        /// <value>The Asset Status Description value.</value>
        public string AssetStatusDesc
        {
            get { return GetProperty(AssetStatusDescProperty); }
        }
        #endregion
       
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetRootInfo"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private AssetRootInfo() 
        { 
            /* require use of factory methods */
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Builds one summary from the current row of the reader, so the reader must already be
        /// positioned on a row by a successful Read. Only the list in this namespace calls it, once
        /// per row, and the instance is never built any other way.
        /// </summary>
        internal AssetRootInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Get Id Value
        /// <summary>
        /// The asset ID is the identity CSLA uses for equality between two summaries. Two summaries
        /// with the same asset ID count as the same object whatever their other values.
        /// </summary>
        protected override object GetIdValue()
        {
            // ReadProperty is used here instead of GetProperty so that finding the identity does
            // not run the property's authorization check.
            return ReadProperty(AssetIDProperty);
        }
        #endregion

        #region Criteria

        /// <summary>
        /// No rule is checked, so this always returns true.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Copies every column of the current row into the properties. Each column named here must
        /// be present in the procedure's result set, or the read fails and the whole list fetch
        /// fails with it. Columns read with GetString, GetInt32, GetInt16, GetDateTime and
        /// GetBoolean are treated as required, while the GetNullable calls let the value come back
        /// as null. A column that can be null in the database should be read through the nullable
        /// call and held in a nullable or reference property.
        /// </summary>
        private void Fetch(NullableDataReader dr)
		{
			LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
			LoadProperty(AssetCommentProperty, dr.GetNullableString("AssetComment"));
			LoadProperty(AssetOrganizationProperty, dr.GetString("AssetOrganization"));
			// The value is stored exactly as read. The conversion to local time happens only in
			// the CreatedDate getter, so each read of the property converts the stored value.
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(AssetDepartmentProperty, dr.GetString("AssetDepartment"));
			// The stored value is kept as read. Conversion happens in the ModifiedDate getter, as
			// it does for the created date.
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
			LoadProperty(PriorityIDProperty, dr.GetNullableInt32("PriorityID"));
			LoadProperty(AssetShopProperty, dr.GetString("AssetShop"));
			LoadProperty(AssetStatusProperty, dr.GetString("AssetStatus"));
			LoadProperty(AvailabilityProperty, dr.GetString("Availability"));
			LoadProperty(ClassProperty, dr.GetString("Class"));
			LoadProperty(ColorIDProperty, dr.GetNullableInt32("ColorID"));
			LoadProperty(DriveTrainProperty, dr.GetNullableString("DriveTrain"));
			LoadProperty(GrossVehicleWeightProperty, dr.GetNullableInt32("GrossVehicleWeight"));
			// A missing in-service date stays null here. The getter passes that null on to the
			// local-time conversion.
			LoadProperty(InServiceDateProperty, dr.GetNullableDateTime("InServiceDate"));
			LoadProperty(LicenseProperty, dr.GetString("License"));
			LoadProperty(LocationProperty, dr.GetNullableString("Location"));
			LoadProperty(MakeIDProperty, dr.GetInt32("MakeID"));
			LoadProperty(ModelIDProperty, dr.GetInt32("ModelID"));
			LoadProperty(MonitorGroupProperty, dr.GetNullableString("MonitorGroup"));
			LoadProperty(SerialNumberProperty, dr.GetString("SerialNumber"));
			LoadProperty(BodySerialNumberProperty, dr.GetNullableString("BodySerialNumber"));
			LoadProperty(ChassisSerialNumberProperty, dr.GetNullableString("ChassisSerialNumber"));
			LoadProperty(SiteProperty, dr.GetNullableString("Site"));
			LoadProperty(YearProperty, dr.GetInt16("Year"));
            LoadProperty(OrganizationDescProperty, dr.GetNullableString("OrganizationDesc"));
            LoadProperty(DepartmentDescProperty, dr.GetNullableString("DepartmentDesc"));
            LoadProperty(PriorityDescProperty, dr.GetNullableString("PriorityDesc"));
            LoadProperty(AssetShopDescProperty, dr.GetNullableString("AssetShopDesc"));
            LoadProperty(AvailabilityDescProperty, dr.GetNullableString("AvailabilityDesc"));
            // The start and end times are loaded as read and converted to local time only when a
            // getter reads them. A null means no time is set for this asset.
            LoadProperty(StartTimeProperty, dr.GetNullableDateTime("StartTime"));
            LoadProperty(EndTimeProperty, dr.GetNullableDateTime("EndTime"));
            // Each weekday flag and the holiday flag keep null apart from false. A caller that
            // needs a plain yes or no must decide how to treat null.
            LoadProperty(IsAvailableSunProperty, dr.GetNullableBoolean("IsAvailableSun"));
            LoadProperty(IsAvailableMonProperty, dr.GetNullableBoolean("IsAvailableMon"));
            LoadProperty(IsAvailableTueProperty, dr.GetNullableBoolean("IsAvailableTue"));
            LoadProperty(IsAvailableWedProperty, dr.GetNullableBoolean("IsAvailableWed"));
            LoadProperty(IsAvailableThuProperty, dr.GetNullableBoolean("IsAvailableThu"));
            LoadProperty(IsAvailableFriProperty, dr.GetNullableBoolean("IsAvailableFri"));
            LoadProperty(IsAvailableSatProperty, dr.GetNullableBoolean("IsAvailableSat"));
            LoadProperty(IsExcludeHolidayProperty, dr.GetNullableBoolean("IsExcludeHoliday"));
            LoadProperty(ClassDescProperty, dr.GetNullableString("ClassDesc"));
            LoadProperty(ColorProperty, dr.GetNullableString("Color"));
            LoadProperty(DriveTrainDescProperty, dr.GetNullableString("DriveTrainDesc"));
            LoadProperty(MakeProperty, dr.GetNullableString("Make"));
            LoadProperty(ModelProperty, dr.GetNullableString("Model"));
            LoadProperty(MonitorGroupDescProperty, dr.GetNullableString("MonitorGroupDesc"));
            LoadProperty(SiteDescProperty, dr.GetNullableString("SiteDesc"));
            LoadProperty(AssetStatusDescProperty, dr.GetNullableString("AssetStatusDesc"));
			// The template flag is read last but is required. The list reads it straight after
			// construction to filter rows, so a null here would fail the whole fetch rather than
			// drop one row.
			LoadProperty(IsTemplateProperty, dr.GetBoolean("IsTemplate"));
		}

        #endregion

    }
}
