/*
 * Holds one asset's identification data as a CSLA editable business object and inserts it as a new
 * row through a stored procedure. A caller gets an instance from the static factory. Its local
 * create step records the creating user from the current principal and switches rule checking off,
 * so properties can be filled without validation firing on each set. Insert then turns rule
 * checking back on, runs every rule and throws if any is broken. After that it checks the year,
 * sends the fields as parameters, and reads the generated key and two server-set dates back into
 * read-only properties. Date and time fields are kept in UTC inside the property store; their
 * getters convert to local time, and the writable ones convert to UTC on set.
 */
using System;
using System.Data;
using System.Security;
using System.Security.Principal;
using System.Transactions;
using Csla;
using Csla.Data;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable is needed for CSLA to carry the object across the data portal. All state lives
    /// in the managed property store through the registered PropertyInfo fields below, not in
    /// ordinary private fields.
    /// </summary>
    [Serializable()]
    public class AssetIdentificationFromTemplate : BusinessBase<AssetIdentificationFromTemplate>
    {
        #region Business Properties

        private static readonly PropertyInfo<Int32> AssetIDProperty =
	    RegisterProperty<Int32>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        /// <summary>
        /// Read-only to callers. Only LoadProperty inside this class changes it, and that call
        /// bypasses business rules and does not mark the object dirty.
        /// </summary>
        public Int32 AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
        }

        private static readonly PropertyInfo<string> AssetCommentProperty =
              RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AssetComment", "Asset Comment"));
        public String AssetComment
        {
            get { return GetProperty(AssetCommentProperty); }
            set { SetProperty(AssetCommentProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetOrganizationProperty =
              RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        public String AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }

        // DateTime is saved as UTC date therefore needs to be converted to LocalTime when return asset property
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<Int32> CreatedUserIDProperty =
            RegisterProperty<Int32>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Int32>("CreatedUserID", "Created User ID"));
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetDepartmentProperty =
              RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AssetDepartment", "Asset Department"));
        public String AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
            set { SetProperty(AssetDepartmentProperty, value); }
        }

        // DateTime is saved as UTC date therefore needs to be converted to LocalTime when return asset property
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            // Filled from @p_ModifiedDate at the end of Insert and converted to local time on each
            // read, in the same way as CreatedDate.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty =
            RegisterProperty<Int32>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Int32>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Stays 0 until Insert loads the current user's id into it, just before the parameter that
        /// sends it is built.
        /// </summary>
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty =
              RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        public String AssetNumber
        {
            // No rule checks this value here, and it is passed to @p_AssetNumber exactly as set.
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        private static readonly PropertyInfo<int?> PriorityIDProperty =
            RegisterProperty<int?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<int?>("PriorityID", "Priority ID"));
        public int? PriorityID
        {
            // Nullable, and no rule is registered for it, so leaving it null is a valid state that
            // passes validation.
            get { return GetProperty(PriorityIDProperty); }
            set { SetProperty(PriorityIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetShopProperty =
              RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AssetShop", "Asset Shop"));
        /// <summary>
        /// Required plus a maximum length of 3. For example, "AB1" passes, null or "" breaks
        /// Required, and "AB12" breaks MaxLength.
        /// </summary>
        public String AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
            set { SetProperty(AssetShopProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetStatusProperty =
              RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AssetStatus", "Asset Status"));
        /// <summary>
        /// Limited to one character by its MaxLength rule. An empty value passes because no
        /// Required rule is registered for it.
        /// </summary>
        public String AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
            set { SetProperty(AssetStatusProperty, value); }
        }
        private static readonly PropertyInfo<string> AssetStatusDescProperty =
              RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AssetStatusDesc", "Asset Status Description"));
        public String AssetStatusDesc
        {
            get { return GetProperty(AssetStatusDescProperty); }
            set { SetProperty(AssetStatusDescProperty, value); }
        }

        private static readonly PropertyInfo<string> AvailabilityProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("Availability", "Availability"));
        /// <summary>
        /// At most 4 characters. It is not required, and an empty value is sent as is rather than
        /// being turned into null.
        /// </summary>
        public String Availability
        {
            get { return GetProperty(AvailabilityProperty); }
            set { SetProperty(AvailabilityProperty, value); }
        }

        private static readonly PropertyInfo<string> ClassProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("Class", "Class"));
        /// <summary>
        /// Required, with at most 10 characters; an 11-character value breaks the MaxLength rule.
        /// </summary>
        public String Class
        {
            get { return GetProperty(ClassProperty); }
            set { SetProperty(ClassProperty, value); }
        }

        private static readonly PropertyInfo<int?> ColorIDProperty =
            RegisterProperty<int?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<int?>("ColorID", "Color ID"));
        public int? ColorID
        {
            get { return GetProperty(ColorIDProperty); }
            set { SetProperty(ColorIDProperty, value); }
        }

        private static readonly PropertyInfo<string> DriveTrainProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("DriveTrain", "Drive Train"));
        /// <summary>
        /// At most 4 characters. Insert sends null for an empty string, so "" and null end up
        /// stored the same way.
        /// </summary>
        public String DriveTrain
        {
            get { return GetProperty(DriveTrainProperty); }
            set { SetProperty(DriveTrainProperty, value); }
        }

        private static readonly PropertyInfo<int?> GrossVehicleWeightProperty =
            RegisterProperty<int?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<int?>("GrossVehicleWeight", "Gross Vehicle Weight"));
        public int? GrossVehicleWeight
        {
            get { return GetProperty(GrossVehicleWeightProperty); }
            set { SetProperty(GrossVehicleWeightProperty, value); }
        }

        // DateTime is saved as UTC date therefore needs to be converted to LocalTime when return asset property
        private static readonly PropertyInfo<DateTime?> InServiceDateProperty =
            RegisterProperty<DateTime?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<DateTime?>("InServiceDate", "In Service Date"));
        /// <summary>
        /// The setter converts to UTC before storing and the getter converts back to local time.
        /// Insert reads the store directly, so the database receives the UTC value, while callers
        /// reading the property see local time.
        /// </summary>
        public DateTime? InServiceDate
        {
            get { return Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
            set { SetProperty(InServiceDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<string> LicenseProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("License", "License"));
        public String License
        {
            get { return GetProperty(LicenseProperty); }
            set { SetProperty(LicenseProperty, value); }
        }

        private static readonly PropertyInfo<string> LocationProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("Location", "Location"));
        /// <summary>
        /// At most 6 characters; for example, "ABCDEFG" breaks the rule. An empty string is sent as
        /// is, not turned into null.
        /// </summary>
        public String Location
        {
            get { return GetProperty(LocationProperty); }
            set { SetProperty(LocationProperty, value); }
        }

        private static readonly PropertyInfo<int> MakeIDProperty =
            RegisterProperty<int>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<int>("MakeID", "Make ID"));
        /// <summary>
        /// The int default 0 breaks the MinValue rule of 1, so a new object cannot pass Insert's
        /// validation until this is set to 1 or more.
        /// </summary>
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ModelIDProperty =
            RegisterProperty<int>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<int>("ModelID", "Model ID"));
        /// <summary>
        /// Bound by the same MinValue 1 rule as MakeID: 0 fails and 1 passes.
        /// </summary>
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            set { SetProperty(ModelIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MonitorGroupProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("MonitorGroup", "Monitor Group"));
        /// <summary>
        /// At most 4 characters. Insert sends an empty string as null.
        /// </summary>
        public String MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
            set { SetProperty(MonitorGroupProperty, value); }
        }

        private static readonly PropertyInfo<string> SerialNumberProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("SerialNumber", "Serial Number"));
        public String SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> BodySerialNumberProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("BodySerialNumber", "Body Serial Number"));
        public String BodySerialNumber
        {
            get { return GetProperty(BodySerialNumberProperty); }
            set { SetProperty(BodySerialNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> ChassisSerialNumberProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("ChassisSerialNumber", "Chassis Serial Number"));
        public string ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
            set { SetProperty(ChassisSerialNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> SiteProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("Site", "Site"));
        /// <summary>
        /// At most 10 characters. Insert sends an empty string as null.
        /// </summary>
        public String Site
        {
            get { return GetProperty(SiteProperty); }
            set { SetProperty(SiteProperty, value); }
        }

        private static readonly PropertyInfo<short> YearProperty =
            RegisterProperty<short>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<short>("Year", "Year"));
        /// <summary>
        /// No business rule covers Year. Instead, Insert passes it to Function.CheckYearRange after
        /// validation and before the command is built.
        /// </summary>
        public short Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); ; }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        /// <summary>
        /// Read-only with no setter. Nothing in this class loads a value into it.
        /// </summary>
        public String OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        public String DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
            set { SetProperty(DepartmentDescProperty, value); }
        }
        private static readonly PropertyInfo<string> PriorityDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("PriorityDesc", "Priority Description"));
        public String PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
            set { SetProperty(PriorityDescProperty, value); }
        }
        private static readonly PropertyInfo<string> AssetShopDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
        public String AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
            set { SetProperty(AssetShopDescProperty, value); }
        }
        private static readonly PropertyInfo<string> AvailabilityDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("AvailabilityDesc", "Availability Description"));
        public String AvailabilityDesc
        {
            get { return GetProperty(AvailabilityDescProperty); }
            set { SetProperty(AvailabilityDescProperty, value); }
        }

        // DateTime is saved as UTC date therefore needs to be converted to LocalTime when return asset property
        private static readonly PropertyInfo<DateTime?> StartTimeProperty =
            RegisterProperty<DateTime?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<DateTime?>("StartTime", "Start Time"));
        /// <summary>
        /// Follows the same UTC-in-store, local-on-read pattern as InServiceDate. EndTime below is
        /// handled identically.
        /// </summary>
        public DateTime? StartTime
        {
            get { return Function.ToLocalTime(GetProperty(StartTimeProperty)); }
            set { SetProperty(StartTimeProperty, Function.ToUtc(value)); }
        }

        // DateTime is saved as UTC date therefore needs to be converted to LocalTime when return asset property
        private static readonly PropertyInfo<DateTime?> EndTimeProperty =
            RegisterProperty<DateTime?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<DateTime?>("EndTime", "End Time"));
        public DateTime? EndTime
        {
            get { return Function.ToLocalTime(GetProperty(EndTimeProperty)); }
            set { SetProperty(EndTimeProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// The seven weekday flags and IsExcludeHoliday are nullable, so null (not set) is a state
        /// distinct from false.
        /// </summary>
        private static readonly PropertyInfo<Boolean?> IsAvailableSunProperty =
            RegisterProperty<Boolean?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Boolean?>("IsAvailableSun", "Is Available Sunday"));
        public Boolean? IsAvailableSun
        {
            get { return GetProperty(IsAvailableSunProperty); }
            set { SetProperty(IsAvailableSunProperty, value); ; }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableMonProperty =
            RegisterProperty<Boolean?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Boolean?>("IsAvailableMon", "Is Available Monday"));
        public Boolean? IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
            set { SetProperty(IsAvailableMonProperty, value); ; }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableTueProperty =
            RegisterProperty<Boolean?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Boolean?>("IsAvailableTue", "Is Available Tuesday"));
        public Boolean? IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
            set { SetProperty(IsAvailableTueProperty, value); ; }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableWedProperty =
            RegisterProperty<Boolean?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Boolean?>("IsAvailableWed", "Is Available Wednesday"));
        public Boolean? IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
            set { SetProperty(IsAvailableWedProperty, value); ; }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableThuProperty =
            RegisterProperty<Boolean?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Boolean?>("IsAvailableThu", "Is Available Thursday"));
        public Boolean? IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
            set { SetProperty(IsAvailableThuProperty, value); ; }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableFriProperty =
            RegisterProperty<Boolean?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Boolean?>("IsAvailableFri", "Is Available Friday"));
        public Boolean? IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
            set { SetProperty(IsAvailableFriProperty, value); ; }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableSatProperty =
            RegisterProperty<Boolean?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Boolean?>("IsAvailableSat", "Is Available Saturday"));
        public Boolean? IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
            set { SetProperty(IsAvailableSatProperty, value); ; }
        }

        private static readonly PropertyInfo<Boolean?> IsExcludeHolidayProperty =
            RegisterProperty<Boolean?>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<Boolean?>("IsExcludeHoliday", "Is Exclude Holiday"));
        public Boolean? IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
            set { SetProperty(IsExcludeHolidayProperty, value); ; }
        }

        private static readonly PropertyInfo<string> ClassDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("ClassDesc", "Class Description"));
        public String ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
            set { SetProperty(ClassDescProperty, value); }
        }

        private static readonly PropertyInfo<string> ColorProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("Color", "Color"));
        public String Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        private static readonly PropertyInfo<string> DriveTrainDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("DriveTrainDesc", "Drive Train Description"));
        public String DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
            set { SetProperty(DriveTrainDescProperty, value); }
        }

        private static readonly PropertyInfo<string> MakeProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("Make", "Make"));
        public String Make
        {
            get { return GetProperty(MakeProperty); }
            set { SetProperty(MakeProperty, value); }
        }
        private static readonly PropertyInfo<string> BillCodeProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("BillCode", "Bill Code"));
        public String BillCode
        {
            get { return GetProperty(BillCodeProperty); }
            set { SetProperty(BillCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> ModelProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("Model", "Model"));
        public String Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        private static readonly PropertyInfo<string> MonitorGroupDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("MonitorGroupDesc", "Monitor Group Description"));
        public String MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
            set { SetProperty(MonitorGroupDescProperty, value); }
        }

        private static readonly PropertyInfo<string> SiteDescProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("SiteDesc", "Site Description"));
        public String SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
            set { SetProperty(SiteDescProperty, value); }
        }

        private static readonly PropertyInfo<Boolean> IsTemplateProperty =
            RegisterProperty<bool>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<bool>("IsTemplate", "Is Template"));
        /// <summary>
        /// A plain bool, so it starts as false on a new object rather than null.
        /// </summary>
        public bool IsTemplate
        {
            get { return GetProperty(IsTemplateProperty); }
            set { SetProperty(IsTemplateProperty, value); ; }
        }
        private static readonly PropertyInfo<string> TemplateNameProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("TemplateName", "Template Name"));
        public String TemplateName
        {
            get { return GetProperty(TemplateNameProperty); }
            set { SetProperty(TemplateNameProperty, value); }
        }
        private static readonly PropertyInfo<Boolean> IsIncomingAssetProperty =
            RegisterProperty<bool>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<bool>("IsIncomingAsset", "Is Incoming Asset"));
        public bool IsIncomingAsset
        {
            get { return GetProperty(IsIncomingAssetProperty); }
            set { SetProperty(IsIncomingAssetProperty, value); ; }
        }

        private static readonly PropertyInfo<string> ReplacedAssetNumberProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("ReplacedAssetNumber", "Replaced Asset Number"));
        public string ReplacedAssetNumber
        {
            get { return GetProperty(ReplacedAssetNumberProperty); }
            set { SetProperty(ReplacedAssetNumberProperty, value); }
        }
        private static readonly PropertyInfo<int> StateIDProperty =
            RegisterProperty<int>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<int>("StateID", "State ID"));
        /// <summary>
        /// The int default 0 breaks the MinValue rule of 1, so a state id must be set before Insert
        /// will accept the object.
        /// </summary>
        public int StateID
        {
            get { return GetProperty(StateIDProperty); }
            set { SetProperty(StateIDProperty, value); }
        }
        private static readonly PropertyInfo<string> ZipCodeProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("ZipCode", "Zip Code"));
        /// <summary>
        /// At most 10 characters. Insert sends an empty string as null.
        /// </summary>
        public string ZipCode
        {
            get { return GetProperty(ZipCodeProperty); }
            set { SetProperty(ZipCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> FleetNumberProperty =
            RegisterProperty<string>(typeof(AssetIdentificationFromTemplate), new PropertyInfo<string>("FleetNumber", "Fleet Number"));
        /// <summary>
        /// At most 20 characters. Insert sends an empty string as null.
        /// </summary>
        public String FleetNumber
        {
            get { return GetProperty(FleetNumberProperty); }
            set { SetProperty(FleetNumberProperty, value); }
        }

        #endregion
        #region Class Display

        #region Business Rules

        /// <summary>
        /// Rules registered here apply to every instance of the type. They do not fire on property
        /// sets while DataPortal_Create's suppression is in effect, so in practice they are
        /// evaluated by the explicit CheckRules call in Insert.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Model
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(MakeIDProperty, 1));
            // MinValue rules reject the int default 0, so MakeID and ModelID must both hold a
            // positive id; for example, ModelID 0 breaks the rule and 1 passes.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(ModelIDProperty, 1));
            // Required is the rule that rejects a missing shop. The MaxLength rule that follows
            // only limits length, so the two together demand between 1 and 3 characters.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetShopProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetShopProperty, 3));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ClassProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ClassProperty, 10));
            // MaxLength rules only limit length, so an empty value passes them. Only the fields
            // with a Required rule, AssetShop and Class, must be filled in.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AvailabilityProperty, 4));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetStatusProperty, 1));
            // only if has a value: an empty weight is not range-checked.
            // The limit of 9999999 is the largest seven-digit value; for example 10000000
            // breaks the rule while 9999999 passes.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(GrossVehicleWeightProperty, 9999999));
            // DriveTrain and MonitorGroup share a 4-character limit; a 5-character value such as
            // "ABCDE" breaks either rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(DriveTrainProperty, 4));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(LocationProperty, 6));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MonitorGroupProperty, 4));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(SiteProperty, 10));
            // As with MakeID and ModelID, this MinValue rule turns an unset StateID of 0 into a
            // broken rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(StateIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ZipCodeProperty, 10));
            // FleetNumber allows up to 20 characters, so a 21-character value is rejected when
            // Insert runs CheckRules.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FleetNumberProperty, 20));
        }

        #endregion

        #endregion

        #region Factory Methods
        #region Constructor

        /// <summary>
        /// The data portal can still construct the object through this non-public constructor, and
        /// that is how NewAssetIdentificationFromTemplate obtains its instance.
        /// </summary>
        private AssetIdentificationFromTemplate()
        { /* require use of factory methods */ }

        // RestAPI
        internal AssetIdentificationFromTemplate(NullableDataReader rdr)
        {
            // MarkAsChild means the object is saved through a parent rather than through its own
            // Save call, and MarkOld sets IsNew to false, so the object is treated as an existing
            // row.
            MarkAsChild();
            // MarkExisting
            MarkOld();
            // when mark as old, modified flag is also set to false
        }
        #endregion

        #region Persistence Properties
        /// <summary>
        /// ReadProperty reads the key without an authorization check. The result is 0 until Insert
        /// has loaded the generated AssetID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }
        #endregion

        #region Authorization Rules
        /// <summary>
        /// All four checks return true with no condition, so the guard in the factory never throws
        /// as the code stands.
        /// </summary>
        public static bool CanAddObject()
        { return true; }
        public static bool CanGetObject()
        { return true; }
        public static bool CanDeleteObject()
        { return true; }

        public static bool CanEditObject()
        { return true; }

        #endregion

        #region New AssetIdentificationFromTemplate Factory
        // called by UI
        // if <object>.CanAddObject()
        public static AssetIdentificationFromTemplate NewAssetIdentificationFromTemplate()
        {
            // If the add check ever returned false, this would throw a SecurityException whose
            // message is built from the resource text and the type name.
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetIdentificationFromTemplate"));
            // DataPortal.Create constructs the object through the private constructor and runs
            // DataPortal_Create on it before returning it to the caller.
            return DataPortal.Create<AssetIdentificationFromTemplate>();
        }

        /// <summary>
        /// RunLocal makes CSLA run this create step in the caller's process instead of sending it
        /// to an application server.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Suppression stays on for this instance until Insert turns it off. Until then,
            // setting properties does not evaluate rules, so partly filled objects raise no broken
            // rules.
            BusinessRules.SuppressRuleChecking = true;
            // The creating user is taken from the current principal, so ApplicationContext.User
            // must carry a ZENNOTIAIdentity here or the cast throws.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);
        }
        #endregion

        #region Insert By RestApi

        /// <summary>
        /// The order of steps is validation, the year check, building the parameters, executing the
        /// command, and then loading the returned values. An invalid object throws before any
        /// connection is opened.
        /// </summary>
        internal void Insert()
        {
            // Suppression is lifted first so that the CheckRules call runs every registered rule
            // over the values set since creation.
            BusinessRules.SuppressRuleChecking = false;
            BusinessRules.CheckRules();
            // When any rule is broken, the ValidationException carries the text of the
            // broken-rules collection as its message, and nothing is written.
            if (!IsValid)
                throw new Csla.Rules.ValidationException(BrokenRulesCollection.ToString());

            // The using block disposes the connection manager on every exit path, including
            // exceptions thrown by the year check or by the command.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                // The same call creates both new rows and templates, because TemplateName is sent
                // along with the asset fields.
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetIdentificationInsert"))
                {
                    // The three output parameters carry the new key and the two server-set dates.
                    // They are read only after the command has run.
                    cmd.Parameters.Add(connectionManager.CreateOutParameter("@p_AssetID", DbType.Int32)); //AssetID
                    cmd.Parameters.Add(connectionManager.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(connectionManager.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                    // The modifying user is loaded before the parameter that reads it is added, so
                    // the insert records the current principal as both creator and modifier; the
                    // cast needs a ZENNOTIAIdentity here as well.
                    LoadProperty<Int32>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetComment", ReadProperty(AssetCommentProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetOrganization", ReadProperty(AssetOrganizationProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetDepartment", ReadProperty(AssetDepartmentProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetNumber", ReadProperty(AssetNumberProperty)));
                    // PriorityID, ColorID and GrossVehicleWeight are nullable, and their values go
                    // to the parameters as they are, null included.
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetShop", ReadProperty(AssetShopProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetStatus", ReadProperty(AssetStatusProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_Availability", ReadProperty(AvailabilityProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_Class", ReadProperty(ClassProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_ColorID", ReadProperty(ColorIDProperty)));
                    // An empty DriveTrain is sent as null; for example, "" becomes null, while
                    // "4WD" is sent unchanged. MonitorGroup, Site, ZipCode and FleetNumber are
                    // handled the same way below.
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_DriveTrain", String.IsNullOrEmpty(ReadProperty(DriveTrainProperty)) ? null : ReadProperty(DriveTrainProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_GrossVehicleWeight", ReadProperty(GrossVehicleWeightProperty)));
                    // The raw store is read here, so the parameter gets the UTC value from the
                    // setter's conversion, not the local value that the public getter returns.
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_InServiceDate", ReadProperty(InServiceDateProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_License", ReadProperty(LicenseProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_Location", ReadProperty(LocationProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_ModelID", ReadProperty(ModelIDProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_MonitorGroup", String.IsNullOrEmpty(ReadProperty(MonitorGroupProperty)) ? null : ReadProperty(MonitorGroupProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_SerialNumber", ReadProperty(SerialNumberProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_BodySerialNumber", ReadProperty(BodySerialNumberProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_ChassisSerialNumber", ReadProperty(ChassisSerialNumberProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_Site", String.IsNullOrEmpty(ReadProperty(SiteProperty)) ? null : ReadProperty(SiteProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_Year", ReadProperty(YearProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_TemplateName", ReadProperty(TemplateNameProperty)));
                    // The context value is the identity's Name, read through the base identity
                    // interface, whereas the user id parameters come from the ZENNOTIAIdentity
                    // cast.
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_BillCode", ReadProperty(BillCodeProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_StateID", ReadProperty(StateIDProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_ZipCode", String.IsNullOrEmpty(ReadProperty(ZipCodeProperty)) ? null : ReadProperty(ZipCodeProperty)));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_FleetNumber", String.IsNullOrEmpty(ReadProperty(FleetNumberProperty)) ? null : ReadProperty(FleetNumberProperty)));

                    // The affected-row count from ExecuteNonQuery goes to the shared check,
                    // together with the new-asset message and this object. This happens before any
                    // output parameter is read, so the key is loaded only after that check
                    // returns.
                    Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(true),
                        false,
                        ExceptionResources.AssetIdentificationNew,
                        this);

                    // set back the primary key !
                    LoadProperty(AssetIDProperty, (int)cmd.Parameters["@p_AssetID"].Value);
                    // LoadProperty fills the read-only dates without running rules. The unboxing
                    // casts need the procedure to have set each output, because a DBNull value
                    // cannot be cast to int or DateTime.
                    LoadProperty(CreatedDateProperty, (System.DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }

        #endregion
        #endregion

    }
}
