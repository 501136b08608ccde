/*
 * Handles direct-charge attachments, with create, get, save and delete guards that check
 * maintenance permissions before calling the CSLA data portal. Update and delete run
 * faster.DocumentAttachment* procedures inside a transaction scope, and each first re-reads the
 * attachment and compares checksums, so changes saved elsewhere since the load raise a concurrency
 * error. A delete is also refused while other rows still reference the attachment, and after it
 * succeeds the cached attachment list for the owning document is cleared.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

using Csla;
using Csla.Data;

using FASTER.Application.Security;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;
namespace FASTER.Business.Maintenance
{
    [Serializable()]
    public class DirectChargeAttachment : DocumentAttachment<DirectChargeAttachment>
    {
        /// <summary>
        /// Static counter set to zero by the constructor and after deserialization; nothing else
        /// here reads it.
        /// </summary>
        private static int _forceInit = 0;

        #region Serialization handlers

        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion

        #region Constructor
        protected DirectChargeAttachment()
        {
            _forceInit = 0;
        }

        //Fetch from a database.
        protected DirectChargeAttachment(NullableDataReader rdr)
        {
            // mark the object as old first to
            // avoid marking it as New or Modified
            MarkOld();

            // CheckConcurrency uses this constructor for its comparison copy, so MarkOld runs
            // first to keep that copy from counting as new.
            Fetch(rdr);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Adding and editing both require the same AttachmentsEdit permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintenanceDirectChargeAttachmentsEdit);
        }

        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintenanceDirectChargeAttachmentsView);
        }

        public static bool CanDeleteObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintenanceDirectChargeAttachmentsDelete);
        }

        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintenanceDirectChargeAttachmentsEdit);
        }

        public static DirectChargeAttachment NewDirectChargeAttachment()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectAddNotAllowed, "Direct Charge Attachment"));

            return DataPortal.Create<DirectChargeAttachment>();
        }

        public static DirectChargeAttachment GetDirectChargeAttachment(int attachmentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectViewNotAllowed, "Direct Charge Attachment"));

            return DataPortal.Fetch<DirectChargeAttachment>(attachmentID);
        }

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile; deletion goes through the
        /// object's own delete path instead.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteDirectChargeAttachment(int attachmentID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Direct Charge Attachment"));

            DataPortal.Delete<DirectChargeAttachment>(new SingleCriteria<DirectChargeAttachment, int>(attachmentID));
        }

        /// <summary>
        /// Delete rights are tested first, then add rights for new objects, then edit rights for
        /// everything else.
        /// </summary>
        public DirectChargeAttachment Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Direct Charge Attachment"));

            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectAddNotAllowed, "Direct Charge Attachment"));

            else if (!CanEditObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Direct Charge Attachment"));

            return base.Save();
        }
        #endregion

        #region Data Access - Update

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("DirectChargeAttachment DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Compares checksums with the stored row before writing; a missing or changed row
                // stops the update.
                CheckConcurrency(ReadProperty(AttachmentIDProperty));

                using (var update = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentUpdate"))
                {
                    SetParameters(ctx, update);

                    // The attachment ID is added after the shared parameters to identify the row
                    // being updated.
                    update.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", ReadProperty(AttachmentIDProperty)));

                    // Function.CheckRowsAffected is called with true and the
                    // DirectChargeAttachmentUpdate error resource.
                    Function.CheckRowsAffected(update.ExecuteNonQuery(true), true, ExceptionResources.DirectChargeAttachmentUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)update.Parameters["@p_ModifiedDate"].Value);
                    // Recomputed after ModifiedDate is loaded so the next concurrency check
                    // compares against the saved state.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                }

            }
        }
        #endregion

        #region Data Access - Delete

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("DirectChargeAttachment DataPortal_DeleteSelf");

            DataPortal_Delete(GetProperty(AttachmentIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                // Any referencing row blocks the delete with DatabaseForeignKeyError; the count
                // uses the object's AttachmentID, which matches criteria when called from
                // DataPortal_DeleteSelf.
                if (ForeignKeyInfoList.GetForeignKeyCount("DocumentAttachment", ReadProperty(AttachmentIDProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var delete = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentDelete"))
                {
                    delete.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", criteria));

                    Function.CheckRowsAffected(delete.ExecuteNonQuery(true), true, ExceptionResources.DirectChargeAttachmentDelete, this);
                }
            }
            // Runs only after the delete succeeds, because any exception above skips this line.
            InvalidateCache();
        }
        #endregion
        private void InvalidateCache()
        {
            // BypassPropertyChecks lets DocumentID be read without property authorization checks.
            using (BypassPropertyChecks)
            {
                DocumentAttachmentInfo.InvalidateCache(DocumentID);
            }
        }
        /// <summary>
        /// Loads a fresh copy by ID; a missing row raises EntityNotExist, and a different checksum
        /// raises the concurrency message.
        /// </summary>
        protected void CheckConcurrency(int attachmentID)
        {
            DirectChargeAttachment info = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var select = ctx.CreateCommand(CommandType.StoredProcedure, "faster.DocumentAttachmentGet"))
                {
                    select.Parameters.Add(ctx.CreateParameter("@p_AttachmentID", attachmentID));

                    using (var rdr = new NullableDataReader(select.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            info = new DirectChargeAttachment(rdr);
                    }
                }
            }

            if (Equals(info, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Direct Charge Attachment"), this);

            if (ReadProperty(Crc32Property).Equals(info.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Direct Charge Attachment"), this);
        }
    }
}
