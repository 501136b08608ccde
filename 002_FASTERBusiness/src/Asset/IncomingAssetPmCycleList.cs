/*
 * Holds the incoming-asset PM cycles for one PM and drives their loading and saving. Fetch adds
 * one existing child for each row returned for an AssetPmID. Insert saves the new items and Update
 * saves the dirty ones, with list-changed notifications switched off while the items are walked.
 */
using System;
using System.Security;
using Csla;
using CommandWrapper = FASTER.Application.Common.CommandWrapper;
using NullableDataReader = FASTER.Application.Common.NullableDataReader;
using ZennotiaConnectionManager = FASTER.Application.Common.ZennotiaConnectionManager;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;

namespace FASTER.Business.Asset
{
    /// <summary>The list of IncomingAssetPmCycle. This class inherits from BusinessListBase</summary>
    [Serializable]
    public class IncomingAssetPmCycleList : BusinessListBase<IncomingAssetPmCycleList, IncomingAssetPmCycle>
    {
        /// <summary>Adds a new pm to the list</summary>
        /// <param name="assetID"> This is the primary key that uniquely identifies the object.</param>
        public void AddPm(int assetID)
        {
            // Contains compares by identity, which is AssetPmID. New items all share the default
            // ID, so a new item is added without the Contains check.
            IncomingAssetPmCycle c = IncomingAssetPmCycle.NewAssetPmCycle();
            if (c.IsNew || !Contains(c))
            {
                Add(c);
            }
        }

        #region Constructor/Destructor

        /// <summary>
        /// This is the internal factory; the private constructor marks every list as a child of its
        /// owner.
        /// </summary>
        internal static IncomingAssetPmCycleList NewAssetPmCycleList()
        {
            return new IncomingAssetPmCycleList();
        }

        private IncomingAssetPmCycleList()
        {
            MarkAsChild();
        }
        #endregion

        #region Data Access
        internal void Fetch(int assetPmID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetPmID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Each row becomes an existing, clean child through the reader
                            // constructor.
                            Add(new IncomingAssetPmCycle(rdr));
                        }
                    }
                }
            }
        }

        internal void Insert(int incomingAssetID, int assetPmID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // Notifications are suppressed so saving items does not raise a ListChanged event for
            // each item; they are turned back on after the loop.
            RaiseListChangedEvents = false;
            foreach (IncomingAssetPmCycle item in this)
            {
                if (item.IsNew)
                {
                    item.Insert(incomingAssetID, assetPmID, incomingAssetMeterList);
                }
            }
            RaiseListChangedEvents = true;
        }

        internal void Update(int incomingAssetID, int assetPmID)
        {
            RaiseListChangedEvents = false;
            foreach (IncomingAssetPmCycle item in this)
            {
                // Only items with changes are passed to their Update; fetched items that were not
                // touched are skipped.
                if (item.IsDirty)
                {
                    item.Update(incomingAssetID, assetPmID);
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
