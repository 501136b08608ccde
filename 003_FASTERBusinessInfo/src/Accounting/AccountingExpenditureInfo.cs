/*
 * Holds one read-only row of account budget figures for a budget year: account ID, number and
 * name, budget ID, and the budgeted, encumbered and expended amounts. It has no factory or
 * data-portal fetch of its own. Instances come only from the internal constructor, given a reader
 * that a caller such as AccountingExpenditureInfoList has positioned on a row. Fetch copies that
 * row into the registered properties, and the getters read them back.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	[Serializable()]
    public class AccountingExpenditureInfo :  ReadOnlyBase<AccountingExpenditureInfo>
	{
		#region Business Properties and Methods
		//declare members	
		static PropertyInfo<int> AccountIDProperty = RegisterProperty<int>(c => c.AccountID);
		/// <summary>
		/// The lambda form takes the registered name from the property itself, so renaming a
		/// property also renames its registration.
		/// </summary>
		static PropertyInfo<string> NumberProperty = RegisterProperty<string>(c => c.Number);
		static PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);		
		/// <summary>
		/// The budget year is held as a short, which matches the GetInt16 read in Fetch.
		/// </summary>
		static PropertyInfo<short> BudgetYearProperty = RegisterProperty<short>(c => c.BudgetYear);
		static PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(c => c.BudgetID);
		static PropertyInfo<decimal> BudgetedProperty = RegisterProperty<decimal>(c => c.Budgeted);
		static PropertyInfo<decimal> EncumbrancesProperty = RegisterProperty<decimal>(c => c.Encumbrances);
		static PropertyInfo<decimal> ExpendedProperty = RegisterProperty<decimal>(c => c.Expended);
		static PropertyInfo<string> AccountNumberYearNameProperty = RegisterProperty<string>(c => c.AccountNumberYearName);

		//declare properties

		public int AccountID
		{
			get { return GetProperty<int>(AccountIDProperty); }
		}
		public string Number
		{
			get { return GetProperty<string>(NumberProperty); }
		}
		public string Name
		{
			get { return GetProperty<string>(NameProperty); }
		}
		public Int16 BudgetYear
		{
			get { return GetProperty<Int16>(BudgetYearProperty); }
		}
		public int BudgetID
		{
			get { return GetProperty<int>(BudgetIDProperty); }
		}
		public decimal Budgeted
		{
			get { return GetProperty<decimal>(BudgetedProperty); }
		}
		public decimal Encumbrances
		{
			get { return GetProperty<decimal>(EncumbrancesProperty); }
		}
		public decimal Expended
		{
			get { return GetProperty<decimal>(ExpendedProperty); }
		}
		public string AccountNumberYearName
		{
			get { return GetProperty<string>(AccountNumberYearNameProperty); }
		}
		#endregion

		#region Factory Methods
		private AccountingExpenditureInfo()
		{ /* Require use of factory methods */ }

		/// <summary>
		/// Expects a reader already advanced to a row. It reads that row and does not move the
		/// reader.
		/// </summary>
		internal AccountingExpenditureInfo(NullableDataReader drAccountingExpenditureInfo)
		{
			Fetch(drAccountingExpenditureInfo);
		}

		public static bool CanGetObject()
		{
			return true;
		}
		#endregion
		#region data access
		/// <summary>
		/// The text columns Number, Name and AccountNumberYearName go through
		/// Function.RemoveSpecialCharacterFromString before they are stored; the numeric columns
		/// are stored exactly as read.
		/// </summary>
		void Fetch(NullableDataReader drAccountingExpenditureInfo)
		{
			LoadProperty<int>(AccountIDProperty, drAccountingExpenditureInfo.GetInt32("AccountID"));
			LoadProperty<string>(NumberProperty, Function.RemoveSpecialCharacterFromString(drAccountingExpenditureInfo.GetString("Number")));
			LoadProperty<string>(NameProperty, Function.RemoveSpecialCharacterFromString(drAccountingExpenditureInfo.GetString("Name")));
			LoadProperty<string>(AccountNumberYearNameProperty, Function.RemoveSpecialCharacterFromString(drAccountingExpenditureInfo.GetString("AccountNumberYearName")));
			LoadProperty<short>(BudgetYearProperty, drAccountingExpenditureInfo.GetInt16("BudgetYear"));
			LoadProperty<int>(BudgetIDProperty, drAccountingExpenditureInfo.GetInt32("BudgetID"));
			LoadProperty<decimal>(BudgetedProperty, drAccountingExpenditureInfo.GetDecimal("Budgeted"));
			LoadProperty<decimal>(EncumbrancesProperty, drAccountingExpenditureInfo.GetDecimal("Encumbrances"));
			// Expended is filled from the column named Spent, not from one named Expended.
			LoadProperty<decimal>(ExpendedProperty, drAccountingExpenditureInfo.GetDecimal("Spent"));
		}

		#endregion
	}
}
