/*
 * Drives asset meters and maintenance schedules end to end through the business objects against a
 * shared database. A test builds a fresh asset, usually with an odometer acquired at 1000 on
 * Acquired. It then adds readings, PM or SA schedules, and work-order repairs whose status changes
 * move the schedule cycles forward or back. Results are read through Pm.Get, Sa.Get, AssetSa and
 * the info lists. PM repair codes are inserted with raw SQL only where missing, and each SA code
 * gets its own component. Refusals are checked as DataPortalException carrying resource strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Maintenance;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// An asset's cycles: meters and their readings (validated against the readings
    /// before and after them), the begin-FY reset, engine idle hours, and PM and SA schedules with
    /// their cycles and due list, against the loaded database (db/start, db/61_asset_cycles.sql).
    /// Each test makes its own asset (organization and shop FLT, codes of db/60_asset.sql) under a
    /// fresh number. A second reading needs the meter-reading import in the integration catalogue
    /// (AssetMeterTransaction.ValidateMeter looks it up). A PM repair is a repair code of group PM
    /// whose component is the PM type; an SA repair is one of group SA whose component is tied to
    /// the SA (TLRepairComponent.SaID); the tests add those codes to the maintenance code tables.
    /// </summary>
    [Collection("Database")]
    public class AssetScheduleTests
    {
        /// <summary>
        /// Date and time of every odometer's acquire reading. Readings are dated as day offsets
        /// from it, and PM date cycles count months from it.
        /// </summary>
        private static readonly DateTime Acquired = new DateTime(2023, 1, 10, 8, 0, 0);

        public AssetScheduleTests()
        {
            // Signed in as the program signs in.
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>An odometer (max. 5000 a reading) acquired at 1000.</summary>
        private static AssetMeter NewOdometer(int assetID)
        {
            var meter = AssetMeter.NewAssetMeter();
            meter.AssetID = assetID;
            meter.MeterTypeID = 1;
            // Six digits cap a reading at 999999, which the 1234567 case below exceeds.
            meter.Digit = 6;
            // Actual, acquire and begin-FY readings all start at 1000. The acquire reading becomes
            // the meter's first transaction, dated Acquired.
            meter.ActualReading = 1000;
            meter.AcquireReading = 1000;
            meter.BeginFYReading = 1000;
            meter.TransactionDate = Acquired;
            return meter.Save();
        }

        /// <summary>Service 1 on the meter, last done at 1000, every 20000.</summary>
        private static AssetSa NewMeterSa(AssetMeter meter)
        {
            var sa = AssetSa.NewAssetSa();
            sa.AssetID = meter.AssetID;
            sa.SaID = 1;
            sa.AssetMeterID = meter.MeterID;
            sa.SaPrevious = 1000;
            // Next due is 1000 + 20000 = 21000.
            sa.SaLength = 20000;
            return sa.Save();
        }

        /// <summary>
        /// Returns the reading unsaved, so a test can either save it or expect its save to throw.
        /// It comes from the asset meter and is charged to the asset's department.
        /// </summary>
        private static AssetMeterTransaction Reading(AssetMeter meter, int reading, DateTime date)
        {
            var transaction = AssetMeterTransaction.NewAssetMeterTransaction();
            transaction.MeterID = meter.MeterID;
            transaction.MeterSourceID = (int)MeterSource.AssetMeter;
            transaction.Reading = reading;
            transaction.TransactionDate = date;
            transaction.IsValidMeterTransaction = true;
            transaction.DepartmentID = TLDepartmentInfo.GetAssetDepartmentID(meter.AssetID);
            return transaction;
        }

        [Fact]
        public void MeterReadingsMoveTheActualReading()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);

            // The meter's first reading is its acquire reading.
            var first = AssetMeterTransactionInfo.GetFirstMeterTransaction(meter.MeterID);
            Assert.Equal(1000, first.Reading);
            Assert.Equal(Acquired, first.TransactionDate);

            // Saved out of date order. 1800 on day 30 comes first, then 1400 on day 10, which
            // falls between the acquire reading and 1800 and so is accepted. The list below reads
            // back in date order.
            Reading(meter, 1800, Acquired.AddDays(30)).Save();
            Reading(meter, 1400, Acquired.AddDays(10)).Save();

            var saved = AssetMeter.Get(meter.MeterID);
            // ActualReading follows the latest-dated reading, not the last one saved. LifeToDate
            // is 1800 - 1000 = 800.
            Assert.Equal(1800, saved.ActualReading);
            Assert.Equal(800, saved.LifeToDate);
            Assert.Equal(new[] { 1000, 1400, 1800 }, AssetMeterTransactionInfoList.GetInfoList(meter.MeterID).Select(t => t.Reading));
            Assert.Equal(1800, AssetMeterTransaction.GetLastMeterTransaction(meter.MeterID).Reading);

            // Editing the first reading moves the acquire and begin-FY readings with it.
            var acquire = AssetMeterTransaction.Get(first.MeterTransactionID);
            acquire.Reading = 900;
            acquire.Save();
            // Lowering the acquire reading to 900 moves AcquireReading and BeginFYReading.
            // LifeToDate and YearToDate both become 1800 - 900 = 900.
            saved = AssetMeter.Get(meter.MeterID);
            Assert.Equal(900, saved.AcquireReading);
            Assert.Equal(900, saved.LifeToDate);
            Assert.Equal(900, saved.YearToDate);

            // A new fiscal year starts from the actual reading (the asset's shop is in zone 1).
            Assert.True(saved.ResetBeginFYReading(1));
            Assert.Equal(1800, AssetMeter.Get(meter.MeterID).BeginFYReading);
        }

        [Fact]
        public void AcquireReadingAboveTheNextReadingIsRefused()
        {
            var meter = NewOdometer(NewAsset().AssetID);
            Reading(meter, 1400, Acquired.AddDays(10)).Save();

            var acquire = AssetMeterTransaction.Get(AssetMeterTransactionInfo.GetFirstMeterTransaction(meter.MeterID).MeterTransactionID);
            // The acquire reading may not pass the next reading, 1400. So 1500 is refused and
            // AcquireReading stays at 1000.
            acquire.Reading = 1500;
            var ex = Assert.Throws<DataPortalException>(() => acquire.Save());
            Assert.Equal(StringResources.AcquireReadingMustValid, ex.BusinessException.Message);
            Assert.Equal(1000, AssetMeter.Get(meter.MeterID).AcquireReading);
        }

        [Fact]
        public void PmSchedulesKeepTheirCyclesAndDueList()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);

            // Meter schedule A: previous 1000 plus length 5000 gives next due 6000.
            var byMeter = AssetPm.NewAssetPm();
            byMeter.AssetID = asset.AssetID;
            byMeter.Pm = "A";
            byMeter.AssetMeterID = meter.MeterID;
            byMeter.PmPrevious = 1000;
            byMeter.PmLength = 5000;
            byMeter.Save();

            // Date schedule B: six months after Acquired.
            var byDate = AssetPm.NewAssetPm();
            byDate.AssetID = asset.AssetID;
            byDate.Pm = "B";
            byDate.DateCycleID = (int)PmCycle.Months;
            byDate.PmDatePreviousDate = Acquired;
            byDate.PmLength = 6;
            byDate = byDate.Save();

            // The schedules as the PM handler reads them: next due is previous plus the length.
            var pmA = Pm.Get(asset.AssetID, "A");
            Assert.Equal(6000, pmA.PmMeterCycleList.Single().NextDue);
            Assert.Equal(Acquired.AddMonths(6), Pm.Get(asset.AssetID, "B").PmDateCycleList.Single().NextDue);

            // A PM done at 1800 rolls the meter cycle on.
            var cycle = pmA.PmMeterCycleList.Single();
            // Marking the cycle done at 1800 and recomputing gives 1800 + 5000 = 6800. Saving pmA
            // writes it back.
            cycle.PreviousDue = 1800;
            cycle.NextDue = cycle.CalculateNextDue();
            pmA.Save();

            var due = AssetPmCyclesInfoList.GetInfoList(asset.AssetID);
            // A lists before B.
            Assert.Equal(new[] { "A", "B" }, due.Select(c => c.Pm));
            Assert.Equal("6800", due[0].Next);
            // Remaining usage is 6800 less the actual reading of 1000, which is 5800. The due list
            // returns both figures as strings.
            Assert.Equal("5800", due[0].UsageRemainingtillDue);
            Assert.Equal("Months", due[1].PmCycleTypeDesc);

            // Schedule B is deleted through a freshly fetched instance, which leaves only A.
            var removed = AssetPm.Get(byDate.AssetPmID);
            removed.Delete();
            removed.Save();
            Assert.Equal("A", AssetPmCyclesInfoList.GetInfoList(asset.AssetID).Single().Pm);

            // One schedule of a type per asset.
            var again = AssetPm.NewAssetPm();
            again.AssetID = asset.AssetID;
            again.Pm = "A";
            again.AssetMeterID = meter.MeterID;
            again.PmPrevious = 1000;
            again.PmLength = 3000;
            // Refused even with a different length, because the asset already has a schedule for
            // A.
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        /// <summary>A PM schedule just added is deleted through the object the save returned.</summary>
        [Fact]
        public void NewPmScheduleIsDeletedWithoutReloading()
        {
            var asset = NewAsset();
            var pm = AssetPm.NewAssetPm();
            pm.AssetID = asset.AssetID;
            pm.Pm = "A";
            pm.AssetMeterID = NewOdometer(asset.AssetID).MeterID;
            pm.PmPrevious = 1000;
            pm.PmLength = 5000;
            pm = pm.Save();

            // Delete then Save on the instance the insert returned must remove the row, which
            // leaves the due list empty.
            pm.Delete();
            pm.Save();
            Assert.Empty(AssetPmCyclesInfoList.GetInfoList(asset.AssetID));
        }

        /// <summary>The repair code (group PM, component the PM type, action RPL), added once.</summary>
        private static int PmRepairCode(string pm)
        {
            // Each insert is guarded by NOT EXISTS, so calling this again for a PM type adds
            // nothing. The final SELECT returns the lowest matching RepairGroupComponentActionID
            // from the view, whose action is ID 1.
            return Convert.ToInt32(Scalar(
                "INSERT INTO faster.TLRepairGroup (`Group`, GroupDesc) SELECT 'PM', 'Preventive maintenance' " +
                "WHERE NOT EXISTS (SELECT 1 FROM faster.TLRepairGroup WHERE `Group` = 'PM'); " +
                "INSERT INTO faster.TLRepairComponent (Component, ComponentDesc) SELECT @p_0, CONCAT('PM ', @p_0) " +
                "WHERE NOT EXISTS (SELECT 1 FROM faster.TLRepairComponent WHERE Component = @p_0); " +
                "INSERT INTO faster.TLRepairGroupComponent (RepairGroupID, RepairComponentID) " +
                "SELECT g.RepairGroupID, c.RepairComponentID FROM faster.TLRepairGroup g JOIN faster.TLRepairComponent c ON c.Component = @p_0 " +
                "WHERE g.`Group` = 'PM' AND NOT EXISTS (SELECT 1 FROM faster.TLRepairGroupComponent x " +
                "WHERE x.RepairGroupID = g.RepairGroupID AND x.RepairComponentID = c.RepairComponentID); " +
                "INSERT INTO faster.TLRepairGroupComponentAction (RepairGroupComponentID, RepairActionID) " +
                "SELECT gc.RepairGroupComponentID, 1 FROM faster.TLRepairGroupComponent gc " +
                "JOIN faster.TLRepairGroup g ON g.RepairGroupID = gc.RepairGroupID AND g.`Group` = 'PM' " +
                "JOIN faster.TLRepairComponent c ON c.RepairComponentID = gc.RepairComponentID AND c.Component = @p_0 " +
                "WHERE NOT EXISTS (SELECT 1 FROM faster.TLRepairGroupComponentAction x WHERE x.RepairGroupComponentID = gc.RepairGroupComponentID); " +
                "SELECT MIN(RepairGroupComponentActionID) FROM maint.vRepairGroupComponentAction WHERE `Group` = 'PM' AND Component = @p_0;",
                pm));
        }

        /// <summary>PM "A" of the asset: every 5000 on the meter (done at 1000) and every 6 months (done when acquired).</summary>
        private static void NewPmA(int assetID, AssetMeter meter)
        {
            var pm = AssetPm.NewAssetPm();
            pm.AssetID = assetID;
            pm.Pm = "A";
            pm.AssetMeterID = meter.MeterID;
            pm.PmPrevious = 1000;
            pm.PmLength = 5000;
            pm = pm.Save();

            // The date cycle is added to the same schedule, so Pm.Get finds one meter cycle and
            // one date cycle under A.
            var byDate = AssetPmDateCycle.NewAssetPmDateCycle();
            byDate.AssetPmID = pm.AssetPmID;
            byDate.DateCycleID = (int)PmCycle.Months;
            byDate.PmDatePreviousDate = Acquired;
            byDate.PmLength = 6;
            byDate.Save();
        }

        /// <summary>An open PM repair of that type on a new work order of the asset.</summary>
        private static Repair NewPmRepair(int assetID, string pm)
        {
            return NewRepair(assetID, PmRepairCode(pm), "PM " + pm);
        }

        /// <summary>An open repair of that repair code on a new work order of the asset.</summary>
        private static Repair NewRepair(int assetID, int repairGroupComponentActionID, string description)
        {
            // The work order gets the asset's department and is saved first. The instance the save
            // returns is then the one given to OpenRepair.
            var workOrder = OpenWorkOrder(assetID);
            workOrder.DepartmentID = TLDepartmentInfo.GetAssetDepartmentID(assetID);
            workOrder.Description = description;
            workOrder = workOrder.Save();

            var repair = OpenRepair(workOrder);
            repair.RepairReasonID = 2;
            repair.RepairScheduleID = 2;
            repair.RepairGroupComponentActionID = repairGroupComponentActionID;
            return repair.Save();
        }

        private static Repair ChangeStatus(Repair repair, RepairStatus status)
        {
            // Fetches a fresh copy before changing the status, so a caller's instance from an
            // earlier status change is never saved again. The return value is the saved instance.
            repair = Repair.GetRepair(repair.RepairID);
            repair.RepairStatusID = (int)status;
            return repair.Save();
        }

        private static void AssertPmA(int assetID, int previousReading, int nextReading, DateTime previousDate, DateTime nextDate)
        {
            // Previous and next are compared as pairs, so a failure shows both values together.
            var pm = Pm.Get(assetID, "A");
            var meterCycle = pm.PmMeterCycleList.Single();
            var dateCycle = pm.PmDateCycleList.Single();
            Assert.Equal(new int?[] { previousReading, nextReading }, new int?[] { meterCycle.PreviousDue, meterCycle.NextDue });
            Assert.Equal(new DateTime?[] { previousDate, nextDate }, new DateTime?[] { dateCycle.PreviousDue, dateCycle.NextDue });
        }

        [Fact]
        public void ClosingAPmRepairRollsItsCyclesOnAndReschedulingRollsThemBack()
        {
            var asset = NewAsset();
            NewPmA(asset.AssetID, NewOdometer(asset.AssetID));
            var repair = NewPmRepair(asset.AssetID, "A");

            // Closed (not by a technician): each cycle starts again from where it was due.
            repair = ChangeStatus(repair, RepairStatus.Closed);
            // The meter cycle was due at 6000, so it moves to 6000 and 6000 + 5000 = 11000. The
            // date cycle was due at six months, so it moves to six and twelve months.
            AssertPmA(asset.AssetID, 6000, 11000, Acquired.AddMonths(6), Acquired.AddMonths(12));
            // The history row for the work order is stamped W.
            Assert.Equal("W", Scalar("SELECT UpdateApp FROM asset.Pm_Hist WHERE DocumentID = @p_0", repair.DocumentID));

            // The same work order does not roll the PM on a second time.
            PmHandler.UpdatePm(repair.RepairID, "W", false, false);
            AssertPmA(asset.AssetID, 6000, 11000, Acquired.AddMonths(6), Acquired.AddMonths(12));

            // Back to scheduled: the cycles are restored from the history, which goes.
            ChangeStatus(repair, RepairStatus.Scheduled);
            AssertPmA(asset.AssetID, 1000, 6000, Acquired, Acquired.AddMonths(6));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM asset.Pm_Hist WHERE DocumentID = @p_0", repair.DocumentID)));
        }

        [Fact]
        public void WithPmUseCurrentTheCyclesStartAgainFromTheActualReadingAndToday()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);
            NewPmA(asset.AssetID, meter);
            Reading(meter, 1800, Acquired.AddDays(30)).Save();
            var repair = NewPmRepair(asset.AssetID, "A");

            WithSetting(ApplicationSetting.PmUseCurrent, "True", () =>
            {
                // The time is taken before closing. The one-minute window either side absorbs the
                // time the save takes.
                DateTime now = Function.GetCurrentLocalDate();
                ChangeStatus(repair, RepairStatus.Closed);
                var pm = Pm.Get(asset.AssetID, "A");
                // The meter cycle restarts at the actual reading 1800, not where it was due, so
                // next is 1800 + 5000 = 6800.
                Assert.Equal(new int?[] { 1800, 6800 }, new int?[] { pm.PmMeterCycleList.Single().PreviousDue, pm.PmMeterCycleList.Single().NextDue });
                var dateCycle = pm.PmDateCycleList.Single();
                Assert.InRange(dateCycle.PreviousDue.Value, now.AddMinutes(-1), now.AddMinutes(1));
                Assert.Equal(dateCycle.PreviousDue.Value.AddMonths(6), dateCycle.NextDue);
            });
        }

        [Fact]
        public void DueListOfAWorkOrderHoldsTheDuePmsOfItsAsset()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);
            NewPmA(asset.AssetID, meter);
            var byMeter = AssetPm.NewAssetPm();
            byMeter.AssetID = asset.AssetID;
            byMeter.Pm = "B";
            byMeter.AssetMeterID = meter.MeterID;
            byMeter.PmPrevious = 1000;
            byMeter.PmLength = 20000;
            byMeter.Save();
            // The code for A is looked up only as the value expected in the due list; the repair
            // itself is for B.
            int pmA = PmRepairCode("A");
            var repair = NewPmRepair(asset.AssetID, "B");

            // A's date cycle fell due six months after the acquisition; B is due at 21000.
            var due = RepairInfoList.GetPmDueList(repair.DocumentID);
            // The due list holds repair codes as values, so A is matched by its code.
            Assert.Equal(pmA, due.Single().Value);
        }

        [Fact]
        public void SaScheduleRollsOnItsMeterCycle()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);
            var sa = NewMeterSa(meter);

            var saved = AssetSa.GetSaWithMeterInterval(sa.AssetSaID);
            // 1000 + 20000 = 21000. After previous is set to 1800, it is 21800.
            Assert.Equal(21000, saved.SaNext);
            Assert.Equal("Odometer", saved.MeterDesc);
            saved.SaPrevious = 1800;
            saved.Save();
            Assert.Equal(21800, AssetSa.GetSaWithMeterInterval(sa.AssetSaID).SaNext);

            // A second schedule for SA 1 on the same asset is refused, even with another length.
            var again = AssetSa.NewAssetSa();
            again.AssetID = asset.AssetID;
            again.SaID = 1;
            again.AssetMeterID = meter.MeterID;
            again.SaLength = 10000;
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void SaScheduleIsSavedTwiceFromTheSameInstance()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);
            var sa = NewMeterSa(meter);
            sa.SaPrevious = 1800;
            // Saving again from the instance that inserted it must update the row. SaNext comes
            // back recomputed as 1800 + 20000 = 21800.
            sa = sa.Save();

            Assert.Equal(21800, sa.SaNext);
            Assert.Equal(21800, AssetSa.GetSaWithMeterInterval(sa.AssetSaID).SaNext);
        }

        /// <summary>
        /// A new SA code with its repair code: group SA, a component under the SA's ID tied to the
        /// SA (TLRepairComponent.SaID), action RPL.
        /// </summary>
        private static TLSa NewSa()
        {
            var sa = TLSa.NewTLSa();
            sa.Sa = "SA " + Code(8);
            sa = sa.Save();
            // The component is named after the new SaID and tied to it. LAST_INSERT_ID() carries
            // the component's ID into the group link, then the link's ID into the action row, so
            // the inserts must run in this order within one call.
            Scalar("INSERT INTO faster.TLRepairGroup (`Group`, GroupDesc) SELECT 'SA', 'Service agreement' " +
                "WHERE NOT EXISTS (SELECT 1 FROM faster.TLRepairGroup WHERE `Group` = 'SA'); " +
                "INSERT INTO faster.TLRepairComponent (Component, ComponentDesc, SaID) VALUES (@p_0, @p_1, @p_0); " +
                "INSERT INTO faster.TLRepairGroupComponent (RepairGroupID, RepairComponentID) " +
                "SELECT MIN(RepairGroupID), LAST_INSERT_ID() FROM faster.TLRepairGroup WHERE `Group` = 'SA'; " +
                "INSERT INTO faster.TLRepairGroupComponentAction (RepairGroupComponentID, RepairActionID) VALUES (LAST_INSERT_ID(), 1);",
                sa.SaID, sa.Sa);
            return sa;
        }

        private static int SaRepairCode(int saID)
        {
            // Finds the code through the SaID on the component, so it works for any SA made by
            // NewSa.
            return Convert.ToInt32(Scalar("SELECT MIN(RepairGroupComponentActionID) FROM maint.vRepairGroupComponentAction " +
                "WHERE `Group` = 'SA' AND SaID = @p_0", saID));
        }

        /// <summary>The SA on the asset every given length on the meter, done at 1000.</summary>
        private static void NewSaSchedule(int assetID, int saID, AssetMeter meter, int length)
        {
            var sa = AssetSa.NewAssetSa();
            sa.AssetID = assetID;
            sa.SaID = saID;
            sa.AssetMeterID = meter.MeterID;
            sa.SaPrevious = 1000;
            sa.SaLength = length;
            sa.Save();
        }

        private static void AssertSaCycle(int assetID, int saID, int previous, int next)
        {
            // Sa.Get takes the SA ID as a string.
            var cycle = Sa.Get(assetID, saID.ToString()).SaMeterCycleList.Single();
            Assert.Equal(new int?[] { previous, next }, new int?[] { cycle.PreviousDue, cycle.NextDue });
        }

        [Fact]
        public void ClosingAnSaRepairRollsItsDueCycleOnOnceAndReopeningRollsItBack()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);
            var code = NewSa();
            NewSaSchedule(asset.AssetID, code.SaID, meter, 500);
            // With length 500 the SA is due at 1500, and this reading of 1800 passes it.
            Reading(meter, 1800, Acquired.AddDays(30)).Save();
            var repair = NewRepair(asset.AssetID, SaRepairCode(code.SaID), code.Sa);

            // Closed with the meter past its due: the cycle steps on one length from where it was due.
            repair = ChangeStatus(repair, RepairStatus.Closed);
            // The cycle moves to 1500 and 2000, not to 1800 and 2300, because it rolls from where
            // it was due.
            AssertSaCycle(asset.AssetID, code.SaID, 1500, 2000);
            Assert.Equal("W", Scalar("SELECT UpdateApp FROM asset.Sa_Hist WHERE DocumentID = @p_0", repair.DocumentID));

            // The same work order does not roll the SA on a second time, though it is due again.
            Reading(meter, 2100, Acquired.AddDays(40)).Save();
            PmHandler.UpdatePm(repair.RepairID, "W", false, false);
            AssertSaCycle(asset.AssetID, code.SaID, 1500, 2000);

            // Back to scheduled: the cycle is restored from the history, which goes.
            ChangeStatus(repair, RepairStatus.Scheduled);
            // Previous and next are restored to 1000 and 1500.
            AssertSaCycle(asset.AssetID, code.SaID, 1000, 1500);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM asset.Sa_Hist WHERE DocumentID = @p_0", repair.DocumentID)));
        }

        [Fact]
        public void SaDueListOfAWorkOrderHoldsTheDueSasOfItsAsset()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);
            var due = NewSa();
            var notDue = NewSa();
            // With the reading at 1800, the 500 schedule is due at 1500, while the 20000 one is
            // not due until 21000.
            NewSaSchedule(asset.AssetID, due.SaID, meter, 500);
            NewSaSchedule(asset.AssetID, notDue.SaID, meter, 20000);
            Reading(meter, 1800, Acquired.AddDays(30)).Save();
            var repair = NewRepair(asset.AssetID, SaRepairCode(notDue.SaID), notDue.Sa);

            var list = RepairInfoList.GetSaDueList(repair.DocumentID);
            // The repair is for the SA that is not due. The list pairs the due SA's name with its
            // repair code.
            Assert.Equal(new KeyValuePair<string, int>(due.Sa, SaRepairCode(due.SaID)), list.Single());
        }

        [Fact]
        public void SaCodeIsRenamedOnceAndGoesWithItsRepairCodeWhileNoScheduleUsesIt()
        {
            var code = NewSa();
            var renamed = TLSa.Get(code.SaID);
            renamed.Sa = "SA " + Code(8);
            renamed.IsUseCurrent = true;
            // IsUseCurrent changes with the rename. The info's Component is the SaID as text,
            // which matches the component NewSa inserted.
            renamed = renamed.Save();
            var info = TLSaInfo.GetInfo(code.SaID);
            Assert.Equal(new object[] { renamed.Sa, true, code.SaID.ToString() }, new object[] { info.Sa, info.IsUseCurrent, info.Component });

            var other = TLSa.Get(NewSa().SaID);
            other.Sa = renamed.Sa;
            // Another SA may not take the new name.
            var ex = Assert.Throws<DataPortalException>(() => other.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // In use by an asset's schedule: refused.
            var asset = NewAsset();
            NewSaSchedule(asset.AssetID, code.SaID, NewOdometer(asset.AssetID), 500);
            var inUse = TLSa.Get(code.SaID);
            inUse.Delete();
            ex = Assert.Throws<DataPortalException>(() => inUse.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);

            // Unused: the SA goes, and its repair component with it.
            var unused = TLSa.Get(other.SaID);
            unused.Delete();
            unused.Save();
            // Counts the SA row and its component together; both must be gone.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT (SELECT COUNT(*) FROM faster.TLSa WHERE SaID = @p_0) + " +
                "(SELECT COUNT(*) FROM faster.TLRepairComponent WHERE SaID = @p_0)", other.SaID)));
        }

        [Fact]
        public void EngineIdleHoursAreTakenOncePerDay()
        {
            var asset = NewAsset();
            var idle = AssetEngineIdleHours.NewAssetEngineIdleHours();
            idle.AssetID = asset.AssetID;
            idle.IdleHoursDate = Acquired.Date;
            idle.IdleHours = 2.5m;
            idle.Save();

            var again = AssetEngineIdleHours.NewAssetEngineIdleHours();
            again.AssetID = asset.AssetID;
            again.IdleHoursDate = Acquired.Date;
            again.IdleHours = 1m;
            // A second entry for the same asset and day is refused, whatever the hours.
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void SecondMeterOfATypeIsRefused()
        {
            var asset = NewAsset();
            NewOdometer(asset.AssetID);
            // A second meter of type 1 on the same asset is refused.
            var ex = Assert.Throws<DataPortalException>(() => NewOdometer(asset.AssetID));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        /// <summary>
        /// Each case runs against an odometer with 1000 on day 0 and 1500 on day 10. Day -5 comes
        /// before the acquire reading, and day 0 repeats its exact time. 1100 on day 20 falls below
        /// 1500, and 1600 on day 5 rises above the following 1500. 9000 is 7500 past 1500, more
        /// than the 5000 allowed a reading. 1234567 has seven digits against six.
        /// </summary>
        [Theory]
        [InlineData(900, 20, "MeterReadingPlusOffset")]
        [InlineData(1200, -5, "TransactionDateBeforeAcquireReadingTransaction")]
        [InlineData(1000, 0, "ReadingAlreadyExistForDateAndTime")]
        [InlineData(1100, 20, "InvalidReadingBasedOnPrevOrNextTransaction")]
        [InlineData(1600, 5, "InvalidReadingBasedOnPrevOrNextTransaction")]
        [InlineData(9000, 40, "ReadingExceedMaxMeterLimit")]
        [InlineData(1234567, 40, "MeterReadingGreaterThanDigits")]
        public void ReadingOutOfLineIsRefused(int reading, int days, string message)
        {
            var meter = NewOdometer(NewAsset().AssetID);
            Reading(meter, 1500, Acquired.AddDays(10)).Save();

            var ex = Assert.Throws<DataPortalException>(() => Reading(meter, reading, Acquired.AddDays(days)).Save());
            // The message name is resolved through reflection, as a static property of
            // StringResources.
            Assert.Equal(typeof(StringResources).GetProperty(message).GetValue(null), ex.BusinessException.Message);
            // A refused reading leaves the actual reading at 1500.
            Assert.Equal(1500, AssetMeter.Get(meter.MeterID).ActualReading);
        }
    }
}
