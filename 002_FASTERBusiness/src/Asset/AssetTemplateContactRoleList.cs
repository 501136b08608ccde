/*
 * Holds the role links of one contact as a CSLA child list. It loads them from a reader handed in
 * by the parent or through its own lookup by contact ID. Edits add or remove links in memory only.
 * Update later writes them by deleting everything in DeletedList first and then inserting each new
 * item under the given contact ID. Loaded links are never inserted again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
        /// Asset Contact Roles handles one recordset(Database Table:AssetContactRoles
    /// </summary>
    [Serializable]
    public class AssetTemplateContactRoleList : BusinessListBase<AssetTemplateContactRoleList, AssetTemplateContactRole>
    {

        #region Business Methods
        /// <summary>
        /// Builds a role-only link and adds it only if Contains does not report an equal item
        /// already in the list.
        /// </summary>
        public void AddContactRole(int assetRoleID)
        {
            AssetTemplateContactRole newObj = AssetTemplateContactRole.NewAssetContactRole(assetRoleID);
            if (!this.Contains(newObj))
            {
                Add(newObj);
            }
        }
        /// <summary>
        /// Removes only the first link with a matching role. The break ends the foreach right after
        /// Remove, so enumeration does not continue over the changed collection.
        /// </summary>
        public void RemoveContactRole(int assetRoleID)
        {
            foreach (AssetTemplateContactRole contactRole in this)
            {
                if (contactRole.AssetRoleID == assetRoleID)
                {
                    Remove(contactRole);
                    break;
                }
            }
        }
        /// <summary>
        /// Works like AddContactRole, but the new link carries both the contact and the role.
        /// </summary>
        public void EditContactRoleItem(int contactID, int assetRoleID)
        {
            AssetTemplateContactRole updateObj = AssetTemplateContactRole.UpdateAssetContactRole(contactID, assetRoleID);
            if (!this.Contains(updateObj))
            {
                Add(updateObj);
            }
        }
        public void RemoveContactRoleItem(int contactID, int assetRoleID)
        {
            foreach (AssetTemplateContactRole contactRole in this)
            {
                if (contactRole.ContactID == contactID &&
                    contactRole.AssetRoleID == assetRoleID)
                {
                    Remove(contactRole);
                    break;
                }
            }
        }

        #endregion

        #region Object Authentication

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        internal static AssetTemplateContactRoleList NewAssetContactRoleList()
        {
            return new AssetTemplateContactRoleList();
        }

        internal static AssetTemplateContactRoleList GetAssetContactRoleList(NullableDataReader dr)
        {
            return new AssetTemplateContactRoleList(dr);
        }
        /// <summary>
        /// Goes through the data portal, which ends in DataPortal_Fetch with contactID as its
        /// criteria.
        /// </summary>
        internal static AssetTemplateContactRoleList GetAssetContactRoleList(int contactID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed,
                   "AssetTemplateContactRoleList"));

            return DataPortal.Fetch<AssetTemplateContactRoleList>(contactID);
        }
        private AssetTemplateContactRoleList()
        {
            MarkAsChild();
        }

        private AssetTemplateContactRoleList(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Adds one loaded child per remaining row with list-change events off. The reader is not
        /// disposed here, so the caller keeps ownership of it.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            this.RaiseListChangedEvents = false;
            while (dr.Read())
            {
                this.Add(AssetTemplateContactRole.GetAssetContactRole(dr));
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Deletes run before inserts, so a pair removed and added again in the same edit is gone
        /// from the database by the time Insert's duplicate check looks for it.
        /// </summary>
        internal void Update(int contactID)
        {
            RaiseListChangedEvents = false;

            // Delete
            foreach (var item in this.DeletedList)
            {
                // Each deleted item uses its own keys. Convert.ToInt32 turns a null int? into 0,
                // so a role-only link is passed to DeleteSelf with contact 0.
                item.DeleteSelf(Convert.ToInt32(item.ContactID), Convert.ToInt32(item.AssetRoleID));
            }
            DeletedList.Clear();

            foreach (var item in this)
            {
                if (item.IsNew)
                {
                    // New items are stored under the parent's contactID whatever their own
                    // ContactID holds; items loaded from the database are skipped.
                    item.Insert(contactID);
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Looks up links by contact only and adds each row as a loaded child through the reader
        /// constructor.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager connect = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connect.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleGet"))
                {
                    cmd.Parameters.Add(connect.CreateParameter("@p_ContactID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new AssetTemplateContactRole(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
