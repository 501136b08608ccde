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
    /// ReportDeploymentLogDetail (editable child object).<br/>
    /// This is a generated base class of <see cref="ReportDeploymentLogDetail"/> business object.
    /// </summary>
    [Serializable]
    public class ReportDeploymentLogDetail : BusinessBase<ReportDeploymentLogDetail>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="ReportDeploymentLogDetailID">ReportDeploymentLogDetailID</see> property.
        /// </summary>
        private static readonly PropertyInfo<int> ReportDeploymentLogDetailIDProperty = RegisterProperty<int>(c => c.ReportDeploymentLogDetailID);
        /// <summary>
        /// Gets the Report Deployment Log Detail ID.
        /// </summary>
        /// <value>The Report Deployment Log Detail ID.</value>
        public int ReportDeploymentLogDetailID
        {
            get { return GetProperty(ReportDeploymentLogDetailIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ReportDeploymentLogID">ReportDeploymentLogID</see> property.
        /// </summary>
        private static readonly PropertyInfo<int> ReportDeploymentLogIDProperty = RegisterProperty<int>(c => c.ReportDeploymentLogID);
        /// <summary>
        /// Gets or sets the Report Deployment Log ID.
        /// </summary>
        /// <value>The Report Deployment Log ID.</value>
        public int ReportDeploymentLogID
        {
            get { return GetProperty(ReportDeploymentLogIDProperty); }
            set { SetProperty(ReportDeploymentLogIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ObjectName">ObjectName</see> property.
        /// </summary>
        private static readonly PropertyInfo<string> ObjectNameProperty = RegisterProperty<string>(c => c.ObjectName);
        /// <summary>
        /// Gets or sets the Object Name.
        /// </summary>
        /// <value>The Object Name.</value>
        public string ObjectName
        {
            get { return GetProperty(ObjectNameProperty); }
            set { SetProperty(ObjectNameProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ObjectTypeID">ObjectTypeID</see> property.
        /// </summary>
        private static readonly PropertyInfo<int> ObjectTypeIDProperty = RegisterProperty<int>(c => c.ObjectTypeID);
        /// <summary>
        /// Gets or sets the Object Type ID.
        /// </summary>
        /// <value>The Object Type ID.</value>
        public int ObjectTypeID
        {
            get { return GetProperty(ObjectTypeIDProperty); }
            set { SetProperty(ObjectTypeIDProperty, value); }
        }
          
        /// <summary>
        /// Maintains metadata about <see cref="ObjectApplicationID">ObjectApplicationID</see> property.
        /// </summary>
        private static readonly PropertyInfo<int> ObjectApplicationIDProperty = RegisterProperty<int>(c => c.ObjectApplicationID);
        /// <summary>
        /// Gets or sets the Object Application ID.
        /// </summary>
        /// <value>The Object Application ID.</value>
        public int ObjectApplicationID
        {
            get { return GetProperty(ObjectApplicationIDProperty); }
            set { SetProperty(ObjectApplicationIDProperty, value); }
        }
        
        /// <summary>
        /// Maintains metadata about <see cref="Folder">Folder</see> property.
        /// </summary>
        private static readonly PropertyInfo<string> FolderProperty = RegisterProperty<string>(c => c.Folder);
        /// <summary>
        /// Gets or sets the Folder.
        /// </summary>
        /// <value>The Folder.</value>
        public string Folder
        {
            get { return GetProperty(FolderProperty); }
            set { SetProperty(FolderProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ScriptExecutionOrder">ScriptExecutionOrder</see> property.
        /// </summary>
        private static readonly PropertyInfo<int> ScriptExecutionOrderProperty = RegisterProperty<int>(c => c.ScriptExecutionOrder);
        /// <summary>
        /// Gets or sets the Script Execution Order.
        /// </summary>
        /// <value>The Script Execution Order.</value>
        public int ScriptExecutionOrder
            
        {
            get { return GetProperty(ScriptExecutionOrderProperty); }
            set { SetProperty(ScriptExecutionOrderProperty, value); }
        }
        
        /// <summary>
        /// Maintains metadata about <see cref="IsSuccess">IsSuccess</see> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsSuccessProperty = RegisterProperty<bool>(c => c.IsSuccess);
        /// <summary>
        /// Gets or sets the Is Success.
        /// </summary>
        /// <value>The Is Success.</value>
        public bool IsSuccess
        {
            get { return GetProperty(IsSuccessProperty); }
            set { SetProperty(IsSuccessProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ErrorMessage">ErrorMessage</see> property.
        /// </summary>
        private static readonly PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);
        /// <summary>
        /// Gets or sets the Error Message.
        /// </summary>
        /// <value>The Error Message.</value>
        public string ErrorMessage
        {
            get { return GetProperty(ErrorMessageProperty); }
            set { SetProperty(ErrorMessageProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new <see cref="ReportDeploymentLogDetail"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReportDeploymentLogDetail"/>.</returns>
        private ReportDeploymentLogDetail()
        {
            // Prevent direct creation
        }

        /// <summary>
        /// Creates a <see cref="ReportDeploymentLogDetail"/> child object.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        internal ReportDeploymentLogDetail(NullableDataReader rdr)
        {
            // This constructor only marks the object as a child. It never reads from rdr, so every
            // property keeps its default value.
            MarkAsChild();
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="ReportDeploymentLogDetail"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReportDeploymentLogDetail"/>.</returns>
        public static ReportDeploymentLogDetail NewReportDeploymentLogDetail()
        {
            // NewReportDeploymentLogDetail creates the object through the data portal as a root
            // object, not through the child constructor. Saving it this way goes through the
            // standalone DataPortal_Insert below.
            return DataPortal.Create<ReportDeploymentLogDetail>();
        }

        #region Saving

        /// <summary>
        /// Saves a <see cref="ReportDeploymentLogDetail"/> object.
        /// </summary>
        /// <returns>A new <see cref="ReportDeploymentLogDetail"/> reference.</returns>
        public new ReportDeploymentLogDetail Save()
        {
            // A child object cannot be saved directly in CSLA, so base.Save throws for instances
            // built with the reader constructor.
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
                // ReportDeploymentLogID must already hold the ID of a saved ReportDeploymentLog.
                // Each detail row is tied to its deployment only through that value.
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "[report].[ReportDeploymentLogDetailInsert]"))
                {
                    command.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_ReportDeploymentLogDetailID", DbType.Int32));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ReportDeploymentLogID", ReadProperty(ReportDeploymentLogIDProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ObjectName", ReadProperty(ObjectNameProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ObjectTypeID", ReadProperty(ObjectTypeIDProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ObjectApplicationID", ReadProperty(ObjectApplicationIDProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_Folder", ReadProperty(FolderProperty)));
                    // ScriptExecutionOrder records the position of this object within the
                    // deployment, so the value should be unique per log.
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ScriptExecutionOrder", ReadProperty(ScriptExecutionOrderProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsSuccess", ReadProperty(IsSuccessProperty)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ErrorMessage", ReadProperty(ErrorMessageProperty)));

                    // No output values are read back, so ReportDeploymentLogDetailID keeps its
                    // default of 0 even after a successful insert.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.ReportDeploymentLogDetail, this);
                }
            }
        }

        #endregion

        #endregion
    }
}
