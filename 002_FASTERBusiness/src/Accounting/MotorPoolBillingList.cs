/*
 * Holds MotorPoolBilling children and saves them together inside one TransactionScope.
 * DataPortal_Update first lets CSLA save each child, and new children go through
 * MotorPoolBilling.Child_Insert. Then, if the list is not empty, it runs
 * Accounting.MotorPoolStatementUpdate with the StatementID of the first item. Creation loads
 * nothing, so a new list starts empty.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// MotorPool Billing List Class
    /// </summary>
    [Serializable]
    public class MotorPoolBillingList : BusinessListBase<MotorPoolBillingList, MotorPoolBilling>
    {
        #region Constructors
        /// <summary>
        /// Private Constructor
        /// </summary>
        private MotorPoolBillingList()
        {

        }
        #endregion

        #region MotorPool Billing List Methods

        #region New

        /// <summary>
        /// Factory method. Creates a new <see cref="MotorPoolBillingList"/> collection.
        /// </summary>
        /// <returns>MotorPoolBillingList</returns>
        public static MotorPoolBillingList NewMotorPoolBillingList()
        {
            return DataPortal.Create<MotorPoolBillingList>();
        }

        #endregion

        #region Create

        /// <summary>
        /// Create MotorPool Billing List
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
        } 
        #endregion

        #region Update
        /// <summary>
        /// Update List filter by selected item
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Children are written before the statement-level procedure runs, so it executes after
            // every new child row has been inserted within the same transaction.
            Child_Update();

            // For an empty list the statement update is skipped entirely.
            if (Count > 0)
            {
                using (ZennotiaConnectionManager tm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = tm.CreateCommand(CommandType.StoredProcedure, "Accounting.MotorPoolStatementUpdate"))
                    {
                        // Only this[0].StatementID is sent, so items carrying a different
                        // StatementID get no statement update from this call.
                        cmd.Parameters.Add(tm.CreateParameter("@StatementID", this[0].StatementID));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.StatementMotorPoolUpdate, this);
                    }
                }
            }
        }
        #endregion

        #endregion

    }
}
