/*
 * Holds the organization children of one repair relation. It loads them from the get procedure by
 * relation ID and saves additions and removals as child updates inside one transaction. Add and
 * Remove work by organization code, so callers never handle the child objects directly.
 */
using FASTER.Application.Common;
using Csla;
using System;
using System.Data;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class RepairRelationOrganizationList : BusinessListBase<RepairRelationOrganizationList, RepairRelationOrganization>
    {
        #region Data  Access

        /// <summary>
        /// The list is marked as a child in every construction path, fetch included.
        /// </summary>
        private RepairRelationOrganizationList() { MarkAsChild(); }

        internal static RepairRelationOrganizationList NewRepairRelationOrganizationList()
        {
            return DataPortal.CreateChild<RepairRelationOrganizationList>();
        }

        internal static RepairRelationOrganizationList Get(int repairRelationID)
        {
            return DataPortal.Fetch<RepairRelationOrganizationList>(repairRelationID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are switched off while rows are added, so no event fires for
            // each loaded row.
            RaiseListChangedEvents = false;

            using (var context = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = context.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationOrganizationGet"))
                {
                    cmd.Parameters.Add(context.CreateParameter("@p_RepairRelationID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes a child through the reader overload, which marks it
                            // old so that saving does not insert it again.
                            Add(RepairRelationOrganization.NewRepairRelationOrganization(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Child_Update saves each child in turn inside the transaction scope, so an exception
            // from one child, such as a failed duplicate check, rolls back the rows written before
            // it.
            Child_Update();
        }
        #endregion

        #region Add/Remove

        internal void Add(string organization)
        {
            var repairRelationOrganization = RepairRelationOrganization.NewRepairRelationOrganization();
            // Only the organization is set here; the relation ID is taken from the parent when the
            // child is inserted.
            repairRelationOrganization.Organization = organization;
            Add(repairRelationOrganization);
        }

        #endregion

        internal void Remove(string organization)
        {
            foreach (var repairRelationOrganization in this)
            {
                // The two-argument string.Equals is ordinal and case-sensitive, and only the first
                // match is removed; the break also stops the foreach from resuming over a list
                // that has just changed.
                if (string.Equals(repairRelationOrganization.Organization, organization))
                {
                    // Removing marks the item deleted; the database row goes only when the list is saved.
                    base.Remove(repairRelationOrganization);
                    break;
                }
            }
        }
    }
}
