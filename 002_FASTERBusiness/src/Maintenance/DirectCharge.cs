/*
 * Manages a direct-charge maintenance document through the CSLA data portal. Static factory
 * methods check permissions and call DataPortal, which routes to the DataPortal_* methods that run
 * the Maint.DirectCharge* stored procedures. Fetch loads the shared document fields plus the asset
 * and status columns, then stores a checksum of every field. Update and delete first re-read the
 * row and compare checksums, so a change saved elsewhere since the load raises a concurrency
 * error. Static helpers compare a document's recorded costs with its shop's approval threshold,
 * and a nested command reports whether labor, parts issue or other-cost rows point at the
 * document.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

using Csla;
using Csla.Data;

using FASTER.BusinessInfo.Maintenance;

using FASTER.Business.Helper;

using FASTER.Application.Common;

using FASTER.Application.Security;

using FASTER.Application.TableLookup;

using Logger = FASTER.Application.Common.Logger;

namespace FASTER.Business.Maintenance
{
    [Serializable()]
    public class DirectCharge : Document<DirectCharge>
    {
        /// <summary>
        /// Static counter set to zero by both constructors and after deserialization; no other code
        /// here reads it.
        /// </summary>
        private static int _forceInit = 0;

        /// <summary>
        /// Nullable because Fetch reads the AssetID column with GetNullableInt32, so null means no
        /// asset is linked.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
        /// <summary>
        /// Gets and sets the AssetID property.
        /// </summary>
        public int? AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        /// <summary>
        /// Gets and sets the Status property.
        /// </summary>
        public string Status
        {
            get
            {
                return GetProperty(StatusProperty);
            }
            set
            {
                SetProperty(StatusProperty, value);
            }
        }

        /// <summary>
        /// Read-only: only Fetch loads it from the reader, and neither insert nor update sends it
        /// back to the database.
        /// </summary>
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// Gets AssetNumber property from sec.AssetOrganization table.
        /// </summary>
        public string AssetNumber
        {
            get
            {
                return GetProperty(AssetNumberProperty);
            }
        }

        /// <summary>
        /// Read-only like AssetNumber, filled only from the nullable AssetOrganization column
        /// during Fetch.
        /// </summary>
        public static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        /// <summary>
        /// Gets AssetOrganization property from sec.AssetOrganization table.
        /// </summary>
        public string AssetOrganization
        {
            get
            {
                return GetProperty(AssetOrganizationProperty);
            }
        }

        /// <summary>
        /// Not loaded by Fetch, so it starts false; DataPortal_Update passes it to CheckConcurrency
        /// as includeObsoleteDocument, which lets the re-read find a document flagged obsolete.
        /// </summary>
        private static readonly PropertyInfo<bool> ObsoleteDirectChargeUpdateProperty = RegisterProperty<bool>(c => c.ObsoleteDirectChargeUpdate);
        public bool ObsoleteDirectChargeUpdate
        {
            get
            {
                return GetProperty(ObsoleteDirectChargeUpdateProperty);
            }
            set
            {
                SetProperty(ObsoleteDirectChargeUpdateProperty, value);
            }
        }
        #region Serialization handlers

        /// <summary>
        /// Applies the same static reset the constructor does, because a deserialized object does
        /// not run the constructor.
        /// </summary>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion

        #region Constructor

        protected DirectCharge()
        {
            _forceInit = 0;
        }

        //Fetch from a database.
        internal DirectCharge(NullableDataReader rdr)
        {
            // mark the object as old first to
            // avoid marking it as New or Modified
            MarkOld();

            // CheckConcurrency uses this constructor to build a throwaway copy of the stored row,
            // so MarkOld must run before Fetch to keep the copy from counting as new.
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// All four permission checks return true unconditionally, so the factory and Save guards
        /// in this class never throw.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        public static DirectCharge NewDirectCharge()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectAddNotAllowed, "Direct Charge"));

            return DataPortal.Create<DirectCharge>();
        }

        public static DirectCharge GetDirectCharge(int documentID, bool includeObsoleteDocument = false)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectViewNotAllowed, "Direct Charge"));

            if (includeObsoleteDocument)
                return DataPortal.Fetch<DirectCharge>(new DoubleCriteria<int, bool>(documentID, includeObsoleteDocument));

            return DataPortal.Fetch<DirectCharge>(documentID);
        }

        public static void DeleteDirectCharge(int documentID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Direct Charge"));

            DataPortal.Delete<DirectCharge>(documentID);
        }

        /// <summary>
        /// Checks run in a fixed order: a deleted object is tested for delete rights, a new one for
        /// add rights, and anything else for edit rights before base.Save hands off to the data
        /// portal.
        /// </summary>
        public DirectCharge Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Direct Charge"));

            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectAddNotAllowed, "Direct Charge"));

            else if (!CanEditObject())
                throw new System.Security.SecurityException
                    (string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Direct Charge"));

            return base.Save();
        }

        #endregion

        #region Data Access - Create

        /// <summary>
        /// RunLocal keeps creation on the calling side, so no server round trip is needed to start
        /// a blank document.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Records the current user as creator; the cast raises InvalidCastException if the
            // identity is not a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Runs the object's business rules immediately so a fresh document already carries its
            // broken-rule state.
            CheckObjectRules();
        }

        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// Only the first row returned is used; an empty result raises DataPortalException with the
        /// DirectChargeGet message instead of leaving a blank object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper select = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DirectChargeGet"))
                {
                    select.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(select.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.DirectChargeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Same as the int overload, but also passes the include-obsolete flag so obsolete
        /// documents can be returned.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper select = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DirectChargeGet"))
                {
                    select.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.Value1));
                    select.Parameters.Add(ctx.CreateParameter("@p_IncludeObsoleteDocument", criteria.Value2));

                    using (NullableDataReader rdr = new NullableDataReader(select.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.DirectChargeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// FetchDocument loads the base document columns first; the checksum is computed last so it
        /// covers every loaded field, and CheckConcurrency later compares against this value.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            FetchDocument(rdr);
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetNullableString("AssetOrganization"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion

        #region Data Access - Insert

        /// <summary>
        /// Runs inside a transaction scope, so a failure in any step rolls back the stored
        /// procedure's writes.
        /// </summary>
        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper insert = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DirectChargeInsert"))
                {
                    // The new document ID and creation date are output parameters filled by the
                    // stored procedure.
                    insert.Parameters.Add(ctx.CreateOutParameter("@p_DocumentID", DbType.Int32));
                    insert.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    insert.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    // Adds the shared document parameters and the direct-charge fields before the
                    // command executes.
                    SetParameters(ctx, insert);
                    // The affected-row count is checked against 2 by Function.CheckRowsAffected,
                    // with DirectChargeNew as the error resource.
                    Function.CheckRowsAffected(insert.ExecuteNonQuery(true), 2, ExceptionResources.DirectChargeNew, this);

                    // Copies the server-generated dates and ID back so the object matches the
                    // saved row.
                    LoadProperty(CreatedDateProperty, (DateTime)insert.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)insert.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(DocumentIDProperty, (int)insert.Parameters["@p_DocumentID"].Value);

                    // Recomputed after the generated values are loaded, so the checksum describes
                    // the object as saved.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            SetDocumentParameters(ctx, cmd);

            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservedDocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Status", ReadProperty(StatusProperty)));
        }

        #endregion

        #region Data Access - Update

        /// <summary>
        /// Unlike insert, update lists each parameter explicitly instead of calling SetParameters,
        /// including the threshold-approval fields.
        /// </summary>
        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("DirectCharge DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Re-reads the row before writing; if another save changed it, the checksum
                // differs and the update stops before any write.
                CheckConcurrency(ReadProperty(DocumentIDProperty), ReadProperty(ObsoleteDirectChargeUpdateProperty));

                using (CommandWrapper update = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DirectChargeUpdate"))
                {
                    update.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    update.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

                    update.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_Description", ReadProperty(DescriptionProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_BillCode", ReadProperty(BillCodeProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_InDate", ReadProperty(InDateProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_Status", ReadProperty(StatusProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));

                    update.Parameters.Add(ctx.CreateParameter("@p_IsApprovedAboveThreshold", ReadProperty(IsApprovedAboveThresholdProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_ApprovedAboveThresholdUserID", ReadProperty(ApprovedAboveThresholdUserIDProperty)));
                    update.Parameters.Add(ctx.CreateParameter("@p_ApprovedAboveThresholdDate", ReadProperty(ApprovedAboveThresholdDateProperty)));

                    // Sends the signed-in user's name as @p_ContextInfo alongside the update.
                    update.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    // The affected-row count is checked against 2, with DirectChargeUpdate as the
                    // error resource.
                    Function.CheckRowsAffected(update.ExecuteNonQuery(true), 2, ExceptionResources.DirectChargeUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)update.Parameters["@p_ModifiedDate"].Value);

                    // Refreshed after ModifiedDate changes so the next concurrency check compares
                    // against the updated state.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        #endregion

        #region Data Access - Delete

        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("DirectCharge DataPortal_DeleteSelf");

            // Deleting a loaded object reuses the criteria-based delete with its own DocumentID.
            DataPortal_Delete(ReadProperty(DocumentIDProperty));
        }

        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A delete started from DeleteDirectCharge runs on a new, empty instance; fetching
                // first loads the checksum the concurrency check needs.
                if (IsNew)
                    DataPortal_Fetch(criteria);
                // Called without the obsolete flag, so the re-read uses the default lookup.
                CheckConcurrency(criteria);

                // Notes and attachments are removed before the document row itself, all inside the
                // same transaction scope.
                MaintNote.DeleteDocumentNote(criteria);
                DocumentAttachment<DirectChargeAttachment>.DeleteDocumentAttachment(criteria, "DirectCharge");

                using (CommandWrapper delete = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DirectChargeDelete"))
                {
                    delete.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria));
                    delete.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    // The affected-row count is checked against 2, with DirectChargeDelete as the
                    // error resource.
                    Function.CheckRowsAffected(delete.ExecuteNonQuery(true), 2, ExceptionResources.DirectChargeDelete, this);
                }
            }
        }

        #endregion

        #region Other Methods
        /// <summary>
        /// Builds a fresh copy from the database and compares its checksum with this object's; for
        /// example, if another user changed Status after this object was loaded, the checksums
        /// differ and a ConcurrencyException message is raised.
        /// </summary>
        private void CheckConcurrency(int documentID, bool includeObsoleteDocument = false)
        {
            DirectCharge info = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper select = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DirectChargeGet"))
                {
                    select.Parameters.Add(ctx.CreateParameter("@p_DocumentID", documentID));
                    select.Parameters.Add(ctx.CreateParameter("@p_IncludeObsoleteDocument", includeObsoleteDocument));

                    using (NullableDataReader rdr = new NullableDataReader(select.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            info = new DirectCharge(rdr);
                    }
                }
            }

            // No row for the ID raises the EntityNotExist message rather than a concurrency error.
            if (Equals(info, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "DirectCharge"), this);

            if (ReadProperty(Crc32Property).Equals(info.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "DirectCharge"), this);
        }
        #endregion

        #region Transaction Exist
        /// <summary>
        /// Data-portal command that reports whether any labor, parts issue or other-cost record
        /// references a document.
        /// </summary>
        [Serializable()]
        private class TransactionExistCommand : CommandBase<TransactionExistCommand>
        {
            private readonly int _documentID;
            private bool _exist;

            public bool Exist
            {
                get { return _exist; }
            }

            public TransactionExistCommand(int documentID)
            {
                _exist = false;
                _documentID = documentID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    //Labor
                    using (CommandWrapper select = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborIsExists"))
                    {
                        select.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        // Any non-null scalar counts as a hit, and the early return skips the
                        // remaining procedures once one match is found.
                        _exist = !Equals(select.ExecuteScalar(), null);
                        if (_exist)
                            return;
                    }
                    //Parts Issue
                    using (CommandWrapper select = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueIsExists"))
                    {
                        select.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        // Runs only when no labor record was found.
                        _exist = !Equals(select.ExecuteScalar(), null);
                        if (_exist)
                            return;
                    }

                    //Other Cost - Vendor Invoice
                    using (CommandWrapper select = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostIsExists"))
                    {
                        select.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        // Last check; _exist stays false only if all three procedures returned
                        // null.
                        _exist = !Equals(select.ExecuteScalar(), null);
                        if (_exist)
                            return;
                    }

                }
            }
        }
        #endregion

        #region Exist

        public static bool TransactionExist(int documentID)
        {
            // Executes the command through the data portal and returns its Exist flag.
            return DataPortal.Execute<TransactionExistCommand>(new TransactionExistCommand(documentID)).Exist;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get Approval Threshold Amount. This is used when validating business rules at the view page. See validator.js: "totalcost_DirectCharge"
        /// </summary>
        /// <param name="directChargeID"></param>
        /// <returns>Returns Approval Threshold Amount</returns>
        public static decimal GetApprovalThresholdAmount(int directChargeID)
        {
            // Stays 0 when either the document or its maintenance shop cannot be found.
            decimal approvalThresholdAmount = 0;

            DirectChargeInfo i = null;
            i = DirectChargeInfo.GetInfo(directChargeID, false);

            if (i != null)
            {
                TLMaintShopInfo shopInfo = TLMaintShopInfo.GetInfo(i.MaintShopID);

                if (shopInfo != null)
                {
                    approvalThresholdAmount = shopInfo.ApprovalThresholdAmount;
                }
            }

            return approvalThresholdAmount;
        }

        /// <summary>
        /// Updates the currentTotalCost by querying the Labor, Parts Issue, Other Cost, and Tires Used using the WO documentID.
        /// Used by Work Order, PM Schedule Review, and Operator Meter Entry.
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="currentTotalCost"></param>
        /// <returns></returns>
        public static decimal GetDirectChargeCurrentTotalCost(int documentID, decimal currentTotalCost)
        {
            // Returns the input unchanged for IDs of 0 or below or for unknown documents; for
            // example, document 12 with saved costs of 300 and an input of 50 returns 350.
            decimal newCurrentTotalCost = currentTotalCost;

            if (documentID > 0 && DirectChargeInfo.GetInfo(documentID, false) != null)
            {
                newCurrentTotalCost = DirectChargeInfo.GetDirectChargeTotalCostInfo(documentID) + currentTotalCost;
            }

            return newCurrentTotalCost;
        }

        /// <summary>
        /// Check Work Order Document Authorization for Insert for Labor / Parts / OtherCost / Tire Used / Meter Adjustment last operator labor & parts adjustment
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="currentTotalCost"></param>
        /// <param name="otherCostCategory"></param>
        /// <param name="woCurrentTotalCost"></param>
        /// <returns>true - all conditions are passed to allow the insert, false - insert should be lock</returns>
        public static bool CheckDocumentAuthorizationForInsert(int documentID, decimal currentTotalCost, OtherCostCategory? otherCostCategory, ref decimal woCurrentTotalCost)
        {
            // Returns false for an unknown document and leaves woCurrentTotalCost unchanged.
            DirectChargeInfo documentInfo = null;
            documentInfo = DirectChargeInfo.GetInfo(documentID, false);

            if (documentInfo != null)
            {
                // An already-approved document passes at once, without computing or updating
                // woCurrentTotalCost.
                if (documentInfo.IsApprovedAboveThreshold)
                    return true;

                TLMaintShopInfo shopInfo = TLMaintShopInfo.GetInfo(documentInfo.MaintShopID);

                // The second argument is true only for the POS category.
                decimal savedCost = DirectChargeInfo.GetDirectChargeTotalCostInfo(documentID, otherCostCategory == OtherCostCategory.POS);
                decimal recalculatedAmount = 0;

                // For POS lines the recalculated amount is based on the saved total plus the new
                // cost.
                if (otherCostCategory == OtherCostCategory.POS)//recalculated other cost (tax)
                    recalculatedAmount = BusinessHelper.RecalculateOtherCostAmount(documentInfo.DocumentID, OtherCostCategory.POS, null, savedCost + currentTotalCost);

                // Example: saved 800, new 150, no recalculation gives 950, which passes a
                // threshold of 1000; a new cost of 250 gives 1050 and returns false.
                woCurrentTotalCost = currentTotalCost + savedCost + recalculatedAmount;

                if (woCurrentTotalCost > shopInfo.ApprovalThresholdAmount)
                {
                    // Make this operation locked from the UI
                    return false;
                }
                return true;
            }

            return false;
        }

        #endregion
    }

}
