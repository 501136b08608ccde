using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup.M
{
    /// <summary>
    /// This class contains a list of Maintenance History.
    /// </summary>
    [Serializable]
    public class TLMaintenanceHistoryList :BusinessListBase<TLMaintenanceHistoryList,TLMaintenanceHistory>
    {
        #region Factory Methods
        /// <summary>
        /// Constructor
        /// </summary>
        TLMaintenanceHistoryList()
        {//Require use of factory methods
        }

        /// <summary>
        /// Factory method. Creates a new business object of Maintenance History List.
        /// </summary>
        /// <returns></returns>
        internal static TLMaintenanceHistoryList NewTLMaintenanceHistoryList()
        {
            // DataPortal_Create is RunLocal and does nothing, so this returns an empty list
            // without a server trip.
            return DataPortal.Create<TLMaintenanceHistoryList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLMaintenanceHistoryList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLMaintenanceHistoryList" /> collection.</returns>
        public static TLMaintenanceHistoryList GetList()
        {
            // Loads every row as an existing child, ready to be edited and saved.
            return DataPortal.Fetch<TLMaintenanceHistoryList>();
        }

        /// <summary>
        /// Hides the base Save only to return the concrete list type.
        /// </summary>
        public TLMaintenanceHistoryList Save()
        {
              return base.Save();
        }

        #endregion

        #region Data Access
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // do nothing
        }

        /// <summary>
        /// Inserts and deletes for all children run in one TransactionScope, so one failing child
        /// rolls back the whole save.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // CSLA calls Child_Insert on new items and Child_DeleteSelf on removed ones.
                Child_Update();
            }
        }

        /// <summary>
        /// Called by the server-side DataPortal to create a business object.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            // Unlike the read-only lists, this list does not change IsReadOnly; it stays editable.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (
                    var cmd = ctx.CreateCommand(
                        CommandType.StoredProcedure, "faster.TLMaintenanceHistoryGet"))
                {
                    using (
                        var dr =
                            new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Goes through the factory, so each child is marked old and is not
                            // inserted again on save.
                            Add(TLMaintenanceHistory.NewTLMaintenanceHistory(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Maintenance Methods

        /// <summary>
        /// Adds a maintenance history item.
        /// </summary>
        /// <param name="repairReasonID">The repair reason ID.</param>
        /// <exception cref="System.Exception">Cannot be added beacuse it is already exist.</exception>
        public void AddMaintenanceHistoryItem(int repairReasonID)
        {
            // A new child is created first; it is added only if its repair reason is not already
            // in the list.
            TLMaintenanceHistory item = TLMaintenanceHistory.NewTLMaintenanceHistory();
            item.RepairReasonID = repairReasonID;
            if (Exists(item).Equals(false))
            {
                this.Add(item);
                return;
            }
            // Duplicates are rejected here before saving; Child_Insert checks again against the
            // database.
            throw new Exception(String.Format(Common.StringResources.EntityExist,
                                               "TLMaintenanceHistory"));
        }

        /// <summary>
        /// Determines whether the specified item exists.
        /// </summary>
        /// <param name="item">The Maintenance History item.</param>
        /// <returns>
        ///   <c>true</c> if exist; otherwise, <c>false</c>.
        /// </returns>
        public bool Exists(TLMaintenanceHistory item)
        {
            // Matches on RepairReasonID only; ToList works on a snapshot of the current items.
            foreach (var curItem in this.ToList())
            {
                if (item.RepairReasonID ==
                    curItem.RepairReasonID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes a maintenance history item.
        /// </summary>
        /// <param name="repairReasonID">The repair reason ID.</param>
        /// <exception cref="System.Exception">Item does not exist.</exception>
        public void RemoveMaintenanceHistoryItem(int repairReasonID)
        {
            // Only the first item with this repair reason is found; Exists keeps the list from
            // holding duplicates.
            TLMaintenanceHistory item = GetMaintenanceHistoryItem(repairReasonID);
            if (object.Equals(item, null))
            {
                // An unknown repair reason throws instead of doing nothing.
                throw new Exception(String.Format(Common.StringResources.EntityNotExist,
                                               "TLMaintenanceHistory"));
            }
            // Removing an existing child queues it for Child_DeleteSelf on the next save.
            this.Remove(item);
        }


        private TLMaintenanceHistory GetMaintenanceHistoryItem(int repairReasonID)
        {
            foreach (var curItem in this.ToList())
            {
                if (curItem.RepairReasonID.Equals(repairReasonID))
                {
                    return curItem;
                }
            }
            return null;
        }

        #endregion
    }
}
