/*
 * Keeps the usage codes of a part, changes them in memory and writes the changes in one pass.
 * Update, given the part ID, deletes the queued items and inserts the new ones. UpdateAfterMerging
 * also rewrites existing items of that part. A list is built empty, filled from a reader the
 * caller supplies, or fetched whole through the data portal.
 */
using System;
using System.Data;
using System.Linq;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    #region PartUsageList

    /// <summary>
    /// PartUsageList (base class)<br/>
    /// This is a generated <see cref="PartUsageList"/> business object.
    /// </summary>
    [Serializable()]
    public class PartUsageList : Csla.BusinessListBase<PartUsageList, PartUsage>
    {

        #region Factory Methods

        private PartUsageList()
        { /* require use of factory method */ }

        /// <summary>
        /// The new item has a code but no part ID; it gets the part ID only when Update inserts it.
        /// </summary>
        public void AddUsageItem(string partUsage)
        {
            var partUsagenew = PartUsage.NewPartUsage(partUsage);
            if (!this.Contains(partUsagenew))
            {
                this.Add(partUsagenew);
            }
        }
       
        public void RemoveUsage(string partUsage)
        {
            foreach (PartUsage item in this)
            {
                if (item.PartUsageCode == partUsage)
                {
                    Remove(item);
                    // Stopping at the first match removes at most one item per call, and the loop
                    // never moves on through the changed collection.
                    break;
                }
            }
        }
        
        public void EditUsageItem(int partID, string partUsage)
        {
            var partusage = PartUsage.UpdatePartUsage(partID, partUsage);
            if (!this.Contains(partusage))
            {
                this.Add(partusage);
            }
        }
        
        /// <summary>
        /// Both the part ID and the code must match, so the same code under another part is left in
        /// place.
        /// </summary>
        public void RemoveUsageItem(int partID, string partUsage)
        {
            foreach (PartUsage item in this)
            {
                if (item.PartID == partID && item.PartUsageCode == partUsage)
                {
                    Remove(item);
                    break;
                }
            }
        }

        internal static PartUsageList NewPartUsageList()
        {
            return new PartUsageList();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartUsageList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PartUsageList" /> collection.</returns>
        internal static PartUsageList GetPartUsageList(NullableDataReader dr)
        {
            return new PartUsageList(dr);
        }

        /// <summary>
        /// Reads from a reader the caller opened and owns, until that reader ends; no connection is
        /// opened here.
        /// </summary>
        private PartUsageList(NullableDataReader dr)
        {
            Fetch(dr);
        }

        internal static PartUsageList GetPartUsageList()
        {
            return Csla.DataPortal.Fetch<PartUsageList>();
        }

        #endregion

        #region Data Access

        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            this.Child_Update();
        }

        /// <summary>
        /// Inventory.PartUsageGet runs with no parameters, so the list holds every row the
        /// procedure returns.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartUsageGet"))
                {
                   
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new PartUsage(dr));
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        private void Fetch(NullableDataReader dr)
        {
            this.RaiseListChangedEvents = false;
            while (dr.Read())
            {
                this.Add(PartUsage.GetPartUsage(dr));
            }
            this.RaiseListChangedEvents = true;
        }

        internal void Update(int partID)
        {
            this.RaiseListChangedEvents = false;

            // Deletes run before inserts, so a code that was removed and added again in one save
            // loses its old row before the new one is inserted; Convert.ToInt32 turns a null
            // PartID into 0.
            foreach (PartUsage item in DeletedList)
            {
                item.DeleteSelf(Convert.ToInt32(item.PartID), item.PartUsageCode);
            }

            // removed the deleted child objects from memory
            DeletedList.Clear();

            // Only new items are written here; existing items are not sent back even if they were
            // edited.
            foreach (PartUsage item in this)
            {
                if (item.IsNew)
                {
                    item.Insert(partID);

                }
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Unlike Update, this also rewrites existing items, but only those whose PartID equals the
        /// given part.
        /// </summary>
        internal void UpdateAfterMerging(int partID)
        {
            this.RaiseListChangedEvents = false;

            foreach (PartUsage item in DeletedList)
            {
                item.DeleteSelf(Convert.ToInt32(item.PartID), item.PartUsageCode);
            }

           
            foreach (PartUsage item in this)
            {
                // Items queued through Delete stay in the list as well as in DeletedList, so this
                // check keeps a row that was just deleted from being inserted or updated again.
                if (!DeletedList.Contains(item))
                {
                    if (item.IsNew)
                    {
                        item.Insert(partID);
                    }
                    else
                    {
                        if (item.PartID == partID)
                        {
                            item.Update();
                        }
                    }
                }               
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Queues the item for deletion on the next save without taking it out of the list.
        /// </summary>
        internal void Delete(PartUsage partUsage)
        {
            DeletedList.Add(partUsage);
            
        }

        #endregion
    }

    #endregion
}
