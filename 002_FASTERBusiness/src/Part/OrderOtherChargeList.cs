/*
 * Holds the other charges of one order line item. GetOrderOtherChargeList runs the get procedure
 * with only the line item ID and turns each returned row into an OrderOtherCharge through the
 * reader factory. That factory marks each charge as existing, so saving the list updates or
 * deletes those rows rather than inserting them.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class OrderOtherChargeList : BusinessListBase<OrderOtherChargeList, OrderOtherCharge>
    {
        #region Factory Methods

        private OrderOtherChargeList()
        { /* Require use of factory methods */ }

        internal static OrderOtherChargeList NewOrderOtherChargeList()
        {
            return DataPortal.CreateChild<OrderOtherChargeList>();
        }

        internal static OrderOtherChargeList GetOrderOtherChargeList(int orderLineItemID)
        {
            return DataPortal.FetchChild<OrderOtherChargeList>(orderLineItemID);
        }
        #endregion

        #region Data Access

        protected void Child_Fetch(int criteria)
        {
            // List-changed events are off while the rows are added, so listeners see no event per
            // row; they are turned back on after the reader is closed.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                                    "Inventory.OrderOtherChargeGet"))
                {
                    
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                        Fetch(rdr);
                }
            }

            RaiseListChangedEvents = true;
        }

        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
                Add(OrderOtherCharge.NewOrderOtherCharge(rdr));
        }
        #endregion

        public Boolean Exists(OrderOtherCharge item)
        {
            using (var enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                }
            }

            return false;
        }
    }
}
