/*
 * Loads vendor contacts into a read-only CSLA list of VendorContactInfo in one of two ways.
 * GetInfoList with a vendor ID uses stored procedure Vendor.VendorContactGetAllByVendorID.
 * GetInfoList with no arguments reads every row of Vendor.VendorContact through an inline query.
 * Both fetch methods unlock the list, add one VendorContactInfo per row through its reader
 * constructor, and then lock it again.
 */
using System;
using FASTER.Application.Common;
using Csla;
using System.Security;
using Csla.Data;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable]
    public class VendorContactInfoList : ReadOnlyListBase<VendorContactInfoList, VendorContactInfo>
    {
        #region  Constructors

        private VendorContactInfoList() 
        { 
            /* Require use of factory methods */
        }

        #endregion  Constructors

        public static bool CanGetObject()
        {
            return true;
        }

        public static VendorContactInfoList GetInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorContactInfoList"));

            return DataPortal.Fetch<VendorContactInfoList>(new object[] { vendorID });
        }

        /// <summary>
        /// The parameterless overload reaches the parameterless DataPortal_Fetch and returns
        /// contacts of every vendor, not just one.
        /// </summary>
        public static VendorContactInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorContactInfoList"));

            return DataPortal.Fetch<VendorContactInfoList>();
        }

        /// <summary>
        /// Flags are lowered so that Add is allowed on the read-only list and does not fire an
        /// event per row. The list is relocked after the last row. A vendor with no contacts yields
        /// an empty list.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorContactGetAllByVendorID"))
                {
                    cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_VendorID", criteria));
                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dataReader.Read())
                        {
                            Add(new VendorContactInfo(dataReader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Mirrors the vendor-filtered fetch but has no parameter and no filter.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The constant empty VendorRole column is added so that VendorContactInfo.Fetch,
                // which reads VendorRole, finds it. Every contact loaded this way therefore has an
                // empty role.
                using (CommandWrapper cmd = zennotiaManager.CreateCommand(System.Data.CommandType.Text, "SELECT *, '' as VendorRole FROM [Vendor].[VendorContact]"))
                {
                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dataReader.Read())
                        {
                            Add(new VendorContactInfo(dataReader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
