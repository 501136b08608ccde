/*
 * Holds one read-only row of grouped asset availability: a group key, its description and an
 * availability percentage. AssetAvailabilityInfoList builds one per returned row through the
 * internal reader constructor. The two text columns pass through
 * Function.RemoveSpecialCharacterFromString before they are stored, so the getters return the
 * processed text rather than the raw database value.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    ///  This object contains the AssetAvailability of An Asset, based on Group by parameters e.g Class,Organization etc
    /// </summary>
    [Serializable()]
    public class AssetAvailabilityInfo : ReadOnlyBase<AssetAvailabilityInfo>
    {
        #region Data Access

        #region Constructor

        public AssetAvailabilityInfo() { }

        /// <summary>
        /// Reads only the reader's current row; the calling list advances the reader.
        /// </summary>
        internal AssetAvailabilityInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }


        #endregion




        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Data Access

        #region Properties & Methods

        private static readonly PropertyInfo<string> GroupByComponentProperty = RegisterProperty<string>(c => c.GroupByComponent);
        public string GroupByComponent
        {
            get { return GetProperty(GroupByComponentProperty); }
        }
        private static readonly PropertyInfo<string> GroupByComponentDescProperty = RegisterProperty<string>(c => c.GroupByComponentDesc);
        public string GroupByComponentDesc
        {
            get { return GetProperty(GroupByComponentDescProperty); }
        }
        private static readonly PropertyInfo<decimal> AvailabilityPercentageProperty = RegisterProperty<decimal>(c => c.AvailabilityPercentage);
        public decimal AvailabilityPercentage
        {
            get { return GetProperty(AvailabilityPercentageProperty); }
        }

        /// <summary>
        /// Only the group key and description go through the character-removal helper, and the
        /// percentage is loaded unchanged. Any code that compares GroupByComponent with a value
        /// taken straight from the database must apply the same helper to that value first.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(GroupByComponentProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("GroupByComponent")));
            LoadProperty(GroupByComponentDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("GroupByComponentDesc")));
            LoadProperty(AvailabilityPercentageProperty, rdr.GetDecimal("AvailabilityPercentage"));


        }

        #endregion // Business Methods
    }
}
