/*
 * Defines a single maintenance-shop-to-role mapping item and its list. ApplyToUser.SetValues
 * copies each item's MaintShop, RoleID and IsDefault into one row of the maintenance shop table.
 * Items and list both come from the data portal as children.
 */
using System;

using Csla;

namespace FASTER.Application.Security
{
    [Serializable]
    public class ApplyToUserMaintShop : BusinessBase<ApplyToUserMaintShop>
    {
        #region Business Methods

        /// <summary>
        /// String key, copied into the string MaintShop column of the insert table.
        /// </summary>
        private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
            set { SetProperty(MaintShopProperty, value); }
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

        private ApplyToUserMaintShop() { }   // require use of factory method        

        /// <summary>
        /// The data portal constructs the item through the private constructor and then calls
        /// Child_Create.
        /// </summary>
        public static ApplyToUserMaintShop NewApplyToUserMaintShop()
        {
            return DataPortal.CreateChild<ApplyToUserMaintShop>();
        }

        /// <summary>
        /// MarkOld clears the new and dirty state, and MarkAsChild stops the item from being saved
        /// directly; its values reach the database only through the parent's insert.
        /// </summary>
        private void Child_Create()
        {
            MarkOld();
            MarkAsChild();
        }
        #endregion
    }

    [Serializable]
    public class ApplyToUserMaintShopList : BusinessListBase<ApplyToUserMaintShopList, ApplyToUserMaintShop>
    {
        #region Factory Methods

        private ApplyToUserMaintShopList() { }   // require use of factory method		

        /// <summary>
        /// Returns the child list held by ApplyToUser's ApplyToUserMaintShopList property.
        /// </summary>
        public static ApplyToUserMaintShopList NewApplyToUserMaintShopList()
        {
            return DataPortal.CreateChild<ApplyToUserMaintShopList>();
        }

        #endregion
    }
}
