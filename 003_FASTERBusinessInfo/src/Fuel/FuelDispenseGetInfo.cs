using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// One dispensed-fuel row: the site and dispenser with the summed quantity and total cost.
    /// </summary>
    [Serializable]
    public class FuelDispenseGetInfo : ReadOnlyBase<FuelDispenseGetInfo>
    {
        #region Property

        #region FuelSite

        /// <summary>
        /// Property information for the FuelSite field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(c => c.FuelSite);

        /// <summary>
        /// Gets holds the FuelSite for the FuelDispenseGetInfo.
        /// </summary>
        /// <value>The FuelSite.</value>
        public string FuelSite
        {
            get { return GetProperty<string>(FuelSiteProperty); }
        }

        #endregion

        #region Dispenser

        /// <summary>
        /// Property information for the Dispenser field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<string> DispenserProperty = RegisterProperty<string>(c => c.Dispenser);

        /// <summary>
        /// Gets holds the Dispenser for the FuelDispenseGetInfo.
        /// </summary>
        /// <value>The Dispenser.</value>
        public string Dispenser
        {
            get { return GetProperty<string>(DispenserProperty); }
        }

        #endregion

        #region FuelSumQty

        /// <summary>
        /// Property information for the FuelSumQty field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<decimal> FuelSumQtyProperty = RegisterProperty<decimal>(c => c.FuelSumQty);

        /// <summary>
        /// Gets holds the FuelSumQty for the FuelDispenseGetInfo.
        /// </summary>
        /// <value>The FuelSumQty.</value>
        public decimal FuelSumQty
        {
            get { return GetProperty<decimal>(FuelSumQtyProperty); }
        }

        #endregion

        #region TotalFuelCost

        /// <summary>
        /// Property information for the TotalFuelCost field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<decimal> TotalFuelCostProperty = RegisterProperty<decimal>(c => c.TotalFuelCost);

        /// <summary>
        /// Gets holds the TotalFuelCost for the FuelDispenseGetInfo.
        /// </summary>
        /// <value>The TotalFuelCost.</value>
        public decimal TotalFuelCost
        {
            get { return GetProperty<decimal>(TotalFuelCostProperty); }
        }
        #endregion
        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelDispenseGetInfo"/> class.
        /// </summary>
        private FuelDispenseGetInfo()
        {
        }

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Loads a <see cref="FuelDispenseGetInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal FuelDispenseGetInfo(NullableDataReader dr)
        {
            // Used by FuelDispenseGetInfoList for each reader row; there is no factory method that
            // fetches a single row.
            Fetch(dr);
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

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FuelDispenseGetInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // FuelSite and Dispenser use GetString, not the nullable version, and are not passed
            // through RemoveSpecialCharacterFromString.
            LoadProperty(FuelSiteProperty, rdr.GetString("FuelSite"));
            LoadProperty(DispenserProperty, rdr.GetString("Dispenser"));
            // A quantity of 100 at a unit cost of 3.25 would show TotalFuelCost 325; both values
            // are summed by the procedure, not computed here.
            LoadProperty(FuelSumQtyProperty, rdr.GetDecimal("FuelSumQty"));
            LoadProperty(TotalFuelCostProperty, rdr.GetDecimal("TotalFuelCost"));
        }

        #endregion
    }
}
