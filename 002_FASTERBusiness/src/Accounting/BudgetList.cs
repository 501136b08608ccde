using System;
using Csla;
using FASTER.Application.Common;
using System.Security;
using FASTER.BusinessInfo;

namespace FASTER.Business.Accounting
{
        /// <summary>
        /// A root list of child budgets. Saving the list saves each changed budget as a child.
        /// </summary>
        [Serializable()]
        public class BudgetList : BusinessListBase<BudgetList, Budget>
        {
            #region Constructor

            private BudgetList()
            { /* Require use of factory methods */ }

            #region NewBudgetList
            /// <summary>
            /// Create BudgetList object
            /// </summary>
            /// <returns> return BudgetList object</returns>
            internal static BudgetList NewBudgetList()
            {
                // Internal, so only this assembly can create a list.
                return DataPortal.Create<BudgetList>();
            }
            #endregion

            #endregion

            #region Data Access
            /// <summary>
            /// Create the list
            /// </summary>
            [RunLocal()]
            protected override void DataPortal_Create()
            { /* The list is empty */ }

            /// <summary>
            /// One transaction covers all child updates, so a failed budget rolls back the others
            /// saved in the same call.
            /// </summary>
            [Transactional(Csla.TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Update()
            {
                Child_Update();
            }

            #endregion
    }
}
