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
    /// Read-only list of fuel dispensed per site and dispenser, filtered by the current user, an
    /// optional site, and a fuel code.
    /// </summary>
    [Serializable]
    public class FuelDispenseGetInfoList : ReadOnlyListBase<FuelDispenseGetInfoList, FuelDispenseGetInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelDispenseGetInfoList"/> class.
        /// </summary>
        private FuelDispenseGetInfoList()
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
        /// Returns a FuelDispenseGetInfoList list, based on the given criteria.
        /// </summary>
        /// <param name="vendorFuelSiteID">The vendor fuel site ID.</param>
        /// <param name="fuelCode">The fuel code.</param>
        /// <returns>A list of <see cref="FuelDispenseGetInfo"/> object.</returns>
        public static FuelDispenseGetInfoList GetInfoList(int vendorFuelSiteID, string fuelCode)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelDispenseGetInfoList"));
            return DataPortal.Fetch<FuelDispenseGetInfoList>(new FuelCriteria(vendorFuelSiteID, fuelCode));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a FuelDispenseGetInfoList collection.
        /// </summary>
        /// <param name="fuelCriteria">The criteria.</param>
        protected void DataPortal_Fetch(FuelCriteria fuelCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelDispenseListGet"))
                {
                    // The cast throws InvalidCastException if the current identity is not a
                    // ZENNOTIAIdentity, so the null check below only covers a null identity.
                    ZENNOTIAIdentity loggedUser = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    if (loggedUser != null)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", loggedUser.UserId));
                    }
                    // Zero leaves the site parameter unset, so every site the user's filter allows
                    // is included.
                    if (fuelCriteria.VendorFuelSiteID != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", fuelCriteria.VendorFuelSiteID));
                    }
                    // The fuel code is always sent, even when null or empty; how such a value
                    // filters is decided by the procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Fuel", fuelCriteria.FuelCode));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FuelDispenseGetInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        /// <summary>
        /// Public and not Serializable; it can only be used while the data portal runs in the same
        /// process.
        /// </summary>
        public class FuelCriteria
        {
            private readonly int _vendorFuelSiteID;
            public int VendorFuelSiteID
            {
                get { return _vendorFuelSiteID; }
            }
            private readonly string _fuelCode = string.Empty;
            public string FuelCode
            {
                get { return _fuelCode; }
            }

            public FuelCriteria(int vendorFuelSiteID,string fuelCode)
            {
                _vendorFuelSiteID = vendorFuelSiteID;
                _fuelCode = fuelCode;
            }
        }
    }
}
