using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// TechnicianProductivityInfoList (read only list).
    /// </summary>
    [Serializable]
    public class TechnicianProductivityInfoList : ReadOnlyListBase<TechnicianProductivityInfoList, TechnicianProductivityInfo>
    {
        #region Factory Methods

        /// <summary>
        /// The private constructor forces callers through GetInfoList, so every instance is filled
        /// by DataPortal_Fetch.
        /// </summary>
        private TechnicianProductivityInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="TechnicianProductivityInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TechnicianProductivityInfoList" /> collection.</returns>
        public static TechnicianProductivityInfoList GetInfoList(int timeFrame)
        {
            // CanGetObject always returns true here, so this throw cannot happen unless that check
            // changes.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianProductivityDetailsInfoList"));
            // The time frame is wrapped in an object array, and the data portal matches it to
            // DataPortal_Fetch(int) by argument type.
            return DataPortal.Fetch<TechnicianProductivityInfoList>(new object[] { timeFrame });
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TechnicianProductivityInfoList" /> collection from the database.
        /// </summary>
        /// <param name="timeFrame">The time frame.</param>
        private void DataPortal_Fetch(int timeFrame)
        {
            // List-changed events stay off while rows are added, so bound views are not notified
            // once per row.
            RaiseListChangedEvents = false;
            // A read-only list rejects Add, so it is opened for the load and closed again below.
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.TechnicianProductivity"))
                {
                    // Rows are filtered for the signed-in user, so two users with the same time
                    // frame can get different lists.
                    cmd.Parameters.Add(manager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(manager.CreateParameter("@p_TimeFrame", timeFrame));
                    // Dashboard queries share one configured timeout instead of the command
                    // default.
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Rows are kept in the order the procedure returns them. No rows gives
                            // an empty list, not an error.
                            Add(new TechnicianProductivityInfo(dr));
                        }
                    }
                }
            }
            // If the query throws, these two resets are skipped. The half-built list is then not
            // returned to the caller.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
