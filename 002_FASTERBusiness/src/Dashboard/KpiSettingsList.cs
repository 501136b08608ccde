using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Dashboard
{
    /// <summary>
    /// Editable list of KpiSettings for one KPI. All three fetches call the same stored procedure,
    /// Dashboard.KpiSettingsGet, and differ only in which parameters they send.
    /// </summary>
    [Serializable()]
    public class KpiSettingsList : BusinessListBase<KpiSettingsList, KpiSettings>
    {
        #region Factory Methods
        #region Constructors
        /// <summary>
        /// Creates a new instance of the KpiSettingsList class
        /// </summary>
        private KpiSettingsList()
        { /* require use of factory methods */ }
        #endregion

        /// <summary>
        /// Creates a new instance of the KpiSettingsList class
        /// </summary>
        /// <returns>A reference to the created KpiSettingsList</returns>
        public static KpiSettingsList NewKpiSettingsList()
        {
            // DataPortal_Create is marked RunLocal, so this builds an empty list on the client
            // without going to the database.
            return DataPortal.Create<KpiSettingsList>();
        }

        /// <summary>
        /// Returns list of KpiSettingsList List objects given a KpiID.
        /// </summary>
        /// <param name="kpiID"> Given KpiID to retirv all KPI settings.</param>
        /// <returns>A reference to the fetched KPI setting List.</returns>
        public static KpiSettingsList GetAll(int kpiID)
        {
            // A bare int goes to the fetch that sends only @p_KpiID, with no user. Get(int) wraps
            // the same id in Criteria so that it also sends the current user.
            return DataPortal.Fetch<KpiSettingsList>(kpiID);
        }

        /// <summary>
        /// Returns an List of KpiSettingsList objects given a KpiID.
        /// </summary>
        /// <param name="kpiID">The KpiID of the settings to be retrieved.</param>
        /// <returns>An IList of KpiSettingsList objects </returns>
        public static KpiSettingsList Get(int kpiID)
        {
            // The Criteria wrapper is what sends this call to the fetch that adds @p_UserID.
            // Passing the int directly would return rows that are not filtered by user.
            return DataPortal.Fetch<KpiSettingsList>(new Criteria(kpiID));
        }

        /// <summary>
        /// Returns an List of KpiSettings objects given a KPI setting.
        /// </summary>
        /// <param name="kpiSettings">The KpiSettings value of object to be retrieved.</param>
        /// <returns>An IList of KpiSettings objects </returns>
        public static KpiSettingsList Get(string kpiSettings)
        {
            // A string goes to the overload that sends @p_KpiSetting together with the current
            // user ID.
            return DataPortal.Fetch<KpiSettingsList>(kpiSettings);
        }
        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        /// <summary>
        /// The list's save runs in one TransactionScope, so if one child fails, the updates already
        /// made for the other children are rolled back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The connection manager is opened around Child_Update so the child saves run inside
            // this using block and the transaction above.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Child_Update();
            }
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Change events stay off while rows are added, so a bound UI gets no event for each
            // row. They must be turned back on after the loop.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // This path uses the one-argument KpiSettings constructor. The
                            // user-filtered fetches below pass true as a second argument.
                            Add(new KpiSettings(rdr));
                        }
                    }
                }
            }
            // This line is not reached if the reader throws, so the list then keeps change events
            // turned off.
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_KpiSetting", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new KpiSettings(rdr, true));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Criteria version of the KPI fetch. It adds the current user ID, so the procedure gets
        /// both the KPI and the user.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", criteria.KpiID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new KpiSettings(rdr, true));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Serializable so it can travel through the data portal. Its type is what selects the
        /// user-filtered fetch overload over the plain int one.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _kpiID;
            public int KpiID
            {
                get { return _kpiID; }
            }

            public Criteria(int kpiID)
            {
                _kpiID = kpiID;
            }
        }

        #endregion
    }
}
