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
    /// Read-only list of carbon output per fuel, filtered by the logged-in user and optionally by
    /// one fuel site.
    /// </summary>
    [Serializable]
    public class FuelGallonCarbonOutputInfoList : ReadOnlyListBase<FuelGallonCarbonOutputInfoList, FuelGallonCarbonOutputInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelGallonCarbonOutputInfoList"/> class.
        /// </summary>
        private FuelGallonCarbonOutputInfoList()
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
        /// Returns a FuelGallonCarbonOutputInfoList list, based on the given criteria.
        /// </summary>
        /// <returns>A list of <see cref="FuelGallonCarbonOutputInfo"/> object.</returns>
        /// <param name="vendorFuelSiteID">The Vendor FuelSite ID.</param> 
        public static FuelGallonCarbonOutputInfoList GetInfoList(int vendorFuelSiteID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelGallonCarbonOutputInfoList"));
            return DataPortal.Fetch<FuelGallonCarbonOutputInfoList>(vendorFuelSiteID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a FuelGallonCarbonOutputInfoList collection.
        /// </summary>
        /// <param name="criteria">The vendor fuel site ID.</param>
        protected void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The schema is written Inventory here and inventory elsewhere; this matches only
                // where the database treats names case-insensitively.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelGallonCarbonOutputGet"))
                {
                    // A non-ZENNOTIAIdentity principal makes this cast throw before any query runs;
                    // only a null identity reaches the branch that skips @p_UserID.
                    ZENNOTIAIdentity loggedUser = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    if (loggedUser != null)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", loggedUser.UserId));
                    }
                    // A site ID of 0 sends no site filter, leaving the procedure to cover all
                    // sites visible to the user.
                    if (criteria != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", criteria));
                    }
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FuelGallonCarbonOutputInfo(dr));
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
