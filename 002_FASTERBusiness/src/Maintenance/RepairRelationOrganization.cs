/*
 * Models one organization code attached to a repair relation as a CSLA child object, identified by
 * the pair of relation ID and organization. Objects come from CreateChild, either blank or filled
 * from a data reader row, and are saved through their parent. Child_Insert takes the relation ID
 * from the parent RepairRelation, checks whether the pair already exists, then runs the insert
 * procedure. Child deletes pass the same pair, while the static delete command passes the relation
 * ID alone.
 */
using FASTER.Application.Common;
using Csla;
using Csla.Rules.CommonRules;
using System;
using System.Linq.Expressions;
using System.Data;
using System.Security;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class RepairRelationOrganization : BusinessBase<RepairRelationOrganization>
    {
        #region Business Methods

        /// <summary>
        /// Set to 0 on creation and replaced by the parent's ID at insert; the MinValue rule below
        /// treats anything under 1 as invalid.
        /// </summary>
        private static readonly PropertyInfo<int> RepairRelationIDProperty = RegisterProperty<int>(c => c.RepairRelationID);
        public int RepairRelationID
        {
            get { return GetProperty(RepairRelationIDProperty); }
            set { SetProperty(RepairRelationIDProperty, value); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        #endregion

        #region Validation Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new MinValue<int>(RepairRelationIDProperty, 1));
            BusinessRules.AddRule(new Required(OrganizationProperty));
            // Organization must be present and at most three characters, so "ABC" passes and
            // "ABCD" fails.
            BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3));
        }

        #endregion

        #region Data Access Portal

        private RepairRelationOrganization() { }
        /// <summary>
        /// The identity is the relation ID and the organization joined by a colon, so relation 5
        /// with "ABC" gives "5:ABC".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(RepairRelationIDProperty), ReadProperty(OrganizationProperty));
        }

        /// <summary>
        /// Returns true unconditionally, so the add checks in NewRepairRelationOrganization and
        /// Save pass for every caller.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        internal static RepairRelationOrganization NewRepairRelationOrganization()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairRelationOrganization"));

            return DataPortal.CreateChild<RepairRelationOrganization>();
        }

        /// <summary>
        /// Builds a child from the reader's current row through the reader overload of
        /// Child_Create.
        /// </summary>
        internal static RepairRelationOrganization NewRepairRelationOrganization(NullableDataReader dr)
        {
            return DataPortal.CreateChild<RepairRelationOrganization>(dr);
        }

        /// <summary>
        /// Hides the base Save so the add check can run first, but only for new objects; existing
        /// or deleted ones go straight to base.Save.
        /// </summary>
        public new RepairRelationOrganization Save()
        {
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairRelationOrganization"));

            return base.Save();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            // Only the ID is loaded here; Organization keeps its default until the caller sets it
            // or a fetch fills it.
            LoadProperty(RepairRelationIDProperty, 0);
        }

        private void Child_Create(NullableDataReader dr)
        {
            // The blank setup runs first, then Fetch overwrites the ID with the row's value.
            Child_Create();
            Fetch(dr);
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));

            // Marks the object as existing, so a later save does not insert it again.
            MarkOld();
        }

        private void Child_Insert(RepairRelation parent)
        {
            // The relation ID comes from the parent at insert time, so a new child gets a real ID
            // only once its parent has one.
            LoadProperty(RepairRelationIDProperty, parent.RepairRelationID);
            // The duplicate check runs before the insert command is opened, so an existing pair
            // stops the save with a DataPortalException.
            CheckInsert(ReadProperty(RepairRelationIDProperty), ReadProperty(OrganizationProperty));
            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationOrganizationInsert"))
                {
                    SetParameters(context, cmd);

                    // The affected row count goes to Function.CheckRowsAffected along with the
                    // resource text for a failed insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairRelationOrganizationNew, this);
                }
            }
            // Without this the object would stay new and be inserted again on the next save.
            MarkOld();
        }

        private void Child_DeleteSelf()
        {
            // Self-deletion and parent-driven deletion share one path.
            Child_Delete();
        }

        private void Child_Delete()
        {
            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationOrganizationDelete"))
                {
                    SetParameters(context, cmd);

                    // Here the row count is checked against 1, with both key values sent through
                    // SetParameters.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), 1, ExceptionResources.RepairRelationOrganizationDelete, this);
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Both values are read with ReadProperty, so no authorization or rule checks run while
            // the parameters are built.
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRelationID", ReadProperty(RepairRelationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
        }

        private void CheckInsert(int repairRelationID, string organization)
        {
            var isExisted = false;

            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationOrganizationGet"))
                {
                    cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationID", repairRelationID));
                    cmd.Parameters.Add(context.CreateParameter("@p_Organization", organization));
                    // Any non-null scalar from the get procedure counts as an existing row; a null
                    // result lets the insert go on.
                    isExisted = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (isExisted)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        public static void DeleteRepairRelationOrganization(int repairRelationID)
        {
            // Runs the delete as a command through the data portal, so no object has to be loaded
            // first.
            DataPortal.Execute(new DeleteRepairRelationOrganizationCommand(repairRelationID));
        }

        #region Commands

        [Serializable]
        private class DeleteRepairRelationOrganizationCommand : CommandBase<DeleteRepairRelationOrganizationCommand>
        {
            private readonly int _repairRelationID;
            public DeleteRepairRelationOrganizationCommand(int repairRelationID)
            {
                _repairRelationID = repairRelationID;
            }

            protected override void DataPortal_Execute()
            {
                using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationOrganizationDelete"))
                    {
                        // Only the relation ID is sent, and the affected row count is not checked,
                        // so a result of zero rows raises no error here.
                        cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationID", _repairRelationID));

                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
