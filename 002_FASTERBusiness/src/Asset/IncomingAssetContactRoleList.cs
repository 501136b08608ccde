/*
 * Holds the roles of one asset contact as a child list. AddContactRole adds new blank roles, and
 * RemoveContactRole removes one by its AssetRoleID. Insert, called from
 * IncomingAssetContact.Insert once the ContactID is known, writes every role still marked new.
 */
using System;
using System.Collections.Generic;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class IncomingAssetContactRoleList : BusinessListBase<IncomingAssetContactRoleList, IncomingAssetContactRole>
    {
        #region Business Methods

        public void AddContactRole()
        {
            IncomingAssetContactRole role = IncomingAssetContactRole.NewAssetContactRole();

            // Contains compares by the composite id, and two blank roles both have id ":", so a
            // new role is added without the Contains check.
            if (role.IsNew || !this.Contains(role))
                this.Add(role);
        }

        /// <summary>
        /// Only the first role with a matching AssetRoleID is removed, and a role whose AssetRoleID
        /// is null never matches.
        /// </summary>
        public void RemoveContactRole(int assetRoleID)
        {
            foreach (IncomingAssetContactRole role in this)
                if (role.AssetRoleID == assetRoleID)
                {
                    Remove(role);
                    // Leaving the loop right after Remove matters, because continuing a foreach
                    // over a collection that has just changed would throw.
                    break;
                }
        }

        #endregion

        #region Constructors

        internal static IncomingAssetContactRoleList NewAssetContactRoleList()
        { return new IncomingAssetContactRoleList(); }

        private IncomingAssetContactRoleList()
        { /* Require use of factory methods */
            MarkAsChild();
        }

        #endregion

        #region Shared methods

        /// <summary>
        /// Roles already marked old are skipped, and list-changed events stay off while each role
        /// changes its own state.
        /// </summary>
        internal void Insert(int contactID)
        {
            RaiseListChangedEvents = false;
            using (IEnumerator<IncomingAssetContactRole> ie = this.GetEnumerator())
            {
                while (ie.MoveNext())
                {
                    IncomingAssetContactRole child = ie.Current;
                    if (child.IsNew)
                        child.Insert(contactID);

                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
