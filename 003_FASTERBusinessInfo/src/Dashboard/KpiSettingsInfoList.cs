/*
 * Loads the current user's KPI settings as a read-only list of KpiSettingsInfo. Its three public
 * entry points differ only in the filter they send to Dashboard.KpiSettingsGet. The CSLA data
 * portal picks the private DataPortal_Fetch overload that matches the criteria type: none for all
 * settings, a string for a setting filter, an int for a KPI ID. Each overload unlocks the list,
 * adds one KpiSettingsInfo per returned row, then locks it again, so an empty result yields an
 * empty list rather than an error.
 */
using System;
using Csla;
using System.Data;
using System.Security.Permissions;
using System.Security;
using FASTER.Application.Common;
using System.Net.NetworkInformation;

namespace FASTER.BusinessInfo.Dashboard
{
	[Serializable]
	public class KpiSettingsInfoList : ReadOnlyListBase<KpiSettingsInfoList, KpiSettingsInfo>
	{
		#region Business Properties

        #endregion

        #region Constructor

        private KpiSettingsInfoList()
        { /* Require use of factory method */ }

        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
			return true; 
		}

        public static KpiSettingsInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiSettingsInfoList"));

			return DataPortal.Fetch<KpiSettingsInfoList>();
		}

        public static KpiSettingsInfoList GetInfoList(string kpiSettings)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiSettingsInfoList"));

			return DataPortal.Fetch<KpiSettingsInfoList>(kpiSettings);
		}

        public static KpiSettingsInfoList GetInfoList(Int32 kpiID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiSettingsInfoList"));

            return DataPortal.Fetch<KpiSettingsInfoList>(kpiID);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // List change events are turned off and the read-only flag lifted so the base list
            // accepts Add calls during loading without notifying bound listeners once per row;
            // both are restored after the reader is exhausted.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                {
                    // Only the user filter is sent here, so the list holds every setting row the
                    // procedure returns for that user.
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new KpiSettingsInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Same load sequence as the parameterless overload, with the setting filter added before
        /// the user ID.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_KpiSetting", criteria));
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new KpiSettingsInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Same load sequence again, filtered by KPI ID instead of by setting.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_KpiID", criteria));
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new KpiSettingsInfo(dr));
                    }
                }
            }
            // Locking after the loop hands callers a list they cannot add to or remove from.
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
	}
}
