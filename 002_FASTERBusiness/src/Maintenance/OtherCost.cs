/*
 * Holds one other-cost line of a maintenance document as an editable CSLA business object, moved
 * to and from the database through stored procedures on the data portal. Loading goes through
 * Fetch, which also stores a checksum of the loaded field values. Update and delete first re-read
 * the row in CheckConcurrency and stop when that checksum no longer matches. After each insert,
 * update or delete, the matching history method writes or removes an asset history entry. The
 * asset comes from AssetID, or else from the work order or direct charge that DocumentID points
 * to. Two static helpers total a document's cost with a proposed other-cost amount, for the
 * approval threshold check.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using System.Security;
using System.ServiceModel;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Maintenance;
using Function = FASTER.Application.Common.Function;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;
using WorkOrderInfo = FASTER.BusinessInfo.Maintenance.WorkOrderInfo;
using DirectChargeInfo = FASTER.BusinessInfo.Maintenance.DirectChargeInfo;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;

#endregion

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class OtherCost : DeadlockRetryBusinessBase<OtherCost>
    {
        /// <summary>
        /// Static field assigned in the constructor and after deserialization. Writing to a static
        /// member makes the runtime run the class's static initializers, so every RegisterProperty
        /// call below has completed before an instance is used.
        /// </summary>
        private static int _forceInit;

        #region Business Methods

        #region Properties

        private static readonly PropertyInfo<int> OtherCostIDProperty =
            RegisterProperty(new PropertyInfo<int>("OtherCostID", "Other Cost ID"));

        /// <summary>
        /// Read-only to callers. It is set only by Fetch or by the output parameter of the insert
        /// procedure, so it stays 0 on a new object until it is saved.
        /// </summary>
        public int OtherCostID
        {
            get { return GetProperty(OtherCostIDProperty); }
        }

        private static readonly PropertyInfo<int> DocumentIDProperty =
            RegisterProperty(new PropertyInfo<int>("DocumentID", "Document ID"));

        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        /// <summary>
        /// Fetch does not load this value and SetParameters does not send it. On a fetched object
        /// it stays null unless a caller sets it, and the history methods then find the asset
        /// through DocumentID instead.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty =
            RegisterProperty<int?>(c => c.AssetID);

        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        private static readonly PropertyInfo<int> OtherCostTypeIDProperty =
            RegisterProperty(new PropertyInfo<int>("OtherCostTypeID", "Other Cost Type ID"));

        public int OtherCostTypeID
        {
            get { return GetProperty(OtherCostTypeIDProperty); }
            set { SetProperty(OtherCostTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<string> DescProperty =
            RegisterProperty(new PropertyInfo<string>("Desc", "Description"));

        public string Desc
        {
            get { return GetProperty(DescProperty); }
            set { SetProperty(DescProperty, value); }
        }

        private static readonly PropertyInfo<int> OtherCostCategoryIDProperty =
            RegisterProperty(new PropertyInfo<int>("OtherCostCategoryID", "Other Cost Category ID"));
        
        public int OtherCostCategoryID
        {
            get { return GetProperty(OtherCostCategoryIDProperty); }
            set { SetProperty(OtherCostCategoryIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> CostProperty =
            RegisterProperty(new PropertyInfo<decimal>("Cost", "Cost Amount"));

        public decimal Cost
        {
            get { return GetProperty(CostProperty); }
            set { SetProperty(CostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> MarkupProperty =
            RegisterProperty(new PropertyInfo<decimal>("Markup", "Markup"));

        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty =
            RegisterProperty(new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));

        /// <summary>
        /// The backing field holds UTC. The setter converts the caller's local time to UTC and the
        /// getter converts it back. Fetch and SetParameters bypass this property, so the database
        /// column receives and returns the UTC value unchanged.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty(new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty(new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty(new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty(new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Sent only by DataPortal_Update. The insert procedure is not given this value.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// NotUndoable keeps this field out of CSLA's n-level undo, so CancelEdit cannot roll the
        /// checksum back to an older value. The checksum is recomputed from FieldManager after each
        /// load and save, and CheckConcurrency compares it with a checksum computed from the
        /// database row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty(new PropertyInfo<uint>("Crc32", "Checksum"));

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }


        #endregion

        #region Validation Rules

        /// <summary>
        /// A new object is invalid until DocumentID, OtherCostTypeID and OtherCostCategoryID are
        /// each at least 1 and Desc is non-empty. Desc may be at most 60 characters. Cost must lie
        /// in 0 to 999999999.999 and Markup in 0 to 999.999; for example, a Markup of 1000 breaks
        /// the rule and 999.999 passes.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(OtherCostTypeIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(DocumentIDProperty, 1));
            BusinessRules.AddRule(new Required(DescProperty));
            BusinessRules.AddRule(new MaxLength(DescProperty, 60));
            BusinessRules.AddRule(new MinValue<int>(OtherCostCategoryIDProperty, 1));
            BusinessRules.AddRule(new MinValue<decimal>(CostProperty, 0.0m));
            BusinessRules.AddRule(new MaxValue<decimal>(CostProperty, 999999999.999m));
            BusinessRules.AddRule(new MinValue<decimal>(MarkupProperty, 0.0m));
            BusinessRules.AddRule(new MaxValue<decimal>(MarkupProperty, 999.999m));
        }

        /// <summary>
        /// Run when deserializing this type.
        /// </summary>
        /// <param name="context"></param>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Prevents a default instance of the <see cref="OtherCost"/> class from being created.
        /// </summary>
        private OtherCost()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Used by CheckConcurrency to build a copy from the current database row. MarkOld flags it
        /// as an existing record rather than a new one, and Fetch gives it a checksum computed from
        /// the stored values.
        /// </summary>
        internal OtherCost(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// This check and the three below it return true unconditionally, so the security
        /// exceptions in the factory methods and in Save are never raised as the code stands.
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
            return  true;
        }

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create, which is marked RunLocal, so a new object gets
        /// its creator ID and an initial rule check on the client side.
        /// </summary>
        public static OtherCost NewOtherCost()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "OtherCost"));

            return DataPortal.Create<OtherCost>();
        }

        /// <summary>
        /// Runs DataPortal_Fetch and throws a DataPortalException when no row has this ID. The
        /// history methods also call it to re-read the row that was just saved.
        /// </summary>
        public static OtherCost GetOtherCost(int otherCostID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OtherCost"));

            return DataPortal.Fetch<OtherCost>(otherCostID);
        }

        /// <summary>
        /// DEPRECATED: Please use Delete_Self() instead.
        /// </summary>
        /// <param name="otherCostID"></param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteOtherCost(int otherCostID)
        {
            if (!CanDeleteObject())
                throw new
                    SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "OtherCost"));

            // The Obsolete attribute is set with error true, so any call to this method fails to
            // compile. Deletion goes through marking the object deleted and calling Save, which
            // reaches DataPortal_DeleteSelf.
            DataPortal.Delete<OtherCost>(new SingleCriteria<OtherCost, int>(otherCostID));
        }

        /// <summary>
        /// The checks run in order: delete permission, then add permission, then edit permission.
        /// base.Save then sends the object to DataPortal_Insert, DataPortal_Update or
        /// DataPortal_DeleteSelf according to IsNew and IsDeleted.
        /// </summary>
        public OtherCost Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new
                    SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "OtherCost"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "OtherCost"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "OtherCost"));
            return base.Save();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creator is taken from the current ZENNOTIAIdentity. Any other identity type makes
            // this cast throw.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Runs the object-level business rules right after creation, so the rule state is
            // current before the caller starts editing.
            CheckObjectRules();
        }

        /// <summary>
        /// Reads at most one row. An ID with no row raises DataPortalException with the
        /// OtherCostGet resource text instead of returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new
                                DataPortalException(ExceptionResources.OtherCostGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names here must match the result set of Maint.OtherCostGet. The checksum is
        /// computed last so it covers every value loaded above. A field loaded after this line
        /// would not be in the checksum, and CheckConcurrency would not detect changes to it.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(OtherCostIDProperty, rdr.GetInt32("OtherCostID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(OtherCostTypeIDProperty, rdr.GetInt32("OtherCostTypeID"));
            LoadProperty(DescProperty, rdr.GetString("Desc"));
            LoadProperty(OtherCostCategoryIDProperty, rdr.GetInt32("OtherCostCategoryID"));
            LoadProperty(CostProperty, rdr.GetDecimal("Cost"));
            LoadProperty(MarkupProperty, rdr.GetDecimal("Markup"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The TransactionScope covers the insert and the history write. An exception in
        /// CreateHistoryTransaction therefore rolls back the inserted row as well.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            //
            // Insert the object
            //
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostInsert"))
                {
                    // The procedure returns the new ID and creation date through these output
                    // parameters. The modified-date output parameter is added by SetParameters.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_OtherCostID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // CreatedUserID was loaded in DataPortal_Create from the current user's
                    // identity.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources
                            .OtherCostNew, this);
                    }

                    // The outputs are read only after ExecuteNonQuery has run. The checksum is
                    // then recomputed so that it includes the new ID and dates before any later
                    // update or delete compares against it.
                    LoadProperty(OtherCostIDProperty, (int)cmd.Parameters["@p_OtherCostID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    // This must follow the ID load, because the history entry is keyed by
                    // OtherCostID and the history method re-reads the row by that ID.
                    CreateHistoryTransaction();
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostTypeID", ReadProperty(OtherCostTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Desc", ReadProperty(DescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostCategoryID", ReadProperty(OtherCostCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Cost", ReadProperty(CostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Markup", ReadProperty(MarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// CheckConcurrency runs before the update command is built. If the row is gone or its
        /// checksum differs from this object's, nothing is written and a DataPortalException is
        /// thrown.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("OtherCost DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(OtherCostIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostID", ReadProperty(OtherCostIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));

                    SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.OtherCostUpdate, this);
                    }

                    // After the update, the new modified date is loaded and the checksum is
                    // recomputed, so this object can be saved again without a false concurrency
                    // failure from its own earlier write.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    EditHistoryTransaction();
                }
            }
        }

        /// <summary>
        /// Reached through Save when the object is marked deleted. It reuses the criteria delete
        /// with this object's own ID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("OtherCost DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(OtherCostIDProperty));
        }

        /// <summary>
        /// The order matters: the concurrency check, then the delete procedure, then removal of the
        /// asset history entry. All three run inside one transaction scope, so a failure in any of
        /// them undoes the delete.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.OtherCostDelete,
                            this);
                    }
                    DeleteHistoryTransaction();
                }
            }
        }

        /// <summary>
        /// Builds a fresh copy from the current row through the reader constructor; its Fetch
        /// computes a checksum from the stored values. For example, if another user changes Cost
        /// after this object was loaded, the two checksums differ and a ConcurrencyException
        /// message is raised. A missing row raises EntityNotExist instead.
        /// </summary>
        private void CheckConcurrency(int otherCostID)
        {
            OtherCost workOrder = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostID", otherCostID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            workOrder = new OtherCost(dr);
                    }
                }
            }
            if (Equals(workOrder, null))
                throw new
                    DataPortalException(string.Format(StringResources.EntityNotExist, "OtherCost"), this);
            if (ReadProperty(Crc32Property).Equals(workOrder.Crc32).Equals(false))
                throw new
                    DataPortalException(string.Format(StringResources.ConcurrencyException, "OtherCost"), this);
        }

        #region History

        /// <summary>
        /// The history cost is Cost without markup. Markup is taken from the row re-read with
        /// GetOtherCost and passed separately. If AssetID is null, the document is first treated as
        /// a work order. A DataPortalException whose message contains the WorkOrderGet resource
        /// text makes it fall back to a direct charge, and any other exception propagates. An asset
        /// ID of 0 writes no history.
        /// </summary>
        private void CreateHistoryTransaction()
        {
            decimal historyCost = CalculateCost();
            int assetId = 0;

            OtherCost otherCost = GetOtherCost(OtherCostID);

            if (ReadProperty(AssetIDProperty) != null)
            {
                assetId = ReadProperty(AssetIDProperty).Value;
            }
            else
            {
                try
                {
                    assetId = Business.Maintenance.WorkOrder.GetWorkOrder(ReadProperty(DocumentIDProperty), false).AssetID;
                }
                catch (DataPortalException ex)
                {
                    if (ex.Message.Contains(ExceptionResources.WorkOrderGet))
                        assetId = Convert.ToInt32(DirectCharge.GetDirectCharge(ReadProperty(DocumentIDProperty), false).AssetID);
                    else
                        throw;
                }
            }

            if (assetId != 0)
            {
                // Category 1 records Tax, 2 Road_Service, 3 Licensing and 4 WorkOrder. Any other
                // category ID writes no history entry.
                switch (ReadProperty(OtherCostCategoryIDProperty))
                {
                    case 1:
                        AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty(TransactionDateProperty),
                        historyCost, AssetHistoryCostType.WorkOrder, AssetHistoryCostType.Tax,
                        ReadProperty(OtherCostIDProperty), false, otherCost.Markup, EnableDeadlockRetry);
                        break;
                    case 2:
                        AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty(TransactionDateProperty),
                        historyCost, AssetHistoryCostType.WorkOrder, AssetHistoryCostType.Road_Service,
                        ReadProperty(OtherCostIDProperty), false, otherCost.Markup, EnableDeadlockRetry);
                        break;
                    case 3:
                        AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty(TransactionDateProperty),
                        historyCost, AssetHistoryCostType.WorkOrder, AssetHistoryCostType.Licensing,
                        ReadProperty(OtherCostIDProperty), false, otherCost.Markup, EnableDeadlockRetry);
                        break;
                    case 4:
                        AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty(TransactionDateProperty),
                        historyCost, AssetHistoryCostType.WorkOrder, AssetHistoryCostType.WorkOrder,
                        ReadProperty(OtherCostIDProperty), false, otherCost.Markup, EnableDeadlockRetry);
                        break;
                }
            }
        }

        /// <summary>
        /// Follows the same steps as CreateHistoryTransaction. The only difference is that it
        /// passes true instead of false in the same argument position of CreateWorkOrderHistory.
        /// </summary>
        private void EditHistoryTransaction()
        {
            decimal historyCost = CalculateCost();
            int assetId = 0;

            OtherCost otherCost = GetOtherCost(OtherCostID);

            if (ReadProperty(AssetIDProperty) != null)
            {
                assetId = ReadProperty(AssetIDProperty).Value;
            }
            else
            {
                try
                {
                    assetId = Business.Maintenance.WorkOrder.GetWorkOrder(ReadProperty(DocumentIDProperty), false).AssetID;
                }
                catch (DataPortalException ex)
                {
                    if (ex.Message.Contains(ExceptionResources.WorkOrderGet))
                        assetId = Convert.ToInt32(DirectCharge.GetDirectCharge(ReadProperty(DocumentIDProperty), false).AssetID);
                    else
                        throw;
                }
            }

            if (assetId != 0)
            {
                switch (ReadProperty(OtherCostCategoryIDProperty))
                {
                    case 1:
                        AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty(TransactionDateProperty),
                        historyCost, AssetHistoryCostType.WorkOrder, AssetHistoryCostType.Tax,
                        ReadProperty(OtherCostIDProperty), true, otherCost.Markup, EnableDeadlockRetry);
                        break;
                    case 2:
                        AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty(TransactionDateProperty),
                        historyCost, AssetHistoryCostType.WorkOrder, AssetHistoryCostType.Road_Service,
                        ReadProperty(OtherCostIDProperty), true, otherCost.Markup, EnableDeadlockRetry);
                        break;
                    case 3:
                        AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty(TransactionDateProperty),
                        historyCost, AssetHistoryCostType.WorkOrder, AssetHistoryCostType.Licensing,
                        ReadProperty(OtherCostIDProperty), true, otherCost.Markup, EnableDeadlockRetry);
                        break;
                    case 4:
                        AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty(TransactionDateProperty),
                        historyCost, AssetHistoryCostType.WorkOrder, AssetHistoryCostType.WorkOrder,
                        ReadProperty(OtherCostIDProperty), true, otherCost.Markup, EnableDeadlockRetry);
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the asset the same way as the create and edit history methods. It removes the
        /// WorkOrder-type history entry keyed by this OtherCostID, whatever the category, and it
        /// skips the removal when no asset is found.
        /// </summary>
        private void DeleteHistoryTransaction()
        {
            int assetId = 0;

            if (ReadProperty(AssetIDProperty) != null)
            {
                assetId = ReadProperty(AssetIDProperty).Value;
            }
            else
            {
                try
                {
                    assetId = Business.Maintenance.WorkOrder.GetWorkOrder(ReadProperty(DocumentIDProperty), false).AssetID;
                }
                catch (DataPortalException ex)
                {
                    if (ex.Message.Contains(ExceptionResources.WorkOrderGet))
                        assetId = Convert.ToInt32(DirectCharge.GetDirectCharge(ReadProperty(DocumentIDProperty), false).AssetID);
                    else
                        throw;
                }
            }

            if (assetId != 0)
                AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.WorkOrder, ReadProperty(OtherCostIDProperty),
                    EnableDeadlockRetry);
        }

        #endregion

        #region helper

        /// <summary>
        /// Returns Cost unchanged. Markup is not applied here; the history calls pass it as its own
        /// argument.
        /// </summary>
        private decimal CalculateCost()
        {
            return ReadProperty(CostProperty);
        }

        /// <summary>
        /// Returns false when the stored document ID is not positive or the document info is null.
        /// An already approved document returns true. Otherwise the stored cost of this other cost
        /// is taken out of the document total, the new amount is added, and the sum is compared
        /// with the shop's threshold. For example, components totalling 800 with a stored cost of
        /// 50 give 750; adding 300 gives 1050, which is over a 1000 threshold, so the result is
        /// false. A sum exactly equal to the threshold passes.
        /// </summary>
        public static bool CheckDocumentAuthorization(int otherCostID, decimal otherCostTotalCost, bool isWorkOrderOtherCost)
        {
            OtherCostInfo otherCostInfo = OtherCostInfo.GetInfo(otherCostID);
            int id = otherCostInfo.DocumentID;
            if (isWorkOrderOtherCost)
            {
                // work order part
                WorkOrderInfo workOrder = null;
                if (id > 0)
                {
                    workOrder = WorkOrderInfo.GetInfo(id);
                }

                if (workOrder != null)
                {
                    // if it's approved, return true
                    if (workOrder.IsApprovedAboveThreshold)
                        return true;

                    // check the threshold and stop the operation if it needs to be approved.
                    TLMaintShopInfo maintShop = TLMaintShopInfo.GetInfo(workOrder.MaintShopID);
                    // The work order total is the sum of repair, labor, parts issue, adjustment
                    // and sublet costs. The stored other-cost amount is subtracted so it is not
                    // counted twice once otherCostTotalCost is added.
                    RepairCostInfo repairCost = RepairInfo.GetRepairCostInfo(id);
                    decimal WOCost = repairCost.RepairCost + repairCost.LaborCost + repairCost.PartsIssueCost +
                                     repairCost.AdjustmentCost + repairCost.SubletCost - otherCostInfo.Cost;

                    if (otherCostTotalCost + WOCost > maintShop.ApprovalThresholdAmount)
                        return false;

                    return true;
                }
            }
            else
            {
                // direct charge part
                DirectChargeInfo directCharge = null;
                if (id > 0)
                {
                    directCharge = DirectChargeInfo.GetInfo(id, false);
                }

                if (directCharge != null)
                {
                    // if it's approved, return true
                    if (directCharge.IsApprovedAboveThreshold)
                        return true;

                    // check the threshold and stop the operation if it needs to be approved.
                    TLMaintShopInfo maintShop = TLMaintShopInfo.GetInfo(directCharge.MaintShopID);
                    // The direct charge total comes from GetDirectChargeTotalCostInfo, less this
                    // other cost's stored amount, for the same reason as on the work order side.
                    decimal directChargeTotal = DirectChargeInfo.GetDirectChargeTotalCostInfo(id, false) - otherCostInfo.Cost;

                    if (otherCostTotalCost + directChargeTotal > maintShop.ApprovalThresholdAmount)
                        return false;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same totals as CheckDocumentAuthorization, without the approval or threshold
        /// checks. It returns 0 when the document ID is not positive or the document info is null.
        /// For example, a direct charge total of 500, an otherCostTotalCost of 120 and a stored
        /// cost of 20 give 600.
        /// </summary>
        public static decimal GetCurrentTotalCost(int otherCostID, decimal otherCostTotalCost, bool isWorkOrderOtherCost)
        {
            // otherCostId will be subtracted if otherCostInfo exist
            // and otherCostTotalCost that comes from GUI parameter should be
            // sum of whole otherCost except passed otherCostId cost.

            OtherCostInfo otherCostInfo = OtherCostInfo.GetInfo(otherCostID);
            decimal totalCost = 0;

            int id = otherCostInfo.DocumentID;
            if (isWorkOrderOtherCost)
            {
                // work order part
                if (id > 0)
                {
                    WorkOrderInfo workOrder = WorkOrderInfo.GetInfo(id);
                    if (workOrder != null)
                    {
                        RepairCostInfo repairCost = RepairInfo.GetRepairCostInfo(id);
                        // The five repair cost components plus the amount from the caller, minus
                        // this record's stored cost.
                        totalCost = repairCost.RepairCost + repairCost.LaborCost + repairCost.PartsIssueCost +
                                     repairCost.AdjustmentCost + repairCost.SubletCost + otherCostTotalCost - otherCostInfo.Cost;
                    }
                }

            }
            else
            {
                // direct charge part
                if (id > 0)
                {
                    DirectChargeInfo directCharge = DirectChargeInfo.GetInfo(id, false);
                    if (directCharge != null)
                    {
                        // The direct charge total plus the amount from the caller, minus this
                        // record's stored cost.
                        totalCost = DirectChargeInfo.GetDirectChargeTotalCostInfo(id, false) + otherCostTotalCost -
                                     otherCostInfo.Cost;
                    }
                }
            }

            return totalCost;
        }

        #endregion
        #endregion
        #endregion
    }
}
