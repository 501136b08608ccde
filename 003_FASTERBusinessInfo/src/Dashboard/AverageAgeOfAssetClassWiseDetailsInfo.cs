/*
 * Holds one row of the class-wise average asset age result as a read-only CSLA object. An
 * AverageAgeOfAssetClassWiseDetailsInfoList creates it from an open NullableDataReader. Fetch
 * copies the Class, ClassDesc and AverageOfAgeOfAssets columns into registered properties, which
 * the public getters then return.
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
    /// Summary description for AverageAgeOfAssetClassWiseDetailsInfo.
    /// </summary>
    [Serializable]

    public class AverageAgeOfAssetClassWiseDetailsInfo : ReadOnlyBase<AverageAgeOfAssetClassWiseDetailsInfo>
    {
        #region Attributes
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
        public string Class
        {
            get
            {
                return GetProperty(ClassProperty);
            }
        }
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
        public string ClassDesc
        {
            get
            {
                return GetProperty(ClassDescProperty);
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
        private static readonly PropertyInfo<int> AssetNumberProperty = RegisterProperty<int>(c => c.AssetNumber);
        public int AssetNumber
        {
            get
            {
                return GetProperty(AssetNumberProperty);
            }
        }

        #endregion

        #region Factory Methods
        private AverageAgeOfAssetClassWiseDetailsInfo()
        { /* require use of factory methods */ }
        /// <summary>
        /// This constructor is internal, so only code in this assembly, such as the list's
        /// DataPortal_Fetch, can build an item from the reader's current row.
        /// </summary>
        internal AverageAgeOfAssetClassWiseDetailsInfo(NullableDataReader rdr)
        {

            Fetch(rdr);

        }
        /// <summary>
        /// Summary description for Getting Record
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {

            // Class and ClassDesc are passed through Function.RemoveSpecialCharacterFromString
            // before they are stored. LoadProperty sets each value directly, without the rule and
            // authorization checks that a property setter would run.
            LoadProperty(ClassProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Class")));
            LoadProperty(ClassDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("ClassDesc")));
            // The average is stored exactly as returned, with no rounding or conversion applied
            // here.
            LoadProperty(AverageOfAgeOfAssetsProperty, rdr.GetDecimal("AverageOfAgeOfAssets"));


        }

        #endregion
    }



}
