/*
 * Builds a read-only list of every tire record for one asset. GetInfoList hands the asset ID to
 * the CSLA data portal. Its DataPortal_Fetch runs faster.AssetTireGetAllByAssetID and turns each
 * returned row into an AssetTireInfo through that class's reader constructor.
 */
using System;
using System.Data;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using Zennotia = FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()] public class AssetTireInfoList : ReadOnlyListBase<AssetTireInfoList, AssetTireInfo>
    {
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        private AssetTireInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// The asset ID becomes the criteria of DataPortal_Fetch(int) below. The guard passes
        /// because CanGetObject returns true.
        /// </summary>
        public static AssetTireInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTireInfoList"));
            return DataPortal.Fetch<AssetTireInfoList>(assetID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Change events are muted and the list is unlocked for Add while rows are loaded. Both
        /// settings are then restored, so callers receive a locked list.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (Zennotia.ZennotiaConnectionManager connectionManager = Zennotia.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (Zennotia.CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireGetAllByAssetID"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // An asset with no tire rows skips this loop and yields an empty list
                        // rather than an exception.
                        while (dr.Read())
                        {
                            AssetTireInfo item = new AssetTireInfo(dr);
                            this.Add(item);
                        }
                    }
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
