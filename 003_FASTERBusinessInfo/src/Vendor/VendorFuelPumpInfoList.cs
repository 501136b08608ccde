/*
 * Builds a read-only list of vendor fuel pump rows from the stored procedure
 * Vendor.VendorFuelPumpGet, with three ways to filter. The public GetInfoList overloads check
 * CanGetObject, then pass nothing, a private Criteria object or a bare site ID to
 * DataPortal.Fetch, which routes to the DataPortal_Fetch overload of the matching parameter type.
 * Each fetch path unlocks the list, adds one VendorFuelPumpInfo per reader row, and locks it again
 * before returning.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable]
    public class VendorFuelPumpInfoList : ReadOnlyListBase<VendorFuelPumpInfoList, VendorFuelPumpInfo>
    {
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true; ;
        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Private so instances come from the factories; DataPortal still creates them internally
        /// before calling DataPortal_Fetch.
        /// </summary>
        private VendorFuelPumpInfoList()
        { /* require use of factory methods */ }

        public static VendorFuelPumpInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelPumpInfoList"));
            return DataPortal.Fetch<VendorFuelPumpInfoList>();
        }

        /// <summary>
        /// All four filters travel together in one Criteria object, since DataPortal.Fetch takes a
        /// single criteria argument.
        /// </summary>
        public static VendorFuelPumpInfoList GetInfoList(Int32 assetID, Int32 vendorID, Int32 vendorFuelSiteID, bool? isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelPumpInfoList"));
            return DataPortal.Fetch<VendorFuelPumpInfoList>(new Criteria(assetID, vendorID, vendorFuelSiteID, isObsolete));
        }

        public static VendorFuelPumpInfoList GetInfoList(Int32 vendorFuelSiteID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelPumpInfoList"));
            // The boxed int picks DataPortal_Fetch(int) rather than the Criteria overload.
            return DataPortal.Fetch<VendorFuelPumpInfoList>(vendorFuelSiteID);
        }
        #endregion


        #region Data Access & Factory Methods

        private void DataPortal_Fetch()
        {
            // Events off and lock lifted so the loop can Add rows without a ListChanged per row;
            // both are restored after the reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelPumpGet"))
                {
                    // Only @p_IsObsolete is sent here, with false; the asset, vendor and site
                    // filters used by the Criteria overload are not passed.
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsObsolete", false));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorFuelPumpInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelPumpGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", criteria.VendorID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorFuelSiteID", criteria.VendorFuelSiteID));
                    // IsObsolete is a nullable bool, so a null from the caller is handed to
                    // CreateParameter as it is.
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorFuelPumpInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelPumpGet"))
                {
                    // Only the site ID is sent; @p_IsObsolete is not passed on this path, unlike
                    // the other two fetches.
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorFuelSiteID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorFuelPumpInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Nested Class

        /// <summary>
        /// Immutable carrier for the four filter values; marked Serializable because DataPortal may
        /// move criteria across a process boundary.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _assetID = 0;
            private readonly int _vendorID = 0;
            private readonly int _vendorFuelSiteID = 0;
            /// <summary>
            /// The false initializer is always replaced by the constructor argument, which may be
            /// null.
            /// </summary>
            private readonly bool? _isObsolete = false;
            public int AssetID {
                get { return _assetID; }
            }
            public int VendorID
            {
                get { return _vendorID; }
            }
            public int VendorFuelSiteID
            {
                get { return _vendorFuelSiteID; }
            }
            public bool? IsObsolete
            {
                get { return _isObsolete; }
            }

            public Criteria(int assetID, int vendorID, int vendorFuelSiteID, bool? isObsolete)
            {
                _assetID = assetID;
                _vendorID = vendorID;
                _vendorFuelSiteID = vendorFuelSiteID;
                _isObsolete = isObsolete;
            }
        }
        #endregion
    }
}
