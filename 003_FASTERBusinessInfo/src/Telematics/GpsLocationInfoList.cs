/*
 * Loads lists of GPS positions from the stored procedure asset.GpsLocationGet, choosing parameters
 * by which GetInfoList overload is called. The options are a most-recent flag alone, an asset ID
 * with that flag, or an optional asset ID with a date range. Each overload picks its
 * DataPortal_Fetch by criteria type: bool, DoubleCriteria<int, bool>, or the private Criteria.
 * Every fetch unlocks the list, adds one GpsLocationInfo per row through its internal reader
 * constructor, and then relocks. An empty result gives an empty list rather than an exception.
 */
namespace FASTER.BusinessInfo.Telematics
{
    using System;
    using Csla;
    using FASTER.Application.Common;
    using Csla.Data;

    [Serializable]
    public class GpsLocationInfoList : ReadOnlyListBase<GpsLocationInfoList, GpsLocationInfo>
    {
        #region constructor

        private GpsLocationInfoList()
        {
            /* require use of factory method */
        }

        #endregion

        #region factory methods

        /// <summary>
        /// Determines whether the user can retrieve GpsLocationInfos.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always returns true, so none of the GetInfoList overloads throw their
            // SecurityException as the code stands.
            return true;
        }

        public static GpsLocationInfoList GetInfoList(bool mostRecent)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "GpsLocationInfoList"));

            // A bare bool criteria selects DataPortal_Fetch(bool), which sends only @p_MostRecent.
            return DataPortal.Fetch<GpsLocationInfoList>(mostRecent);
        }

        public static GpsLocationInfoList GetInfoList(int assetID, bool mostRecent)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "GpsLocationInfoList"));

            // Value1 carries the asset ID and Value2 the most-recent flag, matching how
            // DataPortal_Fetch(DoubleCriteria) reads them.
            return DataPortal.Fetch<GpsLocationInfoList>(new DoubleCriteria<int, bool>(assetID, mostRecent));
        }

        public static GpsLocationInfoList GetInfoList(int? assetID, DateTime start, DateTime end)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "GpsLocationInfoList"));

            // A null assetID leaves @p_AssetID off the command entirely, so the range applies to
            // whatever the procedure returns without an asset filter.
            return DataPortal.Fetch<GpsLocationInfoList>(new Criteria(assetID, start, end));
        }
        #endregion

        #region private fetch methods

        /// <summary>
        /// Converts the dates in its constructor, so the fetch method receives UTC values ready to
        /// send.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            int? assetID;
            DateTime start;
            DateTime end;

            public DateTime End { get { return end; } }
            public DateTime Start { get { return start; } }
            public int? AssetID { get { return assetID; } }

            public Criteria(int? assetID, DateTime start, DateTime end)
            {
                this.start = Function.ToUtc(start);
                // The end is moved one day later before conversion; for example, start and end
                // both at midnight of the same day give a range reaching the next midnight, so
                // that whole day is covered.
                this.end = Function.ToUtc(end.AddDays(1));
                this.assetID = assetID;
            }
        }
        private void DataPortal_Fetch(bool mostRecent)
        {
            // Change notifications are turned off while rows are added, and IsReadOnly is lifted
            // because a read-only list rejects Add; both are restored after loading.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "asset.GpsLocationGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_MostRecent", mostRecent));

                    using (var reader = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        // Each row becomes a new GpsLocationInfo whose constructor runs its Fetch,
                        // so rows are added in reader order with no de-duplication.
                        while (reader.Read())
                        {
                            this.Add(new GpsLocationInfo(reader));
                        }
                    }
                }
            }

            // Relocks the list before notifications resume, so callers only ever see a read-only
            // list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "asset.GpsLocationGet"))
                {
                    // The asset ID and flag are sent together, so the procedure receives no date
                    // parameters on this path.
                    command.Parameters.Add(connection.CreateParameter("@p_AssetID", criteria.Value1));
                    command.Parameters.Add(connection.CreateParameter("@p_MostRecent", criteria.Value2));

                    using (var reader = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            this.Add(new GpsLocationInfo(reader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "asset.GpsLocationGet"))
                {
                    // @p_AssetID is only added when a value is present, which lets the procedure's
                    // own default apply when none is given.
                    if (criteria.AssetID.HasValue)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_AssetID", criteria.AssetID));
                    }

                    // Start and End are already UTC, and End is already shifted by a day by the
                    // Criteria constructor.
                    command.Parameters.Add(connection.CreateParameter("@p_StartDate", criteria.Start));
                    command.Parameters.Add(connection.CreateParameter("@p_EndDate", criteria.End));

                    using (var reader = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            this.Add(new GpsLocationInfo(reader));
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
