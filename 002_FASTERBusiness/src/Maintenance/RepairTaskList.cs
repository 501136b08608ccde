/*
 * Holds the ordered steps of one or more repairs as a CSLA child list. The data portal picks one
 * of three fetches by the type of criteria object it is given, and each fetch reads one RepairTask
 * per row from a stored procedure. The in-memory Add and Update overloads keep step edits
 * consistent across every repair held in the list. Inserting or changing a step clears the
 * recorded result and comment of that step and of each later step, for each repair. The
 * three-argument Update only records a result.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Authentication;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class RepairTaskList : BusinessListBase<RepairTaskList, RepairTask>
    {
        #region Constructors

        /// <summary>
        /// Private so the list is created only through the factory methods below; MarkAsChild means
        /// it is saved as part of its parent object rather than on its own.
        /// </summary>
        private RepairTaskList()
		{
			MarkAsChild();
		}

        #endregion

        #region Factory Methods

	    /// <summary>
	    /// Returns a new, empty list; no stored procedure is run.
	    /// </summary>
	    internal static RepairTaskList NewRepairTaskList()
		{
			return DataPortal.CreateChild<RepairTaskList>();
		}

        /// <summary>
        /// Loads by repair ID via Maint.RepairTaskListGet; rows are built with
        /// RepairTask.NewRepairTask(dr, false), unlike the other two fetches, which use the
        /// RepairTask reader constructor.
        /// </summary>
        internal static RepairTaskList GetNewRepairTaskList(int repairID)
        {
            return DataPortal.FetchChild<RepairTaskList>(new NewRepairCriteria(repairID));
        }

        /// <summary>
        /// Loads the tasks for one repair relation via Maint.RepairTaskGet.
        /// </summary>
        internal static RepairTaskList GetRepairRelationTaskList(int repairRelationID)
        {
            return DataPortal.FetchChild<RepairTaskList>(new RepairRelationCriteria(repairRelationID));
        }

        /// <summary>
        /// Public entry point that loads all tasks for a repair via Maint.RepairTaskAllGet.
        /// </summary>
        public static RepairTaskList GetRepairTaskList(int repairID)
        {
            return DataPortal.FetchChild<RepairTaskList>(new RepairCriteria(repairID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Empty body, so a created list starts with no items; RunLocal keeps the call on the
        /// calling side of the data portal.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        /// <summary>
        /// All three criteria classes carry a single int, so only their type tells the data portal
        /// which Child_Fetch overload to run.
        /// </summary>
        [Serializable]
        private class NewRepairCriteria
        {
            private readonly int _repairID;

            public int RepairID
            {
                get { return _repairID; }
            }

            public NewRepairCriteria(int repairID)
            {
                _repairID = repairID;
            }
        }

        private void Child_Fetch(NewRepairCriteria criteria)
        {
            // Change notifications are turned off while rows are added, so bound views are not
            // refreshed once per row; they are turned back on after the reader is done.
            RaiseListChangedEvents = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskListGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", criteria.RepairID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Items are added in the order the procedure returns its rows.
                        while (dr.Read())
                        {
                            Add(RepairTask.NewRepairTask(dr, false));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        [Serializable]
        private class RepairCriteria
        {
            private readonly int _repairID;

            public int RepairID
            {
                get { return _repairID; }
            }

            public RepairCriteria(int repairID)
            {
                _repairID = repairID;
            }
        }

        private void Child_Fetch(RepairCriteria criteria)
        {
            RaiseListChangedEvents = false;
            
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskAllGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", criteria.RepairID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new RepairTask(dr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        [Serializable]
        private class RepairRelationCriteria
        {
            private readonly int _repairRelationID;

            public int RepairRelationID
            {
                get { return _repairRelationID; }
            }

            public RepairRelationCriteria(int repairRelationID)
            {
                _repairRelationID = repairRelationID;
            }
        }

        private void Child_Fetch(RepairRelationCriteria criteria)
        {
            RaiseListChangedEvents = false;
            
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationID", criteria.RepairRelationID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new RepairTask(dr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// Adds one new step to a single given repair; the results of existing steps are left as
        /// they are.
        /// </summary>
        internal void Add(int repairID, int repairTaskID, int stepNumber, string instruction)
        {
            var repairTask = RepairTask.NewRepairTask();
            repairTask.RepairTaskID = repairTaskID;
            repairTask.StepNumber = stepNumber;
            repairTask.Instruction = instruction;
            repairTask.RepairID = repairID;
            Add(repairTask);
        }

        /// <summary>
        /// Inserts the same step into every repair already present, one new task per distinct
        /// RepairID; on an empty list nothing is added.
        /// </summary>
        internal void Add(int repairTaskID, int stepNumber, string instruction)
        {
            int stepRef = stepNumber;
            // ToList takes a snapshot of the IDs first, so adding to the list inside the loop does
            // not break the enumeration.
            foreach (int repairID in this.Select(repairTask => repairTask.RepairID).Distinct().ToList())
            {
                var newRepairTask = RepairTask.NewRepairTask();
                newRepairTask.RepairTaskID = repairTaskID;
                newRepairTask.StepNumber = stepRef;
                newRepairTask.Instruction = instruction;
                newRepairTask.RepairID = repairID;
                Add(newRepairTask);

                // Clears results from the inserted step onward, including the new task itself. For
                // example, inserting at step 3 into a repair with steps 1 to 5 blanks old steps 3,
                // 4 and 5 and the new step 3, and leaves steps 1 and 2; existing step numbers are
                // not shifted.
                foreach (var otherRepairTask in Items.Where(repairTask => repairTask.RepairID == repairID && repairTask.StepNumber >= stepRef))
                {
                    otherRepairTask.ResultID = null;
                    otherRepairTask.Comment = String.Empty;
                }
            }
        }

        /// <summary>
        /// Sets the step number and instruction on every task with this RepairTaskID, in all
        /// repairs.
        /// </summary>
        internal void Update(int repairTaskID, int stepNumber, string instruction)
        {
            foreach (var repairTask in this.Where(repairTask => repairTask.RepairTaskID == repairTaskID))
            {
                repairTask.StepNumber = stepNumber;
                repairTask.Instruction = instruction;
            }

            // Clearing uses the new step number. For example, moving a step to 2 blanks ResultID
            // and Comment on every task at step 2 or higher in each repair, the moved task
            // included.
            int stepRef = stepNumber;
            foreach (int repairID in this.Select(repairTask => repairTask.RepairID).Distinct().ToList())
            {
                foreach (var otherRepairTask in Items.Where(repairTask => repairTask.RepairID == repairID && repairTask.StepNumber >= stepRef))
                {
                    otherRepairTask.ResultID = null;
                    otherRepairTask.Comment = String.Empty;
                }
            }
        }

        /// <summary>
        /// Records a result only on tasks that match both the repair and the task ID, and other
        /// steps keep their results; if nothing matches, the list is unchanged.
        /// </summary>
        internal void Update(int repairID, int repairTaskID, int resultID)
        {
            foreach (var repairTask in this.Where(repairTask => repairTask.RepairTaskID == repairTaskID && repairTask.RepairID == repairID))
            {
                repairTask.ResultID = resultID;
            }
        }
    }
}
