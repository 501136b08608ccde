/*
 * Holds the tasks of one repair relation, fetched by relation ID and saved as child updates within
 * one transaction. Add, Update and Remove locate tasks by their task ID, and Update and Remove do
 * nothing when no task matches.
 */
using FASTER.Application.Common;
using Csla;
using System.Data;
using System.Linq;

namespace FASTER.Business.Maintenance
{
    [System.Serializable]
    public class RepairRelationTaskList : BusinessListBase<RepairRelationTaskList, RepairRelationTask>
    {
        #region Data  Access

        /// <summary>
        /// Unlike the organization list, the constructor does not mark this list as a child.
        /// </summary>
        private RepairRelationTaskList() { }

        internal static RepairRelationTaskList NewRepairRelationTaskList()
        {
            return DataPortal.CreateChild<RepairRelationTaskList>();
        }

        public static RepairRelationTaskList Get(int repairRelationID)
        {
            return DataPortal.Fetch<RepairRelationTaskList>(repairRelationID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;

            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationTaskGet"))
                {
                    cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Items are built with isChild set to true, so each one is a child
                            // already marked old and is updated, not inserted, on save.
                            Add(new RepairRelationTask(dr, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }
        #endregion

        #region Add/Remove

        internal void Add(int taskID, int stepNumber, string instruction)
        {
            // The new task comes from NewRepairRelationTask, which calls DataPortal.Create; only
            // the task ID, step number and instruction are set here.
            var repairRelationTask = RepairRelationTask.NewRepairRelationTask();
            repairRelationTask.RepairRelationTaskID = taskID;
            repairRelationTask.StepNumber = stepNumber;
            repairRelationTask.Instruction = instruction;
            Add(repairRelationTask);
        }

        internal void Update(int taskID, int stepNumber, string instruction)
        {
            // FirstOrDefault takes the first task with a matching ID; if IDs repeat, the later
            // tasks stay unchanged.
            var repairRelationTask = this.FirstOrDefault(item => item.RepairRelationTaskID == taskID);

            if (!Equals(repairRelationTask, null))
            {
                repairRelationTask.StepNumber = stepNumber;
                repairRelationTask.Instruction = instruction;
            }
        }

        public void Remove(int repairRelationTaskID)
        {
            var repairRelationTask = this.FirstOrDefault(repairRelationTaskList => repairRelationTaskList.RepairRelationTaskID == repairRelationTaskID);

            if (repairRelationTask != null)
            {
                // This calls the base removal of an item, not this overload, because the argument
                // is a RepairRelationTask.
                Remove(repairRelationTask);
            }
        }

        #endregion
    }
}
