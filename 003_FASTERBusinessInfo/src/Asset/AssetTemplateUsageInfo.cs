/*
 * Holds one asset usage entry as a read-only CSLA object: an asset ID, a usage code and,
 * optionally, its description. It is filled from a reader row supplied by
 * AssetTemplateUsageInfoList. The bool passed to the reader constructor decides whether the
 * description column is read. GetAssetTemplateUsage passes true, while the list's own asset-ID
 * fetch builds items with false.
 */
using Csla;
using System;
using FASTER.Application.Common;
    
namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplateUsageInfo : ReadOnlyBase<AssetTemplateUsageInfo>
    {
        #region Properties
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(typeof(AssetTemplateUsageInfo), new PropertyInfo<int?>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets AssetID value.
        /// </summary>
        public int? AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
        }

        private static readonly PropertyInfo<string> AssetUsageProperty = RegisterProperty<string>(typeof(AssetTemplateUsageInfo), new PropertyInfo<string>("AssetUsage", "Asset Usage"));
        /// <summary>
        /// Gets AssetUsage value.
        /// </summary>
        public string AssetUsage
        {
            get
            {
                return GetProperty(AssetUsageProperty);
            }
        }

        private static readonly PropertyInfo<string> AssetUsageDescProperty = RegisterProperty<string>(typeof(AssetTemplateUsageInfo), new PropertyInfo<string>("AssetUsageDesc", "Asset Usage Description"));
        /// <summary>
        /// Gets AssetUsageDesc value.
        /// </summary>
        public string AssetUsageDesc
        {
            get
            {
                return GetProperty(AssetUsageDescProperty);
            }
        }
        #endregion

        #region GetIdValue

        protected override object GetIdValue()
        {
            // Builds a composite identity from asset ID and usage. AssetID 42 with usage "FLEET"
            // gives "42:FLEET". A null AssetID gives ":FLEET", because string.Format writes null
            // as empty.
            return string.Format("{0}:{1}", ReadProperty(AssetIDProperty), ReadProperty(AssetUsageProperty));
        }
        #endregion

        #region CanGetObject
        /// <summary>
        /// Gets a value indicating whether the current User is allowed to retrieve the requested source.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Constructors
        private AssetTemplateUsageInfo() { }
        internal AssetTemplateUsageInfo(NullableDataReader dr, bool isForCreateAssetFromTemplate)
        {
            Fetch(dr, isForCreateAssetFromTemplate);
        }
        #endregion

        #region Factory

        /// <summary>
        /// Always passes true, so items made here also read the AssetUsageDesc column.
        /// </summary>
        internal static AssetTemplateUsageInfo GetAssetTemplateUsage(NullableDataReader dr)
        {
            return new AssetTemplateUsageInfo(dr, true);
        }
        #endregion

        #region Data Access

        #region Private Methods

        private void Fetch(NullableDataReader rdr, bool isFromCreateAssetFromTemplate)
        {
            // Load the properties
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(AssetUsageProperty, rdr.GetNullableString("AssetUsage"));
            // When the flag is false, AssetUsageDesc is not loaded and keeps its default value.
            if (isFromCreateAssetFromTemplate)
            {
                LoadProperty(AssetUsageDescProperty, rdr.GetNullableString("AssetUsageDesc"));
            }
        }
        #endregion

        #endregion
    }
}
