/*
 * Imports meter readings from XML files and turns each reading into a meter transaction. A manual
 * call gets one file path; the automatic call collects files from an FTP server, an SFTP server or
 * a local folder, chosen by the integration configuration. Both entry points store the
 * configuration in _configurations and then call ProcessFile once per file. ProcessFile purges old
 * error files, reads the XML into this list, validates and inserts each record, and marks failing
 * records as rejected with a reason. It then archives the source file, writes success and error
 * XML files plus a log file, and the entry point saves an execution-history status. The static
 * _isProcessRunning flag stops a second import from starting in the same process while one is
 * running.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Csla;
using WinSCP;
using Renci.SshNet;
using Session = WinSCP.Session;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using FASTER.Business.Helper;
using FASTER.Business.Integration;
using FASTER.BusinessInfo.Integration;

namespace FASTER.Business.TMI
{
  /// <summary>
  /// A Csla business list of MeterImport items that also does the import work. ReadMeterImportXML
  /// fills this same instance and returns it, so one object serves both as the parsed file's
  /// container and as the processor.
  /// </summary>
  [Serializable]
  public class MeterImportList : BusinessListBase<MeterImportList, MeterImport>
  {
    #region Variables
    /// <summary>
    /// Element names shared by the reader and the writer. "Meter" is both the per-record element
    /// and the DataTable name, and "Meters" is the DataSet name written as the root element.
    /// Keeping these identical on both sides is what lets a written error file be read back with
    /// ReadMeterImportXML.
    /// </summary>
    private const string _rootNodeMeters = "Meters";
    private const string _childNodeMeter = "Meter";
    private const string _nodeVinSerial = "VinSerial";
    private const string _nodeAssetNumber = "AssetNumber";
    private const string _nodeAssetOrganization = "AssetOrganization";
    private const string _nodeDate = "Date";
    private const string _nodeMeterType = "MeterType";
    private const string _nodeReading = "Reading";
    private const string _nodeErrorReason = "ErrorReason";
    /// <summary>
    /// Configuration key names, matched exactly against ConfigurationKeyName in _configurations.
    /// Every lookup ends in DefaultIfEmpty(string.Empty).First(), so a missing key yields an empty
    /// string rather than an exception.
    /// </summary>
    private const string _meterImportArchivedFolderPath = "MeterImportArchivedFolderPath";
    private const string _meterImportLogFolderPath = "MeterImportLogFolderPath";
    private const string _meterImportFileNamePrefix = "MeterImportFileNamePrefix";
    private const string _meterImportFilePath = "ImportFilePath";
    private const string _processedFolderPath = "ProcessedFolderPath";
    /// <summary>
    /// Fourteen-digit timestamp down to the second, added to archive, success, error and log file
    /// names. It lets the same source file name be imported repeatedly without clashing, as long as
    /// the runs are at least a second apart.
    /// </summary>
    private const string _timeStampFormat = "yyyyMMddHHmmss";
    /// <summary>
    /// Folder paths are joined with a literal backslash rather than Path.Combine, so a configured
    /// root ending in a backslash produces a doubled separator.
    /// </summary>
    private const string _backSlash = @"\";
    private const string _archive = "Archive";
    private const string _success = "Success";
    private const string _errors = "Errors";
    private const string _log = "Log";
    private const string _fileLocation = "FileLocation";
    private const string _ftpServer = "FtpServer";
    private const string _ftpUserName = "FtpUserName";
    private const string _ftpPassword = "FtpPassword";
    private const string _ftpPort = "FtpPort";
    private const string _ftpDownloadPath = "FtpDownloadPath";
    private const string _userName = "MeterImportUser";
    private const string _sshHostKeyFingerprint = "SSHHostKeyFingerprint";
    /// <summary>
    /// Remote SFTP paths use forward slashes; see the Replace calls that convert Path.Combine
    /// output.
    /// </summary>
    private const string _forwardSlash = "/";

    /// <summary>
    /// Chooses between the manual and the automated wording of archive and XML-format messages.
    /// ImportMeterManual sets it to true and ImportMeterAutomatic sets it to false before any file
    /// is processed.
    /// </summary>
    private bool _isManualProcess = false;
    /// <summary>
    /// Static, so it is shared by every instance in the process. An entry point sets it on start
    /// and clears it in a finally block; a call made while it is set returns an "another instance
    /// running" message and does nothing else.
    /// </summary>
    private static bool _isProcessRunning = false;
    /// <summary>
    /// Set by ImportMeterManual or ImportMeterAutomatic before ProcessFile runs. Every folder-path
    /// helper reads its paths from here, so ProcessFile depends on one of those entry points having
    /// run first.
    /// </summary>
    private IntegrationConfigurationInfoList _configurations;
    /// <summary>
    /// Cached meter source ID. Zero means it has not been fetched yet; ProcessRecords looks it up
    /// once and reuses it for the later files of the same run.
    /// </summary>
    private int _meterSourceID;
    #endregion

    #region Factory Methods

    /// <summary>
    /// Private so that instances come only from NewMeterImportList through the Csla data portal.
    /// </summary>
    private MeterImportList()
    {
      /* require use of factory methods */
    }
    public static MeterImportList NewMeterImportList()
    {
      // Creates the list through the Csla data portal rather than with new, so the framework's
      // create lifecycle runs.
      return DataPortal.Create<MeterImportList>();
    }
    #endregion

    #region Manual Import

    /// <summary>
    /// Process the xml file in the path specified
    /// </summary>
    /// <param name="integrationID">The Integration ID</param>
    /// <param name="useVinSerial">If true, meters are identified by VIN/Serial</param>
    /// <param name="file">The Source File Name</param>
    /// <returns>Message</returns>
    private string ProcessFile(int integrationID, bool? useVinSerial, string file)
    {
      // Runs the whole pipeline for one file and returns a single status message.
      // ImportMeterManual and ImportMeterAutomatic compare this string exactly against
      // ProcessCompletedSuccessfully and ProcessCompletedWithErrors to choose Success,
      // PartialSuccess or Failed, so any other text counts as a failure.
      string message = string.Empty;
      MeterImportList errorMeterImportList = null;
      MeterImportList successMeterImportList = null;
      // The purge runs before the file check, so it runs even when no file path was given, and its
      // failures are only logged.
      DeleteErrorFiles(integrationID);
      try
      {
        if (!string.IsNullOrEmpty(file))
        {
          // ReadMeterImportXML appends to this list. Without clearing it, the records of the
          // previous file in an automatic multi-file run would be validated and inserted a second
          // time.
          this.Clear();
          // The returned list is this same instance, now holding only the current file's records.
          MeterImportList processedMeterImportList = this.ReadMeterImportXML(file, this._isManualProcess, false, useVinSerial, integrationID);
          if (processedMeterImportList != null && processedMeterImportList.Count > 0)
          {
            // ProcessRecords returns an empty string once it has walked the records; it returns a
            // non-empty string only when the user has no organizations, before any record is
            // touched.
            message = ProcessRecords(processedMeterImportList, useVinSerial);
          }
          else
          {
            // An empty file, or one with no Meter rows, stops here: the source file is not
            // archived and no success, error or log file is written.
            message = StringResources.NoRecords;
          }
          // Output files are produced only when record processing produced no message, so a
          // NoRecords or NoOrganizationAssigned result leaves the source file where it is.
          if (string.IsNullOrWhiteSpace(message))
          {
            // Splits the processed records by IsRejected into two new lists. Each record lands in
            // exactly one of them, and its TransactionDate is normalised on the way.
            successMeterImportList = MeterImportList.GetFilteredMappingDetailsList(processedMeterImportList, false);
            errorMeterImportList = MeterImportList.GetFilteredMappingDetailsList(processedMeterImportList, true);
            //Move the source file to Archive
            message = ArchiveSourceFile(file, integrationID);
            //Write  Success file 
            message += WriteSuccessFile(successMeterImportList, useVinSerial, file, integrationID);
            //Write Error File
            message += WriteErrorFile(errorMeterImportList, useVinSerial, file, integrationID);
            //Write Log File
            message += WriteLogFile(successMeterImportList.Count, errorMeterImportList.Count, integrationID, file);

            // When every record was rejected, this message replaces any failure text gathered from
            // the helpers above. For example, 0 successes and 4 errors gives
            // MeterImportAllRejected even if writing the log file failed.
            if (successMeterImportList.Count == 0 && errorMeterImportList.Count > 0)
            {
              message = StringResources.MeterImportAllRejected;
            }
            // When all output steps succeeded, the record counts decide the result. For example,
            // 10 records with 3 rejected gives ProcessCompletedWithErrors, and 10 with none
            // rejected gives ProcessCompletedSuccessfully.
            if (string.IsNullOrWhiteSpace(message))
            {
              if (errorMeterImportList.Count > 0)
              {
                message = StringResources.ProcessCompletedWithErrors;
              }
              else
              {
                message = StringResources.ProcessCompletedSuccessfully;
              }
            }
          }
        }
        else
        {
          // An empty or null path is reported as a network-file-unavailable message, which callers
          // treat as Failed.
          message = StringResources.Err_Network_File_NotAvailable;
        }
      }
      catch
      {
        throw;
      }
      return message;
    }

    /// <summary>
    /// Process and insert the records
    /// </summary>
    /// <param name="meterImportDetailsList">The Meter Import Details List</param>
    /// <returns>Message</returns>
    private string ProcessRecords(MeterImportList meterImportDetailsList, bool? useVinSerial)
    {
      // Validates and inserts every record of the given list, changing IsRejected and ErrorReason
      // on the items in place. The list itself is not filtered here; GetFilteredMappingDetailsList
      // splits it afterwards.
      string message = string.Empty;
      try
      {
        string transactionStatus = string.Empty;
        string isMeterExist = string.Empty;
        // Placeholder only; it is replaced for each record by the meter that GetMeter resolves.
        Meter meter = Meter.NewMeter();
        // The current principal's identity must be a ZENNOTIAIdentity, or this cast throws. Its
        // organization list is passed to each record's meter lookup.
        UserOrganizationList userOrgList = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).OrganizationList;

        // The meter source ID is fetched from the resource-named source type on the first call
        // only. Later files in the same run reuse the cached value.
        if (this._meterSourceID == 0)
        {
          this._meterSourceID = IXLATOMeterSourceInfo.GetMeterSourceID(StringResources.MeterSourceType);
        }
        // With no organizations the method returns before any record is inspected. Records stay
        // unrejected, and ProcessFile then skips archiving and output because the message is
        // non-empty.
        if (userOrgList.Count == 0)
        {
          return StringResources.NoOrganizationAssigned;
        }
        // Each record passes three gates in order: field validation, a database check on the
        // resolved meter, then the insert. The first gate that returns a non-empty string rejects
        // the record and becomes its ErrorReason, and later gates are skipped for that record.
        foreach (MeterImport meterImport in meterImportDetailsList)
        {
          try
          {
            // The second argument is true here, whereas the command's Process passes false.
            // useVinSerial is forwarded so validation can depend on the identification mode.
            transactionStatus = meterImport.ValidateMeterTransactionFields(meterImport, true, useVinSerial);
            if (string.IsNullOrEmpty(transactionStatus))
            {
              // Resolves the meter using the user's organization list, so the lookup is limited to
              // those organizations.
              meter = meterImport.GetMeter(meterImport, userOrgList, useVinSerial);

              isMeterExist = meterImport.ValidateFieldsInDB(meter, useVinSerial);

              if (string.IsNullOrEmpty(isMeterExist))
              {
                // An empty return from the insert means the transaction was stored; any text means
                // it was refused and the record is rejected with that text.
                string insertMessage = meterImport.InsertMeterTransaction(meter, this._meterSourceID);
                if (!string.IsNullOrEmpty(insertMessage))
                {
                  meterImport.IsRejected = true;
                  meterImport.ErrorReason = insertMessage;
                }
              }
              else
              {
                meterImport.IsRejected = true;
                meterImport.ErrorReason = isMeterExist;
              }
            }
            else
            {
              meterImport.IsRejected = true;
              meterImport.ErrorReason = transactionStatus;
            }
          }
          catch (Exception ex)
          {
            // An exception rejects only this record. Its message is appended to any reason already
            // set, and the loop moves on to the next record.
            meterImport.IsRejected = true;
            meterImport.ErrorReason = meterImport.ErrorReason + ex.Message;
          }
        }
      }
      catch
      {
        throw;
      }
      // Always empty at this point, which tells ProcessFile to go on to archiving and output
      // files.
      return message;
    }

    /// <summary>
    /// Moves the source file to archive folder
    /// </summary>
    /// <returns>Success/Failure</returns>
    private string ArchiveSourceFile(string file, int integrationID)
    {
      // Empty on success; otherwise the manual or the automated failure text, chosen by
      // _isManualProcess.
      string isFileMoved = string.Empty;
      try
      {
        // Archive root from MeterImportArchivedFolderPath. If the key is missing the root is empty
        // and the target becomes the relative path "\Archive\".
        StringBuilder archivePathBuilder = new StringBuilder(_configurations.Where(configuration => configuration.ConfigurationKeyName.Equals(_meterImportArchivedFolderPath)).Select(configuration => configuration.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First());
        archivePathBuilder.Append(_backSlash);
        archivePathBuilder.Append(_archive);
        archivePathBuilder.Append(_backSlash);
        string archivePath = archivePathBuilder.ToString();
        // For a source file meters.xml this gives meters_ followed by the fourteen timestamp
        // digits and then .xml.
        string fileName = Path.GetFileNameWithoutExtension(file) + "_" + DateTime.Now.ToString(_timeStampFormat) + Path.GetExtension(file);

        string destinationFilePath = string.Empty;
        destinationFilePath = archivePath + fileName;

        // The existing file is deleted first because File.Move throws when the destination already
        // exists. A repeated run within the same second would otherwise fail to archive.
        DeleteExistingFile(destinationFilePath);

        // To move a file or folder to a new location:
        System.IO.File.Move(file, destinationFilePath);

        // Both branches write the same kind of log entry; only the resource text differs between
        // manual and automatic runs.
        if (_isManualProcess)
        {
          FASTER.Business.TMI.MeterImportList.WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, string.Format(StringResources.SourceFileCopiedMessage, fileName), string.Empty);
        }
        else
        {
          FASTER.Business.TMI.MeterImportList.WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, string.Format(StringResources.SourceFileMovedMessage, fileName), string.Empty);
        }
      }
      catch (Exception ex)
      {
        // A failed move is logged with full exception detail. The records of this file have
        // already been inserted by ProcessRecords by this point.
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        if (_isManualProcess)
        {
          isFileMoved = StringResources.FailedToArchiveManual;
        }
        else
        {
          isFileMoved = StringResources.FailedToArchiveAutomated;
        }
      }
      return isFileMoved;
    }

    /// <summary>
    ///  Function to Log Exception with message,statcktrace & inner exception
    /// </summary>
    /// <param name="ex">Exception </param>
    /// <returns>String</returns>
    public static string ExceptionDetail(Exception ex)
    {
      // Builds a multi-line text: the source, then one "Exception level[n]" line per exception
      // going down the InnerException chain, then one numbered "Stack Trace[n]" line per stack
      // frame. For an exception with one inner exception, levels 0 and 1 are written.
      StringBuilder strLogException = new StringBuilder();

      try
      {

        Exception exception = ex;
        int i = 0;
        int j = 0;
        string[] delimiterString = { "\r\n" };
        strLogException.AppendFormat("Source: {0}", ex.Source);
        while (exception != null)
        {
          strLogException.AppendLine();
          // Removes any literal "[{0}]" placeholder text from each message before it is appended.
          strLogException.AppendFormat("Exception level[{0}]: {1}", i++, exception.Message.Replace("[{0}]", ""));
          exception = exception.InnerException;
        }
        // The stack trace is split on CRLF. An exception that was never thrown has a null
        // StackTrace, so Split throws, and the catch below appends that exception's message after
        // the text built so far.
        foreach (string message in ex.StackTrace.Split(delimiterString, StringSplitOptions.None))
        {
          strLogException.AppendLine();
          strLogException.AppendFormat("Stack Trace[{0}]: {1}", j++, message);
        }


      }
      catch (Exception exp)
      {
        // Whatever was built before the failure is kept, and the secondary exception's message is
        // added to it.
        strLogException.Append(exp.Message);
      }
      return strLogException.ToString();
    }

    /// <summary>
    /// Writes the success file
    /// </summary>
    /// <returns>Success/Failure</returns>
    private string WriteSuccessFile(MeterImportList meterImportList, bool? useVinSerial, string file, int integrationID)
    {
      // Empty on success, including when there are no successful records; FailedSuccessXml only if
      // an exception occurred.
      string isSuccessFileWritten = string.Empty;
      try
      {
        // An empty or null list is not a failure: it is logged as "no success records" and nothing
        // is written.
        if (meterImportList != null && meterImportList.Count > 0)
        {
          // The success files go to a Success subfolder of the same archive root, which
          // CreateArchiveFolders creates in automatic runs.
          StringBuilder successPathBuilder = new StringBuilder(_configurations.Where(config => config.ConfigurationKeyName.Equals(_meterImportArchivedFolderPath)).Select(config => config.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First());
          successPathBuilder.Append(_backSlash);
          successPathBuilder.Append(_success);
          successPathBuilder.Append(_backSlash);
          string successPath = successPathBuilder.ToString();
          // Same naming pattern as the archive copy, but the timestamp is taken separately, so the
          // two names can differ by a second.
          string fileName = Path.GetFileNameWithoutExtension(file) + "_" + DateTime.Now.ToString(_timeStampFormat) + Path.GetExtension(file);
          string destinationFilePath = successPath + fileName;

          // WriteMeterImportXML returns false only for an empty path, and here the path always
          // contains the Success folder name.
          if (!WriteMeterImportXML(meterImportList, destinationFilePath, useVinSerial, integrationID))
          {
            WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.NoSuccessRecords, string.Empty);
          }
          else
          {
            WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, string.Format(StringResources.FileCreatedinSuccessFolder, fileName), string.Empty);
          }
        }
        else
        {
          WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.NoSuccessRecords, string.Empty);
        }
      }
      catch (Exception ex)
      {
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        // Exceptions from WriteMeterImportXML are logged there and rethrown, and they are turned
        // into this message here instead of stopping ProcessFile.
        isSuccessFileWritten = StringResources.FailedSuccessXml;
      }
      return isSuccessFileWritten;
    }

    /// <summary>
    /// Writes the error file
    /// </summary>
    /// <param name="meterImportList">MeterImport collection</param>
    /// <returns>Success/Failure</returns>
    private string WriteErrorFile(MeterImportList meterImportList, bool? useVinSerial, string file, int integrationID)
    {
      // Mirrors WriteSuccessFile for the rejected records; every record in this list has
      // IsRejected set, so the written XML includes the ErrorReason column.
      string isErrorFileWritten = string.Empty;
      try
      {
        if (meterImportList != null && meterImportList.Count > 0)
        {
          StringBuilder errorPathBuilder = new StringBuilder(_configurations.Where(config => config.ConfigurationKeyName.Equals(_meterImportArchivedFolderPath)).Select(config => config.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First());
          errorPathBuilder.Append(_backSlash);
          errorPathBuilder.Append(_errors);
          errorPathBuilder.Append(_backSlash);
          string errorPath = errorPathBuilder.ToString();
          // The "Error" prefix matters: DeleteErrorFiles only purges files that match Error*.xml
          // in the Errors folder. For meters.xml the name is Errormeters_ followed by the
          // timestamp and .xml.
          string fileName = "Error" + Path.GetFileNameWithoutExtension(file) + "_" + DateTime.Now.ToString(_timeStampFormat) + Path.GetExtension(file);
          string destinationFilePath = errorPath + fileName;

          if (!WriteMeterImportXML(meterImportList, destinationFilePath, useVinSerial, integrationID))
          {
            WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.NoErrorRecords, string.Empty);
          }
          else
          {
            WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, string.Format(StringResources.FileCreatedinErrorsFolder, fileName), string.Empty);
          }
        }
        else
        {
          WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.NoErrorRecords, string.Empty);
        }
      }
      catch (Exception ex)
      {
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        // Failure only produces this message; the records themselves are already stored or
        // rejected.
        isErrorFileWritten = StringResources.FailedErrorXml;
      }
      return isErrorFileWritten;
    }

    /// <summary>
    /// Writes the log file
    /// </summary>
    /// <param name="successCount">Number of successful records</param>
    /// <param name="errorCount">Number of rejected records</param>
    /// <returns>Success/Failure</returns>
    private string WriteLogFile(int successCount, int errorCount, int integrationID, string file)
    {
      // Records the counts twice: once as an integration log row, and once as a timestamped text
      // file under the log root's Log folder.
      string isLogFileCreated = string.Empty;
      try
      {
        // The log root comes from its own key, MeterImportLogFolderPath, not from the archive
        // root.
        StringBuilder logPathBuilder = new StringBuilder(_configurations.Where(config => config.ConfigurationKeyName.Equals(_meterImportLogFolderPath)).Select(config => config.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First());
        logPathBuilder.Append(_backSlash);
        logPathBuilder.Append(_log);
        logPathBuilder.Append(_backSlash);
        string logPath = logPathBuilder.ToString();

        // For meters.xml the file name is Logmeters.txt, and the line below turns it into
        // Logmeters_ followed by the timestamp and .txt.
        string logFileName = _log + Path.GetFileNameWithoutExtension(file) + ".txt";
        string destinationFilePath = logPath + Path.GetFileNameWithoutExtension(logFileName) + "_" + DateTime.Now.ToString(_timeStampFormat) + Path.GetExtension(logFileName);

        DeleteExistingFile(destinationFilePath);
        StringBuilder log = new StringBuilder();
        // This first version separates its lines with "<br />" and is saved as an
        // Information-level integration log message. No message type is set on it, unlike the
        // entries written by WriteIntegrationLog.
        log.AppendLine(string.Format(StringResources.SuccessfulRecordsLogText, successCount));
        log.Append("<br />");
        log.AppendLine(string.Format(StringResources.ErrorRecordsLogText, errorCount));
        log.Append("<br />");
        log.AppendLine(string.Format(StringResources.ImportedFileNameLogText, Path.GetFileName(file)));

        IntegrationLog integrationLog = FASTER.Business.Integration.IntegrationLog.NewIntegrationLog();
        integrationLog.IntegrationID = integrationID;
        integrationLog.IntegrationLogLevelID = Convert.ToInt32(IntegrationLogLevel.Information);
        integrationLog.Message = log.ToString();
        integrationLog.Save();

        // The builder is reused for the plain-text version, which has no markup and adds the
        // import date and time.
        log.Clear();
        log.AppendLine(string.Format(StringResources.SuccessfulRecordsLogText, successCount));
        log.AppendLine(string.Format(StringResources.ErrorRecordsLogText, errorCount));
        log.AppendLine(string.Format(StringResources.ImportedFileNameLogText, Path.GetFileName(file)));
        log.AppendLine(string.Format(StringResources.ImportDateTimeLogText, DateTime.Now));

        // File.CreateText creates the file or overwrites it; the earlier DeleteExistingFile call
        // already removed any earlier file with this name.
        using (StreamWriter writer = File.CreateText(destinationFilePath))
        {//If the file doesn't exist, create it
          writer.WriteLine(log.ToString());
        }
      }
      catch (Exception ex)
      {
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        isLogFileCreated = StringResources.LogFileGenerationFailed;
      }
      return isLogFileCreated;
    }

    /// <summary>
    /// Filtered MeterImport List based on IsRejected
    /// </summary>
    /// <param name="meterImportList">meterImportList</param>
    /// <param name="isRejected">isRejected</param>
    /// <returns>Filtered meterImportList</returns>
    private static MeterImportList GetFilteredMappingDetailsList(MeterImportList meterImportList, bool isRejected)
    {
      // Returns the items whose IsRejected equals the flag, in their original order, or null when
      // the input is null.
      try
      {
        MeterImportList filteredRecords = null;
        if (meterImportList != null)
        {
          // A fresh list comes from the data portal, and the same item objects are added to it.
          filteredRecords = MeterImportList.NewMeterImportList();
          foreach (MeterImport meterImportDetails in meterImportList)
          {
            DateTime transactionReadingDate;
            // The date is rewritten in place on the shared item, so a value that parses in the
            // current culture is stored in the "yyyy/MM/dd HH:mm:ss" form before either file is
            // written. Because ProcessFile calls this method twice, the second call re-parses text
            // that is already normalised. An unparseable date is left unchanged.
            if (DateTime.TryParse(meterImportDetails.TransactionDate, out transactionReadingDate))
            {//Successful Conversion
              meterImportDetails.TransactionDate = transactionReadingDate.ToString("yyyy/MM/dd HH:mm:ss");
            }
            // Each item matches exactly one of the two calls (true or false), so the success and
            // error lists together hold every record.
            if (meterImportDetails.IsRejected.Equals(isRejected))
            {
              filteredRecords.Add(meterImportDetails);
            }
          }
        }
        return filteredRecords;
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Delete error files over the specified number of days
    /// </summary>
    private void DeleteErrorFiles(int integrationID)
    {
      // Purges old error XML files from the archive's Errors folder. Every outcome, including
      // failure, is only logged, so the import always goes on.
      try
      {

        // ErrorFilePurgeDays must parse as a non-zero integer. A missing or non-numeric value
        // leaves this at 0 and aborts the purge with an error log entry.
        int deleteErrorFiles = 0;
        int.TryParse(_configurations.Where(configuration => configuration.ConfigurationKeyName.Equals("ErrorFilePurgeDays"))
            .Select(configuration => configuration.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First(), out deleteErrorFiles);

        StringBuilder archivePathBuilder = new StringBuilder(_configurations.Where(configuration => configuration.ConfigurationKeyName.Equals(_meterImportArchivedFolderPath)).Select(configuration => configuration.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First());

        // For example, a value of 30 deletes Error*.xml files created more than 30 days before
        // now.
        if (deleteErrorFiles != 0)
        {
          // Only the archive root is checked. If its Errors subfolder is missing, GetFiles throws,
          // and the catch below logs the purge as aborted.
          if (Directory.Exists(archivePathBuilder.ToString()))
          {
            archivePathBuilder.Append(_backSlash);
            archivePathBuilder.Append(_errors);
            archivePathBuilder.Append(_backSlash);
            var dir = new DirectoryInfo(archivePathBuilder.ToString());
            // The descending sort does not change which files are deleted; the Where on creation
            // time alone selects them.
            foreach (var file in dir.GetFiles("Error*.xml").OrderByDescending(p => p.CreationTime).Where(p => p.CreationTime < DateTime.Now.AddDays(-deleteErrorFiles)).ToArray())
            {
              file.Delete();
            }

            WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.PurgingSuccessful, string.Empty);
          }
          else
          {
            WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Process, StringResources.MeterImportArchivedFolderPathIncorrectError, string.Empty);
            WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.PurgingAborted, string.Empty);
          }
        }
        else
        {
          WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Process, StringResources.DaysIncorrectForPurgeError, string.Empty);
          WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.PurgingAborted, string.Empty);
        }
      }
      catch (Exception ex)
      {
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.PurgingAborted, string.Empty);
      }
    }

    /// <summary>
    /// Delete file if existed
    /// </summary>
    /// <param name="filePath">Path to be searched</param>
    private static void DeleteExistingFile(string filePath)
    {
      try
      {
        // Used before creating archive and log files so that a name already taken is freed first.
        if (System.IO.File.Exists(filePath))
        {//If destination file path exists, delete the existing file
          System.IO.File.Delete(filePath);
        }
      }
      catch
      {
        throw;
      }
    }
    #endregion

    /// <summary>
    /// Marks the history item Failed and saves it. Every early exit of the two import entry points
    /// calls this before returning its message.
    /// </summary>
    private static void SetExecutionStatus(IntegrationExecutionHist integrationExecutionHistItem)
    {
      integrationExecutionHistItem.IntegrationExecutionStatusID = Convert.ToInt32(IntegrationExecutionStatus.Failed);
      integrationExecutionHistItem.Save();
    }
    /// <summary>
    /// Create Processed folder to move all the valid XML file into it, to continue processing
    /// </summary>
    /// <param name="processFolder"></param>
    /// <param name="integrationID"></param>
    /// <returns></returns>
    private static string CreateProcessFolder(string processFolder, int integrationID)
    {
      // Makes sure the local folder that FTP and SFTP downloads go into exists. It returns an
      // empty string, or a failure text that the caller returns as the run's result.
      string errorMessage = string.Empty;
      try
      {
        if (!Directory.Exists(processFolder))
        {
          // CreateDirectory also creates any missing parent folders.
          Directory.CreateDirectory(processFolder);
        }
      }
      catch (Exception ex)
      {//Log into the Integration Log Tables
        // A failure is recorded twice: once with full technical detail, and once as a plain
        // Error-level entry holding only the resource message.
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        errorMessage = StringResources.CannotCreateMeterAutoImportProcessFolder;

        IntegrationLog integrationLog = FASTER.Business.Integration.IntegrationLog.NewIntegrationLog();
        integrationLog.IntegrationID = integrationID;
        integrationLog.IntegrationLogLevelID = Convert.ToInt32(IntegrationLogLevel.Error);
        integrationLog.Message = StringResources.CannotCreateMeterAutoImportProcessFolder;
        integrationLog.Save();

      }
      return errorMessage;
    }

    /// <summary>
    /// Creates and saves one integration log row per call. Every log line is written to storage
    /// straight away, not batched.
    /// </summary>
    private static void WriteIntegrationLog(int integrationID, IntegrationLogLevel integrationLogLevel, IntegrationLogMessageType messageType, string message, string transactionData)
    {
      IntegrationLog integrationLog = FASTER.Business.Integration.IntegrationLog.NewIntegrationLog();
      integrationLog.IntegrationID = integrationID;
      integrationLog.IntegrationLogLevelID = (int)integrationLogLevel;
      integrationLog.IntegrationLogMessageTypeID = (int)messageType;
      integrationLog.TransactionData = transactionData;
      integrationLog.Message = message;
      integrationLog.Save();
    }

    #region DataAccess

    /// <summary>
    /// Reads the source xml and fills the meterimport collection
    /// </summary>
    /// <param name="fileNameWithPath">Path of the file to be read</param>
    /// <param name="isManualProcess">If Process is Manual, show user friendly messages</param>
    /// <returns>MeterImport collection</returns>
    public MeterImportList ReadMeterImportXML(string fileNameWithPath, bool isManualProcess, bool isReadError, bool? useVinSerial, int integrationID)
    {
      // Appends one MeterImport per Meter row of the XML file to this list and returns this list.
      // Any read or format problem is logged and turned into an XmlException, which the automatic
      // loop catches per file.
      try
      {
        DataSet ds = new DataSet();
        // ReadXml infers a schema: the repeated <Meter> elements under the root become a table
        // named Meter, with one column per child element.
        ds.ReadXml(fileNameWithPath);
        if (ds.Tables.Count > 0)
        {
          // If the file has no Meter table, the indexer returns null and Rows throws. The catch
          // below then reports this as an XML format error.
          if (ds.Tables[_childNodeMeter].Rows.Count > 0)
          {
            foreach (DataRow dr in ds.Tables[_childNodeMeter].Rows)
            {
              MeterImport meter = MeterImport.NewMeterImport();
              if (dr.ItemArray.Length >= 0)
              {
                // Only an explicit false reads AssetNumber and AssetOrganization; both true and
                // null read VinSerial. A column missing from the file makes the row indexer throw,
                // which also ends as a format error for the whole file.
                if (useVinSerial == false)
                {
                  meter.AssetNumber = dr[_nodeAssetNumber].ToString();
                  meter.AssetOrganization = dr[_nodeAssetOrganization].ToString();
                }
                else
                {
                  meter.VinSerial = dr[_nodeVinSerial].ToString();
                }
                meter.TransactionDate = dr[_nodeDate].ToString();
                meter.MeterType = dr[_nodeMeterType].ToString();
                meter.Reading = dr[_nodeReading].ToString();
                // ErrorReason is read only when asked for, since success files and source files
                // have no such column.
                if (isReadError)
                {
                  meter.ErrorReason = dr[_nodeErrorReason].ToString();
                }
              }
              else
              {
                meter.IsRejected = true;
                meter.ErrorReason = FASTER.Application.Common.StringResources.InvalidListItem;
              }
              // Records are appended to whatever the list already holds, which is why ProcessFile
              // clears it first.
              this.Add(meter);
            }
          }
        }
        return this;
      }
      catch (Exception ex)
      {
        // Two entries are logged, the technical detail and the automated format message. Then the
        // manual or automated wording is thrown, depending on the parameter.
        FASTER.Business.TMI.MeterImportList.WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        FASTER.Business.TMI.MeterImportList.WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Process, StringResources.XMLFileFormatErrorAutomated, string.Empty);
        if (isManualProcess)
        {
          throw new XmlException(StringResources.XMLFileFormatErrorManual);
        }
        else
        {
          throw new XmlException(StringResources.XMLFileFormatErrorAutomated);
        }
      }
    }

    /// <summary>
    /// Writes the given Meter details to the XML file
    /// </summary>
    /// <param name="meterRecordList"></param>
    /// <param name="fileNameWithPath">Output Path Name</param>
    public bool WriteMeterImportXML(MeterImportList meterRecordList, string fileNameWithPath, bool? useVinSerial, int integrationID)
    {
      // Writes the records as a Meters/Meter XML document. It returns false for an empty path,
      // true after writing, and logs then rethrows on any exception.
      try
      {
        if (!string.IsNullOrEmpty(fileNameWithPath))
        {
          // Named Meter so that each row is written as a <Meter> element, matching what
          // ReadMeterImportXML expects.
          DataTable dt = new DataTable(_childNodeMeter);
          // Only an explicit true writes the VinSerial column; false and null write the two asset
          // columns.
          if (useVinSerial == true)
          {
            dt.Columns.Add(_nodeVinSerial);
          }
          else
          {
            dt.Columns.Add(_nodeAssetNumber);
            dt.Columns.Add(_nodeAssetOrganization);
          }
          dt.Columns.Add(_nodeDate);
          dt.Columns.Add(_nodeMeterType);
          dt.Columns.Add(_nodeReading);
          // The ErrorReason column is added only when at least one record is rejected. Error lists
          // always have it, success lists never do.
          if (meterRecordList.Where(meter => meter.IsRejected).Count() > 0)
          {
            dt.Columns.Add(_nodeErrorReason);
          }

          foreach (MeterImport meter in meterRecordList)
          {
            // Rows.Add is positional, so each value list must follow the column order built above
            // exactly: the identifier columns, Date, MeterType, Reading, then ErrorReason when
            // present.
            if (dt.Columns.Contains(_nodeErrorReason))
            {
              if (useVinSerial == true)
              {
                dt.Rows.Add(
                  meter.VinSerial,
                  meter.TransactionDate,
                  meter.MeterType,
                  meter.Reading,
                  string.IsNullOrEmpty(meter.ErrorReason) ? string.Empty : meter.ErrorReason
                );
              }
              else
              {
                dt.Rows.Add(
                  meter.AssetNumber,
                  meter.AssetOrganization,
                  meter.TransactionDate,
                  meter.MeterType,
                  meter.Reading,
                  string.IsNullOrEmpty(meter.ErrorReason) ? string.Empty : meter.ErrorReason
                );
              }
            }
            else
            {
              if (useVinSerial == true)
              {
                dt.Rows.Add(
                  meter.VinSerial,
                  meter.TransactionDate,
                  meter.MeterType,
                  meter.Reading
                );
              }
              else
              {
                dt.Rows.Add(
                  meter.AssetNumber,
                  meter.AssetOrganization,
                  meter.TransactionDate,
                  meter.MeterType,
                  meter.Reading
                );
              }
            }
          }
          //Add DataTable to DataSet
          DataSet ds = new DataSet(_rootNodeMeters);
          // The DataSet name "Meters" becomes the root element around the Meter rows.
          ds.Tables.Add(dt);
          XmlWriterSettings xmlWriterSettings = new XmlWriterSettings() { NewLineOnAttributes = true, Indent = true };
          // Indentation keeps each Meter element on its own lines. An existing file at this path
          // is replaced.
          XmlWriter writer = XmlWriter.Create(fileNameWithPath, xmlWriterSettings);
          ds.WriteXml(writer);
          writer.Close();
          return true;
        }
        else
        {
          // Nothing is written for an empty path; callers log this as "no records".
          return false;
        }
      }
      catch (Exception ex)
      {
        // The detail is logged here and the exception rethrown, so WriteSuccessFile and
        // WriteErrorFile turn it into their failure messages.
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        throw;
      }
    }
    #endregion

    #region Base XML File Import - Non MDT

    /// <summary>
    /// Imports the non- MDT Meter
    /// </summary>
    /// <param name="filePath">The file to import</param>
    /// <returns>statusMessage</returns>
    public string ImportMeterManual(string filePath, int integrationID, IntegrationConfigurationInfoList configurations, bool? useVinSerial)
    {
      // Runs one user-supplied file through ProcessFile with the configuration the caller passes
      // in, and saves an execution-history status. With no configuration it returns at once,
      // without logging or history.
      if (configurations == null)
      {
        return StringResources.BlankConfigFields;
      }
      // Refuses to start while any import in the process holds the static flag.
      if (!_isProcessRunning)
      {
        _configurations = configurations;
        // A history item is created for this run, and its status is set and saved on each return
        // path inside the try.
        IntegrationExecutionHist integrationExecutionHistItem = FASTER.Business.Integration.IntegrationExecutionHist.NewIntegrationExecutionHist(null);
        integrationExecutionHistItem.IntegrationID = integrationID;
        _isManualProcess = true;
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.ManualProcessStarted, string.Empty);
        // The flag is set after the start is logged; the finally block below clears it whatever
        // happens.
        _isProcessRunning = true;

        try
        {
          string message = string.Empty;
          // The current user must hold the asset-odometer permission; otherwise the run is marked
          // Failed and a permission message is returned.
          if (AssetPermission.Check(AssetPerm.TAssetOdometer_SelectAssetWithinOrganization))
          {
            // Maps ProcessFile's exact message to a status. For example,
            // ProcessCompletedWithErrors gives PartialSuccess, and NoRecords or any failure text
            // gives Failed.
            message = ProcessFile(integrationID, useVinSerial, filePath);
            if (message.Equals(StringResources.ProcessCompletedSuccessfully))
            {
              integrationExecutionHistItem.IntegrationExecutionStatusID = Convert.ToInt32(IntegrationExecutionStatus.Success);
            }
            else if (message.Equals(StringResources.ProcessCompletedWithErrors))
            {
              integrationExecutionHistItem.IntegrationExecutionStatusID = Convert.ToInt32(IntegrationExecutionStatus.PartialSuccess);
            }
            else
            {
              integrationExecutionHistItem.IntegrationExecutionStatusID = Convert.ToInt32(IntegrationExecutionStatus.Failed);
            }
          }
          else
          {
            SetExecutionStatus(integrationExecutionHistItem);
            return FASTER.Application.Common.PermissionResources.PermissionDeniedMeterReading;
          }
          integrationExecutionHistItem.Save();
          return message;
        }
        catch
        {
          // Exceptions, including the XmlException for a bad file, reach the caller; the history
          // item is not saved on this path.
          throw;
        }
        finally
        {
          _isProcessRunning = false;
        }
      }
      // Returned when another import is running; no history item is created.
      return StringResources.AnotherInstanceRunningManual;
    }
    #endregion

    #region Auto Import

    /// <summary>
    /// Imports the Non-TMIS Odo Value
    /// </summary>
    /// <returns>statusMessage</returns>
    public string ImportMeterAutomatic(int integrationID)
    {
      // Collects source files for one integration from the configured location, then processes
      // each one in turn. It returns the last file's message, or the first blocking error.
      if (!_isProcessRunning)
      {
        // History item for the whole run; the per-file results are combined into it by
        // SetIntegrationExecutionStatus.
        IntegrationExecutionHist integrationExecutionHistItem = FASTER.Business.Integration.IntegrationExecutionHist.NewIntegrationExecutionHist(null);
        integrationExecutionHistItem.IntegrationID = integrationID;
        _isProcessRunning = true;
        string errorMessage = string.Empty;
        this._isManualProcess = false;
        try
        {
          FTPOperationHelper ftpHelper = null;
          WriteIntegrationLog(integrationID, IntegrationLogLevel.Information, IntegrationLogMessageType.Process, StringResources.AutoProcessStarted, string.Empty);

          // Unlike the manual path, the configuration is loaded here from the integration ID.
          IntegrationConfigurationInfoList configurations = IntegrationConfigurationInfoList.GetInfoList(integrationID);
          _configurations = configurations;
          string importArchiveFolder = _configurations.Where(x => x.ConfigurationKeyName.Equals(_meterImportArchivedFolderPath)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
          string importLogPath = _configurations.Where(x => x.ConfigurationKeyName.Equals(_meterImportLogFolderPath)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
          string fasterImportUserName = _configurations.Where(x => x.ConfigurationKeyName.Equals(_userName)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();

          // ProcessedFolderPath is the local folder that FTP and SFTP files are downloaded into
          // before processing.
          StringBuilder successPathBuilder = new StringBuilder(_configurations.Where(x => x.ConfigurationKeyName.Equals(_processedFolderPath)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First());

          // UseVinSerial must be Yes or No (compared case-insensitively); any other value, or a
          // missing key, fails the run before any folder is touched.
          bool? useVinSerial = FetchSerialNumberSetting(configurations);
          if (!useVinSerial.HasValue)
          {
            SetExecutionStatus(integrationExecutionHistItem);
            return StringResources.InvalidUseVinSerial;
          }

          // Creates the Archive, Success, Errors and Log folders so that the later file moves and
          // writes have somewhere to go.
          errorMessage = CreateArchiveFolders(importArchiveFolder, importLogPath, integrationID);
          if (!string.IsNullOrWhiteSpace(errorMessage))
          {
            SetExecutionStatus(integrationExecutionHistItem);
            return errorMessage;
          }
          // The configured import user name must pass validation before anything is downloaded.
          if (!Function.ValidateFasterWebUserWithName(fasterImportUserName))
          {
            SetExecutionStatus(integrationExecutionHistItem);
            return StringResources.ImportInvalidUser;
          }
          if (!AssetPermission.Check(AssetPerm.TAssetOdometer_SelectAssetWithinOrganization))
          {
            SetExecutionStatus(integrationExecutionHistItem);
            return FASTER.Application.Common.PermissionResources.PermissionDeniedMeterReading;
          }

          string fileLocation = _configurations.Where(x => x.ConfigurationKeyName.Equals(_fileLocation)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
          string fileNamePrefixToCheck = _configurations.Where(x => x.ConfigurationKeyName.Equals(_meterImportFileNamePrefix)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();

          // The download folder is needed only for remote locations; in local-folder mode files
          // are read where they lie.
          if (!string.IsNullOrWhiteSpace(fileLocation))
          {
            if (fileLocation.Equals(FileLocation.FTPServer.ToString(), StringComparison.OrdinalIgnoreCase)
            || fileLocation.Equals(FileLocation.SFTPServer.ToString(), StringComparison.OrdinalIgnoreCase))
            {
              // A trailing separator is added so that the later concatenation with a bare file
              // name forms a full file path.
              successPathBuilder.Append(Path.DirectorySeparatorChar);
              errorMessage = CreateProcessFolder(successPathBuilder.ToString(), integrationID);
              if (!string.IsNullOrWhiteSpace(errorMessage))
              {
                SetExecutionStatus(integrationExecutionHistItem);
                return errorMessage;
              }
            }
          }

          List<string> fileListToImport = new List<string>();

          // If FileLocation matches none of the three locations, including when it is empty, the
          // run falls through to the invalid-location message.
          if (fileLocation.Equals(FileLocation.FTPServer.ToString(), StringComparison.OrdinalIgnoreCase))
          {
            string serverHostName_IPAddress = _configurations.Where(x => x.ConfigurationKeyName.Equals(_ftpServer)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
            string serverUserName = _configurations.Where(x => x.ConfigurationKeyName.Equals(_ftpUserName)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
            string serverPassword = _configurations.Where(x => x.ConfigurationKeyName.Equals(_ftpPassword)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
            string serverPort = _configurations.Where(x => x.ConfigurationKeyName.Equals(_ftpPort)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
            string ftpDirectoryLocation = _configurations.Where(x => x.ConfigurationKeyName.Equals(_ftpDownloadPath)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
            // The extension filter is fixed to xml and the prefix comes from
            // MeterImportFileNamePrefix.
            string fileExtensionToCheck = "xml";

            // Built once and kept in ftpHelper because the loop below uses it again to delete each
            // remote file after processing.
            ftpHelper = new FTPOperationHelper(serverHostName_IPAddress, serverUserName, serverPassword, string.Empty, serverPort, ftpDirectoryLocation, null, null);
            string[] fileArray = null;
            try
            {
              fileArray = ftpHelper.GetFileList(fileExtensionToCheck, fileNamePrefixToCheck, false);
            }
            catch (Exception ex)
            {
              WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
              SetExecutionStatus(integrationExecutionHistItem);
              return StringResources.Err_FTP_Connection_Failed;
            }
            // An empty remote listing fails the run with a file-not-available message.
            if (fileArray != null && fileArray.Length > 0)
            {
              // Every listed file is downloaded before any processing starts. The first failed
              // download fails the whole run, and files already downloaded are left unprocessed.
              foreach (string fileName in fileArray)
              {
                try
                {
                  if (ftpHelper.Download(fileName, successPathBuilder.ToString(), fileName))
                  {
                    // Concatenating the StringBuilder with the name calls ToString on it, which
                    // gives the full local path.
                    fileListToImport.Add(successPathBuilder + fileName);
                  }
                  else
                  {
                    SetExecutionStatus(integrationExecutionHistItem);
                    return StringResources.Err_Move_Processed_File_Failed;
                  }
                }
                catch (Exception ex)
                {
                  WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
                  SetExecutionStatus(integrationExecutionHistItem);
                  return StringResources.Err_Move_Processed_File_Failed;
                }
              }
            }
            else
            {
              SetExecutionStatus(integrationExecutionHistItem);
              return StringResources.Err_FTP_File_NotAvailable;
            }
          }
          else if (fileLocation.Equals(FileLocation.SFTPServer.ToString(), StringComparison.OrdinalIgnoreCase))
          {
            string serverHostName_IPAddress;
            string serverUserName;
            string serverPassword;
            string serverPort;
            string sftpDirectoryLocation;
            string fileExtensionToCheck;
            string sshHostKeyFingerprint;

            // SFTP reads the same FtpServer, FtpUserName, FtpPassword, FtpPort and FtpDownloadPath
            // keys as FTP, plus the host key fingerprint.
            GetConfigurationKeyValues(_configurations, out serverHostName_IPAddress, out serverUserName, out serverPassword, out serverPort, out sftpDirectoryLocation, out fileExtensionToCheck, out sshHostKeyFingerprint);

            // An empty or non-numeric port makes Convert.ToInt32 throw here. The outer catch then
            // marks the run Failed and rethrows.
            string fetchMessage = DownloadFilesFromSFTP(serverHostName_IPAddress, serverUserName, serverPassword, Convert.ToInt32(serverPort), sftpDirectoryLocation, successPathBuilder.ToString(), fileListToImport, integrationID, sshHostKeyFingerprint, fileNamePrefixToCheck, fileExtensionToCheck);
            if (!string.IsNullOrWhiteSpace(fetchMessage))
            {
              SetExecutionStatus(integrationExecutionHistItem);
              return fetchMessage;
            }
          }
            else if (fileLocation.Equals((FileLocation.Mobile).ToString().Replace("_", " "), StringComparison.OrdinalIgnoreCase))
            {
              // In this mode files are taken directly from ImportFilePath, and ProcessFile moves
              // each one into the archive afterwards.
              StringBuilder sourcePath = new StringBuilder(_configurations.Where(x => x.ConfigurationKeyName.Equals(_meterImportFilePath)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First());
              sourcePath.Append(Path.DirectorySeparatorChar);
              // The prefix becomes a search pattern. For example, the prefix Meter becomes
              // Meter*xml, which matches Meter_1.xml in the top folder only.
              fileNamePrefixToCheck += "*xml";
              string[] filesInSourceFolder = null;
              try
              {
                // An invalid or unreachable folder throws here and is reported as an invalid
                // import path.
                filesInSourceFolder = System.IO.Directory.GetFiles(sourcePath.ToString(), fileNamePrefixToCheck);
              }
              catch (Exception ex)
              {
                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
                SetExecutionStatus(integrationExecutionHistItem);
                return StringResources.Invalid_MeterImportFilePath;
              }
              if (filesInSourceFolder.Length > 0)
              {
                fileListToImport = filesInSourceFolder.ToList<string>();
              }
              else
              {
                SetExecutionStatus(integrationExecutionHistItem);
                return StringResources.Err_Network_File_NotAvailable;
              }
          }
          else
          {
            SetExecutionStatus(integrationExecutionHistItem);
            return StringResources.ExportFileLocationInvalidText;
          }

          // One status per file, in processing order; SetIntegrationExecutionStatus combines them
          // into the run's status.
          List<int> IntegrationExecutionStatusIDList = new List<int>();
          foreach (string file in fileListToImport)
          {
            try
            {
              // A bad XML file only ends its own processing: its XmlException text becomes the
              // message and the status is Failed. Any other exception leaves the loop and fails
              // the whole run.
              errorMessage = ProcessFile(integrationID, useVinSerial, file);
            }
            catch (XmlException ex)
            {
              errorMessage = ex.Message;
            }
            if (errorMessage.Equals(StringResources.ProcessCompletedSuccessfully))
            {
              IntegrationExecutionStatusIDList.Add(Convert.ToInt32(IntegrationExecutionStatus.Success));
            }
            else if (errorMessage.Equals(StringResources.ProcessCompletedWithErrors))
            {
              IntegrationExecutionStatusIDList.Add(Convert.ToInt32(IntegrationExecutionStatus.PartialSuccess));
            }
            else
            {
              IntegrationExecutionStatusIDList.Add(Convert.ToInt32(IntegrationExecutionStatus.Failed));
            }
            // After processing, the remote copy is deleted whatever status the file got, so it is
            // not downloaded again on the next run. In local-folder mode no delete happens here.
            if (fileLocation.Equals(FileLocation.FTPServer.ToString(), StringComparison.OrdinalIgnoreCase))
            {
              try
              {
                if (!ftpHelper.DeleteFile(Path.GetFileName(file)))
                {
                  // A failed delete stops the run. The status is computed from the files handled
                  // so far, and the remaining files are not processed.
                  SetIntegrationExecutionStatus(integrationExecutionHistItem, IntegrationExecutionStatusIDList);
                  return StringResources.FTPFileDeleteFailed;
                }
              }
              catch (Exception ex)
              {
                SetIntegrationExecutionStatus(integrationExecutionHistItem, IntegrationExecutionStatusIDList);
                // A known delete-failure text is logged with the custom resource wording; any
                // other exception is logged with full detail.
                if (ex.Message.Contains(StringResources.FTPDeleteFileOriginal))
                {//Resource file alone is message to be logged in Integration Error Log
                  WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Process, StringResources.FTPDeleteFileCustom, string.Empty);
                }
                else
                {//Exception message and details is message to be logged in Integration Error Log
                  WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
                }
                return StringResources.FTPFileDeleteFailed;
              }
            }
            else if (fileLocation.Equals(FileLocation.SFTPServer.ToString(), StringComparison.OrdinalIgnoreCase))
            {
              try
              {
                string serverHostName_IPAddress;
                string serverUserName;
                string serverPassword;
                string serverPort;
                string sftpDirectoryLocation;
                string fileExtensionToCheck;
                string sshHostKeyFingerprint;

                // The same SFTP configuration is read again for each file, because the download
                // step's values were local to that branch.
                GetConfigurationKeyValues(_configurations, out serverHostName_IPAddress, out serverUserName, out serverPassword, out serverPort, out sftpDirectoryLocation, out fileExtensionToCheck, out sshHostKeyFingerprint);

                // The local path is passed in, and DeleteFileFromSFTP keeps only its file name,
                // which matches the remote name because downloads keep the original name.
                DeleteFileFromSFTP(serverHostName_IPAddress, serverUserName, serverPassword, serverPort, sftpDirectoryLocation, file, sshHostKeyFingerprint);
              }
              catch (Exception ex)
              {
                SetIntegrationExecutionStatus(integrationExecutionHistItem, IntegrationExecutionStatusIDList);
                WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
                return StringResources.SFTPFileDeleteFailed;
              }
            }
          }
          // Reached only when every file went through processing and deletion, so the status
          // reflects all files of the run.
          SetIntegrationExecutionStatus(integrationExecutionHistItem, IntegrationExecutionStatusIDList);

        }
        catch
        {
          // Any exception outside the per-file handling marks the run Failed before it is
          // rethrown.
          SetExecutionStatus(integrationExecutionHistItem);
          throw;
        }
        finally
        {
          _isProcessRunning = false;
        }
        // The last file's message is returned. For example, a first file that succeeds and a
        // second that finishes with errors gives ProcessCompletedWithErrors, while the saved
        // status is PartialSuccess.
        return errorMessage;
      }
      return StringResources.AnotherInstanceRunningAuto;
    }

    /// <summary>
    /// Combines the per-file statuses into one. For example, [Success, Success] gives Success,
    /// [Failed, Failed] gives Failed, [Success, Failed] or any list with a PartialSuccess gives
    /// PartialSuccess, and an empty list gives Failed.
    /// </summary>
    private static void SetIntegrationExecutionStatus(IntegrationExecutionHist integrationExecutionHistItem, List<int> IntegrationExecutionStatusIDList)
    {
      int sucessCount = IntegrationExecutionStatusIDList.Count(id => id.Equals(Convert.ToInt32(IntegrationExecutionStatus.Success)));
      int partialSuccessCount = IntegrationExecutionStatusIDList.Count(id => id.Equals(Convert.ToInt32(IntegrationExecutionStatus.PartialSuccess)));
      int failedCount = IntegrationExecutionStatusIDList.Count(id => id.Equals(Convert.ToInt32(IntegrationExecutionStatus.Failed)));
      int finalIntegrationStatus = 0;
      //If count is 0, import did not run, so treat as failed for all files
      //If datatable, integrationexecutionstatus and log are not empty, all files imported sucessfully => Success
      //If datatable, integrationexecutionstatus and log are not empty, all files failed => Failed
      //If datatable, integrationexecutionstatus and log are not empty, all files partially imported => Partial Success
      //If datatable, integrationexecutionstatus and log are not empty, some files imported and were successfulll others failed => Partial Success
      if (IntegrationExecutionStatusIDList.Count > 0)
      {
        // The list holds only the three status values, so a non-empty list always matches one of
        // these branches and the starting 0 is replaced.
        if (sucessCount.Equals(IntegrationExecutionStatusIDList.Count))
        {
          finalIntegrationStatus = Convert.ToInt32(IntegrationExecutionStatus.Success);
        }
        else if (failedCount.Equals(IntegrationExecutionStatusIDList.Count))
        {
          finalIntegrationStatus = Convert.ToInt32(IntegrationExecutionStatus.Failed);
        }
        else if (partialSuccessCount > 0 || (sucessCount > 0 && failedCount > 0))
        {
          finalIntegrationStatus = Convert.ToInt32(IntegrationExecutionStatus.PartialSuccess);
        }
      }
      else
      {
        finalIntegrationStatus = Convert.ToInt32(IntegrationExecutionStatus.Failed);
      }
      integrationExecutionHistItem.IntegrationExecutionStatusID = finalIntegrationStatus;
      integrationExecutionHistItem.Save();
    }

    /// <summary>
    /// Get the required keys values
    /// </summary>
    /// <param name="configuration">Integration Configurations</param>
    /// <param name="serverHostName_IPAddress">Server Host Name or IP Address</param>
    /// <param name="serverUserName">Server User Name</param>
    /// <param name="serverPassword">Server Password</param>
    /// <param name="serverPort">Server Port</param>
    /// <param name="sftpDirectoryLocation">SFTP Directory</param>
    /// <param name="fileExtensionToCheck">Export File Extension</param>
    /// <param name="sshHostKeyFingerprint">SSH Host Key Fingerprint</param>
    private static void GetConfigurationKeyValues(IntegrationConfigurationInfoList configuration, out string serverHostName_IPAddress, out string serverUserName, out string serverPassword, out string serverPort, out string sftpDirectoryLocation, out string fileExtensionToCheck, out string sshHostKeyFingerprint)
    {
      // The SFTP path uses the FTP key names; each missing key gives an empty string.
      serverHostName_IPAddress = configuration.Where(x => x.ConfigurationKeyName.Equals(_ftpServer)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
      serverUserName = configuration.Where(x => x.ConfigurationKeyName.Equals(_ftpUserName)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
      serverPassword = configuration.Where(x => x.ConfigurationKeyName.Equals(_ftpPassword)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
      serverPort = configuration.Where(x => x.ConfigurationKeyName.Equals(_ftpPort)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
      sftpDirectoryLocation = configuration.Where(x => x.ConfigurationKeyName.Equals(_ftpDownloadPath)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
      // The extension is fixed and is not read from the configuration.
      fileExtensionToCheck = "xml";
      sshHostKeyFingerprint = configuration.Where(x => x.ConfigurationKeyName.Equals(_sshHostKeyFingerprint)).Select(x => x.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();
    }

    /// <summary>
    ///  Create Archive, Success, Error and Log folders in the paths specified
    /// </summary>
    /// <param name="importArchiveFolder"></param>
    /// <param name="importLogPath"></param>
    /// <returns></returns>
    public static string CreateArchiveFolders(string importArchiveFolder, string importLogPath, int integrationID)
    {
      // Creates Archive, Success and Errors under the archive root, and Log under the log root. It
      // returns an empty string, or the last failure text.
      string errorMessage = string.Empty;
      try
      {
        // With an archive root R, this builds R\Archive, R\Success and R\Errors; the log folder
        // below becomes L\Log for a log root L.
        string importArchivePath = importArchiveFolder + _backSlash + _archive;
        string importSuccessPath = importArchiveFolder + _backSlash + _success;
        string importErrorsPath = importArchiveFolder + _backSlash + _errors;
        if (!Directory.Exists(importArchivePath))
        {
          // Each folder is checked separately, so a partly existing tree is completed rather than
          // rejected.
          Directory.CreateDirectory(importArchivePath);
        }
        if (!Directory.Exists(importSuccessPath))
        {
          Directory.CreateDirectory(importSuccessPath);
        }
        if (!Directory.Exists(importErrorsPath))
        {
          Directory.CreateDirectory(importErrorsPath);
        }
      }
      catch (Exception ex)
      {//Log into the Integration Log Tables
        // A failure is logged with technical detail and again as a plain Error-level entry with
        // the resource message.
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        errorMessage = StringResources.CannotCreateArchiveFolder;

        IntegrationLog integrationLog = FASTER.Business.Integration.IntegrationLog.NewIntegrationLog();
        integrationLog.IntegrationID = integrationID;
        integrationLog.IntegrationLogLevelID = Convert.ToInt32(IntegrationLogLevel.Error);
        integrationLog.Message = StringResources.CannotCreateArchiveFolder;
        integrationLog.Save();

      }
      // The log folder is attempted even if the archive folders failed. A failure here replaces
      // the earlier message, so only the log-folder text is returned.
      try
      {
        StringBuilder importLogPathBuilder = new StringBuilder(importLogPath);
        importLogPathBuilder.Append(_backSlash);
        importLogPathBuilder.Append(_log);
        string importLogFolder = importLogPathBuilder.ToString();
        if (!Directory.Exists(importLogFolder))
        {
          Directory.CreateDirectory(importLogFolder);
        }
      }
      catch (Exception ex)
      {
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        //Write to Integration Log table - Start
        errorMessage = StringResources.CannotCreateLogFolder;

        IntegrationLog integrationLog = FASTER.Business.Integration.IntegrationLog.NewIntegrationLog();
        integrationLog.IntegrationID = integrationID;
        integrationLog.IntegrationLogLevelID = Convert.ToInt32(IntegrationLogLevel.Error);
        integrationLog.Message = StringResources.CannotCreateLogFolder;
        integrationLog.Save();

        //Write to Integration Log table - End
      }
      return errorMessage;
    }
    #endregion

    #region Command

    /// <summary>
    /// Processes the Meter Import List
    /// </summary>
    /// <param name="meterImportList">The Meter Import List</param>
    public static MeterImportList ProcessImportList(MeterImportList meterImportList)
    {
      // Runs the command through the Csla data portal, which validates and inserts the unrejected
      // items, and returns the list held by the command after execution.
      return DataPortal.Execute<ProcessImportListCommand>(new ProcessImportListCommand(meterImportList)).ProcessedMeterImportList;
    }
    #endregion

    public bool? FetchSerialNumberSetting(FASTER.BusinessInfo.Integration.IntegrationConfigurationInfoList configurations)
    {
      // Reads UseVinSerial: Yes gives true and No gives false, both compared case-insensitively.
      // Anything else, including a missing key (empty string), gives null, which
      // ImportMeterAutomatic treats as invalid.
      var serialNumberSetting = configurations.Where(configuration => configuration.ConfigurationKeyName.Equals("UseVinSerial"))
          .Select(configuration => configuration.ConfigurationKeyValue).DefaultIfEmpty<string>(string.Empty).First();

      if (serialNumberSetting.Equals(StringResources.Yes, StringComparison.OrdinalIgnoreCase))
      {
        return true;
      }
      else if (serialNumberSetting.Equals(StringResources.No, StringComparison.OrdinalIgnoreCase))
      {
        return false;
      }
      return null;
    }

    /// <summary>
    /// Downloads the xml from the SFTP server and moves it to the ProcessFolder
    /// </summary>
    /// <param name="serverHostName_IPAddress"></param>
    /// <param name="serverUserName"></param>
    /// <param name="serverPassword"></param>
    /// <param name="sftpDirectoryLocation"></param>
    /// <param name="processFolderPath"></param>
    /// <param name="fileListToImport"></param>
    /// <param name="integrationID"></param>
    /// <returns></returns>
    public string DownloadFilesFromSFTP(string serverHostName_IPAddress, string serverUserName, string serverPassword, int serverPort, string sftpDirectoryLocation, string processFolderPath, List<string> fileListToImport, int integrationID, string sshHostKeyFingerprint, string fileNamePrefixToCheck = null, string fileExtensionToCheck = null, bool onlyDownloadFirstFile = false)
    {
      // Lists the remote folder, downloads every matching file into processFolderPath, and adds
      // each local path to fileListToImport. It returns an empty string on success or a failure
      // text.
      string errorMessage = string.Empty;
      try
      {

        // Declared dynamic because the WinSCP and SSH.NET file entries are different types; both
        // have Name and IsDirectory, which is all the filter below needs.
        IEnumerable<dynamic> sftpFiles = null;
        // Hides which client is in use, so the download loop is the same for both.
        Action<string, string> downloadFileAction = null;
        IDisposable sftpConnection = null;
        // A configured host key fingerprint selects a WinSCP session that is opened with that
        // fingerprint. Otherwise an SSH.NET SftpClient is used with the same host, port and
        // credentials.
        if (!string.IsNullOrWhiteSpace(sshHostKeyFingerprint))
        {
          SessionOptions sessionOptions = new SessionOptions
          {
            Protocol = Protocol.Sftp,
            HostName = serverHostName_IPAddress,
            PortNumber = Convert.ToInt32(serverPort),
            UserName = serverUserName,
            Password = serverPassword,
            SshHostKeyFingerprint = sshHostKeyFingerprint
          };
          Session session = new Session();

          session.Open(sessionOptions);
          sftpConnection = session;
          sftpFiles = session.ListDirectory(sftpDirectoryLocation).Files;
          downloadFileAction = (remotePath, localPath) =>
          {
            // Check throws when the transfer did not succeed, so a failed WinSCP download reaches
            // the catch in the loop below.
            session.GetFiles(remotePath, localPath).Check();
          };
        }
        else
        {
          SftpClient sftpClient = new SftpClient(serverHostName_IPAddress, serverPort, serverUserName, serverPassword);
          sftpClient.Connect();
          sftpConnection = sftpClient;
          sftpFiles = sftpClient.ListDirectory(sftpDirectoryLocation);
          downloadFileAction = (remotePath, localPath) =>
          {
            // The SSH.NET path opens the local file for writing and streams the remote file into
            // it.
            using (Stream fileStream = File.OpenWrite(localPath))
            {
              sftpClient.DownloadFile(remotePath, fileStream, null);
            }
          };
        }
        // Whichever connection was opened is disposed when the block ends, including on early
        // returns.
        using (sftpConnection)
        {
          // Keeps entries that are not directories, do not start with a dot (which removes "." and
          // ".."), and match the prefix and extension when these are given. With prefix Meter and
          // extension xml, Meter1.XML is kept while meter1.txt and Other.xml are dropped.
          var files = sftpFiles.Where(file => !file.IsDirectory && !file.Name.StartsWith(".") && (string.IsNullOrWhiteSpace(fileNamePrefixToCheck) || file.Name.StartsWith(fileNamePrefixToCheck, StringComparison.OrdinalIgnoreCase)) && (string.IsNullOrWhiteSpace(fileExtensionToCheck) || Path.GetExtension(file.Name)?.TrimStart('.').Equals(fileExtensionToCheck, StringComparison.OrdinalIgnoreCase))).ToList();
          // No matching file counts as an error, and the caller fails the run with it.
          if (!files.Any())
          {
            return StringResources.Err_SFTP_File_NotAvailable;
          }

          foreach (var file in files)
          {
            string fileName = file.Name;
            string destinationFilePath = Path.Combine(processFolderPath, fileName);
            // Path.Combine joins with a backslash on Windows, so the result is converted to
            // forward slashes for the remote path. For example, in plus a.xml gives in\a.xml,
            // which becomes in/a.xml.
            string sourceFilePath = Path.Combine(sftpDirectoryLocation, fileName).Replace(_backSlash, _forwardSlash);
            try
            {
              // The first failed download ends the method. Paths added before that stay in the
              // list, but the caller returns because the message is non-empty.
              downloadFileAction(sourceFilePath, destinationFilePath);
              fileListToImport.Add(destinationFilePath);
            }
            catch (Exception ex)
            {
              WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
              return StringResources.Err_SFTP_Connection_Failed;
            }
            // When set, only the first matching file is downloaded.
            if (onlyDownloadFirstFile)
            {
              break;
            }
          }
        }
      }
      catch (Exception ex)
      {
        // A connection or listing failure, including a bad fingerprint or bad credentials, is
        // reported as a connection failure.
        WriteIntegrationLog(integrationID, IntegrationLogLevel.Error, IntegrationLogMessageType.Technical, ExceptionDetail(ex), string.Empty);
        return StringResources.Err_SFTP_Connection_Failed;
      }
      return errorMessage;
    }

    /// <summary>
    /// Deletes the file from the SFTP Server
    /// </summary>
    /// <param name="serverHostName_IPAddress">Server Host Name or IP Address</param>
    /// <param name="serverUserName">Server User Name</param>
    /// <param name="serverPassword">Server Password</param>
    /// <param name="serverPort">Server Port</param>
    /// <param name="sftpDirectoryLocation">SFTP Directory</param>
    /// <param name="file">File Name to be deleted</param>
    /// <param name="sshHostKeyFingerprint">SSH Host Key Fingerprint</param>
    public void DeleteFileFromSFTP(string serverHostName_IPAddress, string serverUserName, string serverPassword, string serverPort, string sftpDirectoryLocation, string file, string sshHostKeyFingerprint)
    {
      // Only the file name part of the local path is joined to the remote folder, then converted
      // to forward slashes.
      string sourceFilePath = Path.Combine(sftpDirectoryLocation, Path.GetFileName(file)).Replace(_backSlash, _forwardSlash);
      // The same client choice as for downloading: WinSCP with the fingerprint when one is
      // configured, otherwise SSH.NET. Errors propagate to ImportMeterAutomatic, which reports a
      // delete failure.
      if (!string.IsNullOrWhiteSpace(sshHostKeyFingerprint))
      {
        SessionOptions sessionOptions = new SessionOptions
        {
          Protocol = Protocol.Sftp,
          HostName = serverHostName_IPAddress,
          PortNumber = Convert.ToInt32(serverPort),
          UserName = serverUserName,
          Password = serverPassword,
          SshHostKeyFingerprint = sshHostKeyFingerprint
        };
        using (Session session = new Session())
        {
          session.Open(sessionOptions);
          session.RemoveFile(sourceFilePath);
        }
      }
      else
      {
        // The port string is converted here, so a non-numeric port throws before any connection is
        // made.
        using (SftpClient sftpClient = new SftpClient(serverHostName_IPAddress, Convert.ToInt32(serverPort), serverUserName, serverPassword))
        {
          sftpClient.Connect();
          sftpClient.DeleteFile(sourceFilePath);
        }
      }
    }

    #region Server Code

    /// <summary>
    /// ProcessImportListCommand class
    /// </summary>
    [Serializable]
    private class ProcessImportListCommand : CommandBase<ProcessImportListCommand>
    {
      #region fields
      /// <summary>
      /// Gets the Processed MeterImportList
      /// </summary>
      public MeterImportList ProcessedMeterImportList
      {
        get
        {
          // Returns the same list the command was built with, after Process has updated its items.
          return meterImportList;
        }
      }
      /// <summary>
      /// The list to process; the command carries it through the data portal and back.
      /// </summary>
      private MeterImportList meterImportList;
      #endregion

      #region "Constructor"

      public ProcessImportListCommand(MeterImportList meterImportList)
      {
        this.meterImportList = meterImportList;
      }

      #endregion

      /// <summary>
      /// Csla calls this where the data portal executes the command; it processes the held list.
      /// </summary>
      protected override void DataPortal_Execute()
      {
        Process(meterImportList);
      }

      /// <summary>
      /// Same three-gate validation and insert as ProcessRecords, with these differences: items
      /// already rejected are skipped, asset identification (false) is always used, no organization
      /// list is passed, and the meter source ID is fetched on every call.
      /// </summary>
      private void Process(MeterImportList meterImportList)
      {
        try
        {
          string transactionStatus = string.Empty;
          string isMeterExist = string.Empty;
          Meter meter = Meter.NewMeter();
          int meterSourceID = IXLATOMeterSourceInfo.GetMeterSourceID(StringResources.MeterSourceType);
          foreach (MeterImport meterImport in meterImportList)
          {
            // Rejections made earlier, for example while reading, are kept and not retried.
            if (meterImport.IsRejected.Equals(false))
            {
              try
              {
                transactionStatus = meterImport.ValidateMeterTransactionFields(meterImport, false, false);
                if (string.IsNullOrEmpty(transactionStatus))
                {
                  // A null organization list is passed, so this meter lookup is not limited by the
                  // user's organizations.
                  meter = meterImport.GetMeter(meterImport, null, false);

                  isMeterExist = meterImport.ValidateFieldsInDB(meter, false);

                  if (string.IsNullOrEmpty(isMeterExist))
                  {
                    string message = meterImport.InsertMeterTransaction(meter, meterSourceID);
                    if (!string.IsNullOrEmpty(message))
                    {
                      meterImport.IsRejected = true;
                      meterImport.ErrorReason = message;
                    }
                  }
                  else
                  {
                    meterImport.IsRejected = true;
                    meterImport.ErrorReason = isMeterExist;
                  }
                }
                else
                {
                  meterImport.IsRejected = true;
                  meterImport.ErrorReason = transactionStatus;
                }

              }
              catch (Exception ex)
              {
                // An exception rejects only this item and appends its message to any existing
                // reason; the loop continues with the next item.
                meterImport.IsRejected = true;
                meterImport.ErrorReason = meterImport.ErrorReason + ex.Message;
              }
            }
          }
        }
        catch
        {
          throw;
        }
      }
    }
    #endregion
  }
}
