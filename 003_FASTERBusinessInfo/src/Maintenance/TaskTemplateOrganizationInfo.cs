/*
 * Holds one read-only pairing of a task template with an organization, as read from the rows that
 * TaskTemplateOrganizationInfoList loads. Instances are built from a positioned NullableDataReader
 * through the internal constructor, which copies four columns into the registered properties. Its
 * identity combines template ID and organization, so one template linked to two organizations
 * gives two distinct objects.
 */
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
    /// TaskTemplateOrganizationInfo (read-only object).<br/>
    /// This is a <see cref="TaskTemplateOrganizationInfo"/> business object.
    /// </summary>
    [Serializable]
    public class TaskTemplateOrganizationInfo : ReadOnlyBase<TaskTemplateOrganizationInfo>
    {
        #region Business Properties

        private static readonly PropertyInfo<int> TaskTemplateIDProperty = RegisterProperty<int>(typeof(TaskTemplateOrganizationInfo), new PropertyInfo<int>("TaskTemplateID", "Task Template ID"));
        /// <summary>
        /// Gets the Task Template ID.
        /// </summary>
        /// <value>The Task Template ID.</value>
        public int TaskTemplateID
        {
            get { return GetProperty(TaskTemplateIDProperty); }
        }

        private static readonly PropertyInfo<string> TemplateNameProperty = RegisterProperty<string>(typeof(TaskTemplateOrganizationInfo), new PropertyInfo<string>("TemplateName", "Template Name"));
        public string TemplateName
        {
            get { return GetProperty(TemplateNameProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(TaskTemplateOrganizationInfo), new PropertyInfo<string>("Organization", "Organization"));
        /// <summary>
        /// Gets the Organization.
        /// </summary>
        /// <value>The Organization.</value>
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(TaskTemplateOrganizationInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        /// <summary>
        /// Gets the Organization Description.
        /// </summary>
        /// <value>The Organization Description.</value>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private so code outside the class cannot create an instance with no row behind it; list
        /// fetches use the reader constructor.
        /// </summary>
        private TaskTemplateOrganizationInfo()
        {
        }
        /// <summary>
        /// The reader must already be on a row; the list's read loop ensures this by calling Read
        /// before each construction.
        /// </summary>
        internal TaskTemplateOrganizationInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        /// <summary>
        /// Joins template ID and organization with a colon, e.g. template 12 and organization "HQ"
        /// give "12:HQ", so neither field alone decides identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(TaskTemplateIDProperty), ReadProperty(OrganizationProperty));
        }

        /// <summary>
        /// Only non-nullable getters are used here, unlike Instruction in the task types, so all
        /// four columns are treated as required; load order does not matter since each value goes
        /// to its own property.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TaskTemplateIDProperty, dr.GetInt32("TaskTemplateID"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty(TemplateNameProperty, dr.GetString("TemplateName"));
            LoadProperty(OrganizationDescProperty, dr.GetString("OrganizationDesc"));
        }

    }
}
