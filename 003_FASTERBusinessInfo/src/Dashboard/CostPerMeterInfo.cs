/*
 * Holds one asset class's cost-per-meter figure for the dashboard summary as a read-only CSLA
 * object. It is built from a NullableDataReader row. Fetch copies Class, ClassDesc and VehicleCost
 * into registered properties, which the getters return.
 */
using System;
using System.Text;
using Csla;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// Summary description for CostPerMeterInfo.
    /// </summary>
    [Serializable]

    public class CostPerMeterInfo : ReadOnlyBase<CostPerMeterInfo>
    {
        #region Attributes
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
        public string Class
        {
            get
            {
                return GetProperty(ClassProperty);
            }
        }
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
        public string ClassDesc
        {
            get
            {
                return GetProperty(ClassDescProperty);
            }
        }
        private static readonly PropertyInfo<decimal> VehicleCostProperty = RegisterProperty<decimal>(c => c.VehicleCost);
        public decimal VehicleCost
        {
            get
            {
                return GetProperty(VehicleCostProperty);
            }
        }

        #endregion

        #region Factory Methods
        private CostPerMeterInfo()
        { /* require use of factory methods */ }
        /// <summary>
        /// This constructor is internal, so only code in this assembly can build an item from the
        /// reader's current row.
        /// </summary>
        internal CostPerMeterInfo(NullableDataReader rdr)
        {

            Fetch(rdr);

        }
        /// <summary>
        /// Summary description for Getting Record
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {

            // Both text columns pass through Function.RemoveSpecialCharacterFromString before they
            // are stored, while VehicleCost is kept as the decimal read from the row. LoadProperty
            // stores each value without running rules or authorization checks.
            LoadProperty(ClassProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Class")));
            LoadProperty(ClassDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("ClassDesc")));
            LoadProperty(VehicleCostProperty, rdr.GetDecimal("VehicleCost"));

        }

        #endregion
    }
}
