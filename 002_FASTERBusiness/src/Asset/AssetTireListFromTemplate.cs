using System;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child list of tires that are inserted together under one new asset ID.
    /// </summary>
    [Serializable]
    public class AssetTireListFromTemplate : BusinessListBase<AssetTireListFromTemplate, AssetTireFromTemplate>
    {
        #region Business Methods

        /// <summary>
        /// The assetID argument is not used here.
        /// </summary>
        public void AddTire(int assetID)
        {
            AssetTireFromTemplate newAssetTire = AssetTireFromTemplate.NewChildAssetTire();
            // New tires all share the ID 0 before they are saved, so a new tire is added without
            // the Contains check.
            if (newAssetTire.IsNew || !Contains(newAssetTire))
            {
                Add(newAssetTire);
            }
        }

        #endregion 

        #region Factory Methods
        internal static AssetTireListFromTemplate NewAssetTireList()
        {
            return new AssetTireListFromTemplate();
        }
        #endregion

        #region Private Constructors
        /// <summary>
        /// Private constructor.
        /// </summary>
        private AssetTireListFromTemplate()
        { /* require use of factory methods */
            MarkAsChild();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Inserts tires...
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            // List-changed events are switched off while saving so that reloading the IDs does not
            // fire notifications. If Insert throws, they stay off.
            this.RaiseListChangedEvents = false;
            foreach (AssetTireFromTemplate assetTire in this)
            {
                // Only new tires are inserted, and items that are already old are skipped.
                if (assetTire.IsNew)
                    assetTire.Insert(assetFromTemplateID);
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion 
    }
}
