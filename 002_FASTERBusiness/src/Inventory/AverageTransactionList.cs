/*
 * Holds the AverageTransaction children for one transaction ID and saves them as a group. Get
 * fills it from Inventory.AverageTransactionGet by transaction ID, and NewAverageTransactionList
 * starts an empty list locally. AddAverageTransaction appends new children, and DataPortal_Update
 * saves every changed child inside one transaction scope.
 */
using System;
using Csla;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using FASTER.Application.Common;

namespace FASTER.Business.Inventory
{
    [Serializable()]
    public class AverageTransactionList : BusinessListBase<AverageTransactionList, AverageTransaction>
    {
        #region -- Constructor --
        private AverageTransactionList()
        {
            // Prevent direct creation
        }

        #endregion

        #region -- Factory Methods --

        internal static AverageTransactionList NewAverageTransactionList()
        {
            // DataPortal_Create does nothing and is RunLocal, so this simply yields an empty list
            // without a server round trip.
            return DataPortal.Create<AverageTransactionList>();
        }

        public static AverageTransactionList Get(int transactionID)
        {
            return DataPortal.Fetch<AverageTransactionList>(new object[] { transactionID });
        }

        #endregion

        #region -- Data Access --

        [RunLocal()]
        protected override void DataPortal_Create()
        {
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Save changes for children
            Child_Update();
        }

        private void DataPortal_Fetch(int transactionID)
        {
            // Notifications are paused during the bulk load and resumed afterwards; each row
            // becomes a child AverageTransaction, and no rows give an empty list.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageTransactionGet"))
                {
                    #region -- Add Parameters --
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", transactionID));
                    #endregion

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new AverageTransaction(dr, true));
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion

        #region -- Methods called by Parent --

        /// <summary>
        /// Builds a new child with the given values and appends it; the row key and AverageCostID
        /// stay unset until the child is inserted, when they come from the database and the parent.
        /// Example: (7, 10, 2.50, 1.00, 0.25) gives a child with TransactionID 7 and Qty 10.
        /// </summary>
        public void AddAverageTransaction(int transactionID, decimal qty, decimal unitCost, decimal shipping, decimal taxCost)
        {
            AverageTransaction averageTransaction = AverageTransaction.NewAverageTransaction();
            averageTransaction.TransactionID = transactionID;
            averageTransaction.Qty = qty;
            averageTransaction.UnitCost = unitCost;
            averageTransaction.Shipping = shipping;
            averageTransaction.TaxCost = taxCost;

            Add(averageTransaction);
        }
        #endregion
    }
}
