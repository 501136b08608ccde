using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only list of budget statuses, cached through DataPortalCache.
    /// </summary>
    [Serializable()]
    public class IXLATOBudgetStatusInfoList : ReadOnlyListBase<IXLATOBudgetStatusInfoList, IXLATOBudgetStatusInfo>
    {
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Constructor & Initialization

        /// <summary>
        /// Private (required) default constructor
        /// Hidden default constructor prevents inappropriate instantiation
        /// Assumes that the Authorization Rules have already been checked
        /// </summary>
        IXLATOBudgetStatusInfoList()
        {
            /* empty constructor to prevent inappropriate instantiation */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Fetches the List of Records for IXLATOBudgetStatusInfo
        /// </summary>
        /// <returns>List</returns>
        public static IXLATOBudgetStatusInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOBudgetStatusInfoList"));

            // The cached fetch means repeated calls can return the same list without a new
            // database read.
            return DataPortalCache.DataPortalFetch<IXLATOBudgetStatusInfoList>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Retrieves records and inserts them into the IXLATOBudgetStatusInfoList object.
        /// </summary>
        /// <returns>List</returns>
        private void DataPortal_Fetch()
        {
            // Unlocks the list for loading with change events suppressed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Every status row is loaded; there is no filter.
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOBudgetStatusGet"))
                {
                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new IXLATOBudgetStatusInfo(dr);
                            Add(info);
                        }
                    }
                }
            }
            // Relocks the list and restores change events after loading.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
