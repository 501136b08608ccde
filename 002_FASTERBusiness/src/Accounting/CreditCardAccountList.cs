using System;
using System.Security;

using Csla;

using FASTER;
using FASTER.Application;
using FASTER.Application.Common;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// This is the business object base class for CreditCardAccountList objects.
    /// </summary>
    [Serializable()]
    public class CreditCardAccountList : BusinessListBase<CreditCardAccountList, CreditCardAccount>
    {
        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="CreditCardAccountList"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private CreditCardAccountList() { /* Require use of factory methods */ }

        /// <summary>
        /// Gets the credit card account list.
        /// </summary>
        /// <returns>CreditCardAccountList.</returns>
        /// <remarks></remarks>
        internal static CreditCardAccountList NewCreditCardAccountList()
        {
            // Root create. The list is the object saved, and its children go through Child_Update.
            return DataPortal.Create<CreditCardAccountList>();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            //do nothing
        }

        /// <summary>
        /// Updates the <see cref="CreditCardAccount"/> child objects in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Saves each child through the CSLA child data portal inside one transaction scope.
            // One failing child rolls back the whole list.
            Child_Update();
        }
        #endregion
    }
}
