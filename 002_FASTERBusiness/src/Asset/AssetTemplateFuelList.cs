/*
 * Holds the fuel rows of one asset template as child AssetTemplateFuel objects: the fetch runs
 * faster.AssetFuelGet with only the asset ID and wraps every returned row, and saving hands each
 * changed or removed child to CSLA's Child_Update.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetTemplateFuelList : BusinessListBase<AssetTemplateFuelList, AssetTemplateFuel>
    {
        #region Factory Methods

        private AssetTemplateFuelList() { }

        public static AssetTemplateFuelList GetAssetTemplateFuelList(int assetID)
        {
            return DataPortal.Fetch<AssetTemplateFuelList>(assetID);
        }

        protected void DataPortal_Fetch(int assetID)
        {
            // List-changed events are turned off while rows are added so bound consumers are not
            // notified once per row, and turned back on afterwards.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }
            
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reads until the reader is exhausted; zero rows leave an empty list.
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
                Add(new AssetTemplateFuel(rdr, true));
        }

        protected override void DataPortal_Update()
        {
            RaiseListChangedEvents = false;
            Child_Update();
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
