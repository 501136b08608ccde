/*
 * Loads every meter row of one asset template as child AssetTemplateMeter objects and saves the
 * changed children as a batch through the list.
 */
using System;
using System.Data;
using System.Transactions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;
namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTemplateMeterList : BusinessListBase<AssetTemplateMeterList, AssetTemplateMeter>
    {
        private AssetTemplateMeterList() { }

        public static AssetTemplateMeterList GetAssetTemplateMeterList(int assetID)
        {
            return DataPortal.Fetch<AssetTemplateMeterList>(assetID);
        }

        protected void DataPortal_Fetch(int assetID)
        {
            // ListChanged events are off while rows are added, so bound consumers are not notified
            // once per row; they are turned back on after loading.
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        this.Fetch(rdr);
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
            {
                // Each row becomes a child marked old, so list saves route it through its child
                // data portal methods.
                this.Add(new AssetTemplateMeter(rdr, true));
            }
        }
        protected override void DataPortal_Update()
        {
            this.RaiseListChangedEvents = false;
            // Child_Update from the base class saves the children while list change events are
            // suppressed.
            Child_Update();
            this.RaiseListChangedEvents = true;
        }
    }
}
