/*
 * Defines a single domain-to-role mapping item and the list that holds such items.
 * ApplyToUser.SetValues reads each item's DomainID, RoleID and IsDefault into one table row. Both
 * the item and the list are created through the data portal as child objects.
 */
using System;

using Csla;

namespace FASTER.Application.Security
{
    [Serializable]
    public class ApplyToUserDomain : BusinessBase<ApplyToUserDomain>
    {
        #region Business Methods

        /// <summary>
        /// Copied into the int DomainID column of the insert table.
        /// </summary>
        private static readonly PropertyInfo<int> DomainIDProperty = RegisterProperty<int>(c => c.DomainID);
        public int DomainID
        {
            get { return GetProperty(DomainIDProperty); }
            set { SetProperty(DomainIDProperty, value); }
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

        private ApplyToUserDomain() { }   // require use of factory method        

        /// <summary>
        /// DataPortal.CreateChild calls the private Child_Create below by reflection.
        /// </summary>
        public static ApplyToUserDomain NewApplyToUserDomain()
        {
            return DataPortal.CreateChild<ApplyToUserDomain>();
        }

        /// <summary>
        /// MarkOld clears the new and dirty flags, so the item counts as an existing record.
        /// MarkAsChild ties the item to a parent, so it cannot be saved on its own; the parent's
        /// insert copies its values instead.
        /// </summary>
        private void Child_Create()
        {
            MarkOld();
            MarkAsChild();
        }
        #endregion
    }

    [Serializable]
    public class ApplyToUserDomainList : BusinessListBase<ApplyToUserDomainList, ApplyToUserDomain>
    {
        #region Factory Methods

        private ApplyToUserDomainList() { }   // require use of factory method		

        /// <summary>
        /// Returns a child list that the ApplyToUser root holds in its ApplyToUserDomainList
        /// property.
        /// </summary>
        public static ApplyToUserDomainList NewApplyToUserDomainList()
        {
            return DataPortal.CreateChild<ApplyToUserDomainList>();
        }

        #endregion
    }
}
