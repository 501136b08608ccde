/*
 * Loads the PM compliance detail rows from the Dashboard.PmComplianceDetails stored procedure,
 * filtered by department and other settings. GetInfoList bundles the department, the overdue
 * values, the time frame and the threshold settings into a private Criteria and asks the CSLA data
 * portal to fetch. The data portal invokes DataPortal_Fetch with that Criteria. DataPortal_Fetch
 * always sends time frame, department and the current user's ID, and adds the other filters only
 * when set. It runs the procedure with the dashboard KPI timeout and wraps each returned row in a
 * PmComplianceDetailsInfo.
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
    /// PmComplianceDetailsInfoList (read only list).
    /// </summary>
    [Serializable()]
    public class PmComplianceDetailsInfoList : ReadOnlyListBase<PmComplianceDetailsInfoList, PmComplianceDetailsInfo>
    {
        #region Collection Business Methods

        /// <summary>
        /// Called when the object is being initialized.
        /// </summary>
        public PmComplianceDetailsInfoList()
        {
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true, so GetInfoList goes on to the data portal.
        /// </summary>
        public static bool CanGetObject()
        {

            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Department is the first argument here, whereas PmComplianceInfoList.GetInfoList takes
        /// departments last, so callers must follow this signature. If CanGetObject returns false,
        /// a SecurityException is thrown before any fetch.
        /// </summary>
        public static PmComplianceDetailsInfoList GetInfoList(string department, int overDue, int overDuePer, int timeFrame, decimal thresholdValue, bool showOnlyBelowThreshold)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmComplianceDetailsInfoList"));
            return DataPortal.Fetch<PmComplianceDetailsInfoList>(new Criteria(department, overDue, overDuePer, timeFrame, thresholdValue, showOnlyBelowThreshold));
        }

        #endregion

        /// <summary>
        /// Private, so only this class can build it. The data portal routes it to DataPortal_Fetch
        /// by its type.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _timeFrame;
            private readonly decimal _thresholdValue;
            private readonly bool _showOnlyBelowThreshold;
            private readonly int _overDue;
            private readonly int _overDuePer;
            private readonly string _department;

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
            public string Department
            {
                get { return _department; }
            }

            /// <summary>
            /// Stores each value as given without checks, so a null department stays null.
            /// </summary>
            public Criteria(string department, int overDue, int overDuePer, int timeFrame, decimal thresholdValue, bool showOnlyBelowThreshold)
            {
                _department = department;
                _overDue = overDue;
                _overDuePer = overDuePer;
                _timeFrame = timeFrame;
                _showOnlyBelowThreshold = showOnlyBelowThreshold;
                _thresholdValue = thresholdValue;

            }
        }

        /// <summary>
        /// Events and IsReadOnly are switched off so that Add is allowed while loading, then
        /// restored once all rows are in.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.PmComplianceDetails"))
            {
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                // The threshold is sent only when ShowOnlyBelowThreshold is true. With the flag
                // false, a thresholdValue of 85 is ignored and no @p_ThresholdValue is added.
                if (criteria.ShowOnlyBelowThreshold)
                    cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_ThresholdValue", criteria.ThresholdValue));
                // OverDue and OverDuePer are omitted when 0, so 0 is never sent as an explicit
                // value for either.
                if (criteria.OverDue != 0) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_OverDue", criteria.OverDue));
                if (criteria.OverDuePer != 0) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_OverDuePer", criteria.OverDuePer));
                // Department is added unconditionally, even when empty, unlike the string filters
                // in the other dashboard lists here.
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_Department", criteria.Department));
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                cmd.CommandTimeout = Function.DashboardKpiTimeout();  
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // One PmComplianceDetailsInfo is built per row; no rows gives an empty list.
                    while (dr.Read())
                    {
                        Add(new PmComplianceDetailsInfo(dr));

                    }
                }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
    }
}
