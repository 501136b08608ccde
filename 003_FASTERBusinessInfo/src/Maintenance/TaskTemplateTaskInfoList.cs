/*
 * Loads read-only lists of template task steps from the Maint.TaskTemplateTaskGet stored
 * procedure, either every task of one template or every template row for one task. Both keys are
 * integers, so the task lookup takes its ID as a string, letting the CSLA data portal tell the two
 * DataPortal_Fetch overloads apart by argument type. The string fetch converts the ID back before
 * sending it, and each fetch adds one TaskTemplateTaskInfo per returned row while the list is
 * briefly writable and silent.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class TaskTemplateTaskInfoList : ReadOnlyListBase<TaskTemplateTaskInfoList, TaskTemplateTaskInfo>
    {
        #region Constructor

        private TaskTemplateTaskInfoList()
        { /* require use of factory method */
        }

        #endregion

        #region Factory Methods

        public static TaskTemplateTaskInfoList GetInfoList(int taskTemplateID)
        {
            return DataPortal.Fetch<TaskTemplateTaskInfoList>(taskTemplateID);
        }

        /// <summary>
        /// taskID must be a numeric string such as "15"; text that is not a number makes the fetch
        /// throw a FormatException from Convert.ToInt32.
        /// </summary>
        public static TaskTemplateTaskInfoList GetTemplateInfoList(string taskID)
        {
            return DataPortal.Fetch<TaskTemplateTaskInfoList>(taskID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateTaskGet"))
                {
                    ctm.Parameters.Add(ccm.CreateParameter("@p_TaskTemplateID", criteria));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TaskTemplateTaskInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateTaskGet"))
                {
                    // Convert.ToInt32 turns "15" into 15 and a null string into 0, so a null
                    // taskID queries task 0 rather than failing.
                    ctm.Parameters.Add(ccm.CreateParameter("@p_TaskID", Convert.ToInt32(criteria)));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TaskTemplateTaskInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
