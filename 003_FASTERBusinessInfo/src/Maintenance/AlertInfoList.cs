/*
 * Builds read-only lists of alerts through the CSLA data portal. Three factory methods pass an
 * AlertCriteria, a bool or an int, and that criteria type selects the matching DataPortal_Fetch
 * overload. Each overload unlocks the list, runs a stored procedure, adds one AlertInfo per row
 * through its reader constructor, then locks the list again. The AlertCriteria search also records
 * whether the database reported more matches than the configured display limit.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class AlertInfoList : ReadOnlyListBase<AlertInfoList, AlertInfo>
    {
        /// <summary>
        /// Set only by the AlertCriteria fetch; the bool and int fetches leave it at its default of
        /// false.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }

        /// <summary>
        /// Private constructor for the factory method to call
        /// </summary>
        private AlertInfoList() { }

        public static AlertInfoList GetInfoList(AlertCriteria alertCriteria)
        {
            return DataPortal.Fetch<AlertInfoList>(alertCriteria);
        }
        /// <summary>
        /// A bool criteria routes to DataPortal_Fetch(bool), which filters Maint.AlertGetAll by
        /// cleared state alone.
        /// </summary>
        public static AlertInfoList GetInfoList(bool isCleared)
        {
            return DataPortal.Fetch<AlertInfoList>(isCleared);
        }
        /// <summary>
        /// An int criteria routes to DataPortal_Fetch(int), which filters Maint.AlertGetAll by
        /// asset ID.
        /// </summary>
        public static AlertInfoList GetInfoListAlert(int assetID)
        {
            return DataPortal.Fetch<AlertInfoList>(assetID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Change notifications are suppressed and the read-only lock is lifted so Add can be
            // called while loading. Both are restored once the reader is closed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertGetAll"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each AlertInfo constructor checks the AlertGet permission. The list
                        // therefore enforces it row by row, although the factory methods do not
                        // check it up front.
                        while (dr.Read())
                            Add(new AlertInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(bool isCleared)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertGetAll"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsCleared", isCleared));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new AlertInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(AlertCriteria alertCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The configured limit is sent as the row cap and later compared with the header
            // count.
            var recordCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.Alert_RecordCount.ToString());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", alertCriteria.AlertID));
                    if (!string.IsNullOrEmpty(alertCriteria.Alert))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Alert", alertCriteria.Alert));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", alertCriteria.AssetID));
                    if (!string.IsNullOrEmpty(alertCriteria.AssetNumber))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", alertCriteria.AssetNumber));
                    if (!string.IsNullOrEmpty(alertCriteria.Description))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Description", alertCriteria.Description));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatch", alertCriteria.ExactMatch));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsCleared", alertCriteria.IsCleared));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecordToDisplay", recordCount));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludePendingAlerts", alertCriteria.IncludePendingAlerts));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludePendingRepair", alertCriteria.IncludePendingRepair));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeServiceRequest", alertCriteria.IncludeServiceRequest));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeAssetHistory", alertCriteria.IncludeAssetHistory));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The first result set holds one row whose NumberOfRecord is the total
                            // match count. With a limit of 500, a total of 730 sets
                            // ExceedsMaxRecords to true, while exactly 500 leaves it false because
                            // the comparison is strict.
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > recordCount;
                            // The alert rows come in the second result set. If the header set has
                            // no row, neither the flag nor any alert is read.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    Add(new AlertInfo(dr));
                                }
                            }
                        }
                        
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
