/*
 * Holds the date cycles recorded against one SA history entry as an editable child list keyed by
 * Sa_HistID and DateCycleID. GetSaDateCycle_HistList loads rows for a history ID through a stored
 * procedure. NewSaDateCycle_HistList gives an empty list to fill with Add. Add builds a complete
 * item and asks Exists whether its key is present. If it is absent, the item is appended; if
 * present, the item is dropped and Update overwrites the matching entry, so a key is never doubled
 * through Add.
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
    #region SaDateCycle_HistList

    /// <summary>
    /// SaDateCycle_HistList (editable child list).
    /// </summary>
    [Serializable]
    public class SaDateCycle_HistList : BusinessListBase<SaDateCycle_HistList, SaDateCycle_Hist>
    {
        #region Business Methods

        /// <summary>
        /// Checks if the current user can get an existing object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Access is granted to everyone, so the guard below passes for every caller.
            return true;
        }

        private SaDateCycle_HistList()
        {
            // Marking the list as a child ties its saving to the parent, which inserts each item
            // through Child_Insert.
            MarkAsChild();
        }

        internal static SaDateCycle_HistList NewSaDateCycle_HistList()
        {
            // Used for a new history entry; items are then added one by one with Add.
            return DataPortal.CreateChild<SaDateCycle_HistList>();
        }

        internal static SaDateCycle_HistList GetSaDateCycle_HistList(Int32 saHistId)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                                                          "SaDateCycle_HistList"));
            }

            return DataPortal.Fetch<SaDateCycle_HistList>(saHistId);
        }

        private void DataPortal_Fetch(Int32 criteria)
        {
            // Change events are muted so the load raises no per-row notifications.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                             "Asset.SaDateCycle_HistGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Sa_HistID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        while (rdr.Read()) {
                            // Each row item comes out marked old, so saving the parent does not
                            // insert it again.
                            Add(SaDateCycle_Hist.NewSaDateCycle_Hist(rdr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Every entry matching both keys is changed. doneAt goes through the DoneAt setter, so the
        /// value passes through Function.ToUtc before storage.
        /// </summary>
        public void Update(int saHistID, int dateCycleID, DateTime previousDue, DateTime nextDue, int cycleLength, DateTime? doneAt)
        {
            foreach (SaDateCycle_Hist item in this) {
                if ((saHistID.Equals(item.Sa_HistID))
                        && (dateCycleID.Equals(item.DateCycleID))) {
                    item.PreviousDue = previousDue;
                    item.NextDue = nextDue;
                    item.CycleLength = cycleLength;
					item.DoneAt = doneAt;
				}
            }
        }

        public void Add(int saHistID, int dateCycleID, DateTime previousDue, DateTime nextDue, int cycleLength, DateTime? doneAt)
        {
            // A new item is created first so that Exists can compare its keys against the list.
            SaDateCycle_Hist item = SaDateCycle_Hist.NewSaDateCycle_Hist();
            item.Sa_HistID = saHistID;
            item.DateCycleID = dateCycleID;
            item.PreviousDue = previousDue;
            item.NextDue = nextDue;
            item.CycleLength = cycleLength;
			item.DoneAt = doneAt;

			// Example: with (9, 4) already listed, Add(9, 4, …) rewrites that entry, while Add(9,
			// 5, …) appends a new one.
			if (this.Exists(item).Equals(false))
                this.Add(item);
            else
                this.Update(saHistID, dateCycleID, previousDue, nextDue, cycleLength, doneAt);
        }

        /// <summary>
        /// Only the two key fields are compared; dates, length and DoneAt play no part in the
        /// match.
        /// </summary>
        public bool Exists(SaDateCycle_Hist item)
        {
            foreach (SaDateCycle_Hist actual in this) {
                // The list is keyed by Sa_HistID and DateCycleID
                if (item.Sa_HistID.Equals(actual.Sa_HistID)) {
                    if (item.DateCycleID.Equals(actual.DateCycleID))
                        return true;
                }
            }

            return false;
        }

        #endregion // Business Methods
    }

    #endregion // SaDateCycle_HistList

}
