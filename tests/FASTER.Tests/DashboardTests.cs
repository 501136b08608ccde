using System;
using System.Data;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Dashboard;
using FASTER.BusinessInfo.Dashboard;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Job 29, dashboard: a user's saved views (one default at a time), his own value for an
    /// indicator setting, and the asset availability indicator computed from the downtime of the
    /// work orders of assets made here (in a class of their own, so no other rows count).
    /// </summary>
    [Collection("Database")]
    public class DashboardTests
    {
        public DashboardTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        private static string Unique()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
        }

        private static KpiViews NewView(string name, bool isDefault)
        {
            var view = KpiViews.NewKpiViews();
            view.ViewName = name;
            view.Layout = "[{\"KpiID\":1,\"Row\":0,\"Col\":0}]";
            view.DefaultViewStatus = isDefault;
            return view.Save();
        }

        /// <summary>An asset of the class, down for downtimeDays of the last 30 days.</summary>
        private static void NewAsset(string classCode, int downtimeDays)
        {
            int assetID = Convert.ToInt32(Scalar(
                "INSERT INTO asset.Asset (AssetNumber, AssetOrganization, AssetDepartment, AssetShop, Availability, Class, MakeID, ModelID) " +
                "VALUES (@p_0, 'FLT', 'ROADS', 'FLT', 'AV', @p_1, 1, 1); SELECT LAST_INSERT_ID();", Unique(), classCode));
            if (downtimeDays == 0)
                return;
            int documentID = Convert.ToInt32(Scalar(
                "INSERT INTO maint.Document (DepartmentID, MaintShopID, InDate, CreatedUserID, CreatedDate, ModifiedUserID, ModifiedDate) " +
                "VALUES (1, 1, NOW() - INTERVAL 10 DAY, 1, NOW(), 1, NOW()); SELECT LAST_INSERT_ID();"));
            Scalar("INSERT INTO maint.WorkOrder (DocumentID, AssetID, Status) VALUES (@p_0, @p_1, 'A')", documentID, assetID);
            Scalar("INSERT INTO maint.WorkOrderDowntime (DocumentID, WorkOrderStatusID, StartDateTime, EndDateTime, IsDowntime) " +
                   "VALUES (@p_0, 1, NOW() - INTERVAL 10 DAY, NOW() - INTERVAL 10 DAY + INTERVAL @p_1 DAY, 1)", documentID, downtimeDays);
        }

        [Fact]
        public void SavedViewBecomesTheOnlyDefault()
        {
            var first = NewView("First " + Unique(), true);
            var second = NewView("Second " + Unique(), true);

            var views = KpiViewsInfoList.GetInfoListForCurrentUser();
            Assert.False(views.Single(v => v.ViewID == first.ViewID).DefaultViewStatus);
            Assert.True(views.Single(v => v.ViewID == second.ViewID).DefaultViewStatus);
            Assert.Equal(second.Layout, KpiViews.Get(second.ViewID).Layout);

            var edited = KpiViews.Get(first.ViewID);
            edited.Layout = "[]";
            edited.DefaultViewStatus = true;
            edited.Save();
            Assert.False(KpiViewsInfo.GetInfo(second.ViewID).DefaultViewStatus);
            Assert.Equal("[]", KpiViewsInfo.GetInfo(first.ViewID).Layout);
        }

        [Fact]
        public void DuplicateViewNameAndStaleEditAreRefused()
        {
            var view = NewView("View " + Unique(), false);
            var ex = Assert.Throws<DataPortalException>(() => NewView(view.ViewName, false));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            var stale = KpiViews.Get(view.ViewID);
            var fresh = KpiViews.Get(view.ViewID);
            fresh.Layout = "[1]";
            fresh.Save();
            stale.Layout = "[2]";
            ex = Assert.Throws<DataPortalException>(() => stale.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "KpiViews"), ex.BusinessException.Message);

            Assert.Throws<ValidationException>(() => KpiViews.NewKpiViews().Save());
        }

        [Fact]
        public void UserSettingIsSavedChangedAndRemoved()
        {
            int individualID = KpiIndividualSettingsInfo.GetInfo((int)Kpi.AssetAvailability, (int)KpiSetting.TimeFrame).KpiIndividualSettingsID;
            Scalar("DELETE FROM dashboard.KpiSettings WHERE UserID = @p_0 AND KpiIndividualSettingsID = @p_1", Function.GetCurrentUserID(), individualID);

            var setting = KpiSettings.NewKpiSettings();
            setting.KpiIndividualSettingsID = individualID;
            setting.Value = "60";
            setting.Type = "Int";
            setting.Save();

            var duplicate = KpiSettings.NewKpiSettings();
            duplicate.KpiIndividualSettingsID = individualID;
            var ex = Assert.Throws<DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            var list = KpiSettingsList.Get((int)Kpi.AssetAvailability);
            var mine = list.Single(s => s.KpiIndividualSettingsID == individualID);
            Assert.Equal("TimeFrame", mine.KpiSetting);
            Assert.Equal("60", mine.Value);
            mine.Value = "90";
            list = list.Save();
            Assert.Equal("90", KpiSettings.Get(individualID).Value);

            list.Remove(list.Single(s => s.KpiIndividualSettingsID == individualID));
            list.Save();
            Assert.DoesNotContain(KpiSettingsList.Get((int)Kpi.AssetAvailability), s => s.KpiIndividualSettingsID == individualID);
        }

        [Theory]
        [InlineData(false, 0, true)]
        [InlineData(true, 96, true)]
        [InlineData(true, 95, false)]
        public void AvailabilityIsAveragedOverTheClassAndFilteredByThreshold(bool onlyBelow, int threshold, bool listed)
        {
            string classCode = Unique();
            NewAsset(classCode, 3);
            NewAsset(classCode, 0);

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
    }
}
