/*
 * Represents one inventory movement of a part as a CSLA business object, and keeps the monthly
 * PartHistory rows in step with it. Rows are read through the Inventory.TransactionGet stored
 * procedure by id, by part/type/reference or by part/reference-transaction/type, and are written
 * through the TransactionInsert and TransactionUpdate procedures, which share SetParameters. An
 * insert writes the row, then adds its quantity and cost to the PartHistory row for its year and
 * month, then saves the child other-charge list. An update refreshes cost on the original month's
 * history row, and when the month changed it subtracts the old quantity there and adds the new one
 * to the new month. Fetch copies the loaded date and quantity into OriginalTransactionDate and
 * OriginalQty, which the update path compares with the edited values. Static helpers run
 * standalone command objects that call cost-update and delete procedures directly.
 */
namespace FASTER.Business.Inventory
{
    using FASTER.Application.Common;
    using FASTER.Application.FieldConfiguration;
    using FASTER.Application.Security;
    using FASTER.BusinessInfo.Part;
    using FASTER.Business.Part;
    using System;
    using System.Data;
    using System.Linq;
    using System.Security;
    using Csla;

    /// <summary>
    /// This class encapsulates transaction properties and business rules.
    /// </summary>
    [Serializable()]
    public class Transaction : BusinessBase<Transaction>
    {
        #region Member Variables and Properties

        /// <summary>
        /// Has no public setter: it is loaded by Fetch or taken from the insert's output parameter,
        /// and GetIdValue returns it as the object's identity.
        /// </summary>
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }

        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(c => c.TransactionID);

        /// <summary>
        /// Has no setter and is loaded by Fetch from the same TransactionDate column, so it keeps
        /// the stored date while TransactionDate is edited; DataPortal_Update and
        /// UpdatePartHistoryCost compare the two by year and month.
        /// </summary>
        public DateTime OriginalTransactionDate
        {
            get { return Function.ToLocalTime(GetProperty(OriginalTransactionDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> OriginalTransactionDateProperty = RegisterProperty<DateTime>(c => c.OriginalTransactionDate);

        public DateTime TransactionDate
        {
            // The getter passes the stored value through Function.ToLocalTime and the setter
            // stores the value unchanged; code inside this class uses ReadProperty when it needs
            // the stored value itself, as CreateOrUpdatePartHistory does for the year and month.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);

        /// <summary>
        /// Stored as an int and cast to InventoryTransactionType in the history methods, where it
        /// chooses which PartHistory counter and cost fields change.
        /// </summary>
        public int InventoryTransactionTypeID
        {
            get { return GetProperty(InventoryTransactionTypeIDProperty); }
            set { SetProperty(InventoryTransactionTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> InventoryTransactionTypeIDProperty = RegisterProperty<int>(c => c.InventoryTransactionTypeID);

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);

        public int ReferenceID
        {
            get { return GetProperty(ReferenceIDProperty); }
            set { SetProperty(ReferenceIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ReferenceIDProperty = RegisterProperty<int>(c => c.ReferenceID);

        /// <summary>
        /// Quantity of this movement; the history methods add it to or subtract it from the counter
        /// the transaction type selects.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);

        /// <summary>
        /// Set from Qty by Fetch, so after a load it holds the stored quantity;
        /// UpdatePartHistoryCost subtracts it from the original month or adds Qty minus this value
        /// to the same month.
        /// </summary>
        public decimal OriginalQty
        {
            get { return GetProperty(OriginalQtyProperty); }
            set { SetProperty(OriginalQtyProperty, value); }
        }

        private static readonly PropertyInfo<decimal> OriginalQtyProperty = RegisterProperty<decimal>(c => c.OriginalQty);

        /// <summary>
        /// Passed through to the insert and update procedures as it stands; nothing in this class
        /// computes it.
        /// </summary>
        public decimal QtyLeft
        {
            get { return GetProperty(QtyLeftProperty); }
            set { SetProperty(QtyLeftProperty, value); }
        }

        private static readonly PropertyInfo<decimal> QtyLeftProperty = RegisterProperty<decimal>(c => c.QtyLeft);

        /// <summary>
        /// Used per unit; for OpeningInventory it becomes the PartHistory UnitCost directly, while
        /// TaxCost and Shipping are divided by Qty first.
        /// </summary>
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);

        /// <summary>
        /// Total shipping for the whole quantity, not per unit: the OpeningInventory branch divides
        /// it by Qty before storing it on the history row.
        /// </summary>
        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
            set { SetProperty(ShippingProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(c => c.Shipping);

        /// <summary>
        /// Total tax for the whole quantity; like Shipping it is divided by Qty in the
        /// OpeningInventory branch.
        /// </summary>
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);

        /// <summary>
        /// For the two adjustment transaction types, a value equal to
        /// InventoryTransactionStatus.OUT sends Qty to AdjustUp and any other value sends it to
        /// AdjustDown.
        /// </summary>
        public int InOutStatus
        {
            get { return GetProperty(InOutStatusProperty); }
            set { SetProperty(InOutStatusProperty, value); }
        }

        private static readonly PropertyInfo<int> InOutStatusProperty = RegisterProperty<int>(c => c.InOutStatus);

        /// <summary>
        /// Nullable link to another transaction, sent to the insert and update procedures; a null
        /// is passed as it stands.
        /// </summary>
        public int? ReferenceTransactionID
        {
            get { return GetProperty(ReferenceTransactionIDProperty); }
            set { SetProperty(ReferenceTransactionIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> ReferenceTransactionIDProperty = RegisterProperty<int?>(c => c.ReferenceTransactionID);

        /// <summary>
        /// When set, the Shipped and Received history branches may take their cost from the last
        /// receipt of the part on this receipt transaction instead of from this transaction's part.
        /// </summary>
        public int? ReceiptTransactionID
        {
            get { return GetProperty(ReceiptTransactionIDProperty); }
            set { SetProperty(ReceiptTransactionIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> ReceiptTransactionIDProperty = RegisterProperty<int?>(c => c.ReceiptTransactionID);

        /// <summary>
        /// Loaded from the current user's identity when a new object is created, and sent only by
        /// the insert; updates leave it unchanged.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// Refreshed from the current user's identity by SetParameters on every insert and update,
        /// just before it is sent.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// Read-only and loaded only by DataPortal_Create from the application's costing-method
        /// setting; Fetch and Child_Create do not load it, so fetched and child objects keep the
        /// default enum value.
        /// </summary>
        public CostingMethodType CostingMethod
        {
            get { return GetProperty(CostingMethodProperty); }
        }

        private static readonly PropertyInfo<CostingMethodType> CostingMethodProperty = RegisterProperty<CostingMethodType>(c => c.CostingMethod);

        public bool IsAddedForAvgTransaction
        {
            get { return GetProperty(IsAddedForAvgTransactionProperty); }
            set { SetProperty(IsAddedForAvgTransactionProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsAddedForAvgTransactionProperty = RegisterProperty<bool>(c => c.IsAddedForAvgTransaction);

        public bool IsAddedForAvgCost
        {
            get { return GetProperty(IsAddedForAvgCostProperty); }
            set { SetProperty(IsAddedForAvgCostProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsAddedForAvgCostProperty = RegisterProperty<bool>(c => c.IsAddedForAvgCost);

        /// <summary>
        /// Child collection of extra charges; Fetch loads it with a separate call keyed on
        /// TransactionID, and an insert saves it through UpdateChildren after the history row.
        /// </summary>
        public TransactionOtherChargeList TransactionOtherChargeList
        {
            get { return GetProperty(TransactionOtherChargeListProperty); }
            set { SetProperty(TransactionOtherChargeListProperty, value); }
        }

        private static readonly PropertyInfo<TransactionOtherChargeList> TransactionOtherChargeListProperty = RegisterProperty<TransactionOtherChargeList>(c => c.TransactionOtherChargeList);

        public int PreviousTransactionID
        {
            get { return GetProperty(PreviousTransactionIDProperty); }
        }

        private static readonly PropertyInfo<int> PreviousTransactionIDProperty = RegisterProperty<int>(c => c.PreviousTransactionID);

        /// <summary>
        /// Key for the fetch by part, transaction type and reference id; it is serializable so the
        /// data portal can carry it to wherever DataPortal_Fetch runs.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _partID;
            private readonly int _referenceID;
            private readonly InventoryTransactionType _inventoryTransactionType;

            /// <summary>
            /// Takes the type before the reference id, which is how the Get overload that uses it
            /// is told apart from the one using TransactionCriteria.
            /// </summary>
            public Criteria(int partID, InventoryTransactionType inventoryTransactionType, int referenceID)
            {
                _partID = partID;
                _inventoryTransactionType = inventoryTransactionType;
                _referenceID = referenceID;
            }

            public int PartID
            {
                get { return _partID; }
            }

            public int ReferenceID
            {
                get { return _referenceID; }
            }

            public InventoryTransactionType InventoryTransactionType
            {
                get { return _inventoryTransactionType; }
            }
        }

        [Serializable()]
        private class TransactionCriteria
        {
            private readonly int _partID;
            private readonly int _referenceTransactionID;
            private readonly InventoryTransactionType _inventoryTransactionType;

            public TransactionCriteria(int partID, int referenceTransactionID, InventoryTransactionType inventoryTransactionType)
            {
                _partID = partID;
                _referenceTransactionID = referenceTransactionID;
                _inventoryTransactionType = inventoryTransactionType;
            }

            public int PartID
            {
                get { return _partID; }
            }

            public int ReferenceTransactionID
            {
                get { return _referenceTransactionID; }
            }

            public InventoryTransactionType InventoryTransactionType
            {
                get { return _inventoryTransactionType; }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so that new instances come through the data portal factory methods, which run
        /// the create and fetch hooks.
        /// </summary>
        private Transaction()
        {
        }

        /// <summary>
        /// Builds an object from a row a caller has already read; MarkOld comes first so the object
        /// counts as existing and a later save runs the update path rather than the insert.
        /// </summary>
        internal Transaction(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Same as the reader constructor, but when isChild is true the object is marked as a child
        /// so that it is saved through its parent instead of on its own.
        /// </summary>
        internal Transaction(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            if (isChild.Equals(true))
            {
                MarkAsChild();
            }
            Fetch(rdr);
        }

        #endregion

        #region Business Object Logics

        /// <summary>
        /// Identity used by CSLA for equality and lookups; a new object that has not been inserted
        /// still returns 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return TransactionID;
        }

        /// <summary>
        /// The four permission checks are fixed values; every factory method and Save consult them
        /// before calling the data portal.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Always false, so Save throws for any object marked deleted.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return false;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion Business Object Logics

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create, which loads the costing method and the
        /// creating user.
        /// </summary>
        public static Transaction NewTransaction()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Transaction"));

            return DataPortal.Create<Transaction>();
        }

        /// <summary>
        /// Runs Child_Create through the data portal, so the object starts as a child with an empty
        /// charge list but without a costing method.
        /// </summary>
        public static Transaction NewChildTransaction()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Transaction"));

            return DataPortal.CreateChild<Transaction>();
        }

        /// <summary>
        /// Fetches by primary key; if no row comes back, DataPortal_Fetch(int) throws a
        /// DataPortalException with the TransactionGet message.
        /// </summary>
        public static Transaction Get(int transactionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Transaction"));

            return DataPortal.Fetch<Transaction>(transactionID);
        }

        /// <summary>
        /// This overload and the next one differ only in parameter order: here the transaction type
        /// comes second, there it comes last, and the two build different criteria.
        /// </summary>
        public static Transaction Get(int partID, InventoryTransactionType inventoryTransactionType, int referenceID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Transaction"));

            return DataPortal.Fetch<Transaction>(new Criteria(partID, inventoryTransactionType, referenceID));
        }

        /// <summary>
        /// Looks a transaction up by the transaction it references, for the given part and type,
        /// and throws like the other Get overloads when no row matches.
        /// </summary>
        public static Transaction Get(int partID, int referenceTransactionID, InventoryTransactionType inventoryTransactionType)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Transaction"));

            return DataPortal.Fetch<Transaction>(new TransactionCriteria(partID, referenceTransactionID, inventoryTransactionType));
        }

        /// <summary>
        /// Uses Inventory.PreviousTransactionGet; unlike the Get overloads, no row found does not
        /// throw, and the result keeps default property values.
        /// </summary>
        public static Transaction GetPreviousTransaction(int partID, int transactionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Transaction"));

            return DataPortal.Fetch<Transaction>(new DoubleCriteria<int,int>(partID, transactionID));
        }
        
        /// <summary>
        /// Checks delete, then add, then edit permission before saving; since CanDeleteObject is
        /// false, a deleted object always stops at the first check.
        /// </summary>
        public Transaction Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Transaction"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Transaction"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Transaction"));

            // base.Save chooses insert or update by IsNew and returns the saved object, which
            // callers should use from then on.
            return base.Save();
        }

        #region Data Access Portal

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Runs the object-level validation rules once so broken rules show up before any
            // property is set.
            CheckObjectRules();
            // The setting value is converted with Convert.ToInt32 and cast to the enum, so a
            // non-numeric setting throws here and no object is created.
            LoadProperty(CostingMethodProperty, (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value));
            // Casts the current identity to the application's identity type; a different identity
            // type throws InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        protected override void Child_Create()
        {
            // Child objects get the creating user and an empty charge list, so that UpdateChildren
            // has a list to save after a child insert.
            base.Child_Create();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            LoadProperty(TransactionOtherChargeListProperty, TransactionOtherChargeList.NewChildTransactionOtherChargeList());
        }

        /// <summary>
        /// Only the first row returned is read; an empty result throws a DataPortalException with
        /// the TransactionGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
			using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
			{
                cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                        throw new DataPortalException(ExceptionResources.TransactionGet, this);
                }
            }
        }

        /// <summary>
        /// Fetches by part, type and reference id; the enum is passed directly as the parameter
        /// value, and a missing row throws.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
			using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
			{
                cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", criteria.PartID));
                cmd.Parameters.Add(mgr.CreateParameter("@p_InventoryTransactionTypeID", criteria.InventoryTransactionType));
                cmd.Parameters.Add(mgr.CreateParameter("@p_ReferenceID", criteria.ReferenceID));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                        throw new DataPortalException(ExceptionResources.TransactionGet, this);
                }
            }
        }

        /// <summary>
        /// Fetches by part, referenced transaction and type, with the same first-row and no-row
        /// rules as the other TransactionGet fetches.
        /// </summary>
        private void DataPortal_Fetch(TransactionCriteria transactionCriteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
            {
                cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", transactionCriteria.PartID));
                cmd.Parameters.Add(mgr.CreateParameter("@p_ReferenceTransactionID", transactionCriteria.ReferenceTransactionID));
                cmd.Parameters.Add(mgr.CreateParameter("@p_InventoryTransactionTypeID", transactionCriteria.InventoryTransactionType));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                        throw new DataPortalException(ExceptionResources.TransactionGet, this);
                }
            }
        }

        /// <summary>
        /// Maps one reader row onto the properties by column name; it is shared by the fetch
        /// methods and the reader constructors, and the order of some steps matters.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TransactionIDProperty, dr.GetInt32("TransactionID"));
            LoadProperty(TransactionDateProperty, dr.GetDateTime("TransactionDate"));
            // Reads the same TransactionDate column again so OriginalTransactionDate starts equal
            // to TransactionDate.
            LoadProperty(OriginalTransactionDateProperty, dr.GetDateTime("TransactionDate"));
            LoadProperty(InventoryTransactionTypeIDProperty, dr.GetInt32("InventoryTransactionTypeID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(ReferenceIDProperty, dr.GetInt32("ReferenceID"));
            LoadProperty(QtyProperty, dr.GetDecimal("Qty"));
            // Must come after Qty is loaded, because it copies the value just read; reordering
            // would leave OriginalQty at 0 and make every update look like a change in quantity.
            LoadProperty(OriginalQtyProperty, ReadProperty(QtyProperty));
            LoadProperty(QtyLeftProperty, dr.GetDecimal("QtyLeft"));
            LoadProperty(UnitCostProperty, dr.GetDecimal("UnitCost"));
            LoadProperty(ShippingProperty, dr.GetDecimal("Shipping"));
            LoadProperty(TaxCostProperty, dr.GetDecimal("TaxCost"));
            LoadProperty(InOutStatusProperty, dr.GetInt32("InOutStatus"));
            // These two columns are read as nullable, so a database null stays null instead of
            // becoming 0.
            LoadProperty(ReferenceTransactionIDProperty, dr.GetNullableInt32("ReferenceTransactionID"));
            LoadProperty(ReceiptTransactionIDProperty, dr.GetNullableInt32("ReceiptTransactionID"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            // Uses the TransactionID loaded above to fetch the charge list, which costs one more
            // database call for every transaction loaded.
            LoadProperty(TransactionOtherChargeListProperty, TransactionOtherChargeList.GetTransactionOtherChargeList(ReadProperty(TransactionIDProperty)));
        }

        /// <summary>
        /// Runs inside a TransactionScope, so the row insert, the history save and the child save
        /// run in one ambient transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
			using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionInsert"))
            {
                // SetParameters adds the shared inputs and the @p_ModifiedDate output, which is
                // read back below.
                SetParameters(mgr, cmd);
                // The new key comes back through this output parameter and is cast to int below,
                // so the procedure has to set it.
                cmd.Parameters.Add(mgr.CreateOutParameter("@p_TransactionID", DbType.Int32));

                cmd.Parameters.Add(mgr.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                cmd.Parameters.Add(mgr.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                // The affected-row count is passed to Function.CheckRowsAffected with the
                // TransactionNew message before any output parameter is read.
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TransactionNew, this);

                LoadProperty(TransactionIDProperty, (int)cmd.Parameters["@p_TransactionID"].Value);
                LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                // @p_ModifiedDate is not added here; it exists because SetParameters added it as
                // an output parameter.
                LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                // History is updated after the row exists and before the children are saved; it
                // uses the stored values through ReadProperty.
                CreateOrUpdatePartHistory();
                UpdateChildren();
            }
        }

        /// <summary>
        /// Builds the inputs that insert and update share; it first sets ModifiedUserID from the
        /// current identity, so the value sent is the current user, not the one loaded.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_InventoryTransactionTypeID", ReadProperty(InventoryTransactionTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceID", ReadProperty(ReferenceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_QtyLeft", ReadProperty(QtyLeftProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitCost", ReadProperty(UnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", ReadProperty(ShippingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InOutStatus", ReadProperty(InOutStatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceTransactionID", ReadProperty(ReferenceTransactionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiptTransactionID", ReadProperty(ReceiptTransactionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            // Sends the identity name in @p_ContextInfo, as the command objects below also do.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// Runs in a TransactionScope with an unspecified isolation level and the
        /// GlobalConstants.TRANSACTION_TIMEOUT timeout.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Update()
        {
			using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionUpdate"))
            {
                SetParameters(mgr, cmd);
                // The update sends TransactionID as an input, where the insert receives it as an
                // output.
                cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TransactionUpdate, this);
                LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                // Always refreshes cost on the history row of the original month, and may move
                // quantity there if the date changed month.
                UpdatePartHistoryCost();
                // Calls the second history step only when year or month differ, for example a date
                // moved from January to February of the same year; a change within one month
                // relies on UpdatePartHistoryCost alone.
                if ((TransactionDate.Year == OriginalTransactionDate.Year && TransactionDate.Month == OriginalTransactionDate.Month) == false)
                    CreateorUpdatePartHistoryIssuedQty();
            }
        }

        /// <summary>
        /// Passes this object as the parent, so the charge list's child save methods receive the
        /// transaction and can use its TransactionID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void UpdateChildren()
        {
            DataPortal.UpdateChild(ReadProperty(TransactionOtherChargeListProperty), this);
        }

		/// <summary>
		/// A child insert runs the full root insert, including the history update and the child
		/// list save.
		/// </summary>
		private void Child_Insert()
		{
			DataPortal_Insert();
		}

		/// <summary>
		/// A child update runs the full root update, with the same transaction settings as
		/// DataPortal_Update.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
		private void Child_Update()
		{
			DataPortal_Update();
		}

        /// <summary>
        /// Value1 is the part and Value2 the transaction id, matching the order
        /// GetPreviousTransaction passes; an empty result leaves the object as it was, without an
        /// exception.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int,int> transactionCriteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.PreviousTransactionGet"))
            {
                cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", transactionCriteria.Value1));
                cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionID", transactionCriteria.Value2));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Finds or creates the PartHistory row for the part and the stored TransactionDate's year
        /// and month, changes the counter and cost fields chosen by the transaction type, and saves
        /// the row once at the end.
        /// </summary>
        private void CreateOrUpdatePartHistory()
        {
            PartHistory item;

            var year = ReadProperty(TransactionDateProperty).Year;
            var month = ReadProperty(TransactionDateProperty).Month;
            var partID = ReadProperty(PartIDProperty);

            // A new row only gets its part, year and month here; the counters it starts with are
            // whatever PartHistory.NewPartHistory sets, and the ?? 0 below treats null as zero.
            if (PartHistory.IsExist(partID, year, month))
            {
                item = PartHistory.Get(partID, year, month);
            }
            else
            {
                item = PartHistory.NewPartHistory();
                item.PartID = partID;
                item.Year = year;
                item.Month = month;
            }

            // Stays null in the branches that change only counters, so cost fields are read from
            // it only in branches that assign it first.
            PartCostInfo partCostInfo = null;
            int count;

            var inventoryTransactionType = (InventoryTransactionType)ReadProperty(InventoryTransactionTypeIDProperty);

            switch (inventoryTransactionType)
            {
                case InventoryTransactionType.OpeningInventory:
                    // PartPriceAdjustmentQty is set only when the part has no history rows at all;
                    // a row created above has not been saved yet, so it is not counted.
                    count = PartHistoryInfoList.GetInfoList(partID).Count;
                    if (count == 0)
                        item.PartPriceAdjustmentQty = ReadProperty(QtyProperty);
                    item.UnitCost = ReadProperty(UnitCostProperty);
                    // Tax and shipping are totals, so they are divided by Qty; a Qty of 0 throws
                    // DivideByZeroException and aborts the insert.
                    item.TaxCost = ReadProperty(TaxCostProperty) / ReadProperty(QtyProperty);
                    item.ShippingCost = ReadProperty(ShippingProperty) / ReadProperty(QtyProperty);
                    // Rounds to three places: UnitCost 4, TaxCost 3, Shipping 6 and Qty 12 give 4
                    // + 0.25 + 0.5 = 4.75, while TaxCost and ShippingCost themselves are stored
                    // unrounded.
                    item.ExtendedCost = Math.Round(ReadProperty(UnitCostProperty) + (ReadProperty(TaxCostProperty) / ReadProperty(QtyProperty)) + (ReadProperty(ShippingProperty) / ReadProperty(QtyProperty)), 3);
                    break;
                // A receipt adds to Received and then takes the cost from the last received cost
                // for the part, not from this transaction's own UnitCost, TaxCost and Shipping.
                case InventoryTransactionType.Receive:
                    item.Received = (item.Received ?? 0) + ReadProperty(QtyProperty);

                    partCostInfo = TransactionInfoHelper.GetLastReceivedPartCostInfo(partID);
                    item.UnitCost = partCostInfo.UnitCost;
                    item.TaxCost = partCostInfo.TaxCost;
                    item.ShippingCost = partCostInfo.ShippingCost;
                    // Extended cost is the sum of the three unit costs rounded to three places;
                    // 2.1234 + 0.5 + 0.25 gives 2.873.
                    item.ExtendedCost = Math.Round(partCostInfo.UnitCost + partCostInfo.ShippingCost + partCostInfo.TaxCost, 3);
                    break;
                // A return lowers Received; when this leaves every movement counter at zero, the
                // row's costs are cleared rather than left at the last cost.
                case InventoryTransactionType.Return:
                    // As in the other branches, a null Received counts as zero before the
                    // subtraction.
                    item.Received = (item.Received ?? 0) - ReadProperty(QtyProperty);

                    // Only these six counters are checked; AdjustUp, AdjustDown and
                    // PartPriceAdjustmentQty do not stop the costs being set to zero.
                    if ((item.Received ?? 0) == 0 && (item.ReceivedReturn ?? 0) == 0 && (item.IssuedReturn ?? 0) == 0 && (item.TransferOut ?? 0) == 0 && (item.TransferIn ?? 0) == 0 && (item.Issued ?? 0) == 0)
                    {
                        item.UnitCost = 0;
                        item.TaxCost = 0;
                        item.ShippingCost = 0;
                        item.ExtendedCost = 0;
                    }
                    else
                    {
                        partCostInfo = TransactionInfoHelper.GetLastReceivedPartCostInfo(partID);
                        item.UnitCost = partCostInfo.UnitCost;
                        item.TaxCost = partCostInfo.TaxCost;
                        item.ShippingCost = partCostInfo.ShippingCost;
                        item.ExtendedCost = Math.Round(partCostInfo.UnitCost + partCostInfo.ShippingCost + partCostInfo.TaxCost, 3);
                    }
                    break;
                // Received returns and their reversals change only the ReceivedReturn counter and
                // leave the cost fields as they were.
                case InventoryTransactionType.ReceivedReturn:
                    item.ReceivedReturn = (item.ReceivedReturn ?? 0) + ReadProperty(QtyProperty);
                    break;
                case InventoryTransactionType.ReceivedReturnReverse:
                    item.ReceivedReturn = (item.ReceivedReturn ?? 0) - ReadProperty(QtyProperty);
                    break;
                // The three issue types share the Issued counter, and none of them changes the
                // cost fields.
                case InventoryTransactionType.Issue:
                case InventoryTransactionType.DirectIssue:
                case InventoryTransactionType.ReceiveAndIssue:
                    item.Issued = (item.Issued ?? 0) + ReadProperty(QtyProperty);
                    break;
                // The three return types share IssuedReturn, which IssuedReturnReverse lowers
                // again.
                case InventoryTransactionType.IssuedReturn:
                case InventoryTransactionType.DirectReturn:
                case InventoryTransactionType.BuildReturn:
                    item.IssuedReturn = (item.IssuedReturn ?? 0) + ReadProperty(QtyProperty);
                    break;
                case InventoryTransactionType.IssuedReturnReverse:
                    item.IssuedReturn = (item.IssuedReturn ?? 0) - ReadProperty(QtyProperty);
                    break;
                // A shipment adds to TransferOut and takes the last cost for the part; when that
                // unit cost is 0 and ReceiptTransactionID is set, it uses the last received cost
                // of the part on that receipt transaction, otherwise the zero cost stays.
                case InventoryTransactionType.Shipped:
                    item.TransferOut = (item.TransferOut ?? 0) + ReadProperty(QtyProperty);
                    partCostInfo = TransactionInfoHelper.GetLastPartCostInfo(partID);
                    if (partCostInfo.UnitCost == 0)
                    {
                        if (ReadProperty(ReceiptTransactionIDProperty) != null)
                        {
                            partCostInfo = TransactionInfoHelper.GetLastReceivedPartCostInfo(TransactionInfo.GetInfo(ReadProperty(ReceiptTransactionIDProperty).Value).PartID);
                        }
                    }
                    item.UnitCost = partCostInfo.UnitCost;
                    item.TaxCost = partCostInfo.TaxCost;
                    item.ShippingCost = partCostInfo.ShippingCost;
                    item.ExtendedCost = Math.Round(partCostInfo.UnitCost + partCostInfo.ShippingCost + partCostInfo.TaxCost, 3);
                    break;
                // Mirrors the Shipped branch for incoming transfers, adding to TransferIn and
                // choosing the cost by the same fallback.
                case InventoryTransactionType.Received:
                    item.TransferIn = (item.TransferIn ?? 0) + ReadProperty(QtyProperty);
                    partCostInfo = TransactionInfoHelper.GetLastPartCostInfo(partID);
                    if (partCostInfo.UnitCost == 0)
                    {
                        if (ReadProperty(ReceiptTransactionIDProperty) != null)
                        {
                            partCostInfo = TransactionInfoHelper.GetLastReceivedPartCostInfo(TransactionInfo.GetInfo(ReadProperty(ReceiptTransactionIDProperty).Value).PartID);
                        }
                    }
                    item.UnitCost = partCostInfo.UnitCost;
                    item.TaxCost = partCostInfo.TaxCost;
                    item.ShippingCost = partCostInfo.ShippingCost;
                    item.ExtendedCost = Math.Round(partCostInfo.UnitCost + partCostInfo.ShippingCost + partCostInfo.TaxCost, 3);
                    break;
                case InventoryTransactionType.ShippedReverse:
                    // Each reversal type reduces the total that its forward entry increased.
                    item.TransferOut = (item.TransferOut ?? 0) - ReadProperty(QtyProperty);
                    break;
                // Lowers TransferIn by the quantity a Received entry added, leaving the cost
                // fields unchanged.
                case InventoryTransactionType.ReceivedReverse:
                    item.TransferIn = (item.TransferIn ?? 0) - ReadProperty(QtyProperty);
                    break;
                // Adds only to IssuedReturn, while IssueTransfer below adds the same quantity to
                // both IssuedReturn and ReceivedReturn.
                case InventoryTransactionType.IssuedReturnTransfer:
                    item.IssuedReturn = (item.IssuedReturn ?? 0) + ReadProperty(QtyProperty);
                    break;
                case InventoryTransactionType.IssueTransfer:
                    item.IssuedReturn = (item.IssuedReturn ?? 0) + ReadProperty(QtyProperty);
                    item.ReceivedReturn = (item.ReceivedReturn ?? 0) + ReadProperty(QtyProperty);
                    break;
                // Status OUT goes to AdjustUp and any other status to AdjustDown; the
                // ItemTransactionAdjustment case that follows does the same.
                case InventoryTransactionType.TransactionAdjustment:
                    if (ReadProperty(InOutStatusProperty) == (int)InventoryTransactionStatus.OUT)
                        item.AdjustUp = (item.AdjustUp ?? 0) + ReadProperty(QtyProperty);
                    else
                        item.AdjustDown = (item.AdjustDown ?? 0) + ReadProperty(QtyProperty);
                    break;
                case InventoryTransactionType.ItemTransactionAdjustment:
                    if (ReadProperty(InOutStatusProperty) == (int)InventoryTransactionStatus.OUT)
                        item.AdjustUp = (item.AdjustUp ?? 0) + ReadProperty(QtyProperty);
                    else
                        item.AdjustDown = (item.AdjustDown ?? 0) + ReadProperty(QtyProperty);
                    break;
                // Reduces Issued for a return-out, possibly on a different month's row: the one
                // holding the latest ReceiveAndIssue transaction for this part and reference id.
                case InventoryTransactionType.ItemTransactionReturnOut:
                    var partQuantity = ReadProperty(QtyProperty);
                    var issueTransactions = TransactionInfoList.GetInfoList(partID, this.ReadProperty(ReferenceIDProperty), (int)InventoryTransactionType.ReceiveAndIssue);

                    if (!object.Equals(issueTransactions, null) && issueTransactions.Count > 0)
                    {
                        // Takes the matching transaction with the highest TransactionID; the count
                        // check above keeps FirstOrDefault from returning null here.
                        var trans = issueTransactions.OrderByDescending(t => t.TransactionID).FirstOrDefault().TransactionDate;
                        var transYear = trans.Year;
                        var transMonth = trans.Month;

                        // When that transaction falls in another month and that month has a
                        // history row, the row found there replaces item, and the row chosen at
                        // the top is neither used nor saved.
                        if (transYear != ReadProperty(TransactionDateProperty).Year || transMonth != ReadProperty(TransactionDateProperty).Month)
                        {
                            if (PartHistory.IsExist(partID, transYear, transMonth))
                            {
                                item = PartHistory.Get(partID, transYear, transMonth);
                            }
                        }
                    }

                    // Floors Issued at zero: Issued 10 and Qty 3 give 7, Issued 5 and Qty 8 give
                    // 0, and a null Issued with a positive Qty gives 0.
                    item.Issued = item.Issued.GetValueOrDefault() < partQuantity ? 0 : item.Issued - partQuantity;
                    break;
            }

            // Saves for every type, including those with no case above, so such a transaction can
            // still create an empty history row for its month.
            item.Save();
        }

        /// <summary>
        /// Loads the history row of the original month, refreshes its cost from the part's last
        /// cost, adjusts quantities by comparing the current and original date and quantity, and
        /// saves the row.
        /// </summary>
        private void UpdatePartHistoryCost()
        {
            try
            {
                // Uses OriginalTransactionDate, so the cost and the quantity removal land on the
                // month the row was stored under, not on the edited month.
                PartHistory partHistoryInfo = PartHistory.Get(ReadProperty(PartIDProperty), ReadProperty(OriginalTransactionDateProperty).Year, ReadProperty(OriginalTransactionDateProperty).Month);
                var partCostInfo = TransactionInfoHelper.GetLastPartCostInfo(ReadProperty(PartIDProperty));
                partHistoryInfo.UnitCost = partCostInfo.UnitCost;
                partHistoryInfo.TaxCost = partCostInfo.TaxCost;
                partHistoryInfo.ShippingCost = partCostInfo.ShippingCost;
                partHistoryInfo.ExtendedCost = Math.Round(partCostInfo.UnitCost + partCostInfo.ShippingCost + partCostInfo.TaxCost, 3);

                // Reads Qty and the dates through their public getters without property
                // authorization checks.
                using (BypassPropertyChecks)
                {
                    // Quantities change only for a positive Qty; with Qty 0 or less only the cost
                    // fields are refreshed.
                    if (Qty > 0)
                    {
                        // When the date moved to another month, the original quantity is taken out
                        // of the old month here, and DataPortal_Update then adds the new quantity
                        // to the new month.
                        if (TransactionDate.Year != OriginalTransactionDate.Year || TransactionDate.Month != OriginalTransactionDate.Month)
                        {
                            InventoryTransactionType inventoryTransactionType = (InventoryTransactionType)ReadProperty(InventoryTransactionTypeIDProperty);
                            switch (inventoryTransactionType)
                            {
                                case InventoryTransactionType.Receive:
                                    // These counters are nullable and are lowered with -= rather
                                    // than the ?? 0 pattern, so a null counter stays null.
                                    partHistoryInfo.Received -= OriginalQty;
                                    break;
                                case InventoryTransactionType.Issue:
                                case InventoryTransactionType.DirectIssue:
                                case InventoryTransactionType.ReceiveAndIssue:
                                    partHistoryInfo.Issued -= OriginalQty;
                                    break;
                                case InventoryTransactionType.ReceivedReturn:
                                    partHistoryInfo.ReceivedReturn -= OriginalQty;
                                    break;
                                case InventoryTransactionType.Shipped:
                                    partHistoryInfo.TransferOut -= OriginalQty;
                                    break;
                            }
                        }
                        else
                        {
                            // Within the same month only receipts are adjusted, by the difference:
                            // OriginalQty 10 edited to Qty 12 adds 2 to Received, and 10 edited to
                            // 7 takes away 3.
                            if (InventoryTransactionTypeID == (int)InventoryTransactionType.Receive)
                                partHistoryInfo.Received = partHistoryInfo.Received + (Qty - OriginalQty);
                        }
                    }
                }
                // Saves the cost refresh even when no quantity changed.
                partHistoryInfo.Save();
            }
            catch (DataPortalException ex)
            {
                // A DataPortalException whose message contains the PartHistoryGet text, which is
                // what a missing history row for the original month gives, is swallowed, so the
                // update goes on with no history change; any other error is rethrown.
                if (!ex.Message.Contains(ExceptionResources.PartHistoryGet))
                    throw ex;
            }
        }

        /// <summary>
        /// Called only when the date moved to another month; it adds the new Qty to the new month's
        /// row for the same four type groups from which UpdatePartHistoryCost removed the old
        /// quantity.
        /// </summary>
        private void CreateorUpdatePartHistoryIssuedQty()
        {
            try
            {
                PartHistory item;

                var year = ReadProperty(TransactionDateProperty).Year;
                var month = ReadProperty(TransactionDateProperty).Month;
                var partID = ReadProperty(PartIDProperty);

                if (PartHistory.IsExist(partID, year, month))
                {
                    item = PartHistory.Get(partID, year, month);
                }
                else
                {
                    item = PartHistory.NewPartHistory();
                    item.PartID = partID;
                    item.Year = year;
                    item.Month = month;
                }

                var inventoryTransactionType = (InventoryTransactionType)ReadProperty(InventoryTransactionTypeIDProperty);

                // Other transaction types match no case, but the row is still saved and may be
                // created empty for the new month.
                switch (inventoryTransactionType)
                {
                    case InventoryTransactionType.DirectIssue:
                    case InventoryTransactionType.Issue:
                    case InventoryTransactionType.ReceiveAndIssue:
                        item.Issued = (item.Issued ?? 0) + ReadProperty(QtyProperty);
                        break;
                    case InventoryTransactionType.Receive:
                        item.Received = (item.Received ?? 0) + ReadProperty(QtyProperty);
                        break;
                    case InventoryTransactionType.ReceivedReturn:
                        item.ReceivedReturn = (item.ReceivedReturn ?? 0) + ReadProperty(QtyProperty);
                        break;
                    case InventoryTransactionType.Shipped:
                        item.TransferOut = (item.TransferOut ?? 0) + ReadProperty(QtyProperty);
                        break;
                }
                item.Save();
            }
            catch (DataPortalException ex)
            {
                if (!ex.Message.Contains(ExceptionResources.PartHistoryGet))
                    throw ex;
            }
        }

        #endregion Data Access Portal

        #region Helpers

        /// <summary>
        /// Runs the cost-update command at once through the data portal; the order here is unit
        /// price, tax, shipping, while UpdateTransactionReference takes unit price, shipping, tax.
        /// </summary>
        public static void UpdateItemTransactionCost(int partID, int transactionID, int? previousTransactionID, decimal newUnitPrice, decimal newTaxCost, decimal newShipping, string additionalComments, int priceAdjustmentReasonID)
        {
            DataPortal.Execute(new UpdateItemTransactionCostCommand(partID, transactionID, previousTransactionID, newUnitPrice, newTaxCost, newShipping, additionalComments, priceAdjustmentReasonID));
        }

        /// <summary>
        /// Uses TransactionGet with the part, referenced transaction and type, and reports true
        /// when ExecuteScalar returns anything other than null.
        /// </summary>
        internal static bool IsExist(int partID, int referenceTransactionID, InventoryTransactionType inventoryTransactionType)
        {
			using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
			{
                cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", partID));
                cmd.Parameters.Add(mgr.CreateParameter("@p_ReferenceTransactionID", referenceTransactionID));
                cmd.Parameters.Add(mgr.CreateParameter("@p_InventoryTransactionTypeID", inventoryTransactionType));
                return (!object.Equals(cmd.ExecuteScalar(), null));
            }
        }

        /// <summary>
        /// Runs the ReceiveLineItemTransactionReferenceUpdate procedure with the given quantity and
        /// new costs through the data portal, without loading a Transaction.
        /// </summary>
        public static void UpdateTransactionReference(int transactionID, int partID, decimal qty, int? adjustmentTransactionID, decimal newUnitPrice, decimal newShipping, decimal newTaxCost, string additionalComments, int priceAdjustmentReasonID)
        {
            DataPortal.Execute(new UpdateTransactionCommand(transactionID, partID, qty, adjustmentTransactionID, newUnitPrice, newShipping, newTaxCost, additionalComments, priceAdjustmentReasonID));
        }

        /// <summary>
        /// Runs the ReceiveLineItemTransactionReferenceDelete procedure for the transaction and
        /// part, passing the nullable previous transaction id as given.
        /// </summary>
        public static void DeleteTransactionReference(int transactionID, int partID, int? previousTransactionID)
        {
            DataPortal.Execute(new DeleteTransactionCommand(transactionID, partID, previousTransactionID));
        }

        /// <summary>
        /// Runs Inventory.ShippedTransactionDelete for a part and reference id, without loading or
        /// checking any transaction first.
        /// </summary>
        public static void DeleteShippedTransactionRecord(int partID, int referenceID)
        {
            DataPortal.Execute(new DeleteShippedTransactionCommand(partID, referenceID));
        }
        #endregion Helpers
        #endregion Factory Methods

        #region Commands

        /// <summary>
        /// Serializable so the data portal can carry it to wherever DataPortal_Execute runs; the
        /// fields hold the arguments for one call of Inventory.PartTransactionCostUpdate.
        /// </summary>
        [Serializable()]
        private class UpdateItemTransactionCostCommand : CommandBase<UpdateItemTransactionCostCommand>
        {
            private readonly int _partID;
            private int? _previousTransactionID;
            private decimal _newUnitPrice;
            private decimal _newTaxCost;
            private decimal _newShipping;
            private string _additionalComments;
            private int _transactionID;
            private int _priceAdjustmentReasonID;

            private bool _result = false;
            public bool Result
            {
                get { return _result; }
            }

            public UpdateItemTransactionCostCommand(int partID, int transactionID, int? previousTransactionID, decimal newUnitPrice, decimal newTaxCost, decimal newShipping, string additionalComments, int priceAdjustmentReasonID)
            {
                _partID = partID;
                _transactionID = transactionID;
                _previousTransactionID = previousTransactionID;
                _newUnitPrice = newUnitPrice;
                _newTaxCost = newTaxCost;
                _newShipping = newShipping;
                _additionalComments = additionalComments;
                _priceAdjustmentReasonID = priceAdjustmentReasonID;
                _result = false;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartTransactionCostUpdate"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionID", _transactionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PreviousTransactionID", _previousTransactionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", _partID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NewUnitCost", _newUnitPrice));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NewShipping", _newShipping));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NewTaxCost", _newTaxCost));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AdditionalComments", _additionalComments));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PriceAdjustmentReasonID", _priceAdjustmentReasonID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    cmd.ExecuteNonQuery(true);
                }
            }
        }

        /// <summary>
        /// Carries the arguments for Inventory.ReceiveLineItemTransactionReferenceUpdate; all
        /// fields are readonly and set once by the constructor.
        /// </summary>
        [Serializable()]
        private class UpdateTransactionCommand : CommandBase<UpdateTransactionCommand>
        {
            private readonly int _transactionID;
            private readonly int _partID;
            private readonly decimal _qty;
            private readonly int? _adjustmentTransactionID;
            private readonly decimal _newUnitPrice;
            private readonly decimal _newShipping;
            private readonly decimal _newTaxCost;
            private readonly string _additionalComments;
            private readonly int _priceAdjustmentReasonID;

            public UpdateTransactionCommand(int transactionID, int partID, decimal qty, int? adjustmentTransactionID, decimal newUnitPrice, decimal newShipping, decimal newTaxCost, string additionalComments, int priceAdjustmentReasonID)
            {
                _transactionID = transactionID;
                _partID = partID;
                _qty = qty;
                _adjustmentTransactionID = adjustmentTransactionID;
                _newUnitPrice = newUnitPrice;
                _newShipping = newShipping;
                _newTaxCost = newTaxCost;
                _additionalComments = additionalComments;
                _priceAdjustmentReasonID = priceAdjustmentReasonID;
            }

            /// <summary>
            /// The procedure receives the quantity, the nullable adjustment transaction id and the
            /// new costs; no row-count check is made after it runs.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemTransactionReferenceUpdate"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionID", _transactionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", _partID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Qty", _qty));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AdjustmentTransactionID", _adjustmentTransactionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NewUnitCost", _newUnitPrice));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NewShipping", _newShipping));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NewTaxCost", _newTaxCost));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AdditionalComments", _additionalComments));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PriceAdjustmentReasonID", _priceAdjustmentReasonID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    cmd.ExecuteNonQuery(true);
                }
            }
        }

        /// <summary>
        /// Carries the transaction, part and nullable previous transaction id for the reference
        /// delete procedure.
        /// </summary>
        [Serializable()]
        private class DeleteTransactionCommand : CommandBase<DeleteTransactionCommand>
        {
            private readonly int _transactionID;
            private readonly int _partID;
            private readonly int? _previousTransactionID;

            public DeleteTransactionCommand(int transactionID, int partID, int? previousTransactionID)
            {
                _transactionID = transactionID;
                _partID = partID;
                _previousTransactionID = previousTransactionID;
            }

            /// <summary>
            /// Runs the delete and ignores the affected-row count, so a call that matches no rows
            /// does not raise an error here.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemTransactionReferenceDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionID", _transactionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", _partID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PreviousTransactionID", _previousTransactionID));
                    cmd.ExecuteNonQuery(true);
                }
            }
        }

        /// <summary>
        /// Carries the part and reference id that identify the shipped transactions to delete.
        /// </summary>
        [Serializable()]
        private class DeleteShippedTransactionCommand : CommandBase<DeleteShippedTransactionCommand>
        {
            private readonly int _partID;
            private readonly int _referenceID;

            public DeleteShippedTransactionCommand(int partID, int referenceID)
            {
                _partID = partID;
                _referenceID = referenceID;
            }

            /// <summary>
            /// Runs Inventory.ShippedTransactionDelete with the two keys and ignores the
            /// affected-row count.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.ShippedTransactionDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", _partID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ReferenceID", _referenceID));
                    cmd.ExecuteNonQuery(true);
                }
            }
        }

        #endregion
    }
}
