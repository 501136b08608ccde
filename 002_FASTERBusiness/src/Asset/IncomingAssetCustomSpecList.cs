/*
 * Keeps the custom specification children of an incoming asset. AddCustomSpec appends a spec
 * created through the data portal. Insert, given the asset's ID, saves each spec that is still new
 * through that spec's own Insert, which also stores the generated key and marks it old.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Principal;
using System.Security.Permissions;

using Csla;
using Csla.Data;
using Csla.Security;


namespace FASTER.Business.Asset
{
    [Serializable]
    public class IncomingAssetCustomSpecList : BusinessListBase<IncomingAssetCustomSpecList, IncomingAssetCustomSpec>
    {
        #region Factory Methods

        public void AddCustomSpec(int assetID)
        {

            IncomingAssetCustomSpec wkcustomSpec = IncomingAssetCustomSpec.NewAssetCustomSpec();

            // Contains compares by CustomSpecID, which is 0 for every unsaved spec, so a new spec
            // is added without the Contains check.
            if (wkcustomSpec.IsNew || !this.Contains(wkcustomSpec))
            {
                this.Add(wkcustomSpec);
            }
        }
        internal static IncomingAssetCustomSpecList NewAssetCustomSpecList()
        {
            return new IncomingAssetCustomSpecList();
        }
        private IncomingAssetCustomSpecList()
        {
            MarkAsChild();
        }

        #endregion

        #region InsertChildren
        // called by parent
        internal void Insert(int incomingAssetID)
        {
            // List-changed notifications are switched off while the loop runs and switched back on
            // afterwards, so the state changes made by each item's Insert do not raise events.
            this.RaiseListChangedEvents = false;
            foreach (IncomingAssetCustomSpec item in this)
            {
                // Specs that are already saved are skipped, so calling Insert again writes only
                // the specs added since.
                if (item.IsNew)
                {
                    item.Insert(incomingAssetID);
                }
            }
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
