/*
 * Builds a read-only list of AssetParentChildFamilyInfo items for one asset from a stored
 * procedure keyed on the asset ID, with one item per returned row.
 */
namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Csla;
    using FASTER.Application.Common;

    [Serializable]
    public class AssetParentChildFamilyInfoList : ReadOnlyListBase<AssetParentChildFamilyInfoList, AssetParentChildFamilyInfo>
    {

        private AssetParentChildFamilyInfoList()
        { }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// CanGetObject returns true, so the exception is never thrown as written and the call goes
        /// straight to the data portal with the asset ID as its criteria.
        /// </summary>
        public static AssetParentChildFamilyInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetParentChildFamilyInfoList"));
            }

            return DataPortal.Fetch<AssetParentChildFamilyInfoList>(assetID);
        }

        /// <summary>
        /// Reached through the data portal by matching the int criteria; each row is handed to the
        /// item's reader constructor, which reads that row's columns itself.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Change events stay off and the list stays unlocked while rows are added, so Add is
            // allowed and no per-item notification fires.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetParentChildFamilyGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An asset with no matching rows ends with an empty list, not an error.
                        while (dr.Read())
                        {
                            Add(new AssetParentChildFamilyInfo(dr));
                        }
                    }
                }
            }
            // Locking again before events resume means listeners only ever see the completed,
            // read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
