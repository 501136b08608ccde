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
    /// One month of carbon output with the current year and last year side by side, for comparing
    /// the two.
    /// </summary>
    [Serializable]
    public class FuelCarbonOutputSummaryInfo : ReadOnlyBase<FuelCarbonOutputSummaryInfo>
    {
        #region Property

        #region MonthName

        /// <summary>
        /// Property information for the MonthName field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<string> MonthNameProperty = RegisterProperty<string>(c => c.MonthName);

        /// <summary>
        /// Gets holds the MonthName for the FuelCarbonOutputSummary.
        /// </summary>
        /// <value>The MonthName.</value>
        public string MonthName
        {
            get { return GetProperty<string>(MonthNameProperty); }
        }

        #endregion

        #region CurrentYearFuelCarbonOutput

        /// <summary>
        /// Property information for the CurrentYearFuelCarbonOutput field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<decimal> CurrentYearFuelCarbonOutputProperty = RegisterProperty<decimal>(c => c.CurrentYearFuelCarbonOutput);

        /// <summary>
        /// Gets holds the CurrentYearFuelCarbonOutput for the FuelCarbonOutputSummary.
        /// </summary>
        /// <value>The CurrentYearFuelCarbonOutput.</value>
        public decimal CurrentYearFuelCarbonOutput
        {
            get { return GetProperty<decimal>(CurrentYearFuelCarbonOutputProperty); }
        }

        #endregion

        #region LastYearFuelCarbonOutput

        /// <summary>
        /// Property information for the LastYearFuelCarbonOutput field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<decimal> LastYearFuelCarbonOutputProperty = RegisterProperty<decimal>(c => c.LastYearFuelCarbonOutput);

        /// <summary>
        /// Gets holds the LastYearFuelCarbonOutput for the FuelCarbonOutputSummary.
        /// </summary>
        /// <value>The LastYearFuelCarbonOutput.</value>
        public decimal LastYearFuelCarbonOutput
        {
            get { return GetProperty<decimal>(LastYearFuelCarbonOutputProperty); }
        }

        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelCarbonOutputSummaryInfo"/> class.
        /// </summary>
        private FuelCarbonOutputSummaryInfo()
        {
        }

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Loads a <see cref="FuelCarbonOutputSummaryInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal FuelCarbonOutputSummaryInfo(NullableDataReader dr)
        {
            // Called by FuelCarbonOutputSummaryInfoList for each row read; the reader must already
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
        /// Loads a <see cref="FuelCarbonOutputSummaryInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // MonthName is stored as the procedure returns it, with no character cleanup, unlike
            // FuelDesc in the other carbon classes.
            LoadProperty(MonthNameProperty, rdr.GetString("MonthName"));
            // Both yearly totals come from the same row, so a month with data in only one year
            // still yields a row, with the other value as the procedure returns it.
            LoadProperty(CurrentYearFuelCarbonOutputProperty, rdr.GetDecimal("CurrentYearFuelCarbonOutput"));
            LoadProperty(LastYearFuelCarbonOutputProperty, rdr.GetDecimal("LastYearFuelCarbonOutput"));
        }

        #endregion
    }
}
