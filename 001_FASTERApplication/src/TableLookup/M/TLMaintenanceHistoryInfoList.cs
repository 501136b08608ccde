using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup.M
{
    /// <summary>
    /// Maintenance History collection.
    /// </summary>
    [Serializable]
    public class TLMaintenanceHistoryInfoList : ReadOnlyListBase<TLMaintenanceHistoryInfoList, TLMaintenanceHistoryInfo>
    {
        #region Constructors
        /// <summary>
        /// Create a it's self.
        /// </summary>
        TLMaintenanceHistoryInfoList()
        {//Require use of factory methods
        }
        #endregion

        #region Authorization Rules
        /// <summary>
        /// Determine whether the user can read <see cref="TLMaintenanceHistoryInfoList" /> object.
        /// </summary>
        /// <returns>A value indicating whether the user can read a <see cref="TLMaintenanceHistoryInfoList" /> object.</returns>
        public static bool CanGetObject()
        {
            // Always true; kept so the factory keeps its check.
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Retrieves a <see cref="TLMaintenanceHistoryInfoList" /> object.
        /// </summary>
        /// <returns>A <see cref="TLMaintenanceHistoryInfoList" /> object.</returns>
        public static TLMaintenanceHistoryInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLMaintenanceHistoryInfoList"));

            return DataPortal.Fetch<TLMaintenanceHistoryInfoList>();
        }

        #endregion
        #region Data Access

        private void DataPortal_Fetch()
        {
            // Notifications are muted and the list unlocked while it is filled; both are restored
            // at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters, so every maintenance history row is returned.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintenanceHistoryGet")
                    )
                {
                    using (var dr =
                        new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result leaves an empty list.
                        while (dr.Read())
                        {
                            TLMaintenanceHistoryInfo curObject = new TLMaintenanceHistoryInfo(dr);
                            Add(curObject);
                        }
                    }
                }
            }

            // Locked again before notifications resume.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
