/*
 * Loads the asset-level cost-per-meter list by running Dashboard.CostPerMeterDetails. GetInfoList
 * takes six filters and packs them into a private Criteria in the same order, which the CSLA
 * DataPortal passes to DataPortal_Fetch. There the class and the current user ID are always sent.
 * The cost type, meter type, organizations, departments and status are sent only when set. Every
 * result row becomes a CostPerMeterDetailsInfo, added while the list is temporarily writable.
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
    public class CostPerMeterDetailsInfoList : ReadOnlyListBase<CostPerMeterDetailsInfoList, CostPerMeterDetailsInfo>
    {
        #region Factory Methods
        private CostPerMeterDetailsInfoList()
        {
            //Empty Method
        }
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// meterTypeID is the only numeric filter, and 0 means no meter type. The string filters,
        /// except assetClass, use the empty string the same way to mean not set.
        /// </summary>
        public static CostPerMeterDetailsInfoList GetInfoList(string costTypeSelector, string assetClass, int meterTypeID, string organizations, string departments, string assetstatus)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CostPerMeterDetailsInfoList"));
            }
            return DataPortal.Fetch<CostPerMeterDetailsInfoList>(new Criteria(costTypeSelector, assetClass, meterTypeID, organizations, departments, assetstatus));
        }
        /// <summary>
        /// Turns list-change events off and lifts the read-only lock for the load, then restores
        /// both so that callers cannot change the returned list.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.CostPerMeterDetails"))
            {
                // Example: an empty costTypeSelector, assetClass "A", meterTypeID 0 and all other
                // filters empty send only @p_Class and @p_UserID. Changing meterTypeID to 2 would
                // add @p_MeterTypeID = 2.
                if (criteria.CostTypeSelector != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_CostTypeSelector", criteria.CostTypeSelector));
                }
                // @p_Class is always added, even when assetClass is empty or null, so the
                // procedure always receives a class value.
                command.Parameters.Add(cm.CreateParameter("@p_Class", criteria.AssetClass));
                if (criteria.MeterTypeID != 0)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_MeterTypeID", criteria.MeterTypeID));
                }
                // The user ID comes from the current context when the fetch runs, not from the
                // caller's arguments.
                command.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                if (criteria.Organizations != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_Organizations", criteria.Organizations));
                }
                if (criteria.Departments != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_Departments", criteria.Departments));
                }
                if (criteria.Assetstatus != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_AssetStatus", criteria.Assetstatus));
                }
                command.CommandTimeout = Function.DashboardKpiTimeout();
                
                using (IDataReader dr = command.ExecuteReader(true))
                {
                    NullableDataReader rdr = new NullableDataReader(dr);
                    while (rdr.Read())
                    {
                        this.Add(new CostPerMeterDetailsInfo(rdr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
        #region Criteria
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// These fields are not readonly, but only the constructor assigns them, so a Criteria
            /// keeps the values it was built with.
            /// </summary>
            private string _costTypeSelector;
            private int _meterTypeID;
            private string _assetClass;
            private string _organizations;
            private string _departments;
            private string _assetstatus;
            public Criteria(string costTypeSelector, string assetClass, int meterTypeID, string organizations, string departments, string assetstatus)
            {
                _costTypeSelector = costTypeSelector;
                _meterTypeID = meterTypeID;
                _assetClass = assetClass;
                _organizations = organizations;
                _departments = departments;
                _assetstatus = assetstatus;
            }
            public int MeterTypeID
            {
                get
                {
                    return _meterTypeID;
                }
            }
            public string CostTypeSelector
            {
                get
                {
                    return _costTypeSelector;
                }
            }
            public string AssetClass
            {
                get
                {
                    return _assetClass;
                }
            }
            public string Organizations
            {
                get
                {
                    return _organizations;
                }
            }
            public string Departments
            {
                get
                {
                    return _departments;
                }
            }
            public string Assetstatus
            {
                get
                {
                    return _assetstatus;
                }
            }
        }
        #endregion

    }
}
