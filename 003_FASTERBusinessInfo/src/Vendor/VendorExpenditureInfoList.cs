using System;
using Csla;
using System.Security;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Vendor Expenditure Info List.  This class is used to list of the top ten vendors selling fuel and the amount they have expensed.
    /// </summary>
    /// <remarks>
    /// To list the top ten vendors selling fuel and the amount they have expensed the caller would do the following:
    /// <code>
    /// VendorExpenditureInfoList vendorExpenditureInfoList = VendorExpenditureInfoList.GetVendorExpenditureInfoList();
    /// </code>
    /// StoredProcedure("Vendor.VendorTopTenGet") returns list of vendors and amount spent which is loaded into the VendorExpenditureInfo.
    /// </remarks>
    [Serializable()]
    public class VendorExpenditureInfoList : ReadOnlyListBase<VendorExpenditureInfoList, VendorExpenditureInfo>
    {
        #region Factory Methods

        /// <summary>
        /// This Factory Methods uses the private default constructor.
        /// </summary>
        private VendorExpenditureInfoList()
        { /* require use of factory methods */ }
        #endregion

        /// <summary>
        /// Static method that can be used to determine if the current user is authorized to view data in the domain.
        /// </summary>
        /// <returns>
        /// True if the user is authorized to view data in this domain.
        /// </returns>
        public static bool CanGetObject()
        {
            // This always returns true, so the check in GetVendorExpenditureInfoList never throws
            // as written.
            return true;
        }

        /// <summary>
        /// This static method is used to list of the top ten vendors selling fuel and the amount they have expensed.
        /// </summary>
        /// <example>
        /// To list the top ten vendors selling fuel and the amount they have expensed the caller would do the following:
        /// <c>
        /// VendorExpenditureInfoList vendorExpenditureInfoList = VendorExpenditureInfoList.GetVendorExpenditureInfoList();
        /// </c>
        /// </example>
        public static VendorExpenditureInfoList GetVendorExpenditureInfoList()
        {
            // Authorization is checked before any database access.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorExpenditureInfoList"));

            // With no criteria, the data portal routes this call to the parameterless
            // DataPortal_Fetch.
            return DataPortal.Fetch<VendorExpenditureInfoList>();
        }

        #region Data Access
        protected void DataPortal_Fetch()
        {
            // Events are switched off and the list unlocked so rows can be added without per-row
            // notifications. Both are restored after the load.
            RaiseListChangedEvents = false;
            IsReadOnly = false;


            using (var connectionScope = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The procedure decides which vendors are included and in what order. This code
                // keeps rows in the order they are returned and does not limit their number.
                using (var cmd = connectionScope.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorTopTenGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one VendorExpenditureInfo. An empty result gives an
                        // empty list.
                        while (dr.Read())
                            this.Add(new VendorExpenditureInfo(dr));
                    }
                }
            }

            // The list is locked before notifications resume, so bound consumers only see the
            // finished read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
