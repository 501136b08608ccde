/*
 * Read-only CSLA object holding an asset's ID and usage text, built only from a reader row that a
 * caller passes to the internal constructor. It has no data-portal fetch of its own.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Summary description for AssetUsageInfo.
    /// </summary>
    [Serializable]
    public class AssetUsageInfo : ReadOnlyBase<AssetUsageInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetUsageProperty =
            RegisterProperty<string>(c => c.AssetUsage);
        public string AssetUsage
        {
            get { return GetProperty(AssetUsageProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so outside code cannot create an empty instance; the internal reader
        /// constructor is the way in.
        /// </summary>
        private AssetUsageInfo()
        { /* Require use of factory methods */ }

        internal AssetUsageInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Always grants read access.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Reads the reader's current row only; the caller owns the reader and advances it between
        /// instances.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(AssetUsageProperty, dr.GetString("AssetUsage"));
        }
        #endregion
    }
}
