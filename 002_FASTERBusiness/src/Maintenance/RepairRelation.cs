/*
 * A repair relation is an editable root business object. It holds two required IDs, an obsolete
 * flag, four child lists and a checksum. The static factory and Save methods check maintenance
 * permissions before going through the DataPortal. A fetch reads one row by ID and then loads each
 * child list by that ID. An insert writes the row, reads the new ID from an output parameter and
 * then saves the children, so they are stored against the real ID. A delete removes child rows
 * first and then the row. The public Add, Update and Remove helpers only forward to the matching
 * child list.
 */
using System;
using System.Security;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Function = FASTER.Application.Common.Function;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class RepairRelation : BusinessBase<RepairRelation>
    {

        /// <summary>
        /// Read-only to callers: it is set only by Fetch or from the insert's output parameter, so
        /// a newly created object holds 0 until it is first saved.
        /// </summary>
        private static readonly PropertyInfo<int> RepairRelationIDProperty = RegisterProperty<int>(c => c.RepairRelationID);
        public int RepairRelationID
        {
            get { return GetProperty(RepairRelationIDProperty); }
        }

        /// <summary>
        /// Stays 0 on a new object until set; the MinValue rule in AddBusinessRules keeps the
        /// object invalid while it is below 1.
        /// </summary>
        private static readonly PropertyInfo<int> RelationByIDProperty = RegisterProperty<int>(c => c.RelationByID);
        public int RelationByID
        {
            get { return GetProperty(RelationByIDProperty); }
            set { SetProperty(RelationByIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
            set { SetProperty(RepairGroupComponentActionIDProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// The four child lists are filled with empty lists by DataPortal_Create, loaded by
        /// relation ID in Fetch, and written by UpdateChildren with this object passed as their
        /// parent.
        /// </summary>
        private static readonly PropertyInfo<RepairRelationValueList> RepairRelationValueListProperty = RegisterProperty<RepairRelationValueList>(c => c.RepairRelationValueList);
        public RepairRelationValueList RepairRelationValueList
        {
            get { return GetProperty(RepairRelationValueListProperty); }
            set { SetProperty(RepairRelationValueListProperty, value); }
        }

        private static readonly PropertyInfo<RepairRelationOrganizationList> RepairRelationOrganizationListProperty = RegisterProperty<RepairRelationOrganizationList>(c => c.RepairRelationOrganizationList);
        public RepairRelationOrganizationList RepairRelationOrganizationList
        {
            get { return GetProperty(RepairRelationOrganizationListProperty); }
            set { SetProperty(RepairRelationOrganizationListProperty, value); }
        }

        private static readonly PropertyInfo<RepairRelationTaskList> RepairRelationTaskListProperty = RegisterProperty<RepairRelationTaskList>(c => c.RepairRelationTaskList);
        public RepairRelationTaskList RepairRelationTaskList
        {
            get { return GetProperty(RepairRelationTaskListProperty); }
            set { SetProperty(RepairRelationTaskListProperty, value); }
        }

        private static readonly PropertyInfo<RepairTaskList> RepairTaskListProperty = RegisterProperty<RepairTaskList>(c => c.RepairTaskList);
        public RepairTaskList RepairTaskList
        {
            get { return GetProperty(RepairTaskListProperty); }
            set { SetProperty(RepairTaskListProperty, value); }
        }

        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA's undo snapshots, so CancelEdit does not roll
        /// it back. It is recomputed from the field manager after each fetch, insert and update.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #region Business Rules
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A relation ID of 0 breaks this rule, and so does any negative value; 1 is the
            // smallest accepted.
            BusinessRules.AddRule(new MinValue<int>(RelationByIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(RepairGroupComponentActionIDProperty, 1));
        }
        #endregion

        #region Constructor
        private RepairRelation() { }
        /// <summary>
        /// Builds an object straight from a reader row. MarkOld makes a later save run as an update
        /// rather than an insert.
        /// </summary>
        internal RepairRelation(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }
        #endregion

        #region Core
        /// <summary>
        /// The database ID serves as the object's identity; every new, unsaved instance has 0 here.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(RepairRelationIDProperty);
        }

        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.EditRepairRules);
        }

        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.ViewRepairRules);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Throws a SecurityException when the caller lacks edit permission; otherwise
        /// DataPortal.Create runs DataPortal_Create.
        /// </summary>
        public static RepairRelation NewRepairRelation()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(RepairRelation).Name));
            return DataPortal.Create<RepairRelation>();
        }

        /// <summary>
        /// Requires view permission; DataPortal.Fetch passes the ID to DataPortal_Fetch as its
        /// criteria.
        /// </summary>
        public static RepairRelation Get(int repairRelationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(RepairRelation).Name));
            return DataPortal.Fetch<RepairRelation>(repairRelationID);
        }
        #endregion

        #region Save Override
        /// <summary>
        /// Hides the base Save with new, so the check runs only when the call is made through a
        /// RepairRelation reference. It requires edit permission for every save, whether an insert,
        /// an update or a delete.
        /// </summary>
        public new RepairRelation Save()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(RepairRelation).Name));
            return base.Save();
        }
        #endregion

        #region Data Access - Create
        /// <summary>
        /// RunLocal runs creation on the client without a server call. CheckObjectRules runs the
        /// rules at once, so a new object starts out broken on its two required IDs.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(RepairRelationValueListProperty, RepairRelationValueList.NewRepairRelationValueList());
            LoadProperty(RepairRelationOrganizationListProperty, RepairRelationOrganizationList.NewRepairRelationOrganizationList());
            LoadProperty(RepairRelationTaskListProperty, RepairRelationTaskList.NewRepairRelationTaskList());
            LoadProperty(RepairTaskListProperty, RepairTaskList.NewRepairTaskList());
            CheckObjectRules();
        }
        #endregion

        #region Data Access - Fetch
        /// <summary>
        /// Runs the fetch procedure by ID. If no row comes back, a DataPortalException is thrown
        /// instead of returning an empty object.
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairRelationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRelationID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.RepairRelationGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// The checksum is taken after the four scalar fields load but before any child list is
        /// loaded. Each list is then fetched with its own call keyed by the just-loaded
        /// RepairRelationID.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
            LoadProperty(RelationByIDProperty, dr.GetInt32("RelationByID"));
            LoadProperty(RepairGroupComponentActionIDProperty, dr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            RepairRelationValueList repairRelationValueList = RepairRelationValueList.Get(ReadProperty(RepairRelationIDProperty));
            LoadProperty(RepairRelationValueListProperty, repairRelationValueList);
            RepairRelationOrganizationList repairRelationOrganizationList = RepairRelationOrganizationList.Get(ReadProperty(RepairRelationIDProperty));
            LoadProperty(RepairRelationOrganizationListProperty, repairRelationOrganizationList);
            RepairRelationTaskList repairRelationTaskList = RepairRelationTaskList.Get(ReadProperty(RepairRelationIDProperty));
            LoadProperty(RepairRelationTaskListProperty, repairRelationTaskList);
            RepairTaskList repairTaskList = RepairTaskList.GetRepairRelationTaskList(ReadProperty(RepairRelationIDProperty));
            LoadProperty(RepairTaskListProperty, repairTaskList);
        }
        #endregion

        #region Data Access - Insert/Update/Delete
        /// <summary>
        /// TransactionScope wraps the row insert and every child save, so an exception from any of
        /// them leaves nothing committed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairRelationInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The database returns the new ID through this output parameter, which is read
                    // right after the command runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairRelationID", System.Data.DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.RepairRelationNew, this);
                    // The ID must be loaded before UpdateChildren, because the children receive
                    // this object as their parent and are saved against its ID.
                    LoadProperty(RepairRelationIDProperty, (int)cmd.Parameters["@p_RepairRelationID"].Value);
                    UpdateChildren();

                    // The checksum is recomputed only after the children are saved.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Children are saved both before and after the row update, and the checksum is recomputed
        /// after each pass. The parameters are the ID, IsObsolete and then the two IDs from
        /// SetParameters.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                UpdateChildren();
                LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairRelationUpdate"))
                {
                    // BypassPropertyChecks lets the public getters be read without running
                    // per-property authorization.
                    using (BypassPropertyChecks)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRelationID", RepairRelationID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", IsObsolete));
                    }
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.RepairRelationUpdate, this);
                    UpdateChildren();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// CSLA calls this when an object marked for deletion is saved; it passes its own ID to
        /// DataPortal_Delete.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            using (BypassPropertyChecks)
                DataPortal_Delete(RepairRelationID);
        }

        /// <summary>
        /// The organization, value and task child rows are deleted through static calls keyed by
        /// the relation ID before the parent row is deleted. The final delete is checked against
        /// exactly one affected row.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Delete any children
                RepairRelationOrganization.DeleteRepairRelationOrganization(criteria);
                RepairRelationValue.DeleteRepairRelationValue(criteria);
                RepairRelationTask.DeleteRepairRelationTask(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairRelationDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRelationID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), 1, ExceptionResources.RepairRelationDelete, this);
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; adds the two required foreign-key IDs.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_RelationByID", RelationByID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", RepairGroupComponentActionID));
            }
        }

        /// <summary>
        /// DataPortal.UpdateChild has each list insert, update or delete its items according to
        /// their state, with this object passed as the parent.
        /// </summary>
        private void UpdateChildren()
        {
            using (BypassPropertyChecks)
            {
                DataPortal.UpdateChild(RepairRelationOrganizationList, this);
                DataPortal.UpdateChild(RepairRelationValueList, this);
                DataPortal.UpdateChild(RepairRelationTaskList, this);
                DataPortal.UpdateChild(RepairTaskList, this);
            }
        }
        #endregion

        #region Repair Value Methods
        /// <summary>
        /// Nullable arguments are forwarded as given to the value list, which creates the new value
        /// item.
        /// </summary>
        public void AddRepairRelationValue(int? assetID, string classCode, short? year, int? makeID, int? modelID)
        {
            using (BypassPropertyChecks)
                RepairRelationValueList.Add(assetID, classCode, year, makeID, modelID);
        }
        #endregion

        #region Organization Methods
        public void AddRepairRelationOrganization(string organization)
        {
            using (BypassPropertyChecks)
                RepairRelationOrganizationList.Add(organization);
        }

        /// <summary>
        /// Finds the first organization whose name matches exactly with an ordinal, case-sensitive
        /// comparison. If nothing matches, nothing happens; with duplicates only the first is
        /// removed.
        /// </summary>
        public void RemoveRepairRelationOrganization(string organization)
        {
            RepairRelationOrganization tobeDeletedItem = null;
            using (BypassPropertyChecks)
            {
                // The match is held and removed after the loop, because changing the list inside
                // the foreach would invalidate its enumerator.
                foreach (var repairRelationOrganization in RepairRelationOrganizationList)
                {
                    if (string.Equals(repairRelationOrganization.Organization, organization))
                    {
                        tobeDeletedItem = repairRelationOrganization;
                        break;
                    }
                }
                if (tobeDeletedItem != null)
                    RepairRelationOrganizationList.Remove(tobeDeletedItem);
            }
        }
        #endregion

        #region Task Methods
        public void AddRepairRelationTask(int taskID, int stepNumber, string instruction)
        {
            using (BypassPropertyChecks)
                RepairRelationTaskList.Add(taskID, stepNumber, instruction);
        }

        /// <summary>
        /// Forwards to the relation task list, which applies the new step number and instruction to
        /// the task with this task ID.
        /// </summary>
        public void UpdateRepairRelationTask(int taskID, int stepNumber, string instruction)
        {
            using (BypassPropertyChecks)
                RepairRelationTaskList.Update(taskID, stepNumber, instruction);
        }

        /// <summary>
        /// Adds to the separate RepairTaskList, not the relation task list used by
        /// AddRepairRelationTask.
        /// </summary>
        public void AddRepairTask(int taskID, int stepNumber, string instruction)
        {
            using (BypassPropertyChecks)
                RepairTaskList.Add(taskID, stepNumber, instruction);
        }

        public void UpdateRepairTask(int taskID, int stepNumber, string instruction)
        {
            using (BypassPropertyChecks)
                RepairTaskList.Update(taskID, stepNumber, instruction);
        }

        /// <summary>
        /// Overload that also passes a repair ID through to RepairTaskList.Add.
        /// </summary>
        public void AddRepairTask(int repairID, int taskID, int stepNumber, string instruction)
        {
            using (BypassPropertyChecks)
                RepairTaskList.Add(repairID, taskID, stepNumber, instruction);
        }
        #endregion
    }
}
