using System;
using System.ServiceModel;
using System.Linq;
using Csla;
using Common = FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Reports
{
    /// <summary>
    /// business object that contains all the rules and data for the ReportExecutionHist when updating or retrieving an
    /// ReportExecutionHist object from the database.
    /// </summary>
    [Serializable]
    public class ReportExecutionHist : BusinessBase<ReportExecutionHist>
    {

        #region Constructor

        /// <summary>
        /// Instances come only from NewReportExecutionHist through the data portal. Without a
        /// create override, the properties start at their default values.
        /// </summary>
        private ReportExecutionHist()
        { /* Prevent direct creation */ }

        #endregion

        #region Registering of Properties and Business Rules

        /// <summary>
        /// returns the ExportAndScheduleID of the ReportExecutionHist business object. 
        /// </summary>
        public int ExportAndScheduleID
        {
            // Unlike ExportAndSchedule, the ID here is publicly settable. The caller supplies it
            // to link the execution record to a definition.
            get { return GetProperty<int>(ExportAndScheduleIDProperty); }
            set { SetProperty<int>(ExportAndScheduleIDProperty, value); }
        }

        public static readonly PropertyInfo<int> ExportAndScheduleIDProperty =
            RegisterProperty<int>(c => c.ExportAndScheduleID);

        /// <summary>
        /// returns the ReportExecutionStatusID of the ReportExecutionHist business object. 
        /// </summary>
        public int ReportExecutionStatusID
        {
            get { return GetProperty<int>(ReportExecutionStatusIDProperty); }
            set { SetProperty<int>(ReportExecutionStatusIDProperty, value); }
        }

        public static readonly PropertyInfo<int> ReportExecutionStatusIDProperty =
            RegisterProperty<int>(c => c.ReportExecutionStatusID);

        /// <summary>
        /// returns the Status of the ReportExecutionHist business object. 
        /// </summary>
        public string Status
        {
            get { return GetProperty<string>(StatusProperty); }
            set { SetProperty<string>(StatusProperty, value); }
        }

        public static readonly PropertyInfo<string> StatusProperty =
            RegisterProperty<string>(c => c.Status);

        #endregion

        #region Authorisation Rules

        /// <summary>
        /// returns True if user has permissions to add ReportExecutionHist object, otherwise returns False.
        /// </summary>
        /// <returns>True if user has permissions to add ReportExecutionHist object, otherwise returns False.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// returns True if user has permissions to view ReportExecutionHist object, otherwise returns False.
        /// </summary>
        /// <returns>True if user has permissions to view ReportExecutionHist object, otherwise returns False.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// returns True if user has permissions to delete ReportExecutionHist object, otherwise returns False.
        /// </summary>
        /// <returns>True if user has permissions to delete ReportExecutionHist object, otherwise returns False.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// returns True if user has permissions to edit ReportExecutionHist object, otherwise returns False.
        /// </summary>
        /// <returns>True if user has permissions to edit ReportExecutionHist object, otherwise returns False.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// create a new ReportExecutionHist using factory method.  
        /// </summary>
        /// <returns>a new ReportExecutionHist that can be save to database table.</returns>
        public static ReportExecutionHist NewReportExecutionHist()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "ReportExecutionHist"));
            return DataPortal.Create<ReportExecutionHist>();
        }

        #endregion

        #region Save Methods

        /// <summary>
        /// Trys to save the ReportExecutionHist to the database, performs inserts, updates or deletes depending on object state.
        /// </summary>
        /// <returns>ReportExecutionHist</returns>
        public new ReportExecutionHist Save()
        {
            // The permission checks follow the same order as ExportAndSchedule.Save. Every path
            // currently returns true, so base.Save decides the outcome.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "ReportExecutionHist"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "ReportExecutionHist"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "ReportExecutionHist"));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Inserts business object to the database
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Insert is the only data access defined here. The object has no fetch, update or
            // delete, so saving an existing or deleted instance has no data portal method to run.
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.ReportExecutionHistInsert"))
                {
                    using (BypassPropertyChecks)
                    {
                        // Only the definition ID and the status ID are sent. Status is not
                        // written.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", ExportAndScheduleID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReportExecutionStatusID", ReportExecutionStatusID));
                    }

                    // Unlike ExportAndSchedule, the affected row count is not checked here, so an
                    // insert that writes nothing raises no error from this method.
                    cmd.ExecuteNonQuery();
                }
            }
        }

        #endregion
    }
}
