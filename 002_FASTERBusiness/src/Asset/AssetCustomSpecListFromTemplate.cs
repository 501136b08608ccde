using System;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child collection of template custom specifications; it only inserts new entries and never
    /// deletes or updates them.
    /// </summary>
    [Serializable]
    public class AssetCustomSpecListFromTemplate : BusinessListBase<AssetCustomSpecListFromTemplate, AssetCustomSpecFromTemplate>
    {
        #region Factory Methods

        /// <summary>
        /// The assetID argument is not used. Each call creates a new entry with ID 0, the identity
        /// of every unsaved entry, so a new entry is added without the Contains check.
        /// </summary>
        public void AddCustomSpec(int assetID)
        {
            AssetCustomSpecFromTemplate assetCustomSpec = AssetCustomSpecFromTemplate.NewAssetCustomSpec();
            if(assetCustomSpec.IsNew || !base.Contains(assetCustomSpec))
            {
                base.Add(assetCustomSpec);
            }
        }

        internal static AssetCustomSpecListFromTemplate NewAssetCustomSpecList()
        {
            return new AssetCustomSpecListFromTemplate();
        }

        private AssetCustomSpecListFromTemplate()
        {
            MarkAsChild();
        }
        #endregion

        /// <summary>
        /// List change events are turned off during the loop and turned back on after it. If an
        /// item throws, they stay off.
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            RaiseListChangedEvents = false;
            foreach (AssetCustomSpecFromTemplate item in this)
            {
                // Only new entries are written; reader-built entries are marked old and are
                // skipped.
                if(item.IsNew)
                {
                    item.Insert(assetFromTemplateID);
                }
            }
            RaiseListChangedEvents = true;
        }
    }
}
