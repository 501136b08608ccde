/*
 * Holds one read-only asset record that is filled once from a NullableDataReader and then exposed
 * only through get-only properties. The internal constructor runs Fetch, which copies each reader
 * column into a CSLA-registered property with LoadProperty. Fetch then builds the "Ex" display
 * strings from values it has already loaded, so those derived strings always match the same row.
 * Public getters read through GetProperty, and five date getters pass the stored value through
 * Function.ToLocalTime on every read rather than once at load. The static CanGetObject lets
 * callers ask AssetPermission whether the asset-read permission is granted; the class never calls
 * it itself.
 */
using System;
using Csla; //Must import this Namespace to leverage the CSLA Framework features.
using FASTER.Application;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Marks the type serializable so a whole instance, with every loaded value, can be serialized,
    /// as CSLA does when it moves business objects through its data portal.
    /// </summary>
    [Serializable]
    public class IncomingAssetInfo : ReadOnlyBase<IncomingAssetInfo>
    {
        #region List of Business Properties and Methods
        /// <summary>
        /// Each PropertyInfo is registered once, statically, against this type. The first string is
        /// the property name CSLA identifies it by, and the second is a friendly display name. The
        /// values themselves live in the base class's field storage; these static fields are only
        /// the keys that LoadProperty, ReadProperty and GetProperty use to find them.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        private static readonly PropertyInfo<string> AcquisitionNumberProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AcquisitionNumber", "Acquisition Number"));
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        private static readonly PropertyInfo<string> AssetCommentProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetComment", "Asset Comment"));
        /// <summary>
        /// CreatedDate and ModifiedDate are non-nullable, unlike InServiceDate, StartTime and
        /// EndTime further down, which may be empty.
        /// </summary>
        private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(typeof(IncomingAssetInfo), new PropertyInfo<System.DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(IncomingAssetInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetDepartment", "Asset Department"));
        private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(typeof(IncomingAssetInfo), new PropertyInfo<System.DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(IncomingAssetInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// PriorityID is nullable. Whether it has a value, not whether the Priority text is
        /// present, later decides whether PriorityDescEx is filled or left empty.
        /// </summary>
        private static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(typeof(IncomingAssetInfo), new PropertyInfo<int?>("PriorityID", "Priority ID"));
        private static readonly PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetShop", "Asset Shop"));
        private static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetStatus", "Asset Status"));
        private static readonly PropertyInfo<string> AvailabilityProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("Availability", "Availability"));
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("Class", "Class"));
        /// <summary>
        /// ColorID and GrossVehicleWeight are nullable ints, while MakeID and ModelID below are
        /// plain ints and always carry a number.
        /// </summary>
        private static readonly PropertyInfo<int?> ColorIDProperty = RegisterProperty<int?>(typeof(IncomingAssetInfo), new PropertyInfo<int?>("ColorID", "Color ID"));
        private static readonly PropertyInfo<string> DriveTrainProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("DriveTrain", "Drive Train"));
        private static readonly PropertyInfo<int?> GrossVehicleWeightProperty = RegisterProperty<int?>(typeof(IncomingAssetInfo), new PropertyInfo<int?>("GrossVehicleWeight", "Gross Vehicle Weight"));
        private static readonly PropertyInfo<System.DateTime?> InServiceDateProperty = RegisterProperty<System.DateTime?>(typeof(IncomingAssetInfo), new PropertyInfo<System.DateTime?>("InServiceDate", "In Service Date"));
        private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("License", "License"));
        private static readonly PropertyInfo<string> LocationProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("Location", "Location"));
        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(typeof(IncomingAssetInfo), new PropertyInfo<int>("MakeID", "Make ID"));
        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(typeof(IncomingAssetInfo), new PropertyInfo<int>("ModelID", "Model ID"));
        private static readonly PropertyInfo<string> MonitorGroupProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("MonitorGroup", "Monitor Group"));
        private static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("SerialNumber", "Serial Number"));
        private static readonly PropertyInfo<string> BodySerialNumberProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("BodySerialNumber", "Body Serial Number"));
        private static readonly PropertyInfo<string> ChassisSerialNumberProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("ChassisSerialNumber", "Chassis Serial Number"));
        private static readonly PropertyInfo<string> SiteProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("Site", "Site"));
        /// <summary>
        /// Year is a short, so Fetch reads its column with GetInt16 and the column must come back
        /// as a 16-bit integer.
        /// </summary>
        private static readonly PropertyInfo<short> YearProperty = RegisterProperty<short>(typeof(IncomingAssetInfo), new PropertyInfo<short>("Year", "Year"));
        private static readonly PropertyInfo<bool> IsTemplateProperty = RegisterProperty<bool>(typeof(IncomingAssetInfo), new PropertyInfo<bool>("IsTemplate", "Is Template"));
        private static readonly PropertyInfo<string> TemplateNameProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("TemplateName", "Template Name"));
        /// <summary>
        /// IsIncomingAsset and ReplacedAssetNumber are loaded straight from the row; nothing in
        /// this class filters or checks them.
        /// </summary>
        private static readonly PropertyInfo<bool> IsIncomingAssetProperty = RegisterProperty<bool>(typeof(IncomingAssetInfo), new PropertyInfo<bool>("IsIncomingAsset", "Is Incoming Asset"));
        private static readonly PropertyInfo<string> ReplacedAssetNumberProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("ReplacedAssetNumber", "Replaced Asset Number"));
        /// <summary>
        /// The Desc and plain-text properties from here on pair with the code properties above.
        /// Fetch combines them with those codes to build the Ex strings.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        private static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("PriorityDesc", "Priority Description"));
        private static readonly PropertyInfo<string> PriorityProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("Priority", "Priority"));
        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
        private static readonly PropertyInfo<string> AvailabilityDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AvailabilityDesc", "Availability Description"));
        /// <summary>
        /// StartTime and EndTime are nullable and, like the other dates, are converted by
        /// Function.ToLocalTime only when read through their getters.
        /// </summary>
        private static readonly PropertyInfo<System.DateTime?> StartTimeProperty = RegisterProperty<System.DateTime?>(typeof(IncomingAssetInfo), new PropertyInfo<System.DateTime?>("StartTime", "Start Time"));
        private static readonly PropertyInfo<System.DateTime?> EndTimeProperty = RegisterProperty<System.DateTime?>(typeof(IncomingAssetInfo), new PropertyInfo<System.DateTime?>("EndTime", "End Time"));
        /// <summary>
        /// The seven day flags and IsExcludeHoliday are bool?. Each can hold true, false or no
        /// value, so a caller must handle the empty case separately from false.
        /// </summary>
        private static readonly PropertyInfo<bool?> IsAvailableSunProperty = RegisterProperty<bool?>(typeof(IncomingAssetInfo), new PropertyInfo<bool?>("IsAvailableSun", "Is Available Sunday"));
        private static readonly PropertyInfo<bool?> IsAvailableMonProperty = RegisterProperty<bool?>(typeof(IncomingAssetInfo), new PropertyInfo<bool?>("IsAvailableMon", "Is Available Monday"));
        private static readonly PropertyInfo<bool?> IsAvailableTueProperty = RegisterProperty<bool?>(typeof(IncomingAssetInfo), new PropertyInfo<bool?>("IsAvailableTue", "Is Available Tuesday"));
        private static readonly PropertyInfo<bool?> IsAvailableWedProperty = RegisterProperty<bool?>(typeof(IncomingAssetInfo), new PropertyInfo<bool?>("IsAvailableWed", "Is Available Wednesday"));
        private static readonly PropertyInfo<bool?> IsAvailableThuProperty = RegisterProperty<bool?>(typeof(IncomingAssetInfo), new PropertyInfo<bool?>("IsAvailableThu", "Is Available Thursday"));
        private static readonly PropertyInfo<bool?> IsAvailableFriProperty = RegisterProperty<bool?>(typeof(IncomingAssetInfo), new PropertyInfo<bool?>("IsAvailableFri", "Is Available Friday"));
        private static readonly PropertyInfo<bool?> IsAvailableSatProperty = RegisterProperty<bool?>(typeof(IncomingAssetInfo), new PropertyInfo<bool?>("IsAvailableSat", "Is Available Saturday"));
        private static readonly PropertyInfo<bool?> IsExcludeHolidayProperty = RegisterProperty<bool?>(typeof(IncomingAssetInfo), new PropertyInfo<bool?>("IsExcludeHoliday", "Is Exclude Holiday"));
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        private static readonly PropertyInfo<string> ColorProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("Color", "Color"));
        private static readonly PropertyInfo<string> DriveTrainDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("DriveTrainDesc", "Drive Train Description"));
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("Make", "Make"));
        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("Model", "Model"));
        private static readonly PropertyInfo<string> MonitorGroupDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("MonitorGroupDesc", "Monitor Group Description"));
        private static readonly PropertyInfo<string> SiteDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("SiteDesc", "Site Description"));
        private static readonly PropertyInfo<string> AssetStatusDescProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetStatusDesc", "Asset Status Description"));
        /// <summary>
        /// None of the Ex properties from here down has a reader column. Fetch composes each one at
        /// its end as "description [code]" from two properties it has already loaded.
        /// </summary>
        private static readonly PropertyInfo<string> AssetStatusDescExProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetStatusDescEx", "Asset Status Description Extended"));
        private static readonly PropertyInfo<string> OrganizationDescExProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("OrganizationDescEx", "Organization Description Extended"));
        private static readonly PropertyInfo<string> DepartmentDescExProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("DepartmentDescEx", "Department Description Extended"));
        private static readonly PropertyInfo<string> PriorityDescExProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("PriorityDescEx", "Priority Description Extended"));
        private static readonly PropertyInfo<string> AssetShopDescExProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("AssetShopDescEx", "Asset Shop Description Extended"));
        private static readonly PropertyInfo<string> DriveTrainDescExProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("DriveTrainDescEx", "Drive Train Description Extended"));
        private static readonly PropertyInfo<string> ClassDescExProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("ClassDescExProperty", "Class Description Extended"));
        private static readonly PropertyInfo<string> MonitorGroupDescExProperty = RegisterProperty<string>(typeof(IncomingAssetInfo), new PropertyInfo<string>("MonitorGroupDescEx", "Monitor Group Description Extended"));

        /// <summary>
        /// Static, so it can be asked before any instance exists. It only reports the result of
        /// AssetPermission.Check for AssetPerm.GetAsset and does not stop construction or Fetch.
        /// </summary>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.GetAsset);
        }

        public int AssetID
        {
            // Every public getter goes through GetProperty, which applies the base class's read
            // authorization for that property. Fetch reads with ReadProperty instead, which skips
            // that check.
            get { return GetProperty(AssetIDProperty); }
        }

        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        public string AcquisitionNumber
        {
            get { return GetProperty(AcquisitionNumberProperty); }
        }

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        public string AssetComment
        {
            get { return GetProperty(AssetCommentProperty); }
        }

        public System.DateTime CreatedDate
        {
            // The stored value stays exactly as the reader returned it, and Function.ToLocalTime
            // is applied on each read. ReadProperty(CreatedDateProperty) inside this class
            // therefore sees the unconverted value, while callers of this getter see the converted
            // one.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
        }

        public System.DateTime ModifiedDate
        {
            // Converted on every read in the same way as CreatedDate; nothing is cached.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public int? PriorityID
        {
            // Null here makes PriorityDescEx an empty string, even when PriorityDesc or Priority
            // text was loaded.
            get { return GetProperty(PriorityIDProperty); }
        }

        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
        }

        public string AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
        }

        public string Availability
        {
            get { return GetProperty(AvailabilityProperty); }
        }

        public string Class
        {
            get { return GetProperty(ClassProperty); }
        }

        public int? ColorID
        {
            get { return GetProperty(ColorIDProperty); }
        }

        public string DriveTrain
        {
            // An empty or missing DriveTrain code also makes DriveTrainDescEx an empty string.
            get { return GetProperty(DriveTrainProperty); }
        }

        public int? GrossVehicleWeight
        {
            get { return GetProperty(GrossVehicleWeightProperty); }
        }

        public System.DateTime? InServiceDate
        {
            // Uses the nullable form of Function.ToLocalTime, so an empty InServiceDate from the
            // reader reaches that helper as a null DateTime?.
            get { return Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
        }

        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        public string Location
        {
            get { return GetProperty(LocationProperty); }
        }

        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
        }

        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
        }

        public string MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
        }

        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
        }

        public string BodySerialNumber
        {
            get { return GetProperty(BodySerialNumberProperty); }
        }

        public string ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
        }

        public string Site
        {
            get { return GetProperty(SiteProperty); }
        }

        public short Year
        {
            // Returns the 16-bit value loaded by GetInt16 without any widening or range check.
            get { return GetProperty(YearProperty); }
        }

        public bool IsTemplate
        {
            // IsTemplate and TemplateName are independent columns; nothing here requires a name
            // when the flag is set, or the reverse.
            get { return GetProperty(IsTemplateProperty); }
        }

        public string TemplateName
        {
            get { return GetProperty(TemplateNameProperty); }
        }

        public bool IsIncomingAsset
        {
            get { return GetProperty(IsIncomingAssetProperty); }
        }

        public string ReplacedAssetNumber
        {
            get { return GetProperty(ReplacedAssetNumberProperty); }
        }

        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
        }

        public string Priority
        {
            get { return GetProperty(PriorityProperty); }
        }

        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
        }

        public string AvailabilityDesc
        {
            get { return GetProperty(AvailabilityDescProperty); }
        }

        public System.DateTime? StartTime
        {
            // StartTime and EndTime are converted separately on each read. Nothing here checks
            // that EndTime falls after StartTime.
            get { return Function.ToLocalTime(GetProperty(StartTimeProperty)); }
        }

        public System.DateTime? EndTime
        {
            get { return Function.ToLocalTime(GetProperty(EndTimeProperty)); }
        }

        public bool? IsAvailableSun
        {
            // The day flags are returned exactly as loaded, including an empty value, with no
            // default applied.
            get { return GetProperty(IsAvailableSunProperty); }
        }

        public bool? IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
        }

        public bool? IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
        }

        public bool? IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
        }

        public bool? IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
        }

        public bool? IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
        }

        public bool? IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
        }

        public bool? IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
        }

        public string ClassDesc
        {
            // ClassDesc is the description half of ClassDescEx; Class supplies the code in
            // brackets.
            get { return GetProperty(ClassDescProperty); }
        }

        public string Color
        {
            get { return GetProperty(ColorProperty); }
        }

        public string DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
        }

        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        public string MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
        }

        public string SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
        }

        public string AssetStatusDesc
        {
            // Loaded from its own column; AssetStatusDescEx below is derived from it together with
            // AssetStatus.
            get { return GetProperty(AssetStatusDescProperty); }
        }

        public string AssetStatusDescEx
        {
            // Built in Fetch, for example from AssetStatusDesc "Active" and AssetStatus "A" as
            // "Active [A]". A missing description still yields " [A]", because string.Format
            // writes a null argument as empty text.
            get { return GetProperty(AssetStatusDescExProperty); }
        }

        public string OrganizationDescEx
        {
            // Combines OrganizationDesc with the AssetOrganization code, for example "Fleet [FL]".
            get { return GetProperty(OrganizationDescExProperty); }
        }

        public string DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
        }

        public string PriorityDescEx
        {
            // Empty when PriorityID has no value; otherwise PriorityDesc and Priority are
            // formatted as "description [code]". With PriorityID set but Priority text missing,
            // the result ends in " []".
            get { return GetProperty(PriorityDescExProperty); }
        }

        public string AssetShopDescEx
        {
            get { return GetProperty(AssetShopDescExProperty); }
        }

        public string DriveTrainDescEx
        {
            // Empty whenever the DriveTrain code is null or empty, so no bare " []" appears for
            // assets without a drive train. Otherwise it is, for example, "Four Wheel [4WD]".
            get { return GetProperty(DriveTrainDescExProperty); }
        }

        public string ClassDescEx
        {
            // Built from ClassDesc and Class in the same "description [code]" shape as the other
            // Ex strings.
            get { return GetProperty(ClassDescExProperty); }
        }

        public string MonitorGroupDescEx
        {
            // Unlike DriveTrainDescEx, this has no empty-code guard. When both MonitorGroup and
            // MonitorGroupDesc are null, the value is " []".
            get { return GetProperty(MonitorGroupDescExProperty); }
        }

        protected override object GetIdValue()
        {
            // Supplies AssetID as the identity value the CSLA base class uses for this object. Two
            // instances loaded from rows with the same AssetID therefore share that identity.
            // ReadProperty is used so that identity does not depend on read authorization.
            return ReadProperty(AssetIDProperty);
        }
        #endregion

        /// <summary>
        /// An instance made this way is never fetched: every property keeps its type default, and
        /// the Ex strings are never composed.
        /// </summary>
        private IncomingAssetInfo()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Internal, so only code in this assembly can build instances, one per reader row. The
        /// reader must already be positioned on the row to copy, because Fetch does not advance it.
        /// </summary>
        internal IncomingAssetInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Copies the current row in two phases. First it loads each column-backed property; then
        /// it derives the Ex strings with ReadProperty. The derived lines must stay after the
        /// columns they read, otherwise they would format default or empty values.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Plain getters such as GetInt32, GetString and GetDateTime are used for columns the
            // property treats as required. The GetNullable variants are used where the property
            // may hold no value. A column named here but missing from the row makes this load
            // fail.
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(AssetOrganizationProperty, dr.GetString("AssetOrganization"));
            // AcquisitionNumber is read with GetNullableString, while AssetNumber below uses
            // GetString. The choice of getter for each column sets how an empty database value
            // arrives in the property.
            LoadProperty(AcquisitionNumberProperty, dr.GetNullableString("AcquisitionNumber"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            LoadProperty(AssetCommentProperty, dr.GetNullableString("AssetComment"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(AssetDepartmentProperty, dr.GetString("AssetDepartment"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // Read as int? so an empty column leaves PriorityID without a value, which the
            // PriorityDescEx line at the end of Fetch tests.
            LoadProperty(PriorityIDProperty, dr.GetNullableInt32("PriorityID"));
            LoadProperty(AssetShopProperty, dr.GetString("AssetShop"));
            LoadProperty(AssetStatusProperty, dr.GetString("AssetStatus"));
            LoadProperty(AvailabilityProperty, dr.GetString("Availability"));
            LoadProperty(ClassProperty, dr.GetString("Class"));
            LoadProperty(ColorIDProperty, dr.GetNullableInt32("ColorID"));
            LoadProperty(DriveTrainProperty, dr.GetNullableString("DriveTrain"));
            LoadProperty(GrossVehicleWeightProperty, dr.GetNullableInt32("GrossVehicleWeight"));
            // Loaded unconverted; the InServiceDate getter applies Function.ToLocalTime on each
            // read.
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
            // Year must be read with GetInt16 to match the short property type; a wider integer
            // getter would not match the registered type.
            LoadProperty(YearProperty, dr.GetInt16("Year"));
            LoadProperty(IsTemplateProperty, dr.GetBoolean("IsTemplate"));
            LoadProperty(TemplateNameProperty, dr.GetNullableString("TemplateName"));
            // Both booleans here use the plain GetBoolean, unlike the availability flags below,
            // which may be empty.
            LoadProperty(IsIncomingAssetProperty, dr.GetBoolean("IsIncomingAsset"));
            LoadProperty(ReplacedAssetNumberProperty, dr.GetNullableString("ReplacedAssetNumber"));
            LoadProperty(OrganizationDescProperty, dr.GetNullableString("OrganizationDesc"));
            LoadProperty(DepartmentDescProperty, dr.GetNullableString("DepartmentDesc"));
            LoadProperty(PriorityDescProperty, dr.GetNullableString("PriorityDesc"));
            LoadProperty(PriorityProperty, dr.GetNullableString("Priority"));
            LoadProperty(AssetShopDescProperty, dr.GetNullableString("AssetShopDesc"));
            LoadProperty(AvailabilityDescProperty, dr.GetNullableString("AvailabilityDesc"));
            // The stored times stay as the reader returns them; conversion happens only in the
            // getters.
            LoadProperty(StartTimeProperty, dr.GetNullableDateTime("StartTime"));
            LoadProperty(EndTimeProperty, dr.GetNullableDateTime("EndTime"));
            // Each weekday flag is read with GetNullableBoolean, so a missing value stays empty
            // rather than becoming false.
            LoadProperty(IsAvailableSunProperty, dr.GetNullableBoolean("IsAvailableSun"));
            LoadProperty(IsAvailableMonProperty, dr.GetNullableBoolean("IsAvailableMon"));
            LoadProperty(IsAvailableTueProperty, dr.GetNullableBoolean("IsAvailableTue"));
            LoadProperty(IsAvailableWedProperty, dr.GetNullableBoolean("IsAvailableWed"));
            LoadProperty(IsAvailableThuProperty, dr.GetNullableBoolean("IsAvailableThu"));
            LoadProperty(IsAvailableFriProperty, dr.GetNullableBoolean("IsAvailableFri"));
            LoadProperty(IsAvailableSatProperty, dr.GetNullableBoolean("IsAvailableSat"));
            LoadProperty(IsExcludeHolidayProperty, dr.GetNullableBoolean("IsExcludeHoliday"));
            // The description columns from here on are all read as nullable strings, so any of
            // them can be null when the Ex lines below format them.
            LoadProperty(ClassDescProperty, dr.GetNullableString("ClassDesc"));
            LoadProperty(ColorProperty, dr.GetNullableString("Color"));
            LoadProperty(DriveTrainDescProperty, dr.GetNullableString("DriveTrainDesc"));
            LoadProperty(MakeProperty, dr.GetNullableString("Make"));
            LoadProperty(ModelProperty, dr.GetNullableString("Model"));
            LoadProperty(MonitorGroupDescProperty, dr.GetNullableString("MonitorGroupDesc"));
            LoadProperty(SiteDescProperty, dr.GetNullableString("SiteDesc"));
            // This is the last column read. Every line after it derives a value from properties
            // already loaded, and no further reader access occurs.
            LoadProperty(AssetStatusDescProperty, dr.GetNullableString("AssetStatusDesc"));
            // Formats status description and code, for example "Active" and "A" giving "Active
            // [A]". ReadProperty returns the stored values directly, without the getter's
            // authorization step.
            LoadProperty(AssetStatusDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetStatusDescProperty), ReadProperty(AssetStatusProperty)));
            // Pairs OrganizationDesc with the AssetOrganization code. A null description still
            // leaves the bracketed code, for example " [FL]".
            LoadProperty(OrganizationDescExProperty, string.Format("{0} [{1}]", ReadProperty(OrganizationDescProperty), ReadProperty(AssetOrganizationProperty)));
            // Guards on the DriveTrain code alone. A null or empty code gives string.Empty; a code
            // of "4WD" with description "Four Wheel" gives "Four Wheel [4WD]".
            LoadProperty(DriveTrainDescExProperty, string.IsNullOrEmpty(ReadProperty(DriveTrainProperty)) ? string.Empty : string.Format("{0} [{1}]", ReadProperty(DriveTrainDescProperty), ReadProperty(DriveTrainProperty)));
            // Not guarded, so with both MonitorGroup values null the result is " []", and with
            // only a code "M1" it is " [M1]".
            LoadProperty(MonitorGroupDescExProperty, string.Format("{0} [{1}]", ReadProperty(MonitorGroupDescProperty), ReadProperty(MonitorGroupProperty)));
            // Shop description and shop code, for example "Main Shop [MS]".
            LoadProperty(AssetShopDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetShopDescProperty), ReadProperty(AssetShopProperty)));
            // Class description and class code in the same "description [code]" form.
            LoadProperty(ClassDescExProperty, string.Format("{0} [{1}]", ReadProperty(ClassDescProperty), ReadProperty(ClassProperty)));
            // Tests PriorityID rather than the Priority text. A null PriorityID gives
            // string.Empty. PriorityID 3 with PriorityDesc "High" and Priority "H" gives "High
            // [H]".
            LoadProperty(PriorityDescExProperty, !ReadProperty(PriorityIDProperty).HasValue ? string.Empty : string.Format("{0} [{1}]", ReadProperty(PriorityDescProperty), ReadProperty(PriorityProperty)));
            // Department description with the AssetDepartment code. This is the final derived
            // value, and Fetch changes nothing after it.
            LoadProperty(DepartmentDescExProperty, string.Format("{0} [{1}]", ReadProperty(DepartmentDescProperty), ReadProperty(AssetDepartmentProperty)));
        }
    }
}
