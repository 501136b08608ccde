/*
 * Loads KPI individual settings into a read-only CSLA list, one KpiIndividualSettingsInfo per row
 * returned by the Dashboard.KpiIndividualSettingsGet stored procedure. The two GetInfoList
 * overloads pass either an int KPI ID or a setting string, and the data portal calls the
 * DataPortal_Fetch whose parameter type matches. Each fetch unlocks the list, adds every row, then
 * locks it again before re-enabling change notifications.
 */
using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// KpiIndividualSettingsList (read only list).
    /// </summary>
    [Serializable()]
    public class KpiIndividualSettingsInfoList : ReadOnlyListBase<KpiIndividualSettingsInfoList, KpiIndividualSettingsInfo>
    {
        #region Factory methods
        /// <summary>
        /// Private so instances come only through GetInfoList and the data portal.
        /// </summary>
        private KpiIndividualSettingsInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true as written, so neither factory throws a SecurityException.
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="KpiIndividualSettingsInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiIndividualSettingsInfoList" /> collection.</returns>
        public static KpiIndividualSettingsInfoList GetInfoList(int kpiID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiIndividualSettingsInfoList"));
            // An int criteria selects DataPortal_Fetch(int).
            return DataPortal.Fetch<KpiIndividualSettingsInfoList>(kpiID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="KpiIndividualSettingsInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiIndividualSettingsInfoList" /> collection.</returns>
        public static KpiIndividualSettingsInfoList GetInfoList(string kpiSetting)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiIndividualSettingsInfoList"));
            // A string criteria selects DataPortal_Fetch(string).
            return DataPortal.Fetch<KpiIndividualSettingsInfoList>(kpiSetting);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="KpiIndividualSettingsInfoList" /> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Notifications are paused so adding rows raises no ListChanged events. IsReadOnly is
            // cleared because the base list rejects Add while it is set.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiIndividualSettingsGet"))
                {
                    // Sent as @p_KpiID, the same parameter name KpiIndividualSettingsInfo uses in
                    // its Criteria fetch.
                    cmd.Parameters.Add(manager.CreateParameter("@p_KpiID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The item constructor reads only the current row, so each Add must
                            // follow a successful Read. No rows gives an empty list.
                            Add(new KpiIndividualSettingsInfo(dr));
                        }
                    }
                }
            }
            // The list is locked first and notifications resumed second, so listeners only observe
            // the finished read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }
        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiIndividualSettingsGet"))
                {
                    // The string goes to @p_KpiSetting, with no ID parameter.
                    cmd.Parameters.Add(manager.CreateParameter("@p_KpiSetting", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new KpiIndividualSettingsInfo(dr));
                        }
                    }
                }
            }
            // Same closing order as the int overload: lock, then resume notifications.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
