/*
 * Loads the category links of one vendor into a read-only CSLA list of VendorCategoryInfo.
 * GetInfoList checks CanGetObject and then calls the data portal. DataPortal_Fetch runs stored
 * procedure Vendor.VendorCategoryGet with the vendor ID and hands each row to the
 * VendorCategoryInfo reader constructor.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable]
    public class VendorCategoryInfoList : ReadOnlyListBase<VendorCategoryInfoList, VendorCategoryInfo>
    {
        private VendorCategoryInfoList() { /* Require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        public static VendorCategoryInfoList GetInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Vendor"));

            return DataPortal.Fetch<VendorCategoryInfoList>(new object[] { vendorID });
        }

        /// <summary>
        /// The list is unlocked and events are muted so that Add works and raises no per-row
        /// notifications. Here change events are switched back on before the list is locked again,
        /// and both happen after the last row. When there are no rows, the result is an empty list.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorCategoryGet"))
                {
                    cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_VendorID", criteria));
                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while(dataReader.Read())
                        {
                            VendorCategoryInfo item = new VendorCategoryInfo(dataReader);
                            Add(item);
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }
    }
}
