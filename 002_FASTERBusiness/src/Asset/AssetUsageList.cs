using System;

using Csla;

using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Contains methods/functions for a Asset Usage List.
    /// </summary>
    [Serializable()]
    public class AssetUsageList : BusinessListBase<AssetUsageList, AssetUsage>
    {
        #region Factory Methods

        /// <summary>
        /// Creates a new <see cref="AssetUsageList"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetUsageList"/> object.</returns>
        internal static AssetUsageList NewAssetUsageList()
        {
            return new AssetUsageList();
        }

        /// <summary>
        /// Loads a list of <see cref="AssetUsage"/> objects, based on given parameters.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        /// <returns>A reference to the fetched <see cref="AssetUsageList"/> object.</returns>
        internal static AssetUsageList GetAssetUsageList(NullableDataReader dr)
        {
            return new AssetUsageList(dr);
        }

        #endregion Factory Methods

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="AssetUsageList"/> class from being created. 
        /// Required by CSLA .NET for serialization.
        /// </summary>
        private AssetUsageList()
        {
            MarkAsChild();
        }

        private AssetUsageList(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Adds an Asset Usage Item.
        /// </summary>
        public void AddUsageItem(int assetID, String assetUsage)
        {
            // A fresh item is built first only so that Contains can test it against the existing
            // entries.
            AssetUsage obj = AssetUsage.NewAssetUsage(assetID, assetUsage);
            //To avoid duplication
            if (!Contains(obj))
            {
                Add(obj);
            }
        }

        /// <summary>
        /// Remove an Asset Usage Item.
        /// </summary>
        public void RemoveUsageItem(int assetID, String assetUsage)
        {
            foreach (AssetUsage item in this)
            {
                // The first item whose asset ID and code both match is removed.
                if (item.AssetID == assetID && item.AssetUsageCode == assetUsage)
                {
                    Remove(item);
                    // The loop must stop here, because the list changed during the foreach and
                    // continuing would throw.
                    break;
                }
            }
        }

        /// <summary>
        /// Edit an Asset Usage Item. Asset Usage List only contains Asset ID and Asset Usage, mimic EDIT operation
        /// </summary>
        /// <param name="assetID">The Asset ID</param>
        /// <param name="assetUsage">an Asset Usage List</param>
        public void EditUsageItem(int assetID, String assetUsage)
        {
            // An edit only adds the new code; the old code has to be removed separately with
            // RemoveUsageItem.
            AssetUsage obj = AssetUsage.UpdateAssetUsage(assetID, assetUsage);
            //To avoid duplication
            if (!Contains(obj))
            {
                Add(obj);
            }
        }

        /// <summary>
        /// Loads the list from a data reader.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // List change events are off while rows are added, so bound consumers are not notified
            // once per row.
            RaiseListChangedEvents = false;
            while (dr.Read())
            {
                Add(AssetUsage.GetAssetUsage(dr));
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Updates a <see cref="AssetUsageList"/> object in the database.
        /// </summary>
        internal void Update(Business.Asset.AssetIdentification assetIdentification)
        {
            RaiseListChangedEvents = false;

            //------- start delete items
            foreach (AssetUsage item in DeletedList)
            {
                // A null asset ID converts to 0 here.
                item.DeleteSelf(Convert.ToInt32(item.AssetID), item.AssetUsageCode);
            }
            // Clearing the deleted list stops the same rows from being deleted again on the next
            // save.
            DeletedList.Clear();
            //------ end delete items

            //------- start new items
            foreach (AssetUsage item in this)
            {
                // Only new items are written; changes to items that already exist are not saved.
                if (item.IsNew)
                {
                    item.Insert();
                }
            }
            //------- end new items

            RaiseListChangedEvents = true;
        }
        #endregion Methods
    }
}
