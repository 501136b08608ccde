/*
 * Represents one detail entry of a report deployment log: which object was deployed, its type and
 * folder, its position in the script run, and whether it succeeded with any error text. Instances
 * are filled from a reader row through the internal constructor, which
 * ReportDeploymentLogDetailInfoList calls once per row; the class has no fetch of its own.
 * NewReportDeploymentLogDetail returns an unfilled instance whose properties all hold their
 * defaults.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using Csla.Security;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Reports.Custom_Reports
{
    [Serializable()]
    public class ReportDeploymentLogDetailInfo : ReadOnlyBase<ReportDeploymentLogDetailInfo>
    {
        #region private fields
        /// <summary>
        /// Registered metadata for the public getters. Fetch sets values with LoadProperty, and any
        /// property it does not load keeps its type default.
        /// </summary>
        private static PropertyInfo<int> ReportDeploymentLogDetailIDProperty = RegisterProperty<int>(c => c.ReportDeploymentLogDetailID);
        private static PropertyInfo<int> ReportDeploymentLogIDProperty = RegisterProperty<int>(c => c.ReportDeploymentLogID);
        private static PropertyInfo<string> ObjectNameProperty = RegisterProperty<string>(c => c.ObjectName);
        private static PropertyInfo<int> ObjectTypeIDProperty = RegisterProperty<int>(c => c.ObjectTypeID);
        private static PropertyInfo<string> ObjectTypeProperty = RegisterProperty<string>(c => c.ObjectType);
        private static PropertyInfo<string> FolderProperty = RegisterProperty<string>(c => c.Folder);
        /// <summary>
        /// Ordinal of the object within the deployment script run, stored as loaded; this class
        /// does no sorting.
        /// </summary>
        private static PropertyInfo<int> ScriptExecutionOrderProperty = RegisterProperty<int>(c => c.ScriptExecutionOrder);
        private static PropertyInfo<bool> IsSuccessProperty = RegisterProperty<bool>(c => c.IsSuccess);
        private static PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);

        #endregion

        #region "Public Properties"

        public int ReportDeploymentLogDetailID
        {
            get
            {
                return GetProperty(ReportDeploymentLogDetailIDProperty);
            }
        }

        public int ReportDeploymentLogID
        {
            get
            {
                return GetProperty(ReportDeploymentLogIDProperty);
            }
        }

        public string ObjectName
        {
            get
            {
                return GetProperty(ObjectNameProperty);
            }
        }

        public int ObjectTypeID
        {
            get
            {
                return GetProperty(ObjectTypeIDProperty);
            }
        }

        public string ObjectType
        {
            get
            {
                return GetProperty(ObjectTypeProperty);
            }
        }

        public string Folder
        {
            get
            {
                return GetProperty(FolderProperty);
            }
        }

        public int ScriptExecutionOrder
        {
            get
            {
                return GetProperty(ScriptExecutionOrderProperty);
            }
        }

        public bool IsSuccess
        {
            get
            {
                return GetProperty(IsSuccessProperty);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return GetProperty(ErrorMessageProperty);
            }
        }
        #endregion

        #region "Constructor"
        private ReportDeploymentLogDetailInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// The caller must have advanced the reader to a row and keeps ownership of it; this
        /// constructor only reads the current row.
        /// </summary>
        internal ReportDeploymentLogDetailInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region "Factory Methods"
        /// <summary>
        /// Creates the instance directly through the private constructor, bypassing the data
        /// portal, so nothing is loaded.
        /// </summary>
        public static ReportDeploymentLogDetailInfo NewReportDeploymentLogDetail()
        {
            return new ReportDeploymentLogDetailInfo();
        }
        #endregion

        #region "Data Access"
        private void Fetch(NullableDataReader rdr)
        {
            // Columns are read by name, so the result set must supply each of them. Folder is read
            // as nullable, while ObjectName, ObjectType and ErrorMessage use the plain string
            // read.
            LoadProperty(ReportDeploymentLogDetailIDProperty, rdr.GetInt32("ReportDeploymentLogDetailID"));
            LoadProperty(ReportDeploymentLogIDProperty, rdr.GetInt32("ReportDeploymentLogID"));
            LoadProperty(ObjectNameProperty, rdr.GetString("ObjectName"));
            LoadProperty(ObjectTypeProperty, rdr.GetString("ObjectType"));
            LoadProperty(FolderProperty, rdr.GetNullableString("Folder"));
            LoadProperty(ScriptExecutionOrderProperty, rdr.GetInt32("ScriptExecutionOrder"));
            // IsSuccess and ErrorMessage come from separate columns; nothing here derives one from
            // the other.
            LoadProperty(IsSuccessProperty, rdr.GetBoolean("IsSuccess"));
            LoadProperty(ErrorMessageProperty, rdr.GetString("ErrorMessage"));
            
        }
        #endregion
    }
}
