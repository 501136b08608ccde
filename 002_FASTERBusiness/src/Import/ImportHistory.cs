/*
 * Represents one recorded run of a data import as an editable CSLA business object, holding its
 * file, module, entity, start and end times, status, record counts, download path and file error.
 * Static factories create a new record or load one by key through the data portal, which then
 * calls the private DataPortal_ methods. Those methods read and write through the
 * integration.ImportHistoryGet, ImportHistoryInsert and ImportHistoryUpdate stored procedures.
 * Fetch is shared by the key lookup and by the internal reader constructor, so both map a row the
 * same way. Insert and update share SetValues for every column except the key and created date,
 * and dates pass through Function.ToLocalTime when read and ToUtc when written.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application;
using FASTER.Application.Security;
using FASTER.Application.Common;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.IntegrationServices;
using Microsoft.SqlServer.Management.Common;

namespace FASTER.Business.Import
{
    [Serializable()]
    public class ImportHistory : BusinessBase<ImportHistory>
    {
        /// <summary>
        /// Key assigned by the database; the setter is private, so it is set only by Fetch or
        /// loaded from the insert's output parameter.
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
            set { SetProperty(ImportIDProperty, value); }
        }

        public static readonly PropertyInfo<string> ImportFileProperty = RegisterProperty<string>(c => c.ImportFile);
        public string ImportFile
        {
            get { return GetProperty(ImportFileProperty); }
            set { SetProperty(ImportFileProperty, value); }
        }

        public static readonly PropertyInfo<string> ModuleProperty = RegisterProperty<string>(c => c.Module);
        public string Module
        {
            get { return GetProperty(ModuleProperty); }
            set { SetProperty(ModuleProperty, value); }
        }

        public static readonly PropertyInfo<string> EntityProperty = RegisterProperty<string>(c => c.Entity);
        public string Entity
        {
            get { return GetProperty(EntityProperty); }
            set { SetProperty(EntityProperty, value); }
        }

        public static readonly PropertyInfo<System.DateTime> StartDateProperty = RegisterProperty<System.DateTime>(c => c.StartDate);
        public System.DateTime StartDate
        {
            get { return GetProperty(StartDateProperty); }
            set { SetProperty(StartDateProperty, value); }
        }

        public static readonly PropertyInfo<System.DateTime?> EndDateProperty = RegisterProperty<System.DateTime?>(c => c.EndDate);
        public System.DateTime? EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        public static readonly PropertyInfo<int> TotalRecordsProperty = RegisterProperty<int>(c => c.TotalRecords);
        public int TotalRecords
        {
            get { return GetProperty(TotalRecordsProperty); }
            set { SetProperty(TotalRecordsProperty, value); }
        }

        public static readonly PropertyInfo<int> SuccessRecordsProperty = RegisterProperty<int>(c => c.SuccessRecords);
        public int SuccessRecords
        {
            get { return GetProperty(SuccessRecordsProperty); }
            set { SetProperty(SuccessRecordsProperty, value); }
        }

        public static readonly PropertyInfo<int> ErroredRecordsProperty = RegisterProperty<int>(c => c.ErroredRecords);
        public int ErroredRecords
        {
            get { return GetProperty(ErroredRecordsProperty); }
            set { SetProperty(ErroredRecordsProperty, value); }
        }

        public static readonly PropertyInfo<string> DownloadFilePathProperty = RegisterProperty<string>(c => c.DownloadFilePath);
        public string DownloadFilePath
        {
            get { return GetProperty(DownloadFilePathProperty); }
            set { SetProperty(DownloadFilePathProperty, value); }
        }

        public static readonly PropertyInfo<string> FileErrorProperty = RegisterProperty<string>(c => c.FileError);
        public string FileError
        {
            get { return GetProperty(FileErrorProperty); }
            set { SetProperty(FileErrorProperty, value); }
        }

        public static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(c => c.CreatedDate);
        public System.DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            set { SetProperty(CreatedUserIDProperty, value); }
        }

        #region Factory Methods
        private ImportHistory() { }

        /// <summary>
        /// Builds an instance from a reader that is already positioned on a row. MarkOld flags the
        /// object as existing and unchanged, so a later Save goes to DataPortal_Update rather than
        /// to an insert.
        /// </summary>
        internal ImportHistory(SafeDataReader reader)
        {
            MarkOld();
            Fetch(reader);
        }

        /// <summary>
        /// Returns the database key as the object's identity; ReadProperty reads the value without
        /// the authorization check that GetProperty applies.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ImportHistoryIDProperty);
        }
        #endregion
        
        #region Authorization

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create ends in DataPortal_Create below, which is marked RunLocal, so creating
        /// a blank object makes no database call.
        /// </summary>
        public static ImportHistory NewImportHistory()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ImportHistory"));

            return DataPortal.Create<ImportHistory>();
        }

        /// <summary>
        /// DataPortal.Fetch passes the key to DataPortal_Fetch(int); if no row matches, the
        /// returned object keeps its default values rather than failing here.
        /// </summary>
        public static ImportHistory Get(int ImportHistoryID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ImportHistory"));

            return DataPortal.Fetch<ImportHistory>(ImportHistoryID);
        }

        /// <summary>
        /// The add check applies only to new objects and the edit check to every save; base.Save
        /// then sends new objects to DataPortal_Insert and existing ones to DataPortal_Update.
        /// Callers should keep the returned object, since the data portal may hand back a different
        /// instance.
        /// </summary>
        public ImportHistory Save()
        {
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException("User not authorized to add a ImportHistory");
            if (!CanEditObject())
                throw new System.Security.SecurityException("User not authorized to edit a ImportHistory");

            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side; CheckRules runs the validation rules at
        /// once, so a blank object reports its broken rules before any edits.
        /// </summary>
        [RunLocal]
        private void DataPortal_Create()
        {
            BusinessRules.CheckRules();
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Opens a tenant connection, runs integration.ImportHistoryGet for the key and maps only
        /// the first row, if there is one; any further rows are ignored.
        /// </summary>
        private void DataPortal_Fetch(int ImportHistoryID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.ImportHistoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ImportHistoryID", ImportHistoryID));

                    // The raw reader is wrapped in SafeDataReader, whose typed getters by column
                    // name are what Fetch relies on.
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every column into the properties inside BypassPropertyChecks, so authorization
        /// and rule checks do not run while loading. The column names used here must match the
        /// result set of whichever query supplied the reader. Date columns go through
        /// Function.ToLocalTime, the inverse of the ToUtc calls in SetValues.
        /// </summary>
        private void Fetch(SafeDataReader reader)
        {
            using (BypassPropertyChecks)
            {
                ImportHistoryID = reader.GetInt32("ImportHistoryID");
                ImportID = reader.GetInt32("ImportID");
                ImportFile = reader.GetString("ImportFile");
                Module = reader.GetString("Module");
                Entity = reader.GetString("Entity");
                StartDate = Function.ToLocalTime(reader.GetDateTime("StartDate"));
                // EndDate is nullable in the object, so a run still in progress, whose column is
                // null, comes back as null.
                EndDate = reader.IsDBNull("EndDate") ? (System.DateTime?)null : Function.ToLocalTime(reader.GetDateTime("EndDate"));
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

        /// <summary>
        /// TransactionScope wraps the insert, so if anything throws, the insert is rolled back. The
        /// procedure returns the new key and created date through output parameters.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.ImportHistoryInsert"))
                    {
                        SetValues(ctx, cmd);
                        // Output parameters must be added before execution so the procedure can
                        // fill them; their values are read back below.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_ImportHistoryID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                        // The affected-row count goes to Function.CheckRowsAffected with this
                        // object and the failure message before either output value is read.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, "ImportHistory could not be created.", this);
                        // LoadProperty stores the database values directly, so no rules or
                        // authorization run for these two properties.
                        LoadProperty(ImportHistoryIDProperty, (int)cmd.Parameters["@p_ImportHistoryID"].Value);
                        LoadProperty(CreatedDateProperty, (System.DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    }
                }
            }
        }

        /// <summary>
        /// Also runs inside a TransactionScope. Unlike the insert, the key and the stored created
        /// date are sent as plain inputs, so the procedure can locate the row and the created date
        /// is passed through unchanged.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.ImportHistoryUpdate"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ImportHistoryID", ImportHistoryID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedDate", ReadProperty(CreatedDateProperty)));

                        // The affected-row count is handed to Function.CheckRowsAffected together
                        // with the update failure message and this object.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, "ImportHistory could not be updated.", this);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the parameters common to insert and update, and the caller then adds the key and
        /// created date. Start and end dates go through ToUtc, mirroring Function.ToLocalTime in
        /// Fetch.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ImportID", ImportID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ImportFile", ImportFile));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Module", Module));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Entity", Entity));
                cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", StartDate.ToUtc()));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", EndDate.ToUtc()));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Status", Status));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TotalRecords", TotalRecords));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SuccessRecords", SuccessRecords));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ErroredRecords", ErroredRecords));
                cmd.Parameters.Add(ctx.CreateParameter("@p_DownloadFilePath", DownloadFilePath));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FileError", FileError));
                // The creating user is always the current caller, taken from the identity on the
                // application context, so this cast fails if the principal is not a
                // ZENNOTIAIdentity. On update this overwrites the stored user with whoever saves.
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));
            }
        }

        #endregion
    }
}
