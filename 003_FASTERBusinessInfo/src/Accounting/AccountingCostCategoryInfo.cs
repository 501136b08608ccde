using System;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Read-only class used to get Cost Category list
    /// </summary>
    [Serializable()]
    public class AccountingCostCategoryInfo : ReadOnlyBase<AccountingCostCategoryInfo>
    {

        /// <summary>
        /// Registered by lambda, so the registered name follows the property name.
        /// </summary>
        private static readonly PropertyInfo<string> CostCategoryProperty = RegisterProperty<string>(c => c.CostCategory);
        /// <summary>
        /// Gets the Cost Category
        /// </summary>
        public string CostCategory
        {
            get { return GetProperty<string>(CostCategoryProperty); }
        }

        private static readonly PropertyInfo<decimal> CostProperty = RegisterProperty<decimal>(c => c.Cost);
        /// <summary>
        /// Gets the Cost value
        /// </summary>
        public decimal Cost
        {
            get { return GetProperty<decimal>(CostProperty); }
        }

        private static readonly PropertyInfo<decimal> CostWithMarkUpProperty = RegisterProperty<decimal>(c => c.CostWithMarkUp);
        /// <summary>
        /// Gets the Cost With Mark Up value
        /// </summary>
        public decimal CostWithMarkUp
        {
            get { return GetProperty<decimal>(CostWithMarkUpProperty); }
        }



        #region Constructors

        /// <summary>
        /// Initialize a new instance (needed for webmethod use).
        /// </summary>
        private AccountingCostCategoryInfo()
        {
        }
        /// <summary>
        ///     Initialize a new instance from a source NullableDataReader.
        /// </summary>
        /// <param name="drAccountingCostCategoryInfo">Source NullableDataReader</param>
        internal AccountingCostCategoryInfo(NullableDataReader drAccountingCostCategoryInfo)
        {
            // Called only by the list with a reader already positioned on a row. This constructor
            // does not advance the reader.
            this.Fetch(drAccountingCostCategoryInfo);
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
        /// Loads an AccountingCostCategoryInfo object from a NullableDataReader.
        /// </summary>
        /// <param name="drAccountingCostCategoryInfo">NullableDataReader which provides the fields for the 
        /// AccountingCostCategoryInfo object.</param>
        private void Fetch(NullableDataReader drAccountingCostCategoryInfo)
        {
            // The column names match the property names. Cost and CostWithMarkUp are read as
            // non-nullable decimals, so the procedure must return values for them.
            LoadProperty<string>(CostCategoryProperty, drAccountingCostCategoryInfo.GetString("CostCategory"));
            LoadProperty<decimal>(CostProperty, drAccountingCostCategoryInfo.GetDecimal("Cost"));
            LoadProperty<decimal>(CostWithMarkUpProperty, drAccountingCostCategoryInfo.GetDecimal("CostWithMarkUp"));
        }

        #endregion
    }
}
