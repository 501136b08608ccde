/*
 * Holds a read-only list of every TaskTemplateInfo that "Maint.TaskTemplateGet" returns when
 * called with no parameters. The single fetch unlocks the list and turns off change events, adds
 * one item per row through the reader constructor, then locks the list and turns events back on.
 * The child lists on each item are not loaded here.
 */
#region << Imports >>

using System;
using System.Security;
using System.Data;

using Csla;
using FASTER.Application.Common;

#endregion << Imports >>

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class TaskTemplateInfoList : ReadOnlyListBase<TaskTemplateInfoList, TaskTemplateInfo>
    {
        #region << Constructor >>
        private TaskTemplateInfoList() { /* require use of factory method */ }
        #endregion << Constructor >>

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static TaskTemplateInfoList GetInfoList()
        {
            if (!TaskTemplateInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TaskTemplateInfoList"));

            return DataPortal.Fetch<TaskTemplateInfoList>();
        }

        /// <summary>
        /// Add needs IsReadOnly set to false, and turning off events stops a ListChanged
        /// notification for each row. Both flags are restored after the reader is done.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TaskTemplateInfo(dr));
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
