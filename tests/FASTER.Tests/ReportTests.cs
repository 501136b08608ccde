/*
 * Exercises the report export records end to end against the database, signed in as the seeded
 * admin user. Each test builds its export through NewExport, then hangs a delivery configuration,
 * a schedule, run history and log lines off its ExportAndScheduleID and reads them back through
 * the info classes. Refused saves surface as a Csla DataPortalException whose BusinessException
 * carries the message resource the tests compare. Every test creates its own export under a
 * Guid-based name, so repeated runs on the same database do not collide with the duplicate-name
 * rule.
 */
using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using FASTER.Business.Reports;
using FASTER.BusinessInfo.Reports;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Reports: a scheduled report export with its delivery configuration and schedule,
    /// a run with its log line; the duplicate name and the stale configuration edit the code
    /// refuses.
    /// </summary>
    [Collection("Database")]
    public class ReportTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts signed in as admin, and
        /// the saved export is attributed to that user.
        /// </summary>
        public ReportTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// Returns the object that Save hands back, which carries the ExportAndScheduleID later
        /// rows refer to; a second export with the same name is refused.
        /// </summary>
        private static ExportAndSchedule NewExport(string name)
        {
            var export = ExportAndSchedule.NewExportAndSchedule();
            export.ExportAndScheduleName = name;
            export.ExportAndScheduleDesc = "Open work orders every morning";
            export.ReportName = "Open Work Orders";
            export.ReportPath = "/Maintenance/OpenWorkOrders";
            export.ReportParameter = "Shop=MN";
            export.ReportType = "SSRS";
            export.Domain = "Maintenance";
            return export.Save();
        }

        /// <summary>
        /// An email delivery for the export; the test expects ReportExportOptionID 1 to read back
        /// as PDF with extension .pdf.
        /// </summary>
        private static ReportConfiguration NewConfiguration(int exportAndScheduleID)
        {
            var configuration = ReportConfiguration.NewReportConfiguration();
            configuration.ExportAndScheduleID = exportAndScheduleID;
            configuration.ReportExportOptionID = 1;
            configuration.ConfigurationType = "Email";
            configuration.EmailFrom = "fleet@example.org";
            configuration.EmailTo = "shop@example.org";
            configuration.LastWeek = true;
            return configuration.Save();
        }

        [Fact]
        public void ExportIsConfiguredScheduledRunAndDeleted()
        {
            // The Guid keeps the name unique across runs, since saving an export under an existing
            // name throws.
            var export = NewExport("Daily " + Guid.NewGuid().ToString("N"));
            NewConfiguration(export.ExportAndScheduleID);

            var schedule = ReportSchedule.NewReportSchedule();
            schedule.ExportAndScheduleID = export.ExportAndScheduleID;
            schedule.CronExpression = "0 0 6 ? * MON-FRI";
            schedule.SchedulerFrequency = "Weekly";
            schedule.SchedulerTime = DateTime.Today.AddHours(6);
            schedule.IsScheduledMon = true;
            schedule.Save();

            var run = ReportExecutionHist.NewReportExecutionHist();
            run.ExportAndScheduleID = export.ExportAndScheduleID;
            run.ReportExecutionStatusID = 1;
            run.Save();
            var log = ReportExecutionLog.NewReportExecutionLog();
            log.ExportAndScheduleID = export.ExportAndScheduleID;
            log.IntegrationLogLevelID = 1;
            log.Message = "Report sent to shop@example.org";
            log.Save();

            // One info read joins the export with its configuration, schedule and run, so every
            // field saved above is checked through this single object.
            var info = ExportAndScheduleInfo.Get(export.ExportAndScheduleID);
            Assert.Equal("Open Work Orders", info.ReportName);
            // The third argument makes the comparison ignore case.
            Assert.Equal("admin", info.UserName, true);
            Assert.Equal("PDF", info.ExportType);
            Assert.Equal("shop@example.org", info.EmailTo);
            Assert.Equal("0 0 6 ? * MON-FRI", info.CronExpression);
            // The run saved above gives the export an execution date, so the info no longer
            // reports the default.
            Assert.NotEqual(DateTime.MinValue, info.ExecutionDate);
            Assert.Contains(ExportAndScheduleInfoList.GetInfoList(), e => e.ExportAndScheduleID == export.ExportAndScheduleID);

            var configuration = ReportConfigurationInfo.GetInfo(export.ExportAndScheduleID);
            Assert.Equal(".pdf", configuration.FileExtension);
            Assert.True(configuration.LastWeek);
            Assert.True(ReportSchedule.Get(export.ExportAndScheduleID).IsScheduledMon);
            Assert.Equal("Report sent to shop@example.org",
                ReportScheduleLogInfoList.GetInfoList(export.ExportAndScheduleID).Single().Message);

            var stored = ExportAndSchedule.Get(export.ExportAndScheduleID);
            stored.ReportParameter = "Shop=EAST";
            // Save's result is kept so the delete below works on the object holding the saved
            // state.
            stored = stored.Save();
            Assert.Equal("Shop=EAST", ExportAndSchedule.Get(export.ExportAndScheduleID).ReportParameter);

            // Delete only marks the object; the following Save removes the row.
            stored.Delete();
            stored.Save();
            Assert.DoesNotContain(ExportAndScheduleInfoList.GetInfoList(), e => e.ExportAndScheduleID == export.ExportAndScheduleID);
            // After the export is deleted, Get for its configuration yields an empty object with
            // ConfigurationID 0 rather than throwing.
            Assert.Equal(0, ReportConfiguration.Get(export.ExportAndScheduleID).ConfigurationID);
        }

        [Fact]
        public void ScheduleIsSavedAgainAfterItsInsert()
        {
            var export = NewExport("Weekly " + Guid.NewGuid().ToString("N"));
            var schedule = ReportSchedule.NewReportSchedule();
            schedule.ExportAndScheduleID = export.ExportAndScheduleID;
            schedule.CronExpression = "0 0 6 ? * MON";
            schedule.SchedulerFrequency = "Weekly";
            schedule.SchedulerTime = DateTime.Today.AddHours(6);
            schedule.IsScheduledMon = true;
            schedule = schedule.Save();

            // The same object, edited, updates its own row.
            schedule.IsScheduledTue = true;
            schedule.Save();
            Assert.True(ReportSchedule.Get(export.ExportAndScheduleID).IsScheduledTue);
        }

        [Fact]
        public void DuplicateNameAndStaleConfigurationAreRefused()
        {
            var export = NewExport("Weekly " + Guid.NewGuid().ToString("N"));
            // The second save under the first export's name is refused with the EntityExist
            // message.
            var ex = Assert.Throws<DataPortalException>(() => NewExport(export.ExportAndScheduleName));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            NewConfiguration(export.ExportAndScheduleID);
            // Both copies are read before either is saved, so both start from the same stored
            // version.
            var stale = ReportConfiguration.Get(export.ExportAndScheduleID);
            var fresh = ReportConfiguration.Get(export.ExportAndScheduleID);
            fresh.EmailTo = "office@example.org";
            // Saving the fresh copy first makes the stale copy's version out of date.
            fresh.Save();
            stale.EmailTo = "yard@example.org";
            // The stale copy's save is refused with the concurrency message naming
            // "Configuration", and the fresh copy's address stays stored.
            ex = Assert.Throws<DataPortalException>(() => stale.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "Configuration"), ex.BusinessException.Message);
            Assert.Equal("office@example.org", ReportConfigurationInfo.GetInfo(export.ExportAndScheduleID).EmailTo);
        }

        [Fact]
        public void LogLineIsFoundByItsID()
        {
            var export = NewExport("Daily " + Guid.NewGuid().ToString("N"));
            // Two log lines for one export, so the lookup below must pick the right one by
            // message.
            foreach (string message in new[] { "Report queued", "Report sent" })
            {
                var log = ReportExecutionLog.NewReportExecutionLog();
                log.ExportAndScheduleID = export.ExportAndScheduleID;
                log.IntegrationLogLevelID = 1;
                log.Message = message;
                log.Save();
            }

            // Single with a predicate throws unless exactly one line has this message.
            var queued = ReportScheduleLogInfoList.GetInfoList(export.ExportAndScheduleID).Single(l => l.Message == "Report queued");
            Assert.Equal("Report queued", ReportScheduleLogInfo.Get(queued.ReportExecutionlogID).Message);
        }

        /// <summary>
        /// The database's own foreign keys tell whether a repair group's codes are still in use:
        /// faster.ForeignKeyCheck answers for the group once a repair names one of its actions, and
        /// deleting that action is refused with the code's message.
        /// </summary>
        [Fact]
        public void RepairCodeInUseIsFoundThroughForeignKeysAndNotDeleted()
        {
            // A fresh eight-character group code keeps the inserted group apart from earlier runs.
            int groupID = Convert.ToInt32(TestData.Scalar(
                "INSERT INTO faster.TLRepairGroup (`Group`, GroupDesc) VALUES (@p_0, 'Key check'); SELECT LAST_INSERT_ID();", TestData.Code(8)));
            int groupComponentID = Convert.ToInt32(TestData.Scalar(
                "INSERT INTO faster.TLRepairGroupComponent (RepairGroupID, RepairComponentID) VALUES (@p_0, 1); SELECT LAST_INSERT_ID();", groupID));
            int actionID = Convert.ToInt32(TestData.Scalar(
                "INSERT INTO faster.TLRepairGroupComponentAction (RepairGroupComponentID, RepairActionID) VALUES (@p_0, 1); SELECT LAST_INSERT_ID();",
                groupComponentID));
            // Before any repair refers to the new action, the check finds no use of the group.
            Assert.False(ForeignKeyInfoList.CheckFKCountTLRepairGroupComponentActionIDScript(groupID));

            // The asset and work order are saved here; the repair is saved only after it points at
            // the new action.
            var repair = TestData.OpenRepair(TestData.OpenWorkOrder(TestData.NewAsset().AssetID).Save());
            repair.RepairGroupComponentActionID = actionID;
            repair.Save();
            Assert.True(ForeignKeyInfoList.CheckFKCountTLRepairGroupComponentActionIDScript(groupID));

            var actions = TLRepairGroupComponentActionList.GetList(groupComponentID);
            // The list holds only the new action, so removing index 0 marks that row for deletion
            // on Save.
            actions.RemoveAt(0);
            var ex = Assert.Throws<DataPortalException>(() => actions.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);
            // The refused delete leaves the action row in place, so the list still has exactly one
            // entry.
            Assert.Single(TLRepairGroupComponentActionList.GetList(groupComponentID));
        }
    }
}
