/*
 * Loads the read-only list of BudgetAmendmentInfo rows for one budget ID from the
 * Accounting.BudgetAmendmentGet stored procedure, through CSLA's data portal. GetInfoList passes
 * the ID to DataPortal.Fetch, which runs DataPortal_Fetch. That method unlocks the list, adds one
 * child per reader row and locks the list again.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class BudgetAmendmentInfoList : ReadOnlyListBase<BudgetAmendmentInfoList, BudgetAmendmentInfo>
    {
        /// <summary>
        /// Private, so instances are created only through GetInfoList and the data portal.
        /// </summary>
        private BudgetAmendmentInfoList()
        { 
            
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static BudgetAmendmentInfoList GetInfoList(int budgetID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetAmendmentInfoList"));

            return DataPortal.Fetch<BudgetAmendmentInfoList>(budgetID);
        }

        private void DataPortal_Fetch(int Criteria)
        {
            // Events stay muted and the read-only flag stays off only while rows are added. Both
            // are restored at the end, so callers get a locked list and see no per-row
            // notifications.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetAmendmentGet"))
                {
                    cw.Parameters.Add(cm.CreateParameter("@p_BudgetID", Criteria));

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        // A result with no rows gives an empty list, not an error.
                        while (dr.Read())
                            Add(new BudgetAmendmentInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
