using System;
using FASTER.Application.Utility;
using Csla;
using System.Security;
using System.Data;
using FASTER.Application.Common;
using System.Data.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Business object of type information representing a collection of Vendor Fuel Site Pump Info for internal use.
    /// </summary>
    [Serializable()]
    public class VendorFuelSitePumpInfoList : ReadOnlyListBase<VendorFuelSitePumpInfoList, VendorFuelSitePumpInfo>
    {
        #region Constructors

        //by making the constructor private, we force the use of our more explicit factory methods
        private VendorFuelSitePumpInfoList() { }

        #endregion

        #region Custom Authorization

        /// <summary>
        /// Determines whether the current user can get a list of items of this type.
        /// </summary>
        /// <returns><c>true</c> if the current instance is rule allows; otherwise <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region  Factory Methods

        /// <summary>
        /// Gets a list of Vendor Fuel Site Pump Info objects
        /// </summary>
        /// <param name="defaultSort">true to default the sorting based on the sort order of the tables and codes that make up the corresponding vendor list view</param>
        /// <returns>VendorFuelSitePumpInfoList</returns>
        public static VendorFuelSitePumpInfoList GetInfoList(bool defaultSort = false)
        {
            // CanGetObject currently always returns true, so this throw is never reached.
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePumpInfoList"));

            // The bool argument routes to the fetch that sends @p_DefaultSort. Even false is sent,
            // so all pumps come back unfiltered.
            return DataPortal.Fetch<VendorFuelSitePumpInfoList>(defaultSort);
        }

        /// <summary>
        /// Gets a single Vendor Fuel Site Pump Info object
        /// </summary>
        /// <returns></returns>
        public static VendorFuelSitePumpInfoList GetInfo(int vendorFuelSitePumpID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePumpInfoList"));

            // The int overload is picked by the argument's type, so this goes to the fetch that
            // sends @p_VendorFuelSitePumpID. The result is still a list: it holds one item, or
            // none when the ID matches nothing.
            return DataPortal.Fetch<VendorFuelSitePumpInfoList>(vendorFuelSitePumpID);
        }

        /// <summary>
        /// Gets a list of Fuel Site Pump Info objects associated with a particular vendor
        /// </summary>
        public static VendorFuelSitePumpInfoList GetInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePumpInfoList"));

            // The vendor ID is wrapped in Criteria rather than passed as a bare int. A bare int
            // would route to the single-pump fetch and be read as a pump ID.
            return DataPortal.Fetch<VendorFuelSitePumpInfoList>(new Criteria(vendorID, 0));
        }
        /// <summary>
        /// Unlike the other factories, this one skips the CanGetObject check. With a part ID of
        /// zero or less, no filter is sent.
        /// </summary>
        public static VendorFuelSitePumpInfoList GetInfoListByPart(int partID)
        {
            return DataPortal.Fetch<VendorFuelSitePumpInfoList>(new Criteria(0, partID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// It must be serializable because DataPortal may carry the criteria across a process
        /// boundary to the fetch.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _vendorID;
            private readonly int _partID;

            public int VendorID
            {
                get { return _vendorID; }
            }

            public int PartID
            {
                get { return _partID; }
            }

            public Criteria(int vendorID, int partID)
            {
                this._vendorID = vendorID;
                this._partID = partID;
            }
        }

        /// <summary>
        /// Load list of Vendor Fuel Site Pump Info objects
        /// </summary>
        /// <param name="criteria">if true default the sorting based on the sort order of the tables and codes that make up the corresponding list view</param>
        private void DataPortal_Fetch(bool criteria)
        {
            // List-changed events stay off and the list is unlocked only while rows are added.
            // Both settings are restored after the reader is done, so bound consumers see one
            // finished, read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // All three fetches call the same procedure. Only the parameters added below
                // change what it returns.
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpInfoGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_DefaultSort", criteria));
                    // Each row becomes one item, in the order the procedure returns them. An empty
                    // result set leaves the list empty rather than raising an error.
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorFuelSitePumpInfo(dr));
                        }
                    }
                }
            }

            // This restore is not in a finally block. If the query or a row constructor throws,
            // the instance is left writable with events off, although DataPortal does not return
            // that instance to the caller.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load list of Vendor Fuel Site Pump Info objects
        /// </summary>
        /// <param name="criteria">the primary key of a single object to retrieve</param>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpInfoGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_VendorFuelSitePumpID", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorFuelSitePumpInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load list of Vendor Fuel Site Pump Info objects
        /// </summary>
        /// <param name="criteria">used for all the different Vendor Fuel Site Pump Info criteria to obtain a Vendor Fuel Site Pump Info list based on those criteria</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;


            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpInfoGet"))
                {
                    // Each key goes to the procedure only when positive, so a zero means "no
                    // filter". Criteria(0, 0) would send no parameters and run the procedure
                    // unfiltered, and a vendor and a part can both apply when both are positive.
                    if (criteria.VendorID > 0)
                        command.Parameters.Add(connection.CreateParameter("@p_VendorID", criteria.VendorID));
                    if (criteria.PartID > 0)
                        command.Parameters.Add(connection.CreateParameter("@p_PartID", criteria.PartID));

                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorFuelSitePumpInfo(dr));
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
