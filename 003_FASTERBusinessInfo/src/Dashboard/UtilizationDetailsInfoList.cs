/*
 * Loads utilization detail rows from the Dashboard.UtilizationDetails stored procedure.
 * GetInfoList wraps the class ID, organization, department, time frame, asset status and meter
 * type filters in a private Criteria and passes it to the CSLA data portal, which calls
 * DataPortal_Fetch. DataPortal_Fetch always sends class ID, time frame and the current user's ID,
 * and adds the other filters only when set. It uses the dashboard KPI timeout and creates one
 * UtilizationDetailsInfo per returned row.
 */
namespace FASTER.BusinessInfo.Dashboard
{
    using System;
    using System.Data;
    using Csla;
    using Csla.Serialization;
    using FASTER.Application.Common;

    [Serializable()]
    public class UtilizationDetailsInfoList : ReadOnlyListBase<UtilizationDetailsInfoList, UtilizationDetailsInfo>
    {
        #region Constructors
        /// <summary>
        /// Private so instances come only through GetInfoList and the data portal.
        /// </summary>
        private UtilizationDetailsInfoList()
        {

        }
        #endregion Constructors

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods
        public static UtilizationDetailsInfoList GetInfoList(string classID, string orgnizations, string departments, int timeFrame, string assetStatus, int meterTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "UtilizationDetailsInfoList"));
            return DataPortal.Fetch<UtilizationDetailsInfoList>(new Criteria(classID, orgnizations, departments, timeFrame, assetStatus, meterTypeID));
        }
        #endregion
        /// <summary>
        /// Private and immutable; the data portal routes it to DataPortal_Fetch by its type.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly string _classID;
            private readonly string _orgnizations;
            private readonly string _departments;
            private readonly int _timeframe;
            private readonly string _assetStatus;
            private readonly int _meterTypeID;
            public Criteria(string classID, string orgnizations, string departments, int timeFrame, string assetStatus, int meterTypeID)
            {
                _classID = classID;
                _orgnizations = orgnizations;
                _departments = departments;
                _timeframe = timeFrame;
                _assetStatus = assetStatus;
                _meterTypeID = meterTypeID;
            }

            public string ClassID
            {
                get { return _classID; }
            }
            public string Orgnizations
            {
                get { return _orgnizations; }
            }
            public string Departments
            {
                get { return _departments; }
            }

            public int TimeFrame
            {
                get { return _timeframe; }
            }
            public string AssetStatus
            {
                get { return _assetStatus; }
            }

            public int MeterTypeID
            {
                get { return _meterTypeID; }
            }
        }

        #region Data Access

        /// <summary>
        /// The list is unlocked and its change events are silenced so Add can run, then both are
        /// restored after loading.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.UtilizationDetails"))
            {
                // @p_ClassID is added unconditionally, unlike the other string filters, which are
                // skipped when empty.
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_ClassID", criteria.ClassID));
                // Organizations, departments and asset status are sent only when not exactly
                // string.Empty, and MeterTypeID only when nonzero. For example, classID "C1",
                // orgnizations "", departments "D1", timeFrame 12, assetStatus "" and meterTypeID
                // 0 send @p_ClassID, @p_Departments, @p_TimeFrame and @p_UserID.
                if (criteria.Orgnizations != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_Orgnizations", criteria.Orgnizations));
                if (criteria.Departments != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_Departments", criteria.Departments));
                // Time frame and user ID are always sent, even when the time frame is 0.
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                if (criteria.AssetStatus != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                if (criteria.MeterTypeID != 0) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_MeterTypeID", criteria.MeterTypeID));
                // The timeout is taken from the shared dashboard KPI setting.
                cmd.CommandTimeout = Function.DashboardKpiTimeout();
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // Each row becomes one UtilizationDetailsInfo, and no rows leaves the list
                    // empty.
                    while (dr.Read())
                    {
                        Add(new UtilizationDetailsInfo(dr));
                    }
                }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
        #endregion
    }
}
