/*
 * Holds one read-only utilization record for an asset: a year and month, the organization and
 * driver, miles and days with their charges, and a creation date. Get sends a record ID through
 * the data portal to DataPortal_Fetch, which runs a stored procedure and passes the first row to
 * Fetch. The internal reader constructor lets a list build one record per row with the same Fetch.
 * Properties are registered from lambda expressions and written only through private setters that
 * call LoadProperty.
 */
namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Csla;
    using FASTER.Application.Common;

    [Serializable]
    public class AssetOrgUtilizationInfo : ReadOnlyBase<AssetOrgUtilizationInfo>
    {
        /// <summary>
        /// The property name is taken from the lambda, so renaming the property renames its
        /// registration too; these registrations are public static and can be used outside the
        /// class.
        /// </summary>
        public static readonly PropertyInfo<int> OrgUtilizationIDProperty = RegisterProperty<int>(
            c => c.OrgUtilizationID);

        public int OrgUtilizationID
        {
            get { return GetProperty(OrgUtilizationIDProperty); }
            // The private setter calls LoadProperty so Fetch can assign values directly, without
            // the authorization and rule checks that SetProperty would apply; every property below
            // follows the same pattern.
            private set { LoadProperty(OrgUtilizationIDProperty, value); }
        }

        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(
            c => c.AssetID);

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            private set { LoadProperty(AssetIDProperty, value); }
        }

        public static readonly PropertyInfo<int> YearProperty = RegisterProperty<int>(
            c => c.Year);

        public int Year
        {
            get { return GetProperty(YearProperty); }
            private set { LoadProperty(YearProperty, value); }
        }

        public static readonly PropertyInfo<int> MonthProperty = RegisterProperty<int>(
            c => c.Month);

        public int Month
        {
            get { return GetProperty(MonthProperty); }
            private set { LoadProperty(MonthProperty, value); }
        }

        public static readonly PropertyInfo<string> OrgProperty = RegisterProperty<string>(
            c => c.Org);

        public string Org
        {
            get { return GetProperty(OrgProperty); }
            private set { LoadProperty(OrgProperty, value); }
        }

        public static readonly PropertyInfo<int> MilesProperty = RegisterProperty<int>(
            c => c.Miles);

        public int Miles
        {
            get { return GetProperty(MilesProperty); }
            private set { LoadProperty(MilesProperty, value); }
        }

        public static readonly PropertyInfo<decimal> MilesChargeProperty = RegisterProperty<decimal>(
            c => c.MilesCharge);

        public decimal MilesCharge
        {
            get { return GetProperty(MilesChargeProperty); }
            private set { LoadProperty(MilesChargeProperty, value); }
        }

        public static readonly PropertyInfo<decimal> DaysProperty = RegisterProperty<decimal>(
            c => c.Days);

        public decimal Days
        {
            get { return GetProperty(DaysProperty); }
            private set { LoadProperty(DaysProperty, value); }
        }

        public static readonly PropertyInfo<decimal> DaysChargeProperty = RegisterProperty<decimal>(
            c => c.DaysCharge);

        public decimal DaysCharge
        {
            get { return GetProperty(DaysChargeProperty); }
            private set { LoadProperty(DaysChargeProperty, value); }
        }

        public static readonly PropertyInfo<string> DriverProperty = RegisterProperty<string>(
            c => c.Driver);

        public string Driver
        {
            get { return GetProperty(DriverProperty); }
            private set { LoadProperty(DriverProperty, value); }
        }

        public static readonly PropertyInfo<string> DefaultOrgProperty = RegisterProperty<string>(
            c => c.DefaultOrg);

        public string DefaultOrg
        {
            get { return GetProperty(DefaultOrgProperty); }
            private set { LoadProperty(DefaultOrgProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(
            c => c.CreatedDate);

        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        /// <summary>
        /// Private, so only the data portal creates instances for Get.
        /// </summary>
        private AssetOrgUtilizationInfo()
        { }

        /// <summary>
        /// Used by AssetOrgUtilizationInfoList with a reader already advanced to a row.
        /// </summary>
        internal AssetOrgUtilizationInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// CanGetObject returns true, so this always reaches the data portal, which dispatches the
        /// int criteria to DataPortal_Fetch.
        /// </summary>
        public static AssetOrgUtilizationInfo Get(int orgUtilizationID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetOrgUtilization"));
            }

            return DataPortal.Fetch<AssetOrgUtilizationInfo>(orgUtilizationID);
        }

        /// <summary>
        /// Looks up one record by its OrgUtilizationID, while the list calls the same procedure
        /// with an asset ID instead.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "asset.OrgUtilizationGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OrgUtilizationID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // When no row matches, Fetch is skipped and nothing is thrown, so Get
                        // returns an object holding default values such as ID 0, unlike
                        // AssetNoteInfo, which throws.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps columns by name onto the private setters; no field depends on another, so the order
        /// of the assignments does not change the result.
        /// </summary>
        private void Fetch(NullableDataReader reader)
        {
            OrgUtilizationID = reader.GetInt32("OrgUtilizationID");
            AssetID = reader.GetInt32("AssetID");
            Driver = reader.GetString("Driver");
            Org = reader.GetString("Org");
            Year = reader.GetInt32("Year");
            Month = reader.GetInt32("Month");
            Org = reader.GetString("Org");
            Miles = reader.GetInt32("Miles");
            MilesCharge = reader.GetDecimal("MilesCharge");
            Days = reader.GetDecimal("Days");
            DaysCharge = reader.GetDecimal("DaysCharge");
            Driver = reader.GetString("Driver");
            DefaultOrg = reader.GetString("DefaultOrg");
            // Unlike AssetNoteInfo, which converts on each read, this converts the date to local
            // time once at load and stores it that way, so the CreatedDate getter returns it
            // unchanged.
            CreatedDate = Function.ToLocalTime(reader.GetDateTime("CreatedDate"));
        }
    }
}
