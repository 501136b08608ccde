/*
 * Loads the organization-level average asset age list by running Dashboard.AverageAgeOfAsset for
 * the current user. GetInfoList packs the classes, organizations and status into a Criteria, and
 * the CSLA DataPortal hands it to DataPortal_Fetch. There each of the three filters is sent only
 * when it is non-empty, while @p_UserID is always sent. Each returned row becomes an
 * AverageAgeOfAssetInfo added while the list is temporarily writable.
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
    public class AverageAgeOfAssetInfoList : ReadOnlyListBase<AverageAgeOfAssetInfoList, AverageAgeOfAssetInfo>
    {
        #region Factory Methods
        private AverageAgeOfAssetInfoList()
        {
            //Empty Method
        }
        public static bool CanGetObject()
        {
            return true;
        }
        public static AverageAgeOfAssetInfoList GetInfoList(string assetClasses, string orgnizations, string assetStatus)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AverageAgeOfAssettInfoList"));
            }
            return DataPortal.Fetch<AverageAgeOfAssetInfoList>(new Criteria(assetClasses, orgnizations, assetStatus));
        }
        private void DataPortal_Fetch(Criteria criteria)
        {

            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.AverageAgeOfAsset"))
            {

                // Example: empty classes, a set organizations value and an empty status send only
                // @p_AssetOrganizations and @p_UserID. With all three filters empty, the procedure
                // receives the user ID alone.
                if (criteria.AssetClasses != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_AssetClasses", criteria.AssetClasses));
                }
                if (criteria.Orgnizations != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_AssetOrganizations", criteria.Orgnizations));
                }
                if (criteria.AssetStatus != string.Empty)
                {
                    command.Parameters.Add(cm.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                }
                command.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                command.CommandTimeout = Function.DashboardKpiTimeout();

                using (IDataReader dr = command.ExecuteReader(true))
                {
                    NullableDataReader rdr = new NullableDataReader(dr);
                    while (rdr.Read())
                    {
                        this.Add(new AverageAgeOfAssetInfo(rdr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        #endregion
        #region Criteria
        /// <summary>
        /// This Criteria is public and has a parameterless constructor, unlike the nested criteria
        /// of the other lists here.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            private readonly string _assetClasses = string.Empty;
            private readonly string _orgnizations = string.Empty;
            private readonly string _assetStatus = string.Empty;
            /// <summary>
            /// A Criteria built with this constructor keeps all three fields at string.Empty, so
            /// DataPortal_Fetch would omit every filter and send only the user ID.
            /// </summary>
            public Criteria()
            { /* require use of factory methods */ }
            /// <summary>
            /// Assigns the three strings as passed, replacing the string.Empty initial values. A
            /// null argument stays null and would pass the empty checks in DataPortal_Fetch, so it
            /// would still be added as a parameter.
            /// </summary>
            public Criteria(string assetClasses, string orgnizations, string assetStatus)
            {

                _orgnizations = orgnizations;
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
            public string Orgnizations
            {
                get
                {
                    return _orgnizations;
                }
            }

        }
        #endregion

    }
}
