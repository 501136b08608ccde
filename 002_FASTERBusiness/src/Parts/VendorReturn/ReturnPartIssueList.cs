/*
 * Holds the ReturnPartIssue rows returned by the Inventory.ReturnPartIssueGet stored procedure,
 * loaded by one of two fetches: by part ID, or by inventory transaction type together with receipt
 * transaction ID. Both fetches turn off list-changed events while adding children and turn them
 * back on afterwards. Saving the list hands the children to Child_Update inside a transaction
 * scope.
 */
using System;

namespace FASTER.Business.Parts.VendorReturn
{
    [Serializable]
    public class ReturnPartIssueList : Csla.BusinessListBase<ReturnPartIssueList, ReturnPartIssue>
    {
        /// <summary>
        /// Private so that instances come only from the data portal through the
        /// GetReturnPartIssueList factories.
        /// </summary>
        private ReturnPartIssueList() { /* Require use of factory methods */ }

		#region Factory Methods
        
		public static ReturnPartIssueList GetReturnPartIssueList(int partID)
		{
			return Csla.DataPortal.Fetch<ReturnPartIssueList>(partID);
		}
        
		/// <summary>
		/// The two IDs are packed into a DoubleCriteria so that the data portal routes the call to
		/// the second DataPortal_Fetch overload.
		/// </summary>
		internal static ReturnPartIssueList GetReturnPartIssueList(int inventoryTransactionTypeID, int receiptTransactionID)
		{
			return Csla.DataPortal.Fetch<ReturnPartIssueList>(new FASTER.Application.Common.DoubleCriteria<int, int>(inventoryTransactionTypeID, receiptTransactionID));
		}

		#endregion

        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Child_Update is inherited from the CSLA base list and saves each changed child
            // within the transaction opened for this call.
            Child_Update();
        }
        
		#region Private Fetch Methods
		
		private void DataPortal_Fetch(int criteria)
		{
			// Turned off so that adding each row does not raise a ListChanged event during the
			// load.
			this.RaiseListChangedEvents = false;

			using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReturnPartIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));

                    using (FASTER.Application.Common.NullableDataReader rdr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new ReturnPartIssue(rdr));
                        }
                    }
                }
            }

			this.RaiseListChangedEvents = true;
        }
		
		private void DataPortal_Fetch(FASTER.Application.Common.DoubleCriteria<int, int> criteria)
		{
			this.RaiseListChangedEvents = false;

			using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReturnPartIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InventoryTransactionTypeID", criteria.Value1));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", criteria.Value2));

                    using (FASTER.Application.Common.NullableDataReader rdr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Unlike the part-ID fetch, this one also passes the receipt
                            // transaction ID from the criteria to each child.
                            this.Add(new ReturnPartIssue(rdr, criteria.Value2));
                        }
                    }
                }
            }

			this.RaiseListChangedEvents = true;
        }

		#endregion
    }
}
