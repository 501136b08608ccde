/*
 * Loads read-only lists of order summaries from the database through the CSLA data portal. Each
 * public GetInfoList overload calls CanGetObject and then hands DataPortal.Fetch either no
 * argument, a criteria object, a part ID or an OrderCriteria. The data portal then runs the
 * private DataPortal_Fetch overload whose parameter type matches that argument. Each fetch unlocks
 * the list, runs a stored procedure and adds one OrderInfo per returned row, then locks the list
 * again. Four overloads call Inventory.OrderGet with different parameter sets, and the
 * OrderCriteria overload calls webapi.OrderGet.
 */
namespace FASTER.BusinessInfo.Part
{
    using System;
    using System.Security;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    using FASTER.Application.Common;

    [Serializable]
    public class OrderInfoList : Csla.ReadOnlyListBase<OrderInfoList, OrderInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Returns true unconditionally, so the guard in every factory method below never throws as
        /// written; any restriction added here applies to all of them at once.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Passes no criteria, so the data portal runs the parameterless DataPortal_Fetch, which
        /// sends no filter parameters to Inventory.OrderGet.
        /// </summary>
        public static OrderInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderInfoList"));

            return Csla.DataPortal.Fetch<OrderInfoList>();
        }

        /// <summary>
        /// Wraps the three filters in a Criteria object; its type is what sends the call to
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        public static OrderInfoList GetInfoList(int vendorID, int? purchaseOrderID, int? creditCardID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderInfoList"));

            return Csla.DataPortal.Fetch<OrderInfoList>(new Criteria(vendorID, purchaseOrderID,
                                                                     creditCardID));
        }

        public static OrderInfoList GetInfoList(int vendorID, int? purchaseOrderID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderInfoList"));

            return Csla.DataPortal.Fetch<OrderInfoList>(new Criteria(vendorID, purchaseOrderID, null));
        }

        /// <summary>
        /// Uses IsChildCriteria, which also carries an order ID and the isChild flag that is later
        /// given to each OrderInfo.
        /// </summary>
        public static OrderInfoList GetInfoList(int vendorID, int? purchaseOrderID, int? creditCardID, int orderID, bool isChild)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderInfoList"));

            return Csla.DataPortal.Fetch<OrderInfoList>(new IsChildCriteria(vendorID, purchaseOrderID, creditCardID, orderID, isChild));
        }

        public static OrderInfoList GetInfoList(int vendorID, int? purchaseOrderID, int? creditCardID, bool isChild)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderInfoList"));

            return Csla.DataPortal.Fetch<OrderInfoList>(new IsChildCriteria(vendorID, purchaseOrderID, creditCardID, null, isChild));
        }

        /// <summary>
        /// The plain int argument makes the data portal choose DataPortal_Fetch(int), which filters
        /// by part instead of by vendor.
        /// </summary>
        public static OrderInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderInfoList"));

            return Csla.DataPortal.Fetch<OrderInfoList>(partID);
        }


        /// <summary>
        /// The OrderCriteria type routes to the only fetch that uses webapi.OrderGet rather than
        /// Inventory.OrderGet.
        /// </summary>
        public static OrderInfoList GetInfoList(OrderCriteria orderCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderInfoList"));

            return Csla.DataPortal.Fetch<OrderInfoList>(orderCriteria);
        }

        #endregion

        #region Server-Side Code

        /// <summary>
        /// Load entire list of all orders
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are switched off so that each Add during loading does not notify bound
            // listeners. IsReadOnly is cleared because a read-only CSLA list rejects Add.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The manager, command and reader are nested in using blocks, so each one is disposed
            // even when the query throws.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            // Each row is turned into an OrderInfo while the reader is still on
                            // that row.
                            OrderInfo info = new OrderInfo(reader);
                            this.Add(info);
                        }
                    }
                }
            }

            // The list is locked before events are restored, so callers never see it writable.
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load entire list of filtered by criteria
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Same load sequence as the parameterless fetch, but with vendor, purchase order and
            // credit card filters added to the command.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    // VendorID is a non-nullable int, so a vendor value is always sent. The other
                    // two filters may be null.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", criteria.VendorID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_CreditCardID", criteria.CreditCardID));

                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            OrderInfo info = new OrderInfo(reader);
                            this.Add(info);
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load entire list of filtered by criteria
        /// </summary>
        private void DataPortal_Fetch(IsChildCriteria isChildCriteria)
        {
            // Sends the same three filters as the Criteria fetch plus @p_OrderID.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", isChildCriteria.VendorID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PurchaseOrderID", isChildCriteria.PurchaseOrderID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_CreditCardID", isChildCriteria.CreditCardID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_OrderID", isChildCriteria.OrderID));

                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            // IsChild is not sent to the procedure; it only goes to each OrderInfo
                            // constructor.
                            Add(new OrderInfo(reader, isChildCriteria.IsChild));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load entire list filtered based on specified part
        /// </summary>
        private void DataPortal_Fetch(int partID)
        {
            // Sends only @p_PartID, so the vendor, purchase order and credit card filters are
            // omitted from this call.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", partID));
                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            // The part ID is also passed to each OrderInfo, together with its row.
                            OrderInfo info = new OrderInfo(reader, partID);
                            this.Add(info);
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads orders for the criteria through webapi.OrderGet, adding receive status, date
        /// range, order, vendor and purchase order filters.
        /// </summary>
        private void DataPortal_Fetch(OrderCriteria orderCriteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "webapi.OrderGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_OrderReceiveStatusID", orderCriteria.OrderReceiveStatusID));
                    // A missing BeginDate and one equal to DateTime.MinValue are treated alike.
                    // For a null date, GetValueOrDefault yields MinValue, the comparison is true,
                    // and the parameter is sent as null. Any other date is first passed through
                    // Function.ToUtc.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_BeginDate", orderCriteria.BeginDate.GetValueOrDefault(DateTime.MinValue) == DateTime.MinValue ? null : Function.ToUtc(orderCriteria.BeginDate)));
                    // Applies the same rule as BeginDate: a null or MinValue EndDate becomes a
                    // null parameter, and any other value goes through Function.ToUtc.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_EndDate", orderCriteria.EndDate.GetValueOrDefault(DateTime.MinValue) == DateTime.MinValue ? null : Function.ToUtc(orderCriteria.EndDate)));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_OrderID", orderCriteria.OrderID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", orderCriteria.VendorID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PurchaseOrderID", orderCriteria.PurchaseOrderID));

                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            // The whole criteria object goes to each OrderInfo along with its row.
                            OrderInfo info = new OrderInfo(reader, orderCriteria);
                            this.Add(info);
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// The constructor is private, so outside code cannot create the list directly and must go
        /// through the factory methods. The data portal creates the instance that it then fills.
        /// </summary>
        private OrderInfoList()
        { }

        #region Nested type: Criteria

        /// <summary>
        /// Marked serializable so it can be passed through the data portal to the fetch. Its fields
        /// are readonly and set only in the constructor.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _vendorID;
            private readonly int? _purchaseOrderID;
            private readonly int? _creditCardID;

            public int VendorID { get { return _vendorID; } }
            public int? PurchaseOrderID { get { return _purchaseOrderID; } }
            public int? CreditCardID { get { return _creditCardID; } }

            public Criteria(int vendorID, int? purchaseOrderID, int? creditCardID)
            {
                _vendorID = vendorID;
                _purchaseOrderID = purchaseOrderID;
                _creditCardID = creditCardID;
            }
        }

        #endregion

        #region Nested type: CriteriaClass

        /// <summary>
        /// Holds a vendor ID and an optional purchase order ID. Like the other criteria types, it
        /// is immutable after construction.
        /// </summary>
        [Serializable()]
        private class CriteriaClass
        {
            private readonly int _vendorID;
            private readonly int? _purchaseOrderID;

            public int VendorID { get { return _vendorID; } }
            public int? PurchaseOrderID { get { return _purchaseOrderID; } }

            public CriteriaClass(int vendorID, int? purchaseOrderID)
            {
                _purchaseOrderID = purchaseOrderID;
                _vendorID = vendorID;
            }
        }

        #endregion

        #region Nested type: IsChildCriteria

        /// <summary>
        /// Extends the Criteria filters with an optional order ID and the isChild flag. Its type
        /// selects DataPortal_Fetch(IsChildCriteria).
        /// </summary>
        [Serializable()]
        private class IsChildCriteria
        {
            private readonly int _vendorID;
            private readonly int? _purchaseOrderID;
            private readonly int? _creditCardID;
            private readonly int? _orderID;
            private readonly bool _isChild;

            public int VendorID { get { return _vendorID; } }
            public int? PurchaseOrderID { get { return _purchaseOrderID; } }
            public int? CreditCardID { get { return _creditCardID; } }
            public int? OrderID { get { return _orderID; } }
            public bool IsChild { get { return _isChild; } }

            /// <summary>
            /// Stores all five values unchanged; nulls stay null and are passed on as given to the
            /// command parameters.
            /// </summary>
            public IsChildCriteria(int vendorID, int? purchaseOrderID, int? creditCardID, int? orderID, bool isChild)
            {
                _vendorID = vendorID;
                _purchaseOrderID = purchaseOrderID;
                _creditCardID = creditCardID;
                _isChild = isChild;
                _orderID = orderID;
            }
        }

        #endregion
    }
}
