/*
 * Models one task step under a repair relation, with a task name, step number, instruction and
 * audit fields, and persists it through stored procedures for task insert, update and delete. It
 * can act as a root or as a child. Root saves go through Save and the DataPortal_ methods, while
 * child saves arrive through Child_Insert, Child_Update and Child_Delete, which reuse the same
 * insert and update code. Fetch and insert record the key pair as the original key, and the update
 * path compares against it to decide whether a duplicate lookup is needed.
 */
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Rules.CommonRules;
using System;
using System.Data;
using System.Security;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class RepairRelationTask : BusinessBase<RepairRelationTask>
    {
        #region Business Methods

        /// <summary>
        /// Starts at 0 on creation and is replaced by the output parameter of the insert procedure.
        /// </summary>
        private static readonly PropertyInfo<int> RepairRelationTaskIDProperty = RegisterProperty<int>(c => c.RepairRelationTaskID);
        public int RepairRelationTaskID
        {
            get { return GetProperty(RepairRelationTaskIDProperty); }
            set { SetProperty(RepairRelationTaskIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RepairRelationIDProperty = RegisterProperty<int>(c => c.RepairRelationID);
        public int RepairRelationID
        {
            get { return GetProperty(RepairRelationIDProperty); }
            set { SetProperty(RepairRelationIDProperty, value); }
        }

        private static readonly PropertyInfo<string> TaskNameProperty = RegisterProperty<string>(c => c.TaskName);
        public string TaskName
        {
            get { return GetProperty(TaskNameProperty); }
            set { SetProperty(TaskNameProperty, value); }
        }

        private static readonly PropertyInfo<int> StepNumberProperty = RegisterProperty<int>(c => c.StepNumber);
        public int StepNumber
        {
            get { return GetProperty(StepNumberProperty); }
            set { SetProperty(StepNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> InstructionProperty = RegisterProperty<string>(c => c.Instruction);
        public string Instruction
        {
            get { return GetProperty(InstructionProperty); }
            set { SetProperty(InstructionProperty, value); }
        }

        /// <summary>
        /// Read-only to callers; it is set from the current identity in Child_Create, in GetIdValue
        /// for new objects, or from the row in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Refreshed from the current identity each time SetParameters builds an insert or update
        /// command.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// The stored value is passed through Function.ToLocalTime on every read, while the fetched
        /// or output value is kept as received.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Holds the relation ID as it was when loaded or last inserted; CheckUpdate compares it
        /// with the current value to detect a key change.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalRepairRelationIDProperty = RegisterProperty<int>(c => c.OriginalRepairRelationID);
        public int OriginalRepairRelationID
        {
            get { return GetProperty(OriginalRepairRelationIDProperty); }
        }

        /// <summary>
        /// The task ID counterpart of OriginalRepairRelationID, set from the same source as
        /// RepairRelationTaskID.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalRepairRelationTaskIDProperty =
            RegisterProperty<int>(c => c.OriginalRepairRelationTaskID);
        public int OriginalRepairRelationTaskID
        {
            get { return GetProperty(OriginalRepairRelationTaskIDProperty); }
        }
        #endregion

        #region Validation Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // A RepairRelationID below 1 breaks the first rule; Instruction may be null but is
            // limited to 500 characters. TaskName has no rule here.
            BusinessRules.AddRule(new MinValue<int>(RepairRelationIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(InstructionProperty, 500));
        }

        #endregion

        #region Data Access Portal

        private RepairRelationTask() { }
        /// <summary>
        /// Loads a row as an existing object; this overload does not mark it as a child.
        /// </summary>
        internal RepairRelationTask(NullableDataReader dr)
        {
            Fetch(dr);

            MarkOld();
        }

        /// <summary>
        /// Works like the reader constructor and also applies MarkAsChild when isChild is true, as
        /// RepairRelationTaskList requests.
        /// </summary>
        internal RepairRelationTask(NullableDataReader dr, bool isChild)
        {
            Fetch(dr);

            if (isChild)
            {
                MarkAsChild();
            }

            MarkOld();
        }

        protected override object GetIdValue()
        {
            // Reading the identity of a new object also sets CreatedUserID from the current user, and
            // fails if that identity is not a ZENNOTIAIdentity.
            if (IsNew)
                LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // The identity string is the relation ID followed by the task ID, so relation 7 and
            // task 12 give "7:12".
            return string.Format("{0}:{1}", ReadProperty(RepairRelationIDProperty), ReadProperty(RepairRelationTaskIDProperty));
        }

        /// <summary>
        /// Each of these four permission checks returns true, so the guards in the factory methods
        /// and in Save never throw as written.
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

        public static RepairRelationTask NewRepairRelationTask()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairRelationTask"));

            return DataPortal.Create<RepairRelationTask>();
        }

        public static RepairRelationTask NewChildRepairRelationTask()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairRelationTask"));

            return DataPortal.CreateChild<RepairRelationTask>();
        }

        internal static RepairRelationTask NewRepairRelationTask(NullableDataReader dr)
        {
            return DataPortal.Create<RepairRelationTask>(dr);
        }

        internal static RepairRelationTask Get(int repairRelationID, int RepairRelationTaskID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairRelationTask"));

            return DataPortal.FetchChild<RepairRelationTask>(repairRelationID, RepairRelationTaskID);
        }

        /// <summary>
        /// The checks run in the order delete, add, edit, and the edit check applies to every save,
        /// new and deleted objects included.
        /// </summary>
        public new RepairRelationTask Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "RepairRelationTask"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairRelationTask"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "RepairRelationTask"));

            return base.Save();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            // Rules stay suppressed after creation, so the 0 IDs and empty fields report no errors
            // until Child_Insert(RepairRelation) turns checking back on.
            BusinessRules.SuppressRuleChecking = true;
            LoadProperty(RepairRelationTaskIDProperty, 0);
            // The cast requires the current principal's identity to be a ZENNOTIAIdentity; any
            // other identity type throws an InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        private void Child_Create(NullableDataReader dr)
        {
            // Child_Create runs first, so rule checking is suppressed and CreatedUserID is set
            // before Fetch overwrites it with the row's value.
            Child_Create();
            Fetch(dr);
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
            LoadProperty(RepairRelationTaskIDProperty, dr.GetInt32("RepairRelationTaskID"));
            LoadProperty(TaskNameProperty, dr.GetString("TaskName"));
            LoadProperty(StepNumberProperty, dr.GetInt32("StepNumber"));
            LoadProperty(InstructionProperty, dr.GetNullableString("Instruction"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            // The originals are read from the same columns as the current keys, so just after a
            // fetch the current and original keys match.
            LoadProperty(OriginalRepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
            LoadProperty(OriginalRepairRelationTaskIDProperty, dr.GetInt32("RepairRelationTaskID"));
        }

        private void Child_DeleteSelf()
        {
            Child_Delete();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Delete()
        {
            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationTaskDelete"))
                {
                    using (BypassPropertyChecks)  //ignore rules since it's a delete
                    {
                        cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationID", RepairRelationID));
                        cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationTaskID", RepairRelationTaskID));
                    }

                    // The affected row count goes to Function.CheckRowsAffected along with the
                    // resource text for a failed delete.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairRelationTaskDelete, this);
                }
            }
        }

        /// <summary>
        /// This parameterless child insert skips the parent ID load and the rule check that the
        /// parent overload performs.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        private void Child_Insert(RepairRelation parent)
        {
            // The parent's ID is loaded first so that the MinValue rule sees the real relation ID
            // once checking resumes.
            LoadProperty(RepairRelationIDProperty, parent.RepairRelationID);
            BusinessRules.SuppressRuleChecking = false;
            // Runs the object's rules now that checking is on again, before the insert starts.
            CheckObjectRules();
            DataPortal_Insert();
        }

        protected override void DataPortal_Insert()
        {
            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // BypassPropertyChecks lets the property getters in this block read values without
                // authorization or rule checks.
                using (BypassPropertyChecks)
                {
                    // A task with the same name under the same relation makes CheckInsert throw a
                    // DataPortalException before the insert runs.
                    CheckInsert(RepairRelationID, TaskName);
                    using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationTaskInsert"))
                    {
                        SetParameters(context, cmd);
                        // The new task ID and the created date come back as output parameters; the
                        // modified date is an output that SetParameters adds.
                        cmd.Parameters.Add(context.CreateOutParameter("@p_RepairRelationTaskID", DbType.Int32));
                        // CreatedUserID is sent from the current identity, not from the property.
                        cmd.Parameters.Add(context.CreateParameter("@p_CreatedUserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));
                        cmd.Parameters.Add(context.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairRelationTaskNew, this);

                        // After the insert the originals are set to the new keys, so a later
                        // update compares against the values the database now holds.
                        LoadProperty(RepairRelationTaskIDProperty, (int)cmd.Parameters["@p_RepairRelationTaskID"].Value);
                        LoadProperty(OriginalRepairRelationIDProperty, ReadProperty(RepairRelationIDProperty));
                        LoadProperty(OriginalRepairRelationTaskIDProperty, ReadProperty(RepairRelationTaskIDProperty));
                        LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    }
                }
            }
        }

        private void Child_Update()
        {
            DataPortal_Update();
        }

        protected override void DataPortal_Update()
        {
            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    // The duplicate lookup runs only when the key pair differs from the originals.
                    CheckUpdate(RepairRelationID, RepairRelationTaskID);
                    using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationTaskUpdate"))
                    {
                        SetParameters(context, cmd);

                        // The task ID and StepNumber are added only on this path; the insert
                        // command does not send StepNumber.
                        cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationTaskID", RepairRelationTaskID));
                        cmd.Parameters.Add(context.CreateParameter("@p_StepNumber", StepNumber));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairRelationTaskUpdate, this);

                        // Only the modified date is read back; the created fields keep their
                        // loaded values.
                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    }
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                // ModifiedUserID is set on the object before the command runs, so it holds the
                // current user even if the command then fails.
                LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRelationID", RepairRelationID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Instruction", Instruction));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TaskName", TaskName));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
                // Because the ModifiedDate output is added here, both insert and update can read
                // @p_ModifiedDate after they execute.
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            }
        }

        private void CheckInsert(int repairRelationID, string taskName)
        {
            var isExisted = false;

            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationTaskGet"))
                {
                    cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationID", repairRelationID));
                    cmd.Parameters.Add(context.CreateParameter("@p_TaskName", taskName));
                    // Any non-null scalar counts as an existing task with that name; null means
                    // the name is free under this relation.
                    isExisted = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (isExisted)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// This overload looks up the pair of relation ID and task ID instead of the name, and
        /// CheckUpdate is what calls it.
        /// </summary>
        private void CheckInsert(int repairRelationID, int repairRelationTaskID)
        {
            var isExisted = false;

            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationTaskGet"))
                {
                    cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationID", repairRelationID));
                    cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationTaskID", repairRelationTaskID));
                    isExisted = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (isExisted)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(int repairRelationID, int RepairRelationTaskID)
        {
            using (BypassPropertyChecks)
            {
                // For example, a task loaded as 7:12 and moved to relation 8 no longer matches its
                // originals; if GetChangeState reports that change, the pair 8:12 is looked up and
                // an existing row throws.
                if (Function.GetChangeState(OriginalRepairRelationID, repairRelationID, OriginalRepairRelationTaskID,
                    RepairRelationTaskID).Equals(ChangeState.NoChange))
                    return;

                CheckInsert(repairRelationID, RepairRelationTaskID);
            }
        }

        public static void DeleteRepairRelationTask(int repairRelationID)
        {
            // Deletes by relation ID alone through a command, and the command does not check the
            // affected row count.
            DataPortal.Execute(new DeleteRepairRelationTaskCommand(repairRelationID));
        }

        #region Commands

        [Serializable]
        private class DeleteRepairRelationTaskCommand : CommandBase<DeleteRepairRelationTaskCommand>
        {
            private readonly int _repairRelationID;
            public DeleteRepairRelationTaskCommand(int repairRelationID)
            {
                _repairRelationID = repairRelationID;
            }

            protected override void DataPortal_Execute()
            {
                using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationTaskDelete"))
                    {
                        cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationID", _repairRelationID));

                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
