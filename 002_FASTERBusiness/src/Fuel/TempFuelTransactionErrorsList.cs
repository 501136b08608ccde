/*
 * Loads and saves a CSLA list of TempFuelTransactionErrors items for one transaction ID. Rows come
 * from the stored procedure Inventory.TempFuelTransactionErrorGetByTransactionID. They are read
 * either by a root fetch that takes a private criteria object or by a child fetch that takes the
 * raw int. Both fetches switch off list-change events while filling. Saving as a root runs the
 * child update inside a transaction scope.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// This is a collection for the TempFuelTransactionError object.
    /// </summary>
    [Serializable]
    public class TempFuelTransactionErrorsList : BusinessListBase<TempFuelTransactionErrorsList, TempFuelTransactionErrors>
    {
        #region Constructors

        private TempFuelTransactionErrorsList()
        { /* require use of factory methods */ }

        #endregion Constructors

        #region Factory Methods

        internal static TempFuelTransactionErrorsList NewTempFuelTransactionErrorList()
        {
            // CreateChild marks the new list as a child, so it is saved through its parent instead
            // of on its own.
            return DataPortal.CreateChild<TempFuelTransactionErrorsList>();
        }

        internal static TempFuelTransactionErrorsList TempFuelTransactionErrorList()
        {
            // Unlike NewTempFuelTransactionErrorList, this creates a root list, which can be saved
            // directly through DataPortal_Update.
            return DataPortal.Create<TempFuelTransactionErrorsList>();
        }

        internal static TempFuelTransactionErrorsList GetTempFuelTransactionErrorList(int TransactionID)
        {
            // FetchChild passes the int to Child_Fetch, which queries by that transaction ID.
            return DataPortal.FetchChild<TempFuelTransactionErrorsList>(TransactionID);
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Child_Update saves each item's pending change, and the Transactional attribute wraps
            // all of them in one TransactionScope, so a failure rolls back the whole batch.
            Child_Update();
        }
        /// <summary>
        /// To create the object using data.
        /// </summary>
        /// <param name="Criteria">TempFuelTransactionCriteria object.</param>
        private void DataPortal_Fetch(TempFuelTransactionCriteria Criteria)
        {
            // Without this, every Add below would raise its own ListChanged notification while the
            // rows are read.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager connMngr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connMngr.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorGetByTransactionID"))
                {

                    // The criteria's TransactionID is the only filter, so the list holds just that
                    // transaction's error rows.
                    cmd.Parameters.Add(connMngr.CreateParameter("@p_TransactionID", Criteria.TransactionID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Items are built directly from the reader through a constructor,
                            // whereas Child_Fetch goes through the item's factory method.
                            Add(new TempFuelTransactionErrors(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// To create the object using data.
        /// </summary>
        /// <param name="criteria">Criteria object.</param>
        protected void Child_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager connMngr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connMngr.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorGetByTransactionID"))
                {
                    cmd.Parameters.Add(connMngr.CreateParameter("@p_TransactionID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Fetch consumes every remaining row of this reader.
                        Fetch(rdr);
                    }
                }
            }
            RaiseListChangedEvents = true;

        }

        /// <summary>
        /// To fetch the object.
        /// </summary>
        /// <param name="rdr">Object of Nullable Data Readerr.</param>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
            {
                // Each row becomes one item, and an empty result leaves the list empty.
                Add(TempFuelTransactionErrors.NewTempFuelTransactionError(rdr));
            }
        }

        #region Exists methods

        /// <summary>
        /// To say whether the object is existed or not.
        /// </summary>
        /// <param name="item">TempFuelTransactionErrors object.</param>
        /// <returns>True or false.</returns>
        public bool Exists(TempFuelTransactionErrors item)
        {
            foreach (var temp in this)
            {
                // Only TransactionID is compared, so an item with ID 5 counts as existing if any
                // element has ID 5, even when its other fields differ.
                if (item.TransactionID.Equals(temp.TransactionID))
                {
                    return true;
                }
            }

            // An empty list always ends here with false.
            return false;
        }

        #endregion Exists methods
        #region TempFuelTransactionCriteria.
        /// <summary>
        /// TempFuelTransactionCriteria
        /// </summary>
        [Serializable]
        private class TempFuelTransactionCriteria
        {
            /// <summary>
            /// This field is set only in the constructor, so the criteria cannot change after it is
            /// handed to the data portal.
            /// </summary>
            private readonly int _transactionID;

            public int TransactionID
            {
                get { return _transactionID; }
            }
            public TempFuelTransactionCriteria(int transactionID)
            {
                this._transactionID = transactionID;
            }
        }
        #endregion
        #endregion Factory Methods
    }
}
