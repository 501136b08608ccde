using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only list of calendar views, cached through DataPortalCache.
    /// </summary>
    [Serializable()]
    public class IXLATOCalendarViewInfoList : ReadOnlyListBase<IXLATOCalendarViewInfoList, IXLATOCalendarViewInfo>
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
        IXLATOCalendarViewInfoList()
        {
            /* empty constructor to prevent inappropriate instantiation */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Fetches the List of Records for IXLATOCalendarViewInfo
        /// </summary>
        /// <returns>List</returns>
        public static IXLATOCalendarViewInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOCalendarViewInfoList"));

            // The cached fetch lets repeated calls share one loaded list.
            return DataPortalCache.DataPortalFetch<IXLATOCalendarViewInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Retrieves records and inserts them into the IXLATOCalendarViewInfoList object.
        /// </summary>
        /// <returns>List</returns>
        private void DataPortal_Fetch()
        {
            // Unlocks the list for loading with change events suppressed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The same procedure serves single lookups when given an id; without one, it
                // returns all views.
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOCalendarViewGet"))
                {
                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new IXLATOCalendarViewInfo(dr);
                            Add(info);
                        }
                    }
                }
            }
            // Relocks the list and restores change events after a clean read.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
