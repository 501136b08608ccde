/*
 * Loads a read-only list of monthly carbon-output rows from the stored procedure
 * inventory.FuelCarbonOutputMonthwiseGet. GetInfoList packs the month, the current-year flag and
 * the vendor fuel site ID into a FuelCarbonOutputMonthWiseCriteria and hands it to
 * DataPortal.Fetch, which calls DataPortal_Fetch. That method turns each result row into a
 * FuelCarbonOutputMonthWiseInfo through its internal reader constructor. The list is unlocked only
 * while it is being filled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    [Serializable]
    public class FuelCarbonOutputMonthWiseInfoList : ReadOnlyListBase<FuelCarbonOutputMonthWiseInfoList, FuelCarbonOutputMonthWiseInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelCarbonOutputMonthWiseInfoList"/> class.
        /// </summary>
        private FuelCarbonOutputMonthWiseInfoList()
        {
            /* Require use of factory methods */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Return true is data portal can create an existing object, otherwise returns false.
        /// </summary>
        /// <returns>true if it is object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a FuelCarbonOutputMonthWiseInfoList list, based on the given criteria.
        /// </summary>
        /// <returns>A list of <see cref="FuelCarbonOutputMonthWiseInfo"/> object.</returns>
        /// <param name="month">The month.</param>
        /// <param name="showCurrentYearRecord"></param>
        /// <param name="vendorFuelSiteID"></param>
        public static FuelCarbonOutputMonthWiseInfoList GetInfoList(string month, bool showCurrentYearRecord, int vendorFuelSiteID)
        {
            // CanGetObject returns true, so this check lets every call through to the fetch.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelCarbonOutputSummaryInfoList"));
            return DataPortal.Fetch<FuelCarbonOutputMonthWiseInfoList>(new FuelCarbonOutputMonthWiseCriteria(month, showCurrentYearRecord, vendorFuelSiteID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a FuelCarbonOutputMonthWiseInfoList collection.
        /// </summary>
        /// <param name="fuelCarbonOutputMonthWiseCriteria">The criteria.</param>
        protected void DataPortal_Fetch(FuelCarbonOutputMonthWiseCriteria fuelCarbonOutputMonthWiseCriteria)
        {
            // Notifications are switched off and the read-only lock lifted so Add can run for
            // every row without raising a change event per item.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelCarbonOutputMonthwiseGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Month", fuelCarbonOutputMonthWiseCriteria.Month));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ShowCurrentYearRecord", fuelCarbonOutputMonthWiseCriteria.ShowCurrentYearRecord));
                    // A site ID of 0 leaves @p_VendorFuelSiteID off the command, so the procedure
                    // runs without a site filter value; any other ID, for example 12, is sent as
                    // given.
                    if (fuelCarbonOutputMonthWiseCriteria.VendorFuelSiteID != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", fuelCarbonOutputMonthWiseCriteria.VendorFuelSiteID));
                    }
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Rows are added in the order the procedure returns them; an empty result
                        // leaves an empty list.
                        while (dr.Read())
                        {
                            this.Add(new FuelCarbonOutputMonthWiseInfo(dr));
                        }
                    }
                }
            }
            // The lock is restored only after the reader has been drained, so callers get a list
            // they cannot change.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        public class FuelCarbonOutputMonthWiseCriteria
        {
            private readonly bool _showCurrentYearRecord;

            public bool ShowCurrentYearRecord
            {
                get { return _showCurrentYearRecord; }
            }

            private readonly string _month = string.Empty;
            public string Month
            {
                get { return _month; }
            }
            private readonly int _vendorFuelSiteID;

            public int VendorFuelSiteID
            {
                get { return _vendorFuelSiteID; }
            }

            /// <summary>
            /// The values are stored as passed, so a null month replaces the empty-string default.
            /// </summary>
            public FuelCarbonOutputMonthWiseCriteria(string month, bool showCurrentYearRecord, int vendorFuelSiteID)
            {
                _month = month;
                _showCurrentYearRecord = showCurrentYearRecord;
                _vendorFuelSiteID = vendorFuelSiteID;
            }
        }
    }
}
