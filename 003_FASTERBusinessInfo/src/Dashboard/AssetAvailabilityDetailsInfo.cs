/*
 * Holds one read-only dashboard row that pairs an asset's ID and number with a decimal
 * productivity percentage. AssetAvailabilityDetailsInfoList creates one per result row through the
 * internal reader constructor, which copies the three columns into registered CSLA properties.
 * After loading, the object exposes getters only, so its values stay as they were read.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    ///  This object contains the AssetAvailabilityDetailsInfo  Of All Assets based on parameters.
    /// </summary>
    [Serializable()]
    public class AssetAvailabilityDetailsInfo : ReadOnlyBase<AssetAvailabilityDetailsInfo>
    {
        #region Data Access

        #region Constructor

        public AssetAvailabilityDetailsInfo() { }

        /// <summary>
        /// The caller must already have positioned the reader on a row with Read(); this
        /// constructor reads the current row and never advances the reader.
        /// </summary>
        internal AssetAvailabilityDetailsInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }



        #endregion

        /// <summary>
        /// Returns true unconditionally, so no caller is refused.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion // Data Access

        #region Properties & Methods
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        /// <summary>
        /// Gets the AssetID value.
        /// </summary>
        /// <value>The AssetID value</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// Gets the AssetNumber value.
        /// </summary>
        /// <value>The AssetNumber value</value>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        private static readonly PropertyInfo<decimal> ProductivityPercentageProperty = RegisterProperty<decimal>(c => c.ProductivityPercentage);
        /// <summary>
        /// Gets the ProductivityPercentage value.
        /// </summary>
        /// <value>The ProductivityPercentage value</value>
        public decimal ProductivityPercentage
        {
            get { return GetProperty(ProductivityPercentageProperty); }
        }


        /// <summary>
        /// Column names must match those the stored procedure returns. The percentage is stored
        /// exactly as returned, with no rounding or range check here.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(ProductivityPercentageProperty, rdr.GetDecimal("ProductivityPercentage"));
        }

        #endregion // Business Methods
    }
}
