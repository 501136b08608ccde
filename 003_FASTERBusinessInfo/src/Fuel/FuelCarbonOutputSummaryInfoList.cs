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
    /// <summary>
    /// Read-only list of monthly carbon summaries, for one fuel site or for all of them.
    /// </summary>
    [Serializable]
    public class FuelCarbonOutputSummaryInfoList : ReadOnlyListBase<FuelCarbonOutputSummaryInfoList, FuelCarbonOutputSummaryInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelCarbonOutputSummaryInfoList"/> class.
        /// </summary>
        private FuelCarbonOutputSummaryInfoList()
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
        /// Returns a FuelCarbonOutputSummaryInfoList list, based on the given criteria.
        /// </summary>
        /// <returns>A list of <see cref="FuelCarbonOutputSummaryInfo"/> object.</returns>
        public static FuelCarbonOutputSummaryInfoList GetInfoList(int vendorFuelSiteID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelCarbonOutputSummaryInfoList"));
            // An int criterion routes to DataPortal_Fetch(int); a vendorFuelSiteID of 0 means no
            // site filter.
            return DataPortal.Fetch<FuelCarbonOutputSummaryInfoList>(vendorFuelSiteID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a FuelCarbonOutputSummaryInfoList collection.
        /// </summary>
        /// <param name="criteria">The vendor fuel site ID.</param>
        protected void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelCarbonOutputSummaryGet"))
                {
                    // Zero leaves @p_VendorFuelSiteID unset, so the procedure returns totals
                    // across all sites instead of filtering on site 0.
                    if (criteria != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", criteria));
                    }
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FuelCarbonOutputSummaryInfo(dr));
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
