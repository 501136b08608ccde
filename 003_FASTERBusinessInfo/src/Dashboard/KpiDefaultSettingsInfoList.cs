/*
 * Loads KPI default settings into a read-only CSLA list, one KpiDefaultSettingsInfo per row
 * returned by the Dashboard.KpiDefaultSettingsGet stored procedure. The four GetInfoList overloads
 * pass different criteria to the data portal: none, an int KPI ID, a setting string, or the
 * private Criteria with both IDs. The portal calls the DataPortal_Fetch overload whose parameter
 * type matches, and that overload decides which procedure parameters are sent. Each fetch unlocks
 * the list, adds the rows, then locks it again, so callers receive a read-only list.
 */
using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// KpiDefaultSettingsList (read only list).
    /// </summary>
    [Serializable()]
    public class KpiDefaultSettingsInfoList : ReadOnlyListBase<KpiDefaultSettingsInfoList, KpiDefaultSettingsInfo>
    {
        #region Criteria
        /// <summary>
        /// This private type exists only to reach DataPortal_Fetch(Criteria). A plain int or string
        /// would be matched to the other overloads instead.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _kpiID;
            public int KpiID { get { return _kpiID; } }
            private readonly int _kpiSettingsID;
            public int KpiSettingsID { get { return _kpiSettingsID; } }
            public Criteria(int kpiID, int kpiSettingsID)
            {
                _kpiID = kpiID;
                _kpiSettingsID = kpiSettingsID;
            }
        }
        #endregion

        #region Factory methods

        /// <summary>
        /// Private so instances come only from the data portal, through the GetInfoList factories.
        /// </summary>
        private KpiDefaultSettingsInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true as written, so none of the four factories throws a SecurityException.
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="KpiDefaultSettingsInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiDefaultSettingsInfoList" /> collection.</returns>
        public static KpiDefaultSettingsInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiDefaultSettingsInfoList"));
            // No criteria argument is passed, so the portal calls the parameterless
            // DataPortal_Fetch, which adds no procedure parameters.
            return DataPortal.Fetch<KpiDefaultSettingsInfoList>();
        }
        /// <summary>
        /// Factory method. Loads a <see cref="KpiDefaultSettingsInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiDefaultSettingsInfoList" /> collection.</returns>
        public static KpiDefaultSettingsInfoList GetInfoList(int kpiID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiDefaultSettingsInfoList"));
            // The int itself is the criteria, which selects DataPortal_Fetch(int). That overload
            // sends only @p_kpiID.
            return DataPortal.Fetch<KpiDefaultSettingsInfoList>(kpiID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="KpiDefaultSettingsInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiDefaultSettingsInfoList" /> collection.</returns>
        public static KpiDefaultSettingsInfoList GetInfoList(string kpiSetting)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiDefaultSettingsInfoList"));
            // A string criteria selects DataPortal_Fetch(string), which sends the value as
            // @p_kpiSetting.
            return DataPortal.Fetch<KpiDefaultSettingsInfoList>(kpiSetting);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="KpiDefaultSettingsInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiDefaultSettingsInfoList" /> collection.</returns>
        public static KpiDefaultSettingsInfoList GetInfoList(int kpiID, int kpiSettingsID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiDefaultSettingsInfoList"));
            // Both IDs travel together in Criteria and select DataPortal_Fetch(Criteria).
            return DataPortal.Fetch<KpiDefaultSettingsInfoList>(new Criteria(kpiID, kpiSettingsID));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="KpiDefaultSettingsInfoList" /> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Notifications are paused so binding clients see no ListChanged event per added row.
            // IsReadOnly is cleared because ReadOnlyListBase rejects Add while it is true.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // This overload adds no parameters before executing, unlike the other three.
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each item copies the current row in its constructor, so every Add
                            // must follow a successful Read. An empty result leaves the list
                            // empty, with no error.
                            Add(new KpiDefaultSettingsInfo(dr));
                        }
                    }
                }
            }
            // The list is locked before change notifications resume, so listeners only ever see
            // the finished list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }
        /// <summary>
        /// Loads a <see cref="KpiDefaultSettingsInfo" /> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                {
                    // Only the KPI ID is sent; no settings ID or setting string is passed.
                    cmd.Parameters.Add(manager.CreateParameter("@p_kpiID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new KpiDefaultSettingsInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                {
                    // The setting string is sent as @p_kpiSetting, with no ID parameters.
                    cmd.Parameters.Add(manager.CreateParameter("@p_kpiSetting", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new KpiDefaultSettingsInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Loads a <see cref="KpiDefaultSettingsInfoList" /> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                {
                    // Sends both the KPI ID and the settings ID.
                    cmd.Parameters.Add(manager.CreateParameter("@p_kpiID", criteria.KpiID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_kpiSettingsID", criteria.KpiSettingsID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new KpiDefaultSettingsInfo(dr));
                        }
                    }
                }
            }
            // Same closing order as the other fetches: lock the list, then resume notifications.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
