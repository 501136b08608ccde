/*
 * Holds one log entry tied to an export-and-schedule record and writes it to the database through
 * a stored procedure. A caller gets an instance from NewReportExecutionLog, which goes through the
 * CSLA data portal to DataPortal_Create, where the message type is set to the Log value. The
 * caller then assigns the ID, level and message and calls Save. For a new object, Save reaches
 * DataPortal_Insert, which sends four of the property values as parameters inside a transaction
 * scope and checks the affected row count.
 */
using System;
using System.Security;
using Csla;
using Csla.Security;
using Csla.Validation;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Data;
using Csla.Data;

namespace FASTER.Business.Reports
{
    /// <summary>
    /// ReportExecutionLog.
    /// </summary>
    [Serializable()]
    public class ReportExecutionLog : BusinessBase<ReportExecutionLog>
    {
        #region Property

        #region ExportAndScheduleID
        /// <summary>

        /// Identifies the ExportAndScheduleID property.

        /// </summary>

        public static readonly PropertyInfo<int> ExportAndScheduleIDProperty =

            RegisterProperty<int>(c => c.ExportAndScheduleID);

        /// <summary>
        /// Assigning through SetProperty runs CSLA change tracking, so a changed value marks the
        /// object dirty; the other public setters in this class work the same way.
        /// </summary>
        public int ExportAndScheduleID
        {
            get
            {
                return GetProperty<int>(ExportAndScheduleIDProperty);
            }
            set
            {
                SetProperty<int>(ExportAndScheduleIDProperty, value);
            }
        }
        #endregion

        #region IntegrationLogLevelID
        /// <summary>

        /// Identifies the IntegrationLogLevelID property.

        /// </summary>

        public static readonly PropertyInfo<int> IntegrationLogLevelIDProperty =

            RegisterProperty<int>(c => c.IntegrationLogLevelID);

        public int IntegrationLogLevelID
        {
            get
            {
                return GetProperty<int>(IntegrationLogLevelIDProperty);
            }
            set
            {
                SetProperty<int>(IntegrationLogLevelIDProperty, value);
            }
        }
        #endregion

        #region Message
        /// <summary>

        /// Identifies the Message property.

        /// </summary>

        public static readonly PropertyInfo<string> MessageProperty =

            RegisterProperty<string>(c => c.Message);

        public string Message
        {
            get
            {
                return GetProperty<string>(MessageProperty);
            }
            set
            {
                SetProperty<string>(MessageProperty, value);
            }
        }
        #endregion

        #region LogDate
        /// <summary>

        /// Identifies the LogDate property.

        /// </summary>

        public static readonly PropertyInfo<DateTime> LogDateProperty =

            RegisterProperty<DateTime>(c => c.LogDate);

        /// <summary>
        /// The setter is private and uses LoadProperty, so callers can only read LogDate, and
        /// DataPortal_Insert does not send it.
        /// </summary>
        public DateTime LogDate
        {
            get
            {
                return GetProperty<DateTime>(LogDateProperty);
            }
            private set
            {
                LoadProperty<DateTime>(LogDateProperty, value);
            }
        }
        #endregion

        #region IntegrationLogMessageTypeID
        /// <summary>

        /// Identifies the IntegrationLogMessageTypeID property.

        /// </summary>

        public static readonly PropertyInfo<int> IntegrationLogMessageTypeIDProperty =

            RegisterProperty<int>(c => c.IntegrationLogMessageTypeID);

        public int IntegrationLogMessageTypeID
        {
            get
            {
                return GetProperty<int>(IntegrationLogMessageTypeIDProperty);
            }
            set
            {
                SetProperty<int>(IntegrationLogMessageTypeIDProperty, value);
            }
        }
        #endregion

        #region IntegrationLogMessageTypeProperty
        /// <summary>

        /// Identifies the IntegrationLogMessageType property.

        /// </summary>

        public static readonly PropertyInfo<string> IntegrationLogMessageTypeProperty =

            RegisterProperty<string>(c => c.IntegrationLogMessageType);

        public string IntegrationLogMessageType
        {
            get
            {
                return GetProperty<string>(IntegrationLogMessageTypeProperty);
            }
            set
            {
                SetProperty<string>(IntegrationLogMessageTypeProperty, value);
            }
        }
        #endregion

        #endregion

        #region  Rules

        #endregion

        #region Permission Function

        #region Permission

        /// <summary>
        /// Always returns true, so as the code stands the permission checks in
        /// NewReportExecutionLog and Save never throw.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        #endregion

        #endregion

        #region Factory Methods

        private ReportExecutionLog()
        { /* require use of factory method */
        }

        /// <summary>
        /// Returns a new <see cref="ReportExecutionLog"/>.
        /// </summary>
        public static ReportExecutionLog NewReportExecutionLog()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReportExecutionLog"));

            // DataPortal.Create builds the object through the private constructor and then runs
            // DataPortal_Create to apply the default message type.
            return DataPortal.Create<ReportExecutionLog>();
        }

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <returns></returns>
        public new ReportExecutionLog Save()
        {
            // The add permission is checked only while the object is new; an instance that has
            // already been saved goes straight to the base Save.
            if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReportExecutionLog"));
            return base.Save();
        }

        #endregion

        #region Data Access

        #region Insert

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The using blocks release the connection manager and the command even when the
            // procedure or the row check throws, and an exception leaves the transaction scope
            // uncompleted, so the insert rolls back.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ReportExecutionlogInsert"))
                {
                    // BypassPropertyChecks lets the getters run without per-property authorization
                    // checks while the parameter values are gathered.
                    using (BypassPropertyChecks)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", ExportAndScheduleID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationLogLevelID", IntegrationLogLevelID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Message", Message));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationLogMessageTypeID", IntegrationLogMessageTypeID));
                    }
                    // ExecuteNonQuery returns the affected row count, which is handed to
                    // Function.CheckRowsAffected together with the IntegrationLogNew message and
                    // this object.
                    int Result = cmd.ExecuteNonQuery();
                    Function.CheckRowsAffected(Result, ExceptionResources.IntegrationLogNew, this);
                }
            }
        }

        #endregion

        #region Create

        /// <summary>
        /// RunLocal keeps creation on the calling side, so making a new entry needs no round trip
        /// to a data portal server.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            using (BypassPropertyChecks)
            {
                // Convert.ToInt32 on the enum member gives its underlying number, so a new entry
                // starts with the Log message type until the caller assigns another.
                IntegrationLogMessageTypeID = Convert.ToInt32(FASTER.Application.Common.IntegrationLogMessageType.Log);
            }
        }
        #endregion

        #endregion

    }
}
