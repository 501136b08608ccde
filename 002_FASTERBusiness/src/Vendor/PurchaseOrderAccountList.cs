// file: Vendor/PurchaseOrderAccountList.cs

using System;

using Csla;
using Csla.Serialization;

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// Holds an editable list of purchase order accounts: the factory creates an empty list
    /// locally, and a save writes every child inside one transaction scope.
    /// </summary>
    [Serializable()]
    public class PurchaseOrderAccountList : BusinessListBase<PurchaseOrderAccountList, PurchaseOrderAccount>
    {
        private PurchaseOrderAccountList() { /* require use of factory method */ }

        internal static PurchaseOrderAccountList NewPurchaseOrderAccountList()
        {
            return DataPortal.Create<PurchaseOrderAccountList>();
        }

        /// <summary>
        /// RunLocal keeps creation on the client, since there is nothing to load.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The child updates run inside the TransactionScope, so they commit or roll back
            // together.
            Child_Update();
        }
    }
}
