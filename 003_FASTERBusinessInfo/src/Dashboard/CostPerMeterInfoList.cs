/*
 * Loads a read-only list of cost-per-meter rows for the dashboard from the Dashboard.CostPerMeter
 * stored procedure. GetInfoList packs six filters into a Criteria and passes it to the CSLA data
 * portal, which calls DataPortal_Fetch with that Criteria. DataPortal_Fetch opens a multi-tenant
 * connection manager and adds only the filters that carry a value, plus the current user's ID. It
 * applies the dashboard KPI timeout, builds one CostPerMeterInfo per result row, and relocks the
 * list once the reader is exhausted.
 */
namespace FASTER.BusinessInfo.Dashboard
{
    using System;
    using System.Data;
    using System.Security.Principal;
    using System.Web.Configuration;
    using System.Web;
    using System.Net;
    using Csla;
    using Csla.Serialization;
    using FASTER.Application.Common;

    [Serializable()]
    public class CostPerMeterInfoList : ReadOnlyListBase<CostPerMeterInfoList, CostPerMeterInfo>
    {
        #region Constructors
        /// <summary>
        /// Private so callers get instances through GetInfoList; the data portal creates the object
        /// before calling DataPortal_Fetch.
        /// </summary>
        private CostPerMeterInfoList()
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
        /// If CanGetObject returns false, a SecurityException naming this list is thrown before any
        /// database work. Otherwise the data portal fetch returns the filled list.
        /// </summary>
        public static CostPerMeterInfoList GetInfoList(string costTypeSelector, int meterTypeID, string classCodes, string organizations, string departments, string assetstatus)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CostPerMeterInfoList"));
            return DataPortal.Fetch<CostPerMeterInfoList>(new Criteria(costTypeSelector, meterTypeID, classCodes, organizations, departments, assetstatus));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Carries the filter values to DataPortal_Fetch. It is serializable because the data
        /// portal may send it across a tier boundary.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            private readonly int _meterTypeID;
            private readonly string _costTypeSelector = string.Empty;
            private readonly string _classCodes = string.Empty;
            private readonly string _organizations = string.Empty;
            private readonly string _departments = string.Empty;
            private readonly string _assetstatus = string.Empty;

            public Criteria()
            { }
            public Criteria(
              string costTypeSelector,
               int meterTypeID,
              string classCodes,
               string organizations,
               string departments,
               string assetstatus)
            {
                _costTypeSelector = costTypeSelector;
                _meterTypeID = meterTypeID;
                _classCodes = classCodes;
                _organizations = organizations;
                _departments = departments;
                _assetstatus = assetstatus;
            }
            public int MeterTypeID
            {
                get { return _meterTypeID; }
            }
            public string CostTypeSelector
            {
                get { return _costTypeSelector; }
            }
            public string ClassCodes
            {
                get { return _classCodes; }
            }
            public string Organizations
            {
                get { return _organizations; }
            }
            public string Departments
            {
                get { return _departments; }
            }
            public string Assetstatus
            {
                get { return _assetstatus; }
            }
        }

        /// <summary>
        /// List-changed events and IsReadOnly are switched off before Add is called, because the
        /// read-only list rejects additions while locked. Both are restored after the rows are
        /// loaded.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.CostPerMeter"))
            {
                // Each string filter is sent only when it is not exactly string.Empty, and
                // MeterTypeID only when nonzero; otherwise the procedure receives no parameter for
                // that filter. For example, costTypeSelector "", meterTypeID 3, organizations
                // "A,B" and the rest empty yields @p_UserID, @p_MeterTypeID = 3 and
                // @p_Organizations = "A,B".
                if (criteria.CostTypeSelector != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_CostTypeSelector", criteria.CostTypeSelector));
                // The user ID is always sent, and it comes from the current user rather than from
                // Criteria.
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                if (criteria.MeterTypeID != 0) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_MeterTypeID", criteria.MeterTypeID));
                if (criteria.ClassCodes != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_ClassCodes", criteria.ClassCodes));
                if (criteria.Organizations != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_Organizations", criteria.Organizations));
                if (criteria.Departments != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_Departments", criteria.Departments));
                if (criteria.Assetstatus != string.Empty) cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_AssetStatus", criteria.Assetstatus));
                // The timeout comes from a shared dashboard setting instead of the command's
                // default.
                cmd.CommandTimeout = Function.DashboardKpiTimeout();
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // Each Read advances to the next row, and the CostPerMeterInfo constructor
                    // consumes that row. An empty result set leaves the list empty.
                    while (dr.Read())
                    {
                        Add(new CostPerMeterInfo(dr));

                    }
                }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }

        #endregion
    }
}
