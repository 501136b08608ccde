/*
 * Collects the transmissions to be written for an asset built from a template and inserts them in
 * one pass. AddTransmission appends new child items, and Insert, called with the new asset's ID,
 * writes each item that is still new.
 */
using System;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTransmissionListFromTemplate : BusinessListBase<AssetTransmissionListFromTemplate, AssetTransmissionFromTemplate>
    {
        #region Business Methods

        public void AddTransmission(int assetID)
        {
            AssetTransmissionFromTemplate newAssetTransmission = AssetTransmissionFromTemplate.NewChildAssetTransmission();
            // Unsaved items share the identity value 0, so a new item is added without the
            // Contains check.
            if (newAssetTransmission.IsNew || !Contains(newAssetTransmission))
            {
                Add(newAssetTransmission);
            }
        }

        #endregion 

        #region Factory Methods
        internal static AssetTransmissionListFromTemplate NewAssetTransmissionList()
        {
            return new AssetTransmissionListFromTemplate();
        }
        #endregion

        #region Private Constructors
        /// <summary>
        /// Private constructor.
        /// </summary>
        private AssetTransmissionListFromTemplate()
        { /* require use of factory methods */
            // MarkAsChild ties the list to a parent object, so it is saved through that parent
            // rather than on its own.
            MarkAsChild();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Inserts transmissions...
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            // Switching off notifications avoids a ListChanged event for each item during the
            // inserts; if an item's Insert throws, the loop stops and notifications stay off.
            this.RaiseListChangedEvents = false;
            foreach (AssetTransmissionFromTemplate assetTransmission in this)
            {
                // Items built by the reader constructor are marked old and are passed over here.
                if (assetTransmission.IsNew)
                    assetTransmission.Insert(assetFromTemplateID);
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion 
}
}
