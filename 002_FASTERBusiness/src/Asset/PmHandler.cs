/*
 * Moves the due points of an asset's Pm records (their date, fuel and meter cycles) forward when a
 * repair is applied, and back when it is reversed, keeping Pm_Hist rows as snapshots of the old
 * values. UpdatePm and BacktrackPm are the public entry points. Each looks up the repair's group
 * and reads application settings, then sends the work to either a single-Pm path or a hierarchy
 * path that loads a PmList and builds a Pm_HistList. Update paths copy each cycle's old
 * PreviousDue and NextDue into history, overwrite them on the Pm, and save the Pm data before the
 * history. Backtrack paths copy history values back, save the Pm data, and only then delete the
 * history.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Csla;
using FASTER.BusinessInfo;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.BusinessInfo.Asset;
using FASTER.Business.Fuel;
using FASTER.BusinessInfo.Maintenance;
using FASTER.Business.Maintenance;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Every member is static, so the class holds no per-instance business data even though it
    /// derives from BusinessBase.
    /// </summary>
    [Serializable]
    public class PmHandler : BusinessBase<PmHandler>
    {
        /// <summary>
        /// Reverses the cycle update made for a repair. It restores each affected cycle from the
        /// Pm_Hist rows written for the same document, then deletes those rows. Every exception,
        /// including SecurityException, goes to ExceptionHandler and is not rethrown, so callers
        /// get no failure signal from this method.
        /// </summary>
        public static void BacktrackPm(int repairID, bool enableDeadlockRetry)
        {
            // These locals start at zero or empty and are filled through the ref parameters of the
            // repair lookup below.
            int assetID = 0;
            int documentID = 0;
            int maintShopID = 0;
            string pmType = string.Empty;
            int? saEquipmentChange = 0;
            try
            {
                // The return value is the repair's group, and the ref arguments receive the Pm
                // type, shop, asset, document and SA equipment-change values used by the branches
                // below. Any group other than "PM" or "SA" makes the method do nothing.
                string repairGroup = Repair.GetRepairGroupComponentAction(repairID,
                    ref pmType, ref maintShopID, ref assetID, ref documentID, ref saEquipmentChange);
                if (repairGroup.Equals("PM"))
                {
                    // Hierarchy handling applies only when the PmIsHierarchical setting is true
                    // and pmType is not a substring of the digit string. string.Contains tests
                    // substrings, so types such as "3" or "45" take the single path, while "B"
                    // goes on to the hierarchy test.
                    if (Convert.ToBoolean(ApplicationSettingsInfo.GetInfo(ApplicationSetting.PmIsHierarchical).Value)
                        .Equals(true) && "0123456789".Contains(pmType).Equals(false))
                    {
                        string pmHierarchyHighestType = ApplicationSettingsInfo.GetInfo(ApplicationSetting.PmHierarchyHighestType).Value;
                        // An ordinary string comparison chooses the path. With a highest type of
                        // "C", a pmType of "D" compares greater and is restored on its own. A
                        // pmType of "B" or "C" restores every Pm loaded for the hierarchy from
                        // this document's history.
                        if (pmType.CompareTo(pmHierarchyHighestType) > 0)
                        {
                            BacktrackSinglePm(assetID, documentID, pmType, enableDeadlockRetry);
                        }
                        else
                        {
                            // The 1 matches the SeqNo that every update path in this class passes
                            // to InitPmHist, so this loads the history rows written when the
                            // repair was applied.
                            Pm_HistList pmHistList = Pm_HistList.GetList(documentID, 1, "A",
                                pmHierarchyHighestType);
                            PmList pmList = PmList.GetList(assetID, "A", pmHierarchyHighestType);
                            // Restoring happens in memory first. The list is saved before the
                            // history rows are deleted, so the old values are read while the
                            // history still exists.
                            BacktrackPmList(pmList, pmHistList, enableDeadlockRetry);
                            pmList.Save();
                            // Removes the history rows in bulk, only after the restored PmList has
                            // been saved.
                            Pm_Hist.DeletePm_Hist(documentID, "A", pmHierarchyHighestType, enableDeadlockRetry);
                        }
                    }
                    else
                    {
                        // When hierarchy does not apply, only the Pm of the repair's own type is
                        // restored.
                        BacktrackSinglePm(assetID, documentID, pmType, enableDeadlockRetry);
                    }
                }
                else if (repairGroup.Equals("SA"))
                {
                    // SA repairs are handed to SaHandler, with the nullable equipment-change value
                    // passed as a string.
                    SaHandler.BacktrackSa(assetID, documentID, Convert.ToString(saEquipmentChange), enableDeadlockRetry);
                }
            }
            catch (SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException,
                    "Repair.GetRepairGroupComponentAction");
            }
        }


        /// <summary>
        /// Restores one Pm from the Pm_Hist row for this document and type, saves it, then removes
        /// that history row. pmType is passed twice to Pm_Hist.Get.
        /// </summary>
        private static void BacktrackSinglePm(int assetID, int documentID, string pmType, bool enableDeadlockRetry)
        {
            Pm_Hist pmHist = Pm_Hist.Get(documentID, pmType, pmType);
            Pm pm = Pm.Get(assetID, pmType);
            // Copies PreviousDue and NextDue from the history row into each matching cycle. The Pm
            // is saved before its history is removed, so a failed Pm save still leaves the old
            // values in history.
            BacktrackPm(pm, pmHist);
            pm.EnableDeadlockRetry = enableDeadlockRetry;
            pm.Save();
            // Delete only marks the object for deletion, and Save then performs it. Both act on a
            // clone, so pmHist itself is left unmarked.
            Pm_Hist pmHistSave = pmHist.Clone();
            pmHistSave.EnableDeadlockRetry = enableDeadlockRetry;
            pmHistSave.Delete();
            pmHistSave.Save();
        }


        /// <summary>
        /// Restores each Pm in the list from the shared history list and sets its deadlock-retry
        /// flag. The caller saves the list afterwards.
        /// </summary>
        private static void BacktrackPmList(PmList pmList, Pm_HistList pm_HistList, bool enableDeadlockRetry)
        {
            foreach (Pm pm in pmList)
            {
                pm.EnableDeadlockRetry = enableDeadlockRetry;
                BacktrackPmList2(pm, pm_HistList);
            }
        }

        /// <summary>
        /// Pairs a Pm with history rows where AssetPmID equals PmID. Every matching row is applied
        /// in list order, so if more than one matched, the last one's values would stand. A Pm with
        /// no matching row keeps its current values.
        /// </summary>
        private static void BacktrackPmList2(Pm pm, Pm_HistList pm_HistList)
        {
            foreach (Pm_Hist pm_Hist in pm_HistList)
            {
                if (pm_Hist.AssetPmID.Equals(pm.PmID))
                {
                    BacktrackPm(pm, pm_Hist);
                }
            }
        }

        /// <summary>
        /// Restores all three kinds of cycle of one Pm from one history row. Each kind reads its
        /// own history list, so the order of the three loops has no effect.
        /// </summary>
        private static void BacktrackPm(Pm pm, Pm_Hist pm_Hist)
        {
            foreach (PmDateCycle pmDateCycle in pm.PmDateCycleList)
            {
                BacktrackDateCycle(pmDateCycle, pm_Hist);
            }

            foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
            {
                BacktrackFuelCycle(pmFuelCycle, pm_Hist);
            }

            foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
            {
                BacktrackMeterCycle(pmMeterCycle, pm_Hist);
            }
        }


        /// <summary>
        /// Finds the first date-cycle history entry with the same DateCycleID and copies both dates
        /// back. The break stops at that first match, and a cycle with no entry keeps its current
        /// dates.
        /// </summary>
        private static void BacktrackDateCycle(PmDateCycle pmDateCycle, Pm_Hist pm_Hist)
        {
            foreach (PmDateCycle_Hist pmDateCycle_Hist in pm_Hist.PmDateCycle_HistList)
            {
                if (pmDateCycle_Hist.DateCycleID.Equals(pmDateCycle.DateCycleID))
                {
                    pmDateCycle.PreviousDue = pmDateCycle_Hist.PreviousDue;
                    pmDateCycle.NextDue = pmDateCycle_Hist.NextDue;
                    break;
                }
            }
        }

        /// <summary>
        /// Same lookup as for date cycles, matched on FuelID, copying the fuel quantities back.
        /// </summary>
        private static void BacktrackFuelCycle(PmFuelCycle pmFuelCycle, Pm_Hist pm_Hist)
        {
            foreach (PmFuelCycle_Hist pmFuelCycle_Hist in pm_Hist.PmFuelCycle_HistList)
            {
                if (pmFuelCycle_Hist.FuelID.Equals(pmFuelCycle.FuelID))
                {
                    pmFuelCycle.PreviousDue = pmFuelCycle_Hist.PreviousDue;
                    pmFuelCycle.NextDue = pmFuelCycle_Hist.NextDue;
                    break;
                }
            }
        }

        /// <summary>
        /// Same lookup, matched on AssetMeterID, copying the meter due values back.
        /// </summary>
        private static void BacktrackMeterCycle(PmMeterCycle pmMeterCycle, Pm_Hist pm_Hist)
        {
            foreach (PmMeterCycle_Hist pmMeterCycle_Hist in pm_Hist.PmMeterCycle_HistList)
            {
                if (pmMeterCycle_Hist.AssetMeterID.Equals(pmMeterCycle.AssetMeterID))
                {
                    pmMeterCycle.PreviousDue = pmMeterCycle_Hist.PreviousDue;
                    pmMeterCycle.NextDue = pmMeterCycle_Hist.NextDue;
                    break;
                }
            }
        }

        /// <summary>
        /// Applies a completed repair to the asset's Pm cycles, writing history first so
        /// BacktrackPm can reverse it. updApp is stored on each history row, isUseValidMeterReading
        /// chooses where meter readings come from, and enableDeadlockRetry is copied onto every
        /// object that gets saved. SecurityException is rethrown after it is handled; all other
        /// exceptions are handled and swallowed.
        /// </summary>
        public static void UpdatePm(int repairID, string updApp, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            int assetID = 0;
            int documentID = 0;
            int maintShopID = 0;
            string pmType = string.Empty;
            int? saEquipmentChange = 0;
            try
            {                
                // Unlike the lookup in BacktrackPm, this call takes documentID before maintShopID
                // in its ref arguments.
                string repairGroup = Repair.GetRepair(repairID,
                    ref pmType, ref assetID, ref documentID, ref maintShopID, ref saEquipmentChange);
                Logger.Info($"UpdatePm:repairGroup:{repairGroup},documentID:{documentID}");
                // A zero assetID skips all Pm updating.
                if (repairGroup.Equals("PM") && assetID != 0)
                {
                    // The four settings are read once here and passed down. pmUpdEarlyLate and
                    // pmUpdEarlyLateCycle are also written onto every history row through
                    // InitPmHist.
                    bool pmUseCurrent = Convert.ToBoolean(ApplicationSettingsInfo.GetInfo(ApplicationSetting.PmUseCurrent).Value);
                    string pmHierarchyHighestType = ApplicationSettingsInfo.GetInfo(ApplicationSetting.PmHierarchyHighestType).Value;
                    string pmUpdEarlyLate = ApplicationSettingsInfo.GetInfo(ApplicationSetting.PmUpdEarlyLate).Value;
                    string pmUpdEarlyLateCycle = ApplicationSettingsInfo.GetInfo(ApplicationSetting.PmUpdEarlyLateCycle).Value;
                    if (Convert.ToBoolean(ApplicationSettingsInfo.GetInfo(ApplicationSetting.PmIsHierarchical).Value).Equals(true) &&
                        "0123456789".Contains(pmType).Equals(false))
                    {
                        Logger.Info($"UpdatePm:pmHierarchyHighestType:{pmHierarchyHighestType},pmType:{pmType}");
                        // DocumentExist stops the same document from being applied twice. If
                        // history already exists for this document and type, nothing changes.
                        if (Pm_Hist.DocumentExist(documentID, pmType).Equals(false))
                        {
                            // Same ordering rule as in BacktrackPm: a type that sorts after the
                            // highest hierarchy type is updated alone, but true is recorded as
                            // pmIsHierarchical on its history.
                            if (pmType.CompareTo(pmHierarchyHighestType) > 0)
                            {
                                if (pmUseCurrent)
                                {
                                    UpdateSinglePmUseCurrent(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType, true,
                                        pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                                }
                                else
                                {
                                    UpdateSinglePmRegular(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType, true,
                                        pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                                }
                            }
                            else
                            {
                                if (pmUseCurrent)
                                {
                                    Logger.Info($"UpdatePm:pmUseCurrent:pmUpdEarlyLate:{pmUpdEarlyLate},pmUpdEarlyLateCycle:{pmUpdEarlyLateCycle}");
                                    // "None" in either setting turns off early/late shifting and
                                    // uses the plain hierarchy update. Otherwise the cycle setting
                                    // picks which cycles are shifted. Any cycle value other than
                                    // "Date", "Non-Date" or "All" leads to no update at all.
                                    if (pmUpdEarlyLate.Equals("None") || pmUpdEarlyLateCycle.Equals("None"))
                                    {
                                        UpdateHierarchyPmUseCurrent(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType,
                                            pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                                    }
                                    else if (pmUpdEarlyLateCycle.Equals("Date"))
                                    {
                                        UpdateEarlyLateCycleDate(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType,
                                            pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                                    }
                                    else if (pmUpdEarlyLateCycle.Equals("Non-Date"))
                                    {
                                        UpdateEarlyLateCycleNonDate(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType,
                                            pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                                    }
                                    else if (pmUpdEarlyLateCycle.Equals("All"))
                                    {
                                        UpdateEarlyLateCycleAll(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType,
                                            pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                                    }
                                }
                                else
                                {
                                    // Without PmUseCurrent, the hierarchy advances from each
                                    // cycle's old NextDue. The early/late settings are only
                                    // recorded on the history, not applied.
                                    UpdateHierarchyPmRegular(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType,
                                        pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                                }
                            }
                        }
                    }
                    else if (Pm_Hist.DocumentExist(documentID, pmType).Equals(false))
                    {
                        if (pmUseCurrent)
                        {
                            UpdateSinglePmUseCurrent(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType, false,
                                pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                        }
                        else
                        {
                            UpdateSinglePmRegular(assetID, updApp, documentID, maintShopID, pmType, pmHierarchyHighestType, false,
                                pmUpdEarlyLate, pmUpdEarlyLateCycle, isUseValidMeterReading, enableDeadlockRetry);
                        }
                    }
                }
                else if (repairGroup.Equals("SA") && assetID != 0 && Sa_Hist.DocumentExist(documentID, Convert.ToString(saEquipmentChange)).Equals(false))
                {
                    SaHandler.UpdateSingleSaRegular(assetID, updApp, documentID, maintShopID, Convert.ToString(saEquipmentChange), enableDeadlockRetry);
                }
            }
            catch (SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
                throw;
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "Repair.GetRepair");
            }
        }


        /// <summary>
        /// Updates one Pm from current values: each cycle restarts from today's date or the latest
        /// reading, not from its old due point. Nothing happens when Pm.Get returns null or a Pm
        /// with AssetID 0. SecurityException is rethrown after it is handled.
        /// </summary>
        private static void UpdateSinglePmUseCurrent(int assetID, string updApp, int documentID, int maintShopID, string pmType, string pmHierarchyHighestType,
            bool pmIsHierarchical, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            Pm pm = null;
            try
            {
                pm = Pm.Get(assetID, pmType);
                if (pm != null && pm.AssetID != 0)
                {
                    Pm_Hist pmHist = Pm_Hist.NewPm_Hist();

                    // The same local date is used as the history's completion date and as the
                    // done-at date of every date cycle, so the two agree.
                    DateTime currentDate = Function.GetCurrentLocalDate();
                    InitPmHist(pmHist, pm, documentID, maintShopID, updApp, true, pmHierarchyHighestType, pmIsHierarchical, pmUpdEarlyLate,
                        pmUpdEarlyLateCycle, 1, currentDate, enableDeadlockRetry);
                    // Each cycle's old values go into pmHist before the cycle on the Pm is
                    // advanced. Both objects are then saved, the Pm first.
                    UpdateCycleUseCurrent(pmHist, pm, currentDate, documentID, assetID, isUseValidMeterReading, enableDeadlockRetry);
                    // Save returns the saved object, so pm is reassigned to the result.
                    pm = pm.Save();
                    pmHist.Save();
                }
            }
            catch (SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
                throw;
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "Pm Save");
            }
        }

        /// <summary>
        /// Same steps as UpdateSinglePmUseCurrent, but each cycle advances from its old NextDue,
        /// not from the actual completion. For example, a meter cycle with NextDue 15000 and
        /// reading 14200 gets a PreviousDue of 15000. Here SecurityException is handled but not
        /// rethrown.
        /// </summary>
        private static void UpdateSinglePmRegular(int assetID, string updApp, int documentID, int maintShopID, string pmType,
            string pmHierarchyHighestType, bool pmIsHierarchical, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            Pm pm = null;
            try
            {
                pm = Pm.Get(assetID, pmType);
                if (pm != null && pm.AssetID != 0)
                {
                    Pm_Hist pmHist = Pm_Hist.NewPm_Hist();
                    DateTime currentDate = Function.GetCurrentLocalDate();
                    InitPmHist(pmHist, pm, documentID, maintShopID, updApp, false, pmHierarchyHighestType, pmIsHierarchical, pmUpdEarlyLate,
                        pmUpdEarlyLateCycle, 1, currentDate, enableDeadlockRetry);
                    UpdateCycleRegular(pmHist, pm, currentDate, documentID, assetID, isUseValidMeterReading, enableDeadlockRetry);
                    pm = pm.Save();
                    pmHist.Save();
                }
            }
            catch (SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "Pm Save");
            }
        }

        /// <summary>
        /// Records a date cycle's done-at on the first history row whose Pm equals pmType. If no
        /// row matches, nothing is recorded. The fuel, meter and completion helpers below use the
        /// same first-match rule.
        /// </summary>
        private static void UpdatePmDateCycleHistDoneAt(Pm_HistList pmHistList, string pmType, int dateCycleID, DateTime transactionDate)
        {
            foreach (Pm_Hist pmHist in pmHistList)
            {
                if (pmHist.Pm.Equals(pmType))
                {
                    pmHist.UpdateDateCycleDoneAt(dateCycleID, transactionDate);
                    break;
                }
            }
        }

        private static void UpdatePmFuelCycleHistDoneAt(Pm_HistList pmHistList, string pmType, int fuelID, int doneAt)
        {
            foreach (Pm_Hist pmHist in pmHistList)
            {
                if (pmHist.Pm.Equals(pmType))
                {
                    pmHist.UpdateFuelCycleDoneAt(fuelID, doneAt);
                    break;
                }
            }
        }

        private static void UpdatePmMeterCycleHistDoneAt(Pm_HistList pmHistList, string pmType, int assetMeterID, int doneAt)
        {
            foreach (Pm_Hist pmHist in pmHistList)
            {
                if (pmHist.Pm.Equals(pmType))
                {
                    pmHist.UpdateMeterCycleDoneAt(assetMeterID, doneAt);
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the completion date on the first history row of the given type.
        /// </summary>
        private static void UpdateCompletionDate(Pm_HistList pmHistList, string pmType, DateTime transactionDate)
        {
            foreach (Pm_Hist pmHist in pmHistList)
            {
                if (pmHist.Pm.Equals(pmType))
                {
                    pmHist.PmCompletionDate = transactionDate;
                    break;
                }
            }
        }

        /// <summary>
        /// Advances every Pm whose type sorts at or before the completed pmType, using today's date
        /// and the latest readings. It writes done-at values into the matching history rows that
        /// GenerateOrigPmHist created. With pmType "B", Pms "A" and "B" are advanced, and "C" keeps
        /// its values, including any early/late shift. Exceptions are swallowed here, so the caller
        /// still saves whatever was changed before a failure.
        /// </summary>
        private static void UpdateHierarchyPmUseCurrent(PmList pmList, Pm_HistList pmHistList, int assetID, DateTime transactionDate,
            int documentID, string pmType, bool isUseValidMeterReading)
        {
            try
            {
                foreach (Pm pm in pmList)
                {
                    if (pmType.CompareTo(pm.PmType) >= 0)
                    {
                        foreach (PmDateCycle pmDateCycle in pm.PmDateCycleList)
                        {
                            UpdatePmDateCycleHistDoneAt(pmHistList, pm.PmType, pmDateCycle.DateCycleID, transactionDate);
                            // The completion date is set only inside the cycle loops. A Pm with no
                            // cycles therefore keeps the null completion date that
                            // GenerateOrigPmHist gave its history.
                            UpdateCompletionDate(pmHistList, pm.PmType, transactionDate);                                    
                            pmDateCycle.PreviousDue = transactionDate;
                            pmDateCycle.NextDue = (DateTime) Function.CalculateNextDate(pmDateCycle.DateCycleID, pmDateCycle.PreviousDue, pmDateCycle.CycleLength);
                        }

                        int doneAt = 0;
                        foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
                        {
                            // The fuel done-at is the quantity GetFuelTransactionQty returns for
                            // this asset and fuel. It becomes the cycle's new PreviousDue.
                            doneAt = FuelTransaction.GetFuelTransactionQty(assetID, pmFuelCycle.FuelID);
                            UpdatePmFuelCycleHistDoneAt(pmHistList, pm.PmType, pmFuelCycle.FuelID, doneAt);
                            UpdateCompletionDate(pmHistList, pm.PmType, transactionDate);
                            pmFuelCycle.PreviousDue = doneAt;
                            pmFuelCycle.NextDue = pmFuelCycle.CalculateNextDue();
                        }

                        foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
                        {
                            // Choosing the reading: a work-order value of -1 falls back to the
                            // meter's actual reading. Any other value is replaced by the most
                            // recent valid reading when isUseValidMeterReading is set. For
                            // example, a work-order reading of 14200 with the flag off stays
                            // 14200.
                            doneAt = WorkOrderMeter.GetWorkOrderMeterReading(documentID, pmMeterCycle.AssetMeterID);
                            if (doneAt == -1)
                            {
                                doneAt = AssetMeterInfo.GetInfo(pmMeterCycle.AssetMeterID).ActualReading;
                            }
                            else if (isUseValidMeterReading)
                            {
                                doneAt = AssetMeterTransactionInfo.GetMostRecentValidMeterReading(pmMeterCycle.AssetMeterID);
                            }

                            // The replacement reading depends only on the document. When it is
                            // positive, it overrides the done-at of every meter cycle here,
                            // whatever source was chosen above.
                            int replacementReading = GetMeterReplacementReading(documentID);
                            if (replacementReading > 0)
                            {
                                doneAt = replacementReading;
                            }
                            
                            UpdatePmMeterCycleHistDoneAt(pmHistList, pm.PmType, pmMeterCycle.AssetMeterID, doneAt);
                            UpdateCompletionDate(pmHistList, pm.PmType, transactionDate);
                            pmMeterCycle.PreviousDue = doneAt;
                            pmMeterCycle.NextDue = pmMeterCycle.CalculateNextDue();
                        }
                    }
                }
            }
            catch(SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "PmList Save");
            }
        }

        /// <summary>
        /// Builds one history row per Pm from the cycles' values as they stand now, with no done-at
        /// and no completion date. It must run before any early/late adjustment so the history
        /// keeps the unshifted values. UpdateHierarchyPmUseCurrent fills in the done-at and
        /// completion fields later.
        /// </summary>
        private static void GenerateOrigPmHist(PmList pmList, Pm_HistList pmHistList, string updApp, int documentID, int maintShopID,
            string pmHierarchyHighestType, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, bool enableDeadlockRetry)
        {
            foreach (Pm pm in pmList)
            {
                // Created as a child object because it is added to a Pm_HistList and saved through
                // that list.
                Pm_Hist newPmHist = Pm_Hist.NewChildPm_Hist();
                InitPmHist(newPmHist, pm, documentID, maintShopID, updApp, true, pmHierarchyHighestType, true, pmUpdEarlyLate,
                    pmUpdEarlyLateCycle, 1, null, enableDeadlockRetry);
                pmHistList.Add(newPmHist);

               
                foreach (PmDateCycle pmDateCycle in pm.PmDateCycleList)
                {                    
                    newPmHist.AddDateCycleHist(pmDateCycle.DateCycleID, (DateTime) pmDateCycle.PreviousDue,
                        pmDateCycle.NextDue, pmDateCycle.CycleLength, null);
                }

                foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
                {
                    newPmHist.AddMeterCycleHist(pmMeterCycle.AssetMeterID, (int) pmMeterCycle.PreviousDue,
                        pmMeterCycle.NextDue, pmMeterCycle.CycleLength, null);
                }

                foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
                {
                    newPmHist.AddFuelCycleHist(pmFuelCycle.FuelID, (int) pmFuelCycle.PreviousDue, pmFuelCycle.NextDue,
                        pmFuelCycle.CycleLength, null);
                }

                // The flag is set here because these Pms are saved later through the list.
                pm.EnableDeadlockRetry = enableDeadlockRetry;
            }
        }

        /// <summary>
        /// Hierarchy update that first shifts the date-cycle due dates of all loaded Pms by how
        /// many days early or late the completed type was, then advances the completed type and the
        /// types below it from today. Pms are loaded by asset, document and the highest hierarchy
        /// type.
        /// </summary>
        private static void UpdateEarlyLateCycleDate(int assetID, string updApp, int documentID, int maintShopID,
            string pmType, string pmHierarchyHighestType, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            PmList pmList = null;
            try
            {
                pmList = PmList.GetList(assetID, documentID, "A", pmHierarchyHighestType);
                if (pmList != null)
                {
                    // transactionDate holds the UTC date for the offset calculation. It is
                    // reassigned to the local date before the update below.
                    DateTime transactionDate = Function.GetCurrentUtcDate();
                    Pm_HistList pmHistList = Pm_HistList.NewPm_HistList();
                    GenerateOrigPmHist(pmList, pmHistList, updApp, documentID, maintShopID, pmHierarchyHighestType, pmUpdEarlyLate, pmUpdEarlyLateCycle, enableDeadlockRetry);

                    // Shifting happens only when more than one Pm was loaded. The true or false
                    // result of the adjustment is not used here.
                    if (pmList.Count > 1)
                    {
                        if (pmUpdEarlyLate.Equals("Early"))
                        {
                            AdjustEarlyLateCycleDateEarly(pmList, pmType, transactionDate);
                        }
                        else if (pmUpdEarlyLate.Equals("Late"))
                        {
                            AdjustEarlyLateCycleDateLate(pmList, pmType, transactionDate);
                        }
                        else if (pmUpdEarlyLate.Equals("Both"))
                        {
                            AdjustEarlyLateCycleDateBoth(pmList, pmType, transactionDate);
                        }
                    }
                    
                    transactionDate = Function.GetCurrentLocalDate();
                    UpdateHierarchyPmUseCurrent(pmList, pmHistList, assetID, transactionDate, documentID, pmType, isUseValidMeterReading);
                    // Both lists are saved through clones, the Pms before the history, as in the
                    // single paths.
                    pmList = pmList.Clone().Save();
                    pmHistList = pmHistList.Clone().Save();

                }
            }
            catch(SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "PmList GetList");
            }
        }

        /// <summary>
        /// Returns the day difference between the transaction date and the first date cycle's
        /// DbNextDue, for the Pm of pmType. The result is negative when the work was done before
        /// the due date and positive when after. For example, due on the 15th and done on the 10th
        /// gives -5; done on the 20th gives 5. It returns 0 when no Pm has that type, when that Pm
        /// has no date cycles, or when its first cycle's DateCycleID is 5 or 6.
        /// </summary>
        private static int CalculateOffsetDay(PmList pmList, string pmType, DateTime transactionDate)
        {
            int offsetDown = 0;
            foreach (Pm pm in pmList)
            {
                if (pm.PmType.Equals(pmType))
                {
                    offsetDown = pm.PmDateCycleList.Count;
                    if (offsetDown.Equals(0))
                    {
                        offsetDown = 0;
                    }
                    else if (pm.PmDateCycleList[0].DateCycleID.Equals(5) || pm.PmDateCycleList[0].DateCycleID.Equals(6))
                    {
                        offsetDown = 0;
                    }
                    else
                    {                        
                        // Converting both values through ToShortDateString drops the time of day,
                        // so only whole calendar days are counted.
                        DateTime currentDate = Convert.ToDateTime(transactionDate.ToShortDateString());
                        offsetDown = currentDate.Subtract(Convert.ToDateTime(pm.PmDateCycleList[0].DbNextDue.ToShortDateString())).Days;
                    
                    }                    
                    break;
                }
            }

            return offsetDown;
        }

        /// <summary>
        /// Shifts DbNextDue of every date cycle in every Pm of the list by a negative offset. For
        /// example, work done 5 days early moves them all 5 days earlier. An on-time or late
        /// completion changes nothing and returns false.
        /// </summary>
        private static bool AdjustEarlyLateCycleDateEarly(PmList pmList, string pmType, DateTime transactionDate)
        {
            int offsetDayEarly = CalculateOffsetDay(pmList, pmType, transactionDate);
            if (offsetDayEarly < 0)
            {
                foreach (Pm pm in pmList)
                {
                    foreach (PmDateCycle pmDateCycle in pm.PmDateCycleList)
                    {
                        pmDateCycle.DbNextDue = pmDateCycle.DbNextDue.AddDays(offsetDayEarly);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Late counterpart: only a positive offset is applied. For example, work done 5 days late
        /// moves every DbNextDue 5 days later.
        /// </summary>
        private static bool AdjustEarlyLateCycleDateLate(PmList pmList, string pmType, DateTime transactionDate)
        {
            int offsetDayLate = CalculateOffsetDay(pmList, pmType, transactionDate);
            if (offsetDayLate > 0)
            {
                foreach (Pm pm in pmList)
                {
                    foreach (PmDateCycle pmDateCycle in pm.PmDateCycleList)
                    {
                        pmDateCycle.DbNextDue = pmDateCycle.DbNextDue.AddDays(offsetDayLate);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies any nonzero offset, whether early or late, to every date cycle in the list.
        /// </summary>
        private static bool AdjustEarlyLateCycleDateBoth(PmList pmList, string pmType, DateTime transactionDate)
        {
            int offsetDayBoth = CalculateOffsetDay(pmList, pmType, transactionDate);
            if (offsetDayBoth != 0)
            {
                foreach (Pm pm in pmList)
                {
                    foreach (PmDateCycle pmDateCycle in pm.PmDateCycleList)
                    {
                        pmDateCycle.DbNextDue = pmDateCycle.DbNextDue.AddDays(offsetDayBoth);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Non-date counterpart of UpdateEarlyLateCycleDate. It shifts meter or fuel due points by
        /// how far the completed type's reading differed from its NextDue, then advances the
        /// hierarchy from the local date.
        /// </summary>
        private static void UpdateEarlyLateCycleNonDate(int assetID, string updApp, int documentID, int maintShopID,
            string pmType, string pmHierarchyHighestType, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            PmList pmList = null;
            try
            {
                pmList = PmList.GetList(assetID, documentID, "A", pmHierarchyHighestType);
                if (pmList != null)
                {
                    Pm_HistList pmHistList = Pm_HistList.NewPm_HistList();
                    GenerateOrigPmHist(pmList, pmHistList, updApp, documentID, maintShopID, pmHierarchyHighestType, pmUpdEarlyLate, pmUpdEarlyLateCycle, enableDeadlockRetry);

                    if (pmList.Count > 1)
                    {
                        if (pmUpdEarlyLate.Equals("Early"))
                        {
                            AdjustEarlyLateCycleNonDateEarly(pmList, documentID, pmType, assetID);
                        }
                        else if (pmUpdEarlyLate.Equals("Late"))
                        {
                            AdjustEarlyLateCycleNonDateLate(pmList, documentID, pmType, assetID);
                        }
                        else if (pmUpdEarlyLate.Equals("Both"))
                        {
                            AdjustEarlyLateCycleNonDateBoth(pmList, documentID, pmType, assetID);
                        }
                    }
                    
                    DateTime transactionDate = Function.GetCurrentLocalDate();
                    UpdateHierarchyPmUseCurrent(pmList, pmHistList, assetID, transactionDate, documentID, pmType, isUseValidMeterReading);
                    pmList = pmList.Clone().Save();
                    pmHistList = pmHistList.Clone().Save();
                }
            }
            catch (SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "PmList GetList");
            }
        }
        
        /// <summary>
        /// The || short-circuits, so fuel cycles are shifted only when no meter cycle was. The Late
        /// and Both variants below behave the same way.
        /// </summary>
        private static bool AdjustEarlyLateCycleNonDateEarly(PmList pmList, int documentID, string pmType, int assetID)
        {
            return AdjustEarlyLateCycleMeterEarly(pmList, documentID, pmType) || AdjustEarlyLateCycleFuelEarly(pmList, assetID, pmType);
        }
        
        /// <summary>
        /// Adds each computed offset to NextDue of every cycle on the same meter, in every Pm of
        /// the list, so all types move together. Returns false when no offset was found.
        /// </summary>
        private static bool AdjustEarlyLateCycleMeterEarly(PmList pmList, int documentID, string pmType)
        {
            Dictionary<int, int> earlyOffsetList = new Dictionary<int, int>();
            CalculateEarlyOffsetMeter(pmList, documentID, pmType, earlyOffsetList);

            if (earlyOffsetList.Count.Equals(0))
            {
                return false;
            }

            int offsetValue;
            foreach (Pm pm in pmList)
            {
                foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
                {
                    if (earlyOffsetList.TryGetValue(pmMeterCycle.AssetMeterID, out offsetValue))
                    {
                        pmMeterCycle.NextDue = pmMeterCycle.NextDue + offsetValue;
                    }
                }
            }

            return true;
        }
        
        private static bool AdjustEarlyLateCycleFuelEarly(PmList pmList, int assetID, string pmType)
        {
            Dictionary<int, int> earlyOffsetList = new Dictionary<int, int>();
            CalculateEarlyOffsetFuel(pmList, assetID, pmType, earlyOffsetList);

            if (earlyOffsetList.Count.Equals(0))
            {
                return false;
            }
            
            int offsetValue;
            foreach (Pm pm in pmList)
            {
                foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
                {
                    if (earlyOffsetList.TryGetValue(pmFuelCycle.FuelID, out offsetValue))
                    {
                        pmFuelCycle.NextDue = pmFuelCycle.NextDue + offsetValue;
                    }
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Collects, per AssetMeterID, how far below NextDue the work-order reading was for the Pm
        /// of pmType. For example, NextDue 10000 with reading 9500 gives -500. Readings of 0 or
        /// less, including -1, are ignored.
        /// </summary>
        private static void CalculateEarlyOffsetMeter(PmList pmList, int documentID, string pmType, Dictionary<int, int> adjustList)
        {
            int doneAt = 0;
            foreach (Pm pm in pmList)
            {
                if (pm.PmType.Equals(pmType))
                {              
                    if (pm.PmMeterCycleList.Count.Equals(0))
                    {
                        // This returns instead of continuing: a matching Pm with no meter cycles
                        // ends the whole scan, so later Pms of the same type are not examined.
                        return;
                    }
                
                    foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
                    {                   
                        doneAt = WorkOrderMeter.GetWorkOrderMeterReading(documentID, pmMeterCycle.AssetMeterID);
                        if (doneAt > 0 && doneAt < pmMeterCycle.NextDue)
                        {
                            // Add throws on a repeated key, so each AssetMeterID can be collected
                            // only once. Such an exception reaches the calling update method's
                            // general handler.
                            adjustList.Add(pmMeterCycle.AssetMeterID, doneAt - pmMeterCycle.NextDue);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Fuel version: the offset is the fuel quantity minus NextDue, taken when the quantity is
        /// nonzero and below NextDue. Unlike the meter check, negative quantities pass this test.
        /// </summary>
        private static void CalculateEarlyOffsetFuel(PmList pmList, int assetID, string pmType, Dictionary<int, int> adjustList)
        {
            int doneAt = 0;
            foreach (Pm pm in pmList)
            {
                if (pm.PmType.Equals(pmType))
                {              
                    if (pm.PmFuelCycleList.Count.Equals(0))
                    {
                        return;
                    }
            
                    foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
                    {                   
                        doneAt = FuelTransaction.GetFuelTransactionQty(assetID, pmFuelCycle.FuelID);
                        if (doneAt != 0 && doneAt < pmFuelCycle.NextDue)
                        {
                            adjustList.Add(pmFuelCycle.FuelID, doneAt - pmFuelCycle.NextDue);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Late counterpart of the non-date early adjustment: meter cycles first, and fuel only if
        /// no meter offset applied.
        /// </summary>
        private static bool AdjustEarlyLateCycleNonDateLate(PmList pmList, int documentID, string pmType, int assetID)
        {
            return AdjustEarlyLateCycleMeterLate(pmList, documentID, pmType) || AdjustEarlyLateCycleFuelLate(pmList, assetID, pmType);
        }
        
        /// <summary>
        /// Same application step as the early meter method, using the late offsets, which are
        /// positive.
        /// </summary>
        private static bool AdjustEarlyLateCycleMeterLate(PmList pmList, int documentID, string pmType)
        {
            Dictionary<int, int> lateOffsetList = new Dictionary<int, int>();
            CalculateLateOffsetMeter(pmList, documentID, pmType, lateOffsetList);

            if (lateOffsetList.Count.Equals(0))
            {
                return false;
            }

            int offsetValue;
            foreach (Pm pm in pmList)
            {
                foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
                {
                    if (lateOffsetList.TryGetValue(pmMeterCycle.AssetMeterID, out offsetValue))
                    {
                        pmMeterCycle.NextDue = pmMeterCycle.NextDue + offsetValue;
                    }
                }
            }

            return true;
        }

        private static bool AdjustEarlyLateCycleFuelLate(PmList pmList, int assetID, string pmType)
        {
            Dictionary<int, int> earlyOffsetList = new Dictionary<int, int>();
            CalculateLateOffsetFuel(pmList, assetID, pmType, earlyOffsetList);

            if (earlyOffsetList.Count.Equals(0))
            {
                return false;
            }
            
            int offsetValue;
            foreach (Pm pm in pmList)
            {
                foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
                {
                    if (earlyOffsetList.TryGetValue(pmFuelCycle.FuelID, out offsetValue))
                    {
                        pmFuelCycle.NextDue = pmFuelCycle.NextDue + offsetValue;
                    }
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Collects offsets only where the work-order reading exceeds NextDue. For example, NextDue
        /// 10000 with reading 10800 gives 800.
        /// </summary>
        private static void CalculateLateOffsetMeter(PmList pmList, int documentID, string pmType, Dictionary<int, int> adjustList)
        {
            int doneAt = 0;
            foreach (Pm pm in pmList)
            {
                if (pm.PmType.Equals(pmType))
                {              
                    if (pm.PmMeterCycleList.Count.Equals(0))
                    {
                        return;
                    }
                
                    foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
                    {                   
                        doneAt = WorkOrderMeter.GetWorkOrderMeterReading(documentID, pmMeterCycle.AssetMeterID);
                        if (doneAt > 0 && doneAt > pmMeterCycle.NextDue)
                        {
                            adjustList.Add(pmMeterCycle.AssetMeterID, doneAt - pmMeterCycle.NextDue);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Fuel version of the late calculation: a nonzero quantity above NextDue gives a positive
        /// offset.
        /// </summary>
        private static void CalculateLateOffsetFuel(PmList pmList, int assetID, string pmType, Dictionary<int, int> adjustList)
        {
            int doneAt = 0;
            foreach (Pm pm in pmList)
            {
                if (pm.PmType.Equals(pmType))
                {              
                    if (pm.PmFuelCycleList.Count.Equals(0))
                    {
                        return;
                    }
            
                    foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
                    {                   
                        doneAt = FuelTransaction.GetFuelTransactionQty(assetID, pmFuelCycle.FuelID);
                        if (doneAt != 0 && doneAt > pmFuelCycle.NextDue)
                        {
                            adjustList.Add(pmFuelCycle.FuelID, doneAt - pmFuelCycle.NextDue);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Both-direction counterpart: meter cycles first, and fuel only if no meter offset
        /// applied.
        /// </summary>
        private static bool AdjustEarlyLateCycleNonDateBoth(PmList pmList, int documentID, string pmType, int assetID)
        {
            return AdjustEarlyLateCycleMeterBoth(pmList, documentID, pmType) || AdjustEarlyLateCycleFuelBoth(pmList, assetID, pmType);
        }
        
        private static bool AdjustEarlyLateCycleMeterBoth(PmList pmList, int documentID, string pmType)
        {
            Dictionary<int, int> earlyOffsetList = new Dictionary<int, int>();
            CalculateBothOffsetMeter(pmList, documentID, pmType, earlyOffsetList);

            if (earlyOffsetList.Count.Equals(0))
            {
                return false;
            }

            int offsetValue;
            foreach (Pm pm in pmList)
            {
                foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
                {
                    if (earlyOffsetList.TryGetValue(pmMeterCycle.AssetMeterID, out offsetValue))
                    {
                        pmMeterCycle.NextDue = pmMeterCycle.NextDue + offsetValue;
                    }
                }
            }

            return true;
        }

        private static bool AdjustEarlyLateCycleFuelBoth(PmList pmList, int assetID, string pmType)
        {
            Dictionary<int, int> earlyOffsetList = new Dictionary<int, int>();
            CalculateBothOffsetFuel(pmList, assetID, pmType, earlyOffsetList);

            if (earlyOffsetList.Count.Equals(0))
            {
                return false;
            }
            
            int offsetValue;
            foreach (Pm pm in pmList)
            {
                foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
                {
                    if (earlyOffsetList.TryGetValue(pmFuelCycle.FuelID, out offsetValue))
                    {
                        pmFuelCycle.NextDue = pmFuelCycle.NextDue + offsetValue;
                    }
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Records the difference for every positive reading, early or late. A reading exactly at
        /// NextDue gives an offset of 0, which still counts as an adjustment.
        /// </summary>
        private static void CalculateBothOffsetMeter(PmList pmList, int documentID, string pmType, Dictionary<int, int> adjustList)
        {
            int doneAt = 0;
            foreach (Pm pm in pmList)
            {
                if (pm.PmType.Equals(pmType))
                {              
                    if (pm.PmMeterCycleList.Count.Equals(0))
                    {
                        return;
                    }
                
                    foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
                    {                   
                        doneAt = WorkOrderMeter.GetWorkOrderMeterReading(documentID, pmMeterCycle.AssetMeterID);
                        if (doneAt > 0)
                        {
                            adjustList.Add(pmMeterCycle.AssetMeterID, doneAt - pmMeterCycle.NextDue);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Fuel version: every nonzero quantity is recorded, whichever side of NextDue it falls on.
        /// </summary>
        private static void CalculateBothOffsetFuel(PmList pmList, int assetID, string pmType, Dictionary<int, int> adjustList)
        {
            int doneAt = 0;
            foreach (Pm pm in pmList)
            {
                if (pm.PmType.Equals(pmType))
                {              
                    if (pm.PmFuelCycleList.Count.Equals(0))
                    {
                        return;
                    }
            
                    foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
                    {                   
                        doneAt = FuelTransaction.GetFuelTransactionQty(assetID, pmFuelCycle.FuelID);
                        if (doneAt != 0)
                        {
                            adjustList.Add(pmFuelCycle.FuelID, doneAt - pmFuelCycle.NextDue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shifts both date and non-date cycles, then advances the hierarchy as in the other
        /// early/late paths. Here SecurityException is rethrown after it is handled.
        /// </summary>
        private static void UpdateEarlyLateCycleAll(int assetID, string updApp, int documentID, int maintShopID,
            string pmType, string pmHierarchyHighestType, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            PmList pmList = null;
            try
            {
                pmList = PmList.GetList(assetID, documentID, "A", pmHierarchyHighestType);
                if (pmList != null)
                {
                    DateTime transactionDate = Function.GetCurrentUtcDate();
                    Pm_HistList pmHistList = Pm_HistList.NewPm_HistList();
                    GenerateOrigPmHist(pmList, pmHistList, updApp, documentID, maintShopID, pmHierarchyHighestType, pmUpdEarlyLate, pmUpdEarlyLateCycle, enableDeadlockRetry);

                    if (pmList.Count > 1)
                    {
                        if (pmUpdEarlyLate.Equals("Early"))
                        {
                            AdjustEarlyLateAllEarly(pmList, pmType, transactionDate, documentID, assetID);
                        }
                        else if (pmUpdEarlyLate.Equals("Late"))
                        {
                            AdjustEarlyLateAllLate(pmList, pmType, transactionDate, documentID, assetID);
                        }
                        else if (pmUpdEarlyLate.Equals("Both"))
                        {
                            AdjustEarlyLateAllBoth(pmList, pmType, transactionDate, documentID, assetID);
                        }
                    }
                    
                    transactionDate = Function.GetCurrentLocalDate();
                    UpdateHierarchyPmUseCurrent(pmList, pmHistList, assetID, transactionDate, documentID, pmType, isUseValidMeterReading);
                    pmList = pmList.Clone().Save();
                    pmHistList = pmHistList.Clone().Save();
                }
            }
            catch (SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
                throw;
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "PmList GetList");
            }
        }
        
        /// <summary>
        /// Each adjustment result is stored in its own variable before the two are combined, so
        /// both adjustments always run. An inline || would skip the non-date shift whenever a date
        /// shift happened.
        /// </summary>
        private static bool AdjustEarlyLateAllEarly(PmList pmList, string pmType, DateTime transactionDate, int documentID, int assetID)
        {
            bool dateAdjusted = AdjustEarlyLateCycleDateEarly(pmList, pmType, transactionDate);
            bool nonDateAdjusted = AdjustEarlyLateCycleNonDateEarly(pmList, documentID, pmType, assetID);

            return dateAdjusted || nonDateAdjusted;
        }
        
        private static bool AdjustEarlyLateAllLate(PmList pmList, string pmType, DateTime transactionDate, int documentID, int assetID)
        {
            bool dateAdjusted = AdjustEarlyLateCycleDateLate(pmList, pmType, transactionDate);
            bool nonDateAdjusted = AdjustEarlyLateCycleNonDateLate(pmList, documentID, pmType, assetID);

            return dateAdjusted || nonDateAdjusted;
        }
        
        private static bool AdjustEarlyLateAllBoth(PmList pmList, string pmType, DateTime transactionDate, int documentID, int assetID)
        {
            bool dateAdjusted = AdjustEarlyLateCycleDateBoth(pmList, pmType, transactionDate);
            bool nonDateAdjusted = AdjustEarlyLateCycleNonDateBoth(pmList, documentID, pmType, assetID);

            return dateAdjusted || nonDateAdjusted;
        }

        /// <summary>
        /// Plain hierarchy update from current values, with no shifting. It loads Pms by asset,
        /// document and pmType (not the highest type), then for each Pm creates and fills a history
        /// row while advancing its cycles from today.
        /// </summary>
        private static void UpdateHierarchyPmUseCurrent(int assetID, string updApp, int documentID, int maintShopID,
            string pmType, string pmHierarchyHighestType, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            PmList pmList = null;
            try
            {
                pmList = PmList.GetList(assetID, documentID, "A", pmType);
                if (pmList != null)
                {
                    DateTime currentDate = Function.GetCurrentLocalDate();
                    Pm_HistList pmHistList = Pm_HistList.NewPm_HistList();
                    // Every Pm in the loop shares the same currentDate.
                    foreach (Pm pm in pmList)
                    {
                        Pm_Hist pmHist = Pm_Hist.NewChildPm_Hist();
                        InitPmHist(pmHist, pm, documentID, maintShopID, updApp, true, pmHierarchyHighestType, true, pmUpdEarlyLate,
                            pmUpdEarlyLateCycle, 1, currentDate, enableDeadlockRetry);
                        pmHistList.Add(pmHist);
                        UpdateCycleUseCurrent(pmHist, pm, currentDate, documentID, assetID, isUseValidMeterReading, enableDeadlockRetry);
                    }

                    pmList = pmList.Clone().Save();
                    pmHistList = pmHistList.Clone().Save();
                }
            }
            catch(SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "PmList Save");
            }
        }
        
        /// <summary>
        /// Like the use-current overload, but cycles advance from their old NextDue. currentDate is
        /// read inside the loop, so it is fetched once per Pm.
        /// </summary>
        private static void UpdateHierarchyPmRegular(int assetID, string updApp, int documentID, int maintShopID,
            string pmType, string pmHierarchyHighestType, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            PmList pmList = null;
            try
            {
                pmList = PmList.GetList(assetID, documentID, "A", pmType);
                if (pmList != null)
                {
                    Pm_HistList pmHistList = Pm_HistList.NewPm_HistList();
                    foreach (Pm pm in pmList)
                    {
                        Pm_Hist pmHist = Pm_Hist.NewChildPm_Hist();
                        DateTime currentDate = Function.GetCurrentLocalDate();
                        InitPmHist(pmHist, pm, documentID, maintShopID, updApp, false, pmHierarchyHighestType, true, pmUpdEarlyLate,
                            pmUpdEarlyLateCycle, 1, currentDate, enableDeadlockRetry);
                        pmHistList.Add(pmHist);
                        UpdateCycleRegular(pmHist, pm, currentDate, documentID, assetID, isUseValidMeterReading, enableDeadlockRetry);
                    }

                    pmList = pmList.Clone().Save();
                    pmHistList = pmHistList.Clone().Save();
                }
            }
            catch(SecurityException securityException)
            {
                new ExceptionHandler().HandleException(securityException);
            }
            catch (DataPortalException dataPortalException)
            {
                new ExceptionHandler().HandleException(dataPortalException);
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, StringResources.GeneralException, "PmList Save");
            }
        }

        /// <summary>
        /// Copies each cycle into pmHist, then restarts it from the actual completion: date cycles
        /// from transactionDate, fuel from the fuel quantity, meters from the chosen reading. For
        /// example, a meter cycle with PreviousDue 10000, NextDue 15000 and reading 14200 writes
        /// 10000, 15000 and done-at 14200 to history. PreviousDue then becomes 14200, and
        /// CalculateNextDue sets the new NextDue.
        /// </summary>
        private static void UpdateCycleUseCurrent(Pm_Hist pmHist, Pm pm, DateTime transactionDate, int documentID, int assetID, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {                
            int doneAt = 0;
            foreach (PmDateCycle pmDateCycle in pm.PmDateCycleList)
            {
                // The history entry must be added before the assignments below overwrite
                // PreviousDue and NextDue.
                pmHist.AddDateCycleHist(pmDateCycle.DateCycleID, (DateTime) pmDateCycle.PreviousDue,
                    pmDateCycle.NextDue, pmDateCycle.CycleLength, transactionDate);
                
                pmDateCycle.PreviousDue = transactionDate;
                pmDateCycle.NextDue = (DateTime) Function.CalculateNextDate(pmDateCycle.DateCycleID, pmDateCycle.PreviousDue, pmDateCycle.CycleLength);
            }

            doneAt = 0;
            foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
            {
                doneAt = FuelTransaction.GetFuelTransactionQty(assetID, pmFuelCycle.FuelID);
                pmHist.AddFuelCycleHist(pmFuelCycle.FuelID, (int) pmFuelCycle.PreviousDue,
                    pmFuelCycle.NextDue, pmFuelCycle.CycleLength, doneAt);
                pmFuelCycle.PreviousDue = doneAt;
                pmFuelCycle.NextDue = pmFuelCycle.CalculateNextDue(); 
            }

            foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
            {
                doneAt = WorkOrderMeter.GetWorkOrderMeterReading(documentID, pmMeterCycle.AssetMeterID);
                if (doneAt == -1)
                {
                    doneAt = AssetMeterInfo.GetInfo(pmMeterCycle.AssetMeterID).ActualReading;
                }
                else if (isUseValidMeterReading)
                {
                    doneAt = AssetMeterTransactionInfo.GetMostRecentValidMeterReading(pmMeterCycle.AssetMeterID);
                }

                // A positive replacement reading overrides the work-order and meter readings
                // chosen above.
                int replacementReading = GetMeterReplacementReading(documentID);
                if (replacementReading > 0)
                {
                    doneAt = replacementReading;
                }
                
                pmHist.AddMeterCycleHist(pmMeterCycle.AssetMeterID, (int) pmMeterCycle.PreviousDue,
                    pmMeterCycle.NextDue, pmMeterCycle.CycleLength, doneAt);
                
                pmMeterCycle.PreviousDue = doneAt;
                pmMeterCycle.NextDue = pmMeterCycle.CalculateNextDue();
            }

            // Set last, ready for the caller to save the Pm.
            pm.EnableDeadlockRetry = enableDeadlockRetry;
        }

        /// <summary>
        /// History records the actual done-at values, but each cycle's new PreviousDue is its old
        /// NextDue. For example, NextDue 15000 with reading 14200 gives PreviousDue 15000. Unlike
        /// the use-current version, no meter-replacement reading is consulted here.
        /// </summary>
        private static void UpdateCycleRegular(Pm_Hist pmHist, Pm pm, DateTime transactionDate, int documentID, int assetID, bool isUseValidMeterReading, bool enableDeadlockRetry)
        {
            int doneAt = 0;
            foreach (PmDateCycle pmDateCycle in pm.PmDateCycleList)
            {
                pmHist.AddDateCycleHist(pmDateCycle.DateCycleID, (DateTime) pmDateCycle.PreviousDue,
                    pmDateCycle.NextDue, pmDateCycle.CycleLength, transactionDate);
                pmDateCycle.PreviousDue = pmDateCycle.NextDue;
                pmDateCycle.NextDue = (DateTime) Function.CalculateNextDate(pmDateCycle.DateCycleID, pmDateCycle.PreviousDue, pmDateCycle.CycleLength);
            }

            doneAt = 0;
            foreach (PmFuelCycle pmFuelCycle in pm.PmFuelCycleList)
            {
                doneAt = FuelTransaction.GetFuelTransactionQty(assetID, pmFuelCycle.FuelID);
                pmHist.AddFuelCycleHist(pmFuelCycle.FuelID, (int) pmFuelCycle.PreviousDue,
                    pmFuelCycle.NextDue, pmFuelCycle.CycleLength, doneAt);
                pmFuelCycle.PreviousDue = pmFuelCycle.NextDue;
                pmFuelCycle.NextDue = pmFuelCycle.CalculateNextDue();
            }

            foreach (PmMeterCycle pmMeterCycle in pm.PmMeterCycleList)
            {
                doneAt = WorkOrderMeter.GetWorkOrderMeterReading(documentID, pmMeterCycle.AssetMeterID);
                if (doneAt == -1)
                {
                    doneAt = AssetMeterInfo.GetInfo(pmMeterCycle.AssetMeterID).ActualReading;
                }
                else if (isUseValidMeterReading)
                {
                    doneAt = AssetMeterTransactionInfo.GetMostRecentValidMeterReading(pmMeterCycle.AssetMeterID);
                }

                pmHist.AddMeterCycleHist(pmMeterCycle.AssetMeterID, (int) pmMeterCycle.PreviousDue,
                    pmMeterCycle.NextDue, pmMeterCycle.CycleLength, doneAt);
                pmMeterCycle.PreviousDue = pmMeterCycle.NextDue;
                pmMeterCycle.NextDue = pmMeterCycle.CalculateNextDue();
            }

            pm.EnableDeadlockRetry = enableDeadlockRetry;
        }
        
        /// <summary>
        /// Returns the reading of the meter-replacement repair on this work order. It returns 0
        /// when there is no such repair, when that repair has no repair-meter record, or when any
        /// lookup throws. Callers treat only positive values as a replacement.
        /// </summary>
        private static int GetMeterReplacementReading(int documentID)
        {
            try
            {
                if (RepairInfo.MeterReplacementRepairForWorkOrderIsExist(documentID))
                {
                    // The inner try reports a failure after the existence check under its own
                    // resource and call name.
                    try
                    {
                        int repairID = RepairInfo.GetMeterReplacementRepairForWorkOrder(documentID);
                        if (RepairMeterInfo.RepairMeterExists(repairID))
                        {
                            return AssetMeterTransactionInfo.GetInfoByRepair(repairID).Reading;    
                        }
                    }
                    catch (Exception exception)
                    {
                        new ExceptionHandler().HandleException(exception, ExceptionResources.RepairInfoGet, 
                            "RepairInfo.GetMeterReplacementRepairForWorkOrder");
                    }
                }
            }
            catch (Exception exception)
            {
                new ExceptionHandler().HandleException(exception, ExceptionResources.RepairInfoListGet, 
                    "RepairInfo.MeterReplacementRepairForWorkOrderIsExist");
            }

            return 0;
        }

        /// <summary>
        /// Copies the Pm's identity and the caller's settings onto a history row. pmUseCurrent and
        /// pmIsHierarchical record which path produced the row. Every caller here passes 1 as
        /// seqNo, matching the 1 that BacktrackPm uses for its history lookup. pmCompletionDate is
        /// null when GenerateOrigPmHist creates the row, and is filled in later.
        /// </summary>
        private static void InitPmHist(Pm_Hist pmHist, Pm pm, int documentID, int maintShopID, string updApp, bool pmUseCurrent, 
            string pmHierarchyHighestType, bool pmIsHierarchical, string pmUpdEarlyLate, string pmUpdEarlyLateCycle, int seqNo,
            DateTime? pmCompletionDate, bool enableDeadlockRetry)
        {
            pmHist.AssetPmID = pm.PmID;
            pmHist.AssetID = pm.AssetID;
            pmHist.DocumentID = documentID;
            pmHist.Pm = pm.PmType;
            pmHist.MaintShopID = maintShopID;
            pmHist.UpdateApp = updApp;
            pmHist.IsPmUseCurrent = pmUseCurrent;
            pmHist.IsPmHierarchical = pmIsHierarchical;
            pmHist.PmHierarchyHighestType = pmHierarchyHighestType;
            pmHist.PmUpdEarlyLate = pmUpdEarlyLate;
            pmHist.PmUpdEarlyLateCycle = pmUpdEarlyLateCycle; 
            pmHist.SeqNo = seqNo;
            pmHist.PmCompletionDate = pmCompletionDate;
            pmHist.EnableDeadlockRetry = enableDeadlockRetry;
        }
    }
}
