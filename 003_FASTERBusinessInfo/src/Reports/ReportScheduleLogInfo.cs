using System;
using System.Web;
using System.Web.UI;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Reports
{
    /// <summary>
    /// ReportScheduleLogInfo (read only object).<br/>
    /// This is a generated base class of <see cref="ReportScheduleLogInfo"/> business object.
    /// This class is an item of <see cref="ReportScheduleLogInfoList"/> collection.
    /// </summary>
    [Serializable]
    public class ReportScheduleLogInfo : ReadOnlyBase<ReportScheduleLogInfo>
    {

        #region Properties

        /// <summary>
        /// ReportExecutionlogID.
        /// </summary>
        public static readonly PropertyInfo<Int32> ReportExecutionlogIDProperty = RegisterProperty<Int32>(c => c.ReportExecutionlogID);
        public Int32 ReportExecutionlogID
        {
            get { return GetProperty(ReportExecutionlogIDProperty); }
            // Setters are private and use LoadProperty, so values are only set while loading from
            // the reader.
            private set { LoadProperty(ReportExecutionlogIDProperty, value); }
        }

        /// <summary>
        /// ExportAndScheduleID.
        /// </summary>
        public static readonly PropertyInfo<Int32> ExportAndScheduleIDProperty = RegisterProperty<Int32>(c => c.ExportAndScheduleID);
        public Int32 ExportAndScheduleID
        {
            get { return GetProperty(ExportAndScheduleIDProperty); }
            private set { LoadProperty(ExportAndScheduleIDProperty, value); }
        }

        /// <summary>
        /// Message.
        /// </summary>
        public static readonly PropertyInfo<String> MessageProperty = RegisterProperty<String>(c => c.Message);
        public String Message
        {
            get { return GetProperty(MessageProperty); }
            private set { LoadProperty(MessageProperty, value); }
        }

        /// <summary>
        /// IntegrationLogLevelID.
        /// </summary>
        public static readonly PropertyInfo<String> IntegrationLogLevelIDProperty = RegisterProperty<String>(c => c.IntegrationLogLevelID);
        public String IntegrationLogLevelID
        {
            get { return GetProperty(IntegrationLogLevelIDProperty); }
            private set { LoadProperty(IntegrationLogLevelIDProperty, value); }
        }

        /// <summary>
        /// LogDate.
        /// </summary>
        public static readonly PropertyInfo<DateTime> LogDateProperty = RegisterProperty<DateTime>(c => c.LogDate);
        /// <summary>
        /// This holds local time, already converted from the stored value during Fetch.
        /// </summary>
        public DateTime LogDate
        {
            get { return GetProperty(LogDateProperty); }
            private set { LoadProperty(LogDateProperty, value); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Prevent direct creation
        /// </summary>
        private ReportScheduleLogInfo() { }

        /// <summary>
        /// Create from datareader
        /// </summary>
        internal ReportScheduleLogInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Determine whether the user has permission to execute the Fetch method.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="ReportScheduleLogInfo" />.
        /// </summary>
        /// <param name="integrationLogID">The IntegrationLogID parameter of the ReportScheduleLogInfo to fetch.</param>
        public static ReportScheduleLogInfo Get(int integrationLogID)
        {
            // CanGetObject always returns true, so this never throws as written.
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReportScheduleLog"));
            // The integer is passed unchanged to DataPortal_Fetch as its criteria.
            return DataPortal.Fetch<ReportScheduleLogInfo>(integrationLogID);
        }

        /// <summary>
        /// Loads the <see cref="ReportScheduleLogInfo" /> object from the database, based on the given criteria.
        /// </summary>
        /// <param name="criteria">The IntegrationLogID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // This runs the same procedure as ReportScheduleLogInfoList, filtered by the log ID
            // instead of the schedule ID.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ReportScheduleLogsGet"))
                {
                    // The given ID is sent as the log ID; the export-and-schedule ID is left out.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReportExecutionlogID", criteria));
                    
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Rows after the first are ignored; the order depends on the procedure.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No matching row is treated as an error rather than returning an
                            // empty object.
                            throw new DataPortalException(ExceptionResources.ReportScheduleLogInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match the result set of report.ReportScheduleLogsGet; a missing column
        /// makes the read fail.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            // The stored date is converted to local time before it is kept, so callers never see
            // the raw stored value.
            LogDate = Function.ToLocalTime(rdr.GetDateTime("LogDate"));
            this.IntegrationLogLevelID = rdr.GetString("IntegrationLogLevelID");
            this.Message = rdr.GetString("Message");
            this.ReportExecutionlogID = rdr.GetInt32("ReportExecutionlogID");
            this.ExportAndScheduleID = rdr.GetInt32("ExportAndScheduleID");
        }
        #endregion
    }
}
