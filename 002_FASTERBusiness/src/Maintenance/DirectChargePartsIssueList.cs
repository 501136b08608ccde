/*
 * Loads and saves an editable CSLA list of direct-charge parts issue items. The factory method
 * wraps the inventory transaction type and transaction IDs in a private Criteria object and passes
 * it to DataPortal.Fetch. DataPortal_Fetch then runs the Maint.PartsIssueGet stored procedure and
 * builds one child item per returned row. Saving runs the base list's child update inside one
 * transaction scope.
 */
using System;

using Csla;
using Csla.Data;

using FASTER;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    ///PartsIssue List
    /// </summary>
    [Serializable()]
    public class DirectChargePartsIssueList : BusinessListBase<DirectChargePartsIssueList, DirectChargePartsIssue>
    {
        #region CTORs

        private DirectChargePartsIssueList()
        { /* require use of factory method */ }

        #endregion


        #region Factory Methods

        /// <summary>
        /// Internal, so only code in this assembly can fetch the list.
        /// </summary>
        internal static DirectChargePartsIssueList GetDirectChargePartsIssueList(int inventoryTransactionTypeID, int receiptTransactionID)
        {
            return DataPortal.Fetch<DirectChargePartsIssueList>(new Criteria(inventoryTransactionTypeID, receiptTransactionID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// The TransactionScope uses the shared timeout constant, so all child changes commit or
        /// roll back together.
        /// </summary>
        [Csla.Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Default, GlobalConstants.TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // List-changed events are turned off so bound listeners get no notification for each
            // added row; they are turned back on after loading.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueGet"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_InventoryTransactionTypeID", criteria.InventoryTransactionTypeID));
                    command.Parameters.Add(cm.CreateParameter("@p_TransactionID", criteria.TransactionID));

                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            // Each row becomes one child, and the criteria's transaction ID is
                            // passed to it; an empty result leaves the list empty.
                            Add(new DirectChargePartsIssue(reader, criteria.TransactionID, true));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Serializable so the criteria can cross the data portal.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _inventoryTransactionTypeID;
            private readonly int _transactionID;

            public Criteria(int inventoryTransactionTypeID, int transactionID)
            {
                _inventoryTransactionTypeID = inventoryTransactionTypeID;
                _transactionID = transactionID;
            }

            public int InventoryTransactionTypeID
            { get { return _inventoryTransactionTypeID; } }

            public int TransactionID
            { get { return _transactionID; } }
        }

        #endregion
    }
}
