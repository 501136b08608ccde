/*
 * Holds the other-charge lines of one transaction as an editable CSLA list and loads them from the
 * database in a single call. It saves them either as its own root or as a child of a parent
 * object. Each loaded row becomes a child TransactionOtherCharge, and new lines are added through
 * AddTransactionOtherCharge.
 */
using System;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Business.Inventory
{
	/// <summary>
	/// Represents a list of TransactionOtherCharge
	/// </summary>
	[Serializable()]
    public class TransactionOtherChargeList : BusinessListBase<TransactionOtherChargeList, TransactionOtherCharge>
	{
		#region Constructor

        private TransactionOtherChargeList()
        {
            /* Require use of factory methods */
        }

        #endregion

        #region Factory Methods

        internal static TransactionOtherChargeList NewChildTransactionOtherChargeList()
        {
            return DataPortal.CreateChild<TransactionOtherChargeList>();
        }

        internal static TransactionOtherChargeList NewTransactionOtherChargeList()
        {
            return DataPortal.Create<TransactionOtherChargeList>();
        }

        /// <summary>
        /// Public fetch by transaction key; an unknown key gives an empty list, not an error.
        /// </summary>
        public static TransactionOtherChargeList GetTransactionOtherChargeList(int transactionID)
        {
            return DataPortal.Fetch<TransactionOtherChargeList>(transactionID);
        }

        /// <summary>
        /// As a root, the list saves by calling Child_Update with no arguments, so each child's
        /// parameterless Child_Insert or Child_Update runs, all within one TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        #endregion

        #region Factory Setup

        private void DataPortal_Fetch(int transactionID)
        {
            // List-changed events are off while rows are added, so each Add does not notify bound
            // controls; they are switched back on after loading.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", transactionID));
                
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                       // Each row becomes a child object already marked old, so loading does not
                       // make the list dirty.
                       while(rdr.Read())
                            Add(new TransactionOtherCharge(rdr, true));
                    }
                }
            }

            RaiseListChangedEvents = true;
        }
		#endregion

        /// <summary>
        /// Creates a new child and sets three fields; TransactionID and Qty keep their default of 0
        /// until the caller or Child_Insert(Transaction) sets them.
        /// </summary>
        public void AddTransactionOtherCharge(int otherChargeTypeID, decimal unitCost, decimal taxCost)
        {
            TransactionOtherCharge child = TransactionOtherCharge.NewChildTransactionOtherCharge();
            child.OtherChargeTypeID = otherChargeTypeID;
            child.UnitCost = unitCost;
            child.TaxCost = taxCost;

            this.Add(child);
        }
    }
}
