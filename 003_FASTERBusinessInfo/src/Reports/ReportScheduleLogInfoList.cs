using System.Web;
using System.Web.UI;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Reports
{
    /// <summary>
    /// ReportScheduleLogInfoList list (read only object).<br/>
    /// This is a generated base class of <see cref="ReportScheduleLogInfoList"/> business object.
    /// </summary>
    public class ReportScheduleLogInfoList : ReadOnlyListBase<ReportScheduleLogInfoList, ReportScheduleLogInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Prevent direct creation
        /// </summary>
        private ReportScheduleLogInfoList()
        { }

        /// <summary>
        /// Determine whether the user has permission to execute the Fetch method.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true; the security check in GetInfoList never throws as written.
            return true;
        }

        /// <summary>
        /// Factory method. Gets a List of <see cref="ReportScheduleLogInfo"/> objects.
        /// </summary>
        public static ReportScheduleLogInfoList GetInfoList(int _ExportAndScheduleID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReportScheduleLogInfoList"));
            // The schedule ID is the only criteria; the data portal routes it to
            // DataPortal_Fetch(int).
            return DataPortal.Fetch<ReportScheduleLogInfoList>(_ExportAndScheduleID);
        }
        #endregion

        #region Data Portal

        /// <summary>
        /// Loads a ReportScheduleLogInfoList collection from the database.
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            // Notifications are off and the list writable only while rows are added, then both are
            // restored.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ReportScheduleLogsGet"))
                {
                    // Every log row for this schedule ID is loaded; an ID with no logs gives an
                    // empty list, not an error.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", criteria));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each item reads its own columns from the current row, converting
                            // LogDate to local time as it does.
                            this.Add(new ReportScheduleLogInfo(dr));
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
