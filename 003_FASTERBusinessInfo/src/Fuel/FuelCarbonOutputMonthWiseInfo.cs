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
    /// One row of monthly carbon output: a fuel description and its summed output.
    /// </summary>
    [Serializable]
    public class FuelCarbonOutputMonthWiseInfo : ReadOnlyBase<FuelCarbonOutputMonthWiseInfo>
    {
        #region Property

        #region FuelDesc

        /// <summary>
        /// Property information for the FuelDesc field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(c => c.FuelDesc);

        /// <summary>
        /// Gets holds the FuelDesc for the FuelCarbonOutputMonthWise.
        /// </summary>
        /// <value>The FuelDesc.</value>
        public string FuelDesc
        {
            get { return GetProperty<string>(FuelDescProperty); }
        }

        #endregion

        #region FuelSumCarbonOutput

        /// <summary>
        /// Property information for the FuelSumCarbonOutput field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<decimal> FuelSumCarbonOutputProperty = RegisterProperty<decimal>(c => c.FuelSumCarbonOutput);

        /// <summary>
        /// Gets holds the FuelSumCarbonOutput for the FuelCarbonOutputMonthWise.
        /// </summary>
        /// <value>The FuelSumCarbonOutput.</value>
        public decimal FuelSumCarbonOutput
        {
            get { return GetProperty<decimal>(FuelSumCarbonOutputProperty); }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelCarbonOutputMonthWiseInfo"/> class.
        /// </summary>
        private FuelCarbonOutputMonthWiseInfo()
        {
        }

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Loads a <see cref="FuelCarbonOutputMonthWiseInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal FuelCarbonOutputMonthWiseInfo(NullableDataReader dr)
        {
            // The reader must already be on a row; FuelCarbonOutputMonthWiseInfoList calls this
            // once for each row it reads.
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
            // Always true; there is no standalone fetch for a single row, so this only mirrors the
            // list classes.
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FuelCarbonOutputMonthWiseInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // The description is passed through RemoveSpecialCharacterFromString before storage,
            // so FuelDesc may differ from the raw column text.
            LoadProperty(FuelDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("FuelDesc")));
            // GetDecimal on NullableDataReader is expected to map a DBNull sum to zero, so fuels
            // with no output appear as 0 rather than failing.
            LoadProperty(FuelSumCarbonOutputProperty, rdr.GetDecimal("FuelSumCarbonOutput"));
        }

        #endregion
    }
}
