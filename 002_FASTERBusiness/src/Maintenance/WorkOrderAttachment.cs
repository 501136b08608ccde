/*
 * Loads, saves and deletes a single work order attachment, stored as a DocumentAttachment row,
 * under maintenance permissions. Factory methods check permission and then go through the data
 * portal. Save checks delete, add and edit rights before calling the base save. Update and delete
 * both begin with CheckConcurrency, which re-reads the row and compares checksums. Delete also
 * refuses while foreign keys still point at the attachment, and afterwards clears the
 * DocumentAttachmentInfo cache for its document.
 */
using System;
using System.Data;
using System.Security;
using System.Runtime.Serialization;
using Csla;
using FASTER.BusinessInfo.Maintenance;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Maintenance
{
    [Serializable()]
    public class WorkOrderAttachment : DocumentAttachment<WorkOrderAttachment>
    {
        /// <summary>
        /// Writing this static field from the constructor and after deserialization makes the
        /// runtime run the class's static initializers before the instance is used.
        /// </summary>
        private static int _forceInit;

        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #region Initialization
        protected WorkOrderAttachment()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Builds an object for an existing row: MarkOld flags it as not new, so a later save goes
        /// to update rather than insert.
        /// </summary>
        protected WorkOrderAttachment(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Permissions
        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.WorkOrderAttachment);
        }

        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.WorkOrderAttachmentView);
        }

        /// <summary>
        /// Deleting needs the WorkOrderAttachmentViewEdit permission, while adding and editing
        /// share WorkOrderAttachment.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.WorkOrderAttachmentViewEdit);
        }

        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.WorkOrderAttachment);
        }
        #endregion

        #region Factory Methods
        public static WorkOrderAttachment NewWorkOrderAttachment()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Work Order Attachment"));

            return DataPortal.Create<WorkOrderAttachment>();
        }

        public static WorkOrderAttachment GetWorkOrderAttachment(int attachmentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Work Order Attachment"));

            return DataPortal.Fetch<WorkOrderAttachment>(attachmentID);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile. Deletion
        /// instead goes through marking the object deleted and saving it.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteWorkOrderAttachment(int attachmentID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Work Order Attachment"));

            DataPortal.Delete<WorkOrderAttachment>(new SingleCriteria<WorkOrderAttachment, int>(attachmentID));
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Every save, including an add or a delete, also needs edit rights. For example, a new
        /// attachment passes WorkOrderAttachment for both the add check and the edit check.
        /// </summary>
        public WorkOrderAttachment Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Work Order Attachment"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Work Order Attachment"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Work Order Attachment"));

            return base.Save();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("WorkOrderAttachment DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the update, so a row that was deleted or
                // changed since loading stops the save with a DataPortalException.
                CheckConcurrency(ReadProperty(AttachmentIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", ReadProperty(AttachmentIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WorkOrderAttachmentUpdate, this);
                    // The stored procedure returns the new modified date through the
                    // @p_ModifiedDate parameter. The checksum is then recomputed from the saved
                    // field values, so the next CheckConcurrency compares against what is now in
                    // the database.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("WorkOrderAttachment DataPortal_DeleteSelf");
            DataPortal_Delete(GetProperty(AttachmentIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                // Any referencing foreign key row blocks the delete, after the concurrency check
                // has already confirmed the row exists and is unchanged.
                if (ForeignKeyInfoList.GetForeignKeyCount("DocumentAttachment", ReadProperty(AttachmentIDProperty)) > 0)
                    throw new DataPortalException(
                        ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WorkOrderAttachmentDelete, this);
                }
            }

            InvalidateCache();
        }

        /// <summary>
        /// Invalidates the <see cref="DocumentAttachmentInfo"/> cache that were
        /// fetched with the deleted <see cref="WorkOrderAttachment"/>'s <see name="DocumentID"/>.
        /// </summary>
        private void InvalidateCache()
        {
            // Property checks are bypassed so that reading DocumentID is not stopped by
            // authorization rules during the delete.
            using (this.BypassPropertyChecks)
            {
                DocumentAttachmentInfo.InvalidateCache(DocumentID);
            }
        }

        protected void CheckConcurrency(int attachmentID)
        {
            WorkOrderAttachment tmp = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", attachmentID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            tmp = new WorkOrderAttachment(rdr);
                    }
                }
            }

            // No row for the ID means the attachment no longer exists. A row whose checksum
            // differs from the one held here means it was changed since this object was loaded or
            // last saved.
            if (tmp == null)
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Work Order Attachment"), this);

            if (ReadProperty(Crc32Property).Equals(tmp.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Work Order Attachment"), this);
        }
        #endregion
    }
}
