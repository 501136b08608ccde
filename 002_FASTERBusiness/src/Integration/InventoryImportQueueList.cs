/*
 * A CSLA list that loads every inventory import queue row with a given status through a stored
 * procedure, building one child per reader record. Saving the list runs CSLA's child update inside
 * one TransactionScope, so each child's changes go through its own Child_Update together in that
 * transaction.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System;

namespace FASTER.Business.Integration
{
    [Serializable]
    public class InventoryImportQueueList : BusinessListBase<InventoryImportQueueList, InventoryImportQueue>
    {
        #region constructor
        private InventoryImportQueueList() 
        {
        }
        #endregion
        
        #region get
        public static InventoryImportQueueList GetList(IXLATOInventoryImportStatus inventoryImportStatusId)
        {
            return DataPortal.Fetch<InventoryImportQueueList>(inventoryImportStatusId);
        }
        #endregion

        #region save

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Hands each child to CSLA's child data portal, which calls the child's Child_Update
            // for changed rows.
            Child_Update();
        }



        #endregion
        #region fetch
        private void DataPortal_Fetch(IXLATOInventoryImportStatus criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.InventoryImportQueueListGet"))
                {
					// The status enum is sent as its integer value, the same conversion the child
					// uses.
					cmd.Parameters.Add(ctx.CreateParameter("@p_InventoryImportStatusId", (int)criteria));
					
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // The reader constructor marks each row old and as a child, so it is
                            // updated, not inserted, when the list saves.
                            this.Add(new InventoryImportQueue(rdr));
                        }
                    }
                }
            }
        }
        #endregion
    }
}
