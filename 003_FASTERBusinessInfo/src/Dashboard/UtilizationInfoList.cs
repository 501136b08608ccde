/*
 * Loads utilization summary rows from the Dashboard.Utilization stored procedure. GetInfoList
 * wraps the classes, organizations, departments, time frame, asset status and meter type filters
 * in a Criteria and hands it to the CSLA data portal, which calls DataPortal_Fetch.
 * DataPortal_Fetch always sends the time frame and user ID and adds the other filters only when
 * they carry a value. It applies the dashboard KPI timeout and builds one UtilizationInfo per
 * returned row.
 */
namespace FASTER.BusinessInfo.Dashboard
{
    using System;
    using System.Data;
    using Csla;
    using Csla.Serialization;
    using FASTER.Application.Common;

    [Serializable()]
    public class UtilizationInfoList : ReadOnlyListBase<UtilizationInfoList, UtilizationInfo>
    {
        #region Constructors
        /// <summary>
        /// Private so that instances are produced only through GetInfoList and the data portal.
        /// </summary>
        private UtilizationInfoList()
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
        /// <summary>
        /// Arguments keep their order into Criteria. A false CanGetObject would throw a
        /// SecurityException before the fetch.
        /// </summary>
        public static UtilizationInfoList GetInfoList(string classes, string orgnizations, string departments, int timeFrame, string assetStatus, int meterTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "UtilizationInfoList"));
            return DataPortal.Fetch<UtilizationInfoList>(new Criteria(classes, orgnizations, departments, timeFrame, assetStatus, meterTypeID));
        }
        #endregion

        #region Data Access       

        /// <summary>
        /// All fields are readonly and exposed through getters, so the filters are fixed once
        /// constructed.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            private readonly string _classes;
            private readonly string _orgnizations;
            private readonly string _departments;
            private readonly int _timeframe;
            private readonly string _assetStatus;
            private readonly int _meterTypeID;
            public Criteria(string classes, string orgnizations, string departments, int timeFrame, string assetStatus,  int meterTypeID)
            {
                _classes = classes;
                _orgnizations = orgnizations;
                _departments = departments;
                _timeframe = timeFrame;
                _assetStatus = assetStatus;
                _meterTypeID = meterTypeID;
            }

            public string Classes 
            {
                get { return _classes; }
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

        /// <summary>
        /// The list is unlocked and its events silenced for the Add calls, then relocked after the
        /// reader is drained.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.Utilization"))
            {
                // Classes is sent under the name @p_ClassCodes and only when not exactly
                // string.Empty; a null value still gets added because it does not equal
                // string.Empty.
                if (criteria.Classes != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_ClassCodes", criteria.Classes));
                // Organizations and departments are each skipped when empty. For example,
                // orgnizations "O1" with departments "" adds only @p_Orgnizations = "O1".
                if (criteria.Orgnizations != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_Orgnizations", criteria.Orgnizations));
                if (criteria.Departments != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_Departments", criteria.Departments));
                // Time frame and user ID are always sent, even when the time frame is 0.
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                // Asset status is skipped when empty, and MeterTypeID when it is 0.
                if (criteria.AssetStatus != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                if (criteria.MeterTypeID != 0) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_MeterTypeID", criteria.MeterTypeID));
                cmd.CommandTimeout = Function.DashboardKpiTimeout();
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // Each row becomes one UtilizationInfo; an empty result set leaves the list
                    // empty.
                    while (dr.Read())
                    {
                        Add(new UtilizationInfo(dr));
                    }
                }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
        #endregion
    }
}
