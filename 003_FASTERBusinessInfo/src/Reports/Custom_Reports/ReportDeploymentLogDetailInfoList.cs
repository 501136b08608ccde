/*
 * Loads the detail rows of a report deployment log as a read-only list.
 * GetReportDeploymentLogDetailList passes a ReportDeploymentLogDetailSearchCriteria through the
 * CSLA data portal to DataPortal_Fetch. That method sends the criteria's log ID and object type ID
 * to a stored procedure and hands the open reader to Fetch, where each row becomes a
 * ReportDeploymentLogDetailInfo.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;
using System.Data;
namespace FASTER.BusinessInfo.Reports.Custom_Reports
{
    [Serializable()]
    public class ReportDeploymentLogDetailInfoList : ReadOnlyListBase<ReportDeploymentLogDetailInfoList, ReportDeploymentLogDetailInfo>
    {
        #region "Constructor"
        private ReportDeploymentLogDetailInfoList()
        { /* Require use of factory methods */ }
        #endregion

        #region "Factory Methods"
        public static ReportDeploymentLogDetailInfoList NewReportDeploymentLogDetailList()
        {
            return DataPortal.Create<ReportDeploymentLogDetailInfoList>();
        }

        public static ReportDeploymentLogDetailInfoList GetReportDeploymentLogDetailList(ReportDeploymentLogDetailSearchCriteria criteria)
        {
            return DataPortal.Fetch<ReportDeploymentLogDetailInfoList>(criteria);
        }
        #endregion

        #region "Data Access"
        protected void DataPortal_Fetch(ReportDeploymentLogDetailSearchCriteria criteria)
        {
            // Events are suppressed and the read-only flag lifted so that Fetch can Add. Both are
            // restored only after the reader, command and connection are disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                string command = "[report].[ReportDeploymentLogDetailGet]";
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, command))
                {
                    // Both IDs are always sent, including zero values; for criteria (12, 0) the
                    // procedure receives 12 and 0.
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReportDeploymentLogID", criteria.ReportDeploymentLogID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ObjectTypeID", criteria.ObjectTypeID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        Fetch(dr);
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        protected void Fetch(NullableDataReader rdr)
        {
            // Reads every remaining row from the reader's current position; an empty result leaves
            // the list empty.
            while (rdr.Read())
            {
                this.Add(new ReportDeploymentLogDetailInfo(rdr));
            }
        }
        #endregion
    }

    [Serializable()]
    public class ReportDeploymentLogDetailSearchCriteria
    {
        #region "Member Variable"
        private readonly int _reportDeploymentLogID;
        private readonly int _objectTypeID;

        #endregion

        #region "Properties"
        public int ReportDeploymentLogID
        {
            get { return _reportDeploymentLogID; }
        }

        public int ObjectTypeID
        {
            get { return _objectTypeID; }
        }
        #endregion

        #region "Constructor"
        public ReportDeploymentLogDetailSearchCriteria(int reportDeploymentLogID, int objectTypeID)
        {
            // The zero checks do not change the outcome: a field skipped for 0 already holds its
            // default 0, so each field always ends up equal to its argument.
            if (!objectTypeID.Equals(0))
            {
                _objectTypeID = objectTypeID;
            }
            if (!reportDeploymentLogID.Equals(0))
            {
                _reportDeploymentLogID = reportDeploymentLogID;
            }            
        }
        #endregion
    }
}
