/*
 * Represents one part list as an editable CSLA root object: two required reference IDs, an
 * obsolete flag, a checksum, and a child list of the organizations the part list belongs to.
 * Static factories check PartPermission before creating or fetching through the data portal. Save
 * checks permissions before handing off to CSLA, which calls the insert, update or delete-self
 * handler. Each handler calls one Inventory stored procedure in a transaction scope and pushes the
 * organization list through UpdateChildren; insert and update then recompute Crc32 from the field
 * manager. The organization helpers edit the child list in memory, and those edits are written
 * only when the part list is saved.
 */
using System;
using System.Linq;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartList : BusinessBase<PartList>
    {
        /// <summary>
        /// Read-only to callers; set only by Fetch or from the output parameter of the insert
        /// procedure, so it stays 0 on a new object until the insert completes.
        /// </summary>
        private static readonly PropertyInfo<int> PartListIDProperty = RegisterProperty<int>(c => c.PartListID);
        public int PartListID
        {
            get { return GetProperty(PartListIDProperty); }
        }

        private static readonly PropertyInfo<int> RelationByIDProperty = RegisterProperty<int>(c => c.RelationByID);
        public int RelationByID
        {
            get { return GetProperty(RelationByIDProperty); }
            set { SetProperty(RelationByIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RepairGroupComponentIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentID);
        public int RepairGroupComponentID
        {
            get { return GetProperty(RepairGroupComponentIDProperty); }
            set { SetProperty(RepairGroupComponentIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Read-only checksum of the loaded fields, recomputed through Function.GetChecksum after
        /// each fetch, insert and update.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        private static readonly PropertyInfo<int> OriginalRelationByIDProperty = RegisterProperty<int>(c => c.OriginalRelationByID);
        public int OriginalRelationByID
        {
            get { return GetProperty(OriginalRelationByIDProperty); }
            set { SetProperty(OriginalRelationByIDProperty, value); }
        }

        private static readonly PropertyInfo<int> OriginalRepairGroupComponentIDProperty = RegisterProperty<int>(c => c.OriginalRepairGroupComponentID);
        public int OriginalRepairGroupComponentID
        {
            get { return GetProperty(OriginalRepairGroupComponentIDProperty); }
            set { SetProperty(OriginalRepairGroupComponentIDProperty, value); }
        }

        /// <summary>
        /// Child collection of organizations; it is loaded as a new list in DataPortal_Create and
        /// fetched by part list ID in Fetch.
        /// </summary>
        private static readonly PropertyInfo<PartListOrganizationList> PartListOrganizationListProperty =
            RegisterProperty<PartListOrganizationList>(c => c.PartListOrganizationList);
        public PartListOrganizationList PartListOrganizationList
        {
            get { return GetProperty(PartListOrganizationListProperty); }
            set { SetProperty(PartListOrganizationListProperty, value); }
        }
        #region Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Add common rules.
            BusinessRules.AddRule(new MinValue<int>(RelationByIDProperty, 1));
            // Both IDs must be at least 1, so a new object whose IDs are still the int default 0
            // is invalid, and CSLA refuses to save it until both are set; for example RelationByID
            // 0 breaks the rule and 1 passes.
            BusinessRules.AddRule(new MinValue<int>(RepairGroupComponentIDProperty, 1));
        }

        #endregion

        #region Factory Methods
        private PartList()
        {
        }

        /// <summary>
        /// Marks the object as old (existing, not new), so a later save routes to update rather
        /// than insert.
        /// </summary>
        internal PartList(NullableDataReader rdr)
        {
            MarkOld();
        }

        /// <summary>
        /// Each Can check maps to one PartPerm flag through PartPermission.Check; CanEditObject
        /// uses the add flag.
        /// </summary>
        public static bool CanAddObject()
        {
            return PartPermission.Check(PartPerm.PartListObjectAdd);
        }

        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.PartListObjectView);
        }

        public static bool CanDeleteObject()
        {
            return PartPermission.Check(PartPerm.PartListObjectDelete);
        }

        public static bool CanEditObject()
        {
            return PartPermission.Check(PartPerm.PartListObjectAdd);
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <returns>
        /// 新零件清單
        /// </returns>
        public static PartList NewPartList()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartList"));
            }
            return DataPortal.Create<PartList>();
        }

        /// <summary>
        /// 讀取
        /// </summary>
        /// <param name="partListID">零件清單代碼</param>
        /// <returns>
        /// 零件清單
        /// </returns>
        public static PartList Get(int partListID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartList"));
            }
            return DataPortal.Fetch<PartList>(partListID);
        }

        /// <summary>
        /// 存檔
        /// </summary>
        /// <returns>
        /// 零件清單
        /// </returns>
        public new PartList Save()
        {
            // The checks run in order: delete, then add, then edit. The edit check applies to
            // every save except a delete, so inserting also needs the add permission that
            // CanEditObject checks.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartList"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartList"));
            }

            if (!IsDeleted && !CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartList"));
            }
            // CSLA Save returns the saved object, which can be a different instance, so callers
            // should keep the return value rather than this reference.
            return base.Save();
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to this method fails to compile and
        /// deletion goes through the instance path that reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeletePartList(int partListID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartList"));
            }
            SingleCriteria<PartList, int> singleCriteria = new SingleCriteria<PartList, int>(partListID);
            DataPortal.Delete<PartList>(singleCriteria);
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the calling side, with no database call.
            CheckObjectRules();

            LoadProperty(PartListOrganizationListProperty, PartListOrganizationList.NewPartListOrganizationList());
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ZennotiaConn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ZennotiaConn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListGet"))
                {
                    cmd.Parameters.Add(ZennotiaConn.CreateParameter("@p_PartListID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; when the procedure returns no row, a
                        // DataPortalException is thrown instead of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }

                        throw new DataPortalException(ExceptionResources.PartListGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartListIDProperty, rdr.GetInt32("PartListID"));
            LoadProperty(RelationByIDProperty, rdr.GetInt32("RelationByID"));
            LoadProperty(RepairGroupComponentIDProperty, rdr.GetInt32("RepairGroupComponentID"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The child list is fetched with the ID loaded just above, so PartListID must be
            // loaded first.
            LoadProperty(PartListOrganizationListProperty, PartListOrganizationList.GetPartListOrganizationList(ReadProperty(PartListIDProperty)));
            // The checksum is taken last, after every field including the child list is loaded, so
            // it reflects the state as read.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Used by insert and update, so changes to RelationByID or RepairGroupComponentID after
        /// insert are written.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_RelationByID", ReadProperty(RelationByIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentID", ReadProperty(RepairGroupComponentIDProperty)));
        }

        private void UpdateChildren()
        {
            Logger.Info("PartList UpdateChildren");
            // Passes this part list as the parent, so the organization items are saved within the
            // same data portal call as the parent.
            DataPortal.UpdateChild(ReadProperty(PartListOrganizationListProperty), this);
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            Logger.Info("Part list DataPortal_Insert");
            using (ZennotiaConnectionManager ZennotiaConn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ZennotiaConn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListInsert"))
                {
                    // The insert sends only the two IDs; IsObsolete is not passed here, unlike in
                    // DataPortal_Update.
                    SetParameters(ZennotiaConn, cmd);
                    cmd.Parameters.Add(ZennotiaConn.CreateOutParameter("@p_PartListID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListNew, this);
                    // The new ID is read from the output parameter and loaded before
                    // UpdateChildren, so the children saved next see the generated parent ID.
                    LoadProperty(PartListIDProperty, (int)cmd.Parameters["@p_PartListID"].Value);
                    UpdateChildren();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Part list DataPortal_Update");
            using (ZennotiaConnectionManager ZennotiaConn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ZennotiaConn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListUpdate"))
                {
                    cmd.Parameters.Add(ZennotiaConn.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    cmd.Parameters.Add(ZennotiaConn.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
                    SetParameters(ZennotiaConn, cmd);
                    // The update procedure runs before the children, and the transaction scope
                    // rolls both back if either throws.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListUpdate, this);
                    UpdateChildren();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartList DataPortal_DeleteSelf");
            // Deletes by the object's own ID, reusing the criteria-based delete.
            DataPortal_Delete(ReadProperty(PartListIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Clearing the child list moves its items to CSLA's deleted list, and
                // UpdateChildren then deletes their rows before the part list row itself is
                // deleted.
                ReadProperty(PartListOrganizationListProperty).Clear();
                UpdateChildren();

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListDelete, this);
                }
            }
        }
        #endregion

        #region Organization

        /// <summary>
        /// 新增零件實際歸屬單位
        /// </summary>
        public void AddPartListOrganization(string organization)
        {
            PartListOrganizationList partListOrganizationList = ReadProperty(PartListOrganizationListProperty);
            // An organization already in the list is skipped, matched by ordinal string.Equals, so
            // adding the same name twice leaves one entry; a null matches only an entry whose
            // Organization is null.
            if (!partListOrganizationList.Where(partOrganization => string.Equals(partOrganization.Organization, organization)).Any())
            {
                // Uses the current PartListID, which is 0 on an object not yet inserted.
                partListOrganizationList.Add(ReadProperty(PartListIDProperty), organization);
            }
        }

        /// <summary>
        /// 刪除零件實際歸屬單位
        /// </summary>
        public void RemovePartListOrganization(string organization)
        {
            // Removes only the first entry whose Organization equals the argument; when none
            // matches, the list is unchanged. The removal is written when the part list is next
            // saved.
            PartListOrganization tempPartListOrganization = null;
            foreach (PartListOrganization partOrganization in ReadProperty(PartListOrganizationListProperty))
            {
                if (string.Equals(partOrganization.Organization, organization))
                {
                    tempPartListOrganization = partOrganization;
                    break;
                }
            }

            if (tempPartListOrganization != null)
            {
                ReadProperty(PartListOrganizationListProperty).Remove(tempPartListOrganization);
            }
        }
        #endregion
    }
}
