using System;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Read-only class used to get budget detail
    /// </summary>
    [Serializable()]
    public class AccountingExpenditureDetailInfo : ReadOnlyBase<AccountingExpenditureDetailInfo>
    {
        /// <summary>
        /// Every property here is registered by lambda, so each registered name follows its
        /// property name.
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
        /// <summary>
        /// Gets the PurchaseOrderNumber associated with the Budget
        /// </summary>
        public string PurchaseOrderNumber
        {
            get { return GetProperty<string>(PurchaseOrderNumberProperty); }
        }

        /// <summary>
        /// Stored as a short, so the BudgetYear column must come back as a 16-bit integer to match
        /// the GetInt16 read in Fetch.
        /// </summary>
        private static readonly PropertyInfo<short> BudgetYearProperty = RegisterProperty<short>(c => c.BudgetYear);
        /// <summary>
        /// Gets the Budget year
        /// </summary>
        public short BudgetYear
        {
            get { return GetProperty<short>(BudgetYearProperty); }
        }

        /// <summary>
        /// Filled from the column "AccountNumber", not from a column named after the property.
        /// </summary>
        private static readonly PropertyInfo<string> AccountNameNumberProperty = RegisterProperty<string>(c => c.AccountNameNumber);
        /// <summary>
        /// Gets the AccountName associated with the Budget
        /// </summary>
        public string AccountNameNumber
        {
            get { return GetProperty<string>(AccountNameNumberProperty); }
        }

        private static readonly PropertyInfo<decimal> EncumberedProperty = RegisterProperty<decimal>(c => c.Encumbered);
        /// <summary>
        /// Gets the Encumbered value
        /// </summary>
        public decimal Encumbered
        {
            get { return GetProperty<decimal>(EncumberedProperty); }
        }

        private static readonly PropertyInfo<decimal> ExpendedProperty = RegisterProperty<decimal>(c => c.Expended);
        /// <summary>
        /// Gets the Expended value
        /// </summary>
        public decimal Expended
        {
            get { return GetProperty<decimal>(ExpendedProperty); }
        }

        private static readonly PropertyInfo<decimal> FundedAmountProperty = RegisterProperty<decimal>(c => c.FundedAmount);
        /// <summary>
        /// Gets the FundedAmount value
        /// </summary>
        public decimal FundedAmount
        {
            get { return GetProperty<decimal>(FundedAmountProperty); }
        }

        /// <summary>
        /// This is a non-nullable int, so the VendorID column must have a value in every row; the
        /// same holds for CreditCardTypeID.
        /// </summary>
        private static readonly PropertyInfo<int>  VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        /// <summary>
        /// Gets the VendorID
        /// </summary>
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
        }

        private static readonly PropertyInfo<string> CardHolderNameProperty = RegisterProperty<string>(c => c.CardHolderName);
        /// <summary>
        /// Gets the CardHolderName
        /// </summary>
        public string CardHolderName
        {
            get { return GetProperty<string>(CardHolderNameProperty); }
        }

        private static readonly PropertyInfo<string> LastFourDigitsProperty = RegisterProperty<string>(c => c.LastFourDigits);
        /// <summary>
        /// Gets the LastFourDigits
        /// </summary>
        public string LastFourDigits
        {
            get { return GetProperty<string>(LastFourDigitsProperty); }
        }

        private static readonly PropertyInfo<string> CreditCardAccountNumberProperty = RegisterProperty<string>(c => c.CreditCardAccountNumber);
        /// <summary>
        /// Gets the CreditCardAccountNumber
        /// </summary>
        public string CreditCardAccountNumber
        {
            get { return GetProperty<string>(CreditCardAccountNumberProperty); }
        }

        private static readonly PropertyInfo<int> CreditCardTypeIDProperty = RegisterProperty<int>(c => c.CreditCardTypeID);
        /// <summary>
        /// Gets the CreditCardTypeID
        /// </summary>
        public int CreditCardTypeID
        {
            get { return GetProperty<int>(CreditCardTypeIDProperty); }
        }


        /// <summary>
        /// Loaded directly from the IsCreditCard column, not worked out from the card fields.
        /// </summary>
        private static readonly PropertyInfo<bool> IsCreditCardProperty = RegisterProperty<bool>(c => c.IsCreditCard);
        /// <summary>
        /// IsCreditCard Flag
        /// </summary>
        public bool IsCreditCard
        {
            get { return GetProperty<bool>(IsCreditCardProperty); }
        }


        #region Constructors

        /// <summary>
        /// Initialize a new instance (needed for webmethod use).
        /// </summary>
        private AccountingExpenditureDetailInfo()
        {
        }
        /// <summary>
        ///     Initialize a new instance from a source NullableDataReader.
        /// </summary>
        /// <param name="drAccountingExpenditureDetailInfo">Source NullableDataReader</param>
        internal AccountingExpenditureDetailInfo(NullableDataReader drAccountingExpenditureDetailInfo)
        {
            // Expects a reader already positioned on a row. This constructor does not advance the
            // reader.
            this.Fetch(drAccountingExpenditureDetailInfo);
        }
        /// <summary>
        /// Determines whether the caller can execute the methods of the business object.
        /// </summary>
        public static bool CanGetObject()
        {
            // This always returns true.
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads an AccountingExpenditureDetailInfo object from a NullableDataReader.
        /// </summary>
        /// <param name="drAccountingExpenditureDetailInfo">NullableDataReader which provides the fields for the 
        /// AccountingExpenditureDetailInfo object.</param>
        private void Fetch(NullableDataReader drAccountingExpenditureDetailInfo)
        {
            LoadProperty<string>(PurchaseOrderNumberProperty, drAccountingExpenditureDetailInfo.GetString("PurchaseOrderNumber"));
            // BudgetYear is read with GetInt16 to match the short property. A wider column type in
            // the result set would not match this read.
            LoadProperty<short>(BudgetYearProperty, drAccountingExpenditureDetailInfo.GetInt16("BudgetYear"));
            // The AccountNumber column feeds the AccountNameNumber property.
            LoadProperty<string>(AccountNameNumberProperty, drAccountingExpenditureDetailInfo.GetString("AccountNumber"));
            // The decimal and int reads below are non-nullable, so the result set must supply
            // values for them. The string reads go through NullableDataReader.
            LoadProperty<decimal>(EncumberedProperty, drAccountingExpenditureDetailInfo.GetDecimal("Encumbered"));
            LoadProperty<decimal>(ExpendedProperty, drAccountingExpenditureDetailInfo.GetDecimal("Expended"));
            LoadProperty<decimal>(FundedAmountProperty, drAccountingExpenditureDetailInfo.GetDecimal("FundedAmount"));
            LoadProperty<int>(VendorIDProperty, drAccountingExpenditureDetailInfo.GetInt32("VendorID"));
            LoadProperty<string>(CardHolderNameProperty, drAccountingExpenditureDetailInfo.GetString("CardHolderName"));
            LoadProperty<string>(LastFourDigitsProperty, drAccountingExpenditureDetailInfo.GetString("LastFourDigits"));
            LoadProperty<string>(CreditCardAccountNumberProperty, drAccountingExpenditureDetailInfo.GetString("CreditCardAccountNumber"));
            LoadProperty<int>(CreditCardTypeIDProperty, drAccountingExpenditureDetailInfo.GetInt32("CreditCardTypeID"));
            // Read as a bool, so IsCreditCard must be a bit-compatible column.
            LoadProperty<bool>(IsCreditCardProperty, drAccountingExpenditureDetailInfo.GetBoolean("IsCreditCard"));
        }

        #endregion
    }
}
