using System;
using System.Data.SqlClient;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// One status row of the open work order figure.
    /// </summary>
    [Serializable()]
    public class OpenWorkOrderByStatusInfo : ReadOnlyBase<OpenWorkOrderByStatusInfo>
    {
        #region Business Methods

        /// <summary>
        /// The property names are spelled Staus but read the Status and StatusDesc columns; binding
        /// code must use the property names as they are spelled.
        /// </summary>
        private static readonly PropertyInfo<string> StausProperty = RegisterProperty(c => c.Staus);
        public string Staus
        {
            get { return GetProperty(StausProperty); }
        }

        private static readonly PropertyInfo<string> StausDescProperty = RegisterProperty(c => c.StausDesc);
        public string StausDesc
        {
            get { return GetProperty(StausDescProperty); }
        }

        private static readonly PropertyInfo<decimal> StatusPercentageProperty = RegisterProperty(c => c.StatusPercentage);

        public decimal StatusPercentage
        {
            get { return GetProperty(StatusPercentageProperty); }
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Do not use this constructor.
        /// </summary>
        private OpenWorkOrderByStatusInfo()
        { /* Do not use this constructor. This is required by the CSLA framework. */    }

        /// <summary>
        /// The fetch method that calls lower level methods
        /// </summary>
        /// <param name="dr"></param>
        internal OpenWorkOrderByStatusInfo(NullableDataReader dr)
        { Fetch(dr); }
        #endregion
        #region Data Access
        /// <summary>
        /// Reads data from the database and sets the business object's properties
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // The status code and description pass through RemoveSpecialCharacterFromString, and
            // the percentage is read unchanged as a decimal.
            LoadProperty(StausProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Status")));
            LoadProperty(StausDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("StatusDesc")));
            LoadProperty(StatusPercentageProperty, rdr.GetDecimal("StatusPercentage"));

        }
        #endregion
    }
}
