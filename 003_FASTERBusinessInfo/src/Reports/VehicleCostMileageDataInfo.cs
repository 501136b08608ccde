using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Reports
{
    /// <summary>
    /// This is VehicleCostMileageData type, implemented as a read only object.
    /// </summary>
    [Serializable]
    public class VehicleCostMileageDataInfo : ReadOnlyBase<VehicleCostMileageDataInfo>
    {
        /// <summary>
        /// OwnerShipType name
        /// </summary>
        private static readonly PropertyInfo<string> OwnerShipTypeProperty = RegisterProperty<string>(u => u.OwnerShipType);

        /// <summary>
        /// Gets the OwnerShipType name
        /// </summary>
        /// <value>OwnerShipType name</value>
        public string OwnerShipType
        {
            get { return GetProperty<string>(OwnerShipTypeProperty); }
        }

        /// <summary>
        /// VehicleType
        /// </summary>
        private static readonly PropertyInfo<string> VehicleTypeProperty = RegisterProperty<string>(u => u.VehicleType);

        /// <summary>
        /// Gets the VehicleType 
        /// </summary>
        /// <value>VehicleType</value>
        public string VehicleType
        {
            get { return GetProperty<string>(VehicleTypeProperty); }
        }

        /// <summary>
        /// IsLawEnforcement
        /// </summary>
        private static readonly PropertyInfo<bool> IsLawEnforcementProperty = RegisterProperty<bool>(u => u.IsLawEnforcement);

        /// <summary>
        /// Gets the IsLawEnforcement
        /// </summary>
        /// <value>IsLawEnforcement</value>
        public bool IsLawEnforcement
        {
            get { return GetProperty<bool>(IsLawEnforcementProperty); }
        }

        /// <summary>
        /// IsArmored
        /// </summary>
        private static readonly PropertyInfo<bool> IsArmoredProperty = RegisterProperty<bool>(u => u.IsArmored);

        /// <summary>
        /// Gets the IsArmored
        /// </summary>
        /// <value>IsArmored</value>
        public bool IsArmored
        {
            get { return GetProperty<bool>(IsArmoredProperty); }
        }

        /// <summary>
        /// IndirectCost
        /// </summary>
        private static readonly PropertyInfo<decimal> IndirectCostProperty = RegisterProperty<decimal>(u => u.IndirectCost);

        /// <summary>
        /// Gets the IndirectCost
        /// </summary>
        /// <value>IndirectCost</value>
        public decimal IndirectCost
        {
            get { return GetProperty<decimal>(IndirectCostProperty); }
        }

        /// <summary>
        /// MaintenanceCost
        /// </summary>
        private static readonly PropertyInfo<decimal> MaintenanceCostProperty = RegisterProperty<decimal>(u => u.MaintenanceCost);

        /// <summary>
        /// Gets the MaintenanceCost
        /// </summary>
        /// <value>MaintenanceCost</value>
        public decimal MaintenanceCost
        {
            get { return GetProperty<decimal>(MaintenanceCostProperty); }
        }

        /// <summary>
        /// Depricition
        /// </summary>
        private static readonly PropertyInfo<decimal> DepricitionProperty = RegisterProperty<decimal>(u => u.Depricition);

        /// <summary>
        /// Gets the Depricition
        /// </summary>
        /// <value>Depricition</value>
        public decimal Depricition
        {
            get { return GetProperty<decimal>(DepricitionProperty); }
        }

        /// <summary>
        /// LeasedCost
        /// </summary>
        private static readonly PropertyInfo<decimal> LeasedCostProperty = RegisterProperty<decimal>(u => u.LeasedCost);

        /// <summary>
        /// Gets the LeasedCost
        /// </summary>
        /// <value>LeasedCost</value>
        public decimal LeasedCost
        {
            get { return GetProperty<decimal>(LeasedCostProperty); }
        }

        /// <summary>
        /// AcquisitionCost
        /// </summary>
        private static readonly PropertyInfo<decimal> AcquisitionCostProperty = RegisterProperty<decimal>(u => u.AcquisitionCost);

        /// <summary>
        /// Gets the AcquisitionCost
        /// </summary>
        /// <value>AcquisitionCost</value>
        public decimal AcquisitionCost
        {
            get { return GetProperty<decimal>(AcquisitionCostProperty); }
        }

        /// <summary>
        /// Miles
        /// </summary>
        private static readonly PropertyInfo<decimal> MilesProperty = RegisterProperty<decimal>(u => u.Miles);

        /// <summary>
        /// Gets the Miles
        /// </summary>
        /// <value>Miles</value>
        public decimal Miles
        {
            get { return GetProperty<decimal>(MilesProperty); }
        }

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleCostMileageDataInfo" /> class.
        /// </summary>
        private VehicleCostMileageDataInfo() { /* require use of factory method */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleCostMileageDataInfo" /> class.
        /// </summary>
        /// <param name="dr">The DR.</param>
        internal VehicleCostMileageDataInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Always true; no permission check is made here.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a VehicleCostMileageDataInfo from a nullable data reader.
        /// </summary>
        /// <param name="dr">NullableDataReader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // OwnerShipType is read from the AcquireType column and VehicleType from
            // VehicleTypeDesc.
            LoadProperty<string>(OwnerShipTypeProperty, dr.GetString("AcquireType"));
            LoadProperty<string>(VehicleTypeProperty, dr.GetString("VehicleTypeDesc"));
            // Both flags are read through NullableDataReader, so nulls arrive via its conversion
            // rather than as DBNull.
            LoadProperty<bool>(IsLawEnforcementProperty, dr.GetBoolean("IsLawEnforcement"));
            LoadProperty<bool>(IsArmoredProperty, dr.GetBoolean("IsArmored"));
            // Cost columns are each loaded as they are; no totals or per-mile figures are derived
            // here.
            LoadProperty<decimal>(IndirectCostProperty, dr.GetDecimal("IndirectCost"));
            LoadProperty<decimal>(MaintenanceCostProperty, dr.GetDecimal("MaintenanceCost"));
            // The property keeps its existing spelling while the column is named Depreciation; the
            // two must stay paired by hand.
            LoadProperty<decimal>(DepricitionProperty, dr.GetDecimal("Depreciation"));
            LoadProperty<decimal>(LeasedCostProperty, dr.GetDecimal("LeasedCost"));
            LoadProperty<decimal>(AcquisitionCostProperty, dr.GetDecimal("AcquisitionCost"));
            // Miles is a decimal, so fractional mileage from the database is kept.
            LoadProperty<decimal>(MilesProperty, dr.GetDecimal("Miles"));
        }

        #endregion
    }
}
