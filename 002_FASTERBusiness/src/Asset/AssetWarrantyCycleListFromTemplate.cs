using System;
using System.Security;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using Csla;
using Csla.Validation;
using FASTER.Application.Resources;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetWarrantyCycleListFromTemplate (editable child list).<br/>
    /// This is a generated <see cref="AssetWarrantyCycleListFromTemplate"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a child collection.<br/>
    /// The items of the collection are <see cref="AssetWarrantyCycleFromTemplate"/> objects.
    /// </remarks>
    [Serializable]
    public class AssetWarrantyCycleListFromTemplate : BusinessListBase<AssetWarrantyCycleListFromTemplate, AssetWarrantyCycleFromTemplate>
    {
        #region Methods
        /// <summary>
        /// Add a new WarrantyCycle to the collection
        /// </summary>
        public void AddWarrantyCycle(int assetID)
        {
            // Every new cycle has the default ID 0 and compares equal to other unsaved cycles,
            // so a new cycle is added without the Contains check.
            var item = AssetWarrantyCycleFromTemplate.NewChildAssetWarrantyCycle();
            if (item.IsNew || !Contains(item))
            {
                Add(item);
            }
        }
      

        #endregion

        #region Factory Methods
        internal static AssetWarrantyCycleListFromTemplate NewAssetWarrantyList()
        {
            return new AssetWarrantyCycleListFromTemplate();
        }

        private AssetWarrantyCycleListFromTemplate() { MarkAsChild(); }
      
        #endregion
    
        #region Data Access

        /// <summary>
        /// Rows are added as existing children; list change events stay on here.
        /// </summary>
        internal void Fetch(int assetWarrantyID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyCyclesGetAllByAssetWarrantyID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetWarrantyCycleFromTemplate(dr));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only new cycles are inserted, all with the same warranty ID and meter list.
        /// </summary>
        internal void Insert(int assetWarrantyID, AssetMeterListFromTemplate meterList)
        {
            RaiseListChangedEvents = false;
            foreach (var child in ((IEnumerable<AssetWarrantyCycleFromTemplate>)this))
            {
                if (child.IsNew)
                {
                    child.Insert(assetWarrantyID, meterList);
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
