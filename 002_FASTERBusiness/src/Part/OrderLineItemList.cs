/*
 * Holds the line items of an order as a CSLA editable list and routes per-item edits to the
 * matching line item. The list is loaded in one of two ways, both using the
 * Inventory.OrderLineItemGet procedure and adding one OrderLineItem per returned row. As a child
 * of its parent it is loaded by order ID, through Child_Fetch and Fetch. As a standalone root it
 * is loaded by part ID, through DataPortal_Fetch with a PartCriteria. Edit methods such as
 * AddReceiveLineItem and RemoveOrderOtherCharge find the target with GetOrderLineItem by
 * OrderLineItemID, throw when it is absent, and otherwise hand the work to that item. Saving a
 * root-loaded list goes through DataPortal_Update, which updates the children in one transaction.
 */
using Csla;
using Csla.DataPortalClient;
using FASTER.Application.Common;
using System;
using System.Data;
using System.Linq;
using System.Transactions;

namespace FASTER.Business.Part
{
    [Serializable]
    public class OrderLineItemList : BusinessListBase<OrderLineItemList, OrderLineItem>
    {
        #region Constructors

        /// <summary>
        /// Private, so instances come only from the factory methods below by way of the data
        /// portal, which needs a parameterless constructor.
        /// </summary>
        private OrderLineItemList() { }

        internal static OrderLineItemList NewOrderLineItemList()
        {
            // Creates an empty list as a child object, to be owned and saved by a parent.
            return DataPortal.CreateChild<OrderLineItemList>();
        }

        internal static OrderLineItemList GetOrderLineItemList(int OrderID)
        {            
            // Fetches as a child; the data portal passes OrderID to Child_Fetch(int), so the list
            // is filled with that order's line items.
            return DataPortal.FetchChild<OrderLineItemList>(OrderID);
        }

        internal static OrderLineItemList GerOrderLineItemListByPartId(int partID)
        {
            // Fetches as a root object; the PartCriteria argument makes the data portal pick
            // DataPortal_Fetch(PartCriteria), which loads line items by part ID instead of order
            // ID.
            return DataPortal.Fetch<OrderLineItemList>(new PartCriteria(partID));
        }

        #endregion // Constructors

        #region DataAccess

        /// <summary>
        /// Runs Child_Update, which saves each changed or removed child, inside a TransactionScope
        /// so a failure on one item commits none of the writes.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(PartCriteria partCriteria)
        {
            // List-changed events are turned off while rows are added one at a time and turned
            // back on at the end, so listeners are not notified once per row.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderLineItemGet"))
                {
                    // Same procedure as Child_Fetch, but filtered by @p_PartID rather than
                    // @p_OrderID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partCriteria.PartID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Rows are built here with the OrderLineItem constructor that takes
                            // the reader, whereas Fetch uses OrderLineItem.NewOrderLineItem.
                            Add(new OrderLineItem(dr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Called when object is being fetched from store
        /// </summary>
        protected void Child_Fetch(int criteria)
        {
            // Reached through GetOrderLineItemList; list-changed events are suppressed during the
            // load, as in DataPortal_Fetch.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderLineItemGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        Fetch(dr);
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Called when object is being fetched from store
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
        {
            // Reads until the reader is exhausted, adding one item per row; an empty result leaves
            // the list empty.
            while (rdr.Read())
            {
                Add(OrderLineItem.NewOrderLineItem(rdr));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Matches on OrderID and Reference together, not on OrderLineItemID. An item with OrderID
        /// 7 exists if any current item has OrderID 7 and an equal Reference value, even when its
        /// OrderLineItemID differs.
        /// </summary>
        public bool Exists(OrderLineItem item)
        {
            foreach (OrderLineItem compareTo in this)
            {
                if (item.OrderID.Equals(compareTo.OrderID))
                {
                    if (item.Reference.Equals(compareTo.Reference))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Serializable so it can cross the data portal; wrapping the part ID in its own type lets
        /// the portal tell the part-based fetch apart from the order-based one, which takes a plain
        /// int.
        /// </summary>
        [Serializable]
        private class PartCriteria
        {
            private readonly int _partID;
            public int PartID { get { return _partID; } }
            public PartCriteria(int partID)
            {
                _partID = partID;
            }
        }

        /// <summary>
        /// Looks up the line item by OrderLineItemID and adds the other charge to it; an unknown ID
        /// raises a plain Exception built from StringResources.EntityNotExist.
        /// </summary>
        public void AddOrderOtherCharge(int orderLineItemID, int otherChargeTypeID,
            decimal unitPrice, decimal effectiveTaxRate, decimal appliedTaxRate, decimal orderQty)
        {
            var orderLineItem = GetOrderLineItem(orderLineItemID);

            if (Equals(orderLineItem, null))
                throw new Exception(
                    string.Format(StringResources.EntityNotExist, "Order LineItem"));

            orderLineItem.AddOrderOtherCharge(otherChargeTypeID, unitPrice, effectiveTaxRate, appliedTaxRate, orderQty);
        }

        /// <summary>
        /// Same lookup and missing-item rule as AddOrderOtherCharge, then removes the charge from
        /// the found item.
        /// </summary>
        public void RemoveOrderOtherCharge(int orderLineItemID, int orderOtherChargeID)
        {
            var orderLineItem = GetOrderLineItem(orderLineItemID);

            if (Equals(orderLineItem, null))
                throw new Exception(
                    string.Format(StringResources.EntityNotExist, "Order LineItem"));

            orderLineItem.RemoveOrderOtherCharge(orderOtherChargeID);
        }

        /// <summary>
        /// Same lookup and missing-item rule, then removes the receive line from the found item.
        /// </summary>
        public void RemoveReceiveLineItem(int orderLineItemID, int receiveLineItemID)
        {
            var orderLineItem = GetOrderLineItem(orderLineItemID);

            if (Equals(orderLineItem, null))
                throw new Exception(
                    string.Format(StringResources.EntityNotExist, "Order LineItem"));

            orderLineItem.RemoveReceiveLineItem(receiveLineItemID);
        }

        /// <summary>
        /// Linear scan returning the first item whose OrderLineItemID equals the argument, or null
        /// when none does; the public edit methods turn that null into their error.
        /// </summary>
        private OrderLineItem GetOrderLineItem(int orderLineItemID)
        {
            foreach (var item in this)
            {
                if (item.OrderLineItemID.Equals(orderLineItemID))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Forwards every argument, including emailList, assetNumber and organization, to the item
        /// found by ID; isFromReceiveAll and skipInventoryInTransaction default to null and false.
        /// </summary>
        public void AddReceiveLineItem(int orderLineItemID, int invoiceID, string comment, decimal receiveQty,
            decimal unitPrice, decimal shipping, decimal effectiveTaxRate, decimal appliedTaxRate, decimal taxCost,
            DateTime receiveDate, bool isPackingSlip, int packingSlipID,
            int? purchaseOrderAccountID, int? creditCardAccountID,
            decimal otherChargeTotal, OrderOtherCharge orderOtherCharge, bool isFromInvocie, string emailList, string assetNumber, string organization,
            bool? isFromReceiveAll = null, bool skipInventoryInTransaction = false)
        {
            var orderLineItem = GetOrderLineItem(orderLineItemID);

            if (Equals(orderLineItem, null))
                throw new Exception(
                    string.Format(StringResources.EntityNotExist, "Order LineItem"));

            orderLineItem.AddReceiveLineItem(invoiceID, comment, receiveQty, unitPrice, shipping, effectiveTaxRate, appliedTaxRate,
                taxCost, receiveDate, isPackingSlip, packingSlipID, purchaseOrderAccountID, creditCardAccountID,
                otherChargeTotal, orderOtherCharge, isFromInvocie, emailList,assetNumber,organization, isFromReceiveAll, skipInventoryInTransaction);
        }

        /// <summary>
        /// Like the overload above but without emailList, assetNumber and organization, and with
        /// isFromInvocie optional, defaulting to false.
        /// </summary>
        public void AddReceiveLineItem(int orderLineItemID, int invoiceID, string comment, decimal receiveQty,
            decimal unitPrice, decimal shipping, decimal effectiveTaxRate, decimal appliedTaxRate, decimal taxCost,
            DateTime receiveDate, bool isPackingSlip, int packingSlipID,
            int? purchaseOrderAccountID, int? creditCardAccountID,
            decimal otherChargeTotal, OrderOtherCharge orderOtherCharge, bool isFromInvocie = false, bool? isFromReceiveAll = null, bool skipInventoryInTransaction = false)
        {
            var orderLineItem = GetOrderLineItem(orderLineItemID);

            if (Equals(orderLineItem, null))
                throw new Exception(
                    string.Format(StringResources.EntityNotExist, "Order LineItem"));

            orderLineItem.AddReceiveLineItem(invoiceID, comment, receiveQty, unitPrice, shipping, effectiveTaxRate, appliedTaxRate,
                taxCost, receiveDate, isPackingSlip, packingSlipID, purchaseOrderAccountID, creditCardAccountID,
                otherChargeTotal, orderOtherCharge, isFromInvocie, isFromReceiveAll, skipInventoryInTransaction);
        }

        /// <summary>
        /// Shortest form: no account IDs or flags are taken, and only the given values are
        /// forwarded to the item's matching AddReceiveLineItem overload.
        /// </summary>
        public void AddReceiveLineItem(int orderLineItemID, int invoiceID, string comment, decimal receiveQty,
            decimal unitPrice, decimal shipping, decimal effectiveTaxRate, decimal appliedTaxRate, decimal taxCost,
            DateTime receiveDate, bool isPackingSlip, int packingSlipID, 
            decimal otherChargeTotal, OrderOtherCharge orderOtherCharge)
        {
            var orderLineItem = GetOrderLineItem(orderLineItemID);

            if (Equals(orderLineItem, null))
                throw new Exception(
                    string.Format(StringResources.EntityNotExist, "Order LineItem"));

            orderLineItem.AddReceiveLineItem(invoiceID, comment, receiveQty, unitPrice, shipping, effectiveTaxRate, appliedTaxRate,
                taxCost, receiveDate, isPackingSlip, packingSlipID, 
                otherChargeTotal, orderOtherCharge);
        }

        #endregion
    }
}
