/*
 * Loads all other charges of one order line item as a read-only list. GetInfoList passes the line
 * item id as a bare int, and DataPortal_Fetch runs Inventory.OrderOtherChargeGet with
 * @p_OrderLineItemID, wrapping each row in an OrderOtherChargeInfo.
 */
using System;
using System.Collections.Generic;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class OrderOtherChargeInfoList : ReadOnlyListBase<OrderOtherChargeInfoList, OrderOtherChargeInfo>
    {
        #region Constructors

        private OrderOtherChargeInfoList() { }

        #endregion

        #region Authorization

        /// <summary>
        /// Always returns true, so GetInfoList never throws its SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;

        }
        #endregion

        #region Factory Methods

        public static OrderOtherChargeInfoList GetInfoList(int orderLineItemID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
   string.Format(ExceptionResources.ObjectViewNotAllowed, "Order Other Charge List"));
            return DataPortal.Fetch<OrderOtherChargeInfoList>(orderLineItemID);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int orderLineItemID)
        {
            // Events are muted and the list unlocked only while rows are added. Both flags are set
            // back after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderOtherChargeGet"))
                {
                    cm.Parameters.Add(manger.CreateParameter("@p_OrderLineItemID", orderLineItemID));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each charge is built from the current row through the internal
                            // reader constructor, with no further query per item.
                            OrderOtherChargeInfo info = new OrderOtherChargeInfo(dr);
                            Add(info);

                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
    #endregion
}
