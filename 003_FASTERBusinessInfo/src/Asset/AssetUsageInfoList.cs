/*
 * Loads a read-only list of AssetUsageInfo items from one stored procedure, either filtered or
 * unfiltered. Both GetInfoList overloads go through the CSLA data portal. The two-argument form
 * sends a private Criteria object and reaches DataPortal_Fetch(Criteria), while the parameterless
 * form reaches DataPortal_Fetch(), which sends no parameters at all. Both fetches unlock the list,
 * add one item per reader row and relock it.
 */
using System;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// AssetUsageInfoList SortedList BO
    /// </summary>
    [Serializable()]
    public class AssetUsageInfoList : ReadOnlyListBase<AssetUsageInfoList, AssetUsageInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return ( true );
        }

        #endregion


        private AssetUsageInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="assetID">The Asset ID.</param>
        /// <param name="assetUsage">The Asset Usage.</param>
        /// <returns></returns>
        public static AssetUsageInfoList GetInfoList(int assetID, string assetUsage)
        {
            // Same guard as the parameterless overload; with CanGetObject returning true, the
            // exception is not raised.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetUsageInfoList"));

            return DataPortal.Fetch<AssetUsageInfoList>(new Criteria(assetID, assetUsage));
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static AssetUsageInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetUsageInfoList"));

            // With no criteria argument, the data portal routes to the parameterless
            // DataPortal_Fetch.
            return DataPortal.Fetch<AssetUsageInfoList>();
        }

        #region Data Access
        /// <summary>
        /// Serializable so the data portal can carry the asset ID and usage value to the fetch.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _assetID;
            private readonly string _assetUsage;
            public Criteria(int assetID, string assetUsage)
            {
                this._assetID = assetID;
                this._assetUsage = assetUsage;
            }
            public int AssetID
            {
                get { return this._assetID; }
            }

            public string AssetUsage
            {
                get { return this._assetUsage; }
            }
        }
        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        /// <param name="criteria">criteria value</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetUsageGet"))
                {
                    // An asset ID of 0 means no asset filter: the parameter is left off the
                    // command instead of being sent as 0. For example, GetInfoList(0, "x") sends
                    // only @p_AssetUsage.
                    if (criteria.AssetID != 0)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", criteria.AssetID));
                    }

                    // Sent on every criteria fetch whatever its value, unlike the asset ID.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetUsage", criteria.AssetUsage ));
                   
                    // The AssetUsageInfo constructor takes this reader type. One item is added per
                    // row, and an empty result leaves the list empty.
                    using ( NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetUsageInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Mirrors the criteria fetch but adds no parameters, so the procedure runs with
            // neither the asset ID nor the usage value.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetUsageGet"))
                {
                    
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetUsageInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
