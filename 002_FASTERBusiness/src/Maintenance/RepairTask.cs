using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using System;
using System.Data;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// One numbered task step of a repair, with its instruction, the result recorded for it and a
    /// comment. Saved only through <see cref="RepairTaskList"/>; the key is repair ID and task ID.
    /// </summary>
    [Serializable]
    public class RepairTask : BusinessBase<RepairTask>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RepairTaskIDProperty = RegisterProperty<int>(c => c.RepairTaskID);
        public int RepairTaskID
        {
            get { return GetProperty(RepairTaskIDProperty); }
            set { SetProperty(RepairTaskIDProperty, value); }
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

        private static readonly PropertyInfo<int?> ResultIDProperty = RegisterProperty<int?>(c => c.ResultID);
        public int? ResultID
        {
            get { return GetProperty(ResultIDProperty); }
            set { SetProperty(ResultIDProperty, value); }
        }

        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(c => c.Comment);
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
            set { SetProperty(CommentProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Kept for the CSLA data portal, which creates instances through it. Other code uses the
        /// factory methods.
        /// </summary>
        private RepairTask() { }

        /// <summary>
        /// Loads an existing step; the list marks it as its child.
        /// </summary>
        internal RepairTask(NullableDataReader dr)
        {
            // Properties are loaded before MarkOld, so the step ends as an existing, unchanged
            // child and saving the list updates it instead of inserting it.
            Fetch(dr);
            MarkAsChild();
            MarkOld();
        }

        internal static RepairTask NewRepairTask()
        {
            // CreateChild runs Child_Create locally, which gives a new child step with
            // RepairTaskID 0.
            return DataPortal.CreateChild<RepairTask>();
        }

        /// <summary>
        /// Builds a step from a row of the steps a repair is to get. With markOld false the step
        /// stays new, so saving the list inserts it.
        /// </summary>
        internal static RepairTask NewRepairTask(NullableDataReader dr, bool markOld)
        {
            var repairTask = NewRepairTask();
            // Fetch loads every column, RepairTaskID included, so the row's IDs replace the 0 set
            // by Child_Create.
            repairTask.Fetch(dr);
            if (markOld)
                repairTask.MarkOld();

            return repairTask;
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void Child_Create()
        {
            // RunLocal keeps creation on the calling side with no data portal round trip. This 0
            // is what Insert sends as @p_RepairTaskID for a new step.
            LoadProperty(RepairTaskIDProperty, 0);
        }

        private void Fetch(NullableDataReader dr)
        {
            // The ID and step columns use the plain getters, so a database null loads as 0. The
            // text and result columns keep null.
            LoadProperty(RepairIDProperty, dr.GetInt32("RepairID"));
            LoadProperty(RepairTaskIDProperty, dr.GetInt32("RepairTaskID"));
            LoadProperty(StepNumberProperty, dr.GetInt32("StepNumber"));
            LoadProperty(InstructionProperty, dr.GetNullableString("Instruction"));
            LoadProperty(ResultIDProperty, dr.GetNullableInt32("ResultID"));
            LoadProperty(CommentProperty, dr.GetNullableString("Comment"));
        }

        private void Child_Insert(Repair parent)
        {
            // The repair's ID is copied at save time. A step added before the repair was inserted
            // therefore still gets the ID the repair holds now.
            LoadProperty(RepairIDProperty, parent.RepairID);
            Insert(parent.EnableDeadlockRetry);
        }

        private void Child_Insert(RepairRelation parent)
        {
            // With a RepairRelation parent, the RepairID already on the step is used as it is, and
            // deadlock retry is always on.
            Insert(true);
        }

        private void Child_Insert(int repairID, bool enableDeadlockRetry)
        {
            // Here the caller supplies the repair ID and the retry choice directly.
            LoadProperty(RepairIDProperty, repairID);
            Insert(enableDeadlockRetry);
        }

        private void Child_Update(Repair parent)
        {
            Update(parent.EnableDeadlockRetry);
        }

        private void Child_Update(RepairRelation parent)
        {
            Update(true);
        }

        private void Child_Update(int repairID, bool enableDeadlockRetry)
        {
            Update(enableDeadlockRetry);
        }

        private void Child_DeleteSelf(Repair parent)
        {
            Delete(parent.EnableDeadlockRetry);
        }

        private void Child_DeleteSelf(RepairRelation parent)
        {
            Delete(true);
        }

        private void Child_DeleteSelf(int repairID, bool enableDeadlockRetry)
        {
            Delete(enableDeadlockRetry);
        }

        private void Insert(bool enableDeadlockRetry)
        {
            // Each operation opens its own connection manager scope and disposes it at the end of
            // the call.
            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskInsert"))
                {
                    // BypassPropertyChecks lets the properties be read without the per-property
                    // authorization rules.
                    using (BypassPropertyChecks)
                    {
                        SetParameters(context, cmd);
                        // Only an insert sends the creator; SetParameters has already added the
                        // modifier. The identity must be a ZENNOTIAIdentity, or the cast throws
                        // InvalidCastException.
                        cmd.Parameters.Add(context.CreateParameter("@p_CreatedUserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));

                        // The affected-row count goes to Function.CheckRowsAffected together with
                        // this operation's message resource and the step itself.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(enableDeadlockRetry), true, ExceptionResources.RepairTaskNew, this);
                    }
                }
            }
        }

        private void Update(bool enableDeadlockRetry)
        {
            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskUpdate"))
                {
                    using (BypassPropertyChecks)
                    {
                        SetParameters(context, cmd);

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(enableDeadlockRetry), true, ExceptionResources.RepairTaskUpdate, this);
                    }
                }
            }
        }

        private void Delete(bool enableDeadlockRetry)
        {
            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskDelete"))
                {
                    using (BypassPropertyChecks)
                    {
                        // A delete needs only the repair ID and task ID pair that keys the step.
                        cmd.Parameters.Add(context.CreateParameter("@p_RepairID", RepairID));
                        cmd.Parameters.Add(context.CreateParameter("@p_RepairTaskID", RepairTaskID));
                    }

                    // The command runs after the bypass block has closed; the parameter values
                    // were already captured.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(enableDeadlockRetry), true, ExceptionResources.RepairTaskDelete, this);
                }
            }
        }

        /// <summary>
        /// Every insert and update stamps the current user as modifier.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The names must match the stored procedure's parameters, and the key pair comes
            // first.
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", RepairID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairTaskID", RepairTaskID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StepNumber", StepNumber));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Instruction", Instruction));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ResultID", ResultID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", Comment));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));
        }

        #endregion
    }
}
