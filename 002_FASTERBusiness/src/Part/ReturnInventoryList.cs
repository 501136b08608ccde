/*
 * Loads and saves a CSLA list of ReturnInventory children through the stored procedure
 * Inventory.ReturnItemFromInventoryGet. Factory methods hand the data portal an int part ID, a
 * private Criteria pair or no argument, and the portal picks the matching DataPortal_Fetch or
 * Child_Fetch overload by that argument's type. Every fetch path reads rows and adds one
 * ReturnInventory per row. Saving goes through DataPortal_Update, which defers to the base class
 * child update inside a transaction scope.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class ReturnInventoryList : BusinessListBase<ReturnInventoryList, ReturnInventory>
    {
        /// <summary>
        /// Being private, this constructor keeps callers on the factory methods so instances come
        /// from the data portal.
        /// </summary>
        private ReturnInventoryList()
        { /* Require use of factory methods */ }

        #region Factory methods

        internal static ReturnInventoryList NewReturnInventoryList()
        {
            return DataPortal.Create<ReturnInventoryList>();
        }

        /// <summary>
        /// GetReturnInventoryList(3, 42) wraps both values in a Criteria, so the portal runs
        /// DataPortal_Fetch(Criteria), which sends 3 and 42 as procedure parameters and gives 42 to
        /// every child built.
        /// </summary>
        internal static ReturnInventoryList GetReturnInventoryList(int inventoryTransactionTypeID, int receiptTransactionID)
        {
            var criteria = new Criteria( inventoryTransactionTypeID, receiptTransactionID );

            var returnValue = DataPortal.Fetch<ReturnInventoryList>(criteria);

            return returnValue;
        }

        /// <summary>
        /// FetchChild reaches Child_Fetch, which reuses the parameterless fetch.
        /// </summary>
        internal static ReturnInventoryList GetChildReturnInventoryList()
        {
            var returnValue = DataPortal.FetchChild<ReturnInventoryList>();

            return returnValue;
        }

        /// <summary>
        /// Passing a plain int selects the DataPortal_Fetch(int) overload.
        /// </summary>
        internal static ReturnInventoryList GetReturnInventoryListByPartID(int partID)
        {
            var returnValue = DataPortal.Fetch<ReturnInventoryList>(partID);

            return returnValue;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side, and the empty body leaves the new list with
        /// no items.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        { }

        /// <summary>
        /// Child_Update from the CSLA base class writes the children's changes, all inside one
        /// TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        /// <summary>
        /// Only the part ID is sent here, and list change events stay on, so each Add may raise a
        /// notification.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using(ZennotiaConnectionManager cman = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using(CommandWrapper command = cman.CreateCommand( System.Data.CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryGet" ))
                {
                    command.Parameters.Add(cman.CreateParameter("@p_PartID", criteria));

                    using(var dreader = new NullableDataReader( command.ExecuteReader( true ) ))
                    {
                        while(dreader.Read())
                        {
                            Add(new ReturnInventory(dreader));
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch()
        {
            // Events are turned off while rows are added so that loading does not raise one
            // notification per row; they are turned back on after the reader closes.
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cman = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = cman.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryGet"))
                {
                    // No parameters are added, so the procedure runs with whatever defaults it
                    // declares.
                    using (var dreader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dreader.Read())
                        {
                            Add(new ReturnInventory(dreader));
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cman = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = cman.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryGet"))
                {
                    command.Parameters.Add(cman.CreateParameter("@p_InventoryTransactionTypeID", criteria.InventoryTransactionTypeID));
                    command.Parameters.Add(cman.CreateParameter("@p_TransactionID", criteria.TransactionID));

                    using (var dreader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dreader.Read())
                        {
                            // Each child also receives the transaction ID from the criteria,
                            // unlike the other fetch paths.
                            Add(new ReturnInventory(dreader, criteria.TransactionID));
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Fetch()
        {
            DataPortal_Fetch();
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Serializable lets the criteria travel through the data portal, and keeping it private
        /// means only the factory above builds it.
        /// </summary>
        [Serializable]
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
            {
                get { return _inventoryTransactionTypeID; }
            }
            public int TransactionID
            {
                get { return _transactionID; }
            }
        }

        #endregion
    }
}
