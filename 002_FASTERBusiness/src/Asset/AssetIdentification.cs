/*
 * Represents one asset's identification record as a CSLA editable object. Get loads it from
 * faster.AssetIdentificationGet, whose second result set fills the usage list, and stores a
 * checksum taken from the field manager. Save checks asset permissions. DataPortal_Update then
 * works inside one transaction scope: it re-reads the row to compare checksums, looks for a
 * duplicate number when the number or organization changed, and refuses Active assets with open
 * work orders or direct charges. It then writes through faster.AssetUpdate, saves the usage list
 * and fetches the row again to reset the checksum and the originals. Validation rules live in a
 * Default and a WebApi rule set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Security.Principal;

using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Properties are CSLA managed fields. Data access reads and writes them with ReadProperty and
    /// LoadProperty, which skip authorization and rules and do not mark the object dirty. Callers
    /// go through GetProperty and SetProperty in the public accessors. Only properties with setters
    /// can be edited by callers; the rest are filled by Fetch or DataPortal_Update.
    /// </summary>
    [Serializable]
    public class AssetIdentification : BusinessBase<AssetIdentification>
    {
        #region Properties

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<string> AssetCommentProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetComment", "Asset Comment"));
        /// <summary>
        /// Properties registered with a lambda take their name from the selected property. The
        /// others spell the name out as a string and add a friendly name, and a rename of the
        /// public property does not update that string.
        /// </summary>
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(c => c.AssetDepartment);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        private static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("PriorityID", "ID"));
        private static readonly PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(c => c.AssetShop);
        private static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(c => c.AssetStatus);
        private static readonly PropertyInfo<string> AssetStatusDescProperty = RegisterProperty<string>(c => c.AssetStatusDesc);
        private static readonly PropertyInfo<string> AvailabilityProperty = RegisterProperty<string>(c => c.Availability);
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
        private static readonly PropertyInfo<string> VehicleEquivalencyClassCodeProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassCode);
        /// <summary>
        /// Code and description of the vehicle equivalency class are only loaded from the row; they
        /// have no setters and are not among the faster.AssetUpdate parameters.
        /// </summary>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassDescProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassDesc);
        /// <summary>
        /// Display text composed by Fetch from the description and code above; see the worked
        /// example there.
        /// </summary>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClass);
        private static readonly PropertyInfo<int?> ColorIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("ColorID", "Color ID"));
        private static readonly PropertyInfo<string> DriveTrainProperty = RegisterProperty<string>(new PropertyInfo<string>("DriveTrain", "Drive Train"));
        private static readonly PropertyInfo<int?> GrossVehicleWeightProperty = RegisterProperty<int?>(c => c.GrossVehicleWeight);
        private static readonly PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("InServiceDate", "In Service Date"));
        private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        private static readonly PropertyInfo<string> LocationProperty = RegisterProperty<string>(new PropertyInfo<string>("Location", "Location"));
        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("MakeID", "Make ID"));
        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(new PropertyInfo<int>("ModelID", "Model ID"));
        private static readonly PropertyInfo<string> MonitorGroupProperty = RegisterProperty<string>(new PropertyInfo<string>("MonitorGroup", "Monitor Group"));
        private static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
        private static readonly PropertyInfo<string> BodySerialNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("BodySerialNumber", "Body Serial Number"));
        private static readonly PropertyInfo<string> ChassisSerialNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("ChassisSerialNumber", "Chassis Serial Number"));
        private static readonly PropertyInfo<string> SiteProperty = RegisterProperty<string>(new PropertyInfo<string>("Site", "Site"));
        private static readonly PropertyInfo<Int16> YearProperty = RegisterProperty<Int16>(c => c.Year);
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        /// <summary>
        /// Derived in Fetch as "department [description]". It is not among the faster.AssetUpdate
        /// parameters, so its value is rebuilt by every fetch.
        /// </summary>
        private static readonly PropertyInfo<string> DepartmentDescExProperty = RegisterProperty<string>(new PropertyInfo<string>("DepartmentDescEx", "Department Description Extended"));
        private static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(new PropertyInfo<string>("PriorityDesc", "Priority Description"));
        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(c => c.AssetShopDesc);
        private static readonly PropertyInfo<string> AvailabilityDescProperty = RegisterProperty<string>(c => c.AvailabilityDesc);
        private static readonly PropertyInfo<DateTime?> StartTimeProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("StartTime", "Start Time"));
        private static readonly PropertyInfo<DateTime?> EndTimeProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("EndTime", "End Time"));
        /// <summary>
        /// Per-day availability flags, nullable so an absent value stays null; Fetch loads them,
        /// but they are not among the faster.AssetUpdate parameters.
        /// </summary>
        private static readonly PropertyInfo<bool?> IsAvailableSunProperty = RegisterProperty<bool?>(new PropertyInfo<bool?>("IsAvailableSun", "Is Available Sunday"));
        private static readonly PropertyInfo<bool?> IsAvailableMonProperty = RegisterProperty<bool?>(new PropertyInfo<bool?>("IsAvailableMon", "Is Available Monday"));
        private static readonly PropertyInfo<bool?> IsAvailableTueProperty = RegisterProperty<bool?>(new PropertyInfo<bool?>("IsAvailableTue", "Is Available Tuesday"));
        private static readonly PropertyInfo<bool?> IsAvailableWedProperty = RegisterProperty<bool?>(new PropertyInfo<bool?>("IsAvailableWed", "Is Available Wednesday"));
        private static readonly PropertyInfo<bool?> IsAvailableThuProperty = RegisterProperty<bool?>(new PropertyInfo<bool?>("IsAvailableThu", "Is Available Thursday"));
        private static readonly PropertyInfo<bool?> IsAvailableFriProperty = RegisterProperty<bool?>(new PropertyInfo<bool?>("IsAvailableFri", "Is Available Friday"));
        private static readonly PropertyInfo<bool?> IsAvailableSatProperty = RegisterProperty<bool?>(new PropertyInfo<bool?>("IsAvailableSat", "Is Available Saturday"));
        private static readonly PropertyInfo<bool?> IsExcludeHolidayProperty = RegisterProperty<bool?>(new PropertyInfo<bool?>("IsExcludeHoliday", "Is Exclude Holiday"));
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
        private static readonly PropertyInfo<string> ColorProperty = RegisterProperty<string>(new PropertyInfo<string>("Color", "Color"));
        private static readonly PropertyInfo<string> DriveTrainDescProperty = RegisterProperty<string>(new PropertyInfo<string>("DriveTrainDesc", "Drive Train Description"));
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        private static readonly PropertyInfo<string> MonitorGroupDescProperty = RegisterProperty<string>(new PropertyInfo<string>("MonitorGroupDesc", "Monitor Group Description"));
        private static readonly PropertyInfo<string> SiteDescProperty = RegisterProperty<string>(new PropertyInfo<string>("SiteDesc", "Site Description"));
        /// <summary>
        /// Unlike the other registrations, these three are public, so code outside this class can
        /// refer to them directly.
        /// </summary>
        public static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(new PropertyInfo<string>("FileName", "File Name"));
        public static readonly PropertyInfo<byte[]> AssetThumbnailProperty = RegisterProperty<byte[]>(new PropertyInfo<byte[]>("AssetThumbnail", "Asset Thumbnail"));
        public static readonly PropertyInfo<string> AssetFileExtensionProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetFileExtension", "Asset File Extension"));
        private static readonly PropertyInfo<int> StateIDProperty = RegisterProperty<int>(new PropertyInfo<int>("StateID", "State ID"));
        private static readonly PropertyInfo<string> ZipCodeProperty = RegisterProperty<string>(new PropertyInfo<string>("ZipCode", "Zip Code"));
        private static readonly PropertyInfo<string> FleetNumberProperty = RegisterProperty<string>(c => c.FleetNumber);
        /// <summary>
        /// Child collection loaded from the second result set of faster.AssetIdentificationGet and
        /// saved by DataPortal_Update after the asset row is written. Callers reach it only through
        /// the read-only UsageList property.
        /// </summary>
        private static readonly PropertyInfo<AssetUsageList> UsageListProperty = RegisterProperty<AssetUsageList>(new PropertyInfo<AssetUsageList>("UsageList", "Usage List"));
        /// <summary>
        /// Copies of AssetNumber and AssetOrganization as last loaded; CheckUpdate compares the
        /// current values with these to decide whether a duplicate lookup is needed at all.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalAssetNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalAssetNumber", "Original Asset Number"));
        private static readonly PropertyInfo<string> OriginalAssetOrganizationProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalAssetOrganization", "Original Asset Organization"));
        private static readonly PropertyInfo<string> FuelNumberProperty = RegisterProperty<string>(c => c.FuelNumber);
        private static readonly PropertyInfo<string> FuelCardNumberProperty = RegisterProperty<string>(c => c.FuelCardNumber);

        /// <summary>
        /// Checksum taken from the field manager at the end of Fetch. CheckConcurrency compares it
        /// with the checksum of a freshly fetched copy. No setter recomputes it, so editing
        /// properties leaves it unchanged until the next fetch.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(new PropertyInfo<UInt32>("Crc32", "Checksum"));

        /// <summary>
        /// Text state name. Fetch does not load it, and it is not among the faster.AssetUpdate
        /// parameters. It is set through the State property and passed to StateIsExistsRule
        /// together with StateIDProperty in the WebApi rule set.
        /// </summary>
        private static readonly PropertyInfo<string> StateProperty = RegisterProperty<string>(c => c.State);

        #endregion Properties

        #region Construction and Factory Methods

        /// <summary>
        /// Parameterless constructor used by the data portal when it creates instances for
        /// DataPortal.Create and DataPortal.Fetch. Callers go through NewAssetIdentification or Get
        /// instead.
        /// </summary>
        private AssetIdentification() { }

        /// <summary>
        /// Builds a loaded object from a reader already positioned on a row; CheckConcurrency uses
        /// it for the stored copy. MarkOld runs first so the object counts as existing rather than
        /// new. Fetch then loads the fields and also advances the reader to its next result set for
        /// the usage list.
        /// </summary>
        internal AssetIdentification(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Returns AssetID as the object's identity value. On an object made by
        /// NewAssetIdentification nothing has loaded it, so it is the int default, 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }

        #endregion Construction and Factory Methods

        #region Data Access Methods

        /// <summary>
        /// Permission checks used by the factory methods and by Save, each forwarding one AssetPerm
        /// value to AssetPermission.Check. Adding and editing share AssetIdentificationEdit.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetIdentificationEdit);
        }

        /// <summary>
        /// View permission, checked by Get before any fetch is attempted.
        /// </summary>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetIdentificationView);
        }

        /// <summary>
        /// Delete has its own permission; Save asks for it when the object is marked deleted.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetIdentificationDelete);
        }

        /// <summary>
        /// Same permission as CanAddObject, so a user allowed to edit is also allowed to create.
        /// </summary>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetIdentificationEdit);
        }

        /// <summary>
        /// Checks add permission before anything else, so a user without it gets a
        /// SecurityException and no object. Otherwise the data portal runs DataPortal_Create
        /// locally.
        /// </summary>
        public static AssetIdentification NewAssetIdentification()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetIdentification"));
            }

            return DataPortal.Create<AssetIdentification>();
        }

        /// <summary>
        /// Throws SecurityException without view permission. Otherwise the data portal calls
        /// DataPortal_Fetch with assetID, which throws DataPortalException when no row comes back.
        /// </summary>
        public static AssetIdentification Get(int assetID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetIdentification"));
            }

            return DataPortal.Fetch<AssetIdentification>(assetID);
        }

        /// <summary>
        /// Marked obsolete with the error flag set to true, so any call to it fails to compile.
        /// Deletion goes through the object instead, and Save then asks for delete permission.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetIdentification"));
            }

            DataPortal.Delete<AssetIdentification>(new SingleCriteria<AssetIdentification, int>(assetID));
        }

        /// <summary>
        /// Hides BusinessBase.Save with permission checks in the order delete, add, edit. The edit
        /// check applies to every save, so a new object needs add and edit permission and a deleted
        /// one needs both delete and edit. Each failure throws SecurityException with its own
        /// resource message before any data access.
        /// </summary>
        public new AssetIdentification Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetIdentification"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetIdentification"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetIdentification"));
            }

            return base.Save();
        }

        /// <summary>
        /// RunLocal makes the data portal run this on the calling side. It loads nothing, so every
        /// field keeps its type default, such as 0 for MakeID and StateID, and CheckObjectRules is
        /// then called on those defaults.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Reads one asset by ID through faster.AssetIdentificationGet and uses only the first row.
        /// With no row it throws a DataPortalException with the AssetIdentificationGet message
        /// instead of returning an empty object. DataPortal_Update also calls this after writing,
        /// to reload the saved row into the same instance.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetIdentificationGet"))
            {
                cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetID", criteria));
                // The reader stays open across both result sets, because Fetch moves from the
                // asset row to the usage rows before this using block disposes it.
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (rdr.Read())
                    {
                        Fetch(rdr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.AssetIdentificationGet, this);
                    }
                }
            }
        }


        /// <summary>
        /// Copies one row into the managed fields with LoadProperty. Derived texts are built after
        /// their sources are loaded, and the original number and organization are copied. The
        /// reader then moves to the usage result set, and the checksum is taken last, after every
        /// other field here has been loaded.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetCommentProperty, rdr.GetNullableString("AssetComment"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(AssetDepartmentProperty, rdr.GetString("AssetDepartment"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(AssetShopProperty, rdr.GetString("AssetShop"));
            LoadProperty(AssetStatusProperty, rdr.GetString("AssetStatus"));
            LoadProperty(AssetStatusDescProperty, rdr.GetString("AssetStatusDesc"));
            LoadProperty(AvailabilityProperty, rdr.GetString("Availability"));
            LoadProperty(ClassProperty, rdr.GetString("Class"));
            LoadProperty(VehicleEquivalencyClassCodeProperty, rdr.GetNullableString("VehicleEquivalencyClassCode"));
            LoadProperty(VehicleEquivalencyClassDescProperty, rdr.GetNullableString("VehicleEquivalencyClassDesc"));
            // Example: description "Light Truck" and code "LT" give "Light Truck [LT]", and both
            // null or whitespace give an empty string. When only one is present, the other slot
            // formats as empty, so code "LT" alone gives " [LT]".
            if (string.IsNullOrWhiteSpace(ReadProperty(VehicleEquivalencyClassCodeProperty)) && string.IsNullOrWhiteSpace(ReadProperty(VehicleEquivalencyClassDescProperty)))
            {
                LoadProperty(VehicleEquivalencyClassProperty, string.Empty);
            }
            else
            {
                LoadProperty(VehicleEquivalencyClassProperty, string.Format("{0} [{1}]", ReadProperty(VehicleEquivalencyClassDescProperty), ReadProperty(VehicleEquivalencyClassCodeProperty)));
            }
            
            LoadProperty(ColorIDProperty, rdr.GetNullableInt32("ColorID"));
            LoadProperty(DriveTrainProperty, rdr.GetNullableString("DriveTrain"));
            LoadProperty(GrossVehicleWeightProperty, rdr.GetNullableInt32("GrossVehicleWeight"));
            LoadProperty(InServiceDateProperty, rdr.GetNullableDateTime("InServiceDate"));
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
            // Built with no empty check, unlike VehicleEquivalencyClass: department "D01" with
            // DepartmentDesc "Fleet" gives "D01 [Fleet]", and with a null description it gives
            // "D01 []". It reads both sources back with ReadProperty, so it must stay after their
            // loads.
            LoadProperty(DepartmentDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetDepartmentProperty), ReadProperty(DepartmentDescProperty)));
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
            LoadProperty(FileNameProperty, rdr.GetNullableString("FileName"));
            LoadProperty(AssetFileExtensionProperty, rdr.GetNullableString("AssetFileExtension"));
            LoadProperty(FuelNumberProperty, rdr.GetNullableString("FuelNumber"));
            LoadProperty(FuelCardNumberProperty, rdr.GetNullableString("FuelCardNumber"));

            // The column is read through the indexer so DBNull can be detected. When it is null
            // the property is not loaded, so the field keeps whatever it already held, which is
            // null on a freshly constructed object.
            if (rdr["AssetThumbnail"] != DBNull.Value)
                LoadProperty(AssetThumbnailProperty, (byte[])rdr["AssetThumbnail"]);

            // The fetched number and organization are kept separately so that CheckUpdate can tell
            // whether either one was edited. They have no public setters, and are reset by a
            // fetch, which also follows a successful update.
            LoadProperty(OriginalAssetNumberProperty, ReadProperty(AssetNumberProperty));
            LoadProperty(OriginalAssetOrganizationProperty, ReadProperty(AssetOrganizationProperty));
            // Read with the non-nullable GetInt32; the Default rule set requires StateID to be at
            // least 1.
            LoadProperty(StateIDProperty, rdr.GetInt32("StateID"));
            LoadProperty(ZipCodeProperty, rdr.GetNullableString("ZipCode"));
            LoadProperty(FleetNumberProperty, rdr.GetNullableString("FleetNumber"));
            // Moves to the second result set of the same call, from which
            // AssetUsageList.GetAssetUsageList builds the child list. These two lines must stay
            // after every read of the asset row.
            rdr.NextResult();
            LoadProperty(UsageListProperty, AssetUsageList.GetAssetUsageList(rdr));
            // Computed after the usage list and every other field are loaded. CheckConcurrency
            // gets the stored copy's checksum through this same Fetch, so both sides are taken the
            // same way.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs the pre-update checks and the write in one TransactionScope, so anything written
        /// inside it, including the usage list update, is rolled back if a later step throws. The
        /// order is concurrency, duplicate number, open work orders, then faster.AssetUpdate, the
        /// output ModifiedDate, the usage list and a re-fetch. A check that throws does so before
        /// any write.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                Function.CheckYearRange(ReadProperty(YearProperty), this);

                // Compares this object's checksum with one computed from the row now stored. If
                // another save has changed the row since this object was fetched, the checksums
                // are expected to differ, and the update stops before anything is written.
                CheckConcurrency(ReadProperty(AssetIDProperty));
                // Passes the current number and organization; CheckUpdate only queries the
                // database when they differ from the originals loaded by Fetch.
                CheckUpdate(ReadProperty(AssetNumberProperty), ReadProperty(AssetOrganizationProperty));
                // Only an asset whose status is Active is checked; for any other status the call
                // returns at once.
                CheckOpenWorkOrderOrDirectChargeForAsset(ReadProperty(AssetIDProperty), ReadProperty(AssetStatusProperty));

                using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetUpdate"))
                {
                    // ModifiedUserID is set from the current identity before the parameter below
                    // reads it. The cast throws if the principal's identity is not a
                    // ZENNOTIAIdentity.
                    LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetComment", ReadProperty(AssetCommentProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetOrganization", ReadProperty(AssetOrganizationProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetDepartment", ReadProperty(AssetDepartmentProperty)));
                    // Output parameter filled by the procedure. It is cast to DateTime after
                    // ExecuteNonQuery, so the procedure has to set it for that cast to succeed.
                    cmd.Parameters.Add(cMgr.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetNumber", ReadProperty(AssetNumberProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetShop", ReadProperty(AssetShopProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetStatus", ReadProperty(AssetStatusProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_Availability", ReadProperty(AvailabilityProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_Class", ReadProperty(ClassProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_ColorID", ReadProperty(ColorIDProperty)));
                    string driveTrain = ReadProperty(DriveTrainProperty);
                    // An empty drive train is sent as null rather than as an empty string.
                    // MonitorGroup, Site, ZipCode and FleetNumber below get the same treatment,
                    // while strings such as Location and License are passed as they are.
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_DriveTrain", (string.IsNullOrEmpty(driveTrain) ? null : driveTrain)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_GrossVehicleWeight", ReadProperty(GrossVehicleWeightProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_InServiceDate", ReadProperty(InServiceDateProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_License", ReadProperty(LicenseProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_Location", ReadProperty(LocationProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_ModelID", ReadProperty(ModelIDProperty)));
                    string monitorGroup = ReadProperty(MonitorGroupProperty);
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_MonitorGroup", (string.IsNullOrEmpty(monitorGroup) ? null : monitorGroup)));
                    // The parameter's DbType is set to Binary explicitly after creation, so its
                    // type does not depend on the value passed, which is null when no thumbnail
                    // was loaded or set.
                    System.Data.Common.DbParameter param = cMgr.CreateParameter("@p_Image", ReadProperty(AssetThumbnailProperty));
                    param.DbType = System.Data.DbType.Binary;
                    cmd.Parameters.Add(param);
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_FileName", ReadProperty(FileNameProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetFileExtension", ReadProperty(AssetFileExtensionProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_FuelNumber", ReadProperty(FuelNumberProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_FuelCardNumber", ReadProperty(FuelCardNumberProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_SerialNumber", ReadProperty(SerialNumberProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_BodySerialNumber", ReadProperty(BodySerialNumberProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_ChassisSerialNumber", ReadProperty(ChassisSerialNumberProperty)));
                    string site = ReadProperty(SiteProperty);
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_Site", (string.IsNullOrEmpty(site) ? null : site)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_Year", ReadProperty(YearProperty)));
                    // Sends the current identity's name, separate from the numeric ModifiedUserID
                    // sent above.
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_StateID", ReadProperty(StateIDProperty)));
                    // An empty zip code or fleet number goes out as null, like DriveTrain; each
                    // property is read once for the test and again for the value.
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_ZipCode", (string.IsNullOrEmpty(ReadProperty(ZipCodeProperty))) ? (object)null : ReadProperty(ZipCodeProperty)));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_FleetNumber", (string.IsNullOrEmpty(ReadProperty(FleetNumberProperty))) ? (object)null : ReadProperty(FleetNumberProperty)));

                    // The row count from faster.AssetUpdate goes to Function.CheckRowsAffected
                    // together with the AssetIdentificationUpdate message. The remaining steps run
                    // only if that call returns.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetIdentificationUpdate, this);

                    // ModifiedDate comes from the database, not the client clock, and the re-fetch
                    // below loads it again from the stored row.
                    LoadProperty(ModifiedDateProperty, ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value));

                    // The usage list is saved after the asset row and inside the same transaction
                    // scope, and it receives this object.
                    ReadProperty(UsageListProperty).Update(this);

                    // The DataPortal_Fetch call just after loads these same two fields again from
                    // the stored row.
                    LoadProperty(OriginalAssetNumberProperty, ReadProperty(AssetNumberProperty));
                    LoadProperty(OriginalAssetOrganizationProperty, ReadProperty(AssetOrganizationProperty));
                    // The row just written is read back, refreshing the descriptions derived from
                    // it (DepartmentDesc, DepartmentDescEx, ...), so the next Save compares
                    // against that row rather than the row first fetched.
                    DataPortal_Fetch(ReadProperty(AssetIDProperty));
                }
            }
        }


        /// <summary>
        /// Blocks a save that gives the asset a number and organization pair already present. When
        /// Function.GetChangeState reports no change from the originals, it returns without a
        /// database call. This also stops the asset's own row from matching itself. Example:
        /// original "A100"/"ORG1" and current "A200"/"ORG1" run fafaster.AssetNumberIsExists for
        /// A200 in ORG1, and a returned value throws EntityExist.
        /// </summary>
        private void CheckUpdate(string assetNumber, string assetOrganization)
        {
            bool exists = false;
            if (Function.GetChangeState(ReadProperty(OriginalAssetNumberProperty), assetNumber, ReadProperty(OriginalAssetOrganizationProperty),
                                        assetOrganization).Equals(ChangeState.None))
            {
                return;
            }

            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetNumberIsExists"))
            {
                cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetNumber", assetNumber));
                cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetOrganization", assetOrganization));
                // ExecuteScalar returns null when the query yields no rows, which makes exists
                // false. A DBNull in the first column is not null, so it counts as existing.
                exists = !(object.Equals(cmd.ExecuteScalar(), null));
            }
            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Optimistic concurrency check. It re-reads the stored row into a separate
        /// AssetIdentification, whose constructor runs Fetch and so computes its own checksum. A
        /// missing row throws EntityNotExist, and a checksum different from this object's throws
        /// ConcurrencyException; both messages are formatted with the class name.
        /// </summary>
        private void CheckConcurrency(int assetID)
        {
            AssetIdentification current = null;
            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetIdentificationGet"))
            {
                cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetID", assetID));
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (rdr.Read())
                    {
                        // The temporary copy is built with the internal constructor, so it is
                        // marked old and loads its usage list too. It is only compared, never
                        // saved.
                        current = new AssetIdentification(rdr);
                    }
                }
            }
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, this.GetType().Name), this);
            }
            // Equals(false) negates the comparison, so unequal checksums throw. Example: this
            // object was fetched with checksum 100, then another save makes the stored copy give
            // 250, and the update is refused. Only a new fetch resets Crc32, so this object must
            // be fetched again before its changes can be saved.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, this.GetType().Name), this);
            }
        }


        /// <summary>
        /// Refuses the update of an Active asset while any work order or direct charge for it is
        /// still open. The status is compared as a string with AssetStatus.Active.ToString(), and
        /// other statuses return before any database call. Maint.WorkOrderGet is asked first, and
        /// Maint.DirectChargeGet only when no work order is found; both pass
        /// IsNonClosedNotObsoleted as true through one connection manager.
        /// </summary>
        private void CheckOpenWorkOrderOrDirectChargeForAsset(int assetID, string status)
        {
            bool exists = false;
            if (status != FASTER.Application.Common.AssetStatus.Active.ToString())
                return;

            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_IsNonClosedNotObsoleted", true));
                    exists = !(object.Equals(cmd.ExecuteScalar(), null));
                }
                // Skipped once a work order is found, because one match is already enough to
                // throw.
                if (!exists)
                {
                    using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "Maint.DirectChargeGet"))
                    {
                        cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetID", assetID));
                        cmd.Parameters.Add(cMgr.CreateParameter("@p_IsNonClosedNotObsoleted", true));
                        exists = !(object.Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }
            // A single exception covers both cases, so its message does not say which kind of
            // record was found.
            if (exists)
            {
                throw new DataPortalException(StringResources.AssetHasOpenWorkOrderDirectCharge, this);
            }
        }
        #endregion Data Access Methods

        #region Properties and Methods

        /// <summary>
        /// No setter: the ID is only ever loaded from the database.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public string AssetComment
        {
            get { return GetProperty(AssetCommentProperty); }
            set { SetProperty(AssetCommentProperty, value); }
        }

        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }

        /// <summary>
        /// Returned through Function.ToLocalTime, leaving the field as it was read; there is no
        /// setter.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
            set { SetProperty(AssetDepartmentProperty, value); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Loaded by Fetch, then overwritten with the current identity's UserId when an update
        /// builds its command.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Changing this or AssetOrganization makes the next update run the duplicate lookup in
        /// CheckUpdate.
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        public int? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
            set { SetProperty(PriorityIDProperty, value); }
        }

        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
            set { SetProperty(AssetShopProperty, value); }
        }

        /// <summary>
        /// The update compares this value with AssetStatus.Active.ToString() to decide whether to
        /// look for open work orders and direct charges. Both rule sets cap it at one character.
        /// </summary>
        public string AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
            set { SetProperty(AssetStatusProperty, value); }
        }

        /// <summary>
        /// Like the other description properties with setters, this is not among the
        /// faster.AssetUpdate parameters, so a value set here is replaced by the re-fetch after a
        /// save.
        /// </summary>
        public string AssetStatusDesc
        {
            get { return GetProperty(AssetStatusDescProperty); }
            set { SetProperty(AssetStatusDescProperty, value); }
        }
        
        public string Availability
        {
            get { return GetProperty(AvailabilityProperty); }
            set { SetProperty(AvailabilityProperty, value); }
        }

        public string Class
        {
            get { return GetProperty(ClassProperty); }
            set { SetProperty(ClassProperty, value); }
        }

        public string VehicleEquivalencyClassCode
        {
            get { return GetProperty(VehicleEquivalencyClassCodeProperty); }
        }

        public string VehicleEquivalencyClassDesc
        {
            get { return GetProperty(VehicleEquivalencyClassDescProperty); }
        }

        /// <summary>
        /// Read-only text composed in Fetch from the class description and code.
        /// </summary>
        public string VehicleEquivalencyClass
        {
            get { return GetProperty(VehicleEquivalencyClassProperty); }
        }

        public int? ColorID
        {
            get { return GetProperty(ColorIDProperty); }
            set { SetProperty(ColorIDProperty, value); }
        }

        public string DriveTrain
        {
            get { return GetProperty(DriveTrainProperty); }
            set { SetProperty(DriveTrainProperty, value); }
        }

        public int? GrossVehicleWeight
        {
            get { return GetProperty(GrossVehicleWeightProperty); }
            set { SetProperty(GrossVehicleWeightProperty, value); }
        }

        public DateTime? InServiceDate
        {
            get { return Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
            set { SetProperty(InServiceDateProperty, Function.ToUtc(value)); }
        }

        public string License
        {
            get { return GetProperty(LicenseProperty); }
            set { SetProperty(LicenseProperty, value); }
        }

        public string Location
        {
            get { return GetProperty(LocationProperty); }
            set { SetProperty(LocationProperty, value); }
        }

        /// <summary>
        /// The Default rule set requires at least 1, so an object from NewAssetIdentification,
        /// whose MakeID is 0, breaks that rule until it is set. The WebApi set instead passes
        /// MakeIDProperty to MakeIsExistsRule.
        /// </summary>
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }

        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            set { SetProperty(ModelIDProperty, value); }
        }

        public string MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
            set { SetProperty(MonitorGroupProperty, value); }
        }
        
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }

        public string BodySerialNumber
        {
            get { return GetProperty(BodySerialNumberProperty); }
            set { SetProperty(BodySerialNumberProperty, value); }
        }

        public string ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
            set { SetProperty(ChassisSerialNumberProperty, value); }
        }

        public string Site
        {
            get { return GetProperty(SiteProperty); }
            set { SetProperty(SiteProperty, value); }
        }

        public Int16 Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
            set { SetProperty(DepartmentDescProperty, value); }
        }

        /// <summary>
        /// Its setter changes only this derived text; AssetDepartment and DepartmentDesc keep their
        /// values.
        /// </summary>
        public string DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
            set { SetProperty(DepartmentDescExProperty, value); }
        }

        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
            set { SetProperty(PriorityDescProperty, value); }
        }

        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
            set { SetProperty(AssetShopDescProperty, value); }
        }

        public string AvailabilityDesc
        {
            get { return GetProperty(AvailabilityDescProperty); }
            set { SetProperty(AvailabilityDescProperty, value); }
        }

        public DateTime? StartTime
        {
            get { return Function.ToLocalTime(GetProperty(StartTimeProperty)); }
            set { SetProperty(StartTimeProperty, Function.ToUtc(value)); }
        }

        public DateTime? EndTime
        {
            get { return Function.ToLocalTime(GetProperty(EndTimeProperty)); }
            set { SetProperty(EndTimeProperty, Function.ToUtc(value)); }
        }

        public bool? IsAvailableSun
        {
            get { return GetProperty(IsAvailableSunProperty); }
            set { SetProperty(IsAvailableSunProperty, value); }
        }

        public bool? IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
            set { SetProperty(IsAvailableMonProperty, value); }
        }

        public bool? IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
            set { SetProperty(IsAvailableTueProperty, value); }
        }

        public bool? IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
            set { SetProperty(IsAvailableWedProperty, value); }
        }

        public bool? IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
            set { SetProperty(IsAvailableThuProperty, value); }
        }

        public bool? IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
            set { SetProperty(IsAvailableFriProperty, value); }
        }

        public bool? IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
            set { SetProperty(IsAvailableSatProperty, value); }
        }

        public bool? IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
            set { SetProperty(IsExcludeHolidayProperty, value); }
        }

        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
            set { SetProperty(ClassDescProperty, value); }
        }

        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        public string DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
            set { SetProperty(DriveTrainDescProperty, value); }
        }

        public string Make
        {
            get { return GetProperty(MakeProperty); }
            set { SetProperty(MakeProperty, value); }
        }

        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        public string MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
            set { SetProperty(MonitorGroupDescProperty, value); }
        }

        public string SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
            set { SetProperty(SiteDescProperty, value); }
        }

        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        public byte[] AssetThumbnail
        {
            get { return GetProperty(AssetThumbnailProperty); }
            set { SetProperty(AssetThumbnailProperty, value); }
        }

        public string AssetFileExtension
        {
            get { return GetProperty(AssetFileExtensionProperty); }
            set { SetProperty(AssetFileExtensionProperty, value); }
        }

        public int StateID
        {
            get { return GetProperty(StateIDProperty); }
            set { SetProperty(StateIDProperty, value); }
        }

        public string ZipCode
        {
            get { return GetProperty(ZipCodeProperty); }
            set { SetProperty(ZipCodeProperty, value); }
        }

        public string FleetNumber
        {
            get { return GetProperty(FleetNumberProperty); }
            set { SetProperty(FleetNumberProperty, value); }
        }

        /// <summary>
        /// Read-only reference to the child list; DataPortal_Update saves it right after the asset
        /// row.
        /// </summary>
        public AssetUsageList UsageList
        {
            get { return GetProperty(UsageListProperty); }
        }

        /// <summary>
        /// Values as of the last fetch, exposed read-only; CheckUpdate compares the current number
        /// and organization against them.
        /// </summary>
        public string OriginalAssetNumber
        {
            get { return GetProperty(OriginalAssetNumberProperty); }
        }

        public string OriginalAssetOrganization
        {
            get { return GetProperty(OriginalAssetOrganizationProperty); }
        }

        public string FuelNumber
        {
            get { return GetProperty(FuelNumberProperty); }
            set { SetProperty(FuelNumberProperty, value); }
        }

        public string FuelCardNumber
        {
            get { return GetProperty(FuelCardNumberProperty); }
            set { SetProperty(FuelCardNumberProperty, value); }
        }

        /// <summary>
        /// Exposed read-only; only Fetch ever sets it.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        public string State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        #endregion Properties and Methods

        #region Business Rules and Validation
        /// <summary>
        /// Registers the type's rules into two named rule sets: setting BusinessRules.RuleSet
        /// before AddRule places the following rules in that set. Default gets the License rules
        /// and RulesForAsset. WebApi gets RulesForAssetAPI and then the same License rules, so both
        /// sets check License.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.RuleSet = "Default";
            CommonRulesForAsset();
            RulesForAsset();

            BusinessRules.RuleSet = "WebApi";
            RulesForAssetAPI();
            CommonRulesForAsset();
        }

        /// <summary>
        /// Only switches the active rule set to the given name and runs no rule. A caller follows
        /// it with CheckAllRules to validate against that set.
        /// </summary>
        public void CheckBusinessRules(string ruleSetValue)
        {
            BusinessRules.RuleSet = ruleSetValue;
        }

        /// <summary>
        /// Runs the rules of whichever rule set is currently selected.
        /// </summary>
        public void CheckAllRules()
        {
            BusinessRules.CheckRules();
        }

        //If you need to extend this class with additional business rules, here's the place to put your code.
        private void RulesForAsset()
        {
            //FileName
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FileNameProperty, 80));

            //MakeID
            BusinessRules.AddRule(new MinValue<int>(MakeIDProperty, 1));

            //ModelID
            BusinessRules.AddRule(new MinValue<int>(ModelIDProperty, 1));

            //AssetShop
            BusinessRules.AddRule(new Required(AssetShopProperty));
            // In the Default set, AssetShop, Class, SerialNumber and Availability are each
            // required and length-capped. The WebApi set keeps Required only for SerialNumber and
            // uses existence rules for Class, Availability and AssetShop.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetShopProperty, 3));

            //Class
            BusinessRules.AddRule(new Required(ClassProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ClassProperty, 10));

            //SerialNumber
            BusinessRules.AddRule(new Required(SerialNumberProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(SerialNumberProperty, 25));

            //BodySerialNumber
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(BodySerialNumberProperty, 25));

            //ChassisSerialNumber
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ChassisSerialNumberProperty, 25));

            //Availability
            BusinessRules.AddRule(new Required(AvailabilityProperty));
            // Availability holds at most 4 characters and AssetStatus at most 1 below. The WebApi
            // set repeats both limits with messages that name the fields.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AvailabilityProperty, 4));

            //AssetStatus
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetStatusProperty, 1));

            //GrossVehicleWeight (an empty weight is not range-checked)
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(GrossVehicleWeightProperty, 9999999));

            //DriveTrain
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(DriveTrainProperty, 4));

            //Location
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(LocationProperty, 6));

            //MonitorGroup
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MonitorGroupProperty, 4));

            //Site
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(SiteProperty, 10));

            //StateID
            BusinessRules.AddRule(new MinValue<int>(StateIDProperty, 1));

            //ZipCode
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ZipCodeProperty, 10));

            //FleetNumber
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FleetNumberProperty, 20));
        }

        /// <summary>
        /// Shared License rules added to both rule sets: License is required and holds at most 10
        /// characters.
        /// </summary>
        private void CommonRulesForAsset()
        {
            //License
            BusinessRules.AddRule(new Required(LicenseProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(LicenseProperty, 10));
        }

        /// <summary>
        /// Rules for the WebApi set. Several repeat Default limits but set MessageText from
        /// StringResources under other field names, such as VinSerial for SerialNumber and
        /// FinancialReferenceNumber for FleetNumber, so API errors use those names. It also adds
        /// range rules for Year and GrossVehicleWeight and existence rules for coded values.
        /// </summary>
        private void RulesForAssetAPI()
        {
            //SerialNumber
            BusinessRules.AddRule(new Required(SerialNumberProperty) { MessageText = String.Format(StringResources.RequiredFieldValidationMessage, "VinSerial") });
            // The 25 in the message is written separately from the rule's limit, so the two must
            // be changed together.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(SerialNumberProperty, 25) { MessageText = String.Format(StringResources.MaxLengthValidationMessage, "VinSerial", 25) });

            //Year
            BusinessRules.AddRule(new MinValue<Int16>(YearProperty, 1900));
            // In this set Year must lie between 1900 and 3000 inclusive; the Default set has no
            // Year rule.
            BusinessRules.AddRule(new MaxValue<Int16>(YearProperty, 3000));

            //GrossVehicleWeight
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(GrossVehicleWeightProperty, 0));
            // Together with the MinValue above, a weight here must be between 0 and 9999999. The
            // Default set only has the upper bound, so -5 passes Default and fails WebApi.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(GrossVehicleWeightProperty, 9999999));

            //FleetNumber
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FleetNumberProperty, 20) { MessageText = String.Format(StringResources.MaxLengthValidationMessage, "FinancialReferenceNumber", 20) });

            //Make
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MakeProperty, 60));

            //Model
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ModelProperty, 60));

            //AssetNumber
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetNumberProperty, 20));

            //State
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(StateProperty, 30));

            //FileName
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FileNameProperty, 80) { MessageText = string.Format(StringResources.MaxLengthValidationMessage, "ImageFileName", 80) });

            //FuelCardNumber
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FuelCardNumberProperty, 20));

            //AssetShop
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetShopProperty, 3) { MessageText = string.Format(StringResources.MaxLengthValidationMessage, "AssetShopCode", 3) });

            //FuelNumber
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FuelNumberProperty, 20) { MessageText = string.Format(StringResources.MaxLengthValidationMessage, "VendorAssetNumber", 20) });

            //Status
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetStatusProperty, 1) { MessageText = string.Format(StringResources.MaxLengthValidationMessage, "AssetStatus", 1) });

            //Availability
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AvailabilityProperty, 4) { MessageText = string.Format(StringResources.MaxLengthValidationMessage, "Availability", 4) });
            // Existence rules for coded fields, each taking the property to check and a final
            // argument of 1. Class, Availability, AssetShop and AssetStatus are passed the code
            // property alone.
            BusinessRules.AddRule(new ClassIsExistsRule(ClassProperty, 1));
            BusinessRules.AddRule(new AvailabilityIsExistsRule(AvailabilityProperty, 1));
            BusinessRules.AddRule(new AssetShopIsExistsRule(AssetShopProperty, 1));
            // These pair a text property with its ID property, and the model rule also receives
            // MakeIDProperty. It is registered after the make rule.
            BusinessRules.AddRule(new StateIsExistsRule(StateProperty, StateIDProperty, 1));
            BusinessRules.AddRule(new MakeIsExistsRule(MakeProperty, MakeIDProperty, 1));
            BusinessRules.AddRule(new ModelIsExistsRule(ModelProperty, ModelIDProperty, MakeIDProperty, 1));
            BusinessRules.AddRule(new AssetStatusIsExistsRule(AssetStatusProperty, 1));
            // Color is capped at 60 characters before its existence rule, which, like those for
            // State, Make and Model, also takes the matching ID property.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ColorProperty, 60));
            BusinessRules.AddRule(new ColorIsExistsRule(ColorProperty, ColorIDProperty, 1));
        }
        #endregion Business Rules and Validation
    }
}
