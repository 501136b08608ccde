using System;
using System.ServiceModel;
using System.Linq;
using Csla;
using Common = FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Reports
{
    /// <summary>
    /// business object that contains all the rules and data for the ExportAndSchedule when updating or retrieving an
    /// ExportAndSchedule object from the database.
    /// </summary>
    [Serializable]
    public class ExportAndSchedule : BusinessBase<ExportAndSchedule>
    {

        #region Constructor

        private ExportAndSchedule()
        { /* Prevent direct creation */ }

        /// <summary>
        /// Used when rows are read back during the concurrency check. Marking the object old means
        /// a later save would update rather than insert.
        /// </summary>
        internal ExportAndSchedule(Csla.Data.SafeDataReader rdr)
        {
            // MarkOld comes before Fetch so the loaded values are treated as persisted state, not
            // as pending edits.
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Registering of Properties and Business Rules

        /// <summary>
        /// returns the ExportAndScheduleID of the ExportAndSchedule business object. 
        /// </summary>
        public int ExportAndScheduleID
        {
            get { return GetProperty<int>(ExportAndScheduleIDProperty); }
            private set { LoadProperty<int>(ExportAndScheduleIDProperty, value); }
        }

        public static readonly PropertyInfo<int> ExportAndScheduleIDProperty =
            RegisterProperty<int>(c => c.ExportAndScheduleID);

        /// <summary>
        /// returns the ExportAndScheduleName of the ExportAndSchedule business object. 
        /// </summary>
        public string ExportAndScheduleName
        {
            get { return GetProperty<string>(ExportAndScheduleNameProperty); }
            set { SetProperty<string>(ExportAndScheduleNameProperty, value); }
        }

        public static readonly PropertyInfo<string> ExportAndScheduleNameProperty =
            RegisterProperty<string>(c => c.ExportAndScheduleName);

        /// <summary>
        /// returns the ExportAndScheduleDesc of the ExportAndSchedule business object. 
        /// </summary>
        public string ExportAndScheduleDesc
        {
            get { return GetProperty<string>(ExportAndScheduleDescProperty); }
            set { SetProperty<string>(ExportAndScheduleDescProperty, value); }
        }

        public static readonly PropertyInfo<string> ExportAndScheduleDescProperty =
            RegisterProperty<string>(c => c.ExportAndScheduleDesc);

        /// <summary>
        /// returns the ReportName of the ExportAndSchedule business object. 
        /// </summary>
        public string ReportName
        {
            get { return GetProperty<string>(ReportNameProperty); }
            set { SetProperty<string>(ReportNameProperty, value); }
        }

        public static readonly PropertyInfo<string> ReportNameProperty =
            RegisterProperty<string>(c => c.ReportName);

        /// <summary>
        /// returns the ReportParameter of the ExportAndSchedule business object. 
        /// </summary>
        public string ReportParameter
        {
            get { return GetProperty<string>(ReportParameterProperty); }
            set { SetProperty<string>(ReportParameterProperty, value); }
        }

        public static readonly PropertyInfo<string> ReportParameterProperty =
            RegisterProperty<string>(c => c.ReportParameter);

        /// <summary>
        /// returns the ReportPath of the ExportAndSchedule business object. 
        /// </summary>
        public string ReportPath
        {
            get { return GetProperty<string>(ReportPathProperty); }
            set { SetProperty<string>(ReportPathProperty, value); }
        }

        public static readonly PropertyInfo<string> ReportPathProperty =
            RegisterProperty<string>(c => c.ReportPath);

        /// <summary>
        /// returns the CreatedDate of the ExportAndSchedule business object. 
        /// </summary>
        public DateTime CreatedDate
        {
            get { return GetProperty<DateTime>(CreatedDateProperty); }
            private set { LoadProperty<DateTime>(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// returns the CreatedUserID of the ExportAndSchedule business object.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
            private set { LoadProperty<int>(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        /// returns the ModifiedDate of the ExportAndSchedule business object. 
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return GetProperty<DateTime>(ModifiedDateProperty); }
            private set { LoadProperty<DateTime>(ModifiedDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// returns the ModifiedUserId of the ExportAndSchedule business object.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
            private set { LoadProperty<int>(ModifiedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(c => c.ModifiedUserID);

        /// <summary>
        /// returns the UserName of the ExportAndSchedule business object. 
        /// </summary>
        public string UserName
        {
            get { return GetProperty<string>(UserNameProperty); }
            // Uses LoadProperty even though the setter is public, so setting UserName never marks
            // the object dirty and never runs rules.
            set { LoadProperty<string>(UserNameProperty, value); }
        }

        public static readonly PropertyInfo<string> UserNameProperty =
            RegisterProperty<string>(c => c.UserName);

        /// <summary>
        /// returns the Checksum of the ExportAndSchedule business object. 
        /// </summary>
        [NotUndoable()]
        public static readonly PropertyInfo<System.UInt32> Crc32Property = RegisterProperty<UInt32>(
            c => c.Crc32);

        /// <summary>
        /// Holds a checksum of the field values taken right after a fetch, insert or update.
        /// CheckConcurrency compares it with a fresh checksum of the stored row, so it has to be
        /// recomputed after every successful write or the next save would report a false conflict.
        /// </summary>
        public System.UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        /// <summary>
        /// returns the ReportType of the ExportAndSchedule business object. 
        /// </summary>
        public string ReportType
        {
            get { return GetProperty<string>(ReportTypeProperty); }
            set { SetProperty<string>(ReportTypeProperty, value); }
        }

        public static readonly PropertyInfo<string> ReportTypeProperty =
            RegisterProperty<string>(c => c.ReportType);

        /// <summary>
        /// returns the Domain of the ExportAndSchedule business object. 
        /// </summary>
        public string Domain
        {
            get { return GetProperty<string>(DomainProperty); }
            set { SetProperty<string>(DomainProperty, value); }
        }

        public static readonly PropertyInfo<string> DomainProperty =
            RegisterProperty<string>(c => c.Domain);

        /// <summary>
        /// Holds the name as it was loaded. CheckUpdate compares against it so that renaming an
        /// item to its own name, or changing only its letter case, does not trip the duplicate
        /// check.
        /// </summary>
        public string OriginalExportAndScheduleName
        {
            get { return GetProperty<string>(OriginalExportAndScheduleNameProperty); }
            set { SetProperty<string>(OriginalExportAndScheduleNameProperty, value); }
        }

        public static readonly PropertyInfo<string> OriginalExportAndScheduleNameProperty =
            RegisterProperty<string>(c => c.OriginalExportAndScheduleName);

        #endregion

        #region Rules

        /// <summary>
        /// returns the unique identifier of the business object. 
        /// </summary>
        /// <returns>Unique ID</returns>
        protected override object GetIdValue() { return ReadProperty(ExportAndScheduleIDProperty); }

        #endregion

        #region Authorisation Rules

        /// <summary>
        /// returns True if user has permissions to add ExportAndSchedule object, otherwise returns False.
        /// </summary>
        /// <returns>True if user has permissions to add ExportAndSchedule object, otherwise returns False.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// returns True if user has permissions to view ExportAndSchedule object, otherwise returns False.
        /// </summary>
        /// <returns>True if user has permissions to view ExportAndSchedule object, otherwise returns False.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// returns True if user has permissions to delete ExportAndSchedule object, otherwise returns False.
        /// </summary>
        /// <returns>True if user has permissions to delete ExportAndSchedule object, otherwise returns False.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// returns True if user has permissions to edit ExportAndSchedule object, otherwise returns False.
        /// </summary>
        /// <returns>True if user has permissions to edit ExportAndSchedule object, otherwise returns False.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// create a new ExportAndSchedule using factory method.  
        /// </summary>
        /// <returns>a new ExportAndSchedule that can be save to database table.</returns>
        public static ExportAndSchedule NewExportAndSchedule()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "ExportAndSchedule"));
            return DataPortal.Create<ExportAndSchedule>();
        }

        /// <summary>
        /// Retrieves ExportAndSchedule following the data portal's marshalling rules. 
        /// </summary>
        /// <returns>ExportAndSchedule that corresponds to the specified parameters</returns>
        public static ExportAndSchedule Get()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ExportAndSchedule"));
            return DataPortal.Fetch<ExportAndSchedule>();
        }

        /// <summary>
        /// Retrieves ExportAndSchedule following the data portal's marshalling rules. 
        /// </summary>
        /// <returns>ExportAndSchedule that corresponds to the specified parameters</returns>
        public static ExportAndSchedule Get(
            int exportAndScheduleID, bool useUserTimezone = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ExportAndSchedule"));

            // The bool tells Fetch whether to convert the created and modified dates to the user's
            // time zone. Pass false when stored values are needed unchanged.
            return DataPortal.Fetch<ExportAndSchedule>(new
                Application.Common.DoubleCriteria<int, bool>(exportAndScheduleID, useUserTimezone));
        }

        #endregion

        #region Save Methods

        /// <summary>
        /// Trys to save the ExportAndSchedule to the database, performs inserts, updates or deletes depending on object state.
        /// </summary>
        /// <returns>ExportAndSchedule</returns>
        public new ExportAndSchedule Save()
        {
            // Delete and add are each checked only in their own state, while edit rights are
            // required for every save, including inserts and deletes.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "ExportAndSchedule"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "ExportAndSchedule"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    string.Format(Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "ExportAndSchedule"));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Initializes business object
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // BypassPropertyChecks lets the private setter assign the creating user without
            // triggering rules or dirty tracking. CheckObjectRules then runs once the defaults are
            // in place.
            using (BypassPropertyChecks)
            {
                //Assign default values.
                CreatedUserID = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId;
            }
            //Enforces business rules
            CheckObjectRules();
        }

        /// <summary>
        /// Returns an ExportAndSchedule
        /// </summary>
        private void DataPortal_Fetch()
        {
            // This overload sends no ID parameter, so the stored procedure decides which row comes
            // back. If no row is read, the object keeps its default values.
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.ExportAndScheduleGet"))
                {
                    using (var dataReader = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dataReader.Read())
                        {
                            this.Fetch(dataReader);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(Application.Common.DoubleCriteria<int, bool> doubleCriteria)
        {
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.ExportAndScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", doubleCriteria.Value1));
                    using (var dataReader = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dataReader.Read())
                        {
                            Fetch(dataReader, doubleCriteria.Value2);
                        }
                    }
                }
            }
        }

        private bool _useUserTimezone = true;

        /// <summary>
        /// All fields are loaded before the checksum is taken, so Crc32 reflects the complete row.
        /// The concurrency check builds its own object through this same method, which means both
        /// checksums cover the same fields.
        /// </summary>
        private void Fetch(Csla.Data.SafeDataReader reader, bool useUserTimezone = true)
        {
            _useUserTimezone = useUserTimezone;
            using (BypassPropertyChecks)
            {
                ExportAndScheduleID = reader.GetInt32("ExportAndScheduleID");
                ExportAndScheduleName = reader.GetString("ExportAndScheduleName");
                // The original name is filled from the same column as the name, so right after a
                // fetch the two always match.
                OriginalExportAndScheduleName = reader.GetString("ExportAndScheduleName");
                ExportAndScheduleDesc = reader.GetString("ExportAndScheduleDesc");
                ReportName = reader.GetString("ReportName");
                ReportParameter = reader.GetString("ReportParameter");
                ReportPath = reader.GetString("ReportPath");
                ReportType = reader.GetString("ReportType");
                Domain = reader.GetString("Domain");
                // With useUserTimezone true, the stored dates are converted through ToLocalTime.
                // With false, the raw column values are kept.
                CreatedDate = useUserTimezone ? Application.Common.Function.ToLocalTime(reader.GetDateTime("CreatedDate")) : reader.GetDateTime("CreatedDate");
                CreatedUserID = reader.GetInt32("CreatedUserID");
                ModifiedDate = useUserTimezone ? Application.Common.Function.ToLocalTime(reader.GetDateTime("ModifiedDate")) : reader.GetDateTime("ModifiedDate");
                ModifiedUserID = reader.GetInt32("ModifiedUserID");
                UserName = reader.GetString("UserName");

                // The checksum is taken last, after every property including UserName has been
                // set.
                Crc32 = Application.Common.Function.GetChecksum(FieldManager);
            }
        }

        /// <summary>
        /// Inserts business object to the database
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    // The duplicate-name check runs before the insert command is built. A clash
                    // throws, and nothing is written.
                    CheckInsert(ExportAndScheduleName);
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.ExportAndScheduleInsert"))
                    {
                        // SetParameters also adds the @p_ModifiedDate output parameter, and the
                        // insert reads that value back below.
                        SetParameters(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_ExportAndScheduleID", System.Data.DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));

                        //Actually do the insert
                        Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                            Common.ExceptionResources.ExportAndScheduleNew, this);

                        // The new ID and the timestamps are only available after ExecuteNonQuery,
                        // which is why they are read from the output parameters afterwards.
                        ExportAndScheduleID = (int)cmd.Parameters["@p_ExportAndScheduleID"].Value;
                        CreatedDate = Application.Common.Function.ToLocalTime((DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        ModifiedDate = Application.Common.Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                        OriginalExportAndScheduleName = ExportAndScheduleName;
                        // The stored row names its creator, the current user.
                        UserName = ApplicationContext.User.Identity.Name;
                        // The checksum is recomputed after the ID and dates change, so a later
                        // update from this same instance passes the concurrency check.
                        Crc32 = Common.Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        /// <summary>
        /// Updates an existing object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    // The name check runs before the concurrency check, and both run before the
                    // update command, so either failure leaves the row untouched.
                    CheckUpdate(ExportAndScheduleName);
                    // This reloads the stored row and compares its checksum with Crc32. Any change
                    // made elsewhere since this object was loaded throws instead of being
                    // overwritten.
                    CheckConcurrency(ExportAndScheduleID);

                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.ExportAndScheduleUpdate"))
                    {
                        SetParameters(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", ExportAndScheduleID));

                        Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                            Common.ExceptionResources.ExportAndScheduleUpdate, this);

                        // Only ModifiedDate comes back from an update. CreatedDate and the ID stay
                        // as they were.
                        ModifiedDate = _useUserTimezone ? Application.Common.Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value) : (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;

                        OriginalExportAndScheduleName = ExportAndScheduleName;
                        Crc32 = Common.Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            using (BypassPropertyChecks)
            {
                // Deleting runs through the same path as deleting by ID, so the concurrency check
                // also applies to DeleteSelf.
                DataPortal_Delete(ExportAndScheduleID);
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int exportAndScheduleID)
        {
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Validation check if this record is not being edited by another user
                CheckConcurrency(exportAndScheduleID);
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.ExportAndScheduleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", exportAndScheduleID));

                    Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        Common.ExceptionResources.ExportAndScheduleDelete, this);
                }
            }
        }

        /// <summary>
        /// Sets the parameters for the report.
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cmd"></param>
        private void SetParameters(Common.ZennotiaConnectionManager ctx, Common.CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                // The modifying user is set from the current identity on every insert and update.
                // Callers cannot supply it.
                ModifiedUserID = ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId;

                cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleName", ExportAndScheduleName));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleDesc", ExportAndScheduleDesc));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReportName", ReportName));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReportParameter", ReportParameter));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReportPath", ReportPath));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReportType", ReportType));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Domain", Domain));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));

                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            }
        }

        /// <summary>
        /// Check if object being edited has changed since it was last retrieved.
        /// </summary>
        /// <param name="exportAndScheduleID">The identifier of the export and schedule being edited.</param>
        private void CheckConcurrency(int exportAndScheduleID)
        {
            // The comparison object is filled through Fetch with this object's time zone setting,
            // so its checksum is computed exactly as it would be on a normal fetch.
            ExportAndSchedule current = null;

            //Looks up the current information in the database.
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.ExportAndScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", exportAndScheduleID));

                    using (var dataReader = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        //If found, populates the current object.
                        if (dataReader.Read())
                        {
                            current = new ExportAndSchedule();
                            current.MarkOld();
                            current.Fetch(dataReader, _useUserTimezone);
                        }
                    }
                }
            }

            //If the object was not found, throw a data portal exception.
            if (Equals(current, null))
            {
                // A row deleted elsewhere surfaces as "not exist" rather than as a concurrency
                // conflict.
                throw new DataPortalException(string.Format(Application.Common.StringResources.EntityNotExist, "ExportAndSchedule"), this);
            }
            else
            {
                using (BypassPropertyChecks)
                {
                    //If the stored checksum and the latest checksum does not equal, 
                    //another has modified the record and throws a data portal exception.
                    if (Crc32.Equals(current.Crc32).Equals(false))
                    {
                        throw new DataPortalException(string.Format(Application.Common.StringResources.ConcurrencyException, "ExportAndSchedule"), this);
                    }
                }
            }
        }

        /// <summary>
        /// Check business rules before allowing to insert to the database (checks duplicate).
        /// </summary>
        /// <param name="exportAndScheduleName">name of ExportAndSchedule</param>
        private void CheckInsert(string exportAndScheduleName)
        {
            bool doesExists = false;

            //Checks if duplicate record exists in the database.
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.ExportAndScheduleGet"))
                {
                    // The lookup is by name only. Any non-null scalar counts as a duplicate, and
                    // that includes this object's own row, which is why CheckUpdate skips the
                    // check when the name is unchanged.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleName", exportAndScheduleName));

                    doesExists = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            #region Show Business Rule Error

            if (doesExists)
            {
                throw new DataPortalException(Common.StringResources.EntityExist, this);
            }

            #endregion
        }

        /// <summary>
        /// Check business rules before allowing to update to the database.
        /// </summary>
        /// <param name="exportAndScheduleName">name of ExportAndSchedule</param>
        private void CheckUpdate(string exportAndScheduleName)
        {
            // The comparison ignores case, so "Daily" renamed to "DAILY" skips the duplicate
            // lookup. This throws if ExportAndScheduleName is null.
            if (exportAndScheduleName.Equals(OriginalExportAndScheduleName, StringComparison.OrdinalIgnoreCase).Equals(true))
                return;
            CheckInsert(exportAndScheduleName);
        }

        #endregion
    }
}
