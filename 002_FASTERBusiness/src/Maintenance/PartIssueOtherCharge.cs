/*
 * Represents one extra charge line on a parts issue (charge type, unit cost, tax, quantity and
 * core-deposit flag) and persists it through the Maint.PartIssueOtherCharge stored procedures.
 * Objects come from the factories, from the reader constructors used by PartIssueOtherChargeList,
 * or from DataPortal_Fetch. Save, or the parent list's child update, then routes each object to
 * insert, update or delete. Every write sends the shared column set from SetParameters and stamps
 * the current user as modifier. After a root insert, an update or a delete, the parts issue's
 * asset work-order history is written and the parts-issue other cost is recalculated for its
 * document.
 */
using FASTER.Application.Common;
using FASTER.BusinessInfo;
using FASTER.BusinessInfo.Helper;
using FASTER.Business.Helper;
using Csla;
using System;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class PartIssueOtherCharge : BusinessBase<PartIssueOtherCharge>
    {
        #region Business Properties

        /// <summary>
        /// Identity value assigned by the database. It has no public setter and is loaded either
        /// from the fetch row or from the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> PartIssueOtherChargeIDProperty = RegisterProperty<int>(c => c.PartIssueOtherChargeID);
        public int PartIssueOtherChargeID
        {
            get { return GetProperty(PartIssueOtherChargeIDProperty); }
        }

        private static readonly PropertyInfo<int> PartIssueIDProperty = RegisterProperty<int>(c => c.PartIssueID);
        public int PartIssueID
        {
            get { return GetProperty(PartIssueIDProperty); }
            set { SetProperty(PartIssueIDProperty, value); }
        }

        /// <summary>
        /// Nullable, so a charge need not link to a transaction other charge: Fetch reads it with
        /// GetNullableInt32 and SetParameters sends the nullable value as it is.
        /// </summary>
        private static readonly PropertyInfo<int?> TransactionOtherChargeIDProperty = RegisterProperty<int?>(c => c.TransactionOtherChargeID);
        public int? TransactionOtherChargeID
        {
            get { return GetProperty(TransactionOtherChargeIDProperty); }
            set { SetProperty(TransactionOtherChargeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> OtherChargeTypeIDProperty = RegisterProperty<int>(c => c.OtherChargeTypeID);
        public int OtherChargeTypeID
        {
            get { return GetProperty(OtherChargeTypeIDProperty); }
            set { SetProperty(OtherChargeTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsCoreDepositProperty = RegisterProperty<bool>(c => c.IsCoreDeposit);
        public bool IsCoreDeposit
        {
            get { return GetProperty(IsCoreDepositProperty); }
            set { SetProperty(IsCoreDepositProperty, value); }
        }

        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// The backing value stays as loaded from the database or the insert output; the getter
        /// passes it through Function.ToLocalTime on every read.
        /// </summary>
        private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public System.DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Set only when the object is created (from Function.GetCurrentUserID) or fetched, and
        /// sent to the database on insert only.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public System.DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// The private setter is used by SetParameters, which overwrites this value with the
        /// current identity's UserId before each insert or update, so a loaded value is replaced on
        /// save.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { SetProperty(ModifiedUserIDProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Authorization hook for creating and saving new objects. It returns true unconditionally,
        /// so the SecurityException branches in the factories and in Save are not reached as
        /// written.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a root object through DataPortal_Create. Use NewChildPartIssueOtherCharge
        /// instead when the object will live in a PartIssueOtherChargeList; that path runs
        /// Child_Create and yields a child.
        /// </summary>
        public static PartIssueOtherCharge NewPartIssueOtherCharge()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartIssueOtherCharge"));
            return DataPortal.Create<PartIssueOtherCharge>();
        }

        public static PartIssueOtherCharge NewChildPartIssueOtherCharge()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartIssueOtherCharge"));
            return DataPortal.CreateChild<PartIssueOtherCharge>();
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Loads a single charge by its ID through DataPortal_Fetch; a missing row surfaces as a
        /// DataPortalException.
        /// </summary>
        public static PartIssueOtherCharge Get(int partIssueOtherChargeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueOtherCharge"));
            return DataPortal.Fetch<PartIssueOtherCharge>(partIssueOtherChargeID);
        }
            
        /// <summary>
        /// Repeats the add check for new objects only, then lets the CSLA base Save choose
        /// DataPortal_Insert or DataPortal_Update from IsNew. The returned object is the saved
        /// instance, and callers should continue with it.
        /// </summary>
        public PartIssueOtherCharge Save()
        {
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartIssueOtherCharge"));
            return base.Save();
        }

        #endregion

        #region Constructor/Destructor

        private PartIssueOtherCharge()
        { /* require use of factory method */ }

        /// <summary>
        /// Builds an already persisted root object from the current reader row. MarkOld runs first
        /// so the loaded state is not treated as new, and a later Save runs an update.
        /// </summary>
        internal PartIssueOtherCharge(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);           
        } 

        /// <summary>
        /// Works like the single-argument constructor, but when isChild is true the object is
        /// marked as a child, so it is saved through its parent list. PartIssueOtherChargeList
        /// passes true.
        /// </summary>
        internal PartIssueOtherCharge(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            if (isChild.Equals(true))
            {
                MarkAsChild();
            }
            Fetch(rdr);
        } 

        #endregion

        #region Client-side Code

        #region Create

        /// <summary>
        /// RunLocal keeps creation on the client. Only the creator ID is preset; every other value
        /// keeps its type default (for example Qty 0) until the caller sets it, and
        /// CheckObjectRules then runs against that state.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            CheckObjectRules();
        }

        /// <summary>
        /// Child counterpart of DataPortal_Create, invoked through DataPortal.CreateChild; it
        /// presets the same creator ID.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            CheckObjectRules();
        }

        #endregion

        #region Fetch
        /// <summary>
        /// Runs the get procedure with only the charge ID and loads the first row. If no row comes
        /// back, the PartIssueOtherChargeGet message is raised as a DataPortalException.
        /// </summary>
        private void DataPortal_Fetch(int partIssueOtherChargeID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueOtherChargeID", partIssueOtherChargeID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.PartIssueOtherChargeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the fields with LoadProperty, which sets values without
        /// running rules or marking the object changed. The column names must match the get
        /// procedure's result set, and only TransactionOtherChargeID is read as nullable.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartIssueOtherChargeIDProperty, rdr.GetInt32("PartIssueOtherChargeID"));
            LoadProperty(PartIssueIDProperty, rdr.GetInt32("PartIssueID"));
            LoadProperty(TransactionOtherChargeIDProperty, rdr.GetNullableInt32("TransactionOtherChargeID"));
            LoadProperty(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty(IsCoreDepositProperty, rdr.GetBoolean("IsCoreDeposit"));
            LoadProperty(UnitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
        }

        #endregion

        #region Insert
        /// <summary>
        /// Root insert, also reached through Child_Insert(). The duplicate check runs before
        /// anything is written, the new ID and the dates come back in output parameters, and the
        /// history and other-cost update runs last, within the TransactionScope that the attribute
        /// requests.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects a second charge of the same type on the same parts issue before the
                // insert procedure runs.
                CheckInsert(ReadProperty(OtherChargeTypeIDProperty), ReadProperty(PartIssueIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueOtherChargeInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartIssueOtherChargeID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartIssueOtherChargeNew, this);

                    LoadProperty(PartIssueOtherChargeIDProperty, cmd.Parameters["@p_PartIssueOtherChargeID"].Value);
                    LoadProperty(CreatedDateProperty, cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate is an output parameter added by SetParameters, so it can be
                    // read here even though this method never adds it.
                    LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);

                    // EditHistoryTransaction writes the asset history and returns the parts
                    // issue's DocumentID. That ID and the PartsIssue category are what
                    // CalculateAndUpdateOtherCost receives, after the row has been written.
                    BusinessHelper.CalculateAndUpdateOtherCost(EditHistoryTransaction(), (OtherCostCategory)(int)OtherCostCategory.PartsIssue);
                }
            }
        }

        /// <summary>
        /// Adds the parameters shared by insert and update; callers add the charge ID and the
        /// created-date and created-user parameters themselves. BypassPropertyChecks lets the
        /// private ModifiedUserID setter and the property getters run without authorization or rule
        /// checks.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                // The cast requires the current CSLA principal's identity to be a
                // ZENNOTIAIdentity. Any other identity type throws InvalidCastException here,
                // before any parameter is added.
                this.ModifiedUserID = ((FASTER.Application.Security.ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId;
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", PartIssueID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionOtherChargeID", TransactionOtherChargeID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", OtherChargeTypeID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsCoreDeposit", IsCoreDeposit));
                cmd.Parameters.Add(ctx.CreateParameter("@p_UnitCost", UnitCost));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", TaxCost));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", Qty));
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Sends the shared parameters plus the charge ID and reads back only the modified date,
        /// then recalculates the other cost as an insert does. Child_Update delegates here, so list
        /// saves take this path too.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueOtherChargeUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueOtherChargeID", ReadProperty(PartIssueOtherChargeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartIssueOtherChargeUpdate, this);

                    LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);

                    BusinessHelper.CalculateAndUpdateOtherCost(EditHistoryTransaction(), (OtherCostCategory)(int)OtherCostCategory.PartsIssue);
                }
            }
        }
        #endregion

        #region Self Delete

        /// <summary>
        /// Called through the parent list for items removed from it. The delete uses the loaded ID,
        /// and the in-memory PartIssueID is still available to EditHistoryTransaction afterwards.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueOtherChargeDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueOtherChargeID", ReadProperty(PartIssueOtherChargeIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartIssueOtherChargeDelete, this);
                    BusinessHelper.CalculateAndUpdateOtherCost(EditHistoryTransaction(), (OtherCostCategory)(int)OtherCostCategory.PartsIssue);
                }
            }
        }
        
        #endregion

        #region Child Data Access

        /// <summary>
        /// CSLA picks the Child_Insert overload that matches the parent argument passed to the
        /// child update. With no parent argument, the full DataPortal_Insert runs, including
        /// history and recalculation.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// With a PartsIssue or DirectChargePartsIssue parent, only the row is inserted;
        /// EditHistoryTransaction and CalculateAndUpdateOtherCost are not called on this path.
        /// </summary>
        private void Child_Insert(PartsIssue partsIssue)
        {
            InsertPartIssueOtherCharge();
        }

        private void Child_Insert(DirectChargePartsIssue directChargePartsIssue)
        {
            InsertPartIssueOtherCharge();
        }

        /// <summary>
        /// Delegates to DataPortal_Update, so a changed child also writes history and recalculates
        /// the other cost.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        #endregion

        #region Data Access Helper Methods
        /// <summary>
        /// Check if PartIssueOtherCharge Insert exist
        /// </summary>
        /// <param name="otherChargeTypeID"></param>
        /// <param name="partIssueID"></param>
        private void CheckInsert(int otherChargeTypeID, int partIssueID)
        {
            // True when the lookup returns any non-null value, meaning a charge with this type
            // already exists on this parts issue. Only a null scalar (no rows) lets the insert go
            // ahead.
            bool haveChanges = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueOtherChargeGet"))
                {
                    // Uses the same get procedure as the fetch, but filtered by charge type and
                    // parts issue instead of charge ID. ExecuteScalar examines only the first
                    // column of the first row.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", otherChargeTypeID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", partIssueID));
                    haveChanges = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (haveChanges)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Runs the insert steps of DataPortal_Insert without the trailing history and other-cost
        /// update. The duplicate check, the output parameters and the loaded ID and dates are the
        /// same.
        /// </summary>
        private void InsertPartIssueOtherCharge()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(OtherChargeTypeIDProperty), ReadProperty(PartIssueIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueOtherChargeInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartIssueOtherChargeID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartIssueOtherChargeNew, this);

                    LoadProperty(PartIssueOtherChargeIDProperty, cmd.Parameters["@p_PartIssueOtherChargeID"].Value);
                    LoadProperty(CreatedDateProperty, cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }

        /// <summary>
        /// Loads the parts issue for this charge. When that issue's repair has an AssetID above
        /// zero, it adds a work-order history entry with the computed cost, transaction date,
        /// repair reason and markup. Exceptions from the repair lookup or the history write go to
        /// ExceptionHandler and are not rethrown, so the DocumentID is still returned.
        /// GetPartsIssue itself sits outside the try, so its failures propagate. For example, a
        /// repair with AssetID null or 0 writes no history and just returns the DocumentID.
        /// </summary>
        private int EditHistoryTransaction()
        {
            Repair repair = null;
            decimal cost = 0;
            PartsIssue partsIssue = PartsIssue.GetPartsIssue(this.PartIssueID);
            try
            {
                repair = GetRepair(partsIssue.RepairID);
                if (repair.AssetID.HasValue && repair.AssetID > 0)
                {
                    // The cost is derived from PartIssueID alone; this charge's in-memory
                    // UnitCost, TaxCost and Qty are not passed.
                    cost = BussinessInfoHelper.CalculatePartIssueCost(this.PartIssueID);
                    Asset.AssetHistory.CreateWorkOrderHistory(repair.AssetID.Value, 
                        partsIssue.TransactionDate, 
                        repair.RepairReasonID, 
                        cost, 
                        AssetHistoryCostType.PartIssueCost, 
                        partsIssue.PartsIssueID, true, 
                        partsIssue.Markup,
                        true);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                new Application.Common.ExceptionHandler().HandleException(ex);
            }
            catch (Csla.DataPortalException ex)
            {
                new Application.Common.ExceptionHandler().HandleException(ex);
            }
            catch (Exception ex)
            {
                // Passes the RepairGet message and the repair ID along with the exception for
                // context.
                new Application.Common.ExceptionHandler().HandleException(ex, ExceptionResources.RepairGet, partsIssue.RepairID.ToString()); 
            }
            return partsIssue.DocumentID;
        }

        private Repair GetRepair(Int32 repairID)
        {
            return Repair.GetRepair(repairID);
        }
        #endregion

        #endregion
    }
}
