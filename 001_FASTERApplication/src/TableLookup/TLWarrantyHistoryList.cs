using System;
using System.Collections.Generic;
using Csla;
using System.Data;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Business object class of TLWarrantyHistoryList
    /// </summary>
    /// <remarks>
    /// 1) Latest version of CSLA preffered
    /// 2) Coding Standard Version 1.5
    /// 3) Class name and file name must be the same.
    /// 4) Editable list of <see cref="TLWarrantyHistory"/>.
    /// </remarks>
    [Serializable]
    public class TLWarrantyHistoryList : BusinessListBase<TLWarrantyHistoryList, TLWarrantyHistory>
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// No other constructor should be created to prevent CSLA / ClickOnce issues / initialization problems.
        /// </remarks>
        private TLWarrantyHistoryList()
        { }

        #endregion Constructors    

        #region Factory Methods
        /// <summary>
        /// Factory method. Creates a new <see cref="TLWarrantyHistoryList"/> collection.
        /// </summary>
        /// <returns>A reference to the created<see cref="TLWarrantyHistoryList"/> collection .</returns>
        internal static TLWarrantyHistoryList NewTLWarrantyHistoryList()
        {
            return DataPortal.Create<TLWarrantyHistoryList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLWarrantyHistoryList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched<see cref="TLWarrantyHistoryList"/> collection .</returns>
        public static TLWarrantyHistoryList GetList()
        {
            return DataPortal.Fetch<TLWarrantyHistoryList>();
        }
        #endregion Factory Methods

        #region Data Access/ Factory Support Methods      

        /// <summary>
        /// Factory method. Creates a new child <see cref="TLWarrantyHistoryList"/> collection.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        { }

        /// <summary>
        /// Updates a business object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The connection context is opened here and held across Child_Update so every child
            // save runs on the same connection inside the transaction scope.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Child_Update();
            }
        }

        /// <summary>
        /// Loads all <see cref="TLWarrantyHistoryList"/> collection items.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            // Notifications are off during the load so binding sees a single reset; this list
            // stays editable afterwards.
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWarrantyHistoryGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Rows are loaded through the child factory that takes a reader, so
                            // they arrive as existing items rather than new ones.
                            Add(TLWarrantyHistory.NewTLWarrantyHistory(dr));
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Adds a new <see cref="TLWarrantyHistory"/> collection item.
        /// </summary>
        /// <param name="repairReasonID">Repair Reason ID of the current object.</param>
        public void AddWarrantyHistoryItem(int repairReasonID)
        {
            // RepairReasonID is the only key compared, so two items with the same reason count as
            // duplicates whatever else differs.
            TLWarrantyHistory item = TLWarrantyHistory.NewTLWarrantyHistory();
            item.RepairReasonID = repairReasonID;
            // Adding a reason already in the list throws instead of silently ignoring it.
            if (this.Exists(item).Equals(false))
                this.Add(item);
            else
                throw new Exception(string.Format(StringResources.EntityExist,"TLWarrantyHistory"));
        }
        /// <summary>
        /// Checks if the passed <see cref="TLWarrantyHistory"/> collection item exists.
        /// </summary>
        /// <param name="item">A reference to the <see cref="TLWarrantyHistory"/> collection item.</param>
        /// <returns>True if yes else False.</returns>
        public Boolean Exists(TLWarrantyHistory item)
        {
            // Linear scan: the cost grows with list size, which suits a small lookup table.
            foreach (TLWarrantyHistory TLWarrantyHistory in this)
            {
                if (item.RepairReasonID.Equals(TLWarrantyHistory.RepairReasonID))
                {
                    return true;
                }
            }

            return false;
        }
       /// <summary>
        /// Removes a <see cref="TLWarrantyHistory"/> collection item.
        /// </summary>
        /// <param name="repairReasonID">Repair Reason ID of the current object.</param>
        public void RemoveWarrantyHistoryItem(int repairReasonID)
        {
            TLWarrantyHistory TLWarrantyHistory = this.GetWarrantyHistoryItem(repairReasonID);
            // Removing an unknown reason throws, so callers must check Exists first if absence is
            // expected.
            if (TLWarrantyHistory != null)
                this.Remove(TLWarrantyHistory);
            else
                throw new Exception(string.Format(StringResources.EntityNotExist, "TLWarrantyHistory"));

        }
        /// <summary>
        /// Get a <see cref="TLWarrantyHistory"/> collection item based on the primary properties.
        /// </summary>
        /// <param name="repairReasonID">Repair Reason ID of the current object.</param>
        /// <returns>A reference to the fetched <see cref="TLWarrantyHistory"/> child object.</returns>
        private TLWarrantyHistory GetWarrantyHistoryItem(int repairReasonID)
        {
            foreach (TLWarrantyHistory item in this)
            {
                if (item.RepairReasonID.Equals(repairReasonID))
                {
                    return item;
                }
            }
            // Null here means no item has this reason; only the first match is ever returned.
            return null;
        }
        #endregion Data Access


    }
}
