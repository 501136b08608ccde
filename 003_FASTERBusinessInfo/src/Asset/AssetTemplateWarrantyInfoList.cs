/*
 * Loads every warranty record of one asset as a read-only list. GetInfoList sends the asset id
 * through the data portal, and DataPortal_Fetch runs faster.AssetWarrantyGetAllByAssetID and wraps
 * each row in an AssetTemplateWarrantyInfo through its reader constructor.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetTemplateWarrantyInfoList : ReadOnlyListBase<AssetTemplateWarrantyInfoList, AssetTemplateWarrantyInfo>
    {
        #region Methods

        #region Constructors

        private AssetTemplateWarrantyInfoList() { }

        #endregion

        /// <summary>
        /// Always returns true, so the permission check in GetInfoList passes.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetTemplateWarrantyInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateWarrantyInfoList"));

            return DataPortal.Fetch<AssetTemplateWarrantyInfoList>(new object[] { assetID });
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            // Notifications are muted and the list is unlocked so Add works during loading; both
            // are restored afterwards. An asset with no warranties yields an empty list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGetAllByAssetID"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new AssetTemplateWarrantyInfo(dr));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
