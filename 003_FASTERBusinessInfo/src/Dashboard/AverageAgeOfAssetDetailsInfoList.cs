/*
 * Loads the per-asset list for one class within an organization by running
 * Dashboard.AverageAgeOfAssetClassWiseDetails. GetInfoList builds a Criteria from the
 * organization, class and status, and the CSLA DataPortal passes it to DataPortal_Fetch. That
 * method always sends the organization and class and adds the status only when it is non-empty.
 * Each returned row becomes an AverageAgeOfAssetDetailsInfo added while the list is temporarily
 * writable.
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
    public class AverageAgeOfAssetDetailsInfoList : ReadOnlyListBase<AverageAgeOfAssetDetailsInfoList, AverageAgeOfAssetDetailsInfo>
    {
        #region Factory Methods
        private AverageAgeOfAssetDetailsInfoList()
        {
            //Empty Method
        }
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// The organization comes first and the class second, the reverse of the class-wise summary
        /// list's GetInfoList. Criteria takes the same order as this method, so swapped arguments
        /// would go to the wrong procedure parameters.
        /// </summary>
        public static AverageAgeOfAssetDetailsInfoList GetInfoList(string assetOrgnization, string assetClass, string assetStatus)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AverageAgeOfAssetClassWiseDetailsInfoList"));
            }
            return DataPortal.Fetch<AverageAgeOfAssetDetailsInfoList>(new Criteria(assetOrgnization, assetClass,assetStatus));
        }
        /// <summary>
        /// The list is open for writing only during the load. If reading a row throws, the
        /// exception leaves this method before the lock and the events are restored.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.AverageAgeOfAssetClassWiseDetails"))
            {
                command.Parameters.Add(cm.CreateParameter("@p_AssetOrganization", criteria.AssetOrgnization));
                command.Parameters.Add(cm.CreateParameter("@p_AssetClass", criteria.AssetClass));
                // Example: an empty status sends only @p_AssetOrganization and @p_AssetClass,
                // while a non-empty status adds @p_AssetStatus as a third parameter.
                if (criteria.AssetStatus != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                }
                // No user ID is sent with this call, so the procedure receives only the filters
                // above.
                command.CommandTimeout = Function.DashboardKpiTimeout();
                
                using (IDataReader dr = command.ExecuteReader(true))
                {
                    NullableDataReader rdr = new NullableDataReader(dr);
                    while (rdr.Read())
                    {
                        this.Add(new AverageAgeOfAssetDetailsInfo(rdr));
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
            private readonly string _orgnization;
            private readonly string _assetClass;
            private readonly string _assetStatus;
            public Criteria(string assetOrgnization, string assetClass, string assetStatus)
            {
                _orgnization = assetOrgnization;
                _assetClass = assetClass;
                _assetStatus = assetStatus;
            }
            public string AssetOrgnization
            {
                get
                {
                    return _orgnization;
                }
            }
            public string AssetClass
            {
                get
                {
                    return _assetClass;
                }
            }
            public string AssetStatus
            {
                get
                {
                    return _assetStatus;
                }
            }

        }
        #endregion

    }
}
