/*
 * Loads the other-charge rows of one transaction as a read-only list of
 * TransactionOtherChargeInfo, and separately computes a combined charge cost for a transaction.
 * GetInfoList passes the transaction ID through DataPortal_Fetch(int) to
 * Inventory.TransactionOtherChargeGet and appends one item per row. GetOtherChargeCost runs a
 * nested command against the same procedure and sums a per-row cost derived from the unit and tax
 * columns.
 */
using System;
using System.Data;
using System.Collections.ObjectModel;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
	/// <summary>
	/// Collection of TransactionOtherChargeInfo.
	/// </summary>
	[Serializable]
	public class TransactionOtherChargeInfoList : ReadOnlyListBase<TransactionOtherChargeInfoList, TransactionOtherChargeInfo>
	{
		#region Constructors

		/// <summary>
		/// Private, so lists come only from GetInfoList through the data portal.
		/// </summary>
		private TransactionOtherChargeInfoList()
		{
		}

		#endregion

		#region Factory Methods

		#region CanGetObject

		/// <summary>
		/// Determines whether the caller is allowed to CanGetObject this instances.
		/// </summary>
		public static bool CanGetObject()
		{
			// Returns true unconditionally, so the SecurityException in GetInfoList is never
			// thrown.
			return true;
		}

		#endregion

		#region List

		/// <summary>
		/// Returns a <see cref="TransactionOtherChargeInfoList"/> collection with list
		/// of <see cref="TransactionOtherChargeInfo"/> objects based on a matching 
        /// transactionID field.
		/// </summary>
		/// <param name="transactionID">The id of the collection to retrieve.</param>        
		/// <returns>A <see cref="TransactionOtherChargeInfoList"/> collection.</returns>
        public static TransactionOtherChargeInfoList GetInfoList(int transactionID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionOtherChargeInfoList"));

			// An int criterion dispatches to DataPortal_Fetch(int) below.
			return DataPortal.Fetch<TransactionOtherChargeInfoList>(transactionID);
		}

		#endregion
		
		#endregion

		#region Data Access

		/// <summary>
		/// Loads a <see cref="TransactionOtherChargeInfoList"/> collection.
		/// </summary>
        private void DataPortal_Fetch(int transactionID)
        {
            // Events are turned off and read-only is lifted so that Add works during loading. Both
            // are reset once the reader has been read to the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionOtherChargeGet"))
            {
                #region Fetch Parameters

                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_TransactionID", transactionID));

                #endregion

                #region Fetch Results

                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // Each reader row becomes one item. A transaction with no other charges
                        // yields an empty list.
                        Add(new TransactionOtherChargeInfo(dr));
                    }
                }
                #endregion
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        /// <summary>
        /// Executes the command through the data portal and returns its total. The quantity affects
        /// the result only through the tax division in DataPortal_Execute.
        /// </summary>
        public static decimal GetOtherChargeCost(int transactionID, decimal quantity)
        {
            return ((DataPortal.Execute(new GetOtherChargeCostCommand(transactionID, quantity)))).OtherChargeCost;
        }

		#endregion

        #region Nested Class

        /// <summary>
        /// CSLA command object that carries the transaction ID and quantity to the data portal and
        /// comes back with _otherChargeCost filled in.
        /// </summary>
        [Serializable()]
        private class GetOtherChargeCostCommand : CommandBase<GetOtherChargeCostCommand>
        {
            private readonly int _transactionID;
            private decimal _otherChargeCost;
            private readonly decimal _quantity;

            public decimal OtherChargeCost
            {
                get { return _otherChargeCost; }
            }

            public decimal Quantity
            {
                get { return _quantity; }
            }

            public GetOtherChargeCostCommand(int transactionID, decimal quantity)
            {
                _transactionID = transactionID;
                _quantity = quantity;
            }

            protected override void DataPortal_Execute()
            {

                // These locals hold only the current row's values. The running total is kept in
                // _otherChargeCost, which starts at 0.
                decimal unitCost = 0;
                decimal taxCost = 0;

                using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
                using (CommandWrapper cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionOtherChargeGet"))
                {
                    cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_TransactionID", _transactionID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            unitCost = dr.GetDecimal("UnitCost");
                            taxCost = dr.GetDecimal("TaxCost");

                            // Division binds tighter than addition, so each row adds UnitCost plus
                            // TaxCost divided by quantity. For example, rows (10, 4) and (6, 2)
                            // with quantity 2 give 10+2 + 6+1 = 19. A quantity of zero makes the
                            // decimal division throw DivideByZeroException as soon as a row is
                            // read, and no rows returns 0.
                            _otherChargeCost = _otherChargeCost + unitCost + taxCost/_quantity;
                        }
                    }
                }
            }

        }

        #endregion
	}
}
