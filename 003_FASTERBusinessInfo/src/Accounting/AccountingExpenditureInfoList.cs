/*
 * Loads the result of the parameterless Accounting.AccountingTopFiveGet procedure into a read-only
 * list of AccountingExpenditureInfo items. There is one item per returned row, kept in the order
 * the reader yields them, and each item reads its own row through its internal constructor.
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
    public class AccountingExpenditureInfoList : ReadOnlyListBase<AccountingExpenditureInfoList, AccountingExpenditureInfo>
	{
		#region Factory Methods

		private AccountingExpenditureInfoList()
		{ /* Require use of factory methods */ }

		public static bool CanGetObject()
		{
			return true;
		}
		public static AccountingExpenditureInfoList GetAccountingExpenditureInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountingExpenditureInfoList"));

			return DataPortal.Fetch<AccountingExpenditureInfoList>();
		}
		#endregion
		#region data access for list

		protected void DataPortal_Fetch()
		{
			// Unlocking the list and muting notifications lets Add run on the read-only list. Both
			// flags are set back after the last row, so an empty result gives an empty, locked
			// list.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;
			using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
				using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.AccountingTopFiveGet"))
				{
					
					// No parameters are bound; the procedure alone decides which rows come back.
					using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							this.Add(new AccountingExpenditureInfo(dr));
						}
					}
				}
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		#endregion

    }
}
