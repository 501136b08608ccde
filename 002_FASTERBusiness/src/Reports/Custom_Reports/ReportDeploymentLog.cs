using System;
using System.Data;
using System.Security;
using System.Linq.Expressions;
using System.Reflection;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Business.Reports.Custom_Reports
{
    /// <summary>
    /// ReportDeploymentLog (editable root object).<br/>
    /// This is a generated base class of <see cref="ReportDeploymentLog"/> business object.
    /// </summary>
    [Serializable]
    public class ReportDeploymentLog : BusinessBase<ReportDeploymentLog>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="ReportDeploymentLogID">ReportDeploymentLogID</see> property.
        /// </summary>
        private static readonly PropertyInfo<int> ReportDeploymentLogIDProperty = RegisterProperty<int>(c => c.ReportDeploymentLogID);
        /// <summary>
        /// Gets the Report Deployment Log ID.
        /// </summary>
        /// <value>The Report Deployment Log ID.</value>
        public int ReportDeploymentLogID
        {
            get { return GetProperty(ReportDeploymentLogIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ReportServer">ReportServer</see> property.
        /// </summary>
        private static readonly PropertyInfo<string> ReportServerProperty = RegisterProperty<string>(c => c.ReportServer);
        /// <summary>
        /// Gets or sets the Report Server.
        /// </summary>
        /// <value>The Report Server.</value>
        public string ReportServer
        {
            get { return GetProperty(ReportServerProperty); }
            set { SetProperty(ReportServerProperty, value); }
        }





        /// <summary>
        /// Maintains metadata about <see cref="ReportSubFolderForWeb">ReportSubFolderForWeb</see> property.
        /// </summary>
        private static readonly PropertyInfo<string> ReportSubFolderForWebProperty = RegisterProperty<string>(c => c.ReportSubFolderForWeb);
        /// <summary>
        /// Gets or sets the Report Sub Folder For Web.
        /// </summary>
        /// <value>The Report Sub Folder For Web.</value>
        public string ReportSubFolderForWeb
        {
            get { return GetProperty(ReportSubFolderForWebProperty); }
            set { SetProperty(ReportSubFolderForWebProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SessionGuid">SessionGuid</see> property.
        /// </summary>
        private static readonly PropertyInfo<string> SessionGuidProperty = RegisterProperty<string>(c => c.SessionGuid);
        /// <summary>
        /// Gets or sets the Session Guid.
        /// </summary>
        /// <value>The Session Guid.</value>
        public string SessionGuid
        {
            get { return GetProperty(SessionGuidProperty); }
            set { SetProperty(SessionGuidProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserID">CreatedUserID</see> property.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Gets or sets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            set { SetProperty(CreatedUserIDProperty, value); }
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
            // CreatedDate is stored as returned by the database and converted with
            // Function.ToLocalTime only when read. Every read applies the conversion again to the
            // stored value.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new <see cref="ReportDeploymentLog"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReportDeploymentLog"/>.</returns>
        private ReportDeploymentLog()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="ReportDeploymentLog"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReportDeploymentLog"/>.</returns>
        public static ReportDeploymentLog NewReportDeploymentLog()
        {
            // DataPortal.Create gives a new object, so the first Save goes to DataPortal_Insert.
            // No update or delete override exists, so only inserts are supported.
            return DataPortal.Create<ReportDeploymentLog>();
        }

        #region Saving

        /// <summary>
        /// Saves a <see cref="ReportDeploymentLog"/> object.
        /// </summary>
        /// <returns>A new <see cref="ReportDeploymentLog"/> reference.</returns>
        public new ReportDeploymentLog Save()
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
                // The ID and CreatedDate are output parameters filled in by the procedure. Only
                // ReportServer, ReportSubFolderForWeb, SessionGuid and CreatedUserID are sent.
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "[report].[ReportDeploymentLogInsert]"))
                {
                    command.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_ReportDeploymentLogID", DbType.Int32));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ReportServer", ReadProperty(ReportServerProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ReportSubFolderForWeb", ReadProperty(ReportSubFolderForWebProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_SessionGuid", ReadProperty(SessionGuidProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Function.CheckRowsAffected is given the row count from the insert. The
                    // output values are read only after this call returns.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.ReportDeploymentLog, this);
                    // The casts assume the procedure always sets both output parameters. A DBNull
                    // value would make the cast throw an InvalidCastException.
                    LoadProperty(ReportDeploymentLogIDProperty, (int)command.Parameters["@p_ReportDeploymentLogID"].Value);
                    // LoadProperty sets the value without marking the object dirty and without the
                    // authorization that SetProperty would apply.
                    LoadProperty(CreatedDateProperty, (DateTime)command.Parameters["@p_CreatedDate"].Value);
                }
            }
        }

        #endregion

        #endregion
    }
}
