/*
 * Fetches every SA cycle of one asset for the current user as a read-only list of
 * AssetSaCycleInfo. GetInfoList first requires CanGetObject, which checks
 * AssetPerm.AssetView_200_30 through AssetPermission, then DataPortal.Fetch runs DataPortal_Fetch
 * with the asset ID. That method calls faster.AssetSaCyclesGetAllByAssetID with the asset ID and
 * Function.GetCurrentUserID(), and adds one child per returned row, in result order.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Serialization;
using Csla.Data;
using System.Data;
using Csla.Validation;
using FASTER.Application.Common;
using FASTER.Application.Security;


namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetSaCyclesInfoList : ReadOnlyListBase<AssetSaCyclesInfoList, AssetSaCycleInfo>
    {

        #region Constructor

        private AssetSaCyclesInfoList()
        { /* require use of factory method */ }

        #endregion

        #region Factory Functions

        public static bool CanGetObject()
        {
            // This is the same permission that AssetSaInfo and AssetSaInfoList check, so one grant
            // covers all three.
            return AssetPermission.Check(AssetPerm.AssetView_200_30);
        }

        public static AssetSaCyclesInfoList GetInfoList(int assetID)
        {
            // The check runs before DataPortal.Fetch, so a denied caller gets a SecurityException
            // and no query is sent.
            if (!AssetSaCyclesInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSaCyclesInfoList"));

            return DataPortal.Fetch<AssetSaCyclesInfoList>(assetID);
        }

        #endregion

        private void DataPortal_Fetch(int criteria)
        {
            // Read-only is lifted so Add works, and change events are paused during the load. Both
            // are restored only after the reader, command and connection have been disposed.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            base.Add(new AssetSaCycleInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
    }
}
