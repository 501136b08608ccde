/*
 * Runs technician labor against the database through the CSLA business objects, with each test
 * building its own rows through the private helpers. NewRepair inserts an asset, opens a work
 * order and a repair on it, and reads the repair back. ClockOn, NewLabor and NewIndirectLabor then
 * take that repair's RepairID, AssetID and MaintShopID, so NewRepair has to run first. NewLabor
 * and NewIndirectLabor return objects that are not yet saved, so a test can choose when to call
 * Save and can wrap that call in Assert.Throws. A refusal arrives as a DataPortalException, and
 * the test compares the message of its BusinessException with a StringResources entry.
 */
using System;
using System.Data;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Maintenance;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Labor: a technician clocked on to a repair of a work order and clocked off into a
    /// labor row at the technician's rate; an indirect repair with indirect labor and planned
    /// indirect labor. Refused: clocking on twice, a second labor over the same time, time that
    /// overlaps other labor of the technician, a duplicate indirect repair or plan. Each test makes
    /// its own asset, technician and repair action (plain rows of their areas).
    /// </summary>
    [Collection("Database")]
    public class LaborTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test signs in as admin before it
        /// touches the business objects.
        /// </summary>
        public LaborTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        private static string Code()
        {
            // The "N" format gives 32 hex digits with no hyphens, and the first ten are
            // upper-cased (for example "3F2A9C01B7"). This gives each run asset numbers and
            // technician codes that do not clash with earlier runs.
            return Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
        }

        private static int ShopID()
        {
            // Takes the lowest shop id in the table, so the loaded data must contain at least one
            // shop row, because MIN over an empty table gives NULL.
            return Convert.ToInt32(Scalar("SELECT MIN(MaintShopID) FROM faster.TLMaintShop"));
        }

        private static int NewTechnician()
        {
            return TestData.NewTechnician(Code(), ShopID());
        }

        /// <summary>
        /// Inserts a new component action row on every call and returns its id from LAST_INSERT_ID
        /// in the same batch. An indirect repair built on it therefore does not match an earlier
        /// one.
        /// </summary>
        private static int NewRepairAction()
        {
            return Convert.ToInt32(Scalar(
                "INSERT INTO faster.TLRepairGroupComponentAction (RepairGroupComponentID, RepairActionID) VALUES (1, 2); SELECT LAST_INSERT_ID();"));
        }

        private static Repair NewRepair()
        {
            // The asset gets a fresh number from Code(), and its new id is passed to
            // OpenWorkOrder.
            var workOrder = OpenWorkOrder(Convert.ToInt32(Scalar(
                "INSERT INTO asset.Asset (AssetNumber, AssetOrganization, AssetDepartment, AssetShop, Availability, Class, MakeID, ModelID) " +
                "VALUES (@p_0, 'ORG', 'ROADS', 'MN', 'AV', 'CLASS', 1, 1); SELECT LAST_INSERT_ID();", Code())));
            workOrder.MaintShopID = ShopID();
            // The work order is dated one day back, and it must be saved before the repair is
            // opened on it.
            workOrder.InDate = DateTime.Now.AddDays(-1);
            workOrder.Description = "Labor";
            // CSLA's Save returns a new object, so the result is assigned back and the saved work
            // order is the one handed to OpenRepair.
            workOrder = workOrder.Save();

            // Reads the repair again by its id so that RepairID, AssetID, MaintShopID and
            // DocumentID hold the stored values.
            return Repair.GetRepair(OpenRepair(workOrder).Save().RepairID);
        }

        /// <summary>
        /// Saves an open clock-on for the technician on the repair. The shift runs from 8:00 to
        /// 17:00 on the start's date at the standard rate type and 50 an hour. The returned copy
        /// carries the DirectID that LogOff later needs.
        /// </summary>
        private static TechnicianDirect ClockOn(Repair repair, int technicianID, DateTime start)
        {
            var direct = TechnicianDirect.NewTechnicianDirect();
            direct.RepairID = repair.RepairID;
            direct.TechnicianID = technicianID;
            direct.TransactionDate = start;
            direct.LaborShiftID = 1;
            direct.LaborShiftStartTime = start.Date.AddHours(8);
            direct.LaborShiftEndTime = start.Date.AddHours(17);
            direct.MaintShopID = repair.MaintShopID;
            direct.LaborRateTypeID = (int)RateType.Standard;
            direct.LaborRateID = 1;
            direct.HourlyRate = 50m;
            return direct.Save();
        }

        private static Labor NewLabor(Repair repair, int technicianID, DateTime start, DateTime end)
        {
            var labor = Labor.NewLabor();
            labor.RepairID = repair.RepairID;
            // AssetID is nullable, and .Value would throw for a repair without an asset; NewRepair
            // always gives one.
            labor.AssetID = repair.AssetID.Value;
            labor.TechnicianID = technicianID;
            labor.MaintShopID = repair.MaintShopID;
            labor.LaborShiftID = 1;
            labor.LaborRateType = 1;
            // No hours are charged as overtime, which is why the first test expects LogOff to
            // return 0.
            labor.ChargeOvertime = (int)ChargeOvertimeOptions.NoHoursAsOvertime;
            labor.TransactionDate = start;
            labor.LaborEndDateTime = end;
            return labor;
        }

        private static IndirectRepair NewIndirectRepair()
        {
            // Each indirect repair gets its own fresh action from NewRepairAction. The third test
            // shows that one with the same reason, schedule and action is refused as a duplicate.
            var indirectRepair = IndirectRepair.NewIndirectRepair();
            indirectRepair.RepairReasonID = 1;
            indirectRepair.RepairScheduleID = 1;
            indirectRepair.RepairGroupComponentActionID = NewRepairAction();
            return indirectRepair.Save();
        }

        /// <summary>
        /// Builds indirect labor of 1.5 hours at 40 an hour, ending 1.5 hours after start, without
        /// saving it. When checkWarning is true, the save also checks the time against the
        /// technician's other labor, as the second test shows.
        /// </summary>
        private static IndirectLabor NewIndirectLabor(int indirectRepairID, int technicianID, DateTime start, bool checkWarning)
        {
            var indirectLabor = IndirectLabor.NewIndirectLabor();
            indirectLabor.IndirectRepairID = indirectRepairID;
            indirectLabor.TechnicianID = technicianID;
            indirectLabor.MaintShopID = ShopID();
            indirectLabor.LaborShiftID = 1;
            indirectLabor.LaborRateID = 1;
            indirectLabor.HourlyRate = 40m;
            indirectLabor.ChargeOvertime = (int)ChargeOvertimeOptions.NoHoursAsOvertime;
            indirectLabor.TransactionDate = start;
            indirectLabor.Hours = 1.5m;
            indirectLabor.IndirectLaborEndDateTime = start.AddHours(1.5);
            indirectLabor.CheckWarning = checkWarning;
            return indirectLabor;
        }

        [Fact]
        public void TechnicianClockedOnAndOffGivesLaborAtTheTechniciansRate()
        {
            var repair = NewRepair();
            int technicianID = NewTechnician();
            // Starting three hours back lets the two-hour labor end before the current time.
            var start = DateTime.Now.AddHours(-3);
            var direct = ClockOn(repair, technicianID, start);
            // While the technician is clocked on, looking up by technician finds the open clock-on
            // for this repair.
            Assert.Equal(repair.RepairID, TechnicianDirect.GetByTechnicianID(technicianID).RepairID);

            // Clocked on twice to the same repair: refused.
            var ex = Assert.Throws<DataPortalException>(() => ClockOn(repair, technicianID, start.AddMinutes(5)));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // LogOff turns the clock-on into a labor row for start to start+2h and returns a
            // decimal that the test expects to be 0 with no overtime charged.
            decimal overtime = TechnicianDirect.LogOff(NewLabor(repair, technicianID, start, start.AddHours(2)), direct.DirectID);
            Assert.Equal(0m, overtime);
            // After log-off the clock-on row no longer exists, so reading it by its DirectID
            // throws.
            Assert.Throws<DataPortalException>(() => TechnicianDirect.Get(direct.DirectID));

            // The repair must now hold exactly one labor row; Single throws on none or on several.
            var laborInfo = LaborInfoList.GetInfoList(null, repair.RepairID).Single();
            var labor = Labor.GetLabor(laborInfo.LaborID);
            Assert.Equal(technicianID, labor.TechnicianID);
            Assert.Equal(2m, labor.Hours);
            Assert.Equal(50m, labor.HourlyRate);
            Assert.Equal((int)RateType.Standard, labor.RateTypeID);
            // 2 hours at the clock-on rate of 50 gives 100.
            Assert.Equal(100m, laborInfo.TotalCost);
        }
        [Fact]
        public void LaborOverOtherLaborOfTheTechnicianIsRefused()
        {
            var repair = NewRepair();
            int technicianID = NewTechnician();
            var start = DateTime.Now.AddDays(-1);
            // The first labor covers start to start+2h and saves.
            NewLabor(repair, technicianID, start, start.AddHours(2)).Save();

            // The same technician on the same repair for an hour inside that time.
            var ex = Assert.Throws<DataPortalException>(() => NewLabor(repair, technicianID, start.AddHours(1), start.AddHours(3)).Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // Indirect labor of the technician inside the labor's time, checked when asked.
            var indirectRepair = NewIndirectRepair();
            // Indirect labor from start+0:30 to start+2:00 lies inside the saved labor, so the
            // save fails with the time-conflict warning because checkWarning is true.
            ex = Assert.Throws<DataPortalException>(() => NewIndirectLabor(indirectRepair.IndirectRepairID, technicianID, start.AddMinutes(30), true).Save());
            Assert.Equal(StringResources.TransactionTimeConflictsWarning, ex.BusinessException.Message);
            // The same indirect labor starting at start+4h begins after the labor ended at
            // start+2h, so it saves and keeps its 1.5 hours.
            Assert.Equal(1.5m, NewIndirectLabor(indirectRepair.IndirectRepairID, technicianID, start.AddHours(4), true).Save().Hours);
        }

        [Fact]
        public void IndirectRepairWithIndirectAndPlannedLaborAndTheirDuplicates()
        {
            var indirectRepair = NewIndirectRepair();
            // Reading the indirect repair back shows its action id was stored.
            Assert.Equal(indirectRepair.RepairGroupComponentActionID, IndirectRepair.Get(indirectRepair.IndirectRepairID).RepairGroupComponentActionID);
            var same = IndirectRepair.NewIndirectRepair();
            same.RepairReasonID = 1;
            same.RepairScheduleID = 1;
            // The same reason, schedule and action as the saved indirect repair make this one a
            // duplicate.
            same.RepairGroupComponentActionID = indirectRepair.RepairGroupComponentActionID;
            var ex = Assert.Throws<DataPortalException>(() => same.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            int technicianID = NewTechnician();
            var start = DateTime.Now.AddDays(-2);
            // Saved without the time check, since the technician has no other labor here.
            var indirectLabor = NewIndirectLabor(indirectRepair.IndirectRepairID, technicianID, start, false).Save();
            var fetched = IndirectLabor.Get(indirectLabor.IndirectLaborID);
            Assert.Equal(1.5m, fetched.Hours);
            Assert.Equal(technicianID, fetched.TechnicianID);
            // A second indirect labor with the same repair, technician and start is refused as
            // existing, even with the warning check off.
            ex = Assert.Throws<DataPortalException>(() => NewIndirectLabor(indirectRepair.IndirectRepairID, technicianID, start, false).Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // The lambda builds an identical plan on every call: 4 hours from 8:00 to 12:00, seven
            // days after start's date. Calling it twice therefore produces the duplicate.
            Func<PlannedIndirectLabor> plan = () =>
            {
                var planned = PlannedIndirectLabor.NewPlannedIndirectLabor();
                planned.IndirectRepairID = indirectRepair.IndirectRepairID;
                planned.TechnicianID = technicianID;
                planned.MaintShopID = ShopID();
                planned.LaborShiftID = 1;
                planned.Hours = 4m;
                planned.TransactionStartDate = start.Date.AddDays(7).AddHours(8);
                planned.TransactionEndDate = start.Date.AddDays(7).AddHours(12);
                return planned.Save();
            };
            var saved = plan();
            Assert.Equal(4m, PlannedIndirectLabor.Get(saved.PlannedIndirectLaborID).Hours);
            // The second identical plan is refused.
            ex = Assert.Throws<DataPortalException>(() => plan());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void PlannedIndirectLaborIsSavedTwice()
        {
            // The plan starts at 8:00 nine days ahead and runs four hours.
            var start = DateTime.Today.AddDays(9).AddHours(8);
            var planned = PlannedIndirectLabor.NewPlannedIndirectLabor();
            planned.IndirectRepairID = NewIndirectRepair().IndirectRepairID;
            planned.TechnicianID = NewTechnician();
            planned.MaintShopID = ShopID();
            planned.LaborShiftID = 1;
            planned.Hours = 4m;
            planned.TransactionStartDate = start;
            planned.TransactionEndDate = start.AddHours(4);
            // Only the object returned by Save is edited and saved again, as CSLA requires.
            planned = planned.Save();

            // The returned object saves again without a false concurrency error.
            planned.Hours = 3m;
            planned = planned.Save();
            // Reading the plan back shows the second save stored 3 hours.
            Assert.Equal(3m, PlannedIndirectLabor.Get(planned.PlannedIndirectLaborID).Hours);
        }

        [Fact]
        public void TechnicianProductivityListsTheClockedDirectAndIndirectLabor()
        {
            var repair = NewRepair();
            int technicianID = NewTechnician();
            // With start six hours back, the labor runs from start to start+2h and the indirect
            // labor from start+3h to start+4.5h, both before now.
            var start = DateTime.Now.AddHours(-6);
            NewLabor(repair, technicianID, start, start.AddHours(2)).Save();
            NewIndirectLabor(NewIndirectRepair().IndirectRepairID, technicianID, start.AddHours(3), false).Save();

            // The search is for this technician only, so the new technician's two rows are the
            // only rows expected.
            var rows = TechnicianProductivityInfoList.GetInfoList(new TechnicianProductivitySearchCriteria(
                technicianID, null, null, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow, true));
            Assert.False(rows.ExceedsMaxRecords);
            Assert.Equal(2, rows.Count);
            // A direct labor row is recognised by a non-null LaborShiftID and an indirect one by a
            // non-null IndirectLaborShiftID, and each kind must appear once.
            var direct = rows.Single(r => r.LaborShiftID != null);
            Assert.Equal(2m, direct.LaborShiftHours);
            // The productivity row shows the repair's DocumentID as its work order number.
            Assert.Equal(repair.DocumentID, direct.WorkOrderNumber);
            // The expected repair descriptions come from the seeded component and action rows that
            // the repair and the indirect repair point to.
            Assert.Equal("Engine/Oil Filter/Replace", direct.LaborRepairDescription);
            var indirect = rows.Single(r => r.IndirectLaborShiftID != null);
            Assert.Equal(1.5m, indirect.IndirectLaborShiftHours);
            Assert.Equal("Engine/Oil Filter/Inspect", indirect.IndirectLaborRepairDescription);
        }

        [Fact]
        public void TechnicianClockedOnToAnIndirectRepairIsWorkInProgressUntilClockedOff()
        {
            var indirectRepair = NewIndirectRepair();
            int technicianID = NewTechnician();
            // Each call to the lambda saves a new clock-on to the same indirect repair, starting
            // one hour back at the indirect rate type and 40 an hour.
            Func<TechnicianIndirect> clockOn = () =>
            {
                var indirect = TechnicianIndirect.NewTechnicianIndirect();
                indirect.IndirectRepairID = indirectRepair.IndirectRepairID;
                indirect.TechnicianID = technicianID;
                indirect.TransactionDate = DateTime.Now.AddHours(-1);
                indirect.LaborShiftID = 1;
                indirect.LaborShiftStartTime = DateTime.Today.AddHours(8);
                indirect.LaborShiftEndTime = DateTime.Today.AddHours(17);
                indirect.MaintShopID = ShopID();
                indirect.LaborRateTypeID = (int)RateType.Indirect;
                indirect.HourlyRate = 40m;
                return indirect.Save();
            };
            var clocked = clockOn();
            Assert.Equal(indirectRepair.IndirectRepairID, TechnicianIndirect.GetByTechnicianID(technicianID).IndirectRepairID);
            // Work in progress is looked up by the clock-on's IndirectID.
            var progress = WorkInProgressInfo.GetInfo(clocked.IndirectID);
            Assert.Equal(technicianID, progress.TechnicianID);
            // This view joins the description parts with " \ ", while the productivity list uses
            // "/".
            Assert.Equal("Engine \\ Oil Filter \\ Inspect", progress.RepairDesc);

            // Clocked on twice to the same indirect repair: refused.
            var ex = Assert.Throws<DataPortalException>(() => clockOn());
            // The second clock-on of the same technician to the same indirect repair is refused.
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // The clock-on is fetched, marked deleted and saved, because in CSLA the delete
            // happens only when the object is saved.
            var current = TechnicianIndirect.Get(clocked.IndirectID);
            current.Delete();
            current.Save();
            // Once it is clocked off, no open indirect clock-on remains for the technician.
            Assert.False(TechnicianIndirectInfo.IsTechnicianInDirectExists(technicianID));
        }
    }
}
