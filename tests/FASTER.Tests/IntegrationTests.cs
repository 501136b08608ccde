/*
 * Drives the integration business objects against the shared test database, from configuration and
 * run records through schedules, queues, maps and package runs. IntegrationID resolves a seeded
 * integration by its exact name. Configure writes key/value pairs through that integration's
 * configuration list and saves it once, and ConfigureSsis uses Configure to set the five SSIS keys
 * together. Each SSIS test first calls DeployToCatalog, which makes sure CatalogRoot exists and
 * deploys a throwaway project into a new catalog folder. The test deletes that folder in a finally
 * block. Several tests change the seeded configuration and leave the new values for later tests.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Business.Helper;
using FASTER.Business.Integration;
using FASTER.BusinessInfo;
using FASTER.BusinessInfo.Integration;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.IntegrationServices;
using Microsoft.SqlServer.Management.Smo;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Integrations: the seeded catalogue (db/94_integration.sql), an integration's
    /// configuration, schedule, execution history and log as the web API records them (the WebApi
    /// rule set), the inventory import queue, and the add-on registration that stays in force; data
    /// maps, signatures, stored procedure automation, on-demand e-mail, and SSIS package execution
    /// through the SSIS catalog and SQL Agent stand-ins (stubs/).
    /// </summary>
    [Collection("Database")]
    public class IntegrationTests
    {
        /// <summary>
        /// These names must match the seeded integration names exactly, because IntegrationID looks
        /// them up with Single.
        /// </summary>
        private const string WorkOrderExport = "Work Order Export";
        private const string PartsImport = "Parts Import";
        private const string StoredProcedureAutomationName = "Stored Procedure Automation";

        // Configuration keys (db/94_integration.sql) of the SSIS integration and the automation.
        private const int SsisServerKey = 6, SsisPackagePathKey = 7, SsisDomainUsernameKey = 8, SsisPasswordKey = 9,
            SsisLoggingLevelKey = 10, StoredProcedureNameKey = 16;

        public IntegrationTests()
        {
            // xUnit builds a new instance for each test, so every test runs signed in as
            // administrator.
            TestConfiguration.SignInAsAdmin();
        }

        private static int IntegrationID(string name)
        {
            // Single throws if no integration or more than one integration carries the name.
            return IntegrationInfoList.GetInfoList().Single(i => i.IntegrationName == name).IntegrationID;
        }

        [Fact]
        public void IntegrationIsConfiguredRunAndLogged()
        {
            // The GUID token makes this run's configuration value and log message distinguishable
            // from rows left by earlier runs on the shared database.
            string token = Guid.NewGuid().ToString("N");
            int integrationID = IntegrationID(WorkOrderExport);

            IntegrationConfigurationList configuration = IntegrationConfigurationList.GetList(integrationID);
            // Key 2 must already be in the integration's list, since Single throws otherwise. The
            // whole list is then saved.
            configuration.Single(c => c.ConfigurationKeyID == 2).ConfigurationKeyValue = "user-" + token;
            configuration.Save();
            Assert.Equal("user-" + token, IntegrationConfigurationInfo.GetInfo(integrationID, 2).ConfigurationKeyValue);

            // The WebApi rule set name is given both when the run is created and when it is saved.
            // It selects the rules that check the status text.
            IntegrationExecutionHist run = IntegrationExecutionHist.NewIntegrationExecutionHist(ObjectRulesetName.WebApi);
            run.IntegrationID = integrationID;
            run.Status = "Success With Errors";
            run.Save(ObjectRulesetName.WebApi);
            Assert.True(IntegrationExecutionHist.IntegrationExecutionHistIsExist(integrationID));
            // GetInfo returns the last run whose status is one of those listed. Here that is the
            // run just saved.
            IntegrationExecutionHistInfo last = IntegrationExecutionHistInfo.GetInfo(integrationID, new List<string> { "Success With Errors", "Failure" });
            Assert.Equal((int)IntegrationExecutionStatus.SuccessWithErrors, last.IntegrationExecutionStatusID);
            // Saving the run also changes the execution status that IntegrationInfo reports for
            // the integration.
            Assert.Equal("Success With Errors", IntegrationInfo.GetInfo(integrationID).IntegrationExecutionStatus);

            IntegrationLog log = IntegrationLog.NewIntegrationLog();
            log.IntegrationID = integrationID;
            log.IntegrationLogLevel = "Warning";
            log.Message = "Rows skipped " + token;
            log.IntegrationLogMessageType = "Detail";
            log.Save(ObjectRulesetName.WebApi);
            // The test relies on the list returning the entry just written first.
            IntegrationLogInfo entry = IntegrationLogInfoList.GetInfoList(integrationID).First();
            Assert.Equal("Rows skipped " + token, entry.Message);
            Assert.Equal("Warning", entry.IntegrationLogLevel);
            Assert.Equal(entry.Message, IntegrationLogInfo.Get(entry.IntegrationLogID).Message);
        }

        /// <summary>
        /// Each case breaks one field. 999999 is not an integration ID, "warning" is refused
        /// although "Warning" is accepted elsewhere, and "Bogus" is not a message type.
        /// </summary>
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
            // The resource is named by a StringResources property, and its text is read by
            // reflection.
            Assert.Contains((string)typeof(StringResources).GetProperty(resource).GetValue(null), ex.Message);
        }

        [Fact]
        public void RunWithUnknownStatusIsRefused()
        {
            IntegrationExecutionHist run = IntegrationExecutionHist.NewIntegrationExecutionHist(ObjectRulesetName.WebApi);
            run.IntegrationID = IntegrationID(WorkOrderExport);
            // "Done" is not one of the known execution status texts, so the WebApi rules refuse
            // the run before it is stored.
            run.Status = "Done";
            var ex = Assert.Throws<ValidationException>(() => run.Save(ObjectRulesetName.WebApi));
            Assert.Contains(StringResources.IntegrationExecutionStatusInvalid, ex.Message);

            // Asking for the last run among statuses that do not exist is refused by the look-up.
            var fetch = Assert.Throws<DataPortalException>(() => IntegrationExecutionHistInfo.GetInfo(run.IntegrationID, new List<string> { "Done" }));
            // The resource is formatted with the unknown status, so the message names "Done".
            Assert.Equal(string.Format(ExceptionResources.IXLATOIntegrationExecutionStatusInfoGet, "Done"), fetch.BusinessException.Message);
        }

        [Fact]
        public void ScheduleIsAddedFoundByJobKeyChangedAndRemoved()
        {
            int integrationID = IntegrationID(PartsImport);
            // A schedule left by an earlier, interrupted run would stand in the way of adding a
            // new one, so it is removed first.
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
            // The cron fields are seconds, minutes, hours, day of month, month and day of week.
            // This expression means 2:30 every Monday, matching SchedulerTime and IsScheduledMon.
            schedule.CronExpression = "0 30 2 ? * MON";
            schedule.SchedulerFrequency = "Weekly";
            schedule.SchedulerTime = new DateTime(2024, 1, 1, 2, 30, 0);
            schedule.IsScheduledMon = true;
            schedule = schedule.Save();

            Assert.True(IntegrationSchedulerInfo.IntegrationScheduleIsExist(integrationID));
            // The integration can also be found by the schedule's job key.
            Assert.Equal(integrationID, IntegrationInfo.GetInfo(jobKey).IntegrationID);
            IntegrationSchedulerInfo saved = IntegrationSchedulerInfo.GetInfo(integrationID);
            Assert.Equal("0 30 2 ? * MON", saved.CronExpression);
            Assert.True(saved.IsScheduledMon);

            IntegrationSchedule edit = IntegrationSchedule.Get(integrationID);
            edit.CronExpression = "0 0 4 ? * SAT";
            edit.IsScheduledMon = false;
            edit.IsScheduledSat = true;
            edit.Save();
            // The changed expression is visible through IntegrationInfo, not only through the
            // schedule object.
            Assert.Equal("0 0 4 ? * SAT", IntegrationInfo.GetInfo(integrationID).CronExpression);

            IntegrationSchedule removing = IntegrationSchedule.Get(integrationID);
            removing.Delete();
            removing.Save();
            // After the schedule is deleted, Get throws the scheduler get-failure resource instead
            // of returning an empty schedule.
            var ex = Assert.Throws<DataPortalException>(() => IntegrationSchedule.Get(integrationID));
            Assert.Equal(ExceptionResources.IntegrationSchedulerGet, ex.BusinessException.Message);
        }

        [Fact]
        public void InventoryImportIsQueuedAndMarkedFailed()
        {
            // The first ten characters of a GUID give a storeroom name unique to this run.
            string storeroom = Guid.NewGuid().ToString("N").Substring(0, 10);
            InventoryImportQueue queued = InventoryImportQueue.NewInventoryImportQueue();
            queued.InventoryImportTypeID = IXLATOInventoryImportType.StockAdjustment;
            queued.SapStoreRoom = storeroom;
            queued.Payload = "<adjustment part=\"P-1\" quantity=\"4\" />";
            // The payload is stored as text and is not parsed by this save.
            queued = queued.Save();

            // The list holds only queue entries whose status is Unprocessed.
            InventoryImportQueueList unprocessed = InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Unprocessed);
            InventoryImportQueue entry = unprocessed.Single(q => q.QueueID == queued.QueueID);
            Assert.Equal(storeroom, entry.SapStoreRoom);
            Assert.Equal(queued.Payload, entry.Payload);

            entry.InventoryImportStatusID = IXLATOInventoryImportStatus.Error;
            entry.ErrorMessage = "Unknown part P-1";
            // Changing a child's status and saving the list stores the change. The entry moves
            // from the Unprocessed list to the Error list.
            unprocessed.Save();
            InventoryImportQueue failed = InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Error).Single(q => q.QueueID == queued.QueueID);
            Assert.Equal("Unknown part P-1", failed.ErrorMessage);
            Assert.DoesNotContain(InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Unprocessed), q => q.QueueID == queued.QueueID);
        }

        [Fact]
        public void InventoryImportListSavedUnchangedLeavesAnotherSavesChange()
        {
            InventoryImportQueue queued = InventoryImportQueue.NewInventoryImportQueue();
            queued.InventoryImportTypeID = IXLATOInventoryImportType.StockAdjustment;
            queued.SapStoreRoom = Guid.NewGuid().ToString("N").Substring(0, 10);
            queued.Payload = "<adjustment part=\"P-2\" quantity=\"1\" />";
            queued = queued.Save();

            InventoryImportQueueList unchanged = InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Unprocessed);
            // Two separate lists are fetched over the same unprocessed rows, and only the second
            // one is edited.
            InventoryImportQueueList edited = InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Unprocessed);
            edited.Single(q => q.QueueID == queued.QueueID).InventoryImportStatusID = IXLATOInventoryImportStatus.Error;
            edited.Save();
            // Saving the untouched list afterwards does not write its stale Unprocessed status
            // back over the saved Error.
            unchanged.Save();
            Assert.Contains(InventoryImportQueueList.GetList(IXLATOInventoryImportStatus.Error), q => q.QueueID == queued.QueueID);
        }

        [Fact]
        public void OneConfigurationKeyOfAnIntegrationIsRemovedAlone()
        {
            int integrationID = IntegrationID(WorkOrderExport);
            // The key IDs present before the test, in their order, taken as the baseline for the
            // final check.
            int[] keys = IntegrationConfigurationList.GetList(integrationID).Select(c => c.ConfigurationKeyID).ToArray();
            IntegrationConfiguration password = IntegrationConfiguration.NewIntegrationConfiguration();
            password.IntegrationID = integrationID;
            // Key 3 is added as a new row. The final comparison therefore needs it to be absent
            // from the baseline.
            password.ConfigurationKeyID = 3;
            password.ConfigurationKeyValue = "secret";
            password = password.Save(true);
            Assert.Equal("secret", IntegrationConfigurationInfo.GetInfo(integrationID, 3).ConfigurationKeyValue);

            password.Delete();
            password.Save();
            // Assert.Equal compares the two key sequences element by element, so order matters as
            // well as membership.
            Assert.Equal(keys, IntegrationConfigurationList.GetList(integrationID).Select(c => c.ConfigurationKeyID));
        }

        [Fact]
        public void UnregisteredAddOnOrUnknownKeyIsRefused()
        {
            string addOn = "Add-on " + Guid.NewGuid().ToString("N");
            // Registering an add-on name that was never purchased throws, with the name in the
            // message.
            var ex = Assert.Throws<DataPortalException>(() => SerialKey.RegisterAddOn(addOn));
            Assert.Equal("Unable to add " + addOn + " to Purchased Add-ons", ex.BusinessException.Message);
            // Get on an unknown add-on returns an object with ID 0 rather than throwing.
            // SerialKeyInfo.GetInfo on an unknown GUID does the same.
            Assert.Equal(0, SerialKey.Get(addOn).SerialKeyID);

            Assert.Equal(0, SerialKeyInfo.GetInfo(Guid.NewGuid()).SerialKeyID);
        }

        [Fact]
        public void DataMapIsStoredFoundChangedAndRemoved()
        {
            string value = TestData.Code(12);
            DataMap map = NewAssetNumberMap(value, "EXT-" + value);
            map = map.Save();
            // The test never sets DataType, yet the saved map reports "varchar", so saving fills
            // it in.
            Assert.Equal("varchar", map.DataType);

            // The "ALL" status filter with the external reference finds the map. The full schema,
            // table, column and value look-up finds the same map.
            DataMapInfo found = DataMapInfoList.GetInfoList(map.IntegrationID, "ALL", "EXT-" + value).Single();
            Assert.Equal(map.DataMapID, found.DatamapID);
            Assert.Equal(value, found.ColumnValue);
            Assert.Equal(map.DataMapID, DataMapInfo.GetInfo(map.IntegrationID, "asset", "Asset", "AssetNumber", value).DatamapID);

            DataMap edit = DataMap.Get(map.IntegrationID, "asset", "Asset", "AssetNumber", value);
            edit.Status = "Retired";
            edit = edit.Save();
            // After the map is retired, the "Active" filter no longer returns it.
            Assert.Empty(DataMapInfoList.GetInfoList(map.IntegrationID, "Active", "EXT-" + value));
            Assert.Equal("Retired", DataMapInfo.GetInfo(map.DataMapID).Status);

            edit.Delete();
            edit.Save();
            // Get by ID after deletion returns an object with ID 0 rather than throwing.
            Assert.Equal(0, DataMap.Get(map.DataMapID).DataMapID);
        }

        /// <summary>
        /// The first case maps a value that is already mapped. The second names a column that the
        /// asset table lacks. The message placeholder receives the value.
        /// </summary>
        [Theory]
        [InlineData("AssetNumber", true, "Mapping for [asset].[Asset].[AssetNumber]:{0} already exists")]
        [InlineData("NoSuchColumn", false, "Database object [asset].[Asset].[NoSuchColumn] does not exist")]
        public void DataMapOfMappedValueOrUnknownColumnIsRefused(string column, bool mapFirst, string message)
        {
            string value = TestData.Code(12);
            if (mapFirst)
            {
                NewAssetNumberMap(value, "EXT-" + value).Save();
            }

            // The second map uses another reference record, so in the first case only the column
            // value repeats.
            DataMap map = NewAssetNumberMap(value, "OTHER-" + value);
            map.ColumnName = column;
            var ex = Assert.Throws<ValidationException>(() => map.Save());
            Assert.Contains(string.Format(message, value), ex.Message);
        }

        [Fact]
        public void SignatureIsStoredAndRemovedOnce()
        {
            Signature signature = Signature.NewSignature();
            signature.IntegrationID = IntegrationID(WorkOrderExport);
            signature.Save();
            // Exactly one row exists for the signature's runtime ID and integration once it is
            // saved.
            Assert.Equal(1L, Convert.ToInt64(TestData.Scalar("SELECT COUNT(*) FROM integration.Signature WHERE RuntimeID = @p_0 AND IntegrationID = @p_1", signature.RuntimeID.ToString(), signature.IntegrationID)));

            Signature.DeleteSignature(signature.RuntimeID);
            // A second delete of the same runtime ID throws the signature delete-failure resource.
            var ex = Assert.Throws<DataPortalException>(() => Signature.DeleteSignature(signature.RuntimeID));
            Assert.Equal(ExceptionResources.IntegrationSignatureDelete, ex.BusinessException.Message);
        }

        [Fact]
        public void StoredProcedureAutomationRunsTheConfiguredProcedure()
        {
            int integrationID = IntegrationID(StoredProcedureAutomationName);
            // The configured procedure is one that exists in the database, so the automation can
            // call it.
            Configure(integrationID, StoredProcedureNameKey, "integration.IntegrationExecutionHistIsExists");

            new StoredProcedureAutomation().Execute(integrationID);

            List<IntegrationLogInfo> log = IntegrationLogInfoList.GetInfoList(integrationID).Take(2).ToList();
            // The two newest log entries arrive newest first: completion, then the start message.
            Assert.Equal(new[] { StringResources.ImportProcessCompleted, StringResources.ImportStartedText }, log.Select(l => l.Message));
            Assert.Equal("Success", IntegrationInfo.GetInfo(integrationID).IntegrationExecutionStatus);
        }

        [Theory]
        [InlineData(" ", "Integration Configuration Not Available")]
        [InlineData("integration.NoSuchProcedure", "NoSuchProcedure")]
        public void AutomationWithoutOrWithUnknownProcedureFails(string procedure, string message)
        {
            int integrationID = IntegrationID(StoredProcedureAutomationName);
            Configure(integrationID, StoredProcedureNameKey, procedure);

            new StoredProcedureAutomation().Execute(integrationID);

            IntegrationLogInfo last = IntegrationLogInfoList.GetInfoList(integrationID).First();
            Assert.Equal("Error", last.IntegrationLogLevel);
            Assert.Contains(message, last.Message);
            Assert.Equal("Failure", IntegrationInfo.GetInfo(integrationID).IntegrationExecutionStatus);
        }

        [Fact]
        public void EmailIsSentOnDemand()
        {
            string token = Guid.NewGuid().ToString("N");
            Email email = Email.NewEmail();
            email.FromEmailAddress = "fleet@example.org";
            email.ToEmailAddress = "driver@example.org";
            email.RecipientName = "Driver";
            email.Subject = "Integration report " + token;
            email.MessageBody = "Rows exported: 12";

            // StartSink, from AutoEmailTests, listens for SMTP messages. Next returns the next
            // message it received, and disposing the sink stops it.
            using (SmtpSink sink = AutoEmailTests.StartSink())
            {
                email.Send(ObjectRulesetName.WebApi);
                SmtpSink.Message mail = sink.Next();
                Assert.Contains("fleet@example.org", mail.From);
                Assert.Contains("driver@example.org", mail.To.Single());
                Assert.Contains(token, mail.Data);
            }

            email = Email.NewEmail();
            // A localhost sender address is refused by the WebApi rules with the invalid-sender
            // message.
            email.FromEmailAddress = "fleet@localhost";
            email.ToEmailAddress = "driver@example.org";
            email.RecipientName = "Driver";
            email.Subject = "Refused";
            email.MessageBody = "Refused";
            var ex = Assert.Throws<ValidationException>(() => email.Send(ObjectRulesetName.WebApi));
            Assert.Contains(StringResources.InvalidFromEmailAddress, ex.Message);
        }

        [Fact]
        public void SsisPackageRunsAsSqlAgentJob()
        {
            string project = "Parts" + TestData.Code(8);
            string folder = DeployToCatalog(project);
            try
            {
                int integrationID = IntegrationID(PartsImport);
                // The path follows SSISDB, then folder, then project, then package, matching what
                // DeployToCatalog created.
                string path = "SSISDB\\" + folder + "\\" + project + "\\Import.dtsx";
                ConfigureSsis(integrationID, @"ETL\svc-ssis", path, "Verbose");

                SsisPackage package = SsisPackage.NewSsisPackage();
                package.IntegrationID = integrationID;
                package = package.Execute();

                // The single message is the job step command resource, formatted with the server
                // twice, the integration ID, two empty strings and 3.
                Assert.Equal(string.Format(StringResources.JobStepCommand, path, "127.0.0.1", integrationID, "", "127.0.0.1", "", 3),
                    package.Messages.Single().Message);
                // Executing the package leaves a SQL Agent job named after the project on the
                // server.
                Assert.NotEqual(Guid.Empty, new Server(new ServerConnection(new SqlConnection("Data Source=127.0.0.1"))).JobServer.Jobs[project].JobID);
            }
            finally
            {
                Directory.Delete(Path.Combine(CatalogRoot(), folder), true);
            }
        }

        /// <summary>
        /// The cases are an account without a domain part, a package not in the deployed project,
        /// and an unknown logging level. Each is checked against the exact message text.
        /// </summary>
        [Theory]
        [InlineData("svc-ssis", "Import.dtsx", "Basic", "Error: [svc-ssis] is invalid, must contain a Domain and Username in 'SSIS Domain\\Username*'")]
        [InlineData(@"ETL\svc-ssis", "Export.dtsx", "Basic", "Error: SSIS Package 'Export.dtsx' is not valid, click Setup and check 'SSIS Full Package Path*'.")]
        [InlineData(@"ETL\svc-ssis", "Import.dtsx", "Loud", "Error: [Loud] is invalid, use None | Basic | Performance | Vebose, click Setup and check 'SSIS Logging Level'.")]
        public void SsisPackageWithBadSetupIsRefused(string domainUsername, string package, string loggingLevel, string message)
        {
            string project = "Parts" + TestData.Code(8);
            string folder = DeployToCatalog(project);
            try
            {
                int integrationID = IntegrationID(PartsImport);
                ConfigureSsis(integrationID, domainUsername, "SSISDB\\" + folder + "\\" + project + "\\" + package, loggingLevel);

                SsisPackage run = SsisPackage.NewSsisPackage();
                run.IntegrationID = integrationID;
                var ex = Assert.Throws<DataPortalException>(() => run.Execute());
                Assert.Equal(message, ex.BusinessException.Message);
            }
            finally
            {
                Directory.Delete(Path.Combine(CatalogRoot(), folder), true);
            }
        }

        /// <summary>
        /// Deployment checks the account before it reaches the server; past that it asks the server
        /// for its version over a Windows-authenticated SqlClient connection, which no SQL Server
        /// here answers (see the report), so only the refusals run.
        /// </summary>
        [Theory]
        [InlineData("ETL/svc-ssis", "Ssis domain username invalid format error: ETL/svc-ssis.")]
        [InlineData("svc-ssis", "Ssis domain username invalid error: svc-ssis.")]
        public void SsisProjectDeploymentWithBadAccountIsRefused(string domainUsername, string message)
        {
            // Both cases give an account without a backslash-separated domain, one using a slash
            // and one with no domain at all.
            SsisProjectDeployment deployment = SsisProjectDeployment.NewSsisProjectDeployment();
            deployment.IntegrationID = IntegrationID(PartsImport);
            deployment.SsisServer = "127.0.0.1";
            deployment.SsisDomainUsername = domainUsername;
            deployment.SsisPassword = "secret";
            deployment.SsisDbCatalogFolder = "Parts";
            deployment.SsisProjectDeploymentFile = "PartsImport.ispac";
            var ex = Assert.Throws<DataPortalException>(() => deployment.Deploy());
            Assert.Equal(message, ex.BusinessException.Message);
        }

        private static DataMap NewAssetNumberMap(string value, string referenceRecord)
        {
            // Builds an unsaved map of one asset number to an external reference. Callers change
            // fields before saving.
            DataMap map = DataMap.NewDataMap();
            map.IntegrationID = IntegrationID(WorkOrderExport);
            map.TableSchema = "asset";
            map.TableName = "Asset";
            map.ColumnName = "AssetNumber";
            map.ColumnValue = value;
            map.ReferenceRecord = referenceRecord;
            map.Status = "Active";
            return map;
        }

        /// <summary>Sets configuration values by key through the integration's configuration list.</summary>
        private static void Configure(int integrationID, params object[] keysAndValues)
        {
            IntegrationConfigurationList configuration = IntegrationConfigurationList.GetList(integrationID);
            // The arguments come in pairs of int key and string value. An odd count, another type
            // or a key missing from the list throws.
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                configuration.Single(c => c.ConfigurationKeyID == (int)keysAndValues[i]).ConfigurationKeyValue = (string)keysAndValues[i + 1];
            }
            configuration.Save();
        }

        private static void ConfigureSsis(int integrationID, string domainUsername, string packagePath, string loggingLevel)
        {
            Configure(integrationID, SsisServerKey, "127.0.0.1", SsisDomainUsernameKey, domainUsername, SsisPasswordKey, "secret",
                SsisPackagePathKey, packagePath, SsisLoggingLevelKey, loggingLevel);
        }

        /// <summary>The SSIS catalog of server 127.0.0.1 as the stand-in keeps it (set up once, as on a server).</summary>
        private static string CatalogRoot()
        {
            // The SsisCatalogFolder app setting, when set, replaces the default folder under the
            // temp path.
            string root = ConfigurationManager.AppSettings["SsisCatalogFolder"];
            // CreateDirectory also succeeds when the folder already exists, so repeated calls
            // return the same path.
            return Directory.CreateDirectory(Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "ssis-catalog") : root, "127.0.0.1", "SSISDB")).FullName;
        }

        /// <summary>Deploys a project holding Import.dtsx into a fresh catalog folder, as an administrator would; returns the folder.</summary>
        private static string DeployToCatalog(string project)
        {
            // Makes sure the catalog root exists before the catalog is opened.
            CatalogRoot();
            string folderName = "Fleet" + TestData.Code(8);
            Catalog catalog = new IntegrationServices(new SqlConnection("Data Source=127.0.0.1")).Catalogs["SSISDB"];
            new CatalogFolder(catalog, folderName, string.Empty).Create();
            // A temporary folder holds a minimal Import.dtsx. It is zipped into an .ispac file,
            // and that file's bytes are deployed as the project.
            string source = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), folderName)).FullName;
            File.WriteAllText(Path.Combine(source, "Import.dtsx"), "<DTS:Executable xmlns:DTS=\"www.microsoft.com/SqlServer/Dts\" />");
            ZipFile.CreateFromDirectory(source, source + ".ispac");
            catalog.Folders[folderName].DeployProject(project, File.ReadAllBytes(source + ".ispac"));
            // The temporary folder and archive are deleted once deployed. The catalog folder
            // remains until the test deletes it.
            File.Delete(source + ".ispac");
            Directory.Delete(source, true);
            return folderName;
        }
    }
}
