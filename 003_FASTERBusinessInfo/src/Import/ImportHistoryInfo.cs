/*
 * Loads one read-only import history record through the CSLA data portal: file, module, entity,
 * start and end times, status, record counts, download path, file error and creator. GetInfo hands
 * the ID to DataPortal.Fetch, which creates an instance and runs DataPortal_Fetch. That method
 * calls the integration.ImportHistoryGet stored procedure and copies the first row into the
 * properties through the shared Fetch mapper. The internal reader constructor reuses the same
 * mapper, so a list can build one item per row of a reader it already has open.
 */
using System;
using System.Security;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Import
{
    /// <summary>
    /// Every property has a private setter that calls LoadProperty, so values are set only while a
    /// row is mapped, and callers cannot change them afterwards.
    /// </summary>
    [Serializable]
    public class ImportHistoryInfo : ReadOnlyBase<ImportHistoryInfo>
    {
        /// <summary>
        /// Each PropertyInfo registers a field with CSLA's property manager. The getter reads it
        /// through GetProperty, and the private setter stores it with LoadProperty, which skips the
        /// authorization check that SetProperty would run.
        /// </summary>
        public static readonly PropertyInfo<int> ImportHistoryIDProperty = RegisterProperty<int>(c => c.ImportHistoryID);
        public int ImportHistoryID
        {
            get { return GetProperty(ImportHistoryIDProperty); }
            private set { LoadProperty(ImportHistoryIDProperty, value); }
        }
        public static readonly PropertyInfo<int> ImportIDProperty = RegisterProperty<int>(c => c.ImportID);
        public int ImportID
        {
            get { return GetProperty(ImportIDProperty); }
            private set { LoadProperty(ImportIDProperty, value); }
        }
        public static readonly PropertyInfo<string> ImportFileProperty = RegisterProperty<string>(c => c.ImportFile);
        public string ImportFile
        {
            get { return GetProperty(ImportFileProperty); }
            private set { LoadProperty(ImportFileProperty, value); }
        }
        public static readonly PropertyInfo<string> ModuleProperty = RegisterProperty<string>(c => c.Module);
        public string Module
        {
            get { return GetProperty(ModuleProperty); }
            private set { LoadProperty(ModuleProperty, value); }
        }
        public static readonly PropertyInfo<string> EntityProperty = RegisterProperty<string>(c => c.Entity);
        public string Entity
        {
            get { return GetProperty(EntityProperty); }
            private set { LoadProperty(EntityProperty, value); }
        }
        /// <summary>
        /// StartDate, EndDate and CreatedDate are stored only after passing through
        /// Function.ToLocalTime in Fetch, so they hold whatever that conversion returns rather than
        /// the raw column value.
        /// </summary>
        public static readonly PropertyInfo<DateTime> StartDateProperty = RegisterProperty<DateTime>(c => c.StartDate);
        public DateTime StartDate
        {
            get { return GetProperty(StartDateProperty); }
            private set { LoadProperty(StartDateProperty, value); }
        }
        public static readonly PropertyInfo<DateTime> EndDateProperty = RegisterProperty<DateTime>(c => c.EndDate);
        public DateTime EndDate
        {
            get { return GetProperty(EndDateProperty); }
            private set { LoadProperty(EndDateProperty, value); }
        }
        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            private set { LoadProperty(StatusProperty, value); }
        }
        /// <summary>
        /// The three counts are read as separate columns, and nothing in this class checks that
        /// SuccessRecords plus ErroredRecords equals TotalRecords.
        /// </summary>
        public static readonly PropertyInfo<int> TotalRecordsProperty = RegisterProperty<int>(c => c.TotalRecords);
        public int TotalRecords
        {
            get { return GetProperty(TotalRecordsProperty); }
            private set { LoadProperty(TotalRecordsProperty, value); }
        }
        public static readonly PropertyInfo<int> SuccessRecordsProperty = RegisterProperty<int>(c => c.SuccessRecords);
        public int SuccessRecords
        {
            get { return GetProperty(SuccessRecordsProperty); }
            private set { LoadProperty(SuccessRecordsProperty, value); }
        }
        public static readonly PropertyInfo<int> ErroredRecordsProperty = RegisterProperty<int>(c => c.ErroredRecords);
        public int ErroredRecords
        {
            get { return GetProperty(ErroredRecordsProperty); }
            private set { LoadProperty(ErroredRecordsProperty, value); }
        }
        public static readonly PropertyInfo<string> DownloadFilePathProperty = RegisterProperty<string>(c => c.DownloadFilePath);
        public string DownloadFilePath
        {
            get { return GetProperty(DownloadFilePathProperty); }
            private set { LoadProperty(DownloadFilePathProperty, value); }
        }
        public static readonly PropertyInfo<string> FileErrorProperty = RegisterProperty<string>(c => c.FileError);
        public string FileError
        {
            get { return GetProperty(FileErrorProperty); }
            private set { LoadProperty(FileErrorProperty, value); }
        }
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// The data portal creates the instance through this constructor before calling
        /// DataPortal_Fetch, so outside code has to go through GetInfo.
        /// </summary>
        private ImportHistoryInfo()
        {
        }

        /// <summary>
        /// Builds an item from a reader that the caller already positioned on a row with Read,
        /// without making its own database call; the caller keeps ownership of the reader.
        /// </summary>
        internal ImportHistoryInfo(SafeDataReader reader)
        {
            Fetch(reader);
        }

        /// <summary>
        /// Returns true unconditionally, so the permission check in each factory method passes as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// DataPortal.Fetch picks the DataPortal_Fetch overload whose parameter type matches the
        /// argument, here int. When no row matches, the call still returns an object whose
        /// properties hold their default values; it does not return null.
        /// </summary>
        public static ImportHistoryInfo GetInfo(int ImportHistoryID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ImportHistory"));
            }

            return DataPortal.Fetch<ImportHistoryInfo>(ImportHistoryID);
        }

        /// <summary>
        /// Only the first row is read. Any extra rows are ignored, and an empty result leaves every
        /// property unloaded.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.ImportHistoryGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_ImportHistoryID", criteria));
                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Columns are looked up by name, so a column missing from the procedure's result set makes
        /// the reader throw. SafeDataReader turns database NULLs into type defaults, for example an
        /// empty string, 0 or DateTime.MinValue; a NULL EndDate therefore reaches ToLocalTime as
        /// MinValue.
        /// </summary>
        private void Fetch(SafeDataReader reader)
        {
            ImportHistoryID = reader.GetInt32("ImportHistoryID");
            ImportID = reader.GetInt32("ImportID");
            ImportFile = reader.GetString("ImportFile");
            Module = reader.GetString("Module");
            Entity = reader.GetString("Entity");
            StartDate = Function.ToLocalTime(reader.GetDateTime("StartDate"));
            EndDate = Function.ToLocalTime(reader.GetDateTime("EndDate"));
            Status = reader.GetString("Status");
            TotalRecords = reader.GetInt32("TotalRecords");
            SuccessRecords = reader.GetInt32("SuccessRecords");
            ErroredRecords = reader.GetInt32("ErroredRecords");
            DownloadFilePath = reader.GetString("DownloadFilePath");
            FileError = reader.GetString("FileError");
            CreatedDate = Function.ToLocalTime(reader.GetDateTime("CreatedDate"));
            CreatedUserID = reader.GetInt32("CreatedUserID");
        }

    }
}
