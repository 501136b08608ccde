/*
 * Represents one row of fuel consumption figures: the fuel type, the ZIP code and state, and the
 * consumed amounts split into commercially leased, GSA leased and owned. The properties are
 * get-only. The internal reader constructor calls Fetch, which loads each value from a named
 * column through LoadProperty. FuelCostConsumptionInfoList creates one instance for each row it
 * reads.
 */
using Csla;
using System;
using System.Text;
using System.Security;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Reports
{
    /// <summary>
    /// This is the read only object. 
    /// </summary>
    [Serializable]
    public class FuelCostConsumptionInfo : ReadOnlyBase<FuelCostConsumptionInfo>
    {
        /// <summary>
        ///  FuelType
        /// </summary>
        private static readonly PropertyInfo<string> FuelTypeProperty = RegisterProperty<string>(c => c.FuelType);
       
        /// <summary>
        ///   FuelType
        /// </summary>
        public string FuelType
        {
            // Fetch loads this value from the FuelDesc column, not from a column named FuelType.
            get { return GetProperty<string>(FuelTypeProperty); }
        }

        /// <summary>
        /// ZipCode
        /// </summary>
        private static readonly PropertyInfo<string> ZipCodeProperty = RegisterProperty<string>(c => c.ZipCode);

        /// <summary>
        ///   Zipcode
        /// </summary>
        public String ZipCode
        {
            get { return GetProperty<string>(ZipCodeProperty); }
        }
        /// <summary>
        /// CommerciallyLeasedConsumed
        /// </summary>
        private static readonly PropertyInfo<decimal> CommerciallyLeasedConsumedProperty = RegisterProperty<decimal>(c => c.CommerciallyLeasedConsumed);

        /// <summary>
        ///   CommerciallyLeasedConsumed
        /// </summary>
        public decimal CommerciallyLeasedConsumed
        {
            get { return GetProperty<decimal>(CommerciallyLeasedConsumedProperty); }
        }
        /// <summary>
        /// GsaLeasedConsumed
        /// </summary>
        private static readonly PropertyInfo<decimal> GsaLeasedConsumedProperty = RegisterProperty<decimal>(c => c.GsaLeasedConsumed);

        /// <summary>
        ///   GsaLeasedConsumed
        /// </summary>
        public decimal GsaLeasedConsumed
        {
            get { return GetProperty<decimal>(GsaLeasedConsumedProperty); }
        }
        /// <summary>
        /// State
        /// </summary>
        private static readonly PropertyInfo<string> StateProperty = RegisterProperty<string>(c => c.State);

        /// <summary>
        ///   State
        /// </summary>
        public String State
        {
            get { return GetProperty<string>(StateProperty); }
        }
        /// <summary>
        /// OwnedConsumed
        /// </summary>
        private static readonly PropertyInfo<decimal> OwnedConsumedProperty = RegisterProperty<decimal>(c => c.OwnedConsumed);

        /// <summary>
        ///   OwnedConsumed
        /// </summary>
        public decimal OwnedConsumed
        {
            get { return GetProperty<decimal>(OwnedConsumedProperty); }
        }
        #region Factory Methods
        /// <summary>
        /// Private, so code outside the class gets instances only through the internal reader
        /// constructor.
        /// </summary>
        private FuelCostConsumptionInfo() { /* require use of factory method */ }
        /// <summary>
        /// The reader must already be positioned on a row.
        /// FuelCostConsumptionInfoList.DataPortal_Fetch calls this inside its read loop.
        /// </summary>
        internal FuelCostConsumptionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Always returns true, and nothing in this class calls it.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access
        /// <summary>
        /// LoadProperty is used because the properties have no setters. No loaded value depends on
        /// another, so the order of these calls does not matter.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Property names differ from column names. FuelType reads FuelDesc, and the three
            // consumption values read CommLeased_U_Consumed, GSALeased_U_Consumed and
            // Owned_U_Consumed, so renaming either side means changing this mapping.
            LoadProperty<string>(FuelTypeProperty, dr.GetString("FuelDesc"));
            LoadProperty<string>(ZipCodeProperty, dr.GetString("ZipCode"));
            LoadProperty<string>(StateProperty, dr.GetString("State"));
            LoadProperty<decimal>(CommerciallyLeasedConsumedProperty, dr.GetDecimal("CommLeased_U_Consumed"));
            LoadProperty<decimal>(GsaLeasedConsumedProperty, dr.GetDecimal("GSALeased_U_Consumed"));
            LoadProperty<decimal>(OwnedConsumedProperty, dr.GetDecimal("Owned_U_Consumed"));
        }
        #endregion
    }
}
