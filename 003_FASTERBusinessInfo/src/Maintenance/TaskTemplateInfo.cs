/*
 * Holds one read-only task template, loaded by ID through "Maint.TaskTemplateGet" with GetInfo. It
 * can also be built from a row that TaskTemplateInfoList is already reading. Fetch loads only the
 * template's own columns. The two child lists stay unloaded until their properties are first read.
 * At that point each getter fetches its list by this template's ID in a separate data portal call
 * and stores it in the field manager, so later reads reuse it. GetIdValue reports the
 * TaskTemplateID as the object's identity.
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
    public class TaskTemplateInfo : ReadOnlyBase<TaskTemplateInfo>
    {       
        #region Property
        private static readonly PropertyInfo<int> TaskTemplateIDProperty =
            RegisterProperty<int>(typeof(TaskTemplateInfo), new PropertyInfo<int>("TaskTemplateID", "Task Template ID"));
        public int TaskTemplateID
        {
            get { return GetProperty(TaskTemplateIDProperty); }
        }


        private static readonly PropertyInfo<string> TemplateNameProperty =
            RegisterProperty<string>(typeof(TaskTemplateInfo), new PropertyInfo<string>("TemplateName", "Template Name"));
        public string TemplateName
        {
            get { return GetProperty(TemplateNameProperty); }
        }

        /// <summary>
        /// The description is read with GetNullableString, so templates without one hold null.
        /// </summary>
        private static readonly PropertyInfo<string> TemplateDescProperty =
            RegisterProperty<string>(typeof(TaskTemplateInfo), new PropertyInfo<string>("TemplateDesc", "Template Description"));
        public string TemplateDesc
        {
            get { return GetProperty(TemplateDescProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(TaskTemplateInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(TaskTemplateInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            // Both audit dates are converted with Function.ToLocalTime on every read, the same way
            // the other Info classes do it.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(TaskTemplateInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(TaskTemplateInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

		/// <summary>
		/// The list is registered as a child relationship. Its value does not exist in the field
		/// manager until the getter below loads it.
		/// </summary>
		private static readonly PropertyInfo<TaskTemplateTaskInfoList> TaskTemplateTaskInfoListProperty = 
			RegisterProperty<TaskTemplateTaskInfoList>(c => c.TaskTemplateTaskInfoList, RelationshipTypes.Child);
		public TaskTemplateTaskInfoList TaskTemplateTaskInfoList
		{
			get
			{
					// A log entry is written on every access, not only the first.
					Logger.Comment("Child Object TaskTemplateTaskInfoList Called");
					// FieldExists is false until the first read, so only that read triggers the
					// fetch. The fetch uses the TaskTemplateID that Fetch loaded earlier.
					if(!FieldManager.FieldExists(TaskTemplateTaskInfoListProperty)) 
					{
						Logger.Info("TaskTemplateTaskInfoListProperty Child Loaded");
						// The namespace-qualified type name keeps this static GetInfoList call
						// clearly separate from the property of the same name.
						LoadProperty<TaskTemplateTaskInfoList>(TaskTemplateTaskInfoListProperty, FASTER.BusinessInfo.Maintenance.TaskTemplateTaskInfoList.GetInfoList(ReadProperty(TaskTemplateIDProperty)));
					}
			   return GetProperty(TaskTemplateTaskInfoListProperty);
			}   
		}

		private static readonly PropertyInfo<TaskTemplateOrganizationInfoList> TaskTemplateOrganizationInfoListProperty = 
			RegisterProperty<TaskTemplateOrganizationInfoList>(c => c.TaskTemplateOrganizationInfoList, RelationshipTypes.Child);
		public TaskTemplateOrganizationInfoList TaskTemplateOrganizationInfoList
		{
			get
			{
					Logger.Comment("Child Object TaskTemplateOrganizationInfoList Called");
					// This uses the same lazy pattern as the task list: one fetch on first access,
					// keyed by TaskTemplateID, then the cached value afterwards.
					if(!FieldManager.FieldExists(TaskTemplateOrganizationInfoListProperty)) 
					{
						Logger.Info("TaskTemplateOrganizationInfoListProperty Child Loaded");
						LoadProperty<TaskTemplateOrganizationInfoList>(TaskTemplateOrganizationInfoListProperty, FASTER.BusinessInfo.Maintenance.TaskTemplateOrganizationInfoList.GetInfoList(ReadProperty(TaskTemplateIDProperty)));
					}
			   return GetProperty(TaskTemplateOrganizationInfoListProperty);
			}   
		}

        #endregion Property

        #region << Constructor >>
        /// <summary>
        /// Initializes a new instance of the TaskTemplateInfo class.
        /// </summary>
        private TaskTemplateInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// The caller has already advanced the reader to a row. This constructor maps that row only
        /// and leaves both child lists unloaded.
        /// </summary>
        internal TaskTemplateInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion << Constructor >>

        #region Factory Methods
        /// <summary>
        /// Gives the base class TaskTemplateID as this object's identity value. It reads the field
        /// with ReadProperty, so no property getter logic runs.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(TaskTemplateIDProperty));
        }

        /// <summary>
        /// This always returns true as written, so GetInfo's security check never throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TaskTemplateInfo GetInfo(int taskTemplateID)
        {
            if (!TaskTemplateInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TaskTemplateInfo"));

            return DataPortal.Fetch<TaskTemplateInfo>(taskTemplateID);
        }

        /// <summary>
        /// This reads only the first row the procedure returns. If no row comes back, it throws
        /// DataPortalException instead of returning an empty template.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateGet"))
                {
                    cmd.Parameters.Add(ccm.CreateParameter("@p_TaskTemplateID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr); 
                        else
                            throw new DataPortalException(ExceptionResources.TaskTemplateInfoGet, this);
                    }
                }
            }
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Only the template's own columns are mapped here. The child lists are left to their lazy
        /// getters.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TaskTemplateIDProperty, dr.GetInt32("TaskTemplateID"));
            LoadProperty(TemplateNameProperty, dr.GetString("TemplateName"));
            LoadProperty(TemplateDescProperty, dr.GetNullableString("TemplateDesc"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
        }
		#endregion
    }
}
