/*
 * Describes one asset attached to a pending repair, with its department, vehicle details, alert
 * text and estimated start and hours. It is built in two ways: GetInfo runs
 * Maint.AssignedAssetsGet for a pending repair ID through DataPortal_Fetch and keeps only the
 * first row, while AssignedAssetsInfoList calls the internal constructor once per row of the same
 * procedure. Both paths end in Fetch, which copies columns into the registered properties and
 * formats Department and Class as combined display strings. Every setter is private and only calls
 * LoadProperty, so values are fixed once Fetch returns.
 */
using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using Csla.Data;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class AssignedAssetsInfo : ReadOnlyBase<AssignedAssetsInfo>
    {
        #region Properties
        public static readonly PropertyInfo<int> PendingRepairIDProperty = RegisterProperty<int>(c => c.PendingRepairID);
        public int PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
            // The private setters go through LoadProperty rather than SetProperty, which stores
            // the value without authorization or rule checks. Fetch uses only the EstimatedHours
            // setter and loads the others directly.
            private set { LoadProperty(PendingRepairIDProperty, value); }
        }

        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            private set { LoadProperty(AssetIDProperty, value); }
        }

        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            private set { LoadProperty(AssetNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            private set { LoadProperty(AssetOrganizationProperty, value); }
        }

        public static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
            private set { LoadProperty(DepartmentIDProperty, value); }
        }

        public static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);
        /// <summary>
        /// Holds the combined display string built in Fetch, not the raw department code.
        /// </summary>
        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
            private set { LoadProperty(DepartmentProperty, value); }
        }

        public static readonly PropertyInfo<short> YearProperty = RegisterProperty<short>(c => c.Year);
        public short Year
        {
            get { return GetProperty(YearProperty); }
            private set { LoadProperty(YearProperty, value); }
        }

        public static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(c => c.MakeID);
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            private set { LoadProperty(MakeIDProperty, value); }
        }

        public static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        public string Make
        {
            get { return GetProperty(MakeProperty); }
            private set { LoadProperty(MakeProperty, value); }
        }

        public static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(c => c.ModelID);
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            private set { LoadProperty(ModelIDProperty, value); }
        }

        public static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            private set { LoadProperty(ModelProperty, value); }
        }

        public static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
        /// <summary>
        /// Holds the description followed by the bracketed code, as built in Fetch.
        /// </summary>
        public string Class
        {
            get { return GetProperty(ClassProperty); }
            private set { LoadProperty(ClassProperty, value); }
        }

        public static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            private set { LoadProperty(SerialNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        public string License
        {
            get { return GetProperty(LicenseProperty); }
            private set { LoadProperty(LicenseProperty, value); }
        }

        public static readonly PropertyInfo<bool> StatusProperty = RegisterProperty<bool>(c => c.Status);
        public bool Status
        {
            get { return GetProperty(StatusProperty); }
            private set { LoadProperty(StatusProperty, value); }
        }

        public static readonly PropertyInfo<int> ConvertedToPendingCountProperty = RegisterProperty<int>(c => c.ConvertedToPendingCount);
        public int ConvertedToPendingCount
        {
            get { return GetProperty(ConvertedToPendingCountProperty); }
            private set { LoadProperty(ConvertedToPendingCountProperty, value); }
        }

        public static readonly PropertyInfo<DateTime?> EstimatedStartDateProperty = RegisterProperty<DateTime?>(c => c.EstimatedStartDate);
        public DateTime? EstimatedStartDate
        {
            // Converted by Function.ToLocalTime on each get; it is null when the column was NULL.
            get { return Function.ToLocalTime(GetProperty(EstimatedStartDateProperty)); }
            private set { LoadProperty(EstimatedStartDateProperty, value); }
        }

        public static readonly PropertyInfo<string> AlertProperty = RegisterProperty<string>(c => c.Alert);
        public string Alert
        {
            get { return GetProperty(AlertProperty); }
            private set { LoadProperty(AlertProperty, value); }
        }

        public static readonly PropertyInfo<string> AlertDescriptionProperty = RegisterProperty<string>(c => c.AlertDescription);
        /// <summary>
        /// Filled from the column named Description, not AlertDescription.
        /// </summary>
        public string AlertDescription
        {
            get { return GetProperty(AlertDescriptionProperty); }
            private set { LoadProperty(AlertDescriptionProperty, value); }
        }

        public static readonly PropertyInfo<decimal?> EstimatedHoursProperty = RegisterProperty<decimal?>(c => c.EstimatedHours);
        public decimal? EstimatedHours
        {
            get { return GetProperty(EstimatedHoursProperty); }
            private set { LoadProperty(EstimatedHoursProperty, value); }
        }

        #endregion

        #region Constructors
        private AssignedAssetsInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Expects a reader already positioned on a row; AssignedAssetsInfoList uses this
        /// constructor for each row it reads.
        /// </summary>
        internal AssignedAssetsInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Reports AssetID, not PendingRepairID, as this object's identity value; ReadProperty
        /// reads it without an authorization check.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Looks up the assets for one pending repair ID and returns only the first row the
        /// procedure yields.
        /// </summary>
        public static AssignedAssetsInfo GetInfo(int pendingRepairID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssignedAssetsInfo"));

            return DataPortal.Fetch<AssignedAssetsInfo>(pendingRepairID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// The int is the pending repair ID passed by GetInfo; the data portal picks this overload
        /// because the criteria object is an int.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager dbManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper dbCmd = dbManager.CreateCommand(CommandType.StoredProcedure, "Maint.AssignedAssetsGet"))
                {
                    // Only the pending repair ID is sent here, while AssignedAssetsInfoList calls
                    // the same procedure with two more parameters.
                    dbCmd.Parameters.Add(dbManager.CreateParameter("@p_PendingRepairID", criteria));

                    // Any rows after the first are ignored, and an empty result throws
                    // DataPortalException with ExceptionResources.AssignedAssetsInfoGet rather
                    // than returning an empty object.
                    using (var rdr = new NullableDataReader(dbCmd.ExecuteReader(true)))
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.AssignedAssetsInfoGet, this);
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            // AssetNumber, EstimatedStartDate, Alert, Description and EstimatedHours are read with
            // the nullable getters and may be null; the other columns use plain getters and are
            // expected to hold values.
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            // Joins code and description as "[code] description", e.g. Department "12" and
            // DepartmentDesc "Fleet Services" give "[12] Fleet Services".
            LoadProperty(DepartmentProperty, string.Format("[{0}] {1}", rdr.GetString("Department"), rdr.GetString("DepartmentDesc")));
            LoadProperty(YearProperty, rdr.GetInt16("Year"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(MakeProperty, rdr.GetString("Make"));
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
            LoadProperty(ModelProperty, rdr.GetString("Model"));
            // Reverses the Department layout, putting the description first and the code in
            // brackets, e.g. ClassDesc "Pickup" and Class "P1" give "Pickup [P1]".
            LoadProperty(ClassProperty, string.Format("{0} [{1}]", rdr.GetString("ClassDesc"), rdr.GetString("Class")));
            LoadProperty(SerialNumberProperty, rdr.GetString("SerialNumber"));
            LoadProperty(LicenseProperty, rdr.GetString("License"));
            LoadProperty(StatusProperty, rdr.GetBoolean("Status"));
            LoadProperty(ConvertedToPendingCountProperty, rdr.GetInt32("ConvertedToPendingCount"));
            LoadProperty(EstimatedStartDateProperty, rdr.GetNullableDateTime("EstimatedStartDate"));
            LoadProperty(AlertProperty, rdr.GetNullableString("Alert"));
            LoadProperty(AlertDescriptionProperty, rdr.GetNullableString("Description"));
            // Uses the private setter instead of LoadProperty directly; that setter calls
            // LoadProperty, so the effect matches the lines above.
            EstimatedHours = rdr.GetNullableDecimal("EstimatedHours");
        }

        #endregion
    }
}
