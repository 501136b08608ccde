/*
 * Loads a read-only list of PM compliance summary rows from the Dashboard.PmCompliance stored
 * procedure. GetInfoList puts the overdue values, time frame, threshold settings and departments
 * into a Criteria and asks the CSLA data portal to fetch, which calls DataPortal_Fetch with it.
 * DataPortal_Fetch always sends the time frame and user ID and adds the other filters only when
 * they carry a value. It applies the dashboard KPI timeout and turns each returned row into a
 * PmComplianceInfo before relocking the list.
 */
namespace FASTER.BusinessInfo.Dashboard
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Security.Principal;
    using Csla;
    using Csla.Serialization;
    using FASTER.Application.Common;

    /// <summary>
    /// PmComplianceInfoList (read only list).
    /// </summary>
    [Serializable()]
    public class PmComplianceInfoList : ReadOnlyListBase<PmComplianceInfoList, PmComplianceInfo>
    {
        #region Collection Business Methods

        /// <summary>
        /// Called when the object is being initialized.
        /// </summary>
        public PmComplianceInfoList()
        {
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true, so GetInfoList proceeds to the data portal.
        /// </summary>
        public static bool CanGetObject()
        {

            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Departments is the last argument here, unlike PmComplianceDetailsInfoList.GetInfoList
        /// where the department comes first. A false CanGetObject would throw a SecurityException
        /// before the fetch.
        /// </summary>
        public static PmComplianceInfoList GetInfoList(int overDue, int overDuePer , int timeFrame, decimal thresholdValue, bool showOnlyBelowThreshold, string departments)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmComplianceInfoList"));
            return DataPortal.Fetch<PmComplianceInfoList>(new Criteria(overDue , overDuePer , timeFrame, thresholdValue, showOnlyBelowThreshold, departments));
        }

        #endregion

        /// <summary>
        /// All fields are readonly and exposed only through getters, so a Criteria cannot change
        /// after construction.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            private readonly int _timeFrame;
            private readonly decimal _thresholdValue;
            private readonly bool _showOnlyBelowThreshold;
            private readonly int _overDue;
            private readonly int _overDuePer;
            private readonly string _departments;

            public int TimeFrame
            {
                get { return _timeFrame; }
            }
            public decimal ThresholdValue
            {
                get { return _thresholdValue; }
            }
            public bool ShowOnlyBelowThreshold
            {
                get { return _showOnlyBelowThreshold; }
            }
            public int OverDue
            {
                get { return _overDue; }
            }

            public int OverDuePer
            {
                get { return _overDuePer; }
            }

            public string Departments
            {
                get { return _departments; }
            }   

            public Criteria(int overDue, int overDuePer, int timeFrame, decimal thresholdValue, bool showOnlyBelowThreshold, string departments)
            {
                _overDue = overDue;
                _overDuePer = overDuePer;
                _timeFrame = timeFrame;
                _showOnlyBelowThreshold = showOnlyBelowThreshold;
                _thresholdValue = thresholdValue;   
                _departments = departments;
            }
        }

        /// <summary>
        /// The list is unlocked and its events silenced so Add can run during loading, then both
        /// are restored after the reader is drained.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.PmCompliance"))
            {
                // OverDue and OverDuePer are sent only when nonzero. For example, overDue 30 with
                // overDuePer 0 adds @p_OverDue = 30 alone.
                if (criteria.OverDue != 0) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_OverDue", criteria.OverDue));
                if (criteria.OverDuePer != 0) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_OverDuePer", criteria.OverDuePer));
                // The time frame is always sent, including a value of 0.
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                // The threshold is passed only when ShowOnlyBelowThreshold is true; otherwise
                // thresholdValue is dropped whatever its value.
                if (criteria.ShowOnlyBelowThreshold)
                    cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_ThresholdValue", criteria.ThresholdValue));               
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                // Departments is sent under the singular name @p_Department, and only when it is
                // not exactly string.Empty. A null value does not equal string.Empty, so null is
                // still added.
                if (criteria.Departments != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_Department", criteria.Departments));
                cmd.CommandTimeout = Function.DashboardKpiTimeout();
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // One PmComplianceInfo is built per result row; an empty result yields an
                    // empty list.
                    while (dr.Read())
                    {
                        Add(new PmComplianceInfo(dr));

                    }
                }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
    }
}
