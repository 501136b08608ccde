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
    /// One fuel's carbon output total and its share of the overall output, labelled with the fuel
    /// description.
    /// </summary>
    [Serializable]
    public class FuelGallonCarbonOutputInfo : ReadOnlyBase<FuelGallonCarbonOutputInfo>
    {
        #region Property

        #region FuelSumCarbonOutput

        /// <summary>
        /// Property information for the FuelSumCarbonOutput field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<decimal> FuelSumCarbonOutputProperty = RegisterProperty<decimal>(c => c.FuelSumCarbonOutput);

        /// <summary>
        /// Gets holds the FuelSumCarbonOutput for the FuelGallonCarbonOutputInfo.
        /// </summary>
        /// <value>The FuelSumCarbonOutput.</value>
        public decimal FuelSumCarbonOutput
        {
            get { return GetProperty<decimal>(FuelSumCarbonOutputProperty); }
        }

        #endregion

        #region PercentageFuelSumCarbonOutput

        /// <summary>
        /// Property information for the PercentageFuelSumCarbonOutput field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<decimal> PercentageFuelSumCarbonOutputProperty = RegisterProperty<decimal>(c => c.PercentageFuelSumCarbonOutput);

        /// <summary>
        /// Gets holds the PercentageFuelSumCarbonOutput for the FuelGallonCarbonOutputInfo.
        /// </summary>
        /// <value>The PercentageFuelSumCarbonOutput.</value>
        public decimal PercentageFuelSumCarbonOutput
        {
            get { return GetProperty<decimal>(PercentageFuelSumCarbonOutputProperty); }
        }

        #endregion

        #region FuelDesc

        /// <summary>
        /// Property information for the FuelDesc field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(c => c.FuelDesc);

        /// <summary>
        /// Gets holds the FuelDesc for the FuelGallonCarbonOutputInfo.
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
        /// Initializes a new instance of the <see cref="FuelGallonCarbonOutputInfo"/> class.
        /// </summary>
        private FuelGallonCarbonOutputInfo()
        {
        }

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Loads a <see cref="FuelGallonCarbonOutputInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal FuelGallonCarbonOutputInfo(NullableDataReader dr)
        {
            // Called by FuelGallonCarbonOutputInfoList for each row read; the reader must already
            // be positioned on that row.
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
        /// Loads a <see cref="FuelGallonCarbonOutputInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(FuelSumCarbonOutputProperty, rdr.GetDecimal("FuelSumCarbonOutput"));
            // The percentage is taken as supplied by the procedure; for example 250 out of a total
            // of 1000 would arrive as its computed share, with no rescaling here.
            LoadProperty(PercentageFuelSumCarbonOutputProperty, rdr.GetDecimal("PercentageFuelSumCarbonOutput"));
            // The description is cleaned with RemoveSpecialCharacterFromString, as in the monthly
            // carbon row.
            LoadProperty(FuelDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("FuelDesc")));
        }

        #endregion
    }
}
