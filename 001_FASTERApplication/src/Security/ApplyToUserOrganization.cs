/*
 * Defines a single organization-to-role mapping item and its list. ApplyToUser.SetValues turns
 * each item's Organization, RoleID and IsDefault into one row of the organization table. Both
 * types are created through the data portal as children of that root.
 */
using System;

using Csla;

namespace FASTER.Application.Security
{
    [Serializable]
    public class ApplyToUserOrganization : BusinessBase<ApplyToUserOrganization>
    {
        #region Business Methods

        /// <summary>
        /// String key, copied into the string Organization column of the insert table.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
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

        private ApplyToUserOrganization() { }   // require use of factory method        

        /// <summary>
        /// CreateChild runs through the data portal, which calls the private Child_Create below.
        /// </summary>
        public static ApplyToUserOrganization NewApplyToUserOrganization()
        {
            return DataPortal.CreateChild<ApplyToUserOrganization>();
        }

        /// <summary>
        /// The item is marked old, so it does not count as new, and marked as a child, so saving it
        /// directly is not allowed; the parent sends its values in the insert instead.
        /// </summary>
        private void Child_Create()
        {
            MarkOld();
            MarkAsChild();
        }
        #endregion
    }

    [Serializable]
    public class ApplyToUserOrganizationList : BusinessListBase<ApplyToUserOrganizationList, ApplyToUserOrganization>
    {
        #region Factory Methods

        private ApplyToUserOrganizationList() { }   // require use of factory method		

        /// <summary>
        /// Returns the child list stored in ApplyToUser's ApplyToUserOrganizationList property.
        /// </summary>
        public static ApplyToUserOrganizationList NewApplyToUserOrganizationList()
        {
            return DataPortal.CreateChild<ApplyToUserOrganizationList>();
        }

        #endregion
    }
}
