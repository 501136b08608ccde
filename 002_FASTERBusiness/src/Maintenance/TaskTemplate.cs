using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Maintenance
{
	/// <summary>
	/// TaskTemplate (editable root object).<br/>
	/// An editable root object.<br/>
	/// The items of the <see cref="TaskTemplateTaskList"/> property are of type <see cref="TaskTemplateTask"/>.
	/// </summary>
	[Serializable]
	public class TaskTemplate : BusinessBase<TaskTemplate>
	{
		#region Static Fields

		/// <summary>
		/// Gets or sets the Task Template ID.
		/// </summary>
		/// <value>The Task Template ID.</value>
		public int TaskTemplateID
		{
			get
			{
				return GetProperty(TaskTemplateIDProperty);
			}
		}

		private static readonly PropertyInfo<int> TaskTemplateIDProperty = RegisterProperty<int>(new PropertyInfo<int>("TaskTemplateID", "Task Template ID"));
		/// <summary>
		/// Gets or sets the Template Name.
		/// </summary>
		/// <value>The Template Name.</value>
		public string TemplateName
		{
			get
			{
				return GetProperty(TemplateNameProperty);
			}
			set
			{
				SetProperty(TemplateNameProperty, value);
			}
		}

		private static readonly PropertyInfo<string> TemplateNameProperty = RegisterProperty<string>(new PropertyInfo<string>("TemplateName", "Template Name"));
		/// <summary>
		/// Gets the Original Template Name.
		/// </summary>
		/// <value>The Original Template Name.</value>
		public string OriginalTemplateName
		{
			get
			{
				return GetProperty(OriginalTemplateNameProperty);
			}
		}

		private static readonly PropertyInfo<string> OriginalTemplateNameProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalTemplateName", "Original Template Name"));
		/// <summary>
		/// Gets or sets the Template Description.
		/// </summary>
		/// <value>The Template Description.</value>
		public string TemplateDesc
		{
			get
			{
				return GetProperty(TemplateDescProperty);
			}
			set
			{
				SetProperty(TemplateDescProperty, value);
			}
		}

		private static readonly PropertyInfo<string> TemplateDescProperty = RegisterProperty<string>(new PropertyInfo<string>("TemplateDesc", "Template Description"));
		/// <summary>
		/// Gets or sets the Created User ID.
		/// </summary>
		/// <value>The Created User ID.</value>
		public int CreatedUserID
		{
			get
			{
				return GetProperty(CreatedUserIDProperty);
			}
		}

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		/// <summary>
		/// Gets or sets the Created Date.
		/// </summary>
		/// <value>The Created Date.</value>
		public DateTime CreatedDate
		{
			get
			{
				// Stored value is converted to local time on every read; LoadProperty writes the
				// raw database value, so the converted value is never written back.
				return Function.ToLocalTime(GetProperty(CreatedDateProperty));
			}
		}

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		/// <summary>
		/// Gets or sets the Modified User ID.
		/// </summary>
		/// <value>The Modified User ID.</value>
		public int ModifiedUserID
		{
			get
			{
				return GetProperty(ModifiedUserIDProperty);
			}
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		/// <summary>
		/// Gets or sets the Modified Date.
		/// </summary>
		/// <value>The Modified Date.</value>
		public DateTime ModifiedDate
		{
			get
			{
				return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
			}
		}

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		/// <summary>
		/// Gets or sets the Task Template Task List.
		/// </summary>
		/// <value>The Task Template Task List.</value>
		public TaskTemplateTaskList TaskTemplateTaskList
		{
			get
			{
				return GetProperty(TaskTemplateTaskListProperty);
			}
			set
			{
				SetProperty(TaskTemplateTaskListProperty, value);
			}
		}

		private static readonly PropertyInfo<TaskTemplateTaskList> TaskTemplateTaskListProperty = RegisterProperty<TaskTemplateTaskList>(new PropertyInfo<TaskTemplateTaskList>("TaskTemplateTaskList", "Task Template Task List"));
		/// <summary>
		/// Gets or sets the Task Template Organization List.
		/// </summary>
		/// <value>The Task Template Organization List.</value>
		public TaskTemplateOrganizationList TaskTemplateOrganizationList
		{
			get
			{
				return GetProperty(TaskTemplateOrganizationListProperty);
			}
			set
			{
				SetProperty(TaskTemplateOrganizationListProperty, value);
			}
		}

		private static readonly PropertyInfo<TaskTemplateOrganizationList> TaskTemplateOrganizationListProperty = RegisterProperty<TaskTemplateOrganizationList>(new PropertyInfo<TaskTemplateOrganizationList>("TaskTemplateOrganizationList", "Task Template Organization List"));
		/// <summary>
		/// Gets or sets the CheckSum.
		/// </summary>
		/// <value>The CheckSum.</value>
		public uint Crc32
		{
			get
			{
				return GetProperty(Crc32Property);
			}
		}

		/// <summary>
		/// Excluded from undo so cancelling an edit cannot roll the checksum back to an older value
		/// and break the concurrency check.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "CheckSum"));
		#endregion

		#region Business Rules

        /// <summary>
        /// Add a new validation rules.
		/// </summary> 
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // The name must be present and at most 60 characters; the description may be empty but
            // is limited to 250.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(TemplateNameProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(TemplateNameProperty, 60));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(TemplateDescProperty, 250));
		}

		#endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskTemplate"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private TaskTemplate()
		{ /* Require use of factory methods */ }

        /// <summary>
        /// Used by CheckConcurrency to build a comparison copy from a reader row; MarkOld flags it
        /// as existing rather than new.
        /// </summary>
        internal TaskTemplate(NullableDataReader dr)
		{
			MarkOld();
			Fetch(dr);
		}

		#endregion

		#region Overrides

        /// <summary>
        /// Gets the unique identifier.
		/// </summary>
		/// <value>The unique identifier.</value>
		protected override object GetIdValue()
		{
			// The database ID is the object identity, so every unsaved template shares the ID zero
			// until inserted.
			return ReadProperty(TaskTemplateIDProperty);
		}

		#endregion

		#region Authorization Rules

		/// <summary>
		/// Determines whether this instance [can get object] the specified task template ID.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance [can get object] the specified task template ID; otherwise, <c>false</c>.
		///</returns>
		public static bool CanGetObject()
		{
			return true;            	
		}

		/// <summary>
		/// Determines whether this instance [can add object] the specified task template ID.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance [can add object] the specified task template ID; otherwise, <c>false</c>.
		///</returns>
		public static bool CanAddObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether this instance [can edit object] the specified task template ID.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance [can edit object] the specified task template ID; otherwise, <c>false</c>.
		///</returns>
		public static bool CanEditObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether this instance [can delete object] the specified task template ID.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance [can delete object] the specified task template ID; otherwise, <c>false</c>.
		///</returns>
		public static bool CanDeleteObject()
		{
			return true;
		}

		#endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="TaskTemplate"/> object, based on given parameters.
        /// </summary>
		/// <param name="taskTemplateID">The Task Template ID.</param>
		/// <returns>A reference to the fetched <see cref="TaskTemplate"/> object.</returns>
		public static TaskTemplate Get(int taskTemplateID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TaskTemplate"));

			return DataPortal.Fetch<TaskTemplate>(new object[] {taskTemplateID});
		}

		/// <summary>
        /// Factory method. Creates a new <see cref="TaskTemplate"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="TaskTemplate"/> object.</returns>
		public static TaskTemplate NewTaskTemplate()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TaskTemplate"));

			return DataPortal.Create<TaskTemplate>();
		}

		/// <summary>
        /// Factory method. Deletes a <see cref="TaskTemplate"/> object, based on given parameters.
		/// </summary>
		/// <param name="taskTemplateID">The Task Template ID.</param>
		[Obsolete("Use Delete_Self Instead", true)]
    	public static void Delete(int taskTemplateID)
		{
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TaskTemplate"));

			DataPortal.Delete<TaskTemplate>(new SingleCriteria<TaskTemplate, int>(taskTemplateID));
		}

		/// <summary>
		/// Saves this instance.
		/// </summary>
		/// <returns></returns>
		public TaskTemplate Save()
		{
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TaskTemplate"));

			// This applies the add permission to templates that already exist rather than to new
			// ones; both checks currently always pass.
			if (!IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TaskTemplate"));

			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TaskTemplate"));
			
			return base.Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// The data access method to fetch a business object.
		/// </summary>
		/// <param name="criteria">The single criteria.</param>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateGet"))
				{
					// Parameters
					cmd.Parameters.Add(ctx.CreateParameter("@p_TaskTemplateID", criteria));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// No row for the ID means the template does not exist; that is reported as
						// a fetch failure instead of returning an empty object.
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
							throw new DataPortalException(ExceptionResources.TaskTemplateGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Creates this instance.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Runs the rules once on the empty object, so a new template starts invalid until a
			// name is supplied, because the name is required.
			CheckObjectRules();

			// create the child classes here
			LoadProperty(TaskTemplateTaskListProperty, Maintenance.TaskTemplateTaskList.New());
			LoadProperty(TaskTemplateOrganizationListProperty, Maintenance.TaskTemplateOrganizationList.New());

			// Set at creation so the insert can pass the creator; the cast throws if the current
			// identity is not a ZENNOTIAIdentity.
			LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity) ApplicationContext.User.Identity).UserId);
		}

		/// <summary>
		/// Method to insert a new business object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Execute business rules
				CheckInsert(ReadProperty(TemplateNameProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateInsert"))
				{
					// Set parameters
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_TaskTemplateID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));


					// Execute the SQL command
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TaskTemplateNew, this);

					// Load the ID
					LoadProperty(TaskTemplateIDProperty, (int) cmd.Parameters["@p_TaskTemplateID"].Value);
					LoadProperty(CreatedDateProperty, (DateTime) cmd.Parameters["@p_CreatedDate"].Value);
					// The modified-date output parameter is added by SetParameters, so it is read
					// here even though the insert block does not add it itself.
					LoadProperty(ModifiedDateProperty, (DateTime) cmd.Parameters["@p_ModifiedDate"].Value);

					// Children are saved after the header row so they can use the ID just loaded
					// from the output parameter; reversing the order would save them against an ID
					// of zero.
					UpdateChildren();

					LoadProperty(OriginalTemplateNameProperty, ReadProperty(TemplateNameProperty));
					// Recomputed after UpdateChildren so the stored checksum matches the saved
					// state, including new IDs and dates, and the next save's concurrency check
					// compares against what is now in the database.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Method to update an existing business object.
		/// </summary>        
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Execute business rules
				CheckConcurrency(ReadProperty(TaskTemplateIDProperty));
				CheckUpdate(ReadProperty(TemplateNameProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateUpdate"))
				{
					// Set parameters
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_TaskTemplateID", ReadProperty(TaskTemplateIDProperty)));

					// Execute the SQL command
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TaskTemplateUpdate, this);

					// Load the timestamp + value
					LoadProperty(ModifiedDateProperty, (DateTime) cmd.Parameters["@p_ModifiedDate"].Value);

					// Runs inside the same transaction scope as the header update, so a failing
					// child save rolls back the header change too.
					UpdateChildren();

					LoadProperty(OriginalTemplateNameProperty, ReadProperty(TemplateNameProperty));
					// Recomputed after the children are saved, for the same reason as on insert;
					// without it the next update on this instance would fail the concurrency check
					// against its own changes.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Method to delete the object.
		/// </summary>
		/// <param name="criteria">The single criteria.</param>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
		    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
		    {
		        // Deletion also requires an unchanged checksum; when called through
		        // DataPortal_DeleteSelf the current instance's checksum is used, so deleting a
		        // template edited elsewhere since loading fails.
		        CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateDelete"))
		        {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaskTemplateID", criteria));
		            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TaskTemplateDelete, this);
		        }
			}
		}

		/// <summary>
		/// Self deletion of this instance.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal_Delete(ReadProperty(TaskTemplateIDProperty));
        }

		/// <summary>
		/// Fetches the specified dr.
		/// </summary>
        private void Fetch(NullableDataReader dr)
        {
			LoadProperty(TaskTemplateIDProperty, dr.GetInt32("TaskTemplateID"));
			LoadProperty(TemplateNameProperty, dr.GetString("TemplateName"));
			// Captures the name as loaded so CheckUpdate can tell whether the user renamed the
			// template; insert and update refresh it with the saved name.
			LoadProperty(OriginalTemplateNameProperty, ReadProperty(TemplateNameProperty));
			LoadProperty(TemplateDescProperty, dr.GetNullableString("TemplateDesc"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));

			// child
			LoadProperty(TaskTemplateTaskListProperty, Maintenance.TaskTemplateTaskList.GetList(ReadProperty(TaskTemplateIDProperty)));
			LoadProperty(TaskTemplateOrganizationListProperty, Maintenance.TaskTemplateOrganizationList.Get(ReadProperty(TaskTemplateIDProperty)));

			// The checksum is taken after the child lists are loaded, so it covers the task and
			// organization lists as well as the header fields; CheckConcurrency relies on building
			// its copy the same way.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

		/// <summary>
		/// Updates the children.
		/// </summary>
		private void UpdateChildren()
		{
			// Update the Task Template Task list.
			DataPortal.UpdateChild(ReadProperty(TaskTemplateTaskListProperty), this);
			// Update the Task Template Organization list.
			DataPortal.UpdateChild(ReadProperty(TaskTemplateOrganizationListProperty), this);
		}

		/// <summary>
		/// Sets the parameters.
		/// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
			// The modifying user is taken from the current identity on every insert and update,
			// overwriting whatever was loaded; the cast throws if the identity is not a
			// ZENNOTIAIdentity.
			LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity) ApplicationContext.User.Identity).UserId);
			cmd.Parameters.Add(ctx.CreateParameter("@p_TemplateName", ReadProperty(TemplateNameProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TemplateDesc", ReadProperty(TemplateDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
		}

		/// <summary>
		/// Check Insert
		/// </summary>
		/// <param name="templateName"></param>
		private void CheckInsert(string templateName)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_TemplateName", templateName));
					// Any non-null first column means a row with this name already exists; an
					// empty result or a database null are both treated as no match.
					if (!Equals(cmd.ExecuteScalar(), null))
					{
						throw new DataPortalException(StringResources.EntityExist, this);
					}
				}
			}
		}

		/// <summary>
		/// Check update
		/// </summary>
		/// <param name="templateName"></param>
		private void CheckUpdate(string templateName)
		{
			// Only a changed name triggers the duplicate-name lookup; an unchanged name would
			// otherwise find this template's own row and reject every update as a duplicate.
			if (Function.GetChangeState(ReadProperty(OriginalTemplateNameProperty), templateName) != default(ChangeState))
				CheckInsert(templateName);
		}

		/// <summary>
		/// Check concurrency
		/// </summary>
		/// <param name="templateID"></param>
		private void CheckConcurrency(int templateID)
		{
			TaskTemplate template = null;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_TaskTemplateID", templateID));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							template = new TaskTemplate(dr);
						}
					}
				}
			}
			if (Equals(template, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TaskTemplate"), this);
			
			// Compares the checksum taken when this instance was fetched or last saved against a
			// checksum of a fresh copy built from the current row; any difference means the row or
			// its child lists changed since, so the save is refused with a concurrency error
			// rather than overwriting it.
			if (!template.Crc32.Equals(ReadProperty(Crc32Property)))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TaskTemplate"), this);
		}

		#endregion

		#region TaskTemplateTask
		/// <summary>
		/// Add a task to list
		/// </summary>
		/// <param name="taskID"></param>
		public void AddTask(int taskID)
		{
			// These helpers forward to the child list, which must already be loaded; on an object
			// built by the private constructor alone the list is null and the call throws.
			ReadProperty(TaskTemplateTaskListProperty).Add(taskID);
		}

		/// <summary>
		/// Add a task to list
		/// </summary>
		/// <param name="taskID"></param>
		/// <param name="stepNumber"></param>
		/// <param name="instruction"></param>
		public void AddTask(int taskID, int stepNumber, string instruction)
		{
			ReadProperty(TaskTemplateTaskListProperty).Add(taskID, stepNumber, instruction);
		}

		/// <summary>
		/// Delete a task from list
		/// </summary>
		/// <param name="taskID"></param>
		public void DeleteTask(int taskID)
		{
			ReadProperty(TaskTemplateTaskListProperty).Delete(taskID);
		}

		/// <summary>
		/// Update a task from list
		/// </summary>
		/// <param name="taskID"></param>
		/// <param name="stepNumber"></param>
		/// <param name="instruction"></param>
		public void UpdateTask(int taskID, int stepNumber, string instruction)
		{
			ReadProperty(TaskTemplateTaskListProperty).Update(taskID, stepNumber, instruction);
		}
		#endregion

		#region TaskTemplateOrganization
		/// <summary>
		/// Add organization to list
		/// </summary>
		/// <param name="organization"></param>
		public void AddOrganization(string organization)
		{
			ReadProperty(TaskTemplateOrganizationListProperty).Add(organization);
		}

		/// <summary>
		/// Delete organization from list
		/// </summary>
		/// <param name="organization"></param>
		public void DeleteOrganization(string organization)
		{
			ReadProperty(TaskTemplateOrganizationListProperty).Delete(organization);
		}
		#endregion
	}
}
