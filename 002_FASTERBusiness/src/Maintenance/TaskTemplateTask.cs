/*
 * A task template task is an editable child that links one task to a task template, with a step
 * number and an instruction. Its key is the pair of TaskTemplateID and TaskID, and it keeps copies
 * of the key as last loaded or saved. Child_Update compares the current key with these copies and
 * checks for a duplicate only when the key has changed. Items come from New or from the reader
 * constructor. The parent list saves them through Child_Insert, Child_Update and Child_Delete, and
 * the first two copy the parent's TaskTemplateID before writing.
 */
using System;
using System.Security;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using Function = FASTER.Application.Common.Function;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class TaskTemplateTask : BusinessBase<TaskTemplateTask>
    {
        /// <summary>
        /// Overwritten from the parent on every insert and update, so a value set directly is not
        /// kept when saving.
        /// </summary>
        private static readonly PropertyInfo<int> TaskTemplateIDProperty = RegisterProperty<int>(p => p.TaskTemplateID, "Task Template ID");
        public int TaskTemplateID
        {
            get { return GetProperty(TaskTemplateIDProperty); }
            set { SetProperty(TaskTemplateIDProperty, value); }
        }
        /// <summary>
        /// The original key values are refreshed only by Fetch and after a successful insert or
        /// update; CheckUpdate compares them with the current key.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalTaskTemplateIDProperty = RegisterProperty<int>(p => p.OriginalTaskTemplateID, "Original Task Template ID");
        public int OriginalTaskTemplateID { get { return GetProperty(OriginalTaskTemplateIDProperty); } }
        private static readonly PropertyInfo<int> TaskIDProperty = RegisterProperty<int>(p => p.TaskID, "Task ID");
        public int TaskID
        {
            get { return GetProperty(TaskIDProperty); }
            set { SetProperty(TaskIDProperty, value); }
        }
        private static readonly PropertyInfo<int> OriginalTaskIDProperty = RegisterProperty<int>(p => p.OriginalTaskID, "Original Task ID");
        public int OriginalTaskID { get { return GetProperty(OriginalTaskIDProperty); } }
        private static readonly PropertyInfo<int> StepNumberProperty = RegisterProperty<int>(p => p.StepNumber, "Step Number");
        public int StepNumber
        {
            get { return GetProperty(StepNumberProperty); }
            set { SetProperty(StepNumberProperty, value); }
        }
        private static readonly PropertyInfo<string> InstructionProperty = RegisterProperty<string>(p => p.Instruction, "Instruction");
        public string Instruction
        {
            get { return GetProperty(InstructionProperty); }
            set { SetProperty(InstructionProperty, value); }
        }

        #region Business Rules
        /// <summary>
        /// A new item has TaskID and StepNumber at 0, so it stays invalid until both are set to 1
        /// or more. An Instruction longer than 500 characters breaks the MaxLength rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(TaskIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(StepNumberProperty, 1));
            BusinessRules.AddRule(new MaxLength(InstructionProperty, 500));
        }
        #endregion

        #region Constructor
        private TaskTemplateTask() { }
        /// <summary>
        /// Fetch runs before MarkAsChild and MarkOld, so an item from the reader enters the list as
        /// an existing child and is saved through Child_Update.
        /// </summary>
        internal TaskTemplateTask(NullableDataReader dr)
        {
            Fetch(dr);
            MarkAsChild();
            MarkOld();
        }
        #endregion

        #region Core
        /// <summary>
        /// The identity joins the two keys, so template 7 with task 12 gives "7:12".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(TaskTemplateIDProperty), ReadProperty(TaskIDProperty));
        }

        /// <summary>
        /// All four permission methods return true, so the checks in New and Save never throw.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        public static bool CanAddObject()
        {
            return true;
        }
        public static bool CanEditObject()
        {
            return true;
        }
        public static bool CanDeleteObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// CreateChild makes a new child item; the list then fills in TaskID and the other fields.
        /// </summary>
        internal static TaskTemplateTask New()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(TaskTemplateTask).Name));
            return DataPortal.CreateChild<TaskTemplateTask>();
        }
        #endregion

        #region Save Override
        /// <summary>
        /// Checks run in order: delete permission when deleted, add permission when not new, then
        /// edit permission, and then the base Save runs.
        /// </summary>
        public new TaskTemplateTask Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(TaskTemplateTask).Name));
            if (!IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(TaskTemplateTask).Name));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(TaskTemplateTask).Name));
            return base.Save();
        }
        #endregion

        #region Data Access - Fetch
        /// <summary>
        /// The original key fields are copied from the values just read, so a freshly fetched item
        /// reports no key change.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TaskTemplateIDProperty, dr.GetInt32("TaskTemplateID"));
            LoadProperty(OriginalTaskTemplateIDProperty, ReadProperty(TaskTemplateIDProperty));
            LoadProperty(TaskIDProperty, dr.GetInt32("TaskID"));
            LoadProperty(OriginalTaskIDProperty, ReadProperty(TaskIDProperty));
            LoadProperty(StepNumberProperty, dr.GetInt32("StepNumber"));
            LoadProperty(InstructionProperty, dr.GetNullableString("Instruction"));
        }
        #endregion

        #region Data Access - Insert/Update/Delete
        /// <summary>
        /// Saves the state of this new child object to the database.
        /// </summary>
        private void Child_Insert(TaskTemplate parent)
        {
            // The parent's ID is copied first, so a child added before its template had an ID is
            // saved with the parent's current ID.
            LoadProperty(TaskTemplateIDProperty, parent.TaskTemplateID);
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Before inserting, this throws the EntityExist DataPortalException if a row with
                // the same template and task pair already exists.
                CheckInsert(ReadProperty(TaskTemplateIDProperty), ReadProperty(TaskIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.TaskTemplateTaskInsert"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TaskTemplateTaskNew, this);
                    // After a successful insert the originals match the saved key, so a later
                    // update does not see a key change.
                    LoadProperty(OriginalTaskTemplateIDProperty, ReadProperty(TaskTemplateIDProperty));
                    LoadProperty(OriginalTaskIDProperty, ReadProperty(TaskIDProperty));
                }
            }
        }

        /// <summary>
        /// Saves the state of this existing child object to the database.
        /// </summary>
        private void Child_Update(TaskTemplate parent)
        {
            LoadProperty(TaskTemplateIDProperty, parent.TaskTemplateID);
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This queries for a duplicate only when the template or task ID differs from the
                // stored originals.
                CheckUpdate(ReadProperty(TaskTemplateIDProperty), ReadProperty(TaskIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.TaskTemplateTaskUpdate"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TaskTemplateTaskUpdate, this);
                    LoadProperty(OriginalTaskTemplateIDProperty, ReadProperty(TaskTemplateIDProperty));
                    LoadProperty(OriginalTaskIDProperty, ReadProperty(TaskIDProperty));
                }
            }
        }

        /// <summary>
        /// Deletes this child object from the database.
        /// </summary>
        private void Child_DeleteSelf()
        {
            // Deleting itself and being deleted by the list follow the same path.
            Child_Delete();
        }

        /// <summary>
        /// Deletes this child object from the database.
        /// </summary>
        private void Child_Delete()
        {
            // Deletes by the current TaskTemplateID and TaskID.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.TaskTemplateTaskDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaskTemplateID", ReadProperty(TaskTemplateIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaskID", ReadProperty(TaskIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TaskTemplateTaskDelete, this);
                }
            }
        }

        /// <summary>
        /// Uses the ZennotiaConnectionManager.CreateParameter and CommandWrapper.Parameters.Add methods
        /// to set the parameters for an underlying stored procedure.  These parameters will be then
        /// be used by the Child_Insert and Child_Update methods.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ReadProperty reads the values without authorization checks; Child_Insert and
            // Child_Update both use this same parameter set.
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaskTemplateID", ReadProperty(TaskTemplateIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaskID", ReadProperty(TaskIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StepNumber", ReadProperty(StepNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Instruction", ReadProperty(InstructionProperty)));
        }

        /// <summary>
        /// Opens its own connection manager. ExecuteScalar gives null when the get procedure
        /// returns no rows, so any non-null result means the pair is taken.
        /// </summary>
        private void CheckInsert(int taskTemplateID, int taskID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.TaskTemplateTaskGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaskTemplateID", taskTemplateID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaskID", taskID));

                    if (!object.Equals(cmd.ExecuteScalar(), null))
                        throw new DataPortalException(StringResources.EntityExist, this);
                }
            }
        }

        /// <summary>
        /// For example, an item loaded as template 7, task 12 and then given TaskID 15 is checked
        /// with CheckInsert(7, 15). When GetChangeState reports NoChange, no query runs.
        /// </summary>
        private void CheckUpdate(int taskTemplateID, int taskID)
        {
            // Only check for a new key value IF the key value has changed
            if (Function.GetChangeState(ReadProperty(OriginalTaskTemplateIDProperty), taskTemplateID,
                ReadProperty(OriginalTaskIDProperty), taskID) != ChangeState.NoChange)
                CheckInsert(taskTemplateID, taskID);
        }
        #endregion
    }
}
