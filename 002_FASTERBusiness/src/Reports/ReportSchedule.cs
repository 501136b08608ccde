/*
 * Loads, creates, updates and deletes one report schedule row through stored procedures, carrying
 * its cron expression, frequency, time of day, weekday flags, day of month and audit fields. Reads
 * go through Fetch, which fills every property from a SafeDataReader, converts dates to local time
 * and ends by storing a checksum of the loaded values in Crc32. Update and delete first call
 * CheckConcurrency, which reloads the row and compares checksums, so a row changed since this
 * object was loaded stops the save. Insert and update share SetParameters for the common
 * parameters, and both read the ModifiedDate output back afterward.
 */
using System;
using System.Text;
using System.Security;
using Csla;
using Csla.Security;
using Csla.Validation;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Data;
using Csla.Data;

namespace FASTER.Business.Reports
{
    /// <summary>
    /// Schedule.
    /// </summary>
    [Serializable()]
    public class ReportSchedule : BusinessBase<ReportSchedule>
    {
        #region Property

        #region ScheduleID
        /// <summary>

        /// Identifies the ScheduleID property.

        /// </summary>

        public static readonly PropertyInfo<int> ScheduleIDProperty =

            RegisterProperty<int>(c => c.ScheduleID);

        /// <summary>
        /// ScheduleID is assigned only from reader values. It is the identity returned by
        /// GetIdValue and the key used for concurrency checks and deletion.
        /// </summary>
        public int ScheduleID
        {
            get
            {
                return GetProperty<int>(ScheduleIDProperty);
            }
            private set
            {
                LoadProperty<int>(ScheduleIDProperty, value);
            }
        }
        #endregion

        #region ExportAndScheduleID
        /// <summary>

        /// Identifies the ExportAndScheduleID property.

        /// </summary>

        public static readonly PropertyInfo<int> ExportAndScheduleIDProperty =

            RegisterProperty<int>(c => c.ExportAndScheduleID);

        /// <summary>
        /// Unlike the weekday flags further down, this property and the string properties after it
        /// assign through LoadProperty even in their public setters, so changing them does not mark
        /// the object dirty or run property rules.
        /// </summary>
        public int ExportAndScheduleID
        {
            get
            {
                return GetProperty<int>(ExportAndScheduleIDProperty);
            }
            set
            {
                LoadProperty<int>(ExportAndScheduleIDProperty, value);
            }
        }
        #endregion

        #region JobKeyName
        /// <summary>

        /// Identifies the JobKeyName property.

        /// </summary>

        public static readonly PropertyInfo<string> JobKeyNameProperty =

            RegisterProperty<string>(c => c.JobKeyName);

        public string JobKeyName
        {
            get
            {
                return GetProperty<string>(JobKeyNameProperty);
            }
            set
            {
                LoadProperty<string>(JobKeyNameProperty, value);
            }
        }
        #endregion

        #region TriggerKeyName
        /// <summary>

        /// Identifies the TriggerKeyName property.

        /// </summary>

        public static readonly PropertyInfo<string> TriggerKeyNameProperty =

            RegisterProperty<string>(c => c.TriggerKeyName);

        public string TriggerKeyName
        {
            get
            {
                return GetProperty<string>(TriggerKeyNameProperty);
            }
            set
            {
                LoadProperty<string>(TriggerKeyNameProperty, value);
            }
        }
        #endregion

        #region GroupName
        /// <summary>

        /// Identifies the GroupName property.

        /// </summary>

        public static readonly PropertyInfo<string> GroupNameProperty =

            RegisterProperty<string>(c => c.GroupName);

        public string GroupName
        {
            get
            {
                return GetProperty<string>(GroupNameProperty);
            }
            set
            {
                LoadProperty<string>(GroupNameProperty, value);
            }
        }
        #endregion

        #region CronExpression
        /// <summary>

        /// Identifies the CronExpression property.

        /// </summary>

        public static readonly PropertyInfo<string> CronExpressionProperty =

            RegisterProperty<string>(c => c.CronExpression);

        public string CronExpression
        {
            get
            {
                return GetProperty<string>(CronExpressionProperty);
            }
            set
            {
                LoadProperty<string>(CronExpressionProperty, value);
            }
        }
        #endregion

        #region SchedulerFrequency
        /// <summary>

        /// Identifies the SchedulerFrequency property.

        /// </summary>

        public static readonly PropertyInfo<string> SchedulerFrequencyProperty =

            RegisterProperty<string>(c => c.SchedulerFrequency);

        public string SchedulerFrequency
        {
            get
            {
                return GetProperty<string>(SchedulerFrequencyProperty);
            }
            set
            {
                LoadProperty<string>(SchedulerFrequencyProperty, value);
            }
        }
        #endregion

        #region SchedulerTime
        /// <summary>

        /// Identifies the SchedulerTime property.

        /// </summary>

        public static readonly PropertyInfo<DateTime> SchedulerTimeProperty =

            RegisterProperty<DateTime>(c => c.SchedulerTime);

        /// <summary>
        /// SchedulerTime holds a local time in memory: Fetch converts the column value with
        /// Function.ToLocalTime, and SetParameters converts it back with Function.ToUtc before
        /// writing.
        /// </summary>
        public DateTime SchedulerTime
        {
            get
            {
                return GetProperty<DateTime>(SchedulerTimeProperty);
            }
            set
            {
                SetProperty<DateTime>(SchedulerTimeProperty, value);
            }
        }
        #endregion

        #region IsScheduledSun
        /// <summary>

        /// Identifies the IsScheduledSun property.

        /// </summary>

        public static readonly PropertyInfo<bool> IsScheduledSunProperty =

            RegisterProperty<bool>(c => c.IsScheduledSun);

        /// <summary>
        /// Each weekday flag maps to its own column and parameter, and SetProperty marks the object
        /// dirty when a flag changes.
        /// </summary>
        public bool IsScheduledSun
        {
            get
            {
                return GetProperty<bool>(IsScheduledSunProperty);
            }
            set
            {
                SetProperty<bool>(IsScheduledSunProperty, value);
            }
        }
        #endregion

        #region IsScheduledMon
        /// <summary>

        /// Identifies the IsScheduledMon property.

        /// </summary>

        public static readonly PropertyInfo<bool> IsScheduledMonProperty =

            RegisterProperty<bool>(c => c.IsScheduledMon);

        public bool IsScheduledMon
        {
            get
            {
                return GetProperty<bool>(IsScheduledMonProperty);
            }
            set
            {
                SetProperty<bool>(IsScheduledMonProperty, value);
            }
        }
        #endregion

        #region IsScheduledTue
        /// <summary>

        /// Identifies the IsScheduledTue property.

        /// </summary>

        public static readonly PropertyInfo<bool> IsScheduledTueProperty =

            RegisterProperty<bool>(c => c.IsScheduledTue);

        public bool IsScheduledTue
        {
            get
            {
                return GetProperty<bool>(IsScheduledTueProperty);
            }
            set
            {
                SetProperty<bool>(IsScheduledTueProperty, value);
            }
        }
        #endregion

        #region IsScheduledWed
        /// <summary>

        /// Identifies the IsScheduledWed property.

        /// </summary>

        public static readonly PropertyInfo<bool> IsScheduledWedProperty =

            RegisterProperty<bool>(c => c.IsScheduledWed);

        public bool IsScheduledWed
        {
            get
            {
                return GetProperty<bool>(IsScheduledWedProperty);
            }
            set
            {
                SetProperty<bool>(IsScheduledWedProperty, value);
            }
        }
        #endregion

        #region IsScheduledThu
        /// <summary>

        /// Identifies the IsScheduledThu property.

        /// </summary>

        public static readonly PropertyInfo<bool> IsScheduledThuProperty =

            RegisterProperty(c => c.IsScheduledThu);

        public bool IsScheduledThu
        {
            get
            {
                return GetProperty(IsScheduledThuProperty);
            }
            set
            {
                SetProperty(IsScheduledThuProperty, value);
            }
        }
        #endregion

        #region IsScheduledFri
        /// <summary>

        /// Identifies the IsScheduledFri property.

        /// </summary>

        public static readonly PropertyInfo<bool> IsScheduledFriProperty =

            RegisterProperty(c => c.IsScheduledFri);

        public bool IsScheduledFri
        {
            get
            {
                return GetProperty(IsScheduledFriProperty);
            }
            set
            {
                SetProperty(IsScheduledFriProperty, value);
            }
        }
        #endregion

        #region IsScheduledSat
        /// <summary>

        /// Identifies the IsScheduledSat property.

        /// </summary>

        public static readonly PropertyInfo<bool> IsScheduledSatProperty =

            RegisterProperty(c => c.IsScheduledSat);

        public bool IsScheduledSat
        {
            get
            {
                return GetProperty(IsScheduledSatProperty);
            }
            set
            {
                SetProperty(IsScheduledSatProperty, value);
            }
        }
        #endregion

        #region DayOfMonth
        /// <summary>

        /// Identifies the DayOfMonth property.

        /// </summary>

        public static readonly PropertyInfo<string> DayOfMonthProperty =

            RegisterProperty(c => c.DayOfMonth);

        /// <summary>
        /// DayOfMonth is kept as a string, read with GetString and passed to the procedures
        /// unchanged, with no parsing in this class.
        /// </summary>
        public string DayOfMonth
        {
            get
            {
                return GetProperty(DayOfMonthProperty);
            }
            set
            {
                SetProperty(DayOfMonthProperty, value);
            }
        }
        #endregion

        #region IsMisfireInstructionsHandled
        /// <summary>

        /// Identifies the IsMisfireInstructionsHandled property.

        /// </summary>

        public static readonly PropertyInfo<bool> IsMisfireInstructionsHandledProperty =

            RegisterProperty(c => c.IsMisfireInstructionsHandled);

        public bool IsMisfireInstructionsHandled
        {
            get
            {
                return GetProperty(IsMisfireInstructionsHandledProperty);
            }
            set
            {
                SetProperty(IsMisfireInstructionsHandledProperty, value);
            }
        }
        #endregion

        #region CreatedDate
        /// <summary>

        /// Identifies the CreatedDate property.

        /// </summary>

        public static readonly PropertyInfo<DateTime> CreatedDateProperty =

            RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// The four audit properties have private setters. CreatedUserID comes from the current
        /// identity in DataPortal_Create, ModifiedUserID is set in SetParameters, and both dates
        /// come from reader columns or output parameters.
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return GetProperty<DateTime>(CreatedDateProperty);
            }
            private set
            {
                LoadProperty<DateTime>(CreatedDateProperty, value);
            }
        }
        #endregion

        #region CreatedUserID
        /// <summary>

        /// Identifies the CreatedUserID property.

        /// </summary>

        public static readonly PropertyInfo<int> CreatedUserIDProperty =

            RegisterProperty<int>(c => c.CreatedUserID);

        public int CreatedUserID
        {
            get
            {
                return GetProperty<int>(CreatedUserIDProperty);
            }
            private set
            {
                LoadProperty<int>(CreatedUserIDProperty, value);
            }
        }
        #endregion

        #region ModifiedDate
        /// <summary>

        /// Identifies the ModifiedDate property.

        /// </summary>

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty =

            RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get
            {
                return GetProperty<DateTime>(ModifiedDateProperty);
            }
            private set
            {
                LoadProperty<DateTime>(ModifiedDateProperty, value);
            }
        }
        #endregion

        #region ModifiedUserID
        /// <summary>

        /// Identifies the ModifiedUserID property.

        /// </summary>

        public static readonly PropertyInfo<int> ModifiedUserIDProperty =

            RegisterProperty<int>(c => c.ModifiedUserID);

        public int ModifiedUserID
        {
            get
            {
                return GetProperty<int>(ModifiedUserIDProperty);
            }
            private set
            {
                LoadProperty<int>(ModifiedUserIDProperty, value);
            }
        }
        #endregion

        #region Crc32
        /// <summary>

        /// Identifies the Crc32 property.

        /// </summary>

        [NotUndoable]

        public static readonly PropertyInfo<UInt32> Crc32Property =

            RegisterProperty<uint>(c => c.Crc32);

        /// <summary>
        /// Crc32 holds the checksum that Function.GetChecksum computed over the field values at the
        /// last load or save; CheckConcurrency compares it with a checksum of the row as it is now
        /// in the database.
        /// </summary>
        public uint Crc32

        {

            get { return GetProperty(Crc32Property); }

            private set { LoadProperty(Crc32Property, value); }

        }
        #endregion

        #endregion

        #region  Rules

        /// <summary>
        /// Only the base rules are added, so CheckObjectRules in DataPortal_Create has no rules
        /// specific to this class to evaluate.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
        }

        #endregion

        #region Permission Function

        #region Permission

        /// <summary>
        /// All four permission methods return true, so with the code as written the checks in the
        /// factory methods and in Save never throw.
        /// </summary>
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

        #endregion

        #region Factory Methods

        private ReportSchedule()
        { /* require use of factory method */
        }

        /// <summary>
        /// CheckConcurrency uses this constructor. MarkOld flags the copy as an existing row before
        /// Fetch fills it, so its Crc32 is computed exactly as in a normal load.
        /// </summary>
        internal ReportSchedule(SafeDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Gives the CSLA base ScheduleID as this object's identity value, read with ReadProperty
        /// so no authorization check runs.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ScheduleIDProperty);
        }

        /// <summary>

        /// Factory Method to build a new Schedule Object

        /// </summary>

        public static ReportSchedule NewReportSchedule()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReportSchedule"));
            // DataPortal.Create calls the private constructor and then DataPortal_Create, which
            // records the creating user and runs the object rules.
            return DataPortal.Create<ReportSchedule>();
        }

        /// <summary>

        /// Factory Method to build a Existing Schedule Object

        /// </summary>

        public static ReportSchedule Get()
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReportSchedule"));
            // Fetch with no criteria reaches the parameterless DataPortal_Fetch, which calls
            // ScheduleGet with no parameters and keeps only the first row returned.
            return Csla.DataPortal.Fetch<ReportSchedule>();
        }

        public static ReportSchedule Get(int exportAndScheduleID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReportSchedule"));
            // The integer criteria selects the DataPortal_Fetch(int) overload, which passes the
            // value to ScheduleGet as the export-and-schedule ID.
            return DataPortal.Fetch<ReportSchedule>(exportAndScheduleID);
        }

        /// <summary>

        /// For Existing Schedule Object, this is used instead of Save()

        /// </summary>

        public new ReportSchedule Save()
        {
            // The delete, add and edit permissions are checked in that order. The edit check
            // applies to every save, including new and deleted objects, before the base Save
            // chooses insert, update or delete.
            if (this.IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReportSchedule"));
            if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReportSchedule"));
            if (!CanEditObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReportSchedule"));
            return base.Save();
        }

        #endregion

        #region Data Access

        #region Create

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            using (BypassPropertyChecks)
            {
                // Records the creating user from the current principal, using the same
                // ZENNOTIAIdentity cast as SetParameters.
                CreatedUserID = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId;
            }
            // Runs validation at once, so the new object's IsValid and broken rules reflect its
            // starting values.
            this.CheckObjectRules();
        }
        #endregion

        #region Select

        #region Get

        private void DataPortal_Fetch()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ScheduleGet"))
                {
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. If ScheduleGet returns no row, nothing is
                        // loaded and the caller gets an object with default values rather than an
                        // exception.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(int exportAndScheduleID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", exportAndScheduleID));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                    }
                }
            }
        }

        #endregion

        #region Populate

        /// <summary>
        /// Fills every property from the current reader row. BypassPropertyChecks lets the setters
        /// assign database values without authorization and rule checks.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            using (BypassPropertyChecks)
            {
                ScheduleID = rdr.GetInt32("ScheduleID");
                ExportAndScheduleID = rdr.GetInt32("ExportAndScheduleID");
                JobKeyName = rdr.GetString("JobKeyName");
                TriggerKeyName = rdr.GetString("TriggerKeyName");
                GroupName = rdr.GetString("GroupName");
                CronExpression = rdr.GetString("CronExpression");
                SchedulerFrequency = rdr.GetString("SchedulerFrequency");
                // Stored dates pass through Function.ToLocalTime, so in-memory values are local
                // times; SetParameters reverses this for SchedulerTime when writing.
                SchedulerTime = Function.ToLocalTime(rdr.GetDateTime("SchedulerTime"));
                IsScheduledSun = rdr.GetBoolean("IsScheduledSun");
                IsScheduledMon = rdr.GetBoolean("IsScheduledMon");
                IsScheduledTue = rdr.GetBoolean("IsScheduledTue");
                IsScheduledWed = rdr.GetBoolean("IsScheduledWed");
                IsScheduledThu = rdr.GetBoolean("IsScheduledThu");
                IsScheduledFri = rdr.GetBoolean("IsScheduledFri");
                IsScheduledSat = rdr.GetBoolean("IsScheduledSat");
                DayOfMonth = rdr.GetString("DayOfMonth");
                IsMisfireInstructionsHandled = rdr.GetBoolean("IsMisfireInstructionsHandled");
                CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
                CreatedUserID = rdr.GetInt32("CreatedUserID");
                ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
                ModifiedUserID = rdr.GetInt32("ModifiedUserID");
                // The checksum is taken last, after every other field is loaded, so it is computed
                // over the complete loaded values. Moving it earlier would leave the later fields
                // out of Crc32, and CheckConcurrency would then compare different inputs.
                Crc32 = Function.GetChecksum(FieldManager);
            }
        }
        #endregion

        #endregion

        #region Create Modify Delete
        #region Insert

        /// <summary>
        /// The transaction scope covers both the insert and the follow-up ScheduleGet, so they run
        /// in one transaction and an exception in either rolls the insert back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ScheduleInsert"))
                    {
                        // SetParameters adds the shared values, sets ModifiedUserID and registers
                        // the @p_ModifiedDate output. The insert then adds the key names, the
                        // creating user and a CreatedDate output.
                        SetParameters(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_JobKeyName", ReadProperty(JobKeyNameProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TriggerKeyName", ReadProperty(TriggerKeyNameProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_GroupName", ReadProperty(GroupNameProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                        int Result = cmd.ExecuteNonQuery();
                        // The affected row count goes to Function.CheckRowsAffected with the
                        // ReportScheduleNew message before any results are read back.
                        Function.CheckRowsAffected(Result, ExceptionResources.ReportScheduleNew, this);

                        // The new ScheduleID does not come from an output parameter. ScheduleGet
                        // is called again by ExportAndScheduleID and ScheduleID is taken from the
                        // first row, so if no row matches, ScheduleID stays at 0 for a new object.
                        using (var idCmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ScheduleGet"))
                        {
                            idCmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", ReadProperty(ExportAndScheduleIDProperty)));
                            using (var rdr = new SafeDataReader(idCmd.ExecuteReader()))
                            {
                                if (rdr.Read())
                                {
                                    ScheduleID = rdr.GetInt32("ScheduleID");
                                }
                            }
                        }

                        // The output parameters are read only after ExecuteNonQuery has run; a
                        // cast to DateTime throws if the procedure leaves either one as DBNull.
                        CreatedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        // Recomputed after the returned ID and dates are stored, so Crc32 reflects
                        // the saved state that a later CheckConcurrency compares against.
                        Crc32 = Function.GetChecksum(FieldManager);

                    }
                }
            }
        }

        #endregion

        #region Update

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    // Runs before any parameters are built. It reloads the row by ScheduleID and
                    // throws if the row is gone or if the row's checksum differs from Crc32, which
                    // still holds the load-time value even after local edits. For example, if
                    // another session changed CronExpression after this object loaded, the
                    // checksums would no longer match, and ScheduleUpdate would not run.
                    CheckConcurrency(ScheduleID);
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ScheduleUpdate"))
                    {
                        SetParameters(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_JobKeyName", ReadProperty(JobKeyNameProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TriggerKeyName", ReadProperty(TriggerKeyNameProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_GroupName", ReadProperty(GroupNameProperty)));

                        int Result = cmd.ExecuteNonQuery();
                        // The row count is checked with the ReportScheduleUpdate message before
                        // the output date is read.
                        Function.CheckRowsAffected(Result, ExceptionResources.ReportScheduleUpdate, this);

                        // Only ModifiedDate comes back on update. CreatedDate and CreatedUserID
                        // are not sent and keep their loaded values.
                        ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        Crc32 = Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        #endregion

        #region DeleteSelf

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            using (BypassPropertyChecks)
            {
                // ScheduleID is read inside BypassPropertyChecks so no authorization check runs on
                // the getter; the delete then does its own concurrency check.
                DataPortal_Delete(ScheduleID);
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes by ScheduleID only after CheckConcurrency confirms the row exists and is
        /// unchanged, so a missing or stale row raises DataPortalException instead of being
        /// deleted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int scheduleID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(scheduleID);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ScheduleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ScheduleID", scheduleID));
                    int Result = cmd.ExecuteNonQuery();
                    // The affected row count goes to Function.CheckRowsAffected with the
                    // ReportScheduleDelete message.
                    Function.CheckRowsAffected(Result, ExceptionResources.ReportScheduleDelete, this);
                }
            }
        }
        #endregion
        #endregion

        #region Common

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The cast assumes the current principal's identity is a ZENNOTIAIdentity; any other
            // identity type throws InvalidCastException here.
            ModifiedUserID = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId;
            // For a new object ScheduleID is still 0 here, because it is assigned only after the
            // insert.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ScheduleID", ReadProperty(ScheduleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", ReadProperty(ExportAndScheduleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CronExpression", ReadProperty(CronExpressionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SchedulerFrequency", ReadProperty(SchedulerFrequencyProperty)));
            // SchedulerTime is sent through Function.ToUtc, the counterpart of the ToLocalTime
            // applied in Fetch; the other values are sent as ReadProperty returns them.
            cmd.Parameters.Add(ctx.CreateParameter("@p_SchedulerTime", Function.ToUtc(SchedulerTime)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledSun", ReadProperty(IsScheduledSunProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledMon", ReadProperty(IsScheduledMonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledTue", ReadProperty(IsScheduledTueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledWed", ReadProperty(IsScheduledWedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledThu", ReadProperty(IsScheduledThuProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledFri", ReadProperty(IsScheduledFriProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledSat", ReadProperty(IsScheduledSatProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DayOfMonth", ReadProperty(DayOfMonthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsMisfireInstructionsHandled", ReadProperty(IsMisfireInstructionsHandledProperty)));


            // ModifiedUserID was assigned at the top of this method, so this parameter carries the
            // current user rather than the loaded value.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // This output is read by both DataPortal_Insert and DataPortal_Update after they
            // execute the command.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }
        #endregion

        #region CheckConcurrency
        /// <summary>
        /// Loads a fresh copy of the row through the internal reader constructor, which computes
        /// its checksum the same way Fetch did for this object, and compares that checksum with the
        /// stored Crc32.
        /// </summary>
        private void CheckConcurrency(int ScheduleID)
        {
            ReportSchedule Schedule = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ScheduleGet"))
                {
                    // Looks the row up by ScheduleID, not by the export-and-schedule ID the fetch
                    // methods pass.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ScheduleID", ScheduleID));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Schedule = new ReportSchedule(rdr);
                        }
                    }
                }
            }
            // If no row comes back, the schedule no longer exists, and the save stops with the
            // EntityNotExist message.
            if (object.Equals(Schedule, null)) throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Schedule"), this);
            using (BypassPropertyChecks)
            {
                // A mismatch means the row changed after this object loaded it. For example, if
                // another save altered DayOfMonth in the meantime, the reloaded checksum would
                // differ, and the ConcurrencyException message is raised inside the surrounding
                // transaction scope.
                if (Crc32.Equals(Schedule.Crc32).Equals(false)) throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Schedule"), this);
            }
        }
        #endregion

        #endregion

    }
}
