/*
 * Holds the roles linked to one contact and saves the changes made to them. The add and remove
 * methods only edit the in-memory list. CSLA moves removed items that came from the database into
 * DeletedList. Update, given the parent contact's ID, first deletes those rows and then inserts
 * every item still marked new.
 */
using System;
using Csla;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetContactRoleList : BusinessListBase<AssetContactRoleList, AssetContactRole>
    {
        #region Child Methods
        public void AddContactRole(int assetRoleID)
        {
            // The item has no contact ID, so it is inserted under the parent's contact ID when
            // Update runs.
            AssetContactRole tmp = AssetContactRole.NewAssetContactRole(assetRoleID);
            if (!Contains(tmp))
            {
                Add(tmp);
            }
        }

        /// <summary>
        /// Removes only the first item with that role ID. The break also ends the loop before the
        /// changed list can break the running enumerator.
        /// </summary>
        public void RemoveContactRole(int assetRoleID)
        {
            foreach (AssetContactRole assetContactRole in this)
            {
                if (assetContactRole.AssetRoleID == assetRoleID)
                {
                    Remove(assetContactRole);
                    break;
                }
            }
        }

        public void EditContactRoleItem(int contactID, int assetRoleID)
        {
            AssetContactRole tmp = AssetContactRole.UpdateAssetContactRole(contactID, assetRoleID);
            if (!Contains(tmp))
            {
                Add(tmp);
            }
        }

        public void RemoveContactRoleItem(int contactID, int assetRoleID)
        {
            foreach (AssetContactRole assetContactRole in this)
            {
                if (assetContactRole.ContactID == contactID && assetContactRole.AssetRoleID == assetRoleID)
                {
                    Remove(assetContactRole);
                    break;
                }
            }
        }
        #endregion

        #region Factory Methods
        internal static AssetContactRoleList NewAssetContactRoleList()
        {
            return new AssetContactRoleList();
        }

        internal static AssetContactRoleList GetAssetContactRoleList(NullableDataReader dr)
        {
            return new AssetContactRoleList(dr);
        }

        private AssetContactRoleList()
        {
            MarkAsChild();
        }

        private AssetContactRoleList(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }

        private void Fetch(NullableDataReader dr)
        {
            // Change events are off while loading, so bound views are not notified once per row.
            this.RaiseListChangedEvents = false;
            while (dr.Read())
            {
                Add(AssetContactRole.GetAssetContactRole(dr));
            }
            this.RaiseListChangedEvents = true;
        }
        #endregion

        #region Data Access
        internal void Update(int contactID)
        {
            this.RaiseListChangedEvents = false;

            // Convert.ToInt32 turns a null ID into 0, so an item without a contact ID is deleted
            // as contact 0, and CheckExists throws if no such row exists.
            foreach (AssetContactRole item in DeletedList)
            {
                item.DeleteSelf(
                    Convert.ToInt32(item.ContactID),
                    Convert.ToInt32(item.AssetRoleID)
                    );
            }
            // Cleared only after every delete has succeeded; if one throws, the remaining items
            // stay in the list.
            DeletedList.Clear();

            // Loaded items are not new, so only items added since loading are inserted, each under
            // the given contactID.
            foreach (AssetContactRole item in this)
            {
                if (item.IsNew)
                {
                    item.Insert(contactID);
                }
            }
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
