/*
 * Keeps the meter-cycle history entries of one Sa_Hist record as a CSLA child list.
 * DataPortal_Fetch fills it from a single stored-procedure call by Sa_HistID. Add and Update treat
 * the pair of Sa_HistID and AssetMeterID as the key. Adding a pair already present overwrites the
 * existing entry instead of appending a duplicate.
 */
#pragma warning disable 1591
using FASTER.Application.Common;
using System;
using System.Security.Permissions;
using Csla;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child list of meter cycle history entries
    /// </summary>
    [Serializable()]
    public class SaMeterCycle_HistList : BusinessListBase<SaMeterCycle_HistList, SaMeterCycle_Hist>
    {

        #region Authorization Rules
        /// <summary>
        /// Returns true unconditionally, so the guard in GetSaMeterCycle_HistList never throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        private SaMeterCycle_HistList()
        {/* require use of factory method */
            // Marks the list as a child, so it is saved through its parent and not on its own.
            MarkAsChild();
        }

        internal static SaMeterCycle_HistList NewSaMeterCycle_HistList()
        {
            return DataPortal.CreateChild<SaMeterCycle_HistList>();
        }

        internal static SaMeterCycle_HistList GetSaMeterCycle_HistList(int saHistID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SaMeterCycle_HistList"));

            return DataPortal.Fetch<SaMeterCycle_HistList>(saHistID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// List-changed events are switched off while rows are added, so the Add for each row
        /// raises no event. They are switched back on after the reader and connection are closed.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Asset.SaMeterCycle_HistGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Sa_HistID", criteria));
                    using (FASTER.Application.Common.NullableDataReader rdr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            SaMeterCycle_Hist item = SaMeterCycle_Hist.NewSaMeterCycle_Hist(rdr);
                            this.Add(item);
                            
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion
        #region Utilities
        /// <summary>
        /// Overwrites the four values on every entry whose Sa_HistID and AssetMeterID both match.
        /// If none match, nothing changes.
        /// </summary>
        public void Update(int saHistID, int assetMeterID, int previousDue, int nextDue, int cycleLength, int? doneAt)
        {
            foreach (SaMeterCycle_Hist item in this)
            {
                if (saHistID.Equals(item.Sa_HistID) && assetMeterID.Equals(item.AssetMeterID))
                {
                    item.PreviousDue = previousDue;
                    item.NextDue = nextDue;
                    item.CycleLength = cycleLength;
                    item.DoneAt = doneAt;
                }
            }
        }

        /// <summary>
        /// Builds a candidate entry first, then either appends it or hands the values to Update.
        /// For example, with an entry for (5, 12) present, Add(5, 12, ...) updates that entry and
        /// discards the candidate, while Add(5, 13, ...) appends a new entry.
        /// </summary>
        public void Add(int saHistID, int assetMeterID, int previousDue, int nextDue, int cycleLength, int? doneAt)
        {
            SaMeterCycle_Hist item = SaMeterCycle_Hist.NewSaMeterCycle_Hist();
            item.Sa_HistID = saHistID;
            item.AssetMeterID = assetMeterID;
            item.PreviousDue = previousDue;
            item.NextDue = nextDue;
            item.CycleLength = cycleLength;
            item.DoneAt = doneAt;
            
            if (Exists(item).Equals(false))
                Add(item);
            else
                Update(saHistID, assetMeterID,  previousDue, nextDue, cycleLength, doneAt);
        }

        /// <summary>
        /// Matches on both IDs. An entry with the same Sa_HistID but a different AssetMeterID does
        /// not count as existing.
        /// </summary>
        public bool Exists(SaMeterCycle_Hist item)
        {
            foreach (SaMeterCycle_Hist pm in this)
            {
                if (item.Sa_HistID.Equals(pm.Sa_HistID))
                    if (item.AssetMeterID.Equals(pm.AssetMeterID))
                        return true;
            }
            return false;
        }
        #endregion
    }
}
