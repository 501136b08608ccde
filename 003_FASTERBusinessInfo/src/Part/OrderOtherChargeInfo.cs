/*
 * Holds a read-only view of one "other charge" on an order line item. It is loaded by its own id
 * through the data portal, or from a reader row supplied by a list. Fetch fills each registered
 * property once from the row; AppliedTaxRate is taken from the TaxCost column. A nested command
 * checks whether a charge of a given type exists on a line item, using the same stored procedure
 * with different parameters.
 */
using System;
using System.Text;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Linq.Expressions;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class OrderOtherChargeInfo : ReadOnlyBase<OrderOtherChargeInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> OrderOtherChargeIDProperty =
            RegisterProperty<int>(typeof(OrderOtherChargeInfo), new PropertyInfo<int>("OrderOtherChargeID", "OrderOtherChargeID"));
        public int OrderOtherChargeID
        {
            get { return GetProperty<int>(OrderOtherChargeIDProperty); }
        }

        private static readonly PropertyInfo<int> OrderLineItemIDProperty =
            RegisterProperty<int>(typeof(OrderOtherChargeInfo), new PropertyInfo<int>("OrderLineItemID", "OrderLineItemID"));
        public int OrderLineItemID
        {
            get { return GetProperty<int>(OrderLineItemIDProperty); }
        }

        private static readonly PropertyInfo<int> OtherChargeTypeIDProperty =
            RegisterProperty<int>(typeof(OrderOtherChargeInfo), new PropertyInfo<int>("OtherChargeTypeID", "OtherChargeTypeID"));
        public int OtherChargeTypeID
        {
            get { return GetProperty<int>(OtherChargeTypeIDProperty); }
        }

        private static readonly PropertyInfo<string> OtherChargeTypeProperty =
            RegisterProperty<string>(typeof(OrderOtherChargeInfo), new PropertyInfo<string>("OtherChargeType", "OtherChargeType"));
        public string OtherChargeType
        {
            get { return GetProperty<string>(OtherChargeTypeProperty); }
        }

        private static readonly PropertyInfo<decimal> UnitPriceProperty =
          RegisterProperty<decimal>(typeof(OrderOtherChargeInfo), new PropertyInfo<decimal>("UnitPrice", "UnitPrice"));
        public decimal UnitPrice
        {
            get { return GetProperty<decimal>(UnitPriceProperty); }
        }

        private static readonly PropertyInfo<decimal> EffectiveTaxRateProperty =
          RegisterProperty<decimal>(typeof(OrderOtherChargeInfo), new PropertyInfo<decimal>("EffectiveTaxRate", "EffectiveTaxRate"));
        public decimal EffectiveTaxRate
        {
            get { return GetProperty<decimal>(EffectiveTaxRateProperty); }
        }

        private static readonly PropertyInfo<decimal> AppliedTaxRateProperty =
          RegisterProperty<decimal>(typeof(OrderOtherChargeInfo), new PropertyInfo<decimal>("AppliedTaxRate", "AppliedTaxRate"));
        public decimal AppliedTaxRate
        {
            get { return GetProperty<decimal>(AppliedTaxRateProperty); }
        }

        /// <summary>
        /// Registered through a lambda, so the property name comes from the OrderQty expression
        /// instead of a string like the others.
        /// </summary>
        private static readonly PropertyInfo<decimal> OrderQtyProperty =
      RegisterProperty<decimal>(c => c.OrderQty);

        public decimal OrderQty
        {
            get { return GetProperty<decimal>(OrderQtyProperty); }
        }

        #endregion

        #region Authorization

        private static void AddObjectAuthorizationRules()
        {
        }

        public static bool CanGetObject()
        {
            return true;

        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// The charge id is passed as a bare int, which routes to DataPortal_Fetch(int).
        /// </summary>
        public static OrderOtherChargeInfo GetInfo(int orderOtherChargeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
    string.Format(ExceptionResources.ObjectViewNotAllowed, "Order Other Charge Info"));
            return DataPortal.Fetch<OrderOtherChargeInfo>(orderOtherChargeID);
        }

        #endregion

        #region Constructors

        private OrderOtherChargeInfo() { }

        /// <summary>
        /// Used by OrderOtherChargeInfoList to build a charge from the reader's current row. The
        /// reader must already be positioned on a row.
        /// </summary>
        internal OrderOtherChargeInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderOtherChargeGet"))
                {
                    cm.Parameters.Add(manger.CreateParameter("@p_OrderOtherChargeID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // Only the first row is loaded. No row at all raises DataPortalException
                        // with the OrderOtherChargeInfoGet message.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.OrderOtherChargeInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(OrderOtherChargeIDProperty, rdr.GetInt32("OrderOtherChargeID"));
            LoadProperty<int>(OrderLineItemIDProperty, rdr.GetInt32("OrderLineItemID"));
            LoadProperty<int>(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty<string>(OtherChargeTypeProperty, rdr.GetString("OtherChargeType"));
            LoadProperty<decimal>(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty<decimal>(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
            // AppliedTaxRate is filled from the TaxCost column, so its value is whatever that
            // column holds.
            LoadProperty<decimal>(AppliedTaxRateProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty<decimal>(OrderQtyProperty, rdr.GetDecimal("OrderQty"));
        }

        #endregion

        #region CSLA Command


        /// <summary>
        /// Answers whether a charge of one type exists on one line item by sending both ids to
        /// Inventory.OrderOtherChargeGet.
        /// </summary>
        [Serializable()]
        private class OrderOtherChargeIsExistsCommand : CommandBase<OrderOtherChargeIsExistsCommand>
        {
            readonly int _orderLineItemID;
            readonly int _otherChargeTypeID;
            bool _isExists;

            public bool IsExists
            {
                get { return _isExists; }
            }

            public OrderOtherChargeIsExistsCommand(int orderLineItemID, int otherChargeTypeID)
            {
                _orderLineItemID = orderLineItemID;
                _otherChargeTypeID = otherChargeTypeID;
            }

            protected override void DataPortal_Execute()
            {
                using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderOtherChargeGet") )
                    {
                        cm.Parameters.Add(manger.CreateParameter("@p_OrderLineItemID", _orderLineItemID));
                        cm.Parameters.Add(manger.CreateParameter("@p_OtherChargeTypeID", _otherChargeTypeID));
                        // ExecuteScalar returns null when no row comes back, so a non-null result
                        // means a matching charge exists. Nothing is cached, so each call queries
                        // the database.
                        _isExists = (cm.ExecuteScalar() != null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the command through the data portal and returns its IsExists flag.
        /// </summary>
        public static bool OrderOtherChargeIsExists(int orderLineItemID, int otherChargeTypeID)
        {
            return DataPortal.Execute<OrderOtherChargeIsExistsCommand>(
              new OrderOtherChargeIsExistsCommand(orderLineItemID, otherChargeTypeID)).IsExists;
        }
        #endregion
    }
}
