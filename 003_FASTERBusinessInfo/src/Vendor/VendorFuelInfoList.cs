using System;
using Csla;
using System.Security;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    ///  Read Only Vendor Fuel Info list.  This class is used to generate a list of Vendor Fuel Info on the basis of VendorFuelSitePumpID or without it.
    /// </summary>
    /// <remarks>
    /// To generate a read only Vendor Fuel Info List on the basis of VendorFuelSitePumpID the caller would do the following:
    /// <code>
    /// VendorFuelInfoList vendorFuelInfoList = VendorFuelInfoList.GetInfoList(vendorFuelSitePumpID)
    /// </code>
    /// A more practical application\purpose of these methods is to be the input to budget calculation routines, which will likely run in the back end.
    /// 
    /// To generate a read only Vendor Fuel Info List without VendorFuelSitePumpID (and instead include FuelID, FuelSiteID and FuelPumpID) the caller would do the following:
    /// <code> 
    /// VendorFuelInfoList vendorFuelInfoList = VendorFuelInfoList.GetInfoList();
    /// </code>
    /// A more practical application\purpose of these methods is to be the input to budget calculation routines, which will likely run in the back end.
    /// </remarks>
    [Serializable()]
    public class VendorFuelInfoList : ReadOnlyListBase<VendorFuelInfoList, VendorFuelInfo>
    {
        #region Factory Methods
        /// <summary>
        /// Private, so instances come only from GetInfoList through the data portal.
        /// </summary>
        private VendorFuelInfoList()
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
            // This always returns true, so the checks in both GetInfoList overloads never throw as
            // written.
            return true;
        }

        /// <summary>
        /// This static method is used to generate a read only list of Vendor Fuel Info on the basis of VendorFuelSitePumpID or without it.
        /// </summary>
        /// <example>To generate a read only Vendor Fuel Info List on the basis of
        /// VendorFuelSitePumpID the caller would do the following:
        /// <c>
        /// VendorFuelInfoList vendorFuelInfoList = VendorFuelInfoList.GetInfoList(vendorFuelSitePumpID)
        /// </c>
        /// A more practical application\purpose of these methods is to be the input to budget calculation routines, which will likely run in the back end.
        /// </example>
        /// <param name="vendorFuelSitePumpID">A value that is used as the criteria for data selection.</param>
        public static VendorFuelInfoList GetInfoList(int vendorFuelSitePumpID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelInfoList"));

            // The int criteria routes this call to DataPortal_Fetch(int), which filters by site
            // pump.
            return DataPortal.Fetch<VendorFuelInfoList>(vendorFuelSitePumpID);
        }


        /// <summary>
        /// This static method is used to generate a read only list of Vendor Fuel Info on the basis of VendorFuelSitePumpID or without it.
        /// </summary>
        /// <example>To generate a read only Vendor Fuel Info List without VendorFuelSitePumpID (and instead include FuelID, FuelSiteID and FuelPumpID) 
        /// the caller would do the following:
        /// <c> 
        /// VendorFuelInfoList vendorFuelInfoList = VendorFuelInfoList.GetInfoList();
        /// </c>
        /// A more practical application\purpose of these methods is to be the input to budget calculation routines, which will likely run in the back end.
        /// </example>
        public static VendorFuelInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelInfoList"));

            // With no criteria, the data portal calls the parameterless DataPortal_Fetch, which
            // sends no filter to the procedure.
            return DataPortal.Fetch<VendorFuelInfoList>();
        }

        #region Data Access

        // called to retrieve data from the database, by the given VendorFuelSitePumpID
        private void DataPortal_Fetch(int criteria)
        {
            // Change notifications are switched off while rows are added, so that bound UI does
            // not receive one event per row.
            RaiseListChangedEvents = false;
            // The list must be writable while it loads, or Add would be rejected on a read-only
            // list.
            IsReadOnly = false;

            using (var connectionScope = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connectionScope.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelGet"))
                {
                    // This is the same procedure as the unfiltered overload, with the site-pump
                    // filter added. A site pump with no matches gives an empty list, not an error.
                    cmd.Parameters.Add(connectionScope.CreateParameter("@p_VendorFuelSitePumpID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row is read by VendorFuelInfo's internal constructor, so this
                            // result set must carry every column that VendorFuelInfo.Fetch reads.
                            this.Add(new VendorFuelInfo(dr));
                        }
                    }
                }
            }

            // The list is locked again after loading and before events are turned back on. If an
            // exception is thrown mid-load, neither flag is restored on this instance.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        // called to retrieve data from the database, without the given VendorFuelSitePumpID
        private void DataPortal_Fetch()
        {
            // This follows the same load sequence as the filtered overload: events off, writable,
            // fill, then lock.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var connectionScope = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are added, so the procedure runs with its default filter values
                // and may return every row.
                using (var cmd = connectionScope.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorFuelInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
