/*
 * Holds the PM cycles of one asset PM record as a child list: Fetch loads the existing cycles for
 * an AssetPmID, AddPm appends new ones, and Insert saves only those still new.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetPmCycleListFromTemplate : BusinessListBase<AssetPmCycleListFromTemplate, AssetPmCycleFromTemplate>
    {
        public void AddPm(int assetID)
        {
            // create a new pm cycle and add to the list
            AssetPmCycleFromTemplate obj = AssetPmCycleFromTemplate.NewAssetPmCycle();
            // Every unsaved cycle has AssetPmID 0, so a new one is added without the Contains check.
            if (obj.IsNew || !this.Contains(obj))
            {
                Add(obj);
            }
        }
        #region Factory Methods
        /// <summary>
        /// Creates an empty list; the private constructor marks it as a child.
        /// </summary>
        internal static AssetPmCycleListFromTemplate NewAssetPmCycleList()
        {
            return new AssetPmCycleListFromTemplate();
        }
        #endregion
        #region Constructors

        private AssetPmCycleListFromTemplate()
        {
            // prevent direct create
            MarkAsChild();
        }

        #endregion

        #region Data Access
        /// <summary>
        /// Runs AssetPmCyclesGetAllByAssetPmID and adds one old child for each returned row; an
        /// empty result leaves the list unchanged.
        /// </summary>
        internal void Fetch(int assetPmID)
        {
           
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetPmID"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter
                        ("@p_AssetPmID", assetPmID));
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            while (dr.Read())
                            {
                                this.Add(new AssetPmCycleFromTemplate(dr));
                            }
                        }
                    }
                }
            
        }
        internal void Insert(int assetID, int assetPmID, AssetMeterListFromTemplate meterList)
        {
            // List-changed notifications are turned off while the items are saved and turned back
            // on afterwards.
            RaiseListChangedEvents = false;
            foreach (AssetPmCycleFromTemplate obj in this)
            {
                // Items loaded by Fetch are old and are skipped; each new item gets the same asset
                // ID, PM record ID and meter list.
                if (obj.IsNew)
                {
                    obj.Insert(assetID, assetPmID, meterList);
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
