/*
 * Represents one asset row in the average-age drill-down, built by
 * AverageAgeOfAssetDetailsInfoList from the current reader row. Fetch reads the AgeOfAsset,
 * AssetID and AssetNumber columns once, at construction. After that the properties only return
 * those stored values.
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
    /// Summary description for AverageAgeOfAssetDetailsInfo.
    /// </summary>
    [Serializable]

    public class AverageAgeOfAssetDetailsInfo : ReadOnlyBase<AverageAgeOfAssetDetailsInfo>
    {
        #region Attributes
        private static readonly PropertyInfo<string> AgeOfAssetProperty = RegisterProperty<string>(c => c.AgeOfAsset);
        public string AgeOfAsset
        {
            get
            {
                return GetProperty(AgeOfAssetProperty);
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
        #endregion

        #region Factory Methods
        private AverageAgeOfAssetDetailsInfo()
        { /* require use of factory methods */ }
        internal AverageAgeOfAssetDetailsInfo(NullableDataReader rdr)
        {

            Fetch(rdr);

        }
        /// <summary>
        /// Summary description for Getting Record
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // The age is exposed as text. A value of exactly 0 becomes "New", and anything else
            // becomes the decimal's ToString under the current culture: for example, 0 gives "New"
            // and 3.50 gives "3.50". The column is read twice, once for the test and once for the
            // conversion.
            LoadProperty(AgeOfAssetProperty, rdr.GetDecimal("AgeOfAsset") == 0 ? "New" : rdr.GetDecimal("AgeOfAsset").ToString());
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));


        }

        #endregion
    }
}
