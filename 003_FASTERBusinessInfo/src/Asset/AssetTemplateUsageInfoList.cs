/*
 * Builds a read-only list of AssetTemplateUsageInfo items in three ways: empty, from a reader that
 * another class supplies, or by asset ID through the data portal and the faster.AssetUsageGet
 * procedure. Items from a supplied reader are built with their description, while items from the
 * asset-ID fetch are built without it. Both filling paths clear IsReadOnly and list-changed events
 * while adding, then restore them.
 */
using System;
using System.Data;
using Csla;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// A ReadOnly collection of asset template usages.
    /// </summary>
    [Serializable]
    public class AssetTemplateUsageInfoList : ReadOnlyListBase<AssetTemplateUsageInfoList, AssetTemplateUsageInfo>
    {
        #region CanGetObject
        /// <summary>
        /// Gets a value indicating whether the current User is allowed to retrieve the requested source.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Returns an empty list without touching the database.
        /// </summary>
        internal static AssetTemplateUsageInfoList NewAssetTempalteUsageInfoList()
        {
            return new AssetTemplateUsageInfoList();
        }

        internal static AssetTemplateUsageInfoList GetAssetTemplateUsageInfoList(NullableDataReader dr)
        {
            return new AssetTemplateUsageInfoList(dr);
        }

        internal static AssetTemplateUsageInfoList GetAssetTemplateUsageInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateUsageInfoList"));

            return DataPortal.Fetch<AssetTemplateUsageInfoList>(assetID);
        }
        #endregion

        #region Constructors
        private AssetTemplateUsageInfoList()
        {
        }
        /// <summary>
        /// The caller keeps ownership of the reader: Fetch reads it to the end but does not dispose
        /// it.
        /// </summary>
        private AssetTemplateUsageInfoList(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region private method

        private void Fetch(NullableDataReader dr)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // Read is called before each Add, so a row the caller has already read is skipped. The
            // loop ends when the reader has no more rows.
            while (dr.Read())
            {
                Add(AssetTemplateUsageInfo.GetAssetTemplateUsage(dr));
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Each row is built with false, so AssetUsageDesc stays unloaded in lists fetched by asset
        /// ID.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetUsageGet"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetTemplateUsageInfo(dr, false));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
