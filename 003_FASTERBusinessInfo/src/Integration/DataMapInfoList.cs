/*
 * Fills a read-only list of DataMapInfo items for one integration from the integration.DataMapGet
 * stored procedure. One factory passes only the integration ID. The other wraps it with status,
 * reference record and column value filters in a DataMapCriteria object, and the data portal sends
 * that object to the second DataPortal_Fetch. Both fetches unlock the list, add one item per
 * reader row through the item's internal constructor, then lock the list again.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Integration
{
    [Serializable]
    public class DataMapInfoList : ReadOnlyListBase<DataMapInfoList, DataMapInfo>
    {
        private DataMapInfoList()
        {
        }

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets the data Map Info list.
        /// </summary>
        public static DataMapInfoList GetInfoList(int integrationID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DataMapInfoList"));
            }

            return DataPortal.Fetch<DataMapInfoList>(integrationID);
        }

        /// <summary>
        /// status must not be null, because the fetch calls ToUpper on it. The empty-string
        /// defaults for referenceRecord and columnValue mean that those filters are left out of the
        /// call.
        /// </summary>
        public static DataMapInfoList GetInfoList(int integrationID, string status, string referenceRecord = "", string columnValue = "")
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DataMapInfoList"));
            }

            return DataPortal.Fetch<DataMapInfoList>(new DataMapCriteria { IntegrationID = integrationID, Status = status, ReferenceRecord = referenceRecord, ColumnValue= columnValue });
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a collection of DataMapInfo objects.
        /// </summary>
        private void DataPortal_Fetch(int integrationID)
        {
            // Events are suppressed and the list is unlocked only for the load, because Add is
            // refused on a read-only list. The flags are restored once the reader is closed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.DataMapGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_IntegrationID", integrationID));
                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            this.Add(new DataMapInfo(reader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(DataMapCriteria dataMapCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.DataMapGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_IntegrationID", dataMapCriteria.IntegrationID));
                    // The comparison ignores case, so "all" or "All" become "ALL" and skip the
                    // status filter. Any other status text is passed as @p_Status.
                    if (dataMapCriteria.Status.ToUpper().Equals("ALL") == false)

                        cmd.Parameters.Add(manager.CreateParameter("@p_Status", dataMapCriteria.Status));

                    // Null, empty or whitespace-only values, including the "" defaults from
                    // GetInfoList, are left off the command rather than being sent as empty
                    // strings.
                    if (string.IsNullOrWhiteSpace(dataMapCriteria.ReferenceRecord) == false)

                        cmd.Parameters.Add(manager.CreateParameter("@p_ReferenceRecord", dataMapCriteria.ReferenceRecord));

                    if (string.IsNullOrWhiteSpace(dataMapCriteria.ColumnValue) == false)

                        cmd.Parameters.Add(manager.CreateParameter("@p_ColumnValue", dataMapCriteria.ColumnValue));

                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            this.Add(new DataMapInfo(reader));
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
