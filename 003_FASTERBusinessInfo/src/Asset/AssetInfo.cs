/*
 * Holds a read-only record of one asset, and the display strings built from it, loaded from the
 * faster.AssetGet stored procedure through the Csla data portal or from a reader passed to one of
 * the internal constructors. The static Get overloads choose a DataPortal_Fetch overload by
 * argument type: a license string, an asset ID, or a private Criteria for asset number and
 * organization. Each DataPortal_Fetch reads only the first row and hands it to Fetch, which stacks
 * FetchForAssetIDAndNumber, then FetchWebService, then its own columns, and last builds the
 * bracketed "description [code]" strings from values already loaded. Serial-number and VIN lookups
 * go through list classes and turn zero or several matches into a DataPortalException. Nested
 * command classes return a book value, an organization code and an asset status check as single
 * results.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Security;
using System.Linq;

namespace FASTER.BusinessInfo.Asset
{
   /// <summary>
   /// Represents the read only asset information.
   /// </summary>
   [Serializable()]
    public class AssetInfo : ReadOnlyBase<AssetInfo>
    {
        #region Business Methods

        #region Properties

        /// <summary>
        /// Every property here pairs a static PropertyInfo, registered once for the type with a
        /// field name and a friendly display name, with a getter that reads the value Csla keeps
        /// for this instance. Values go in only through LoadProperty in the fetch methods below. A
        /// property whose column is not read on the path used to build the object has nothing
        /// loaded.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(typeof(AssetInfo), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets the asset ID.
        /// </summary>
        /// <value>The asset ID.</value>
        public Int32 AssetID
        {
            // AssetID is also the object's identity, because GetIdValue returns it. Fetch passes
            // it to AssetUsageInfoList.GetInfoList when a usage filter is supplied, so the usage
            // list always belongs to the row just read.
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// AssetComment is loaded in FetchWebService, so it is present on the web-service and full
        /// Fetch paths but not after FetchForAssetIDAndNumber or FetchForYearMakeModel alone.
        /// </summary>
        private static readonly PropertyInfo<String> AssetCommentProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("AssetComment", "Asset Comment"));
        /// <summary>
        /// Gets the asset comment.
        /// </summary>
        /// <value>The asset comment.</value>
        public String AssetComment
        {
            get { return GetProperty(AssetCommentProperty); }
        }

        /// <summary>
        /// AssetOrganization is the organization code read with the asset. OrganizationDescEx puts
        /// this value, not the separate Organization property, in brackets after OrganizationDesc.
        /// </summary>
        private static readonly PropertyInfo<String> AssetOrganizationProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("AssetOrganization", "Asset Organization"));
        /// <summary>
        /// Gets the asset organization.
        /// </summary>
        /// <value>The asset organization.</value>
        public String AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Gets the created date.
        /// </summary>
        /// <value>The created date.</value>
        public DateTime CreatedDate
        {
            // The getter passes the stored value through Function.ToLocalTime on every read, so
            // what callers see can differ from the raw column value given to LoadProperty. Keep
            // that in mind when comparing this value with database dates. ModifiedDate,
            // InServiceDate, StartTime and EndTime follow the same pattern.
            get { return Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// CreatedUserID and ModifiedUserID are read only by the full Fetch, with GetInt32, so the
        /// reader's row must carry both columns whenever Fetch runs.
        /// </summary>
        private static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(typeof(AssetInfo), new PropertyInfo<Int32>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Gets the created user ID.
        /// </summary>
        /// <value>The created user ID.</value>
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// AssetDepartment feeds DepartmentDescEx with the code first and the description in
        /// brackets. For example, department "D10" with description "Fleet Ops" gives "D10 [Fleet
        /// Ops]", the reverse of the description-first order used by most other Ex values.
        /// </summary>
        private static readonly PropertyInfo<String> AssetDepartmentProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("AssetDepartment", "Asset Department"));
        /// <summary>
        /// Gets the asset department.
        /// </summary>
        /// <value>The asset department.</value>
        public String AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Gets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(typeof(AssetInfo), new PropertyInfo<Int32>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Gets the modified user ID.
        /// </summary>
        /// <value>The modified user ID.</value>
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// AssetNumber is loaded by FetchForAssetIDAndNumber together with AssetID. Every reader
        /// path except FetchForYearMakeModel therefore fills it.
        /// </summary>
        private static readonly PropertyInfo<String> AssetNumberProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("AssetNumber", "Asset Number"));
        /// <summary>
        /// Gets the asset number.
        /// </summary>
        /// <value>The asset number.</value>
        public String AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// The friendly name registered here is just "ID". Whether PriorityID has a value decides
        /// PriorityDescEx: when it is null, Fetch stores an empty string there instead of a
        /// bracketed text.
        /// </summary>
        private static readonly PropertyInfo<Int32?> PriorityIDProperty = RegisterProperty<Int32?>(typeof(AssetInfo), new PropertyInfo<Int32?>("PriorityID", "ID"));
        /// <summary>
        /// Gets the priority ID.
        /// </summary>
        /// <value>The priority ID.</value>
        public Int32? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
        }

        /// <summary>
        /// AssetShop goes into the brackets of AssetShopDescEx with no empty check. An asset with
        /// no shop code still gets a string ending in " []".
        /// </summary>
        private static readonly PropertyInfo<String> AssetShopProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("AssetShop", "Asset Shop"));

        /// <summary>
        /// Gets the asset shop.
        /// </summary>
        /// <value>The asset shop.</value>
        public String AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
        }

        /// <summary>
        /// GetAsset compares this text with the ToString() names of AssetStatus.Closed and
        /// AssetStatus.Disposed using !=, which is an exact, case-sensitive match. A stored status
        /// only counts as closed or disposed when it spells the enum member name exactly.
        /// </summary>
        private static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("AssetStatus", "Asset Status"));
        /// <summary>
        /// Gets the asset status.
        /// </summary>
        /// <value>The asset status.</value>
        public string AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
        }

        /// <summary>
        /// AssetStatusDesc is read with GetString in Fetch and paired with AssetStatus in
        /// AssetStatusDescEx.
        /// </summary>
        private static readonly PropertyInfo<String> AssetStatusDescProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("AssetStatusDesc", "Asset Status Description"));
        /// <summary>
        /// Gets the asset status description.
        /// </summary>
        /// <value>The asset status description.</value>
        public String AssetStatusDesc
        {
            get { return GetProperty(AssetStatusDescProperty); }
        }

        /// <summary>
        /// Availability and AvailabilityDesc are read only in the full Fetch, not on the
        /// web-service path.
        /// </summary>
        private static readonly PropertyInfo<String> AvailabilityProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("Availability", "Availability"));
        /// <summary>
        /// Gets the availability.
        /// </summary>
        /// <value>The availability.</value>
        public String Availability
        {
            get { return GetProperty(AvailabilityProperty); }
        }

        /// <summary>
        /// Class feeds ClassDescEx with the code first and ClassDesc in brackets. For example, "C1"
        /// and "Sedan" give "C1 [Sedan]".
        /// </summary>
        private static readonly PropertyInfo<String> ClassProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("Class", "Class"));
        /// <summary>
        /// Gets the class.
        /// </summary>
        /// <value>The class.</value>
        public String Class
        {
            get { return GetProperty(ClassProperty); }
        }

        /// <summary>
        /// ColorID is read only by the full Fetch. The Color text, by contrast, is already set by
        /// FetchWebService.
        /// </summary>
        private static readonly PropertyInfo<Int32?> ColorIDProperty = RegisterProperty<Int32?>(typeof(AssetInfo), new PropertyInfo<Int32?>("ColorID", "Color ID"));
        /// <summary>
        /// Gets the color ID.
        /// </summary>
        /// <value>The color ID.</value>
        public Int32? ColorID
        {
            get { return GetProperty(ColorIDProperty); }
        }

        /// <summary>
        /// DriveTrain decides whether DriveTrainDescEx is built at all: a null or empty code leaves
        /// DriveTrainDescEx empty.
        /// </summary>
        private static readonly PropertyInfo<String> DriveTrainProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("DriveTrain", "Drive Train"));
        /// <summary>
        /// Gets the drive train.
        /// </summary>
        /// <value>The drive train.</value>
        public String DriveTrain
        {
            get { return GetProperty(DriveTrainProperty); }
        }

        /// <summary>
        /// GrossVehicleWeight is nullable and read with GetNullableInt32, so a missing weight stays
        /// null rather than becoming 0.
        /// </summary>
        private static readonly PropertyInfo<Int32?> GrossVehicleWeightProperty = RegisterProperty<Int32?>(typeof(AssetInfo), new PropertyInfo<Int32?>("GrossVehicleWeight", "Gross Vehicle Weight"));
        /// <summary>
        /// Gets the gross vehicle weight.
        /// </summary>
        /// <value>The gross vehicle weight.</value>
        public Int32? GrossVehicleWeight
        {
            get { return GetProperty(GrossVehicleWeightProperty); }
        }

        /// <summary>
        /// InServiceDate is nullable and passed through Function.ToLocalTime on read, like the
        /// other date properties.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(typeof(AssetInfo), new PropertyInfo<DateTime?>("InServiceDate", "In Service Date"));
        /// <summary>
        /// Gets the in service date.
        /// </summary>
        /// <value>The in service date.</value>
        public DateTime? InServiceDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
        }

        private static readonly PropertyInfo<String> LicenseProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("License", "License"));
        /// <summary>
        /// Gets the license.
        /// </summary>
        /// <value>The license.</value>
        public String License
        {
            get { return GetProperty(LicenseProperty); }
        }

        private static readonly PropertyInfo<String> LocationProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("Location", "Location"));
        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <value>The location.</value>
        public String Location
        {
            get { return GetProperty(LocationProperty); }
        }

        /// <summary>
        /// MakeID and ModelID are read with GetInt32 in both Fetch and FetchForYearMakeModel. The
        /// reader used with either method must carry non-null values for them.
        /// </summary>
        private static readonly PropertyInfo<Int32> MakeIDProperty = RegisterProperty<Int32>(typeof(AssetInfo), new PropertyInfo<Int32>("MakeID", "Make ID"));
        /// <summary>
        /// Gets the brand ID.
        /// </summary>
        /// <value>The brand ID.</value>
        public Int32 MakeID
        {
            get { return GetProperty(MakeIDProperty); }
        }

        private static readonly PropertyInfo<Int32> ModelIDProperty = RegisterProperty<Int32>(typeof(AssetInfo), new PropertyInfo<Int32>("ModelID", "Model ID"));
        /// <summary>
        /// Gets the model ID.
        /// </summary>
        /// <value>The model ID.</value>
        public Int32 ModelID
        {
            get { return GetProperty(ModelIDProperty); }
        }

        /// <summary>
        /// MonitorGroup decides whether MonitorGroupDescEx is built: a null or empty code leaves it
        /// empty.
        /// </summary>
        private static readonly PropertyInfo<String> MonitorGroupProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("MonitorGroup", "Monitor Group"));
        /// <summary>
        /// Gets the monitor group.
        /// </summary>
        /// <value>The monitor group.</value>
        public String MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
        }

        /// <summary>
        /// SerialNumber is the field the serial-number lookups in GetAsset and GetAllAsset search
        /// on through AssetInfoList.GetInfoListBySerialNumber.
        /// </summary>
        private static readonly PropertyInfo<String> SerialNumberProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("SerialNumber", "Serial Number"));
        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public String SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
        }

        private static readonly PropertyInfo<String> BodySerialNumberProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("BodySerialNumber", "Body Serial Number"));
        /// <summary>
        /// Gets the body serial number.
        /// </summary>
        /// <value>The body serial number.</value>
        public String BodySerialNumber
        {
            get { return GetProperty(BodySerialNumberProperty); }
        }

        private static readonly PropertyInfo<String> ChassisSerialNumberProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("ChassisSerialNumber", "Chassis Serial Number"));
        /// <summary>
        /// Gets the chassis serial number.
        /// </summary>
        /// <value>The chassis serial number.</value>
        public String ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
        }

        /// <summary>
        /// Site is read with GetNullableString. SiteDescEx depends on it being non-empty.
        /// </summary>
        private static readonly PropertyInfo<String> SiteProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("Site", "Site"));
        /// <summary>
        /// Gets the site.
        /// </summary>
        /// <value>The site.</value>
        public String Site
        {
            get { return GetProperty(SiteProperty); }
        }

        /// <summary>
        /// This field is registered by lambda, so its name comes from the SiteDescEx property
        /// itself. The value is computed in Fetch and not read from a column. For example, Site
        /// "N1" with SiteDesc "North Yard" gives "North Yard [N1]", and an empty Site gives an
        /// empty string.
        /// </summary>
        private static readonly PropertyInfo<String> SiteDescExProperty = RegisterProperty<String>(c => c.SiteDescEx);
        /// <summary>
        /// Gets the site description extended.
        /// </summary>
        /// <value>The site description extended.</value>
        public String SiteDescEx
        {
            get { return GetProperty(SiteDescExProperty); }
        }

        /// <summary>
        /// Year is a 16-bit integer read with GetInt16 on both the web-service and year/make/model
        /// paths.
        /// </summary>
        private static readonly PropertyInfo<Int16> YearProperty = RegisterProperty<Int16>(typeof(AssetInfo), new PropertyInfo<Int16>("Year", "Year"));
        /// <summary>
        /// Gets the year.
        /// </summary>
        /// <value>The year.</value>
        public Int16 Year
        {
            get { return GetProperty(YearProperty); }
        }

        /// <summary>
        /// Organization and OrganizationDesc come from their own columns, separate from
        /// AssetOrganization. Only the full Fetch loads them.
        /// </summary>
        private static readonly PropertyInfo<String> OrganizationProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("Organization", "Organization"));
        /// <summary>
        /// Gets the organization.
        /// </summary>
        /// <value>The organization.</value>
        public String Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        private static readonly PropertyInfo<String> OrganizationDescProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("OrganizationDesc", "Organization Description"));
        /// <summary>
        /// Gets the organization description.
        /// </summary>
        /// <value>The organization description.</value>
        public String OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        private static readonly PropertyInfo<String> DepartmentDescProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("DepartmentDesc", "Department Description"));
        /// <summary>
        /// Gets the department description.
        /// </summary>
        /// <value>The department description.</value>
        public String DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        private static readonly PropertyInfo<String> PriorityDescProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("PriorityDesc", "Priority Description"));
        /// <summary>
        /// Gets the priority description.
        /// </summary>
        /// <value>The priority description.</value>
        public String PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
        }

        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
        /// <summary>
        /// Gets the asset shop description.
        /// </summary>
        /// <value>The asset shop description.</value>
        public String AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
        }

        private static readonly PropertyInfo<String> AvailabilityDescProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("AvailabilityDesc", "Availability Description"));
        /// <summary>
        /// Gets the availability description.
        /// </summary>
        /// <value>The availability description.</value>
        public String AvailabilityDesc
        {
            get { return GetProperty(AvailabilityDescProperty); }
        }

        /// <summary>
        /// The field is public, unlike most PropertyInfo fields here, so outside code can refer to
        /// it. Because it is registered by lambda, its name comes from the IsAllHours property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsAllHoursProperty = RegisterProperty<bool>(c => c.IsAllHours);
        public bool IsAllHours
        {
            get { return GetProperty(IsAllHoursProperty); }
            // The private setter goes through LoadProperty, the Csla call used to put values into
            // a read-only object. Fetch assigns it last, from the IsAllHours column with
            // GetBoolean.
            private set { LoadProperty(IsAllHoursProperty, value); }
        }

        
        /// <summary>
        /// StartTime and EndTime are nullable, read with GetNullableDateTime in the full Fetch, and
        /// passed through Function.ToLocalTime when read.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> StartTimeProperty = RegisterProperty<DateTime?>(typeof(AssetInfo), new PropertyInfo<DateTime?>("StartTime", "Start Time"));
        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime? StartTime
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty(StartTimeProperty)); }
        }

        private static readonly PropertyInfo<DateTime?> EndTimeProperty = RegisterProperty<DateTime?>(typeof(AssetInfo), new PropertyInfo<DateTime?>("EndTime", "End Time"));
        /// <summary>
        /// Gets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime? EndTime
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty(EndTimeProperty)); }
        }

        /// <summary>
        /// The seven day flags and IsExcludeHoliday are read with GetNullableBoolean. A null column
        /// stays null and is distinct from false.
        /// </summary>
        private static readonly PropertyInfo<Boolean?> IsAvailableSunProperty = RegisterProperty<Boolean?>(typeof(AssetInfo), new PropertyInfo<Boolean?>("IsAvailableSun", "Is Available Sunday"));
        /// <summary>
        /// Gets IsAvailableSun property
        /// </summary>
        /// <value>indicates Sunday is if asset is available for the schedule</value>
        public Boolean? IsAvailableSun
        {
            get { return GetProperty(IsAvailableSunProperty); }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableMonProperty = RegisterProperty<Boolean?>(typeof(AssetInfo), new PropertyInfo<Boolean?>("IsAvailableMon", "Is Available Monday"));
        /// <summary>
        /// Gets IsAvailableMon property
        /// </summary>
        /// <value>indicates Monday is if asset is available for the schedule</value>
        public Boolean? IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableTueProperty = RegisterProperty<Boolean?>(typeof(AssetInfo), new PropertyInfo<Boolean?>("IsAvailableTue", "Is Available Tuesday"));
        /// <summary>
        /// Gets IsAvailableTue property
        /// </summary>
        /// <value>indicates Tuesday is if asset is available for the schedule</value>
        public Boolean? IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableWedProperty = RegisterProperty<Boolean?>(typeof(AssetInfo), new PropertyInfo<Boolean?>("IsAvailableWed", "Is Available Wednesday"));
        /// <summary>
        /// Gets IsAvailableWed property
        /// </summary>
        /// <value>indicates Wednesday is if asset is available for the schedule</value>
        public Boolean? IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableThuProperty = RegisterProperty<Boolean?>(typeof(AssetInfo), new PropertyInfo<Boolean?>("IsAvailableThu", "Is Available Thursday"));
        /// <summary>
        /// Gets IsAvailableThu property
        /// </summary>
        /// <value>indicates Thursday is if asset is available for the schedule</value>
        public Boolean? IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableFriProperty = RegisterProperty<Boolean?>(typeof(AssetInfo), new PropertyInfo<Boolean?>("IsAvailableFri", "Is Available Friday"));
        /// <summary>
        /// Gets IsAvailableFri property
        /// </summary>
        /// <value>indicates Friday is if asset is available for the schedule</value>
        public Boolean? IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
        }

        private static readonly PropertyInfo<Boolean?> IsAvailableSatProperty = RegisterProperty<Boolean?>(typeof(AssetInfo), new PropertyInfo<Boolean?>("IsAvailableSat", "Is Available Saturday"));
        /// <summary>
        /// Gets IsAvailableSat property
        /// </summary>
        /// <value>indicates Saturday is if asset is available for the schedule</value>
        public Boolean? IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
        }

        private static readonly PropertyInfo<Boolean?> IsExcludeHolidayProperty = RegisterProperty<Boolean?>(typeof(AssetInfo), new PropertyInfo<Boolean?>("IsExcludeHoliday", "Is Exclude Holiday"));
        /// <summary>
        /// Gets IsExcludeHoliday property
        /// </summary>
        /// <value>indicates whether holiday is if asset is available for the schedule</value>
        public Boolean? IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
        }

        /// <summary>
        /// ClassDesc is read only by the full Fetch. ClassDescEx reads it back for the bracketed
        /// part.
        /// </summary>
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        /// <summary>
        /// Gets the class description.
        /// </summary>
        /// <value>The class description.</value>
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        /// <summary>
        /// Color holds the color text set by FetchWebService. The numeric ColorID is loaded
        /// separately.
        /// </summary>
        private static readonly PropertyInfo<string> ColorProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("Color", "Color"));
        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <value>The color.</value>
        public String Color
        {
            get { return GetProperty(ColorProperty); }
        }

        private static readonly PropertyInfo<string> DriveTrainDescProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("DriveTrainDesc", "Drive Train Description"));
        /// <summary>
        /// Gets the drive train description.
        /// </summary>
        /// <value>The drive train description.</value>
        public String DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
        }

        /// <summary>
        /// Make and Model are read with GetNullableString in FetchWebService but with GetString in
        /// FetchForYearMakeModel, so the two paths treat a null column differently.
        /// </summary>
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("Make", "Make"));
        /// <summary>
        /// Gets the make.
        /// </summary>
        /// <value>The make.</value>
        public String Make
        {
            get { return GetProperty(MakeProperty); }
        }

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("Model", "Model"));
        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        public String Model
        {
            get { return GetProperty(ModelProperty); }
        }

        private static readonly PropertyInfo<string> MonitorGroupDescProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("MonitorGroupDesc", "Monitor Group Description"));
        /// <summary>
        /// Gets the monitor group description.
        /// </summary>
        /// <value>The monitor group description.</value>
        public String MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
        }

        private static readonly PropertyInfo<string> SiteDescProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("SiteDesc", "Site Description"));
        /// <summary>
        /// Gets the site description.
        /// </summary>
        /// <value>The site description.</value>
        public String SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
        }

        /// <summary>
        /// Fetch always builds this value, with no empty check. For example, description "Active"
        /// with status "A" gives "Active [A]", and null for both gives " []", because string.Format
        /// turns null arguments into empty text.
        /// </summary>
        private static readonly PropertyInfo<string> AssetStatusDescExProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("AssetStatusDescEx", "Asset Status Description Extended"));
        /// <summary>
        /// Gets the asset status description extended.
        /// </summary>
        /// <value>The asset status description extended.</value>
        public string AssetStatusDescEx
        {
            get { return GetProperty(AssetStatusDescExProperty); }
        }

        /// <summary>
        /// This value is built as OrganizationDesc followed by AssetOrganization in brackets,
        /// always formatted even when both are empty.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationDescExProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("OrganizationDescEx", "Organization Description Extended"));
        /// <summary>
        /// Gets the asset organization description extended.
        /// </summary>
        /// <value>The asset organization description extended.</value>
        public string OrganizationDescEx
        {
            get { return GetProperty(OrganizationDescExProperty); }
        }

        /// <summary>
        /// This value is built in the reverse order: AssetDepartment first, then DepartmentDesc in
        /// brackets.
        /// </summary>
        private static readonly PropertyInfo<string> DepartmentDescExProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("DepartmentDescEx", "Department Description Extended"));
        /// <summary>
        /// Gets the asset department description extended.
        /// </summary>
        /// <value>The asset department description extended.</value>
        public string DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
        }

        /// <summary>
        /// The bracketed part comes straight from the reader's "Priority" column, which no property
        /// stores. The value is empty whenever PriorityID is null.
        /// </summary>
        private static readonly PropertyInfo<string> PriorityDescExProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("PriorityDescEx", "Priority Description Extended"));
        /// <summary>
        /// Gets the priority description extended.
        /// </summary>
        /// <value>The priority description extended.</value>
        public string PriorityDescEx
        {
            get { return GetProperty(PriorityDescExProperty); }
        }

        /// <summary>
        /// This value is always formatted as AssetShopDesc followed by AssetShop in brackets.
        /// </summary>
        private static readonly PropertyInfo<string> AssetShopDescExProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("AssetShopDescEx", "Asset Shop Description Extended"));
        /// <summary>
        /// Gets the asset shop description extended.
        /// </summary>
        /// <value>The asset shop description extended.</value>
        public string AssetShopDescEx
        {
            get { return GetProperty(AssetShopDescExProperty); }
        }

        /// <summary>
        /// This value is empty when DriveTrain is null or empty; otherwise it reads "DriveTrainDesc
        /// [DriveTrain]".
        /// </summary>
        private static readonly PropertyInfo<string> DriveTrainDescExProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("DriveTrainDescEx", "Drive Train Description Extended"));
        /// <summary>
        /// Gets the drive train description extended.
        /// </summary>
        /// <value>The drive train description extended.</value>
        public string DriveTrainDescEx
        {
            get { return GetProperty(DriveTrainDescExProperty); }
        }

        /// <summary>
        /// This value reads Class first with ClassDesc in brackets, matching the order used by
        /// DepartmentDescEx.
        /// </summary>
        private static readonly PropertyInfo<string> ClassDescExProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("ClassDescEx", "Class Description Extended"));
        /// <summary>
        /// Gets the asset class description extended.
        /// </summary>
        /// <value>The asset class description extended.</value>
        public string ClassDescEx
        {
            get { return GetProperty(ClassDescExProperty); }
        }

        /// <summary>
        /// This value is empty when MonitorGroup is null or empty; otherwise it reads
        /// "MonitorGroupDesc [MonitorGroup]".
        /// </summary>
        private static readonly PropertyInfo<string> MonitorGroupDescExProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("MonitorGroupDescEx", "Monitor Group Description Extended"));
        /// <summary>
        /// Gets the asset monitor group description extended.
        /// </summary>
        /// <value>The asset monitor group description extended.</value>
        public string MonitorGroupDescEx
        {
            get { return GetProperty(MonitorGroupDescExProperty); }
        }

        /// <summary>
        /// BillCodeProperty is public, so other code can refer to the registration. It is loaded
        /// late in Fetch from a nullable column.
        /// </summary>
        public static readonly PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("BillCode", "Billing Code"));
        /// <summary>
        /// Gets the billing code.
        /// </summary>
        /// <value>The billing code.</value>
        public string BillCode
        {
            get { return GetProperty(BillCodeProperty); }
        }
       
        /// <summary>
        /// FuelNumber and FuelCardNumber are read with GetNullableString on the web-service path,
        /// so both may be null.
        /// </summary>
        private static readonly PropertyInfo<string> FuelNumberProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("FuelNumber", "Fuel Number"));
        /// <summary>
        /// Gets the fuel number.
        /// </summary>
        /// <value>The fuel number.</value>
        public string FuelNumber
        {
            get { return GetProperty(FuelNumberProperty); }
        }

        private static readonly PropertyInfo<string> FuelCardNumberProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("FuelCardNumber", "Fuel Card Number"));
        /// <summary>
        /// Gets the fuel card number.
        /// </summary>
        /// <value>The fuel card number.</value>
        public string FuelCardNumber
        {
            get { return GetProperty(FuelCardNumberProperty); }
        }

        /// <summary>
        /// The PropertyInfo is typed Int32 while registered through int. These are the same type.
        /// StateID is read only by the full Fetch, whereas the State text is set by
        /// FetchWebService.
        /// </summary>
        private static readonly PropertyInfo<Int32> StateIDProperty = RegisterProperty<int>(typeof(AssetInfo), new PropertyInfo<int>("StateID", "State ID"));
        /// <summary>
        /// Gets the state ID.
        /// </summary>
        /// <value>The state ID.</value>
        public int StateID
        {
            get { return GetProperty(StateIDProperty); }
        }

        private static readonly PropertyInfo<string> StateProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("State", "State"));
        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        public string State
        {
            get { return GetProperty(StateProperty); }
        }

        private static readonly PropertyInfo<string> ZipCodeProperty = RegisterProperty<string>(typeof(AssetInfo), new PropertyInfo<string>("ZipCode", "Zip Code"));
        /// <summary>
        /// Gets the zip.
        /// </summary>
        /// <value>The zip.</value>
        public string ZipCode
        {
            get { return GetProperty(ZipCodeProperty); }
        }

        /// <summary>
        /// The equivalency class code and description are loaded by FetchWebService. The combined
        /// VehicleEquivalencyClass is then derived from them in Fetch.
        /// </summary>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassCodeProperty = RegisterProperty<String>(c => c.VehicleEquivalencyClassCode);
        /// <summary>
        /// Gets the vehicle equivalency class code.
        /// </summary>
        /// <value>The vehicle equivalency class code.</value>
        public string VehicleEquivalencyClassCode
        {
            get { return GetProperty(VehicleEquivalencyClassCodeProperty); }
        }

        private static readonly PropertyInfo<string> VehicleEquivalencyClassDescProperty = RegisterProperty<String>(c => c.VehicleEquivalencyClassDesc);
        /// <summary>
        /// Gets the vehicle equivalency class description.
        /// </summary>
        /// <value>The vehicle equivalency class description.</value>
        public string VehicleEquivalencyClassDesc
        {
            get { return GetProperty(VehicleEquivalencyClassDescProperty); }
        }

        /// <summary>
        /// This value is empty only when both the code and the description are null or whitespace;
        /// otherwise it reads "Desc [Code]". For example, code "V3" with no description gives "
        /// [V3]".
        /// </summary>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassProperty = RegisterProperty<String>(c => c.VehicleEquivalencyClass);
        /// <summary>
        /// Gets the vehicle equivalency class.
        /// </summary>
        /// <value>The vehicle equivalency class.</value>
        public string VehicleEquivalencyClass
        {
            get { return GetProperty(VehicleEquivalencyClassProperty); }
        }

        /// <summary>
        /// These three registrations are public and use lambdas. They are set through the private
        /// setters below during Fetch rather than by LoadProperty calls with the field.
        /// </summary>
        public static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<String>(c => c.MaintShop);
        public static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<String>(c => c.MaintShopDesc);
        public static readonly PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<String>(c => c.MaintShopDescEx);

        public string MaintShop
        {
           get { return GetProperty(MaintShopProperty); }
           private set { LoadProperty(MaintShopProperty, value); }
        }

        public string MaintShopDesc
        {
           get { return GetProperty(MaintShopDescProperty); }
           private set { LoadProperty(MaintShopDescProperty, value); }
        }

        /// <summary>
        /// When both MaintShop and MaintShopDesc are blank, this holds the fixed text "No
        /// Maintenance Shop" instead of an empty string.
        /// </summary>
        public string MaintShopDescEx
        {
           get { return GetProperty(MaintShopDescExProperty); }
           private set { LoadProperty(MaintShopDescExProperty, value); }
        }

        /// <summary>
        /// FleetNumber is read with GetNullableString in FetchWebService.
        /// </summary>
        private static readonly PropertyInfo<String> FleetNumberProperty = RegisterProperty<String>(typeof(AssetInfo), new PropertyInfo<String>("FleetNumber", "Fleet Number"));
        /// <summary>
        /// Gets the fleet number.
        /// </summary>
        /// <value>The fleet number.</value>
        public String FleetNumber
        {
            get { return GetProperty(FleetNumberProperty); }
        }

        /// <summary>
        /// The usage list is loaded only when Fetch receives a non-empty usage string. That happens
        /// through Get(number, organization, usage) or the constructor taking assetUsage. On every
        /// other path nothing is loaded into this property.
        /// </summary>
        private static readonly PropertyInfo<AssetUsageInfoList> AssetUsageInfoListProperty = RegisterProperty<AssetUsageInfoList>(p => p.AssetUsageInfoList);
        /// <summary>
        /// Gets the asset usage.
        /// </summary>
        /// <value>The indicates the Asset Usage</value>
        public AssetUsageInfoList AssetUsageInfoList
        {
            get
            {
                return GetProperty(AssetUsageInfoListProperty);
            }
        }
        
        #endregion

        #region Factory Methods

        /// <summary>
        /// This non-public parameterless constructor lets the Csla data portal create an empty
        /// instance before it calls the matching DataPortal_Fetch overload.
        /// </summary>
        private AssetInfo()
        { }

        /// <summary>
        /// Loads a DataRow into an AssetInfo object.
        /// </summary>
        /// <param name="dr">The NullableDataReader.</param>
        internal AssetInfo(NullableDataReader dr)
        {
            // The reader must already be positioned on a row, because no Read call happens here.
            // Fetch runs the full load with no usage filter.
            Fetch(dr, null);
        }

        internal AssetInfo(NullableDataReader dr, string assetUsage)
        {
            // This constructor does the same full load as the one above, and also loads
            // AssetUsageInfoList when assetUsage is non-empty.
            Fetch(dr, assetUsage);
        }

        internal AssetInfo(NullableDataReader dr, bool isWebService, bool isYearMakeModel)
        {
            // isWebService takes precedence. If both flags are true, only the web-service columns
            // are loaded, and isYearMakeModel is ignored.
            if (isWebService)
            {
                FetchWebService(dr);
            }
            else if (isYearMakeModel)
            {
                FetchForYearMakeModel(dr);
            }
            else
            {
                // With both flags false, only AssetID and AssetNumber are loaded, which suits
                // readers that return just those two columns.
                FetchForAssetIDAndNumber(dr);
            }
        }

        

        #endregion
        #region Implementation of Csla.Core.BusinessBase abstract members that need to be overridden

        /// <summary>
        /// Used to get a unique identifier for the object.
        /// </summary>
        protected override object GetIdValue()
        {
            // ReadProperty reads the stored value directly rather than through GetProperty, so the
            // identity Csla uses for this object is the raw AssetID.
            return ReadProperty(AssetIDProperty);
        }

        #endregion
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can get the specified object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // This method always returns true, so the SecurityException branches in the Get
            // overloads are not reached with this body.
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Gets the asset.
        /// </summary>
        /// <param name="assetVin">The asset vin.</param>
        public static AssetInfo GetAsset(string assetVin)
        {
            
            // The lookup goes through the list class rather than DataPortal_Fetch, so it can see
            // every asset that shares the serial number before picking one.
            AssetInfoList assetList = AssetInfoList.GetInfoListBySerialNumber(assetVin);

            if (assetList != null && assetList.Count > 0)
            {
               
                // Assets whose status is Closed or Disposed are dropped. For example, three
                // matches with statuses Closed, Disposed and Active leave one asset, and that
                // asset is returned.
                var qualifiedAssets = assetList.Where(asset => asset.AssetStatus != Application.Common.AssetStatus.Closed.ToString() && asset.AssetStatus != Application.Common.AssetStatus.Disposed.ToString()).ToList();
                if (qualifiedAssets != null && qualifiedAssets.Count > 0)
                {
                    // Two or more open assets with the same serial number are rejected rather than
                    // picking one arbitrarily.
                    if (qualifiedAssets.Count > 1)
                        throw new DataPortalException(StringResources.MultipleAssetsForSameSerialNumber, new Exception(StringResources.MultipleAssetsForSameSerialNumber));

                    return qualifiedAssets[0];
                    
                }

                // This exception is reached when matches exist but every one of them is Closed or
                // Disposed.
                throw new DataPortalException(StringResources.AssetClosedOrDisposed, new Exception(StringResources.AssetClosedOrDisposed));
                
            }

            // This exception is reached when the list is null or empty, meaning no asset has this
            // serial number at all.
            throw new DataPortalException(StringResources.SerialNumberDoesNotExist, new Exception(StringResources.SerialNumberDoesNotExist));
        }

        /// <summary>
        /// Gets all asset.
        /// </summary>
        /// <param name="assetVin">The asset vin.</param>
        /// <exception cref="DataPortalException"></exception>
        public static AssetInfo GetAllAsset(string assetVin)
        {
            // Unlike GetAsset, this applies no status filter. A single closed or disposed asset is
            // returned, while a closed and an open asset sharing the serial still count as two and
            // throw.
            AssetInfoList assetList = AssetInfoList.GetInfoListBySerialNumber(assetVin);
            if (assetList != null && assetList.Count > 0)
            {
                if (assetList.Count > 1)
                    throw new DataPortalException(StringResources.MultipleAssetsForSameSerialNumber, new Exception(StringResources.MultipleAssetsForSameSerialNumber));

                // Exactly one item remains at this point, so FirstOrDefault returns that item.
                return assetList.FirstOrDefault();
            }

            // This path uses the VIN-specific resource message rather than the
            // SerialNumberDoesNotExist message that GetAsset uses.
            throw new DataPortalException(StringResources.VinSerialNumberDoesNotExist, new Exception(StringResources.VinSerialNumberDoesNotExist));
        }

        /// <summary>
        /// Gets the asset.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        public static AssetInfo Get(int assetID)
        {
            // This check always passes because CanGetObject returns true. The format argument
            // "Asset" fills the object name in the resource message.
            if (!AssetInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset"));

            // The int argument makes the data portal call DataPortal_Fetch(int), which sends
            // @p_AssetID.
            return DataPortal.Fetch<AssetInfo>(assetID);
        }

        /// <summary>
        /// Gets the asset.
        /// </summary>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="assetOrganization">The asset organization.</param>
        public static AssetInfo Get(string assetNumber, string assetOrganization)
        {
            if (!AssetInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset"));

            // The unused criteria slots are passed as null. With no usage string, Fetch skips
            // loading AssetUsageInfoList.
            return DataPortal.Fetch<AssetInfo>(new Criteria(assetNumber, assetOrganization, null, null, null));
        }

        /// <summary>
        /// Gets the asset.
        /// </summary>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="assetUsage">The asset usage.</param>
        public static AssetInfo Get(string assetNumber, string assetOrganization, string assetUsage)
        {
            if (!AssetInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset"));

            // The usage string is not sent to the stored procedure. DataPortal_Fetch(Criteria)
            // passes it on to Fetch after the row is read.
            return DataPortal.Fetch<AssetInfo>(new Criteria(assetNumber, assetOrganization, assetUsage, null, null));
        }

        /// <summary>
        /// Gets the asset.
        /// </summary>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="excludeIncomingAsset">boolean value to exclude incoming asset status.</param>
        public static AssetInfo Get(string assetNumber, string assetOrganization, bool? excludeIncomingAsset)
        {
            if (!AssetInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset"));

            // The nullable flag is forwarded as @p_ExcludeIncomingAsset. @p_IsTemplate gets null
            // here.
            return DataPortal.Fetch<AssetInfo>(new Criteria(assetNumber, assetOrganization, null, excludeIncomingAsset, null));
        }

        /// <summary>
        /// Gets the asset.
        /// </summary>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="excludeIncomingAsset">boolean value to exclude incoming asset status.</param>
        public static AssetInfo Get(string assetNumber, string assetOrganization, bool? excludeIncomingAsset, bool? isTemplate)
        {
            if (!AssetInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset"));

            // This is the only overload that fills every Criteria slot except the usage string.
            return DataPortal.Fetch<AssetInfo>(new Criteria(assetNumber, assetOrganization, null, excludeIncomingAsset, isTemplate));
        }

        /// <summary>
        /// Gets the asset by license.
        /// </summary>
        /// <param name="license">The license.</param>
        public static AssetInfo Get(string license)
        {
            // A single string argument selects DataPortal_Fetch(string), so the value is treated
            // as a license. This overload does not call CanGetObject.
            return DataPortal.Fetch<AssetInfo>(license);
        }

        /// <summary>
        /// Gets the asset matching the given VIN / serial criteria for the web API.
        /// </summary>
        /// <param name="criteria">The asset API criteria.</param>
        /// <exception cref="DataPortalException"></exception>
        public static AssetInfo GetAssetByVinSerial(AssetApiCriteria criteria)
        {
            // Matches come from AssetApiInfoList. Each entry may carry an AssetInfo and a
            // HasCUUsage flag, which are filtered below.
            AssetApiInfoList assetApiList = AssetApiInfoList.GetInfoList(criteria);

            if (assetApiList != null && assetApiList.Count > 0)
            {
                // Entries without an AssetInfo are dropped first. If none remain, the serial
                // number is reported as not found.
                var assetsWithInfo = assetApiList.Where(assetAPI => assetAPI.AssetInfo != null).ToList();
                if (assetsWithInfo != null && assetsWithInfo.Count > 0)
                {
                    // An entry with CU usage survives only when IntegrationsPermission.Check
                    // grants ViewCUUsage. Entries without CU usage always survive.
                    var qualifiedAssets = assetsWithInfo.Where(assetAPI => assetAPI.HasCUUsage == false
                        || (assetAPI.HasCUUsage == true && IntegrationsPermission.Check(IntegrationsPerm.ViewCUUsage, true))).ToList();

                    // Zero entries after the permission filter gives the web-API "not found"
                    // message. This is distinct from the serial-number message thrown when nothing
                    // matched at all.
                    if (qualifiedAssets.Count < 1)
                        throw new DataPortalException(StringResources.AssetNotFoundForWebApi, new Exception(StringResources.AssetNotFoundForWebApi));

                    // More than one visible match is rejected with the same duplicate-serial
                    // message that GetAsset uses.
                    if (qualifiedAssets.Count > 1)
                        throw new DataPortalException(StringResources.MultipleAssetsForSameSerialNumber, new Exception(StringResources.MultipleAssetsForSameSerialNumber));

                    return qualifiedAssets[0].AssetInfo;
                }

                throw new DataPortalException(StringResources.SerialNumberDoesNotExist, new Exception(StringResources.SerialNumberDoesNotExist));
            }

            throw new DataPortalException(StringResources.SerialNumberDoesNotExist, new Exception(StringResources.SerialNumberDoesNotExist));
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Criteria is marked serializable because it travels through the Csla data portal to
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            /// <summary>
            /// The fields are readonly and set once in the constructor, so a Criteria instance
            /// cannot change after a Get overload builds it.
            /// </summary>
            private readonly String _assetNumber;
            private readonly String _assetOrganization;
            private readonly String _assetUsage;
            private readonly bool? _excludeIncomingAsset;
            private readonly bool? _isTemplate;

            public String AssetNumber
            {
                get { return _assetNumber; }
            }

            public String AssetOrganization
            {
                get { return _assetOrganization; }
            }

            public String AssetUsage
            {
                get { return _assetUsage; }
            }

            public bool? ExcludeIncomingAsset
            {
                get { return _excludeIncomingAsset; }
            }

            public bool? IsTemplate
            {
                get { return _isTemplate; }
            }

            /// <summary>
            /// The arguments are positional. The Get overloads pass null for every slot they do not
            /// use.
            /// </summary>
            public Criteria(String assetNumber, String assetOrganization, String assetUsage, bool? excludeIncomingAsset, bool? isTemplate)
            {
                _assetNumber = assetNumber;
                _assetOrganization = assetOrganization;
                _assetUsage = assetUsage;
                _excludeIncomingAsset = excludeIncomingAsset;
                _isTemplate = isTemplate;
            }
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads a AssetInfo object from the database using given license
        /// </summary>
        /// <param name="license"></param>
        private void DataPortal_Fetch(string license)
        {
            // The connection context, the command and the reader are each disposed by their using
            // blocks in reverse order, including when Fetch or the throw below raises an
            // exception.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    // Only @p_License is sent. The asset ID and number parameters are left off
                    // this call.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_License", license));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. An empty result throws DataPortalException
                        // with this object attached instead of returning an empty asset.
                        if (dr.Read())
                            Fetch(dr, null);
                        else
                            throw new DataPortalException(ExceptionResources.AssetInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a AssetInfo object from the database using given Asset ID
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        private void DataPortal_Fetch(int assetID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    // Only @p_AssetID is sent, against the same stored procedure the license and
                    // criteria lookups use.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr, null);
                        else
                            throw new DataPortalException(ExceptionResources.AssetInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a AssetInfo object from the database using given Asset Number & Organization.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    // Four parameters are sent. Criteria.AssetUsage is not one of them, because it
                    // is only used by Fetch after the read.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", criteria.AssetNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetOrganization", criteria.AssetOrganization));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExcludeIncomingAsset", criteria.ExcludeIncomingAsset));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsTemplate", criteria.IsTemplate));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The usage string from the criteria reaches Fetch here, which is the only
                        // DataPortal_Fetch overload that can load AssetUsageInfoList.
                        if (dr.Read())
                            Fetch(dr, criteria.AssetUsage);
                        else
                            throw new DataPortalException(ExceptionResources.AssetInfoGet, this);
                    }
                }
            }            
        }

        

        /// <summary>
        /// This method loads the column subset shared by the web-service path and the full Fetch.
        /// Fetch relies on it having set Site, AssetStatus, DriveTrain, AssetShop, Class and the
        /// equivalency columns before the Ex strings are built.
        /// </summary>
        private void FetchWebService(NullableDataReader rdr)
        {
            // This call runs first, so the web-service path always has AssetID and AssetNumber as
            // well.
            FetchForAssetIDAndNumber(rdr);
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(AssetCommentProperty, rdr.GetNullableString("AssetComment"));
            LoadProperty(AssetDepartmentProperty, rdr.GetString("AssetDepartment"));
            LoadProperty(AssetShopProperty, rdr.GetString("AssetShop"));
            LoadProperty(AssetStatusProperty, rdr.GetString("AssetStatus"));
            LoadProperty(ClassProperty, rdr.GetString("Class"));
            LoadProperty(VehicleEquivalencyClassCodeProperty, rdr.GetNullableString("VehicleEquivalencyClassCode"));
            LoadProperty(VehicleEquivalencyClassDescProperty, rdr.GetNullableString("VehicleEquivalencyClassDesc"));
            LoadProperty(ColorProperty, rdr.GetNullableString("Color"));
            LoadProperty(DriveTrainProperty, rdr.GetNullableString("DriveTrain"));
            LoadProperty(GrossVehicleWeightProperty, rdr.GetNullableInt32("GrossVehicleWeight"));
            LoadProperty(InServiceDateProperty, rdr.GetNullableDateTime("InServiceDate"));
            LoadProperty(LicenseProperty, rdr.GetString("License"));
            LoadProperty(LocationProperty, rdr.GetNullableString("Location"));
            LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
            LoadProperty(ModelProperty, rdr.GetNullableString("Model"));
            LoadProperty(SerialNumberProperty, rdr.GetString("SerialNumber"));
            LoadProperty(BodySerialNumberProperty, rdr.GetNullableString("BodySerialNumber"));
            LoadProperty(ChassisSerialNumberProperty, rdr.GetNullableString("ChassisSerialNumber"));
            LoadProperty(SiteProperty, rdr.GetNullableString("Site"));
            LoadProperty(YearProperty, rdr.GetInt16("Year"));
            LoadProperty(FuelNumberProperty, rdr.GetNullableString("FuelNumber"));
            LoadProperty(FuelCardNumberProperty, rdr.GetNullableString("FuelCardNumber"));
            LoadProperty(FleetNumberProperty, rdr.GetNullableString("FleetNumber"));
            LoadProperty(StateProperty, rdr.GetString("State"));
            LoadProperty(ZipCodeProperty, rdr.GetNullableString("ZipCode"));
        }
        /// <summary>
        /// This is the smallest load: two columns, both read with non-nullable getters.
        /// </summary>
        private void FetchForAssetIDAndNumber(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
        }

        /// <summary>
        /// Loads a DataRow into a AssetInfo object.
        /// </summary>
        /// <param name="rdr">The NullableDataReader.</param>
        /// <param name="assetUsage">The AssetUsage.</param>
        private void Fetch(NullableDataReader rdr, string assetUsage)
        {
            // This call must come first. The Ex strings built later in this method read Site,
            // AssetStatus, AssetOrganization, DriveTrain, MonitorGroup, AssetShop, Class and the
            // equivalency values, all of which FetchWebService loads.
            FetchWebService(rdr);
            
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ColorIDProperty, rdr.GetNullableInt32("ColorID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(AssetStatusDescProperty, rdr.GetString("AssetStatusDesc"));
            LoadProperty(AvailabilityProperty, rdr.GetString("Availability"));
            LoadProperty(MonitorGroupProperty, rdr.GetNullableString("MonitorGroup"));
            LoadProperty(OrganizationProperty, rdr.GetNullableString("Organization"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
            LoadProperty(DepartmentDescProperty, rdr.GetNullableString("DepartmentDesc"));
            LoadProperty(PriorityDescProperty, rdr.GetNullableString("PriorityDesc"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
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
            LoadProperty(DriveTrainDescProperty, rdr.GetNullableString("DriveTrainDesc"));
            LoadProperty(MonitorGroupDescProperty, rdr.GetNullableString("MonitorGroupDesc"));
            LoadProperty(SiteDescProperty, rdr.GetNullableString("SiteDesc"));
            // SiteDesc was loaded on the line above. This line must stay after it, or SiteDescEx
            // would be built with an empty description.
            LoadProperty(SiteDescExProperty, string.IsNullOrEmpty(ReadProperty(SiteProperty)) ? string.Empty : string.Format("{0} [{1}]", ReadProperty(SiteDescProperty), ReadProperty(SiteProperty)));
            // The status pair is always formatted. For example, "Active" and "A" give "Active
            // [A]".
            LoadProperty(AssetStatusDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetStatusDescProperty), ReadProperty(AssetStatusProperty)));
            LoadProperty(OrganizationDescExProperty, string.Format("{0} [{1}]", ReadProperty(OrganizationDescProperty), ReadProperty(AssetOrganizationProperty)));
            LoadProperty(DriveTrainDescExProperty, string.IsNullOrEmpty(ReadProperty(DriveTrainProperty)) ? string.Empty : string.Format("{0} [{1}]", ReadProperty(DriveTrainDescProperty), ReadProperty(DriveTrainProperty)));
            LoadProperty(MonitorGroupDescExProperty, string.IsNullOrEmpty(ReadProperty(MonitorGroupProperty)) ? string.Empty : string.Format("{0} [{1}]", ReadProperty(MonitorGroupDescProperty), ReadProperty(MonitorGroupProperty)));
            LoadProperty(AssetShopDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetShopDescProperty), ReadProperty(AssetShopProperty)));
            // The order here is Class first, then ClassDesc in brackets, the reverse of the
            // description-first lines around it.
            LoadProperty(ClassDescExProperty, string.Format("{0} [{1}]", ReadProperty(ClassProperty), ReadProperty(ClassDescProperty)));
            // Both the code and the description must be blank to get an empty string. One of them
            // alone still produces the bracketed form.
            if ((string.IsNullOrWhiteSpace(ReadProperty(VehicleEquivalencyClassCodeProperty))) && (string.IsNullOrWhiteSpace(ReadProperty(VehicleEquivalencyClassDescProperty))))
                LoadProperty(VehicleEquivalencyClassProperty, string.Empty);
            else
                LoadProperty(VehicleEquivalencyClassProperty, string.Format("{0} [{1}]", ReadProperty(VehicleEquivalencyClassDescProperty), ReadProperty(VehicleEquivalencyClassCodeProperty)));


            // MaintShop and MaintShopDesc are assigned through their private setters.
            // MaintShopDescEx then reads them back through the getters, so these two lines must
            // run before the test below.
            MaintShop = rdr.GetNullableString("MaintShop");
            MaintShopDesc = rdr.GetNullableString("MaintShopDesc");
            if ((string.IsNullOrWhiteSpace(MaintShop)) && (string.IsNullOrWhiteSpace(MaintShopDesc)))
                MaintShopDescEx = "No Maintenance Shop";
            else 
                MaintShopDescEx = string.Format("{0} [{1}]", MaintShopDesc, MaintShop);

            // PriorityID was loaded earlier in this method, so its HasValue check is valid here.
            // The bracketed code is read from the "Priority" column at this moment and is not kept
            // elsewhere.
            LoadProperty(PriorityDescExProperty, !ReadProperty(PriorityIDProperty).HasValue ? string.Empty : string.Format("{0} [{1}]", ReadProperty(PriorityDescProperty), rdr.GetNullableString("Priority")));
            // The department code comes first and the description second, as noted on
            // DepartmentDescExProperty.
            LoadProperty(DepartmentDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetDepartmentProperty), ReadProperty(DepartmentDescProperty)));
            LoadProperty(BillCodeProperty, rdr.GetNullableString("BillCode"));
            
            LoadProperty(StateIDProperty, rdr.GetInt32("StateID"));            

            // The usage list is only fetched when a usage string is given. This needs AssetID,
            // already loaded by FetchForAssetIDAndNumber, and it makes a separate call through
            // AssetUsageInfoList.
            if (!string.IsNullOrEmpty(assetUsage))
            {
                LoadProperty(AssetUsageInfoListProperty, AssetUsageInfoList.GetInfoList(ReadProperty(AssetIDProperty), assetUsage));
            }
            // This is the last read from the row. The reader must still be on the same row, which
            // holds because nothing in this method advances it.
            IsAllHours = rdr.GetBoolean("IsAllHours");
        }

        /// <summary>
        /// Loads a DataRow into a AssetInfo object.
        /// </summary>
        /// <param name="rdr">The NullableDataReader.</param>
        private void FetchForYearMakeModel(NullableDataReader rdr)
        {
            // This path loads only the year, make and model identity, with no AssetID, so
            // GetIdValue has nothing loaded on objects built this way.
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
            LoadProperty(MakeProperty, rdr.GetString("Make"));
            LoadProperty(ModelProperty, rdr.GetString("Model"));
            LoadProperty(YearProperty, rdr.GetInt16("Year"));
        }

        /// <summary>
        /// Gets the asset organization.
        /// </summary>
        /// <param name="assetID">The assetID.</param>
        /// <returns></returns>
        public static string GetAssetOrganization(int assetID)
        {
            // The command runs through the data portal and comes back holding the result.
            // Organization stays null when the stored procedure returns no value.
            GetAssetOrganizationCommand cmd = DataPortal.Execute<GetAssetOrganizationCommand>(new GetAssetOrganizationCommand(assetID));
            return cmd.Organization;
        }

        /// <summary>
        /// Gets the book value for the asset
        /// </summary>
        /// <param name="assetID">Asset ID</param>
        public static decimal GetBookValue(int assetID)
        {
            // 1 = straight line, 2 = remaining balance
            int depreciationMethod = 1;

            // The setting text is upper-cased before the comparison, so any casing of "Remaining
            // Balance" selects method 2. Any other value keeps method 1.
            if (ApplicationSettingsInfo.GetInfo(ApplicationSetting.DepreciationMethod).Value.ToUpper() == "REMAINING BALANCE")
                depreciationMethod = 2;
            else
                depreciationMethod = 1;


            // Only the command call is inside the try. Any failure there, including a conversion
            // error on the scalar result, is rethrown as DataPortalException with the original as
            // inner exception.
            try
            {
                BookValueCommand cmd = DataPortal.Execute<BookValueCommand>(new BookValueCommand(assetID, depreciationMethod));
                return cmd.BookValue;
            }
            catch (Exception ex)
            {
                throw new DataPortalException(
                    ExceptionResources.AssetBookValueGet, ex, null);
            }
        }

        /// <summary>
        /// The book value command.
        /// </summary>
        [Serializable()]
        private class BookValueCommand : CommandBase<BookValueCommand>
        {
            /// <summary>
            /// _bookValue is filled in DataPortal_Execute. GetBookValue reads it from the command
            /// instance returned by DataPortal.Execute.
            /// </summary>
            private decimal _bookValue;
            private readonly int _assetID;
            private readonly int _depreciationMethod;

            /// <summary>
            /// Gets the book value.
            /// </summary>
            public decimal BookValue
            {
                get { return _bookValue; }
            }

            /// <summary>
            /// Gets the asset ID.
            /// </summary>
            public int AssetID
            {
                get { return _assetID; }
            }
            /// <summary>
            /// Gets the DepreciationMethod
            /// </summary>
            public int DepreciationMethod
            {
                get { return _depreciationMethod; }
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="BookValueCommand"/> class.
            /// </summary>
            /// <param name="assetID">The asset ID.</param>
            /// <param name="depreciationMethod">The depreciation method.</param>
            public BookValueCommand(int assetID, int depreciationMethod)
            {
                _assetID = assetID;
                _depreciationMethod = depreciationMethod;
            }

            /// <summary>
            /// Override this method to implement a data access method
            /// that takes no parameter.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                // This method opens its own connection context for each call, disposed by the
                // using block when the query finishes.
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBookValueGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DepreciationMethod", _depreciationMethod));
                        // Convert.ToDecimal turns a null scalar into 0 but throws
                        // InvalidCastException on DBNull. GetBookValue wraps that exception.
                        Object objResult = cmd.ExecuteScalar();
                        _bookValue = Convert.ToDecimal(objResult);
                    }
                }
            }
        }

        [Serializable()]
        private class GetAssetOrganizationCommand : CommandBase<GetAssetOrganizationCommand>
        {
            /// <summary>
            /// The asset ID is fixed at construction. _organization stays null until
            /// DataPortal_Execute finds a scalar result.
            /// </summary>
            private readonly int _assetID;
            private string _organization;

            public string Organization
            {
                get { return _organization; }
            }

            public GetAssetOrganizationCommand(int assetID)
            {
                _assetID = assetID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.GetAssetOrganization"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                        Object objResult = cmd.ExecuteScalar();
                        // A null scalar leaves Organization null. A DBNull scalar passes the
                        // check, and Convert.ToString turns it into an empty string.
                        if (objResult != null)
                        {
                            _organization = Convert.ToString(objResult);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets Asset Status
        /// </summary>
        [Serializable()]
        private class GetAssetStatusCommand : CommandBase<GetAssetStatusCommand>
        {
            /// <summary>
            /// The inputs are fixed at construction. The three result fields are written only when
            /// the stored procedure returns a row.
            /// </summary>
            private readonly int? _documentID;
            private readonly int? _assetID;
            private readonly bool _isDirectCharge;
            private string _assetStatus;
            private string _assetStatusDesc;
            private int _canOpenMaintDocument;

            public string AssetStatus
            {
                get { return _assetStatus; }
            }

            public string AssetStatusDesc
            {
                get { return _assetStatusDesc; }
            }

            public int CanOpenMaintDocument
            {
                get { return _canOpenMaintDocument; }
            }

            public GetAssetStatusCommand(int? assetID, int? documentID, bool isDirectCharge)
            {
                _documentID = documentID;
                _assetID = assetID;
                _isDirectCharge = isDirectCharge;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.AssetStatusGet"))
                    {
                        // A null document or asset ID leaves that parameter off the command
                        // entirely, rather than sending it with a null value.
                        if (_documentID != null)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID.Value));
                        if (_assetID != null)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID.Value));
                        // @p_IsDirectCharge is always sent, because it is a plain bool.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsDirectCharge", _isDirectCharge));

                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // With no row, AssetStatus stays null and CanOpenMaintDocument stays
                            // 0. ValidateAssetStatus then returns an empty string, because the
                            // status is empty.
                            if (dr.Read())
                            {
                                _assetStatus = dr.GetString("AssetStatus");
                                _assetStatusDesc = dr.GetString("AssetStatusDesc");
                                _canOpenMaintDocument = dr.GetInt32("CanOpenMaintDocument");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets Asset Status
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="documentID">The document ID.</param>
        /// <param name="isDirectCharge">The is direct charge.</param>
        /// <param name="documentTransaction">The document transaction.</param>
        /// <returns></returns>
        public static string ValidateAssetStatus(int? assetID, int? documentID, bool isDirectCharge, string documentTransaction)
        {
            // Either ID may be null, but the command omits whichever one is null. What the stored
            // procedure does with only one ID is up to the procedure.
            GetAssetStatusCommand cmd = new AssetInfo.GetAssetStatusCommand(assetID, documentID, isDirectCharge);
            // The result is reassigned because DataPortal.Execute returns the command instance
            // that holds the values read by DataPortal_Execute.
            cmd = DataPortal.Execute<GetAssetStatusCommand>(cmd);

            string strErrorDescription = string.Empty;

            // A message is produced only when CanOpenMaintDocument is 0 and a status came back.
            // For example, 0 with status "H" and description "Hold" formats the resource text with
            // documentTransaction, "H" and "Hold".
            if ((cmd.CanOpenMaintDocument == 0) && (string.IsNullOrEmpty(cmd.AssetStatus) == false))
                strErrorDescription = string.Format(StringResources.AssetStatusNotActive, documentTransaction, cmd.AssetStatus, cmd.AssetStatusDesc);

            // An empty string means the asset status allows the document. Any other value is a
            // message ready to show.
            return strErrorDescription;
        }

        #endregion
    }
}
