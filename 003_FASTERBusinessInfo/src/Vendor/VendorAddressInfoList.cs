/*
 * Loads every address of one vendor as a read-only list of VendorAddressInfo. It uses the same
 * Vendor.VendorAddressGet stored procedure that VendorAddressInfo uses for a single address, but
 * filters by vendor ID.
 */
using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Represents a list of vendor addresses
    /// </summary>
    [Serializable()]
    public class VendorAddressInfoList : ReadOnlyListBase<VendorAddressInfoList, VendorAddressInfo>
    {
        // Methods that provide functionality
        #region Factory Methods

        private VendorAddressInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Permission gate for GetInfoList. It returns true without checking the caller.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;
        }

        public static VendorAddressInfoList GetInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorAddressInfoList"));
            return DataPortal.Fetch<VendorAddressInfoList>(vendorID);
        }

        #endregion

        // Methods that access DB
        #region Data Access

        /// <summary>
        /// Get data from database
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Notifications are turned off and the lock is lifted so Add can fill the list. Both
            // are restored after the reader is drained.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorAddressGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row is mapped by VendorAddressInfo's shared Fetch. A vendor
                            // with no rows yields an empty list, not an error.
                            Add(new VendorAddressInfo(dr));
                        }
                    }
                }

            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        #endregion
    }
}
