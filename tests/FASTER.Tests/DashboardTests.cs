/*
 * Integration tests for the dashboard. Each test writes its own rows into the database, either
 * through the business objects or through raw SQL run by Scalar, and then checks the figures that
 * the indicator lists compute from them. Codes from Unique keep each test's assets, classes, shops
 * and vendors apart, so any rows already in the database do not change the expected values. The
 * static helpers build those rows: views, a user setting, assets with downtime, PM history and
 * work orders.
 */
using System;
using System.Data;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Dashboard;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Dashboard;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Dashboard: a user's saved views (one default at a time), every indicator's defaults,
    /// his own value for an indicator setting, and the asset availability indicator computed from
    /// the downtime of the work orders of assets made here (in a class of their own, so no other rows
    /// count); the other indicators computed from rows made here in a department, class or shop of
    /// their own; technician productivity from labor and indirect labor saved through their classes.
    /// </summary>
    [Collection("Database")]
    public class DashboardTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the admin sign-in runs before each test,
        /// and every user-scoped call below acts as that user.
        /// </summary>
        public DashboardTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        private static string Unique()
        {
            // Takes the first 10 hex digits of a Guid and upper-cases them. These serve as codes,
            // names and numbers that will not clash with rows from earlier runs.
            return Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
        }

        /// <summary>
        /// Saves a new view and returns the object that Save returns. Callers read ViewID from that
        /// copy.
        /// </summary>
        private static KpiViews NewView(string name, bool isDefault)
        {
            var view = KpiViews.NewKpiViews();
            view.ViewName = name;
            // A layout that places one indicator, ID 1, at row 0 and column 0.
            view.Layout = "[{\"KpiID\":1,\"Row\":0,\"Col\":0}]";
            view.DefaultViewStatus = isDefault;
            return view.Save();
        }

        /// <summary>An asset of the class, down for downtimeDays of the last 30 days.</summary>
        /// <summary>
        /// The signed-in user's asset-availability time frame, set anew to 60; returns its setting ID.
        /// </summary>
        private static int NewTimeFrameSetting()
        {
            // Looks up the settings row that links the asset-availability indicator to its
            // TimeFrame setting. The user's own value is keyed by this ID.
            int individualID = KpiIndividualSettingsInfo.GetInfo((int)Kpi.AssetAvailability, (int)KpiSetting.TimeFrame).KpiIndividualSettingsID;
            // Deletes any value the user saved earlier, so the insert below is not refused as a
            // duplicate when the tests run again.
            Scalar("DELETE FROM dashboard.KpiSettings WHERE UserID = @p_0 AND KpiIndividualSettingsID = @p_1", Function.GetCurrentUserID(), individualID);

            var setting = KpiSettings.NewKpiSettings();
            setting.KpiIndividualSettingsID = individualID;
            setting.Value = "60";
            setting.Type = "Int";
            setting.Save();
            // The same ID is later used to fetch, change or remove the user's value.
            return individualID;
        }

        /// <summary>
        /// Creates an asset of the given class. A nonzero downtimeDays also gives it one work order
        /// with a downtime span. For example, 3 days of downtime in a 30-day window is expected to
        /// give 90 percent.
        /// </summary>
        private static void NewAsset(string classCode, int downtimeDays)
        {
            int assetID = Convert.ToInt32(Scalar(
                "INSERT INTO asset.Asset (AssetNumber, AssetOrganization, AssetDepartment, AssetShop, Availability, Class, MakeID, ModelID) " +
                "VALUES (@p_0, 'FLT', 'ROADS', 'FLT', 'AV', @p_1, 1, 1); SELECT LAST_INSERT_ID();", Unique(), classCode));
            // An asset with zero downtime gets no work order, so it counts as fully available.
            if (downtimeDays == 0)
                return;
            // The document came in 10 days ago, which places the whole downtime span inside a
            // 30-day window.
            int documentID = Convert.ToInt32(Scalar(
                "INSERT INTO maint.Document (DepartmentID, MaintShopID, InDate, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate) " +
                "VALUES (1, 1, NOW() - INTERVAL 10 DAY, 1, NOW(), 1, NOW()); SELECT LAST_INSERT_ID();"));
            Scalar("INSERT INTO maint.WorkOrder (DocumentID, AssetID, Status) VALUES (@p_0, @p_1, 'A')", documentID, assetID);
            // Downtime starts 10 days ago and ends downtimeDays later. For 3, it ends 7 days ago,
            // so it lies wholly in the past.
            Scalar("INSERT INTO maint.WorkOrderDowntime (DocumentID, WorkOrderStatusID, StartDateTime, EndDateTime, IsDowntime) " +
                   "VALUES (@p_0, 1, NOW() - INTERVAL 10 DAY, NOW() - INTERVAL 10 DAY + INTERVAL @p_1 DAY, 1)", documentID, downtimeDays);
        }

        /// <summary>An asset of the class and department; returns its ID.</summary>
        private static int InsertAsset(string classCode, string department)
        {
            return Convert.ToInt32(Scalar(
                "INSERT INTO asset.Asset (AssetNumber, AssetOrganization, AssetDepartment, AssetShop, Availability, Class, MakeID, ModelID) " +
                "VALUES (@p_0, 'FLT', @p_1, 'FLT', 'AV', @p_2, 1, 1); SELECT LAST_INSERT_ID();", Unique(), department, classCode));
        }

        /// <summary>A PM done daysAgo days ago, daysLate days after its date cycle was due.</summary>
        private static void PmDone(int assetID, string pm, int daysAgo, int daysLate)
        {
            // Takes the next history ID, one above the largest ID already stored. The date-cycle
            // row below is keyed by this ID.
            int histID = Convert.ToInt32(Scalar("SELECT COALESCE(MAX(Pm_HistID), 0) + 1 FROM asset.Pm_Hist"));
            Scalar("INSERT INTO asset.Pm_Hist (Pm_HistID, AssetPmID, AssetID, DocumentID, Pm, PmCompletionDate) " +
                   "VALUES (@p_0, 0, @p_1, 0, @p_2, NOW() - INTERVAL @p_3 DAY)", histID, assetID, pm, daysAgo);
            // NextDue is daysAgo + daysLate days ago and DoneAt is daysAgo days ago, so the PM was
            // done daysLate days after it was due. For example, PmDone(id, "A", 2, 5) is due 7
            // days ago and done 2 days ago.
            Scalar("INSERT INTO asset.PmDateCycle_Hist (Pm_HistID, DateCycleID, CycleLength, NextDue, DoneAt) " +
                   "VALUES (@p_0, 1002, 90, NOW() - INTERVAL @p_1 DAY, NOW() - INTERVAL @p_2 DAY)", histID, daysAgo + daysLate, daysAgo);
        }

        /// <summary>
        /// A work order of the shop that came in daysAgo days ago (out hoursOut hours later, or still
        /// in) with one repair (01-001-RPL) of the repair schedule; returns its number.
        /// </summary>
        private static int NewWorkOrder(int shopID, int assetID, int daysAgo, int? hoursOut, string status, int repairScheduleID)
        {
            // The document's InDate is daysAgo days back. The work order below takes its OutDate
            // from this InDate.
            int documentID = Convert.ToInt32(Scalar(
                "INSERT INTO maint.Document (DepartmentID, MaintShopID, InDate, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate) " +
                "VALUES (1, @p_0, NOW() - INTERVAL @p_1 DAY, 1, NOW(), 1, NOW()); SELECT LAST_INSERT_ID();", shopID, daysAgo));
            // INSERT … SELECT reads the stored InDate, so OutDate is exactly hoursOut hours after
            // it. A null hoursOut is passed as DBNull, and the NULL interval leaves OutDate NULL,
            // meaning the work order is still in.
            Scalar("INSERT INTO maint.WorkOrder (DocumentID, AssetID, OutDate, Status) " +
                   "SELECT DocumentID, @p_1, InDate + INTERVAL @p_2 HOUR, @p_3 FROM maint.Document WHERE DocumentID = @p_0",
                   documentID, assetID, (object)hoursOut ?? DBNull.Value, status);
            Scalar("INSERT INTO maint.Repair (DocumentID, RepairStatusID, MaintShopID, RepairReasonID, RepairScheduleID, RepairGroupComponentActionID, " +
                   "CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate) VALUES (@p_0, 3, @p_1, 1, @p_2, 1, 1, NOW(), 1, NOW())",
                   documentID, shopID, repairScheduleID);
            return documentID;
        }

        /// <summary>
        /// A second saved default view must take the default status away from the first, and the
        /// same holds when an older view is edited back to being the default.
        /// </summary>
        [Fact]
        public void SavedViewBecomesTheOnlyDefault()
        {
            var first = NewView("First " + Unique(), true);
            var second = NewView("Second " + Unique(), true);

            var views = KpiViewsInfoList.GetInfoListForCurrentUser();
            Assert.False(views.Single(v => v.ViewID == first.ViewID).DefaultViewStatus);
            Assert.True(views.Single(v => v.ViewID == second.ViewID).DefaultViewStatus);
            Assert.Equal(second.ViewID, KpiViewsInfo.GetDefaultInfo().ViewID);
            Assert.Equal(second.Layout, KpiViews.Get(second.ViewID).Layout);

            // Making the first view the default again, through an edit rather than an insert, must
            // also clear the second view's default status.
            var edited = KpiViews.Get(first.ViewID);
            edited.Layout = "[]";
            edited.DefaultViewStatus = true;
            edited.Save();
            Assert.False(KpiViewsInfo.GetInfo(second.ViewID).DefaultViewStatus);
            Assert.Equal("[]", KpiViewsInfo.GetInfo(first.ViewID).Layout);
        }

        /// <summary>
        /// Covers three refusals: a second view with the same name, a save made from a stale copy,
        /// and a save of a view with no fields set.
        /// </summary>
        [Fact]
        public void DuplicateViewNameAndStaleEditAreRefused()
        {
            var view = NewView("View " + Unique(), false);
            var ex = Assert.Throws<DataPortalException>(() => NewView(view.ViewName, false));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // Both copies are fetched before either is saved. Once the fresh copy is saved, the
            // stale copy is out of date and its save must fail with the concurrency message.
            var stale = KpiViews.Get(view.ViewID);
            var fresh = KpiViews.Get(view.ViewID);
            fresh.Layout = "[1]";
            fresh.Save();
            stale.Layout = "[2]";
            ex = Assert.Throws<DataPortalException>(() => stale.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "KpiViews"), ex.BusinessException.Message);

            // An empty new view fails its rules, and the save throws ValidationException.
            Assert.Throws<ValidationException>(() => KpiViews.NewKpiViews().Save());
        }

        /// <summary>
        /// Covers the user's setting through its whole life: created, refused when added twice,
        /// changed through the indicator's settings list, and then removed.
        /// </summary>
        [Fact]
        public void UserSettingIsSavedChangedAndRemoved()
        {
            int individualID = NewTimeFrameSetting();

            // A second row for the same setting ID is refused with the EntityExist message.
            var duplicate = KpiSettings.NewKpiSettings();
            duplicate.KpiIndividualSettingsID = individualID;
            var ex = Assert.Throws<DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            var list = KpiSettingsList.Get((int)Kpi.AssetAvailability);
            var mine = list.Single(s => s.KpiIndividualSettingsID == individualID);
            Assert.Equal("TimeFrame", mine.KpiSetting);
            Assert.Equal("60", mine.Value);
            mine.Value = "90";
            // The list returned by Save is kept, so the Remove below works on the saved copy.
            list = list.Save();
            Assert.Equal("90", KpiSettings.Get(individualID).Value);

            list.Remove(list.Single(s => s.KpiIndividualSettingsID == individualID));
            list.Save();
            Assert.DoesNotContain(KpiSettingsList.Get((int)Kpi.AssetAvailability), s => s.KpiIndividualSettingsID == individualID);
        }

        /// <summary>
        /// A setting fetched on its own, outside the list, can also be changed.
        /// </summary>
        [Fact]
        public void UserSettingFetchedAloneIsChanged()
        {
            int individualID = NewTimeFrameSetting();

            var fetched = KpiSettings.Get(individualID);
            fetched.Value = "45";
            fetched.Save();
            Assert.Equal("45", KpiSettings.Get(individualID).Value);
        }

        [Fact]
        public void DefaultSettingFetchedAloneIsChanged()
        {
            // Deletes any earlier default for Vendors/TimeFrame, so the insert can run again on
            // every test run.
            Scalar("DELETE FROM dashboard.KpiDefaultSettings WHERE KpiID = @p_0 AND KpiSettingsID = @p_1", (int)Kpi.Vendors, (int)KpiSetting.TimeFrame);
            var setting = KpiDefaultSettings.NewKpiDefaultSettings();
            setting.KpiID = (int)Kpi.Vendors;
            setting.KpiSettingsID = (int)KpiSetting.TimeFrame;
            setting.Value = "30";
            setting.Type = "Int";
            setting.Save();

            var fetched = KpiDefaultSettings.Get((int)Kpi.Vendors, (int)KpiSetting.TimeFrame);
            fetched.Value = "60";
            fetched.Save();
            var saved = KpiDefaultSettings.Get((int)Kpi.Vendors, (int)KpiSetting.TimeFrame);
            Assert.Equal("60", saved.Value);
            // Delete only marks the object; the Save that follows removes the row, which leaves
            // the table as it was before the test.
            saved.Delete();
            saved.Save();
        }

        /// <summary>
        /// Every value of the Kpi enum must have defaults. The Utilization defaults are then used
        /// unchanged as the arguments for a utilization query.
        /// </summary>
        [Fact]
        public void EveryIndicatorHasDefaultsAndUtilizationRunsWithItsOwn()
        {
            Assert.All(Enum.GetValues(typeof(Kpi)).Cast<Kpi>(), kpi => Assert.True(KpiDefaultSettingsInfo.IsKpiExists((int)kpi)));

            var defaults = KpiDefaultSettingsInfoList.GetInfoList((int)Kpi.Utilization).ToDictionary(s => s.KpiSettingDesc, s => s.Value);
            Assert.Equal("Utilization", defaults["KpiName"]);
            Assert.Equal("5", KpiDefaultSettingsInfo.GetInfo((int)Kpi.Utilization, (int)KpiSetting.Rank).Value);
            // Checks both the names and the order of the settings a user may set for Utilization.
            Assert.Equal(new[] { "TimeFrame", "Organizations", "AssetStatus", "DefaultMeterType", "ClassCodes", "Departments" },
                         KpiIndividualSettingsInfoList.GetInfoList((int)Kpi.Utilization).Select(s => s.KpiSettingDesc));
            Assert.Equal("Utilization", KpiIndividualSettingsInfo.GetInfo((int)Kpi.Utilization, (int)KpiSetting.TimeFrame).KpiDesc);

            // An active asset with an odometer counts under the defaults.
            string classCode = Unique();
            // The new asset gets a meter of type 1 with a zero reading. Under the defaults this is
            // enough for its class to appear.
            Scalar("INSERT INTO asset.Meter (AssetID, MeterTypeID, AcquireReading, CreatedDate, ModifiedDate) VALUES (@p_0, 1, 0, NOW(), NOW())", InsertAsset(classCode, "ROADS"));
            var classes = UtilizationInfoList.GetInfoList(defaults["ClassCodes"], defaults["Organizations"], defaults["Departments"],
                int.Parse(defaults["TimeFrame"]), defaults["AssetStatus"], int.Parse(defaults["DefaultMeterType"]));
            Assert.Contains(classes, c => c.Class == classCode);
        }

        /// <summary>
        /// The two assets give 90 and 100 percent, and their class averages 95. With onlyBelow
        /// false, threshold 0 lists the class. With onlyBelow true, 95 is below 96 and the class is
        /// listed, but 95 is not below 95 and the list is empty.
        /// </summary>
        [Theory]
        [InlineData(false, 0, true)]
        [InlineData(true, 96, true)]
        [InlineData(true, 95, false)]
        public void AvailabilityIsAveragedOverTheClassAndFilteredByThreshold(bool onlyBelow, int threshold, bool listed)
        {
            string classCode = Unique();
            NewAsset(classCode, 3);
            NewAsset(classCode, 0);

            // The 30-day window matches the downtime placed by NewAsset. The class code limits the
            // result to the two assets made here.
            var groups = AssetAvailabilityInfoList.GetInfoList(30, threshold, onlyBelow, 1, "", "", classCode, "");
            if (!listed)
            {
                Assert.Empty(groups);
                return;
            }
            var group = Assert.Single(groups);
            Assert.Equal(classCode, group.GroupByComponent);
            Assert.Equal(95m, group.AvailabilityPercentage);

            var assets = AssetAvailabilityDetailsInfoList.GetInfoList(30, 1, classCode, "", "");
            Assert.Equal(new[] { 90m, 100m }, assets.Select(a => a.ProductivityPercentage).OrderBy(p => p));
        }

        /// <summary>
        /// Of the three PMs, the expected figures count only the two from the last 30 days; the
        /// third was done 40 days ago. With 0 allowed days, the one done 5 days late fails, giving
        /// 1 of 2, or 50. With 5 allowed days, both pass, giving 100.
        /// </summary>
        [Theory]
        [InlineData(0, 50)]
        [InlineData(5, 100)]
        public void PmComplianceIsTheShareOfPmsDoneWithinTheAllowedDays(int overDueDays, int expected)
        {
            string department = Unique();
            int assetID = InsertAsset("PICKUP", department);
            PmDone(assetID, "A", 3, 0);
            PmDone(assetID, "A", 2, 5);
            PmDone(assetID, "A", 40, 9);

            // The summary, the department details and the asset details must all agree on the same
            // percentage.
            Assert.Equal(expected, Assert.Single(PmComplianceInfoList.GetInfoList(overDueDays, 0, 30, 0, false, department)).PmCompliancePercentage);
            Assert.Equal(expected, Assert.Single(PmComplianceDetailsInfoList.GetInfoList(department, overDueDays, 0, 30, 0, false)).PmCompliancePercentage);
            Assert.Equal(expected, Assert.Single(AssetPmComplianceDetailsInfoList.GetInfoList("A", department, overDueDays, 0, 30)).PmCompliancePercentage);
            // With threshold 60 and onlyBelow true, the department is listed only when its value
            // is below 60. That means 1 row for 50 and none for 100.
            Assert.Equal(expected < 60 ? 1 : 0, PmComplianceInfoList.GetInfoList(overDueDays, 0, 30, 60, true, department).Count);
        }

        /// <summary>
        /// Readings go from 1000 at acquisition to 1100 forty days ago and 1300 yesterday. Cost is
        /// 100 of labor plus 50 of parts, which is 150; fuel is not named, so it is left out. 150
        /// over the 300 units since acquisition gives 0.5. The 30-day utilization is the 200 units
        /// from 1100 to 1300.
        /// </summary>
        [Fact]
        public void CostPerMeterAndUtilizationComeFromTheCostsAndMeterReadings()
        {
            string classCode = Unique();
            int assetID = InsertAsset(classCode, "ROADS");
            int meterID = Convert.ToInt32(Scalar(
                "INSERT INTO asset.Meter (AssetID, MeterTypeID, AcquireReading, CreatedDate, ModifiedDate) VALUES (@p_0, 1, 1000, NOW(), NOW()); " +
                "SELECT LAST_INSERT_ID();", assetID));
            Scalar("INSERT INTO asset.MeterTransaction (MeterID, MeterSourceID, Reading, TransactionDate, DepartmentID, CreatedDate, ModifiedDate) " +
                   "VALUES (@p_0, 1, 1100, NOW() - INTERVAL 40 DAY, 1, NOW(), NOW()), (@p_0, 1, 1300, NOW() - INTERVAL 1 DAY, 1, NOW(), NOW())", meterID);
            Scalar("INSERT INTO asset.History (AssetID, `Year`, `Month`, LaborCost, PartCost, FuelCost) VALUES (@p_0, 2024, 1, 100, 50, 999)", assetID);

            Assert.Equal(0.5m, Assert.Single(CostPerMeterInfoList.GetInfoList("LaborCost,PartCost", 1, classCode, "", "", "")).VehicleCost);
            Assert.Equal(0.5m, Assert.Single(CostPerMeterDetailsInfoList.GetInfoList("LaborCost,PartCost", classCode, 1, "", "", "")).VehicleCost);
            Assert.Equal(200m, Assert.Single(UtilizationInfoList.GetInfoList(classCode, "", "", 30, "", 1)).Utilization);
            Assert.Equal(200, Assert.Single(UtilizationDetailsInfoList.GetInfoList(classCode, "", "", 30, "", 1)).Utilization);
        }

        [Fact]
        public void ShopIndicatorsCountTheShopsWorkOrdersAndRepairs()
        {
            string shop = Unique();
            // A new shop whose code is unique for this test.
            int shopID = Convert.ToInt32(Scalar("INSERT INTO faster.TLMaintShop (MaintShop, MaintShopDesc) VALUES (@p_0, 'Dashboard shop'); SELECT LAST_INSERT_ID();", shop));
            // Adds the shop to the signed-in user's shops, and the shop indicators below are
            // queried by this shop.
            Scalar("INSERT INTO security.UserMaintShop (UserID, MaintShop, RoleID, IsDefault) VALUES (@p_0, @p_1, 1, 0)", Function.GetCurrentUserID(), shop);
            int assetID = InsertAsset("PICKUP", "ROADS");
            // Out after 10 hours with a scheduled repair, then back in for the same repair, unscheduled.
            int first = NewWorkOrder(shopID, assetID, 10, 10, "C", 2);
            // The comeback work order came in 2 days ago, is still open with status A, and has the
            // same repair but with schedule 1.
            int comeback = NewWorkOrder(shopID, assetID, 2, null, "A", 1);

            // Only the comeback work order is open, so status A holds 100 percent of the open work
            // orders.
            var open = Assert.Single(OpenWorkOrderByStatusInfoList.GetInfoList(shop));
            Assert.Equal("A", open.Staus);
            Assert.Equal(100m, open.StatusPercentage);
            Assert.Equal(comeback, Assert.Single(OpenWorkOrderByStatusDetailsInfoList.GetInfoList(shop, "A")).WONumber);

            // The first work order was out 10 hours after it came in. It falls in the first time
            // frame, as the 0-to-24-hour details query confirms, so that frame has 100 percent and
            // the others 0.
            var turnAround = ShopTurnAroundInfoList.GetInfoList("", "", 30, 0, 0, 0, false).Single(s => s.MaintShop == shop);
            Assert.Equal(new[] { 100m, 0m, 0m }, new[] { turnAround.PercentageWorkOrdersInTimeFrame1, turnAround.PercentageWorkOrdersInTimeFrame2, turnAround.PercentageWorkOrdersInTimeFrame3 });
            Assert.Equal(first, Assert.Single(ShopTurnAroundDetailsInfoList.GetInfoList(0, 24, shop, "", "", 30)).DocumentID);

            // One of the shop's two repairs is scheduled, giving 50 percent. The scheduled one
            // belongs to the first work order (schedule 2), and the unscheduled one is the
            // comeback's 01-001-RPL.
            Assert.Equal(50m, Assert.Single(ScheduledNonscheduledRepairsInfoList.GetInfoList(30, shop, 0, false)).ScheduledPercentage);
            Assert.Equal(first, Assert.Single(ScheduledRepairsDetailsInfoList.GetInfoList(shop, 30)).DocumentID);
            Assert.Equal("01-001-RPL", Assert.Single(NonScheduledRepairsDetailsInfoList.GetInfoList(shop, 30)).RepairCode);

            // The same repair appearing again on a later work order of the same asset counts as
            // one comeback. It links the first work order to the comeback.
            Assert.Equal(1, Assert.Single(ComebackRepairsInfoList.GetInfoList(30, "", "", false, shop)).NoOfRepairs);
            var repair = Assert.Single(ComebackRepairsDetailsInfoList.GetInfoList(30, "", "", shop));
            Assert.Equal(first, repair.OriginalWorkOrder);
            // ComebackWorkOrder is compared as text, so the number is converted with ToString.
            Assert.Equal(comeback.ToString(), repair.ComebackWorkOrder);
        }

        [Fact]
        public void AgeVendorAndInventoryIndicatorsComeFromTheirRows()
        {
            string code = Unique();
            int assetID = InsertAsset(code, "ROADS");
            // An in-service date 730 days back is expected as an age of 2, shown as "2.00" in the
            // details.
            Scalar("UPDATE asset.Asset SET InServiceDate = NOW() - INTERVAL 730 DAY WHERE AssetID = @p_0", assetID);
            Assert.Equal(2m, Assert.Single(AverageAgeOfAssetInfoList.GetInfoList(code, "FLT", "")).AverageOfAgeOfAssets);
            Assert.Equal(2m, Assert.Single(AverageAgeOfAssetClassWiseDetailsInfoList.GetInfoList(code, "FLT", "")).AverageOfAgeOfAssets);
            Assert.Equal("2.00", Assert.Single(AverageAgeOfAssetDetailsInfoList.GetInfoList("FLT", code, "")).AgeOfAsset);

            int vendorID = Convert.ToInt32(Scalar("INSERT INTO vendor.Vendors (VendorCode, VendorName) VALUES (@p_0, @p_0); SELECT LAST_INSERT_ID();", code));
            // Both orders were placed 20 days ago with delivery due 10 days ago, and they differ
            // only in their delivery status. The expected figures count only one of them as
            // overdue, outstanding for 10 days.
            Scalar("INSERT INTO inventory.`Order` (VendorID, ShippingLocationID, OrderDate, DeliveryDate, OrderDeliveryStatusID, CreatedDate, ModifiedDate) " +
                   "VALUES (@p_0, 1, NOW() - INTERVAL 20 DAY, NOW() - INTERVAL 10 DAY, 1, NOW(), NOW()), (@p_0, 1, NOW() - INTERVAL 20 DAY, NOW() - INTERVAL 10 DAY, 2, NOW(), NOW())", vendorID);
            Assert.Equal(1, Assert.Single(VendorComplianceInfoList.GetInfoList(5, code)).NoOfOrdersOverDue);
            Assert.Equal(10, Assert.Single(VendorComplianceDetailsInfoList.GetInfoList(5, vendorID)).OutStandingDays);
            Assert.False(VendorComplianceInfoList.IsCompliant(5));

            // A new storeroom is added to the user's storerooms so that the part and its
            // transactions are included.
            Scalar("INSERT INTO faster.TLStoreroom (Storeroom, StoreroomDesc) VALUES (@p_0, @p_0)", code);
            Scalar("INSERT INTO security.UserStoreroom (UserID, Storeroom, RoleID, IsDefault) VALUES (@p_0, @p_1, 1, 0)", Function.GetCurrentUserID(), code);
            int partID = Convert.ToInt32(Scalar("INSERT INTO inventory.Part (PartNumber, Storeroom, PartName) VALUES (@p_0, @p_0, @p_0); SELECT LAST_INSERT_ID();", code));
            // The first transaction, 40 days back, brings in 14 units and leaves 10. The second, 5
            // days back, moves 4 units at the same unit cost. The expected turn over the 30 days
            // is 0.4.
            Scalar("INSERT INTO inventory.`Transaction` (TransactionDate, InventoryTransactionTypeID, PartID, Qty, QtyLeft, UnitCost, InOutStatus) " +
                   "VALUES (NOW() - INTERVAL 40 DAY, 1, @p_0, 14, 10, 5, 1), (NOW() - INTERVAL 5 DAY, 2, @p_0, 4, 0, 5, 2)", partID);
            Assert.Equal(0.4m, InventoryTurnInfo.GetInfo(30, code).InventoryTurn);
        }

        [Fact]
        public void ProductivityIsTheShareOfDirectAndIndirectLaborHours()
        {
            string shop = Unique();
            int shopID = Convert.ToInt32(Scalar("INSERT INTO faster.TLMaintShop (MaintShop, MaintShopDesc) VALUES (@p_0, 'Labor shop'); SELECT LAST_INSERT_ID();", shop));
            Scalar("INSERT INTO security.UserMaintShop (UserID, MaintShop, RoleID, IsDefault) VALUES (@p_0, @p_1, 1, 0)", Function.GetCurrentUserID(), shop);
            string lastName = Unique();
            int technicianID = NewTechnician(lastName, shopID);
            // Both labor entries start 2 days back: inside a 30-day frame, outside a 1-day frame.
            var start = DateTime.Now.AddDays(-2);

            // Three hours on a repair of a work order of the shop: direct.
            var workOrder = OpenWorkOrder(InsertAsset("PICKUP", "ROADS"));
            workOrder.MaintShopID = shopID;
            workOrder.InDate = start.AddDays(-1);
            workOrder = workOrder.Save();
            var repair = OpenRepair(workOrder).Save();
            var labor = Labor.NewLabor();
            labor.RepairID = repair.RepairID;
            labor.AssetID = workOrder.AssetID;
            labor.TechnicianID = technicianID;
            labor.MaintShopID = shopID;
            labor.LaborShiftID = 1;
            labor.LaborRateType = 1;
            // The 3 direct hours are booked with no overtime.
            labor.ChargeOvertime = (int)ChargeOvertimeOptions.NoHoursAsOvertime;
            labor.TransactionDate = start;
            labor.LaborEndDateTime = start.AddHours(3);
            labor.Save();

            // One hour on an indirect repair, all of it overtime: indirect.
            var indirectRepair = IndirectRepair.NewIndirectRepair();
            indirectRepair.RepairReasonID = 1;
            indirectRepair.RepairScheduleID = 1;
            // A new repair group component action is inserted, and its ID is given to the indirect
            // repair.
            indirectRepair.RepairGroupComponentActionID = Convert.ToInt32(Scalar(
                "INSERT INTO faster.TLRepairGroupComponentAction (RepairGroupComponentID, RepairActionID) VALUES (1, 2); SELECT LAST_INSERT_ID();"));
            var indirectLabor = IndirectLabor.NewIndirectLabor();
            indirectLabor.IndirectRepairID = indirectRepair.Save().IndirectRepairID;
            indirectLabor.TechnicianID = technicianID;
            indirectLabor.MaintShopID = shopID;
            indirectLabor.LaborShiftID = 1;
            indirectLabor.LaborRateID = 1;
            // All of the indirect hour is charged as overtime, and the saved object reports it as
            // 1 overtime hour.
            indirectLabor.ChargeOvertime = (int)ChargeOvertimeOptions.AllHoursAsOvertime;
            indirectLabor.TransactionDate = start.AddHours(4);
            indirectLabor.Hours = 1m;
            indirectLabor.IndirectLaborEndDateTime = start.AddHours(5);
            Assert.Equal(1m, indirectLabor.Save().OvertimeHours);

            var shopShare = TechnicianProductivityInfoList.GetInfoList(30).Single(s => s.Maintshop == shop);
            // Productivity counts Hours plus OvertimeHours. That gives 3 direct hours and 1
            // indirect hour, so 3 of 4 is 75 percent and 1 of 4 is 25 percent.
            Assert.Equal(new[] { 75m, 25m }, new[] { shopShare.DirectPercentage, shopShare.IndirectPercentage });
            foreach (bool isDirect in new[] { true, false })
            {
                var technician = Assert.Single(TechnicianProductivityDetailsInfoList.GetInfoList(shop, isDirect, 30));
                // The technician is expected as the last name followed by ", Tech".
                Assert.Equal(lastName + ", Tech", technician.Technician);
                Assert.Equal(isDirect ? 75m : 25m, technician.Productivity);
            }
            // With a 1-day frame, labor from about 2 days back drops out, so the shop is not
            // listed at all.
            Assert.Empty(TechnicianProductivityInfoList.GetInfoList(1).Where(s => s.Maintshop == shop));

            // All shops: the shares of every technician's hours of the time frame.
            decimal direct = Convert.ToDecimal(Scalar("SELECT SUM(Hours + OvertimeHours) FROM maint.Labor WHERE IsObsolete = 0 AND TransactionDate >= NOW() - INTERVAL 30 DAY"));
            decimal indirect = Convert.ToDecimal(Scalar("SELECT SUM(Hours + OvertimeHours) FROM maint.IndirectLabor WHERE IsObsolete = 0 AND TransactionDate >= NOW() - INTERVAL 30 DAY"));
            var total = TotalProductivityInfoList.GetInfoList(30);
            // The rows are expected in this order: Direct first, then Indirect.
            Assert.Equal(new[] { "Direct", "Indirect" }, total.Select(t => t.LaborType));
            Assert.Equal(Math.Round(100 * direct / (direct + indirect), 2, MidpointRounding.AwayFromZero), total[0].Percentage);
            Assert.Equal(Math.Round(100 * indirect / (direct + indirect), 2, MidpointRounding.AwayFromZero), total[1].Percentage);
        }
    }
}
