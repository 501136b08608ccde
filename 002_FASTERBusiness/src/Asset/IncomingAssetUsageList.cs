using FASTER.Application.Common;
using System;
using Csla;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child list of the usage entries for one incoming asset. Its parent saves it through Update;
    /// it is never saved on its own.
    /// </summary>
    [Serializable]
    public class IncomingAssetUsageList :
    BusinessListBase<IncomingAssetUsageList, IncomingAssetUsage>
    {
        /// <summary>
        /// Method to add an existing or new usage item to the list
        /// </summary>
        /// <param name="assetUsage"></param>
        public void AddIncomingAssetUsage(string assetUsage)
        {
            foreach (var existingUsageItem in this)
            {
                if (existingUsageItem.AssetUsage == assetUsage)
                {
                    return;
                }
            }
            //Get the template and add it. If not already there, it will be added
            var templateUsageItem = IncomingAssetUsage.NewIncomingAssetUsage(assetUsage);
            // Duplicate detection depends on how IncomingAssetUsage defines equality. When
            // Contains finds a match, the call does nothing.
            if (!Contains(templateUsageItem))
            {
                Add(templateUsageItem);
            }
        }

        /// <summary>
        /// Method to remove an existing usage item from the list
        /// </summary>
        /// <param name="assetUsage"></param>
        public void RemoveIncomingAssetUsage(string assetUsage)
        {
            // Removes only the first entry whose usage text matches, using case-sensitive ordinal
            // string equality. Returning right after Remove is required because changing the list
            // inside foreach would throw on the next iteration.
            foreach (var templateUsageItem in this)
            {
                if (templateUsageItem.AssetUsage == assetUsage)
                {
                    Remove(templateUsageItem);
                    return;
                }
            }
        }

        /// <summary>
        /// Method to edit a template usage item
        /// </summary>
        /// <param name="assetID"></param>
        /// <param name="assetUsage"></param>
        public void EditTemplateUsageItem(int assetID, string assetUsage)
        {
            //Get the template and add it. If not already there, it will be added
            var templateUsageItem = IncomingAssetUsage.NewIncomingAssetUsage(assetID, assetUsage);
            if (!Contains(templateUsageItem))
            {
                Add(templateUsageItem);
            }
        }

        /// <summary>
        /// Method to remove a template usage items
        /// </summary>
        /// <param name="assetID"></param>
        /// <param name="assetUsage"></param>
        public void RemoveUsageItem(int assetID, string assetUsage)
        {
            // Both AssetID and usage text must match. Only the first match is removed, and the
            // early return keeps the enumeration from continuing over a changed list.
            foreach (var templateUsageItem in this)
            {
                if (templateUsageItem.AssetID == assetID && templateUsageItem.AssetUsage == assetUsage)
                {
                    Remove(templateUsageItem);
                    return;
                }
            }
        }

        internal static IncomingAssetUsageList NewIncomingAssetUsageList()
        {
            return new IncomingAssetUsageList();
        }

        internal static IncomingAssetUsageList GetIncomingAssetUsageList(NullableDataReader dr)
        {
            return new IncomingAssetUsageList(dr);
        }

        private IncomingAssetUsageList()
        {
            // Marked as child so saving and deleting go through the owning object rather than the
            // data portal directly.
            MarkAsChild();
        }

        private IncomingAssetUsageList(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }

        private void Fetch(NullableDataReader dr)
        {
            // Change events are off during the bulk load so bound views are not notified once per
            // row. They are switched back on after the reader is exhausted.
            RaiseListChangedEvents = false;
            while (dr.Read())
            {
                Add(IncomingAssetUsage.GetIncomingAssetUsage(dr));
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Deleted items are written first, then new ones. Existing items that are not new are
        /// never written here, because usage entries are only inserted or deleted.
        /// </summary>
        internal void Update(int assetID)
        {
            RaiseListChangedEvents = false;
            foreach (IncomingAssetUsage item in DeletedList)
            {
                // Each deletion uses the item's own AssetID rather than the assetID argument.
                if (!item.IsNew)
                {
                    item.DeleteSelf(Convert.ToInt32(item.AssetID), item.AssetUsage);
                }
            }
            // Cleared so a later Update does not issue the same deletes again.
            DeletedList.Clear();
            foreach (IncomingAssetUsage item in this)
            {
                if (item.IsNew)
                {
                    // The assetID argument supplies the key for new rows, so items created without
                    // an ID still get attached to the saved asset.
                    item.Insert(assetID);
                }
            }
            RaiseListChangedEvents = true;
        }
    }
}
