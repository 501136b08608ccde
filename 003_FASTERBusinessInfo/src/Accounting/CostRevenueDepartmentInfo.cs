/*
 * Holds one read-only row of cost and revenue totals for a department, built from the current row
 * of a NullableDataReader. A list class creates one instance per row it reads. The internal
 * constructor hands the reader to Fetch, which copies five columns into registered CSLA properties
 * that expose getters only.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class CostRevenueDepartmentInfo : ReadOnlyBase<CostRevenueDepartmentInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);
        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(c => c.DepartmentDesc);
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        private static readonly PropertyInfo<decimal> TotalCostProperty = RegisterProperty<decimal>(c => c.TotalCost);
        public Decimal TotalCost
        {
            get { return GetProperty(TotalCostProperty); }
        }

        /// <summary>
        /// Revenue is nullable, unlike TotalCost, so a department row can carry a cost total with
        /// no revenue value. It is read with GetNullableDecimal to match.
        /// </summary>
        private static readonly PropertyInfo<decimal?> TotalRevenueProperty = RegisterProperty<decimal?>(c => c.TotalRevenue);
        public decimal? TotalRevenue
        {
            get { return GetProperty(TotalRevenueProperty); }
        }

        #endregion

        private CostRevenueDepartmentInfo() { }

        /// <summary>
        /// The caller must already have positioned the reader on a row with Read(). This
        /// constructor reads that row and does not advance it.
        /// </summary>
        internal CostRevenueDepartmentInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// LoadProperty sets the backing values directly, which is how an object with no setters
        /// receives its data.
        /// </summary>
        private void Fetch(NullableDataReader drCostRevenueDepartmentInfo)
        {
            LoadProperty(DepartmentIDProperty, drCostRevenueDepartmentInfo.GetInt32("DepartmentID"));
            LoadProperty(DepartmentProperty, drCostRevenueDepartmentInfo.GetString("Department"));
            LoadProperty(DepartmentDescProperty, drCostRevenueDepartmentInfo.GetString("DepartmentDesc"));
            LoadProperty(TotalCostProperty, drCostRevenueDepartmentInfo.GetDecimal("TotalCost"));
            LoadProperty(TotalRevenueProperty, drCostRevenueDepartmentInfo.GetNullableDecimal("TotalRevenue"));
        }
    }
}
