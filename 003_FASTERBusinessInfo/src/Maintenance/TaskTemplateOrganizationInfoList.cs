/*
 * Loads read-only lists of template-to-organization links from the
 * Maint.TaskTemplateOrganizationGet stored procedure, looked up by template or by organization.
 * Each factory overload passes its raw argument to the CSLA data portal, whose overload resolution
 * sends an int to the template query and a string to the organization query. Each fetch lifts the
 * read-only lock and mutes change notification while adding one TaskTemplateOrganizationInfo per
 * row, then restores both.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class TaskTemplateOrganizationInfoList : ReadOnlyListBase<TaskTemplateOrganizationInfoList, TaskTemplateOrganizationInfo>
    {
        #region Constructor

        private TaskTemplateOrganizationInfoList()
        { /* require use of factory method */
        }

        #endregion

        #region Factory Methods

        public static TaskTemplateOrganizationInfoList GetInfoList(int taskTemplateID)
        {
            return DataPortal.Fetch<TaskTemplateOrganizationInfoList>(taskTemplateID);
        }

        public static TaskTemplateOrganizationInfoList GetInfoList(string organization)
        {
            return DataPortal.Fetch<TaskTemplateOrganizationInfoList>(organization);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateOrganizationGet"))
                {
                    ctm.Parameters.Add(ccm.CreateParameter("@p_TaskTemplateID", criteria));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TaskTemplateOrganizationInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string criteria)
        {
            // The two flags are set in the reverse order of the int overload; since both change
            // before any Add and are restored after the loop, the order between them has no
            // effect.
            IsReadOnly = false;
            RaiseListChangedEvents = false;
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateOrganizationGet"))
                {
                    ctm.Parameters.Add(ccm.CreateParameter("@p_Organization", criteria));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TaskTemplateOrganizationInfo(dr));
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
