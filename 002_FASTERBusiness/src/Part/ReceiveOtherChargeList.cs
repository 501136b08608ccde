/*
 * Child list of ReceiveOtherCharge items for one receive line item. The factory methods are
 * internal and use CreateChild and FetchChild, so a parent object creates or loads this list.
 * Child_Fetch calls the ReceiveOtherChargeGet procedure with the line item ID and hands the reader
 * to Fetch, which adds one item per row through ReceiveOtherCharge.NewReceiveOtherCharge. Exists
 * tests whether a given item instance is in the list.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
namespace FASTER.Business.Part
{
    [Serializable()]
    public class ReceiveOtherChargeList : BusinessListBase<ReceiveOtherChargeList, ReceiveOtherCharge>
    {
        #region Factory Methods


        private ReceiveOtherChargeList() { /* Require use of factory methods */ }
        internal static ReceiveOtherChargeList NewReceiveOtherChargeList()
        {
            return DataPortal.CreateChild<ReceiveOtherChargeList>();
        }
        internal static ReceiveOtherChargeList GetReceiveOtherChargeList(int receiveLineItemID)
        {
            // FetchChild passes the receive line item ID to Child_Fetch as its criteria.
            return DataPortal.FetchChild<ReceiveOtherChargeList>(receiveLineItemID);
        }

        #endregion

        #region Data Access

        protected void Child_Fetch(int criteria)
        {
            // Suppresses a change event for each row added during loading; events are re-enabled
            // once the reader is closed.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", criteria));

                    // The reader is disposed as soon as Fetch has consumed every row.
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        Fetch(rdr);
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reads the open reader to its end and adds one item per row. An empty result leaves the
        /// list unchanged.
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
            {
                this.Add(ReceiveOtherCharge.NewReceiveOtherCharge(rdr));
            }
        }

        /// <summary>
        /// Compares with ==, which is reference identity unless ReceiveOtherCharge overloads the
        /// operator, so a different instance with equal data is not found. An empty list returns
        /// false.
        /// </summary>
        public bool Exists(ReceiveOtherCharge item)
        {
            foreach (ReceiveOtherCharge receiveOtherCharge in this)
            {
                if (item == receiveOtherCharge)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
