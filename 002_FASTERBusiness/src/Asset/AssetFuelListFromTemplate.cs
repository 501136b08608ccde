using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetFuelListFromTemplate : BusinessListBase<AssetFuelListFromTemplate, AssetFuelFromTemplate>
    {
        #region Factory Methods

        /// <summary>
        /// The assetID argument is not used; each call adds a fresh entry with default values.
        /// </summary>
        public void AddFuel(int assetID)
        {
            AssetFuelFromTemplate af = AssetFuelFromTemplate.NewAssetFuel();
            // Every call adds an entry; a new entry's identity is "0:0", so Contains would refuse
            // it while an earlier entry has no fuel set.
            Add(af);
        }

        internal static AssetFuelListFromTemplate NewAssetFuelList()
        {
            return new AssetFuelListFromTemplate();
        }

        private AssetFuelListFromTemplate()
        {
            /* Child of Asset */
            MarkAsChild();
        }

        #endregion

        #region Data Access

        internal void Insert(int assetFromTemplateID)
        {
            // List change events are turned off while the entries are saved and turned back on
            // afterwards; if an insert throws, they stay off.
            RaiseListChangedEvents = false;
            foreach (AssetFuelFromTemplate af in this)
                if (af.IsNew)
                    af.Insert(assetFromTemplateID);
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
