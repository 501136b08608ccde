/*
 * Represents one link between a task template and an organization code as a CSLA child object,
 * saved through stored procedures when its parent TaskTemplate saves. The pair of TaskTemplateID
 * and Organization forms its key: GetIdValue joins the two, and the Original properties hold the
 * pair last read from or written to the database. An insert, and any update that changes the pair,
 * first asks the database whether that pair already exists and throws if it does. Each write first
 * copies the parent's TaskTemplateID onto this object and afterwards validates the affected-row
 * count.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class TaskTemplateOrganization : BusinessBase<TaskTemplateOrganization>
    {
        #region TaskTemplateID

        // ReSharper disable InconsistentNaming
        private static readonly PropertyInfo<int> TaskTemplateIDProperty = RegisterProperty<int>(typeof(TaskTemplateOrganization), new PropertyInfo<int>("TaskTemplateID", "Task Template ID"));
        // ReSharper restore InconsistentNaming

        public int TaskTemplateID
        {
            get { return GetProperty(TaskTemplateIDProperty); }
            set { SetProperty(TaskTemplateIDProperty, value); }
        }

        #endregion
        #region Organization

        // ReSharper disable InconsistentNaming
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(TaskTemplateOrganization), new PropertyInfo<string>("Organization", "Organization"));
        // ReSharper restore InconsistentNaming

        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        #endregion
        #region OriginalTaskTemplateID

        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        private static readonly PropertyInfo<int> OriginalTaskTemplateIDProperty = RegisterProperty<int>(typeof(TaskTemplateOrganization), new PropertyInfo<int>("OriginalTaskTemplateID", "Original Task Template ID"));

        /// <summary>
        /// Read-only. It is set only by LoadProperty during a fetch or after a successful insert or
        /// update, so it keeps the key as stored and lets CheckUpdate see whether the key changed.
        /// </summary>
        public int OriginalTaskTemplateID
        {
            get { return GetProperty(OriginalTaskTemplateIDProperty); }
        }

        #endregion
        #region OriginalOrganization

        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        private static readonly PropertyInfo<string> OriginalOrganizationProperty = RegisterProperty<string>(typeof(TaskTemplateOrganization), new PropertyInfo<string>("OriginalOrganization", "Original Organization"));

        /// <summary>
        /// Counterpart of OriginalTaskTemplateID, holding the stored organization code.
        /// </summary>
        public string OriginalOrganization
        {
            get { return GetProperty(OriginalOrganizationProperty); }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Organization must be present and at most 3 characters long; a value such as "ABCD"
        /// breaks the MaxLength rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(OrganizationProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(OrganizationProperty, 3));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Used by DataPortal.CreateChild in New.
        /// </summary>
        private TaskTemplateOrganization()
        {
        }

        /// <summary>
        /// Builds an object from an existing row. MarkOld marks it as not new, so a later save
        /// updates or deletes the row instead of inserting it.
        /// </summary>
        internal TaskTemplateOrganization(NullableDataReader dr)
        {
            Fetch(dr);
            MarkAsChild();
            MarkOld();
        }

        #endregion

        #region Equals

        /// <summary>
        /// Joins the template ID and organization with a colon; for example, 12 and "ABC" give
        /// "12:ABC".
        /// </summary>
        protected override object GetIdValue()
        {
            return $"{ReadProperty(TaskTemplateIDProperty)}:{ReadProperty(OrganizationProperty)}";
        }

        #endregion

        #region AuthorizationRules

        /// <summary>
        /// Each of the four checks returns true, so every operation is allowed.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        #endregion

        #region Factory Methodc

        /// <summary>
        /// Throws SecurityException with a formatted message if adding is refused; otherwise it
        /// creates a new child through the data portal.
        /// </summary>
        internal static TaskTemplateOrganization New()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, nameof(TaskTemplateOrganization)));
            }
            return DataPortal.CreateChild<TaskTemplateOrganization>();
        }

        /// <summary>
        /// Checks the delete, add and edit permissions in turn, then hands off to the CSLA base
        /// Save.
        /// </summary>
        public TaskTemplateOrganization Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, nameof(TaskTemplateOrganization)));
            }
            if (!IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, nameof(TaskTemplateOrganization)));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, nameof(TaskTemplateOrganization)));
            }
            return base.Save();
        }

        #endregion

        #region DataAccess

        #region Fetch

        /// <summary>
        /// Copies the row's key into both the current and the Original properties, so a freshly
        /// loaded object reports no key change.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TaskTemplateIDProperty, dr.GetInt32("TaskTemplateID"));
            LoadProperty(OriginalTaskTemplateIDProperty, ReadProperty(TaskTemplateIDProperty));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty(OriginalOrganizationProperty, ReadProperty(OrganizationProperty));
        }

        #endregion

        #region Insert

        /// <summary>
        /// The parent's ID is loaded before anything else, so both the duplicate check and the
        /// insert use the parent's current ID rather than any value set earlier on this object.
        /// </summary>
        private void Child_Insert(TaskTemplate parent)
        {
            LoadProperty(TaskTemplateIDProperty, parent.TaskTemplateID);

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws if the pair already exists, before the insert runs.
                CheckInsert(ReadProperty(TaskTemplateIDProperty), ReadProperty(OrganizationProperty));

                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateOrganizationInsert"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_TaskTemplateID", ReadProperty(TaskTemplateIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));

                    // Function.CheckRowsAffected validates the affected-row count with the insert
                    // error message; only after that do the Original values take the new key.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TaskTemplateOrganizationNew, this);
                    LoadProperty(OriginalTaskTemplateIDProperty, ReadProperty(TaskTemplateIDProperty));
                    LoadProperty(OriginalOrganizationProperty, ReadProperty(OrganizationProperty));

                    return;
                }
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Same order as Child_Insert, but CheckUpdate skips the duplicate lookup when the pair
        /// equals the Original values.
        /// </summary>
        private void Child_Update(TaskTemplate parent)
        {
            LoadProperty(TaskTemplateIDProperty, parent.TaskTemplateID);

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckUpdate(ReadProperty(TaskTemplateIDProperty), ReadProperty(OrganizationProperty));

                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateOrganizationUpdate"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_TaskTemplateID", ReadProperty(TaskTemplateIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
                    
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TaskTemplateOrganizationUpdate, this);
                    // Resetting the Original values means the next update skips the duplicate
                    // check unless the key changes again.
                    LoadProperty(OriginalTaskTemplateIDProperty, ReadProperty(TaskTemplateIDProperty));
                    LoadProperty(OriginalOrganizationProperty, ReadProperty(OrganizationProperty));

                    return;
                }
            }
        }

        #endregion

        #region Self Delete

        /// <summary>
        /// When a single deleted child is saved, it reuses the same delete procedure.
        /// </summary>
        private void Child_DeleteSelf()
        {
            Child_Delete();
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes the row that matches the current TaskTemplateID and Organization.
        /// </summary>
        private void Child_Delete()
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateOrganizationDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_TaskTemplateID", ReadProperty(TaskTemplateIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TaskTemplateOrganizationDelete, this);
                    
                    return;
                }
            }
        }

        #endregion

        #region RuleChecking

        /// <summary>
        /// Any non-null scalar from the lookup counts as an existing row and raises
        /// DataPortalException with the entity-exists message; a null result means the pair is
        /// free.
        /// </summary>
        private void CheckInsert(int taskTemplateID, string organization)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.TaskTemplateOrganizationGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_TaskTemplateID", taskTemplateID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Organization", organization));

                    if (!object.Equals(cmd.ExecuteScalar(), null))
                    {
                        throw new DataPortalException(StringResources.EntityExist, this);
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// When GetChangeState reports NotChanged between the original and the new pair, no lookup
        /// is made, since the row being updated would otherwise match itself.
        /// </summary>
        private void CheckUpdate(int taskTemplateID, string organization)
        {
            if (Function.GetChangeState(ReadProperty(OriginalTaskTemplateIDProperty), taskTemplateID, ReadProperty(OriginalOrganizationProperty), organization) == ChangeState.NotChanged)
            {
                return;
            }

            CheckInsert(taskTemplateID, organization);
        }

        #endregion

        #endregion
    }
}
