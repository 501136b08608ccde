/*
 * Defines a single fuel-site-to-role mapping item and its list. ApplyToUser.SetValues reads
 * VendorFuelSiteID, RoleID and IsDefault from each item into one row of the fuel-site table. Items
 * and list are created through the data portal as children.
 */
using System;

using Csla;

namespace FASTER.Application.Security
{
    [Serializable]
    public class ApplyToUserFuelSite : BusinessBase<ApplyToUserFuelSite>
    {
        #region Business Methods

        /// <summary>
        /// Integer key that ends up in the int VendorFuelSiteID column of the insert table.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(c => c.VendorFuelSiteID);
        public int VendorFuelSiteID
        {
            get { return GetProperty(VendorFuelSiteIDProperty); }
            set { SetProperty(VendorFuelSiteIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RoleIDProperty = RegisterProperty<int>(c => c.RoleID);
        public int RoleID
        {
            get { return GetProperty(RoleIDProperty); }
            set { SetProperty(RoleIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }
        #endregion

        #region Factory Methods

        private ApplyToUserFuelSite() { }   // require use of factory method        

        /// <summary>
        /// CreateChild goes through the data portal, which invokes the private Child_Create below.
        /// </summary>
        public static ApplyToUserFuelSite NewApplyToUserFuelSite()
        {
            return DataPortal.CreateChild<ApplyToUserFuelSite>();
        }

        /// <summary>
        /// The item is marked old, so it is not treated as new. It is also marked as a child, so
        /// only its parent can save it, which the parent does by copying its values into the insert
        /// table.
        /// </summary>
        private void Child_Create()
        {
            MarkOld();
            MarkAsChild();
        }
        #endregion
    }

    [Serializable]
    public class ApplyToUserFuelSiteList : BusinessListBase<ApplyToUserFuelSiteList, ApplyToUserFuelSite>
    {
        #region Factory Methods

        private ApplyToUserFuelSiteList() { }   // require use of factory method		

        /// <summary>
        /// Creates the child collection that ApplyToUser exposes as ApplyToUserFuelSiteList.
        /// </summary>
        public static ApplyToUserFuelSiteList NewApplyToUserFuelSiteList()
        {
            return DataPortal.CreateChild<ApplyToUserFuelSiteList>();
        }

        #endregion
    }
}
