using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// One labour type and its share of the total for the period, read from a single result row.
    /// </summary>
    [Serializable()]
    public class TotalProductivityInfo : ReadOnlyBase<TotalProductivityInfo>
    {
        #region Properties

        private static readonly PropertyInfo<string> LaborTypeProperty = RegisterProperty<string>(c => c.LaborType);
        public string LaborType
        {
            get { return GetProperty(LaborTypeProperty); }
        }

        /// <summary>
        /// The value is stored as returned, with no scaling or rounding, so the procedure decides
        /// whether it is a fraction or a whole percent.
        /// </summary>
        private static readonly PropertyInfo<Decimal> PercentageProperty = RegisterProperty<Decimal>(c => c.Percentage);
        public Decimal Percentage
        {
            get { return GetProperty(PercentageProperty); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so rows are only built from a reader by the owning list.
        /// </summary>
        private TotalProductivityInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Loads a <see cref="TotalProductivityInfo" /> from the data reader.
        /// </summary>
        internal TotalProductivityInfo(NullableDataReader rdr)
        {
            // The reader must already be on a row that has the LaborType and Percentage columns.
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Load some properties from <see cref="NullableDataReader" />
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(LaborTypeProperty, rdr.GetString("LaborType"));
            LoadProperty(PercentageProperty, rdr.GetDecimal("Percentage"));
        }
        #endregion
    }

    /// <summary>
    /// TotalProductivityInfoList (read only list).
    /// </summary>
    [Serializable()]
    public class TotalProductivityInfoList : ReadOnlyListBase<TotalProductivityInfoList, TotalProductivityInfo>
    {
        #region Factory Methods

        private TotalProductivityInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true, so the security check in GetInfoList never fires as written.
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="TotalProductivityInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TotalProductivityInfoList" /> collection.</returns>
        public static TotalProductivityInfoList GetInfoList(int timeFrame)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TotalProductivityInfoList"));
            // Passed as an object array so the data portal dispatches to DataPortal_Fetch(int).
            return DataPortal.Fetch<TotalProductivityInfoList>(new object[] { timeFrame });
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TotalProductivityInfoList" /> collection from the database.
        /// </summary>
        /// <param name="timeFrame">The time frame.</param>
        private void DataPortal_Fetch(int timeFrame)
        {
            // Notifications stay off and the list stays writable only for the load. Both are
            // restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.TotalProductivity"))
                {
                    // Unlike the technician list, no user ID is sent, so this total is the same
                    // for every user of the tenant.
                    cmd.Parameters.Add(manager.CreateParameter("@p_timeframe", timeFrame));
                    // Uses the shared dashboard timeout.
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // An empty result leaves the list empty without raising an error.
                            Add(new TotalProductivityInfo(dr));
                        }
                    }
                }
            }
            // Restored only on success. An exception skips these lines and the list is not handed
            // back.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
