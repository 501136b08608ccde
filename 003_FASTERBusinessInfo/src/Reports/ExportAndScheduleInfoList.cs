/*
 * Loads every row returned by report.ExportAndScheduleGet into a read-only list of
 * ExportAndScheduleInfo items. GetInfoList calls the data portal with no criteria, which runs the
 * parameterless DataPortal_Fetch. That method opens the list for changes, adds one item per row
 * through the item's internal reader constructor, and then locks the list again.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System;
using System.Data;
using System.Security;

namespace FASTER.BusinessInfo.Reports
{
    /// <summary>
    ///   This is ExportAndScheduleInfoList (read only list).
    /// </summary>
    [Serializable]
    public class ExportAndScheduleInfoList : ReadOnlyListBase<ExportAndScheduleInfoList, ExportAndScheduleInfo>
    {
        #region Factory Methods

        /// <summary>
        /// ExportAndSchedule List
        /// </summary>
        private ExportAndScheduleInfoList() { /* require use of factory method */ }

        /// <summary>
        /// Always returns true, so GetInfoList never throws the SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns>This function provides list of export and schedule entries</returns>
        public static ExportAndScheduleInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "ExportAndScheduleInfoList"));

            return DataPortal.Fetch<ExportAndScheduleInfoList>();
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // List-changed events are switched off while loading so bound consumers are not
            // notified once per added row. IsReadOnly must be false here, or the read-only list
            // would reject Add.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No @p_ExportAndScheduleID parameter is added here, unlike the single-item fetch.
                // The rows are whatever the procedure returns when no ID is supplied.
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "report.ExportAndScheduleGet"))
                {
                    using (var reader = new SafeDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            // Each item is loaded with useUserTimezone true, so its CreatedDate
                            // and ModifiedDate are local times.
                            var result = new ExportAndScheduleInfo(reader);
                            Add(result);
                        }
                    }
                }
            }
            // These resets are not in a finally block, so they run only when loading completes
            // without an exception.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
