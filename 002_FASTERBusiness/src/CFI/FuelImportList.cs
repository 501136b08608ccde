/*
 * Runs one automated fuel-transaction import for an integration. It reads the integration's
 * settings and collects files whose names start with a configured prefix from a network folder, an
 * SFTP server or an FTP server. Each file goes into a per-vendor, per-integration processing
 * folder, where its lines are counted and it is passed to ImportTransaction. After each import the
 * counts go to an async-import record and an execution-history row, the file moves to a processed
 * or reject folder with a timestamp, and integration log rows record every outcome.
 * ImportFuelAutomatic must load the field-mapping list before any setting is read, because
 * GetFieldValueFromUserInterface resolves key names from it. The network branch runs the import
 * inline, while the SFTP and FTP branches go through FuelImportTransaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Business.Fuel;
using FASTER.Business.Integration;
using FASTER.Business.Helper;

namespace FASTER.Business.CFI
{
    /// <summary>
    ///     FuelImportList.
    /// </summary>
    [Serializable]
    public class FuelImportList : BusinessListBase<FuelImportList, FuelImport>
    {
        #region Members

        /// <summary>
        /// Separator for the local folder paths built from the processed-file root, vendor ID and
        /// integration ID, such as the processing, processed and reject queues.
        /// </summary>
        private const string _backSlash = @"\";
        /// <summary>
        /// Separator for remote FTP URLs and SFTP paths, which use forward slashes whatever the
        /// local platform uses.
        /// </summary>
        private const string _forwardSlash = @"/";
        /// <summary>
        /// Key-name to configuration-key map for the current integration. ImportFuelAutomatic fills
        /// it first, and every settings lookup through GetFieldValueFromUserInterface reads it.
        /// While it is null, each lookup returns 0.
        /// </summary>
        private ApplicationSettingsFieldMappingInfoList applicationSettingsFieldMappingInfoList;
        /// <summary>
        /// Holds the async-import record last loaded by SaveImportResult. Each call overwrites it,
        /// so it only reflects the most recent file.
        /// </summary>
        private AsyncFuelImport asyncFuelImport;

        #endregion Members

        #region Constructor

        /// <summary>
        /// </summary>
        private FuelImportList()
        {
            /* require use of DataPortal method */
        }

        #endregion Constructor

        #region Factory Methods

        /// <summary>
        ///     New Fuel Import list.
        /// </summary>
        public static FuelImportList NewFuelImportList()
        {
            // The constructor is private, so the CSLA data portal is the only way callers get an
            // instance.
            return DataPortal.Create<FuelImportList>();
        }

        #endregion Factory Methods

        #region Public Methods

        /// <summary>
        ///     Import Fuel automatic.
        /// </summary>
        public string ImportFuelAutomatic(int integrationID)
        {
            // Must run before the settings loop below, because each GetFieldValueFromUserInterface
            // call there resolves a key name through this list.
            applicationSettingsFieldMappingInfoList = ApplicationSettingsFieldMappingInfoList.GetInfoList(
                integrationID);

            // The stored values for this integration, each tagged with a ConfigurationKeyID. The
            // loop below matches them against the IDs resolved from key names.
            ApplicationSettingsFieldMappingValuesInfoList applicationSettingsFieldMappingValuesInfoList =
                ApplicationSettingsFieldMappingValuesInfoList.GetInfoList(integrationID);
            // A value of 0 means no fuel-site lookup is made, and fuelSite stays an empty string.
            var vendorInterval = 0;
            var fileValueList = new List<string>();
            // Starts empty and receives the processed-file root from the settings loop. It is the
            // base of the processing, processed and reject folder paths, so an unset root leaves
            // those paths relative to the working directory.
            var failedFilePath = new StringBuilder();
            // Shared by every branch and reassigned per file. The branch handlers close it if an
            // exception escapes mid-file.
            StreamReader streamReader = null;
            var rejectedTransactions = 0;
            var successfulTransactions = 0;
            var transactionsWithErrors = 0;
            // One instance serves every file in the run. Its Configuration is replaced before each
            // import.
            var importTransaction = new ImportTransaction();
            Guid newGuid;
            var totalRecords = 0;
            var numberOfRecords = 0;
            var fuelSite = string.Empty;
            // Stays null unless the CFIDays setting is present. A null prefix makes the network
            // listing's StartsWith throw ArgumentNullException, and in the SFTP and FTP branches
            // ToString on it throws. Each branch's handler catches that and ends the run as a
            // connection failure.
            string fileNamePrefix = null;
            var vendorId = 0;
            var ftpPortNumber = string.Empty;
            var userName = string.Empty;
            var serverPassword = string.Empty;
            var ftpPath = string.Empty;
            var localServerPath = string.Empty;
            var processedFilePath = string.Empty;
            var cfiFileLocation = string.Empty;
            var sftpHostName = string.Empty;
            var sftpUserName = string.Empty;
            var sftpPassword = string.Empty;
            var sftpPath = string.Empty;
            var _SSHHostKeyFingerprint = string.Empty;
            var serverPort = string.Empty;
            // The method's return value. It holds the outcome message of the last file that
            // finished, or stays empty if none did.
            var txtMessage = string.Empty;
            // One execution history item is handed through the whole run. Once saved, each later
            // file or failure is saved as a row of its own.
            var integrationExecutionHistItem = IntegrationExecutionHist.NewIntegrationExecutionHist(null);
            integrationExecutionHistItem.IntegrationID = integrationID;
            // Stays 0 unless the file-event setting is found. The three branches below each run
            // only when this equals their own location, and none runs otherwise.
            CFI_FileLocation serverPath = 0;

            // Only FileNotFoundException and IOException are caught at this level. Any other
            // exception not handled inside a branch, such as a FormatException from
            // Convert.ToInt32 on a non-numeric setting, propagates to the caller.
            try
            {
                // An integration with no stored values skips the loop, and every setting keeps the
                // default declared above.
                if (applicationSettingsFieldMappingValuesInfoList.Count > 0)
                {
                    foreach (ApplicationSettingsFieldMappingValuesInfo applicationSettingsFieldMappingValuesInfoListItem in
                        applicationSettingsFieldMappingValuesInfoList)
                    {
                        // Each value item is compared against every known key. A later item with
                        // the same key overwrites the earlier value. A key name missing from the
                        // mapping resolves to 0, which would then match any value item whose
                        // ConfigurationKeyID is 0.
                        var keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(CFI_ApplicationSettings.CFIFileEvent.ToString()))
                        {
                            // The stored number is cast straight to CFI_FileLocation. A null value
                            // converts to 0, and non-numeric text throws.
                            serverPath = (CFI_FileLocation)Convert.ToInt32(applicationSettingsFieldMappingValuesInfoListItem.Value);
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        // The empty-value check only guards this key. The CFIFileEvent and
                        // VendorID conversions above and below still run on whatever value is
                        // stored.
                        if (keyName == GetFieldValueFromUserInterface(CFI_ApplicationSettings.VendorInterval.ToString()) &&
                            !String.IsNullOrEmpty(applicationSettingsFieldMappingValuesInfoListItem.Value))
                        {
                            vendorInterval = Convert.ToInt32(applicationSettingsFieldMappingValuesInfoListItem.Value);
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName == GetFieldValueFromUserInterface(CFI_ApplicationSettings.CFIDays.ToString()))
                        {
                            // The CFIDays value is used as the file-name prefix that selects which
                            // files to import in every branch.
                            fileNamePrefix = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName == GetFieldValueFromUserInterface(CFI_ApplicationSettings.VendorID.ToString()))
                        {
                            // Convert.ToInt32 turns a null value into 0, which triggers the vendor
                            // notice logged further down.
                            vendorId = Convert.ToInt32(applicationSettingsFieldMappingValuesInfoListItem.Value);
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName == GetFieldValueFromUserInterface(CFI_ApplicationSettings.NetworkLocation.ToString()))
                        {
                            ftpPath = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName == GetFieldValueFromUserInterface(CFI_ApplicationSettings.NetworkUser.ToString()))
                        {
                            userName = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(CFI_ApplicationSettings.NetworkPassword.ToString()))
                        {
                            // The stored network password passes through Function.UnEncodePassword
                            // before it is used as an FTP credential.
                            serverPassword =
                                Function.UnEncodePassword(applicationSettingsFieldMappingValuesInfoListItem.Value.ToString());
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(CFI_ApplicationSettings.NetworkPortNumber.ToString()))
                        {
                            ftpPortNumber = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName == GetFieldValueFromUserInterface(CFI_ApplicationSettings.NetworkPath.ToString()))
                        {
                            localServerPath = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(CFI_ApplicationSettings.SFTPSevrverName.ToString()))
                        {
                            sftpHostName = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(CFI_ApplicationSettings.SFTPUserName.ToString()))
                        {
                            sftpUserName = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(CFI_ApplicationSettings.SFTPPassword.ToString()))
                        {
                            sftpPassword =
                                Function.UnEncodePassword(applicationSettingsFieldMappingValuesInfoListItem.Value.ToString());
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(
                                CFI_ApplicationSettings.SFTPFingerPrintKey.ToString()))
                        {
                            // The fingerprint decides how DeleteFileFromSFTP connects: WinSCP with
                            // host-key checking when it is set, or SSH.NET when it is blank.
                            _SSHHostKeyFingerprint = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }
                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(
                                CFI_ApplicationSettings.SFTPPortNumber.ToString()))
                        {
                            serverPort = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName ==
                            GetFieldValueFromUserInterface(CFI_ApplicationSettings.SFTPServerPath.ToString()))
                        {
                            sftpPath = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName == GetFieldValueFromUserInterface(CFI_ApplicationSettings.CFI_Processing_File_Path.ToString()))
                        {
                            // The folder that the network branch lists. A separator is appended to
                            // it before file names are joined on.
                            cfiFileLocation = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                        }

                        keyName = applicationSettingsFieldMappingValuesInfoListItem.ConfigurationKeyID;
                        if (keyName == GetFieldValueFromUserInterface(CFI_ApplicationSettings.Processed_File_Path.ToString()))
                        {
                            processedFilePath = applicationSettingsFieldMappingValuesInfoListItem.Value.ToString();
                            // Appended, not assigned. If two value items carried this key, both
                            // paths would be concatenated into one root.
                            failedFilePath.Append(processedFilePath);
                        }
                    }
                }

                // The VendorInterval value is used as the key for the vendor fuel-site lookup.
                if (vendorInterval != 0)
                {
                    FASTER.BusinessInfo.Vendor.VendorFuelSiteInfo vendorFuelSiteInfo = BusinessInfo.Vendor.VendorFuelSiteInfo.GetInfo(vendorInterval);

                    if (!Equals(vendorFuelSiteInfo, null))
                    {
                        // This fuel site is passed to every import in the run.
                        fuelSite = vendorFuelSiteInfo.FuelSite;
                    }
                    else
                    {
                        // When the lookup finds nothing, the error is logged but the run goes on.
                        // fuelSite stays an empty string, which passes the later "fuelSite !=
                        // null" checks, so files are still imported with an empty site.
                        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Nothing,
                            StringResources.FuelSiteNotFound, string.Empty);
                        Logger.Info(StringResources.FuelSiteNotFound);
                    }
                }


                // A vendor ID of 0 is only logged. The run continues, and paths and configuration
                // lookups use vendor 0.
                if (vendorId == 0)
                {
                    WriteIntegrationLog(integrationID, IntegrationLogLevel.Info, IntegrationLogMessageType.Nothing,
                        StringResources.VendorIsObsolete, string.Empty);
                }

                // Shape is root + processing-queue folder + vendor + "\" + integration + "\". For
                // example, vendor 7 and integration 12 give root, then the queue folder, then
                // "7\12\". The trailing separator lets file names be appended directly.
                var processingFolderPath = $"{failedFilePath}{StringResources.ProcessingQueueDirectory}" +
                                           vendorId + _backSlash + integrationID + _backSlash;

                // Directory.CreateDirectory also creates missing parent folders. A failure here
                // ends the run before any file is touched.
                if (!Directory.Exists(processingFolderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(processingFolderPath);
                    }
                    catch (Exception exp)
                    {
                        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Nothing,
                            SetExceptionDetail(exp), string.Empty);

                        // Records a Failed history row before returning, so the failed run is
                        // visible in execution history.
                        FailedImportList(integrationExecutionHistItem);

                        // The message returned names the configured location. Any value other than
                        // SFTP or SharedFolder falls to the network-path message.
                        if (serverPath == CFI_FileLocation.SFTP)
                        {
                            { return StringResources.Err_Move_SFTP_Processed_File_Failed; }
                        }
                        else
                        {
                            if (serverPath == CFI_FileLocation.SharedFolder)
                            {
                                { return StringResources.Err_Move_Processed_File_Failed; }
                            }
                            else
                            {
                                { return StringResources.Err_Move_NetworkPath_Processed_File_Failed; }
                            }
                        }
                    }
                }

                // Network branch: files are read from a local or UNC folder and imported inline.
                // The SFTP and FTP branches use FuelImportTransaction instead.
                if ((int)serverPath == (int)CFI_FileLocation.NetworkPath)
                {
                    // The configured network folder gets a trailing separator so file names can be
                    // joined onto it.
                    var localPath = new StringBuilder(cfiFileLocation);
                    localPath.Append(Path.DirectorySeparatorChar);

                    #region network processes

                    try
                    {
                        // The query is lazy. Any() and the foreach each enumerate it, so the
                        // folder is listed twice. Files removed in between can make the loop see
                        // fewer files than Any() did.
                        var networkDirectoryFiles = Directory.GetFiles(localPath.ToString()).Select(x => new FileInfo(x))
                            .Where(file => file.Name.StartsWith(fileNamePrefix));

                        if (networkDirectoryFiles.Any())
                        {
                            foreach (FileInfo fileInfoItem in networkDirectoryFiles)
                            {
                                var fileName = fileInfoItem.Name;
                                newGuid = Guid.NewGuid();

                                // The copy overwrites any file of the same name left in the
                                // processing folder. The import then reads the copy, and the
                                // original is deleted only after processing.
                                fileInfoItem.CopyTo(processingFolderPath + fileInfoItem.Name,
                                    true);

                                // File.OpenText either returns a reader or throws, so the null
                                // checks that follow always pass and the count is redone for every
                                // file.
                                streamReader = File.OpenText(processingFolderPath + fileName);

                                if (streamReader != null)
                                {
                                    numberOfRecords = 0;

                                    // Counts every line, blank or header lines included. For
                                    // example, a file with a header and 40 data lines gives 41,
                                    // and that total is reported to the import and the logs.
                                    while (streamReader.Peek() != -1)
                                    {
                                        streamReader.ReadLine();
                                        numberOfRecords++;
                                    }

                                    // totalRecords is shared across files, and a 0 here routes the
                                    // file to the empty-file log entry below.
                                    totalRecords = numberOfRecords;

                                    streamReader.Close();
                                }

                                // Only an empty file fails this check, because fuelSite is never
                                // null at this point. An empty file is logged and then deleted
                                // from the source folder without being imported.
                                if (streamReader != null && totalRecords != 0 && fuelSite != null)
                                {
                                    // The file is reopened because the counting pass consumed and
                                    // closed the earlier reader. This reader is the one Import
                                    // reads from.
                                    streamReader = File.OpenText(processingFolderPath + fileName);

                                    #region Import Process

                                    try
                                    {
                                        // Configuration is looked up per file by vendor ID only.
                                        importTransaction.Configuration =
                                            BusinessInfo.Fuel.FuelImportConfigurationInfo.GetInfo(null, vendorId);
                                    }
                                    catch (Exception exp)
                                    {
                                        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                                        streamReader.Close();
                                        // A configuration failure ends the whole run with the
                                        // obsolete-vendor message. No Failed history row is
                                        // written on this path, and the source file and its
                                        // processing copy stay in place.
                                        return StringResources.FuelVendorObsoleteMessageForScheduler;
                                    }

                                    if (importTransaction.Configuration != null && streamReader != null)
                                    {
                                        // The counters are reset per file, so the saved results
                                        // and logs describe only the current file.
                                        rejectedTransactions = 0;
                                        successfulTransactions = 0;
                                        transactionsWithErrors = 0;
                                        // Waits 3 to 11 seconds, a random amount from
                                        // SetConcurrentExecution. It waits again before starting
                                        // the task, so each file adds two such pauses.
                                        Thread.Sleep(SetConcurrentExecution() * 1000);
                                        AsyncImportTransaction asyncImportTransaction = new AsyncImportTransaction();

                                        // When an import is already running, the task is not
                                        // started. The file is still imported inline below after
                                        // the log entry.
                                        if (!(asyncImportTransaction.IsImportProcessRunning))
                                        {
                                            asyncImportTransaction.FileName = fileName;
                                            // A trailing "*" is added to the name.
                                            // SaveImportResult trims a trailing character from the
                                            // name of the record it loads when that name contains
                                            // "*".
                                            asyncImportTransaction.FileName = asyncImportTransaction.FileName + "*";
                                            if (vendorId != 0)
                                            {
                                                asyncImportTransaction.Args.VendorID = vendorId;
                                            }
                                            asyncImportTransaction.Args.TotalRecord = totalRecords;
                                            asyncImportTransaction.Args.IsManualImport = false;
                                            BusinessInfo.Fuel.AsyncFuelImportInfo importStatus = null;
                                            try
                                            {
                                                // If the status query throws, importStatus stays
                                                // null and the task is started anyway.
                                                importStatus = BusinessInfo.Fuel.AsyncFuelImportInfo
                                                    .GetImportPorcessComplete(Function.GetCurrentUserID());
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                    IntegrationLogMessageType.Nothing,
                                                    SetExceptionDetail(ex), string.Empty);
                                            }
                                            Thread.Sleep(SetConcurrentExecution() * 1000);
                                            // The task starts when there is no status record or
                                            // the last one is complete. Otherwise the run ends
                                            // here with the failed-status message.
                                            if (importStatus == null || importStatus.IsComplete)
                                            {
                                                asyncImportTransaction.RunTask();
                                            }
                                            else
                                            {

                                                // Returning here leaves this and later files
                                                // unprocessed.
                                                streamReader.Close();
                                                return StringResources.FuelImportFailedStatus;
                                            }
                                        }
                                        else
                                        {
                                            // This log entry uses the file-not-found text although
                                            // it marks the already-running case, and execution
                                            // still falls through to Import.
                                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Info,
                                            IntegrationLogMessageType.Nothing,
                                            StringResources.FileNotFound, string.Empty);
                                            Logger.Error(StringResources.FileNotFound);
                                        }

                                        // Fills the three counters by reference. The file's
                                        // extension is passed on as well.
                                        importTransaction.Import(ref rejectedTransactions,
                                            ref successfulTransactions, ref transactionsWithErrors, streamReader,
                                            newGuid, totalRecords,
                                            fuelSite, Path.GetExtension(fileName));

                                        streamReader.Close();
                                        // The counts for this file's GUID go to the async-import
                                        // record before history is written.
                                        SaveImportResult(newGuid, rejectedTransactions, successfulTransactions,
                                            transactionsWithErrors, totalRecords);

                                        // History rows are written only for positive integration
                                        // IDs, while logs are written for any ID.
                                        if (integrationID > 0)
                                        {
                                            SaveIntegrationExecution(integrationID, rejectedTransactions,
                                                successfulTransactions, transactionsWithErrors,
                                                integrationExecutionHistItem);
                                        }

                                        // Any successful or error-bearing transaction sends the
                                        // file to the processed folder. For example, 8 successes,
                                        // 0 errors and 2 rejects count as success here, yet
                                        // SaveIntegrationExecution records CompletedWithErrors
                                        // because rejects are nonzero.
                                        if (transactionsWithErrors > 0 || successfulTransactions > 0)
                                        {
                                            if (
                                                !Directory.Exists(failedFilePath +
                                                                  StringResources.ProcessedDirectory +
                                                                  vendorId +
                                                                  _backSlash + integrationID + _backSlash))
                                            {
                                                Directory.CreateDirectory(
                                                    failedFilePath + StringResources.ProcessedDirectory + vendorId +
                                                    _backSlash +
                                                    integrationID + _backSlash);
                                            }

                                            // The name gets a timestamp inserted before the
                                            // extension. The hh pattern is a 12-hour clock.
                                            // File.Move throws if the target exists, and the
                                            // branch handler then ends the run.
                                            File.Move(processingFolderPath + fileName,
                                                failedFilePath + StringResources.ProcessedDirectory +
                                                vendorId + _backSlash +
                                                integrationID + _backSlash +
                                                Path.GetFileNameWithoutExtension(fileName) +
                                                string.Format("{0:yyyy-MM-dd_hh-mm-ss}", DateTime.Now) +
                                                Path.GetExtension(fileName));


                                            // The success message depends only on successes and
                                            // errors, not on rejects.
                                            if (successfulTransactions > 0 && transactionsWithErrors <= 0)
                                            {

                                                txtMessage = StringResources.CFIProcessCompletedSuccessfully;

                                                ErrorMessageLog(integrationID, rejectedTransactions, successfulTransactions,
                                                    transactionsWithErrors,
                                                    totalRecords, fileName, StringResources.CFIProcessCompletedSuccessfully);
                                            }

                                            else
                                            {
                                                txtMessage = StringResources.CFIProcessCompletedWithErrors;

                                                ErrorMessageLog(integrationID, rejectedTransactions, successfulTransactions,
                                                    transactionsWithErrors,
                                                    totalRecords, fileName, StringResources.CFIProcessCompletedWithErrors);
                                            }
                                        }

                                        // Only a file where every counted transaction was rejected
                                        // goes to the reject queue. With all three counters at 0,
                                        // neither move runs, the file stays in the processing
                                        // folder, and txtMessage is unchanged.
                                        if (rejectedTransactions > 0 && successfulTransactions <= 0 &&
                                            transactionsWithErrors <= 0)
                                        {
                                            if (!Directory.Exists(failedFilePath + StringResources.RejectQueueDirectory +
                                                                  vendorId +
                                                                  _backSlash + integrationID + _backSlash))
                                            {
                                                Directory.CreateDirectory(
                                                    failedFilePath + StringResources.RejectQueueDirectory + vendorId +
                                                    _backSlash + integrationID + _backSlash);
                                            }

                                            File.Move(processingFolderPath + fileName,
                                                failedFilePath + StringResources.RejectQueueDirectory +
                                                vendorId + _backSlash +
                                                integrationID + _backSlash +
                                                Path.GetFileNameWithoutExtension(fileName) +
                                                string.Format("{0:yyyy-MM-dd_hh-mm-ss}", DateTime.Now) +
                                                Path.GetExtension(fileName));


                                            ErrorMessageLog(integrationID, rejectedTransactions, successfulTransactions,
                                                    transactionsWithErrors,
                                                    totalRecords, fileName, StringResources.CFIProcessCompletedWithRejectedRecords);
                                            txtMessage = StringResources.CFIProcessCompletedWithRejectedRecords;
                                        }
                                        
                                    }

                                    #endregion Import Process
                                }
                                else
                                {
                                    WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                            IntegrationLogMessageType.DontSaveFile,
                                            StringResources.FileIsEmptyAtNetworkLocation, fileName);
                                }

                                try
                                {
                                    // The source file is deleted after processing, imported or
                                    // empty. A failed delete is logged and the loop moves on, so
                                    // the file would be picked up again on a later run.
                                    DeleteExistingFile(localPath.ToString() + fileName);
                                }
                                catch (Exception exp)
                                {
                                    WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                                }
                            }
                        }
                        else
                        {
                            // Listing no matching files is logged but is not a failure. The method
                            // then returns whatever txtMessage holds, which is empty on this path.
                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                            IntegrationLogMessageType.DontSaveFile,
                                            StringResources.Err_Network_File_NotAvailable, string.Empty);
                        }
                    }
                    catch (Exception exp)
                    {
                        // Any exception in the network branch, from a listing, a copy, a move or
                        // an import, ends the run, closes the shared reader and records a Failed
                        // history row.
                        streamReader?.Close();
                        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                        FailedImportList(integrationExecutionHistItem);
                        return StringResources.Err_Network_Connection_Failed;
                    }

                    #endregion network processes
                }

                // SFTP branch: the file list comes from FTPOperationHelper, and each file is
                // imported through FuelImportTransaction and then deleted remotely with
                // DeleteFileFromSFTP.
                if (serverPath == CFI_FileLocation.SFTP)
                {
                    var remoteDirectory = string.Empty;
                    using (var webClient = new WebClient())
                    {
                        try
                        {
                            // The WebClient is only used when the helper reports a non-SFTP
                            // connection. It then downloads with the SFTP user name and password.
                            webClient.Credentials = new NetworkCredential(sftpUserName, sftpPassword);

                            var processfolderpath = processingFolderPath;

                            // The helper receives the processing folder, the location name and the
                            // SFTP settings. The empty remote directory passed to GetFileList
                            // below is joined with these settings by the helper.
                            FTPOperationHelper ftpObj =
                                new FTPOperationHelper(sftpHostName, sftpUserName, sftpPassword, _SSHHostKeyFingerprint, serverPort, sftpPath,
                                    serverPath.ToString(), processfolderpath);

                            // The third argument and the prefix are passed through as they are. A
                            // null prefix throws here and is caught by the branch handler.
                            var sftpFileList = ftpObj.GetFileList(remoteDirectory, fileNamePrefix.ToString(), true);

                            if (sftpFileList != null && sftpFileList.Any())
                            {
                                foreach (var sftpFileItem in sftpFileList)
                                {
                                    try
                                    {
                                        try
                                        {
                                            // Every local file path is collected in fileValueList
                                            // for the run.
                                            fileValueList.Add(processfolderpath + sftpFileItem);

                                            // For a non-SFTP connection the file is fetched here
                                            // into the processing folder. Otherwise the
                                            // processing-folder copy is opened directly below, and
                                            // File.OpenText throws if it is not there.
                                            if (!ftpObj._isSftp)
                                            {
                                                // An existing local copy is overwritten, so the
                                                // line count below opens the new download.
                                                if (File.Exists(processfolderpath + sftpFileItem))
                                                    webClient.DownloadFile(sftpHostName + sftpPath + _forwardSlash + sftpFileItem,
                                                    processfolderpath + sftpFileItem);
                                                else
                                                    webClient.DownloadFile(sftpHostName + sftpPath + _forwardSlash + sftpFileItem,
                                                    processfolderpath + sftpFileItem);

                                                FtpWebRequest request;
                                                request = (FtpWebRequest)WebRequest.Create(ftpPath + localServerPath + _forwardSlash + sftpFileItem);
                                                request.Method = WebRequestMethods.Ftp.DeleteFile;
                                                request.Credentials = new NetworkCredential(sftpUserName, sftpPassword);
                                            }

                                            // Counts the lines of the local copy. The closed
                                            // reader left behind is what FuelImportTransaction
                                            // later checks for null before reopening the file.
                                            streamReader = File.OpenText(processfolderpath + sftpFileItem);

                                            if (streamReader != null)
                                            {
                                                numberOfRecords = 0;

                                                while (streamReader.Peek() != -1)
                                                {
                                                    streamReader.ReadLine();
                                                    numberOfRecords++;
                                                }

                                                totalRecords = numberOfRecords;

                                                streamReader.Close();
                                            }
                                        }
                                        catch (Exception exp)
                                        {
                                            // A failed download or count ends the whole run and
                                            // marks history Failed, even if earlier files were
                                            // already imported.
                                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                                            FailedImportList(integrationExecutionHistItem);
                                            return StringResources.Err_SFTP_Connection_Failed;
                                        }

                                        #region FTP process

                                        // Empty files are logged rather than imported, but they
                                        // are still removed from the server below.
                                        if (totalRecords > 0)
                                        {
                                            newGuid = Guid.NewGuid();
                                            try
                                            {
                                                // The reader, counters and message are passed by
                                                // reference, so the per-file message from
                                                // FuelImportTransaction becomes the run's return
                                                // value.
                                                FuelImportTransaction(integrationID,
                                                failedFilePath, ref streamReader,
                                                ref rejectedTransactions, ref successfulTransactions, ref transactionsWithErrors,
                                                importTransaction, newGuid, totalRecords, fuelSite, vendorId,
                                                ref txtMessage, integrationExecutionHistItem, processingFolderPath, sftpFileItem);
                                            }
                                            catch (Exception exp)
                                            {
                                                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                                IntegrationLogMessageType.Nothing
                                                                , SetExceptionDetail(exp), sftpFileItem);
                                                Logger.Error(SetExceptionDetail(exp));
                                                streamReader?.Close();

                                                // The exception text tells a missing fuel-import
                                                // configuration apart from other failures, because
                                                // FuelImportTransaction lets the configuration
                                                // lookup's exception propagate.
                                                if (exp.Message.Contains(ExceptionResources.FuelImportConfigurationInfoGet))
                                                {
                                                    return StringResources.FuelVendorObsoleteMessageForScheduler;
                                                }
                                                else
                                                {
                                                    // Any other import failure ends the run with the
                                                    // last completed file's message, or an empty one,
                                                    // and no Failed history row.
                                                    return txtMessage;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An empty remote file is only logged. The delete
                                            // below still removes it from the server.
                                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.DontSaveFile,
                                                            StringResources.FileIsEmptyAtSFTP, sftpFileItem);
                                        }

                                        #endregion FTP process

                                        try
                                        {
                                            // The remote file is removed whatever the import
                                            // outcome. A failed delete is logged under the file's
                                            // name and the loop continues.
                                            DeleteFileFromSFTP(sftpHostName, sftpUserName, sftpPassword, _SSHHostKeyFingerprint, serverPort, sftpPath, sftpFileItem);
                                        }
                                        catch (Exception exp)
                                        {
                                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), sftpFileItem);
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        // Failures not handled above, such as a failed delete log
                                        // write, are logged per file, and the loop goes on to the
                                        // next file.
                                        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), sftpFileItem);
                                        Logger.Error(SetExceptionDetail(exp));
                                    }
                                }
                            }
                            else
                            {
                                // An empty or null listing is logged but is not a failure.
                                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.DontSaveFile,
                                                            StringResources.Err_SFTP_File_NotAvailable, string.Empty);
                            }
                        }
                        catch (Exception exp)
                        {
                            // Failures outside the per-file loop, such as building the helper or
                            // listing files, end the run with a Failed history row.
                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                            Logger.Error(SetExceptionDetail(exp));
                            FailedImportList(integrationExecutionHistItem);
                            return StringResources.S_FTP_Connection_Failed;
                        }
                        finally
                        {
                            webClient.Dispose();
                        }
                    }
                }


                if (serverPath == CFI_FileLocation.SharedFolder)
                {
                    var pathDirectorySeparatorChar = string.Empty;

                    using (var sharedFolderWebClient = new WebClient())
                    {
                        try
                        {
                            sharedFolderWebClient.Credentials = new NetworkCredential(userName, serverPassword);
                            var processfolderpath = processingFolderPath;

                            // The helper receives the host as configured, before it is rewritten
                            // into a URL on the next line. Only the WebClient download below uses
                            // the rewritten form.
                            FTPOperationHelper ftpObj = new FTPOperationHelper(ftpPath, userName, serverPassword, string.Empty, ftpPortNumber, localServerPath,
                                    serverPath.ToString(), processfolderpath);

                            // The download below goes to the configured port, as the helper's list and delete do.
                            ftpPath = @"ftp://" + ftpPath + ":" + ftpPortNumber;

                            // The empty string is passed as the directory argument. Any listing
                            // error is caught by the branch handler and ends the run.
                            var fileList = ftpObj.GetFileList(pathDirectorySeparatorChar,
                                fileNamePrefix.ToString(), true);

                            if (fileList != null && fileList.Any())
                            {
                                foreach (var fileItems in fileList)
                                {
                                    try
                                    {
                                        try
                                        {
                                            fileValueList.Add(processfolderpath + fileItems);

                                            if (!ftpObj._isSftp)
                                            {
                                                if (File.Exists(processfolderpath + fileItems))
                                                    sharedFolderWebClient.DownloadFile(ftpPath + @localServerPath + _forwardSlash + fileItems,
                                                    processfolderpath + fileItems);
                                                else
                                                    sharedFolderWebClient.DownloadFile(ftpPath + @localServerPath + _forwardSlash + fileItems,
                                                    processfolderpath + fileItems);

                                                FtpWebRequest request;
                                                request = (FtpWebRequest)WebRequest.Create(ftpPath + localServerPath + _forwardSlash + fileItems);
                                                request.Method = WebRequestMethods.Ftp.DeleteFile;
                                                request.Credentials = new NetworkCredential(userName, serverPassword);
                                            }
                                        }
                                        catch (Exception exp)
                                        {
                                            // A failed download ends the whole run with a Failed
                                            // history row.
                                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                                IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                                            FailedImportList(integrationExecutionHistItem);
                                            return StringResources.Err_Move_Processed_File_Failed;
                                        }

                                        // Counting sits outside the download's try, so a missing
                                        // or unreadable copy is handled by the per-file catch
                                        // below, and the loop moves on.
                                        streamReader = File.OpenText(processfolderpath + fileItems);

                                        if (streamReader != null)
                                        {
                                            numberOfRecords = 0;

                                            while (streamReader.Peek() != -1)
                                            {
                                                streamReader.ReadLine();
                                                numberOfRecords++;
                                            }

                                            totalRecords = numberOfRecords;

                                            streamReader.Close();
                                        }
                                        #region FTP process

                                        if (totalRecords > 0)
                                        {
                                            newGuid = Guid.NewGuid();
                                            try
                                            {
                                                // The same per-file import as the SFTP branch. It
                                                // reopens the file from the processing folder and
                                                // moves it to the processed or reject folder.
                                                FuelImportTransaction(integrationID,
                                                failedFilePath, ref streamReader,
                                                ref rejectedTransactions, ref successfulTransactions, ref transactionsWithErrors,
                                                importTransaction, newGuid, totalRecords, fuelSite, vendorId,
                                                ref txtMessage, integrationExecutionHistItem, processingFolderPath, fileItems);
                                            }
                                            catch (Exception exp)
                                            {
                                                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), fileItems);
                                                Logger.Error(SetExceptionDetail(exp));
                                                streamReader?.Close();
                                                if (exp.Message.Contains(ExceptionResources.FuelImportConfigurationInfoGet))
                                                {
                                                    return StringResources.FuelVendorObsoleteMessageForScheduler;
                                                }
                                                else
                                                {
                                                    return txtMessage;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                                IntegrationLogMessageType.DontSaveFile,
                                                                StringResources.FileIsEmptyAtFTP, fileItems);
                                        }

                                        #endregion FTP process

                                        try
                                        {
                                            // A false result from the helper ends the run, and the
                                            // files after this one are left for a later run.
                                            if (!ftpObj.DeleteFile(fileItems))
                                            {
                                                return StringResources.FTPFileDeleteFailed;
                                            }
                                        }
                                        catch (Exception exp)
                                        {
                                            // A delete exception whose text contains the
                                            // FTPDeleteFileOriginal resource is logged with the
                                            // custom resource text. Any other is logged with full
                                            // detail. Both cases end the run.
                                            if (exp.Message.Contains(StringResources.FTPDeleteFileOriginal))
                                            {
                                                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.DontSaveFile, StringResources.FTPDeleteFileCustom, string.Empty);
                                            }
                                            else
                                            {
                                                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                        IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                                            }
                                            return StringResources.FTPFileDeleteFailed;
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        // Per-file failures, such as counting a missing local
                                        // copy, are logged without the file name, and the loop
                                        // continues.
                                        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                                        Logger.Error(SetExceptionDetail(exp));
                                    }
                                }
                            }
                            else
                            {
                                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.DontSaveFile,
                                                            StringResources.Err_FTP_File_NotAvailable, string.Empty);
                            }
                        }
                        catch (Exception exp)
                        {
                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing, SetExceptionDetail(exp), string.Empty);
                            FailedImportList(integrationExecutionHistItem);
                            return StringResources.Err_FTP_Connection_Failed;
                        }
                        finally
                        {
                            sharedFolderWebClient.Dispose();
                        }
                    }
                }
            }
            catch (FileNotFoundException exp)
            {
                // FileNotFoundException derives from IOException, so this handler must stay ahead
                // of the IOException one to be reached. It logs the FTP not-available text
                // whichever branch was running.
                Logger.Error(exp.Message);
                WriteIntegrationLog(integrationID, IntegrationLogLevel.Info,
                                                            IntegrationLogMessageType.Nothing,
                                                            StringResources.Err_FTP_File_NotAvailable, exp.Message);
                FailedImportList(integrationExecutionHistItem);
            }
            catch (IOException exp)
            {
                // Both handlers record a Failed history row but fall through to return txtMessage,
                // not a failure message.
                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing,
                                                            SetExceptionDetail(exp), string.Empty);
                Logger.Error(exp.Message);
                FailedImportList(integrationExecutionHistItem);
            }
            // The result is the message of the last file that finished, or empty when nothing was
            // imported, no files matched or no branch ran.
            return txtMessage;
        }

        /// <summary>
        ///     Error Message log entries.
        /// </summary>
        private static void ErrorMessageLog(int integrationID, int rejectedTransactions, int successfulTransactions, int transactionsWithErrors, int totalRecords, string fileName, string errorMessage)
        {
            // Writes one Info log row with the per-file count summary. The file name goes into the
            // log's transaction data.
            var saveToLog = GetErrorLogMessage(rejectedTransactions, successfulTransactions, transactionsWithErrors, totalRecords, fileName, errorMessage);

            WriteIntegrationLog(integrationID, IntegrationLogLevel.Info,
                                                                IntegrationLogMessageType.DontSaveFile,
                                                                saveToLog.ToString(), fileName);
        }

        /// <summary>
        /// Gets Error Log Message
        /// </summary>
        /// <returns>StringBuilder</returns>
        private static StringBuilder GetErrorLogMessage(int rejectedTransactions, int successfulTransactions, int transactionsWithErrors, int totalRecords, string fileName, string errorMessage)
        {
            var errorLogMessage = new StringBuilder();
            // Each part is written with AppendLine and then followed by "<br />". The order is
            // total, successful, with-errors and rejected counts, then the file name, then the
            // outcome message. The text therefore both breaks lines and renders as HTML.
            errorLogMessage.AppendLine(string.Format
                (StringResources.FileRecordsLogText,
                    totalRecords));

            errorLogMessage.Append("<br />");

            errorLogMessage.AppendLine(string.Format
            (StringResources.SuccessfulPostedCount,
                    successfulTransactions));

            errorLogMessage.Append("<br />");

            errorLogMessage.AppendLine(string.Format
            (StringResources.SuccessWithErrorsLogCount,
                transactionsWithErrors));

            errorLogMessage.Append("<br />");

            errorLogMessage.AppendLine(string.Format
            (StringResources.RejectedCount,
                rejectedTransactions));

            errorLogMessage.Append("<br />");

            // Path.GetFileName keeps only the name, so a path passed in is shortened to its last
            // part.
            errorLogMessage.AppendLine(string.Format(
                StringResources.ImportedFileNameLogText,
                Path.GetFileName(fileName)));

            errorLogMessage.Append("<br />");

            errorLogMessage.AppendLine(errorMessage);

            return errorLogMessage;
        }

        /// <summary>
        ///     Fuel Import Transaction.
        /// </summary>
        /// <param name="integrationID"></param>
        /// <param name="filePath"></param>
        /// <param name="fileStreamReader"></param>
        /// <param name="rejectedTransactions"></param>
        /// <param name="successfulTransactions"></param>
        /// <param name="transactionsWithErrors"></param>
        /// <param name="importTransaction"></param>
        /// <param name="newGuid"></param>
        /// <param name="totalRecords"></param>
        /// <param name="fuelSite"></param>
        /// <param name="vendorID"></param>
        /// <param name="returnMessage"></param>
        /// <param name="integrationExecutionHistItem"></param>
        /// <param name="processingFolderPath"></param>
        private void FuelImportTransaction(int integrationID, StringBuilder filePath, ref StreamReader fileStreamReader,
            ref int rejectedTransactions,
            ref int successfulTransactions, ref int transactionsWithErrors, ImportTransaction importTransaction, Guid newGuid,
            int totalRecords, string fuelSite, int vendorID, ref string returnMessage
            , IntegrationExecutionHist integrationExecutionHistItem, string processingFolderPath
            , string fileName)
        {
            // The reader must be non-null, meaning the caller's closed counting reader. An empty
            // file or a null fuel site skips the whole method.
            if (fileStreamReader != null && totalRecords != 0 && fuelSite != null)
            {
                // The ref reader is replaced with a fresh one. The caller's variable then holds
                // this reader, so its handlers can close it on failure.
                fileStreamReader = File.OpenText(processingFolderPath + fileName);

                #region Import Process

                // The configuration lookup is not caught here. Its exception reaches the caller,
                // which checks the message text to return the obsolete-vendor message.
                importTransaction.Configuration =
                    BusinessInfo.Fuel.FuelImportConfigurationInfo.GetInfo(null, vendorID);

                // A null configuration skips the import, the counters, the moves and the logs. The
                // file stays in the processing folder, and the reader is still closed below.
                if (importTransaction.Configuration != null)
                {
                    rejectedTransactions = 0;
                    successfulTransactions = 0;
                    transactionsWithErrors = 0;
                    Thread.Sleep(SetConcurrentExecution() * 1000);

                    AsyncImportTransaction asyncImportTransaction = new AsyncImportTransaction();

                    // The same task start as the network branch. When an import is already
                    // running, the file is imported anyway after the log entry.
                    if (!(asyncImportTransaction.IsImportProcessRunning))
                    {
                        asyncImportTransaction.FileName = fileName;
                        asyncImportTransaction.FileName = asyncImportTransaction.FileName + "*";
                        if (vendorID != 0)
                        {
                            asyncImportTransaction.Args.VendorID = vendorID;
                        }
                        asyncImportTransaction.Args.TotalRecord = totalRecords;
                        asyncImportTransaction.Args.IsManualImport = false;
                        BusinessInfo.Fuel.AsyncFuelImportInfo importStatus = null;
                        try
                        {
                            importStatus = BusinessInfo.Fuel.AsyncFuelImportInfo
                                .GetImportPorcessComplete(Function.GetCurrentUserID());
                        }
                        catch (Exception ex)
                        {
                            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error,
                                                            IntegrationLogMessageType.Nothing,
                                                            SetExceptionDetail(ex), string.Empty);
                        }
                        Thread.Sleep(SetConcurrentExecution() * 1000);
                        if (importStatus == null || importStatus.IsComplete)
                        {
                            asyncImportTransaction.RunTask();
                        }
                        else
                        {

                            // Unlike the network branch, a pending status does not stop the
                            // import. The message is set and then replaced by the outcome message
                            // below, unless no counter ends up positive.
                            returnMessage = StringResources.FuelImportFailedStatus;
                        }
                    }
                    else
                    {
                        WriteIntegrationLog(integrationID, IntegrationLogLevel.Info,
                        IntegrationLogMessageType.Nothing,
                        StringResources.FileNotFound, string.Empty);
                        Logger.Error(StringResources.FileNotFound);
                    }


                    // The counters come back by reference to the caller. The caller's copies are
                    // later overwritten by the next file's reset.
                    importTransaction.Import(ref rejectedTransactions, ref successfulTransactions,
                        ref transactionsWithErrors, fileStreamReader, newGuid, totalRecords, fuelSite,
                        Path.GetExtension(fileName));

                    fileStreamReader.Close();
                    SaveImportResult(newGuid, rejectedTransactions, successfulTransactions, transactionsWithErrors, totalRecords);

                    // History rows are written only for positive integration IDs.
                    if (integrationID > 0)
                    {
                        SaveIntegrationExecution(integrationID, rejectedTransactions, successfulTransactions, transactionsWithErrors, integrationExecutionHistItem);
                    }

                    // The same routing as the network branch: any success or error sends the file
                    // to the processed folder.
                    if (transactionsWithErrors > 0 ||
                                        successfulTransactions > 0)
                    {
                        if (
                        !Directory.Exists(filePath +
                        StringResources.ProcessedDirectory +
                        vendorID +
                        _backSlash + integrationID + _backSlash))
                        {
                            Directory.CreateDirectory(
                            filePath + StringResources.ProcessedDirectory + vendorID +
                        _backSlash + integrationID + _backSlash);
                        }

                        // filePath is a StringBuilder, and the + concatenation uses its current
                        // text. The timestamp is inserted between the base name and the extension.
                        File.Move(processingFolderPath + fileName,
                        filePath + StringResources.ProcessedDirectory +
                        vendorID + _backSlash + integrationID + _backSlash +
                        Path.GetFileNameWithoutExtension(fileName) +
                        string.Format("{0:yyyy-MM-dd_hh-mm-ss}", DateTime.Now) +
                        Path.GetExtension(fileName));

                        // For example, 5 successes, 0 errors and 3 rejects return the success
                        // message, while the history row is marked CompletedWithErrors.
                        if (successfulTransactions > 0 && transactionsWithErrors <= 0)
                        {
                            returnMessage = StringResources.CFIProcessCompletedSuccessfully;
                            ErrorMessageLog(integrationID, rejectedTransactions, successfulTransactions,
                            transactionsWithErrors,
                            totalRecords, fileName, StringResources.CFIProcessCompletedSuccessfully);
                        }
                        else
                        {
                            returnMessage = StringResources.CFIProcessCompletedWithErrors;
                            ErrorMessageLog(integrationID, rejectedTransactions, successfulTransactions,
                            transactionsWithErrors,
                            totalRecords, fileName, StringResources.CFIProcessCompletedWithErrors);
                        }
                    }

                    // Rejects only, meaning every counted transaction was rejected, sends the file
                    // to the reject queue. All-zero counts leave it in the processing folder with
                    // returnMessage unchanged.
                    if (rejectedTransactions > 0 && successfulTransactions <= 0 &&
                        transactionsWithErrors <= 0)
                    {
                        if (!Directory.Exists(
                        filePath + StringResources.RejectQueueDirectory +
                        vendorID +
                        _backSlash + integrationID + _backSlash))
                        {
                            Directory.CreateDirectory(
                            filePath + StringResources.RejectQueueDirectory + vendorID +
                        _backSlash + integrationID + _backSlash);
                        }

                        File.Move(processingFolderPath + fileName,
                        filePath + StringResources.RejectQueueDirectory +
                        vendorID + _backSlash + integrationID + _backSlash +
                        Path.GetFileNameWithoutExtension(fileName) +
                        string.Format("{0:yyyy-MM-dd_hh-mm-ss}", DateTime.Now) +
                        Path.GetExtension(fileName));


                        ErrorMessageLog(integrationID, rejectedTransactions, successfulTransactions,
                                                    transactionsWithErrors,
                                                    totalRecords, fileName, StringResources.CFIProcessCompletedWithRejectedRecords);

                        returnMessage = StringResources.CFIProcessCompletedWithRejectedRecords;
                    }
                }

                // Runs whether or not an import happened. Closing a StreamReader that is already
                // closed has no effect, so the earlier close does not make this one fail.
                fileStreamReader.Close();

                #endregion Import Process
            }
        }

        /// <summary>
        ///  Save Integration Execution.
        /// </summary>
        /// <param name="integrationID"></param>
        /// <param name="rejectedTransactions"></param>
        /// <param name="successfulTransactions"></param>
        /// <param name="transactionsWithErrors"></param>
        /// <param name="integrationExecutionHistItem"></param>
        private static void SaveIntegrationExecution(int integrationID, int rejectedTransactions,
            int successfulTransactions, int transactionsWithErrors, IntegrationExecutionHist integrationExecutionHistItem)
        {
            // Reassigning the parameter is local only. The caller keeps its original reference,
            // and each later call decides again from that reference's IsNew.
            integrationExecutionHistItem = UnsavedExecutionHist(integrationExecutionHistItem);
            integrationExecutionHistItem.IntegrationID = integrationID;
            // Completed needs at least one success and zero rejects and zero errors. Anything
            // else, including all three at zero, is CompletedWithErrors.
            if (successfulTransactions > 0 && rejectedTransactions == 0 && transactionsWithErrors == 0)
            {
                integrationExecutionHistItem.IntegrationExecutionStatusID =
                Convert.ToInt32(IntegrationExecutionStatus.Completed);
            }
            else
            {
                integrationExecutionHistItem.IntegrationExecutionStatusID =
                Convert.ToInt32(IntegrationExecutionStatus.CompletedWithErrors);
            }

            // The vendor ID is always stored as 0 on history rows written here, whatever the run's
            // vendor was.
            integrationExecutionHistItem.FuelVendorID = 0;
            integrationExecutionHistItem.Save();
        }

        /// <summary>
        /// The history item to save next: the given one, or, once it has been saved (its class only
        /// inserts), a new one for the same integration.
        /// </summary>
        private static IntegrationExecutionHist UnsavedExecutionHist(IntegrationExecutionHist integrationExecutionHistItem)
        {
            // A new item is returned as it is. Otherwise a fresh item is made, and only the
            // integration ID is copied to it.
            if (integrationExecutionHistItem.IsNew)
                return integrationExecutionHistItem;
            var nextItem = IntegrationExecutionHist.NewIntegrationExecutionHist(null);
            nextItem.IntegrationID = integrationExecutionHistItem.IntegrationID;
            return nextItem;
        }

        /// <summary>
        /// Failed import list.
        /// </summary>
        /// <param name="integrationExecutionHistItem"></param>
        public string FailedImportList(IntegrationExecutionHist integrationExecutionHistItem)
        {
            try
            {
                // Marks the history item Failed; after an earlier save of the run it is a new row.
                integrationExecutionHistItem = UnsavedExecutionHist(integrationExecutionHistItem);
                // The status is set after the item is chosen, so a fresh replacement item receives
                // the Failed status too.
                integrationExecutionHistItem.IntegrationExecutionStatusID =
                Convert.ToInt32(IntegrationExecutionStatus.Failed);

                integrationExecutionHistItem.FuelVendorID = 0;
                integrationExecutionHistItem.Save();
            }
            catch (Exception)
            {
                // A save failure is reduced to an Info log row with the with-errors text, so the
                // failure itself is not reported further.
                WriteIntegrationLog(integrationExecutionHistItem.IntegrationID, IntegrationLogLevel.Info,
                                                            IntegrationLogMessageType.Nothing,
                                                            StringResources.CFIProcessCompletedWithErrors, string.Empty);
            }

            // Returns this message whether or not the save succeeded. The calls in this class
            // ignore the return value.
            return StringResources.CFIProcessCompletedWithErrors;
        }

        /// <summary>
        ///     Save Import Result.
        /// </summary>
        private void SaveImportResult(Guid guid, int rejectedTransaction, int successfulTransactions,
            int transactionsWithErrors, int totalRecords)
        {
            try
            {
                // Loads the async-import record through AsyncFuelImport.Get with no arguments and
                // fills in this file's GUID and counts.
                asyncFuelImport = AsyncFuelImport.Get();
                asyncFuelImport.Guid = guid;
                asyncFuelImport.TotalRecord = totalRecords;
                asyncFuelImport.RejectedTransaction = rejectedTransaction;
                asyncFuelImport.SuccessfulTransaction = successfulTransactions;
                asyncFuelImport.ErrorTransaction = transactionsWithErrors;
                // Contains checks the whole name, but Substring always drops the last character.
                // This undoes the "*" marker only when the marker is the final character, as it is
                // when appended before the task starts.
                if (asyncFuelImport.FileName.Contains("*"))
                {
                    asyncFuelImport.FileName = asyncFuelImport.FileName.Substring(0, asyncFuelImport.FileName.Length - 1);
                }

                // Complete, successful and obsolete are all set to true for every saved result,
                // whatever the counts.
                asyncFuelImport.IsComplete = true;
                asyncFuelImport.IsSuccessful = true;
                asyncFuelImport.IsObsolete = true;
                asyncFuelImport.EndDateTime = Function.GetCurrentLocalDate();
                asyncFuelImport.Save();
            }
            catch (Exception)
            {
                // Any load or save failure is logged with a fixed text only. The import run goes
                // on without the saved result.
                Logger.Error("Save Import Result Error");
            }
        }

        /// <summary>
        /// Set Exception Detail
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string SetExceptionDetail(Exception ex)
        {
            // Builds "Source: ..." and then one line per exception in the inner-exception chain,
            // numbered from 0. Next come the outer exception's stack-trace lines, split on CRLF
            // and numbered from 0. For example, an exception with one inner exception yields
            // levels [0] and [1].
            var stacktrace = new StringBuilder();
            try
            {
                var exception = ex;
                var exceptionCount = 0;
                var tracecount = 0;
                var delimiters = new[] { "\r\n" };

                stacktrace.AppendFormat(@"Source: {0}", ex.Source);

                // The literal "[{0}]" is removed from each message before it is appended.
                for (; exception != null; exception = exception.InnerException)
                {
                    stacktrace.AppendLine();
                    stacktrace.AppendFormat(@"Exception level[{0}]: {1}",
                        exceptionCount++,
                        exception.Message.Replace("[{0}]", ""));
                }

                // Only the outer exception's stack trace is listed. An exception that was never
                // thrown has a null StackTrace, and Split then throws into the catch below.
                foreach (
                    var item in ex.StackTrace.Split(delimiters, StringSplitOptions.None))
                {
                    stacktrace.AppendLine();
                    stacktrace.AppendFormat(@"Stack Trace[{0}]: {1}", tracecount++,
                        item);
                }
            }
            catch (Exception exp)
            {
                // Whatever was built before the failure is kept, and the failure's message is
                // appended to it. A null ex fails at the Source read, so the result is only that
                // message.
                stacktrace.Append(exp.Message);
            }

            return stacktrace.ToString();
        }

        /// <summary>
        /// WriteIntegrationLog
        /// </summary>
        /// <param name="integrationID"></param>
        /// <param name="integrationLogLevel"></param>
        /// <param name="messageType"></param>
        /// <param name="message"></param>
        /// <param name="transactionData"></param>
        private static void WriteIntegrationLog(int integrationID, IntegrationLogLevel integrationLogLevel, IntegrationLogMessageType messageType, string message, string transactionData)
        {
            // Each call saves a new log row at once. Nothing here catches a failed save, so it
            // propagates to the caller, even from inside the callers' catch blocks.
            IntegrationLog integrationLog = IntegrationLog.NewIntegrationLog();
            integrationLog.IntegrationID = integrationID;
            integrationLog.IntegrationLogLevelID = (int)integrationLogLevel;
            integrationLog.IntegrationLogMessageTypeID = (int)messageType;
            integrationLog.TransactionData = transactionData;
            integrationLog.Message = message;
            integrationLog.Save();
        }

        /// <summary>
        /// Get Field Value From User Interface
        /// </summary>
        /// <returns>ConfigurationValue</returns>
        private int GetFieldValueFromUserInterface(string keyNameToGetValue)
        {
            // A null map makes every lookup return 0.
            if (applicationSettingsFieldMappingInfoList != null)
            {
                // Key names are compared case-insensitively via ToLower, and the first match wins.
                // An unknown name returns 0, the int default of FirstOrDefault.
                return applicationSettingsFieldMappingInfoList.Where(item => item.KeyName.ToLower().Equals(keyNameToGetValue.ToLower())).Select(x => x.ConfigurationKeyID).FirstOrDefault();
            }

            return 0;
        }

        #region SFTP

        public void DeleteFileFromSFTP(string serverHostName_IPAddress, string serverUserName,
             string serverPassword, string sSHHostKeyFingerprint, string serverPort, string sftpDirectoryLocation, string file)
        {
            // A non-blank fingerprint selects WinSCP, which checks the server's host key. A blank
            // one selects SSH.NET, which is given no host key here.
            if (!string.IsNullOrWhiteSpace(sSHHostKeyFingerprint))
            {
                // The port text is converted with Convert.ToInt32. An empty string throws
                // FormatException, which reaches the caller's delete handler.
                var sessionOptions = new WinSCP.SessionOptions
                {
                    Protocol = WinSCP.Protocol.Sftp,
                    HostName = serverHostName_IPAddress,
                    PortNumber = Convert.ToInt32(serverPort),
                    UserName = serverUserName,
                    Password = serverPassword,
                    SshHostKeyFingerprint = sSHHostKeyFingerprint
                };

                using (var session = new WinSCP.Session())
                {
                    // Connect
                    session.Open(sessionOptions);

                    var transferOptions = new WinSCP.TransferOptions();
                    transferOptions.TransferMode = WinSCP.TransferMode.Binary;

                    // Path.Combine may join with a backslash on Windows, so backslashes are
                    // swapped for forward slashes. For example, "/inbound" and "f.csv" give
                    // "/inbound/f.csv". Only the name part of the file argument is kept.
                    var destinationPath =
                        System.IO.Path.Combine(sftpDirectoryLocation, System.IO.Path.GetFileName(file))
                            .Replace(_backSlash, _forwardSlash);

                    session.RemoveFile(destinationPath);
                }
            }
            else
            {
                // The SSH.NET client is created with the user name and password only and is
                // disposed when the using block ends.
                using (var sftp = new Renci.SshNet.SftpClient(serverHostName_IPAddress, Convert.ToInt32(serverPort), serverUserName,
                    serverPassword))
                {
                    sftp.Connect();

                    var destinationPath =
                    System.IO.Path.Combine(sftpDirectoryLocation, System.IO.Path.GetFileName(file))
                        .Replace(_backSlash, _forwardSlash);

                    sftp.DeleteFile(destinationPath);
                }
            }
        }

        #endregion SFTP

        #region

        /// <summary>
        ///     Delete Existing File.
        /// </summary>
        /// <param name="filePath"></param>
        private static void DeleteExistingFile(string filePath)
        {
            try
            {
                // A missing file is not an error. Nothing is deleted and nothing is thrown.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch
            {
                // The exception is rethrown unchanged, so callers receive any delete failure and
                // log it themselves.
                throw;
            }
        }

        #endregion Private Methods

        public int SetConcurrentExecution()
        {
            // Next's upper bound is exclusive, so the result is 3 to 11. Callers multiply it by
            // 1000, which gives a sleep of 3000 to 11000 milliseconds.
            return new Random().Next(3, 12);
        }
    }
    #endregion Public Methods
}
