/*
 * Loads every asset assigned to a pending repair as a read-only list of AssignedAssetsInfo.
 * GetInfoList packs its three arguments into AssignedAssetCriteria, and DataPortal.Fetch hands
 * that object to DataPortal_Fetch. There the list is unlocked, filled with one item per row of
 * Maint.AssignedAssetsGet, and locked again.
 */
using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using Csla.Data;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class AssignedAssetsInfoList : ReadOnlyListBase<AssignedAssetsInfoList, AssignedAssetsInfo>
    {
        #region Authorization Rules
        public static bool CanGetObject()
        {
            // Always returns true, so GetInfoList never throws its SecurityException as written.
            return true;
        }

        #endregion

        #region Constructors
        private AssignedAssetsInfoList()
        {
            /* require use of factory methods */
        }
        #endregion

        #region Criteria

        [Serializable()]
        private class AssignedAssetCriteria : CriteriaBase<AssignedAssetCriteria>
        {
            public static readonly PropertyInfo<int> PendingRepairIDProperty = RegisterProperty<int>(c => c.PendingRepairID);
            public static readonly PropertyInfo<DateTime?> EstimatedStartDateTimeProperty = RegisterProperty<DateTime?>(c => c.EstimatedStartDateTime);
            public static readonly PropertyInfo<bool> FromSearchPageProperty = RegisterProperty<bool>(c => c.FromSearchPage);

            public int PendingRepairID
            {
                get { return ReadProperty(PendingRepairIDProperty); }
                set { LoadProperty(PendingRepairIDProperty, value); }
            }
            public DateTime? EstimatedStartDateTime
            {
                get { return ReadProperty(EstimatedStartDateTimeProperty); }
                set { LoadProperty(EstimatedStartDateTimeProperty, value); }
            }
            public bool FromSearchPage
            {
                get { return ReadProperty(FromSearchPageProperty); }
                set { LoadProperty(FromSearchPageProperty, value); }
            }
            public AssignedAssetCriteria(int pendingRepairID, DateTime? estimatedStartDateTime, bool fromSearchPage)
            {
                PendingRepairID = pendingRepairID;
                EstimatedStartDateTime = estimatedStartDateTime;
                FromSearchPage = fromSearchPage;
            }
        }

        #endregion

        #region Factory Methods

        public static AssignedAssetsInfoList GetInfoList(int pendingRepairID, DateTime? estimatedStartDateTime, bool fromSearchPage)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssignedAssetsInfoList"));

            return DataPortal.Fetch<AssignedAssetsInfoList>(new AssignedAssetCriteria(pendingRepairID, estimatedStartDateTime, fromSearchPage));
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(AssignedAssetCriteria criteria)
        {
            // The list is unlocked so Add works during the load, and it is locked again at the
            // end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager dbManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper dbCmd = dbManager.CreateCommand(CommandType.StoredProcedure, "Maint.AssignedAssetsGet"))
                {
                    dbCmd.Parameters.Add(dbManager.CreateParameter("@p_PendingRepairID", criteria.PendingRepairID));
                    // All three values are sent every time, including a null start date, unlike
                    // AssetWorkOrderInfoList, which omits blank filters.
                    dbCmd.Parameters.Add(dbManager.CreateParameter("@p_EstimatedStartDate", criteria.EstimatedStartDateTime));
                    dbCmd.Parameters.Add(dbManager.CreateParameter("@p_FromSearchPage", criteria.FromSearchPage));

                    using (var rdr = new NullableDataReader(dbCmd.ExecuteReader(true)))
                        while (rdr.Read())
                            Add(new AssignedAssetsInfo(rdr));
                }
            }

            // Events resume before the list is locked again, which reverses the order used at the
            // start.
            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }
        #endregion
    }
}
