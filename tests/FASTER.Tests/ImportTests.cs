/*
 * Runs the meter-reading import and the data-import business objects against the shared test
 * database. xUnit creates a new instance for each test, so every test signs in, resolves the meter
 * import integration's ID and gets its own temporary folder, which Dispose removes. Before an
 * import, Configuration points that integration's settings at the folder and WriteFile writes the
 * XML input there. Output then reads back whichever file the import wrote beside it. Tests that
 * change one setting write the defaults again in a finally block, so later tests in the "Database"
 * collection start from the test configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;
using FASTER.Business.Import;
using FASTER.Business.ImportExport;
using FASTER.Business.Integration;
using FASTER.Business.Inventory;
using FASTER.Business.Maintenance;
using FASTER.Business.Part;
using FASTER.Business.TMI;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Import;
using FASTER.BusinessInfo.ImportExport;
using FASTER.BusinessInfo.Integration;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using Xunit;
using ImportFiles = FASTER.Business.Import.Import;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Imports. Meter import: an XML file of readings imported by hand (MeterImportList.
    /// ImportMeterManual) for the "Asset Meter Readings Import via XML" integration; its readings
    /// stored on the asset's meter, the file archived with its success, error and log output, the
    /// run recorded; rows the import checks refused with its reasons; an automatic run
    /// (ImportMeterAutomatic) importing a file of a local folder, and one with a bad setting failed. The integration's folders (keys of
    /// db/96_telematics.sql) point at a folder of the test's own. The code joins paths with '\\', a
    /// plain character on Linux: a trailing '/' keeps its output inside that folder. Data import: a
    /// run of the import files recorded in the import history, a note row imported onto its work
    /// order and a work order row imported with their own dates, a part's counted stock imported
    /// with its variance, and the error file of a user's import logged once (db/86_import.sql).
    /// </summary>
    [Collection("Database")]
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// The integration is matched on this exact name. Single in the _integrationID initializer
        /// throws while the instance is being built if the catalogue has no such row or has more
        /// than one.
        /// </summary>
        private const string MeterImportIntegration = "Asset Meter Readings Import via XML";
        /// <summary>
        /// NewOdometer dates every acquisition reading at this time. The imported rows carry later
        /// times.
        /// </summary>
        private static readonly DateTime Acquired = new DateTime(2023, 1, 10, 8, 0, 0);

        /// <summary>
        /// The GUID gives each test instance a directory of its own. Archive, success, error and
        /// log files of different tests therefore never mix, and the Single inside Output finds one
        /// match.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "meter-import-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this look-up happens before the
        /// administrator sign-in below.
        /// </summary>
        private readonly int _integrationID = IntegrationInfoList.GetInfoList().Single(i => i.IntegrationName == MeterImportIntegration).IntegrationID;

        public ImportTests()
        {
            TestConfiguration.SignInAsAdmin();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Removes everything the test left in its folder: the input file, the archived copy
            // and the output files.
            Directory.Delete(_folder, true);
        }

        /// <summary>An asset of organization FLT with an odometer acquired at 1000.</summary>
        internal static AssetMeter NewOdometer()
        {
            // NewAsset comes from the static TestData import. Its asset number is what the tests
            // put into each XML row.
            var asset = NewAsset();

            var meter = AssetMeter.NewAssetMeter();
            meter.AssetID = asset.AssetID;
            meter.MeterTypeID = 1;
            meter.Digit = 6;
            // Actual, acquire and begin-of-year readings all start at 1000, so an imported reading
            // of 1500 lies above the current value. Saving the meter records the acquisition as
            // its one transaction, which RowsTheImportChecksAreRefused expects to remain alone.
            meter.ActualReading = 1000;
            meter.AcquireReading = 1000;
            meter.BeginFYReading = 1000;
            meter.TransactionDate = Acquired;
            // Save returns the stored copy, and its MeterID is what the tests use to read
            // transactions and the current reading back.
            return meter.Save();
        }

        /// <summary>
        /// The integration's archive and log folders (keys 2701, 2702) set to the test's folder,
        /// readings found by asset number, run as user admin (2704, 2705); one key may be given
        /// another value.
        /// </summary>
        private IntegrationConfigurationInfoList Configuration(int key = 0, string value = null)
        {
            // Loads the stored settings, changes them in memory and saves them all in one call. It
            // returns a fresh read-only list, the form that ImportMeterManual takes as its
            // configuration argument.
            IntegrationConfigurationList configuration = IntegrationConfigurationList.GetList(_integrationID);
            foreach (var setting in configuration)
            {
                switch (setting.ConfigurationKeyID)
                {
                    // The archive and the log key both get the same folder. That is why Output
                    // searches this one directory for the success, error and log files alike.
                    case 2701: case 2702: setting.ConfigurationKeyValue = _folder + "/"; break;
                    // AutomaticRunWithABadSettingFails sets this key to "Maybe" to make the
                    // automatic run fail with InvalidUseVinSerial.
                    case 2704: setting.ConfigurationKeyValue = "No"; break;
                    case 2705: setting.ConfigurationKeyValue = "admin"; break;
                }
                // The override runs after the switch, so a key passed here wins even over one of
                // the defaults set above. For example, Configuration(2705, "nobody") first writes
                // "admin" and then replaces it with "nobody" before the save.
                if (setting.ConfigurationKeyID == key)
                    setting.ConfigurationKeyValue = value;
            }
            configuration.Save();
            return IntegrationConfigurationInfoList.GetInfoList(_integrationID);
        }

        /// <summary>
        /// Each argument is one row: asset number, date, meter type name and reading, in that
        /// order. The organization is always FLT. Values are concatenated as raw text, so they must
        /// not contain XML markup characters.
        /// </summary>
        private string WriteFile(params string[][] rows)
        {
            // A random six-character code keeps names apart between tests. The file name is also
            // what MeterReadingsAreImportedFromAFile later looks for in the integration log.
            string file = Path.Combine(_folder, "Meters" + Code(6) + ".xml");
            File.WriteAllText(file, "<Meters>" + string.Concat(rows.Select(r =>
                "<Meter><AssetNumber>" + r[0] + "</AssetNumber><AssetOrganization>FLT</AssetOrganization><Date>" + r[1] +
                "</Date><MeterType>" + r[2] + "</MeterType><Reading>" + r[3] + "</Reading></Meter>")) + "</Meters>");
            return file;
        }

        private static string Output(string folder, string prefix)
        {
            // Looks only at files directly in the folder, matching on the start of the name.
            // Single throws when no file or several files match, so each prefix must identify
            // exactly one output of the run.
            return File.ReadAllText(Directory.GetFiles(folder).Single(f => Path.GetFileName(f).StartsWith(prefix)));
        }

        [Fact]
        public void ErrorLogIsSavedAgainAndDeletedByItsID()
        {
            string name = "Readings" + Code(6) + ".csv";
            // Ief holds the raw file content as UTF-8 bytes. The random code makes the content
            // differ between runs, so this entry does not match an earlier one.
            var log = ImportExportErrorLog.NewImportExportErrorLog();
            log.Ief = Encoding.UTF8.GetBytes("AssetNumber,Reading\n" + Code(8) + ",100");
            log.IefFileName = name;
            log.ErrorFileName = "Error" + name;
            log.IsImport = true;
            log = log.Save();
            log.ErrorFileName = "Errors" + name;
            // The second Save is called on the object returned by the first. The fetched name
            // shows that it updated the same row rather than adding another.
            log = log.Save();
            Assert.Equal("Errors" + name, ImportExportErrorLog.Get(log.ImportExportErrorLogID).ErrorFileName);

            ImportExportErrorLog.DeleteImportExportErrorLog(log.ImportExportErrorLogID);
            // Once the row is deleted, Get fails. The business exception carries the get-failure
            // resource text rather than returning an empty object.
            var ex = Assert.Throws<DataPortalException>(() => ImportExportErrorLog.Get(log.ImportExportErrorLogID));
            Assert.Equal(ExceptionResources.ImportExportErrorLogGet, ex.BusinessException.Message);
        }

        [Fact]
        public void MeterReadingsAreImportedFromAFile()
        {
            var meter = NewOdometer();
            string assetNumber = AssetInfo.Get(meter.AssetID).AssetNumber;
            // The first row is valid. The second names the meter type "Furlongs", which the import
            // refuses, so the run has one accepted row and one refused row.
            string file = WriteFile(new[] { assetNumber, "2023-02-01 08:00:00", "Odometer", "1500" },
                new[] { assetNumber, "2023-02-02 08:00:00", "Furlongs", "1600" });

            var import = MeterImportList.NewMeterImportList();
            // A mix of accepted and refused rows yields the completed-with-errors result rather
            // than success or all-rejected.
            Assert.Equal(StringResources.ProcessCompletedWithErrors, import.ImportMeterManual(file, _integrationID, Configuration(), false));

            // Single on reading 1500 also proves that the refused 1600 reading was never stored as
            // a transaction.
            var stored = AssetMeterTransactionInfoList.GetInfoList(meter.MeterID).Single(t => t.Reading == 1500);
            Assert.Equal(new DateTime(2023, 2, 1, 8, 0, 0), stored.TransactionDate);
            Assert.Equal(IXLATOMeterSourceInfo.GetMeterSourceID(StringResources.MeterSourceType), stored.MeterSourceID);
            // The accepted reading becomes the meter's actual reading, replacing the 1000 set at
            // acquisition.
            Assert.Equal(1500, AssetMeter.Get(meter.MeterID).ActualReading);

            // The source is archived; the accepted row goes to the success file, the refused one to
            // the error file with its reason; the run is logged and recorded.
            Assert.False(File.Exists(file));
            Assert.Contains("<Reading>1500</Reading>", Output(_folder, @"\Success\"));
            Assert.Contains("<ErrorReason>" + StringResources.MeterTypeNotExist + "</ErrorReason>", Output(_folder, @"\Errors\Error"));
            // The count formatted into the log text is 1, the single refused row.
            Assert.Contains(string.Format(StringResources.ErrorRecordsLogText, 1), Output(_folder, @"\Log\Log"));
            Assert.Contains(IntegrationLogInfoList.GetInfoList(_integrationID), l => l.Message.Contains(Path.GetFileName(file)));
            // The run's outcome appears as the integration's execution status text.
            Assert.Equal("Success With Errors", IntegrationInfo.GetInfo(_integrationID).IntegrationExecutionStatus);
        }

        /// <summary>
        /// Each case breaks one check: an asset number no asset has, a reading with a fraction, and
        /// the "Hours" meter type. The reason is the name of a StringResources property, read by
        /// reflection below.
        /// </summary>
        [Theory]
        [InlineData(false, "Odometer", "1500", "BlankAssetID")]
        [InlineData(true, "Odometer", "12.5", "MeterReadingRange")]
        [InlineData(true, "Hours", "1500", "MeterTypeInactive")]
        public void RowsTheImportChecksAreRefused(bool knownAsset, string meterType, string reading, string reason)
        {
            var meter = NewOdometer();
            // "X" followed by ten random characters gives an asset number that matches no asset.
            string assetNumber = knownAsset ? AssetInfo.Get(meter.AssetID).AssetNumber : "X" + Code(10);
            string file = WriteFile(new[] { assetNumber, "2023-02-01 08:00:00", meterType, reading });

            var import = MeterImportList.NewMeterImportList();
            // With every row refused, the import returns the all-rejected message instead of
            // completed-with-errors.
            Assert.Equal(StringResources.MeterImportAllRejected, import.ImportMeterManual(file, _integrationID, Configuration(), false));
            Assert.Contains((string)typeof(StringResources).GetProperty(reason).GetValue(null), import.Single().ErrorReason);
            // Only the acquisition transaction from NewOdometer remains, so nothing from the
            // refused row reached the meter.
            Assert.Single(AssetMeterTransactionInfoList.GetInfoList(meter.MeterID));
        }

        [Theory]
        [InlineData(2704, "Maybe", "InvalidUseVinSerial")]
        [InlineData(2705, "nobody", "ImportInvalidUser")]
        [InlineData(2707, "/nonexistent", "Invalid_MeterImportFilePath")]
        public void AutomaticRunWithABadSettingFails(int key, string value, string message)
        {
            // The bad value is saved before the run. ImportMeterAutomatic takes only the
            // integration ID and reads the stored settings itself.
            Configuration(key, value);
            try
            {
                Assert.Equal((string)typeof(StringResources).GetProperty(message).GetValue(null), MeterImportList.NewMeterImportList().ImportMeterAutomatic(_integrationID));
                // A run stopped by a bad setting is still recorded, with execution status
                // "Failure".
                Assert.Equal("Failure", IntegrationInfo.GetInfo(_integrationID).IntegrationExecutionStatus);
            }
            finally
            {
                // Runs even when an assertion fails, writing back the values that the switch in
                // Configuration sets.
                Configuration();
            }
        }

        [Fact]
        public void FileInALocalFolderIsImportedAutomatically()
        {
            var meter = NewOdometer();
            string file = WriteFile(new[] { AssetInfo.Get(meter.AssetID).AssetNumber, "2023-02-01 08:00:00", "Odometer", "1500" });
            // Key 2707 is the setting whose bad value gives Invalid_MeterImportFilePath. Here it
            // names the test folder that holds the file just written.
            Configuration(2707, _folder);
            try
            {
                Assert.Equal(StringResources.ProcessCompletedSuccessfully, MeterImportList.NewMeterImportList().ImportMeterAutomatic(_integrationID));
                Assert.Equal(1500, AssetMeter.Get(meter.MeterID).ActualReading);
                // The automatic run moves the file out of its place just as the manual one does.
                Assert.False(File.Exists(file));
                Assert.Contains("<Reading>1500</Reading>", Output(_folder, @"\Success\"));
                Assert.Equal("Success", IntegrationInfo.GetInfo(_integrationID).IntegrationExecutionStatus);
            }
            finally
            {
                // Clears key 2707 again after the run, whether or not the assertions passed.
                Configuration(2707, string.Empty);
            }
        }

        [Fact]
        public void FileThatIsNotAMeterListIsRefused()
        {
            string file = Path.Combine(_folder, "Readings.xml");
            // The root element is Readings rather than Meters, so the content does not have the
            // shape of a meter list.
            File.WriteAllText(file, "<Readings><Reading>1500</Reading></Readings>");
            var ex = Assert.Throws<XmlException>(() => MeterImportList.NewMeterImportList().ImportMeterManual(file, _integrationID, Configuration(), false));
            Assert.Equal(StringResources.XMLFileFormatErrorManual, ex.Message);
            // The refused file stays where it was written and is not archived.
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void ImportRunIsRecordedInTheHistory()
        {
            // ImportFiles is the alias for FASTER.Business.Import.Import. Its ImportFiles property
            // holds the file name.
            var files = ImportFiles.NewImport();
            files.ImportFiles = "WorkOrders" + Code(6) + ".xlsx";
            files = files.Save();
            Assert.Equal(files.ImportFiles, ImportFiles.Get(files.ImportID).ImportFiles);

            DateTime started = new DateTime(2024, 4, 2, 7, 15, 0);
            // The history row is saved first as in progress with its total. A second save of the
            // returned object completes it: 3 total records = 2 successful + 1 errored.
            var run = ImportHistory.NewImportHistory();
            run.ImportID = files.ImportID;
            run.ImportFile = files.ImportFiles;
            run.Module = "Maintenance";
            run.Entity = "Work Order";
            run.StartDate = started;
            run.Status = "In Progress";
            run.TotalRecords = 3;
            run = run.Save();

            run.EndDate = started.AddMinutes(2);
            run.Status = "Completed";
            run.SuccessRecords = 2;
            run.ErroredRecords = 1;
            run.FileError = "Row 3: " + ImportStringResources.IsRequiredMessage;
            run.Save();

            // The list holds every history row, so the test picks its own row by ID.
            var recorded = ImportHistoryInfoList.GetInfoList().Single(h => h.ImportHistoryID == run.ImportHistoryID);
            Assert.Equal("Completed", recorded.Status);
            Assert.Equal(started, recorded.StartDate);
            Assert.Equal(started.AddMinutes(2), recorded.EndDate);
            Assert.Equal(1, ImportHistoryInfo.GetInfo(run.ImportHistoryID).ErroredRecords);
        }

        [Fact]
        public void ErrorFileIsLoggedOnceForItsUser()
        {
            byte[] sent = Encoding.UTF8.GetBytes("AssetNumber,Reading\n" + Code(8) + ",100");
            string name = "Readings" + Code(6) + ".csv";
            // Each call builds a new, unsaved entry with the same content, name and user. This is
            // how the test sends the same file twice.
            Func<ImportExportErrorLog> entry = () =>
            {
                var log = ImportExportErrorLog.NewImportExportErrorLog();
                log.Ief = sent;
                log.IefFileName = name;
                log.ErrorFileName = "Error" + name;
                log.IsImport = true;
                return log;
            };
            var saved = entry().Save();
            Assert.Contains(ImportExportErrorLogInfoList.GetInfoList(saved.UserID, true), l => l.ImportExportErrorLogID == saved.ImportExportErrorLogID);
            // GetInfo finds the entry by its content bytes, file name and user together.
            Assert.Equal(saved.ImportExportErrorLogID, ImportExportErrorLogInfo.GetInfo(sent, name, saved.UserID).ImportExportErrorLogID);

            // The same file sent again by the same user is refused; so is an entry without its error file.
            var ex = Assert.Throws<DataPortalException>(() => entry().Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            var unnamed = entry();
            unnamed.ErrorFileName = string.Empty;
            // An empty error file name fails a validation rule on the object itself, giving
            // ValidationException rather than the data portal error a duplicate gets.
            Assert.Throws<ValidationException>(() => unnamed.Save());

            var removing = ImportExportErrorLog.Get(saved.ImportExportErrorLogID);
            removing.Delete();
            // Delete only marks the fetched object. The row is removed when Save is called, unlike
            // the immediate DeleteImportExportErrorLog in the first test.
            removing.Save();
            ex = Assert.Throws<DataPortalException>(() => ImportExportErrorLog.Get(saved.ImportExportErrorLogID));
            Assert.Equal(ExceptionResources.ImportExportErrorLogGet, ex.BusinessException.Message);
        }

        [Fact]
        public void NoteRowIsImportedOntoItsWorkOrder()
        {
            // OpenWorkOrder comes from TestData. The work order is saved so that its DocumentID
            // exists before the note row refers to it.
            var workOrder = OpenWorkOrder(NewOdometer().AssetID);
            workOrder.Description = "Imported notes";
            workOrder = workOrder.Save();

            DateTime written = new DateTime(2023, 5, 1, 9, 0, 0);
            var row = Note.NewNoteImport();
            row.DocumentID = workOrder.DocumentID;
            row.NoteSubject = "Road call";
            row.NoteText = "Towed in " + Code(6);
            row.CreatedDate = written;
            row.ModifiedDate = written.AddHours(1);
            // The rule set name selects the note-import rules. Under them, the created and
            // modified dates given on the row are stored as they are.
            row.Save("NoteImportRuleSet");

            var note = MaintNoteInfoList.GetInfoList(workOrder.DocumentID).Single();
            Assert.Equal(row.NoteText, note.MaintNoteText);
            Assert.Equal(written, note.CreatedDate);
            Assert.Equal(written.AddHours(1), note.ModifiedDate);

            // A row for a work order that does not exist is refused with the import's message.
            var orphan = Note.NewNoteImport();
            // int.MaxValue is used as a document ID that no work order has.
            orphan.DocumentID = int.MaxValue;
            orphan.NoteSubject = "Road call";
            orphan.NoteText = "Nowhere";
            var ex = Assert.Throws<ValidationException>(() => orphan.Save("NoteImportRuleSet"));
            Assert.Contains(string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.WorkOrderColumnName), ex.Message);
        }

        [Fact]
        public void LaborRowForAWorkOrderWithoutRepairsIsRefused()
        {
            var workOrder = OpenWorkOrder(NewOdometer().AssetID).Save();
            var row = WorkOrderLabor.NewWorkOrderLabor();
            row.WorkOrder = workOrder.DocumentID;
            row.GroupCode = "01";
            row.ComponentCode = "001";
            row.ActionCode = "RPL";
            row.Reason = "Breakdown";
            row.Schedule = "Unscheduled";
            row.IsBillable = false;
            // The first check resolves the code's ID (group, component, action), which the repair
            // rule reads in the next one.
            Assert.Throws<ValidationException>(() => row.Save("WorkOrderLaborImportRuleSet"));
            var ex = Assert.Throws<ValidationException>(() => row.Save("WorkOrderLaborImportRuleSet"));
            Assert.Contains(string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairColumnName), ex.Message);

            // Once the work order has the repair, the row is given it.
            var repair = OpenRepair(workOrder).Save();
            // With the repair in place, the row is still refused for other reasons, but no longer
            // for the missing repair. The rule has put the repair's ID on the row.
            ex = Assert.Throws<ValidationException>(() => row.Save("WorkOrderLaborImportRuleSet"));
            Assert.DoesNotContain(string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairColumnName), ex.Message);
            Assert.Equal(repair.RepairID, row.RepairID);
        }

        [Fact]
        public void WorkOrderRowIsImportedWithItsDates()
        {
            var asset = NewAsset();
            DateTime opened = new DateTime(2023, 5, 2, 7, 30, 0);
            var row = WorkOrderMaster.NewWorkOrderImport();
            row.ImportBehaviour = ImportMode.Create;
            row.Organization = "FLT";
            row.AssetNumber = asset.AssetNumber;
            // MAX + 1 is the next document ID above all existing ones at this moment. The Create
            // import mode inserts the work order under that ID.
            row.DocumentID = Convert.ToInt32(Scalar("SELECT MAX(DocumentID) + 1 FROM maint.Document"));
            row.MaintShopCode = "FLT";
            row.Status = "A";
            row.DepartmentCode = "ROADS";
            row.BillCode = "STD";
            // The check-in time is two hours before now, so it lies in the past when the row is
            // checked.
            row.DateTimeIn = DateTime.Now.AddHours(-2);
            row.Description = "Imported " + Code(6);
            // An empty list means the row brings no meter readings.
            row.WorkOrderMasterMeterReadingList = new List<WorkOrderMasterMeterReading>();
            row.CreatedDate = opened;
            row.ModifiedDate = opened.AddDays(1);
            row.Save("WorkOrderMasterImportRuleSet");

            // The imported work order is read back by the DocumentID given on the row.
            var workOrder = WorkOrder.GetWorkOrder(row.DocumentID);
            Assert.Equal(row.Description, workOrder.Description);
            Assert.Equal(opened, workOrder.CreatedDate);
            Assert.Equal(opened.AddDays(1), workOrder.ModifiedDate);
        }

        [Fact]
        public void PartCountIsImportedWithItsVariance()
        {
            // ReceivedPart comes from TestData. The variance of 3 against a count of 8 below means
            // the part had 5 in stock before the count.
            var part = ReceivedPart("PTS");

            DateTime counted = new DateTime(2023, 6, 1, 9, 0, 0);
            var row = PartInventoryLevel.NewPartInventoryLevelImport();
            row.PartNumber = part.PartNumber;
            row.Storeroom = "PTS";
            row.QtyInStock = 8m;
            row.UnitCost = 10m;
            row.AdjustmentReasonID = 1;
            row.CreatedDate = counted;
            // The part is found by number and storeroom. The count sets stock to 8 at a unit cost
            // of 10, and the difference becomes a variance row.
            row.Save("PartInventoryLevelImportRuleSet");

            // The 3 counted over come in; the variance is dated as the import says.
            Assert.Equal(8m, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));
            var variance = PartVarianceList.GetPartVarianceList(part.PartID).Single();
            Assert.Equal(3m, variance.Variance);
            Assert.Equal(counted, variance.CreatedDate);
        }
    }
}
