using System;
using System.Data;
using System.Text;
using System.Security.Principal;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// TaskTemplateTaskInfo (read-only object).<br/>
    /// This is a <see cref="TaskTemplateTaskInfo"/> business object.
    /// </summary>
    [Serializable]
    public class TaskTemplateTaskInfo : ReadOnlyBase<TaskTemplateTaskInfo>
    {
        #region Business Properties

        private static readonly PropertyInfo<int> TaskTemplateIDProperty = RegisterProperty<int>(typeof(TaskTemplateTaskInfo), new PropertyInfo<int>("TaskTemplateID", "Task Template ID"));
        /// <summary>
        /// Gets the Task Template ID.
        /// </summary>
        /// <value>The Task Template ID.</value>
        public int TaskTemplateID
        {
            get { return GetProperty(TaskTemplateIDProperty); }
        }

        private static readonly PropertyInfo<int> TaskIDProperty = RegisterProperty<int>(typeof(TaskTemplateTaskInfo), new PropertyInfo<int>("TaskID", "Task ID"));
        /// <summary>
        /// Gets the Task ID.
        /// </summary>
        /// <value>The Task ID.</value>
        public int TaskID
        {
            get { return GetProperty(TaskIDProperty); }
        }

        private static readonly PropertyInfo<string> TaskNameProperty = RegisterProperty<string>(typeof(TaskTemplateTaskInfo), new PropertyInfo<string>("TaskName", "Task Name"));
        /// <summary>
        /// Gets the Task Name.
        /// </summary>
        /// <value>The Task Name.</value>
        public string TaskName
        {
            get { return GetProperty(TaskNameProperty); }
        }

        private static readonly PropertyInfo<int> StepNumberProperty = RegisterProperty<int>(typeof(TaskTemplateTaskInfo), new PropertyInfo<int>("StepNumber", "Step Number"));
        /// <summary>
        /// Gets the Step Number.
        /// </summary>
        /// <value>The Step Number.</value>
        public int StepNumber
        {
            get { return GetProperty(StepNumberProperty); }
        }

        private static readonly PropertyInfo<string> InstructionProperty = RegisterProperty<string>(typeof(TaskTemplateTaskInfo), new PropertyInfo<string>("Instruction", "Instruction"));
        /// <summary>
        /// Gets the Instruction.
        /// </summary>
        /// <value>The Instruction.</value>
        public string Instruction
        {
            get { return GetProperty(InstructionProperty); }
        }
        #endregion

        #region Constructor

        private TaskTemplateTaskInfo()
        { /* require use of factory method */
        }

        #endregion

        /// <summary>
        /// Used by TaskTemplateTaskInfoList to create one item per reader row.
        /// </summary>
        internal TaskTemplateTaskInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #region Factory Methods

        /// <summary>
        /// Can Get Object
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true; nothing in this class calls it.
            return true;
        }

        /// <summary>
        /// The identity is "templateID:taskID", for example "5:31", so the same task can appear in
        /// different templates without colliding.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(TaskTemplateIDProperty), ReadProperty(TaskIDProperty));
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TaskTemplateIDProperty, dr.GetInt32("TaskTemplateID"));
            LoadProperty(TaskIDProperty, dr.GetInt32("TaskID"));
            LoadProperty(TaskNameProperty, dr.GetString("TaskName"));
            LoadProperty(StepNumberProperty, dr.GetInt32("StepNumber"));
            // Instruction may be null; the other columns are read with non-nullable readers.
            LoadProperty(InstructionProperty, dr.GetNullableString("Instruction"));
        }

        #endregion

    }
}
