/*
 * Holds a child list of AssetWarrantyFromTemplate objects. Fetch loads every warranty of an asset
 * through a stored procedure, building each item with the reader constructor. Insert writes only
 * the items that are still new, passing the asset ID and the meter list on to each one.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using Csla.Security;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetWarrantyListFromTemplate : BusinessListBase<AssetWarrantyListFromTemplate, AssetWarrantyFromTemplate>
    {
        public void AddWarranty(int assetID)
        {
            AssetWarrantyFromTemplate warranty = AssetWarrantyFromTemplate.NewChildAssetWarranty();

            // A warranty from NewChildAssetWarranty is added when it is new or not already in the
            // list.
            if (warranty.IsNew || !this.Contains(warranty))
            {
                this.Add(warranty);
            }
        }

        #region Factory

        internal static AssetWarrantyListFromTemplate NewAssetWarrantyList()
        {
            return new AssetWarrantyListFromTemplate();
        }

        private AssetWarrantyListFromTemplate()
        {
            this.MarkAsChild();
        }

        /// <summary>
        /// Returns this list, so a caller can create and fill the list in one expression.
        /// </summary>
        internal AssetWarrantyListFromTemplate Fetch(int incomingAssetID)
        {
            using (ZennotiaConnectionManager pm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = pm.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGetAllByAssetID"))
                {
                    cmd.Parameters.Add(pm.CreateParameter("@p_AssetID", incomingAssetID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Each item's constructor fetches its own cycle list and marks the
                            // item old.
                            this.Add(new AssetWarrantyFromTemplate(rdr));
                        }
                    }
                }
            }
            return this;
        }

        #endregion //Factory

        #region DataPortal

        internal void Insert(int assetID, AssetMeterListFromTemplate meterList)
        {
            // List change events are turned off during the loop, so the items' updates do not
            // raise a notification for each item. They are turned back on afterwards.
            this.RaiseListChangedEvents = false;
            foreach (AssetWarrantyFromTemplate warranty in this)
            {
                // Warranties loaded by Fetch are marked old, so only the ones added through
                // AddWarranty are inserted.
                if (warranty.IsNew)
                {
                    warranty.Insert(assetID, meterList);
                }

            }
            this.RaiseListChangedEvents = true;
        }

        #endregion //DataPortal
        
    }
}
