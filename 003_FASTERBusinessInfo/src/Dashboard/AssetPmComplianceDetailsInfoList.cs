/*
 * Loads a read-only list of PM compliance detail rows for the dashboard by running the
 * Dashboard.AssetPmComplianceDetails stored procedure. GetInfoList packs its five arguments into a
 * private Criteria object and hands it to the CSLA DataPortal, which calls DataPortal_Fetch with
 * that object. DataPortal_Fetch opens a connection from ZennotiaConnectionManager and builds the
 * procedure's parameters from the criteria plus the current user ID. It then turns each result row
 * into an AssetPMComplianceDetailsInfo. The list is writable only while it is being filled and is
 * locked again before it is returned.
 */
using System;
using Csla;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable]
    public class AssetPmComplianceDetailsInfoList : ReadOnlyListBase<AssetPmComplianceDetailsInfoList, AssetPMComplianceDetailsInfo>
    {
        #region Factory Methods
        private AssetPmComplianceDetailsInfoList()
        {
            //Empty Method
        }
        /// <summary>
        /// GetInfoList checks this before any fetch; as written it returns true, so the
        /// SecurityException branch is not taken.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// This is the only way for callers to get a list, since the constructor is private. An
        /// overDue or overDuePer of zero means not set: the value is dropped from the procedure
        /// call, so passing 0 cannot send an actual zero.
        /// </summary>
        public static AssetPmComplianceDetailsInfoList GetInfoList(string pm, string department, int overDue, int overDuePer, int timeframe)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPMComplianceDetailsInfoList"));
            }
            return DataPortal.Fetch<AssetPmComplianceDetailsInfoList>(new Criteria(pm, department,overDue, overDuePer, timeframe));
        }
        /// <summary>
        /// The DataPortal calls this with the Criteria built in GetInfoList. List-change events are
        /// switched off and the read-only lock is lifted so rows can be added, and both are
        /// restored at the end. If the procedure or a row constructor throws, those last two lines
        /// are skipped, but the using blocks still dispose the reader, the command and the
        /// connection.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.AssetPmComplianceDetails"))
            {
                command.Parameters.Add(cm.CreateParameter("@p_Pm", criteria.Pm));
                command.Parameters.Add(cm.CreateParameter("@p_Department", criteria.Department));
                // Example: overDue 5 sends @p_OverDue = 5, while overDue 0 leaves the parameter
                // off the command entirely. @p_Pm, @p_Department and @p_TimeFrame are always sent,
                // even when they are empty or zero.
                if (criteria.OverDue != 0)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_OverDue", criteria.OverDue));
                }
                if (criteria.OverDuePer != 0)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_OverDuePer", criteria.OverDuePer));
                }
                command.Parameters.Add(cm.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                // The user ID is taken from the current context when the fetch runs, not from the
                // criteria.
                command.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                command.CommandTimeout = Function.DashboardKpiTimeout();
                
                using (IDataReader dr = command.ExecuteReader(true))
                {
                    // Rows are added in the order the procedure returns them, and each item is
                    // built from the row the reader currently points at.
                    NullableDataReader rdr = new NullableDataReader(dr);
                    while (rdr.Read())
                    {
                        this.Add(new AssetPMComplianceDetailsInfo(rdr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
            #region Criteria
            /// <summary>
            /// Holds the five fetch arguments unchanged. It is marked Serializable so the
            /// DataPortal can carry it with the fetch request.
            /// </summary>
            [Serializable]
            private class Criteria
            {
                private readonly string _pm = string.Empty;
                private readonly string _department = string.Empty;
                private readonly int _overDue = 0;
                private readonly int _overDuePer = 0;
                private readonly int _timeFrame = 0;
                public Criteria(string pm, string department, int overDue, int overDuePer, int timeFrame)
                {
                    _pm = pm;
                    _department = department;
                    _overDue = overDue;
                    _overDuePer = overDuePer;
                    _timeFrame = timeFrame;
                }
                public string Pm
                {
                    get
                    {
                        return _pm;
                    }
                }
                public string Department
                {
                    get
                    {
                        return _department;
                    }
                }
                public int OverDue
                {
                    get
                    {
                        return _overDue;
                    }
                }
                public int OverDuePer
                {
                    get
                    {
                        return _overDuePer;
                    }
                }
                public int TimeFrame
                {
                    get
                    {
                        return _timeFrame;
                    }
                }

            }
            #endregion
        
    }
}
