/*
 * Builds a read-only CSLA list of AssetParentChildInfo items for an asset ID. GetInfoList passes
 * the ID to the data portal, and DataPortal_Fetch runs faster.AssetParentChildGetAllByAssetID and
 * turns each returned row into an item through that class's internal reader constructor. No rows
 * produces an empty list rather than an error.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetParentChildInfoList : ReadOnlyListBase<AssetParentChildInfoList, AssetParentChildInfo>
    {
        #region Constructors & Factory Methods
        private AssetParentChildInfoList() { }
        #endregion

        #region Data Access

        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetParentChildInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetParentChildInfoList"));

            return DataPortal.Fetch<AssetParentChildInfoList>(assetID);
        }
        private void DataPortal_Fetch(int criteria)
        {
            // Change notifications are switched off and the read-only flag is lifted so Add can
            // run while rows are loaded. Both are restored after the reader loop, leaving callers
            // a list they cannot modify.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildGetAllByAssetID"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetParentChildInfo(dr));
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
