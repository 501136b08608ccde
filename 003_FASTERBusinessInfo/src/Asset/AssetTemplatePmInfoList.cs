/*
 * Loads every PM record of one asset into a read-only list. GetInfoList passes the asset id to the
 * data portal, and DataPortal_Fetch runs faster.AssetPmGetAllByAssetID. Each returned row becomes
 * an AssetTemplatePmInfo built from the open reader.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla;
using FASTER.BusinessInfo.Asset;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplatePmInfoList : ReadOnlyListBase<AssetTemplatePmInfoList, AssetTemplatePmInfo>
    {
        #region Fetching Criteria

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion


        #region Factory Methods

        private AssetTemplatePmInfoList()
        {

        }

        public static AssetTemplatePmInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplatePmInfoList"));

            return DataPortal.Fetch<AssetTemplatePmInfoList>(assetID);
        }

        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// Add fails on a read-only list, so IsReadOnly is cleared while rows load and list-changed
        /// events are held back. Both are restored after the reader closes. An asset with no PM
        /// rows gives an empty list.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGetAllByAssetID"))
                {
                    // Only the asset id is sent; unlike the cycle lists, this fetch passes no user
                    // id.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            var o = new AssetTemplatePmInfo(rdr);
                            Add(o);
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
