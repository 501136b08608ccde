/*
 * Fetches the expenditure detail rows for one account, budget and budget year as a read-only list.
 * The static factory wraps its four arguments in the serializable AccountCriteria and the data
 * portal hands that to DataPortal_Fetch. Each row returned by
 * Accounting.GetAccountExpenditureDetails becomes one AccountingExpenditureDetailInfo, added in
 * reader order.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	[Serializable()]
	public class AccountingExpenditureDetailInfoList : ReadOnlyListBase<AccountingExpenditureDetailInfoList, AccountingExpenditureDetailInfo>
	{
		#region Factory Methods

		private AccountingExpenditureDetailInfoList()
		{ /* Require use of factory methods */ }

		public static bool CanGetObject()
		{
			return true;
		}
		public static AccountingExpenditureDetailInfoList GetAccountingExpenditureDetailInfoList(int accountID, int budgetID, int budgetYear, bool isEncumbrances)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountingExpenditureDetailInfoList"));

			// The arguments go to AccountCriteria in the order accountID, budgetID, budgetYear,
			// isEncumbrances. budgetID and budgetYear are both int, so swapping them still
			// compiles.
			return DataPortal.Fetch<AccountingExpenditureDetailInfoList>(new AccountCriteria(accountID, budgetID, budgetYear, isEncumbrances));
		}
		#endregion
		#region data access for list
		protected void DataPortal_Fetch(AccountCriteria accountCriteria)
		{
			// The list is unlocked and its change events muted so that Add works on a read-only
			// list without raising an event per row. Both settings are restored once the reader is
			// exhausted, and a result with no rows leaves an empty list rather than an error.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;
			using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
				using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.GetAccountExpenditureDetails"))
				{
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AccountID", accountCriteria.AccountID));
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_BudgetID", accountCriteria.BudgetID));
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_BudgetYear", accountCriteria.BudgetYear));
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@P_IsEncumbrances", accountCriteria.IsEncumbrances));

					using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							// Each item is built while the reader sits on the current row, and the
							// loop's next Read then moves to the following one.
							this.Add(new AccountingExpenditureDetailInfo(dr));
						}
					}
				}
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		#endregion
		#region Inner Class Account
		/// <summary>
		/// Carries the four filter values from the factory to DataPortal_Fetch. It is Serializable
		/// so the data portal can transfer it, and its fields cannot change after construction.
		/// </summary>
		[Serializable()]
		public class AccountCriteria
		{
			readonly int _accountID;
			readonly int _budgetYear;
			readonly int _budgetID;
			readonly bool _isEncumbrances;
			public int AccountID
			{
				get { return _accountID; }
			}
			public int BudgetYear
			{
				get { return _budgetYear; }
			}
			public int BudgetID
			{
				get { return _budgetID; }
			}
			public bool IsEncumbrances
			{
				get { return _isEncumbrances; }
			}
			public AccountCriteria(int accountID, int budgetID, int budgetYear, bool isEncumbrances)
			{
				_accountID = accountID;
				_budgetID = budgetID;
				_budgetYear = budgetYear;
				_isEncumbrances = isEncumbrances;
			}
		}
		#endregion
	}
}
