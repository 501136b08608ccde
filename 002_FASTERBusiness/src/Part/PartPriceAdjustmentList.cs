/*
 * Root editable list of PartPriceAdjustment items for one part. GetList calls the
 * PartPriceAdjustmentGet procedure with the part ID and wraps each row in an adjustment marked as
 * existing. Saving the list runs Child_Update inside a TransactionScope, which saves each child;
 * new children are saved through their Child_Insert.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartPriceAdjustmentList : BusinessListBase<PartPriceAdjustmentList, PartPriceAdjustment>
    {
        #region Factory Methods
        private PartPriceAdjustmentList() { /* Require use of factory methods */ }

        public static PartPriceAdjustmentList NewPartPriceAdjustmentList()
        {
            return DataPortal.Create<PartPriceAdjustmentList>();
        }

        public static PartPriceAdjustmentList GetList(int partID)
        {
            return DataPortal.Fetch<PartPriceAdjustmentList>(partID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Child_Update saves the list's children, and the TransactionScope makes every child
        /// insert and its inventory transaction part of one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Suppresses a ListChanged event for every row added during the bulk load. Events are
            // turned back on after the reader is done.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceAdjustmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // The internal reader constructor marks each item as existing, so
                            // loaded rows are not inserted again when the list is saved.
                            Add(new PartPriceAdjustment(rdr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
