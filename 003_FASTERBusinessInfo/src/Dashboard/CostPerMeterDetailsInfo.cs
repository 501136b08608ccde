/*
 * Represents one asset's cost figure in the cost-per-meter drill-down, including its organization
 * code and description. CostPerMeterDetailsInfoList creates it from the current reader row. Fetch
 * copies five columns into registered properties, which the getters return unchanged.
 */
using System;
using System.Text;
using Csla;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// Summary description for CostPerMeterDetailsInfo.
    /// </summary>
    [Serializable]

    public class CostPerMeterDetailsInfo : ReadOnlyBase<CostPerMeterDetailsInfo>
    {
        #region Attributes
        private static readonly PropertyInfo<decimal> VehicleCostProperty = RegisterProperty<decimal>(c => c.VehicleCost);
        public decimal VehicleCost
        {
            get
            {
                return GetProperty(VehicleCostProperty);
            }
        }
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
        }
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get
            {
                return GetProperty(AssetNumberProperty);
            }
        }
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        public string AssetOrganization
        {
            get
            {
                return GetProperty(AssetOrganizationProperty);
            }
        }
        private static readonly PropertyInfo<string> AssetOrganizationDescProperty = RegisterProperty<string>(c => c.AssetOrganizationDesc);
        public string AssetOrganizationDesc
        {
            get
            {
                return GetProperty(AssetOrganizationDescProperty);
            }
        }
        #endregion

        #region Factory Methods
        private CostPerMeterDetailsInfo()
        { /* require use of factory methods */ }
        /// <summary>
        /// The item depends on the reader already being positioned on a row, which the list's read
        /// loop ensures by calling Read before each construction.
        /// </summary>
        internal CostPerMeterDetailsInfo(NullableDataReader rdr)
        {

            Fetch(rdr);

        }
        /// <summary>
        /// Summary description for Getting Record
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {

            // Unlike CostPerMeterInfo, these strings are stored as read, without
            // Function.RemoveSpecialCharacterFromString. The order of these loads does not matter,
            // since each one reads its own named column.
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(AssetOrganizationDescProperty, rdr.GetString("AssetOrganizationDesc"));
            LoadProperty(VehicleCostProperty, rdr.GetDecimal("VehicleCost"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));

        }

        #endregion
    }
}
