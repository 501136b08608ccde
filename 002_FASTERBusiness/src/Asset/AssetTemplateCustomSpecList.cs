/*
 * Holds the custom specification items of one asset as a CSLA editable list. Items are loaded by
 * asset ID through a stored procedure and built as existing child objects, and saving the list
 * passes each item's pending change to CSLA's child update.
 */
using System;
using System.Linq.Expressions;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTemplateCustomSpecList : BusinessListBase<AssetTemplateCustomSpecList, AssetTemplateCustomSpec>
    {
        #region Constructor

        private AssetTemplateCustomSpecList() { /* Require use of factory methods */ }

        #endregion

        #region Factory Methods
        public static AssetTemplateCustomSpecList GetAssetTemplateCustomSpecList(int assetID)
        {
            return DataPortal.Fetch<AssetTemplateCustomSpecList>(assetID);
        }

        #endregion

        #region DataPortal Functions

        protected void DataPortal_Fetch(int assetID)
        {
            // List-changed events are switched off while rows are added so each Add raises no
            // event, then switched back on after loading.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecGetAllByAssetID"))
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

        protected void Fetch(NullableDataReader rdr)
        {
            // Each row becomes a child marked as existing, so items that are not edited are not
            // inserted again when the list is saved.
            while (rdr.Read())
                Add(new AssetTemplateCustomSpec(rdr,true));

        }

        protected override void DataPortal_Update()
        {
            RaiseListChangedEvents = false;
            // Child_Update walks the items and their removed items, calling the matching child
            // insert, update or delete for each one.
            Child_Update();
            RaiseListChangedEvents = true;
        }

        #endregion

    }

}
