/*
 * Builds the read-only list behind the class-wise average asset age view by running
 * Dashboard.AverageAgeOfAssetClassWise. GetInfoList wraps the asset classes, organization and
 * status in a Criteria and passes it through the CSLA DataPortal to DataPortal_Fetch. That method
 * always sends the organization and sends the other two filters only when they are non-empty. It
 * then adds one AverageAgeOfAssetClassWiseDetailsInfo per returned row while the list is
 * temporarily writable.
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
    public class AverageAgeOfAssetClassWiseDetailsInfoList : ReadOnlyListBase<AverageAgeOfAssetClassWiseDetailsInfoList, AverageAgeOfAssetClassWiseDetailsInfo>
    {
        #region Factory Methods
        private AverageAgeOfAssetClassWiseDetailsInfoList()
        {
            //Empty Method
        }
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// The parameters come in the order classes, organization, status, and the Criteria
        /// constructor takes the same order, so keep the two aligned if either signature changes.
        /// </summary>
        public static AverageAgeOfAssetClassWiseDetailsInfoList GetInfoList(string assetClasses, string orgnization, string assetStatus)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AverageAgeOfAssetClassWiseInfoList"));
            }
            return DataPortal.Fetch<AverageAgeOfAssetClassWiseDetailsInfoList>(new Criteria(assetClasses, orgnization,assetStatus));
        }
        /// <summary>
        /// Events are suppressed and IsReadOnly is lifted so that Add can be called during the
        /// load. Both are then restored, so callers get a locked list.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.AverageAgeOfAssetClassWise"))
            {
                // An empty string leaves @p_AssetClasses off the call entirely. A null value is
                // not equal to string.Empty, so null still reaches CreateParameter.
                if (criteria.AssetClasses != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_AssetClasses", criteria.AssetClasses));
                }
                // Unlike the filters before and after it, the organization is added with no empty
                // check, so it is sent even when blank.
                command.Parameters.Add(cm.CreateParameter("@p_AssetOrganization", criteria.Orgnization));
                if (criteria.AssetStatus != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                }
                // No user ID parameter is sent to this procedure, unlike the organization-level
                // average age list.
                command.CommandTimeout = Function.DashboardKpiTimeout();
                
                using (IDataReader dr = command.ExecuteReader(true))
                {
                    NullableDataReader rdr = new NullableDataReader(dr);
                    while (rdr.Read())
                    {
                        this.Add(new AverageAgeOfAssetClassWiseDetailsInfo(rdr));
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
            private readonly string _assetClasses;
            private readonly string _orgnization;
            private readonly string _assetStatus;
            /// <summary>
            /// Stores the three filter strings as given. Nothing is trimmed or defaulted, so an
            /// empty or null input reaches DataPortal_Fetch unchanged.
            /// </summary>
            public Criteria(string assetClasses, string orgnization,string assetStatus)
            {
                
                _orgnization = orgnization;
                _assetStatus = assetStatus;
                _assetClasses = assetClasses;
            }
            public string AssetClasses
            {
                get
                {
                    return _assetClasses;
                }
            }
            public string AssetStatus
            {
                get
                {
                    return _assetStatus;
                }
            }
            public string Orgnization
            {
                get
                {
                    return _orgnization;
                }
            }

        }
        #endregion

    }
}
