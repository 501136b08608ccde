// Generated using CslaGenFork v4.8.8-beta001.2233 using template: _Archetypes.EditableChildCollection.cst
// Template file: _Archetypes\EditableChildCollection.cst
using System;
using System.Security;
using System.Collections.Generic;

using Csla;
using Csla.Rules;

using FASTER.Application.Common;

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// VendorContactRoleList collection
    /// </summary>
    [Serializable()]
    public class VendorContactRoleList : BusinessListBase<VendorContactRoleList, VendorContactRole>
    {



        #region Business Methods

        ///<summary>
        ///Adds a role to the contact if it is not yet in the list
        ///</summary>
        public void AddContactRole(int vendorRoleID)
        {
            // Contains relies on the role's identity, which is "contact:role"; a new role has no
            // contact id, so two new entries for the same role compare equal and the second is not
            // added.
            VendorContactRole contactRole = VendorContactRole.NewVendorContactRole(vendorRoleID);

            if (!this.Contains(contactRole))
            {
                this.Add(contactRole);
            }
        }

        /// <summary>
        /// Removes only the first match and stops, since removing while iterating further would
        /// break the enumeration.
        /// </summary>
        public void RemoveContactRole(int vendorRoleID)
        {
            foreach (var contactRole in this)
            {
                if (contactRole.VendorRoleID == vendorRoleID)
                {
                    this.Remove(contactRole);
                    break;
                }
            }
        }

        /// <summary>
        /// Built with the contact id so it matches loaded roles, whose identity includes that id.
        /// </summary>
        public void EditContactRoleItem(int vendorContactID, int vendorRoleID)
        {
            VendorContactRole contactRole = VendorContactRole.UpdateVendorContactRole(vendorContactID, vendorRoleID);

            if (!this.Contains(contactRole))
            {
                this.Add(contactRole);
            }
        }

        /// <summary>
        /// Breaks after removing because the loop enumerates the list it changes.
        /// </summary>
        public void RemoveContactRoleItem(int vendorContactID, int vendorRoleID)
        {
            foreach (var contactRole in this)
            {
                if (contactRole.VendorContactID == vendorContactID)
                {
                    if (contactRole.VendorRoleID == vendorRoleID)
                    {
                        this.Remove(contactRole);
                        break;
                    }
                }
            }
        }

        #endregion

        #region Factory Methods

        #region Child Methods
        /// <summary>
        /// Create a new <see cref="VendorContactRoleList" /> collection.
        /// </summary>
        /// <returns>A reference to the created <see cref="VendorContactRoleList" /> collection.</returns>
        internal static VendorContactRoleList NewVendorContactRoleList()
        {
            return new VendorContactRoleList();
        }

        /// <summary>
        /// Loads a <see cref="VendorContactRoleList" /> collection from the database, based on the given criteria.
        /// </summary>
        /// <param name="dr">Supplied <see cref="NullableDataReader"/> for loading object graph.</param>
        /// <returns>A reference to the fetched <see cref="VendorContactRoleList" /> collection.</returns>
        internal static VendorContactRoleList GetVendorContactRoleList(NullableDataReader dr)
        {
            return new VendorContactRoleList(dr);
        }

        /// <summary>
        /// Called by Win/Web Forms to create a new <see cref="VendorContactRoleList" /> collection.
        /// </summary>
        private VendorContactRoleList ()
        { 
            // Marked as child so it is saved only through the parent contact and never on its own.
            MarkAsChild(); 
        }

        /// <summary>
        /// Called by Win/Web Forms to load a <see cref="VendorContactRoleList" /> collection.
        /// </summary>
        /// <param name="dr">Supplied <see cref="NullableDataReader"/> for loading object graph.</param>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        private VendorContactRoleList (NullableDataReader dr)
        { 
            MarkAsChild(); 
            this.Fetch(dr);
        }

        /// <summary>
        /// Called by Win/Web Forms to load a <see cref="VendorContactRoleList" /> collection.
        /// </summary>
        /// <param name="dr">Supplied <see cref="NullableDataReader"/> for loading object graph.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Events are off while loading so binding does not react to each row.
            RaiseListChangedEvents = false;
            while (dr.Read())
            {
                Add(VendorContactRole.GetVendorContactRole(dr));
            }

            RaiseListChangedEvents = true;
        }
        #endregion

        #region Insert
        /// <summary>
        /// Deletes go first, so removing a role and adding it again in one edit does not hit an
        /// existing row on insert.
        /// </summary>
        internal void Update(int vendorContactID)
        {
            RaiseListChangedEvents = false;

            // update (thus deleting) any deleted child objects
            foreach (VendorContactRole obj in DeletedList)
            {
                // The stored ids are nullable; a deleted role without a contact id would make
                // Convert give zero.
                obj.DeleteSelf(Convert.ToInt32(obj.VendorContactID), Convert.ToInt32(obj.VendorRoleID));
            }

            // now that they are deleted, remove them from memory too
            DeletedList.Clear();

            foreach (VendorContactRole obj in this)
            {
                // Only new roles are written; existing ones have no update path, so changing a
                // loaded role's fields is never saved.
                if (obj.IsNew)
                {
                    obj.Insert(vendorContactID);
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion

        #endregion
    }
}
