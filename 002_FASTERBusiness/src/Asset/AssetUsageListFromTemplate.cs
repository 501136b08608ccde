/*
 * Holds the usage codes chosen for an asset as a child collection and saves changes through each
 * item's own stored-procedure calls. Items are added and removed either by usage code alone or by
 * asset ID plus usage code. Fetch loads saved rows from a reader. Insert writes only new items
 * when the owning asset is first stored. Update first deletes the items in DeletedList and then
 * inserts the new ones under the given asset ID.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Csla;
using Csla.Validation;
using FASTER.Application.Resources;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetUsageList (editable child list).<br/>
    /// This is a generated <see cref="AssetUsageListFromTemplate"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a child collection.<br/>
    /// The items of the collection are <see cref="AssetUsageFromTemplate"/> objects.
    /// </remarks>
    [Serializable]
    public class AssetUsageListFromTemplate : BusinessListBase<AssetUsageListFromTemplate, AssetUsageFromTemplate>
    {
        #region Methods

        /// <summary>
        /// Duplicates are rejected by usage code, with or without an asset ID on the items already
        /// in the list.
        /// </summary>
        public void AddAssetUsageFromTemplate(string assetUsage)
        {
            var item = AssetUsageFromTemplate.NewAssetUsageFromTemplate(assetUsage);
            // The check compares usage strings with ordinal, case-sensitive equality, so "a" and
            // "A" are distinct.
            if (!this.Any(u => u.AssetUsage == item.AssetUsage))
            {
                Add(item);
            }
        }

        public void RemoveAssetUsageFromTemplate(string assetUsage)
        {
            foreach (var item in this)
                if (item.AssetUsage == assetUsage)
                {
                    Remove(item);
                    // Stops after the first match: removing during foreach invalidates the
                    // enumerator, and the next step would throw.
                    break;
                }
        }

        public void EditTemplateUsageItem(int assetID, string assetUsage)
        {
            var item = AssetUsageFromTemplate.NewAssetUsageFromTemplate(assetID, assetUsage);
            if (!Contains(item))
            {
                Add(item);
            }
        }

        public void RemoveUsageItem(int assetID, string assetUsage)
        {
            // Matches on both key parts; an item whose AssetID is null never equals an int, so
            // items added by usage code alone are not found here.
            foreach (var item in this)
                if (item.AssetID == assetID && item.AssetUsage == assetUsage)
                {
                    Remove(item);
                    break;
                }


        }

        #endregion

        #region Factory Methods

        internal static AssetUsageListFromTemplate NewAssetUsageListFromTemplate()
        {
            return new AssetUsageListFromTemplate();
        }

        internal static AssetUsageListFromTemplate GetAssetUsageListFromTemplate(NullableDataReader dr)
        {
            return new AssetUsageListFromTemplate(dr);
        }

        private AssetUsageListFromTemplate() { MarkAsChild(); }

        private AssetUsageListFromTemplate(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }

        #endregion

        #region Data Access

        private void Fetch(NullableDataReader dr)
        {
            // AssetUsageFromTemplate
            RaiseListChangedEvents = false;
            // Change notifications are off while rows load, so bound views are not told of each
            // row added.
            while (dr.Read())
            {
                Add(AssetUsageFromTemplate.GetAssetUsageFromTemplate(dr));
            }
            RaiseListChangedEvents = true;
        }


        internal void Update(int assetID)
        {
            // Deletes run before inserts, so a usage code that was removed and added back has its
            // old row deleted before the new one is written.
            RaiseListChangedEvents = false;
            // delete all removed AssetUsageFromTemplate objects
            foreach (var deleted in DeletedList)
            {
                // A removed item with a null AssetID is deleted with asset ID 0, since
                // Convert.ToInt32 turns null into 0.
                deleted.DeleteSelf(Convert.ToInt32(deleted.AssetID), deleted.AssetUsage);
            }
            // empty list of deleted items
            DeletedList.Clear();
            // insert all new AssetUsageFromTemplate objects
            foreach (var child in ((IEnumerable<AssetUsageFromTemplate>)this))
            {
                if (child.IsNew)
                {
                    // New items are stored under the assetID argument, whatever AssetID they were
                    // created with.
                    child.Insert(assetID);
                }
            }
            RaiseListChangedEvents = true;
        }

        internal void Insert(int incomingAssetID)
        {
            // Used when the owning asset is first stored: only new items are written, and
            // DeletedList is not processed.
            RaiseListChangedEvents = false;
            foreach (var child in ((IEnumerable<AssetUsageFromTemplate>)this))
            {
                if (child.IsNew)
                {
                    child.Insert(incomingAssetID);
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
