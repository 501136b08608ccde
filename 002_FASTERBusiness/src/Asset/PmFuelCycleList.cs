/*
 * Loads the fuel-based cycles of one asset PM into an editable child list and lets a caller change
 * the previous-due reading of matching entries in place. A fetch calls the stored procedure with
 * the PM ID and turns each result row into a PmFuelCycle through its reader factory. List-change
 * notifications stay muted until every row is added. Changed items are written back through their
 * own child update when the parent saves.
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

using FASTER.Application;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    #region PmFuelCycleList

    /// <summary>
    /// PmFuelCycleList (editable child list).
    /// </summary>
    [Serializable]
    public class PmFuelCycleList : BusinessListBase<PmFuelCycleList, PmFuelCycle>
    {
        #region Business Methods

        /// <summary>
        /// Checks if the current user can get an existing object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Access is granted to everyone, so the guard in GetPmFuelCycleList passes for every
            // caller.
            return true;
        }

        private PmFuelCycleList()
        {
            // Marking the list as a child makes CSLA save it through its parent rather than on its
            // own.
            MarkAsChild();
        }

        internal static PmFuelCycleList GetPmFuelCycleList(Int32 pmID)
        {
            if (!CanGetObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                                                          "PmFuelCycleList"));
            }

            return DataPortal.Fetch<PmFuelCycleList>(pmID);
        }

        private void DataPortal_Fetch(Int32 criteria)
        {
            // Muting change events while rows load avoids one notification per added row.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                             "faster.AssetPmFuelCycleGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        while (rdr.Read()) {
                            // Each item's Fetch ends with MarkOld, so loaded entries count as
                            // existing rows, not new ones.
                            Add(PmFuelCycle.NewPmFuelCycle(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Entries match on both AssetPmID and fuelID, and every match is changed, not just the
        /// first. A null previousDue makes CalculateNextDue count from zero: with CycleLength 500
        /// the next due becomes 500.
        /// </summary>
        public void Update(int assetPmID, int fuelID, int? previousDue)
        {
            foreach (PmFuelCycle item in this) {
                if ((assetPmID.Equals(item.AssetPmID))
                        && (fuelID.Equals(item.FuelID))) {
                    item.PreviousDue = previousDue;
                }
            }
        }


        #endregion // Business Methods
    }

    #endregion // PmFuelCycleList
}
