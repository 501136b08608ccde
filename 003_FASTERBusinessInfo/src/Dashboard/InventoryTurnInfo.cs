using System;
using Csla;
using FASTER.Application.Common;
using System.Security;
using System.Data;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// InventoryTurnInfo (read only object).
    /// </summary>
    [Serializable()]
    public class InventoryTurnInfo : ReadOnlyBase<InventoryTurnInfo>
    {
        #region Properties

        /// <summary>
        /// The turnover figure exactly as the procedure computes it. Nothing is calculated on the
        /// client.
        /// </summary>
        private static readonly PropertyInfo<Decimal> InventoryTurnProperty = RegisterProperty<Decimal>(c => c.InventoryTurn);
        public Decimal InventoryTurn
        {
            get { return GetProperty(InventoryTurnProperty); }
        }
        #endregion

        #region Factory methods and Criteria

        private InventoryTurnInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Loads a <see cref="InventoryTurnInfo" /> from the data reader.
        /// </summary>
        internal InventoryTurnInfo(NullableDataReader rdr)
        {
            // The reader must be positioned on a row with an InventoryTurn column.
            Fetch(rdr);
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="InventoryTurnInfo" /> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="InventoryTurnInfo" /> object.</returns>
        public static InventoryTurnInfo GetInfo(int timeFrame, string storeroom)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryTurnInfo"));
            // Both arguments travel together in a serializable Criteria, because the data portal
            // passes a single criteria object.
            return DataPortal.Fetch<InventoryTurnInfo>(new Criteria(timeFrame, storeroom));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="InventoryTurnInfo" /> object from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.InventoryTurn"))
                {
                    // The parameter order is time frame, optional storeroom, then user, and it
                    // follows the procedure's parameters by name.
                    cmd.Parameters.Add(manager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    // A null or empty storeroom omits the parameter completely, leaving the
                    // procedure's own default to decide the scope, for example across all
                    // storerooms.
                    if (!string.IsNullOrEmpty(criteria.Storeroom))
                    {
                        cmd.Parameters.Add(manager.CreateParameter("@p_Storeroom", criteria.Storeroom));
                    }
                    // The result is scoped to the current user as well as to the tenant.
                    cmd.Parameters.Add(manager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. Any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                            // Return early so that reaching the throw means the procedure returned
                            // no row.
                            return;
                        }
                        // No row is treated as a failure, not as a zero turnover, so callers never
                        // get an empty object.
                        throw new DataPortalException(ExceptionResources.InventoryTurnInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Load some properties from <see cref="NullableDataReader" />
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(InventoryTurnProperty, rdr.GetDecimal("InventoryTurn"));
        }

        /// <summary>
        /// Criteria.
        /// </summary>
        [Serializable()]
        public class Criteria
        {
            private readonly int _timeFrame;
            public int TimeFrame { get { return _timeFrame; } }
            public string Storeroom { get { return _storeroom; } }
            /// <summary>
            /// The value set at the constructor overrides this initializer, so a null storeroom
            /// passed in stays null.
            /// </summary>
            private readonly string _storeroom = string.Empty;
            public Criteria(int timeFrame, string storeroom)
            {
                _timeFrame = timeFrame;
                _storeroom = storeroom;
            }
        }
        #endregion
    }
}
