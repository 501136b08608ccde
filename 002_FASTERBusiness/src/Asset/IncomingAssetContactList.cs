/*
 * Holds the contacts of one incoming asset as a child list. AddContact puts new contacts in, and
 * the owning object calls Insert, passing the asset id, to write every contact still marked new.
 */
using System;
using System.Collections.Generic;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class IncomingAssetContactList : BusinessListBase<IncomingAssetContactList, IncomingAssetContact>
    {
        #region Business Methods

        public void AddContact(int assetID)
        {
            IncomingAssetContact contact = IncomingAssetContact.NewAssetContact();

            // Contains compares by ContactID, and unsaved contacts all share ContactID 0, so a new
            // contact is added without the Contains check.
            if (contact.IsNew || !this.Contains(contact))
                this.Add(contact);
        }

        #endregion

        #region Constructors

        internal static IncomingAssetContactList NewAssetContactList()
        { return new IncomingAssetContactList(); }

        /// <summary>
        /// Marked as a child, so the list is saved through its parent's call to Insert rather than
        /// on its own.
        /// </summary>
        private IncomingAssetContactList()
        { /* Require use of factory methods */
            MarkAsChild();
        }

        #endregion

        #region Shared methods

        /// <summary>
        /// Contacts that are no longer new are skipped, so calling this twice does not repeat
        /// inserts.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            // List-changed events are switched off while each contact saves and changes its own
            // state, then switched back on.
            RaiseListChangedEvents = false;
            using (IEnumerator<IncomingAssetContact> ie = this.GetEnumerator())
            {
                while (ie.MoveNext())
                {
                    IncomingAssetContact child = ie.Current;
                    if (child.IsNew)
                        child.Insert(incomingAssetID);
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
