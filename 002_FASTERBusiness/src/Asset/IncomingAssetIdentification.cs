namespace FASTER.Business.Asset
{
    using System;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Rules;
    using Csla.Rules.CommonRules;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    /// <summary>
    /// Incoming Asset Identification (Editable)
    /// </summary>
    [Serializable]
    public class IncomingAssetIdentification : BusinessBase<IncomingAssetIdentification>
    {
        #region Business Properties

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(p => p.AssetID, "Asset ID");
        /// <summary>
        /// Gets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetCommentProperty = RegisterProperty<string>(p => p.AssetComment, "Asset Comment");
        /// <summary>
        /// Gets and sets the Asset Comment.
        /// </summary>
        /// <value>The Asset Comment.</value>
        public string AssetComment
        {
            get { return GetProperty(AssetCommentProperty); }
            set { SetProperty(AssetCommentProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(p => p.AssetOrganization, "Asset Organization");
        /// <summary>
        /// Gets and sets the Asset Organization.
        /// </summary>
        /// <value>The Asset Organization.</value>
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(p => p.CreatedDate, "Created Date");
        /// <summary>
        /// Gets and sets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            // The value is stored in UTC and turned into local time on every read; the setter
            // converts back. For example, with a UTC-5 local zone, a stored 15:00 is read as
            // 10:00, and setting 10:00 stores 15:00.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
            set { SetProperty(CreatedDateProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(p => p.CreatedUserID, "Created User ID");
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(p => p.AssetDepartment, "Asset Department");
        /// <summary>
        /// Gets and sets the Asset Department.
        /// </summary>
        /// <value>The Asset Department.</value>
        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
            set { SetProperty(AssetDepartmentProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(p => p.ModifiedDate, "Modified Date");
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            // This is read-only. Only Insert and Update load it, from the value the stored
            // procedure returns, and the getter converts it from UTC to local time.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(p => p.ModifiedUserID, "Modified User ID");
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(p => p.AssetNumber, "Asset Number");
        /// <summary>
        /// Gets and sets the Asset Number.
        /// </summary>
        /// <value>The Asset Number.</value>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        /// <summary>
        /// The display name registered for this property is "ID".
        /// </summary>
        private static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(p => p.PriorityID, "ID");
        /// <summary>
        /// Gets and sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public int? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
            set { SetProperty(PriorityIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(p => p.AssetShop, "Asset Shop");
        /// <summary>
        /// Gets and sets the Asset Shop.
        /// </summary>
        /// <value>The Asset Shop.</value>
        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
            set { SetProperty(AssetShopProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(p => p.AssetStatus, "Asset Status");
        /// <summary>
        /// Gets and sets the Asset Status.
        /// </summary>
        /// <value>The Asset Status.</value>
        public string AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
            set { SetProperty(AssetStatusProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetStatusDescProperty = RegisterProperty<string>(p => p.AssetStatusDesc, "Asset Status Description");
        /// <summary>
        /// Gets and sets the Asset Status Description.
        /// </summary>
        /// <value>The Asset Status Description.</value>
        public string AssetStatusDesc
        {
            get { return GetProperty(AssetStatusDescProperty); }
            set { SetProperty(AssetStatusDescProperty, value); }
        }

        private static readonly PropertyInfo<string> AvailabilityProperty = RegisterProperty<string>(p => p.Availability, "Availability");
        /// <summary>
        /// Gets and sets the Availability.
        /// </summary>
        /// <value>The Availability.</value>
        public string Availability
        {
            get { return GetProperty(AvailabilityProperty); }
            set { SetProperty(AvailabilityProperty, value); }
        }

        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(p => p.Class, "Class");
        /// <summary>
        /// Gets and sets the Class.
        /// </summary>
        /// <value>The Class.</value>
        public string Class
        {
            get { return GetProperty(ClassProperty); }
            set { SetProperty(ClassProperty, value); }
        }

        private static readonly PropertyInfo<int?> ColorIDProperty = RegisterProperty<int?>(p => p.ColorID, "Color ID");
        /// <summary>
        /// Gets and sets the Color ID.
        /// </summary>
        /// <value>The Color ID.</value>
        public int? ColorID
        {
            get { return GetProperty(ColorIDProperty); }
            set { SetProperty(ColorIDProperty, value); }
        }

        private static readonly PropertyInfo<string> DriveTrainProperty = RegisterProperty<string>(p => p.DriveTrain, "Drive Train");
        /// <summary>
        /// Gets and sets the Drive Train.
        /// </summary>
        /// <value>The Drive Train.</value>
        public string DriveTrain
        {
            get { return GetProperty(DriveTrainProperty); }
            set { SetProperty(DriveTrainProperty, value); }
        }

        private static readonly PropertyInfo<int?> GrossVehicleWeightProperty = RegisterProperty<int?>(p => p.GrossVehicleWeight, "Gross Vehicle Weight");
        /// <summary>
        /// Gets and sets the Gross Vehicle Weight.
        /// </summary>
        /// <value>The Gross Vehicle Weight.</value>
        public int? GrossVehicleWeight
        {
            get { return GetProperty(GrossVehicleWeightProperty); }
            set { SetProperty(GrossVehicleWeightProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(p => p.InServiceDate, "In Service Date");
        /// <summary>
        /// Gets and sets the In Service Date.
        /// </summary>
        /// <value>The In Service Date.</value>
        public DateTime? InServiceDate
        {
            // Nullable dates go through the same UTC conversion; a null stays null.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
            set { SetProperty(InServiceDateProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(p => p.License, "License");
        /// <summary>
        /// Gets and sets the License.
        /// </summary>
        /// <value>The License.</value>
        public string License
        {
            get { return GetProperty(LicenseProperty); }
            set { SetProperty(LicenseProperty, value); }
        }

        private static readonly PropertyInfo<string> LocationProperty = RegisterProperty<string>(p => p.Location, "Location");
        /// <summary>
        /// Gets and sets the Location.
        /// </summary>
        /// <value>The Location.</value>
        public string Location
        {
            get { return GetProperty(LocationProperty); }
            set { SetProperty(LocationProperty, value); }
        }

        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(p => p.MakeID, "Make ID");
        /// <summary>
        /// Gets and sets the Make ID.
        /// </summary>
        /// <value>The Make ID.</value>
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(p => p.ModelID, "Model ID");
        /// <summary>
        /// Gets and sets the Model ID.
        /// </summary>
        /// <value>The Model ID.</value>
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            set { SetProperty(ModelIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MonitorGroupProperty = RegisterProperty<string>(p => p.MonitorGroup, "Monitor Group");
        /// <summary>
        /// Gets and sets the Monitor Group.
        /// </summary>
        /// <value>The Monitor Group.</value>
        public string MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
            set { SetProperty(MonitorGroupProperty, value); }
        }

        private static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(p => p.SerialNumber, "Serial Number");
        /// <summary>
        /// Gets and sets the Serial Number.
        /// </summary>
        /// <value>The Serial Number.</value>
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> BodySerialNumberProperty = RegisterProperty<string>(p => p.BodySerialNumber, "Body Serial Number");
        /// <summary>
        /// Gets and sets the Body Serial Number.
        /// </summary>
        /// <value>The Body Serial Number.</value>
        public string BodySerialNumber
        {
            get { return GetProperty(BodySerialNumberProperty); }
            set { SetProperty(BodySerialNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> ChassisSerialNumberProperty = RegisterProperty<string>(p => p.ChassisSerialNumber, "Chassis Serial Number");
        /// <summary>
        /// Gets and sets the Chassis Serial Number.
        /// </summary>
        /// <value>The Chassis Serial Number.</value>
        public string ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
            set { SetProperty(ChassisSerialNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> SiteProperty = RegisterProperty<string>(p => p.Site, "Site");
        /// <summary>
        /// Gets and sets the Site.
        /// </summary>
        /// <value>The Site.</value>
        public string Site
        {
            get { return GetProperty(SiteProperty); }
            set { SetProperty(SiteProperty, value); }
        }

        private static readonly PropertyInfo<short> YearProperty = RegisterProperty<short>(p => p.Year, "Year");
        /// <summary>
        /// Gets and sets the Year.
        /// </summary>
        /// <value>The Year.</value>
        public short Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(p => p.OrganizationDesc, "Organization Description");
        /// <summary>
        /// Gets the Organization Description.
        /// </summary>
        /// <value>The Organization Description.</value>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(p => p.DepartmentDesc, "Department Description");
        /// <summary>
        /// Gets and sets the Department Description.
        /// </summary>
        /// <value>The Department Description.</value>
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
            set { SetProperty(DepartmentDescProperty, value); }
        }

        private static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(p => p.PriorityDesc, "Priority Description");
        /// <summary>
        /// Gets and sets the Priority Description.
        /// </summary>
        /// <value>The Priority Description.</value>
        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
            set { SetProperty(PriorityDescProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(p => p.AssetShopDesc, "Asset Shop Description");
        /// <summary>
        /// Gets and sets the Asset Shop Description.
        /// </summary>
        /// <value>The Asset Shop Description.</value>
        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
            set { SetProperty(AssetShopDescProperty, value); }
        }

        private static readonly PropertyInfo<string> AvailabilityDescProperty = RegisterProperty<string>(p => p.AvailabilityDesc, "Availability Description");
        /// <summary>
        /// Gets and sets the Availability Description.
        /// </summary>
        /// <value>The Availability Description.</value>
        public string AvailabilityDesc
        {
            get { return GetProperty(AvailabilityDescProperty); }
            set { SetProperty(AvailabilityDescProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> StartTimeProperty = RegisterProperty<DateTime?>(p => p.StartTime, "Start Time");
        /// <summary>
        /// Gets and sets the Start Time.
        /// </summary>
        /// <value>The Start Time.</value>
        public DateTime? StartTime
        {
            // StartTime and EndTime follow the same UTC conversion as the other dates.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(StartTimeProperty)); }
            set { SetProperty(StartTimeProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<DateTime?> EndTimeProperty = RegisterProperty<DateTime?>(p => p.EndTime, "End Time");
        /// <summary>
        /// Gets and sets the End Time.
        /// </summary>
        /// <value>The End Time.</value>
        public DateTime? EndTime
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(EndTimeProperty)); }
            set { SetProperty(EndTimeProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableSunProperty = RegisterProperty<bool?>(p => p.IsAvailableSun, "Is Available Sunday");
        /// <summary>
        /// Gets and sets the Is Available Sunday.
        /// </summary>
        /// <value>The Is Available Sunday.</value>
        public bool? IsAvailableSun
        {
            get { return GetProperty(IsAvailableSunProperty); }
            set { SetProperty(IsAvailableSunProperty, value); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableMonProperty = RegisterProperty<bool?>(p => p.IsAvailableMon, "Is Available Monday");
        /// <summary>
        /// Gets and sets the Is Available Monday.
        /// </summary>
        /// <value>The Is Available Monday.</value>
        public bool? IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
            set { SetProperty(IsAvailableMonProperty, value); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableTueProperty = RegisterProperty<bool?>(p => p.IsAvailableTue, "Is Available Tuesday");
        /// <summary>
        /// Gets and sets the Is Available Tuesday.
        /// </summary>
        /// <value>The Is Available Tuesday.</value>
        public bool? IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
            set { SetProperty(IsAvailableTueProperty, value); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableWedProperty = RegisterProperty<bool?>(p => p.IsAvailableWed, "Is Available Wednesday");
        /// <summary>
        /// Gets and sets the Is Available Wednesday.
        /// </summary>
        /// <value>The Is Available Wednesday.</value>
        public bool? IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
            set { SetProperty(IsAvailableWedProperty, value); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableThuProperty = RegisterProperty<bool?>(p => p.IsAvailableThu, "Is Available Thursday");
        /// <summary>
        /// Gets and sets the Is Available Thursday.
        /// </summary>
        /// <value>The Is Available Thursday.</value>
        public bool? IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
            set { SetProperty(IsAvailableThuProperty, value); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableFriProperty = RegisterProperty<bool?>(p => p.IsAvailableFri, "Is Available Friday");
        /// <summary>
        /// Gets and sets the Is Available Friday.
        /// </summary>
        /// <value>The Is Available Friday.</value>
        public bool? IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
            set { SetProperty(IsAvailableFriProperty, value); }
        }

        private static readonly PropertyInfo<bool?> IsAvailableSatProperty = RegisterProperty<bool?>(p => p.IsAvailableSat, "Is Available Saturday");
        /// <summary>
        /// Gets and sets the Is Available Saturday.
        /// </summary>
        /// <value>The Is Available Saturday.</value>
        public bool? IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
            set { SetProperty(IsAvailableSatProperty, value); }
        }

        private static readonly PropertyInfo<bool?> IsExcludeHolidayProperty = RegisterProperty<bool?>(p => p.IsExcludeHoliday, "Is Exclude Holiday");
        /// <summary>
        /// Gets and sets the Is Exclude Holiday.
        /// </summary>
        /// <value>The Is Exclude Holiday.</value>
        public bool? IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
            set { SetProperty(IsExcludeHolidayProperty, value); }
        }

        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(p => p.ClassDesc, "Class Description");
        /// <summary>
        /// Gets and sets the Class Description.
        /// </summary>
        /// <value>The Class Description.</value>
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
            set { SetProperty(ClassDescProperty, value); }
        }

        private static readonly PropertyInfo<string> ColorProperty = RegisterProperty<string>(p => p.Color, "Color");
        /// <summary>
        /// Gets and sets the Color.
        /// </summary>
        /// <value>The Color.</value>
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        private static readonly PropertyInfo<string> DriveTrainDescProperty = RegisterProperty<string>(p => p.DriveTrainDesc, "Drive Train Description");
        /// <summary>
        /// Gets and sets the Drive Train Description.
        /// </summary>
        /// <value>The Drive Train Description.</value>
        public string DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
            set { SetProperty(DriveTrainDescProperty, value); }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(p => p.Make, "Make");
        /// <summary>
        /// Gets and sets the Make.
        /// </summary>
        /// <value>The Make.</value>
        public string Make
        {
            get { return GetProperty(MakeProperty); }
            set { SetProperty(MakeProperty, value); }
        }

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(p => p.Model, "Model");
        /// <summary>
        /// Gets and sets the Model.
        /// </summary>
        /// <value>The Model.</value>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        private static readonly PropertyInfo<string> MonitorGroupDescProperty = RegisterProperty<string>(p => p.MonitorGroupDesc, "Monitor Group Description");
        /// <summary>
        /// Gets and sets the Monitor Group Description.
        /// </summary>
        /// <value>The Monitor Group Description.</value>
        public string MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
            set { SetProperty(MonitorGroupDescProperty, value); }
        }

        private static readonly PropertyInfo<string> SiteDescProperty = RegisterProperty<string>(p => p.SiteDesc, "Site Description");
        /// <summary>
        /// Gets and sets the Site Description.
        /// </summary>
        /// <value>The Site Description.</value>
        public string SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
            set { SetProperty(SiteDescProperty, value); }
        }

        /// <summary>
        /// IsTemplate is not sent on insert; it is filled only from the value the procedure
        /// returns.
        /// </summary>
        private static readonly PropertyInfo<bool> IsTemplateProperty = RegisterProperty<bool>(p => p.IsTemplate, "Is Template");
        /// <summary>
        /// Gets and sets the Is Template.
        /// </summary>
        /// <value>The Is Template.</value>
        public bool IsTemplate
        {
            get { return GetProperty(IsTemplateProperty); }
            set { SetProperty(IsTemplateProperty, value); }
        }

        private static readonly PropertyInfo<string> TemplateNameProperty = RegisterProperty<string>(p => p.TemplateName, "Template Name");
        /// <summary>
        /// Gets and sets the Template Name.
        /// </summary>
        /// <value>The Template Name.</value>
        public string TemplateName
        {
            get { return GetProperty(TemplateNameProperty); }
            set { SetProperty(TemplateNameProperty, value); }
        }

        /// <summary>
        /// IsIncomingAsset is sent on insert and returned by the procedure on update.
        /// </summary>
        private static readonly PropertyInfo<bool> IsIncomingAssetProperty = RegisterProperty<bool>(p => p.IsIncomingAsset, "Is Incoming Asset");
        /// <summary>
        /// Gets and sets the Is Incoming Asset.
        /// </summary>
        /// <value>The Is Incoming Asset.</value>
        public bool IsIncomingAsset
        {
            get { return GetProperty(IsIncomingAssetProperty); }
            set { SetProperty(IsIncomingAssetProperty, value); }
        }

        private static readonly PropertyInfo<string> ReplacedAssetNumberProperty = RegisterProperty<string>(p => p.ReplacedAssetNumber, "Replaced Asset Number");
        /// <summary>
        /// Gets and sets the Replaced Asset Number.
        /// </summary>
        /// <value>The Replaced Asset Number.</value>
        public string ReplacedAssetNumber
        {
            get { return GetProperty(ReplacedAssetNumberProperty); }
            set { SetProperty(ReplacedAssetNumberProperty, value); }
        }

        private static readonly PropertyInfo<int> StateIDProperty = RegisterProperty<int>(p => p.StateID, "State ID");
        /// <summary>
        /// Gets and sets the State ID.
        /// </summary>
        /// <value>The State ID.</value>
        public int StateID
        {
            get { return GetProperty(StateIDProperty); }
            set { SetProperty(StateIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ZipCodeProperty = RegisterProperty<string>(p => p.ZipCode, "Zip Code");
        /// <summary>
        /// Gets and sets the Zip Code.
        /// </summary>
        /// <value>The Zip Code.</value>
        public string ZipCode
        {
            get { return GetProperty(ZipCodeProperty); }
            set { SetProperty(ZipCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> FleetNumberProperty = RegisterProperty<string>(p => p.FleetNumber, "Fleet Number");
        /// <summary>
        /// Gets and sets the Fleet Number.
        /// </summary>
        /// <value>The Fleet Number.</value>
        public string FleetNumber
        {
            get { return GetProperty(FleetNumberProperty); }
            set { SetProperty(FleetNumberProperty, value); }
        }

        #endregion

        #region Business Rules

        /// <summary>
        /// Allows the set up of validation rules for this object.
        /// </summary>
        /// <remarks>
        /// Override this method to allow for adding of business rules to the object's properties.
        /// </remarks>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // The lower bound of 1 means MakeID, ModelID and StateID can't stay at their default
            // of 0, so a lookup value has to be picked before saving.
            BusinessRules.AddRule(new MinValue<int>(MakeIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(ModelIDProperty, 1));
            // AssetShop is required and can hold at most 3 characters; Class is required and can
            // hold at most 10.
            BusinessRules.AddRule(new Required(AssetShopProperty));
            BusinessRules.AddRule(new MaxLength(AssetShopProperty, 3));
            BusinessRules.AddRule(new Required(ClassProperty));
            BusinessRules.AddRule(new MaxLength(ClassProperty, 10));
            // These lengths are the most each column can hold: Availability 4 and AssetStatus 1.
            BusinessRules.AddRule(new MaxLength(AvailabilityProperty, 4));
            BusinessRules.AddRule(new MaxLength(AssetStatusProperty, 1));

            // Weights up to 9999999 pass; 10000000 fails; an empty weight is not checked.
            BusinessRules.AddRule(new MaxValue<int>(GrossVehicleWeightProperty, 9999999));

            // DriveTrain 4, Location 6, MonitorGroup 4, Site 10, ZipCode 10 and FleetNumber 20
            // characters at most.
            BusinessRules.AddRule(new MaxLength(DriveTrainProperty, 4));
            BusinessRules.AddRule(new MaxLength(LocationProperty, 6));
            BusinessRules.AddRule(new MaxLength(MonitorGroupProperty, 4));
            BusinessRules.AddRule(new MaxLength(SiteProperty, 10));
            BusinessRules.AddRule(new MinValue<int>(StateIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(ZipCodeProperty, 10));
            BusinessRules.AddRule(new MaxLength(FleetNumberProperty, 20));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetIdentification"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory method instead.</remarks>
        private IncomingAssetIdentification()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Order matters here. MarkAsChild comes first so the object is treated as part of a parent
        /// list, Fetch fills the values with LoadProperty, and MarkOld comes last so the loaded
        /// values count as saved rather than new or dirty.
        /// </summary>
        internal IncomingAssetIdentification(NullableDataReader rdr)
        {
            MarkAsChild();
            Fetch(rdr);
            // Without this the object would still look new, and the next save would insert a
            // duplicate instead of updating the row.
            MarkOld();
        }

        #endregion

        #region Overrides

        protected override object GetIdValue()
        {
            // The identity is AssetID, which is 0 until the object is fetched or inserted.
            return ReadProperty(AssetIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new IncomingAssetIdentification object.
        /// </summary>
        /// <returns>A reference to the created <see cref="IncomingAssetIdentification"/> object.</returns>
        public static IncomingAssetIdentification NewIncomingAssetIdentification()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, nameof(IncomingAssetIdentification)));

            // The new object is built through DataPortal_Create, which records the creating user
            // and turns off rule checking.
            return DataPortal.Create<IncomingAssetIdentification>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IncomingAssetIdentification"/> object, based on given parameters.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IncomingAssetIdentification"/> object.</returns>
        public static IncomingAssetIdentification Get(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, nameof(IncomingAssetIdentification)));

            // The fetch goes through the data portal by asset ID.
            return DataPortal.Fetch<IncomingAssetIdentification>(assetID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="IncomingAssetIdentification"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, nameof(IncomingAssetIdentification)));

            // The criteria wrap the single int key for the data portal.
            DataPortal.Delete<IncomingAssetIdentification>(new SingleCriteria<IncomingAssetIdentification, int>(assetID));
        }

        /// <summary>
        /// Factory method. Saves this instance.
        /// </summary>
        public IncomingAssetIdentification Save()
        {
            // The permission checks run in this order: delete for a deleted object, add for a new
            // one, then edit for every save.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, nameof(IncomingAssetIdentification)));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, nameof(IncomingAssetIdentification)));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, nameof(IncomingAssetIdentification)));

            // The base save sends the object through the data portal, which reaches Insert or
            // Update.
            return base.Save();
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Called by Csla framework when a new IncomingAssetIdentification object is created.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creating user is taken from the current identity when the object is made, not
            // when it is saved; Insert sends this value as @p_CreatedUserID.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            // Note: This will cause the rules to not run - otherwise the create would throw validation errors
            BusinessRules.SuppressRuleChecking = true;
        }

        /// <summary>
        /// Loads a <see cref="IncomingAssetIdentification"/> object from the data source.
        /// </summary>
        internal IncomingAssetIdentification Fetch(NullableDataReader rdr)
        {
            // Columns read with GetString, GetInt32 or GetInt16 are expected to be present in
            // every row; only the GetNullable calls let a column come back empty.
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(AssetCommentProperty, rdr.GetNullableString("AssetComment"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(AssetDepartmentProperty, rdr.GetString("AssetDepartment"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(AssetShopProperty, rdr.GetString("AssetShop"));
            LoadProperty(AssetStatusProperty, rdr.GetString("AssetStatus"));
            LoadProperty(AssetStatusDescProperty, rdr.GetString("AssetStatusDesc"));
            LoadProperty(AvailabilityProperty, rdr.GetString("Availability"));
            LoadProperty(ClassProperty, rdr.GetString("Class"));
            LoadProperty(ColorIDProperty, rdr.GetNullableInt32("ColorID"));
            LoadProperty(DriveTrainProperty, rdr.GetNullableString("DriveTrain"));
            LoadProperty(GrossVehicleWeightProperty, rdr.GetNullableInt32("GrossVehicleWeight"));
            LoadProperty(InServiceDateProperty, rdr.GetNullableDateTime("InServiceDate"));
            // License and SerialNumber are read as non-nullable strings, while the other
            // descriptive columns are read as nullable.
            LoadProperty(LicenseProperty, rdr.GetString("License"));
            LoadProperty(LocationProperty, rdr.GetNullableString("Location"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
            LoadProperty(MonitorGroupProperty, rdr.GetNullableString("MonitorGroup"));
            LoadProperty(SerialNumberProperty, rdr.GetString("SerialNumber"));
            LoadProperty(BodySerialNumberProperty, rdr.GetNullableString("BodySerialNumber"));
            LoadProperty(ChassisSerialNumberProperty, rdr.GetNullableString("ChassisSerialNumber"));
            LoadProperty(SiteProperty, rdr.GetNullableString("Site"));
            LoadProperty(YearProperty, rdr.GetInt16("Year"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
            LoadProperty(DepartmentDescProperty, rdr.GetNullableString("DepartmentDesc"));
            LoadProperty(PriorityDescProperty, rdr.GetNullableString("PriorityDesc"));
            LoadProperty(AssetShopDescProperty, rdr.GetNullableString("AssetShopDesc"));
            LoadProperty(AvailabilityDescProperty, rdr.GetNullableString("AvailabilityDesc"));
            LoadProperty(StartTimeProperty, rdr.GetNullableDateTime("StartTime"));
            LoadProperty(EndTimeProperty, rdr.GetNullableDateTime("EndTime"));
            LoadProperty(IsAvailableSunProperty, rdr.GetNullableBoolean("IsAvailableSun"));
            LoadProperty(IsAvailableMonProperty, rdr.GetNullableBoolean("IsAvailableMon"));
            LoadProperty(IsAvailableTueProperty, rdr.GetNullableBoolean("IsAvailableTue"));
            LoadProperty(IsAvailableWedProperty, rdr.GetNullableBoolean("IsAvailableWed"));
            LoadProperty(IsAvailableThuProperty, rdr.GetNullableBoolean("IsAvailableThu"));
            LoadProperty(IsAvailableFriProperty, rdr.GetNullableBoolean("IsAvailableFri"));
            LoadProperty(IsAvailableSatProperty, rdr.GetNullableBoolean("IsAvailableSat"));
            LoadProperty(IsExcludeHolidayProperty, rdr.GetNullableBoolean("IsExcludeHoliday"));
            LoadProperty(ClassDescProperty, rdr.GetNullableString("ClassDesc"));
            LoadProperty(ColorProperty, rdr.GetNullableString("Color"));
            LoadProperty(DriveTrainDescProperty, rdr.GetNullableString("DriveTrainDesc"));
            LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
            LoadProperty(ModelProperty, rdr.GetNullableString("Model"));
            LoadProperty(MonitorGroupDescProperty, rdr.GetNullableString("MonitorGroupDesc"));
            LoadProperty(SiteDescProperty, rdr.GetNullableString("SiteDesc"));
            LoadProperty(ReplacedAssetNumberProperty, rdr.GetNullableString("ReplacedAssetNumber"));
            LoadProperty(StateIDProperty, rdr.GetInt32("StateID"));
            LoadProperty(ZipCodeProperty, rdr.GetNullableString("ZipCode"));
            LoadProperty(FleetNumberProperty, rdr.GetNullableString("FleetNumber"));
            // This returns the same instance so the constructor and callers can chain on it.
            return this;
        }

        /// <summary>
        /// Inserts a new <see cref="IncomingAssetIdentification"/> object in the database.
        /// </summary>
        internal void Insert()
        {
            using(var connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The year is range-checked before the command is built, so an out-of-range year
                // stops the insert before any parameter is added.
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                using (var cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetIdentificationInsert"))  // if connMgr was opened / existing; this Command is in the same transaction
                {
                    // DataPortal_Create switched rule checking off so a blank new object would not
                    // report errors; it is switched back on here so the save runs the full rule
                    // set.
                    BusinessRules.SuppressRuleChecking = false;  // since we are doing an Insert here, we want brules to fire
                    // This re-runs every object rule against the current values before any
                    // parameter is built.
                    CheckObjectRules();
                    // SetValues has to come after CheckObjectRules and before the out parameters
                    // below; it also stamps ModifiedUserID with the current user, so every insert
                    // records who made it.
                    SetValues(connMgr, cmd);
                    // The procedure assigns the new AssetID, the creation date and the template
                    // flag, and they are loaded back into this object after it runs.
                    cmd.Parameters.Add(connMgr.CreateOutParameter("@p_AssetID", DbType.Int32));
                    cmd.Parameters.Add(connMgr.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(connMgr.CreateOutParameter("@p_IsTemplate", DbType.Boolean));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_TemplateName", ReadProperty(TemplateNameProperty)));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_IsIncomingAsset", ReadProperty(IsIncomingAssetProperty)));

                    // A row count that does not match what is expected raises the
                    // AssetIdentificationNew error, and the output values below are never read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetIdentificationNew, this);

                    // AssetID is only known after the insert; GetIdValue returns this value, so
                    // the object has no identity until this line runs.
                    LoadProperty(AssetIDProperty, (int)cmd.Parameters["@p_AssetID"].Value);
                    // IsTemplate is taken from the database's answer, not from the value set on
                    // this object.
                    LoadProperty(IsTemplateProperty, (bool)cmd.Parameters["@p_IsTemplate"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate is never added in Insert itself; SetValues registers it as
                    // an output parameter, so SetValues must run before this read or the lookup by
                    // name has nothing to return.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // This overwrites whatever ModifiedUserID was loaded from the row, so the caller
            // cannot choose who is recorded as the last editor.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);  // ALWAYS set it to currentUser

            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetComment", ReadProperty(AssetCommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetOrganization", ReadProperty(AssetOrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetDepartment", ReadProperty(AssetDepartmentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", ReadProperty(AssetNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShop", ReadProperty(AssetShopProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", ReadProperty(AssetStatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Availability", ReadProperty(AvailabilityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Class", ReadProperty(ClassProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ColorID", ReadProperty(ColorIDProperty)));
            // An empty DriveTrain is sent as null rather than as an empty string, so the database
            // sees "no value" the same way whether the field was cleared or never set.
            // MonitorGroup, Site, ZipCode and FleetNumber follow the same rule below.
            cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrain", string.IsNullOrEmpty(ReadProperty(DriveTrainProperty)) ? (object)null : ReadProperty(DriveTrainProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_GrossVehicleWeight", ReadProperty(GrossVehicleWeightProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InServiceDate", ReadProperty(InServiceDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_License", ReadProperty(LicenseProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Location", ReadProperty(LocationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", ReadProperty(ModelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroup", string.IsNullOrEmpty(ReadProperty(MonitorGroupProperty)) ? (object)null : ReadProperty(MonitorGroupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SerialNumber", ReadProperty(SerialNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BodySerialNumber", ReadProperty(BodySerialNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ChassisSerialNumber", ReadProperty(ChassisSerialNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Site", string.IsNullOrEmpty(ReadProperty(SiteProperty)) ? (object)null : ReadProperty(SiteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", ReadProperty(YearProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplacedAssetNumber", ReadProperty(ReplacedAssetNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // This output parameter is shared by the insert and update procedures; both Insert and
            // Update read it after the command runs.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            // The identity name goes along with every write so the procedure can tag the change
            // with the acting user.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));  // LOG CHANGES
            cmd.Parameters.Add(ctx.CreateParameter("@p_StateID", ReadProperty(StateIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ZipCode", string.IsNullOrEmpty(ReadProperty(ZipCodeProperty)) ? (object)null : ReadProperty(ZipCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FleetNumber", string.IsNullOrEmpty(ReadProperty(FleetNumberProperty)) ? (object)null : ReadProperty(FleetNumberProperty)));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="IncomingAssetIdentification"/> object.
        /// </summary>
        internal void Update()
        {
            using(var connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Same year check as Insert, done before the update command is built.
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                using (var cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetIdentificationUpdate"))  // if connMgr was opened / existing; this Command is in the same transaction
                {
                    // Rule checking may still be off if this object came from DataPortal_Create,
                    // so it is switched back on before rules run and the row is written.
                    BusinessRules.SuppressRuleChecking =  false;  // since we are doing an update here, we want brules to fire
                    CheckObjectRules();
                    // SetValues adds the @p_ModifiedDate output parameter that is read back below,
                    // and stamps ModifiedUserID with the current user.
                    SetValues(connMgr, cmd);
                    // On update the incoming-asset flag is an output, so the procedure decides it
                    // and the local value is replaced below.
                    cmd.Parameters.Add(connMgr.CreateOutParameter("@p_IsIncomingAsset", DbType.Boolean));
                    // AssetID is the key of the row to update; it is only set from a fetch or from
                    // an earlier insert.
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));

                    // The second argument differs from Insert, so the row-count check runs in
                    // update mode and raises AssetIdentificationUpdate when it fails.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetIdentificationUpdate, this);

                    LoadProperty(IsIncomingAssetProperty, (bool)cmd.Parameters["@p_IsIncomingAsset"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }

        #endregion
    }
}
