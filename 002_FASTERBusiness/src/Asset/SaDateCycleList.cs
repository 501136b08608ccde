/*
 * Holds the date-based cycles of one asset SA as an editable child list keyed by the pair
 * AssetSaID and DateCycleID. NewSaDateCycleList gives an empty list, and GetSaDateCycleList fills
 * one from a stored procedure, turning each row into a SaDateCycle. Add builds a new item and
 * calls Exists to look for its key. If the key is absent, the item is appended; otherwise the new
 * item is dropped and Update copies its values onto the existing entry, so a key never appears
 * twice through Add.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;
using Csla.Serialization;

using Csla.Serialization.Mobile;

using FASTER.Application;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    #region SaDateCycleList

    /// <summary>
    /// SaDateCycleList (editable child list).
    /// </summary>
    [Serializable]
    public class SaDateCycleList : BusinessListBase<SaDateCycleList, SaDateCycle>
    {
        #region Business Methods

        /// <summary>
        /// Checks if the current user can get an existing object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Access is granted to everyone, so the guard in GetSaDateCycleList passes for every
            // caller.
            return true;
        }

        private SaDateCycleList()
        {
            // Marking the list as a child makes CSLA save it through its parent.
            MarkAsChild();
        }

        internal static SaDateCycleList NewSaDateCycleList()
        {
            // Used when the parent is new and has no stored cycles yet.
            return DataPortal.CreateChild<SaDateCycleList>();
        }

        internal static SaDateCycleList GetSaDateCycleList(Int32 assetSaId)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SaDateCycleList"));
            }

            return DataPortal.Fetch<SaDateCycleList>(assetSaId);
        }

        private void DataPortal_Fetch(Int32 criteria)
        {
            // Change events are muted so adding rows raises no per-row notifications.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Rows arrive through the reader factory, whose Fetch marks each item
                            // old.
                            Add(SaDateCycle.NewSaDateCycle(rdr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Every entry whose AssetSaID and DateCycleID both match gets all three values
        /// overwritten.
        /// </summary>
        public void Update(int assetSaID, int dateCycleID, DateTime previousDue, DateTime nextDue, int cycleLength)
        {
            foreach (SaDateCycle item in this)
            {
                if ((assetSaID.Equals(item.AssetSaID))
                        && (dateCycleID.Equals(item.DateCycleID)))
                {
                    item.PreviousDue = previousDue;
                    item.NextDue = nextDue;
                    item.CycleLength = cycleLength;
                }
            }
        }

        public void Add(int assetSaID, int dateCycleID, DateTime previousDue, DateTime nextDue, int cycleLength)
        {
            // The item is built in full before the key check, even when it ends up discarded.
            SaDateCycle item = SaDateCycle.NewSaDateCycle();
            item.AssetSaID = assetSaID;
            item.DateCycleID = dateCycleID;
            item.PreviousDue = previousDue;
            item.NextDue = nextDue;
            item.CycleLength = cycleLength;
            // Example: if (5, 2) is already present, calling Add(5, 2, …) updates that entry;
            // Add(5, 3, …) appends a new one.
            if (this.Exists(item).Equals(false))
                this.Add(item);
            else
                this.Update(assetSaID, dateCycleID, previousDue, nextDue, cycleLength);
        }

        /// <summary>
        /// Compares only the two key fields, so two items with the same keys but different dates
        /// count as the same entry.
        /// </summary>
        public bool Exists(SaDateCycle item)
        {
            foreach (SaDateCycle actual in this)
            {
                // The list is keyed by AssetSaID and DateCycleID
                if (item.AssetSaID.Equals(actual.AssetSaID))
                    if (item.DateCycleID.Equals(actual.DateCycleID))
                        return true;
            }

            return false;
        }

        #endregion // Business Methods
    }

    #endregion // SaDateCycleList

}
