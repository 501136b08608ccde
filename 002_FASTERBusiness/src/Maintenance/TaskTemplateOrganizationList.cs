/*
 * Holds the organization codes attached to one task template as a CSLA child list. It is loaded
 * through Maint.TaskTemplateOrganizationGet by template ID and edited in memory by organization
 * code, and the parent's save writes the additions and removals.
 */
using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class TaskTemplateOrganizationList : BusinessListBase<TaskTemplateOrganizationList, TaskTemplateOrganization>
    {
        #region Constructor

        /// <summary>
        /// Private, so instances come only from the factories; MarkAsChild ties saving to the
        /// parent object.
        /// </summary>
        private TaskTemplateOrganizationList()
        {
            MarkAsChild();
        }

        #endregion

        #region Factory Methods

        internal static TaskTemplateOrganizationList New()
        {
            return DataPortal.CreateChild<TaskTemplateOrganizationList>();
        }

        /// <summary>
        /// The template ID itself is the criteria, which selects the Child_Fetch(int) overload.
        /// </summary>
        internal static TaskTemplateOrganizationList Get(int templateID)
        {
            return DataPortal.FetchChild<TaskTemplateOrganizationList>(templateID);
        }

        #endregion

        #region DataAccess

        private void Child_Fetch(int criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.TaskTemplateOrganizationGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_TaskTemplateID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes an existing, unchanged child.
                            Add(new TaskTemplateOrganization(dr));
                        }
                    }
                }
            }
        }

        #endregion

        #region ListManagement

        /// <summary>
        /// No duplicate check is made here; the new item gets its template ID from the parent when
        /// it is inserted.
        /// </summary>
        internal void Add(string organization)
        {
            var item = TaskTemplateOrganization.New();
            item.Organization = organization;
            Add(item);
        }

        internal void Delete(string organization)
        {
            // Matches with case-sensitive ordinal string equality and takes only the first match;
            // if nothing matches, nothing is removed.
            TaskTemplateOrganization dv = this.FirstOrDefault(taskTemplateOrganization => taskTemplateOrganization.Organization.Equals(organization));
            if (!object.Equals(dv, null))
            {
                Remove(dv);
            }
        }

        #endregion
    }
}
