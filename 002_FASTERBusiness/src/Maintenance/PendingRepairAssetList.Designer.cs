using System;
using System.Data;
using System.Data.SqlTypes;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class PendingRepairAssetList : BusinessListBase<PendingRepairAssetList, PendingRepairAsset>
    {
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        private PendingRepairAssetList()
        {
            MarkAsChild();
        }

        internal static PendingRepairAssetList NewPendingRepairAssetList()
        {
            return DataPortal.CreateChild<PendingRepairAssetList>();
        }

        public static PendingRepairAssetList GetPendingRepairAssetList(Int32 pendingRepairID)
        {
            Logger.Info("PendingRepairAssetList GetPendingRepairAssetList");
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairAssetList"));
            return DataPortal.Fetch<PendingRepairAssetList>(pendingRepairID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(Int32 criteria)
        {
            Logger.Info("PendingRepairAssetList DataPortal_Fetch");

            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", (Int32)criteria));
                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                        while (dr.Read())
                            Add(PendingRepairAsset.NewChildPendingRepairAsset(dr));
                }
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Additional Commands

        public void Add(int pendingRepairID, int assetID)
        {
            var pendingRepairAsset = PendingRepairAsset.NewChildPendingRepairAsset();
            pendingRepairAsset.PendingRepairID = pendingRepairID;
            pendingRepairAsset.AssetID = assetID;

            if (Exists(pendingRepairAsset).Equals(false))
                Add(pendingRepairAsset);
        }

        public bool Exists(PendingRepairAsset item)
        {
            foreach (var i in this)
            {
                if (item.PendingRepairID.Equals(i.PendingRepairID))
                    if (item.AssetID.Equals(i.AssetID))
                        return true;
            }
            return false;
        }
        #endregion
    }
}
