/*
 * Builds a read-only list of VendorFuelSiteInfo items from the same stored procedure the
 * single-item lookup uses, Vendor.VendorFuelSiteGet. GetInfoList with no arguments fetches without
 * parameters; the overload taking a vendor ID and nullable obsolete flag wraps them in a private
 * Criteria. DataPortal.Fetch routes each call to the matching DataPortal_Fetch, which unlocks the
 * list, adds one item per row through the internal reader constructor of VendorFuelSiteInfo, and
 * locks the list again.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable]
    public class VendorFuelSiteInfoList : ReadOnlyListBase<VendorFuelSiteInfoList, VendorFuelSiteInfo>
    {
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true; ;
        }

        #endregion

        #region Factory Methods


        /// <summary>
        /// Private so lists are made only through GetInfoList; DataPortal creates the instance
        /// itself.
        /// </summary>
        private VendorFuelSiteInfoList()
        { /* require use of factory methods */ }

        public static VendorFuelSiteInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSiteInfoList"));
            return DataPortal.Fetch<VendorFuelSiteInfoList>();
        }
        public static VendorFuelSiteInfoList GetInfoList(Int32 vendorID, bool? isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSiteInfoList"));
            return DataPortal.Fetch<VendorFuelSiteInfoList>(new Criteria(vendorID, isObsolete));
        }
        #endregion


        #region Data Access & Factory Methods


        private void DataPortal_Fetch()
        {
            // Events off and lock lifted so rows can be added without a ListChanged per row; both
            // are reset once the reader is disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSiteGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each item reads its columns from the current row, so the reader must
                            // stay open until the loop ends.
                            this.Add(new VendorFuelSiteInfo(dr));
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
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSiteGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", criteria.VendorID));
                    // A null IsObsolete is passed through as null to CreateParameter.
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorFuelSiteInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Nested Class

        [Serializable]
        private class Criteria
        {
            private readonly int _vendorID = 0;
            /// <summary>
            /// No initializer; the constructor always sets it, and null is an accepted value.
            /// </summary>
            private readonly bool? _isObsolete;
            public int VendorID
            {
                get { return _vendorID; }
            }
            public bool? IsObsolete 
            {
                get { return _isObsolete; }
            }

            public Criteria(int vendorID, bool? isObsolete)
            {
                _vendorID = vendorID;
                _isObsolete = isObsolete;
            }
        }
        #endregion
    }
}
