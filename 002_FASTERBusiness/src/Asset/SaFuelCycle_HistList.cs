/*
 * Holds the fuel cycle lines of one Sa_Hist record as a child list. DataPortal_Fetch runs the get
 * procedure for a history key and creates one item per row through the reader factory, so loaded
 * items arrive marked old. Add and Update merge caller values keyed by the pair of history key and
 * fuel key. Add appends an item when that pair is not yet present and otherwise overwrites the
 * values of the matching item.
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
    public class SaFuelCycle_HistList : BusinessListBase<SaFuelCycle_HistList, SaFuelCycle_Hist>
    {
        #region Authorization Methods

        /// <summary>
        /// Returns true unconditionally, so the guard in GetSaFuelCycle_HistList never throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        private SaFuelCycle_HistList()
        {
            MarkAsChild();
        }

        internal static SaFuelCycle_HistList NewSaFuelCycle_HistList()
        {
            return (DataPortal.CreateChild<SaFuelCycle_HistList>());
        }

        internal static SaFuelCycle_HistList GetSaFuelCycle_HistList(int saHistID)
        {
            if (!SaFuelCycle_HistList.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SaFuelCycle_HistList"));
            }
            return (DataPortal.Fetch<SaFuelCycle_HistList>(saHistID));
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // Change notifications are off while rows are added so bound consumers get no event
            // per row. They come back on once the reader and connection are disposed.
            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.SaFuelCycle_HistGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Sa_HistID", criteria));

                    using (var reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            // Each item reads only the current row; the while loop is what moves
                            // the reader forward.
                            SaFuelCycle_Hist item = SaFuelCycle_Hist.NewSaFuelCycle_Hist(reader);
                            this.Add(item);
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Every child whose history key and fuel key both match gets the four values through its
        /// setters, so the changes are tracked. Without a match, nothing changes. previousDue is a
        /// plain int, so this path cannot set PreviousDue to null.
        /// </summary>
        public void Update(int saHistID, int fuelID, int previousDue, int nextDue, int cycleLength, Nullable<int> doneAt)
        {
            foreach (var child in this)
            {
                if (saHistID.Equals(child.Sa_HistID) &&
                    fuelID.Equals(child.FuelID))
                {
                    child.PreviousDue = previousDue;
                    child.NextDue = nextDue;
                    child.CycleLength = cycleLength;
                    child.DoneAt = doneAt;
                }
            }
        }

        public void Add(int saHistID, int fuelID, int previousDue, int nextDue, int cycleLength, Nullable<int> doneAt)
        {
            // check if it's a existing
            SaFuelCycle_Hist item = SaFuelCycle_Hist.NewSaFuelCycle_Hist();
            item.Sa_HistID = saHistID;
            item.FuelID = fuelID;
            item.PreviousDue = previousDue;
            item.NextDue = nextDue;
            item.CycleLength = cycleLength;
            item.DoneAt = doneAt;

            // Example: with a child for history 8 and fuel 1, Add(8, 1, ...) updates that child
            // and discards the new item, while Add(8, 4, ...) appends a new one.
            if (this.Exists(item).Equals(false))
            {
                this.Add(item);
            }
            else
            {
                this.Update(saHistID, fuelID, previousDue, nextDue, cycleLength, doneAt);
            }
        }

        /// <summary>
        /// A linear scan on the history key and fuel key only; it returns true at the first child
        /// matching both and ignores all other values.
        /// </summary>
        public bool Exists(SaFuelCycle_Hist item)
        {
            foreach (var child in this)
            {
                if (item.Sa_HistID.Equals(child.Sa_HistID))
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
