/*
 * Holds one part request for a repair and saves it through stored procedures, inside a transaction
 * scope for insert, update and delete. Factory methods check the static Can* methods and then call
 * the data portal, which routes to the DataPortal_* or Child_* methods. Insert and update share
 * SetParameters, which may rewrite the status ID and the net issued quantity before sending them.
 * A checksum of all field values is taken after each load and save; before an update or delete,
 * CheckConcurrency re-reads the row and compares that checksum to reject stale edits. A nested
 * rule turns the status text into the status ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Transactions;

using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Parts
{
    /// <summary>
    /// Editable business object for a part requested for a repair.
    /// </summary>
    [Serializable()]
    public class PartRequest : DeadlockRetryBusinessBase<PartRequest>
    {
        #region Business Methods
        #region Properties declarartion
        /// <summary>
        /// Database identity of the row; it is 0 until DataPortal_Insert reads it back from the
        /// output parameter. The private setter uses LoadProperty, so setting it runs no rules.
        /// </summary>
        public static readonly PropertyInfo<Int32> PartRequestIDProperty = RegisterProperty<Int32>(c => c.PartRequestID);
        public Int32 PartRequestID
        {
            get { return GetProperty(PartRequestIDProperty); }
            private set { LoadProperty(PartRequestIDProperty, value); }
        }

        public static readonly PropertyInfo<Int32> RepairIDProperty = RegisterProperty<Int32>(c => c.RepairID);
        public Int32 RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        /// <summary>
        /// Nullable because the row may have no part; GetNullableInt32 in Fetch keeps a null column
        /// as null.
        /// </summary>
        public static readonly PropertyInfo<Int32?> PartIDProperty = RegisterProperty<Int32?>(c => c.PartID);
        public Int32? PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        public static readonly PropertyInfo<Int32> TechnicianIDProperty = RegisterProperty<Int32>(c => c.TechnicianID);
        public Int32 TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        public static readonly PropertyInfo<String> PartDescProperty = RegisterProperty<String>(c => c.PartDesc);
        public String PartDesc
        {
            get { return GetProperty(PartDescProperty); }
            set { SetProperty(PartDescProperty, value); }
        }

        public static readonly PropertyInfo<String> RequestCommentProperty = RegisterProperty<String>(c => c.RequestComment);
        public String RequestComment
        {
            get { return GetProperty(RequestCommentProperty); }
            set { SetProperty(RequestCommentProperty, value); }
        }

        public static readonly PropertyInfo<String> StoreroomProperty = RegisterProperty<String>(c => c.Storeroom);
        public String Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        /// <summary>
        /// Must be at least 0.001 by the rules; SetParameters compares it with IssuedQty to decide
        /// the saved status.
        /// </summary>
        public static readonly PropertyInfo<decimal> RequestedQtyProperty = RegisterProperty<decimal>(c => c.RequestedQty);
        public decimal RequestedQty
        {
            get { return GetProperty(RequestedQtyProperty); }
            set { SetProperty(RequestedQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> IssuedQtyProperty = RegisterProperty<decimal>(c => c.IssuedQty);
        public decimal IssuedQty
        {
            get { return GetProperty(IssuedQtyProperty); }
            set { SetProperty(IssuedQtyProperty, value); }
        }

        /// <summary>
        /// Loaded from the row, but SetParameters overwrites it with IssuedQty minus ReturnedQty
        /// before each save; for example issued 5 and returned 2 gives 3.
        /// </summary>
        public static readonly PropertyInfo<decimal> NetIssuedQtyProperty = RegisterProperty<decimal>(c => c.NetIssuedQty);
        public decimal NetIssuedQty
        {
            get { return GetProperty(NetIssuedQtyProperty); }
            set { SetProperty(NetIssuedQtyProperty, value); }
        }

        /// <summary>
        /// Status text, not read by Fetch and not sent to the database; changing it runs
        /// RequestPartStatusIsExistsRule, which writes the matching ID into RequestPartStatusID.
        /// </summary>
        public static readonly PropertyInfo<String> RequestPartStatusProperty = RegisterProperty<String>(c => c.RequestPartStatus);
        public String RequestPartStatus
        {
            get { return GetProperty(RequestPartStatusProperty); }
            set { SetProperty(RequestPartStatusProperty, value); }
        }

        /// <summary>
        /// The status value actually saved, possibly replaced in SetParameters; the rules require
        /// it to be at least 1.
        /// </summary>
        public static readonly PropertyInfo<Int32> RequestPartStatusIDProperty = RegisterProperty<Int32>(c => c.RequestPartStatusID);
        public Int32 RequestPartStatusID
        {
            get { return GetProperty(RequestPartStatusIDProperty); }
            set { SetProperty(RequestPartStatusIDProperty, value); }
        }


        /// <summary>
        /// Set from the current user by DataPortal_Create or Child_Insert and sent only on insert;
        /// the private setter uses LoadProperty.
        /// </summary>
        public static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(c => c.CreatedUserID);
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(c => c.ModifiedUserID);
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(c => c.CreatedDate);
        public System.DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(c => c.ModifiedDate);
        public System.DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        /// <summary>
        /// Checksum over the field manager's values, taken after Fetch, insert and update;
        /// CheckConcurrency compares it with a checksum of the row as stored now.
        /// </summary>
        [NotUndoable()]
        public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        #region Selection, Cancel and Return

        /// <summary>
        /// The setter uses LoadProperty, so changing the selection runs no rules; the value is
        /// never sent by insert or update.
        /// </summary>
        public static readonly PropertyInfo<bool> IsSelectedProperty = RegisterProperty<bool>(c => c.IsSelected);
        public bool IsSelected
        {
            get { return GetProperty(IsSelectedProperty); }
            set { LoadProperty(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Sent to the database only by DataPortal_Update, together with the other cancel and
        /// return quantities below; insert does not pass them.
        /// </summary>
        public static readonly PropertyInfo<decimal> CancelQtyProperty = RegisterProperty<decimal>(c => c.CancelQty);
        public decimal CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            set { SetProperty(CancelQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> CancelledQtyProperty = RegisterProperty<decimal>(c => c.CancelledQty);
        public decimal CancelledQty
        {
            get { return GetProperty(CancelledQtyProperty); }
            set { SetProperty(CancelledQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> ReturnQtyProperty = RegisterProperty<decimal>(c => c.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> ReturnedQtyProperty = RegisterProperty<decimal>(c => c.ReturnedQty);
        public decimal ReturnedQty
        {
            get { return GetProperty(ReturnedQtyProperty); }
            set { SetProperty(ReturnedQtyProperty, value); }
        }

        /// <summary>
        /// Nullable assignee, loaded with GetNullableInt32 and passed only on update.
        /// </summary>
        public static readonly PropertyInfo<int?> AssigneeIDProperty = RegisterProperty<int?>(c => c.AssigneeID);
        public int? AssigneeID
        {
            get { return GetProperty(AssigneeIDProperty); }
            set { SetProperty(AssigneeIDProperty, value); }
        }

        #endregion Selection, Cancel and Return


        #endregion
        #endregion

        #region Validation Rules
        /// <summary>
        /// Rules run when properties change through SetProperty and when base.DataPortal_Create
        /// runs them; they are skipped while BypassPropertyChecks is active.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            
            //PART REQUEST RULES BEGIN
            
            BusinessRules.AddRule(new MinValue<Int32>(RepairIDProperty, 1));
            // Like RepairID, 0 or a negative value is broken, so an unset technician blocks
            // saving.
            BusinessRules.AddRule(new MinValue<Int32>(TechnicianIDProperty, 1));
            // Storeroom must be present and at most 3 characters; for example "AB" passes and
            // "ABCD" breaks the MaxLength rule.
            BusinessRules.AddRule(new Required(StoreroomProperty));
            BusinessRules.AddRule(new MaxLength(StoreroomProperty, 3));
            // The lower bound comes from a double converted to decimal; a quantity of 0 or less is
            // invalid, 0.001 is the smallest accepted.
            BusinessRules.AddRule(new MinValue<decimal>(RequestedQtyProperty, Convert.ToDecimal(0.001)));
            
            // Requires a positive status ID, so the ID written by the status rule must be a real
            // one.
            BusinessRules.AddRule(new MinValue<Int32>(RequestPartStatusIDProperty, 1));
            // Maps RequestPartStatus text to RequestPartStatusID and flags unknown text.
            BusinessRules.AddRule(new RequestPartStatusIsExistsRule(RequestPartStatusProperty, RequestPartStatusIDProperty));
            

            //PART REQUEST RULES END
                      
           
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Private so objects come only from the factories, the data portal or the reader
        /// constructor.
        /// </summary>
        private PartRequest()
        {
        }

        /// <summary>
        /// Creates an existing Part Request from the current row of the reader.
        /// </summary>
        /// <param name="dr">The NullableDataReader positioned on the row.</param>
        /// <param name="isChild">Whether the object is marked as a child.</param>
        internal PartRequest(NullableDataReader dr, bool isChild = false)
        {
            // Marks the object as existing before loading, so a later Save runs an update, not an
            // insert.
            MarkOld();
            // Fetch also computes Crc32 from the loaded values, which CheckConcurrency relies on.
            Fetch(dr);
            // Only child objects are marked, so they are saved through their parent's Child_*
            // calls instead of a direct Save.
            if (isChild)
                MarkAsChild();
        }

        #endregion

        #region Object Authorization rules
        private static void AddObjectAuthorizationRules()
        {
        }
        /// <summary>
        /// Determines whether the current user can create a new Part Request.
        /// </summary>
        /// <returns>True if the user can create a new Part Request; otherwise, false.</returns>
        public static bool CanAddObject()
        {
            // Returns true for every caller, as do the other three Can* methods, so the checks
            // that use them never throw as written.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested Part Request.
        /// </summary>
        /// <returns>True if the user can get the requested Part Request; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the specified Part Request.
        /// </summary>
        /// <returns>True if the user can delete the specified Part Request; otherwise, false.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit a Part Request.
        /// </summary>
        /// <returns> True if the user can save the Part Request; otherwise false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }
        /// <summary>
        /// Factory method. Creates a new PartRequest.
        /// </summary>
        /// <returns>A reference to the created Part Request.</returns>
        public static PartRequest NewPartRequest()
        {
            // Add permission is checked before any data portal call, so a refused caller gets a
            // SecurityException and no object.
            if (!PartRequest.CanAddObject())
            {
                throw new SecurityException(
                  string.Format(ExceptionResources.ObjectAddNotAllowed, "PartRequest"));
            }

            // Runs DataPortal_Create locally, which sets the creator and runs the rules.
            return DataPortal.Create<PartRequest>();
        }

        /// <summary>
        /// Factory method. Creates a new child PartRequest.
        /// </summary>
        /// <returns>A reference to the created Part Request.</returns>
        public static PartRequest NewChildPartRequest()
        {
            if (!PartRequest.CanAddObject())
            {
                throw new SecurityException(
                  string.Format(ExceptionResources.ObjectAddNotAllowed, "PartRequest"));
            }

            // CreateChild does not call DataPortal_Create, so CreatedUserID stays unset until
            // Child_Insert loads it.
            return DataPortal.CreateChild<PartRequest>();
        }

        /// <summary>
        /// Factory method. Loads a PartRequest object from the database, based on given Part Request ID.
        /// </summary>
        /// <param name="partRequestID">The Part Request ID.</param>
        /// <returns>A reference to the fetched Part Request.</returns>
        public static PartRequest GetPartRequest(Int32 partRequestID)
        {
            if (!PartRequest.CanGetObject())
            {
                throw new SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequest"));
            }

            // Routed to DataPortal_Fetch(Int32), which throws if no row matches the ID.
            return DataPortal.Fetch<PartRequest>(partRequestID);
        }
        /// <summary>
        /// Loads by repair and part instead of by ID; when no row matches, the returned object
        /// keeps its default values and no error is raised.
        /// </summary>
        public static PartRequest GetPartRequest(Int32 repairID, Int32 partID)
        {
            if (!PartRequest.CanGetObject())
            {
                throw new SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequest"));
            }

            // Routed to DataPortal_Fetch(Int32, Int32) by the two integer criteria.
            return DataPortal.Fetch<PartRequest>(repairID, partID);
        }

        /// <summary>
        /// Factory method. Saves a PartRequest object to the database (inserting or updating it as needed).
        /// </summary>
        /// <returns>A reference to the saved Part Request.</returns>
        public new PartRequest Save()
        {
            // Security
            if (IsDeleted && !PartRequest.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartRequest"));
            else if (IsNew && !PartRequest.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartRequest"));
            else if (!PartRequest.CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartRequest"));

            // The checks above run in order: delete permission for deleted objects, add permission
            // for new ones, then edit permission for every object that has not already thrown,
            // including new and deleted ones whose first check passed.
            return base.Save();
        }
        #endregion

        #region Data Access

        /// [RunLocal()] = DataPortal_Create does not create a clone object - should only be used when no database access is necessary.
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // BypassPropertyChecks lets the private setters load values without triggering rules.
            using (this.BypassPropertyChecks)
            {
                // The creator is stamped here for root objects; child objects get it in
                // Child_Insert.
                CreatedUserID = Function.GetCurrentUserID();
                // Zero marks an unsaved request until the insert returns the real ID.
                PartRequestID = 0;   
            }
            // The base call runs the business rules, so a fresh object starts with its broken
            // rules listed.
            base.DataPortal_Create();
        }

        /// <summary>
        /// Inserts a new Part Request object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Connection is opened per call; the Transactional attribute puts the work in a
            // transaction scope.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // SetParameters must be called first: it adds the shared parameters, including the
                // @p_ModifiedDate output that is read back below.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestInsert"))
                {
                    SetParameters(ctx, cmd);
                    using (this.BypassPropertyChecks)
                    {
                        // These parameters are sent only on insert; update identifies the row by
                        // @p_PartRequestID instead.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", this.RepairID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", this.TechnicianID));
                        // An empty comment is sent as null, so an empty string is not stored; null
                        // stays null.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RequestComment", RequestComment == string.Empty ? null : RequestComment));                        
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", this.CreatedUserID));
                        // The database returns the new ID and creation date through these output
                        // parameters.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartRequestID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                        using (this.BypassPropertyChecks)
                        {
                            // Rows affected are checked after the command; deadlock handling
                            // follows EnableDeadlockRetry, which the Child_* overloads may set.
                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.PartRequestNew, this);
                        }
                        // Output values are read only after ExecuteNonQuery has completed, when
                        // the parameters hold the database's values.
                        PartRequestID=(int)cmd.Parameters["@p_PartRequestID"].Value;
                        CreatedDate = (DateTime)cmd.Parameters["@p_CreatedDate"].Value;
                        // This output parameter was added by SetParameters, not in this method.
                        ModifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;
                        // The checksum is taken last, after the new ID and dates are loaded, so it
                        // covers the same values a later re-read of the row returns.
                        Crc32 = Function.GetChecksum(this.FieldManager);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the shared parameter values to the provided command.
        /// </summary>
        /// <param name="ctx">The database context, containing the open database connection.</param>
        /// <param name="cmd">The command containing the SQL statement to prepare.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Shared by insert and update; it also changes ModifiedUserID, RequestPartStatusID and
            // NetIssuedQty on the object, not only the command.
            using (this.BypassPropertyChecks)
            {
                // The modifier is always the current user, overwriting any loaded value.
                ModifiedUserID = Function.GetCurrentUserID();
                // Both quantities are sent before the status comparison below, which depends on
                // them.
                cmd.Parameters.Add(ctx.CreateParameter("@p_IssuedQty", this.IssuedQty));
                cmd.Parameters.Add(ctx.CreateParameter("@p_RequestedQty", this.RequestedQty));
                // A request whose issued quantity equals its requested quantity is sent with
                // status 2, even when the object holds another status, unless the current status
                // is 10. For example, requested 4 and issued 4 with status 1 is saved as 2. The
                // property is set to the same value, so the object and the row agree.
                if (RequestedQty == IssuedQty && RequestPartStatusID != (int)FASTER.Application.Common.RequestPartStatus.ReturnRequested)
                {
                    LoadProperty(RequestPartStatusIDProperty, (int)FASTER.Application.Common.RequestPartStatus.Issued);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestPartStatusID", (int)FASTER.Application.Common.RequestPartStatus.Issued));
                }
                else
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestPartStatusID", this.RequestPartStatusID));
                }
                // The row gives the net issued quantity as issued less returned; it is set the
                // same way, so the checksum taken after the save matches the row.
                LoadProperty(NetIssuedQtyProperty, IssuedQty - ReturnedQty);
                // ModifiedUserID was set at the top of this method.
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", this.ModifiedUserID));
                // Output parameter read back by both DataPortal_Insert and DataPortal_Update.
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                // A null PartID is passed as is; the nullable property keeps it null.
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", this.PartID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", this.Storeroom));
                

            }
        }

        /// <summary>
        /// Updates an existing Part Request objects information within the database if the object has changed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Logs each update before any database work.
            Logger.Info("PartRequest DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (this.BypassPropertyChecks)
                {
                    // Concurrency is checked before the command is built, so a changed or missing
                    // row throws and no update is sent.
                    CheckConcurrency(PartRequestID);
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestUpdate"))
                    {
                        // Adds the shared parameters and may change the status ID and net quantity
                        // on this object first.
                        SetParameters(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", this.PartRequestID));                       
                        // Passes the current user's identity name to the procedure.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                        // Cancel and return quantities are sent only on update; insert leaves them
                        // to the database.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CancelQty", this.CancelQty));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CancelledQty", this.CancelledQty));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnQty", this.ReturnQty));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnedQty", this.ReturnedQty));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssigneeID", this.AssigneeID));

                        using (this.BypassPropertyChecks)
                        {
                            // Rows affected are checked with the update-specific message.
                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.PartRequestUpdate, this);
                        }
                        // Only the modified date comes back from an update; the ID and creation
                        // values stay as loaded.
                        ModifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;
                        // Recomputed after the save so the next CheckConcurrency compares against
                        // the values just written.
                        Crc32 = Function.GetChecksum(this.FieldManager);
                    }
                }
            }
        }


        /// <summary>
        /// Deletes the Part Request information based on given ID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Logs the self-delete before delegating to DataPortal_Delete.
            Logger.Bug("PartRequest DataPortal_DeleteSelf()");
            // Uses the object's own ID, so a deleted object removes its own row.
            DataPortal_Delete(GetProperty(PartRequestIDProperty));
        }

        /// <summary>
        /// Deletes the Part Request information based on given criteria (given id).
        /// </summary>
        /// <param name="criteria">The Part Request Id.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 criteria)
        {
            // Opens a connection for the checks and the delete.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Compares the caller's checksum with the stored row; a missing row throws before
                // the foreign key check.
                CheckConcurrency(criteria);
                // A request still referenced elsewhere by PartRequestID is refused with a foreign
                // key error and nothing is deleted.
                if (ForeignKeyInfoList.GetForeignKeyCount("PartRequestID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                // The delete runs only after both checks pass.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", criteria));
                    using (this.BypassPropertyChecks)
                    {
                        // Rows affected are checked with the delete message.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.PartRequestDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a Part Request object from the database, based on given criteria (given id).
        /// </summary>
        /// <param name="criteria">The Part Request Id.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // Opens a connection for the read.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", criteria));
                    // Exact matching is requested on the ID lookup.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", true));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; an empty result throws instead of returning
                        // an empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.PartRequestGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads an PartRequest object from the database, based on given Repair ID and Part ID.
        /// </summary>
        /// <param name="repairID">The Repair ID.</param>
        /// <param name="partID">The Part ID.</param>
        private void DataPortal_Fetch(Int32 repairID, Int32 partID)
        {
            // Opens a connection for the read.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", repairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", true));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // With no matching row nothing is loaded and no error is raised, so the
                        // caller gets default values with PartRequestID 0.
                        if (dr.Read())
                            Fetch(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a Part Request object from the database row.
        /// </summary>
        /// <param name="dr">The NullableDataReader currently being used.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Values are loaded without rules or authorization checks, so a stored row with values
            // the rules reject still loads.
            using (this.BypassPropertyChecks)
            {
                // The column names must match the result of Maint.PartRequestGet, used for every
                // read.
                PartRequestID = dr.GetInt32("PartRequestID");
                RepairID = dr.GetInt32("RepairID");
                PartID = dr.GetNullableInt32("PartID");
                TechnicianID = dr.GetInt32("TechnicianID");
                PartDesc = dr.GetNullableString("PartDesc");
                RequestComment = dr.GetNullableString("RequestComment");
                // Read as non-nullable; the storeroom rules require it anyway.
                Storeroom = dr.GetString("Storeroom");             
                RequestedQty = dr.GetDecimal("RequestedQty");                              
                IssuedQty = dr.GetDecimal("IssuedQty");
                // Read from the row here, though SetParameters recomputes it on save.
                NetIssuedQty = dr.GetDecimal("NetIssuedQty");     
                // The status text RequestPartStatus is not loaded here, so the status rule does
                // not run on load.
                RequestPartStatusID = dr.GetInt32("RequestPartStatusID");
                CreatedUserID = dr.GetInt32("CreatedUserID");
                ModifiedUserID = dr.GetInt32("ModifiedUserID");
                CreatedDate = dr.GetDateTime("CreatedDate");
                ModifiedDate = dr.GetDateTime("ModifiedDate");
                CancelQty = dr.GetDecimal("CancelQty");
                CancelledQty = dr.GetDecimal("CancelledQty");
                ReturnQty = dr.GetDecimal("ReturnQty");
                ReturnedQty = dr.GetDecimal("ReturnedQty");
                AssigneeID = dr.GetNullableInt32("AssigneeID");
                // Taken after every field is loaded, including the cancel and return values, so it
                // reflects the whole row.
                Crc32 = Function.GetChecksum(this.FieldManager);
            }
        }

        /// <summary>
        /// Called when a parent saves a changed child; it runs the full update, including the
        /// concurrency check.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// Same as the overload above, with deadlock retry set first so ExecuteNonQuery uses it.
        /// </summary>
        private void Child_Update(bool enableDeadlockRetry)
        {
            // The flag stays set on the object for later saves.
            this.EnableDeadlockRetry = enableDeadlockRetry;
            DataPortal_Update();
        }

        /// <summary>
        /// CreatedUserID is loaded here because CreateChild skips DataPortal_Create, where root
        /// objects get it.
        /// </summary>
        private void Child_Insert()
        {
            // LoadProperty sets the value without running rules.
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            DataPortal_Insert();
        }

        /// <summary>
        /// Same as Child_Insert, with deadlock retry set before the insert.
        /// </summary>
        private void Child_Insert(bool enableDeadlockRetry)
        {
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            this.EnableDeadlockRetry = enableDeadlockRetry;
            DataPortal_Insert();
        }

        /// <summary>
        /// Sets deadlock retry, then deletes the row.
        /// </summary>
        private void Child_DeleteSelf(bool enableDeadlockRetry)
        {
            this.EnableDeadlockRetry = enableDeadlockRetry;
            Child_Delete();
        }

        /// <summary>
        /// Deletes a child row; unlike DataPortal_Delete, it makes no foreign key check.
        /// </summary>
        private void Child_Delete()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (this.BypassPropertyChecks)
                {
                    // Throws if the row is gone or its checksum differs, before any delete is
                    // sent.
                    CheckConcurrency(PartRequestID);
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", this.PartRequestID));

                        // Rows affected are checked with the delete message.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.PartRequestDelete, this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Optimistic concurrency: re-reads the row by ID, rebuilds a PartRequest from it so Fetch
        /// computes its checksum, then compares with this object's stored Crc32.
        /// </summary>
        private void CheckConcurrency(Int32 partRequestID)
        {
            PartRequest current = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                      "Maint.PartRequestGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", partRequestID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", true));


                    // The reader constructor marks the copy as old and computes Crc32 during
                    // Fetch.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; no row leaves current null.
                        if (dr.Read())
                            current = new PartRequest(dr);
                    }
                }
            }

            // A row deleted since this object was loaded throws the entity-not-exist message.
            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PartRequest"), this);

            // Any field that differs between this object's last load or save and the stored row
            // changes the checksum and throws. ReadProperty reads the field without authorization
            // checks.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PartRequest"), this);
        }

        /// <summary>
        /// Gets the Part Request identifier for a repair.
        /// </summary>
        /// <param name="repairID">RepairID retreived from RepairHeader</param>
        /// <returns>PartRequestID</returns>
        public static int PartRequestIDGet(int repairID)
        {
            // Runs the nested command through the data portal and returns its result.
            var result = DataPortal.Execute(new PartRequestIDGetCommand(repairID));
            // Returns 0 when the repair has no part request row, because the command never set the
            // field.
            return result.PartRequestID;
        }

        /// <summary>
        /// Command object that retrieves the Part Request identifier for a repair.
        /// </summary>
        [Serializable()]

        private class PartRequestIDGetCommand : CommandBase<PartRequestIDGetCommand>
        {
            /// <summary>
            /// Input criteria given to the constructor.
            /// </summary>
            private int _repairID;
            /// <summary>
            /// Result field; it stays 0 if no row is found.
            /// </summary>
            private int _partrequestID;

            public int PartRequestID { get { return _partrequestID; } }

            /// <summary>
            /// Stores the repair ID for DataPortal_Execute.
            /// </summary>
            public PartRequestIDGetCommand(int RepairID)
            {
                _repairID = RepairID;
            }
           

            /// <summary>
            /// Runs the same Maint.PartRequestGet procedure as the fetch methods, passing only the
            /// repair ID.
            /// </summary>
            protected override void DataPortal_Execute()
            {

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                    {
                        // No part ID and no exact-match flag are passed, unlike the fetch by
                        // repair and part.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Only the first row is read; any further rows for the repair are
                            // ignored.
                            if (dr.Read())
                            {
                                {
                                    // Only the ID column is read from the row.
                                    _partrequestID = dr.GetInt32("PartRequestID");

                                }
                            }

                        }
                    }
                }

            }
        }

        #region Part Request Status Rule

        /// <summary>
        /// Rule that looks up the status text with IXLATORequestPartStatusInfo.GetInfo and writes
        /// the found ID into RequestPartStatusID.
        /// </summary>
        [Serializable()]
        public class RequestPartStatusIsExistsRule : BusinessRule
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="FASTER.Business.Parts.PartRequest.RequestPartStatusIsExistsRule"/> class.
            /// </summary>
            /// <param name="RequestPartStatusProperty">RequestPartStatus property.</param>
            /// <param name="RequestPartStatusIDProperty">RequestPartStatusID property.</param>
            public RequestPartStatusIsExistsRule(Csla.Core.IPropertyInfo RequestPartStatusProperty, Csla.Core.IPropertyInfo RequestPartStatusIDProperty)
              : base(RequestPartStatusProperty)
            {

                // Only the status text is an input value to Execute.
                this.InputProperties = new List<Csla.Core.IPropertyInfo> { RequestPartStatusProperty };
                // The base constructor adds the primary property to AffectedProperties first, so
                // the ID property is at index 1, which Execute uses for its output.
                this.AffectedProperties.Add(RequestPartStatusIDProperty);
            }

            /// <summary>
            /// Execute rule to check that a Request Part Status exist.
            /// </summary>
            /// <param name="context">Context of rule.</param>
            protected override void Execute(IRuleContext context)
            {
                // Stays 0 when the text is blank or not found, and 0 is then written out.
                int PartRequestStatusID = 0;

                // A context without input values skips the rule entirely, so no out value is
                // written.
                if (!Object.Equals(context, null) && context.InputPropertyValues.Count > 0)
                {
                    // Reads the status text by the single input property.
                    string RequestPartStatus = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                    // Blank text is not looked up and adds no error, but still writes ID 0 below,
                    // which the MinValue rule on the ID then rejects.
                    if (!String.IsNullOrWhiteSpace(RequestPartStatus))
                    {
                        try
                        {
                            // A lookup that finds no status gives ID 0, handled next.
                            PartRequestStatusID = IXLATORequestPartStatusInfo.GetInfo(RequestPartStatus).RequestPartStatusID;
                            // For example, unknown text yields 0, an error naming the text, and ID
                            // 0 written out.
                            if (PartRequestStatusID == 0)
                            {
                                context.AddErrorResult("Status '" + RequestPartStatus + "' does not exist.");
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                            // The lookup's base exception message is shown, with a " [{0}]"
                            // fragment removed.
                            context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                        }
                    }
                    // Written even when an error was added, so the ID always follows the text,
                    // including 0 for failures.
                    context.AddOutValue(this.AffectedProperties[1], PartRequestStatusID);
                }
            }
        }

        #endregion
        #endregion
    }
}
