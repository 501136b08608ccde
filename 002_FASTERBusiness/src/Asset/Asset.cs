/*
 * Holds one asset record as a CSLA editable object whose fields are registered managed properties;
 * date fields pass through Function.ToUtc on set and Function.ToLocalTime on get. NewAsset and the
 * Save override check AssetPermission before the data portal runs DataPortal_Create, which stamps
 * the creating user, or DataPortal_Insert, which writes the fields through one stored procedure
 * and reads back the generated ID and timestamps. Private commands run through DataPortal.Execute
 * for lookups, the modified stamp and multi-part saves. The VIN decoder commands save new lookup
 * values first, copy their IDs into the asset, save it, then link the decoded engine.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using System.Security.Principal;
using System.Linq;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Asset;
using ISerializable = System.Runtime.Serialization.ISerializable;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Asset (editable root object).
    /// </summary>
    /// <remarks>
    /// This class is an root object.
    /// </remarks>
    [Serializable]
    public class Asset : BusinessBase<Asset>
    {
        #region Constructor
        /// <summary>
        /// Kept private so callers create assets through NewAsset, where the add permission is
        /// checked; the CSLA data portal can still construct the object before it runs
        /// DataPortal_Create.
        /// </summary>
        private Asset()
        { /* Require use of factory method */
        }

        /// <summary>
        /// Builds an instance that counts as already stored rather than new.
        /// </summary>
        internal Asset(NullableDataReader rdr)
        {
            // MarkOld clears the new and dirty flags, so a later Save on this instance is not
            // routed to DataPortal_Insert.
            MarkOld();
        }
        #endregion

        #region AssetID
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID, "Asset ID");
        /// <summary>
        /// Gets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            // GetProperty goes through CSLA's property read authorization, unlike the ReadProperty
            // calls used by GetIdValue and the data access code.
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Override default functionality to map ID value.
        /// </summary>
        /// <returns>The unique identifier for the current object.</returns>
        protected override object GetIdValue()
        {
            // ReadProperty skips read authorization, so the ID CSLA receives from GetIdValue does
            // not depend on the current user's rights. An unsaved asset returns 0 here.
            return ReadProperty(AssetIDProperty);
        }

        #endregion

        #region AssetComment
        private static readonly PropertyInfo<string> AssetCommentProperty = RegisterProperty<string>(c => c.AssetComment, "Asset Comment");
        /// <summary>
        /// Gets or sets the Asset Comment.
        /// </summary>
        /// <value>The Asset Comment.</value>
        public string AssetComment
        {
            get { return GetProperty(AssetCommentProperty); }
            set { SetProperty(AssetCommentProperty, value); }
        }
        #endregion

        #region AssetOrganization
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization, "Asset Organization");
        /// <summary>
        /// Gets or sets the Asset Organization.
        /// </summary>
        /// <value>The Asset Organization.</value>
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }
        #endregion

        #region CreatedDate
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate, "Created Date");
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        #endregion

        #region CreatedUserID
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID, "Created User ID");
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        #endregion

        #region DepartmentID
        private static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(c => c.AssetDepartment, "Asset Department");
        /// <summary>
        /// Gets or sets the Asset Department.
        /// </summary>
        /// <value>The Asset Department.</value>
        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
            set { SetProperty(AssetDepartmentProperty, value); }
        }
        #endregion

        #region ModifiedDate
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate, "Modified Date");
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        #endregion

        #region ModifiedUserID
        /// <summary>
        /// Overwritten with the current identity's UserId just before the insert parameters are
        /// built, so the value sent always belongs to the user running the insert, whatever the
        /// object held before.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID, "Modified User ID");
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        #endregion

        #region AssetNumber
        /// <summary>
        /// Registered without a friendly name, so CSLA falls back to the property name in rule
        /// messages. AddBusinessRules makes it required and at most 20 characters.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// Gets or sets the Asset Number.
        /// </summary>
        /// <value>The Asset Number.</value>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }
        #endregion

        #region PriorityID
        private static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(c => c.PriorityID, "PriorityID");
        /// <summary>
        /// Gets or sets the PriorityID.
        /// </summary>
        /// <value>The PriorityID.</value>
        public int? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
            set { SetProperty(PriorityIDProperty, value); }
        }
        #endregion

        #region AssetShop
        private static readonly PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(c => c.AssetShop, "Asset Shop");
        /// <summary>
        /// Gets or sets the Asset Shop.
        /// </summary>
        /// <value>The Asset Shop.</value>
        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
            set { SetProperty(AssetShopProperty, value); }
        }
        #endregion

        #region AssetStatus
        /// <summary>
        /// Optional, but at most one character long when set.
        /// </summary>
        private static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(c => c.AssetStatus, "Asset Status");
        /// <summary>
        /// Gets or sets the Asset Status.
        /// </summary>
        /// <value>The Asset Status.</value>
        public string AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
            set { SetProperty(AssetStatusProperty, value); }
        }
        #endregion

        #region AssetStatusDesc
        /// <summary>
        /// This description, like the other Desc fields, is not among the insert parameters, so
        /// setting it changes only the object in memory, where SetProperty marks the object dirty
        /// when the value changes.
        /// </summary>
        private static readonly PropertyInfo<string> AssetStatusDescProperty = RegisterProperty<string>(p => p.AssetStatusDesc, "Asset Status Description");
        /// <summary>
        /// Gets or sets the Asset Status Description.
        /// </summary>
        /// <value>The Asset Status Description.</value>
        public string AssetStatusDesc
        {
            get { return GetProperty(AssetStatusDescProperty); }
            set { SetProperty(AssetStatusDescProperty, value); }
        }
        #endregion

        #region Availability
        /// <summary>
        /// Required and at most four characters.
        /// </summary>
        private static readonly PropertyInfo<string> AvailabilityProperty = RegisterProperty<string>(c => c.Availability, "Availability");
        /// <summary>
        /// Gets or sets the Availability.
        /// </summary>
        /// <value>The Availability.</value>
        public string Availability
        {
            get { return GetProperty(AvailabilityProperty); }
            set { SetProperty(AvailabilityProperty, value); }
        }
        #endregion

        #region Class
        /// <summary>
        /// Required and at most ten characters; ClassDesc holds the matching description, which is
        /// not written on insert.
        /// </summary>
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class, "Class");
        /// <summary>
        /// Gets or sets the Asset Class ID.
        /// </summary>
        /// <value>Class.</value>
        public string Class
        {
            get { return GetProperty(ClassProperty); }
            set { SetProperty(ClassProperty, value); }
        }
        #endregion

        #region ColorID
        private static readonly PropertyInfo<int?> ColorIDProperty = RegisterProperty<int?>(c => c.ColorID, "Color ID");
        /// <summary>
        /// Gets or sets the Color ID.
        /// </summary>
        /// <value>The Color ID.</value>
        public int? ColorID
        {
            get { return GetProperty(ColorIDProperty); }
            set { SetProperty(ColorIDProperty, value); }
        }
        #endregion

        #region DriveTrainID
        /// <summary>
        /// At most four characters and optional. An empty string is sent to the insert procedure as
        /// null, and the VIN decoder commands may replace the value with the decoded drive train.
        /// </summary>
        private static readonly PropertyInfo<string> DriveTrainProperty = RegisterProperty<string>(c => c.DriveTrain, "Drive Train");
        /// <summary>
        /// Gets or sets the DriveTrain.
        /// </summary>
        /// <value>The DriveTrain.</value>
        public string DriveTrain
        {
            get { return GetProperty(DriveTrainProperty); }
            set { SetProperty(DriveTrainProperty, value); }
        }
        #endregion

        #region BillCode
        /// <summary>
        /// Registered without a friendly name; required and at most three characters.
        /// </summary>
        private static readonly PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(c => c.BillCode);
        /// <summary>
        /// Gets or sets the Bill Code.
        /// </summary>
        /// <value>The Bill Code.</value>
        public string BillCode
        {
            get { return GetProperty(BillCodeProperty); }
            set { SetProperty(BillCodeProperty, value); }
        }
        #endregion

        #region GrossVehicleWeight
        /// <summary>
        /// Nullable and sent as is; its upper bound is set in AddBusinessRules.
        /// </summary>
        private static readonly PropertyInfo<int?> GrossVehicleWeightProperty = RegisterProperty<int?>(c => c.GrossVehicleWeight);
        /// <summary>
        /// Gets or sets the GrossVehicleWeight.
        /// </summary>
        /// <value>The GrossVehicleWeight.</value>
        public int? GrossVehicleWeight
        {
            get { return GetProperty(GrossVehicleWeightProperty); }
            set { SetProperty(GrossVehicleWeightProperty, value); }
        }
        #endregion

        #region InServiceDate
        /// <summary>
        /// The setter stores Function.ToUtc(value) and the getter returns Function.ToLocalTime of
        /// what is stored, so ReadProperty in DataPortal_Insert sends the converted stored form,
        /// not the value the getter shows.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(c => c.InServiceDate, "In Service Date");
        /// <summary>
        /// Gets or sets the In Service Date.
        /// </summary>
        /// <value>The In Service Date.</value>
        public DateTime? InServiceDate
        {
            get { return Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
            set { SetProperty(InServiceDateProperty, Function.ToUtc(value)); }
        }
        #endregion

        #region License
        /// <summary>
        /// Required and at most ten characters.
        /// </summary>
        private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License, "License");
        /// <summary>
        /// Gets or sets the License.
        /// </summary>
        /// <value>The License.</value>
        public string License
        {
            get { return GetProperty(LicenseProperty); }
            set { SetProperty(LicenseProperty, value); }
        }
        #endregion

        #region Location
        /// <summary>
        /// Optional, at most six characters, and sent unchanged, so an empty string is not turned
        /// into null the way Site or ZipCode are.
        /// </summary>
        private static readonly PropertyInfo<string> LocationProperty = RegisterProperty<string>(c => c.Location, "Location");
        /// <summary>
        /// Gets or sets the Location.
        /// </summary>
        /// <value>The Location.</value>
        public string Location
        {
            get { return GetProperty(LocationProperty); }
            set { SetProperty(LocationProperty, value); }
        }
        #endregion

        #region MakeID
        /// <summary>
        /// A plain int, so a new asset starts at 0, which the MinValue rule of 1 reports as broken
        /// until a make is chosen. The VIN decoder commands also treat 0 or less as unset and fill
        /// it from the decoded make.
        /// </summary>
        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(c => c.MakeID, "Make ID");
        /// <summary>
        /// Gets or sets the MakeID.
        /// </summary>
        /// <value>The MakeID.</value>
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }
        #endregion

        #region ModelID
        /// <summary>
        /// Same rules as MakeID: 0 breaks the MinValue rule, and the VIN decoder commands replace 0
        /// or less with the decoded model's ID.
        /// </summary>
        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(c => c.ModelID, "Model ID");
        /// <summary>
        /// Gets or sets the ModelID.
        /// </summary>
        /// <value>The ModelID.</value>
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            set { SetProperty(ModelIDProperty, value); }
        }
        #endregion

        #region MonitorGroup
        /// <summary>
        /// Optional and at most four characters; an empty string goes to the insert procedure as
        /// null.
        /// </summary>
        private static readonly PropertyInfo<string> MonitorGroupProperty = RegisterProperty<string>(c => c.MonitorGroup, "Monitor Group");
        /// <summary>
        /// Gets or sets the Monitor Group ID.
        /// </summary>
        /// <value>Monitor Group ID.</value>
        public string MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
            set { SetProperty(MonitorGroupProperty, value); }
        }
        #endregion

        #region SerialNumber
        /// <summary>
        /// Required and at most 25 characters; AssetSerialNumberIsExists can test a serial number
        /// against stored assets.
        /// </summary>
        private static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber, "Serial Number");
        /// <summary>
        /// Gets or sets the SerialNumber.
        /// </summary>
        /// <value>The SerialNumber.</value>
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }
        #endregion

        #region BodySerialNumber
        /// <summary>
        /// Optional, at most 25 characters, sent unchanged.
        /// </summary>
        private static readonly PropertyInfo<string> BodySerialNumberProperty = RegisterProperty<string>(c => c.BodySerialNumber, "Body Serial Number");
        /// <summary>
        /// Gets or sets the BodySerialNumber.
        /// </summary>
        /// <value>The BodySerialNumber.</value>
        public string BodySerialNumber
        {
            get { return GetProperty(BodySerialNumberProperty); }
            set { SetProperty(BodySerialNumberProperty, value); }
        }
        #endregion

        #region ChassisSerialNumber
        /// <summary>
        /// Optional, at most 25 characters, sent unchanged.
        /// </summary>
        private static readonly PropertyInfo<string> ChassisSerialNumberProperty = RegisterProperty<string>(c => c.ChassisSerialNumber, "Chassis Serial Number");
        /// <summary>
        /// Gets or sets the ChassisSerialNumber.
        /// </summary>
        /// <value>The ChassisSerialNumber.</value>
        public string ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
            set { SetProperty(ChassisSerialNumberProperty, value); }
        }
        #endregion

        #region SiteID
        /// <summary>
        /// Optional and at most ten characters; an empty string goes to the insert procedure as
        /// null.
        /// </summary>
        private static readonly PropertyInfo<string> SiteProperty = RegisterProperty<string>(c => c.Site, "Site");
        /// <summary>
        /// Gets or sets the Site.
        /// </summary>
        /// <value>The Site.</value>
        public string Site
        {
            get { return GetProperty(SiteProperty); }
            set { SetProperty(SiteProperty, value); }
        }
        #endregion

        #region Year
        /// <summary>
        /// Stored as Int16, so it defaults to 0; DataPortal_Insert hands it to
        /// Function.CheckYearRange before building the command.
        /// </summary>
        private static readonly PropertyInfo<Int16> YearProperty = RegisterProperty<Int16>(c => c.Year);
        /// <summary>
        /// Gets or sets Year.
        /// </summary>
        /// <value>Year.</value>
        public Int16 Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }
        #endregion

        #region OrganizationDesc
        /// <summary>
        /// Read-only: it has no setter, and the insert neither sends nor returns it.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(p => p.OrganizationDesc, "Organization Description");
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }
        #endregion

        #region DepartmentDesc
        /// <summary>
        /// Registered without a friendly name; a description only, not sent on insert.
        /// </summary>
        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(c => c.DepartmentDesc);
        /// <summary>
        /// Gets or sets the Department Description.
        /// </summary>
        /// <value>The Department Description.</value>
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
            set { SetProperty(DepartmentDescProperty, value); }
        }
        #endregion        

        #region PriorityDesc
        /// <summary>
        /// Description paired with PriorityID; only the ID is written by DataPortal_Insert.
        /// </summary>
        private static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(p => p.PriorityDesc, "Priority Description");
        /// <summary>
        /// Gets or sets Priority Description.
        /// </summary>
        /// <value>Priority Description.</value>
        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
            set { SetProperty(PriorityDescProperty, value); }
        }
        #endregion

        #region AssetShopDesc
        /// <summary>
        /// Description paired with AssetShop; only the AssetShop code is written on insert.
        /// </summary>
        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(c => c.AssetShopDesc);
        /// <summary>
        /// Gets or sets the Asset Shop Description.
        /// </summary>
        /// <value>The Asset Shop Description.</value>
        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
            set { SetProperty(AssetShopDescProperty, value); }
        }
        #endregion

        #region AvailabilityDesc
        /// <summary>
        /// Description paired with Availability; only the Availability code is written on insert.
        /// </summary>
        private static readonly PropertyInfo<string> AvailabilityDescProperty = RegisterProperty<string>(c => c.AvailabilityDesc);
        /// <summary>
        /// Gets or sets AvailabilityDesc.
        /// </summary>
        /// <value>AvailabilityDesc.</value>
        public string AvailabilityDesc
        {
            get { return GetProperty(AvailabilityDescProperty); }
            set { SetProperty(AvailabilityDescProperty, value); }
        }
        #endregion

        #region StartTime        
        /// <summary>
        /// Stored through Function.ToUtc and read back through Function.ToLocalTime like the other
        /// editable dates; neither this nor EndTime is sent by DataPortal_Insert.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> StartTimeProperty = RegisterProperty<DateTime?>(p => p.StartTime, "Start Time");

        /// <summary>
        /// Gets or sets the start time for the asset reservation
        /// </summary>
        public DateTime? StartTime
        {
            get { return Function.ToLocalTime(GetProperty(StartTimeProperty)); }
            set { SetProperty(StartTimeProperty, Function.ToUtc(value)); }
        }
        #endregion

        #region EndTime        
        /// <summary>
        /// Same conversion as StartTime; nothing in this class compares it with StartTime.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> EndTimeProperty = RegisterProperty<DateTime?>(p => p.EndTime, "End Time");

        /// <summary>
        /// Gets or sets the End time for the asset reservation
        /// </summary>
        public DateTime? EndTime
        {
            get { return Function.ToLocalTime(GetProperty(EndTimeProperty)); }
            set { SetProperty(EndTimeProperty, Function.ToUtc(value)); }
        }
        #endregion

        #region IsAvailableSun
        /// <summary>
        /// Nullable, so each day flag has three states: true, false and not set. None of the day
        /// flags are sent on insert.
        /// </summary>
        private static readonly PropertyInfo<bool?> IsAvailableSunProperty = RegisterProperty<bool?>(p => p.IsAvailableSun, "Is Available Sunday");

        /// <summary>
        /// Gets or sets Is Available during Sunday
        /// </summary>
        public bool? IsAvailableSun
        {
            get { return GetProperty(IsAvailableSunProperty); }
            set { SetProperty(IsAvailableSunProperty, value); }
        }
        #endregion
        #region IsAvailableMon
        private static readonly PropertyInfo<bool?> IsAvailableMonProperty = RegisterProperty<bool?>(p => p.IsAvailableMon, "Is Available Monday");

        /// <summary>
        /// Gets or sets Is Available during Monday
        /// </summary>
        public bool? IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
            set { SetProperty(IsAvailableMonProperty, value); }
        }
        #endregion
        #region IsAvailableTue
        private static readonly PropertyInfo<bool?> IsAvailableTueProperty = RegisterProperty<bool?>(p => p.IsAvailableTue, "Is Available Tuesday");

        /// <summary>
        /// Gets or sets Is Available during Tuesday
        /// </summary>
        public bool? IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
            set { SetProperty(IsAvailableTueProperty, value); }
        }
        #endregion
        #region IsAvailableWed
        private static readonly PropertyInfo<bool?> IsAvailableWedProperty = RegisterProperty<bool?>(p => p.IsAvailableWed, "Is Available Wednesday");

        /// <summary>
        /// Gets or sets Is Available during Wednesday
        /// </summary>
        public bool? IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
            set { SetProperty(IsAvailableWedProperty, value); }
        }
        #endregion
        #region IsAvailableThu
        private static readonly PropertyInfo<bool?> IsAvailableThuProperty = RegisterProperty<bool?>(p => p.IsAvailableThu, "Is Available Thursday");

        /// <summary>
        /// Gets or sets Is Available during Thursday
        /// </summary>
        public bool? IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
            set { SetProperty(IsAvailableThuProperty, value); }
        }
        #endregion
        #region IsAvailableFri
        private static readonly PropertyInfo<bool?> IsAvailableFriProperty = RegisterProperty<bool?>(p => p.IsAvailableFri, "Is Available Friday");

        /// <summary>
        /// Gets or sets Is Available during Friday
        /// </summary>
        public bool? IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
            set { SetProperty(IsAvailableFriProperty, value); }
        }
        #endregion
        #region IsAvailableSat
        private static readonly PropertyInfo<bool?> IsAvailableSatProperty = RegisterProperty<bool?>(p => p.IsAvailableSat, "Is Available Saturday");

        /// <summary>
        /// Gets or sets Is Available during Saturday
        /// </summary>
        public bool? IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
            set { SetProperty(IsAvailableSatProperty, value); }
        }
        #endregion
        #region IsExcludeHoliday
        /// <summary>
        /// Nullable like the day flags, so "not set" is distinct from false.
        /// </summary>
        private static readonly PropertyInfo<bool?> IsExcludeHolidayProperty = RegisterProperty<bool?>(p => p.IsExcludeHoliday, "Is Exclude Holiday");

        /// <summary>
        /// Gets or sets Is Exclude Holiday
        /// </summary>
        public bool? IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
            set { SetProperty(IsExcludeHolidayProperty, value); }
        }
        #endregion

        #region ClassDesc
        /// <summary>
        /// Registered without a friendly name; description paired with Class and not written on
        /// insert.
        /// </summary>
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(p => p.ClassDesc);
        /// <summary>
        /// Gets or sets the Asset Class Description.
        /// </summary>
        /// <value>Class Description.</value>
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
            set { SetProperty(ClassDescProperty, value); }
        }
        #endregion        
        
        #region Color
        /// <summary>
        /// Text kept beside ColorID; only ColorID is sent on insert.
        /// </summary>
        private static readonly PropertyInfo<string> ColorProperty = RegisterProperty<string>(p => p.Color, "Color");
        /// <summary>
        /// Gets or sets Color
        /// </summary>
        /// <value>Color</value>
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }
        #endregion
        #region DriveTrainDesc
        private static readonly PropertyInfo<string> DriveTrainDescProperty = RegisterProperty<string>(p => p.DriveTrainDesc, "Drive Train Description");
        /// <summary>
        /// Gets or sets the DriveTrainDesc.
        /// </summary>
        /// <value>The DriveTrainDesc.</value>
        public string DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
            set { SetProperty(DriveTrainDescProperty, value); }
        }
        #endregion
        #region Make
        /// <summary>
        /// Text kept beside MakeID; only MakeID reaches the insert procedure.
        /// </summary>
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(p => p.Make, "Make");
        /// <summary>
        /// Gets or sets the Make.
        /// </summary>
        /// <value>The Make.</value>
        public string Make
        {
            get { return GetProperty(MakeProperty); }
            set { SetProperty(MakeProperty, value); }
        }
        #endregion
        #region Model
        /// <summary>
        /// Text kept beside ModelID; only ModelID reaches the insert procedure.
        /// </summary>
        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(p => p.Model, "Model");
        /// <summary>
        /// Gets or sets the Model.
        /// </summary>
        /// <value>The Model.</value>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }
        #endregion
        #region MonitorGroupDesc
        /// <summary>
        /// Description paired with MonitorGroup; not written on insert.
        /// </summary>
        private static readonly PropertyInfo<string> MonitorGroupDescProperty = RegisterProperty<string>(p => p.MonitorGroupDesc, "Monitor Group Description");
        /// <summary>
        /// Gets or sets the MonitorGroupDesc.
        /// </summary>
        /// <value>The MonitorGroupDesc.</value>
        public string MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
            set { SetProperty(MonitorGroupDescProperty, value); }
        }
        #endregion        

        #region SiteDesc
        /// <summary>
        /// Description paired with Site; not written on insert.
        /// </summary>
        private static readonly PropertyInfo<string> SiteDescProperty = RegisterProperty<string>(c => c.SiteDesc, "Site Description");
        /// <summary>
        /// Gets or sets the SiteDesc.
        /// </summary>
        /// <value>The SiteDesc.</value>
        public string SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
            set { SetProperty(SiteDescProperty, value); }
        }
        #endregion        

        #region StateID
        /// <summary>
        /// A plain int with a MinValue rule of 1, so the default 0 stays a broken rule until a
        /// state is set.
        /// </summary>
        private static readonly PropertyInfo<int> StateIDProperty = RegisterProperty<int>(c => c.StateID, "State ID");
        /// <summary>
        /// Gets or sets the StateID.
        /// </summary>
        /// <value>The StateID.</value>
        public int StateID
        {
            get { return GetProperty(StateIDProperty); }
            set { SetProperty(StateIDProperty, value); }
        }
        #endregion

        #region ZipCode
        /// <summary>
        /// Optional and at most ten characters; an empty string goes to the insert procedure as
        /// null.
        /// </summary>
        private static readonly PropertyInfo<string> ZipCodeProperty = RegisterProperty<string>(c => c.ZipCode, "Zip Code");
        /// <summary>
        /// Gets or sets the Zip Code.
        /// </summary>
        /// <value>The Zip Code.</value>
        public string ZipCode
        {
            get { return GetProperty(ZipCodeProperty); }
            set { SetProperty(ZipCodeProperty, value); }
        }
        #endregion
        #region FleetNumber
        /// <summary>
        /// Optional and at most 20 characters; an empty string goes to the insert procedure as
        /// null.
        /// </summary>
        private static readonly PropertyInfo<string> FleetNumberProperty = RegisterProperty<string>(p => p.FleetNumber, "Fleet Number");

        /// <summary>
        /// Gets or sets FleetNumber.
        /// </summary>
        public string FleetNumber
        {
            get { return GetProperty(FleetNumberProperty); }
            set { SetProperty(FleetNumberProperty, value); }
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Either the Add or the Admin permission allows creating an asset.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.Add) || AssetPermission.Check(AssetPerm.Admin);
        }

        /// <summary>
        /// Reading is allowed with View or Admin; Add alone does not grant it.
        /// </summary>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.View) || AssetPermission.Check(AssetPerm.Admin);
        }

        /// <summary>
        /// Deletion needs Admin; Add or View alone is not enough.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.Admin);
        }

        /// <summary>
        /// Uses the same test as CanAddObject, so any user who may add may also edit, and the
        /// reverse.
        /// </summary>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.Add) || AssetPermission.Check(AssetPerm.Admin);
        }       

        /// <summary>
        /// Factory method. Creates a new <see cref="Asset"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="Asset"/> object.</returns>
        public static Asset NewAsset()
        {
            // The check runs before the data portal call, so a user without Add or Admin gets a
            // SecurityException and DataPortal_Create never runs.
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset"));
            }
            // Runs DataPortal_Create, whose RunLocal attribute keeps it on the client side.
            return Csla.DataPortal.Create<Asset>();
        }

        #endregion

        #region Save override

        /// <summary>
        /// Declared with new rather than override, so these checks run when Save is called through
        /// an Asset-typed reference. The checks add up: a deleted object must pass both the delete
        /// and the edit test, a new one both the add and the edit test. Example: a user with only
        /// Add who deletes an asset fails the first test; the same user saving a new asset passes
        /// both the add and the edit test.
        /// </summary>
        public new Asset Save()
        {
            // Deletion is tested first, so a user without Admin gets the delete message even when
            // other tests would also fail.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Asset"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Asset"));
            }
            // Runs for every save, new and deleted ones included.
            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Asset"));
            }

            // base.Save returns the saved object, which may be a different instance from this one,
            // so callers should keep the returned reference.
            return base.Save();
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creator is taken from the current identity, which must be a ZENNOTIAIdentity or
            // the cast throws. RunLocal keeps this on the client side.
            this.LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            this.CheckObjectRules();
        }

        /// <summary>
        /// The TransactionScope wraps the whole insert, so the procedure call and any failure
        /// raised by CheckRowsAffected commit or roll back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Year goes through Function.CheckYearRange before any command exists, so whatever
                // that check does happens ahead of database work.
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                using (var cmd = conn.CreateCommand(CommandType.StoredProcedure, "faster.AssetFromScratchInsert"))
                {
                    // ModifiedUserID must be stamped before @p_ModifiedUserID reads it; moving
                    // this after the parameter list would send the previous value.
                    this.LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
                    // Output parameters for the ID and both timestamps let the procedure return
                    // them in the same call; they are read back once the command has run.
                    cmd.Parameters.Add(conn.CreateOutParameter("@p_AssetID", DbType.Int32));
                    cmd.Parameters.Add(conn.CreateParameter("@p_AssetComment", ReadProperty(AssetCommentProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_AssetOrganization", ReadProperty(AssetOrganizationProperty)));
                    cmd.Parameters.Add(conn.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(conn.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_AssetDepartment", ReadProperty(AssetDepartmentProperty)));
                    cmd.Parameters.Add(conn.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                    cmd.Parameters.Add(conn.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_AssetNumber", ReadProperty(AssetNumberProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_AssetShop", ReadProperty(AssetShopProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_AssetStatus", ReadProperty(AssetStatusProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_Availability", ReadProperty(AvailabilityProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_Class", ReadProperty(ClassProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_ColorID", ReadProperty(ColorIDProperty)));
                    // An empty drive train is sent as null instead of an empty string. The same
                    // conversion applies to MonitorGroup, Site, ZipCode and FleetNumber, but not
                    // to other strings such as License or Location. Example: DriveTrain "" goes
                    // out as null, while a four-character code goes out unchanged.
                    cmd.Parameters.Add(conn.CreateParameter("@p_DriveTrain", string.IsNullOrEmpty(ReadProperty(DriveTrainProperty)) ? null : ReadProperty(DriveTrainProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_BillCode", ReadProperty(BillCodeProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_GrossVehicleWeight", ReadProperty(GrossVehicleWeightProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_InServiceDate", ReadProperty(InServiceDateProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_License", ReadProperty(LicenseProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_Location", ReadProperty(LocationProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_ModelID", ReadProperty(ModelIDProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_MonitorGroup", string.IsNullOrEmpty(ReadProperty(MonitorGroupProperty)) ? null : ReadProperty(MonitorGroupProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_SerialNumber", ReadProperty(SerialNumberProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_BodySerialNumber", ReadProperty(BodySerialNumberProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_ChassisSerialNumber", ReadProperty(ChassisSerialNumberProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_Site", string.IsNullOrEmpty(ReadProperty(SiteProperty)) ? null : ReadProperty(SiteProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_Year", ReadProperty(YearProperty)));
                    // @p_ContextInfo carries the current identity's name, alongside the numeric
                    // user IDs sent above.
                    cmd.Parameters.Add(conn.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    cmd.Parameters.Add(conn.CreateParameter("@p_StateID", ReadProperty(StateIDProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_ZipCode", string.IsNullOrEmpty(ReadProperty(ZipCodeProperty)) ? null : ReadProperty(ZipCodeProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_FleetNumber", string.IsNullOrEmpty(ReadProperty(FleetNumberProperty)) ? null : ReadProperty(FleetNumberProperty)));
                    // The row count from ExecuteNonQuery(true) is handed to
                    // Function.CheckRowsAffected with the AssetNew message before any output
                    // parameter is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetNew, this);
                    // LoadProperty is needed because AssetID, CreatedDate and ModifiedDate have no
                    // public setters; the casts expect the procedure to have filled all three
                    // outputs.
                    this.LoadProperty(AssetIDProperty, (int)cmd.Parameters["@p_AssetID"].Value);
                    this.LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    this.LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }        

        /// <summary>
        /// Returns the matching asset's ID, or 0 when no row comes back, because the command's
        /// AssetID keeps its default when nothing is found. Example: a number not used in the given
        /// organization returns 0.
        /// </summary>
        public static int AssetNumberExists(string assetNumber, string organization)
        {
            // DataPortal.Execute returns the executed command, which may be a different instance
            // from the one passed in, so results are read from the returned object.
            var command = DataPortal.Execute<AssetNumberIsExistsCommand>(new AssetNumberIsExistsCommand(assetNumber, organization));
            return command.AssetID;
        }

        /// <summary>
        /// Returns true only when the procedure's scalar converts to true; a missing row gives
        /// false. The current user's ID is added inside the command.
        /// </summary>
        public static bool AssetSerialNumberIsExists(string SerialNumber)
        {
            // The serial number travels inside the command, and the result is read from the
            // executed copy the data portal returns.
            AssetSerialNumberIsExistsCommand result = DataPortal.Execute<AssetSerialNumberIsExistsCommand>(new AssetSerialNumberIsExistsCommand(SerialNumber));

            return result.IsExist;
        }
        /// <summary>
        /// Carries the asset number and organization to the data portal and brings back whether a
        /// match exists and its ID.
        /// </summary>
        [Serializable]
        private class AssetNumberIsExistsCommand : CommandBase<AssetNumberIsExistsCommand>
        {
            /// <summary>
            /// The inputs are readonly; _isExist and _assetID are filled during execution and
            /// travel back with the serialized command.
            /// </summary>
            private readonly string _assetNumber;
            private readonly string _organization;
            private bool _isExist;
            private int _assetID;            

            public bool IsExist
            {
                get { return this._isExist; }
            }            
            public int AssetID
            {
                get { return this._assetID; }
            }

            public AssetNumberIsExistsCommand(string assetNumber, string organization)
            {
                _assetNumber = assetNumber;
                _organization = organization;                
            }

            /// <summary>
            /// Runs where the data portal executes the command; only the first column of the first
            /// row the procedure returns is used.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = conn.CreateCommand(CommandType.StoredProcedure, "faster.AssetNumberIsExists"))
                    {
                        cmd.Parameters.Add(conn.CreateParameter("@p_AssetOrganization", this._organization));
                        cmd.Parameters.Add(conn.CreateParameter("@p_AssetNumber", this._assetNumber));
                        object scalarValue = cmd.ExecuteScalar();
                        // ExecuteScalar yields null when the procedure returns no rows, which is
                        // the not-found case; otherwise that first value is taken as the asset ID.
                        if (scalarValue != null)
                        {
                            _isExist = true;
                            _assetID = (int)scalarValue;
                        }
                        else
                        {
                            // _assetID stays 0 here, and that 0 is what AssetNumberExists returns.
                            _isExist = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries one serial number to the data portal and returns a single yes/no flag.
        /// </summary>
        [Serializable]
        private class AssetSerialNumberIsExistsCommand : CommandBase<AssetSerialNumberIsExistsCommand>
        {
            private readonly string _SerialNumber;
            private bool _isExist;            
            public bool IsExist
            {
                get { return this._isExist; }
            }
            
            public AssetSerialNumberIsExistsCommand(string SerialNumber)
            {
                _SerialNumber = SerialNumber;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = conn.CreateCommand(CommandType.StoredProcedure, "[faster].[AssetSerialNumberIsExists]"))
                    {
                        // The current identity must be a ZENNOTIAIdentity for this cast; its
                        // UserId is passed to the procedure together with the serial number.
                        ZENNOTIAIdentity id = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;

                        cmd.Parameters.Add(conn.CreateParameter("@p_UserID", id.UserId));
                        cmd.Parameters.Add(conn.CreateParameter("@p_SerialNumber", this._SerialNumber));
                        object scalarValue = cmd.ExecuteScalar();
                        if (scalarValue != null)
                        {
                            // Convert.ToBoolean accepts a bit, a number or a "True"/"False"
                            // string; any nonzero number counts as true.
                            _isExist = Convert.ToBoolean(scalarValue);
                        }
                        else
                        {
                            _isExist = false;
                        }
                    }
                }
            }
        }       

        /// <summary>
        /// Each call runs its own AssetDepartmentGetCommand, so reading both the department and its
        /// ID costs two database round trips. An asset with no row gives an empty string.
        /// </summary>
        public static string AssetDepartmentGet(int assetID)
        {
            var command = DataPortal.Execute<AssetDepartmentGetCommand>(new AssetDepartmentGetCommand(assetID));
            return command.Department;
        }

        /// <summary>
        /// Returns 0 when the procedure returns no row for the asset.
        /// </summary>
        public static int AssetDepartmentIDGet(int assetID)
        {
            var command = DataPortal.Execute<AssetDepartmentGetCommand>(new AssetDepartmentGetCommand(assetID));
            return command.DepartmentID;
        }

        /// <summary>
        /// Fetches the department text and numeric ID of one asset in a single procedure call.
        /// </summary>
        [Serializable]
        private class AssetDepartmentGetCommand : CommandBase<AssetDepartmentGetCommand>
        {
            private readonly int _assetID;
            /// <summary>
            /// Starts empty rather than null, so the not-found case yields an empty string.
            /// </summary>
            private string _department = string.Empty;
            private int _departmentID;

            public string Department
            {
                get { return this._department; }
            }

            public int DepartmentID
            {
                get { return this._departmentID; }
            }

            public AssetDepartmentGetCommand(int assetID)
            {
                _assetID = assetID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = conn.CreateCommand(CommandType.StoredProcedure, "faster.AssetDepartmentGet"))
                    {
                        cmd.Parameters.Add(conn.CreateParameter("@p_AssetID", _assetID));
                        using (var dataReader = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Only the first row is read; further rows are ignored.
                            if (dataReader.Read())
                            {
                                _department = dataReader.GetString("AssetDepartment");
                                _departmentID = dataReader.GetInt32("DepartmentID");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns nothing; failures surface as exceptions rethrown by the command after
        /// ExceptionHandler has processed them.
        /// </summary>
        public static void AssetPut(AssetIdentification assetIdentification, AssetAcquire assetAcquire, AssetDispose assetDispose, AssetBill assetBill)
        {
            DataPortal.Execute<AssetPutCommand>(new AssetPutCommand(assetIdentification, assetAcquire, assetDispose, assetBill));
        }

        /// <summary>
        /// Returns true only when exactly one row changed. Example: an asset ID that matches
        /// nothing gives 0 rows and false; a procedure that touches two rows also gives false.
        /// </summary>
        public static bool UpdateAssetModifiedDateAndUserID(int? assetID, int? customSpecID, int modifiedUserID)
        {
            var result = DataPortal.Execute<UpdateAssetModifiedDateAndUserIDCommand>(new UpdateAssetModifiedDateAndUserIDCommand(assetID, customSpecID, modifiedUserID));
            return result.Result;
        }

        /// <summary>
        /// Both IDs are nullable and passed to the procedure as is, so either may be null; the
        /// modified user ID is always supplied.
        /// </summary>
        [Serializable]
        private class UpdateAssetModifiedDateAndUserIDCommand : CommandBase<UpdateAssetModifiedDateAndUserIDCommand>
        {
            private readonly int? _assetID;
            private readonly int? _customSpecID;
            private readonly int _modifiedUserID;
            private bool _result;
            public bool Result { get { return this._result; } }           
            public UpdateAssetModifiedDateAndUserIDCommand(int? assetID, int? customSpecID, int modifiedUserID)
            {                
                _assetID = assetID;
                _customSpecID = customSpecID;
                _modifiedUserID = modifiedUserID;
                // Starts false, so a command that never executes reports failure.
                _result = false;
            }

            /// <summary>
            /// The update runs inside a TransactionScope, so it is committed only when execution
            /// ends without an exception.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = conn.CreateCommand(CommandType.StoredProcedure, "webapi.AssetModifiedDateUserIDUpdate"))
                    {
                        cmd.Parameters.Add(conn.CreateParameter("@p_AssetID", this._assetID));
                        cmd.Parameters.Add(conn.CreateParameter("@p_ModifiedUserID", this._modifiedUserID));
                        cmd.Parameters.Add(conn.CreateParameter("@p_CustomSpecID", this._customSpecID));                        

                        int result = cmd.ExecuteNonQuery(true);

                        // Any affected count other than one, including zero, is reported as false.
                        _result = result == 1;
                    }
                }
            }
        }        

        /// <summary>
        /// Takes the four parts of an asset and saves them together under one transaction.
        /// </summary>
        [Serializable]
        private class AssetPutCommand : CommandBase<AssetPutCommand>
        {
            /// <summary>
            /// Inputs are held in registered managed properties loaded by the constructor, so they
            /// serialize with the command to wherever the data portal executes it.
            /// </summary>
            private static readonly PropertyInfo<AssetIdentification> AssetIdentificationProperty = RegisterProperty<AssetIdentification>(c => c.AssetIdentification);
            public AssetIdentification AssetIdentification
            {
                get { return ReadProperty(AssetIdentificationProperty); }
            }

            private static readonly PropertyInfo<AssetAcquire> AssetAcquireProperty = RegisterProperty<AssetAcquire>(c => c.AssetAcquire);
            public AssetAcquire AssetAcquire
            {
                get { return ReadProperty(AssetAcquireProperty); }
            }

            private static readonly PropertyInfo<AssetDispose> AssetDisposeProperty = RegisterProperty<AssetDispose>(c => c.AssetDispose);
            public AssetDispose AssetDispose
            {
                get { return ReadProperty(AssetDisposeProperty); }
            }

            private static readonly PropertyInfo<AssetBill> AssetBillProperty = RegisterProperty<AssetBill>(c => c.AssetBill);
            public AssetBill AssetBill
            {
                get { return ReadProperty(AssetBillProperty); }
            }

            public AssetPutCommand(AssetIdentification assetIdentification, AssetAcquire assetAcquire, AssetDispose assetDispose, AssetBill assetBill)
            {
                LoadProperty(AssetIdentificationProperty, assetIdentification);
                LoadProperty(AssetAcquireProperty, assetAcquire);
                LoadProperty(AssetDisposeProperty, assetDispose);
                LoadProperty(AssetBillProperty, assetBill);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // Everything in this block runs in one TransactionScope, so a failure in any later
                // save also undoes the identification save.
                try
                {
                    // AssetIdentification is saved first because its returned copy supplies the
                    // AssetID the other parts are loaded by; it is required here, while the other
                    // three parts may be null and are then skipped.
                    var assetEditSave = AssetIdentification.Save();
                    // The stored bill record is loaded by AssetID and only its bill code is taken
                    // from the argument, so other fields on the passed AssetBill are not applied.
                    if (AssetBill != null)
                    {
                        var assetBillEdit = FASTER.Business.Asset.AssetBill.Get(assetEditSave.AssetID);
                        assetBillEdit.BillCode = AssetBill.BillCode;
                        assetBillEdit.Save();
                    }
                    if (AssetAcquire != null)
                    {
                        var assetAcquireEdit = FASTER.Business.Asset.AssetAcquire.Get(assetEditSave.AssetID);
                        // The capitalized cost is shifted by the change in acquisition cost, and
                        // must be computed before AcquireCost is overwritten; swapping the two
                        // lines would leave it unchanged. Example: capitalized 12000, stored cost
                        // 10000, new cost 11000 gives 12000 - 10000 + 11000 = 13000.
                        assetAcquireEdit.AcquireCapitalizedCost = assetAcquireEdit.AcquireCapitalizedCost - assetAcquireEdit.AcquireCost + AssetAcquire.AcquireCost;
                        // Only the fields copied here are applied; anything else on the passed
                        // AssetAcquire is ignored.
                        assetAcquireEdit.AcquireCost = AssetAcquire.AcquireCost;
                        assetAcquireEdit.AcquireDate = AssetAcquire.AcquireDate;
                        assetAcquireEdit.AcquireTypeID = AssetAcquire.AcquireTypeID;
                        assetAcquireEdit.InServiceDate = AssetAcquire.InServiceDate;
                        assetAcquireEdit.VendorID = AssetAcquire.VendorID;
                        assetAcquireEdit.PurchaseOrderID = AssetAcquire.PurchaseOrderID;
                        assetAcquireEdit.Save();
                    }
                    // As with the acquire part, the stored dispose record is loaded by AssetID and
                    // five fields are copied from the argument before saving.
                    if (AssetDispose != null)
                    {
                        var assetDisposeEdit = FASTER.Business.Asset.AssetDispose.Get(assetEditSave.AssetID);
                        assetDisposeEdit.DisposeDate = AssetDispose.DisposeDate;
                        assetDisposeEdit.OutServiceDate = AssetDispose.OutServiceDate;
                        assetDisposeEdit.SaleProceeds = AssetDispose.SaleProceeds;
                        assetDisposeEdit.DisposeVendorID = AssetDispose.DisposeVendorID;
                        assetDisposeEdit.DisposePurchaseOrder = AssetDispose.DisposePurchaseOrder;
                        assetDisposeEdit.Save();
                    }
                }
                catch (DataPortalException ex)
                {
                    // DataPortalException is caught first and passed to HandleException without
                    // the general message; the exception then propagates, so the TransactionScope
                    // does not complete and the saves above roll back.
                    var handler = new ExceptionHandler();
                    handler.HandleException(ex);
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Any other exception is handled with StringResources.GeneralException and
                    // rethrown, which also rolls back the transaction.
                    var handler = new ExceptionHandler();
                    handler.HandleException(ex, StringResources.GeneralException);
                    throw ex;
                }
            }
        }        

        #endregion

        #region VIN Decoder
        /// <summary>
        /// Returns the Asset held by the executed command, the saved instance that now carries its
        /// database ID.
        /// </summary>
        public static Asset SaveWithVinDecoder(VinDecoderCriteria assetCriteria)
        {
            // The criteria go to the data portal inside the command, and the whole decode-and-save
            // sequence runs there in one transaction.
            var result = DataPortal.Execute<SaveWithVinDecoderCommand>(new SaveWithVinDecoderCommand(assetCriteria));
            return result.Asset;
        }        

        /// <summary>
        /// Saves a decoded asset together with any new lookup values and its engine link.
        /// </summary>
        [Serializable]
        private class SaveWithVinDecoderCommand : CommandBase<SaveWithVinDecoderCommand>
        {
            private static readonly PropertyInfo<VinDecoderCriteria> AssetCriteriaProperty = RegisterProperty<VinDecoderCriteria>(c => c.AssetCriteria);
            public VinDecoderCriteria AssetCriteria
            {
                get { return ReadProperty(AssetCriteriaProperty); }
            }

            private static readonly PropertyInfo<Asset> AssetProperty = RegisterProperty<Asset>(c => c.Asset);
            public Asset Asset
            {
                get { return ReadProperty(AssetProperty); }
            }

            public SaveWithVinDecoderCommand(VinDecoderCriteria assetCriteria)
            {
                LoadProperty(AssetCriteriaProperty, assetCriteria);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // Lookup values are saved first so Make, Model and DriveTrain hold real IDs before
                // they are copied into the asset, and the engine has an ID for the link made after
                // the asset is saved.
                FASTER.Business.Asset.Asset.SaveNewTLValues(AssetCriteria);

                // A MakeID of 0 or less counts as unset and takes the decoded make's ID; a
                // positive ID already chosen is kept. Example: MakeID 0 with a decoded make of ID
                // 17 becomes 17, while MakeID 5 stays 5.
                if (AssetCriteria.Asset.MakeID <= 0)
                {
                    AssetCriteria.Asset.MakeID = AssetCriteria.Make.MakeID;
                }
                // The model follows the same rule: 0 or less takes the decoded model's ID.
                if (AssetCriteria.Asset.ModelID <= 0)
                {
                    AssetCriteria.Asset.ModelID = AssetCriteria.Model.ModelID;
                }
                // An empty or null drive train is left as it is, even when one was decoded.
                if (!string.IsNullOrEmpty(AssetCriteria.Asset.DriveTrain))
                {
                    // A drive train of "-1" is treated as unset and is replaced with the decoded
                    // drive train. A value that differs from the decoded one is also replaced, so
                    // the decoded value wins whenever one is present. If the field is "-1" and no
                    // drive train was decoded, the field is cleared.
                    if (AssetCriteria.Asset.DriveTrain == "-1" || (AssetCriteria.DriveTrain != null &&
                        AssetCriteria.Asset.DriveTrain != AssetCriteria.DriveTrain.DriveTrain))
                    {
                        AssetCriteria.Asset.DriveTrain = AssetCriteria.DriveTrain != null ? AssetCriteria.DriveTrain.DriveTrain : null;
                    }
                }

                // Save returns the saved copy, which is assigned back so the AssetID used next is
                // the new database ID; this call goes through Asset.Save and its permission
                // checks.
                AssetCriteria.Asset = AssetCriteria.Asset.Save();

                // Runs after the asset save because the engine link needs the asset's ID.
                FASTER.Business.Asset.Asset.SaveAssetStandardSpecification(AssetCriteria, AssetCriteria.Asset.AssetID);

                // The saved asset is stored on the command so SaveWithVinDecoder can return it
                // from the executed copy.
                LoadProperty(AssetProperty, AssetCriteria.Asset);
            }
        }
        #endregion

        #region Vin Decoder Template
        /// <summary>
        /// Runs the same decode-and-save sequence as SaveWithVinDecoder, applied to the
        /// AssetIdentification inside an AssetFromTemplate, and returns the saved
        /// AssetFromTemplate.
        /// </summary>
        public static AssetFromTemplate SaveTemplateWithVinDecoder(VinDecoderTemplateCriteria assetCriteria)
        {
            var result = DataPortal.Execute<SaveTemplateWithVinDecoderCommand>(new SaveTemplateWithVinDecoderCommand(assetCriteria));
            return result.AssetFromTemplate;
        }        

        [Serializable]
        private class SaveTemplateWithVinDecoderCommand : CommandBase<SaveTemplateWithVinDecoderCommand>
        {
            private static readonly PropertyInfo<VinDecoderTemplateCriteria> AssetCriteriaProperty = RegisterProperty<VinDecoderTemplateCriteria>(c => c.AssetCriteria);
            public VinDecoderTemplateCriteria AssetCriteria
            {
                get { return ReadProperty(AssetCriteriaProperty); }
            }

            private static readonly PropertyInfo<AssetFromTemplate> AssetFromTemplateProperty = RegisterProperty<AssetFromTemplate>(c => c.AssetFromTemplate);
            public AssetFromTemplate AssetFromTemplate
            {
                get { return ReadProperty(AssetFromTemplateProperty); }
            }

            public SaveTemplateWithVinDecoderCommand(VinDecoderTemplateCriteria assetCriteria)
            {
                LoadProperty(AssetCriteriaProperty, assetCriteria);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // Nested classes can call the outer class's private static members, which is how
                // this command reaches SaveNewTLValues.
                Asset.SaveNewTLValues(AssetCriteria);

                // MakeID and ModelID of 0 or less take the decoded IDs, as in SaveWithVinDecoder.
                if (AssetCriteria.AssetFromTemplate.AssetIdentification.MakeID <= 0)
                {
                    AssetCriteria.AssetFromTemplate.AssetIdentification.MakeID = AssetCriteria.Make.MakeID;
                }
                if (AssetCriteria.AssetFromTemplate.AssetIdentification.ModelID <= 0)
                {
                    AssetCriteria.AssetFromTemplate.AssetIdentification.ModelID = AssetCriteria.Model.ModelID;
                }
                // Same drive train reconciliation as in SaveWithVinDecoder, applied to the
                // template's identification part.
                if (!string.IsNullOrEmpty(AssetCriteria.AssetFromTemplate.AssetIdentification.DriveTrain))
                {
                    if (AssetCriteria.AssetFromTemplate.AssetIdentification.DriveTrain == "-1" || 
                        (AssetCriteria.DriveTrain != null && AssetCriteria.AssetFromTemplate.AssetIdentification.DriveTrain != AssetCriteria.DriveTrain.DriveTrain))
                    {
                        AssetCriteria.AssetFromTemplate.AssetIdentification.DriveTrain = AssetCriteria.DriveTrain != null ? AssetCriteria.DriveTrain.DriveTrain : null;
                    }
                }

                // The whole AssetFromTemplate is saved and reassigned, and the engine link then
                // uses the AssetID on its saved AssetIdentification.
                AssetCriteria.AssetFromTemplate = AssetCriteria.AssetFromTemplate.Save();

                // The asset ID comes from the saved copy assigned just above.
                Asset.SaveAssetStandardSpecification(AssetCriteria, AssetCriteria.AssetFromTemplate.AssetIdentification.AssetID);

                LoadProperty(AssetFromTemplateProperty, AssetCriteria.AssetFromTemplate);
            }
        }
        #endregion

        #region Vin Decoder Incoming
        /// <summary>
        /// Runs the same decode-and-save sequence for an IncomingAsset and returns the saved
        /// IncomingAsset.
        /// </summary>
        public static IncomingAsset SaveIncomingWithVinDecoder(VinDecoderIncomingCriteria assetCriteria)
        {
            var result = DataPortal.Execute<SaveIncomingWithVinDecoderCommand>(new SaveIncomingWithVinDecoderCommand(assetCriteria));
            return result.IncomingAsset;
        }

        [Serializable]
        private class SaveIncomingWithVinDecoderCommand : CommandBase<SaveIncomingWithVinDecoderCommand>
        {
            private static readonly PropertyInfo<VinDecoderIncomingCriteria> AssetCriteriaProperty = RegisterProperty<VinDecoderIncomingCriteria>(c => c.AssetCriteria);
            public VinDecoderIncomingCriteria AssetCriteria
            {
                get { return ReadProperty(AssetCriteriaProperty); }
            }

            private static readonly PropertyInfo<IncomingAsset> IncomingAssetProperty = RegisterProperty<IncomingAsset>(c => c.IncomingAsset);
            public IncomingAsset IncomingAsset
            {
                get { return ReadProperty(IncomingAssetProperty); }
            }

            public SaveIncomingWithVinDecoderCommand(VinDecoderIncomingCriteria assetCriteria)
            {
                LoadProperty(AssetCriteriaProperty, assetCriteria);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // Lookup values are saved first so their IDs exist before the identification part
                // takes them.
                Asset.SaveNewTLValues(AssetCriteria);

                if (AssetCriteria.IncomingAsset.AssetIdentification.MakeID <= 0)
                {
                    AssetCriteria.IncomingAsset.AssetIdentification.MakeID = AssetCriteria.Make.MakeID;
                }
                if (AssetCriteria.IncomingAsset.AssetIdentification.ModelID <= 0)
                {
                    AssetCriteria.IncomingAsset.AssetIdentification.ModelID = AssetCriteria.Model.ModelID;
                }
                if (!string.IsNullOrEmpty(AssetCriteria.IncomingAsset.AssetIdentification.DriveTrain))
                {
                    if (AssetCriteria.IncomingAsset.AssetIdentification.DriveTrain == "-1" ||
                        (AssetCriteria.DriveTrain != null && AssetCriteria.IncomingAsset.AssetIdentification.DriveTrain != AssetCriteria.DriveTrain.DriveTrain))
                    {
                        AssetCriteria.IncomingAsset.AssetIdentification.DriveTrain = AssetCriteria.DriveTrain != null ? AssetCriteria.DriveTrain.DriveTrain : null;
                    }
                }

                // The saved IncomingAsset replaces the one in the criteria, so the AssetID read
                // next belongs to the stored record.
                AssetCriteria.IncomingAsset = AssetCriteria.IncomingAsset.Save();                

                Asset.SaveAssetStandardSpecification(AssetCriteria, AssetCriteria.IncomingAsset.AssetIdentification.AssetID);

                LoadProperty(IncomingAssetProperty, AssetCriteria.IncomingAsset);
            }
        }
        #endregion

        #region SaveNewTLValues        
        /// <summary>
        /// Runs the asset lookups before the specification lookups; the engine is the only value
        /// handled in the second group.
        /// </summary>
        private static void SaveNewTLValues(IVinDecoderCriteria AssetCriteria)
        {
            SaveAssetTLValues(AssetCriteria);
            SaveAssetStandardSpecificationTLValues(AssetCriteria);
        }

        /// <summary>
        /// Each lookup value is saved only when present, still new, and not found by its text; a
        /// Check helper may instead swap in the stored record. Make is handled before Model so a
        /// newly saved make has an ID the model can take.
        /// </summary>
        private static void SaveAssetTLValues(IVinDecoderCriteria AssetCriteria)
        {
            if (AssetCriteria.Make != null && AssetCriteria.Make.IsNew && !CheckMakeExists(AssetCriteria))
            {
                // New lookup values are saved as not obsolete.
                AssetCriteria.Make.IsObsolete = false;
                // Save returns the saved copy, so it replaces the criteria's make and later steps
                // see its new ID.
                AssetCriteria.Make = AssetCriteria.Make.Save();
            }           

            // A model is considered only when a make is also present, because both the existence
            // check and the MakeID default read the make.
            if (AssetCriteria.Model != null && AssetCriteria.Model.IsNew && AssetCriteria.Make != null && !CheckModelExists(AssetCriteria))
            {
                // A model with MakeID 0 is tied to the make resolved or saved above. Example:
                // model MakeID 0 and make saved with ID 42 gives model MakeID 42.
                if (AssetCriteria.Model.MakeID == 0)
                {
                    AssetCriteria.Model.MakeID = AssetCriteria.Make.MakeID;
                }
                AssetCriteria.Model.IsObsolete = false;
                AssetCriteria.Model = AssetCriteria.Model.Save();
            }

            // The drive train is looked up by its description before a new one is saved.
            if (AssetCriteria.DriveTrain != null && AssetCriteria.DriveTrain.IsNew && !CheckDriveTrainExists(AssetCriteria))
            {
                AssetCriteria.DriveTrain.IsObsolete = false;
                AssetCriteria.DriveTrain = AssetCriteria.DriveTrain.Save();
            }
        }

        /// <summary>
        /// Only the engine is handled here, under the same rules as the asset lookups.
        /// </summary>
        private static void SaveAssetStandardSpecificationTLValues(IVinDecoderCriteria AssetCriteria)
        {
            if (AssetCriteria.Engine != null && AssetCriteria.Engine.IsNew && !CheckEngineExists(AssetCriteria))
            {
                AssetCriteria.Engine.IsObsolete = false;
                AssetCriteria.Engine = AssetCriteria.Engine.Save();
            }
        }

        /// <summary>
        /// Adds an AssetEngine row linking the asset to the decoded engine unless the asset's
        /// engine list already holds that EngineID, so running the decoder twice does not add a
        /// second link. Example: the list already holds engine 7 and the decoded engine is 7, so
        /// nothing is saved.
        /// </summary>
        private static void SaveAssetStandardSpecification(IVinDecoderCriteria AssetCriteria, int AssetID)
        {
            // The engine list is loaded for the given asset ID, which is why callers pass the ID
            // of the asset they just saved.
            if (AssetCriteria.Engine != null && AssetEngineInfoList.GetInfoList(AssetID).FirstOrDefault(engine => engine.EngineID == AssetCriteria.Engine.EngineID) == null)
            {
                AssetEngine assetEngine = AssetEngine.NewAssetEngine();
                assetEngine.AssetID = AssetID;
                assetEngine.EngineID = AssetCriteria.Engine.EngineID;
                assetEngine.Save();
            }
        }
        #endregion

        #region Check TLExists
        /// <summary>
        /// Any exception from the lookup is read as "not found", so a lookup failing for any reason
        /// leads the caller to save a new make. When the make exists and the criteria's MakeID is 0
        /// or less, the criteria's make is replaced with the stored record; a positive MakeID is
        /// kept.
        /// </summary>
        private static bool CheckMakeExists(IVinDecoderCriteria AssetCriteria)
        {
            try
            {
                // The make is matched by its text, not by its ID.
                var makeInfo = TLMakeInfo.GetInfo(AssetCriteria.Make.Make);
                if (AssetCriteria.Make.MakeID <= 0)
                {
                    // Swapping in the stored record gives the criteria a real MakeID for the asset
                    // and the model steps that follow.
                    AssetCriteria.Make = TLMake.Get(makeInfo.MakeID);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same pattern as CheckMakeExists: any exception means not found, and a found model
        /// replaces the criteria's one only when its ModelID is 0 or less.
        /// </summary>
        private static bool CheckModelExists(IVinDecoderCriteria AssetCriteria)
        {
            try
            {
                // The model is matched by name within the make's ID, so the make must already be
                // resolved; the same name under a different make does not count.
                var modelInfo = TLModelInfo.GetInfo(AssetCriteria.Make.MakeID, AssetCriteria.Model.Model);
                if (AssetCriteria.Model.ModelID <= 0)
                {
                    AssetCriteria.Model = TLModel.Get(modelInfo.ModelID);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same pattern for drive trains; a found record replaces the criteria's one only when
        /// DriveTrainID is 0 or less.
        /// </summary>
        private static bool CheckDriveTrainExists(IVinDecoderCriteria AssetCriteria)
        {
            try
            {
                // Matched on description, and the stored record is then loaded by its DriveTrain
                // code rather than a numeric ID.
                var driveTrainInfo = TLDriveTrainInfo.GetInfoByDesc(AssetCriteria.DriveTrain.DriveTrainDesc);
                if (AssetCriteria.DriveTrain.DriveTrainID <= 0)
                {
                    AssetCriteria.DriveTrain = TLDriveTrain.Get(driveTrainInfo.DriveTrain);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }        

        /// <summary>
        /// Same pattern for engines, matched on the engine text; a found record replaces the
        /// criteria's one only when EngineID is 0 or less.
        /// </summary>
        private static bool CheckEngineExists(IVinDecoderCriteria AssetCriteria)
        {
            try
            {
                var engineInfo = TLEngineInfo.GetInfo(AssetCriteria.Engine.Engine);
                if (AssetCriteria.Engine.EngineID <= 0)
                {
                    AssetCriteria.Engine = TLEngine.Get(engineInfo.EngineID);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Business Rules

        /// <summary>
        /// The base rules are added first, then the rules below for required fields, lengths and
        /// minimum IDs.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // The rule set is chosen before any rule is added, so every rule below belongs to the
            // Default set.
            BusinessRules.RuleSet = "Default";
            // Required fails on a null or empty string, so a blank asset number breaks this rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetNumberProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetNumberProperty, 20));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetOrganizationProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetOrganizationProperty, 3));
            // AssetStatus is optional but limited to a single character.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetStatusProperty, 1));
            // MakeID and ModelID must be at least 1, so the default 0 of a new asset is broken
            // until set. Example: 0 fails, 1 passes.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(MakeIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(ModelIDProperty, 1));
            // The weight limit applies to every asset; a null weight is not range-checked.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(GrossVehicleWeightProperty, 9999999));
            // BillCode is required and at most three characters.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(BillCodeProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(BillCodeProperty, 3));
            // DriveTrain has a length limit but no Required rule, so an empty value passes and the
            // insert then sends null.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(DriveTrainProperty, 4));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(LicenseProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(LicenseProperty, 10));
            // The three serial number fields share the 25-character limit, but only SerialNumber
            // is required.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(SerialNumberProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(SerialNumberProperty, 25));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(BodySerialNumberProperty, 25));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ChassisSerialNumberProperty, 25));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(LocationProperty, 6));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MonitorGroupProperty, 4));
            // AssetShop is required and at most three characters; the same pairing applies to
            // Class, AssetDepartment and Availability with their own limits.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetShopProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetShopProperty, 3));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(SiteProperty, 10));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ClassProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ClassProperty, 10));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetDepartmentProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetDepartmentProperty, 10));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AvailabilityProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AvailabilityProperty, 4));
            // StateID must be at least 1, so the default 0 breaks this rule until a state is
            // chosen.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(StateIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ZipCodeProperty, 10));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FleetNumberProperty, 20));
        }
        #endregion
    }
}
