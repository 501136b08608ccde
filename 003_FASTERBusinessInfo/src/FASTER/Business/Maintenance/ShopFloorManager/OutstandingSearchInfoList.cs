/*
 * Fetches a read-only list of outstanding repair rows that match an OutstandingSearchCriteria.
 * GetInfoList checks CanGetObject and hands the criteria to the data portal, which runs
 * DataPortal_Fetch. That method picks an exact-match or contains stored procedure and adds only
 * the filters that are set. It then reads two result sets, a total row count followed by the rows,
 * and builds one OutstandingSearchInfo per row. ExceedsMaxRecords reports whether the total went
 * over the configured cap.
 */
using System;
using System.Data;

using Csla;
using Csla.Data;
using FASTER.Application.Security;
using FASTER.Application.Common;

using System.Security.Permissions;
using System.Security;

namespace FASTER.Business.Maintenance.ShopFloorManager
{
    /// <summary>
    /// OutstandingSearchInfoList (read only list).<br/>
    /// </summary>
    [Serializable()]
    public class OutstandingSearchInfoList : ReadOnlyListBase<OutstandingSearchInfoList, OutstandingSearchInfo>
    {
        /// <summary>
        /// Set by DataPortal_Fetch to true when the count in the first result set is greater than
        /// the maximum passed to the procedure, so callers can tell that the search matched more
        /// rows than the cap.
        /// </summary>
        public bool ExceedsMaxRecords
        {
            get;
            set;
        }

        #region Factory methods
        /// <summary>
        /// Private, so instances come only through GetInfoList and the data portal.
        /// </summary>
        private OutstandingSearchInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// Determines whether the current user can get a <see cref="OutstandingSearchInfoList"/>.
        /// </summary>
        /// <returns><c>true</c> if the user can get an object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always grants access, so the SecurityException branch in GetInfoList is not reached
            // as written.
            return true;
        }

        public static OutstandingSearchInfoList GetInfoList(OutstandingSearchCriteria outstandingSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OutstandingSearchInfoList"));

            return DataPortal.Fetch<OutstandingSearchInfoList>(outstandingSearchCriteria);
        }


        private void DataPortal_Fetch(OutstandingSearchCriteria outstandingSearchCriteria)
        {
            // Events are turned off and the read-only lock is lifted so that Add works during the
            // load without notifying bound controls for each row; both settings are restored after
            // the readers close.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The cap is read from the search limit configured under the MaintenanceShopFloor key.
            // It is used both as @p_NoOfRecordsToDisplay and in the ExceedsMaxRecords comparison.
            int maxRecordCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.MaintenanceShopFloor.ToString());

            using (ZennotiaConnectionManager connectionMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connectionMgr.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(outstandingSearchCriteria.ExactMatchFlag)))
                {
                    // This cast assumes the current principal carries a ZENNOTIAIdentity and throws
                    // InvalidCastException for any other identity type.
                    ZENNOTIAIdentity zennotiaIdentity = (ZENNOTIAIdentity)ApplicationContext.User.Identity;
                    command.Parameters.Add(connectionMgr.CreateParameter("@p_UserID", zennotiaIdentity.UserId));
                    // The same search text is sent as both the asset number and the document ID,
                    // so one search box matches either field.
                    if (outstandingSearchCriteria.SearchString != string.Empty)
                    {
                        command.Parameters.Add(connectionMgr.CreateParameter("@p_AssetNumber", outstandingSearchCriteria.SearchString));
                        command.Parameters.Add(connectionMgr.CreateParameter("@p_DocumentID", outstandingSearchCriteria.SearchString));
                    }
                    // A zero value in MaintenanceShop, RepairPriority or Technician means no
                    // filter, so that parameter is left off the command.
                    if (outstandingSearchCriteria.MaintenanceShop != 0)
                    {
                        command.Parameters.Add(connectionMgr.CreateParameter("@p_MaintShopID", outstandingSearchCriteria.MaintenanceShop));
                    }
                    if (outstandingSearchCriteria.RepairPriority!=0)
                    {
                        command.Parameters.Add(connectionMgr.CreateParameter("@p_RepairPriority", outstandingSearchCriteria.RepairPriority));
                    }
                    if (!string.IsNullOrEmpty(outstandingSearchCriteria.WorkOrderStatus))
                    {
                        command.Parameters.Add(connectionMgr.CreateParameter("@p_WorkOrderStatus", outstandingSearchCriteria.WorkOrderStatus));
                    }
                    if (outstandingSearchCriteria.Technician != 0)
                    {
                        command.Parameters.Add(connectionMgr.CreateParameter("@p_TechnicianID", outstandingSearchCriteria.Technician));
                    }
                    if (outstandingSearchCriteria.RepairCreatedDate != null)
                    {
                        command.Parameters.Add(connectionMgr.CreateParameter("@p_RepairCreatedDate", outstandingSearchCriteria.RepairCreatedDate));
                    }
                    if (outstandingSearchCriteria.WorkOrderDateIn != null)
                    {
                        command.Parameters.Add(connectionMgr.CreateParameter("@p_WorkOrderDate", outstandingSearchCriteria.WorkOrderDateIn));
                    }
                    // Unlike the optional filters above, these two parameters are sent on every
                    // call.
                    command.Parameters.Add(connectionMgr.CreateParameter("@p_IncludePendingRepair", outstandingSearchCriteria.IncludePendingRepair));
                    command.Parameters.Add(connectionMgr.CreateParameter("@p_NoOfRecordsToDisplay", maxRecordCount));

                    Logger.Info(command.CommandText.ToString());

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // The first result set carries NumberOfRecord. With a cap of 500, a count
                        // of 612 sets ExceedsMaxRecords to true, while exactly 500 leaves it false
                        // because the test is strictly greater. Rows are read only if that first
                        // row exists and NextResult succeeds; otherwise the list stays empty.
                        if (dr.Read())
                        {
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > maxRecordCount;
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    // Each row is passed to the constructor, which copies its
                                    // columns through Fetch.
                                    this.Add(new OutstandingSearchInfo(dr));
                                }
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Returns the exact-match procedure when the flag is true and the contains procedure
        /// otherwise.
        /// </summary>
        private string GetStoredProcedure(bool exactMatchFlag)
        {
            if (exactMatchFlag)
            {
                return "maint.OutstandigRepairExactAllGet";
            }
            else
            {
                return "maint.OutstandigRepairContainsAllGet";
            }
        }
        #endregion
    }
}
