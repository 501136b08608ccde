/*
 * Runs the task list search procedure with filters taken from a TaskListSearchCriteria and returns
 * each result row as a read-only TaskListSearchInfo. GetInfoList checks CanGetObject, then the
 * data portal calls DataPortal_Fetch with the same criteria object. Filters left at zero, empty or
 * null are not sent at all. The match flag, obsolete flag and current user ID are sent on every
 * call.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
  [Serializable]
  public class TaskListSearchInfoList : ReadOnlyListBase<TaskListSearchInfoList, TaskListSearchInfo>
  {
    #region Factory Methods

    /// <summary>
    /// Used by DataPortal
    /// </summary>
    private TaskListSearchInfoList() { /* Require use of Factory methods */ }

    /// <summary>
    /// Always returns true, so the security check in GetInfoList never throws as written.
    /// </summary>
    public static bool CanGetObject()
    {
      //This object can be viewed by anybody.
      return true;
    }

    public static TaskListSearchInfoList GetInfoList(TaskListSearchCriteria taskListSearchCriteria)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TaskListSearchInfoList"));
      // The data portal creates the list through the private constructor and passes this criteria
      // object to DataPortal_Fetch.
      return DataPortal.Fetch<TaskListSearchInfoList>(taskListSearchCriteria);

    }
    #endregion

    #region Data Access

    /// <summary>
    /// Builds the parameter set from the criteria, then adds one item per returned row.
    /// </summary>
    private void DataPortal_Fetch(TaskListSearchCriteria taskListSearchCriteria)
    {
      // Unlocks the list and mutes change events so Add can run; both are restored at the end.
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TaskListSearchGet"))
        {
          // For every integer filter, zero means no filter and the parameter is left out, leaving
          // its handling to the procedure.
          if (taskListSearchCriteria.AssetID != 0)
          { cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", taskListSearchCriteria.AssetID)); }
          // String filters are skipped when null or empty, so a blank search box adds no
          // parameter.
          if (!string.IsNullOrEmpty(taskListSearchCriteria.AssetNumber))
          { cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", taskListSearchCriteria.AssetNumber)); }
          if (!string.IsNullOrEmpty(taskListSearchCriteria.AssetOrganization))
          { cmd.Parameters.Add(ctx.CreateParameter("@p_AssetOrganization", taskListSearchCriteria.AssetOrganization)); }

          if (!string.IsNullOrEmpty(taskListSearchCriteria.TaskName))
          { cmd.Parameters.Add(ctx.CreateParameter("@p_TaskName", taskListSearchCriteria.TaskName)); }

          if (taskListSearchCriteria.Year != 0)
          { cmd.Parameters.Add(ctx.CreateParameter("@p_Year", taskListSearchCriteria.Year)); }
          if (taskListSearchCriteria.MakeID != 0)
          { cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", taskListSearchCriteria.MakeID)); }
          if (taskListSearchCriteria.ModelID != 0)
          { cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", taskListSearchCriteria.ModelID)); }
          if (!string.IsNullOrEmpty(taskListSearchCriteria.Class))
          { cmd.Parameters.Add(ctx.CreateParameter("@p_Class", taskListSearchCriteria.Class)); }
          if (taskListSearchCriteria.RepairGroupID != 0)
          { cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", taskListSearchCriteria.RepairGroupID)); }
          if (taskListSearchCriteria.RepairComponentID != 0)
          { cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", taskListSearchCriteria.RepairComponentID)); }
          // RelationByID is nullable, so a value of zero is still sent here; only null omits it.
          if (taskListSearchCriteria.RelationByID != null)
          { cmd.Parameters.Add(ctx.CreateParameter("@p_RelationByID", taskListSearchCriteria.RelationByID)); }
            // Always sent. For example, MakeID 12, ExactMatchFlag true and every other filter
            // unset send only @p_MakeID, @p_ExactMatchFlag, @p_IsObsolete and @p_UserID.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatchFlag", taskListSearchCriteria.ExactMatchFlag));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", taskListSearchCriteria.IsObsolete));
            // Sends the current user's ID with every search, whatever filters are set.
            cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
          using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            while (dr.Read())
            {
              // Each row becomes an item whose Fetch runs its own organization lookup.
              Add(new TaskListSearchInfo(dr));
            }
          }
        }
      }
      // Restores notifications and the read-only lock only after the reader and connection are
      // disposed.
      RaiseListChangedEvents = true;
      IsReadOnly = true;
    }
    #endregion
  }
}
