/*
 * Loads, creates, updates and deletes the schedule record of one integration through stored
 * procedures in the integration schema, as a CSLA editable root. A new object records its creator
 * locally; Save then runs the permission checks and goes to DataPortal_Insert or
 * DataPortal_Update. Both share SetParameters, which also stamps the modifying user and adds the
 * ModifiedDate output parameter. The insert also sends the job, trigger and group names and the
 * creator, which the update leaves out. Delete confirms the schedule row exists before removing
 * it.
 */
using System;
using Csla;
using FASTER.Application.Security;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Integration
{

    /// <summary>
    /// Editable root object for an integration's run schedule, one per IntegrationID. SchedulerTime
    /// and the audit dates are kept in UTC and converted to local time in the getters. The creating
    /// and modifying user IDs are taken from the current ZENNOTIAIdentity.
    /// </summary>
    [Serializable()]
    public class IntegrationSchedule : BusinessBase<IntegrationSchedule>
    {
        #region Properties
        /// <summary>
        /// IntegrationID is the key: it selects the row in Get, Update and Delete, and
        /// DataPortal_DeleteSelf passes it as the delete criteria.
        /// </summary>
        private static readonly PropertyInfo<int> IntegrationIDProperty =
                RegisterProperty<int>(c => c.IntegrationID);
        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            set { SetProperty(IntegrationIDProperty, value); }
        }

        /// <summary>
        /// JobKeyName, TriggerKeyName and GroupName are sent only by DataPortal_Insert; after the
        /// first save, DataPortal_Update does not write changes to them.
        /// </summary>
        private static readonly PropertyInfo<string> JobKeyNameProperty =
        RegisterProperty<string>(c => c.JobKeyName);
        public string JobKeyName
        {
            get { return GetProperty(JobKeyNameProperty); }
            set { SetProperty(JobKeyNameProperty, value); }
        }

        private static readonly PropertyInfo<string> TriggerKeyNameProperty =
        RegisterProperty<string>(c => c.TriggerKeyName);
        public string TriggerKeyName
        {
            get { return GetProperty(TriggerKeyNameProperty); }
            set { SetProperty(TriggerKeyNameProperty, value); }
        }

        private static readonly PropertyInfo<string> GroupNameProperty =
        RegisterProperty<string>(c => c.GroupName);
        public string GroupName
        {
            get { return GetProperty(GroupNameProperty); }
            set { SetProperty(GroupNameProperty, value); }
        }

        /// <summary>
        /// CronExpression and SchedulerFrequency are stored and sent as given; nothing in this
        /// class checks their format.
        /// </summary>
        private static readonly PropertyInfo<string> CronExpressionProperty =
        RegisterProperty<string>(c => c.CronExpression);
        public string CronExpression
        {
            get { return GetProperty(CronExpressionProperty); }
            set { SetProperty(CronExpressionProperty, value); }
        }

        private static readonly PropertyInfo<string> SchedulerFrequencyProperty =
        RegisterProperty<string>(c => c.SchedulerFrequency);
        public string SchedulerFrequency
        {
            get { return GetProperty(SchedulerFrequencyProperty); }
            set { SetProperty(SchedulerFrequencyProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> SchedulerTimeProperty =
        RegisterProperty<DateTime>(c => c.SchedulerTime);
        /// <summary>
        /// The setter converts with Function.ToUtc before storing. SetParameters reads the field
        /// with ReadProperty, so it sends that stored value, not the result of this getter's
        /// Function.ToLocalTime.
        /// </summary>
        public DateTime SchedulerTime
        {
            get { return Function.ToLocalTime(GetProperty(SchedulerTimeProperty)); }
            set { SetProperty(SchedulerTimeProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<bool> IsScheduledSunProperty =
        RegisterProperty<bool>(c => c.IsScheduledSun);
        public bool IsScheduledSun
        {
            get { return GetProperty(IsScheduledSunProperty); }
            set { SetProperty(IsScheduledSunProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsScheduledMonProperty =
        RegisterProperty<bool>(c => c.IsScheduledMon);
        public bool IsScheduledMon
        {
            get { return GetProperty(IsScheduledMonProperty); }
            set { SetProperty(IsScheduledMonProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsScheduledTueProperty =
        RegisterProperty<bool>(c => c.IsScheduledTue);
        public bool IsScheduledTue
        {
            get { return GetProperty(IsScheduledTueProperty); }
            set { SetProperty(IsScheduledTueProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsScheduledWedProperty =
        RegisterProperty<bool>(c => c.IsScheduledWed);
        public bool IsScheduledWed
        {
            get { return GetProperty(IsScheduledWedProperty); }
            set { SetProperty(IsScheduledWedProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsScheduledThuProperty =
        RegisterProperty<bool>(c => c.IsScheduledThu);
        public bool IsScheduledThu
        {
            get { return GetProperty(IsScheduledThuProperty); }
            set { SetProperty(IsScheduledThuProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsScheduledFriProperty =
        RegisterProperty<bool>(c => c.IsScheduledFri);
        public bool IsScheduledFri
        {
            get { return GetProperty(IsScheduledFriProperty); }
            set { SetProperty(IsScheduledFriProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsScheduledSatProperty =
        RegisterProperty<bool>(c => c.IsScheduledSat);
        public bool IsScheduledSat
        {
            get { return GetProperty(IsScheduledSatProperty); }
            set { SetProperty(IsScheduledSatProperty, value); }
        }

        private static readonly PropertyInfo<string> DayOfMonthProperty =
        RegisterProperty<string>(c => c.DayOfMonth);
        public string DayOfMonth
        {
            get { return GetProperty(DayOfMonthProperty); }
            set { SetProperty(DayOfMonthProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsMisfireInstructionsHandledProperty =
        RegisterProperty<bool>(c => c.IsMisfireInstructionsHandled);
        public bool IsMisfireInstructionsHandled
        {
            get { return GetProperty(IsMisfireInstructionsHandledProperty); }
            set { SetProperty(IsMisfireInstructionsHandledProperty, value); }
        }

        /// <summary>
        /// CreatedDate and ModifiedDate have no setter; they are filled only from the output
        /// parameters of the insert and update procedures, and Fetch does not read them.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
        RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
        RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// The private setter goes through LoadProperty, so assigning it neither marks the object
        /// dirty nor runs rules; DataPortal_Create is the only code that assigns it.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty =
        RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// Read-only; SetParameters loads it from the current identity just before each insert or
        /// update.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
        RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Private so that instances come only from the factory methods or the reader constructor.
        /// </summary>
        private IntegrationSchedule() { }

        /// <summary>
        /// Builds a schedule from the current reader row and marks it old; CheckConcurrency uses it
        /// only to test whether a row was found. Unlike the configuration child, it is not marked
        /// as a child.
        /// </summary>
        internal IntegrationSchedule(SafeDataReader rdr)
        {
            this.MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Each of the four permission checks returns true as written, so the guards in
        /// NewIntegrationSchedule, Get and Save pass.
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

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create, which is RunLocal, so creating a schedule
        /// makes no database call.
        /// </summary>
        public static IntegrationSchedule NewIntegrationSchedule()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectAddNotAllowed, "IntegrationSchedule"));
            else
                return DataPortal.Create<IntegrationSchedule>();
        }

        /// <summary>
        /// DataPortal_Fetch throws when no schedule row exists, so a missing schedule reaches the
        /// caller as a DataPortalException rather than as null.
        /// </summary>
        public static IntegrationSchedule Get(int integrationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectViewNotAllowed, "Integration"));
            else
                return DataPortal.Fetch<IntegrationSchedule>(integrationID);
        }

        /// <summary>
        /// The checks run in order: delete, add, then edit. The edit check is the last else-if, so
        /// it applies to deleted and new objects that passed the earlier checks too. For example, a
        /// new object with add allowed but edit denied still throws ObjectUpdateNotAllowed.
        /// </summary>
        public IntegrationSchedule Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectDeleteNotAllowed, "IntegrationSchedule"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectAddNotAllowed, "IntegrationSchedule"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectUpdateNotAllowed, "IntegrationSchedule"));
            else
                return base.Save();
        }

        #endregion

        #region Data Portal
        /// <summary>
        /// Runs on the client without touching the database. It records the current user as
        /// creator, so ApplicationContext.User must hold a ZENNOTIAIdentity, or the cast throws.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            using (BypassPropertyChecks)
            {
                CreatedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
            }
            // Runs the business rules once, after the creator has been recorded, so the new
            // object's validation state reflects it.
            CheckObjectRules();
        }

        /// <summary>
        /// Only the first row is used. An empty result throws DataPortalException with
        /// IntegrationSchedulerGet, which the caller of Get receives.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", criteria));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IntegrationSchedulerGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the schedule columns without marking the object dirty. CreatedDate, ModifiedDate
        /// and both user IDs are not read, so after a fetch they hold DateTime.MinValue and 0 until
        /// a save fills ModifiedDate and ModifiedUserID.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(IntegrationIDProperty, rdr.GetInt32("IntegrationID"));
            LoadProperty(JobKeyNameProperty, rdr.GetString("JobKeyName"));
            LoadProperty(TriggerKeyNameProperty, rdr.GetString("TriggerKeyName"));
            LoadProperty(GroupNameProperty, rdr.GetString("GroupName"));
            LoadProperty(CronExpressionProperty, rdr.GetString("CronExpression"));
            LoadProperty(SchedulerFrequencyProperty, rdr.GetString("SchedulerFrequency"));
            LoadProperty(SchedulerTimeProperty, rdr.GetDateTime("SchedulerTime"));
            LoadProperty(IsScheduledSunProperty, rdr.GetBoolean("IsScheduledSun"));
            LoadProperty(IsScheduledMonProperty, rdr.GetBoolean("IsScheduledMon"));
            LoadProperty(IsScheduledTueProperty, rdr.GetBoolean("IsScheduledTue"));
            LoadProperty(IsScheduledWedProperty, rdr.GetBoolean("IsScheduledWed"));
            LoadProperty(IsScheduledThuProperty, rdr.GetBoolean("IsScheduledThu"));
            LoadProperty(IsScheduledFriProperty, rdr.GetBoolean("IsScheduledFri"));
            LoadProperty(IsScheduledSatProperty, rdr.GetBoolean("IsScheduledSat"));
            LoadProperty(DayOfMonthProperty, rdr.GetString("DayOfMonth"));
            LoadProperty(IsMisfireInstructionsHandledProperty, rdr.GetBoolean("IsMisfireInstructionsHandled"));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationScheduleInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_JobKeyName", ReadProperty(JobKeyNameProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TriggerKeyName", ReadProperty(TriggerKeyNameProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_GroupName", ReadProperty(GroupNameProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IntegrationSchedulerNew, this);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }

        /// <summary>
        /// Sends only the shared parameters, leaving the creation fields as stored, then refreshes
        /// ModifiedDate from the output parameter that SetParameters added.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationScheduleUpdate"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IntegrationSchedulerUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }

        /// <summary>
        /// Uses the current IntegrationID as the criteria, so the schedule row of this integration
        /// is deleted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(IntegrationIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the delete command and throws DataPortalException with
                // EntityNotExist when no schedule row exists, so the delete and its row-count
                // check are not reached.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationScheduleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IntegrationSchedulerDelete, this);
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, and it changes state: ModifiedUserID comes from
        /// ApplicationContext.User, which must hold a ZENNOTIAIdentity where the data portal runs,
        /// or the cast throws. Values come from ReadProperty, so SchedulerTime is sent as stored in
        /// the field.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", ReadProperty(IntegrationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CronExpression", ReadProperty(CronExpressionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SchedulerFrequency", ReadProperty(SchedulerFrequencyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SchedulerTime", ReadProperty(SchedulerTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledSun", ReadProperty(IsScheduledSunProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledMon", ReadProperty(IsScheduledMonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledTue", ReadProperty(IsScheduledTueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledWed", ReadProperty(IsScheduledWedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledThu", ReadProperty(IsScheduledThuProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledFri", ReadProperty(IsScheduledFriProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsScheduledSat", ReadProperty(IsScheduledSatProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DayOfMonth", ReadProperty(DayOfMonthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsMisfireInstructionsHandled", ReadProperty(IsMisfireInstructionsHandledProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // Output parameter read back after execution by both DataPortal_Insert and
            // DataPortal_Update.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
        }

        /// <summary>
        /// Loads the row into a separate object only to test that it exists; its values are not
        /// compared with this object's.
        /// </summary>
        private void CheckConcurrency(int integrationID)
        {
            IntegrationSchedule obj = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", integrationID));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            obj = new IntegrationSchedule(dr);
                        }
                    }
                }
            }
            if (object.Equals(obj, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "IntegrationSchedule"), this);
            }
        }
        #endregion
    }

}
