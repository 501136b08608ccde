using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Integration;
using FASTER.BusinessInfo;
using FASTER.BusinessInfo.Integration;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Job 31, integrations: the seeded catalogue (db/94_integration.sql), an integration's
    /// configuration, schedule, execution history and log as the web API records them (the WebApi
    /// rule set), the inventory import queue, and the add-on registration that stays in force.
    /// </summary>
    [Collection("Database")]
    public class IntegrationTests
    {
        private const string WorkOrderExport = "Work Order Export";
        private const string PartsImport = "Parts Import";

        public IntegrationTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        private static int IntegrationID(string name)
        {
            return IntegrationInfoList.GetInfoList().Single(i => i.IntegrationName == name).IntegrationID;
        }

        [Fact]
        public void IntegrationIsConfiguredRunAndLogged()
        {
            string token = Guid.NewGuid().ToString("N");
            int integrationID = IntegrationID(WorkOrderExport);

            IntegrationConfigurationList configuration = IntegrationConfigurationList.GetList(integrationID);
            configuration.Single(c => c.ConfigurationKeyID == 2).ConfigurationKeyValue = "user-" + token;
            configuration.Save();
            Assert.Equal("user-" + token, IntegrationConfigurationInfo.GetInfo(integrationID, 2).ConfigurationKeyValue);

            IntegrationExecutionHist run = IntegrationExecutionHist.NewIntegrationExecutionHist(ObjectRulesetName.WebApi);
            run.IntegrationID = integrationID;
            run.Status = "Success With Errors";
            run.Save(ObjectRulesetName.WebApi);
            Assert.True(IntegrationExecutionHist.IntegrationExecutionHistIsExist(integrationID));
            IntegrationExecutionHistInfo last = IntegrationExecutionHistInfo.GetInfo(integrationID, new List<string> { "Success With Errors", "Failure" });
            Assert.Equal((int)IntegrationExecutionStatus.SuccessWithErrors, last.IntegrationExecutionStatusID);
            Assert.Equal("Success With Errors", IntegrationInfo.GetInfo(integrationID).IntegrationExecutionStatus);

            IntegrationLog log = IntegrationLog.NewIntegrationLog();
            log.IntegrationID = integrationID;
            log.IntegrationLogLevel = "Warning";
            log.Message = "Rows skipped " + token;
            log.IntegrationLogMessageType = "Detail";
            log.Save(ObjectRulesetName.WebApi);
            IntegrationLogInfo entry = IntegrationLogInfoList.GetInfoList(integrationID).First();
            Assert.Equal("Rows skipped " + token, entry.Message);
            Assert.Equal("Warning", entry.IntegrationLogLevel);
            Assert.Equal(entry.Message, IntegrationLogInfo.Get(entry.IntegrationLogID).Message);
        }

        [Theory]
        [InlineData(999999, "Warning", "Detail", "IntegrationIDInvalid")]
        [InlineData(1, "warning", "Detail", "IntegrationLogLevelInvalid")]
        [InlineData(1, "Warning", "Bogus", "IntegrationLogMessageTypeInvalid")]
        public void LogEntryWithUnknownIntegrationLevelOrTypeIsRefused(int integrationID, string level, string messageType, string resource)
        {
            IntegrationLog log = IntegrationLog.NewIntegrationLog();
            log.IntegrationID = integrationID;
            log.IntegrationLogLevel = level;
            log.Message = "Refused";
            log.IntegrationLogMessageType = messageType;
            var ex = Assert.Throws<ValidationException>(() => log.Save(ObjectRulesetName.WebApi));
            Assert.Contains((string)typeof(StringResources).GetProperty(resource).GetValue(null), ex.Message);
        }

        [Fact]
        public void RunWithUnknownStatusIsRefused()
        {
            IntegrationExecutionHist run = IntegrationExecutionHist.NewIntegrationExecutionHist(ObjectRulesetName.WebApi);
            run.IntegrationID = IntegrationID(WorkOrderExport);
            run.Status = "Done";
            var ex = Assert.Throws<ValidationException>(() => run.Save(ObjectRulesetName.WebApi));
            Assert.Contains(StringResources.IntegrationExecutionStatusInvalid, ex.Message);

            // Asking for the last run among statuses that do not exist is refused by the look-up.
            var fetch = Assert.Throws<DataPortalException>(() => IntegrationExecutionHistInfo.GetInfo(run.IntegrationID, new List<string> { "Done" }));
            Assert.Equal(string.Format(ExceptionResources.IXLATOIntegrationExecutionStatusInfoGet, "Done"), fetch.BusinessException.Message);
        }

        [Fact]
        public void ScheduleIsAddedFoundByJobKeyChangedAndRemoved()
        {
            int integrationID = IntegrationID(PartsImport);
            if (IntegrationSchedulerInfo.IntegrationScheduleIsExist(integrationID))
            {
                IntegrationSchedule leftover = IntegrationSchedule.Get(integrationID);
                leftover.Delete();
                leftover.Save();
            }

            string jobKey = "job-" + Guid.NewGuid().ToString("N");
            IntegrationSchedule schedule = IntegrationSchedule.NewIntegrationSchedule();
            schedule.IntegrationID = integrationID;
            schedule.JobKeyName = jobKey;
            schedule.TriggerKeyName = "trigger-" + jobKey;
            schedule.GroupName = "Integrations";
            schedule.CronExpression = "0 30 2 ? * MON";
            schedule.SchedulerFrequency = "Weekly";
            schedule.SchedulerTime = new DateTime(2024, 1, 1, 2, 30, 0);
            schedule.IsScheduledMon = true;
            schedule = schedule.Save();

            Assert.True(IntegrationSchedulerInfo.IntegrationScheduleIsExist(integrationID));
            Assert.Equal(integrationID, IntegrationInfo.GetInfo(jobKey).IntegrationID);
            IntegrationSchedulerInfo saved = IntegrationSchedulerInfo.GetInfo(integrationID);
            Assert.Equal("0 30 2 ? * MON", saved.CronExpression);
            Assert.True(saved.IsScheduledMon);

            IntegrationSchedule edit = IntegrationSchedule.Get(integrationID);
            edit.CronExpression = "0 0 4 ? * SAT";
            edit.IsScheduledMon = false;
            edit.IsScheduledSat = true;
            edit.Save();
            Assert.Equal("0 0 4 ? * SAT", IntegrationInfo.GetInfo(integrationID).CronExpression);

            IntegrationSchedule removing = IntegrationSchedule.Get(integrationID);
            removing.Delete();
            removing.Save();
            var ex = Assert.Throws<DataPortalException>(() => IntegrationSchedule.Get(integrationID));
            Assert.Equal(ExceptionResources.IntegrationSchedulerGet, ex.BusinessException.Message);
        }

        [Fact]
        public void InventoryImportIsQueuedAndMarkedFailed()
        {
            string storeroom = Guid.NewGuid().ToString("N").Substring(0, 10);
            InventoryImportQueue queued = InventoryImportQueue.NewInventoryImportQueue();
            queued.InventoryImportTypeID = IXLATOInventoryImportType.StockAdjustment;
            queued.SapStoreRoom = storeroom;
            queued.Payload = "<adjustment part=\"P-1\" quantity=\"4\" />";
            queued = queued.Save();

            InventoryImportQueueList unprocessed = InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Unprocessed);
            InventoryImportQueue entry = unprocessed.Single(q => q.QueueID == queued.QueueID);
            Assert.Equal(storeroom, entry.SapStoreRoom);
            Assert.Equal(queued.Payload, entry.Payload);

            entry.InventoryImportStatusID = IXLATOInventoryImportStatus.Error;
            entry.ErrorMessage = "Unknown part P-1";
            unprocessed.Save();
            InventoryImportQueue failed = InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Error).Single(q => q.QueueID == queued.QueueID);
            Assert.Equal("Unknown part P-1", failed.ErrorMessage);
            Assert.DoesNotContain(InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Unprocessed), q => q.QueueID == queued.QueueID);
        }

        [Fact]
        public void UnregisteredAddOnOrUnknownKeyIsRefused()
        {
            string addOn = "Add-on " + Guid.NewGuid().ToString("N");
            var ex = Assert.Throws<DataPortalException>(() => SerialKey.RegisterAddOn(addOn));
            Assert.Equal("Unable to add " + addOn + " to Purchased Add-ons", ex.BusinessException.Message);
            Assert.Equal(0, SerialKey.Get(addOn).SerialKeyID);

            Assert.Equal(0, SerialKeyInfo.GetInfo(Guid.NewGuid()).SerialKeyID);
        }
    }
}
