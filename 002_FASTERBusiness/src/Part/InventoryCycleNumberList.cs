/*
 * Holds InventoryCycleNumber children so that several can be saved together. The list starts
 * empty, and DataPortal_Update saves the children inside one transaction scope.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.Business.Part
{
    [Serializable]
    public class InventoryCycleNumberList : BusinessListBase<InventoryCycleNumberList, InventoryCycleNumber>
    {
       #region Factory Methods

        private InventoryCycleNumberList()
        { /* Require use of factory method */ }

        #endregion

       #region Factory Methods

        public static InventoryCycleNumberList NewInventoryCycleNumberList()
        {
            return DataPortal.Create<InventoryCycleNumberList>();
        }
        #endregion

       #region Data Access

        /// <summary>
        /// RunLocal creates the empty list on the client without a server round trip, since there
        /// is nothing to load.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The connection manager stays open while Child_Update saves every changed child, and
            // each child runs its own concurrency check and update.
            using ( ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null) )
            {
                Child_Update();
            }
        }

        #endregion
    }
}
