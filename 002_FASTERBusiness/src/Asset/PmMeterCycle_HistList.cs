/*
 * Keeps the per-meter history items of one PM history record as a child list. It is loaded by
 * history ID through a stored procedure, one PmMeterCycle_Hist per row. Callers record new values
 * with Add, which appends a new item or, when the same history and meter pair already exists,
 * overwrites it through Update.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Security.Principal;

///<summary>
/// History of PM items completion on a per-meter basis.
///</summary>
namespace FASTER.Business.Asset
{
	[Serializable]
    public class PmMeterCycle_HistList : BusinessListBase<PmMeterCycle_HistList, PmMeterCycle_Hist>
	{
		#region Authorization
		
		/// <summary>
		/// Always returns true, so the check in GetPmMeterCycle_HistList passes for every user.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}
		
		#endregion
		
		#region Factory Methods
		
        PmMeterCycle_HistList()
        {
            MarkAsChild();
        }
		
		internal static PmMeterCycle_HistList NewPmMeterCycle_HistList()
		{
			return DataPortal.CreateChild<PmMeterCycle_HistList>();
		}
		
		internal static PmMeterCycle_HistList GetPmMeterCycle_HistList(int pmHistID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
					"PmMeterCycle_HistList"));

			return DataPortal.Fetch<PmMeterCycle_HistList>(pmHistID);
		}

        private void DataPortal_Fetch(int criteria)
        {
            // Events are suspended while rows are added and turned back on afterwards; a result
            // with no rows leaves the list empty.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.PmMeterCycle_HistGet"))
                {
					cmd.Parameters.Add(ctx.CreateParameter("@p_Pm_HistID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            PmMeterCycle_Hist obj = PmMeterCycle_Hist.NewPmMeterCycle_Hist(rdr);
                            Add(obj);
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }
		#endregion

        #region Method

        /// <summary>
        /// Overwrites all four values on every item with the same history and meter IDs; other
        /// items are left alone.
        /// </summary>
        public void Update(int pmHistID, int assetMeterID, int previousDue, int nextDue, int cycleLength, int? doneAt)
        {
            foreach (var item in this)
            {
                if (pmHistID.Equals(item.Pm_HistID) &&
                    assetMeterID.Equals(item.AssetMeterID))
                {
                    item.PreviousDue = previousDue;
                    item.NextDue = nextDue;
                    item.CycleLength = cycleLength;
                    item.DoneAt = doneAt;
                }
            }
        }

        public void Add(int pmHistID, int assetMeterID, int previousDue, int nextDue, int cycleLength, int? doneAt)
        {
            var newItem = PmMeterCycle_Hist.NewPmMeterCycle_Hist();

            newItem.Pm_HistID = pmHistID;
            newItem.AssetMeterID = assetMeterID;
            newItem.PreviousDue = previousDue;
            newItem.NextDue = nextDue;
            newItem.CycleLength = cycleLength;
            newItem.DoneAt = doneAt;

            // For example, with an item for history 7 and meter 3 already present, Add(7, 3, ...)
            // updates that item and drops the new one, while Add(7, 4, ...) appends a new item.
            if (Exists(newItem).Equals(false))
            {
                this.Add(newItem);
            }
            else
            {
                this.Update(pmHistID, assetMeterID, previousDue, nextDue, cycleLength, doneAt);
            }
        }

        //Check for duplicates
        public bool Exists(PmMeterCycle_Hist item)
        {
            // Two items count as duplicates when both the history ID and the meter ID match; other
            // values are ignored, and an empty list returns false.
            foreach (var i in this)
            {
                if (item.Pm_HistID.Equals(i.Pm_HistID))
                {
                    if (item.AssetMeterID.Equals(i.AssetMeterID))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
