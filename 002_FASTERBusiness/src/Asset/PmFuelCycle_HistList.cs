/*
 * Holds the fuel cycle lines of one Pm_Hist record as a child list. DataPortal_Fetch runs the get
 * procedure for a history key and turns each row into an item through the reader factory, so every
 * loaded item is marked old. Add and Update let callers merge values keyed by the pair of history
 * key and fuel key. Add appends a new item when that pair is absent and otherwise overwrites the
 * values on the matching item.
 */
using System;
using System.Data;
using FASTER.Application;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class PmFuelCycle_HistList : BusinessListBase<PmFuelCycle_HistList, PmFuelCycle_Hist>
    {
        #region Authorization Methods

        /// <summary>
        /// Returns true unconditionally, so the guard in GetPmFuelCycle_HistList never throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        private PmFuelCycle_HistList()
        {
            MarkAsChild();
        }

        internal static PmFuelCycle_HistList NewPmFuelCycle_HistList()
        {
            return (DataPortal.CreateChild<PmFuelCycle_HistList>());
        }

        internal static PmFuelCycle_HistList GetPmFuelCycle_HistList(int pmHistID)
        {
            if (!PmFuelCycle_HistList.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmFuelCycle_HistList"));
            }
            return (DataPortal.Fetch<PmFuelCycle_HistList>(pmHistID));
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // List change events are off while rows are added, so bound consumers are not notified
            // once per row. They are switched back on after the reader and connection are
            // disposed.
            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.PmFuelCycle_HistGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm_HistID", criteria));

                    using (var reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            // Each item reads only the current row; this loop is what advances the
                            // reader.
                            PmFuelCycle_Hist item = PmFuelCycle_Hist.NewPmFuelCycle_Hist(reader);
                            this.Add(item);
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Every child whose history key and fuel key both match receives the four values through
        /// its property setters, so changes are tracked as edits. With no match, nothing changes.
        /// previousDue is a plain int here, so this path cannot clear PreviousDue.
        /// </summary>
        public void Update(int pmHistID, int fuelID, int previousDue, int nextDue, int cycleLength, Nullable<int> doneAt)
        {
            foreach (var child in this)
            {
                if (pmHistID.Equals(child.Pm_HistID) &&
                    fuelID.Equals(child.FuelID))
                {
                    child.PreviousDue = previousDue;
                    child.NextDue = nextDue;
                    child.CycleLength = cycleLength;
                    child.DoneAt = doneAt;
                }
            }
        }

        public void Add(int pmHistID, int fuelID, int previousDue, int nextDue, int cycleLength, Nullable<int> doneAt)
        {
            // check if it's a existing
            PmFuelCycle_Hist item = PmFuelCycle_Hist.NewPmFuelCycle_Hist();
            item.Pm_HistID = pmHistID;
            item.FuelID = fuelID;
            item.PreviousDue = previousDue;
            item.NextDue = nextDue;
            item.CycleLength = cycleLength;
            item.DoneAt = doneAt;

            // Example: with a child for history 5 and fuel 2, Add(5, 2, ...) updates that child
            // and drops the new item, while Add(5, 3, ...) appends a new one.
            if (this.Exists(item).Equals(false))
            {
                this.Add(item);
            }
            else
            {
                this.Update(pmHistID, fuelID, previousDue, nextDue, cycleLength, doneAt);
            }
        }

        /// <summary>
        /// A linear scan comparing only the history key and the fuel key; the other values on the
        /// item are ignored, and the first match returns true.
        /// </summary>
        public bool Exists(PmFuelCycle_Hist item)
        {
            foreach (var child in this)
            {
                if (item.Pm_HistID.Equals(child.Pm_HistID))
                {
                    if (item.FuelID.Equals(child.FuelID))
                        return true;
                }
            }
            return false;
        }
        #endregion
    }
}
