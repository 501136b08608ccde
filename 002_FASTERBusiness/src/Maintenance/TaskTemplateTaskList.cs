/*
 * A task template task list is a child list holding the tasks of one task template. The template
 * ID is passed to the get procedure, and each returned row becomes an existing item through the
 * TaskTemplateTask reader constructor. The Add helpers create new items. Delete and Update act on
 * the first item with a given TaskID and do nothing when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class TaskTemplateTaskList : BusinessListBase<TaskTemplateTaskList, TaskTemplateTask>
    {
        #region Constructor
        private TaskTemplateTaskList()
        {
            // MarkAsChild means the list is saved through its parent and cannot be saved on its
            // own.
            MarkAsChild();
        }
        #endregion

        #region Factory Methods 
        internal static TaskTemplateTaskList New()
        {
            return DataPortal.CreateChild<TaskTemplateTaskList>();
        }

        internal static TaskTemplateTaskList GetList(int taskTemplateID)
        {
            return DataPortal.FetchChild<TaskTemplateTaskList>(taskTemplateID);
        }
        #endregion

        #region Data Access - Fetch
        /// <summary>
        /// Every row read is added as an existing item, and an empty result leaves an empty list.
        /// </summary>
        private void Child_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.TaskTemplateTaskGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaskTemplateID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new TaskTemplateTask(dr));
                    }
                }
            }
        }
        #endregion

        #region List Manipulation
        /// <summary>
        /// The new item's StepNumber stays 0, so it fails the StepNumber rule until it is set.
        /// </summary>
        internal void Add(int taskID)
        {
            var taskTemplateTask = TaskTemplateTask.New();
            taskTemplateTask.TaskID = taskID;
            Add(taskTemplateTask);
        }

        internal void Add(int taskID, int stepNumber, string instruction)
        {
            var taskTemplateTask = TaskTemplateTask.New();
            taskTemplateTask.TaskID = taskID;
            taskTemplateTask.StepNumber = stepNumber;
            taskTemplateTask.Instruction = instruction;
            Add(taskTemplateTask);
        }

        /// <summary>
        /// Only the first item with this TaskID is removed. An existing item goes to the deleted
        /// list and is deleted when the parent saves; if nothing matches, nothing happens.
        /// </summary>
        internal void Delete(int taskID)
        {
            TaskTemplateTask selected = this.FirstOrDefault(taskTemplateTask => taskTemplateTask.TaskID == taskID);
            if (!object.Equals(selected, null))
                Remove(selected);
        }

        /// <summary>
        /// Only the first match changes, and its key is left as it was; an unknown TaskID is
        /// ignored without an error.
        /// </summary>
        internal void Update(int taskID, int stepNumber, string instruction)
        {
            TaskTemplateTask selected = this.FirstOrDefault(taskTemplateTask => taskTemplateTask.TaskID == taskID);
            if (!object.Equals(selected, null))
            {
                selected.StepNumber = stepNumber;
                selected.Instruction = instruction;
            }
        }
        #endregion
    }
}
