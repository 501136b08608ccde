/*
 * Builds a read-only list of AssetTemplateMeterInfo items for one asset. It calls
 * faster.AssetMeterGet with @p_AssetID and turns each returned row into an item through the item's
 * internal reader constructor. GetInfoList passes the asset ID as a plain int, which the data
 * portal routes to the DataPortal_Fetch(int) here.
 */
using Csla;
using System;
using System.Data;
using System.Security;
using Csla.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplateMeterInfoList : ReadOnlyListBase<AssetTemplateMeterInfoList, AssetTemplateMeterInfo>
    {
        #region Factory Methods

        private AssetTemplateMeterInfoList() { }

        #endregion

        #region Data Access

        /// <summary>
        /// Determines whether the list can be retrieved.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a Asset Meter Info list.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        public static AssetTemplateMeterInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                    ExceptionResources.ObjectViewNotAllowed,
                    "AssetTemplateMeterInfoList"));
            return DataPortal.Fetch<AssetTemplateMeterInfoList>(assetID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-change events are turned off and the read-only lock is lifted only while rows
            // are added. Both are restored afterwards, so consumers see one finished list. An
            // empty result gives an empty list, with no exception.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_AssetID", criteria));

                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new AssetTemplateMeterInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
