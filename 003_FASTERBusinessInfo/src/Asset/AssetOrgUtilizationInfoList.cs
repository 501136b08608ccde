/*
 * Builds a read-only list of every utilization record for one asset. It calls the same stored
 * procedure that fetches a single record, but passes the asset ID, and creates each item from its
 * row through the internal reader constructor.
 */
namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Csla;
    using FASTER.Application.Common;

    [Serializable]
    public class AssetOrgUtilizationInfoList : ReadOnlyListBase<AssetOrgUtilizationInfoList, AssetOrgUtilizationInfo>
    {
        private AssetOrgUtilizationInfoList()
        { }

        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetOrgUtilizationInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetOrgUtilizationInfoList"));
            }

            return DataPortal.Fetch<AssetOrgUtilizationInfoList>(assetID);
        }

        /// <summary>
        /// Protected rather than private, but the data portal reaches it in the same way, by
        /// matching the int criteria.
        /// </summary>
        protected void DataPortal_Fetch(int assetID)
        {
            // Events are suppressed and the list unlocked so Add can append each row without
            // raising a change notification per item; both are reversed after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "asset.OrgUtilizationGet"))
                {
                    // The same procedure is filtered by asset here, so every matching row becomes
                    // an item.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", assetID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No rows gives an empty list rather than an error.
                        while (dr.Read())
                        {
                            Add(new AssetOrgUtilizationInfo(dr));
                        }
                    }
                }
            }
            // The list is locked and notifications restored only after the reader is disposed and
            // all items are in place.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
