using FASTER.Application.Common;
using System;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Represents a list of AssetMeter objects.
    /// </summary>
    [Serializable]
    public class AssetMeterListFromTemplate : Csla.BusinessListBase<AssetMeterListFromTemplate, AssetMeterFromTemplate>
    {
        /// <summary>
        /// Adds the meter.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        public void AddMeter(int assetID)
        {
            // The new meter is a child object created through DataPortal.CreateChild, saved with the
            // list's parent. The assetID argument is not used.
            AssetMeterFromTemplate meter = AssetMeterFromTemplate.NewChildAssetMeterFromTemplate();
            // Every unsaved meter has the identity "AssetID:MeterTypeID" of default values, so a
            // new meter is added without the Contains check.
            if (meter.IsNew || !this.Contains(meter))
                this.Add(meter);            
        }

        /// <summary>
        /// Creates a new object.
        /// </summary>
        internal static AssetMeterListFromTemplate NewAssetMeterList()
        {
            return new AssetMeterListFromTemplate();
        }

        /// <summary>
        /// Prevents a default instance of the <see cref=" AssetMeterList"/> class from being created.
        /// </summary>
        private AssetMeterListFromTemplate()
        {
            // The list is a child, so it is saved through its parent asset and never on its own.
            MarkAsChild();
        }

        #region DatabaseHandler

        /// <summary>
        /// Inserts the new meters of the list.
        /// </summary>
        /// <param name="assetFromTemplateID">The asset ID.</param>
        internal void Insert(int assetFromTemplateID)
        {
            // List-change events are turned off so that property changes during the inserts do not
            // notify bound controls once per item.
            RaiseListChangedEvents = false;
            foreach (AssetMeterFromTemplate meter in this)
            {
                // Only new meters are written. Meters loaded from the database are marked old and
                // are skipped.
                if (meter.IsNew)
                {
                    meter.Insert(assetFromTemplateID);
                }
            }
            // Not restored if an insert throws, because there is no try/finally around the loop.
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
