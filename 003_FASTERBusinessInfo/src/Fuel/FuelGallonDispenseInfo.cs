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
    /// One fuel's summed gallons and total cost, labelled with a cleaned fuel description.
    /// </summary>
    [Serializable]
    public class FuelGallonDispenseInfo : ReadOnlyBase<FuelGallonDispenseInfo>
    {
        #region Property

        #region FuelSumQty

        /// <summary>
        /// Property information for the FuelSumQty field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<decimal> FuelSumQtyProperty = RegisterProperty<decimal>(c => c.FuelSumQty);

        /// <summary>
        /// Gets holds the FuelSumQty for the FuelGallonDispenseInfo.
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
        /// Gets holds the TotalFuelCost for the FuelGallonDispenseInfo.
        /// </summary>
        /// <value>The TotalFuelCost.</value>
        public decimal TotalFuelCost
        {
            get { return GetProperty<decimal>(TotalFuelCostProperty); }
        }

        #endregion
        #region FuelDesc

        /// <summary>
        /// Property information for the FuelDesc field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(c => c.FuelDesc);

        /// <summary>
        /// Gets holds the FuelDesc for the FuelGallonDispenseInfo.
        /// </summary>
        /// <value>The FuelDesc.</value>
        public string FuelDesc
        {
            get { return GetProperty<string>(FuelDescProperty); }
        }
        #endregion
     #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelGallonDispenseInfo"/> class.
        /// </summary>
        private FuelGallonDispenseInfo()
        {
        }

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Loads a <see cref="FuelGallonDispenseInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal FuelGallonDispenseInfo(NullableDataReader dr)
        {
            // Loads from the reader's current row; the caller must have advanced the reader with
            // Read first.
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
            // Always true; no factory method here loads this row by itself.
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FuelGallonDispenseInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Quantity and cost are read as non-nullable decimals, so the procedure has to supply
            // values for both on every row.
            LoadProperty(FuelSumQtyProperty, rdr.GetDecimal("FuelSumQty"));
            LoadProperty(TotalFuelCostProperty, rdr.GetDecimal("TotalFuelCost"));
            // FuelDesc is stored only after RemoveSpecialCharacterFromString, so it can differ
            // from the raw column text.
            LoadProperty(FuelDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("FuelDesc")));
        }
        #endregion
    }
}
