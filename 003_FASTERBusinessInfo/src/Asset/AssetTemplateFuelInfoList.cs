/*
 * Builds a read-only list of AssetTemplateFuelInfo items for one asset. DataPortal_Fetch runs
 * faster.AssetFuelGet with only the asset ID parameter. It adds one item per returned row through
 * the item's reader constructor. An empty result gives an empty list.
 */
using System;
using System.Security;
using Csla;

using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetTemplateFuelInfoList : ReadOnlyListBase<AssetTemplateFuelInfoList, AssetTemplateFuelInfo>
    {
        #region Constructors

        private AssetTemplateFuelInfoList()
        {
        }

        #endregion

        #region Data Access Methods

        public static bool CanGetObject()
        {
            // Returns true unconditionally, so GetInfoList never throws from this check.
            return true;
        }

        public static AssetTemplateFuelInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateFuelInfoList"));

            return DataPortal.Fetch<AssetTemplateFuelInfoList>(assetID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Events are suppressed and the list unlocked so Add can run. Both are restored after
            // the reader is done.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = connMgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetFuelGet"))
            {
                cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        this.Add(new AssetTemplateFuelInfo(dr));
                    }
                }
            }

            // Locking the list again makes callers unable to add or remove items.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
