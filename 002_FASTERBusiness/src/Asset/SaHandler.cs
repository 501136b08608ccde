/*
 * Moves an asset's service schedule (date, fuel and meter cycles of one Sa) forward after a
 * maintenance shop call, and can roll it back from the recorded history. UpdateSingleSaRegular
 * loads the Sa and its lookup info, fills a new Sa_Hist header with InitSaHist, lets UpdateCycle
 * copy each cycle's old values into that history before advancing it, then saves the Sa and the
 * history in that order. BacktrackSa does the reverse: it loads the history for a document, copies
 * the stored PreviousDue and NextDue back onto matching cycles, saves the Sa and deletes the
 * history record. The caller's deadlock-retry flag is set on every object before it is saved.
 */
using System;
using Csla;
using Csla.Data;
using System.Security;
using System.Transactions;
using FASTER.Application.Common;
using FASTER.Application.Security;
using TLSaInfo = FASTER.Application.TableLookup.TLSaInfo;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class SaHandler : BusinessBase<SaHandler>
    {
        #region SA Rollback
        /// <summary>
        /// Rolls a schedule back to the state saved in the history for one document: cycle values
        /// are restored, the Sa is saved, and then the history record is deleted so the same
        /// rollback cannot be applied twice from it.
        /// </summary>
        public static void BacktrackSa(int assetID, int documentID, string saIDString, bool enableDeadlockRetry)
        {
            // get sa_hist's information
            Sa_Hist sa_Hist = Sa_Hist.Get(documentID, saIDString);
            Sa sa = Sa.Get(assetID, saIDString);

            BacktrackSa(sa, sa_Hist);

            sa.EnableDeadlockRetry = enableDeadlockRetry;
            sa.Save();

            // The delete is marked on a clone, so sa_Hist itself stays unmarked if the save
            // throws.
            Sa_Hist sa_HistNew = sa_Hist.Clone();
            sa_HistNew.EnableDeadlockRetry = enableDeadlockRetry;
            sa_HistNew.Delete();
            sa_Hist = sa_HistNew.Save();
        }
        /// <summary>
        /// Each cycle of the three lists is matched against its own history list; cycles with no
        /// history entry keep their current values.
        /// </summary>
        private static void BacktrackSa(Sa sa, Sa_Hist sa_Hist)
        {
            foreach (SaDateCycle saDateCycle in sa.SaDateCycleList)
            {
                BacktrackDateCycle(saDateCycle, sa_Hist);
            }
            foreach (SaFuelCycle saFuelCycle in sa.SaFuelCycleList)
            {
                BacktrackFuelCycle(saFuelCycle, sa_Hist);
            }
            foreach (SaMeterCycle saMeterCycle in sa.SaMeterCycleList)
            {
                BacktrackMeterCycle(saMeterCycle, sa_Hist);
            }
        }

        /// <summary>
        /// Matches on DateCycleID and stops at the first hit; only PreviousDue and NextDue are
        /// restored, CycleLength is left as it is.
        /// </summary>
        private static void BacktrackDateCycle(SaDateCycle saDateCycle, Sa_Hist sa_Hist)
        {
            foreach (SaDateCycle_Hist saDateCycle_Hist in sa_Hist.SaDateCycle_HistList)
            {
                if (saDateCycle_Hist.DateCycleID.Equals(saDateCycle.DateCycleID))
                {
                    saDateCycle.PreviousDue = saDateCycle_Hist.PreviousDue;
                    saDateCycle.NextDue = saDateCycle_Hist.NextDue;
                    return;
                }
            }
        }

        private static void BacktrackFuelCycle(SaFuelCycle saFuelCycle, Sa_Hist sa_Hist)
        {
            foreach (SaFuelCycle_Hist saFuelCycle_Hist in sa_Hist.SaFuelCycle_HistList)
            {
                if (saFuelCycle_Hist.FuelID.Equals(saFuelCycle.FuelID))
                {
                    saFuelCycle.PreviousDue = saFuelCycle_Hist.PreviousDue;
                    saFuelCycle.NextDue = saFuelCycle_Hist.NextDue;
                    return;
                }
            }
        }

        private static void BacktrackMeterCycle(SaMeterCycle saMeterCycle, Sa_Hist sa_Hist)
        {
            foreach (SaMeterCycle_Hist saMeterCycle_Hist in sa_Hist.SaMeterCycle_HistList)
            {
                if (saMeterCycle_Hist.AssetMeterID.Equals(saMeterCycle.AssetMeterID))
                {
                    saMeterCycle.PreviousDue = saMeterCycle_Hist.PreviousDue;
                    saMeterCycle.NextDue = saMeterCycle_Hist.NextDue;
                    return;
                }
            }
        }

		#endregion

        #region SA Update for Maintenace Shop Call (only no service date)
 
		/// <summary>
		/// Advances one schedule after a shop call on the given document. A SecurityException is
		/// logged and rethrown; a DataPortalException, such as a concurrency failure, and any other
		/// exception are logged and not rethrown, so the caller sees a normal return.
		/// </summary>
		public static void UpdateSingleSaRegular(int assetID, string updApp, int documentID, int maintShopID, string saIDString, bool enableDeadlockRetry)
		{
			Sa sa = null;
            TLSaInfo saInfo = null;
            try
			{
                sa = Sa.Get(assetID, saIDString);
                saInfo = TLSaInfo.GetInfo(sa.SaID);

				if (sa != null)
				{
					Sa_Hist saHist = Sa_Hist.NewSa_Hist();

                    InitSaHist(saHist, sa, documentID, maintShopID, updApp, enableDeadlockRetry);

                    // The history is filled with the old cycle values inside UpdateCycle before
                    // each cycle is changed, so it records the state before this call.
                    UpdateCycle(saHist, sa, assetID, documentID, Function.GetCurrentLocalDate(), saInfo.IsUseCurrent, enableDeadlockRetry);

                    // The Sa is saved before the history, so a concurrency or permission failure
                    // on the Sa stops the run before any history row is written.
                    sa = sa.Save();
                    saHist.Save();
				}
			}
			catch (SecurityException ex)
            {
                new ExceptionHandler().HandleException(ex);
                throw;
            }
            catch (Csla.DataPortalException ex) // not normal flow, need to exit
            {
                new ExceptionHandler().HandleException(ex);
            }
            catch (Exception ex)
			{
                new ExceptionHandler().HandleException(ex, StringResources.GeneralException, "Sa Save");
			}
		}

		#region SA Update Body
		/// <summary>
		/// Copies the identifying fields from the Sa and the document/shop context onto the new
		/// history header; the cycle rows are added later by UpdateCycle.
		/// </summary>
		private static void InitSaHist(Sa_Hist saHist, Sa sa, int documentID, int maintShopID, string updApp, bool enableDeadlockRetry = true)
		{
			saHist.AssetSaID = sa.AssetSaID;   
			saHist.AssetID = sa.AssetID;        
			saHist.DocumentID = documentID;    
			saHist.SaID = sa.SaID;             
			saHist.MaintShopID = maintShopID;  
			saHist.UpdateApp = updApp; 
            saHist.EnableDeadlockRetry = enableDeadlockRetry;
        }
        /// <summary>
        /// Date cycles are always advanced; fuel and meter cycles are advanced only when
        /// isUseCurrent is set or their due point has been reached. PreviousDue must have a value
        /// on every cycle, since .Value is read for the history.
        /// </summary>
        private static void UpdateCycle(Sa_Hist saHist, Sa sa, int assetID, int documentID, DateTime transactionDate, bool isUseCurrent, bool enableDeadlockRetry = true)
		{
			//date
			foreach (SaDateCycle saDateCycle in sa.SaDateCycleList)
			{
				// Stores the old previous/next due and cycle length with the transaction date,
				// which BacktrackSa later copies back.
				saHist.AddDateCycleHist(saDateCycle.DateCycleID, saDateCycle.PreviousDue.Value, saDateCycle.NextDue, saDateCycle.CycleLength, transactionDate);
                // With isUseCurrent the cycle restarts from the shop call date; otherwise it
                // continues from the old due date, so an early visit on day 8 for a cycle due on
                // day 10 gives PreviousDue day 10, not day 8.
                if (isUseCurrent)
                {
                    saDateCycle.PreviousDue = transactionDate;
                    saDateCycle.NextDue = Function.CalculateNextDate(saDateCycle.DateCycleID, saDateCycle.PreviousDue, saDateCycle.CycleLength).Value;
                }
                else
                {
                    saDateCycle.PreviousDue = saDateCycle.NextDue;
                    saDateCycle.NextDue = Function.CalculateNextDate(saDateCycle.DateCycleID, saDateCycle.PreviousDue, saDateCycle.CycleLength).Value;
                }
			}

			//fuel
			int cumFuel = 0;
			foreach (SaFuelCycle saFuelcycle in sa.SaFuelCycleList)
			{
				// Cumulative fuel quantity recorded for this asset and fuel type, used both in the
				// history and as the current position.
				cumFuel = Business.Fuel.FuelTransaction.GetFuelTransactionQty(assetID, saFuelcycle.FuelID);

				saHist.AddFuelCycleHist(saFuelcycle.FuelID, saFuelcycle.PreviousDue.Value, saFuelcycle.NextDue, saFuelcycle.CycleLength, cumFuel);
                
                // Without isUseCurrent the cycle only moves when the due point is reached: with
                // NextDue 5000, a total of 4800 leaves it unchanged, while 5200 sets PreviousDue
                // to 5000 and recalculates NextDue from there.
                if (isUseCurrent)
                {
                    saFuelcycle.PreviousDue = cumFuel;
                    saFuelcycle.NextDue = saFuelcycle.CalculateNextDue();
                }
                else if (cumFuel >= saFuelcycle.NextDue)
                {
                    saFuelcycle.PreviousDue = saFuelcycle.NextDue;
                    saFuelcycle.NextDue = saFuelcycle.CalculateNextDue();
                }
			}

			//meter
			int cumMeter = 0;
			foreach (SaMeterCycle saMeterCycle in sa.SaMeterCycleList)
			{
				// Takes the reading entered on this work order document for the meter.
				cumMeter = Business.Maintenance.WorkOrderMeter.GetWorkOrderMeterReading(documentID, saMeterCycle.AssetMeterID);
				// -1 means the document has no reading for this meter, so the meter's actual
				// reading is used instead.
				if (cumMeter == -1)
				{
					cumMeter = BusinessInfo.Asset.AssetMeterInfo.GetInfo(saMeterCycle.AssetMeterID).ActualReading;
				}

                saHist.AddMeterCycleHist(saMeterCycle.AssetMeterID, saMeterCycle.PreviousDue.Value, saMeterCycle.NextDue, saMeterCycle.CycleLength, cumMeter);
                
                if (isUseCurrent)
                {
                    saMeterCycle.PreviousDue = cumMeter;
                    saMeterCycle.NextDue = saMeterCycle.CalculateNextDue();
                }
                else if (cumMeter >= saMeterCycle.NextDue)
                {
                    saMeterCycle.PreviousDue = saMeterCycle.NextDue;
                    saMeterCycle.NextDue = saMeterCycle.CalculateNextDue();
                }
			}
            // Set last so that the later sa.Save in UpdateSingleSaRegular uses the caller's
            // deadlock-retry setting.
            sa.EnableDeadlockRetry = enableDeadlockRetry;
        }
		#endregion

		#endregion
	}
}
