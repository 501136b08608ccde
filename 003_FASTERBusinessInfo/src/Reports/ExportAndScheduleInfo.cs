/*
 * Holds one export-and-schedule record as a read-only CSLA object: the report to run with its
 * path, parameters and type, the export location, type and email target, a cron expression, audit
 * fields and a checksum. Get wraps the ID and a time-zone flag in a DoubleCriteria and hands it to
 * the data portal. The data portal calls DataPortal_Fetch, which runs report.ExportAndScheduleGet
 * and passes the first row to Fetch. The internal reader constructor lets a list load rows from a
 * reader it already holds, with the time-zone flag left at true. Fetch sets every value through
 * LoadProperty, which stores it without running property rules.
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
    /// this is ExportAndScheduleInfo (read only object).
    /// </summary>
    [Serializable]
    public class ExportAndScheduleInfo : ReadOnlyBase<ExportAndScheduleInfo>
    {
        /// <summary>
        /// ExportAndSchedulID
        /// </summary>
        public static readonly PropertyInfo<int> ExportAndScheduleIDProperty = RegisterProperty<int>(c => c.ExportAndScheduleID);

        /// <summary>
        ///   Gets the Id value
        /// </summary>
        /// <value>Id</value>
        public int ExportAndScheduleID
        {
            // Values live in the CSLA field manager under the registered PropertyInfo rather than
            // in a backing field. The private setter goes through LoadProperty, so only code in
            // this class, in practice Fetch, can fill it.
            get { return GetProperty<int>(ExportAndScheduleIDProperty); }
            private set { LoadProperty<int>(ExportAndScheduleIDProperty, value); }
        }

        /// <summary>
        /// ExportAndScheduleName
        /// </summary>
        public static readonly PropertyInfo<string> ExportAndScheduleNameProperty = RegisterProperty<string>(c => c.ExportAndScheduleName);

        /// <summary>
        ///   Gets the ExportAndSchedule name
        /// </summary>
        /// <value>ExportAndSchedule Name</value>
        public string ExportAndScheduleName
        {
            get { return GetProperty<string>(ExportAndScheduleNameProperty); }
            private set { LoadProperty<string>(ExportAndScheduleNameProperty, value); }
        }

        /// <summary>
        /// ExportAndScheduleDesc
        /// </summary>
        public static readonly PropertyInfo<string> ExportAndScheduleDescProperty = RegisterProperty<string>(c => c.ExportAndScheduleDesc);

        /// <summary>
        ///   Gets the ExportAndSchedule description
        /// </summary>
        /// <value>ExportAndSchedule Desc</value>
        public string ExportAndScheduleDesc
        {
            get { return GetProperty<string>(ExportAndScheduleDescProperty); }
            private set { LoadProperty<string>(ExportAndScheduleDescProperty, value); }
        }

        /// <summary>
        /// ReportName
        /// </summary>
        public static readonly PropertyInfo<string> ReportNameProperty = RegisterProperty<string>(c => c.ReportName);

        /// <summary>
        ///   Gets the report name
        /// </summary>
        /// <value>Report Name</value>
        public string ReportName
        {
            get { return GetProperty<string>(ReportNameProperty); }
            private set { LoadProperty<string>(ReportNameProperty, value); }
        }

        /// <summary>
        /// ReportParameter
        /// </summary>
        public static readonly PropertyInfo<string> ReportParameterProperty = RegisterProperty<string>(c => c.ReportParameter);

        /// <summary>
        ///   Gets the report parameter
        /// </summary>
        /// <value>ReportParameter</value>
        public string ReportParameter
        {
            get { return GetProperty<string>(ReportParameterProperty); }
            private set { LoadProperty<string>(ReportParameterProperty, value); }
        }

        /// <summary>
        /// ReportPath
        /// </summary>
        public static readonly PropertyInfo<string> ReportPathProperty = RegisterProperty<string>(c => c.ReportPath);

        /// <summary>
        ///   Gets the report path
        /// </summary>
        /// <value>Report Path</value>
        public string ReportPath
        {
            get { return GetProperty<string>(ReportPathProperty); }
            private set { LoadProperty<string>(ReportPathProperty, value); }
        }

        /// <summary>
        /// CreatedDate
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        ///   Gets the Created Date
        /// </summary>
        /// <value>Created Date</value>
        public DateTime CreatedDate
        {
            // Holds the date as it was converted at load time. It is local time when Fetch ran
            // with useUserTimezone true, and the stored value otherwise.
            get { return GetProperty<DateTime>(CreatedDateProperty); }
            private set { LoadProperty<DateTime>(CreatedDateProperty, value); }
        }

        /// <summary>
        /// CreatedUserID
        /// </summary>
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        ///   Gets the Created User
        /// </summary>
        /// <value>Created User</value>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
            private set { LoadProperty<int>(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// ModifiedDate
        /// </summary>
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        ///   Gets the Modified Date
        /// </summary>
        /// <value>Modified Date</value>
        public DateTime ModifiedDate
        {
            // Fetch applies the same conversion rule here as for CreatedDate.
            get { return GetProperty<DateTime>(ModifiedDateProperty); }
            private set { LoadProperty<DateTime>(ModifiedDateProperty, value); }
        }

        /// <summary>
        /// ModifiedUserID
        /// </summary>
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        /// <summary>
        ///   Gets the Modified User
        /// </summary>
        /// <value>Modified User</value>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
            private set { LoadProperty<int>(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// UserName
        /// </summary>
        public static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);

        /// <summary>
        ///   Gets the User Name
        /// </summary>
        /// <value>User Name</value>
        public string UserName
        {
            get { return GetProperty<string>(UserNameProperty); }
            private set { LoadProperty<string>(UserNameProperty, value); }
        }

        /// <summary>
        /// Crc32
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        /// <summary>
        ///   Gets the Crc32 Value
        /// </summary>
        /// <value>Crc32 Value</value>
        public uint Crc32
        {
            // Set only in Fetch from Function.GetChecksum over the field manager. Later writes to
            // ReportType or Domain through their public setters do not recompute it.
            get { return GetProperty<uint>(Crc32Property); }
            private set { LoadProperty<uint>(Crc32Property, value); }
        }

        /// <summary>
        /// ExportFileLocation
        /// </summary>
        private static readonly PropertyInfo<string> ExportFileLocationProperty = RegisterProperty<string>(c => c.ExportFileLocation);

        /// <summary>
        ///   Gets the ExportFileLocation.
        /// </summary>
        /// <value>ExportFileLocation</value>
        public string ExportFileLocation
        {
            get { return GetProperty<string>(ExportFileLocationProperty); }
            private set { LoadProperty<string>(ExportFileLocationProperty, value); }
        }

        /// <summary>
        /// ExportType
        /// </summary>
        private static readonly PropertyInfo<string> ExportTypeProperty = RegisterProperty<string>(c => c.ExportType);

        /// <summary>
        ///   Gets the ExportType.
        /// </summary>
        /// <value>ExportType</value>
        public string ExportType
        {
            get { return GetProperty<string>(ExportTypeProperty); }
            private set { LoadProperty<string>(ExportTypeProperty, value); }
        }

        /// <summary>
        /// ReportExportOptionID
        /// </summary>
        public static readonly PropertyInfo<int> ReportExportOptionIDProperty = RegisterProperty<int>(c => c.ReportExportOptionID);

        /// <summary>
        ///   Gets the report export option ID
        /// </summary>
        /// <value>ReportExportOptionID</value>
        public int ReportExportOptionID
        {
            get { return GetProperty<int>(ReportExportOptionIDProperty); }
            private set { LoadProperty<int>(ReportExportOptionIDProperty, value); }
        }

        /// <summary>
        /// EmailTo
        /// </summary>
        private static readonly PropertyInfo<string> EmailToProperty = RegisterProperty<string>(c => c.EmailTo);

        /// <summary>
        ///   Gets the EmailTo.
        /// </summary>
        /// <value>EmailTo</value>
        public string EmailTo
        {
            get { return GetProperty<string>(EmailToProperty); }
            private set { LoadProperty<string>(EmailToProperty, value); }
        }

        /// <summary>
        /// LastExecution
        /// </summary>
        private static readonly PropertyInfo<DateTime> LastExecutionProperty = RegisterProperty<DateTime>(c => c.LastExecution);

        /// <summary>
        ///   Gets the Last Execution
        /// </summary>
        /// <value>Last Execution</value>
        public DateTime LastExecution
        {
            get { return GetProperty<DateTime>(LastExecutionProperty); }
            private set { LoadProperty<DateTime>(LastExecutionProperty, value); }
        }

        /// <summary>
        /// NextExecution
        /// </summary>
        private static readonly PropertyInfo<DateTime> NextExecutionProperty = RegisterProperty<DateTime>(c => c.NextExecution);

        /// <summary>
        ///   Gets the Next Execution
        /// </summary>
        /// <value>Next Execution</value>
        public DateTime NextExecution
        {
            get { return GetProperty<DateTime>(NextExecutionProperty); }
            private set { LoadProperty<DateTime>(NextExecutionProperty, value); }
        }

        /// <summary>
        /// CronExpression
        /// </summary>
        public static readonly PropertyInfo<string> CronExpressionProperty = RegisterProperty<string>(c => c.CronExpression);

        /// <summary>
        ///   Gets the CronExpression.
        /// </summary>
        /// <value>CronExpression</value>
        public string CronExpression
        {
            get { return GetProperty<string>(CronExpressionProperty); }
            private set { LoadProperty<string>(CronExpressionProperty, value); }
        }

        /// <summary>
        /// ExecutionDate
        /// </summary>
        public static readonly PropertyInfo<DateTime> ExecutionDateProperty = RegisterProperty<DateTime>(c => c.ExecutionDate);

        /// <summary>
        ///   Gets the ExecutionDate
        /// </summary>
        /// <value>ExecutionDate</value>
        public DateTime ExecutionDate
        {
            // Conversion happens on every read rather than at load. Fetch stores the raw reader
            // value, and this getter passes it through ToLocalTime whatever useUserTimezone was,
            // unlike CreatedDate and ModifiedDate.
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime>(ExecutionDateProperty)); }
            private set { LoadProperty<DateTime>(ExecutionDateProperty, value); }
        }

        /// <summary>
        /// Report Type
        /// </summary>
        public static readonly PropertyInfo<string> ReportTypeProperty = RegisterProperty<string>(c => c.ReportType);
        
        /// <summary>
        ///   Gets the Report Type
        /// </summary>
        /// <value>ReportType</value>
        public string ReportType
        {
            get { return GetProperty<string>(ReportTypeProperty); }
            // The setter is public, unlike most properties here, so callers can overwrite the
            // loaded value after a fetch. It still stores through LoadProperty.
            set { LoadProperty<string>(ReportTypeProperty, value); }
        }

        /// <summary>
        /// Domain
        /// </summary>
        public static readonly PropertyInfo<string> DomainProperty = RegisterProperty<string>(c => c.Domain);

        public string Domain
        {
            get { return GetProperty<string>(DomainProperty); }
            // The setter is public, so the loaded value can be replaced by callers just as with
            // ReportType.
            set { LoadProperty<string>(DomainProperty, value); }
        }

        public static readonly PropertyInfo<string> TimeZoneKeyNameProperty = RegisterProperty<string>(c => c.TimeZoneKeyName);

        /// <summary>
        /// Fetch fills this from the TIME_ZONE_ID column, so the property name and the column name
        /// differ.
        /// </summary>
        public string TimeZoneKeyName
        {
            get { return GetProperty<string>(TimeZoneKeyNameProperty); }
            private set { LoadProperty<string>(TimeZoneKeyNameProperty, value); }
        }

        #region Factory Methods

        /// <summary>
        /// Private so instances come only from Get through the data portal or from the internal
        /// reader constructor. The data portal can still create the object through reflection.
        /// </summary>
        private ExportAndScheduleInfo() { /* require use of factory method */ }

        /// <summary>
        /// ExportAndScheduleInfoList calls this once per row, with the reader already positioned on
        /// a row. Fetch runs with its default useUserTimezone of true, so CreatedDate and
        /// ModifiedDate come out in local time.
        /// </summary>
        internal ExportAndScheduleInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Always returns true, so the SecurityException branch in Get is never taken as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// useUserTimezone defaults to true. Passing false keeps CreatedDate and ModifiedDate as
        /// stored, but ExecutionDate is still converted on each read.
        /// </summary>
        public static ExportAndScheduleInfo Get(int exportAndScheduleID, bool useUserTimezone = true)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "ExportAndSchedule"));

            // The data portal selects DataPortal_Fetch by matching the criteria type
            // DoubleCriteria<int, bool>. Value1 carries the ID and Value2 carries the time-zone
            // flag.
            return DataPortal.Fetch<ExportAndScheduleInfo>(new DoubleCriteria<int, bool>(exportAndScheduleID, useUserTimezone));
        }


        #endregion

        /// <summary>
        /// Loads a <see cref="ExportAndScheduleInfo"/> object from SafeDataReader's current record.
        /// </summary>
        /// <param name="reader">The safe datareader.</param>
        /// <param name="useUserTimezone">Whether the dates are converted to the user's local time.</param>
        private void Fetch(SafeDataReader reader, bool useUserTimezone = true)
        {
            // Column names must match the procedure's result set. SafeDataReader returns an empty
            // string, zero or DateTime.MinValue for a database null instead of throwing.
            ExportAndScheduleID = reader.GetInt32("ExportAndScheduleID");
            ExportAndScheduleName = reader.GetString("ExportAndScheduleName");
            ExportAndScheduleDesc = reader.GetString("ExportAndScheduleDesc");
            ReportName = reader.GetString("ReportName");
            ReportParameter = reader.GetString("ReportParameter");
            ReportPath = reader.GetString("ReportPath");
            ReportType = reader.GetString("ReportType");
            Domain = reader.GetString("Domain");            
            // The column is read in both branches, and only the true branch passes it through
            // Function.ToLocalTime. The flag therefore decides once, at load, what CreatedDate
            // holds.
            CreatedDate = useUserTimezone ? Application.Common.Function.ToLocalTime(reader.GetDateTime("CreatedDate")) : reader.GetDateTime("CreatedDate");
            CreatedUserID =  reader.GetInt32("CreatedUserID");
            ModifiedDate = useUserTimezone ? Application.Common.Function.ToLocalTime(reader.GetDateTime("ModifiedDate")) : reader.GetDateTime("ModifiedDate");
            ModifiedUserID = reader.GetInt32("ModifiedUserID");
            UserName = reader.GetString("UserName");
            // The checksum is taken from the field manager at this exact point: after the fields
            // above are loaded and before ExportFileLocation through TimeZoneKeyName. Moving this
            // line changes which loaded values the field manager holds when Function.GetChecksum
            // runs.
            Crc32 = Function.GetChecksum(FieldManager);
            ExportFileLocation = reader.GetString("ExportFileLocation");
            ExportType = reader.GetString("ExportType");
            ReportExportOptionID = reader.GetInt32("ReportExportOptionID");
            EmailTo = reader.GetString("EmailTo");
            CronExpression = reader.GetString("CronExpression");
            // Stored unconverted here. The ExecutionDate getter applies ToLocalTime each time it
            // is read.
            ExecutionDate = reader.GetDateTime("ExecutionDate");
            TimeZoneKeyName = reader.GetString("TIME_ZONE_ID");
        }

        #region Data Access

        /// <summary>
        /// The data portal calls this for Get. The connection manager, the command and the reader
        /// are each disposed by their own using block, innermost first.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> doubleCriteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "report.ExportAndScheduleGet"))
                {
                    // Only the ID is sent to the procedure. Value2 stays local and decides date
                    // conversion in Fetch.
                    command.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", doubleCriteria.Value1));
                    using (var reader = new SafeDataReader(command.ExecuteReader()))
                    {
                        // Only the first row is used. If the procedure returns no row, Fetch is
                        // skipped and Get returns an object holding default property values, such
                        // as an ExportAndScheduleID of 0.
                        if (reader.Read())
                        {
                            Fetch(reader, doubleCriteria.Value2);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
