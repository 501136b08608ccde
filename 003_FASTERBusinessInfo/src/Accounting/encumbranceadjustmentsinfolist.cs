using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Encumbrance Transaction details for a Capital Project Budget
    /// </summary>
    [Serializable()]
    public class EncumbranceAdjustmentsInfoList : ReadOnlyListBase<EncumbranceAdjustmentsInfoList, EncumbranceAdjustmentsInfo>
    {
        #region Factory Methods

        private EncumbranceAdjustmentsInfoList()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Returns whether the user can view this object
        /// </summary>
        /// <returns>Boolean indicating whether the user is permitted to view this object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns list of EncumbranceAdjustmentsInfoList
        /// </summary>
        /// <returns>EncumbranceAdjustmentsInfoList</returns>
        public static EncumbranceAdjustmentsInfoList GetInfoList(int budgetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "EncumbranceAdjustmentsInfoList"));

            return DataPortal.Fetch<EncumbranceAdjustmentsInfoList>(budgetID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads every encumbrance adjustment for one budget; a budget with none gives an empty
        /// list.
        /// </summary>
        private void DataPortal_Fetch(int Criteria)
        {
            // Events are off and the read-only flag is cleared so Add works while loading; both
            // are restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.EncumbranceAdjustmentsGet"))
                {
                    // The same procedure as the single-item fetch, filtered by budget instead of
                    // encumbrance ID.
                    cw.Parameters.Add(cm.CreateParameter("@p_BudgetID", Criteria));

                    using (var dr = new NullableDataReader(cw.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new EncumbranceAdjustmentsInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
