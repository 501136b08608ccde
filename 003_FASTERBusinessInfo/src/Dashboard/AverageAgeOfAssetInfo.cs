/*
 * Holds one organization's average asset age from the summary query as a read-only CSLA object.
 * AverageAgeOfAssetInfoList constructs it from its reader. Fetch copies three columns into
 * registered properties, which the getters return.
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
    /// Summary description for AverageAgeOfAssetInfo.
    /// </summary>
    [Serializable]

    public class AverageAgeOfAssetInfo : ReadOnlyBase<AverageAgeOfAssetInfo>
    {
        #region Attributes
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
        private static readonly PropertyInfo<decimal> AverageOfAgeOfAssetsProperty = RegisterProperty<decimal>(c => c.AverageOfAgeOfAssets);
        public decimal AverageOfAgeOfAssets
        {
            get
            {
                return GetProperty(AverageOfAgeOfAssetsProperty);
            }
        }

        #endregion

        #region Factory Methods
        private AverageAgeOfAssetInfo()
        { /* require use of factory methods */ }
        /// <summary>
        /// It reads whichever row the reader is positioned on when the constructor runs, so the
        /// caller must already have called Read.
        /// </summary>
        internal AverageAgeOfAssetInfo(NullableDataReader rdr)
        {

            Fetch(rdr);

        }
        /// <summary>
        /// Summary description for Getting Record
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {

            LoadProperty(AssetOrganizationProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("AssetOrganization")));
            // The description is read from the OrganizationDesc column but stored as
            // AssetOrganizationDesc. Both text columns pass through
            // Function.RemoveSpecialCharacterFromString first, while the decimal average below is
            // stored unchanged.
            LoadProperty(AssetOrganizationDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("OrganizationDesc")));
            LoadProperty(AverageOfAgeOfAssetsProperty, rdr.GetDecimal("AverageOfAgeOfAssets"));


        }

        #endregion
    }



}
