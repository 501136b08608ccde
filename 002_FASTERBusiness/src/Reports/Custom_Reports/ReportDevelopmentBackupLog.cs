/*
 * Holds one log entry for a report development backup: an optional backup ID, a success flag and
 * an error message, plus a database-assigned ID and creation date. Callers get a new instance from
 * the data portal factory, set the editable fields, then call Save. Save runs DataPortal_Insert,
 * which calls a stored procedure and loads the generated ID and date back from its output
 * parameters.
 */
using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Application.Security;
namespace FASTER.Business.Reports.Custom_Reports
{
    [Serializable]
    public class ReportDevelopmentBackupLog : BusinessBase<ReportDevelopmentBackupLog>
    {
        /// <summary>
        /// The ID is read-only to callers; its only assignment here is in DataPortal_Insert from
        /// the procedure's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> ReportDevelopmentBackupLogIDProperty = RegisterProperty<int>(c => c.ReportDevelopmentBackupLogID);
        public int ReportDevelopmentBackupLogID => GetProperty(ReportDevelopmentBackupLogIDProperty);

        private static readonly PropertyInfo<int?> ReportDevelopmentBackupIDProperty = RegisterProperty<int?>(c => c.ReportDevelopmentBackupID);
        public int? ReportDevelopmentBackupID
        {
            get { return GetProperty(ReportDevelopmentBackupIDProperty); }
            set { SetProperty(ReportDevelopmentBackupIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsSuccessProperty = RegisterProperty<bool>(c => c.IsSuccess);
        public bool IsSuccess
        {
            get { return GetProperty(IsSuccessProperty); }
            set { SetProperty(IsSuccessProperty, value); }
        }

        private static readonly PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);
        public string ErrorMessage
        {
            get { return GetProperty(ErrorMessageProperty); }
            set { SetProperty(ErrorMessageProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// The stored value stays as the procedure returned it; Function.ToLocalTime is applied on
        /// every read, not when it is stored.
        /// </summary>
        public DateTime CreatedDate => Function.ToLocalTime(GetProperty(CreatedDateProperty));

        /// <summary>
        /// The private constructor forces creation through NewReportDevelopmentBackupLog and the
        /// data portal.
        /// </summary>
        private ReportDevelopmentBackupLog() { }

        public static ReportDevelopmentBackupLog NewReportDevelopmentBackupLog()
        {
            return DataPortal.Create<ReportDevelopmentBackupLog>();
        }

        /// <summary>
        /// As with CSLA's Save, callers should keep using the returned instance rather than the
        /// original.
        /// </summary>
        public new ReportDevelopmentBackupLog Save()
        {
            return base.Save();
        }

        /// <summary>
        /// The insert and the reading of its output values run inside one TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "report.ReportDevelopmentBackupLogInsert"))
                {
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_ReportDevelopmentBackupLogID", DbType.Int32));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReportDevelopmentBackupID", ReadProperty(ReportDevelopmentBackupIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsSuccess", ReadProperty(IsSuccessProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ErrorMessage", ReadProperty(ErrorMessageProperty)));
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // The row count from the execution goes to Function.CheckRowsAffected before
                    // any output parameter is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReportDevelopmentBackupLog, this);

                    // LoadProperty sets the value without CSLA rule or authorization checks; the
                    // cast fails if the procedure returns no value.
                    LoadProperty(ReportDevelopmentBackupLogIDProperty, (int)cmd.Parameters["@p_ReportDevelopmentBackupLogID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                }
            }

        }
    }
}
