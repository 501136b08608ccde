/*
 * Lists the SA records of one asset as AssetSaInfo children. GetInfoList enforces the same
 * AssetView_200_30 check as AssetSaInfo, then DataPortal.Fetch runs DataPortal_Fetch. That method
 * calls faster.AssetSaGetAllByAssetID with the asset ID and wraps each returned row through
 * AssetSaInfo's reader constructor, keeping the procedure's row order.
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
    public class AssetSaInfoList : ReadOnlyListBase<AssetSaInfoList, AssetSaInfo>
    {

        #region Constructor

        private AssetSaInfoList()
        { /* require use of factory method */ }

        #endregion

        #region Factory Functions

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetView_200_30);
        }

        public static AssetSaInfoList GetInfoList(int assetID)
        {
            // Checked before DataPortal.Fetch, so a denied caller gets a SecurityException naming
            // AssetSaInfoList and no query runs.
            if (!AssetSaInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSaInfoList"));

            return DataPortal.Fetch<AssetSaInfoList>(assetID);
        }

        #endregion

        private void DataPortal_Fetch(int criteria)
        {
            // Opening the list for writes and muting change events lets the loop call Add row by
            // row. The last two lines lock the list again and resume events; an empty result still
            // ends locked and empty.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            base.Add(new AssetSaInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
    }
}
