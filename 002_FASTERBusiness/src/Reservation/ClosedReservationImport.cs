using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FASTER.Application.Common;
using FASTER.Business.Integration;
using FASTER.BusinessInfo.Integration;
using FASTER.MotorPool.Membership;

namespace FASTER.Business.Reservation
{
    /// <summary>
    /// Class to handle closed reservation import
    /// </summary>
    public class ClosedReservationImport
    {
        #region Variables

        private const string _backSlash = "\\";
        private const string _searchPattern = "*csv";
        private const string _archive = "Archive";
        private const string _timeStampFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// Enum having the column index of the invers file data
        /// </summary>
        private enum InversFileColumns
        {
            Column_B_ResReservationNo = 1,
            Column_L_ResReservationFrom = 11,
            Column_M_ResReservationUntil = 12,
            Column_O_ResEquipmentID = 14,
            Column_AD_ResDepartmentNo = 29,
            Column_AV_TripEmployeeID = 47,
            Column_BB_TripLocation = 53,
            Column_BI_TripStart = 60,
            Column_BJ_TripStop = 61,
            Column_BK_TripStartOdometer = 62,
            Column_BL_TripStopOdometer = 63,
            Column_BV_BillTotalCost = 73,
        }

        #endregion

        #region Main Methods

        /// <summary>
        ///  Execute method to import data
        /// </summary>
        /// <param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        public void Execute(int integrationID)
        {
            try
            {
                //set initial status as In_Progress for the current integration id and get details
                SetExecutionStatus(integrationID, Convert.ToInt32(IntegrationExecutionStatus.In_Progress));
                // hasAnyError and hasAnyRecordImported together decide the final status in
                // SetStatusAndIntegrationLogEntry. Errors with at least one import give
                // Completed_With_Error, imports alone give Completed, and anything else gives
                // Failed.
                bool hasAnyError = false;
                bool hasAnyRecordImported = false;
                IntegrationConfigurationInfoList integrationConfigurationInfoList = IntegrationConfigurationInfoList.GetInfoList(integrationID);
                if (integrationConfigurationInfoList != null && integrationConfigurationInfoList.Count > 0)
                {
                    string archiveFolderPath = GetConfigurationValue(integrationConfigurationInfoList, StringResources.ArchiveFolderPathKeyName);
                    // These are StringBuilders because the folder path gets a backslash and the
                    // prefix gets the search pattern appended further down; the bare values are
                    // what the blank checks below test.
                    StringBuilder fileName = new StringBuilder(GetConfigurationValue(integrationConfigurationInfoList, StringResources.FilenamePrefixKeyName));
                    StringBuilder filePath = new StringBuilder(GetConfigurationValue(integrationConfigurationInfoList, StringResources.NetworkFilePathKeyName));
                    string timeZoneKeyName = GetConfigurationValue(integrationConfigurationInfoList, StringResources.TimezoneKeyNameKeyName);
                    string userName = GetConfigurationValue(integrationConfigurationInfoList, StringResources.MotorPoolUsernameKeyName);

                    // All five configuration values are required. GetConfigurationValue returns
                    // empty for a missing key, so a missing key and a blank value are treated the
                    // same way.
                    if (!string.IsNullOrWhiteSpace(archiveFolderPath) && !string.IsNullOrWhiteSpace(fileName.ToString())
                        && !string.IsNullOrWhiteSpace(filePath.ToString()) && !string.IsNullOrWhiteSpace(timeZoneKeyName)
                        && !string.IsNullOrWhiteSpace(userName.ToString()))
                    {
                        MotorPool.Membership.Membership membership = new MotorPool.Membership.Membership();
                        // The configured motor pool user name must validate before any file is
                        // touched. Otherwise the run fails without reading the folder.
                        if (membership.ValidateUser(userName))
                        {
                            //check all files (csv) from the folder path - only ones with the specific filename prefix provided in the configuration table
                            filePath.Append(_backSlash);
                            fileName.Append(_searchPattern);
                            // With prefix "INV" and path "\\share\in", this searches "\\share\in\"
                            // for "INV*csv". That matches every name starting with the prefix and
                            // ending in "csv", including names with no dot before "csv". The
                            // search covers the top folder only.
                            string[] filesInsideSourceDir = System.IO.Directory.GetFiles(filePath.ToString(), fileName.ToString());

                            //if some valid CSV files are available, loop through all the files and proceed further
                            if (filesInsideSourceDir != null && filesInsideSourceDir.Any())
                            {
                                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, string.Format(StringResources.FileListText, filesInsideSourceDir.Count()), string.Empty);
                                foreach (string file in filesInsideSourceDir)
                                {
                                    WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, string.Format(StringResources.ImportStartedForFileNameText, file), string.Empty);

                                    //Read all lines in the file
                                    string[] allDataRows = File.ReadAllLines(file);

                                    //if file has data, process the rows and split it to individual records for validation and processing
                                    if (allDataRows != null && allDataRows.Any())
                                    {
                                        //Validate first row to check if the columns provided in header is as per specification
                                        List<InversFileColumns> inversFileColumnsList = Enum.GetValues(typeof(InversFileColumns)).Cast<InversFileColumns>().ToList();
                                        int count = 0;

                                        //Split the header of column into respective columns and validate count matches with the specification count
                                        string[] headerList = allDataRows[0].Split(',');

                                        foreach (InversFileColumns invers in inversFileColumnsList)
                                        {
                                            // Column positions are zero-based, so enum value 1 is
                                            // spreadsheet column B and 73 is column BV. A header
                                            // cell counts only when it is non-blank at each
                                            // expected position. The header text itself is never
                                            // compared with the column names.
                                            if (Convert.ToInt32(invers) < headerList.Length && !string.IsNullOrWhiteSpace(Convert.ToString(headerList[Convert.ToInt32(invers)])))
                                            {
                                                count++;
                                            }
                                        }

                                        // The file is processed only when every enum column has a
                                        // non-blank header cell. Otherwise the whole file is
                                        // archived unread and the run is flagged with an error.
                                        if (count.Equals(inversFileColumnsList.Count))
                                        {
                                            //create a records for closed reservation command creation
                                            var records = new List<ClosedReservationCommand>();
                                            var reservationNumbers = new List<string>();

                                            // These are declared outside the row loop, so after
                                            // the loop they still hold the values from the last
                                            // row read.
                                            string column_B_ResReservationNo = null;
                                            string releasedFromDateObject = null;
                                            string releasedToDateObject = null;
                                            string column_O_ResEquipmentID = null;
                                            string column_AD_ResDepartmentNo = string.Empty;
                                            string column_AV_TripEmployeeID = null;
                                            string column_BB_TripLocation = null;
                                            string tripStart = null;
                                            string tripStop = null;
                                            string column_BV_BillTotalCost = null;

                                            //Begin to read from second row as first row has the column summary and verify
                                            for (int rowIndex = 1; rowIndex < allDataRows.Count(); rowIndex++)
                                            {
                                                // This flag only ever goes from true to false. Each
                                                // Read/Check helper below clears it and logs a
                                                // warning, so one row can log several problems
                                                // before it is rejected.
                                                bool isRecordValidForImport = true;

                                                //create closed reservation
                                                ClosedReservationCommand command = new ClosedReservationCommand();

                                                //Split the current row for data validation
                                                string[] allDatacolumns = allDataRows[rowIndex].Split(',');

                                                // A data row needs more fields than the highest
                                                // column index used (73). That means at least 74
                                                // comma-separated fields, so every fixed index read
                                                // below stays in range. A shorter row is logged and
                                                // skipped without stopping the file.
                                                if (allDatacolumns != null && allDatacolumns.Count() > Convert.ToInt32(InversFileColumns.Column_BV_BillTotalCost))
                                                {
                                                    //Read reservation number and set it as note subject
                                                    column_B_ResReservationNo = allDatacolumns[Convert.ToInt32(InversFileColumns.Column_B_ResReservationNo)];
                                                    // The note subject is set before the other fields
                                                    // are read, so the helpers' warning messages can
                                                    // quote the reservation number.
                                                    command.NoteSubject = string.Format("Res No: {0}", column_B_ResReservationNo);
                                                    CheckForNullAndEmpty(integrationID, column_B_ResReservationNo, "ResReservationNo", ref isRecordValidForImport);

                                                    //Read department number
                                                    column_AD_ResDepartmentNo = allDatacolumns[Convert.ToInt32(InversFileColumns.Column_AD_ResDepartmentNo)];
                                                    CheckForNullAndEmpty(integrationID, column_AD_ResDepartmentNo, "ResDepartmentNo", ref isRecordValidForImport);

                                                    //Read trip location
                                                    column_BB_TripLocation = allDatacolumns[Convert.ToInt32(InversFileColumns.Column_BB_TripLocation)];
                                                    CheckForNullAndEmpty(integrationID, column_BB_TripLocation, "TripLocation", ref isRecordValidForImport);

                                                    //Read employee id from file
                                                    ReadEmployeeIDFromFile(integrationID, allDatacolumns, command, ref column_AV_TripEmployeeID, ref isRecordValidForImport);

                                                    //Read asset number from the file
                                                    ReadAssetNumberFromFile(integrationID, allDatacolumns, command, ref column_O_ResEquipmentID, ref isRecordValidForImport);

                                                    //Read total charge
                                                    ReadTotalChargeFromFile(integrationID, allDatacolumns, command, ref column_BV_BillTotalCost, ref isRecordValidForImport);

                                                    //read dispatched meter from the file and validate
                                                    int dispatchMeter = 0;
                                                    ReadDispatchMeterFromFile(integrationID, allDatacolumns, command, ref isRecordValidForImport, ref dispatchMeter);

                                                    //read return meter from the file and validate
                                                    int returnMeter = 0;
                                                    ReadReturnMeterFromFile(integrationID, allDatacolumns, command, ref isRecordValidForImport, ref returnMeter);

                                                    //read released from from the file and validate
                                                    DateTime? releasedFromDate = null;
                                                    ReadDateTimeFromFile(integrationID, allDatacolumns, "ResReservationFrom", Convert.ToInt32(InversFileColumns.Column_L_ResReservationFrom), command, ref isRecordValidForImport, ref releasedFromDate, ref releasedFromDateObject);

                                                    //read released to from the file and validate
                                                    DateTime? releasedToDate = null;
                                                    ReadDateTimeFromFile(integrationID, allDatacolumns, "ResReservationUntil", Convert.ToInt32(InversFileColumns.Column_M_ResReservationUntil), command, ref isRecordValidForImport, ref releasedToDate, ref releasedToDateObject);

                                                    //read tripStart from the file and validate
                                                    DateTime? tripStartDate = null;
                                                    ReadDateTimeFromFile(integrationID, allDatacolumns, "TripStart", Convert.ToInt32(InversFileColumns.Column_BI_TripStart), command, ref isRecordValidForImport, ref tripStartDate, ref tripStart);

                                                    //read tripStop from the file and validate
                                                    DateTime? tripStopDate = null;
                                                    ReadDateTimeFromFile(integrationID, allDatacolumns, "TripStop", Convert.ToInt32(InversFileColumns.Column_BJ_TripStop), command, ref isRecordValidForImport, ref tripStopDate, ref tripStop);

                                                    // This is folded in after the field checks and again
                                                    // after the lookups, so a row rejected at either
                                                    // stage marks the run as having errors.
                                                    hasAnyError = hasAnyError || !isRecordValidForImport;

                                                    if (isRecordValidForImport)
                                                    {
                                                        command.TotalChargeActual = column_BV_BillTotalCost;
                                                        command.NoteBody = string.Format(StringResources.NoteBodyText, column_B_ResReservationNo, command.TotalChargeActual);
                                                        command.PickupLocationName = command.ReturnLocationName = column_BB_TripLocation;
                                                        command.DispatchMeterReading = dispatchMeter;
                                                        command.ReturnMeterReading = returnMeter;
                                                        // The department code is split on hyphens and the
                                                        // third part becomes both Department and
                                                        // AccountNumber. For example "10-20-3050" gives
                                                        // "3050". With fewer than three parts, such as
                                                        // "10-20", both are set to empty. A blank value
                                                        // cannot reach this point, because the earlier blank
                                                        // check already rejected the row.
                                                        string[] department = (!string.IsNullOrWhiteSpace(column_AD_ResDepartmentNo) ? column_AD_ResDepartmentNo : string.Empty).Split('-');
                                                        if (department.Count() > 2)
                                                        {
                                                            command.Department = command.AccountNumber = department[2];
                                                        }
                                                        else
                                                        {
                                                            command.Department = command.AccountNumber = string.Empty;
                                                        }

                                                        //Convert datetime columns into datetimeoffset by using timezone from the configuration tables.
                                                        DateTimeOffset? dateTimeOffset = ConvertDateTimeToDateTimeOffsetBasedOnTimeZone(integrationID, timeZoneKeyName, (releasedFromDate ?? DateTime.MinValue), ref isRecordValidForImport);
                                                        command.PickupDateTime = dateTimeOffset ?? DateTimeOffset.MinValue;

                                                        dateTimeOffset = ConvertDateTimeToDateTimeOffsetBasedOnTimeZone(integrationID, timeZoneKeyName, (releasedToDate ?? DateTime.MinValue), ref isRecordValidForImport);
                                                        command.ReturnDateTime = dateTimeOffset ?? DateTimeOffset.MinValue;

                                                        dateTimeOffset = ConvertDateTimeToDateTimeOffsetBasedOnTimeZone(integrationID, timeZoneKeyName, (tripStartDate ?? DateTime.MinValue), ref isRecordValidForImport);
                                                        command.DispatchedDateTime = dateTimeOffset ?? DateTimeOffset.MinValue;

                                                        dateTimeOffset = ConvertDateTimeToDateTimeOffsetBasedOnTimeZone(integrationID, timeZoneKeyName, (tripStopDate ?? DateTime.MinValue), ref isRecordValidForImport);
                                                        command.ActualReturnDateTime = dateTimeOffset ?? DateTimeOffset.MinValue;

                                                        //validate column_O_ResEquipmentID and fetch the VIN serial
                                                        FetchVinSerial(integrationID, column_O_ResEquipmentID, command, ref isRecordValidForImport);

                                                        //validate column_AV_TripEmployeeID and fetch MP User details
                                                        FetchMotorPoolUser(integrationID, column_AV_TripEmployeeID, command, ref isRecordValidForImport);

                                                        hasAnyError = hasAnyError || !isRecordValidForImport;

                                                        if (isRecordValidForImport)
                                                        {
                                                            records.Add(command);
                                                            reservationNumbers.Add(column_B_ResReservationNo);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    hasAnyError = true;
                                                    WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, string.Format(StringResources.InvalidRecordMessage, rowIndex), string.Empty);
                                                }
                                            }

                                            //Move the file to archive folder since the file is already read and processed
                                            MoveFileToArchiveFolder(archiveFolderPath, file);

                                            //Create closed reservation command and invokes ClosedReservationCommand Execute
                                            if (records != null && records.Count > 0)
                                            {
                                                int recordIndex = 0;
                                                foreach (ClosedReservationCommand archiveRecord in records)
                                                {
                                                    WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, string.Format(StringResources.ClosedReservationCreateText, archiveRecord.NoteSubject), string.Empty);

                                                    archiveRecord.NoteSubject = string.Format(StringResources.NoteSubjectText, reservationNumbers[recordIndex++]);
                                                    // Every imported record is created with Completed
                                                    // status.
                                                    archiveRecord.ReservationStatus = MotorPool.Common.Enumeration.ReservationStatus.Completed.ToString();
                                                    long? reservationID;
                                                    // ClosedReservationCommand.Execute returns the
                                                    // command with its warning and error lists. The new
                                                    // reservation id comes back through the out
                                                    // parameter and is used only in the success log.
                                                    ClosedReservationCommand command1 = ClosedReservationCommand.Execute(archiveRecord, out reservationID);

                                                    //Log the results
                                                    if (command1 != null)
                                                    {
                                                        if (command1.SuccessWithWarningMessages != null && command1.SuccessWithWarningMessages.Count > 0)
                                                        {
                                                            WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, StringResources.ListOfSuccessWithWarningText, string.Empty);
                                                            foreach (string successWarningMessages in command1.SuccessWithWarningMessages)
                                                            {
                                                                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, successWarningMessages, string.Empty);
                                                            }
                                                        }

                                                        //Validate for error messages
                                                        if (command1.ErrorMessages != null && command1.ErrorMessages.Count > 0)
                                                        {
                                                            hasAnyError = true;
                                                            WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, StringResources.ListOfErrorText, string.Empty);
                                                            foreach (string errorMessages in command1.ErrorMessages)
                                                            {
                                                                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, errorMessages, string.Empty);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            //if no erros occurs, log that the record is created successfully
                                                            hasAnyRecordImported = true;
                                                            WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, string.Format(StringResources.ClosedReservationCreatedSuccessfullyText, archiveRecord.NoteSubject, reservationID), string.Empty);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A file with a valid header but no importable rows
                                                // still counts as an error for the run.
                                                hasAnyError = true;
                                                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.NoRecordsToImportForFileText, file), string.Empty);
                                            }
                                        }
                                        else
                                        {
                                            //Move the file to archive folder since the file is not having the expected columns
                                            MoveFileToArchiveFolder(archiveFolderPath, file);

                                            hasAnyError = true;
                                            WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FileHeaderIsNotProperFormatText, file), string.Empty);
                                        }
                                    }
                                    else
                                    {
                                        //Move the file to archive folder since the file has no data
                                        MoveFileToArchiveFolder(archiveFolderPath, file);

                                        hasAnyError = true;
                                        WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FileHeaderIsNotProperFormatText, file), string.Empty);
                                    }
                                }

                                //verify any error occured, to make sure that exceptions are not raised to the timeout scheduler so that the script will end its execution 
                                SetStatusAndIntegrationLogEntry(integrationID, hasAnyError, hasAnyRecordImported);
                            }
                            else
                            {
                                IntegrationLogForFailure(integrationID, StringResources.Err_Network_File_NotAvailable);
                            }
                        }
                        else
                        {
                            IntegrationLogForFailure(integrationID, string.Format(StringResources.UserInvalidText, userName));
                        }
                    }
                    else
                    {
                        IntegrationLogForFailure(integrationID, StringResources.IntegrationConfigurationNotAvailableText);
                    }
                }
                else
                {
                    IntegrationLogForFailure(integrationID, StringResources.IntegrationConfigurationNotAvailableText);
                }
            }
            catch (Exception exception)
            {
                //Write errors to exception/workflow files and do not raise the exception 
                Logger.Error(exception.Message);
                IntegrationLogForFailure(integrationID, exception.Message);
            }
        }

        #region Private Methods

        /// <summary>
        ///	Method: GetConfigurationValue
        ///	Desc: to show read details from db (config key value) for processing
        /// </summary> 
        ///<param name="integrationConfigurationInfoList">integrationConfigurationInfoList is the data the import process needs for validating and processing the data</param>
        ///<param name="keyNameToFilter">keyNameToFilter is a string data type having the key name to filter for particular value</param>
        ///<returns>Returns the configuration value for the configuration key specified</returns>

        private static string GetConfigurationValue(IntegrationConfigurationInfoList integrationConfigurationInfoList, string keyNameToFilter)
        {
            // Key names are matched ignoring case, and the first match wins when a key appears
            // more than once.
            var searchValue = integrationConfigurationInfoList.FirstOrDefault(item => item.ConfigurationKeyName.Equals(keyNameToFilter, StringComparison.OrdinalIgnoreCase));

            if (searchValue != null)
            {
                return searchValue.ConfigurationKeyValue;
            }
            else
            {
                // A missing key returns an empty string, not null, so callers need only the blank
                // checks.
                return string.Empty;
            }
        }

        /// <summary>
        ///	Method: ReadDateTimeFromFile
        ///	Desc: to read the datetime from the current record from specified columnname
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="alldatacolumns">alldatacolumns is a string data type having all the columns in the specified row</param>
        /// <param name="fieldName">fieldName is a string type having the field name of the specific column for logging purposes</param>
        /// <param name="inversFileColumnIndex">inversFileColumnIndex is a integerData type having the column index in as per the integration specification</param>
        /// <param name="command">command is a ClosedReservationCommand data type having the additional data for the newly to be created closed reservation</param>
        /// <param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>
        /// <param name="dateTime">dateTime is a DateTime data type by reference used to convert the string value into datetime and validate if everything is fine</param>
        /// <param name="dateTimeObject">dateTimeObject is a string data type by reference to read the value and use later</param>

        private static void ReadDateTimeFromFile(int integrationID, string[] alldatacolumns, string fieldName, int inversFileColumnIndex, ClosedReservationCommand command, ref bool isRecordValidForImport, ref DateTime? dateTime, ref string dateTimeObject)
        {
            // The raw text is handed back through dateTimeObject whether or not it parses. The
            // parsed value is null when the text is blank or invalid.
            dateTimeObject = alldatacolumns[inversFileColumnIndex];
            dateTime = ValidateDateTimeFormat(integrationID, dateTimeObject, fieldName, command, ref isRecordValidForImport);
        }

        /// <summary>
        ///	Method: ReadReturnMeterFromFile
        ///	Desc: to read the return meter value from the current record
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="alldatacolumns">alldatacolumns is a string data type having all the columns in the specified row</param>
        /// <param name="command">command is a ClosedReservationCommand data type having the additional data for the newly to be created closed reservation</param>
        /// <param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>
        /// <param name="returnMeterReading">returnMeterReading is a integerData type by reference used to convert the read return meter value into int and validate if everything is fine</param>
        /// <returns>Returns the return meter value as string</returns>

        private static string ReadReturnMeterFromFile(int integrationID, string[] alldatacolumns, ClosedReservationCommand command, ref bool isRecordValidForImport, ref int returnMeterReading)
        {
            string column_BL_TripStopOdometer = alldatacolumns[Convert.ToInt32(InversFileColumns.Column_BL_TripStopOdometer)];
            // int.TryParse uses the current culture and accepts only whole numbers. Values such as
            // "12.5", "", or anything above int.MaxValue fail and reject the row. On failure the
            // out value is 0.
            if (!int.TryParse(column_BL_TripStopOdometer, out returnMeterReading))
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FieldFormatInvalidText, "TripStopOdometer", command.NoteSubject), string.Empty);
            }

            // The raw text is returned, but the caller uses only the parsed value.
            return column_BL_TripStopOdometer;
        }

        /// <summary>
        ///	Method: ReadDispatchMeterFromFile
        ///	Desc: to read the dispatch meter value from the current record
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="alldatacolumns">alldatacolumns is a string data type having all the columns in the specified row</param>
        /// <param name="command">command is a ClosedReservationCommand data type having the additional data for the newly to be created closed reservation</param>
        /// <param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>
        /// <param name="dispatchMeterReading">dispatchMeterReading is a integerData type by reference used to convert the read dispatch meter value into int and validate if everything is fine</param>
        /// <returns>Returns the dispatch meter value as string</returns>

        private static string ReadDispatchMeterFromFile(int integrationID, string[] alldatacolumns, ClosedReservationCommand command, ref bool isRecordValidForImport, ref int dispatchMeterReading)
        {
            string column_BK_TripStartOdometer = alldatacolumns[Convert.ToInt32(InversFileColumns.Column_BK_TripStartOdometer)];
            // The same whole-number rule applies as for the return meter. A reading such as
            // "45000" parses, while "45,000" fails.
            if (!int.TryParse(column_BK_TripStartOdometer, out dispatchMeterReading))
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FieldFormatInvalidText, "TripStartOdometer", command.NoteSubject), string.Empty);
            }
            return column_BK_TripStartOdometer;
        }

        /// <summary>
        ///	Method: ReadTotalChargeFromFile
        ///	Desc: to read the total charge value from the current record
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="alldatacolumns">alldatacolumns is a string data type having all the columns in the specified row</param>
        /// <param name="command">command is a ClosedReservationCommand data type having the additional data for the newly to be created closed reservation</param>
        /// <param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>
        /// <param name="column_BV_BillTotalCost">column_BV_BillTotalCost is a string data type by reference used to convert it as decimal</param>

        private static void ReadTotalChargeFromFile(int integrationID, string[] alldatacolumns, ClosedReservationCommand command, ref string column_BV_BillTotalCost, ref bool isRecordValidForImport)
        {
            column_BV_BillTotalCost = alldatacolumns[Convert.ToInt32(InversFileColumns.Column_BV_BillTotalCost)];
            // A blank charge is logged twice: once as empty here and once as an invalid format
            // below, because TryParse also fails on blank input.
            CheckForNullAndEmpty(integrationID, column_BV_BillTotalCost, "BillTotalCost", ref isRecordValidForImport);

            decimal wert;
            // The parsed value is used only to validate. The charge is passed on as the original
            // text, and the current culture decides whether "12.50" or "12,50" is accepted.
            if (!decimal.TryParse(column_BV_BillTotalCost, out wert))
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FieldFormatInvalidText, "BillTotalCost", command.NoteSubject), string.Empty);
            }
        }

        /// <summary>
        ///	Method: ReadAssetNumberFromFile
        ///	Desc: to read the asset number from the file for validation
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="alldatacolumns">alldatacolumns is a string data type having all the columns in the specified row</param>
        /// <param name="command">command is a ClosedReservationCommand data type having the additional data for the newly to be created closed reservation</param>
        /// <param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>
        /// <param name="column_O_ResEquipmentID">column_O_ResEquipmentID is a string data type by reference to have the asset number and after asset number validation has done</param>

        private static void ReadAssetNumberFromFile(int integrationID, string[] alldatacolumns, ClosedReservationCommand command, ref string column_O_ResEquipmentID, ref bool isRecordValidForImport)
        {
            column_O_ResEquipmentID = alldatacolumns[Convert.ToInt32(InversFileColumns.Column_O_ResEquipmentID)];
            if (string.IsNullOrWhiteSpace(column_O_ResEquipmentID))
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FieldNullOrEmptyText, "ResEquipmentID", command.NoteSubject), string.Empty);
                return;
            }

            // Equipment ids longer than 20 characters are rejected. The empty check returns early,
            // so only one warning is logged for a blank id.
            if (column_O_ResEquipmentID.Length > 20)
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.MaxLengthValidationMessage, "ResEquipmentID", 20), string.Empty);
            }
        }

        /// <summary>
        ///	Method: ReadEmployeeIDFromFile
        ///	Desc: to read the employee id from the file for validation
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="alldatacolumns">alldatacolumns is a string data type having all the columns in the specified row</param>
        /// <param name="command">command is a ClosedReservationCommand data type having the additional data for the newly to be created closed reservation</param>
        /// <param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>
        /// <param name="column_AV_TripEmployeeID">column_AV_TripEmployeeID is a string data type by reference to have the employee id and after employee id validation has done</param>

        private static void ReadEmployeeIDFromFile(int integrationID, string[] alldatacolumns, ClosedReservationCommand command, ref string column_AV_TripEmployeeID, ref bool isRecordValidForImport)
        {
            column_AV_TripEmployeeID = alldatacolumns[Convert.ToInt32(InversFileColumns.Column_AV_TripEmployeeID)];
            if (string.IsNullOrWhiteSpace(column_AV_TripEmployeeID))
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FieldNullOrEmptyText, "TripEmployeeID", command.NoteSubject), string.Empty);
                return;
            }
            // Employee ids longer than 15 characters are rejected.
            if (column_AV_TripEmployeeID.Length > 15)
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.MaxLengthValidationMessage, "TripEmployeeID", 15), string.Empty);
            }
        }
        /// <summary>
        ///	Method: CheckForNullAndEmpty
        ///	Desc: to check for null and empty condtions for system provided values from file for the mandatory columns and update the status
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="valueToCheck">valueToCheck is a string data type having the data to be check for null and empty and update flag based on condtions</param>
        /// <param name="fieldName">fieldName is a string type having the field name of the specific column for logging purposes</param>
        ///<param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>

        private static void CheckForNullAndEmpty(int integrationID, string valueToCheck, string fieldName, ref bool isRecordValidForImport)
        {
            // Whitespace-only values count as empty. The warning names the field but not the
            // reservation.
            if (string.IsNullOrWhiteSpace(valueToCheck))
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FieldNullOrEmptyMessage, fieldName), string.Empty);
            }
        }

        /// <summary>
        ///	Method: FetchMotorPoolUser
        ///	Desc: to read the motorpool username for validation based on the employee id from the file
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="column_AV_TripEmployeeID">column_AV_TripEmployeeID is a string data type having the employee id to validate and read the motorpool username</param>
        /// <param name="command">command is a ClosedReservationCommand data type having the additional data for the newly to be created closed reservation</param>
        ///<param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>

        private static void FetchMotorPoolUser(int integrationID, string column_AV_TripEmployeeID, ClosedReservationCommand command, ref bool isRecordValidForImport)
        {
            // The person is looked up by employee id alone. Exactly one match is required, because
            // zero or several matches would not identify which motor pool user to set on the
            // reservation.
            Application.TableLookup.PersonInfoList personInfoList = Application.TableLookup.PersonInfoList.GetInfoList(string.Empty, string.Empty, string.Empty, column_AV_TripEmployeeID, string.Empty, string.Empty, true, true, PersonApiValidations.None);
            if (personInfoList == null || personInfoList.Count == 0)
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.EmployeeIDNotAvailableText, column_AV_TripEmployeeID), string.Empty);
                return;
            }
            else if (personInfoList.Count > 1)
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.MoreThanOneEmployeeText, column_AV_TripEmployeeID), string.Empty);
                return;
            }

            // The matched person's motor pool user name becomes the reservation's customer.
            command.CustomerUserName = personInfoList[0].MotorPoolUserName;
        }

        /// <summary>
        /// Method to fetch the VIN Serial value for AssetNumber in Invers
        /// </summary>
        private static void FetchVinSerial(int integrationID, string column_O_ResEquipmentID, ClosedReservationCommand command, ref bool isRecordValidForImport)
        {
            // The asset is looked up by asset number with no status or organisation filter.
            // Exactly one match is required before its serial number is used as the VIN.
            FASTER.BusinessInfo.Asset.AssetApiInfoList assetApiInfoList = FASTER.BusinessInfo.Asset.AssetApiInfoList.GetInfoList(new FASTER.Application.Common.AssetApiCriteria()
            {
                AssetNumber = column_O_ResEquipmentID,
                UserID = 0,
                AssetStatusList = null,
                AssetOrganization = null,
                ReturnCUUsage = true,
                IncludeCUUsageAsset = true,
                HasCUUsagePermission = true,
                ApiValidation = FASTER.Application.Common.AssetAPIValidations.None
            });
            if (assetApiInfoList == null || assetApiInfoList.Count == 0)
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.AssetNumberNotAvailableText, column_O_ResEquipmentID), string.Empty);
                return;
            }
            else
            {
                if (assetApiInfoList.Count > 1)
                {
                    isRecordValidForImport = false;
                    WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.MoreThanOneAssetText, column_O_ResEquipmentID), string.Empty);
                    return;
                }
            }

            command.VinSerial = assetApiInfoList[0].AssetInfo.SerialNumber;
        }

        /// <summary>
        /// Method to validate the datetime format
        /// </summary>
        /// <param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="dateTimeStringToValidate"> dateTimeStringToValidate is a string data type to validate date time</param>
        /// <param name="fieldName">fieldName is a string type having the field name of the specific column for logging purposes</param>
        /// <param name="command">command is a ClosedReservationCommand data type having the additional data for the newly to be created closed reservation</param>
        /// <param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>
        /// <returns>Returns DateTime? after validate the string</returns>

        private static DateTime? ValidateDateTimeFormat(int integrationID, string dateTimeStringToValidate, string fieldName, ClosedReservationCommand command, ref bool isRecordValidForImport)
        {
            DateTime? returndatetime = null;

            try
            {
                // A blank date is reported as empty rather than as a format error. Only non-blank
                // text is parsed.
                if (!string.IsNullOrWhiteSpace(dateTimeStringToValidate))
                {
                    // An exact format match is required. Any difference in the text, such as
                    // missing leading zeros or seconds that the format does not expect, makes
                    // ParseExact fail.
                    returndatetime = CheckDateTimeFormat(dateTimeStringToValidate, StringResources.DateTimeFormat_MMddyyyy_HHmm);

                    if (returndatetime == null)
                    {
                        isRecordValidForImport = false;
                        WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FieldFormatInvalidText, fieldName, command.NoteSubject), string.Empty);
                    }
                }
                else
                {
                    isRecordValidForImport = false;
                    WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, string.Format(StringResources.FieldNullOrEmptyText, fieldName, command.NoteSubject), string.Empty);
                }
            }
            catch (Exception exception)
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, exception.Message, string.Empty);
            }

            return returndatetime;
        }

        /// <summary>
        /// Method to parse the datetime string with the exact format
        /// </summary>
        /// <param name="dateTimeString">dateTimeString is a string data type having the datetime to parse</param>
        /// <param name="dateTimeFormat">dateTimeFormat is a string data type having the expected format</param>
        /// <returns>Returns the parsed DateTime? or null when the format does not match</returns>

        private static DateTime? CheckDateTimeFormat(string dateTimeString, string dateTimeFormat)
        {
            try
            {
                // A null provider means the current culture's date separators and designators
                // apply. Only FormatException is turned into null; any other exception goes to the
                // caller's catch.
                return DateTime.ParseExact(dateTimeString, dateTimeFormat, null);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Method to convert datetime to datetimeoffset based on timezone
        /// </summary>
        /// <param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="timeZoneKeyName">timeZoneKeyName is a string data type having the time zone key name</param>
        /// <param name="dateTimeToConvert">dateTimeToConvert is a DateTime type having the input datetime to be converted</param>
        /// <param name="isRecordValidForImport">isRecordValidForImport is a bool data type by reference which when set as false will not process further</param>
        /// <returns>Returns the DateTimeOffset? after conversion</returns>

        private static DateTimeOffset? ConvertDateTimeToDateTimeOffsetBasedOnTimeZone(int integrationID, string timeZoneKeyName, DateTime dateTimeToConvert, ref bool isRecordValidForImport)
        {
            DateTimeOffset? dateTimeOffSet = null;

            try
            {
                // The time zone id comes from configuration and must name a zone installed on the
                // server. An unknown id throws, and the row is rejected with the exception message
                // logged.
                TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneKeyName);
                // The offset applied is the zone's offset for that date, including daylight saving
                // time. For example, a zone with a base offset of -5 hours turns 14:30 in winter
                // into 14:30 -05:00.
                dateTimeOffSet = new DateTimeOffset(dateTimeToConvert, timeZoneInfo.GetUtcOffset(dateTimeToConvert));
            }
            catch (Exception exception)
            {
                isRecordValidForImport = false;
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, exception.Message, string.Empty);
            }
            return dateTimeOffSet;
        }

        /// <summary>
        ///	Method: MoveFileToArchiveFolder
        ///	Desc: to create the archive folder and move the files after processing
        /// </summary> 
        ///<param name="archiveFolderPath">archiveFolderPath is a string data type having the archive folder path</param>
        ///<param name="file">file is a string data type having the file path</param> 

        private static void MoveFileToArchiveFolder(string archiveFolderPath, string file)
        {
            // Archived files go into an "Archive" subfolder under the configured path, which is
            // created on first use.
            string archivePath = archiveFolderPath + _backSlash + _archive;

            //create archive folder if not exists
            if (!System.IO.Directory.Exists(archivePath))
            {
                System.IO.Directory.CreateDirectory(archivePath);
            }

            //Add a timestamp to the file name
            string fileName = Path.GetFileNameWithoutExtension(file) + "_" + DateTime.Now.ToString(_timeStampFormat) + Path.GetExtension(file);
            string finalPathtoMove = archivePath + _backSlash + fileName;

            //check if destination files already exists and delete it
            if (File.Exists(finalPathtoMove))
            {
                File.Delete(finalPathtoMove);
            }

            //Move the file to archive folder as the file is processed
            File.Move(file, finalPathtoMove);
        }

        /// <summary>
        ///	Method: IntegrationLogForFailure
        ///	Desc: to update the integration log and status while failure cases
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        ///<param name="messageToLog">messageToLog is a string data type having the message to be logged</param>

        private static void IntegrationLogForFailure(int integrationID, string messageToLog)
        {
            // Failures are always logged at Warning level before the status is set to Failed.
            WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, messageToLog, string.Empty);
            SetExecutionStatus(integrationID, Convert.ToInt32(IntegrationExecutionStatus.Failed));
        }

        /// <summary>
        ///	Method: SetExecutionStatus
        ///	Desc: to update the integration execution status
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        ///<param name="integrationExecutionStatusID">integrationExecutionStatusID is a integerData type having the integration status id</param>

        private static void SetExecutionStatus(int integrationID, int integrationExecutionStatusID)
        {
            // Each call creates and saves a new history record, so the execution history keeps
            // every status change in order.
            IntegrationExecutionHist integrationExecutionHist = IntegrationExecutionHist.NewIntegrationExecutionHist(null);

            integrationExecutionHist.IntegrationID = integrationID;
            integrationExecutionHist.IntegrationExecutionStatusID = integrationExecutionStatusID;

            integrationExecutionHist.Save();
        }

        /// <summary>
        ///	Method: WriteIntegrationLog
        ///	Desc: to write integration log based on the values passed as parameters
        /// </summary> 
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        ///<param name="integrationLogLevel">integrationLogLevel is a IntegrationLogLevel data type having the log level as enum</param>
        ///<param name="messageType">messageType is a IntegrationLogMessageType data type having the message type for the log creation</param>
        ///<param name="message">message is a string data type having the message details</param>
        ///<param name="transactionData">transactionData is a string data type having the data from the record</param>

        private static void WriteIntegrationLog(int integrationID, Application.Common.IntegrationLogLevel integrationLogLevel, IntegrationLogMessageType messageType, string message, string transactionData)
        {
            // Each call saves one log row immediately, so entries written before a later exception
            // are kept.
            IntegrationLog integrationLog = IntegrationLog.NewIntegrationLog();

            integrationLog.IntegrationID = integrationID;
            integrationLog.IntegrationLogLevelID = (int)integrationLogLevel;
            integrationLog.IntegrationLogMessageTypeID = (int)messageType;
            integrationLog.TransactionData = transactionData;
            integrationLog.Message = message;

            integrationLog.Save();
        }

        /// <summary>
        ///	Method: SetStatusAndIntegrationLogEntry
        ///	Desc: to update the integration execution status and logging
        /// </summary>
        ///<param name="integrationID">integrationID is a integerData type for Temeout specific integration Creation and Execution</param>
        /// <param name="hasAnyErrorOccured">hasAnyErrorOccured is a bool data type to verify if the import/process has any error while processing for the current record</param> 
        /// <param name="hasAnyRecordImported">hasAnyRecordImported is a bool data type to verify if the import/process is cpmpleted successfully or not</param> 

        private static void SetStatusAndIntegrationLogEntry(int integrationID, bool hasAnyErrorOccured, bool hasAnyRecordImported)
        {
            // The non-short-circuit "&" is used, but both operands are plain bools, so the result
            // is the same as with "&&".
            if (hasAnyErrorOccured & hasAnyRecordImported)
            {
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, StringResources.ClosedReservationImportCompletedWithErrorText, string.Empty);
                SetExecutionStatus(integrationID, Convert.ToInt32(IntegrationExecutionStatus.Completed_With_Error));
            }
            else if (!hasAnyErrorOccured & hasAnyRecordImported)
            {
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Information, IntegrationLogMessageType.Import, StringResources.ClosedReservationImportCompletedText, string.Empty);
                SetExecutionStatus(integrationID, Convert.ToInt32(IntegrationExecutionStatus.Completed));
            }
            else
            {
                WriteIntegrationLog(integrationID, Application.Common.IntegrationLogLevel.Warning, IntegrationLogMessageType.Import, StringResources.ClosedReservationImportFailedText, string.Empty);
                SetExecutionStatus(integrationID, Convert.ToInt32(IntegrationExecutionStatus.Failed));
            }
        }

        #endregion

        #endregion
    }
}
