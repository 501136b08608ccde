#region Using Directives

using System;

using Csla;

using FASTER.Application.Common;

#endregion

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// Vendor Diversity Code List
    /// Child list shouldn't need readonly -- page 422 CSLA
    /// </summary>
    [Serializable()]
    public class VendorDiversityCodeList : BusinessListBase<VendorDiversityCodeList, VendorDiversityCode>
    {
        /// <summary>
        /// Adds the vendor diversity code item.
        /// </summary>
        /// <param name="diversityCodeID">Diversity code I.</param>
        public  void AddVendorDiversityCodeItem(Int32 diversityCodeID)
        {
            // Contains compares identity values, so a code already added as a new item (same
            // ":code" id) is not added twice. An item loaded with a vendor id does not match the
            // new one, because their ids differ.
            VendorDiversityCode newItem = VendorDiversityCode.NewVendorDiversityCode(diversityCodeID);
            if (!this.Contains(newItem))
            {
                this.Add(newItem);
            }
        }

        /// <summary>
        /// Removes the vendor diversity code item.
        /// </summary>
        /// <param name="vendorID">Vendor id.</param>
        /// <param name="diversityCodeID">Diversity code id.</param>
        public  void RemoveVendorDiversityCodeItem(Int32 vendorID, Int32 diversityCodeID)
        {
            // Only the first match is removed. The loop breaks at once because removing while
            // enumerating would otherwise fail on the next step.
            foreach (VendorDiversityCode item in this)
            {
                if ((item.VendorID == vendorID || item.VendorID == null) && item.DiversityCodeID == diversityCodeID)
                {
                    // For a loaded item, Remove moves it to DeletedList, so it is deleted from the
                    // database on the next Update.
                    this.Remove(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Edits the vendor diversity code item.
        /// </summary>
        /// <param name="vendorID">Vendor id.</param>
        /// <param name="diversityCodeID">Diversity code id.</param>
        public  void EditVendorDiversityCodeItem(Int32 vendorID, Int32 diversityCodeID)
        {
            VendorDiversityCode editedItem = VendorDiversityCode.UpdateVendorDiversityCode(vendorID, diversityCodeID);
            // The item is added only when no item with the same vendor:code identity is already
            // present.
            if (!this.Contains(editedItem))
            {
                this.Add(editedItem);
            }
        }



        /// <summary>
        /// Gets the vendor diversity code list.
        /// </summary>
        internal static VendorDiversityCodeList NewVendorDiversityCodeList()
        {
            return new VendorDiversityCodeList();
        }

        /// <summary>
        /// Gets the vendor diversity code list.
        /// </summary>
        /// <param name="dr">The reader.</param>
        internal static VendorDiversityCodeList GetVendorDiversityCodeList(NullableDataReader dr)
        {
            return new VendorDiversityCodeList( dr);
        }

        /// <summary>
        /// Create new instance of Business Tier VendorDiversityCodeList Class
        /// </summary>
        private VendorDiversityCodeList()
        { 
            /* require use of factory methods */
            MarkAsChild();
        }

        /// <summary>
        /// Create new instance of Business Tier VendorDiversityCodeList Class
        /// </summary>
        /// <param name="dr">The dr.</param>
        private VendorDiversityCodeList(NullableDataReader dr)
        { /* require use of factory methods */
            MarkAsChild();  
            Fetch(dr);
        }

       
        #region Fetch Method
        /// <summary>
        /// Fetch Method of Business Tier VendorDiversityCodeList Class
        /// </summary>
        /// <param name="dr">Data Record</param>
        private void Fetch(NullableDataReader dr)
        {
            // List-changed events are off while rows are loaded, so bound controls are not
            // notified once per row.
            RaiseListChangedEvents = false;

            while (dr.Read())
            {
                // Each row becomes an old child item; an empty reader leaves the list empty.
                this.Add(VendorDiversityCode.GetVendorDiversityCode( dr));
            }
            RaiseListChangedEvents = true;
        }
        #endregion

        /// <summary>
        /// Update this instance.
        /// </summary>
        internal void Update(int vendorID)
        {
            // Events stay off during the save so that changes made to the list do not notify bound
            // controls partway through.
            RaiseListChangedEvents = false;

            // update (thus deleting) any deleted child objects
            foreach (VendorDiversityCode vendorDiversityCode in DeletedList)
            {
                // Convert.ToInt32 turns a null id into 0, so an item with no vendor or code id
                // sends 0 to the delete.
                vendorDiversityCode.DeleteSelf(Convert.ToInt32(vendorDiversityCode.VendorID), Convert.ToInt32(vendorDiversityCode.DiversityCodeID));
            }

            // now that they are deleted, remove them from memory too
            DeletedList.Clear();

            // add any new child objects
            foreach (VendorDiversityCode vendorDiversityCode in this)
            {
                // Only new items are written; existing items are never updated, so changes to a
                // loaded item are not saved here.
                if (vendorDiversityCode.IsNew)
                {
                    vendorDiversityCode.Insert(vendorID);
                }
            }

            RaiseListChangedEvents = true;
        }

    }

}
