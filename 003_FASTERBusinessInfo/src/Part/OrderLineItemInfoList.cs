/*
 * Loads read-only lists of order line item summaries through the CSLA data portal. Each of the
 * four factories passes a different criteria value (a bare int, OrderIDCriteria, Criteria3 or
 * Criteria2), and the data portal runs the DataPortal_Fetch overload whose parameter type matches,
 * so the criteria type alone decides which query runs. Every fetch unlocks the list, adds one
 * OrderLineItemInfo per reader row, then locks it again. Two overloads call the same stored
 * procedure, one filtered by order id and one by part id.
 */
using System;
using System.Collections.Generic;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class OrderLineItemInfoList : ReadOnlyListBase<OrderLineItemInfoList, OrderLineItemInfo>
    {
        #region Constructor

        /// <summary>
        /// The private constructor leaves the data portal as the only way to create a list, so
        /// every instance comes from one of the fetch paths below.
        /// </summary>
        private OrderLineItemInfoList() { }

        #endregion

        #region Authorization

        /// <summary>
        /// Always returns true, so the SecurityException branches in the factories below cannot be
        /// reached while this stays as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;

        }

        #endregion

        #region DataPortal

        /// <summary>
        /// Passing the order id as a bare int routes to DataPortal_Fetch(int), which runs
        /// Inventory.OrderLineItemGet and builds rows with the one-argument OrderLineItemInfo
        /// constructor.
        /// </summary>
        public static OrderLineItemInfoList GetInfoList(int orderID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
string.Format(ExceptionResources.ObjectViewNotAllowed, "Order LineItems List"));
            return DataPortal.Fetch<OrderLineItemInfoList>(orderID);
        }

        /// <summary>
        /// Wrapping the id in OrderIDCriteria routes to the overload that runs
        /// Inventory.OrderLineItemInfoGet and builds rows with the two-argument constructor.
        /// </summary>
        public static OrderLineItemInfoList GetInfoListByOrderID(int orderID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "Order LineItems List"));

            return DataPortal.Fetch<OrderLineItemInfoList>(new OrderIDCriteria(orderID));
        }

        /// <summary>
        /// Criteria3 routes to the overload that runs an inline SQL query with summed received
        /// quantities, not a stored procedure.
        /// </summary>
        public static OrderLineItemInfoList GetOrderLineItemInfoList(int orderID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
          string.Format(ExceptionResources.ObjectViewNotAllowed, "Order LineItems List"));

            return DataPortal.Fetch<OrderLineItemInfoList>(new Criteria3(orderID));
        }

        public static OrderLineItemInfoList GetInfoList2(int partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                 string.Format(ExceptionResources.ObjectViewNotAllowed, "Order LineItems List"));

            return DataPortal.Fetch<OrderLineItemInfoList>(new Criteria2(partID));
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Change events are muted so that adding rows does not raise one notification per
            // item. IsReadOnly is cleared because a read-only CSLA list rejects Add.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemGet"))
                {
                    cm.Parameters.Add(manger.CreateParameter("@p_OrderID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            OrderLineItemInfo info = new OrderLineItemInfo(dr);
                            Add(info);
                        }
                    }
                }
            }

            // Locks the list again once loading ends, so callers cannot add or remove items.
            // Change events are then turned back on.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(OrderIDCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemInfoGet"))
                {
                    cm.Parameters.Add(manger.CreateParameter("@p_OrderID", criteria.OrderID));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new OrderLineItemInfo(dr, false));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria3 criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // ReceiveLineItem is joined through the comma list and the WHERE equality, which
                // makes it an inner join. Only line items with at least one receive row appear.
                // GROUP BY then yields one row per line item with ReceiveQty summed; receipts of 3
                // and 2 give ReceiveQty 5. Unit, part and vendor part use LEFT OUTER JOIN, so a
                // missing match leaves those columns null without dropping the row.
                string selectString = "SELECT  OrderLineItem.OrderLineItemID, Reference, OrderLineItem.OrderID, OrderLineItem.PartID, PartName, PartNumber, VendorPartNumber, UnitMeasure, OrderLineItem.UnitPrice, OrderQty, OrderLineItem.DeliveryDate, OrderLineItem.Storeroom, SUM( ReceiveQty) ReceiveQty FROM Inventory.OrderLineItem LEFT OUTER JOIN faster.TLUnit ON Inventory.OrderLineItem.UnitID = faster.TLUnit.UnitID LEFT OUTER JOIN Inventory.Part ON Inventory.OrderLineItem.PartID = Inventory.Part.PartID LEFT OUTER JOIN Inventory.VendorPart ON Inventory.OrderLineItem.VendorPartID = Inventory.VendorPart.VendorPartID, Inventory.ReceiveLineItem WHERE Inventory.OrderLineItem.OrderID = @p_OrderID and OrderLineItem.OrderLineItemID = ReceiveLineItem.OrderLineItemID GROUP BY OrderLineItem.OrderLineItemID, Reference, OrderLineItem.OrderID, OrderLineItem.PartID, PartName, PartNumber, VendorPartNumber, UnitMeasure, OrderLineItem.UnitPrice, OrderQty, OrderLineItem.DeliveryDate, OrderLineItem.Storeroom";
                using (var cm = manger.CreateCommand(System.Data.CommandType.Text, selectString))
                {
                    cm.Parameters.Add(manger.CreateParameter("@p_OrderID", criteria.OrderID));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            OrderLineItemInfo info = new OrderLineItemInfo(dr, false);
                            Add(info);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        // 4534 - gather all the needed information from OrderLineItems
        private void DataPortal_Fetch(Criteria2 criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemGet"))
                {
                    // Only the part id parameter is supplied, so the stored procedure's order id
                    // parameter is not set on this path.
                    cm.Parameters.Add(manger.CreateParameter("@p_PartID", criteria.PartID));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            OrderLineItemInfo info = new OrderLineItemInfo(dr);
                            Add(info);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion


        /// <summary>
        /// OrderIDCriteria and Criteria3 both carry only an order id. They exist as separate types
        /// so the data portal can route each to a different fetch overload. They are serializable
        /// because criteria travel through the data portal.
        /// </summary>
        [Serializable]
        private class OrderIDCriteria
        {
            private readonly int _orderID;

            public int OrderID
            {
                get { return _orderID; }
            }

            public OrderIDCriteria(int orderID)
            {
                _orderID = orderID;
            }
        }

        // 4534 - Used to gather all the information from OrderLineItems

        [Serializable]
        private class Criteria2
        {
            private readonly int _partID;

            public int PartID
            {
                get { return _partID; }
            }

            public Criteria2(int partID)
            {
                _partID = partID;
            }
        }

        /// <summary>
        /// Same shape as OrderIDCriteria. The distinct type is what selects the inline-SQL fetch.
        /// </summary>
        [Serializable]
        private class Criteria3
        {
            private readonly int _orderID;

            public int OrderID
            {
                get { return _orderID; }
            }

            public Criteria3(int orderID)
            {
                _orderID = orderID;
            }
        }

    }
}
