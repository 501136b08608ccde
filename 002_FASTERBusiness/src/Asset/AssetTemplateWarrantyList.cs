/*
 * Loads every warranty for one asset as a list of AssetTemplateWarranty children and saves changes
 * to them. Both fetching and saving turn off list change events while they run, so the list does
 * not raise events for each item added or updated.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetTemplateWarrantyList : BusinessListBase<AssetTemplateWarrantyList, AssetTemplateWarranty>
    {
        #region Private Constructor

        private AssetTemplateWarrantyList() { }

        #endregion

        #region Factory Methods

        public static AssetTemplateWarrantyList GetAssetTemplateWarrantyList(int assetID)
        {
            return DataPortal.Fetch<AssetTemplateWarrantyList>(assetID);

        }

        #endregion

        #region DataPortal methods

        protected void DataPortal_Fetch(int assetID)
        {
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyGetAllByAssetID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }

            RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Adds one child for each remaining row in the reader. An empty result leaves the list
        /// empty.
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
            {
                // Each child is built directly from the current row with a true flag, whose effect
                // depends on the AssetTemplateWarranty constructor.
                Add(new AssetTemplateWarranty(rdr, true));
            }
        }

        //================== Update Methods =====================
        protected override void DataPortal_Update()
        {
            RaiseListChangedEvents = false;
            // Updates the child items through CSLA's Child_Update, which saves each child that
            // needs it.
            Child_Update();
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
