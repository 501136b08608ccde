/*
 * Defines a single storeroom-to-role mapping item and its list. ApplyToUser.SetValues copies each
 * item's Storeroom, RoleID and IsDefault into one row of the storeroom table. Items and list are
 * both created through the data portal as children.
 */
using System;

using Csla;

namespace FASTER.Application.Security
{
    [Serializable]
    public class ApplyToUserStoreroom : BusinessBase<ApplyToUserStoreroom>
    {
        #region Business Methods

        /// <summary>
        /// String key, copied into the string Storeroom column of the insert table.
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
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

        private ApplyToUserStoreroom() { }   // require use of factory method        

        /// <summary>
        /// The data portal builds the item and then invokes the private Child_Create below.
        /// </summary>
        public static ApplyToUserStoreroom NewApplyToUserStoreroom()
        {
            return DataPortal.CreateChild<ApplyToUserStoreroom>();
        }

        /// <summary>
        /// MarkOld makes the item count as an existing record, not a new one. MarkAsChild means
        /// only the parent can save it, which the parent does by copying its values into the
        /// insert.
        /// </summary>
        private void Child_Create()
        {
            MarkOld();
            MarkAsChild();
        }
        #endregion
    }

    [Serializable]
    public class ApplyToUserStoreroomList : BusinessListBase<ApplyToUserStoreroomList, ApplyToUserStoreroom>
    {
        #region Factory Methods

        private ApplyToUserStoreroomList() { }   // require use of factory method		

        /// <summary>
        /// Returns the child list held in ApplyToUser's ApplyToUserStoreroomList property.
        /// </summary>
        public static ApplyToUserStoreroomList NewApplyToUserStoreroomList()
        {
            return DataPortal.CreateChild<ApplyToUserStoreroomList>();
        }

        #endregion
    }
}
