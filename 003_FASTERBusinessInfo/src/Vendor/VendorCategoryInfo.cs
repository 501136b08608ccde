/*
 * Holds one read-only row that pairs a vendor ID with a vendor category ID, filled from a reader
 * by the list that owns it. The class also offers a static existence check for a vendor.
 * InventoryCategoryIsExists sends a nested command object through the CSLA data portal. The
 * command's DataPortal_Execute calls stored procedure Vendor.InventoryCategoryIsExists for that
 * vendor and keeps the scalar result. The static method then reads the result back from the
 * returned command.
 */
using Csla;
using FASTER.Application.Common;
using System;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable]
    public class VendorCategoryInfo : ReadOnlyBase<VendorCategoryInfo>
    {
        private VendorCategoryInfo() 
        { 
            /* Require use of factory method */
        }

        /// <summary>
        /// Called by VendorCategoryInfoList with a reader already positioned on a row. It does not
        /// call Read itself.
        /// </summary>
        internal VendorCategoryInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorCategoryInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorCategoryIDProperty = RegisterProperty<int>(typeof(VendorCategoryInfo), new PropertyInfo<int>("VendorCategoryID", "Vendor CategoryID"));
        public int VendorCategoryID
        {
            get { return GetProperty<int>(VendorCategoryIDProperty); }
        }

        /// <summary>
        /// Identity is the category ID alone. The vendor ID plays no part in it.
        /// </summary>
        protected override object GetIdValue()
        {
            return VendorCategoryID;
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorCategoryIDProperty, dr.GetInt32("VendorCategoryID"));
        }

        public static bool InventoryCategoryIsExists(int vendorID)
        {
            // DataPortal.Execute returns the command object as it stands after running, and this
            // may not be the instance passed in. That is why the flag is read from the returned
            // cmd.
            InventoryCategoryIsExistsCommand cmd = DataPortal.Execute(new InventoryCategoryIsExistsCommand(vendorID));
            return cmd.IsExists;
        }

        [Serializable]
        private class InventoryCategoryIsExistsCommand : CommandBase<InventoryCategoryIsExistsCommand>
        {
            public bool IsExists => _isExists;

            readonly int _vendorID;
            /// <summary>
            /// Starts as false, which is the answer callers get when the procedure gives back a
            /// null result.
            /// </summary>
            private bool _isExists = false;

            public InventoryCategoryIsExistsCommand(int vendorID)
            {
                _vendorID = vendorID;
            }
            protected override void DataPortal_Execute()
            {
                using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = zennotiaManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.InventoryCategoryIsExists"))
                    {
                        cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_VendorID", _vendorID));
                        var result = cmd.ExecuteScalar();
                        // A null result leaves the flag false. Any other value goes through
                        // Convert.ToBoolean, so a SQL bit or an integer 0 or 1 becomes false or
                        // true.
                        if (result != null)
                            _isExists = Convert.ToBoolean(result);
                    }
                }
            }
        }
    }
}
