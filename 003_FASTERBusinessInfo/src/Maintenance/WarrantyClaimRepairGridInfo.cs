using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// One row of the warranty claim repair grid. It makes no permission check of its own.
    /// </summary>
    [Serializable]
    public class WarrantyClaimRepairGridInfo : ReadOnlyBase<WarrantyClaimRepairGridInfo>
    {
        #region Properties

        internal static PropertyInfo<Int32> RepairIDProperty =
            RegisterProperty<Int32>(c => c.RepairID);

        /// <summary>
        /// Gets the Repair ID.
        /// </summary>
        /// <value>The Repair ID</value>
        public Int32 RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        internal static PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date</value>
        public DateTime CreatedDate
        {
            // Converted to local time on every read; the stored value stays as the database
            // returned it.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        internal static PropertyInfo<String> StatusProperty =
            RegisterProperty<String>(c => c.Status);

        /// <summary>
        /// Gets the Repair status.
        /// </summary>
        /// <value>The Repair status</value>
        public String Status
        {
            get { return GetProperty(StatusProperty); }
        }

        internal static PropertyInfo<String> RepairDescProperty =
            RegisterProperty<String>(c => c.RepairDesc);

        /// <summary>
        /// Gets the Repair Description.
        /// </summary>
        /// <value>The Repair Description</value>
        public String RepairDesc
        {
            get { return GetProperty(RepairDescProperty); }
        }

        private static readonly PropertyInfo<Decimal> RepairCostProperty =
            RegisterProperty<Decimal>(c => c.RepairCost);
        /// <summary>
        /// Gets the repair cost.
        /// </summary>
        /// <value>The repair cost.</value>
        public Decimal RepairCost
        {
            get { return GetProperty(RepairCostProperty); }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of <see cref="WarrantyClaimRepairGridInfo"/>
        /// </summary>
        private WarrantyClaimRepairGridInfo() { }

        /// <summary>
        /// Called only by WarrantyClaimRepairGridInfoList. Null handling of the column values is
        /// left to NullableDataReader.
        /// </summary>
        internal WarrantyClaimRepairGridInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Fetches the information from the given data reader and populates the object.
        /// </summary>
        /// <param name="rdr">data reader with the record data</param>
        private void Fetch(NullableDataReader rdr)
        {
            // The column names must match the grid procedure's result set.
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(RepairDescProperty, rdr.GetString("RepairDesc"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(RepairCostProperty, rdr.GetDecimal("RepairCost"));
        }

        #endregion
    }
}
