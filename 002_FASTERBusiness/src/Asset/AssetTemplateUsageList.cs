/*
 * Holds the usage items of one asset as a child list. Items are added by usage string and removed
 * by asset ID and usage. Update writes the changes for a given asset ID by deleting the removed
 * items and inserting the new ones.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Collections.Generic;
using System.Linq;

namespace FASTER.Business.Asset
{
    [Serializable]
	public class AssetTemplateUsageList : BusinessListBase<AssetTemplateUsageList, AssetTemplateUsage>
	{
		/// <summary>
		/// The check compares the usage only. An item with the same usage, with or without an
		/// asset ID set, counts as present, so the same usage is not added to the list twice.
		/// </summary>
		public void AddAssetTemplateUsage(string assetUsage)
		{
			AssetTemplateUsage item = AssetTemplateUsage.NewAssetTemplateUsage(assetUsage);
			if (!this.Any(u => u.AssetUsage == item.AssetUsage))
            {
                this.Add(item);
            }
		}

        /// <summary>
        /// AssetID is nullable, so an item with no asset ID never matches. Only the first match is
        /// removed. Removing an already-saved item moves it into DeletedList, which Update later
        /// deletes from the database.
        /// </summary>
        public void RemoveUsageItem(int assetID, string assetUsage)
        {
            foreach (AssetTemplateUsage item in this)
            {
                if (item.AssetID == assetID &&
                      item.AssetUsage == assetUsage)
                {
                    this.Remove(item);
                    // The loop must stop after Remove, because the collection changed under the
                    // enumerator and the next step would throw.
                    break;
                }
            }
        }
        #region Factory Methods

        internal static AssetTemplateUsageList NewAssetTemplateUsageList()
        {
            return new AssetTemplateUsageList();
        }

        internal static AssetTemplateUsageList GetAssetTemplateUsageList(NullableDataReader dr)
        {
            return new AssetTemplateUsageList(dr);
        }

        #endregion
        #region Private Constructor
        private AssetTemplateUsageList()
        {
            MarkAsChild();
        }

        private AssetTemplateUsageList(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }
        #endregion

        #region Data Access
        private void Fetch(NullableDataReader dr)
        {
            this.RaiseListChangedEvents = false;
            while (dr.Read())
            {
                Add(AssetTemplateUsage.GetAssetTemplateUsage(dr));
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Deletions run before insertions, so a usage that was removed and then added again is
        /// deleted before the new row is inserted. Items that are neither new nor deleted are not
        /// written.
        /// </summary>
        internal void Update(int assetID)
		{
			this.RaiseListChangedEvents = false;

			foreach (AssetTemplateUsage obj in DeletedList)
                obj.DeleteSelf(Convert.ToInt32(obj.AssetID), obj.AssetUsage);
			// Clearing DeletedList keeps the same rows from being deleted again on the next
			// Update.
			DeletedList.Clear();

			foreach (AssetTemplateUsage obj in this)
			{
				if (obj.IsNew)
                    obj.Insert(assetID);
			}

			this.RaiseListChangedEvents = true;
		}
        #endregion
	}
}
