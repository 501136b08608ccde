using System;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Read-only list of AccountingCostCategoryInfo.
    /// </summary>
    [Serializable()]
    public class AccountingCostCategoryInfoList : ReadOnlyListBase<AccountingCostCategoryInfoList, AccountingCostCategoryInfo>
    {
        #region Constructors

        /// <summary>
        /// Initialize a new instance.
        /// </summary>
        private AccountingCostCategoryInfoList()
        {
            //For a read-only list, this should be implemented as /* NOTHING */,
            // to override the default constructor, which is public, and prevent
            // direct instantiations
        }
        /// <summary>
        /// Determines whether the caller can execute the methods of the business object.
        /// </summary>
        public static bool CanGetObject()
        {
            // This always returns true, so the check in the factory method never throws.
            return true;
        }

        #endregion

        #region Factory Methods


        /// <summary>
        /// Gets a list of AccountingCostCategoryInfo object.
        /// </summary>
        public static AccountingCostCategoryInfoList GetAccountingCostCategoryInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountingCostCategoryInfoList"));

            // No criteria is given, which routes to the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<AccountingCostCategoryInfoList>();
        }



        #endregion

        #region Data Access (SELECT)

        /// <summary>
        /// Loads a AccountingCostCategoryInfoList object from the database.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            // Events are suppressed and the list is made writable only while rows are added. The
            // flags are restored only if every row loads.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The procedure name is AccountingCostRevenueGet, not a cost-category name. Each
                // row returned becomes one item, and an empty result gives an empty list.
                using (CommandWrapper command = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AccountingCostRevenueGet"))
                {
                    using (NullableDataReader drAccountingCostCategoryInfo = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (drAccountingCostCategoryInfo.Read())
                        {
                            this.Add(new AccountingCostCategoryInfo(drAccountingCostCategoryInfo));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }


}
