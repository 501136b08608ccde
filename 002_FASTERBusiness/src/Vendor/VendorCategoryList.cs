/*
 * Holds a vendor's category links as a child collection, either filled from a reader or started
 * empty. It is edited through the add, edit and remove methods and saved by Update with the owning
 * vendor's ID. Update first deletes the links removed since loading, then inserts the new ones.
 */
using System;
using System.Collections.Generic;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;


namespace FASTER.Business.Vendor
{
    /// <summary>
    /// VendorCategoryList
    /// </summary>
    [Serializable]
    public class VendorCategoryList : BusinessListBase<VendorCategoryList, VendorCategory>
    {
        #region Business Methods

        /// <summary>
        /// Adds a new vendor category item for the given category identifier.
        /// </summary>
        public void AddVendorCatgoryItem(int vendorCategoryID)
        {
            VendorCategory resource = VendorCategory.NewVendorCategory(vendorCategoryID);
            // Skips adding when the list already holds an equal item.
            if (!base.Contains(resource))
            {
                base.Add(resource);
            }
        }

        public void RemoveVendorCategoryItem(int vendorID, int vendorCategoryID)
        {

            foreach (VendorCategory resource in this)
            {
                // Matches on category ID alone and removes only the first match.
                if (resource.VendorCategoryID == vendorCategoryID)
                {
                    // CSLA moves a removed item that is already persisted into DeletedList, where
                    // Update deletes it; a removed new item is simply dropped.
                    base.Remove(resource);
                    // Leaving the loop right after Remove avoids continuing an enumeration over a
                    // collection that has just changed.
                    break;
                }
            }

        }

        public void EditVendorCategoryItem(int vendorID, int vendorCategoryID)
        {
            VendorCategory resource = VendorCategory.UpdateVendorCategory(vendorID, vendorCategoryID);
            if (!base.Contains(resource))
            {
                base.Add(resource);
            }
        }

        #endregion

        #region Factory Methods

        internal static VendorCategoryList NewVendorCategoryList()
        {
            return new VendorCategoryList();
        }

        internal static VendorCategoryList GetVendorCategoryList(NullableDataReader dr)
        {
            return new VendorCategoryList(dr);
        }

        private VendorCategoryList()
        {
            MarkAsChild();
        }

        private VendorCategoryList(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }

        private void Fetch(NullableDataReader dr)
        {
            // List-changed events are switched off while loading and back on afterwards, so each
            // added row raises no event.
            RaiseListChangedEvents = false;
            while (dr.Read())
                Add(VendorCategory.GetVendorCategory(dr));
            RaiseListChangedEvents = true;
        }

        internal void Update(int vendorID)
        {
            RaiseListChangedEvents = false;

            // Convert.ToInt32 turns a null ID into 0. Deletes run before inserts, so removing
            // category 3 and adding it back issues a delete and then an insert of that link.
            foreach (VendorCategory resource in DeletedList)
                resource.DeleteSelf(Convert.ToInt32(resource.VendorID), Convert.ToInt32(resource.VendorCategoryID));

            // now that they are deleted, remove them from memory too
            DeletedList.Clear();

            // add any new child objects
            foreach (VendorCategory resource in this)
            {
                // Only new items are written; the list has no update command for existing links.
                if (resource.IsNew)
                {
                    resource.Insert(vendorID);
                }
            }

            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
