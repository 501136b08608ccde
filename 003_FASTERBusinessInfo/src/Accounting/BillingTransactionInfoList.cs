using System;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	#region BillingTransactionInfoList

	/// <summary>
	/// BillingTransactionInfoList (read only list).<br/>
	/// This is a generated <see cref="BillingTransactionInfoList"/> business object.
	/// This class is a root object.
	/// </summary>
	/// <remarks>
	/// The items of the <see cref="BillingTransactionInfo"/> list
	/// are considered to be the same as the <see cref="BillingTransactionInfo"/> object.
	/// </remarks>
	[Serializable]
	public class BillingTransactionInfoList : ReadOnlyListBase<BillingTransactionInfoList, BillingTransactionInfo>
	{
		#region Business Methods
		#endregion

		#region Constructors

		/// <summary>
		/// Empty Constructor
		/// </summary>
		private BillingTransactionInfoList() 
		{ 
			/* Require use of factory method */
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Factory method. Loads a <see cref="BillingTransactionInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="BillingTransactionInfoList"/> collection.</returns>
		public static BillingTransactionInfoList GetInfoList(DateTime? transactionStart, DateTime? transactionEnd, DataTable purchaseOrderNumberList, DataTable vendorIDList)
		{
			// The four values travel as one object array, so their order must match the parameter
			// order of DataPortal_Fetch below; swapping two lists of the same type would still
			// compile and bind the wrong filter.
			return DataPortal.Fetch<BillingTransactionInfoList>(new object[] { transactionStart, transactionEnd, purchaseOrderNumberList, vendorIDList });
		}

		/// <summary>
		/// Loads a <see cref="BillingTransactionInfoList"/> collection from the database.
		/// </summary>
		private void DataPortal_Fetch(DateTime? transactionStartDate, DateTime? transactionEndDate, DataTable purchaseOrderNumberList, DataTable vendorIDList)
		{
            // A read-only list rejects Add, so the flag is lifted for the load and set back once
            // all rows are in.
            IsReadOnly = false;

			using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "accounting.GetBillingTransactions"))
				{
					// Both dates are converted to UTC before they reach the procedure, so the
					// range is compared against stored UTC values; a null date is passed through
					// ToUtc as it stands.
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_TransactionStartDate", transactionStartDate.ToUtc()));
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_TransactionEndDate", transactionEndDate.ToUtc()));
					// The two DataTable arguments go in as table-valued parameters; their column
					// layout has to match what the stored procedure expects.
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PurchaseOrderNumberList", purchaseOrderNumberList));
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorIDList", vendorIDList));

					using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							Add(new BillingTransactionInfo(dr));
						}
					}
				}
			}

			// If the fetch throws, this line is not reached, but the data portal discards the
			// half-built list rather than returning it.
			IsReadOnly = true;
		}

		#endregion
	}
	#endregion

}
