/*
 * Loads dashboard availability percentages grouped by a chosen component, and separately counts
 * assets with downtime enabled. GetInfoList builds a Criteria from eight filter values and passes
 * it through the CSLA data portal to DataPortal_Fetch. That method maps the filters that are set
 * onto parameters of one stored procedure and adds one AssetAvailabilityInfo per result row.
 * AssetsWithEnableDowntime instead runs a private command object through the data portal and
 * copies its two output counts into the caller's ref arguments. The two paths share no state, and
 * each opens its own connection.
 */
using System;
using Csla;
using System.Collections.Generic;
using System.Data;
using FASTER.Application.Common;
using Csla.Security;
using FASTER.Application.Security;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// This object contains the AssetAvailabilityInfo List of multiple asset, based on Group by parameters e.g Class,Organization etc
    /// </summary>
    [Serializable()]
    public class AssetAvailabilityInfoList : ReadOnlyListBase<AssetAvailabilityInfoList, AssetAvailabilityInfo>
    {


        #region Data Access
        #region Constructor
        public AssetAvailabilityInfoList()
        {
        }
        #endregion

        #region Filter Critrea
        /// <summary>
        /// Public, so code outside this class can name the type. Its readonly fields are fixed by
        /// the constructor and travel with the object when the data portal serializes it.
        /// </summary>
        [Serializable()]
        public class Criteria
        {
            private readonly int  _timeFrame;
            private readonly int _groupByComponent = 1;
            private readonly string _organizations = string.Empty;
            private readonly string _assetStatus = string.Empty;
            private readonly decimal _thresholdValue;
            private readonly bool _showOnlyBelowThreshold;
            private readonly string _classCodes;
            private readonly string _departments;         
            public int TimeFrame { get { return _timeFrame; } }
            public decimal ThresholdValue { get { return _thresholdValue; } }
            public bool ShowOnlyBelowThreshold { get { return _showOnlyBelowThreshold; } }
            public int GroupByComponent { get { return _groupByComponent; } }
            public string Organizations { get { return _organizations; } }
            public string AssetStatus { get { return _assetStatus; } }
            public string ClassCodes { get { return _classCodes; } }
            public string Departments { get { return _departments; } }
            /// <summary>
            /// Arguments are stored as given, with no validation. Empty strings and a false
            /// ShowOnlyBelowThreshold are what make DataPortal_Fetch leave the matching filters
            /// off.
            /// </summary>
            public Criteria(int timeFrame, decimal thresholdValue, bool showOnlyBelowThreshold, int groupByComponent,
                            string organizations, string assetStatus,string classCodes, string departments)
            {
                _timeFrame = timeFrame;
                _showOnlyBelowThreshold = showOnlyBelowThreshold;
                _thresholdValue = thresholdValue;
                _groupByComponent = groupByComponent;
                _organizations = organizations;
                _assetStatus = assetStatus;
                _classCodes = classCodes;
                _departments = departments;
            }
        }
        #endregion



        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Data Access


        #region Business Methods

        /// <summary>
        /// Gets the AssetAvailabilityInfoList .
        /// </summary>
        public static AssetAvailabilityInfoList GetInfoList(int timeFrame, decimal thresholdValue, bool showOnlyBelowThreshold, int groupByComponent,
                                                                string organizations, string assetStatus, string classCodes,string departments)
        {
            // Throws only when CanGetObject returns false, and as written it returns true.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetAvailabilityInfoList"));

            return DataPortal.Fetch<AssetAvailabilityInfoList>(new Criteria(timeFrame, thresholdValue, showOnlyBelowThreshold, groupByComponent, organizations, assetStatus, classCodes, departments));
        }


        private void DataPortal_Fetch(Criteria criteria)
        {
            // IsReadOnly must be false while Add runs. ListChanged events are paused so filling
            // the list does not raise one event per row. Both flags flip back once the reader is
            // exhausted.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, "Dashboard.AssetAvailability"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    // The threshold is sent only when the flag is set. GetInfoList(t, 85.5m,
                    // false, ...) ignores 85.5 entirely, while passing true sends
                    // @p_ThresholdValue = 85.5.
                    if (criteria.ShowOnlyBelowThreshold)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_ThresholdValue", criteria.ThresholdValue));
                    }
                    // A zero group selector omits @p_GroupByComponent; any other value, including
                    // a negative one, is passed through unchanged.
                    if (criteria.GroupByComponent != 0)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_GroupByComponent", criteria.GroupByComponent));
                    }
                    if (criteria.Organizations != string.Empty)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_Organizations", criteria.Organizations));
                    }
                    if (criteria.AssetStatus != string.Empty)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                    }

                    // The current user's ID is added on every call, whatever filters are set.
                    command.Parameters.Add(connection.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // Class codes and departments follow the same rule as organizations and
                    // status. An exactly empty string drops the parameter, while null does not
                    // equal string.Empty and is still added.
                    if (criteria.ClassCodes != string.Empty)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_Class", criteria.ClassCodes));
                    }
                    if (criteria.Departments != string.Empty)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_Department", criteria.Departments));
                    }

                    // Set the Database Command TimeOut
                    command.CommandTimeout = Function.DashboardKpiTimeout();

                    // Rows are appended in the order the procedure returns them, and an empty
                    // result yields an empty, read-only list.
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new AssetAvailabilityInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


            /// <summary>
            /// get total count of assets and assets with Downtime status enabled
            /// </summary>
            /// <returns>totalCount,assetsWithEnableDowntimeCount.</returns>
        public static void AssetsWithEnableDowntime(ref int totalCount, ref int assetsWithEnableDowntimeCount, string organizations,string assetStatus)
        {
            // The data portal may run the command elsewhere and send back a deserialized copy. For
            // that reason the counts are read from the instance Execute returns, not from the one
            // passed in. Whatever the caller passed in totalCount and
            // assetsWithEnableDowntimeCount is overwritten without being read.
            AssetsWithEnableDowntimeCommand result =
                DataPortal.Execute<AssetsWithEnableDowntimeCommand>(new AssetsWithEnableDowntimeCommand(organizations, assetStatus));
            totalCount = result.TotalCount;
            assetsWithEnableDowntimeCount = result.AssetsWithEnableDowntimeCount;
        }

        /// <summary>
        /// Carries the two filters in and the two counts out. It is serializable so the counts set
        /// in DataPortal_Execute come back to the caller inside the returned object.
        /// </summary>
        [Serializable()]
        private class AssetsWithEnableDowntimeCommand : CommandBase<AssetsWithEnableDowntimeCommand>
        {
            private int _totalCount;
            public int TotalCount
            {
                get { return _totalCount; }
            }

            private readonly string _organizations;
            private readonly string _assetStatus;
            private int _assetsWithEnableDowntimeCount;
            public int AssetsWithEnableDowntimeCount
            {
                get { return _assetsWithEnableDowntimeCount; }
            }

            public AssetsWithEnableDowntimeCommand(string organizations, string assetStatus)
            {
                _organizations = organizations;
                _assetStatus = assetStatus;
            }

            /// <summary>
            /// Adds the optional filters under the same empty-string rule as the list fetch and
            /// always adds the user ID. It then registers two Int32 output parameters that the
            /// procedure fills.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, "Dashboard.AssetsWithDowntimeEnable"))
                    {
                        if (_organizations != string.Empty)
                        {
                            command.Parameters.Add(connection.CreateParameter("@p_Organizations", _organizations));
                        }
                        if (_assetStatus != string.Empty)
                        {
                            command.Parameters.Add(connection.CreateParameter("@p_AssetStatus", _assetStatus));
                        }
                        command.Parameters.Add(connection.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                        command.Parameters.Add(connection.CreateOutParameter("@p_AssetWithDowntimeEnable", DbType.Int32));
                        command.Parameters.Add(connection.CreateOutParameter("@p_TotalAssetCount", DbType.Int32));
                        // The outputs are read only after ExecuteNonQuery completes and before the
                        // command is disposed at the end of its using block.
                        command.ExecuteNonQuery(true);
                        // Convert.ToInt32 unboxes the numeric output. It throws
                        // InvalidCastException if the procedure leaves an output as DBNull.
                        _assetsWithEnableDowntimeCount = Convert.ToInt32(command.Parameters["@p_AssetWithDowntimeEnable"].Value);
                        _totalCount = Convert.ToInt32(command.Parameters["@p_TotalAssetCount"].Value);
                    }
                }
            }
        }
        #endregion
    }
}
