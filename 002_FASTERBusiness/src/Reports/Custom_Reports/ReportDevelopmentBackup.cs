using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using Csla.Data;

namespace FASTER.Business.Reports.Custom_Reports
{
    /// <summary>
    /// ReportDevelopmentBackup (editable root object).<br/>
    /// This is a generated base class of <see cref="ReportDevelopmentBackup"/> business object.
    /// </summary>
    [Serializable]
    public class ReportDevelopmentBackup : BusinessBase<ReportDevelopmentBackup>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="ReportDevelopmentBackupID">ReportDevelopmentBackupID</see> property.
        /// </summary>
        private static readonly PropertyInfo<int> ReportDevelopmentBackupIDProperty = RegisterProperty<int>(c => c.ReportDevelopmentBackupID);
        /// <summary>
        /// Gets the Report Development Backup ID.
        /// </summary>
        /// <value>The Report Development Backup ID.</value>
        public int ReportDevelopmentBackupID
        {
            get { return GetProperty(ReportDevelopmentBackupIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="BackupName">BackupName</see> property.
        /// </summary>
        private static readonly PropertyInfo<string> BackupNameProperty = RegisterProperty<string>(c => c.BackupName);
        /// <summary>
        /// Gets or sets the Backup Name.
        /// </summary>
        /// <value>The Backup Name.</value>
        public string BackupName
        {
            get { return GetProperty(BackupNameProperty); }
            set { SetProperty(BackupNameProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="BackupContent">BackupContent</see> property.
        /// </summary>
        private static readonly PropertyInfo<byte[]> BackupContentProperty = RegisterProperty<byte[]>(c => c.BackupContent);
        /// <summary>
        /// Gets or sets the Backup Content.
        /// </summary>
        /// <value>The Backup Content.</value>
        public byte[] BackupContent
        {
            get { return GetProperty(BackupContentProperty); }
            set { SetProperty(BackupContentProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedDate">CreatedDate</see> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new <see cref="ReportDevelopmentBackup"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReportDevelopmentBackup"/>.</returns>
        private ReportDevelopmentBackup()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="ReportDevelopmentBackup"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReportDevelopmentBackup"/>.</returns>
        public static ReportDevelopmentBackup NewReportDevelopmentBackup()
        {
            return DataPortal.Create<ReportDevelopmentBackup>();
        }

        #region Saving

        /// <summary>
        /// Saves a <see cref="ReportDevelopmentBackup"/> object.
        /// </summary>
        /// <returns>A new <see cref="ReportDevelopmentBackup"/> reference.</returns>
        public new ReportDevelopmentBackup Save()
        {
            return base.Save();
        }

        /// <summary>
        /// Used by <see cref="Save">Save</see> to determine
        /// whether the object is new or not.
        /// </summary>
        /// <remarks>
        /// This method may be overriden manually in the pertinent base class file.
        /// </remarks>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "report.ReportDevelopmentBackupInsert"))
                {
                    command.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_ReportDevelopmentBackupID", DbType.Int32));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_BackupName", ReadProperty(BackupNameProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_BackupContent", ReadProperty(BackupContentProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.ReportDevelopmentBackup, this);
                    // The casts assume the procedure always fills both output parameters.
                    LoadProperty(ReportDevelopmentBackupIDProperty, (int)command.Parameters["@p_ReportDevelopmentBackupID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)command.Parameters["@p_CreatedDate"].Value);

                    // The purge runs only after the new backup has been inserted and its values
                    // read back. It also runs inside the same TransactionScope, so a purge failure
                    // rolls back the insert too.
                    PurgeBackups();
                }
            }
        }

        #endregion

        #endregion

        private void PurgeBackups()
        {
            // This opens a second connection manager inside the outer one's transaction scope.
            // Depending on the provider, that may promote the transaction to a distributed one.
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "report.PurgeDevelopmentBackups"))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The method returns false when no backup row exists. In that case isSuccess is false and
        /// backupDate is the local-time conversion of DateTime's default value, so callers should
        /// check the return value first.
        /// </summary>
        public static bool GetLastReportDevelopmentBackup(out bool isSuccess, out DateTime backupDate)
        {
            GetLastReportDevelopmentBackupCommand cmd = DataPortal.Execute(new GetLastReportDevelopmentBackupCommand());
            isSuccess = cmd.IsSuccess;
            backupDate = cmd.BackupDate;
            return cmd.Result;
        }

        #region CommandBase

        [Serializable]
        private class GetLastReportDevelopmentBackupCommand : CommandBase<GetLastReportDevelopmentBackupCommand>
        {
            #region Properties

            /// <summary>
            /// _result is true only when the reader returned a row.
            /// </summary>
            private bool _result;
            public bool Result { get { return _result; } }

            private DateTime _backupDate;
            public DateTime BackupDate
            {
                // The date is converted to local time on every read. The field keeps the value
                // exactly as the database returned it.
                get { return Function.ToLocalTime(_backupDate); }
            }

            private bool _isSuccess;
            public bool IsSuccess
            {
                get { return _isSuccess; }
            }

            #endregion // Properties

            public GetLastReportDevelopmentBackupCommand()
            {
                _result = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "report.LastReportDevelopmentBackupGet"))
                    {

                        using (var dr = new SafeDataReader(command.ExecuteReader()))
                        {
                            // Only the first row is read. The procedure is expected to return the
                            // most recent backup first.
                            if (dr.Read())
                            {
                                _backupDate = dr.GetDateTime("BackupDate");
                                _isSuccess = dr.GetBoolean("IsSuccess");
                                _result = true;
                            }
                            else
                                _result = false;
                        }
                    }
                }
            }
        }

        #endregion // CommandBase
    }
}
